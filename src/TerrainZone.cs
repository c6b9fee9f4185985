using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every zone drawn on the terrain (stockpile, trade, farm, visualizer): the blocks it
/// covers with one slot each, its fill and border meshes, name, owner identity, priority and
/// forbid state. Subclasses decide what a slot holds and how slots are torn down.
/// </summary>
public abstract class TerrainZone : MonoBehaviour
{
    public enum TYPE
    {
        NULL,
        ITEMS,
        PLANTS,
        TRADE
    }

    /// <summary>
    /// The zone quad floats this far above the top of its blocks.
    /// </summary>
    public const float TERRAINZONE_HEIGHT = 0.02f;

    /// <summary>
    /// One flat quad on the top face of a block (same corner order as the top face of
    /// TerrainBlock.VERTICES), with its normals, UVs and two triangles.
    /// </summary>
    public static Vector3[] VERTICES = new Vector3[]
    {
        new Vector3(0, 0, 0),
        new Vector3(0, 0, 1),
        new Vector3(1, 0, 1),
        new Vector3(1, 0, 0),
    };

    public static Vector3[] NORMALS = new Vector3[]
    {
        new Vector3(0, 1, 0),
        new Vector3(0, 1, 0),
        new Vector3(0, 1, 0),
        new Vector3(0, 1, 0),
    };

    public static Vector2[] UVS = new Vector2[]
    {
        new Vector2(0, 0),
        new Vector2(0, 1),
        new Vector2(1, 1),
        new Vector2(1, 0),
    };

    public static int[] INDICES = new int[]
    {
        0, 1, 2,
        0, 2, 3
    };

    [SerializeField] public TerrainZoneMeshInfo TerrainZoneMeshInfo = new TerrainZoneMeshInfo();
    [SerializeField] public float BorderWidth = 0.1f;
    [SerializeField] public float BorderSelectedHeight = 0.25f;
    [SerializeField] public float BorderSelectedNormalInDist = 0.05f;

    public NTIdentity NTIdentity;
    public TYPE Type;
    public string Name;
    public string KeyTitle;

    public Dictionary<TerrainBlock, TerrainZoneSlot> TerrainBlockZoneAreaDict = new Dictionary<TerrainBlock, TerrainZoneSlot>();

    public BCMPriorityController BCMPriorityController = new BCMPriorityController();
    public BCMForbidController BCMForbidController = new BCMForbidController();
    public UIIconFuelRequiredPanelScript UIIconFuelRequiredPanelScript;

    /// <summary>
    /// Mean of the block top middles, and the farthest block top middle from it; set by
    /// RecalculateMeshAndIds.
    /// </summary>
    public Vector3 MiddlePoint;
    public float RangeFromMiddle;

    public bool IsDestroyed;

    private bool isWFSV;

    /// <summary>
    /// Static scratch lists: a returned list is overwritten by the next call on any zone.
    /// </summary>
    private static List<TerrainBlock> terrainBlocksSL = new List<TerrainBlock>(256);
    private static List<TerrainZonePlantSlot> terrainZonePlantSlotsSL = new List<TerrainZonePlantSlot>(256);
    private static Queue<TerrainBlock> sectionQueue = new Queue<TerrainBlock>(256);
    private static HashSet<TerrainBlock> sectionVisited = new HashSet<TerrainBlock>();

    public virtual void Init(List<TerrainBlock> terrainBlocksZoneArea, long timeStamp)
    {
        TerrainZoneMeshInfo.Init();
        BCMPriorityController.Init(this);

        AddTerrainBlocksToTerrainZoneAreaDict(terrainBlocksZoneArea, timeStamp);
        RecalculateMeshAndIds();
    }

    public void Extend(List<TerrainBlock> terrainBlocksZoneArea, long timeStamp)
    {
        AddTerrainBlocksToTerrainZoneAreaDict(terrainBlocksZoneArea, timeStamp);
        RecalculateMeshAndIds();
    }

    protected abstract void AddTerrainBlocksToTerrainZoneAreaDict(List<TerrainBlock> terrainBlocksZoneArea, long timeStamp);

    protected abstract void DestroyTerrainZoneOnTerrainBlocks(List<TerrainBlock> terrainBlocks, long timeStamp);

    public abstract void DestroyTerrainZoneSlot(TerrainBlock terrainBlock, long timeStamp);

    public abstract void DestroyTerrainZone(long timeStamp);

    /// <summary>
    /// Called after the borders were rebuilt, so subclasses can move what hangs on MiddlePoint.
    /// </summary>
    protected virtual void OnRecaluclateZoneBorder()
    {
    }

    /// <summary>
    /// Rebuilds middle point, section IDs (4-connected groups of blocks), the fill mesh and the
    /// border meshes from the current block dictionary.
    /// </summary>
    public void RecalculateMeshAndIds()
    {
        List<TerrainBlock> terrainBlocks = GetTerrainZoneTerrainBlocksListSL();

        RecalculateMiddlePoint(terrainBlocks);
        RecalculateSectionIds(terrainBlocks);

        if (TerrainZoneMeshInfo.MeshFilterZone != null)
        {
            Mesh meshZone = TerrainZoneMeshInfo.MeshFilterZone.sharedMesh;
            TerrainMeshCreator.CreateMeshForZoneFromTerrainBlocks(terrainBlocks, ref meshZone);
            TerrainZoneMeshInfo.MeshFilterZone.sharedMesh = meshZone;
        }

        TerrainZoneBorderCreator.RecalculateTerrainZoneBorders(this, BorderWidth, BorderSelectedHeight, BorderSelectedNormalInDist);

        OnRecaluclateZoneBorder();
    }

