/*
 * Draws in-world debug overlays for the terrain under the mouse cursor. Only one mode runs in a
 * frame: nav-level mode takes precedence over structure-weight mode, which takes precedence over
 * path mode. Each mode casts a ray from the mouse, finds the terrain block that was hit, and
 * gathers the block indices in a cubic volume around it. Nav-level mode builds one mesh from the
 * nearby blocks and a matching list of weights. The other two modes reuse pooled label or path
 * objects, tracked by a running counter, and instantiate a new one only when the pool runs out.
 */
using System.Collections.Generic;
using UnityEngine;
using static DebugTerrainNavigationPathVizualizer;

public class DebugManagerVisualisation : MonoBehaviour
{
    /// <summary>
    /// Its MeshFilter mesh is rebuilt every frame while nav-level mode is on.
    /// </summary>
    [SerializeField]
    public GameObject GOTerrainBlockVisualisation;
    /// <summary>
    /// Handed to TerrainMeshCreator together with the block and weight lists when the nav-level
    /// mesh is built.
    /// </summary>
    [SerializeField]
    public Mesh FromMesh;

    /// <summary>
    /// Filled for one mesh build and then cleared, so it never carries blocks over to the next
    /// frame.
    /// </summary>
    public List<TerrainBlock> TerrainBlocksVisualisation = new List<TerrainBlock>(10000);
    /// <summary>
    /// Kept parallel to TerrainBlocksVisualisation: the weight at index i belongs to the block at
    /// index i.
    /// </summary>
    public List<float> TerrainBlocksWeights = new List<float>(10000);

    /// <summary>
    /// Mode flags; if all three are false, Update does nothing.
    /// </summary>
    public bool IsVisualiseTerrainNavLevels0;
    public bool IsVisualizeStructureWeight;
    public bool IsVizualizePathManager;
    /// <summary>
    /// Instantiated under this transform whenever the label pool needs to grow.
    /// </summary>
    [SerializeField]
    public GameObject prefabConstructionVis;
    [SerializeField]
    public GameObject prefabTerrainNavVis;
    /// <summary>
    /// Static, so every instance reads the same value. Path mode clamps it to 0–5 for the lookup,
    /// and treats 6 as "level 5, then its parent".
    /// </summary>
    public static int PathLevel = 1;

    /// <summary>
    /// Pool of labels used in structure-weight mode; entries are hidden and reused rather than
    /// destroyed.
    /// </summary>
    [SerializeField]
    List<DebugConstructionViszualizer> DebugConstructionViszualizers = new List<DebugConstructionViszualizer>();

    /// <summary>
    /// Pool of path visualizers used in path mode; it grows the same way as the label pool.
    /// </summary>
    [SerializeField]
    List<DebugTerrainNavigationPathVizualizer> DebugTerrainNavigationPathVizualizers = new List<DebugTerrainNavigationPathVizualizer>();


