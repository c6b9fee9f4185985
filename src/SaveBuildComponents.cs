/*
 * Collects every saved build component into typed arrays, one per kind. The arrays form two
 * groups: those whose names contain Pre, and the placed components below them. Each Pre array has
 * a counterpart of the same kind in the second group, but kinds such as Door, Table, Bed, Grave
 * and WindTurbine appear only in the second. Arrays with an initializer start empty, so a new
 * instance reads Length 0 for them. Arrays without one, such as the default, foundation, wall,
 * door frame, power cable and roof arrays in both groups, start null.
 */
using System;

[Serializable]
public class SaveBuildComponents
{
    /// <summary>
    /// Null on a new instance, as are the foundation, wall, door frame, power cable and roof Pre
    /// arrays. Code that reads them before they are assigned has to handle null, since iterating a
    /// null array throws.
    /// </summary>
    public SaveBuildComponentPre[] SaveBuildComponentsPreDefault;
    public SaveBuildComponentPreFoundation[] SaveBuildComponentsPreFoundation;
    public SaveBuildComponentPreWall[] SaveBuildComponentsPreWall;
    public SaveBuildComponentPreDoorFrame[] SaveBuildComponentsPreDoorFrame;
    /// <summary>
    /// Starts as a zero-length array, like the Pre arrays below except PrePowerCable and PreRoof,
    /// so iterating it on a fresh instance does nothing.
    /// </summary>
    public SaveBuildComponentPreStair[] SaveBuildComponentsPreStair = new SaveBuildComponentPreStair[0];
    public SaveBuildComponentPreWindowFrame[] SaveBuildComponentsPreWindowFrame = new SaveBuildComponentPreWindowFrame[0];
    public SaveBuildComponentPrePowerCable[] SaveBuildComponentsPrePowerCable;
    public SaveBuildComponentPrePowerCableMPConnector[] SaveBuildComponentsPrePowerCableMPConnector = new SaveBuildComponentPrePowerCableMPConnector[0];
    public SaveBuildComponentPreChimney[] SaveBuildComponentsPreChimney = new SaveBuildComponentPreChimney[0];
    public SaveBuildComponentPreFence[] SaveBuildComponentsPreFence = new SaveBuildComponentPreFence[0];
    public SaveBuildComponentPreFenceDoor[] SaveBuildComponentsPreFenceDoor = new SaveBuildComponentPreFenceDoor[0];
    public SaveBuildComponentPreRoof[] SaveBuildComponentsPreRoof;            
    public SaveBuildComponentPreBattlement[] SaveBuildComponentsPreBattlement = new SaveBuildComponentPreBattlement[0];
    public SaveBuildComponentPreVentilation[] SaveBuildComponentsPreVentilation = new SaveBuildComponentPreVentilation[0];
    public SaveBuildComponentPreCooling[] SaveBuildComponentsPreCooling = new SaveBuildComponentPreCooling[0];
    /// <summary>
    /// This and the Pre arrays down to saveBuildComponentsPreScience, plus
    /// saveBuildComponentsPreArtillery, start with a lowercase letter, and references must use that
    /// exact spelling.
    /// </summary>
    public SaveBuildComponentPreMineralResourceSensor[] saveBuildComponentsPreMineralResourceSensor = new SaveBuildComponentPreMineralResourceSensor[0];
    public SaveBuildComponentPrePumpJack[] saveBuildComponentsPrePumpJack = new SaveBuildComponentPrePumpJack[0];
    public SaveBuildComponentPrePowerGenerator[] saveBuildComponentsPrePowerGenerator = new SaveBuildComponentPrePowerGenerator[0];
    public SaveBuildComponentPreDisposal[] saveBuildComponentsPreDisposal = new SaveBuildComponentPreDisposal[0];
    public SaveBuildComponentPreReactorComponent[] saveBuildComponentsPreReactorComponent = new SaveBuildComponentPreReactorComponent[0];
    public SaveBuildComponentPrePowerStorage[] saveBuildComponentsPrePowerStorage = new SaveBuildComponentPrePowerStorage[0];
    public SaveBuildComponentPreCraft[] saveBuildComponentsPreCraft = new SaveBuildComponentPreCraft[0];
    public SaveBuildComponentPreScience[] saveBuildComponentsPreScience = new SaveBuildComponentPreScience[0];
    public SaveBuildComponentPreFeeder[] SaveBuildComponentsPreFeeder = new SaveBuildComponentPreFeeder[0];
    public SaveBuildComponentPreAnimalCage[] SaveBuildComponentsPreAnimalCage = new SaveBuildComponentPreAnimalCage[0];
    public SaveBuildComponentPreArtillery[] saveBuildComponentsPreArtillery = new SaveBuildComponentPreArtillery[0];
    public SaveBuildComponentPreLightningProtector[] SaveBuildComponentsPreLightningProtector = new SaveBuildComponentPreLightningProtector[0];
    public SaveBuildComponentPreSprinkler[] SaveBuildComponentsPreSprinkler = new SaveBuildComponentPreSprinkler[0];
    public SaveBuildComponentPreColonyStone[] SaveBuildComponentsPreColonyStone = new SaveBuildComponentPreColonyStone[0];
    public SaveBuildComponentPreResourceBurner[] SaveBuildComponentsPreResourceBurner = new SaveBuildComponentPreResourceBurner[0];
    public SaveBuildComponentPreNest[] SaveBuildComponentsPreNest = new SaveBuildComponentPreNest[0];
    public SaveBuildComponentPreNoticeBoard[] SaveBuildComponentsPreNoticeBoard = new SaveBuildComponentPreNoticeBoard[0];
    public SaveBuildComponentPreEntertainment[] SaveBuildComponentsPreEntertainment = new SaveBuildComponentPreEntertainment[0];
    public SaveBuildComponentPreOnWall[] SaveBuildComponentsPreOnWall = new SaveBuildComponentPreOnWall[0];
    public SaveBuildComponentPreGatheringPoint[] SaveBuildComponentsPreGatheringPoint = new SaveBuildComponentPreGatheringPoint[0];
    public SaveBuildComponentPreInteraction[] SaveBuildComponentsPreInteraction = new SaveBuildComponentPreInteraction[0];
    public SaveBuildComponentPreRadioComponent[] SaveBuildComponentsPreRadioComponent = new SaveBuildComponentPreRadioComponent[0];
    public SaveBuildComponentPreSpaceProgram[] SaveBuildComponentsPreSpaceProgram = new SaveBuildComponentPreSpaceProgram[0];

