/*
 * Turns deserialized JSON description objects (the JsonPSI* types) into their runtime PSI*
 * counterparts through a family of static Convert overloads, one per pair, with the C# compiler
 * picking the overload from the argument's declared type. Composite converters such as the
 * material, reactor, space-program and module ones call the smaller overloads for their nested
 * objects, so converting one top-level object walks the whole tree. String keys in the JSON are
 * resolved through static lookups on manager and component classes, and asset names go through the
 * unqualified LoadPrefab, LoadSprite, LoadMesh and LoadMaterial helpers. No state is kept between
 * calls. Most fields are copied as they are; a few converters apply defaults, reject a value, or
 * map null input to null.
 */
using UnityEngine;

public static partial class ItemLoader
{

    public partial class JsonPSI
    {
        /// <summary>
        /// Builds the general build description. Plain flags, counts and positions are copied,
        /// while every key field is resolved first: the furniture type, section, construction
        /// material and fence material each go through a lookup, and three prefab names go through
        /// LoadPrefab. PrefabBuildComponentPre is filled from the JSON field PrefabBluePrint. The
        /// single BuildTypeUnderSection key is passed to six different section lookups (window,
        /// craft, entertainment, power, defence, animal), so one JSON value fills all six section
        /// fields. BuildTypeFurnitureSection is filled through
        /// GetBuildTypeEntertainmentSectionByKey. What each lookup yields for a key of another
        /// category is decided by BuildingManager.
        /// </summary>
        public static PSIBuildGeneral Convert(JsonPSIBuildGeneral j)
        {
            // create instance
            PSIBuildGeneral instance = new PSIBuildGeneral
            {
                // insert all vars here
                BuildTypeArea = j.BuildTypeArea,
                FurnitureType = BuildingManager.GetBuildFurnitureTypeByKey(j.FurnitureType),
                PrefabBuildMode = LoadPrefab(j.PrefabBuildMode),
                PrefabBuildComponentPre = LoadPrefab(j.PrefabBluePrint),
                PrefabBuildComponent = LoadPrefab(j.PrefabBuildComponent),
                PositionInfoIcon = j.PositionInfoIcon,
                PositionJobSelect = j.PositionJobSelect,
                PositionSelectIcon = j.PositionSelectIcon,
                PositionAimingIcon = j.PositionAimingIcon,
                BuildTypeSection = BuildingManager.GetBuildTypeSectionByKey(j.BuildTypeSection),
                BuildTypeWindowSection = BuildingManager.GetBuildTypeWindowSectionByKey(j.BuildTypeUnderSection),
                BuildTypeCraftSection = BuildingManager.GetBuildTypeCraftSectionByKey(j.BuildTypeUnderSection),
                BuildTypeFurnitureSection = BuildingManager.GetBuildTypeEntertainmentSectionByKey(j.BuildTypeUnderSection),
                BuildTypePowerSection = BuildingManager.GetBuildTypePowerSectionByKey(j.BuildTypeUnderSection),
                BuildTypeDefenceSection = BuildingManager.GetBuildTypeDefenceSectionByKey(j.BuildTypeUnderSection),
                BuildTypeAnimalsSection = BuildingManager.GetBuildTypeAnimalSectionByKey(j.BuildTypeUnderSection),
                IsNeedingAndBlockingTerrain = j.IsNeedingAndBlockingTerrain,
                MaxUnitsPerPlayer = j.MaxUnitsPerPlayer,
                IsBlockAccessPoints = j.IsBlockAccessPoints,
                IsItemClearFromAccessPointsAllowed = j.IsItemClearFromAccessPointsAllowed,
                ConstructionMaterial = BuildComponent.GetConstructionMaterialOfKey(j.ConstructionMaterial),
                FenceMaterial = BuildComponent.GetFenceMaterialOfKey(j.FenceMaterial),
                IsMoveAllowed = j.IsMoveAllowed,
                IsRequireNonBurnedGround = j.IsRequireNonBurnedGround,
            };

            return instance;
        }

        /// <summary>
        /// Collects seven nested infos, each built by the Convert overload that matches the
        /// sub-object's type. Those overloads read fields of their argument directly and do no null
        /// check. A missing sub-object in the JSON therefore ends in a NullReferenceException
        /// inside the child converter, not in a null field here.
        /// </summary>
        public static PSIMatInfos Convert(JsonPSIMatInfos j)
        {
            // create instance
            PSIMatInfos instance = new PSIMatInfos
            {
                // insert all vars here
                PSIBuildInfo = Convert(j.JsonPSIBuildInfo),
                PSIBuildFailInfo = Convert(j.JsonPSIBuildFailInfo),
                PSIBuildStatus = Convert(j.JsonPSIBuildStatus),
                PSIBuildRoomInfo = Convert(j.JsonPSIBuildRoomInfo),
                PSIItemDefenceInfo = Convert(j.JsonPSIItemDefenceInfo),
                PSIFireBurnInfo = Convert(j.JsonPSIFireBurnInfo),
                PSIBCMBurnInfo = Convert(j.JsonPSIBCMBurnInfo),
            };

            return instance;
        }

        /// <summary>
        /// Copies the plant and grass removal flags and the grass removal area unchanged.
        /// </summary>
        public static PSIBuildBlockInfo Convert(JsonPSIBuildBlockInfo j)
        {
            // create instance
            PSIBuildBlockInfo instance = new PSIBuildBlockInfo
            {
                // insert all vars here
                IsRemovingPlants = j.IsRemovingPlants,
                IsRemovingGrass = j.IsRemovingGrass,
                GrassRemoveArea = j.GrassRemoveArea,
            };

            return instance;
        }

