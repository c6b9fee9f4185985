/// <summary>
/// Tracks rain and roof cover for a build component; weather effects count only while it is raining
/// and the component has no roof. Every state change, and Load too, pushes that result to the UI
/// icon panel. Init rebuilds the effect controller's weather list.
/// </summary>
public class BCMWeatherController
{
    public BuildComponent buildComponent;

    public bool IsRaining { get; private set; }

    public bool IsUnderRoof { get; private set; }

    public void Init(BuildComponent b)
    {
        this.buildComponent = b;
        this.buildComponent.BCM.BCMEffectTypeController.RecalcualteEffectTypesWeather();
    }

    public void Load(SaveBCMWeatherController save)
    {
        this.IsRaining = save.IsActiveRain;
        // IsUnderRoof is restored from the saved IsInRain field, matching Save.
        this.IsUnderRoof = save.IsInRain;
        this.buildComponent.BCM.UIIconFuelRequiredPanelScript.SetIsInRain(this.IsActive());
    }

    public SaveBCMWeatherController Save()
    {
        return new SaveBCMWeatherController
        {
            IsActiveRain = this.IsRaining,
            IsInRain = this.IsUnderRoof
        };
    }

    public void SetRaining(bool value)
    {
        this.IsRaining = value;
        this.buildComponent.BCM.UIIconFuelRequiredPanelScript.SetIsInRain(this.IsActive());
    }

    public void SetUnderRoof(bool value)
    {
        this.IsUnderRoof = value;
        this.buildComponent.BCM.UIIconFuelRequiredPanelScript.SetIsInRain(this.IsActive());
    }

    public bool IsActive()
    {
        return !this.IsUnderRoof && this.IsRaining;
    }
}