    /// <summary>
    /// Typed with the abstract SaveBuildComponent, so every non-null element is an instance of some
    /// concrete subclass; null on a new instance.
    /// </summary>
    public SaveBuildComponent[] SaveBuildComponentsDefault;
    public SaveBuildComponentFoundation[] SaveBuildComponentsFoundation;
    public SaveBuildComponentWall[] SaveBuildComponentsWall;
    public SaveBuildComponentDoorFrame[] SaveBuildComponentsDoorFrame;
    /// <summary>
    /// The stair and window frame arrays start empty, while the four arrays above start null.
    /// </summary>
    public SaveBuildComponentStair[] SaveBuildComponentsStair = new SaveBuildComponentStair[0];
    public SaveBuildComponentWindowFrame[] SaveBuildComponentsWindowFrame = new SaveBuildComponentWindowFrame[0];

    /// <summary>
    /// Null on a new instance, like every placed array from here through
    /// SaveBuildComponentsPowerStorage except the fence and fence door arrays.
    /// </summary>
    public SaveBuildComponentPowerCable[] SaveBuildComponentsPowerCable;
    public SaveBuildComponentFence[] SaveBuildComponentsFence = new SaveBuildComponentFence[0];
    /// <summary>
    /// SaveBuildComponentFenceDoor derives from SaveBuildComponentDoor, so its entries are also
    /// door saves, yet they are kept apart from SaveBuildComponentsDoor.
    /// </summary>
    public SaveBuildComponentFenceDoor[] SaveBuildComponentsFenceDoor = new SaveBuildComponentFenceDoor[0];
    public SaveBuildComponentRoof[] SaveBuildComponentsRoof;
    /// <summary>
    /// Craft entries derive from SaveBuildComponentConsumer, so each also carries fuel info beside
    /// its craft jobs.
    /// </summary>
    public SaveBuildComponentCraft[] SaveBuildComponentsCraft;
    public SaveBuildComponentDoor[] SaveBuildComponentsDoor;
    public SaveBuildComponentScience[] SaveBuildComponentsScience;
    public SaveBuildComponentBeautification[] SaveBuildComponentsBeautification;
    public SaveBuildComponentPumpJack[] SaveBuildComponentsPumpJack;
    public SaveBuildComponentTable[] SaveBuildComponentsTable;
    public SaveBuildComponentTurret[] SaveBuildComponentsTurret;
    public SaveBuildComponentLightningProtector[] SaveBuildComponentsLightningProtector;
    public SaveBuildComponentTestTarget[] SaveBuildComponentsTestTarget;
    public SaveBuildComponentClothes[] SaveBuildComponentsClothes;
    public SaveBuildComponentBed[] SaveBuildComponentsBed;
    public SaveBuildComponentPowerStorage[] SaveBuildComponentsPowerStorage;
    /// <summary>
    /// From here down, every placed array starts as a zero-length array.
    /// </summary>
    public SaveBuildComponentBattlement[] SaveBuildComponentsBattlement = new SaveBuildComponentBattlement[0];
    public SaveBuildComponentWindow[] SaveBuildComponentsWindow = new SaveBuildComponentWindow[0];