        /// <summary>
        /// Applies two defaults while copying. A DestroyTime of exactly 0 falls back to BuildTime:
        /// BuildTime 30 with DestroyTime 0 gives 30, and with DestroyTime 12 it gives 12.
        /// AIPriority is raised to at least 1, so 0 or -3 become 1 and 5 stays 5. Negative
        /// DestroyTime values are kept as they are. The required item units are built by
        /// ConvertPSIItemUnitsList from the JSON list.
        /// </summary>
        public static PSIBuildInfo Convert(JsonPSIBuildInfo j)
        {
            // create instance
            PSIBuildInfo instance = new PSIBuildInfo
            {
                // insert all vars here
                BuildTime = j.BuildTime,
                DestroyTime = j.DestroyTime == 0 ? j.BuildTime : j.DestroyTime,
                SkillValue = j.SkillValue,
                AIPriority = j.AIPriority < 1 ? 1 : j.AIPriority,
                RequiredItemUnits = ConvertPSIItemUnitsList(j.PSIItemUnits),
            };

            return instance;
        }

        /// <summary>
        /// Copies the repair speed and invalid time, then appends converted damage effects and
        /// repair stages to lists already on the new instance. This converter never creates those
        /// lists, so it relies on PSIRepairInfo's own initialization to have done so. A null list
        /// in the JSON makes the foreach throw.
        /// </summary>
        public static PSIBuildRepairInfo Convert(JsonPSIBuildRepairInfo j)
        {
            // create instance
            PSIBuildRepairInfo instance = new PSIBuildRepairInfo
            {
                // insert all vars here
                RepairSpeed = j.RepairSpeed,
                RepairInvalidTime = j.RepairInvalidTime,
            };

            // Each damage effect goes through the same converter that the weather info uses,
            // keeping JSON order.
            foreach (JsonPSIBuildDamageEffectInfo jDamage in j.PSIBCEffectTypeInfos)
            {
                instance.PSIBCEffectTypeInfos.Add(Convert(jDamage));
            }

            // Repair stages are appended in JSON order. Each stage carries its own threshold and
            // item list.
            foreach (JsonPSIBuildRepairStageInfo jStage in j.PSIBuildRepairStageInfos)
            {
                instance.PSIBuildRepairStageInfos.Add(Convert(jStage));
            }

            return instance;
        }

        /// <summary>
        /// Copies the active and short-circuit flags. It then fills the effect list exactly as the
        /// repair converter does, with the same list precondition and the same shared effect
        /// converter.
        /// </summary>
        public static PSIBuildWeatherInfo Convert(JsonPSIBuildWeatherInfo j)
        {
            // create instance
            PSIBuildWeatherInfo instance = new PSIBuildWeatherInfo
            {
                // insert all vars here
                IsActive = j.IsActive,
                IsShortCircuitRisk = j.IsShortCircuitRisk,
            };

            foreach (JsonPSIBuildDamageEffectInfo jDamage in j.PSIBCEffectTypeInfos)
            {
                instance.PSIBCEffectTypeInfos.Add(Convert(jDamage));
            }

            return instance;
        }

        /// <summary>
        /// Copies one repair stage's WhenValueLower threshold and converts its item unit list
        /// through ConvertPSIItemUnitsList.
        /// </summary>
        public static PSIBuildRepairStageInfo Convert(JsonPSIBuildRepairStageInfo j)
        {
            // create instance
            PSIBuildRepairStageInfo instance = new PSIBuildRepairStageInfo
            {
                // insert all vars here
                WhenValueLower = j.WhenValueLower,
                RequiredItemUnits = ConvertPSIItemUnitsList(j.PSIItemUnits),
            };

            return instance;
        }

        /// <summary>
        /// Shared by the repair and weather converters. The effect type key is resolved through
        /// BuildComponent.GetBCEffectTypeOfKey, and the WhenValueLower threshold and the Value are
        /// copied as numbers.
        /// </summary>
        public static PSIBCEffectTypeInfo Convert(JsonPSIBuildDamageEffectInfo j)
        {
            // create instance
            PSIBCEffectTypeInfo instance = new PSIBCEffectTypeInfo
            {
                // insert all vars here
                WhenValueLower = j.WhenValueLower,
                EffectType = BuildComponent.GetBCEffectTypeOfKey(j.EffectType),
                Value = j.Value,
            };

            return instance;
        }

        /// <summary>
        /// Copies all five failure parameters unchanged. No relation between MinChanceOfFail and
        /// MaxChanceOfFail, and no range on the factors, is enforced here.
        /// </summary>
        public static PSIBuildFailInfo Convert(JsonPSIBuildFailInfo j)
        {
            // create instance
            PSIBuildFailInfo instance = new PSIBuildFailInfo
            {
                // insert all vars here
                MaxSkillLevel = j.MaxSkillLevel,
                DownFactor = j.DownFactor,
                MinChanceOfFail = j.MinChanceOfFail,
                MaxChanceOfFail = j.MaxChanceOfFail,
                LostItemsFactor = j.LostItemsFactor,
            };

            return instance;
        }

        /// <summary>
        /// Copies health, destroy blocking, aim and lightning-strike data, and the reset-on-load
        /// flag exactly as given.
        /// </summary>
        public static PSIBuildStatus Convert(JsonPSIBuildStatus j)
        {
            // create instance
            PSIBuildStatus instance = new PSIBuildStatus
            {
                // insert all vars here
                Health = j.Health,
                IsDestroyBlocked = j.IsDestroyBlocked,
                AimPosition = j.AimPosition,
                LightningStrikeProbablity = j.LightningStrikeProbablity,
                LightningStrikePosition = j.LightningStrikePosition,
                IsResetHealthOnLoad = j.IsResetHealthOnLoad,
            };

            return instance;
        }

        /// <summary>
        /// Copies the melee activation flag and converts the nested melee combat info with the
        /// overload that matches its type.
        /// </summary>
        public static PSIBuildAttackReactInfo Convert(JsonPSIBuildAttackReactInfo j)
        {
            // create instance
            PSIBuildAttackReactInfo instance = new PSIBuildAttackReactInfo
            {
                // insert all vars here
                IsActiveMelee = j.IsActiveMelee,
                PSICombatInfoMelee = Convert(j.JsonPSICombatInfoMelee),
            };

            return instance;
        }

        /// <summary>
        /// Copies the beauty and demoralize factors unchanged.
        /// </summary>
        public static PSIBuildRoomInfo Convert(JsonPSIBuildRoomInfo j)
        {
            // create instance
            PSIBuildRoomInfo instance = new PSIBuildRoomInfo
            {
                // insert all vars here
                BeautyFactor = j.BeautyFactor,
                DemoralizeFactor = j.DemoralizeFactor,
            };

            return instance;
        }

