/*
 * Builds and re-checks NPC jobs that act on a build component: repair, loot, bury at a grave,
 * craft and resource burn. Each job kind has a Create routine that starts a JobSelectInfo, tests
 * the component in a fixed order and returns a null result, an invalid result whose message is the
 * localized command text plus a reason suffix, or a valid result with an NTS attached. Before it
 * returns valid, each Create routine finds a target terrain block and end rotation, confirms a
 * path to it and passes them to CreateNTS with the job type, check type and job ID. Each
 * CheckNTSValid routine later resolves the stored IDs, repeats the relevant checks, sets an
 * INVALID code on failure and otherwise rebuilds the NTS in place from its stored path target and
 * end rotation.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class NpcJobBuildComponentAction : CreatureJob {

	//-------------------------------------------------------------------------
	private static bool	CheckNTSValidRepair( ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID ){
		// Both objects are resolved from IDs stored in the NTS, and the JVF checks below run
		// before any of their members are read.
		Creature				creature    = NTIdentityManager.GetObjectAs<Creature> ( nts.NTS_NpcJobNpcInit.NTIdentityID );
		BuildComponent		    buildComponent  = NTIdentityManager.GetObjectAs<BuildComponent> ( nts.NTIdentityIDBuildComponent );
		// The check type is stored in the NTS as a number and cast back here; it was chosen when
		// the job was created.
		NpcJobBuildComponentAction.CHECK_TYPE	checkType = (NpcJobBuildComponentAction.CHECK_TYPE) nts.CheckType;

        // NORMAL runs the full general creature check, and any other check type, such as COMBAT
        // from CreateJobSelectInfoRepairAI, runs the IgnoreCombat variant instead.
        if ( checkType == NpcJobBuildComponentAction.CHECK_TYPE.NORMAL ){
    		if ( !JVF.CheckCreatureGeneralValid( creature, ownerID, nts.GetType(), ref invalid ) ) return false;
        }
        else{ // under attack or fight
    		if ( !JVF.CheckCreatureGeneralValidIgnoreCombat( creature, ownerID, nts.GetType(), ref invalid ) ) return false;    
        }
		// The component check must pass before BCR is touched by the repair tests that follow.
		if ( !JVF.CheckBuildComponentValid( creature, buildComponent, ref invalid, true  ) ) return false;

		// Each repair condition below fails with its own INVALID code, so the caller can tell why
		// the job ended.
		if ( !buildComponent.BCR.IsToRepair() ){
			invalid = JVF.INVALID.NOT_TO_REPAIR;
			return false;
		}
		if ( buildComponent.BCR.IsRepairBlocked() ){
			invalid = JVF.INVALID.NOT_REPAIRABLE;
			return false;
		}

		if ( buildComponent.GetBlockedByFireBlock() != null ){
			invalid = JVF.INVALID.IS_BLOCKED_BY_FIREBLOCK;
			return false;
		}
		// While the repair-invalid timer is still running, the repair is refused with
		// REPAIR_INVALID_TIMER.
		if ( !buildComponent.BCR.NTTimerExpireRepairInvalid.IsFinished() ){
			invalid = JVF.INVALID.REPAIR_INVALID_TIMER;
			return false;
		}

		// An existing terrain job on this same component blocks the repair job.
		TerrainJobBase terrainJobBase = TerrainJobManager.CheckIfTerrainJobBuildComponentAlreadyExists( buildComponent );
		if ( terrainJobBase != null ){
			invalid = JVF.INVALID.TERRAINJOB;
			return false;
		}

		// A failing IsRepairValid is reported as REPAIR_INVALID_RESOURCES.
		bool isRepairValid = buildComponent.BCR.IsRepairValid();
		if ( !isRepairValid ){
			invalid = JVF.INVALID.REPAIR_INVALID_RESOURCES;
			return false;
		}
			
		// The stored path navigator init is checked against the creature's current move controller
		// TPNL; a failure there also sets invalid.
		if ( !JVF.CheckNTSPathNavigatorInitValid( nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit,
		Creature.TryGetMoveControllerOfCreature(creature).TPNL, ref invalid ) ) return false;

		// Rebuilds the struct through the ref parameter, keeping its type, check type, job ID,
		// stored target block and end rotation, so the caller holds a fresh NTS after a true
		// result.
		nts	= CreateNTS( creature, buildComponent, (NpcJobBuildComponentAction.TYPE) nts.Type, checkType, nts.JobID,
			NTS_PathNavigatorInit.ConvertToTerrainBlockTarget( nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit ),
			nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation,
			false);

		return true;
	}

	/// <summary>
	/// Server search always uses NORMAL, and any invalid result is swapped for
	/// JobSelectInfo.Null(), so its message is dropped here.
	/// </summary>
	public static JobSelectInfo	SearchNpcJobRepairServer( Npc npc, BuildComponent buildComponent ){
		JobSelectInfo	jobSelectInfo = CreateJobSelectInfoRepair(npc, buildComponent, CHECK_TYPE.NORMAL);
		if ( !jobSelectInfo.IsInvalid() ) return jobSelectInfo;

		return JobSelectInfo.Null();
	}

	public static JobSelectInfo CreateJobSelectInfoRepairAI( Creature creature, BuildComponent buildComponent ){
		// Uses COMBAT while the creature's combat controller is in combat state and NORMAL
		// otherwise; the choice is stored in the NTS and later picks the general check in
		// CheckNTSValidRepair.
		return CreateJobSelectInfoRepair(creature, buildComponent, Creature.TryGetCombatControllerOfCreature(creature).IsInCombatState ? NpcJobBuildComponentAction.CHECK_TYPE.COMBAT : NpcJobBuildComponentAction.CHECK_TYPE.NORMAL );
	}

	/// <summary>
	/// A missing component or one not marked for repair gives a null result before any text is
	/// built; every later failure gives an invalid result carrying the command text plus a reason.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoRepair( Creature creature, BuildComponent buildComponent, NpcJobBuildComponentAction.CHECK_TYPE checkType = NpcJobBuildComponentAction.CHECK_TYPE.NORMAL ) {
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoRepair);
		if( buildComponent == null ){
			return jobSelectInfo.RetNull();
		}
		if ( !buildComponent.BCR.IsToRepair() ){
			return jobSelectInfo.RetNull();
		}
		
		// The command text is the localized repair entry with the component item's title filled
		// in, and reason suffixes are appended to it below.
		string	cmdText = LanguageManager.ReplaceValues( LanguageManager.GetEntry("colonist_job_repair_construction_command"), new string[] {
			buildComponent.ItemBuildComponent.PSIItem.Title} );
		// CheckOwner writes its INVALID code into the shared JVF.DEAD_INVALID, which is not read
		// here; the result carries UNKNOWN instead.
		if ( !JVF.CheckOwner( creature, buildComponent, ref JVF.DEAD_INVALID ) ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN );
		}
		// Same terrain-job test as in CheckNTSValidRepair, shown to the player as MSG_BLOCKED.
		TerrainJobBase terrainJobBase = TerrainJobManager.CheckIfTerrainJobBuildComponentAlreadyExists( buildComponent );
		if ( terrainJobBase != null ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_BLOCKED, JVF.INVALID.UNKNOWN );
		}

		if ( buildComponent.GetBlockedByFireBlock() != null ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_BLOCKED, JVF.INVALID.IS_BLOCKED_BY_FIREBLOCK  );
		}
		if ( buildComponent.BCR.IsRepairBlocked() ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_NOT_REPAIRABLE, JVF.INVALID.UNKNOWN );
		}
		if ( buildComponent.IsLocked() ){
			// The message names the object that holds the lock.
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_USED( buildComponent.GetLockedObject() ), JVF.INVALID.UNKNOWN );
		}
		if ( !buildComponent.BCR.NTTimerExpireRepairInvalid.IsFinished() ){
			// The message includes the time left on the repair-invalid timer.
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_TIMER( buildComponent.BCR.NTTimerExpireRepairInvalid.GetTimeLeftFloat() ), JVF.INVALID.UNKNOWN );
		}
		bool	isRepairValid = buildComponent.BCR.IsRepairValid();
		if ( !isRepairValid ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_NOT_PREPARED, JVF.INVALID.UNKNOWN );
		}
		
		// Starts at -1 and is written through ref by the spot lookup; the value ends up in the NTS
		// as the end rotation.
		float					offsetEndRotationInRadians = -1.0f;
		// Tries the action-build spot for the move controller first and falls back to the general
		// build spot for the creature if that returns null; both write the same rotation variable.
		TerrainBlock			terrainBlockButcherSpot = buildComponent.GetValidTerrainBlockForNpcJobActionBuild(Creature.TryGetMoveControllerOfCreature(creature), ref offsetEndRotationInRadians);
		if ( terrainBlockButcherSpot == null ){
			terrainBlockButcherSpot = buildComponent.GetValidTerrainBlockForNpcBuild( creature, ref offsetEndRotationInRadians );
        }

		// Only tests that a path exists; the path itself is not kept, and the job start rebuilds
		// navigation from the target block.
		bool					findPath = TerrainPathManager.IsTerrainPathValidOnly( Creature.TryGetMoveControllerOfCreature(creature), terrainBlockButcherSpot);
		if ( !findPath ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN );
		}

        // Repair jobs always store job ID 0 with TYPE.REPAIR and the chosen check type.
        jobSelectInfo.NTS = CreateNTS(creature, buildComponent, TYPE.REPAIR, checkType, 0, terrainBlockButcherSpot, offsetEndRotationInRadians, false);
        return jobSelectInfo.RetValidWithMsg( cmdText );
	}

	//-------------------------------------------------------------------------
	private static bool	CheckNTSValidLoot( ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID ){
		// Loot resolves the worker as an Npc, and its move controller is read directly from
		// NpcMoveController below.
		Npc						npc    		= NTIdentityManager.GetObjectAs<Npc> ( nts.NTS_NpcJobNpcInit.NTIdentityID );
		BuildComponent		    buildComponent  = NTIdentityManager.GetObjectAs<BuildComponent> ( nts.NTIdentityIDBuildComponent );
		NpcJobBuildComponentAction.CHECK_TYPE	checkType = (NpcJobBuildComponentAction.CHECK_TYPE) nts.CheckType;

        if ( checkType == NpcJobBuildComponentAction.CHECK_TYPE.NORMAL ){
    		if ( !JVF.CheckCreatureGeneralValid( npc, ownerID, nts.GetType(), ref invalid ) ) return false;
        }
        else{ // under attack or fight
    		if ( !JVF.CheckCreatureGeneralValidIgnoreCombat( npc, ownerID, nts.GetType(), ref invalid ) ) return false;    
        }
		if ( !JVF.CheckBuildComponentValid( npc, buildComponent, ref invalid ) ) return false;
		// The BCM check is needed because loot works on the component's BCM produce slots.
		if ( !JVF.CheckBuildComponentBCMValid( buildComponent, ref invalid ) ) return false;

		if ( !JVF.CheckNTSPathNavigatorInitValid( nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit,
		 npc.NpcMoveController.TPNL, ref invalid ) ) return false;

		// For loot the stored job ID holds the slot index passed in by CreateJobSelectInfoLoot,
		// and it is carried over unchanged.
		nts	= CreateNTS( npc, buildComponent, (NpcJobBuildComponentAction.TYPE) nts.Type, (NpcJobBuildComponentAction.CHECK_TYPE) nts.CheckType, nts.JobID,
			NTS_PathNavigatorInit.ConvertToTerrainBlockTarget( nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit ),
			nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation,
			false);

		return true;
	}

	/// <summary>
	/// Fills and returns the shared static jobSelectInfosSearch list, cleared at the start of each
	/// call, so a result only lasts until the next call and must be copied to keep it.
	/// </summary>
	public static List<JobSelectInfo>	CreateJobSelectInfosLootServer( Npc npc, BuildComponent buildComponent ){
		jobSelectInfosSearch.Clear();

		// loop trough all BCM slots and check if something is in the storage to get
		for ( int i=0; i < buildComponent.BCM.BCMProduceControllers.Count; i++ ){
			// One candidate per produce slot index from 0 to Count-1; results flagged IsNull are
			// left out and all others, invalid ones included, are added.
			JobSelectInfo jobSelectInfo = CreateJobSelectInfoLoot( npc, buildComponent, i, 
				npc.CreatureCombatController.IsInCombatState ? CHECK_TYPE.COMBAT : CHECK_TYPE.NORMAL );
			if ( !jobSelectInfo.IsNull ){
				jobSelectInfosSearch.Add( jobSelectInfo );
			}
		}
		return jobSelectInfosSearch;
	}

	/// <summary>
	/// slotIndex must be inside BCMProduceControllers; the loop in CreateJobSelectInfosLootServer
	/// keeps it in range.
	/// </summary>
	private static JobSelectInfo	CreateJobSelectInfoLoot( Npc npc, BuildComponent buildComponent, int slotIndex, NpcJobBuildComponentAction.CHECK_TYPE checkType ){
		JobSelectInfo	jobSelectInfo = new JobSelectInfo(NpcJobInfoLoot);
		string			cmdText = LanguageManager.ReplaceValues( LanguageManager.GetEntry("colonist_job_loot_command"), new string[] {
			buildComponent.BCM.BCMProduceControllers[slotIndex].GetName()} );
		// An empty slot gives an invalid result with MSG_EMPTY, named after that slot's
		// controller.
		if ( buildComponent.BCM.BCMProduceControllers[slotIndex].IsEmpty() ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_EMPTY, JVF.INVALID.UNKNOWN );
		}
		if ( buildComponent.IsLocked() ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_USED( buildComponent.GetLockedObject() ), JVF.INVALID.UNKNOWN );
		}

		float					offsetEndRotationInRadians = -1.0f;
		// Loot uses only the action-do spot, with no fallback lookup as in repair.
		TerrainBlock			terrainBlockButcherSpot = buildComponent.GetValidTerrainBlockForNpcJobActionDo((MoveController)npc.NpcMoveController, ref offsetEndRotationInRadians);
		bool					findPath = TerrainPathManager.IsTerrainPathValidOnly( (MoveController)npc.NpcMoveController, terrainBlockButcherSpot);
		if ( !findPath ){
			// The no-path message is built from the component item's name, not from the loot
			// command text.
			return jobSelectInfo.RetInvalidWithMsg( Item.GetNameOfItem( buildComponent.ItemBuildComponent )+JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN );
		}

		// The slot index goes into the job ID position, so CheckNTSValidLoot and the job itself
		// can find the slot again.
		jobSelectInfo.NTS		= CreateNTS(npc, buildComponent, NpcJobBuildComponentAction.TYPE.LOOT, checkType, slotIndex,
			terrainBlockButcherSpot, offsetEndRotationInRadians, false);
		return jobSelectInfo.RetValidWithMsg( cmdText );
	}
	
	//-------------------------------------------------------------------------
	private static bool CheckNTSValidGrave( ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID ) {
		// The component is resolved directly as a BuildComponentGrave.
		Npc						npc    		= NTIdentityManager.GetObjectAs<Npc> ( nts.NTS_NpcJobNpcInit.NTIdentityID );
		BuildComponentGrave		buildComponentGrave  = NTIdentityManager.GetObjectAs<BuildComponentGrave> ( nts.NTIdentityIDBuildComponent );

		// Grave always runs the full general creature check, whatever check type is stored;
		// CreateJobSelectInfoGrave always stores NORMAL.
		if ( !JVF.CheckCreatureGeneralValid( npc, ownerID, nts.GetType(), ref invalid ) ) return false;
		if ( !JVF.CheckBuildComponentValid( npc, buildComponentGrave, ref invalid, true ) ) return false;
		if ( !JVF.CheckBuildComponentBCMBurnControllerValid( buildComponentGrave, ref invalid ) ) return false;

		// A grave that can no longer be used for burial fails with BURY_INVALID.
		if ( !buildComponentGrave.IsBuryValid() ){
			invalid			= JVF.INVALID.BURY_INVALID;
			return false;
		}

		if ( !JVF.CheckNTSPathNavigatorInitValid( nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit,
		 npc.NpcMoveController.TPNL, ref invalid ) ) return false;

		nts	= CreateNTS( npc, buildComponentGrave, (NpcJobBuildComponentAction.TYPE) nts.Type, (NpcJobBuildComponentAction.CHECK_TYPE) nts.CheckType, nts.JobID,
			NTS_PathNavigatorInit.ConvertToTerrainBlockTarget( nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit ),
			nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation,
			false);

		return true;
	}

	/// <summary>
	/// Uses NpcJobInfoCraft as its job info; a component that is not a grave, or one where burial
	/// is not valid, gives a null result.
	/// </summary>
	public static JobSelectInfo	CreateJobSelectInfoGrave( Npc npc, BuildComponent buildComponent ){
		JobSelectInfo			jobSelectInfo = new JobSelectInfo(NpcJobInfoCraft);
		if ( buildComponent as BuildComponentGrave == null ){
			return jobSelectInfo.RetNull();
		}

		BuildComponentGrave	buildComponentGrave = buildComponent as BuildComponentGrave;
		if ( !buildComponentGrave.IsBuryValid() ){
			return jobSelectInfo.RetNull();
		}

		// The command text names the item unit in the grave's first item slot, so BCI.BCItemSlots
		// must hold at least one slot here.
		string					cmdText = LanguageManager.ReplaceValues( LanguageManager.GetEntry("colonist_job_bury_command"),
			new string[] {
				ItemUnitResource.GetNameOfItemUnit( buildComponentGrave.BCI.BCItemSlots[0].ItemUnit ) } );

		if ( !JVF.CheckOwner( npc, buildComponent, ref JVF.DEAD_INVALID ) ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN );
		}
		if ( buildComponentGrave.IsLocked() ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_USED( buildComponentGrave.GetLockedObject() ), JVF.INVALID.UNKNOWN );
		}
		// Burning and already burned are told apart: burned carries TOO_DIRTY as its INVALID code,
		// while burning uses UNKNOWN.
		if ( buildComponent.BCM.BCMBurnController.IsBurning() ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_IS_BURNING, JVF.INVALID.UNKNOWN );
		}
		if ( buildComponent.BCM.BCMBurnController.IsBurned() ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_TOO_DIRTY, JVF.INVALID.TOO_DIRTY );
		}

		float					offsetEndRotationInRadians = -1.0f;
		TerrainBlock			terrainBlockButcherSpot = buildComponentGrave.GetValidTerrainBlockForNpcJobActionDo((MoveController)npc.NpcMoveController, ref offsetEndRotationInRadians);
		bool					findPath = TerrainPathManager.IsTerrainPathValidOnly( (MoveController)npc.NpcMoveController, terrainBlockButcherSpot);
		if ( !findPath ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN );
		}
		
		// Grave jobs store TYPE.GRAVE, check type NORMAL and job ID 0.
		jobSelectInfo.NTS		= CreateNTS(npc, buildComponent, NpcJobBuildComponentAction.TYPE.GRAVE, NpcJobBuildComponentAction.CHECK_TYPE.NORMAL, 0, terrainBlockButcherSpot, offsetEndRotationInRadians, false);
		return jobSelectInfo.RetValidWithMsg( cmdText );
	}

	//-------------------------------------------------------------------------
	private static bool CheckNTSValidCraft( ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID ) {
		Npc						npc    		= NTIdentityManager.GetObjectAs<Npc> ( nts.NTS_NpcJobNpcInit.NTIdentityID );
		BuildComponentCraft		buildComponentCraft  = NTIdentityManager.GetObjectAs<BuildComponentCraft> ( nts.NTIdentityIDBuildComponent );

		if ( !JVF.CheckCreatureGeneralValid( npc, ownerID, nts.GetType(), ref invalid ) ) return false;
		if ( !JVF.CheckBuildComponentValid( npc, buildComponentCraft, ref invalid, true ) ) return false;
		if ( !JVF.CheckBuildComponentBCMValid( buildComponentCraft, ref invalid ) ) return false;
		if ( !JVF.CheckBuildComponentBCMBurnControllerValid( buildComponentCraft, ref invalid ) ) return false;
		// Beyond the shared component checks, the craft table must pass CheckCraftMove.
		if ( !JVF.CheckCraftMove( buildComponentCraft, ref invalid ) ) return false;

		if ( !buildComponentCraft.IsCraftJobSelected() ){
			invalid			= JVF.INVALID.TABLE_NOJOB;
			return false;
		}
		// The stored job ID came from CurrentCraftJob.ID when the job was made, so changing the
		// table's selected job makes this check fail with TABLE_WRONGJOB.
		if ( !buildComponentCraft.JVFCheckCraftJobID( nts.JobID ) ){
			invalid			= JVF.INVALID.TABLE_WRONGJOB;
			return false;
		}
		if ( !buildComponentCraft.NPCIsCraftValid() )
            return false;

		if ( !JVF.CheckNTSPathNavigatorInitValid( nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit,
		 npc.NpcMoveController.TPNL, ref invalid ) ) return false;

		nts	= CreateNTS( npc, buildComponentCraft, (NpcJobBuildComponentAction.TYPE) nts.Type, (NpcJobBuildComponentAction.CHECK_TYPE) nts.CheckType, nts.JobID,
			NTS_PathNavigatorInit.ConvertToTerrainBlockTarget( nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit ),
			nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation,
			false);

		return true;
	}

	/// <summary>
	/// Forwards to CreateJobSelectInfoCraft; the first Null assignment is always overwritten.
	/// </summary>
	public static JobSelectInfo	CreateJobSelectInfoCraftServer( Npc npc, BuildComponent buildComponent ){
		JobSelectInfo	jobSelectInfo = JobSelectInfo.Null();

		jobSelectInfo = CreateJobSelectInfoCraft( npc, buildComponent );
		return jobSelectInfo;
	}

	/// <summary>
	/// A component that is not a craft table, or one with no craft job selected, gives a null
	/// result; otherwise the job info and text are picked before the checks run.
	/// </summary>
	private static JobSelectInfo	CreateJobSelectInfoCraft( Npc npc, BuildComponent buildComponent ){
		JobSelectInfo	jobSelectInfo = new JobSelectInfo(NpcJobInfoCraft);
		if ( buildComponent as BuildComponentCraft == null ){
			return jobSelectInfo.RetNull();
		}

		BuildComponentCraft	buildComponentCraft = buildComponent as BuildComponentCraft;

		if ( !buildComponentCraft.IsCraftJobSelected() ){
			return jobSelectInfo.RetNull();
		}
		string cmdText;
		BuildComponentCraft.CRAFT_TYPE craftType = buildComponentCraft.GetCraftType();
		// CRAFT and DISMANTLE map to the craft job info; any type not listed keeps the info made
		// above.
		if ( craftType == BuildComponentCraft.CRAFT_TYPE.CRAFT ||
			craftType == BuildComponentCraft.CRAFT_TYPE.DISMANTLE ){
			jobSelectInfo = new JobSelectInfo(NpcJobInfoCraft);
        }

		// UPGRADE also uses the craft job info.
		if ( craftType == BuildComponentCraft.CRAFT_TYPE.UPGRADE ){
			jobSelectInfo = new JobSelectInfo(NpcJobInfoCraft);
		}
		
		// BUTCHER, COOK and ANIMALFEED craft types each get their own job info.
		if ( craftType == BuildComponentCraft.CRAFT_TYPE.BUTCHER ){
			jobSelectInfo = new JobSelectInfo(NpcJobInfoButcher);
		}
		if ( craftType == BuildComponentCraft.CRAFT_TYPE.COOK ){
			jobSelectInfo = new JobSelectInfo(NpcJobInfoCook);
		}
		if ( craftType == BuildComponentCraft.CRAFT_TYPE.ANIMALFEED ){
			jobSelectInfo = new JobSelectInfo(NpcJobInfoCraftAnimalFeed);
		}
                		
		// The text is picked by component type KITCHEN or BUTCHER first, then by the current job's
		// craft type CRAFT or UPGRADE, then by component type ANIMALFEED, and otherwise the
		// dismantle entry is used.
		cmdText=null;
		if ( buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.KITCHEN ){
			cmdText = LanguageManager.ReplaceValues( LanguageManager.GetEntry("colonist_job_cook_item_on_construction"), new string[] {
				buildComponentCraft.GetCraftItemName() } );
		}
		else if ( buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.BUTCHER ){
			cmdText = LanguageManager.ReplaceValues( LanguageManager.GetEntry("colonist_job_butcher_item_on_construction"), new string[] {
				buildComponentCraft.GetCraftItemName() } );
		}
		else if ( buildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.CRAFT ){
			cmdText = LanguageManager.ReplaceValues( LanguageManager.GetEntry("colonist_job_craft_item_on_construction"), new string[] {
				buildComponentCraft.GetCraftItemName() } );
		}
		else if ( buildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.UPGRADE ){
			// For UPGRADE this entry only serves as the prefix of failure messages; after a path
			// is found it is replaced by the full upgrade text.
			cmdText = LanguageManager.ReplaceValues( LanguageManager.GetEntry("colonist_job_upgrade_item_on_construction_invalid"), new string[] {
				buildComponentCraft.GetCraftItemName() } );
		}else if ( buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.ANIMALFEED ){
			cmdText = LanguageManager.ReplaceValues( LanguageManager.GetEntry("colonist_job_craftanimalfeed_item_on_construction_invalid"), new string[] {
				buildComponentCraft.GetCraftItemName() } );
		}else{
			cmdText = LanguageManager.ReplaceValues( LanguageManager.GetEntry("colonist_job_dismantle_item_on_construction"), new string[] {
				buildComponentCraft.GetCraftItemName() } );
		}

		// Checks run in a fixed order and the first one that fails decides the message; owner,
		// forbid and craft-move checks come before item, lock, power, burn and fuel.
		if ( !JVF.CheckOwner( npc, buildComponent, ref JVF.DEAD_INVALID ) ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN );
		}
		if ( buildComponentCraft.BCM.IsForbid() ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_FORBIDDEN, JVF.INVALID.UNKNOWN );
		}
		// The INVALID code from CheckCraftMove goes to JVF.DEAD_INVALID and is replaced by UNKNOWN
		// in the result.
		if ( !JVF.CheckCraftMove( buildComponentCraft, ref JVF.DEAD_INVALID ) ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_IS_BLOCKED_BY_MOVE, JVF.INVALID.UNKNOWN );
		}

		if ( !buildComponentCraft.NPCIsCraftValid() ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_CRAFT_ITEMS_REQ, JVF.INVALID.UNKNOWN );
		}

		if ( buildComponentCraft.IsLocked() ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_USED( buildComponentCraft.GetLockedObject() ), JVF.INVALID.UNKNOWN );
		}
		// Being over-powered is tested before plain power validity, so an over-powered table shows
		// MSG_OVERPOWERED rather than MSG_NO_POWER.
		if ( buildComponent.BCM.IsOverPowered() ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_OVERPOWERED, JVF.INVALID.UNKNOWN );
		}
		if ( !buildComponent.BCM.IsPowerValid() ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_NO_POWER, JVF.INVALID.UNKNOWN );
		}
		if ( buildComponent.BCM.BCMBurnController.IsBurning() ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_IS_BURNING, JVF.INVALID.UNKNOWN );
		}
		if ( buildComponent.BCM.BCMBurnController.IsBurned() ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_TOO_DIRTY, JVF.INVALID.TOO_DIRTY );
		}

		// Missing fuel is the only craft failure here, besides TOO_DIRTY, that carries a specific
		// INVALID code, NO_FUEL.
		if ( !buildComponent.BCM.IsFuelValid() ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_NO_FUEL, JVF.INVALID.NO_FUEL );
		}

		// The production limit is checked for the current craft job against the table's owner ID.
		if( !NpcJobTransportItemToBuildComponent.IsCraftJobItemLimitValid(buildComponentCraft.CraftInfo.CurrentCraftJob, buildComponentCraft.NTIdentity.OwnerID) ){
			return jobSelectInfo.RetInvalidWithMsg( cmdText+JobSelectInfo.MSG_PRODUCTIONLIMIT_REACHED, JVF.INVALID.UNKNOWN );
		}
		
		float					offsetEndRotationInRadians = -1.0f;
		TerrainBlock			terrainBlockButcherSpot = buildComponentCraft.GetValidTerrainBlockForNpcJobActionDo((MoveController)npc.NpcMoveController, ref offsetEndRotationInRadians);
		bool					findPath = TerrainPathManager.IsTerrainPathValidOnly( (MoveController)npc.NpcMoveController, terrainBlockButcherSpot );
		if ( !findPath ){
			// The no-path message uses the table item's name rather than the command text.
			return jobSelectInfo.RetInvalidWithMsg( Item.GetNameOfItem( buildComponentCraft.ItemBuildComponent )+JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN );
		}

		
		// On success an UPGRADE job's text gets the item name plus the colored quality level of
		// CurrentQualitySearch.
		if ( buildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.UPGRADE ){
			cmdText = LanguageManager.ReplaceValues( LanguageManager.GetEntry("colonist_job_upgrade_item_on_construction"), new string[] {
				buildComponentCraft.GetCraftItemName(),
				ItemQualityManager.CreateQualityLevelStringColored( buildComponentCraft.CraftInfo.CurrentCraftJob.CurrentQualitySearch ) });
		}

		// The current craft job's ID is stored as the job ID, which CheckNTSValidCraft later
		// passes to JVFCheckCraftJobID.
		jobSelectInfo.NTS		= CreateNTS(npc, buildComponent, NpcJobBuildComponentAction.TYPE.CRAFT, NpcJobBuildComponentAction.CHECK_TYPE.NORMAL,
			buildComponentCraft.CraftInfo.CurrentCraftJob.ID,
			terrainBlockButcherSpot, offsetEndRotationInRadians, false);

        return jobSelectInfo.RetValidWithMsg( cmdText );
	}

    //-------------------------------------------------------------------------
    private static bool CheckNTSValidRecourceBurn(ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID){
        // The component is resolved directly as a BuildComponentResourceBurner.
        Npc npc                                            = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentResourceBurner buildComponentBurner  = NTIdentityManager.GetObjectAs<BuildComponentResourceBurner>(nts.NTIdentityIDBuildComponent);

        if( !JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid) )
            return false;
        if( !JVF.CheckBuildComponentValid(npc, buildComponentBurner, ref invalid, true) )
            return false;
        if( !JVF.CheckBuildComponentBCMValid(buildComponentBurner, ref invalid) )
            return false;
        if( !JVF.CheckBuildComponentBCMBurnControllerValid(buildComponentBurner, ref invalid) )
            return false;

        // Mirrors the craft check: no selected burn job gives TABLE_NOJOB, and a stored ID that
        // fails JVFCheckRecourceJobID gives TABLE_WRONGJOB.
        if( !buildComponentBurner.IsRecourceBurnJobSelected() ){
            invalid = JVF.INVALID.TABLE_NOJOB;
            return false;
        }
        if( !buildComponentBurner.JVFCheckRecourceJobID(nts.JobID) ){
            invalid = JVF.INVALID.TABLE_WRONGJOB;
            return false;
        }

        if( !buildComponentBurner.NPCIsCraftValid() )
            return false;

        if( !JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid) )
            return false;

        // Rebuilds the NTS in place from its stored type, check type, job ID, target block and end
        // rotation.
        nts = CreateNTS(npc, buildComponentBurner, (NpcJobBuildComponentAction.TYPE)nts.Type, (NpcJobBuildComponentAction.CHECK_TYPE)nts.CheckType, nts.JobID, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation, false);

        return true;
    }

    /// <summary>
    /// Forwards to CreateJobSelectInfoRecourceBurn; the first Null assignment is always
    /// overwritten.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoRecourceBurnServer(Npc npc, BuildComponent buildComponent){
        JobSelectInfo jobSelectInfo = JobSelectInfo.Null();

        jobSelectInfo = CreateJobSelectInfoRecourceBurn(npc, buildComponent);
        return jobSelectInfo;
    }

    /// <summary>
    /// A component that is not a resource burner, or one with no burn job selected, gives a null
    /// result; later failures give invalid results with the burn command text.
    /// </summary>
    private static JobSelectInfo	CreateJobSelectInfoRecourceBurn(Npc npc, BuildComponent buildComponent){
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoRecourceBurn);
        if( (buildComponent as BuildComponentResourceBurner) == null ){
            return jobSelectInfo.RetNull();
        }

        BuildComponentResourceBurner buildComponentBurner = buildComponent as BuildComponentResourceBurner;

        if( !buildComponentBurner.IsRecourceBurnJobSelected() ){
            return jobSelectInfo.RetNull();
        }

        // The command text names the item of the selected burn job.
        string cmdText = LanguageManager.ReplaceValues( LanguageManager.GetEntry("colonist_job_destroyresource_on_construction"), new string[]{
        buildComponentBurner.GetRecourceBurnItemName()} );

        if( !buildComponentBurner.IsRecourceBurnJobSelected() ){
            return jobSelectInfo.RetNull();
        }
        if( !JVF.CheckOwner(npc, buildComponent, ref JVF.DEAD_INVALID) ){
            return jobSelectInfo.RetInvalidWithMsg(cmdText + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
        }
        if( buildComponentBurner.BCM.IsForbid() ){
            return jobSelectInfo.RetInvalidWithMsg(cmdText + JobSelectInfo.MSG_FORBIDDEN, JVF.INVALID.UNKNOWN);
        }

        // When the required items are missing, the text is rebuilt with the resource type name of
        // the current burn job's item before MSG_CRAFT_ITEMS_REQ is appended.
        if( !buildComponentBurner.NPCIsCraftValid() ){
            cmdText = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_destroyresource_on_construction"), new string[]{
        ItemFunctions.GetItemResourceTypeName(buildComponentBurner.ResourceBurnInfo.CurrentRecourceBurnJob.RecourceBurnItem.ItemResourceType)});

            return jobSelectInfo.RetInvalidWithMsg(cmdText + JobSelectInfo.MSG_CRAFT_ITEMS_REQ, JVF.INVALID.UNKNOWN);
        }

        if( buildComponentBurner.IsLocked() ){
            return jobSelectInfo.RetInvalidWithMsg(cmdText + JobSelectInfo.MSG_USED(buildComponentBurner.GetLockedObject()), JVF.INVALID.UNKNOWN);
        }
        // As with crafting, over-powered is tested before plain power validity, and burned and
        // fuel failures carry TOO_DIRTY and NO_FUEL.
        if( buildComponentBurner.BCM.IsOverPowered() ){
            return jobSelectInfo.RetInvalidWithMsg(cmdText + JobSelectInfo.MSG_OVERPOWERED, JVF.INVALID.UNKNOWN);
        }
        if( !buildComponentBurner.BCM.IsPowerValid() ){
            return jobSelectInfo.RetInvalidWithMsg(cmdText + JobSelectInfo.MSG_NO_POWER, JVF.INVALID.UNKNOWN);
        }
        if( buildComponentBurner.BCM.BCMBurnController.IsBurning() ){
            return jobSelectInfo.RetInvalidWithMsg(cmdText + JobSelectInfo.MSG_IS_BURNING, JVF.INVALID.UNKNOWN);
        }
        if( buildComponentBurner.BCM.BCMBurnController.IsBurned() ){
            return jobSelectInfo.RetInvalidWithMsg(cmdText + JobSelectInfo.MSG_TOO_DIRTY, JVF.INVALID.TOO_DIRTY);
        }

        if( !buildComponentBurner.BCM.IsFuelValid() ){
            return jobSelectInfo.RetInvalidWithMsg(cmdText + JobSelectInfo.MSG_NO_FUEL, JVF.INVALID.NO_FUEL);
        }

        float offsetEndRotationInRadians = -1.0f;
        TerrainBlock terrainBlockButcherSpot = buildComponentBurner.GetValidTerrainBlockForNpcJobActionDo((MoveController)npc.NpcMoveController, ref offsetEndRotationInRadians);
        bool findPath = TerrainPathManager.IsTerrainPathValidOnly((MoveController)npc.NpcMoveController, terrainBlockButcherSpot);
        if( !findPath ){
            // The no-path message uses the burner item's name rather than the command text.
            return jobSelectInfo.RetInvalidWithMsg(Item.GetNameOfItem(buildComponentBurner.ItemBuildComponent) + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
        }

        // The current burn job's ID is stored as the job ID, which CheckNTSValidRecourceBurn later
        // passes to JVFCheckRecourceJobID.
        jobSelectInfo.NTS = CreateNTS(npc, buildComponent, NpcJobBuildComponentAction.TYPE.RESOURCE_BURN, NpcJobBuildComponentAction.CHECK_TYPE.NORMAL,
            buildComponentBurner.ResourceBurnInfo.CurrentRecourceBurnJob.ID,
            terrainBlockButcherSpot, offsetEndRotationInRadians, false);

        return jobSelectInfo.RetValidWithMsg(cmdText);
    }
}
