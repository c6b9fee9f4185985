/*
 * Builds preview and highlight meshes for paths, build components, terrain jobs and power cables.
 * Each builder appends geometry to the shared TerrainMeshCreator buffers (Vertices, Normals, UVs,
 * Colors, Indices), copies the result into a target mesh, and then calls ClearLists. Most public
 * methods make two passes over the same input, one for valid entries and one for invalid entries,
 * and each pass fills its own mesh filter. Several builders set IS_USE_NORMALS_EXTENSION to true
 * for the whole run so that the face helpers push vertices out along their normals, and reset it
 * to false at the end. A vertexCounter passed by ref gives each appended face's local indices an
 * offset equal to the number of vertices already in the buffer.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class TerrainMeshCreator
{
    /// <summary>
    /// Appends path wall quads to an existing mesh instead of replacing its contents. The mesh's
    /// current vertices, normals, UVs and submesh 0 triangles are loaded into the shared buffers
    /// first. New quads are then added after them, and the combined data is written back into the
    /// same mesh.
    /// </summary>
    public static void CreatePath(List<Vector3> pathPoints, Vector3 positionOffset, ref Mesh mesh, float height, float normalInDist)
    {
        mesh.GetVertices(TerrainMeshCreator.Vertices);
        mesh.GetNormals(TerrainMeshCreator.Normals);
        mesh.GetUVs(0, TerrainMeshCreator.UVs);
        mesh.GetTriangles(TerrainMeshCreator.Indices, 0);

        // Passing mesh.vertexCount as the starting offset keeps the new indices pointing past the
        // loaded geometry. For example, with 100 existing vertices, the first quad's indices
        // become INDICES[j] + 100.
        CreatePathFaces(pathPoints, positionOffset, height, normalInDist, mesh.vertexCount);

        // The copy has to happen before ClearLists, because the buffers are static and shared by
        // every builder here. Clearing afterwards leaves them empty for the next caller.
        TerrainMeshCreator.CopyToMesh(mesh, 1, false);
        TerrainMeshCreator.ClearLists();
    }

    /// <summary>
    /// Turns a polyline into a strip of vertical quads, one per consecutive pair of points. With n
    /// points it adds n-1 quads, each of 4 vertices and 6 indices, so 3 points give 8 vertices and
    /// 12 indices. Fewer than 2 points add nothing.
    /// </summary>
    static void CreatePathFaces(List<Vector3> pathPoints, Vector3 positionOffset, float height, float normalInDist, int vertexCount)
    {
        // Called once before the loop. The loop then overwrites entries 0 to 3 of
        // VERTICES_TERRAINZONE_BORDER0 for every segment.
        TerrainMeshCreator.InitTerrainZoneBorderCornerVertices();
        for (int i = 0; i < pathPoints.Count; i++)
        {
            int i0 = i;
            int i1 = i + 1;
            // The last point has no successor, so the loop stops here instead of reading past the
            // end of the list.
            if (i1 >= pathPoints.Count)
            {
                break;
            }
            // positionOffset is added to both endpoints, so the whole strip moves rigidly. The
            // input list itself is not changed.
            Vector3 p0 = pathPoints[i0] + positionOffset;
            Vector3 p1 = pathPoints[i1] + positionOffset;
            // Slot order is: 0 is p1 raised, 1 is p1, 2 is p0, 3 is p0 raised. This order has to
            // match the slot order of TerrainZone.NORMALS, UVS and INDICES, or the quad's winding
            // and texturing change.
            TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[2] = p0;
            TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[3] = p0 + Vector3.up * height;
            TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[0] = p1 + Vector3.up * height;
            TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[1] = p1;

            for (int j = 0; j < 4; j++)
            {
                TerrainMeshCreator.Vertices.Add(TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[j]);
                // Normals and UVs are taken from fixed TerrainZone tables by slot. They are not
                // computed from the segment direction, so every quad uses the same per-corner
                // values.
                TerrainMeshCreator.Normals.Add(TerrainZone.NORMALS[j]);
                TerrainMeshCreator.UVs.Add(TerrainZone.UVS[j]);
            }

            for (int j = 0; j < 6; j++)
            {
                // TerrainZone.INDICES refers to local corners 0 to 3. Adding vertexCount rebases
                // them onto the quad's vertices in the combined buffer.
                TerrainMeshCreator.Indices.Add(TerrainZone.INDICES[j] + vertexCount);
            }
            // Moves the base past this quad's four vertices. A first quad at offset 100 is
            // followed by the next quad at 104.
            vertexCount += 4;
        }
    }


    /// <summary>
    /// Fills the valid-components mesh and the invalid-components mesh from the same block
    /// dictionary. The two passes run in sequence, with a ClearLists between them, so that their
    /// geometry never mixes.
    /// </summary>
    public static void CreateDestroyBuildComponentsMesh(DestroyBuildComponentsInfoTotal destroyBuildComponentsInfoTotal)
    {
        CreateDestroyBuildComponentsFaces(destroyBuildComponentsInfoTotal, true);
        TerrainMeshCreator.CopyToMeshWithColors(destroyBuildComponentsInfoTotal.MeshFilterDestroyBuildComponentsValid.mesh, 1, true);
        // Without this clear, the invalid pass would append to the valid geometry and its indices
        // would restart at 0, so they would point at the wrong vertices.
        TerrainMeshCreator.ClearLists();

        CreateDestroyBuildComponentsFaces(destroyBuildComponentsInfoTotal, false);
        TerrainMeshCreator.CopyToMeshWithColors(destroyBuildComponentsInfoTotal.MeshFilterDestroyBuildComponentsInvalid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();
    }

    /// <summary>
    /// vertexCounter starts at 0 because the caller has just cleared the buffers, so index offsets
    /// begin at the first vertex.
    /// </summary>
    static void CreateDestroyBuildComponentsFaces(DestroyBuildComponentsInfoTotal destroyBuildComponentsInfoTotal, bool isValid)
    {
        int vertexCounter = 0;
        foreach (var kvp in destroyBuildComponentsInfoTotal.TerrainBlocksVisualizeDict)
        {
            // Skips every entry whose IsValid differs from the requested pass. Each block
            // therefore lands in exactly one of the two meshes.
            if ((!kvp.Value.IsValid && isValid) || (kvp.Value.IsValid && !isValid))
            {
                continue;
            }
            TerrainMeshCreator.AddTerrainMineVisualizeChunkFace(kvp.Value, ref vertexCounter);
        }
    }



    /// <summary>
    /// Runs four passes: roof tiles (valid, then invalid) and roof bases (valid, then invalid).
    /// Each pass goes to its own mesh filter, with a ClearLists between them. The normals-extension
    /// flag stays on for all four passes and is only switched off after the last one.
    /// </summary>
    public static void CreateDestroyBuildComponentsRoofMesh(DestroyBuildComponentsInfoTotal destroyBuildComponentsInfoTotal)
    {
        IS_USE_NORMALS_EXTENSION = true;
        CreateRoofFacesDestroyMode(destroyBuildComponentsInfoTotal, true);
        TerrainMeshCreator.CopyToMesh(destroyBuildComponentsInfoTotal.MeshFilterDestroyRoofRoofValid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();

        CreateRoofFacesDestroyMode(destroyBuildComponentsInfoTotal, false);
        TerrainMeshCreator.CopyToMesh(destroyBuildComponentsInfoTotal.MeshFilterDestroyRoofRoofInvalid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();

        CreateRoofBaseFacesDestroyMode(destroyBuildComponentsInfoTotal, true);
        TerrainMeshCreator.CopyToMesh(destroyBuildComponentsInfoTotal.MeshFilterDestroyRoofBaseValid.mesh, 2, true);
        TerrainMeshCreator.ClearLists();

        CreateRoofBaseFacesDestroyMode(destroyBuildComponentsInfoTotal, false);
        TerrainMeshCreator.CopyToMesh(destroyBuildComponentsInfoTotal.MeshFilterDestroyRoofBaseInvalid.mesh, 2, true);
        TerrainMeshCreator.ClearLists();

        IS_USE_NORMALS_EXTENSION = false;
    }

    /// <summary>
    /// For each roof entry in the requested validity group, adds the top, underside and side faces
    /// built from the entry's MeshPlaneTile_T planes. Each helper advances the shared
    /// vertexCounter, so the faces that follow are indexed after them.
    /// </summary>
    static void CreateRoofFacesDestroyMode(DestroyBuildComponentsInfoTotal destroyBuildComponentsInfoTotal, bool checkValid)
    {
        int vertexCounter = 0;
        for (int i = 0; i < destroyBuildComponentsInfoTotal.BuildConstructionInfosRoof.Count; i++)
        {
            BuildConstructionInfoSingle b = destroyBuildComponentsInfoTotal.BuildConstructionInfosRoof[i];
            if ((!checkValid && b.IsBuildingValid) || (checkValid && !b.IsBuildingValid))
            {
                continue;
            }
            MeshPlanesInfoRoofTile meshPlanesInfoRoofTile = b.RoofTileInfo.MeshPlanesInfoRoofTile;
            // The top and underside faces share the same plane, rotation and RoofOffSet. Only the
            // helper called differs.
            AddRoofFace(meshPlanesInfoRoofTile.MeshPlaneTile_T, b.TerrainBlock, b.RotationType, b.RoofOffSet, ref vertexCounter, new Color());
            AddRoofFaceDown(meshPlanesInfoRoofTile.MeshPlaneTile_T, b.TerrainBlock, b.RotationType, b.RoofOffSet, ref vertexCounter, new Color());
            AddRoofSideFaces(b, b.RotationType, b.RoofOffSet, ref vertexCounter, new Color());
        }
    }

    /// <summary>
    /// Same validity filter as the roof-tile pass, but only entries flagged IsBase contribute, and
    /// they are placed with BaseOffSet instead of RoofOffSet.
    /// </summary>
    static void CreateRoofBaseFacesDestroyMode(DestroyBuildComponentsInfoTotal destroyBuildComponentsInfoTotal, bool checkValid)
    {
        int vertexCounter = 0;
        for (int i = 0; i < destroyBuildComponentsInfoTotal.BuildConstructionInfosRoof.Count; i++)
        {
            BuildConstructionInfoSingle b = destroyBuildComponentsInfoTotal.BuildConstructionInfosRoof[i];
            if ((!checkValid && b.IsBuildingValid) || (checkValid && !b.IsBuildingValid))
            {
                continue;
            }
            if (!b.IsBase)
            {
                continue;
            }

            RoofTileBaseInfo.RoofTileBase roofTileBase = RoofTileBaseInfo.GetRightRoofTileBase(b.RoofTileInfo.RoofTileBaseInfo, b.RoofHeightType);
            AddRoofBaseFace(b, b.RotationType, b.BaseOffSet, ref vertexCounter, new Color());
        }
    }





    /// <summary>
    /// Builds the valid and invalid floor meshes with normal extension enabled. All faces are
    /// coloured white.
    /// </summary>
    public static void CreateDestroyBuildComponentsFloorMesh(DestroyBuildComponentsInfoTotal destroyBuildComponentsInfoTotal)
    {
        IS_USE_NORMALS_EXTENSION = true;
        CreateDestroyBuildComponentsFloorFaces(destroyBuildComponentsInfoTotal, true);
        TerrainMeshCreator.CopyToMeshWithColors(destroyBuildComponentsInfoTotal.MeshFilterDestroyFloorValid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();

        CreateDestroyBuildComponentsFloorFaces(destroyBuildComponentsInfoTotal, false);
        TerrainMeshCreator.CopyToMeshWithColors(destroyBuildComponentsInfoTotal.MeshFilterDestroyFloorInvalid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();
        IS_USE_NORMALS_EXTENSION = false;
    }

    /// <summary>
    /// Each floor entry in the requested validity group contributes its foundation faces through
    /// CreateFoundationFaces. Offsets accumulate in vertexCounter.
    /// </summary>
    static void CreateDestroyBuildComponentsFloorFaces(DestroyBuildComponentsInfoTotal destroyBuildComponentsInfoTotal, bool checkValid)
    {
        int vertexCounter = 0;
        for (int i = 0; i < destroyBuildComponentsInfoTotal.BuildConstructionInfosFloor.Count; i++)
        {
            BuildConstructionInfoSingle b = destroyBuildComponentsInfoTotal.BuildConstructionInfosFloor[i];
            if ((!checkValid && b.IsBuildingValid) || (checkValid && !b.IsBuildingValid))
            {
                continue;
            }
            CreateFoundationFaces(b, ref vertexCounter, Color.white);
        }
    }



    /// <summary>
    /// Builds the valid and invalid battlement meshes with normal extension enabled, using the same
    /// two-pass, clear-between pattern as the other component builders.
    /// </summary>
    public static void CreateDestroyBuildComponentsBattlementMesh(DestroyBuildComponentsInfoTotal destroyBuildComponentsInfoTotal)
    {
        IS_USE_NORMALS_EXTENSION = true;
        CreateDestroyBuildComponentsBattlementFaces(destroyBuildComponentsInfoTotal, true);
        TerrainMeshCreator.CopyToMeshWithColors(destroyBuildComponentsInfoTotal.MeshFilterDestroyBattlementValid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();

        CreateDestroyBuildComponentsBattlementFaces(destroyBuildComponentsInfoTotal, false);
        TerrainMeshCreator.CopyToMeshWithColors(destroyBuildComponentsInfoTotal.MeshFilterDestroyBattlementInvalid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();
        IS_USE_NORMALS_EXTENSION = false;
    }

    /// <summary>
    /// One battlement plane set, MeshPlanesInfoBattlements00, is fetched once and used for every
    /// entry. Each entry is added with a zero extra offset and white colour.
    /// </summary>
    static void CreateDestroyBuildComponentsBattlementFaces(DestroyBuildComponentsInfoTotal destroyBuildComponentsInfoTotal, bool checkValid)
    {
        int vertexCounter = 0;
        MeshPlanesInfoBattlement meshPlanesInfoBattlement = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoBattlements00;
        for (int i = 0; i < destroyBuildComponentsInfoTotal.BuildBattlementInfos.Count; i++)
        {
            BuildBattlementInfoSingle b = destroyBuildComponentsInfoTotal.BuildBattlementInfos[i];
            if ((!checkValid && b.IsBuildingValid) || (checkValid && !b.IsBuildingValid))
            {
                continue;
            }
            CreateBattlementFaces(b, meshPlanesInfoBattlement, ref vertexCounter, Vector3.zero, Color.white);
        }
    }



    /// <summary>
    /// Builds the valid and invalid wall meshes with normal extension enabled.
    /// </summary>
    public static void CreateDestroyBuildComponentsWallMesh(DestroyBuildComponentsInfoTotal destroyBuildComponentsInfoTotal)
    {
        IS_USE_NORMALS_EXTENSION = true;
        CreateDestroyBuildComponentsWallFaces(destroyBuildComponentsInfoTotal, true);
        TerrainMeshCreator.CopyToMeshWithColors(destroyBuildComponentsInfoTotal.MeshFilterDestroyWallValid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();

        CreateDestroyBuildComponentsWallFaces(destroyBuildComponentsInfoTotal, false);
        TerrainMeshCreator.CopyToMeshWithColors(destroyBuildComponentsInfoTotal.MeshFilterDestroyWallInvalid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();

        IS_USE_NORMALS_EXTENSION = false;
    }

    /// <summary>
    /// The dictionary keys are not used here. Each value is filtered by IsBuildingValid and added
    /// with the shared wall plane set.
    /// </summary>
    static void CreateDestroyBuildComponentsWallFaces(DestroyBuildComponentsInfoTotal destroyBuildComponentsInfoTotal, bool checkValid)
    {
        int vertexCounter = 0;
        foreach (KeyValuePair<TerrainBlock, BuildWallInfoSingle> kvp in destroyBuildComponentsInfoTotal.BuildWallInfosWall)
        {
            BuildWallInfoSingle b = kvp.Value;
            if ((!checkValid && b.IsBuildingValid) || (checkValid && !b.IsBuildingValid))
            {
                continue;
            }
            CreateWallFaces(b, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWall, ref vertexCounter, Color.white);
        }
    }



    /// <summary>
    /// Builds the valid and invalid window-frame meshes with normal extension enabled.
    /// </summary>
    public static void CreateDestroyBuildComponentsWindowFrameMesh(DestroyBuildComponentsInfoTotal destroyBuildComponentsInfoTotal)
    {
        IS_USE_NORMALS_EXTENSION = true;
        CreateDestroyBuildComponentsWindowFrameFaces(destroyBuildComponentsInfoTotal, true);
        TerrainMeshCreator.CopyToMeshWithColors(destroyBuildComponentsInfoTotal.MeshFilterDestroyWindowFrameValid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();

        CreateDestroyBuildComponentsWindowFrameFaces(destroyBuildComponentsInfoTotal, false);
        TerrainMeshCreator.CopyToMeshWithColors(destroyBuildComponentsInfoTotal.MeshFilterDestroyWindowFrameInvalid.mesh, 1, true);
        
        TerrainMeshCreator.ClearLists();
        IS_USE_NORMALS_EXTENSION = false;
    }

    /// <summary>
    /// Uses the same filtering as the wall pass, but reads BuildWallInfosWindowFrame and builds the
    /// faces through CreateWindowFrameFaces.
    /// </summary>
    static void CreateDestroyBuildComponentsWindowFrameFaces(DestroyBuildComponentsInfoTotal destroyBuildComponentsInfoTotal, bool checkValid)
    {
        int vertexCounter = 0;
        foreach (KeyValuePair<TerrainBlock, BuildWallInfoSingle> kvp in destroyBuildComponentsInfoTotal.BuildWallInfosWindowFrame)
        {
            BuildWallInfoSingle b = kvp.Value;
            if ((!checkValid && b.IsBuildingValid) || (checkValid && !b.IsBuildingValid))
            {
                continue;
            }
            CreateWindowFrameFaces(b, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWindowFrame, ref vertexCounter, Color.white);
        }
    }



    /// <summary>
    /// Builds the valid and invalid door-frame meshes with normal extension enabled.
    /// </summary>
    public static void CreateDestroyBuildComponentsDoorFrameMesh(DestroyBuildComponentsInfoTotal destroyBuildComponentsInfoTotal)
    {
        IS_USE_NORMALS_EXTENSION = true;
        CreateDestroyBuildComponentsDoorFrameFaces(destroyBuildComponentsInfoTotal, true);
        TerrainMeshCreator.CopyToMeshWithColors(destroyBuildComponentsInfoTotal.MeshFilterDestroyDoorFrameValid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();

        CreateDestroyBuildComponentsDoorFrameFaces(destroyBuildComponentsInfoTotal, false);
        TerrainMeshCreator.CopyToMeshWithColors(destroyBuildComponentsInfoTotal.MeshFilterDestroyDoorFrameInvalid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();
        IS_USE_NORMALS_EXTENSION = false;
    }

    /// <summary>
    /// Door frames go through CreateWallFaces, just like walls. Only the plane set,
    /// MeshPlanesInfoDoorFrame, and the source dictionary differ.
    /// </summary>
    static void CreateDestroyBuildComponentsDoorFrameFaces(DestroyBuildComponentsInfoTotal destroyBuildComponentsInfoTotal, bool checkValid)
    {
        int vertexCounter = 0;
        foreach (KeyValuePair<TerrainBlock, BuildWallInfoSingle> kvp in destroyBuildComponentsInfoTotal.BuildWallInfosDoorFrame)
        {
            BuildWallInfoSingle b = kvp.Value;
            if ((!checkValid && b.IsBuildingValid) || (checkValid && !b.IsBuildingValid))
            {
                continue;
            }
            CreateWallFaces(b, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoDoorFrame, ref vertexCounter, Color.white);
        }
    }



    /// <summary>
    /// Builds the valid and invalid power-cable meshes. Unlike the component builders above, this
    /// method does not set IS_USE_NORMALS_EXTENSION, so it runs with whatever value the flag
    /// currently holds.
    /// </summary>
    public static void CreateDestroyPowerCablesMesh(DestroyBuildComponentsInfoTotal destroyBuildComponentsInfoTotal)
    {
        CreateDestroyPowerCableFaces(destroyBuildComponentsInfoTotal, true);
        TerrainMeshCreator.CopyToMeshWithColors(destroyBuildComponentsInfoTotal.MeshFilterDestroyPowerCablesValid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();

        CreateDestroyPowerCableFaces(destroyBuildComponentsInfoTotal, false);
        TerrainMeshCreator.CopyToMeshWithColors(destroyBuildComponentsInfoTotal.MeshFilterDestroyPowerCablesInvalid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();
    }

    /// <summary>
    /// Each cable in the requested validity group is added with the MeshPlanesInfoPowerCableVis01
    /// planes, a zero offset vector and white colour.
    /// </summary>
    static void CreateDestroyPowerCableFaces(DestroyBuildComponentsInfoTotal destroyBuildComponentsInfoTotal, bool isValid)
    {
        int vertexCounter = 0;
        foreach (BuildPowerCableInfoSingle b in destroyBuildComponentsInfoTotal.BuildPowerCableInfosSingle)
        {
            if ((!b.IsBuildingValid && isValid) || (b.IsBuildingValid && !isValid))
            {
                continue;
            }
            AddPowerCableFaces(MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoPowerCableVis01, b, ref vertexCounter, 0, 0, Vector3.zero, Color.white);
        }
    }



    /// <summary>
    /// Builds the valid and invalid meshes for inner construction pieces (doors and windows) with
    /// normal extension enabled.
    /// </summary>
    public static void CreateDestroyBuildConstructionInnerMesh(DestroyBuildComponentsInfoTotal destroyBuildComponentsInfoTotal)
    {
        IS_USE_NORMALS_EXTENSION = true;
        CreateDestroyConstructionInneFaces(destroyBuildComponentsInfoTotal, true);
        TerrainMeshCreator.CopyToMeshWithColors(destroyBuildComponentsInfoTotal.MeshFilterDestroyConstructionInnerValid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();

        CreateDestroyConstructionInneFaces(destroyBuildComponentsInfoTotal, false);
        TerrainMeshCreator.CopyToMeshWithColors(destroyBuildComponentsInfoTotal.MeshFilterDestroyConstructionInnerInvalid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();
        IS_USE_NORMALS_EXTENSION = false;
    }

    /// <summary>
    /// The inner-construction plane set is fetched once before the loop. Entries outside the
    /// requested validity group are skipped.
    /// </summary>
    static void CreateDestroyConstructionInneFaces(DestroyBuildComponentsInfoTotal destroyBuildComponentsInfoTotal, bool checkValid)
    {
        int vertexCounter = 0;
        MeshPlanesInfoConstructionInner meshPlanesInfoConstructionInner = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoConstructionInner;
        for (int i = 0; i < destroyBuildComponentsInfoTotal.BuildConstructionInnnerInfos.Count; i++)
        {
            BuildConstructionInnerInfoSingle b = destroyBuildComponentsInfoTotal.BuildConstructionInnnerInfos[i];
            if ((!checkValid && b.IsBuildingValid) || (checkValid && !b.IsBuildingValid))
            {
                continue;
            }
            AddConstructionInnerFaces(b, meshPlanesInfoConstructionInner, ref vertexCounter, Color.white);
        }
    }



    /// <summary>
    /// Single-pass builder for one visualize chunk. It writes into MeshFilter.sharedMesh rather
    /// than .mesh, so any other filter using the same mesh asset shows the result too.
    /// </summary>
    public static void CreateBuildComponentVisualizeConstructionInnerMesh(TerrainChunkVisualize terrainMineVisualizeChunk)
    {
        IS_USE_NORMALS_EXTENSION = true;
        MeshPlanesInfoConstructionInner meshPlanesInfoConstructionInner = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoConstructionInner;
        CreateeConstructionInnerFacesVisualize(terrainMineVisualizeChunk, meshPlanesInfoConstructionInner);
        TerrainMeshCreator.CopyToMeshWithColors(terrainMineVisualizeChunk.MeshFilterConstructionInner.sharedMesh, 2, true);
        TerrainMeshCreator.ClearLists();
        IS_USE_NORMALS_EXTENSION = false;
    }

    /// <summary>
    /// Unlike the destroy-mode passes, there is no validity filter here. Every listed block is
    /// added, each with its own Color instead of white.
    /// </summary>
    static void CreateeConstructionInnerFacesVisualize(TerrainChunkVisualize terrainMineVisualizeChunk, MeshPlanesInfoConstructionInner meshPlanesInfoConstructionInner)
    {
        int vertexCounter = 0;
        for (int i = 0; i < terrainMineVisualizeChunk.TerrainBlocksConstructionInner.Count; i++)
        {
            TerrainBlockVisualizeConstructionInner t = terrainMineVisualizeChunk.TerrainBlocksConstructionInner[i];
            AddConstructionInnerFaces(t.BuildConstructionInnerInfoSingle, meshPlanesInfoConstructionInner, ref vertexCounter, t.Color);
        }
    }

    /// <summary>
    /// Chooses the door plane for DOOR and the window plane for WINDOW. For any other Type, no
    /// geometry is added and vertexCounter stays unchanged.
    /// </summary>
    static void AddConstructionInnerFaces(BuildConstructionInnerInfoSingle b, MeshPlanesInfoConstructionInner meshPlanesInfoConstructionInner, ref int vertexCounter, Color color)
    {
        if (b.Type == BuildConstructionInnerInfoSingle.TYPE.DOOR)
        {
            MeshPlane meshPlane = meshPlanesInfoConstructionInner.MeshPlaneDoor;
            AddConstructionInnerFace(meshPlane, b, ref vertexCounter, color);
            return;
        }
        if (b.Type == BuildConstructionInnerInfoSingle.TYPE.WINDOW)
        {
            MeshPlane meshPlane = meshPlanesInfoConstructionInner.MeshPlanehWindow;
            AddConstructionInnerFace(meshPlane, b, ref vertexCounter, color);
            return;
        }
    }

    /// <summary>
    /// Emits one plane's vertices, rotated by the entry's RotationType and moved to its block's
    /// global position plus OffSet. It then appends the plane's indices rebased by vertexCounter
    /// and advances the counter by the plane's vertex count. For example, an 8-vertex plane added
    /// at counter 0 uses indices 0 to 7 and leaves the counter at 8.
    /// </summary>
    static void AddConstructionInnerFace(MeshPlane meshPlane, BuildConstructionInnerInfoSingle b, ref int vertexCounter, Color color)
    {
        for (int i = 0; i < meshPlane.Vertices.Count; i++)
        {
            if (IS_USE_NORMALS_EXTENSION)
            {
                // The outward push along the normal is applied in the plane's local space before
                // rotation, so the push direction turns together with the plane. Translation is
                // added last, so the global position and OffSet are not rotated.
                TerrainMeshCreator.Vertices.Add(GetRotatetVector3ByRT(meshPlane.Vertices[i] + meshPlane.Normals[i] * NORMALS_EXTENSION_FAC, b.RotationType) + TF.GetTerrainBlockGlobalPosition(b.TerrainBlock) + b.OffSet);
            }
            else
            {
                TerrainMeshCreator.Vertices.Add(GetRotatetVector3ByRT(meshPlane.Vertices[i], b.RotationType) + TF.GetTerrainBlockGlobalPosition(b.TerrainBlock) + b.OffSet);
            }
            // The normals are rotated the same way as the positions but are never translated or
            // extended.
            TerrainMeshCreator.Normals.Add(GetRotatetVector3ByRT(meshPlane.Normals[i], b.RotationType));
            TerrainMeshCreator.Colors.Add(color);
            TerrainMeshCreator.UVs.Add(meshPlane.UVs[i]);
        }
        for (int i = 0; i < meshPlane.Indices.Count; i++)
        {
            TerrainMeshCreator.Indices.Add(meshPlane.Indices[i] + vertexCounter);
        }
        vertexCounter += meshPlane.Vertices.Count;
    }



    /// <summary>
    /// Fills the valid and invalid mining-job meshes from the job's block dictionary, with a
    /// ClearLists between the two passes.
    /// </summary>
    public static void CreateTerrainBlockVisualizeMesh(TerrainJobMineBlockInfoTotal t)
    {
        CreateTerrainBlockVisualizeFaces(t, true);
        CopyToMeshWithColors(t.MeshFilterValid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();

        CreateTerrainBlockVisualizeFaces(t, false);
        CopyToMeshWithColors(t.MeshFilterInvalid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();
    }

    /// <summary>
    /// Each block whose IsValid matches the pass adds its visible cube faces. Offsets start at 0 in
    /// every pass because the buffers were just cleared.
    /// </summary>
    static void CreateTerrainBlockVisualizeFaces(TerrainJobMineBlockInfoTotal t, bool isValid)
    {
        int vertexCounter = 0;
        foreach (var kvp in t.TerrainBlocksVisualizeDict)
        {
            if ((!kvp.Value.IsValid && isValid) || (kvp.Value.IsValid && !isValid))
            {
                continue;
            }
            AddTerrainMineVisualizeChunkFace(kvp.Value, ref vertexCounter);
        }
    }




    /// <summary>
    /// Overload chosen when the argument is a tree-cutting job. It follows the same two-pass
    /// pattern as the mining overload, but writes the valid pass into MeshFilterBlocksValid.
    /// </summary>
    public static void CreateTerrainBlockVisualizeMesh(TerrainJobCutTreeInfoTotal t)
    {
        CreateTerrainBlockVisualizeFaces(t, true);
        CopyToMeshWithColors(t.MeshFilterBlocksValid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();

        CreateTerrainBlockVisualizeFaces(t, false);
        CopyToMeshWithColors(t.MeshFilterInvalid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();
    }

    /// <summary>
    /// Validity filtering and face building are identical to the mining-job version. Only the
    /// parameter type differs.
    /// </summary>
    static void CreateTerrainBlockVisualizeFaces(TerrainJobCutTreeInfoTotal t, bool isValid)
    {
        int vertexCounter = 0;
        foreach (var kvp in t.TerrainBlocksVisualizeDict)
        {
            if ((!kvp.Value.IsValid && isValid) || (kvp.Value.IsValid && !isValid))
            {
                continue;
            }
            AddTerrainMineVisualizeChunkFace(kvp.Value, ref vertexCounter);
        }
    }


    /// <summary>
    /// Overload for plant-cutting jobs. It uses the same two-pass flow and the same filters as the
    /// tree-cutting overload.
    /// </summary>
    public static void CreateTerrainBlockVisualizeMesh(TerrainJobCutPlantInfoTotal t)
    {
        CreateTerrainBlockVisualizeFaces(t, true);
        CopyToMeshWithColors(t.MeshFilterBlocksValid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();

        CreateTerrainBlockVisualizeFaces(t, false);
        CopyToMeshWithColors(t.MeshFilterInvalid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();
    }

    static void CreateTerrainBlockVisualizeFaces(TerrainJobCutPlantInfoTotal t, bool isValid)
    {
        int vertexCounter = 0;
        foreach (var kvp in t.TerrainBlocksVisualizeDict)
        {
            if ((!kvp.Value.IsValid && isValid) || (kvp.Value.IsValid && !isValid))
            {
                continue;
            }
            AddTerrainMineVisualizeChunkFace(kvp.Value, ref vertexCounter);
        }
    }


    /// <summary>
    /// Overload for animal-hunting jobs. It uses the same two-pass flow into MeshFilterBlocksValid
    /// and MeshFilterInvalid.
    /// </summary>
    public static void CreateTerrainBlockVisualizeMesh(TerrainJobHuntAnimalInfoTotal t)
    {
        CreateTerrainBlockVisualizeFaces(t, true);
        CopyToMeshWithColors(t.MeshFilterBlocksValid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();

        CreateTerrainBlockVisualizeFaces(t, false);
        CopyToMeshWithColors(t.MeshFilterInvalid.mesh, 1, true);
        TerrainMeshCreator.ClearLists();
    }

    static void CreateTerrainBlockVisualizeFaces(TerrainJobHuntAnimalInfoTotal t, bool isValid)
    {
        int vertexCounter = 0;
        foreach (var kvp in t.TerrainBlocksVisualizeDict)
        {
            if ((!kvp.Value.IsValid && isValid) || (kvp.Value.IsValid && !isValid))
            {
                continue;
            }
            AddTerrainMineVisualizeChunkFace(kvp.Value, ref vertexCounter);
        }
    }

    /// <summary>
    /// Builds one chunk's power-cable overlay with normal extension enabled. Every cable in the
    /// chunk is included, each in its own colour.
    /// </summary>
    public static void CreateTerrainChunkVisualizePCMesh(TerrainChunkVisualize terrainMineVisualizeChunk)
    {
        IS_USE_NORMALS_EXTENSION = true;
        CreateTerrainChunkVisualizePCMeshCableFaces(terrainMineVisualizeChunk);
        TerrainMeshCreator.CopyToMeshWithColors(terrainMineVisualizeChunk.MeshFilterPowerCables.mesh, 1, true);
        TerrainMeshCreator.ClearLists();
        IS_USE_NORMALS_EXTENSION = false;
    }

    /// <summary>
    /// Every entry in TerrainBlocksVisualizePCs is added, whatever state its terrain block is in.
    /// Compare the T variant below, which filters by IsActive.
    /// </summary>
    static void CreateTerrainChunkVisualizePCMeshCableFaces(TerrainChunkVisualize terrainMineVisualizeChunk)
    {
        int vertexCounter = 0;
        foreach (var kvp in terrainMineVisualizeChunk.TerrainBlocksVisualizePCs)
        {
            AddPowerCableFaces(MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoPowerCableVis01, kvp.Value.BuildPowerCableInfoSingle, ref vertexCounter, 0, 0, Vector3.zero, kvp.Value.Color);
        }
    }

    /// <summary>
    /// Same as the plain power-cable builder, but its output goes to MeshFilterPowerCablesT.
    /// </summary>
    public static void CreateTerrainChunkVisualizePCMeshT(TerrainChunkVisualize terrainMineVisualizeChunk)
    {
        IS_USE_NORMALS_EXTENSION = true;
        CreateTerrainChunkVisualizePCMeshCableFacesT(terrainMineVisualizeChunk);
        TerrainMeshCreator.CopyToMeshWithColors(terrainMineVisualizeChunk.MeshFilterPowerCablesT.mesh, 1, true);
        TerrainMeshCreator.ClearLists();
        IS_USE_NORMALS_EXTENSION = false;
    }

    static void CreateTerrainChunkVisualizePCMeshCableFacesT(TerrainChunkVisualize terrainMineVisualizeChunk)
    {
        int vertexCounter = 0;
        foreach (var kvp in terrainMineVisualizeChunk.TerrainBlocksVisualizePCs)
        {
            TerrainBlockVisualizePC terrainBlockVisualizePC = kvp.Value;
            // Only cables whose terrain block is active are drawn in this mesh. Inactive ones are
            // skipped and do not advance vertexCounter.
            if (!terrainBlockVisualizePC.BuildPowerCableInfoSingle.TerrainBlock.IsActive)
            {
                continue;
            }
            AddPowerCableFaces(MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoPowerCableVis01, kvp.Value.BuildPowerCableInfoSingle, ref vertexCounter, 0, 0, Vector3.zero, kvp.Value.Color);
        }
    }


    /// <summary>
    /// Builds one chunk's block overlay for the given TYPE, reading from the matching block set and
    /// writing to the matching mesh filter. CopyMeshToRead is paired with ClearReadLists at the
    /// end. For a TYPE other than the three handled here, no faces are added and no mesh is
    /// written, but both buffers are still cleared.
    /// </summary>
    public static void CreateMineTerrainBlocksMesh(TerrainChunkVisualize terrainMineVisualizeChunk, TerrainMineManager.TYPE type)
    {
        CopyMeshToRead(MainManager.TerrainManager.TerrainBlockVisManager.MeshTerrainMineJob);
        TerrainMeshCreator.CreateTerrainMineVisualizeChunkFaces(terrainMineVisualizeChunk, type);
        if (type == TerrainMineManager.TYPE.MINE)
            TerrainMeshCreator.CopyToMeshWithColors(terrainMineVisualizeChunk.MeshFilterBlocksMine.mesh, 1, true);
        else if (type == TerrainMineManager.TYPE.DESTROYBC)
            TerrainMeshCreator.CopyToMeshWithColors(terrainMineVisualizeChunk.MeshFilterBlocksDestroyBC.mesh, 1, true);
        else if (type == TerrainMineManager.TYPE.DESTROYBCT)
            TerrainMeshCreator.CopyToMeshWithColors(terrainMineVisualizeChunk.MeshFilterBlocksDestroyBCT.mesh, 1, true);
        TerrainMeshCreator.ClearLists();
        TerrainMeshCreator.ClearReadLists();
    }


    /// <summary>
    /// Looks up each of the chunk's blocks in the manager dictionary for that TYPE. A block in the
    /// chunk set that has no entry in that dictionary makes the indexer throw KeyNotFoundException.
    /// </summary>
    static void CreateTerrainMineVisualizeChunkFaces(TerrainChunkVisualize terrainMineVisualizeChunk, TerrainMineManager.TYPE type)
    {
        int vertexCounter = 0;
        if (type == TerrainMineManager.TYPE.MINE)
        {
            foreach (var t in terrainMineVisualizeChunk.TerrainBlocksMine)
            {
                AddTerrainMineVisualizeChunkFace(MainManager.TerrainManager.TerrainBlockVisManager.TerrainBlocksVisualizeDictMine[t], ref vertexCounter);
            }
        }
        else if (type == TerrainMineManager.TYPE.DESTROYBC)
        {
            foreach (var t in terrainMineVisualizeChunk.TerrainBlocksDestroyBC)
            {
                AddTerrainMineVisualizeChunkFace(MainManager.TerrainManager.TerrainBlockVisManager.TerrainBlocksVisualizeDictDestoryBC[t], ref vertexCounter);
            }
        }
        else if (type == TerrainMineManager.TYPE.DESTROYBCT)
        {
            foreach (var t in terrainMineVisualizeChunk.TerrainBlocksDestroyBCT)
            {
                AddTerrainMineVisualizeChunkFace(MainManager.TerrainManager.TerrainBlockVisManager.TerrainBlocksVisualizeDictDestoryBCT[t], ref vertexCounter);
            }
        }
    }


    /// <summary>
    /// Adds one quad for each visible side, so up to six per block. A block with only its top and
    /// front visible adds 8 vertices and 12 indices.
    /// </summary>
    static void AddTerrainMineVisualizeChunkFace(TerrainBlockVisualize terrainBlockVisualize, ref int vertexCounter)
    {
        if (terrainBlockVisualize.VisibleTop)
        {
            AddTerrainMineVisualizeChunkFace(terrainBlockVisualize.TerrainBlock, TerrainBlock.INDEX_TOP, terrainBlockVisualize.Color, ref vertexCounter);
        }
        if (terrainBlockVisualize.VisibleBottom)
        {
            AddTerrainMineVisualizeChunkFace(terrainBlockVisualize.TerrainBlock, TerrainBlock.INDEX_BOTTOM, terrainBlockVisualize.Color, ref vertexCounter);
        }
        if (terrainBlockVisualize.VisibleFront)
        {
            AddTerrainMineVisualizeChunkFace(terrainBlockVisualize.TerrainBlock, TerrainBlock.INDEX_FRONT, terrainBlockVisualize.Color, ref vertexCounter);
        }
        if (terrainBlockVisualize.VisibleBack)
        {
            AddTerrainMineVisualizeChunkFace(terrainBlockVisualize.TerrainBlock, TerrainBlock.INDEX_BACK, terrainBlockVisualize.Color, ref vertexCounter);
        }
        if (terrainBlockVisualize.VisibleRight)
        {
            AddTerrainMineVisualizeChunkFace(terrainBlockVisualize.TerrainBlock, TerrainBlock.INDEX_RIGHT, terrainBlockVisualize.Color, ref vertexCounter);
        }
        if (terrainBlockVisualize.VisibleLeft)
        {
            AddTerrainMineVisualizeChunkFace(terrainBlockVisualize.TerrainBlock, TerrainBlock.INDEX_LEFT, terrainBlockVisualize.Color, ref vertexCounter);
        }
    }

    /// <summary>
    /// Copies the four corners of one cube face, selected by faceIndex * 4, and places them at the
    /// block's global position. The same six entries of TerrainBlock.INDICES serve every face, so
    /// the index pattern refers only to local corners 0 to 3.
    /// </summary>
    static void AddTerrainMineVisualizeChunkFace(TerrainBlock terrainBlock, int faceIndex, Color color, ref int vertexCounter)
    {
        for (int i = 0; i < 4; i++)
        {

            // Scales the face about the block centre (0.5, 0.5, 0.5) by 1.001, so the overlay sits
            // just outside the block's own faces rather than lying in the same plane. A corner at
            // (1, 1, 1) becomes (1.0005, 1.0005, 1.0005), and one at (0, 0, 0) becomes (-0.0005,
            // -0.0005, -0.0005).
            TerrainMeshCreator.Vertices.Add((TerrainBlock.VERTICES[i + faceIndex * 4] - new Vector3(0.5f, 0.5f, 0.5f)) * 1.001f + new Vector3(0.5f, 0.5f, 0.5f) + TF.GetTerrainBlockGlobalPosition(terrainBlock));
            TerrainMeshCreator.Normals.Add(TerrainBlock.NORMALS[i + faceIndex * 4]);
            TerrainMeshCreator.UVs.Add(TerrainBlock.UVS_NORMAL[i + faceIndex * 4]);
            Colors.Add(color);
        }

        for (int i = 0; i < 6; i++)
        {
            TerrainMeshCreator.Indices.Add(TerrainBlock.INDICES[i] + vertexCounter);
        }
        // Moves vertexCounter past the four vertices just added, so the next face's indices begin
        // after them.
        vertexCounter += 4;
    }

}
