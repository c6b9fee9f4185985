/*
 * Tracks which build component or pre component the local player has selected, and keeps the
 * action-menu panels, the icon overview and the range visualizers in step with that choice.
 * SetBuildComponent and SetBuildComponentPre store the selection and cast it into one typed field
 * per kind. UpdateUI and the artillery code then only test those fields against null, and SetNull
 * wipes all of them together. UpdatePlayerBuildComponentController refreshes live panel values.
 * When an artillery piece is selected in SET_TARGET mode, it also casts a ray from the mouse to
 * preview a flight path, whose last terrain hit OnFire1Down sends as the new target. The static
 * TryReInit and TryDestroy helpers let other code react to changes in a component or terrain job,
 * and they act only when it is the main player's current selection.
 */
using UnityEngine;

public partial class PlayerBuildComponentController : MonoBehaviour {

    /// <summary>
    /// The selected pre component whose info panel is shown. SetNull also clears it, so passing
    /// null to SetBuildComponent drops this selection as well.
    /// </summary>
    public BuildComponentPre CurrentBuildComponentPre;
    /// <summary>
    /// Typed views of CurrentBuildComponentPre, assigned only when the new pre matches the type.
    /// SetBuildComponentPre never resets them; only SetNull does.
    /// </summary>
    public BuildComponentPreLightningProtector CurrentBuildComponentPreLightningProtector;
    public BuildComponentPreSprinkler CurrentBuildComponentPreSprinkler;

    /// <summary>
    /// The selected built component. Identity against this field is the guard used by most
    /// TryReInit helpers, and SetBuildComponent assigns it before anything else, even when the
    /// value is null.
    /// </summary>
    public BuildComponent CurrentBuildComponent;
    /// <summary>
    /// Each typed field is filled by SetBuildComponent only for the matching kind, and SetNull
    /// resets every one of them together. UpdateUI, UpdateSingleVizualizers and the artillery
    /// methods read them to decide what to refresh.
    /// </summary>
    public BuildComponentCraft CurrentBuildComponentCraft;
    public BuildComponentBed CurrentBuildComponentBed;
    public BuildComponentDoor CurrentBuildComponentDoor;
    public BuildComponentWindow CurrentBuildComponentWindow;
    public BuildComponentPowerGenerator CurrentBuildComponentPowerGenerator;
    public BuildComponentPowerStorage CurrentBuildComponentPowerStorage;
    public BuildComponentTurret CurrentBuildComponentTurret;
    public BuildComponentLightningProtector CurrentBuildComponentLightningProtector;
    public BuildComponentPumpJack CurrentBuildComponentPumpJack;
    public BuildComponentScience CurrentBuildComponentScience;
    public BuildComponentPowerSolarGenerator CurrentBuildComponentPowerSolarGenerator;
    public BuildComponentPowerWindTurbine CurrentBuildComponentPowerWindTurbine;
    public BuildComponentPowerSwitch CurrentBuildComponentPowerSwitch;
    public BuildComponentTestTarget CurrentBuildComponentTestTarget;
    public BuildComponentVentilation CurrentBuildComponentVentilation;
    public BuildComponentCooling CurrentBuildComponentCooling;
    /// <summary>
    /// Holds the selected BuildComponentResourceScanner. SetBuildComponent pairs it with
    /// UIMineralResourceSensorPanelScript and the terrain mineral overlay.
    /// </summary>
    public BuildComponentResourceScanner CurrentBuildComponentMineralResourceSensor;
    public BuildComponentArtillery CurrentBuildComponentArtillery;
    public BuildComponentGrave CurrentBuildComponentGrave;
    public BuildComponentWeatherForecastMachine CurrentBuildComponentWeatherForecastMachine;
    public BuildComponentTable CurrentBuildComponentTable;
    public BuildComponentClothes CurrentBuildComponentClothes;
    public BuildComponentBeautification CurrentBuildComponentBeautification;
    public BuildComponentPowerCableMPConnector CurrentBuildComponentPowerCableMPConnector;
    public BuildComponentSprinkler CurrentBuildComponentSprinkler;
    public BuildComponentColonyStone CurrentBuildComponentColonyStone;
    public BuildComponentResourceBurner CurrentBuildComponentResourceBurner;
    public BuildComponentReactorComponent CurrentBuildComponentReactorComponent;
    public BuildComponentDisposal CurrentBuildComponentDisposal;
    public BuildComponentNest CurrentBuildComponentNest;
    public BuildComponentNoticeBoard CurrentBuildComponentNoticeBoard;
    public BuildComponentEntertainment CurrentBuildComponentEntertainment;
    public BuildComponentOnWall CurrentBuildComponentOnWall;
    public BuildComponentGatheringPoint CurrentBuildComponentGatheringPoint;
    public BuildComponentInteraction CurrentBuildComponentInteraction;
    public BuildComponentRadioComponent CurrentBuildComponentRadioComponent;
    public BuildComponentSpaceProgram CurrentBuildComponentSpaceProgram;
    public BuildComponentFeeder CurrentBuildComponentFeeder;
    public BuildComponentAnimalCage CurrentBuildComponentAnimalCage;

    /// <summary>
    /// Aim state for the selected artillery. SET_TARGET makes UpdateController cast the preview ray
    /// and lets OnFire1Down send a target; NULL does neither. Change it through SetBCArtilleryMode
    /// so the visualizers and interaction blocking follow. SetNull is the exception, because that
    /// method returns early once no artillery is selected.
    /// </summary>
    public BCARTILLERY_MODE BCArtilleryMode;

