/*
 * Builds combined chunk meshes for walls, door frames, window frames, stairs and power cables by
 * appending transformed copies of template planes or meshes into the class's shared static vertex,
 * normal, color, UV, UV2 and index lists. Each public entry point fills those lists through a face
 * builder, copies them into a target Unity mesh with CopyToMesh or CopyToMeshWithColors, then
 * calls ClearLists, and this fill, copy, clear order must hold. Within one build a vertexCounter
 * passed by ref is threaded through every face call so that each plane's local indices are shifted
 * past the vertices already appended. The visualize paths set IS_USE_NORMALS_EXTENSION around
 * their build, and the build-mode paths split items by IsBuildingValid into two separate meshes.
 */
using UnityEngine;
public static partial class TerrainMeshCreator
{
    /// <summary>
    /// Appends the faces of every wall in the chunk, in list order, into the shared lists. An empty
    /// chunk appends nothing.
    /// </summary>
    private static void CreateWallFaces(BuildComponentChunkWall buildComponentChunkWall, MeshPlanesInfoWall meshPlanesInfoWall)
    {
        // One counter for the whole chunk, so the second wall's indices start after the first
        // wall's vertices and not at 0.
        int vertexCounter = 0;
        for (int i = 0; i < buildComponentChunkWall.BuildComponentsWall.Count; i++)
        {
            BuildComponentWall buildComponentSingle = buildComponentChunkWall.BuildComponentsWall[i];
            CreateWallFaces(buildComponentSingle.BuildWallInfoSingle, meshPlanesInfoWall, ref vertexCounter);
        }
    }

    /// <summary>
    /// Emits up to ten planes for one wall: top, bottom and four sides. Each side adds one or two
    /// planes depending on SameIndex0. Every side passes a fixed base rotation that
    /// GetRotatedRotationType combines with the wall's own RotationType. Color defaults to
    /// default(Color), which is (0,0,0,0) in Unity, when a caller passes none.
    /// </summary>
    private static void CreateWallFaces(BuildWallInfoSingle buildWallInfoSingle, MeshPlanesInfoWall meshPlanesInfoWall,ref int vertexCounter, Color color = default(Color))
    {
        // Top
        if (buildWallInfoSingle.WallConnectorInfo.IsVisibleTop)
        {
            // Top and bottom pass 0 for rot, wallIndex and index, so their UV2 is always (0,0).
            AddWallFace(meshPlanesInfoWall.MeshPlaneTop,
                BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, buildWallInfoSingle.RotationType),0,0,0, color, buildWallInfoSingle, ref vertexCounter);
        }

