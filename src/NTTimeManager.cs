/*
 * Keeps the game clock, a shared real-time session clock and the synchronized speed mode (stop,
 * play, fast) for single and multiplayer sessions, and formats durations for the UI. Each frame
 * UpdateNTTimeManager advances NTTimeAlways from the wall clock. Once a player exists, UpdateNew
 * advances NTTimeGame by the frame's real milliseconds scaled by speed, and the autosave check
 * runs after it. In multiplayer a client's wish goes to the host, which picks the slowest wish
 * across clients and broadcasts a switch point a short lead into the future. Clients keep running
 * until that point, switch, and send back a verification. All state is static and shared by the
 * time, speed, notify and clock-sync paths, and the three-argument Init must supply the network
 * managers before any message path runs.
 */
using System;
using TMPro;
using UnityEngine;

public static class NTTimeManager
{
    /// <summary>
    /// One game minute lasts 1000 ms of game time, so at PLAY speed a game hour takes 60 real
    /// seconds, a day 24 real minutes and a 30-day year 12 real hours.
    /// </summary>
    public const long MINUTE_IN_MS = 1000;
    public const long HOUR_IN_MINUTES = 60;
    public const long DAYS_IN_HOURS = 24;
    /// <summary>
    /// A year has 30 days; CalculateTimeString wraps the shown day with this, and the duration
    /// formatters use the same 30.
    /// </summary>
    public const long YEARS_IN_DAYS = 30;

    /// <summary>
    /// Number of clock-sync messages the host counts per client before OnNTMC_SyncTimeAlways marks
    /// that client as synced and stops replying.
    /// </summary>
    private const int NT_SYNCTIME_ITERATIONS = 25;

    /// <summary>
    /// Offsets used only by CalculateTimeString, so they shift the shown date without touching
    /// NTTimeGame.
    /// </summary>
    public static long DATE_DAY_MULTIPLIER = 0;
    public static long DATE_YEAR_MULTIPLIER = 0;

    static public bool IS_AUTOSAVE_TODO = false;
    static public bool IS_AUTOSAVE_DONE = true;

    /// <summary>
    /// Must be set by the three-argument Init before any message handler or speed path runs, since
    /// those use the client and server pools and the message manager directly.
    /// </summary>
    public static NetworkMainServer NetworkMainServer;
    public static NetworkMainClient NetworkMainClient;
    public static NetworkMsgManager NetworkMsgManager;

	public static void Init(NetworkMainServer networkMainServer,
                            NetworkMainClient networkMainClient,
                            NetworkMsgManager networkMsgManager)
	{
        NetworkMainServer = networkMainServer;
        NetworkMainClient = networkMainClient;
        NetworkMsgManager = networkMsgManager;
	}
    /// <summary>
    /// Speed to resume with when GetSpeedModeFromSpace toggles pause off.
    /// </summary>
    public static SPEEDMODE SpeedModeSaved = SPEEDMODE.PLAY;
    /// <summary>
    /// Frame step of game time in seconds, set by UpdateNTSyncTime; DELTAC0 is the same value
    /// clamped at zero and DELTAL the raw milliseconds.
    /// </summary>
    public static float DELTA { get; private set; }
    public static float DELTAC0 { get; private set; }
    public static long DELTAL { get; private set; }
    public static long NTTimeStopAt { get; private set; }
    public static long NTTimeOverFlow { get; private set; }
    /// <summary>
    /// Game clock in milliseconds of game time. It advances only through UpdateNTSyncTime and is
    /// set directly on load or when a speed switch snaps it to the host's value.
    /// </summary>
    public static long NTTimeGame { get; private set; }
    /// <summary>
    /// Play time stored in the save; GetFullPlayTime adds this session's NTTimeAlways to it.
    /// </summary>
    public static long NTTimeSavePlayed = 0;
    /// <summary>
    /// Session clock in real milliseconds. It advances every frame from the wall clock and is
    /// overwritten with the host's value during clock sync, and switches to play or fast are
    /// scheduled on it.
    /// </summary>
    public static long NTTimeAlways { get; private set; }
    /// <summary>
    /// Length of the current speed-change wait, taken when the host's message arrives; GetBarValue
    /// divides the remaining time by it.
    /// </summary>
    private static long timeBarStop = 0;
    /// <summary>
    /// Lead in real milliseconds between the host deciding a speed change and the moment clients
    /// switch.
    /// </summary>
    public static long NTTIMEDIFF = 500;
    public static CHANGEMODE ChangeMode = CHANGEMODE.DEFAULT;

    public static NTWaitTimer NTWaitTimer = new NTWaitTimer();
    /// <summary>
    /// The host creates SequenzIDs here, and clients pass received speed messages through Execute
    /// with those IDs.
    /// </summary>
    public static NTSequenzedControllerNormal NTSequenzedControllerNTTime = new NTSequenzedControllerNormal();

    public static float CurrentDayTimeFactor { get; private set; }
    public static float SPEED_MODIFIER { get; private set; }
    public static float SPEED_MODIFIER_TOOLS { get; private set; }
    public static float SPEED_MODIFIER_SPECIAL { get; private set; }
    public static float SPEED_MODIFIER_RAIN { get; private set; }
    /// <summary>
    /// Last formatted game time and date, rebuilt each frame by CalculateTimeString.
    /// </summary>
    public static string TimeAndDateString { get; private set; }

    /// <summary>
    /// Only sets the scene reflection intensity to zero; the network references come from the other
    /// overload.
    /// </summary>
    public static void Init()
    {
        RenderSettings.reflectionIntensity = 0f;
    }

    /// <summary>
    /// Restores the clock from a save. The deltas and sequence controller are cleared, speed is
    /// forced to STOP and the game clock is set to the loaded value, so time only runs again after
    /// a new speed request.
    /// </summary>
    public static void ReInitNTTimeManager(long ntSyncTime, long timeStampPlayed)
    {
        NTTimeSavePlayed = timeStampPlayed;

        ResetStartTimer();
        SetSpeedMode(SPEEDMODE.STOP);
        NTTimeGame = ntSyncTime;
        syncTimerNotify.SetMax();

        MainManager.UIManager.UISpeedPanelScript.SetSpeedSelectedFromSpeedMode(SPEEDMODE.STOP);
        MainManager.UIManager.UISpeedPanelScript.UISpeedIngamePanelScript.ReInitFromLoad(); 
    }

    /// <summary>
    /// Clears the sequence controller and per-frame deltas but keeps the game clock, the speed
    /// modes and NTTimeAlways.
    /// </summary>
    public static void ResetStartTimer()
    {
        NTSequenzedControllerNTTime.ResetToNull();
        NTTimeStopAt = 0;
        NTTimeOverFlow = 0;

        DELTA = 0;
        DELTAC0 = 0;
        DELTAL = 0;
    }

    /// <summary>
    /// Full reset for a new session covering start timer, clock-sync state and speed-change state.
    /// Autosave is set to done, so no save is requested until the clock first leaves a target hour.
    /// </summary>
    public static void ResetToNull()
    {
        ResetStartTimer();
        ResetAlwaysToNull();
        ResetTimerValuesToNull();

        IS_AUTOSAVE_TODO = false;
        IS_AUTOSAVE_DONE = true;
    }

    /// <summary>
    /// Unit chain for game time in milliseconds: minute 1000, hour 60,000, day 1,440,000, year
    /// 43,200,000.
    /// </summary>
    public static long GetLongMinute()
    {
        return MINUTE_IN_MS;
    }
    public static long GetLongHour()
    {
        return GetLongMinute() * HOUR_IN_MINUTES;
    }
    public static long GetLongDay()
    {
        return GetLongHour() * DAYS_IN_HOURS;
    }
    public static long GetLongYear()
    {
        return GetLongDay() * YEARS_IN_DAYS;
    }

    /// <summary>
    /// Minute within the hour: NTTimeGame 3,690,000 gives 3690 total minutes, and 3690 % 60 = 30.
    /// </summary>
    public static int GetMinute()
    {
        long min = NTTimeGame / GetLongMinute();
        return (int)(min % HOUR_IN_MINUTES);
    }
    /// <summary>
    /// Hour within the day: 3,690,000 / 60,000 = 61 total hours, and 61 % 24 = 13.
    /// </summary>
    public static int GetHour()
    {
        long hours = NTTimeGame / GetLongHour();
        return (int)(hours % DAYS_IN_HOURS);
    }
    /// <summary>
    /// Same arithmetic as GetHour, but for any game timestamp instead of NTTimeGame.
    /// </summary>
    public static int GetHourAtTimeStamp(long timeStamp)
    {
        long hours = timeStamp / GetLongHour();
        return (int)(hours % DAYS_IN_HOURS);
    }
    /// <summary>
    /// Total days since game time zero, not the day within the year; CalculateTimeString wraps it
    /// by 30.
    /// </summary>
    public static int GetDay()
    {
        long days = NTTimeGame / GetLongDay();
        return (int)(days);
    }
    public static int GetYear()
    {
        long years = NTTimeGame / GetLongYear();
        return (int)(years);
    }
    /// <summary>
    /// Fraction of the current day elapsed, in [0, 1): NTTimeGame 2,160,000 leaves 720,000 after
    /// one whole day, giving 0.5.
    /// </summary>
    public static float GetDayTimeFactor()
    {
        long day = NTTimeGame / GetLongDay();
        long timeStamp = NTTimeGame - day * GetLongDay();
        return timeStamp  / (float)GetLongDay();
    }

