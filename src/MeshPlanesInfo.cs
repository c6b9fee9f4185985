/*
 * Holds six template planes (top, bottom, front, back, right and left), each paired with a mesh
 * assigned in the Unity inspector. Init copies each assigned mesh's positions, normals, first UV
 * channel and triangles into its plane through TerrainMeshCreator.AddMeshToMeshPlane. Init must
 * run before the planes are read, and a plane whose mesh is null stays empty.
 */
using UnityEngine;

[System.Serializable]
public class MeshPlanesInfo
{
    public MeshPlane MeshPlaneTop = new MeshPlane();
    public MeshPlane MeshPlaneBottom = new MeshPlane();
    public MeshPlane MeshPlaneFront = new MeshPlane();
    public MeshPlane MeshPlaneBack = new MeshPlane();
    public MeshPlane MeshPlaneRight = new MeshPlane();
    public MeshPlane MeshPlaneLeft = new MeshPlane();

    [SerializeField]
    public Mesh MeshTop;
    [SerializeField]
    public Mesh MeshBottom;
    [SerializeField]
    public Mesh MeshFront;
    [SerializeField]
    public Mesh MeshBack;
    [SerializeField]
    public Mesh MeshRight;
    [SerializeField]
    public Mesh MeshLeft;

    public void Init()
    {
        TerrainMeshCreator.AddMeshToMeshPlane(MeshTop, MeshPlaneTop);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshBottom, MeshPlaneBottom);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshFront, MeshPlaneFront);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshBack, MeshPlaneBack);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshRight, MeshPlaneRight);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshLeft, MeshPlaneLeft);
    }
}
