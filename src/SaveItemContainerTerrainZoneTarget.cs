/*
 * Targets a terrain zone by a single TerrainBlock integer.
 */
using System;

[Serializable]
public class SaveItemContainerTerrainZoneTarget
{
	public int TerrainBlock;
}
