using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Save instane of general properties
/// </summary>
[Serializable]
public class SaveGeneralProperties
{
    /// <summary>
    /// The nt time game
    /// </summary>
    public long NTTimeGame;
    /// <summary>
    /// The nt time played
    /// </summary>
    public long NTTimePlayed;
    /// <summary>
    /// The tech speed mode
    /// </summary>
    public Settings.TECHSPEEDMODE TechSpeedMode;
}
/// <summary>
/// TerrainContainer
/// </summary>
[Serializable]
public class SaveTerrain
{
    /// <summary>
    /// The terrain blocks size
    /// </summary>
    public Vector3Int TerrainBlocksSize;

    /// <summary>
    /// The terrain block in terrainblockflags
    /// </summary>
    public byte[] TerrainBlockInfos;
    /// <summary>
    /// The terrain block infos active
    /// </summary>
    public byte[] TerrainBlockInfosActive;
    /// <summary>
    /// The save terrain plants
    /// </summary>
    public SaveTerrainPlant[] SaveTerrainPlants;
    /// <summary>
    /// The save terrain trees
    /// </summary>
    public SaveTerrainTree[] SaveTerrainTrees;
    /// <summary>
    /// The save terrain rocks
    /// </summary>
    public SaveTerrainRock[] SaveTerrainRocks;
    /// <summary>
    /// The save terrain blocks controller
    /// </summary>
    public SaveTerrainBlocksController SaveTerrainBlocksController;
    /// <summary>
    /// The save terrain plants manager
    /// </summary>
    public SaveTerrainPlantsManager SaveTerrainPlantsManager;
    /// <summary>
    /// The save terrain minieral resource manager
    /// </summary>
    public SaveTerrainMineralResourceManager SaveTerrainMineralResourceManager;

    /// <summary>
    /// The save terrain tree manager
    /// </summary>
    public SaveTerrainTreeManager SaveTerrainTreeManager;
    /// <summary>
    /// The save terrain vegetation manager
    /// </summary>
    public SaveTerrainVegetationManager SaveTerrainVegetationManager;
    /// <summary>
    /// The save terrain map manager
    /// </summary>
    public SaveTerrainMapManager SaveTerrainMapManager = new SaveTerrainMapManager();

    /// <summary>
    /// The save radiation manager
    /// </summary>
    public SaveRadiationManager SaveRadiationManager = new SaveRadiationManager();
    /// <summary>
    /// The save fire manager
    /// </summary>
    public SaveFireManager SaveFireManager = new SaveFireManager();
    /// <summary>
    /// The save environment event manager
    /// </summary>
    public SaveEnvironmentEventManager SaveEnvironmentEventManager = new SaveEnvironmentEventManager();
}

/// <summary>
/// save instacnce of radiation manager
/// </summary>
[Serializable]
public class SaveRadiationManager
{
    /// <summary>
    /// save instacnce of radiation manage source
    /// </summary>
    [Serializable]
    public class SaveRadiationSource
    {
        public Vector3 Position;
        public Vector2 Range;
        /// <summary>
        /// The identifier
        /// </summary>
        public int ID;
        /// <summary>
        /// The itensity
        /// </summary>
        public float Itensity;
    }
    /// <summary>
    /// The save radiation sources
    /// </summary>
    public List<SaveRadiationSource> SaveRadiationSources = new List<SaveRadiationSource>();
}
/// <summary>
/// save instacne of fire manager
/// </summary>
[Serializable]
public class SaveFireManager
{
    /// <summary>
    /// The flame identifier
    /// </summary>
    public int FIRE_BLOCK_ID = 1024;

    /// <summary>
    /// The save flame blocks
    /// </summary>
    public List<SaveFireBlock> SaveFireBlocks = new List<SaveFireBlock>();
    /// <summary>
    /// The save fire block terrain block flame infos
    /// </summary>
    public List<SaveFireBlockTerrainBlockFlameInfo> SaveFireBlockTerrainBlockFlameInfos = new List<SaveFireBlockTerrainBlockFlameInfo>();
}

/// <summary>
/// save instance of environment event mangers
/// </summary>
[Serializable]
public class SaveEnvironmentEventManager
{
    /// <summary>
    /// The volcano identifier
    /// </summary>
    public int EVENT_ID;

