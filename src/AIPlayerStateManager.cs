/*
 * Keeps, for each human player, a state record with its ping preferences, plus the control-ping
 * visualizers currently shown. Starting or loading a game fills AIPlayerStateInfos, keyed by owner
 * ID, and Save writes it back. A local ping goes through NTTrySendMPControlPingClient: the shared
 * cooldown timer must pass, then the ping is shown locally and sent out. Pings received from
 * others come in through NTTrySendMPControlPingBoth. Each visualizer sits in
 * AIMPControlVizualizers with its own despawn timer. The server and client update methods advance
 * these timers and remove each visualizer once its timer's Check passes.
 */
using UnityEngine;
using System.Collections.Generic;

public static class AIPlayerStateManager
{
	/// <summary>
	/// Dictionary.Add is used to fill this, and it throws on a duplicate key, so it must be empty
	/// (as after DestroyAll) before ReInitStartNewGame or Load.
	/// </summary>
	public static Dictionary<int,AIPlayerStateInfo> AIPlayerStateInfos = new Dictionary<int, AIPlayerStateInfo> ();
	private static List<AIMPControlVizualizer> AIMPControlVizualizers = new List<AIMPControlVizualizer> ();
	/// <summary>
	/// Shared by all local pings; a send happens only when Check passes.
	/// </summary>
	public static SyncTimerCoolDown SyncTimerCDNextMPControl = new SyncTimerCoolDown (1);

	#region BASE

	public static void Init ()
	{
	}

	public static void ReInitStartNewGame ()
	{
		// Only entries with IsPlayer true get a state record; the others are skipped.
		foreach (KeyValuePair<int,AIPlayer> item in AIPlayerManager.AIPlayers) {
			if (item.Value.IsPlayer == false) {
				continue;
			}
			AIPlayerStateInfo aiPlayerStateInfo = CreateAIPlayerStateInfo (item.Value);
			AIPlayerStateInfos.Add (aiPlayerStateInfo.AIPlayer.OwnerID, aiPlayerStateInfo);
		}
		// Requires AIPlayerManager to hold the main owner, because its ColorMPControlValid colour
		// is read here.
		MainManager.VisualisationManager.VizualizerMPControlPlayer.SetColorsPlayer (AIPlayerManager.GetAIPlayer (NTSettings.MAIN_OWNER_ID).AIPlayerMaterialContainer.MCs.ColorMPControlValid);
		SyncTimerCDNextMPControl.SetMax ();
	}

	public static void Load (SaveAIPlayerStateManager save)
	{
		// Saves not marked as initialised are set up as a fresh game instead of being read.
		if (save.IsInit == false) {
			ReInitStartNewGame ();
			return;
		}
		foreach (SaveAIPlayerStateInfo item in save.AIPlayerStateInfos) {
			AIPlayerStateInfo aiPlayerStateInfo = new AIPlayerStateInfo ();
			aiPlayerStateInfo.Load (item);
			AIPlayerStateInfos.Add (aiPlayerStateInfo.AIPlayer.OwnerID, aiPlayerStateInfo);
		}
		MainManager.VisualisationManager.VizualizerMPControlPlayer.SetColorsPlayer (AIPlayerManager.GetAIPlayer (NTSettings.MAIN_OWNER_ID).AIPlayerMaterialContainer.MCs.ColorMPControlValid);
		SyncTimerCDNextMPControl.SetMax ();
	}

	public static SaveAIPlayerStateManager Save ()
	{
		// IsInit is set to true so that Load reads the records back rather than starting fresh.
		SaveAIPlayerStateManager save = new SaveAIPlayerStateManager { IsInit = true };
		foreach (KeyValuePair<int,AIPlayerStateInfo> item in AIPlayerStateInfos) {
			save.AIPlayerStateInfos.Add (item.Value.Save ());
		}
		return save;
	}

	public static void DestroyAll ()
	{
		foreach (KeyValuePair<int,AIPlayerStateInfo> item in AIPlayerStateInfos) {
			item.Value.Destroy ();
		}
		AIPlayerStateInfos.Clear ();
		DestroyAllAIMPControlVizualizers ();
	}
		
	#endregion

	#region UPDATE

	public static void UpdateAIPlayerStateControllerServer ()
	{
		UpdateAIMPControlVizualizer ();
	}

	public static void UpdateAIPlayerStateControllerClient ()
	{
		UpdateAIMPControlVizualizer ();
	}

	#endregion

	#region AISTATE
	
