/*
 * Drives a solar generator building: each frame it tilts the panel toward the sun, moves the
 * stabilizer parts to match, and sets the generator's power output from sun intensity and panel
 * shading. UpdateRotation turns the sun light's direction into a clamped tilt angle,
 * UpdateAnimation turns that angle into transform changes, and UpdateValues averages the shadow
 * factors of the solar-panel effects, smooths the result and hands MaxProducingUnits times the
 * final factor to the power generator controller. A lightning timer can raise that factor to a
 * floor for a while. InitBCMs must run before UpdateValues, because it fills the panel list and
 * caches the controller that UpdateValues reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentPowerSolarGenerator : BuildComponentPowerGenerator
{
	//-------------------------------------------------------------------------
	// Public Serialize Fields
	//-------------------------------------------------------------------------
	[SerializeField]
	public Transform TransformSolarPanelX;
	/// <summary>
	/// The four stabilizers are moved only along local Y by UpdateAnimation, each up or down
	/// depending on RotationType, by at most MAX_STABILIZER_SHIFT at full tilt.
	/// </summary>
	[SerializeField]
	public Transform TransformStabilizer00;
	[SerializeField]
	public Transform TransformStabilizer01;
	[SerializeField]
	public Transform TransformStabilizer02;
	[SerializeField]
	public Transform TransformStabilizer03;

	//-------------------------------------------------------------------------
	// Serialize Fields
	//-------------------------------------------------------------------------
	[SerializeField]
	private BCMPowerGeneratorController bcmPowerGeneratorController;

	//-------------------------------------------------------------------------
	// Public Static Fields
	//-------------------------------------------------------------------------
	public static float MAX_STABILIZER_SHIFT = 0.145f;

	//-------------------------------------------------------------------------
	// Fields
	//-------------------------------------------------------------------------
	[SerializeField]
	public float MAX_XZ_SINGLE_ROTATION = 24f;

	//-------------------------------------------------------------------------
	// Private (not Timer) Fields
	//-------------------------------------------------------------------------
	[SerializeField]
	private List<BCMEffectSolarPanel> bcmEffectsSolarPanels = new List<BCMEffectSolarPanel>();

	/// <summary>
	/// Scales the lightning timer value into a floor for FinalFactorCurrent: with 0.8 and a timer
	/// value of 1, output stays at 80% of MaxProducingUnits or more. SetLightingEnabled overwrites
	/// it.
	/// </summary>
	[SerializeField]
	private float maxFromStrike = 0.8f;
	
	/// <summary>
	/// Lightning pulse timer; it is advanced at the end of each Update, and UpdateValues reads its
	/// current value.
	/// </summary>
	[SerializeField]
	private NTTimerUpDown ntTimerUpDownLightning = new NTTimerUpDown(3f, 3f, NTTimerUpDown.MODE.UPDOWN1);

    /// <summary>
    /// Tilt in degrees, within plus or minus MAX_XZ_SINGLE_ROTATION. UpdateRotation sets both
    /// values to the same angle, so there is no smoothing between them.
    /// </summary>
    public float RotationCurrent;
	public float RotationWant;
	public float LightItensity;
	/// <summary>
	/// Average ShadowFactor of all solar-panel effects; the current value eases toward the wanted
	/// one.
	/// </summary>
	public float PanelsInShadowCurrent;
	public float PanelsInShadowWant;
	/// <summary>
	/// Wanted factor is LightItensity times PanelsInShadowCurrent; the current factor eases toward
	/// it and is the fraction of MaxProducingUnits that gets produced.
	/// </summary>
	public float FinalFactorCurrent;
	public float FinalFactorWant;
	//-------------------------------------------------------------------------
	// Constructor
	//-------------------------------------------------------------------------
    public BuildComponentPowerSolarGenerator()
    {

    }

    //-------------------------------------------------------------------------
    // Public Init / Load / Save
    //-------------------------------------------------------------------------

    public void Load(SaveBuildComponentSolarGenerator save)
    {
        // Restores the smoothed values as saved, so output resumes from the stored
        // FinalFactorCurrent and not from a fresh snap.
        this.RotationCurrent = save.RotationCurrent;
		this.RotationWant = save.RotationWant;
		this.LightItensity = save.LightItensity;
		//=========== Solar
		this.PanelsInShadowCurrent = save.PanelsInShadowCurrent;
		this.PanelsInShadowWant = save.PanelsInShadowWant;
		this.FinalFactorCurrent = save.FinalFactorCurrent;
		this.FinalFactorWant = save.FinalFactorWant;

		// The panel list and controller must be rebuilt before the next Update, because
		// UpdateValues reads both. The animation uses the saved RotationCurrent until the next
		// UpdateRotation.
		this.InitBCMs();
		this.UpdateAnimation();
	}

	public void InitBuildComponentSolarGenerator()
	{
		// Order matters: the BCMs are cached first, then the tilt is computed and applied before
		// the panels read their state in InitFromSolarGenerator.
		this.InitBCMs();
		this.UpdateRotation();
		this.UpdateAnimation();

		// The panels are initialised before UpdateValues(true), so the first shadow average uses
		// their initialised ShadowFactor values.
		foreach (BCMEffectSolarPanel effect in this.bcmEffectsSolarPanels)
		{
			effect.InitFromSolarGenerator();
		}
		// With isInit true, the current shadow and final factors snap to their wanted values
		// instead of easing, so output is correct at once.
		this.UpdateValues(true);
	}

	public void Save(SaveBuildComponentSolarGenerator save)
	{
		// Stores the same seven values that Load restores.
		save.RotationCurrent = this.RotationCurrent;
		save.RotationWant = this.RotationWant;
		save.LightItensity = this.LightItensity;
		save.PanelsInShadowCurrent = this.PanelsInShadowCurrent;
		save.PanelsInShadowWant = this.PanelsInShadowWant;
		save.FinalFactorCurrent = this.FinalFactorCurrent;
		save.FinalFactorWant = this.FinalFactorWant;
	}

	//-------------------------------------------------------------------------
	// Private Init / Load / Save
	//-------------------------------------------------------------------------

	private void InitBCMs()
	{
		// Picks the solar-panel effects out of all BCM effects. It appends to the list without
		// clearing it first.
		foreach (BCMEffectBase effect in this.BCM.BCMEffects)
		{
			if (effect is BCMEffectSolarPanel)
			{
				this.bcmEffectsSolarPanels.Add((BCMEffectSolarPanel)effect);
			}
		}

		// Cached so UpdateValues can set producing units every frame.
		this.bcmPowerGeneratorController = this.BCM.BCMPowerGeneratorController;
	}

	//-------------------------------------------------------------------------
	// Public Methods
	//-------------------------------------------------------------------------

	public void UpdateBCMSolorPanels()
	{
		// Forwards a refresh to every solar-panel effect; this does not recompute the output here.
		foreach (BCMEffectSolarPanel effect in this.bcmEffectsSolarPanels)
		{
			effect.UpdateSolarPanel();
		}
	}

	//-------------------------------------------------------------------------
	// Unity
	//-------------------------------------------------------------------------

	public override void Update()
	{
		// Rotation comes before animation so the transforms use this frame's angle; values come
		// after the animation.
		base.Update();
		this.UpdateRotation();
		this.UpdateAnimation();
		this.UpdateValues();
		// The timer advances after UpdateValues, so the output uses the timer value from the
		// previous frame's advance.
		this.ntTimerUpDownLightning.UpdateASync();
	}

	public void SetLightingEnabled(float value)
	{
		// Stores the strike multiplier and switches the lightning timer on; UpdateValues then
		// applies the floor.
		this.maxFromStrike = value;
		this.ntTimerUpDownLightning.SetOnOff(true);
	}

	private void UpdateValues(bool isInit = false)
	{
		//Sun Intensity
		this.LightItensity = MainManager.WeatherManager.SunManager.CurrentSolarGeneratorIntensity;

		//Shadow
		float totalSolarPanelShadowFactor = 0f;
		// Sums ShadowFactor over the panel effects and divides by their count.
		foreach (BCMEffectSolarPanel effect in this.bcmEffectsSolarPanels)
		{
			totalSolarPanelShadowFactor += effect.ShadowFactor;
		}

		// Example: panels with factors 1, 0.5 and 0 average to 0.5.
		float avShadowFactor = totalSolarPanelShadowFactor / this.bcmEffectsSolarPanels.Count;
		this.PanelsInShadowWant = avShadowFactor;
		// Outside init, the value is moved toward the target by Tools.NearToValueAsync at rate
		// 0.002, so shade changes reach the output slowly.
		this.PanelsInShadowCurrent = isInit ? this.PanelsInShadowWant : Tools.NearToValueAsync(this.PanelsInShadowCurrent, this.PanelsInShadowWant, 0.002f);

		//Final Factor
		this.FinalFactorWant = this.LightItensity * this.PanelsInShadowCurrent;
		// Example: intensity 0.8 and shadow 0.5 give a wanted factor of 0.4, which the current
		// value approaches at rate 0.15.
		this.FinalFactorCurrent = isInit ? this.FinalFactorWant : Tools.NearToValueAsync(this.FinalFactorCurrent, this.FinalFactorWant, 0.15f);
		// The lightning floor applies after smoothing, so a strike lifts output at once. For
		// example, a timer value of 0.5 with maxFromStrike 0.8 holds the factor at 0.4 or more.
		this.FinalFactorCurrent = Mathf.Max(this.FinalFactorCurrent, this.ntTimerUpDownLightning.GetCurrentValue() * this.maxFromStrike);
		// Output is linear in the factor: a factor of 0.4 with MaxProducingUnits 100 gives 40
		// units.
		this.bcmPowerGeneratorController.SetProducingUnits(this.bcmPowerGeneratorController.MaxProducingUnits * this.FinalFactorCurrent);
	}

	private void UpdateRotation()
	{
		// Negating the light's forward vector gives the direction from the building toward the
		// sun.
		Vector3 sunDirection = -MainManager.WeatherManager.SunManager.SunLight.transform.forward;
		Vector2 sunDirection2D = new Vector2(sunDirection.z, sunDirection.y);
		// Projects onto the Z-Y plane and measures the unsigned angle from straight up. Example:
		// (z 0.5, y 0.866) gives 30 degrees, which is clamped to 24 by default.
		float angle = Vector2.Angle(sunDirection2D, Vector2.up);
		angle = Mathf.Clamp(angle, 0f, this.MAX_XZ_SINGLE_ROTATION);
		// Vector2.Angle is unsigned, so the side is taken from the Z component: a sun toward
		// negative Z gives a negative tilt, here -24.
		if (sunDirection2D.x < 0f)
		{
			angle = -angle;
		}

		this.RotationWant = angle;
		// Current equals want, so the panel follows the sun without easing.
		this.RotationCurrent = this.RotationWant;
	}

	public void UpdateAnimation()
	{
		// Normalised tilt from -1 to 1. Example: 12 degrees with a 24-degree limit gives 0.5,
		// which shifts each stabilizer by 0.0725. The limit must be nonzero.
		float y01 = this.RotationCurrent / this.MAX_XZ_SINGLE_ROTATION;

		// Each rotation type turns the same world tilt into a local axis and sign. At 0 degrees
		// the panel turns about local X, stabilizers 00 and 03 go down and 01 and 02 go up. No
		// transform changes for any other RotationType value.
		if (this.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_0)
		{
			this.TransformSolarPanelX.localRotation = Quaternion.Euler(this.RotationCurrent,0f,0f);
		
			this.TransformStabilizer03.localPosition = new Vector3(0f, y01 * -BuildComponentPowerSolarGenerator.MAX_STABILIZER_SHIFT, 0f);
			this.TransformStabilizer00.localPosition = new Vector3(0f, y01 * -BuildComponentPowerSolarGenerator.MAX_STABILIZER_SHIFT, 0f);
        
			this.TransformStabilizer01.localPosition = new Vector3(0f, y01 * BuildComponentPowerSolarGenerator.MAX_STABILIZER_SHIFT, 0f);
			this.TransformStabilizer02.localPosition = new Vector3(0f, y01 * BuildComponentPowerSolarGenerator.MAX_STABILIZER_SHIFT, 0f);
		}
		else if (this.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_90)
		{
			// At 90 degrees the tilt is applied about local Z, and the stabilizer signs change so
			// that 02 and 03 rise while 00 and 01 drop.
			this.TransformSolarPanelX.localRotation = Quaternion.Euler(0f,0f,this.RotationCurrent);
		
			this.TransformStabilizer03.localPosition = new Vector3(0f, y01 * BuildComponentPowerSolarGenerator.MAX_STABILIZER_SHIFT, 0f);
			this.TransformStabilizer00.localPosition = new Vector3(0f, y01 * -BuildComponentPowerSolarGenerator.MAX_STABILIZER_SHIFT, 0f);
        
			this.TransformStabilizer01.localPosition = new Vector3(0f, y01 * -BuildComponentPowerSolarGenerator.MAX_STABILIZER_SHIFT, 0f);
			this.TransformStabilizer02.localPosition = new Vector3(0f, y01 * BuildComponentPowerSolarGenerator.MAX_STABILIZER_SHIFT, 0f);
		}
		else if (this.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_180)
		{
			// At 180 degrees the X tilt is negated and every stabilizer sign is the reverse of the
			// 0-degree case.
			this.TransformSolarPanelX.localRotation = Quaternion.Euler(-this.RotationCurrent, 0f, 0f);
		
			this.TransformStabilizer03.localPosition = new Vector3(0f, y01 * BuildComponentPowerSolarGenerator.MAX_STABILIZER_SHIFT, 0f);
			this.TransformStabilizer00.localPosition = new Vector3(0f, y01 * BuildComponentPowerSolarGenerator.MAX_STABILIZER_SHIFT, 0f);
        
			this.TransformStabilizer01.localPosition = new Vector3(0f, y01 * -BuildComponentPowerSolarGenerator.MAX_STABILIZER_SHIFT, 0f);
			this.TransformStabilizer02.localPosition = new Vector3(0f, y01 * -BuildComponentPowerSolarGenerator.MAX_STABILIZER_SHIFT, 0f);
		}
		else if (this.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_270)
		{
			// At 270 degrees the Z tilt is negated and every stabilizer sign is the reverse of the
			// 90-degree case.
			this.TransformSolarPanelX.localRotation = Quaternion.Euler(0f, 0f, -this.RotationCurrent);
		
			this.TransformStabilizer03.localPosition = new Vector3(0f, y01 * -BuildComponentPowerSolarGenerator.MAX_STABILIZER_SHIFT, 0f);
			this.TransformStabilizer00.localPosition = new Vector3(0f, y01 * BuildComponentPowerSolarGenerator.MAX_STABILIZER_SHIFT, 0f);
        
			this.TransformStabilizer01.localPosition = new Vector3(0f, y01 * BuildComponentPowerSolarGenerator.MAX_STABILIZER_SHIFT, 0f);
			this.TransformStabilizer02.localPosition = new Vector3(0f, y01 * -BuildComponentPowerSolarGenerator.MAX_STABILIZER_SHIFT, 0f);
		}
	}
}
