/*
 * Declares the serializable data holders, all nested in ItemLoader.JsonPSI, for item and building
 * definitions: upgrades, dismantling, weapons and their combat stats, explosions and radiation,
 * consumables, clothing, and construction components. Nearly every type is a plain set of public
 * fields, and its initializers supply the defaults that stay in place when loaded data does not
 * overwrite them. The types connect by composition. JsonPSIMatInfos, the range and melee combat
 * infos, JsonPSIExplosionDynamic and JsonPSIBuildExplosionInfo create their nested members up
 * front, so a freshly built object can be read without null checks on those members. Only
 * JsonPSIUpgrade validates itself: its constructor seeds five entries per stat list, and
 * CheckValid confirms that every list still has exactly five.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class ItemLoader
{
    public partial class JsonPSI
    {
        public partial class JsonPSIUpgrade
        {
            /// <summary>
            /// Seeds each of the 22 stat lists with exactly five entries, so a freshly built
            /// upgrade already passes CheckValid. Each ProgressTimes entry starts at 120 and each
            /// SkillValues entry at 10. Every combat and defence list starts with five zeros.
            /// </summary>
            public JsonPSIUpgrade()
            {
                ProgressTimes = new List<float>() { 120f, 120f, 120f, 120f, 120f };
                SkillValues = new List<int>() { 10, 10, 10, 10, 10 };
                // The combat and defence lists below come in plain and shield variants, mirroring
                // the fields of JsonPSICombatInfoDefence.
                MeleeDamages = new List<float>() { 0, 0, 0, 0, 0 };
                MeleeForces= new List<float>() { 0, 0, 0, 0, 0 };
                RangeDamages = new List<float>() { 0, 0, 0, 0, 0 };
                RangeForces = new List<float>() { 0, 0, 0, 0, 0 };
                RangeSpeeds = new List<float>() { 0, 0, 0, 0, 0 };
                RangeAccuracies = new List<float>() { 0, 0, 0, 0, 0 };
                MeleeDefences = new List<float>() { 0, 0, 0, 0, 0 };
                RangeDefences = new List<float>() { 0, 0, 0, 0, 0 };
                MeleeDamageReductions = new List<float>() { 0, 0, 0, 0, 0 };
                RangeDamageReductions = new List<float>() { 0, 0, 0, 0, 0 };
                ExplosionDefences = new List<float>() { 0, 0, 0, 0, 0 };
                FireDefences = new List<float>() { 0, 0, 0, 0, 0 };
                PoisoningDefences = new List<float>() { 0, 0, 0, 0, 0 };
                MeleeShieldDefences = new List<float>() { 0, 0, 0, 0, 0 };
                RangeShieldDefences = new List<float>() { 0, 0, 0, 0, 0 };
                MeleeShieldDamageReductions = new List<float>() { 0, 0, 0, 0, 0 };
                RangeShieldDamageReductions = new List<float>() { 0, 0, 0, 0, 0 };
                ExplosionShieldDefences = new List<float>() { 0, 0, 0, 0, 0 };
                FireShieldDefences = new List<float>() { 0, 0, 0, 0, 0 };
                PoisoningShieldDefences = new List<float>() { 0, 0, 0, 0, 0 };
            }

            /// <summary>
            /// Returns true only when all 22 lists hold exactly five entries, the count the
            /// constructor seeds. For example, if loaded data gives RangeSpeeds four values, the
            /// result is false even when the other 21 lists are correct. The &amp;&amp; chain stops
            /// at the first list that fails. A null list reached before any failure throws a
            /// NullReferenceException when its Count is read, rather than returning false.
            /// </summary>
            public bool CheckValid()
            {
                return ProgressTimes.Count == 5 && SkillValues.Count == 5 && MeleeDamages.Count == 5 && MeleeForces.Count == 5 && RangeDamages.Count == 5 && RangeForces.Count == 5 &&
                    RangeSpeeds.Count == 5 && RangeAccuracies.Count == 5 && MeleeDefences.Count == 5 && RangeDefences.Count == 5 && MeleeDamageReductions.Count == 5 && RangeDamageReductions.Count == 5 &&
                    ExplosionDefences.Count == 5 && FireDefences.Count == 5 && PoisoningDefences.Count == 5 && MeleeShieldDefences.Count == 5 && RangeShieldDefences.Count == 5 &&
                    MeleeShieldDamageReductions.Count == 5 && RangeShieldDamageReductions.Count == 5 && ExplosionShieldDefences.Count == 5 && FireShieldDefences.Count == 5 && PoisoningShieldDefences.Count == 5;
            }
        }

        /// <summary>
        /// Holds dismantle settings: a list of resource units, an item count, a progress time and a
        /// skill value. IsAutoSwitchAllowed defaults to true and the unit list starts empty but
        /// non-null.
        /// </summary>
        [System.Serializable]
        public class JsonPSIDismantle
        {
            public bool IsAutoSwitchAllowed = true;
            public List<SaveItemUnitResource> PSIItemUnits = new List<SaveItemUnitResource>();
            public int ItemCount;
            /// <summary>
            /// ProgressTime is a long, unlike the float progress times of JsonPSIUpgrade, so it can
            /// only hold whole values.
            /// </summary>
            public long ProgressTime;
            //IMPORTANT AS DATABASE TAG: "ESkillDismantle"
            public int SkillValue;
        }

        /// <summary>
        /// Wraps a list of burn entries. The list starts empty, so a definition without entries
        /// still has a non-null collection to iterate.
        /// </summary>
        [System.Serializable]
        public class JsonPSIResourceBurn
        {
            public List<JsonPSIResourceBurnInfo> JsonPSIResourceBurnInfos = new List<JsonPSIResourceBurnInfo>();
        }

        /// <summary>
        /// One burn entry. Time is a float, while Skill and RequiredLevel are ints, and all three
        /// are zero unless loaded.
        /// </summary>
        [System.Serializable]
        public class JsonPSIResourceBurnInfo
        {
            public float Time;
            public int Skill;
            public int RequiredLevel;
        }

        /// <summary>
        /// Two string keys, a rocket prefab and a projectile type, both null unless loaded.
        /// </summary>
        [System.Serializable]
        public class JsonPSIRocket
        {
            public string PrefabRocket;
            public string ProjectileType;
        }

        /// <summary>
        /// PrefabEquipment2 is a second prefab key kept alongside PrefabEquipment. Both lists start
        /// empty, so an entry without blood textures or attribute infos still has non-null
        /// collections.
        /// </summary>
        [System.Serializable]
        public class JsonPSIEquipment
        {
            public string EquipmentType;
            public string PrefabEquipment;
            public string PrefabEquipment2;
            public List<string> TexturesBloodEffects = new List<string>();
            public List<JsonNpcAttributeInfo> JsonNpcAttributeInfos = new List<JsonNpcAttributeInfo>();
        }

        /// <summary>
        /// AIEquipmentValue defaults to 10 while AIEquipmentType stays null until loaded.
        /// </summary>
        [System.Serializable]
        public class JsonPSIAIPlayerEquipment
        {
            public string AIEquipmentType;
            public int AIEquipmentValue = 10;
        }

        /// <summary>
        /// Empty base type from which the range, flame and melee combat infos derive, so a variable
        /// typed as JsonPSICombatInfo can refer to any of the three. JsonPSICombatInfoDefence does
        /// not derive from it.
        /// </summary>
        [System.Serializable]
        public class JsonPSICombatInfo
        {

        }
        /// <summary>
        /// SEID starts at -1, while every damage, bleeding, recovery and medicate value starts at
        /// zero. The range and melee combat infos each create one of these.
        /// </summary>
        [System.Serializable]
        public class JsonPSICombatSEinjuryInfo
        {
            public int SEID = -1;
            public float Damage; 
            public float DamageBuildComponent;
            public float BleedingDamagePerMinute; 
            public float BleedingTime;
            public float RecoverTime;
            public float MedicateValue;       
        }

        /// <summary>
        /// Range defaults to 15 and RangeHunting to 7, so by default the hunting distance is the
        /// shorter of the two.
        /// </summary>
        [System.Serializable]
        public class JsonPSICombatInfoRange : JsonPSICombatInfo
        {
            public string ProjectileType;
            public float Range = 15f;
            public float RangeHunting = 7f;

            /// <summary>
            /// Starts at 1 rather than 0, unlike most numeric fields in these types.
            /// </summary>
            public float WeaponRangeForce = 1f;

            /// <summary>
            /// The injury, skill and poisoning members are created here, so a range info built in
            /// code never has them null. JsonPSICombatInfoMelee carries the same three members.
            /// </summary>
            public JsonPSICombatSEinjuryInfo JsonPSICombatSEinjuryInfo = new JsonPSICombatSEinjuryInfo();
            public JsonPSICombatSkillInfo JsonPSICombatSkillInfo = new JsonPSICombatSkillInfo();
            public List<JsonPSISEPoisoningInfo> JsonPSISEPoisoningInfos = new List<JsonPSISEPoisoningInfo>();
        }

        /// <summary>
        /// All three defence values default to 100 rather than 0.
        /// </summary>
        [System.Serializable]
        public class JsonPSIItemDefenceInfo
        {
            public float FireDefence = 100f;
            public float ExplosionDefence = 100f;
            public float AcidDefence = 100f;
        }

        /// <summary>
        /// Pairs a minimum and a maximum explosion, both built by JsonPSIExplosion's constructor
        /// and so already carrying its FirePower default, with a list of trigger entries that
        /// starts empty.
        /// </summary>
        [System.Serializable]
        public class JsonPSIExplosionDynamic
        {
            public List<JsonPSIExplosionDynamicInfo> JsonPSIExplosionDynamicInfos = new List<JsonPSIExplosionDynamicInfo>();
            public JsonPSIExplosion JsonPSIExplosionMin = new JsonPSIExplosion();
            public JsonPSIExplosion JsonPSIExplosionMax = new JsonPSIExplosion();
        }

        [System.Serializable]
        public class JsonPSIExplosionDynamicInfo
        {
            /// <summary>
            /// Both values are percentages, but TriggerValue is an int and TriggerFactor is a
            /// float, so only the factor can hold a fraction such as 12.5.
            /// </summary>
            public int TriggerValue; //In percent
            public float TriggerFactor; //In percent
            public int ExplosionEffectID;

        }

        [System.Serializable]
        public partial class JsonPSIExplosion
        {
            /// <summary>
            /// Every Vector2 here, a Unity struct of two floats, starts at (0, 0) except FirePower,
            /// which the constructor sets.
            /// </summary>
            public Vector2 ImmobilizedTime;
            public Vector2 ExplosionDamage;
            public Vector2 FireDamage;
            public Vector2 IngniteDamage;
            public Vector2 AcidDamage;
            public Vector2 FirePower;
            /// <summary>
            /// IsDestroyTreeOnHit defaults to true, so an explosion definition must set it to false
            /// explicitly to turn it off.
            /// </summary>
            public bool IsDestroyTreeOnHit = true;
            public int ExplosionEffectID;
            public float ImmobolizedRange;
            /// <summary>
            /// Because -1 marks these direct-creature values as unset, a real value of -1 cannot be
            /// told apart from the unset state.
            /// </summary>
            public float ExplosionDamageDirectCreature = -1f; //-1 is null value
            public float ExplosionRange;
            public float FireDamageDirectCreature = -1f; //-1 is null value
            public float FireRange;
            public float IngniteDamageDirectCreature = -1f; //-1 is null value
            public float IngniteRange;
            public float AcidDamageDirectCreature = -1f; //-1 is null value
            public float AcidRange;
            public float FireSpawnRange;
            public float FireBurnTime;
            /// <summary>
            /// FireIgniteTime defaults to 21.5, while FireBurnTime and FireSpawnRange stay at 0.
            /// </summary>
            public float FireIgniteTime = 21.5f;
            public List<JsonPSIExplosionSE> JsonPSIExplosionSEs = new List<JsonPSIExplosionSE>();

            /// <summary>
            /// Sets FirePower to (2.5, 3) after the field initializers have run. Every
            /// JsonPSIExplosion created with this constructor starts with that pair, including the
            /// nested ones in JsonPSIExplosionDynamic and JsonPSIBuildExplosionInfo.
            /// </summary>
            public JsonPSIExplosion()
            {
                FirePower = new Vector2(2.5f, 3f);
            }
        }

        /// <summary>
        /// One SE entry of an explosion, keyed by SEID, with Vector2 values for the value itself
        /// and for component shock range, damage and overpowered value. ValueDirectCreature uses
        /// the same -1 unset marker as the direct-creature fields of JsonPSIExplosion.
        /// </summary>
        [System.Serializable]
        public class JsonPSIExplosionSE
        {
            public Vector2 Value;
            public Vector2 ComponentShockRange;
            public Vector2 ComponentShockDamage;
            public Vector2 ComponentShockOverPoweredValue;
            public int SEID;
            public float ValueDirectCreature = -1f; //-1 is null value
            public float Range;
        }

        /// <summary>
        /// Range and RangeSound are Vector2 pairs and Position is a Vector3. Itensity is spelled
        /// this way here and in JsonPSIRadiationExplosion, and serializers that map public field
        /// names match that exact spelling.
        /// </summary>
        [System.Serializable]
        public class JsonPSIRadiationSource
        {
            public Vector2 Range;
            public Vector2 RangeSound;
            public Vector3 Position;
            public float Itensity;
            public float Time;
        }

        /// <summary>
        /// Shares the three component shock Vector2 fields with JsonPSIExplosionSE, but holds a
        /// single Itensity instead of an SEID and value.
        /// </summary>
        [System.Serializable]
        public class JsonPSIRadiationExplosion
        {
            public Vector2 Range;
            public Vector2 ComponentShockRange;
            public Vector2 ComponentShockDamage;
            public Vector2 ComponentShockOverPoweredValue;
            public float Itensity;
        }

        /// <summary>
        /// Flame variant of the combat info, with three floats that all start at zero.
        /// </summary>
        [System.Serializable]
        public class JsonPSICombatInfoFlame : JsonPSICombatInfo
        {
            public float FireDamage;
            public float IngniteDamage;
            public float BurnTime;
        }

        /// <summary>
        /// Melee variant of the combat info. Speed defaults to 2.65, the animation offset to 0.25,
        /// the AOE cooldown to 2.5 and the AOE chance to 1.
        /// </summary>
        [System.Serializable]
        public class JsonPSICombatInfoMelee : JsonPSICombatInfo
        {
            public float WeaponMeleeSpeed = 2.65f;
            public float AnimationOffSet = 0.25f;
            public float WeaponMeleeForce;
            /// <summary>
            /// IsAOE defaults to false, so RangeAOE, CoolDownAOE and ChanceAOE hold values even
            /// while area attacks are off.
            /// </summary>
            public bool IsAOE;
            public float RangeAOE;
            public float CoolDownAOE = 2.5f;
            public float ChanceAOE = 1f;

            public JsonPSICombatSEinjuryInfo JsonPSICombatSEinjuryInfo = new JsonPSICombatSEinjuryInfo(); //secondary WOULND GIVEN BY THIS ITEM TOO
            public JsonPSICombatSkillInfo JsonPSICombatSkillInfo = new JsonPSICombatSkillInfo();
            public List<JsonPSISEPoisoningInfo> JsonPSISEPoisoningInfos = new List<JsonPSISEPoisoningInfo>();
        }

        /// <summary>
        /// Holds 14 defence values that all start at zero: seven general ones, then seven with
        /// Shield in the name that mirror them. It does not derive from JsonPSICombatInfo.
        /// </summary>
        [System.Serializable]
        public class JsonPSICombatInfoDefence
        {
            public float WeaponMeleeDefence;
            public float WeaponRangeDefence;
            public float WeaponMeleeDamageReduction;
            public float WeaponRangeDamageReduction;
            public float WeaponExplosionDefence;
            public float WeaponFireDefence;
            public float WeaponPoisoningDefence;

            //IF weapon is an instance of ShieldCombatComponent:
            public float WeaponMeleeShieldDefence;
            public float WeaponRangeShieldDefence;
            public float WeaponMeleeShieldDamageReduction;
            public float WeaponRangeShieldDamageReduction;
            public float WeaponExplosionShieldDefence;
            public float WeaponFireShieldDefence;
            public float WeaponPoisoningShieldDefence;
        }

        /// <summary>
        /// Two int skill values, one for creatures and one for constructions, both zero unless
        /// loaded.
        /// </summary>
        [System.Serializable]
        public class JsonPSICombatSkillInfo
        {
            //IF weapon is an instance of MeleeSkillTrainerComponent or RangeSkillTrainerComponent:
            //IMPORTANT AS DATABASE TAG: "EMeleeCombatSkill" or "ERangeCombatSkill"
            public int SkillValueCreature;
            public int SkillValueConstruction;
        }

        /// <summary>
        /// A single material type string for shields, null unless loaded.
        /// </summary>
        [System.Serializable]
        public class JsonPSIWeaponShieldInfo
        {
            public string MaterialType;
        }

        /// <summary>
        /// Bow settings. Timing values are floats and default to zero. PSIAudioInfoShot is created
        /// up front so it is never null on a new instance.
        /// </summary>
        [System.Serializable]
        public class JsonPSIWeaponBowInfo
        {
            public string SpriteSecondSlot;
            public string ProjectileType;
            public float ShootAccuracy;
            public float AimingTime;

            /// <summary>
            /// For example, AimingTime 1.0 with BendTime 0.6 meets the rule stated beside BendTime.
            /// </summary>
            public float BendTime; //IMPORTANT: BendTime < AimingTime
            public float CoolDownAfterShotTime;

            public JsonPSIAudioInfo PSIAudioInfoShot = new JsonPSIAudioInfo();
        }

        /// <summary>
        /// Gun settings. BulletsPerShot, AdditionalBursts and TimeBetweenBursts all default to
        /// zero, unlike the RPG info, which starts BulletsPerShot at 1.
        /// </summary>
        [System.Serializable]
        public class JsonPSIWeaponGunInfo
        {
            public string SpriteSecondSlot;
            public string ProjectileType;
            public float ShootAccuracy;
            public float AimingTime;
            public int BulletsPerShot;
            public int AdditionalBursts;
            public float TimeBetweenBursts;

            public JsonPSIAudioInfo PSIAudioInfoShot = new JsonPSIAudioInfo();
        }

        /// <summary>
        /// RPG settings. ShootSpeed defaults to 10 and BulletsPerShot to 1, while aiming, reloading
        /// and accuracy start at zero.
        /// </summary>
        [System.Serializable]
        public class JsonPSIWeaponRPGInfo
        {
            public float AimingTime;
            public float ReloadingTime;
            public float ShootAccuracy;
            public float ShootSpeed = 10f;
            public int BulletsPerShot = 1;

            public JsonPSIAudioInfo PSIAudioInfoShot = new JsonPSIAudioInfo();
        }

        /// <summary>
        /// Same shape as JsonPSIWeaponMiniGunInfo: an aiming time and a per-second item loss, both
        /// floats at zero.
        /// </summary>
        [System.Serializable]
        public class JsonPSIWeaponFlamethrowerInfo
        {
            public float AimingTime;
            public float ItemLossPerSecond;
        }

        /// <summary>
        /// Same shape as JsonPSIWeaponFlamethrowerInfo.
        /// </summary>
        [System.Serializable]
        public class JsonPSIWeaponMiniGunInfo
        {
            public float AimingTime;
            public float ItemLossPerSecond;
        }

        /// <summary>
        /// Throw settings. MaxEquipCount is an int that defaults to zero. The two existing timing
        /// comments describe InvisibleTime and ThrowPositionOffsetTime.
        /// </summary>
        [System.Serializable]
        public class JsonPSIWeaponThrowInfo
        {
            public string SpriteSecondSlot;
            public float AimingTime;
            public float InvisibleTime; //Time after throw; while the item is invisible for the player (e.g. rocks will disappear during this time)
            public float ThrowPositionOffsetTime; //used while throwing to have a better feeling (e.g. grenade is lower)
            public string PrefabThrow;
            public string ProjectileType;
            public int MaxEquipCount;

            public JsonPSIAudioInfo PSIAudioInfoThrow = new JsonPSIAudioInfo();
        }

        /// <summary>
        /// Lists the ammo resource units with two flags that both default to false. The list starts
        /// empty but non-null.
        /// </summary>
        [System.Serializable]
        public class JsonPSIWeaponAmmoItemsInfo
		{
            public List<SaveItemUnitResource> AmmoItems = new List<SaveItemUnitResource>();
            public bool IsFuelUse;
            public bool IsUseServerDelayUpdate;
		}

        /// <summary>
        /// Shell ejection settings. ShellSpreadFactor is a Vector2 pair, while speed and angular
        /// velocity are single floats.
        /// </summary>
        [System.Serializable]
        public class JsonPSIWeaponShellInfo
        {
            public Vector2 ShellSpreadFactor;
            public string ShellType;
            public float ShellSpeed;
            public float ShellAngularVelocity;
        }

        /// <summary>
        /// Consumption settings. CausingSMs holds int IDs and SEPoisoningInfos holds the same entry
        /// type the combat infos use. Both lists start empty.
        /// </summary>
        [System.Serializable]
        public class JsonPSIConsume
        {
            public List<int> CausingSMs = new List<int>();
            public float ConsumeTime;
            public float ConsumeValue;
            public bool IsAllowedBreakDown;
            public List<JsonPSISEPoisoningInfo> SEPoisoningInfos = new List<JsonPSISEPoisoningInfo>();
        }

        /// <summary>
        /// Two sprite keys, one for the valid state and one for the invalid state.
        /// </summary>
        [System.Serializable]
        public class JsonPSIJobIconInfo
        {
            public string SpriteValid;
            public string SpriteInvalid;
        }

        /// <summary>
        /// Probability defaults to 1, while SEID and Value start at zero. The consume and combat
        /// infos all use this same entry type.
        /// </summary>
        [System.Serializable]
        public class JsonPSISEPoisoningInfo
        {
            public int SEID;
            public float Value;
            public float Probability = 1f;
        }

        /// <summary>
        /// Food settings. DistPrefabTableSlot pairs with PrefabTableSlot, and the cook info list
        /// starts empty.
        /// </summary>
        [System.Serializable]
        public class JsonPSIFood
        {
            public string PrefabTableSlot;
            public float DistPrefabTableSlot;
            public string FoodType;
            public bool IsRaw;
            public bool IsAnimalFeed;
            public List<JsonPSIFoodCookInfo> JsonPSIFoodCookInfos = new List<JsonPSIFoodCookInfo>();
        }

        /// <summary>
        /// Prefab key plus a consume type string, which the tag comment ties to a database type.
        /// </summary>
        [System.Serializable]
        public class JsonPSISubstance
        {
            public string Prefab;
            //IMPORTANT AS DATABASE TAG: "EConsumeSubstanceType"
            public string ConsumeType;
        }

        /// <summary>
        /// A single butcher type string, null unless loaded.
        /// </summary>
        [System.Serializable]
        public class JsonPSIButcher
        {
            public string ButcherType;
        }

        /// <summary>
        /// One cook entry. RequiredCount defaults to 1, and both lists start empty.
        /// </summary>
        [System.Serializable]
        public class JsonPSIFoodCookInfo
        {
            public List<string> FoodTypes = new List<string>();
            public int RequiredCount = 1;
            public List<SaveItemUnitResource> Items = new List<SaveItemUnitResource>();
        }

        /// <summary>
        /// The three tool keys default to string.Empty, not to the text "null" used by KeyTool2 and
        /// the build sections. Code that tests them must therefore check for emptiness rather than
        /// for that literal. MedicineLevel starts at 1.
        /// </summary>
        [System.Serializable]
        public class JsonPSIMedicine
        {
            public string CToolKey = string.Empty;
            public string CToolKeyGround = string.Empty;
            public string CToolKeySelf = string.Empty;
            public float MedicateTime;
            public float MedicineValue = 0f;
            public int MedicineLevel = 1;
            public float RadiationRemoveFactor = 0f;
            public float ModifierOnGround;
        }

        /// <summary>
        /// Clothing settings. ColorsCount defaults to 1, and all three lists start empty. Every
        /// texture and sprite key stays null unless loaded.
        /// </summary>
        [System.Serializable]
        public class JsonPSIClothesGeneral
        {
            public string ClothesType;
            public string PrefabClothes;
            public int ColorsCount = 1;
            public List<int> PreferedStartColorIndices = new List<int>();
            public List<string> ColorKeys = new List<string>();
            public string SpriteSprite;
            public string TextureSprite;
            public string TextureBodyNormal;
            public string TextureBodyMask;
            public bool IsDisableTextureColor;
            public bool IsUseColorMask;
            public bool IsGlasses;
            public List<string> TexturesBloodEffects = new List<string>();
        }

        /// <summary>
        /// BuildTypeArea is an enum field, so until loaded it holds the enum member whose value is
        /// 0.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildGeneral
        {
            public BuildingManager.BUILD_TYPE_TYPE BuildTypeArea;
            public string FurnitureType;
            public string PrefabBuildMode;
            public string PrefabBluePrint;
            public string PrefabBuildComponent;
            /// <summary>
            /// Both sections default to the four-letter text "null", not a null reference, so a
            /// reference check for null will not match the default.
            /// </summary>
            public string BuildTypeSection = "null";
            public string BuildTypeUnderSection = "null";
            public bool IsNeedingAndBlockingTerrain;
            /// <summary>
            /// Defaults to -1 rather than 0.
            /// </summary>
            public int MaxUnitsPerPlayer = -1;
            public bool IsBlockAccessPoints;
            public bool IsItemClearFromAccessPointsAllowed;
            /// <summary>
            /// Both materials default to the text "undefined".
            /// </summary>
            public string ConstructionMaterial = "undefined";
            public string FenceMaterial = "undefined";
            public bool IsMoveAllowed;
            public bool IsRequireNonBurnedGround = true;
            /// <summary>
            /// All four icon positions default to (0, 1, 0).
            /// </summary>
            public Vector3 PositionInfoIcon = new Vector3(0f,1f,0f);
            public Vector3 PositionJobSelect = new Vector3(0f, 1f, 0f);
            public Vector3 PositionSelectIcon = new Vector3(0f, 1f, 0f);
            public Vector3 PositionAimingIcon = new Vector3(0f, 1f, 0f); //if someone is aiming at it, this is the position where the icon marks the building
        }

        /// <summary>
        /// Bundles seven build-related members, each created up front, so a new instance can be
        /// read down any of these paths without null checks.
        /// </summary>
        [System.Serializable]
        public class JsonPSIMatInfos
        {
            public JsonPSIBuildInfo JsonPSIBuildInfo = new JsonPSIBuildInfo();
            public JsonPSIBuildFailInfo JsonPSIBuildFailInfo = new JsonPSIBuildFailInfo();
            public JsonPSIBuildStatus JsonPSIBuildStatus = new JsonPSIBuildStatus();
            public JsonPSIBuildRoomInfo JsonPSIBuildRoomInfo = new JsonPSIBuildRoomInfo();
            public JsonPSIItemDefenceInfo JsonPSIItemDefenceInfo = new JsonPSIItemDefenceInfo();

            //Effects
            public JsonPSIFireBurnInfo JsonPSIFireBurnInfo = new JsonPSIFireBurnInfo();
            public JsonPSIBCMBurnInfo JsonPSIBCMBurnInfo = new JsonPSIBCMBurnInfo();
        }

        /// <summary>
        /// GrassRemoveArea is a Vector3Int, so it holds whole-number extents only.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildBlockInfo
        {
            public bool IsRemovingPlants;
            public bool IsRemovingGrass;
            public Vector3Int GrassRemoveArea;
        }

        /// <summary>
        /// Build cost defaults: BuildTime 5, DestroyTime 0, SkillValue 25 and AIPriority 1. The
        /// resource unit list starts empty.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildInfo
        {
            public List<SaveItemUnitResource> PSIItemUnits = new List<SaveItemUnitResource>();
            public float BuildTime = 5f;
            public float DestroyTime = 0f;
            //IMPORTANT AS DATABASE TAG: "ESkillBuilder"
            public int SkillValue = 25;
            public int AIPriority = 1;
        }

        /// <summary>
        /// RepairSpeed defaults to 1 and RepairInvalidTime to 10. The stage and effect lists start
        /// empty.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildRepairInfo
        {
            public float RepairSpeed = 1f;
            public float RepairInvalidTime = 10f;
            public List<JsonPSIBuildRepairStageInfo> PSIBuildRepairStageInfos = new List<JsonPSIBuildRepairStageInfo>();
            public List<JsonPSIBuildDamageEffectInfo> PSIBCEffectTypeInfos = new List<JsonPSIBuildDamageEffectInfo>(); //These effects are applied if your health falls under the related value
        }

        /// <summary>
        /// Weather settings. IsActive and IsShortCircuitRisk default to false, and the effect list
        /// uses the same entry type as the repair info.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildWeatherInfo
        {
            public bool IsActive;
            public List<JsonPSIBuildDamageEffectInfo> PSIBCEffectTypeInfos = new List<JsonPSIBuildDamageEffectInfo>();
            public bool IsShortCircuitRisk;
        }

        /// <summary>
        /// One repair stage, pairing a WhenValueLower threshold with the resource units listed for
        /// it.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildRepairStageInfo
        {
            public float WhenValueLower;
            public List<SaveItemUnitResource> PSIItemUnits = new List<SaveItemUnitResource>();
        }

        /// <summary>
        /// One effect entry. WhenValueLower is the threshold that the repair info's field comment
        /// refers to, and EffectType is a database-tagged string.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildDamageEffectInfo
        {
            public float WhenValueLower;
            //IMPORTANT AS DATABASE TAG: "EBuildComponentEffectType"
            public string EffectType;
            public float Value;
        }

        /// <summary>
        /// Fail defaults: MinChanceOfFail 0, MaxChanceOfFail 0.95, DownFactor 0.01, MaxSkillLevel 5
        /// and LostItemsFactor 0.5. The minimum sits below the maximum and both lie within 0 to 1.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildFailInfo
        {
            public float MinChanceOfFail = 0f;
            public int MaxSkillLevel = 5;
            public float DownFactor = 0.01f;
            public float MaxChanceOfFail = 0.95f;
            public float LostItemsFactor = 0.5f;
        }

        /// <summary>
        /// Health defaults to 300 and LightningStrikeProbablity to 0. Both positions start at the
        /// origin.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildStatus
        {
            public Vector3 AimPosition;
            public Vector3 LightningStrikePosition;
            public float Health = 300f;
            public float LightningStrikeProbablity = 0f;
            public bool IsDestroyBlocked;
            public bool IsResetHealthOnLoad;
        }

        /// <summary>
        /// IsActiveMelee defaults to false. The melee info is created up front, carrying its own
        /// defaults such as WeaponMeleeSpeed 2.65.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildAttackReactInfo
        {
            public bool IsActiveMelee;
            public JsonPSICombatInfoMelee JsonPSICombatInfoMelee = new JsonPSICombatInfoMelee();
        }

        /// <summary>
        /// BeautyFactor defaults to 2.5 and DemoralizeFactor to 0.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildRoomInfo
        {
            public float BeautyFactor = 2.5f;
            public float DemoralizeFactor = 0;
        }

        /// <summary>
        /// Two string lists, materials and material types, both starting empty.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildTestTargetInfo
        {
            public List<string> Materials = new List<string>();
            public List<string> MaterialTypes = new List<string>();
        }

        /// <summary>
        /// IsRequirePower defaults to false, and the attribute info list starts empty.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildDefenceInfo //constructions like the turrets
        {
            public bool IsRequirePower;
            public List<JsonNpcAttributeInfo> JsonNpcAttributeInfos = new List<JsonNpcAttributeInfo>();
        }

        /// <summary>
        /// Two floats, a minimum and a factor, both zero unless loaded.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildFunctionInfo
        {
            public float MinValue;
            public float Factor;
        }

        /// <summary>
        /// The nested explosion is created with JsonPSIExplosion's constructor, so its FirePower
        /// starts at (2.5, 3). PropabilityByLightingStrike keeps this exact spelling for field-name
        /// matching.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildExplosionInfo
        {
            public Vector3 Position;
            public bool IsActive;
            public float PropabilityByLightingStrike;
            public JsonPSIExplosion JsonPSIExplosion = new JsonPSIExplosion();
        }


        /// <summary>
        /// KeyTool2 defaults to the text "null" while KeyTool and KeyThis stay null references. The
        /// animation type and state strings come in idle and action pairs.
        /// </summary>
        [System.Serializable]
        public class JsonPSIToolEffectInfo
        {
            public string KeyThis;
            //IMPORTANT AS DATABASE TAG: "EToolEffectType"
            public string EffectType; //Tooltype defines the the VISUAL and VALUE-Effect of using the item
            public string KeyTool;
            public string KeyTool2 = "null";

            public string AnimTypeToolIdle;
            public string AnimTypeToolAction;
            public string AnimStateToolIdle;
            public string AnimStateToolAction;

            public bool IsSetLayerWeightInstant;
            public float RepeatTime;
            public float AnimPreOffSet;
            public int FaceType;

            public string SfxInfoKey;
        }

        /// <summary>
        /// Feeder settings. TrustValue starts at 0, and FoodItemIDs holds int IDs in a list that
        /// starts empty.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildComponentFeeder
        {
            public int MaxCount;
            public float TrustValue = 0f;
            public float ActionPoints;
            public List<int> FoodItemIDs = new List<int>();
        }

        /// <summary>
        /// MaxLureRange defaults to 15. The allowed-creature list holds int IDs and starts empty.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildComponentAnimalCage
        {
            public float MaxLureRange = 15f;
            public List<int> AllowedCreaturesToLure = new List<int>();
        }

        /// <summary>
        /// Has no fields, so it adds nothing to a serialized definition.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildComponentTurret
        {
            //empty, but it is here if you need it
        }

        /// <summary>
        /// GraveType defaults to the text "cheap".
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildComponentGrave
        {
            //IMPORTANT AS DATABASE TAG: "EGraveType"
            public string GraveType = "cheap";
        }

        /// <summary>
        /// Has no fields, so it adds nothing to a serialized definition.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildComponentWeatherForecastMachine
        {
            //empty
        }

        /// <summary>
        /// Sprinkler defaults: plant range 3, grow time reduction 144, fertilizer load time 20,
        /// sprinkler load time 10, 3 rounds, day time 14 and estimated grow speed 0.125.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildComponentSprinkler
        {
            public Vector3 SprinklePoint;
            public int SprinklePlantRange = 3;
            public float SprinklePlantGrowTimeReduce = 144f;
            public float LoadFerilizerTime = 20f;
            public float LoadSprinklerTime = 10f;
            public float VisHeight;
            public float VisRange;
            public int SprinklerRounds = 3;
            public int SprinkleDayTime = 14;
            public float PlantGrowSpeedEstimated = 0.125f; //This is RealTime testing: 1sec = 1 gametime; 24gametime = 1 hour; 3 = time a hour in seconds(3600): 1000tick=3600sec
        }

        /// <summary>
        /// Same shape and default as JsonPSIBuildComponentNest: MinColonistRequired starts at 1.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildComponentColonyStone
        {
            public int MinColonistRequired = 1;
        }

        /// <summary>
        /// Same shape and default as JsonPSIBuildComponentColonyStone.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildComponentNest
        {
            public int MinColonistRequired = 1;
        }

        /// <summary>
        /// Protection defaults: ProtectionRange 15, ProtectionProbability 0.75 and a circle height
        /// of 0.4. ProtectionHeight starts at 0.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildComponentLightningProtector
        {
            public Vector3 ProtectionPoint;
            public Vector3 ImpactPoint;
            //IMPORTANT AS DATABASE TAG: "ELightningProtectorType"
            public string Type;
            public float ProtectionHeight;
            public float ProtectionRange = 15f;
            public float ProtectionProbability = 0.75f;
            public float VizualizationCircleHeight = 0.4f;
        }

        /// <summary>
        /// Unlike the other lists in these types, TimeModifiers and PowerUnitsRequired have no
        /// initializer. They stay null until loaded data fills them, so code reading them cannot
        /// count on an empty list.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildComponentResourceScanner
        {
            public int MaxRadius;
            public float TimeGeneral;
            public List<float> TimeModifiers; //Correspondes to the resource type for scan action according to BUILD_COMPONENT_RSCAN_TYPE enum e.g. stone=0.16;food=0.25...
            public List<float> PowerUnitsRequired; //Correspondes to the resource type for scan action according to BUILD_COMPONENT_RSCAN_TYPE enum e.g. stone=2.0;food=1.8...
            public float PowerUnitsRequiredFinished;
        }

        /// <summary>
        /// TimeRequired is a long, so it holds whole values only. The three pipe mesh keys are
        /// separate strings rather than a list.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildComponentDeepDrilling
        {
            public long TimeRequired;
            public int MaxCount;
            //IMPORTANT AS DATABASE TAG: "EDeepDrillingType"
            public string Type;
            public string MeshPipeH1;
            public string MeshPipeH2;
            public string MeshPipeH3;
        }

        /// <summary>
        /// SlotCount defaults to 1 and DecayMultiplier to 10.
        /// </summary>
        [System.Serializable]
        public class JsonPSIBuildComponentDisposal
        {
            public int SlotCount = 1;
            public float DecayMultiplier = 10f;
        }

        [System.Serializable]
        public partial class JsonPSIBuildComponentReactorComponent
        {
            //IMPORTANT AS DATABASE TAG: "EReactorComponentType"
            public string ComponentType;
        }
    }
}