    // Last aimed point that resolved to a terrain block, sent as the target on confirm.
    public Vector3 LastArtilleryHitPoint;

    /// <summary>
    /// Owning player. The setter is private, so only code in this class assigns it, which Init
    /// does.
    /// </summary>
    public Player Player { get; private set; }

    public void Init(Player player) {
        Player = player;
    }

    /// <summary>
    /// Selects a pre component, then refreshes the pre info panel and the icon overview with it. A
    /// null argument fails both type tests and is handed to the panels as null. The typed pre
    /// fields are assigned only on a type match and are not reset here; SetNull is where they are
    /// cleared.
    /// </summary>
    public void SetBuildComponentPre(BuildComponentPre buildComponentPre) {
        CurrentBuildComponentPre = buildComponentPre;
        if (CurrentBuildComponentPre is BuildComponentPreLightningProtector) {
            CurrentBuildComponentPreLightningProtector = (BuildComponentPreLightningProtector)buildComponentPre;
        }
        if (CurrentBuildComponentPre is BuildComponentPreSprinkler) {
            CurrentBuildComponentPreSprinkler = (BuildComponentPreSprinkler)buildComponentPre;
        }
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPreInfoPanelScript.ReInit(CurrentBuildComponentPre);
        MainManager.UIManager.UIIconsOverviewPanel.SetBuildComponentPreSelected(CurrentBuildComponentPre);
        // Both visualizer passes run after the new pre is stored, because UpdateSingleVizualizers
        // reads CurrentBuildComponentPre to place the animal-cage circle.
        UpdateAllVizualizers();
        this.UpdateSingleVizualizers();
    }

    /// <summary>
    /// Refreshes the open build component panel only when the argument is the current selection, so
    /// calls for any other component are ignored. If both are null, the guard passes and the panel
    /// receives null.
    /// </summary>
    public void ReInitOpen(BuildComponent buildComponent) {
        if (this.CurrentBuildComponent != buildComponent) return;
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.ReInitOpen(this.CurrentBuildComponent);
    }

    /// <summary>
    /// Same identity guard as ReInitOpen, applied to the pre info panel.
    /// </summary>
    public void ReInitOpenPre(BuildComponentPre buildComponentPre) {
        if (this.CurrentBuildComponentPre != buildComponentPre) return;
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPreInfoPanelScript.ReInitOpen(this.CurrentBuildComponentPre);
    }

