/*
 * Builds one mesh from many placed copies of source meshes. Each source is read into static read
 * lists. Its vertices are appended once per position with that position added, and its triangle
 * indices are shifted past the vertices already written. The static output lists are then written
 * to the target mesh and all lists are cleared. Because these lists are static and shared, one
 * build must finish before another starts, and anything left in a list would end up in the next
 * mesh.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class MeshCreator : MonoBehaviour
{
    [SerializeField] public MeshFilter MeshFilterTest1 = null;
    [SerializeField] public MeshFilter MeshFilterTest2 = null;
    [SerializeField] public Mesh MeshToCopyTest = null;
    [SerializeField] public List<Mesh> MeshesToCopyTest = null;

    /// <summary>
    /// Output buffers with capacity reserved up front so typical builds append without
    /// reallocating; cleared after each build.
    /// </summary>
    public static List<Color> Colors = new List<Color>(16384);
    public static List<int> Indices = new List<int>(32768);

    //read
    public static List<int> IndicesRead = new List<int>(2048);

    /// <summary>
    /// Reserves capacity for the remaining output lists and for the smaller read lists.
    /// </summary>
    static MeshCreator()
    {
        MeshCreator.Vertices = new List<Vector3>(16384);
        MeshCreator.Normals = new List<Vector3>(16384);
        MeshCreator.UVs = new List<Vector2>(16384);
        MeshCreator.UV2s = new List<Vector2>(16384);
        MeshCreator.VerticesRead = new List<Vector3>(1024);
        MeshCreator.NormalsRead = new List<Vector3>(1024);
        MeshCreator.UVsRead = new List<Vector2>(1024);
        MeshCreator.UV2sRead = new List<Vector2>(1024);
    }

    private void Start()
    {
        
    }

    /// <summary>
    /// Copy j's indices are shifted by j times the source vertex count: a quad of 4 vertices and 6
    /// indices placed at 3 positions gives 12 vertices and 18 indices, and index 2 in the second
    /// copy becomes 6. The identity rotation and unit scale leave only the translation.
    /// </summary>
    public static void CreateCombinedMesh(Mesh meshTarget, Mesh meshToCopy, List<Vector3> positions)
    {
        MeshCreator.CopyMeshToRead(meshToCopy);
        Quaternion identity = Quaternion.identity;
        Vector3 one = new Vector3(1f, 1f, 1);
        int vertexOffset = 0;
        for (int j = 0; j < positions.Count; j++)
        {
            for (int i = 0; i < MeshCreator.VerticesRead.Count; i++)
            {
                MeshCreator.Vertices.Add(identity * Vector3.Scale(MeshCreator.VerticesRead[i], one) + positions[j]);
                MeshCreator.Normals.Add(identity * MeshCreator.NormalsRead[i]);
                MeshCreator.UVs.Add(MeshCreator.UVsRead[i]);
            }
            for (int i = 0; i < MeshCreator.IndicesRead.Count; i++)
            {
                MeshCreator.Indices.Add(MeshCreator.IndicesRead[i] + vertexOffset);
            }
            vertexOffset += MeshCreator.VerticesRead.Count;
        }
        // Only UV channel 0 is written, matching the UVs filled above; UV2s stay empty here.
        MeshCreator.CopyToMesh(meshTarget, 1);
        MeshCreator.ClearReadLists();
        MeshCreator.ClearLists();
    }

    /// <summary>
    /// Copies are ordered mesh by mesh, each placed at every position; vertexOffset keeps growing
    /// across meshes so every copy indexes its own slice of the shared vertex list, and the read
    /// lists are cleared before the next mesh is read.
    /// </summary>
    public static void CreateCombinedMesh(Mesh meshTarget, List<Mesh> meshesToCopy, List<Vector3> positions)
    {
        Quaternion identity = Quaternion.identity;
        Vector3 one = new Vector3(1f, 1f, 1);
        int vertexOffset = 0;
        for (int l = 0; l < meshesToCopy.Count; l++)
        {
            MeshCreator.CopyMeshToRead(meshesToCopy[l]);
            for (int j = 0; j < positions.Count; j++)
            {
                for (int i = 0; i < MeshCreator.VerticesRead.Count; i++)
                {
                    MeshCreator.Vertices.Add(identity * Vector3.Scale(MeshCreator.VerticesRead[i], one) + positions[j]);
                    MeshCreator.Normals.Add(identity * MeshCreator.NormalsRead[i]);
                    MeshCreator.UVs.Add(MeshCreator.UVsRead[i]);
                }
                for (int i = 0; i < MeshCreator.IndicesRead.Count; i++)
                {
                    MeshCreator.Indices.Add(MeshCreator.IndicesRead[i] + vertexOffset);
                }
                vertexOffset += MeshCreator.VerticesRead.Count;
            }
            MeshCreator.ClearReadLists();
        }
        MeshCreator.CopyToMesh(meshTarget, 1);
        MeshCreator.ClearLists();
    }

    //TOOLS
    private static void CopyMeshToRead(Mesh mesh)
    {
        mesh.GetVertices(MeshCreator.VerticesRead);
        mesh.GetNormals(MeshCreator.NormalsRead);
        mesh.GetUVs(0, MeshCreator.UVsRead);
        mesh.GetUVs(1, MeshCreator.UV2sRead);
        // Only submesh 0 triangles are read, and CopyToMesh writes them back as submesh 0.
        mesh.GetTriangles(MeshCreator.IndicesRead, 0);
    }

    private static void CopyToMesh(Mesh mesh, byte uvChannels, bool clearMesh = true)
    {
        // Clearing first drops the old vertex and triangle data so the new lists replace it
        // completely.
        if (clearMesh == true) { mesh.Clear(); }
        mesh.SetVertices(MeshCreator.Vertices);
        mesh.SetNormals(MeshCreator.Normals);
        if (uvChannels >= 1) { mesh.SetUVs(0, MeshCreator.UVs); }
        if (uvChannels >= 2) { mesh.SetUVs(1, MeshCreator.UV2s); }
        mesh.SetTriangles(MeshCreator.Indices, 0);
    }

    private static void CopyToMeshWithColors(Mesh mesh, byte uvChannels, bool clearMesh = true)
    {
        if (clearMesh == true) { mesh.Clear(); }
        mesh.SetVertices(MeshCreator.Vertices);
        mesh.SetNormals(MeshCreator.Normals);
        if (uvChannels >= 1) { mesh.SetUVs(0, MeshCreator.UVs); }
        if (uvChannels >= 2) { mesh.SetUVs(1, MeshCreator.UV2s); }
        // Also writes Colors, which Unity expects to hold one entry per vertex.
        mesh.SetColors(MeshCreator.Colors);
        mesh.SetTriangles(MeshCreator.Indices, 0);
    }

    private static void ClearLists()
    {
        MeshCreator.Vertices.Clear();
        MeshCreator.Normals.Clear();
        MeshCreator.UVs.Clear();
        MeshCreator.UV2s.Clear();
        MeshCreator.Colors.Clear();
        MeshCreator.Indices.Clear();
    }

    private static void ClearReadLists()
    {
        MeshCreator.VerticesRead.Clear();
        MeshCreator.NormalsRead.Clear();
        MeshCreator.UVsRead.Clear();
        MeshCreator.UV2sRead.Clear();
        MeshCreator.IndicesRead.Clear();
    }
}
