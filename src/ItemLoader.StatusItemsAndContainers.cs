/*
 * Declares serializable data holders for item definitions. Container classes group entry records
 * into one list per item subtype, and entry classes carry plain fields with default values. The
 * only logic is a set of static Convert overloads in JsonItemsSE, which turn the poisoning-related
 * sub-records into runtime objects. Most of them copy fields one to one. The mood-influence list
 * gets a fresh outer list, and face-expression conversion maps its string key through
 * NpcCustomizationManager.GetFaceSetTypeOfKey. Each Convert overload reads only its argument and
 * keeps no state between calls, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public static partial class ItemLoader
{
    private partial class JsonItemsFR
    {
        public partial class JsonItemFRExpire : JsonItemFR
        {
            /// <summary>
            /// A new entry expires after 600 and has a stack cap of int.MaxValue, so any count that
            /// fits in an int stays within the cap unless the data lowers it.
            /// </summary>
            public float TimeExpire = 600f;
            public int MaxStackCount = int.MaxValue;
        }
    }

    /// <summary>
    /// Holds three lists, one per JsonItemsSR subtype. Each list starts empty rather than null, so
    /// a loop over a freshly built container does nothing instead of throwing.
    /// </summary>
    [Serializable]
    private class JsonItemsSRContrainer
    {
        public List<JsonItemsSR.JsonItemSRSpecial> JsonItemsSRSpecial = new List<JsonItemsSR.JsonItemSRSpecial>();

        public List<JsonItemsSR.JsonItemSRTemporary> JsonItemsSRTemporary =
            new List<JsonItemsSR.JsonItemSRTemporary>();

        public List<JsonItemsSR.JsonItemSRExpire> JsonItemsSRExpire = new List<JsonItemsSR.JsonItemSRExpire>();
    }

    /// <summary>
    /// Only nests entry types. The base JsonItemSR carries the shared ID, Title, Description and
    /// RSValue, and each subclass adds its own fields or none.
    /// </summary>
    [Serializable]
    private class JsonItemsSR
    {
        [Serializable]
        public class JsonItemSR
        {
            public int ID;
            public string Title;
            public string Description;
            /// <summary>
            /// Defaults to 1, not 0, so an entry that never sets RSValue still carries a value of
            /// one.
            /// </summary>
            public int RSValue = 1;
        }

        [Serializable]
        public class JsonItemSRSpecial : JsonItemSR
        {
            /// <summary>
            /// Two independent flags, both false on a new instance.
            /// </summary>
            public bool IsShowAction0Trait;
            public bool IsShowAction1Trait;
        }

        /// <summary>
        /// Adds no fields. Only its type separates it from the other SR entries, which is what lets
        /// the container keep it in its own JsonItemsSRTemporary list.
        /// </summary>
        [Serializable]
        public class JsonItemSRTemporary : JsonItemSR
        {
        }

        [Serializable]
        public class JsonItemSRExpire : JsonItemSR
        {
            /// <summary>
            /// False on a new instance.
            /// </summary>
            public bool IsResetOnTrigger;
            /// <summary>
            /// Defaults to 360, which differs from the 600 used by JsonItemFRExpire, so the two
            /// expire kinds start from different values.
            /// </summary>
            public float TimeExpire = 360f;
            /// <summary>
            /// Same unbounded default cap as the FR expire entry.
            /// </summary>
            public int MaxStackCount = int.MaxValue;
        }
    }

    /// <summary>
    /// Holds seven lists, one per JsonItemsSE subtype, each created empty so that it is never null
    /// on a fresh container.
    /// </summary>
    [Serializable]
    private class JsonItemsSEContrainer
    {
        public List<JsonItemsSE.JsonItemSESpecial> JsonItemsSESpecial = new List<JsonItemsSE.JsonItemSESpecial>();
        public List<JsonItemsSE.JsonItemSEExpire> JsonItemsSEExpire = new List<JsonItemsSE.JsonItemSEExpire>();
        public List<JsonItemsSE.JsonItemSEPoisoning> JsonItemsSEPoisoning = new List<JsonItemsSE.JsonItemSEPoisoning>();
        public List<JsonItemsSE.JsonItemSEBleeding> JsonItemsSEBleeding = new List<JsonItemsSE.JsonItemSEBleeding>();
        public List<JsonItemsSE.JsonItemSEBurning> JsonItemsSEBurning = new List<JsonItemsSE.JsonItemSEBurning>();
        public List<JsonItemsSE.JsonItemSEPermanent> JsonItemsSEPermanent = new List<JsonItemsSE.JsonItemSEPermanent>();
        public List<JsonItemsSE.JsonItemSEInjury> JsonItemsSEInjury = new List<JsonItemsSE.JsonItemSEInjury>();
    }

    /// <summary>
    /// Nests the SE entry types and their sub-records, plus the static Convert overloads that map
    /// those sub-records to runtime types.
    /// </summary>
    [Serializable]
    private class JsonItemsSE
    {
        [Serializable]
        public class JsonItemSE
        {
            public int ID;
            /// <summary>
            /// Starts as the literal four-character text "null" rather than a null reference, so
            /// string operations on an untitled entry do not throw. Sprite and SpriteBack have no
            /// initializer and are null until set.
            /// </summary>
            public string Title = "null";
            public string Sprite;
            public string SpriteBack;
        }

        [Serializable]
        public class JsonItemSEExpire : JsonItemSE
        {
            /// <summary>
            /// All five values start at zero on a new instance.
            /// </summary>
            public float MaxTimeRecover;
            public float MaxValue;
            public float MaxDamage;
            public float RunSpeedModifier;
            public float WorkSpeedModifier;
        }

        [Serializable]
        public class JsonItemSEPoisoning : JsonItemSE
        {
            /// <summary>
            /// Vector2 is a struct, so this range starts as (0, 0) when not set.
            /// </summary>
            public Vector2 ImmobilizedRange;
            public string Type;
            /// <summary>
            /// The only poisoning number with a non-zero default; all other floats start at 0 and
            /// the two flags start false.
            /// </summary>
            public float UpdateRate = 0.1f;
            public float MaxRecoverTime;
            public float UIPriority;
            public float StatusDamage;
            public float StatusDamageFactor;
            public bool IsMortal;
            public bool IsReactingToHealingFactor;
            /// <summary>
            /// Both lists start empty, and the three sub-records below start as new objects.
            /// Because of this, the single-record Convert overloads, which dereference their
            /// argument at once, do not hit a null on a freshly built poisoning entry.
            /// </summary>
            public List<JsonNpcAttributeInfo> JsonNpcAttributeInfos = new List<JsonNpcAttributeInfo>();
            public List<JsonItemSEMoodInfluenceInfo> ItemSEMoodInfluenceInfos = new List<JsonItemSEMoodInfluenceInfo>();
            public JsonItemSEFaceInfluenceInfo ItemSEFaceInfluenceInfo = new JsonItemSEFaceInfluenceInfo();
            public JsonItemSEPoisoningFollowSE ItemSEPoisoningFollowSE = new JsonItemSEPoisoningFollowSE();
            public JsonItemSEPoisoningOverFlowSE ItemSEPoisoningOverFlowSE = new JsonItemSEPoisoningOverFlowSE();
        }

        [Serializable]
        public partial class JsonItemSEPoisoningFollowSE
        {
            /// <summary>
            /// Three value pairs and an int. Convert(JsonItemSEPoisoningFollowSE) copies all four
            /// unchanged.
            /// </summary>
            public Vector2 PeakRange;
            public Vector2 PeakProbability;
            public Vector2 PeakValue;
            public int SEFollow;
        }

        [Serializable]
        public class JsonItemSEPoisoningOverFlowSE
        {
            /// <summary>
            /// Both fields start at zero. Convert(JsonItemSEPoisoningOverFlowSE) copies them as
            /// they are.
            /// </summary>
            public float OverFlowMultiplier;
            public int SEOverFlow;
        }

        [Serializable]
        public partial class JsonItemSEMoodInfluenceInfo
        {
            /// <summary>
            /// Set in the constructor below rather than by an initializer. Either way, a new
            /// instance starts at (0, 1).
            /// </summary>
            public Vector2 Range;
            public List<int> SMIDs;

            /// <summary>
            /// Gives every new instance the range (0, 1) and an empty ID list, so neither field is
            /// null or zero-width before data is applied.
            /// </summary>
            public JsonItemSEMoodInfluenceInfo()
            {
                Range = new Vector2(0f, 1f);
                SMIDs = new List<int>();
            }
        }

        [Serializable]
        public partial class JsonItemSEFaceInfluenceInfo
        {
            /// <summary>
            /// A new instance starts at (0, 1) via the constructor.
            /// </summary>
            public Vector2 Range;
            public JsonPSIFaceExpression PSIFaceExpression;

            /// <summary>
            /// Creates the nested expression up front, so Convert(JsonItemSEFaceInfluenceInfo) can
            /// pass it on to Convert(JsonPSIFaceExpression) without a null on a fresh instance.
            /// </summary>
            public JsonItemSEFaceInfluenceInfo()
            {
                Range = new Vector2(0f, 1f);
                PSIFaceExpression = new JsonPSIFaceExpression();
            }
        }

        [Serializable]
        public class JsonPSIFaceExpression
        {
            /// <summary>
            /// Kept as a string key here. Convert(JsonPSIFaceExpression) resolves it to the runtime
            /// face-set value.
            /// </summary>
            public string FaceSet;
            public float Priority;
        }

        /// <summary>
        /// Copies the four fields by assignment. Because the three pairs are Vector2 structs, the
        /// result holds independent copies of their values. A null argument throws a
        /// NullReferenceException at the first field read.
        /// </summary>
        public static ItemSEPoisoningFollowSE Convert(JsonItemSEPoisoningFollowSE j)
        {
            return new ItemSEPoisoningFollowSE
            {
                PeakRange = j.PeakRange,
                PeakProbability = j.PeakProbability,
                PeakValue = j.PeakValue,
                SEFollow = j.SEFollow
            };
        }

        /// <summary>
        /// Copies the multiplier and the int field straight across. A null argument throws at the
        /// first field read.
        /// </summary>
        public static ItemSEPoisoningOverFlowSE Convert(JsonItemSEPoisoningOverFlowSE j)
        {
            return new ItemSEPoisoningOverFlowSE
            {
                OverFlowMultiplier = j.OverFlowMultiplier,
                SEOverFlow = j.SEOverFlow
            };
        }

        /// <summary>
        /// Builds a new list by sending each element through the single-record overload below, in
        /// order. A list of two records yields a list of two converted records, with element 0 from
        /// element 0. An empty list yields an empty list, and a null list throws when foreach
        /// starts.
        /// </summary>
        public static List<ItemSEMoodInfluenceInfo> Convert(List<JsonItemSEMoodInfluenceInfo> jl)
        {
            var a = new List<ItemSEMoodInfluenceInfo>();
            // Overload resolution picks Convert(JsonItemSEMoodInfluenceInfo) here, because each
            // element b has that type.
            foreach (var b in jl)
            {
                a.Add(Convert(b));
            }

            return a;
        }

        /// <summary>
        /// Copies Range by value. SMIDs is handed over as the same list object, and no new list is
        /// built here.
        /// </summary>
        public static ItemSEMoodInfluenceInfo Convert(JsonItemSEMoodInfluenceInfo j)
        {
            return new ItemSEMoodInfluenceInfo
            {
                Range = j.Range,
                SMIDs = j.SMIDs
            };
        }

        /// <summary>
        /// Copies Range and delegates the nested expression to Convert(JsonPSIFaceExpression). If
        /// PSIFaceExpression has been set to null, that inner call throws when it reads FaceSet.
        /// </summary>
        public static ItemSEFaceInfluenceInfo Convert(JsonItemSEFaceInfluenceInfo j)
        {
            return new ItemSEFaceInfluenceInfo
            {
                Range = j.Range,
                PSIFaceExpression = Convert(j.PSIFaceExpression)
            };
        }

        /// <summary>
        /// The only conversion that transforms a value: the FaceSet string key goes through
        /// NpcCustomizationManager.GetFaceSetTypeOfKey, while Priority is copied as is.
        /// </summary>
        public static PSIFaceExpression Convert(JsonPSIFaceExpression j)
        {
            return new PSIFaceExpression
            {
                FaceSet = NpcCustomizationManager.GetFaceSetTypeOfKey(j.FaceSet),
                Priority = j.Priority
            };
        }


        /// <summary>
        /// Adds only an attribute list, created empty.
        /// </summary>
        [Serializable]
        public class JsonItemSESpecial : JsonItemSE
        {
            public List<JsonNpcAttributeInfo> JsonNpcAttributeInfos = new List<JsonNpcAttributeInfo>();
        }

        [Serializable]
        public class JsonItemSEBleeding : JsonItemSE
        {
            /// <summary>
            /// Defaults to 0.5 when the data gives no value.
            /// </summary>
            public float RecoverFactor = 0.5f;
        }

        [Serializable]
        public partial class JsonItemSEBurning : JsonItemSE
        {
            /// <summary>
            /// These fields get their defaults in the constructor below, not from initializers.
            /// ImmobilizedWhenUnder has no default and starts at 0.
            /// </summary>
            public Vector2 ShockTime;
            public Vector2 ImmobilizedTime;
            public float ReactionUnconsciousFactor;
            public List<string> Titles;
            public float ImmobilizedWhenUnder;
            public float RecoverFactor;

            /// <summary>
            /// Sets ReactionUnconsciousFactor to -1 instead of 0 and RecoverFactor to 0.5, which
            /// matches the bleeding default. It creates an empty Titles list and sets both time
            /// ranges to (0, 0), the same as their struct default.
            /// </summary>
            public JsonItemSEBurning()
            {
                ReactionUnconsciousFactor = -1f;
                Titles = new List<string>();
                ShockTime = new Vector2(0f, 0f);
                ImmobilizedTime = new Vector2(0f, 0f);
                RecoverFactor = 0.5f;
            }
        }

        /// <summary>
        /// Adds no fields. Only the type keeps these entries in their own JsonItemsSEPermanent
        /// list.
        /// </summary>
        [Serializable]
        public class JsonItemSEPermanent : JsonItemSE
        {
        }

        /// <summary>
        /// Adds no fields and is kept apart only by type, in the JsonItemsSEInjury list.
        /// </summary>
        [Serializable]
        public class JsonItemSEInjury : JsonItemSE
        {
        }
    }

    /// <summary>
    /// Holds a single list of tool entries, created empty.
    /// </summary>
    [Serializable]
    private class JsonItemsCToolContrainer
    {
        public List<JsonItems.JsonItemCTool> JsonItemsCTool = new List<JsonItems.JsonItemCTool>();
    }

    /// <summary>
    /// Holds five lists. The currency, quest-object and special types all derive from
    /// JsonItemResource, yet each has its own list, so every entry sits in the list of its declared
    /// type.
    /// </summary>
    [Serializable]
    private class JsonItemsResourceContrainer
    {
        public List<JsonItems.JsonItemResource> JsonItemsResource = new List<JsonItems.JsonItemResource>();
        public List<JsonItems.JsonItemRocket> JsonItemsRocket = new List<JsonItems.JsonItemRocket>();
        public List<JsonItems.JsonItemCurrency> JsonItemsCurrency = new List<JsonItems.JsonItemCurrency>();
        public List<JsonItems.JsonItemQuestObject> JsonItemQuestObject = new List<JsonItems.JsonItemQuestObject>();
        public List<JsonItems.JsonItemSpecial> JsonItemSpecial = new List<JsonItems.JsonItemSpecial>();
    }

    /// <summary>
    /// Holds ten lists, one per weapon or armor entry type, each created empty so that it is never
    /// null on a new container.
    /// </summary>
    [Serializable]
    private class JsonItemsWeaponContrainer
    {
        public List<JsonItems.JsonItemBodyArmor> JsonItemsBodyArmor = new List<JsonItems.JsonItemBodyArmor>();
        public List<JsonItems.JsonItemWeaponMeele> JsonItemsWeaponMeele = new List<JsonItems.JsonItemWeaponMeele>();
        public List<JsonItems.JsonItemWeaponBlock> JsonItemsWeaponBlock = new List<JsonItems.JsonItemWeaponBlock>();
        public List<JsonItems.JsonItemWeaponRange> JsonItemsWeaponRange = new List<JsonItems.JsonItemWeaponRange>();
        public List<JsonItems.JsonItemWeaponRangeBow> JsonItemsWeaponRangeBow = new List<JsonItems.JsonItemWeaponRangeBow>();
        public List<JsonItems.JsonItemWeaponRangeGun> JsonItemsWeaponRangeGun = new List<JsonItems.JsonItemWeaponRangeGun>();
        public List<JsonItems.JsonItemWeaponRangeRPG> JsonItemsWeaponRangeRPG = new List<JsonItems.JsonItemWeaponRangeRPG>();

        public List<JsonItems.JsonItemWeaponRangeFlamethrower> JsonItemsWeaponRangeFlamethrower =
            new List<JsonItems.JsonItemWeaponRangeFlamethrower>();

        public List<JsonItems.JsonItemWeaponRangeMiniGun> JsonItemsWeaponRangeMiniGun = new List<JsonItems.JsonItemWeaponRangeMiniGun>();
        public List<JsonItems.JsonItemWeaponRangeThrow> JsonItemsWeaponRangeThrow = new List<JsonItems.JsonItemWeaponRangeThrow>();
    }

    /// <summary>
    /// Holds two lists, food and substance, both created empty.
    /// </summary>
    [Serializable]
    private class JsonItemsFoodContrainer
    {
        public List<JsonItems.JsonItemFood> JsonItemsFood = new List<JsonItems.JsonItemFood>();
        public List<JsonItems.JsonItemSubstance> JsonItemsSubstance = new List<JsonItems.JsonItemSubstance>();
    }

    /// <summary>
    /// Holds one list of butcher entries, created empty.
    /// </summary>
    [Serializable]
    private class JsonItemsButcherContrainer
    {
        public List<JsonItems.JsonItemButcher> JsonItemsButcher = new List<JsonItems.JsonItemButcher>();
    }

    /// <summary>
    /// Holds one list of clothes entries, created empty.
    /// </summary>
    [Serializable]
    private class JsonItemsClothesContrainer
    {
        public List<JsonItems.JsonItemClothes> JsonItemsClothes = new List<JsonItems.JsonItemClothes>();
    }

    /// <summary>
    /// Holds one list of medicine entries, created empty.
    /// </summary>
    [Serializable]
    private class JsonItemsMedicineContainer
    {
        public List<JsonItems.JsonItemMedicine> JsonItemsMedicine = new List<JsonItems.JsonItemMedicine>();
    }

    /// <summary>
    /// Holds one list per build-component entry type. Every list is created empty, so code that
    /// walks all of them on a fresh container meets no null.
    /// </summary>
    [Serializable]
    private class JsonItemsBuildComponentContrainer
    {
        public List<JsonItems.JsonItemBuildComponentCraft> JsonItemsBuildComponentCraft =
            new List<JsonItems.JsonItemBuildComponentCraft>();

        public List<JsonItems.JsonItemBuildComponentBed> JsonItemsBuildComponentBed =
            new List<JsonItems.JsonItemBuildComponentBed>();

        public List<JsonItems.JsonItemBuildComponentFurniture> JsonItemsBuildComponentFurniture =
            new List<JsonItems.JsonItemBuildComponentFurniture>();

        public List<JsonItems.JsonItemBuildComponentDoor> JsonItemsBuildComponentDoor =
            new List<JsonItems.JsonItemBuildComponentDoor>();

        public List<JsonItems.JsonItemBuildComponentWindow> JsonItemsBuildComponentWindow =
            new List<JsonItems.JsonItemBuildComponentWindow>();

        public List<JsonItems.JsonItemBuildComponentFence> JsonItemsBuildComponentFences =
            new List<JsonItems.JsonItemBuildComponentFence>();

        public List<JsonItems.JsonItemBuildComponentBattlement> JsonItemsBuildComponentBattlements =
            new List<JsonItems.JsonItemBuildComponentBattlement>();

        public List<JsonItems.JsonItemBuildComponentPowerSwitch> JsonItemsBuildComponentPowerSwitch =
            new List<JsonItems.JsonItemBuildComponentPowerSwitch>();

        public List<JsonItems.JsonItemBuildComponentPowerMPConnector> JsonItemsBuildComponentMPConnector =
            new List<JsonItems.JsonItemBuildComponentPowerMPConnector>();

        public List<JsonItems.JsonItemBuildComponentPowerGenerator> JsonItemsBuildComponentPowerGenerator =
            new List<JsonItems.JsonItemBuildComponentPowerGenerator>();

        public List<JsonItems.JsonItemBuildComponentPowerBattery> JsonItemsBuildComponentPowerBattery =
            new List<JsonItems.JsonItemBuildComponentPowerBattery>();

        public List<JsonItems.JsonItemBuildComponentCoolingSystem> JsonItemsBuildComponentCoolingSystem =
            new List<JsonItems.JsonItemBuildComponentCoolingSystem>();

        public List<JsonItems.JsonItemBuildComponentScience> JsonItemsBuildComponentScience =
            new List<JsonItems.JsonItemBuildComponentScience>();

        public List<JsonItems.JsonItemBuildComponentTestTarget> JsonItemsBuildComponentTestTarget =
            new List<JsonItems.JsonItemBuildComponentTestTarget>();

        public List<JsonItems.JsonItemBuildComponentTurret> JsonItemsBuildComponentTurret =
            new List<JsonItems.JsonItemBuildComponentTurret>();

        public List<JsonItems.JsonItemBuildComponentArtillery> JsonItemsBuildComponentArtillery =
            new List<JsonItems.JsonItemBuildComponentArtillery>();

        public List<JsonItems.JsonItemBuildComponentGrave> JsonItemsBuildComponentGrave =
            new List<JsonItems.JsonItemBuildComponentGrave>();

        public List<JsonItems.JsonItemBuildComponentFeeder> JsonItemsBuildComponentFeeder =
            new List<JsonItems.JsonItemBuildComponentFeeder>();

        public List<JsonItems.JsonItemBuildComponentAnimalCage> JsonItemsBuildComponentAnimalCage =
            new List<JsonItems.JsonItemBuildComponentAnimalCage>();

        public List<JsonItems.JsonItemBuildComponentWeatherForecastMachine> JsonItemsBuildComponentWeatherForecastMachine =
            new List<JsonItems.JsonItemBuildComponentWeatherForecastMachine>();

        public List<JsonItems.JsonItemBuildComponentSprinkler> JsonItemsBuildComponentSprinkler =
            new List<JsonItems.JsonItemBuildComponentSprinkler>();

        public List<JsonItems.JsonItemBuildComponentLightningProtector> JsonItemsBuildComponentLightningProtector =
            new List<JsonItems.JsonItemBuildComponentLightningProtector>();

        public List<JsonItems.JsonItemBuildComponentColonyStone> JsonItemsBuildComponentColonyStone =
            new List<JsonItems.JsonItemBuildComponentColonyStone>();

        public List<JsonItems.JsonItemBuildComponentResourceBurner> JsonItemsBuildComponentResourceBurner =
            new List<JsonItems.JsonItemBuildComponentResourceBurner>();


        public List<JsonItems.JsonItemBuildComponentResourceScanner> JsonItemsBuildComponentResourceScanner =
            new List<JsonItems.JsonItemBuildComponentResourceScanner>();

        public List<JsonItems.JsonItemBuildComponentDeepDrilling> JsonItemsBuildComponentDeepDrilling =
            new List<JsonItems.JsonItemBuildComponentDeepDrilling>();

        public List<JsonItems.JsonItemBuildComponentReactorComponent> JsonItemsBuildComponentReactorComponent =
            new List<JsonItems.JsonItemBuildComponentReactorComponent>();

        public List<JsonItems.JsonItemBuildComponentDisposal> JsonItemsBuildComponentDisposal =
            new List<JsonItems.JsonItemBuildComponentDisposal>();

        public List<JsonItems.JsonItemBuildComponentNest> JsonItemsBuildComponentNest =
            new List<JsonItems.JsonItemBuildComponentNest>();

        public List<JsonItems.JsonItemBuildComponentNoticeBoard> JsonItemsBuildComponentNoticeBoard =
            new List<JsonItems.JsonItemBuildComponentNoticeBoard>();

        public List<JsonItems.JsonItemBuildComponentEntertainment> JsonItemsBuildComponentEntertainment =
            new List<JsonItems.JsonItemBuildComponentEntertainment>();

        public List<JsonItems.JsonItemBuildComponentOnWall> JsonItemsBuildComponentOnWall =
            new List<JsonItems.JsonItemBuildComponentOnWall>();

        public List<JsonItems.JsonItemBuildComponentGatheringPoint> JsonItemsBuildComponentGatheringPoint =
            new List<JsonItems.JsonItemBuildComponentGatheringPoint>();

        public List<JsonItems.JsonItemBuildComponentInteraction> JsonItemsBuildComponentInteraction =
            new List<JsonItems.JsonItemBuildComponentInteraction>();

        public List<JsonItems.JsonItemBuildComponentRadioComponent> JsonItemsBuildComponentRadioComponent =
            new List<JsonItems.JsonItemBuildComponentRadioComponent>();

        public List<JsonItems.JsonItemBuildComponentSpaceProgram> JsonItemsBuildComponentSpaceProgram =
            new List<JsonItems.JsonItemBuildComponentSpaceProgram>();
    }

    /// <summary>
    /// Holds two lists, grass and plant entries, both created empty.
    /// </summary>
    [Serializable]
    private class JsonItemsTerrainPlantContrainer
    {
        public List<JsonItems.JsonItemTerrainGrass> JsonItemsTerrainGrass = new List<JsonItems.JsonItemTerrainGrass>();
        public List<JsonItems.JsonItemTerrainPlant> JsonItemsTerrainPlant = new List<JsonItems.JsonItemTerrainPlant>();
    }

    /// <summary>
    /// Holds one list of rock entries, created empty.
    /// </summary>
    [Serializable]
    private class JsonItemsTerrainRockContrainer
    {
        public List<JsonItems.JsonItemTerrainRock> JsonItemsTerrainRock = new List<JsonItems.JsonItemTerrainRock>();
    }

    /// <summary>
    /// Holds one list of tree entries, created empty.
    /// </summary>
    [Serializable]
    private class JsonItemsTerrainTreeContrainer
    {
        public List<JsonItems.JsonItemTerrainTree> JsonItemsTerrainTree = new List<JsonItems.JsonItemTerrainTree>();
    }

    /// <summary>
    /// Holds one list of mineral resource entries, created empty.
    /// </summary>
    [Serializable]
    private class JsonItemsMineralResourcesContrainer
    {
        public List<JsonItems.JsonItemMineralResource> JsonItemsMineralResource =
            new List<JsonItems.JsonItemMineralResource>();
    }

    /// <summary>
    /// Holds three lists: combined-info entries, colonist entries and animal entries, each created
    /// empty.
    /// </summary>
    [Serializable]
    private class JsonItemsCreaturesContrainer
    {
        public List<JsonItems.JsonItemCombinedInfo> JsonItemCombinedInfos =
            new List<JsonItems.JsonItemCombinedInfo>();

        public List<JsonItems.JsonItemColonist> JsonItemsColonist = new List<JsonItems.JsonItemColonist>();
        public List<JsonItems.JsonItemAnimal> JsonItemsAnimal = new List<JsonItems.JsonItemAnimal>();
    }

    [Serializable]
    internal partial class JsonItems
    {
        /// <summary>
        /// Inherits the two base blocks from JsonItem and adds a list of ints, created empty.
        /// </summary>
        [Serializable]
        public class JsonItemCombinedInfo : JsonItem
        {
            public List<int> ItemsCombined = new List<int>();
        }

        /// <summary>
        /// Base record for most entries here. Both blocks are created on construction, so a fresh
        /// entry never has them null.
        /// </summary>
        [Serializable]
        public class JsonItem
        {
            public JsonPSI.JsonPSIItem JsonPSIItem = new JsonPSI.JsonPSIItem();
            public JsonPSI.JsonPSISortInfo JsonPSISortInfo = new JsonPSI.JsonPSISortInfo();
        }

        /// <summary>
        /// Does not derive from JsonItem, so it has no PSI blocks. It holds only two strings, both
        /// null until set.
        /// </summary>
        [Serializable]
        public class JsonItemCTool
        {
            public string PrefabTool;
            public string Key;
        }

        /// <summary>
        /// Adds eleven blocks to the two it inherits from JsonItem, and each is created on
        /// construction. Because of this, every resource entry and every subclass entry holds
        /// thirteen non-null blocks on a new instance.
        /// </summary>
        [Serializable]
        public class JsonItemResource : JsonItem
        {
            public JsonPSI.JsonPSIResource JsonPSIResource = new JsonPSI.JsonPSIResource();
            public JsonPSI.JsonPSIResourceSecond JsonPSIResourceSecond = new JsonPSI.JsonPSIResourceSecond();
            public JsonPSI.JsonPSIDecay JsonPSIDecay = new JsonPSI.JsonPSIDecay();
            public JsonPSI.JsonPSICraft JsonPSICraft = new JsonPSI.JsonPSICraft();
            public JsonPSI.JsonPSIUpgrade JsonPSIUpgrade = new JsonPSI.JsonPSIUpgrade();
            public JsonPSI.JsonPSIDismantle JsonPSIDismantle = new JsonPSI.JsonPSIDismantle();
            public JsonPSI.JsonPSIResourceBurn JsonPSIResourceBurn = new JsonPSI.JsonPSIResourceBurn();
            public JsonPSI.JsonPSIRadiationSource JsonPSIRadiationSource = new JsonPSI.JsonPSIRadiationSource();
            public JsonPSI.JsonPSIResourceStatus JsonPSIResourceStatus = new JsonPSI.JsonPSIResourceStatus();
            public JsonPSI.JsonPSIItemDefenceInfo JsonPSIItemDefenceInfo = new JsonPSI.JsonPSIItemDefenceInfo();
            public JsonPSI.JsonPSIFireBurnInfo JsonPSIFireBurnInfo = new JsonPSI.JsonPSIFireBurnInfo();
        }

        /// <summary>
        /// Adds one currency block on top of the thirteen resource blocks it inherits.
        /// </summary>
        [Serializable]
        public class JsonItemCurrency : JsonItemResource
        {
            public JsonPSI.JsonPSICurrency JsonPSICurrency = new JsonPSI.JsonPSICurrency();
        }

        /// <summary>
        /// Adds one quest-object block on top of the inherited resource blocks.
        /// </summary>
        [Serializable]
        public class JsonItemQuestObject : JsonItemResource
        {
            public JsonPSI.JsonPSIQuestObject JsonPSIQuestObject = new JsonPSI.JsonPSIQuestObject();
        }

        /// <summary>
        /// Adds one special block on top of the inherited resource blocks.
        /// </summary>
        [Serializable]
        public class JsonItemSpecial : JsonItemResource
        {
            public JsonPSI.JsonPSIItemSpecial JsonPSIItemSpecial = new JsonPSI.JsonPSIItemSpecial();
        }
    }
}
