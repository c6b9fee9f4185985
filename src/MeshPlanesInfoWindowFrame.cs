/*
 * Holds nine template planes: top, bottom, a window frame, and the BackT and BackTW groups of
 * three, each with its own inspector-assigned mesh field. Init copies the positions, normals,
 * first UV channel and triangles of each assigned mesh into the matching plane through
 * TerrainMeshCreator.AddMeshToMeshPlane. Planes start empty and stay empty when their mesh is
 * null, so code that reads them needs Init to have run first.
 */
using UnityEngine;

[System.Serializable]
public class MeshPlanesInfoWindowFrame
{
    public MeshPlane MeshPlaneTop = new MeshPlane();
    public MeshPlane MeshPlaneBottom = new MeshPlane();
    public MeshPlane MeshPlaneWindowFrame = new MeshPlane();
    public MeshPlane MeshPlaneBackT = new MeshPlane();
    public MeshPlane MeshPlaneBackT0 = new MeshPlane();
    public MeshPlane MeshPlaneBackT1 = new MeshPlane();
    public MeshPlane MeshPlaneBackTW = new MeshPlane();
    public MeshPlane MeshPlaneBackTW0 = new MeshPlane();
    public MeshPlane MeshPlaneBackTW1 = new MeshPlane();

    [SerializeField]
    public Mesh MeshTop;
    [SerializeField]
    public Mesh MeshBottom;
    [SerializeField]
    public Mesh MeshWindowFrame;
    [SerializeField]
    public Mesh MeshBackT;
    [SerializeField]
    public Mesh MeshBackT0;
    [SerializeField]
    public Mesh MeshBackT1;
    [SerializeField]
    public Mesh MeshBackTW;
    [SerializeField]
    public Mesh MeshBackTW0;
    [SerializeField]
    public Mesh MeshBackTW1;

    /// <summary>
    /// Each call fills only its own plane, so the calls are independent of one another and their
    /// order has no effect.
    /// </summary>
    public void Init()
    {
        TerrainMeshCreator.AddMeshToMeshPlane(MeshTop, MeshPlaneTop);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshBottom, MeshPlaneBottom);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshWindowFrame, MeshPlaneWindowFrame);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshBackT, MeshPlaneBackT);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshBackT0, MeshPlaneBackT0);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshBackT1, MeshPlaneBackT1);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshBackTW, MeshPlaneBackTW);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshBackTW0, MeshPlaneBackTW0);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshBackTW1, MeshPlaneBackTW1);
    }
}
