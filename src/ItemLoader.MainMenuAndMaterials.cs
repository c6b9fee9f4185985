/*
 * Declares the serializable record types that hold JSON data for effects, main-menu scenarios,
 * world names, graphics presets, terrain-map settings, colonist names, job sections, terrain
 * blocks, material icons, building materials, mood items and faction-relation items. Each file's
 * data maps onto one container class whose public fields mirror its keys, with nested or sibling
 * classes for the entries. Many fields have initializers, so a new instance starts with empty
 * lists and preset numbers. The only behaviour is in the static Convert methods. Fence and
 * battlement converters call the color-total converter, which calls the per-color converter for
 * each entry, producing BuildWallManager runtime objects.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;
using Random = UnityEngine.Random;

/// <summary>
/// Methods to load json file data from streaming folder.
/// </summary>
public static partial class ItemLoader
{

    /// <summary>
    /// Json class representing effects file.
    /// </summary>
    private partial class JsonEffectsContainer
    {
        /// <summary>
        /// Json class representing city scene effects.
        /// </summary>
        [Serializable]
        public class JsonEffectExplosion
        {
            /// <summary>
            /// Explosion entries carry an ID but no Key. Volcano chunks carry a Key but no ID, and
            /// default effects carry both, so how an entry is found differs by type.
            /// </summary>
            public int ID;
            public string Prefab;
            /// <summary>
            /// The initializer gives each explosion entry its own audio info object, so a new
            /// instance never starts with a null PSIAudioInfo.
            /// </summary>
            public ItemLoader.JsonPSI.JsonPSIAudioInfo PSIAudioInfo = new ItemLoader.JsonPSI.JsonPSIAudioInfo();
        }

        /// <summary>
        /// Json class representing city scene projectile volcano chunk.
        /// </summary>
        [Serializable]
        public class JsonEffectProjectileVolcanoChunk
        {
            /// <summary>
            /// Volcano chunk entries hold only a lookup Key and a prefab name, with no audio info.
            /// </summary>
            public string Key;
            public string Prefab;
        }

        /// <summary>
        /// Json class representing common scene effects.
        /// </summary>
        [Serializable]
        public class JsonEffectDefault
        {
            /// <summary>
            /// Default effects combine the ID of explosions with the Key of volcano chunks, plus
            /// their own audio info instance.
            /// </summary>
            public int ID;
            public string Key;
            public string Prefab;
            public ItemLoader.JsonPSI.JsonPSIAudioInfo PSIAudioInfo = new ItemLoader.JsonPSI.JsonPSIAudioInfo();
        }
    }

    /// <summary>
    /// Json class representing MainMenu data: scenarios, world names, graphics presets and terrain map settings.
    /// </summary>
    [Serializable]
    private class JsonMainMenuContrainer
    {
        /// <summary>
        /// Colonist, item and technology scenarios sit in three separate lists, each entry with its
        /// own Title and Description. Nothing in this class ties one list's entries to another's.
        /// </summary>
        public List<JsonMainMenuScenarioColonists> MainMenuScenarioColonists = new List<JsonMainMenuScenarioColonists>();
        public List<JsonMainMenuScenarioItems> MainMenuScenarioItems = new List<JsonMainMenuScenarioItems>();
        public List<JsonMainMenuScenarioTechnologies> MainMenuScenarioTechnologies = new List<JsonMainMenuScenarioTechnologies>();

        /// <summary>
        /// World names are a single object rather than a list, and it holds one list per language.
        /// </summary>
        public JsonMainMenuWorldName JsonMainMenuWorldNames = new JsonMainMenuContrainer.JsonMainMenuWorldName();

        /// <summary>
        /// Each graphics quality preset is one titled entry in this list, carrying its full set of
        /// settings.
        /// </summary>
        public List<JsonGraphicsQualityContainer> JsonGraphicsQualityContainers = new List<ItemLoader.JsonMainMenuContrainer.JsonGraphicsQualityContainer>();

        /// <summary>
        /// Both of these lists use the same record type, so an exposure preset and a color-grading
        /// preset have identical fields. What separates them is only the list they are stored in.
        /// </summary>
        public List<JsonGraphicsColorGradiendContainer> JsonGraphicsColorGradiendContainersExposure = new List<ItemLoader.JsonMainMenuContrainer.JsonGraphicsColorGradiendContainer>();
        public List<JsonGraphicsColorGradiendContainer> JsonGraphicsColorGradiendContainers = new List<ItemLoader.JsonMainMenuContrainer.JsonGraphicsColorGradiendContainer>();

        /// <summary>
        /// Tone-mapping presets are kept apart from the quality presets; each entry is titled and
        /// holds six curve values.
        /// </summary>
        public List<JsonGraphicsToneMappingContainer> JsonGraphicsToneMappingContainers = new List<ItemLoader.JsonMainMenuContrainer.JsonGraphicsToneMappingContainer>();


        /// <summary>
        /// The three terrain-map settings are distinct objects of the same type, each starting with
        /// its own empty hill, cliff and resource lists.
        /// </summary>
        public JsonMainMenuTerrainMapSettings JsonMainMenuTerrainMapSettings128 = new JsonMainMenuContrainer.JsonMainMenuTerrainMapSettings();
        public JsonMainMenuTerrainMapSettings JsonMainMenuTerrainMapSettings256 = new JsonMainMenuContrainer.JsonMainMenuTerrainMapSettings();
        public JsonMainMenuTerrainMapSettings JsonMainMenuTerrainMapSettings314 = new JsonMainMenuContrainer.JsonMainMenuTerrainMapSettings();

        /// <summary>
        /// Json class representing json save data for an extended game start option.
        /// </summary>
        [Serializable]
        public class JsonMainMenuScenarioColonists
        {
            /// <summary>
            /// These counts are plain ints and are not range-checked here, so any value the data
            /// supplies, zero or negative included, is stored unchanged.
            /// </summary>
            public string Title;
            public string Description;
            public int ColonistCount;
            public int PetsCount;
            public int MaxSkillLevels;
        }

        /// <summary>
        /// Json class representing json save data for an extended game start option.
        /// </summary>
        [Serializable]
        public class JsonMainMenuScenarioItems
        {
            public string Title;
            public string Description;
            /// <summary>
            /// A float value limit sits beside the list of start item units. This class does not
            /// tie the limit to the listed items.
            /// </summary>
            public float MaxStartItemsValue;
            public List<SaveItemUnitResource> ItemUnits = new List<SaveItemUnitResource>();
        }

        /// <summary>
        /// Json class representing json save data for an extended game start option.
        /// </summary>
        [Serializable]
        public class JsonMainMenuScenarioTechnologies
        {
            public string Title;
            public string Description;
            /// <summary>
            /// Technologies are listed by int ID only; nothing here checks that an ID exists or
            /// appears only once.
            /// </summary>
            public List<int> Technologies = new List<int>();
        }

        /// <summary>
        /// Json class representing json save data lists for worldnames.
        /// </summary>
        [Serializable]
        public class JsonMainMenuWorldName
        {

            /// <summary>
            /// The English and German name lists are independent, and nothing here keeps them the
            /// same length or aligned by index.
            /// </summary>
            public List<string> WorldNamesEN = new List<string>();
            public List<string> WorldNamesDE = new List<string>();
        }

        /// <summary>
        /// Json class representing graphics qualityclass.
        /// </summary>
        [Serializable]
        public class JsonGraphicsQualityContainer
        {
            /// <summary>
            /// A new instance starts with these values. For example, one whose Title alone is then
            /// set still has SHADOW_DISTANCE 180, GRASS_VIEW_RANGE 150 and PLANT_VIEW_RANGE 150.
            /// </summary>
            public string Title;
            public int VSYNC = 0;
            public int MXAA = 3;
            public int FXAA = 1;
            public int SHADOWS_ON = 1;
            public int SHADOWS_RES = 3;
            public int SHADOWS_CAS = 2;
            public int TONEMAPPING = 1;
            public int COLOREXPOSURE = 2;
            public int COLORGRADING = 1;
            public int DEPTHOFFIELD = 1;
            /// <summary>
            /// DEPTHOFFIELD holds an int setting, while its amount is kept separately as a float
            /// with a default of 0.6.
            /// </summary>
            public float DEPTHOFFIELD_VALUE = 0.6f;
            public int CLOUDS = 1;
            public float SHADOW_DISTANCE = 180f;
            public float GRASS_VIEW_RANGE = 150f;
            public float PLANT_VIEW_RANGE = 150f;
        }

        /// <summary>
        /// Json class representing graphics tonemappingclass.
        /// </summary>
        [Serializable]
        public class JsonGraphicsToneMappingContainer
        {
            public string Title;
            /// <summary>
            /// The defaults include negative black points (BlackIn -0.0095, BlackOut -0.043), so a
            /// negative value here is not an error.
            /// </summary>
            public float BlackIn = -0.0095f;
            public float WhiteIn = 8.75f;
            public float BlackOut = -0.043f;
            public float WhiteOut = 11.53f;
            public float WhiteLevel = 11.23f;
            public float WhiteClip = 7.27f;
        }

        /// <summary>
        /// Json class representing graphics colorgradiendclass.
        /// </summary>
        [Serializable]
        public class JsonGraphicsColorGradiendContainer
        {
            public string Title;
            /// <summary>
            /// A new instance starts with PostExposure, Temperature, Tint and HueShift at 0 and
            /// Saturation and Contrast at 1. Among the nine channel values, only ChannelRX,
            /// ChannelGY and ChannelBZ are 1, which puts the ones on the diagonal and leaves every
            /// other channel value at 0.
            /// </summary>
            public float PostExposure;
            public float Temperature;
            public float Tint;
            public float HueShift;
            public float Saturation = 1f;
            public float Contrast = 1f;
            public float ChannelRX = 1f;
            public float ChannelRY;
            public float ChannelRZ;
            public float ChannelGX;
            public float ChannelGY = 1f;
            public float ChannelGZ;
            public float ChannelBX;
            public float ChannelBY;
            public float ChannelBZ = 1f;

        }

        /// <summary>
        /// Json class representing graphics terrainmapclass.
        /// </summary>
        [Serializable]
        public class JsonMainMenuTerrainMapSettings
        {
            /// <summary>
            /// Each terrain-map settings object keeps three lists. Hills, cliffs and resources can
            /// each have any number of entries, including none.
            /// </summary>
            public List<JsonTerrainMapHillInfo> JsonTerrainMapHillInfos = new List<JsonMainMenuContrainer.JsonTerrainMapHillInfo>();
            public List<JsonTerrainMapCliffInfo> JsonTerrainMapCliffInfos = new List<JsonMainMenuContrainer.JsonTerrainMapCliffInfo>();
            public List<JsonTerrainMapResourceInfo> JsonTerrainMapResourceInfos = new List<JsonMainMenuContrainer.JsonTerrainMapResourceInfo>();
        }

        /// <summary>
        /// Json class representing graphics terrainmapclass.
        /// </summary>
        [Serializable]
        public class JsonTerrainMapHillInfo
        {
            /// <summary>
            /// Each hill step is described by int iteration counts and sizes paired with float
            /// factors. All of these are stored exactly as given, without validation.
            /// </summary>
            public int HillDensity;
            public int HillRange;
            public int HillThicknessIterations;
            public float HillThicknessFactor;
            public int HillHeight;
            public float HillHeightFactor;
            public int HillFragmentIterations;
            public float HillFragmentFactor;
            public int HillEdgeSmoothIterations;
            public int HillSmoothIterations;
        }

        /// <summary>
        /// Json class representing graphics terrainmapclass.
        /// </summary>
        [Serializable]
        public class JsonTerrainMapCliffInfo
        {
            /// <summary>
            /// Cliff entries carry only a density, a range and a smoothing iteration count, all
            /// ints.
            /// </summary>
            public int CliffDensity;
            public int CliffRange;
            public int CliffSmoothIterations;
        }

        /// <summary>
        /// Json class representing graphics terrainmapclass.
        /// </summary>
        [Serializable]
        public class JsonTerrainMapResourceInfo
        {
            /// <summary>
            /// Resource entries hold three groups (chunk, ground, mineral), each with a density, a
            /// range and a thickness iteration count.
            /// </summary>
            public int ResourceChunkDensity;
            public int ResourceChunkRange;
            public int ResourceChunkThicknessIterations;
            public int ResourceGroundDensity;
            public int ResourceGroundRange;
            public int ResourceGroundThicknessIterations;
            public int ResourceMineralDensity;
            public int ResourceMineralRange;
            public int ResourceMineralThicknessIterations;
        }
    }

    /// <summary>
    /// Json class representing names file.
    /// </summary>
    [Serializable]
    private class JsonColonistNamesContrainer
    {
        /// <summary>
        /// Male and female first names, last names and male and female pet names are separate
        /// lists, each starting empty.
        /// </summary>
        public List<string> FirstNamesMale = new List<string>();
        public List<string> FirstNamesFemale = new List<string>();
        public List<string> LastNames = new List<string>();
        public List<string> FirstNamesPetMale = new List<string>();
        public List<string> FirstNamesPetFemale = new List<string>();

        /// <summary>
        /// Special first names are grouped under a key, unlike the flat string lists above.
        /// </summary>
        public List<JsonCreateNameInfoSpecial> FirstNamesSpecial = new List<JsonCreateNameInfoSpecial>();
    }

    /// <summary>
    /// Json class representing names file.
    /// </summary>
    [Serializable]
    private class JsonCreateNameInfoSpecial
    {
        /// <summary>
        /// KeyThis is the key that groups the Names list that follows.
        /// </summary>
        public string KeyThis;
        /// <summary>
        /// Unlike the list fields in the containers, Names has no initializer, so on a newly
        /// constructed instance it is null until assigned.
        /// </summary>
        public List<string> Names;
    }

    /// <summary>
    /// Json class representing jobsections file.
    /// json file named coljobssections.json
    /// maps colonist jobsections info to jobssection ui list
    /// </summary>
    [Serializable]
    private class JsonColonistJobsectionsContrainer
    {
        /// <summary>
        /// Top-level job sections use an int Priority.
        /// </summary>
        [Serializable]
        public class JsonColonistJobsection
        {
            public string Title;
            public string Description;
            public string Type;
            public int Priority;
            public string SpriteIconOn;
            public string SpriteIconOff;
        }

        /// <summary>
        /// Sub-sections have the same fields as sections, except that Priority is a byte, which
        /// limits it to the range 0 to 255.
        /// </summary>
        [Serializable]
        public class JsonColonistJobSubSection
        {
            public string Title;
            public string Description;
            public string Type;
            public byte Priority;
            public string SpriteIconOn;
            public string SpriteIconOff;
        }

        /// <summary>
        /// Doctor and prison-guard sub-sections are kept in their own lists, apart from the main
        /// section list.
        /// </summary>
        public List<JsonColonistJobSubSection> JsonColonistJobSubSectionsDoctor = new List<JsonColonistJobsectionsContrainer.JsonColonistJobSubSection>();
        public List<JsonColonistJobSubSection> JsonColonistJobSubSectionsPrisonGuard = new List<JsonColonistJobsectionsContrainer.JsonColonistJobSubSection>();
        public List<JsonColonistJobsection> JsonColonistJobsections = new List<JsonColonistJobsectionsContrainer.JsonColonistJobsection>();
    }

    /// <summary>
    /// Json class representing terrain block file.
    /// </summary>
    [Serializable]
    private class JsonTerrainBlockContrainer
    {
        /// <summary>
        /// All terrain block definitions come in one list inside this container.
        /// </summary>
        public List<JsonTerrainBlock> JsonTerrainBlocks = new List<JsonTerrainBlock>();
    }


    /// <summary>
    /// Json class representing terrain block file.
    /// </summary>
    [Serializable]
    private class JsonTerrainBlock
    {
        /// <summary>
        /// Title, Description and Texture are strings taken straight from the data; no lookup or
        /// check happens in this class.
        /// </summary>
        public string Title;
        public string Description;
        public string Texture;
        public bool IsGrowBlock;
        public bool IsGrassBlock;
        public int SpawnItemID;
        /// <summary>
        /// Probability and BurnValue default to 0 on a new instance, while the three fields below
        /// start at preset values.
        /// </summary>
        public float Probability;
        public float BurnValue;
        /// <summary>
        /// A new block starts with MineValue 100, SpawnItemCount 2 and SkillValue 75.
        /// SpawnItemCount is a float, so fractional counts are representable.
        /// </summary>
        public float MineValue = 100;
        public float SpawnItemCount = 2f;
        public int SkillValue = 75;
    }

    /// <summary>
    /// Json class representing icon constainer.
    /// </summary>
    [Serializable]
    private class JsonMaterialIconContrainer
    {
        /// <summary>
        /// Each icon entry links a Key and a Name to a sprite material name.
        /// </summary>
        [Serializable]
        public class JsonMaterialIcon
        {
            public string Key;
            public string Name;
            public string SpriteMaterial;
        }

        /// <summary>
        /// The icon list and two replacement lists share one container. Both replacement lists use
        /// the same JsonMaterialReplace type and differ only by the list they sit in.
        /// </summary>
        public List<JsonMaterialIcon> JsonMaterialIcons = new List<JsonMaterialIconContrainer.JsonMaterialIcon>();
        public List<JsonMaterialReplace> JsonMaterialReplaces0 = new List<JsonMaterialReplace>();
        public List<JsonMaterialReplace> JsonMaterialReplaces1 = new List<JsonMaterialReplace>();
    }

    /// <summary>
    /// Json class representing material icon key info.
    /// </summary>
    [Serializable]
    public class JsonMaterialReplace
    {
        /// <summary>
        /// A replacement entry points to an icon through MaterialIconKey and carries its own color
        /// info total.
        /// </summary>
        public string Name;
        public int ID;
        public string MaterialIconKey;
        public JsonMaterialColorInfoTotal MaterialColorInfoTotal = new JsonMaterialColorInfoTotal();
        /// <summary>
        /// The floor, wall and roof material IDs default to -1 on a new instance and are stored as
        /// ints without checks.
        /// </summary>
        public int MaterialIDFloor = -1;
        public int MaterialIDWall = -1;
        public int MaterialIDRoof = -1;
    }

    /// <summary>
    /// Json class representing floor file.
    /// </summary>
    [Serializable]
    private class JsonFloorInfoContrainer
    {
        /// <summary>
        /// Floor entries name their textures, icon and construction material by string; the burned
        /// texture is paired with the IsUsePredefinedTexBurned flag.
        /// </summary>
        [Serializable]
        public class JsonFloorMaterialInfo0
        {

            public bool IsLockedByDemo;
            public string Name;
            public int ID;
            public string TMaterialType;
            public string TextureFloor;
            /// <summary>
            /// The field name, including its spelling, is what a name-matching deserializer uses as
            /// the JSON key, so renaming it would stop the field from being filled.
            /// </summary>
            public string SpriteeIconFloor;
            public string MaterialIconKey;
            public bool IsUsePredefinedTexBurned;
            public string TextureFloorBurned;
            public string ConstructionMaterial;
            /// <summary>
            /// Each floor entry starts with its own PSI material info and color info total objects
            /// from the initializers.
            /// </summary>
            public ItemLoader.JsonPSI.JsonPSIMatInfos JsonPSIMatInfos = new ItemLoader.JsonPSI.JsonPSIMatInfos();
            public JsonMaterialColorInfoTotal MaterialColorInfoTotal = new JsonMaterialColorInfoTotal();
        }

        /// <summary>
        /// All floor material entries are stored in this single list.
        /// </summary>
        public List<JsonFloorMaterialInfo0> JsonFloorMaterialInfos0 = new List<JsonFloorInfoContrainer.JsonFloorMaterialInfo0>();
    }

    /// <summary>
    /// Json class representing material color info.
    /// </summary>
    [Serializable]
    public class JsonMaterialColorInfoTotal
    {
        /// <summary>
        /// The list starts empty, so converting a fresh instance yields a runtime total with no
        /// color entries.
        /// </summary>
        public List<JsonMaterialColorInfo> MaterialColorInfos = new List<JsonMaterialColorInfo>();
        /// <summary>
        /// Builds the runtime color total by converting each JSON color entry in list order. A null
        /// argument throws a NullReferenceException on the first member access.
        /// </summary>
        public static BuildWallManager.MaterialColorInfoTotal Convert(ItemLoader.JsonMaterialColorInfoTotal j)
        {
            BuildWallManager.MaterialColorInfoTotal t = new BuildWallManager.MaterialColorInfoTotal();
            // Each JSON entry goes through JsonMaterialColorInfo.Convert, so the color string
            // parsing happens there rather than here.
            foreach (JsonMaterialColorInfo jsonMaterialColorInfo in j.MaterialColorInfos)
            {
                // Each converted entry is added under its own ID, so on the result, lookups go by
                // ID rather than by position in the source list.
                t.MaterialColorInfos.Add(jsonMaterialColorInfo.ID, ItemLoader.JsonMaterialColorInfo.Convert(jsonMaterialColorInfo));
            }

            // The returned object is newly created on every call; nothing is cached between calls.
            return t;
        }
    }

    /// <summary>
    /// Json class representing material color info.
    /// </summary>
    [Serializable]
    public class JsonMaterialColorInfo
    {
        /// <summary>
        /// The ID becomes the key under which JsonMaterialColorInfoTotal.Convert adds this entry.
        /// </summary>
        public int ID;
        /// <summary>
        /// Key starts as "default" on a new instance, while the four color strings below start
        /// empty.
        /// </summary>
        public string Key = "default";
        /// <summary>
        /// Each of the four color strings is turned into a color by ItemLoader.LoadColor during
        /// Convert.
        /// </summary>
        public string ColorShader = string.Empty;
        public string ColorIcons = string.Empty;
        public string ColorMaterialIcon = string.Empty;
        public string ColorSelect = string.Empty;
        /// <summary>
        /// The three color ID fields start at -1 and are copied to the runtime object unchanged,
        /// without checks.
        /// </summary>
        public int ColorIDFloor = -1;
        public int ColorIDWall = -1;
        public int ColorIDRoof = -1;

        /// <summary>
        /// Creates a runtime color entry by copying Key, ID and the three color IDs directly. The
        /// four color strings are parsed through ItemLoader.LoadColor, so any handling of empty or
        /// malformed strings happens in that method.
        /// </summary>
        public static BuildWallManager.MaterialColorInfo Convert(JsonMaterialColorInfo j)
        {
            return new BuildWallManager.MaterialColorInfo()
            {
                Key = j.Key,
                ID = j.ID,
                ColorMaterialIcon = ItemLoader.LoadColor(j.ColorMaterialIcon),
                ColorIcons = ItemLoader.LoadColor(j.ColorIcons),
                ColorShader = ItemLoader.LoadColor(j.ColorShader),
                ColorSelect = ItemLoader.LoadColor(j.ColorSelect),
                ColorIDFloor = j.ColorIDFloor,
                ColorIDWall = j.ColorIDWall,
                ColorIDRoof = j.ColorIDRoof
            };
        }
    }

    /// <summary>
    /// Json class representing wall file.
    /// </summary>
    [Serializable]
    private class JsonWallInfoContrainer
    {
        /// <summary>
        /// The full wall material entry has base and burned textures for walls, half walls, window,
        /// door and component frames, plus matching sprite icons.
        /// </summary>
        [Serializable]
        public class JsonWallMaterialInfo0
        {

            public bool IsLockedByDemo;
            public string Title;
            public int ID;
            public string TMaterialType;
            public string TextureWall;
            public string TextureWallHalf;
            public string TextureWindowFrame;
            public string TextureDoorFrame;
            public string TextureComponentFrame;
            public string TextureWallBurned;
            public string TextureWallHalfBurned;
            public string TextureWindowFrameBurned;
            public string TextureDoorFrameBurned;
            public string TextureComponentFrameBurned;
            public bool IsUsePredefinedTexBurned;
            public string SpriteIconWall;
            public string SpriteIconWindowFrame;
            public string SpriteIconDoorFrame;
            public string SpriteIconComponentFrame;
            public string MaterialIconKey;
            public string ConstructionMaterial;
            /// <summary>
            /// Each wall part has its own PSI material info object, five in all, each created by
            /// its initializer.
            /// </summary>
            public ItemLoader.JsonPSI.JsonPSIMatInfos JsonPSIMatInfosW = new ItemLoader.JsonPSI.JsonPSIMatInfos();
            public ItemLoader.JsonPSI.JsonPSIMatInfos JsonPSIMatInfosW2 = new ItemLoader.JsonPSI.JsonPSIMatInfos();
            public ItemLoader.JsonPSI.JsonPSIMatInfos JsonPSIMatInfosWF = new ItemLoader.JsonPSI.JsonPSIMatInfos();
            public ItemLoader.JsonPSI.JsonPSIMatInfos JsonPSIMatInfosCF = new ItemLoader.JsonPSI.JsonPSIMatInfos();
            public ItemLoader.JsonPSI.JsonPSIMatInfos JsonPSIMatInfosDF = new ItemLoader.JsonPSI.JsonPSIMatInfos();
            public JsonMaterialColorInfoTotal MaterialColorInfoTotal = new JsonMaterialColorInfoTotal();
        }

        /// <summary>
        /// The second wall entry type keeps only the wall and half-wall textures, one sprite icon
        /// and one PSI material info.
        /// </summary>
        [Serializable]
        public class JsonWallMaterialInfo1
        {
            public bool IsLockedByDemo;
            public string Title;
            public int ID;
            public string TMaterialType;
            public string TextureWall;
            public string TextureWallHalf;
            public string TextureWallBurned;
            public string TextureWallHalfBurned;
            public bool IsUsePredefinedTexBurned;
            public string SpriteIconWall;
            public string MaterialIconKey;
            public ItemLoader.JsonPSI.JsonPSIMatInfos JsonPSIMatInfosWall = new ItemLoader.JsonPSI.JsonPSIMatInfos();
            public JsonMaterialColorInfoTotal MaterialColorInfoTotal = new JsonMaterialColorInfoTotal();
        }

        /// <summary>
        /// The two wall lists hold different entry types, so entries cannot move between them
        /// without conversion.
        /// </summary>
        public List<JsonWallMaterialInfo0> JsonWallMaterialInfos0 = new List<JsonWallInfoContrainer.JsonWallMaterialInfo0>();
        public List<JsonWallMaterialInfo1> JsonWallMaterialInfos1 = new List<JsonWallInfoContrainer.JsonWallMaterialInfo1>();
    }

    /// <summary>
    /// Json class representing fence file.
    /// </summary>
    [Serializable]
    public class JsonFenceMaterialInfoContainer
    {
        /// <summary>
        /// Fence entries refer to item IDs for the fence and the fence door instead of naming
        /// textures.
        /// </summary>
        [Serializable]
        public class JsonFenceMaterialInfo
        {
            public bool IsLockedByDemo;
            public string Title;
            public int ID;
            public int ItemIDFence;
            public int ItemIDFenceDoor;
            public string MaterialIconKey;
            public JsonMaterialColorInfoTotal MaterialColorInfoTotal = new JsonMaterialColorInfoTotal();
        }

        /// <summary>
        /// Every fence material entry is read from this one list.
        /// </summary>
        public List<JsonFenceMaterialInfo> JsonFenceMaterialInfos = new List<JsonFenceMaterialInfoContainer.JsonFenceMaterialInfo>();

        /// <summary>
        /// Copies a fence entry into BuildWallManager.FenceMaterialInfo. Title is stored as Name,
        /// and the color total is rebuilt through JsonMaterialColorInfoTotal.Convert, so a null
        /// argument throws.
        /// </summary>
        public static BuildWallManager.FenceMaterialInfo Convert(JsonFenceMaterialInfoContainer.JsonFenceMaterialInfo j)
        {
            return new BuildWallManager.FenceMaterialInfo()
            {
                IsLockedByDemo = j.IsLockedByDemo,
                Name = j.Title,
                ID = j.ID,
                ItemIDFence = j.ItemIDFence,
                ItemIDFenceDoor = j.ItemIDFenceDoor,
                MaterialIconKey = j.MaterialIconKey,
                MaterialColorInfoTotal = ItemLoader.JsonMaterialColorInfoTotal.Convert(j.MaterialColorInfoTotal)
            };
        }
    }

    /// <summary>
    /// Json class representing battlement file.
    /// </summary>
    [Serializable]
    public class JsonBattlementMaterialInfoContainer
    {
        /// <summary>
        /// Battlement entries mirror fence entries, with a single battlement item ID in place of
        /// the fence and door IDs.
        /// </summary>
        [Serializable]
        public class JsonBattlementMaterialInfo
        {
            public bool IsLockedByDemo;
            public string Title;
            public int ID;
            public int ItemIDBattlement;
            public string MaterialIconKey;
            public JsonMaterialColorInfoTotal MaterialColorInfoTotal = new JsonMaterialColorInfoTotal();
        }

        /// <summary>
        /// Every battlement material entry is read from this one list.
        /// </summary>
        public List<JsonBattlementMaterialInfo> JsonBattlementMaterialInfos = new List<JsonBattlementMaterialInfoContainer.JsonBattlementMaterialInfo>();

        /// <summary>
        /// Copies a battlement entry into BuildWallManager.BattlementMaterialInfo, mapping Title to
        /// Name and converting the color total through the shared converter.
        /// </summary>
        public static BuildWallManager.BattlementMaterialInfo Convert(JsonBattlementMaterialInfoContainer.JsonBattlementMaterialInfo j)
        {
            return new BuildWallManager.BattlementMaterialInfo()
            {
                IsLockedByDemo = j.IsLockedByDemo,
                Name = j.Title,
                ID = j.ID,
                ItemIDBattlement = j.ItemIDBattlement,
                MaterialIconKey = j.MaterialIconKey,
                MaterialColorInfoTotal = ItemLoader.JsonMaterialColorInfoTotal.Convert(j.MaterialColorInfoTotal)
            };
        }
    }

    /// <summary>
    /// Json class representing stair file.
    /// </summary>
    [Serializable]
    private class JsonStairInfoContrainer
    {
        /// <summary>
        /// Stair entries name three shapes (straight, right, left). Each shape has a texture and a
        /// T variant, and each of those has burned and mask versions.
        /// </summary>
        [Serializable]
        public class JsonStairMaterialInfo
        {
            public bool IsLockedByDemo;
            public string Title;
            public int ID;
            public string TMaterialType;
            public string TextureStairStraight;
            public string TextureStairStraightT;
            public string TextureStairRight;
            public string TextureStairRightT;
            public string TextureStairLeft;
            public string TextureStairLeftT;
            public string TextureStairStraightBurned;
            public string TextureStairStraightTBurned;
            public string TextureStairRightBurned;
            public string TextureStairRightTBurned;
            public string TextureStairLeftBurned;
            public string TextureStairLeftTBurned;
            /// <summary>
            /// The mask textures form a third set alongside the base and burned sets, with one mask
            /// per shape and variant.
            /// </summary>
            public string TextureStairStraightMask;
            public string TextureStairStraightTMask;
            public string TextureStairRightMask;
            public string TextureStairRightTMask;
            public string TextureStairLeftMask;
            public string TextureStairLeftTMask;
            public bool IsUsePredefinedTexBurned;
            public string SpriteIconStairStraight;
            public string SpriteIconStairRight;
            public string SpriteIconStairLeft;
            public string MaterialIconKey;
            public string ConstructionMaterial;
            /// <summary>
            /// Each stair shape gets its own PSI material info object.
            /// </summary>
            public ItemLoader.JsonPSI.JsonPSIMatInfos JsonPSIMatInfosStraight = new ItemLoader.JsonPSI.JsonPSIMatInfos();
            public ItemLoader.JsonPSI.JsonPSIMatInfos JsonPSIMatInfosRight = new ItemLoader.JsonPSI.JsonPSIMatInfos();
            public ItemLoader.JsonPSI.JsonPSIMatInfos JsonPSIMatInfosLeft = new ItemLoader.JsonPSI.JsonPSIMatInfos();
            public JsonMaterialColorInfoTotal MaterialColorInfoTotal = new JsonMaterialColorInfoTotal();
        }

        /// <summary>
        /// Free and Full stairs share one entry type and differ only by the list that holds them.
        /// </summary>
        public List<JsonStairMaterialInfo> JsonStairMaterialInfosFree = new List<JsonStairInfoContrainer.JsonStairMaterialInfo>();
        public List<JsonStairMaterialInfo> JsonStairMaterialInfosFull = new List<JsonStairInfoContrainer.JsonStairMaterialInfo>();
    }

    /// <summary>
    /// Json class representing roof file.
    /// </summary>
    [Serializable]
    private class JsonRoofInfoContrainer
    {
        /// <summary>
        /// Roof entries hold three base textures with burned versions, plus numbered T and B sprite
        /// icon sets running from 0 to 5.
        /// </summary>
        [Serializable]
        public class JsonRoofMaterialInfo
        {
            public bool IsLockedByDemo;
            public string Title;
            public int ID;
            public string TMaterialType;
            public string TextureRoof;
            public string TextureBase;

            
            public string TextureBase2;
            public string TextureRoofBurned;
            public string TextureBaseBurned;
            public string TextureBase2Burned;
            public bool IsUsePredefinedTexBurned;
            /// <summary>
            /// The sprite icon names are stored as strings and are not resolved to sprites in this
            /// class.
            /// </summary>
            public string SpriteIconRoofS;
            public string SpriteIconRoofCI;
            public string SpriteIconRoofCO;
            public string SpriteIconRoofT0;
            public string SpriteIconRoofT1;
            public string SpriteIconRoofT2;
            public string SpriteIconRoofT3;
            public string SpriteIconRoofT4;
            public string SpriteIconRoofT5;
            public string SpriteIconRoofB0;
            public string SpriteIconRoofB1;
            public string SpriteIconRoofB2;
            public string SpriteIconRoofB3;
            public string SpriteIconRoofB4;
            public string SpriteIconRoofB5;
            public string MaterialIconKey;
            public string ConstructionMaterial;
            public ItemLoader.JsonPSI.JsonPSIMatInfos JsonPSIMatInfos = new ItemLoader.JsonPSI.JsonPSIMatInfos();
            public JsonMaterialColorInfoTotal MaterialColorInfoTotal = new JsonMaterialColorInfoTotal();

        }

        public List<JsonRoofMaterialInfo> JsonRoofMaterialInfos = new List<JsonRoofInfoContrainer.JsonRoofMaterialInfo>();
    }

    /// <summary>
    /// Json class representing chimney file.
    /// </summary>
    [Serializable]
    private class JsonChimneyInfoContrainer
    {
        /// <summary>
        /// Chimney entries hold one texture, its burned version, one icon and a construction
        /// material name.
        /// </summary>
        [Serializable]
        public class JsonChimneyMaterialInfo
        {
            public bool IsLockedByDemo;
            public string Title;
            public int ID;
            public string TMaterialType;
            public string TextureChimney;
            public string SpriteIconChimney;
            public string MaterialIconKey;
            public string TextureChimneyBurned;
            public bool IsUsePredefinedTexBurned;
            public string ConstructionMaterial;
            /// <summary>
            /// This Color string starts with a preset value and is separate from the color entries
            /// in MaterialColorInfoTotal.
            /// </summary>
            public string Color = "#FFFFFFFF";
            public ItemLoader.JsonPSI.JsonPSIMatInfos JsonPSIMatInfos = new ItemLoader.JsonPSI.JsonPSIMatInfos();
            public JsonMaterialColorInfoTotal MaterialColorInfoTotal = new JsonMaterialColorInfoTotal();

        }

        public List<JsonChimneyMaterialInfo> JsonChimneyMaterialInfos = new List<JsonChimneyInfoContrainer.JsonChimneyMaterialInfo>();
    }

    /// <summary>
    /// Json class representing container for smart morale items.
    /// </summary>
    [Serializable]
    private class JsonItemsSMContrainer
    {
        /// <summary>
        /// The four mood-item lists each hold a different subclass of JsonItemSM, so an entry's
        /// kind follows from the list it is stored in.
        /// </summary>
        public List<ItemLoader.JsonItemsSM.JsonItemSMSpecial> JsonItemsSMSpecial = new List<ItemLoader.JsonItemsSM.JsonItemSMSpecial>();
        public List<ItemLoader.JsonItemsSM.JsonItemSMTemporary> JsonItemsSMTemporary = new List<ItemLoader.JsonItemsSM.JsonItemSMTemporary>();
        public List<ItemLoader.JsonItemsSM.JsonItemSMExpire> JsonItemsSMExpire = new List<ItemLoader.JsonItemsSM.JsonItemSMExpire>();
        public List<ItemLoader.JsonItemsSM.JsonItemSMExpectation> JsonItemsSMExpectation = new List<ItemLoader.JsonItemsSM.JsonItemSMExpectation>();
    }

    /// <summary>
    /// Json class representing smart morale items.
    /// </summary>
    [Serializable]
    private class JsonItemsSM
    {
        /// <summary>
        /// The base mood item holds a single MoodValue, a list of MoodValues and a MoodSpan, and
        /// every subclass inherits all of these fields.
        /// </summary>
        [Serializable]
        public class JsonItemSM
        {
            public int ID;
            public string Title;
            public string Msg;
            public int MoodValue;
            public List<int> MoodValues = new List<int>();
            /// <summary>
            /// MoodSpan is a Vector2Int that starts at (0, 0) on a new instance.
            /// </summary>
            public Vector2Int MoodSpan = new Vector2Int();
        }

        /// <summary>
        /// Special items add an expiry time and a list of titles to the base fields.
        /// </summary>
        [Serializable]
        public class JsonItemSMSpecial : JsonItemSM
        {
            public float TimeExpire;
            public List<string> Titles = new List<string>();
        }

        /// <summary>
        /// Temporary items add no fields; they differ from the base only by type and list.
        /// </summary>
        [Serializable]
        public class JsonItemSMTemporary : JsonItemSM
        {

        }

        /// <summary>
        /// Expiring items add an expiry time, a reset-on-trigger flag and a stack limit.
        /// </summary>
        [Serializable]
        public class JsonItemSMExpire : JsonItemSM
        {
            public float TimeExpire;
            public bool IsResetOnTrigger;
            /// <summary>
            /// MaxStackCount starts at Int32.MaxValue on a new instance; a data entry can set a
            /// smaller int.
            /// </summary>
            public int MaxStackCount = Int32.MaxValue;
        }

        /// <summary>
        /// Expectation items also add no fields and are told apart only by type and list.
        /// </summary>
        [Serializable]
        public class JsonItemSMExpectation : JsonItemSM
        {

        }
    }

    /// <summary>
    /// Json class representing container for faction relations items.
    /// </summary>
    [Serializable]
    private class JsonItemsFRContrainer
    {
        /// <summary>
        /// Faction-relation items come in two lists, special and expiring, each holding its own
        /// subclass of JsonItemFR.
        /// </summary>
        public List<ItemLoader.JsonItemsFR.JsonItemFRSpecial> JsonItemsFRSpecial = new List<ItemLoader.JsonItemsFR.JsonItemFRSpecial>();
        public List<ItemLoader.JsonItemsFR.JsonItemFRExpire> JsonItemsFRExpire = new List<ItemLoader.JsonItemsFR.JsonItemFRExpire>();
    }

    /// <summary>
    /// Json class representing faction relations items.
    /// </summary>
    [Serializable]
    private partial class JsonItemsFR
    {
        /// <summary>
        /// The base faction-relation item has a single DiplomacyValue and a list of
        /// DiplomacyValues, both inherited by the subclasses.
        /// </summary>
        [Serializable]
        public class JsonItemFR
        {
            public int ID;
            public string Title;
            public int DiplomacyValue;
            public List<int> DiplomacyValues = new List<int>();
        }

        /// <summary>
        /// Special faction-relation items declare no fields beyond those inherited from JsonItemFR.
        /// </summary>
        [Serializable]
        public class JsonItemFRSpecial : JsonItemFR
        {
            
        }

        [Serializable]
        public partial class JsonItemFRExpire : JsonItemFR
        {
            /// <summary>
            /// Expiring faction-relation items add a reset-on-trigger flag, which defaults to false
            /// on a new instance.
            /// </summary>
            public bool IsResetOnTrigger;
        }
    }

}