    /// <summary>
    /// Builds the time as HH:MM and the date as DD-YY from the game clock. With NTTimeGame
    /// 3,690,000 and zero offsets this gives 13:30 02-00. The UI texts are written only when
    /// UIManager is not null.
    /// </summary>
    private static void CalculateTimeString()
    {
        int dd = (int)((GetDay() + DATE_DAY_MULTIPLIER) % YEARS_IN_DAYS);
        int yy = (int)(GetYear() + DATE_YEAR_MULTIPLIER);
        string tt = GetHour().ToString("D2") + ":" + GetMinute().ToString("D2");
        string dateText = dd.ToString("D2") + "-" + yy.ToString("D2");
        TimeAndDateString = tt + " " + dateText;
        if(MainManager.UIManager != null)
        {
            MainManager.UIManager.UIGeneralInfoPanelScript.TextTime.text = tt;
            MainManager.UIManager.UIGeneralInfoPanelScript.TextDate.text = dateText;
        }
    }

    /// <summary>
    /// Saved play time plus this session's real time.
    /// </summary>
    public static long GetFullPlayTime()
    {
        return NTTimeAlways + NTTimeSavePlayed;
    }
    public static long GetCurrentPlayTime()
    {
        return NTTimeAlways;
    }

    /// <summary>
    /// Applies a speed mode locally. It sets the four modifiers, turns Unity's automatic physics
    /// step off in STOP and on otherwise, and pushes SPEED_MODIFIER to the NPC, building, weather,
    /// pool, audio and fire systems. Of these, only the building and pool managers are
    /// null-checked.
    /// </summary>
    private static void SetSpeedMode(SPEEDMODE speedMode)
    {
        var oldSpeedMode = CurrentSpeedMode;
        CurrentSpeedMode = speedMode;
        switch (CurrentSpeedMode)
        {
            case SPEEDMODE.STOP: //stop
                SPEED_MODIFIER = 0;
                SPEED_MODIFIER_TOOLS = 0;
                SPEED_MODIFIER_SPECIAL = 0;
                SPEED_MODIFIER_RAIN = 0;
                Physics.autoSimulation = false;
                break;
            case SPEEDMODE.PLAY: //play
                SPEED_MODIFIER = 1.0f;
                SPEED_MODIFIER_TOOLS = 1.0f;
                SPEED_MODIFIER_SPECIAL = 1.0f;
                SPEED_MODIFIER_RAIN = 1.0f;
                Physics.autoSimulation = true;
                break;
            case SPEEDMODE.FAST: //ff
                SPEED_MODIFIER = Settings.SPEED_MODIFIER_FF;
                SPEED_MODIFIER_TOOLS = Settings.SPEED_MODIFIER_FF_TOOLS;
                SPEED_MODIFIER_SPECIAL = Settings.SPEED_MODIFIER_FF_SPECIAL;
                SPEED_MODIFIER_RAIN = Settings.SPEED_MODIFIER_FF_RAIN;
                Physics.autoSimulation = true;
                break;
        }
        MainManager.NpcManager.SetAllSpeeds(SPEED_MODIFIER);

        if (MainManager.BuildingManager != null)
        {
            MainManager.BuildingManager.SetAllSpeeds(SPEED_MODIFIER);
        }

        MainManager.WeatherManager.SetAllSpeeds(SPEED_MODIFIER);

        if (MainManager.PoolObjectManager != null)
        {
            MainManager.PoolObjectManager.SetAllSpeeds(SPEED_MODIFIER);
        }

        // True whenever the change enters or leaves STOP, such as PLAY to STOP or STOP to FAST,
        // but not for PLAY to FAST.
        bool isInSpecialState = (oldSpeedMode == SPEEDMODE.STOP || CurrentSpeedMode == SPEEDMODE.STOP);
        AudioManager.SetAllSpeeds(SPEED_MODIFIER, isInSpecialState);
        FireManager.SetAllSpeeds(SPEED_MODIFIER);
    }

    /// <summary>
    /// NTTimeAlways is updated before the player check, so the session clock keeps running while no
    /// MainPlayer exists; game time and autosave advance only with a player.
    /// </summary>
    public static void UpdateNTTimeManager()
    {
        UpdateTimeAlways();
        if (MainManager.MainPlayer == null)
        {
            return;
        }

        UpdateNew();

        // Runs after UpdateNew so the hour it tests belongs to this frame.
        UpdateAutoSave();
    }

    public static void ResetAutoSaveFromSettings()
    {
        IS_AUTOSAVE_TODO = false;
        IS_AUTOSAVE_DONE = true;
    }
    private static void UpdateAutoSave()
    {
        if(!NTSettings.IS_SCENE_LOADED)
        {
            return;
        }

        if (Settings.AUTOSAVE_MODE == Settings.AUTOSAVEMODE.HOURS_24)
        {
            var gameHour = GetHour();
            if (gameHour == 0 && IS_AUTOSAVE_DONE == false)
            {
                IS_AUTOSAVE_TODO = true;
            }
            else if (gameHour != 0)
            {
                IS_AUTOSAVE_DONE = false;
            }
        }
        else if (Settings.AUTOSAVE_MODE == Settings.AUTOSAVEMODE.HOURS_12)
        {
            var gameHour = GetHour();
            if ((gameHour == 0 || gameHour == 12) && IS_AUTOSAVE_DONE == false)
            {
                IS_AUTOSAVE_TODO = true;
            }
            else if (gameHour != 0 && gameHour != 12)
            {
                IS_AUTOSAVE_DONE = false;
            }
        }
        else if (Settings.AUTOSAVE_MODE == Settings.AUTOSAVEMODE.HOURS_6)
        {
            var gameHour = GetHour();
            if ((gameHour == 0 || gameHour == 6 || gameHour == 12 || gameHour == 18) && IS_AUTOSAVE_DONE == false)
            {
                IS_AUTOSAVE_TODO = true;
            }
            else if (gameHour != 0 && gameHour != 6 && gameHour != 12 && gameHour != 18)
            {
                IS_AUTOSAVE_DONE = false;
            }
        }
        else
        {
            // Any other autosave mode turns requests off and keeps them from arming.
            IS_AUTOSAVE_TODO = false;
            IS_AUTOSAVE_DONE = true;
        }
    }
    /// <summary>
    /// Per-frame output: raw game milliseconds go to the speed panel, the formatted clock to the
    /// info panel, and the day fraction to the weather manager, or the fixed debug factor when the
    /// day/night cycle is disabled.
    /// </summary>
    private static void UpdateStuff()
    {
        MainManager.UIManager.UISpeedPanelScript.TextTime.text = NTTimeGame + "";
        CalculateTimeString();

        CurrentDayTimeFactor = GetDayTimeFactor();
        if (DebugSettings.IS_DAYNIGHTCYCLE_DISABLED == false)
            MainManager.WeatherManager.UpdateFromSyncTimeManager(CurrentDayTimeFactor);
        else
            MainManager.WeatherManager.UpdateFromSyncTimeManager(DebugSettings.DAY_NIGHT_FACTOR);
    }

    /// <summary>
    /// Maps the space key to the speed to request, based on this client's current wish. With the
    /// play-mode setting it only toggles between STOP and PLAY. Otherwise it acts as pause and
    /// resume: from FAST it stores FAST in SpeedModeSaved and returns STOP, and the next press sees
    /// STOP and returns FAST.
    /// </summary>
    public static SPEEDMODE GetSpeedModeFromSpace()
    {
        if (Settings.IS_SPACE_ACTIVATE_PLAY_MODE == true)
        {
            if (NetworkMainClient.NTClientPool.NTClients[NTSettings.MAIN_OWNER_ID].SpeedModeWanted == SPEEDMODE.STOP)
            {
                return SPEEDMODE.PLAY;
            }
            else
            {
                return SPEEDMODE.STOP;
            }
        }

        // When fast mode is blocked the saved mode drops to PLAY, so resuming cannot request FAST.
        if (NTSpeedInterruptManager.NTSpeedInterruptController.IsBlockFastMode())
        {
            SpeedModeSaved = SPEEDMODE.PLAY;
        }

        if (NetworkMainClient.NTClientPool.NTClients[NTSettings.MAIN_OWNER_ID].SpeedModeWanted == SPEEDMODE.STOP)
        {
            return SpeedModeSaved;
        }
        else
        {
            SpeedModeSaved = NetworkMainClient.NTClientPool.NTClients[NTSettings.MAIN_OWNER_ID].SpeedModeWanted;
            return SPEEDMODE.STOP;
        }
    }
    public static bool IsStop()
    {
        return CurrentSpeedMode == SPEEDMODE.STOP;
    }

