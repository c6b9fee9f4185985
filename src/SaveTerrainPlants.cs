using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Safe instance of terrain vegetation manager
/// </summary>
[Serializable]
public class SaveTerrainVegetationManager
{
    /// <summary>
    /// The save terrain vegetation map
    /// </summary>
    public SaveTerrainVegetationMap SaveTerrainVegetationMap = new SaveTerrainVegetationMap();
    /// <summary>
    /// The save terrain vegetation placer
    /// </summary>
    public SaveTerrainVegetationPlacer SaveTerrainVegetationPlacer = new SaveTerrainVegetationPlacer();
}

/// <summary>
/// Safe instance of Terrain Tree Manager
/// </summary>
[Serializable]
public class SaveTerrainTreeManager
{

}

/// <summary>
/// Safe instance of terrain vegetation map
/// </summary>
[Serializable]
public class SaveTerrainVegetationMap
{
    /// <summary>
    /// /// Set so affect map grow and could choose own seed
    /// /// </summary>
    public int RandomState;
    /// <summary>
    /// The witdh
    /// </summary>
    public int Witdh;
    /// <summary>
    /// The height
    /// </summary>
    public int Height;
}
/// <summary>
/// save instance of terrain vegetation placer
/// </summary>
[Serializable]
public class SaveTerrainVegetationPlacer
{
    /// <summary>
    /// Bunch af twmporary block references due raw loaded in order. 
    /// Process then in a lsit Into TerrainVegetationPlacer. TerrainBlocksTrees
    /// </summary>
    public List<int> TerrainBlocksTrees = new List<int>();

    /// <summary>
    /// Bunch af twmporary block references due raw loaded in order. 
    /// Process then in a lsit Into TerrainVegetationPlacer. TerrainBlocksPlants
    /// </summary>
    public List<int> TerrainBlocksPlants = new List<int>();

    /// <summary>
    /// save instance of terrain info
    /// </summary>
    public class SaveTerrainPlaceInfo
    {
        /// <summary>
        /// The terrain block identifier
        /// </summary>
        public int TerrainBlockID;
        /// <summary>
        /// The is burned
        /// </summary>
        public bool IsBurned;
    }

    /// <summary>
    /// The save terrain place infos tree
    /// </summary>
    public List<SaveTerrainPlaceInfo> SaveTerrainPlaceInfosTree = new List<SaveTerrainPlaceInfo>();

    /// <summary>
    /// The save terrain place infos plant
    /// </summary>
    public List<SaveTerrainPlaceInfo> SaveTerrainPlaceInfosPlant = new List<SaveTerrainPlaceInfo>();

    /// <summary>
    /// The save NTTimer trees
    /// </summary>
    public SaveNTTimerExpire NTTimerTrees = new SaveNTTimerExpire();
    /// <summary>
    /// The save NTTimer plants
    /// </summary>
    public SaveNTTimerExpire NTTimerPlants = new SaveNTTimerExpire();

    /// <summary>
    /// The save NTTimer trees burned
    /// </summary>
    public SaveNTTimerExpire NTTimerTreesBurned = new SaveNTTimerExpire();
    /// <summary>
    /// The save NTTimer plants burned
    /// </summary>
    public SaveNTTimerExpire NTTimerPlantsBurned = new SaveNTTimerExpire();
}
/// <summary>
/// save instance of terrain plant
/// </summary>
[Serializable]
public class SaveTerrainPlant
{
    /// <summary>
    /// The save nt identity
    /// </summary>
    public SaveNTIdentity SaveNTIdentity;
    /// <summary>
    /// The nt identity identifier terrain block
    /// </summary>
    public int NTIdentityIDTerrainBlock;

    /// <summary>
    /// The save nt progress controller
    /// </summary>
    public SaveNTProgressController SaveNTProgressController;

    /// <summary>
    /// The y rotation
    /// </summary>
    public float YRotation;
    public Vector3 ScaleFactor;
    /// <summary>
    /// The item identifier
    /// </summary>
    public int ItemID;