    /// <summary>
    /// Main selection entry point. The component is stored first, and then every kind-specific
    /// panel is hidden, so only the panels re-enabled further down end up visible. For null,
    /// SetNull clears all typed state and returns before any panel is reopened. Otherwise the
    /// general panel is reinitialised and each kind test runs as an independent if, not else-if, so
    /// every test is evaluated.
    /// </summary>
    public void SetBuildComponent(BuildComponent buildComponent) {
        CurrentBuildComponent = buildComponent;

        //Deactivate
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIDoorPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCWindowPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBedPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPowerGeneratorPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPowerStoragePanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UILightningProtectorPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPumpJackPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIScienceSciencePanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPowerSolarGeneratorPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPowerWindTurbinePanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPowerSwitchPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UITestTargetPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIVentilationPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UICoolingPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIMineralResourceSensorPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIArtilleryPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentTurretPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentGravePanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCWeatherForecastMachinePanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCTablePanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCClothesPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCBeatificationPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCPowerCableMPPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCSprinklerPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCColonyStonePanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCResourceBurnerPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCReactorComponentPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCDisposalPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCNestPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCEntertainmentPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCNoticeBoardPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCOnWallPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCGatheringPointPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCInteractionPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCRadioComponentPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCSpaceProgramPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCFeederPanelScript.gameObject.SetActive(false);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCAnimalCagePanelScript.gameObject.SetActive(false);

        // Runs before the null check, so the icon overview also learns when the selection is
        // cleared.
        MainManager.UIManager.UIIconsOverviewPanel.SetBuildComponentSelected(this.CurrentBuildComponent);

        //Null
        if (buildComponent == null) {
            // SetNull does not assign CurrentBuildComponent itself; it relies on the assignment at
            // the top of this method having already set it to null.
            this.SetNull();
            return;
        }

        // Here buildComponent is non-null and equal to CurrentBuildComponent, so the general panel
        // is always reinitialised before the kind-specific panel is filled.
        if (this.CurrentBuildComponent != null) {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.ReInit(this.CurrentBuildComponent);
        }

        //BuildComponentCraft
        if (buildComponent.GetType() == typeof(BuildComponentCraft)) {
            // Matched by exact type through GetType() ==, as are most kinds below. A subclass of
            // BuildComponentCraft would therefore skip this branch and leave the craft panel
            // hidden.
            this.CurrentBuildComponentCraft = (BuildComponentCraft)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript.ReInit();
        }
        if (buildComponent.GetType() == typeof(BuildComponentBed))  {
            this.CurrentBuildComponentBed = (BuildComponentBed)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBedPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBedPanelScript.ReInit((BuildComponentBed)buildComponent);
        }
        // Door and Window are tested with is instead, so subclasses of these types also open their
        // panels.
        if (buildComponent is BuildComponentDoor) {
            this.CurrentBuildComponentDoor = (BuildComponentDoor)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIDoorPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIDoorPanelScript.ReInit();
        }
        if (buildComponent is BuildComponentWindow) {
            this.CurrentBuildComponentWindow = (BuildComponentWindow)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCWindowPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCWindowPanelScript.ReInit();
        }
        if (buildComponent.GetType() == typeof(BuildComponentPowerGenerator)) {
            this.CurrentBuildComponentPowerGenerator = (BuildComponentPowerGenerator)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPowerGeneratorPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPowerGeneratorPanelScript.ReInit();
        }
        if (buildComponent.GetType() == typeof(BuildComponentPowerStorage)) {
            this.CurrentBuildComponentPowerStorage = (BuildComponentPowerStorage)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPowerStoragePanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPowerStoragePanelScript.ReInit();
        }
        if (buildComponent.GetType() == typeof(BuildComponentTurret)) {
            this.CurrentBuildComponentTurret = (BuildComponentTurret)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentTurretPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentTurretPanelScript.ReInit();
        }
        if (buildComponent.GetType() == typeof(BuildComponentLightningProtector)) {
            this.CurrentBuildComponentLightningProtector = (BuildComponentLightningProtector)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UILightningProtectorPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UILightningProtectorPanelScript.ReInit();
        }
        if (buildComponent.GetType() == typeof(BuildComponentPumpJack)) {
            this.CurrentBuildComponentPumpJack = (BuildComponentPumpJack)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPumpJackPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPumpJackPanelScript.ReInit();
        }
        if (buildComponent.GetType() == typeof(BuildComponentScience)) {
            this.CurrentBuildComponentScience = (BuildComponentScience)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIScienceSciencePanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIScienceSciencePanelScript.ReInit();
        }
        if (buildComponent.GetType() == typeof(BuildComponentPowerSolarGenerator)) {
            this.CurrentBuildComponentPowerSolarGenerator = (BuildComponentPowerSolarGenerator)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPowerSolarGeneratorPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPowerSolarGeneratorPanelScript.ReInit();
        }
        if (buildComponent.GetType() == typeof(BuildComponentPowerWindTurbine)) {
            this.CurrentBuildComponentPowerWindTurbine = (BuildComponentPowerWindTurbine)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPowerWindTurbinePanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPowerWindTurbinePanelScript.ReInit();
        }
        if (buildComponent.GetType() == typeof(BuildComponentPowerSwitch)) {
            this.CurrentBuildComponentPowerSwitch = (BuildComponentPowerSwitch)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPowerSwitchPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPowerSwitchPanelScript.ReInit();
        }
        if (buildComponent.GetType() == typeof(BuildComponentTestTarget)) {
            this.CurrentBuildComponentTestTarget = (BuildComponentTestTarget)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UITestTargetPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UITestTargetPanelScript.ReInit();
        }
        if (buildComponent.GetType() == typeof(BuildComponentVentilation)) {
            this.CurrentBuildComponentVentilation = (BuildComponentVentilation)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIVentilationPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIVentilationPanelScript.ReInit();
        }
        if (buildComponent.GetType() == typeof(BuildComponentCooling)) {
            this.CurrentBuildComponentCooling = (BuildComponentCooling)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UICoolingPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UICoolingPanelScript.ReInit();
        }
        if (buildComponent.GetType() == typeof(BuildComponentResourceScanner)) {
            this.CurrentBuildComponentMineralResourceSensor = (BuildComponentResourceScanner)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIMineralResourceSensorPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIMineralResourceSensorPanelScript.ReInit();
            // The resource scanner also shows the terrain mineral overlay. Its height is the
            // bottom-middle y of the scanner's terrain block, read through the typed field
            // assigned just above. For example, a bottom middle of (4, 12, 7) sets the height to
            // 12.
            MainManager.TerrainManager.TerrainMineralResourceManager.SetVisible(true);
            MainManager.TerrainManager.TerrainMineralResourceManager.SetHeight(TF.GetTerrainBlockGlobalBottomMiddlePosition(this.CurrentBuildComponentMineralResourceSensor.TerrainBlock).y);
        }
        if (buildComponent.GetType() == typeof(BuildComponentArtillery)) {
            this.CurrentBuildComponentArtillery = (BuildComponentArtillery)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIArtilleryPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIArtilleryPanelScript.ReInit();
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIArtilleryPanelScript.UpdateMode();
            // Every artillery registered in BuildingManager re-checks its flight-path display
            // after CurrentBuildComponentArtillery has been assigned. SetNull makes the same call
            // after clearing that field.
            CheckAllArtilleryVisFlightPaths();
        }
        if (buildComponent.GetType() == typeof(BuildComponentGrave)) {
            this.CurrentBuildComponentGrave = (BuildComponentGrave)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentGravePanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentGravePanelScript.ReInit();
        }
        if (buildComponent.GetType() == typeof(BuildComponentWeatherForecastMachine)) {
            this.CurrentBuildComponentWeatherForecastMachine = (BuildComponentWeatherForecastMachine)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCWeatherForecastMachinePanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCWeatherForecastMachinePanelScript.ReInit();
        }
        if (buildComponent.GetType() == typeof(BuildComponentTable)) {
            this.CurrentBuildComponentTable = (BuildComponentTable)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCTablePanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCTablePanelScript.ReInit();
        }
        if (buildComponent.GetType() == typeof(BuildComponentClothes)) {
            this.CurrentBuildComponentClothes = (BuildComponentClothes)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCClothesPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCClothesPanelScript.ReInit();
        }
        if (buildComponent.GetType() == typeof(BuildComponentBeautification)) {
            this.CurrentBuildComponentBeautification = (BuildComponentBeautification)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCBeatificationPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCBeatificationPanelScript.ReInit();
        }
        if (buildComponent.GetType() == typeof(BuildComponentPowerCableMPConnector)) {
            CurrentBuildComponentPowerCableMPConnector = (BuildComponentPowerCableMPConnector)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCPowerCableMPPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCPowerCableMPPanelScript.ReInit();
        }
        if (buildComponent.GetType() == typeof(BuildComponentSprinkler)) {
            CurrentBuildComponentSprinkler = (BuildComponentSprinkler)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCSprinklerPanelScript.gameObject.SetActive(true);
            // From the sprinkler onward, each panel's ReInit receives the typed component. The
            // earlier panels take no argument, except the bed panel.
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCSprinklerPanelScript.ReInit(CurrentBuildComponentSprinkler);
        }
        if (buildComponent.GetType() == typeof(BuildComponentColonyStone)) {
            CurrentBuildComponentColonyStone = (BuildComponentColonyStone)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCColonyStonePanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCColonyStonePanelScript.ReInit(CurrentBuildComponentColonyStone);
        }
        if (buildComponent.GetType() == typeof(BuildComponentResourceBurner)) {
            CurrentBuildComponentResourceBurner = (BuildComponentResourceBurner)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCResourceBurnerPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCResourceBurnerPanelScript.ReInit(CurrentBuildComponentResourceBurner);
        }
        if (buildComponent.GetType() == typeof(BuildComponentReactorComponent)) {
            CurrentBuildComponentReactorComponent = (BuildComponentReactorComponent)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCReactorComponentPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCReactorComponentPanelScript.ReInit(CurrentBuildComponentReactorComponent);
        }
        if (buildComponent.GetType() == typeof(BuildComponentDisposal)) {
            CurrentBuildComponentDisposal = (BuildComponentDisposal)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCDisposalPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCDisposalPanelScript.ReInit(CurrentBuildComponentDisposal);
        }
        if (buildComponent.GetType() == typeof(BuildComponentNest)) {
            CurrentBuildComponentNest = (BuildComponentNest)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCNestPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCNestPanelScript.ReInit(CurrentBuildComponentNest);
        }
        if (buildComponent.GetType() == typeof(BuildComponentNoticeBoard)) {
            CurrentBuildComponentNoticeBoard = (BuildComponentNoticeBoard)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCNoticeBoardPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCNoticeBoardPanelScript.ReInit(CurrentBuildComponentNoticeBoard);
        }
        if (buildComponent.GetType() == typeof(BuildComponentEntertainment)) {
            CurrentBuildComponentEntertainment = (BuildComponentEntertainment)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCEntertainmentPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCEntertainmentPanelScript.ReInit(CurrentBuildComponentEntertainment);
        }
        if (buildComponent.GetType() == typeof(BuildComponentOnWall)) {
            CurrentBuildComponentOnWall = (BuildComponentOnWall)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCOnWallPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCOnWallPanelScript.ReInit(CurrentBuildComponentOnWall);
        }
        if (buildComponent.GetType() == typeof(BuildComponentGatheringPoint)) {
            CurrentBuildComponentGatheringPoint = (BuildComponentGatheringPoint)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCGatheringPointPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCGatheringPointPanelScript.ReInit(CurrentBuildComponentGatheringPoint);
        }
        if (buildComponent.GetType() == typeof(BuildComponentInteraction)) {
            CurrentBuildComponentInteraction = (BuildComponentInteraction)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCInteractionPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCInteractionPanelScript.ReInit(CurrentBuildComponentInteraction);
        }
        if (buildComponent.GetType() == typeof(BuildComponentRadioComponent)) {
            CurrentBuildComponentRadioComponent = (BuildComponentRadioComponent)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCRadioComponentPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCRadioComponentPanelScript.ReInit(CurrentBuildComponentRadioComponent);
        }
        if (buildComponent.GetType() == typeof(BuildComponentSpaceProgram)) {
            CurrentBuildComponentSpaceProgram = (BuildComponentSpaceProgram)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCSpaceProgramPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCSpaceProgramPanelScript.ReInit(CurrentBuildComponentSpaceProgram);
        }
        if (buildComponent.GetType() == typeof(BuildComponentFeeder)) {
            CurrentBuildComponentFeeder = (BuildComponentFeeder)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCFeederPanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCFeederPanelScript.ReInit(CurrentBuildComponentFeeder);
        }
        if (buildComponent.GetType() == typeof(BuildComponentAnimalCage)) {
            // Selecting a cage also feeds UpdateSingleVizualizers, which draws the lure range
            // circle around it.
            CurrentBuildComponentAnimalCage = (BuildComponentAnimalCage)buildComponent;
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCAnimalCagePanelScript.gameObject.SetActive(true);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCAnimalCagePanelScript.ReInit(CurrentBuildComponentAnimalCage);
        }


        // The visualizers refresh only after every typed field is set, because
        // UpdateSingleVizualizers reads CurrentBuildComponentAnimalCage and
        // CurrentBuildComponentPre.
        UpdateAllVizualizers();
        this.UpdateSingleVizualizers();
    }

