/*
 * Blends per-weather lighting and temperature data between a previous and a next weather and
 * pushes the result into the scene. WeatherManager hands each manager the two Weather objects
 * through Init, Load or SetNewWeather, then calls its update method with a time value and a blend
 * factor. SunManager evaluates each day-section value at that time for both weathers, lerps by the
 * factor, writes the result to its Light and optionally to RenderSettings ambient, and turns the
 * light. TemperatureManager blends a temperature curve the same way into a shared static value,
 * which the static helpers format in the chosen unit.
 */
using UnityEngine;

public partial class SunManager : MonoBehaviour
{
    [SerializeField] AnimationCurve animationCurveSunRotation;
    /// <summary>
    /// Remaps the incoming time before it becomes a rotation angle, so the sun's path need not be
    /// linear over the day.
    /// </summary>
    [SerializeField] DaySectionSunRotation dsSunRoation;
    /// <summary>
    /// Receives color, intensity and rotation on every UpdateSunManager call, so it must be
    /// assigned before the first update.
    /// </summary>
    [SerializeField] public Light SunLight;

    /// <summary>
    /// The blend runs from Prev at factor 0 to Next at factor 1; both must be set before
    /// UpdateSunManager runs, because CalculateLights dereferences them.
    /// </summary>
    public SunColorInfo SunColorInfoPrev;
    public SunColorInfo SunColorInfoNext;

    /// <summary>
    /// The Current fields are outputs, overwritten on every update; CurrentSolarGeneratorIntensity
    /// is computed here but is not applied to any light in this class.
    /// </summary>
    public Color CurrentSunColor;
    public float CurrentSunItensity;

    public Color CurrentAmbientColor;
    public float AmbientMultiplierSky;
    public float AmbientMultiplierEquator;

    public float CurrentSunAmbientIntensity;
    /// <summary>
    /// When false, the light is still driven but RenderSettings ambient values are left as they
    /// are.
    /// </summary>
    [SerializeField] public bool IsGenerateAmbient = true;

    public float CurrentSolarGeneratorIntensity;

    #region public methods

    /// <summary>
    /// Init, Load and SetNewWeather make the same assignment; WeatherManager calls them at start,
    /// after a save is loaded, and when a weather change begins.
    /// </summary>
    public void Init(Weather weatherPrev, Weather weatherNext)
    {
        this.SunColorInfoPrev = weatherPrev.SunColorInfo;
        this.SunColorInfoNext = weatherNext.SunColorInfo;
    }

    public void Load(Weather weatherPrev, Weather weatherNext)
    {
        this.SunColorInfoPrev = weatherPrev.SunColorInfo;
        this.SunColorInfoNext = weatherNext.SunColorInfo;
    }

    public void SetNewWeather(Weather weatherPrev, Weather weatherNext)
    {
        this.SunColorInfoPrev = weatherPrev.SunColorInfo;
        this.SunColorInfoNext = weatherNext.SunColorInfo;
    }

    /// <summary>
    /// Lights are computed before rotation, but the two steps share no state, so their order does
    /// not change the result.
    /// </summary>
    public void UpdateSunManager(float time, float factor)
    {
        this.CalculateLights(time, factor);
        this.CalculateSunRotation(time);
    }
    #endregion

