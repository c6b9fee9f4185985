/*
 * Draws the remaining route of a path navigator as a generated path mesh on this object, places it
 * just above the final block, and puts billboard markers above intermediate blocks that carry
 * targets. SetUpNewPath rebuilds everything from the navigator's current visual position onward,
 * SetNull and SetVisible only clear the mesh or toggle renderers, and Update turns the middle
 * transform and every enabled marker toward the camera each frame.
 */
using TMPro;
using UnityEngine;

public class PathTargetController : MonoBehaviour
{
    [SerializeField] public MeshFilter MeshFilter;

    [SerializeField] public System.Collections.Generic.List <MeshRenderer> MeshRenderersSelf = new();

    [SerializeField] public Transform TransformPathTargetMidddle;

    [SerializeField] public Transform TransformRotationAxies;

    [SerializeField] public Transform TransformIcon;

    /// <summary>
    /// Pool of marker renderers reused in order by SetUpNewPath; its size caps how many target
    /// markers can be shown on one path.
    /// </summary>
    [SerializeField] public System.Collections.Generic.List <MeshRenderer> MeshRendererTargetPoints = new();

    /// <summary>
    /// World-space points reused between calls to avoid allocating a new list each rebuild.
    /// </summary>
    private System.Collections.Generic.List<Vector3> pathPoints = new();

    public void SetUpNewPath(TerrainPathNavigator terrainPathNavigator, bool isShow)
    {
        var mesh = MeshFilter.mesh;

        // Hides every marker first so markers left over from a longer previous path do not stay
        // visible; only the ones reused below are enabled again.
        foreach (var meshRendererTargetPoint in MeshRendererTargetPoints)
        {
            meshRendererTargetPoint.enabled = false;
        }

        if (terrainPathNavigator.TerrainPathPoints == null || terrainPathNavigator.TerrainPathPoints.Count == 0 || !isShow)
        {
            // With no path or when hidden, the object is shifted 100000 units along y and the mesh
            // is emptied, so nothing of the old path remains drawn.
            transform.position = transform.position - new Vector3(0f, -100000.0f, 0f);
            mesh.Clear();
            return;
        }
        
        var lastBlock = terrainPathNavigator.TerrainPathPoints[terrainPathNavigator.TerrainPathPoints.Count - 1].TerrainBlock;

        // The controller itself sits on the top centre of the last block, lifted 0.01 so it does
        // not sit exactly on the block surface.
        transform.position = TF.GetTerrainBlockGlobalTopMiddlePosition(lastBlock) + new Vector3(0f, 0.01f, 0f);
        var nextPathTargetCounter = 0;
        pathPoints.Clear();
        // The path starts at the navigator's current visual position and then follows blocks from
        // VisIndex on, e.g. with 5 points and VisIndex 2 the list is VisPosition, block 2, block
        // 3, block 4, four points in all.
        pathPoints.Add(terrainPathNavigator.VisPosition);
        for (var a = terrainPathNavigator.VisIndex; a < terrainPathNavigator.TerrainPathPoints.Count; a++)
        {
            pathPoints.Add(TF.GetTerrainBlockGlobalTopMiddlePosition(terrainPathNavigator.TerrainPathPoints[a].TerrainBlock));

            // A marker goes only on blocks with targets that are not the last block, since the end
            // is shown by this object, and only while unused pool renderers remain.
            if (terrainPathNavigator.TerrainPathPoints[a].TerrainPathTargetsCount != 0 &&
                a != terrainPathNavigator.TerrainPathPoints.Count - 1 &&
                nextPathTargetCounter < MeshRendererTargetPoints.Count)
            {
                // Markers are enabled only if the UI is visible, and are raised 1.5 units above
                // the block top.
                MeshRendererTargetPoints[nextPathTargetCounter].enabled = UIManager.IS_UI_VISISBLE;
                MeshRendererTargetPoints[nextPathTargetCounter].transform.position = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainPathNavigator.TerrainPathPoints[a].TerrainBlock) + new Vector3(0f, 1.5f, 0f);
                nextPathTargetCounter++;
            }
        }

        mesh.Clear();

        // The negated object position is passed with world-space points because the mesh is drawn
        // under this transform, which now sits at the last block.
        TerrainMeshCreator.CreatePath(pathPoints, -transform.position, ref mesh, 1.0f, 0.1f);
    }

    public void SetNull()
    {
        var mesh = MeshFilter.mesh;

        mesh.Clear();
    }

    /// <summary>
    /// Sets every renderer in both lists, whether or not SetUpNewPath placed that marker.
    /// </summary>
    public void SetVisible(bool isVisisble)
    {
        foreach (var meshRendererSelf in MeshRenderersSelf)
        {
            meshRendererSelf.enabled = isVisisble;
        }

        foreach (var meshRendererTargetPoint in MeshRendererTargetPoints)
        {
            meshRendererTargetPoint.enabled = isVisisble;
        }
    }

    void Update()
    {
        // Takes only the yaw of the direction from the camera and zeroes pitch and roll, so the
        // object turns around the vertical axis while staying upright.
        Vector3 d = Quaternion.LookRotation(TransformPathTargetMidddle.transform.position - MainManager.MainCamera.transform.position, Vector3.up).eulerAngles;
        d.x = 0f;
        d.z = 0f;
        TransformPathTargetMidddle.rotation = Quaternion.Euler(d);

        foreach (var meshRendererTargetPoint in MeshRendererTargetPoints)
        {
            // Hidden markers are skipped, so unused pool entries cost no rotation work.
            if (!meshRendererTargetPoint.enabled)
            {
                continue;
            }

            d = Quaternion.LookRotation(meshRendererTargetPoint.transform.position - MainManager.MainCamera.transform.position, Vector3.up).eulerAngles;
            d.x = 0f;
            d.z = 0f;

            meshRendererTargetPoint.transform.rotation = Quaternion.Euler(d);
        }
    }  
}
