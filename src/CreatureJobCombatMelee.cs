/// <summary>
/// Runs one creature's melee attack as a job, from choosing the target to ending the job. Static
/// factory methods check a target and pack it into an init struct; CreateFromNTS and ReInit turn
/// that struct into a live job, and each tick UpdateJobServer or UpdateJobClient then steps it. On
/// the server the work is routed by target kind (creature, build component, plant, item container)
/// or to the AOE branch. Each branch moves ProgressState from walking to a terrain block, to
/// attacking, sometimes to searching a new target, and on to finished, where it calls
/// FinishJobServer. The creature's combat controller is shared state: ReInit points it at the
/// target and enters melee state, NTSyncMelleController reseeds its melee controller on server and
/// client, and FinishJob clears both. Save and Load carry progress, type, timers and the target id.
/// </summary>
public class CreatureJobCombatMelee : CreatureJob
{
	/// <summary>
	/// Chosen by the factory methods and carried as a byte in the init struct, so the numeric order
	/// of the members is what peers exchange. It picks the update branch and the end rules:
	/// AOE_ANGLE has no target, the four hunt-like values turn on the npc's hunting state, and
	/// EXECUTE, HUNT and HUNT_EXECUTE keep attacking a target that is immobilized.
	/// </summary>
	public enum TYPE
	{
		COMBAT,
		HUNT,
		EXECUTE,
		BREAKDOWN,
		HUNT_DIRECT,
		AOE_ANGLE,
		HUNT_EXECUTE
	}

	/// <summary>
	/// Stepped once per tick. The update methods test the states with separate ifs, not else-ifs,
	/// so a change made in one block is handled by the later blocks in the same tick. A job that
	/// reaches FINISHED calls FinishJobServer before the tick ends.
	/// </summary>
	public enum PROGESSSTATE
	{
		GOINGTO_TERRAINBLOCK,
		ATTACK,
		SEARCH_NEW_TARGET,
		FINISHED
	}

	/// <summary>
	/// TRY_IMPRISON_AGAIN makes FinishJob queue an imprison job when the target ends up
	/// immobilized. ANIMALCOMMAND makes ReInit spend the animal's action points once, after which
	/// the value is reset to NORMAL.
	/// </summary>
	public enum JOB_TYPE
	{
		NORMAL,
		TRY_IMPRISON_AGAIN,
		ANIMALCOMMAND
	}

	/// <summary>
	/// All six JobInfo instances point at this same class and differ only in icon, or in the custom
	/// flag. The factories choose which one a JobSelectInfo starts from; the running job itself
	/// only uses NpcJobInfo or NpcJobInfoAnimal, through GetRightJobInfo.
	/// </summary>
	public static JobInfo NpcJobInfo = new JobInfo
	{
		TypeJob = typeof(CreatureJobCombatMelee),
		NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.ATTACK_MELEE
	};

	public static JobInfo NpcJobInfoHunt = new JobInfo
	{
		TypeJob = typeof(CreatureJobCombatMelee),
		NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.HUNTER
	};

	public static JobInfo NpcJobInfoAnimal = new JobInfo
	{
		TypeJob = typeof(CreatureJobCombatMelee),
		NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.ANIMAL_ATTACK_MELEE
	};

	public static JobInfo NpcJobInfoPrisonerExecute = new JobInfo
	{
		TypeJob = typeof(CreatureJobCombatMelee),
		NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.PRISONER_EXECUTE
	};

	public static JobInfo NpcJobInfoImprison = new JobInfo
	{
		TypeJob = typeof(CreatureJobCombatMelee),
		NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.IMPRISON
	};

	/// <summary>
	/// IsCustom marks this as the template for animal commands. CreateJobSelectInfoAnimalCommand
	/// replaces it with a custom copy that carries the chosen command's valid and invalid icons.
	/// </summary>
	public static JobInfo NpcJobInfoAnimalCommand = new JobInfo
	{
		TypeJob = typeof(CreatureJobCombatMelee),
		NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.ANIMAL_ATTACK_MELEE,
		IsCustom = true
	};

	/// <summary>
	/// One list shared by every call to CreateJobSelectInfoAnimalCommands. It is cleared at the
	/// start of each call, so a list returned earlier changes under its holder on the next call and
	/// must be copied if it is kept.
	/// </summary>
	private static System.Collections.Generic.List<JobSelectInfo> jobSelectInfos = new System.Collections.Generic.List<JobSelectInfo>();

	public TYPE Type;

	public JOB_TYPE JobType;

	public AITameManager.TRUST_ACTION_TYPE TrustActionType;

	public StatusController StatusControllerMain;

	/// <summary>
	/// Resolved from the init struct's target id. For AOE_ANGLE jobs that id is -1, because
	/// CreateJobSelectInfoAOE passes a null target, so code that handles every type must allow a
	/// missing target.
	/// </summary>
	public StatusController StatusControllerTarget;

	/// <summary>
	/// Starts at GOINGTO_TERRAINBLOCK, the enum's zero value, unless ReInit skips the walk because
	/// the job is AOE or already in combat.
	/// </summary>
	public PROGESSSTATE ProgressState;

	/// <summary>
	/// Reset with the target in ReInit and after each re-path. UpdateHuntingControllerServer asks
	/// it through UpdateMelee whether the stand position has to be worked out again.
	/// </summary>
	public CombatHuntController CombatHuntController = new CombatHuntController();

	/// <summary>
	/// Starts with a duration of 20000 and only advances while an item container is being attacked.
	/// When it finishes the container is destroyed. Its 0 to 1 value fills the animal's work panel
	/// and gives the percent in the job description.
	/// </summary>
	public NTTimerCoolDown NTTimerDestroyItemContainer = new NTTimerCoolDown(20000L);

	/// <summary>
	/// AOE jobs swing until the melee controller's attack count reaches this value. At 1, a single
	/// swing starts the wait on ntTimerAfterAOE.
	/// </summary>
	public int MaxAttacksAOECount = 1;

	/// <summary>
	/// The wait after the last AOE swing before the job finishes. ReInit replaces the default 1000
	/// with CoolDownAOE times 1000, so a CoolDownAOE of 0.5 gives 500.
	/// </summary>
	private NTTimerCoolDown ntTimerAfterAOE = new NTTimerCoolDown(1000L);

	/// <summary>
	/// Builds the live state from an init struct on server and client alike. The base job and path
	/// come first, then the byte fields are cast back to their enums. The combat controller is
	/// pointed at the target before any branch, so even AOE jobs and jobs that end early leave it
	/// set for FinishJob to clear.
	/// </summary>
	protected void ReInit(Creature creature, NTS_CreatureJobCombatMeleeInit nts)
	{
		base.ReInit(creature, GetRightJobInfo(creature));
		InitNTSAndPath(nts.NTS_NpcJobNpcInit);
		Type = (TYPE)nts.Type;
		JobType = (JOB_TYPE)nts.JobType;
		TrustActionType = (AITameManager.TRUST_ACTION_TYPE)nts.TrustActionType;
		StatusControllerMain = Creature.TryGetStatusControllerOfCreature(CurrentCreature);
		StatusControllerTarget = StatusController.GetStatusControllerOfNTIdentityID(nts.NTIdentityIDTarget);
		CreatureCombatController linkedCreatureCombatController = Creature.TryGetCombatControllerOfCreature(CurrentCreature);
		linkedCreatureCombatController.StatusControllerTarget = StatusControllerTarget;
		// AOE jobs start swinging on the spot. The return skips the hunt controller, the attacker
		// list, the unarmed log line and the animal command cost, none of which apply without a
		// target.
		if (Type == TYPE.AOE_ANGLE)
		{
			ProgressState = PROGESSSTATE.ATTACK;
			ntTimerAfterAOE.ReInit((long)(linkedCreatureCombatController.CombatInfoMeleeFinal.CoolDownAOE * 1000f));
			linkedCreatureCombatController.SetInMeleeCombatStateAction(true);
			// The start time and seed come from the init struct, so every peer that builds the job
			// from the same struct seeds its melee controller the same way.
			linkedCreatureCombatController.ReInitCombatMeeleController(nts.NTS_NpcJobNpcInit.NTTimeInit, linkedCreatureCombatController.CombatInfoMeleeFinal.WeaponMeleeSpeed, linkedCreatureCombatController.CombatInfoMeleeFinal.AnimationOffSet, nts.RandomSeed);
			return;
		}
		CombatHuntController.ReInit(StatusControllerTarget);
		if (Type == TYPE.HUNT || Type == TYPE.BREAKDOWN || Type == TYPE.HUNT_DIRECT || Type == TYPE.HUNT_EXECUTE)
		{
			// Only npcs get the hunting state, and animals skip it. The second argument is true
			// only for HUNT_DIRECT and HUNT_EXECUTE, the types created without a hunt mark.
			if (CurrentNpc != null)
			{
				linkedCreatureCombatController.SetHuntingStateAction(true, Type == TYPE.HUNT_DIRECT || Type == TYPE.HUNT_EXECUTE);
			}
		}
		// IsInCombat is true for forced melee and AOE structs. The job then starts in ATTACK right
		// away instead of walking, the same as a later sync would do.
		if (nts.IsInCombat)
		{
			ProgressState = PROGESSSTATE.ATTACK;
			linkedCreatureCombatController.SetInMeleeCombatStateAction(true);
			linkedCreatureCombatController.ReInitCombatMeeleController(nts.NTS_NpcJobNpcInit.NTTimeInit, linkedCreatureCombatController.CombatInfoMeleeFinal.WeaponMeleeSpeed, linkedCreatureCombatController.CombatInfoMeleeFinal.AnimationOffSet, nts.RandomSeed);
		}
		// Adds this creature to the target's StatusControllersAttackingThisMelee. This happens
		// only when both sides are creature status controllers, and FinishJob removes the entry
		// again.
		TryMakeMeleeAssignAction(StatusControllerMain, StatusControllerTarget, @add: true);
		// Warns the owning player once, at job start, that a colonist is hunting with no weapon.
		// Jobs rebuilt while already in combat are skipped, so the same hunt does not log twice.
		if (Type == TYPE.HUNT && CurrentNpc != null && CurrentNpc.NTIdentity.IsMainOwner() && !nts.IsInCombat && !CurrentNpc.NpcItemUseController.IsAnyWeaponEquiped())
		{
			string msg = LanguageManager.CreateMsg("ui_ingame_logmsg_colonist_hunting_unarmed", CurrentNpc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_YELLOW, MainManager.Constants.COLOR_LM_RED);
			LogInfo.AddMsgLinkedPosition(msg, CurrentNpc);
		}
		// Links the container back to its attacker. FinishJob resets the link to null.
		if (StatusControllerTarget is ItemContainerStatusController)
		{
			((ItemContainerStatusController)StatusControllerTarget).LinkedAttackObject = CurrentCreature;
		}
		// Charges the animal's action points and records the command with the job's start time.
		// Setting JobType to NORMAL means Save stores NORMAL. It also means the forced-melee
		// struct sent from UpdateServerCreatureTarget, which copies JobType, is built with NORMAL
		// and does not charge the points again.
		if (JobType == JOB_TYPE.ANIMALCOMMAND && CurrentAnimal != null && !nts.IsInCombat)
		{
			AITameManager.TryRemoveActionPoints(CurrentAnimal, TrustActionType, CurrentAnimal.NTIdentity.OwnerID);
			AITameManager.TryAddAnimalAttributeCommandInfo(CurrentAnimal, TrustActionType, CurrentAnimal.NTIdentity.OwnerID, nts.NTS_NpcJobNpcInit.NTTimeInit);
			JobType = JOB_TYPE.NORMAL;
		}
	}