	/// <summary>
	/// Each record gets an entry for every human player, its own included. For example, with 3
	/// human players there are 3 records of 3 entries each.
	/// </summary>
	static AIPlayerStateInfo CreateAIPlayerStateInfo (AIPlayer aiPlayer)
	{
		AIPlayerStateInfo aiPlayerStateInfo = new AIPlayerStateInfo ();
		aiPlayerStateInfo.AIPlayer = aiPlayer;
		List<AIPlayer> aiPlayers = new List<AIPlayer> ();
		foreach (KeyValuePair<int,AIPlayer> item in AIPlayerManager.AIPlayers) {
			if (item.Value.IsPlayer == false) {
				continue;
			}
			aiPlayers.Add (item.Value);	
		}
		aiPlayerStateInfo.Init (aiPlayers);
		return aiPlayerStateInfo;
	}

	public static AIPlayerStateInfo GetAIPlayerStateInfo (int aiPlayerID)
	{
		if (AIPlayerStateInfos.ContainsKey (aiPlayerID) == false) {
			return null;
		}
		return AIPlayerStateInfos [aiPlayerID];
	}

	#endregion
	#region AIMPCONTROL

	public static void NTSetAIPlayerStateMPControlClient (int aiPlayerID)
	{
		// Only the main owner's record is toggled, so this changes which players the local player
		// pings.
		AIPlayerStateInfo aiPlayerStateInfos = GetAIPlayerStateInfo (NTSettings.MAIN_OWNER_ID);
		if (aiPlayerStateInfos == null) {
			return;
		}
		aiPlayerStateInfos.SwitchAIPlayerMPControlInfoAt (aiPlayerID);
	}

	public static bool GetAIPlayerStateMPControlPingAt (int aiPlayerID)
	{
		AIPlayerStateInfo aiPlayerStateInfos = GetAIPlayerStateInfo (NTSettings.MAIN_OWNER_ID);
		if (aiPlayerStateInfos == null) {
			return false;
		}
		return aiPlayerStateInfos.GetAIPlayerMPControlInfoAt (aiPlayerID);
	}

	/// <summary>
	/// Returns without doing anything if the main owner has no record or the cooldown has not
	/// passed.
	/// </summary>
	public static void NTTrySendMPControlPingClient (Vector3 position,PlayerInteractController.MPCONTROL_TYPE mpControlType)
	{
		AIPlayerStateInfo aiPlayerStateInfos = GetAIPlayerStateInfo (NTSettings.MAIN_OWNER_ID);
		if (aiPlayerStateInfos == null) {
			return;
		}
		if (SyncTimerCDNextMPControl.Check () == false) {
			return;
		}
		List<int> ownerIDs = aiPlayerStateInfos.GetAIPlayerIDsPing ();
		// ToArray copies the current recipients, so toggles after sending do not change this ping.
		NTS_AIMPControlPing nts = new NTS_AIMPControlPing { 
			Position = position,
			Type = (byte)mpControlType,
			AIPlayerIDThis = NTSettings.MAIN_OWNER_ID,
			AIPlayerIDsVisible = ownerIDs.ToArray ()
		};	
		// The ping is shown locally before sending, because incoming pings from the main owner are
		// dropped in NTTrySendMPControlPingBoth.
		CreateMPControlPing (nts);
		NetworkSettingsManager.SendAIMPControlPingClient (nts);
		// SetMin runs only after a send actually happens, and the next send again waits until
		// Check passes.
		SyncTimerCDNextMPControl.SetMin ();
	}

	public static void NTTrySendMPControlPingServer (NTS_AIMPControlPing nts)
	{
		NetworkSettingsManager.SendAIMPControlPingServer (nts);
	}

	public static void NTTrySendMPControlPingBoth (NTS_AIMPControlPing nts)
	{		
		// Incoming pings are ignored until the scene is loaded, and also when they come from the
		// main owner or do not list the main owner as a recipient.
		if (NTSettings.IS_SCENE_LOADED == false) {
			return;
		}
		if (NTSettings.MAIN_OWNER_ID == nts.AIPlayerIDThis) {
			return;
		}
		List<int> aiPlayerIDsVisible = new List<int> (nts.AIPlayerIDsVisible);
		if (aiPlayerIDsVisible.Contains (NTSettings.MAIN_OWNER_ID) == false) {
			return;
		}
		CreateMPControlPing (nts);
	}

	static void CreateMPControlPing (NTS_AIMPControlPing nts)
	{
		// The new visualizer is appended, and its despawn timer is advanced from the next update
		// on.
		AIPlayerStateManager.AIMPControlVizualizer visualizer = CreateAIMPControlVizualizer (nts);
		AIMPControlVizualizers.Add (visualizer);
		AudioManager.PlayTAudioClipGlobal (AudioManager.GetTAudioClipByKey ("au_ingame_timer_mpcontrolping"), PSIAudioInfo.DefaultGlobal (AudioManager.GetTAudioClipByKey ("au_ingame_timer_mpcontrolping")));
	}