    /// <summary>
    /// Resets the whole selection: the general panel, the flight-path visualizer, the pre selection
    /// with its typed fields, every typed build component field and the artillery aim state. It is
    /// reached from SetBuildComponent(null).
    /// </summary>
    private void SetNull() {
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.ReInit(null);
        // The flight-path visualizer is nulled whether or not artillery was aiming.
        MainManager.VisualisationManager.VisualizerFlightPath.SetNull();
        // Clearing the pre here means deselecting a build component also deselects any pre
        // component.
        this.CurrentBuildComponentPre = null;
        this.CurrentBuildComponentPreLightningProtector = null;
        this.CurrentBuildComponentPreSprinkler = null;
        this.CurrentBuildComponentCraft = null;
        this.CurrentBuildComponentBed = null;
        this.CurrentBuildComponentDoor = null;
        this.CurrentBuildComponentWindow = null;
        this.CurrentBuildComponentPowerGenerator = null;
        this.CurrentBuildComponentPowerStorage = null;
        this.CurrentBuildComponentTurret = null;
        this.CurrentBuildComponentPumpJack = null;
        this.CurrentBuildComponentScience = null;
        this.CurrentBuildComponentPowerSolarGenerator = null;
        this.CurrentBuildComponentPowerSwitch = null;
        this.CurrentBuildComponentPowerWindTurbine = null;
        this.CurrentBuildComponentTestTarget = null;
        this.CurrentBuildComponentVentilation = null;
        this.CurrentBuildComponentCooling = null;
        this.CurrentBuildComponentMineralResourceSensor = null;
        this.CurrentBuildComponentArtillery = null;
        this.CurrentBuildComponentGrave = null;
        this.CurrentBuildComponentWeatherForecastMachine = null;
        this.CurrentBuildComponentTable = null;
        this.CurrentBuildComponentLightningProtector = null;
        this.CurrentBuildComponentBeautification = null;
        this.CurrentBuildComponentPowerCableMPConnector = null;
        this.CurrentBuildComponentClothes = null;
        this.CurrentBuildComponentSprinkler = null;
        this.CurrentBuildComponentColonyStone = null;
        this.CurrentBuildComponentResourceBurner = null;
        this.CurrentBuildComponentReactorComponent = null;
        this.CurrentBuildComponentDisposal = null;
        this.CurrentBuildComponentNest = null;
        this.CurrentBuildComponentNoticeBoard = null;
        this.CurrentBuildComponentEntertainment = null;
        this.CurrentBuildComponentOnWall = null;
        this.CurrentBuildComponentGatheringPoint = null;
        this.CurrentBuildComponentInteraction = null;
        this.CurrentBuildComponentRadioComponent = null;
        this.CurrentBuildComponentSpaceProgram = null;
        this.CurrentBuildComponentFeeder = null;
        this.CurrentBuildComponentAnimalCage = null;
        // Runs after CurrentBuildComponentArtillery is cleared, so each artillery re-checks its
        // flight-path display with no artillery selected.
        this.CheckAllArtilleryVisFlightPaths();
        // The path target marker is nulled only when aiming was active. The mode is then written
        // directly, because SetBCArtilleryMode would return early with no artillery selected.
        if (this.BCArtilleryMode == BCARTILLERY_MODE.SET_TARGET) {
            MainManager.VisualisationManager.VisualizerPathTarget.SetNull();
        }
        this.BCArtilleryMode = BCARTILLERY_MODE.NULL;
        // Runs with every field cleared, so UpdateSingleVizualizers leaves the animal-cage circle
        // hidden.
        UpdateAllVizualizers();
        this.UpdateSingleVizualizers();
    }

