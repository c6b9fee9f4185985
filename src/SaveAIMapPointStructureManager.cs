/*
 * Saved map points kept in three separate lists, start, default and siege, each empty on a fresh
 * instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SaveAIMapPointStructureManager
{
    public List<SaveAIMapPoint> AIMapPointsStart = new List<SaveAIMapPoint>();
    public List<SaveAIMapPoint> AIMapPointsDefault = new List<SaveAIMapPoint>();
    public List<SaveAIMapPoint> AIMapPointsSiege = new List<SaveAIMapPoint>();
}
