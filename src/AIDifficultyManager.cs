/*
 * Keeps the game's current difficulty level and, for each tunable value, a table of four per-level
 * entries. Choosing a level copies the matching entry of every table into its DIFF_MODIFIER field,
 * then passes the change in forest defender limit on as a ratio and refreshes the UI. The same
 * static state also tracks a peace-time limit as a game-time stamp. The server ends peace once
 * game time passes that limit and tells clients, and save and load carry the level, the limit and
 * the flag.
 */
using UnityEngine;

/// <summary>
/// Every member is static, so the level, the modifiers and the peace state are one shared set that
/// every caller reads and writes.
/// </summary>
public static class AIDifficultyManager {
    /// <summary>
    /// Until one of the set-difficulty paths runs, each DIFF_MODIFIER field keeps its own
    /// initializer, mostly 1, rather than the NORMAL row of its table.
    /// </summary>
    public static DIFFICULTY CURRRENT_DIFFICULTY = DIFFICULTY.NORMAL;

    /// <summary>
    /// The base peace limit for a new game. ResetPeaceTimeDays adds 1440000 per day on top of it.
    /// </summary>
    public const long START_TIME_NEWGAME = 360000L;
    public const int MAX_PEACETIME_DAYS = 30;
    /// <summary>
    /// ReInitNewWorld sets this to 12 and the reset methods store their argument here. Load does
    /// not restore it.
    /// </summary>
    public static int CURRENT_PEACETIME_DAYS = 0;
    /// <summary>
    /// IsInPeaceTime compares timestamps against this value. It becomes 0 once peace ends, and no
    /// stamp of zero or more is below 0.
    /// </summary>
    public static long CURRENT_PEACETIME_LIMIT = START_TIME_NEWGAME;
    /// <summary>
    /// Starting at true means no peace time applies until ReInitNewWorld, a reset or a load clears
    /// the flag.
    /// </summary>
    public static bool IS_TIME_OF_PEACE_OVER = true;//if peace time is over?

    /// <summary>
    /// Holds the forest defender limit from before the latest level change, so
    /// UpdateAllDifficultyProperties can pass on new divided by old. For example, going from Normal
    /// to Hard gives 105 / 120 = 0.875.
    /// </summary>
    private static float old_DIFF_MODIFIER_ANIMAL_FOREST_DEFENDERS_LIMIT;

    /// <summary>
    /// The enum's numeric value is the index into every DR_ table. EASY, NORMAL, HARD and ACOLONY
    /// are 0 to 3, so ACOLONY reads the fourth row, which the tables label deadly.
    /// </summary>
    public enum DIFFICULTY 
    {
        EASY,
        NORMAL,
        HARD,
        ACOLONY
    }

    #region -= MODIFIER =-

    //npc::injury

    public static float DIFF_MODIFIER_INJURY_CRITICAL_HIT_FROM_PLAYER = 1f;
    /// <summary>
    /// Each DIFF_MODIFIER_X / DR_X pair follows one rule: SetDifficultyModifiersByDifficulty copies
    /// DR_X[level] into DIFF_MODIFIER_X. For example, HARD sets this modifier to 0.125.
    /// </summary>
    public static float[] DR_INJURY_CRITICAL_HIT_FROM_PLAYER = 
        new float[] 
        { 0.375f, //Easy 
          0.225f, //Normal
          0.125f, //hard
          0f //deadly
        };

    public static float DIFF_MODIFIER_INJURY_CRITICAL_HIT_ON_PLAYER = 1f;
    /// <summary>
    /// The sign is the opposite of the table above: easier levels get negative values, and the last
    /// row is 0.
    /// </summary>
    public static float[] DR_INJURY_CRITICAL_HIT_ON_PLAYER = 
        new float[] 
        { -0.375f, //Easy 
          -0.225f, //Normal
          -0.125f, //hard
          0f //deadly
        };

    //playerstart npc::

    public static Vector2 DIFF_MODIFIER_AIEQUIPMENT_WEAPONS = new Vector2(1f, 1f);
    /// <summary>
    /// Each row is a Vector2 whose x never exceeds its y, and the whole pair is copied into the
    /// modifier. Weapon values grow from 0.25 on Easy to 5.5–6.6 on the last row.
    /// </summary>
    public static Vector2[] DR_AIEQUIPMENT_WEAPONS = 
        new Vector2[] 
        { new Vector2(0.25f, 0.25f), //Easy 
          new Vector2(0.9f, 1.1f), //Normal
          new Vector2(3.5f, 4.5f), //hard
          new Vector2(5.5f, 6.6f) //deadly
        };

    public static Vector2 DIFF_MODIFIER_AIEQUIPMENT_POINTS = new Vector2(1f, 1f);
    public static Vector2[] DR_AIEQUIPMENT_POINTS = 
        new Vector2[] 
        { new Vector2(0.6f, 0.785f), //Easy 
          new Vector2(0.9f, 1.08f), //Normal
          new Vector2(1.15F, 1.35F), //hard
          new Vector2(1.35f, 1.55f) //deadly
        };

