/*
 * Builds Unity meshes for terrain zone overlays, foundations and fences. Each builder appends
 * per-face geometry to the class's shared static Vertices, Normals, UVs, UV2s, Colors and Indices
 * lists, then copies those lists into a target MeshFilter mesh. Each public entry point walks its
 * tiles or components and calls a per-face helper that places a template MeshPlane at a terrain
 * block's world position. A local vertex counter runs through those helpers so each face's local
 * indices are rebased onto the vertices already appended. After CopyToMesh or CopyToMeshWithColors
 * the lists are emptied with ClearLists, since every builder writes to the same lists; several
 * foundation builders also raise IS_USE_NORMALS_EXTENSION for their run and lower it afterwards.
 */
using UnityEngine;

public static partial class TerrainMeshCreator
{
    /// <summary>
    /// Appends one template face rotated twice, first by bcRotationType and then by bRotationType,
    /// then moved to the block's global position plus offset. Normals get the same two rotations so
    /// they stay aligned with the turned geometry, while UVs are copied unchanged. The caller's
    /// vertexCounter must equal the number of vertices already in the shared list.
    /// </summary>
    private static void AddRoofOverFace(
        MeshPlane meshPlane,
        TerrainBlock terrainBlock,
        BuildComponentBase.ROATATION_TYPE bcRotationType,
        BuildComponentBase.ROATATION_TYPE bRotationType,
        Vector3 offset,
        ref int vertexCounter)
    {
        // A null plane adds nothing and leaves vertexCounter unchanged, so faces added afterwards
        // still index correctly.
        if (meshPlane == null)
        {
            return;
        }

        for (int i = 0; i < meshPlane.Vertices.Count; i++)
        {
            // With the extension flag on, each vertex is pushed along its own unrotated normal by
            // NORMALS_EXTENSION_FAC before both rotations, so the face sits slightly outside the
            // template surface.
            if (IS_USE_NORMALS_EXTENSION)
            {
                Vertices.Add(GetRotatetVector3ByRT(GetRotatetVector3ByRT(meshPlane.Vertices[i] + (meshPlane.Normals[i] * NORMALS_EXTENSION_FAC), bcRotationType), bRotationType)
                    + TF.GetTerrainBlockGlobalPosition(terrainBlock) + offset);
            }
            else
            {
                Vertices.Add(GetRotatetVector3ByRT(GetRotatetVector3ByRT(meshPlane.Vertices[i], bcRotationType), bRotationType)
                    + TF.GetTerrainBlockGlobalPosition(terrainBlock) + offset);
            }

            Normals.Add(GetRotatetVector3ByRT(GetRotatetVector3ByRT(meshPlane.Normals[i], bcRotationType), bRotationType));
            UVs.Add(meshPlane.UVs[i]);
        }

        // Template indices are local to the plane and start at 0, so each is shifted by the
        // vertices already added; a second 4-vertex quad after one earlier quad gets indices 4 to
        // 7.
        for (int i = 0; i < meshPlane.Indices.Count; i++)
        {
            Indices.Add(meshPlane.Indices[i] + vertexCounter);
        }

        // Advancing by this plane's vertex count keeps the rebasing correct for the next face;
        // after two 4-vertex quads the counter is 8.
        vertexCounter += meshPlane.Vertices.Count;
    }

    /// <summary>
    /// Builds the wind turbine zone overlay, with one top face per zone tile colored by validity,
    /// into the RoofZoneMeshT filter's mesh.
    /// </summary>
    public static void CreateWindTurbineZoneMesh(WindTurbineZoneChunk windTurbineZoneChunk, MeshPlanesInfoZoneTile meshPlaneZoneTile)
    {
        //add faces
        CreateWindTurbineZoneFaces( windTurbineZoneChunk, meshPlaneZoneTile);

        // MeshFilter.mesh hands this object its own mesh instance on first access, so writing to
        // it does not change a mesh asset used by other filters.
        CopyToMeshWithColors(windTurbineZoneChunk.RoofZoneMeshT.MeshFilter.mesh, 1, true);

        // The shared lists must be emptied here, or the next builder's mesh would also contain
        // this zone's geometry.
        ClearLists();
    }

    private static void CreateWindTurbineZoneFaces(WindTurbineZoneChunk windTurbineZoneChunk, MeshPlanesInfoZoneTile meshPlaneZoneTile)
    {
        // The counter starts at zero because the shared lists are empty when a mesh build begins.
        int c = 0;
        foreach (var kvp in windTurbineZoneChunk.ZoneTilesDict)
        {
            // Every tile uses the same top plane with no extra offset; only the block position and
            // the IsValid flag differ per tile.
            AddWindTurbineZoneFace(meshPlaneZoneTile.MeshPlaneTop, kvp.Value.TerrainBlock, new Vector3(0, 0, 0), kvp.Value.IsValid, ref c);
        }
    }

    /// <summary>
    /// Same placement as AddZoneFace, but the color is chosen here: green for a valid tile and red
    /// otherwise, applied to every vertex of the face.
    /// </summary>
    private static void AddWindTurbineZoneFace(MeshPlane meshPlane, TerrainBlock terrainBlock, Vector3 offset, bool isValid, ref int vertexCounter)
    {
        for (int i = 0; i < meshPlane.Vertices.Count; i++)
        {
            // Placement at the block's top middle puts the flat plane on the block's upper
            // surface.
            Vertices.Add(meshPlane.Vertices[i] + TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock) + offset);
            Normals.Add(meshPlane.Normals[i]);
            UVs.Add(meshPlane.UVs[i]);
            Colors.Add(isValid? Color.green : Color.red);
        }

