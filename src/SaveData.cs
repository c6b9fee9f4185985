using System;
using System.Collections.Generic;
using UnityEngine;

//Used for serialization
//Small enough forn saving with json

/// <summary>
/// Save
/// Root save object
/// </summary>
[Serializable]
public class SaveData
{
    /// <summary>
    /// The save general properties
    /// </summary>
    public SaveGeneralProperties SaveGeneralProperties;

    /// <summary>
    /// The save terrain
    /// </summary>
    public SaveTerrain SaveTerrain;

    /// <summary>
    /// The save terrain zones
    /// </summary>
    public SaveTerrainZones SaveTerrainZones;

    /// <summary>
    /// The save item containersb
    /// </summary>
    public SaveItemContainers SaveItemContainersB;

    /// <summary>
    /// The save creatures
    /// </summary>
    public SaveCreatures SaveCreatures;

    /// <summary>
    /// The save build components
    /// </summary>
    public SaveBuildComponents SaveBuildComponents;

    /// <summary>
    /// The save terrain jobs
    /// </summary>
    public SaveTerrainJobs SaveTerrainJobs;

    /// <summary>
    /// The manager that has no extra class because it is small
    /// </summary>
    public SaveManagers SaveManagers = new SaveManagers();

    /// <summary>
    /// The save player containers
    /// </summary>
    public List<SavePlayerContainer> SavePlayerContainers = new List<SavePlayerContainer>();

    /// <summary>
    /// The save aimanager
    /// </summary>
    public SaveAIManager SaveAIManager = new SaveAIManager();

    /// <summary>
    /// The save pool object manager
    /// </summary>
    public SavePoolObjectManager SavePoolObjectManager = new SavePoolObjectManager();

    /// <summary>
    /// The save custom string manager
    /// </summary>
    public SaveCustomStringManager SaveCustomStringManager = new SaveCustomStringManager();
}