    public static Vector2 DIFF_MODIFIER_AIC_SKILLS = new Vector2(1f, 1f);
    /// <summary>
    /// The skill pairs line up end to end: each row's y is the next row's x, for example Normal
    /// 0.08–0.15 and then Hard 0.15–0.45.
    /// </summary>
    public static Vector2[] DR_AIC_SKILLS = 
        new Vector2[] 
        { new Vector2(0f, 0.08f), //Easy 
          new Vector2(0.08f, 0.15f), //Normal
          new Vector2(0.15f, 0.45f), //hard
          new Vector2(0.45f, 0.85f) //deadly
        };

    public static Vector2 DIFF_MODIFIER_AIC_TRAITS = new Vector2(1f, 1f);
    public static Vector2[] DR_AIC_TRAITS = 
        new Vector2[] 
        { new Vector2(0.01f, 0.15f), //Easy 
          new Vector2(0.15f, 0.5f), //Normal
          new Vector2(1.2f, 2.5f), //hard
          new Vector2(4f, 8f) //deadly
        };

    //animal groups
    public static float DIFF_MODIFIER_ANIMALGROUPS_SPAWN = 1f;
    /// <summary>
    /// Rises steeply with difficulty, from 0.6 to 5, a larger spread than the other float tables
    /// near it.
    /// </summary>
    public static float[] DR_ANIMALGROUPS_SPAWN =
        new float[]
        { 0.6f, //Easy 
          1f, //Normal
          2f, //hard
          5f //deadly
        };

    public static float DIFF_MODIFIER_ANIMAL_FIGHTBACK_PROBABILITY = 1f;
    public static float[] DR_ANIMAL_FIGHTBACK_PROBABILITY =
        new float[]
        { 0.5f, //Easy 
          1f, //Normal
          1.5f, //hard
          2f //deadly
        };

    public static float DIFF_MODIFIER_ANIMALNESTS_UNITS_PROBABILITY = 1f;
    public static float[] DR_ANIMALNESTS_UNITS_PROBABILITY =
        new float[]
        { 0.85f, //Easy 
          1f, //Normal
          1.1f, //hard
          1.2f //deadly
        };

    public static float DIFF_MODIFIER_ANIMALNESTS_UNITSLOT_SPAWNTIME = 1f;
    /// <summary>
    /// Goes down as difficulty rises, the opposite direction to the unit probability table above.
    /// </summary>
    public static float[] DR_ANIMALNESTS_UNITSLOT_SPAWNTIME =
        new float[]
        { 1.15f, //Easy 
          1f, //Normal
          0.95f, //hard
          0.9f //deadly
        };

    //aiguards animalnests

    public static Vector2 DIFF_MODIFIER_AIEQUIPMENT_POINTS_NEST = new Vector2(1f, 1f);
    /// <summary>
    /// Same Normal, Hard and last rows as DR_AIEQUIPMENT_POINTS. Only the Easy row differs, at
    /// 0.5–0.7 instead of 0.6–0.785.
    /// </summary>
    public static Vector2[] DR_AIEQUIPMENT_POINTS_NEST =
        new Vector2[]
        { new Vector2(0.5f, 0.7f), //Easy 
          new Vector2(0.9f, 1.08f), //Normal
          new Vector2(1.15F, 1.35F), //hard
          new Vector2(1.35f, 1.55f) //deadly
        };
    public static Vector2 DIFF_MODIFIER_AIEQUIPMENT_NEST = new Vector2(1f, 1f);
    public static Vector2[] DR_AIEQUIPMENT_NEST =
        new Vector2[]
        { new Vector2(0.25f, 0.25f), //Easy 
          new Vector2(0.9f, 1.1f), //Normal
          new Vector2(3.5f, 4.5f), //hard
          new Vector2(5.5f, 6.6f) //deadly
        };

    //animals forest
    public static float DIFF_MODIFIER_ANIMAL_FOREST_DEFENDERS_LIMIT = 1f;
    /// <summary>
    /// Absolute values rather than multipliers, falling from 160 to 90. Their ratios drive the
    /// tree-cut update in UpdateAllDifficultyProperties.
    /// </summary>
    public static float[] DR_ANIMAL_FOREST_DEFENDERS_LIMIT =
        new float[]
        { 160f, //Easy 
          120f, //Normal
          105f, //hard
          90f //deadly
        };

    public static float DIFF_MODIFIER_ANIMAL_FOREST_DEFENDERS_DOWN = 1f;
    /// <summary>
    /// Each entry is roughly half of the matching DR_ANIMAL_FOREST_DEFENDERS_LIMIT entry, for
    /// example 60 against 120 on Normal.
    /// </summary>
    public static float[] DR_ANIMAL_FOREST_DEFENDERS_DOWN =
        new float[]
        { 80f, //Easy 
          60f, //Normal
          52f, //hard
          45f //deadly
        };

