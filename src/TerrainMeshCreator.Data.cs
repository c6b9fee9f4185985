using System.Collections.Generic;
using UnityEngine;

public static partial class TerrainMeshCreator
{
    /// <summary>
    /// Shared write buffers: every build fills them, copies them into a mesh and clears them
    /// (ClearLists). The capacities only set the initial size.
    /// </summary>
    public static List<Vector3> Vertices = new List<Vector3>(16384);
    public static List<Vector3> Normals = new List<Vector3>(16384);
    public static List<Vector2> UVs = new List<Vector2>(16384);
    public static List<Vector2> UV2s = new List<Vector2>(16384);

    //read: a template mesh is copied in here (CopyMeshToRead) and cleared by ClearReadLists
    public static List<Vector3> VerticesRead = new List<Vector3>(1024);
    public static List<Vector3> NormalsRead = new List<Vector3>(1024);
    public static List<Vector2> UVsRead = new List<Vector2>(1024);
    public static List<Vector2> UV2sRead = new List<Vector2>(1024);

    /// <summary>
    /// Four-vertex scratch quads of the zone border: InitTerrainZoneBorderCornerVertices sizes
    /// them to 4 once, then they are overwritten by index.
    /// </summary>
    public static List<Vector3> VERTICES_TERRAINZONE_CORNER0 = new List<Vector3>(4);
    public static List<Vector3> VERTICES_TERRAINZONE_CORNER1 = new List<Vector3>(4);
    public static List<Vector3> VERTICES_TERRAINZONE_BORDER0 = new List<Vector3>(4);

    static TerrainMeshCreator()
    {
        Colors = new List<Color>(16384);
        Indices = new List<int>(32768);
        IndicesRead = new List<int>(2048);
    }
}