    /// <summary>
    /// Real-world local date and time strings, unrelated to the game clock.
    /// </summary>
    public static string GetDateRL()
    {
        return DateTime.Today.ToString("dd-MM-yyyy");
    }

    public static string GetNowRL()
    {
        return DateTime.Now.ToString("HH:mm:ss");
    }

    /// <summary>
    /// Reads time as minutes: 90 gives 1h 30m, and hours are not wrapped at 24.
    /// </summary>
    public static string ConvertToTimeString(float time)
    {
        int hh = (int)(time / 60.0f);
        int mm = (int)(time % 60.0f);
        return hh + "h " + mm + "m";
    }

    /// <summary>
    /// Splits minutes into days, hours and minutes and leaves out zero leading units: 45 gives 45m,
    /// and 1500 gives 1d 1h 0m.
    /// </summary>
    public static string ConvertToTimeStringOnlyRealValues(float time)
    {
        int dd = (int)(time / (60.0f * 24.0f));
        int hh = (int)((time / 60.0f) % 24.0f);
        int mm = (int)(time % 60.0f);
        if (hh == 0 && dd == 0)
        {
            return mm + "m";
        }
        if (dd == 0)
        {
            return hh + "h " + mm + "m";
        }

        return dd + "d " + hh + "h " + mm + "m";
    }

    /// <summary>
    /// Game milliseconds become game minutes at 1000 ms per minute before formatting, so 90,000
    /// gives 1h 30m.
    /// </summary>
    public static string ConvertToTimeString(long time)
    {
        return ConvertToTimeString(time / 1000.0f);
    }

    public static string ConvertToTimeStringOnlyRealValues(long time)
    {
        return ConvertToTimeStringOnlyRealValues(time / 1000.0f);
    }

    /// <summary>
    /// Same conversion to game minutes, then the single-unit formatter.
    /// </summary>
    public static string ConvertToCoolMappedValue(long time)
    {
        return ConvertToCoolMappedValue(time / 1000.0f);
    }

    /// <summary>
    /// Here time / 1000 is read as seconds: 3,725,000 gives 01:02:05, and hours are not wrapped.
    /// </summary>
    public static string ConvertToDoublePointMappedValue(long time)
    {
        float flo = time / 1000.0f;
        int hour = (int)(flo / (60.0f * 60.0f));
        int min = (int)((flo / 60.0f) % 60.0f);
        int sec = (int)((flo) % 60.0f);
        return hour.ToString("00") + ":" + min.ToString("00") + ":" + sec.ToString("00");
    }

    /// <summary>
    /// Russian uses its own plural rules. Other languages take the singular key only for exactly 1
    /// and the plural key otherwise, including 0.
    /// </summary>
    public static string ConvertToDayOnlyMappedValue(int days)
    {
        if (LanguageManager.CurrentLanguageType == LanguageManager.LANGUAGE_TYPE.RU)
        {
            return ConvertToDayOnlyMappedValueRU(days);
        }

        if (days == 0)
        {
            return days + " " + LanguageManager.GetEntry("ui_time_title_days");
        }
        if (days == 1)
        {
            return days + " " + LanguageManager.GetEntry("ui_time_title_day");
        }

        return days + " " + LanguageManager.GetEntry("ui_time_title_days");
    }
    /// <summary>
    /// Three word forms per unit for the RU converters: the form ending 0 follows 0 and 5 to 20,
    /// the form ending 1 follows 1 and 21, and the form ending 2 follows 2 to 4 and 22 to 24.
    /// </summary>
    private static readonly string RU_MIN0 = "Минут";
    private static readonly string RU_MIN1 = "Минута";
    private static readonly string RU_MIN2 = "Минуты";
    private static readonly string RU_HOUR0 = "Часов";
    private static readonly string RU_HOUR1 = "Час";
    private static readonly string RU_HOUR2 = "Часа";
    private static readonly string RU_DAY0 = "Дней";
    private static readonly string RU_DAY1 = "День";
    private static readonly string RU_DAY2 = "Дня";
    private static readonly string RU_YEAR0 = "Лет";
    private static readonly string RU_YEAR1 = "Год";
    private static readonly string RU_YEAR2 = "Года";

    /// <summary>
    /// Picks the day form by value. 0, 5 to 20 and 25 or more take RU_DAY0, 1 and 21 take RU_DAY1,
    /// and 2 to 4 and 22 to 24 take RU_DAY2.
    /// </summary>
    public static string ConvertToDayOnlyMappedValueRU(int days)
    {
        if (days == 0)
        {
            return days + " " + RU_DAY0;
        }
        if (days == 1)
        {
            return days + " " + RU_DAY1;
        }
        if (days < 5)
        {
            return days + " " + RU_DAY2;
        }

        if (days <= 20)
        {
            return days + " " + RU_DAY0;
        }
        if (days == 21)
        {
            return days + " " + RU_DAY1;
        }
        if (days < 25)
        {
            return days + " " + RU_DAY2;
        }

        return days + " " + RU_DAY0;
    }

    /// <summary>
    /// Shows a duration in minutes as its largest unit, with 30-day years. A unit of 10 or more is
    /// shown whole. Below that, a value above 1.1 with the next unit as a fraction gets one
    /// decimal, exactly 1 takes the singular key, and otherwise the next smaller unit is tried. For
    /// example, 2160 minutes is 1 day 12 hours, 1 + 12/24 = 1.5, shown as 1.5 with the days2 key.
    /// </summary>
    public static string ConvertToCoolMappedValue(float time)
    {
        if (LanguageManager.CurrentLanguageType == LanguageManager.LANGUAGE_TYPE.RU)
        {
            return ConvertToCoolMappedValueRU(time);
        }

        int years = (int)(time / (60.0f * 24.0f * 30.0f));
        int days = (int)(time / (60.0f * 24.0f)) % 30;
        int hours = (int)((time / 60.0f)) % 24;
        int mins = (int)(time % 60.0f);
        // Each is the next-smaller unit as a fraction of its parent; the one-decimal output uses
        // the current culture's separator.
        float dayVal = ((days) / 30.0f);
        float hourVal = ((hours) / 24.0f);
        float minVal = ((mins) / 60.0f);

        if (years >= 10)
        {
            return years + " " + LanguageManager.GetEntry("ui_time_title_years");
        }
        // Because of the 1.1 bound, 1 year and 2 days (1 + 2/30, about 1.07) shows as 1 year
        // rather than 1.1.
        if (years < 10 && (years + dayVal > 1.1f))
        {
            return (years + dayVal).ToString("0.#") + " " + LanguageManager.GetEntry("ui_time_title_years");
        }
        if (years == 1)
        {
            return 1 + " " + LanguageManager.GetEntry("ui_time_title_year");
        }

        if (days >= 10)
        {
            return days + " " + LanguageManager.GetEntry("ui_time_title_days2");
        }
        if (days < 10 && (days + hourVal > 1.1f))
        {
            return (days + hourVal).ToString("0.#") + " " + LanguageManager.GetEntry("ui_time_title_days2");
        }
        if (days == 1)
        {
            return 1 + " " + LanguageManager.GetEntry("ui_time_title_day");
        }

        if (hours >= 10)
        {
            return hours + " " + LanguageManager.GetEntry("ui_time_title_hours");
        }
        if (hours < 10 && (hours + minVal > 1.1f))
        {
            return (hours + minVal).ToString("0.#") + " " + LanguageManager.GetEntry("ui_time_title_hours");
        }
        if (hours == 1)
        {
            return 1 + " " + LanguageManager.GetEntry("ui_time_title_hour");
        }

        // Minutes come from time % 60, so fractional minutes are dropped and under one minute
        // shows as 0.
        if (mins > 1)
        {
            return mins + " " + LanguageManager.GetEntry("ui_time_title_minutes");
        }
        if (mins == 1)
        {
            return 1 + " " + LanguageManager.GetEntry("ui_time_title_minute");
        }

        return 0 + " " + LanguageManager.GetEntry("ui_time_title_minutes");
    }

