/*
 * Tracks, per terrain block, where trees and plants may regrow, and uses four repeating game-time
 * timers to decide when the manager should attempt each kind of regrowth, normal or burned.
 * Entries are added when a tree or a wild plant is recorded here, saved as block IDs with a burned
 * flag, and removed by the manager once something has spawned on the block. When a timer fires,
 * TryGetTreeBlock or TryGetPlantBlock filters the entries through placement checks and returns one
 * passing block at random. Normal intervals are scaled by the AI player count, and burned
 * intervals by a factor computed from the number of burned entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainVegetationPlacer
{
    /// <summary>
    /// Keyed by block, so each block holds at most one entry; adding again replaces the entry along
    /// with its burned flag.
    /// </summary>
    public Dictionary<TerrainBlock, TerrainPlaceInfo> TerrainPlaceInfosTree = new Dictionary<TerrainBlock, TerrainPlaceInfo>();
    public Dictionary<TerrainBlock, TerrainPlaceInfo> TerrainPlaceInfosPlant = new Dictionary<TerrainBlock, TerrainPlaceInfo>();

    /// <summary>
    /// These restart themselves through the Check methods each time they finish, so they keep
    /// running even when no entries exist.
    /// </summary>
    public NTTimerExpire NTTimerTrees = new NTTimerExpire();
    public NTTimerExpire NTTimerPlants = new NTTimerExpire();

    public NTTimerExpire NTTimerTreesBurned = new NTTimerExpire();
    public NTTimerExpire NTTimerPlantsBurned = new NTTimerExpire();

    /// <summary>
    /// IsBurned only makes an entry eligible for the burned timers; the normal timers pick from
    /// every entry, burned or not.
    /// </summary>
    public class TerrainPlaceInfo
    {
        public TerrainBlock TerrainBlock;
        public bool IsBurned;
    }

    /// <summary>
    /// Scratch list shared by both TryGet methods; each call clears it, so its contents only hold
    /// until the next call.
    /// </summary>
    List<TerrainBlock> terrainBlocksValid = new List<TerrainBlock>();

    public void InitNewGame()
    {
        // Each interval is drawn at random from the difficulty range and multiplied by 1000 before
        // it becomes the timer length; on a new game no player factor is applied.
        NTTimerTrees.ReInit(NTTimeManager.NTTimeGame, (long)(TRandom.Range(AIDifficultyManager.TREE_SPAWN_RATE) * 1000));
        NTTimerPlants.ReInit(NTTimeManager.NTTimeGame, (long)(TRandom.Range(AIDifficultyManager.PLANT_SPAWN_RATE) * 1000));

        NTTimerTreesBurned.ReInit(NTTimeManager.NTTimeGame, (long)(TRandom.Range(AIDifficultyManager.TREE_SPAWN_RATE_BURNED) * 1000));
        NTTimerPlantsBurned.ReInit(NTTimeManager.NTTimeGame, (long)(TRandom.Range(AIDifficultyManager.PLANT_SPAWN_RATE_BURNED) * 1000));
    }

    public void DestroyAll()
    {
        TerrainPlaceInfosTree.Clear();
        TerrainPlaceInfosPlant.Clear();
    }

    public void Load(SaveTerrainVegetationPlacer save)
    {
        NTTimerTrees.Load(save.NTTimerTrees);
        NTTimerPlants.Load(save.NTTimerPlants);

        NTTimerTreesBurned.Load(save.NTTimerTreesBurned);
        NTTimerPlantsBurned.Load(save.NTTimerPlantsBurned);

        // Two save layouts are read: a plain list of tree block IDs, always loaded as not burned,
        // or, when that list is empty, records that also carry the burned flag.
        if (save.TerrainBlocksTrees.Count != 0)
        {

            foreach (var t in save.TerrainBlocksTrees)
            {
                var terrainPlaceInfo = new TerrainPlaceInfo();
                terrainPlaceInfo.TerrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(t);
                terrainPlaceInfo.IsBurned = false;
                // Dictionary.Add throws if two saved entries resolve to the same block.
                TerrainPlaceInfosTree.Add(terrainPlaceInfo.TerrainBlock, terrainPlaceInfo);
            }
        }
        else
        {
            foreach (var t in save.SaveTerrainPlaceInfosTree)
            {
                var terrainPlaceInfo = new TerrainPlaceInfo();
                terrainPlaceInfo.TerrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(t.TerrainBlockID);
                terrainPlaceInfo.IsBurned = t.IsBurned;
                TerrainPlaceInfosTree.Add(terrainPlaceInfo.TerrainBlock, terrainPlaceInfo);
            }
        }

        if (save.TerrainBlocksPlants.Count != 0)
        {
            foreach (var t in save.TerrainBlocksPlants)
            {
                var terrainPlaceInfo = new TerrainPlaceInfo();
                terrainPlaceInfo.TerrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(t);
                terrainPlaceInfo.IsBurned = false;
                TerrainPlaceInfosPlant.Add(terrainPlaceInfo.TerrainBlock, terrainPlaceInfo);
            }
        }
        else
        {
            foreach (var t in save.SaveTerrainPlaceInfosPlant)
            {
                var terrainPlaceInfo = new TerrainPlaceInfo();
                terrainPlaceInfo.TerrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(t.TerrainBlockID);
                terrainPlaceInfo.IsBurned = t.IsBurned;
                TerrainPlaceInfosPlant.Add(terrainPlaceInfo.TerrainBlock, terrainPlaceInfo);
            }
        }


    }

    /// <summary>
    /// Writes only the record form with burned flags, which Load reads when the plain ID lists are
    /// empty.
    /// </summary>
    public SaveTerrainVegetationPlacer Save()
    {
        var v = new SaveTerrainVegetationPlacer();
        v.NTTimerTrees = NTTimerTrees.Save();
        v.NTTimerPlants = NTTimerPlants.Save();

        v.NTTimerTreesBurned = NTTimerTreesBurned.Save();
        v.NTTimerPlantsBurned = NTTimerPlantsBurned.Save();

        foreach (var t in TerrainPlaceInfosTree)
        {
            var saveTerrainPlaceInfo = new SaveTerrainVegetationPlacer.SaveTerrainPlaceInfo();
            saveTerrainPlaceInfo.TerrainBlockID = NTIdentityManager.GetTerrainBlockNTID(t.Value.TerrainBlock);
            saveTerrainPlaceInfo.IsBurned = t.Value.IsBurned;
            v.SaveTerrainPlaceInfosTree.Add(saveTerrainPlaceInfo);
        }

        foreach (var t in TerrainPlaceInfosPlant)
        {
            var saveTerrainPlaceInfo = new SaveTerrainVegetationPlacer.SaveTerrainPlaceInfo();
            saveTerrainPlaceInfo.TerrainBlockID = NTIdentityManager.GetTerrainBlockNTID(t.Value.TerrainBlock);
            saveTerrainPlaceInfo.IsBurned = t.Value.IsBurned;
            v.SaveTerrainPlaceInfosPlant.Add(saveTerrainPlaceInfo);
        }

        return v;
    }




    public void AddTreeEntry(TerrainTree terrainTree, bool isBurned, long timeStamp)
    {
        // Adding to an empty set restarts both tree timers from the current game time, so the
        // first regrowth waits a full fresh interval.
        if (TerrainPlaceInfosTree.Count == 0)
        {
            NTTimerTrees.ReInit(NTTimeManager.NTTimeGame, (long)(TRandom.Range(AIDifficultyManager.TREE_SPAWN_RATE * GetPlayerFactor()) * 1000));
            NTTimerTreesBurned.ReInit(NTTimeManager.NTTimeGame, (long)(TRandom.Range(AIDifficultyManager.TREE_SPAWN_RATE_BURNED) * 1000));
        }

        var terrainPlaceInfo = new TerrainPlaceInfo();
        terrainPlaceInfo.TerrainBlock = terrainTree.TerrainBlock;
        terrainPlaceInfo.IsBurned = isBurned;

        // An existing entry is overwritten, so the latest call decides whether the block counts as
        // burned.
        if (TerrainPlaceInfosTree.ContainsKey(terrainPlaceInfo.TerrainBlock))
        {
            TerrainPlaceInfosTree[terrainPlaceInfo.TerrainBlock] = terrainPlaceInfo;
        }
        else
        {
            TerrainPlaceInfosTree.Add(terrainPlaceInfo.TerrainBlock, terrainPlaceInfo);
        }
    }
    public void RemoveTreeEntry(TerrainBlock t)
    {
        TerrainPlaceInfosTree.Remove(t);
    }

    public void AddPlantEntry(TerrainPlant terrainPlant, bool isBurned, long timeStamp)
    {
        // Player-seeded plants are never recorded, so only wild plants regrow on their own.
        if (terrainPlant.IsSeededByPlayer)
        {
            return;
        }

        if (TerrainPlaceInfosPlant.Count == 0)
        {
            NTTimerPlants.ReInit(NTTimeManager.NTTimeGame, (long)(TRandom.Range(AIDifficultyManager.PLANT_SPAWN_RATE * GetPlayerFactor()) * 1000));
            NTTimerPlantsBurned.ReInit(NTTimeManager.NTTimeGame, (long)(TRandom.Range(AIDifficultyManager.PLANT_SPAWN_RATE_BURNED) * 1000));
        }


        var terrainPlaceInfo = new TerrainPlaceInfo();
        terrainPlaceInfo.TerrainBlock = terrainPlant.TerrainBlock;
        terrainPlaceInfo.IsBurned = isBurned;

        if (TerrainPlaceInfosPlant.ContainsKey(terrainPlaceInfo.TerrainBlock))
        {
            TerrainPlaceInfosPlant[terrainPlaceInfo.TerrainBlock] = terrainPlaceInfo;
        }
        else
        {
            TerrainPlaceInfosPlant.Add(terrainPlaceInfo.TerrainBlock, terrainPlaceInfo);
        }
    }
    public void RemovePlantEntry(TerrainBlock t)
    {
        TerrainPlaceInfosPlant.Remove(t);
    }


    /// <summary>
    /// Collects every entry (or only burned ones) that passes IsTerrainTreeValidOnBlock and returns
    /// one at random, or null when none pass; failing entries stay in the dictionary and are
    /// checked again on the next tick.
    /// </summary>
    public TerrainBlock TryGetTreeBlock(bool isOnlyBurned)
    {
        terrainBlocksValid.Clear();
        foreach (var kp in TerrainPlaceInfosTree)
        {
            if (isOnlyBurned && !kp.Value.IsBurned)
            {
                continue;
            }

            var terrainBlock = kp.Value.TerrainBlock;
            if (!IsTerrainTreeValidOnBlock(terrainBlock))
            {
                continue;
            }

            terrainBlocksValid.Add(terrainBlock);
        }

        if (terrainBlocksValid.Count == 0)
        {
            return null;
        }

        return TRandom.GetRandomValueOfList(terrainBlocksValid);
    }
    /// <summary>
    /// Rejects inactive, unwalkable or non-grow blocks, and blocks holding a container, a zone
    /// slot, a construction tile or fire.
    /// </summary>
    private bool IsTerrainTreeValidOnBlock(TerrainBlock t)
    {
        if (!t.IsActive) return false;
        if (!t.IsWalkable)
        {
            return false;
        }
        if (!t.TerrainBlockTypeInfo.IsGrowBlock)
        {
            return false;
        }


        if (MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(t) != null)
        {
            return false;
        }

        if (MainManager.TerrainZoneManager.GetAnyTerrainZoneSlotOnTerrainBlock(t) != null)
        {
            return false;
        }
        if (MainManager.BuildingManager.BuildConstructionManager.GetConstructionZoneTileOfDict(t) != null)
        {
            return false;
        }
        if (FireManager.GetFireBlockAtIndex(t) != null)
        {
            return false;
        }

        var currentTerrainBlock = t;
        // Checks the block and the seven blocks stacked above it, eight in all, for anything
        // recorded in the block info database, so a tree needs that much clear height; plants
        // check only two.
        for (int i = 0; i < 8; i++)
        {
            if (MainManager.TerrainBlockInfoDataBase.ContainsTerrainBlockAnything(currentTerrainBlock))
            {
                return false;
            }
            currentTerrainBlock = TF.TerrainBlockTopBlock(currentTerrainBlock);
        }

        
        return true;
    }




    public TerrainBlock TryGetPlantBlock(bool isOnlyBurned)
    {
        terrainBlocksValid.Clear();
        foreach (var kp in TerrainPlaceInfosPlant)
        {
            if (isOnlyBurned && !kp.Value.IsBurned)
            {
                continue;
            }

            var terrainBlock = kp.Value.TerrainBlock;
            if (!IsTerrainPlantValidOnBlock(terrainBlock))
            {
                continue;
            }

            terrainBlocksValid.Add(terrainBlock);
        }


        if (terrainBlocksValid.Count == 0)
        {
            return null;
        }

        return TRandom.GetRandomValueOfList(terrainBlocksValid);
    }
    /// <summary>
    /// Same checks as for trees, except there is no construction-zone test, an existing plant on
    /// the block is rejected, and the height scan covers only two blocks.
    /// </summary>
    private bool IsTerrainPlantValidOnBlock(TerrainBlock t)
    {
        if (!t.IsActive) return false;
        if (!t.IsWalkable)
        {
            return false;
        }
        if (!t.TerrainBlockTypeInfo.IsGrowBlock)
        {
            return false;
        }

        if (MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(t) != null)
        {
            return false;
        }

        if (MainManager.TerrainZoneManager.GetAnyTerrainZoneSlotOnTerrainBlock(t) != null)
        {
            return false;
        }
        if (FireManager.GetFireBlockAtIndex(t) != null)
        {
            return false;
        }

        if (t.TerrainChunk3Y.GetTerrainPlantAtTerrainBlock(t) != null)
        {
            return false;
        }

        var currentTerrainBlock = t;
        for (int i = 0; i < 2; i++)
        {
            if (MainManager.TerrainBlockInfoDataBase.ContainsTerrainBlockAnything(currentTerrainBlock))
            {
                return false;
            }
            currentTerrainBlock = TF.TerrainBlockTopBlock(currentTerrainBlock);
        }

        return true;
    }






    /// <summary>
    /// Restarts from the old start plus the old length, not from now, so periods keep a fixed
    /// schedule: a timer started at 10000 with length 5000 restarts at 15000 even if it is checked
    /// at 15200.
    /// </summary>
    public bool CheckTerrainTree()
    {
        if (NTTimerTrees.IsFinished())
        {
            NTTimerTrees.ReInit(NTTimerTrees.StartTimeStamp + NTTimerTrees.MaxTime, (long)(TRandom.Range(AIDifficultyManager.TREE_SPAWN_RATE * GetPlayerFactor()) * 1000));
            return true;
        }

        return false;
    }
    public bool CheckTerrainPlant()
    {
        if (NTTimerPlants.IsFinished())
        {
            NTTimerPlants.ReInit(NTTimerPlants.StartTimeStamp + NTTimerPlants.MaxTime, (long)(TRandom.Range(AIDifficultyManager.PLANT_SPAWN_RATE * GetPlayerFactor()) * 1000));
            return true;
        }
        return false;
    }


    /// <summary>
    /// The new interval is scaled by GetBurnedTreeFactor, evaluated at the moment the timer fires.
    /// </summary>
    public bool CheckTerrainTreeBurned()
    {
        if (NTTimerTreesBurned.IsFinished())
        {
            NTTimerTreesBurned.ReInit(NTTimerTreesBurned.StartTimeStamp + NTTimerTreesBurned.MaxTime, (long)(TRandom.Range(AIDifficultyManager.TREE_SPAWN_RATE_BURNED * GetBurnedTreeFactor()) * 1000));
            return true;
        }

        return false;
    }

    public bool CheckTerrainPlantBurned()
    {
        if (NTTimerPlantsBurned.IsFinished())
        {
            NTTimerPlantsBurned.ReInit(NTTimerPlantsBurned.StartTimeStamp + NTTimerPlantsBurned.MaxTime, (long)(TRandom.Range(AIDifficultyManager.PLANT_SPAWN_RATE_BURNED * GetBurnedPlantFactor()) * 1000));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Intervals are multiplied by this: 1 AI player keeps the full interval, 2 give 0.7, 3 give
    /// 0.5, and any other count, including 0, gives 0.4.
    /// </summary>
    private float GetPlayerFactor()
    {
        var count = AIPlayerManager.GetAllAIPlayerIDs().Count;
        if (count == 1)
        {
            return 1;
        }
        else if (count == 2)
        {
            return 0.7f;
        }
        else if (count == 3)
        {
            return 0.5f;
        }
        return 0.4f;
    }

    /// <summary>
    /// Returns 0.4 + (1 - m) * 0.6, where m is the burned-entry count passed through Map0To1 with
    /// 25 and 100: an m of 0 gives 1.0, 0.5 gives 0.7, and 1 gives 0.4.
    /// </summary>
    private float GetBurnedTreeFactor()
    {
        var count = 0;
        foreach (var t in TerrainPlaceInfosTree)
        {
            if (t.Value.IsBurned)
            {
                count++;
            }
        }

        var map0To1 = MathFunctions.Map0To1(count, 25, 100);
        var mapReverse = 0.4f + ((1 - map0To1) * 0.6f);
        return mapReverse;
    }

    /// <summary>
    /// Same curve as GetBurnedTreeFactor, counted over burned plant entries.
    /// </summary>
    private float GetBurnedPlantFactor()
    {
        var count = 0;
        foreach (var t in TerrainPlaceInfosPlant)
        {
            if (t.Value.IsBurned)
            {
                count++;
            }
        }

        var map0To1 = MathFunctions.Map0To1(count, 25, 100);
        var mapReverse = 0.4f + ((1 - map0To1) * 0.6f);
        return mapReverse;
    }

   

}
