/*
 * Power generator components refresh an over-powered flag on load and on power changes. On each
 * Update they refresh the status panel with generator data and health, and set production to the
 * controller's maximum.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

public class BuildComponentPowerGenerator : BuildComponent
{
	public BuildComponentPowerGenerator()
	{
	}

	/// <summary>
	/// Empty here, and subclasses may override it.
	/// </summary>
	public virtual void InitBuildComponentPowerGenerator(List<TerrainBlockConnector> terrainBlockConnectors)
	{
	}


	public void LoadBuildComponentPowerGenerator(SaveBuildComponentPowerGenerator save)
	{
		// The status view is optional, and every view update is skipped without it.
		if (BCM.BCMEffectStatusView != null)
		{
			BCM.BCMEffectStatusView.SetOverPowered(BCM.IsOverPowered());
		}
	}

	public SaveBuildComponentPowerGenerator Save()
	{
		return new SaveBuildComponentPowerGenerator()
		{
			
		};
	}

	public override void DestroyBuildComponent(long timeStamp)
	{
		base.DestroyBuildComponent(timeStamp);
	}

	public override void OnBCMPowerChangeAction(long timeStamp)
	{
		if (BCM.BCMEffectStatusView != null)
		{
			BCM.BCMEffectStatusView.SetOverPowered(BCM.IsOverPowered());
		}
	}

	public virtual void Update()
	{
		UpdateViewPanel();
		// Production is set to MaxProducingUnits on every Update.
		BCM.BCMPowerGeneratorController.SetProducingUnits(BCM.BCMPowerGeneratorController.MaxProducingUnits);
	}

	private void UpdateViewPanel()
	{
		if (BCM.BCMEffectStatusView != null)
		{
			BCM.BCMEffectStatusView.UpdateFromPowerGenerator(BCM.BCMPowerGeneratorController, BuildComponentStatusController.GetHealthValue01());
		}
	}
}
