/*
 * Plain data classes that Unity can serialize, describing items, resources, crafting, upgrades,
 * weapons, food, medicine, creatures and terrain fire for the rest of the game. Almost every
 * member is a public field whose initializer or constructor supplies the default a new instance
 * starts with. Only three methods hold logic: the IsNull checks on crafting and dismantling data,
 * the burn-info lookup by level, and the food-type getter with its fallback. Nested info objects
 * are usually created inline, so callers can read them without a null check, though a few fields
 * are left null on purpose or have no initializer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PSIToolEffectInfo
{
    public string KeyThis;
    public NpcEffectController.TYPE EffectType;
    public string KeyTool;
    public string KeyTool2;
    public NpcAnimationController.ANIM_TYPE_TOOL_IDLE AnimTypeToolIdle;
    public NpcAnimationController.ANIM_TYPE_TOOL_ACTION AnimTypeToolAction;
    public string AnimStateToolIdle;
    public string AnimStateToolAction;
    public bool IsSetLayerWeightInstant;
    public float RepeatTime;
    public float AnimPreOffSet;
    public int FaceType;
    public string SfxInfoKey;
}

[Serializable]
public class PSIResource
{
    public GameObject PrefabItem;
    public GameObject PrefabTransport;
    public bool IsValidNewGame;
    public int SupplyValue;
    public ItemFunctions.ITEM_RESOURCE_TYPE ResourceType;
    public bool IsAmmo;
    public bool IsRemovedOnNpcDrop;
    public int MaxPerSlot = 1;
    public float ValueNewGame = 1.0f;
}

[Serializable]
public class PSIResourceStatus
{
    public bool IsActiveCombatTarget;
    public bool IsExplosive;
    public PSIExplosionDynamic PSIExplosionDynamic;
    public float MaxHealth = 25.0f;
    public string MaterialType = "tmaterial_metal";
}

[Serializable]
public class PSICraft
{
    public int ItemCount;
    public long ProgressTime;
    public int SkillValue;
    public bool IsAutoSwitchAllowed;

    /// <summary>
    /// This list has no initializer, and IsNull below never reads it, so an entry can list required
    /// units and still count as null.
    /// </summary>
    public List<PSIItemUnit> PropertyStructItemUnitsRequired;

    /// <summary>
    /// Treats the recipe as absent only when ItemCount is exactly zero; a negative count returns
    /// false, just like a positive one.
    /// </summary>
    public bool IsNull()
    {
        if(ItemCount == 0) return true;
        return false;
    }
}

[Serializable]
public class PSIUpgrade
{
    public bool IsUpgrade;

    public List<float> ProgressTimes = new List<float>()
    {
        120.0f,
        120.0f,
        120.0f,
        120.0f,
        120.0f
    };

    public List<int> SkillValues = new List<int>()
    {
        10,
        10,
        10,
        10,
        10
    };

    public List<float> MeleeDamages = new List<float>()
    {
        0.05f,
        0.1f,
        0.15f,
        0.20f,
        0.30f
    };

    public List<float> MeleeForces = new List<float>()
    {
        0.05f,
        0.1f,
        0.15f,
        0.20f,
        0.30f
    };

    public List<float> RangeDamages = new List<float>()
    {
        0.05f,
        0.1f,
        0.15f,
        0.20f,
        0.30f
    };

    public List<float> RangeForces = new List<float>()
    {
        0.05f,
        0.1f,
        0.15f,
        0.20f,
        0.30f
    };

    public List<float> RangeSpeeds = new List<float>()
    {
        0.0f,
        0.0f,
        0.0f,
        0.0f,
        0.0f
    };

    public List<float> RangeAccuracies = new List<float>()
    {
        0.0f,
        0.0f,
        0.0f,
        0.0f,
        0.0f
    };

    /// <summary>
    /// This and the following defence and damage-reduction lists carry the same fourteen names as
    /// the fields of PSICombatInfoDefence, minus its Weapon prefix.
    /// </summary>
    public List<float> MeleeDefences = new List<float>()
    {
        0.0f,
        0.0f,
        0.0f,
        0.0f,
        0.0f
    };

    public List<float> RangeDefences = new List<float>()
    {
        0.0f,
        0.0f,
        0.0f,
        0.0f,
        0.0f
    };

    public List<float> MeleeDamageReductions = new List<float>()
    {
        0.0f,
        0.0f,
        0.0f,
        0.0f,
        0.0f
    };

    public List<float> RangeDamageReductions = new List<float>()
    {
        0.0f,
        0.0f,
        0.0f,
        0.0f,
        0.0f
    };

    public List<float> ExplosionDefences = new List<float>()
    {
        0.0f,
        0.0f,
        0.0f,
        0.0f,
        0.0f
    };

    public List<float> FireDefences = new List<float>()
    {
        0.0f,
        0.0f,
        0.0f,
        0.0f,
        0.0f
    };

    public List<float> PoisoningDefences = new List<float>()
    {
        0.0f,
        0.0f,
        0.0f,
        0.0f,
        0.0f
    };
    
    public List<float> MeleeShieldDefences = new List<float>()
    {
        0.0f,
        0.0f,
        0.0f,
        0.0f,
        0.0f
    };

    public List<float> RangeShieldDefences = new List<float>()
    {
        0.0f,
        0.0f,
        0.0f,
        0.0f,
        0.0f
    };

    public List<float> MeleeShieldDamageReductions = new List<float>()
    {
        0.0f,
        0.0f,
        0.0f,
        0.0f,
        0.0f
    };

    public List<float> RangeShieldDamageReductions = new List<float>()
    {
        0.0f,
        0.0f,
        0.0f,
        0.0f,
        0.0f
    };

    public List<float> ExplosionShieldDefences = new List<float>()
    {
        0.0f,
        0.0f,
        0.0f,
        0.0f,
        0.0f
    };

    public List<float> FireShieldDefences = new List<float>()
    {
        0.0f,
        0.0f,
        0.0f,
        0.0f,
        0.0f
    };

    public List<float> PoisoningShieldDefences = new List<float>()
    {
        0.0f,
        0.0f,
        0.0f,
        0.0f,
        0.0f
    };
}

[Serializable]
public class PSIDismantle
{
    public int ItemCount;
    public long ProgressTime;
    public int SkillValue;
    public bool IsAutoSwitchAllowed;

    /// <summary>
    /// Like the recipe list in PSICraft, this has no initializer and plays no part in IsNull.
    /// </summary>
    public List<PSIItemUnit> PropertyStructItemUnitsSpawned;

    /// <summary>
    /// Same rule as PSICraft.IsNull: true only for an ItemCount of exactly zero.
    /// </summary>
    public bool IsNull()
    {
        if (ItemCount == 0) return true;
        return false;
    }
}

[Serializable]
public class PSIDecaySingleInfo
{
    public ItemContainerManager.DECAY_ROT_TYPE DecayRotType;

    public ItemContainerManager.DECAY_PLACE_TYPE DecayPlaceType = ItemContainerManager.DECAY_PLACE_TYPE.ITEMZONE;

    public float TimeRotting = 28800.0f;

    public List<float> States = new List<float>();
}

[Serializable]
public class PSIDecay
{
    public bool IsToxicWaste;

    public List<PSIDecaySingleInfo> PSIDecaySingleInfos = new List<PSIDecaySingleInfo>();
}

[Serializable]
public class PSIResourceBurn
{
    public List<PSIResourceBurnInfo> PSIResourceBurnInfos = new List<PSIResourceBurnInfo>();

    /// <summary>
    /// Scans the list in order and returns the first entry whose RequiredLevel equals level
    /// exactly. If two entries share a level, the later one is never returned. An empty list or no
    /// match returns null, so callers must check. Example: entries with levels 1, 2, 2 and a query
    /// of 2 return the second entry.
    /// </summary>
    public PSIResourceBurnInfo GetPSIResourceBurnInfoByLevel(int level)
    {
        foreach(PSIResourceBurnInfo info in PSIResourceBurnInfos)
        {
            if (info.RequiredLevel == level)            
                return info;            
        }

        return null;
    }
}

[Serializable]
public class PSIResourceBurnInfo
{
    public float Time;
    public int Skill;
    public int RequiredLevel;
}

[Serializable]
public class PSIRocket
{
    public GameObject PrefabRocket;
    public string ProjectileType;
}

[Serializable]
public class PSIEquipment
{
    public EquipmentBase.EQUIPMENTTYPE EquipmentType;
    public GameObject PrefabEquipment = null;
    public GameObject PrefabEquipment2 = null;
    public float WeaponMeleeDefence;
    public float WeaponRangeDefence;
    public List<Texture2D> TexturesBloodEffects = new List<Texture2D>();
    public List<NpcAttributeInfo> NpcAttributeInfos = new List<NpcAttributeInfo>();
}

[Serializable]
public class PSIAIPlayerEquipment
{
    public EquipmentBase.AIEQUIPMENTTYPE AIEquipmentType;
    public int AIEquipmentValue = 10;
    public int AIEquipmentValueCaluclate;
}

[Serializable]
public class PSICombatInfo
{

}

[Serializable]
public class PSICombatSEinjuryInfo
{
    public float Damage;
    public float DamageBuildComponent;
    public float BleedingDamagePerMinute;
    public float BleedingTime;
    public float RecoverTime;
    /// <summary>
    /// SEID starts at -1 rather than zero, so a new injury info does not share an ID with an entry
    /// whose SEID is zero.
    /// </summary>
    public int SEID = -1;
    public float MedicateValue;
}

[Serializable]
public class PSICombatInfoFlame : PSICombatInfo
{
    public float FireDamage;
    public float IngniteDamage;
    public float BurnTime;
}

[Serializable]
public class PSICombatInfoRange : PSICombatInfo
{
    public string ProjectileType;
    public float WeaponRangeForce;
    public float RangeMax = 5.0f;
    public float RangeHunting = 1.5f;
    public PSICombatSEinjuryInfo PSICombatSEinjuryInfo = new PSICombatSEinjuryInfo();
    public PSICombatSkillInfo PSICombatSkillInfo = new PSICombatSkillInfo();
    public List<PSISEPoisoningInfo> PSISEPoisoningInfos = new List<PSISEPoisoningInfo>();
}

[Serializable]
public class PSICombatInfoMelee : PSICombatInfo
{
    public float WeaponMeleeForce;
    public float WeaponMeleeSpeed;
    public bool IsAOE;
    public float RangeAOE;
    public float AnimationOffSet = 0.25f;
    public float CoolDownAOE = 2.5f;
    public float ChanceAOE = 1.0f; 
    public PSICombatSEinjuryInfo PSICombatSEinjuryInfo = new PSICombatSEinjuryInfo();
    public PSICombatSkillInfo PSICombatSkillInfo = new PSICombatSkillInfo();
    public List<PSISEPoisoningInfo> PSISEPoisoningInfos = new List<PSISEPoisoningInfo>();
}

[Serializable]
public class PSICombatInfoDefence
{
    public float WeaponMeleeDefence;
    public float WeaponRangeDefence;
    public float WeaponMeleeDamageReduction;
    public float WeaponRangeDamageReduction;
    public float WeaponExplosionDefence;
    public float WeaponFireDefence;
    public float WeaponPoisoningDefence;

    public float WeaponMeleeShieldDefence;
    public float WeaponRangeShieldDefence;
    public float WeaponMeleeShieldDamageReduction;
    public float WeaponRangeShieldDamageReduction;
    public float WeaponExplosionShieldDefence;
    public float WeaponFireShieldDefence;
    public float WeaponPoisoningShieldDefence;
}

[Serializable]
public class PSICombatSkillInfo
{
    public int SkillValueCreature;
    public int SkillValueConstruction;
}

[Serializable]
public class PSIWeaponShootInfo
{
    public float ShootAccuracy;
}

[Serializable]
public class PSIWeaponShieldInfo
{
    public string MaterialType;
}

[Serializable]
public class PSIWeaponBowInfo
{
    public Sprite SpriteSecondSlot;
    public string ProjectileType;
    public float AimingTime;
    public float BendTime;
    public float CoolDownAfterShotTime;
    public float ShootAccuracy;

    public PSIAudioInfo PSIAudioInfoShot = new PSIAudioInfo();
}

[Serializable]
public class PSIWeaponGunInfo
{
    public Sprite SpriteSecondSlot;
    public string ProjectileType;
    public float AimingTime;
    public int BulletsPerShot;
    public int AdditionalBursts;
    public float TimeBetweenBursts;
    public float ShootAccuracy;

    public PSIAudioInfo PSIAudioInfoShot = new PSIAudioInfo();
}

[Serializable]
public class PSIWeaponRPGInfo
{
    public float AimingTime;
    public float ReloadingTime;
    public float ShootAccuracy;
    public float ShootSpeed = 10.0f;
    public int BulletsPerShot = 1;

    public PSIAudioInfo PSIAudioInfoShot = new PSIAudioInfo();
}

[Serializable]
public class PSIWeaponFlamethrowerInfo
{
    public float AimingTime;
    public float ItemLossPerSecond;
}

[Serializable]
public class PSIWeaponThrowInfo
{
    public Sprite SpriteSecondSlot;
    public float AimingTime;
    public float InvisibleTime;
    public float ThrowPositionOffsetTime;
    public GameObject PrefabThrow;
    public string ProjectileType;
    public int MaxEquipCount;

    /// <summary>
    /// Unlike the shot audio in the bow, gun and RPG infos, this is explicitly null, so readers
    /// must check it before use.
    /// </summary>
    public PSIAudioInfo PSIAudioInfoThrow = null;
}

[Serializable]
public class PSIWeaponMiniGunInfo
{
}

[Serializable]
public class PSIWeaponAmmoItemsInfo
{
    public bool IsFuelUse;
    public bool IsUseServerDelayUpdate;
    public List<ItemUnitResource> AmmoItems = new List<ItemUnitResource>();
}

[Serializable]
public class PSIWeaponShellInfo
{
    public string ShellType;
    public float ShellSpeed;
    public float ShellAngularVelocity;
    public Vector2 ShellSpreadFactor;
}

[Serializable]
public class PSIConsume
{
    public float ConsumeTime;
    public float ConsumeValue;

    public bool IsAllowedBreakDown;

    public List<int> CausingSMs = new List<int>();
    public List<PSISEPoisoningInfo> SEPoisoningInfos = new List<PSISEPoisoningInfo>();
}


[Serializable]
public class PSIJobIconInfo
{
    public Sprite SpriteValid;
    public Sprite SpriteInvalid;
}

[Serializable]
public class PSISEPoisoningInfo
{
    public int SEID;
    public float Value;
    public float Probability = 1.0f;
}

[Serializable]
public class PSIFood
{
    public GameObject PrefabTableSlot;
    public float DistPrefabTableSlot;

    public ItemFoodManager.FOOD_TYPE FoodType;

    public bool IsRaw;
    public bool IsAnimalFeed;
    public int CompareValueFoodSort;

    public List<PSIFoodCookInfo> PSIFoodCookInfos = new List<PSIFoodCookInfo>();
}

[Serializable]
public class PSISubstance
{
    public GameObject Prefab;
    public ItemFoodManager.CONSUME_TYPE ConsumeType;
}

[Serializable]
public class PSIButcher
{
    public ItemFoodManager.BUTCHER_TYPE ButcherType;
}

[Serializable]
public class PSIFoodCookInfo
{
    public List<ItemFoodManager.FOOD_TYPE> FoodTypes = new List<ItemFoodManager.FOOD_TYPE>();

    public int RequiredCount = 1;

    public List<ItemUnitResource> Items = new List<ItemUnitResource>();

    /// <summary>
    /// Returns the first entry of FoodTypes, or BREAD when the list is empty. Any entries after the
    /// first are ignored here. Example: a list of two types returns the first.
    /// </summary>
    public ItemFoodManager.FOOD_TYPE GetFoodType()
    {
        if(FoodTypes.Count == 0)
        {
            return ItemFoodManager.FOOD_TYPE.BREAD;
        }

        return FoodTypes[0];
    }
}

[Serializable]
public class PSIMedicine
{
    public string CToolKey = string.Empty;
    public string CToolKeyGround = string.Empty;
    public string CToolKeySelf = string.Empty;

    public float MedicateTime;

    public float MedicineValue;

    public int MedicineLevel = 1;

    public float RadiationRemoveFactor;

    public float ModifierOnGround;
}

[Serializable]
public class PSICreatureGenralInfo
{
    public GameObject PrefabCreature;
    public float MaxAge;
}

[Serializable]
public class PSICreatureSpawnInfo
{
    public float ProbabilityGenderMale;
    public float ProbabilityGenderFemale;
    public string SpecialNames = "default";

    public List<PSICreatureAgeSpanProbability> PSICreatureAgeSpanProbabilitys = new List<PSICreatureAgeSpanProbability>();
}

[Serializable]
public class PSICreatureAgeSpanProbability
{
    /// <summary>
    /// AgeSpan stores a span as a two-component vector; each span has its own Probability.
    /// </summary>
    public Vector2 AgeSpan;
    public float Probability;
}

[Serializable]
public class PSICreatureGroupInfo
{
    public bool IsNest;

    public float EquipmentPointsSpawn = 10;

    public float ProbabilitySpawn = 1.0f;
}

[Serializable]
public class PSICreatureLookInfo
{
    public float DecomposeValue = 0.65f;
    public Sprite SpriteInfoMenuNormal;
    public Sprite SpriteInfoMenuAngry;
    public Sprite SpriteInfoMenuSleep;
    public Sprite SpriteInfoMenuDead;
    public Sprite SpriteInfoMenuHurt;
    public Sprite SpriteInfoMenuHappy;
    public Material MatNormal;
    public Material MatDecompose;
    public Texture TextureNormal;
    public Texture TextureDecompose;
    public AnimalFaceSet AnimalFaceSet;
    public int ColorsCount = 1;
    public string AnimalColorSetIndexer = "default";
    public List<string> AnimalColorSetKeys = new List<string>();
    public bool IsUseFaceSprites = false;
    public bool IsUseMaskSprites = false;
    public Sprite SpriteColorMask0;
    public Sprite SpriteColorMask1;
    public Sprite SpriteMenuChoose;
}

[Serializable]
public class PSICreatureLockInfo
{
    public List<int> ItemIDsLocked = new List<int>();
}

[Serializable]
public class PSICreatureMoveInfo
{
    public float MoveSpeed;
}

[Serializable]
public class PSICreatureStatusInfo
{
    public Vector3 PositionHealthPanel;
    public float MaxAge;
    public float MaxHealth;

    public float MedicateTime = 30.0f;

    public float BuryTime = 25.0f;

    public int SkillValueKill;

    public List<PSICreatureBodyPartInfo> PSICreatureBodyPartInfos = new List<PSICreatureBodyPartInfo>();

    public float SkillValueMeleeHitMultiplier = 1.0f;
    public float SkillValueRangeHitMultiplier = 1.0f;

    public List<byte> Schedules = new List<byte>();

    public float RadiationResistance;
    public float RadiationHealingTimeMultiplier = 1.0f;

    public float ImmobilizedHurtFactor = 0.3f;

    public List<int> SEsImmune = new List<int>();

    public string MaterialWhenBodyBlock = "tmaterial_blood";
}

[Serializable]
public class PSICreatureFireInfo
{
    public float BurnTime = 15.0f;
    public float IngniteLimit = 22.5f;
    public float FireDamageSEBurn = 5.0f;
}

[Serializable]
public partial class PSITerrainTreeFireInfo
{
    public float IngniteLimit;

    /// <summary>
    /// Sets the defaults in the constructor rather than in field initializers: BurnTime becomes the
    /// range 35 to 40, and IngniteLimit becomes 25.5, above the plant default of 15 and the
    /// creature default of 22.5.
    /// </summary>
    public PSITerrainTreeFireInfo()
    {
        BurnTime = new Vector2(35.0f, 40.0f);
        IngniteLimit = 25.5f;
    }
}

[Serializable]
public partial class PSITerrainTreeBurnInfo
{
    public int ItemIDBurned;
    public float ScaleToMain = 1.0f;
    public bool IsUseDissolve;
    public string POFireKey = "fire_pinetree_0_2";

    public List<POFireSingleInfo> POFireSingleInfos;

    /// <summary>
    /// Sets three two-component ranges: ToBurnedOffset 1 to 3, and ToBurnedTime and ToDissolveTime
    /// both 2.75 to 3.50. It also creates POFireSingleInfos, whose declaration has no initializer,
    /// so the list is never null after construction.
    /// </summary>
    public PSITerrainTreeBurnInfo()
    {
        ToBurnedOffset = new Vector2(1.0f, 3.0f);
        ToBurnedTime = new Vector2(2.75f, 3.50f);
        ToDissolveTime = new Vector2(2.75f, 3.50f);
        POFireSingleInfos = new List<POFireSingleInfo>();
    }
}

[Serializable]
public class POFireSingleInfo
{
}

[Serializable]
public class PSITerrainPlantFireInfo
{
    public float IngniteLimit = 15.0f;
}

[Serializable]
public class PSITerrainPlantStatusInfo
{
    public float MaxHealth;
    public float RecoverTime = 600.0f;
}

[Serializable]
public class PSICreatureBodyPartInfo
{
    public string TitleKey;
    public float Probability;
    public float DamageMultiplier;
    public float BleedingSpeedMultiplier;
    public float BleedingTimeMultiplier;
    public float RevoverTimeMultiplier;
    public bool IsCritial;
    public float CriticalDifficultyMultiplier;
    public bool IsBCReactMelee;
}

[Serializable]
public class PSICreatureCombatInfo
{
    public PSICreatureAIHitInfo PSICreatureAIHitInfo = new PSICreatureAIHitInfo();
    public PSICombatInfoDefence PSICombatInfoDefence = new PSICombatInfoDefence();
    public PSICombatInfoMelee PSICombatInfoMelee = new PSICombatInfoMelee();
    public PSICombatInfoRange PSICombatInfoRange = new PSICombatInfoRange();
    public PSIWeaponGunInfo PSIWeaponGunInfo = new PSIWeaponGunInfo();
    public PSIRocket PSIRocket = new PSIRocket();
    public PSIWeaponRPGInfo PSIWeaponRPGInfo = new PSIWeaponRPGInfo();
    public PSIExplosion PSIExplosion = new PSIExplosion();

    /// <summary>
    /// A separate PSIExplosion instance from the one above, so editing one never changes the other.
    /// </summary>
    public PSIExplosion PSIExplosionOnDeath = new PSIExplosion();

    public bool IsRangeAttackValid;
    public bool IsRangeRocketAttackValid;
    public bool IsMeleeCombatStatic;
    public float ViewRangePetNonCombat = 6.0f;
    public float ViewRangeDefault;
    public float ViewRangeSleep;

    public bool IsDefendOnEnemiesInNear;

    public bool IsExplosionOnDeath;

    public float ExplosionOnDeathOffsetTime = 4.0f;
    public float ExplosionOnDeathChance = 1.0f;
    public float ExplosionOnDeathBodyMassMin = 0.5f;
}

public class PSICreatureAIHitInfo
{
    public float ChanceHCDefaultAttackBackSingle;
    public float ChanceHCDefaultAttackBackGroup;
}

[Serializable]
public class PSIAnimalAnimationInfo
{
    public List<PSIAnimalAnimationStateInfo> PSIAnimalAnimationInfosGoingAround = new List<PSIAnimalAnimationStateInfo>();
    public List<PSIAnimalAnimationStateInfo> PSIAnimalAnimationInfosGoingAroundCombat = new List<PSIAnimalAnimationStateInfo>();

    public bool IsUseItemLayerIndices;

    public int IndexSleep;
    public int IndexWounded;
    public int IndexDead;
    public int IndexHatch;
    public int IndexFromUnderGround;
    public int IndexToUnderGround;
    public int IndexEatGrass;
    public int IndexEatGround = 1;
    public int IndexEatFeeder = 2;
    public int IndexCage0;
    public int IndexPet0;
    public int IndexDeadExplode;

    public float FromUnderGroundStartOffSet = 0.1f;
}

[Serializable]
public class PSICreatureStaticPositionInfo
{
    public bool IsStatic;
    public bool IsSpawnDespawn;
    public bool IsRemoveTerrainGrass;

    public bool IsCanBreakThroughConstructions;

    public bool IsCanMakeJump;
    public float JumpProbabilityNormal;
    public float JumpProbabilityCombat;
    public float TimeJump = 5.0f;
    public float TimeActiveJump = 1.8f;
    public string AudioKeyFromUnderGround;
    public string AudioKeyToUnderGround;

    public float TimeJobWatch = 60.0f;

    public int RangeNavSearch = 8;
    public int RangeDefaultSearch = 6;
}

[Serializable]
public class PSICreatureAsItemInfo
{
    public bool IsNotTransportableWeight;
    public bool IsButcherStatic;
}

[Serializable]
public partial class PSIAnimalFoodInfo
{
    public float ConsumeTimeGround;
    public float ConsumeValueGround;
    public float ConsumeTimeFeeder;
    public float ConsumeValueFeeder;
    public int ConsumeUnitsFeeder;
    public int ItemIDAnimalFeed;

    public List<int> PredatorTargetIDs;

    /// <summary>
    /// Sets every default in the constructor, including a new empty PredatorTargetIDs list, so that
    /// list is never null after construction. ItemIDAnimalFeed gets the same value that PSITameInfo
    /// uses for ItemIDLure.
    /// </summary>
    public PSIAnimalFoodInfo()
    {
        ConsumeTimeGround = 10.0f;
        ConsumeValueGround = 2400.0f;

        ConsumeTimeFeeder = 15.0f;
        ConsumeValueFeeder = 800.0f;
        ConsumeUnitsFeeder = 1;
        ItemIDAnimalFeed = 1295;
        // This gives a range of 1320 to 1560.
        TimeRangeNextAnimalFeed = new Vector2(22.0f * 60.0f, 26.0f * 60.0f);//*60 because minutes not seconds
        PredatorTargetIDs = new List<int>();
    }
}

[Serializable]
public class PSIAnimalAnimationStateInfo
{
    public string AnimationStateName;

    public int Index;

    public float Probability;

    public List<string> LanguageKeysDoing;
}

[Serializable]
public class PSIAnimalLookInfo
{
    public List<Texture2D> TexturesBloodEffects = new List<Texture2D>();
}

[Serializable]
public class PSITameInfo
{
    public bool IsTameValid;
    public int MinSkillLevelRequiered;
    public int SkillValueOnPet = 500;
    public float BaseChanceOnPet = 0.5f;
    public string KeyNpcTrustInfoContainer = "default";
    public int ItemIDLure = 1295;
    public int ItemCountLure = 15;
    public int TrustValueOnLockImmobilized = -25;
    public int MaxPetsPerPlayer = 100;
}

[Serializable]
public class PSIPetInfo
{
    public Vector2 JobTimeRangeDefault;
    public int JobDistanceDefault;
    public Vector2 JobTimeRangeDefend;
    public int JobDistanceDefend;
}

[Serializable]
public class PSICreatureCorpseInfo
{
    public int MaxValue = 100;
    public float TimeConsume = 30.0f;
    public float ConsumeValue = 2400.0f;
    public int ConsumeValueEatan = 30;
}