        // Bottom
        if (buildWallInfoSingle.WallConnectorInfo.IsVisibleBottom)
        {
            AddWallFace(meshPlanesInfoWall.MeshPlaneBottom,
                BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, buildWallInfoSingle.RotationType), 0, 0, 0, color, buildWallInfoSingle, ref vertexCounter);
        }

        // Side Front
        if (buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.IsVisible)
        {
            // When SameIndex0 is true, one full plane carries Index0. Otherwise the side is built
            // from two planes, T0 with Index0 and T1 with Index1. The rot values 1 and 2 tell the
            // halves apart in UV2, and 0 marks the single plane.
            if (buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.SameIndex0())
            {
                // The front side uses the DEG_180 base rotation, the back uses DEG_0, the right
                // uses DEG_270 and the left uses DEG_90. All four rotate the same MeshPlaneBackT*
                // templates into place.
                AddWallFace(meshPlanesInfoWall.MeshPlaneBackT,
                    BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_180, buildWallInfoSingle.RotationType),0, 
                    buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.TextureWallIndex, buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.Index0, color, buildWallInfoSingle,ref vertexCounter);
            }
            else
            {
                AddWallFace(meshPlanesInfoWall.MeshPlaneBackT0,
                    BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_180, buildWallInfoSingle.RotationType), 1,
                    buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.TextureWallIndex, buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.Index0, color, buildWallInfoSingle, ref vertexCounter);

                AddWallFace(meshPlanesInfoWall.MeshPlaneBackT1,
                    BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_180, buildWallInfoSingle.RotationType), 2,
                    buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.TextureWallIndex, buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.Index1, color, buildWallInfoSingle, ref vertexCounter);
            }
        }

        // Side Back
        if (buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.IsVisible)
        {

            // The back side keeps the DEG_0 base, so it is the template plane turned only by the
            // wall's own rotation.
            if (buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.SameIndex0())
            {
                AddWallFace(meshPlanesInfoWall.MeshPlaneBackT,
                    BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, buildWallInfoSingle.RotationType), 0,
                    buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.TextureWallIndex, buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.Index0, color, buildWallInfoSingle, ref vertexCounter);
            }
            else
            {

                AddWallFace(meshPlanesInfoWall.MeshPlaneBackT0,
                    BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, buildWallInfoSingle.RotationType), 1,
                    buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.TextureWallIndex, buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.Index0, color, buildWallInfoSingle, ref vertexCounter);
                AddWallFace(meshPlanesInfoWall.MeshPlaneBackT1,
                    BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, buildWallInfoSingle.RotationType), 2,
                    buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.TextureWallIndex, buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.Index1, color, buildWallInfoSingle, ref vertexCounter);
            }
        }

        // Side Right
        if (buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.IsVisible)
        {
            // The right side is the same template turned by DEG_270 before the wall rotation is
            // applied.
            if (buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.SameIndex0())
            {
                AddWallFace(meshPlanesInfoWall.MeshPlaneBackT,
                    BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_270, buildWallInfoSingle.RotationType), 0,
                    buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.TextureWallIndex, buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.Index0, color, buildWallInfoSingle, ref vertexCounter);
            }
            else
            {
                AddWallFace(meshPlanesInfoWall.MeshPlaneBackT0,
                    BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_270, buildWallInfoSingle.RotationType), 1,
                    buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.TextureWallIndex, buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.Index0, color, buildWallInfoSingle, ref vertexCounter);

                AddWallFace(meshPlanesInfoWall.MeshPlaneBackT1,
                    BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_270, buildWallInfoSingle.RotationType), 2,
                    buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.TextureWallIndex, buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.Index1, color, buildWallInfoSingle, ref vertexCounter);
            }
        }

        // Side Left
        if (buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.IsVisible)
        {
            // The left side is the template turned by DEG_90, the opposite quarter turn from the
            // right side.
            if (buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.SameIndex0())
            {
                AddWallFace(meshPlanesInfoWall.MeshPlaneBackT, 
                    BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_90, buildWallInfoSingle.RotationType), 0,
                    buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.TextureWallIndex, buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.Index0, color, buildWallInfoSingle, ref vertexCounter);
            }
            else
            {
                AddWallFace(meshPlanesInfoWall.MeshPlaneBackT0,
                    BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_90, buildWallInfoSingle.RotationType), 1,
                    buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.TextureWallIndex, buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.Index0, color, buildWallInfoSingle, ref vertexCounter);
                AddWallFace(meshPlanesInfoWall.MeshPlaneBackT1,
                    BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_90, buildWallInfoSingle.RotationType), 2,
                    buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.TextureWallIndex, buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.Index1, color, buildWallInfoSingle, ref vertexCounter);
            }
        }

    }

    /// <summary>
    /// Appends one template plane and offsets its indices by vertexCounter. Every vertex is rotated
    /// about the plane's local origin, then moved to the block's global position plus the wall's
    /// OffSet. Each vertex gets the given color, the plane's UV, and a UV2 that packs wallIndex,
    /// rot and index.
    /// </summary>
    private static void AddWallFace(MeshPlane meshPlane, BuildComponentBase.ROATATION_TYPE rotationType, 
        int rot, int wallIndex, int index, Color color, BuildWallInfoSingle buildWallInfoSingle,ref int vertexCounter)
    {
        for (int i = 0; i < meshPlane.Vertices.Count; i++)
        {
            // When the flag is set, each vertex is first pushed out along its own normal by
            // NORMALS_EXTENSION_FAC. This inflates the plane slightly before rotation and
            // translation.
            if (IS_USE_NORMALS_EXTENSION)
            {
                Vertices.Add(GetRotatetVector3ByRT(meshPlane.Vertices[i] + meshPlane.Normals[i] *NORMALS_EXTENSION_FAC, rotationType) + TF.GetTerrainBlockGlobalPosition(buildWallInfoSingle.TerrainBlock) + buildWallInfoSingle.OffSet);
            }
            else
            {
                // Rotation happens before the translation is added. If the order were swapped, the
                // block position and OffSet would also be rotated.
                Vertices.Add(GetRotatetVector3ByRT(meshPlane.Vertices[i], rotationType) + TF.GetTerrainBlockGlobalPosition(buildWallInfoSingle.TerrainBlock) + buildWallInfoSingle.OffSet);
            }
            // Normals are only rotated, not translated, because they are directions.
            Normals.Add(GetRotatetVector3ByRT(meshPlane.Normals[i], rotationType));
            // A color is added for every vertex even when the caller later uses CopyToMesh, which
            // keeps the color list the same length as the vertex list.
            Colors.Add(color);
            UVs.Add(meshPlane.UVs[i]);
            // The Y value packs rot and index as rot + 3 * index. For example, rot 2 with index 4
            // gives 14. Since rot is only 0, 1 or 2 in the calls here, a non-negative index can be
            // read back as 14 / 3 = 4 and 14 % 3 = 2.
            UV2s.Add(new Vector2(wallIndex, rot + 3 * index));
        }

        for (int i = 0; i < meshPlane.Indices.Count; i++)
        {
            // Template indices refer to the plane's own vertices starting at 0. If 8 vertices are
            // already appended, local index 0 becomes 8 and local index 3 becomes 11.
            Indices.Add(meshPlane.Indices[i]+ vertexCounter);
        }
        // The counter is advanced only after the indices are written, so this plane's indices use
        // the value from before its own vertices were counted.
        vertexCounter = vertexCounter + meshPlane.Vertices.Count;
    }

    /// <summary>
    /// Builds the stair chunk mesh from a template mesh, writes it into the chunk's MeshFilter
    /// sharedMesh, then clears the shared lists.
    /// </summary>
    public static void CreateBuildComponentStairMeshes(BuildComponentChunkStair buildComponentChunkStair,Mesh mesh)
    {
        CreateStairFaces(buildComponentChunkStair, mesh);
        // ClearLists follows each copy. The next build restarts vertexCounter at 0, so its indices
        // are only correct if the shared lists start empty.
        CopyToMesh(buildComponentChunkStair.MeshFilter.sharedMesh, 1, true);
        ClearLists();
    }

    /// <summary>
    /// Copies the whole template mesh once for each stair in the chunk. Each copy is rotated by the
    /// stair's transform rotation and placed at its block's global position plus its OffSet. No
    /// colors or UV2s are added here.
    /// </summary>
    private static void CreateStairFaces(BuildComponentChunkStair buildComponentChunkStair, Mesh mesh)
    {
        // This loads the template into the *Read lists. It must run before the loop, which reads
        // VerticesRead, NormalsRead, UVsRead and IndicesRead for every stair.
        CopyMeshToRead(mesh);
        int vertexCounter = 0;
        foreach (BuildComponentStair buildComponentStair in buildComponentChunkStair.BuildComponents)
        {

            // Every stair appends exactly VerticesRead.Count vertices, so the counter grows by the
            // same amount each time. With a 24-vertex template, the third stair's indices start at
            // 48.
            for (int i = 0; i < VerticesRead.Count; i++)
            {
                // The quaternion rotation is applied to the template vertex before the block
                // position and OffSet are added, so each stair turns about the template's origin.
                Vertices.Add(buildComponentStair.transform.rotation * VerticesRead[i] +TF.GetTerrainBlockGlobalPosition(buildComponentStair.TerrainBlock)+ buildComponentStair.ItemBuildComponent.PSIBuildGeneral.OffSet);
                Normals.Add(buildComponentStair.transform.rotation * NormalsRead[i]);
                UVs.Add(UVsRead[i]);
            }

            // Template indices are shifted by the number of vertices the earlier stairs have
            // already appended.
            for (int i = 0; i < IndicesRead.Count; i++)
            {
                Indices.Add(IndicesRead[i]+ vertexCounter);
            }

            vertexCounter = vertexCounter + VerticesRead.Count;
        }
    }

    /// <summary>
    /// Variant of the stair build for preview stairs: it adds one color per vertex and copies with
    /// CopyToMeshWithColors into the chunk's sharedMesh.
    /// </summary>
    public static void CreateBuildComponentStairPreMeshes(BuildComponentChunkPreStair buildComponentChunkStair, Mesh mesh)
    {
        CreateStairPreFaces(buildComponentChunkStair, mesh);
        CopyToMeshWithColors(buildComponentChunkStair.MeshFilter.sharedMesh, 1, true);
        ClearLists();
    }

    private static void CreateStairPreFaces(BuildComponentChunkPreStair buildComponentChunkStair, Mesh mesh)
    {
        CopyMeshToRead(mesh);
        int vertexCounter = 0;
        foreach (BuildComponentPreStair buildComponentStair in buildComponentChunkStair.BuildComponentsPre)
        {

            for (int i = 0; i < VerticesRead.Count; i++)
            {
                Vertices.Add(buildComponentStair.transform.rotation * VerticesRead[i] + TF.GetTerrainBlockGlobalPosition(buildComponentStair.TerrainBlock) + buildComponentStair.ItemBuildComponent.PSIBuildGeneral.OffSet);
                Normals.Add(buildComponentStair.transform.rotation * NormalsRead[i]);
                // Every vertex of a preview stair takes that stair's ColorPreSpecial, so the whole
                // stair is tinted uniformly.
                Colors.Add(buildComponentStair.BuildComponentTransparentConroller.ColorPreSpecial);
                UVs.Add(UVsRead[i]);
            }

            for (int i = 0; i < IndicesRead.Count; i++)
            {
                Indices.Add(IndicesRead[i] + vertexCounter);
            }

            vertexCounter = vertexCounter + VerticesRead.Count;
        }
    }


    /// <summary>
    /// Builds door-frame faces for the preview chunk with the default color, using the same
    /// wall-face routine and a shared counter.
    /// </summary>
    private static void CreateDoorFrameFacesBuildMode(BuildComponentChunkPreDoorFrame buildComponentChunkWall,
     MeshPlanesInfoWall meshPlanesInfoDoorFrame,bool isValid)
    {
        int vertexCounter = 0;
        for (int i = 0; i < buildComponentChunkWall.BuildComponentsPreDoorFrame.Count; i++)
        {
            BuildComponentPreDoorFrame buildComponentSingle = buildComponentChunkWall.BuildComponentsPreDoorFrame[i];
            CreateWallFaces(buildComponentSingle.BuildWallInfoSingle, meshPlanesInfoDoorFrame, ref vertexCounter);
        }
    }

    /// <summary>
    /// Builds the visualize chunk's door-frame mesh from the BuildMeshManager door-frame templates,
    /// with inflated vertices and a per-block color, and writes it into MeshFilterDoorFrame's
    /// sharedMesh.
    /// </summary>
    public static void CreateBuildComponentVisualizeDoorFrameMesh(TerrainChunkVisualize terrainMineVisualizeChunk)
    {
        // Turned on only for this build, so AddWallFace pushes vertices out along their normals.
        IS_USE_NORMALS_EXTENSION = true;
        MeshPlanesInfoWall mesh = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoDoorFrame;
        CreateeDoorFrameFacesVisualize(terrainMineVisualizeChunk, mesh);
        CopyToMeshWithColors(terrainMineVisualizeChunk.MeshFilterDoorFrame.sharedMesh, 2, true);
        ClearLists();
        // Reset after the copy and clear, so later non-visualize builds place vertices without the
        // extension.
        IS_USE_NORMALS_EXTENSION = false;

    }
    /// <summary>
    /// Each visualize block supplies its own BuildWallInfoSingle and its own Color, and all blocks
    /// share one counter.
    /// </summary>
    private static void CreateeDoorFrameFacesVisualize(TerrainChunkVisualize terrainMineVisualizeChunk,
        MeshPlanesInfoWall meshPlanesInfoDoorFrame)
    {
        int vertexCounter = 0;
        for (int i = 0; i < terrainMineVisualizeChunk.TerrainBlocksDoorFrame.Count; i++)
        {
            TerrainBlockVisualizeWall wallVisualize = terrainMineVisualizeChunk.TerrainBlocksDoorFrame[i];
            CreateWallFaces(wallVisualize.BuildWallInfoSingle, meshPlanesInfoDoorFrame, ref vertexCounter, wallVisualize.Color);
        }
    }

    /// <summary>
    /// Builds the preview door-frame mesh with per-component tint colors and copies it with colors
    /// into the chunk's sharedMesh.
    /// </summary>
    public static void CreateBuildComponentDoorFramePreMeshes(BuildComponentChunkPreDoorFrame buildComponentChunkDoorFrame, MeshPlanesInfoWall meshPlanesInfoDoorFrame)
    {
        CreateDoorFramePreFaces(buildComponentChunkDoorFrame, meshPlanesInfoDoorFrame);
        CopyToMeshWithColors(buildComponentChunkDoorFrame.MeshFilter.sharedMesh, 2, true);
        ClearLists();
    }

    private static void CreateDoorFramePreFaces(BuildComponentChunkPreDoorFrame buildComponentChunkWall, MeshPlanesInfoWall meshPlanesInfoDoorFrame)
    {
        int vertexCounter = 0;
        for (int i = 0; i < buildComponentChunkWall.BuildComponentsPreDoorFrame.Count; i++)
        {
            BuildComponentPreDoorFrame buildComponentSingle = buildComponentChunkWall.BuildComponentsPreDoorFrame[i];
            // Each preview door frame is tinted with its own ColorPreSpecial.
            CreateWallFaces(buildComponentSingle.BuildWallInfoSingle, meshPlanesInfoDoorFrame, ref vertexCounter, buildComponentSingle.BuildComponentTransparentConroller.ColorPreSpecial);
        }
    }

    /// <summary>
    /// Builds the placed door-frame mesh without colors (CopyToMesh) into the chunk's sharedMesh,
    /// reusing the wall-face routine with door-frame templates.
    /// </summary>
    public static void CreateBuildComponentDoorFrameMeshes(BuildComponentChunkDoorFrame buildComponentChunkDoorFrame, MeshPlanesInfoWall meshPlanesInfoDoorFrame)
    {
        CreateDoorFrameFaces(buildComponentChunkDoorFrame, meshPlanesInfoDoorFrame);
        CopyToMesh(buildComponentChunkDoorFrame.MeshFilter.sharedMesh, 2, true);
        ClearLists();
    }

    private static void CreateDoorFrameFaces(BuildComponentChunkDoorFrame buildComponentChunkWall, MeshPlanesInfoWall meshPlanesInfoDoorFrame)
    {
        int vertexCounter = 0;
        for (int i = 0; i < buildComponentChunkWall.BuildComponentsDoorFrame.Count; i++)
        {
            BuildComponentDoorFrame buildComponentSingle = buildComponentChunkWall.BuildComponentsDoorFrame[i];
            CreateWallFaces(buildComponentSingle.BuildWallInfoSingle, meshPlanesInfoDoorFrame, ref vertexCounter);
        }
    }












    /// <summary>
    /// Makes two meshes from the same set of infos. Infos with IsBuildingValid go into
    /// MeshFilterBuildValid and the others go into MeshFilterBuildInvalid. Each pass is filled,
    /// copied and cleared before the next one starts.
    /// </summary>
    public static void CreateBuildComponentWindowFrameMeshesBuildMode(BuildWallInfoTotal buildWallInfoTotal, MeshPlanesInfoWindowFrame meshPlanesInfoWall)
    {
        CreateWindowFrameFacesBuildMode(buildWallInfoTotal, meshPlanesInfoWall,true);
        // Unity's MeshFilter.mesh is used here rather than sharedMesh, so the build writes into
        // this filter's own mesh instance.
        CopyToMesh(buildWallInfoTotal.MeshFilterBuildValid.mesh, 2, true);
        ClearLists();


        // The second pass builds with checkValid false. It starts its own counter at 0, which
        // matches the lists just emptied by ClearLists.
        CreateWindowFrameFacesBuildMode(buildWallInfoTotal, meshPlanesInfoWall, false);
        CopyToMesh(buildWallInfoTotal.MeshFilterBuildInvalid.mesh, 2, true);
        ClearLists();
    }

    /// <summary>
    /// Appends window-frame faces only for the infos that match the requested validity, with one
    /// shared counter for the pass.
    /// </summary>
    private static void CreateWindowFrameFacesBuildMode(BuildWallInfoTotal buildWallInfoTotal,
       MeshPlanesInfoWindowFrame meshPlanesInfoWall, bool checkValid)
    {
        int vertexCounter = 0;
        for (int i = 0; i < buildWallInfoTotal.BuildWallInfosSingle.Count; i++)
        {
            BuildWallInfoSingle buildWallInfoSingle = buildWallInfoTotal.BuildWallInfosSingle[i];
            // With checkValid true, invalid infos are skipped, and with it false, valid ones are
            // skipped, so each info lands in exactly one of the two meshes.
            if (!checkValid && buildWallInfoSingle.IsBuildingValid|| checkValid && !buildWallInfoSingle.IsBuildingValid)
            {
                continue;
            }
            CreateWindowFrameFaces(buildWallInfoSingle, meshPlanesInfoWall, ref vertexCounter);
        }
    }
    /// <summary>
    /// Visualize window-frame build. It follows the same sequence as the door-frame visualize path:
    /// enable the normal extension, build with the per-block colors, copy with colors into
    /// MeshFilterWindowFrame, clear, then disable the extension.
    /// </summary>
    public static void CreateBuildComponentVisualizeWindowFrameMesh(TerrainChunkVisualize terrainMineVisualizeChunk)
    {
        IS_USE_NORMALS_EXTENSION = true;
        MeshPlanesInfoWindowFrame mesh = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWindowFrame;
        CreateeWindowFrameFacesVisualize(terrainMineVisualizeChunk, mesh);
        CopyToMeshWithColors(terrainMineVisualizeChunk.MeshFilterWindowFrame.sharedMesh, 2, true);
        ClearLists();
        IS_USE_NORMALS_EXTENSION = false;

    }
    private static void CreateeWindowFrameFacesVisualize(TerrainChunkVisualize terrainMineVisualizeChunk,
        MeshPlanesInfoWindowFrame meshPlanesInfoWindowFrame)
    {
        int vertexCounter = 0;
        for (int i = 0; i < terrainMineVisualizeChunk.TerrainBlocksWindowFrame.Count; i++)
        {
            TerrainBlockVisualizeWall wallVisualize = terrainMineVisualizeChunk.TerrainBlocksWindowFrame[i];
            CreateWindowFrameFaces(wallVisualize.BuildWallInfoSingle, meshPlanesInfoWindowFrame, ref vertexCounter, wallVisualize.Color);
        }
    }

    /// <summary>
    /// Builds the preview window-frame mesh tinted by each component's ColorPreSpecial and copies
    /// it with colors into the chunk's sharedMesh.
    /// </summary>
    public static void CreateBuildComponentWindowFrameMeshesPre(BuildComponentChunkPreWindowFrame buildComponentChunkPreWindowFrame, MeshPlanesInfoWindowFrame meshPlanesInfoWindowFrame)
    {
        CreateFWindowFrameFacesPre(buildComponentChunkPreWindowFrame, meshPlanesInfoWindowFrame);
        CopyToMeshWithColors(buildComponentChunkPreWindowFrame.MeshFilter.sharedMesh, 2, true);
        ClearLists();
    }

    private static void CreateFWindowFrameFacesPre(BuildComponentChunkPreWindowFrame buildComponentChunkPreWindowFrame,
        MeshPlanesInfoWindowFrame meshPlanesInfoWindowFrame)
    {
        int vertexCounter = 0;
        for (int i = 0; i < buildComponentChunkPreWindowFrame.BuildComponentsPreWindowFrames.Count; i++)
        {
            BuildComponentPreWindowFrame buildComponentSingle = buildComponentChunkPreWindowFrame.BuildComponentsPreWindowFrames[i];
            CreateWindowFrameFaces(buildComponentSingle.BuildWallInfoSingle, meshPlanesInfoWindowFrame, ref vertexCounter, buildComponentSingle.BuildComponentTransparentConroller.ColorPreSpecial);
        }
    }

    /// <summary>
    /// Builds the placed window-frame mesh without colors into the chunk's sharedMesh.
    /// </summary>
    public static void CreateBuildComponentWindowFrameMeshes(BuildComponentChunkWindowFrame buildComponentChunkWindowFrame, MeshPlanesInfoWindowFrame meshPlanesInfoWindowFrame)
    {
        CreateWindowFrameFaces(buildComponentChunkWindowFrame, meshPlanesInfoWindowFrame);
        CopyToMesh(buildComponentChunkWindowFrame.MeshFilter.sharedMesh, 2, true);
        ClearLists();
    }

    private static void CreateWindowFrameFaces(BuildComponentChunkWindowFrame buildComponentChunkWindowFrame,
        MeshPlanesInfoWindowFrame meshPlanesInfoWindowFrame)
    {
        int vertexCounter = 0;
        for (int i = 0; i < buildComponentChunkWindowFrame.BuildComponentsWindowFrames.Count; i++)
        {
            BuildComponentWindowFrame buildComponentSingle = buildComponentChunkWindowFrame.BuildComponentsWindowFrames[i];
            CreateWindowFrameFaces(buildComponentSingle.BuildWallInfoSingle, meshPlanesInfoWindowFrame, ref vertexCounter);
        }
    }

    /// <summary>
    /// Emits the faces for one window frame. The frame plane is always added, and top, bottom and
    /// sides are added only when visible. Sides are always built from two half-planes, never from
    /// one full plane, so SameIndex0 is not consulted here.
    /// </summary>
    private static void CreateWindowFrameFaces(BuildWallInfoSingle buildWallInfoSingle, MeshPlanesInfoWindowFrame meshPlanesInfoWindowFrame,
         ref int vertexCounter, Color color = default(Color))
    {
        {
            // This block has no condition, so every window frame gets MeshPlaneWindowFrame with a
            // UV2 of (0,0), even when all of its sides are hidden.
            AddWindowFrameFace(meshPlanesInfoWindowFrame.MeshPlaneWindowFrame,
            BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, buildWallInfoSingle.RotationType), 0,
            0, 0, buildWallInfoSingle, ref vertexCounter, color);
        }
        if (buildWallInfoSingle.WallConnectorInfo.IsVisibleTop)
        {
            AddWindowFrameFace(meshPlanesInfoWindowFrame.MeshPlaneTop,
                BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, buildWallInfoSingle.RotationType), 0, 0, 0, buildWallInfoSingle, ref vertexCounter, color);
        }

        // Bottom
        if (buildWallInfoSingle.WallConnectorInfo.IsVisibleBottom)
        {
            AddWindowFrameFace(meshPlanesInfoWindowFrame.MeshPlaneBottom,
                BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, buildWallInfoSingle.RotationType), 0, 0, 0, buildWallInfoSingle, ref vertexCounter, color);
        }

        // Side Front
        if (buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.IsVisible)
        {
            {
                // Front and back use the MeshPlaneBackTW0 and TW1 templates. The right and left
                // sides below use MeshPlaneBackT0 and T1 instead.
                AddWindowFrameFace(meshPlanesInfoWindowFrame.MeshPlaneBackTW0,
                    BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_180, buildWallInfoSingle.RotationType), 1,
                    buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.TextureWallIndex, buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.Index0, buildWallInfoSingle, ref vertexCounter, color);

                AddWindowFrameFace(meshPlanesInfoWindowFrame.MeshPlaneBackTW1,
                    BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_180, buildWallInfoSingle.RotationType), 2,
                    buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.TextureWallIndex, buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoFront.Index1, buildWallInfoSingle, ref vertexCounter, color);
            }

        }

        // Side Back
        if (buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.IsVisible)
        {
            {

                AddWindowFrameFace(meshPlanesInfoWindowFrame.MeshPlaneBackTW0,
                    BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, buildWallInfoSingle.RotationType), 1,
                    buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.TextureWallIndex, buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.Index0, buildWallInfoSingle, ref vertexCounter, color);
                AddWindowFrameFace(meshPlanesInfoWindowFrame.MeshPlaneBackTW1,
                    BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, buildWallInfoSingle.RotationType), 2,
                    buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.TextureWallIndex, buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoBack.Index1, buildWallInfoSingle, ref vertexCounter, color);
            }
        }

        // Side Right
        if (buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.IsVisible)
        {
            {
                // The right side uses the BackT0 and BackT1 planes with the DEG_270 base rotation,
                // paired with Index0 and Index1 respectively.
                AddWindowFrameFace(meshPlanesInfoWindowFrame.MeshPlaneBackT0,
                    BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_270, buildWallInfoSingle.RotationType), 1,
                    buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.TextureWallIndex, buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.Index0, buildWallInfoSingle, ref vertexCounter, color);

                AddWindowFrameFace(meshPlanesInfoWindowFrame.MeshPlaneBackT1,
                    BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_270, buildWallInfoSingle.RotationType), 2,
                    buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.TextureWallIndex, buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoRight.Index1, buildWallInfoSingle, ref vertexCounter, color);
            }

        }

        // Side Left
        if (buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.IsVisible)
        {
            {
                // The left side uses the same planes with the DEG_90 base rotation.
                AddWindowFrameFace(meshPlanesInfoWindowFrame.MeshPlaneBackT0,
                               BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_90, buildWallInfoSingle.RotationType), 1,
                               buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.TextureWallIndex, buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.Index0, buildWallInfoSingle, ref vertexCounter, color);
                AddWindowFrameFace(meshPlanesInfoWindowFrame.MeshPlaneBackT1,
                    BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_90, buildWallInfoSingle.RotationType), 2,
                    buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.TextureWallIndex, buildWallInfoSingle.WallConnectorInfo.WallSidePlaneInfoLeft.Index1, buildWallInfoSingle, ref vertexCounter, color);
            }
        }

    }

    /// <summary>
    /// Does the same vertex, normal, UV, UV2 and index work as AddWallFace, but takes color as its
    /// last parameter. Callers must pass arguments in this order rather than AddWallFace's.
    /// </summary>
    private static void AddWindowFrameFace(MeshPlane meshPlane, BuildComponentBase.ROATATION_TYPE rotationType,
       int rot, int wallIndex, int index, BuildWallInfoSingle buildWallInfoSingle, ref int vertexCounter, Color color)
    {
        for (int i = 0; i < meshPlane.Vertices.Count; i++)
        {
            if (IS_USE_NORMALS_EXTENSION)
            {
                // The normal push happens before rotation, in the same way as for walls, so the
                // inflation follows the plane's rotated orientation.
                Vertices.Add(GetRotatetVector3ByRT(meshPlane.Vertices[i] + meshPlane.Normals[i] * NORMALS_EXTENSION_FAC, rotationType) + TF.GetTerrainBlockGlobalPosition(buildWallInfoSingle.TerrainBlock) + buildWallInfoSingle.OffSet);
            }
            else
            {
                Vertices.Add(GetRotatetVector3ByRT(meshPlane.Vertices[i], rotationType) + TF.GetTerrainBlockGlobalPosition(buildWallInfoSingle.TerrainBlock) + buildWallInfoSingle.OffSet);
            }
            Normals.Add(GetRotatetVector3ByRT(meshPlane.Normals[i], rotationType));
            Colors.Add(color);
            UVs.Add(meshPlane.UVs[i]);
            // Uses the same rot + 3 * index packing as walls. For example, rot 1 with index 2
            // gives a Y of 7.
            UV2s.Add(new Vector2(wallIndex, rot + 3 * index));
        }

        for (int i = 0; i < meshPlane.Indices.Count; i++)
        {
            // Template indices are offset by the vertices already appended in this build.
            Indices.Add(meshPlane.Indices[i] + vertexCounter);
        }
        // The counter advances by this plane's vertex count so the next plane's indices start
        // after these vertices.
        vertexCounter = vertexCounter + meshPlane.Vertices.Count;
    }


    /// <summary>
    /// Builds the mesh for a single power cable into the given mesh, then clears the shared lists.
    /// </summary>
    public static void CreateBuildComponentPowerCableMeshSingle(BuildPowerCableInfoSingle buildPowerCableInfoSingle, Mesh mesh)
    {
        CreateBuildComponentPowerCableFaceBuildSingle(buildPowerCableInfoSingle);
        CopyToMesh(mesh, 1, true);
        ClearLists();
    }

    private static void CreateBuildComponentPowerCableFaceBuildSingle(BuildPowerCableInfoSingle buildPowerCableInfoSingle)
    {
        int vertexCounter = 0;
        MeshPlanesInfoPowerCable meshPlanesInfoPowerCable = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoPowerCable00;
        // Unlike the build-mode path, which passes default(Vector3), this passes the negated block
        // position shifted by half a unit on each axis. For a block at (3,0,5) it passes
        // (-3.5,-0.5,-5.5).
        AddPowerCableFaces(MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoPowerCable00,
      buildPowerCableInfoSingle, ref vertexCounter, 0, 0,
      -(TF.GetTerrainBlockGlobalPosition(buildPowerCableInfoSingle.TerrainBlock) + new Vector3(0.5f,0.5f,0.5f)), default(Color));

    }

    /// <summary>
    /// Builds two power-cable meshes, one for infos with IsBuildingValid and one for the rest. The
    /// same fill, copy and clear order is used for both passes.
    /// </summary>
    public static void CreateBuildComponentPowerCableMeshesBuildMode(BuildPowerCableInfoTotal buildPowerCableInfoTotal)
    {
        CreatePowerCableFacesBuildMode(buildPowerCableInfoTotal, true);
        CopyToMesh(buildPowerCableInfoTotal.MeshFilterPowerCableBuildValid.mesh, 1, true);
        ClearLists();


        // The invalid pass starts with a fresh counter after the valid pass's lists have been
        // copied and cleared.
        CreatePowerCableFacesBuildMode(buildPowerCableInfoTotal ,false);
        CopyToMesh(buildPowerCableInfoTotal.MeshFilterPowerCableBuildInvalid.mesh, 1, true);
        ClearLists();
    }

    private static void CreatePowerCableFacesBuildMode(BuildPowerCableInfoTotal buildPowerCableInfoTotal, bool checkValid)
    {
        int vertexCounter = 0;
        MeshPlanesInfoPowerCable meshPlanesInfoPowerCable = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoPowerCable00;
        for (int i = 0; i < buildPowerCableInfoTotal.BuildPowerCableInfosSingle.Count; i++)
        {
            BuildPowerCableInfoSingle buildPowerCableInfoSingle = buildPowerCableInfoTotal.BuildPowerCableInfosSingle[i];
            // Same validity filter as for window frames, applied to the real cable infos.
            if (!checkValid && buildPowerCableInfoSingle.IsBuildingValid || checkValid && !buildPowerCableInfoSingle.IsBuildingValid)
            {
                continue;
            }
            AddPowerCableFaces(MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoPowerCable00,
                buildPowerCableInfoSingle, ref vertexCounter, 0, 0, default(Vector3), default(Color));

        }
        // The Fake infos go through the same filter and share the counter, so they are appended
        // into the same mesh after the real cables.
        for (int i = 0; i < buildPowerCableInfoTotal.BuildPowerCableInfosSingleFake.Count; i++)
        {
            BuildPowerCableInfoSingle buildPowerCableInfoSingle = buildPowerCableInfoTotal.BuildPowerCableInfosSingleFake[i];
            if (!checkValid && buildPowerCableInfoSingle.IsBuildingValid || checkValid && !buildPowerCableInfoSingle.IsBuildingValid)
            {
                continue;
            }
            AddPowerCableFaces(MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoPowerCable00,
                buildPowerCableInfoSingle, ref vertexCounter, 0, 0, default(Vector3), default(Color));

        }
    }

    /// <summary>
    /// Builds the chunk's power-cable faces, copies them into the MeshFilter mesh of
    /// RoofZoneMeshes, then clears the shared lists.
    /// </summary>
    public static void CreateBuildComponentPowerCableMeshesT(BuildComponentChunkPowerCable buildComponentChunkPowerCable)
    {
        CreatePowerCableFacesT(buildComponentChunkPowerCable);
        CopyToMesh(buildComponentChunkPowerCable.RoofZoneMeshes.MeshFilter.mesh, 2, true);
        ClearLists();
    }



}
