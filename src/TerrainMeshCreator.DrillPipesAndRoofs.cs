/*
 * Builds vertex, normal, UV, color and index data for deep-drilling pipes and roof tiles into the
 * class's shared lists, then copies those lists into Unity meshes. Pipe methods stack a read-in
 * pipe mesh at fixed vertical steps and may top the stack with a shorter segment. Roof methods
 * place a top plane, a lowered reversed underside, side planes, overhang planes and base planes
 * for each tile, each rotated and moved to its terrain block. The face methods append data and
 * advance a vertexCounter passed by ref, so indices point at the vertices just appended. Every
 * public entry point fills the lists, copies them to a mesh and clears them before starting the
 * next mesh, because all of them share the same lists.
 */
using UnityEngine;
using UnityEngine.Rendering;

public static partial class TerrainMeshCreator
{
    #region buildModeDeepDrilling

    /// <summary>
    /// Appends the pipe column for a deep-drilling build preview to the shared lists, but only for
    /// entry 0 and only when its validity matches checkValid, so a caller can run it once for the
    /// valid pass and once for the invalid pass. Vertices are rotated and moved to the block's
    /// bottom middle, with y forced to 6. Nothing is copied to a mesh here and the read lists are
    /// left filled. vertexCounter is not ref, so the advance made here is not passed back.
    /// </summary>
    static private void CreateBuildModeDeepDrillingPipes(BuildFurnitureInfoTotal buildModeInfoTotal, Quaternion rotation, int vertexCounter, bool checkValid)
    {
        // Nothing is built for items that are not deep-drilling components or for an empty
        // selection; after this check only entry 0 is used.
        if (!(buildModeInfoTotal.ItemBuildComponent is ItemBuildComponentDeepDrilling) || buildModeInfoTotal.BuildModeInfosSingle.Count == 0)
        {
            return;
        }

        BuildModeInfoSingle buildModeInfoSingle = buildModeInfoTotal.BuildModeInfosSingle[0];
        ItemBuildComponentDeepDrilling itemBCDD = (ItemBuildComponentDeepDrilling)buildModeInfoTotal.ItemBuildComponent;
        PSIBuildComponentDeepDrilling psiBCDD = itemBCDD.PSIBuildComponentDeepDrilling;
        TerrainBlock terrainBlock = buildModeInfoSingle.TerrainBlock;
        Vector3 position = TF.GetTerrainBlockGlobalBottomMiddlePosition(terrainBlock);
        // Height is fixed at 6 whatever the block's own height is; pipe levels are stacked upwards
        // from here.
        position.y = 1f * 6f;

        // Together with the next check, this lets the method continue only when IsBuildingValid
        // equals checkValid.
        if (buildModeInfoSingle.IsBuildingValid && !checkValid)
        {
            return;
        }

        if (!buildModeInfoSingle.IsBuildingValid && checkValid)
        {
            return;
        }

        // Counts whole 3-block levels from the y index of the area's first block; for example, y =
        // 10 gives (10 - 1) / 3 = 3 levels.
        int pipeLenth = (buildModeInfoTotal.TerrainBlockArea[0].TerrainBlockIndex.y - 1) / 3;
        // The remainder picks the top segment: 0, 1 or 2 chooses MeshPipeH1, H2 or H3. For y = 5
        // this gives 4 % 3 = 1, so MeshPipeH2 is used. For y = 0, C# gives -1 % 3 = -1, which
        // takes the full-height-only branch.
        int firstIndex = (terrainBlock.TerrainBlockIndex.y - 1) % 3;
        if (firstIndex != -1)
        {
            CopyMeshToRead(psiBCDD.MeshPipeH3);
            // Adds full segments for levels 0 to pipeLenth - 2; with pipeLenth 3 these sit at y
            // offsets 0 and 3.
            CreateBuildModetDeepDrillingPipeFaces(pipeLenth - 1, 0, rotation, position, ref vertexCounter);
            // The read lists are emptied before the top segment's mesh is loaded into them.
            ClearReadLists();
            CopyMeshToRead(firstIndex == 0 ? psiBCDD.MeshPipeH1 : firstIndex == 1 ? psiBCDD.MeshPipeH2 : psiBCDD.MeshPipeH3);
            // Adds one level, and the offset pipeLenth - 1 moves it into the top slot: with
            // pipeLenth 3 it lands at y offset 6. With pipeLenth 0, the call above adds nothing
            // and this level lands at offset -3.
            CreateBuildModetDeepDrillingPipeFaces(1, pipeLenth - 1, rotation, position, ref vertexCounter);
        }
        else
        {
            CopyMeshToRead(psiBCDD.MeshPipeH3);
            // With no partial top, every level uses the full-height mesh.
            CreateBuildModetDeepDrillingPipeFaces(pipeLenth, 0, rotation, position, ref vertexCounter);
        }
    }

    /// <summary>
    /// Emits levels copies of the current read mesh, numbered 0 to levels - 1, each lifted by
    /// offSet extra levels; a zero or negative levels adds nothing.
    /// </summary>
    static private void CreateBuildModetDeepDrillingPipeFaces(int levels, int offSet, Quaternion rotation, Vector3 position, ref int vertexCounter)
    {
        for (int i = 0; i < levels; i++)
        {
            CreateBuildModeDeepDrillingPipeFace(i, offSet, rotation, position, ref vertexCounter);
        }
    }

