/*
 * Handles the server side and the per-frame client side of an NPC job performed at a build
 * component, tree, rock or block group, fire block or static animal. CheckValidServer and
 * CheckLeaveJobEntertainmentServer decide whether a running job should stop, and usually end it
 * through NpcJobManager.FinishJobServer with a reason code. The finish helpers hand results to the
 * managers and spawn item units at a terrain block, reusing the shared itemUnitsToSpawn list,
 * which the butcher and mine helpers clear before filling. UpdateJobClient drives effects and
 * progress panels, moving ProgressState from START to ACTION once the shared build-component
 * update reports IS_READY.
 */
using UnityEngine;

public partial class NpcJobBuildComponentAction : CreatureJob
{
	/// <summary>
	/// Checks run in order and the first failing one returns false, in most cases after finishing
	/// the job with a type-specific reason; true means the job may continue.
	/// </summary>
	private bool CheckValidServer()
	{
		// These types share the destroyed and burning tests, and destroyed is tested first, so a
		// component that is both reports the destroyed reason.
		if (Type == TYPE.CRAFT || Type == TYPE.RESOURCE_BURN || Type == TYPE.CHANGE_CLOTHES || Type == TYPE.CHANGE_CLOTHES_PRISON || Type == TYPE.ENTERTAINMENT || Type == TYPE.GRAVE || Type == TYPE.CHANGE_STATE)
		{
			if (BMF.IsBCDestroyed(BuildComponent))
			{
				NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED);
				return false;
			}
			if (BMF.IsBCBurned(BuildComponent))
			{
				NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_BURNING);
				return false;
			}
		}
		// When TerrainTree converts to false, this test is skipped and the job is not ended here.
		if (Type == TYPE.CUT_TREE && (bool)TerrainTree && TerrainTree.TerrainTreeStatusController.IsBurning())
		{
			NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_BUILDCOMPONENT_TOO_HOT);
			return false;
		}
		if (Type == TYPE.CLEAN_GROUND)
		{
			// Ground cleaning is valid only while the fire block is in RECOVER; a missing block or
			// any other state ends the job as invalid.
			if (FireBlock == null || FireBlock.State != global::FireBlock.STATE.RECOVER)
			{
				NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_SWITCHSTATE_INVALID);
				return false;
			}
		}
		else if (Type == TYPE.FIRE_EXTINGUISH && (FireBlock == null || !FireBlock.IsOnFire()))
		{
			// A fire that is already out counts as finished rather than invalid, and a re-job
			// recommendation for the block's terrain block is recorded when the block still
			// exists.
			NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_FINISHED);
			if (FireBlock != null)
			{
				CurrentNpc.NpcJobController.CreartureJobRecommendationController.AddReJobExtinguishFire(FireBlock.TerrainBlock);
			}
			return false;
		}
		if (Type == TYPE.CLEAN_BUILDCOMPONENT && BMF.IsBCDestroyed(BuildComponent))
		{
			NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED);
			return false;
		}
		if (Type == TYPE.CHANGE_STATE)
		{
			// A CHANGE_STATE target that is not a reactor component is valid with no further
			// checks; a reactor target stays valid only while its console is working.
			BuildComponentReactorComponent buildComponentReactorComponent = BuildComponent as BuildComponentReactorComponent;
			if (buildComponentReactorComponent == null)
			{
				return true;
			}
			if (!buildComponentReactorComponent.IsConsoleWorking())
			{
				NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_SWITCHSTATE_INVALID);
				return false;
			}
		}
		// The repair-blocked test runs only for a component that is not destroyed, so a destroyed
		// component passes this check.
		if (Type == TYPE.REPAIR && !BMF.IsBCDestroyed(BuildComponent) && BuildComponent.BCR.IsRepairBlocked())
		{
			NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_SWITCHSTATE_INVALID);
			return false;
		}
		if (Type == TYPE.MAKE_RADIOCALL)
		{
			AIRadioMessageManager.MAKE_CALL_RETURN_TYPE callReturnType = AIRadioMessageManager.CheckRadioCallValid(CurrentCreature.NTIdentity.OwnerID, JobID);
			// Any result other than the enum's zero value ends the call job.
			if (callReturnType != 0)
			{
				NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_MAKE_RADIOCALL_INVALID);
				return false;
			}
			// The antenna is checked only when the radio component is not destroyed; a destroyed
			// one passes.
			if (!BMF.IsBCDestroyed(BuildComponent))
			{
				bool value = BuildComponentRadioComponent.IsAntennaValid();
				if (!value)
				{
					NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_MAKE_RADIOCALL_INVALID);
					return false;
				}
			}
		}
		if (Type == TYPE.BUTCHER_STATIC && ((bool)AnimalTarget == false || AnimalTarget.AnimalStatusController.IsDestroyed))
		{
			// A missing or destroyed animal stops the job without calling FinishJobServer, unlike
			// the other failures here.
			return false;
		}
		// Both space-program job types end with the same reason when their component is destroyed.
		if (Type == TYPE.SPACE_PROGRAM_BUILD && BMF.IsBCDestroyed(BuildComponent))
		{
			NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_BUILDCOMPONENT_SPACEPROGRAM_INVALID);
			return false;
		}
		if (Type == TYPE.SPACE_PROGRAM_ENTER && BMF.IsBCDestroyed(BuildComponent))
		{
			NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_BUILDCOMPONENT_SPACEPROGRAM_INVALID);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns true only when a replacement job was found, which is the signal to leave
	/// entertainment; a missing NPC, a player command or free time never leaves.
	/// </summary>
	private bool CheckLeaveJobEntertainmentServer()
	{
		if (CurrentNpc == null)
		{
			return false;
		}
		if (IsPlayerCommand || CurrentNpc.NpcStatusController.StatusScheduleController.GetHourTypeAtTimeStamp(NTTimeManager.NTTimeGame) == StatusScheduleController.HOUR_TYPE.FREETIME)
		{
			return false;
		}
		// The timer is advanced on every call, but the job search runs only when CheckWithReset
		// fires, so searches are spaced by the timer's interval.
		NTTimerCheckLeaveEntertainment.Update();
		if (NTTimerCheckLeaveEntertainment.CheckWithReset())
		{
			if (MainManager.NpcJobManager.SearchNpcJobServer(CurrentNpc, false))
			{
				return true;
			}
		}
		return false;
	}

	private void LootBCM()
	{
		// The produce controller is chosen by JobID; loot is spawned at the component's block only
		// when the returned unit is not null.
		ItemUnitResource itemUnitResource = BuildComponent.BCM.NTBCMProduceControllerLootServer(JobID);
		if (!itemUnitResource.IsNull())
		{
			ItemCreator.TrySpawnItemUnitServer(itemUnitResource, BuildComponent.TerrainBlock, CurrentCreature.NTIdentity.OwnerID);
		}
	}

	/// <summary>
	/// Craft, resource-burn and bury completion are delegated to the component that holds the work.
	/// </summary>
	private void CraftItemServer()
	{
		BuildComponentCraft.NTFinishCraftJobServer(CurrentNpc);
	}

	private void RecourceBurnItemServer()
	{
		BuildComponentRB.NTFinishResourceBurnJobServer(CurrentNpc);
	}

	private void BuryItemServer()
	{
		BuildComponentGrave.NTBuryCreatureServer();
	}

	/// <summary>
	/// Only the first entry of the current grow stage's ItemUnitsSpawn is used: its item is looked
	/// up here and its count is scaled by the forester spawn controller below.
	/// </summary>
	private void DestroyTreeServer()
	{
		ItemResource itemByID = ItemDataBase.GetItemByID<ItemResource>(TerrainTree.GetPSITerrainTreeObjectObjectGrowStage().ItemUnitsSpawn[0].IDItem);
		TerrainBlock terrainBlock = TerrainTree.TerrainBlock;
		// Wood is spawned on the block returned for the top of the tree's block, while the tree's
		// own block is used for the event trigger and the spawn lock.
		TerrainBlock terrainBlockAbove = TF.TerrainBlockTopBlock(TerrainTree.TerrainBlock);
		// Each destroy helper in this file assigns this shared static right before its destroy
		// call.
		BuildStructureManager.NTS_NPC_SKILL_SYNC_INFO = NpcAttributeManager.ASV_CutTreeServer(CurrentNpc, TerrainTree);
		AIStatisticsManager.AddAIPlayerStatisticTerrainTree(CurrentNpc.NTIdentity.OwnerID, TerrainTree.ItemTerrainTree.PSIItem.ID, 0, 1);
		BuildStructureManager.DestroyTerrainTreesFromNpcJobServer(CurrentNpc, TerrainTree);
		AICF.AICF_CutTreeServer(terrainBlockAbove, CurrentNpc.NTIdentity.OwnerID);
		AIEventTriggerManager.TryAddTreeCutValue(CurrentNpc.NTIdentity.OwnerID, 1f, terrainBlock);
		// No wood is spawned if the item lookup fails or there is no top block.
		if (itemByID != null && terrainBlockAbove != null)
		{
			int count = CurrentNpc.NpcAttributeController.NpcAttributeItemSpawnControllerForester.Execute(TerrainTree.GetPSITerrainTreeObjectObjectGrowStage().ItemUnitsSpawn[0].Count);
			// The lock is set to the tree's block for the duration of this one spawn and reset to
			// null right after it.
			ItemCreator.SetSpawnLock(terrainBlock);
			ItemCreator.TrySpawnItemUnitServer(ItemUnitResource.NewItemUnitResource(itemByID, count), terrainBlockAbove, CurrentCreature.NTIdentity.OwnerID);
			ItemCreator.SetSpawnLock(null);
		}
	}

	/// <summary>
	/// Butcher yields come straight from the animal's dismantle data with unchanged counts; unknown
	/// item IDs are skipped, and the drop block is read before the dismantle call.
	/// </summary>
	private void DestroyButcherStaticServer()
	{
		itemUnitsToSpawn.Clear();
		TerrainBlock terrainBlock = AnimalTarget.AnimalMoveController.GetCurrentTerrainBlock();
		foreach (PSIItemUnit propertyStructItemUnitsSpawned in AnimalTarget.ItemCreature.PSIDismantle.PropertyStructItemUnitsSpawned)
		{
			ItemResource itemByID = ItemDataBase.GetItemByID<ItemResource>(propertyStructItemUnitsSpawned.IDItem);
			if (!(itemByID == null))
			{
				itemUnitsToSpawn.Add(ItemUnitResource.NewItemUnitResource(itemByID, propertyStructItemUnitsSpawned.Count));
			}
		}
		AIAnimalManager.NTAIDismantelAnimalStaticServer(AnimalTarget, CurrentNpc, AnimalTarget.ItemCreature.PSIDismantle.SkillValue);
		// All collected units are spawned in one call at the animal's block.
		ItemCreator.TrySpawnItemUnitServer(itemUnitsToSpawn, terrainBlock, CurrentNpc.NTIdentity.OwnerID);
	}

	/// <summary>
	/// The drop block comes from the npc argument, while skill sync and yield scaling use
	/// CurrentNpc.
	/// </summary>
	private void DestroyBlockServer(Npc npc)
	{
		itemUnitsToSpawn.Clear();
		TerrainBlock terrainBlock = npc.NpcMoveController.GetCurrentTerrainBlock();
		// A rock yields its configured items with raw counts, skipping unknown items and counts of
		// zero or less; entries are not merged.
		if (TerrainJobMineBlocks.IsRock)
		{
			BuildStructureManager.NTS_NPC_SKILL_SYNC_INFO = NpcAttributeManager.ASV_MineRockServer(CurrentNpc, TerrainJobMineBlocks.TerrainRock);
			BuildStructureManager.DestroyTerrainRocksFromNpcJobServer(CurrentNpc, TerrainJobMineBlocks.TerrainRock);
			foreach (PSIItemUnit itemUnitsSpawn in TerrainJobMineBlocks.TerrainRock.ItemTerrainRock.PSITerrainRock.ItemUnitsSpawn)
			{
				ItemResource itemByID = ItemDataBase.GetItemByID<ItemResource>(itemUnitsSpawn.IDItem);
				int count = itemUnitsSpawn.Count;
				if (!(itemByID == null) && count > 0)
				{
					itemUnitsToSpawn.Add(ItemUnitResource.NewItemUnitResource(itemByID, count));
				}
			}
		}
		else
		{
			// Each block's yield is scaled by the miner spawn controller and merged per item: two
			// blocks yielding the same item with scaled counts 3 and 2 leave one entry with count
			// 5.
			for (int i = 0; i < TerrainJobMineBlocks.TerrainBlocks.Count; i++)
			{
				ItemResource itemByID = ItemDataBase.GetItemByID<ItemResource>(TerrainJobMineBlocks.TerrainBlocks[i].TerrainBlockTypeInfo.SpawnItemID);
				// When the NPC has no current block, the first mined block becomes the drop block;
				// this fallback exists only in the block path.
				if (terrainBlock == null)
				{
					terrainBlock = TerrainJobMineBlocks.TerrainBlocks[i];
				}
				if (itemByID != null && terrainBlock != null)
				{
					int count = CurrentNpc.NpcAttributeController.NpcAttributeItemSpawnControllerMiner.Execute(TerrainJobMineBlocks.TerrainBlocks[i].TerrainBlockTypeInfo.SpawnItemCount);
					bool isMerged = false;
					ItemUnitResource itemUnit = ItemUnitResource.NewItemUnitResource(itemByID, count);
					for (int j = 0; j < itemUnitsToSpawn.Count; j++)
					{
						// Because items are added only when no match exists, each item appears at
						// most once in the list, so the scan finds at most one match.
						if (itemUnitsToSpawn[j].Item == itemByID)
						{
							itemUnitsToSpawn[j] = ItemUnitResource.NewItemUnitResource(itemByID, itemUnitsToSpawn[j].Count + count);
							isMerged = true;
						}
					}
					if (!isMerged)
					{
						itemUnitsToSpawn.Add(itemUnit);
					}
				}
			}
			// Skill sync and destruction run after the yields are gathered, since the loop reads
			// each block's type info.
			BuildStructureManager.NTS_NPC_SKILL_SYNC_INFO = NpcAttributeManager.ASV_MineBlockServer(CurrentNpc, TerrainJobMineBlocks.TerrainBlocks);
			BuildStructureManager.DestroyTerrainBlocksFromNpcJobServer(CurrentNpc, TerrainJobMineBlocks.TerrainBlocks);
		}
		// Without a drop block nothing is spawned, although the rock or blocks have already been
		// destroyed.
		if (!(terrainBlock != null))
		{
			return;
		}
		for (int k = 0; k < itemUnitsToSpawn.Count; k++)
		{
			// Spawned items are owned by the mine job's identity, not by the NPC.
			ItemCreator.TrySpawnItemUnitServer(itemUnitsToSpawn[k], terrainBlock, TerrainJobMineBlocks.NTIdentity.OwnerID);
		}
	}

	/// <summary>
	/// START waits on the shared build-component update: IS_INVALID stops this frame, any other
	/// result but IS_READY stays in START, and IS_READY sets up effects and panels once before
	/// switching to ACTION.
	/// </summary>
	public override void UpdateJobClient()
	{
		base.UpdateJobClient();
		if (CheckClientInvalid())
		{
			return;
		}
		if (ProgressState == PROGESSSTATE.START)
		{
			// BuildComponentCraft and the DO action type are passed for every job type, not only
			// crafting.
			JobBase.STATUS_PROGRESSSTATE statusProgressState = UpdateNpcJobBuildComponentNpcJobClient(BuildComponentCraft, JobBase.BUILDCOMPONENT_ACTION_TYPE.DO);
			if (statusProgressState == JobBase.STATUS_PROGRESSSTATE.IS_INVALID)
			{
				return;
			}
			if (statusProgressState == JobBase.STATUS_PROGRESSSTATE.IS_READY)
			{
				if (Type == TYPE.CRAFT)
				{
					CurrentNpc.NpcEffectController.Play(BuildComponent);
					CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(BuildComponentCraft.NTProgressController.GetProgressValue01());
				}
				if (Type == TYPE.RESOURCE_BURN)
				{
					CurrentNpc.NpcEffectController.Play(BuildComponent);
					CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(BuildComponentRB.NTProgressController.GetProgressValue01());
				}
				if (Type == TYPE.GRAVE)
				{
					CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(BuildComponentGrave.NTProgressController.GetProgressValue01());
				}
				if (Type == TYPE.REPAIR)
				{
					// Repair may be done by an NPC or an animal, and the NPC panel wins when both
					// exist.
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
					// The clothes timer restarts from the current game time with a length of 5000,
					// and the panel starts from its value.
					CurrentNpc.NpcLookController.NTTimerSwitchClothes.ReInit(NTTimeManager.NTTimeGame, 5000L);
					CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(CurrentNpc.NpcLookController.NTTimerSwitchClothes.GetValue01());
				}
				if (Type == TYPE.CUT_TREE)
				{
					// The tool effect is read through a cast to ItemColonist.
					CurrentNpc.NpcEffectController.Play((CurrentNpc.ItemCreature as ItemColonist).PSIToolEffectInfoCutTree);
					CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(TerrainTree.NTProgressController.GetProgressValue01());
				}
				if (Type == TYPE.MINE_BLOCK)
				{
					CurrentNpc.NpcEffectController.Play((CurrentNpc.ItemCreature as ItemColonist).PSIToolEffectInfoMineBlock);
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
					// The loot timer of the JobID controller is advanced here as well as on every
					// ACTION frame.
					BuildComponent.BCM.BCMProduceControllers[JobID].NTTimerLoot.Update();
					CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(BuildComponent.BCM.BCMProduceControllers[JobID].NTTimerLoot.GetValue01());
				}
				if (Type == TYPE.ENTERTAINMENT)
				{
					// Entertainment shows its factor on the name panel instead of the
					// work-progress panel.
					CurrentNpc.UIIconNpcNamePanelScript.SetEntertainmentActive(true, CurrentNpc.NpcAttributeController.NpcEntertainmentController.GetEntertainmentFactor01());
				}
				if (Type == TYPE.CLEAN_GROUND)
				{
					if (CurrentNpc != null)
					{
						// JobID picks the tool effect: 1 selects clean_broom, 2 selects clean_rag,
						// and any other value keeps clean_ground.
						string key = "clean_ground";
						if (JobID == 1)
						{
							key = "clean_broom";
						}
						else if (JobID == 2)
						{
							key = "clean_rag";
						}
						CurrentNpc.NpcEffectController.Play((CurrentNpc.ItemCreature as ItemColonist).GetPSIToolEffectInfoByKey(key));
						CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(NTTimerAction.GetValue01());
					}
					else if (CurrentAnimal != null)
					{
						CurrentAnimal.TryReInitWorkPanelTrue(NTTimerAction.GetValue01());
					}
				}
				if (Type == TYPE.CLEAN_BUILDCOMPONENT)
				{
					CurrentNpc.NpcEffectController.Play((CurrentNpc.ItemCreature as ItemColonist).GetPSIToolEffectInfoByKey("clean_rag"));
					CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(NTTimerAction.GetValue01());
				}
				if (Type == TYPE.FIRE_EXTINGUISH)
				{
					CurrentNpc.NpcEffectController.Play((CurrentNpc.ItemCreature as ItemColonist).GetPSIToolEffectInfoByKey("fire_extinguisher"));
					CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(NTTimerAction.GetValue01());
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
					CurrentNpc.NpcEffectController.Play((CurrentNpc.ItemCreature as ItemColonist).PSIToolEffectInfoButcherStatic, AnimalTarget);
					CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(AnimalTarget.CreatureStaticPositionController.NTProgressControllerButcher.GetProgressValue01());
				}
				if (Type == TYPE.SPACE_PROGRAM_BUILD)
				{
					CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(BuildComponentSpaceProgram.NTProgressController.GetProgressValue01());
				}
				if (Type == TYPE.CHANGE_CLOTHES_PRISON)
				{
					CurrentNpc.NpcLookController.NTTimerSwitchClothes.ReInit(NTTimeManager.NTTimeGame, 5000L);
					CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(CurrentNpc.NpcLookController.NTTimerSwitchClothes.GetValue01());
				}
				// Switching here makes the setup above run once; because the ACTION block follows,
				// the first progress step happens in this same frame.
				ProgressState = PROGESSSTATE.ACTION;
			}
		}
		if (ProgressState == PROGESSSTATE.ACTION)
		{
			// Progress types advance their controller through an attribute speed module at game
			// time and then copy the 0–1 value to the panel; timer types update NTTimerAction
			// instead.
			if (Type == TYPE.CRAFT)
			{
				// Cooking advances with the cooking speed module; every other craft type uses the
				// crafting module.
				if (BuildComponentCraft.GetCraftType() == global::BuildComponentCraft.CRAFT_TYPE.COOK)
				{
					CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleCooking.UpdateProgressClient(BuildComponentCraft.NTProgressController, NTTimeManager.NTTimeGame);
				}
				else
				{
					CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleCrafting.UpdateProgressClient(BuildComponentCraft.NTProgressController, NTTimeManager.NTTimeGame);
				}
				CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(BuildComponentCraft.NTProgressController.GetProgressValue01());
			}
			// Resource burning, graves and static butchering also advance through the crafting
			// speed module.
			if (Type == TYPE.RESOURCE_BURN)
			{
				CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleCrafting.UpdateProgressClient(BuildComponentRB.NTProgressController, NTTimeManager.NTTimeGame);
				CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(BuildComponentRB.NTProgressController.GetProgressValue01());
			}
			if (Type == TYPE.GRAVE)
			{
				CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleCrafting.UpdateProgressClient(BuildComponentGrave.NTProgressController, NTTimeManager.NTTimeGame);
				CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(BuildComponentGrave.NTProgressController.GetProgressValue01());
			}
			if (Type == TYPE.REPAIR)
			{
				if (CurrentNpc != null)
				{
					CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleConstruction.UpdateProgressClient(BuildComponent.BCR.NTProgressControllerRepair, NTTimeManager.NTTimeGame);
					CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(BuildComponent.BCR.NTProgressControllerRepair.GetProgressValue01());
				}
				else if (CurrentAnimal != null)
				{
					// An animal repairer advances the progress through its own attribute
					// controller's construction module.
					CurrentAnimal.AnimalAttributeController.NpcAttributeSpeedModuleConstruction.UpdateProgressClient(BuildComponent.BCR.NTProgressControllerRepair, NTTimeManager.NTTimeGame);
					CurrentAnimal.TryReInitWorkSetFillAmount(BuildComponent.BCR.NTProgressControllerRepair.GetProgressValue01());
				}
			}
			// The clothes timer is only read here, not updated.
			if (Type == TYPE.CHANGE_CLOTHES)
			{
				CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(CurrentNpc.NpcLookController.NTTimerSwitchClothes.GetValue01());
			}
			if (Type == TYPE.CUT_TREE)
			{
				CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleForester.UpdateProgressClient(TerrainTree.NTProgressController, NTTimeManager.NTTimeGame);
				CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(TerrainTree.NTProgressController.GetProgressValue01());
			}
			if (Type == TYPE.MINE_BLOCK)
			{
				CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleMiner.UpdateProgressClient(TerrainJobMineBlocks.NTProgressController, NTTimeManager.NTTimeGame);
				CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(TerrainJobMineBlocks.NTProgressController.GetProgressValue01());
			}
			if (Type == TYPE.DESTROY_BUILDCOMPONENT)
			{
				CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleConstruction.UpdateProgressClient(TerrainJobDestroyBuildComponent.NTProgressController, NTTimeManager.NTTimeGame);
				CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(TerrainJobDestroyBuildComponent.NTProgressController.GetProgressValue01());
			}
			if (Type == TYPE.REPLACE_BUILDCOMPONENT)
			{
				CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleConstruction.UpdateProgressClient(TerrainJobReplaceBuildComponent.NTProgressController, NTTimeManager.NTTimeGame);
				CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(TerrainJobReplaceBuildComponent.NTProgressController.GetProgressValue01());
			}
			if (Type == TYPE.LOOT)
			{
				BuildComponent.BCM.BCMProduceControllers[JobID].NTTimerLoot.Update();
				CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(BuildComponent.BCM.BCMProduceControllers[JobID].NTTimerLoot.GetValue01());
			}
			if (Type == TYPE.ENTERTAINMENT)
			{
				// Entertainment updates its controller every frame and refreshes the name-panel
				// value from it.
				CurrentNpc.NpcAttributeController.NpcEntertainmentController.Update();
				CurrentNpc.UIIconNpcNamePanelScript.SetEntertainmentValue(CurrentNpc.NpcAttributeController.NpcEntertainmentController.GetEntertainmentFactor01());
			}
			if (Type == TYPE.CLEAN_GROUND)
			{
				// Ground cleaning shares NTTimerAction with the other timer-based jobs and shows
				// it on whichever of NPC or animal is present.
				NTTimerAction.Update();
				if (CurrentNpc != null)
				{
					CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(NTTimerAction.GetValue01());
				}
				else if (CurrentAnimal != null)
				{
					CurrentAnimal.TryReInitWorkSetFillAmount(NTTimerAction.GetValue01());
				}
			}
			if (Type == TYPE.CLEAN_BUILDCOMPONENT)
			{
				NTTimerAction.Update();
				CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(NTTimerAction.GetValue01());
			}
			if (Type == TYPE.FIRE_EXTINGUISH)
			{
				NTTimerAction.Update();
				CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(NTTimerAction.GetValue01());
			}
			if (Type == TYPE.MAKE_RADIOCALL)
			{
				NTTimerAction.Update();
				CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(NTTimerAction.GetValue01());
			}
			if (Type == TYPE.LURE_ANIMAL)
			{
				NTTimerAction.Update();
				CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(NTTimerAction.GetValue01());
			}
			if (Type == TYPE.OPEN_CLOSE_CAGE)
			{
				NTTimerAction.Update();
				CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(NTTimerAction.GetValue01());
			}
			if (Type == TYPE.BUTCHER_STATIC)
			{
				CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleCrafting.UpdateProgressClient(AnimalTarget.CreatureStaticPositionController.NTProgressControllerButcher, NTTimeManager.NTTimeGame);
				CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(AnimalTarget.CreatureStaticPositionController.NTProgressControllerButcher.GetProgressValue01());
			}
			if (Type == TYPE.SPACE_PROGRAM_BUILD)
			{
				CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleConstruction.UpdateProgressClient(BuildComponentSpaceProgram.NTProgressController, NTTimeManager.NTTimeGame);
				CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(BuildComponentSpaceProgram.NTProgressController.GetProgressValue01());
			}
			if (Type == TYPE.CHANGE_CLOTHES_PRISON)
			{
				// Prison clothes changes read the same switch timer as a normal change of clothes.
				CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(CurrentNpc.NpcLookController.NTTimerSwitchClothes.GetValue01());
			}
		}
	}
}
