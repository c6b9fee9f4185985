/*
 * Pairs a window plane and a door plane with inspector-assigned meshes; Init loads each non-null
 * mesh into its plane through TerrainMeshCreator.AddMeshToMeshPlane.
 */
using UnityEngine;

[System.Serializable]
public class MeshPlanesInfoConstructionInner
{
    public MeshPlane MeshPlanehWindow = new MeshPlane();
    public MeshPlane MeshPlaneDoor = new MeshPlane();

    [SerializeField]
    public Mesh MeshWindow;
    [SerializeField]
    public Mesh MeshDoor;

    public void Init()
    {
        TerrainMeshCreator.AddMeshToMeshPlane(MeshWindow, MeshPlanehWindow);
        TerrainMeshCreator.AddMeshToMeshPlane(MeshDoor, MeshPlaneDoor);
    }
}
