/*
 * Drives the player's building interactions: picking an item to place, switching between build,
 * move, destroy and replace, following the block range under the cursor each frame, and submitting
 * the result when the button is released. SetBuildMode works out a component category (BC_TYPE)
 * from the chosen item, prepares the matching info-total object, then calls SetMode. SetMode
 * clears and hides every info total and visualizer, then shows only the ones the new mode and
 * category need. While no drag is active, LateUpdatePlayerBuildController raycasts from the mouse
 * to set the PressPlaneController start and end blocks, then recomputes area, validity, preview
 * mesh and hint text. The Fire1 handlers form one press cycle: down fixes a drag plane, pressed
 * moves the end block along it, and up submits or executes and clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Per-player build controller. Its state is split between the Mode/BCType pair and the info-total
/// objects, and the PressPlaneController start/end blocks and drag flag that it shares with the
/// player.
/// </summary>
public class PlayerBuildController : MonoBehaviour
{
    /// <summary>
    /// Category of the component being placed. SetBuildMode resets it to NORMAL on every call, then
    /// may override it. Its value chooses which info total is shown, recalculated each frame and
    /// submitted on release.
    /// </summary>
    public BC_TYPE BCType;

	/// <summary>
	/// Empty; all real setup happens in Init once the player is known.
	/// </summary>
	public PlayerBuildController()
	{
	}

	/// <summary>
	/// Must run before SetMode or SetActive are used. SetMode calls SetVisible on the three
	/// visualizer fields assigned here and reads Player.PlayerInteractController. Each info total
	/// and the visualisation zone get their own Init before any Clear or SetVisible reaches them.
	/// </summary>
	public void Init(Player player)
	{
		Player = player;
        BuildFurnitureInfoTotal.Init();
        BuildFoundationInfoTotal.Init();
        BuildWallInfoTotal.Init();
        BuildPowerCableInfoTotal.Init();
        BuildBattlementInfoTotal.Init();
        BuildRoofInfoTotal.Init();
        BuildFenceInfoTotal.Init();
        DestroyBuildComponentsInfoTotal.Init();
        BuildMeshVisualisationZone.Init();
        // The three visualizers are the build-time instances held by the visualisation manager.
        // This controller only toggles them and repositions them with ReInit.
        VisualizerCircleLP = MainManager.VisualisationManager.VisualizerCircleLPBuild;
        VisualizerSprinkler = MainManager.VisualisationManager.VisualizerSprinklerBuild;
        VisualizerCircleAG = MainManager.VisualisationManager.VisualizerCircleAGBuild;
    }

    public VisualizerCircleLP VisualizerCircleLP;
    public VisualizerSprinkler VisualizerSprinkler;
    /// <summary>
    /// The animal-cage lure circle reuses the VisualizerCircleLP type. It is repositioned from
    /// MaxLureRange in the CIRCLE_SINGLE branch of the late update.
    /// </summary>
    public VisualizerCircleLP VisualizerCircleAG;

    /// <summary>
    /// If set, SetBuildMode destroys this controller's GameObject before preparing a new selection,
    /// so at most one is kept through this path.
    /// </summary>
    protected BuildModeController CurrentBuildModeController;
    /// <summary>
    /// Only recorded here. SetActive re-applies the stored value on both activation and
    /// deactivation.
    /// </summary>
    public BuildingManager.BUILD_TYPE_SECTION CurrentBuildTypeSection;

    /// <summary>
    /// Gates the late update, all Fire handlers and the destroy and power-cable switches. The two
    /// IsBuild queries also return false while it is off.
    /// </summary>
    public bool IsActive;
    /// <summary>
    /// SetMode is where this changes together with the full clear-and-hide of previews. Writing the
    /// field directly would skip that reset.
    /// </summary>
    public MODE Mode;
    public bool ShowRoofZone;
    /// <summary>
    /// One accumulator per category. Only the total matching BCType is recalculated and submitted,
    /// or the destroy total in DESTROY and REPLACE.
    /// </summary>
    public BuildFurnitureInfoTotal BuildFurnitureInfoTotal = new BuildFurnitureInfoTotal();
    /// <summary>
    /// The foundation total has the floor type. Several info-message calls in the late update pass
    /// its ItemBuildComponent along.
    /// </summary>
    public BuildFloorInfoTotal BuildFoundationInfoTotal = new BuildFloorInfoTotal();
    public BuildWallInfoTotal BuildWallInfoTotal = new BuildWallInfoTotal();
    public BuildPowerCableInfoTotal BuildPowerCableInfoTotal = new BuildPowerCableInfoTotal();
    public BuildBattlementInfoTotal BuildBattlementInfoTotal = new BuildBattlementInfoTotal();
    public BuildRoofInfoTotal BuildRoofInfoTotal = new BuildRoofInfoTotal();
    public BuildFenceInfoTotal BuildFenceInfoTotal = new BuildFenceInfoTotal();
    /// <summary>
    /// Shared by DESTROY and REPLACE. SetMode tells the two apart by calling SetType with DESTROY
    /// or REPLACE.
    /// </summary>
    public DestroyBuildComponentsInfoTotal DestroyBuildComponentsInfoTotal = new DestroyBuildComponentsInfoTotal();
    public BuildMeshVisualisationZone BuildMeshVisualisationZone = new BuildMeshVisualisationZone();
    /// <summary>
    /// Static, so it is shared by every controller instance. The power-cable hover sets it from the
    /// hit normal, and OnFire1Down reads it to orient the drag plane for power cables.
    /// </summary>
    public static BuildingManager.DIRECTION_TYPE CurrentDirectionType = BuildingManager.DIRECTION_TYPE.TOP;
    /// <summary>
    /// True only for a Fire1 press that began while in-game clicks were allowed. OnFire1Up submits
    /// only when it is set, so a press started over UI places nothing.
    /// </summary>
    public bool MouseDownInFire1;
    /// <summary>
    /// Reused buffer for hint lines. Each CreateInfoMsg method clears it, fills it, then hands a
    /// copy to the panel as an array.
    /// </summary>
    private List<string> infoMsgMsgsFound = new List<string>();

    public Player Player { get; private set; }

    /// <summary>
    /// Both branches end in Mode NULL with the section re-applied. Deactivating first calls
    /// SetBuildMode(null), which switches off the power-cable highlight and drops the selected
    /// furniture item.
    /// </summary>
    public void SetActive(bool isActive)
    {
        IsActive = isActive;

        if (IsActive)
        {
            SetMode(MODE.NULL);
            SetBuildTypeSection(CurrentBuildTypeSection);
        }
        else
        {
            // SetBuildMode(null) returns early without calling SetMode, so the SetMode(MODE.NULL)
            // that follows is what actually hides the previews.
            SetBuildMode(null, false);
            SetMode(MODE.NULL);
            SetBuildTypeSection(CurrentBuildTypeSection);
        }
    }

    /// <summary>
    /// Every call starts from a blank state: all totals cleared, all previews hidden, interaction
    /// blocking decided anew. It then re-enables only what the new mode needs, so no preview from
    /// an earlier mode or category is left on screen. SetMode(MODE.NULL) is therefore the general
    /// reset, and SetBuildMode calls this last, after priming the totals.
    /// </summary>
    public void SetMode(MODE mode)
    {
        Mode = mode;


        // Clear drops each total's collected blocks and infos. The SetVisible(false) calls further
        // down are a separate step that only hide their display.
        BuildFurnitureInfoTotal.Clear();
        BuildFoundationInfoTotal.Clear();
        BuildWallInfoTotal.Clear();
        BuildPowerCableInfoTotal.Clear();
        BuildBattlementInfoTotal.Clear();
        BuildRoofInfoTotal.Clear();
        BuildFenceInfoTotal.Clear();
        DestroyBuildComponentsInfoTotal.Clear();
        BuildMeshVisualisationZone.Clear();

        // Passing null removes any NPC-job preview that the late update drew from the furniture
        // total.
        BuildingManager.TryVisualizeBuildNpcJobs(null);
        MainManager.VisualisationManager.VisualizerPowerCable.gameObject.SetActive(false);
        // Static refresh of the visualizers belonging to lightning protectors and sprinklers that
        // already exist, run on every mode change.
        BuildComponentLightningProtector.UpdateAllVizualizers();
        BuildComponentSprinkler.UpdateAllVizualizers();

        BuildFurnitureInfoTotal.SetVisible(false);
        BuildFoundationInfoTotal.SetVisible(false);
        BuildWallInfoTotal.SetVisible(false);
        BuildPowerCableInfoTotal.SetVisible(false);
        BuildBattlementInfoTotal.SetVisible(false);
        BuildRoofInfoTotal.SetVisible(false);
        BuildFenceInfoTotal.SetVisible(false);
        DestroyBuildComponentsInfoTotal.SetVisible(false);
        BuildMeshVisualisationZone.SetVisible(false);
        VisualizerCircleLP.SetVisible(false);
        VisualizerSprinkler.SetVisible(false);
        VisualizerCircleAG.SetVisible(false);
        // BUILD and MOVE share one preview path. Player interaction is blocked so that clicks
        // reach the build handlers.
        if (Mode == MODE.BUILD || Mode == MODE.MOVE)
        {
            Player.PlayerInteractController.SetBlocked(true);

            // For NORMAL items the overlays depend on BuildFurnitureInfoTotal.Mode. SetBuildMode
            // assigns that mode before calling SetMode, which is why the two calls run in that
            // order.
            if (BCType == BC_TYPE.NORMAL)
            {
                BuildFurnitureInfoTotal.SetVisible(true);
                // Deep drilling and the resource scanner both draw their range with the shared
                // zone mesh.
                if (BuildFurnitureInfoTotal.Mode == BuildFurnitureInfoTotal.MODE.DEEPDRILLING)
                {
                    BuildMeshVisualisationZone.SetVisible(true);
                }
                if (BuildFurnitureInfoTotal.Mode == BuildFurnitureInfoTotal.MODE.RESOURCESCANNER)
                {
                    BuildMeshVisualisationZone.SetVisible(true);
                }
                // Both the ground and roof lightning-protector variants show the protection
                // circle.
                if (BuildFurnitureInfoTotal.Mode == BuildFurnitureInfoTotal.MODE.LIGHTING_PROTECTOR || BuildFurnitureInfoTotal.Mode == BuildFurnitureInfoTotal.MODE.LIGHTING_PROTECTOR_ROOF)
                {
                    VisualizerCircleLP.SetVisible(true);
                }
                if (BuildFurnitureInfoTotal.Mode == BuildFurnitureInfoTotal.MODE.SPRINKLER || BuildFurnitureInfoTotal.Mode == BuildFurnitureInfoTotal.MODE.SPRINKLER)
                {
                    VisualizerSprinkler.SetVisible(true);
                }
                // Shows the circle that the late update fills with an animal cage's lure range.
                if (BuildFurnitureInfoTotal.Mode == BuildFurnitureInfoTotal.MODE.CIRCLE_SINGLE)
                {
                    VisualizerCircleAG.SetVisible(true);
                }
            }
            else if (BCType == BC_TYPE.FOUNDATION)
            {
                BuildFoundationInfoTotal.SetVisible(true);
            }
            else if (BCType == BC_TYPE.WALL)
            {
                BuildWallInfoTotal.SetVisible(true);
            }
            else if (BCType == BC_TYPE.POWER)
            {
                BuildPowerCableInfoTotal.SetVisible(true);
            }
            else if (BCType == BC_TYPE.BATTLEMENT)
            {
                BuildBattlementInfoTotal.SetVisible(true);
            }
            else if (BCType == BC_TYPE.ROOF)
            {
                BuildRoofInfoTotal.SetVisible(true);
            }
            else if (BCType == BC_TYPE.FENCE)
            {
                BuildFenceInfoTotal.SetVisible(true);
            }
        }

        // Destroy mode uses the same total as replace with type DESTROY. SetCursor is called once
        // here and again on every late update.
        if (Mode == MODE.DESTROY)
        {
            Player.PlayerInteractController.SetBlocked(true);
            DestroyBuildComponentsInfoTotal.SetType(DestroyBuildComponentsInfoTotal.TYPE.DESTROY);
            DestroyBuildComponentsInfoTotal.SetVisible(true);
            DestroyBuildComponentsInfoTotal.SetCursor();
        }

        // Replace also fires the construction tab's replace action, so the tab's state follows the
        // mode switch.
        if (Mode == MODE.REPLACE)
        {
            Player.PlayerInteractController.SetBlocked(true);
            DestroyBuildComponentsInfoTotal.SetType(DestroyBuildComponentsInfoTotal.TYPE.REPLACE);
            DestroyBuildComponentsInfoTotal.SetVisible(true);
            DestroyBuildComponentsInfoTotal.SetCursor();
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UIBuildMenuTabConstructionPanelScript.ActionReplace();
        }
    }

    public void SetBuildTypeSection(BuildingManager.BUILD_TYPE_SECTION buildTypeSection)
    {
        CurrentBuildTypeSection = buildTypeSection;
    }

    /// <summary>
    /// Re-opens the construction info panel in replace form: localized replace title, the main
    /// player's build controller, the build panel position, and REPLACE for both material slots.
    /// </summary>
    public void SetReplaceMode()
    {
        MainManager.UIManager.UIContructionInfoPanelScript.ReInitReplace(LanguageManager.GetEntry("ui_main_action_build_replace_material_title"), MainManager.MainPlayer.PlayerBuildController, UIManager.POSITION_CONSTRUCTION_INFO_BUILD, BuildingManager.BUILD_MAT_TYPE.REPLACE, BuildingManager.BUILD_MAT_TYPE.REPLACE, null);
    }

    /// <summary>
    /// Entry point when the player picks an item (moving furniture passes isMoveFurniture and the
    /// component being moved). Steps in order: drop a pending press if clicks are blocked, turn off
    /// the cable highlight, destroy the previous build-mode controller, and reset BCType. Then the
    /// category is detected, the construction panel is re-initialised with material slots and key
    /// hints, the matching total is primed, and SetMode(BUILD or MOVE) is called. A null item stops
    /// after clearing the furniture item and never calls SetMode.
    /// </summary>
    public void SetBuildMode(ItemBuildComponent itemBuildComponent, bool isMoveFurniture = false, BuildComponent buildComponentMove = null)
    {
        // Clearing the flag here means the Fire1 release that follows will not submit, so a click
        // that reached the UI cannot place the new selection.
        if (!MainManager.UIManager.IsInGameClickAllowed)
        {
            MouseDownInFire1 = false;
        }
        // Off by default. It is switched back on below only for power cables and for power-related
        // furniture.
        MainManager.BuildingManager.BuildPowerManager.SetHighlightPowerCable(false);

        if (CurrentBuildModeController != null)
        {
            Destroy(CurrentBuildModeController.gameObject);
        }

        // Default category. Each check below is an independent if, so if more than one matched,
        // the later one's BCType and panel setup would take effect.
        BCType = BC_TYPE.NORMAL;
        if (itemBuildComponent == null)
        {
            BuildFurnitureInfoTotal.ItemBuildComponent = null;
            return;
        }

        TutorialManager.CheckTutorialSectionTriggeredByBuildComponent(itemBuildComponent);

        // The prefab's BuildComponent decides most categories. Its exact runtime type is compared,
        // so a subclass of, say, BuildComponentFoundation does not match and stays NORMAL.
        BuildComponent prefabScriptComponent = itemBuildComponent.PSIBuildGeneral.PrefabBuildComponent.GetComponent<BuildComponent>();
        MODE mode = isMoveFurniture ? MODE.MOVE : MODE.BUILD;
        // Move and build show the construction info panel at different screen positions.
        Vector3 contructionInfoPose = isMoveFurniture ? UIManager.POSITION_CONSTRUCTION_INFO_MOVE : UIManager.POSITION_CONSTRUCTION_INFO_BUILD;


        if (prefabScriptComponent.GetType() == typeof(BuildComponentFoundation))
        {
            BCType = BC_TYPE.FOUNDATION;
            MainManager.UIManager.UIContructionInfoPanelScript.ReInitBuild(this, itemBuildComponent, contructionInfoPose, BuildingManager.BUILD_MAT_TYPE.FLOORS, BuildingManager.BUILD_MAT_TYPE.NULL, isMoveFurniture);
        }

        // Walls are recognised by the item class using is, unlike the prefab type checks. The
        // second material slot is NORMAL when the item uses 2 materials and WALLS otherwise; for
        // example, UsedMaterials 1 gives WALLS for both slots.
        if (itemBuildComponent is ItemBuildComponentWall)
        {
            BCType = BC_TYPE.WALL;
            MainManager.UIManager.UIContructionInfoPanelScript.ReInitBuild(this, itemBuildComponent, contructionInfoPose, BuildingManager.BUILD_MAT_TYPE.WALLS, (itemBuildComponent.PSIBuildMaterial.UsedMaterials == 2 ? BuildingManager.BUILD_MAT_TYPE.NORMAL : BuildingManager.BUILD_MAT_TYPE.WALLS), isMoveFurniture, new String[] { TKeySpriteDecoder.Q_TO_ROTATE });
        }

        // Power cables show no material slots, only the hint for switching cable mode with Q.
        // Existing cables are highlighted while one is placed.
        if (prefabScriptComponent.GetType() == typeof(BuildComponentPowerCable))
        {
            MainManager.UIManager.UIContructionInfoPanelScript.ReInitBuild(this, itemBuildComponent, contructionInfoPose, BuildingManager.BUILD_MAT_TYPE.NULL, BuildingManager.BUILD_MAT_TYPE.NULL, isMoveFurniture, new String[] { TKeySpriteDecoder.Q_TO_SWITCH_POWERCABLEMODE });
            BCType = BC_TYPE.POWER;
            MainManager.BuildingManager.BuildPowerManager.SetHighlightPowerCable(true);
        }

        if (prefabScriptComponent.GetType() == typeof(BuildComponentRoof))
        {
            // The roof hint depends on the roof manager's build mode: CUSTOM shows
            // BUILD_ROOF_MSG1, any other mode passes an empty string.
            MainManager.UIManager.UIContructionInfoPanelScript.ReInitBuild(this, itemBuildComponent, contructionInfoPose, BuildingManager.BUILD_MAT_TYPE.ROOFS, BuildingManager.BUILD_MAT_TYPE.NULL, isMoveFurniture, new String[] { MainManager.BuildingManager.BuildRoofManager.CurrentRoofBuildMode == BuildRoofManager.ROOFBUILDMODE.CUSTOM ? TKeySpriteDecoder.BUILD_ROOF_MSG1 : "" });
            BCType = BC_TYPE.ROOF;
        }

        if (prefabScriptComponent.GetType() == typeof(BuildComponentFence))
        {
            MainManager.UIManager.UIContructionInfoPanelScript.ReInitBuild(this, itemBuildComponent, contructionInfoPose, BuildingManager.BUILD_MAT_TYPE.FENCES, BuildingManager.BUILD_MAT_TYPE.NULL, isMoveFurniture);
            BCType = BC_TYPE.FENCE;
        }

        if (prefabScriptComponent.GetType() == typeof(BuildComponentBattlement))
        {
            MainManager.UIManager.UIContructionInfoPanelScript.ReInitBuild(this, itemBuildComponent, contructionInfoPose, BuildingManager.BUILD_MAT_TYPE.BATTLEMENTS, BuildingManager.BUILD_MAT_TYPE.NULL, isMoveFurniture);
            BCType = BC_TYPE.BATTLEMENT;
        }

        // NORMAL covers every item not caught above, including stairs and chimneys, which get
        // their materials and panel adjusted further down.
        if (BCType == BC_TYPE.NORMAL)
        {
            // Power consumers, switches and connectors highlight existing cables, the same as
            // placing a cable.
            if (BCM.IsItemPowerUser(itemBuildComponent) || itemBuildComponent is ItemBuildComponentPowerSwitch || itemBuildComponent is ItemBuildComponentPowerMPConnector)
            {
                MainManager.BuildingManager.BuildPowerManager.SetHighlightPowerCable(true);
            }
            // Fills every field SetMode and the late update read: item, both prefab scripts,
            // build-mode mesh, move flag and target, and the furniture Mode. Rotation restarts at
            // DEG_0 on each selection.
            this.BuildFurnitureInfoTotal.ItemBuildComponent = itemBuildComponent;
            this.BuildFurnitureInfoTotal.PrefabScriptBuildComponentPre = itemBuildComponent.PSIBuildGeneral.PrefabBuildComponentPre.GetComponent<BuildComponentPre>();
            this.BuildFurnitureInfoTotal.PrefabScriptBuildComponent = itemBuildComponent.PSIBuildGeneral.PrefabBuildComponent.GetComponent<BuildComponent>();
            this.BuildFurnitureInfoTotal.RotationType = BuildComponentBase.ROATATION_TYPE.DEG_0;
            this.BuildFurnitureInfoTotal.MeshBuildMode = itemBuildComponent.PSIBuildGeneral.PrefabBuildMode.GetComponent<BuildModeController>().Mesh;
            this.BuildFurnitureInfoTotal.IsMoveFurniture = isMoveFurniture;
            this.BuildFurnitureInfoTotal.BuildComponentMove = buildComponentMove;
            this.BuildFurnitureInfoTotal.Mode = BuildingManager.GetModeOfBuildFurnitureInfoTotal(itemBuildComponent);

            // The valid and invalid preview meshes take the build-mode prefab's texture. Because
            // sharedMaterial is changed, every renderer using those material assets sees the new
            // texture.
            this.BuildFurnitureInfoTotal.MeshFilterBuildValid.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = itemBuildComponent.PSIBuildGeneral.PrefabBuildMode.GetComponent<BuildModeController>().MeshRenderer.sharedMaterial.mainTexture;
            this.BuildFurnitureInfoTotal.MeshFilterBuildInvalid.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = itemBuildComponent.PSIBuildGeneral.PrefabBuildMode.GetComponent<BuildModeController>().MeshRenderer.sharedMaterial.mainTexture;
            // Panel hints for furniture: fence doors get the FENCES material slot plus the rotate
            // hint, rotatable items get the rotate hint, and the rest get none. Stairs and
            // chimneys re-initialise the panel again below, replacing this setup.
            if (BuildFurnitureInfoTotal.PrefabScriptBuildComponent is BuildComponentFenceDoor)
            {
                MainManager.UIManager.UIContructionInfoPanelScript.ReInitBuild(this, itemBuildComponent, contructionInfoPose, BuildingManager.BUILD_MAT_TYPE.FENCES, BuildingManager.BUILD_MAT_TYPE.NULL, isMoveFurniture, new String[] { TKeySpriteDecoder.Q_TO_ROTATE });
            }
            else if (this.BuildFurnitureInfoTotal.PrefabScriptBuildComponentPre.TerrainBlockBuildInfo.IsRotateEnabled)
            {
                MainManager.UIManager.UIContructionInfoPanelScript.ReInitBuild(this, itemBuildComponent, contructionInfoPose, BuildingManager.BUILD_MAT_TYPE.NULL, BuildingManager.BUILD_MAT_TYPE.NULL, isMoveFurniture, new String[] { TKeySpriteDecoder.Q_TO_ROTATE });
            }
            else
            {
                MainManager.UIManager.UIContructionInfoPanelScript.ReInitBuild(this, itemBuildComponent, contructionInfoPose, BuildingManager.BUILD_MAT_TYPE.NULL, BuildingManager.BUILD_MAT_TYPE.NULL, isMoveFurniture);
            }

            // Stair material slot comes from the stair type: STRAIGHT_FREE gives STAIRS_FREE, the
            // three FULL variants give STAIRS_FULL, and any other stair type keeps NULL.
            if (prefabScriptComponent.GetType() == typeof(BuildComponentStair))
            {
                BuildingManager.BUILD_MAT_TYPE type = BuildingManager.BUILD_MAT_TYPE.NULL;
                ItemBuildComponentStair i = (ItemBuildComponentStair)itemBuildComponent;
                if (i.PropertyStructItemBuildComponentStair.StairType == BuildingManager.STAIR_TYPE.STRAIGHT_FREE)
                {
                    type = BuildingManager.BUILD_MAT_TYPE.STAIRS_FREE;
                }
                if (i.PropertyStructItemBuildComponentStair.StairType == BuildingManager.STAIR_TYPE.STRAIGHT_FULL || i.PropertyStructItemBuildComponentStair.StairType == BuildingManager.STAIR_TYPE.RIGHT_FULL || i.PropertyStructItemBuildComponentStair.StairType == BuildingManager.STAIR_TYPE.LEFT_FULL)
                {
                    type = BuildingManager.BUILD_MAT_TYPE.STAIRS_FULL;
                }
                // The stair's material sets the preview texture. Its colour is multiplied per
                // component by the valid or invalid tint, so both previews keep the stair's base
                // colour with a different tint.
                BuildWallManager.MaterialTSet mat = BuildWallManager.GetStairMaterial((ItemBuildComponentStair)itemBuildComponent);
                this.BuildFurnitureInfoTotal.MeshFilterBuildValid.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = mat.MatN.mainTexture;
                this.BuildFurnitureInfoTotal.MeshFilterBuildValid.GetComponent<MeshRenderer>().sharedMaterial.color = mat.MatN.color * MainManager.Constants.COLOR_BUILD_VALID;
                this.BuildFurnitureInfoTotal.MeshFilterBuildInvalid.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = mat.MatN.mainTexture;
                this.BuildFurnitureInfoTotal.MeshFilterBuildInvalid.GetComponent<MeshRenderer>().sharedMaterial.color = mat.MatN.color * MainManager.Constants.COLOR_BUILD_INVALID;
                MainManager.UIManager.UIContructionInfoPanelScript.ReInitBuild(this, itemBuildComponent, contructionInfoPose, type, BuildingManager.BUILD_MAT_TYPE.NULL, isMoveFurniture, new String[] { TKeySpriteDecoder.Q_TO_ROTATE });
            }

            // Chimneys follow the stair pattern, always using the CHIMNEYS material slot and the
            // chimney material for both previews.
            if (prefabScriptComponent.GetType() == typeof(BuildComponentChimney))
            {
                BuildingManager.BUILD_MAT_TYPE type = BuildingManager.BUILD_MAT_TYPE.CHIMNEYS;
                BuildWallManager.MaterialNormalSet mat = BuildWallManager.GetChimneyMaterial(itemBuildComponent);
                this.BuildFurnitureInfoTotal.MeshFilterBuildValid.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = mat.MatN.mainTexture;
                this.BuildFurnitureInfoTotal.MeshFilterBuildValid.GetComponent<MeshRenderer>().sharedMaterial.color = mat.MatN.color * MainManager.Constants.COLOR_BUILD_VALID;
                this.BuildFurnitureInfoTotal.MeshFilterBuildInvalid.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = mat.MatN.mainTexture;
                this.BuildFurnitureInfoTotal.MeshFilterBuildInvalid.GetComponent<MeshRenderer>().sharedMaterial.color = mat.MatN.color * MainManager.Constants.COLOR_BUILD_INVALID;
                MainManager.UIManager.UIContructionInfoPanelScript.ReInitBuild(this, itemBuildComponent, contructionInfoPose, type, BuildingManager.BUILD_MAT_TYPE.NULL, isMoveFurniture, new String[] { TKeySpriteDecoder.Q_TO_ROTATE });
            }
            // Called after the furniture total is primed, so SetMode sees the new furniture Mode
            // when choosing overlays.
            SetMode(mode);
        }
        else if (BCType == BC_TYPE.FOUNDATION)
        {
            // Each category total is re-initialised from the item before SetMode shows it.
            BuildFoundationInfoTotal.ReInit(itemBuildComponent);
            SetMode(mode);
        }
        else if (BCType == BC_TYPE.WALL)
        {
            BuildWallInfoTotal.ReInit(itemBuildComponent);
            SetMode(mode);
        }
        else if (BCType == BC_TYPE.POWER)
        {
            // Power cables get no ReInit call here; the cable total goes straight to SetMode.
            SetMode(mode);
        }
        else if (BCType == BC_TYPE.ROOF)
        {
            BuildRoofInfoTotal.ReInit(itemBuildComponent);
            SetMode(mode);
        }
        else if (BCType == BC_TYPE.FENCE)
        {
            BuildFenceInfoTotal.ReInit(itemBuildComponent);
            SetMode(mode);
        }
        else if (BCType == BC_TYPE.BATTLEMENT)
        {
            BuildBattlementInfoTotal.ReInit(itemBuildComponent);
            SetMode(mode);
        }
    }

    /// <summary>
    /// True only in BUILD (not MOVE) of NORMAL furniture whose mode is either lightning-protector
    /// variant, and only while the controller is active.
    /// </summary>
    public bool IsBuildLigthingProtector()
    {
        return IsActive && Mode == MODE.BUILD && BCType == BC_TYPE.NORMAL && (BuildFurnitureInfoTotal.Mode == BuildFurnitureInfoTotal.MODE.LIGHTING_PROTECTOR || BuildFurnitureInfoTotal.Mode == BuildFurnitureInfoTotal.MODE.LIGHTING_PROTECTOR_ROOF);
    }

    /// <summary>
    /// Same gate as the lightning-protector check, for the sprinkler furniture mode.
    /// </summary>
    public bool IsBuildSprinkler()
    {
        return IsActive && Mode == MODE.BUILD && BCType == BC_TYPE.NORMAL && BuildFurnitureInfoTotal.Mode == BuildFurnitureInfoTotal.MODE.SPRINKLER;
    }

    /// <summary>
    /// Q cycles the rotation for roofs, walls, furniture and battlements. The next value is the one
    /// after the current value in Enum.GetValues (sorted by underlying value). From the last value,
    /// j equals the length and wraps to the first. If the current value is not found, IndexOf gives
    /// -1 and j becomes 0, also the first. Each rotation plays the rotate sound.
    /// </summary>
    public void KeyActionQ()
    {
        if (Mode == MODE.BUILD || Mode == MODE.MOVE)
        {
            if (BCType == BC_TYPE.ROOF)
            {
                BuildComponentBase.ROATATION_TYPE[] valueArray = (BuildComponentBase.ROATATION_TYPE[])Enum.GetValues(this.BuildRoofInfoTotal.RotationType.GetType());
                int j = (Array.IndexOf(valueArray, this.BuildRoofInfoTotal.RotationType) + 1);
                this.BuildRoofInfoTotal.RotationType = (valueArray.Length == j ? valueArray[0] : valueArray[j]);

                AudioKeys.Play("aui_ingame_rotatebuildcomponent");
            }

            if (BCType == BC_TYPE.WALL)
            {
                BuildComponentBase.ROATATION_TYPE[] valueArray = (BuildComponentBase.ROATATION_TYPE[])Enum.GetValues(this.BuildWallInfoTotal.RotationType.GetType());
                int j = (Array.IndexOf(valueArray, this.BuildWallInfoTotal.RotationType) + 1);
                this.BuildWallInfoTotal.RotationType = (valueArray.Length == j ? valueArray[0] : valueArray[j]);

                AudioKeys.Play("aui_ingame_rotatebuildcomponent");
            }

            if (BCType == BC_TYPE.NORMAL)
            {
                // Furniture rotation is skipped with no selection or when the prefab's block info
                // disables rotation. The return also ends the method before the battlement check.
                if (this.BuildFurnitureInfoTotal.IsNull() || (!this.BuildFurnitureInfoTotal.PrefabScriptBuildComponentPre.TerrainBlockBuildInfo.IsRotateEnabled))
                {
                    return;
                }

                BuildComponentBase.ROATATION_TYPE[] valueArray = (BuildComponentBase.ROATATION_TYPE[])Enum.GetValues(this.BuildFurnitureInfoTotal.RotationType.GetType());
                int j = (Array.IndexOf(valueArray, this.BuildFurnitureInfoTotal.RotationType) + 1);
                this.BuildFurnitureInfoTotal.RotationType = (valueArray.Length == j ? valueArray[0] : valueArray[j]);

                AudioKeys.Play("aui_ingame_rotatebuildcomponent");
            }

            if (BCType == BC_TYPE.BATTLEMENT)
            {
                // Battlement rotation needs a primed total; otherwise the method returns without
                // sound.
                if (this.BuildBattlementInfoTotal.IsNull())
                {
                    return;
                }

                BuildComponentBase.ROATATION_TYPE[] valueArray = (BuildComponentBase.ROATATION_TYPE[])Enum.GetValues(this.BuildBattlementInfoTotal.RotationType.GetType());
                int j = (Array.IndexOf(valueArray, this.BuildBattlementInfoTotal.RotationType) + 1);
                this.BuildBattlementInfoTotal.RotationType = (valueArray.Length == j ? valueArray[0] : valueArray[j]);

                AudioKeys.Play("aui_ingame_rotatebuildcomponent");
            }
        }
    }

    /// <summary>
    /// Forwards the E key action to the roof tab's height-type action.
    /// </summary>
    public void UpdateE()
    {
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UIBuildMenuTabRoofPanelScript.ActionHeightType();
    }

    /// <summary>
    /// For roofs in BUILD or MOVE with no drag active, snaps start and end to the block under the
    /// cursor on the roof layer mask. It tries a chunk hit first, then a collider hit. A miss
    /// leaves the previous blocks in place.
    /// </summary>
    public void UpdatePlayerBuildController()
    {
        if (Mode == MODE.BUILD || Mode == MODE.MOVE)
        {
            if (BCType == BC_TYPE.ROOF)
            {
                if (!this.Player.PressPlaneController.IsPressingValidJobFire1)
                {
                    Ray ray0 = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit0;
                    if (Player.RayCastScene(ray0, out hit0, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_ROOF))
                    {
                        TerrainBlock terrainBlock0 = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(hit0);
                        if (terrainBlock0 == null)
                        {
                            terrainBlock0 = MainManager.TerrainManager.IsHitTerrainBlockInCollider(hit0);
                        }
                        if (terrainBlock0 != null)
                        {
                            this.Player.PressPlaneController.TerrainBlockStart = terrainBlock0;
                            this.Player.PressPlaneController.TerrainBlockEnd = terrainBlock0;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the axis direction closest to the given vector, by smallest angle. Ties go in the
    /// order TOP, BOTTOM, FRONT, BACK, RIGHT, LEFT because the checks run that way. For example,
    /// normal (0.2, 0.9, 0) is about 12.5 degrees from up and 77.5 from right, so the result is
    /// TOP.
    /// </summary>
    public BuildingManager.DIRECTION_TYPE GetRightDirectionType(Vector3 direction)
    {
        float angle0 = Vector3.Angle(Vector3.up, direction);
        float angle1 = Vector3.Angle(-Vector3.up, direction);
        float angle2 = Vector3.Angle(Vector3.forward, direction);
        float angle3 = Vector3.Angle(-Vector3.forward, direction);
        float angle4 = Vector3.Angle(Vector3.right, direction);
        float angle5 = Vector3.Angle(-Vector3.right, direction);

        float min = Mathf.Min(new float[] { angle0, angle1, angle2, angle3, angle4, angle5 });

        if (min == angle0)
        {
            return BuildingManager.DIRECTION_TYPE.TOP;
        }
        if (min == angle1)
        {
            return BuildingManager.DIRECTION_TYPE.BOTTOM;
        }
        if (min == angle2)
        {
            return BuildingManager.DIRECTION_TYPE.FRONT;
        }
        if (min == angle3)
        {
            return BuildingManager.DIRECTION_TYPE.BACK;
        }
        if (min == angle4)
        {
            return BuildingManager.DIRECTION_TYPE.RIGHT;
        }
        if (min == angle5)
        {
            return BuildingManager.DIRECTION_TYPE.LEFT;
        }
        return BuildingManager.DIRECTION_TYPE.TOP;
    }

    /// <summary>
    /// Per-frame preview refresh. It resets the frame-scoped state (destroy hit, invalid-reason
    /// list, area panel, grass cut). Then, per mode, it moves start and end to the hovered block
    /// while no drag is active, and recomputes area, validity, mesh and hint text. It runs for all
    /// modes after the IsActive check, so the resets happen even in MODE.NULL.
    /// </summary>
    public void LateUpdatePlayerBuildController()
    {
        if (!this.IsActive)
        {
            return;
        }

        // While a drag is active, the component hit when the drag began is kept.
        if (!this.Player.PressPlaneController.IsPressingValidJobFire1)
        {
            this.DestroyBuildComponentsInfoTotal.BuildComponentHit = null;
        }


        // BIC.BICS holds build-invalid reasons, and the CreateInfoMsg methods show its first
        // entry. Emptying it here means only reasons recorded during this frame's recalculation
        // appear.
        BIC.Clear();

        // Hidden every frame. The branches below show it again when the area's far block differs
        // from the start block.
        MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.gameObject.SetActive(false);
        TerrainGrassManager.SetGrassCutCoordsNull();

        if (Mode == MODE.DESTROY)
        {
            Ray ray0 = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit0 = new RaycastHit();
            // The hover raycast runs only when not dragging. During a drag OnFire1Pressed moves
            // the end block instead, and the start block must stay fixed.
            if (!this.Player.PressPlaneController.IsPressingValidJobFire1 && Player.RayCastScene(ray0, out hit0, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_BUILD_DESTROY))
            {
                TerrainBlock targetTerrainBlock0 = this.DestroyBuildComponentsInfoTotal.GetRightTerrainBlock(hit0);
                BuildComponentBase buildComponent = StatusController.IsHitBuildComponentBase(hit0);

                this.DestroyBuildComponentsInfoTotal.BuildComponentHit = buildComponent;
                if (targetTerrainBlock0 != null)
                {
                    this.Player.PressPlaneController.TerrainBlockStart = targetTerrainBlock0;
                    this.Player.PressPlaneController.TerrainBlockEnd = targetTerrainBlock0;
                }
            }

            // Recalculation runs even if the raycast missed, using whatever start and end blocks
            // are already set.
            this.DestroyBuildComponentsInfoTotal.RecalculateTerrainBlockArea(this.Player.PressPlaneController.TerrainBlockStart, this.Player.PressPlaneController.TerrainBlockEnd);
            this.DestroyBuildComponentsInfoTotal.RecalculateInfos();
            this.DestroyBuildComponentsInfoTotal.CreateMesh();
            this.DestroyBuildComponentsInfoTotal.SetCursor();
            if (this.Player.PressPlaneController.TerrainBlockStart != null)
            {
                TerrainBlock terrainBlock1 = null;
                // The far corner for the area panel is the start block offset by MapAreaMinus1.
                // Block destroy always offsets upward (TOP); power-cable destroy uses the total's
                // DirectionType. The panel appears only when that block exists and is not the
                // start block.
                if (this.DestroyBuildComponentsInfoTotal.Mode == DestroyBuildComponentsInfoTotal.MODE.BLOCK)
                {
                    terrainBlock1 = TF.GetTerrainBlockAtIndex(this.Player.PressPlaneController.TerrainBlockStart.TerrainBlockIndex + TF.MapAreaMinus1(this.DestroyBuildComponentsInfoTotal.Area, BuildingManager.DIRECTION_TYPE.TOP));
                }
                else
                {
                    terrainBlock1 = TF.GetTerrainBlockAtIndex(this.Player.PressPlaneController.TerrainBlockStart.TerrainBlockIndex + TF.MapAreaMinus1(this.DestroyBuildComponentsInfoTotal.Area, this.DestroyBuildComponentsInfoTotal.DirectionType));
                }
                if (terrainBlock1 != null && terrainBlock1 != this.Player.PressPlaneController.TerrainBlockStart)
                {
                    MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.gameObject.SetActive(true);
                    MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.ReInitFromTerrainBlock(terrainBlock1, this.DestroyBuildComponentsInfoTotal.Area);
                }
            }
            CreateInfoMsgDetroy();
        }

        // Replace follows the destroy flow without recording a hit component, and always measures
        // the area panel upward.
        if (Mode == MODE.REPLACE)
        {
            Ray ray0 = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit0 = new RaycastHit();
            if (!this.Player.PressPlaneController.IsPressingValidJobFire1 && Player.RayCastScene(ray0, out hit0, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_BUILD_DESTROY))
            {
                TerrainBlock targetTerrainBlock0 = this.DestroyBuildComponentsInfoTotal.GetRightTerrainBlock(hit0);

                if (targetTerrainBlock0 != null)
                {
                    this.Player.PressPlaneController.TerrainBlockStart = targetTerrainBlock0;
                    this.Player.PressPlaneController.TerrainBlockEnd = targetTerrainBlock0;
                }

            }

            this.DestroyBuildComponentsInfoTotal.RecalculateTerrainBlockArea(this.Player.PressPlaneController.TerrainBlockStart, this.Player.PressPlaneController.TerrainBlockEnd);
            this.DestroyBuildComponentsInfoTotal.RecalculateInfos();
            this.DestroyBuildComponentsInfoTotal.CreateMesh();
            this.DestroyBuildComponentsInfoTotal.SetCursor();
            if (this.Player.PressPlaneController.TerrainBlockStart != null)
            {
                TerrainBlock terrainBlock1 = null;
                terrainBlock1 = TF.GetTerrainBlockAtIndex(this.Player.PressPlaneController.TerrainBlockStart.TerrainBlockIndex + TF.MapAreaMinus1(this.DestroyBuildComponentsInfoTotal.Area, BuildingManager.DIRECTION_TYPE.TOP));
                if (terrainBlock1 != null && terrainBlock1 != this.Player.PressPlaneController.TerrainBlockStart)
                {
                    MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.gameObject.SetActive(true);
                    MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.ReInitFromTerrainBlock(terrainBlock1, this.DestroyBuildComponentsInfoTotal.Area);
                }
            }
            CreateInfoMsgReplace();
        }

        // BUILD/MOVE hover. A different snapping rule is used per category, because each component
        // attaches to different surfaces.
        if (Mode == MODE.BUILD || Mode == MODE.MOVE)
        {
            if (!this.Player.PressPlaneController.IsPressingValidJobFire1)
            {
                Ray ray0 = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit0 = new RaycastHit();
                if (BCType == BC_TYPE.POWER && !this.Player.PressPlaneController.IsPressingValidJobFire1)
                {
                    // Power cables use their own raycast. The hit normal sets the shared
                    // CurrentDirectionType, which OnFire1Down later uses to orient the drag plane.
                    if (Player.RayCastScenePowerCable(ray0, out hit0, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_ROOF))
                    {
                        TerrainBlock terrainBlock0 = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(hit0);
                        BuildComponentBase buildComponent = StatusController.IsHitBuildComponentBase(hit0);
                        if (terrainBlock0 == null)
                        {
                            terrainBlock0 = MainManager.TerrainManager.IsHitTerrainBlockInCollider(hit0);
                        }
                        if (terrainBlock0 != null)
                        {
                            CurrentDirectionType = GetRightDirectionType(hit0.normal);
                            this.BuildPowerCableInfoTotal.DirectionType = CurrentDirectionType;
                            this.Player.PressPlaneController.TerrainBlockStart = terrainBlock0;
                            this.Player.PressPlaneController.TerrainBlockEnd = terrainBlock0;
                            // In WALLUP mode a hit on a wall-like component first moves to that
                            // component's bottom block. Start and end then become the top block of
                            // the result, with direction SPECIAL0, which also suppresses the area
                            // panel.
                            if (this.BuildPowerCableInfoTotal.Type == BuildComponentPowerCable.TYPE.WALLUP)
                            {
                                CheckSnapPowerCable(buildComponent, ref terrainBlock0);
                                this.BuildPowerCableInfoTotal.DirectionType = BuildingManager.DIRECTION_TYPE.SPECIAL0;
                                this.Player.PressPlaneController.TerrainBlockStart = TF.TerrainBlockTopBlock(terrainBlock0);
                                this.Player.PressPlaneController.TerrainBlockEnd = TF.TerrainBlockTopBlock(terrainBlock0);
                            }
                        }
                    }
                }
                else if (BCType == BC_TYPE.BATTLEMENT && !this.Player.PressPlaneController.IsPressingValidJobFire1)
                {
                    if (Player.RayCastScene(ray0, out hit0, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_ROOF))
                    {
                        // Battlements find the block from the chunk, then from the hit component,
                        // then from the collider. They are then placed one step out along the hit
                        // normal.
                        TerrainBlock terrainBlock0 = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(hit0);
                        BuildComponentBase buildComponent = StatusController.IsHitBuildComponentBase(hit0);
                        if (terrainBlock0 == null)
                        {
                            if (buildComponent != null)
                            {
                                terrainBlock0 = buildComponent.TerrainBlock;
                            }
                        }
                        if (terrainBlock0 == null)
                        {
                            terrainBlock0 = MainManager.TerrainManager.IsHitTerrainBlockInCollider(hit0);
                        }
                        if (terrainBlock0 != null)
                        {
                            CheckForBuildComponentNull(terrainBlock0, hit0);
                        }
                    }
                }
                else
                {
                    if (Player.RayCastScene(ray0, out hit0, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_ROOF))
                    {
                        TerrainBlock terrainBlock0 = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(hit0);
                        BuildComponentBase buildComponent = StatusController.IsHitBuildComponentBase(hit0);
                        if (terrainBlock0 == null && buildComponent != null)
                        {
                            terrainBlock0 = buildComponent.TerrainBlock;
                        }
                        if (terrainBlock0 == null)
                        {
                            terrainBlock0 = MainManager.TerrainManager.IsHitTerrainBlockInCollider(hit0);
                        }
                        // For furniture the snap rule depends on both the prefab and what was hit.
                        // Roof lightning protectors go onto roofs, windows and wall-slot items
                        // into window frames at the hit block, and on-wall items onto the
                        // neighbour block facing the normal. Everything else steps out along the
                        // normal.
                        if (terrainBlock0 != null)
                        {
                            if (BCType == BC_TYPE.NORMAL)
                            {
                                if (BuildFurnitureInfoTotal.Mode == BuildFurnitureInfoTotal.MODE.LIGHTING_PROTECTOR_ROOF)
                                {
                                    CheckForBuildComponentLPRoof(terrainBlock0, hit0, buildComponent);
                                }
                                else if (this.BuildFurnitureInfoTotal.ItemBuildComponent.PSIBuildGeneral.PrefabBuildComponent.GetComponent<BuildComponentWindow>() != null && buildComponent != null &&
                                    (buildComponent is BuildComponentWindowFrame || buildComponent is BuildComponentPreWindowFrame)
                                    )
                                {
                                    CheckForBuildComponentWindow(terrainBlock0, hit0);
                                }
                                else if (this.BuildFurnitureInfoTotal.ItemBuildComponent.PSIBuildGeneral.PrefabBuildComponent.GetComponent<BuildComponentWallSlotComponent>() != null && buildComponent != null &&
                                    (buildComponent is BuildComponentWindowFrame || buildComponent is BuildComponentPreWindowFrame)
                                    )
                                {
                                    CheckForBuildComponentWallSlot(terrainBlock0, hit0);
                                }
                                else if (this.BuildFurnitureInfoTotal.ItemBuildComponent.PSIBuildGeneral.PrefabBuildComponent.GetComponent<BuildComponentOnWall>() != null && buildComponent != null &&
                                    (buildComponent is BuildComponentWall || buildComponent is BuildComponentPreWall)
                                    )
                                {
                                    CheckForBuildComponentOnWall(terrainBlock0, hit0);
                                }
                                else
                                {
                                    CheckForBuildComponentNull(terrainBlock0, hit0);
                                }
                            }
                            else if (BCType == BC_TYPE.FOUNDATION)
                            {
                                // Foundations and roofs share the foundation rule, which chooses
                                // between the hit block and the one in front of it.
                                CheckForBuildComponentFoundation(terrainBlock0, hit0);
                            }
                            else if (BCType == BC_TYPE.ROOF)
                            {
                                CheckForBuildComponentFoundation(terrainBlock0, hit0);
                            }
                            else if (BCType == BC_TYPE.WALL)
                            {
                                CheckForBuildComponentNull(terrainBlock0, hit0);
                            }
                            else if (BCType == BC_TYPE.FENCE)
                            {
                                CheckForBuildComponentNull(terrainBlock0, hit0);
                            }
                        }
                    }
                }
            }
        }

        // Second stage for BUILD/MOVE. It runs whether or not the hover raycast hit, and
        // recomputes the selected category from the current start and end blocks.
        if (Mode == MODE.BUILD || Mode == MODE.MOVE)
        {
            if (BCType == BC_TYPE.NORMAL)
            {
                if (this.Player.PressPlaneController.TerrainBlockStart != null)
                {
                    // Same far-corner test as destroy, always measured upward from the furniture's
                    // area.
                    TerrainBlock terrainBlock1 = TF.GetTerrainBlockAtIndex(this.Player.PressPlaneController.TerrainBlockStart.TerrainBlockIndex + TF.MapAreaMinus1(this.BuildFurnitureInfoTotal.Area, BuildingManager.DIRECTION_TYPE.TOP));
                    if (terrainBlock1 != null && terrainBlock1 != this.Player.PressPlaneController.TerrainBlockStart)
                    {
                        MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.gameObject.SetActive(true);
                        MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.ReInitFromTerrainBlock(terrainBlock1, this.BuildFurnitureInfoTotal.Area);
                    }
                }

                // Order: area, per-block infos, validity check, mesh, NPC-job preview. Validity
                // runs before CreateInfoMsgDefault at the end reads the invalid reasons it
                // recorded.
                this.BuildFurnitureInfoTotal.RecalculateTerrainBlockArea(this.Player.PressPlaneController.TerrainBlockStart, this.Player.PressPlaneController.TerrainBlockEnd);
                this.BuildFurnitureInfoTotal.RecalculateBuildModeInfosSingle();
                BuildingManager.CheckBuildFurnitureBlocksValid(this.BuildFurnitureInfoTotal, true);
                this.BuildFurnitureInfoTotal.CreateMesh();
                BuildingManager.TryVisualizeBuildNpcJobs(this.BuildFurnitureInfoTotal);
                // Items that remove grass mark a cut area anchored at the bottom block under the
                // start block. The item's grass area is rotated to match the current rotation.
                if (this.BuildFurnitureInfoTotal.ItemBuildComponent.PSIBuildBlockInfo.IsRemovingGrass)
                {
                    TerrainGrassManager.SetGrassCutCoords(TF.TerrainBlockBottomBlock(this.Player.PressPlaneController.TerrainBlockStart), BuildingManager.GetRotatetArea(this.BuildFurnitureInfoTotal.ItemBuildComponent.PSIBuildBlockInfo.GrassRemoveArea, this.BuildFurnitureInfoTotal.RotationType));
                }

                if (this.BuildFurnitureInfoTotal.Mode == BuildFurnitureInfoTotal.MODE.DEEPDRILLING)
                {
                    // Deep drilling brackets a radius-7 zone check with the Pre and After calls.
                    // After receives the bottom block's y index and is skipped when there is no
                    // bottom block.
                    BuildMeshVisualisationZone.FuncDeepDrillingPre();
                    TerrainBlock bottomBlock = TF.TerrainBlockBottomBlock(this.Player.PressPlaneController.TerrainBlockStart);
                    this.BuildMeshVisualisationZone.RecheckInRadius(bottomBlock, 7, this.BuildMeshVisualisationZone.FuncDeepDrilling);
                    if (bottomBlock != null)
                    {
                        BuildMeshVisualisationZone.FuncDeepDrillingAfter(bottomBlock.TerrainBlockIndex.y);
                    }
                }

                if (this.BuildFurnitureInfoTotal.Mode == BuildFurnitureInfoTotal.MODE.RESOURCESCANNER)
                {
                    // The scanner zone radius is MaxRadius minus one, so a MaxRadius of 5 rechecks
                    // radius 4. The mineral overlay is shown at the start block's bottom-middle
                    // height, and the icon panels are refreshed.
                    this.BuildMeshVisualisationZone.RecheckInRadius(TF.TerrainBlockBottomBlock(this.Player.PressPlaneController.TerrainBlockStart), ((ItemBuildComponentResourceScanner)this.BuildFurnitureInfoTotal.ItemBuildComponent).PSIBuildComponentResourceScanner.MaxRadius - 1, this.BuildMeshVisualisationZone.FuncDeepResourceScanner);
                    MainManager.TerrainManager.TerrainMineralResourceManager.SetVisible(true);
                    if (this.Player.PressPlaneController.TerrainBlockStart != null)
                    {
                        MainManager.TerrainManager.TerrainMineralResourceManager.SetHeight(TF.GetTerrainBlockGlobalBottomMiddlePosition(this.Player.PressPlaneController.TerrainBlockStart).y);
                    }
                    MainManager.UIManager.UIIconsOverviewPanel.UpdateUIMineralResourcePanels();
                }

                if (this.BuildFurnitureInfoTotal.Mode == BuildFurnitureInfoTotal.MODE.LIGHTING_PROTECTOR || this.BuildFurnitureInfoTotal.Mode == BuildFurnitureInfoTotal.MODE.LIGHTING_PROTECTOR_ROOF)
                {
                    if (this.Player.PressPlaneController.TerrainBlockStart != null)
                    {
                        PSIBuildComponentLightningProtector psiBuildComponentLightningProtector = ((ItemBuildComponentLightningProtector)this.BuildFurnitureInfoTotal.ItemBuildComponent).PSIBuildComponentLightingProtector;
                        // The protection point is the item's offset turned by the current rotation
                        // around the start block. The circle uses the item's range, circle height
                        // and protection height.
                        Vector3 protectionPoint = BuildingManager.GetPointOfRotationType(this.Player.PressPlaneController.TerrainBlockStart, this.BuildFurnitureInfoTotal.RotationType, psiBuildComponentLightningProtector.ProtectionPoint);
                        VisualizerCircleLP.ReInit(protectionPoint, psiBuildComponentLightningProtector.ProtectionRange, psiBuildComponentLightningProtector.VizualizationCircleHeight, psiBuildComponentLightningProtector.ProtectionHeight);
                    }
                }

                if (this.BuildFurnitureInfoTotal.Mode == BuildFurnitureInfoTotal.MODE.CIRCLE_SINGLE)
                {
                    // Only animal cages fill the circle in CIRCLE_SINGLE mode. It uses the cage's
                    // maximum lure range with fixed height arguments 1 and 0.
                    if (this.BuildFurnitureInfoTotal.ItemBuildComponent is ItemBuildComponentAnimalCage && this.Player.PressPlaneController.TerrainBlockStart != null)
                    {
                        PSIBuildComponentAnimalCage psiBuildComponentAnimalCage = ((ItemBuildComponentAnimalCage)this.BuildFurnitureInfoTotal.ItemBuildComponent).PSIBuildComponentAnimalCage;
                        // The animal cage circle is centered one unit below the top middle of the
                        // start block.
                        Vector3 protectionPoint = this.Player.PressPlaneController.TerrainBlockStart.GlobalTopMiddlePosition - new Vector3(0, 1, 0);
                        VisualizerCircleAG.ReInit(protectionPoint, psiBuildComponentAnimalCage.MaxLureRange, 1, 0);
                    }
                }

                if (this.BuildFurnitureInfoTotal.Mode == BuildFurnitureInfoTotal.MODE.SPRINKLER)
                {
                    if (this.Player.PressPlaneController.TerrainBlockStart != null)
                    {
                        PSIBuildComponentSprinkler psiBuildComponentSprinkler = ((ItemBuildComponentSprinkler)this.BuildFurnitureInfoTotal.ItemBuildComponent).PSIBuildComponentSprinkler;
                        // The sprinkle point is placed like the lightning-protector point, with
                        // the item's visual range and height.
                        Vector3 protectionPoint = BuildingManager.GetPointOfRotationType(this.Player.PressPlaneController.TerrainBlockStart, this.BuildFurnitureInfoTotal.RotationType, psiBuildComponentSprinkler.SprinklePoint);
                        VisualizerSprinkler.ReInit(protectionPoint, psiBuildComponentSprinkler.VisRange, psiBuildComponentSprinkler.VisHeight);
                    }
                }

                // Hint: the first invalid reason, otherwise the rotate hint when the prefab allows
                // rotation.
                CreateInfoMsgDefault(this.BuildFurnitureInfoTotal.ItemBuildComponent, this.BuildFurnitureInfoTotal.PrefabScriptBuildComponentPre.TerrainBlockBuildInfo.IsRotateEnabled);
            }
            else if (BCType == BC_TYPE.FOUNDATION)
            {
                // Foundation: area panel, recalculation, validity via the construction manager,
                // and mesh. Grass is cut over the whole foundation area from the start block
                // itself, not from a bottom block.
                if (this.Player.PressPlaneController.TerrainBlockStart != null)
                {
                    TerrainBlock terrainBlock1 = TF.GetTerrainBlockAtIndex(this.Player.PressPlaneController.TerrainBlockStart.TerrainBlockIndex + TF.MapAreaMinus1(BuildFoundationInfoTotal.Area, BuildingManager.DIRECTION_TYPE.TOP));
                    if (terrainBlock1 != null && terrainBlock1 != this.Player.PressPlaneController.TerrainBlockStart)
                    {
                        MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.gameObject.SetActive(true);
                        MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.ReInitFromTerrainBlock(terrainBlock1, BuildFoundationInfoTotal.Area);
                    }
                }

                BuildFoundationInfoTotal.RecalculateTerrainBlockArea(this.Player.PressPlaneController.TerrainBlockStart, this.Player.PressPlaneController.TerrainBlockEnd);
                BuildFoundationInfoTotal.RecalculateFoundationInfosSingle();
                MainManager.BuildingManager.BuildConstructionManager.CheckBuildFloorInfoTotalValids(BuildFoundationInfoTotal);
                BuildFoundationInfoTotal.CreateMesh();
                TerrainGrassManager.SetGrassCutCoords(this.Player.PressPlaneController.TerrainBlockStart, BuildFoundationInfoTotal.Area);
                CreateInfoMsgFloor(BuildFoundationInfoTotal.ItemBuildComponent);
            }
            else if (BCType == BC_TYPE.POWER)
            {
                // For power cables the meshes of neighbouring cables are recalculated from both
                // the real and the fake per-block infos before the preview mesh is built.
                this.BuildPowerCableInfoTotal.RecalculateTerrainBlockArea(this.Player.PressPlaneController.TerrainBlockStart, this.Player.PressPlaneController.TerrainBlockEnd);
                this.BuildPowerCableInfoTotal.RecalculatePowerCableModeIndosSingle();
                MainManager.BuildingManager.BuildPowerManager.CheckBuildPowerCableInfoTotalValids(this.BuildPowerCableInfoTotal);
                BMF.RecalculateNeighbourPowerCableMeshes(this.BuildPowerCableInfoTotal.BuildPowerCableInfosSingle, this.BuildPowerCableInfoTotal.BuildPowerCableInfosSingleFake);
                this.BuildPowerCableInfoTotal.CreateMesh();

                if (this.Player.PressPlaneController.TerrainBlockStart != null)
                {
                    TerrainBlock terrainBlock1 = TF.GetTerrainBlockAtIndex(this.Player.PressPlaneController.TerrainBlockStart.TerrainBlockIndex + TF.MapAreaMinus1(this.BuildPowerCableInfoTotal.Area, this.BuildPowerCableInfoTotal.DirectionType));
                    // In wall-up mode (SPECIAL0) the area panel is never shown, even for a
                    // multi-block area.
                    if (terrainBlock1 != null && terrainBlock1 != this.Player.PressPlaneController.TerrainBlockStart && this.BuildPowerCableInfoTotal.DirectionType != BuildingManager.DIRECTION_TYPE.SPECIAL0)
                    {
                        MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.gameObject.SetActive(true);
                        MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.ReInitFromTerrainBlock(terrainBlock1, this.BuildPowerCableInfoTotal.Area);
                    }
                }

                // isSwitch true adds the cable-mode switch hint when nothing is invalid.
                CreateInfoMsgPower(BuildFoundationInfoTotal.ItemBuildComponent, true);
            }
            else if (BCType == BC_TYPE.BATTLEMENT)
            {
                // Battlement: area, per-block infos, validity via the battlements manager,
                // battlement mesh recalculation, then preview mesh.
                this.BuildBattlementInfoTotal.RecalculateTerrainBlockArea(this.Player.PressPlaneController.TerrainBlockStart, this.Player.PressPlaneController.TerrainBlockEnd);
                this.BuildBattlementInfoTotal.RecalculateBattlementInfosSingle();
                MainManager.BuildingManager.BuildBattlementsManager.CheckBuildBattlementInfoTotalValids(this.BuildBattlementInfoTotal);
                BMF.RecalculateBuildBattlementMeshes(this.BuildBattlementInfoTotal);
                this.BuildBattlementInfoTotal.CreateMesh();

                if (this.Player.PressPlaneController.TerrainBlockStart != null)
                {
                    TerrainBlock terrainBlock1 = TF.GetTerrainBlockAtIndex(this.Player.PressPlaneController.TerrainBlockStart.TerrainBlockIndex + TF.MapAreaMinus1(this.BuildRoofInfoTotal.Area, BuildingManager.DIRECTION_TYPE.TOP));
                    if (terrainBlock1 != null && terrainBlock1 != this.Player.PressPlaneController.TerrainBlockStart)
                    {
                        MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.gameObject.SetActive(true);
                        MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.ReInitFromTerrainBlock(terrainBlock1, this.BuildFenceInfoTotal.Area);
                    }
                }

                CreateInfoMsgBattlement(BuildFoundationInfoTotal.ItemBuildComponent);
            }
            else if (BCType == BC_TYPE.WALL)
            {
                // Wall: area panel first, then area, per-block infos, validity via the
                // construction manager and mesh.
                if (this.Player.PressPlaneController.TerrainBlockStart != null)
                {
                    TerrainBlock terrainBlock1 = TF.GetTerrainBlockAtIndex(this.Player.PressPlaneController.TerrainBlockStart.TerrainBlockIndex + TF.MapAreaMinus1(this.BuildWallInfoTotal.Area, BuildingManager.DIRECTION_TYPE.TOP));
                    if (terrainBlock1 != null && terrainBlock1 != this.Player.PressPlaneController.TerrainBlockStart)
                    {
                        MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.gameObject.SetActive(true);
                        MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.ReInitFromTerrainBlock(terrainBlock1, this.BuildWallInfoTotal.Area);
                    }
                }
                this.BuildWallInfoTotal.RecalculateTerrainBlockArea(this.Player.PressPlaneController.TerrainBlockStart, this.Player.PressPlaneController.TerrainBlockEnd);
                this.BuildWallInfoTotal.RecalculateFoundationInfosSingle();
                MainManager.BuildingManager.BuildConstructionManager.CheckBuildWallInfoTotalValids(this.BuildWallInfoTotal);
                this.BuildWallInfoTotal.CreateMesh();
                CreateInfoMsgWall(BuildFoundationInfoTotal.ItemBuildComponent);
            }
            else if (BCType == BC_TYPE.ROOF)
            {
                // Roof: same order as walls, with the roof validity check.
                if (this.Player.PressPlaneController.TerrainBlockStart != null)
                {
                    TerrainBlock terrainBlock1 = TF.GetTerrainBlockAtIndex(this.Player.PressPlaneController.TerrainBlockStart.TerrainBlockIndex + TF.MapAreaMinus1(this.BuildRoofInfoTotal.Area, BuildingManager.DIRECTION_TYPE.TOP));
                    if (terrainBlock1 != null && terrainBlock1 != this.Player.PressPlaneController.TerrainBlockStart)
                    {
                        MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.gameObject.SetActive(true);
                        MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.ReInitFromTerrainBlock(terrainBlock1, this.BuildRoofInfoTotal.Area);
                    }
                }
                this.BuildRoofInfoTotal.RecalculateTerrainBlockArea(this.Player.PressPlaneController.TerrainBlockStart, this.Player.PressPlaneController.TerrainBlockEnd);
                this.BuildRoofInfoTotal.RecalculateBuildModeIndosSingle();
                MainManager.BuildingManager.BuildConstructionManager.CheckBuildRoofInfoTotalValids(this.BuildRoofInfoTotal);
                this.BuildRoofInfoTotal.CreateMesh();
                CreateInfoMsgRoof(BuildFoundationInfoTotal.ItemBuildComponent);
            }
            else if (BCType == BC_TYPE.FENCE)
            {
                // Fence: validity is checked before the fence infos are recalculated for meshing.
                // The hint passes isRotate false, so a valid fence shows no hint line.
                if (this.Player.PressPlaneController.TerrainBlockStart != null)
                {
                    TerrainBlock terrainBlock1 = TF.GetTerrainBlockAtIndex(this.Player.PressPlaneController.TerrainBlockStart.TerrainBlockIndex + TF.MapAreaMinus1(this.BuildFenceInfoTotal.Area, BuildingManager.DIRECTION_TYPE.TOP));
                    if (terrainBlock1 != null && terrainBlock1 != this.Player.PressPlaneController.TerrainBlockStart)
                    {
                        MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.gameObject.SetActive(true);
                        MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.ReInitFromTerrainBlock(terrainBlock1, this.BuildFenceInfoTotal.Area);
                    }
                }
                this.BuildFenceInfoTotal.RecalculateTerrainBlockArea(this.Player.PressPlaneController.TerrainBlockStart, this.Player.PressPlaneController.TerrainBlockEnd);
                this.BuildFenceInfoTotal.RecalculateFenceInfosSingle();
                BuildingManager.CheckBuildFenceInfoTotalValid(this.BuildFenceInfoTotal);
                BMF.RecalculateBuildFenceInfosSingle(this.BuildFenceInfoTotal);
                this.BuildFenceInfoTotal.CreateMesh();
                CreateInfoMsgDefault(BuildFoundationInfoTotal.ItemBuildComponent, false);
            }
        }
    }

    /// <summary>
    /// Always sends exactly one line: the first invalid reason, or an empty string when there is
    /// none.
    /// </summary>
    public void CreateInfoMsgFloor(ItemBuildComponent itemBuildComponent)
    {
        infoMsgMsgsFound.Clear();

        if (BIC.BICS.Count != 0)
        {
            infoMsgMsgsFound.Add(CreateBuildInvalidMsg(BIC.BICS[0]));
        }
        else
        {
            infoMsgMsgsFound.Add("");
        }
        MainManager.UIManager.UIContructionInfoPanelScript.ReInitBuild2(infoMsgMsgsFound.ToArray());
    }

    /// <summary>
    /// One line: the first invalid reason, otherwise the custom-roof hint in CUSTOM roof mode,
    /// otherwise an empty string.
    /// </summary>
    public void CreateInfoMsgRoof(ItemBuildComponent itemBuildComponent)
    {
        infoMsgMsgsFound.Clear();

        if (BIC.BICS.Count != 0)
        {
            infoMsgMsgsFound.Add(CreateBuildInvalidMsg(BIC.BICS[0]));
        }
        else
        {
            if (MainManager.BuildingManager.BuildRoofManager.CurrentRoofBuildMode == BuildRoofManager.ROOFBUILDMODE.CUSTOM)
            {
                infoMsgMsgsFound.Add(TKeySpriteDecoder.BUILD_ROOF_MSG1);
            }
            else
            {
                infoMsgMsgsFound.Add("");
            }
        }
        MainManager.UIManager.UIContructionInfoPanelScript.ReInitBuild2(infoMsgMsgsFound.ToArray());
    }

    /// <summary>
    /// One line: the first invalid reason or the rotate hint.
    /// </summary>
    public void CreateInfoMsgWall(ItemBuildComponent itemBuildComponent)
    {
        infoMsgMsgsFound.Clear();

        if (BIC.BICS.Count != 0)
        {
            infoMsgMsgsFound.Add(CreateBuildInvalidMsg(BIC.BICS[0]));
        }
        else
        {
            infoMsgMsgsFound.Add(TKeySpriteDecoder.Q_TO_ROTATE);
        }
        MainManager.UIManager.UIContructionInfoPanelScript.ReInitBuild2(infoMsgMsgsFound.ToArray());
    }

    /// <summary>
    /// Sends an empty array when there is no invalid reason and isSwitch is false.
    /// </summary>
    public void CreateInfoMsgPower(ItemBuildComponent itemBuildComponent, bool isSwitch)
    {
        infoMsgMsgsFound.Clear();

        if (BIC.BICS.Count != 0)
        {
            infoMsgMsgsFound.Add(CreateBuildInvalidMsg(BIC.BICS[0]));
        }
        else
        {
            if (isSwitch)
            {
                infoMsgMsgsFound.Add(TKeySpriteDecoder.Q_TO_SWITCH_POWERCABLEMODE);
            }
        }
        MainManager.UIManager.UIContructionInfoPanelScript.ReInitBuild2(infoMsgMsgsFound.ToArray());
    }

    /// <summary>
    /// One line: the first invalid reason or the rotate hint.
    /// </summary>
    public void CreateInfoMsgBattlement(ItemBuildComponent itemBuildComponent)
    {
        infoMsgMsgsFound.Clear();

        if (BIC.BICS.Count != 0)
        {
            infoMsgMsgsFound.Add(CreateBuildInvalidMsg(BIC.BICS[0]));
        }
        else
        {
            infoMsgMsgsFound.Add(TKeySpriteDecoder.Q_TO_ROTATE);
        }
        MainManager.UIManager.UIContructionInfoPanelScript.ReInitBuild2(infoMsgMsgsFound.ToArray());
    }

    /// <summary>
    /// Zero or one line: the first invalid reason, or the rotate hint only when isRotate is true.
    /// </summary>
    public void CreateInfoMsgDefault(ItemBuildComponent itemBuildComponent, bool isRotate)
    {
        infoMsgMsgsFound.Clear();

        if (BIC.BICS.Count != 0)
        {
            infoMsgMsgsFound.Add(CreateBuildInvalidMsg(BIC.BICS[0]));
        }
        else
        {
            if (isRotate)
            {
                infoMsgMsgsFound.Add(TKeySpriteDecoder.Q_TO_ROTATE);
            }
        }
        MainManager.UIManager.UIContructionInfoPanelScript.ReInitBuild2(infoMsgMsgsFound.ToArray());
    }

    /// <summary>
    /// When nothing is invalid, two lines are sent: the delete hint and the hint for switching
    /// destroy mode.
    /// </summary>
    public void CreateInfoMsgDetroy()
    {
        infoMsgMsgsFound.Clear();

        if (BIC.BICS.Count != 0)
        {
            infoMsgMsgsFound.Add(CreateBuildInvalidMsg(BIC.BICS[0]));
        }
        else
        {
            infoMsgMsgsFound.Add(TKeySpriteDecoder.X_TO_DELETE);
            infoMsgMsgsFound.Add(TKeySpriteDecoder.Q_TO_SWITCH_DESTROYMODE);
        }
        MainManager.UIManager.UIContructionInfoPanelScript.ReInitBuild2(infoMsgMsgsFound.ToArray());
    }

    /// <summary>
    /// Like destroy, but without the mode-switch hint, since replace has no sub-mode toggle here.
    /// </summary>
    public void CreateInfoMsgReplace()
    {
        infoMsgMsgsFound.Clear();

        if (BIC.BICS.Count != 0)
        {
            infoMsgMsgsFound.Add(CreateBuildInvalidMsg(BIC.BICS[0]));
        }
        else
        {
            infoMsgMsgsFound.Add(TKeySpriteDecoder.X_TO_DELETE);
        }
        MainManager.UIManager.UIContructionInfoPanelScript.ReInitBuild2(infoMsgMsgsFound.ToArray());
    }

    /// <summary>
    /// Builds bold, coloured rich text for one reason. The colour becomes an RRGGBBAA hex string,
    /// and the localization key is the prefix plus the enum name in lower case, so a reason named
    /// AB_CD looks up ui_ingame_build_invalid_ab_cd.
    /// </summary>
    public static string CreateBuildInvalidMsg(BIC.BUILD_INVALID_REASON reason)
    {
        Color color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
        string colorTagAsString = ColorUtility.ToHtmlStringRGBA(color);

        return "<b><color=#" + colorTagAsString + ">" + LanguageManager.GetEntry("ui_ingame_build_invalid_" + reason.ToString().ToLower()) + "</color></b>";
    }

    /// <summary>
    /// Starts a drag. It records the press, then positions PlaneTerrainArea, the plane
    /// OnFire1Pressed projects the cursor onto, for the current mode and category. Last it sets
    /// IsPressingValidJobFire1, which freezes the start block. With no start block it returns
    /// before that flag is set, so no drag begins, though MouseDownInFire1 may already be true.
    /// </summary>
    public void OnFire1Down()
    {
        if (!this.IsActive)
        {
            return;
        }

        if (MainManager.UIManager.IsInGameClickAllowed)
        {
            MouseDownInFire1 = true;
        }
        if (this.Player.PressPlaneController.TerrainBlockStart == null)
        {
            return;
        }

        // Final Place of the Furniture visualization Plane
        if (Mode == MODE.BUILD || Mode == MODE.MOVE)
        {
            // Furniture, walls, fences and battlements drag on a horizontal plane one unit below
            // the start block's top middle. With a top middle at y 5, the plane sits at y 4.
            // Foundations use the top middle itself.
            if (BCType == BC_TYPE.NORMAL)
            {
                this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.up, this.Player.PressPlaneController.TerrainBlockStart.GlobalTopMiddlePosition - Vector3.up * 1);
            }
            else if (BCType == BC_TYPE.FOUNDATION)
            {
                this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.up, this.Player.PressPlaneController.TerrainBlockStart.GlobalTopMiddlePosition - Vector3.up * 0);
            }
            else if (BCType == BC_TYPE.WALL)
            {
                this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.up, this.Player.PressPlaneController.TerrainBlockStart.GlobalTopMiddlePosition - Vector3.up * 1);
            }
            else if (BCType == BC_TYPE.POWER)
            {
                // Power cables drag on the face given by CurrentDirectionType, with the matching
                // face-middle position. SPECIAL0 (wall-up) uses the top face. End is reset to
                // start so the drag begins as a single block.
                if (CurrentDirectionType == BuildingManager.DIRECTION_TYPE.TOP)
                {
                    this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.up, TF.GetTerrainBlockGlobalTopMiddlePosition(this.Player.PressPlaneController.TerrainBlockStart));
                }
                if (CurrentDirectionType == BuildingManager.DIRECTION_TYPE.BOTTOM)
                {
                    this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(-Vector3.up, TF.GetTerrainBlockGlobalBottomMiddlePosition(this.Player.PressPlaneController.TerrainBlockStart));
                }
                if (CurrentDirectionType == BuildingManager.DIRECTION_TYPE.FRONT)
                {
                    this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.forward, TF.GetTerrainBlockGlobalFrontMiddlePosition(this.Player.PressPlaneController.TerrainBlockStart));
                }
                if (CurrentDirectionType == BuildingManager.DIRECTION_TYPE.BACK)
                {
                    this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(-Vector3.forward, TF.GetTerrainBlockGlobalBackMiddlePosition(this.Player.PressPlaneController.TerrainBlockStart));
                }
                if (CurrentDirectionType == BuildingManager.DIRECTION_TYPE.RIGHT)
                {
                    this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.right, TF.GetTerrainBlockGlobalRightMiddlePosition(this.Player.PressPlaneController.TerrainBlockStart));
                }
                if (CurrentDirectionType == BuildingManager.DIRECTION_TYPE.LEFT)
                {
                    this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(-Vector3.left, TF.GetTerrainBlockGlobalLeftMiddlePosition(this.Player.PressPlaneController.TerrainBlockStart));
                }
                if (CurrentDirectionType == BuildingManager.DIRECTION_TYPE.SPECIAL0)
                {
                    this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.up, TF.GetTerrainBlockGlobalTopMiddlePosition(this.Player.PressPlaneController.TerrainBlockStart));
                }
                this.Player.PressPlaneController.TerrainBlockEnd = this.Player.PressPlaneController.TerrainBlockStart;
            }
            else if (BCType == BC_TYPE.ROOF)
            {
                // Roofs drag on a plane half a unit above the start block's bottom middle. They
                // set the drag flag here as well as at the end of the method.
                this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.up, TF.GetTerrainBlockGlobalBottomMiddlePosition(this.Player.PressPlaneController.TerrainBlockStart) + Vector3.up * 0.5f);
                this.Player.PressPlaneController.TerrainBlockEnd = this.Player.PressPlaneController.TerrainBlockStart;

                this.Player.PressPlaneController.IsPressingValidJobFire1 = true;
            }
            else if (BCType == BC_TYPE.FENCE)
            {
                this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.up, this.Player.PressPlaneController.TerrainBlockStart.GlobalTopMiddlePosition - Vector3.up * 1);
            }
            else if (BCType == BC_TYPE.BATTLEMENT)
            {
                this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.up, this.Player.PressPlaneController.TerrainBlockStart.GlobalTopMiddlePosition - Vector3.up * 1);
            }
        }

        if (Mode == MODE.DESTROY)
        {
            // Block destroy drags on a horizontal plane through the interact-layer hit point,
            // falling back to the start block's top middle. Power-cable destroy uses the face
            // chosen by the total's DirectionType.
            if (this.DestroyBuildComponentsInfoTotal.Mode == DestroyBuildComponentsInfoTotal.MODE.BLOCK)
            {
                Ray ray0 = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit0 = new RaycastHit();
                if (Player.RayCastScene(ray0, out hit0, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_INTERACT))
                {
                    this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.up, hit0.point);
                }
                else
                {

                    this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.up, this.Player.PressPlaneController.TerrainBlockStart.GlobalTopMiddlePosition - Vector3.up * 0);
                }
            }
            else
            {
                if (this.DestroyBuildComponentsInfoTotal.DirectionType == BuildingManager.DIRECTION_TYPE.TOP)
                {
                    this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.up, TF.GetTerrainBlockGlobalTopMiddlePosition(this.Player.PressPlaneController.TerrainBlockStart));
                }
                if (this.DestroyBuildComponentsInfoTotal.DirectionType == BuildingManager.DIRECTION_TYPE.BOTTOM)
                {
                    this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(-Vector3.up, TF.GetTerrainBlockGlobalBottomMiddlePosition(this.Player.PressPlaneController.TerrainBlockStart));
                }
                if (this.DestroyBuildComponentsInfoTotal.DirectionType == BuildingManager.DIRECTION_TYPE.FRONT)
                {
                    this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.forward, TF.GetTerrainBlockGlobalFrontMiddlePosition(this.Player.PressPlaneController.TerrainBlockStart));
                }
                if (this.DestroyBuildComponentsInfoTotal.DirectionType == BuildingManager.DIRECTION_TYPE.BACK)
                {
                    this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(-Vector3.forward, TF.GetTerrainBlockGlobalBackMiddlePosition(this.Player.PressPlaneController.TerrainBlockStart));
                }
                if (this.DestroyBuildComponentsInfoTotal.DirectionType == BuildingManager.DIRECTION_TYPE.RIGHT)
                {
                    this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.right, TF.GetTerrainBlockGlobalRightMiddlePosition(this.Player.PressPlaneController.TerrainBlockStart));
                }
                if (this.DestroyBuildComponentsInfoTotal.DirectionType == BuildingManager.DIRECTION_TYPE.LEFT)
                {
                    this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(-Vector3.left, TF.GetTerrainBlockGlobalLeftMiddlePosition(this.Player.PressPlaneController.TerrainBlockStart));
                }
            }
        }

        if (Mode == MODE.REPLACE)
        {
            // Replace uses the same plane choice as block destroy.
            Ray ray0 = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit0 = new RaycastHit();
            if (Player.RayCastScene(ray0, out hit0, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_INTERACT))
            {
                this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.up, hit0.point);
            }
            else
            {

                this.Player.PressPlaneController.PlaneTerrainArea.SetNormalAndPosition(Vector3.up, this.Player.PressPlaneController.TerrainBlockStart.GlobalTopMiddlePosition - Vector3.up * 0);
            }
        }

        // From now on the late update's hover raycasts stop moving the start block until OnFire1Up
        // clears this.
        this.Player.PressPlaneController.IsPressingValidJobFire1 = true;
    }

    /// <summary>
    /// Called while Fire1 is held. It intersects the cursor ray with the drag plane and sets the
    /// end block at the intersection. When Plane.Raycast fails (ray parallel to the plane or
    /// pointing away), the previous end block is kept. The three mode branches share the same body.
    /// </summary>
    public void OnFire1Pressed()
    {
        if (!this.IsActive)
        {
            return;
        }

        if (Mode == MODE.BUILD || Mode == MODE.MOVE)
        {
            float result = 0f;
            Ray ray0 = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);
            if (this.Player.PressPlaneController.PlaneTerrainArea.Raycast(ray0, out result))
            {
                this.Player.PressPlaneController.TerrainBlockEnd = TF.GetTerrainBlockByGlobalPosition(ray0.GetPoint(result));
            }
        }

        if (Mode == MODE.DESTROY)
        {
            float result = 0f;
            Ray ray0 = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);
            if (this.Player.PressPlaneController.PlaneTerrainArea.Raycast(ray0, out result))
            {
                this.Player.PressPlaneController.TerrainBlockEnd = TF.GetTerrainBlockByGlobalPosition(ray0.GetPoint(result));
            }
        }

        if (Mode == MODE.REPLACE)
        {
            float result = 0f;
            Ray ray0 = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);
            if (this.Player.PressPlaneController.PlaneTerrainArea.Raycast(ray0, out result))
            {
                this.Player.PressPlaneController.TerrainBlockEnd = TF.GetTerrainBlockByGlobalPosition(ray0.GetPoint(result));
            }
        }
    }

    /// <summary>
    /// Finishes a drag. Without a valid press it only ends the drag. Otherwise the current
    /// category's total is stamped with a priority, sent through the network building manager and
    /// cleared; destroy and replace execute locally. The sound is decided from IsAnyValid before
    /// the send, because Clear follows.
    /// </summary>
    public void OnFire1Up()
    {
        if (!this.IsActive)
        {
            return;
        }
        if (!MouseDownInFire1)
        {
            this.Player.PressPlaneController.IsPressingValidJobFire1 = false;
            return;
        }
        MouseDownInFire1 = false;

        if (Mode == MODE.BUILD || Mode == MODE.MOVE)
        {
            if (BCType == BC_TYPE.NORMAL)
            {
                TryPlaySound(this.BuildFurnitureInfoTotal.IsAnyValid());
                // Only furniture uses the move priority in MOVE mode. Every other category always
                // sends the build priority.
                this.BuildFurnitureInfoTotal.Priority = Mode == MODE.MOVE ? Settings.PRIORITY_BLUEPRINT_MOVE : Settings.PRIORITY_BLUEPRINT_BUILD;
                MainManager.NetworkMainManager.NetworkBuildingManager.SendBuildBuildComponentPresFurniture(this.BuildFurnitureInfoTotal);
                this.BuildFurnitureInfoTotal.Clear();
            }
            else if (BCType == BC_TYPE.FOUNDATION)
            {
                TryPlaySound(BuildFoundationInfoTotal.IsAnyValid());
                BuildFoundationInfoTotal.Priority = Settings.PRIORITY_BLUEPRINT_BUILD;
                MainManager.NetworkMainManager.NetworkBuildingManager.SendBuildBuildComponentPresFoundation(BuildFoundationInfoTotal);
                BuildFoundationInfoTotal.Clear();
            }
            else if (BCType == BC_TYPE.WALL)
            {
                TryPlaySound(this.BuildWallInfoTotal.IsAnyValid());
                this.BuildWallInfoTotal.Priority = Settings.PRIORITY_BLUEPRINT_BUILD;
                MainManager.NetworkMainManager.NetworkBuildingManager.SendBuildBuildComponentPresWall(this.BuildWallInfoTotal);
                this.BuildWallInfoTotal.Clear();
            }
            else if (BCType == BC_TYPE.POWER)
            {
                TryPlaySound(this.BuildPowerCableInfoTotal.IsAnyValid());
                this.BuildPowerCableInfoTotal.Priority = Settings.PRIORITY_BLUEPRINT_BUILD;
                MainManager.NetworkMainManager.NetworkBuildingManager.SendBuildBuildComponentPresPowerCable(this.BuildPowerCableInfoTotal);
                this.BuildPowerCableInfoTotal.Clear();
            }
            else if (BCType == BC_TYPE.BATTLEMENT)
            {
                TryPlaySound(this.BuildBattlementInfoTotal.IsAnyValid());
                this.BuildBattlementInfoTotal.Priority = Settings.PRIORITY_BLUEPRINT_BUILD;
                MainManager.NetworkMainManager.NetworkBuildingManager.SendBuildBuildComponentPresBattlement(this.BuildBattlementInfoTotal);
                this.BuildBattlementInfoTotal.Clear();
            }
            else if (BCType == BC_TYPE.ROOF)
            {
                TryPlaySound(this.BuildRoofInfoTotal.IsAnyValid());
                this.BuildRoofInfoTotal.Priority = Settings.PRIORITY_BLUEPRINT_BUILD;
                MainManager.NetworkMainManager.NetworkBuildingManager.SendBuildBuildComponentPresRoof(this.BuildRoofInfoTotal);
                this.BuildRoofInfoTotal.Clear();
            }
            else if (BCType == BC_TYPE.FENCE)
            {
                TryPlaySound(this.BuildFenceInfoTotal.IsAnyValid());
                this.BuildFenceInfoTotal.Priority = Settings.PRIORITY_BLUEPRINT_BUILD;
                MainManager.NetworkMainManager.NetworkBuildingManager.SendBuildBuildComponentPresFenceClient(this.BuildFenceInfoTotal);
                this.BuildFenceInfoTotal.Clear();
            }
        }
        // Grass marks and the area panel are hidden after every release, whatever the mode.
        TerrainGrassManager.SetGrassCutCoordsNull();
        MainManager.UIManager.UIBuildComponentPreBuildAreaPanelScript.gameObject.SetActive(false);

        if (Mode == MODE.DESTROY)
        {
            TryPlaySound(this.DestroyBuildComponentsInfoTotal.IsAnyValid());
            this.DestroyBuildComponentsInfoTotal.Execute();
            this.DestroyBuildComponentsInfoTotal.Clear();
        }

        if (Mode == MODE.REPLACE)
        {
            TryPlaySound(this.DestroyBuildComponentsInfoTotal.IsAnyValid());
            this.DestroyBuildComponentsInfoTotal.Execute();
            this.DestroyBuildComponentsInfoTotal.Clear();
        }

        // Ends the drag so the late update resumes hover tracking.
        this.Player.PressPlaneController.IsPressingValidJobFire1 = false;
    }

    /// <summary>
    /// Plays a sound only when the total had at least one valid entry. All four branches play the
    /// same key, so the outcome depends only on isValid.
    /// </summary>
    private void TryPlaySound(bool isValid)
    {
        if (isValid)
        {
            if (!MainInputManager.IS_X_PRESSED)
            {
                if (Mode == MODE.DESTROY)
                {
                    AudioKeys.Play("aui_ingame_addbuildcomponent");
                }
                else
                {
                    AudioKeys.Play("aui_ingame_addbuildcomponent");
                }
            }
            else
            {
                if (Mode == MODE.DESTROY)
                {
                    AudioKeys.Play("aui_ingame_addbuildcomponent");
                }
                else
                {
                    AudioKeys.Play("aui_ingame_addbuildcomponent");
                }
            }
        }
    }

    /// <summary>
    /// Right click steps back. In MOVE it drops grass marks and calls SetModeBuildMenu(false). In
    /// BUILD, DESTROY or REPLACE it returns to MODE.NULL through the mode change manager. In NULL
    /// it calls SetModeBuildMenu(false).
    /// </summary>
    public void OnFire2Down()
    {
        if (!this.IsActive)
        {
            return;
        }

        if (this.Mode == MODE.MOVE)
        {
            TerrainGrassManager.SetGrassCutCoordsNull();
            MainManager.ModeChangeManager.SetModeBuildMenu(false);
        }
        else if (this.IsInBuildMode() || this.Mode == MODE.DESTROY || this.Mode == MODE.BUILD || this.Mode == MODE.REPLACE)
        {
            MainManager.ModeChangeManager.SetModeBuildMenuMode(MODE.NULL);
        }
        else if (this.Mode == MODE.NULL)
        {
            MainManager.ModeChangeManager.SetModeBuildMenu(false);
        }
    }

    /// <summary>
    /// Roof lightning protectors snap to the top block of a hit roof or pre-roof's block. On any
    /// other hit they use the normal step-out rule.
    /// </summary>
    private void CheckForBuildComponentLPRoof(TerrainBlock terrainBlock, RaycastHit hit, BuildComponentBase buildcomponent)
    {
        if (buildcomponent is BuildComponentRoof || buildcomponent is BuildComponentPreRoof)
        {
            this.Player.PressPlaneController.TerrainBlockStart = TF.TerrainBlockTopBlock(buildcomponent.TerrainBlock);
            this.Player.PressPlaneController.TerrainBlockEnd = this.Player.PressPlaneController.TerrainBlockStart;
        }
        else
        {
            CheckForBuildComponentNull(terrainBlock, hit);
        }
    }

    /// <summary>
    /// Window items take the hit block directly, with no step along the normal.
    /// </summary>
    private void CheckForBuildComponentWindow(TerrainBlock terrainBlock, RaycastHit hit)
    {
        this.Player.PressPlaneController.TerrainBlockStart = terrainBlock;
        this.Player.PressPlaneController.TerrainBlockEnd = this.Player.PressPlaneController.TerrainBlockStart;
    }

    private void CheckForBuildComponentWallSlot(TerrainBlock terrainBlock, RaycastHit hit)
    {
        this.Player.PressPlaneController.TerrainBlockStart = terrainBlock;
        this.Player.PressPlaneController.TerrainBlockEnd = this.Player.PressPlaneController.TerrainBlockStart;
    }

    /// <summary>
    /// Steps to the neighbour across the hit face. The normal is rounded per axis, so (0.98, 0.1,
    /// 0) becomes (1, 0, 0), one block in +x. If that neighbour does not exist, the hit block
    /// itself is used.
    /// </summary>
    private void CheckForBuildComponentOnWall(TerrainBlock terrainBlock, RaycastHit hit)
    {
        Vector3Int normalStep = new Vector3Int(Mathf.RoundToInt(hit.normal.x), Mathf.RoundToInt(hit.normal.y), Mathf.RoundToInt(hit.normal.z));
        TerrainBlock otherTerrainBlock = TF.GetTerrainBlockAtIndex(terrainBlock.TerrainBlockIndex + normalStep);
        if (otherTerrainBlock == null)
        {
            otherTerrainBlock = terrainBlock;
        }
        this.Player.PressPlaneController.TerrainBlockStart = otherTerrainBlock;
        this.Player.PressPlaneController.TerrainBlockEnd = this.Player.PressPlaneController.TerrainBlockStart;
    }

    /// <summary>
    /// Same neighbour step as on-wall items: rounded normal and fallback to the hit block.
    /// </summary>
    private void CheckForBuildComponentBattlement(TerrainBlock terrainBlock, RaycastHit hit)
    {
        Vector3Int normalStep = new Vector3Int(Mathf.RoundToInt(hit.normal.x), Mathf.RoundToInt(hit.normal.y), Mathf.RoundToInt(hit.normal.z));
        TerrainBlock otherTerrainBlock = TF.GetTerrainBlockAtIndex(terrainBlock.TerrainBlockIndex + normalStep);
        if (otherTerrainBlock == null)
        {
            otherTerrainBlock = terrainBlock;
        }
        this.Player.PressPlaneController.TerrainBlockStart = otherTerrainBlock;
        this.Player.PressPlaneController.TerrainBlockEnd = this.Player.PressPlaneController.TerrainBlockStart;
    }

    /// <summary>
    /// Samples 0.3 along the hit normal from the hit point and uses the block there. A hit at (2.5,
    /// 4.0, 3.5) on an upward face samples (2.5, 4.3, 3.5), the space in front of the face rather
    /// than the hit block.
    /// </summary>
    private void CheckForBuildComponentNull(TerrainBlock terrainBlock, RaycastHit hit)
    {
        float f0 = 0.3f;
        this.Player.PressPlaneController.TerrainBlockStart = TF.GetTerrainBlockByGlobalPosition(hit.point + hit.normal * f0);
        this.Player.PressPlaneController.TerrainBlockEnd = this.Player.PressPlaneController.TerrainBlockStart;
    }

    /// <summary>
    /// Samples 0.2 along the normal, flipped inward to -0.2 when the hit block is active or the
    /// normal points mostly up (dot with up at least 0.2). A top face with dot 1 selects the hit
    /// block itself. A side face of an inactive block, dot 0, selects the block in front.
    /// </summary>
    private void CheckForBuildComponentFoundation(TerrainBlock terrainBlock, RaycastHit hit)
    {
        float f0 = 0.2f;
        if (terrainBlock.IsActive || Vector3.Dot(hit.normal, Vector3.up) >= 0.2f)
        {
            f0 = -0.2f;
        }
        this.Player.PressPlaneController.TerrainBlockStart = TF.GetTerrainBlockByGlobalPosition(hit.point + hit.normal * f0);
        this.Player.PressPlaneController.TerrainBlockEnd = this.Player.PressPlaneController.TerrainBlockStart;
    }

    private void CheckSnapWindow(BuildComponentBase buildComponent, ref TerrainBlock terrainBlock)
    {
    }

    /// <summary>
    /// Wall, window frame and wall-slot components, and their pre variants, replace the block with
    /// the bottom block of the component's own block. Any other component leaves it unchanged.
    /// </summary>
    private void CheckSnapPowerCable(BuildComponentBase buildComponent, ref TerrainBlock terrainBlock)
    {
        if (buildComponent is BuildComponentWall || buildComponent is BuildComponentWindowFrame || buildComponent is BuildComponentWallSlotComponent || buildComponent is BuildComponentPreWall || buildComponent is BuildComponentPreWindowFrame || buildComponent is BuildComponentPreWallSlotComponent)
        {
            terrainBlock = TF.TerrainBlockBottomBlock(buildComponent.TerrainBlock);
        }
    }

    /// <summary>
    /// True only for BUILD. MOVE, DESTROY and REPLACE give false.
    /// </summary>
    public bool IsInBuildMode()
    {
        return Mode == MODE.BUILD;
    }

    /// <summary>
    /// Toggles destroy between BLOCK and POWERCABLE, only while active and in DESTROY. The rotate
    /// sound plays even if the current mode is neither of the two.
    /// </summary>
    public void SwitchDestroyMode()
    {
        if (!this.IsActive)
        {
            return;
        }
        if (Mode != MODE.DESTROY)
        {
            return;
        }
        if (this.DestroyBuildComponentsInfoTotal.Mode == DestroyBuildComponentsInfoTotal.MODE.BLOCK)
        {
            SetDestroyMode(DestroyBuildComponentsInfoTotal.MODE.POWERCABLE);
        }
        else if (this.DestroyBuildComponentsInfoTotal.Mode == DestroyBuildComponentsInfoTotal.MODE.POWERCABLE)
        {
            SetDestroyMode(DestroyBuildComponentsInfoTotal.MODE.BLOCK);
        }
        AudioKeys.Play("aui_ingame_rotatebuildcomponent");
    }

    /// <summary>
    /// Sets the destroy total's mode, marks the matching one of the two select buttons, and
    /// re-enters DESTROY through the mode change manager.
    /// </summary>
    public void SetDestroyMode(DestroyBuildComponentsInfoTotal.MODE mode)
    {
        this.DestroyBuildComponentsInfoTotal.SetMode(mode);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UISelectButtonDestroyBlocks.SetSelected(mode == DestroyBuildComponentsInfoTotal.MODE.BLOCK);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UISelectButtonDestroyPowerCables.SetSelected(mode == DestroyBuildComponentsInfoTotal.MODE.POWERCABLE);
        MainManager.ModeChangeManager.SetModeBuildMenuMode(MODE.DESTROY);
    }

    /// <summary>
    /// Toggles the cable type between NORMAL and WALLUP, only while active in BUILD (not MOVE) of a
    /// power cable. WALLUP makes the hover snap to walls.
    /// </summary>
    public void SwitchPowerCableMode()
    {
        if (!this.IsActive)
        {
            return;
        }
        if (Mode != MODE.BUILD)
        {
            return;
        }
        if (this.BCType != BC_TYPE.POWER)
        {
            return;
        }
        if (this.BuildPowerCableInfoTotal.Type == BuildComponentPowerCable.TYPE.NORMAL)
        {
            this.BuildPowerCableInfoTotal.Type = BuildComponentPowerCable.TYPE.WALLUP;
        }
        else if (this.BuildPowerCableInfoTotal.Type == BuildComponentPowerCable.TYPE.WALLUP)
        {
            this.BuildPowerCableInfoTotal.Type = BuildComponentPowerCable.TYPE.NORMAL;
        }
        AudioKeys.Play("aui_ingame_rotatebuildcomponent");
    }

    /// <summary>
    /// NULL means the controller is active with nothing selected; SetMode(MODE.NULL) hides every
    /// preview.
    /// </summary>
    public enum MODE : int
    {
        NULL,
        BUILD,
        DESTROY,
        MOVE,
        REPLACE
    }

    /// <summary>
    /// NORMAL is the furniture-style category, covering every item not detected as another type in
    /// SetBuildMode.
    /// </summary>
    public enum BC_TYPE : int
    {
        NORMAL,
        FOUNDATION,
        WALL,
        ROOF,
        POWER,
        FENCE,
        BATTLEMENT
    }

}