    /// <summary>
    /// Same unit cascade and 1.1 bound as ConvertToCoolMappedValue, with the Russian word form
    /// chosen from number ranges instead of language keys.
    /// </summary>
    private static string ConvertToCoolMappedValueRU(float time)
    {
        int years = (int)(time / (60.0f * 24.0f * 30.0f));
        int days = (int)(time / (60.0f * 24.0f)) % 30;
        int hours = (int)((time / 60.0f)) % 24;
        int mins = (int)(time % 60.0f);
        float dayVal = ((days) / 30.0f);
        float hourVal = ((hours) / 24.0f);
        float minVal = ((mins) / 60.0f);
        float hoursCompareVal = hours + minVal;
        float daysCompareVal = days + hourVal;
        float yearsCompareVal = years + dayVal;

        if (years >= 10)
        {
            if ((years >= 5 && years <= 20) || (years >= 25 && years <= 30) || (years >= 35 && years <= 40) || (years >= 45 && years <= 50))
            {
                return years + " " + RU_YEAR0;
            }
            if ((years >= 22 && years <= 24) || (years >= 32 && years <= 34) || (years >= 42 && years <= 44))
            {
                return years + " " + RU_YEAR2;
            }
            if (years == 21 || years == 31 || years == 41)
            {
                return years + " " + RU_YEAR1;
            }

            return years + " " + RU_YEAR1;
        }
        if (years < 10 && (yearsCompareVal > 1.1f))
        {
            if (yearsCompareVal >= 5)
            {
                return (yearsCompareVal).ToString("0.#") + " " + RU_YEAR0;
            }
            if (yearsCompareVal > 1)
            {
                return (yearsCompareVal).ToString("0.#") + " " + RU_YEAR2;
            }

            return years + " " + RU_YEAR1;
        }
        if (years == 1)
        {
            return years + " " + RU_YEAR1;
        }

        if (days >= 10)
        {
            if ((days >= 5 && days <= 20) || (days >= 25 && days <= 30))
            {
                return days + " " + RU_DAY0;
            }
            if ((days >= 20 && days < 21) || (days > 21 && days < 25))
            {
                return days + " " + RU_DAY2;
            }
            if (days == 21)
            {
                return days + " " + RU_DAY1;
            }

            return days + " " + RU_DAY1;
        }
        if (days < 10 && (daysCompareVal > 1.1f))
        {
            if (daysCompareVal >= 5 && daysCompareVal <= 20)
            {
                return (daysCompareVal).ToString("0.#") + " " + RU_DAY0;
            }
            if (daysCompareVal > 1)
            {
                return (daysCompareVal).ToString("0.#") + " " + RU_DAY2;
            }

            return days + " " + RU_DAY1;
        }
        if (days == 1)
        {
            return days + " " + RU_DAY1;
        }

        if (hours >= 10)
        {
            if (hours >= 5 && hours < 24)
            {
                return hours + " " + RU_HOUR0;
            }
            if (hours == 24)
            {
                return hours + " " + RU_HOUR1;
            }

            return hours + " " + RU_HOUR1;
        }
        if (hours < 10 && (hoursCompareVal > 1.1f))
        {
            if (hoursCompareVal >= 5 && hoursCompareVal < 24)
            {
                return (hoursCompareVal).ToString("0.#") + " " + RU_HOUR0;
            }
            if (hoursCompareVal > 1 && hoursCompareVal < 5)
            {
                return (hoursCompareVal).ToString("0.#") + " " + RU_HOUR2;
            }

            return hours + " " + RU_HOUR1;
        }
        if (hours == 1)
        {
            return hours + " " + RU_HOUR1;
        }

        // Minute forms: 0, 5 to 20, 25 to 30, 35 to 40, 45 to 50 and 55 to 60 take RU_MIN0; 2 to
        // 4, 22 to 24, 32 to 34, 42 to 44 and 52 to 54 take RU_MIN2; 1, 21, 31, 41 and 51 take
        // RU_MIN1.
        if (mins == 0 || (mins >= 5 && mins <= 20) || (mins >= 25 && mins <= 30) || (mins >= 35 && mins <= 40) || (mins >= 45 && mins <= 50) || (mins >= 55 && mins <= 60))
        {
            return mins + " " + RU_MIN0;
        }
        if ((mins >= 2 && mins <= 4) || (mins >= 22 && mins <= 24) || (mins >= 32 && mins <= 34) || (mins >= 42 && mins <= 44) || (mins >= 52 && mins <= 54))
        {
            return mins + " " + RU_MIN2;
        }
        if (mins == 1 || mins == 21 || mins == 31 || mins == 41 || mins == 51)
        {
            return mins + " " + RU_MIN1;
        }

        return 0 + " " + RU_MIN0;
    }

    /// <summary>
    /// Years to game minutes with 30-day years: 1 gives 43,200.
    /// </summary>
    public static float ConvertYearToMinuteFloat(float year)
    {
        return year * 30f * 24f * 60f;
    }


    /// <summary>
    /// EVERYTHING BELOW IS NT_TIMESYSTEM
    /// </summary>
    // ///////////////////////////////////////////////////////////////////////////////////

    private static bool isInSpeedChangeUpdateClient = false;
    /// <summary>
    /// Wall-clock milliseconds at the previous UpdateNew, used to measure the real time the frame
    /// took.
    /// </summary>
    private static long ntSyncTimeLastFrame = 0;          //time since last processed frame

    /// <summary>
    /// Speed actually applied locally; WantSpeedMode is the target of the pending or last speed
    /// change.
    /// </summary>
    public static SPEEDMODE CurrentSpeedMode = SPEEDMODE.STOP;     //Speed while gaming
    public static SPEEDMODE WantSpeedMode = SPEEDMODE.STOP;               //what players want the speed after received msg

    /// <summary>
    /// Targets of the pending change. ntTimeGameSync is in game time (the stop point, or the game
    /// time to snap to). ntTimeGeneralSync is in NTTimeAlways time (when play or fast starts).
    /// </summary>
    private static long ntTimeGameSync = 0;
    private static long ntTimeGeneralSync = 0;

    /// <summary>
    /// Host-side gate: false from broadcasting a change until every client has verified, and
    /// RecheckAfterGetServer does nothing meanwhile.
    /// </summary>
    private static bool IsAllClientsSpeedReplied = true;
    /// <summary>
    /// Set while a client runs toward an emergency stop point; IsForceStopModeExit freezes all
    /// speed handling until a reset.
    /// </summary>
    public static bool IsInEmergencyStop = false;
    public static bool IsForceStopModeExit = false;

    ////////////////////////////////FROM CLIENT TO SERVER///////////////////////
    private static bool test = false;

    /// <summary>
    /// Shared session clock used to schedule play and fast switches across machines.
    /// </summary>
    private static long GetNTTimeStamp()
    {
        return NTTimeAlways;
    }

    /// <summary>
    /// Local wall-clock time in milliseconds, from DateTime.Now ticks at 10,000 ticks per
    /// millisecond.
    /// </summary>
    public static long GetNormalTimeStamp()
    {
        return DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
    }

    /// <summary>
    /// The only per-frame advance of NTTimeGame; DELTA carries the same step in seconds, so 48 ms
    /// gives 0.048.
    /// </summary>
    private static void UpdateNTSyncTime(long ntSyncTimePlus)
    {
        NTTimeGame += ntSyncTimePlus;
        DELTA = ntSyncTimePlus / 1000.0f;
        DELTAC0 = Mathf.Clamp(DELTA, 0f, float.MaxValue);
        DELTAL = ntSyncTimePlus;
    }

    /// <summary>
    /// Progress of the current speed-change wait for the UI bar, from 0 to 1, computed as remaining
    /// time over the span timeBarStop recorded when the wait began. A STOP wait is measured in game
    /// time, while PLAY and FAST waits use NTTimeAlways time. For example, a span of 500 with 200
    /// left gives 1 - 0.4 = 0.6. In single player and outside a wait the bar is full.
    /// </summary>
    public static float GetBarValue()
    {
        if (NTSettings.IsSinglePlayer())
        {
            return 1.0f;
        }
        if (!isInSpeedChangeUpdateClient)
        {
            return 1.0f;
        }

        if (WantSpeedMode == SPEEDMODE.STOP)
        {
            long timeLeft = ntTimeGameSync - NTTimeGame;
            return 1.0f - Mathf.Clamp01((float)timeLeft / (float)timeBarStop);
        }
        if (WantSpeedMode == SPEEDMODE.PLAY)
        {
            long timeLeft = ntTimeGeneralSync - GetNTTimeStamp();
            return 1.0f - Mathf.Clamp01((float)timeLeft / (float)timeBarStop);
        }
        if (WantSpeedMode == SPEEDMODE.FAST)
        {
            long timeLeft = ntTimeGeneralSync - GetNTTimeStamp();
            return 1.0f - Mathf.Clamp01((float)timeLeft / (float)timeBarStop);
        }

        return 1.0f;
    }

    /// <summary>
    /// Both interrupt changes are broadcast as they are; clients apply them in
    /// OnNTMS_SpeedInterruptUpdateAction.
    /// </summary>
    public static void NTRemoveSpeedInterrupEntryServer(NTMS_SpeedInterruptUpdate ntMsg)
    {
        NetworkMsgManager.SendMsgToAllClientsDirect(ntMsg);
    }

