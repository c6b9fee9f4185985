/*
 * One path point: a terrain block that starts at -1, a distance and a target count.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveTerrainPathNavigatorPoint
{
	public int TerrainBlock = -1;
	public float Distance;
	public int TargetCount;
}
