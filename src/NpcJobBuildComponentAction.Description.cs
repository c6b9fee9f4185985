/*
 * Builds the localized status line that describes what a creature is doing for its current job. It
 * branches first on the job's Type and then, in most branches, on ProgressState, where PATHING_TO
 * picks an entry key ending in "00" and ACTION one ending in "01". Placeholders are filled by
 * LanguageManager.ReplaceValuesJob with names read from the job's target objects, such as a build
 * component's title, a tree, an item slot or an animal's first name. JobID also serves as a
 * selector in some branches: it picks on/off text, an item slot, a produce controller, or the
 * ground-cleaning variant. When no branch matches, the method returns null.
 */
using UnityEngine;

public partial class NpcJobBuildComponentAction : CreatureJob
{
	/// <summary>
	/// Overrides the CreatureJob hook that returns display text for this job. It reads only fields
	/// set elsewhere on the job (Type, ProgressState, JobID and the target references) and changes
	/// no state. Each branch dereferences the target object its Type relies on, so that reference
	/// must be set for the matching Type.
	/// </summary>
	public override string GetDescriptionFromJob()
	{

        // This check comes before any target object is read, so an invalid client gets null
        // without any BuildComponent or item references being touched.
        if (IsClientInvalid)
            return null;
		// Crafting branches on the station's craft type before the progress state. A craft type
		// not listed below, or a progress state other than PATHING_TO or ACTION, falls through to
		// the final return null.
		if (Type == TYPE.CRAFT)
		{
			// The craft type is read once and used by both progress-state branches.
			BuildComponentCraft.CRAFT_TYPE craftType = BuildComponentCraft.GetCraftType();
			if (ProgressState == PROGESSSTATE.PATHING_TO)
			{
				if (craftType == BuildComponentCraft.CRAFT_TYPE.CRAFT)
				{
					// While pathing, the text gets two values: the station's title first, then the
					// item being crafted without its count. The ACTION entries below drop the
					// station title and pass only the item.
					return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_crafting_craft_item00"), new string[] {
						BuildComponentCraft.ItemBuildComponent.PSIItem.Title,
						BuildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.GetMsgStringWithOutCount() }
					);
				}
				else if (craftType == BuildComponentCraft.CRAFT_TYPE.UPGRADE)
				{
					// The quality shown is one above CurrentQualitySearch, e.g. 2 becomes level 3.
					// The sum is computed as an int and then cast to byte, so only its low eight
					// bits reach CreateQualityLevelStringColored.
					return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_crafting_upgrade_item00"), new string[] {
						BuildComponentCraft.ItemBuildComponent.PSIItem.Title,
						BuildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.GetMsgStringWithOutCount(),
						ItemQualityManager.CreateQualityLevelStringColored((byte)(BuildComponentCraft.CraftInfo.CurrentCraftJob.CurrentQualitySearch+1)) }
					);
				}
				else if (craftType == BuildComponentCraft.CRAFT_TYPE.COOK)
				{
					return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_crafting_cook_item00"), new string[] {
						BuildComponentCraft.ItemBuildComponent.PSIItem.Title,
						BuildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.GetMsgStringWithOutCount()
					}
					);
				}
				else if (craftType == BuildComponentCraft.CRAFT_TYPE.DISMANTLE)
				{
					// Dismantling is the only craft type that names the item with
					// GetMsgStringQualityNoCount(true) rather than GetMsgStringWithOutCount, both
					// here and in its ACTION text.
					return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_crafting_dismantle_item00"), new string[] {
						BuildComponentCraft.ItemBuildComponent.PSIItem.Title,
						BuildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.GetMsgStringQualityNoCount(true)
					}
					);
				}
				else if (craftType == BuildComponentCraft.CRAFT_TYPE.BUTCHER)
				{
					return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_crafting_butcher_item00"), new string[] {
						BuildComponentCraft.ItemBuildComponent.PSIItem.Title,
						BuildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.GetMsgStringWithOutCount()
					}
					);
				}
				else if (craftType == BuildComponentCraft.CRAFT_TYPE.ANIMALFEED)
				{
					return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_crafting_animalfeed_item00"), new string[] {
						BuildComponentCraft.ItemBuildComponent.PSIItem.Title,
						BuildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.GetMsgStringWithOutCount()
					}
					);
				}

				}
			else if (ProgressState == PROGESSSTATE.ACTION)
			{
				// The ACTION texts use the "01" keys and pass the item as their first value,
				// because the station title is no longer included.
				if (craftType == BuildComponentCraft.CRAFT_TYPE.CRAFT)
				{
					return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_crafting_craft_item01"), new string[] {
						BuildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.GetMsgStringWithOutCount() }
					);
				}
				else if (craftType == BuildComponentCraft.CRAFT_TYPE.UPGRADE)
				{
					// The upgrade ACTION text still passes two values, the item and the same
					// CurrentQualitySearch+1 quality string as the pathing text.
					return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_crafting_upgrade_item01"), new string[] {
						BuildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.GetMsgStringWithOutCount(),
						ItemQualityManager.CreateQualityLevelStringColored((byte)(BuildComponentCraft.CraftInfo.CurrentCraftJob.CurrentQualitySearch+1)) }
					);
				}
				else if (craftType == BuildComponentCraft.CRAFT_TYPE.COOK)
				{
					return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_crafting_cook_item01"), new string[] {
						BuildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.GetMsgStringWithOutCount() }
					);
				}
				else if (craftType == BuildComponentCraft.CRAFT_TYPE.DISMANTLE)
				{
					return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_crafting_dismantle_item01"), new string[] {
						BuildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.GetMsgStringQualityNoCount(true) }
					);
				}
				else if (craftType == BuildComponentCraft.CRAFT_TYPE.BUTCHER)
				{
					return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_crafting_butcher_item01"), new string[] {
						BuildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.GetMsgStringWithOutCount()
					}
					);
				}
				else if (craftType == BuildComponentCraft.CRAFT_TYPE.ANIMALFEED)
				{
					return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_crafting_animalfeed_item01"), new string[] {
						BuildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.GetMsgStringWithOutCount() }
					);
				}
			}
		}
		else if (Type == TYPE.RESOURCE_BURN)
		{
			// Resource burning names the unit in slot 0 of BuildComponentRB's item slots, so that
			// slot must exist and hold an ItemUnit when this runs.
			if (ProgressState == PROGESSSTATE.PATHING_TO)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_destroyresource_00"), new string[] {
					 BuildComponentRB.BCI.BCItemSlots[0].ItemUnit.GetMsgStringQualityNoCount(true) }
				 );
			}
			else if (ProgressState == PROGESSSTATE.ACTION)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_destroyresource_01"), new string[] {
					BuildComponentRB.BCI.BCItemSlots[0].ItemUnit.GetMsgStringQualityNoCount(true) }
				 );
			}
		}
		else if (Type == TYPE.GRAVE)
		{
			if (ProgressState == PROGESSSTATE.PATHING_TO)
			{
				// The grave text gets its name from ItemUnitResource.GetNameOfItemUnit on slot 0
				// of the grave's slots, not from the unit's own message string.
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_bury00"), new string[] {
					ItemUnitResource.GetNameOfItemUnit(BuildComponentGrave.BCI.BCItemSlots[0].ItemUnit) }
				);
			}
			else if (ProgressState == PROGESSSTATE.ACTION)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_bury01"), new string[] {
					ItemUnitResource.GetNameOfItemUnit(BuildComponentGrave.BCI.BCItemSlots[0].ItemUnit) }
				);
			}
		}
		else if (Type == TYPE.REPAIR)
		{
			if (ProgressState == PROGESSSTATE.PATHING_TO)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_repair_construction00"), new string[] {
					BuildComponent.ItemBuildComponent.PSIItem.Title }
				);
			}
			else if (ProgressState == PROGESSSTATE.ACTION)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_repair_construction01"), new string[] {
					BuildComponent.ItemBuildComponent.PSIItem.Title }
				);
			}
		}
		else if (Type == TYPE.CHANGE_STATE)
		{
			// CHANGE_STATE ignores ProgressState and returns the same text in every state.
			return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_construction_change_state00"), new string[] {
				BuildComponent.ItemBuildComponent.PSIItem.Title }
			);
		}
		else if (Type == TYPE.POWER_ON_OFF)
		{
			// ProgressState is not consulted here either. JobID 1 selects the turn-on text, and
			// any other value, including 0, falls through to the turn-off text below.
			if (JobID == 1)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_construction_change_turn_on"), new string[] {
				BuildComponent.ItemBuildComponent.PSIItem.Title }
				);
			}
			return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_construction_change_turn_off"), new string[] {
				BuildComponent.ItemBuildComponent.PSIItem.Title }
			);
		}
		else if (Type == TYPE.CHANGE_CLOTHES)
		{
			// Both states name the build component the creature uses to change clothes.
			if (ProgressState == PROGESSSTATE.PATHING_TO)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_change_clothes00"), new string[] {
					BuildComponent.ItemBuildComponent.PSIItem.Title }
				);
			}
			else if (ProgressState == PROGESSSTATE.ACTION)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_change_clothes01"), new string[] {
					BuildComponent.ItemBuildComponent.PSIItem.Title }
				);
			}
		}
		else if (Type == TYPE.CUT_TREE)
		{
			if (ProgressState == PROGESSSTATE.PATHING_TO)
			{
				// The tree's title comes from TerrainTree.ItemTerrainTree, so TerrainTree must be
				// set for CUT_TREE jobs.
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_cuttree00"), new string[] {
					TerrainTree.ItemTerrainTree.PSIItem.Title }
				);
			}
			else if (ProgressState == PROGESSSTATE.ACTION)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_cuttree01"), new string[] {
					TerrainTree.ItemTerrainTree.PSIItem.Title }
				);
			}
		}
		else if (Type == TYPE.MINE_BLOCK)
		{
			if (ProgressState == PROGESSSTATE.PATHING_TO)
			{
				// Mining texts take no values and are returned straight from GetEntry without
				// going through ReplaceValuesJob.
				return LanguageManager.GetEntry("colonist_doing_mineblocks00");
			}
			else if (ProgressState == PROGESSSTATE.ACTION)
			{
				return LanguageManager.GetEntry("colonist_doing_mineblocks01");
			}

		}
		else if (Type == TYPE.DESTROY_BUILDCOMPONENT)
		{
			if (ProgressState == PROGESSSTATE.PATHING_TO)
			{
				// The destroy texts read the target from TerrainJobDestroyBuildComponent and not
				// from the BuildComponent field used by most other branches.
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_destroy_construction00"), new string[] {
				TerrainJobDestroyBuildComponent.BuildComponent.ItemBuildComponent.PSIItem.Title }
				);
			}
			else if (ProgressState == PROGESSSTATE.ACTION)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_destroy_construction01"), new string[] {
					TerrainJobDestroyBuildComponent.BuildComponent.ItemBuildComponent.PSIItem.Title }
				);
			}
		}
		else if (Type == TYPE.REPLACE_BUILDCOMPONENT)
		{
			if (ProgressState == PROGESSSTATE.PATHING_TO)
			{
				// The replace-material texts likewise read their target through
				// TerrainJobReplaceBuildComponent.
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_replace_material00"), new string[] {
				TerrainJobReplaceBuildComponent.BuildComponent.ItemBuildComponent.PSIItem.Title }
				);
			}
			else if (ProgressState == PROGESSSTATE.ACTION)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_replace_material01"), new string[] {
					TerrainJobReplaceBuildComponent.BuildComponent.ItemBuildComponent.PSIItem.Title }
				);
			}
		}
		else if (Type == TYPE.LOOT)
		{
			if (ProgressState == PROGESSSTATE.PATHING_TO)
			{
				// JobID indexes BCMProduceControllers, so JobID 2 names the third controller. The
				// controller's name comes before the component title in the values array.
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_loot00"), new string[] {
				BuildComponent.BCM.BCMProduceControllers[JobID].GetName(),
				BuildComponent.ItemBuildComponent.PSIItem.Title }
				);
			}
			else if (ProgressState == PROGESSSTATE.ACTION)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_loot01"), new string[] {
				BuildComponent.BCM.BCMProduceControllers[JobID].GetName(),
				BuildComponent.ItemBuildComponent.PSIItem.Title }
				);
			}
		}
		else if(Type == TYPE.ENTERTAINMENT)
		{
			if (ProgressState == PROGESSSTATE.PATHING_TO)
			{
				// While pathing, the text names the game currently selected on the entertainment
				// component.
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_playing_game00"), new string[] {
					BuildComponentEntertainment.GetCurrentGameName()
				});
			}
			else if (ProgressState == PROGESSSTATE.ACTION)
			{
				// During ACTION, the whole message comes from TryCreatePlayMsg for the current NPC
				// and is returned as is, so its result, null included, becomes the description.
				return BuildComponentEntertainment.TryCreatePlayMsg(CurrentNpc);
			}
		}
		else if(Type == TYPE.MAKE_RADIOCALL)
		{
			if(ProgressState == PROGESSSTATE.PATHING_TO)
			{
				// Radio call and lure texts below take no values and are returned straight from
				// GetEntry.
				return LanguageManager.GetEntry("colonist_doing_make_radiocall00");
			}
			else if(ProgressState == PROGESSSTATE.ACTION)
			{
				return LanguageManager.GetEntry("colonist_doing_make_radiocall01");
			}
		}
		else if(Type == TYPE.LURE_ANIMAL)
		{
			if(ProgressState == PROGESSSTATE.PATHING_TO)
			{
				return LanguageManager.GetEntry("colonist_doing_make_lureanimal00");
			}
			else if(ProgressState == PROGESSSTATE.ACTION)
			{
				return LanguageManager.GetEntry("colonist_doing_make_lureanimal01");
			}
		}
		else if(Type == TYPE.OPEN_CLOSE_CAGE)
		{
			if(ProgressState == PROGESSSTATE.PATHING_TO)
			{
				// Only the pathing text names the cage's component. The ACTION text at the next
				// return takes no values.
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_make_opencage00"), new string[]{
				BuildComponent.ItemBuildComponent.PSIItem.Title
			});
			}
			else if(ProgressState == PROGESSSTATE.ACTION)
			{
				return LanguageManager.GetEntry("colonist_doing_make_opencage01");
			}
		}
		else if(Type == TYPE.BUTCHER_STATIC)
		{
			if (ProgressState == PROGESSSTATE.PATHING_TO)
			{
				// Static butchering names the target animal by CreatureControlInfo.FirstName, so
				// AnimalTarget must be set for this Type.
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_crafting_butcher_static00"), new string[] {AnimalTarget.CreatureControlInfo.FirstName} );
			}
			else if (ProgressState == PROGESSSTATE.ACTION)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_crafting_butcher_static01"), new string[] {AnimalTarget.CreatureControlInfo.FirstName} );
			}
		}
		else if(Type == TYPE.SPACE_PROGRAM_BUILD)
		{
			if (ProgressState == PROGESSSTATE.PATHING_TO)
			{
				// The module title is fetched anew for each call from GetCurrentSPBuildModuleInfo,
				// so the text follows whichever module that method currently reports.
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_spaceprogram_build00"), new string[] { 
					BuildComponentSpaceProgram.GetCurrentSPBuildModuleInfo().PSI.Title
				});
			}
			else if (ProgressState == PROGESSSTATE.ACTION)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_spaceprogram_build01"), new string[] {
					BuildComponentSpaceProgram.GetCurrentSPBuildModuleInfo().PSI.Title
				});
			}
		}
		else if(Type == TYPE.EQUIP)
		{
			// JobID indexes the component's item slots, and the item is read before ProgressState
			// is checked. That slot is therefore dereferenced even when neither state matches and
			// null is returned.
			Item item = BuildComponent.BCI.BCItemSlots[JobID].ItemUnit.Item;
			if (ProgressState == PROGESSSTATE.PATHING_TO)
			{
				// Both states use the same "colonist_doing_equip_weapon" key, so the text does not
				// change between walking and equipping.
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_equip_weapon"), new string[] { 
					item.PSIItem.Title
				});
			}
			else if (ProgressState == PROGESSSTATE.ACTION)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_equip_weapon"), new string[] {
					item.PSIItem.Title
				});
			}
		}
		else if(Type == TYPE.SPACE_PROGRAM_ENTER)
		{
			if (ProgressState == PROGESSSTATE.PATHING_TO)
			{
				// An empty values array is passed, so the entry still goes through
				// ReplaceValuesJob with nothing to substitute.
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_spaceprogram_enter00"), new string[] { });
			}
			else if (ProgressState == PROGESSSTATE.ACTION)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_spaceprogram_enter01"), new string[] { });
			}
		}
		else if(Type == TYPE.CHANGE_CLOTHES_PRISON)
		{
			if (ProgressState == PROGESSSTATE.PATHING_TO)
			{
				// Prison clothing reuses the ordinary change-clothes keys and component title, so
				// both Types show identical text.
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_change_clothes00"), new string[] {
					BuildComponent.ItemBuildComponent.PSIItem.Title }
				);
			}
			else if (ProgressState == PROGESSSTATE.ACTION)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_change_clothes01"), new string[] {
					BuildComponent.ItemBuildComponent.PSIItem.Title }
				);
			}
		}
		else if(Type == TYPE.CLEAN_GROUND)
		{
			// JobID 1 selects the component-ground texts. For any other state this block returns
			// nothing and control drops to the general checks below, which test the same two
			// states and so also fall through to null.
			if(JobID == 1) //from component
			{
				if (ProgressState == PROGESSSTATE.PATHING_TO)
				{
					return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_cleancomponentground00"), new string[] { });
				}
				else if (ProgressState == PROGESSSTATE.ACTION)
				{
					return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_cleancomponentground01"), new string[] { });
				}
			}
			// Any JobID other than 1 reaches these general ground-cleaning texts.
			if (ProgressState == PROGESSSTATE.PATHING_TO)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_cleanground00"), new string[] { }
				);
			}
			else if (ProgressState == PROGESSSTATE.ACTION)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_cleanground01"), new string[] { }
				);
			}
		}
		else if(Type == TYPE.CLEAN_BUILDCOMPONENT)
		{
			if (ProgressState == PROGESSSTATE.PATHING_TO)
			{
				// Cleaning a component names it by its title in both states.
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_cleancomponent00"), new string[] {
					BuildComponent.ItemBuildComponent.PSIItem.Title }
				);
			}
			else if (ProgressState == PROGESSSTATE.ACTION)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_cleancomponent01"), new string[] {
					BuildComponent.ItemBuildComponent.PSIItem.Title }
				);
			}
		}
		else if(Type == TYPE.FIRE_EXTINGUISH)
		{
			if (ProgressState == PROGESSSTATE.PATHING_TO)
			{
				// Fire-extinguish texts take no values, and the empty array is passed as with the
				// other value-less ReplaceValuesJob calls.
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_fireextinguish00"), new string[] { });
			}
			else if (ProgressState == PROGESSSTATE.ACTION)
			{
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_fireextinguish01"), new string[] { });
			}
		}
		// Reached for any Type not listed above, for progress states other than PATHING_TO and
		// ACTION in the state-checked branches, and for unmatched craft types.
		return null;
	}

}