    /// <summary>
    /// The is seeded by player
    /// </summary>
    public bool IsSeededByPlayer;

    /// <summary>
    /// Object index for init
    /// </summary>
    public int PlantObjectIndex;

    /// <summary>
    /// The current health
    /// </summary>
    public float CurrentHealth;

    /// <summary>
    /// The current grow stage index
    /// Used to skip init process for current grow stage
    /// </summary>
    public int CurrentGrowStageIndex;

    /// <summary>
    /// The save terrain plant status controller
    /// </summary>
    public SaveTerrainPlantStatusController SaveTerrainPlantStatusController = new SaveTerrainPlantStatusController();

    /// <summary>
    /// The save nttimer expire
    /// </summary>
    public SaveNTTimerExpire SaveNTTimerExpire;
    /// <summary>
    /// The save nttimer expire ferilized
    /// </summary>
    public SaveNTTimerExpire SaveNTTimerExpireFerilized;
}

/// <summary>
/// save instance of a terrainrock
/// </summary>
[Serializable]
public class SaveTerrainRock
{
    /// <summary>
    /// The save nt identity
    /// </summary>
    public SaveNTIdentity SaveNTIdentity;
    /// <summary>
    /// The nt identity identifier terrain block
    /// </summary>
    public int NTIdentityIDTerrainBlock;

    /// <summary>
    /// The save nt progress controller
    /// </summary>
    public SaveNTProgressController SaveNTProgressController;

    /// <summary>
    /// The item identifier
    /// </summary>
    public int ItemID;
    /// <summary>
    /// The y rotation
    /// </summary>
    public float YRotation;
    public Vector3 ScaleFactor;
    /// <summary>
    /// The object index
    /// </summary>
    public int ObjectIndex;
}

/// <summary>
/// save instance of a terrain tree
/// </summary>
[Serializable]
public class SaveTerrainTree
{
    /// <summary>
    /// The save nt identity
    /// </summary>
    public SaveNTIdentity SaveNTIdentity;
    /// <summary>
    /// The nt identity identifier terrain block
    /// </summary>
    public int NTIdentityIDTerrainBlock;

    /// <summary>
    /// The save nt progress controller
    /// </summary>
    public SaveNTProgressController SaveNTProgressController;

    /// <summary>
    /// The y rotation
    /// </summary>
    public float YRotation;
    public Vector3 Scale;
    /// <summary>
    /// The item identifier
    /// </summary>
    public int ItemID;
    /// <summary>
    /// The tree object index
    /// </summary>
    public int TreeObjectIndex; //from prefab. check eihic prefab used
    /// <summary>
    /// The current grow stage index
    /// Used to skip init process for current grow stage
    /// </summary>
    public int CurrentGrowStageIndex;

    /// <summary>
    /// The is burn in visible
    /// Skip the wait time on burning tree (fast)
    /// </summary>
    public bool IsBurnInVisible;

    /// <summary>
    /// The save terrain tree status controller
    /// </summary>
    public SaveTerrainTreeStatusController SaveTerrainTreeStatusController = new SaveTerrainTreeStatusController();
    /// <summary>
    /// The save terrain tree burn effect controller
    /// </summary>
    public SaveTerrainTreeBurnEffectController SaveTerrainTreeBurnEffectController = new SaveTerrainTreeBurnEffectController();

    /// <summary>
    /// The save nttimer expire
    /// </summary>
    public SaveNTTimerExpire SaveNTTimerExpire;

    /// <summary>
    /// The tree type
    /// </summary>
    public TerrainTree.TREE_TYPE Type;
}

