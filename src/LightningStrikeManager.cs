/*
 * Runs the weather's lightning. A spawn timer based on network game time fires sky flashes at
 * random points over the terrain, each with an optional sound from the next weather's list.
 * SpawnLightingStrike plays a ground bolt with its sound and lights up nearby solar generators.
 * Weather changes and loads reinitialise the timer from the next weather's sky interval and copy
 * its ground-strike interval into AIDifficultyManager. Save and Load pass the timer's seed,
 * trigger time and interval through SaveLightingStrikeManager.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class LightningStrikeManager : MonoBehaviour
{
    public static float LIGHTNINGSTRIKE_DAMAGE = 250;
    public static int LIGHTNINGSTRIKE_AFFECTBC_COUNT = 8;
    public static float LIGHTNINGSTRIKE_OVERPOWERD_TIME = 150;

    [SerializeField]
    public LightningStrikeSky LightningStrikeSky;

    [SerializeField]
    public LightningStrike LightningStrike;

    /// <summary>
    /// Current is set only by Init and Load; SetNewWeather updates Prev and Next.
    /// </summary>
    public LightningStrikeWeatherInfo LightningStrikeWeatherInfoCurrent;
    public LightningStrikeWeatherInfo LightningStrikeWeatherInfoPrev;
    public LightningStrikeWeatherInfo LightningStrikeWeatherInfoNext;

    [SerializeField]
    public PSIAudioInfo PSIAudioInfoLightningStrike = new PSIAudioInfo();
    [SerializeField]
    public List<string> AudioClipKeysLightningStrike = new List<string>();

    private LightingStrikeSpawnTimer lightingStrikeSpawnTimer = new LightingStrikeSpawnTimer();

    public void Init(Weather weatherPrev, Weather weatherNext)
    {
        LightningStrikeWeatherInfoCurrent = weatherPrev.LightningStrikeWeatherInfo;
        LightningStrikeWeatherInfoPrev = weatherPrev.LightningStrikeWeatherInfo;
        LightningStrikeWeatherInfoNext = weatherNext.LightningStrikeWeatherInfo;
    }

    public SaveLightingStrikeManager Save()
    {
        SaveLightingStrikeManager save = new SaveLightingStrikeManager()
        {
           
        };
        lightingStrikeSpawnTimer.Save(save);
        return save;
    }
    public void Load(SaveLightingStrikeManager save, Weather weatherPrev, Weather weatherNext)
    {
        LightningStrikeWeatherInfoCurrent = weatherPrev.LightningStrikeWeatherInfo;
        LightningStrikeWeatherInfoPrev = weatherPrev.LightningStrikeWeatherInfo;
        LightningStrikeWeatherInfoNext = weatherNext.LightningStrikeWeatherInfo;
        // The saved seed, trigger time and interval overwrite what this ReInit set.
        lightingStrikeSpawnTimer.ReInit(0, 0, LightningStrikeWeatherInfoNext.LightningStrikeSkySpawnTime);
        lightingStrikeSpawnTimer.Load(save);
        AIDifficultyManager.LIGHTINGSTRIKE_SPAWN_RATE = LightningStrikeWeatherInfoNext.LightningStrikeSpawnTime;
    }

    public void SetNewWeather(Weather weatherPrev, Weather weatherNext, NTS_WeatherChange nts)
    {
        LightningStrikeWeatherInfoPrev = weatherPrev.LightningStrikeWeatherInfo;
        LightningStrikeWeatherInfoNext = weatherNext.LightningStrikeWeatherInfo;
        // Flashes for the new weather start one random gap after the transition ends. With
        // TimeStampStart 60000 and a 30-second transition, the base is 90000, in the same
        // milliseconds as NTTimeGame.
        lightingStrikeSpawnTimer.ReInit(nts.SeedLightingStrikeManager, nts.TimeStampStart + (long)(nts.TransitionTime * 1000), LightningStrikeWeatherInfoNext.LightningStrikeSkySpawnTime);
        AIDifficultyManager.LIGHTINGSTRIKE_SPAWN_RATE = LightningStrikeWeatherInfoNext.LightningStrikeSpawnTime;
    }

    public void DestroyAll()
    {
        // An interval of (0, 0) makes the timer's Update return false, so no sky flashes occur
        // until the next ReInit.
        lightingStrikeSpawnTimer.ReInit(0, 0,new Vector2(0,0));
    }

    public void UpdateLightningStrikeManager(float time)
    {
        if (!NTSettings.IS_SCENE_LOADED)
        {
            return;
        }
        if (lightingStrikeSpawnTimer.Update())
        {
            // A 16-unit margin keeps each flash inside the terrain's x and z, at height 80.
            float addter = 16;
            Vector3 position = new Vector3
                (
                UnityEngine.Random.Range(addter, MainManager.TerrainManager.TerrainBlocksSize.x - addter),
                80,
                UnityEngine.Random.Range(addter, MainManager.TerrainManager.TerrainBlocksSize.z - addter)
                );
            int seed = 0;
            // Spawn uses this value as its curve index, so 0 always picks the first curve.
            LightningStrikeSky.Spawn(position, seed);
            // A weather with no sky sound keys flashes silently.
            if(LightningStrikeWeatherInfoNext.AudioClipKeysSky.Count != 0)
            {
                TAudioClip t = AudioManager.GetTAudioClipByKey(TRandom.GetRandomValueOfList(LightningStrikeWeatherInfoNext.AudioClipKeysSky));
                AudioManager.PlayTAudioClipGlobal(t, LightningStrikeWeatherInfoNext.PSIAudioInfoSky);
            }
        }
        // This runs on every call, so a flash already under way keeps fading even when no new one
        // fires.
        LightningStrikeSky.UpdateLightningStrikeSky();
    }

    public void SpawnLightingStrike(Vector3 position, int seed)
    {
        LightningStrike.transform.position = position;
        LightningStrike.Trigger(seed);

        // The sound plays at the bolt's position, after the bolt has been moved there.
        TAudioClip t = AudioManager.GetTAudioClipByKey(TRandom.GetRandomValueOfList(AudioClipKeysLightningStrike));
        AudioManager.PlayTAudioClipAt(t, PSIAudioInfoLightningStrike, LightningStrike.transform.position,false);

        SpawnPowerEffect(position);
    }

    /// <summary>
    /// Every solar generator gets a value from its distance d: (1 − d/35)·0.9, clamped to 0–1. That
    /// gives 0.9 at d 0, 0.45 at d 17.5 and 0 from 35 on.
    /// </summary>
    private void SpawnPowerEffect(Vector3 position)
    {
        foreach (BuildComponentPowerSolarGenerator b in MainManager.BuildingManager.BuildComponentsSolarGenerator)
        {
            float distance = Vector3.Distance(b.BuildComponentStatusController.GetAimMiddlePosition(), position);
            b.SetLightingEnabled(Mathf.Clamp01((1- distance / 35) * 0.9f));
        }
    }



    private partial class LightingStrikeSpawnTimer
    {
        /// <summary>
        /// Seed for the gap draws, passed by ref to TRandom.SaveStateAndInitNew.
        /// </summary>
        private int currentSeed;
        /// <summary>
        /// Network game time, in milliseconds, at which the next flash fires.
        /// </summary>
        private long timeTrigger;
        /// <summary>
        /// Seconds between sky flashes (min, max); (0, 0) switches them off.
        /// </summary>
        private Vector2 spawnTime;

        public void ReInit(int seed, long timeStampStart, Vector2 spawnTime)
        {
            currentSeed = seed;
            this.spawnTime = spawnTime;
            // The gap is a random number of seconds from spawnTime, times 1000. For example, (5,
            // 15) with a start of 0 gives a trigger between 5000 and 15000.
            timeTrigger = timeStampStart + (long)(TRandom.Range(spawnTime.x, spawnTime.y) * 1000);
        }

        public void Save(SaveLightingStrikeManager save)
        {
            save.CurrentSeed = currentSeed;
            save.TimeTigger = timeTrigger;
            save.SpawnTime = spawnTime;
        }

        public void Load(SaveLightingStrikeManager save)
        {
            currentSeed = save.CurrentSeed;
            timeTrigger = save.TimeTigger;
            spawnTime = save.SpawnTime;
        }

        /// <summary>
        /// Fires at most once per call. The next gap is added to the old trigger, not to the
        /// current time, so after a long stall it fires on consecutive calls until it catches up.
        /// </summary>
        public bool Update()
        {
            if(spawnTime.x == 0 && spawnTime.y == 0)
            {
                return false;
            }
            if (NTTimeManager.NTTimeGame >= timeTrigger)
            {
                // The gap is drawn with the stored seed, and the previous random state is restored
                // afterwards.
                TRandom.SaveStateAndInitNew(ref currentSeed);
                timeTrigger += (long)(TRandom.Range(spawnTime.x, spawnTime.y) * 1000);
                TRandom.RestoreState();
                return true;
            }
            return false;
        }
    }
}

[System.Serializable]
public partial class LightningStrikeWeatherInfo
{
    /// <summary>
    /// Integer interval for sky flashes, handed to the spawn timer as its spawnTime.
    /// </summary>
    [SerializeField]
    public Vector2Int LightningStrikeSkySpawnTime;
    /// <summary>
    /// Seconds between ground strikes (min, max); x of 0 means the weather has none.
    /// </summary>
    [SerializeField]
    public Vector2 LightningStrikeSpawnTime;
    /// <summary>
    /// Sound settings and clip keys for the sky flash; an empty key list means no sound.
    /// </summary>
    [SerializeField]
    public PSIAudioInfo PSIAudioInfoSky = new PSIAudioInfo();
    [SerializeField]
    public List<string> AudioClipKeysSky = new List<string>();
}
