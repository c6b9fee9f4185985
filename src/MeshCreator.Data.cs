using System.Collections.Generic;
using UnityEngine;

public partial class MeshCreator
{
    /// <summary>
    /// Write buffers (created in the static constructor) that CopyToMesh copies into a mesh and
    /// ClearLists empties.
    /// </summary>
    public static List<Vector3> Vertices;
    public static List<Vector3> Normals;
    public static List<Vector2> UVs;
    public static List<Vector2> UV2s;

    //read: filled from a template mesh by CopyMeshToRead
    public static List<Vector3> VerticesRead;
    public static List<Vector3> NormalsRead;
    public static List<Vector2> UVsRead;
    public static List<Vector2> UV2sRead;
}
