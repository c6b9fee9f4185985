/*
 * Holds twelve battlement piece meshes set in serialized fields and, in Init, hands each one with
 * its same-named MeshPlane to TerrainMeshCreator.AddMeshToMeshPlane. MeshPlane is the container of
 * plain lists that each call receives. Code that reads the MeshPlane fields needs Init to have run
 * first, since each plane is created here with empty lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MeshPlanesInfoBattlement
{
    [SerializeField] public Mesh MeshMiddleOpen;

    [SerializeField] public Mesh MeshMiddleClosed;

    [SerializeField] public Mesh MeshRightClosed;

    [SerializeField] public Mesh MeshRightOpen;

    [SerializeField] public Mesh MeshRightCorner;

    [SerializeField] public Mesh MeshLeftClosed;

    [SerializeField] public Mesh MeshLeftOpen;

    [SerializeField] public Mesh MeshLeftCorner;

    [SerializeField] public Mesh MeshCornerInOpen;

    [SerializeField] public Mesh MeshCornerInClosed;

    [SerializeField] public Mesh MeshCornerOutOpen;

    [SerializeField] public Mesh MeshCornerOutClosed;

    /// <summary>
    /// Each plane is created inline, so Init never passes a null target. Each plane pairs with the
    /// Mesh field of the same suffix, for example MeshMiddleOpen with MeshPlaneMiddleOpen.
    /// </summary>
    public MeshPlane MeshPlaneMiddleOpen = new MeshPlane();
    public MeshPlane MeshPlaneMiddleClosed = new MeshPlane();
    public MeshPlane MeshPlaneRightClosed = new MeshPlane();
    public MeshPlane MeshPlaneRightOpen = new MeshPlane();
    public MeshPlane MeshPlaneRightCorner = new MeshPlane();
    public MeshPlane MeshPlaneLeftClosed = new MeshPlane();
    public MeshPlane MeshPlaneLeftOpen = new MeshPlane();
    public MeshPlane MeshPlaneLeftCorner = new MeshPlane();
    public MeshPlane MeshPlaneCornerInOpen = new MeshPlane();
    public MeshPlane MeshPlaneCornerInClosed = new MeshPlane();
    public MeshPlane MeshPlaneCornerOutOpen = new MeshPlane();
    public MeshPlane MeshPlaneCornerOutClosed = new MeshPlane();

    /// <summary>
    /// Makes one call per pair, twelve in all. A new piece needs a Mesh field, a MeshPlane field
    /// and a call here. A Mesh left unassigned in the Inspector is passed on without a check.
    /// </summary>
    public void Init()
    {
        TerrainMeshCreator.AddMeshToMeshPlane(MeshMiddleOpen, MeshPlaneMiddleOpen);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshMiddleClosed, MeshPlaneMiddleClosed);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshRightClosed, MeshPlaneRightClosed);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshRightOpen, MeshPlaneRightOpen);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshRightCorner, MeshPlaneRightCorner);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshLeftClosed, MeshPlaneLeftClosed);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshLeftOpen, MeshPlaneLeftOpen);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshLeftCorner, MeshPlaneLeftCorner);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshCornerInOpen, MeshPlaneCornerInOpen);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshCornerInClosed, MeshPlaneCornerInClosed);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshCornerOutOpen, MeshPlaneCornerOutOpen);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshCornerOutClosed, MeshPlaneCornerOutClosed);
    }
}

[Serializable]
public partial class MeshPlane
{
    public List<int> Indices;
    public List<Vector3> Vertices;
    public List<Vector3> Normals;
    public List<Vector2> UVs;
    public List<Vector2> UV2s;

    /// <summary>
    /// Allocates all five lists, so a new plane starts empty rather than null, and callers can add
    /// to them straight away.
    /// </summary>
    public MeshPlane()
    {
        Indices = new List<int>();
        Vertices = new List<Vector3>();
        Normals = new List<Vector3>();
        UVs = new List<Vector2>();
        UV2s = new List<Vector2>();
    }
}
