/*
 * Declares serializable data records, grouped by region, for build settings, component settings,
 * audio, clothing, item stacks and terrain plants, trees and grass. The records share no state and
 * keep almost no behaviour; larger records hold smaller ones by reference or in lists. For
 * example, a PSIBuildModules holds fuel and produce lists plus three power records, and repair,
 * weather and burn records each keep a list of PSIBCEffectTypeInfo thresholds. Defaults come from
 * field initializers and constructors, and Unity's serializer overwrites serialized fields with
 * stored values when an asset loads. The few methods build audio records, resolve audio keys into
 * clips, copy item stacks, test a function record and map clothing keys to an enum.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

#region PSIBuildGeneral
[System.Serializable]
public partial class PSIBuildGeneral
{
    public BuildingManager.BUILD_TYPE_TYPE BuildTypeArea;
    public BuildingManager.FURNITURE_TYPE FurnitureType;           
    public GameObject PrefabBuildMode;
    public GameObject PrefabBuildComponentPre;        
    public GameObject PrefabBuildComponent;  
    public BuildingManager.BUILD_TYPE_SECTION BuildTypeSection;
    public BuildingManager.BUILD_TYPE_WINDOW_SECTION BuildTypeWindowSection;
    public BuildingManager.BUILD_TYPE_FURNITURE_SECTION BuildTypeCraftSection;
    public BuildingManager.BUILD_TYPE_ENTERTAINMENT_SECTION BuildTypeFurnitureSection;
    public BuildingManager.BUILD_TYPE_POWER_SECTION BuildTypePowerSection;
    public BuildingManager.BUILD_TYPE_DEFENCE_SECTION BuildTypeDefenceSection; 
    public BuildingManager.BUILD_TYPE_ANIMALS_SECTION BuildTypeAnimalsSection;
    public bool IsNeedingAndBlockingTerrain;
    public int MaxUnitsPerPlayer;       
    public bool IsBlockAccessPoints;
    public bool IsItemClearFromAccessPointsAllowed;
    public BuildComponent.CONSTRUCTION_MATERIAL ConstructionMaterial;
    public BuildComponent.FENCE_MATERIAL FenceMaterial;            
    public bool IsMoveAllowed; 
    public bool IsRequireNonBurnedGround;

    /// <summary>
    /// Sets the starting values of a new record: OffSet becomes (0.5, 0, 0.5), and the info,
    /// job-select, select and aiming icon positions all start one unit up at (0, 1, 0).
    /// MaxUnitsPerPlayer starts at -1 instead of the int default 0, and IsRequireNonBurnedGround
    /// starts true. Every other field keeps its C# default of false, 0 or null.
    /// </summary>
    public PSIBuildGeneral()
    {
        OffSet = new UnityEngine.Vector3(0.5f, 0f, 0.5f);
        PositionInfoIcon = new UnityEngine.Vector3(0, 1, 0);       
        PositionJobSelect = new UnityEngine.Vector3(0, 1, 0);
        PositionSelectIcon = new UnityEngine.Vector3(0, 1, 0);
        PositionAimingIcon = new UnityEngine.Vector3(0, 1, 0);        
        MaxUnitsPerPlayer = -1;
        IsRequireNonBurnedGround = true;
    }
}
  
#endregion

#region PSIBuildBlockInfo
[System.Serializable]
public class PSIBuildBlockInfo
    {    
    public bool IsRemovingPlants;
    public bool IsRemovingGrass;
    /// <summary>
    /// An integer vector, so each axis holds a whole number; it defaults to (0, 0, 0), just as both
    /// removal flags default to false.
    /// </summary>
    public UnityEngine.Vector3Int GrassRemoveArea;    
}
#endregion

#region PSIBuildMaterial
/// <summary>
/// Holds two parallel slots, suffixed 0 and 1, each with a material id, a colour id and an icon
/// sprite. UsedMaterials is a separate count that this class does not check against the slots.
/// </summary>
[System.Serializable]
public class PSIBuildMaterial
{
    public int MaterialID0;
    public int MaterialID1;
    public int ColorID0;
    public int ColorID1;
    public int UsedMaterials;
    public UnityEngine.Sprite SpriteIconMat0;
    public UnityEngine.Sprite SpriteIconMat1;
    public string TMaterialType0;
}
#endregion

#region Re-write BuildComponent.cs
#region FAIL
#region PSIBuildInfo
/// <summary>
/// By default a build takes 5 time units and 25 skill, has AI priority 1 and starts with an empty,
/// non-null required-item list. DestroyTime stays 0 unless set.
/// </summary>
[System.Serializable]
public class PSIBuildInfo
{    
    public float DestroyTime;
    public float BuildTime = 5;
    public int SkillValue = 25;
    public System.Collections.Generic.List<PSIItemUnit> RequiredItemUnits = new List<PSIItemUnit>();
    public int AIPriority = 1;
}
#endregion

#region PSIBuildFailInfo
/// <summary>
/// By default the fail chance runs from MinChanceOfFail 0 to MaxChanceOfFail 0.95, with
/// MaxSkillLevel 10, DownFactor 3.5 and LostItemsFactor 0.5. No method here clamps these values or
/// relates them to each other.
/// </summary>
[System.Serializable]
public class PSIBuildFailInfo
{
    public float MinChanceOfFail;
    public int MaxSkillLevel = 10;
    public float DownFactor = 3.5f;
    public float MaxChanceOfFail = 0.95f;
    public float LostItemsFactor = 0.5f;
}
#endregion
#endregion

#region REPAIR
#region PSIBuildRepairInfo
/// <summary>
/// Both lists are created empty, so a record made in code never holds null lists. RepairSpeed
/// defaults to 1 and RepairInvalidTime to 10.
/// </summary>
[System.Serializable]
public class PSIBuildRepairInfo
{    
    public float RepairSpeed = 1;
    public float RepairInvalidTime = 10;    
    public List<PSIBCEffectTypeInfo> PSIBCEffectTypeInfos = new List<PSIBCEffectTypeInfo>();
    public System.Collections.Generic.List<PSIBuildRepairStageInfo> PSIBuildRepairStageInfos = new List<PSIBuildRepairStageInfo>();
}
#endregion

#region PSIBuildRepairStageInfo
/// <summary>
/// Each stage pairs one threshold with its own item list. The stages stay in whatever order the
/// serialized list holds, since nothing here sorts them.
/// </summary>
[System.Serializable]
public class PSIBuildRepairStageInfo
{    
    public float WhenValueLower;
    public System.Collections.Generic.List<PSIItemUnit> RequiredItemUnits = new List<PSIItemUnit>();    
}
#endregion
#endregion

#region WEATHER
#region PSIBuildWeatherInfo
/// <summary>
/// Both flags default to false, and the effect list is created empty.
/// </summary>
[System.Serializable]
public class PSIBuildWeatherInfo
{
    public bool IsActive;
    public bool IsShortCircuitRisk;
    public List<PSIBCEffectTypeInfo> PSIBCEffectTypeInfos = new List<PSIBCEffectTypeInfo>();
}
#endregion

#region PSIBCEffectTypeInfo
/// <summary>
/// A shared record used in the lists of PSIBuildRepairInfo, PSIBuildWeatherInfo and PSIBCMBurnInfo.
/// Each entry pairs a threshold with an effect type and a magnitude, so a change to this class
/// reaches all three owners.
/// </summary>
[System.Serializable]
public class PSIBCEffectTypeInfo
{
    public float WhenValueLower;
    public BuildComponent.BC_EFFECT_TYPE EffectType;
    public float Value;
}
#endregion
#endregion

#region STATUS
#region PSIBuildStatus
[System.Serializable]
public partial class PSIBuildStatus
{
    /// <summary>
    /// A new status starts at 300 health with the lightning strike position at the origin. The
    /// blocking and reset flags start false and the strike probability starts at 0.
    /// </summary>
    public PSIBuildStatus()
    {
        Health = 300;
        LightningStrikePosition = new UnityEngine.Vector3(0,0,0);
    }

    public float Health;
    public bool IsDestroyBlocked;
    public float LightningStrikeProbablity;
    public bool IsResetHealthOnLoad;
}
#endregion
#endregion

#region ATTACK REACT
#region PSIBuildAttackReactInfo
[System.Serializable]
public class PSIBuildAttackReactInfo
{
    public bool IsActiveMelee;
    /// <summary>
    /// Created eagerly, so the nested melee record exists even when IsActiveMelee is false.
    /// </summary>
    public PSICombatInfoMelee PSICombatInfoMelee = new PSICombatInfoMelee();    
}
#endregion
#endregion

#region ROOM INFOS
#region PSIBuildRoomInfo
    [System.Serializable]
    public class PSIBuildRoomInfo
    {        
        public float BeautyFactor;
        public float DemoralizeFactor;
    }
#endregion
#endregion

#region CRAFT INFOS
#region PSIBuildCraftInfo
    [System.Serializable]
    public class PSIBuildCraftInfo
    {
        public bool IsOnlySpoilingCreatureAllowed;
        public List<int> ItemIdsToCraft = new List<int>();
        public List<int> ItemIdsToUpgrade = new List<int>();
        public List<int> ItemIdsToDismantle = new List<int>();
        public int SpawnItemSlotIndexOffSet;
        public float CraftSpeedAdd;
        public float CookingSpeedAdd;
        public int MaxUpgradeLevel;
    }
#endregion
#endregion

#region RESOURCE BURN INFOS
[System.Serializable]
public class PSIBuildResourceBurnInfo
{
    /// <summary>
    /// Starts at 1 rather than the int default 0.
    /// </summary>
    public int Level = 1;
}
#endregion

#region NOTICE BOARD INFOS
#region PSIBuildNoticeBoardInfo
/// <summary>
/// Declares no members, so every instance is interchangeable and carries no data of its own.
/// PSIBuildOnWallPictureInfo, PSIBuildGatheringPointInfo, PSIBuildRadioComponentInfo and the other
/// empty classes below have the same shape.
/// </summary>
[System.Serializable]
public class PSIBuildNoticeBoardInfo
{
}
#endregion
#endregion

#region ENTERTAINEMENT INFOS
#region PSIBuildEntertainmentInfo
[System.Serializable]
public class PSIBuildEntertainmentInfo
{
    /// <summary>
    /// A nested slot record. Both event timers default to 10 and EventItemID defaults to -1, while
    /// TimePlayDefault and SMIDWhenFinishedDefault stay 0.
    /// </summary>
    [System.Serializable]
    public class PSICardTableSlot
    {
        public string Title;
        public int ID;
        public UnityEngine.Sprite SpriteIcon;
        public bool IsDisableMeshWhenNpcLinked;        
        public float TimePlayDefault;
        public int SMIDWhenFinishedDefault;
        public float EventTriggerTime = 10;
        public float EventAfterBlockedTime = 10;
        public int EventItemID = -1;
    }

    public BuildComponentEntertainment.ENTERTAINMENT_TYPE EntertainmentType;
    public UnityEngine.Sprite SpriteJobValid;
    public UnityEngine.Sprite SpriteJobInvalid;    
    public float EntertainmentValue = 1;
    /// <summary>
    /// Created empty; every element is a separate PSICardTableSlot instance, and EntertainmentValue
    /// defaults to 1.
    /// </summary>
    public List<PSIBuildEntertainmentInfo.PSICardTableSlot> PSICardTableSlots = new List<PSIBuildEntertainmentInfo.PSICardTableSlot>();
}
#endregion
#endregion

#region ON WALL PICTURE INFOS
#region PSIBuildOnWallPictureInfo
[System.Serializable]
public class PSIBuildOnWallPictureInfo
{
}
#endregion
#endregion

#region Gathering Point INFOS
#region PSIBuildGatheringPointInfo
[System.Serializable]
public class PSIBuildGatheringPointInfo
{    
}
#endregion
#endregion

#region INTERACTION INFOS
#region PSIBuildInteractionInfo
[System.Serializable]
public class PSIBuildInteractionInfo
{
    public float PriceInfluence;
}
#endregion
#endregion

#region RadioComponent INFOS
#region PSIBuildRadioComponentInfo
[System.Serializable]
public class PSIBuildRadioComponentInfo
{
}
#endregion
#endregion

#region SpaceProgram INFOS
#region PSIBuildSpaceProgramInfo
/// <summary>
/// All five sub-records are created eagerly, so none is null on a freshly built instance. The three
/// module fields share one class but each holds its own instance.
/// </summary>
[System.Serializable]
public class PSIBuildSpaceProgramInfo
{
    public PSIBuildSpaceProgramBuildModuleInfo PSIBuildSpaceProgramBuildModuleInfoThrusters = new PSIBuildSpaceProgramBuildModuleInfo();
    public PSIBuildSpaceProgramBuildModuleInfo PSIBuildSpaceProgramBuildModuleInfoSupplyModule = new PSIBuildSpaceProgramBuildModuleInfo();    
    public PSIBuildSpaceProgramBuildModuleInfo PSIBuildSpaceProgramBuildModuleInfoCockpit = new PSIBuildSpaceProgramBuildModuleInfo();
    public PSIBuildSpaceProgramRefuelInfo PSIBuildSpaceProgramRefuelUpInfo = new PSIBuildSpaceProgramRefuelInfo();
    public PSIBuildSpaceProgramTestPrepareInfo PSIBuildSpaceProgramTestPrepareInfo = new PSIBuildSpaceProgramTestPrepareInfo();
}

#region PSIBuildSpaceProgramBuildModuleInfo
/// <summary>
/// By default a module has 10 build steps, 50 skill points per step and related tech id 1.
/// BuildTimePerStep is written as 2 * 60, which evaluates to 120.
/// </summary>
[System.Serializable]
public class PSIBuildSpaceProgramBuildModuleInfo
{
    public string Title;
    public UnityEngine.Sprite SpriteItem;        
    public UnityEngine.Sprite SpriteJobIconValid;
    public UnityEngine.Sprite SpriteJobIconInvalid;
    public int RelatedTechID = 1;
    public List<PSIItemUnit> RequiredItemUnits = new List<PSIItemUnit>();
    public List<PSIBuildSpaceProgramBuildModulePrefabInfo> PSIBuildSpaceProgramBuildModulePrefabInfos = new List<PSIBuildSpaceProgramBuildModulePrefabInfo>();
    public int BuildSteps = 10;
    public float BuildTimePerStep = 2 * 60;
    public int SkillPointsPerStep = 50;        
}

#region PSIBuildSpaceProgramBuildModulePrefabInfo
/// <summary>
/// Pairs one prefab with the number of build steps attached to it. Each module keeps its own list
/// of these pairs.
/// </summary>
[System.Serializable]
public class PSIBuildSpaceProgramBuildModulePrefabInfo
{
    public GameObject Prefab;
    public int RequiredBuildSteps;
}
#endregion

#endregion

#region PSIBuildSpaceProgramRefuelInfo
/// <summary>
/// Keeps separate item lists and icon pairs for thrusters and supplies, with one shared RefuelTime
/// that defaults to 10.
/// </summary>
[System.Serializable]
public class PSIBuildSpaceProgramRefuelInfo
{        
    public UnityEngine.Sprite SpriteJobIconValidThrusters;
    public UnityEngine.Sprite SpriteJobIconInvalidThrusters;
    public UnityEngine.Sprite SpriteJobIconValidSupplies;
    public UnityEngine.Sprite SpriteJobIconInvalidSupplies;
    public float RefuelTime = 10;
    public List<PSIItemUnit> RequiredItemUnitsThrusters = new List<PSIItemUnit>();
    public List<PSIItemUnit> RequiredItemUnitsSupplies = new List<PSIItemUnit>();
}
#endregion

#region PSIBuildSpaceProgramTestPrepareInfo
/// <summary>
/// Both ids default to 1 rather than 0.
/// </summary>
[System.Serializable]
public class PSIBuildSpaceProgramTestPrepareInfo
{
    public int RelatedBuildComponentID = 1;
    public int RelatedTechID = 1;    
}
#endregion

#endregion
#endregion

#region COMPONENTS
#region Re-write Component BC_Disposal
#region PSIBuildComponentDisposal
    [System.Serializable]
    public class PSIBuildComponentDisposal
    {
        public int SlotCount;
        public float DecayMultiplier;
    }
    #endregion
#endregion

#region Re-write Component BC_FENCE
#region PSIBuildComponentFence
/// <summary>
/// Has the same field layout as PSIBuildComponentBattlement, including three mesh keys, and caps
/// the count per chunk at 1024 by default.
/// </summary>
[System.Serializable]
public class PSIBuildComponentFence
    {
    public bool IsUsingMesh2;
    public string MeshKey;
    public string MeshKey2;
    public string MeshKeyBM;
    public int MaxFencesPerChunk = 1024;
    }
#endregion
#endregion

#region Re-write Component BC_BATTLEMENT
#region PSIBuildComponentBattlement
[System.Serializable]
public class PSIBuildComponentBattlement
    {
    public bool IsUsingMesh2;
    public string MeshKey;
    public string MeshKey2;
    public string MeshKeyBM;
    public int MaxBattlementsPerChunk = 1024;
    }
#endregion
#endregion

#region Re-write Component BC_COVER
#region PSIBuildComponentCoverInfo
/// <summary>
/// By default, the border distance bounds run from 1.8 to 4.8 and the block probability bounds from
/// 0.1 to 0.5. DefenceValueRange is 75 and DamageReduction is 50.
/// </summary>
[System.Serializable]
public class PSIBuildComponentCoverInfo
{
    public float DefenceValueRange = 75;
    public float DamageReduction = 50;    
    public float MinDistBorder = 1.8f;
    public float MaxDistBorder = 4.8f;
    public float MinBlockProbability = 0.1f;
    public float MaxBlockProbability = 0.5f;
}
#endregion
#endregion

#region Re-write Component BC_REACTORCOMPONENT
#region PSIBuildComponentReactorComponent
/// <summary>
/// Holds two parallel sets of explosion, radiation source and radiation explosion records, one
/// suffixed Damaged and one suffixed Exploded. All six records, the fuel rod record and the core
/// record are created eagerly.
/// </summary>
[System.Serializable]
public class PSIBuildComponentReactorComponent
    {        
    public BuildReactorManager.COMPONENT_TYPE ComponentType;
    public PSIExplosion PSIExplosionDamaged = new PSIExplosion();
    public PSIRadiationSource PSIRadiationSourceDamaged = new PSIRadiationSource();
    public PSIRadiationExplosion PSIRadiationExplosionDamaged = new PSIRadiationExplosion();
    public PSIExplosion PSIExplosionExploded = new PSIExplosion();
    public PSIRadiationSource PSIRadiationSourceExploded = new PSIRadiationSource();
    public PSIRadiationExplosion PSIRadiationExplosionExploded = new PSIRadiationExplosion();
    /// <summary>
    /// Defaults to 0.5, while the neighbouring temperature factor defaults to 1200.
    /// </summary>
    public float DamageWhenHealthUnder = 0.5f;
    public float TemperatueByDamageFactor = 1200;
    public PSIFuelRodInfo PSIFuelRodInfo = new PSIFuelRodInfo();
    public PSIReactorCore PSIReactorCore = new PSIReactorCore();
    }

#region PSIReactorCore
    /// <summary>
    /// The default temperatures rise in this order: cooling 300, work 500, too-hot-to-refill 700,
    /// alarm 1000, fast alarm and meltdown-imminent both 1700, and max 2000. Heating speed is 100
    /// and cooling speed is 50.
    /// </summary>
    [System.Serializable]
    public class PSIReactorCore
    {    
    public float TemperatureMax = 2000;
    public float TemperatureWork = 500;
    public float TemperatureCoolingRequired = 300;
    public float TemperatureAlarmOn = 1000;
    public float TemperatureAlarmFastOn = 1700;
    public float TemperatureMeltdownImminent = 1700;
    public float TemperatureTooHotToRefill = 700;
    public float SpeedCooling = 50;
    public float SpeedHeatingUp = 100;
}
#endregion

#region PSIFuelRodInfo
    /// <summary>
    /// Every field has no initializer, so a record made in code is all zeros until data is assigned
    /// or deserialized.
    /// </summary>
    [System.Serializable]
    public class PSIFuelRodInfo
    {
    public int ItemIDDefault;
    public int ItemIDAfter;
    public float ConsumeTime;
    public float ChangeLimit;
    public float RefuelLimit;
    public float RefuelTime;
    public float PowerUnits;
    public float PowerUnitsDone;
}
#endregion
#endregion
#endregion

#region Re-write Component BC_BED
#region PSIBuildBedInfo
[System.Serializable]
public class PSIBuildBedInfo
    {
    /// <summary>
    /// Each entry pairs a bed type with a texture asset and a string key. The key is stored as
    /// text, not as a texture reference.
    /// </summary>
    [System.Serializable]
    public class PSIBedTypeInfo
    {
        public BuildComponentBed.BED_TYPE BedType;
        public UnityEngine.Texture2D TextureBedType;
        public string TextureTypeBurned;
    }

    public float HealingFactor;
    public int ComfortLevel;
    public System.Collections.Generic.List<PSIBuildBedInfo.PSIBedTypeInfo> PSIBedTypeInfos = new System.Collections.Generic.List<PSIBuildBedInfo.PSIBedTypeInfo>(); 
}
    #endregion
#endregion

#region Re-write Component BC_TESTTARGET
#region PSIBuildTestTargetInfo
/// <summary>
/// Two independent lists of materials and material type strings. Nothing in this class ties their
/// lengths or orders together.
/// </summary>
[System.Serializable]
public class PSIBuildTestTargetInfo
    {
    public System.Collections.Generic.List<UnityEngine.Material> Materials = new List<Material>();
    public System.Collections.Generic.List<string> MaterialTypes = new List<string>();
    }
#endregion
#endregion

#region Re-write Component BC_DEFENCESTRUCTURE
#region PSIBuildDefenceInfo
[System.Serializable]
public class PSIBuildDefenceInfo
{
    /// <summary>
    /// Defaults to false, and the attribute list is created empty.
    /// </summary>
    public bool IsRequirePower;
    public List<NpcAttributeInfo> NpcAttributeInfos = new List<NpcAttributeInfo>();
}
#endregion
#endregion

#region Re-write Component BC_TURRET
#region PSIBuildComponentTurret
    [System.Serializable]
    public class PSIBuildComponentTurret
    {
    }
#endregion
#endregion

#region Re-write Component BC_FEEDER
#region PSIBuildComponentFeeder
/// <summary>
/// RefillTime defaults to 20; MaxCount, TrustValue and ActionPoints stay 0 until set.
/// </summary>
[System.Serializable]
public class PSIBuildComponentFeeder
    {        
        public List<int> FoodItemIDs = new List<int>(); 
        public int MaxCount;
        public float TrustValue;
        public float ActionPoints;
        public float RefillTime = 20;
    }
#endregion
#endregion

#region Re-write Component BC_ANIMALCAGE
#region PSIBuildComponentAnimalCage
[System.Serializable]
public class PSIBuildComponentAnimalCage
    {
        public List<int> AllowedCreaturesToLure = new List<int>();
        /// <summary>
        /// Defaults to 15, and the allowed-creature id list starts empty.
        /// </summary>
        public float MaxLureRange = 15;
    }
#endregion
#endregion

#region Re-write Component BC_GRAVE
#region PSIBuildComponentGrave
[System.Serializable]
public class PSIBuildComponentGrave
    {        
        public BuildComponentGrave.GRAVE_TYPE GraveType;
    }
#endregion
#endregion

#region Re-write Component BC_WEATHERFORECASTMACHINE
#region PSIBuildComponentWeatherForecastMachine
[System.Serializable]
public class PSIBuildComponentWeatherForecastMachine
    {
    }
#endregion
#endregion

#region Re-write Component BC_SPRINKLER
#region PSIBuildComponentSprinkler
/// <summary>
/// By default, SprinklePlantRange is 3, SprinklerRounds is 3, fertilizer loading takes 20 and
/// sprinkler loading takes 10. SprinkleDayTime is 14.
/// </summary>
[System.Serializable]
public class PSIBuildComponentSprinkler
    {
        public Vector3 SprinklePoint;
        public float VisRange;
        public float VisHeight;
        public int SprinklePlantRange = 3;
        /// <summary>
        /// 24 * 6 evaluates to 144.
        /// </summary>
        public float SprinklePlantGrowTimeReduce = 24 * 6;
        public float LoadFerilizerTime = 20;
        public float LoadSprinklerTime = 10;
        public int SprinklerRounds = 3;
        public int SprinkleDayTime = 14;
        /// <summary>
        /// 1f / 8f is float division and gives 0.125; written with int operands, 1 / 8 would give
        /// 0.
        /// </summary>
        public float PlantGrowSpeedEstimated = 1f / 8f; // Take 8 days 
    }
#endregion
#endregion

#region Re-write Component BC_COLONYSTONE
#region PSIBuildComponentColonyStone
/// <summary>
/// Has the same single field and default of 1 as PSIBuildComponentNest.
/// </summary>
[System.Serializable]
public class PSIBuildComponentColonyStone
    {        
        public int MinColonistRequired = 1;
    }
#endregion
#endregion

#region Re-write Component BC_NEST
#region PSIBuildComponentNest
[System.Serializable]
public class PSIBuildComponentNest
    {        
        public int MinColonistRequired = 1;
    }
#endregion
#endregion

#region Re-write Component BC_ARTILLERY
#region PSIBuildComponentArtillery
[System.Serializable]
public class PSIBuildComponentArtillery
    {
    }
#endregion
#endregion

#region Re-write Component BC_LIGHTNINGPROTECTOR
#region PSIBuildComponentLightningProtector
/// <summary>
/// By default, protection range is 15, protection probability is 0.75 and the visualization circle
/// height is 0.4. ProtectionHeight and both points stay zero.
/// </summary>
[System.Serializable]
public class PSIBuildComponentLightningProtector
    {        
        public BuildComponentLightningProtector.TYPE Type;
        public Vector3 ProtectionPoint;
        public Vector3 ImpactPoint;
        public float ProtectionHeight;
        public float ProtectionRange = 15f;
        public float ProtectionProbability = 0.75f;
        public float VizualizationCircleHeight = 0.4f;
    }
#endregion
#endregion
#endregion
#endregion

#region Re-write BuildingManager.cs

#region PSIWeaponArtilleryInfo
[System.Serializable]
public class PSIWeaponArtilleryInfo
    {
    public float AimingTime;
    public float ReloadingTime;
    public float ShootAccuracy;    
    /// <summary>
    /// Built through the PSIAudioInfo constructor, so its clip lists exist and its defaults apply
    /// before any data is loaded.
    /// </summary>
    public PSIAudioInfo PSIAudioInfoShot = new PSIAudioInfo();
    }
#endregion

#region PSIBuildDoorInfo
[System.Serializable]
public class PSIBuildDoorInfo
    {        
    }
#endregion
#endregion 

#region Re-write AudioManager.cs
#region PSIAudioInfo
[System.Serializable]
public partial class PSIAudioInfo
{
    /// <summary>
    /// A new audio record has volume 1, range (5, 45), speed reaction on, and empty key and clip
    /// lists. IsGlobal and IsLoop stay false, and AMG keeps its enum default.
    /// </summary>
    public PSIAudioInfo()
    {
        Volume = 1.0f;        
        Range = new Vector2(5,45);
        IsReactingToSpeed = true;
        TAudioClipKeys = new List<string>();
        TAudioClips = new List<TAudioClip>();
    }

    public List<string> TAudioClipKeys;
    public List<TAudioClip> TAudioClips;    
    public float Volume;    
    public bool IsReactingToSpeed;    
    public bool IsGlobal;
    public bool IsLoop;    
    public AudioManager.AMG AMG;
    
    /// <summary>
    /// Returns a new record with constructor defaults whose clip list holds just the given clip.
    /// </summary>
    public static PSIAudioInfo Default(TAudioClip t)
    {
        PSIAudioInfo audioInfo = new PSIAudioInfo();
        audioInfo.TAudioClips.Add(t);
        return audioInfo;
    }
    /// <summary>
    /// Same as Default, except that speed reaction is turned off and the record is marked global.
    /// </summary>
    public static PSIAudioInfo DefaultGlobal(TAudioClip t)
    {
        PSIAudioInfo audioInfo = new PSIAudioInfo();
        audioInfo.TAudioClips.Add(t);
        audioInfo.IsReactingToSpeed = false;
        audioInfo.IsGlobal = true;
        return audioInfo;
    }
    
    /// <summary>
    /// Resolves each key in order through AudioManager and appends the result to TAudioClips
    /// without clearing the list first. Clips already present are kept, so a second call appends
    /// every resolved clip again. An empty key list leaves TAudioClips unchanged.
    /// </summary>
    public void ConvertKeys()
    {
        foreach (string AudioClipKey in TAudioClipKeys)
        {
            TAudioClips.Add(AudioManager.GetTAudioClipByKey(AudioClipKey));
        }
    }
}
#endregion
#endregion



#region PSIBuildWindowInfo
[System.Serializable]
public class PSIBuildWindowInfo
    {
    }
#endregion

#region Re-write Component BC_SCIENCE
#region PSIBuildScienceInfo
[System.Serializable]
public class PSIBuildScienceInfo
    {        
        public int ScienceTypeID;
    }
#endregion
#endregion

#region Re-write Component BC_MODULE
#region PSIBuildModules
/// <summary>
/// The fuel and produce lists start empty, but the generator, battery and consumer records have no
/// initializer. On a record made in code those three stay null until they are assigned or
/// deserialized.
/// </summary>
[System.Serializable]
public class PSIBuildModules
{
    public List<PSIBuildFuelInfo> PSIBuildFuelInfos = new List<PSIBuildFuelInfo>();    
    public List<PSIProduceInfo> PSIProduceInfos = new List<PSIProduceInfo>();        
    public PSIMBuildPowerGeneratorInfo PSIMBuildPowerGeneratorInfo;
    public PSIMBuildPowerBatteryInfo PSIMBuildPowerBatteryInfo;
    public PSIMBuildPowerConsumerInfo PSIMBuildPowerConsumerInfo;
    public bool IsOverLoadBlocked;    
    public bool IsSwitchStatePossible;
    public bool IsCreateUIIconPanel;
    public bool IsForbidAllowed;
    public bool IsTurnOnOffOnBuildAccessPointsAllowed;
}

#region PSIProduceInfo
    /// <summary>
    /// Every field starts at zero or its enum default until set.
    /// </summary>
    [System.Serializable]
    public class PSIProduceInfo
    {    
    public int ItemID;
    public int MaxCount;
    public float ProduceTime;
    public float LootTime;
    public float ThresholdTriggerLootFactor;
    public BCMProduceController.TYPE Type;
    }
#endregion
#region PSIBCMBurnInfo
/// <summary>
/// TexKey and TexKey2 default to the four-letter string "null", not a null reference, so a null
/// check on them passes. CleaningTime defaults to 5, and the effect list starts empty.
/// </summary>
[System.Serializable]
public class PSIBCMBurnInfo
    {        
    public UnityEngine.Material MaterialBurned;
    public UnityEngine.Material MaterialBurned2;
    public string TexKey = "null";
    public string TexKey2 = "null";
    public float MaxFireDamageFactor;
    public float BurnEffectFactor;
    public bool IsSetGroundOnFire;
    public float CleaningTime = 5;
    public List<PSIBCEffectTypeInfo> PSIBCEffectTypeInfos = new List<PSIBCEffectTypeInfo>();
    }
#endregion

#region PSIBuildFuelInfo
[System.Serializable]
public class PSIBuildFuelInfo
{    
    public int ItemID;
    public int MaxCount;    
    public float FullConsumeTime;    
    public BCMFuelController.TYPE Type;
    /// <summary>
    /// Starts at 1, while ItemID, MaxCount and FullConsumeTime stay 0.
    /// </summary>
    public int RefillCountInit = 1;    
}
#endregion

#region PSIMBuildPowerGeneratorInfo
[System.Serializable]
public class PSIMBuildPowerGeneratorInfo
    {
    public BCMPowerGeneratorController.TYPE Type;
    public float ProducingUnits;
    public bool IsPowerOnOffBlocked;
    }

    /// <summary>
    /// BlockFireSpreadProbability defaults to 1 and BurnValue to 0.
    /// </summary>
    [System.Serializable]
    public class PSIFireBurnInfo
{
    public float BurnValue;
    public float BlockFireSpreadProbability = 1;
}


    #endregion

    #region PSIMBuildPowerBatteryInfo
    [System.Serializable]
    public class PSIMBuildPowerBatteryInfo
    {
    public float MaxUnits;    
    }
#endregion

#region PSIMBuildPowerConsumerInfo
/// <summary>
/// IsPowerOnOffBlocked is also a field of PSIMBuildPowerGeneratorInfo; each record keeps its own
/// copy.
/// </summary>
[System.Serializable]
public class PSIMBuildPowerConsumerInfo
    {
    public float RequiredUnits;
    public bool IsPowerOnOffBlocked;
    }
#endregion

#region PSIMBuildJobPreferInfo
/// <summary>
/// Both job preferences default to 100.
/// </summary>
[System.Serializable]
public class PSIMBuildJobPreferInfo
    {
    public int JobPreferCooking = 100;
    public int JobPreferCrafting = 100;    
    }
#endregion
#endregion
#endregion

#region Re-write Component BC_FUNCTION
#region PSIBuildFunctionInfo
[System.Serializable]
public class PSIBuildFunctionInfo
    {
    public float MinValue;
    public float Factor;    
    /// <summary>
    /// Reports true only when Factor is strictly positive, so 0 or a negative factor counts as
    /// inactive; MinValue is not consulted. For example, Factor 0.5 gives true and Factor 0 gives
    /// false.
    /// </summary>
    public bool IsActive()
    {
        return Factor > 0;
    }
}

#endregion
#endregion



#region EXPLOSION
#region PSIBuildExplosionInfo
/// <summary>
/// PSIExplosion has no initializer, so it is null on a record made in code even when IsActive is
/// true.
/// </summary>
[System.Serializable]
public class PSIBuildExplosionInfo
{
    public bool IsActive;
    public Vector3 Position;
    public float PropabilityByLightingStrike;
    public PSIExplosion PSIExplosion;
}
#endregion
#endregion

#region AREAMAP
#region PropertyStructItemBuildComponentWall
/// <summary>
/// Holds one wall index for each side in the order front, right, back, left. It also holds one
/// corner material for each pair of adjacent sides in that order, ending with left-front.
/// </summary>
[System.Serializable]
public class PropertyStructItemBuildComponentWall
{
    public int WallIndexFront;
    public int WallIndexRight;
    public int WallIndexBack;
    public int WallIndexLeft;
    public int CornerMatFrontRight;
    public int CornerMatRightBack;
    public int CornerMatBackLeft;
    public int CornerMatLeftFront;
    public BuildingManager.WALL_TYPE WallType;
}
#endregion

#region PropertyStructItemBuildComponentStair
/// <summary>
/// Holds two mesh references and a stair type; either mesh may be left unassigned.
/// </summary>
[System.Serializable]
public class PropertyStructItemBuildComponentStair
{
    public BuildingManager.STAIR_TYPE StairType;
    public UnityEngine.Mesh Mesh;
    public UnityEngine.Mesh MeshT;
}
#endregion
#endregion      

#region PSIBuildComponentDeepDrilling
[System.Serializable]
public class PSIBuildComponentDeepDrilling
{
    /// <summary>
    /// Stored as a long, while most other time fields in this document are floats.
    /// </summary>
    public long TimeRequired;
    public int MaxCount;
    public TerrainMineralResourceManager.TYPE Type;
    public UnityEngine.Mesh MeshPipeH1;
    public UnityEngine.Mesh MeshPipeH2;
    public UnityEngine.Mesh MeshPipeH3;
}
#endregion 

#region PSIBuildComponentResourceScanner
/// <summary>
/// TimeModifiers and PowerUnitsRequired have no initializer, so they start null on a record made in
/// code. Nothing here ties their lengths together.
/// </summary>
[System.Serializable]
public class PSIBuildComponentResourceScanner
{
    public int MaxRadius;
    public float TimeGeneral;
    public List<float> TimeModifiers;    
    public List<float> PowerUnitsRequired;
    public float PowerUnitsRequiredFinished;    
}
#endregion 
    #region PSIClothesGeneral
[System.Serializable]
public class PSIClothesGeneral
    {
    /// <summary>
    /// Explicit int values run from NULL = 0 to HAIR = 6, so casting to int gives stable numbers.
    /// </summary>
    public enum CLOTHES_TYPE : int
    {
        NULL = 0,
        TROUSERS = 1,
        SHIRT = 2,
        COAT = 3,
        HEAD = 4,
        SPECIAL = 5,
        HAIR = 6
    }      
    
    /// <summary>
    /// A new record starts as TROUSERS rather than the enum's zero value NULL.
    /// </summary>
    public PSIClothesGeneral.CLOTHES_TYPE ClothesType = PSIClothesGeneral.CLOTHES_TYPE.TROUSERS;
    public GameObject PrefabClothes;    
    public UnityEngine.Sprite SpriteSprite;
    public UnityEngine.Texture TextureSprite;
    public UnityEngine.Texture TextureBodyNormal;
    public UnityEngine.Texture TextureBodyMask;
    public UnityEngine.Texture TextureBodyDestroyed00;
    public List<UnityEngine.Texture2D> TexturedBloodEffects = new List<UnityEngine.Texture2D>();
    /// <summary>
    /// ColorsCount defaults to 1, and the preferred index and color key lists start empty and
    /// independent.
    /// </summary>
    public int ColorsCount = 1;
    public List<int> PreferedStartColorIndices = new List<int>();
    public List<string> ColorKeys = new List<string>();
    public bool IsDisableTextureColor;    
    public bool IsUseColorMask;    
    public bool IsGlasses;

    /// <summary>
    /// Compares the key by exact, case-sensitive string equality against five lowercase keys. Any
    /// other input, including "Trousers" or a null key, falls through to NULL; for example, "coat"
    /// gives COAT.
    /// </summary>
    public static PSIClothesGeneral.CLOTHES_TYPE GetTypeFromKey(string key)
    {
        if (key == "trousers") { return PSIClothesGeneral.CLOTHES_TYPE.TROUSERS; }
        if (key == "shirt") { return PSIClothesGeneral.CLOTHES_TYPE.SHIRT; }
        if (key == "coat") { return PSIClothesGeneral.CLOTHES_TYPE.COAT; }
        if (key == "head") { return PSIClothesGeneral.CLOTHES_TYPE.HEAD; }
        if (key == "special") { return PSIClothesGeneral.CLOTHES_TYPE.SPECIAL; }    
        return PSIClothesGeneral.CLOTHES_TYPE.NULL;
    }
}
#endregion

#region PropertyStructsRequiredItems
[System.Serializable]
public class PropertyStructsRequiredItems
{
    /// <summary>
    /// Has no initializer, so it is null on a record made in code.
    /// </summary>
    public List<PSIItemUnit> PropertyStructsRequiredItem;
}
#endregion
#region PSIItemUnit
[System.Serializable]
public class PSIItemUnit
    {        
        public int IDItem;
        public int Count;
        /// <summary>
        /// Returns a new instance with the same id and count. Both fields are ints, so later
        /// changes to the copy leave the source untouched.
        /// </summary>
        public PSIItemUnit GetCopy()
        {
            return new PSIItemUnit(){ IDItem = this.IDItem, Count = this.Count };
        }
    }
#endregion

#region PSITerrainPlant
[System.Serializable]
public partial class PSITerrainPlant
{
    public bool IsSeedable;
    public bool IsCastingShadows=true;
    public float TimePrepare;
    public float TimeGrow;
    public float TimeHarvest;
    public float TimeFertilized;
    public int SkillValuePrepare;
    public int SkillValueHarvest;    
    public int PreparedMeshIndex;
    public bool IsRandomRotation=true;
    public bool IsFreeGrowing;
    public bool IsBurned;
    public List<PSIItemUnit> ItemUnitsSpawn;
    public List<PSITerrainPlantMeshes> PSITerrainPlantMeshes;
    public List<PSITerrainPlantObject> PSITerrainPlantObjects;        
    public UnityEngine.Material MatPlant;

    /// <summary>
    /// By default, TimeGrow is 24 * 60 = 1440 and TimeFertilized is 22 * 60 = 1320, while the
    /// prepare and harvest times are 10. Skill values are 60 for preparing and 100 for harvesting,
    /// and MeshMultiplier is 1.2 on each axis. Both mesh and object lists start empty, but
    /// ItemUnitsSpawn starts null.
    /// </summary>
    public PSITerrainPlant()
    {
        TimePrepare = 10;
        TimeGrow = 24 * 60;
        TimeHarvest = 10;
        TimeFertilized = 22 * 60;
        SkillValuePrepare = 60;
        SkillValueHarvest = 100;
        IsRandomRotation = true;
        IsFreeGrowing = true;
        PSITerrainPlantMeshes = new List<PSITerrainPlantMeshes>();
        PSITerrainPlantObjects = new List<PSITerrainPlantObject>();
        MeshMultiplier = new UnityEngine.Vector3(1.2f, 1.2f, 1.2f);
    }
}

    [System.Serializable]
    public class PSITerrainPlantObject
    {
        /// <summary>
        /// A long set to 5000; the tree counterpart PSITerrainTreeObject uses a float with the same
        /// value.
        /// </summary>
        public long GrowTime = 5000;
    public List<PSITerrainPlantObjectGrowStage> PSITerrainPlantObjectGrowStages = new List<PSITerrainPlantObjectGrowStage>();
}

[System.Serializable]
public class PSITerrainPlantObjectGrowStage
{    
    /// <summary>
    /// Holds an index into a mesh list; nothing here checks that it is in range.
    /// </summary>
    public int MeshIndex;
}

    [System.Serializable]
    public class PSITerrainPlantMeshes
{    
    public UnityEngine.Mesh Mesh;
}
#endregion

#region PSITerrainTree
[System.Serializable]
public class PSITerrainTree
{
    public TerrainTree.TREE_TYPE Type;
    public List<PSITerrainTreeMeshes> PSITerrainTreeMeshes = new List<PSITerrainTreeMeshes>();
    public List<PSITerrainTreeObject> PSITerrainTreeObjects = new List<PSITerrainTreeObject>();
    public UnityEngine.Material MatTree;
}

    [System.Serializable]
    public class PSITerrainTreeObject
    {
    public float GrowTime = 5000;
    public List<PSITerrainTreeObjectObjectGrowStage> PSITerrainTreeObjectObjectGrowStages = new List<PSITerrainTreeObjectObjectGrowStage>();
}

[System.Serializable]
public partial class PSITerrainTreeObjectObjectGrowStage
    {
    public int MeshIndex;
        /// <summary>
        /// A new grow stage starts with SkillValueCut 100, LightningStrikePosition (0, 1.2, 0) and
        /// POFireScale 1. CutTime stays 0 and ItemUnitsSpawn stays null.
        /// </summary>
        public PSITerrainTreeObjectObjectGrowStage()
        {
            SkillValueCut = 100;
            LightningStrikePosition = new UnityEngine.Vector3(0f, 1.2f, 0f);
            POFireScale = 1;
        }
    public List<PSIItemUnit> ItemUnitsSpawn;
    public float CutTime;
    public int SkillValueCut;
    public float POFireScale;
}

    [System.Serializable]
    public class PSITerrainTreeMeshes
{    
    /// <summary>
    /// Holds five separate mesh references, any of which may be left unassigned.
    /// </summary>
    public UnityEngine.Mesh Mesh;
    public UnityEngine.Mesh MeshCTrunk;
    public UnityEngine.Mesh MeshCLeafs;
    public UnityEngine.Mesh MeshTrunkCut;
    public UnityEngine.Mesh MeshUV2s;
}
    #endregion
    #region PSILikeTemperature
    /// <summary>
    /// Defaults to the span from 15 to 30; nothing enforces min below max.
    /// </summary>
    [System.Serializable]
public class PSILikeTemperature
    {
        public float MinTemperature = 15;
        public float MaxTemperature = 30;
}
#endregion
#region PSITerrainGrass
/// <summary>
/// Two independent lists of meshes and textures. Their lengths are not tied together here.
/// </summary>
[System.Serializable]
public class PSITerrainGrass
{    
    public List<UnityEngine.Mesh> Meshes = new List<UnityEngine.Mesh>();
    public List<UnityEngine.Texture2D> Textures = new List<UnityEngine.Texture2D>();    
    public UnityEngine.Material MatPlant;
}
#endregion