    /// <summary>
    /// Appends one copy of the read mesh lifted by 3 units per level (3 * n * 0.5 * 2 = 3n),
    /// rotated about the local origin and then moved to position. The lift is added before
    /// rotation, so it follows the rotated up axis. Normals get only the rotation, and UVs are
    /// copied unchanged. Indices are shifted by vertexCounter so they address this copy: with a
    /// 24-vertex mesh, index 0 of the second copy becomes 24.
    /// </summary>
    static private void CreateBuildModeDeepDrillingPipeFace(int level, int offset, Quaternion rotation, Vector3 position, ref int vertexCounter)
    {
        for (int i = 0; i < VerticesRead.Count; i++)
        {
            Vertices.Add(rotation * (VerticesRead[i] + new Vector3(0f, (3) * (level + offset) * 0.5f * 2f, 0f)) + position);
            Normals.Add(rotation * NormalsRead[i]);
            UVs.Add(UVsRead[i]);
        }
        for (int i = 0; i < IndicesRead.Count; i++)
        {
            Indices.Add(IndicesRead[i] + vertexCounter);
        }
        // The counter advances only after the indices are written, so the next copy starts past
        // these vertices.
        vertexCounter = vertexCounter + VerticesRead.Count;
    }

    #endregion

    #region buildComponentInfoDeepDrilling
    /// <summary>
    /// Builds the pipe column for a placed deep-drilling component in the component's local space,
    /// with no rotation or position, and writes it to the filter's shared mesh. levels and
    /// firstIndex play the same roles as pipeLenth and the remainder in the build-mode version.
    /// vertexCounter starts at 0, so the shared lists are expected to be empty on entry; both the
    /// write lists and the read lists are cleared afterwards.
    /// </summary>
    static public void CreateBuildComponentDeepDrillingPipes(BuildComponentDeepDrilling.DeepDrillingPipeMeshController.PipeMeshInfo pipeMeshInfo, PSIBuildComponentDeepDrilling psi, int levels, int firstIndex)
    {
        int vertexCounter = 0;
        if (firstIndex != -1)
        {
            CopyMeshToRead(psi.MeshPipeH3);
            CreateBuildComponentDeepDrillingPipeFaces(levels - 1, 0, ref vertexCounter);
            ClearReadLists();
            CopyMeshToRead(firstIndex == 0 ? psi.MeshPipeH1 : firstIndex == 1 ? psi.MeshPipeH2 : psi.MeshPipeH3);
            CreateBuildComponentDeepDrillingPipeFaces(1, levels - 1, ref vertexCounter);
        }
        else
        {
            CopyMeshToRead(psi.MeshPipeH3);
            CreateBuildComponentDeepDrillingPipeFaces(levels, 0, ref vertexCounter);
        }
        CopyToMesh(pipeMeshInfo.MeshFilter.sharedMesh);
        ClearLists();
        ClearReadLists();
    }

    static private void CreateBuildComponentDeepDrillingPipeFaces(int levels, int offSet, ref int vertexCounter)
    {
        for (int i = 0; i < levels; i++)
        {
            CreateBuildComponentDeepDrillingPipeFace(i, offSet, ref vertexCounter);
        }
    }

    /// <summary>
    /// Works like the build-mode face but without rotation or position: only the lift of 3 units
    /// per level is added.
    /// </summary>
    static private void CreateBuildComponentDeepDrillingPipeFace(int level, int offset, ref int vertexCounter)
    {
        for (int i = 0; i < VerticesRead.Count; i++)
        {
            Vertices.Add(VerticesRead[i] + new Vector3(0f, (3) * (level + offset) * 0.5f * 2, 0));
            Normals.Add(NormalsRead[i]);
            UVs.Add(UVsRead[i]);
        }
        for (int i = 0; i < IndicesRead.Count; i++)
        {
            Indices.Add(IndicesRead[i] + vertexCounter);
        }
        vertexCounter = vertexCounter + VerticesRead.Count;
    }
    #endregion

    #region BuildComponetRoofInfo
    /// <summary>
    /// Builds one roof tile, with its underside, its sides and, for base tiles, its base, into a
    /// single mesh, then clears the write lists. No color is passed, so every vertex gets the
    /// default Color.
    /// </summary>
    static public void CreateBuildComponentRoofMeshSingle(BuildConstructionInfoSingle buildRoofInfoSingle, Mesh mesh)
    {
        CreateRoofAndBaseFaceBuildSingle(buildRoofInfoSingle);
        CopyToMesh(mesh);
        ClearLists();
    }

    /// <summary>
    /// The offset subtracts the block's global position plus (0.5, 0, 0.5). Each Add method adds
    /// that global position back, so vertices end up at RoofOffSet - (0.5, 0, 0.5) plus the plane
    /// point, relative to the block's centre. For example, a block at (10, 0, 4) adds (10, 0, 4)
    /// and subtracts (10.5, 0, 4.5). Rotation is fixed at DEG_0, so the tile's own RotationType is
    /// not applied, although base part rotations still are. Unlike the chunk builders, this adds
    /// the underside for base tiles too.
    /// </summary>
    static private void CreateRoofAndBaseFaceBuildSingle(BuildConstructionInfoSingle buildRoofInfoSingle)
    {
        int vertexCounter = 0;
        MeshPlanesInfoRoofTile meshPlaneInfo = buildRoofInfoSingle.RoofTileInfo.MeshPlanesInfoRoofTile;

        AddRoofFace(meshPlaneInfo.MeshPlaneTile_T, buildRoofInfoSingle.TerrainBlock, BuildComponentBase.ROATATION_TYPE.DEG_0, buildRoofInfoSingle.RoofOffSet - (TF.GetTerrainBlockGlobalPosition(buildRoofInfoSingle.TerrainBlock) + new Vector3(0.5f, 0, 0.5f)), ref vertexCounter);
        AddRoofFaceDown(meshPlaneInfo.MeshPlaneTile_T, buildRoofInfoSingle.TerrainBlock, BuildComponentBase.ROATATION_TYPE.DEG_0, buildRoofInfoSingle.RoofOffSet - (TF.GetTerrainBlockGlobalPosition(buildRoofInfoSingle.TerrainBlock) + new Vector3(0.5f, 0, 0.5f)), ref vertexCounter);
        AddRoofSideFaces(buildRoofInfoSingle, BuildComponentBase.ROATATION_TYPE.DEG_0, buildRoofInfoSingle.RoofOffSet - (TF.GetTerrainBlockGlobalPosition(buildRoofInfoSingle.TerrainBlock) + new Vector3(0.5f, 0, 0.5f)), ref vertexCounter);

        // Non-base tiles stop here; the base faces below use BaseOffSet with the same block-centre
        // correction.
        if (!buildRoofInfoSingle.IsBase)
        {
            return;
        }

        RoofTileBaseInfo.RoofTileBase roofTileBase = RoofTileBaseInfo.GetRightRoofTileBase(buildRoofInfoSingle.RoofTileInfo.RoofTileBaseInfo, MainManager.BuildingManager.BuildRoofManager.CurrentRoofHeightType);

        AddRoofBaseFace(buildRoofInfoSingle, BuildComponentBase.ROATATION_TYPE.DEG_0, buildRoofInfoSingle.BaseOffSet - (TF.GetTerrainBlockGlobalPosition(buildRoofInfoSingle.TerrainBlock) + new Vector3(0.5f, 0, 0.5f)), ref vertexCounter);
    }
    #endregion