    //aiguards animal forest defend
    public static Vector2 DIFF_MODIFIER_AIEQUIPMENT_POINTS_ANIMAL_DEFEND = new Vector2(1f, 1f);
    public static Vector2[] DR_AIEQUIPMENT_POINTS_ANIMAL_DEFEND =
        new Vector2[]
        { new Vector2(0.5f, 0.7f), //Easy 
          new Vector2(0.9f, 1.08f), //Normal
          new Vector2(1.15F, 1.35F), //hard
          new Vector2(1.35f, 1.55f) //deadly
        };

    //aiguards AIQuestNest
    public static Vector2 DIFF_MODIFIER_AIEQUIPMENT_POINTS_AIQUEST_NEST = new Vector2(1f, 1f);
    public static Vector2[] DR_AIEQUIPMENT_POINTS_AIQUEST_NEST =
        new Vector2[]
        { new Vector2(0.5f, 0.7f), //Easy 
          new Vector2(0.9f, 1.08f), //Normal
          new Vector2(1.15F, 1.35F), //hard
          new Vector2(1.35f, 1.55f) //deadly
        };

    //npc moods

    public static float DIFF_MODIFIER_MOOD_GENERAL = 1f;
    public static float[] DR_MOOD_MOOD_GENERAL =
        new float[]
        { 0.8f, //Easy 
          1f, //Normal
          1.05f, //hard
          1.1f //deadly
        };

    public static float DIFF_MODIFIER_MOOD_START = 1f;
    /// <summary>
    /// Runs the other way from DR_MOOD_MOOD_GENERAL: the start value falls with difficulty while
    /// the general value rises.
    /// </summary>
    public static float[] DR_MOOD_START =
        new float[]
        { 1.25f, //Easy 
          1f, //Normal
          0.85f, //hard
          0.7f //deadly
        };

    //AEventTypeRuleSet
    public static float DIFF_MODIFIER_ET_NEW_NPC_SPAWNRATE = 1f;
    public static float[] DR_ET_NEW_NPC_SPAWNRATE =
        new float[]
        { 0.985f, //Easy 
          1f, //Normal
          1.025f, //hard
          1.05f //deadly
        };

    public static float DIFF_MODIFIER_ET_ENEMY_SPAWNRATE = 1f;
    /// <summary>
    /// The only event-rate table that falls as difficulty rises: 1.65 on Easy down to 0.7. The
    /// tables next to it rise.
    /// </summary>
    public static float[] DR_ET_ENEMY_SPAWNRATE =
        new float[]
        { 1.65f, //Easy 
          1f, //Normal
          0.85f, //hard
          0.7f //deadly
        };

    public static float DIFF_MODIFIER_ET_SPAWNRATE_DEFAULTEVENT = 1f;
    public static float[] DR_ET_SPAWNRATE_DEFAULTEVENT =
        new float[]
        { 0.95f, //Easy 
          1f, //Normal
          1.05f, //hard
          1.1f //deadly
        };

    //EventTriggerManager
    public static float DIFF_MODIFIER_ET_GLOBAL_SPAWNRATE_ANIMALGROUP = 1f;
    public static float[] DR_ET_GLOBAL_SPAWNRATE_ANIMALGROUP =
        new float[]
        { 0.95f, //Easy 
          1f, //Normal
          1.05f, //hard
          1.1f //deadly
        };

    #region naked defence aiquest
    /// <summary>
    /// Has no initializer, so it stays at Vector2 (0,0) until a difficulty is set.
    /// </summary>
    public static Vector2 DIFF_MODIFIER_AIC_NA_DESTRUCTION_VALUE;
    public static Vector2[] DR_AIC_NA_DESTRUCTION_VALUE =
        new Vector2[]
        { new Vector2(0.15f, 0.2f), //Easy 
          new Vector2(0.3f, 0.35f), //Normal
          new Vector2(0.4f, 0.5f), //hard
          new Vector2(0.5f, 0.6f) //deadly
        };
    #endregion

    #region lightingstrike
    //occur probability
    public static float DIFF_MODIFIER_LIGHTINGSTRIKE_PROBABILITY = 1f;
    /// <summary>
    /// Both lightning tables fall as difficulty rises: the probability factor from 1.1 to 0.8, and
    /// the cooldown below from 480 to 180.
    /// </summary>
    public static float[] DR_LIGHTINGSTRIKE_PROBABILITY =
        new float[] { 1.1f, //Easy 
                      1f, //Normal
                      0.9f, //hard
                      0.8f //deadly
        };

    //spawn cooldown
    public static float DIFF_MODIFIER_LIGHTINGSTRIKE_COOLDOWN = 1f;
    public static float[] DR_LIGHTINGSTRIKE_COOLDOWN =
        new float[] { 480f, //Easy 
                      360f, //Normal
                      280f, //hard
                      180f //deadly
        };

