/*
 * Holds, for one player, a list saying which other players it shares control pings with. Init adds
 * one entry per given player with IsPing true. Load and Save turn that list into a save record and
 * back, mapping stored owner IDs through NTSettings on load. The toggle and query methods find
 * entries by the AIPlayer's OwnerID.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIPlayerStateInfo
{
	public AIPlayer AIPlayer;
	public List<AIPlayerMPControlInfo> AIPlayerMPControlInfos = new List<AIPlayerMPControlInfo> ();

	public AIPlayerStateInfo ()
	{
	}

	public void Init (List<AIPlayer> aiPlayers)
	{
		foreach (AIPlayer item in aiPlayers) {
			// Every entry starts enabled, so new games ping all listed players until toggled.
			AIPlayerMPControlInfos.Add (new AIPlayerMPControlInfo { AIPlayer = item, IsPing = true });
		}
	}

	public void Load (SaveAIPlayerStateInfo save)
	{
		// Saved IDs pass through GetLoadMappedOwnerID, because owner IDs in the save may differ
		// from the IDs used in the loaded session.
		AIPlayer = AIPlayerManager.GetAIPlayer (NTSettings.GetLoadMappedOwnerID (save.AIPlayerID));
		foreach (SaveAIPlayerStateInfo.SaveAIPlayerMPControlInfo item in save.AIPlayerMPControlInfos) {
			AIPlayerMPControlInfos.Add (new AIPlayerMPControlInfo {
				AIPlayer = AIPlayerManager.GetAIPlayer (NTSettings.GetLoadMappedOwnerID (item.AIPlayerID)),
				IsPing = item.IsPing
			});
		}
	}

	public SaveAIPlayerStateInfo Save ()
	{
		SaveAIPlayerStateInfo saveAIPlayerStateInfo = new SaveAIPlayerStateInfo { AIPlayerID = AIPlayer.OwnerID };
		foreach (AIPlayerMPControlInfo item in AIPlayerMPControlInfos) {
			saveAIPlayerStateInfo.AIPlayerMPControlInfos.Add (new SaveAIPlayerStateInfo.SaveAIPlayerMPControlInfo { AIPlayerID = item.AIPlayer.OwnerID, IsPing = item.IsPing });
		}
		return saveAIPlayerStateInfo;
	}

	public void Destroy ()
	{
	}

	public void SwitchAIPlayerMPControlInfoAt (int aiPlayerID)
	{
		// The loop does not stop at the first match, so every entry with that owner ID is toggled.
		foreach (AIPlayerMPControlInfo item in AIPlayerMPControlInfos) {
			if (item.AIPlayer.OwnerID == aiPlayerID) {
				item.IsPing = !item.IsPing;
			}
		}
	}

	/// <summary>
	/// Returns the IsPing of the first matching entry, or false when no entry has that owner ID.
	/// </summary>
	public bool GetAIPlayerMPControlInfoAt (int aiPlayerID)
	{
		foreach (AIPlayerMPControlInfo item in AIPlayerMPControlInfos) {
			if (item.AIPlayer.OwnerID == aiPlayerID) {
				return item.IsPing;
			}
		}
		return false;
	}

	/// <summary>
	/// Gives the owner IDs of enabled entries in list order; an empty list means the ping reaches
	/// no one.
	/// </summary>
	public List<int> GetAIPlayerIDsPing ()
	{
		List<int> list = new List<int> ();
		foreach (AIPlayerMPControlInfo item in AIPlayerMPControlInfos) {
			if (item.IsPing) {
				list.Add (item.AIPlayer.OwnerID);
			}
		}
		return list;
	}

	public class AIPlayerMPControlInfo
	{
		public AIPlayer AIPlayer;
		public bool IsPing;

		public AIPlayerMPControlInfo ()
		{
		}
	}
}
