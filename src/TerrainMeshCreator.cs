/*
 * Builds Unity meshes for water surfaces, trees, plants, grass and cave top planes by appending
 * vertices, normals, UVs and triangle indices to shared static lists and then writing those lists
 * into a target mesh. Most builders follow the same order: CopyMeshToRead loads a source mesh into
 * the *Read lists, and each placed instance appends a transformed copy of those vertices. Each
 * copy's indices are shifted by the number of vertices already appended. CopyToMesh then writes
 * the accumulated lists, and ClearReadLists and ClearLists reset them. Because the lists are
 * static and shared, a builder must finish and clear before another one starts, or their geometry
 * would mix. UV2 values pack a bend factor, a small integer and a flattened block grid index into
 * floats.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class TerrainMeshCreator
{
    public static List<Color> Colors;
    /// <summary>
    /// Accumulated triangle indices for the mesh being built; every entry must already include the
    /// offset of the vertices appended before its instance.
    /// </summary>
    public static List<int> Indices;
    /// <summary>
    /// Triangle indices of the source mesh most recently loaded by CopyMeshToRead; builders copy
    /// them once per instance and add an offset.
    /// </summary>
    public static List<int> IndicesRead;
    public static bool IS_USE_NORMALS_EXTENSION = false;
    public static float NORMALS_EXTENSION_FAC = 3;

    #region --- Water ---
    /// <summary>
    /// Emits one quad per water block, using the four TerrainZone corner vertices lifted 1 +
    /// TERRAINZONE_HEIGHT above the block's global position. Normals and UVs come from the matching
    /// TerrainZone tables. Only one UV channel is filled, so the mesh is written with a single
    /// channel. An empty block list produces an empty mesh.
    /// </summary>
    public static void CreateMeshForZoneFromTerrainBlocks(List<TerrainBlock> terrainBlocks, ref Mesh mesh)
    {
        int faceCountDone = 0;
        foreach (TerrainBlock terrainBlock in terrainBlocks)
        {
            for (int i = 0; i < 4; i++)
            {
                Vertices.Add(TerrainZone.VERTICES[i] + TF.GetTerrainBlockGlobalPosition(terrainBlock) + new Vector3(0, 1 + TerrainZone.TERRAINZONE_HEIGHT, 0));
                Normals.Add(TerrainZone.NORMALS[i]);
                UVs.Add(TerrainZone.UVS[i]);
            }
            for (int i = 0; i < 6; i++)
            {
                // Each quad owns four vertices, so its six indices shift by 4 per earlier quad;
                // for the third block (faceCountDone 2) every index gets +8.
                Indices.Add(TerrainBlock.INDICES[i] + 4 * faceCountDone);
            }
            faceCountDone++;
        }
        CopyToMesh(mesh, 1, true);
        ClearLists();
    }
    #endregion

    #region --- Terrain Tree ---
    /// <summary>
    /// Copies a tree mesh into meshUV2 vertex for vertex, replacing each UV2 with a packed bend
    /// value whose second component is 0. A source mesh without UV2 data is written with only its
    /// first UV channel. There is a single source mesh, so indices are copied with an offset of 0.
    /// </summary>
    public static void ReCreateTerrainTreeMeshUV2(Mesh mesh, Mesh meshUV2)
    {
        CopyMeshToRead(mesh);
        // An empty UV2 list selects one channel; any UV2 data selects two, and UV2sRead is then
        // indexed per vertex, so it must be as long as VerticesRead.
        byte uvChannelCount = UV2sRead.Count == 0 ? (byte)1 : (byte)2;
        int indexOffSet = 0;
        for (int i = 0; i < VerticesRead.Count; i++)
        {
            Vertices.Add(VerticesRead[i]);
            Normals.Add(NormalsRead[i]);
            if (uvChannelCount >= 1)
                UVs.Add(UVsRead[i]);
            if (uvChannelCount >= 2)
                UV2s.Add(new Vector2(ConvertBendFacAndValueToFloat(UV2sRead[i].x, (int)UV2sRead[i].y), 0));
        }

        for (int i = 0; i < IndicesRead.Count; i++)
            Indices.Add(IndicesRead[i] + indexOffSet);
        indexOffSet += VerticesRead.Count;

        CopyToMesh(meshUV2, uvChannelCount, true);
        ClearReadLists();
        ClearLists();
    }
    /// <summary>
    /// Same copy as the method above, but the second UV2 component carries the flattened grid index
    /// of block t, so every vertex of the result is tagged with that one block.
    /// </summary>
    public static void ReCreateTerrainTreeMeshUV2Single(Mesh mesh, Mesh meshUV2, TerrainBlock t)
    {
        CopyMeshToRead(mesh);
        byte uvChannelCount = UV2sRead.Count == 0 ? (byte)1 : (byte)2;
        int indexOffSet = 0;
        for (int i = 0; i < VerticesRead.Count; i++)
        {
            Vertices.Add(VerticesRead[i]);
            Normals.Add(NormalsRead[i]);
            if (uvChannelCount >= 1)
                UVs.Add(UVsRead[i]);
            if (uvChannelCount >= 2)
                UV2s.Add(new Vector2(ConvertBendFacAndValueToFloat(UV2sRead[i].x, (int)UV2sRead[i].y), ConvertTerrainBlockIndexXZToFloat(t.TerrainBlockIndex)));
        }

        for (int i = 0; i < IndicesRead.Count; i++)
            Indices.Add(IndicesRead[i] + indexOffSet);
        indexOffSet += VerticesRead.Count;

        CopyToMesh(meshUV2, uvChannelCount, true);
        ClearReadLists();
        ClearLists();
    }

    /// <summary>
    /// Merges every fake tree into the border mesh. For each source mesh h, the fake trees whose
    /// Index equals h append a scaled, rotated and translated copy. indexOffSet keeps growing
    /// across all sources and instances. For example, with a 100-vertex source and two matching
    /// trees, the second copy's indices get +100. UV2sRead is read unconditionally, so each source
    /// mesh needs UV2 data.
    /// </summary>
    public static void CreateTerrainTreeBorderMesh(TerrainTreeBorderMesh terrainTreeBorderMesh)
    {
        int indexOffSet = 0;
        for (int h = 0; h < terrainTreeBorderMesh.Meshes.Count; h++)
        {
            CopyMeshToRead(terrainTreeBorderMesh.Meshes[h]);
            foreach (TerrainTreeBorderMesh.FakeTree fr in terrainTreeBorderMesh.FakeTrees)
            {
                if (fr.Index != h)
                    continue;
                for (int i = 0; i < VerticesRead.Count; i++)
                {
                    // Scale is applied first, then rotation, then translation, so the fake tree's
                    // Scale works along the source mesh's own axes.
                    Vertices.Add(fr.Rotation * Vector3.Scale(VerticesRead[i], fr.Scale) + fr.Position);
                    Normals.Add(fr.Rotation * NormalsRead[i]);
                    UVs.Add(UVsRead[i]);
                    UV2s.Add(new Vector2(ConvertBendFacAndValueToFloat(UV2sRead[i].x, (int)UV2sRead[i].y), 0));
                }

                for (int i = 0; i < IndicesRead.Count; i++)
                    Indices.Add(IndicesRead[i] + indexOffSet);
                indexOffSet += VerticesRead.Count;
            }
            // Empties the read lists before the next source mesh is loaded, so stale data from the
            // previous mesh is not reused.
            ClearReadLists();
        }
        CopyToMesh(terrainTreeBorderMesh.MeshFilter.mesh, 2, true);
        ClearReadLists();
        ClearLists();
    }

    /// <summary>
    /// Rebuilds the mesh of one burning tree from the tree's current mesh variant. The vertices use
    /// the tree's rotation and ScaleFactor and sit at its block's LocalTopMiddlePosition. Because
    /// there is a single instance, the indices need no offset. uvCannels decides which UV lists are
    /// appended.
    /// </summary>
    public static void ReCreateTerrainTreeForPOTreeBurning(POTreeBurning po, int uvCannels)
    {
        TerrainTree tr = po.TerrainTree;
        ItemTerrainTree tree = tr.ItemTerrainTree;
        CopyMeshToRead(tree.PSITerrainTree.PSITerrainTreeMeshes[po.TerrainTree.CurrentMeshIndex].Mesh);
        for (int i = 0; i < VerticesRead.Count; i++)
        {
            Vertices.Add(tr.transform.rotation * Vector3.Scale(VerticesRead[i], tr.ScaleFactor) + tr.TerrainBlock.LocalTopMiddlePosition);
            Normals.Add(tr.transform.rotation * NormalsRead[i]);
            if (uvCannels >= 1)
                UVs.Add(UVsRead[i]);
            if (uvCannels >= 2)
                UV2s.Add(new Vector2(ConvertBendFacAndValueToFloat(UV2sRead[i].x, (int)UV2sRead[i].y), ConvertTerrainBlockIndexXZToFloat(tr.TerrainBlock.TerrainBlockIndex)));
        }

        for (int i = 0; i < IndicesRead.Count; i++)
            Indices.Add(IndicesRead[i]);

        CopyToMesh(po.MeshFilter.mesh, 2, true);
        ClearReadLists();
        ClearLists();
    }
    /// <summary>
    /// Builds the burned trunk from the item named by ItemIDBurned, using the same
    /// CurrentMeshIndex. That item therefore needs at least as many mesh variants as the living
    /// tree. The result goes to MeshFilterBurned rather than MeshFilter.
    /// </summary>
    public static void ReCreateTerrainTreeForPOTreeBurningTrunk(POTreeBurning po, int uvCannels, Vector3 scaleFactor)
    {
        TerrainTree tr = po.TerrainTree;
        ItemTerrainTree tree = ItemDataBase.GetItemByID<ItemTerrainTree>(tr.ItemTerrainTree.PSITerrainTreeBurnInfo.ItemIDBurned);
        CopyMeshToRead(tree.PSITerrainTree.PSITerrainTreeMeshes[po.TerrainTree.CurrentMeshIndex].Mesh);
        for (int i = 0; i < VerticesRead.Count; i++)
        {
            // Both scales are component-wise, so their order does not matter; ScaleFactor (2,2,2)
            // with scaleFactor (1,0.5,1) gives (2,1,2).
            Vertices.Add(tr.transform.rotation * Vector3.Scale(Vector3.Scale(VerticesRead[i], tr.ScaleFactor), scaleFactor) + tr.TerrainBlock.LocalTopMiddlePosition);
            Normals.Add(tr.transform.rotation * NormalsRead[i]);
            if (uvCannels >= 1)
                UVs.Add(UVsRead[i]);
            if (uvCannels >= 2)
                UV2s.Add(new Vector2(ConvertBendFacAndValueToFloat(UV2sRead[i].x, (int)UV2sRead[i].y), ConvertTerrainBlockIndexXZToFloat(tr.TerrainBlock.TerrainBlockIndex)));
        }

        for (int i = 0; i < IndicesRead.Count; i++)
            Indices.Add(IndicesRead[i]);

        CopyToMesh(po.MeshFilterBurned.mesh, 2, true);
        ClearReadLists();
        ClearLists();
    }

    /// <summary>
    /// Builds one layer of a chunk's trees of one item type into a shared mesh and assigns the tree
    /// material. Trees of type NORMAL are given packed UV2 data, while other types only get the
    /// first UV channel.
    /// </summary>
    public static void ReCreateTerrainChunkTerrainTrees(ref TerrainChunkItemTerrainTrees terrainChunkTrees, TerrainMeshInfo terrainMeshInfo, int layer)
    {
        ItemTerrainTree tree = terrainChunkTrees.ItemTerrainTree;
        CreateTerrainTreeFaces(terrainChunkTrees, tree.PSITerrainTree.Type == TerrainTree.TREE_TYPE.NORMAL ? (byte)2 : (byte)1, layer);
        CopyToMesh(terrainMeshInfo.MeshFilter.sharedMesh, 2, true);
        terrainMeshInfo.MeshRenderer.sharedMaterial = tree.PSITerrainTree.MatTree;
        ClearReadLists();
        ClearLists();
    }
    /// <summary>
    /// Groups output by mesh variant. For each variant h, every tree in the chunk that uses h, is
    /// in the requested cave layer and is not hidden by burning appends a rotated, scaled copy.
    /// indexOffSet spans all variants, so vertices are ordered by variant first and then by
    /// dictionary order.
    /// </summary>
    private static void CreateTerrainTreeFaces(TerrainChunkItemTerrainTrees terrainChunkTrees, byte uvCannels, int layer)
    {
        int indexOffSet = 0;

        for (int h = 0; h < terrainChunkTrees.ItemTerrainTree.PSITerrainTree.PSITerrainTreeMeshes.Count; h++)
        {
            CopyMeshToRead(terrainChunkTrees.ItemTerrainTree.PSITerrainTree.PSITerrainTreeMeshes[h].Mesh);
            foreach (KeyValuePair<TerrainBlock, TerrainTree> terrainTreeKVP in terrainChunkTrees.TerrainTrees)
            {
                TerrainTree tr = terrainTreeKVP.Value;
                if (tr.CurrentMeshIndex != h)
                    continue;
                if (tr.TerrainBlock.CaveTransparentLayer != layer)
                    continue;
                // Trees hidden by burning are left out, so their geometry is not drawn alongside a
                // separate burning mesh.
                if (tr.IsBurnInVisible)
                    continue;
                TerrainBlock tb = tr.TerrainBlock;
                for (int i = 0; i < VerticesRead.Count; i++)
                {
                    Vertices.Add(tr.transform.rotation * Vector3.Scale(VerticesRead[i], tr.ScaleFactor) + tb.LocalTopMiddlePosition);
                    Normals.Add(tr.transform.rotation * NormalsRead[i]);
                    if (uvCannels >= 1)
                        UVs.Add(UVsRead[i]);
                    if (uvCannels >= 2)
                        UV2s.Add(new Vector2(ConvertBendFacAndValueToFloat(UV2sRead[i].x, (int)UV2sRead[i].y), ConvertTerrainBlockIndexXZToFloat(tr.TerrainBlock.TerrainBlockIndex)));
                }

                for (int i = 0; i < IndicesRead.Count; i++)
                    Indices.Add(IndicesRead[i] + indexOffSet);
                indexOffSet += VerticesRead.Count;
            }
            ClearReadLists();
        }
    }

    /// <summary>
    /// Builds the same faces with only the first UV channel, so fallen trees get no packed bend or
    /// block index data.
    /// </summary>
    public static void ReCreateTerrainChunkTerrainTreesFallen(ref TerrainChunkItemTerrainTrees terrainChunkTrees, TerrainMeshInfo terrainMeshInfo, int layer)
    {
        ItemTerrainTree tree = terrainChunkTrees.ItemTerrainTree;
        CreateTerrainTreeFaces(terrainChunkTrees, 1, layer);
        CopyToMesh(terrainMeshInfo.MeshFilter.sharedMesh, 2, true);
        terrainMeshInfo.MeshRenderer.sharedMaterial = tree.PSITerrainTree.MatTree;
        ClearReadLists();
        ClearLists();
    }
    /// <summary>
    /// Combines every prepared plant type of a chunk and layer into one unshadowed mesh and returns
    /// early if the chunk has no prepared mesh info. Source meshes are processed in order, and each
    /// plant type whose PreparedMeshIndex matches adds one unrotated, unscaled copy per plant. The
    /// renderer is enabled only when at least one vertex was produced.
    /// </summary>
    public static void ReCreateTerrainChunkTerrainPlantsPreparedMesh(TerrainChunk3Y terrainChunk, int layer)
    {
        if (terrainChunk.TerrainChunkPlantsPrepared.TerrainMeshInfosPlantsPrepared == null)
            return;
        int indiceOffSetToSubmesh = 0;
        for (int i = 0; i < MainManager.TerrainManager.TerrainPlantManager.PlantPreparedMeshes.Count; i++)
        {
            CopyMeshToRead(MainManager.TerrainManager.TerrainPlantManager.PlantPreparedMeshes[i]);
            // faceCount restarts for each source mesh but is shared by reference across plant
            // types, so copies from different types keep counting on from each other.
            int faceCount = 0;
            foreach (KeyValuePair<ItemTerrainPlant, TerrainChunkItemTerrainPlants> kvp in terrainChunk.TerrainChunkPlantsDict)
            {
                if (kvp.Key.PSITerrainPlant.PreparedMeshIndex == i)
                {
                    CreateTerrainPlantPreparedFaces(kvp.Value, 1, layer, ref faceCount, indiceOffSetToSubmesh);
                }
            }
            // Marks where the next source mesh's vertices begin; a first source with 10 vertices
            // and 3 plants leaves 30, so the next source's indices start at 30.
            indiceOffSetToSubmesh = Vertices.Count;
            ClearReadLists();
        }
        CopyToMesh(terrainChunk.TerrainChunkPlantsPrepared.TerrainMeshInfosPlantsPrepared.MeshFilter.sharedMesh, 1, true);
        terrainChunk.TerrainChunkPlantsPrepared.TerrainMeshInfosPlantsPrepared.MeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

        terrainChunk.TerrainChunkPlantsPrepared.SetEnabled(Vertices.Count != 0);
        ClearReadLists();
        ClearLists();
    }
    /// <summary>
    /// Appends each plant with a zone slot in the given layer, shifted only to its block's top
    /// middle. An index is offset by meshOffSet plus one source vertex count per earlier copy: with
    /// meshOffSet 30, 8 source vertices and faceCounter 2, every index gets +46.
    /// </summary>
    private static void CreateTerrainPlantPreparedFaces(TerrainChunkItemTerrainPlants terrainChunkPlants, byte uvCannels, int layer, ref int faceCounter, int meshOffSet)
    {
        foreach (KeyValuePair<TerrainBlock, TerrainPlant> terrainPlantKVP in terrainChunkPlants.TerrainPlants)
        {
            TerrainPlant tb = terrainPlantKVP.Value;
            if (tb.TerrainZonePlantSlot == null)
                continue;
            if (tb.TerrainBlock.CaveTransparentLayer != layer)
                continue;
            TerrainBlock tob = tb.TerrainBlock;
            for (int i = 0; i < VerticesRead.Count; i++)
            {
                Vertices.Add(VerticesRead[i] + tob.LocalTopMiddlePosition);
                Normals.Add(NormalsRead[i]);
                if (uvCannels >= 1)
                    UVs.Add(UVsRead[i]);
                if (uvCannels >= 2)
                    UV2s.Add(UV2sRead[i]);
            }

            for (int i = 0; i < IndicesRead.Count; i++)
                Indices.Add(IndicesRead[i] + meshOffSet + VerticesRead.Count * faceCounter);
            faceCounter = faceCounter + 1;
        }
    }

    /// <summary>
    /// Builds one layer of a chunk's plants of one item type with two UV channels and the plant
    /// material, and does nothing when no mesh info exists.
    /// </summary>
    public static void ReCreateTerrainChunkTerrainPlants(ref TerrainChunkItemTerrainPlants terrainChunkPlants, TerrainMeshInfo terrainMeshInfo, int layer)
    {
        if (terrainMeshInfo == null)
            return;
        ItemTerrainPlant p = terrainChunkPlants.ItemTerrainPlant;
        CreateTerrainPlantFaces(terrainChunkPlants, 2, layer);
        CopyToMesh(terrainMeshInfo.MeshFilter.sharedMesh, 2, true);
        terrainMeshInfo.MeshRenderer.sharedMaterial = p.PSITerrainPlant.MatPlant;
        ClearReadLists();
        ClearLists();
    }
    private static void CreateTerrainPlantFaces(TerrainChunkItemTerrainPlants terrainChunkPlants, byte uvCannels, int layer)
    {
        int indexOffSet = 0;

        for (int h = 0; h < terrainChunkPlants.ItemTerrainPlant.PSITerrainPlant.PSITerrainPlantMeshes.Count; h++)
        {
            CopyMeshToRead(terrainChunkPlants.ItemTerrainPlant.PSITerrainPlant.PSITerrainPlantMeshes[h].Mesh);
            foreach (KeyValuePair<TerrainBlock, TerrainPlant> terrainPlantKVP in terrainChunkPlants.TerrainPlants)
            {
                TerrainPlant tb = terrainPlantKVP.Value;
                if (tb.CurrentMeshIndex != h)
                    continue;
                if (tb.TerrainBlock.CaveTransparentLayer != layer)
                    continue;
                TerrainBlock tob = tb.TerrainBlock;
                // Plants rotate only around Y by their own YRotation; the UV2 values below are
                // copied unchanged rather than packed.
                Quaternion rot = Quaternion.Euler(0, tb.YRotation, 0);
                Vector3 off = tob.LocalTopMiddlePosition + new Vector3(0, 0, 0);
                for (int i = 0; i < VerticesRead.Count; i++)
                {
                    Vertices.Add(rot * Vector3.Scale(VerticesRead[i], tb.ScaleFactor) + off);
                    Normals.Add(rot * NormalsRead[i]);
                    if (uvCannels >= 1)
                        UVs.Add(UVsRead[i]);
                    if (uvCannels >= 2)
                        UV2s.Add(new Vector2(UV2sRead[i].x, UV2sRead[i].y));
                }

                for (int i = 0; i < IndicesRead.Count; i++)
                    Indices.Add(IndicesRead[i] + indexOffSet);
                indexOffSet += VerticesRead.Count;
            }
            ClearReadLists();
        }
    }

    /// <summary>
    /// Builds one layer of a chunk's grass with two UV channels and the grass material, and turns
    /// shadow casting off for it.
    /// </summary>
    public static void ReCreateTerrainChunkTerrainGrass(ref TerrainChunkItemTerrainGrass t, TerrainMeshInfo terrainMeshInfo, int layer)
    {
        if (terrainMeshInfo == null)
            return;
        ItemTerrainGrass g = t.ItemTerrainGrass;
        CreateTerrainPlantFacesGrass(t, 2, layer);
        CopyToMesh(terrainMeshInfo.MeshFilter.sharedMesh, 2, true);
        terrainMeshInfo.MeshRenderer.sharedMaterial = g.PSITerrainGrass.MatPlant;
        terrainMeshInfo.MeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        ClearReadLists();
        ClearLists();
    }
    /// <summary>
    /// Selects source meshes per grass entry. MeshIndex 0 allows meshes 0 to 2, and any other
    /// MeshIndex allows only that mesh. Mesh 1 is then limited to non-plants and mesh 2 to plants.
    /// So MeshIndex 0 gives meshes 0 and 1 for grass and 0 and 2 for plants, while MeshIndex 1 on a
    /// plant gives nothing.
    /// </summary>
    private static void CreateTerrainPlantFacesGrass(TerrainChunkItemTerrainGrass t, byte uvCannels, int layer)
    {
        int indexOffSet = 0;

        for (int h = 0; h < t.ItemTerrainGrass.PSITerrainGrass.Meshes.Count; h++)
        {
            CopyMeshToRead(t.ItemTerrainGrass.PSITerrainGrass.Meshes[h]);
            foreach (KeyValuePair<TerrainBlock, TerrainGrass> terrainGrassKVP in t.TerrainGrass)
            {
                TerrainGrass tg = terrainGrassKVP.Value;
                if (tg.MeshIndex==0)
                {
                    if (h >= 3)
                        continue;
                }
                else
                {
                    if (tg.MeshIndex != h)
                        continue;
                }
                if(h==1 && tg.IsPlant)
                    continue;
                if(h==2 && !tg.IsPlant)
                    continue;
                if (tg.TerrainBlock.CaveTransparentLayer != layer)
                    continue;
                TerrainBlock tb = tg.TerrainBlock;
                // Mesh 1 uses MeshRotation instead of YRotation, so that mesh can be turned
                // independently of the others.
                Quaternion rot = Quaternion.Euler(0, h == 1 ? tg.MeshRotation : tg.YRotation, 0);
                Vector3 off = tb.LocalTopMiddlePosition;
                // tI alternates every four vertices: vertices 0-3 use 0, 4-7 use 1, 8-11 use 0
                // again. With TextureIndex 3, successive groups pack the values 6 and 7 in turn.
                int tI = 0;
                for (int i = 0; i < VerticesRead.Count; i++)
                {
                    if (i != 0 && i % 4 == 0)
                    {
                        tI++;
                        if (tI == 2)
                            tI = 0;
                    }
                    Vertices.Add(rot * Vector3.Scale(VerticesRead[i], tg.ScaleFactor) + tb.LocalTopMiddlePosition);
                    Normals.Add(rot * NormalsRead[i]);
                    if (uvCannels >= 1)
                        UVs.Add(UVsRead[i]);
                    if (uvCannels >= 2)
                        UV2s.Add(new Vector2(ConvertBendFacAndValueToFloat(UV2sRead[i].x, tg.TextureIndex * 2 + tI), ConvertTerrainBlockIndexXZToFloat(tg.TerrainBlock.TerrainBlockIndex)));
                }

                for (int i = 0; i < IndicesRead.Count; i++)
                    Indices.Add(IndicesRead[i] + indexOffSet);
                indexOffSet += VerticesRead.Count;
            }
            ClearReadLists();
        }
    }

    /// <summary>
    /// Flattens x and z in row-major order and ignores y. With TerrainBlocksSize.x 64, the index
    /// (5, y, 2) gives 5 + 64*2 = 133. The float holds this exactly while it stays below
    /// 16,777,216.
    /// </summary>
    private static float ConvertTerrainBlockIndexXZToFloat(Vector3Int terrainBlockIndex)
    {
        int val = terrainBlockIndex.x + (MainManager.TerrainManager.TerrainBlocksSize.x * terrainBlockIndex.z);
        return val;
    }
    /// <summary>
    /// Puts the bend factor, scaled by 9999 and truncated, in the low four decimal digits and the
    /// value in the ten-thousands. A bend of 0.5 and a value of 3 give 4999 + 30000 = 34999. Bend
    /// factors within 0 to 1 stay below 10000 and do not reach the value digits.
    /// </summary>
    private static float ConvertBendFacAndValueToFloat(float bendFactor, int value)
    {
        int val = (int)(bendFactor * 9999) + value * 10000;
        return val;
    }
    #endregion

    #region --- TerrainBlockMesh ---

    #region --- CavePlane ---
    /// <summary>
    /// Builds the top cave planes for the given bounds and layer into the mesh, which also becomes
    /// the collider mesh. Only the read lists' counterparts filled here are cleared afterwards.
    /// </summary>
    public static void ReCreateTerrainBlockMeshCavePlane(ref TerrainMeshInfo terrainMeshInfo, Vector2Int xBounds, Vector2Int yBounds, Vector2Int zBounds, int layer)
    {
        CreateTerrainBlockMeshCavePlanes(xBounds, yBounds, zBounds, layer);
        CopyToMesh(terrainMeshInfo.MeshFilter.sharedMesh, 2, true);
        terrainMeshInfo.MeshCollider.sharedMesh = terrainMeshInfo.MeshFilter.sharedMesh;
        terrainMeshInfo.MeshCollider.enabled = false;
        terrainMeshInfo.MeshCollider.enabled = true;
        ClearLists();
    }

    /// <summary>
    /// Scans one y row, (layer+1)*3-1, which is row 2 for layer 0 and row 5 for layer 1. The scan
    /// runs column by column in x and then along z. Consecutive visible top planes that
    /// IsNextZValid accepts extend one combined face; otherwise the current run is stored and a new
    /// one starts. Stored runs are then merged, and only those not marked IsCombined emit geometry.
    /// </summary>
    private static void CreateTerrainBlockMeshCavePlanes(Vector2Int xBounds, Vector2Int yBounds, Vector2Int zBounds, int layer)
    {
        int indexOffSet = 0;
        TerrainCombinedFaceInfo currentCFInfoTop = new TerrainCombinedFaceInfo();
        currentCFInfoTop.Clear();

        for (int x = xBounds.x; x < xBounds.y; x++)
        {
            for (int z = zBounds.x; z < zBounds.y; z++)
            {
                TerrainBlock tb = MainManager.TerrainManager.TerrainBlocks[x, (layer + 1) * 3 - 1, z];
                if (tb.CaveTransparentLayer != layer)
                    continue;
                // Top
                if (tb.VisibleTopCavePlane)
                {
                    if (!currentCFInfoTop.IsInit)
                        currentCFInfoTop.Init(tb);
                    else
                    {
                        if (!currentCFInfoTop.IsNextZValid(tb))
                        {
                            terrainBlockCombinedFaceInfosTop.Add(currentCFInfoTop);
                            currentCFInfoTop = new TerrainCombinedFaceInfo();
                            currentCFInfoTop.Init(tb);
                        }
                    }
                }
            }
            // Closes the run at the end of each x column, so a run never continues into the next
            // column.
            if (currentCFInfoTop.IsInit)
            {
                terrainBlockCombinedFaceInfosTop.Add(currentCFInfoTop);
                currentCFInfoTop = new TerrainCombinedFaceInfo();
            }
        }
        if (currentCFInfoTop.IsInit)
        {
            terrainBlockCombinedFaceInfosTop.Add(currentCFInfoTop);
            currentCFInfoTop = new TerrainCombinedFaceInfo();
        }
        CombineTerrainCombinedFaceInfos(terrainBlockCombinedFaceInfosTop, TerrainBlock.INDEX_TOP);
        for (int i = 0; i < terrainBlockCombinedFaceInfosTop.Count; i++)
        {
            if (!terrainBlockCombinedFaceInfosTop[i].IsCombined)
                AddTerrainBlockCombinedFace(TerrainBlock.INDEX_TOP, terrainBlockCombinedFaceInfosTop[i], ref indexOffSet, true);
        }
        // The static list is reused between calls, so it must be emptied here or the next build
        // would emit these faces again.
        terrainBlockCombinedFaceInfosTop.Clear();
    }
    #endregion

    /// <summary>
    /// Builds the full block faces for the bounds and layer with two UV channels, and gives the
    /// result to the collider as well.
    /// </summary>
    public static void ReCreateTerrainBlockMesh(ref TerrainMeshInfo terrainMeshInfo, Vector2Int xBounds, Vector2Int yBounds, Vector2Int zBounds, int layer)
    {
        CreateTerrainBlockFaces(xBounds, yBounds, zBounds, layer);
        CopyToMesh(terrainMeshInfo.MeshFilter.sharedMesh, 2, true);
        terrainMeshInfo.MeshCollider.sharedMesh = terrainMeshInfo.MeshFilter.sharedMesh;
        terrainMeshInfo.MeshCollider.enabled = false;
        terrainMeshInfo.MeshCollider.enabled = true;
        ClearLists();
    }
    /// <summary>
    /// Per-direction scratch lists of combined face runs; they are static and reused, so each
    /// builder clears the lists it filled.
    /// </summary>
    private static List<TerrainCombinedFaceInfo> terrainBlockCombinedFaceInfosTop = new List<TerrainCombinedFaceInfo>();
    private static List<TerrainCombinedFaceInfo> terrainBlockCombinedFaceInfosBottom = new List<TerrainCombinedFaceInfo>();
    private static List<TerrainCombinedFaceInfo> terrainBlockCombinedFaceInfosRight = new List<TerrainCombinedFaceInfo>();
    private static List<TerrainCombinedFaceInfo> terrainBlockCombinedFaceInfosLeft = new List<TerrainCombinedFaceInfo>();
    private static List<TerrainCombinedFaceInfo> terrainBlockCombinedFaceInfosFront = new List<TerrainCombinedFaceInfo>();
    private static List<TerrainCombinedFaceInfo> terrainBlockCombinedFaceInfosBack = new List<TerrainCombinedFaceInfo>();

    private static bool checkRoofZone = false;
    /// <summary>
    /// The index offset starts at 0 for every mesh, because each call builds a fresh mesh from
    /// empty lists.
    /// </summary>
    private static void CreateTerrainBlockFaces(Vector2Int xBounds, Vector2Int yBounds, Vector2Int zBounds, int layer)
    {
        int indexOffSet = 0;
        CreateBigFaces(xBounds, yBounds, zBounds, ref indexOffSet, layer);
    }
    #endregion
}
