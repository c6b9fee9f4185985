/*
 * Terrain block paired with a Unity Color and an int value for zone visualization.
 */
using UnityEngine;

public struct TerrainZoneVisualize
{
	public TerrainBlock TerrainBlock;

	public Color Color;

	public int Value;
}
