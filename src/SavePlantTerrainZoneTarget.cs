/*
 * Targets a plant zone by one TerrainBlock integer, the same shape as the item container zone
 * target.
 */
using System;

[Serializable]
public class SavePlantTerrainZoneTarget
{
	public int TerrainBlock;
}
