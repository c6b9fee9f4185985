/*
 * Keeps one pooled access point per terrain block, each showing a visualizer at the block's top
 * middle and listing linked build components. Points come from BuildAccessPointsPool and go back
 * to it, and the BuildAccessPoints dictionary holds at most one point per block.
 */
using UnityEngine;
using System.Collections.Generic;


public class BuildAccessPointManager : MonoBehaviour
{
    public static TPool<BuildAccessPoint> BuildAccessPointsPool = new TPool<BuildAccessPoint>(50, 10, false);
    public static Dictionary<TerrainBlock, BuildAccessPoint> BuildAccessPoints = new Dictionary<TerrainBlock, BuildAccessPoint>();
    [SerializeField]
    private GameObject prefabAccessPoint;
    public static List<VisualizerBuildComponentNpcJob> VisualizersBuildComponentNpcJob = new List<VisualizerBuildComponentNpcJob>();

    /// <summary>
    /// Returns every point to the pool before emptying the dictionary.
    /// </summary>
    public void Clear()
    {
        foreach(KeyValuePair<TerrainBlock, BuildAccessPoint> tempPair in BuildAccessPoints)
        {
            BuildAccessPointsPool.GiveBackT(tempPair.Value);
        }
        BuildAccessPoints.Clear();
    }

    public class BuildAccessPoint : TPoolMember
    {
        public VisualizerBuildComponentNpcJob VisualizerBuildComponentNpcJob;
        public TerrainBlock TerrainBlock;
        public List<BuildComponentBase> LinkedBuildComponents = new List<BuildComponentBase>();

        /// <summary>
        /// Hides the visualizer instead of destroying it; GetBuildAccessPoint reuses any visualizer
        /// a pooled point still holds.
        /// </summary>
        public override void Clear()
        {
            if (VisualizerBuildComponentNpcJob != null)
            {
                VisualizerBuildComponentNpcJob.gameObject.SetActive(false);
            }
            LinkedBuildComponents.Clear();
        }
    }

    public static void AddBuildComponent(BuildComponentBase bBase)
    {
    }

    public static void RemoveBuildComponent(BuildComponentBase bBase)
    {
    }
    /// <summary>
    /// Removes the dictionary key before pooling, so the block no longer maps to a point that may
    /// be reused for another block.
    /// </summary>
    private static void ReomveBuildAccessPoint(BuildAccessPoint b)
    {
        BuildAccessPoints.Remove(b.TerrainBlock);
        BuildAccessPointsPool.GiveBackT(b);
    }
    /// <summary>
    /// Returns the block's existing point, or null when there is none and isCreating is false.
    /// Otherwise it takes a pooled point, shows its visualizer at the block and registers it.
    /// </summary>
    private static BuildAccessPoint GetBuildAccessPoint(TerrainBlock t, bool isCreating)
    {
        if (BuildAccessPoints.ContainsKey(t))
        {
            return BuildAccessPoints[t];
        }
        if(!isCreating)
        {
            return null;
        }
        BuildAccessPoint newPoint = BuildAccessPointsPool.GetT();
        if (newPoint.VisualizerBuildComponentNpcJob == null)
        {
            // The method is static, so the prefab and parent transform are reached through the
            // manager instance that MainManager holds.
            GameObject g = Instantiate(MainManager.BuildingManager.BuildAccessPointManager.prefabAccessPoint, MainManager.BuildingManager.BuildAccessPointManager.transform);
            newPoint.VisualizerBuildComponentNpcJob = g.GetComponent<VisualizerBuildComponentNpcJob>();
        }
        newPoint.VisualizerBuildComponentNpcJob.gameObject.SetActive(true);
        newPoint.VisualizerBuildComponentNpcJob.SetVisible(true);
        newPoint.VisualizerBuildComponentNpcJob.transform.position = TF.GetTerrainBlockGlobalTopMiddlePosition(t);
        newPoint.TerrainBlock = t;
        BuildAccessPoints.Add(t, newPoint);
        return newPoint;
    }
}
