/*
 * Chooses the mesh for one power cable piece from six preset meshes, one per direction of
 * BuildingManager.DIRECTION_TYPE.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class VisualizerPowerCable : MonoBehaviour
{
    [SerializeField]
    private Mesh meshTop;
    [SerializeField]
    private Mesh meshBottom;
    [SerializeField]
    private Mesh meshFront;
    [SerializeField]
    private Mesh meshBack;
    [SerializeField]
    private Mesh meshRight;
    [SerializeField]
    private Mesh meshLeft;

    [SerializeField]
    private MeshFilter meshFilter;

    public void SetUp(BuildingManager.DIRECTION_TYPE directionType)
    {
        // Each direction is checked on its own. A value that matches none of the six leaves the
        // current mesh in place.
        if (directionType == BuildingManager.DIRECTION_TYPE.TOP)
        {
            meshFilter.mesh = meshTop;
        }
        if (directionType == BuildingManager.DIRECTION_TYPE.BOTTOM)
        {
            meshFilter.mesh = meshBottom;
        }
        if (directionType == BuildingManager.DIRECTION_TYPE.FRONT)
        {
            meshFilter.mesh = meshFront;
        }
        if (directionType == BuildingManager.DIRECTION_TYPE.BACK)
        {
            meshFilter.mesh = meshBack;
        }
        if (directionType == BuildingManager.DIRECTION_TYPE.RIGHT)
        {
            meshFilter.mesh = meshRight;
        }
        if (directionType == BuildingManager.DIRECTION_TYPE.LEFT)
        {
            meshFilter.mesh = meshLeft;
        }
    }
}
