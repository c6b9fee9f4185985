/*
 * Saved map state holding a single map point structure manager, created with the instance.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SaveAIMapManager
{
    public SaveAIMapPointStructureManager AIMapPointStructureManager = new SaveAIMapPointStructureManager();
}
