/*
 * Per-terrain-chunk fence state: the placed fence components (or preview components in the Pre
 * variant), plus the Unity mesh objects that draw them, held in a primary and a secondary mesh
 * list. Each mesh entry owns one MeshFilter/MeshRenderer pair and the component index range it
 * covers. DestroyAll on a chunk empties its component list and tears down the mesh objects of both
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentChunkFence {
    public Material MaterialN;

    //TOTALBuild
    public List<BuildComponentFence> BuildComponents = new List<BuildComponentFence>(); //All BuildComponentFences In Chunk

    //Inherentmesh
    public List<BuildComponentChunkMeshFence> BuildComponentChunkMeshFences= new List<BuildComponentChunkMeshFence>();
    /// <summary>
    /// Filled only when the fence item uses a second mesh; each entry gets the same start/end range
    /// as the primary entry created alongside it.
    /// </summary>
    public List<BuildComponentChunkMeshFence> BuildComponentChunkMeshFences2= new List<BuildComponentChunkMeshFence>();

    public void DestroyAll() {
        BuildComponents.Clear();

        foreach (BuildComponentChunkMeshFence m in BuildComponentChunkMeshFences) {
            m.DestroyAll();
        }
        foreach (BuildComponentChunkMeshFence m in BuildComponentChunkMeshFences2) {
            m.DestroyAll();
        }
    }
}

public class BuildComponentChunkPreFence {
    public Material MaterialN;

    //PREBuild
    public List<BuildComponentPreFence> BuildComponentsPre = new List<BuildComponentPreFence>();

    //Inherentmesh
    public List<BuildComponentChunkMeshFence> BuildComponentChunkMeshFences = new List<BuildComponentChunkMeshFence>();
    public List<BuildComponentChunkMeshFence> BuildComponentChunkMeshFences2 = new List<BuildComponentChunkMeshFence>();

    public void DestroyAll() {
        BuildComponentsPre.Clear();

        foreach (var m in BuildComponentChunkMeshFences) {
            m.DestroyAll();
        }

        foreach (var m in BuildComponentChunkMeshFences2) {
            m.DestroyAll();
        }
    }
}

public class BuildComponentChunkMeshFence {
    public MeshFilter MeshFilter;
    public MeshRenderer MeshRenderer;
    /// <summary>
    /// EndIndex is StartIndex plus MaxFencesPerChunk, so with a limit of 10 the second mesh entry
    /// of a chunk covers 10 to 20.
    /// </summary>
    public int StartIndex;
    public int EndIndex;

    public void DestroyAll() {
        // Unity's overloaded null check is true once the component's GameObject is destroyed, so a
        // second DestroyAll on the same entry does nothing.
        if (MeshFilter != null) {
            // .mesh is not read, as that would create an instance copy; the shared mesh is
            // destroyed before the GameObject.
            GameObject.DestroyImmediate(MeshFilter.sharedMesh);
            GameObject.DestroyImmediate(MeshFilter.gameObject);
        }
    }
}