	/// <summary>
	/// Restores the state written by Save without calling ReInit, so unlike ReInit it does not
	/// touch the combat controller or the target's attacker list. A saved target id of -1 comes
	/// back as whatever the id lookup returns for it.
	/// </summary>
	public void Load(SaveNpcJobCombatMelee save)
	{
		ProgressState = save.ProgressState;
		Type = save.Type;
		JobType = save.JobType;
		TrustActionType = save.TrustActionType;
		ntTimerAfterAOE.Load(save.ntTimerAfterAOE);
		StatusControllerMain = Creature.TryGetStatusControllerOfCreature(CurrentCreature);
		StatusControllerTarget = StatusController.GetStatusControllerOfNTIdentityID(save.NTIdentiyTarget);
		CombatHuntController.Load(save.SaveCombatHuntController);
		NTTimerDestroyItemContainer.Load(save.NTTimerDestroyItemContainer);
		if (StatusControllerTarget is ItemContainerStatusController)
		{
			((ItemContainerStatusController)StatusControllerTarget).LinkedAttackObject = CurrentCreature;
			// When a save is loaded in the middle of breaking a container, the animal's work icon
			// and panel are shown again, filled to the restored timer value.
			if (ProgressState == PROGESSSTATE.ATTACK && CurrentAnimal != null)
			{
				CurrentAnimal.TryReInitWorkIcon(MainManager.NpcJobManager.GetJobTypeInfo(NpcJobInfoAnimal.NpcJobIconType).SpriteValid, MainManager.NpcJobManager.GetJobTypeInfo(NpcJobInfoAnimal.NpcJobIconType).SpriteInvalid);
				CurrentAnimal.TryReInitWorkPanelTrue(NTTimerDestroyItemContainer.GetValue01());
			}
		}
	}

	/// <summary>
	/// Animals get the animal melee icon and every other creature gets the plain melee icon. The
	/// hunt, execute and imprison icons only appear on JobSelectInfo objects from the factories.
	/// </summary>
	private JobInfo GetRightJobInfo(Creature creature)
	{
		if (creature is Animal)
		{
			return NpcJobInfoAnimal;
		}
		return NpcJobInfo;
	}

