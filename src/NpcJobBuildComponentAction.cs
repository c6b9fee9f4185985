/*
 * Runs one creature job aimed at a single world object, such as a station, tree, terrain block,
 * animal or fire, chosen by Type and named by a network identity id. ReInit, fed by an init
 * message, and Load, fed by a save, both set Type first. They then resolve the id into the typed
 * target fields through AssignRightObject and lock those targets for the acting creature through
 * LockObjects. GetRightJobInfo maps Type, the target and JobID to the shared JobInfo used for base
 * setup and work icons. NTTimerAction serves as the duration timer for the timed types, with its
 * length set per type.
 */
using System;
using UnityEngine;

public partial class NpcJobBuildComponentAction : CreatureJob
{
	/// <summary>
	/// Values are cast straight from ints in init messages and saves, so member order is part of
	/// the saved format: inserting or reordering shifts every later value, e.g.
	/// CLEAN_BUILDCOMPONENT is 23, FIXABLE 24 and LENGTH 27. FIXABLE, PREPARE and
	/// PUSH_BUILDCOMPONENT have no branch in GetRightJobInfo and get NpcJobInfoCraft there.
	/// </summary>
	public enum TYPE
	{
		CRAFT,
		RESOURCE_BURN,
		GRAVE,
		REPAIR,
		CHANGE_STATE,
		POWER_ON_OFF,
		CHANGE_CLOTHES,
		CUT_TREE,
		MINE_BLOCK,
		DESTROY_BUILDCOMPONENT,
		LOOT,
		ENTERTAINMENT,
		MAKE_RADIOCALL,
		BUTCHER_STATIC,
		REPLACE_BUILDCOMPONENT,
		SPACE_PROGRAM_BUILD,
		EQUIP,
		SPACE_PROGRAM_ENTER,
		CHANGE_CLOTHES_PRISON,
		LURE_ANIMAL,
		OPEN_CLOSE_CAGE,
		CLEAN_GROUND,
		FIRE_EXTINGUISH,
		CLEAN_BUILDCOMPONENT,
		// values the other pieces and callers name
		FIXABLE,
		PREPARE,
		PUSH_BUILDCOMPONENT,
		LENGTH
	}

	/// <summary>
	/// The aliases all equal FROM_COMBAT (1), so CheckType cannot tell them apart; TIME follows the
	/// last alias and is 2, PACKAGE 3, AMOUNT 4.
	/// </summary>
	public enum CHECK_TYPE
	{
		NORMAL,
		FROM_COMBAT,
		// the pieces' other names for a job started from combat
		IGNORECOM = FROM_COMBAT,
		COMBAT = FROM_COMBAT,
		TIME,
		PACKAGE,
		AMOUNT
	}

	/// <summary>
	/// START, INVALID, PATHING_TO and BUILDCOMPONENT_NPCJOB are all 0 and FINISHED is 3, so
	/// comparisons treat each alias exactly like its base value.
	/// </summary>
	public enum PROGESSSTATE
	{
		WALK_TO_ACTIONPOINT,
		ACTION,
		STANDBY,
		DONE,
		// the pieces' other names for the first (walking/setup) and the last state
		PATHING_TO = WALK_TO_ACTIONPOINT,
		START = WALK_TO_ACTIONPOINT,
		INVALID = WALK_TO_ACTIONPOINT,
		BUILDCOMPONENT_NPCJOB = WALK_TO_ACTIONPOINT,
		FINISHED = DONE
	}

	public TYPE Type;

	public CHECK_TYPE CheckType;

	public bool IsPlayerCommand;

	public BuildComponent BuildComponent;

	public BuildComponentCraft BuildComponentCraft;

	public BuildComponentGrave BuildComponentGrave;

	public BuildComponentResourceBurner BuildComponentRB;

	public BuildComponentEntertainment BuildComponentEntertainment;

	public BuildComponentRadioComponent BuildComponentRadioComponent;

	public BuildComponentSpaceProgram BuildComponentSpaceProgram;

