/*
 * Turns deserialized JSON records into runtime PSI info objects for terrain plants, rocks, trees,
 * grass, fire and burn data, and many parts of a creature, and also declares serializable JSON
 * record classes for items, resources, decay, crafting and upgrades. Every converter is a static
 * Convert overload chosen by its parameter type. Nested converters call each other down the
 * hierarchy: a tree converts its meshes and objects, and each object converts its grow stages.
 * Materials, meshes, sprites, textures and prefabs named by string keys are loaded through
 * ItemLoader as each object is built. Only some overloads check for null input; the rest read
 * fields of j directly, and every loop expects its child list to be non-null.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public static partial class ItemLoader
{
    public partial class JsonPSI
    {
        /// <summary>
        /// Serializable record for an item's identity, display text, sprite key and three
        /// availability flags; all values are copied straight from the JSON with no defaults.
        /// </summary>
        [Serializable]
        public class JsonPSIItem
        {
            public int ID;
            public string Title;
            public string Description;
            public string ItemSprite;

            public bool IsBlockedByCombinedInfo;
            public bool IsLockedByDemo;
            public bool IsOnlyAvailableInDemo;
        }
        [Serializable]
        public class JsonPSISortInfo
        {
            /// <summary>
            /// The three floats are separate sort keys, so one item can have a different position
            /// in each list it appears in.
            /// </summary>
            public float SortResourceOverview;
            public float SortBuildMenu;
            public float SortPriorityMenuBuild;
        }
        [Serializable]
        public class JsonPSIResource
        {
            public string PrefabItem;
            public string PrefabTransport;
            /// <summary>
            /// MaxPerSlot and SupplyValue both start at 1, so a fresh instance never has a zero
            /// slot size or supply value.
            /// </summary>
            public int MaxPerSlot = 1;
            public int SupplyValue = 1;
            public bool IsValidNewGame;
            /// <summary>
            /// ValueNewGame also starts at 1, whatever IsValidNewGame is set to.
            /// </summary>
            public float ValueNewGame = 1;
            /// <summary>
            /// The default is the four-letter string "null", not a null reference, so a check
            /// against a null reference does not match an unset ResourceType.
            /// </summary>
            public string ResourceType = "null";
            public bool IsAmmo;
            public bool IsRemovedOnNpcDrop;
        }

        [Serializable]
        public class JsonPSIResourceStatus {
            public bool IsActiveCombatTarget;
            public bool IsExplosive;
            /// <summary>
            /// A fresh status starts with 25 health and the "tmaterial_metal" material key.
            /// </summary>
            public float MaxHealth = 25;
            public string MaterialType = "tmaterial_metal";

            /// <summary>
            /// The explosion block is created eagerly, so code reading it from a new instance does
            /// not need a null check.
            /// </summary>
            public JsonPSIExplosionDynamic JsonPSIExplosionDynamic = new JsonPSIExplosionDynamic();
        }
        [Serializable]
        public class JsonPSIResourceSecond {
            /// <summary>
            /// Pairs a fuel-rod flag with a single numeric Value.
            /// </summary>
            public bool IsFuelRod;
            public float Value;
        }
        /// <summary>
        /// Declares no fields, so a field-based serializer ignores any JSON content written for it.
        /// </summary>
        [Serializable]
        public class JsonPSICurrency
        {

        }
        [Serializable]
        public class JsonPSIQuestObject
        {

        }
        [Serializable]
        public class JsonPSIItemSpecial
        {

        }
        [Serializable]
        public class JsonPSIDecay
        {
            /// <summary>
            /// A fresh instance is not toxic waste.
            /// </summary>
            public bool IsToxicWaste = false;

            /// <summary>
            /// The list starts empty rather than null, so an instance with no decay entries can
            /// still be iterated safely.
            /// </summary>
            public List<JsonPSIDecaySingleInfo> JsonPSIDecaySingleInfos = new List<JsonPSIDecaySingleInfo>();
        }
        [Serializable]
        public class JsonPSIDecaySingleInfo
        {
            /// <summary>
            /// Defaults are the "itemzone" decay type and the "rot" rot type.
            /// </summary>
            public string DecayType = "itemzone";
            public string DecayRotType = "rot";
            /// <summary>
            /// The default rotting time is 60 * 60 * 8 = 28800 units.
            /// </summary>
            public float TimeRotting = 60 * 60 * 8;
            /// <summary>
            /// States starts as an empty list, so a fresh entry has no intermediate states.
            /// </summary>
            public List<float> States = new List<float>();
        }
        [Serializable]
        public class JsonPSICraft
        {
            public int ItemCount;
            /// <summary>
            /// ProgressTime is a long, unlike the float progress times kept per upgrade level.
            /// </summary>
            public long ProgressTime;
            public int SkillValue;
            /// <summary>
            /// Auto switching is allowed unless the JSON turns it off.
            /// </summary>
            public bool IsAutoSwitchAllowed = true;
            /// <summary>
            /// Holds the item units for the craft; it starts empty rather than null.
            /// </summary>
            public List<SaveItemUnitResource> PSIItemUnits = new List<SaveItemUnitResource>();
        }
        [Serializable]
        public partial class JsonPSIUpgrade
        {
            /// <summary>
            /// Unlike the other record lists in this file, these lists have no initializer, so on a
            /// newly constructed instance they are null until something assigns them.
            /// </summary>
            public bool IsUpgrade;
            public List<float> ProgressTimes;
            public List<int> SkillValues;
            public List<float> MeleeDamages;
            public List<float> MeleeForces;
            public List<float> RangeDamages;
            public List<float> RangeForces;
            public List<float> RangeSpeeds;
            public List<float> RangeAccuracies;
            public List<float> MeleeDefences;
            public List<float> RangeDefences;
            public List<float> MeleeDamageReductions;
            public List<float> RangeDamageReductions;
            public List<float> ExplosionDefences;
            public List<float> FireDefences;
            public List<float> PoisoningDefences;
            public List<float> MeleeShieldDefences;
            public List<float> RangeShieldDefences;
            public List<float> MeleeShieldDamageReductions;
            public List<float> RangeShieldDamageReductions;
            public List<float> ExplosionShieldDefences;
            public List<float> FireShieldDefences;
            public List<float> PoisoningShieldDefences;
        }

        /// <summary>
        /// Reads j without a null check, so the caller must pass a non-null record. Both burned
        /// materials are loaded with the flag pair (false, false), while the plant, rock, tree,
        /// grass and creature materials below use (false, true).
        /// </summary>
        public static PSIBCMBurnInfo Convert(JsonPSIBCMBurnInfo j)
        {
            var psibmc = new PSIBCMBurnInfo
            {
                MaterialBurned = LoadMaterial(j.MaterialBurned, false, false),
                MaterialBurned2 = LoadMaterial(j.MaterialBurned2, false, false),
                TexKey = j.TexKey,
                TexKey2 = j.TexKey2,
                MaxFireDamageFactor = j.MaxFireDamageFactor,
                BurnEffectFactor = j.BurnEffectFactor,
                CleaningTime = j.CleaningTime,
                IsSetGroundOnFire = j.IsSetGroundOnFire,
            };
            // Each damage-effect record goes through its own Convert overload and is appended in
            // source order.
            foreach(JsonPSIBuildDamageEffectInfo jsonpsibde in j.PSIBCEffectTypeInfos) {
                psibmc.PSIBCEffectTypeInfos.Add(Convert(jsonpsibde));
            }
            return psibmc;
        }

        /// <summary>
        /// Returns null for null input, so a missing plant block stays null instead of throwing.
        /// Plain values are copied, item units and the material are loaded, and then the mesh and
        /// object lists are filled.
        /// </summary>
        public static PSITerrainPlant Convert(JsonPSITerrainPlant j)
        {
            if (j == null)
            {
                return null;
            }
            PSITerrainPlant psipl = new PSITerrainPlant
            {
                IsSeedable = j.IsSeedable,
                TimePrepare = j.TimePrepare,
                TimeGrow = j.TimeGrow,
                TimeHarvest = j.TimeHarvest,
                TimeFertilized = j.TimeFertilized,
                SkillValuePrepare = j.SkillValuePrepare,
                SkillValueHarvest = j.SkillValueHarvest,
                PreparedMeshIndex = j.PreparedMeshIndex,
                IsRandomRotation = j.IsRandomRotation,
                IsFreeGrowing = j.IsFreeGrowing,
                IsBurned = j.IsBurned,
                ItemUnitsSpawn = JsonPSI.ConvertPSIItemUnitsList(j.PSIItemUnits),
                MatPlant = LoadMaterial(j.Material, false, true),
                MeshMultiplier = j.MeshMultiplier,
            };

            // Meshes are appended in JSON order, so position i in the result matches position i in
            // the source. A null entry passes through Convert, comes back as null, and is stored
            // as a null element.
            for (int i = 0; i < j.JsonPSITerrainPlantMeshes.Count; i++)
            {
                psipl.PSITerrainPlantMeshes.Add(Convert(j.JsonPSITerrainPlantMeshes[i]));
            }
            // Objects are converted in source order the same way; each one in turn converts its
            // own grow stages.
            for (int i = 0; i < j.JsonPSITerrainPlantObjects.Count; i++)
            {
                psipl.PSITerrainPlantObjects.Add(Convert(j.JsonPSITerrainPlantObjects[i]));
            }
            return psipl;
        }

        /// <summary>
        /// Null-safe. Builds an empty plant object and fills its grow stages in source order.
        /// </summary>
        public static PSITerrainPlantObject Convert(JsonPSITerrainPlantObject j)
        {
            if (j == null)
            {
                return null;
            }
            PSITerrainPlantObject psipl = new PSITerrainPlantObject();
            for (int i = 0; i < j.JsonPSITerrainPlantObjectGrowStages.Count; i++)
            {
                psipl.PSITerrainPlantObjectGrowStages.Add(Convert(j.JsonPSITerrainPlantObjectGrowStages[i]));
            }
            return psipl;
        }
        /// <summary>
        /// Null-safe. A grow stage carries only its MeshIndex, copied unchanged.
        /// </summary>
        public static PSITerrainPlantObjectGrowStage Convert(JsonPSITerrainPlantObjectObjectGrowStage j)
        {
            if (j == null)
            {
                return null;
            }
            return new PSITerrainPlantObjectGrowStage
            {
                MeshIndex = j.MeshIndex
            };
        }
        /// <summary>
        /// Null-safe. Loads the single mesh named by the record's key.
        /// </summary>
        public static PSITerrainPlantMeshes Convert(JsonPSITerrainPlantMeshes j)
        {
            if (j == null)
            {
                return null;
            }
            return new PSITerrainPlantMeshes
            {
                Mesh = LoadMesh(j.Mesh)
            };
        }

        /// <summary>
        /// Null-safe. The rock's mesh keys become a list of loaded meshes of the same length.
        /// TitleBurned and DescBurned are looked up through LanguageManager.GetEntry here, so the
        /// result holds the looked-up entries rather than the keys.
        /// </summary>
        public static PSITerrainRock Convert(JsonPSITerrainRock j)
        {
            if (j == null)
            {
                return null;
            }
            return new PSITerrainRock
            {
                Meshes = ConvertMeshStrings(j.Meshes),
                MatRock = LoadMaterial(j.MatRock, false, true),
                ItemUnitsSpawn = ConvertPSIItemUnitsList(j.PSIItemUnits),
                MineTime = j.MineTime,
                SkillValueMine = j.SkillValueMine,
                TitleBurned = LanguageManager.GetEntry(j.TitleBurned),
                DescBurned = LanguageManager.GetEntry(j.DescBurned),
                SpriteBurned = LoadSprite(j.SpriteBurned, false)
            };
        }

        /// <summary>
        /// Null-safe. The string key in j.Type is mapped to a tree type by
        /// TerrainTree.GetTreeTypeOfKey. Meshes and objects are then converted in source order.
        /// </summary>
        public static PSITerrainTree Convert(JsonPSITerrainTree j)
        {
            if(j == null)
            {
                return null;
            }
            PSITerrainTree pstt = new PSITerrainTree
            {
                Type = TerrainTree.GetTreeTypeOfKey(j.Type),
                MatTree = LoadMaterial(j.Material, false, true)
            };
            // A null mesh record becomes a null element, because the mesh converter returns null
            // for null input.
            for(int i = 0; i < j.JsonPSITerrainTreeMeshes.Count; i++) {
                pstt.PSITerrainTreeMeshes.Add(Convert(j.JsonPSITerrainTreeMeshes[i]));
            }
            for(int i = 0; i < j.JsonPSITerrainTreeObjects.Count; i++) {
                pstt.PSITerrainTreeObjects.Add(Convert(j.JsonPSITerrainTreeObjects[i]));
            }
            return pstt;
        }
        
        /// <summary>
        /// Null-safe. Copies GrowTime and converts each grow stage in order.
        /// </summary>
        public static PSITerrainTreeObject Convert(JsonPSITerrainTreeObject j)
        {
            if (j == null)
            {
                return null;
            }
            PSITerrainTreeObject pstt = new PSITerrainTreeObject
            {
                GrowTime = j.GrowTime
            };
            for (int i = 0; i < j.JsonPSITerrainTreeObjectObjectGrowStages.Count; i++)
            {
                pstt.PSITerrainTreeObjectObjectGrowStages.Add(Convert(j.JsonPSITerrainTreeObjectObjectGrowStages[i]));
            }
            return pstt;
        }

        /// <summary>
        /// Null-safe. Each stage keeps its mesh index, cut time, cut skill value and the positions
        /// used for aiming, lightning and fire scale, along with the item units it spawns.
        /// </summary>
        public static PSITerrainTreeObjectObjectGrowStage Convert(JsonPSITerrainTreeObjectObjectGrowStage j)
        {
            if (j == null)
            {
                return null;
            }
            return new PSITerrainTreeObjectObjectGrowStage
            {
                MeshIndex = j.MeshIndex,
                ItemUnitsSpawn = ConvertPSIItemUnitsList(j.PSIItemUnits),
                CutTime = j.CutTime,
                SkillValueCut = j.SkillValueCut,
                AimPosition = j.AimPosition,
                LightningStrikePosition = j.LightningStrikePosition,
                POFireScale = j.POFireScale
            };
        }

        /// <summary>
        /// Null-safe. Loads the main, trunk, leaf and cut-trunk meshes by key and creates an empty
        /// Mesh to hold the extra UV data.
        /// </summary>
        public static PSITerrainTreeMeshes Convert(JsonPSITerrainTreeMeshes j)
        {
            if(j == null)
            {
                return null;
            }
            PSITerrainTreeMeshes pstt = new PSITerrainTreeMeshes
            {
                Mesh = LoadMesh(j.Mesh),
                MeshCTrunk = LoadMesh(j.MeshCTrunk),
                MeshCLeafs = LoadMesh(j.MeshCLeafs),
                MeshTrunkCut = LoadMesh(j.MeshTrunkCut),
                MeshUV2s = new Mesh()
            };
            // The object initializer has already assigned pstt.Mesh, so the loaded main mesh
            // exists when the UV data is rebuilt into MeshUV2s. If MeshUV2s were left unset here,
            // it would stay as the empty Mesh created above.
            TerrainMeshCreator.ReCreateTerrainTreeMeshUV2(pstt.Mesh, pstt.MeshUV2s);
            return pstt;
        }

        /// <summary>
        /// No null check; reads j directly and only loads the creature prefab by key.
        /// </summary>
        public static PSICreatureGenralInfo Convert(JsonPSICreatureGenralInfo j)
        {
            return new PSICreatureGenralInfo
            {
                PrefabCreature = LoadPrefab(j.PrefabCreature)
            };
        }
        /// <summary>
        /// No null check. Copies the gender probabilities and special names, then converts each
        /// age-span entry in source order.
        /// </summary>
        public static PSICreatureSpawnInfo Convert(JsonPSICreatureSpawnInfo j)
        {
            PSICreatureSpawnInfo psi = new PSICreatureSpawnInfo
            {
                ProbabilityGenderMale = j.ProbabilityGenderMale,
                ProbabilityGenderFemale = j.ProbabilityGenderFemale,
                SpecialNames = j.SpecialNames
            };
            foreach (JsonPSICreatureAgeSpanProbability p in j.PSICreatureAgeSpanProbabilitys)
            {
                psi.PSICreatureAgeSpanProbabilitys.Add(Convert(p));
            }
            return psi;
        }

        /// <summary>
        /// Copies one probability and its age span unchanged.
        /// </summary>
        public static PSICreatureAgeSpanProbability Convert(JsonPSICreatureAgeSpanProbability j)
        {
            return new PSICreatureAgeSpanProbability
            {
                Probability = j.Probability,
                AgeSpan = j.AgeSpan
            };
        }

        /// <summary>
        /// The JSON field SpawnValue fills the runtime field ProbabilitySpawn; the other field
        /// keeps the same name on both sides.
        /// </summary>
        public static PSICreatureGroupInfo Convert(JsonPSICreatureGroupInfo j)
        {
            return new PSICreatureGroupInfo
            {
                EquipmentPointsSpawn = j.EquipmentPointsSpawn,
                ProbabilitySpawn = j.SpawnValue

            };
        }
        /// <summary>
        /// No null check. Every sprite is loaded with the flag false. The two materials and two
        /// textures are loaded by key. AnimalFaceSet is resolved from its key through
        /// NpcCustomizationManager, while the color-set indexer and keys are copied as given.
        /// </summary>
        public static PSICreatureLookInfo Convert(JsonPSICreatureLookInfo j)
        {
            return new PSICreatureLookInfo
            {
                SpriteInfoMenuNormal = ItemLoader.LoadSprite(j.SpriteInfoMenuNormal, false),
                SpriteInfoMenuAngry = ItemLoader.LoadSprite(j.SpriteInfoMenuAngry, false),
                SpriteInfoMenuSleep = ItemLoader.LoadSprite(j.SpriteInfoMenuSleep, false),
                SpriteInfoMenuDead = ItemLoader.LoadSprite(j.SpriteInfoMenuDead, false),
                SpriteInfoMenuHurt = ItemLoader.LoadSprite(j.SpriteInfoMenuHurt, false),
                SpriteInfoMenuHappy = ItemLoader.LoadSprite(j.SpriteInfoMenuHappy, false),

                MatNormal = LoadMaterial(j.MaterialNormal, false, true),
                MatDecompose = LoadMaterial(j.MaterialDecompose, false, true),

                TextureNormal = LoadTexture2D(j.TextureNormal, false),
                TextureDecompose = LoadTexture2D(j.TextureDecompose, false),

                AnimalFaceSet = NpcCustomizationManager.GetAnimalFaceSetByKey(j.AnimalFaceSet),

                DecomposeValue = j.DecomposeValue,

                IsUseFaceSprites = j.IsUseFaceSprites,
                IsUseMaskSprites = j.IsUseMaskSprites,

                ColorsCount = j.ColorsCount,

                AnimalColorSetIndexer = j.AnimalColorSetIndexer,
                AnimalColorSetKeys = j.AnimalColorSetKeys,

                SpriteColorMask0 = ItemLoader.LoadSprite(j.SpriteColorMask0, false),
                SpriteColorMask1 = ItemLoader.LoadSprite(j.SpriteColorMask1, false),
                SpriteMenuChoose = ItemLoader.LoadSprite(j.SpriteMenuChoose, false),

            };
        }
        /// <summary>
        /// Copies the locked item IDs unchanged.
        /// </summary>
        public static PSICreatureLockInfo Convert(JsonPSICreatureLockInfo j)
        {
            return new PSICreatureLockInfo
            {
                ItemIDsLocked = j.ItemIDsLocked
            };
        }
        /// <summary>
        /// Copies only MoveSpeed.
        /// </summary>
        public static PSICreatureMoveInfo Convert(JsonPSICreatureMoveInfo j)
        {
            return new PSICreatureMoveInfo
            {
                MoveSpeed = j.MoveSpeed
            };
        }
        /// <summary>
        /// No null check. Copies the scalar status values, schedules, immunities and block
        /// material. Each body-part record from PJsonPSICreatureBodyPartInfos is then converted in
        /// order into PSICreatureBodyPartInfos.
        /// </summary>
        public static PSICreatureStatusInfo Convert(JsonPSICreatureStatusInfo j)
        {
            PSICreatureStatusInfo sfi = new PSICreatureStatusInfo
            {
                MaxAge = j.MaxAge,
                PositionHealthPanel = j.PositionHealthPanel,
                MaxHealth = j.MaxHealth,
                MedicateTime = j.MedicateTime,
                BuryTime = j.BuryTime,
                SkillValueKill = j.SkillValueKill,
                SkillValueMeleeHitMultiplier = j.SkillValueMeleeHitMultiplier,
                SkillValueRangeHitMultiplier = j.SkillValueRangeHitMultiplier,
                Schedules = j.Schedules,
                RadiationResistance = j.RadiationResistance,
                RadiationHealingTimeMultiplier = j.RadiationHealingTimeMultiplier,
                ImmobilizedHurtFactor = j.ImmobilizedHurtFactor,
                SEsImmune = j.SEsImmune,
                MaterialWhenBodyBlock = j.MaterialWhenBodyBlock
            };
            for (int i = 0; i < j.PJsonPSICreatureBodyPartInfos.Count; i++)
            {
                sfi.PSICreatureBodyPartInfos.Add(JsonPSI.Convert(j.PJsonPSICreatureBodyPartInfos[i]));
            }
            return sfi;
        }

        /// <summary>
        /// Copies burn time, ignite limit and the fire damage value; it has no null check.
        /// </summary>
        public static PSICreatureFireInfo Convert(JsonPSICreatureFireInfo j)
        {
            return new PSICreatureFireInfo {
                BurnTime = j.BurnTime,
                IngniteLimit = j.IngniteLimit,
                FireDamageSEBurn = j.FireDamageSEBurn
            };
        }

        /// <summary>
        /// Same shape as the creature fire conversion, but without the damage value.
        /// </summary>
        public static PSITerrainTreeFireInfo Convert(JsonPSITerrainTreeFireInfo j) {
            return new PSITerrainTreeFireInfo
            {
                BurnTime = j.BurnTime,
                IngniteLimit = j.IngniteLimit
            };
        }

        /// <summary>
        /// No null check. Copies the burned item ID, scale, dissolve flag, fire key and timing
        /// values, then converts each fire entry.
        /// </summary>
        public static PSITerrainTreeBurnInfo Convert(JsonPSITerrainTreeBurnInfo j)
        {
            PSITerrainTreeBurnInfo res = new PSITerrainTreeBurnInfo
            {
                ItemIDBurned = j.ItemIDBurned,
                ScaleToMain = j.ScaleToMain,
                IsUseDissolve = j.IsUseDissolve,
                POFireKey = j.POFireKey,
                ToBurnedOffset = j.ToBurnedOffset,
                ToBurnedTime = j.ToBurnedTime,
                ToDissolveTime = j.ToDissolveTime
            };
            // Each fire entry yields one POFireSingleInfo, so the output list has as many entries
            // as the input list.
            foreach (JsonPOFireSingleInfo pf in j.JsonPOFireSingleInfos) {
                res.POFireSingleInfos.Add(JsonPSI.Convert(pf));
            }
            return res;
        }

        public static POFireSingleInfo Convert(JsonPOFireSingleInfo j) {
            return new POFireSingleInfo {

            };
        }

        /// <summary>
        /// Copies only the ignite limit.
        /// </summary>
        public static PSITerrainPlantFireInfo Convert(JsonPSITerrainPlantFireInfo j)
        {
            return new PSITerrainPlantFireInfo
            {
                IngniteLimit = j.IngniteLimit
            };
        }
        /// <summary>
        /// Copies maximum health and recovery time.
        /// </summary>
        public static PSITerrainPlantStatusInfo Convert(JsonPSITerrainPlantStatusInfo j)
        {
            return new PSITerrainPlantStatusInfo
            {
                MaxHealth = j.MaxHealth,
                RecoverTime = j.RecoverTime
            };
        }
        /// <summary>
        /// j.Title is stored as TitleKey without a LanguageManager lookup, unlike the burned title
        /// on rocks. The hit probability, damage and bleeding multipliers, and critical settings
        /// are copied unchanged.
        /// </summary>
        public static PSICreatureBodyPartInfo Convert(JsonPSICreatureBodyPartInfo j)
        {
            return new PSICreatureBodyPartInfo
            {
                TitleKey = j.Title,
                Probability = j.Probability,
                DamageMultiplier = j.DamageMultiplier,
                BleedingSpeedMultiplier = j.BleedingSpeedMultiplier,
                BleedingTimeMultiplier = j.BleedingTimeMultiplier,
                RevoverTimeMultiplier = j.RevoverTimeMultiplier,
                IsCritial = j.IsCritial,
                CriticalDifficultyMultiplier = j.CriticalDifficultyMultiplier,
                IsBCReactMelee = j.IsBCReactMelee
            };
        }

        /// <summary>
        /// No null check. Each nested combat block (AI hit, defence, melee, range, gun, rocket, RPG
        /// and explosion) is passed to its own Convert overload. PSIExplosion and
        /// PSIExplosionOnDeath go through the same overload with different source fields. Scalar
        /// flags, view ranges and the death-explosion values are copied unchanged.
        /// </summary>
        public static PSICreatureCombatInfo Convert(JsonPSICreatureCombatInfo j)
        {
            return new PSICreatureCombatInfo
            {
                PSICreatureAIHitInfo = JsonPSI.Convert(j.JsonPSICreatureAIHitInfo),
                PSICombatInfoDefence = JsonPSI.Convert(j.JsonPSICombatInfoDefence),
                PSICombatInfoMelee = JsonPSI.Convert(j.JsonPSICombatInfoMelee),
                PSICombatInfoRange = JsonPSI.Convert(j.JsonPSICombatInfoRange),
                PSIWeaponGunInfo = JsonPSI.Convert(j.JsonPSIWeaponGunInfo),
                PSIRocket = JsonPSI.Convert(j.JsonPSIRocket),
                PSIWeaponRPGInfo = JsonPSI.Convert(j.JsonPSIWeaponRPGInfo),
                PSIExplosion = JsonPSI.Convert(j.JsonPSIExplosion),

                IsRangeAttackValid = j.IsRangeAttackValid,
                IsRangeRocketAttackValid = j.IsRangeRocketAttackValid,
                IsMeleeCombatStatic = j.IsMeleeCombatStatic,

                ViewRangeDefault = j.ViewRangeDefault,
                ViewRangeSleep = j.ViewRangeSleep,
                ViewRangePetNonCombat = j.ViewRangePetNonCombat,

                PSIExplosionOnDeath = JsonPSI.Convert(j.JsonPSIExplosionOnDeath),
                IsExplosionOnDeath = j.IsExplosionOnDeath,
                ExplosionOnDeathOffsetTime = j.ExplosionOnDeathOffsetTime,
                ExplosionOnDeathChance = j.ExplosionOnDeathChance,
                ExplosionOnDeathBodyMassMin = j.ExplosionOnDeathBodyMassMin,


                IsDefendOnEnemiesInNear = j.IsDefendOnEnemiesInNear
            };
        }

        /// <summary>
        /// Copies the two attack-back chances, one for a single creature and one for a group.
        /// </summary>
        public static PSICreatureAIHitInfo Convert(JsonPSICreatureAIHitInfo j)
        {
            return new PSICreatureAIHitInfo
            {
                ChanceHCDefaultAttackBackSingle = j.ChanceHCDefaultAttackBackSingle,
                ChanceHCDefaultAttackBackGroup = j.ChanceHCDefaultAttackBackGroup
            };
        }

        /// <summary>
        /// Copies the ground and feeder consumption values, the feed item ID and its time range,
        /// and the predator target IDs; nothing is loaded.
        /// </summary>
        public static PSIAnimalFoodInfo Convert(JsonPSIAnimalFoodInfo j)
        {
            var psafi = new PSIAnimalFoodInfo
            {
                ConsumeTimeGround = j.ConsumeTimeGround,
                ConsumeValueGround = j.ConsumeValueGround,
                ConsumeTimeFeeder = j.ConsumeTimeFeeder,
                ConsumeValueFeeder = j.ConsumeValueFeeder,
                ConsumeUnitsFeeder = j.ConsumeUnitsFeeder,

                ItemIDAnimalFeed = j.ItemIDAnimalFeed,
                TimeRangeNextAnimalFeed = j.TimeRangeNextAnimalFeed,

                PredatorTargetIDs = j.PredatorTargetIDs
            };

            return psafi;
        }
        /// <summary>
        /// No null check. Copies the animation index fields, then converts the normal and combat
        /// wandering-animation lists. Each list keeps its own source order and count.
        /// </summary>
        public static PSIAnimalAnimationInfo Convert(JsonPSIAnimalAnimationInfo j)
        {
            PSIAnimalAnimationInfo psaai = new PSIAnimalAnimationInfo
            {
                IsUseItemLayerIndices = j.IsUseItemLayerIndices,

                IndexSleep = j.IndexSleep,
                IndexWounded = j.IndexWounded,
                IndexDead = j.IndexDead,
                IndexHatch = j.IndexHatch,
                IndexFromUnderGround = j.IndexFromUnderGround,
                IndexToUnderGround = j.IndexToUnderGround,
                IndexEatFeeder = j.IndexEatFeeder,
                IndexEatGround = j.IndexEatGround,
                IndexEatGrass = j.IndexEatGrass,
                IndexCage0 = j.IndexCage0,
                IndexPet0 = j.IndexPet0,
                IndexDeadExplode = j.IndexDeadExplode,
                FromUnderGroundStartOffSet = j.FromUnderGroundStartOffSet
            };
            // Entries are appended in source order; a null source list would throw at Count.
            for (int i = 0; i < j.PSIAnimalAnimationInfosGoingAround.Count; i++)
            {
                psaai.PSIAnimalAnimationInfosGoingAround.Add(JsonPSI.Convert(j.PSIAnimalAnimationInfosGoingAround[i]));
            }
            for (int i = 0; i < j.PSIAnimalAnimationInfosGoingAroundCombat.Count; i++)
            {
                psaai.PSIAnimalAnimationInfosGoingAroundCombat.Add(JsonPSI.Convert(j.PSIAnimalAnimationInfosGoingAroundCombat[i]));
            }
            return psaai;
        }
        /// <summary>
        /// Copies static-position, jump, search-range and underground audio settings unchanged.
        /// </summary>
        public static PSICreatureStaticPositionInfo Convert(JsonPSICreatureStaticPositionInfo j)
        {
            var psaai = new PSICreatureStaticPositionInfo
            {
                IsStatic = j.IsStatic,
                IsSpawnDespawn= j.IsSpawnDespawn,
                IsRemoveTerrainGrass = j.IsRemoveTerrainGrass,
                IsCanBreakThroughConstructions = j.IsCanBreakThroughConstructions,
                IsCanMakeJump = j.IsCanMakeJump,
                JumpProbabilityNormal = j.JumpProbabilityNormal,
                JumpProbabilityCombat = j.JumpProbabilityCombat,
                TimeJump = j.TimeJump,
                TimeActiveJump = j.TimeActiveJump,

                TimeJobWatch = j.TimeJobWatch,
                RangeNavSearch = j.RangeNavSearch,
                RangeDefaultSearch = j.RangeDefaultSearch,

                AudioKeyFromUnderGround = j.AudioKeyFromUnderGround,
                AudioKeyToUnderGround = j.AudioKeyToUnderGround
            };
            return psaai;
        }

        /// <summary>
        /// Copies the two flags that control handling the creature as an item.
        /// </summary>
        public static PSICreatureAsItemInfo Convert(JsonPSICreatureAsItemInfo j)
        {
            var psaai = new PSICreatureAsItemInfo
            {
                IsNotTransportableWeight = j.IsNotTransportableWeight,
                IsButcherStatic = j.IsButcherStatic
            };
            return psaai;
        }
        /// <summary>
        /// Copies the state name, probability, index and the language keys shown while doing it;
        /// the keys are not looked up here.
        /// </summary>
        public static PSIAnimalAnimationStateInfo Convert(JsonPSIAnimalAnimationStateInfo j)
        {
            return new PSIAnimalAnimationStateInfo
            {
                AnimationStateName = j.AnimationStateName,
                Probability = j.Probability,
                Index = j.Index,
                LanguageKeysDoing = j.LanguageKeysDoing
            };
        }
        /// <summary>
        /// Loads all blood-effect textures in one LoadTextures2D call.
        /// </summary>
        public static PSIAnimalLookInfo Convert(JsonPSIAnimalLookInfo j)
        {
            return new PSIAnimalLookInfo
            {
                TexturesBloodEffects = LoadTextures2D(j.TexturesBloodEffects)
            };
        }

        /// <summary>
        /// Copies the taming rules, lure item and count, trust values and the per-player pet limit
        /// unchanged.
        /// </summary>
        public static PSITameInfo Convert(JsonPSITameInfo j)
        {
            return new PSITameInfo
            {
                IsTameValid = j.IsTameValid,
                MinSkillLevelRequiered = j.MinSkillLevelRequiered,
                SkillValueOnPet = j.SkillValueOnPet,
                BaseChanceOnPet = j.BaseChanceOnPet,
                KeyNpcTrustInfoContainer = j.KeyNpcTrustInfoContainer,
                ItemIDLure = j.ItemIDLure,
                ItemCountLure = j.ItemCountLure,
                TrustValueOnLockImmobilized = j.TrustValueOnLockImmobilized,

                MaxPetsPerPlayer = j.MaxPetsPerPlayer
            };
        }
        /// <summary>
        /// Copies the distance and time range for the default job and the defend job.
        /// </summary>
        public static PSIPetInfo Convert(JsonPSIPetInfo j)
        {
            return new PSIPetInfo
            {
                JobDistanceDefault = j.JobDistanceDefault,
                JobTimeRangeDefault = j.JobTimeRangeDefault,

                JobDistanceDefend = j.JobDistanceDefend,
                JobTimeRangeDefend = j.JobTimeRangeDefend
            };
        }

        /// <summary>
        /// Copies the corpse's maximum value, consumption time and the two consume values.
        /// </summary>
        public static PSICreatureCorpseInfo Convert(JsonPSICreatureCorpseInfo j)
        {
            return new PSICreatureCorpseInfo
            {
                MaxValue = j.MaxValue,
                TimeConsume = j.TimeConsume,
                ConsumeValue = j.ConsumeValue,
                ConsumeValueEatan = j.ConsumeValueEatan
            };
        }

        /// <summary>
        /// Null-safe; copies the minimum and maximum temperature.
        /// </summary>
        public static PSILikeTemperature Convert(JsonPSILikeTemperature j) {
            if(j == null) {
                return null;
            }
            return new PSILikeTemperature
            {
                MinTemperature = j.MinTemperature,
                MaxTemperature = j.MaxTemperature
            };
        }

        /// <summary>
        /// Null-safe. The material is loaded by key, and the mesh and texture key lists are each
        /// turned into loaded lists through the helpers below.
        /// </summary>
        public static PSITerrainGrass Convert(JsonPSITerrainGrass j) {
            if(j == null) {
                return null;
            }
            return new PSITerrainGrass
            {
                MatPlant = LoadMaterial(j.Material, false, true),
                Meshes = ConvertMeshStrings(j.Meshes),
                Textures = ConvertTexture2DStrings(j.Textures)
            };
        }

        /// <summary>
        /// Returns one loaded mesh per key, in the same order. An empty list gives an empty result,
        /// and msgs must not be null. For example, keys ["a", "b"] become [LoadMesh("a"),
        /// LoadMesh("b")].
        /// </summary>
        static List<Mesh> ConvertMeshStrings(List<string> msgs) {
            List<Mesh> meshes = new List<Mesh>();
            for(int i = 0;i < msgs.Count; i++) {
                meshes.Add(ItemLoader.LoadMesh(msgs[i]));
            }
            return meshes;
        }
        /// <summary>
        /// Same shape as ConvertMeshStrings, but loads each texture with the flag false, as the
        /// other LoadTexture2D calls in this file do.
        /// </summary>
        static List<Texture2D> ConvertTexture2DStrings(List<string> msgs) {
            List<Texture2D> textures = new List<Texture2D>();
            for (int i = 0; i < msgs.Count; i++) {
                textures.Add(ItemLoader.LoadTexture2D(msgs[i], false));
            }
            return textures;
        }
    }
}
