/*
 * Holds the recipe lists and the job queue of one crafting build component. Init builds craft,
 * upgrade and dismantle recipes from the component's item data. Load and Save move the queue to
 * and from save records, repairing saved jobs against those recipes. Two CraftJobSet buffers
 * collect settings: one for a job about to be added, one for editing a queued job. The CreateNTS
 * methods turn these buffers into network messages, and the matching FromNTS methods apply each
 * change to CraftJobs. CurrentCraftJob is the job in progress; selecting or finishing a job resets
 * the component's progress controller to that job's time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CraftInfo
{
	/// <summary>
	/// A recipe: the unit that is produced or processed (ItemUnit), its inputs (ItemUnitsCraft),
	/// its outputs when taken apart (ItemUnitsDismantle), and the time and skill it needs. Queued
	/// jobs hold their own copy of a recipe.
	/// </summary>
	public class CraftItem
	{
		public BuildComponentCraft.CRAFT_TYPE CraftType;

		public int SkillValue;

		public float ProgressTime;

		public ItemUnitResource ItemUnit;

		public List<ItemUnitResource> ItemUnitsCraft = new List<ItemUnitResource>();

		public List<ItemUnitResource> ItemUnitsDismantle = new List<ItemUnitResource>();

		/// <summary>
		/// Item ID and type pairs attached to the recipe; Init fills this only for butcher recipes.
		/// </summary>
		public List<CraftItemInfo> ItemInfos = new List<CraftItemInfo>();

		/// <summary>
		/// Rebuilds a recipe from a save record by converting each saved item unit. The lists are
		/// appended to, so it expects a fresh CraftItem, which is what Load below passes in.
		/// </summary>
		public void Load(SaveBuildComponentCraftItem save)
		{
			CraftType = save.CraftType;
			SkillValue = save.SkillValue;
			ProgressTime = save.ProgressTime;
			ItemUnit = SaveItemUnitResource.ConvertTo(save.ItemUnit);
			foreach (SaveItemUnitResource itemUnitsCraft in save.ItemUnitsCraft)
			{
				ItemUnitsCraft.Add(SaveItemUnitResource.ConvertTo(itemUnitsCraft));
			}
			foreach (SaveItemUnitResource itemUnitsDismantle in save.ItemUnitsDismantle)
			{
				ItemUnitsDismantle.Add(SaveItemUnitResource.ConvertTo(itemUnitsDismantle));
			}
			// The saved list is assigned directly, so this recipe and the save record refer to the
			// same list object.
			ItemInfos = save.ItemInfos;
		}

		/// <summary>
		/// Mirror of Load: converts every item unit back to its save form, keeping list order.
		/// </summary>
		public SaveBuildComponentCraftItem Save()
		{
			SaveBuildComponentCraftItem result = new SaveBuildComponentCraftItem
			{
				CraftType = CraftType,
				SkillValue = SkillValue,
				ProgressTime = ProgressTime,
				ItemUnit = SaveItemUnitResource.ConvertFrom(ItemUnit)
			};
			foreach (ItemUnitResource itemUnitsCraft in ItemUnitsCraft)
			{
				result.ItemUnitsCraft.Add(SaveItemUnitResource.ConvertFrom(itemUnitsCraft));
			}
			foreach (ItemUnitResource itemUnitsDismantle in ItemUnitsDismantle)
			{
				result.ItemUnitsDismantle.Add(SaveItemUnitResource.ConvertFrom(itemUnitsDismantle));
			}
			// Shared by reference, as in Load.
			result.ItemInfos = ItemInfos;
			return result;
		}

		/// <summary>
		/// Shallow copy. The three lists are new, so adding or removing entries on the copy leaves
		/// the original's lists alone, but the elements themselves are not cloned. Jobs use this so
		/// they can change their lists without touching the shared recipe.
		/// </summary>
		public CraftItem GetCopy()
		{
			CraftItem result = new CraftItem
			{
				CraftType = CraftType,
				SkillValue = SkillValue,
				ProgressTime = ProgressTime,
				ItemUnit = ItemUnit,
				ItemInfos = new List<CraftItemInfo>(ItemInfos),
				ItemUnitsCraft = new List<ItemUnitResource>(ItemUnitsCraft),
				ItemUnitsDismantle = new List<ItemUnitResource>(ItemUnitsDismantle)
			};
			return result;
		}
	}

	/// <summary>
	/// One queued job: a recipe copy plus how many times to run it and its filters. ID identifies
	/// the job in network messages and save records.
	/// </summary>
	public class CraftJob
	{
		public int ID;

		public CraftItem CraftItem;

		/// <summary>
		/// Remaining runs. FinishCurrentJob lowers it by one unless IsInfinity is set, and removes
		/// the job at zero.
		/// </summary>
		public int Count = 1;

		public bool IsInfinity;

		public Vector2Byte QualityRange = new Vector2Byte(0, 0);

		/// <summary>
		/// For UPGRADE jobs, an index into the item's upgrade ProgressTimes and SkillValues tables.
		/// AddCraftJobFromNTS starts it at the top of QualityRange.
		/// </summary>
		public byte CurrentQualitySearch;

		public List<CraftItemInfo> ItemInfos = new List<CraftItemInfo>();

		/// <summary>
		/// Upgrade jobs take their time from the per-quality table at CurrentQualitySearch; for
		/// example, CurrentQualitySearch 2 reads ProgressTimes[2]. All other types use the recipe's
		/// fixed time.
		/// </summary>
		public float GetProgressTime()
		{
			if (CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.UPGRADE)
			{
				return CraftItem.ItemUnit.Item.PSIUpgrade.ProgressTimes[CurrentQualitySearch];
			}
			return CraftItem.ProgressTime;
		}

		/// <summary>
		/// Same lookup as GetProgressTime, for the skill value.
		/// </summary>
		public int GetSkillValue()
		{
			if (CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.UPGRADE)
			{
				return CraftItem.ItemUnit.Item.PSIUpgrade.SkillValues[CurrentQualitySearch];
			}
			return CraftItem.SkillValue;
		}
	}

	/// <summary>
	/// Buffer holding a job's settings before they are sent as a network message; it is never
	/// placed in CraftJobs itself.
	/// </summary>
	public class CraftJobSet
	{
		public int ID;

		public CraftItem CraftItem;

		public int Count;

		public bool IsInfinity;

		public Vector2Byte QualityRange = new Vector2Byte(0, 0);

		public List<CraftItemInfo> ItemInfos = new List<CraftItemInfo>();
	}

	/// <summary>
	/// Pairs an item ID with a small type code. These are the entries of job filter lists, and they
	/// are matched on both fields.
	/// </summary>
	[Serializable]
	public struct CraftItemInfo
	{
		public int ItemID;

		public byte Type;
	}

	/// <summary>
	/// Set by Init. Its network identity, job ID counter and progress controller are used by the
	/// methods below.
	/// </summary>
	public BuildComponentCraft BuildComponentCraft;

	/// <summary>
	/// Craft recipes, including the COOK and ANIMALFEED food recipes, all built by Init.
	/// </summary>
	public List<CraftItem> CraftItemsCraft = new List<CraftItem>();

	public List<CraftItem> CraftItemsUpgrade = new List<CraftItem>();

	/// <summary>
	/// Holds both DISMANTLE and BUTCHER recipes.
	/// </summary>
	public List<CraftItem> CraftItemsDismantle = new List<CraftItem>();

	/// <summary>
	/// Job queue in run order; index 0 is what SelectNextCraftJob picks.
	/// </summary>
	public List<CraftJob> CraftJobs = new List<CraftJob>();

	/// <summary>
	/// Job in progress, or null. Save writes its ID, or -1 when there is none.
	/// </summary>
	public CraftJob CurrentCraftJob;

	public CraftJobSet CraftJobSetT = new CraftJobSet();

	public CraftJobSet CraftJobSetE = new CraftJobSet();

	/// <summary>
	/// Defaults to 5 and is replaced in Init by the component's MaxUpgradeLevel minus one.
	/// ReInitCraftJobSet uses it as the top of a new upgrade job's range.
	/// </summary>
	public int MaxUpgradeQuality = 5;

	/// <summary>
	/// Replaced in Init by MaxUpgradeLevel itself, one more than MaxUpgradeQuality.
	/// </summary>
	public int MaxDisassebmleQuality = 5;

	/// <summary>
	/// Stores the component and, if its item is a crafting component, builds the three recipe lists
	/// from the item IDs in its craft info. The lists are only appended to, so a second call adds
	/// every recipe again.
	/// </summary>
	public void Init(BuildComponentCraft buildComponentCraft)
	{
		BuildComponentCraft = buildComponentCraft;
		if (!(buildComponentCraft.ItemBuildComponent is ItemBuildComponentCraft))
		{
			// Other components keep empty recipe lists and the default maximum qualities of 5.
			return;
		}
		ItemBuildComponentCraft itemBuildComponentCraft = (ItemBuildComponentCraft)buildComponentCraft.ItemBuildComponent;
		MaxUpgradeQuality = itemBuildComponentCraft.PSIBuildCraftInfo.MaxUpgradeLevel - 1;
		MaxDisassebmleQuality = itemBuildComponentCraft.PSIBuildCraftInfo.MaxUpgradeLevel;
		foreach (int itemIdsToCraft in itemBuildComponentCraft.PSIBuildCraftInfo.ItemIdsToCraft)
		{
			ItemResource itemByID = ItemDataBase.GetItemByID<ItemResource>(itemIdsToCraft);
			// Food items become COOK recipes, or ANIMALFEED when flagged as feed; every other item
			// becomes a CRAFT recipe. All three go into CraftItemsCraft.
			CraftItem craftItem = new CraftItem
			{
				CraftType = ((itemByID is ItemFood) ? ((((ItemFood)itemByID).PSIFood.IsAnimalFeed ? BuildComponentCraft.CRAFT_TYPE.ANIMALFEED : BuildComponentCraft.CRAFT_TYPE.COOK)) : BuildComponentCraft.CRAFT_TYPE.CRAFT),
				ProgressTime = itemByID.PSICraft.ProgressTime,
				SkillValue = itemByID.PSICraft.SkillValue,
				ItemUnit = ItemUnitResource.NewItemUnitResource(itemByID, itemByID.PSICraft.ItemCount)
			};
			// Each required unit becomes an input of the recipe.
			foreach (PSIItemUnit requiredUnit in itemByID.PSICraft.PropertyStructItemUnitsRequired)
			{
				craftItem.ItemUnitsCraft.Add(ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(requiredUnit.IDItem), requiredUnit.Count));
			}
			CraftItemsCraft.Add(craftItem);
		}
		foreach (int itemIdsToUpgrade in itemBuildComponentCraft.PSIBuildCraftInfo.ItemIdsToUpgrade)
		{
			ItemResource itemByID2 = ItemDataBase.GetItemByID<ItemResource>(itemIdsToUpgrade);
			// Upgrade recipes start from quality level 0 of the item's tables; jobs choose other
			// levels through CurrentQualitySearch.
			CraftItem upgradeItem = new CraftItem
			{
				CraftType = BuildComponentCraft.CRAFT_TYPE.UPGRADE,
				ProgressTime = itemByID2.PSIUpgrade.ProgressTimes[0],
				SkillValue = itemByID2.PSIUpgrade.SkillValues[0],
				ItemUnit = ItemUnitResource.NewItemUnitResource(itemByID2, 1)
			};
			// An upgrade takes two single units of the same item as input.
			for (int i = 0; i < 2; i++)
			{
				upgradeItem.ItemUnitsCraft.Add(ItemUnitResource.NewItemUnitResource(itemByID2, 1));
			}
			CraftItemsUpgrade.Add(upgradeItem);
		}
		foreach (int itemIdsToDismantle in itemBuildComponentCraft.PSIBuildCraftInfo.ItemIdsToDismantle)
		{
			ItemResource itemByID3 = ItemDataBase.GetItemByID<ItemResource>(itemIdsToDismantle);
			// Butcher items get BUTCHER; all others get DISMANTLE.
			CraftItem dismantleItem = new CraftItem
			{
				CraftType = ((itemByID3 is ItemButcher) ? BuildComponentCraft.CRAFT_TYPE.BUTCHER : BuildComponentCraft.CRAFT_TYPE.DISMANTLE),
				ProgressTime = itemByID3.PSIDismantle.ProgressTime,
				SkillValue = itemByID3.PSIDismantle.SkillValue,
				ItemUnit = ItemUnitResource.NewItemUnitResource(itemByID3, itemByID3.PSIDismantle.ItemCount)
			};
			// The input is the item itself in the dismantle count, the same unit as ItemUnit. The
			// spawned units become the outputs.
			dismantleItem.ItemUnitsCraft.Add(ItemUnitResource.NewItemUnitResource(itemByID3, itemByID3.PSIDismantle.ItemCount));
			foreach (PSIItemUnit spawnedUnit in itemByID3.PSIDismantle.PropertyStructItemUnitsSpawned)
			{
				dismantleItem.ItemUnitsDismantle.Add(ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(spawnedUnit.IDItem), spawnedUnit.Count));
			}
			CraftItemsDismantle.Add(dismantleItem);
			// Only butcher recipes get an item info list.
			if (!(itemByID3 is ItemButcher))
			{
				continue;
			}
			// Each item of the butcher type adds a type 0 entry, and colonist items add a type 1
			// entry as well, so one colonist yields two entries with the same ID.
			List<Item> butcherItemListSL = ItemDataBase.GetButcherItemListSL(((ItemButcher)itemByID3).PSIButcher.ButcherType);
			foreach (Item butcherItem in butcherItemListSL)
			{
				dismantleItem.ItemInfos.Add(new CraftItemInfo
				{
					ItemID = butcherItem.PSIItem.ID,
					Type = 0
				});
				if (butcherItem is ItemColonist)
				{
					dismantleItem.ItemInfos.Add(new CraftItemInfo
					{
						ItemID = butcherItem.PSIItem.ID,
						Type = 1
					});
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the job queue from a save record. It must run after Init, because each saved job is
	/// matched against the recipes in CraftItemsCraft and CraftItemsDismantle.
	/// </summary>
	public void Load(SaveBuildComponentCraft save)
	{
		for (int i = 0; i < save.SaveBuildComponentCraftJobs.Length; i++)
		{
			SaveBuildComponentCraftJob saveBuildComponentCraftJob = save.SaveBuildComponentCraftJobs[i];
			CraftItem craftItem = new CraftItem();
			craftItem.Load(saveBuildComponentCraftJob.SaveBuildComponentCraftItem);
			// Replaces the saved inputs with those of the current recipe for the same item,
			// matched by item reference.
			foreach (CraftItem recipe in CraftItemsCraft)
			{
				// A job that is neither DISMANTLE nor UPGRADE takes the inputs of a CRAFT recipe
				// for the same item and stops searching.
				if (craftItem.CraftType != BuildComponentCraft.CRAFT_TYPE.DISMANTLE && craftItem.CraftType != BuildComponentCraft.CRAFT_TYPE.UPGRADE && recipe.CraftType == BuildComponentCraft.CRAFT_TYPE.CRAFT && (object)recipe.ItemUnit.Item == craftItem.ItemUnit.Item)
				{
					craftItem.ItemUnitsCraft = new List<ItemUnitResource>(recipe.ItemUnitsCraft);
					break;
				}
				// Food jobs also take time and skill from the recipe. This branch does not break,
				// so the last matching recipe wins.
				if ((craftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.COOK || craftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.ANIMALFEED) && (object)recipe.ItemUnit.Item == craftItem.ItemUnit.Item)
				{
					craftItem.ItemUnitsCraft = new List<ItemUnitResource>(recipe.ItemUnitsCraft);
					craftItem.ProgressTime = recipe.ProgressTime;
					craftItem.SkillValue = recipe.SkillValue;
				}
			}
			CraftJob craftJob = new CraftJob
			{
				CraftItem = craftItem,
				ID = saveBuildComponentCraftJob.ID,
				Count = saveBuildComponentCraftJob.Count,
				IsInfinity = saveBuildComponentCraftJob.IsInfinity,
				QualityRange = saveBuildComponentCraftJob.QualityRange,
				CurrentQualitySearch = saveBuildComponentCraftJob.CurrentQualitySearch
			};
			// For saves flagged IsBeforeCheck, a butcher job is replaced with a fresh copy of the
			// current dismantle recipe for that item, and its item infos are reset to the recipe's
			// list. The loop does not break, so the last match is used. All other jobs keep their
			// saved item infos.
			if (save.IsBeforeCheck && craftItem.ItemUnit.Item is ItemButcher)
			{
				foreach (CraftItem dismantleRecipe in CraftItemsDismantle)
				{
					if ((object)dismantleRecipe.ItemUnit.Item == craftItem.ItemUnit.Item)
					{
						craftJob.CraftItem = dismantleRecipe.GetCopy();
						craftJob.ItemInfos = new List<CraftItemInfo>(craftJob.CraftItem.ItemInfos);
					}
				}
			}
			else
			{
				craftJob.ItemInfos = saveBuildComponentCraftJob.ItemInfos;
			}
			// Food jobs drop any item info whose ID is not among the items of the food types
			// listed in the produced food's cook infos. The cast expects food jobs to produce an
			// ItemFood, as Init sets up.
			if (craftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.COOK || craftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.ANIMALFEED)
			{
				for (int j = 0; j < craftJob.ItemInfos.Count; j++)
				{
					bool isInFoodTypes = false;
					for (int k = 0; k < ((ItemFood)craftJob.CraftItem.ItemUnit.Item).PSIFood.PSIFoodCookInfos.Count; k++)
					{
						PSIFoodCookInfo pSIFoodCookInfo = ((ItemFood)craftJob.CraftItem.ItemUnit.Item).PSIFood.PSIFoodCookInfos[k];
						List<Item> foodTypeItemListSL = ItemDataBase.GetFoodTypeItemListSL(pSIFoodCookInfo.FoodTypes);
						for (int l = 0; l < foodTypeItemListSL.Count; l++)
						{
							if (craftJob.ItemInfos[j].ItemID == foodTypeItemListSL[l].PSIItem.ID)
							{
								isInFoodTypes = true;
								break;
							}
						}
						if (isInFoodTypes)
						{
							break;
						}
					}
					if (!isInFoodTypes)
					{
						Log.Writeln("Removed Forbidden Cook Item: " + craftJob.ItemInfos[j].ItemID + " " + craftJob.CraftItem.ItemUnit.Item.PSIItem.ID);
						// j is decremented so the entry that slides into this index is checked
						// next.
						craftJob.ItemInfos.RemoveAt(j--);
					}
				}
			}
			CraftJobs.Add(craftJob);
		}
		// Resolved by ID only after every job is in CraftJobs; an ID with no matching job leaves
		// CurrentCraftJob null.
		if (save.SaveCurrentBuildComponentCraftJobID != -1)
		{
			CurrentCraftJob = GetCraftJobByID(save.SaveCurrentBuildComponentCraftJobID);
		}
	}

	/// <summary>
	/// Writes the queue in list order, so Load restores the same run order.
	/// </summary>
	public void Save(ref SaveBuildComponentCraft save)
	{
		save.SaveBuildComponentCraftJobs = new SaveBuildComponentCraftJob[CraftJobs.Count];
		for (int i = 0; i < save.SaveBuildComponentCraftJobs.Length; i++)
		{
			save.SaveBuildComponentCraftJobs[i] = new SaveBuildComponentCraftJob
			{
				ID = CraftJobs[i].ID,
				SaveBuildComponentCraftItem = CraftJobs[i].CraftItem.Save(),
				Count = CraftJobs[i].Count,
				Type = (int)CraftJobs[i].CraftItem.CraftType,
				IsInfinity = CraftJobs[i].IsInfinity,
				QualityRange = CraftJobs[i].QualityRange,
				CurrentQualitySearch = CraftJobs[i].CurrentQualitySearch,
				ItemInfos = CraftJobs[i].ItemInfos
			};
		}
		// -1 marks that no job is current, matching the check in Load.
		save.SaveCurrentBuildComponentCraftJobID = ((CurrentCraftJob != null) ? CurrentCraftJob.ID : (-1));
	}

	/// <summary>
	/// Prepares the new-job buffer for a chosen recipe. The count goes back to 1. UPGRADE gets a
	/// default range of 0 to MaxUpgradeQuality and DISMANTLE a range of 0 to 1. Item infos are
	/// copied from the recipe for butcher items and emptied otherwise. IsInfinity, and the range
	/// for other types, keep their previous values.
	/// </summary>
	public void ReInitCraftJobSet(CraftItem craftItem)
	{
		CraftJobSetT.CraftItem = craftItem;
		CraftJobSetT.Count = 1;
		if (craftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.UPGRADE)
		{
			CraftJobSetT.QualityRange = new Vector2Byte(0, (byte)MaxUpgradeQuality);
		}
		if (craftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.DISMANTLE)
		{
			CraftJobSetT.QualityRange = new Vector2Byte(0, 1);
		}
		CraftJobSetT.ItemInfos.Clear();
		if (craftItem.ItemUnit.Item is ItemButcher)
		{
			CraftJobSetT.ItemInfos = new List<CraftItemInfo>(craftItem.ItemInfos);
		}
	}

	/// <summary>
	/// Toggles entries in the new-job filter: each ID is removed if an entry with the same ID and
	/// type exists, otherwise added. An ID with combined info expands to all its combined item IDs,
	/// each toggled on its own. For example, with IDs 10 and 11 where only 10 is present, 10 is
	/// removed and 11 is added.
	/// </summary>
	public void ChangeCraftJobSetCookItems(int idSet, byte type)
	{
		List<int> itemIDs = new List<int> { idSet };
		ItemCombinedInfo itemCombinedInfoByID = ItemDataBase.GetItemCombinedInfoByID(idSet);
		if (itemCombinedInfoByID != null)
		{
			itemIDs = itemCombinedInfoByID.ItemsCombined;
		}
		foreach (int itemID in itemIDs)
		{
			bool wasRemoved = false;
			for (int i = 0; i < CraftJobSetT.ItemInfos.Count; i++)
			{
				CraftItemInfo craftItemInfo = CraftJobSetT.ItemInfos[i];
				// Only the first matching entry is removed.
				if (craftItemInfo.ItemID == itemID && craftItemInfo.Type == type)
				{
					CraftJobSetT.ItemInfos.RemoveAt(i);
					wasRemoved = true;
					break;
				}
			}
			if (!wasRemoved)
			{
				CraftJobSetT.ItemInfos.Add(new CraftItemInfo
				{
					ItemID = itemID,
					Type = type
				});
			}
		}
	}

	/// <summary>
	/// Adjusting the count turns off infinite runs. The result is kept within 1 to 999: 998 plus 5
	/// gives 999, and 1 minus 3 gives 1.
	/// </summary>
	public void ChangeCraftJobSetCount(int addValue)
	{
		CraftJobSetT.IsInfinity = false;
		CraftJobSetT.Count += addValue;
		CraftJobSetT.Count = Mathf.Clamp(CraftJobSetT.Count, 1, 999);
	}

	/// <summary>
	/// Same rules as ChangeCraftJobSetCount, with an absolute value.
	/// </summary>
	public void SetCraftJobSetCount(int count)
	{
		CraftJobSetT.IsInfinity = false;
		CraftJobSetT.Count = count;
		CraftJobSetT.Count = Mathf.Clamp(CraftJobSetT.Count, 1, 999);
	}

	public void SetCraftJobSetInfinity(bool isInfinity)
	{
		CraftJobSetT.IsInfinity = isInfinity;
	}

	public void SetCraftJobSetQualityRange(Vector2Byte qualityRange)
	{
		CraftJobSetT.QualityRange = qualityRange;
	}

	/// <summary>
	/// Loads the edit buffer from a queued job. The filter list is copied, so toggling it does not
	/// change the live job before the edit message is applied. The recipe itself is shared.
	/// </summary>
	public void SetCraftJobEditFromCraftJob(CraftJob craftJob)
	{
		CraftJobSetE.CraftItem = craftJob.CraftItem;
		CraftJobSetE.ID = craftJob.ID;
		CraftJobSetE.Count = craftJob.Count;
		CraftJobSetE.IsInfinity = craftJob.IsInfinity;
		CraftJobSetE.QualityRange = craftJob.QualityRange;
		CraftJobSetE.ItemInfos = new List<CraftItemInfo>(craftJob.ItemInfos);
	}

	/// <summary>
	/// Same clamping and infinity rule as for the new-job buffer.
	/// </summary>
	public void ChangeCraftJobEditCount(int addValue)
	{
		CraftJobSetE.IsInfinity = false;
		CraftJobSetE.Count += addValue;
		CraftJobSetE.Count = Mathf.Clamp(CraftJobSetE.Count, 1, 999);
	}

	public void SetCraftJobEditCount(int count)
	{
		CraftJobSetE.IsInfinity = false;
		CraftJobSetE.Count = count;
		CraftJobSetE.Count = Mathf.Clamp(CraftJobSetE.Count, 1, 999);
	}

	public void SetCraftJobEditInfinity(bool isInfinity)
	{
		CraftJobSetE.IsInfinity = isInfinity;
	}

	public void SetCraftJobEditQualityRange(Vector2Byte qualityRange)
	{
		CraftJobSetE.QualityRange = qualityRange;
	}

	/// <summary>
	/// Same toggle as ChangeCraftJobSetCookItems, applied to the edit buffer.
	/// </summary>
	public void SetCraftJobEditItemIdForbidden(int idSet, byte type)
	{
		List<int> itemIDs = new List<int> { idSet };
		ItemCombinedInfo itemCombinedInfoByID = ItemDataBase.GetItemCombinedInfoByID(idSet);
		if (itemCombinedInfoByID != null)
		{
			itemIDs = itemCombinedInfoByID.ItemsCombined;
		}
		foreach (int itemID in itemIDs)
		{
			bool wasRemoved = false;
			for (int i = 0; i < CraftJobSetE.ItemInfos.Count; i++)
			{
				CraftItemInfo craftItemInfo = CraftJobSetE.ItemInfos[i];
				if (craftItemInfo.ItemID == itemID && craftItemInfo.Type == type)
				{
					CraftJobSetE.ItemInfos.RemoveAt(i);
					wasRemoved = true;
					break;
				}
			}
			if (!wasRemoved)
			{
				CraftJobSetE.ItemInfos.Add(new CraftItemInfo
				{
					ItemID = itemID,
					Type = type
				});
			}
		}
	}

	/// <summary>
	/// Builds the add message from the new-job buffer. The component's job ID counter is
	/// post-incremented, so this message gets the current value and the next job gets one higher.
	/// </summary>
	public NTS_BuildComponentCraftAddCraftJob CreateNTSAddCraftJob()
	{
		return new NTS_BuildComponentCraftAddCraftJob
		{
			NTIdentityIDBuildComponent = BuildComponentCraft.NTIdentity.ID,
			CraftJobID = BuildComponentCraft.JobIDCounter++,
			CraftItemID = CraftJobSetT.CraftItem.ItemUnit.Item.PSIItem.ID,
			Count = CraftJobSetT.Count,
			IsInfinity = CraftJobSetT.IsInfinity,
			CraftType = (int)CraftJobSetT.CraftItem.CraftType,
			QualityRange = CraftJobSetT.QualityRange,
			ItemInfos = CraftJobSetT.ItemInfos.ToArray()
		};
	}

	/// <summary>
	/// Applies an add message. It finds the recipe by item ID and type, and ignores the message if
	/// there is no recipe or no item infos. Otherwise it queues a job holding a copy of the recipe.
	/// </summary>
	public void AddCraftJobFromNTS(NTS_BuildComponentCraftAddCraftJob nts)
	{
		CraftItem craftItemByItem = GetCraftItemByItem(nts.CraftItemID, (BuildComponentCraft.CRAFT_TYPE)nts.CraftType);
		if (craftItemByItem == null || nts.ItemInfos == null)
		{
			return;
		}
		Vector2Byte qualityRange = ClampQualityRange(craftItemByItem, nts.QualityRange);
		// Count and quality range are clamped here because the message values are used as
		// received. CurrentQualitySearch starts at the top of the clamped range.
		CraftJob craftJob = new CraftJob
		{
			ID = nts.CraftJobID,
			CraftItem = craftItemByItem.GetCopy(),
			Count = Mathf.Clamp(nts.Count, 1, 999),
			IsInfinity = nts.IsInfinity,
			QualityRange = qualityRange,
			CurrentQualitySearch = qualityRange.y,
			ItemInfos = new List<CraftItemInfo>(nts.ItemInfos)
		};
		CraftJobs.Add(craftJob);
	}

	/// <summary>
	/// Same steps as AddCraftJobFromNTS, taking the job data from an NTS_MoveCraftInfo record.
	/// </summary>
	public void AddCraftJobFromNTSMove(NTS_MoveBuildComponentInfo.NTS_MoveCraftInfo nts)
	{
		CraftItem craftItemByItem = GetCraftItemByItem(nts.CraftItemID, (BuildComponentCraft.CRAFT_TYPE)nts.CraftType);
		if (craftItemByItem == null || nts.ItemInfos == null)
		{
			return;
		}
		Vector2Byte qualityRange = ClampQualityRange(craftItemByItem, nts.QualityRange);
		CraftJob craftJob = new CraftJob
		{
			ID = nts.CraftJobID,
			CraftItem = craftItemByItem.GetCopy(),
			Count = Mathf.Clamp(nts.Count, 1, 999),
			IsInfinity = nts.IsInfinity,
			QualityRange = qualityRange,
			CurrentQualitySearch = qualityRange.y,
			ItemInfos = new List<CraftItemInfo>(nts.ItemInfos)
		};
		CraftJobs.Add(craftJob);
	}

	public NTS_BuildComponentCraftDeleteCraftJob CreateNTSDeleteCraftJob(CraftJob craftJob)
	{
		return new NTS_BuildComponentCraftDeleteCraftJob
		{
			NTIdentityIDBuildComponent = BuildComponentCraft.NTIdentity.ID,
			CraftJobID = craftJob.ID
		};
	}

	/// <summary>
	/// Builds the edit message from the edit buffer. The recipe is not sent, since an edit keeps
	/// the job's recipe.
	/// </summary>
	public NTS_BuildComponentCraftEditCraftJob CreateNTSEditCraftJob()
	{
		return new NTS_BuildComponentCraftEditCraftJob
		{
			NTIdentityIDBuildComponent = BuildComponentCraft.NTIdentity.ID,
			CraftJobID = CraftJobSetE.ID,
			Count = CraftJobSetE.Count,
			IsInfinity = CraftJobSetE.IsInfinity,
			QualityRange = CraftJobSetE.QualityRange,
			ItemInfos = CraftJobSetE.ItemInfos.ToArray()
		};
	}

	/// <summary>
	/// Returns false both for unknown IDs and for jobs that are not current.
	/// </summary>
	public bool IsCraftJobCurrentCraftJob(int id)
	{
		CraftJob craftJobByID = GetCraftJobByID(id);
		if (craftJobByID == null)
		{
			return false;
		}
		return craftJobByID == CurrentCraftJob;
	}

	/// <summary>
	/// Removes the job. If it was the current job, CurrentCraftJob is cleared, but no next job is
	/// selected here. Returns false for an unknown ID.
	/// </summary>
	public bool DeleteCraftJobFromNTS(NTS_BuildComponentCraftDeleteCraftJob nts)
	{
		CraftJob craftJobByID = GetCraftJobByID(nts.CraftJobID);
		if (craftJobByID == null)
		{
			return false;
		}
		CraftJobs.Remove(craftJobByID);
		if (CurrentCraftJob == craftJobByID)
		{
			CurrentCraftJob = null;
		}
		return true;
	}

	/// <summary>
	/// Applies an edit to the job with the message's ID, clamping count and upgrade quality range
	/// as AddCraftJobFromNTS does.
	/// </summary>
	public bool EditCraftJobFromNTS(NTS_BuildComponentCraftEditCraftJob nts)
	{
		CraftJob craftJobByID = GetCraftJobByID(nts.CraftJobID);
		if (craftJobByID == null || nts.ItemInfos == null)
		{
			return false;
		}
		craftJobByID.Count = Mathf.Clamp(nts.Count, 1, 999);
		craftJobByID.IsInfinity = nts.IsInfinity;
		craftJobByID.QualityRange = ClampQualityRange(craftJobByID.CraftItem, nts.QualityRange);
		craftJobByID.ItemInfos = new List<CraftItemInfo>(nts.ItemInfos);
		// If an upgrade job's search index falls outside the new range, it moves to the upper
		// bound; for example, index 4 with a new range of 0 to 2 becomes 2. If that job is
		// running, its progress restarts with that level's time.
		if (craftJobByID.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.UPGRADE && !ItemQualityManager.IsInQualityRange(craftJobByID.CurrentQualitySearch, craftJobByID.QualityRange))
		{
			craftJobByID.CurrentQualitySearch = craftJobByID.QualityRange.y;
			if (craftJobByID == CurrentCraftJob)
			{
				BuildComponentCraft.NTProgressController.ReInit(CurrentCraftJob.GetProgressTime());
			}
		}
		return true;
	}

	public NTS_BuildComponentCraftSwapCraftJob CreateNTSSwapCraftJob(int craftJobID0, int craftJobID1)
	{
		return new NTS_BuildComponentCraftSwapCraftJob
		{
			NTIdentityIDBuildComponent = BuildComponentCraft.NTIdentity.ID,
			CraftJobID0 = craftJobID0,
			CraftJobID1 = craftJobID1
		};
	}

	/// <summary>
	/// Exchanges the two jobs' positions in the queue; both must exist. Given the same ID twice,
	/// the order is unchanged.
	/// </summary>
	public bool SwapCraftJobFromNTS(NTS_BuildComponentCraftSwapCraftJob nts)
	{
		CraftJob craftJobByID = GetCraftJobByID(nts.CraftJobID0);
		CraftJob craftJobByID2 = GetCraftJobByID(nts.CraftJobID1);
		if (craftJobByID == null || craftJobByID2 == null)
		{
			return false;
		}
		int indexOfCraftJob = GetIndexOfCraftJob(craftJobByID);
		int indexOfCraftJob2 = GetIndexOfCraftJob(craftJobByID2);
		CraftJob value = CraftJobs[indexOfCraftJob];
		CraftJobs[indexOfCraftJob] = CraftJobs[indexOfCraftJob2];
		CraftJobs[indexOfCraftJob2] = value;
		return true;
	}

	/// <summary>
	/// Checks only that the job exists. It then drops whatever job is current and selects the first
	/// queued job, without removing any job.
	/// </summary>
	public bool CancelCraftJobFromNTS(NTS_BuildComponentCraftCancelCraftJob nts)
	{
		CraftJob craftJobByID = GetCraftJobByID(nts.CraftJobID);
		if (craftJobByID == null)
		{
			return false;
		}
		CurrentCraftJob = null;
		SelectNextCraftJob();
		return true;
	}

	/// <summary>
	/// Needs a current job, since it reads CurrentCraftJob.ID directly.
	/// </summary>
	public NTS_BuildComponentCraftCancelCraftJob CreateNTSCancelCraftJob()
	{
		return new NTS_BuildComponentCraftCancelCraftJob
		{
			NTIdentityIDBuildComponent = BuildComponentCraft.NTIdentity.ID,
			CraftJobID = CurrentCraftJob.ID
		};
	}

	/// <summary>
	/// Finds a recipe by produced item ID. CRAFT, COOK and ANIMALFEED search CraftItemsCraft, while
	/// DISMANTLE and BUTCHER search CraftItemsDismantle, matching the lists Init fills. The first
	/// ID match is returned without checking the recipe's own type, and any other type gives null.
	/// </summary>
	private CraftItem GetCraftItemByItem(int id, BuildComponentCraft.CRAFT_TYPE craftType)
	{
		if (craftType == BuildComponentCraft.CRAFT_TYPE.CRAFT)
		{
			foreach (CraftItem craftItem in CraftItemsCraft)
			{
				if (craftItem.ItemUnit.Item.PSIItem.ID == id)
				{
					return craftItem;
				}
			}
		}
		else if (craftType == BuildComponentCraft.CRAFT_TYPE.UPGRADE)
		{
			foreach (CraftItem craftItemsUpgrade in CraftItemsUpgrade)
			{
				if (craftItemsUpgrade.ItemUnit.Item.PSIItem.ID == id)
				{
					return craftItemsUpgrade;
				}
			}
		}
		else if (craftType == BuildComponentCraft.CRAFT_TYPE.COOK)
		{
			foreach (CraftItem craftItem in CraftItemsCraft)
			{
				if (craftItem.ItemUnit.Item.PSIItem.ID == id)
				{
					return craftItem;
				}
			}
		}
		else if (craftType == BuildComponentCraft.CRAFT_TYPE.ANIMALFEED)
		{
			foreach (CraftItem craftItem in CraftItemsCraft)
			{
				if (craftItem.ItemUnit.Item.PSIItem.ID == id)
				{
					return craftItem;
				}
			}
		}
		else if (craftType == BuildComponentCraft.CRAFT_TYPE.DISMANTLE)
		{
			foreach (CraftItem craftItemsDismantle in CraftItemsDismantle)
			{
				if (craftItemsDismantle.ItemUnit.Item.PSIItem.ID == id)
				{
					return craftItemsDismantle;
				}
			}
		}
		else if (craftType == BuildComponentCraft.CRAFT_TYPE.BUTCHER)
		{
			foreach (CraftItem craftItem in CraftItemsDismantle)
			{
				if (craftItem.ItemUnit.Item.PSIItem.ID == id)
				{
					return craftItem;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Linear search that returns the first job with the ID, or null.
	/// </summary>
	public CraftJob GetCraftJobByID(int id)
	{
		foreach (CraftJob craftJob in CraftJobs)
		{
			if (craftJob.ID == id)
			{
				return craftJob;
			}
		}
		return null;
	}

	private int GetIndexOfCraftJob(CraftJob craftJob)
	{
		return CraftJobs.IndexOf(craftJob);
	}

	/// <summary>
	/// Highest quality index valid in both upgrade tables: with 5 times and 4 skill values it is 3.
	/// Empty tables give -1.
	/// </summary>
	private int GetMaxUpgradeQualityIndex(CraftItem craftItem)
	{
		return Mathf.Min(craftItem.ItemUnit.Item.PSIUpgrade.ProgressTimes.Count(), craftItem.ItemUnit.Item.PSIUpgrade.SkillValues.Count()) - 1;
	}

	/// <summary>
	/// Limits both ends of an upgrade range to GetMaxUpgradeQualityIndex, raised to 0 when that is
	/// -1; for example, (1, 6) with a max of 3 becomes (1, 3). Other types pass through unchanged.
	/// </summary>
	private Vector2Byte ClampQualityRange(CraftItem craftItem, Vector2Byte qualityRange)
	{
		if (craftItem.CraftType != BuildComponentCraft.CRAFT_TYPE.UPGRADE)
		{
			return qualityRange;
		}
		int max = Mathf.Max(GetMaxUpgradeQualityIndex(craftItem), 0);
		return new Vector2Byte((byte)Mathf.Min(qualityRange.x, max), (byte)Mathf.Min(qualityRange.y, max));
	}

	/// <summary>
	/// Returns the neighbour above (earlier) or below (later) in the queue, or null at either end.
	/// A job not in the queue has index -1, so asking for the job below returns the first job.
	/// </summary>
	public CraftJob GetCraftJobUpDown(CraftJob craftJob, bool isUp)
	{
		int neighbourIndex = GetIndexOfCraftJob(craftJob) + ((!isUp) ? 1 : (-1));
		if (neighbourIndex < 0 || neighbourIndex >= CraftJobs.Count)
		{
			return null;
		}
		return CraftJobs[neighbourIndex];
	}

	/// <summary>
	/// Does nothing while a job is current or the queue is empty. Otherwise it starts the head of
	/// the queue and resets progress to its time.
	/// </summary>
	public void SelectNextCraftJob()
	{
		if (CurrentCraftJob != null || CraftJobs.Count == 0)
		{
			return;
		}
		CurrentCraftJob = CraftJobs[0];
		BuildComponentCraft.NTProgressController.ReInit(CurrentCraftJob.GetProgressTime());
	}

	/// <summary>
	/// Makes the given job current, even if another is running, and restarts progress.
	/// </summary>
	public void SelectSpecificCraftJob(int id)
	{
		CraftJob craftJobByID = GetCraftJobByID(id);
		if (craftJobByID == null)
		{
			return;
		}
		CurrentCraftJob = craftJobByID;
		BuildComponentCraft.NTProgressController.ReInit(CurrentCraftJob.GetProgressTime());
	}

	/// <summary>
	/// Sets the quality level an upgrade job works on; an index above GetMaxUpgradeQualityIndex is
	/// ignored. Progress restarts with the current job's time, which reflects the changed job only
	/// when that job is current.
	/// </summary>
	public void SelectUpgradeJobCurrentQualitySearch(int id, byte currentQualitySearch)
	{
		CraftJob craftJobByID = GetCraftJobByID(id);
		if (craftJobByID == null)
		{
			return;
		}
		if (craftJobByID.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.UPGRADE && currentQualitySearch > GetMaxUpgradeQualityIndex(craftJobByID.CraftItem))
		{
			return;
		}
		craftJobByID.CurrentQualitySearch = currentQualitySearch;
		BuildComponentCraft.NTProgressController.ReInit(CurrentCraftJob.GetProgressTime());
	}

	/// <summary>
	/// Ends one run of the current job, which must be set. A finite job loses one count and leaves
	/// the queue at zero; for example, count 1 becomes 0 and the job is removed. Selection then
	/// takes index 0, so a remaining job at the head of the queue runs again.
	/// </summary>
	public void FinishCurrentJob()
	{
		if (!CurrentCraftJob.IsInfinity)
		{
			CurrentCraftJob.Count--;
		}
		if (CurrentCraftJob.Count <= 0)
		{
			CraftJobs.Remove(CurrentCraftJob);
		}
		CurrentCraftJob = null;
		SelectNextCraftJob();
	}

	/// <summary>
	/// True only when a job is current and it heads the queue.
	/// </summary>
	public bool IsCurrentJobFirst()
	{
		if (CurrentCraftJob == null || CraftJobs.Count == 0)
		{
			return false;
		}
		if (CurrentCraftJob == CraftJobs[0])
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// True if any entry matches both the item ID and the type.
	/// </summary>
	public static bool ContainsItemInfo(List<CraftItemInfo> itemInfos, int itemID, byte type)
	{
		foreach (CraftItemInfo itemInfo in itemInfos)
		{
			if (itemInfo.ItemID == itemID && itemInfo.Type == type)
			{
				return true;
			}
		}
		return false;
	}
}