    /// <summary>
    /// Static, so it needs no controller instance. It forwards to the static UpdateAllVizualizers
    /// of the lightning protector and sprinkler types, and every selection change in this class
    /// calls it.
    /// </summary>
    public static void UpdateAllVizualizers() {
        BuildComponentLightningProtector.UpdateAllVizualizers();
        BuildComponentSprinkler.UpdateAllVizualizers();
    }
    
    /// <summary>
    /// A single shared circle, VisualizerCircleAGCurrent, serves both a selected animal cage and an
    /// animal cage pre. It is hidden first, then shown and placed for each case that applies, and
    /// if both apply the pre branch runs last and its placement wins. The centre is the terrain
    /// block's top-middle position lowered by 1 on y; for example, a top middle of (10, 5, 3) gives
    /// (10, 4, 3). The radius is MaxLureRange from the item's PSIBuildComponentAnimalCage.
    /// </summary>
    public void UpdateSingleVizualizers() {
        MainManager.VisualisationManager.VisualizerCircleAGCurrent.SetVisible(false);
        
        if (this.CurrentBuildComponentAnimalCage != null) {
            MainManager.VisualisationManager.VisualizerCircleAGCurrent.SetVisible(true);
            Vector3 center = CurrentBuildComponentAnimalCage.TerrainBlock.GlobalTopMiddlePosition - new Vector3(0, 1, 0);
            // The explicit cast requires ItemBuildComponent to be an ItemBuildComponentAnimalCage;
            // any other item type throws InvalidCastException.
            MainManager.VisualisationManager.VisualizerCircleAGCurrent.ReInit(center, ((ItemBuildComponentAnimalCage)(this.CurrentBuildComponentAnimalCage.ItemBuildComponent)).PSIBuildComponentAnimalCage.MaxLureRange, 1, 0);
            MainManager.VisualisationManager.VisualizerCircleAGCurrent.SetMaterialNormal(this.CurrentBuildComponentAnimalCage.NTIdentity.GetAIPlayer());
        }
        
        // Tested with is, so subclasses of BuildComponentPreAnimalCage also draw the circle.
        if (this.CurrentBuildComponentPre is BuildComponentPreAnimalCage) {
            MainManager.VisualisationManager.VisualizerCircleAGCurrent.SetVisible(true);
            Vector3 center = CurrentBuildComponentPre.TerrainBlock.GlobalTopMiddlePosition - new Vector3(0, 1, 0);
            MainManager.VisualisationManager.VisualizerCircleAGCurrent.ReInit(center, ((ItemBuildComponentAnimalCage)(this.CurrentBuildComponentPre.ItemBuildComponent)).PSIBuildComponentAnimalCage.MaxLureRange, 1, 0);
            MainManager.VisualisationManager.VisualizerCircleAGCurrent.SetMaterialNormal(this.CurrentBuildComponentPre.NTIdentity.GetAIPlayer());
        }
    }