    #region BuildModeRoofInfo
    /// <summary>
    /// Fills four meshes in turn from the same tiles: roof faces of valid tiles, roof faces of
    /// invalid tiles, then base faces of valid tiles and of invalid tiles. Each pass is copied and
    /// cleared before the next one starts, because all passes share the same lists. Faces stay in
    /// world space, using each tile's rotation and RoofOffSet directly.
    /// </summary>
    static public void CreateBuildComponentRoofMeshesBuildMode(BuildRoofInfoTotal buildRoofInfoTotal)
    {
        CreateRoofFacesBuildMode(buildRoofInfoTotal, true);
        CopyToMesh(buildRoofInfoTotal.MeshFilterRoofBuildValid.mesh);
        ClearLists();

        CreateRoofFacesBuildMode(buildRoofInfoTotal, false);
        CopyToMesh(buildRoofInfoTotal.MeshFilterRoofBuildInvalid.mesh);
        ClearLists();

        CreateRoofBaseFacesBuildMode(buildRoofInfoTotal, true);
        CopyToMesh(buildRoofInfoTotal.MeshFilterBaseBuildValid.mesh, 2);
        ClearLists();

        CreateRoofBaseFacesBuildMode(buildRoofInfoTotal, false);
        CopyToMesh(buildRoofInfoTotal.MeshFilterBaseBuildInvalid.mesh, 2);
        ClearLists();
    }

    /// <summary>
    /// Adds the top, underside and sides of every tile whose IsBuildingValid equals checkValid;
    /// here the underside is added even for base tiles. vertexCounter restarts at 0 to match the
    /// lists, which were just cleared.
    /// </summary>
    static private void CreateRoofFacesBuildMode(BuildRoofInfoTotal buildRoofInfoTotal, bool checkValid)
    {
        int vertexCounter = 0;
        for (int i = 0; i < buildRoofInfoTotal.BuildRoofInfosSingle.Count; i++)
        {
            BuildConstructionInfoSingle buildRoofInfoSingle = buildRoofInfoTotal.BuildRoofInfosSingle[i];
            if ((!checkValid && buildRoofInfoSingle.IsBuildingValid) || (checkValid && !buildRoofInfoSingle.IsBuildingValid))
            {
                continue;
            }

            MeshPlanesInfoRoofTile meshPlaneInfo = buildRoofInfoSingle.RoofTileInfo.MeshPlanesInfoRoofTile;
            AddRoofFace(meshPlaneInfo.MeshPlaneTile_T, buildRoofInfoSingle.TerrainBlock, buildRoofInfoSingle.RotationType, buildRoofInfoSingle.RoofOffSet, ref vertexCounter);
            AddRoofFaceDown(meshPlaneInfo.MeshPlaneTile_T, buildRoofInfoSingle.TerrainBlock, buildRoofInfoSingle.RotationType, buildRoofInfoSingle.RoofOffSet, ref vertexCounter);
            AddRoofSideFaces(buildRoofInfoSingle, buildRoofInfoSingle.RotationType, buildRoofInfoSingle.RoofOffSet, ref vertexCounter);
        }
    }

    /// <summary>
    /// Adds base faces only for tiles that are in the requested validity pass and also marked
    /// IsBase; if no tile qualifies, the lists stay empty.
    /// </summary>
    static private void CreateRoofBaseFacesBuildMode(BuildRoofInfoTotal buildRoofInfoTotal, bool checkValid)
    {
        int vertexCounter = 0;
        for (int i = 0; i < buildRoofInfoTotal.BuildRoofInfosSingle.Count; i++)
        {
            BuildConstructionInfoSingle buildRoofInfoSingle = buildRoofInfoTotal.BuildRoofInfosSingle[i];
            // checkValid true keeps only valid tiles, and false keeps only invalid ones.
            if ((!checkValid && buildRoofInfoSingle.IsBuildingValid) || (checkValid && !buildRoofInfoSingle.IsBuildingValid))
            {
                continue;
            }

            if (!buildRoofInfoSingle.IsBase)
            {
                continue;
            }

            RoofTileBaseInfo.RoofTileBase roofTileBase = RoofTileBaseInfo.GetRightRoofTileBase(buildRoofInfoSingle.RoofTileInfo.RoofTileBaseInfo, buildRoofInfoSingle.RoofHeightType);

            AddRoofBaseFace(buildRoofInfoSingle, buildRoofInfoSingle.RotationType, buildRoofInfoSingle.BaseOffSet, ref vertexCounter);
        }
    }
    #endregion