	public BuildComponentAnimalCage BuildComponentAnimalCage;

	public TerrainTree TerrainTree;

	public TerrainJobBase TerrainJob;

	public TerrainJobCutTree TerrainJobCutTree;

	public TerrainJobMineBlock TerrainJobMineBlocks;

	public TerrainJobDestroyBuildComponent TerrainJobDestroyBuildComponent;

	public TerrainJobReplaceBuildComponent TerrainJobReplaceBuildComponent;

	public Animal AnimalTarget;

	public FireBlock FireBlock;

	public NTTimerCoolDown NTTimerCheckLeaveEntertainment = new NTTimerCoolDown(15000L);

	/// <summary>
	/// ReInit replaces this default length for the timed types, while Load restores both timers'
	/// saved state instead.
	/// </summary>
	public NTTimerCoolDown NTTimerAction = new NTTimerCoolDown(10000L);

	/// <summary>
	/// Besides naming the job, JobID indexes the entertainment table slot and the loot produce
	/// controller, is passed to the space program slot lock, and the value 1 selects the power-on
	/// and clean-at-component job infos.
	/// </summary>
	public int JobID;

	public NpcJobBuildComponentAction.PROGESSSTATE ProgressState;

	protected void ReInit(Creature creature, NTS_NpcJobBuildComponentActionInit nts)
	{
		// Type must be set before base.ReInit, since the JobInfo passed there is chosen by Type.
		Type = (TYPE)nts.Type;
		CheckType = (CHECK_TYPE)nts.CheckType;
		base.ReInit(creature, GetRightJobInfo(creature, nts.NTIdentityIDBuildComponent, Type, nts.JobID));
		InitNTSAndPath(nts.NTS_NpcJobNpcInit);
		IsPlayerCommand = nts.IsPlayerCommand;
		JobID = nts.JobID;
		// Targets are resolved after base setup and before LockObjects and the per-type branches
		// below, all of which read these fields; JobID is already set for the entertainment slot
		// lock.
		AssignRightObject(nts.NTIdentityIDBuildComponent);
		LockObjects(CurrentCreature, isLocked: true, CurrentCreature.NTIdentity.OwnerID);
		if (Type == TYPE.ENTERTAINMENT)
		{
			CurrentNpc.NpcAttributeController.NpcEntertainmentController.Reinit(BuildComponentEntertainment.GetCurrentPlayTime());
		}
		else if (Type == TYPE.MAKE_RADIOCALL)
		{
			NTTimerAction.ReInit(15000L);
		}
		else if (Type == TYPE.LURE_ANIMAL)
		{
			NTTimerAction.ReInit(5000L);
		}
		else if (Type == TYPE.OPEN_CLOSE_CAGE)
		{
			NTTimerAction.ReInit(5000L);
		}
		else if (Type == TYPE.SPACE_PROGRAM_BUILD)
		{
			BuildComponentSpaceProgram.SetJobIconsOnLoad(CurrentNpc);
		}
		else if (Type == TYPE.CLEAN_GROUND)
		{
			NTTimerAction.ReInit(5500L);
		}
		else if (Type == TYPE.CLEAN_BUILDCOMPONENT)
		{
			// Cleaning and extinguish times are multiplied by 1000 before the cast, so a cleaning
			// time of 2.5 gives 2500; the long cast drops any remaining fraction.
			NTTimerAction.ReInit((long)(BuildComponent.BCM.BCMBurnController.PSI.CleaningTime * 1000f));
		}
		else if (Type == TYPE.FIRE_EXTINGUISH)
		{
			NTTimerAction.ReInit((long)(FireManager.GetFireExtinguishTime(FireBlock) * 1000f));
		}
	}