        /// <summary>
        /// Starts from an empty-initialized instance and fills two independent lists by index.
        /// Their counts need not match.
        /// </summary>
        public static PSIBuildTestTargetInfo Convert(JsonPSIBuildTestTargetInfo j)
        {
            // create instance
            PSIBuildTestTargetInfo instance = new PSIBuildTestTargetInfo();

            // insert all vars here
            for (int i = 0; i < j.Materials.Count; i++)
            {
                // Each material name is loaded through LoadMaterial with the flags false and true,
                // and results are added in JSON order.
                instance.Materials.Add(LoadMaterial(j.Materials[i], false, true));
            }
            for (int i = 0; i < j.MaterialTypes.Count; i++)
            {
                // Material types are copied element by element, not resolved through any lookup.
                instance.MaterialTypes.Add(j.MaterialTypes[i]);
            }

            return instance;
        }

        /// <summary>
        /// Copies IsRequirePower inside the initializer. NpcAttributeInfos is assigned afterwards,
        /// replacing whatever value the new instance started with.
        /// </summary>
        public static PSIBuildDefenceInfo Convert(JsonPSIBuildDefenceInfo j)
        {
            // create instance
            PSIBuildDefenceInfo instance = new PSIBuildDefenceInfo
            {
                // insert all vars here
                IsRequirePower = j.IsRequirePower,
            };

            // Attribute infos are built by GetNpcAttributeInfosList from the JSON list, passing
            // ATT_MOD_CAUSE.UNKNOWN and -1 as given.
            instance.NpcAttributeInfos = GetNpcAttributeInfosList(j.JsonNpcAttributeInfos, NpcAttributeManager.ATT_MOD_CAUSE.UNKNOWN, -1);

            return instance;
        }

        /// <summary>
        /// Copies MinValue and Factor unchanged.
        /// </summary>
        public static PSIBuildFunctionInfo Convert(JsonPSIBuildFunctionInfo j)
        {
            // create instance
            PSIBuildFunctionInfo instance = new PSIBuildFunctionInfo
            {
                // insert all vars here
                MinValue = j.MinValue,
                Factor = j.Factor,
            };

            return instance;
        }

        /// <summary>
        /// Copies the active flag, position and lightning-strike probability, and converts the
        /// nested explosion description with its matching overload.
        /// </summary>
        public static PSIBuildExplosionInfo Convert(JsonPSIBuildExplosionInfo j)
        {
            // create instance
            PSIBuildExplosionInfo instance = new PSIBuildExplosionInfo
            {
                // insert all vars here
                IsActive = j.IsActive,
                Position = j.Position,
                PropabilityByLightingStrike = j.PropabilityByLightingStrike,
                PSIExplosion = Convert(j.JsonPSIExplosion),
            };

            return instance;
        }

        /// <summary>
        /// Resolves three keys: the effect type through NpcEffectController and the idle and action
        /// animation types through NpcAnimationController, the idle one through
        /// GeAnimaTypeToolIdleByKey. Tool keys, animator state names, timing values, face type and
        /// the sound key are copied as raw values.
        /// </summary>
        public static PSIToolEffectInfo Convert(JsonPSIToolEffectInfo j)
        {
            // create instance
            PSIToolEffectInfo instance = new PSIToolEffectInfo
            {
                // insert all vars here
                KeyThis = j.KeyThis,
                EffectType = NpcEffectController.GetEffectTypeTypeByKey(j.EffectType),
                KeyTool = j.KeyTool,
                KeyTool2 = j.KeyTool2,
                AnimTypeToolIdle = NpcAnimationController.GeAnimaTypeToolIdleByKey(j.AnimTypeToolIdle),
                AnimTypeToolAction = NpcAnimationController.GetAnimTypeToolActionByKey(j.AnimTypeToolAction),
                AnimStateToolIdle = j.AnimStateToolIdle,
                AnimStateToolAction = j.AnimStateToolAction,
                IsSetLayerWeightInstant = j.IsSetLayerWeightInstant,
                RepeatTime = j.RepeatTime,
                AnimPreOffSet = j.AnimPreOffSet,
                FaceType = j.FaceType,
                SfxInfoKey = j.SfxInfoKey,
            };

            return instance;
        }

        /// <summary>
        /// Assigns the food item IDs, max count, trust value and action points from the JSON
        /// object.
        /// </summary>
        public static PSIBuildComponentFeeder Convert(JsonPSIBuildComponentFeeder j)
        {
            // create instance
            PSIBuildComponentFeeder instance = new PSIBuildComponentFeeder
            {
                // insert all vars here
                FoodItemIDs = j.FoodItemIDs,
                MaxCount = j.MaxCount,
                TrustValue = j.TrustValue,
                ActionPoints = j.ActionPoints,
            };

            return instance;
        }

        /// <summary>
        /// Assigns the lure range and the allowed creatures from the JSON object.
        /// </summary>
        public static PSIBuildComponentAnimalCage Convert(JsonPSIBuildComponentAnimalCage j)
        {
            // create instance
            PSIBuildComponentAnimalCage instance = new PSIBuildComponentAnimalCage
            {
                // insert all vars here
                MaxLureRange = j.MaxLureRange,
                AllowedCreaturesToLure = j.AllowedCreaturesToLure,
            };

            return instance;
        }

        /// <summary>
        /// Nothing from j is read, so the result holds only the defaults of
        /// PSIBuildComponentTurret.
        /// </summary>
        public static PSIBuildComponentTurret Convert(JsonPSIBuildComponentTurret j)
        {
            // create instance
            PSIBuildComponentTurret instance = new PSIBuildComponentTurret
            {
                // insert all vars here
            };

            return instance;
        }

        /// <summary>
        /// The grave type key is resolved through BuildComponentGrave.GetGraveTypeOfKey.
        /// </summary>
        public static PSIBuildComponentGrave Convert(JsonPSIBuildComponentGrave j)
        {
            // create instance
            PSIBuildComponentGrave instance = new PSIBuildComponentGrave
            {
                // insert all vars here
                GraveType = BuildComponentGrave.GetGraveTypeOfKey(j.GraveType)
            };

            return instance;
        }