    #region TerrainChunkVizualize
    /// <summary>
    /// Builds a visualisation chunk's roof and base meshes with per-vertex colors.
    /// IS_USE_NORMALS_EXTENSION is switched on, so every roof Add method pushes each vertex out
    /// along its normal by NORMALS_EXTENSION_FAC.
    /// </summary>
    static public void CreateTerrainChunkVisualizeRoofMesh(TerrainChunkVisualize terrainMineVisualizeChunk)
    {
        IS_USE_NORMALS_EXTENSION = true;

        CreateRoofFacesVizualize(terrainMineVisualizeChunk);
        CopyToMeshWithColors(terrainMineVisualizeChunk.MeshFilterRoofRoof.sharedMesh);
        ClearLists();

        CreateRoofBaseVizualize(terrainMineVisualizeChunk);
        CopyToMeshWithColors(terrainMineVisualizeChunk.MeshFilterRoofBase.sharedMesh, 2);
        ClearLists();

        // The flag is static and shared, so it is switched off again here; otherwise later roof
        // builds would also be pushed outward.
        IS_USE_NORMALS_EXTENSION = false;
    }

    /// <summary>
    /// Adds the top and sides of every roof block in the chunk, tinted with that block's Color. The
    /// underside is added only for non-base tiles, whose base faces come from the separate base
    /// pass.
    /// </summary>
    static private void CreateRoofFacesVizualize(TerrainChunkVisualize terrainMineVisualizeChunk)
    {
        int vertexCounter = 0;

        for (int i = 0; i < terrainMineVisualizeChunk.TerrainBlocksRoof.Count; i++)
        {
            TerrainBlockVisualizeRoof terrainBlockVisualizeRoof = terrainMineVisualizeChunk.TerrainBlocksRoof[i];
            MeshPlanesInfoRoofTile meshPlaneInfo = terrainBlockVisualizeRoof.BuildConstructionInfoSingle.RoofTileInfo.MeshPlanesInfoRoofTile;
            TerrainBlock terrainBlock = terrainBlockVisualizeRoof.BuildConstructionInfoSingle.TerrainBlock;
            BuildComponentBase.ROATATION_TYPE rotationType = terrainBlockVisualizeRoof.BuildConstructionInfoSingle.RotationType;
            Vector3 offset = terrainBlockVisualizeRoof.BuildConstructionInfoSingle.RoofOffSet;

            AddRoofFace(meshPlaneInfo.MeshPlaneTile_T, terrainBlock, rotationType, offset, ref vertexCounter, terrainBlockVisualizeRoof.Color);
            AddRoofSideFaces(terrainBlockVisualizeRoof.BuildConstructionInfoSingle, rotationType, offset, ref vertexCounter, terrainBlockVisualizeRoof.Color);

            if (!terrainBlockVisualizeRoof.BuildConstructionInfoSingle.IsBase)
            {
                AddRoofFaceDown(meshPlaneInfo.MeshPlaneTile_T, terrainBlock, rotationType, offset, ref vertexCounter, terrainBlockVisualizeRoof.Color);
            }
        }
    }

    /// <summary>
    /// Second pass: adds base faces for base tiles only, in the same tint, for the separate base
    /// mesh.
    /// </summary>
    static private void CreateRoofBaseVizualize(TerrainChunkVisualize terrainMineVisualizeChunk)
    {
        int vertexCounter = 0;
        for (int i = 0; i < terrainMineVisualizeChunk.TerrainBlocksRoof.Count; i++)
        {
            TerrainBlockVisualizeRoof terrainBlockVisualizeRoof = terrainMineVisualizeChunk.TerrainBlocksRoof[i];

            if (!terrainBlockVisualizeRoof.BuildConstructionInfoSingle.IsBase)
            {
                continue;
            }
            AddRoofBaseFace(terrainBlockVisualizeRoof.BuildConstructionInfoSingle, terrainBlockVisualizeRoof.BuildConstructionInfoSingle.RotationType, terrainBlockVisualizeRoof.BuildConstructionInfoSingle.BaseOffSet, ref vertexCounter, terrainBlockVisualizeRoof.Color);
        }
    }
    #endregion

    #region BuildComponentPreInfo
    /// <summary>
    /// Uses the same two-mesh layout as the visualisation build, but tints with each component's
    /// ColorPreSpecial and does not use the normal extension. The base mesh is copied without the
    /// extra 2 argument that the other base copies pass.
    /// </summary>
    static public void CreateBuildComponentRoofMeshesPre(BuildComponentChunkPreRoof buildComponentChunkPreRoof)
    {
        CreateRoofFacesPre(buildComponentChunkPreRoof);
        CopyToMeshWithColors(buildComponentChunkPreRoof.MeshFilterRoof.sharedMesh);
        ClearLists();
        CreateRoofBaseFacesPre(buildComponentChunkPreRoof);
        CopyToMeshWithColors(buildComponentChunkPreRoof.MeshFilterBase.sharedMesh);
        ClearLists();
    }