//whats happen with a tree blazeing
/// <summary>
/// save instance of a terrain tree burn effect controller
/// </summary>
[Serializable]
public class SaveTerrainTreeBurnEffectController
{
    /// <summary>
    /// The value offset before it start to burn
    /// </summary>
    public float ToBurnOffset;
    /// <summary>
    /// The start time to burn
    /// </summary>
    public float ToBurnTime;
    /// <summary>
    /// The dissolve time
    /// </summary>
    public float ToDissolveTime;
}
/// <summary>
/// // All Block Health
/// </summary>
[Serializable]
public class SaveTerrainBlocksController
{
    /// <summary>
    /// The save terrain block health infos
    /// </summary>
    public SaveTerrainBlockHealthInfo[] SaveTerrainBlockHealthInfos;
}
/// <summary>
/// save instance of minieral resource manger
/// </summary>
[Serializable]
public class SaveTerrainMineralResourceManager
{
    /// <summary>
    /// The save terrain minieral resource
    /// </summary>
    public SaveTerrainMineralResourceSource[] SaveTerrainMineralResourceSources;
    /// <summary>
    /// The is not to regenerate
    /// </summary>
    public bool IsNotToRegenerate; //if true, no more new Ones
    /// <summary>
    /// The is not regenerate amount
    /// </summary>
    public bool IsNotRegenerateAmount; //if true, no more new Ones
}
/// <summary>
/// save instance of a minieral resource source
/// </summary>
[Serializable]
public class SaveTerrainMineralResourceSource
{
    /// <summary>
    /// The save nt identity
    /// </summary>
    public SaveNTIdentity SaveNTIdentity;

    /// <summary>
    /// The mineral resource identifier
    /// </summary>
    public int MineralResourceID;
    /// <summary>
    /// The total amount
    /// </summary>
    public int TotalAmount;
    /// <summary>
    /// The terrain blocks
    /// </summary>
    public List<int> TerrainBlocks = new List<int>();

    /// <summary>
    /// The first discovered by ai players
    /// </summary>
    public List<int> FirstDiscoveredByAIPlayers = new List<int>();
}
/// <summary>
/// store saveing info for terrain plants manager
/// </summary>
[Serializable]
public class SaveTerrainPlantsManager
{
    /// <summary>
    /// The save terrain plant recover information
    /// </summary>
    [Serializable]
    public class SaveTerrainPlantRecoverInfo
    {
        /// <summary>
        /// The terrain plant identifier
        /// </summary>
        public int TerrainPlant = -1;
        /// <summary>
        /// The save NTTimer expire
        /// </summary>
        public SaveNTTimerExpire NTTimerExpire = new SaveNTTimerExpire();
    }
    /// <summary>
    /// The save terrain plant recover infos
    /// </summary>
    public List<SaveTerrainPlantRecoverInfo> SaveTerrainPlantRecoverInfos = new List<SaveTerrainPlantRecoverInfo>();
}
/// <summary>
/// save instance of a TerrainBlockHaelthInfo
/// </summary>
[Serializable]
public class SaveTerrainBlockHealthInfo
{
    /// <summary>
    /// The save terrain block
    /// </summary>
    public int SaveTerrainBlock;

    /// <summary>
    /// The value
    /// </summary>
    public float Value;
}
/// <summary>
/// New type of container
/// </summary>
[Serializable]
public class SaveTerrainZones
{
    /// <summary>
    /// The save terrain zone items
    /// </summary>
    public SaveTerrainZoneItem[] SaveTerrainZoneItems;

    /// <summary>
    /// The save terrain zone plants
    /// </summary>
    public SaveTerrainZonePlants[] SaveTerrainZonePlants;
}

/// <summary>
/// save instance of terrainzoneitem
/// </summary>
[Serializable]
public class SaveTerrainZoneItem
{
    /// <summary>
    /// The type
    /// </summary>
    public TerrainZone.TYPE Type;
    /// <summary>
    /// The name
    /// </summary>
    public string Name;
    /// <summary>
    /// The save nt identity
    /// </summary>
    public SaveNTIdentity SaveNTIdentity;

    /// <summary>
    /// The terrain blocks
    /// </summary>
    public int[] TerrainBlocks; //size