	/// <summary>
	/// Entertainment, static butchering and space-program entry lock a per-slot or per-animal
	/// progress lock through the current NPC; every other type locks each non-null target field, so
	/// a tree resolved together with its cut job locks both.
	/// </summary>
	private void LockObjects(Creature creature, bool isLocked, int ownerID)
	{
		if (Type == TYPE.ENTERTAINMENT)
		{
			if (BuildComponent != null)
			{
				// JobID picks the slot, so it must be a valid index into TableNpcSlots.
				BuildComponentEntertainment.TableSlotController.TableNpcSlots[JobID].ProgressLockInNpcProgress.SetLockedNT(CurrentNpc, isLocked, CurrentNpc.NTIdentity.OwnerID);
			}
		}
		else if (Type == TYPE.BUTCHER_STATIC)
		{
			if (AnimalTarget != null)
			{
				AnimalTarget.CreatureStaticPositionController.TProgressLockButcher.SetLockedNT(CurrentNpc, isLocked, CurrentNpc.NTIdentity.OwnerID);
			}
		}
		else if (Type == TYPE.SPACE_PROGRAM_ENTER)
		{
			if (BuildComponentSpaceProgram != null)
			{
				BuildComponentSpaceProgram.SPNpcsInfoAll.TrySetLocked(CurrentNpc, isLocked, JobID);
			}
		}
		else
		{
			if (BuildComponent != null)
			{
				BuildComponent.SetLockedNT(CurrentCreature, isLocked, CurrentCreature.NTIdentity.OwnerID);
			}
			if (TerrainTree != null)
			{
				TerrainTree.SetLockedNT(CurrentCreature, isLocked, CurrentCreature.NTIdentity.OwnerID);
			}
			if (TerrainJob != null)
			{
				TerrainJob.SetLockedNT(CurrentCreature, isLocked, CurrentCreature.NTIdentity.OwnerID);
			}
			if (FireBlock != null)
			{
				FireBlock.TProgressLock.SetLockedNT(CurrentCreature, isLocked, CurrentCreature.NTIdentity.OwnerID);
			}
		}
	}

	/// <summary>
	/// Every typed field is looked up from the same id, so one object can fill several fields, e.g.
	/// a craft station fills both BuildComponent and BuildComponentCraft; other methods read the
	/// field that fits Type.
	/// </summary>
	private void AssignRightObject(int id)
	{
		BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(id);
		BuildComponentCraft = NTIdentityManager.GetObjectAs<BuildComponentCraft>(id);
		BuildComponentGrave = NTIdentityManager.GetObjectAs<BuildComponentGrave>(id);
		BuildComponentRB = NTIdentityManager.GetObjectAs<BuildComponentResourceBurner>(id);
		BuildComponentEntertainment = NTIdentityManager.GetObjectAs<BuildComponentEntertainment>(id);
		BuildComponentRadioComponent = NTIdentityManager.GetObjectAs<BuildComponentRadioComponent>(id);
		BuildComponentSpaceProgram = NTIdentityManager.GetObjectAs<BuildComponentSpaceProgram>(id);
		BuildComponentAnimalCage = NTIdentityManager.GetObjectAs<BuildComponentAnimalCage>(id);
		TerrainJob = NTIdentityManager.GetObjectAs<TerrainJobBase>(id);
		TerrainTree = NTIdentityManager.GetObjectAs<TerrainTree>(id);
		TerrainJobCutTree = NTIdentityManager.GetObjectAs<TerrainJobCutTree>(id);
		TerrainJobMineBlocks = NTIdentityManager.GetObjectAs<TerrainJobMineBlock>(id);
		TerrainJobDestroyBuildComponent = NTIdentityManager.GetObjectAs<TerrainJobDestroyBuildComponent>(id);
		TerrainJobReplaceBuildComponent = NTIdentityManager.GetObjectAs<TerrainJobReplaceBuildComponent>(id);
		AnimalTarget = NTIdentityManager.GetObjectAs<Animal>(id);
		FireBlock = FireManager.GetFireBlockAtIndex(NTIdentityManager.GetObjectAs<TerrainBlock>(id));
		// A tree and its cut job are linked both ways: a tree fetches any existing cut-tree job,
		// and a cut-tree job supplies its tree, so locking and CUT_TREE progress see both.
		if (TerrainTree != null)
		{
			TerrainJobCutTree = TerrainJobManager.CheckIfTerrainJobsCutTreeAlreadyExists(TerrainTree);
		}
		else if (TerrainJobCutTree != null)
		{
			TerrainTree = TerrainJobCutTree.TerrainTree;
		}
	}

