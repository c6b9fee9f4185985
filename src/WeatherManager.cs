/*
 * Drives the weather: a static registry of ItemWeather presets, a schedule of timed weather
 * entries, and the fan-out of the active weather pair to every sub-manager. On the server,
 * UpdateWeatherManager keeps the schedule filled up to a time horizon, drops the first entry once
 * it ends, and calls NTSetWeatherServer with the new first entry; that call applies the change
 * locally and sends it to clients, which apply it through NTSetWeatherClient and rebuild their
 * copy of the schedule from NTUpdateWeatherChangeEntriesClient. NTSetWeather moves the current
 * weather into PrevWeather and restarts a cooldown timer, whose 0..1 value
 * UpdateFromSyncTimeManager passes to the managers as the blend factor. Presets must be registered
 * through LoadWeatherFromInit before Init, Load or any schedule generation runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeatherManager : MonoBehaviour
{
    /// <summary>
    /// Every transition started by NTSetWeatherServer uses this length; NTSetWeather multiplies it
    /// by 1000, so 38 becomes a timer length of 38000.
    /// </summary>
    static float TRANSITIONTIME = 38;

    /// <summary>
    /// Keyed by ItemWeather.ID; Dictionary.Add in LoadWeatherFromInit throws if two presets share
    /// an ID.
    /// </summary>
    public static System.Collections.Generic.Dictionary<int, ItemWeather> ItemsWeather = new System.Collections.Generic.Dictionary<int, ItemWeather>();

    [SerializeField] public SunManager SunManager;
    [SerializeField] public SkyboxManager SkyboxManager;
    [SerializeField] public FogManager FogManager;
    [SerializeField] public RainManager RainManager;
    [SerializeField] public WindManager WindManager;
    [SerializeField] public LightningStrikeManager LightningStrikeManager;
    [SerializeField] public TemperatureManager TemperatureManager;
    [SerializeField] public AmbientAudioManager AmbientAudioManager;
    [SerializeField] public BackroundMusicManager BackroundMusicManager;

    [SerializeField] public DayManager DayManager;

    /// <summary>
    /// Every sub-manager blends from PrevWeather at factor 0 to CurrentWeather at factor 1.
    /// </summary>
    public Weather PrevWeather;
    public Weather CurrentWeather;

    [SerializeField] public AnimationCurve AnimationCurveWind;
    [SerializeField] public AnimationCurve AnimationCurveTest;

    /// <summary>
    /// Its 0..1 value is the blend factor; SetMax marks the state in which no transition is
    /// running, because IsInWeatherTransition returns the opposite of IsMax.
    /// </summary>
    NTTimerCoolDown ntTimerCDChangeWeather = new NTTimerCoolDown(28000L);

    /// <summary>
    /// Holds the last year that was announced; UpdateYear compares it with NTTimeManager's year on
    /// each update.
    /// </summary>
    public static int CurrentYear = 0;

    #region Init

    /// <summary>
    /// Prev and current are both weather 0, so the blend is constant whatever the factor is;
    /// weather 0 must already be registered, or the managers receive null.
    /// </summary>
    public void Init()
    {
        this.CurrentWeather = this.GetWeatherByID(0);
        this.PrevWeather = this.CurrentWeather;

        this.InitWeathers();

        this.BackroundMusicManager.Init();
    }

    /// <summary>
    /// Also clears the static schedule and regenerates it from the seed without sending it, before
    /// the managers are wired to weather 0.
    /// </summary>
    public void InitManagerOnStart(int seed)
    {
        this.CurrentWeather = this.GetWeatherByID(0);
        this.PrevWeather = this.CurrentWeather;
        this.ntTimerCDChangeWeather.SetMax();

        WeatherChangeController.DestroyAll();
        WeatherChangeController.UpdateWeatherChangeControllerStart(seed);


        this.InitWeathers();
    }

    /// <summary>
    /// Resets the timer to its max, so no transition is running, then gives each manager the same
    /// Prev/Current pair.
    /// </summary>
    public void InitWeathers()
    {
        this.ntTimerCDChangeWeather.SetMax();


        this.SunManager.Init(this.PrevWeather, this.CurrentWeather);
        this.SkyboxManager.Init(this.PrevWeather, this.CurrentWeather);
        this.FogManager.Init(this.PrevWeather, this.CurrentWeather);
        this.RainManager.Init(this.PrevWeather, this.CurrentWeather);
        this.WindManager.Init(this.PrevWeather, this.CurrentWeather);
        this.LightningStrikeManager.Init(this.PrevWeather, this.CurrentWeather);
        this.TemperatureManager.Init(this.PrevWeather, this.CurrentWeather);
        this.AmbientAudioManager.Init(this.PrevWeather, this.CurrentWeather);

        this.DayManager.Init(this.PrevWeather, this.CurrentWeather);


    }
    #endregion

    public void DestroyAll()
    {
        WeatherChangeController.DestroyAll();
        this.RainManager.DestroyAll();
        this.LightningStrikeManager.DestroyAll();
        this.AmbientAudioManager.DestroyAll();
        this.BackroundMusicManager.DestroyAll();
    }
    #region update
    public void LateUpdatePlayerPosition(Vector3 position)
    {
        this.SkyboxManager.LateUpdatePlayerPosition(position);
    }
    #endregion

    #region SaveLoad

    /// <summary>
    /// CurrentWeather is stored as WeatherIDNext, the name that Load reads back into
    /// CurrentWeather.
    /// </summary>
    public SaveWeatherManager Save()
    {

        SaveWeatherManager save = new SaveWeatherManager();

        save.WeatherIDNext = this.CurrentWeather.ID;
        save.WeatherIDPrev = this.PrevWeather.ID;

        save.CurrentYear = CurrentYear;
        save.SaveNTTimerCoolDownTransition = this.ntTimerCDChangeWeather.Save();
        save.SaveRainManager = this.RainManager.Save();
        save.SaveLightingStrikeManager = this.LightningStrikeManager.Save();
        save.SaveWeatherChangeController = WeatherChangeController.Save();
        save.SaveDayManager = this.DayManager.Save();
        save.SaveBackgroundAudioManager = this.BackroundMusicManager.Save();

        return save;
    }

    public void Load(SaveWeatherManager save)
    {
        Log.Writeln(Log.LOAD, "Load Weather: " + save.WeatherIDPrev + " " + save.WeatherIDNext);
        this.CurrentWeather = this.GetWeatherByID(save.WeatherIDNext);
        this.PrevWeather = this.GetWeatherByID(save.WeatherIDPrev);
        // The restored timer lets a transition that was in progress when saving continue from the
        // same point.
        this.ntTimerCDChangeWeather.Load(save.SaveNTTimerCoolDownTransition);
        // A stored year of -1 means the current game year is taken, so the year-passed message is
        // not raised right after loading.
        CurrentYear = save.CurrentYear == -1 ? NTTimeManager.GetYear() : save.CurrentYear;


        this.SunManager.Load(this.PrevWeather, this.CurrentWeather);
        this.SkyboxManager.Load(this.PrevWeather, this.CurrentWeather);
        this.FogManager.Load(this.PrevWeather, this.CurrentWeather);
        this.RainManager.Load(save.SaveRainManager, this.PrevWeather, this.CurrentWeather);
        this.WindManager.Load(this.PrevWeather, this.CurrentWeather);
        this.LightningStrikeManager.Load(save.SaveLightingStrikeManager, this.PrevWeather, this.CurrentWeather);
        this.TemperatureManager.Load(this.PrevWeather, this.CurrentWeather);
        WeatherChangeController.Load(save.SaveWeatherChangeController);
        this.AmbientAudioManager.Load(this.PrevWeather, this.CurrentWeather);

        this.DayManager.Load(save.SaveDayManager, this.PrevWeather, this.CurrentWeather);

        this.BackroundMusicManager.Load(save.SaveBackgroundAudioManager);

        // One update right after loading makes the lights, fog and other systems match the loaded
        // state before the first regular update.
        this.UpdateFromSyncTimeManager(NTTimeManager.GetDayTimeFactor());
    }
    #endregion SaveLoad

    /// <summary>
    /// Weather.Init runs first so that the Min/MaxTemperature values exist before schedule entries
    /// copy them.
    /// </summary>
    public static void LoadWeatherFromInit(ItemWeather itemWeather)
    {
        itemWeather.Weather.Init();

        ItemsWeather.Add(itemWeather.ID, itemWeather);
    }
    #region UpdateFeuerSystem

    /// <summary>
    /// Static and shared by every WeatherManager instance; MainManager.WeatherManager is the
    /// instance it calls back into.
    /// </summary>
    public static WeatherChangeController WeatherChangeController = new WeatherChangeController();

    /// <summary>
    /// Only the server advances the schedule; clients get changes through NTSetWeatherClient and
    /// NTUpdateWeatherChangeEntriesClient.
    /// </summary>
    public static void UpdateWeatherManager()
    {
        if (NTSettings.IsServer())
            WeatherChangeController.UpdateWeatherChangeControllerServer();
    }
    /// <summary>
    /// Runs after all managers have been updated in UpdateFromSyncTimeManager.
    /// </summary>
    void CheckWeatherUpdateServer()
    {
        this.RainManager.CheckWeatherUpdateServer();
        this.DayManager.CheckWeatherUpdateServer();
    }
    public void NTWeatherUpdateClient(NTS_WeatherUpdate nts)
    {
        this.RainManager.NTWeatherUpdateClient(nts);
        this.DayManager.NTWeatherUpdateClient(nts);
    }
    #endregion

    #region weather change

    /// <summary>
    /// Returns null for an unknown id instead of throwing; NTSetWeatherServer checks for this,
    /// while Init and Load pass the result on unchecked.
    /// </summary>
    Weather GetWeatherByID(int id)
    {
        if (!ItemsWeather.ContainsKey(id))
            return null;

        return ItemsWeather[id].Weather;
    }

    /// <summary>
    /// SetMax comes after NTSetWeatherServer, which restarted the timer, so the transition is ended
    /// at once and IsInWeatherTransition reports false.
    /// </summary>
    public bool NTSetWeatherDirectServer(int id)
    {
        this.NTSetWeatherServer(id);
        this.ntTimerCDChangeWeather.SetMax();
        return true;
    }

    /// <summary>
    /// Applies the change locally first and then sends the same packet, so server and clients share
    /// its start stamp, transition length and lightning seed.
    /// </summary>
    public bool NTSetWeatherServer(int id)
    {
        int weatherID = id;
        int seedLightningStrike = Random.Range(int.MinValue, int.MaxValue);

        if (this.GetWeatherByID(id) == null)
            return false;

        NTS_WeatherChange nts = new NTS_WeatherChange();
        nts.WeatherID = weatherID;
        nts.TimeStampStart = NTTimeManager.NTTimeGame;
        nts.TransitionTime = TRANSITIONTIME;
        nts.SeedLightingStrikeManager = seedLightningStrike;

        this.NTSetWeather(nts);
        NetworkWeatherManager.SendWeatherChange(nts);

        Weather weather = this.GetWeatherByID(id);
        // The lightning controller is switched on only when the new weather's
        // LightningStrikeSpawnTime.x is nonzero, and gets TRANSITIONTIME / 2, which is 19.
        AIEventTriggerManager.AIETLightingstrikeController.SetActive(weather.LightningStrikeWeatherInfo.LightningStrikeSpawnTime.x != 0, TRANSITIONTIME / 2);

        return true;
    }

    public void NTSetWeatherClient(NTS_WeatherChange nts)
    {
        this.NTSetWeather(nts);
    }

    /// <summary>
    /// Shared by server and client; a change that arrives mid-transition takes the weather that was
    /// current as the new Prev, and the blend starts over from there.
    /// </summary>
    public void NTSetWeather(NTS_WeatherChange nts)
    {
        this.PrevWeather = this.CurrentWeather;
        this.CurrentWeather = this.GetWeatherByID(nts.WeatherID);

        this.SunManager.SetNewWeather(this.PrevWeather, this.CurrentWeather);
        this.SkyboxManager.SetNewWeather(this.PrevWeather, this.CurrentWeather);
        this.FogManager.SetNewWeather(this.PrevWeather, this.CurrentWeather);
        this.RainManager.SetNewWeather(this.PrevWeather, this.CurrentWeather);
        this.WindManager.SetNewWeather(this.PrevWeather, this.CurrentWeather);
        this.LightningStrikeManager.SetNewWeather(this.PrevWeather, this.CurrentWeather, nts);
        this.TemperatureManager.SetNewWeather(this.PrevWeather, this.CurrentWeather);
        this.AmbientAudioManager.SetNewWeather(this.PrevWeather, this.CurrentWeather);
        this.DayManager.SetNewWeather(this.PrevWeather, this.CurrentWeather);

        // The timer is set from the start stamp carried in the packet, together with the local
        // game time and a length of TransitionTime * 1000.
        this.ntTimerCDChangeWeather.ReInit(nts.TimeStampStart, NTTimeManager.NTTimeGame, (long)(nts.TransitionTime * 1000));
    }

    public void UpdateFromSyncTimeManager(float time)
    {
        this.ntTimerCDChangeWeather.Update();
        // The factor is clamped, so managers never see a value outside 0..1.
        float factor = Mathf.Clamp01(this.ntTimerCDChangeWeather.GetValue01());

        if (this.CurrentWeather.UseSlider)
            time = this.CurrentWeather.Time;

        this.SunManager.UpdateSunManager(time, factor);
        this.SkyboxManager.UpdateSkyboxManager(time, factor);
        this.FogManager.UpdateFogManager(time, factor);
        this.RainManager.UpdateRainManager(time, factor);
        this.WindManager.UpdateWindManager(time, factor);
        // Lightning gets only the time and no blend factor.
        this.LightningStrikeManager.UpdateLightningStrikeManager(time);
        this.TemperatureManager.UpdateTemperatureManager(time, factor);
        this.AmbientAudioManager.UpdateAmbientAudioManager(time, factor);
        this.DayManager.UpdateDayManager(time, factor);
        this.BackroundMusicManager.UpdateValues(time, factor);

        this.CheckWeatherUpdateServer();
        // The year check runs last, after every manager has been updated.
        UpdateYear();
    }

    /// <summary>
    /// The message is logged only when the year differs from the stored one, so each change of year
    /// is announced once.
    /// </summary>
    static void UpdateYear()
    {
        int year = NTTimeManager.GetYear();
        if (CurrentYear == year)
            return;

        CurrentYear = year;
        LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntryAndReplaceValues("ui_ingame_logmsg_year_passed", new string[] { CurrentYear.ToString() }), true, new Color[] { MainManager.Constants.COLOR_LM_GREEN }));
    }
    #endregion

    #region UpdateSizeDependent

    /// <summary>
    /// The phases cover 0.205 + 0.05 + 0.5 + 0.12 = 0.875 of the 0..1 day; times from 0.875 on fall
    /// into the final branch of GetDayNightFactor and return 0.
    /// </summary>
    public static float NIGHTLENGTH = 0.205F;
    public static float SUNRISELENGTH = 0.05F;
    public static float DAYLENGTH = 0.5F;
    public static float SUNSETLENGTH = 0.12F;


    /// <summary>
    /// With the defaults: 0.5 + 0.025 + 0.06 = 0.585, the full day phase plus half of sunrise and
    /// half of sunset.
    /// </summary>
    public static float GETDAYTIMELENGTH()
    {
        return DAYLENGTH + (SUNRISELENGTH / 2) + (SUNSETLENGTH / 2);
    }

    /// <summary>
    /// Ramps 0 to 1 over sunrise and 1 to 0 over sunset; for example, 0.23 gives (0.23 - 0.205) /
    /// 0.05 = 0.5, and 0.815 gives 1 - (0.815 - 0.755) / 0.12 = 0.5.
    /// </summary>
    public static float GetDayNightFactor(float time)
    {
        if (time < NIGHTLENGTH)
            return 0;
        else if (time >= NIGHTLENGTH && time < NIGHTLENGTH + SUNRISELENGTH)
        {
            time -= NIGHTLENGTH;
            return time / SUNRISELENGTH;
        }
        else if (time >= NIGHTLENGTH + SUNRISELENGTH && time < NIGHTLENGTH + SUNRISELENGTH + DAYLENGTH)
        {
            return 1;
        }
        else if (time >= NIGHTLENGTH + SUNRISELENGTH + DAYLENGTH && time < NIGHTLENGTH + SUNRISELENGTH + DAYLENGTH + SUNSETLENGTH)
        {
            time -= NIGHTLENGTH + SUNRISELENGTH + DAYLENGTH;

            return 1 - (time / SUNSETLENGTH);
        }
        else
            return 0;
    }
    #endregion

    #region needed for notification
    public bool IsInWeatherTransition()
    {
        return !this.ntTimerCDChangeWeather.IsMax();
    }
    #endregion

    #region NT
    /// <summary>
    /// Sends each entry's weather ID and its two stamps; the temperature range is not included in
    /// the packet.
    /// </summary>
    public static void NTUpdateWeatherChangeEntriesServer()
    {
        NTS_WeatherUpdateWeatherChangeEntries nts = new NTS_WeatherUpdateWeatherChangeEntries();
        nts.NTS_WeatherChangeEntries = new NTS_WeatherChangeEntry[WeatherChangeController.WeatherChangeEntrys.Count];
        for (int i = 0; i < WeatherChangeController.WeatherChangeEntrys.Count; i++)
        {
            nts.NTS_WeatherChangeEntries[i] = new NTS_WeatherChangeEntry();
            nts.NTS_WeatherChangeEntries[i].WeatherItemID = WeatherChangeController.WeatherChangeEntrys[i].ItemWeather.ID;
            nts.NTS_WeatherChangeEntries[i].TimeStampStart = WeatherChangeController.WeatherChangeEntrys[i].TimeStampStart;
            nts.NTS_WeatherChangeEntries[i].TimeStampEnd = WeatherChangeController.WeatherChangeEntrys[i].TimeStampEnd;
        }

        NetworkWeatherManager.SendWeatherUpdateWeatherChangeEntriesServer(nts);
    }

    public static void NTUpdateWeatherChangeEntriesClient(NTS_WeatherUpdateWeatherChangeEntries nts)
    {
        // The client's schedule is replaced, not merged; an entry ID that is missing from
        // ItemsWeather makes the dictionary lookup throw.
        WeatherChangeController.WeatherChangeEntrys.Clear();

        for (int i = 0; i < nts.NTS_WeatherChangeEntries.Length; i++)
        {
            ItemWeather itemWeather = WeatherManager.ItemsWeather[nts.NTS_WeatherChangeEntries[i].WeatherItemID];
            WeatherChangeController.WeatherChangeEntrys.Add(
                new WeatherChangeController.WeatherChangeEntry()
                {
                    ItemWeather = itemWeather,
                    TimeStampStart = nts.NTS_WeatherChangeEntries[i].TimeStampStart,
                    TimeStampEnd = nts.NTS_WeatherChangeEntries[i].TimeStampEnd,
                    // Not sent: the range follows from the weather, as on the host.
                    Temperature = new Vector2(itemWeather.Weather.TemperatureInfo.MinTemperature, itemWeather.Weather.TemperatureInfo.MaxTemperature)
                });
        }
    }
    #endregion

    #region debug
    public void SetAllSpeeds(float speed)
    {
        this.AmbientAudioManager.SetAllSpeeds(speed);
        this.RainManager.SetAllSpeeds(speed);
    }
    #endregion
}

/// <summary>
/// Keeps the ordered weather schedule: entry 0 is the weather now playing, and each generated entry
/// starts where the previous one ends.
/// </summary>
public class WeatherChangeController
{


    public partial class WeatherChangeEntry
    {
        public ItemWeather ItemWeather;
        public long TimeStampStart;
        public long TimeStampEnd;
        /// <summary>
        /// Forecast temperature range (min, max) of the entry's weather.
        /// </summary>
        public Vector2 Temperature;


        /// <summary>
        /// The lookup throws if the saved ID is not registered, so presets must be loaded before
        /// the save.
        /// </summary>
        public void Load(SaveWeatherChangeController.SaveWeatherChangeEntry save)
        {
            this.ItemWeather = WeatherManager.ItemsWeather[save.WeatherItemID];
            this.TimeStampStart = save.TimeStampStart;
            this.TimeStampEnd = save.TimeStampEnd;
            this.Temperature = save.Temperature;
        }

        public SaveWeatherChangeController.SaveWeatherChangeEntry Save()
        {
            SaveWeatherChangeController.SaveWeatherChangeEntry save = new SaveWeatherChangeController.SaveWeatherChangeEntry();
            save.WeatherItemID = this.ItemWeather.ID;
            save.TimeStampStart = this.TimeStampStart;
            save.TimeStampEnd = this.TimeStampEnd;
            save.Temperature = this.Temperature;

            return save;
        }
    }

    public static Vector2Int WEATHER_RANGE = new Vector2Int(24 * 60 * 1000, 48 * 60 * 1000);

    /// <summary>
    /// 7 * 24 * 60 * 1000 = 10,080,000; entries are appended until the last one ends at or after
    /// the current game time plus this value.
    /// </summary>
    public const long MAX_TIME_RECALCULATE = 7 * 24 * 60 * 1000L;
    public List<WeatherChangeEntry> WeatherChangeEntrys = new List<WeatherChangeEntry>();

    #region save/load
    /// <summary>
    /// Replaces the whole schedule with the saved entries and keeps their saved order.
    /// </summary>
    public void Load(SaveWeatherChangeController save)
    {
        this.WeatherChangeEntrys.Clear();
        for (int i = 0; i < save.SaveWeatherChangeEntries.Count; i++)
        {
            WeatherChangeEntry entry = new WeatherChangeEntry();
            entry.Load(save.SaveWeatherChangeEntries[i]);
            this.WeatherChangeEntrys.Add(entry);
        }
    }

    public SaveWeatherChangeController Save()
    {
        SaveWeatherChangeController save = new SaveWeatherChangeController();
        for (int i = 0; i < this.WeatherChangeEntrys.Count; i++)
        {
            save.SaveWeatherChangeEntries.Add(this.WeatherChangeEntrys[i].Save());
        }

        return save;
    }
    #endregion

    /// <summary>
    /// Generation runs between TRandom.SaveStateAndInitNew with the seed and TRandom.RestoreState,
    /// and passes false so that no network update is sent.
    /// </summary>
    public void UpdateWeatherChangeControllerStart(int randomSeed)
    {
        TRandom.SaveStateAndInitNew(ref randomSeed);
        this.RecreateWeatherEntries(false);
        TRandom.RestoreState();
    }

    /// <summary>
    /// Removes at most one expired entry per call, so if several entries have ended, they are
    /// dropped one per call.
    /// </summary>
    public void UpdateWeatherChangeControllerServer()
    {
        this.RecreateWeatherEntries(true);

        if (this.WeatherChangeEntrys.Count != 0 && this.WeatherChangeEntrys[0].TimeStampEnd < NTTimeManager.NTTimeGame)
        {
            this.WeatherChangeEntrys.RemoveAt(0);

            if (this.WeatherChangeEntrys.Count != 0)
                MainManager.WeatherManager.NTSetWeatherServer(this.WeatherChangeEntrys[0].ItemWeather.ID);

        }
    }

    #region command
    /// <summary>
    /// The forced entry lasts time * 1000 from now, for example time 60 adds 60000; the schedule is
    /// then refilled after it and entry 0 is applied.
    /// </summary>
    public bool NTChangeWeatherDirectServer(int id, float time)
    {
        if (!WeatherManager.ItemsWeather.ContainsKey(id))
            return false;

        this.WeatherChangeEntrys.Clear();

        WeatherChangeEntry entry = new WeatherChangeEntry();
        entry.TimeStampStart = NTTimeManager.NTTimeGame;
        entry.ItemWeather = WeatherManager.ItemsWeather[id];
        entry.TimeStampEnd = entry.TimeStampStart + (long)(time * 1000);
        entry.Temperature = new Vector2(entry.ItemWeather.Weather.TemperatureInfo.MinTemperature, entry.ItemWeather.Weather.TemperatureInfo.MaxTemperature);

        this.WeatherChangeEntrys.Add(entry);

        this.RecreateWeatherEntries(true);

        MainManager.WeatherManager.NTSetWeatherServer(this.WeatherChangeEntrys[0].ItemWeather.ID);

        return true;
    }


    /// <summary>
    /// change weather to specific weather and recaclulate next idle/rainy weather
    /// this is used for commands
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool SetWeatherFromCommand(int id)
    {

        if (!WeatherManager.ItemsWeather.ContainsKey(id))
            return false;

        this.WeatherChangeEntrys.Clear();

        WeatherChangeEntry entry = new WeatherChangeEntry();
        entry.TimeStampStart = NTTimeManager.NTTimeGame;
        entry.ItemWeather = WeatherManager.ItemsWeather[id];
        // The length is drawn between TimeSpan.x * 1000 and TimeSpan.y * 1000; for example, a
        // TimeSpan of (60, 120) gives a value between 60000 and 120000.
        entry.TimeStampEnd = entry.TimeStampStart + TRandom.Range((long)(entry.ItemWeather.TimeSpan.x * 1000), (long)(entry.ItemWeather.TimeSpan.y * 1000));
        entry.Temperature = new Vector2(entry.ItemWeather.Weather.TemperatureInfo.MinTemperature, entry.ItemWeather.Weather.TemperatureInfo.MaxTemperature);

        this.WeatherChangeEntrys.Add(entry);

        this.RecreateWeatherEntries(true);

        MainManager.WeatherManager.NTSetWeatherServer(this.WeatherChangeEntrys[0].ItemWeather.ID);

        return true;
    }
    #endregion

    /// <summary>
    /// With the list empty, RecreateWeatherEntries always creates weather 0 as the first entry, so
    /// index 0 exists when it is applied.
    /// </summary>
    public void DisableEnableWeather()
    {
        this.WeatherChangeEntrys.Clear();

        this.RecreateWeatherEntries(true);

        MainManager.WeatherManager.NTSetWeatherServer(this.WeatherChangeEntrys[0].ItemWeather.ID);
    }

    /// <summary>
    /// recalculate weather entries
    /// for each entry calculate the timelenght and fix it 
    /// if the last entry is not calculated to the MAX_TIME_RECALCULATE value calculate a next idle/rainy wetaher
    /// 
    /// currently its in loop creation up to 100 new entries per call
    /// </summary>
    void RecreateWeatherEntries(bool sendNTUpdate)
    {
        long TimeStampEndMax = NTTimeManager.NTTimeGame + WeatherChangeController.MAX_TIME_RECALCULATE;

        bool newEntry = false;

        // At most 100 entries are added per call; if entries are short and the horizon is not
        // reached, later calls continue filling the schedule.
        for (int i = 0; i < 100; i++)
        {
            WeatherChangeEntry newWeatherEntry = null;

            // An empty list is seeded from the current game time with weather 0; the next check
            // needs a non-empty list, so at most one of the two branches runs in each pass.
            if (this.WeatherChangeEntrys.Count == 0)
            {
                newWeatherEntry = new WeatherChangeEntry();
                newWeatherEntry.TimeStampStart = NTTimeManager.NTTimeGame;
                //make it alwas idle at the beginning
                newWeatherEntry.ItemWeather = WeatherManager.ItemsWeather[0];
            }

            if (this.WeatherChangeEntrys.Count != 0 && this.WeatherChangeEntrys[this.WeatherChangeEntrys.Count - 1].TimeStampEnd < TimeStampEndMax)
            {
                newWeatherEntry = new WeatherChangeEntry();
                newWeatherEntry.TimeStampStart = this.WeatherChangeEntrys[this.WeatherChangeEntrys.Count - 1].TimeStampEnd;
                newWeatherEntry.ItemWeather = TRandom.GetRandomValueOfDictionary<int, ItemWeather>(WeatherManager.ItemsWeather, this.WeatherChangeEntrys[this.WeatherChangeEntrys.Count - 1].ItemWeather.ID);

                //heavy rain need clear weather after
                if (this.WeatherChangeEntrys[this.WeatherChangeEntrys.Count - 1].ItemWeather.ID == 2)
                {
                    newWeatherEntry.ItemWeather = WeatherManager.ItemsWeather[0];
                }
                else if (this.WeatherChangeEntrys[this.WeatherChangeEntrys.Count - 1].ItemWeather.ID == 3)
                {
                    newWeatherEntry.ItemWeather = WeatherManager.ItemsWeather[0];
                }
                else if (this.WeatherChangeEntrys[this.WeatherChangeEntrys.Count - 1].ItemWeather.ID == 1)
                {
                    float randomValue = TRandom.Random01();
                    newWeatherEntry.ItemWeather = WeatherManager.ItemsWeather[0];
                }

                // Forces every appended entry to weather 0; an entry created for an empty list is
                // weather 0 anyway.
                if (DebugSettings.IS_WEATHER_DISABLED)
                    newWeatherEntry.ItemWeather = WeatherManager.ItemsWeather[0];

            }

            if (newWeatherEntry != null)
            {
                // Both branches end here: the length is a random value within the preset's
                // TimeSpan, and the temperature range is copied from the preset's TemperatureInfo.
                newWeatherEntry.TimeStampEnd = newWeatherEntry.TimeStampStart + TRandom.Range((long)(newWeatherEntry.ItemWeather.TimeSpan.x * 1000), (long)(newWeatherEntry.ItemWeather.TimeSpan.y * 1000));
                newWeatherEntry.Temperature = new Vector2(newWeatherEntry.ItemWeather.Weather.TemperatureInfo.MinTemperature, newWeatherEntry.ItemWeather.Weather.TemperatureInfo.MaxTemperature);
                this.WeatherChangeEntrys.Add(newWeatherEntry);
                newEntry = true;
            }
            else
                break;
        }

        // A packet is sent only when something was added and the caller asked for it, which
        // InitManagerOnStart's path does not do.
        if (newEntry && sendNTUpdate)
            WeatherManager.NTUpdateWeatherChangeEntriesServer();
    }

    public void DestroyAll()
    {
        this.WeatherChangeEntrys.Clear();
    }

}


/// <summary>
/// TimeSpan.x and TimeSpan.y bound the random length of a schedule entry after scaling by 1000, and
/// ID is the key in WeatherManager.ItemsWeather.
/// </summary>
[System.Serializable]
public class ItemWeather
{
    [SerializeField] public int ID;
    [SerializeField] public string Title;
    [SerializeField] public Sprite Sprite;

    [SerializeField] public GameObject PrefabWeather;
    [SerializeField] public Weather Weather;
    [SerializeField] public Color ColorPanel;
    [SerializeField] public Vector2 TimeSpan;
}
