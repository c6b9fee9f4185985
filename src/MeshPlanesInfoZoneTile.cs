/*
 * Holds one top template plane and loads it from its inspector-assigned mesh in Init.
 */
using UnityEngine;

[System.Serializable]
public class MeshPlanesInfoZoneTile
{
    public MeshPlane MeshPlaneTop = new MeshPlane();

    [SerializeField]
    public Mesh MeshTop;

    public void Init()
    {
        TerrainMeshCreator.AddMeshToMeshPlane(MeshTop, MeshPlaneTop);
    }
}