    /// <summary>
    /// Each value is Lerp(prev.Evaluate(time), next.Evaluate(time), factor); for example, prev
    /// intensity 1.0 and next 0.4 at factor 0.5 give 0.7, and Unity clamps the factor to 0..1.
    /// </summary>
    private void CalculateLights(float time, float factor)
    {
        this.CurrentSunColor = Color.Lerp(this.SunColorInfoPrev.DSSunColor.Evaluate(time), this.SunColorInfoNext.DSSunColor.Evaluate(time), factor);
        this.CurrentSunItensity = Mathf.Lerp(this.SunColorInfoPrev.DSSunItensity.Evaluate(time), this.SunColorInfoNext.DSSunItensity.Evaluate(time), factor);

        this.CurrentAmbientColor = Color.Lerp(this.SunColorInfoPrev.DSAmbientColor.Evaluate(time), this.SunColorInfoNext.DSAmbientColor.Evaluate(time), factor);
        // The multipliers are plain floats, so they blend only by factor and do not vary with
        // time.
        this.AmbientMultiplierSky = Mathf.Lerp(this.SunColorInfoPrev.AmbientMultiplierSky, this.SunColorInfoNext.AmbientMultiplierSky, factor);
        this.AmbientMultiplierEquator = Mathf.Lerp(this.SunColorInfoPrev.AmbientMultiplierEquator, this.SunColorInfoNext.AmbientMultiplierEquator, factor);
        this.CurrentSunAmbientIntensity = Mathf.Lerp(this.SunColorInfoPrev.DSSunAmbientIntensity.Evaluate(time), this.SunColorInfoNext.DSSunAmbientIntensity.Evaluate(time), factor);

        this.CurrentSolarGeneratorIntensity = Mathf.Lerp(this.SunColorInfoPrev.DSSolarGeneratorIntensity.Evaluate(time), this.SunColorInfoNext.DSSolarGeneratorIntensity.Evaluate(time), factor);

        this.SunLight.intensity = this.CurrentSunItensity;
        this.SunLight.color = this.CurrentSunColor;

        // Ambient intensity and the three gradient colors are all derived from the single blended
        // ambient color, each scaled by a blended multiplier.
        if (this.IsGenerateAmbient)
        {
            RenderSettings.ambientIntensity = this.CurrentSunAmbientIntensity;
            RenderSettings.ambientGroundColor = this.CurrentAmbientColor * AmbientMultiplierSky;
            RenderSettings.ambientEquatorColor = this.CurrentAmbientColor * AmbientMultiplierEquator;
            RenderSettings.ambientSkyColor = this.CurrentAmbientColor * AmbientMultiplierSky;
        }
    }

    /// <summary>
    /// Axis of the sun's daily turn; around x, 90 degrees points the light straight down at noon.
    /// </summary>
    [SerializeField]
    private Vector3 sunRotationVector = Vector3.right;

    /// <summary>
    /// With the remapped value t, the angle is t * 360 - 90: t = 0 gives -90, t = 0.25 gives 0 and
    /// t = 0.5 gives 90 degrees about sunRotationVector.
    /// </summary>
    private void CalculateSunRotation(float time)
    {
        time = this.dsSunRoation.Evaluate(time);
        Quaternion quat = Quaternion.AngleAxis(time * 360 - 90, sunRotationVector);
        this.SunLight.transform.rotation = quat;
    }
}

/// <summary>
/// Per-weather lighting data; CalculateLights reads the DS fields and the two multipliers, which
/// default to 0.95 and 1.065 when not set in the inspector.
/// </summary>
[System.Serializable]
public class SunColorInfo
{

    [SerializeField] public Gradient SunColor;
    [SerializeField] public AnimationCurve SunItensity;
    [SerializeField] public AnimationCurve SunAmbientIntensity;

    [SerializeField] public DaySectionColor DSSunColor;
    [SerializeField] public DaySectionFloat DSSunItensity;

    [SerializeField] public DaySectionColor DSAmbientColor;
    [SerializeField] public DaySectionFloat DSSunAmbientIntensity;
    [SerializeField] public DaySectionFloat DSSolarGeneratorIntensity;
    [SerializeField] public float AmbientMultiplierSky = 0.95f;
    [SerializeField] public float AmbientMultiplierEquator = 1.065f;
}

/// <summary>
/// The blended temperature lives in the static GlobalTemperature, so the static format helpers need
/// no instance; the value is treated as Celsius and converted only when it is formatted.
/// </summary>
public class TemperatureManager : MonoBehaviour
{
    public static float GlobalTemperature = 0;

    public TemperatureInfo TemperatureInfoPrev;
    public TemperatureInfo TemperatureInfoNext;

    #region public methods

    public void Init(Weather weatherPrev, Weather weatherNext)
    {
        this.TemperatureInfoPrev = weatherPrev.TemperatureInfo;
        this.TemperatureInfoNext = weatherNext.TemperatureInfo;
    }

    public void Load(Weather weatherPrev, Weather weatherNext)
    {
        this.TemperatureInfoPrev = weatherPrev.TemperatureInfo;
        this.TemperatureInfoNext = weatherNext.TemperatureInfo;
    }

    public void SetNewWeather(Weather weatherPrev, Weather weatherNext)
    {
        this.TemperatureInfoPrev = weatherPrev.TemperatureInfo;
        this.TemperatureInfoNext = weatherNext.TemperatureInfo;
    }

    public void UpdateTemperatureManager(float time, float factor)
    {
        this.UpdateValues(time, factor);
    }

    /// <summary>
    /// Example: the prev curve gives 10 and the next curve gives 20 at this time; factor 0.25 sets
    /// GlobalTemperature to 12.5.
    /// </summary>
    public void UpdateValues(float time, float factor)
    {
        GlobalTemperature = Mathf.Lerp(this.TemperatureInfoPrev.TemperatureValue.Evaluate(time), this.TemperatureInfoNext.TemperatureValue.Evaluate(time), factor);
    }

