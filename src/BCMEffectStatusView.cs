/*
 * Drives a bar gauge made of three parts: a loaded plane stretched by a good value, a damaged
 * plane stretched by a bad value, and an arrow slid along local z to the loaded bar's end. Battery
 * and generator controllers supply these values as ratios of current units and allowed units to
 * their maxima. Materials switch when overpowered, and SetVisible toggles every renderer that is
 * assigned.
 */
using UnityEngine;

public class BCMEffectStatusView : BCMEffectBase
{
	[SerializeField]
	public MeshRenderer MeshRendererPlaneBack;
	[SerializeField]
	public MeshRenderer MeshRendererPlaneLoaded;
	[SerializeField]
	public MeshRenderer MeshRendererPlaneDamaged;
	[SerializeField]
	public MeshRenderer MeshRendererArrow;
	[SerializeField]
	public Transform TransformLoadViewPlaneLoaded;
	[SerializeField]
	public Transform TransformLoadViewPlaneDamaged;
	[SerializeField]
	public Transform TransformLoadViewPlaneArrow;
	[SerializeField]
	public float Length = 0.9f;
	[SerializeField]
	public float Width = 0.1f;
	[SerializeField]
	public float OffSet = 0.05f;

	public void UpdateBuildComponentStatusView(float goodValue, float badValue)
	{
		// Only local z is stretched, e.g. goodValue 0.5 with Length 0.9 gives a z scale of 0.45.
		this.TransformLoadViewPlaneLoaded.localScale = new Vector3(this.Width, this.Width, this.Length * goodValue);
		this.TransformLoadViewPlaneDamaged.localScale = new Vector3(this.Width, this.Width, this.Length * badValue);
		Vector3 localPosition = this.TransformLoadViewPlaneArrow.localPosition;
		// The arrow moves toward negative z as goodValue grows, e.g. 0.05 + 0.9 * -0.5 = -0.4.
		localPosition.z = this.OffSet + this.Length * -goodValue;
		this.TransformLoadViewPlaneArrow.localPosition = localPosition;
	}

	public void SetOverPowered(bool isOverPowered)
	{
		// Each renderer is optional; the null checks let a prefab leave any of them unassigned.
		if (this.MeshRendererPlaneLoaded != null)
		{
			this.MeshRendererPlaneLoaded.sharedMaterial = ((!isOverPowered) ? MainManager.Constants.MATERIAL_POWER_VIEWPANEL_LOADED : MainManager.Constants.MATERIAL_POWER_VIEWPANEL_OVERPOWERED);
		}
		if (this.MeshRendererArrow != null)
		{
			this.MeshRendererArrow.sharedMaterial = ((!isOverPowered) ? MainManager.Constants.MATERIAL_POWER_VIEWPANEL_LOADED : MainManager.Constants.MATERIAL_POWER_VIEWPANEL_OVERPOWERED);
		}
	}

	public void UpdateFromPowerBattery(BCMPowerBatteryController bcm, float factor)
	{
		// The loaded share is current over max units, e.g. 40 of 100 gives 0.4.
		float goodValue = bcm.GetCurrentPowerUnits() / bcm.MaxUnits;
		float badValue = 0f;
		// The damaged bar shows only while the function info is active, e.g. 30 allowed of 100
		// gives 0.7.
		if (bcm.PSIBuildFunctionInfo.IsActive())
		{
			badValue = 1f - bcm.AllowedPowerUnits / bcm.MaxUnits;
		}
		this.UpdateBuildComponentStatusView(goodValue, badValue);
	}

	public void UpdateFromPowerGenerator(BCMPowerGeneratorController bcm, float factor)
	{
		float goodValue = bcm.GetCurrentProduceUnits() / bcm.MaxProducingUnits;
		float badValue = 0f;
		if (bcm.PSIBuildFunctionInfo.IsActive())
		{
			badValue = 1f - bcm.AllowedProducingUnits / bcm.MaxProducingUnits;
		}
		this.UpdateBuildComponentStatusView(goodValue, badValue);
	}

	public override void SetVisible(bool isVisible)
	{
		if (this.MeshRendererPlaneBack != null)
		{
			this.MeshRendererPlaneBack.enabled = isVisible;
		}
		if (this.MeshRendererPlaneLoaded != null)
		{
			this.MeshRendererPlaneLoaded.enabled = isVisible;
		}
		if (this.MeshRendererArrow != null)
		{
			this.MeshRendererArrow.enabled = isVisible;
		}
		if (this.MeshRendererPlaneDamaged != null)
		{
			this.MeshRendererPlaneDamaged.enabled = isVisible;
		}
		// The base class runs only after every renderer of this gauge has been switched.
		base.SetVisible(isVisible);
	}

	public SaveBCMEffectStatusView Save()
	{
		// The gauge keeps no state of its own, so the save is empty and Load does nothing.
		return new SaveBCMEffectStatusView();
	}

	public void Load(SaveBCMEffectStatusView save)
	{
	}
}