    /// <summary>
    /// A miss of the ray or a missing block ends the frame early, so objects stay as the previous
    /// frame left them.
    /// </summary>
    public void Update()
    {
        if (MainManager.MainPlayer == null) { return; }

        if (!IsVisualiseTerrainNavLevels0 && !IsVisualizeStructureWeight && !IsVizualizePathManager) { return; }

        // Weights are cleared every frame, before any mode fills them.
        TerrainBlocksWeights.Clear();
        // This branch skips the label hiding done in the else branch, so labels shown before are
        // not hidden here.
        if (IsVisualiseTerrainNavLevels0)
        {
            GOTerrainBlockVisualisation.SetActive(true);

            

            // The ray only tests colliders in the player-interact layer mask.
            Ray ray = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out RaycastHit hit, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_INTERACT))
            {

                // Moving 0.1 into the surface along the reversed normal picks the block that was
                // hit, not the empty cell in front of it.
                TerrainBlock terrainBlock = TF.GetTerrainBlockByGlobalPosition(hit.point + hit.normal * -0.1f);
                // Returns from the whole Update, not just from this branch.
                if (terrainBlock == null) { return; }

                List<Vector3Int> blockIndices = TF.GetTerrainBlockIndicesInCubicVolume(terrainBlock.TerrainBlockIndex, 5);

                foreach (Vector3Int blockIndex in blockIndices)
                {
                    TerrainBlock nearbyBlock = TF.GetTerrainBlockAtIndex(blockIndex);

                    if (nearbyBlock != null && nearbyBlock.TerrainNavLevel != null)
                    {
                        // TPNL levels get weight 1 and all other levels 0.1, so they can be told
                        // apart in the built mesh.
                        TerrainBlocksWeights.Add(nearbyBlock.TerrainNavLevel.IsTPNL == true ? 1f : 0.1f);
                        TerrainBlocksVisualisation.Add(nearbyBlock);

                        // For each TPNL block, the parent chain of its nav level is logged.
                        if (nearbyBlock.TerrainNavLevel.IsTPNL == true)
                        {
                            Log.Writeln("TPNL FOUND: " + nearbyBlock.TerrainBlockIndex);

                            TerrainNavLevel down = nearbyBlock.TerrainNavLevel;

                            // At most 100 levels are logged; the loop stops earlier at the first
                            // level with no parent.
                            for (int i = 0; i < 100; i++)
                            {
                                string test = " Level: " + (i + 1) + " | " + down.TerrainNavLevelsChildren.Count + " " + down.IsTPNL;
                                Log.Writeln(test);
                                if (down.TerrainNavLevelParent == null) { break; }
                                down = down.TerrainNavLevelParent;
                            }
                        }
                    }
                }

                // The mesh is read, rebuilt through ref, and assigned back to the filter.
                Mesh mesh = GOTerrainBlockVisualisation.GetComponent<MeshFilter>().mesh;
                TerrainMeshCreator.CreateTerrainBlockMeshFromTerrainBlockList(ref mesh, TerrainBlocksVisualisation, TerrainBlocksWeights, FromMesh);
                // Clearing here, after the build, keeps the block list from growing across frames.
                TerrainBlocksVisualisation.Clear();
                GOTerrainBlockVisualisation.GetComponent<MeshFilter>().mesh = mesh;
            }
        }
        else
        {
            // Every label is hidden first; only the ones reused this frame are shown again.
            foreach (DebugConstructionViszualizer label in DebugConstructionViszualizers)
            {
                label.gameObject.SetActive(false);
            }

            if (IsVisualizeStructureWeight)
            {

                Ray ray = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out RaycastHit hit, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_INTERACT))
                {

                    TerrainBlock terrainBlock = TF.GetTerrainBlockByGlobalPosition(hit.point + hit.normal * -0.1f);
                    if (terrainBlock == null) { return; }

                    // Uses a larger volume (10) than the other two modes (5).
                    List<Vector3Int> blockIndices = TF.GetTerrainBlockIndicesInCubicVolume(terrainBlock.TerrainBlockIndex, 10);

                    // c is the next free index in the label pool. For example, three tiles of
                    // which one has a top wall use pool entries 0–3, and c ends at 4.
                    int c = 0;
                    foreach (Vector3Int blockIndex in blockIndices)
                    {
                        TerrainBlock nearbyBlock = TF.GetTerrainBlockAtIndex(blockIndex);
                        if (nearbyBlock == null) { continue; }

                        ConstructionZoneTile constructionZoneTile = MainManager.BuildingManager.BuildConstructionManager.GetConstructionZoneTileOfDict(nearbyBlock);

                        // Skips blocks with no zone tile, or with a tile that has no floor,
                        // pre-floor, top wall or bottom wall.
                        if (constructionZoneTile == null || (constructionZoneTile.BuildComponentConstructionFloor == null && constructionZoneTile.BuildComponentPreConstructionFloor == null && constructionZoneTile.ConstructionWallTileTop == null && constructionZoneTile.ConstructionWallTileBottom == null))
                        {
                            continue;
                        }

                        // Grows the pool by one when c has reached its end, so the index below is
                        // always in range.
                        if (c >= DebugConstructionViszualizers.Count)
                        {
                            DebugConstructionViszualizer viz = Instantiate(prefabConstructionVis, transform).GetComponent<DebugConstructionViszualizer>();
                            DebugConstructionViszualizers.Add(viz);

                        }

                        DebugConstructionViszualizers[c].gameObject.SetActive(true);
                        // The label sits at the top middle of the block.
                        DebugConstructionViszualizers[c].transform.position = TF.GetTerrainBlockGlobalTopMiddlePosition(nearbyBlock);
                        // Format: "BASE depth/BASE pre-depth | BC depth/BC pre-depth".
                        DebugConstructionViszualizers[c].TextValue.text = constructionZoneTile.ConstructionBASEDepth + "/" + constructionZoneTile.ConstructionBASEDepthPre + " | " + constructionZoneTile.ConstructionBCDepth + "/" + constructionZoneTile.ConstructionBCDepthPre;

                        c++;


                        // A top wall gets a second label 1.5 units higher, showing wall
                        // depth/pre-depth, and takes one more pool slot.
                        if (constructionZoneTile.ConstructionWallTileTop != null)
                        {
                            if (c >= DebugConstructionViszualizers.Count)
                            {
                                DebugConstructionViszualizer viz = Instantiate(prefabConstructionVis, transform).GetComponent<DebugConstructionViszualizer>();
                                DebugConstructionViszualizers.Add(viz);

                            }

                            DebugConstructionViszualizers[c].gameObject.SetActive(true);
                            DebugConstructionViszualizers[c].transform.position = TF.GetTerrainBlockGlobalTopMiddlePosition(nearbyBlock) + new Vector3(0f, 1.5f, 0f);
                            DebugConstructionViszualizers[c].TextValue.text =  constructionZoneTile.ConstructionBCWallDepth + "/" + constructionZoneTile.ConstructionBCWallDepthPre ;

                            c++;
                        }
                    }
                }
            }
            else if (IsVizualizePathManager)
            {
                // Path visualizers are hidden only after the ray hits, so on a miss the previous
                // frame's paths stay visible.
                Ray ray = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out RaycastHit hit, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_INTERACT))
                {

                    TerrainBlock terrainBlock = TF.GetTerrainBlockByGlobalPosition(hit.point + hit.normal * -0.1f);
                    if (terrainBlock == null) { return; }

                    List<Vector3Int> blockIndices = TF.GetTerrainBlockIndicesInCubicVolume(terrainBlock.TerrainBlockIndex, 5);

                    // Many nearby blocks share a nav level; this set makes sure each level is
                    // drawn only once.
                    HashSet<TerrainNavLevel> terrainNavLevels = new HashSet<TerrainNavLevel>();

                    foreach (DebugTerrainNavigationPathVizualizer pathViz in DebugTerrainNavigationPathVizualizers)
                    {
                        pathViz.gameObject.SetActive(false);
                    }

                    int c = 0;
                    foreach (Vector3Int blockIndex in blockIndices)
                    {
                        TerrainBlock nearbyBlock = TF.GetTerrainBlockAtIndex(blockIndex);
                        if (nearbyBlock == null) { continue; }

                        // Finds the ancestor of the block's nav level at the clamped PathLevel;
                        // blocks with no such level are skipped.
                        TerrainNavLevel ttl = TerrainNavigationManager.GetRequiredTerrainNavLeveFromLevel(Mathf.Clamp(PathLevel, 0, 5), nearbyBlock.TerrainNavLevel);

                        if (ttl == null) { continue; }
                        // Level 6 goes one step above the level-5 result.
                        if (PathLevel == 6) { ttl = ttl.TerrainNavLevelParent; }

                        // Levels already drawn this frame are skipped, so c counts distinct levels
                        // only.
                        if (terrainNavLevels.Contains(ttl)) { continue; }

                        terrainNavLevels.Add(ttl);

                        List<TerrainBlock> pathPoints = new List<TerrainBlock>();
                        // Fills pathPoints with every block of this nav level for the path mesh.
                        TerrainNavigationManager.GetAllTerrainBlocksOfNavLevel(pathPoints, ttl);

                        // Grows the visualizer pool when c has reached its end.
                        if (c >= DebugTerrainNavigationPathVizualizers.Count)
                        {
                            DebugTerrainNavigationPathVizualizer viz = Instantiate(prefabTerrainNavVis, transform).GetComponent<DebugTerrainNavigationPathVizualizer>();
                            DebugTerrainNavigationPathVizualizers.Add(viz);
                        }

                        // Label text is the ID, then the linked IDs each followed by "/", then the
                        // link count. For example, ID 7 linked to 3 and 9 gives "7", "(3/9/)", "2"
                        // on three lines.
                        string test = ttl.ID.ToString() + "\n(";
                        foreach (TerrainNavLevel linkedLevel in ttl.TerrainNavLevelLinks)
                        {
                            test += linkedLevel.ID +  "/";
                        }

                        test += ")\n" + ttl.TerrainNavLevelLinks.Count;

                        DebugTerrainNavigationPathVizualizers[c].gameObject.SetActive(true);
                        DebugTerrainNavigationPathVizualizers[c].ReInit(pathPoints, ttl.ID);
                        // The label floats 0.3 units above the level's MidPoint.
                        DebugTerrainNavigationPathVizualizers[c].TextValue.transform.position = ttl.MidPoint + new Vector3(0, 0.3f, 0);
                        DebugTerrainNavigationPathVizualizers[c].TextValue.text = test;

                        c++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Averages GlobalTopMiddlePosition over the list. For an empty list this is a zero vector
    /// divided by 0, so every component is NaN.
    /// </summary>
    Vector3 GetMidPoint(List<TerrainBlock> ts)
    {
        Vector3 p = new Vector3();

        foreach (TerrainBlock item in ts)
        {
            p += item.GlobalTopMiddlePosition;
        }
        return p / ts.Count;
    }
}
