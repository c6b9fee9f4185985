/*
 * Turns JSON definition files into item objects and registers each one in ItemDataBase. Every
 * loader builds a path with CreatePath, deserializes a container with LoadT, then for each entry
 * creates the matching item type. It fills that item in layers, from the shared base fields down
 * to the most specific ones, and hands it to ItemDataBase. The SM, FR, SR and SE groups load
 * synchronously in a single call. The regular item groups and the CTool group are coroutines that
 * yield once after each item. LoadItems runs the regular groups in a fixed sequence, advancing the
 * shared currentInitItems counter and posting a progress message before each group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static partial class ItemLoader
{
	/// <summary>
	/// Stores the result of JsonPSI.Convert rather than the JSON object itself, so the item keeps
	/// the converted sprinkler settings. The three build-component loaders below follow the same
	/// one-line pattern.
	/// </summary>
	private static void LoadJsonItemBuildComponentSprinkler(ItemBuildComponentSprinkler i, ItemLoader.JsonItems.JsonItemBuildComponentSprinkler j)
	{
		i.PSIBuildComponentSprinkler = ItemLoader.JsonPSI.Convert(j.JsonPSIBuildComponentSprinkler);
	}

	private static void LoadJsonItemBuildComponentColonyStone(ItemBuildComponentColonyStone i, ItemLoader.JsonItems.JsonItemBuildComponentColonyStone j)
	{
		i.PSIBuildComponentColonyStone = ItemLoader.JsonPSI.Convert(j.JsonPSIBuildComponentColonyStone);
	}

	/// <summary>
	/// The JSON field JsonPSIBuildResourceBurnInfo is converted and lands in
	/// PSIBuildResourceBurnInfo on the item.
	/// </summary>
	private static void LoadJsonItemBuildComponentResourceBurner(ItemBuildComponentResourceBurner i, ItemLoader.JsonItems.JsonItemBuildComponentResourceBurner j)
	{
		i.PSIBuildResourceBurnInfo = ItemLoader.JsonPSI.Convert(j.JsonPSIBuildResourceBurnInfo);
	}

	/// <summary>
	/// Reads the converted value from JsonPSIBuildComponentLightningProtector and writes it to the
	/// item member PSIBuildComponentLightingProtector, with the names exactly as declared.
	/// </summary>
	private static void LoadJsonItemBuildComponentLightningProtector(ItemBuildComponentLightningProtector i, ItemLoader.JsonItems.JsonItemBuildComponentLightningProtector j)
	{
		i.PSIBuildComponentLightingProtector = ItemLoader.JsonPSI.Convert(j.JsonPSIBuildComponentLightningProtector);
	}

	/// <summary>
	/// Loads every SM entry from the file at LOC_ITEMS_SM. It walks four lists in turn: special,
	/// temporary, expire and expectation. For each entry it builds the item type that matches the
	/// list, fills it and registers it with ItemDataBase.LoadItemSMInDataBase. Everything runs in
	/// one synchronous pass, with no yields.
	/// </summary>
	private static void LoadItemsSM()
	{
		string path = ItemLoader.CreatePath(ItemLoader.LOC_ITEMS_SM);
		// The container and all four lists must be non-null, because foreach over a null
		// collection throws. An empty list simply adds no items.
		ItemLoader.JsonItemsSMContrainer jsonItemsSMContrainer = ItemLoader.LoadT<ItemLoader.JsonItemsSMContrainer>(path);
		foreach (ItemLoader.JsonItemsSM.JsonItemSMSpecial j in jsonItemsSMContrainer.JsonItemsSMSpecial)
		{
			ItemSMSpecial itemSMSpecial = new ItemSMSpecial();
			// The shared fields are filled first and the subtype fields second. Any field that
			// both steps assign ends with the subtype's value.
			ItemLoader.LoadJsonItemSM(itemSMSpecial, j);
			ItemLoader.LoadJsonItemSMSpecial(itemSMSpecial, j);
			// The item is registered only after both fill steps, so the database never receives a
			// half-filled SM item.
			ItemDataBase.LoadItemSMInDataBase(itemSMSpecial);
		}
		foreach (ItemLoader.JsonItemsSM.JsonItemSMTemporary j2 in jsonItemsSMContrainer.JsonItemsSMTemporary)
		{
			ItemSMTemporary itemSMTemporary = new ItemSMTemporary();
			ItemLoader.LoadJsonItemSM(itemSMTemporary, j2);
			ItemLoader.LoadJsonItemSMTemporary(itemSMTemporary, j2);
			ItemDataBase.LoadItemSMInDataBase(itemSMTemporary);
		}
		foreach (ItemLoader.JsonItemsSM.JsonItemSMExpire j3 in jsonItemsSMContrainer.JsonItemsSMExpire)
		{
			ItemSMExpire itemSMExpire = new ItemSMExpire();
			ItemLoader.LoadJsonItemSM(itemSMExpire, j3);
			ItemLoader.LoadJsonItemSMExpire(itemSMExpire, j3);
			ItemDataBase.LoadItemSMInDataBase(itemSMExpire);
		}
		foreach (ItemLoader.JsonItemsSM.JsonItemSMExpectation j4 in jsonItemsSMContrainer.JsonItemsSMExpectation)
		{
			ItemSMExpectation itemSMExpectation = new ItemSMExpectation();
			ItemLoader.LoadJsonItemSM(itemSMExpectation, j4);
			ItemLoader.LoadJsonItemSMExpectation(itemSMExpectation, j4);
			ItemDataBase.LoadItemSMInDataBase(itemSMExpectation);
		}
	}

	/// <summary>
	/// Fills the fields common to all SM kinds. Title and Description are resolved through
	/// LanguageManager.GetEntry. The raw keys are also kept in TitleKey and DescriptionKey, so the
	/// item holds both the looked-up text and the key it came from. The description key is read
	/// from j.Msg.
	/// </summary>
	private static void LoadJsonItemSM(ItemSM i, ItemLoader.JsonItemsSM.JsonItemSM j)
	{
		i.ID = j.ID;
		i.Title = LanguageManager.GetEntry(j.Title);
		i.Description = LanguageManager.GetEntry(j.Msg);
		i.MoodValue = j.MoodValue;
		i.MoodSpan = j.MoodSpan;
		// MoodValues is assigned the same reference held by the JSON entry; no new collection is
		// created here.
		i.MoodValues = j.MoodValues;
		i.TitleKey = j.Title;
		i.DescriptionKey = j.Msg;
	}

	/// <summary>
	/// Adds the special-only data: extra localized titles plus MoodSpan, MoodValues and TimeExpire.
	/// Because this runs after LoadJsonItemSM, its MoodSpan and MoodValues assignments are the
	/// values that remain on the item.
	/// </summary>
	private static void LoadJsonItemSMSpecial(ItemSMSpecial i, ItemLoader.JsonItemsSM.JsonItemSMSpecial j)
	{
		// Appends one localized entry per key to i.Titles, in the same order as the keys. i.Titles
		// must already be a list, since Add is called on it directly. An empty key list adds
		// nothing. Existing entries are not cleared, so they are kept.
		for (int k = 0; k < j.Titles.Count; k++)
		{
			i.Titles.Add(LanguageManager.GetEntry(j.Titles[k]));
		}
		i.MoodSpan = j.MoodSpan;
		i.MoodValues = j.MoodValues;
		i.TimeExpire = j.TimeExpire;
	}

	/// <summary>
	/// A temporary SM only receives MoodValues on top of the shared fields.
	/// </summary>
	private static void LoadJsonItemSMTemporary(ItemSMTemporary i, ItemLoader.JsonItemsSM.JsonItemSMTemporary j)
	{
		i.MoodValues = j.MoodValues;
	}

	/// <summary>
	/// The expire kind adds TimeExpire, MaxStackCount and IsResetOnTrigger. The FR and SR expire
	/// loaders copy the same three fields.
	/// </summary>
	private static void LoadJsonItemSMExpire(ItemSMExpire i, ItemLoader.JsonItemsSM.JsonItemSMExpire j)
	{
		i.TimeExpire = j.TimeExpire;
		i.MaxStackCount = j.MaxStackCount;
		i.IsResetOnTrigger = j.IsResetOnTrigger;
	}

	/// <summary>
	/// An expectation SM gets no fields beyond the shared ones from LoadJsonItemSM.
	/// </summary>
	private static void LoadJsonItemSMExpectation(ItemSMExpectation i, ItemLoader.JsonItemsSM.JsonItemSMExpectation j)
	{
	}

	/// <summary>
	/// Loads FR entries from LOC_ITEMS_FR, special first and then expire. Each entry follows the
	/// same steps: create the item, fill the shared fields, fill the subtype fields, then register
	/// it with LoadItemFRInDataBase.
	/// </summary>
	private static void LoadItemsFR()
	{
		string path = ItemLoader.CreatePath(ItemLoader.LOC_ITEMS_FR);
		ItemLoader.JsonItemsFRContrainer jsonItemsFRContrainer = ItemLoader.LoadT<ItemLoader.JsonItemsFRContrainer>(path);
		foreach (ItemLoader.JsonItemsFR.JsonItemFRSpecial j in jsonItemsFRContrainer.JsonItemsFRSpecial)
		{
			ItemFRSpecial itemFRSpecial = new ItemFRSpecial();
			ItemLoader.LoadJsonItemFR(itemFRSpecial, j);
			ItemLoader.LoadJsonItemFRSpecial(itemFRSpecial, j);
			ItemDataBase.LoadItemFRInDataBase(itemFRSpecial);
		}
		foreach (ItemLoader.JsonItemsFR.JsonItemFRExpire j2 in jsonItemsFRContrainer.JsonItemsFRExpire)
		{
			ItemFRExpire itemFRExpire = new ItemFRExpire();
			ItemLoader.LoadJsonItemFR(itemFRExpire, j2);
			ItemLoader.LoadJsonItemFRExpire(itemFRExpire, j2);
			ItemDataBase.LoadItemFRInDataBase(itemFRExpire);
		}
	}

	/// <summary>
	/// The shared FR fields are ID, a localized Title, DiplomacyValue and DiplomacyValues. Unlike
	/// SM and SR, no description is set here.
	/// </summary>
	private static void LoadJsonItemFR(ItemFR i, ItemLoader.JsonItemsFR.JsonItemFR j)
	{
		i.ID = j.ID;
		i.Title = LanguageManager.GetEntry(j.Title);
		i.DiplomacyValue = j.DiplomacyValue;
		i.DiplomacyValues = j.DiplomacyValues;
	}

	/// <summary>
	/// A special FR carries only the shared fields.
	/// </summary>
	private static void LoadJsonItemFRSpecial(ItemFRSpecial i, ItemLoader.JsonItemsFR.JsonItemFRSpecial j)
	{
	}

	private static void LoadJsonItemFRExpire(ItemFRExpire i, ItemLoader.JsonItemsFR.JsonItemFRExpire j)
	{
		i.TimeExpire = j.TimeExpire;
		i.MaxStackCount = j.MaxStackCount;
		i.IsResetOnTrigger = j.IsResetOnTrigger;
	}

	/// <summary>
	/// Loads SR entries from LOC_ITEMS_SR in three lists: special, temporary and expire. Each goes
	/// through shared fill, subtype fill and LoadItemSRInDataBase, in that order.
	/// </summary>
	private static void LoadItemsSR()
	{
		string path = ItemLoader.CreatePath(ItemLoader.LOC_ITEMS_SR);
		ItemLoader.JsonItemsSRContrainer jsonItemsSRContrainer = ItemLoader.LoadT<ItemLoader.JsonItemsSRContrainer>(path);
		foreach (ItemLoader.JsonItemsSR.JsonItemSRSpecial j in jsonItemsSRContrainer.JsonItemsSRSpecial)
		{
			ItemSRSpecial itemSRSpecial = new ItemSRSpecial();
			ItemLoader.LoadJsonItemSR(itemSRSpecial, j);
			ItemLoader.LoadJsonItemSRSpecial(itemSRSpecial, j);
			ItemDataBase.LoadItemSRInDataBase(itemSRSpecial);
		}
		foreach (ItemLoader.JsonItemsSR.JsonItemSRTemporary j2 in jsonItemsSRContrainer.JsonItemsSRTemporary)
		{
			ItemSRTemporary itemSRTemporary = new ItemSRTemporary();
			ItemLoader.LoadJsonItemSR(itemSRTemporary, j2);
			ItemLoader.LoadJsonItemSRTemporary(itemSRTemporary, j2);
			ItemDataBase.LoadItemSRInDataBase(itemSRTemporary);
		}
		foreach (ItemLoader.JsonItemsSR.JsonItemSRExpire j3 in jsonItemsSRContrainer.JsonItemsSRExpire)
		{
			ItemSRExpire itemSRExpire = new ItemSRExpire();
			ItemLoader.LoadJsonItemSR(itemSRExpire, j3);
			ItemLoader.LoadJsonItemSRExpire(itemSRExpire, j3);
			ItemDataBase.LoadItemSRInDataBase(itemSRExpire);
		}
	}

	/// <summary>
	/// The shared SR fields are ID, RSValue, and a Title and Description resolved through
	/// LanguageManager. The description key here comes from j.Description, not from a Msg field as
	/// in SM.
	/// </summary>
	private static void LoadJsonItemSR(ItemSR i, ItemLoader.JsonItemsSR.JsonItemSR j)
	{
		i.ID = j.ID;
		i.Title = LanguageManager.GetEntry(j.Title);
		i.Description = LanguageManager.GetEntry(j.Description);
		i.RSValue = j.RSValue;
	}

	/// <summary>
	/// Copies the two flags that belong to special SR items.
	/// </summary>
	private static void LoadJsonItemSRSpecial(ItemSRSpecial i, ItemLoader.JsonItemsSR.JsonItemSRSpecial j)
	{
		i.IsShowAction0Trait = j.IsShowAction0Trait;
		i.IsShowAction1Trait = j.IsShowAction1Trait;
	}

	/// <summary>
	/// A temporary SR carries only the shared fields.
	/// </summary>
	private static void LoadJsonItemSRTemporary(ItemSRTemporary i, ItemLoader.JsonItemsSR.JsonItemSRTemporary j)
	{
	}

	private static void LoadJsonItemSRExpire(ItemSRExpire i, ItemLoader.JsonItemsSR.JsonItemSRExpire j)
	{
		i.TimeExpire = j.TimeExpire;
		i.IsResetOnTrigger = j.IsResetOnTrigger;
		i.MaxStackCount = j.MaxStackCount;
	}

	/// <summary>
	/// Loads SE entries from LOC_ITEMS_SE across seven lists: special, expire, poisoning, bleeding,
	/// burning, permanent and injury. Each entry is filled by LoadJsonItemSE, then by its
	/// kind-specific loader, then registered with LoadItemSEInDataBase.
	/// </summary>
	private static void LoadItemsSE()
	{
		string path = ItemLoader.CreatePath(ItemLoader.LOC_ITEMS_SE);
		ItemLoader.JsonItemsSEContrainer jsonItemsSEContrainer = ItemLoader.LoadT<ItemLoader.JsonItemsSEContrainer>(path);
		foreach (ItemLoader.JsonItemsSE.JsonItemSESpecial j in jsonItemsSEContrainer.JsonItemsSESpecial)
		{
			ItemSESpecial itemSESpecial = new ItemSESpecial();
			ItemLoader.LoadJsonItemSE(itemSESpecial, j);
			ItemLoader.LoadJsonItemSESpecial(itemSESpecial, j);
			ItemDataBase.LoadItemSEInDataBase(itemSESpecial);
		}
		foreach (ItemLoader.JsonItemsSE.JsonItemSEExpire j2 in jsonItemsSEContrainer.JsonItemsSEExpire)
		{
			ItemSEExpire itemSEExpire = new ItemSEExpire();
			ItemLoader.LoadJsonItemSE(itemSEExpire, j2);
			ItemLoader.LoadJsonItemSEExpire(itemSEExpire, j2);
			ItemDataBase.LoadItemSEInDataBase(itemSEExpire);
		}
		foreach (ItemLoader.JsonItemsSE.JsonItemSEPoisoning j3 in jsonItemsSEContrainer.JsonItemsSEPoisoning)
		{
			ItemSEPoisoning itemSEPoisoning = new ItemSEPoisoning();
			ItemLoader.LoadJsonItemSE(itemSEPoisoning, j3);
			ItemLoader.LoadJsonItemSEPoisoning(itemSEPoisoning, j3);
			ItemDataBase.LoadItemSEInDataBase(itemSEPoisoning);
		}
		foreach (ItemLoader.JsonItemsSE.JsonItemSEBleeding j4 in jsonItemsSEContrainer.JsonItemsSEBleeding)
		{
			ItemSEBleeding itemSEBleeding = new ItemSEBleeding();
			ItemLoader.LoadJsonItemSE(itemSEBleeding, j4);
			ItemLoader.LoadJsonItemSEBleeding(itemSEBleeding, j4);
			ItemDataBase.LoadItemSEInDataBase(itemSEBleeding);
		}
		foreach (ItemLoader.JsonItemsSE.JsonItemSEBurning j5 in jsonItemsSEContrainer.JsonItemsSEBurning)
		{
			ItemSEBurning itemSEBurning = new ItemSEBurning();
			ItemLoader.LoadJsonItemSE(itemSEBurning, j5);
			ItemLoader.LoadJsonItemSEBurning(itemSEBurning, j5);
			ItemDataBase.LoadItemSEInDataBase(itemSEBurning);
		}
		foreach (ItemLoader.JsonItemsSE.JsonItemSEPermanent j6 in jsonItemsSEContrainer.JsonItemsSEPermanent)
		{
			// Entries from the JsonItemsSEPermanent list are built as ItemSETemporary instances
			// and filled by LoadJsonItemSEPermanent.
			ItemSETemporary itemSETemporary = new ItemSETemporary();
			ItemLoader.LoadJsonItemSE(itemSETemporary, j6);
			ItemLoader.LoadJsonItemSEPermanent(itemSETemporary, j6);
			ItemDataBase.LoadItemSEInDataBase(itemSETemporary);
		}
		foreach (ItemLoader.JsonItemsSE.JsonItemSEInjury j7 in jsonItemsSEContrainer.JsonItemsSEInjury)
		{
			ItemSEInjury itemSEInjury = new ItemSEInjury();
			ItemLoader.LoadJsonItemSE(itemSEInjury, j7);
			ItemLoader.LoadJsonItemSEInjury(itemSEInjury, j7);
			ItemDataBase.LoadItemSEInDataBase(itemSEInjury);
		}
	}

	/// <summary>
	/// The shared SE fields are ID, a localized Title with its raw key kept in TitleKey, and two
	/// sprites. Both sprites are loaded through LoadSprite with the same second argument.
	/// </summary>
	private static void LoadJsonItemSE(ItemSE i, ItemLoader.JsonItemsSE.JsonItemSE j)
	{
		i.ID = j.ID;
		i.Title = LanguageManager.GetEntry(j.Title);
		i.Sprite = ItemLoader.LoadSprite(j.Sprite, false);
		i.SpriteBack = ItemLoader.LoadSprite(j.SpriteBack, false);
		i.TitleKey = j.Title;
	}

	private static void LoadJsonItemSESpecial(ItemSESpecial i, ItemLoader.JsonItemsSE.JsonItemSESpecial j)
	{
		// Builds the attribute list from the JSON infos, passing ATT_MOD_CAUSE.UNKNOWN and -1 as
		// the two extra arguments.
		i.NpcAttributeInfos = ItemLoader.GetNpcAttributeInfosList(j.JsonNpcAttributeInfos, NpcAttributeManager.ATT_MOD_CAUSE.UNKNOWN, -1);
	}

	/// <summary>
	/// The expire SE kind copies three limits: MaxTimeRecover, MaxDamage and MaxValue.
	/// </summary>
	private static void LoadJsonItemSEExpire(ItemSEExpire i, ItemLoader.JsonItemsSE.JsonItemSEExpire j)
	{
		i.MaxTimeRecover = j.MaxTimeRecover;
		i.MaxDamage = j.MaxDamage;
		i.MaxValue = j.MaxValue;
	}

	/// <summary>
	/// Poisoning has the largest set of fields. Type is mapped from its JSON key through
	/// ItemSEPoisoning.GetTypeOfKey. The mood, face, follow-up and overflow infos each go through
	/// JsonItemsSE.Convert.
	/// </summary>
	private static void LoadJsonItemSEPoisoning(ItemSEPoisoning i, ItemLoader.JsonItemsSE.JsonItemSEPoisoning j)
	{
		i.MaxRecoverTime = j.MaxRecoverTime;
		i.UpdateRate = j.UpdateRate;
		i.Type = ItemSEPoisoning.GetTypeOfKey(j.Type);
		i.UIPriority = j.UIPriority;
		i.IsMortal = j.IsMortal;
		i.StatusDamage = j.StatusDamage;
		i.StatusDamageFactor = j.StatusDamageFactor;
		i.ImmobilizedRange = j.ImmobilizedRange;
		i.IsReactingToHealingFactor = j.IsReactingToHealingFactor;
		// Unlike the special kind, which converts attribute infos with GetNpcAttributeInfosList,
		// poisoning keeps the JSON attribute infos as they are.
		i.JsonNpcAttributeInfos = j.JsonNpcAttributeInfos;
		i.ItemSEMoodInfluenceInfos = ItemLoader.JsonItemsSE.Convert(j.ItemSEMoodInfluenceInfos);
		i.ItemSEFaceInfluenceInfo = ItemLoader.JsonItemsSE.Convert(j.ItemSEFaceInfluenceInfo);
		i.ItemSEPoisoningFollowSE = ItemLoader.JsonItemsSE.Convert(j.ItemSEPoisoningFollowSE);
		i.ItemSEPoisoningOverFlowSE = ItemLoader.JsonItemsSE.Convert(j.ItemSEPoisoningOverFlowSE);
	}

	/// <summary>
	/// Bleeding adds only RecoverFactor.
	/// </summary>
	private static void LoadJsonItemSEBleeding(ItemSEBleeding i, ItemLoader.JsonItemsSE.JsonItemSEBleeding j)
	{
		i.RecoverFactor = j.RecoverFactor;
	}

	/// <summary>
	/// Burning appends localized titles in the same way as the SM special loader, then copies its
	/// shock and immobilize timings and RecoverFactor.
	/// </summary>
	private static void LoadJsonItemSEBurning(ItemSEBurning i, ItemLoader.JsonItemsSE.JsonItemSEBurning j)
	{
		for (int k = 0; k < j.Titles.Count; k++)
		{
			i.Titles.Add(LanguageManager.GetEntry(j.Titles[k]));
		}
		i.ShockTime = j.ShockTime;
		i.ImmobilizedTime = j.ImmobilizedTime;
		i.ImmobilizedWhenUnder = j.ImmobilizedWhenUnder;
		i.RecoverFactor = j.RecoverFactor;
	}

	/// <summary>
	/// LoadJsonItemSEPermanent sets nothing beyond the shared SE fields.
	/// </summary>
	private static void LoadJsonItemSEPermanent(ItemSETemporary i, ItemLoader.JsonItemsSE.JsonItemSEPermanent j)
	{
	}

	/// <summary>
	/// An injury SE carries only the shared fields.
	/// </summary>
	private static void LoadJsonItemSEInjury(ItemSEInjury i, ItemLoader.JsonItemsSE.JsonItemSEInjury j)
	{
	}

	/// <summary>
	/// Coroutine wrapper around the CTool load. When it is driven as a Unity coroutine, yielding
	/// the nested enumerator makes the wrapper wait until the CTool load has finished.
	/// </summary>
	private static IEnumerator LoadCItems()
	{
		yield return ItemLoader.LoadItemsCTool();
		yield break;
	}

	/// <summary>
	/// Reads CTool entries from LOC_ITEMS_CTOOLS, builds an ItemCTool for each and registers it
	/// with LoadItemCTInDataBase instead of the general item registry.
	/// </summary>
	private static IEnumerator LoadItemsCTool()
	{
		string readPath = ItemLoader.CreatePath(ItemLoader.LOC_ITEMS_CTOOLS);
		ItemLoader.JsonItemsCToolContrainer jc = ItemLoader.LoadT<ItemLoader.JsonItemsCToolContrainer>(readPath);
		foreach (ItemLoader.JsonItems.JsonItemCTool jsonItemCTool in jc.JsonItemsCTool)
		{
			ItemCTool i = new ItemCTool();
			ItemLoader.LoadJsonItemCTool(i, jsonItemCTool);
			ItemDataBase.LoadItemCTInDataBase(i);
			// Yielding null after each item spreads the load across frames, with one item per
			// step.
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// A CTool holds only a prefab, loaded by name through LoadPrefab, and its Key.
	/// </summary>
	private static void LoadJsonItemCTool(ItemCTool i, ItemLoader.JsonItems.JsonItemCTool j)
	{
		i.PrefabTool = ItemLoader.LoadPrefab(j.PrefabTool);
		i.Key = j.Key;
	}

	/// <summary>
	/// Runs the seventeen regular item groups one after another. The order is terrain trees, plants
	/// and rocks, then mineral resources, currency, quest objects, special, resources, ammo,
	/// medicine, consumables, butcher, weapons, equipment, clothes, animals and colonists. Each
	/// group is awaited before the next begins, and each is preceded by a progress message.
	/// </summary>
	private static IEnumerator LoadItems()
	{
		// The message shows the counter's value before the increment. For example, if
		// currentInitItems is 3, the text reads "[3/" followed by maxInitItems, and the counter
		// moves on to 4. This block advances the counter seventeen times in total.
		int step = ItemLoader.currentInitItems;
		ItemLoader.currentInitItems = step + 1;
		// The progress message is yielded before its group starts, so it appears ahead of that
		// group's work.
		yield return MainManager.CreateMsg("Load item files [" + step + "/" + ItemLoader.maxInitItems + "]...", 0.6f);
		yield return ItemLoader.LoadItemTerrainTrees();
		step = ItemLoader.currentInitItems;
		ItemLoader.currentInitItems = step + 1;
		yield return MainManager.CreateMsg("Load item files [" + step + "/" + ItemLoader.maxInitItems + "]...", 0.6f);
		yield return ItemLoader.LoadItemTerrainPlants();
		step = ItemLoader.currentInitItems;
		ItemLoader.currentInitItems = step + 1;
		yield return MainManager.CreateMsg("Load item files [" + step + "/" + ItemLoader.maxInitItems + "]...", 0.6f);
		yield return ItemLoader.LoadItemTerrainRocks();
		step = ItemLoader.currentInitItems;
		ItemLoader.currentInitItems = step + 1;
		yield return MainManager.CreateMsg("Load item files [" + step + "/" + ItemLoader.maxInitItems + "]...", 0.6f);
		yield return ItemLoader.LoadItemMineralResources();
		step = ItemLoader.currentInitItems;
		ItemLoader.currentInitItems = step + 1;
		yield return MainManager.CreateMsg("Load item files [" + step + "/" + ItemLoader.maxInitItems + "]...", 0.6f);
		yield return ItemLoader.LoadItemCurrency();
		step = ItemLoader.currentInitItems;
		ItemLoader.currentInitItems = step + 1;
		yield return MainManager.CreateMsg("Load item files [" + step + "/" + ItemLoader.maxInitItems + "]...", 0.6f);
		yield return ItemLoader.LoadItemQuestObjects();
		step = ItemLoader.currentInitItems;
		ItemLoader.currentInitItems = step + 1;
		yield return MainManager.CreateMsg("Load item files [" + step + "/" + ItemLoader.maxInitItems + "]...", 0.6f);
		yield return ItemLoader.LoadItemSpecial();
		step = ItemLoader.currentInitItems;
		ItemLoader.currentInitItems = step + 1;
		yield return MainManager.CreateMsg("Load item files [" + step + "/" + ItemLoader.maxInitItems + "]...", 0.6f);
		yield return ItemLoader.LoadItemResources();
		step = ItemLoader.currentInitItems;
		ItemLoader.currentInitItems = step + 1;
		yield return MainManager.CreateMsg("Load item files [" + step + "/" + ItemLoader.maxInitItems + "]...", 0.6f);
		yield return ItemLoader.LoadItemAmmos();
		step = ItemLoader.currentInitItems;
		ItemLoader.currentInitItems = step + 1;
		yield return MainManager.CreateMsg("Load item files [" + step + "/" + ItemLoader.maxInitItems + "]...", 0.6f);
		yield return ItemLoader.LoadItemMedicine();
		step = ItemLoader.currentInitItems;
		ItemLoader.currentInitItems = step + 1;
		yield return MainManager.CreateMsg("Load item files [" + step + "/" + ItemLoader.maxInitItems + "]...", 0.6f);
		yield return ItemLoader.LoadItemConsumables();
		step = ItemLoader.currentInitItems;
		ItemLoader.currentInitItems = step + 1;
		yield return MainManager.CreateMsg("Load item files [" + step + "/" + ItemLoader.maxInitItems + "]...", 0.6f);
		yield return ItemLoader.LoadItemButcher();
		step = ItemLoader.currentInitItems;
		ItemLoader.currentInitItems = step + 1;
		yield return MainManager.CreateMsg("Load item files [" + step + "/" + ItemLoader.maxInitItems + "]...", 0.6f);
		yield return ItemLoader.LoadItemWeapons();
		step = ItemLoader.currentInitItems;
		ItemLoader.currentInitItems = step + 1;
		yield return MainManager.CreateMsg("Load item files [" + step + "/" + ItemLoader.maxInitItems + "]...", 0.6f);
		yield return ItemLoader.LoadItemEquipment();
		step = ItemLoader.currentInitItems;
		ItemLoader.currentInitItems = step + 1;
		yield return MainManager.CreateMsg("Load item files [" + step + "/" + ItemLoader.maxInitItems + "]...", 0.6f);
		yield return ItemLoader.LoadItemClothes();
		step = ItemLoader.currentInitItems;
		ItemLoader.currentInitItems = step + 1;
		yield return MainManager.CreateMsg("Load item files [" + step + "/" + ItemLoader.maxInitItems + "]...", 0.6f);
		yield return ItemLoader.LoadItemAnimals();
		step = ItemLoader.currentInitItems;
		ItemLoader.currentInitItems = step + 1;
		yield return MainManager.CreateMsg("Load item files [" + step + "/" + ItemLoader.maxInitItems + "]...", 0.6f);
		// Colonists are the last group; after their load finishes the whole sequence ends.
		yield return ItemLoader.LoadItemColonists();
		yield break;
	}

	/// <summary>
	/// Reads medicine entries into ItemMedicine objects. Each is filled in three layers (the base
	/// item, the resource layer and the medicine fields) and then registered with
	/// LoadItemInDataBase.
	/// </summary>
	private static IEnumerator LoadItemMedicine()
	{
		string readPath = ItemLoader.CreatePath(ItemLoader.LOC_ITEMS_MEDICINE);
		ItemLoader.JsonItemsMedicineContainer jc = ItemLoader.LoadT<ItemLoader.JsonItemsMedicineContainer>(readPath);
		foreach (ItemLoader.JsonItems.JsonItemMedicine jsonItemMedicine in jc.JsonItemsMedicine)
		{
			ItemMedicine i = new ItemMedicine();
			ItemLoader.LoadJsonItem(i, jsonItemMedicine);
			ItemLoader.LoadJsonItemResource(i, jsonItemMedicine);
			ItemLoader.LoadJsonItemMedicine(i, jsonItemMedicine);
			ItemDataBase.LoadItemInDataBase(i);
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Reads the JsonItemsResource list from LOC_ITEMS_RESOURCES. The resulting ItemResourceNormal
	/// objects get only the base and resource layers.
	/// </summary>
	private static IEnumerator LoadItemResources()
	{
		string readPath = ItemLoader.CreatePath(ItemLoader.LOC_ITEMS_RESOURCES);
		ItemLoader.JsonItemsResourceContrainer jc = ItemLoader.LoadT<ItemLoader.JsonItemsResourceContrainer>(readPath);
		foreach (ItemLoader.JsonItems.JsonItemResource jsonItemResource in jc.JsonItemsResource)
		{
			ItemResourceNormal i = new ItemResourceNormal();
			ItemLoader.LoadJsonItem(i, jsonItemResource);
			ItemLoader.LoadJsonItemResource(i, jsonItemResource);
			ItemDataBase.LoadItemInDataBase(i);
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Uses the same container type as resources but reads a different file, LOC_ITEMS_CURRENCY,
	/// and a different list, JsonItemsCurrency.
	/// </summary>
	private static IEnumerator LoadItemCurrency()
	{
		string readPath = ItemLoader.CreatePath(ItemLoader.LOC_ITEMS_CURRENCY);
		ItemLoader.JsonItemsResourceContrainer jc = ItemLoader.LoadT<ItemLoader.JsonItemsResourceContrainer>(readPath);
		foreach (ItemLoader.JsonItems.JsonItemCurrency jsonItemCurrency in jc.JsonItemsCurrency)
		{
			ItemCurrency i = new ItemCurrency();
			ItemLoader.LoadJsonItem(i, jsonItemCurrency);
			ItemLoader.LoadJsonItemResource(i, jsonItemCurrency);
			ItemLoader.LoadJsonItemCurrency(i, jsonItemCurrency);
			ItemDataBase.LoadItemInDataBase(i);
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Quest objects also come from a resource container file, read from its JsonItemQuestObject
	/// list.
	/// </summary>
	private static IEnumerator LoadItemQuestObjects()
	{
		string readPath = ItemLoader.CreatePath(ItemLoader.LOC_ITEMS_QUESTS);
		ItemLoader.JsonItemsResourceContrainer jc = ItemLoader.LoadT<ItemLoader.JsonItemsResourceContrainer>(readPath);
		foreach (ItemLoader.JsonItems.JsonItemQuestObject jsonItemQuestObject in jc.JsonItemQuestObject)
		{
			ItemQuestObject i = new ItemQuestObject();
			ItemLoader.LoadJsonItem(i, jsonItemQuestObject);
			ItemLoader.LoadJsonItemResource(i, jsonItemQuestObject);
			ItemLoader.LoadJsonItemQuestObject(i, jsonItemQuestObject);
			ItemDataBase.LoadItemInDataBase(i);
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Special items are read from the JsonItemSpecial list of the file at LOC_ITEMS_SPECIAL.
	/// </summary>
	private static IEnumerator LoadItemSpecial()
	{
		string readPath = ItemLoader.CreatePath(ItemLoader.LOC_ITEMS_SPECIAL);
		ItemLoader.JsonItemsResourceContrainer jc = ItemLoader.LoadT<ItemLoader.JsonItemsResourceContrainer>(readPath);
		foreach (ItemLoader.JsonItems.JsonItemSpecial jsonItemSpecial in jc.JsonItemSpecial)
		{
			ItemSpecial i = new ItemSpecial();
			ItemLoader.LoadJsonItem(i, jsonItemSpecial);
			ItemLoader.LoadJsonItemResource(i, jsonItemSpecial);
			ItemLoader.LoadJsonItemSpecial(i, jsonItemSpecial);
			ItemDataBase.LoadItemInDataBase(i);
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// The ammo file feeds two lists. Plain entries become ItemResourceNormal exactly as in
	/// LoadItemResources. Rocket entries become ItemRocket with an extra rocket layer.
	/// </summary>
	private static IEnumerator LoadItemAmmos()
	{
		string readPath = ItemLoader.CreatePath(ItemLoader.LOC_ITEMS_AMMO);
		ItemLoader.JsonItemsResourceContrainer jc = ItemLoader.LoadT<ItemLoader.JsonItemsResourceContrainer>(readPath);
		foreach (ItemLoader.JsonItems.JsonItemResource jsonItemResource in jc.JsonItemsResource)
		{
			ItemResourceNormal i = new ItemResourceNormal();
			ItemLoader.LoadJsonItem(i, jsonItemResource);
			ItemLoader.LoadJsonItemResource(i, jsonItemResource);
			ItemDataBase.LoadItemInDataBase(i);
			yield return null;
		}
		// Rockets are read only after every plain ammo entry has been registered.
		foreach (ItemLoader.JsonItems.JsonItemRocket jsonItemRocket in jc.JsonItemsRocket)
		{
			ItemRocket i2 = new ItemRocket();
			ItemLoader.LoadJsonItem(i2, jsonItemRocket);
			ItemLoader.LoadJsonItemResource(i2, jsonItemRocket);
			ItemLoader.LoadJsonItemRocket(i2, jsonItemRocket);
			ItemDataBase.LoadItemInDataBase(i2);
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Food and substance entries both share a consumable layer, applied between the resource layer
	/// and their own fields.
	/// </summary>
	private static IEnumerator LoadItemConsumables()
	{
		string readPath = ItemLoader.CreatePath(ItemLoader.LOC_ITEMS_FOOD);
		ItemLoader.JsonItemsFoodContrainer jc = ItemLoader.LoadT<ItemLoader.JsonItemsFoodContrainer>(readPath);
		foreach (ItemLoader.JsonItems.JsonItemFood jsonItemFood in jc.JsonItemsFood)
		{
			ItemFood i = new ItemFood();
			ItemLoader.LoadJsonItem(i, jsonItemFood);
			ItemLoader.LoadJsonItemResource(i, jsonItemFood);
			// The consumable layer runs before LoadJsonItemFood. Where the two assign the same
			// field, the food value is the one kept.
			ItemLoader.LoadJsonItemConsumable(i, jsonItemFood);
			ItemLoader.LoadJsonItemFood(i, jsonItemFood);
			ItemDataBase.LoadItemInDataBase(i);
			yield return null;
		}
		foreach (ItemLoader.JsonItems.JsonItemSubstance jsonItemSubstance in jc.JsonItemsSubstance)
		{
			ItemSubstance i2 = new ItemSubstance();
			ItemLoader.LoadJsonItem(i2, jsonItemSubstance);
			ItemLoader.LoadJsonItemResource(i2, jsonItemSubstance);
			ItemLoader.LoadJsonItemConsumable(i2, jsonItemSubstance);
			ItemLoader.LoadJsonItemSubstance(i2, jsonItemSubstance);
			ItemDataBase.LoadItemInDataBase(i2);
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Butcher entries are filled with the base, resource and butcher layers, then registered.
	/// </summary>
	private static IEnumerator LoadItemButcher()
	{
		string readPath = ItemLoader.CreatePath(ItemLoader.LOC_ITEMS_BUTCHER);
		ItemLoader.JsonItemsButcherContrainer jc = ItemLoader.LoadT<ItemLoader.JsonItemsButcherContrainer>(readPath);
		foreach (ItemLoader.JsonItems.JsonItemButcher jsonItemButcher in jc.JsonItemsButcher)
		{
			ItemButcher i = new ItemButcher();
			ItemLoader.LoadJsonItem(i, jsonItemButcher);
			ItemLoader.LoadJsonItemResource(i, jsonItemButcher);
			ItemLoader.LoadJsonItemButcher(i, jsonItemButcher);
			ItemDataBase.LoadItemInDataBase(i);
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Reads body armor from the LOC_ITEMS_EQUIPMENT file using the weapon container type. Each
	/// entry gets the base, resource, equipment and armor layers.
	/// </summary>
	private static IEnumerator LoadItemEquipment()
	{
		string readPath = ItemLoader.CreatePath(ItemLoader.LOC_ITEMS_EQUIPMENT);
		ItemLoader.JsonItemsWeaponContrainer jc = ItemLoader.LoadT<ItemLoader.JsonItemsWeaponContrainer>(readPath);
		foreach (ItemLoader.JsonItems.JsonItemBodyArmor jsonItemBodyArmor in jc.JsonItemsBodyArmor)
		{
			ItemBodyArmor i = new ItemBodyArmor();
			ItemLoader.LoadJsonItem(i, jsonItemBodyArmor);
			ItemLoader.LoadJsonItemResource(i, jsonItemBodyArmor);
			ItemLoader.LoadJsonItemEquipment(i, jsonItemBodyArmor);
			ItemLoader.LoadJsonItemBodyArmor(i, jsonItemBodyArmor);
			ItemDataBase.LoadItemInDataBase(i);
			yield return null;
		}
		// After the loop ends, one more frame is yielded before the coroutine finishes.
		yield return null;
		yield break;
	}

	/// <summary>
	/// Loads every weapon family from LOC_ITEMS_WEAPONS, one list after another. Melee and block
	/// weapons get the base, resource and equipment layers plus their own fields. All ranged
	/// families also pass through LoadJsonItemWeaponRange before their family-specific loader.
	/// </summary>
	private static IEnumerator LoadItemWeapons()
	{
		string readPath = ItemLoader.CreatePath(ItemLoader.LOC_ITEMS_WEAPONS);
		ItemLoader.JsonItemsWeaponContrainer jc = ItemLoader.LoadT<ItemLoader.JsonItemsWeaponContrainer>(readPath);
		foreach (ItemLoader.JsonItems.JsonItemWeaponMeele jsonItemWeaponMeele in jc.JsonItemsWeaponMeele)
		{
			ItemWeaponMelee i = new ItemWeaponMelee();
			ItemLoader.LoadJsonItem(i, jsonItemWeaponMeele);
			ItemLoader.LoadJsonItemResource(i, jsonItemWeaponMeele);
			ItemLoader.LoadJsonItemEquipment(i, jsonItemWeaponMeele);
			ItemLoader.LoadJsonItemWeaponMelee(i, jsonItemWeaponMeele);
			ItemDataBase.LoadItemInDataBase(i);
			yield return null;
		}
		foreach (ItemLoader.JsonItems.JsonItemWeaponBlock jsonItemWeaponBlock in jc.JsonItemsWeaponBlock)
		{
			ItemWeaponBlock i2 = new ItemWeaponBlock();
			ItemLoader.LoadJsonItem(i2, jsonItemWeaponBlock);
			ItemLoader.LoadJsonItemResource(i2, jsonItemWeaponBlock);
			ItemLoader.LoadJsonItemEquipment(i2, jsonItemWeaponBlock);
			ItemLoader.LoadJsonItemWeaponBlock(i2, jsonItemWeaponBlock);
			ItemDataBase.LoadItemInDataBase(i2);
			yield return null;
		}
		// The plain ranged weapon gets the shared ranged layer and nothing more specific.
		foreach (ItemLoader.JsonItems.JsonItemWeaponRange jsonItemWeaponRange in jc.JsonItemsWeaponRange)
		{
			ItemWeaponRange i3 = new ItemWeaponRange();
			ItemLoader.LoadJsonItem(i3, jsonItemWeaponRange);
			ItemLoader.LoadJsonItemResource(i3, jsonItemWeaponRange);
			ItemLoader.LoadJsonItemEquipment(i3, jsonItemWeaponRange);
			ItemLoader.LoadJsonItemWeaponRange(i3, jsonItemWeaponRange);
			ItemDataBase.LoadItemInDataBase(i3);
			yield return null;
		}
		foreach (ItemLoader.JsonItems.JsonItemWeaponRangeBow jsonItemWeaponRangeBow in jc.JsonItemsWeaponRangeBow)
		{
			ItemWeaponRangeBow i4 = new ItemWeaponRangeBow();
			ItemLoader.LoadJsonItem(i4, jsonItemWeaponRangeBow);
			ItemLoader.LoadJsonItemResource(i4, jsonItemWeaponRangeBow);
			ItemLoader.LoadJsonItemEquipment(i4, jsonItemWeaponRangeBow);
			// The ranged layer is applied before the bow-specific one. The gun, minigun, RPG,
			// flamethrower and throw lists below follow the same ordering.
			ItemLoader.LoadJsonItemWeaponRange(i4, jsonItemWeaponRangeBow);
			ItemLoader.LoadJsonItemWeaponRangeBow(i4, jsonItemWeaponRangeBow);
			ItemDataBase.LoadItemInDataBase(i4);
			yield return null;
		}
		foreach (ItemLoader.JsonItems.JsonItemWeaponRangeGun jsonItemWeaponRangeGun in jc.JsonItemsWeaponRangeGun)
		{
			ItemWeaponRangeGun i5 = new ItemWeaponRangeGun();
			ItemLoader.LoadJsonItem(i5, jsonItemWeaponRangeGun);
			ItemLoader.LoadJsonItemResource(i5, jsonItemWeaponRangeGun);
			ItemLoader.LoadJsonItemEquipment(i5, jsonItemWeaponRangeGun);
			ItemLoader.LoadJsonItemWeaponRange(i5, jsonItemWeaponRangeGun);
			ItemLoader.LoadJsonItemWeaponRangeGun(i5, jsonItemWeaponRangeGun);
			ItemDataBase.LoadItemInDataBase(i5);
			yield return null;
		}
		foreach (ItemLoader.JsonItems.JsonItemWeaponRangeMiniGun jsonItemWeaponRangeMiniGun in jc.JsonItemsWeaponRangeMiniGun)
		{
			ItemWeaponRangeMiniGun i6 = new ItemWeaponRangeMiniGun();
			ItemLoader.LoadJsonItem(i6, jsonItemWeaponRangeMiniGun);
			ItemLoader.LoadJsonItemResource(i6, jsonItemWeaponRangeMiniGun);
			ItemLoader.LoadJsonItemEquipment(i6, jsonItemWeaponRangeMiniGun);
			ItemLoader.LoadJsonItemWeaponRange(i6, jsonItemWeaponRangeMiniGun);
			ItemLoader.LoadJsonItemWeaponRangeMiniGun(i6, jsonItemWeaponRangeMiniGun);
			ItemDataBase.LoadItemInDataBase(i6);
			yield return null;
		}
		foreach (ItemLoader.JsonItems.JsonItemWeaponRangeRPG jsonItemWeaponRangeRPG in jc.JsonItemsWeaponRangeRPG)
		{
			ItemWeaponRangeRPG i7 = new ItemWeaponRangeRPG();
			ItemLoader.LoadJsonItem(i7, jsonItemWeaponRangeRPG);
			ItemLoader.LoadJsonItemResource(i7, jsonItemWeaponRangeRPG);
			ItemLoader.LoadJsonItemEquipment(i7, jsonItemWeaponRangeRPG);
			ItemLoader.LoadJsonItemWeaponRange(i7, jsonItemWeaponRangeRPG);
			ItemLoader.LoadJsonItemWeaponRangeRPG(i7, jsonItemWeaponRangeRPG);
			ItemDataBase.LoadItemInDataBase(i7);
			yield return null;
		}
		foreach (ItemLoader.JsonItems.JsonItemWeaponRangeFlamethrower jsonItemWeaponRangeFlamethrower in jc.JsonItemsWeaponRangeFlamethrower)
		{
			ItemWeaponRangeFlamethrower i8 = new ItemWeaponRangeFlamethrower();
			ItemLoader.LoadJsonItem(i8, jsonItemWeaponRangeFlamethrower);
			ItemLoader.LoadJsonItemResource(i8, jsonItemWeaponRangeFlamethrower);
			ItemLoader.LoadJsonItemEquipment(i8, jsonItemWeaponRangeFlamethrower);
			ItemLoader.LoadJsonItemWeaponRange(i8, jsonItemWeaponRangeFlamethrower);
			ItemLoader.LoadJsonItemWeaponRangeFlamethrower(i8, jsonItemWeaponRangeFlamethrower);
			ItemDataBase.LoadItemInDataBase(i8);
			yield return null;
		}
		foreach (ItemLoader.JsonItems.JsonItemWeaponRangeThrow jsonItemWeaponRangeThrow in jc.JsonItemsWeaponRangeThrow)
		{
			ItemWeaponRangeThrow i9 = new ItemWeaponRangeThrow();
			ItemLoader.LoadJsonItem(i9, jsonItemWeaponRangeThrow);
			ItemLoader.LoadJsonItemResource(i9, jsonItemWeaponRangeThrow);
			ItemLoader.LoadJsonItemEquipment(i9, jsonItemWeaponRangeThrow);
			ItemLoader.LoadJsonItemWeaponRange(i9, jsonItemWeaponRangeThrow);
			ItemLoader.LoadJsonItemWeaponRangeThrow(i9, jsonItemWeaponRangeThrow);
			ItemDataBase.LoadItemInDataBase(i9);
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Clothes skip the resource layer: only the base item fields and the clothes fields are set.
	/// </summary>
	private static IEnumerator LoadItemClothes()
	{
		string readPath = ItemLoader.CreatePath(ItemLoader.LOC_ITEMS_CLOTHES);
		ItemLoader.JsonItemsClothesContrainer jc = ItemLoader.LoadT<ItemLoader.JsonItemsClothesContrainer>(readPath);
		foreach (ItemLoader.JsonItems.JsonItemClothes jsonItemClothes in jc.JsonItemsClothes)
		{
			ItemClothes i = new ItemClothes();
			ItemLoader.LoadJsonItem(i, jsonItemClothes);
			// Clothes go straight from the base item layer to their own fields.
			ItemLoader.LoadJsonItemClothes(i, jsonItemClothes);
			ItemDataBase.LoadItemInDataBase(i);
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Loads grass and plant terrain items without a resource layer, grass first. Each item is
	/// registered and one frame is yielded per item.
	/// </summary>
	private static IEnumerator LoadItemTerrainPlants()
	{
		string readPath = ItemLoader.CreatePath(ItemLoader.LOC_TERRAINPLANTS);
		ItemLoader.JsonItemsTerrainPlantContrainer jc = ItemLoader.LoadT<ItemLoader.JsonItemsTerrainPlantContrainer>(readPath);
		foreach (ItemLoader.JsonItems.JsonItemTerrainGrass jsonItemTerrainGrass in jc.JsonItemsTerrainGrass)
		{
			ItemTerrainGrass i = new ItemTerrainGrass();
			ItemLoader.LoadJsonItem(i, jsonItemTerrainGrass);
			ItemLoader.LoadJsonItemTerrainPlantGrass(i, jsonItemTerrainGrass);
			ItemDataBase.LoadItemInDataBase(i);
			yield return null;
		}
		foreach (ItemLoader.JsonItems.JsonItemTerrainPlant jsonItemTerrainPlant in jc.JsonItemsTerrainPlant)
		{
			ItemTerrainPlant i2 = new ItemTerrainPlant();
			ItemLoader.LoadJsonItem(i2, jsonItemTerrainPlant);
			ItemLoader.LoadJsonItemTerrainPlant(i2, jsonItemTerrainPlant);
			ItemDataBase.LoadItemInDataBase(i2);
			yield return null;
		}
		// TerrainVegetationManager.LoadPlantsFromItemLoader is started only after both loops have
		// registered every grass and plant item, and it is awaited before this coroutine ends.
		yield return TerrainVegetationManager.LoadPlantsFromItemLoader();
		yield break;
	}
}