    #endregion

    /// <summary>
    /// "#" rounds to a whole number (21.46 becomes "21"), while GetGlobalTemperatureMsg's "#.#"
    /// keeps at most one decimal ("21.5").
    /// </summary>
    public static string GetGlobalTemperatureSingleMsg()
    {
        return GetMappedValue(GlobalTemperature).ToString("#") + GetTemperaturString();
    }
    public static string GetGlobalTemperatureMsg()
    {
        return GetMappedValue(GlobalTemperature).ToString("#.#") + GetTemperaturString();
    }
    /// <summary>
    /// Any mode other than Celsius or Fahrenheit falls through to "K".
    /// </summary>
    public static string GetTemperaturString()
    {
        if (Settings.TEMPERATURE_MODE == Settings.TEMPERATUREMODE.CELSIUS)
            return "°C";
        else if (Settings.TEMPERATURE_MODE == Settings.TEMPERATUREMODE.FAHRENHEIT)
            return "°F";
        else
            return "K";
    }

    /// <summary>
    /// The int cast truncates after conversion: 21 in Fahrenheit mode is 69.8 and shows as "69°F".
    /// </summary>
    public static string GetMappedTemperatureString(int value)
    {
        return (int)GetMappedValue(value) + GetTemperaturString();
    }

    /// <summary>
    /// "0.#" always keeps the leading digit, so 0.4 shows as "0.4"; the unit suffix is added once,
    /// after the second value.
    /// </summary>
    public static string GetTemperatureStringBetween(float v0, float v1, bool withSpace = false)
    {
        return GetMappedValue(v0).ToString("0.#") + (withSpace ? " - " : "-") + GetMappedValue(v1).ToString("0.#") + GetTemperaturString();
    }

    /// <summary>
    /// Example: 20 returns 20 in Celsius mode, 20 * 1.8 + 32 = 68 in Fahrenheit mode, and 293.15
    /// otherwise.
    /// </summary>
    static float GetMappedValue(float celcius)
    {
        if (Settings.TEMPERATURE_MODE == Settings.TEMPERATUREMODE.CELSIUS)
            return celcius;
        else if (Settings.TEMPERATURE_MODE == Settings.TEMPERATUREMODE.FAHRENHEIT)
            return celcius * 1.8f + 32; //its farenheit
        else
            return celcius + 273.15f;//its kelvin
    }


}

/// <summary>
/// Min and MaxTemperature stay at their serialized values until Init fills them from
/// TemperatureValue through the Tools helpers.
/// </summary>
[System.Serializable]
public class TemperatureInfo
{
    [SerializeField] public AnimationCurve TemperatureValue;
    public float MinTemperature;
    public float MaxTemperature;

    /// <summary>
    /// Must run before any WeatherChangeEntry copies Min/MaxTemperature;
    /// WeatherManager.LoadWeatherFromInit calls it, through Weather.Init, before registering the
    /// weather.
    /// </summary>
    public void Init()
    {
        this.MinTemperature = Tools.GetLowestKeyValueOfAnimaltionCurve(this.TemperatureValue);
        this.MaxTemperature = Tools.GetHighestKeyValueOfAnimaltionCurve(this.TemperatureValue);
    }
}


/// <summary>
/// One weather preset that bundles the per-system data each manager reads; WeatherManager switches
/// presets by handing pairs of them to the managers.
/// </summary>
public class Weather : MonoBehaviour
{
    [SerializeField] public int ID;

    [SerializeField] public SunColorInfo SunColorInfo;
    [SerializeField] public SkyBoxColorInfo SkyBoxColorInfo;
    [SerializeField] public FogColorInfo FogColorInfo;
    [SerializeField] public RainColorInfo RainColorInfo;
    [SerializeField] public AmbientAudioInfo AmbientAudioInfo;
    [SerializeField] public LightningStrikeWeatherInfo LightningStrikeWeatherInfo;
    [SerializeField] public WindColorInfo WindColorInfo;
    [SerializeField] public WindBendFactorInfo WindBendFactorInfo;
    [SerializeField] public TemperatureInfo TemperatureInfo;
    /// <summary>
    /// When UseSlider is true on the current weather, UpdateFromSyncTimeManager replaces the synced
    /// time with this fixed value, freezing every manager at that point of the day.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)] public float Time;
    [SerializeField] public bool UseSlider = true;
    #region public methods

    public void Init()
    {
        this.TemperatureInfo.Init();
    }
    #endregion
}
