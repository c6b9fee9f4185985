/*
 * Runs a group of attacking NPCs through three group phases: prepare, attack and over. The group
 * phase in STATE and each NPC's JOB_STATE, kept in AICCreatureStateController, decide which job is
 * chosen for that NPC. Init or Load wire up the players and group info, and AddMember registers
 * NPCs. StartFromEvent* sets PREPARE and assigns targets, and SetAttackStateServer and
 * SetOverStateServer switch phases and reissue jobs. UpdateServer checks a success condition per
 * ATTACK_TYPE each tick, while CaluclateEventUpdateInfo and RemoveSomething set the failure flag.
 * Job creation returns early on clients, and clients receive destruction progress through
 * NTNpcAttackUpdateClient.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIControllerNpcAttack : AIControllerBase
{
	public enum ATTACK_IMMO_TYPE
	{
		DEFAULT,
		UNTIL_DEATH
	}

	/// <summary>
	/// DEFAULT takes the DEFAULT_ job path and has no success check in UpdateServer. Every other
	/// value shares DESTRCUTION_CreateJobBasedOnState, and each differs in its success condition
	/// and in what its NPCs attack.
	/// </summary>
	public enum ATTACK_TYPE
	{
		DEFAULT,
		DESTRUCTION,
		REVENGE,
		BUILDCOMPONENTS,
		BOUNTY_HUNTERS
	}

	/// <summary>
	/// Per-NPC state, read together with the group STATE when picking a job. IsNpcLeavingMap and
	/// the failure check in CaluclateEventUpdateInfo look for LEAVEMAP.
	/// </summary>
	public enum JOB_STATE
	{
		PREPARE,
		ATTACK,
		LEAVEMAP,
		PREPARE_SIEGE,
		BUILD,
		USE
	}

	public enum PREPARE_TYPE
	{
		DEFAULT,
		SIEGE
	}

	public enum STATE
	{
		PREPARE,
		ATTACK,
		OVER
	}

	/// <summary>
	/// Saved as its PSIItem.ID and restored through ItemDataBase; Save dereferences it, so it must
	/// be set before saving.
	/// </summary>
	public ItemCreature ItemNpc;

	/// <summary>
	/// Live group members. Removing the last one makes IsDestoyed true and sets IsEventOverFailed
	/// in RemoveSomething.
	/// </summary>
	public List<Npc> Npcs = new List<Npc>();

	public AIPlayer AIPlayerThis;

	public AIPlayer AIPlayerTarget;

	public STATE State;

	public PREPARE_TYPE PrepareType;

	public ATTACK_TYPE AttackType;

	public ATTACK_IMMO_TYPE AttackImmoType;

	/// <summary>
	/// Once this or IsEventOverSuccess is true, UpdateServer returns at its first check and does
	/// nothing more.
	/// </summary>
	public bool IsEventOverFailed;

	public bool IsEventOverSuccess;

	/// <summary>
	/// Recomputed only while State is PREPARE, from the damage the members have dealt; see
	/// UpdateTriggerController.
	/// </summary>
	public bool IsEventTriggered;

	public AINpcGroupCreateInfoContainer AINpcGroupCreateInfoContainer;

	/// <summary>
	/// -1 means no index. GetAIInfo indexes the list directly, so it needs a valid index; in a
	/// saved game, -1 sends LoadAIInfo to its fallback lookup.
	/// </summary>
	public int AIInfoIndex = -1;

	public AICCreatureStateController AICCreatureStateController = new AICCreatureStateController();

	public AICEventTriggerController AICEventTriggerController = new AICEventTriggerController();

	public AICAttackTargetsController AICAttackTargetsController = new AICAttackTargetsController();

	public AICItemsController AICItemsController = new AICItemsController();

	public AICNTUpdateController AICNTUpdateController = new AICNTUpdateController();

	public AICFactionController AICFactionController = new AICFactionController();

	/// <summary>
	/// For BOUNTY_HUNTERS it is passed where an AI controller ID is expected, both for the killed
	/// factor and for picking colonists to attack.
	/// </summary>
	public int ReferencedID0;

	/// <summary>
	/// Last value seen for REVENGE; a change triggers a UI refresh, and a value of exactly 1f
	/// counts as success.
	/// </summary>
	public float FactorImmobilized;

	/// <summary>
	/// Last value seen for BOUNTY_HUNTERS, used the same way as FactorImmobilized.
	/// </summary>
	public float FactorKilled;

	/// <summary>
	/// Builds the localization key from the lower-cased enum name, e.g. BOUNTY_HUNTERS gives
	/// "ui_ingame_event_info_attack_msg_bounty_hunters".
	/// </summary>
	public static string GetObjectiveTypeByEnum(ATTACK_TYPE attackType)
	{
		return LanguageManager.GetEntry("ui_ingame_event_info_attack_msg_" + attackType.ToString().ToLower());
	}

	public static string GetPrepareTypeByEnum(PREPARE_TYPE prepareType)
	{
		return LanguageManager.GetEntry("ui_ingame_event_info_prepare_msg_" + prepareType.ToString().ToLower());
	}

	/// <summary>
	/// Precondition: AIInfoIndex must be a valid list index. A value of -1 from an unset controller
	/// or a failed IndexOf would throw.
	/// </summary>
	public AINpcGroupCreateInfo GetAIInfo()
	{
		return AINpcGroupCreateInfoContainer.AINpcGroupCreateInfos[AIInfoIndex];
	}

	public override AINpcGroupCreateInfo GetAIGroupCreateInfo()
	{
		return GetAIInfo();
	}

	/// <summary>
	/// Falls back to the base implementation when no target player is set.
	/// </summary>
	public override int GetAIPlayerIDTarget()
	{
		if (AIPlayerTarget != null)
		{
			return AIPlayerTarget.OwnerID;
		}
		return base.GetAIPlayerIDTarget();
	}

	public override int GetAIPlayerIDThis()
	{
		if (AIPlayerThis != null)
		{
			return AIPlayerThis.OwnerID;
		}
		return base.GetAIPlayerIDThis();
	}

	/// <summary>
	/// Only stores the arguments. Members come later through AddMember, and the phase comes from
	/// StartFromEvent*.
	/// </summary>
	public void Init(AIPlayer aiPlayerThis, AIPlayer aiPlayerTarget, AINpcGroupCreateInfoContainer aiInfo, int aiInfoIndex, PREPARE_TYPE prepareType, ATTACK_TYPE attackType, ATTACK_IMMO_TYPE attackImmoType, ItemCreature itemNpc, int referencedID0)
	{
		AIPlayerThis = aiPlayerThis;
		AIPlayerTarget = aiPlayerTarget;
		ItemNpc = itemNpc;
		AINpcGroupCreateInfoContainer = aiInfo;
		AIInfoIndex = aiInfoIndex;
		PrepareType = prepareType;
		AttackType = attackType;
		AttackImmoType = attackImmoType;
		ReferencedID0 = referencedID0;
	}

	/// <summary>
	/// The container is stored by key, or as the literal string "null" when missing, and NPCs are
	/// stored by network identity ID. AIPlayerThis, AIPlayerTarget and ItemNpc are dereferenced, so
	/// all must be set.
	/// </summary>
	public SaveAIControllerNpcAttack Save()
	{
		SaveAIControllerNpcAttack saveAIControllerNpcAttack = new SaveAIControllerNpcAttack
		{
			AINpcGroupCreateInfoContainer = ((AINpcGroupCreateInfoContainer == null) ? "null" : AINpcGroupCreateInfoContainer.KeyThis),
			AIInfoIndex = AIInfoIndex,
			NTIdentityIdsCreatures = new int[Npcs.Count],
			ItemIDNpc = ItemNpc.PSIItem.ID,
			State = State,
			PrepareType = PrepareType,
			AttackType = AttackType,
			AttackImmoType = AttackImmoType,
			AIPlayerThisID = AIPlayerThis.OwnerID,
			AIPlayerTargetID = AIPlayerTarget.OwnerID,
			IsEventOverFailed = IsEventOverFailed,
			IsEventOverSuccess = IsEventOverSuccess,
			IsEventTriggered = IsEventTriggered,
			ReferencedID0 = ReferencedID0,
			AICCreatureStateController = AICCreatureStateController.Save(),
			AICEventTriggerController = AICEventTriggerController.Save(),
			AICAttackTargetsController = AICAttackTargetsController.Save(),
			AICItemsController = AICItemsController.Save(),
			AICFactionController = AICFactionController.Save()
		};
		// Fills the array in the same order as Npcs, so Load restores members in this order.
		for (int i = 0; i < Npcs.Count; i++)
		{
			saveAIControllerNpcAttack.NTIdentityIdsCreatures[i] = Npcs[i].NTIdentity.ID;
		}
		// Lets the base-class overload write its own fields into the same save object before it is
		// returned.
		Save(saveAIControllerNpcAttack);
		return saveAIControllerNpcAttack;
	}

	/// <summary>
	/// Owner IDs are remapped through NTSettings.GetLoadMappedOwnerID before the players are looked
	/// up. AIPlayerTarget is assigned before LoadAIInfo because the fallback lookup there needs its
	/// OwnerID.
	/// </summary>
	public void Load(SaveAIControllerNpcAttack save)
	{
		base.Load(save);
		ItemNpc = ItemDataBase.GetItemByID<ItemCreature>(save.ItemIDNpc);
		State = save.State;
		PrepareType = save.PrepareType;
		AttackType = save.AttackType;
		AttackImmoType = save.AttackImmoType;
		AIPlayerThis = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerThisID));
		AIPlayerTarget = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerTargetID));
		LoadAIInfo(save);
		IsEventOverFailed = save.IsEventOverFailed;
		IsEventOverSuccess = save.IsEventOverSuccess;
		IsEventTriggered = save.IsEventTriggered;
		ReferencedID0 = save.ReferencedID0;
		// NPCs whose ID no longer resolves are skipped, so Npcs can end up shorter than the saved
		// array. Members restored here bypass AddMember; the trigger controller gets its health
		// totals from its own saved data instead.
		for (int i = 0; i < save.NTIdentityIdsCreatures.Length; i++)
		{
			Npc npc = NTIdentityManager.GetObjectAs<Npc>(save.NTIdentityIdsCreatures[i]);
			if (!(npc == null))
			{
				Npcs.Add(npc);
				// Points each restored NPC back at this controller, which GetController relies on.
				npc.AIController = this;
			}
		}
		AICCreatureStateController.Load(save.AICCreatureStateController);
		AICEventTriggerController.Load(save.AICEventTriggerController);
		AICAttackTargetsController.Load(save.AICAttackTargetsController);
		// The items controller is the only sub-controller whose Load also receives this
		// controller.
		AICItemsController.Load(save.AICItemsController, this);
		AICFactionController.Load(save.AICFactionController);
	}

	/// <summary>
	/// A saved index other than -1 is used as stored. For -1, the "aigroup_enemyattack" container
	/// is searched for the info matching the target owner, and IndexOf yields -1 again if none
	/// matches.
	/// </summary>
	private void LoadAIInfo(SaveAIControllerNpcAttack save)
	{
		if (save.AIInfoIndex != -1)
		{
			AINpcGroupCreateInfoContainer = AINpcCreateManager.GetAINpcGroupCreateInfoContainerByKey(save.AINpcGroupCreateInfoContainer);
			AIInfoIndex = save.AIInfoIndex;
			return;
		}
		AINpcGroupCreateInfoContainer = AINpcCreateManager.GetAINpcGroupCreateInfoContainerByKey("aigroup_enemyattack");
		AINpcGroupCreateInfo info = AINpcCreateManager.TryGetAINpcGroupCreateInfo(AINpcGroupCreateInfoContainer, AIPlayerTarget.OwnerID);
		AIInfoIndex = AINpcGroupCreateInfoContainer.AINpcGroupCreateInfos.IndexOf(info);
	}

	public override void SeachNewJobForServer(object referencedObject)
	{
		// Throws InvalidCastException if the object is not an Npc.
		Npc npc = (Npc)referencedObject;
		CreateJobBasedOnState(npc);
	}

	/// <summary>
	/// Only REVENGE tracks a factor on clients; the event panel is refreshed when the value differs
	/// from the cached one, then the cache is updated.
	/// </summary>
	public void UpdateClient()
	{
		if (AttackType == ATTACK_TYPE.REVENGE)
		{
			float immobilizedFactor = AIF.CaluclateAIPlayerImmobilizedFactor(AIPlayerTarget.OwnerID);
			if (immobilizedFactor != FactorImmobilized)
			{
				MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.TryReInitFromAIController(this);
			}
			FactorImmobilized = immobilizedFactor;
		}
	}

	/// <summary>
	/// Per tick: update the prepare trigger, search siege artillery targets, advance the recheck
	/// timer during ATTACK, then evaluate the success condition for the attack type.
	/// </summary>
	public void UpdateServer()
	{
		if (IsEventOverFailed || IsEventOverSuccess)
		{
			return;
		}
		UpdateTriggerController();
		if (State == STATE.PREPARE && PrepareType == PREPARE_TYPE.SIEGE)
		{
			PREPARE_SIEGE_Update();
		}
		if (State == STATE.ATTACK)
		{
			// The recheck timer advances only in ATTACK, while CheckWithReset is queried below in
			// every phase.
			AICAttackTargetsController.NTTimerRecheck.Update();
		}
		// DEFAULT attacks have no success condition; they end only through the failure paths or
		// phase changes made from outside.
		if (AttackType == ATTACK_TYPE.DEFAULT)
		{
			return;
		}
		if (AttackType == ATTACK_TYPE.DESTRUCTION)
		{
			bool noTargetsLeft = false;
			bool isDestructionComplete = false;
			// The target recheck runs only when the timer fires; on other ticks noTargetsLeft
			// stays false, and success depends on the destruction value alone.
			if (AICAttackTargetsController.NTTimerRecheck.CheckWithReset())
			{
				noTargetsLeft = !AIAT.AIC_ObjectiveDestruction_RecheckTargets(AICAttackTargetsController, AIPlayerTarget);
			}
			isDestructionComplete = OBJECTIVE_DESTRCUTION_UpdateSuccess();
			IsEventOverSuccess = noTargetsLeft || isDestructionComplete;
			// Sends progress to clients when an update is pending;
			// TryUpdateObjectiveDestructionServer raises that flag through SetNewUpate.
			if (AICNTUpdateController.UpdateAndCheck())
			{
				SentNTNpcAttackUpdateServer(this);
			}
			return;
		}
		if (AttackType == ATTACK_TYPE.BUILDCOMPONENTS)
		{
			// Checked every tick, with no timer, unlike the other types.
			IsEventOverSuccess = AICAttackTargetsController.IsAllDestroyed();
			return;
		}
		if (AttackType == ATTACK_TYPE.REVENGE)
		{
			// Refreshes the UI as soon as the factor changes, but decides success only when the
			// recheck timer fires, and only at exactly 1f.
			float immobilizedFactor = AIF.CaluclateAIPlayerImmobilizedFactor(AIPlayerTarget.OwnerID);
			if (immobilizedFactor != FactorImmobilized)
			{
				FactorImmobilized = immobilizedFactor;
				MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.TryReInitFromAIController(this);
			}
			FactorImmobilized = immobilizedFactor;
			if (!AICAttackTargetsController.NTTimerRecheck.CheckWithReset())
			{
				return;
			}
			IsEventOverSuccess = immobilizedFactor == 1f;
		}
		else if (AttackType == ATTACK_TYPE.BOUNTY_HUNTERS)
		{
			// Same pattern as REVENGE, using the share of killed members of the controller
			// identified by ReferencedID0.
			float killedFactor = AIF.CaluclateAIControllerKilledFactor(ReferencedID0);
			if (killedFactor != FactorKilled)
			{
				FactorKilled = killedFactor;
				MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.TryReInitFromAIController(this);
			}
			FactorKilled = killedFactor;
			if (!AICAttackTargetsController.NTTimerRecheck.CheckWithReset())
			{
				return;
			}
			IsEventOverSuccess = FactorKilled == 1f;
		}
	}

	/// <summary>
	/// Sends each immobilized NPC that is not already leaving to the nearest border block in
	/// LEAVEMAP, and fails the event when every member is immobilized or leaving, or every member
	/// is dead. Example: one immobilized and one healthy attacker gives false for both checks, so
	/// the event goes on. An empty Npcs list leaves both flags true, so the event fails.
	/// </summary>
	public void CaluclateEventUpdateInfo()
	{
		bool allImmobilizedOrLeaving = true;
		bool allDead = true;
		foreach (Npc npc in Npcs)
		{
			// Read before any state change below, so an NPC switched in this pass still counts
			// through its immobilized status.
			JOB_STATE state = AICCreatureStateController.GetState<JOB_STATE>(npc);
			if (npc.NpcStatusController.IsImmobilized() && state != JOB_STATE.LEAVEMAP)
			{
				TerrainBlock terrainBlock = AIMF.TryGetNearestAIMapPointBorderTerrainBlock(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL);
				AICCreatureStateController.SetTerrainBlockTarget(npc, terrainBlock);
				AICCreatureStateController.SetTerrainBlockCheck(npc, terrainBlock);
				AICCreatureStateController.SetTerrainBlockLeave(npc, terrainBlock);
				AICCreatureStateController.ChangeState(npc, JOB_STATE.LEAVEMAP);
			}
			if (!npc.NpcStatusController.IsImmobilized() && state != JOB_STATE.LEAVEMAP)
			{
				allImmobilizedOrLeaving = false;
			}
			if (!npc.NpcStatusController.IsDead())
			{
				allDead = false;
			}
		}
		IsEventOverFailed = allImmobilizedOrLeaving || allDead;
	}

	/// <summary>
	/// The sum is reset and rebuilt from each member's GetDamageDone every tick, so repeated ticks
	/// do not add up. It is then compared against the 0.2f threshold inside IsTriggered.
	/// </summary>
	private void UpdateTriggerController()
	{
		if (State != STATE.PREPARE)
		{
			return;
		}
		AICEventTriggerController.ResetDealedDamage();
		foreach (Npc npc in Npcs)
		{
			AICEventTriggerController.DealedDamage += npc.NpcStatusController.GetDamageDone();
		}
		IsEventTriggered = AICEventTriggerController.IsTriggered(0.2f);
	}

	private bool OBJECTIVE_DESTRCUTION_UpdateSuccess()
	{
		// Both values are truncated to int first. Example: 99.9 against 100 gives 99 >= 100,
		// false; 100.2 against 100 gives true.
		return (int)AICAttackTargetsController.DestructionValueCurrent >= (int)AICAttackTargetsController.DestructionValueMax;
	}

	/// <summary>
	/// Only artillery components not yet marked valid are searched. A success is stored so they are
	/// skipped later, and a failure is retried on the next tick.
	/// </summary>
	private void PREPARE_SIEGE_Update()
	{
		foreach (AICItemsController.AICBuildComponentInfo aICBuildComponentInfo in AICItemsController.AICBuildComponentInfos)
		{
			if (!aICBuildComponentInfo.IsValid && aICBuildComponentInfo.BuildComponent != null && aICBuildComponentInfo.BuildComponent is BuildComponentArtillery)
			{
				bool isValid = AIAT.AIC_PrepareSiege_SearchArtilleryTargetServer(AICAttackTargetsController, AIPlayerTarget, aICBuildComponentInfo);
				aICBuildComponentInfo.IsValid = isValid;
			}
		}
	}

	/// <summary>
	/// New members start in JOB_STATE.PREPARE, and their max health is added to the trigger
	/// controller's total.
	/// </summary>
	public override void AddMember(object referencedobject)
	{
		Npc npc = (Npc)referencedobject;
		Npcs.Add(npc);
		AICCreatureStateController.AddEntry(npc, JOB_STATE.PREPARE);
		AICEventTriggerController.AddMaxHealth(npc.NpcStatusController.MaxHealth);
	}

	/// <summary>
	/// DestructionValueMax and State are set on every peer; only the server assigns targets and
	/// jobs.
	/// </summary>
	public void StartFromEventDestruction(TerrainBlock terrainBlockTarget, float destructionValueMax)
	{
		AICAttackTargetsController.DestructionValueMax = destructionValueMax;
		State = STATE.PREPARE;
		if (!NTSettings.IsServer())
		{
			return;
		}
		// Iterates a snapshot, so a change to Npcs made while jobs are created cannot break the
		// enumeration.
		List<Npc> npcsCopy = new List<Npc>(Npcs);
		foreach (Npc npc in npcsCopy)
		{
			AICCreatureStateController.SetTerrainBlockTarget(npc, terrainBlockTarget);
			AICCreatureStateController.SetTerrainBlockCheck(npc, terrainBlockTarget);
			// SIEGE leads NPCs into the artillery job chain in DESTRCUTION_CreateJobBasedOnState,
			// and DEFAULT leads them into plain watching.
			if (PrepareType == PREPARE_TYPE.DEFAULT)
			{
				AICCreatureStateController.ChangeState(npc, JOB_STATE.PREPARE);
			}
			else if (PrepareType == PREPARE_TYPE.SIEGE)
			{
				AICCreatureStateController.ChangeState(npc, JOB_STATE.PREPARE_SIEGE);
			}
			CreateJobBasedOnState(npc);
		}
	}

	/// <summary>
	/// Same as StartFromEventDestruction without the destruction maximum or the siege option.
	/// </summary>
	public void StartFromEventDefault(TerrainBlock terrainBlockTarget)
	{
		State = STATE.PREPARE;
		if (!NTSettings.IsServer())
		{
			return;
		}
		List<Npc> npcsCopy = new List<Npc>(Npcs);
		foreach (Npc npc in npcsCopy)
		{
			AICCreatureStateController.SetTerrainBlockTarget(npc, terrainBlockTarget);
			AICCreatureStateController.SetTerrainBlockCheck(npc, terrainBlockTarget);
			AICCreatureStateController.ChangeState(npc, JOB_STATE.PREPARE);
			CreateJobBasedOnState(npc);
		}
	}

	/// <summary>
	/// Every member is aimed at its nearest border block and switched to LEAVEMAP. Jobs are
	/// re-created only for NPCs that were not already leaving, so running leave jobs continue. Then
	/// every NPC in NpcManager, members or not, refreshes its combat view targets.
	/// </summary>
	public void SetOverStateServer()
	{
		State = STATE.OVER;
		if (!NTSettings.IsServer())
		{
			return;
		}
		List<Npc> npcsCopy = new List<Npc>(Npcs);
		foreach (Npc npc in npcsCopy)
		{
			TerrainBlock terrainBlock = AIMF.TryGetNearestAIMapPointBorderTerrainBlock(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL);
			AICCreatureStateController.SetTerrainBlockTarget(npc, terrainBlock);
			AICCreatureStateController.SetTerrainBlockCheck(npc, terrainBlock);
			AICCreatureStateController.SetTerrainBlockLeave(npc, terrainBlock);
			bool wasLeaving = AICCreatureStateController.GetState<JOB_STATE>(npc) == JOB_STATE.LEAVEMAP;
			AICCreatureStateController.ChangeState(npc, JOB_STATE.LEAVEMAP);
			if (!wasLeaving)
			{
				CreateJobBasedOnState(npc);
			}
		}
		foreach (Npc npc in NpcManager.Npcs)
		{
			npc.CreatureCombatController.CombatViewController.UpdateViewControllerTargets();
		}
		NpcJobManager.CheckAllJobsAfterNpcAttackOver(this);
	}

	/// <summary>
	/// For DESTRUCTION, the relevant targets are recalculated before NPCs are assigned.
	/// </summary>
	public void SetAttackStateServer()
	{
		State = STATE.ATTACK;
		if (!NTSettings.IsServer())
		{
			return;
		}
		if (AttackType == ATTACK_TYPE.DESTRUCTION)
		{
			AIAT.AIC_ObjectiveDestruction_TryRecalculateRelevantTargets(AICAttackTargetsController, AIPlayerTarget);
		}
		List<Npc> npcsCopy = new List<Npc>(Npcs);
		foreach (Npc npc in npcsCopy)
		{
			AIMF_Info validAIMapPointColonistSpawn = AIMF.GetValidAIMapPointColonistSpawn(npc.NpcMoveController.TPNL, AIPlayerTarget.OwnerID);
			// Without a spawn point, the NPC keeps its old state and target but still gets a job
			// search for that state.
			if (validAIMapPointColonistSpawn == null)
			{
				Log.Writeln(Log.ATTSTS, "AIMF = null | cannot attack...");
				CreateJobBasedOnState(npc);
				continue;
			}
			AICCreatureStateController.SetTerrainBlockTarget(npc, validAIMapPointColonistSpawn.TerrainBlockTarget);
			AICCreatureStateController.SetTerrainBlockCheck(npc, validAIMapPointColonistSpawn.TerrainBlockTarget);
			AICCreatureStateController.ChangeState(npc, JOB_STATE.ATTACK);
			CreateJobBasedOnState(npc);
		}
	}

	public void OnImmobilizeCreature()
	{
	}

	/// <summary>
	/// Every type except DEFAULT shares the destruction job logic.
	/// </summary>
	private void CreateJobBasedOnState(Npc npc)
	{
		if (AttackType == ATTACK_TYPE.DEFAULT)
		{
			DEFAULT_CreateJobBasedOnState(npc);
		}
		else if (AttackType == ATTACK_TYPE.DESTRUCTION || AttackType == ATTACK_TYPE.REVENGE || AttackType == ATTACK_TYPE.BUILDCOMPONENTS || AttackType == ATTACK_TYPE.BOUNTY_HUNTERS)
		{
			DESTRCUTION_CreateJobBasedOnState(npc);
		}
	}

	/// <summary>
	/// Jobs are tried in priority order and the first valid one is used. If none fits and the NPC
	/// has no current job, the default watch job is sent. The terrain target is refreshed first in
	/// case its path became invalid.
	/// </summary>
	private void DESTRCUTION_CreateJobBasedOnState(Npc npc)
	{
		if (!NTSettings.IsServer())
		{
			return;
		}
		if (!AICF.AICF_IsJobSearchValid(npc))
		{
			return;
		}
		TryResetTerrainBlockTarget(npc);
		JOB_STATE state = AICCreatureStateController.GetState<JOB_STATE>(npc);
		if (State == STATE.PREPARE)
		{
			// Siege order: use artillery, supply artillery, build pre-components, supply
			// pre-components, clear items, then watch at the target. These jobs go through
			// NpcJobsSelectInfo.SelectNpcJob, not the network job manager.
			if (state == JOB_STATE.PREPARE_SIEGE)
			{
				JobSelectInfo jobSelectInfo = NpcJobUseArtillery.CreateJobSelectInfoAIServer(npc, this);
				if (!jobSelectInfo.IsInvalid())
				{
					MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(jobSelectInfo);
					return;
				}
				jobSelectInfo = NpcJobTransportItemToBuildComponent.CreateJobSelectInfoArtilleryAIServer(npc);
				if (!jobSelectInfo.IsInvalid())
				{
					MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(jobSelectInfo);
					return;
				}
				jobSelectInfo = NpcJobBuildBuildComponentPre.CreateJobSelectInfoAIServer(npc);
				if (!jobSelectInfo.IsInvalid())
				{
					MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(jobSelectInfo);
					return;
				}
				jobSelectInfo = NpcJobTransportItemToBuildComponentsPre.CreateJobSelectInfoAIServer(npc);
				if (!jobSelectInfo.IsInvalid())
				{
					MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(jobSelectInfo);
					return;
				}
				jobSelectInfo = NpcJobBuildClearItems.CreateJobSelectInfoAIServer(npc);
				if (!jobSelectInfo.IsInvalid())
				{
					MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(jobSelectInfo);
					return;
				}
				// The wait time is drawn at random from the group's PrepareColonistWaitTime range.
				jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(npc, AICCreatureStateController.GetTerrainBlockTarget(npc), CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, 4, TRandom.Range(AINpcCreateManager.GetAINpcGroupAttackInfo(GetAIInfo().AINpcCreateAttackInfoKS).PrepareColonistWaitTime), 6, null);
				if (!jobSelectInfo.IsInvalid())
				{
					MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(jobSelectInfo);
					return;
				}
			}
			// Skipped for siege NPCs, because their state is PREPARE_SIEGE; they go on to the
			// default fallback.
			if (state == JOB_STATE.PREPARE)
			{
				JobSelectInfo watchJob = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(npc, AICCreatureStateController.GetTerrainBlockTarget(npc), CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, 4, TRandom.Range(AINpcCreateManager.GetAINpcGroupAttackInfo(GetAIInfo().AINpcCreateAttackInfoKS).PrepareColonistWaitTime), 6, null);
				if (!watchJob.IsInvalid())
				{
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)watchJob.NTS);
					return;
				}
			}
		}
		else if (State == STATE.ATTACK)
		{
			if (state == JOB_STATE.ATTACK)
			{
				if (AttackType == ATTACK_TYPE.DESTRUCTION || AttackType == ATTACK_TYPE.BUILDCOMPONENTS)
				{
					// A destroyed target is replaced first, and the target is then read again to
					// pick up the new one.
					BuildComponent buildComponentTarget = AICCreatureStateController.GetBuildComponentTarget(npc);
					if (BMF.IsBCDestroyed(buildComponentTarget))
					{
						AIAT.AIC_ObjectiveDestruction_TryGetTargetForNpc(AICCreatureStateController, AICAttackTargetsController, npc, AIPlayerTarget);
					}
					buildComponentTarget = AICCreatureStateController.GetBuildComponentTarget(npc);
					if (buildComponentTarget != null)
					{
						// Ranged NPCs try a ranged attack first and fall back to melee.
						if (npc.CreatureCombatController.IsRangeAttack())
						{
							JobSelectInfo rangeAttackJob = NpcJobCombatRange.CreateJobSelectInfoAI(npc, npc.NpcMoveController.GetCurrentTerrainBlock(), buildComponentTarget.BuildComponentStatusController);
							if (!rangeAttackJob.IsInvalid())
							{
								MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobCombatRangeInit((NTS_NpcJobCombatRangeInit)rangeAttackJob.NTS);
								return;
							}
						}
						JobSelectInfo meleeAttackJob = CreatureJobCombatMelee.CreateJobSelectInfoAI(npc, buildComponentTarget.BuildComponentStatusController);
						if (!meleeAttackJob.IsInvalid())
						{
							MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobCombatMeleeInit((NTS_CreatureJobCombatMeleeInit)meleeAttackJob.NTS);
							return;
						}
						// Clearing the target makes the next job search pick a new one.
						AICCreatureStateController.SetBuildComponentTarget(npc, null);
					}
					// Watch with a fixed wait of 6f, unlike the random wait used during PREPARE.
					JobSelectInfo watchJob = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(npc, AICCreatureStateController.GetTerrainBlockTarget(npc), CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, 4, 6f, 6, null);
					if (!watchJob.IsInvalid())
					{
						MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)watchJob.NTS);
						return;
					}
				}
				else if (AttackType == ATTACK_TYPE.REVENGE)
				{
					// Colonists of the target player come first, then that player's build
					// components.
					bool attackStarted = AIAT.AIC_GENERAL_TryAttackColonist(npc, AIPlayerTarget, 5f);
					if (attackStarted)
					{
						return;
					}
					attackStarted = AIAT.AIC_GENERAL_TryAttackBuildComponentDefault(npc, new List<int> { AIPlayerTarget.OwnerID });
					if (attackStarted)
					{
						return;
					}
					JobSelectInfo watchJob = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(npc, AICCreatureStateController.GetTerrainBlockTarget(npc), CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, 4, 6f, 6, null);
					if (!watchJob.IsInvalid())
					{
						MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)watchJob.NTS);
						return;
					}
				}
				else if (AttackType == ATTACK_TYPE.BOUNTY_HUNTERS)
				{
					// Colonists tied to the controller in ReferencedID0 come first, then the
					// target player's colonists, then that player's buildings.
					bool attackStarted = AIAT.AIC_GENERAL_TryAttackColonistsFromAIController(npc, ReferencedID0, 5f, true);
					if (attackStarted)
					{
						return;
					}
					attackStarted = AIAT.AIC_GENERAL_TryAttackColonist(npc, AIPlayerTarget, 5f);
					if (attackStarted)
					{
						return;
					}
					attackStarted = AIAT.AIC_GENERAL_TryAttackBuildComponentDefault(npc, new List<int> { AIPlayerTarget.OwnerID });
					if (attackStarted)
					{
						return;
					}
					JobSelectInfo watchJob = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(npc, AICCreatureStateController.GetTerrainBlockTarget(npc), CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, 4, 6f, 6, null);
					if (!watchJob.IsInvalid())
					{
						MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)watchJob.NTS);
						return;
					}
				}
			}
			if (state == JOB_STATE.LEAVEMAP)
			{
				TryResetTerrainBlockLeave(npc);
				if (DF_TryCreateLeaveMapJob(npc))
				{
					return;
				}
			}
		}
		else if (State == STATE.OVER)
		{
			TryResetTerrainBlockLeave(npc);
			if (DF_TryCreateLeaveMapJob(npc))
			{
				return;
			}
		}
		// Only an NPC that has no job gets the fallback, so a job already running is not replaced.
		if (npc.NpcJobController.CurrentJob == null)
		{
			DF_CreateDefaultJob(npc);
		}
	}

	public override bool OnUnHatchServerZ(object removeObject)
	{
		return base.OnUnHatchServerZ(removeObject);
	}

	public override bool OnLeaveMapServerZ(object removeObject)
	{
		return base.OnLeaveMapServerZ(removeObject);
	}

	private bool DF_TryCreateLeaveMapJob(Creature creature)
	{
		if (AICF.AICF_TryCreateLeaveJobDefault(creature, AICCreatureStateController.GetTerrainBlockLeave(creature)))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Passes the current leave block to the shared helper together with the state controller.
	/// </summary>
	private void TryResetTerrainBlockLeave(Creature creature)
	{
		AICF.AICF_TryResetTerrainBlockLeaveDefault(creature, AICCreatureStateController, AICCreatureStateController.GetTerrainBlockLeave(creature));
	}

	/// <summary>
	/// A target that still has a valid path is kept. Otherwise leaving NPCs get the nearest border
	/// block and others get a new map point toward the target owner. If no map point exists, the
	/// old target stays, but a null border block is still stored after logging.
	/// </summary>
	private void TryResetTerrainBlockTarget(Npc npc)
	{
		if (TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController, AICCreatureStateController.GetTerrainBlockTarget(npc)))
		{
			return;
		}
		JOB_STATE state = AICCreatureStateController.GetState<JOB_STATE>(npc);
		TerrainBlock terrainBlock = null;
		if (state == JOB_STATE.LEAVEMAP)
		{
			terrainBlock = AIMF.TryGetNearestAIMapPointBorderTerrainBlock(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL);
		}
		else
		{
			AIMF_Info aIMF_Info = AIMF.AIC_ObjectiveDestruction_GetAIMFInfo(npc.NpcMoveController.TPNL, AIPlayerTarget.OwnerID);
			if (aIMF_Info == null)
			{
				Log.Writeln(Log.ATTSTS, "AIMF = null | cannot set new state...");
				return;
			}
			terrainBlock = aIMF_Info.TerrainBlockTarget;
		}
		if (terrainBlock == null)
		{
			Log.Writeln(Log.ATTSTS, "TerrainBlockTarget = null | cannot set new block");
		}
		AICCreatureStateController.SetTerrainBlockTarget(npc, terrainBlock);
		AICCreatureStateController.SetTerrainBlockCheck(npc, terrainBlock);
	}

	/// <summary>
	/// Like the destruction version, but without siege or attack targets: both phases send a watch
	/// job with GetWatchType and the random prepare wait time.
	/// </summary>
	private void DEFAULT_CreateJobBasedOnState(Npc npc)
	{
		if (!NTSettings.IsServer())
		{
			return;
		}
		if (!AICF.AICF_IsJobSearchValid(npc))
		{
			return;
		}
		JOB_STATE state = AICCreatureStateController.GetState<JOB_STATE>(npc);
		if (State == STATE.PREPARE)
		{
			if (state == JOB_STATE.PREPARE)
			{
				JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(npc, AICCreatureStateController.GetTerrainBlockTarget(npc), CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, GetWatchType(), TRandom.Range(AINpcCreateManager.GetAINpcGroupAttackInfo(GetAIInfo().AINpcCreateAttackInfoKS).PrepareColonistWaitTime), 6, null);
				if (!jobSelectInfo.IsInvalid())
				{
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS);
					return;
				}
			}
		}
		else if (State == STATE.ATTACK)
		{
			if (state == JOB_STATE.ATTACK)
			{
				JobSelectInfo watchJob = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(npc, AICCreatureStateController.GetTerrainBlockTarget(npc), CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, GetWatchType(), TRandom.Range(AINpcCreateManager.GetAINpcGroupAttackInfo(GetAIInfo().AINpcCreateAttackInfoKS).PrepareColonistWaitTime), 6, null);
				if (!watchJob.IsInvalid())
				{
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)watchJob.NTS);
					return;
				}
			}
			if (state == JOB_STATE.LEAVEMAP)
			{
				TryResetTerrainBlockLeave(npc);
				if (DF_TryCreateLeaveMapJob(npc))
				{
					return;
				}
			}
		}
		else if (State == STATE.OVER)
		{
			TryResetTerrainBlockLeave(npc);
			if (DF_TryCreateLeaveMapJob(npc))
			{
				return;
			}
		}
		if (npc.NpcJobController.CurrentJob == null)
		{
			DF_CreateDefaultJob(npc);
		}
	}

	/// <summary>
	/// Watch job with no explicit terrain block and the WAITTIME_DONOTHING wait; nothing is sent if
	/// it is invalid.
	/// </summary>
	private void DF_CreateDefaultJob(Npc npc)
	{
		JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(npc, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, GetWatchType(), CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING, 4);
		if (!jobSelectInfo.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS);
		}
	}

	/// <summary>
	/// Returns 4 during PREPARE and 5 in ATTACK or OVER.
	/// </summary>
	private byte GetWatchType()
	{
		if (State == STATE.PREPARE)
		{
			return 4;
		}
		return 5;
	}

	/// <summary>
	/// Returns null for non-Npc objects and for NPCs run by another controller type.
	/// </summary>
	private static AIControllerNpcAttack GetController(object referencedObject)
	{
		Npc npc = referencedObject as Npc;
		if (npc == null)
		{
			return null;
		}
		if (npc.AIController is AIControllerNpcAttack)
		{
			return (AIControllerNpcAttack)npc.AIController;
		}
		return null;
	}

	/// <summary>
	/// Rejects targets that are not build components and turret targets, and applies only to NPCs
	/// of an attack controller.
	/// </summary>
	public static bool TrySearchAttackJobMeleeAttackBuildComponentServer(Creature creature, StatusController statusControllerTarget)
	{
		if (!(statusControllerTarget is BuildComponentStatusController))
		{
			return false;
		}
		if (((BuildComponentStatusController)statusControllerTarget).ReferencedObject is BuildComponentTurret)
		{
			return false;
		}
		AIControllerNpcAttack controller = GetController(creature);
		if (controller == null)
		{
			return false;
		}
		return AIAT.TrySearchAttackJobNormalServer(creature);
	}

	/// <summary>
	/// For DESTRUCTION controllers only: records the damage, flags a network update for the next
	/// UpdateServer, and refreshes the event panel.
	/// </summary>
	public static void TryUpdateObjectiveDestructionServer(BuildComponent buildComponent, object damageDealer, float value)
	{
		AIControllerNpcAttack controller = GetController(damageDealer);
		if (controller == null)
		{
			return;
		}
		if (controller.AttackType != ATTACK_TYPE.DESTRUCTION)
		{
			return;
		}
		AIAT.AIC_ObjectiveDestruction_TryAddDoneDamageServer(controller.AICAttackTargetsController, buildComponent, value);
		controller.AICNTUpdateController.SetNewUpate();
		MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.TryReInitFromAIController(controller);
	}

	public static bool IsNpcLeavingMap(Creature creature)
	{
		AIControllerNpcAttack controller = GetController(creature);
		if (controller == null)
		{
			return false;
		}
		// Creatures without a state entry count as not leaving.
		if (controller.AICCreatureStateController.HasEntry(creature))
		{
			return controller.AICCreatureStateController.GetState<JOB_STATE>(creature) == JOB_STATE.LEAVEMAP;
		}
		return false;
	}

	public override void OnRemoveBuildComponentAction(BuildComponent buildComponent, long timeStamp)
	{
	}

	/// <summary>
	/// Only artillery is handed out. Each attack controller in AINpcManager.aiControllersAttack is
	/// asked in turn, and the break stops at the first one that accepts, so a component is assigned
	/// at most once.
	/// </summary>
	public override void OnAddBuildComponentAction(BuildComponentPre buildComponentPre, BuildComponent buildComponent, long timeStamp)
	{
		if (!(buildComponent is BuildComponentArtillery))
		{
			return;
		}
		foreach (AIControllerNpcAttack aiControllersAttack in AINpcManager.aiControllersAttack)
		{
			if (aiControllersAttack.AICItemsController.AddBuildComponent(buildComponentPre, buildComponent, this))
			{
				Log.Writeln(Log.ATTSTS, "BuildComponent assigned: " + buildComponent.ItemBuildComponent.PSIItem.Title);
				break;
			}
		}
	}

	/// <summary>
	/// Each assigned build component starts decaying with 120f from timeStamp, is reassigned, and
	/// is reinitialized for the player build controller.
	/// </summary>
	private void EventOverAction(long timeStamp)
	{
		foreach (AICItemsController.AICBuildComponentInfo aICBuildComponentInfo in AICItemsController.AICBuildComponentInfos)
		{
			if (!(aICBuildComponentInfo.BuildComponent == null))
			{
				aICBuildComponentInfo.BuildComponent.BCM.InitBCMDecay(120f, timeStamp);
				BMF.ReAssignBuildComponent(aICBuildComponentInfo.BuildComponent);
				PlayerBuildComponentController.TryReInitBuildComponent(aICBuildComponentInfo.BuildComponent);
			}
		}
	}

	public override void Destroy(long timeStamp)
	{
		// The base teardown runs first; the components are handed over afterwards.
		base.Destroy(timeStamp);
		EventOverAction(timeStamp);
	}

	public static void SentNTNpcAttackUpdateServer(AIControllerNpcAttack aiController)
	{
		// Carries the current destruction points and the game time, keyed by controller ID.
		NTS_AINpcAttackUpdate nTS_AINpcAttackUpdate = new NTS_AINpcAttackUpdate
		{
			TimeStamp = NTTimeManager.NTTimeGame,
			AIConrollerID = aiController.ID,
			CurrentDestruytionPoints = aiController.AICAttackTargetsController.DestructionValueCurrent
		};
		NetworkAISpawnManager.SendAINpcAttackUpdateServer(nTS_AINpcAttackUpdate);
	}

	public static void NTNpcAttackUpdateClient(NTS_AINpcAttackUpdate nts)
	{
		// Unknown IDs and controllers of another attack type are ignored; otherwise the server's
		// value overwrites the local one.
		AIControllerNpcAttack aIControllerAs = AINpcManager.GetAIControllerAs<AIControllerNpcAttack>(nts.AIConrollerID);
		if (aIControllerAs != null && aIControllerAs.AttackType == ATTACK_TYPE.DESTRUCTION)
		{
			aIControllerAs.AICAttackTargetsController.DestructionValueCurrent = nts.CurrentDestruytionPoints;
			MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.TryReInitFromAIController(aIControllerAs);
		}
	}

	/// <summary>
	/// Non-NPC objects are ignored. The removed NPC's max health is added as dead damage, and
	/// removing the last member fails the event.
	/// </summary>
	public override void RemoveSomething(object removeObject, long timeStamp)
	{
		if (!(removeObject is Npc))
		{
			return;
		}
		Npc npc = (Npc)removeObject;
		Npcs.Remove(npc);
		AICCreatureStateController.RemoveEntry(npc);
		AICEventTriggerController.AddDeadDamage(npc.NpcStatusController.MaxHealth);
		if (IsDestoyed())
		{
			IsEventOverFailed = true;
		}
	}

	public override bool IsDestoyed()
	{
		// Also true before any member is added.
		return Npcs.Count == 0;
	}

	public override bool IsNTInitServer()
	{
		// Returns true once all members report network init; an empty group passes at once.
		foreach (Creature creature in Npcs)
		{
			if (!creature.IsNTInitServer())
			{
				return false;
			}
		}
		return true;
	}

	public override List<int> GetCreatureInitIDList()
	{
		// The same shared list is cleared and refilled on each call, so a returned list changes on
		// the next call.
		creatureSpawnIdsDontForgetClearAtBegin.Clear();
		foreach (Creature creature in Npcs)
		{
			creatureSpawnIdsDontForgetClearAtBegin.Add(creature.NTIdentity.ID);
		}
		return creatureSpawnIdsDontForgetClearAtBegin;
	}

	public override bool CheckIfAIControllerHostile(int aiPlayerID)
	{
		return AICFactionController.IsHostileTo(aiPlayerID);
	}

	public override void AddAIControllerHostileIDs(List<int> aiPlayerIDs)
	{
		AICFactionController.TryAddHostileIDs(aiPlayerIDs);
	}

	public override List<int> GetAIPlayerIDsHostileTo()
	{
		return AICFactionController.AIPlayerIDsHostileTo;
	}

	public override void DestroyAfterRemove(long timeStamp)
	{
		// Requires AIPlayerThis to be set; it recreates faction data for that owner after the base
		// cleanup.
		base.DestroyAfterRemove(timeStamp);
		AIFactionManager.TryReCreateFRCs(AIPlayerThis.OwnerID);
	}
}
