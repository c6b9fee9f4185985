/*
 * Collects terrain chunks whose meshes must be rebuilt, grouped by what needs rebuilding. The
 * groups are build-component meshes per component item (placed and pre-placed kept apart), grass,
 * prepared plants, terrain blocks, and plant meshes per plant item. Each group is a set, so a
 * chunk reported many times between executions is rebuilt once per group. The TryAdd methods only
 * record chunks. ExecuteTerrainChunkRecreation does all rebuilding in a fixed order, empties every
 * queue, then asks the construction manager to rebuild affected meshes. DestroyAll empties the
 * queues without rebuilding.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TerrainMeshChunkRecreator
{
    class MeshChunkRecreator
    {
        public HashSet<TerrainChunk3Y> TerrainChunks = new HashSet<TerrainChunk3Y>();
    }

    /// <summary>
    /// Keyed by component item, so a chunk holding two component types is queued once under each
    /// and rebuilt per type.
    /// </summary>
    static Dictionary<ItemBuildComponent, MeshChunkRecreator> MeshChunkRecrators3YPre = new Dictionary<ItemBuildComponent, MeshChunkRecreator>();
    static Dictionary<ItemBuildComponent, MeshChunkRecreator> MeshChunkRecrators3Y = new Dictionary<ItemBuildComponent, MeshChunkRecreator>();
    static MeshChunkRecreator MeshChunkRecratorsGrass = new MeshChunkRecreator();
    static MeshChunkRecreator MeshChunkRecratorsPlantPrepared = new MeshChunkRecreator();
    static MeshChunkRecreator MeshChunkRecratorsBlocks = new MeshChunkRecreator();
    static Dictionary<ItemTerrainPlant, MeshChunkRecreator> MeshChunkRecratorsPlants = new Dictionary<ItemTerrainPlant, MeshChunkRecreator>();

    public static void DestroyAll()
    {
        ClearTerrainChunksToCheck();
    }

    /// <summary>
    /// Components that are BuildComponent go to the placed queue and all others to the pre queue.
    /// Power cables of either kind are filed under their TerrainBlockMesh rather than their
    /// TerrainBlock. The first chunk for a new item creates that item's set.
    /// </summary>
    public static void TryAddMeshChunkToRecreate(BuildComponentBase buildComponentBase)
    {
        if(buildComponentBase is BuildComponent)
        {
            TerrainBlock terrainBlock = buildComponentBase is BuildComponentPowerCable ? ((BuildComponentPowerCable)buildComponentBase).TerrainBlockMesh : buildComponentBase.TerrainBlock;

            if (!MeshChunkRecrators3Y.ContainsKey(buildComponentBase.ItemBuildComponent))
            {
                MeshChunkRecreator m = new MeshChunkRecreator();
                m.TerrainChunks.Add(terrainBlock.TerrainChunk3Y);

                MeshChunkRecrators3Y.Add(buildComponentBase.ItemBuildComponent, m);
            }
            else
            {
                if (!MeshChunkRecrators3Y[buildComponentBase.ItemBuildComponent].TerrainChunks.Contains(terrainBlock.TerrainChunk3Y))
                {
                    MeshChunkRecrators3Y[buildComponentBase.ItemBuildComponent].TerrainChunks.Add(terrainBlock.TerrainChunk3Y);
                    return;
                }
            }
        }
        else
        {
            TerrainBlock terrainBlock = buildComponentBase is BuildComponentPrePowerCable ? ((BuildComponentPrePowerCable)buildComponentBase).TerrainBlockMesh : buildComponentBase.TerrainBlock;

            if (!MeshChunkRecrators3YPre.ContainsKey(buildComponentBase.ItemBuildComponent))
            {
                MeshChunkRecreator m = new MeshChunkRecreator();
                m.TerrainChunks.Add(terrainBlock.TerrainChunk3Y);

                MeshChunkRecrators3YPre.Add(buildComponentBase.ItemBuildComponent, m);
            }
            else
            {
                if (!MeshChunkRecrators3YPre[buildComponentBase.ItemBuildComponent].TerrainChunks.Contains(terrainBlock.TerrainChunk3Y))
                {
                    MeshChunkRecrators3YPre[buildComponentBase.ItemBuildComponent].TerrainChunks.Add(terrainBlock.TerrainChunk3Y);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Grass, blocks and prepared plants use a single shared set each, not one set per item.
    /// </summary>
    public static void TryAddMeshChunkToRecreateGrass(TerrainChunk3Y t)
    {
        if (!MeshChunkRecratorsGrass.TerrainChunks.Contains(t))
        {
            MeshChunkRecratorsGrass.TerrainChunks.Add(t);
            return;
        }
    }

    public static void TryAddMeshChunkToRecreateBlocks(TerrainChunk3Y t)
    {
        if (!MeshChunkRecratorsBlocks.TerrainChunks.Contains(t))
        {
            MeshChunkRecratorsBlocks.TerrainChunks.Add(t);
            return;
        }
    }

    public static void TryAddMeshChunkToRecreatePlantsPrepared(TerrainChunk3Y t)
    {
        if (!MeshChunkRecratorsPlantPrepared.TerrainChunks.Contains(t))
        {
            MeshChunkRecratorsPlantPrepared.TerrainChunks.Add(t);
            return;
        }
    }

    /// <summary>
    /// Plant meshes are rebuilt per plant item. A chunk with two plant types is queued under both
    /// and rebuilt once for each.
    /// </summary>
    public static void TryAddMeshChunkToRecreate(ItemTerrainPlant item, TerrainChunk3Y t)
    {
        if (!MeshChunkRecratorsPlants.ContainsKey(item))
        {
            MeshChunkRecreator m = new MeshChunkRecreator();
            m.TerrainChunks.Add(t);

            MeshChunkRecratorsPlants.Add(item, m);
        }
        else
        {
            if (!MeshChunkRecratorsPlants[item].TerrainChunks.Contains(t))
            {
                MeshChunkRecratorsPlants[item].TerrainChunks.Add(t);
                return;
            }
        }
    }

    /// <summary>
    /// Empties every queue but keeps the static recreator objects, so later TryAdd calls need no
    /// setup.
    /// </summary>
    static void ClearTerrainChunksToCheck()
    {
        MeshChunkRecrators3YPre.Clear();
        MeshChunkRecrators3Y.Clear();
        MeshChunkRecratorsPlantPrepared.TerrainChunks.Clear();
        MeshChunkRecratorsBlocks.TerrainChunks.Clear();
        MeshChunkRecratorsGrass.TerrainChunks.Clear();
        MeshChunkRecratorsPlants.Clear();
    }

    /// <summary>
    /// Order is pre-placed component meshes, placed component meshes, grass, prepared plants,
    /// blocks, then plants. Each chunk is handled once per group it was queued in.
    /// </summary>
    public static void ExecuteTerrainChunkRecreation()
    {
        foreach(var a in MeshChunkRecrators3YPre)
        {
            foreach (var b in a.Value.TerrainChunks)
            {
                MainManager.BuildingManager.BuildMeshManager.RecreateMeshPreFromBuildStructureManager(a.Key, b);
            }
        }

        foreach (var a in MeshChunkRecrators3Y)
        {
            foreach (var b in a.Value.TerrainChunks)
            {
                MainManager.BuildingManager.BuildMeshManager.RecreateMeshFromBuildStructureManager(a.Key, b);
            }
        }

        // After rebuilding each grass mesh, the chunk runs its zero check. A material is applied
        // only when the environment lookup returns one; otherwise the chunk keeps its current
        // grass material.
        foreach (var a in MeshChunkRecratorsGrass.TerrainChunks)
        {
            TerrainGrassManager.RecreateGrassMeshOnTerrainChunk(a.TerrainChunkItemTerrainGrass);
            a.CheckGrassZero();

            Material material = EnvironmentManager.EF.TryGetGrassMaterial(a.TerrainChunkIndex);

            if(material != null)
            {
                a.TerrainChunkItemTerrainGrass.SetSharedMaterial(material);
            }
        }

        foreach (var a in MeshChunkRecratorsPlantPrepared.TerrainChunks)
        {
            a.ReCreateTerrainPlantsPreparedOnly();
            // The rebuilt prepared plants are shown through the variant that skips the visibility
            // check.
            MainManager.TerrainManager.TrySetTerrainChunkVisibleFromPlayerNoVisCheck(a);
        }

        foreach (var a in MeshChunkRecratorsBlocks.TerrainChunks)
        {
            a.ReCreateTerrainBlocksOnly();
        }

        foreach (var a in MeshChunkRecratorsPlants)
        {
            foreach(var b in a.Value.TerrainChunks)
            {
                // Each rebuild is followed by a plant visibility reset and a zero check on that
                // chunk.
                TerrainPlantManager.ReCreateTerrainChunkPlantsMeshes(b, a.Key);
                b.ResetPlantVisibility();
                b.CheckPlantsZero();
            }
        }

        // Queues are emptied only after every loop, because changing a HashSet or Dictionary while
        // enumerating it throws. Anything queued after this point waits for the next call.
        ClearTerrainChunksToCheck();
        MainManager.BuildingManager.BuildConstructionManager.RebuildAffectedMeshes();
    }
}
