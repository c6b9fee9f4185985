/*
 * Central holder for scene visualizers: inspector-assigned preview meshes, fixed markers for
 * terrain, power, paths and combat range, and pools of cloned artillery flight paths, path targets
 * and AI map point markers. Init hides the prefab templates and path controllers and sets up the
 * room highlight chunk. Get methods clone a template under this object and record it in a list;
 * Delete methods drop it from that list, run its own cleanup and destroy it at once. DestroyAll
 * destroys tracked artillery paths and AI map point markers and parks the fixed visualizers at the
 * origin. While the debug flag is on, LateUpdate rebuilds the AI map point markers every frame,
 * reusing pooled ones by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class VisualisationManager : MonoBehaviour
{
    #region VAR
    /// <summary>
    /// Chunk that draws the room highlight; Init sets it up with the room builder's highlight
    /// material, and DestroyAll clears it.
    /// </summary>
    public RoomZoneTileChunk RoomZoneTileChunkVisRoom = new RoomZoneTileChunk();
    #region BUILDING
    /// <summary>
    /// Preview mesh filters, set in the inspector, come in Valid and Invalid pairs, one pair per
    /// build action.
    /// </summary>
    [SerializeField]
    public MeshFilter MeshFilterBuildFoundationValid;
    [SerializeField]
    public MeshFilter MeshFilterBuildFoundationInvalid;
    [SerializeField]
    public MeshFilter MeshFilterBuildWallValid;
    [SerializeField]
    public MeshFilter MeshFilterBuildWallInvalid;
    [SerializeField]
    public MeshFilter MeshFilterBuildFenceValid;
    [SerializeField]
    public MeshFilter MeshFilterBuildFenceInvalid;
    [SerializeField]
    public MeshFilter MeshFilterPowerCableBuildValid;
    [SerializeField]
    public MeshFilter MeshFilterPowerCableBuildInvalid;
    [SerializeField]
    public MeshFilter MeshFilterBattlementBuildValid;
    [SerializeField]
    public MeshFilter MeshFilterBattlementBuildInvalid;

    /// <summary>
    /// Same pairing for destroy actions, one Valid and one Invalid filter per kind of structure
    /// removed.
    /// </summary>
    [SerializeField]
    public MeshFilter MeshFilterDestroyBuildComponentsValid;
    [SerializeField]
    public MeshFilter MeshFilterDestroyBuildComponentsInvalid;
    [SerializeField]
    public MeshFilter MeshFilterDestroyPowerCablesValid;
    [SerializeField]
    public MeshFilter MeshFilterDestroyPowerCablesInvalid;
    [SerializeField]
    public MeshFilter MeshFilterDestroyRoofRoofValid;
    [SerializeField]
    public MeshFilter MeshFilterDestroyRoofRoofInvalid;
    [SerializeField]
    public MeshFilter MeshFilterDestroyRoofBaseValid;
    [SerializeField]
    public MeshFilter MeshFilterDestroyRoofBaseInvalid;
    [SerializeField]
    public MeshFilter MeshFilterDestroyFloorValid;
    [SerializeField]
    public MeshFilter MeshFilterDestroyFloorInvalid;
    [SerializeField]
    public MeshFilter MeshFilterDestroyFenceValid;
    [SerializeField]
    public MeshFilter MeshFilterDestroyFenceInvalid;
    [SerializeField]
    public MeshFilter MeshFilterDestroyBattlementValid;
    [SerializeField]
    public MeshFilter MeshFilterDestroyBattlementInvalid;
    [SerializeField]
    public MeshFilter MeshFilterDestroyWallValid;
    [SerializeField]
    public MeshFilter MeshFilterDestroyWallInvalid;
    [SerializeField]
    public MeshFilter MeshFilterDestroyWindowFrameValid;
    [SerializeField]
    public MeshFilter MeshFilterDestroyWindowFrameInvalid;
    [SerializeField]
    public MeshFilter MeshFilterDestroyDoorFrameValid;
    [SerializeField]
    public MeshFilter MeshFilterDestroyDoorFrameInvalid;
    [SerializeField]
    public MeshFilter MeshFilterDestroyConstructionInnerValid;
    [SerializeField]
    public MeshFilter MeshFilterDestroyConstructionInnerInvalid;

    [SerializeField]
    public MeshFilter MeshFilterBuildValid;
    [SerializeField]
    public MeshFilter MeshFilterBuildInvalid;
    [SerializeField]
    public MeshFilter MeshFilterBuildDeepDrillingZone;
    [SerializeField]
    public MeshFilter MeshFilterRoofBuildValid;
    [SerializeField]
    public MeshFilter MeshFilterRoofBuildInvalid;
    [SerializeField]
    public MeshFilter MeshFilterBaseBuildValid;
    [SerializeField]
    public MeshFilter MeshFilterBaseBuildInvalid;

    [SerializeField]
    public MeshFilter MeshFilterCutTreesValid;
    [SerializeField]
    public MeshFilter MeshFilterCutTreesInvalid;
    [SerializeField]
    public MeshFilter MeshFilterCutPlantsValid;
    [SerializeField]
    public MeshFilter MeshFilterCutPlantsInvalid;
    [SerializeField]
    public MeshFilter MeshFilterHuntAnimalsValid;
    [SerializeField]
    public MeshFilter MeshFilterHuntAnimalsInvalid;
    [SerializeField]
    public MeshFilter MeshFilterMineTerrainBlocksValid;
    [SerializeField]
    public MeshFilter MeshFilterMineTerrainBlocksInvalid;
    [SerializeField]
    public MeshFilter MeshFilterTerrainZone;

    /// <summary>
    /// DestroyAll moves each of these markers, and those in the two connector lists below, to the
    /// origin instead of destroying them.
    /// </summary>
    [SerializeField]
    public List<VisualizerBuildComponentNpcJob> VisualizersBuildComponentNpcJob;

    [SerializeField]
    public List<VizualizerPowerConnector> VisualizersPowerConnectors;

    [SerializeField]
    public List<VizualizerPowerConnector> VisualizersPowerConnectorsSwitch;

    /// <summary>
    /// Init deactivates these path controllers, and DestroyAll calls SetNull on the single one and
    /// on each squad one.
    /// </summary>
    public PathTargetController PathControllerNormal;
    [SerializeField]
    public List<PathTargetController> PathControllersNormalSquad = new List<PathTargetController>();
    #endregion

    #region TERRAIN
    [SerializeField]
    public VisualizerTerrainBlock VisualizerTerrainBlockMine;

    [SerializeField]
    public VisualizerTerrainBlock VisualizerTerrainBlockMineCave;
    #endregion
    #region RESEARCH
    [SerializeField]
    public VisualizerTerrainBlock VisualizerTerrainBlock;
    [SerializeField]
    public VisualizerPowerCable VisualizerPowerCable;
    [SerializeField]
    public VisualizerTerrainBlock VisualizerTerrainBlockNpcJob;
    #endregion

    #region MILITARY
    [SerializeField]
    public VisualizerFlightPath VisualizerFlightPath;
    [SerializeField]
    public VisualizerPathTarget VisualizerPathTarget;
    [SerializeField]
    public VizualizerCombatRange VizualizerCombatRange;
    [SerializeField]
    public VisualizerFlightPath VizualizerCombatRangeFlightPath;

    /// <summary>
    /// Template for artillery flight paths, deactivated in Init; Instantiate copies that inactive
    /// state, and GetVisualizerFlightPathArtillery does not activate its clones.
    /// </summary>
    [SerializeField]
    private GameObject prefabVisualizerFlightArtillery;
    /// <summary>
    /// Every clone handed out by GetVisualizerFlightPathArtillery, kept so
    /// DeleteVisualizerFlightPathArtiller and DestroyAll can destroy it.
    /// </summary>
    [SerializeField]
    private List<VisualizerFlightPath> visualizerFlightPathsArtillery = new List<VisualizerFlightPath>();

    /// <summary>
    /// Template for path targets, also deactivated in Init; GetVisualizerPathTarget activates each
    /// clone itself.
    /// </summary>
    [SerializeField]
    private GameObject prefabVisualizerPathTarget;
    [SerializeField]
    private List<VisualizerPathTarget> visualizerPathTargets = new List<VisualizerPathTarget>();
    #endregion
    #region AIMAPPOINTS
    /// <summary>
    /// Template for AI map point markers, deactivated in Init; VizualiteAIMapPoints clones it and
    /// activates every marker it uses.
    /// </summary>
    [SerializeField]
    public GameObject prefabVisualizerAIMapPoint;
    [SerializeField]
    public VisualizerLogInfoTarget VisualizerLogInfoTarget;

    #endregion

    #region TILE
    [SerializeField]
    public VisualizerCircleLP VisualizerCircleLPBuild;
    [SerializeField]
    public GameObject PrefabVisualizerCircleLP;

    #endregion
    #region OTHER
    [SerializeField]
    public VisualizerCircleLP VisualizerCircleAGBuild;
    [SerializeField]
    public VisualizerCircleLP VisualizerCircleAGCurrent;

    [SerializeField]
    public VisualizerSprinkler VisualizerSprinklerBuild;
    [SerializeField]
    public GameObject PrefabVisualizerSprinkler;

    [SerializeField]
    public VizualizerMPControl PrefabVizualizerMPControl;
    [SerializeField]
    public VizualizerMPControl VizualizerMPControlPlayer;
    #endregion

    #endregion

    /// <summary>
    /// Runs as a coroutine: the body only executes when the enumerator is advanced, e.g. by
    /// StartCoroutine, and all work happens in that first step before the single yield.
    /// </summary>
    public IEnumerator DestroyAll()
    {
        foreach (VisualizerFlightPath v in visualizerFlightPathsArtillery)
        {
            // The component's own Destroy runs first while its GameObject still exists;
            // DestroyImmediate then removes the object this frame rather than at frame end.
            v.Destroy();
            DestroyImmediate(v.gameObject);
        }
        // Cleared after the loop, since removing items from a List during foreach throws.
        visualizerFlightPathsArtillery.Clear();
        RoomZoneTileChunkVisRoom.Clear();


        PathControllerNormal.SetNull();
        foreach (PathTargetController p in PathControllersNormalSquad)
        {
            p.SetNull();
        }
        // These fixed visualizers are kept, so they are parked at the origin rather than
        // destroyed.
        VisualizerTerrainBlockMine.transform.position = Vector3.zero;
        VisualizerTerrainBlockMineCave.transform.position = Vector3.zero;
        VisualizerTerrainBlock.transform.position = Vector3.zero;
        VisualizerPowerCable.transform.position = Vector3.zero;
        VisualizerTerrainBlockNpcJob.transform.position = Vector3.zero;

        VisualizerPathTarget.transform.position = Vector3.zero;

        VizualizerCombatRange.transform.position = Vector3.zero;
        VizualizerCombatRange.SetVisible(false);

        foreach (VisualizerBuildComponentNpcJob v in VisualizersBuildComponentNpcJob)
        {
            v.transform.position = Vector3.zero;
        }

        foreach (VizualizerPowerConnector v in VisualizersPowerConnectors)
        {
            v.transform.position = Vector3.zero;
        }

        foreach (VizualizerPowerConnector v in VisualizersPowerConnectorsSwitch)
        {
            v.transform.position = Vector3.zero;
        }

        // AI map point markers are destroyed outright; clearing the pool means the next
        // VizualiteAIMapPoints call builds new markers from index 0.
        foreach (VisualizerAIMapPoint v in aiMapPointVizualizers)
        {
            DestroyImmediate(v.gameObject);
        }
        aiMapPointVizualizers.Clear();
        yield return null;
    }

    /// <summary>
    /// Needs MainManager.BuildingManager.BuildRoomManager set, as the room chunk is parented to its
    /// transform and uses its highlight material.
    /// </summary>
    public void Init()
    {
        VisualizerFlightPath.Init();

        // SUB_VARS ROOM
        RoomZoneTileChunkVisRoom.Init(MainManager.BuildingManager.BuildRoomManager.transform,
            MainManager.BuildingManager.BuildRoomManager.MaterialRoomZoneHighLight, "VisRoomMesh");
        RoomZoneTileChunkVisRoom.RoofZoneMeshT.MeshRenderer.sortingOrder = 100;
        RoomZoneTileChunkVisRoom.IsVis = true;


        // Templates are hidden so they never render themselves; clones made from them start
        // inactive too.
        prefabVisualizerFlightArtillery.gameObject.SetActive(false);
        prefabVisualizerPathTarget.gameObject.SetActive(false);
        prefabVisualizerAIMapPoint.gameObject.SetActive(false);
        PathControllerNormal.gameObject.SetActive(false);
        foreach (PathTargetController p in PathControllersNormalSquad)
        {
            p.gameObject.SetActive(false);
        }
        PrefabVizualizerMPControl.gameObject.SetActive(false);
        VizualizerMPControlPlayer.InitPlayer();

        VisualizerCircleAGBuild.SetVisible(false);
        VisualizerCircleAGCurrent.SetVisible(false);
    }

    #region ARTILLERY
    /// <summary>
    /// Remove drops the reference first, returning false harmlessly if v was not tracked; cleanup
    /// then runs and the object is destroyed at once.
    /// </summary>
    public void DeleteVisualizerFlightPathArtiller(VisualizerFlightPath v)
    {
        visualizerFlightPathsArtillery.Remove(v);
        v.Destroy();
        DestroyImmediate(v.gameObject);
    }

    public VisualizerFlightPath GetVisualizerFlightPathArtillery()
    {
        GameObject visualizerObject = Instantiate(prefabVisualizerFlightArtillery, this.transform);
        VisualizerFlightPath visualizerFlightPath = visualizerObject.GetComponent<VisualizerFlightPath>();
        visualizerFlightPath.Init();
        visualizerFlightPathsArtillery.Add(visualizerFlightPath);
        return visualizerFlightPath;
    }
    #endregion

    #region PATH
    public void DeleteVisualizerPathTarget(VisualizerPathTarget v)
    {
        visualizerPathTargets.Remove(v);
        v.Destroy();
        DestroyImmediate(v.gameObject);
    }

    public VisualizerPathTarget GetVisualizerPathTarget()
    {
        GameObject visualizerObject = Instantiate(prefabVisualizerPathTarget, this.transform);
        VisualizerPathTarget visualizerPathTarget = visualizerObject.GetComponent<VisualizerPathTarget>();
        // Activation is needed because the template was deactivated in Init and the clone copied
        // that state.
        visualizerPathTarget.gameObject.SetActive(true);
        visualizerPathTarget.Init(true);
        visualizerPathTargets.Add(visualizerPathTarget);
        return visualizerPathTarget;
    }
    #endregion

    #region AIMAPPOINTS
    /// <summary>
    /// Marker pool matched to aiMapPoints by index: marker i shows point i, and markers past the
    /// point count stay inactive.
    /// </summary>
    public List<VisualizerAIMapPoint> aiMapPointVizualizers = new List<VisualizerAIMapPoint>();
    /// <summary>
    /// Scratch list refilled from the three point collections on each visualisation pass.
    /// </summary>
    private List<AIMapPoint> aiMapPoints = new List<AIMapPoint>();

    /// <summary>
    /// Stores the flag globally, which also switches LateUpdate's per-frame rebuild on or off, and
    /// shows or hides the markers already pooled.
    /// </summary>
    public void SetAIMapPointVizualizersEnabled(bool isEnabled)
    {
        DebugSettings.IS_SHOW_AIMAPPOINTS = isEnabled;
        foreach (VisualizerAIMapPoint v in aiMapPointVizualizers)
        {
            v.gameObject.SetActive(DebugSettings.IS_SHOW_AIMAPPOINTS);
        }
    }


    /// <summary>
    /// LateUpdate runs after every Update of the frame, so markers reflect changes made there.
    /// </summary>
    public void LateUpdate()
    {
        if (DebugSettings.IS_SHOW_AIMAPPOINTS)
        {
            VizualiteAIMapPoints();
        }
    }

    /// <summary>
    /// Worked case: 3 start, 5 default and 2 siege points give 10 entries; with 7 pooled markers,
    /// indices 0 to 6 are reused and 3 are instantiated. If the next frame has 4 points, markers 4
    /// to 9 stay hidden but remain in the pool.
    /// </summary>
    private void VizualiteAIMapPoints()
    {
        // Marker order follows Start, then Default, then Siege, each in its collection's
        // enumeration order.
        aiMapPoints.Clear();
        foreach (var v in AIMapPointStructureManager.AIMapPointsStart)
        {
            aiMapPoints.Add(v.Value);
        }
        foreach (var v in AIMapPointStructureManager.AIMapPointsDefault)
        {
            aiMapPoints.Add(v.Value);
        }
        foreach (var v in AIMapPointStructureManager.AIMapPointsSiege)
        {
            aiMapPoints.Add(v.Value);
        }

        // Hiding every marker first is what keeps surplus markers from an earlier, larger frame
        // out of view.
        foreach (VisualizerAIMapPoint v in aiMapPointVizualizers)
        {
            v.gameObject.SetActive(false);
        }

        for (int i = 0; i < aiMapPoints.Count; i++)
        {
            AIMapPoint aiMapPoint = aiMapPoints[i];
            VisualizerAIMapPoint viz = null;
            if (i < aiMapPointVizualizers.Count)
            {
                viz = aiMapPointVizualizers[i];
            }
            else
            {
                // The template is read through MainManager.VisualisationManager, not this
                // instance's field, and the clone is spawned at the block's top middle before
                // being parented here.
                GameObject visualizerObject = Instantiate(MainManager.VisualisationManager.prefabVisualizerAIMapPoint,
                                             TF.GetTerrainBlockGlobalTopMiddlePosition(aiMapPoint.TerrainBlock),
                                             Quaternion.identity);
                viz = visualizerObject.GetComponent<VisualizerAIMapPoint>();
                viz.transform.SetParent(this.transform);
                aiMapPointVizualizers.Add(viz);
            }
            viz.gameObject.SetActive(true);
            viz.ReInit(aiMapPoint);
            // Position and ReInit are applied on every pass because a reused marker may have shown
            // a different point last frame.
            viz.transform.position = TF.GetTerrainBlockGlobalTopMiddlePosition(aiMapPoint.TerrainBlock);
            viz.LateUpdateVizualizer();
        }
    }
    #endregion
}