    /// <summary>
    /// UpdateUI runs before UpdateController. Within one call, the artillery panel's UpdatePanel
    /// therefore comes before UpdateFromPlayer, and while aiming the values from the mouse ray are
    /// the last ones written.
    /// </summary>
    public void UpdatePlayerBuildComponentController () {
        this.UpdateUI();
        this.UpdateController();
    }

    /// <summary>
    /// Refreshes only the live parts of the open panels: craft and burner progress, power text, the
    /// science and solar panels, the artillery panel and pre progress. Each test is independent, so
    /// every typed field that is non-null gets its refresh.
    /// </summary>
    private void UpdateUI() {
        if (this.CurrentBuildComponentCraft != null) {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript.ReInitProgress(this.CurrentBuildComponentCraft);
        }
        if (this.CurrentBuildComponentPowerGenerator != null) {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPowerGeneratorPanelScript.UpdateTextPowerUnits();
        }
        if (this.CurrentBuildComponentPowerStorage != null) {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPowerStoragePanelScript.UpdateTextPowerUnits();
        }
        if (this.CurrentBuildComponentScience != null) {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIScienceSciencePanelScript.UpdateSciencePanel();
        }
        if (this.CurrentBuildComponentPowerSolarGenerator != null) {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIPowerSolarGeneratorPanelScript.UpdateSolarPanel();
        }
        if (this.CurrentBuildComponentArtillery != null) {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIArtilleryPanelScript.UpdatePanel();
        }
        if (this.CurrentBuildComponentResourceBurner != null) {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCResourceBurnerPanelScript.ReInitProgress(this.CurrentBuildComponentResourceBurner);
        }
        // Independent of the build component tests, so a selected pre keeps its info panel
        // progress current.
        if (this.CurrentBuildComponentPre != null) {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPreInfoPanelScript.ReInitProgress(this.CurrentBuildComponentPre);
        }
        
        
    }

    /// <summary>
    /// Full ReInit of the pre info panel, guarded by identity with the current pre. With both
    /// values null the guard passes and ReInit receives null; the static
    /// TryReInitBuildComponentPreS rules that case out.
    /// </summary>
    public void TryReInitBuildComponentPre(BuildComponentPre buildComponentPre) {
        if (this.CurrentBuildComponentPre != buildComponentPre) return;
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPreInfoPanelScript.ReInit(this.CurrentBuildComponentPre);
    }

    /// <summary>
    /// Refreshes the pre info panel for a replace terrain job. This happens only when
    /// uiShiftHider.IS_ACTIVE reports the panel active and the panel holds this same job. The
    /// separate null test stops a null argument from matching an empty panel.
    /// </summary>
    public void TryReInitTerrainJobReplaceBuildComponent(TerrainJobReplaceBuildComponent terrainJob) {
        if (!MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPreInfoPanelScript.uiShiftHider.IS_ACTIVE) return;
        if (MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPreInfoPanelScript.terrainJob == null) return;
        if (MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPreInfoPanelScript.terrainJob != terrainJob) return;
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPreInfoPanelScript.ReInit(terrainJob);
    }

