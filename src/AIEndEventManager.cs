/*
 * Tracks, for each player-owned AIPlayer, the progress of two end-game sequences: a space-program
 * sequence tied to a BuildComponentSpaceProgram and a demo sequence tied to a demo-monument
 * BuildComponentColonyStone. Clients ask to advance a sequence through the NT_..Client senders.
 * The server checks the controller state and the building, moves both to the next state, swaps the
 * AIEvent shown for that state, applies the change locally and broadcasts it, and clients apply
 * the same broadcast in NT_..UpdateClient. During each WAIT phase an AIEndEventDefendController,
 * built from an AIEndEventDefendInfoContainer, spawns timed animal or enemy attacks on the
 * building, and the per-tick server update moves on to the next phase once every spawned attack
 * event is gone. All state lives in static dictionaries and a list, is written and restored
 * through SaveAIEndEventManager, and must be emptied with DestroyAll before controllers are
 * created again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


public static class AIEndEventManager
{

	/// <summary>
	/// Registers a defend-info container under its KeyThis; Dictionary.Add throws ArgumentException
	/// if the same key is loaded twice, so every key must be unique across loaded items.
	/// </summary>
	public static void LoadFromItemLoader(AIEndEventDefendInfoContainer a)
	{
		AIEndEventDefendInfoContainers.Add(a.KeyThis, a);
	}

	/// <summary>
	/// Looks up a container by key and returns null instead of throwing when the key was never
	/// loaded; the start-test handlers pass the result straight to AIEndEventDefendController.Init.
	/// </summary>
	public static AIEndEventDefendInfoContainer GetAIEndEventDefendInfoContainer(string key)
	{
		if (!AIEndEventDefendInfoContainers.ContainsKey(key))
		{
			return null;
		}
		return AIEndEventDefendInfoContainers[key];
	}

	/// <summary>
	/// Space-program controllers keyed by owner ID, filled only for AIPlayers whose IsPlayer is
	/// true, either by CreateAIEndEventControllers or by Load.
	/// </summary>
	public static Dictionary<int, AIEndEventController> AIEndEventControllers = new Dictionary<int, AIEndEventController>();

	/// <summary>
	/// Defend-info containers keyed by KeyThis, filled by LoadFromItemLoader and only read
	/// afterwards; DestroyAll leaves them in place.
	/// </summary>
	public static Dictionary<string, AIEndEventDefendInfoContainer> AIEndEventDefendInfoContainers = new Dictionary<string, AIEndEventDefendInfoContainer>();

	public static void Init()
	{
	}

	public static void ReInit()
	{
	}

	/// <summary>
	/// Despite the broad name, this looks only at the demo controller. It is true while that
	/// controller waits in WAIT_ENDEVENT_0 or WAIT_ENDEVENT_1, and false for an unknown owner or
	/// any other state; space-program test phases are not considered.
	/// </summary>
	public static bool IS_ENDEVENTACTIVE(int aiPlayerID)
	{
		AIDemoEndEventController ac = GetAIDemoEndEventController(aiPlayerID);
		if (ac == null)
		{
			return false;
		}
		return ac.State == DEMO_STATE.WAIT_ENDEVENT_0 || ac.State == DEMO_STATE.WAIT_ENDEVENT_1;
	}

	/// <summary>
	/// Rebuilds all three collections from a save by appending to them, so they should be empty
	/// first. Each controller is keyed by the owner ID its Load mapped through
	/// NTSettings.GetLoadMappedOwnerID, and Dictionary.Add throws if two saved controllers map to
	/// the same owner.
	/// </summary>
	public static void Load(SaveAIEndEventManager save)
	{
		foreach (SaveAIEndEventManager.SaveAIEndEventController a in save.AIEndEventControllers)
		{
			AIEndEventController aie_ = new AIEndEventController();
			aie_.Load(a);
			AIEndEventControllers.Add(aie_.AIPlayer.OwnerID, aie_);
		}
		// A save with no space-program controllers gets fresh ones for every player AIPlayer, so
		// later lookups still find one controller per player; the demo collection below follows
		// the same rule.
		if (AIEndEventControllers.Count == 0)
		{
			CreateAIEndEventControllers();
		}
		foreach (SaveAIEndEventManager.SaveAIDemoEndEventController a2 in save.AIDemoEndEventControllers)
		{
			AIDemoEndEventController ad_ = new AIDemoEndEventController();
			ad_.Load(a2);
			AIDemoEndEventControllers.Add(ad_.AIPlayer.OwnerID, ad_);
		}
		if (AIDemoEndEventControllers.Count == 0)
		{
			CreateAIDemoEndEventControllers();
		}

		// The ID counter is restored before the infos so that IDs handed out later by
		// AddSpaceShipInfo continue from the saved value instead of restarting at 1024.
		SPACESHIPINFO_ID = save.SPACESHIPINFO_ID;
		foreach (SaveAIEndEventManager.SaveAIEndEventSpaceShipInfo a3 in save.AIEndEventSpaceShipInfos)
		{
			AIEndEventSpaceShipInfo info_ = new AIEndEventSpaceShipInfo();
			info_.Load(a3);
			AIEndEventSpaceShipInfos.Add(info_);
		}
	}

	/// <summary>
	/// Writes the counter, both controller dictionaries and the ship-info list into one
	/// SaveAIEndEventManager; Load reads the same parts back.
	/// </summary>
	public static SaveAIEndEventManager Save()
	{
		SaveAIEndEventManager save = new SaveAIEndEventManager();

		save.SPACESHIPINFO_ID = SPACESHIPINFO_ID;

		foreach (var a in AIEndEventControllers)
		{
			save.AIEndEventControllers.Add(a.Value.Save());
		}

		foreach (var a in AIDemoEndEventControllers)
		{
			save.AIDemoEndEventControllers.Add(a.Value.Save());
		}

		foreach (AIEndEventSpaceShipInfo a in AIEndEventSpaceShipInfos)
		{
			save.AIEndEventSpaceShipInfos.Add(a.Save());
		}
		return save;
	}

	/// <summary>
	/// Creates one space-program and one demo controller per player AIPlayer. Both creators use
	/// Dictionary.Add, so the dictionaries must be empty (for example after DestroyAll) or an
	/// existing owner ID throws.
	/// </summary>
	public static void ReInitStartNewGame()
	{
		CreateAIEndEventControllers();
		CreateAIDemoEndEventControllers();
	}

	private static void CreateAIEndEventControllers()
	{
		foreach (var a in AIPlayerManager.AIPlayers)
		{
			if (a.Value.IsPlayer)
			{
				AIEndEventController aiec_ = new AIEndEventController();
				aiec_.Init(a.Value);
				AIEndEventControllers.Add(a.Value.OwnerID, aiec_);
			}
		}
	}
	/// <summary>
	/// Empties both controller dictionaries and the ship-info list and resets the ship ID counter
	/// to 1024; the defend-info containers loaded from items are kept.
	/// </summary>
	public static void DestroyAll()
	{
		AIEndEventControllers.Clear();
		AIDemoEndEventControllers.Clear();

		DestroyAllSpaceShipInfos();
	}
	/// <summary>
	/// Per-tick server entry point that advances space-program test phases and launches first, then
	/// demo phases.
	/// </summary>
	public static void UpdateAIEndEventManagerServer()
	{
		UpdateEndEventServer();
		UpdateDemoServer();
	}

	/// <summary>
	/// For each controller in a WAIT_TEST state, ticks its defend controller and, once all defend
	/// entries are FINISHED, moves to the next phase: WAIT_TEST_0 to START_TEST_1, WAIT_TEST_1 to
	/// START_TEST_2, WAIT_TEST_2 to CHOOSE_CREW. An empty defend list counts as finished on the
	/// first tick. A controller in LAUNCH_SPACESHIP becomes COMPLETED when its building's launch
	/// timer reports finished.
	/// </summary>
	private static void UpdateEndEventServer()
	{
		foreach (var a in AIEndEventControllers)
		{
			if (a.Value.State == SP_STATE.WAIT_TEST_0 || a.Value.State == SP_STATE.WAIT_TEST_1 || a.Value.State == SP_STATE.WAIT_TEST_2)
			{
				a.Value.AIEndEventDefendController.UpdateServer(a.Value.AIPlayer.OwnerID);
				if (a.Value.AIEndEventDefendController.IsFinished())
				{
					var aec = a.Value;
					// CHOOSE_CREW is only the starting value; the three checks below overwrite it
					// according to the current WAIT state.
					var newState = SP_STATE.CHOOSE_CREW;
					if (aec.State == SP_STATE.WAIT_TEST_0)
					{
						newState = SP_STATE.START_TEST_1;
					}
					if (aec.State == SP_STATE.WAIT_TEST_1)
					{
						newState = SP_STATE.START_TEST_2;
					}
					if (aec.State == SP_STATE.WAIT_TEST_2)
					{
						newState = SP_STATE.CHOOSE_CREW;
					}
					aec.State = newState;

					// The event for the old state is removed before the one for the new state is
					// added, and the new ID is stored so later removals and UI lookups reach the
					// current event. The broadcast then lets clients update their own controller
					// and building.
					AIEventManager.NT_TryAIEventRemoveServer(aec.CurrentAIEventID, AIEvent.REMOVE_REASON.NULL);
					aec.CurrentAIEventID = AIEventManager.TryAddAIEventEndEventServer(aec.AIPlayer, aec.State, false);
					SendAIEventEndEventUpdateValidServer(new NTS_AIEventEndEventUpdate { IsFinishTestPhase = true }, aec.AIPlayer.OwnerID, aec.State);
				}
			}
			if (a.Value.State == AIEndEventManager.SP_STATE.LAUNCH_SPACESHIP)
			{
				BuildComponentSpaceProgram bcsp_ = AIEndEventManager.GetBuildComponentSpaceProgram(a.Value.AIPlayer.OwnerID);
				// Without a space-program building for this owner there is no timer to read, so
				// the controller stays in LAUNCH_SPACESHIP.
				if (bcsp_ == null)
				{
					continue;
				}
				if (bcsp_.SPLaunchControllerFinal.NTTimerLaunch.IsFinished())
				{
					var aec = a.Value;
					aec.State = AIEndEventManager.SP_STATE.COMPLETED;
					AIEventManager.NT_TryAIEventRemoveServer(aec.CurrentAIEventID, AIEvent.REMOVE_REASON.NULL);
					aec.CurrentAIEventID = AIEventManager.TryAddAIEventEndEventServer(aec.AIPlayer, aec.State, false);
					SendAIEventEndEventUpdateValidServer(new NTS_AIEventEndEventUpdate { IsCompleted = true }, aec.AIPlayer.OwnerID, aec.State);
				}
			}
		}
	}

	/// <summary>
	/// Called when an AIEvent gets a new ID. Event IDs here use -1 for "no event", so -1 is
	/// skipped. Every defend entry of both controller kinds that points at oldEventID is repointed,
	/// so UpdateServer keeps treating that attack as alive.
	/// </summary>
	public static void TryRelinkEventServer(int oldEventID, int newEventID)
	{
		if (oldEventID == -1)
		{
			return;
		}

		foreach (var a in AIEndEventControllers)
		{
			a.Value.AIEndEventDefendController.TryRelinkEventServer(oldEventID, newEventID);
		}

		foreach (var d in AIDemoEndEventControllers)
		{
			d.Value.AIEndEventDefendController.TryRelinkEventServer(oldEventID, newEventID);
		}
	}

	/// <summary>
	/// Handles loss of a player's space-program building. Linked attack events are flagged to end
	/// without audio and the defend list is emptied so nothing keeps spawning. On the server the
	/// current end event is removed with reason NULL if the sequence had COMPLETED and FAILED_WA
	/// otherwise, and a failure info event is added only when a test phase was running. Unless the
	/// sequence was completed, the ship info is dropped and the owner's LDCS building is refreshed;
	/// the controller always ends in NULL.
	/// </summary>
	public static void OnBuildComponentSpaceProgramDestroyed(BuildComponentSpaceProgram buildComponent)
	{
		AIEndEventController ac = GetAIEndEventController(buildComponent.NTIdentity.OwnerID);
		if (ac == null)
		{
			return;
		}

		ac.AIEndEventDefendController.TrySetAllRelatedEventIgnoreWithAudio();
		ac.AIEndEventDefendController.Clear();

		AIEventEndEvent aieee_ = AIEventManager.GetAIEventByID(ac.CurrentAIEventID) as AIEventEndEvent;
		if (aieee_ != null && NTSettings.IsServer())
		{
			if (ac.State == SP_STATE.COMPLETED)
			{
				AIEventManager.NT_TryAIEventRemoveServer(ac.CurrentAIEventID, AIEvent.REMOVE_REASON.NULL);
			}
			else
			{
				AIEventManager.NT_TryAIEventRemoveServer(ac.CurrentAIEventID, AIEvent.REMOVE_REASON.FAILED_WA);
			}

			if (ac.State == SP_STATE.WAIT_TEST_0 || ac.State == SP_STATE.WAIT_TEST_1 || ac.State == SP_STATE.WAIT_TEST_2)
			{
				AIEventManager.TryAddAIEventInfoServer(aieee_.ItemAIEvent.AIEventEndEventInfo.EventItemIDFailed, ac.AIPlayer.OwnerID, false);
			}
		}
		if (ac.State != SP_STATE.COMPLETED)
		{
			RemoveSpaceShipInfo(buildComponent.AIEndEventSpaceShipInfoID);
			PlayerBuildComponentController.TryReInitBuildComponent(GetBuildComponentLDCS(buildComponent.NTIdentity.OwnerID));
		}

		ac.State = SP_STATE.NULL;
	}

	/// <summary>
	/// Server-only check that acts only during a WAIT_TEST phase, when the building no longer meets
	/// IsStartTestPhaseValid. The attacks are flagged and cleared and the state rolls back to the
	/// matching START_TEST. The end event is removed as FAILED_WA, a failure info event is added
	/// and its ID kept in CurrentAIEventIDFailed, and a new end event is added. Clients then get
	/// IsResetDefendEvent, which restarts the building's cooldown timer.
	/// </summary>
	public static void OnBuildComponentSpaceProgramDefendLostCheck(int ownerID)
	{
		if (!NTSettings.IsServer())
		{
			return;
		}
		AIEndEventController ac = GetAIEndEventController(ownerID);
		if (ac == null)
		{
			return ;
		}
		if (ac.State != SP_STATE.WAIT_TEST_0 && ac.State != SP_STATE.WAIT_TEST_1 && ac.State != SP_STATE.WAIT_TEST_2)
		{
			return ;
		}
		BuildComponentSpaceProgram buildComponent = GetBuildComponentSpaceProgram(ownerID);

		if (buildComponent != null)
		{
			if (!buildComponent.SPTestPrepareInfoAll.IsStartTestPhaseValid())
			{
				ac.AIEndEventDefendController.TrySetAllRelatedEventIgnoreWithAudio();
				ac.AIEndEventDefendController.Clear();

				AIEventEndEvent aieee_ = AIEventManager.GetAIEventByID(ac.CurrentAIEventID) as AIEventEndEvent;
				if (aieee_ != null && NTSettings.IsServer())
				{
					// Each WAIT_TEST value maps to its own START_TEST. Once one check matches, the
					// state is a START value, so none of the later checks can fire for the same
					// call.
					if (ac.State == SP_STATE.WAIT_TEST_0)
					{
						ac.State = SP_STATE.START_TEST_0;
					}
					if (ac.State == SP_STATE.WAIT_TEST_1)
					{
						ac.State = SP_STATE.START_TEST_1;
					}
					if (ac.State == SP_STATE.WAIT_TEST_2)
					{
						ac.State = SP_STATE.START_TEST_2;
					}
					AIEventManager.NT_TryAIEventRemoveServer(ac.CurrentAIEventID, AIEvent.REMOVE_REASON.FAILED_WA);

					// The failure info ID is stored so that the next accepted start-test request
					// removes it together with the end event.
					ac.CurrentAIEventIDFailed = AIEventManager.TryAddAIEventInfoServer(aieee_.ItemAIEvent.AIEventEndEventInfo.EventItemIDFailed, ac.AIPlayer.OwnerID, true);
					ac.CurrentAIEventID = AIEventManager.TryAddAIEventEndEventServer(ac.AIPlayer, ac.State, true);
					SendAIEventEndEventUpdateValidServer(new NTS_AIEventEndEventUpdate { IsResetDefendEvent = true }, ac.AIPlayer.OwnerID, ac.State);
				}
			}
		}
	}

	/// <summary>
	/// Mirrors the building's state into the controller while the building advances on its own.
	/// Returning early when the states already match keeps the end event from being removed and
	/// re-added on every call; otherwise the event for the new state replaces the old one. Nothing
	/// is broadcast here.
	/// </summary>
	public static void OnBuildComponentSpaceProgramProgressServer(BuildComponentSpaceProgram buildComponent)
	{
		if (!NTSettings.IsServer())
		{
			return ;
		}
		AIPlayer aip_ = AIPlayerManager.GetAIPlayer(buildComponent.NTIdentity.OwnerID);
		if (aip_ == null)
		{
			return ;
		}
		if (!AIEndEventControllers.ContainsKey(buildComponent.NTIdentity.OwnerID))
		{
			return ;
		}
		var ac = AIEndEventControllers[buildComponent.NTIdentity.OwnerID];

		if (ac.State == buildComponent.State)
		{
			return ;
		}
		ac.State = buildComponent.State;

		AIEventManager.NT_TryAIEventRemoveServer(ac.CurrentAIEventID, AIEvent.REMOVE_REASON.NULL);
		ac.CurrentAIEventID = AIEventManager.TryAddAIEventEndEventServer(aip_, ac.State, false);
	}

	/// <summary>
	/// Clients do not run the server's add calls, so they learn the current end-event ID from each
	/// received event whose single owner has a controller. The server ignores this because it
	/// already stored the ID when it added the event.
	/// </summary>
	public static void TryLinkAIEndEventControllerFromAIEventClient(AIEvent aiEvent)
	{
		if (NTSettings.IsServer())
		{
			return;
		}
		AIEndEventController ac = GetAIEndEventController(aiEvent.GetOwnerIDSingle());
		if (ac == null)
		{
			return ;
		}
		ac.CurrentAIEventID = aiEvent.EventID;
	}

	/// <summary>
	/// Returns null when the owner has no AIPlayer or no controller. The private update handlers
	/// below dereference the result directly, so they need a controller to exist for the owner.
	/// </summary>
	public static AIEndEventController GetAIEndEventController(int aiPlayerID)
	{
		AIPlayer aip = AIPlayerManager.GetAIPlayer(aiPlayerID);
		if (aip == null)
		{
			return null;
		}

		if (!AIEndEventControllers.ContainsKey(aiPlayerID))
		{
			return null;
		}

		return AIEndEventControllers[aiPlayerID];
	}

	/// <summary>
	/// Linear scan over all space-program buildings that returns the first one owned by the ID, or
	/// null when there is none.
	/// </summary>
	public static BuildComponentSpaceProgram GetBuildComponentSpaceProgram(int aiPlayerID)
	{
		foreach (BuildComponentSpaceProgram bcsp_ in MainManager.BuildingManager.BuildComponentsSpaceProgram)
		{
			if (bcsp_.NTIdentity.OwnerID == aiPlayerID)
			{
				return bcsp_;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first radio-component building of the owner whose Type is LDCS, or null;
	/// ship-info changes refresh it through PlayerBuildComponentController.
	/// </summary>
	public static BuildComponentRadioComponent GetBuildComponentLDCS(int aiPlayerID)
	{
		foreach (BuildComponentRadioComponent bcrc_ in MainManager.BuildingManager.BuildComponentsRadioComponent)
		{
			if (bcrc_.NTIdentity.OwnerID == aiPlayerID)
			{
				if (bcrc_.Type == BuildComponentRadioComponent.TYPE.LDCS)
				{
					return bcrc_;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Refreshes the event info panel from the owner's current end event; a null building, an
	/// unknown owner or a missing event leaves the panel unchanged.
	/// </summary>
	public static void TryReInitRelatedEvent(BuildComponentSpaceProgram buildComponent)
	{
		if (buildComponent == null)
		{
			return ;
		}
		if (!AIEndEventControllers.ContainsKey(buildComponent.NTIdentity.OwnerID))
		{
			return ;
		}

		AIEvent aie_ = AIEventManager.GetAIEventByID(AIEndEventControllers[buildComponent.NTIdentity.OwnerID].CurrentAIEventID);
		if (aie_ == null)
		{
			return ;
		}
		MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.TryReInitFromAIEvent(aie_);
	}

	/// <summary>
	/// Opens the info panel on the current end event only in a START_TEST state or CHOOSE_CREW, the
	/// same states in which the server accepts requests.
	/// </summary>
	public static void TryOpenEvent(int aiPlayerID)
	{
		AIEndEventController ac = GetAIEndEventController(aiPlayerID);
		if (ac == null)
		{
			return;
		}
		if (ac.State != SP_STATE.START_TEST_0 && ac.State != SP_STATE.START_TEST_1 && ac.State != SP_STATE.START_TEST_2 && ac.State != SP_STATE.CHOOSE_CREW)
		{
			return;
		}

		AIEvent aie_ = AIEventManager.GetAIEventByID(ac.CurrentAIEventID);
		if (aie_ == null)
		{
			return;
		}

		MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.ReInit(aie_, isFromClick: false);
	}

	/// <summary>
	/// Shared flag that, while true, stops the client senders below from sending another request.
	/// It is cleared whenever a reply or request for NTSettings.MAIN_OWNER_ID is handled, on either
	/// side.
	/// </summary>
	public static bool isWFSA = false;

	public static bool IsWFSA()
	{
		return isWFSA;
	}

	public static void SetWFSA(bool value)
	{
		isWFSA = value;
	}

	/// <summary>
	/// Asks the server to start the pending test phase; returns without sending while the flag is
	/// set.
	/// </summary>
	public static void NT_AIEventEndEventUpdateStartTestClient()
	{
		if (IsWFSA())
		{
			return ;
		}
		NTS_AIEventEndEventUpdate nt = new NTS_AIEventEndEventUpdate { IsStartTestPhase = true };
		NetworkAIEventManager.SendAIEventEndEventUpdateClient(nt);
	}

	/// <summary>
	/// Asks the server to launch; the server accepts only if the crew slots pass
	/// IsLaunchSpaceShipValid.
	/// </summary>
	public static void NT_AIEventEndEventUpdateLaunchClient()
	{
		if (IsWFSA())
		{
			return ;
		}
		NTS_AIEventEndEventUpdate nt = new NTS_AIEventEndEventUpdate { IsLaunch = true };
		NetworkAIEventManager.SendAIEventEndEventUpdateClient(nt);
	}

	/// <summary>
	/// Server handler for a client request. Each failed check replies with its own
	/// ENDEVENT_ACION_INVALID value and stops: no controller, a state other than START_TEST_0..2 or
	/// CHOOSE_CREW, or no space-program building. A start-test request needs IsStartTestPhaseValid
	/// and moves START_TEST_n to WAIT_TEST_n, and a launch request needs IsLaunchSpaceShipValid and
	/// moves to LAUNCH_SPACESHIP. A request with neither flag set is answered with UNKNOWN.
	/// </summary>
	public static void NT_AIEventEndEventUpdateServer(NTS_AIEventEndEventUpdate nts, int aiPlayerID)
	{
		if (aiPlayerID == NTSettings.MAIN_OWNER_ID)
		{
			SetWFSA(false);
		}
		AIEndEventController ac = AIEndEventManager.GetAIEndEventController(aiPlayerID);
		if (ac == null)
		{
			SendAIEventEndEventUpdateInvalidServer(aiPlayerID, ENDEVENT_ACION_INVALID.AIEVENTCONTRILLER_NULL);
			return;
		}
		if (ac.State != AIEndEventManager.SP_STATE.START_TEST_0 && ac.State != AIEndEventManager.SP_STATE.START_TEST_1 && ac.State != AIEndEventManager.SP_STATE.START_TEST_2 && ac.State != AIEndEventManager.SP_STATE.CHOOSE_CREW)
		{
			SendAIEventEndEventUpdateInvalidServer(aiPlayerID, ENDEVENT_ACION_INVALID.AIEVENTCONTROLLER_WRONGSTATE);
			return;
		}
		BuildComponentSpaceProgram bcsp_ = AIEndEventManager.GetBuildComponentSpaceProgram(aiPlayerID);
		if (bcsp_ == null)
		{
			SendAIEventEndEventUpdateInvalidServer(aiPlayerID, ENDEVENT_ACION_INVALID.SPACE_PROGRAM_INVALID);
			return;
		}
		if (nts.IsStartTestPhase)
		{
			if (!bcsp_.SPTestPrepareInfoAll.IsStartTestPhaseValid())
			{
				SendAIEventEndEventUpdateInvalidServer(aiPlayerID, ENDEVENT_ACION_INVALID.SPACE_PROGRAM_INVALID);
				return;
			}
			// WAIT_TEST_0 is the default, so a start-test request accepted in CHOOSE_CREW moves to
			// WAIT_TEST_0; for example, START_TEST_1 becomes WAIT_TEST_1.
			var newState = AIEndEventManager.SP_STATE.WAIT_TEST_0;
			if (ac.State == SP_STATE.START_TEST_0)
			{
				newState = SP_STATE.WAIT_TEST_0;
			}
			if (ac.State == SP_STATE.START_TEST_1)
			{
				newState = SP_STATE.WAIT_TEST_1;
			}
			if (ac.State == SP_STATE.START_TEST_2)
			{
				newState = SP_STATE.WAIT_TEST_2;
			}
			ac.State = newState;
			bcsp_.State = newState;

			// Removes both the previous end event and any failure info left by
			// OnBuildComponentSpaceProgramDefendLostCheck before adding the event for the new WAIT
			// state.
			AIEventManager.NT_TryAIEventRemoveServer(ac.CurrentAIEventID, AIEvent.REMOVE_REASON.NULL);
			AIEventManager.NT_TryAIEventRemoveServer(ac.CurrentAIEventIDFailed, AIEvent.REMOVE_REASON.NULL);

			ac.CurrentAIEventID = AIEventManager.TryAddAIEventEndEventServer(ac.AIPlayer, ac.State, false);

			SendAIEventEndEventUpdateValidServer(nts, aiPlayerID, newState);
			return;
		}
		if (nts.IsLaunch)
		{
			if (!bcsp_.SPNpcsInfoAll.IsLaunchSpaceShipValid())
			{
				SendAIEventEndEventUpdateInvalidServer(aiPlayerID, ENDEVENT_ACION_INVALID.SPACE_PROGRAM_INVALID);
				return;
			}
			var newState = AIEndEventManager.SP_STATE.LAUNCH_SPACESHIP;
			ac.State = newState;
			bcsp_.State = newState;

			AIEventManager.NT_TryAIEventRemoveServer(ac.CurrentAIEventID, AIEvent.REMOVE_REASON.NULL);
			ac.CurrentAIEventID = AIEventManager.TryAddAIEventEndEventServer(ac.AIPlayer, ac.State, false);

			SendAIEventEndEventUpdateValidServer(nts, aiPlayerID, newState);
			return;
		}
		SendAIEventEndEventUpdateInvalidServer(aiPlayerID, ENDEVENT_ACION_INVALID.UNKNOWN);
	}

	/// <summary>
	/// Stamps the requester, the game time and the state into the message, applies it on the server
	/// first through the same handler clients use, then broadcasts it. Server and clients therefore
	/// run the same state changes with the same timestamp.
	/// </summary>
	private static void SendAIEventEndEventUpdateValidServer(NTS_AIEventEndEventUpdate nts, int aiPlayerIDRequest, SP_STATE state)
	{
		nts.AIPlayerIDRequest = aiPlayerIDRequest;
		nts.TimeStamp = NTTimeManager.NTTimeGame;
		nts.State = (int)state;
		OnAIEventEndEventUpdateValid(nts);
		NetworkAIEventManager.SendAIEventEndEventUpdateServer(nts);
	}

	/// <summary>
	/// Logs the reason on the server and sends it back, so the client logs it too and clears its
	/// waiting flag.
	/// </summary>
	private static void SendAIEventEndEventUpdateInvalidServer(int aiPlayerIDRequest, ENDEVENT_ACION_INVALID invalidID)
	{
		NTS_AIEventEndEventUpdate nts = new NTS_AIEventEndEventUpdate { IsInvalid = (int)invalidID, AIPlayerIDRequest = aiPlayerIDRequest };
		OnAIEventEndEventUpdateInvalid(nts);
		NetworkAIEventManager.SendAIEventEndEventUpdateServer(nts);
	}

	private static void OnAIEventEndEventUpdateInvalid(NTS_AIEventEndEventUpdate nts)
	{
		Log.Writeln(Log.ERROR, "EndEventActionInvalid: " + ((ENDEVENT_ACION_INVALID)nts.IsInvalid).ToString());
	}

	/// <summary>
	/// Client receiver. The value 0 (VALID) in IsInvalid means success and anything else is only
	/// logged; the waiting flag is cleared first when the reply concerns the main owner.
	/// </summary>
	public static void NT_AIEventEndEventUpdateClient(NTS_AIEventEndEventUpdate nts)
	{
		if (nts.AIPlayerIDRequest == NTSettings.MAIN_OWNER_ID)
		{
			SetWFSA(false);
		}
		if (nts.IsInvalid != (int)ENDEVENT_ACION_INVALID.VALID)
		{
			OnAIEventEndEventUpdateInvalid(nts);
		}
		else
		{
			OnAIEventEndEventUpdateValid(nts);
		}
	}

	/// <summary>
	/// Dispatches on the first set flag in a fixed order (start, finish, launch, reset, completed),
	/// so a message is expected to carry only one of them.
	/// </summary>
	private static void OnAIEventEndEventUpdateValid(NTS_AIEventEndEventUpdate nts)
	{
		if (nts.IsStartTestPhase)
		{
			NT_AIEventEndEventUpdateStartTest(nts, nts.AIPlayerIDRequest);
		}
		else if (nts.IsFinishTestPhase)
		{
			NT_AIEventEndEventUpdateFinishTest(nts, nts.AIPlayerIDRequest);
		}
		else if (nts.IsLaunch)
		{
			NT_AIEventEndEventUpdateLaunch(nts, nts.AIPlayerIDRequest);
		}
		else if (nts.IsResetDefendEvent)
		{
			NT_AIEventEndEventUpdateResetDefendEvent(nts, nts.AIPlayerIDRequest);
		}
		else if (nts.IsCompleted)
		{
			NT_AIEventEndEventUpdateCompleted(nts, nts.AIPlayerIDRequest);
		}
	}

	/// <summary>
	/// Applies the new WAIT_TEST state to the controller and the building and refreshes the
	/// building. On the server the defend plan is taken from the current event's AIDefendKeys at
	/// index (int)State - 1: WAIT_TEST_0 is 6, giving index 5; WAIT_TEST_1 gives 7 and WAIT_TEST_2
	/// gives 9. Its entries are appended to the defend controller with start times offset from the
	/// message timestamp.
	/// </summary>
	private static void NT_AIEventEndEventUpdateStartTest(NTS_AIEventEndEventUpdate nts, int aiPlayerID)
	{
		AIEndEventController ac = GetAIEndEventController(aiPlayerID);
		BuildComponentSpaceProgram bcsp_ = GetBuildComponentSpaceProgram(aiPlayerID);
		SP_STATE newState = (SP_STATE)nts.State;
		ac.State = newState;
		bcsp_.State = newState;
		PlayerBuildComponentController.TryReInitBuildComponent(bcsp_);

		if (NTSettings.IsServer())
		{
			AIEvent aie_ = AIEventManager.GetAIEventByID(ac.CurrentAIEventID);

			AIEndEventDefendInfoContainer aec_ = GetAIEndEventDefendInfoContainer(aie_.ItemAIEvent.AIEventEndEventInfo.AIDefendKeys[(int)ac.State - 1]);
			ac.AIEndEventDefendController.Init(aec_, nts.TimeStamp);
		}
	}

	/// <summary>
	/// Applies the rolled-back START_TEST state and restarts the building's start-test cooldown
	/// from the message timestamp, so server and clients count from the same moment.
	/// </summary>
	private static void NT_AIEventEndEventUpdateResetDefendEvent(NTS_AIEventEndEventUpdate nts, int aiPlayerID)
	{
		AIEndEventController ac = GetAIEndEventController(aiPlayerID);
		BuildComponentSpaceProgram bcsp_ = GetBuildComponentSpaceProgram(aiPlayerID);
		SP_STATE newState = (SP_STATE)nts.State;
		ac.State = newState;
		bcsp_.State = newState;

		bcsp_.SPTestPrepareInfoAll.ResetCoolDownTimer(nts.TimeStamp);
		PlayerBuildComponentController.TryReInitBuildComponent(bcsp_);
	}

	/// <summary>
	/// Applies LAUNCH_SPACESHIP, starts the ship at the message timestamp, blocks and refreshes
	/// every crew NPC found in the slots, and marks the ship info as launching. On the server it
	/// also calls TerrainJobManager on the building and adds a speed interrupt. Both interrupt
	/// times are divided by 1000, so with TimePrepareShown 3000 and MaxTime 10000 the interrupt
	/// gets 3 and 13.
	/// </summary>
	private static void NT_AIEventEndEventUpdateLaunch(NTS_AIEventEndEventUpdate nts, int aiPlayerID)
	{
		AIEndEventController ac = GetAIEndEventController(aiPlayerID);
		BuildComponentSpaceProgram bcsp_ = GetBuildComponentSpaceProgram(aiPlayerID);
		SP_STATE newState = (SP_STATE)nts.State;
		ac.State = newState;
		bcsp_.State = newState;

		bcsp_.StartSpaceShip(nts.TimeStamp);
		PlayerBuildComponentController.TryReInitBuildComponent(bcsp_);
		foreach (var spSlot in bcsp_.SPNpcsInfoAll.SPNpcSlots)
		{
			if (spSlot.ReferencedNpc == null)
			{
				continue;
			}
			spSlot.ReferencedNpc.NpcStatusController.SetIsBlockedAll(true);
			PlayerNpcController.TryReInitExistingCreatureS(spSlot.ReferencedNpc);
		}

		SetSpaceShipInfoIsLaunching(bcsp_.AIEndEventSpaceShipInfoID, nts.TimeStamp);
		if (NTSettings.IsServer())
		{
			TerrainJobManager.TryDestroyTerrainJobDestroyBuildComponenServer(bcsp_);
			AIEvent aie_ = AIEventManager.GetAIEventByID(ac.CurrentAIEventID);
			NTSpeedInterruptManager.TryAddInterructSpaceProgramLaunch(bcsp_, bcsp_.SPLaunchControllerFinal.TimePrepareShown / 1000f, (bcsp_.SPLaunchControllerFinal.NTTimerLaunch.MaxTime + bcsp_.SPLaunchControllerFinal.TimePrepareShown) / 1000f);
		}
	}

	/// <summary>
	/// Applies COMPLETED. Every crew NPC in the slots is despawned with type SPACE_SHIP and its
	/// slot unlinked, the ship info is marked launched, and the building is set completed and
	/// refreshed. On the server, if the owner has no living NPC left afterwards,
	/// TryAddAIEventGamOverNewColonist is raised for that owner.
	/// </summary>
	private static void NT_AIEventEndEventUpdateCompleted(NTS_AIEventEndEventUpdate nts, int aiPlayerID)
	{
		AIEndEventController ac = GetAIEndEventController(aiPlayerID);
		BuildComponentSpaceProgram bcsp_ = GetBuildComponentSpaceProgram(aiPlayerID);
		SP_STATE newState = (SP_STATE)nts.State;
		ac.State = newState;
		bcsp_.State = newState;

		foreach (var spSlot in bcsp_.SPNpcsInfoAll.SPNpcSlots)
		{
			Npc n_ = spSlot.ReferencedNpc;
			if (n_ == null)
			{
				continue;
			}
			MainManager.NpcManager.DestroyCreature(n_, nts.TimeStamp, AINpcManager.DESPAWN_TYPE.SPACE_SHIP);
			spSlot.ReferencedNpc = null;
			spSlot.IsLinkedDirect = false;
		}
		SetSpaceShipInfoLaunched(bcsp_.AIEndEventSpaceShipInfoID, nts.TimeStamp);
		bcsp_.SetSpaceProgramCompleted();
		PlayerBuildComponentController.TryReInitBuildComponent(bcsp_);

		if (NTSettings.IsServer())
		{
			List<Npc> list_ = NpcManager.GetAllAliveNpcsOfOwner(aiPlayerID);
			if (list_.Count <= 0)
			{
				AIEventManager.TryAddAIEventGamOverNewColonist(aiPlayerID);
			}
		}
	}

	/// <summary>
	/// Only applies the state sent by UpdateEndEventServer and refreshes the building; no defend
	/// entries are touched here.
	/// </summary>
	private static void NT_AIEventEndEventUpdateFinishTest(NTS_AIEventEndEventUpdate nts, int aiPlayerID)
	{
		AIEndEventController ac = GetAIEndEventController(aiPlayerID);
		BuildComponentSpaceProgram bcsp_ = GetBuildComponentSpaceProgram(aiPlayerID);
		SP_STATE newState = (SP_STATE)nts.State;
		ac.State = newState;
		bcsp_.State = newState;

		PlayerBuildComponentController.TryReInitBuildComponent(bcsp_);
	}

	/// <summary>
	/// Demo counterpart of CreateAIEndEventControllers; the dictionary must be empty or a duplicate
	/// owner ID throws.
	/// </summary>
	private static void CreateAIDemoEndEventControllers()
	{
		foreach (var a in AIPlayerManager.AIPlayers)
		{
			if (a.Value.IsPlayer)
			{
				AIDemoEndEventController aiec_ = new AIDemoEndEventController();
				aiec_.Init(a.Value);
				AIDemoEndEventControllers.Add(a.Value.OwnerID, aiec_);
			}
		}
	}

	/// <summary>
	/// Demo counterpart with two phases. When every defend entry is FINISHED, WAIT_ENDEVENT_0 moves
	/// to START_ENDEVENT_1 and WAIT_ENDEVENT_1 moves to COMPLETED; the demo event is then swapped
	/// and clients receive IsFinishTestPhase.
	/// </summary>
	private static void UpdateDemoServer()
	{
		foreach (var a in AIDemoEndEventControllers)
		{
			if (a.Value.State != DEMO_STATE.WAIT_ENDEVENT_0 && a.Value.State != DEMO_STATE.WAIT_ENDEVENT_1)
			{
				continue;
			}
			a.Value.AIEndEventDefendController.UpdateServer(a.Value.AIPlayer.OwnerID);
			if (a.Value.AIEndEventDefendController.IsFinished())
			{
				var add = a.Value;
				var newState = DEMO_STATE.COMPLETED;
				if (add.State == DEMO_STATE.WAIT_ENDEVENT_0)
				{
					newState = DEMO_STATE.START_ENDEVENT_1;
				}
				add.State = newState;

				AIEventManager.NT_TryAIEventRemoveServer(add.CurrentAIEventID, AIEvent.REMOVE_REASON.NULL);
				add.CurrentAIEventID = AIEventManager.TryAddAIEventDemoEndEventServer(add.AIPlayer, add.State);
				SendAIEventDemoEndEventUpdateValidServer(new NTS_AIEventDemoEndEventUpdate { IsFinishTestPhase = true }, add.AIPlayer.OwnerID, add.State);
			}
		}
	}

	/// <summary>
	/// Demo counterpart of TryLinkAIEndEventControllerFromAIEventClient, storing the received event
	/// ID on the client.
	/// </summary>
	public static void TryLinkAIDemoEndEventControllerFromAIEventClient(AIEvent aiEvent)
	{
		if (NTSettings.IsServer())
		{
			return ;
		}
		AIDemoEndEventController add = GetAIDemoEndEventController(aiEvent.GetOwnerIDSingle());
		if (add == null)
		{
			return ;
		}
		add.CurrentAIEventID = aiEvent.EventID;
	}

	/// <summary>
	/// Handles only demo-monument stones. The controller's attacks are flagged and cleared. If its
	/// current event is an AIEventEndEvent, that event is removed as FAILED_WA, and a failure info
	/// event is added unless the state was START_ENDEVENT_0, START_ENDEVENT_1 or COMPLETED. The
	/// controller then returns to NULL.
	/// </summary>
	public static void OnBuildComponentDemoMonumentDestroyed(BuildComponentColonyStone buildComponent)
	{
		if (buildComponent.Type != BuildComponentColonyStone.TYPE.DEMOMONUMENT)
		{
			return ;
		}
		AIDemoEndEventController add = GetAIDemoEndEventController(buildComponent.NTIdentity.OwnerID);
		if (add == null)
		{
			return ;
		}
		add.AIEndEventDefendController.TrySetAllRelatedEventIgnoreWithAudio();
		add.AIEndEventDefendController.Clear();

		AIEventEndEvent aieee_ = AIEventManager.GetAIEventByID(add.CurrentAIEventID) as AIEventEndEvent;
		if (aieee_ != null)
		{
			AIEventManager.NT_TryAIEventRemoveServer(add.CurrentAIEventID, AIEvent.REMOVE_REASON.FAILED_WA);
			if (add.State != DEMO_STATE.START_ENDEVENT_0 && add.State != DEMO_STATE.START_ENDEVENT_1 && add.State != DEMO_STATE.COMPLETED)
			{
				AIEventManager.TryAddAIEventInfoServer(aieee_.ItemAIEvent.AIEventEndEventInfo.EventItemIDFailed, add.AIPlayer.OwnerID, false);
			}
		}
		add.State = DEMO_STATE.NULL;
	}

	/// <summary>
	/// Mirrors the monument's DemoState into the controller. On the first change it puts one item
	/// with ID 12125 into the stone's first item slot; IsDemoWeaponSpawned, which is saved, limits
	/// that to once per controller. This part runs on every peer, while only the server swaps the
	/// demo event.
	/// </summary>
	public static void OnBuildComponentDemoMonumentProgressServer(BuildComponentColonyStone buildComponent)
	{
		if (buildComponent.Type != BuildComponentColonyStone.TYPE.DEMOMONUMENT)
		{
			return ;
		}
		AIDemoEndEventController add = GetAIDemoEndEventController(buildComponent.NTIdentity.OwnerID);
		if (add == null || add.State == buildComponent.DemoState)
		{
			return ;
		}
		add.State = buildComponent.DemoState;
		if (!add.IsDemoWeaponSpawned)
		{
			add.IsDemoWeaponSpawned = true;
			buildComponent.BCI.BCItemSlots[0].AddAndSet(ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(12125), 1, null, default(ItemUnitResource.StatusX)), true);
		}
		if (!NTSettings.IsServer())
		{
			return ;
		}
		AIEventManager.NT_TryAIEventRemoveServer(add.CurrentAIEventID, AIEvent.REMOVE_REASON.NULL);
		add.CurrentAIEventID = AIEventManager.TryAddAIEventDemoEndEventServer(add.AIPlayer, add.State);
	}

	/// <summary>
	/// Returns the first DEMOMONUMENT stone of the owner, or null; other stone types are skipped
	/// before the owner is checked.
	/// </summary>
	public static BuildComponentColonyStone GetBuildComponentDemoMonument(int aiPlayerID)
	{
		foreach (BuildComponentColonyStone bccs_ in MainManager.BuildingManager.BuildComponentsColonyStone)
		{
			if (bccs_.Type != BuildComponentColonyStone.TYPE.DEMOMONUMENT)
			{
				continue;
			}
			if (bccs_.NTIdentity.OwnerID == aiPlayerID)
			{
				return bccs_;
			}
		}
		return null;
	}

	/// <summary>
	/// Follows the same lookup rules as GetAIEndEventController, applied to the demo dictionary.
	/// </summary>
	public static AIDemoEndEventController GetAIDemoEndEventController(int aiPlayerID)
	{
		AIPlayer aip = AIPlayerManager.GetAIPlayer(aiPlayerID);
		if (aip == null)
		{
			return null;
		}

		if (!AIDemoEndEventControllers.ContainsKey(aiPlayerID))
		{
			return null;
		}

		return AIDemoEndEventControllers[aiPlayerID];
	}

	/// <summary>
	/// True only in START_ENDEVENT_0 or START_ENDEVENT_1, the states
	/// NT_AIEventDemoEndEventUpdateServer accepts.
	/// </summary>
	public static bool IsOpenDemoEventAllowed(int aiPlayerID)
	{
		AIDemoEndEventController add = GetAIDemoEndEventController(aiPlayerID);
		if (add == null)
		{
			return false;
		}
		if (add.State == DEMO_STATE.START_ENDEVENT_0 || add.State == DEMO_STATE.START_ENDEVENT_1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The result depends only on the UI panel being shown with an AIEventEndEvent; the owner ID
	/// argument is not read.
	/// </summary>
	public static bool IsEndEventOpen(int aiPlayerID)
	{
		AIEvent ae = MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.AIEvent;
		if (MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.uiShiftHider.IS_ACTIVE && ae is AIEventEndEvent)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Opens the panel only in a START_ENDEVENT state, in the same way as TryOpenEvent.
	/// </summary>
	public static void TryOpenDemoEvent(int aiPlayerID)
	{
		AIDemoEndEventController add = GetAIDemoEndEventController(aiPlayerID);
		if (add == null)
		{
			return;
		}
		if (add.State != DEMO_STATE.START_ENDEVENT_0 && add.State != DEMO_STATE.START_ENDEVENT_1)
		{
			return;
		}
		AIEvent aie_ = AIEventManager.GetAIEventByID(add.CurrentAIEventID);
		if (aie_ == null)
		{
			return;
		}

		MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.ReInit(aie_, isFromClick: false);
	}

	/// <summary>
	/// Demo counterpart of the start-test sender, blocked by the same shared flag.
	/// </summary>
	public static void NT_AIEventDemoEndEventUpdateStartTestClient()
	{
		if (IsWFSA())
		{
			return ;
		}
		NTS_AIEventDemoEndEventUpdate nt = new NTS_AIEventDemoEndEventUpdate { IsStartTestPhase = true };
		NetworkAIEventManager.SendAIEventDemoEndEventUpdateClient(nt);
	}

	/// <summary>
	/// Demo request handler. A failed check replies with AIEVENTCONTRILLER_NULL,
	/// AIEVENTCONTROLLER_WRONGSTATE or DEMOMONUMENT_INVALID. Otherwise START_ENDEVENT_0 moves to
	/// WAIT_ENDEVENT_0 or START_ENDEVENT_1 to WAIT_ENDEVENT_1, the demo event is swapped and the
	/// change is broadcast; no building readiness check is made. Requests without IsStartTestPhase
	/// get UNKNOWN.
	/// </summary>
	public static void NT_AIEventDemoEndEventUpdateServer(NTS_AIEventDemoEndEventUpdate nts, int aiPlayerID)
	{
		if (aiPlayerID == NTSettings.MAIN_OWNER_ID)
		{
			SetWFSA(false);
		}
		AIDemoEndEventController add = AIEndEventManager.GetAIDemoEndEventController(aiPlayerID);
		if (add == null)
		{
			SendAIEventDemoEndEventUpdateInvalidServer(aiPlayerID, DEMOENDEVENT_ACION_INVALID.AIEVENTCONTRILLER_NULL);
			return;
		}
		if (add.State != AIEndEventManager.DEMO_STATE.START_ENDEVENT_0 && add.State != AIEndEventManager.DEMO_STATE.START_ENDEVENT_1)
		{
			SendAIEventDemoEndEventUpdateInvalidServer(aiPlayerID, DEMOENDEVENT_ACION_INVALID.AIEVENTCONTROLLER_WRONGSTATE);
			return;
		}
		BuildComponentColonyStone bccs_ = AIEndEventManager.GetBuildComponentDemoMonument(aiPlayerID);
		if (bccs_ == null)
		{
			SendAIEventDemoEndEventUpdateInvalidServer(aiPlayerID, DEMOENDEVENT_ACION_INVALID.DEMOMONUMENT_INVALID);
			return;
		}

		if (nts.IsStartTestPhase)
		{
			var newState = AIEndEventManager.DEMO_STATE.WAIT_ENDEVENT_0;
			if (add.State == DEMO_STATE.START_ENDEVENT_0)
			{
				newState = DEMO_STATE.WAIT_ENDEVENT_0;
			}
			if (add.State == DEMO_STATE.START_ENDEVENT_1)
			{
				newState = DEMO_STATE.WAIT_ENDEVENT_1;
			}
			add.State = newState;
			bccs_.DemoState = newState;

			AIEventManager.NT_TryAIEventRemoveServer(add.CurrentAIEventID, AIEvent.REMOVE_REASON.NULL);
			add.CurrentAIEventID = AIEventManager.TryAddAIEventDemoEndEventServer(add.AIPlayer, add.State);
			SendAIEventDemoEndEventUpdateValidServer(nts, aiPlayerID, newState);
			return;
		}
		SendAIEventDemoEndEventUpdateInvalidServer(aiPlayerID, DEMOENDEVENT_ACION_INVALID.UNKNOWN);
	}

	/// <summary>
	/// Uses the same apply-locally-then-broadcast order as SendAIEventEndEventUpdateValidServer.
	/// </summary>
	private static void SendAIEventDemoEndEventUpdateValidServer(NTS_AIEventDemoEndEventUpdate nts, int aiPlayerIDRequest, DEMO_STATE state)
	{
		nts.AIPlayerIDRequest = aiPlayerIDRequest;
		nts.TimeStamp = NTTimeManager.NTTimeGame;
		nts.State = (int)state;
		OnAIEventDemoEndEventUpdateValid(nts);
		NetworkAIEventManager.SendAIEventDemoEndEventUpdateServer(nts);
	}

	private static void SendAIEventDemoEndEventUpdateInvalidServer(int aiPlayerIDRequest, DEMOENDEVENT_ACION_INVALID invalidID)
	{
		NTS_AIEventDemoEndEventUpdate nts = new NTS_AIEventDemoEndEventUpdate { IsInvalid = (int)invalidID, AIPlayerIDRequest = aiPlayerIDRequest };
		OnAIEventDemoEndEventUpdateInvalid(nts);
		NetworkAIEventManager.SendAIEventDemoEndEventUpdateServer(nts);
	}

	private static void OnAIEventDemoEndEventUpdateInvalid(NTS_AIEventDemoEndEventUpdate nts)
	{
		Log.Writeln(Log.ERROR, "EndEventActionInvalid: " + ((DEMOENDEVENT_ACION_INVALID)nts.IsInvalid).ToString());
	}

	/// <summary>
	/// Demo counterpart of the client receiver; 0 (VALID) means success.
	/// </summary>
	public static void NT_AIEventDemoEndEventUpdateClient(NTS_AIEventDemoEndEventUpdate nts)
	{
		if (nts.AIPlayerIDRequest == NTSettings.MAIN_OWNER_ID)
		{
			SetWFSA(false);
		}
		if (nts.IsInvalid != (int)DEMOENDEVENT_ACION_INVALID.VALID)
		{
			OnAIEventDemoEndEventUpdateInvalid(nts);
		}
		else
		{
			OnAIEventDemoEndEventUpdateValid(nts);
		}
	}

	/// <summary>
	/// Only the start and finish flags are handled for demo messages; any other flag is ignored.
	/// </summary>
	private static void OnAIEventDemoEndEventUpdateValid(NTS_AIEventDemoEndEventUpdate nts)
	{
		if (nts.IsStartTestPhase)
		{
			NT_AIEventDemoEndEventUpdateStartTest(nts, nts.AIPlayerIDRequest);
		}
		else if (nts.IsFinishTestPhase)
		{
			NT_AIEventDemoEndEventUpdateFinishTest(nts, nts.AIPlayerIDRequest);
		}
	}

	/// <summary>
	/// On the server the defend plan index is (int)State - 1: WAIT_ENDEVENT_0 is 2, giving index 1,
	/// and WAIT_ENDEVENT_1 is 4, giving index 3.
	/// </summary>
	private static void NT_AIEventDemoEndEventUpdateStartTest(NTS_AIEventDemoEndEventUpdate nts, int aiPlayerID)
	{
		AIDemoEndEventController add = GetAIDemoEndEventController(aiPlayerID);
		BuildComponentColonyStone bccs_ = GetBuildComponentDemoMonument(aiPlayerID);
		DEMO_STATE newState = (DEMO_STATE)nts.State;
		add.State = newState;
		bccs_.DemoState = newState;

		if (NTSettings.IsServer())
		{
			AIEvent aie_ = AIEventManager.GetAIEventByID(add.CurrentAIEventID);

			AIEndEventDefendInfoContainer aec_ = GetAIEndEventDefendInfoContainer(aie_.ItemAIEvent.AIEventEndEventInfo.AIDefendKeys[(int)add.State - 1]);
			add.AIEndEventDefendController.Init(aec_, nts.TimeStamp);
		}
	}

	private static void NT_AIEventDemoEndEventUpdateFinishTest(NTS_AIEventDemoEndEventUpdate nts, int aiPlayerID)
	{
		AIDemoEndEventController add = GetAIDemoEndEventController(aiPlayerID);
		BuildComponentColonyStone bccs_ = GetBuildComponentDemoMonument(aiPlayerID);
		DEMO_STATE newState = (DEMO_STATE)nts.State;
		add.State = newState;
		bccs_.DemoState = newState;
	}

	/// <summary>
	/// Demo controllers keyed by owner ID, filled for player AIPlayers in the same way as the
	/// space-program dictionary.
	/// </summary>
	public static Dictionary<int, AIDemoEndEventController> AIDemoEndEventControllers = new Dictionary<int, AIDemoEndEventController>();

	/// <summary>
	/// Ship records for space-program builds, searched by ID with linear scans.
	/// </summary>
	public static List<AIEndEventSpaceShipInfo> AIEndEventSpaceShipInfos = new List<AIEndEventSpaceShipInfo>();

	/// <summary>
	/// Next ship-info ID; it starts at 1024, is reset to 1024 by DestroyAll and is restored by
	/// Load.
	/// </summary>
	public static int SPACESHIPINFO_ID = 1024;

	private static void DestroyAllSpaceShipInfos()
	{
		AIEndEventSpaceShipInfos.Clear();
		SPACESHIPINFO_ID = 1024;
	}

	/// <summary>
	/// Hands out the current counter value and then increments it, so the first ship after a reset
	/// gets 1024 and the next 1025. The owner's LDCS building is refreshed and the ID is returned
	/// to the caller.
	/// </summary>
	public static int AddSpaceShipInfo(AIPlayer aiPlayer, long timeStampBuild)
	{
		AIEndEventSpaceShipInfo sinfo = new AIEndEventSpaceShipInfo { ID = SPACESHIPINFO_ID++, AIPlayer = aiPlayer, TimeStampBuilt = timeStampBuild };
		AIEndEventSpaceShipInfos.Add(sinfo);

		PlayerBuildComponentController.TryReInitBuildComponent(AIEndEventManager.GetBuildComponentLDCS(aiPlayer.OwnerID));
		return sinfo.ID;
	}

	/// <summary>
	/// Marks the first info with the ID as launching and records the time; an unknown ID does
	/// nothing. SetSpaceShipInfoLaunched below works the same way for LAUNCHED.
	/// </summary>
	public static void SetSpaceShipInfoIsLaunching(int id, long timeStamp)
	{
		for (int i = 0; i < AIEndEventSpaceShipInfos.Count; i++)
		{
			if (AIEndEventSpaceShipInfos[i].ID == id)
			{
				AIEndEventSpaceShipInfos[i].State = AIEndEventManager.AIEndEventSpaceShipInfo.STATE.IS_LAUNCHUNG;
				AIEndEventSpaceShipInfos[i].TimeStampIsLaunching = timeStamp;
				break;
			}
		}
	}

	public static void SetSpaceShipInfoLaunched(int id, long timeStamp)
	{
		for (int i = 0; i < AIEndEventSpaceShipInfos.Count; i++)
		{
			if (AIEndEventSpaceShipInfos[i].ID == id)
			{
				AIEndEventSpaceShipInfos[i].State = AIEndEventManager.AIEndEventSpaceShipInfo.STATE.LAUNCHED;
				AIEndEventSpaceShipInfos[i].TimeStampLaunched = timeStamp;
				break;
			}
		}
	}

	/// <summary>
	/// Removes the first info with the ID, if any; an unknown ID does nothing.
	/// </summary>
	public static void RemoveSpaceShipInfo(int id)
	{
		for (int i = 0; i < AIEndEventSpaceShipInfos.Count; i++)
		{
			if (AIEndEventSpaceShipInfos[i].ID == id)
			{
				AIEndEventSpaceShipInfos.RemoveAt(i--);
				break;
			}
		}
	}

	/// <summary>
	/// Per-owner space-program state: the current SP_STATE, the ID of the end event shown for it,
	/// the failure info event left by an abandoned test, and the attack schedule for the running
	/// test.
	/// </summary>
	public class AIEndEventController
	{
		public AIPlayer AIPlayer;
		
		public AIEndEventManager.SP_STATE State;

		/// <summary>
		/// -1 means no event is linked yet.
		/// </summary>
		public int CurrentAIEventID = -1;

		public int CurrentAIEventIDFailed = -1;

		public AIEndEventDefendController AIEndEventDefendController = new AIEndEventDefendController();

		public AIEndEventController() { }

		public void Init(AIPlayer aiPlayer)
		{
			AIPlayer = aiPlayer;
		}

		public void Load(SaveAIEndEventManager.SaveAIEndEventController save)
		{
			// The saved owner ID goes through NTSettings.GetLoadMappedOwnerID before lookup, so
			// the controller binds to the AIPlayer that owner maps to in this session; Save writes
			// AIPlayer.OwnerID back.
			AIPlayer = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerID));
			State = save.State;
			CurrentAIEventID = save.CurrentAIEventID;
			CurrentAIEventIDFailed = save.CurrentAIEventFailID;

			AIEndEventDefendController.Load(save.AIEndEventDefendController);
		}

		public SaveAIEndEventManager.SaveAIEndEventController Save()
		{
			SaveAIEndEventManager.SaveAIEndEventController save = new SaveAIEndEventManager.SaveAIEndEventController();
			save.AIPlayerID = AIPlayer.OwnerID;
			save.State = State;
			save.CurrentAIEventID = CurrentAIEventID;
			save.CurrentAIEventFailID = CurrentAIEventIDFailed;

			save.AIEndEventDefendController = AIEndEventDefendController.Save();
			return save;
		}
	}

	/// <summary>
	/// Holds the scheduled attacks of one phase as a list of AIEndEventDefendStateController
	/// entries, each moving from WAITING to RUNNING to FINISHED.
	/// </summary>
	public class AIEndEventDefendController
	{
		public List<AIEndEventDefendStateController> AIEndEventDefendStateControllers = new List<AIEndEventDefendStateController>();

		public AIEndEventDefendController() { }

		/// <summary>
		/// Appends one WAITING entry per info in the container, each starting at timeStamp plus its
		/// own offset; entries already in the list stay there.
		/// </summary>
		public void Init(AIEndEventDefendInfoContainer ac, long timeStamp)
		{
			foreach (var a in ac.AIEndEventDefendInfos)
			{
				AIEndEventDefendStateController edsc_ = new AIEndEventDefendStateController();
				edsc_.Init(a, timeStamp);
				AIEndEventDefendStateControllers.Add(edsc_);
			}
		}

		public void Load(SaveAIEndEventManager.SaveAIEndEventDefendController save)
		{
			foreach (var a in save.AIEndEventDefendStateControllers)
			{
				AIEndEventDefendStateController adsc_ = new AIEndEventDefendStateController();
				adsc_.Load(a);
				AIEndEventDefendStateControllers.Add(adsc_);
			}
		}

		public SaveAIEndEventManager.SaveAIEndEventDefendController Save()
		{
			SaveAIEndEventManager.SaveAIEndEventDefendController save = new SaveAIEndEventManager.SaveAIEndEventDefendController();
			foreach (AIEndEventDefendStateController edsc_ in AIEndEventDefendStateControllers)
			{
				save.AIEndEventDefendStateControllers.Add(edsc_.Save());
			}
			return save;
		}

		public void Clear()
		{
			AIEndEventDefendStateControllers.Clear();
		}

		public void TryRelinkEventServer(int oldEventID, int newEventID)
		{
			foreach (var aic in AIEndEventDefendStateControllers)
			{
				if (aic.LinkedAIEventID == oldEventID)
				{
					aic.LinkedAIEventID = newEventID;
				}
			}
		}

		/// <summary>
		/// Flags every linked event that still exists with IsIgnoreWithAudioFinish before the list
		/// is cleared; IDs with no event are skipped.
		/// </summary>
		public void TrySetAllRelatedEventIgnoreWithAudio()
		{
			foreach (var aic in AIEndEventDefendStateControllers)
			{
				AIEvent aie_ = AIEventManager.GetAIEventByID(aic.LinkedAIEventID);
				if (aie_ != null)
				{
					aie_.IsIgnoreWithAudioFinish = true;
				}
			}
		}

		/// <summary>
		/// Server tick. A WAITING entry starts once game time is strictly past TimeStampStart and
		/// spawns its attack with that start time. A RUNNING entry turns FINISHED as soon as its
		/// linked event can no longer be found. FINISHED entries are left alone, and they are what
		/// IsFinished counts.
		/// </summary>
		public void UpdateServer(int aiPlayerID)
		{
			foreach (var aic_ in AIEndEventDefendStateControllers)
			{
				if (aic_.State == AIEndEventManager.AIEndEventDefendStateController.STATE.WAITING)
				{
					if (NTTimeManager.NTTimeGame > aic_.TimeStampStart)
					{
						aic_.State = AIEndEventManager.AIEndEventDefendStateController.STATE.RUNNING;
						SpawnEvent(aic_, aiPlayerID, aic_.TimeStampStart);
					}
				}
				else if (aic_.State == AIEndEventManager.AIEndEventDefendStateController.STATE.RUNNING)
				{
					AIEvent aie_ = AIEventManager.GetAIEventByID(aic_.LinkedAIEventID);
					if (aie_ == null)
					{
						aic_.State = AIEndEventManager.AIEndEventDefendStateController.STATE.FINISHED;
						continue;
					}
				}
				else if (aic_.State == AIEndEventManager.AIEndEventDefendStateController.STATE.FINISHED)
				{

				}
			}
		}

		/// <summary>
		/// Builds an AIIS aimed at the owner's demo monument or space-program building, depending
		/// on Target, with the entry's group key, index, equipment points and spawn position type,
		/// and stores the new event ID in LinkedAIEventID. ANIMAL_ATTACK uses
		/// TryAddAIEventAnimalAttack, ENEMY_ATTACK uses TrySpawnAIEventEnemyAttackDirect, and
		/// ENEMY_ATTACK_PREPARE uses AddAIEventEnemyAttackPrepare with TimePrepare as the AIIS
		/// Time. A NULL type or target spawns nothing and leaves LinkedAIEventID as it was.
		/// </summary>
		private void SpawnEvent(AIEndEventDefendStateController a, int aiPlayerID, long timeStamp)
		{
			if (a.Type == AIEndEventDefendStateController.TYPE.ANIMAL_ATTACK)
			{
				if (a.Target == AIEndEventDefendStateController.TARGET.BUILDCOMPONENT_DEMO)
				{
					BuildComponent bc_ = AIEndEventManager.GetBuildComponentDemoMonument(aiPlayerID);
					AIIS aiis_ = new AIIS()
					{
						InitType = AIIS.INIT_TYPE.BUILDCOMPONENTS,
						IsUseGroupKey = true,
						AIGroupKey = a.AIInfoContainerKey,
						AIGroupIndex = a.AIInfoContainerIndex,
						EquipmentPoints = a.EquipmentPoints,
						SpawnPositionType = a.SpawnPositionType,
						BuildComponentsTarget = new List<BuildComponent> { bc_ },
					};
					a.LinkedAIEventID = AIEventManager.TryAddAIEventAnimalAttack(aiPlayerID, aiis_);
				}
				else if (a.Target == AIEndEventDefendStateController.TARGET.BUILDCOMPONENT_SPACEPROGRAM)
				{
					BuildComponent bc_ = AIEndEventManager.GetBuildComponentSpaceProgram(aiPlayerID);
					AIIS aiis_ = new AIIS()
					{
						InitType = AIIS.INIT_TYPE.BUILDCOMPONENTS,
						IsUseGroupKey = true,
						AIGroupKey = a.AIInfoContainerKey,
						AIGroupIndex = a.AIInfoContainerIndex,
						EquipmentPoints = a.EquipmentPoints,
						SpawnPositionType = a.SpawnPositionType,
						BuildComponentsTarget = new List<BuildComponent> { bc_ },
					};
					a.LinkedAIEventID = AIEventManager.TryAddAIEventAnimalAttack(aiPlayerID, aiis_);
				}
			}
			else if (a.Type == AIEndEventDefendStateController.TYPE.ENEMY_ATTACK) 
			{
				if (a.Target == AIEndEventDefendStateController.TARGET.BUILDCOMPONENT_DEMO)
				{
					BuildComponent bc_ = AIEndEventManager.GetBuildComponentDemoMonument(aiPlayerID);
					AIIS aiis_ = new AIIS()
					{
						InitType = AIIS.INIT_TYPE.BUILDCOMPONENTS,
						IsUseGroupKey = true,
						AIGroupKey = a.AIInfoContainerKey,
						AIGroupIndex = a.AIInfoContainerIndex,
						EquipmentPoints = a.EquipmentPoints,
						SpawnPositionType = a.SpawnPositionType,
						BuildComponentsTarget = new List<BuildComponent> { bc_ },
					};
					a.LinkedAIEventID = AIEventManager.TrySpawnAIEventEnemyAttackDirect(103, aiPlayerID, 28, aiis_, new List<int>());
				}
				else if (a.Target == AIEndEventDefendStateController.TARGET.BUILDCOMPONENT_SPACEPROGRAM)
				{
					BuildComponent bc_ = AIEndEventManager.GetBuildComponentSpaceProgram(aiPlayerID);
					AIIS aiis_ = new AIIS()
					{
						InitType = AIIS.INIT_TYPE.BUILDCOMPONENTS,
						IsUseGroupKey = true,
						AIGroupKey = a.AIInfoContainerKey,
						AIGroupIndex = a.AIInfoContainerIndex,
						EquipmentPoints = a.EquipmentPoints,
						SpawnPositionType = a.SpawnPositionType,
						BuildComponentsTarget = new List<BuildComponent> { bc_ },
					};
					a.LinkedAIEventID = AIEventManager.TrySpawnAIEventEnemyAttackDirect(103, aiPlayerID, 28, aiis_, new List<int>());
				}
			}
			else if (a.Type == AIEndEventDefendStateController.TYPE.ENEMY_ATTACK_PREPARE)
			{
				if (a.Target == AIEndEventDefendStateController.TARGET.BUILDCOMPONENT_DEMO)
				{
					BuildComponent bc_ = AIEndEventManager.GetBuildComponentDemoMonument(aiPlayerID);
					AIIS aiis_ = new AIIS()
					{
						InitType = AIIS.INIT_TYPE.BUILDCOMPONENTS,
						IsUseGroupKey = true,
						Time = a.TimePrepare,
						AIGroupKey = a.AIInfoContainerKey,
						AIGroupIndex = a.AIInfoContainerIndex,
						EquipmentPoints = a.EquipmentPoints,
						SpawnPositionType = a.SpawnPositionType,
						BuildComponentsTarget = new List<BuildComponent> { bc_ },
					};
					a.LinkedAIEventID = AIEventManager.AddAIEventEnemyAttackPrepare(103, aiPlayerID, 28, aiis_, new List<int>());
				}
				else if (a.Target == AIEndEventDefendStateController.TARGET.BUILDCOMPONENT_SPACEPROGRAM)
				{
					BuildComponent bc_ = AIEndEventManager.GetBuildComponentSpaceProgram(aiPlayerID);
					AIIS aiis_ = new AIIS()
					{
						InitType = AIIS.INIT_TYPE.BUILDCOMPONENTS,
						IsUseGroupKey = true,
						Time = a.TimePrepare,
						AIGroupKey = a.AIInfoContainerKey,
						AIGroupIndex = a.AIInfoContainerIndex,
						EquipmentPoints = a.EquipmentPoints,
						SpawnPositionType = a.SpawnPositionType,
						BuildComponentsTarget = new List<BuildComponent> { bc_ },
					};
					a.LinkedAIEventID = AIEventManager.AddAIEventEnemyAttackPrepare(103, aiPlayerID, 28, aiis_, new List<int>());
				}
			}
		}

		/// <summary>
		/// True when every entry is FINISHED, which includes an empty list.
		/// </summary>
		public bool IsFinished()
		{
			foreach (var a in AIEndEventDefendStateControllers)
			{
				if (a.State != AIEndEventDefendStateController.STATE.FINISHED)
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// One scheduled attack with its lifecycle state and spawn settings; Init copies them from an
	/// AIEndEventDefendInfo, and Save and Load round-trip every field.
	/// </summary>
	public class AIEndEventDefendStateController
	{
		public STATE State;
		public TYPE Type;
		public TARGET Target;
		public AIIS.SPAWN_POSITION_TYPE SpawnPositionType;
		public int LinkedAIEventID;
		public long TimeStampStart;
		public string AIInfoContainerKey;
		public int AIInfoContainerIndex;
		public int Count;
		public int EquipmentPoints;
		/// <summary>
		/// -1 by default; only the ENEMY_ATTACK_PREPARE spawn reads it.
		/// </summary>
		public float TimePrepare = -1;

		public enum STATE
		{
			WAITING,
			RUNNING,
			FINISHED,
		}

		/// <summary>
		/// Upper-cases the key before parsing, so "enemy_attack" gives ENEMY_ATTACK. An unknown or
		/// null key makes Enum.Parse or ToUpperInvariant throw, and the catch returns NULL.
		/// Enum.Parse also accepts numeric text, so "2" gives ENEMY_ATTACK.
		/// </summary>
		public static TYPE GetTypeOfKey(string key)
		{
			try
			{
				return (TYPE)(Enum.Parse(typeof(TYPE), key.ToUpperInvariant()));
			}
			catch
			{
				return TYPE.NULL;
			}
		}

		public enum TYPE
		{
			NULL,
			ANIMAL_ATTACK,
			ENEMY_ATTACK,
			ENEMY_ATTACK_PREPARE
		}

		/// <summary>
		/// Uses the same parsing rules as GetTypeOfKey, for targets.
		/// </summary>
		public static TARGET GetTargetOfKey(string key)
		{
			try
			{
				return (TARGET)(Enum.Parse(typeof(TARGET), key.ToUpperInvariant()));
			}
			catch
			{
				return TARGET.NULL;
			}
		}

		public enum TARGET
		{
			NULL,
			BUILDCOMPONENT_DEMO,
			BUILDCOMPONENT_SPACEPROGRAM,
		}

		public AIEndEventDefendStateController() { }

		public void Init(AIEndEventDefendInfo a, long timeStamp)
		{
			Type = GetTypeOfKey(a.Type);
			Target = GetTargetOfKey(a.Target);
			SpawnPositionType = AIIS.GetSpawnPositionTypeOfKey(a.SpawnPositionType);
			// TimeOffSet is scaled by 1000 and truncated to long; with timeStamp 10000 and
			// TimeOffSet 2.5 the entry starts at 12500.
			TimeStampStart = timeStamp + (long)(a.TimeOffSet * 1000);
			AIInfoContainerKey = a.AIInfoContainerKey;
			AIInfoContainerIndex = a.AIInfoContainerIndex;
			Count = a.Count;
			EquipmentPoints = a.EquipmentPoints;
			TimePrepare = a.TimePrepare;
		}

		public void Load(SaveAIEndEventManager.SaveAIEndEventDefendStateController save)
		{
			State = save.State;
			Type = save.Type;
			Target = save.Target;
			SpawnPositionType = save.SpawnPositionType;
			LinkedAIEventID = save.LinkedAIEventID;
			TimeStampStart = save.TimeStampStart;
			AIInfoContainerKey = save.AIInfoContainerKey;
			AIInfoContainerIndex = save.AIInfoContainerIndex;
			Count = save.Count;
			EquipmentPoints = save.EquipmentPoints;
			TimePrepare = save.TimePrepare;
		}

		public SaveAIEndEventManager.SaveAIEndEventDefendStateController Save()
		{
			SaveAIEndEventManager.SaveAIEndEventDefendStateController save = new SaveAIEndEventManager.SaveAIEndEventDefendStateController();
			save.State = State;
			save.Type = Type;
			save.Target = Target;
			save.SpawnPositionType = SpawnPositionType;
			save.LinkedAIEventID = LinkedAIEventID;
			save.TimeStampStart = TimeStampStart;
			save.AIInfoContainerKey = AIInfoContainerKey;
			save.AIInfoContainerIndex = AIInfoContainerIndex;
			save.Count = Count;
			save.EquipmentPoints = EquipmentPoints;
			save.TimePrepare = TimePrepare;
			return save;
		}
	}

	/// <summary>
	/// Serializable item data: a key and the attack infos that one phase schedules.
	/// </summary>
	[Serializable]
	public class AIEndEventDefendInfoContainer
	{
		public string KeyThis;

		public List<AIEndEventDefendInfo> AIEndEventDefendInfos = new List<AIEndEventDefendInfo>();
	}

	/// <summary>
	/// Raw item fields as strings and numbers; Init turns Type, Target and SpawnPositionType into
	/// enums.
	/// </summary>
	[Serializable]
	public class AIEndEventDefendInfo
	{
		public string Type;
		public string Target;
		public string SpawnPositionType;
		public float TimeOffSet;
		public string AIInfoContainerKey;
		public int AIInfoContainerIndex;
		public int Count;
		public int EquipmentPoints;
		public float TimePrepare = -1;
	}


	/// <summary>
	/// Per-owner demo state. Unlike the space-program controller it keeps no failure-info ID, but
	/// it records whether the stone item was already handed out.
	/// </summary>
	public class AIDemoEndEventController
	{
		public AIPlayer AIPlayer;

		public DEMO_STATE State;

		public bool IsDemoWeaponSpawned;

		public int CurrentAIEventID = -1;

		public AIEndEventDefendController AIEndEventDefendController = new AIEndEventDefendController();

		public AIDemoEndEventController() { }

		public void Init(AIPlayer aiPlayer)
		{
			AIPlayer = aiPlayer;
		}

		public void Load(SaveAIEndEventManager.SaveAIDemoEndEventController save)
		{
			AIPlayer = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerID));
			State = save.State;
			CurrentAIEventID = save.CurrentAIEventID;
			IsDemoWeaponSpawned = save.IsDemoWeaponSpawned;

			AIEndEventDefendController.Load(save.AIEndEventDefendController);
		}

		public SaveAIEndEventManager.SaveAIDemoEndEventController Save()
		{
			SaveAIEndEventManager.SaveAIDemoEndEventController save = new SaveAIEndEventManager.SaveAIDemoEndEventController();
			save.AIPlayerID = AIPlayer.OwnerID;
			save.State = State;
			save.CurrentAIEventID = CurrentAIEventID;
			save.IsDemoWeaponSpawned = IsDemoWeaponSpawned;

			save.AIEndEventDefendController = AIEndEventDefendController.Save();
			return save;
		}
	}

	/// <summary>
	/// Record of one built ship: its ID, owner, launch state and the time of each step. Crew is not
	/// part of Save or Load.
	/// </summary>
	public class AIEndEventSpaceShipInfo
	{
		public int ID;

		public AIPlayer AIPlayer;

		public STATE State;

		public long TimeStampBuilt;

		public long TimeStampIsLaunching;

		public long TimeStampLaunched;

		public List<string> Crew = new List<string>();

		public enum STATE
		{
			NOT_LAUNCHED,
			IS_LAUNCHUNG,
			LAUNCHED,
		}

		public AIEndEventSpaceShipInfo() { }

		public void Load(SaveAIEndEventManager.SaveAIEndEventSpaceShipInfo save)
		{
			ID = save.ID;
			AIPlayer = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerID));
			State = save.State;
			TimeStampBuilt = save.TimeStampBuilt;
			TimeStampIsLaunching = save.TimeStampIsLaunching;
			TimeStampLaunched = save.TimeStampLaunched;
		}

		public SaveAIEndEventManager.SaveAIEndEventSpaceShipInfo Save()
		{
			SaveAIEndEventManager.SaveAIEndEventSpaceShipInfo save = new SaveAIEndEventManager.SaveAIEndEventSpaceShipInfo();
			save.ID = ID;
			save.AIPlayerID = AIPlayer.OwnerID;
			save.State = State;
			save.TimeStampBuilt = TimeStampBuilt;
			save.TimeStampIsLaunching = TimeStampIsLaunching;
			save.TimeStampLaunched = TimeStampLaunched;
			return save;
		}
	}


	/// <summary>
	/// Reply codes for space-program requests; VALID is 0 and is the only value the client treats
	/// as success.
	/// </summary>
	public enum ENDEVENT_ACION_INVALID
	{
		VALID,
		UNKNOWN,
		AIEVENTCONTRILLER_NULL,
		AIEVENTCONTROLLER_WRONGSTATE,
		SPACE_PROGRAM_INVALID,
		NO_POWER,
	}

	/// <summary>
	/// The order matters: AIDefendKeys is indexed with (int)State - 1, and each START_TEST_n is
	/// directly followed by its WAIT_TEST_n.
	/// </summary>
	public enum SP_STATE
	{
		NULL,
		BUILD_THRUSTERS,
		BUILD_SUPPLYMODULE,
		BUILD_COCKPIT,
		REFUEL_SPACESHIP,
		START_TEST_0,
		WAIT_TEST_0,
		START_TEST_1,
		WAIT_TEST_1,
		START_TEST_2,
		WAIT_TEST_2,
		CHOOSE_CREW,
		LAUNCH_SPACESHIP,
		COMPLETED
	}

	/// <summary>
	/// Demo reply codes; their numbering differs from ENDEVENT_ACION_INVALID, so each code must be
	/// cast to its own enum.
	/// </summary>
	public enum DEMOENDEVENT_ACION_INVALID
	{
		VALID,
		UNKNOWN,
		DEMOMONUMENT_INVALID,
		AIEVENTCONTRILLER_NULL,
		AIEVENTCONTROLLER_WRONGSTATE,
	}

	/// <summary>
	/// Demo phases; WAIT_ENDEVENT_0 is 2 and WAIT_ENDEVENT_1 is 4, which gives defend-key indices 1
	/// and 3.
	/// </summary>
	public enum DEMO_STATE
	{
		NULL,
		START_ENDEVENT_0,
		WAIT_ENDEVENT_0,
		START_ENDEVENT_1,
		WAIT_ENDEVENT_1,
		COMPLETED
	}
}
