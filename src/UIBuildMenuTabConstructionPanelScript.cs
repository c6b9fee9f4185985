/*
 * Builds and drives the construction tab of the build menu, with slot buttons for floors, walls,
 * stairs and the fence row (fences, a battlement and a chimney), whose icons and colours come from
 * BuildWallManager's current material and colour choices. Init creates the slots in a fixed order,
 * and ReInitMaterials relies on that order when it fills each list by position. A slot click
 * clears every highlight, stores which slot was used and calls BuildAction. BuildAction records
 * the build type, hands the matching item to the player's build controller and highlights the
 * slot. Later material and colour picks are routed by that stored type, refresh the icons and
 * rebuild the item while the player is building or replacing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIBuildMenuTabConstructionPanelScript : MonoBehaviour
{
    // SETUP
    [SerializeField] private GameObject prefabFloorSlot;
    /// <summary>
    /// Each prefab is instantiated under the Transform listed right after it, so each section's
    /// slots share one parent and one layout.
    /// </summary>
    [SerializeField] private Transform parentFloorSlots;
    [SerializeField] private GameObject prefabWallSlot;
    [SerializeField] private Transform parentWallSlots;
    [SerializeField] private GameObject prefabStairSlot;
    [SerializeField] private Transform parentStairSlots;
    [SerializeField] private GameObject prefabFenceSlot;
    [SerializeField] private Transform parentFenceSlots;

    // VARS
    private int currentWallIndex = 0;
    /// <summary>
    /// Positions of the last clicked wall, stair and fence slot in their lists, set by the button
    /// handlers through IndexOf. BuildAction uses them both to pick the item variant in
    /// BuildWallManager and to highlight the same slot.
    /// </summary>
    private int currentStairIndex = 0;
    private int currentFenceIndex = 0;
    /// <summary>
    /// The build type chosen last. ActionMaterial0/1 and ActionColor0/1 use it to decide which
    /// group of BuildWallManager's current settings to change, and BuildActionWhenActive rebuilds
    /// with it.
    /// </summary>
    private BuildingManager.BUILD_MAT_TYPE buildMatType;
    /// <summary>
    /// Slot lists filled by Init. Their positions are fixed: floors 0; walls 0 to 4; stairs 0 to 2;
    /// fence row 0 and 1 as fences, 2 as battlement, 3 as chimney. ReInitMaterials and BuildAction
    /// index them directly.
    /// </summary>
    private List<UIBuildSelectSlotPanelScript> uiSelectButtonsFloors = new List<UIBuildSelectSlotPanelScript>();
    private List<UIBuildSelectSlotPanelScript> uiSelectButtonsWalls = new List<UIBuildSelectSlotPanelScript>();
    private List<UIBuildSelectSlotPanelScript> uiSelectButtonsStairs = new List<UIBuildSelectSlotPanelScript>();
    private List<UIBuildSelectSlotPanelScript> uiSelectButtonsFences = new List<UIBuildSelectSlotPanelScript>();


    // INIT
    public void Init()
    {
        // One variable is reused for every created slot, since each slot is finished (callback
        // set, activated) before the next one is made.
        UIBuildSelectSlotPanelScript uiSelectButtonTemp;

        // FLOORS
        uiSelectButtonTemp = UITools.CreateAndLinkPanelPrefab(prefabFloorSlot, parentFloorSlots, uiSelectButtonsFloors);
        // actionAlt is the click callback the slot invokes with itself as argument, which lets the
        // handler find the slot's position. ReInitMaterials passes the same handler again through
        // SetUpFromItem.
        uiSelectButtonTemp.actionAlt = ButtonActionFloors;
        uiSelectButtonTemp.gameObject.SetActive(true);

        // WALLS
        uiSelectButtonTemp = UITools.CreateAndLinkPanelPrefab(prefabWallSlot, parentWallSlots, uiSelectButtonsWalls);
        // Five wall slots are made; ReInitMaterials maps them in order to the plain, two-material,
        // WF, CF and DF wall item tables.
        uiSelectButtonTemp.actionAlt = ButtonActionWalls;
        uiSelectButtonTemp.gameObject.SetActive(true);

        uiSelectButtonTemp = UITools.CreateAndLinkPanelPrefab(prefabWallSlot, parentWallSlots, uiSelectButtonsWalls);
        uiSelectButtonTemp.actionAlt = ButtonActionWalls;
        uiSelectButtonTemp.gameObject.SetActive(true);

        uiSelectButtonTemp = UITools.CreateAndLinkPanelPrefab(prefabWallSlot, parentWallSlots, uiSelectButtonsWalls);
        uiSelectButtonTemp.actionAlt = ButtonActionWalls;
        uiSelectButtonTemp.gameObject.SetActive(true);
        
        uiSelectButtonTemp = UITools.CreateAndLinkPanelPrefab(prefabWallSlot, parentWallSlots, uiSelectButtonsWalls);
        uiSelectButtonTemp.actionAlt = ButtonActionWalls;
        uiSelectButtonTemp.gameObject.SetActive(true);

        uiSelectButtonTemp = UITools.CreateAndLinkPanelPrefab(prefabWallSlot, parentWallSlots, uiSelectButtonsWalls);
        uiSelectButtonTemp.actionAlt = ButtonActionWalls;
        uiSelectButtonTemp.gameObject.SetActive(true);

        // STAIRS
        uiSelectButtonTemp = UITools.CreateAndLinkPanelPrefab(prefabStairSlot, parentStairSlots, uiSelectButtonsStairs);
        // Three stair slots, later bound to the straight, right and left full-stair item tables in
        // that order.
        uiSelectButtonTemp.actionAlt = ButtonActionStairs;
        uiSelectButtonTemp.gameObject.SetActive(true);

        uiSelectButtonTemp = UITools.CreateAndLinkPanelPrefab(prefabStairSlot, parentStairSlots, uiSelectButtonsStairs);
        uiSelectButtonTemp.actionAlt = ButtonActionStairs;
        uiSelectButtonTemp.gameObject.SetActive(true);

        uiSelectButtonTemp = UITools.CreateAndLinkPanelPrefab(prefabStairSlot, parentStairSlots, uiSelectButtonsStairs);
        uiSelectButtonTemp.actionAlt = ButtonActionStairs;
        uiSelectButtonTemp.gameObject.SetActive(true);

        // FENCES
        uiSelectButtonTemp = UITools.CreateAndLinkPanelPrefab(prefabFenceSlot, parentFenceSlots, uiSelectButtonsFences);
        // The first two fence-row slots share ButtonActionFences, so currentFenceIndex (0 or 1)
        // picks the fence or fence-door variant.
        uiSelectButtonTemp.actionAlt = ButtonActionFences;
        uiSelectButtonTemp.gameObject.SetActive(true);
        
        uiSelectButtonTemp = UITools.CreateAndLinkPanelPrefab(prefabFenceSlot, parentFenceSlots, uiSelectButtonsFences);
        uiSelectButtonTemp.actionAlt = ButtonActionFences;
        uiSelectButtonTemp.gameObject.SetActive(true);

        uiSelectButtonTemp = UITools.CreateAndLinkPanelPrefab(prefabFenceSlot, parentFenceSlots, uiSelectButtonsFences);
        // The third fence-row slot is wired to the battlement handler and the fourth to the
        // chimney handler, even though all four use the fence prefab and parent.
        uiSelectButtonTemp.actionAlt = ButtonActionBattlements;
        uiSelectButtonTemp.gameObject.SetActive(true);

        uiSelectButtonTemp = UITools.CreateAndLinkPanelPrefab(prefabFenceSlot, parentFenceSlots, uiSelectButtonsFences);
        uiSelectButtonTemp.actionAlt = ButtonActionChimneys;
        uiSelectButtonTemp.gameObject.SetActive(true);

        // UPDATE
        ReInitMaterials();
    }


    // SET
    public void SetSelectedFalse()
    {
        // foreach casts each element to UIMainSelectButtonPanelScript as it iterates;
        // SetSelected(false) is then applied to every slot in all four lists, so one section's
        // highlight is cleared before another is set.
        foreach (UIMainSelectButtonPanelScript uiButton in uiSelectButtonsFloors)
        {
            uiButton.SetSelected(false);
        }
        foreach (UIMainSelectButtonPanelScript uiButton in uiSelectButtonsWalls)
        {
            uiButton.SetSelected(false);
        }
        foreach (UIMainSelectButtonPanelScript uiButton in uiSelectButtonsStairs)
        {
            uiButton.SetSelected(false);
        }
        foreach (UIMainSelectButtonPanelScript uiButton in uiSelectButtonsFences)
        {
            uiButton.SetSelected(false);
        }
    }


    // UI
    public void ReInitMaterials()
    {
        // NOT INIT
        if (!BuildWallManager.ISINIT) { return; }

        // FLOORS -------------------------------------------------
        uiSelectButtonsFloors[0].SetUpFromItem(BuildWallManager.ItemBuildComponents[new Vector2Int(BuildWallManager.CurrentFloorMat0, BuildWallManager.CurrentFloorColor0)], ButtonActionFloors);
        uiSelectButtonsFloors[0].SetUpColor(BuildWallManager.GetFloorMaterialColor(BuildWallManager.CurrentFloorMat0, BuildWallManager.CurrentFloorColor0).ColorIcons);
        
        // WALLS ------------------------------------------------
        uiSelectButtonsWalls[0].SetUpFromItem(BuildWallManager.ItemBuildComponentsWall00[new Vector4Int(BuildWallManager.CurrentWallMat0, BuildWallManager.CurrentWallColor0)], ButtonActionWalls);
        // Slot 1 is the only wall variant that uses both layers, so its key carries four indices
        // (mat0, color0, mat1, color1), for example (2, 1, 0, 3). The other wall tables are keyed
        // by the first layer alone.
        uiSelectButtonsWalls[1].SetUpFromItem(BuildWallManager.ItemBuildComponentsWall01[new Vector4Int(BuildWallManager.CurrentWallMat0, BuildWallManager.CurrentWallColor0, BuildWallManager.CurrentWallMat1, BuildWallManager.CurrentWallColor1)], ButtonActionWalls);
        uiSelectButtonsWalls[2].SetUpFromItem(BuildWallManager.ItemBuildComponentsWall00WF[new Vector4Int(BuildWallManager.CurrentWallMat0, BuildWallManager.CurrentWallColor0)], ButtonActionWalls);
        uiSelectButtonsWalls[3].SetUpFromItem(BuildWallManager.ItemBuildComponentsWall00CF[new Vector4Int(BuildWallManager.CurrentWallMat0, BuildWallManager.CurrentWallColor0)], ButtonActionWalls);
        uiSelectButtonsWalls[4].SetUpFromItem(BuildWallManager.ItemBuildComponentsWall00DF[new Vector4Int(BuildWallManager.CurrentWallMat0, BuildWallManager.CurrentWallColor0)], ButtonActionWalls);

        // Icon colours come from the material info list indexed by the current material, then its
        // colour list indexed by the current colour. Slot 1 also gets the second layer's colours
        // from WallMaterialInfos1.
        uiSelectButtonsWalls[0].SetUpColor(BuildWallManager.WallMaterialInfos0[BuildWallManager.CurrentWallMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentWallColor0].ColorIcons);
        uiSelectButtonsWalls[1].SetUpColor(BuildWallManager.WallMaterialInfos0[BuildWallManager.CurrentWallMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentWallColor0].ColorIcons, BuildWallManager.WallMaterialInfos1[BuildWallManager.CurrentWallMat1].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentWallColor1].ColorIcons);
        uiSelectButtonsWalls[2].SetUpColor(BuildWallManager.WallMaterialInfos0[BuildWallManager.CurrentWallMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentWallColor0].ColorIcons);
        uiSelectButtonsWalls[3].SetUpColor(BuildWallManager.WallMaterialInfos0[BuildWallManager.CurrentWallMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentWallColor0].ColorIcons);
        uiSelectButtonsWalls[4].SetUpColor(BuildWallManager.WallMaterialInfos0[BuildWallManager.CurrentWallMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentWallColor0].ColorIcons);

        // STAIRS -----------------------------------------------
        uiSelectButtonsStairs[0].SetUpFromItem(BuildWallManager.ItemBuildComponentsStairStraight00Full[new Vector2Int(BuildWallManager.CurrentStairFullMat0, BuildWallManager.CurrentStairFullColor0)], ButtonActionStairs);
        uiSelectButtonsStairs[1].SetUpFromItem(BuildWallManager.ItemBuildComponentsStairRight00Full[new Vector2Int(BuildWallManager.CurrentStairFullMat0, BuildWallManager.CurrentStairFullColor0)], ButtonActionStairs);
        uiSelectButtonsStairs[2].SetUpFromItem(BuildWallManager.ItemBuildComponentsStairLeft00Full[new Vector2Int(BuildWallManager.CurrentStairFullMat0, BuildWallManager.CurrentStairFullColor0)], ButtonActionStairs);

        uiSelectButtonsStairs[0].SetUpColor(BuildWallManager.Stair00FullMaterialInfos[BuildWallManager.CurrentStairFullMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentStairFullColor0].ColorIcons);
        uiSelectButtonsStairs[1].SetUpColor(BuildWallManager.Stair00FullMaterialInfos[BuildWallManager.CurrentStairFullMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentStairFullColor0].ColorIcons);
        uiSelectButtonsStairs[2].SetUpColor(BuildWallManager.Stair00FullMaterialInfos[BuildWallManager.CurrentStairFullMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentStairFullColor0].ColorIcons);

        // FENCES --------------------------------------------
        uiSelectButtonsFences[0].SetUpFromItem(BuildWallManager.ItemBuildComponentsFence[new Vector2Int(BuildWallManager.CurrentFenceMat0, BuildWallManager.CurrentFenceColor0)], ButtonActionFences);
        uiSelectButtonsFences[1].SetUpFromItem(BuildWallManager.ItemBuildComponentsFenceDoor[new Vector2Int(BuildWallManager.CurrentFenceMat0, BuildWallManager.CurrentFenceColor0)], ButtonActionFences);
        
        uiSelectButtonsFences[0].SetUpColor(BuildWallManager.FenceMaterialInfos[BuildWallManager.CurrentFenceMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentFenceColor0].ColorIcons);
        uiSelectButtonsFences[1].SetUpColor(BuildWallManager.FenceMaterialInfos[BuildWallManager.CurrentFenceMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentFenceColor0].ColorIcons);
        
        // CHIMNEYS ---
        uiSelectButtonsFences[3].SetUpFromItem(BuildWallManager.ItemBuildComponentsChimneys[new Vector2Int(BuildWallManager.CurrentChimneyMat0, BuildWallManager.CurrentChimneyColor0)], ButtonActionChimneys);
        uiSelectButtonsFences[3].SetUpColor(BuildWallManager.ChimneyMaterialInfos[BuildWallManager.CurrentChimneyMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentChimneyColor0].ColorIcons);

        // BATTLEMENTS ---
        uiSelectButtonsFences[2].SetUpFromItem(BuildWallManager.ItemBuildComponentsBattlement[new Vector2Int(BuildWallManager.CurrentBattlementMat0, BuildWallManager.CurrentBattlementColor0)], ButtonActionBattlements);
        // After the battlement slot, wall slot 3 is deactivated. It is still created and filled
        // above, so the indexes of wall slot 4 and later do not shift.
        uiSelectButtonsFences[2].SetUpColor(BuildWallManager.BattlementMaterialInfos[BuildWallManager.CurrentBattlementMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentBattlementColor0].ColorIcons);
        
        // REMOVED FOR NOW
        uiSelectButtonsWalls[3].gameObject.SetActive(false);
    }
    
    
    // BUILD ACTION FUNCTION
    private void BuildActionWhenActive()
    {
        // Re-applies the stored build type only when the player's build controller is in BUILD or
        // REPLACE mode. A material or colour change made while the player is not building only
        // updates the icons.
        if (MainManager.MainPlayer.PlayerBuildController.Mode == PlayerBuildController.MODE.BUILD)
        {
            BuildAction(buildMatType);
        }

        if (MainManager.MainPlayer.PlayerBuildController.Mode == PlayerBuildController.MODE.REPLACE)
        {
            BuildAction(buildMatType);
        }
    }
    /// <summary>
    /// Storing matType first is what routes later ActionMaterial/ActionColor calls to this
    /// category, even for REPLACE, which only switches the controller to replace mode and
    /// highlights nothing. Each other branch sets the current item in BuildWallManager, reads it
    /// back, switches the menu mode to BUILD in its section, gives the item to the player's build
    /// controller and highlights its slot.
    /// </summary>
    private void BuildAction(BuildingManager.BUILD_MAT_TYPE matType)
    {
        // SET TYPE
        buildMatType = matType;

        // REPLACE
        if (matType == BuildingManager.BUILD_MAT_TYPE.REPLACE)
        {
            MainManager.MainPlayer.PlayerBuildController.SetReplaceMode();
        }

        // FLOORS
        if (matType == BuildingManager.BUILD_MAT_TYPE.FLOORS)
        {
            // Floors pass material and colour directly, and the resulting item is read from the
            // general CurrentItemBuildComponent rather than a floor-specific property.
            BuildWallManager.SetCurrentItemBuildComponentFloor(BuildWallManager.CurrentFloorMat0, BuildWallManager.CurrentFloorColor0);
            ItemBuildComponent item = BuildWallManager.CurrentItemBuildComponent;
            MainManager.ModeChangeManager.SetModeBuildMenuMode(PlayerBuildController.MODE.BUILD, BuildingManager.BUILD_TYPE_SECTION.CONSTRUCTION);
            MainManager.MainPlayer.PlayerBuildController.SetBuildMode(item);
            uiSelectButtonsFloors[0].SetSelected(true);
        }

        // WALLS
        else if (matType == BuildingManager.BUILD_MAT_TYPE.WALLS)
        {
            // currentWallIndex chooses the wall variant; for example, 4 selects the slot bound to
            // the DF table in ReInitMaterials. The index must lie within the wall list, and a
            // value of -1 from IndexOf would throw at the highlight line.
            BuildWallManager.SetCurrentItemBuildComponentWall(currentWallIndex);
            ItemBuildComponent item = BuildWallManager.CurrentItemBuildComponentWall;
            MainManager.ModeChangeManager.SetModeBuildMenuMode(PlayerBuildController.MODE.BUILD, BuildingManager.BUILD_TYPE_SECTION.CONSTRUCTION);
            MainManager.MainPlayer.PlayerBuildController.SetBuildMode(item);
            uiSelectButtonsWalls[currentWallIndex].SetSelected(true);
        }

        // STAIRS
        else if (matType == BuildingManager.BUILD_MAT_TYPE.STAIRS_FREE || matType == BuildingManager.BUILD_MAT_TYPE.STAIRS_FULL)
        {
            // STAIRS_FREE and STAIRS_FULL take the same path, with the variant chosen only by
            // currentStairIndex (0 straight, 1 right, 2 left).
            BuildWallManager.SetCurrentItemBuildComponentStair(currentStairIndex);
            ItemBuildComponent item = BuildWallManager.CurrentItemBuildComponentStair;
            MainManager.ModeChangeManager.SetModeBuildMenuMode(PlayerBuildController.MODE.BUILD, BuildingManager.BUILD_TYPE_SECTION.CONSTRUCTION);
            MainManager.MainPlayer.PlayerBuildController.SetBuildMode(item);
            uiSelectButtonsStairs[currentStairIndex].SetSelected(true);
        }

        // FENCES
        else if (matType == BuildingManager.BUILD_MAT_TYPE.FENCES)
        {
            BuildWallManager.SetCurrentItemBuildComponentFence(currentFenceIndex);
            ItemBuildComponent item = BuildWallManager.CurrentItemBuildComponentFence;
            MainManager.ModeChangeManager.SetModeBuildMenuMode(PlayerBuildController.MODE.BUILD, BuildingManager.BUILD_TYPE_SECTION.CONSTRUCTION);
            MainManager.MainPlayer.PlayerBuildController.SetBuildMode(item);
            uiSelectButtonsFences[currentFenceIndex].SetSelected(true);
        }

        // BATTLEMENTS
        else if (matType == BuildingManager.BUILD_MAT_TYPE.BATTLEMENTS)
        {
            // The battlement always uses variant 0 and always highlights fence-row slot 2,
            // whatever currentFenceIndex holds.
            BuildWallManager.SetCurrentItemBuildComponentBattlement(0);
            ItemBuildComponent item = BuildWallManager.CurrentItemBuildComponentBattlement;
            MainManager.ModeChangeManager.SetModeBuildMenuMode(PlayerBuildController.MODE.BUILD, BuildingManager.BUILD_TYPE_SECTION.CONSTRUCTION);
            MainManager.MainPlayer.PlayerBuildController.SetBuildMode(item);
            uiSelectButtonsFences[2].SetSelected(true);
        }
        // CHIMNEYS
        else if (matType == BuildingManager.BUILD_MAT_TYPE.CHIMNEYS)
        {
            // Chimneys are the only case that sets the ROOFS section on the mode change manager
            // rather than CONSTRUCTION.
            BuildWallManager.SetCurrentItemBuildComponentChimney(BuildWallManager.CurrentChimneyMat0, BuildWallManager.CurrentChimneyColor0);
            ItemBuildComponent item = BuildWallManager.CurrentItemBuildComponentChimney;
            MainManager.ModeChangeManager.SetModeBuildMenuMode(PlayerBuildController.MODE.BUILD, BuildingManager.BUILD_TYPE_SECTION.ROOFS);
            MainManager.MainPlayer.PlayerBuildController.SetBuildMode(item);
            uiSelectButtonsFences[3].SetSelected(true);
        }
    }


    // BUTTON FUNCTIONS
    public void ActionReplace()
    {
        // Replace mode has no slot of its own; it clears the highlights and relies on
        // BuildAction's REPLACE branch.
        SetSelectedFalse();
        BuildAction(BuildingManager.BUILD_MAT_TYPE.REPLACE);
    }
    public void ButtonActionFloors(UIBuildSelectSlotPanelScript u)
    {
        SetSelectedFalse();
        BuildAction(BuildingManager.BUILD_MAT_TYPE.FLOORS);
    }
    public void ButtonActionWalls(UIBuildSelectSlotPanelScript u)
    {
        SetSelectedFalse();
        // The clicked slot's position becomes the wall variant; IndexOf returns -1 if u is not in
        // the wall list.
        currentWallIndex = uiSelectButtonsWalls.IndexOf(u);
        BuildAction(BuildingManager.BUILD_MAT_TYPE.WALLS);
    }
    public void ButtonActionStairs(UIBuildSelectSlotPanelScript u)
    {
        SetSelectedFalse();
        currentStairIndex = uiSelectButtonsStairs.IndexOf(u);
        // The stair buttons always choose STAIRS_FULL, so the free-stair branches in
        // ActionMaterial0 and ActionColor0 are reached only when buildMatType is set to
        // STAIRS_FREE some other way.
        BuildAction(BuildingManager.BUILD_MAT_TYPE.STAIRS_FULL);
    }
    public void ButtonActionRoofs()
    {
        SetSelectedFalse();
        // Only the type is stored and no item is chosen. Later material and colour picks in
        // ActionMaterial0 and ActionColor0 are then forwarded to the roof tab.
        buildMatType = BuildingManager.BUILD_MAT_TYPE.ROOFS;
    }
    public void ButtonActionFences(UIBuildSelectSlotPanelScript u)
    {
        SetSelectedFalse();
        currentFenceIndex = uiSelectButtonsFences.IndexOf(u);
        BuildAction(BuildingManager.BUILD_MAT_TYPE.FENCES);
    }
    public void ButtonActionBattlements(UIBuildSelectSlotPanelScript u)
    {
        SetSelectedFalse();
        // Sets currentFenceIndex to this slot's position (2), but BuildAction's battlement branch
        // ignores it; a later FENCES rebuild through BuildActionWhenActive is unaffected because
        // ButtonActionFences sets the index again.
        currentFenceIndex = uiSelectButtonsFences.IndexOf(u);
        BuildAction(BuildingManager.BUILD_MAT_TYPE.BATTLEMENTS);
    }
    public void ButtonActionChimneys(UIBuildSelectSlotPanelScript u)
    {
        SetSelectedFalse();
        BuildAction(BuildingManager.BUILD_MAT_TYPE.CHIMNEYS);
    }
    public void ButtonActionRightClick(UIMainSelectButtonPanelScript u)
    {
        SetSelectedFalse();
        // Behaves like ButtonActionRoofs, so after a right click material and colour picks go to
        // the roof tab.
        buildMatType = BuildingManager.BUILD_MAT_TYPE.ROOFS;
    }
    /// <summary>
    /// Sets the first-layer material for the stored type and then the colour returned by the
    /// matching UIGetLast...MaterialColor0 call for that material. It then refreshes the icons and
    /// rebuilds the item if building is active. Types with no branch here are ignored.
    /// </summary>
    public void ActionMaterial0(int id)
    {
        if (buildMatType == BuildingManager.BUILD_MAT_TYPE.REPLACE)
        {
            BuildWallManager.CurrentReplaceMat0 = id;
            BuildWallManager.CurrentReplaceColor0 = BuildWallManager.UIGetLastReplaceMaterialColor0(BuildWallManager.CurrentReplaceMat0);
            ReInitMaterials();
            BuildActionWhenActive();
        }
        else if (buildMatType == BuildingManager.BUILD_MAT_TYPE.FLOORS)
        {
            BuildWallManager.CurrentFloorMat0 = id;
            BuildWallManager.CurrentFloorColor0 = BuildWallManager.UIGetLastFloorMaterialColor0(BuildWallManager.CurrentFloorMat0);
            ReInitMaterials();
            BuildActionWhenActive();
        }
        else if (buildMatType == BuildingManager.BUILD_MAT_TYPE.WALLS)
        {
            BuildWallManager.CurrentWallMat0 = id;
            BuildWallManager.CurrentWallColor0 = BuildWallManager.UIGetLastWallMaterialColor0(BuildWallManager.CurrentWallMat0);
            ReInitMaterials();
            BuildActionWhenActive();
        }
        else if (buildMatType == BuildingManager.BUILD_MAT_TYPE.STAIRS_FREE)
        {
            BuildWallManager.CurrentStairFreeMat0 = id;
            // The free stair has its own material and colour fields but reads the colour through
            // the same UIGetLastStairMaterialColor0 lookup as the full stair.
            BuildWallManager.CurrentStairFreeColor0 = BuildWallManager.UIGetLastStairMaterialColor0(BuildWallManager.CurrentStairFreeMat0);
            ReInitMaterials();
            BuildActionWhenActive();
        }
        else if (buildMatType == BuildingManager.BUILD_MAT_TYPE.STAIRS_FULL)
        {
            BuildWallManager.CurrentStairFullMat0 = id;
            BuildWallManager.CurrentStairFullColor0 = BuildWallManager.UIGetLastStairMaterialColor0(BuildWallManager.CurrentStairFullMat0);
            ReInitMaterials();
            BuildActionWhenActive();
        }
        else if (buildMatType == BuildingManager.BUILD_MAT_TYPE.FENCES)
        {
            BuildWallManager.CurrentFenceMat0 = id;
            BuildWallManager.CurrentFenceColor0 = BuildWallManager.UIGetLastFenceMaterialColor0(BuildWallManager.CurrentFenceMat0);
            ReInitMaterials();
            BuildActionWhenActive();
        }
        else if (buildMatType == BuildingManager.BUILD_MAT_TYPE.BATTLEMENTS)
        {
            BuildWallManager.CurrentBattlementMat0 = id;
            BuildWallManager.CurrentBattlementColor0 = BuildWallManager.UIGetLastBattlementMaterialColor0(BuildWallManager.CurrentBattlementMat0);
            ReInitMaterials();
            BuildActionWhenActive();
        }
        else if (buildMatType == BuildingManager.BUILD_MAT_TYPE.CHIMNEYS)
        {
            BuildWallManager.CurrentChimneyMat0 = id;
            BuildWallManager.CurrentChimneyColor0 = BuildWallManager.UIGetLastChimneyMaterialColor0(BuildWallManager.CurrentChimneyMat0);
            ReInitMaterials();
            BuildActionWhenActive();
        }
        else if (buildMatType == BuildingManager.BUILD_MAT_TYPE.ROOFS)
        {
            // Roof materials are held by the roof tab, so the id is passed on unchanged and
            // nothing here is refreshed.
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UIBuildMenuTabRoofPanelScript.ActionMaterial0(id);
        }
    }
    /// <summary>
    /// Second-layer material, read only for REPLACE and WALLS because the two-material wall slot is
    /// the only one here that uses a second layer; other types ignore the call.
    /// </summary>
    public void ActionMaterial1(int id)
    {
        if (buildMatType == BuildingManager.BUILD_MAT_TYPE.REPLACE)
        {
            BuildWallManager.CurrentReplaceMat1 = id;
            BuildWallManager.CurrentReplaceColor1 = BuildWallManager.UIGetLastReplaceMaterialColor1(BuildWallManager.CurrentReplaceMat1);
            ReInitMaterials();
            BuildActionWhenActive();
        }
        else if (buildMatType == BuildingManager.BUILD_MAT_TYPE.WALLS)
        {
            BuildWallManager.CurrentWallMat1 = id;
            BuildWallManager.CurrentWallColor1 = BuildWallManager.UIGetLastWallMaterialColor1(BuildWallManager.CurrentWallMat1);
            ReInitMaterials();
            BuildActionWhenActive();
        }
    }
    /// <summary>
    /// Sets the first-layer colour for the stored type and records the (material, colour) pair
    /// through the matching UISetLast...MaterialColor0 call, the same store ActionMaterial0 reads
    /// from when a material is chosen. For example, WALLS with CurrentWallMat0 = 3 and id = 2
    /// records (3, 2) before the icons refresh.
    /// </summary>
    public void ActionColor0(int id)
    {
        if (buildMatType == BuildingManager.BUILD_MAT_TYPE.REPLACE)
        {
            BuildWallManager.CurrentReplaceColor0 = id;
            BuildWallManager.UISetLastReplaceMaterialColor0(BuildWallManager.CurrentReplaceMat0, BuildWallManager.CurrentReplaceColor0);
            ReInitMaterials();
            BuildActionWhenActive();
        }
        else if (buildMatType == BuildingManager.BUILD_MAT_TYPE.FLOORS)
        {
            BuildWallManager.CurrentFloorColor0 = id;
            BuildWallManager.UISetLastFloorMaterialColor0(BuildWallManager.CurrentFloorMat0, BuildWallManager.CurrentFloorColor0);
            ReInitMaterials();
            BuildActionWhenActive();
        }
        else if (buildMatType == BuildingManager.BUILD_MAT_TYPE.WALLS)
        {
            BuildWallManager.CurrentWallColor0 = id;
            BuildWallManager.UISetLastWallMaterialColor0(BuildWallManager.CurrentWallMat0, BuildWallManager.CurrentWallColor0);
            ReInitMaterials();
            BuildActionWhenActive();
        }
        else if (buildMatType == BuildingManager.BUILD_MAT_TYPE.STAIRS_FREE)
        {
            BuildWallManager.CurrentStairFreeColor0 = id;
            BuildWallManager.UISetLastStairMaterialColor0(BuildWallManager.CurrentStairFullMat0, BuildWallManager.CurrentStairFullColor0);
            ReInitMaterials();
            BuildActionWhenActive();
        }
        else if (buildMatType == BuildingManager.BUILD_MAT_TYPE.STAIRS_FULL)
        {
            BuildWallManager.CurrentStairFullColor0 = id;
            BuildWallManager.UISetLastStairMaterialColor0(BuildWallManager.CurrentStairFullMat0, BuildWallManager.CurrentStairFullColor0);
            ReInitMaterials();
            BuildActionWhenActive();
        }
        else if (buildMatType == BuildingManager.BUILD_MAT_TYPE.ROOFS)
        {
            // As in ActionMaterial0, roof colours belong to the roof tab and the id is passed on
            // unchanged.
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UIBuildMenuTabRoofPanelScript.ActionColor0(id);
        }
        else if (buildMatType == BuildingManager.BUILD_MAT_TYPE.CHIMNEYS)
        {
            BuildWallManager.CurrentChimneyColor0 = id;
            BuildWallManager.UISetLastChimneyMaterialColor0(BuildWallManager.CurrentChimneyMat0, BuildWallManager.CurrentChimneyColor0);
            ReInitMaterials();
            BuildActionWhenActive();
        }
        else if (buildMatType == BuildingManager.BUILD_MAT_TYPE.FENCES)
        {
            BuildWallManager.CurrentFenceColor0 = id;
            BuildWallManager.UISetLastFenceMaterialColor0(BuildWallManager.CurrentFenceMat0, BuildWallManager.CurrentFenceColor0);
            ReInitMaterials();
            BuildActionWhenActive();
        }
        else if (buildMatType == BuildingManager.BUILD_MAT_TYPE.BATTLEMENTS)
        {
            BuildWallManager.CurrentBattlementColor0 = id;
            BuildWallManager.UISetLastBattlementMaterialColor0(BuildWallManager.CurrentBattlementMat0, BuildWallManager.CurrentBattlementColor0);
            ReInitMaterials();
            BuildActionWhenActive();
        }

    }

    /// <summary>
    /// Second-layer colour for REPLACE or WALLS. Unlike ActionColor0 it records no pair, so
    /// ActionMaterial1 takes the colour from UIGetLast...MaterialColor1 as before.
    /// </summary>
    public void ActionColor1(int id)
    {
        if (buildMatType == BuildingManager.BUILD_MAT_TYPE.REPLACE)
        {
            BuildWallManager.CurrentReplaceColor1 = id;
            ReInitMaterials();
            BuildActionWhenActive();
        }
        else if (buildMatType == BuildingManager.BUILD_MAT_TYPE.WALLS)
        {
            // Changes the key of wall slot 1 in ReInitMaterials, so the pair (CurrentWallMat1, id)
            // must exist in the wall tables.
            BuildWallManager.CurrentWallColor1 = id;
            ReInitMaterials();
            BuildActionWhenActive();
        }
    }
}