    //hit probability
    public struct LIGHTINGSTRIKE_HIT_PROBABILITY
    {
        /// <summary>
        /// Six weights, one for each kind of lightning outcome, kept together so one struct
        /// assignment swaps all of them at once.
        /// </summary>
        public float VALUE_NONE;
        public float VALUE_BUILDCOMPONENT;
        public float VALUE_TERRAINPLANT;
        public float VALUE_TERRAINTREE;
        public float VALUE_NPC;
        public float VALUE_ANIMAL;
    }

    /// <summary>
    /// A struct, so the assignment in SetDifficultyModifier copies all six weights out of the table
    /// row.
    /// </summary>
    public static LIGHTINGSTRIKE_HIT_PROBABILITY DIFF_MODIFIER__LIGHTINGSTRIKE_HIT_PROBABILITY;
    /// <summary>
    /// VALUE_NONE falls from 0.94 to 0.70 as difficulty rises. Each target weight stays the same or
    /// grows; VALUE_BUILDCOMPONENT grows the most, from 0.014 to 0.120.
    /// </summary>
    public static LIGHTINGSTRIKE_HIT_PROBABILITY[] DR_LIGHTINGSTRIKE_HIT_PROBABILITY =
        new LIGHTINGSTRIKE_HIT_PROBABILITY[]
        { 
            //easy
            new LIGHTINGSTRIKE_HIT_PROBABILITY(){VALUE_NONE = 0.94f, VALUE_BUILDCOMPONENT = 0.014f, VALUE_TERRAINPLANT = 0.013f, VALUE_TERRAINTREE = 0.02f, VALUE_ANIMAL = 0.01f, VALUE_NPC = 0.003f},
            //normal
            new LIGHTINGSTRIKE_HIT_PROBABILITY(){VALUE_NONE = 0.90f, VALUE_BUILDCOMPONENT = 0.038f, VALUE_TERRAINPLANT = 0.021f, VALUE_TERRAINTREE = 0.02f, VALUE_ANIMAL = 0.014f, VALUE_NPC = 0.007f},
            //hard
            new LIGHTINGSTRIKE_HIT_PROBABILITY(){VALUE_NONE = 0.82f, VALUE_BUILDCOMPONENT = 0.070f, VALUE_TERRAINPLANT = 0.05f, VALUE_TERRAINTREE = 0.03f, VALUE_ANIMAL = 0.025f, VALUE_NPC = 0.010f},
            //deadly
            new LIGHTINGSTRIKE_HIT_PROBABILITY(){VALUE_NONE = 0.70f, VALUE_BUILDCOMPONENT = 0.120f, VALUE_TERRAINPLANT = 0.065f, VALUE_TERRAINTREE = 0.053f, VALUE_ANIMAL = 0.042f, VALUE_NPC = 0.023f}
        };
    #endregion

    #region shortcircuit
    //occur probability
    public static Vector2 DIFF_MODIFIER_SHORTCIRCUIT_PROBABILITY = new Vector2(1f, 1f);
    /// <summary>
    /// Both bounds shrink as difficulty rises, from 200–280 down to 50–80.
    /// </summary>
    public static Vector2[] DR_SHORTCIRCUIT_PROBABILITY =
        new Vector2[]
        { new Vector2(200f, 280f), //Easy 
          new Vector2(100f, 150f), //Normal
          new Vector2(80f, 110f), //hard
          new Vector2(50f, 80f) //deadly
        };

    public static float DIFF_MODIFIER_SHORTCIRCUIT_COOLDOWN = 1f;
    public static float[] DR_SHORTCIRCUIT_COOLDOWN =
        new float[] { 600f, //Easy 
                      360f, //Normal
                      280f, //hard
                      180f //deadly
        };
    #endregion

    #region AAP
    public static Vector3 DIFF_MODIFIER_AAP_MULTIPLIER = new Vector3(1f, 1f, 1f);
    /// <summary>
    /// Three values per row, and each column shrinks as difficulty rises. For example, the first
    /// column goes 150, 120, 100, 80.
    /// </summary>
    public static Vector3[] DR_AAP_MULTIPLIER =
        new Vector3[]
        { new Vector3(150f, 400f, 800f), //Easy 
          new Vector3(120f, 300f, 600f), //Normal
          new Vector3(100f, 280f, 530f), //hard
          new Vector3(80f, 220f, 450f) //deadly
        };
    #endregion

    #endregion

    #region -= HELPER =-

    /// <summary>
    /// Any level other than EASY, NORMAL or HARD, which here is ACOLONY, gets the deadly text.
    /// </summary>
    public static string GetDescDifficulty0()
    {
        if (CURRRENT_DIFFICULTY == DIFFICULTY.EASY)
        {
            return LanguageManager.GetEntry("ui_newgame_menu_scenario_difficulty_easy_desc");
        }
        else if (CURRRENT_DIFFICULTY == DIFFICULTY.NORMAL)
        {
            return LanguageManager.GetEntry("ui_newgame_menu_scenario_difficulty_normal_desc");
        }
        else if (CURRRENT_DIFFICULTY == DIFFICULTY.HARD)
        {
            return LanguageManager.GetEntry("ui_newgame_menu_scenario_difficulty_hard_desc");
        }
        else
        {
            return LanguageManager.GetEntry("ui_newgame_menu_scenario_difficulty_deadly_desc");
        }
    }