    public static void NTAddNTSpeedInterruptEntryServer(NTMS_SpeedInterruptUpdate ntMsg)
    {
        NetworkMsgManager.SendMsgToAllClientsDirect(ntMsg);
    }

    /// <summary>
    /// Runs through the sequence controller with the message's SequenzID instead of applying the
    /// change directly.
    /// </summary>
    public static void OnNTMS_SpeedInterruptUpdate(NTMS_SpeedInterruptUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerNTTime.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SpeedInterruptUpdateAction);
    }

    /// <summary>
    /// Adds or removes an interrupt entry. If fast mode is now blocked, every FAST wish drops to
    /// PLAY in the client pool, and on the host in the server pool too, so the host's next choice
    /// cannot be FAST. The speed panels are refreshed afterwards.
    /// </summary>
    public static void OnNTMS_SpeedInterruptUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NTMS_SpeedInterruptUpdate ntMsg = (NTMS_SpeedInterruptUpdate)msg;

        if (!ntMsg.IsRemove)
        {
            NTSpeedInterruptManager.NTSpeedInterruptController.AddEntry(ntMsg);
        }
        else
        {
            NTSpeedInterruptManager.NTSpeedInterruptController.RemoveEntry(ntMsg.ID);
        }

        //Fast mode is blocked - fall back to play for everyone who wanted fast
        if (NTSpeedInterruptManager.NTSpeedInterruptController.IsBlockFastMode())
        {
            if (NTSettings.IsServer())
            {
                foreach (var entry in NetworkMainServer.NTClientPool.NTClients)
                {
                    if (entry.Value.SpeedModeWanted == SPEEDMODE.FAST)
                    {
                        entry.Value.SpeedModeWanted = SPEEDMODE.PLAY;
                    }
                }
            }

            foreach (var entry in NetworkMainClient.NTClientPool.NTClients)
            {
                if (entry.Value.SpeedModeWanted == SPEEDMODE.FAST)
                {
                    entry.Value.SpeedModeWanted = SPEEDMODE.PLAY;
                }
            }
        }

        MainManager.UIManager.UISpeedPanelScript.UISpeedIngamePanelScript.TriggerPanel();
        MainManager.UIManager.UISpeedPanelScript.UpdateInterrupt();
        MainManager.UIManager.UISpeedPanelScript.UISpeedIngamePanelScript.ReInitSpeedPanels();
    }

    /// <summary>
    /// Clears every piece of pending speed-change state, including the force-exit freeze and the
    /// emergency flag.
    /// </summary>
    private static void ResetTimerValuesToNull()
    {
        isInSpeedChangeUpdateClient = false;
        ntSyncTimeLastFrame = 0;
        WantSpeedMode = SPEEDMODE.STOP;
        ntTimeGameSync = 0;
        ntTimeGeneralSync = 0;
        IsAllClientsSpeedReplied = true;
        IsInEmergencyStop = false;
        IsForceStopModeExit = false;
    }

    /// <summary>
    /// Stops locally and sets IsForceStopModeExit. After that UpdateNew, SendSyncTimeClient and
    /// TryNotify return at once, so the game clock stays frozen until ResetTimerValuesToNull clears
    /// the flag.
    /// </summary>
    public static void ForceStopModeExit()
    {
        WantSpeedMode = SPEEDMODE.STOP;
        SetSpeedMode(SPEEDMODE.STOP);
        IsForceStopModeExit = true;

        MainManager.UIManager.UISpeedPanelScript.UISpeedIngamePanelScript.ReInitSpeedPanelsForceExit();
        MainManager.UIManager.UISpeedPanelScript.ReInitSpeedPanelsForceExit();

        Log.Writeln(Log.INFO, "FORCE EXIT");

    }

    private static void UpdateNew()
    {
        if(IsForceStopModeExit)
        {
            return;
        }

        syncTimerNotify.UpdateAsync();

        // The elapsed time must be read before ntSyncTimeLastFrame is overwritten; swapping these
        // two lines would make every step zero.
        long syncTimerIfNot = GetNTSyncTimePlus();
        ntSyncTimeLastFrame = GetNormalTimeStamp();

        NTSpeedInterruptManager.UpdateControllerFromNTTimeManager();

        // Host checks run before the client step, so verifications counted now can release a new
        // speed decision in the same frame.
        CheckVerificationServer();
        RecheckAfterGetServer();                                        //Only Executed from Server
        if (!isInSpeedChangeUpdateClient)
        {
            UpdateNormal(syncTimerIfNot);
        }
        else
        {
            UpdateSpeedChangeUpdate(syncTimerIfNot);
        }

        UpdateStuff();
    }

    /// <summary>
    /// Real milliseconds since the last UpdateNew, for example 16 at 60 frames per second.
    /// </summary>
    private static long GetNTSyncTimePlus()
    {
        long time = GetNormalTimeStamp();
        long diff = time - ntSyncTimeLastFrame;
 
        return diff;
    }

    /// <summary>
    /// Scales the real step by the current speed: zero in STOP, and in FAST times the multiplier
    /// cast to int. A 16 ms frame with a multiplier of 3 adds 48 ms, while a multiplier of 2.5 acts
    /// as 2.
    /// </summary>
    private static void UpdateNormal(long ntSyncTimePlus)
    {
        if (CurrentSpeedMode == SPEEDMODE.STOP)
        {
            ntSyncTimePlus = 0;
        }
        if (CurrentSpeedMode == SPEEDMODE.FAST)
        {
            ntSyncTimePlus *= (int)Settings.SPEED_MODIFIER_FF;
        }

        UpdateNTSyncTime(ntSyncTimePlus);
    }

    /// <summary>
    /// Steps a client through a pending speed change. Until the target is reached it steps at the
    /// old speed through UpdateNormal. On the frame the target is crossed it switches mode, ends
    /// the wait and sends a verification to the host.
    /// </summary>
    private static void UpdateSpeedChangeUpdate(long ntSyncTimePlus)
    {
        if (WantSpeedMode == SPEEDMODE.STOP)
        {
            // The STOP target is in game time, and a step that would pass it is cut to land
            // exactly on it. For example, with game time 100,400, target 100,500 and a step of
            // 160, the sum of 100,560 passes the target, so only 100 is added.
            long nextTime = NTTimeGame + (CurrentSpeedMode == SPEEDMODE.FAST ? ntSyncTimePlus * (int)Settings.SPEED_MODIFIER_FF : ntSyncTimePlus);
            if (nextTime > ntTimeGameSync)
            {
                SetSpeedMode(SPEEDMODE.STOP);
                isInSpeedChangeUpdateClient = false;
                ntSyncTimePlus = ntTimeGameSync - NTTimeGame;

                //Send Verification
                NTMC_SyncTimeVerification ntMsg = new NTMC_SyncTimeVerification();
                // The reported game time lets the host detect clients that had already passed the
                // stop point.
                ntMsg.NTTimeGame = NTTimeGame + ntSyncTimePlus;
                NetworkMsgManager.SendMsgToHost(ntMsg);
                if (IsInEmergencyStop)
                {
                    Log.Writeln("Emergency Stopped");
                    IsInEmergencyStop = false;
                }

                UpdateNTSyncTime(ntSyncTimePlus);
                return;
            }
        }
        else if (WantSpeedMode == SPEEDMODE.PLAY)
        {
            // PLAY and FAST targets are in NTTimeAlways time. Once passed, game time is snapped to
            // the host's ntTimeGameSync and then advanced by the overshoot at the new speed, so
            // all clients agree on the game time at the switch.
            long timeNow = GetNTTimeStamp();
            if (timeNow > ntTimeGeneralSync)
            {
                var tooMuchTime = timeNow - ntTimeGeneralSync;

                NTTimeGame = ntTimeGameSync;
                ntSyncTimePlus = tooMuchTime;

                SetSpeedMode(SPEEDMODE.PLAY);
                isInSpeedChangeUpdateClient = false;
                // Gives the same overshoot again, since NTTimeAlways does not change within the
                // frame.
                ntSyncTimePlus = GetNTTimeStamp() - ntTimeGeneralSync;

                //Send Verification
                NTMC_SyncTimeVerification ntMsg = new NTMC_SyncTimeVerification();
                // 0 can never exceed the host's stop point, so play and fast verifications never
                // raise an emergency.
                ntMsg.NTTimeGame = 0;
                NetworkMsgManager.SendMsgToHost(ntMsg);

                UpdateNTSyncTime(ntSyncTimePlus);
                Log.Writeln("Overtime Play" + tooMuchTime + " " + ntSyncTimePlus);
                return;
            }
        }
        else if (WantSpeedMode == SPEEDMODE.FAST)
        {
            long timeNow = GetNTTimeStamp();
            if (timeNow > ntTimeGeneralSync)
            {
                var tooMuchTime = timeNow - ntTimeGeneralSync;

                NTTimeGame = ntTimeGameSync;
                // Overshoot at fast speed: 20 ms over with a multiplier of 3 adds 60 ms.
                ntSyncTimePlus = tooMuchTime * (int)Settings.SPEED_MODIFIER_FF;

                SetSpeedMode(SPEEDMODE.FAST);
                isInSpeedChangeUpdateClient = false;

                //Send Verification
                NTMC_SyncTimeVerification ntMsg = new NTMC_SyncTimeVerification();
                ntMsg.NTTimeGame = 0;
                NetworkMsgManager.SendMsgToHost(ntMsg);

                UpdateNTSyncTime(ntSyncTimePlus);

                Log.Writeln("Overtime Fast" + tooMuchTime + " " + ntSyncTimePlus);
                return;
            }
        }

        // Target not reached yet, so the client keeps stepping at the old speed.
        UpdateNormal(ntSyncTimePlus);

    }

    /// <summary>
    /// Host decision, run every frame and after each client wish, but only while no change awaits
    /// verification. The target is the lowest wish across clients in enum order STOP &lt; PLAY &lt;
    /// FAST, starting from FAST, or from PLAY when fast is blocked. Wishes FAST, PLAY, FAST give
    /// PLAY, and an empty pool gives FAST. Nothing is sent when the target equals WantSpeedMode.
    /// </summary>
    private static void RecheckAfterGetServer()
    {
        if (NTSettings.IsServer() == false)
        {
            return;
        }

        if (IsAllClientsSpeedReplied == false)
        {
            return;
        }

        SPEEDMODE modeToSet = SPEEDMODE.FAST;
        if (NTSpeedInterruptManager.NTSpeedInterruptController.IsBlockFastMode())
        {
            modeToSet = SPEEDMODE.PLAY;
        }

        foreach (var entry in MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients)
        {
            if (entry.Value.SpeedModeWanted < modeToSet)
            {
                modeToSet = entry.Value.SpeedModeWanted;
            }
        }

        if (modeToSet == WantSpeedMode)
        {
            return;
        }

        // In single player the mode is applied at once, with no broadcast.
        if(TryExecuteSinglePlayer(modeToSet))
        {
            return;
        }

        WantSpeedMode = modeToSet;
        // Every client is marked unverified before the broadcast, so no further change starts
        // until all reply.
        SetAllClientSVerificatedFalse();

        if (WantSpeedMode == SPEEDMODE.STOP)
        {
            StopActionServer();
        }
        if (WantSpeedMode == SPEEDMODE.PLAY)
        {
            PlayActionServer();
        }
        if (WantSpeedMode == SPEEDMODE.FAST)
        {
            FastActionServer();
        }
    }

    /// <summary>
    /// Stop point in game time, NTTIMEDIFF real milliseconds ahead at the current speed. With
    /// NTTimeGame 100,000, a lead of 500 and a multiplier of 3, PLAY gives 100,500 and FAST gives
    /// 101,500, and clients stop exactly there.
    /// </summary>
    private static void StopActionServer()
    {
        long stopTime = NTTimeGame + NTTIMEDIFF;
        if (CurrentSpeedMode == SPEEDMODE.PLAY)
        {
            stopTime = NTTimeGame + NTTIMEDIFF;
        }
        else if (CurrentSpeedMode == SPEEDMODE.FAST)
        {
            stopTime = NTTimeGame + NTTIMEDIFF * (int)Settings.SPEED_MODIFIER_FF;
        }

        NTMS_SyncTime ntMsg = new NTMS_SyncTime();
        ntMsg.NTTimeStampGameSync = stopTime;
        ntMsg.SpeedMode = SPEEDMODE.STOP;
        ntMsg.SequenzID = NTSequenzedControllerNTTime.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClients(ntMsg);
    }
    /// <summary>
    /// Play starts NTTIMEDIFF ms ahead on the shared clock. The game time sent is where the clock
    /// will stand then: unchanged from STOP, or plus 500 times the multiplier from FAST. Clients
    /// snap to it when they switch.
    /// </summary>
    private static void PlayActionServer()
    {
        long timeStamp = GetNTTimeStamp() + NTTIMEDIFF;

        long gameTimeStamp = NTTimeGame;

        if (CurrentSpeedMode == SPEEDMODE.STOP)
        {
            gameTimeStamp = NTTimeGame;
        }
        else if (CurrentSpeedMode == SPEEDMODE.FAST)
        {
            gameTimeStamp = NTTimeGame + NTTIMEDIFF * (int)Settings.SPEED_MODIFIER_FF;
        }

        NTMS_SyncTime ntMsg = new NTMS_SyncTime();
        ntMsg.NTTimeStampGameSync = gameTimeStamp;
        ntMsg.NTTimeStampGeneralSync = timeStamp;
        ntMsg.SpeedMode = SPEEDMODE.PLAY;
        ntMsg.SequenzID = NTSequenzedControllerNTTime.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClients(ntMsg);
    }
    /// <summary>
    /// Mirror of PlayActionServer for FAST; from PLAY the game time moves on by NTTIMEDIFF over the
    /// lead.
    /// </summary>
    private static void FastActionServer()
    {
        long timeStamp = GetNTTimeStamp() + NTTIMEDIFF;

        long gameTimeStamp = NTTimeGame;

        if (CurrentSpeedMode == SPEEDMODE.STOP)
        {
            gameTimeStamp = NTTimeGame;
        }
        else if (CurrentSpeedMode == SPEEDMODE.PLAY)
        {
            gameTimeStamp = NTTimeGame + NTTIMEDIFF;
        }

        NTMS_SyncTime ntMsg = new NTMS_SyncTime();
        ntMsg.NTTimeStampGameSync = gameTimeStamp;
        ntMsg.NTTimeStampGeneralSync = timeStamp;
        ntMsg.SpeedMode = SPEEDMODE.FAST;
        ntMsg.SequenzID = NTSequenzedControllerNTTime.CreateSequenzID();
        NetworkMsgManager.SendMsgToAllClients(ntMsg);
    }

    /// <summary>
    /// Client handling of the host's decision: both targets are stored and the wait begins, so
    /// UpdateNew routes to UpdateSpeedChangeUpdate. An emergency stop takes priority over the mode
    /// branches.
    /// </summary>
    private static void RecheckAfterGetClient(NTMS_SyncTime ntMsg)
    {
        WantSpeedMode = ntMsg.SpeedMode;
        isInSpeedChangeUpdateClient = true;

        ntTimeGameSync = ntMsg.NTTimeStampGameSync;
        ntTimeGeneralSync = ntMsg.NTTimeStampGeneralSync;

        if(ntMsg.IsEmergencyStop)
        {
            EmergencyStopActionClient(ntMsg.NTTimeStampGeneralSync, ntMsg.NTTimeStampGameSync);
            return;
        }

        if (WantSpeedMode == SPEEDMODE.STOP)
        {
            StopActionClient(ntMsg.NTTimeStampGeneralSync, ntMsg.NTTimeStampGameSync);
        }
        if (WantSpeedMode == SPEEDMODE.PLAY)
        {
            PlayActionClient(ntMsg.NTTimeStampGeneralSync, ntMsg.NTTimeStampGameSync);
        }
        if (WantSpeedMode == SPEEDMODE.FAST)
        {
            FastActionClient(ntMsg.NTTimeStampGeneralSync, ntMsg.NTTimeStampGameSync);
        }
    }

    /// <summary>
    /// Runs at PLAY toward the highest game time any client reported, then stops there. A client
    /// already at that time stops on its next frame with elapsed time, adding nothing.
    /// </summary>
    private static void EmergencyStopActionClient(long timeStampGeneral, long timeStampGame)
    {
        IsInEmergencyStop = true;
        ntTimeGameSync = timeStampGame;
        timeBarStop = timeStampGame - NTTimeGame;

        SetSpeedMode(SPEEDMODE.PLAY);
        WantSpeedMode = SPEEDMODE.STOP;

        MainManager.UIManager.UISpeedPanelScript.UISpeedIngamePanelScript.TriggerPanel();
        
        if(NTSettings.IsServer() == false)
        {
            Log.Writeln(Log.WARN, "WARNING: EMERGENCY STOP: " + ntTimeGameSync);
        }
    }

    /// <summary>
    /// The stop target is raised to the current game time when the host's point is already behind,
    /// so the client stops at once rather than stepping backwards.
    /// </summary>
    private static void StopActionClient(long timeStampGeneral, long timeStampGame)
    {
        ntTimeGameSync = timeStampGame;

        if(ntTimeGameSync < NTTimeGame)
        {
            ntTimeGameSync = NTTimeGame;
        }

        timeBarStop = timeStampGame - NTTimeGame;

        MainManager.UIManager.UISpeedPanelScript.UISpeedIngamePanelScript.TriggerPanel();
    }
    /// <summary>
    /// PLAY and FAST waits are measured on the shared clock, and the bar span is the time left
    /// until the switch.
    /// </summary>
    private static void PlayActionClient(long timeStampGeneral, long timeStampGame)
    {
        ntTimeGeneralSync = timeStampGeneral;
        timeBarStop = timeStampGeneral - GetNTTimeStamp();

        MainManager.UIManager.UISpeedPanelScript.UISpeedIngamePanelScript.TriggerPanel();
    }
    private static void FastActionClient(long timeStampGeneral, long timeStampGame)
    {
        ntTimeGeneralSync = timeStampGeneral;
        timeBarStop = timeStampGeneral - GetNTTimeStamp();

        MainManager.UIManager.UISpeedPanelScript.UISpeedIngamePanelScript.TriggerPanel();
    }
    ////////////////SEND SYNCTIME FROM CLIENT TO SERVER////////////////////////////
    public static void SendSyncTimeClient(SPEEDMODE speedMode)
    {
        // Drops a client's request while force-stopped, applies it directly in single player, and
        // drops it for blocked FAST or when it equals the current wish. Otherwise the wish is
        // stored locally and sent with the current NTTimeAlways stamp, which the host uses to
        // discard older requests.
        if(IsForceStopModeExit)
        {
            return;
        }

        if(TryExecuteSinglePlayer(speedMode))
        {
            return;
        }

        if(NTSpeedInterruptManager.NTSpeedInterruptController.IsBlockFastMode() && speedMode == SPEEDMODE.FAST)
        {
           return; 
        }


        //Check if own Wantmode is the same as before - dont send then. No need.
        if (NetworkMainClient.NTClientPool.NTClients[NTSettings.MAIN_OWNER_ID].SpeedModeWanted == speedMode)
        {
            return;
        }

        NetworkMainClient.NTClientPool.NTClients[NTSettings.MAIN_OWNER_ID].SpeedModeWanted = speedMode;
        MainManager.UIManager.UISpeedPanelScript.SetSpeedSelectedFromSpeedMode(speedMode);

        NTMC_SyncTime ntMsg = new NTMC_SyncTime();
        ntMsg.SpeedMode = speedMode;
        ntMsg.NTTimeStampGeneral = GetNTTimeStamp();

        NetworkMsgManager.SendMsgToHost(ntMsg);
    }

    /// <summary>
    /// Single-player shortcut shared by the client request and the host decision. It applies the
    /// mode at once and writes the wish into both pools. It returns true whenever it handled the
    /// call, including a refused FAST while fast is blocked.
    /// </summary>
    private static bool TryExecuteSinglePlayer(SPEEDMODE speedMode)
    {
        if (NTSettings.IsSinglePlayer())
        {
            if (NTSpeedInterruptManager.NTSpeedInterruptController.IsBlockFastMode() && speedMode == SPEEDMODE.FAST)
            {
                return true;
            }

            WantSpeedMode = speedMode;
            SetSpeedMode(speedMode);

            NetworkMainClient.NTClientPool.NTClients[NTSettings.MAIN_OWNER_ID].SpeedModeWanted = speedMode;
            NetworkMainServer.NTClientPool.NTClients[NTSettings.MAIN_OWNER_ID].SpeedModeWanted = speedMode;
            MainManager.UIManager.UISpeedPanelScript.UISpeedIngamePanelScript.TriggerPanel();

            MainManager.UIManager.UISpeedPanelScript.SetSpeedSelectedFromSpeedMode(CurrentSpeedMode);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Host receipt of a client wish. A stamp no newer than that client's last one is ignored, so
    /// duplicate or out-of-order requests cannot overwrite a newer wish. The accepted wish is
    /// broadcast as registered for the other clients' panels, and RecheckAfterGetServer may then
    /// start a change right away.
    /// </summary>
    public static void OnNTMC_SyncTime(NTMC_SyncTime ntMsg, NTMsgInfo msgInfo)
    {
        //1. Set Speedmode WantClient on server
        if (NetworkMainServer.NTClientPool.NTClients[msgInfo.ID].LastTimeStampSpeedUpdate >= ntMsg.NTTimeStampGeneral)
        {
            return;
        }

        NetworkMainServer.NTClientPool.NTClients[msgInfo.ID].LastTimeStampSpeedUpdate = ntMsg.NTTimeStampGeneral;
        NetworkMainServer.NTClientPool.NTClients[msgInfo.ID].SpeedModeWanted = ntMsg.SpeedMode;

        //2. SendID and all and others to set the owners wantspeedmode for a client
        NTMS_SyncTimeRegistered registeredMsg = new NTMS_SyncTimeRegistered();
        registeredMsg.SequenzID = NTSequenzedControllerNTTime.CreateSequenzID();
        registeredMsg.OwnerID = msgInfo.ID;
        registeredMsg.SpeedMode = ntMsg.SpeedMode;

        if(ntMsg.SpeedMode == SPEEDMODE.STOP)
        {
            test = true;
        }

        NetworkMsgManager.SendMsgToAllClients(registeredMsg);

        //2. Recheck if all clients are done
        RecheckAfterGetServer();
    }

    public static void OnNTMS_SyncTimeRegistered(NTMS_SyncTimeRegistered ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerNTTime.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SyncTimeRegisteredAction);
    }
    /// <summary>
    /// Updates only other clients' wishes, since the local wish was already set when it was sent.
    /// </summary>
    public static void OnNTMS_SyncTimeRegisteredAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_SyncTimeRegistered ntMsg = (NTMS_SyncTimeRegistered)msg;

        //1. Update Wantspeed for other clients
        if ( (ntMsg.OwnerID != NTSettings.MAIN_OWNER_ID))
        {
            NetworkMainClient.NTClientPool.NTClients[ntMsg.OwnerID].SpeedModeWanted = ntMsg.SpeedMode;
        }

        MainManager.UIManager.UISpeedPanelScript.UISpeedIngamePanelScript.ReInitSpeedPanels();
    }
    /// <summary>
    /// Speed decisions pass through the sequence controller before RecheckAfterGetClient applies
    /// them.
    /// </summary>
    public static void OnNTMS_SyncTime(NTMS_SyncTime ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerNTTime.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SyncTimeAction);
    }
    public static void OnNTMS_SyncTimeAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_SyncTime ntMsg = (NTMS_SyncTime)msg;
        RecheckAfterGetClient(ntMsg);
    }

    /////////VERIFY IF ALL THIS STUFF WORKED////////////////////////////////
    public static void OnNTMC_SyncTimeVerification(NTMC_SyncTimeVerification ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        // A reported game time beyond ntTimeGameSync flags that client for an emergency stop at
        // that time; play and fast replies send 0 and never flag.
        NetworkMainServer.NTClientPool.NTClients[msgInfo.ID].IsSpeedReplied = true;

        if(ntMsg.NTTimeGame > ntTimeGameSync)
        {
            NetworkMainServer.NTClientPool.NTClients[msgInfo.ID].IsSpeedEmergency = true;
            NetworkMainServer.NTClientPool.NTClients[msgInfo.ID].TimeStampEmergency = ntMsg.NTTimeGame;
        }
    }

    ////////// RECHECK IN ALL CLIENTS IF WE CE BACK //////////////////////////////////////////
    private static void SetAllClientSVerificatedFalse()
    {
        // Starts a verification round in which no client has replied and no emergency is noted.
        IsAllClientsSpeedReplied = false;
        foreach (var entry in MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients)
        {
            entry.Value.IsSpeedEmergency = false;
            entry.Value.IsSpeedReplied = false;
        }
    }

    /// <summary>
    /// Host, every frame: once all clients have replied, it looks for reported overshoots. Without
    /// one, the gate stays open for RecheckAfterGetServer. The highest positive overshoot time
    /// becomes an emergency stop broadcast, and a new reply round begins. For example, with a stop
    /// point of 100,500 and reports of 100,520 and 100,540, everyone is sent to 100,540.
    /// </summary>
    private static void CheckVerificationServer()
    {
        if (NTSettings.IsServer() == false)
        {
            return;
        }

        IsAllClientsSpeedReplied = true;
        foreach (var entry in MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients)
        {
            if (!entry.Value.IsSpeedReplied)
            {
                IsAllClientsSpeedReplied = false;
            }
        }

        if (IsAllClientsSpeedReplied == false)
        {
            return;
        }

        //Check if EmergengyStop must me put into action
        bool isEmergencyStop = false;
        long highestEmergencyStop = 0;
        foreach (var entry in MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients)
        {
            if(entry.Value.IsSpeedEmergency)
            {
                if(entry.Value.TimeStampEmergency > highestEmergencyStop)
                {
                    isEmergencyStop = true;
                    highestEmergencyStop = entry.Value.TimeStampEmergency;
                }
            }
        }

        if(isEmergencyStop)
        {
            Log.Writeln(Log.WARN, "WARNING: EMERGENCY STOP: " + ntTimeGameSync + " | " + highestEmergencyStop + " | " + (highestEmergencyStop - ntTimeGameSync));
            SetAllClientSVerificatedFalse();
            NetworkMsgManager.SendMsgToAllClients(new NTMS_SyncTime() { NTTimeStampGameSync = highestEmergencyStop, SpeedMode = SPEEDMODE.STOP, IsEmergencyStop = true, SequenzID = NTSequenzedControllerNTTime.CreateSequenzID() });
        }
    }

    /// <summary>
    /// True while a speed change or emergency stop is pending, or while wanted modes in the client
    /// pool differ; a single client with nothing pending gives false.
    /// </summary>
    public static bool IsPanelActive()
    {
        if(IsInEmergencyStop)
        {
            return true;
        }
        if (isInSpeedChangeUpdateClient)
        {
            return true;
        }

        SPEEDMODE modeToCheck = SPEEDMODE.STOP;
        int count = 0;
        foreach (var entry in MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients)
        {
            if (count == 0)
            {
                modeToCheck = entry.Value.SpeedModeWanted;
            }
            else
            {
                if (modeToCheck != entry.Value.SpeedModeWanted)
                {
                    return true;
                }
            }
            count++;
        }

        return false;
    }

    /// <summary>
    /// Sends a waiting nudge from this player, only in multiplayer, while the panel is active and
    /// syncTimerNotify allows it. The local player is notified directly, which is why
    /// OnNTMS_SyncTimeNotify skips its own OwnerID.
    /// </summary>
    public static void TryNotify()
    {
        if(IsForceStopModeExit)
        {
            return;
        }

        if (NTSettings.IsSinglePlayer())
        {
            return;
        }

        if(IsPanelActive() == false)
        {
            return;
        }

        if(syncTimerNotify.CheckWithSetNull() == false)
        {
            return;
        }

        //Local Notification is executed locally
        NTNotifyPlayer(NTSettings.MAIN_OWNER_ID);
        NetworkMsgManager.SendMsgToHost(new NTMC_SyncTimeNotify());
    }

    //Server 
    public static void OnNTMC_SyncTimeNotify(NTMC_SyncTimeNotify ntMsg, NTMsgInfo msgInfo)
    {
        // The host relays only while its own panel is active and tags the message with the
        // sender's ID.
        if(IsPanelActive() == false)
        {
            return;
        }
        NetworkMsgManager.SendMsgToAllClients(new NTMS_SyncTimeNotify() { OwnerID = msgInfo.ID });
    }

    //Client
    public static void OnNTMS_SyncTimeNotify(NTMS_SyncTimeNotify ntMsg, NTMsgInfo msgInfo)
    {
        if (ntMsg.OwnerID == NTSettings.MAIN_OWNER_ID)
        {
            return;
        }
        NTNotifyPlayer(ntMsg.OwnerID);
    }

    /// <summary>
    /// Plays the notify sound and marks the given owner in the speed panel.
    /// </summary>
    private static void NTNotifyPlayer(int ownerID)
    {
        AudioManager.PlayTAudioClipGlobal(AudioManager.GetTAudioClipByKey("au_ingame_timer_notify"), PSIAudioInfo.DefaultGlobal(AudioManager.GetTAudioClipByKey("au_ingame_timer_notify")));
        MainManager.UIManager.UISpeedPanelScript.UISpeedIngamePanelScript.TriggerNotify(ownerID);
    }


    /// <summary>
    /// Cooldown for TryNotify, created with 5.0f; UpdateNew advances it every frame, and
    /// ReInitNTTimeManager sets it to its maximum.
    /// </summary>
    public static SyncTimerCoolDown syncTimerNotify = new SyncTimerCoolDown(5.0f);
    // SYNCTIMEALWAYS
    //////////////////////////////////////////////////////////

    private static long lastTimeStampAlways = 0;
    /// <summary>
    /// Client wall-clock time of the last sync message sent to the host, so the next reply measures
    /// a full round trip.
    /// </summary>
    private static long ntTimeLastAlways = 0;
    /// <summary>
    /// Shortest round trip so far; it starts at long.MaxValue so the first sample is always taken.
    /// </summary>
    private static long lastTimeDiff = long.MaxValue;

    private static void ResetAlwaysToNull()
    {
        lastTimeStampAlways = 0;
        ntTimeLastAlways = 0;

        lastTimeDiff = long.MaxValue;
    }

    /// <summary>
    /// Adds real elapsed milliseconds to NTTimeAlways every frame, so after a sync sets it the
    /// clock keeps advancing locally.
    /// </summary>
    private static void UpdateTimeAlways()
    {
        long time = GetNormalTimeStamp();
        long timeDiff = time - lastTimeStampAlways;
        lastTimeStampAlways = time;

        NTTimeAlways += timeDiff;
    }

    /// <summary>
    /// The host starts the session clock at 0 and sends the first sync command; the rest of the
    /// exchange is driven by replies.
    /// </summary>
    public static void NTSyncAlwaysTimesServerStart()
    {
        NTTimeAlways = 0;
        NTMS_SyncTimeAlways ntMsg = new NTMS_SyncTimeAlways();
        ntMsg.NetworkTimeStampAlways = NTTimeAlways;
        ntMsg.CommandID = 0;
        NetworkMsgManager.SendMsgToAllClients(ntMsg);
    }

    /// <summary>
    /// Client side of a ping loop with the host. Command 0 resets the client clock and starts
    /// timing, while command 1 carries the host's NTTimeAlways. The shortest round trip sets the
    /// clock to host time plus half the trip: host 10,000 with a 40 ms trip gives 10,020. The host
    /// never overwrites its own clock here.
    /// </summary>
    public static void OnNTMS_SyncTimeAlways(NTMS_SyncTimeAlways ntMsg, NTMsgInfo msgInfo)
    {
        if (ntMsg.CommandID == 0)
        {
            if (!NTSettings.IsServer())
            {
                NTTimeAlways = 0;
            }
            ntTimeLastAlways = GetNormalTimeStamp();
            Log.Writeln("TimeSync - First command: " + ntTimeLastAlways);
            NetworkMsgManager.SendMsgToHost(new NTMC_SyncTimeAlways() { CommandID = 0 });
        }
        else
        {
            
            long timestampDiff = GetNormalTimeStamp() - ntTimeLastAlways;
            Log.Writeln("TimeSync - Diff: " + timestampDiff);
            ntTimeLastAlways = GetNormalTimeStamp();


            //Keep the round trip with the smallest diff and take half of it as offset
            if(!NTSettings.IsServer() && timestampDiff < lastTimeDiff)
            {
                lastTimeDiff = timestampDiff;
                NTTimeAlways =  ntMsg.NetworkTimeStampAlways + (timestampDiff / 2);

                Log.Writeln("TimeDiff executed");
            }

            // Each answer starts the next round trip, until the host stops replying.
            NetworkMsgManager.SendMsgToHost(new NTMC_SyncTimeAlways() { CommandID = 0 });
        }
    }
    /// <summary>
    /// Counts each client message. On the 25th it marks that client's create and load states
    /// SYNC_TIME_DONE and sends no reply, ending the loop after 24 timed round trips.
    /// </summary>
    public static void OnNTMC_SyncTimeAlways(NTMC_SyncTimeAlways ntMsg, NTMsgInfo msgInfo)
    {
        NTMS_SyncTimeAlways replyMsg = new NTMS_SyncTimeAlways();
        replyMsg.NetworkTimeStampAlways = NTTimeAlways;
        replyMsg.CommandID = 1;
        MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients[msgInfo.ID].NTSyncTimerCount++;
        if (MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients[msgInfo.ID].NTSyncTimerCount == NT_SYNCTIME_ITERATIONS)
        {
            MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients[msgInfo.ID].ClientWorldCreateState = NetworkMainLoadManager.CLIENT_CREATE_STATE.SYNC_TIME_DONE;
            MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients[msgInfo.ID].ClientWorldLoadState = NetworkMainLoadManager.CLIENT_LOAD_STATE.SYNC_TIME_DONE;
        }
        else
        {
            NetworkMsgManager.SendMsgToClient(msgInfo.NetworkConnection, replyMsg);
        }
    }
    /// <summary>
    /// True when every client in the host pool has finished the 25-message sync; an empty pool
    /// counts as synced.
    /// </summary>
    public static bool CheckAllClientsTimersSynced()
    {
        foreach (var entry in MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients)
        {
            if (entry.Value.NTSyncTimerCount != NT_SYNCTIME_ITERATIONS)
            {
                return false;
            }
        }
        return true;
    }

    public enum CHANGEMODE
    {
        DEFAULT = 0,
    }

    /// <summary>
    /// The values are ordered, and RecheckAfterGetServer takes the lowest wished value as the
    /// common mode.
    /// </summary>
    public enum SPEEDMODE
    {
        STOP = 0,
        PLAY = 1,
        FAST = 2,
    }
}