        /// <summary>
        /// Reads nothing from j, so the instance keeps only its own defaults.
        /// </summary>
        public static PSIBuildComponentWeatherForecastMachine Convert(JsonPSIBuildComponentWeatherForecastMachine j)
        {
            // create instance
            PSIBuildComponentWeatherForecastMachine instance = new PSIBuildComponentWeatherForecastMachine
            {
                // insert all vars here
            };

            return instance;
        }

        /// <summary>
        /// Copies every sprinkler setting unchanged, including the point, visual range and height,
        /// plant range, grow time reduction, load times, rounds and day time.
        /// </summary>
        public static PSIBuildComponentSprinkler Convert(JsonPSIBuildComponentSprinkler j)
        {
            // create instance
            PSIBuildComponentSprinkler instance = new PSIBuildComponentSprinkler
            {
                // insert all vars here
                SprinklePoint = j.SprinklePoint,
                VisRange = j.VisRange,
                VisHeight = j.VisHeight,
                SprinklePlantRange = j.SprinklePlantRange,
                SprinklePlantGrowTimeReduce = j.SprinklePlantGrowTimeReduce,
                LoadFerilizerTime = j.LoadFerilizerTime,
                LoadSprinklerTime = j.LoadSprinklerTime,
                SprinklerRounds = j.SprinklerRounds,
                SprinkleDayTime = j.SprinkleDayTime,
                PlantGrowSpeedEstimated = j.PlantGrowSpeedEstimated,
            };

            return instance;
        }

        /// <summary>
        /// Only MinColonistRequired is taken from the JSON.
        /// </summary>
        public static PSIBuildComponentColonyStone Convert(JsonPSIBuildComponentColonyStone j)
        {
            // create instance
            PSIBuildComponentColonyStone instance = new PSIBuildComponentColonyStone
            {
                // insert all vars here
                MinColonistRequired = j.MinColonistRequired,
            };

            return instance;
        }

        /// <summary>
        /// Same shape as the colony stone converter: only MinColonistRequired is copied.
        /// </summary>
        public static PSIBuildComponentNest Convert(JsonPSIBuildComponentNest j)
        {
            // create instance
            PSIBuildComponentNest instance = new PSIBuildComponentNest
            {
                // insert all vars here
                MinColonistRequired = j.MinColonistRequired,
            };

            return instance;
        }

        /// <summary>
        /// The protector type is resolved through BuildComponentLightningProtector.GetTypeFromKey.
        /// Range, probability, heights and the two points are copied.
        /// </summary>
        public static PSIBuildComponentLightningProtector Convert(JsonPSIBuildComponentLightningProtector j)
        {
            // create instance
            PSIBuildComponentLightningProtector instance = new PSIBuildComponentLightningProtector
            {
                // insert all vars here
                Type = BuildComponentLightningProtector.GetTypeFromKey(j.Type),
                ProtectionRange = j.ProtectionRange,
                ProtectionProbability = j.ProtectionProbability,
                ProtectionHeight = j.ProtectionHeight,
                ProtectionPoint = j.ProtectionPoint,
                VizualizationCircleHeight = j.VizualizationCircleHeight,
                ImpactPoint = j.ImpactPoint,
            };

            return instance;
        }

        /// <summary>
        /// Copies the radius, time values and both power requirements unchanged.
        /// </summary>
        public static PSIBuildComponentResourceScanner Convert(JsonPSIBuildComponentResourceScanner j)
        {
            // create instance
            PSIBuildComponentResourceScanner instance = new PSIBuildComponentResourceScanner
            {
                // insert all vars here
                MaxRadius = j.MaxRadius,
                TimeGeneral = j.TimeGeneral,
                TimeModifiers = j.TimeModifiers,
                PowerUnitsRequired = j.PowerUnitsRequired,
                PowerUnitsRequiredFinished = j.PowerUnitsRequiredFinished,
            };

            return instance;
        }

        /// <summary>
        /// The mineral resource type key is resolved through TerrainMineralResourceManager. The
        /// three pipe meshes are loaded by name through LoadMesh, and the time and count are
        /// copied.
        /// </summary>
        public static PSIBuildComponentDeepDrilling Convert(JsonPSIBuildComponentDeepDrilling j)
        {
            // create instance
            PSIBuildComponentDeepDrilling instance = new PSIBuildComponentDeepDrilling
            {
                // insert all vars here
                TimeRequired = j.TimeRequired,
                MaxCount = j.MaxCount,
                Type = TerrainMineralResourceManager.GetMineralResourceTypeOfKey(j.Type),
                MeshPipeH1 = LoadMesh(j.MeshPipeH1),
                MeshPipeH2 = LoadMesh(j.MeshPipeH2),
                MeshPipeH3 = LoadMesh(j.MeshPipeH3),
            };

            return instance;
        }

        /// <summary>
        /// Copies the slot count and the decay multiplier.
        /// </summary>
        public static PSIBuildComponentDisposal Convert(JsonPSIBuildComponentDisposal j)
        {
            // create instance
            PSIBuildComponentDisposal instance = new PSIBuildComponentDisposal
            {
                // insert all vars here
                SlotCount = j.SlotCount,
                DecayMultiplier = j.DecayMultiplier,
            };

            return instance;
        }