    /// <summary>
    /// Same choice as GetDescDifficulty0, but reads the keys ending in 2, the second description
    /// line.
    /// </summary>
    public static string GetDescDifficulty1()
    {
        if (CURRRENT_DIFFICULTY == DIFFICULTY.EASY)
        {
            return LanguageManager.GetEntry("ui_newgame_menu_scenario_difficulty_easy_desc2");
        }
        else if (CURRRENT_DIFFICULTY == DIFFICULTY.NORMAL)
        {
            return LanguageManager.GetEntry("ui_newgame_menu_scenario_difficulty_normal_desc2");
        }
        else if (CURRRENT_DIFFICULTY == DIFFICULTY.HARD)
        {
            return LanguageManager.GetEntry("ui_newgame_menu_scenario_difficulty_hard_desc2");
        }
        else
        {
            return LanguageManager.GetEntry("ui_newgame_menu_scenario_difficulty_deadly_desc2");
        }
    }

   /// <summary>
   /// A factor above 1 multiplies by the factor and probabilityDMU. A factor below 1 multiplies by
   /// its reciprocal and probabilityDMD. For example, probability 0.1 with factor 2 and DMU 0.5
   /// gives 0.1. With factor 0.5 and DMD 0.8 it gives 0.1 * 2 * 0.8 = 0.16. A factor of 0 takes the
   /// third branch, where 1f / 0 is positive infinity.
   /// </summary>
   public static float GetDMProbability(float probability, float probabilityDMU, float probabilityDMD, float factor)
    {
        if (factor == 1f)
        {
            return probability;
        }
        else if (factor > 1f)
        {
            return probability * (factor) * probabilityDMU;
        }
        else if (factor < 1f)
        {
            return probability * (1f / factor) * probabilityDMD;
        }
        // Reached only when factor is NaN, because every comparison with NaN is false.
        return probability;
    }
    #endregion

    #region ReInitNewHome

    /// <summary>
    /// Starts peace time for a new world. The limit is START_TIME_NEWGAME with no days added. The
    /// day count is stored but does not affect the limit here, and no UI refresh is made.
    /// </summary>
    public static void ReInitNewWorld()
    {
        IS_TIME_OF_PEACE_OVER = false;
        CURRENT_PEACETIME_DAYS = 12;
        CURRENT_PEACETIME_LIMIT = START_TIME_NEWGAME;
    }

    public static void ResetPeaceTimeDays(int days)
    {
        CURRENT_PEACETIME_DAYS = days;
        // For example, 2 days gives 360000 + 2 * 1440000 = 3240000. The product is worked out in
        // int before it is added to the long, so any day count above 1491 overflows.
        CURRENT_PEACETIME_LIMIT = START_TIME_NEWGAME + CURRENT_PEACETIME_DAYS * 1440000;
        // Zero days ends peace at once. Any other count, including a negative one, marks peace as
        // active.
        IS_TIME_OF_PEACE_OVER = (CURRENT_PEACETIME_DAYS == 0) ? true : false;
        MainManager.UIManager.UITopMainPanelScript.UITopSettingsPanelScript.UITopSettingsGeneralPanelScript.UpdatePeaceTime();
    }

    public static void ResetPeaceTimeDaysOnLoad(int days)
    {
        CURRENT_PEACETIME_DAYS = days;
        // Counts from the current game time instead of the new-game start. For example, game time
        // 5000000 with 1 day gives a limit of 6440000.
        CURRENT_PEACETIME_LIMIT = (NTTimeManager.NTTimeGame + CURRENT_PEACETIME_DAYS * 1440000);
        IS_TIME_OF_PEACE_OVER = (CURRENT_PEACETIME_DAYS == 0) ? true : false;
        MainManager.UIManager.UITopMainPanelScript.UITopSettingsPanelScript.UITopSettingsGeneralPanelScript.UpdatePeaceTime();
    }

    #endregion

    #region PeaceTime

    /// <summary>
    /// returns how much peace time is left, 0 if not in peace time
    /// </summary>
    public static long GetPeaceTimeLeft(long timeStamp)
    {
        long peaceTimeLeft = CURRENT_PEACETIME_LIMIT - timeStamp;
        // Clamps to zero once the stamp is past the limit, so callers never see a negative
        // remainder.
        if (peaceTimeLeft < 0L){ peaceTimeLeft = 0L; }
        return peaceTimeLeft;
    }

    /// <summary>
    /// Bases on the GameTime if peacetime is over and informs all clients
    /// </summary>
    public static void UpdateAIDifficultyManagerServer()
    {
        // Nothing happens while game time is at or below the limit. Peace ends on the first update
        // where game time is strictly greater.
        if (IS_TIME_OF_PEACE_OVER == true || CURRENT_PEACETIME_LIMIT >= NTTimeManager.NTTimeGame)
        {
            return;
        }
        else
        {
            NTSetTimeOfPeaceOverServer();
        }
    }

