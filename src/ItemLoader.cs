/*
 * Reads the game's JSON data at startup and turns each entry into runtime objects handed to
 * managers such as AudioManager and AIPlayerManager. Each loader begins with CreatePath, which
 * stores the file's relative path and its folder in two static fields. LoadT then reads the text
 * asset from the stored path, and the asset helpers prefix the stored folder, so asset keys inside
 * a JSON file are relative to that file's folder. Init runs the loaders in a fixed order as a
 * coroutine, yielding frames between steps and posting progress messages. Separately, init.json,
 * updates.json and statistics.json sit beside the data folder and are read and written with
 * System.IO rather than Resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using static ItemLoader.JsonInit;

/// <summary>
/// Loads items from json files.
/// If you add a new item, consider increasing the version value in Settings.cs and ItemLoader.cs.
/// </summary>
public static partial class ItemLoader
{
    /* LOCATIONS */
    public const string LOC_TECHNOLOGY_FIELDS = @"science/technologyfields/technologyfields.json";
    public const string LOC_TECHNOLOGY_POINTS = @"science/technologypoints/technologypoints.json";
    public const string LOC_TECHNOLOGY_PANELS = @"science/technologypanels/technologypanels.json";

    /// <summary>
    /// Unlike the data paths, these three begin with '/../' and are appended straight to
    /// Application.dataPath, so the files land one folder above it, outside any Resources folder,
    /// and go through File reads and writes instead of Resources.Load.
    /// </summary>
    public const string LOC_INIT = @"/../init.json";
    public const string LOC_STATISTICS = @"/../statistics.json";
    public const string LOC_UPDATES = @"/../updates.json";

    /* NPC */
    public const string LOC_NPC_SKILLS = @"attributes/skills/skills.json";
    public const string LOC_NPC_TRAITS = @"attributes/traits/traits.json";
    public const string LOC_NPC_EXPECTATIONS = @"attributes/expectations/expectations.json";
    public const string LOC_NPC_TRUSTS = @"attributes/trusts/trusts.json";

    /* NPCJOB */
    public const string LOC_NPCJOB_COMMAND_ICONS = @"jobs/command_icons.json";
    public const string LOC_NPCJOB_SECTIONS = @"jobs/jobsections/jobsections.json";
    

    /* WEATHER */
    public const string LOC_WEATHER = @"weather/weather.json";

    /* TERRAIN */
    public const string LOC_TERRAINBLOCKS = @"terrain/terrainblocks/terrainblocks.json";
    public const string LOC_TERRAINPLANTS = @"terrain/terrainplants/terrainplants.json";
    public const string LOC_TERRAINROCKS = @"terrain/terrainrocks/terrainrocks.json";
    public const string LOC_TERRAINTREES = @"terrain/terraintrees/terraintrees.json";
    public const string LOC_MINERALRESOURCES = @"terrain/mineralresources/mineralresources.json";

    /* MATERIALICONS */
    public const string LOC_MATERIAL_ICONS = @"build/materialicons/materialicons.json";

    /* BUILD */
    public const string LOC_FLOORS = @"build/floors/floors.json";
    public const string LOC_WALLS = @"build/walls/walls.json";
    public const string LOC_STAIRS = @"build/stairs/stairs.json";
    public const string LOC_ROOFS = @"build/roofs/roofs.json";
    public const string LOC_CHIMNEYS = @"build/chimneys/chimneys.json";
    public const string LOC_FENCES_MATS = @"build/fences/fences_mats.json";
    public const string LOC_BATTLEMENTS_MATS = @"build/battlements/battlements_mats.json";

    public const string LOC_BUILD_BATTLEMENTS = @"build/battlements/battlements.json";
    public const string LOC_BUILD_FENCES = @"build/fences/fences.json";
    public const string LOC_BUILD_CRAFTING = @"build/crafting/crafting.json";
    public const string LOC_BUILD_BEDS = @"build/beds/beds.json";
    public const string LOC_BUILD_FURNITURE = @"build/furniture/furniture.json";
    public const string LOC_BUILD_DOORS = @"build/doors/doors.json";
    public const string LOC_BUILD_WINDOWS = @"build/windows/windows.json";
    public const string LOC_BUILD_POWERSWITCHES = @"build/powerswitches/powerswitches.json";
    public const string LOC_BUILD_POWERMPCONNECTORS = @"build/powermpconnectors/powermpconnectors.json";
    public const string LOC_BUILD_POWERGENERATORS = @"build/powergenerators/powergenerators.json";
    public const string LOC_BUILD_POWERBATTERIES = @"build/powerbatteries/powerbatteries.json";
    public const string LOC_BUILD_REACTORCOMPONENTS = @"build/reactorcomponents/reactorcomponents.json";
    public const string LOC_BUILD_WALLCOMPONENTS = @"build/wallcomponents/wallcomponents.json";
    public const string LOC_BUILD_SCIENCE = @"build/sciencetables/sciencetables.json";
    public const string LOC_BUILD_TURRETS = @"build/turrets/turrets.json";
    public const string LOC_BUILD_ARTILLERY = @"build/artillery/artillery.json";
    public const string LOC_BUILD_GRAVES = @"build/graves/graves.json";
    public const string LOC_BUILD_MACHINES = @"build/machines/machines.json";
    public const string LOC_BUILD_SPECIAL = @"build/special/special.json";
    public const string LOC_BUILD_PROTECTORS = @"build/protectors/protectors.json";
    public const string LOC_BUILD_NESTS = @"build/nests/nests.json";
    public const string LOC_BUILD_ONWALL = @"build/walldecorations/walldecorations.json";
    public const string LOC_BUILD_GATHERINGPOINTS = @"build/gatheringpoints/gatheringpoints.json";
    public const string LOC_BUILD_INTERACTIONS = @"build/interactions/interactions.json";
    public const string LOC_BUILD_SPACEPROGRAM = @"build/spaceprogram/spaceprogram.json";

    /* ITEMS STATES */
    public const string LOC_ITEMS_SE = @"status/itemsse/itemsse.json";
    public const string LOC_ITEMS_SM = @"status/itemssm/itemssm.json";
    public const string LOC_ITEMS_SR = @"status/itemssr/itemssr.json";
    public const string LOC_ITEMS_FR = @"status/itemsfr/itemsfr.json";

    /* ITEMS */
    public const string LOC_ITEMS_RESOURCES = @"items/resources/resources.json";
    public const string LOC_ITEMS_AMMO = @"items/ammo/ammo.json";
    public const string LOC_ITEMS_FOOD = @"items/food/food.json";
    public const string LOC_ITEMS_WEAPONS = @"items/weapons/weapons.json";
    public const string LOC_ITEMS_EQUIPMENT = @"items/equipment/equipment.json";
    public const string LOC_ITEMS_CLOTHES = @"items/clothes/clothes.json";
    public const string LOC_ITEMS_MEDICINE = @"items/medicine/medicine.json";
    public const string LOC_ITEMS_BUTCHER = @"items/butcher/butcher.json";
    public const string LOC_ITEMS_CURRENCY = @"items/currency/currency.json";
    public const string LOC_ITEMS_QUESTS = @"items/quests/quests.json";
    public const string LOC_ITEMS_SPECIAL = @"items/special/special.json";
    public const string LOC_ITEMS_CTOOLS = @"ctools/ctools.json";

    /* ANIMALS */
    public const string LOC_CREATURES_COLONISTS = @"creatures/colonists/colonists.json";
    public const string LOC_CREATURES_ANIMALS = @"creatures/animals/animals.json";

    /* MAINMENU*/

    public const string LOC_MAINMENU = @"mainmenu/mainmenu.json";
    public const string LOC_COLONIST_NAMES = @"mainmenu/colonistnames.json";

    /* EFFECTS */
    public const string LOC_EFFECTS_TMATERIAL = @"effects/tmaterials/tmaterials.json";
    public const string LOC_EFFECTS_IMPACTS = @"effects/impacts/impacts.json";
    public const string LOC_EFFECTS_EXPLOSIONS = @"effects/explosions/explosions.json";
    public const string LOC_EFFECTS_DEFAULT = @"effects/default/default.json";
    public const string LOC_EFFECTS_PROJECTILES = @"effects/projectiles/projectiles.json";

    /* AIEVENTS */
    public const string LOC_AIEVENTS = @"ai/aievents/aievents.json";

    public const string LOC_AIEVENTSTRIGGER_CR = @"ai/aievents/aieventstrigger_cr.json";

    /* AIPLAYERS */
    public const string LOC_AIPLAYERS = @"ai/aiplayers/aiplayers.json";

    /* AIDIALOGS */
    public const string LOC_AIDIALOGS = @"ai/aidialogs/aidialogs.json";

    /* AIENDEVENTS */
    public const string LOC_AIENDEVENTS = @"ai/aiendevents/aiendevents.json";

    /* AIGROUPS */

    public const string LOC_AIFACTIONS = @"ai/aifactions/aifactions.json";
    public const string LOC_AIGROUPS = @"ai/aigroups/aigroups.json";

    /* AINESTS */

    public const string LOC_AINESTS = @"ai/ainests/ainests.json";
    public const string LOC_AIDEFENDS = @"ai/ainests/aidefends.json";
    public const string LOC_AIATTACKS = @"ai/ainests/aiattacks.json";
    public const string LOC_AICARRIONS = @"ai/ainests/aicarrions.json";
    public const string LOC_AIANIMALGROUPS = @"ai/ainests/aigroups.json";

    /* AIHERD */
    public const string LOC_AIHERDS = @"ai/aiherds/aiherds.json";

    /* AIACHIEVEMENT */
    public const string LOC_AIACHIEVEMENT = @"ai/aiachievements/aiachievements.json";

    /* airadiomessages*/
    public const string LOC_AIRADIOMESSAGES = @"ai/airadiomessages/airadiomessages.json";

    /* AIGROUPS * SYSTEM */
    public const string LOC_AIGROUP_EQUIPINFOS = @"ai/aigroups/aigroups_equipinfos.json";
    public const string LOC_AIGROUP_ATTACKINFOS = @"ai/aigroups/aigroups_attackinfos.json";
    public const string LOC_AIGROUP_SUPPLYINFOS = @"ai/aigroups/aigroups_supplyinfos.json";
    public const string LOC_AIGROUP_CLOTHESINFOS = @"ai/aigroups/aigroups_clothesinfos.json";
    public const string LOC_AIGROUP_GROUPSPAWNINFOS = @"ai/aigroups/aigroups_groupspawninfos.json";
    public const string LOC_AIGROUP_GROUPANIMALSPAWNINFOS = @"ai/aigroups/aigroups_groupanimalspawninfos.json";
    public const string LOC_AIGROUP_GROUPBEHAVIORINFOS = @"ai/aigroups/aigroups_groupbehaviorinfos.json";
    public const string LOC_AIGROUP_GROUPINTERACTIONINFOS = @"ai/aigroups/aigroups_groupinteractioninfos.json";
    public const string LOC_AIGROUP_SCHEDULESIFNOS = @"ai/aigroups/aigroups_schedulesinfos.json";
    public const string LOC_AIGROUP_APPEARANCEINFOS = @"ai/aigroups/aigroups_appearanceinfos.json";

    /* AITRADES * BARTER & PRICE */
    public const string LOC_AITRADES_PRICES = @"ai/aitrades/aitrades_prices.json";
    public const string LOC_AITRADES_BARTER = @"ai/aitrades/aitrades_barter.json";
    public const string LOC_AITRADES_DIRECT = @"ai/aitrades/aitrades_direct.json";


    /* AIQUESTS */
    public const string LOC_AIQUESTS = @"ai/aiquests/aiquests.json";
    public const string LOC_AIQUESTS_ANIMALINFOS = @"ai/aiquests/aiquests_animalinfos.json";
    public const string LOC_AIQUESTS_CREATEINFOS = @"ai/aiquests/aiquests_createinfos.json";

    /* CREATURECREATORS*/
    public const string LOC_COLONISTCREATOR = @"creatures/colonistcreator/colonistcreator.json";
    public const string LOC_ANIMALCREATOR = @"creatures/animals/animalcreator.json";

    /* AIPLAYER SYSTEM */
    public const string LOC_AIPLAYER_BREAKDOWNINFOS = @"ai/aiplayers/aiplayers_breakdowninfos.json";

    /* EVENTS*/
    public const string LOC_EVEVENTS = @"environment/ev_events.json";

    /* PICTURESINFOS */
    public const string LOC_PICTUREINFOS = @"build/walldecorations/pictureinfos/pictureinfos.json";

    /* TUTORIAL */
    public const string LOC_TUTORIAL = @"tutorial/tutorial.json";

    /* UI */
    public const string LOC_UI = @"ui/ui.json";

    /* SFX */
    public const string LOC_BGM = @"sfx/bgm.json";
    public const string LOC_SAS = @"sfx/sas.json";
    public const string LOC_SFX = @"sfx/sfx.json";
    public const string LOC_SFX_INFO = @"sfx/sfx_info.json";

    /* Variables */
    private static string CURRENT_PATH;
    /// <summary>
    /// Folder part of CURRENT_PATH with its trailing slash, e.g. 'sfx/' for 'sfx/sfx.json'. Both
    /// fields are static and each CreatePath call overwrites them, so a loader must finish reading
    /// its JSON and assets before another loader calls CreatePath.
    /// </summary>
    private static string CURRENT_LOCATION_FILE_RES;

    /// <summary>
    /// Reads updates.json and init.json, applying language, settings and tutorial state and then
    /// rewriting init.json, before reading statistics.json; each file is created with defaults
    /// first if it is absent.
    /// </summary>
    public static void LoadInit()
    {
        LoadInitFile();
        LoadStatisticsFile();
    }

    /// <summary>
    /// Load json files in the data folder (all)
    /// </summary>
    public static IEnumerator Init()
    {
        string destination = CreatePath(LOC_CREATURES_ANIMALS);

        // Create base jsons
        JsonItemsCreaturesContrainer jsonItemsCreaturesContrainer = new JsonItemsCreaturesContrainer();
        for (int i = 0; i < 1; ++i)
        {
            jsonItemsCreaturesContrainer.JsonItemsAnimal.Add(new JsonItems.JsonItemAnimal());
        }

        // Each progress message is yielded so the loading screen can show its text and fraction.
        // When Init runs as a Unity coroutine, a yielded IEnumerator such as LoadJsonSFX runs to
        // its end before the next line continues, so the order below is the load order.
        yield return MainManager.CreateMsg("Load SFX...", 0.51f);
        yield return LoadJsonSFX();
        // A bare yield hands back control for one frame between steps, which keeps the screen
        // updating during a long load without changing the order.
        yield return null;

        yield return LoadJsonBGM();
        yield return null;

        yield return LoadJsonSAS();
        yield return null;

        // LoadJsonSFXInfo and the other void loaders finish inside a single frame; only the
        // IEnumerator loaders spread their work over several frames.
        LoadJsonSFXInfo();
        yield return null;

        LoadJobSections();
        yield return null;

        yield return MainManager.CreateMsg("Load effects...", 0.52f);
        yield return LoadEffects();
        yield return null;

        yield return MainManager.CreateMsg("Load weather...", 0.53f);
        LoadWeathers();
        yield return null;

        yield return MainManager.CreateMsg("Load items SE...", 0.54f);
        LoadItemsSE();
        yield return null;

        yield return MainManager.CreateMsg("Load items SM...", 0.55f);
        LoadItemsSM();
        yield return null;

        yield return MainManager.CreateMsg("Load items SR...", 0.55f);
        LoadItemsSR();
        yield return null;

        yield return MainManager.CreateMsg("Load items FR...", 0.55f);
        LoadItemsFR();
        yield return null;

        yield return MainManager.CreateMsg("Load items ctool...", 0.55f);

        yield return LoadColonistCreator();

        yield return LoadItemsCTool();
        yield return LoadAnimalFaceSets();
        yield return LoadItems();
        yield return LoadBuildComponents();

        yield return MainManager.CreateMsg("Load items SM...", 0.75f);
        LoadMainMenu();
        yield return null;

        LoadColonistNames();
        yield return null;

        LoadTerrainBlocks();
        yield return null;

        yield return MainManager.CreateMsg("Load technologies...", 0.78f);
        LoadJsonTechnologyPanels();
        yield return null;

        LoadJsonTechnologyPoints();
        yield return null;

        LoadJsonTchnologyFields();
        yield return null;

        yield return MainManager.CreateMsg("Load attributes...", 0.80f);
        LoadJsonSkills();
        yield return null;

        LoadJsonTraits();
        yield return null;

        LoadJsonExpectations();
        yield return null;

        LoadJsonTrusts();
        yield return null;

        LoadJsonAIGroupContainers();
        yield return null;

        LoadJsonAIPlayerContainers();
        yield return null;

        LoadJsonAIEvents();
        yield return null;

        LoadJsonAIEventsTrigger();
        yield return null;

        LoadJsonAIEndEvents();
        yield return null;

        // LoadJsonAIPlayers throws unless AIPlayerMentalBreakDownInfosFull already holds each
        // player's breakdown key, so the loader that fills that dictionary has to stay ahead of
        // this call in the sequence.
        LoadJsonAIPlayers();
        yield return null;

        LoadJsonAIDialogs();
        yield return null;

        LoadJsonAITradesPrices();
        yield return null;

        LoadJsonAITradesBarter();
        yield return null;

        LoadJsonAITradesDirect();
        yield return null;

        LoadJsonAIQuestsAnimalInfos();
        yield return null;

        LoadJsonAIQuests();
        yield return null;

        LoadJsonAIQuestsCreateInfos();
        yield return null;

        LoadJsonAIFactions();
        yield return null;

        LoadJsonAIGroups();
        yield return null;

        LoadJsonAINests();
        yield return null;

        LoadJsonAIDefends();
        yield return null;

        LoadJsonAIAttacks();
        yield return null;

        LoadJsonAICarrions();
        yield return null;

        LoadJsonAIAnimalGroups();
        yield return null;

        LoadJsonAIHerds();
        yield return null;

        LoadJsonAIAchievements();
        yield return null;

        LoadJsonAIRadioMessages();
        yield return null;

        LoadJsonEVEvents();
        yield return null;

        LoadPictureInfos();
        yield return null;

        LoadTutorial();
        yield return null;

        // LoadJsonUI is the last loader; CHECK_ALL_STUFF_AFTER_LOAD then runs once, after every
        // file above has been read.
        LoadJsonUI();


        // Final check
        AINpcCreateManager.CHECK_ALL_STUFF_AFTER_LOAD();
        yield break;
    }

    /// <summary>
    /// Sets the shared fields as a side effect: CURRENT_PATH keeps the relative path for LoadT, and
    /// CURRENT_LOCATION_FILE_RES keeps its folder for the asset helpers. Example: 'sfx/bgm.json'
    /// stores 'sfx/bgm.json' and 'sfx/', and returns Application.dataPath + LOC_RES_FOLDER +
    /// 'sfx/bgm.json'.
    /// </summary>
    private static string CreatePath(string path)
    {
        CURRENT_PATH = path;
        CURRENT_LOCATION_FILE_RES = TrimFolder(path);
        return Application.dataPath + LOC_RES_FOLDER + path;
    }

    /// <summary>
    /// Drops characters from the end until the last one is '/', so the result keeps the trailing
    /// slash: 'ai/aiplayers/aiplayers.json' becomes 'ai/aiplayers/'. Because path shrinks by one on
    /// each pass while i falls by one, path[i] is always the current last character. A path with no
    /// '/' shrinks to an empty string, so its assets are looked up at the Resources root.
    /// </summary>
    private static string TrimFolder(string path)
    {
        for (int i = path.Length - 1; i >= 0; --i)
        {
            if (path[i] == '/')
            {
                break;
            }
            else
            {
                path = path.Remove(path.Length - 1);
            }
        }
        return path;
    }

    /// <summary>
    /// Resolves the clip relative to the current JSON file's folder; e.g. key 'click' read while
    /// 'sfx/sfx.json' is current loads Resources path 'sfx/click'. A missing clip is logged and
    /// returned as null, and each caller decides whether that is fatal.
    /// </summary>
    private static AudioClip LoadAudioClip(string path)
    {
        path = CURRENT_LOCATION_FILE_RES + path;
        AudioClip sprite = Resources.Load<AudioClip>(path);
        if (sprite == null)
        {
            Log.Writeln(Log.ERR_LI, "Can't load audioclip: " + path);
        }

        return sprite;
    }

    /// <summary>
    /// The result has the same length and order as paths. Each entry loads with throwing off, so a
    /// failed load leaves a null at that position and the loop continues.
    /// </summary>
    private static List<Sprite> LoadSprites(List<string> paths, bool isThrowException = false)
    {
        List<Sprite> sprites = new List<Sprite>();
        foreach (string path in paths)
        {
            sprites.Add(LoadSprite(path, false));
        }
        return sprites;
    }

    /// <summary>
    /// When IsPathInvalid reports the prefixed path, the method returns null at once, with no log
    /// and no exception even if isThrowException is true. Only a real Resources miss is logged and,
    /// on request, thrown.
    /// </summary>
    private static Sprite LoadSprite(string path, bool isThrowException = false)
    {
        path = CURRENT_LOCATION_FILE_RES + path;
        if (MainManager.TDemoConverter.IsPathInvalid(path))
        {
            return null;
        }

        Sprite sprite = Resources.Load<Sprite>(path);
        if (sprite == null)
        {
            Log.Writeln(Log.ERR_LI, "Can't load sprite: " + path);
            if (isThrowException == true)
            {
                throw new Exception("Cannot load sprite " + path);
            }
        }

        return sprite;
    }

    /// <summary>
    /// Same rules as LoadSprite without the IsPathInvalid check: a miss is logged, and it throws
    /// only when isThrowException is true.
    /// </summary>
    private static Texture2D LoadTexture2D(string path, bool isThrowException = false)
    {
        path = CURRENT_LOCATION_FILE_RES + path;
        Texture2D sprite = Resources.Load<Texture2D>(path);
        if (sprite == null)
        {
            Log.Writeln(Log.ERR_LI, "Can't load texture2D: " + path);
            if (isThrowException == true)
            {
                throw new Exception("Cannot load texture2D " + path);
            }
        }

        return sprite;
    }

    /// <summary>
    /// Like LoadSprites, keeps one entry per path, with null where a texture is missing.
    /// </summary>
    private static List<Texture2D> LoadTextures2D(List<string> paths)
    {
        List<Texture2D> sprites = new List<Texture2D>();
        foreach (string path in paths)
        {
            sprites.Add(LoadTexture2D(path, false));
        }
        return sprites;
    }

    /// <summary>
    /// A null or empty path returns null before any prefixing, so a blank prefab field in JSON
    /// gives no error log. Otherwise it follows LoadSprite's IsPathInvalid and logging rules but
    /// never throws.
    /// </summary>
    private static GameObject LoadPrefab(string path)
    {
        if (string.IsNullOrEmpty(path)) return null;

        path = CURRENT_LOCATION_FILE_RES + path;
        if (MainManager.TDemoConverter.IsPathInvalid(path))
        {
            return null;
        }

        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab == null)
        {
            Log.Writeln(Log.ERR_LI, "Can't load prefab: " + path);
        }

        return prefab;
    }

    /// <summary>
    /// Parses the HTML color forms ColorUtility accepts, such as '#RRGGBB', '#RRGGBBAA' or a color
    /// name; e.g. '#FF0000' gives (1, 0, 0, 1). The out value is returned without checking the
    /// success flag.
    /// </summary>
    private static Color LoadColor(string html)
    {
        Color color;
        ColorUtility.TryParseHtmlString(html, out color);
        return color;
    }

    /// <summary>
    /// Produces one color per input string, in the same order.
    /// </summary>
    private static List<Color> LoadColors(List<string> htmls)
    {
        List<Color> colors = new List<Color>();
        foreach (var html in htmls)
        {
            colors.Add(LoadColor(html));
        }
        return colors;
    }

    /// <summary>
    /// Loads a mesh relative to the current file's folder; a miss is logged and returns null, and
    /// the method never throws.
    /// </summary>
    private static Mesh LoadMesh(string path)
    {
        path = CURRENT_LOCATION_FILE_RES + path;
        Mesh sprite = Resources.Load<Mesh>(path);
        if (sprite == null)
        {
            Log.Writeln(Log.ERR_LI, "Can't load mesh: " + path);
        }

        return sprite;
    }

    /// <summary>
    /// isShowCannotLoad gates both the log and the exception: with it false, a missing material
    /// returns null silently even when isThrowException is true.
    /// </summary>
    private static Material LoadMaterial(string path,
        bool isThrowException = false,
        bool isShowCannotLoad = true)
    {
        path = CURRENT_LOCATION_FILE_RES + path;
        Material mat = Resources.Load<Material>(path);
        if (mat == null && isShowCannotLoad == true)
        {
            Log.Writeln(Log.ERR_LI, "Can't load material: " + path);
            if (isThrowException == true)
            {
                throw new Exception("Cannot load material " + path);
            }
        }
        return mat;
    }

    // JSON START
    /* Save */
    public static void SaveT<T>(T t, string destination)
    {
        // The true argument makes JsonUtility pretty-print the output.
        string json = JsonUtility.ToJson(t, true);
        // Writes UTF-16 text through Encoding.Unicode, whereas SaveStatistics and SaveInit use
        // File.WriteAllText's default UTF-8.
        File.WriteAllText(destination, json, Encoding.Unicode);
    }

    /* Load */
    public static T LoadT<T>(string destination)
    {
        T t = default(T);
        // The text comes from CURRENT_PATH, not from the destination argument, so a CreatePath
        // call for this same file must be the most recent one before LoadT runs.
        destination = CURRENT_PATH;
        // Resources keys carry no extension: 'sfx/sfx.json' becomes 'sfx/sfx', looked up under a
        // Resources folder.
        destination = destination.Replace(".json", string.Empty);
        TextAsset textAsset = Resources.Load<TextAsset>(destination);
        // If no asset matches the key, textAsset is null and reading its text throws, which aborts
        // the calling loader.
        t = JsonUtility.FromJson<T>(textAsset.text);
        return t;
    }

    /// <summary>
    /// Wraps the running AIPlayerStatisticTotal in a JsonStatistics and writes it to
    /// statistics.json one level above Application.dataPath, the same file that LoadStatisticsFile
    /// reads.
    /// </summary>
    public static void SaveStatisticsTotalFile()
    {
        string path = Application.dataPath + LOC_STATISTICS;
        ItemLoader.SaveStatistics(new ItemLoader.JsonStatistics()
        {
            AIPlayerStatistic = AIStatisticsManager.AIPlayerStatisticTotal.Save()
        }, path);
    }

    public static void SaveStatistics<T>(T t, string destination)
    {
        string json = JsonUtility.ToJson(t, true);
        File.WriteAllText(destination, json);
    }

    private static void LoadStatisticsFile()
    {
        string path = Application.dataPath + LOC_STATISTICS;

        // LoadStatistics rebuilds a default file when the old one is missing or unreadable, so the
        // loaded data is either the stored totals or fresh defaults.
        JsonStatistics jsonStatistics = LoadStatistics<JsonStatistics>(path);
        AIStatisticsManager.AIPlayerStatisticTotal.Load(jsonStatistics.AIPlayerStatistic);
    }

    /// <summary>
    /// An existing file is parsed, and if reading or parsing throws, the file is deleted. Whenever
    /// the file is then absent, because it never existed or was just deleted, a fresh
    /// JsonStatistics with a warning comment is written and parsed back, so the caller gets
    /// defaults instead of an exception.
    /// </summary>
    public static T LoadStatistics<T>(string destination)
    {
        T t = default(T);

        if(File.Exists(destination))
        {
            try
            {
                string json = File.ReadAllText(destination);
                t = JsonUtility.FromJson<T>(json);
            }
            catch (Exception)
            {
                File.Delete(destination);
            }
        }

        // This is a second check rather than an else, so a file that the catch above deleted is
        // recreated within the same call. The fallback writes a JsonStatistics whatever T is.
        if (!File.Exists(destination))
        {
            var scs = new JsonStatistics();
            scs.AIPlayerStatistic.Comment = "Caution! Modifying this file can lead to a deletion...";

            // File.Create returns an open stream; closing it at once releases the handle before
            // File.WriteAllText writes the content.
            File.Create(destination).Close();
            ItemLoader.SaveStatistics<JsonStatistics>(scs, destination);
            string json = File.ReadAllText(destination);
            t = JsonUtility.FromJson<T>(json);
        }
        return t;
    }

    /// <summary>
    /// Snapshots the current language, update marker, save-file markers, settings and tutorial
    /// state into init.json, replacing the file's whole content.
    /// </summary>
    public static void SaveInitFile()
    {
        string path = Application.dataPath + LOC_INIT;
        ItemLoader.SaveInit<ItemLoader.JsonInit>(new ItemLoader.JsonInit()
        {
            Language = LanguageManager.GetLanguageFolder(LanguageManager.CurrentLanguageType),
            LastUpdate = Settings.LAST_UPDATE,
            SaveFileDelete = Settings.SAVEFILES_DELETEALL_MSG,
            SaveFilesAllowed = Settings.ConvertVersionNum(Settings.VERSION_SAVEFILES_ALLOWED),
            SaveSettings = ItemLoader.JsonInit.Convert(),
            SaveTutorial = ItemLoader.JsonInit.ConvertTutorial(),
            IsLanguageSelectOnStart = Settings.IS_LANGUAGESELECT_START,
        }, path);
    }

    /// <summary>
    /// Makes sure init.json exists and takes only IsLanguageSelectOnStart from it; a file created
    /// just now sets that flag to true.
    /// </summary>
    public static void LoadLanguageInit()
    {
        CreateInitIfNotExists(Application.dataPath + LOC_INIT);

        string path = Application.dataPath + LOC_INIT;
        path.Replace(".json", string.Empty);
        JsonInit jsonInit = ItemLoader.LoadInit<JsonInit>(path);

        Settings.IS_LANGUAGESELECT_START = jsonInit.IsLanguageSelectOnStart;
    }

    /// <summary>
    /// Both files are created if absent before they are read, so LoadInit finds a file. Settings
    /// come from init.json and updates.json, and SaveInitFile then overwrites init.json with the
    /// values now in effect.
    /// </summary>
    private static void LoadInitFile()
    {
        CreateInitUpdateIfNotExists(Application.dataPath + LOC_UPDATES);

        string path = Application.dataPath + LOC_UPDATES;
        path.Replace(".json", string.Empty);
        JsonInitUpdate jsonInitUpdate = ItemLoader.LoadInit<JsonInitUpdate>(path);

        CreateInitIfNotExists(Application.dataPath + LOC_INIT);

        path = Application.dataPath + LOC_INIT;
        path.Replace(".json", string.Empty);
        JsonInit jsonInit = ItemLoader.LoadInit<JsonInit>(path);

        // Set
        LanguageManager.InitLanguageType(jsonInit.Language, false);
        Settings.SetGameMode();
        Settings.LAST_UPDATE = jsonInit.LastUpdate;
        // True when the stored message differs from the current constant. SaveInitFile below
        // stores the current constant, so the next launch compares equal: a stored 'A' against a
        // current 'B' sets true once, and later launches see 'B' against 'B' and set false.
        Settings.SAVE_IS_DELETEALL = Settings.SAVEFILES_DELETEALL_MSG != jsonInit.SaveFileDelete;
        // The allowed save-file version follows the same once-only pattern, compared after
        // ConvertVersionNum.
        Settings.SAVE_IS_ALLOWED_UPDATE = Settings.ConvertVersionNum(Settings.VERSION_SAVEFILES_ALLOWED) != jsonInit.SaveFilesAllowed;
        JsonInit.SetSettings(jsonInit.SaveSettings);
        JsonInit.SetTutorial(jsonInit.SaveTutorial);

        // UPDATES
        Settings.SAVE_NEXT_UPDATE = jsonInitUpdate.UpdateDate;
        // An empty or missing UpdateDate in updates.json means no update is announced.
        Settings.SAVE_IS_UPDATE_COMING = !string.IsNullOrEmpty(Settings.SAVE_NEXT_UPDATE);

        // Rewriting init.json here also fills in any field the file lacked, using the current
        // values.
        SaveInitFile();
    }

    public static void SaveInit<T>(T t, string destination)
    {
        string json = JsonUtility.ToJson(t, true);
        File.WriteAllText(destination, json);
    }

    /// <summary>
    /// Returns default(T), null for class types, when the file does not exist. Parse errors are not
    /// caught here and reach the caller, and CheckIfInitIsCorrupted depends on that.
    /// </summary>
    public static T LoadInit<T>(string destination)
    {
        T t = default(T);
        if(File.Exists(destination))
        {
            string json = File.ReadAllText(destination);
            t = JsonUtility.FromJson<T>(json);
        }
        return t;
    }

    /// <summary>
    /// Returns false when init.json is absent or parses without error. On a read or parse exception
    /// it sets SAVE_IS_CORRUPTED_INIT, deletes the file and returns true, and the next
    /// CreateInitIfNotExists call then writes a default file.
    /// </summary>
    public static bool CheckIfInitIsCorrupted()
    {
        string path = Application.dataPath + LOC_INIT;
        try
        {
            if (!File.Exists(path)) return false;

            path.Replace(".json", string.Empty);
            JsonInit jsonInit = ItemLoader.LoadInit<JsonInit>(path);
        }
        catch (Exception)
        {
            Settings.SAVE_IS_CORRUPTED_INIT = true;
            File.Delete(path);
            return true;
        }
        return false;
    }

    /// <summary>
    /// A first run gets English and the language picker on start, and the other fields keep
    /// JsonInit's defaults. An existing file is left untouched.
    /// </summary>
    private static void CreateInitIfNotExists(string destination)
    {
        if (!File.Exists(destination))
        {
            var jsonInit = new ItemLoader.JsonInit()
            {
                Language = "en",
                IsLanguageSelectOnStart = true
            };

            File.Create(destination).Close();
            ItemLoader.SaveInit<ItemLoader.JsonInit>(jsonInit, destination);
        }
    }

    /// <summary>
    /// Writes a default JsonInitUpdate only when updates.json is absent, so an existing update
    /// announcement is kept.
    /// </summary>
    private static void CreateInitUpdateIfNotExists(string destination)
    {
        if (!File.Exists(destination))
        {
            var jsonUpdate = new ItemLoader.JsonInitUpdate();

            File.Create(destination).Close();
            ItemLoader.SaveInit<ItemLoader.JsonInitUpdate>(jsonUpdate, destination);
        }
    }

    /// <summary>
    /// Load jsonsfxinfo TSfxInfo
    /// </summary>
    private static void LoadJsonSFXInfo()
    {
        string destination = CreatePath(LOC_SFX_INFO);
        ItemLoader.JsonSFXInfoContainer jsonSFXInfoContainer = ItemLoader.LoadT<ItemLoader.JsonSFXInfoContainer>(destination);

        // Each entry is converted and registered with AudioManager in file order, all within one
        // frame.
        foreach (var jsonSFXInfo in jsonSFXInfoContainer.JsonSFXInfos)
        {
            var t = ItemLoader.JsonSFXInfo.Convert(jsonSFXInfo);
            AudioManager.LoadTSfxInfo(t);
            Log.Writeln("Loaded Sfx Info: " + t.Key);
        }
    }

    /// <summary>
    /// Load jsonbgm TAudioClip TBgmInfo
    /// </summary>
    private static IEnumerator LoadJsonBGM()
    {
        string destination = CreatePath(LOC_BGM);
        ItemLoader.JsonBGMContainer jsonBGMContainer = ItemLoader.LoadT<ItemLoader.JsonBGMContainer>(destination);
        // Index numbers the tracks by their order in bgm.json: the first entry gets 0, the second
        // 1, and so on.
        int index = 0;
        foreach (var jsonBGM in jsonBGMContainer.JsonBGMs)
        {
            TAudioClip tAudioClip = new TAudioClip()
            {
                Key = jsonBGM.Key,
                AudioClip = LoadAudioClip(jsonBGM.SFXKey)
            };

            // Background music is required here: a missing clip throws and ends this loader at
            // that track, whereas LoadJsonSFX registers a null clip.
            if (tAudioClip.AudioClip == null)
            {
                throw new Exception("Cannot load background music: " + jsonBGM.SFXKey);
            }

            var t = new TBgmInfo()
            {
                Key = jsonBGM.Key,
                SFXKey = jsonBGM.SFXKey,

                Title = jsonBGM.Title,
                TAudioClip = tAudioClip,
                Volume = jsonBGM.Volume,
                FadeStart = jsonBGM.FadeStart,
                FadeEnd = jsonBGM.FadeEnd,
                Index = index
            };

            ++index;
            AudioManager.LoadTBgmInfo(t);
            Log.Writeln("Loaded Background Music: " + t.Key);
            // One frame passes per track, so a long list spreads over several frames.
            yield return null;
        }
    }

    /// <summary>
    /// Load static audio souce sfx jsonsas TSas
    /// </summary>
    private static IEnumerator LoadJsonSAS()
    {
        string destination = CreatePath(LOC_SAS);
        ItemLoader.JsonSASContainer jsonSASContainer = ItemLoader.LoadT<ItemLoader.JsonSASContainer>(destination);
        int index = 0;
        foreach (var jsonSAS in jsonSASContainer.JsonSASs)
        {
            TAudioClip tAudioClip = new TAudioClip()
            {
                Key = jsonSAS.Key,
                AudioClip = LoadAudioClip(jsonSAS.SFXKey)
            };

            // As with background music, a missing static-source clip throws instead of registering
            // a null clip.
            if (tAudioClip.AudioClip == null)
            {
                throw new Exception("Cannot load static audio souce music: " + jsonSAS.SFXKey);
            }

            var t = new TSas()
            {
                Key = jsonSAS.Key,
                TAudioClip = tAudioClip,
                Volume = jsonSAS.Volume,
            };

            ++index;
            AudioManager.LoadTSas(t);
            Log.Writeln("Loaded TSas: " + t.Key);
            yield return null;
        }
    }

    /// <summary>
    /// Load json sfx TAudioClip
    /// </summary>
    private static IEnumerator LoadJsonSFX()
    {
        string destination = CreatePath(LOC_SFX);
        ItemLoader.JsonSFXContainer jsonSFXContainer = ItemLoader.LoadT<ItemLoader.JsonSFXContainer>(destination);
        foreach (var jsonSFX in jsonSFXContainer.JsonSFXs)
        {
            // There is no null check here: a missing clip is logged by LoadAudioClip and still
            // registered under its key with a null AudioClip.
            var t = new TAudioClip()
            {
                Key = jsonSFX.Key,
                AudioClip = LoadAudioClip(jsonSFX.SFX)
            };

            AudioManager.LoadTAudioClip(t);
            Log.Writeln("Loaded Audio: " + t.Key);
            yield return null;
        }
    }

    /// <summary>
    /// Load players of factions in the maps json: TDiplomacyConnection
    /// </summary>
    private static void LoadJsonAIPlayers()
    {
        string destination = CreatePath(LOC_AIPLAYERS);
        JsonAIPlayerContainer jsonAIPlayerContainer = ItemLoader.LoadT<JsonAIPlayerContainer>(destination);

        // The file is read in three passes, in order: tech keys, then shared color containers,
        // then the players themselves.
        foreach (JsonAIPlayers.JsonAIPlayerTechKey jsonAIPlayerTechKey in jsonAIPlayerContainer.JsonAIPlayerTechKeys)
        {
            var aIPlayerTechKey = new AIPlayerTechKey()
            {
                Key = jsonAIPlayerTechKey.Key,
                TechIDs = jsonAIPlayerTechKey.TechIDs,
            };
            AIPlayerManager.LoadAIPlayerTechKey(aIPlayerTechKey);
        }

        foreach (JsonAIPlayers.JsonAIPlayerGeneralColorContainer jsonAIPlayerGeneralColorContainer
            in jsonAIPlayerContainer.JsonAIPlayerGeneralColorContainers)
        {
            var aIPlayerGeneralColorContainer = JsonAIPlayers.Convert(jsonAIPlayerGeneralColorContainer);
            AIPlayerManager.AddAIPlayerGeneralColorContainerFromItemLoader(aIPlayerGeneralColorContainer);

            Log.Writeln("Loaded AIPlayer MC: " + aIPlayerGeneralColorContainer.Title + " | " + aIPlayerGeneralColorContainer.Key);
        }

        foreach (JsonAIPlayers.JsonAIPlayer jsonAIPlayer in jsonAIPlayerContainer.JsonAIPlayers)
        {
            AIPlayer aIPlayer = new AIPlayer();

            aIPlayer.Title = jsonAIPlayer.Title;
            aIPlayer.DiplomacyID = jsonAIPlayer.DiplomacyID;
            aIPlayer.OwnerID = jsonAIPlayer.OwnerID;
            aIPlayer.IsPlayer = jsonAIPlayer.IsPlayer;
            aIPlayer.IsNpcPlayer = jsonAIPlayer.IsNpcsPlayer;
            aIPlayer.DefaultColonyName = jsonAIPlayer.DefaultColonyName;
            aIPlayer.AIPlayerClothesColors = JsonAIPlayers.Convert(jsonAIPlayer.JsonAIPlayerClothesColors);
            aIPlayer.AIPlayerMaterialContainer = JsonAIPlayers.Convert(jsonAIPlayer.JsonAIPlayerMaterialContainer);
            // Diplomacy info is built from the file's complete JsonAIPlayerDiplomacyConnections
            // list, passed together with the player object.
            aIPlayer.AIPlayerDiplomacyInfo.AddDiplomacyInfo(aIPlayer, jsonAIPlayerContainer.JsonAIPlayerDiplomacyConnections);
            aIPlayer.AIPlayerMentalBreakDownInfoKS = Convert(jsonAIPlayer.AIPlayerMentalBreakDownInfoKS);
            aIPlayer.AIPlayerFactionInfo = JsonAIPlayers.Convert(jsonAIPlayer.AIPlayerFactionInfo);

            // The breakdown key must already exist in AIPlayerMentalBreakDownInfosFull. Otherwise
            // the player is rejected with an exception before it is added, and the remaining
            // players in the file are not loaded.
            if (!AIPlayerManager.AIPlayerMentalBreakDownInfosFull.ContainsKey(aIPlayer.AIPlayerMentalBreakDownInfoKS.KeyInfo))
            {
                throw new Exception("AIPlayerMentalBreakDownInfosFull not found: " + aIPlayer.AIPlayerMentalBreakDownInfoKS.KeyInfo);
            }

            // Registration happens only after the check, so no player with an unknown breakdown
            // key is added.
            AIPlayerManager.AddAIPlayerFromItemLoader(aIPlayer);

            Log.Writeln("Loaded AIPlayer: " + (aIPlayer.Title + " | " + aIPlayer.OwnerID));
        }
    }
}