	static void UpdateAIMPControlVizualizer ()
	{
		SyncTimerCDNextMPControl.UpdateAsync ();
		// RemoveAt with cnt-- steps the index back, so the element moved into the freed slot is
		// not skipped. GetValue01Clamped feeds the curve before the Check, so the last frame is
		// drawn before removal.
		for (int cnt = 0; cnt < AIMPControlVizualizers.Count; cnt++) {
			AIMPControlVizualizers [cnt].SyncTimerDespawn.UpdateAsync ();
			AIMPControlVizualizers [cnt].VizualizerMPControl.UpdateFromAnimationCurve (AIMPControlVizualizers [cnt].SyncTimerDespawn.GetValue01Clamped ());
			if (AIMPControlVizualizers [cnt].SyncTimerDespawn.Check ()) {
				AIMPControlVizualizers [cnt].Destroy ();
				AIMPControlVizualizers.RemoveAt (cnt--);
			}
		}
	}

	static AIMPControlVizualizer CreateAIMPControlVizualizer (NTS_AIMPControlPing nts)
	{
		AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer (nts.AIPlayerIDThis);		
		// Each ping gets its own prefab instance, parented under the visualisation manager, at the
		// position carried in the message.
		VizualizerMPControl vizualizer = Object.Instantiate (MainManager.VisualisationManager.PrefabVizualizerMPControl, MainManager.VisualisationManager.transform);
		vizualizer.gameObject.SetActive (true);
		vizualizer.transform.position = nts.Position;
		PlayerInteractController.MPCONTROL_TYPE mpControlType = (PlayerInteractController.MPCONTROL_TYPE)nts.Type;
		// Type values outside DEFAULT, ATTACK and DEFEND skip ReInit and keep the prefab's materials.
		switch (mpControlType) {
		case PlayerInteractController.MPCONTROL_TYPE.DEFAULT:
			// All three types use the sender's valid circle material and differ only in the banner
			// material.
			vizualizer.ReInit (
				aiPlayer.AIPlayerMaterialContainer.BuildComponentVizualizerMaterialInfo.MaterialMPControlBannerValid,
				aiPlayer.AIPlayerMaterialContainer.BuildComponentVizualizerMaterialInfo.MaterialMPControlCircleValid
			);
			break;
		case PlayerInteractController.MPCONTROL_TYPE.ATTACK:
			vizualizer.ReInit (
				aiPlayer.AIPlayerMaterialContainer.BuildComponentVizualizerMaterialInfo.MaterialMPControlBannerValidAttack,
				aiPlayer.AIPlayerMaterialContainer.BuildComponentVizualizerMaterialInfo.MaterialMPControlCircleValid
			);
			break;
		case PlayerInteractController.MPCONTROL_TYPE.DEFEND:
			vizualizer.ReInit (
				aiPlayer.AIPlayerMaterialContainer.BuildComponentVizualizerMaterialInfo.MaterialMPControlBannerValidDefend,
				aiPlayer.AIPlayerMaterialContainer.BuildComponentVizualizerMaterialInfo.MaterialMPControlCircleValid
			);
			break;
		}
		vizualizer.SetVisible (true);
		vizualizer.FaceToCamera ();
		// The visualizer is made to face the camera once and then marked static.
		vizualizer.IsStatic = true;
		AIPlayerStateManager.AIMPControlVizualizer aiMPControlVizualizer = new AIMPControlVizualizer { VizualizerMPControl = vizualizer, AIPlayerID = nts.AIPlayerIDThis };
		return aiMPControlVizualizer;
	}

	/// <summary>
	/// Counts the listed visualizers whose sender is the main owner.
	/// </summary>
	static int GetAIMPControlVizualizerMainOwner ()
	{
		int count = 0;
		for (int cnt = 0; cnt < AIMPControlVizualizers.Count; cnt++) {
			if (AIMPControlVizualizers [cnt].AIPlayerID == NTSettings.MAIN_OWNER_ID) {
				count++;
			}
		}
		return count;
	}

	static void DestroyAllAIMPControlVizualizers ()
	{
		for (int cnt = 0; cnt < AIMPControlVizualizers.Count; cnt++) {
			AIMPControlVizualizers [cnt].Destroy ();
		}
		AIMPControlVizualizers.Clear ();
	}

	private class AIMPControlVizualizer
	{
		public VizualizerMPControl VizualizerMPControl;
		public int AIPlayerID;
		/// <summary>
		/// Each visualizer has its own timer, so each ping disappears on its own schedule.
		/// </summary>
		public SyncTimerCoolDown SyncTimerDespawn = new SyncTimerCoolDown (11);

		public AIMPControlVizualizer ()
		{			
		}

		/// <summary>
		/// The visualizer's own Destroy runs first, then its GameObject is removed at once with
		/// DestroyImmediate.
		/// </summary>
		public void Destroy ()
		{
			VizualizerMPControl.Destroy ();
			UnityEngine.GameObject.DestroyImmediate (VizualizerMPControl.gameObject);
		}
	}

	#endregion
}