    public static void NTSetTimeOfPeaceOverServer()
    {
        // Stops a second broadcast if this runs again after peace has ended.
        if (IS_TIME_OF_PEACE_OVER==true)
        {
            return;
        }

        NTS_AISettingsChangePeaceMode nts_aiSettingsChangePeaceMode = new NTS_AISettingsChangePeaceMode();
        nts_aiSettingsChangePeaceMode.IsInPeaceMode = true;

        // The server applies the change to itself before sending the message.
        NTSetTimeOfPeaceOver();

        NetworkSettingsManager.SendAISettingsChangePeaceModeServer(nts_aiSettingsChangePeaceMode);
    }

    public static void NTSetTimeOfPeaceOverClient(NTS_AISettingsChangePeaceMode nts)
    {
        // The message's contents are not read; receiving it is enough to end peace on the client.
        NTSetTimeOfPeaceOver();
    }

    /// <summary>
    /// Shared by the server and client paths so both sides reach the same state. It also writes a
    /// log message in red.
    /// </summary>
    private static void NTSetTimeOfPeaceOver()
    {
        IS_TIME_OF_PEACE_OVER = true;
        CURRENT_PEACETIME_LIMIT = 0L;
        //update ui
        MainManager.UIManager.UITopMainPanelScript.UITopSettingsPanelScript.UITopSettingsGeneralPanelScript.UpdatePeaceTime();
        //messaging
        LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_peacetime_disable"), true, MainManager.Constants.COLOR_LM_RED));
    }

    public static bool IsInPeaceTime(long timeStamp)
    {
        // Strictly less than, so a stamp equal to the limit already counts as outside peace time.
        return timeStamp < CURRENT_PEACETIME_LIMIT;
    }

    #endregion 

    #region difficulty setting

    /// <summary>
    /// Stamps the message with the current game time and applies the level locally before sending
    /// it.
    /// </summary>
    public static void NTSetDifficultyServer(int value)
    {
        NTS_AISettingsChangeDifficulty nts_aiSettingsChangeDifficulty = new NTS_AISettingsChangeDifficulty();
        nts_aiSettingsChangeDifficulty.TimeStamp = NTTimeManager.NTTimeGame;
        nts_aiSettingsChangeDifficulty.Difficulty = value;

        NTSetDifficulty(value);

        NetworkSettingsManager.SendAISettingsChangeDifficultyServer(nts_aiSettingsChangeDifficulty);
    }

    public static void NTSetDifficultyClient(NTS_AISettingsChangeDifficulty nts)
    {
        NTSetDifficulty(nts.Difficulty);
    }

    /// <summary>
    /// Runs the same steps as NTSetDifficulty but is public, and it sends no network message.
    /// </summary>
    public static void NTSetDifficultyBoth(int value)
    {
        // The int is cast without a range check. A value past the last table row reaches the
        // fallback in SetDifficultyModifier.
        CURRRENT_DIFFICULTY = (DIFFICULTY)value;
        SetDifficultyModifiersByDifficulty(CURRRENT_DIFFICULTY);
        UpdateAllDifficultyProperties();
        Log.Writeln(Log.INFO, "Difficulty set to: " + CURRRENT_DIFFICULTY.ToString());
        MainManager.UIManager.UITopMainPanelScript.UITopSettingsPanelScript.UITopSettingsGeneralPanelScript.UpdateDifficulty();
    }

    private static void NTSetDifficulty(int value)
    {
        CURRRENT_DIFFICULTY = (DIFFICULTY)value;
        // The modifiers must be set before UpdateAllDifficultyProperties, which reads the new
        // forest defender limit and the old one saved during this step.
        SetDifficultyModifiersByDifficulty(CURRRENT_DIFFICULTY);
        UpdateAllDifficultyProperties();
        Log.Writeln(Log.INFO, "Difficulty set to: " + CURRRENT_DIFFICULTY.ToString());
        MainManager.UIManager.UITopMainPanelScript.UITopSettingsPanelScript.UITopSettingsGeneralPanelScript.UpdateDifficulty();
    }

    /// <summary>
    /// Used from the new-game menu. It sends nothing over the network.
    /// </summary>
    public static void SetDifficultyNewGameMenu(int value)
    {
        NTSetDifficulty(value);
    }