    private void RecalculateMiddlePoint(List<TerrainBlock> terrainBlocks)
    {
        if (terrainBlocks.Count == 0) return;

        Vector3 sum = Vector3.zero;
        foreach (TerrainBlock terrainBlock in terrainBlocks)
        {
            sum += TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock);
        }
        MiddlePoint = sum / terrainBlocks.Count;

        float range = 0f;
        foreach (TerrainBlock terrainBlock in terrainBlocks)
        {
            range = Mathf.Max(range, Vector3.Distance(MiddlePoint, TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock)));
        }
        RangeFromMiddle = range;
    }

    /// <summary>
    /// Blocks reachable from each other over right/left/front/back neighbours inside the zone
    /// share one SectionID, numbered from 0.
    /// </summary>
    private void RecalculateSectionIds(List<TerrainBlock> terrainBlocks)
    {
        sectionVisited.Clear();
        int sectionID = 0;

        foreach (TerrainBlock start in terrainBlocks)
        {
            if (sectionVisited.Contains(start)) continue;

            sectionVisited.Add(start);
            sectionQueue.Enqueue(start);
            while (sectionQueue.Count != 0)
            {
                TerrainBlock terrainBlock = sectionQueue.Dequeue();
                TerrainZoneSlot slot = TerrainBlockZoneAreaDict[terrainBlock];
                if (slot != null) slot.SectionID = sectionID;

                EnqueueSectionNeighbour(TF.TerrainBlockRightBlock(terrainBlock));
                EnqueueSectionNeighbour(TF.TerrainBlockLeftBlock(terrainBlock));
                EnqueueSectionNeighbour(TF.TerrainBlockFrontBlock(terrainBlock));
                EnqueueSectionNeighbour(TF.TerrainBlockBackBlock(terrainBlock));
            }
            sectionID++;
        }

        sectionVisited.Clear();
    }

    private void EnqueueSectionNeighbour(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null || sectionVisited.Contains(terrainBlock) || !TerrainBlockZoneAreaDict.ContainsKey(terrainBlock)) return;

        sectionVisited.Add(terrainBlock);
        sectionQueue.Enqueue(terrainBlock);
    }

    public List<TerrainBlock> GetTerrainZoneTerrainBlocksListSL()
    {
        terrainBlocksSL.Clear();
        terrainBlocksSL.AddRange(TerrainBlockZoneAreaDict.Keys);
        return terrainBlocksSL;
    }

    /// <summary>
    /// The zone's slots nearest to its middle point first (TempDistance holds the squared distance).
    /// </summary>
    public static List<TerrainZonePlantSlot> GetSortedTerrainZoneSlots(TerrainZonePlants terrainZonePlants)
    {
        terrainZonePlantSlotsSL.Clear();
        foreach (KeyValuePair<TerrainBlock, TerrainZoneSlot> keyValue in terrainZonePlants.TerrainBlockZoneAreaDict)
        {
            TerrainZonePlantSlot slot = (TerrainZonePlantSlot)keyValue.Value;
            slot.TempDistance = Vector3.SqrMagnitude(TF.GetTerrainBlockGlobalTopMiddlePosition(keyValue.Key) - terrainZonePlants.MiddlePoint);
            terrainZonePlantSlotsSL.Add(slot);
        }
        terrainZonePlantSlotsSL.Sort((a, b) => a.TempDistance.CompareTo(b.TempDistance));
        return terrainZonePlantSlotsSL;
    }

    public void SetSelected(bool isSelected)
    {
        if (TerrainZoneMeshInfo.MeshRendererBorderSelected == null) return;

        TerrainZoneMeshInfo.MeshRendererBorderSelected.enabled = isSelected && TerrainZoneMeshInfo.IsVisiblee;
    }

    public void SetVisible(bool isVisible)
    {
        if (TerrainZoneMeshInfo.MeshRendererZone == null) return;

        TerrainZoneMeshInfo.SetVisible(isVisible);
    }

    public virtual void DestroyAll()
    {
        if (TerrainZoneMeshInfo.MeshFilterZone == null) return;

        TerrainZoneMeshInfo.DestroyAll();
    }

    public bool IsWFSV()
    {
        return isWFSV;
    }

    public void SetIsWFSV(bool isWaiting)
    {
        isWFSV = isWaiting;
    }

    #region Forbid

    /// <summary>
    /// The client flips forbid locally, queues the new value for sync and applies it at once.
    /// </summary>
    public void SendNTUpdateStateBuildForbidModuleClient()
    {
        NTS_StateUpdateBuildForbidModule nts = new NTS_StateUpdateBuildForbidModule();
        nts.NTIdentityIDBuildComponent = NTIdentity.ID;
        nts.IsForbid = !BCMForbidController.IsForbid;

        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildForbidModule.AddStateUpdate(NTIdentity.ID, nts);
        NTUpdateStateBuildForbidModule(nts);
    }

    public void NTUpdateStateBuildForbidModule(NTS_StateUpdateBuildForbidModule nts)
    {
        BCMForbidController.IsForbid = nts.IsForbid;
        if (UIIconFuelRequiredPanelScript != null)
        {
            UIIconFuelRequiredPanelScript.SetIsForbid(BCMForbidController.IsForbid);
        }

        PlayerTerrainZoneController.TryReInitTerrainZoneOpen(this);
        MainManager.UIManager.UIPriorityStatsPanelScript.TryUpdateZones(this);

        // Only the server drops the jobs that work on a now forbidden zone.
        if (NTSettings.IsServer())
        {
            NpcJobManager.CheckAllJobsValidServer();
            NpcJobManager.ExecuteNpcJobFinishControllerServer();
        }
    }

    #endregion
}
