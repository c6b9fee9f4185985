/*
 * Builds and tints one owner's set of zone, blueprint, power-connector and visualizer materials.
 * The constructor creates the colour set MCs. Init then copies each material group from the shared
 * defaults on MainManager.CMManager and recolours it from MCs. The ReInit methods re-apply MCs
 * colours to materials that already exist, so they can run again after MCs changes. They need Init
 * to have run first, because the material fields stay null until then.
 */
using UnityEngine;

[System.Serializable]
public partial class AIPlayerMaterialContainer
{
	public string Title;
	public string Key;

	public int OwnerIndex;

	public AIPlayerGeneralColorContainer MCs;

	//Zones
	public BuildComponentPreMaterialInfo BuildComponentPreMaterialInfo;
	public TerrainZoneMaterialInfo TerrainZoneMaterialInfoItems;
	public TerrainZoneMaterialInfo TerrainZoneMaterialInfoPlants;
	public TerrainZoneMaterialInfo TerrainZoneMaterialInfoTrade;
	public CMPowerConnectorMaterials CMPowerConnectorMaterials;

	public BuildComponentVizualizerMaterialInfo BuildComponentVizualizerMaterialInfo;

	/// <summary>
	/// MCs is created here rather than in Init, so colours can be set or read before any materials
	/// exist.
	/// </summary>
	public AIPlayerMaterialContainer ()
	{
		MCs = new AIPlayerGeneralColorContainer ();	
	}

	/// <summary>
	/// Each group is created, then filled via SetMaterials from the shared defaults, then tinted.
	/// The tint must come after SetMaterials, since SetColor works on the materials copied in.
	/// </summary>
	public void Init ()
	{		
		BuildComponentPreMaterialInfo = new BuildComponentPreMaterialInfo ();
		BuildComponentPreMaterialInfo.SetMaterials (MainManager.CMManager.BuildComponentPreMaterialInfo);
		ReInitBuildComponentPreColors ();
		TerrainZoneMaterialInfoItems = new TerrainZoneMaterialInfo ();
		// All three terrain zone groups start from the same default material info and differ only
		// in the colours applied in ReInitTerrainZoneColors.
		TerrainZoneMaterialInfoItems.SetMaterials (MainManager.CMManager.TerrainZoneMaterialInfoDefault);
		TerrainZoneMaterialInfoPlants = new TerrainZoneMaterialInfo ();
		TerrainZoneMaterialInfoPlants.SetMaterials (MainManager.CMManager.TerrainZoneMaterialInfoDefault);
		TerrainZoneMaterialInfoTrade = new TerrainZoneMaterialInfo ();
		TerrainZoneMaterialInfoTrade.SetMaterials (MainManager.CMManager.TerrainZoneMaterialInfoDefault);
		ReInitTerrainZoneColors ();
		CMPowerConnectorMaterials = new CMPowerConnectorMaterials ();
		CMPowerConnectorMaterials.SetMaterials (MainManager.CMManager.CMPowerConnectorMaterials);
		ReInitPowerColors ();
		BuildComponentVizualizerMaterialInfo = new BuildComponentVizualizerMaterialInfo ();
		BuildComponentVizualizerMaterialInfo.SetMaterials (MainManager.CMManager.BuildComponentVizualizerMaterialInfoDefault);
		ReInitBuildComponentVizualizerColors ();
	}

	public void ReInitBuildComponentPreColors ()
	{
		BuildComponentPreMaterialInfo.SetColor (MCs.ColorBluePrint);
	}

	public void ReInitTerrainZoneColors ()
	{
		TerrainZoneMaterialInfoItems.SetColor (MCs.ColorItemZone, MCs.ItemZoneFactors, false);
		// The plant zone is the only one of the three called with true as the last argument.
		TerrainZoneMaterialInfoPlants.SetColor (MCs.ColorPlantZone, MCs.PlantZoneFactors, true);
		TerrainZoneMaterialInfoTrade.SetColor (MCs.ColorTradeZone, MCs.TradeZoneFactors, false);
	}

	/// <summary>
	/// The container passes itself, so the connector materials read whatever colours and settings
	/// it holds at call time.
	/// </summary>
	public void ReInitPowerColors ()
	{
		CMPowerConnectorMaterials.SetColors (this);
	}

	public void ReInitBuildComponentVizualizerColors ()
	{
		BuildComponentVizualizerMaterialInfo.SetColors (this);
	}
}