    //Sets modifier values by difficulty
    private static void SetDifficultyModifiersByDifficulty(DIFFICULTY diff)
    {
        SetDifficultyModifier<float>(ref DIFF_MODIFIER_INJURY_CRITICAL_HIT_FROM_PLAYER, DR_INJURY_CRITICAL_HIT_FROM_PLAYER, diff);
        SetDifficultyModifier<float>(ref DIFF_MODIFIER_INJURY_CRITICAL_HIT_ON_PLAYER, DR_INJURY_CRITICAL_HIT_ON_PLAYER, diff);

        SetDifficultyModifier<Vector2>(ref DIFF_MODIFIER_AIEQUIPMENT_WEAPONS, DR_AIEQUIPMENT_WEAPONS, diff);
        SetDifficultyModifier<Vector2>(ref DIFF_MODIFIER_AIEQUIPMENT_POINTS, DR_AIEQUIPMENT_POINTS, diff);

        SetDifficultyModifier<Vector2>(ref DIFF_MODIFIER_AIC_SKILLS, DR_AIC_SKILLS, diff);
        SetDifficultyModifier<Vector2>(ref DIFF_MODIFIER_AIC_TRAITS, DR_AIC_TRAITS, diff);

        SetDifficultyModifier<float>(ref DIFF_MODIFIER_ANIMALGROUPS_SPAWN, DR_ANIMALGROUPS_SPAWN, diff);
        SetDifficultyModifier<float>(ref DIFF_MODIFIER_ANIMAL_FIGHTBACK_PROBABILITY, DR_ANIMAL_FIGHTBACK_PROBABILITY, diff);
        SetDifficultyModifier<float>(ref DIFF_MODIFIER_ANIMALNESTS_UNITS_PROBABILITY, DR_ANIMALNESTS_UNITS_PROBABILITY, diff);
        SetDifficultyModifier<float>(ref DIFF_MODIFIER_ANIMALNESTS_UNITSLOT_SPAWNTIME, DR_ANIMALNESTS_UNITSLOT_SPAWNTIME, diff);

        SetDifficultyModifier<Vector2>(ref DIFF_MODIFIER_AIEQUIPMENT_NEST, DR_AIEQUIPMENT_NEST, diff);
        SetDifficultyModifier<Vector2>(ref DIFF_MODIFIER_AIEQUIPMENT_POINTS_NEST, DR_AIEQUIPMENT_POINTS_NEST, diff);

        // Must run before the next line overwrites the limit, or the ratio worked out later would
        // always be 1.
        old_DIFF_MODIFIER_ANIMAL_FOREST_DEFENDERS_LIMIT = DIFF_MODIFIER_ANIMAL_FOREST_DEFENDERS_LIMIT;
        SetDifficultyModifier<float>(ref DIFF_MODIFIER_ANIMAL_FOREST_DEFENDERS_LIMIT, DR_ANIMAL_FOREST_DEFENDERS_LIMIT, diff);
        SetDifficultyModifier<float>(ref DIFF_MODIFIER_ANIMAL_FOREST_DEFENDERS_DOWN, DR_ANIMAL_FOREST_DEFENDERS_DOWN, diff);
        SetDifficultyModifier<Vector2>(ref DIFF_MODIFIER_AIEQUIPMENT_POINTS_ANIMAL_DEFEND, DR_AIEQUIPMENT_POINTS_ANIMAL_DEFEND, diff);

        SetDifficultyModifier<Vector2>(ref DIFF_MODIFIER_AIEQUIPMENT_POINTS_AIQUEST_NEST, DR_AIEQUIPMENT_POINTS_AIQUEST_NEST, diff);

        SetDifficultyModifier<float>(ref DIFF_MODIFIER_ET_NEW_NPC_SPAWNRATE, DR_ET_NEW_NPC_SPAWNRATE, diff);
        SetDifficultyModifier<float>(ref DIFF_MODIFIER_ET_ENEMY_SPAWNRATE, DR_ET_ENEMY_SPAWNRATE, diff);
        SetDifficultyModifier<float>(ref DIFF_MODIFIER_ET_SPAWNRATE_DEFAULTEVENT, DR_ET_SPAWNRATE_DEFAULTEVENT, diff);
        SetDifficultyModifier<float>(ref DIFF_MODIFIER_ET_GLOBAL_SPAWNRATE_ANIMALGROUP, DR_ET_GLOBAL_SPAWNRATE_ANIMALGROUP, diff);

        SetDifficultyModifier<float>(ref DIFF_MODIFIER_MOOD_GENERAL, DR_MOOD_MOOD_GENERAL, diff);
        SetDifficultyModifier<float>(ref DIFF_MODIFIER_MOOD_START, DR_MOOD_START, diff);

        SetDifficultyModifier<Vector2>(ref DIFF_MODIFIER_AIC_NA_DESTRUCTION_VALUE, DR_AIC_NA_DESTRUCTION_VALUE, diff);

        SetDifficultyModifier<float>(ref DIFF_MODIFIER_LIGHTINGSTRIKE_PROBABILITY, DR_LIGHTINGSTRIKE_PROBABILITY, diff);
        SetDifficultyModifier<float>(ref DIFF_MODIFIER_LIGHTINGSTRIKE_COOLDOWN, DR_LIGHTINGSTRIKE_COOLDOWN, diff);
        // Copies the whole weight struct for the level in one assignment.
        SetDifficultyModifier<LIGHTINGSTRIKE_HIT_PROBABILITY>(ref DIFF_MODIFIER__LIGHTINGSTRIKE_HIT_PROBABILITY, DR_LIGHTINGSTRIKE_HIT_PROBABILITY, diff);
        SetDifficultyModifier<Vector2>(ref DIFF_MODIFIER_SHORTCIRCUIT_PROBABILITY, DR_SHORTCIRCUIT_PROBABILITY, diff);
        SetDifficultyModifier<float>(ref DIFF_MODIFIER_SHORTCIRCUIT_COOLDOWN, DR_SHORTCIRCUIT_COOLDOWN, diff);

        SetDifficultyModifier<Vector3>(ref DIFF_MODIFIER_AAP_MULTIPLIER, DR_AAP_MULTIPLIER, diff);
    }