    /// <summary>
    /// Top faces use the component's own TerrainBlock and RotationType, and the sides use that
    /// rotation too; the underside is added only for non-base tiles.
    /// </summary>
    static private void CreateRoofFacesPre(BuildComponentChunkPreRoof buildComponentChunkPreRoof)
    {
        int vertexCounter = 0;

        for (int i = 0; i < buildComponentChunkPreRoof.BuildComponentsPreRoof.Count; i++)
        {
            BuildComponentPreRoof buildComponentRoof = buildComponentChunkPreRoof.BuildComponentsPreRoof[i];
            MeshPlanesInfoRoofTile meshPlaneInfo = buildComponentRoof.BuildConstructionInfoSingle.RoofTileInfo.MeshPlanesInfoRoofTile;
            TerrainBlock terrainBlock = buildComponentRoof.TerrainBlock;
            BuildComponentBase.ROATATION_TYPE rotationType = buildComponentRoof.RotationType;
            Vector3 offset = buildComponentRoof.BuildConstructionInfoSingle.RoofOffSet;

            AddRoofFace(meshPlaneInfo.MeshPlaneTile_T, terrainBlock, rotationType, offset, ref vertexCounter, buildComponentRoof.BuildComponentTransparentConroller.ColorPreSpecial);
            AddRoofSideFaces(buildComponentRoof.BuildConstructionInfoSingle, rotationType, offset, ref vertexCounter, buildComponentRoof.BuildComponentTransparentConroller.ColorPreSpecial);

            if (!buildComponentRoof.BuildConstructionInfoSingle.IsBase)
            {
                AddRoofFaceDown(meshPlaneInfo.MeshPlaneTile_T, terrainBlock, rotationType, offset, ref vertexCounter, buildComponentRoof.BuildComponentTransparentConroller.ColorPreSpecial);
            }
        }
    }

    /// <summary>
    /// Adds base faces for base components only, placed from the construction info's TerrainBlock,
    /// RotationType and BaseOffSet.
    /// </summary>
    static private void CreateRoofBaseFacesPre(BuildComponentChunkPreRoof buildComponentChunkPreRoof)
    {
        int vertexCounter = 0;
        for (int i = 0; i < buildComponentChunkPreRoof.BuildComponentsPreRoof.Count; i++)
        {
            BuildComponentPreRoof buildComponentRoof = buildComponentChunkPreRoof.BuildComponentsPreRoof[i];
            if (!buildComponentRoof.BuildConstructionInfoSingle.IsBase)
            {
                continue;
            }

            AddRoofBaseFace(buildComponentRoof.BuildConstructionInfoSingle, buildComponentRoof.BuildConstructionInfoSingle.RotationType, buildComponentRoof.BuildConstructionInfoSingle.BaseOffSet, ref vertexCounter, buildComponentRoof.BuildComponentTransparentConroller.ColorPreSpecial);
        }
    }
    #endregion

    #region BuildComponentInfo
    /// <summary>
    /// Builds the roof mesh and the base mesh for a chunk of placed roof components, copying and
    /// clearing between them because the lists are shared. This is the only path that adds overhang
    /// faces.
    /// </summary>
    static public void CreateBuildComponentRoofMeshes(BuildComponentChunkRoof buildComponentChunkRoof)
    {
        CreateRoofFaces(buildComponentChunkRoof);
        CopyToMesh(buildComponentChunkRoof.MeshFilterRoof.sharedMesh);
        ClearLists();
        CreateRoofBaseFaces(buildComponentChunkRoof);
        CopyToMesh(buildComponentChunkRoof.MeshFilterBase.sharedMesh, 2);
        ClearLists();
    }

    /// <summary>
    /// For each component it adds the top face from the component's TerrainBlock and RotationType,
    /// then the sides from the construction info's RotationType and RoofOffSet, then the visible
    /// overhang planes, and the underside only for non-base tiles. This order sets where each
    /// part's vertices sit in the mesh, but not the shape.
    /// </summary>
    static private void CreateRoofFaces(BuildComponentChunkRoof buildComponentChunkRoof)
    {
        int vertexCounter = 0;

        for (int i = 0; i < buildComponentChunkRoof.BuildComponentsRoof.Count; i++)
        {
            BuildComponentRoof buildComponentRoof = buildComponentChunkRoof.BuildComponentsRoof[i];
            MeshPlanesInfoRoofTile meshPlaneInfo = buildComponentRoof.BuildConstructionInfoSingle.RoofTileInfo.MeshPlanesInfoRoofTile;
            TerrainBlock terrainBlock = buildComponentRoof.TerrainBlock;
            BuildComponentBase.ROATATION_TYPE rotationType = buildComponentRoof.RotationType;
            Vector3 offset = buildComponentRoof.BuildConstructionInfoSingle.RoofOffSet;

            AddRoofFace(meshPlaneInfo.MeshPlaneTile_T, terrainBlock, rotationType, offset, ref vertexCounter);
            AddRoofSideFaces(buildComponentRoof.BuildConstructionInfoSingle, buildComponentRoof.BuildConstructionInfoSingle.RotationType, buildComponentRoof.BuildConstructionInfoSingle.RoofOffSet, ref vertexCounter);
            AddRoofOverFaces(buildComponentRoof.BuildConstructionInfoSingle.RoofTileInfo.RoofTileOverInfo.RoofTileOverS, buildComponentRoof.BuildConstructionInfoSingle.RoofTileOverVisibleInfo, terrainBlock, rotationType, offset, ref vertexCounter);

            if (!buildComponentRoof.BuildConstructionInfoSingle.IsBase)
            {
                AddRoofFaceDown(meshPlaneInfo.MeshPlaneTile_T, terrainBlock, rotationType, offset, ref vertexCounter);
            }
        }
    }

