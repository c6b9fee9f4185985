/*
 * Loads construction data from JSON files into BuildWallManager and the item database.
 * LoadBuildComponents is a coroutine that runs the category loaders one after another in a fixed
 * order, and it yields a progress message before each one. Most category loaders resolve a path
 * with CreatePath, deserialize it with LoadT and pass the container to
 * LoadjsonItemBuildComponentContainer. The stair, roof and chimney loaders instead build
 * material-info objects from textures, sprites and converted sub-objects, and pause after
 * registering each entry. LoadBuildComponentsBattlementsFromManager runs synchronously and reads
 * BuildWallManager.BattlementMaterialInfos, so that collection must already be filled when it is
 * called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static partial class ItemLoader
{
    /// <summary>
    /// Creates one battlement item for each template match per material and color. Each material in
    /// BuildWallManager.BattlementMaterialInfos is crossed with every color in its
    /// MaterialColorInfos, and the battlement JSON is scanned for templates whose ID equals the
    /// material's ItemIDBattlement. If the materials collection is empty, or no template matches,
    /// nothing is registered. Each created item gets its own tinted normal and burned material, is
    /// indexed by material and color ID, and is added to the item database.
    /// </summary>
    public static void LoadBuildComponentsBattlementsFromManager()
    {
        // The path comes from the LOC_BUILD_BATTLEMENTS constant, and the whole template list is
        // loaded once here and then reused for every material and color pair.
        string dest = CreatePath(LOC_BUILD_BATTLEMENTS);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);

        // The counter is local and shared by all three loops, so item IDs are consecutive in
        // iteration order and restart at 34600 on every call. For example, two materials with
        // three colors each and one matching template give IDs 34600 through 34605.
        int id = 0;
        foreach (var mat in BuildWallManager.BattlementMaterialInfos)
        {
            foreach (var col in mat.Value.MaterialColorInfoTotal.MaterialColorInfos)
            {
                // Every template with a matching ID produces its own item. A material whose
                // ItemIDBattlement matches no template gets no items for any of its colors.
                foreach (var bc in jc.JsonItemsBuildComponentBattlements)
                {
                    if (bc.JsonPSIItem.ID == mat.Value.ItemIDBattlement)
                    {
                        ItemBuildComponentBattlement itemWall = new ItemBuildComponentBattlement();
                        // The three loader passes fill generic item fields, build component fields
                        // and battlement-specific fields from the same JSON entry. The ID and
                        // material fields are assigned after these calls, so they override
                        // anything the loaders wrote to those fields.
                        LoadJsonItem(itemWall, bc);
                        LoadJsonItemBuildComponent(itemWall, bc);
                        LoadJsonItemBuildComponentBattlement(itemWall, bc);
                        // Post-increment means the first item gets 34600 and the counter becomes 1
                        // before the next match.
                        itemWall.PSIItem.ID = 34600 + id++;
                        // Only material slot 0 is filled, so UsedMaterials is set to 1 to match.
                        // The slot's icon reuses the item's own sprite.
                        itemWall.PSIBuildMaterial.MaterialID0 = mat.Value.ID;
                        itemWall.PSIBuildMaterial.ColorID0 = col.Value.ID;
                        itemWall.PSIBuildMaterial.UsedMaterials = 1;
                        itemWall.PSIBuildMaterial.SpriteIconMat0 = itemWall.PSIItem.ItemSprite;

                        // new Material(source) gives this item its own copy of the prefab's
                        // material. Setting _Color on the copy tints only this item and leaves the
                        // prefab's shared material untouched.
                        Material matN = new Material(itemWall.PSIBuildGeneral.PrefabBuildComponent.GetComponent<BuildComponentBattlement>().MaterialN);
                        matN.SetColor("_Color", col.Value.ColorShader);
                        // The burned look gets the same treatment: a separate copy of
                        // MaterialBurned, tinted with the same ColorShader as the normal material.
                        Material matBurn = new Material(itemWall.PSIBuildGeneral.PrefabBuildComponent.GetComponent<BuildComponentBattlement>().MaterialBurned);
                        matBurn.SetColor("_Color", col.Value.ColorShader);

                        // The item is registered in three lookups: the normal and burned materials
                        // keyed by the item, and the item keyed by the (material ID, color ID)
                        // pair.
                        BuildWallManager.BattlementMaterials.Add(itemWall, matN);
                        BuildWallManager.BattlementMaterialsBurned.Add(itemWall, matBurn);
                        BuildWallManager.ItemBuildComponentsBattlement.Add(new Vector2Int(mat.Value.ID, col.Value.ID), itemWall);
                        // Database registration comes last, after the ID and material fields are
                        // final.
                        ItemDataBase.LoadItemInDataBase(itemWall);
                    }
                }

            }
        }
    }

    /// <summary>
    /// Reads the stair file and builds one StairMaterialInfo per entry in
    /// JsonStairMaterialInfosFull. Each entry holds straight, right and left textures, each with a
    /// T variant, in normal, burned and mask sets, plus three icons. Per-shape material item infos,
    /// the construction material and the color info are converted from their JSON forms. Each
    /// result is passed to AddStairMaterialInfoFull.
    /// </summary>
    static IEnumerator LoadStairs()
    {
        string dest = CreatePath(LOC_STAIRS);
        JsonStairInfoContrainer jc = LoadT<JsonStairInfoContrainer>(dest);
        // Entries are processed in file order, and each one loads all of its textures and sprites
        // before it is registered.
        foreach (JsonStairInfoContrainer.JsonStairMaterialInfo jWall in jc.JsonStairMaterialInfosFull)
        {
            BuildWallManager.StairMaterialInfo sm = new BuildWallManager.StairMaterialInfo
            {
                IsLockedByDemo = jWall.IsLockedByDemo,
                Name = jWall.Title,
                ID = jWall.ID,
                TMaterialType = jWall.TMaterialType,
                TextureStairStraight00 = LoadTexture2D(jWall.TextureStairStraight, false),
                TextureStairStraight00T = LoadTexture2D(jWall.TextureStairStraightT, false),
                TextureStairRight00 = LoadTexture2D(jWall.TextureStairRight, false),
                TextureStairRight00T = LoadTexture2D(jWall.TextureStairRightT, false),
                TextureStairLeft00 = LoadTexture2D(jWall.TextureStairLeft, false),
                TextureStairLeft00T = LoadTexture2D(jWall.TextureStairLeftT, false),

                TextureStairStraight00Burned = LoadTexture2D(jWall.TextureStairStraightBurned, false),
                TextureStairStraight00TBurned = LoadTexture2D(jWall.TextureStairStraightTBurned, false),
                TextureStairRight00Burned = LoadTexture2D(jWall.TextureStairRightBurned, false),
                TextureStairRight00TBurned = LoadTexture2D(jWall.TextureStairRightTBurned, false),
                TextureStairLeft00Burned = LoadTexture2D(jWall.TextureStairLeftBurned, false),
                TextureStairLeft00TBurned = LoadTexture2D(jWall.TextureStairLeftTBurned, false),
                IsUsePredefinedTexBurned = jWall.IsUsePredefinedTexBurned,

                TextureStairStraight00Mask = LoadTexture2D(jWall.TextureStairStraightMask, false),
                TextureStairStraight00TMask = LoadTexture2D(jWall.TextureStairStraightTMask, false),
                TextureStairRight00Mask = LoadTexture2D(jWall.TextureStairRightMask, false),
                TextureStairRight00TMask = LoadTexture2D(jWall.TextureStairRightTMask, false),
                TextureStairLeft00Mask = LoadTexture2D(jWall.TextureStairLeftMask, false),
                TextureStairLeft00TMask = LoadTexture2D(jWall.TextureStairLeftTMask, false),

                SpriteIconStairStraight00 = LoadSprite(jWall.SpriteIconStairStraight, false),
                SpriteIconStairRight00 = LoadSprite(jWall.SpriteIconStairRight, false),
                SpriteIconStairLeft00 = LoadSprite(jWall.SpriteIconStairLeft, false),
                MaterialIconKey = jWall.MaterialIconKey,

                MatItemInfoStraight = JsonPSI.Convert(jWall.JsonPSIMatInfosStraight),
                MatItemInfoRight = JsonPSI.Convert(jWall.JsonPSIMatInfosRight),
                MatItemInfoLeft = JsonPSI.Convert(jWall.JsonPSIMatInfosLeft),
                ConstructionMaterial = BuildComponent.GetConstructionMaterialOfKey(jWall.ConstructionMaterial),
                MaterialColorInfoTotal = JsonMaterialColorInfoTotal.Convert(jWall.MaterialColorInfoTotal)
            };
            BuildWallManager.AddStairMaterialInfoFull(sm);
            // The coroutine pauses after each entry, so one texture-heavy entry is loaded per step
            // and the caller can update progress in between.
            yield return null;
        }
    }

    /// <summary>
    /// Reads the roof file and builds one RoofMaterialInfo per entry. Each entry has roof, base and
    /// base2 textures with burned counterparts, and icon sprites named S, CI, CO, T0 to T5 and B0
    /// to B5. These are registered through AddRoofMaterialInfo with a pause after each one, in the
    /// same way as LoadStairs.
    /// </summary>
    static IEnumerator LoadRoofs()
    {
        string dest = CreatePath(LOC_ROOFS);
        JsonRoofInfoContrainer jc = LoadT<JsonRoofInfoContrainer>(dest);
        foreach (JsonRoofInfoContrainer.JsonRoofMaterialInfo jWall in jc.JsonRoofMaterialInfos)
        {
            BuildWallManager.RoofMaterialInfo rm = new BuildWallManager.RoofMaterialInfo
            {
                IsLockedByDemo = jWall.IsLockedByDemo,
                Name = jWall.Title,
                ID = jWall.ID,
                TMaterialType = jWall.TMaterialType,
                TextureRoof = LoadTexture2D(jWall.TextureRoof, false),
                TextureBase = LoadTexture2D(jWall.TextureBase, false),
                TextureBase2 = LoadTexture2D(jWall.TextureBase2, false),

                TextureRoofBurned = LoadTexture2D(jWall.TextureRoofBurned, false),
                TextureBaseBurned = LoadTexture2D(jWall.TextureBaseBurned, false),
                TextureBase2Burned = LoadTexture2D(jWall.TextureBase2Burned, false),
                IsUsePredefinedTexBurned = jWall.IsUsePredefinedTexBurned,

                SpriteIconRoofS = LoadSprite(jWall.SpriteIconRoofS, false),
                SpriteIconRoofCI = LoadSprite(jWall.SpriteIconRoofCI, false),
                SpriteIconRoofCO = LoadSprite(jWall.SpriteIconRoofCO, false),
                SpriteIconRoofT0 = LoadSprite(jWall.SpriteIconRoofT0, false),
                SpriteIconRoofT1 = LoadSprite(jWall.SpriteIconRoofT1, false),
                SpriteIconRoofT2 = LoadSprite(jWall.SpriteIconRoofT2, false),
                SpriteIconRoofT3 = LoadSprite(jWall.SpriteIconRoofT3, false),
                SpriteIconRoofT4 = LoadSprite(jWall.SpriteIconRoofT4, false),
                SpriteIconRoofT5 = LoadSprite(jWall.SpriteIconRoofT5, false),
                SpriteIconRoofB0 = LoadSprite(jWall.SpriteIconRoofB0, false),
                SpriteIconRoofB1 = LoadSprite(jWall.SpriteIconRoofB1, false),
                SpriteIconRoofB2 = LoadSprite(jWall.SpriteIconRoofB2, false),
                SpriteIconRoofB3 = LoadSprite(jWall.SpriteIconRoofB3, false),
                SpriteIconRoofB4 = LoadSprite(jWall.SpriteIconRoofB4, false),
                SpriteIconRoofB5 = LoadSprite(jWall.SpriteIconRoofB5, false),
                MaterialIconKey = jWall.MaterialIconKey,

                MatItemInfo = JsonPSI.Convert(jWall.JsonPSIMatInfos),
                ConstructionMaterial = BuildComponent.GetConstructionMaterialOfKey(jWall.ConstructionMaterial),
                MaterialColorInfoTotal = JsonMaterialColorInfoTotal.Convert(jWall.MaterialColorInfoTotal)
            };
            // Registration happens before the pause, so each roof is available in BuildWallManager
            // as soon as the coroutine yields.
            BuildWallManager.AddRoofMaterialInfo(rm);
            yield return null;
        }
    }

    /// <summary>
    /// Reads the chimney file and builds one ChimneyMaterialInfo per entry: a single texture with
    /// its burned version, one icon, and the same converted material, construction and color data
    /// as roofs. Each entry is registered via AddChimneyMaterialInfo, followed by a pause.
    /// </summary>
    static IEnumerator LoadChimneys()
    {
        string dest = CreatePath(LOC_CHIMNEYS);
        JsonChimneyInfoContrainer jc = LoadT<JsonChimneyInfoContrainer>(dest);
        foreach (JsonChimneyInfoContrainer.JsonChimneyMaterialInfo jWall in jc.JsonChimneyMaterialInfos)
        {
            BuildWallManager.ChimneyMaterialInfo rm = new BuildWallManager.ChimneyMaterialInfo
            {
                IsLockedByDemo = jWall.IsLockedByDemo,
                Name = jWall.Title,
                ID = jWall.ID,
                TMaterialType = jWall.TMaterialType,
                TextureChimney = LoadTexture2D(jWall.TextureChimney, false),
                TextureChimneyBurned = LoadTexture2D(jWall.TextureChimneyBurned, false),
                IsUsePredefinedTexBurned = jWall.IsUsePredefinedTexBurned,
                SpriteIconChimney = LoadSprite(jWall.SpriteIconChimney, false),
                MaterialIconKey = jWall.MaterialIconKey,

                MatItemInfo = JsonPSI.Convert(jWall.JsonPSIMatInfos),
                ConstructionMaterial = BuildComponent.GetConstructionMaterialOfKey(jWall.ConstructionMaterial),
                MaterialColorInfoTotal = JsonMaterialColorInfoTotal.Convert(jWall.MaterialColorInfoTotal)
            };
            BuildWallManager.AddChimneyMaterialInfo(rm);
            // The pause comes after registration, which matches the stair and roof loaders.
            yield return null;
        }
    }
    #region build components
    /// <summary>
    /// Runs every construction loader in a fixed order: material icons, floors, walls, stairs,
    /// roofs, chimneys, power cable, fences and battlements, then 23 item-container categories.
    /// Each nested IEnumerator runs to completion before the next progress message, so a later
    /// loader can rely on data registered by an earlier one.
    /// </summary>
    private static IEnumerator LoadBuildComponents()
    {
        // currentInitBC is post-incremented, so each message shows the value before the increment.
        // If the counter started at 0 with maxInitBC at 32, the first message would read "[0/32]"
        // and the last "[31/32]". Each call advances currentInitBC by exactly 32, one step per
        // message, and maxInitBC is never changed here.
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        // Material icons are loaded first, before any floor, wall, stair, roof or chimney data.
        yield return LoadMaterialIcons();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadFloors();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadWalls();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadStairs();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadRoofs();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadChimneys();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadPowerCable();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadFences();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        // Battlements are the last of the material-type loaders. The item-container categories
        // that follow all share one JSON container type and one processing routine.
        yield return LoadBattlements();

        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        // The category order below is the runtime order and differs from the declaration order
        // further down. For example, special components run between machines and protectors.
        yield return LoadBuildComponentsCrafting();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadBuildComponentsBed();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadBuildComponentsFurniture();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadBuildComponentsDoors();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadBuildComponentsWindows();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadBuildComponentsPowerSwitches();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadBuildComponentsPowerMPConnectors();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadBuildComponentsPowerGenerators();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadBuildComponentsPowerBatteries();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadBuildComponentsWallComponents();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadBuildComponentsScience();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadBuildComponentsTurret();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadBuildComponentsArtillery();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadBuiltComponentsGrave();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadBuiltComponentsMachines();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadBuildComponentsSpecial();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadBuiltComponentsProtectors();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadBuiltComponentsReactorComponent();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadBuiltComponentsNest();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadBuiltComponentsOnWall();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadBuiltComponentsGatheringPoint();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        yield return LoadBuiltComponentsInteraction();
        yield return MainManager.CreateMsg("Load construction files [" + currentInitBC++ + "/" + maxInitBC + "]...", 0.7f);
        // The space program category is the last step. Once it finishes, currentInitBC has moved
        // 32 past its starting value.
        yield return LoadBuiltComponentsSpaceProgram();
    }

    /// <summary>
    /// Every loader from here on follows one pattern: resolve the category's LOC constant with
    /// CreatePath, deserialize into JsonItemsBuildComponentContrainer, then yield to
    /// LoadjsonItemBuildComponentContainer so that its steps become part of this coroutine. To add
    /// a category, write a loader like this one and add it, with its progress message, to
    /// LoadBuildComponents.
    /// </summary>
    static IEnumerator LoadBuildComponentsCrafting()
    {
        string dest = CreatePath(LOC_BUILD_CRAFTING);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        // Yielding the nested enumerator, rather than calling it and discarding the result, is
        // what actually runs the container's processing.
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    static IEnumerator LoadBuildComponentsBed()
    {
        string dest = CreatePath(LOC_BUILD_BEDS);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    /// <summary>
    /// Furniture uses the LOC_BUILD_FURNITURE path, which LoadBuildComponentTestTargets also reads.
    /// </summary>
    static IEnumerator LoadBuildComponentsFurniture()
    {
        string dest = CreatePath(LOC_BUILD_FURNITURE);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    static IEnumerator LoadBuildComponentsDoors()
    {
        string dest = CreatePath(LOC_BUILD_DOORS);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    static IEnumerator LoadBuildComponentsWindows()
    {
        string dest = CreatePath(LOC_BUILD_WINDOWS);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    /// <summary>
    /// The power categories (switches, connectors, generators, batteries) are separate files,
    /// loaded in that order by LoadBuildComponents.
    /// </summary>
    static IEnumerator LoadBuildComponentsPowerSwitches()
    {
        string dest = CreatePath(LOC_BUILD_POWERSWITCHES);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    static IEnumerator LoadBuildComponentsPowerMPConnectors()
    {
        string dest = CreatePath(LOC_BUILD_POWERMPCONNECTORS);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    static IEnumerator LoadBuildComponentsPowerGenerators()
    {
        string dest = CreatePath(LOC_BUILD_POWERGENERATORS);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    static IEnumerator LoadBuildComponentsPowerBatteries()
    {
        string dest = CreatePath(LOC_BUILD_POWERBATTERIES);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    static IEnumerator LoadBuildComponentsWallComponents()
    {
        string dest = CreatePath(LOC_BUILD_WALLCOMPONENTS);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    static IEnumerator LoadBuildComponentsScience()
    {
        string dest = CreatePath(LOC_BUILD_SCIENCE);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }

    /// <summary>
    /// Reads the file at LOC_BUILD_FURNITURE, the same path as LoadBuildComponentsFurniture, and
    /// passes it through the same container routine.
    /// </summary>
    static IEnumerator LoadBuildComponentTestTargets()
    {
        string dest = CreatePath(LOC_BUILD_FURNITURE);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    /// <summary>
    /// Turrets and artillery come from separate files, and LoadBuildComponents runs them one after
    /// the other.
    /// </summary>
    static IEnumerator LoadBuildComponentsTurret()
    {
        string dest = CreatePath(LOC_BUILD_TURRETS);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    static IEnumerator LoadBuildComponentsArtillery()
    {
        string dest = CreatePath(LOC_BUILD_ARTILLERY);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    /// <summary>
    /// The "Built" prefix used from here on marks no difference in behavior: these loaders work
    /// exactly like the "Build" ones.
    /// </summary>
    static IEnumerator LoadBuiltComponentsGrave()
    {
        string dest = CreatePath(LOC_BUILD_GRAVES);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    static IEnumerator LoadBuiltComponentsMachines()
    {
        string dest = CreatePath(LOC_BUILD_MACHINES);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    static IEnumerator LoadBuiltComponentsProtectors()
    {
        string dest = CreatePath(LOC_BUILD_PROTECTORS);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    /// <summary>
    /// Reactor components come from their own file and go through the shared container routine like
    /// every other category.
    /// </summary>
    static IEnumerator LoadBuiltComponentsReactorComponent()
    {
        string dest = CreatePath(LOC_BUILD_REACTORCOMPONENTS);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    static IEnumerator LoadBuiltComponentsNest()
    {
        string dest = CreatePath(LOC_BUILD_NESTS);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    /// <summary>
    /// Components placed on walls are read from LOC_BUILD_ONWALL, which is separate from the wall
    /// components file loaded by LoadBuildComponentsWallComponents.
    /// </summary>
    static IEnumerator LoadBuiltComponentsOnWall()
    {
        string dest = CreatePath(LOC_BUILD_ONWALL);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    static IEnumerator LoadBuiltComponentsGatheringPoint()
    {
        string dest = CreatePath(LOC_BUILD_GATHERINGPOINTS);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    static IEnumerator LoadBuiltComponentsInteraction()
    {
        string dest = CreatePath(LOC_BUILD_INTERACTIONS);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    /// <summary>
    /// Space program components are the final category in the LoadBuildComponents sequence.
    /// </summary>
    static IEnumerator LoadBuiltComponentsSpaceProgram()
    {
        string dest = CreatePath(LOC_BUILD_SPACEPROGRAM);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    /// <summary>
    /// Declared last here, but LoadBuildComponents runs it after machines and before protectors.
    /// Its position in that sequence, not here, sets the load order.
    /// </summary>
    static IEnumerator LoadBuildComponentsSpecial()
    {
        string dest = CreatePath(LOC_BUILD_SPECIAL);
        JsonItemsBuildComponentContrainer jc = LoadT<JsonItemsBuildComponentContrainer>(dest);
        yield return LoadjsonItemBuildComponentContainer(jc);
    }
    #endregion
}
