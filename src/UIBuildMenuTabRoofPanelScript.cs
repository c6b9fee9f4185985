/*
 * Drives the roof tab of the build menu. Init creates 15 tile buttons across two parents, binds
 * each one to a ROOFTILETYPE through ReferencedObject and paints them via ReInitMaterials. Picking
 * a tile or an area mode clears both button groups, refreshes the roof build component from
 * BuildWallManager's current material and color, sets BuildRoofManager's mode and tile type, and
 * switches the player into roof building. Material and color changes write BuildWallManager's
 * static fields, refresh the icons and, if the player is already building roofs, repeat the last
 * tile or area action stored in currentRoofIndex or currentAreaIndex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIBuildMenuTabRoofPanelScript : MonoBehaviour
{
    #region Attributes

    [SerializeField]
    public Transform parentRoofSlots0;
    [SerializeField]
    public Transform parentRoofSlots1;
    [SerializeField]
    public GameObject prefabUIBuildRoofSelectSlot;

    /// <summary>
    /// Tile buttons by position: 0–2 go under parentRoofSlots0, and 3–14 under parentRoofSlots1.
    /// </summary>
    public List<UIMainSelectButtonPanelScript> uiSelectButtonsRoof = new List<UIMainSelectButtonPanelScript>();

    /// <summary>
    /// Area-mode buttons; positions 0 to 4 map to the ROOFBUILDMODE values in ButtonActionAreaMode.
    /// </summary>
    [SerializeField]
    public List<UIMainSelectButtonPanelScript> uiAreaModeSlots = new List<UIMainSelectButtonPanelScript>();

    /// <summary>
    /// Last tile button picked; BuildAction reads it, including when BuildActionWhenActive repeats
    /// the action after a material or color change.
    /// </summary>
    private int currentRoofIndex = 0;
    /// <summary>
    /// Last area-mode button picked; BuildActionAreaMode highlights the button at this index.
    /// </summary>
    private int currentAreaIndex = 0;

    #endregion
    #region MonoBehaviour CallBacks

    #endregion
    #region Methods

    public void Init()
    {
        // Three buttons are created under the first parent and twelve under the second, 15 in all.
        for (int i = 0; i < 3; i++)
        {
            UIMainSelectButtonPanelScript temp = UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabUIBuildRoofSelectSlot, parentRoofSlots0, uiSelectButtonsRoof);
            temp.gameObject.SetActive(true);

        }
        for (int i = 0; i < 12; i++)
        {
            UIMainSelectButtonPanelScript temp = UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(prefabUIBuildRoofSelectSlot, parentRoofSlots1, uiSelectButtonsRoof);
            temp.gameObject.SetActive(true);
        }

        // The indexing below expects the 15 buttons made above to be entries 0 to 14 in creation
        // order; each button stores its tile type in ReferencedObject, and BuildAction casts that
        // value back.
        uiSelectButtonsRoof[0].ReferencedObject = BuildRoofManager.ROOFTILETYPE.STRAIGHT00;
        uiSelectButtonsRoof[1].ReferencedObject = BuildRoofManager.ROOFTILETYPE.CORNEROUT00;
        uiSelectButtonsRoof[2].ReferencedObject = BuildRoofManager.ROOFTILETYPE.CORNERIN00;

        // Top tiles fill indices 3 to 8, with TOP05 at 7 and TOP06 at 8.
        uiSelectButtonsRoof[3].ReferencedObject = BuildRoofManager.ROOFTILETYPE.TOP00;
        uiSelectButtonsRoof[4].ReferencedObject = BuildRoofManager.ROOFTILETYPE.TOP01;
        uiSelectButtonsRoof[5].ReferencedObject = BuildRoofManager.ROOFTILETYPE.TOP02;
        uiSelectButtonsRoof[6].ReferencedObject = BuildRoofManager.ROOFTILETYPE.TOP03;
        uiSelectButtonsRoof[7].ReferencedObject = BuildRoofManager.ROOFTILETYPE.TOP05;
        uiSelectButtonsRoof[8].ReferencedObject = BuildRoofManager.ROOFTILETYPE.TOP06;

        // Bottom tiles fill indices 9 to 14, BOTTOM00 to BOTTOM05.
        uiSelectButtonsRoof[9].ReferencedObject = BuildRoofManager.ROOFTILETYPE.BOTTOM00;
        uiSelectButtonsRoof[10].ReferencedObject = BuildRoofManager.ROOFTILETYPE.BOTTOM01;
        uiSelectButtonsRoof[11].ReferencedObject = BuildRoofManager.ROOFTILETYPE.BOTTOM02;
        uiSelectButtonsRoof[12].ReferencedObject = BuildRoofManager.ROOFTILETYPE.BOTTOM03;
        uiSelectButtonsRoof[13].ReferencedObject = BuildRoofManager.ROOFTILETYPE.BOTTOM04;
        uiSelectButtonsRoof[14].ReferencedObject = BuildRoofManager.ROOFTILETYPE.BOTTOM05;


        // Icons are painted right after the tile types are bound, so the buttons show the current
        // material and color from the start.
        ReInitMaterials();
    }

    /// <summary>
    /// Repaints all 15 tile icons from the material at CurrentRoofMat0, in the same index order
    /// used by Init; both CurrentRoofMat0 and CurrentRoofColor0 must be valid indices.
    /// </summary>
    public void ReInitMaterials()
    {
        uiSelectButtonsRoof[0].SetObjectImage(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].SpriteIconRoofS);
        uiSelectButtonsRoof[1].SetObjectImage(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].SpriteIconRoofCO);
        uiSelectButtonsRoof[2].SetObjectImage(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].SpriteIconRoofCI);
        uiSelectButtonsRoof[3].SetObjectImage(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].SpriteIconRoofT0);
        uiSelectButtonsRoof[4].SetObjectImage(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].SpriteIconRoofT1);
        uiSelectButtonsRoof[5].SetObjectImage(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].SpriteIconRoofT2);
        uiSelectButtonsRoof[6].SetObjectImage(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].SpriteIconRoofT3);
        uiSelectButtonsRoof[7].SetObjectImage(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].SpriteIconRoofT4);
        uiSelectButtonsRoof[8].SetObjectImage(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].SpriteIconRoofT5);
        uiSelectButtonsRoof[9].SetObjectImage(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].SpriteIconRoofB0);
        uiSelectButtonsRoof[10].SetObjectImage(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].SpriteIconRoofB1);
        uiSelectButtonsRoof[11].SetObjectImage(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].SpriteIconRoofB2);
        uiSelectButtonsRoof[12].SetObjectImage(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].SpriteIconRoofB3);
        uiSelectButtonsRoof[13].SetObjectImage(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].SpriteIconRoofB4);
        uiSelectButtonsRoof[14].SetObjectImage(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].SpriteIconRoofB5);
        

        // Every button gets the same tint, taken from the color entry at CurrentRoofColor0 of the
        // current material.
        uiSelectButtonsRoof[0].SetObjectImageColor(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentRoofColor0].ColorIcons);
        uiSelectButtonsRoof[1].SetObjectImageColor(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentRoofColor0].ColorIcons);
        uiSelectButtonsRoof[2].SetObjectImageColor(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentRoofColor0].ColorIcons);
        uiSelectButtonsRoof[3].SetObjectImageColor(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentRoofColor0].ColorIcons);
        uiSelectButtonsRoof[4].SetObjectImageColor(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentRoofColor0].ColorIcons);
        uiSelectButtonsRoof[5].SetObjectImageColor(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentRoofColor0].ColorIcons);
        uiSelectButtonsRoof[6].SetObjectImageColor(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentRoofColor0].ColorIcons);
        uiSelectButtonsRoof[7].SetObjectImageColor(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentRoofColor0].ColorIcons);
        uiSelectButtonsRoof[8].SetObjectImageColor(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentRoofColor0].ColorIcons);
        uiSelectButtonsRoof[9].SetObjectImageColor(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentRoofColor0].ColorIcons);
        uiSelectButtonsRoof[10].SetObjectImageColor(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentRoofColor0].ColorIcons);
        uiSelectButtonsRoof[11].SetObjectImageColor(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentRoofColor0].ColorIcons);
        uiSelectButtonsRoof[12].SetObjectImageColor(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentRoofColor0].ColorIcons);
        uiSelectButtonsRoof[13].SetObjectImageColor(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentRoofColor0].ColorIcons);
        uiSelectButtonsRoof[14].SetObjectImageColor(BuildWallManager.RoofMaterialInfos[BuildWallManager.CurrentRoofMat0].MaterialColorInfoTotal.MaterialColorInfos[BuildWallManager.CurrentRoofColor0].ColorIcons);
    }

    /// <summary>
    /// Re-applies the last choice only while the player is in BUILD mode with the ROOF type, so
    /// changing material or color outside roof building just updates the icons.
    /// </summary>
    private void BuildActionWhenActive()
    {
        if (MainManager.MainPlayer.PlayerBuildController.Mode == PlayerBuildController.MODE.BUILD
            && MainManager.MainPlayer.PlayerBuildController.BCType == PlayerBuildController.BC_TYPE.ROOF)
        {
            // CUSTOM mode means a single tile was picked, so BuildAction repeats it with
            // currentRoofIndex; any other mode is an area mode and is passed on unchanged.
            if (MainManager.BuildingManager.BuildRoofManager.CurrentRoofBuildMode == BuildRoofManager.ROOFBUILDMODE.CUSTOM)
            {
                BuildAction();
            }
            else
            {
                BuildActionAreaMode(MainManager.BuildingManager.BuildRoofManager.CurrentRoofBuildMode);
            }
        }
    }

    /// <summary>
    /// Starts roof building with the tile button at currentRoofIndex.
    /// </summary>
    private void BuildAction()
    {
        SetSelectedFalse();
        UIMainSelectButtonPanelScript uiMainSelectButtonPanelScript = uiSelectButtonsRoof[currentRoofIndex];


        // The roof build component is updated from the current material and color before
        // SetBuildMode below reads CurrentItemBuildComponentRoof.
        BuildWallManager.SetCurrentItemBuildComponentRoof(BuildWallManager.CurrentRoofMat0, BuildWallManager.CurrentRoofColor0);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UIBuildMenuTabConstructionPanelScript.ButtonActionRoofs();


        // The mode is set to CUSTOM before the tile type, so BuildActionWhenActive later takes
        // this branch again.
        MainManager.BuildingManager.BuildRoofManager.CurrentRoofBuildMode = BuildRoofManager.ROOFBUILDMODE.CUSTOM;
        MainManager.BuildingManager.BuildRoofManager.SetCurrentRoofTileType((BuildRoofManager.ROOFTILETYPE)uiMainSelectButtonPanelScript.ReferencedObject);
        
        MainManager.ModeChangeManager.SetModeBuildMenuMode(PlayerBuildController.MODE.BUILD, BuildingManager.BUILD_TYPE_SECTION.ROOFS);
        MainManager.MainPlayer.PlayerBuildController.SetBuildMode(BuildWallManager.CurrentItemBuildComponentRoof, false, null);
        // Highlighting comes last, after SetSelectedFalse cleared both button groups at the start.
        uiMainSelectButtonPanelScript.SetSelected(true);
    }

    /// <summary>
    /// u must be one of uiSelectButtonsRoof: IndexOf returns -1 otherwise, and the list lookup in
    /// BuildAction then throws.
    /// </summary>
    public void ButtonActionRoofs(UIMainSelectButtonPanelScript u)
    {
        SetSelectedFalse();
        currentRoofIndex = uiSelectButtonsRoof.IndexOf(u);
        BuildAction();
        AudioKeys.Play("aui_ui_click00");
    }
    
    /// <summary>
    /// Shows item info for the roof build component keyed by the current material and color; it
    /// does not depend on which button was clicked.
    /// </summary>
    public void ButtonActionRight(UIMainSelectButtonPanelScript u)
    {
        MainManager.UIManager.UIItemInfoPanelScript.ReInit(BuildWallManager.ItemBuildComponentsRoof[new Vector2Int(BuildWallManager.CurrentRoofMat0, BuildWallManager.CurrentRoofColor0)], UIManager.POSITION_BUILDMENU_NORMAL);
        AudioKeys.Play("aui_ui_click00_deep");
    }

    /// <summary>
    /// currentAreaIndex is stored before the mapping; an index outside 0 to 4, including -1 for a
    /// button not in the list, starts no mode.
    /// </summary>
    public void ButtonActionAreaMode(UIMainSelectButtonPanelScript u)
    {
        currentAreaIndex = uiAreaModeSlots.IndexOf(u);
        if (currentAreaIndex == 0)
        {
            BuildActionAreaMode(BuildRoofManager.ROOFBUILDMODE.STRAIGHT);
        }else if (currentAreaIndex == 1)
        {
            BuildActionAreaMode(BuildRoofManager.ROOFBUILDMODE.STRAIGHT_END1);
        }
        else if (currentAreaIndex == 2)
        {
            BuildActionAreaMode(BuildRoofManager.ROOFBUILDMODE.STRAIGHT_END2);
        }
        else if (currentAreaIndex == 3)
        {
            BuildActionAreaMode(BuildRoofManager.ROOFBUILDMODE.STRAIGHT_END3);
        }
        else if (currentAreaIndex == 4)
        {
            BuildActionAreaMode(BuildRoofManager.ROOFBUILDMODE.STRAIGHT_END4);
        }
    }

    /// <summary>
    /// Area modes always place STRAIGHT00 tiles; the chosen mode decides the layout. This method
    /// also runs from BuildActionWhenActive, which relies on currentAreaIndex still pointing at the
    /// last area button.
    /// </summary>
    public void BuildActionAreaMode(BuildRoofManager.ROOFBUILDMODE mode)
    {
        SetSelectedFalse();
        MainManager.BuildingManager.BuildRoofManager.CurrentRoofBuildMode = mode;
        BuildWallManager.SetCurrentItemBuildComponentRoof(BuildWallManager.CurrentRoofMat0, BuildWallManager.CurrentRoofColor0);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UIBuildMenuTabConstructionPanelScript.ButtonActionRoofs();
        MainManager.BuildingManager.BuildRoofManager.SetCurrentRoofTileType(BuildRoofManager.ROOFTILETYPE.STRAIGHT00);
        MainManager.ModeChangeManager.SetModeBuildMenuMode(PlayerBuildController.MODE.BUILD, BuildingManager.BUILD_TYPE_SECTION.ROOFS);
        MainManager.MainPlayer.PlayerBuildController.SetBuildMode(BuildWallManager.CurrentItemBuildComponentRoof, false, null);
        uiAreaModeSlots[currentAreaIndex].SetSelected(true);
        AudioKeys.Play("aui_ui_click00");
    }


    /// <summary>
    /// Clears highlight on both the tile buttons and the area-mode buttons, so at most the one
    /// button chosen next shows as selected.
    /// </summary>
    public void SetSelectedFalse()
    {
        foreach (UIMainSelectButtonPanelScript uiMainSelectButtonPanelScript in uiSelectButtonsRoof)
        {
            uiMainSelectButtonPanelScript.SetSelected(false);
        }
        foreach (UIMainSelectButtonPanelScript uiMainSelectButtonPanelScript in uiAreaModeSlots)
        {
            uiMainSelectButtonPanelScript.SetSelected(false);
        }
    }

    /// <summary>
    /// Switching material restores the color last remembered for that material via
    /// UIGetLastRoofMaterialColor0, then repaints the icons and repeats the active roof action.
    /// </summary>
    public void ActionMaterial0(int id)
    {
        BuildWallManager.CurrentRoofMat0 = id;
        BuildWallManager.CurrentRoofColor0 = BuildWallManager.UIGetLastRoofMaterialColor0(BuildWallManager.CurrentRoofMat0);
        ReInitMaterials();
        BuildActionWhenActive();
    }
    /// <summary>
    /// The new color is remembered for the current material, so ActionMaterial0 can restore it when
    /// the player comes back to this material.
    /// </summary>
    public void ActionColor0(int id)
    {
        BuildWallManager.CurrentRoofColor0 = id;
        BuildWallManager.UISetLastRoofMaterialColor0(BuildWallManager.CurrentRoofMat0, BuildWallManager.CurrentRoofColor0);
        ReInitMaterials();
        BuildActionWhenActive();
    }

    /// <summary>
    /// Cycles the roof height H0 to H1, H2, H3, H4 and back to H0; for example H4 becomes H0, and
    /// any other value is left as it is.
    /// </summary>
    public void ActionHeightType()
    {
        BuildRoofManager.ROOFHEIGHTTYPE rht = MainManager.BuildingManager.BuildRoofManager.CurrentRoofHeightType;
        if (rht == BuildRoofManager.ROOFHEIGHTTYPE.H0)
        {
            MainManager.BuildingManager.BuildRoofManager.SetCurrentRoofHeightType(BuildRoofManager.ROOFHEIGHTTYPE.H1);
        }
        else if (rht == BuildRoofManager.ROOFHEIGHTTYPE.H1)
        {
            MainManager.BuildingManager.BuildRoofManager.SetCurrentRoofHeightType(BuildRoofManager.ROOFHEIGHTTYPE.H2);
        }else if(rht == BuildRoofManager.ROOFHEIGHTTYPE.H2)
        {
            MainManager.BuildingManager.BuildRoofManager.SetCurrentRoofHeightType(BuildRoofManager.ROOFHEIGHTTYPE.H3);
        }else if (rht == BuildRoofManager.ROOFHEIGHTTYPE.H3)
        {
            MainManager.BuildingManager.BuildRoofManager.SetCurrentRoofHeightType(BuildRoofManager.ROOFHEIGHTTYPE.H4);
        }else if (rht == BuildRoofManager.ROOFHEIGHTTYPE.H4)
        {
            MainManager.BuildingManager.BuildRoofManager.SetCurrentRoofHeightType(BuildRoofManager.ROOFHEIGHTTYPE.H0);
        }
        // Runs after every call, changed or not, so the player's roof build info matches
        // BuildRoofManager's current height type.
        MainManager.MainPlayer.PlayerBuildController.BuildRoofInfoTotal.ReInitFromHeightType();
    }


    #endregion
}