    /// <summary>
    /// Appends one top plane. Each point is optionally pushed out by its normal times
    /// NORMALS_EXTENSION_FAC, rotated by the component rotation, then moved by the block's global
    /// position and the offset. Normals get the same rotation. A color is added for each vertex
    /// even when none is given, so Colors keeps the same count as Vertices for the colored copy.
    /// </summary>
    static private void AddRoofFace(MeshPlane meshPlane, TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE bcRotationType, Vector3 offset, ref int vertexCounter, Color color = new Color())
    {
        for (int i = 0; i < meshPlane.Vertices.Count; i++)
        {
            if (IS_USE_NORMALS_EXTENSION)
            {
                Vertices.Add(GetRotatetVector3ByRT(meshPlane.Vertices[i] + meshPlane.Normals[i] * NORMALS_EXTENSION_FAC, bcRotationType) + TF.GetTerrainBlockGlobalPosition(terrainBlock) + offset);
            }
            else
            {
                Vertices.Add(GetRotatetVector3ByRT(meshPlane.Vertices[i], bcRotationType) + TF.GetTerrainBlockGlobalPosition(terrainBlock) + offset);
            }
            
            Normals.Add(GetRotatetVector3ByRT(meshPlane.Normals[i], bcRotationType));
            Colors.Add(color);
            UVs.Add(meshPlane.UVs[i]);
        }
        for (int i = 0; i < meshPlane.Indices.Count; i++)
        {
            Indices.Add(meshPlane.Indices[i] + vertexCounter);
        }
        // The indices above were shifted by the old count; for example, after a 4-vertex plane
        // added at counter 8, the next plane starts at 12.
        vertexCounter = vertexCounter + meshPlane.Vertices.Count;
    }

    /// <summary>
    /// Appends the same plane as its underside: 0.33 units lower, with negated normals and the
    /// index list read back to front. Reversing the whole list reverses each triangle's winding, so
    /// [0,1,2, 2,3,0] becomes [0,3,2, 2,1,0]. This lets the face show from below under back-face
    /// culling.
    /// </summary>
    static private void AddRoofFaceDown(MeshPlane meshPlane, TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE bcRotationType, Vector3 offset, ref int vertexCounter, Color color = new Color())
    {
        for (int i = 0; i < meshPlane.Vertices.Count; i++)
        {
            if (IS_USE_NORMALS_EXTENSION)
            {
                Vertices.Add(GetRotatetVector3ByRT(meshPlane.Vertices[i] + meshPlane.Normals[i] * NORMALS_EXTENSION_FAC, bcRotationType) + TF.GetTerrainBlockGlobalPosition(terrainBlock) + offset - new Vector3(0, 0.33f, 0));
            }
            else
            {
                Vertices.Add(GetRotatetVector3ByRT(meshPlane.Vertices[i], bcRotationType) + TF.GetTerrainBlockGlobalPosition(terrainBlock) + offset - new Vector3(0, 0.33f, 0));
            }
            
            Normals.Add(-GetRotatetVector3ByRT(meshPlane.Normals[i], bcRotationType));
            Colors.Add(color);
            UVs.Add(meshPlane.UVs[i]);
        }
        for (int i = 0; i < meshPlane.Indices.Count; i++)
        {
            Indices.Add(meshPlane.Indices[meshPlane.Indices.Count - 1 - i] + vertexCounter);
        }
        vertexCounter = vertexCounter + meshPlane.Vertices.Count;
    }

    /// <summary>
    /// Adds base faces for base components only, for the chunk's separate base mesh.
    /// </summary>
    static private void CreateRoofBaseFaces(BuildComponentChunkRoof buildComponentChunkRoof)
    {
        int vertexCounter = 0;
        for (int i = 0; i < buildComponentChunkRoof.BuildComponentsRoof.Count; i++)
        {
            BuildComponentRoof buildComponentRoof = buildComponentChunkRoof.BuildComponentsRoof[i];
            if (!buildComponentRoof.BuildConstructionInfoSingle.IsBase)
            {
                continue;
            }

            AddRoofBaseFace(buildComponentRoof.BuildConstructionInfoSingle, buildComponentRoof.BuildConstructionInfoSingle.RotationType, buildComponentRoof.BuildConstructionInfoSingle.BaseOffSet, ref vertexCounter);
        }
    }

    /// <summary>
    /// Picks the RoofTileBase for the tile's height type, then adds up to four base planes in the
    /// order front, back, right, left. A side is skipped when it is hidden or when its part type is
    /// NULL. The plane shapes come from the shared MeshPlanesInfoRoofBase00 set.
    /// </summary>
    static private void AddRoofBaseFace(BuildConstructionInfoSingle buildRoofInfoSingle, BuildComponentBase.ROATATION_TYPE rotationType, Vector3 offSet, ref int vertexCounter, Color color = new Color())
    {
        RoofTileBaseInfo.RoofTileBase roofTileBase = RoofTileBaseInfo.GetRightRoofTileBase(buildRoofInfoSingle.RoofTileInfo.RoofTileBaseInfo, buildRoofInfoSingle.RoofHeightType);
        MeshPlanesInfoRoofBase meshPlanesInfoRoofBase = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoRoofBase00;

        if (buildRoofInfoSingle.RoofTileBaseVisibleInfo.IsVisibleF && roofTileBase.RoofTileBasePartF.BaseTileType != RoofTileBaseInfo.BASETILETYPE.NULL)
        {
            AddRoofBaseFace(RoofTileBaseInfo.GetRightMeshPlane(meshPlanesInfoRoofBase, roofTileBase.RoofTileBasePartF), buildRoofInfoSingle.TerrainBlock, rotationType, roofTileBase.RoofTileBasePartF.RotationType, buildRoofInfoSingle.RoofHeightType, offSet, ref vertexCounter, color);
        }
        if (buildRoofInfoSingle.RoofTileBaseVisibleInfo.IsVisibleB && roofTileBase.RoofTileBasePartB.BaseTileType != RoofTileBaseInfo.BASETILETYPE.NULL)
        {
            AddRoofBaseFace(RoofTileBaseInfo.GetRightMeshPlane(meshPlanesInfoRoofBase, roofTileBase.RoofTileBasePartB), buildRoofInfoSingle.TerrainBlock, rotationType, roofTileBase.RoofTileBasePartB.RotationType, buildRoofInfoSingle.RoofHeightType, offSet, ref vertexCounter, color);
        }
        if (buildRoofInfoSingle.RoofTileBaseVisibleInfo.IsVisibleR && roofTileBase.RoofTileBasePartR.BaseTileType != RoofTileBaseInfo.BASETILETYPE.NULL)
        {
            AddRoofBaseFace(RoofTileBaseInfo.GetRightMeshPlane(meshPlanesInfoRoofBase, roofTileBase.RoofTileBasePartR), buildRoofInfoSingle.TerrainBlock, rotationType, roofTileBase.RoofTileBasePartR.RotationType, buildRoofInfoSingle.RoofHeightType, offSet, ref vertexCounter, color);
        }
        if (buildRoofInfoSingle.RoofTileBaseVisibleInfo.IsVisibleL && roofTileBase.RoofTileBasePartL.BaseTileType != RoofTileBaseInfo.BASETILETYPE.NULL)
        {
            AddRoofBaseFace(RoofTileBaseInfo.GetRightMeshPlane(meshPlanesInfoRoofBase, roofTileBase.RoofTileBasePartL), buildRoofInfoSingle.TerrainBlock, rotationType, roofTileBase.RoofTileBasePartL.RotationType, buildRoofInfoSingle.RoofHeightType, offSet, ref vertexCounter, color);
        }
    }