    /// <summary>
    /// For example, a level of 5 with a four-entry table logs an error and uses index 3. A negative
    /// level passes the check, and indexing then throws IndexOutOfRangeException.
    /// </summary>
    private static void SetDifficultyModifier<T>(ref T diffModifier, T[] diffRange, DIFFICULTY diff)
    {
        if (((int)diff) >= diffRange.Length)
        {
            Log.Writeln(Log.ERROR, "AIDifficultyModifier not existing! " + diff);
            diffModifier = diffRange[diffRange.Length - 1];
            return;
        }
        diffModifier = diffRange[(int)diff];
    }

    private static void UpdateAllDifficultyProperties()
    {
        // Passes new limit divided by old limit. The first change after startup divides by the
        // initial 1f; from that default to NORMAL, for example, the ratio is 120.
        AIEventTriggerManager.TrySetTreeCutDifficulty(DIFF_MODIFIER_ANIMAL_FOREST_DEFENDERS_LIMIT / old_DIFF_MODIFIER_ANIMAL_FOREST_DEFENDERS_LIMIT);
        // Quest tasks are rebuilt only when a scene is loaded, so choosing a level in the new-game
        // menu skips this step.
        if (NTSettings.IS_SCENE_LOADED)
        {
            MainManager.UIManager.UIQuestMainPanelScript.ReInitAcceptTasks();
        }
    }

    #endregion

    #region -= SAVELOAD =-

    public static void Load(SaveAIDifficultyManager save)
    {
        // Sets the level first, which also refreshes the UI. The saved peace limit and flag then
        // replace whatever was there.
        NTSetDifficulty(((int)save.Difficulty));
        CURRENT_PEACETIME_LIMIT = save.CURRENT_PEACETIME_LIMIT;
        IS_TIME_OF_PEACE_OVER = save.IS_TIME_OF_PEACE_OVER;
        MainManager.UIManager.UITopMainPanelScript.UITopSettingsPanelScript.UITopSettingsGeneralPanelScript.UpdatePeaceTime();
    }

    /// <summary>
    /// Stores the level, the peace limit and the flag. The peace day count is not part of the save.
    /// </summary>
    public static SaveAIDifficultyManager Save()
    {
        return new SaveAIDifficultyManager()
        {
            Difficulty = CURRRENT_DIFFICULTY,
            CURRENT_PEACETIME_LIMIT = CURRENT_PEACETIME_LIMIT,
            IS_TIME_OF_PEACE_OVER = IS_TIME_OF_PEACE_OVER
        };
    }

    #endregion

    #region -= GENERAL SPAWN VALUES =-

    /// <summary>
    /// Fixed pairs that do not change with difficulty; none of the set-difficulty paths touch them.
    /// </summary>
    public static Vector2 LIGHTINGSTRIKE_SPAWN_RATE = new Vector2(120f, 180f);

    //trees
    public static Vector2 TREE_SPAWN_RATE = new Vector2(840f, 1140f);
    public static Vector2 PLANT_SPAWN_RATE = new Vector2(950f, 1350f);

    //animals
    public static Vector2 ANIMALGROUP_SPAWN_RATE = new Vector2(720f, 900f);

    //trees
    public static Vector2 TREE_SPAWN_RATE_BURNED = new Vector2(170f, 220f);
    /// <summary>
    /// The burned-ground pairs are far shorter than the normal tree and plant pairs above: 170–220
    /// against 840–1140 and 950–1350.
    /// </summary>
    public static Vector2 PLANT_SPAWN_RATE_BURNED = new Vector2(170f, 220f);

    //npc events
    public static Vector2 SPAWNRATE_ENEMYEVENT = new Vector2(11520f, 14400f); //8
    /// <summary>
    /// The trailing numbers on these lines equal each x divided by 1440. For example, 11520 / 1440
    /// = 8 and 7920 / 1440 = 5.5.
    /// </summary>
    public static Vector2 SPAWNRATE_ANIMALPLANTATTACK = new Vector2(7920f, 13680f); //5.5
    public static Vector2 SPAWNRATE_DEFAULTEVENT = new Vector2(7200f, 11520f); //5
    /// <summary>
    /// By the same sum, 4320 / 1440 = 3, which is smaller than the lower bound of
    /// SPAWNRATE_DEFAULTEVENT.
    /// </summary>
    public static Vector2 SPAWNTIME_FIRST_DEFAULTEVENT = new Vector2(4320f, 5760f); //3

    #endregion
}