        for (int i = 0; i < meshPlane.Indices.Count; i++)
        {
            Indices.Add(meshPlane.Indices[i] + vertexCounter);
        }

        vertexCounter += meshPlane.Vertices.Count;
    }

    /// <summary>
    /// Draws the debug navigation overlay over the visualizer's terrain blocks, all in one color,
    /// into the filter's sharedMesh, which every filter using that asset sees.
    /// </summary>
    public static void CreateDebugTerrainNavZone(DebugTerrainNavigationPathVizualizer d, MeshPlanesInfoZoneTile meshPlaneZoneTile)
    {
        //add faces
        CreateDebugTerrainNavZoneFaces(d, meshPlaneZoneTile);

        CopyToMeshWithColors(d.MeshFilter.sharedMesh, 1, true);

        ClearLists();
    }

    private static void CreateDebugTerrainNavZoneFaces(DebugTerrainNavigationPathVizualizer d, MeshPlanesInfoZoneTile meshPlaneZoneTile)
    {
        int c = 0;
        foreach (var kvp in d.terrainBlocks)
        {
            // Each item of terrainBlocks is passed straight in as the TerrainBlock, and the 0.2
            // offset raises these tiles well above the plane of the block tops.
            AddZoneFace(meshPlaneZoneTile.MeshPlaneTop, kvp, new Vector3(0, 0.2f, 0), d.color,
                ref c);
        }
    }

    /// <summary>
    /// Renders per-tile colored squares for build visualisation into the visualisation filter's
    /// mesh, then clears the lists.
    /// </summary>
    public static void CreateBuildMeshVisualisationZoneMesh(BuildMeshVisualisationZone buildMeshVisualisationZone, MeshPlanesInfoZoneTile meshPlaneZoneTile)
    {
        CreateBuildMeshVisualisationZoneFaces(buildMeshVisualisationZone, meshPlaneZoneTile);
        CopyToMeshWithColors(buildMeshVisualisationZone.MeshFilterVisualisationZone.mesh, 1, true);
        ClearLists();
    }

    private static void CreateBuildMeshVisualisationZoneFaces(BuildMeshVisualisationZone buildMeshVisualisationZone, 
        MeshPlanesInfoZoneTile meshPlaneZoneTile)
    {
        int c = 0;
        foreach (var z in buildMeshVisualisationZone.TerrainZonesVisualize)
        {
            // A 0.001 lift keeps these faces just above the block top instead of in the exact
            // plane of the surface.
            AddZoneFace(meshPlaneZoneTile.MeshPlaneTop, z.TerrainBlock, new Vector3(0, 0.001f, 0), z.Color,
                ref c);
        }
    }

    /// <summary>
    /// Generic flat zone face: the template plane at the block's top middle plus offset, one color
    /// for every vertex, and indices rebased by vertexCounter.
    /// </summary>
    private static void AddZoneFace(MeshPlane meshPlane, TerrainBlock terrainBlock, Vector3 offset, Color color, ref int vertexCounter)
    {
        for (int i = 0; i < meshPlane.Vertices.Count; i++)
        {
            Vertices.Add(meshPlane.Vertices[i] + TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock) + offset);
            Normals.Add(meshPlane.Normals[i]);
            UVs.Add(meshPlane.UVs[i]);
            Colors.Add(color);
        }

        for (int i = 0; i < meshPlane.Indices.Count; i++)
        {
            Indices.Add(meshPlane.Indices[i] + vertexCounter);
        }

        vertexCounter += meshPlane.Vertices.Count;
    }

    //TERRAINMINERALRESOURCEZONECHUNK
    public static void CreateTerrainMineralResourceZoneChunkMesh(TerrainMineralResourceZoneChunk terrainMineralResourceZoneChunk, MeshPlanesInfoZoneTile meshPlaneZoneTile)
    {
        //add faces
        CreateTerrainMineralResourceZoneChunkFaces(terrainMineralResourceZoneChunk, meshPlaneZoneTile);

        // Copies with colors because each mineral tile carries its own Color.
        CopyToMeshWithColors(terrainMineralResourceZoneChunk.MeshFilter.mesh, 1, true);

        ClearLists();
    }

    private static void CreateTerrainMineralResourceZoneChunkFaces(TerrainMineralResourceZoneChunk terrainMineralResourceZoneChunk, 
        MeshPlanesInfoZoneTile meshPlaneZoneTile)
    {
        int c = 0;
        foreach (var kvp in terrainMineralResourceZoneChunk.TerrainMineralResourceZoneTiles)
        {
            // A Y offset of -1 places these tiles one unit below the block's top middle rather
            // than above it.
            AddZoneFace(meshPlaneZoneTile.MeshPlaneTop, kvp.Value.TerrainBlock, new Vector3(0, -1, 0), kvp.Value.Color, ref c);
        }
    }

    /// <summary>
    /// Unlike most entry points here, the copy to the mesh and the list clearing happen inside the
    /// faces method, so calling this alone fully rebuilds the chunk.
    /// </summary>
    public static void CreateConstructionZoneChunk(ConstructionZoneTileChunk constructionZoneTileChunk, MeshPlanesInfoZoneTile meshPlaneInfoRoofZoneTile)
    {
        //add faces
        CreateConstructionZoneChunkFaces(constructionZoneTileChunk, meshPlaneInfoRoofZoneTile);
    }

    private static void CreateConstructionZoneChunkFaces(ConstructionZoneTileChunk constructionZoneTileChunk, MeshPlanesInfoZoneTile meshPlaneInfoRoofZoneTile)
    {
        int c = 0;
        foreach (var kvp in constructionZoneTileChunk.RoofZoneTilesDict)
        {

            // The tile's fields map onto AddRoofZoneFace's flags. A ConstructionZoneDepth of -1
            // becomes isBuildComponentPre. ConstructionZoneDepthPre is the stableDepth that picks
            // the color when checkRoofZone is off. Either base depth being other than -1 sets
            // wallunder.
            AddRoofZoneFace(meshPlaneInfoRoofZoneTile.MeshPlaneTop, kvp.Value.TerrainBlock,
                kvp.Value.OffSet, kvp.Value.ConstructionZoneDepth == -1, kvp.Value.ConstructionZoneDepthPre,
                kvp.Value.ConstructionBASEDepth != -1 || kvp.Value.ConstructionBASEDepthPre != -1,
                ref c);
        }

        // The mesh is written to sharedMesh and then given to the MeshCollider, so rendering and
        // collision use the same mesh object.
        CopyToMeshWithColors(constructionZoneTileChunk.ConstructionZoneMeshT.MeshFilter.sharedMesh, 1, true);
        constructionZoneTileChunk.ConstructionZoneMeshT.MeshCollider.sharedMesh = constructionZoneTileChunk.ConstructionZoneMeshT.MeshFilter.sharedMesh;

        // Disabling and re-enabling the collider makes Unity register it again with the new
        // geometry. Saving and restoring the flag keeps a collider that was off from being
        // switched on.
        bool meshColliderEnabled = constructionZoneTileChunk.ConstructionZoneMeshT.MeshCollider.enabled;
        constructionZoneTileChunk.ConstructionZoneMeshT.MeshCollider.enabled = false;
        constructionZoneTileChunk.ConstructionZoneMeshT.MeshCollider.enabled = meshColliderEnabled;

        ClearLists();
    }

    /// <summary>
    /// Places the face at the block's bottom middle plus the tile offset and picks a per-vertex
    /// color. With checkRoofZone on, the color shows built versus pre-construction state; otherwise
    /// it shades stableDepth from green to red.
    /// </summary>
    private static void AddRoofZoneFace(MeshPlane meshPlane, TerrainBlock terrainBlock, Vector3 offset, bool isBuildComponentPre, int stableDepth,
        bool wallunder, ref int vertexCounter)
    {
        for (int i = 0; i < meshPlane.Vertices.Count; i++)
        {
            Vertices.Add(meshPlane.Vertices[i] + TF.GetTerrainBlockGlobalBottomMiddlePosition(terrainBlock) + offset);
            Normals.Add(meshPlane.Normals[i]);
            UVs.Add(meshPlane.UVs[i]);

            if (checkRoofZone)
            {
                if (isBuildComponentPre)
                {
                    Colors.Add(MainManager.Constants.COLOR_CONSTRUCTIONZONE_PRE);
                }
                else
                {
                    Colors.Add(MainManager.Constants.COLOR_CONSTRUCTIONZONE_BUILT);
                }

                // A wall underneath brightens the color by 1.7. Unity's Color-times-float scales
                // all four channels, alpha included, and nothing here clamps values above 1.
                if (wallunder)
                {
                    Colors[Colors.Count - 1] = Colors[Colors.Count - 1] * 1.7f;
                }
            }
            else
            {
                // Depth 4 is pure green, 3 gives about (0.33, 0.67, 0) and 2 about (0.66, 0.34,
                // 0). Every other value, including 1, 0, -1 or anything above 4, falls through to
                // pure red.
                if (stableDepth == 4)
                {
                    Colors.Add(Color.Lerp(Color.green, Color.red, 0));
                }
                else if (stableDepth == 3)
                {
                    Colors.Add(Color.Lerp(Color.green, Color.red, 0.33f));
                }
                else if (stableDepth == 2)
                {
                    Colors.Add(Color.Lerp(Color.green, Color.red, 0.66f));
                }
                else
                {
                    Colors.Add(Color.Lerp(Color.green, Color.red, 1));
                }
            }
        }

        for (int i = 0; i < meshPlane.Indices.Count; i++)
        {
            Indices.Add(meshPlane.Indices[i] + vertexCounter);
        }

        vertexCounter += meshPlane.Vertices.Count;
    }

    /// <summary>
    /// Room zone builder; as with construction zones, the faces method also copies to the mesh and
    /// clears the lists.
    /// </summary>
    public static void CreateRoomZoneChunk(RoomZoneTileChunk roomZoneTileChunk, MeshPlanesInfoZoneTile meshPlaneInfoZoneTile)
    {
        //add faces
        CreateRoomZoneChunkFaces(roomZoneTileChunk, meshPlaneInfoZoneTile);
    }

    private static void CreateRoomZoneChunkFaces(RoomZoneTileChunk roomZoneTileChunk, MeshPlanesInfoZoneTile meshPlaneInfoZoneTile)
    {
        int c = 0;
        foreach (var kvp in roomZoneTileChunk.RoomZoneTilesDict)
        {
            // The chunk-wide IsVis flag chooses between each tile's ColorVis and its normal Color,
            // so all tiles in the chunk switch together.
            AddRoomZoneFace(meshPlaneInfoZoneTile.MeshPlaneTop, kvp.Value.TerrainBlock,
                roomZoneTileChunk.IsVis?kvp.Value.ColorVis: kvp.Value.Color, ref c);
        }

        CopyToMeshWithColors(roomZoneTileChunk.RoofZoneMeshT.MeshFilter.sharedMesh, 1, true);

        ClearLists();
    }

    private static void AddRoomZoneFace(MeshPlane meshPlane, TerrainBlock terrainBlock,
        Color color, ref int vertexCounter)
    {
        for (int i = 0; i < meshPlane.Vertices.Count; i++)
        {
            // A fixed 0.01 lift above the block's bottom middle, unlike the other zone faces,
            // whose offset comes from the caller.
            Vertices.Add(meshPlane.Vertices[i] + TF.GetTerrainBlockGlobalBottomMiddlePosition(terrainBlock) + new Vector3(0, 0.01f, 0));
            Normals.Add(meshPlane.Normals[i]);
            UVs.Add(meshPlane.UVs[i]);
            Colors.Add(color);
        }

        for (int i = 0; i < meshPlane.Indices.Count; i++)
        {
            Indices.Add(meshPlane.Indices[i] + vertexCounter);
        }

        vertexCounter += meshPlane.Vertices.Count;
    }

    //BUILD FOUNDATION
    public static void CreateBuildComponentFoundationMeshesBuildMode(BuildFloorInfoTotal buildFoundationInfoTotal)
    {
        // Normal extension is on only for this builder's two passes and is reset at the end.
        // AddFoundationFace and AddRoofOverFace read this static flag, and
        // CreateBuildComponentFoundationMeshes and its T variant never set it themselves.
        IS_USE_NORMALS_EXTENSION = true;
        //add faces
        CreateFoundationFacesBuildMode(buildFoundationInfoTotal, true);

        //create mesh
        CopyToMesh(buildFoundationInfoTotal.MeshFilterBuildValid.mesh, 1, true);
        // Clearing between the two passes keeps valid faces out of the invalid mesh; the second
        // pass also starts its own counter at zero.
        ClearLists();

        //add faces
        CreateFoundationFacesBuildMode(buildFoundationInfoTotal, false);

        //create mesh
        CopyToMesh(buildFoundationInfoTotal.MeshFilterBuildInvalid.mesh, 1, true);
        ClearLists();
        IS_USE_NORMALS_EXTENSION = false;
    }

    /// <summary>
    /// A checkValid of true keeps only IsBuildingValid entries and false keeps only invalid ones,
    /// so each entry lands in exactly one of the two build-mode meshes.
    /// </summary>
    private static void CreateFoundationFacesBuildMode(BuildFloorInfoTotal buildFoundationInfoTotal, bool checkValid)
    {
        int c = 0;
        for (int b = 0; b < buildFoundationInfoTotal.BuildConstructionInfosSingle.Count; b++)
        {
            var singleT = buildFoundationInfoTotal.BuildConstructionInfosSingle[b];

            // Together the two guards skip any entry whose IsBuildingValid differs from
            // checkValid.
            if (!checkValid) { if (singleT.IsBuildingValid) { continue; } }
            if (checkValid) { if (!singleT.IsBuildingValid) { continue; } }

            CreateFoundationFaces(singleT, ref c);
        }
    }

    //BUILD FLOORVISUALIZE
    public static void CreateBuildComponentFoundationVisualizeMeshes(TerrainChunkVisualize terrainMineVisualizeChunk)
    {
        // Visualisation floor: colored foundation faces for each visualised floor block go into
        // MeshFilterFloor, with normal extension only for this run.
        IS_USE_NORMALS_EXTENSION = true;
        //add faces
        CreateFoundationFacesVisualize(terrainMineVisualizeChunk, true);

        //create mesh
        CopyToMeshWithColors(terrainMineVisualizeChunk.MeshFilterFloor.mesh, 1, true);
        ClearLists();
        IS_USE_NORMALS_EXTENSION = false;
    }

    private static void CreateFoundationFacesVisualize(TerrainChunkVisualize terrainMineVisualizeChunk, bool checkValid)
    {
        int c = 0;
        for (int i = 0; i < terrainMineVisualizeChunk.TerrainBlocksFloor.Count; ++i)
        {
            var terrainBlockVisualizeRoof = terrainMineVisualizeChunk.TerrainBlocksFloor[i];
            // Each block's own Color is passed through to every vertex of its faces.
            CreateFoundationFaces(terrainBlockVisualizeRoof.BuildConstructionInfoSingle, ref c, terrainBlockVisualizeRoof.Color);
        }
    }

    //BUILD QUAY
    public static void CreateBuildComponentFoundationVisualizeMeshesT(TerrainChunkVisualize terrainMineVisualizeChunk)
    {
        // Same flow as the floor visualisation, but written to MeshFilterFloorT and built through
        // CreateFoundationFacesT, which reads FoundationConnectorInfoT.
        IS_USE_NORMALS_EXTENSION = true;
        //add faces
        CreateFoundationFacesVisualizeT(terrainMineVisualizeChunk, true);

        //create mesh
        CopyToMeshWithColors(terrainMineVisualizeChunk.MeshFilterFloorT.mesh, 1, true);
        ClearLists();
        IS_USE_NORMALS_EXTENSION = false;
    }

    private static void CreateFoundationFacesVisualizeT(TerrainChunkVisualize terrainMineVisualizeChunk, bool checkValid)
    {
        int c = 0;
        for (int i = 0; i < terrainMineVisualizeChunk.TerrainBlocksFloor.Count; ++i)
        {
            var terrainBlockVisualizeRoof = terrainMineVisualizeChunk.TerrainBlocksFloor[i];

            // Blocks whose terrain block is inactive produce no faces in this variant.
            if (!terrainBlockVisualizeRoof.BuildConstructionInfoSingle.TerrainBlock.IsActive) {
                continue;
            }

            CreateFoundationFacesT(terrainBlockVisualizeRoof.BuildConstructionInfoSingle, ref c, terrainBlockVisualizeRoof.Color);
        }
    }

    //VALID FOUNDATION
    public static void CreateBuildComponentFoundationMeshesPre(BuildComponentChunkPreFoundation buildComponentChunkPreFoundation)
    {
        // Pre-placement foundations: faces are tinted with each component's ColorPreSpecial and
        // written with colors to the chunk's sharedMesh.
        IS_USE_NORMALS_EXTENSION = true;
        //add faces
        CreateFoundationFacesPre(buildComponentChunkPreFoundation);

        //create mesh
        CopyToMeshWithColors(buildComponentChunkPreFoundation.MeshFilter.sharedMesh, 2, true);

        ClearLists();
        IS_USE_NORMALS_EXTENSION = false;
    }

    private static void CreateFoundationFacesPre(BuildComponentChunkPreFoundation buildComponentChunkPreFoundation)
    {
        // A single counter covers all components, because their faces go into one mesh.
        int c = 0;
        for (int i = 0; i < buildComponentChunkPreFoundation.BuildComponentsPreFoundation.Count; i++)
        {
            var buildComponentPre = buildComponentChunkPreFoundation.BuildComponentsPreFoundation[i];

            CreateFoundationFaces(buildComponentPre.BuildConstructionInfoSingle, ref c, buildComponentPre.BuildComponentTransparentConroller.ColorPreSpecial);
        }
    }

    //BUILD FOUNDATION
    public static void CreateBuildComponentFoundationMeshes(BuildComponentChunkFoundation buildComponentChunkFoundation)
    {
        //add faces
        CreateFoundationFaces(buildComponentChunkFoundation);

        //create mesh
        CopyToMesh(buildComponentChunkFoundation.MeshFilter.sharedMesh, 2, true);

        ClearLists();
    }

    private static void CreateFoundationFaces(BuildComponentChunkFoundation buildComponentChunkFoundation)
    {
        // This path never sets IS_USE_NORMALS_EXTENSION, so faces sit on the template positions as
        // long as the builders that raise the flag have reset it.
        int c = 0;
        for (int i = 0; i < buildComponentChunkFoundation.BuildComponentsFoundation.Count; i++)
        {
            var buildComponent = buildComponentChunkFoundation.BuildComponentsFoundation[i];

            CreateFoundationFaces(buildComponent.BuildConstructionInfoSingle, ref c);
        }
    }

    /// <summary>
    /// Emits up to six faces of the foundation template, one for each side whose
    /// FoundationConnectorInfo visibility flag is set. All the faces share the caller's running
    /// counter, and an omitted color defaults to Color's default value.
    /// </summary>
    private static void CreateFoundationFaces(BuildConstructionInfoSingle buildConstructionInfoSingle, ref int vertexCounter, Color color = default(Color))
    {
        // Every foundation uses this one template set from the build mesh manager; only placement,
        // flags and color differ per component.
        MeshPlanesInfo meshPlanesInfo = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoFoundation;

        if (buildConstructionInfoSingle.FoundationConnectorInfo.IsVisibleTop)
        {
            AddFoundationFace(meshPlanesInfo.MeshPlaneTop,
                buildConstructionInfoSingle,
                ref vertexCounter, color);
        }

        if (buildConstructionInfoSingle.FoundationConnectorInfo.IsVisibleBottom)
        {
            AddFoundationFace(meshPlanesInfo.MeshPlaneBottom,
                buildConstructionInfoSingle,
                ref vertexCounter, color);
        }

        if (buildConstructionInfoSingle.FoundationConnectorInfo.IsVisibleFront)
        {
            AddFoundationFace(meshPlanesInfo.MeshPlaneFront,
                buildConstructionInfoSingle,
                ref vertexCounter, color);
        }

        if (buildConstructionInfoSingle.FoundationConnectorInfo.IsVisibleBack)
        {
            AddFoundationFace(meshPlanesInfo.MeshPlaneBack,
                buildConstructionInfoSingle,
                ref vertexCounter, color);
        }

        if (buildConstructionInfoSingle.FoundationConnectorInfo.IsVisibleRight)
        {
            AddFoundationFace(meshPlanesInfo.MeshPlaneRight,
                buildConstructionInfoSingle,
                ref vertexCounter, color);
        }

        if (buildConstructionInfoSingle.FoundationConnectorInfo.IsVisibleLeft)
        {
            AddFoundationFace(meshPlanesInfo.MeshPlaneLeft,
                buildConstructionInfoSingle,
                ref vertexCounter, color);
        }
    }

    //VALID QUAY
    public static void CreateBuildComponentFoundationMeshesPreT(BuildComponentChunkPreFoundation buildComponentChunkPreFoundation)
    {
        // Pre-placement flow for the T connector data: components on inactive terrain blocks are
        // skipped, and visibility comes from FoundationConnectorInfoT.
        IS_USE_NORMALS_EXTENSION = true;
        //add faces
        CreateFoundationFacesPreT(buildComponentChunkPreFoundation);

        //create mesh
        CopyToMeshWithColors(buildComponentChunkPreFoundation.MeshFilter.sharedMesh, 2, true);

        ClearLists();
        IS_USE_NORMALS_EXTENSION = false;
    }

    private static void CreateFoundationFacesPreT(BuildComponentChunkPreFoundation buildComponentChunkPreFoundation)
    {
        int c = 0;
        for (int i = 0; i < buildComponentChunkPreFoundation.BuildComponentsPreFoundation.Count; i++)
        {
            var buildComponentPre = buildComponentChunkPreFoundation.BuildComponentsPreFoundation[i];
            // Inactive terrain blocks contribute no faces; the counter is left untouched, so the
            // following faces still index correctly.
            if (!buildComponentPre.BuildConstructionInfoSingle.TerrainBlock.IsActive)
            {
                continue;
            }
            CreateFoundationFacesT(buildComponentPre.BuildConstructionInfoSingle, ref c, buildComponentPre.BuildComponentTransparentConroller.ColorPreSpecial);
        }
    }

    //BUILD FOUNDATION
    public static void CreateBuildComponentFoundationMeshesT(BuildComponentChunkFoundation buildComponentChunkFoundation)
    {
        //add faces
        CreateFoundationFacesT(buildComponentChunkFoundation);

        //create mesh
        CopyToMesh(buildComponentChunkFoundation.MeshFilter.sharedMesh, 2, true);

        ClearLists();
    }

    private static void CreateFoundationFacesT(BuildComponentChunkFoundation buildComponentChunkFoundation)
    {
        // Built components for the T data; components on inactive terrain blocks are skipped.
        int c = 0;
        for (int i = 0; i < buildComponentChunkFoundation.BuildComponentsFoundation.Count; i++)
        {
            var buildComponent = buildComponentChunkFoundation.BuildComponentsFoundation[i];
            if (!buildComponent.BuildConstructionInfoSingle.TerrainBlock.IsActive)
            {
                continue;
            }
            CreateFoundationFacesT(buildComponent.BuildConstructionInfoSingle, ref c);
        }
    }

    /// <summary>
    /// Mirror of CreateFoundationFaces that reads its six visibility flags from
    /// FoundationConnectorInfoT instead.
    /// </summary>
    private static void CreateFoundationFacesT(BuildConstructionInfoSingle buildConstructionInfoSingle, ref int vertexCounter, Color color = default(Color))
    {
        MeshPlanesInfo meshPlanesInfo = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoFoundation;

        if (buildConstructionInfoSingle.FoundationConnectorInfoT.IsVisibleTop)
        {
            AddFoundationFace(meshPlanesInfo.MeshPlaneTop,
                buildConstructionInfoSingle,
                ref vertexCounter, color);
        }

        if (buildConstructionInfoSingle.FoundationConnectorInfoT.IsVisibleBottom)
        {
            AddFoundationFace(meshPlanesInfo.MeshPlaneBottom,
                buildConstructionInfoSingle,
                ref vertexCounter, color);
        }

        if (buildConstructionInfoSingle.FoundationConnectorInfoT.IsVisibleFront)
        {
            AddFoundationFace(meshPlanesInfo.MeshPlaneFront,
                buildConstructionInfoSingle,
                ref vertexCounter, color);
        }

        if (buildConstructionInfoSingle.FoundationConnectorInfoT.IsVisibleBack)
        {
            AddFoundationFace(meshPlanesInfo.MeshPlaneBack,
                buildConstructionInfoSingle,
                ref vertexCounter, color);
        }

        if (buildConstructionInfoSingle.FoundationConnectorInfoT.IsVisibleRight)
        {
            AddFoundationFace(meshPlanesInfo.MeshPlaneRight,
                buildConstructionInfoSingle,
                ref vertexCounter, color);
        }

        if (buildConstructionInfoSingle.FoundationConnectorInfoT.IsVisibleLeft)
        {
            AddFoundationFace(meshPlanesInfo.MeshPlaneLeft,
                buildConstructionInfoSingle,
                ref vertexCounter, color);
        }
    }

    /// <summary>
    /// Places one foundation face at the block's global position plus the info's OffSet, optionally
    /// pushed out along its normals. It also writes color, UVs and a UV2 that packs texture
    /// indices.
    /// </summary>
    static void AddFoundationFace(MeshPlane meshPlane, BuildConstructionInfoSingle buildConstructionInfoSingle,
        ref int vertexCounter, Color color)
    {
        for (int i = 0; i < meshPlane.Vertices.Count; i++)
        {
            // With the extension on, each vertex moves NORMALS_EXTENSION_FAC along its normal; the
            // stored normals themselves are unchanged.
            if (IS_USE_NORMALS_EXTENSION)
            {
                Vertices.Add(meshPlane.Vertices[i] + (meshPlane.Normals[i] * NORMALS_EXTENSION_FAC) + TF.GetTerrainBlockGlobalPosition(buildConstructionInfoSingle.TerrainBlock)
                    + buildConstructionInfoSingle.OffSet);
            }
            else
            {
                Vertices.Add(meshPlane.Vertices[i] + TF.GetTerrainBlockGlobalPosition(buildConstructionInfoSingle.TerrainBlock)
                    + buildConstructionInfoSingle.OffSet);
            }

            Normals.Add(meshPlane.Normals[i]);
            Colors.Add(color);
            UVs.Add(meshPlane.UVs[i]);
            // UV2.x carries TextureFloorIndex, and UV2.y packs the rotation index plus 5 times the
            // outline index. Rotation 2 with outline 3 gives 2 + 15 = 17, and a pair stays
            // distinct only while the rotation index is 0 to 4. Both the plain and the T face
            // builders take this from FoundationConnectorInfo.
            UV2s.Add(new Vector2(buildConstructionInfoSingle.FoundationConnectorInfo.TextureFloorIndex,
                buildConstructionInfoSingle.FoundationConnectorInfo.TextureOutlineRotationIndex + (5 * buildConstructionInfoSingle.FoundationConnectorInfo.TextureOutlineIndex)));
        }

        for (int i = 0; i < meshPlane.Indices.Count; i++)
        {
            Indices.Add(meshPlane.Indices[i] + vertexCounter);
        }

        vertexCounter += meshPlane.Vertices.Count;
    }

    //FENCE
    public static void CreateBuildComponentFenceMeshesBuildMode(BuildFenceInfoTotal buildFenceInfoTotal)
    {
        //add faces
        CreateFenceFacesBuildMode(buildFenceInfoTotal, true);

        //create mesh
        CopyToMesh(buildFenceInfoTotal.MeshFilterBuildValid.mesh, 1, true);
        // Clearing between the valid and invalid passes keeps each fence mesh limited to its own
        // entries.
        ClearLists();

        //add faces
        CreateFenceFacesBuildMode(buildFenceInfoTotal, false);

        //create mesh
        CopyToMesh(buildFenceInfoTotal.MeshFilterBuildInvalid.mesh, 1, true);
        ClearLists();
    }

    /// <summary>
    /// Picks the fence template: the item's MeshPlanesInfoFenceTotal when the item is an
    /// ItemBuildComponentFence, otherwise the manager's MeshPlanesInfoFence00.
    /// </summary>
    private static void CreateFenceFacesBuildMode(BuildFenceInfoTotal buildFenceInfoTotal, bool checkValid)
    {
        MeshPlanesInfoFence meshPlaneFenceInfo = buildFenceInfoTotal.ItemBuildComponent is ItemBuildComponentFence 
            ? (buildFenceInfoTotal.ItemBuildComponent as ItemBuildComponentFence).MeshPlanesInfoFenceTotal 
            : MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoFence00;

        int c = 0;
        for (int b = 0; b < buildFenceInfoTotal.BuildFenceInfosSingle.Count; b++)
        {
            var singleT = buildFenceInfoTotal.BuildFenceInfosSingle[b];

            // Same validity split as the foundation build mode: an entry is skipped when
            // IsBuildingValid differs from checkValid.
            if (!checkValid) { if (singleT.IsBuildingValid) { continue; } }
            if (checkValid) { if (!singleT.IsBuildingValid) { continue; } }

            CreateFenceFaces(singleT, meshPlaneFenceInfo, ref c);
        }
    }

    /// <summary>
    /// A built fence chunk is split into several sub-meshes, each BuildComponentChunkMeshFence
    /// covering one range of components and built and cleared in turn. A second set built from
    /// MeshPlanesInfoFence2 follows only when the item's IsUsingMesh2 is set.
    /// </summary>
    public static void CreateBuildComponentFenceMeshes(BuildComponentChunkFence buildComponentChunkFence, ItemBuildComponentFence item)
    {
        MeshPlanesInfoFence meshPlaneFenceInfo0 = item.MeshPlanesInfoFence;

        foreach (var buildComponentChunkMeshFence in buildComponentChunkFence.BuildComponentChunkMeshFences)
        {
            // Each sub-mesh starts from empty lists, because the lists are cleared after every
            // copy.
            CreateBuildComponentFenceMeshesFaces(buildComponentChunkFence, meshPlaneFenceInfo0, buildComponentChunkMeshFence);

            CopyToMesh(buildComponentChunkMeshFence.MeshFilter.sharedMesh, 1, true);

            ClearLists();
        }

        // Items without a second mesh stop here, leaving the meshes in
        // BuildComponentChunkMeshFences2 as they were.
        if (!item.PSIBuildComponentFence.IsUsingMesh2) { return; }

        MeshPlanesInfoFence meshPlaneFenceInfo1 = item.MeshPlanesInfoFence2;

        foreach (var buildComponentChunkMeshFence in buildComponentChunkFence.BuildComponentChunkMeshFences2)
        {
            CreateBuildComponentFenceMeshesFaces(buildComponentChunkFence, meshPlaneFenceInfo1, buildComponentChunkMeshFence);

            CopyToMesh(buildComponentChunkMeshFence.MeshFilter.sharedMesh, 1, true);

            ClearLists();
        }
    }

    /// <summary>
    /// Builds one sub-mesh's faces from the components in its index range, with a counter that
    /// starts at zero for this sub-mesh.
    /// </summary>
    private static void CreateBuildComponentFenceMeshesFaces(BuildComponentChunkFence buildComponentChunk, MeshPlanesInfoFence meshPlaneFenceInfo,
        BuildComponentChunkMeshFence b)
    {
        int c = 0;

        // The range is StartIndex up to but not including EndIndex, clipped to the component
        // count. Start 64 and End 128 with 100 components builds 64 to 99, and a start at or past
        // the count builds nothing, giving an empty mesh.
        for (int i = b.StartIndex; i < b.EndIndex && i < buildComponentChunk.BuildComponents.Count; i++)
        {
            CreateFenceFaces(buildComponentChunk.BuildComponents[i].BuildFenceInfoSingle, meshPlaneFenceInfo, ref c);
        }
    }

    /// <summary>
    /// T variant of the built fence meshes: same sub-mesh layout, but components whose lower block
    /// is inactive are left out.
    /// </summary>
    public static void CreateBuildComponentFenceMeshesT(BuildComponentChunkFence buildComponentChunkFence, ItemBuildComponentFence item)
    {
        MeshPlanesInfoFence meshPlaneFenceInfo0 = item.MeshPlanesInfoFence;

        foreach (var buildComponentChunkMeshFence in buildComponentChunkFence.BuildComponentChunkMeshFences)
        {
            CreateBuildComponentFenceMeshesFacesT(buildComponentChunkFence, meshPlaneFenceInfo0, buildComponentChunkMeshFence);

            CopyToMesh(buildComponentChunkMeshFence.MeshFilter.sharedMesh, 1, true);

            ClearLists();
        }

        if (!item.PSIBuildComponentFence.IsUsingMesh2) { return; }

        MeshPlanesInfoFence meshPlaneFenceInfo1 = item.MeshPlanesInfoFence2;

        foreach (var buildComponentChunkMeshFence in buildComponentChunkFence.BuildComponentChunkMeshFences2)
        {
            CreateBuildComponentFenceMeshesFacesT(buildComponentChunkFence, meshPlaneFenceInfo1, buildComponentChunkMeshFence);

            CopyToMesh(buildComponentChunkMeshFence.MeshFilter.sharedMesh, 1, true);

            ClearLists();
        }
    }

    /// <summary>
    /// Same index range and clipping as the non-T faces method, with one extra filter per
    /// component.
    /// </summary>
    private static void CreateBuildComponentFenceMeshesFacesT(BuildComponentChunkFence buildComponentChunk, MeshPlanesInfoFence meshPlaneFenceInfo,
        BuildComponentChunkMeshFence b)
    {
        int c = 0;

        for (int i = b.StartIndex; i < b.EndIndex && i < buildComponentChunk.BuildComponents.Count; i++)
        {
            var buildComponent = buildComponentChunk.BuildComponents[i];

            // The check is on the block below the fence's block, found through
            // TerrainBlockBottomBlock, not on the fence's own block.
            if (!TF.TerrainBlockBottomBlock(buildComponent.TerrainBlock).IsActive)
            {
                continue;
            }

            CreateFenceFaces(buildComponent.BuildFenceInfoSingle, meshPlaneFenceInfo, ref c);
        }
    }

    //PREFENCE
    public static void CreateBuildComponentFencePreMeshes(BuildComponentChunkPreFence buildComponentChunkPre, ItemBuildComponentFence item)
    {
        // Pre-placement fences: sub-meshes are built with colors, each component tinted with its
        // ColorPreSpecial.
        MeshPlanesInfoFence meshPlaneFenceInfo = item.MeshPlanesInfoFence;

        foreach (var buildComponentChunkMeshFence in buildComponentChunkPre.BuildComponentChunkMeshFences)
        {
            CreateBuildComponentFenceMeshesPreFaces(buildComponentChunkPre, meshPlaneFenceInfo, buildComponentChunkMeshFence);

            CopyToMeshWithColors(buildComponentChunkMeshFence.MeshFilter.sharedMesh, 1, true);

            ClearLists();
        }

        if (!item.PSIBuildComponentFence.IsUsingMesh2) { return; }

        MeshPlanesInfoFence meshPlaneFenceInfo1 = item.MeshPlanesInfoFence2;

        foreach (var buildComponentChunkMeshFence in buildComponentChunkPre.BuildComponentChunkMeshFences2)
        {
            CreateBuildComponentFenceMeshesPreFaces(buildComponentChunkPre, meshPlaneFenceInfo1, buildComponentChunkMeshFence);

            CopyToMeshWithColors(buildComponentChunkMeshFence.MeshFilter.sharedMesh, 1, true);

            ClearLists();
        }
    }

    /// <summary>
    /// Builds one pre-placement sub-mesh over BuildComponentsPre, using the same clipped index
    /// range as the built fences.
    /// </summary>
    private static void CreateBuildComponentFenceMeshesPreFaces(BuildComponentChunkPreFence buildComponentChunk, MeshPlanesInfoFence meshPlaneFenceInfo,
        BuildComponentChunkMeshFence b)
    {
        int c = 0;

        for (int i = b.StartIndex; i < b.EndIndex && i < buildComponentChunk.BuildComponentsPre.Count; i++)
        {
            // Vector3.zero is passed as the extra offset, together with the component's
            // ColorPreSpecial as the vertex color.
            CreateFenceFaces(buildComponentChunk.BuildComponentsPre[i].BuildFenceInfoSingle, meshPlaneFenceInfo, ref c,
                Vector3.zero, buildComponentChunk.BuildComponentsPre[i].BuildComponentTransparentConroller.ColorPreSpecial);
        }
    }

    /// <summary>
    /// T pre-placement variant. It builds both sub-mesh sets without consulting IsUsingMesh2, so
    /// the second set is always rebuilt from MeshPlanesInfoFence2.
    /// </summary>
    public static void CreateBuildComponentFencePreMeshesT(BuildComponentChunkPreFence buildComponentChunkPre, ItemBuildComponentFence item)
    {
        MeshPlanesInfoFence meshPlaneFenceInfo1 = item.MeshPlanesInfoFence;

        foreach (var buildComponentChunkMeshFence in buildComponentChunkPre.BuildComponentChunkMeshFences)
        {
            CreateBuildComponentFenceMeshesPreFacesT(buildComponentChunkPre, meshPlaneFenceInfo1, buildComponentChunkMeshFence);

            CopyToMeshWithColors(buildComponentChunkMeshFence.MeshFilter.sharedMesh, 1, true);

            ClearLists();
        }

        MeshPlanesInfoFence meshPlaneFenceInfo2 = item.MeshPlanesInfoFence2;

        foreach (var buildComponentChunkMeshFence in buildComponentChunkPre.BuildComponentChunkMeshFences2)
        {
            CreateBuildComponentFenceMeshesPreFacesT(buildComponentChunkPre, meshPlaneFenceInfo2, buildComponentChunkMeshFence);

            CopyToMeshWithColors(buildComponentChunkMeshFence.MeshFilter.sharedMesh, 1, true);

            ClearLists();
        }
    }
}