    /// <summary>
    /// Rotates each point first by the component rotation and then by the base part's own rotation,
    /// then moves it to the block plus the offset; normals get both rotations. UV2.x is 1 for
    /// height types H2 and above and 0 below. This is the only method here that fills UV2s, so only
    /// base meshes carry them.
    /// </summary>
    static private void AddRoofBaseFace(MeshPlane meshPlane, TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE bcRotationType, BuildComponentBase.ROATATION_TYPE bRotationType, BuildRoofManager.ROOFHEIGHTTYPE heighType, Vector3 offset, ref int vertexCounter, Color color)
    {
        for (int i = 0; i < meshPlane.Vertices.Count; i++)
        {
            if (IS_USE_NORMALS_EXTENSION)
            {
                Vertices.Add(GetRotatetVector3ByRT(GetRotatetVector3ByRT(meshPlane.Vertices[i] + meshPlane.Normals[i] * NORMALS_EXTENSION_FAC, bcRotationType), bRotationType) + TF.GetTerrainBlockGlobalPosition(terrainBlock) + offset);
            }
            else
            {
                Vertices.Add(GetRotatetVector3ByRT(GetRotatetVector3ByRT(meshPlane.Vertices[i], bcRotationType), bRotationType) + TF.GetTerrainBlockGlobalPosition(terrainBlock) + offset);
            }
            
            Normals.Add(GetRotatetVector3ByRT(GetRotatetVector3ByRT(meshPlane.Normals[i], bcRotationType), bRotationType));
            Colors.Add(color);
            UVs.Add(meshPlane.UVs[i]);
            UV2s.Add(new Vector2(heighType >= BuildRoofManager.ROOFHEIGHTTYPE.H2 ? 1f : 0f,0f));
        }
        for (int i = 0; i < meshPlane.Indices.Count; i++)
        {
            Indices.Add(meshPlane.Indices[i] + vertexCounter);
        }
        vertexCounter = vertexCounter + meshPlane.Vertices.Count;
    }

    /// <summary>
    /// Adds side planes for the front, back, right and left, checking visibility only; unlike base
    /// parts, there is no NULL type check. The plane shapes come from MeshPlanesInfoRoofSide00, and
    /// each part supplies its own extra rotation.
    /// </summary>
    static private void AddRoofSideFaces(BuildConstructionInfoSingle buildRoofInfoSingle, BuildComponentBase.ROATATION_TYPE rotationType, Vector3 offSet, ref int vertexCounter, Color color = new Color())
    {
        RoofTileSideInfo.RoofTileSide roofTileSide = buildRoofInfoSingle.RoofTileInfo.RoofTileSideInfo.RoofTileSideS;
        MeshPlanesInfoRoofSide meshPlanesInfoRoofSide = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoRoofSide00;

        if (buildRoofInfoSingle.RoofTileSideVisibleInfo.IsVisibleF)
        {
            AddRoofSideFace(RoofTileSideInfo.GetRightMeshPlane(meshPlanesInfoRoofSide, roofTileSide.RoofTileSidePartF), buildRoofInfoSingle.TerrainBlock, rotationType, roofTileSide.RoofTileSidePartF.RotationType, offSet, ref vertexCounter, color);
        }
        if (buildRoofInfoSingle.RoofTileSideVisibleInfo.IsVisibleB)
        {
            AddRoofSideFace(RoofTileSideInfo.GetRightMeshPlane(meshPlanesInfoRoofSide, roofTileSide.RoofTileSidePartB), buildRoofInfoSingle.TerrainBlock, rotationType, roofTileSide.RoofTileSidePartB.RotationType, offSet, ref vertexCounter, color);
        }
        if (buildRoofInfoSingle.RoofTileSideVisibleInfo.IsVisibleR)
        {
            AddRoofSideFace(RoofTileSideInfo.GetRightMeshPlane(meshPlanesInfoRoofSide, roofTileSide.RoofTileSidePartR), buildRoofInfoSingle.TerrainBlock, rotationType, roofTileSide.RoofTileSidePartR.RotationType, offSet, ref vertexCounter, color);
        }
        if (buildRoofInfoSingle.RoofTileSideVisibleInfo.IsVisibleL)
        {
            AddRoofSideFace(RoofTileSideInfo.GetRightMeshPlane(meshPlanesInfoRoofSide, roofTileSide.RoofTileSidePartL), buildRoofInfoSingle.TerrainBlock, rotationType, roofTileSide.RoofTileSidePartL.RotationType, offSet, ref vertexCounter, color);
        }
    }

