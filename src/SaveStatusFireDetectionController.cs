/*
 * Saves an extinguish flag and the terrain block of the extinguish area.
 */
using System;

[Serializable]
public class SaveStatusFireDetectionController
{
	public bool IsExinguishFire;
	public int TerrainBlockExtinguishArea;
}