        /// <summary>
        /// The component type key is resolved through BuildReactorManager.GetComponentTypeOfKey.
        /// The damaged and exploded explosion and radiation descriptions, the core and the fuel rod
        /// info are each built by the overload matching their JSON type. Only DamageWhenHealthUnder
        /// is copied directly.
        /// </summary>
        public static PSIBuildComponentReactorComponent Convert(JsonPSIBuildComponentReactorComponent j)
        {
            // create instance
            PSIBuildComponentReactorComponent instance = new PSIBuildComponentReactorComponent
            {
                // insert all vars here
                ComponentType = BuildReactorManager.GetComponentTypeOfKey(j.ComponentType),
                PSIExplosionDamaged = Convert(j.PSIExplosionDamaged),
                PSIRadiationSourceDamaged = Convert(j.PSIRadiationSourceDamaged),
                PSIRadiationExplosionDamaged = Convert(j.PSIRadiationExplosionDamaged),
                PSIExplosionExploded = Convert(j.PSIExplosionExploded),
                PSIRadiationSourceExploded = Convert(j.PSIRadiationSourceExploded),
                PSIRadiationExplosionExploded = Convert(j.PSIRadiationExplosionExploded),
                PSIReactorCore = Convert(j.PSIReactorCore),
                PSIFuelRodInfo = Convert(j.PSIFuelRodInfo),
                DamageWhenHealthUnder = j.DamageWhenHealthUnder,
            };

            return instance;
        }

        /// <summary>
        /// Copies the seven temperature thresholds and the two speeds as given. No ordering between
        /// the thresholds, such as work below max, is checked here.
        /// </summary>
        public static PSIReactorCore Convert(JsonPSIReactorCore j)
        {
            // create instance
            PSIReactorCore instance = new PSIReactorCore
            {
                // insert all vars here
                TemperatureMax = j.TemperatureMax,
                TemperatureWork = j.TemperatureWork,
                TemperatureCoolingRequired = j.TemperatureCoolingRequired,
                TemperatureAlarmOn = j.TemperatureAlarmOn,
                TemperatureAlarmFastOn = j.TemperatureAlarmFastOn,
                TemperatureMeltdownImminent = j.TemperatureMeltdownImminent,
                TemperatureTooHotToRefill = j.TemperatureTooHotToRefill,
                SpeedCooling = j.SpeedCooling,
                SpeedHeatingUp = j.SpeedHeatingUp,
            };

            return instance;
        }

        /// <summary>
        /// Copies the default and after item IDs, the consume, change and refuel limits and times,
        /// and both power unit values.
        /// </summary>
        public static PSIFuelRodInfo Convert(JsonPSIFuelRodInfo j)
        {
            // create instance
            PSIFuelRodInfo instance = new PSIFuelRodInfo
            {
                // insert all vars here
                ItemIDDefault = j.ItemIDDefault,
                ItemIDAfter = j.ItemIDAfter,
                ConsumeTime = j.ConsumeTime,
                ChangeLimit = j.ChangeLimit,
                RefuelLimit = j.RefuelLimit,
                RefuelTime = j.RefuelTime,
                PowerUnits = j.PowerUnits,
                PowerUnitsDone = j.PowerUnitsDone,
            };

            return instance;
        }

        /// <summary>
        /// Nothing from j is read; the artillery component keeps only its defaults.
        /// </summary>
        public static PSIBuildComponentArtillery Convert(JsonPSIBuildComponentArtillery j)
        {
            // create instance
            PSIBuildComponentArtillery instance = new PSIBuildComponentArtillery
            {
                // insert all vars here
            };

            return instance;
        }

        /// <summary>
        /// Copies the aiming and reloading times and the accuracy. The shot sound is converted by
        /// the overload matching PSIAudioInfoShot's JSON type.
        /// </summary>
        public static PSIWeaponArtilleryInfo Convert(JsonPSIWeaponArtilleryInfo j)
        {
            // create instance
            PSIWeaponArtilleryInfo instance = new PSIWeaponArtilleryInfo
            {
                // insert all vars here
                AimingTime = j.AimingTime,
                ReloadingTime = j.ReloadingTime,
                ShootAccuracy = j.ShootAccuracy,
                PSIAudioInfoShot = Convert(j.PSIAudioInfoShot),
            };

            return instance;
        }

        /// <summary>
        /// Reads nothing from j.
        /// </summary>
        public static PSIBuildNoticeBoardInfo Convert(JsonPSIBuildNoticeBoardInfo j)
        {
            // create instance
            PSIBuildNoticeBoardInfo instance = new PSIBuildNoticeBoardInfo
            {
                // insert all vars here
            };

            return instance;
        }

        /// <summary>
        /// The entertainment type key is resolved through BuildComponentEntertainment, and the
        /// valid and invalid job sprites are loaded through LoadSprite.
        /// </summary>
        public static PSIBuildEntertainmentInfo Convert(JsonPSIBuildEntertainmentInfo j)
        {
            // create instance
            PSIBuildEntertainmentInfo instance = new PSIBuildEntertainmentInfo
            {
                // insert all vars here
                EntertainmentType = BuildComponentEntertainment.GetEntertainmentTypeOfKey(j.EntertainmentType),
                EntertainmentValue = j.EntertainmentValue,
                SpriteJobValid = LoadSprite(j.SpriteJobValid),
                SpriteJobInvalid = LoadSprite(j.SpriteJobInvalid),
            };

            foreach (JsonPSIBuildEntertainmentInfo.JsonPSICardTableSlot jCS in j.PSICardTableSlots)
            {
                // Card table slots are converted by the static Convert on
                // JsonPSIBuildEntertainmentInfo, not by an overload of this class, and are
                // appended to the instance's existing list in JSON order.
                instance.PSICardTableSlots.Add(JsonPSIBuildEntertainmentInfo.Convert(jCS));
            }

            return instance;
        }

        /// <summary>
        /// Reads nothing from j.
        /// </summary>
        public static PSIBuildOnWallPictureInfo Convert(JsonPSIBuildOnWallPictureInfo j)
        {
            // create instance
            PSIBuildOnWallPictureInfo instance = new PSIBuildOnWallPictureInfo
            {
                // insert all vars here
            };

            return instance;
        }

        /// <summary>
        /// Reads nothing from j.
        /// </summary>
        public static PSIBuildGatheringPointInfo Convert(JsonPSIBuildGatheringPointInfo j)
        {
            // create instance
            PSIBuildGatheringPointInfo instance = new PSIBuildGatheringPointInfo
            {
                // insert all vars here
            };

            return instance;
        }

        /// <summary>
        /// Only the price influence is taken from the JSON.
        /// </summary>
        public static PSIBuildInteractionInfo Convert(JsonPSIBuildInteractionInfo j)
        {
            // create instance
            PSIBuildInteractionInfo instance = new PSIBuildInteractionInfo
            {
                // insert all vars here
                PriceInfluence = j.PriceInfluence,
            };

            return instance;
        }

