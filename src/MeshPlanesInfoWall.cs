/*
 * Holds five template planes (top, bottom and the three BackT variants), each filled from its
 * inspector-assigned mesh. Init copies the positions, normals, first UV channel and triangles of
 * each assigned mesh into the matching plane through TerrainMeshCreator.AddMeshToMeshPlane. A null
 * mesh leaves its plane empty.
 */
using UnityEngine;

[System.Serializable]
public class MeshPlanesInfoWall
{
    public MeshPlane MeshPlaneTop = new MeshPlane();
    public MeshPlane MeshPlaneBottom = new MeshPlane();
    public MeshPlane MeshPlaneBackT = new MeshPlane();
    public MeshPlane MeshPlaneBackT0 = new MeshPlane();
    public MeshPlane MeshPlaneBackT1 = new MeshPlane();

    [SerializeField]
    public Mesh MeshTop;
    [SerializeField]
    public Mesh MeshBottom;
    [SerializeField]
    public Mesh MeshBackT;
    [SerializeField]
    public Mesh MeshBackT0;
    [SerializeField]
    public Mesh MeshBackT1;

    public void Init()
    {
        TerrainMeshCreator.AddMeshToMeshPlane(MeshTop, MeshPlaneTop);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshBottom, MeshPlaneBottom);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshBackT, MeshPlaneBackT);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshBackT0, MeshPlaneBackT0);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshBackT1, MeshPlaneBackT1);
    }
}