	/// <summary>
	/// Rebuilds the job from a save: state, JobID and both timers come straight from the save, then
	/// the icon is set from a recomputed JobInfo and the targets are resolved and locked as in
	/// ReInit.
	/// </summary>
	public void Load(SaveNpcJobCraft save)
	{
		Type = (TYPE)save.Type;
		CheckType = (CHECK_TYPE)save.CheckType;
		ProgressState = save.ProgressState;
		JobID = save.JobID;
		IsPlayerCommand = save.IsPlayerCommand;
		NTTimerCheckLeaveEntertainment.Load(save.NTTimerCheckLeaveEntertainment);
		NTTimerAction.Load(save.NTTimerAction);
		// NPCs and animals show the icon through different panels; with neither set, no icon is
		// set.
		if (CurrentNpc != null)
		{
			JobInfo rightJobInfo = GetRightJobInfo(CurrentCreature, save.SaveNTIdentityBuildComponent.ID, Type, save.JobID);
			CurrentNpc.UIIconWorkProgressPanelScript.SetIcon(MainManager.NpcJobManager.GetJobTypeInfo(rightJobInfo.NpcJobIconType).SpriteValid, MainManager.NpcJobManager.GetJobTypeInfo(rightJobInfo.NpcJobIconType).SpriteInvalid);
		}
		else if (CurrentAnimal != null)
		{
			JobInfo rightJobInfo = GetRightJobInfo(CurrentCreature, save.SaveNTIdentityBuildComponent.ID, Type, save.JobID);
			CurrentAnimal.TryReInitWorkIcon(MainManager.NpcJobManager.GetJobTypeInfo(rightJobInfo.NpcJobIconType).SpriteValid, MainManager.NpcJobManager.GetJobTypeInfo(rightJobInfo.NpcJobIconType).SpriteInvalid);
		}
		AssignRightObject(save.SaveNTIdentityBuildComponent.ID);
		LockObjects(CurrentCreature, isLocked: true, CurrentCreature.NTIdentity.OwnerID);
		if (Type == TYPE.SPACE_PROGRAM_BUILD)
		{
			BuildComponentSpaceProgram.SetJobIconsOnLoad(CurrentNpc);
		}
		// Only a job saved mid-action refills the progress bar, reading the value from the
		// target's own progress controller or timer, so a craft at 0.4 progress shows the bar at
		// 0.4.
		if (ProgressState == PROGESSSTATE.ACTION)
		{
			if (Type == TYPE.CRAFT)
			{
				CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(BuildComponentCraft.NTProgressController.GetProgressValue01());
			}
			if (Type == TYPE.RESOURCE_BURN)
			{
				CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(BuildComponentRB.NTProgressController.GetProgressValue01());
			}
			if (Type == TYPE.GRAVE)
			{
				CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(BuildComponentGrave.NTProgressController.GetProgressValue01());
			}
			if (Type == TYPE.REPAIR)
			{
				if (CurrentNpc != null)
				{
					CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(BuildComponent.BCR.NTProgressControllerRepair.GetProgressValue01());
				}
				else if (CurrentAnimal != null)
				{
					CurrentAnimal.TryReInitWorkPanelTrue(BuildComponent.BCR.NTProgressControllerRepair.GetProgressValue01());
				}
			}
			if (Type == TYPE.CHANGE_CLOTHES)
			{
				CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(CurrentNpc.NpcLookController.NTTimerSwitchClothes.GetValue01());
			}
			if (Type == TYPE.CUT_TREE)
			{
				CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(TerrainTree.NTProgressController.GetProgressValue01());
			}
			if (Type == TYPE.MINE_BLOCK)
			{
				CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(TerrainJobMineBlocks.NTProgressController.GetProgressValue01());
			}
			if (Type == TYPE.DESTROY_BUILDCOMPONENT)
			{
				CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(TerrainJobDestroyBuildComponent.NTProgressController.GetProgressValue01());
			}
			if (Type == TYPE.REPLACE_BUILDCOMPONENT)
			{
				CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(TerrainJobReplaceBuildComponent.NTProgressController.GetProgressValue01());
			}
			if (Type == TYPE.LOOT)
			{
				CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(BuildComponent.BCM.BCMProduceControllers[JobID].NTTimerLoot.GetValue01());
			}
			if (Type == TYPE.ENTERTAINMENT)
			{
				// Entertainment re-links the NPC to its table slot instead of using the work bar,
				// and shows the entertainment factor on the name panel.
				BuildComponentEntertainment.NTBuildComponentEntertainmentLinkNpcOnLoad(CurrentNpc, JobID);
				CurrentNpc.UIIconNpcNamePanelScript.SetEntertainmentActive(isActive: true, CurrentNpc.NpcAttributeController.NpcEntertainmentController.GetEntertainmentFactor01());
			}
			if (Type == TYPE.MAKE_RADIOCALL)
			{
				CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(NTTimerAction.GetValue01());
			}
			if (Type == TYPE.LURE_ANIMAL)
			{
				CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(NTTimerAction.GetValue01());
			}
			if (Type == TYPE.OPEN_CLOSE_CAGE)
			{
				CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(NTTimerAction.GetValue01());
			}
			if (Type == TYPE.BUTCHER_STATIC)
			{
				CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(AnimalTarget.CreatureStaticPositionController.NTProgressControllerButcher.GetProgressValue01());
			}
			if (Type == TYPE.SPACE_PROGRAM_BUILD)
			{
				CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(BuildComponentSpaceProgram.NTProgressController.GetProgressValue01());
			}
			// This if starts an else-if chain, so the CLEAN_GROUND, FIRE_EXTINGUISH and
			// CLEAN_BUILDCOMPONENT branches are tested only when Type is not
			// CHANGE_CLOTHES_PRISON.
			if (Type == TYPE.CHANGE_CLOTHES_PRISON)
			{
				CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(CurrentNpc.NpcLookController.NTTimerSwitchClothes.GetValue01());
			}
			else if (Type == TYPE.CLEAN_GROUND)
			{
				if (CurrentNpc != null)
				{
					CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(NTTimerAction.GetValue01());
				}
				else if (CurrentAnimal != null)
				{
					CurrentAnimal.TryReInitWorkPanelTrue(NTTimerAction.GetValue01());
				}
			}
			else if (Type == TYPE.FIRE_EXTINGUISH)
			{
				CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(NTTimerAction.GetValue01());
			}
			else if (Type == TYPE.CLEAN_BUILDCOMPONENT)
			{
				CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(NTTimerAction.GetValue01());
			}
		}
	}