    //new since 0.10.46f
    /// <summary>
    /// The quality weapons
    /// </summary>
    public Vector2Byte QualityWeapons = new Vector2Byte(0,5); //lower bound and upper bound


    /// <summary>
    /// The save terrain zone item allowed infos
    /// </summary>
    public SaveTerrainZoneItemAllowedInfo[] SaveTerrainZoneItemAllowedInfos;

    /// <summary>
    /// The save BCM priority controller
    /// </summary>
    public SaveBCMPriorityController SaveBCMPriorityController = new SaveBCMPriorityController();
}

/// <summary>
/// save instance of TerrainZonePlants
/// </summary>
[Serializable]
public class SaveTerrainZonePlants
{
    /// <summary>
    /// The name
    /// </summary>
    public string Name;
    /// <summary>
    /// The save nt identity
    /// </summary>
    public SaveNTIdentity SaveNTIdentity;
    /// <summary>
    /// The save terrain zone plant slots
    /// </summary>
    public SaveTerrainZonePlantSlot[] SaveTerrainZonePlantSlots;
    /// <summary>
    /// The item allowed plant identifier
    /// </summary>
    public int ItemAllowedPlantID;
    /// <summary>
    /// The is priorize seeding
    /// </summary>
    public bool IsPriorizeSeeding;

    /// <summary>
    /// The type
    /// </summary>
    public TerrainZone.TYPE Type = TerrainZone.TYPE.PLANTS;

    //new since 0.10.46f
    /// <summary>
    /// The save BCM priority controller
    /// </summary>
    public SaveBCMPriorityController SaveBCMPriorityController = new SaveBCMPriorityController();

    //new UP1
    /// <summary>
    /// The save BCM forbid controller
    /// </summary>
    public SaveBCMForbidController SaveBCMForbidController = new SaveBCMForbidController();

}
/// <summary>
/// save instance of TerrainZonePlantSlot
/// </summary>
[Serializable]
public class SaveTerrainZonePlantSlot
{
    /// <summary>
    /// The terrain block
    /// </summary>
    public int TerrainBlock;
    /// <summary>
    /// The save nt progress controller
    /// </summary>
    public SaveNTProgressController SaveNTProgressController;
}

/// <summary>
/// save instance of terrainzoneiteamllowedinfo
/// </summary>
[Serializable]
public class SaveTerrainZoneItemAllowedInfo
{
    /// <summary>
    /// The item identifier
    /// </summary>
    public int ItemID;
    /// <summary>
    /// The ATIS
    /// </summary>
    public TerrainZoneItemAllowedInfo.AllowedTypeInfo[] ATIS;
}

/// <summary>
/// save instance of item containers
/// </summary>
[Serializable]
public class SaveItemContainers
{
    /// <summary>
    /// The save item containerss
    /// </summary>
    public SaveItemContainer[] SaveItemContainerss;
}
/// <summary>
/// save instance of item container
/// </summary>
[Serializable]
public class SaveItemContainer
{
    /// <summary>
    /// The save nt identity
    /// </summary>
    public SaveNTIdentity SaveNTIdentity;
    /// <summary>
    /// The terrain block index
    /// </summary>
    public int TerrainBlockIndex;

    /// <summary>
    /// The save item unit
    /// </summary>
    public SaveItemUnitResource SaveItemUnit;

    /// <summary>
    /// The save item decay controller
    /// </summary>
    public SaveItemDecayController SaveItemDecayController;

    /// <summary>
    /// The current health
    /// </summary>
    public float CurrentHealth;
}
/// <summary>
/// save instance of item decay controller
/// </summary>
[Serializable]
public class SaveItemDecayController
{
    /// <summary>
    /// The time stamp start
    /// </summary>
    public long TimeStampStart;
    /// <summary>
    /// The decay status
    /// </summary>
    public ItemContainerManager.DECAY_STATUS DecayStatus;
}