    /// <summary>
    /// Places the plane the same way as a base plane, with the component rotation and then the part
    /// rotation, but adds no UV2s. Colors still gets one entry per vertex.
    /// </summary>
    static private void AddRoofSideFace(MeshPlane meshPlane, TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE bcRotationType, BuildComponentBase.ROATATION_TYPE bRotationType, Vector3 offset, ref int vertexCounter, Color color)
    {
        for (int i = 0; i < meshPlane.Vertices.Count; i++)
        {
            if (IS_USE_NORMALS_EXTENSION)
            {
                Vertices.Add(GetRotatetVector3ByRT(GetRotatetVector3ByRT(meshPlane.Vertices[i] + meshPlane.Normals[i] * NORMALS_EXTENSION_FAC, bcRotationType), bRotationType) + TF.GetTerrainBlockGlobalPosition(terrainBlock) + offset);
            }
            else
            {
                Vertices.Add(GetRotatetVector3ByRT(GetRotatetVector3ByRT(meshPlane.Vertices[i], bcRotationType), bRotationType) + TF.GetTerrainBlockGlobalPosition(terrainBlock) + offset);
            }
            
            Normals.Add(GetRotatetVector3ByRT(GetRotatetVector3ByRT(meshPlane.Normals[i], bcRotationType), bRotationType));
            Colors.Add(color);
            UVs.Add(meshPlane.UVs[i]);
        }
        for (int i = 0; i < meshPlane.Indices.Count; i++)
        {
            Indices.Add(meshPlane.Indices[i] + vertexCounter);
        }
        vertexCounter = vertexCounter + meshPlane.Vertices.Count;
    }

    /// <summary>
    /// Adds overhang planes for up to eight directions, sides and corners, going round from front
    /// to front-left, each only when flagged visible. No color parameter is taken, and it is called
    /// from the final roof chunk build.
    /// </summary>
    static private void AddRoofOverFaces(RoofTileOverInfo.RoofTileOver roofTileOver, RoofTileOverVisibleInfo baseOverVisibleInfo, TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE bcRotationType, Vector3 offset, ref int vertexCounter)
    {
        MeshPlanesInfoRoofOver meshPlanesInfoRoofOver = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoRoofOver00;

        if (baseOverVisibleInfo.IsVisibleF)
        {
            AddRoofOverFace(RoofTileOverInfo.GetRightMeshPlane(meshPlanesInfoRoofOver, roofTileOver.RoofTileOverPartF), terrainBlock, bcRotationType, roofTileOver.RoofTileOverPartF.RotationType, offset, ref vertexCounter);
        }
        if (baseOverVisibleInfo.IsVisibleFR)
        {
            AddRoofOverFace(RoofTileOverInfo.GetRightMeshPlane(meshPlanesInfoRoofOver, roofTileOver.RoofTileOverPartFR), terrainBlock, bcRotationType, roofTileOver.RoofTileOverPartFR.RotationType, offset, ref vertexCounter);
        }
        if (baseOverVisibleInfo.IsVisibleR)
        {
            AddRoofOverFace(RoofTileOverInfo.GetRightMeshPlane(meshPlanesInfoRoofOver, roofTileOver.RoofTileOverPartR), terrainBlock, bcRotationType, roofTileOver.RoofTileOverPartR.RotationType, offset, ref vertexCounter);
        }
        if (baseOverVisibleInfo.IsVisibleBR)
        {
            AddRoofOverFace(RoofTileOverInfo.GetRightMeshPlane(meshPlanesInfoRoofOver, roofTileOver.RoofTileOverPartBR), terrainBlock, bcRotationType, roofTileOver.RoofTileOverPartBR.RotationType, offset, ref vertexCounter);
        }
        if (baseOverVisibleInfo.IsVisibleB)
        {
            AddRoofOverFace(RoofTileOverInfo.GetRightMeshPlane(meshPlanesInfoRoofOver, roofTileOver.RoofTileOverPartB), terrainBlock, bcRotationType, roofTileOver.RoofTileOverPartB.RotationType, offset, ref vertexCounter);
        }
        if (baseOverVisibleInfo.IsVisibleBL)
        {
            AddRoofOverFace(RoofTileOverInfo.GetRightMeshPlane(meshPlanesInfoRoofOver, roofTileOver.RoofTileOverPartBL), terrainBlock, bcRotationType, roofTileOver.RoofTileOverPartBL.RotationType, offset, ref vertexCounter);
        }
        if (baseOverVisibleInfo.IsVisibleL)
        {
            AddRoofOverFace(RoofTileOverInfo.GetRightMeshPlane(meshPlanesInfoRoofOver, roofTileOver.RoofTileOverPartL), terrainBlock, bcRotationType, roofTileOver.RoofTileOverPartL.RotationType, offset, ref vertexCounter);
        }
        if (baseOverVisibleInfo.IsVisibleFL)
        {
            AddRoofOverFace(RoofTileOverInfo.GetRightMeshPlane(meshPlanesInfoRoofOver, roofTileOver.RoofTileOverPartFL), terrainBlock, bcRotationType, roofTileOver.RoofTileOverPartFL.RotationType, offset, ref vertexCounter);
        }
    }
    #endregion
}
