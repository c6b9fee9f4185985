/*
 * Builds runtime records from JSON data files and registers them with the managers that use them.
 * Each item coroutine reads one container through CreatePath and LoadT. For every entry it creates
 * the item, runs the fillers from the most general (LoadJsonItem) to the most specific, registers
 * the result in ItemDataBase and yields a frame. Each LoadJsonItem… filler converts a group of
 * JSON sections through JsonPSI.Convert into matching fields, so an item kind is filled by
 * chaining the fillers of its sections. Technology and skill data are plain methods, and fields
 * are linked to their required fields in a second pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static ItemSF.ItemScienceItemLockInfo;
using static NpcAttributeManager;
using static ItemLoader.JsonItems;
using static ItemLoader.JsonPSI;
using static ItemExplorationManager;

public static partial class ItemLoader
{
    /// <summary>
    /// As an iterator method, nothing here runs until a caller steps through it, for example as a
    /// Unity coroutine. Each step then builds and registers one rock.
    /// </summary>
    private static IEnumerator LoadItemTerrainRocks()
    {
        // LoadT deserializes the whole rock file in this one call before the first yield, so file
        // reading is not spread over frames; only item building is.
        string destination = CreatePath(LOC_TERRAINROCKS);
        JsonItemsTerrainRockContrainer jc = LoadT<JsonItemsTerrainRockContrainer>(destination);

        // An empty rock list ends the coroutine without a single yield, and a null list would
        // throw here because foreach dereferences it.
        foreach (JsonItemTerrainRock j in jc.JsonItemsTerrainRock)
        {
            ItemTerrainRock i = new ItemTerrainRock();
            // LoadJsonItem fills the base sections first and LoadJsonItemTerrainRock then adds the
            // rock section; the two set different fields, so nothing is overwritten.
            LoadJsonItem(i, j);
            LoadJsonItemTerrainRock(i, j);
            ItemDataBase.LoadItemInDataBase(i);
            // Each rock goes to the rock manager only after it is in the database, so the manager
            // receives an item that can already be looked up.
            TerrainRockManager.LoadItemTerrainRockFromItemLoader(i);
            // Yielding after every item spreads the load over frames, one item per frame. A file
            // of 200 rocks therefore takes at least 200 frames.
            yield return null;
        }
    }
    /// <summary>
    /// Follows the same per-item pattern as the rock loader, with tree sections from
    /// LoadJsonItemTerrainTree and no per-item manager call.
    /// </summary>
    private static IEnumerator LoadItemTerrainTrees()
    {
        string destination = CreatePath(LOC_TERRAINTREES);
        JsonItemsTerrainTreeContrainer jc = LoadT<JsonItemsTerrainTreeContrainer>(destination);

        foreach (JsonItemTerrainTree j in jc.JsonItemsTerrainTree)
        {
            ItemTerrainTree i = new ItemTerrainTree();
            LoadJsonItem(i, j);
            LoadJsonItemTerrainTree(i, j);
            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }
        // This runs once, after every tree from the file is in the database, because the
        // vegetation manager reads trees from there. Moving it into the loop would hand it only
        // part of the list.
        yield return TerrainVegetationManager.LoadTreesFromItemLoader();
    }
    /// <summary>
    /// Mineral resources come from their own file and are stored through a separate database entry
    /// point, one per frame.
    /// </summary>
    private static IEnumerator LoadItemMineralResources()
    {
        string destination = CreatePath(LOC_MINERALRESOURCES);
        JsonItemsMineralResourcesContrainer jc = LoadT<JsonItemsMineralResourcesContrainer>(destination);

        foreach (JsonItemMineralResource j in jc.JsonItemsMineralResource)
        {
            ItemMineralResource i = new ItemMineralResource();
            // Mineral resources skip LoadJsonItem and use their own database call, so they never
            // get PSIItem or PSISortInfo.
            LoadJsonItemMineralResource(i, j);
            ItemDataBase.LoadItemMineralResourceInDataBase(i);
            yield return null;
        }
    }
    /// <summary>
    /// Loads two kinds of record from the creatures file, combined infos first and then animals,
    /// one per frame. Any exception raised while building an entry, such as invalid upgrade data or
    /// a missing controller, ends the coroutine at that entry.
    /// </summary>
    private static IEnumerator LoadItemAnimals()
    {
        string destination = CreatePath(LOC_CREATURES_ANIMALS);
        JsonItemsCreaturesContrainer jc = LoadT<JsonItemsCreaturesContrainer>(destination);

        // Combined infos are read from the same file as the animals and registered first, before
        // any animal.
        foreach (JsonItemCombinedInfo j in jc.JsonItemCombinedInfos)
        {
            // Combined infos get the base sections through LoadJsonItem and then only their list
            // of combined items.
            ItemCombinedInfo i = new ItemCombinedInfo();
            LoadJsonItem(i, j);
            LoadJsonItemCombinedInfo(i, j);
            ItemDataBase.LoadItemCombinedInfoInDataBase(i);
            yield return null;
        }

        foreach (JsonItemAnimal j in jc.JsonItemsAnimal)
        {
            // The fillers run from general to specific: base, resource (which also validates
            // upgrade data and calls TryLoadEICMIs), creature, then animal sections.
            // LoadJsonItemCreature must run before the prefab check below, because it sets
            // PSICreatureGenralInfo.
            ItemAnimal i = new ItemAnimal();
            LoadJsonItem(i, j);
            LoadJsonItemResource(i, j);
            LoadJsonItemCreature(i, j);
            LoadJsonItemAnimal(i, j);
            ItemDataBase.LoadItemInDataBase(i);

        
            // The prefab must carry both an AnimalEffectController and an
            // AnimalInteractController. The check runs only after the item is already in the
            // database, so a failing animal stays registered. The exception also ends this
            // coroutine, so the animals after it in the file are never loaded.
            if (i.PSICreatureGenralInfo.PrefabCreature.GetComponent<AnimalEffectController>() == null)
            {
               // The message names the animal by PSIItem.Title, which LoadJsonItem set earlier in
               // the chain.
               throw new System.Exception("No AnimalEffectController " + i.PSIItem.Title);
            }
            if (i.PSICreatureGenralInfo.PrefabCreature.GetComponent<AnimalInteractController>() == null)
            {
                throw new System.Exception("No AnimalInteractController " + i.PSIItem.Title);
            }
           

            yield return null;
        }
    }
    /// <summary>
    /// Runs the same chain as animals without the animal sections, ending with
    /// LoadJsonItemColonist, and makes no prefab checks.
    /// </summary>
    private static IEnumerator LoadItemColonists()
    {
        string destination = CreatePath(LOC_CREATURES_COLONISTS);
        // Colonists are read from the same container type as animals but only use its colonist
        // list.
        JsonItemsCreaturesContrainer jc = LoadT<JsonItemsCreaturesContrainer>(destination);

        foreach (JsonItemColonist j in jc.JsonItemsColonist)
        {
            ItemColonist i = new ItemColonist();
            LoadJsonItem(i, j);
            LoadJsonItemResource(i, j);
            LoadJsonItemCreature(i, j);
            LoadJsonItemColonist(i, j);
            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }
    }

    private static void LoadJsonItemCombinedInfo(ItemCombinedInfo i, JsonItemCombinedInfo j, bool lm = true)
    {
        i.ItemsCombined = j.ItemsCombined;
    }
    /// <summary>
    /// Fills the general info and sort info sections. Every item coroutine here except the mineral
    /// one calls this first, so later fillers and checks can rely on PSIItem.
    /// </summary>
    private static void LoadJsonItem(Item i, JsonItem j)
    {
        i.PSIItem = JsonPSI.Convert(j.JsonPSIItem);
        i.PSISortInfo = JsonPSI.Convert(j.JsonPSISortInfo);
    }
    /// <summary>
    /// Converts eleven resource sections, then validates the upgrade data and calls TryLoadEICMIs.
    /// Because conversion comes first, a failing item already holds all eleven sections when the
    /// exception leaves. Its caller never reaches LoadItemInDataBase for it.
    /// </summary>
    private static void LoadJsonItemResource(ItemResource i, JsonItemResource j)
    {
        i.PSIResource = JsonPSI.Convert(j.JsonPSIResource);
        i.PSIResourceSecond = JsonPSI.Convert(j.JsonPSIResourceSecond);
        i.PSIDecay = JsonPSI.Convert(j.JsonPSIDecay);
        i.PSICraft = JsonPSI.Convert(j.JsonPSICraft);
        i.PSIUpgrade = JsonPSI.Convert(j.JsonPSIUpgrade);
        i.PSIDismantle = JsonPSI.Convert(j.JsonPSIDismantle);
        i.PSIResourceBurn = JsonPSI.Convert(j.JsonPSIResourceBurn);
        i.PSIRadiationSource = JsonPSI.Convert(j.JsonPSIRadiationSource);
        i.PSIResourceStatus = JsonPSI.Convert(j.JsonPSIResourceStatus);
        i.PSIItemDefenceInfo = JsonPSI.Convert(j.JsonPSIItemDefenceInfo);
        i.PSIFireBurnInfo = JsonPSI.Convert(j.JsonPSIFireBurnInfo);

        // The upgrade data is checked on the JSON source after conversion, and the error names the
        // item ID. An invalid upgrade stops loading before TryLoadEICMIs sees the item.
        if (!j.JsonPSIUpgrade.CheckValid())
        {
            throw new System.Exception("PSI Upgrade Invalid: " + j.JsonPSIItem.ID);
        }
        // At this point the item has its base and resource sections. For animals and colonists,
        // LoadJsonItemCreature runs only after this returns, so TryLoadEICMIs sees the creature
        // sections not yet filled.
        EnvironmentManager.TryLoadEICMIs(i);
    }
    /// <summary>
    /// The fillers from here through LoadJsonItemWeaponRangeThrow each map one item kind's JSON
    /// sections to its fields, with one Convert call per section and no checks.
    /// </summary>
    private static void LoadJsonItemCurrency(ItemCurrency i, JsonItemCurrency j)
    {
        i.PSICurrency = JsonPSI.Convert(j.JsonPSICurrency);
    }
    private static void LoadJsonItemQuestObject(ItemQuestObject i, JsonItemQuestObject j)
    {
        i.PSIQuestObject = JsonPSI.Convert(j.JsonPSIQuestObject);
    }
    private static void LoadJsonItemSpecial(ItemSpecial i, JsonItemSpecial j)
    {
        i.PSIItemSpecial = JsonPSI.Convert(j.JsonPSIItemSpecial);
    }
    private static void LoadJsonItemMedicine(ItemMedicine i, JsonItemMedicine j)
    {
        i.PSIMedicine = JsonPSI.Convert(j.JsonPSIMedicine);
    }
    /// <summary>
    /// Besides the four converted sections, the rocket's radiation key is taken directly from the
    /// JSON entry.
    /// </summary>
    private static void LoadJsonItemRocket(ItemRocket i, JsonItemRocket j)
    {
        i.PSIRocket = JsonPSI.Convert(j.JsonPSIRocket);
        i.PSIExplosion = JsonPSI.Convert(j.JsonPSIExplosion);
        i.AmmoPSIRadiationSource = JsonPSI.Convert(j.AmmoPSIRadiationSource);
        i.AmmoPSIRadiationExplosion = JsonPSI.Convert(j.AmmoPSIRadiationExplosion);

        i.KeyRadiationObject = j.KeyRadiationObject;
    }
    private static void LoadJsonItemEquipment(ItemEquipment i, JsonItemEquipment j)
    {
        i.PSIEquipment = JsonPSI.Convert(j.JsonPSIEquipment);
        i.PSIAIPlayerEquipment = JsonPSI.Convert(j.JsonPSIAIPlayerEquipment);
    }
    private static void LoadJsonItemBodyArmor(ItemBodyArmor i, JsonItemBodyArmor j)
    {
        i.PSICombatInfoDefence = JsonPSI.Convert(j.JsonPSICombatInfoDefence);
        i.PSIWeaponShieldInfo = JsonPSI.Convert(j.JsonPSIWeaponShieldInfo);
    }
    private static void LoadJsonItemWeaponMelee(ItemWeaponMelee i, JsonItemWeaponMeele j)
    {
        i.PSICombatInfoDefence = JsonPSI.Convert(j.JsonPSICombatInfoDefence);
        i.PSICombatInfoMelee = JsonPSI.Convert(j.JsonPSICombatInfoMelee);
    }
    private static void LoadJsonItemWeaponBlock(ItemWeaponBlock i, JsonItemWeaponBlock j)
    {
        i.PSICombatInfoDefence = JsonPSI.Convert(j.JsonPSICombatInfoDefence);
        i.PSIWeaponShieldInfo = JsonPSI.Convert(j.JsonPSIWeaponShieldInfo);
    }
    /// <summary>
    /// Fills the defence, melee and range combat sections. The bow, gun, RPG, flamethrower, minigun
    /// and throw fillers below set none of these three and only add their own weapon sections.
    /// </summary>
    private static void LoadJsonItemWeaponRange(ItemWeaponRange i, JsonItemWeaponRange j)
    {
        i.PSICombatInfoDefence = JsonPSI.Convert(j.JsonPSICombatInfoDefence);
        i.PSICombatInfoMelee = JsonPSI.Convert(j.JsonPSICombatInfoMelee);
        i.PSICombatInfoRange = JsonPSI.Convert(j.JsonPSICombatInfoRange);
    }
    private static void LoadJsonItemWeaponRangeBow(ItemWeaponRangeBow i, JsonItemWeaponRangeBow j)
    {
        i.PSIWeaponBowInfo = JsonPSI.Convert(j.JsonPSIWeaponBowInfo);
    }
    private static void LoadJsonItemWeaponRangeGun(ItemWeaponRangeGun i, JsonItemWeaponRangeGun j)
    {
        i.PSIWeaponGunInfo = JsonPSI.Convert(j.JsonPSIWeaponGunInfo);
        i.PSIWeaponShellInfo = JsonPSI.Convert(j.JsonPSIWeaponShellInfo);
    }
    private static void LoadJsonItemWeaponRangeRPG(ItemWeaponRangeRPG i, JsonItemWeaponRangeRPG j)
    {
        i.PSIWeaponRPGInfo = JsonPSI.Convert(j.JsonPSIWeaponRPGInfo);
        i.PSIWeaponAmmoItemsInfo = JsonPSI.Convert(j.JsonPSIWeaponAmmoItemsInfo);
    }
    private static void LoadJsonItemWeaponRangeFlamethrower(ItemWeaponRangeFlamethrower i, JsonItemWeaponRangeFlamethrower j)
    {
        i.PSICombatInfoFlame = JsonPSI.Convert(j.JsonPSICombatInfoFlame);
        i.PSIWeaponFlamethrowerInfo = JsonPSI.Convert(j.JsonPSIWeaponFlamethrowerInfo);
        i.PSIWeaponAmmoItemsInfo = JsonPSI.Convert(j.JsonPSIWeaponAmmoItemsInfo);
    }
    /// <summary>
    /// Sets the same gun and shell sections as the gun filler, plus the minigun and ammo sections.
    /// </summary>
    private static void LoadJsonItemWeaponRangeMiniGun(ItemWeaponRangeMiniGun i, JsonItemWeaponRangeMiniGun j)
    {
        i.PSIWeaponGunInfo = JsonPSI.Convert(j.JsonPSIWeaponGunInfo);
        i.PSIWeaponShellInfo = JsonPSI.Convert(j.JsonPSIWeaponShellInfo);
        i.PSIWeaponMiniGunInfo = JsonPSI.Convert(j.JsonPSIWeaponMiniGunInfo);
        i.PSIWeaponAmmoItemsInfo = JsonPSI.Convert(j.JsonPSIWeaponAmmoItemsInfo);
    }
    private static void LoadJsonItemWeaponRangeThrow(ItemWeaponRangeThrow i, JsonItemWeaponRangeThrow j)
    {
        i.PSIWeaponThrowInfo = JsonPSI.Convert(j.JsonPSIWeaponThrowInfo);
        i.PSIExplosion = JsonPSI.Convert(j.JsonPSIExplosion);
    }
    /// <summary>
    /// Consumables get a consume section and a job icon section; the food and substance fillers
    /// below each set only their own sections.
    /// </summary>
    private static void LoadJsonItemConsumable(ItemConsumable i, JsonItemConsumable j)
    {
        i.PSIConsume = JsonPSI.Convert(j.JsonPSIConsume);
        i.PSIJobIconInfo = JsonPSI.Convert(j.JsonPSIJobIconInfo);
    }
    private static void LoadJsonItemFood(ItemFood i, JsonItemFood j)
    {
        i.PSIFood = JsonPSI.Convert(j.JsonPSIFood);
    }
    private static void LoadJsonItemSubstance(ItemSubstance i, JsonItemSubstance j)
    {
        i.PSISubstance = JsonPSI.Convert(j.JsonPSISubstance);
        i.PSIToolEffectInfo = JsonPSI.Convert(j.JsonPSIToolEffectInfo);
    }
    private static void LoadJsonItemButcher(ItemButcher i, JsonItemButcher j)
    {
        i.PSIButcher = JsonPSI.Convert(j.JsonPSIButcher);
    }
    private static void LoadJsonItemClothes(ItemClothes i, JsonItemClothes j)
    {
        i.PSIClothesGeneral = JsonPSI.Convert(j.JsonPSIClothesGeneral);
    }
    /// <summary>
    /// A terrain plant gets five sections, including temperature and fire-burn data of the same
    /// kinds that trees get.
    /// </summary>
    private static void LoadJsonItemTerrainPlant(ItemTerrainPlant i, JsonItemTerrainPlant j)
    {
        i.PSITerrainPlant = JsonPSI.Convert(j.JsonPSITerrainPlant);
        i.PSITerrainPlantStatusInfo = JsonPSI.Convert(j.JsonPSITerrainPlantStatusInfo);
        i.PSILikeTemperature = JsonPSI.Convert(j.JsonPSILikeTemperature);
        i.PSITerrainPlantFireInfo = JsonPSI.Convert(j.JsonPSITerrainPlantFireInfo);
        i.PSIFireBurnInfo = JsonPSI.Convert(j.JsonPSIFireBurnInfo);
    }
    private static void LoadJsonItemTerrainRock(ItemTerrainRock i, JsonItemTerrainRock j)
    {
        i.PSITerrainRock = JsonPSI.Convert(j.JsonPSITerrainRock);
    }
    /// <summary>
    /// Unlike the other fillers, this one copies plain values instead of converting PSI sections.
    /// The title is translated through LanguageManager and the sprite loaded by LoadSprite, while
    /// the remaining numbers and IDs are copied as they are.
    /// </summary>
    private static void LoadJsonItemMineralResource(ItemMineralResource i, JsonItemMineralResource j)
    {
        i.ID = j.ID;
        i.Title = LanguageManager.GetEntry(j.Title);
        i.Sprite = LoadSprite(j.Sprite);
        // The type string goes through the mineral manager's key lookup instead of being stored
        // raw.
        i.Type = TerrainMineralResourceManager.GetMineralResourceTypeOfKey(j.Type);
        i.Probability = j.Probability;
        i.ItemCountGet = j.ItemCountGet;
        i.ItemTimeGet = j.ItemTimeGet;
        i.ItemIDGet = j.ItemIDGet;
        i.ItemCountPickUpInit = j.ItemCountPickUpInit;
        i.DespositModifier = j.DespositModifier;
    }
    private static void LoadJsonItemTerrainPlantGrass(ItemTerrainGrass i, JsonItemTerrainGrass j)
    {
        i.PSITerrainGrass = JsonPSI.Convert(j.JsonPSITerrainGrass);
    }
    /// <summary>
    /// Trees get five sections. They share the temperature and fire-burn kinds with terrain plants
    /// but have their own fire and burn info.
    /// </summary>
    private static void LoadJsonItemTerrainTree(ItemTerrainTree i, JsonItemTerrainTree j)
    {
        i.PSITerrainTree = JsonPSI.Convert(j.JsonPSITerrainTree);
        i.PSILikeTemperature = JsonPSI.Convert(j.JsonPSILikeTemperature);
        i.PSITerrainTreeFireInfo = JsonPSI.Convert(j.JsonPSITerrainTreeFireInfo);
        i.PSITerrainTreeBurnInfo = JsonPSI.Convert(j.JsonPSITerrainTreeBurnInfo);
        i.PSIFireBurnInfo = JsonPSI.Convert(j.JsonPSIFireBurnInfo);
    }
    /// <summary>
    /// Used by both animals and colonists, this converts eleven creature sections plus the butcher
    /// section.
    /// </summary>
    private static void LoadJsonItemCreature(ItemCreature i, JsonItemCreature j)
    {
        i.PSICreatureGenralInfo = JsonPSI.Convert(j.JsonPSICreatureGenralInfo);
        i.PSICreatureLookInfo = JsonPSI.Convert(j.JsonPSICreatureLookInfo);
        i.PSICreatureLockInfo = JsonPSI.Convert(j.JsonPSICreatureLockInfo);
        i.PSICreatureMoveInfo = JsonPSI.Convert(j.JsonPSICreatureMoveInfo);
        i.PSICreatureStatusInfo = JsonPSI.Convert(j.JsonPSICreatureStatusInfo);
        i.PSICreatureFireInfo = JsonPSI.Convert(j.JsonPSICreatureFireInfo);
        i.PSICreatureCombatInfo = JsonPSI.Convert(j.JsonPSICreatureCombatInfo);
        i.PSICreatureSpawnInfo = JsonPSI.Convert(j.JsonPSICreatureSpawnInfo);
        i.PSICreatureGroupInfo = JsonPSI.Convert(j.JsonPSICreatureGroupInfo);
        i.PSICreatureAsItemInfo = JsonPSI.Convert(j.JsonPSICreatureAsItemInfo);
        i.PSICreatureCorspeInfo = JsonPSI.Convert(j.JsonPSICreatureCorpseInfo);

        i.PSIButcher = JsonPSI.Convert(j.JsonPSIButcher);
    }
    /// <summary>
    /// Adds the six animal-only sections: animation, food, look, tame, pet and static position.
    /// </summary>
    private static void LoadJsonItemAnimal(ItemAnimal i, JsonItemAnimal j)
    {
        i.PSIAnimalAnimationInfo = JsonPSI.Convert(j.JsonPSIAnimalAnimationInfo);
        i.PSIAnimalFoodInfo = JsonPSI.Convert(j.JsonPSIAnimalFoodInfo);
        i.PSIAnimalLookInfo = JsonPSI.Convert(j.JsonPSIAnimalLookInfo);
        i.PSITameInfo = JsonPSI.Convert(j.JsonPSITameInfo);
        i.PSIPetInfo = JsonPSI.Convert(j.JsonPSIPetInfo);
        i.PSICreatureStaticPositionInfo = JsonPSI.Convert(j.JsonPSICreatureStaticPositionInfo);
    }
    /// <summary>
    /// SkillValueJoin is copied directly, then seven named tool effect sections are converted
    /// before the open-ended list below.
    /// </summary>
    private static void LoadJsonItemColonist(ItemColonist i, JsonItemColonist j)
    {
        i.SkillValueJoin = j.SkillValueJoin;
        i.PSIToolEffectInfoCutTree = JsonPSI.Convert(j.JsonPSIToolEffectInfoCutTree);
        i.PSIToolEffectInfoButcherStatic = JsonPSI.Convert(j.JsonPSIToolEffectInfoButcherStatic);
        i.PSIToolEffectInfoMineBlock = JsonPSI.Convert(j.JsonPSIToolEffectInfoMineBlock);
        i.PSIToolEffectInfoSeedPlant = JsonPSI.Convert(j.JsonPSIToolEffectInfoSeedPlant);
        i.PSIToolEffectInfoHarvestPlant = JsonPSI.Convert(j.JsonPSIToolEffectInfoHarvestPlant);
        i.PSIToolEffectInfoSupplyBag = JsonPSI.Convert(j.JsonPSIToolEffectInfoSupplyBag);
        i.PSIToolEffectInfoDrink = JsonPSI.Convert(j.JsonPSIToolEffectInfoDrink);

        // A null JsonPSIToolEffectInfos would throw here, while an empty one leaves the colonist's
        // list unchanged.
        foreach (JsonPSIToolEffectInfo f in j.JsonPSIToolEffectInfos)
        {
            // Converted tool effects are appended to the list the new ItemColonist already holds.
            i.PSIToolEffectInfos.Add(JsonPSI.Convert(f));
        }

    }
    /// <summary>
    /// Technology fields, points, panels and skills load in a single call without yielding, unlike
    /// the item coroutines.
    /// </summary>
    private static void LoadJsonTchnologyFields()
    {
        // Each entry from the technology fields file becomes an ItemSF that is registered right
        // away, with its required fields resolved after the loop.
        string destination = CreatePath(LOC_TECHNOLOGY_FIELDS);
        JsonScienceFieldContrainer jc = LoadT<JsonScienceFieldContrainer>(destination);

        foreach (JsonTechnology t in jc.JsonTechnologies)
        {
            // Title and Description are translated for display, while TitleKey and DescriptionKey
            // keep the raw keys from the file.
            ItemSF l = new ItemSF()
            {
                ID = t.ID,
                Key = t.Key,
                Title = LanguageManager.GetEntry(t.Title),
                PanelId = t.PanelId,
                Description = LanguageManager.GetEntry(t.Description),
                SpriteValid = LoadSprite(t.SpriteValid),
                SpriteInvalid = LoadSprite(t.SpriteInvalid),
                IsLockedByVersion = t.IsLockedByVersion,
                IsLockedByDemos = t.IsLockedByDemo,
                SectionType = t.SectionType,
                ScienceTreePosition = t.TechnologyTreePosition,

                TitleKey = t.Title,
                DescriptionKey = t.Description,
                IsIgnore = t.IsIgnore,
            };
            foreach (JsonTechnology.JsonTechnologyPointInfo jtpi in t.TechnologyPointInfos)
            {
                // Each point requirement keeps its science type and the maximum points needed.
                l.ItemSciencePointInfos.Add(new ItemSF.ItemSciencePointInfo { ScienceType = jtpi.SciencePointType, MaxRequiredPoints = jtpi.MaxRequiredPoints });
            }
            // Only IDs are recorded here. The matching ItemSF objects are added to
            // RequiredScienceFields by the second pass below.
            foreach (int jtri in t.RequiredTechnologyFields)
            {
                l.RequiredScienceFieldsIDs.Add(jtri);
            }
            foreach (JsonTechnology.JsonTechnologyLockInfo jti in t.TechnologyLockInfos)
            {
                // The lock type string from the file is turned into a lock type by
                // GetEffectItemLockTypeByKey. The item IDs and key are copied as given.
                l.ItemScienceItemLockInfos.Add(new ItemSF.ItemScienceItemLockInfo
                {
                    ItemID = jti.ItemID,
                    ItemID2 = jti.ItemID2,
                    ItemIDs = jti.ItemIDs,
                    ItemKey = jti.ItemKey,
                    ItemLockType =
                    GetEffectItemLockTypeByKey(jti.ItemLockType),

                });
            }
            ItemDataBase.LoadItemSFInDataBase(l);
        }
        // This second pass links fields by ID only after every field is registered. That lets a
        // field require a field that appears later in the file. Doing the lookup inside the first
        // loop would miss those forward references.
        foreach (KeyValuePair<int, ItemSF> i in ItemDataBase.DataBaseSF)
        {
            foreach (int sfi in i.Value.RequiredScienceFieldsIDs)
            {
                // Example: a field whose RequiredScienceFieldsIDs are 3 and 7 gets the registered
                // fields 3 and 7 appended to RequiredScienceFields in that order, wherever they
                // sit in the file.
                ItemSF sf = ItemDataBase.DataBaseSF[sfi];
                // A null entry is logged and skipped, so that field ends up with fewer required
                // fields than it has required IDs.
                if (sf == null)
                {
                    Log.Writeln(Log.ERR_LI, "Can't link item sf : " + sfi);
                    continue;
                }
                i.Value.RequiredScienceFields.Add(sf);
            }
        }
    }
    /// <summary>
    /// Technology points hold no references to other records, so each one is built and registered
    /// in a single pass.
    /// </summary>
    private static void LoadJsonTechnologyPoints()
    {
        string destination = CreatePath(LOC_TECHNOLOGY_POINTS);
        JsonTechnologyPointContainer jc = LoadT<JsonTechnologyPointContainer>(destination);

        foreach (JsonTechnologyPoint t in jc.JsonTechnologyPoints)
        {
            ItemSP l = new ItemSP()
            {
                ID = t.ID,
                Title = LanguageManager.GetEntry(t.Title),
                SpriteValid = LoadSprite(t.SpriteValid),
                SpriteInvalid = LoadSprite(t.SpriteInvalid),
                Value = t.Value,
                SkillValue = t.SkillValue,
            };
            ItemDataBase.LoadItemSPInDataBase(l);
        }
    }
    /// <summary>
    /// Panels keep their title untranslated, unlike fields and points. Each panel gets one section
    /// per JSON section, with both colors converted by LoadColor.
    /// </summary>
    private static void LoadJsonTechnologyPanels()
    {
        string destination = CreatePath(LOC_TECHNOLOGY_PANELS);
        JsonTechnologPanelContainer jc = LoadT<JsonTechnologPanelContainer>(destination);

        foreach (JsonTechnologyPanel t in jc.JsonTechnologyPanels)
        {
            ItemSPA l = new ItemSPA()
            {
                ID = t.ID,
                Title = t.Title,
                Dimension = t.Dimension
            };
            foreach (JsonTechnologyPanelSection jtps in t.TechnologyPanelSections)
            {
                l.ItemSPASections.Add(new ItemSPASection
                {
                    Title = jtps.Title,
                    Dimension = jtps.Dimension,
                    ColorEnabled = LoadColor(jtps.ColorEnabled),
                    ColorDisabled = LoadColor(jtps.ColorDisabled)
                });
            }
            ItemDataBase.LoadItemSPAInDataBase(l);
        }
    }
    /// <summary>
    /// Builds each NPC skill from the skills file and hands it to the skill manager rather than to
    /// ItemDataBase. Nothing yields, so the whole file is processed in one call.
    /// </summary>
    private static void LoadJsonSkills()
    {
        string destination = CreatePath(LOC_NPC_SKILLS);
        JsonNpcSkillInfoContainer jc = LoadT<JsonNpcSkillInfoContainer>(destination);

        // Attribute-modifier icons are registered before any skill is built.
        foreach (JsonAttModIconInfo j in jc.JsonAttModIconInfos)
        {
            // Each icon is stored under its JSON key through AddAttModIcon from
            // NpcAttributeManager.
            AddAttModIcon(j.Key, LoadSprite(j.Sprite));
        }
        foreach (JsonNpcSkillInfo j in jc.JsonNpcSkillInfos)
        {
            // The JSON ID is cast straight to SKILL_TYPE. C# enum casts do not check the range, so
            // an ID with no matching member still produces a skill with an unnamed type value.
            NpcSkillInfo s = new NpcSkillInfo()
            {
                SkillType = (SKILL_TYPE)j.ID,
                Title = LanguageManager.GetEntry(j.Title),
                Description = LanguageManager.GetEntry(j.Description),
                SpriteValid = LoadSprite(j.SpriteValid),
                SpriteInValid = LoadSprite(j.SpriteInvalid),
                NpcAttributeInfos = new List<NpcAttributeInfo>(j.NpcAttributeInfos.Count),
                NpcSkillInfoAttributes = new List<NpcSkillInfoAttribute>(j.NpcSkillInfoAttributes.Count),
            };
            // The lists were created with the JSON counts as capacity, so these loops fill them
            // without regrowing. Attributes on the skill itself get cause SKILL, while those on
            // its sub-attributes below get SKILL_ATT, which keeps the two sources apart.
            for (int n = 0; n < j.NpcAttributeInfos.Count; n++)
            {
                JsonNpcAttributeInfo ai = j.NpcAttributeInfos[n];
                s.NpcAttributeInfos.Add(new NpcAttributeInfo()
                {
                    ID = ai.ID,
                    AttrType = GetAttModFromKey(ai.AttrType),
                    Type = ai.Type,
                    Value = ai.Value,
                    SkillMultiplier = ai.SkillMultiplier,
                    AttrCause = ATT_MOD_CAUSE.SKILL,

                });
            }
            for (int n = 0; n < j.NpcSkillInfoAttributes.Count; n++)
            {
                JsonNpcSkillInfoAttribute sia = j.NpcSkillInfoAttributes[n];
                NpcSkillInfoAttribute ssia = new NpcSkillInfoAttribute()
                {
                    ID = sia.ID,
                    Name = LanguageManager.GetEntry(sia.Name),
                    Description = LanguageManager.GetEntry(sia.Description),
                    Position = sia.Position,
                    SpriteValid = LoadSprite(sia.SpriteValid),
                    SpriteInValid = LoadSprite(sia.SpriteInvalid),
                    RequiredPoints = sia.RequiredPoints,
                    RequiredNpcSkillInfos = new byte[sia.RequiredNpcSkillInfos.Count],
                    NpcAttributeInfos = new List<NpcAttributeInfo>(sia.NpcAttributeInfos.Count),
                };
                for (int r = 0; r < sia.NpcAttributeInfos.Count; r++)
                {
                    JsonNpcAttributeInfo ai = sia.NpcAttributeInfos[r];
                    ssia.NpcAttributeInfos.Add(new NpcAttributeInfo()
                    {
                        ID = ai.ID,
                        AttrType = GetAttModFromKey(ai.AttrType),
                        Type = ai.Type,
                        Value = ai.Value,
                        SkillMultiplier = ai.SkillMultiplier,
                        AttrCause = ATT_MOD_CAUSE.SKILL_ATT,
                    });
                }
                // The byte array was sized to this list's length when ssia was built, so every
                // index here has a slot.
                for (int t = 0; t < sia.RequiredNpcSkillInfos.Count; t++)
                {
                    // Each required skill-info value is stored into a byte slot.
                    ssia.RequiredNpcSkillInfos[t] = sia.RequiredNpcSkillInfos[t];
                }
                s.NpcSkillInfoAttributes.Add(ssia);
            }
            // Each skill is handed over only once it is fully built, sub-attributes included.
            MainManager.NpcSkillManager.LoadSkillInfo(s);
            // Every loaded skill is logged with its translated title and type.
            Log.Writeln("Skill Loaded " + s.Title + " | " + s.SkillType);

        }

    }
    /// <summary>
    /// This sets neither AttrCause nor CauseType, so the caller has to set them when they matter,
    /// as GetNpcAttributeInfosList does.
    /// </summary>
    public static NpcAttributeInfo ConvertJsonNpcAttributeInfo(JsonNpcAttributeInfo j)
    {
        // Uses the same field mapping as the inline conversions in LoadJsonSkills, and leaves the
        // cause fields at whatever defaults NpcAttributeInfo gives them.
        return new NpcAttributeInfo
        {
            ID = j.ID,
            AttrType = GetAttModFromKey(j.AttrType),
            Type = j.Type,
            Value = j.Value,
            SkillMultiplier = j.SkillMultiplier
        };
    }
    /// <summary>
    /// Every converted entry gets the same cause and cause type. If no arguments are given, they
    /// default to UNKNOWN and -1.
    /// </summary>
    public static List<NpcAttributeInfo> GetNpcAttributeInfosList(List<JsonNpcAttributeInfo> jc, ATT_MOD_CAUSE cause = ATT_MOD_CAUSE.UNKNOWN, int causeType = -1)
    {
        // Example: two JSON entries with cause SKILL and causeType 4 give a two-item list in input
        // order, both entries carrying SKILL and 4. An empty input returns an empty list, and a
        // null one throws in the foreach.
        List<NpcAttributeInfo> l = new List<NpcAttributeInfo>();

        foreach (JsonNpcAttributeInfo j in jc)
        {
            NpcAttributeInfo k = ConvertJsonNpcAttributeInfo(j);
            k.AttrCause = cause;
            k.CauseType = causeType;
            l.Add(k);
        }
        return l;
    }
}
