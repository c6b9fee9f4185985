/*
 * Saved map point: look direction, terrain block, point type and a validity flag.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SaveAIMapPoint
{
    public Vector3 LookDirection;
    public int TerrainBlock;
    public AIMapPoint.TYPE Type;
    public bool IsValid;
}