        /// <summary>
        /// Reads nothing from j.
        /// </summary>
        public static PSIBuildRadioComponentInfo Convert(JsonPSIBuildRadioComponentInfo j)
        {
            // create instance
            PSIBuildRadioComponentInfo instance = new PSIBuildRadioComponentInfo
            {
                // insert all vars here
            };

            return instance;
        }

        /// <summary>
        /// The thrusters, supply and cockpit modules all go through the same module overload.
        /// Refuel and test preparation each use their own.
        /// </summary>
        public static PSIBuildSpaceProgramInfo Convert(JsonPSIBuildSpaceProgramInfo j)
        {
            // create instance
            PSIBuildSpaceProgramInfo instance = new PSIBuildSpaceProgramInfo
            {
                // insert all vars here
                PSIBuildSpaceProgramBuildModuleInfoThrusters = Convert(j.PSIBuildSpaceProgramBuildModuleInfoThrusters),
                PSIBuildSpaceProgramBuildModuleInfoSupplyModule = Convert(j.PSIBuildSpaceProgramBuildModuleInfoSupplyModule),
                PSIBuildSpaceProgramBuildModuleInfoCockpit = Convert(j.PSIBuildSpaceProgramBuildModuleInfoCockpit),
                PSIBuildSpaceProgramRefuelUpInfo = Convert(j.PSIBuildSpaceProgramRefuelUpInfo),
                PSIBuildSpaceProgramTestPrepareInfo = Convert(j.PSIBuildSpaceProgramTestPrepareInfo),
            };

            return instance;
        }
        /// <summary>
        /// The title is passed through LanguageManager.GetEntry rather than copied, and the three
        /// sprites are loaded through LoadSprite. The tech ID, required item units, step count and
        /// per-step time and skill values are assigned directly.
        /// </summary>
        public static PSIBuildSpaceProgramBuildModuleInfo Convert(JsonPSIBuildSpaceProgramBuildModuleInfo j)
        {
            // create instance
            PSIBuildSpaceProgramBuildModuleInfo instance = new PSIBuildSpaceProgramBuildModuleInfo
            {
                // insert all vars here
                Title = LanguageManager.GetEntry(j.Title),
                SpriteItem = LoadSprite(j.SpriteItem),
                SpriteJobIconValid = LoadSprite(j.SpriteJobIconValid),
                SpriteJobIconInvalid = LoadSprite(j.SpriteJobIconInvalid),
                RelatedTechID = j.RelatedTechID,
                RequiredItemUnits = j.RequiredItemUnits,
                BuildSteps = j.BuildSteps,
                BuildTimePerStep = j.BuildTimePerStep,
                SkillPointsPerStep = j.SkillPointsPerStep,
            };

            // Prefab stages are appended in JSON order to a list the instance must already hold.
            foreach (JsonPSIBuildSpaceProgramBuildModulePrefabInfo jPrefab in j.PSIBuildSpaceProgramBuildModulePrefabInfos)
            {
                instance.PSIBuildSpaceProgramBuildModulePrefabInfos.Add(Convert(jPrefab));
            }

            return instance;
        }

        /// <summary>
        /// Loads one module prefab by name and keeps the number of build steps at which it applies.
        /// </summary>
        public static PSIBuildSpaceProgramBuildModulePrefabInfo Convert(JsonPSIBuildSpaceProgramBuildModulePrefabInfo j)
        {
            // create instance
            PSIBuildSpaceProgramBuildModulePrefabInfo instance = new PSIBuildSpaceProgramBuildModulePrefabInfo
            {
                // insert all vars here
                Prefab = LoadPrefab(j.Prefab),
                RequiredBuildSteps = j.RequiredBuildSteps,
            };

            return instance;
        }

        /// <summary>
        /// Loads the valid and invalid job icon sprites for the thrusters and supplies and assigns
        /// both required item unit values.
        /// </summary>
        public static PSIBuildSpaceProgramRefuelInfo Convert(JsonPSIBuildSpaceProgramRefuelInfo j)
        {
            // create instance
            PSIBuildSpaceProgramRefuelInfo instance = new PSIBuildSpaceProgramRefuelInfo
            {
                // insert all vars here
                SpriteJobIconValidThrusters = LoadSprite(j.SpriteJobIconValidThrusters),
                SpriteJobIconInvalidThrusters = LoadSprite(j.SpriteJobIconInvalidThrusters),
                RequiredItemUnitsThrusters = j.RequiredItemUnitsThrusters,
                SpriteJobIconValidSupplies = LoadSprite(j.SpriteJobIconValidSupplies),
                SpriteJobIconInvalidSupplies = LoadSprite(j.SpriteJobIconInvalidSupplies),
                RequiredItemUnitsSupplies = j.RequiredItemUnitsSupplies,
            };

            return instance;
        }

        /// <summary>
        /// Copies the related tech ID and build component ID.
        /// </summary>
        public static PSIBuildSpaceProgramTestPrepareInfo Convert(JsonPSIBuildSpaceProgramTestPrepareInfo j)
        {
            // create instance
            PSIBuildSpaceProgramTestPrepareInfo instance = new PSIBuildSpaceProgramTestPrepareInfo
            {
                // insert all vars here
                RelatedTechID = j.RelatedTechID,
                RelatedBuildComponentID = j.RelatedBuildComponentID,
            };

            return instance;
        }

        /// <summary>
        /// Copies the healing factor and comfort level. Bed type infos are then converted by the
        /// static Convert on JsonPSIBuildBedInfo and appended in order.
        /// </summary>
        public static PSIBuildBedInfo Convert(JsonPSIBuildBedInfo j)
        {
            // create instance
            PSIBuildBedInfo instance = new PSIBuildBedInfo
            {
                // insert all vars here
                HealingFactor = j.HealingFactor,
                ComfortLevel = j.ComfortLevel,
            };

            foreach (JsonPSIBuildBedInfo.JsonPSIBedTypeInfo jBedInfo in j.PSIBedTypeInfos)
            {
                instance.PSIBedTypeInfos.Add(JsonPSIBuildBedInfo.Convert(jBedInfo));
            }

            return instance;
        }