	/// <summary>
	/// Returns null once the client copy is invalid. Otherwise it picks a localized line by state
	/// and type, with the target's name filled in.
	/// </summary>
	public override string GetDescriptionFromJob()
	{
		if (IsClientInvalid)
		{
			return null;
		}
		if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
		{
			if (Type == TYPE.HUNT_EXECUTE)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_execute00"), StatusControllerTarget.GetName());
			}
			return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_combatmelee00"), StatusControllerTarget.GetName());
		}
		if (ProgressState == PROGESSSTATE.ATTACK)
		{
			if (Type == TYPE.HUNT_EXECUTE)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_execute00"), StatusControllerTarget.GetName());
			}
			if (StatusControllerTarget is ItemContainerStatusController)
			{
				// The percent is the destroy timer scaled and truncated: a value of 0.456 becomes
				// 45.6, then 45, and the text ends with " (45%)".
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_combatmelee00"), StatusControllerTarget.GetName()) + " (" + (int)(100f * NTTimerDestroyItemContainer.GetValue01()) + "%)";
			}
			// Only reached with a null target, since an item-container target is caught above, so
			// this key takes no name value.
			if (Type == TYPE.AOE_ANGLE)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_combatmeleeAOE00"));
			}
			return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_combatmelee00"), StatusControllerTarget.GetName());
		}
		return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_combatmelee00"), StatusControllerTarget.GetName());
	}

	/// <summary>
	/// Updates the target's list of melee attackers. Both sides must be creature status
	/// controllers, so a null, plant, build component or container target returns without a change.
	/// </summary>
	private void TryMakeMeleeAssignAction(StatusController statusControllerMain, StatusController statusControllerTarget, bool add)
	{
		if (!(statusControllerMain is CreatureStatusController))
		{
			return;
		}
		if (!(statusControllerTarget is CreatureStatusController))
		{
			return;
		}
		if (add)
		{
			Creature.TryGetCombatControllerOfCreature(statusControllerTarget.ReferencedObject).StatusControllersAttackingThisMelee.Add(statusControllerMain);
		}
		else
		{
			Creature.TryGetCombatControllerOfCreature(statusControllerTarget.ReferencedObject).StatusControllersAttackingThisMelee.Remove(statusControllerMain);
		}
	}

	/// <summary>
	/// AOE is tested first because its target is null. Any other null target, or a target kind not
	/// listed here, falls to the last branch and ends the job this tick.
	/// </summary>
	public override void UpdateJobServer()
	{
		base.UpdateJobServer();
		if (Type == TYPE.AOE_ANGLE)
		{
			UpdateServerAOE();
		}
		else if (StatusControllerTarget is CreatureStatusController)
		{
			UpdateServerCreatureTarget();
		}
		else if (StatusControllerTarget is BuildComponentStatusController)
		{
			UpdateServerBuildComponentTarget();
		}
		else if (StatusControllerTarget is TerrainPlantStatusController)
		{
			UpdateServerTerrainPlantTarget();
		}
		else if (StatusControllerTarget is ItemContainerStatusController)
		{
			UpdateServerItemContainerTarget();
		}
		else
		{
			NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_FINISHED);
		}
	}

	/// <summary>
	/// Walking makes no sense for AOE, so GOINGTO is promoted to ATTACK at once. With
	/// MaxAttacksAOECount at 1, a count of 0 swings; once the count reads 1, ntTimerAfterAOE runs
	/// each tick and the job finishes in the tick its timer ends.
	/// </summary>
	private void UpdateServerAOE()
	{
		if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
		{
			ProgressState = PROGESSSTATE.ATTACK;
		}
		if (ProgressState == PROGESSSTATE.ATTACK)
		{
			CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(CurrentCreature);
			if (creatureCombatController != null)
			{
				int attacksCount = creatureCombatController.CombatMeeleController.GetAttacksCount();
				if (attacksCount < MaxAttacksAOECount)
				{
					UpdateCombatMeleeAOE();
				}
				else
				{
					ntTimerAfterAOE.Update();
					if (ntTimerAfterAOE.IsFinished())
					{
						ProgressState = PROGESSSTATE.FINISHED;
					}
				}
			}
			else
			{
				// Without a combat controller nothing can swing, so the job is closed at once.
				ProgressState = PROGESSSTATE.FINISHED;
			}
		}
		// AOE never searches for a new target. If SetSearchNewTargetServer was called, the state
		// is turned into FINISHED and the job ends in this tick.
		if (ProgressState == PROGESSSTATE.SEARCH_NEW_TARGET)
		{
			ProgressState = PROGESSSTATE.FINISHED;
		}
		if (ProgressState == PROGESSSTATE.FINISHED)
		{
			NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_FINISHED);
		}
	}

	/// <summary>
	/// Steps the melee controller with the job's target, which jobs from CreateJobSelectInfoAOE
	/// create with id -1. For npcs it also passes the equipped weapon item; for other creatures it
	/// passes null.
	/// </summary>
	private void UpdateCombatMeleeAOE()
	{
		CreatureCombatController linkedCreatureCombatController = CurrentCreature.LinkedCreatureCombatController;
		linkedCreatureCombatController.CombatMeeleController.Update(CurrentCreature, StatusControllerTarget, linkedCreatureCombatController.CombatInfoMeleeFinal, (CurrentNpc == null) ? null : ((ItemEquipment)CurrentNpc.NpcItemUseController.ItemUnitWeapon.Item));
	}

	/// <summary>
	/// Handles creature targets. While walking, the path is advanced, the melee check may take over
	/// and end the tick, the hunt position may be re-pathed, and then CombatManager is asked to
	/// force melee. None of the steps in this branch moves the state to ATTACK.
	/// </summary>
	private void UpdateServerCreatureTarget()
	{
		CreatureCombatController linkedCreatureCombatController = CurrentCreature.LinkedCreatureCombatController;
		if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
		{
			JobBase.STATUS_PROGRESSSTATE progressStatus = UpdateNpcJobGoingToTerrainBlock();
			if (progressStatus == JobBase.STATUS_PROGRESSSTATE.IS_INVALID)
			{
				return;
			}
			// When the combat controller wants an attack check and
			// AICF_TrySearchRangeFromMeleeAttackServer returns true, the rest of the tick is
			// skipped, including the end-of-target checks below.
			if (linkedCreatureCombatController.IsCheckAttack && AICF.AICF_TrySearchRangeFromMeleeAttackServer(CurrentCreature, StatusControllerTarget))
			{
				return;
			}
			UpdateHuntingControllerServer();
			// IS_IGNORE_BREAKDOWN_SERVER is raised only around the forced melee call and is
			// lowered on both the normal and the exception path, so a throw cannot leave the
			// global flag set for later checks.
			try
			{
				JVF.IS_IGNORE_BREAKDOWN_SERVER = true;
				CombatManager.TryForceMeleeCombat(StatusControllerMain, StatusControllerTarget, TerrainPathNavigator.LastTerrainBlockTargetAIPath, Type, JobType, TrustActionType);
				JVF.IS_IGNORE_BREAKDOWN_SERVER = false;
			}
			catch (System.Exception ex)
			{
				UnityEngine.Debug.LogError(ex);
				JVF.IS_IGNORE_BREAKDOWN_SERVER = false;
			}
			// Any of these stops the walk and triggers a search. Immobilized targets only count
			// for COMBAT, BREAKDOWN and HUNT_DIRECT, because EXECUTE and the HUNT types are meant
			// to reach a target that cannot move.
			if (StatusControllerTarget.IsDead() || StatusControllerTarget.IsBlockedAll() || StatusControllerTarget.IsInJump() || StatusControllerTarget.IsBurning() || (Type != TYPE.EXECUTE && Type != TYPE.HUNT && Type != TYPE.HUNT_EXECUTE && StatusControllerTarget.IsImmobilized()))
			{
				ProgressState = PROGESSSTATE.SEARCH_NEW_TARGET;
			}
		}
		if (ProgressState == PROGESSSTATE.ATTACK)
		{
			if (StatusControllerTarget != null)
			{
				// Turns the creature toward the target before the swing is stepped, so the end
				// rotation set there applies to this tick's attack.
				CaluclateAttack();
				UpdateCombatMeleeServer();
				// The hunt-like types have their own end rules. A jumping or burning target ends
				// the job with no search. BREAKDOWN and HUNT_DIRECT also end when the target is
				// dead, blocked or immobilized. HUNT and HUNT_EXECUTE keep going on blocked or
				// immobilized targets and only react to death.
				if (Type == TYPE.HUNT || Type == TYPE.BREAKDOWN || Type == TYPE.HUNT_DIRECT || Type == TYPE.HUNT_EXECUTE)
				{
					if (StatusControllerTarget.IsInJump() || StatusControllerTarget.IsBurning())
					{
						ProgressState = PROGESSSTATE.FINISHED;
					}
					else if ((Type == TYPE.BREAKDOWN || Type == TYPE.HUNT_DIRECT) && (StatusControllerTarget.IsDead() || StatusControllerTarget.IsBlockedAll() || StatusControllerTarget.IsImmobilized()))
					{
						ProgressState = PROGESSSTATE.FINISHED;
					}
					else if (StatusControllerTarget.IsDead())
					{
						// The dead creature's move controller exposes its linked item container.
						// For npcs it is queued for transport to a zone before the search for the
						// next prey.
						ItemContainer itemContainer = Creature.TryGetMoveControllerOfCreature(StatusControllerTarget.ReferencedObject).MoveControllerAsItemInfo.LinkedItemContainer;
						if (CurrentNpc != null)
						{
							CurrentNpc.NpcJobController.CreartureJobRecommendationController.AddReJobTransportItemToZone(itemContainer);
						}
						ProgressState = PROGESSSTATE.SEARCH_NEW_TARGET;
					}
				}
				else if (StatusControllerTarget.IsDead() || StatusControllerTarget.IsBlockedAll() || StatusControllerTarget.IsInJump() || StatusControllerTarget.IsBurning() || (Type != TYPE.EXECUTE && StatusControllerTarget.IsImmobilized()))
				{
					ProgressState = PROGESSSTATE.SEARCH_NEW_TARGET;
				}
			}
			else
			{
				ProgressState = PROGESSSTATE.SEARCH_NEW_TARGET;
			}
		}
		// Npcs use the npc search and other creatures the generic one. When nothing is found the
		// state becomes FINISHED and the job ends below in the same tick.
		if (ProgressState == PROGESSSTATE.SEARCH_NEW_TARGET)
		{
			bool foundNewTarget = false;
			if (CurrentNpc != null && AIPlayerManager.IsPlayer(CurrentNpc.NTIdentity.OwnerID))
			{
				foundNewTarget = AIAT.TrySearchNewTargetMeleeDirectNpcServer(CurrentNpc);
			}
			else if (CurrentNpc != null)
			{
				foundNewTarget = AIAT.TrySearchNewTargetMeleeDirectNpcServer(CurrentNpc);
			}
			else
			{
				foundNewTarget = AIAT.TrySearchNewTargetMeleeDirectServer(CurrentCreature);
			}
			if (!foundNewTarget)
			{
				ProgressState = PROGESSSTATE.FINISHED;
			}
		}
		if (ProgressState == PROGESSSTATE.FINISHED)
		{
			NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_FINISHED);
		}
	}

	/// <summary>
	/// Handles build component targets. The melee check runs before any state, so it can cut in
	/// while walking or while attacking. When the walk is ready the state becomes ATTACK and a sync
	/// struct is applied locally and sent. Each tick the target and the fire state of the stand
	/// block are checked again.
	/// </summary>
	private void UpdateServerBuildComponentTarget()
	{
		CreatureCombatController linkedCreatureCombatController = CurrentCreature.LinkedCreatureCombatController;
		if (linkedCreatureCombatController.IsCheckAttack && AICF.AICF_TrySearchAttackJobMeleeAttackFromBuildComponentServer(CurrentCreature, StatusControllerTarget))
		{
			return;
		}
		if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
		{
			JobBase.STATUS_PROGRESSSTATE progressStatus = UpdateNpcJobGoingToTerrainBlock();
			if (progressStatus == JobBase.STATUS_PROGRESSSTATE.IS_INVALID)
			{
				return;
			}
			if (progressStatus == JobBase.STATUS_PROGRESSSTATE.IS_READY)
			{
				ProgressState = PROGESSSTATE.ATTACK;
				// The seed and game time are made once on the server. Applying the struct locally
				// and then sending it makes server and clients reset the melee controller from the
				// same values.
				NTS_CreatureJobCombatMeleeControllerSync nts = new NTS_CreatureJobCombatMeleeControllerSync
				{
					NTIdentityIDCreature = CurrentCreature.NTIdentity.ID,
					RandomSeed = TRandom.GetRandomSeedNetwork(),
					TimeStamp = NTTimeManager.NTTimeGame
				};
				NTSyncMelleController(nts);
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobCombatMeleeControllerSyncServer(nts);
			}
			if (!CheckStatusControllerTargetAlreadyValid())
			{
				ProgressState = PROGESSSTATE.FINISHED;
			}
			// The early return leaves ProgressState at FINISHED without calling FinishJobServer in
			// this tick. The next tick's FINISHED check ends the job, unless the melee check at
			// the top returns first.
			if (!FireManager.CheckTerrainBlockNpcJobValid(TerrainPathNavigator.GetLastTerrainBlockTarget()))
			{
				ProgressState = PROGESSSTATE.FINISHED;
				return;
			}
		}
		if (ProgressState == PROGESSSTATE.ATTACK)
		{
			if (StatusControllerTarget != null)
			{
				CaluclateAttack();
				UpdateCombatMeleeServer();
				if (!CheckStatusControllerTargetAlreadyValid())
				{
					ProgressState = PROGESSSTATE.FINISHED;
				}
				if (!FireManager.CheckTerrainBlockNpcJobValid(TerrainPathNavigator.GetLastTerrainBlockTarget()))
				{
					ProgressState = PROGESSSTATE.FINISHED;
					return;
				}
			}
			else
			{
				ProgressState = PROGESSSTATE.FINISHED;
			}
		}
		if (ProgressState == PROGESSSTATE.FINISHED)
		{
			NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_FINISHED);
		}
	}

	/// <summary>
	/// False when the target is null, dead, blocked or destroyed. Build component jobs use it each
	/// tick, both while walking and while attacking.
	/// </summary>
	private bool CheckStatusControllerTargetAlreadyValid()
	{
		if (StatusControllerTarget == null || StatusControllerTarget.IsDead() || StatusControllerTarget.IsBlockedAll() || StatusControllerTarget.IsDestroyed)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Handles plant targets. It has no melee check and no fire check, and once it is attacking it
	/// only ends when the target dies, is blocked or is gone.
	/// </summary>
	private void UpdateServerTerrainPlantTarget()
	{
		if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
		{
			JobBase.STATUS_PROGRESSSTATE progressStatus = UpdateNpcJobGoingToTerrainBlock();
			if (progressStatus == JobBase.STATUS_PROGRESSSTATE.IS_INVALID)
			{
				return;
			}
			if (progressStatus == JobBase.STATUS_PROGRESSSTATE.IS_READY)
			{
				ProgressState = PROGESSSTATE.ATTACK;
				NTS_CreatureJobCombatMeleeControllerSync nts = new NTS_CreatureJobCombatMeleeControllerSync
				{
					NTIdentityIDCreature = CurrentCreature.NTIdentity.ID,
					RandomSeed = TRandom.GetRandomSeedNetwork(),
					TimeStamp = NTTimeManager.NTTimeGame
				};
				NTSyncMelleController(nts);
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobCombatMeleeControllerSyncServer(nts);
			}
		}
		if (ProgressState == PROGESSSTATE.ATTACK)
		{
			if (StatusControllerTarget != null)
			{
				CaluclateAttack();
				UpdateCombatMeleeServer();
				if (StatusControllerTarget.IsDead() || StatusControllerTarget.IsBlockedAll())
				{
					ProgressState = PROGESSSTATE.FINISHED;
				}
			}
			else
			{
				ProgressState = PROGESSSTATE.FINISHED;
			}
		}
		if (ProgressState == PROGESSSTATE.FINISHED)
		{
			NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_FINISHED);
		}
	}

	/// <summary>
	/// Handles item container targets. Reaching the stand block starts ATTACK with a melee sync and
	/// opens the animal's work panel. Each attacking tick it swings, advances the destroy timer and
	/// updates the panel fill, and when the timer finishes the container is destroyed.
	/// </summary>
	private void UpdateServerItemContainerTarget()
	{
		CreatureCombatController linkedCreatureCombatController = CurrentCreature.LinkedCreatureCombatController;
		if (linkedCreatureCombatController.IsCheckAttack && AICF.AICF_TrySearchAttackJobMeleeAttackFromItemContainerServer(CurrentCreature, StatusControllerTarget))
		{
			return;
		}
		if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
		{
			JobBase.STATUS_PROGRESSSTATE progressStatus = UpdateNpcJobGoingToTerrainBlock();
			if (progressStatus == JobBase.STATUS_PROGRESSSTATE.IS_INVALID)
			{
				return;
			}
			if (progressStatus == JobBase.STATUS_PROGRESSSTATE.IS_READY)
			{
				ProgressState = PROGESSSTATE.ATTACK;
				NTS_CreatureJobCombatMeleeControllerSync nts = new NTS_CreatureJobCombatMeleeControllerSync
				{
					NTIdentityIDCreature = CurrentCreature.NTIdentity.ID,
					RandomSeed = TRandom.GetRandomSeedNetwork(),
					TimeStamp = NTTimeManager.NTTimeGame
				};
				NTSyncMelleController(nts);
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobCombatMeleeControllerSyncServer(nts);
				if (CurrentAnimal != null)
				{
					CurrentAnimal.TryReInitWorkPanelTrue(NTTimerDestroyItemContainer.GetValue01());
				}
			}
		}
		if (ProgressState == PROGESSSTATE.ATTACK)
		{
			if (StatusControllerTarget != null)
			{
				CaluclateAttack();
				UpdateCombatMeleeServer();
				NTTimerDestroyItemContainer.Update();
				if (CurrentAnimal != null)
				{
					CurrentAnimal.TryReInitWorkSetFillAmount(NTTimerDestroyItemContainer.GetValue01());
				}
				if (NTTimerDestroyItemContainer.IsFinished())
				{
					// Destroying comes before the dead and blocked check below, so a finished
					// timer always removes the container before the job ends.
					DestroyItemContainer();
					ProgressState = PROGESSSTATE.FINISHED;
				}
				if (StatusControllerTarget.IsDead() || StatusControllerTarget.IsBlockedAll())
				{
					ProgressState = PROGESSSTATE.FINISHED;
				}
			}
			else
			{
				ProgressState = PROGESSSTATE.FINISHED;
			}
		}
		if (ProgressState == PROGESSSTATE.FINISHED)
		{
			NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_FINISHED);
		}
	}

	/// <summary>
	/// Only the server destroys the container. It then has NpcJobManager check every job and run
	/// its finish controller right away, before the caller's own FinishJobServer.
	/// </summary>
	private void DestroyItemContainer()
	{
		if (NTSettings.IsServer())
		{
			ItemCreator.DestroyItemContainerServer((ItemContainer)StatusControllerTarget.ReferencedObject, ItemCreator.DESTROY_TYPE.DETROYED);
			NpcJobManager.CheckAllJobsValidServer();
			NpcJobManager.ExecuteNpcJobFinishControllerServer();
		}
	}

	/// <summary>
	/// Lets other code ask for a retarget. A creature-target job runs its search on the next tick,
	/// and an AOE job turns the request into FINISHED.
	/// </summary>
	public void SetSearchNewTargetServer()
	{
		ProgressState = PROGESSSTATE.SEARCH_NEW_TARGET;
	}

	/// <summary>
	/// The client-side entry for the server's melee sync message. It applies the same reset the
	/// server applied locally before sending.
	/// </summary>
	public void NTSyncMelleControllerClient(NTS_CreatureJobCombatMeleeControllerSync nts)
	{
		NTSyncMelleController(nts);
	}

	/// <summary>
	/// Enters melee state and resets the melee controller from the sync struct's time stamp and
	/// seed, using the creature's current melee speed and animation offset.
	/// </summary>
	private void NTSyncMelleController(NTS_CreatureJobCombatMeleeControllerSync nts)
	{
		CreatureCombatController linkedCreatureCombatController = CurrentCreature.LinkedCreatureCombatController;
		linkedCreatureCombatController.SetInMeleeCombatStateAction(true);
		linkedCreatureCombatController.ReInitCombatMeeleController(nts.TimeStamp, linkedCreatureCombatController.CombatInfoMeleeFinal.WeaponMeleeSpeed, linkedCreatureCombatController.CombatInfoMeleeFinal.AnimationOffSet, nts.RandomSeed);
	}

	/// <summary>
	/// Steps the melee controller against the current target, passing the npc's equipped weapon
	/// item, or null for creatures that are not npcs.
	/// </summary>
	private void UpdateCombatMeleeServer()
	{
		CreatureCombatController linkedCreatureCombatController = CurrentCreature.LinkedCreatureCombatController;
		linkedCreatureCombatController.CombatMeeleController.Update(CurrentCreature, StatusControllerTarget, linkedCreatureCombatController.CombatInfoMeleeFinal, (CurrentNpc == null) ? null : ((ItemEquipment)CurrentNpc.NpcItemUseController.ItemUnitWeapon.Item));
	}

	/// <summary>
	/// When CombatHuntController.UpdateMelee reports that the target has moved away from the
	/// planned spot, a new melee position is worked out from the current path target and the hunt
	/// controller is reset. The job then gets a new path, or ends with JOB_FINISHREASON_NOPATH when
	/// no block is found.
	/// </summary>
	private void UpdateHuntingControllerServer()
	{
		if (StatusControllerTarget is CreatureStatusController && CombatHuntController.UpdateMelee(Creature.TryGetStatusControllerOfCreature(CurrentCreature), StatusControllerTarget))
		{
			TerrainBlock terrainBlock = CombatManager.CaluclateRangeHuntingPositionMelee(Creature.TryGetStatusControllerOfCreature(CurrentCreature), StatusControllerTarget, TerrainPathNavigator.LastTerrainBlockTargetAIPath, CombatManager.HUNT_POSITION_SEARCH_MODE.ALL);
			CombatHuntController.ReInit(StatusControllerTarget);
			if (terrainBlock != null)
			{
				SendPathUpdateServer(terrainBlock);
			}
			else
			{
				NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_NOPATH);
			}
		}
	}

	/// <summary>
	/// Builds the path update with an end rotation of -1, applies it on the server and then sends
	/// it, so every side repaths from the same init data.
	/// </summary>
	private void SendPathUpdateServer(TerrainBlock terrainBlockTarget)
	{
		NTS_NpcJobCombatMeleePathUpdate nts = new NTS_NpcJobCombatMeleePathUpdate
		{
			Type = NTS_NpcJobCombatMeleePathUpdate.TYPE.MELEE
		};
		nts.NTS_CreatureJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(CurrentCreature, terrainBlockTarget, -1f);
		NTSPathUpdateAction(nts);
		MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobCombatMeleePathUpdateServer(nts);
	}

	/// <summary>
	/// The shared handler for path updates on server and client. Reached targets are cleared so the
	/// walk to the new block is judged from the start, and the state drops back to walking even if
	/// the job was attacking.
	/// </summary>
	public void NTSPathUpdateAction(NTS_NpcJobCombatMeleePathUpdate nts)
	{
		ReInitPath(nts.NTS_CreatureJobNpcInit);
		ResetReachedTerrainPathTargets();
		ProgressState = PROGESSSTATE.GOINGTO_TERRAINBLOCK;
	}

	/// <summary>
	/// Mirrors the server's walking and swinging so the animation and rotation follow along. The
	/// client never ends the job and does not test the target's condition; those calls come from
	/// the server. The container timer is advanced here only to drive the animal's panel fill.
	/// </summary>
	public override void UpdateJobClient()
	{
		base.UpdateJobClient();
		if (CheckClientInvalid())
		{
			return;
		}
		if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
		{
			JobBase.STATUS_PROGRESSSTATE progressStatus = UpdateNpcJobGoingToTerrainBlock();
			if (progressStatus == JobBase.STATUS_PROGRESSSTATE.IS_INVALID)
			{
				return;
			}
			if (progressStatus == JobBase.STATUS_PROGRESSSTATE.IS_READY)
			{
				ProgressState = PROGESSSTATE.ATTACK;
				if (StatusControllerTarget is ItemContainerStatusController && CurrentAnimal != null)
				{
					CurrentAnimal.TryReInitWorkPanelTrue(NTTimerDestroyItemContainer.GetValue01());
				}
			}
		}
		if (ProgressState == PROGESSSTATE.ATTACK)
		{
			// AOE on the client only swings while the count is below the limit. The wait after the
			// last swing and the end of the job are left to the server.
			if (Type == TYPE.AOE_ANGLE)
			{
				CreatureCombatController linkedCreatureCombatController = CurrentCreature.LinkedCreatureCombatController;
				int attacksCount = linkedCreatureCombatController.CombatMeeleController.GetAttacksCount();
				if (attacksCount < MaxAttacksAOECount)
				{
					UpdateCombatMeleeAOE();
				}
			}
			else
			{
				if (StatusControllerTarget != null)
				{
					CaluclateAttack();
					UpdateCombatMeleeServer();
				}
				if (StatusControllerTarget is ItemContainerStatusController)
				{
					NTTimerDestroyItemContainer.Update();
					if (CurrentAnimal != null)
					{
						CurrentAnimal.TryReInitWorkSetFillAmount(NTTimerDestroyItemContainer.GetValue01());
					}
				}
			}
		}
	}

	/// <summary>
	/// Any job that is not AOE and has lost its target is marked invalid before the base check
	/// runs. Once marked, later calls return true at once.
	/// </summary>
	protected override bool CheckClientInvalid()
	{
		if (IsClientInvalid)
		{
			return true;
		}
		if (Type != TYPE.AOE_ANGLE && StatusControllerTarget == null)
		{
			SetIsClientInvalid();
		}
		return base.CheckClientInvalid();
	}

	/// <summary>
	/// Npcs tilt their head toward the target's aim point. Plants and containers skip the body
	/// turn, because their stand block was given a random end rotation. For other targets, one
	/// lying straight along +x gives a look rotation whose euler angles are (0, 90, 0).
	/// </summary>
	private void CaluclateAttack()
	{
		if (CurrentNpc != null)
		{
			CurrentNpc.NpcAnimationController.CalculateHeadAngleXToTarget(CurrentNpc.NpcStatusController.GetAimMiddlePosition(), StatusControllerTarget.GetAimMiddlePosition());
		}
		if (StatusControllerTarget is TerrainPlantStatusController || StatusControllerTarget is ItemContainerStatusController)
		{
			return;
		}
		TerrainPathNavigator.SetEndRotation(UnityEngine.Quaternion.LookRotation((StatusControllerTarget.transform.position - CurrentCreature.transform.position).normalized, UnityEngine.Vector3.up).eulerAngles);
	}

	/// <summary>
	/// Runs the base finish first, then undoes what ReInit set up: the combat target and melee
	/// state, the npc hunting state, the attacker-list entry and the container link. It also hides
	/// the animal work panel. The attacker removal follows the same creature-only rule as the add
	/// in ReInit.
	/// </summary>
	public override void FinishJob(JobFinishReason npcJobFinishReason, JobBase nextJob)
	{
		base.FinishJob(npcJobFinishReason, nextJob);
		CreatureCombatController linkedCreatureCombatController = CurrentCreature.LinkedCreatureCombatController;
		linkedCreatureCombatController.StatusControllerTarget = null;
		linkedCreatureCombatController.SetInMeleeCombatStateAction(false);
		if (Type == TYPE.HUNT || Type == TYPE.BREAKDOWN || Type == TYPE.HUNT_DIRECT || Type == TYPE.HUNT_EXECUTE)
		{
			if (CurrentNpc != null)
			{
				CurrentNpc.CreatureCombatController.SetHuntingStateAction(false, false);
			}
		}
		TryMakeMeleeAssignAction(Creature.TryGetStatusControllerOfCreature(CurrentCreature), StatusControllerTarget, add: false);
		if (StatusControllerTarget is ItemContainerStatusController)
		{
			((ItemContainerStatusController)StatusControllerTarget).LinkedAttackObject = null;
		}
		if (CurrentAnimal != null)
		{
			CurrentAnimal.TryReInitWorkPanelFalse();
		}
		// If an imprison attempt leaves an npc target immobilized and not destroyed, the attacker
		// gets a job recommendation to try imprisoning it again.
		if (JobType == JOB_TYPE.TRY_IMPRISON_AGAIN && StatusControllerTarget is NpcStatusController && !StatusControllerTarget.IsDestroyed && StatusControllerTarget.IsImmobilized())
		{
			CurrentNpc.NpcJobController.CreartureJobRecommendationController.AddReJobTryImprisonTargetAgain(StatusControllerTarget);
		}
	}

	/// <summary>
	/// First the creature's current job is ended with the finish reason carried in the struct. The
	/// new job is built and fully reinitialized before it is installed, so it never becomes current
	/// while half set up.
	/// </summary>
	public static CreatureJobCombatMelee CreateFromNTS(NTS_CreatureJobCombatMeleeInit nts)
	{
		Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		Creature.TryGetCreatureJobController(creature).SetNewNpcJob(null, GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));
		CreatureJobCombatMelee creatureJobCombatMelee = new CreatureJobCombatMelee();
		creatureJobCombatMelee.ReInit(creature, nts);
		Creature.TryGetCreatureJobController(creature).SetNewNpcJob(creatureJobCombatMelee, null);
		return creatureJobCombatMelee;
	}

	/// <summary>
	/// The server checks a requested struct before it is used. IS_IGNORE_BREAKDOWN_SERVER is raised
	/// only during the general creature check, and the target check is skipped for AOE. The struct
	/// is then rebuilt through CreateNTS from the validated path target, so only fields that pass
	/// through CreateNTS survive. The random seed, types and combat flag are copied from the
	/// request.
	/// </summary>
	public static bool CheckNTSValidServer(ref NTS_CreatureJobCombatMeleeInit nts, ref JVF.INVALID invalid, int ownerID)
	{
		Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		StatusController statusControllerTarget = StatusController.GetStatusControllerOfNTIdentityID(nts.NTIdentityIDTarget);
		MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
		TYPE type = (TYPE)nts.Type;
		JOB_TYPE jobType = (JOB_TYPE)nts.JobType;
		AITameManager.TRUST_ACTION_TYPE trustActionType = (AITameManager.TRUST_ACTION_TYPE)nts.TrustActionType;
		JVF.IS_IGNORE_BREAKDOWN_SERVER = true;
		// The last argument is true for HUNT, HUNT_DIRECT and HUNT_EXECUTE, and false for
		// BREAKDOWN, COMBAT, EXECUTE and AOE_ANGLE.
		if (!JVF.CheckCreatureGeneralValid(creature, ownerID, nts.GetType(), ref invalid, type == TYPE.HUNT || type == TYPE.HUNT_DIRECT || type == TYPE.HUNT_EXECUTE))
		{
			JVF.IS_IGNORE_BREAKDOWN_SERVER = false;
			return false;
		}
		JVF.IS_IGNORE_BREAKDOWN_SERVER = false;
		if (type != TYPE.AOE_ANGLE && !JVF.CheckStatusControllerValid(creature, statusControllerTarget, ref invalid))
		{
			return false;
		}
		if (!JVF.CheckNpcInteractionWeaponInvalid(creature, statusControllerTarget, ref invalid))
		{
			return false;
		}
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, moveController.TPNL, ref invalid))
		{
			return false;
		}
		nts = CreateNTS(creature, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), statusControllerTarget, nts.RandomSeed, type, jobType, trustActionType, nts.IsInCombat, nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
		return true;
	}

	/// <summary>
	/// Walks the owner's hunt marks in the order GetSortedTerrainJobsHuntAnimalList returns them,
	/// starting from the npc's current block. The first mark that gives a valid, non-null hunt job
	/// is returned; if none does, the result is JobSelectInfo.Null.
	/// </summary>
	public static JobSelectInfo SearchJobHunt(Npc npc)
	{
		System.Collections.Generic.List<TerrainJobHuntAnimal> sortedTerrainJobsHuntAnimalList = TerrainJobManager.GetSortedTerrainJobsHuntAnimalList(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NTIdentity.OwnerID);
		System.Collections.Generic.List<TerrainJobHuntAnimal>.Enumerator enumerator = sortedTerrainJobsHuntAnimalList.GetEnumerator();
		while (enumerator.MoveNext())
		{
			JobSelectInfo jobSelectInfo = CreateJobSelectInfoHunt(npc, enumerator.Current.Animal.AnimalStatusController);
			if (jobSelectInfo.IsValid && !jobSelectInfo.IsNull)
			{
				return jobSelectInfo;
			}
		}
		return JobSelectInfo.Null();
	}

	public static JobSelectInfo CreateJobSelectInfoHuntCommand(Npc npc, StatusController statusControllerTarget, bool isPlayerCommand = false)
	{
		return CreateJobSelectInfoHunt(npc, statusControllerTarget, isPlayerCommand);
	}

	/// <summary>
	/// Offers an execution of an imprisoned npc held by this npc's owner. Any target that is not an
	/// npc, a ranged attacker and the npc itself all give null, with no message. Partner, pacifist,
	/// already-active and no-path cases give invalid results with a reason. A valid result is a
	/// HUNT_EXECUTE job with seed 0.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoHuntExecutePrisoner(Npc npc, StatusController statusControllerTarget)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoPrisonerExecute);
		StatusController statusController = Creature.TryGetStatusControllerOfCreature(npc);
		if (statusControllerTarget.ReferencedObject is Npc && !npc.CreatureCombatController.IsRangeAttack() && npc.NpcStatusController != statusControllerTarget && !(statusControllerTarget == null))
		{
			if (!JVF.CheckNpcInteractionWeaponInvalid(npc, statusControllerTarget, ref JVF.DEAD_INVALID))
			{
				return jobSelectInfo.RetNull();
			}
			Npc prisonerNpc = statusControllerTarget.ReferencedObject as Npc;
			if (prisonerNpc == null)
			{
				return jobSelectInfo.RetNull();
			}
			if (!prisonerNpc.NpcPrisonerController.IsNpcImprisoned() || prisonerNpc.NpcPrisonerController.GetAIPlayerOwnerPrisonerID() != npc.NTIdentity.OwnerID)
			{
				return jobSelectInfo.RetNull();
			}
			string firstName = prisonerNpc.CreatureControlInfo.FirstName;
			string msg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_execute_melee_command"), firstName);
			if (!JVF.CheckIsNotPartner(npc, prisonerNpc, ref JVF.DEAD_INVALID))
			{
				return jobSelectInfo.RetInvalidWithMsg(msg + JobSelectInfo.MSG_IS_PARTNER);
			}
			if (NpcTraitManager.CheckTraitPacifist(npc))
			{
				return jobSelectInfo.RetInvalidWithMsg(msg + JobSelectInfo.MSG_SET(NpcTraitManager.GetNamePacifist()));
			}
			if (npc.CreatureCombatController.StatusControllerTarget == statusControllerTarget)
			{
				return jobSelectInfo.RetInvalidWithMsg(msg + JobSelectInfo.MSG_ALREADY_ACTIVE);
			}
			TerrainBlock terrainBlock = CombatManager.CaluclateRangeHuntingPositionMelee(npc.NpcStatusController, statusControllerTarget, statusController.GetTerrainBlockOfStatusController(), CombatManager.HUNT_POSITION_SEARCH_MODE.ALL);
			if (terrainBlock == null)
			{
				return jobSelectInfo.RetInvalidWithMsg(msg + JobSelectInfo.MSG_NOPATH);
			}
			jobSelectInfo.NTS = CreateNTS(npc, terrainBlock, statusControllerTarget, 0, TYPE.HUNT_EXECUTE, JOB_TYPE.NORMAL, AITameManager.TRUST_ACTION_TYPE.NULL, isInMeleeCombat: false);
			return jobSelectInfo.RetValidWithMsg(msg);
		}
		return jobSelectInfo.RetNull();
	}

	/// <summary>
	/// Hunting needs an animal target, a melee attacker and a hunt mark owned by the same owner.
	/// Pets are only excluded when a player issues the command. The already-active check comes
	/// before the mark checks, so a running hunt reports MSG_ALREADY_ACTIVE even after its mark is
	/// gone.
	/// </summary>
	private static JobSelectInfo CreateJobSelectInfoHunt(Npc npc, StatusController statusControllerTarget, bool isPlayerCommand = false)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoHunt);
		StatusController statusController = Creature.TryGetStatusControllerOfCreature(npc);
		if (!(statusControllerTarget.ReferencedObject is Animal) || npc.CreatureCombatController.IsRangeAttack() || npc.NpcStatusController == statusControllerTarget || statusControllerTarget == null)
		{
			return jobSelectInfo.RetNull();
		}
		if (!JVF.CheckNpcInteractionWeaponInvalid(npc, statusControllerTarget, ref JVF.DEAD_INVALID))
		{
			return jobSelectInfo.RetNull();
		}
		string name = statusControllerTarget.GetName();
		string msg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_hunt_command"), name);
		if (NpcTraitManager.CheckTraitPacifist(npc))
		{
			return jobSelectInfo.RetInvalidWithMsg(msg + JobSelectInfo.MSG_SET(NpcTraitManager.GetNamePacifist()));
		}
		Animal animal = (Animal)statusControllerTarget.ReferencedObject;
		if (isPlayerCommand && animal.AnimalStatusController.IsPet())
		{
			return jobSelectInfo.RetNull();
		}
		TerrainJobHuntAnimal terrainJobHuntAnimal = TerrainJobManager.CheckIfTerrainJobsHuntAnimalAlreadyExists(animal);
		if (npc.CreatureCombatController.StatusControllerTarget == statusControllerTarget)
		{
			return jobSelectInfo.RetInvalidWithMsg(msg + JobSelectInfo.MSG_ALREADY_ACTIVE);
		}
		if (terrainJobHuntAnimal == null)
		{
			return jobSelectInfo.RetInvalidWithMsg(msg + JobSelectInfo.MSG_NOMARK);
		}
		if (terrainJobHuntAnimal.NTIdentity.OwnerID != npc.NTIdentity.OwnerID)
		{
			return jobSelectInfo.RetInvalidWithMsg(msg + JobSelectInfo.MSG_NOMAIN);
		}
		TerrainBlock terrainBlock = CombatManager.CaluclateRangeHuntingPositionMelee(npc.NpcStatusController, statusControllerTarget, statusController.GetTerrainBlockOfStatusController(), CombatManager.HUNT_POSITION_SEARCH_MODE.ALL);
		if (terrainBlock == null)
		{
			return jobSelectInfo.RetInvalidWithMsg(msg + JobSelectInfo.MSG_NOPATH);
		}
		jobSelectInfo.NTS = CreateNTS(npc, terrainBlock, statusControllerTarget, 0, TYPE.HUNT, JOB_TYPE.NORMAL, AITameManager.TRUST_ACTION_TYPE.NULL, isInMeleeCombat: false);
		return jobSelectInfo.RetValidWithMsg(msg);
	}

	/// <summary>
	/// Like the marked hunt, but any target kind is accepted and no hunt mark is needed. The job is
	/// a HUNT_DIRECT, so in UpdateServerCreatureTarget it ends when the target dies, is blocked or
	/// is immobilized, with no search for more prey.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoHuntInstant(Npc npc, StatusController statusControllerTarget)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoHunt);
		StatusController statusController = Creature.TryGetStatusControllerOfCreature(npc);
		if (npc.NpcStatusController == statusControllerTarget || statusControllerTarget == null)
		{
			return jobSelectInfo.RetNull();
		}
		if (!JVF.CheckNpcInteractionWeaponInvalid(npc, statusControllerTarget, ref JVF.DEAD_INVALID))
		{
			return jobSelectInfo.RetNull();
		}
		string name = statusControllerTarget.GetName();
		string msg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_hunt_command"), name);
		if (NpcTraitManager.CheckTraitPacifist(npc))
		{
			return jobSelectInfo.RetInvalidWithMsg(msg + JobSelectInfo.MSG_SET(NpcTraitManager.GetNamePacifist()));
		}
		if (npc.CreatureCombatController.StatusControllerTarget == statusControllerTarget)
		{
			return jobSelectInfo.RetInvalidWithMsg(msg + JobSelectInfo.MSG_ALREADY_ACTIVE);
		}
		TerrainBlock terrainBlock = CombatManager.CaluclateRangeHuntingPositionMelee(npc.NpcStatusController, statusControllerTarget, statusController.GetTerrainBlockOfStatusController(), CombatManager.HUNT_POSITION_SEARCH_MODE.ALL);
		if (terrainBlock == null)
		{
			return jobSelectInfo.RetInvalidWithMsg(msg + JobSelectInfo.MSG_NOPATH);
		}
		jobSelectInfo.NTS = CreateNTS(npc, terrainBlock, statusControllerTarget, 0, TYPE.HUNT_DIRECT, JOB_TYPE.NORMAL, AITameManager.TRUST_ACTION_TYPE.NULL, isInMeleeCombat: false);
		return jobSelectInfo.RetValidWithMsg(msg);
	}

	/// <summary>
	/// The variant for creatures that are not npcs. Every failure returns null with no message,
	/// since there is no player-facing text here. The job is a HUNT_EXECUTE with seed 0.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoHuntAnimal(Creature creature, StatusController statusControllerTarget)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoHunt);
		StatusController linkedCreatureStatusController = creature.LinkedCreatureStatusController;
		if (linkedCreatureStatusController == statusControllerTarget || statusControllerTarget == null)
		{
			return jobSelectInfo.RetNull();
		}
		if (!JVF.CheckNpcInteractionWeaponInvalid(creature, statusControllerTarget, ref JVF.DEAD_INVALID))
		{
			return jobSelectInfo.RetNull();
		}
		if (creature.LinkedCreatureCombatController.StatusControllerTarget == statusControllerTarget)
		{
			return jobSelectInfo.RetNull();
		}
		TerrainBlock terrainBlock = CombatManager.CaluclateRangeHuntingPositionMelee(linkedCreatureStatusController, statusControllerTarget, linkedCreatureStatusController.GetTerrainBlockOfStatusController(), CombatManager.HUNT_POSITION_SEARCH_MODE.ALL);
		if (terrainBlock == null)
		{
			return jobSelectInfo.RetNull();
		}
		jobSelectInfo.NTS = CreateNTS(creature, terrainBlock, statusControllerTarget, 0, TYPE.HUNT_EXECUTE, JOB_TYPE.NORMAL, AITameManager.TRUST_ACTION_TYPE.NULL, isInMeleeCombat: false);
		return jobSelectInfo.RetValid();
	}

	/// <summary>
	/// Breaks down creatures or build components as a plain COMBAT job. For build components,
	/// GetValidTerrainBlockForAttack can rewrite endRotation through ref, and that value ends up in
	/// the struct. Any other target kind leaves the block null and gives null.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoBreakDown(Creature creature, StatusController statusControllerTarget, float endRotation = -1f)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);
		StatusController statusController = Creature.TryGetStatusControllerOfCreature(creature);
		if (statusController == statusControllerTarget || statusControllerTarget == null || statusControllerTarget.IsDead() || statusControllerTarget.IsBlockedAll())
		{
			return jobSelectInfo.RetNull();
		}
		if (!JVF.CheckNpcInteractionWeaponInvalid(creature, statusControllerTarget, ref JVF.DEAD_INVALID))
		{
			return jobSelectInfo.RetNull();
		}
		jobSelectInfo = new JobSelectInfo(NpcJobInfo);
		TerrainBlock terrainBlock = null;
		if (statusControllerTarget is CreatureStatusController)
		{
			terrainBlock = CombatManager.CaluclateRangeHuntingPositionMelee(statusController, statusControllerTarget, statusController.GetTerrainBlockOfStatusController(), CombatManager.HUNT_POSITION_SEARCH_MODE.ALL);
		}
		if (statusControllerTarget is BuildComponentStatusController)
		{
			BuildComponentStatusController buildComponentStatusController = (BuildComponentStatusController)statusControllerTarget;
			terrainBlock = ((BuildComponent)buildComponentStatusController.ReferencedObject).GetValidTerrainBlockForAttack(creature, ref endRotation, BMF.TFValidFunctionNoFireBlock);
		}
		if (terrainBlock == null)
		{
			return jobSelectInfo.RetNull();
		}
		jobSelectInfo.NTS = CreateNTS(creature, terrainBlock, statusControllerTarget, 0, TYPE.COMBAT, JOB_TYPE.NORMAL, AITameManager.TRUST_ACTION_TYPE.NULL, isInMeleeCombat: false, endRotation);
		return jobSelectInfo.RetValid();
	}

	/// <summary>
	/// Built on the creature's current block with no target and a fresh network seed. Passing
	/// isInMeleeCombat true makes ReInit start swinging with no walk.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoAOE(Creature creature, float endRotation = -1f)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);
		if (creature is Animal)
		{
			jobSelectInfo = new JobSelectInfo(NpcJobInfoAnimal);
		}
		TerrainBlock currentTerrainBlock = Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock();
		if (currentTerrainBlock == null)
		{
			return jobSelectInfo.RetNull();
		}
		jobSelectInfo.NTS = CreateNTS(creature, currentTerrainBlock, null, TRandom.GetRandomSeedNetwork(), TYPE.AOE_ANGLE, JOB_TYPE.NORMAL, AITameManager.TRUST_ACTION_TYPE.NULL, isInMeleeCombat: true, endRotation);
		return jobSelectInfo.RetValid();
	}

	/// <summary>
	/// Target selection for AI melee. Creatures that fight from a fixed spot are refused with a
	/// warning, and the attacker must already be in combat state. Plants and containers are
	/// attacked from their own block with a random end rotation between -180 and 180. An
	/// immobilized target, allowed only with isExecute, gives an EXECUTE job; otherwise it is
	/// COMBAT.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoAI(Creature creature, StatusController statusControllerTarget, bool isExecute = false, float endRotation = -1f)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);
		if (creature is Animal)
		{
			jobSelectInfo = new JobSelectInfo(NpcJobInfoAnimal);
		}
		if (creature.IsMeleeCombatStatic())
		{
			Log.Writeln(Log.WARN, "STATIC OBJECT TRIED MELEE ATTACK WITH MOVE");
			return jobSelectInfo.RetNull();
		}
		StatusController statusController = Creature.TryGetStatusControllerOfCreature(creature);
		if (statusController == statusControllerTarget || statusControllerTarget == null || statusControllerTarget.IsDead() || statusControllerTarget.IsBlockedAll() || (!isExecute && statusControllerTarget.IsImmobilized()) || statusControllerTarget.IsInJump() || !Creature.TryGetCombatControllerOfCreature(creature).IsInCombatState)
		{
			return jobSelectInfo.RetNull();
		}
		TerrainBlock terrainBlock = null;
		if (statusControllerTarget is CreatureStatusController)
		{
			terrainBlock = CombatManager.CaluclateRangeHuntingPositionMelee(statusController, statusControllerTarget, statusController.GetTerrainBlockOfStatusController(), CombatManager.HUNT_POSITION_SEARCH_MODE.ALL);
		}
		if (statusControllerTarget is TerrainPlantStatusController)
		{
			TerrainPlantStatusController terrainPlantStatusController = (TerrainPlantStatusController)statusControllerTarget;
			terrainBlock = terrainPlantStatusController.TerrainPlant.TerrainBlock;
			endRotation = TRandom.Range(-180f, 180f);
		}
		if (statusControllerTarget is BuildComponentStatusController)
		{
			BuildComponentStatusController buildComponentStatusController = (BuildComponentStatusController)statusControllerTarget;
			terrainBlock = ((BuildComponent)buildComponentStatusController.ReferencedObject).GetValidTerrainBlockForAttack(creature, ref endRotation, BMF.TFValidFunctionNoFireBlock);
		}
		if (statusControllerTarget is ItemContainerStatusController)
		{
			ItemContainerStatusController itemContainerStatusController = (ItemContainerStatusController)statusControllerTarget;
			terrainBlock = ((ItemContainer)itemContainerStatusController.ReferencedObject).TerrainBlock;
			endRotation = TRandom.Range(-180f, 180f);
		}
		if (NpcTraitManager.CheckTraitPacifist(creature as Npc))
		{
			return jobSelectInfo.RetNull();
		}
		if (terrainBlock == null)
		{
			return jobSelectInfo.RetNull();
		}
		TYPE type = (!statusControllerTarget.IsImmobilized()) ? TYPE.COMBAT : TYPE.EXECUTE;
		jobSelectInfo.NTS = CreateNTS(creature, terrainBlock, statusControllerTarget, 0, type, JOB_TYPE.NORMAL, AITameManager.TRUST_ACTION_TYPE.NULL, isInMeleeCombat: false, endRotation);
		return jobSelectInfo.RetValid();
	}

	/// <summary>
	/// The same as CreateJobSelectInfoAI except that the attacker need not be in combat state. It
	/// gives HUNT_DIRECT for targets that can move and HUNT_EXECUTE for immobilized ones, so the
	/// job keeps the hunt end rules.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoHuntAI(Creature creature, StatusController statusControllerTarget, bool isExecute, float endRotation = -1f)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);
		if (creature is Animal)
		{
			jobSelectInfo = new JobSelectInfo(NpcJobInfoAnimal);
		}
		if (creature.IsMeleeCombatStatic())
		{
			Log.Writeln(Log.WARN, "STATIC OBJECT TRIED MELEE ATTACK WITH MOVE");
			return jobSelectInfo.RetNull();
		}
		StatusController statusController = Creature.TryGetStatusControllerOfCreature(creature);
		if (statusController == statusControllerTarget || statusControllerTarget == null || statusControllerTarget.IsDead() || statusControllerTarget.IsBlockedAll() || (!isExecute && statusControllerTarget.IsImmobilized()) || statusControllerTarget.IsInJump())
		{
			return jobSelectInfo.RetNull();
		}
		TerrainBlock terrainBlock = null;
		if (statusControllerTarget is CreatureStatusController)
		{
			terrainBlock = CombatManager.CaluclateRangeHuntingPositionMelee(statusController, statusControllerTarget, statusController.GetTerrainBlockOfStatusController(), CombatManager.HUNT_POSITION_SEARCH_MODE.ALL);
		}
		if (statusControllerTarget is TerrainPlantStatusController)
		{
			TerrainPlantStatusController terrainPlantStatusController = (TerrainPlantStatusController)statusControllerTarget;
			terrainBlock = terrainPlantStatusController.TerrainPlant.TerrainBlock;
			endRotation = TRandom.Range(-180f, 180f);
		}
		if (statusControllerTarget is BuildComponentStatusController)
		{
			BuildComponentStatusController buildComponentStatusController = (BuildComponentStatusController)statusControllerTarget;
			terrainBlock = ((BuildComponent)buildComponentStatusController.ReferencedObject).GetValidTerrainBlockForAttack(creature, ref endRotation, BMF.TFValidFunctionNoFireBlock);
		}
		if (statusControllerTarget is ItemContainerStatusController)
		{
			ItemContainerStatusController itemContainerStatusController = (ItemContainerStatusController)statusControllerTarget;
			terrainBlock = ((ItemContainer)itemContainerStatusController.ReferencedObject).TerrainBlock;
			endRotation = TRandom.Range(-180f, 180f);
		}
		if (NpcTraitManager.CheckTraitPacifist(creature as Npc))
		{
			return jobSelectInfo.RetNull();
		}
		if (terrainBlock == null)
		{
			return jobSelectInfo.RetNull();
		}
		TYPE type = (!statusControllerTarget.IsImmobilized()) ? TYPE.HUNT_DIRECT : TYPE.HUNT_EXECUTE;
		jobSelectInfo.NTS = CreateNTS(creature, terrainBlock, statusControllerTarget, 0, type, JOB_TYPE.NORMAL, AITameManager.TRUST_ACTION_TYPE.NULL, isInMeleeCombat: false, endRotation);
		return jobSelectInfo.RetValid();
	}

	/// <summary>
	/// This overload is picked when the caller's static type is Npc, because Npc to Npc is a better
	/// conversion than Npc to Creature. Unlike the Creature version it refuses immobilized or
	/// jumping targets and targets already engaged, and it creates a BREAKDOWN job rather than
	/// COMBAT.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoBreakDown(Npc npc, StatusController statusControllerTarget)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);
		if (npc.NpcStatusController == statusControllerTarget || statusControllerTarget == null || statusControllerTarget.IsDead() || statusControllerTarget.IsBlockedAll() || statusControllerTarget.IsImmobilized() || statusControllerTarget.IsInJump())
		{
			return jobSelectInfo.RetNull();
		}
		if (npc.CreatureCombatController.StatusControllerTarget == statusControllerTarget)
		{
			return jobSelectInfo.RetNull();
		}
		float endRotation = -1f;
		TerrainBlock terrainBlock = null;
		if (statusControllerTarget is CreatureStatusController)
		{
			terrainBlock = CombatManager.CaluclateRangeHuntingPositionMelee(npc.NpcStatusController, statusControllerTarget, npc.NpcStatusController.GetTerrainBlockOfStatusController(), CombatManager.HUNT_POSITION_SEARCH_MODE.ALL);
		}
		else if (statusControllerTarget is BuildComponentStatusController)
		{
			BuildComponentStatusController buildComponentStatusController = (BuildComponentStatusController)statusControllerTarget;
			terrainBlock = ((BuildComponent)buildComponentStatusController.ReferencedObject).GetValidTerrainBlockForAttack(npc, ref endRotation, BMF.TFValidFunctionNoFireBlock);
		}
		if (terrainBlock == null)
		{
			return jobSelectInfo.RetNull();
		}
		jobSelectInfo.NTS = CreateNTS(npc, terrainBlock, statusControllerTarget, 0, TYPE.BREAKDOWN, JOB_TYPE.NORMAL, AITameManager.TRUST_ACTION_TYPE.NULL, isInMeleeCombat: false, endRotation);
		return jobSelectInfo.RetValid();
	}

	/// <summary>
	/// The main melee command for creatures, used by players and AI. The target must be alive,
	/// unblocked, not jumping, not a tree or rock, and an allowed build component. The attacker
	/// must be in combat state. After that the path is found, the messages are picked, the owner
	/// and trait rules are applied, the stand block is reserved for the squad and the struct is
	/// built.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfo(Creature creature, StatusController statusControllerTarget, JOB_TYPE jobType, float endRotation = -1f, bool isPlayerCommand = false)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);
		StatusController statusController = Creature.TryGetStatusControllerOfCreature(creature);
		if (statusController == statusControllerTarget || statusControllerTarget == null || statusControllerTarget.IsDead() || statusControllerTarget.IsBlockedAll() || statusControllerTarget.IsInJump() || !Creature.TryGetCombatControllerOfCreature(creature).IsInCombatState)
		{
			return jobSelectInfo.RetNull();
		}
		if (!JVF.CheckNpcInteractionWeaponInvalid(creature, statusControllerTarget, ref JVF.DEAD_INVALID))
		{
			return jobSelectInfo.RetNull();
		}
		if (statusControllerTarget is TerrainTreeStatusController || statusControllerTarget is TerrainRockStatusController)
		{
			return jobSelectInfo.RetNull();
		}
		bool isBuildComponent = statusControllerTarget is BuildComponentStatusController;
		if (isBuildComponent)
		{
			CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
			BuildComponent buildComponent = ((BuildComponentStatusController)statusControllerTarget).BuildComponent;
			if (!CombatManager.CheckAttackBuildComponentValid(buildComponent, creatureCombatController, creature.NTIdentity.OwnerID))
			{
				return jobSelectInfo.RetNull();
			}
		}
		jobSelectInfo = new JobSelectInfo(NpcJobInfo);
		// Imprisoning again needs a prisoner npc in a break-out state that is not yet immobilized
		// and whose last prison owner is this creature's owner. Every failure is a silent null.
		if (jobType == JOB_TYPE.TRY_IMPRISON_AGAIN)
		{
			jobSelectInfo = new JobSelectInfo(NpcJobInfoImprison);
			Npc npc = statusControllerTarget.ReferencedObject as Npc;
			if (npc == null)
			{
				return jobSelectInfo.RetNull();
			}
			AIControllerNpcPrisoner aIControllerNpcPrisoner = npc.AIController as AIControllerNpcPrisoner;
			if (aIControllerNpcPrisoner == null)
			{
				return jobSelectInfo.RetNull();
			}
			if (!aIControllerNpcPrisoner.IsInAnyBreakOutState())
			{
				return jobSelectInfo.RetNull();
			}
			if (npc.NpcStatusController.IsImmobilized())
			{
				return jobSelectInfo.RetNull();
			}
			if (npc.NpcPrisonerController.GetAIPlayerOwnerPrisonerLastID() != creature.NTIdentity.OwnerID)
			{
				return jobSelectInfo.RetNull();
			}
		}
		string name = statusControllerTarget.GetName();
		TerrainBlock terrainBlock = null;
		if (statusControllerTarget is CreatureStatusController)
		{
			terrainBlock = CombatManager.CaluclateRangeHuntingPositionMelee(statusController, statusControllerTarget, statusController.GetTerrainBlockOfStatusController(), CombatManager.HUNT_POSITION_SEARCH_MODE.ALL);
		}
		if (statusControllerTarget is BuildComponentStatusController)
		{
			BuildComponentStatusController buildComponentStatusController = (BuildComponentStatusController)statusControllerTarget;
			terrainBlock = ((BuildComponent)buildComponentStatusController.ReferencedObject).GetValidTerrainBlockForAttack(creature, ref endRotation, BMF.TFValidFunctionNoFireBlock);
		}
		if (statusControllerTarget is ItemContainerStatusController)
		{
			ItemContainerStatusController itemContainerStatusController = (ItemContainerStatusController)statusControllerTarget;
			terrainBlock = ((ItemContainer)itemContainerStatusController.ReferencedObject).TerrainBlock;
			endRotation = TRandom.Range(-180f, 180f);
		}
		string msg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_combatmelee_command"), name);
		string msgInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_combatmelee_command"), name);
		// Imprisoning again also needs an npc attacker, a free prison cell slot for this owner
		// near the target, and a target that is not the attacker's partner. The last two failures
		// show a reason.
		if (jobType == JOB_TYPE.TRY_IMPRISON_AGAIN)
		{
			msg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_combatmelee_imprisonagain_command"), name);
			msgInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_combatmelee_imprisonagain_command"), name);
			if (!(creature as Npc))
			{
				return jobSelectInfo.RetNull();
			}
			BedNpcSlot terrainBlockBedNpcSlotPrisonCell = AIF.SearchFreeBedNpcSlotPrisonCell(statusControllerTarget.ReferencedObject as Npc, creature as Npc, creature.NTIdentity.OwnerID, statusControllerTarget.transform.position);
			if (terrainBlockBedNpcSlotPrisonCell == null)
			{
				return jobSelectInfo.RetInvalidWithMsg(msgInvalid + JobSelectInfo.MSG_NO_PRISON_CELL);
			}
			if (!JVF.CheckIsNotPartner(statusControllerTarget.ReferencedObject as Npc, creature as Npc, ref JVF.DEAD_INVALID))
			{
				return jobSelectInfo.RetInvalidWithMsg(msgInvalid + JobSelectInfo.MSG_IS_PARTNER);
			}
		}
		if (statusControllerTarget.IsImmobilized())
		{
			msg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_combatmelee_execute_command"), name);
			msgInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_combatmelee_execute_command"), name);
		}
		// Unless the debug flag allows it, creatures of the same owner can only be attacked when
		// they are in a breakdown, or as a player command on a pet by the main owner, or by an
		// attacker with the killer trait that is not their partner. Another player's creatures are
		// never valid here. Pacifists are refused against both creatures and build components.
		if (!DebugSettings.IS_ALLOWED_ATTACK_OWN_COLONISTS)
		{
			if (statusControllerTarget is CreatureStatusController)
			{
				Creature targetCreature = statusControllerTarget.ReferencedObject as Creature;
				bool isTargetPlayerOwned = AIPlayerManager.IsPlayer(statusControllerTarget.GetNTIdentity().OwnerID);
				bool isSameOwner = creature.NTIdentity.OwnerID == statusControllerTarget.GetNTIdentity().OwnerID;
				if (isSameOwner && statusControllerTarget.IsInBreakDown())
				{
					msg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_combatmelee_breakdown_command"), name);
					msgInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_combatmelee_breakdown_command"), name);
				}
				else if (isTargetPlayerOwned)
				{
					if (!isSameOwner)
					{
						return jobSelectInfo.RetNull();
					}
					if (!isPlayerCommand || !targetCreature.LinkedCreatureStatusController.IsPet() || !creature.NTIdentity.IsMainOwner())
					{
						if (!NpcTraitManager.CheckTraitKiller(creature as Npc))
						{
							return jobSelectInfo.RetNull();
						}
						if (!JVF.CheckIsNotPartner(creature, statusControllerTarget.ReferencedObject, ref JVF.DEAD_INVALID))
						{
							return jobSelectInfo.RetInvalidWithMsg(msg + JobSelectInfo.MSG_IS_PARTNER);
						}
						msg += JobSelectInfo.MSG_SET(NpcTraitManager.GetNameKiller());
					}
				}
				if (NpcTraitManager.CheckTraitPacifist(creature as Npc))
				{
					return jobSelectInfo.RetInvalidWithMsg(msgInvalid + JobSelectInfo.MSG_SET(NpcTraitManager.GetNamePacifist()));
				}
			}
			else if (statusControllerTarget is BuildComponentStatusController && NpcTraitManager.CheckTraitPacifist(creature as Npc))
			{
				return jobSelectInfo.RetInvalidWithMsg(msgInvalid + JobSelectInfo.MSG_SET(NpcTraitManager.GetNamePacifist()));
			}
		}
		if (terrainBlock == null)
		{
			return jobSelectInfo.RetInvalidWithMsg(msgInvalid + JobSelectInfo.MSG_NOPATH);
		}
		// The stand block is reserved for the squad only after every check has passed, so a
		// refused request reserves nothing.
		AISquadManager.TryAddTerrainBlocksSquadUsed(terrainBlock);
		TYPE type = (!statusControllerTarget.IsImmobilized()) ? TYPE.COMBAT : TYPE.EXECUTE;
		jobSelectInfo.NTS = CreateNTS(creature, terrainBlock, statusControllerTarget, 0, type, jobType, AITameManager.TRUST_ACTION_TYPE.NULL, isInMeleeCombat: false, endRotation);
		return jobSelectInfo.RetValidWithMsg(msg);
	}

	/// <summary>
	/// Offers one entry for each of the seven melee trust actions, tried in a fixed order, and
	/// keeps those that are not null. An animal out of combat state gets an empty list.
	/// </summary>
	public static System.Collections.Generic.List<JobSelectInfo> CreateJobSelectInfoAnimalCommands(Animal animal, StatusController statusControllerTarget, float endRotation = -1f)
	{
		jobSelectInfos.Clear();
		JobSelectInfo item = JobSelectInfo.Null();
		if (!animal.CreatureCombatController.IsInCombatState)
		{
			return jobSelectInfos;
		}
		item = CreateJobSelectInfoAnimalCommand(animal, statusControllerTarget, JOB_TYPE.ANIMALCOMMAND, AITameManager.TRUST_ACTION_TYPE.COMMAND_ATTACK_MELEE);
		if (!item.IsNull)
		{
			jobSelectInfos.Add(item);
		}
		item = CreateJobSelectInfoAnimalCommand(animal, statusControllerTarget, JOB_TYPE.ANIMALCOMMAND, AITameManager.TRUST_ACTION_TYPE.COMMAND_ATTACK_MELEE_RUNNING0);
		if (!item.IsNull)
		{
			jobSelectInfos.Add(item);
		}
		item = CreateJobSelectInfoAnimalCommand(animal, statusControllerTarget, JOB_TYPE.ANIMALCOMMAND, AITameManager.TRUST_ACTION_TYPE.COMMAND_ATTACK_MELEE_BEAK0);
		if (!item.IsNull)
		{
			jobSelectInfos.Add(item);
		}
		item = CreateJobSelectInfoAnimalCommand(animal, statusControllerTarget, JOB_TYPE.ANIMALCOMMAND, AITameManager.TRUST_ACTION_TYPE.COMMAND_ATTACK_MELEE_TUSK0);
		if (!item.IsNull)
		{
			jobSelectInfos.Add(item);
		}
		item = CreateJobSelectInfoAnimalCommand(animal, statusControllerTarget, JOB_TYPE.ANIMALCOMMAND, AITameManager.TRUST_ACTION_TYPE.COMMAND_ATTACK_MELEE_BITE0);
		if (!item.IsNull)
		{
			jobSelectInfos.Add(item);
		}
		item = CreateJobSelectInfoAnimalCommand(animal, statusControllerTarget, JOB_TYPE.ANIMALCOMMAND, AITameManager.TRUST_ACTION_TYPE.COMMAND_ATTACK_MELEE_INSECT0);
		if (!item.IsNull)
		{
			jobSelectInfos.Add(item);
		}
		item = CreateJobSelectInfoAnimalCommand(animal, statusControllerTarget, JOB_TYPE.ANIMALCOMMAND, AITameManager.TRUST_ACTION_TYPE.COMMAND_ATTACK_MELEE_SNAILBITE0);
		if (!item.IsNull)
		{
			jobSelectInfos.Add(item);
		}
		return jobSelectInfos;
	}

	/// <summary>
	/// Only creature targets are accepted. An immobilized target is allowed only with the plain
	/// COMMAND_ATTACK_MELEE. Attacking creatures of the animal's own player needs a living tame
	/// owner with the killer trait, and the target cannot be that owner. The order of the invalid
	/// checks decides which reason is shown: action points first, then the colonist range at start
	/// and end, then the active timer, then the path.
	/// </summary>
	private static JobSelectInfo CreateJobSelectInfoAnimalCommand(Animal animal, StatusController statusControllerTarget, JOB_TYPE jobType, AITameManager.TRUST_ACTION_TYPE trustActionType, float endRotation = -1f)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoAnimalCommand);
		StatusController statusController = Creature.TryGetStatusControllerOfCreature(animal);
		if (statusController == statusControllerTarget || statusControllerTarget == null || statusControllerTarget.IsDead() || statusControllerTarget.IsBlockedAll() || statusControllerTarget.IsInJump())
		{
			return jobSelectInfo.RetNull();
		}
		if (!JVF.CheckNpcInteractionWeaponInvalid(animal, statusControllerTarget, ref JVF.DEAD_INVALID))
		{
			return jobSelectInfo.RetNull();
		}
		if (!(statusControllerTarget is CreatureStatusController))
		{
			return jobSelectInfo.RetNull();
		}
		string name = statusControllerTarget.GetName();
		TerrainBlock terrainBlock = null;
		if (statusControllerTarget is CreatureStatusController)
		{
			terrainBlock = CombatManager.CaluclateRangeHuntingPositionMelee(statusController, statusControllerTarget, statusController.GetTerrainBlockOfStatusController(), CombatManager.HUNT_POSITION_SEARCH_MODE.ALL);
		}
		if (statusControllerTarget.IsImmobilized() && trustActionType != AITameManager.TRUST_ACTION_TYPE.COMMAND_ATTACK_MELEE)
		{
			return jobSelectInfo.RetNull();
		}
		string msg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_combatmelee_command"), name);
		string msgInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_combatmelee_command"), name);
		bool ownerHasKillerTrait = false;
		if (!DebugSettings.IS_ALLOWED_ATTACK_OWN_COLONISTS && statusControllerTarget is CreatureStatusController)
		{
			bool isTargetPlayerOwned = AIPlayerManager.IsPlayer(statusControllerTarget.GetNTIdentity().OwnerID);
			bool isSameOwner = animal.NTIdentity.OwnerID == statusControllerTarget.GetNTIdentity().OwnerID;
			if (isTargetPlayerOwned)
			{
				if (!isSameOwner)
				{
					return jobSelectInfo.RetNull();
				}
				Npc ownerNpcDirect = animal.AnimalStatusController.StatusTameController.NpcOwner;
				if (ownerNpcDirect == null || ownerNpcDirect.NpcStatusController.IsDead())
				{
					return jobSelectInfo.RetNull();
				}
				if (!NpcTraitManager.CheckTraitKiller(ownerNpcDirect))
				{
					return jobSelectInfo.RetNull();
				}
				if (statusControllerTarget.ReferencedObject == ownerNpcDirect)
				{
					return jobSelectInfo.RetNull();
				}
				ownerHasKillerTrait = true;
			}
		}
		AITameManager.AnimalCommandInfoStruct animalCommandInfoStruct = AITameManager.CheckAnimalCommandInfo(animal, trustActionType, animal.NTIdentity.OwnerID, terrainBlock);
		if (animalCommandInfoStruct.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.NULL)
		{
			return jobSelectInfo.RetNull();
		}
		msg = LanguageManager.ReplaceValues(LanguageManager.GetEntry(animalCommandInfoStruct.NpcTrustAction.CommandMsg), name);
		msgInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry(animalCommandInfoStruct.NpcTrustAction.CommandMsg), name);
		if (statusControllerTarget.IsImmobilized())
		{
			msg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_combatmelee_execute_command"), name);
			msgInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_combatmelee_execute_command"), name);
		}
		if (ownerHasKillerTrait)
		{
			msg += JobSelectInfo.MSG_OWNER_HAS_TRAIT(NpcTraitManager.TRAIT_TYPE.KILLER);
			msgInvalid += JobSelectInfo.MSG_OWNER_HAS_TRAIT(NpcTraitManager.TRAIT_TYPE.KILLER);
		}
		// Gives this entry its own copy of the job info with the command's icons, so the shared
		// NpcJobInfoAnimalCommand is left unchanged.
		jobSelectInfo.JobInfo = jobSelectInfo.JobInfo.GetCustomCopy(animalCommandInfoStruct.NpcTrustAction.IconCommandValid, animalCommandInfoStruct.NpcTrustAction.IconCommandInvalid);
		if (animalCommandInfoStruct.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.TO_LOW_ACTION_POINTS)
		{
			return jobSelectInfo.RetInvalidWithMsg(msgInvalid + JobSelectInfo.MSG_ACTIONPOINTS_NOTENOUGH(animalCommandInfoStruct.FullActionPoints, animalCommandInfoStruct.RequiredActionPoints));
		}
		if (animalCommandInfoStruct.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.OUT_OF_COLONISTRANGE_START)
		{
			return jobSelectInfo.RetInvalidWithMsg(msgInvalid + JobSelectInfo.MSG_ANIMALCOMMAND_COLONISTRANGESTART);
		}
		if (animalCommandInfoStruct.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.OUT_OF_COLONISTRANGE_END)
		{
			return jobSelectInfo.RetInvalidWithMsg(msgInvalid + JobSelectInfo.MSG_ANIMALCOMMAND_COLONISTRANGEEND);
		}
		if (animalCommandInfoStruct.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.STILL_ACTIVE)
		{
			return jobSelectInfo.RetInvalidWithMsg(msgInvalid + JobSelectInfo.MSG_ALREADY_ACTIVE + JobSelectInfo.MSG_TIMER(animalCommandInfoStruct.TimeLeft));
		}
		if (terrainBlock == null)
		{
			return jobSelectInfo.RetInvalidWithMsg(msgInvalid + JobSelectInfo.MSG_NOPATH);
		}
		// Only valid results show the action point cost. Invalid ones show the full and required
		// points through MSG_ACTIONPOINTS_NOTENOUGH instead.
		msg += JobSelectInfo.MSG_ACTIONPOINTS(animalCommandInfoStruct.RequiredActionPoints);
		AISquadManager.TryAddTerrainBlocksSquadUsed(terrainBlock);
		TYPE type = (!statusControllerTarget.IsImmobilized()) ? TYPE.COMBAT : TYPE.EXECUTE;
		jobSelectInfo.NTS = CreateNTS(animal, terrainBlock, statusControllerTarget, 0, type, jobType, trustActionType, isInMeleeCombat: false, endRotation);
		return jobSelectInfo.RetValidWithMsg(msg);
	}

	/// <summary>
	/// No checks are made here. The struct is marked as in combat, so ReInit starts attacking at
	/// once. UpdateServerCreatureTarget reaches this path through
	/// CombatManager.TryForceMeleeCombat.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoForcedMelee(Creature creature, StatusController statusController, TerrainBlock terrainBlockTarget, int randomSeed, TYPE type, JOB_TYPE jobType, AITameManager.TRUST_ACTION_TYPE trustActionType)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);
		jobSelectInfo.NTS = CreateNTS(creature, terrainBlockTarget, statusController, randomSeed, type, jobType, trustActionType, isInMeleeCombat: true);
		return jobSelectInfo.RetValidWithMsg(string.Empty);
	}

	/// <summary>
	/// A squad summary with the valid and total job counts. The whole entry is valid when any
	/// member job is. CreateJobSelectInfoSquadNR differs only in the label key.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoSquad(JobSelectInfoSquad j)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);
		string entryAndReplaceValues = LanguageManager.GetEntryAndReplaceValues("colonist_job_command_squad", j.GetValidJobs().ToString(), j.GetAllJobs().ToString(), LanguageManager.GetEntry("colonist_job_combatmelee_all_command"));
		return jobSelectInfo.RetSquad(entryAndReplaceValues, j.IsAnyJobValid());
	}

	public static JobSelectInfo CreateJobSelectInfoSquadNR(JobSelectInfoSquad j)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);
		string entryAndReplaceValues = LanguageManager.GetEntryAndReplaceValues("colonist_job_command_squad", j.GetValidJobs().ToString(), j.GetAllJobs().ToString(), LanguageManager.GetEntry("colonist_job_combatmelee_notranged_command"));
		return jobSelectInfo.RetSquad(entryAndReplaceValues, j.IsAnyJobValid());
	}

	/// <summary>
	/// The single place where the init struct is built. The enums are cast to bytes, and a null
	/// target becomes id -1. An endRotation of -1 is the value used when the caller gives no
	/// rotation.
	/// </summary>
	public static NTS_CreatureJobCombatMeleeInit CreateNTS(Creature creature, TerrainBlock terrainBlockTarget, StatusController statusControllerTarget, int randomSeed, TYPE type, JOB_TYPE jobType, AITameManager.TRUST_ACTION_TYPE trustActionType, bool isInMeleeCombat, float endRotation = -1f)
	{
		return new NTS_CreatureJobCombatMeleeInit
		{
			NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(creature, terrainBlockTarget, endRotation),
			NTIdentityIDTarget = ((statusControllerTarget == null) ? (-1) : statusControllerTarget.GetNTIdentity().ID),
			Type = (byte)type,
			JobType = (byte)jobType,
			TrustActionType = (byte)trustActionType,
			IsInCombat = isInMeleeCombat,
			RandomSeed = randomSeed
		};
	}

	public static void LockNTS(NTS_NpcJobCombatRangeInit nts, bool isLock)
	{
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
	}

	/// <summary>
	/// Writes the same fields that Load reads back. A null target is saved as id -1, which covers
	/// AOE jobs and jobs that have lost their target.
	/// </summary>
	public SaveNpcJobCombatMelee Save()
	{
		SaveNpcJobCombatMelee obj = new SaveNpcJobCombatMelee();
		obj.ProgressState = ProgressState;
		obj.Type = Type;
		obj.JobType = JobType;
		obj.TrustActionType = TrustActionType;
		obj.ntTimerAfterAOE = ntTimerAfterAOE.Save();
		obj.NTIdentiyTarget = ((StatusControllerTarget == null) ? (-1) : StatusControllerTarget.GetNTIdentity().ID);
		obj.SaveCombatHuntController = CombatHuntController.Save();
		obj.NTTimerDestroyItemContainer = NTTimerDestroyItemContainer.Save();
		return obj;
	}
}
