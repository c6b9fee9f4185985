/*
 * Power cable connector components register with the power manager on init and load, and
 * unregister on destruction. Each of these also rebuilds the meshes of the power cable and of the
 * BuildComponentPrePowerCable on the block below whose direction is TOP. The save data holds no
 * fields.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BuildComponentPowerCableMPConnector : BuildComponent
{
	public BuildComponentPowerCableMPConnector()
	{
	
	}
	public void InitBuildComponentPowerCableMPConnector()
	{
		MainManager.BuildingManager.BuildPowerManager.AddPowerCableMPConnector(this);
		RecreatePowerCableMesh();
	}

	public void Load(SaveBuildComponentPowerCableMPConnector save)
	{
		MainManager.BuildingManager.BuildPowerManager.AddPowerCableMPConnector(this);
		RecreatePowerCableMesh();
	}

	public override void DestroyBuildComponent(long timeStamp)
	{
		base.DestroyBuildComponent(timeStamp);
		// Removal comes before the rebuild, mirroring the order of registration and rebuild in
		// Init.
		MainManager.BuildingManager.BuildPowerManager.RemovePowerCableMPConnector(this);
		RecreatePowerCableMesh();
	}

	private void RecreatePowerCableMesh()
	{
		// Both lookups use the block below with DIRECTION_TYPE.TOP, and each rebuild is skipped
		// when nothing is found.
		BuildPowerManager.TerrainBlockPowerCableData tbPowerCableDataBelow = BuildPowerManager.GetTerrainBlockPowerCableDataOfEntry(TF.TerrainBlockBottomBlock(TerrainBlock), BuildingManager.DIRECTION_TYPE.TOP);
		if (tbPowerCableDataBelow != null)
		{
			tbPowerCableDataBelow.BuildComponentPowerCable.ReCreateMeshAndRebuild();
		}
		BuildComponentPrePowerCable bpc = MainManager.BuildingManager.BuildPreManager.GetBuildComponentPrePowerCableAtTerrainBlock(TF.TerrainBlockBottomBlock(TerrainBlock), BuildingManager.DIRECTION_TYPE.TOP);
		if (bpc != null)
		{
			bpc.ReCreateMeshAndRebuild();
		}
	}
	
	public SaveBuildComponentPowerCableMPConnector Save()
	{
		return new SaveBuildComponentPowerCableMPConnector()
		{
			
		};
	}
}