    /// <summary>
    /// Static entry for callers without a controller reference. It goes through
    /// MainManager.MainPlayer and returns when there is no main player, when the pre is not the
    /// selected one, or when it is null. Otherwise it delegates to the instance method.
    /// </summary>
    public static void TryReInitBuildComponentPreS(BuildComponentPre buildComponentPre) {
        if (MainManager.MainPlayer == null) return;
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPre != buildComponentPre) return;
        if (buildComponentPre == null) return;
        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentPre(buildComponentPre);
    }

    /// <summary>
    /// The guard compares against CurrentBuildComponent, but the panel is fed
    /// CurrentBuildComponentCraft, the typed field SetBuildComponent filled for the same object.
    /// </summary>
    public void TryReInitBuildComponentCraft(BuildComponentCraft buildComponent) {
        if (this.CurrentBuildComponent != buildComponent) return;
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript.ReInit(this.CurrentBuildComponentCraft);
    }

    /// <summary>
    /// Same pattern as the craft version, applied to the resource burner panel and its typed field.
    /// </summary>
    public void TryReInitBuildComponentRecourceBurn(BuildComponentResourceBurner buildComponent) {
        if (this.CurrentBuildComponent != buildComponent) return;
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCResourceBurnerPanelScript.ReInit(this.CurrentBuildComponentResourceBurner);
    }

    /// <summary>
    /// Re-runs the whole of SetBuildComponent for the current component: every kind panel is hidden
    /// again and the matching one is rebuilt. A null argument is rejected, which keeps this from
    /// falling into SetNull and clearing the selection.
    /// </summary>
    public static void TryReInitBuildComponent(BuildComponent buildComponent) {
        if (MainManager.MainPlayer == null) return;
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponent != buildComponent) return;
        if (buildComponent == null) return;
        MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(buildComponent);
    }

    /// <summary>
    /// Lighter than TryReInitBuildComponent: it only calls ReInitOpen on the general panel and
    /// hides or rebuilds nothing. There is no null check, so a null argument with nothing selected
    /// reaches ReInitOpen(null).
    /// </summary>
    public static void TryReInitBuildComponentOpen(BuildComponent buildComponent) {
        if (MainManager.MainPlayer == null) return;
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponent != buildComponent) return;
        MainManager.MainPlayer.PlayerBuildComponentController.ReInitOpen(buildComponent);
    }

    /// <summary>
    /// Pre counterpart of TryReInitBuildComponentOpen, with the same checks and the same lack of a
    /// null test.
    /// </summary>
    public static void TryReInitBuildComponentPreOpen(BuildComponentPre buildComponentPre) {
        if (MainManager.MainPlayer == null) return;
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPre != buildComponentPre) return;
        MainManager.MainPlayer.PlayerBuildComponentController.ReInitOpenPre(buildComponentPre);
    }

    /// <summary>
    /// Static form of the terrain job guard. It also requires a main player, and it calls
    /// ReInitOpen rather than ReInit on the pre info panel.
    /// </summary>
    public static void TryReInitTerrainJobReplaceBuildComponentOpen(TerrainJobReplaceBuildComponent terrainJob) {
        if (MainManager.MainPlayer == null) return;
        if (!MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPreInfoPanelScript.uiShiftHider.IS_ACTIVE) return;
        if (MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPreInfoPanelScript.terrainJob == null) return;
        if (MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPreInfoPanelScript.terrainJob != terrainJob) return;
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPreInfoPanelScript.ReInitOpen(terrainJob);
    }

    /// <summary>
    /// The explicit null check stops a null argument from matching an empty selection and reaching
    /// the modules panel.
    /// </summary>
    public void TryReInitBuildComponentModules(BuildComponent buildComponent) {
        if (this.CurrentBuildComponent == null) return;
        if (this.CurrentBuildComponent != buildComponent) return;
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCMMainPanelScript.TryReInitModules(this.CurrentBuildComponent);
    }

    /// <summary>
    /// Reloads the craft slots from the component's current craft job. The argument must be
    /// non-null, because its CraftInfo is read as soon as the guard passes.
    /// </summary>
    public void TryReInitUIBuildComponentCraftItems(BuildComponentCraft buildComponentCraft) {
        if (this.CurrentBuildComponent != buildComponentCraft) return;
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript.ReInitSlots(buildComponentCraft.CraftInfo.CurrentCraftJob);
    }

    /// <summary>
    /// Takes no argument. Whenever any on-wall component is selected, the on-wall panel is
    /// re-enabled and reinitialised with it.
    /// </summary>
    public static void TryReInitBuildComponentOnWall() {
        if (MainManager.MainPlayer == null) return;
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentOnWall == null) return;
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCOnWallPanelScript.gameObject.SetActive(true);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCOnWallPanelScript.ReInit(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentOnWall);
    }

    /// <summary>
    /// Applies to every artillery in BuildingManager.BuildComponentsArtillery, not only the
    /// selected one. It is called from the artillery branch of SetBuildComponent and from SetNull.
    /// </summary>
    public void CheckAllArtilleryVisFlightPaths() {
        foreach (BuildComponentArtillery buildComponentArtillery in MainManager.BuildingManager.BuildComponentsArtillery) {
            buildComponentArtillery.CheckVisFlightPath();
        }
    }

    /// <summary>
    /// Secondary fire. With artillery selected and aiming, it only leaves aim mode and the
    /// artillery stays selected. Otherwise, and for any other selected component, it resets the
    /// game mode through ModeChangeManager.SetModeNull. With no build component selected nothing
    /// happens, even if a pre is selected.
    /// </summary>
    public void OnFire2Down() {
        if (this.CurrentBuildComponentArtillery != null) {
            if (BCArtilleryMode == BCARTILLERY_MODE.SET_TARGET) {
                this.SetBCArtilleryMode(BCARTILLERY_MODE.NULL);
            } else {
                MainManager.ModeChangeManager.SetModeNull();
                return;
            }
        } else if (this.CurrentBuildComponent != null) {
            MainManager.ModeChangeManager.SetModeNull();
            return;
        }
    }

    /// <summary>
    /// Requires a selected artillery; without one the call does nothing. SET_TARGET activates the
    /// flight-path and path-target visualizers and blocks the main player's interact controller.
    /// Any other mode nulls both visualizers and unblocks the controller. The artillery panel's
    /// UpdateMode runs last in both cases, and setting the same mode again repeats all these steps.
    /// </summary>
    public void SetBCArtilleryMode(BCARTILLERY_MODE bcArtilleryMode) {
        if (this.CurrentBuildComponentArtillery == null) return;
        this.BCArtilleryMode = bcArtilleryMode;
        if (this.BCArtilleryMode == BCARTILLERY_MODE.SET_TARGET) {
            MainManager.VisualisationManager.VisualizerFlightPath.SetActive();
            MainManager.VisualisationManager.VisualizerPathTarget.SetActive();
            MainManager.MainPlayer.PlayerInteractController.SetBlocked(true);
        } else {
            MainManager.VisualisationManager.VisualizerFlightPath.SetNull();
            MainManager.VisualisationManager.VisualizerPathTarget.SetNull();
            MainManager.MainPlayer.PlayerInteractController.SetBlocked(false);
        }
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIArtilleryPanelScript.UpdateMode();
    }

    /// <summary>
    /// Aim preview, active only with artillery selected and in SET_TARGET mode. A ray from the
    /// camera through the mouse position is cast against the artillery target layer mask, with
    /// float.MaxValue as the distance.
    /// </summary>
    private void UpdateController() {
        if (this.CurrentBuildComponentArtillery != null) {
            if (this.BCArtilleryMode == BCARTILLERY_MODE.SET_TARGET) {
                RaycastHit hit;
                Ray ray = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);
                if (global::Player.RayCastScene(ray, out hit, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_ARTILLERY_TARGET)) {
                    // The hit must resolve to a terrain block, first on a chunk and then inside a
                    // collider. If neither works, the method returns and leaves
                    // LastArtilleryHitPoint and every visual as the previous call set them.
                    TerrainBlock hitTB = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(hit);
                    if (hitTB == null) hitTB = MainManager.TerrainManager.IsHitTerrainBlockInCollider(hit);
                    if (hitTB == null) return;

                    this.LastArtilleryHitPoint = hit.point;
                    // Validity starts as VALID. RecalculateFlightPath may lower it through the ref
                    // parameter, and the start block check below can then override it with
                    // NOT_REACHABLE.
                    BuildComponentArtillery.FLIGHT_PATH_VALID flypaVal = BuildComponentArtillery.FLIGHT_PATH_VALID.VALID;
                    TFlightPath flightPath = BuildComponentArtillery.RecalculateFlightPath(this.CurrentBuildComponentArtillery, hit.point, ref flypaVal);

                    // The start block is looked up from the path's yaw, its rotation around y. A
                    // missing or unwalkable block marks the path NOT_REACHABLE even if the flight
                    // itself came back valid.
                    TerrainBlock startTB = BuildComponentArtillery.GetValidTerrainBlockArtillery(this.CurrentBuildComponentArtillery, flightPath.Rotation.eulerAngles.y);
                    if (startTB == null || !startTB.IsWalkable) flypaVal = BuildComponentArtillery.FLIGHT_PATH_VALID.NOT_REACHABLE;

                    // present stays 0 and goes to UpdateFromPlayer together with a literal 0. The
                    // panel receives yaw, speed and validity from the current path.
                    long present = 0;
                    MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIArtilleryPanelScript.UpdateFromPlayer(flightPath.Rotation.eulerAngles.y, flightPath.Speed, 0, present, flypaVal);

                    // Only VALID gets the player color; every other validity, NOT_REACHABLE
                    // included, gets the invalid color. The path target marker below uses the same
                    // rule.
                    MainManager.VisualisationManager.VisualizerFlightPath.SetColor(flypaVal == BuildComponentArtillery.FLIGHT_PATH_VALID.VALID ? MainManager.Constants.COLOR_FLIGHTPATH_PLAYER : MainManager.Constants.COLOR_FLIGHTPATH_INVALID);
                    MainManager.VisualisationManager.VisualizerFlightPath.FlightPath = flightPath;
                    // The selected artillery's collidersToIgnore are excluded from the
                    // visualizer's raycast, and the accuracy passed in is computed by GetAccuracy
                    // for this path.
                    MainManager.VisualisationManager.VisualizerFlightPath.VisualizeWithRayCast(this.CurrentBuildComponentArtillery.collidersToIgnore, BuildComponentArtillery.GetAccuracy(this.CurrentBuildComponentArtillery, flightPath));

                    // The marker sits 0.01 above the start block's top middle and faces yaw minus
                    // 180; for example, a yaw of 30 gives -150. With no start block it is placed
                    // at (0, 0.01, 0).
                    MainManager.VisualisationManager.VisualizerPathTarget.SetUp((startTB != null ? TF.GetTerrainBlockGlobalTopMiddlePosition(startTB) : Vector3.zero) + new Vector3(0, 0.01f, 0), flightPath.Rotation.eulerAngles.y - 180, flypaVal == BuildComponentArtillery.FLIGHT_PATH_VALID.VALID ? MainManager.Constants.COLOR_FLIGHTPATH_PLAYER : MainManager.Constants.COLOR_FLIGHTPATH_INVALID);
                }
            }
        }
    }

    /// <summary>
    /// Primary fire confirms the aim. The stored LastArtilleryHitPoint is sent through
    /// SendNTSetNewTargetClient, and then aiming ends through SetBCArtilleryMode. The validity
    /// shown during aiming is not consulted here. If no terrain block was hit since SET_TARGET
    /// began, the point left from an earlier aim, or the default (0, 0, 0), is sent.
    /// </summary>
    public void OnFire1Down() {
        if (this.CurrentBuildComponentArtillery != null) {
            if (this.BCArtilleryMode == BCARTILLERY_MODE.SET_TARGET) {
                this.CurrentBuildComponentArtillery.SendNTSetNewTargetClient(LastArtilleryHitPoint);
                this.SetBCArtilleryMode(BCARTILLERY_MODE.NULL);
            }
        }
    }

    /// <summary>
    /// Called with a component that is going away. If it is the selected build component or the
    /// selected pre, the whole mode is reset through ModeChangeManager.SetModeNull; otherwise
    /// nothing changes.
    /// </summary>
    public static void TryDestroyBuildComponent(BuildComponentBase buildComponent) {
        if (MainManager.MainPlayer == null) return;
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponent == buildComponent || MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPre == buildComponent) {
            MainManager.ModeChangeManager.SetModeNull();
        }
    }

    /// <summary>
    /// Same reset for a replace terrain job. It needs a main player, an active pre info panel and
    /// that panel holding this exact job.
    /// </summary>
    public static void TryDestroyTerrainJobReplace(TerrainJobReplaceBuildComponent terrainJob) {
        if (MainManager.MainPlayer == null) return;
        if (!MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPreInfoPanelScript.uiShiftHider.IS_ACTIVE) return;
        if (MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPreInfoPanelScript.terrainJob == null) return;
        if (MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPreInfoPanelScript.terrainJob != terrainJob) return;
        MainManager.ModeChangeManager.SetModeNull();
    }

    /// <summary>
    /// Two aim states for the selected artillery: NULL when not aiming, and SET_TARGET while
    /// UpdateController previews a target and OnFire1Down can confirm it.
    /// </summary>
    public enum BCARTILLERY_MODE {
        NULL,
        SET_TARGET
    }
}
