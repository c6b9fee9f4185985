/*
 * Builds Unity meshes for power cables, pre-placement cables, flight-path ribbons and per-block
 * copies of a template mesh by appending geometry to the shared static Vertices, Normals, Colors,
 * UVs, UV2s and Indices lists. Each public mesh builder fills the lists through a Create…Faces
 * method, writes them with CopyToMesh or CopyToMeshWithColors, then calls ClearLists so the next
 * build starts empty. Template geometry comes from MeshPlane objects or the …Read lists, and each
 * stamped copy is rotated, translated and given indices offset by the running vertex count.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class TerrainMeshCreator
{
    /// <summary>
    /// Tracks one run of matching adjacent terrain blocks that could share a combined face;
    /// LastTerrainBlock is the block at the run's growing end, and Size starts at 1 by 1.
    /// </summary>
    private struct TerrainCombinedFaceInfo
    {
        public bool IsCombined;
        public bool IsInit;
        public TerrainBlock LastTerrainBlock;
        public Vector3Int StartIndex;
        public Vector2Int Size;

        /// <summary>
        /// Only drops IsInit; the other fields keep their old values until the next Init overwrites
        /// them.
        /// </summary>
        public void Clear()
        {
            IsInit = false;
        }

        /// <summary>
        /// Starts a new run at this block with a 1 by 1 size.
        /// </summary>
        public void Init(TerrainBlock terrainBlock)
        {
            IsCombined = false;
            IsInit = true;
            LastTerrainBlock = terrainBlock;
            StartIndex = terrainBlock.TerrainBlockIndex;
            Size = new Vector2Int(1, 1);
        }

        /// <summary>
        /// Accepts the block only if it sits exactly one step along +Z from the run's end, and
        /// either both blocks are known with equal type info and foundation flag, or both are
        /// unknown. On success the block becomes the new end and the run grows by one. Example: end
        /// at (3,0,5) and a matching candidate at (3,0,6) gives true, and Size goes from (1,1) to
        /// (2,1); a candidate at (3,0,7) gives false and nothing changes.
        /// </summary>
        public bool IsNextZValid(TerrainBlock terrainBlock)
        {
            if (terrainBlock.TerrainBlockIndex == LastTerrainBlock.TerrainBlockIndex + new Vector3Int(0, 0, 1))
            {
                if ((!terrainBlock.IsUnknown && !LastTerrainBlock.IsUnknown && terrainBlock.TerrainBlockTypeInfo == LastTerrainBlock.TerrainBlockTypeInfo && terrainBlock.IsFoundation == LastTerrainBlock.IsFoundation)
                    || (terrainBlock.IsUnknown && LastTerrainBlock.IsUnknown))
                {
                    LastTerrainBlock = terrainBlock;
                    Size.x++;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the same matching rule as IsNextZValid to the neighbour one step along +X; a
        /// pair with one known and one unknown block is always rejected.
        /// </summary>
        public bool IsNextXValid(TerrainBlock terrainBlock)
        {
            if (terrainBlock.TerrainBlockIndex == LastTerrainBlock.TerrainBlockIndex + new Vector3Int(1, 0, 0))
            {
                if ((!terrainBlock.IsUnknown && !LastTerrainBlock.IsUnknown && terrainBlock.TerrainBlockTypeInfo == LastTerrainBlock.TerrainBlockTypeInfo && terrainBlock.IsFoundation == LastTerrainBlock.IsFoundation)
                    || (terrainBlock.IsUnknown && LastTerrainBlock.IsUnknown))
                {
                    LastTerrainBlock = terrainBlock;
                    Size.x++;
                    return true;
                }
            }
            return false;
        }
    }

    #region PowerCable

    #region T
    /// <summary>
    /// Appends faces for every cable in the chunk whose terrain block is active. The loop index i
    /// is written as the per-cable id and the network ID as the owner value in UV2. vertexCounter
    /// runs across all cables, so each cable's indices point past the vertices already added.
    /// </summary>
    private static void CreatePowerCableFacesT(BuildComponentChunkPowerCable buildComponentChunkPowerCable)
    {
        int vertexCounter = 0;
        for (int i = 0; i < buildComponentChunkPowerCable.BuildComponentsPowerCables.Count; i++)
        {
            BuildComponentPowerCable buildComponentPowerCable = buildComponentChunkPowerCable.BuildComponentsPowerCables[i];
            if (buildComponentPowerCable.TerrainBlock.IsActive == false)
            {
                continue;
            }
            AddPowerCableFaces(MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoPowerCable00, buildComponentPowerCable.BuildPowerCableInfoSingle, ref vertexCounter, i, buildComponentPowerCable.NTIdentity.ID);
        }
    }

    /// <summary>
    /// Builds the pre-cable mesh from active blocks only and writes two UV channels without vertex
    /// colors, then empties the shared lists. ClearLists must follow the copy, or the next build
    /// would start with this chunk's geometry.
    /// </summary>
    public static void CreateBuildComponentPrePowerCableMeshesT(BuildComponentChunkPrePowerCable buildComponentChunkPrePowerCable)
    {
        CreatePrePowerCableFacesT(buildComponentChunkPrePowerCable);
        CopyToMesh(buildComponentChunkPrePowerCable.RoofZoneMeshes.MeshFilter.mesh, 2, true);
        ClearLists();
    }

    /// <summary>
    /// Works like CreatePowerCableFacesT but stores the pre-cable's OwnerID as the owner value in
    /// UV2.
    /// </summary>
    private static void CreatePrePowerCableFacesT(BuildComponentChunkPrePowerCable buildComponentChunkPrePowerCable)
    {
        int vertexCounter = 0;
        for (int i = 0; i < buildComponentChunkPrePowerCable.BuildComponentsPrePowerCables.Count; i++)
        {
            BuildComponentPrePowerCable buildComponentPrePowerCable = buildComponentChunkPrePowerCable.BuildComponentsPrePowerCables[i];
            if (buildComponentPrePowerCable.TerrainBlock.IsActive == false)
            {
                continue;
            }
            AddPowerCableFaces(MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoPowerCable00, buildComponentPrePowerCable.BuildPowerCableInfoSingle, ref vertexCounter, i, buildComponentPrePowerCable.NTIdentity.OwnerID);
        }
    }
    #endregion

    #region BuildComponentPowerCable
    /// <summary>
    /// Builds the chunk's cable mesh, writes positions, normals, both UV channels and triangles,
    /// then resets the shared lists.
    /// </summary>
    public static void CreateBuildComponentPowerCableMeshes(BuildComponentChunkPowerCable buildComponentChunkPowerCable)
    {
        CreatePowerCableFaces(buildComponentChunkPowerCable);
        CopyToMesh(buildComponentChunkPowerCable.RoofZoneMeshes.MeshFilter.mesh, 2, true);
        ClearLists();
    }

    /// <summary>
    /// Unlike CreatePowerCableFacesT, there is no IsActive check here, so every cable in the list
    /// gets faces.
    /// </summary>
    private static void CreatePowerCableFaces(BuildComponentChunkPowerCable buildComponentChunkPowerCable)
    {
        int vertexCounter = 0;
        for (int i = 0; i < buildComponentChunkPowerCable.BuildComponentsPowerCables.Count; i++)
        {
            BuildComponentPowerCable buildComponentPowerCable = buildComponentChunkPowerCable.BuildComponentsPowerCables[i];
            AddPowerCableFaces(MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoPowerCable00, buildComponentPowerCable.BuildPowerCableInfoSingle, ref vertexCounter, i, buildComponentPowerCable.NTIdentity.ID);
        }
    }

    /// <summary>
    /// Uses the same flow as the cable builder but also writes vertex colors, because each
    /// pre-cable face carries its ColorPreSpecial tint.
    /// </summary>
    public static void CreateBuildComponentPrePowerCableMeshes(BuildComponentChunkPrePowerCable buildComponentChunkPrePowerCable)
    {
        CreatePrePowerCableFaces(buildComponentChunkPrePowerCable);
        CopyToMeshWithColors(buildComponentChunkPrePowerCable.RoofZoneMeshes.MeshFilter.mesh, 2, true);
        ClearLists();
    }

    private static void CreatePrePowerCableFaces(BuildComponentChunkPrePowerCable buildComponentChunkPrePowerCable)
    {
        int vertexCounter = 0;
        for (int i = 0; i < buildComponentChunkPrePowerCable.BuildComponentsPrePowerCables.Count; i++)
        {
            BuildComponentPrePowerCable buildComponentPrePowerCable = buildComponentChunkPrePowerCable.BuildComponentsPrePowerCables[i];
            // Passes Vector3.zero as the extra offset and the controller's ColorPreSpecial as the
            // color, so the tint reaches CopyToMeshWithColors.
            AddPowerCableFaces(MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoPowerCable00, buildComponentPrePowerCable.BuildPowerCableInfoSingle, ref vertexCounter, i, buildComponentPrePowerCable.NTIdentity.OwnerID, Vector3.zero, buildComponentPrePowerCable.BuildComponentTransparentConroller.ColorPreSpecial);
        }
    }
    #endregion

    /// <summary>
    /// Adds one face for each part of the connector that is not NULL. The mid piece uses its own
    /// MidRotationType, while the forward, left, back and right connectors are turned by 0, 270,
    /// 180 and 90 degrees. Up and down connectors are both placed at 90 degrees. By default there
    /// is no extra offset, and the color has all channels at zero.
    /// </summary>
    private static void AddPowerCableFaces(MeshPlanesInfoPowerCable meshPlaneInfoPowerCable, BuildPowerCableInfoSingle buildPowerCableInfoSingle, ref int vertexCounter, int id, int ownerId, Vector3 addOffset = new Vector3(), Color color = new Color())
    {
        PowerCableConnectorInfo connectorInfo = buildPowerCableInfoSingle.PowerCableConnectorInfo;
        if (connectorInfo.MidType != BuildComponentPowerCable.PC_MID_TYPE.NULL)
        {
            AddPowerCableFace(BuildComponentPowerCable.GetRightMeshPlaneFromMidType(meshPlaneInfoPowerCable, connectorInfo.MidType), buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.DirectionType, connectorInfo.MidRotationType, buildPowerCableInfoSingle.OffSet + addOffset, id, ownerId, ref vertexCounter, color);
        }
        if (connectorInfo.ConnectorTypeF != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL)
        {
            AddPowerCableFace(BuildComponentPowerCable.GetRightMeshPlaneFromConnectorType(meshPlaneInfoPowerCable, connectorInfo.ConnectorTypeF), buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.DirectionType, BuildComponentBase.ROATATION_TYPE.DEG_0, buildPowerCableInfoSingle.OffSet + addOffset, id, ownerId, ref vertexCounter, color);
        }
        if (connectorInfo.ConnectorTypeL != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL)
        {
            AddPowerCableFace(BuildComponentPowerCable.GetRightMeshPlaneFromConnectorType(meshPlaneInfoPowerCable, connectorInfo.ConnectorTypeL), buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.DirectionType, BuildComponentBase.ROATATION_TYPE.DEG_270, buildPowerCableInfoSingle.OffSet + addOffset, id, ownerId, ref vertexCounter, color);
        }
        if (connectorInfo.ConnectorTypeB != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL)
        {
            AddPowerCableFace(BuildComponentPowerCable.GetRightMeshPlaneFromConnectorType(meshPlaneInfoPowerCable, connectorInfo.ConnectorTypeB), buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.DirectionType, BuildComponentBase.ROATATION_TYPE.DEG_180, buildPowerCableInfoSingle.OffSet + addOffset, id, ownerId, ref vertexCounter, color);
        }
        if (connectorInfo.ConnectorTypeR != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL)
        {
            AddPowerCableFace(BuildComponentPowerCable.GetRightMeshPlaneFromConnectorType(meshPlaneInfoPowerCable, connectorInfo.ConnectorTypeR), buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.DirectionType, BuildComponentBase.ROATATION_TYPE.DEG_90, buildPowerCableInfoSingle.OffSet + addOffset, id, ownerId, ref vertexCounter, color);
        }
        // For WALLUP cables, the up and down connector pieces sit one unit lower on y than the
        // cable's own offset.
        if (buildPowerCableInfoSingle.Type == BuildComponentPowerCable.TYPE.WALLUP)
        {
            if (connectorInfo.ConnectorTypeU != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL)
            {
                AddPowerCableFace(BuildComponentPowerCable.GetRightMeshPlaneFromConnectorType(meshPlaneInfoPowerCable, connectorInfo.ConnectorTypeU), buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.DirectionType, BuildComponentBase.ROATATION_TYPE.DEG_90, buildPowerCableInfoSingle.OffSet + addOffset + new Vector3(0, -1, 0), id, ownerId, ref vertexCounter, color);
            }
            if (connectorInfo.ConnectorTypeD != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL)
            {
                AddPowerCableFace(BuildComponentPowerCable.GetRightMeshPlaneFromConnectorType(meshPlaneInfoPowerCable, connectorInfo.ConnectorTypeD), buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.DirectionType, BuildComponentBase.ROATATION_TYPE.DEG_90, buildPowerCableInfoSingle.OffSet + addOffset + new Vector3(0, -1, 0), id, ownerId, ref vertexCounter, color);
            }
        }
        else
        {
            if (connectorInfo.ConnectorTypeU != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL)
            {
                AddPowerCableFace(BuildComponentPowerCable.GetRightMeshPlaneFromConnectorType(meshPlaneInfoPowerCable, connectorInfo.ConnectorTypeU), buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.DirectionType, BuildComponentBase.ROATATION_TYPE.DEG_90, buildPowerCableInfoSingle.OffSet + addOffset, id, ownerId, ref vertexCounter, color);
            }
            if (connectorInfo.ConnectorTypeD != BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL)
            {
                AddPowerCableFace(BuildComponentPowerCable.GetRightMeshPlaneFromConnectorType(meshPlaneInfoPowerCable, connectorInfo.ConnectorTypeD), buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.DirectionType, BuildComponentBase.ROATATION_TYPE.DEG_90, buildPowerCableInfoSingle.OffSet + addOffset, id, ownerId, ref vertexCounter, color);
            }
        }
    }

    /// <summary>
    /// Stamps one copy of the template plane. Each vertex is optionally pushed out along its normal
    /// by NORMALS_EXTENSION_FAC, turned by the rotation type first and the direction type second,
    /// then moved to the block's global position plus offset. Normals get the same two rotations
    /// but no translation.
    /// </summary>
    private static void AddPowerCableFace(MeshPlane meshPlane, TerrainBlock terrainBlock, BuildingManager.DIRECTION_TYPE directionType, BuildComponentBase.ROATATION_TYPE bRotationType, Vector3 offset, int id, int ownderId, ref int vertexCounter, Color color)
    {
        for (int v = 0; v < meshPlane.Vertices.Count; v++)
        {
            if (IS_USE_NORMALS_EXTENSION)
            {
                Vertices.Add(GetRotatetVector3ByDT(GetRotatetVector3ByRT(meshPlane.Vertices[v] + meshPlane.Normals[v] * TerrainMeshCreator.NORMALS_EXTENSION_FAC, bRotationType), directionType) + TF.GetTerrainBlockGlobalPosition(terrainBlock) + offset);
            }
            else
            {
                Vertices.Add(GetRotatetVector3ByDT(GetRotatetVector3ByRT(meshPlane.Vertices[v], bRotationType), directionType) + TF.GetTerrainBlockGlobalPosition(terrainBlock) + offset);
            }
            Normals.Add(GetRotatetVector3ByDT(GetRotatetVector3ByRT(meshPlane.Normals[v], bRotationType), directionType));
            Colors.Add(color);
            UVs.Add(meshPlane.UVs[v]);
            // UV2 carries the cable id in x and the owner id in y as floats, which hold integers
            // exactly only up to 16,777,216.
            UV2s.Add(new Vector2(id, ownderId));
        }

        // Template indices are shifted by the number of vertices already added; for example, if 8
        // vertices exist, template index 2 becomes 10. The counter advances afterwards so the next
        // plane starts past this one.
        for (int i = 0; i < meshPlane.Indices.Count; i++)
        {
            Indices.Add(meshPlane.Indices[i] + vertexCounter);
        }
        vertexCounter += meshPlane.Vertices.Count;
    }
    #endregion

    #region FlightPath
    /// <summary>
    /// Samples the path's curve and writes the ribbon into the filter's sharedMesh, so every filter
    /// using that mesh asset sees the change; no UV2 or colors are written.
    /// </summary>
    public static void VisualizeFlightPath(VisualizerFlightPath visualizerFlightPath)
    {
        CreateVisualizeFlightPathFaces(visualizerFlightPath);
        CopyToMesh(visualizerFlightPath.MeshFilter.sharedMesh, 1, true);
        ClearLists();
    }

    /// <summary>
    /// Builds the ribbon from the stored Points list instead and writes it into MeshFilter.mesh,
    /// which gives this filter its own mesh instance.
    /// </summary>
    public static void VisualizeFlightPathPoints(VisualizerFlightPath visualizerFlightPath)
    {
        CreateVisualizeFlightPathFacesPoints(visualizerFlightPath);
        CopyToMesh(visualizerFlightPath.MeshFilter.mesh, 1, true);
        ClearLists();
    }

    /// <summary>
    /// Each consecutive pair of points becomes one segment of 4 template vertices and 6 indices;
    /// nothing is built for a null path or fewer than 2 points. Example: 3 points give 2 segments,
    /// 8 vertices and 12 indices, with the second segment's indices offset by 4.
    /// </summary>
    private static void CreateVisualizeFlightPathFacesPoints(VisualizerFlightPath v)
    {
        if (v.FlightPath.IsNull || v.Points.Count < 2) { return; }

        int index = 0;
        Vector2 lastPoint = v.Points[0];
        Vector2 p = v.Points[0];
        for (int j = 1; j < v.Points.Count; j++)
        {
            lastPoint = p;
            p = v.Points[j];

            for (int i = 0; i < 4; i++) // 2 Faces = 4 Vertices
            {

                Vector3 vertex = VisualizerFlightPath.VERTICES[i];
                // Template vertices whose x is 0 or 2 take the previous point when their z is 0
                // and the current point otherwise; every other template vertex takes the current
                // point. A point's x becomes the negated local z, and its y becomes the local
                // height.
                if (vertex.x == 0 || vertex.x == 2)
                {
                    if (vertex.z == 0)
                    {
                        vertex.z = -lastPoint.x;
                        vertex.y = lastPoint.y;
                    }
                    else
                    {
                        vertex.z = -p.x;
                        vertex.y = p.y;
                    }
                }
                else
                {
                    vertex.z = -p.x;
                    vertex.y = p.y;
                }
                // Shifts the template x down by one so it is centred on zero, then multiplies it
                // by Scale to set the ribbon width before the path's rotation and position are
                // applied.
                vertex.x -= 1;
                vertex.x *= v.Scale;
                Vertices.Add(v.FlightPath.Rotation * vertex + v.FlightPath.Position);
                Normals.Add(VisualizerFlightPath.NORMALS[i]);
                // The final segment uses the UVSA set instead of UVS.
                if (j == v.Points.Count - 1)
                {
                    UVs.Add(VisualizerFlightPath.UVSA[i]);
                }
                else
                {
                    UVs.Add(VisualizerFlightPath.UVS[i]);
                }
            }
            for (int i = 0; i < 6; i++)
            {
                Indices.Add(VisualizerFlightPath.INDICES[i] + 4 * index);
            }

            index++;
        }
    }

    /// <summary>
    /// Samples MeshIterations + 1 points along the curve at parameters from 0 to 1 and links each
    /// consecutive pair, as the point-list version does, but applies no Scale and uses no separate
    /// UV set for the final segment. Example: MeshIterations 4 samples at 0, 0.25, 0.5, 0.75 and 1,
    /// giving 4 segments; MeshIterations 0 builds nothing.
    /// </summary>
    private static void CreateVisualizeFlightPathFaces(VisualizerFlightPath v)
    {
        if (v.FlightPath.IsNull) { return; }

        int index = 0;
        Vector2 lastPoint = TFlightPath.GetPointYFromX(v.FlightPath, 0);
        Vector2 p = TFlightPath.GetPointYFromX(v.FlightPath, 0);
        for (int j = 1; j < v.MeshIterations + 1; j++)
        {
            lastPoint = p;
            // The cast keeps the division in floating point; integer division would give 0 for
            // every sample before the last.
            p = TFlightPath.GetPointYFromX(v.FlightPath, (float)j / v.MeshIterations);
            for (int i = 0; i < 4; i++) // 2 Faces = 4 Vertices
            {
                Vector3 vertex = VisualizerFlightPath.VERTICES[i];
                if (vertex.x == 0 || vertex.x == 2)
                {
                    if (vertex.z == 0)
                    {
                        vertex.z = -lastPoint.x;
                        vertex.y = lastPoint.y;
                    }
                    else
                    {
                        vertex.z = -p.x;
                        vertex.y = p.y;
                    }
                }
                else
                {
                    vertex.z = -p.x;
                    vertex.y = p.y;
                }
                vertex.x -= 1;
                Vertices.Add(v.FlightPath.Rotation * vertex + v.FlightPath.Position);
                Normals.Add(VisualizerFlightPath.NORMALS[i]);
                UVs.Add(VisualizerFlightPath.UVS[i]);
            }
            for (int i = 0; i < 6; i++)
            {
                Indices.Add(VisualizerFlightPath.INDICES[i] + 4 * index);
            }

            index++;
        }
    }
    #endregion

    /// <summary>
    /// Reads positions, normals, UV channels 0 and 1 and submesh 0's triangles from a template mesh
    /// into the Read lists that CreateTerrainBlockFacesFromTerrainBlockList copies from.
    /// </summary>
    private static void CopyMeshToRead(Mesh mesh)
    {
        mesh.GetVertices(VerticesRead);
        mesh.GetNormals(NormalsRead);
        mesh.GetUVs(0, UVsRead);
        mesh.GetUVs(1, UV2sRead);
        mesh.GetTriangles(IndicesRead, 0);
    }
    /// <summary>
    /// Writes the shared lists into the mesh. A uvChannels of 0 writes no UVs, 1 writes channel 0,
    /// and 2 or more also writes UV2s to channel 1. Vertices are set before triangles so the
    /// indices refer to the new vertex set, and vertex colors are left out even when Colors has
    /// entries.
    /// </summary>
    private static void CopyToMesh(Mesh mesh, byte uvChannels = 1, bool clearMesh = true)
    {
        // Clearing first drops the old triangles, so they cannot reference vertices past the new
        // vertex count.
        if (clearMesh)
        {
            mesh.Clear();
        }
        mesh.SetVertices(Vertices);
        mesh.SetNormals(Normals);
        if (uvChannels >= 1) mesh.SetUVs(0, UVs);
        if (uvChannels >= 2) mesh.SetUVs(1, UV2s);
        mesh.SetTriangles(Indices, 0);
    }

    /// <summary>
    /// Same as CopyToMesh but also writes the Colors list, which needs one entry per vertex;
    /// AddPowerCableFace adds exactly one per vertex.
    /// </summary>
    private static void CopyToMeshWithColors(Mesh mesh, byte uvChannels = 1, bool clearMesh = true)
    {
        if (clearMesh)
        {
            mesh.Clear();
        }
        mesh.SetVertices(Vertices);
        mesh.SetNormals(Normals);
        if (uvChannels >= 1) mesh.SetUVs(0, UVs);
        if (uvChannels >= 2) mesh.SetUVs(1, UV2s);
        mesh.SetColors(Colors);
        mesh.SetTriangles(Indices, 0);
    }

    /// <summary>
    /// Empties every build list, including Colors, which CopyToMesh does not write but
    /// AddPowerCableFace still fills.
    /// </summary>
    private static void ClearLists()
    {
        Vertices.Clear();
        Normals.Clear();
        UVs.Clear();
        UV2s.Clear();
        Colors.Clear();
        Indices.Clear();
    }
    /// <summary>
    /// Empties the template lists that CopyMeshToRead fills.
    /// </summary>
    private static void ClearReadLists()
    {
        VerticesRead.Clear();
        NormalsRead.Clear();
        UVsRead.Clear();
        UV2sRead.Clear();
        IndicesRead.Clear();
    }
    #region Rotation_Translation
    /// <summary>
    /// Turns a vector about the y axis by a quarter-turn step, leaving y unchanged. Example: DEG_90
    /// maps (1,0,0) to (0,0,-1), and DEG_270 maps it to (0,0,1). Any unlisted value returns the
    /// vector unchanged.
    /// </summary>
    public static Vector3 GetRotatetVector3ByRT(Vector3 vector, BuildComponentBase.ROATATION_TYPE rotationType)
    {
        switch (rotationType)
        {
            case BuildComponentBase.ROATATION_TYPE.DEG_0:
                return vector;
            case BuildComponentBase.ROATATION_TYPE.DEG_90:
                return new Vector3(vector.z, vector.y, -vector.x);
            case BuildComponentBase.ROATATION_TYPE.DEG_180:
                return new Vector3(-vector.x, vector.y, -vector.z);
            case BuildComponentBase.ROATATION_TYPE.DEG_270:
                return new Vector3(-vector.z, vector.y, vector.x);
        }
        return vector;
    }
    /// <summary>
    /// Maps the template's +y axis onto the block direction. Example: (0,1,0) becomes (1,0,0) for
    /// RIGHT, (-1,0,0) for LEFT, (0,0,1) for FRONT and (0,0,-1) for BACK. TOP, BOTTOM and any
    /// unlisted value leave the vector unchanged.
    /// </summary>
    public static Vector3 GetRotatetVector3ByDT(Vector3 vector, BuildingManager.DIRECTION_TYPE directionType)
    {
        switch (directionType)
        {
            case BuildingManager.DIRECTION_TYPE.TOP:
                return vector;
            case BuildingManager.DIRECTION_TYPE.BOTTOM:
                return vector;
            case BuildingManager.DIRECTION_TYPE.RIGHT:
                return new Vector3(vector.y, vector.z, vector.x);
            case BuildingManager.DIRECTION_TYPE.LEFT:
                return new Vector3(-vector.y, vector.z, -vector.x);
            case BuildingManager.DIRECTION_TYPE.FRONT:
                return new Vector3(-vector.x, vector.z, vector.y);
            case BuildingManager.DIRECTION_TYPE.BACK:
                return new Vector3(vector.x, vector.z, -vector.y);
        }
        return vector;
    }
    #endregion

    /// <summary>
    /// Stamps one copy of fromMesh per non-null block into mesh, writing UV channel 0 only, then
    /// clears both the template lists and the build lists. The template must be read first because
    /// the face builder copies from the Read lists.
    /// </summary>
    public static void CreateTerrainBlockMeshFromTerrainBlockList(ref Mesh mesh, List<TerrainBlock> terrainBlocks, List<float> weights, Mesh fromMesh)
    {
        CopyMeshToRead(fromMesh);
        CreateTerrainBlockFacesFromTerrainBlockList(terrainBlocks, weights, fromMesh);
        CopyToMesh(mesh, 1, true);
        ClearReadLists();
        ClearLists();
    }

    private static void CreateTerrainBlockFacesFromTerrainBlockList(List<TerrainBlock> terrainBlocks, List<float> weights, Mesh fromMesh)
    {
        int indexCounter = 0;
        int indexD = 0;
        // indexCounter offsets each copy's indices by the vertices already added. indexD counts
        // only non-null blocks, so weights are matched to the non-null blocks in order, not to
        // list positions. Example: blocks [A, null, B] use weights[0] and weights[1].
        foreach (TerrainBlock terrainBlock in terrainBlocks)
        {
            if (terrainBlock == null)
            {
                continue;
            }
            #region WriteToMesh
            for (int i = 0; i < VerticesRead.Count; i++)
            {
                // Each copy is placed at the block's global position, shifted by half a unit on
                // every axis.
                Vertices.Add(VerticesRead[i] + TF.GetTerrainBlockGlobalPosition(terrainBlock) + new Vector3(0.5f, 0.5f, 0.5f));
                Normals.Add(NormalsRead[i]);
                // With weights, the UV is (w, w) for that block's weight w; without weights, every
                // vertex gets (1, 1). A weights list shorter than the number of non-null blocks
                // throws an out-of-range exception.
                if (weights != null)
                {
                    UVs.Add(new Vector2(weights[indexD], weights[indexD]));
                }
                else
                {
                    UVs.Add(new Vector2(1, 1));
                }
            }
            for (int i = 0; i < IndicesRead.Count; i++)
            {
                Indices.Add(IndicesRead[i] + indexCounter);
            }
            #endregion
            indexCounter = indexCounter + VerticesRead.Count;
            indexD++;
        }
    }


    #region ZoneBaseFoundationTILE
    /// <summary>
    /// Fills the plane with the mesh's positions, normals, UV channel 0 and submesh 0's triangles;
    /// a null mesh leaves the plane untouched. The MeshPlanesInfo classes call this from their Init
    /// methods to load their template planes.
    /// </summary>
    public static void AddMeshToMeshPlane(Mesh mesh, MeshPlane meshPlane)
    {
        if (mesh == null)
        {
            return;
        }
        mesh.GetVertices(meshPlane.Vertices);
        mesh.GetNormals(meshPlane.Normals);
        mesh.GetUVs(0, meshPlane.UVs);
        mesh.GetTriangles(meshPlane.Indices, 0);
    }

    /// <summary>
    /// Same as AddMeshToMeshPlane but also copies UV channel 1 into the plane's UV2s.
    /// </summary>
    public static void AddMeshToMeshPlaneUV2(Mesh mesh, MeshPlane meshPlane)
    {
        if (mesh == null)
        {
            return;
        }
        mesh.GetVertices(meshPlane.Vertices);
        mesh.GetNormals(meshPlane.Normals);
        mesh.GetUVs(0, meshPlane.UVs);
        mesh.GetUVs(1, meshPlane.UV2s);
        mesh.GetTriangles(meshPlane.Indices, 0);
    }

    #endregion
}
