/*
 * Switches the player between mutually exclusive interaction modes (zones, building, terrain jobs,
 * info panels, creature actions and squads) and keeps the mouse cursor in step with them. Most
 * public SetMode methods follow one order: DisableAll tears down the controllers and panels, then
 * the method activates one player controller, activates or re-initialises the matching UI panel,
 * marks the selection button and sets a cursor. The sub-mode variants call their menu-level method
 * first, so they start from the torn-down state, and then add a title, a button and a cursor for
 * their mode. The static CurrentCursorInfo is shared by all instances and stops the same cursor
 * being applied twice. The squad methods skip the teardown while a squad is already active, so a
 * selection can build up over several calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ModeChangeManager : MonoBehaviour {

    /// <summary>
    /// Cache of the last CursorInfo applied, shared by every instance because it is static.
    /// SetCursor compares it by reference. Because it starts null, a first call with null returns
    /// early, and a first call with any real CursorInfo is applied.
    /// </summary>
    private static CursorInfo CurrentCursorInfo = null; 


    /// <summary>
    /// Default cursor. SetCursorNull applies it, and DisableAll calls SetCursorNull, so each mode
    /// change that tears down starts from this cursor.
    /// </summary>
    [SerializeField]
    private CursorInfo CursorInfoNull;
    /// <summary>
    /// Applied by SetModeZoneMenuMode for CREATE_TERRAINZONE_ITEMS.
    /// </summary>
    [SerializeField]
    public CursorInfo CursorInfoTerrainZoneItem;
    [SerializeField]
    public CursorInfo CursorInfoTerrainZoneItemRemove;
    [SerializeField]
    public CursorInfo CursorInfoTerrainZoneItemExtend;
    /// <summary>
    /// Applied by SetModeZoneMenuMode for CREATE_TERRAINZONE_PLANTS.
    /// </summary>
    [SerializeField]
    public CursorInfo CursorInfoTerrainZonePlant;
    [SerializeField]
    public CursorInfo CursorInfoTerrainZonePlantRemove;
    [SerializeField]
    public CursorInfo CursorInfoTerrainZonePlantExtend;
    /// <summary>
    /// Applied by SetModeZoneMenuMode for CREATE_TERRAINZONE_TRADE.
    /// </summary>
    [SerializeField]
    public CursorInfo CursorInfoTerrainZoneTrade;
    [SerializeField]
    public CursorInfo CursorInfoTerrainZoneTradeRemove;
    [SerializeField]
    public CursorInfo CursorInfoTerrainZoneTradeExtend;
    [SerializeField]
    public CursorInfo CursorInfoSTerrainJobCutTree;
    [SerializeField]
    public CursorInfo CursorInfoSTerrainJobCutTreeRemove;
    [SerializeField]
    public CursorInfo CursorInfoSTerrainJobCutPlant;
    [SerializeField]
    public CursorInfo CursorInfoSTerrainJobCutPlantRemove;
    [SerializeField]
    public CursorInfo CursorInfoSTerrainJobHuntAnimal;
    [SerializeField]
    public CursorInfo CursorInfoSTerrainJobHuntAnimalRemove;
    [SerializeField]
    public CursorInfo CursorInfoTerrainJobMineBlocks;
    [SerializeField]
    public CursorInfo CursorInfoTerrainJobMineBlocksRemove;
    /// <summary>
    /// Applied in build DESTROY mode when the destroy sub-mode is BLOCK.
    /// </summary>
    [SerializeField]
    public CursorInfo CursorInfoTerrainJobDestroyBuildComponent;
    [SerializeField]
    public CursorInfo CursorInfoTerrainJobDestroyBuildComponentRemove;
    /// <summary>
    /// Applied in build DESTROY mode when the destroy sub-mode is POWERCABLE.
    /// </summary>
    [SerializeField]
    public CursorInfo CursorInfoTerrainJobDestroyPowerCable;
    [SerializeField]
    public CursorInfo CursorInfoTerrainJobDestroyPowerCableRemove;
    /// <summary>
    /// Applied in build REPLACE mode.
    /// </summary>
    [SerializeField]
    public CursorInfo CursorInfoTerrainJobReplaceMaterial;
    [SerializeField]
    public CursorInfo CursorInfoTerrainJobReplaceMaterialRemove;
    
    /// <summary>
    /// Applied only when the build mode is BUILD and the section is POWER.
    /// </summary>
    [SerializeField]
    public CursorInfo CursorInfoBuildPowerCable;




    /// <summary>
    /// Goes through the static SetCursor rather than calling Cursor.SetCursor directly, so the
    /// cache stays in sync and a repeat reset costs nothing.
    /// </summary>
    public void SetCursorNull()
    {
        ModeChangeManager.SetCursor(this.CursorInfoNull);
    }

    /// <summary>
    /// Sets the cursor through Unity. cursorInfo must be non-null unless it is the same reference
    /// as the cache, because its texture and hotspot are read after the early return.
    /// </summary>
    public static void SetCursor(CursorInfo cursorInfo)
    {
        // Reference check. If the CursorInfoNull asset is applied twice in a row, the second call
        // returns here without touching Unity's cursor.
        if (CurrentCursorInfo == cursorInfo)
            return;
        CurrentCursorInfo = cursorInfo;

        // CursorMode.Auto lets Unity use a hardware cursor where the platform supports one, and
        // fall back to a software cursor elsewhere.
        Cursor.SetCursor(cursorInfo.TextureCursorHardware64x64, cursorInfo.HotSpot, CursorMode.Auto); 

    }



    /// <summary>
    /// The "no mode" state is the teardown and nothing more. No controller or panel is re-enabled.
    /// </summary>
    public void SetModeNull()
    {
        this.DisableAll();
    }

    /// <summary>
    /// isPanel controls whether the zone menu panel is shown and the main zones button marked. The
    /// zone controller is activated either way. The false branch ends in the empty mode.
    /// </summary>
    public void SetModeZoneMenu(bool isActive, bool isPanel = true)
    {
        if (isActive)
        {
            this.DisableAll();
            MainManager.MainPlayer.PlayerZoneController.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.SetActive(isPanel);
            if(isPanel)
                MainManager.UIManager.UIMainActionMenusPanelScript.SetUIMainSelectButtonPanelScriptZonesSelected();
        }
        else{
            this.DisableAll();
            this.SetModeNull();
        }
    }

    public void SetModeZoneMenuMode(PlayerTerrainZoneController.MODE Mode)
    {
        // isPanel is true only for the CREATE modes. For example, EDIT_TERRAINZONE_PLANTS makes
        // all three inequalities fail, so the zone menu panel stays hidden and its edit sub-panel
        // is shown below instead. CREATE_TERRAINZONE_ITEMS passes all three, so the panel and the
        // main button appear.
        this.SetModeZoneMenu(true, ((Mode != PlayerTerrainZoneController.MODE.EDIT_TERRAINZONE_ITEMS) && (Mode != PlayerTerrainZoneController.MODE.EDIT_TERRAINZONE_PLANTS) && (Mode != PlayerTerrainZoneController.MODE.EDIT_TERRAINZONE_TRADE)));


        // Each CREATE branch sets a localised construction info title at the zones position, with
        // the extend and delete key hints. It then marks the matching sub-button and applies that
        // zone's cursor.
        if (Mode == PlayerTerrainZoneController.MODE.CREATE_TERRAINZONE_ITEMS)
        {
            MainManager.UIManager.UIContructionInfoPanelScript.ReInitTitle(LanguageManager.GetEntry("ui_main_action_zones_itemzones_button_title"), UIManager.POSITION_CONSTRUCTION_INFO_ZONES, new String[] {TKeySpriteDecoder.EXEND_ZONE, TKeySpriteDecoder.X_TO_DELETE});
            MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.SetUIButtonSelectItemZoneSelected();
            ModeChangeManager.SetCursor(this.CursorInfoTerrainZoneItem);
        }
        else if (Mode == PlayerTerrainZoneController.MODE.CREATE_TERRAINZONE_PLANTS)
        {
            MainManager.UIManager.UIContructionInfoPanelScript.ReInitTitle(LanguageManager.GetEntry("ui_main_action_zones_plantzones_button_title"), UIManager.POSITION_CONSTRUCTION_INFO_ZONES, new String[] {TKeySpriteDecoder.EXEND_ZONE, TKeySpriteDecoder.X_TO_DELETE});
            MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.SetUIButtonSelectPlantZoneSelected();
            ModeChangeManager.SetCursor(this.CursorInfoTerrainZonePlant);
        }
        else if (Mode == PlayerTerrainZoneController.MODE.CREATE_TERRAINZONE_TRADE)
        {
            MainManager.UIManager.UIContructionInfoPanelScript.ReInitTitle(LanguageManager.GetEntry("ui_main_action_zones_tradezones_button_title"), UIManager.POSITION_CONSTRUCTION_INFO_ZONES, new String[] {TKeySpriteDecoder.EXEND_ZONE, TKeySpriteDecoder.X_TO_DELETE});
            MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.SetUIButtonSelectTradeZoneSelected();
            ModeChangeManager.SetCursor(this.CursorInfoTerrainZoneTrade);
        }
        else
        {
            // EDIT modes and other values land here. The cursor is already the default after
            // DisableAll, so the cache makes this a no-op unless something changed it in between.
            SetCursorNull();
        }

        // Each EDIT branch opens its own sub-panel and hides the parent zone menu panel. The items
        // panel takes a bool, while the plants and trade panels use a parameterless SetActive.
        if (Mode == PlayerTerrainZoneController.MODE.EDIT_TERRAINZONE_ITEMS)
        {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuItemsPanelScript.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.SetActive(false);
        }
        if (Mode == PlayerTerrainZoneController.MODE.EDIT_TERRAINZONE_PLANTS)
        {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuPlantsPanelScript.SetActive();
            MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.SetActive(false);
        }
        if (Mode == PlayerTerrainZoneController.MODE.EDIT_TERRAINZONE_TRADE)
        {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuTradePanelScript.SetActive();
            MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.SetActive(false);
        }

        // The controller's mode is set last, after the whole UI for the mode is in place.
        MainManager.MainPlayer.PlayerZoneController.SetMode(Mode);
    }


    /// <summary>
    /// Puts the build controller into MOVE on the CONSTRUCTION section for an existing component.
    /// SetBuildMode receives the component's item, true and the component itself. The component is
    /// also handed to PlayerBuildComponentController, so both controllers refer to it while its
    /// panel is open.
    /// </summary>
    public void SetModeMoveBuildComponent(BuildComponent buildComponent)
    {
        this.DisableAll();
        MainManager.MainPlayer.PlayerBuildController.SetActive(true);
        MainManager.MainPlayer.PlayerBuildController.SetMode(PlayerBuildController.MODE.MOVE);
        MainManager.MainPlayer.PlayerBuildController.SetBuildTypeSection(BuildingManager.BUILD_TYPE_SECTION.CONSTRUCTION);
        MainManager.MainPlayer.PlayerBuildController.SetBuildMode(buildComponent.ItemBuildComponent, true, buildComponent);
        MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(buildComponent);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.SetActive(true);
    }

    /// <summary>
    /// The menu-level build mode. With isActive false it leaves no mode active.
    /// </summary>
    public void SetModeBuildMenu(bool isActive)
    {
        if (isActive)
        {
            this.DisableAll();
            MainManager.MainPlayer.PlayerBuildController.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.SetUIMainSelectButtonPanelScriptBuildSelected();
        }
        else{
            this.SetModeNull();
        }
    }

    /// <summary>
    /// SetModeBuildMenu runs first, so its teardown resets the cursor and selections before the
    /// mode and section are applied. A cursor is set only for BUILD on POWER, for DESTROY with a
    /// BLOCK or POWERCABLE sub-mode, and for REPLACE. Any other combination keeps the default
    /// cursor.
    /// </summary>
    public void SetModeBuildMenuMode(PlayerBuildController.MODE Mode, BuildingManager.BUILD_TYPE_SECTION buildTypeSection)
    {
        this.SetModeBuildMenu(true);
        MainManager.MainPlayer.PlayerBuildController.SetMode(Mode);
        MainManager.MainPlayer.PlayerBuildController.SetBuildTypeSection(buildTypeSection);
        if ((Mode == PlayerBuildController.MODE.BUILD) && (buildTypeSection == BuildingManager.BUILD_TYPE_SECTION.POWER))
        {
            ModeChangeManager.SetCursor(this.CursorInfoBuildPowerCable);
        }
        if (Mode == PlayerBuildController.MODE.DESTROY)
        {
            // The destroy title shows the delete and Q switch-mode key hints. ReInitDestroyButtons
            // refreshes the construction info panel's destroy buttons under that title.
            MainManager.UIManager.UIContructionInfoPanelScript.ReInitTitle(LanguageManager.GetEntry("ui_main_action_build_destroy_construction_title"), UIManager.POSITION_CONSTRUCTION_INFO_BUILD, new String[] { TKeySpriteDecoder.X_TO_DELETE, TKeySpriteDecoder.Q_TO_SWITCH_DESTROYMODE });
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UISelectButtonDestroyBuildComponent.SetSelected(true);
            MainManager.UIManager.UIContructionInfoPanelScript.ReInitDestroyButtons();
            // The cursor follows the destroy sub-mode stored on the build controller's
            // DestroyBuildComponentsInfoTotal. Sub-modes other than BLOCK and POWERCABLE leave the
            // default cursor.
            if (MainManager.MainPlayer.PlayerBuildController.DestroyBuildComponentsInfoTotal.Mode == DestroyBuildComponentsInfoTotal.MODE.BLOCK)
            {
                ModeChangeManager.SetCursor(this.CursorInfoTerrainJobDestroyBuildComponent);
            }
            else if (MainManager.MainPlayer.PlayerBuildController.DestroyBuildComponentsInfoTotal.Mode == DestroyBuildComponentsInfoTotal.MODE.POWERCABLE)
            {
                ModeChangeManager.SetCursor(this.CursorInfoTerrainJobDestroyPowerCable);
            }
        }
        if (Mode == PlayerBuildController.MODE.REPLACE)
        {
            // SetReplaceMode is called after SetMode(REPLACE) has already been applied above.
            MainManager.MainPlayer.PlayerBuildController.SetReplaceMode();
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UISelectButtonReplaceMaterial.SetSelected(true);
            ModeChangeManager.SetCursor(this.CursorInfoTerrainJobReplaceMaterial);
        }
        
    }

    /// <summary>
    /// The argument is evaluated before the call, so the current section is read before the nested
    /// SetModeBuildMenu runs its teardown. The caller keeps whatever section was active.
    /// </summary>
    public void SetModeBuildMenuMode(PlayerBuildController.MODE Mode)
    {
        this.SetModeBuildMenuMode(Mode, MainManager.MainPlayer.PlayerBuildController.CurrentBuildTypeSection);
    }


    /// <summary>
    /// ReInit runs after SetActive, so the refreshed content goes into a panel that is already
    /// visible. The interact controller is enabled for clicking in the world, and the grass cut
    /// coordinates are cleared.
    /// </summary>
    public void SetModeTerrainInfoMenu(bool isActive)
    {
        if (isActive)
        {
            this.DisableAll();
            MainManager.UIManager.UIMainActionMenusPanelScript.UITerrainInfoMenuPanelScript.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UITerrainInfoMenuPanelScript.ReInit();
            MainManager.UIManager.UIMainActionMenusPanelScript.SetUIMainSelectButtonPanelScriptTerrainInfoSelected();
            MainManager.MainPlayer.PlayerInteractController.SetActive(true);
            TerrainGrassManager.SetGrassCutCoordsNull();
        }
        else
        {
            this.SetModeNull();
        }
    }
    /// <summary>
    /// Activates the terrain job controller and its menu panel, and clears the grass cut
    /// coordinates.
    /// </summary>
    public void SetModeTerrainJobMenu(bool isActive)
    {
        if (isActive)
        {
            this.DisableAll();
            MainManager.MainPlayer.PlayerTerrainJobController.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UITerrainJobMenuPanelScript.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.SetUIMainSelectButtonPanelScriptTerrainJobsSelected();
            TerrainGrassManager.SetGrassCutCoordsNull();
        }
        else
        {
            this.SetModeNull();
        }
    }

	/// <summary>
	/// The four known modes only mark their sub-button. This method sets no cursor for them, so the
	/// default cursor from the teardown remains. Unknown modes reset the cursor explicitly.
	/// </summary>
	public void SetModeTerrainJobMenuMode(PlayerTerrainJobManager.MODE Mode)
	{
		this.SetModeTerrainJobMenu(true);

		if (Mode == PlayerTerrainJobManager.MODE.CUT_TREE)
		{
            MainManager.UIManager.UIMainActionMenusPanelScript.UITerrainJobMenuPanelScript.SetUIButtonSelectCutTreeSelected();
		}
		else if (Mode == PlayerTerrainJobManager.MODE.CUT_PLANT)
		{
            MainManager.UIManager.UIMainActionMenusPanelScript.UITerrainJobMenuPanelScript.SetUIButtonSelectCutPlantSelected();
		}
		else if (Mode == PlayerTerrainJobManager.MODE.HUNT_ANIMAL)
		{
            MainManager.UIManager.UIMainActionMenusPanelScript.UITerrainJobMenuPanelScript.SetUIButtonSelectHuntAnimalSelected();
		}
        else if (Mode == PlayerTerrainJobManager.MODE.MINE_TERRRAINBLOCKS)
        {
            MainManager.UIManager.UIMainActionMenusPanelScript.UITerrainJobMenuPanelScript.SetUIButtonSelectMineBlocksBlockSelected();
        }
		else
		{
			SetCursorNull();
		}

		// The controller mode is applied after the buttons, and it is applied for unknown modes as
		// well.
		MainManager.MainPlayer.PlayerTerrainJobController.SetMode(Mode);
	}



    /// <summary>
    /// Selects one creature for the action panel. buttonType defaults to NULL and is passed to
    /// ResetButtonType last. Each "as" cast gives null for a creature of another type, and the
    /// result is tested as a bool, so each top-panel branch runs only for its own subtype. The two
    /// checks are independent ifs.
    /// </summary>
    public void SetModeCreatureAction(Creature creature, UINpcActionPanelScript.BUTTON_TYPE buttonType = UINpcActionPanelScript.BUTTON_TYPE.NULL)
    {
        this.DisableAll();
        MainManager.UIManager.UINpcActionPanelScript.SetActive(true);
        MainManager.MainPlayer.PlayerNpcController.SetUpCreature(creature);
        if( creature as Npc)
        {
            MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.SetNpcSelected((Npc)creature);
        }
        if( creature as Animal)
        {
            MainManager.UIManager.UITopMainPanelScript.UITopPetPanelScript.SetPetSelected((Animal)creature);
        }
        MainManager.UIManager.UINpcActionPanelScript.ResetButtonType(buttonType);
    }

    /// <summary>
    /// Opens the panel for an existing build component without activating the build controller,
    /// unlike SetModeMoveBuildComponent.
    /// </summary>
    public void SetModeBuildComponent(BuildComponent buildComponent)
    {
        this.DisableAll();
        MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(buildComponent);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.SetActive(true);
    }

    /// <summary>
    /// ReInit runs before SetActive, so the panel is filled with this container before it appears.
    /// </summary>
    public void SetModeItemInfo(ItemContainer itemContainer)
    {
        this.DisableAll();
        MainManager.MainPlayer.PlayerInteractController.SetActive(true);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIItemInfoMenuPanelScript.ReInit(itemContainer);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIItemInfoMenuPanelScript.SetActive(true);
    }
    /// <summary>
    /// The pending build component is stored on PlayerBuildComponentController, and the pre-info
    /// panel is shown without an explicit ReInit here.
    /// </summary>
    public void SetModeBuildComponentPreInfo(BuildComponentPre buildComponentPre)
    {
        this.DisableAll();
        MainManager.MainPlayer.PlayerInteractController.SetActive(true);
        MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponentPre(buildComponentPre);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPreInfoPanelScript.SetActive(true);
    }
    /// <summary>
    /// Shares the pre-info panel with SetModeBuildComponentPreInfo, but fills it straight from the
    /// terrain job. It also highlights the job in the icons overview.
    /// </summary>
    public void SetModeTerrainJobReplaceBuildComponentInfo(TerrainJobReplaceBuildComponent terrainJob)
    {
        this.DisableAll();
        MainManager.MainPlayer.PlayerInteractController.SetActive(true);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPreInfoPanelScript.ReInit(terrainJob);
        MainManager.UIManager.UIIconsOverviewPanel.SetTerrainJobReplaceBuildComponentSelected(terrainJob);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPreInfoPanelScript.SetActive(true);
    }
    /// <summary>
    /// Plants, rocks and trees (this method and the next two) all go through
    /// PlayerVegetationController.ReInit and the same plant info panel, differing only in the
    /// overload called.
    /// </summary>
    public void SetModeTerrainPlantInfo(TerrainPlant terrainPlant)
    {
        this.DisableAll();
        MainManager.MainPlayer.PlayerInteractController.SetActive(true);
        MainManager.MainPlayer.PlayerVegetationController.ReInit(terrainPlant);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIPlantInfoPanelScript.SetActive(true);
    }
    public void SetModeTerrainRockInfo(TerrainRock terrainRock)
    {
        this.DisableAll();
        MainManager.MainPlayer.PlayerInteractController.SetActive(true);
        MainManager.MainPlayer.PlayerVegetationController.ReInit(terrainRock);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIPlantInfoPanelScript.SetActive(true);
    }
    public void SetModeTerrainTreeInfo(TerrainTree terrainTree)
    {
        this.DisableAll();
        MainManager.MainPlayer.PlayerInteractController.SetActive(true);
        MainManager.MainPlayer.PlayerVegetationController.ReInit(terrainTree);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIPlantInfoPanelScript.SetActive(true);
    }

    /// <summary>
    /// Sets MP_CONTROL mode with the BANNER default three times: before SetModeTerrainInfoMenu,
    /// after it, and after the panel's ReInit. SetModeTerrainInfoMenu runs DisableAll, which
    /// deactivates the interact controller, so the later calls make these settings the last ones
    /// applied.
    /// </summary>
    public void SetModeMPControlWithBannerFromInput()
    {
        this.DisableAll();
        MainManager.MainPlayer.PlayerInteractController.SetMode(PlayerInteractController.MODE.MP_CONTROL);
        MainManager.MainPlayer.PlayerInteractController.SetMPControlMode(PlayerInteractController.MPCONTROL_MODE.BANNER, PlayerInteractController.MPCONTROL_TYPE.DEFAULT);
        // Marking the button here is followed by DisableAll clearing all buttons.
        // SetModeTerrainInfoMenu then marks the terrain info button again through its own call.
        MainManager.UIManager.UIMainActionMenusPanelScript.UIMainSelectButtonPanelScriptTerrainInfo.SetSelected(true);
        MainManager.ModeChangeManager.SetModeTerrainInfoMenu(true);
        MainManager.MainPlayer.PlayerInteractController.SetMode(PlayerInteractController.MODE.MP_CONTROL);
        MainManager.MainPlayer.PlayerInteractController.SetMPControlMode(PlayerInteractController.MPCONTROL_MODE.BANNER, PlayerInteractController.MPCONTROL_TYPE.DEFAULT);
        MainManager.UIManager.UIMainActionMenusPanelScript.UITerrainInfoMenuPanelScript.ReInit();
        MainManager.MainPlayer.PlayerInteractController.SetMode(PlayerInteractController.MODE.MP_CONTROL);
        MainManager.MainPlayer.PlayerInteractController.SetMPControlMode(PlayerInteractController.MPCONTROL_MODE.BANNER, PlayerInteractController.MPCONTROL_TYPE.DEFAULT);
    }

    /// <summary>
    /// Returns false and changes nothing when AISquadManager rejects the creature. Otherwise it
    /// toggles the creature in the squad and returns true.
    /// </summary>
    public bool TrySetModeSquadMenu(Creature creature)
    {
        bool valid = AISquadManager.IsCreatureValidToSelect(creature);
        if (!valid)
            return false;

        this.SetModeSquadMenu(creature);
        return true;
    }

    /// <summary>
    /// Toggles the clicked creature in the squad, and also folds in the creature that was
    /// single-selected before. The old selection is read before the teardown below, which clears it
    /// through SetUpCreature(null). For example, with A single-selected and no squad active,
    /// clicking B adds A and then B, giving {A, B}. Clicking A itself sets oldCreature to null, so
    /// A is toggled only once.
    /// </summary>
    private void SetModeSquadMenu(Creature creature)
    {
        Creature oldCreature = MainManager.MainPlayer.PlayerNpcController.CreatureCurrentSelected;
        if (!AISquadManager.IsCreatureValidToSelect(oldCreature))
            oldCreature = null;

        // Without this, a creature that was both the old selection and the clicked one would be
        // toggled twice, ending up back where it started.
        if (oldCreature == creature)
            oldCreature = null;

        // DisableAll calls PlayerSquadController.SetActiveFalse, so it runs only when no squad is
        // active. This keeps an existing squad intact.
        if (!MainManager.MainPlayer.PlayerSquadController.IsActive)
            DisableAll();


        MainManager.UIManager.UINpcActionPanelScript.ReInitSquad();

        if (oldCreature != null)
        {
            if (MainManager.MainPlayer.PlayerSquadController.ContainsCreature(oldCreature))
                MainManager.MainPlayer.PlayerSquadController.TryRemoveCreature(oldCreature);
            else
                MainManager.MainPlayer.PlayerSquadController.TryAddCreature(oldCreature);
        }


        if (MainManager.MainPlayer.PlayerSquadController.ContainsCreature(creature))
            MainManager.MainPlayer.PlayerSquadController.TryRemoveCreature(creature);
        else
            MainManager.MainPlayer.PlayerSquadController.TryAddCreature(creature);
        

        // The work and pet top panels both receive the full squad list, and each decides which
        // members to show.
        MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.SetNpcMultiSelected(MainManager.MainPlayer.PlayerSquadController.CurrentCreatures);
        MainManager.UIManager.UITopMainPanelScript.UITopPetPanelScript.SetPetMultiSelected(MainManager.MainPlayer.PlayerSquadController.CurrentCreatures);
        MainManager.UIManager.UISquadMenuPanelScript.ReInit();
    }

    /// <summary>
    /// Replaces the squad with the given list through TryResetFromSquad, instead of toggling single
    /// creatures. The teardown is guarded the same way.
    /// </summary>
    public void SetModeSquadMenu(List<Creature> creatures)
    {
        if (!MainManager.MainPlayer.PlayerSquadController.IsActive)
            DisableAll();

        MainManager.UIManager.UINpcActionPanelScript.ReInitSquad();

        MainManager.MainPlayer.PlayerSquadController.TryResetFromSquad(creatures);

        MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.SetNpcMultiSelected(MainManager.MainPlayer.PlayerSquadController.CurrentCreatures);
        MainManager.UIManager.UITopMainPanelScript.UITopPetPanelScript.SetPetMultiSelected(MainManager.MainPlayer.PlayerSquadController.CurrentCreatures);
        MainManager.UIManager.UISquadMenuPanelScript.ReInit();
    }
    /// <summary>
    /// Opens the squad through TryOpen with no creature given, then refreshes the same three panels
    /// as the other squad methods.
    /// </summary>
    public void SetModeSquadMenuDefault()
    {
        if (!MainManager.MainPlayer.PlayerSquadController.IsActive)
            DisableAll();

        MainManager.UIManager.UINpcActionPanelScript.ReInitSquad();

        MainManager.MainPlayer.PlayerSquadController.TryOpen();

        MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.SetNpcMultiSelected(MainManager.MainPlayer.PlayerSquadController.CurrentCreatures);
        MainManager.UIManager.UITopMainPanelScript.UITopPetPanelScript.SetPetMultiSelected(MainManager.MainPlayer.PlayerSquadController.CurrentCreatures);
        MainManager.UIManager.UISquadMenuPanelScript.ReInit();
    }
    
    /// <summary>
    /// The shared teardown before a new mode. Its steps: reset the cursor, clear button selections,
    /// null the popup panels, deactivate the squad and interact controllers, clear the creature and
    /// build component selections, close the zone, build and terrain job controllers and menus,
    /// hide the info panels and mineral overlay, and reset the top panels. The visualizer update
    /// runs last.
    /// </summary>
    private void DisableAll()
    {
        this.SetCursorNull();
        MainManager.UIManager.UIMainActionMenusPanelScript.SetAllButtonsSelectedFalse();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.SetAllUIButtonsSelectSelectedFalse();
        MainManager.UIManager.UIMainActionMenusPanelScript.UITerrainJobMenuPanelScript.SetAllUISelectButtonsSelectedFalse();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UIBuildMenuTabConstructionPanelScript.SetSelectedFalse();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UIBuildMenuTabRoofPanelScript.SetSelectedFalse();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UIBuildMenuTabGeneralPanelScript.SetSelectedFalse();
        MainManager.UIManager.UIItemInfoPanelScript.SetNull();
        MainManager.UIManager.UIPrisonerInfoPanelScript.SetNull();
        MainManager.UIManager.UIClothChangeMainPanelScriptIngame.SetNull();
        MainManager.UIManager.UINameChangePanelScript.SetNull();
        MainManager.UIManager.UIIngameSurePanelScript.SetNull();
        MainManager.UIManager.UINpcSelectionPanelScript.SetNull();
        MainManager.UIManager.UIRoomInfoPanelScript.SetNull();
        MainManager.UIManager.UIMPControlPanelScript.SetNull();
        MainManager.UIManager.UISquadMenuPanelScript.SetNull();
        MainManager.UIManager.UINpcSkillInfoPanelScript.SetNull();
        // The NPC selection panel is nulled here and again a few lines above.
        MainManager.UIManager.UINpcSelectionPanelScript.SetNull();
        MainManager.UIManager.UIItemSelectionPanelScript.SetNull();
        MainManager.UIManager.UIBCSelectionPanelScript.SetNull();
        MainManager.UIManager.UIAIPlayerSelectionPanelScript.SetNull();

        // This call is why the squad methods skip DisableAll while a squad is active.
        MainManager.MainPlayer.PlayerSquadController.SetActiveFalse();

        MainManager.MainPlayer.PlayerInteractController.SetActive(false);
        // Unblocks the interact controller in addition to deactivating it.
        MainManager.MainPlayer.PlayerInteractController.SetBlocked(false);

        // Clearing the creature selection is what forces SetModeSquadMenu to read the old
        // selection before calling DisableAll.
        MainManager.MainPlayer.PlayerNpcController.SetUpCreature(null);
        MainManager.UIManager.UINpcActionPanelScript.SetActive(false);
        MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.SetNpcSelected(null);
        MainManager.UIManager.UITopMainPanelScript.UITopPetPanelScript.SetPetSelected(null);

        MainManager.MainPlayer.PlayerClothesController.SetBuildComponentClothes(null);
        // The selected component is cleared here, before UpdateAllVizualizers runs at the end.
        MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(null);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript.SetNull();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCResourceBurnerPanelScript.SetNull();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCMMainPanelScript.SetNull();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCDisposalPanelScript.UIBCDisposalEditPanelScript.SetNull();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCRadioComponentPanelScript.SetNull();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.SetNullFromModeChangeManager();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.SetActive(false);

        MainManager.MainPlayer.PlayerZoneController.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuItemsPanelScript.SetActive(false);
        // The zone items panel is hidden with SetActive(false), while the plants and trade panels
        // are cleared through SetNull.
        MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuPlantsPanelScript.SetNull();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuTradePanelScript.SetNull();


        MainManager.MainPlayer.PlayerBuildController.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UISelectButtonDestroyBuildComponent.SetSelected(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UISelectButtonReplaceMaterial.SetSelected(false);

        MainManager.MainPlayer.PlayerTerrainJobController.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UITerrainJobMenuPanelScript.SetActive(false);
        
        MainManager.UIManager.UIMainActionMenusPanelScript.UIItemInfoMenuPanelScript.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPreInfoPanelScript.SetActive(false);
        MainManager.MainPlayer.PlayerVegetationController.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIPlantInfoPanelScript.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UITerrainInfoMenuPanelScript.SetActive(false);

        MainManager.UIManager.UIContructionInfoPanelScript.SetNull();

        MainManager.TerrainManager.TerrainMineralResourceManager.SetVisible(false);

        MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.SetModeNull();
        MainManager.UIManager.UITopMainPanelScript.UITopPetPanelScript.SetModeNull();

        // Clears the static terrain info flag on each teardown. SetModeTerrainInfoMenu does not
        // set it back here.
        Settings.IS_IN_TERRAIN_INFO_MENU = false;
        // BuildingManager may be null, so the room zone visibility reset is skipped in that case.
        // The rest of the teardown still runs.
        if (MainManager.BuildingManager != null)
        {
            MainManager.BuildingManager.BuildRoomManager.ResetRoomZoneVisibility();
        }

        // Runs after the build component selection was cleared above.
        PlayerBuildComponentController.UpdateAllVizualizers();
    }

    /// <summary>
    /// A lighter reset than DisableAll. It only hides panels and clears button and top-panel
    /// selections. It does not touch player controllers, the cursor or the cursor cache, and it
    /// leaves the zone trade panel alone.
    /// </summary>
    public void ResetModes()
    {
        MainManager.UIManager.UIMainActionMenusPanelScript.SetAllButtonsSelectedFalse();

        MainManager.UIManager.UINpcActionPanelScript.SetActive(false);
        MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.SetNpcSelected(null);
        MainManager.UIManager.UITopMainPanelScript.UITopPetPanelScript.SetPetSelected(null);

        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.SetActive(false);

        MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuItemsPanelScript.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuPlantsPanelScript.SetNull();
        
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.SetActive(false);

        MainManager.UIManager.UIMainActionMenusPanelScript.UITerrainJobMenuPanelScript.SetActive(false);
    }
}

/// <summary>
/// Inspector-editable cursor data, passed by reference to SetCursor, where the reference itself is
/// the cache key.
/// </summary>
[Serializable]
public class CursorInfo
{
    public Texture2D TextureCursorHardware64x64;
    /// <summary>
    /// The click point inside the texture, in pixels from its top-left corner, as Cursor.SetCursor
    /// expects.
    /// </summary>
    public Vector2 HotSpot;
}
