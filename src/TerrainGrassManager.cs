/*
 * Keeps per-chunk grass records in step with the terrain and with what is built on it.
 * CreateTerrainGrassForTerrainChunk fills a chunk with one TerrainGrass per eligible block, keyed
 * by block in the chunk's TerrainGrass dictionary, and creates the mesh infos lazily. Later
 * single-block changes go through the Try methods, which first check buildings, zones, mining jobs
 * and plants. Each change to an entry queues its chunk with TerrainMeshChunkRecreator rather than
 * rebuilding at once. The cutout methods push a rectangle and a height to every grass material and
 * to EnvironmentManager.EF.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TerrainGrassManager : MonoBehaviour
{
    /// <summary>
    /// Mesh indices for grass on a block that has a top-direction power cable, chosen by which
    /// sides the cable connects; MeshIndex 0 is what the grass is reset to when the cable is
    /// removed.
    /// </summary>
    private const int MESH_INDEX_PC_CROSS = 6;
    private const int MESH_INDEX_PC_T = 5;
    private const int MESH_INDEX_PC_CORNER = 4;
    private const int MESH_INDEX_PC_STRAIGHT = 3;

    public static void Init() { }

    /// <summary>
    /// Only clears the cutout coordinates; grass entries stay in their chunks.
    /// </summary>
    public static void DestroyAll()
    {
        SetGrassCutCoordsNull();
    }

    public static TerrainGrass GetTerrainGrassOnTerrainBlock(TerrainBlock terrainBlock)
    {
        return terrainBlock.TerrainChunk3Y.GetTerrainGrassAtTerrainBlock(terrainBlock);
    }

    //Grass Cutout Shader

    public static void SetGrassCutCoords(TerrainBlock tStart, Vector3Int area)
    {
        if(tStart == null)
        {
            return;
        }

        // The far corner is the start index offset by area, so area may point in either direction
        // along x and z.
        int xStartModified = tStart.TerrainBlockIndex.x + area.x;
        int ZStartModified = tStart.TerrainBlockIndex.z + area.z;
        int xMin;
        int xMax;
        int zMin;
        int zMax;

        // Orders the two x values into min and max. With start x 10 and area.x 3 this gives
        // 10..13, and with area.x 0 both ends are 10.
        if (tStart.TerrainBlockIndex.x < xStartModified)
        {
            xMin = tStart.TerrainBlockIndex.x;
            xMax = xStartModified;
        }
        else
        {
            xMin = xStartModified;
            xMax = tStart.TerrainBlockIndex.x;
        }

        if (tStart.TerrainBlockIndex.z < ZStartModified)
        {
            zMin = tStart.TerrainBlockIndex.z;
            zMax = ZStartModified;
        }
        else
        {
            zMin = ZStartModified;
            zMax = tStart.TerrainBlockIndex.z;
        }

        // A negative extent moves the range up by one. With start x 10 and area.x -3, the range
        // 7..10 becomes 8..11.
        if(area.x < 0)
        {
            xMin++;
            xMax++;
        }
        if (area.z < 0)
        {
            zMin++;
            zMax++;
        }

        Vector4 v = new Vector4(xMin, xMax, zMin, zMax);
        // The cutout height is one above the start block's y, so only the layer resting on top of
        // it is affected.
        int height = tStart.TerrainBlockIndex.y + 1;
        foreach (var item in TerrainVegetationManager.TerrainGrassMaterials)
        {
            item.SetVector("_CutoutCoords", v);
            item.SetFloat("_CutoutCoordsHeight", height);
        }

        EnvironmentManager.EF.SetGrassCutCoords(v, height);
    }

    public static void SetGrassCutCoordsNull()
    {
        foreach (var item in TerrainVegetationManager.TerrainGrassMaterials)
        {
            // Vector3.zero converts implicitly to a zero Vector4. The height float is not reset
            // here.
            item.SetVector("_CutoutCoords", Vector3.zero);
        }

        EnvironmentManager.EF.SetGrassCutCoordsNull();
    }

    //Create / Recreate

    public static void CreateTerrainGrassForTerrainChunk(TerrainChunk3Y t)
    {
        // A new container replaces any previous one, so calling this again discards the chunk's
        // existing grass entries and mesh infos.
        t.TerrainChunkItemTerrainGrass = new TerrainChunkItemTerrainGrass();
        t.TerrainChunkItemTerrainGrass.ItemTerrainGrass = ItemDataBase.GetItemByID<ItemTerrainGrass>(2000);

        t.TerrainChunkItemTerrainGrass.TransparentIndex = t.TransparentIndex;

        // Each bound is a min/max pair with an exclusive upper end.
        for (int x = t.XBounds.x; x < t.XBounds.y; x++)
        {
            for (int y = t.YBounds.x; y < t.YBounds.y; y++)
            {
                for (int z = t.ZBounds.x; z < t.ZBounds.y; z++)
                {
                    TerrainBlock terrainBlock = MainManager.TerrainManager.TerrainBlocks[x, y, z];

                    // Grass is created only on active grass-type blocks whose top face is visible
                    // and whose y is at most 45.
                    if (terrainBlock.IsActive == false || terrainBlock.VisibleTop == false || terrainBlock.TerrainBlockTypeInfo.IsGrassBlock == false || y > 45)
                    {
                        continue;
                    }

                    TerrainChunk3Y terrainChunk = t;

                    TerrainGrass newTerrainGrass = new TerrainGrass();
                    // Height varies randomly between 0.85 and 1.05 here, while single additions
                    // use 0.95 to 1.05.
                    newTerrainGrass.ScaleFactor = new Vector3(1, UnityEngine.Random.Range(0.85f, 1.05f), 1);
                    newTerrainGrass.TextureIndex = GetTextureTypeOfTerrainBlock(terrainBlock);
                    newTerrainGrass.MeshRotation = GetMeshotationOfTerrainBlock(terrainBlock);
                    newTerrainGrass.Init(terrainChunk.TerrainChunkItemTerrainGrass.ItemTerrainGrass, terrainBlock);

                    // Dictionary.Add would throw on a block already present, but the container is
                    // fresh and each block is visited once.
                    terrainChunk.TerrainChunkItemTerrainGrass.TerrainGrass.Add(terrainBlock, newTerrainGrass);


                    CreateMeshInfoIfNeeded(terrainChunk.TerrainChunkItemTerrainGrass, terrainChunk, terrainBlock);
                }
            }
        }
    }

    /// <summary>
    /// Gives a 2x2 checkerboard of texture indices from coordinate parity; for example x 3, z 4
    /// gives 1. A negative coordinate keeps its sign under % and falls through to 3.
    /// </summary>
    private static int GetTextureTypeOfTerrainBlock(TerrainBlock terrainBlock)
    {
        int x = terrainBlock.TerrainBlockIndex.x % 2;
        int z = terrainBlock.TerrainBlockIndex.z % 2;

        if (x == 0 && z == 0) return 0;
        if (x == 1 && z == 0) return 1;
        if (x == 0 && z == 1) return 2;
        return 3;
    }
    /// <summary>
    /// Produces a repeating diagonal pattern of rotations in 45-degree steps from 0 to 315. For
    /// example x 10, z 5 gives x 2, then (5+2)%8 = 7, so 315.
    /// </summary>
    private static float GetMeshotationOfTerrainBlock(TerrainBlock terrainBlock)
    {
        int x = terrainBlock.TerrainBlockIndex.x % 8;
        int z = (terrainBlock.TerrainBlockIndex.z + x) % 8;

        return (z * 45);
    }

    public static void RecreateGrassMeshOnTerrainChunk(TerrainChunkItemTerrainGrass t)
    {
        // Rebuilds the cave-layer grass mesh under the chunk's transparent index. Unlike the
        // outside variant, it does not skip a null mesh info.
        TerrainMeshCreator.ReCreateTerrainChunkTerrainGrass(ref t, t.TerrainMeshInfosPlants, t.TransparentIndex);
    }

    public static void RecreateGrassMeshOutOnTerrainChunk(TerrainChunkItemTerrainGrass t)
    {
        if (t.TerrainMeshInfosPlantsOut != null)
        {
            // Outside grass always uses layer index -1.
            TerrainMeshCreator.ReCreateTerrainChunkTerrainGrass(ref t, t.TerrainMeshInfosPlantsOut, -1);
        }
    }

    /// <summary>
    /// Runs once per grass block. It creates at most one mesh info for blocks in a cave transparent
    /// layer and one for blocks with CaveTransparentLayer -1, the first time each kind is seen in
    /// the chunk.
    /// </summary>
    private static void CreateMeshInfoIfNeeded(TerrainChunkItemTerrainGrass tc, TerrainChunk3Y tc3y, TerrainBlock t)
    {
        if (tc.TerrainMeshInfosPlants == null && t.CaveTransparentLayer != -1)
        {
            TerrainMeshInfo terrainMeshInfo = new TerrainMeshInfo();
            tc3y.InitTerrainMeshInfoBlocks(terrainMeshInfo, "TerrainGrassLayer" + tc3y.TransparentIndex, false);
            tc.TerrainMeshInfosPlants = terrainMeshInfo;
        }

        if (tc.TerrainMeshInfosPlantsOut == null && t.CaveTransparentLayer == -1)
        {
            TerrainMeshInfo terrainMeshInfo = new TerrainMeshInfo();
            tc3y.InitTerrainMeshInfoBlocks(terrainMeshInfo, "TerrainGrassLayer" + -1, false);
            tc.TerrainMeshInfosPlantsOut = terrainMeshInfo;
        }
    }

    //Grass Manager

    public static TerrainGrass AddTerrainGrassOnTerrainBlock(TerrainBlock terrainBlock)
    {
        // Adds to the block's chunk without checking for an existing entry, so Dictionary.Add
        // throws if the block already has grass; TryAddTerrainGrassBuildComponent checks this
        // first.
        TerrainGrass newTerrainGrass = new TerrainGrass();
        newTerrainGrass.ScaleFactor = new Vector3(1, UnityEngine.Random.Range(0.95f, 1.05f), 1);
        newTerrainGrass.TextureIndex = GetTextureTypeOfTerrainBlock(terrainBlock);
        newTerrainGrass.MeshRotation = GetMeshotationOfTerrainBlock(terrainBlock);
        newTerrainGrass.Init(terrainBlock.TerrainChunk3Y.TerrainChunkItemTerrainGrass.ItemTerrainGrass, terrainBlock);

        terrainBlock.TerrainChunk3Y.TerrainChunkItemTerrainGrass.TerrainGrass.Add(terrainBlock, newTerrainGrass);
        
        // Only queues the chunk, so the mesh changes when the recreator runs.
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreateGrass(terrainBlock.TerrainChunk3Y);

        return newTerrainGrass;
    }

    /// <summary>
    /// Returns true only when an entry was removed; a rebuild is queued only in that case.
    /// </summary>
    public static bool RemoveTerrainGrassOnTerrainBlock(TerrainBlock terrainBlock)
    {
        if (terrainBlock.TerrainChunk3Y.TerrainChunkItemTerrainGrass.TerrainGrass.ContainsKey(terrainBlock))
        {
            terrainBlock.TerrainChunk3Y.TerrainChunkItemTerrainGrass.TerrainGrass.Remove(terrainBlock);
            TerrainMeshChunkRecreator.TryAddMeshChunkToRecreateGrass(terrainBlock.TerrainChunk3Y);
            return true;
        }
        return false;
    }

    public static void TryRemoveTerrainGrassBuildComponent(TerrainBlock terrainBlock)
    {
        // Silently ignores null, inactive and non-grass blocks.
        if (terrainBlock == null || terrainBlock.TerrainBlockTypeInfo.IsGrassBlock == false || terrainBlock.IsActive == false)
        {
            return;
        }
        RemoveTerrainGrassOnTerrainBlock(terrainBlock);
    }

    public static void TryAddTerrainGrassBuildComponent(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null || terrainBlock.TerrainBlockTypeInfo.IsGrassBlock == false || terrainBlock.IsActive == false)
        {
            return;
        }

        // Each check below blocks regrowth and returns early: a build component on this block or
        // on the block returned by TF.TerrainBlockTopBlock that removes grass, a foundation
        // pre-build entry, a live zone slot, a mining job on this block, or grass already present.
        BuildComponent b = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(terrainBlock);
        if (b != null && b.ItemBuildComponent.PSIBuildBlockInfo.IsRemovingGrass)
        {
            return;
        }

        BuildComponent bTop = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockTopBlock(terrainBlock));
        if (bTop != null && bTop.ItemBuildComponent.PSIBuildBlockInfo.IsRemovingGrass)
        {
            return;
        }

        BuildComponentPre bPre = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPreFoundation>(terrainBlock);
        if (bPre != null)
        {
            return;
        }

        TerrainZoneSlot tzs = MainManager.TerrainZoneManager.GetAnyTerrainZoneSlotOnTerrainBlock(terrainBlock);

        if (tzs != null && tzs.IsDestroyed == false)
        {
            return;
        }

        TerrainJobMineBlock tj = TerrainJobManager.CheckIfTerrainJobMineBlockAlreadyExistsOnlyOnBlock(terrainBlock);
        if (tj != null)
        {
            return;
        }

        if (terrainBlock.TerrainChunk3Y.TerrainChunkItemTerrainGrass.TerrainGrass.ContainsKey(terrainBlock))
        {
            return;
        }

        TerrainGrass newTerrainGrass = AddTerrainGrassOnTerrainBlock(terrainBlock);
        // New grass starts unmarked as a plant; the plant check below can set the flag again.
        newTerrainGrass.IsPlant = false;


        // A top-direction cable on this block takes priority, and the grass is shaped to it and
        // its four neighbours. Otherwise a plant on the block sets the flag instead.
        BuildComponentPowerCable bPC = MainManager.BuildingManager.BuildPowerManager.GetBuildComponentPowerCableOfTerrainBlock(newTerrainGrass.TerrainBlock, BuildingManager.DIRECTION_TYPE.TOP);

        if (bPC != null)
        {
            TryUpdateGrassFromPowerCable(bPC.BuildPowerCableInfoSingle, true);
            return;
        }

        TerrainPlant tP = terrainBlock.TerrainChunk3Y.GetTerrainPlantAtTerrainBlock(terrainBlock);
        if (tP != null)
        {
            TryUpdateGrassFromTerrainPlant(tP);
        }
    }

    /// <summary>
    /// Returns null when the block has no grass, which the update methods use as their skip signal.
    /// </summary>
    private static TerrainGrass GetTerrainGrass(TerrainBlock t)
    {
        if (t.TerrainChunk3Y.TerrainChunkItemTerrainGrass.TerrainGrass.ContainsKey(t))
        {
            return t.TerrainChunk3Y.TerrainChunkItemTerrainGrass.TerrainGrass[t];
        }
        return null;
    }

    public static void TryUpdateGrassFromTerrainPlant(TerrainPlant tP)
    {
        // tP.TerrainBlock is read before the null test below, so tP must not be null here.
        TerrainGrass g = GetTerrainGrass(tP.TerrainBlock);

        if (g == null)
        {
            return;
        }

        // The flag stays set only while the plant exists and is not destroyed.
        g.IsPlant = (tP != null && tP.IsDestroyed == false);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreateGrass(tP.TerrainBlock.TerrainChunk3Y);
    }

    public static void TryUpdateGrassFromPowerCable(BuildPowerCableInfoSingle b, bool add)
    {
        // Only top-direction cables affect grass.
        if (b.DirectionType != BuildingManager.DIRECTION_TYPE.TOP)
        {
            return;
        }

        // The four neighbour cables are read before this cable's grass is updated, then each
        // neighbour is recomputed with add true from its own connectors, so their shapes follow a
        // newly joined or removed cable.
        BuildComponentPowerCable bF = MainManager.BuildingManager.BuildPowerManager.GetBuildComponentPowerCableOfTerrainBlock(TF.TerrainBlockFrontBlock(b.TerrainBlock), BuildingManager.DIRECTION_TYPE.TOP);
        BuildComponentPowerCable bR = MainManager.BuildingManager.BuildPowerManager.GetBuildComponentPowerCableOfTerrainBlock(TF.TerrainBlockRightBlock(b.TerrainBlock), BuildingManager.DIRECTION_TYPE.TOP);
        BuildComponentPowerCable bB = MainManager.BuildingManager.BuildPowerManager.GetBuildComponentPowerCableOfTerrainBlock(TF.TerrainBlockBackBlock(b.TerrainBlock), BuildingManager.DIRECTION_TYPE.TOP);
        BuildComponentPowerCable bL = MainManager.BuildingManager.BuildPowerManager.GetBuildComponentPowerCableOfTerrainBlock(TF.TerrainBlockLeftBlock(b.TerrainBlock), BuildingManager.DIRECTION_TYPE.TOP);
        TryUpdateGrassFromPowerCable2(b, add);

        if (bF != null)
        {
            TryUpdateGrassFromPowerCable2(bF.BuildPowerCableInfoSingle, true);
        }
        if (bR != null)
        {
            TryUpdateGrassFromPowerCable2(bR.BuildPowerCableInfoSingle, true);
        }
        if (bB != null)
        {
            TryUpdateGrassFromPowerCable2(bB.BuildPowerCableInfoSingle, true);
        }
        if (bL != null)
        {
            TryUpdateGrassFromPowerCable2(bL.BuildPowerCableInfoSingle, true);
        }
    }

    /// <summary>
    /// Maps the cable's connected sides (F, R, B, L) to a mesh index and Y rotation. The chain
    /// order matters: all four sides give the cross, then the three-way T shapes, then corners,
    /// then straights. For example R, B and L give T at 270; only R and L fail every corner test
    /// and give straight at 0. With add true and one or no connected side, no branch matches and
    /// the previous mesh and rotation are kept. The chunk is queued for rebuild in every case where
    /// grass exists.
    /// </summary>
    private static void TryUpdateGrassFromPowerCable2(BuildPowerCableInfoSingle b, bool add)
    {
        TerrainGrass g = GetTerrainGrass(b.TerrainBlock);

        if (g == null)
        {
            return;
        }

        // Removing the cable resets the grass to mesh 0 with no rotation.
        if (add == false)
        {
            g.MeshIndex = 0;
            g.YRotation = 0;
        }
        else if (b.PowerCableConnectorInfo.ConnectorTypeB != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL &&
            b.PowerCableConnectorInfo.ConnectorTypeF != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL &&
            b.PowerCableConnectorInfo.ConnectorTypeR != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL &&
            b.PowerCableConnectorInfo.ConnectorTypeL != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL)
        {
            g.MeshIndex = MESH_INDEX_PC_CROSS;
            g.YRotation = 0;
        }
        else if (b.PowerCableConnectorInfo.ConnectorTypeR != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL &&
               b.PowerCableConnectorInfo.ConnectorTypeB != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL &&
               b.PowerCableConnectorInfo.ConnectorTypeL != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL)
        {
            g.MeshIndex = MESH_INDEX_PC_T;
            g.YRotation = 270;
        }
        else if (b.PowerCableConnectorInfo.ConnectorTypeB != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL &&
              b.PowerCableConnectorInfo.ConnectorTypeL != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL &&
              b.PowerCableConnectorInfo.ConnectorTypeF != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL)
        {
            g.MeshIndex = MESH_INDEX_PC_T;
            g.YRotation = 0;
        }
        else if (b.PowerCableConnectorInfo.ConnectorTypeL != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL &&
               b.PowerCableConnectorInfo.ConnectorTypeF != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL &&
               b.PowerCableConnectorInfo.ConnectorTypeR != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL)
        {
            g.MeshIndex = MESH_INDEX_PC_T;
            g.YRotation = 90;
        }
        else if (b.PowerCableConnectorInfo.ConnectorTypeF != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL &&
               b.PowerCableConnectorInfo.ConnectorTypeR != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL &&
               b.PowerCableConnectorInfo.ConnectorTypeB != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL)
        {
            g.MeshIndex = MESH_INDEX_PC_T;
            g.YRotation = 180;
        }
        else if (b.PowerCableConnectorInfo.ConnectorTypeR != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL &&
          b.PowerCableConnectorInfo.ConnectorTypeB != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL)
        {
            g.MeshIndex = MESH_INDEX_PC_CORNER;
            g.YRotation = 180;
        }
        else if (b.PowerCableConnectorInfo.ConnectorTypeB != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL &&
            b.PowerCableConnectorInfo.ConnectorTypeL != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL)
        {
            g.MeshIndex = MESH_INDEX_PC_CORNER;
            g.YRotation = 270;
        }
        else if (b.PowerCableConnectorInfo.ConnectorTypeL != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL &&
               b.PowerCableConnectorInfo.ConnectorTypeF != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL)
        {
            g.MeshIndex = MESH_INDEX_PC_CORNER;
            g.YRotation = 0;
        }
        else if (b.PowerCableConnectorInfo.ConnectorTypeF != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL &&
               b.PowerCableConnectorInfo.ConnectorTypeR != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL)
        {
            g.MeshIndex = MESH_INDEX_PC_CORNER;
            g.YRotation = 90;
        }
        else if (b.PowerCableConnectorInfo.ConnectorTypeB != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL &&
          b.PowerCableConnectorInfo.ConnectorTypeF != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL)
        {
            g.MeshIndex = MESH_INDEX_PC_STRAIGHT;
            g.YRotation = 90;
        }
        else if (b.PowerCableConnectorInfo.ConnectorTypeR != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL &&
          b.PowerCableConnectorInfo.ConnectorTypeL != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL)
        {
            g.MeshIndex = MESH_INDEX_PC_STRAIGHT;
            g.YRotation = 0;
        }

        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreateGrass(b.TerrainBlock.TerrainChunk3Y);
    }
}