        /// <summary>
        /// Copies the playback flags and volume and range, and resolves the mixer group key through
        /// AudioManager.GetAMGTypeOfKey.
        /// </summary>
        public static PSIAudioInfo Convert(JsonPSIAudioInfo j)
        {
            // create instance
            PSIAudioInfo instance = new PSIAudioInfo
            {
                // insert all vars here
                Volume = j.Volume,
                Range = j.Range,
                IsReactingToSpeed = j.IsReactingToSpeed,
                IsGlobal = j.IsGlobal,
                IsLoop = j.IsLoop,
                AMG = AudioManager.GetAMGTypeOfKey(j.AMG),
            };

            // Each clip key is looked up through AudioManager.GetTAudioClipByKey and appended. A
            // key listed twice adds two entries, and an empty key list leaves the clip list as the
            // instance created it.
            foreach (string audioInfoKey in j.AudioClips)
            {
                instance.TAudioClips.Add(AudioManager.GetTAudioClipByKey(audioInfoKey));
            }

            return instance;
        }

        /// <summary>
        /// Reads nothing from j.
        /// </summary>
        public static PSIBuildDoorInfo Convert(JsonPSIBuildDoorInfo j)
        {
            // create instance
            PSIBuildDoorInfo instance = new PSIBuildDoorInfo
            {
                // insert all vars here
            };

            return instance;
        }

        /// <summary>
        /// Reads nothing from j.
        /// </summary>
        public static PSIBuildWindowInfo Convert(JsonPSIBuildWindowInfo j)
        {
            // create instance
            PSIBuildWindowInfo instance = new PSIBuildWindowInfo
            {
                // insert all vars here
            };

            return instance;
        }

        /// <summary>
        /// Only the science type ID is taken from the JSON.
        /// </summary>
        public static PSIBuildScienceInfo Convert(JsonPSIBuildScienceInfo j)
        {
            // create instance
            PSIBuildScienceInfo instance = new PSIBuildScienceInfo
            {
                // insert all vars here
                ScienceTypeID = j.ScienceTypeID,
            };

            return instance;
        }

        /// <summary>
        /// Copies the spoiling-creature flag, speed bonuses, slot offset, upgrade limit and the
        /// three item ID collections.
        /// </summary>
        public static PSIBuildCraftInfo Convert(JsonPSIBuildCraftInfo j)
        {
            // create instance
            PSIBuildCraftInfo instance = new PSIBuildCraftInfo
            {
                // insert all vars here
                IsOnlySpoilingCreatureAllowed = j.IsOnlySpoilingCreatureAllowed,
                CraftSpeedAdd = j.CraftSpeedAdd,
                CookingSpeedAdd = j.CookingSpeedAdd,
                SpawnItemSlotIndexOffSet = j.SpawnItemSlotIndexOffSet,
                MaxUpgradeLevel = j.MaxUpgradeLevel,
                ItemIdsToCraft = j.ItemIdsToCraft,
                ItemIdsToUpgrade = j.ItemIdsToUpgrade,
                ItemIdsToDismantle = j.ItemIdsToDismantle,
            };

            return instance;
        }

        /// <summary>
        /// Only the burn level is taken from the JSON.
        /// </summary>
        public static PSIBuildResourceBurnInfo Convert(JsonPSIBuildResourceBurnInfo j)
        {
            // create instance
            PSIBuildResourceBurnInfo instance = new PSIBuildResourceBurnInfo
            {
                // insert all vars here
                Level = j.Level,
            };

            return instance;
        }

        /// <summary>
        /// Copies the mesh keys, the second-mesh flag and the per-chunk fence limit.
        /// </summary>
        public static PSIBuildComponentFence Convert(JsonPSIBuildComponentFence j)
        {
            // create instance
            PSIBuildComponentFence instance = new PSIBuildComponentFence
            {
                // insert all vars here
                IsUsingMesh2 = j.IsUsingMesh2,
                MeshKey = j.MeshKey,
                MeshKey2 = j.MeshKey2,
                MeshKeyBM = j.MeshKeyBM,
                MaxFencesPerChunk = j.MaxFencesPerChunk,
            };

            return instance;
        }

        /// <summary>
        /// Same shape as the fence converter, with a per-chunk battlement limit.
        /// </summary>
        public static PSIBuildComponentBattlement Convert(JsonPSIBuildComponentBattlement j)
        {
            // create instance
            PSIBuildComponentBattlement instance = new PSIBuildComponentBattlement
            {
                // insert all vars here
                IsUsingMesh2 = j.IsUsingMesh2,
                MeshKey = j.MeshKey,
                MeshKey2 = j.MeshKey2,
                MeshKeyBM = j.MeshKeyBM,
                MaxBattlementsPerChunk = j.MaxBattlementsPerChunk,
            };

            return instance;
        }

        /// <summary>
        /// Copies the cover range, damage reduction and the min and max border distances and block
        /// probabilities. Their ordering is not checked.
        /// </summary>
        public static PSIBuildComponentCoverInfo Convert(JsonPSIBuildComponentCoverInfo j)
        {
            // create instance
            PSIBuildComponentCoverInfo instance = new PSIBuildComponentCoverInfo
            {
                // insert all vars here
                DefenceValueRange = j.DefenceValueRange,
                DamageReduction = j.DamageReduction,
                MinDistBorder = j.MinDistBorder,
                MaxDistBorder = j.MaxDistBorder,
                MinBlockProbability = j.MinBlockProbability,
                MaxBlockProbability = j.MaxBlockProbability,
            };

            return instance;
        }

