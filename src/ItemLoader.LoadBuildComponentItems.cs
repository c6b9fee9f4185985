/*
 * Turns deserialized build-component records into runtime item objects and registers them in
 * ItemDataBase. It works as an iterator that yields null after each item, so a coroutine runner
 * can spread the loading over frames. For every record list in the container, the loader creates
 * the matching runtime item and fills it in a fixed order: shared item fields through
 * LoadJsonItem, then the fields common to all build components, then the fields of its own type
 * where a type helper is called. Only after that does it register the item. The helpers copy JSON
 * property groups into the item through JsonPSI.Convert. Fences also take shared mesh plane data
 * from BuildMeshManager, chosen by a mesh key, and beds are handed to BuildWallManager after
 * registration.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static partial class ItemLoader
{
    /// <summary>
    /// Walks the container's lists one after another in the order written here, so items enter the
    /// database grouped by type, beds first and space programs last. It yields once per item and
    /// never for an empty list. For example, with three beds, two doors and every other list empty,
    /// a caller stepping it sees five yields. A null list makes its foreach throw, which ends the
    /// iteration and leaves the lists after it unloaded.
    /// </summary>
    static IEnumerator LoadjsonItemBuildComponentContainer(JsonItemsBuildComponentContrainer jc)
    {
        foreach (JsonItems.JsonItemBuildComponentBed j in jc.JsonItemsBuildComponentBed)
        {
            // Each record gets a fresh runtime object, and nothing is reused between iterations.
            ItemBuildComponentBed i = new ItemBuildComponentBed();
            // The fill steps run from the most general to the most specific, so a type helper can
            // rely on the generic and build-component fields already being set.
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentBed(i, j);
            // Registration comes after every fill step, so the database receives each item only
            // once all its converted groups are in place.
            ItemDataBase.LoadItemInDataBase(i);
            // Beds are the only type handed to the wall manager, and only after they are
            // registered.
            MainManager.BuildingManager.BuildWallManager.LoadBuildComponentBed(i);
            // Yielding null suspends the iterator until the caller steps it again, so the work
            // advances one item per step.
            yield return null;
        }

        // Furniture has no type helper, so only the shared item fields and the build-component
        // fields are filled.
        foreach (JsonItems.JsonItemBuildComponentFurniture j in jc.JsonItemsBuildComponentFurniture)
        {
            ItemBuildComponentFurniture i = new ItemBuildComponentFurniture();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentCraft j in jc.JsonItemsBuildComponentCraft)
        {
            // Craft items add their craft group after the common groups, following the same order
            // as beds.
            ItemBuildComponentCraft i = new ItemBuildComponentCraft();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentCraft(i, j);
            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentDoor j in jc.JsonItemsBuildComponentDoor)
        {
            ItemBuildComponentDoor i = new ItemBuildComponentDoor();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentDoor(i, j);
            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentWindow j in jc.JsonItemsBuildComponentWindow)
        {
            ItemBuildComponentWindow i = new ItemBuildComponentWindow();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentWindow(i, j);
            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        // Fences are the other records besides beds whose loading reaches into the building
        // manager, through the mesh plane data that the fence helper picks.
        foreach (JsonItems.JsonItemBuildComponentFence j in jc.JsonItemsBuildComponentFences)
        {
            ItemBuildComponentFence i = new ItemBuildComponentFence();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            // The fence helper runs before registration like the other helpers, so the mesh fields
            // are set by the time the item reaches the database.
            LoadJsonItemBuildComponentFences(i, j);
            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        // Power switches get no type helper, and neither does the PowerMPConnector loop below;
        // both carry only the shared and build-component groups.
        foreach (JsonItems.JsonItemBuildComponentPowerSwitch j in jc.JsonItemsBuildComponentPowerSwitch)
        {
            ItemBuildComponentPowerSwitch i = new ItemBuildComponentPowerSwitch();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentPowerMPConnector j in jc.JsonItemsBuildComponentMPConnector)
        {
            ItemBuildComponentPowerMPConnector i = new ItemBuildComponentPowerMPConnector();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentPowerGenerator j in jc.JsonItemsBuildComponentPowerGenerator)
        {
            ItemBuildComponentPowerGenerator i = new ItemBuildComponentPowerGenerator();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentPowerGenerator(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentPowerBattery j in jc.JsonItemsBuildComponentPowerBattery)
        {
            ItemBuildComponentPowerBattery i = new ItemBuildComponentPowerBattery();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentPowerBattery(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentCoolingSystem j in jc.JsonItemsBuildComponentCoolingSystem)
        {
            ItemBuildComponentCoolingSystem i = new ItemBuildComponentCoolingSystem();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentCoolingSystem(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentScience j in jc.JsonItemsBuildComponentScience)
        {
            ItemBuildComponentScience i = new ItemBuildComponentScience();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentScience(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentTestTarget j in jc.JsonItemsBuildComponentTestTarget)
        {
            ItemBuildComponentTestTarget i = new ItemBuildComponentTestTarget();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentTestTarget(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        // Turret records carry the most type-specific groups of any type here, converted by their
        // helper.
        foreach (JsonItems.JsonItemBuildComponentTurret j in jc.JsonItemsBuildComponentTurret)
        {
            ItemBuildComponentTurret i = new ItemBuildComponentTurret();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentTurret(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentArtillery j in jc.JsonItemsBuildComponentArtillery)
        {
            ItemBuildComponentArtillery i = new ItemBuildComponentArtillery();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentArtillery(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        // Graves follow the common pattern: one type group after the two shared fill steps, then
        // registration and a yield.
        foreach (JsonItems.JsonItemBuildComponentGrave j in jc.JsonItemsBuildComponentGrave)
        {
            ItemBuildComponentGrave i = new ItemBuildComponentGrave();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentGrave(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentFeeder j in jc.JsonItemsBuildComponentFeeder)
        {
            ItemBuildComponentFeeder i = new ItemBuildComponentFeeder();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentFeeder(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentAnimalCage j in jc.JsonItemsBuildComponentAnimalCage)
        {
            ItemBuildComponentAnimalCage i = new ItemBuildComponentAnimalCage();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentAnimalCage(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentWeatherForecastMachine j in jc.JsonItemsBuildComponentWeatherForecastMachine)
        {
            ItemBuildComponentWeatherForecastMachine i = new ItemBuildComponentWeatherForecastMachine();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentWeatherForecastMachine(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentSprinkler j in jc.JsonItemsBuildComponentSprinkler)
        {
            ItemBuildComponentSprinkler i = new ItemBuildComponentSprinkler();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentSprinkler(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentColonyStone j in jc.JsonItemsBuildComponentColonyStone)
        {
            ItemBuildComponentColonyStone i = new ItemBuildComponentColonyStone();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentColonyStone(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        // Resource burners follow the same three-step fill as the loops around them.
        foreach (JsonItems.JsonItemBuildComponentResourceBurner j in jc.JsonItemsBuildComponentResourceBurner)
        {
            ItemBuildComponentResourceBurner i = new ItemBuildComponentResourceBurner();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentResourceBurner(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentLightningProtector j in jc.JsonItemsBuildComponentLightningProtector)
        {
            ItemBuildComponentLightningProtector i = new ItemBuildComponentLightningProtector();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentLightningProtector(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentResourceScanner j in jc.JsonItemsBuildComponentResourceScanner)
        {
            ItemBuildComponentResourceScanner i = new ItemBuildComponentResourceScanner();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentResourceScanner(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentDeepDrilling j in jc.JsonItemsBuildComponentDeepDrilling)
        {
            ItemBuildComponentDeepDrilling i = new ItemBuildComponentDeepDrilling();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentDeepDrilling(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentReactorComponent j in jc.JsonItemsBuildComponentReactorComponent)
        {
            ItemBuildComponentReactorComponent i = new ItemBuildComponentReactorComponent();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentReactorComponent(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }


        foreach (JsonItems.JsonItemBuildComponentDisposal j in jc.JsonItemsBuildComponentDisposal)
        {
            ItemBuildComponentDisposal i = new ItemBuildComponentDisposal();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentDisposal(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        // Nests convert a single type group through their helper before registration.
        foreach (JsonItems.JsonItemBuildComponentNest j in jc.JsonItemsBuildComponentNest)
        {
            ItemBuildComponentNest i = new ItemBuildComponentNest();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentNest(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentNoticeBoard j in jc.JsonItemsBuildComponentNoticeBoard)
        {
            ItemBuildComponentNoticeBoard i = new ItemBuildComponentNoticeBoard();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentNoticeBoard(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentEntertainment j in jc.JsonItemsBuildComponentEntertainment)
        {
            ItemBuildComponentEntertainment i = new ItemBuildComponentEntertainment();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentEntertainment(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentOnWall j in jc.JsonItemsBuildComponentOnWall)
        {
            ItemBuildComponentOnWall i = new ItemBuildComponentOnWall();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentOnWall(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentGatheringPoint j in jc.JsonItemsBuildComponentGatheringPoint)
        {
            ItemBuildComponentGatheringPoint i = new ItemBuildComponentGatheringPoint();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentGatheringPoint(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        // Interaction items convert one type group and are registered like the others.
        foreach (JsonItems.JsonItemBuildComponentInteraction j in jc.JsonItemsBuildComponentInteraction)
        {
            ItemBuildComponentInteraction i = new ItemBuildComponentInteraction();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentInteraction(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentRadioComponent j in jc.JsonItemsBuildComponentRadioComponent)
        {
            ItemBuildComponentRadioComponent i = new ItemBuildComponentRadioComponent();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentRadioComponent(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            yield return null;
        }

        foreach (JsonItems.JsonItemBuildComponentSpaceProgram j in jc.JsonItemsBuildComponentSpaceProgram)
        {
            ItemBuildComponentSpaceProgram i = new ItemBuildComponentSpaceProgram();
            LoadJsonItem(i, j);
            LoadJsonItemBuildComponent(i, j);
            LoadJsonItemBuildComponentSpaceProgram(i, j);

            ItemDataBase.LoadItemInDataBase(i);
            // After this final yield, the iterator finishes once the space-program list is
            // exhausted, which ends the loading of this container.
            yield return null;
        }
    }




    /// <summary>
    /// Fills the property groups that every build component shares, with one JsonPSI.Convert per
    /// group, mapping each JSON field to the item field of the matching name. Every loop above
    /// calls it between LoadJsonItem and the type helper. It takes the base types so one method
    /// serves all of them.
    /// </summary>
    static void LoadJsonItemBuildComponent(ItemBuildComponent i, JsonItems.JsonItemBuildComponent j)
    {
        i.PSIBuildGeneral = JsonPSI.Convert(j.JsonPSIBuildGeneral);
        i.PSIBuildBlockInfo = JsonPSI.Convert(j.JsonPSIBuildBlockInfo);
        i.PSIBuildInfo = JsonPSI.Convert(j.JsonPSIBuildInfo);
        
        i.PSIBuildRepairInfo = JsonPSI.Convert(j.JsonPSIBuildRepairInfo);
        i.PSIBuildWeatherInfo = JsonPSI.Convert(j.JsonPSIBuildWeatherInfo);
        i.PSIBuildFailInfo = JsonPSI.Convert(j.JsonPSIBuildFailInfo);
        i.PSIBuildStatus = JsonPSI.Convert(j.JsonPSIBuildStatus);
        i.PSIBuildRoomInfo = JsonPSI.Convert(j.JsonPSIBuildRoomInfo);

        i.PSIBuildModules = JsonPSI.Convert(j.JsonPSIBuildModules);
        i.PSIBuildDefenceInfo = JsonPSI.Convert(j.JsonPSIBuildDefenceInfo);
        i.PSIBuildFunctionInfo = JsonPSI.Convert(j.JsonPSIBuildFunctionInfo);
        i.PSIBuildExplosionInfo = JsonPSI.Convert(j.JsonPSIBuildExplosionInfo);
        i.PSIToolEffectInfo = JsonPSI.Convert(j.JsonPSIToolEffectInfo);

        i.PSIBuildAttackReactInfo = JsonPSI.Convert(j.JsonPSIBuildAttackReactInfo);
        i.PSIItemDefenceInfo = JsonPSI.Convert(j.JsonPSIItemDefenceInfo);

        // The two burn-related groups are assigned before the burned-material call below.
        i.PSIFireBurnInfo = JsonPSI.Convert(j.JsonPSIFireBurnInfo);
        i.PSIBCMBurnInfo = JsonPSI.Convert(j.JsonPSIBCMBurnInfo);

        // This call runs after every group above is assigned, so whatever it reads from the item
        // is already converted. Moving it earlier would hand the building manager a partly filled
        // item.
        BuildWallManager.TryAddMaterialSetBurned(i);
    }



    /// <summary>
    /// Notice-board items receive one extra group. Like every helper below, it runs after
    /// LoadJsonItemBuildComponent in the loader loop.
    /// </summary>
    static void LoadJsonItemBuildComponentNoticeBoard(ItemBuildComponentNoticeBoard i, JsonItems.JsonItemBuildComponentNoticeBoard j)
    {
        i.PSIBuildNoticeBoardInfo = JsonPSI.Convert(j.JsonPSIBuildNoticeBoardInfo);
    }




    /// <summary>
    /// Entertainment items add a single group of their own.
    /// </summary>
    static void LoadJsonItemBuildComponentEntertainment(ItemBuildComponentEntertainment i, JsonItems.JsonItemBuildComponentEntertainment j)
    {
        i.PSIBuildEntertainmentInfo = JsonPSI.Convert(j.JsonPSIBuildEntertainmentInfo);
    }

    /// <summary>
    /// On-wall items convert their picture group here.
    /// </summary>
    static void LoadJsonItemBuildComponentOnWall(ItemBuildComponentOnWall i, JsonItems.JsonItemBuildComponentOnWall j)
    {
        i.PSIBuildOnWallPictureInfo = JsonPSI.Convert(j.JsonPSIBuildOnWallPictureInfo);
    }


    /// <summary>
    /// Gathering points add one type group.
    /// </summary>
    static void LoadJsonItemBuildComponentGatheringPoint(ItemBuildComponentGatheringPoint i, JsonItems.JsonItemBuildComponentGatheringPoint j)
    {
        i.PSIBuildGatheringPointInfo = JsonPSI.Convert(j.JsonPSIBuildGatheringPointInfo);
    }



    /// <summary>
    /// Interaction items convert one type group.
    /// </summary>
    static void LoadJsonItemBuildComponentInteraction(ItemBuildComponentInteraction i, JsonItems.JsonItemBuildComponentInteraction j)
    {
        i.PSIBuildInteractionInfo = JsonPSI.Convert(j.JsonPSIBuildInteractionInfo);
    }




    /// <summary>
    /// Radio components add a single type group.
    /// </summary>
    static void LoadJsonItemBuildComponentRadioComponent(ItemBuildComponentRadioComponent i, JsonItems.JsonItemBuildComponentRadioComponent j)
    {
        i.PSIBuildRadioComponentInfo = JsonPSI.Convert(j.JsonPSIBuildRadioComponentInfo);
    }

    /// <summary>
    /// Space-program items convert their one type group, last in the loader's order.
    /// </summary>
    static void LoadJsonItemBuildComponentSpaceProgram(ItemBuildComponentSpaceProgram i, JsonItems.JsonItemBuildComponentSpaceProgram j)
    {
        i.PSIBuildSpaceProgramInfo = JsonPSI.Convert(j.JsonPSIBuildSpaceProgramInfo);
    }

    /// <summary>
    /// Bed info is converted here, before the loader registers the bed and passes it to the wall
    /// manager, so the wall manager sees it already set.
    /// </summary>
    static void LoadJsonItemBuildComponentBed(ItemBuildComponentBed i, JsonItems.JsonItemBuildComponentBed j)
    {
        i.PSIBuildBedInfo = JsonPSI.Convert(j.JsonPSIBuildBedInfo);
    }




    /// <summary>
    /// Doors receive their door group after the common groups.
    /// </summary>
    static void LoadJsonItemBuildComponentDoor(ItemBuildComponentDoor i, JsonItems.JsonItemBuildComponentDoor j)
    {
        i.PSIBuildDoorInfo = JsonPSI.Convert(j.JsonPSIBuildDoorInfo);
    }


    /// <summary>
    /// Windows receive their window group after the common groups.
    /// </summary>
    static void LoadJsonItemBuildComponentWindow(ItemBuildComponentWindow i, JsonItems.JsonItemBuildComponentWindow j)
    {
        i.PSIBuildWindowInfo = JsonPSI.Convert(j.JsonPSIBuildWindowInfo);
    }



    /// <summary>
    /// Craft items convert their craft group.
    /// </summary>
    static void LoadJsonItemBuildComponentCraft(ItemBuildComponentCraft i, JsonItems.JsonItemBuildComponentCraft j)
    {
        i.PSIBuildCraftInfo = JsonPSI.Convert(j.JsonPSIBuildCraftInfo);
    }





    /// <summary>
    /// Converts the fence and cover groups, then uses the converted fence group's MeshKey to point
    /// the three fence mesh fields at mesh plane data held by BuildMeshManager. The fence group
    /// must be converted first because the key is read from the converted value.
    /// </summary>
    static void LoadJsonItemBuildComponentFences(ItemBuildComponentFence i, JsonItems.JsonItemBuildComponentFence j)
    {
        i.PSIBuildComponentFence = JsonPSI.Convert(j.JsonPSIBuildComponentFence);
        i.PSIBuildComponentCoverInfo = JsonPSI.Convert(j.JsonPSIBuildComponentCoverInfo);

        // Keys are compared with string ==, which is exact and case-sensitive, so "wood" matches
        // but "Wood" does not. A key matching none of the four leaves the three mesh fields as the
        // new item held them. A null key matches nothing and does not throw.
        if (i.PSIBuildComponentFence.MeshKey == "wood")
        {
            // For wood, stone and metal, all three fields get the same mesh data, so the base,
            // second and total meshes coincide.
            i.MeshPlanesInfoFence = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoFence00;
            i.MeshPlanesInfoFence2 = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoFence00;
            i.MeshPlanesInfoFenceTotal = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoFence00;
        }
        else if (i.PSIBuildComponentFence.MeshKey == "stone")
        {
            i.MeshPlanesInfoFence = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoStoneFence00;
            i.MeshPlanesInfoFence2 = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoStoneFence00;
            i.MeshPlanesInfoFenceTotal = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoStoneFence00;
        }
        else if (i.PSIBuildComponentFence.MeshKey == "barbedwire")
        {
            // Barbed wire is the only key with distinct data: the base fence data, the _Wire data
            // as the second field, and the _Total data as the total field.
            i.MeshPlanesInfoFence = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoBarbedWireFence00;
            i.MeshPlanesInfoFence2 = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoBarbedWireFence00_Wire;
            i.MeshPlanesInfoFenceTotal = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoBarbedWireFence00_Total;
        }
        else if (i.PSIBuildComponentFence.MeshKey == "metal")
        {
            i.MeshPlanesInfoFence = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoMetalFence00;
            i.MeshPlanesInfoFence2 = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoMetalFence00;
            i.MeshPlanesInfoFenceTotal = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoMetalFence00;
        }
    }

    /// <summary>
    /// Has the same shape as the fence helper, for battlements: it converts the battlement and
    /// cover groups, then reads the converted MeshKey. Every recognised key assigns
    /// MeshPlanesInfoBattlements00 to all three fields, so the key only decides whether they are
    /// set at all. An unknown key leaves them as the new item held them.
    /// </summary>
    static void LoadJsonItemBuildComponentBattlement(ItemBuildComponentBattlement i, JsonItems.JsonItemBuildComponentBattlement j)
    {
        i.PSIBuildComponentBattlement = JsonPSI.Convert(j.JsonPSIBuildComponentBattlement);
        i.PSIBuildComponentCoverInfo = JsonPSI.Convert(j.JsonPSIBuildComponentCoverInfo);

        if (i.PSIBuildComponentBattlement.MeshKey == "wood")
        {
            i.MeshPlanesInfoBattlement = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoBattlements00;
            i.MeshPlanesInfoBattlement2 = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoBattlements00;
            i.MeshPlanesInfoBattlementTotal = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoBattlements00;
        }
        else if (i.PSIBuildComponentBattlement.MeshKey == "stone")
        {
            i.MeshPlanesInfoBattlement = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoBattlements00;
            i.MeshPlanesInfoBattlement2 = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoBattlements00;
            i.MeshPlanesInfoBattlementTotal = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoBattlements00;
        }
        else if (i.PSIBuildComponentBattlement.MeshKey == "barbedwire")
        {
            i.MeshPlanesInfoBattlement = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoBattlements00;
            i.MeshPlanesInfoBattlement2 = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoBattlements00;
            i.MeshPlanesInfoBattlementTotal = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoBattlements00;
        }
        else if (i.PSIBuildComponentBattlement.MeshKey == "metal")
        {
            i.MeshPlanesInfoBattlement = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoBattlements00;
            i.MeshPlanesInfoBattlement2 = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoBattlements00;
            i.MeshPlanesInfoBattlementTotal = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoBattlements00;
        }
    }



    static void LoadJsonItemBuildComponentPowerGenerator(ItemBuildComponentPowerGenerator i, JsonItems.JsonItemBuildComponentPowerGenerator j)
    {

    }

    static void LoadJsonItemBuildComponentPowerBattery(ItemBuildComponentPowerBattery i, JsonItems.JsonItemBuildComponentPowerBattery j)
    {

    }


    static void LoadJsonItemBuildComponentCoolingSystem(ItemBuildComponentCoolingSystem i, JsonItems.JsonItemBuildComponentCoolingSystem j)
    {

    }



    /// <summary>
    /// Science items receive a single group.
    /// </summary>
    static void LoadJsonItemBuildComponentScience(ItemBuildComponentScience i, JsonItems.JsonItemBuildComponentScience j)
    {
        i.PSIBuildScienceInfo = JsonPSI.Convert(j.JsonPSIBuildScienceInfo);
    }

    /// <summary>
    /// Test targets convert one type group.
    /// </summary>
    static void LoadJsonItemBuildComponentTestTarget(ItemBuildComponentTestTarget i, JsonItems.JsonItemBuildComponentTestTarget j)
    {
        i.PSIBuildTestTargetInfo = JsonPSI.Convert(j.JsonPSIBuildTestTargetInfo);
    }

    /// <summary>
    /// Turret items combine the turret group with the combat range, gun and shell groups, four
    /// conversions in all, the most of any type helper here.
    /// </summary>
    static void LoadJsonItemBuildComponentTurret(ItemBuildComponentTurret i, JsonItems.JsonItemBuildComponentTurret j)
    {
        i.PSIBuildComponentTurret = JsonPSI.Convert(j.JsonPSIBuildComponentTurret);
        i.PSICombatInfoRange = JsonPSI.Convert(j.JsonPSICombatInfoRange);
        i.PSIWeaponGunInfo = JsonPSI.Convert(j.JsonPSIWeaponGunInfo);
        i.PSIWeaponShellInfo = JsonPSI.Convert(j.JsonPSIWeaponShellInfo);
    }

    /// <summary>
    /// Artillery items take three groups: their own group, the artillery weapon group and the ammo
    /// items group.
    /// </summary>
    static void LoadJsonItemBuildComponentArtillery(ItemBuildComponentArtillery i, JsonItems.JsonItemBuildComponentArtillery j)
    {
        i.PSIBuildComponentArtillery = JsonPSI.Convert(j.JsonPSIBuildComponentArtillery);
        i.PSIWeaponArtilleryInfo = JsonPSI.Convert(j.JsonPSIWeaponArtilleryInfo);
        i.PSIWeaponAmmoItemsInfo = JsonPSI.Convert(j.JsonPSIWeaponAmmoItemsInfo);
    }
    /// <summary>
    /// Resource scanners receive their single type group.
    /// </summary>
    static void LoadJsonItemBuildComponentResourceScanner(ItemBuildComponentResourceScanner i, JsonItems.JsonItemBuildComponentResourceScanner j)
    {
        i.PSIBuildComponentResourceScanner = JsonPSI.Convert(j.JsonPSIBuildComponentResourceScanner);
    }

    /// <summary>
    /// Deep drilling converts one group, like the other single-group helpers.
    /// </summary>
    static void LoadJsonItemBuildComponentDeepDrilling(ItemBuildComponentDeepDrilling i, JsonItems.JsonItemBuildComponentDeepDrilling j)
    {
        i.PSIBuildComponentDeepDrilling = JsonPSI.Convert(j.JsonPSIBuildComponentDeepDrilling);
    }
    /// <summary>
    /// Disposal items convert one type group.
    /// </summary>
    static void LoadJsonItemBuildComponentDisposal(ItemBuildComponentDisposal i, JsonItems.JsonItemBuildComponentDisposal j)
    {
        i.PSIBuildComponentDisposal = JsonPSI.Convert(j.JsonPSIBuildComponentDisposal);
    }
    /// <summary>
    /// Nests convert one type group.
    /// </summary>
    static void LoadJsonItemBuildComponentNest(ItemBuildComponentNest i, JsonItems.JsonItemBuildComponentNest j)
    {
        i.PSIBuildComponentNest = JsonPSI.Convert(j.JsonPSIBuildComponentNest);
    }
    /// <summary>
    /// Reactor components convert one type group.
    /// </summary>
    static void LoadJsonItemBuildComponentReactorComponent(ItemBuildComponentReactorComponent i, JsonItems.JsonItemBuildComponentReactorComponent j)
    {
        i.PSIBuildComponentReactorComponent = JsonPSI.Convert(j.JsonPSIBuildComponentReactorComponent);
    }

    /// <summary>
    /// Graves convert one type group after the common groups.
    /// </summary>
    static void LoadJsonItemBuildComponentGrave(ItemBuildComponentGrave i, JsonItems.JsonItemBuildComponentGrave j)
    {
        i.PSIBuildComponentGrave = JsonPSI.Convert(j.JsonPSIBuildComponentGrave);
    }

    /// <summary>
    /// Feeders convert one type group.
    /// </summary>
    static void LoadJsonItemBuildComponentFeeder(ItemBuildComponentFeeder i, JsonItems.JsonItemBuildComponentFeeder j)
    {
        i.PSIBuildComponentFeeder = JsonPSI.Convert(j.JsonPSIBuildComponentFeeder);
    }
    /// <summary>
    /// Animal cages convert one type group.
    /// </summary>
    static void LoadJsonItemBuildComponentAnimalCage(ItemBuildComponentAnimalCage i, JsonItems.JsonItemBuildComponentAnimalCage j)
    {
        i.PSIBuildComponentAnimalCage = JsonPSI.Convert(j.JsonPSIBuildComponentAnimalCage);
    }

    /// <summary>
    /// Weather forecast machines convert their one type group, in the same way as the other
    /// single-group helpers.
    /// </summary>
    static void LoadJsonItemBuildComponentWeatherForecastMachine(ItemBuildComponentWeatherForecastMachine i, JsonItems.JsonItemBuildComponentWeatherForecastMachine j)
    {
        i.PSIBuildComponentWeatherForecastMachine = JsonPSI.Convert(j.JsonPSIBuildComponentWeatherForecastMachine);
    }
}
