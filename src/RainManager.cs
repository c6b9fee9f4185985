/*
 * Blends rain between the previous and next weather by time of day and transition factor, then
 * drives the rain particles, material colors and rain sound from the result. UpdateValues sets the
 * controller's rate and colors before running its update, so the simulation uses this frame's
 * density. IsRaining is a separate networked flag. The server flips it when it disagrees with the
 * audible rain volume, and server and client messages both go through one handler that notifies
 * other game systems.
 */
using UnityEngine;

public class RainManager : MonoBehaviour
{
    [SerializeField] public RainController RainController;

    public RainColorInfo RainColorInfoPrev;
    public RainColorInfo RainColorInfoNext;

    public Color RainColor;
    public float RainDensity;

    [SerializeField] private AudioSource AudioSourceRain = default(AudioSource);
    [SerializeField] public AudioClip AudioClipRain = default(AudioClip);

    [SerializeField] public float Volume = 0.65f;

    private float rainVolume;
    public bool IsRaining { get; private set; }

    /// <summary>
    /// Init also builds the particle pool; Load only restores the rate and flag and reassigns the
    /// weathers.
    /// </summary>
    public void Init(Weather weatherPrev, Weather weatherNext)
    {
        this.RainController.Init();

        this.RainColorInfoPrev = weatherPrev.RainColorInfo;
        this.RainColorInfoNext = weatherNext.RainColorInfo;

        this.InitAudioSource();
    }

    private void InitAudioSource()
    {
        this.AudioSourceRain.clip = this.AudioClipRain;
        this.AudioSourceRain.volume = 0;
    }

    public SaveRainManager Save()
    {
        SaveRainManager save = this.RainController.Save();
        save.IsRaining = this.IsRaining;

        return save;
    }

    /// <summary>
    /// Restores IsRaining directly, without the notifications NTWeatherUpdate sends.
    /// </summary>
    public void Load(SaveRainManager save, Weather weatherPrev, Weather weatherNext)
    {
        this.RainColorInfoPrev = weatherPrev.RainColorInfo;
        this.RainColorInfoNext = weatherNext.RainColorInfo;

        this.RainController.Load(save);
        this.IsRaining = save.IsRaining;

        this.InitAudioSource();
    }

    /// <summary>
    /// Silences the rain sound and clears all particles; the next UpdateValues recomputes volume
    /// and rate from the weathers.
    /// </summary>
    public void DestroyAll()
    {
        this.rainVolume = 0;
        this.AudioSourceRain.volume = this.rainVolume * this.Volume * AudioManager.GetEffectVolume();

        this.RainController.Clear();
    }

    public void SetNewWeather(Weather weatherPrev, Weather weatherNext)
    {
        this.RainColorInfoPrev = weatherPrev.RainColorInfo;
        this.RainColorInfoNext = weatherNext.RainColorInfo;
    }

    //CALL
    public void UpdateRainManager(float time, float factor)
    {
        this.UpdateValues(time, factor);
    }

    //CALL
    public void UpdateValues(float time, float factor)
    {
        // Before the scene is loaded nothing is evaluated, so rate, colors and volume keep their
        // last values.
        if (!NTSettings.IS_SCENE_LOADED)
        {
            return;
        }

        Color prevColor = this.RainColorInfoPrev.DSRainColor.Evaluate(time);
        Color nextColor = this.RainColorInfoNext.DSRainColor.Evaluate(time);

        // A fully transparent end is replaced by the other end, so the blend never fades through
        // an invisible color: prev alpha 0 yields the next color for any factor.
        this.RainColor = Color.Lerp(prevColor.a == 0 ? nextColor : prevColor, nextColor.a == 0 ? prevColor : nextColor, factor);

        float prevRain = this.RainColorInfoPrev.DSRainDensity.Evaluate(time);
        float nextRain = this.RainColorInfoNext.DSRainDensity.Evaluate(time);

        if (prevRain == 0 && nextRain == 0)
        {
            this.RainDensity = 0;
            this.rainVolume = 0;
        }
        else if (prevRain == 0)
        {
            //Есть дождь
            this.RainDensity = Mathf.Lerp(prevRain, nextRain, Mathf.Clamp01(factor - 0.5f) * 2f);
            // Rain starting: nothing for factor ≤ 0.5, then full at 1; e.g. factor 0.75 gives half
            // the next density and volume 0.5.
            this.rainVolume = Mathf.Clamp01(factor - 0.5f) * 2f;
        }
        else if (nextRain == 0)
        {
            // Rain stopping: gone by factor 2/3; e.g. factor 0.5 gives 0.75, leaving 25% of
            // prevRain and volume 0.25.
            this.RainDensity = Mathf.Lerp(prevRain, nextRain, Mathf.Clamp01(factor * 1.5f));
            this.rainVolume = 1 - Mathf.Clamp01(factor * 1.5f);
        }
        else
        {
            this.RainDensity = Mathf.Lerp(prevRain, nextRain, factor);
            this.rainVolume = 1;
        }

        this.AudioSourceRain.volume = this.rainVolume * this.Volume * AudioManager.GetEffectVolume();

        // Truncated to int, so densities below 1 mean no spawning.
        this.RainController.RateOverTime = (int)RainDensity;

        this.RainController.MaterialDrops.SetColor("_Color", this.RainColor);
        this.RainController.MaterialSplash0.SetColor("_Color", this.RainColor);
        this.RainController.MaterialSplash1.SetColor("_Color", this.RainColor);

        // Runs last so the particles use this frame's rate.
        this.RainController.UpdateRainController();
    }

    public void CheckWeatherUpdateServer()
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        // The server publishes a change only when IsRaining disagrees with whether rain is audible
        // (volume > 0).
        if (this.IsRaining && this.rainVolume > 0)
        {
            return;
        }

        if (!this.IsRaining && this.rainVolume <= 0)
        {
            return;
        }

        NTS_WeatherUpdate nts = new NTS_WeatherUpdate()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            IsRaining = this.rainVolume > 0
        };

        // Applied locally first, then broadcast with the game time stamp.
        this.NTWeatherUpdate(nts);
        NetworkWeatherManager.SendWeatherUpdateServer(nts);
    }

    public void NTWeatherUpdateClient(NTS_WeatherUpdate nts)
    {
        this.NTWeatherUpdate(nts);
    }

    private void NTWeatherUpdate(NTS_WeatherUpdate nts)
    {
        // Repeated states are ignored, so dependent systems are notified only on actual changes.
        if (this.IsRaining == nts.IsRaining)
        {
            return;
        }

        Log.Writeln(Log.INFO, "Weather Update - IsRaining: " + nts.IsRaining);

        this.IsRaining = nts.IsRaining;

        BuildWeatherManager.SetRaining(this.IsRaining);

        AIEventTriggerManager.SetRaining(this.IsRaining);

        NpcTraitManager.RecalculateOnRainChange(nts.TimeStamp);
    }

    /// <summary>
    /// Speed 0 pauses the rain sound; any other speed starts it when it is not already playing.
    /// </summary>
    public void SetAllSpeeds(float speed)
    {
        if (speed == 0)
        {
            this.AudioSourceRain.Pause();
        }
        else if (!this.AudioSourceRain.isPlaying)
        {
            this.AudioSourceRain.Play();
        }
    }
}