        /// <summary>
        /// Creates the modules object with its default constructor and then fills it step by step.
        /// Fuel and produce entries are appended in JSON order. The three power infos may come back
        /// null from their converters.
        /// </summary>
        public static PSIBuildModules Convert(JsonPSIBuildModules j)
        {
            // create instance
            PSIBuildModules instance = new PSIBuildModules();

            // An exception from the fuel converter, thrown for a RefillCountInit of -1, propagates
            // out of this method, so one such entry stops the whole module conversion.
            foreach (JsonPSIBuildFuelInfo jFuel in j.JsonPSIBuildFuelInfos)
            {
                instance.PSIBuildFuelInfos.Add(Convert(jFuel));
            }
            // Produce entries are converted one by one with no validation.
            foreach (JsonPSIProduceInfo jProduce in j.JsonPSIProduceInfos)
            {
                instance.PSIProduceInfos.Add(Convert(jProduce));
            }
            // A missing generator description in the JSON leaves this field null, not an empty
            // object.
            instance.PSIMBuildPowerGeneratorInfo = Convert(j.JsonPSIMBuildPowerGeneratorInfo);
            // Like the generator, a missing battery description becomes null.
            instance.PSIMBuildPowerBatteryInfo = Convert(j.JsonPSIMBuildPowerBatteryInfo);
            // Like the generator, a missing consumer description becomes null.
            instance.PSIMBuildPowerConsumerInfo = Convert(j.JsonPSIMBuildPowerConsumerInfo);
            // The five flags are copied last. They do not depend on the lists or the power infos
            // above.
            instance.IsOverLoadBlocked = j.IsOverLoadBlocked;
            instance.IsSwitchStatePossible = j.IsSwitchStatePossible;
            instance.IsCreateUIIconPanel = j.IsCreateUIIconPanel;
            instance.IsForbidAllowed = j.IsForbidAllowed;
            instance.IsTurnOnOffOnBuildAccessPointsAllowed = j.IsTurnOnOffOnBuildAccessPointsAllowed;

            return instance;
        }

        /// <summary>
        /// Checks the input before building the fuel info. The fuel type key is resolved through
        /// BCMFuelController.GetTypeFromKey.
        /// </summary>
        public static PSIBuildFuelInfo Convert(JsonPSIBuildFuelInfo j)
        {
            // Only the exact value -1 is rejected. A RefillCountInit of -2 or 0 passes and is
            // copied as given.
            if (j.RefillCountInit == -1)
            {
                throw new System.Exception($"PSIBuildFuelInfo: -1 NOT ALLOWED");
            }

            // create instance
            PSIBuildFuelInfo instance = new PSIBuildFuelInfo
            {
                // insert all vars here
                ItemID = j.ItemID,
                MaxCount = j.MaxCount,
                FullConsumeTime = j.FullConsumeTime,
                RefillCountInit = j.RefillCountInit,
                Type = BCMFuelController.GetTypeFromKey(j.Type),
            };

            return instance;
        }

        /// <summary>
        /// The produce type key is resolved through BCMProduceController.GetTypeOfKey. The counts,
        /// times and loot threshold factor are copied.
        /// </summary>
        public static PSIProduceInfo Convert(JsonPSIProduceInfo j)
        {
            // create instance
            PSIProduceInfo instance = new PSIProduceInfo
            {
                // insert all vars here
                ItemID = j.ItemID,
                MaxCount = j.MaxCount,
                ProduceTime = j.ProduceTime,
                LootTime = j.LootTime,
                Type = BCMProduceController.GetTypeOfKey(j.Type),
                ThresholdTriggerLootFactor = j.ThresholdTriggerLootFactor,
            };

            return instance;
        }

        /// <summary>
        /// Returns null for a null argument, so an absent JSON generator maps to no generator.
        /// Otherwise it resolves the generator type key and copies the units and on/off blocking
        /// flag.
        /// </summary>
        public static PSIMBuildPowerGeneratorInfo Convert(JsonPSIMBuildPowerGeneratorInfo j)
        {
            if (j == null)
            {
                return null;
            }

            // create instance
            PSIMBuildPowerGeneratorInfo instance = new PSIMBuildPowerGeneratorInfo
            {
                // insert all vars here
                Type = BCMPowerGeneratorController.GetTypeFromKey(j.Type),
                ProducingUnits = j.ProducingUnits,
                IsPowerOnOffBlocked = j.IsPowerOnOffBlocked,
            };

            return instance;
        }

        /// <summary>
        /// Returns null for null input. Otherwise it copies only MaxUnits.
        /// </summary>
        public static PSIMBuildPowerBatteryInfo Convert(JsonPSIMBuildPowerBatteryInfo j)
        {
            if (j == null)
            {
                return null;
            }

            // create instance
            PSIMBuildPowerBatteryInfo instance = new PSIMBuildPowerBatteryInfo
            {
                // insert all vars here
                MaxUnits = j.MaxUnits,
            };

            return instance;
        }

        /// <summary>
        /// Returns null for null input. Otherwise it copies the required units and the on/off
        /// blocking flag.
        /// </summary>
        public static PSIMBuildPowerConsumerInfo Convert(JsonPSIMBuildPowerConsumerInfo j)
        {
            if (j == null)
            {
                return null;
            }

            // create instance
            PSIMBuildPowerConsumerInfo instance = new PSIMBuildPowerConsumerInfo
            {
                // insert all vars here
                RequiredUnits = j.RequiredUnits,
                IsPowerOnOffBlocked = j.IsPowerOnOffBlocked,
            };

            return instance;
        }

        /// <summary>
        /// Copies the cooking and crafting job preferences.
        /// </summary>
        public static PSIMBuildJobPreferInfo Convert(JsonPSIMBuildJobPreferInfo j)
        {
            // create instance
            PSIMBuildJobPreferInfo instance = new PSIMBuildJobPreferInfo
            {
                // insert all vars here
                JobPreferCooking = j.JobPreferCooking,
                JobPreferCrafting = j.JobPreferCrafting,
            };

            return instance;
        }

        /// <summary>
        /// Copies the burn value and the fire-spread blocking probability.
        /// </summary>
        public static PSIFireBurnInfo Convert(JsonPSIFireBurnInfo j)
        {
            // create instance
            PSIFireBurnInfo instance = new PSIFireBurnInfo
            {
                // insert all vars here
                BurnValue = j.BurnValue,
                BlockFireSpreadProbability = j.BlockFireSpreadProbability,
            };

            return instance;
        }
    }
}