	/// <summary>
	/// Checks types in a fixed order and falls back to NpcJobInfoCraft when no branch returns,
	/// which also covers a craft type outside the switch and REPAIR or CLEAN_GROUND for a creature
	/// that is neither Npc nor Animal.
	/// </summary>
	public static JobInfo GetRightJobInfo(Creature creatue, int id, TYPE type, int jobID)
	{
		BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(id);
		if (type == TYPE.CRAFT)
		{
			// The explicit cast throws if the object is a BuildComponent but not a
			// BuildComponentCraft; CRAFT and DISMANTLE share one job info.
			switch (((BuildComponentCraft)buildComponent).GetCraftType())
			{
			case global::BuildComponentCraft.CRAFT_TYPE.CRAFT:
				return NpcJobInfoCraft;
			case global::BuildComponentCraft.CRAFT_TYPE.DISMANTLE:
				return NpcJobInfoCraft;
			case global::BuildComponentCraft.CRAFT_TYPE.BUTCHER:
				return NpcJobInfoButcher;
			case global::BuildComponentCraft.CRAFT_TYPE.COOK:
				return NpcJobInfoCook;
			case global::BuildComponentCraft.CRAFT_TYPE.ANIMALFEED:
				return NpcJobInfoCraftAnimalFeed;
			}
		}
		if (type == TYPE.RESOURCE_BURN)
		{
			return NpcJobInfoRecourceBurn;
		}
		if (type == TYPE.GRAVE)
		{
			return NpcJobInfoGrave;
		}
		if (type == TYPE.REPAIR)
		{
			if (creatue is Npc)
			{
				return NpcJobInfoRepair;
			}
			if (creatue is Animal)
			{
				return NpcJobInfoAnimalRepair;
			}
		}
		if (type == TYPE.CHANGE_STATE)
		{
			return NpcJobInfoChangeState;
		}
		if (type == TYPE.POWER_ON_OFF)
		{
			// JobID works as a flag here: 1 gives power on, any other value power off.
			if (jobID == 1)
			{
				return NpcJobInfoPowerOn;
			}
			return NpcJobInfoPowerOff;
		}
		if (type == TYPE.CHANGE_CLOTHES)
		{
			return NpcJobInfoChangeClothes;
		}
		if (type == TYPE.CUT_TREE)
		{
			return NpcJobInfoCutTree;
		}
		if (type == TYPE.MINE_BLOCK)
		{
			return NpcJobInfoMineBlocks;
		}
		if (type == TYPE.DESTROY_BUILDCOMPONENT)
		{
			return NpcJobInfoDestoyBuildComponent;
		}
		if (type == TYPE.REPLACE_BUILDCOMPONENT)
		{
			return NpcJobInfoReplaceBuildComponent;
		}
		if (type == TYPE.LOOT)
		{
			return NpcJobInfoLoot;
		}
		if (type == TYPE.ENTERTAINMENT)
		{
			return NpcJobInfoEntertainment;
		}
		if (type == TYPE.MAKE_RADIOCALL)
		{
			return NpcJobInfoMakeRadioCall;
		}
		if (type == TYPE.BUTCHER_STATIC)
		{
			return NpcJobInfoButcherStatic;
		}
		if (type == TYPE.SPACE_PROGRAM_BUILD)
		{
			return NpcJobInfoSpaceProgramBuild;
		}
		if (type == TYPE.EQUIP)
		{
			return NpcJobInfoEquip;
		}
		if (type == TYPE.SPACE_PROGRAM_ENTER)
		{
			return NpcJobInfoSpaceProgramEnter;
		}
		if (type == TYPE.CHANGE_CLOTHES_PRISON)
		{
			return NpcJobInfoChangeClothesPrison;
		}
		if (type == TYPE.LURE_ANIMAL)
		{
			return NpcJobInfoLureAnimal;
		}
		if (type == TYPE.OPEN_CLOSE_CAGE)
		{
			return NpcJobInfoOpenCloseCage;
		}
		if (type == TYPE.CLEAN_GROUND)
		{
			if (creatue is Npc)
			{
				// For an Npc, JobID 1 selects cleaning at a build component and any other value
				// plain ground cleaning; an Animal gets the build-component variant whatever JobID
				// is.
				if (jobID == 1)
				{
					return NpcJobInfoCleanGroundBuildComponent;
				}
				return NpcJobInfoCleanGround;
			}
			if (creatue is Animal)
			{
				return NpcJobInfoAnimalCleanGroundBuildComponent;
			}
		}
		if (type == TYPE.FIRE_EXTINGUISH)
		{
			return NpcJobInfoFireExtinguish;
		}
		if (type == TYPE.CLEAN_BUILDCOMPONENT)
		{
			return NpcJobInfoCleanBuildComponent;
		}
		return NpcJobInfoCraft;
	}
}