    /// <summary>
    /// SaveBuildComponentSolarGenerator derives from the power generator save, but solar generators
    /// get their own array on the next line.
    /// </summary>
    public SaveBuildComponentPowerGenerator[] SaveBuildComponentsPowerGenerator = new SaveBuildComponentPowerGenerator[0];
    public SaveBuildComponentSolarGenerator[] SaveBuildComponentsSolarGenerator = new SaveBuildComponentSolarGenerator[0];
    public SaveBuildComponentDisposal[] SaveBuildComponentsDisposal = new SaveBuildComponentDisposal[0];
    public SaveBuildComponentReactorComponent[] SaveBuildComponentsReactorComponent = new SaveBuildComponentReactorComponent[0];
    /// <summary>
    /// Wind turbine saves derive from SaveBuildComponentConsumer and so carry fuel info as well.
    /// </summary>
    public SaveBuildComponentWindTurbine[] SaveBuildComponentsWindTurbine = new SaveBuildComponentWindTurbine[0];
    public SaveBuildComponentPowerSwitch[] SaveBuildComponentsPowerSwitch = new SaveBuildComponentPowerSwitch[0];
    public SaveBuildComponentPowerCableMPConnector[] SaveBuildComponentsPowerCableMPConnector = new SaveBuildComponentPowerCableMPConnector[0];
    public SaveBuildComponentChimney[] SaveBuildComponentsChimney = new SaveBuildComponentChimney[0];
    public SaveBuildComponentVentilation[] SaveBuildComponentsVentilation = new SaveBuildComponentVentilation[0];
    public SaveBuildComponentCooling[] SaveBuildComponentsCooling = new SaveBuildComponentCooling[0];
    /// <summary>
    /// Holds SaveBuildComponentResourceScanner entries under a MineralResourceSensor name, matching
    /// its Pre counterpart saveBuildComponentsPreMineralResourceSensor.
    /// </summary>
    public SaveBuildComponentResourceScanner[] saveBuildComponentsMineralResourceSensor = new SaveBuildComponentResourceScanner[0];
    public SaveBuildComponentArtillery[] saveBuildComponentsArtillery = new SaveBuildComponentArtillery[0];
    /// <summary>
    /// Grave entries keep a progress controller that starts null and the name of the buried
    /// creature.
    /// </summary>
    public SaveBuildComponentGrave[] SaveBuildComponentsGrave = new SaveBuildComponentGrave[0];
    /// <summary>
    /// Each feeder entry carries its own list of SaveFeederSlot usage counts.
    /// </summary>
    public SaveBuildComponentFeeder[] SaveBuildComponentsFeeder = new SaveBuildComponentFeeder[0];
    /// <summary>
    /// Animal cage entries start with their locked animal, taming item and preferred NPC IDs at -1.
    /// </summary>
    public SaveBuildComponentAnimalCage[] SaveBuildComponentsAnimalCage = new SaveBuildComponentAnimalCage[0];
    public SaveBuildComponentWeatherForecastMachine[] SaveBuildComponentsWeatherForecastMachine = new SaveBuildComponentWeatherForecastMachine[0];
    public SaveBuildComponentSprinkler[] SaveBuildComponentsSprinkler = new SaveBuildComponentSprinkler[0];
    public SaveBuildComponentColonyStone[] SaveBuildComponentsColonyStone = new SaveBuildComponentColonyStone[0];
    public SaveBuildComponentResourceBurner[] SaveBuildComponentsResourceBurner = new SaveBuildComponentResourceBurner[0];
    public SaveBuildComponentNest[] SaveBuildComponentsNest = new SaveBuildComponentNest[0];
    public SaveBuildComponentNoticeBoard[] SaveBuildComponentsNoticeBoard = new SaveBuildComponentNoticeBoard[0];
    public SaveBuildComponentEntertainment[] SaveBuildComponentsEntertainment = new SaveBuildComponentEntertainment[0];
    public SaveBuildComponentOnWall[] SaveBuildComponentsOnWall = new SaveBuildComponentOnWall[0];
    public SaveBuildComponentGatheringPoint[] SaveBuildComponentsGatheringPoint = new SaveBuildComponentGatheringPoint[0];
    public SaveBuildComponentInteraction[] SaveBuildComponentsInteraction = new SaveBuildComponentInteraction[0];
    public SaveBuildComponentRadioComponent[] SaveBuildComponentsRadioComponent = new SaveBuildComponentRadioComponent[0];
    /// <summary>
    /// Named SaveBuildComponentsSpaceProgam, while the Pre array for the same kind is
    /// SaveBuildComponentsPreSpaceProgram.
    /// </summary>
    public SaveBuildComponentSpaceProgram[] SaveBuildComponentsSpaceProgam = new SaveBuildComponentSpaceProgram[0];  
}