    /// <summary>
    /// The save eveents volcano
    /// </summary>
    public List<SaveEVEventVolcano> SaveEVEventsVolcano = new List<SaveEVEventVolcano>();
}
/// <summary>
/// save instance of environment event
/// </summary>
[Serializable]
public class SaveEVEvent
{
    /// <summary>
    /// The identifier
    /// </summary>
    public int ID; //evEventID
}
/// <summary>
/// save instance of event volcano
/// </summary>
/// <seealso cref="SaveEVEvent" />
[Serializable]
public class SaveEVEventVolcano : SaveEVEvent
{
    /// <summary>
    /// save instance of event volcano spawn management
    /// </summary>
    [Serializable]
    public class SaveVolcanoChunkSpawnController
    {
        /// <summary>
        /// The nttimer offset start
        /// </summary>
        public SaveNTTimerCoolDown NTTimerOffsetStart = new SaveNTTimerCoolDown();
        /// <summary>
        /// The nttimer offset end
        /// </summary>
        public SaveNTTimerCoolDown NTTimerOffsetEnd = new SaveNTTimerCoolDown();
        /// <summary>
        /// The nttimer spawn
        /// </summary>
        public SaveNTTimerCoolDown NTTimerSpawn = new SaveNTTimerCoolDown();
    }

    /// <summary>
    /// The is eruption audio played
    /// </summary>
    public bool IsEruptionAudioPlayed;

    /// <summary>
    /// key to know in th pao what asset we want to spawn
    /// </summary>
    public string EVInfoKey;

    /// <summary>
    /// The save volcano chunk spawn controllers
    /// </summary>
    public List<SaveVolcanoChunkSpawnController> SaveVolcanoChunkSpawnControllers = new List<SaveVolcanoChunkSpawnController>();
}
/// <summary>
/// save instance of a fire block
/// </summary>
[Serializable]
public class SaveFireBlock
{
    /// <summary>
    /// The current fire factor
    /// </summary>
    public float CurrentFireFactor = 1f;
    /// <summary>
    /// The current recover factor
    /// </summary>
    public float CurrentRecoverFactor = 1f;
    /// <summary>
    /// The current ignite time
    /// </summary>
    public float CurrentIgniteTime = 10f;
    /// <summary>
    /// The currrent power
    /// </summary>
    public float CurrrentPower = 3f;

    /// <summary>
    /// The identifier
    /// </summary>
    public int ID;
    /// <summary>
    /// The state
    /// </summary>
    public FireBlock.STATE State;
    /// <summary>
    /// The terrain block identifier
    /// </summary>
    public int TerrainBlockID;
    /// <summary>
    /// The current ignite factor
    /// </summary>
    public float CurrentIgniteFactor;

    /// <summary>
    /// The instance identifier
    /// </summary>
    public int InstanceID;
    /// <summary>
    /// The time stamp last event
    /// </summary>
    public long TimeStampLastEvent;

    /// <summary>
    /// The block type
    /// </summary>
    public FireBlock.TYPE BlockType;
}
/// <summary>
/// save instance of a fireblockterrainblockflameinfo
/// </summary>
[Serializable]
public class SaveFireBlockTerrainBlockFlameInfo
{
    /// <summary>
    /// The terrain block identifier
    /// </summary>
    public int TerrainBlockID;
    /// <summary>
    /// The ignite value
    /// </summary>
    public float IgniteValue;
    /// <summary>
    /// The time stamp last hit
    /// </summary>
    public long TimeStampLastHit;
}
/// <summary>
/// save instance of a radiation source
/// </summary>
[Serializable]
public class SaveRadiationSourceInfoX
{
    /// <summary>
    /// The radiation source identifier
    /// </summary>
    public int RadiationSourceID = -1;
}
/// <summary>
/// save instance of terrainmap manager
/// </summary>
[Serializable]
public class SaveTerrainMapManager
{
    /// <summary>
    /// The map size
    /// </summary>
    public TerrainMapManager.MAPSIZE MapSize;
    /// <summary>
    /// The random seed
    /// </summary>
    public int RandomSeed;
    /// <summary>
    /// The is hill border
    /// </summary>
    public bool IsHillBorder; //regrow of all forests
}
