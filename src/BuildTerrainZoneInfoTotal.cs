/*
 * Holds the state of a terrain zone being laid out in build mode: the blocks between a start and
 * an end block, one build entry per block, and the lines for the construction info panel.
 * RecalculateTerrainBlockArea fills TerrainBlockArea, and RecalculateBuildTerrainZoneInfoSingle
 * then rebuilds BuildTerrainZoneInfosSingle from it, so the two must run in that order after the
 * area changes. The entries start out invalid. CreateInfoMsg counts the valid ones against an
 * existing zone's block count to build the panel text. Init copies the shared mesh filter and
 * owner id. CreateMesh and Clear pass this object to the build-mode zone mesh creator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildTerrainZoneInfoTotal
{
    public TerrainZone.TYPE Type;
    public PlayerTerrainZoneController.CREATE_MODE CreateMode;
    public int OwnerID;
    public int NTIdentityIDTerrainZone;
    public MeshFilter MeshFilterTerrainZone;
    public Vector3Int Area;
    public List<TerrainBlock> TerrainBlockArea;
    public List<BuildTerrainZoneInfoSingle> BuildTerrainZoneInfosSingle;

    /// <summary>
    /// Reused message list that CreateInfoMsg clears and refills each time before handing it to the
    /// info panel.
    /// </summary>
    private List<string> infoMsgMsgsFound;
    /// <summary>
    /// Projected block count from the last full CreateInfoMsg pass, used to skip rebuilding when
    /// the count has not changed.
    /// </summary>
    private int lastJobsCount;


    public BuildTerrainZoneInfoTotal()
    {
        Area = Vector3Int.zero;
        // Capacity of 256 is preallocated so typical areas fill without the list growing.
        TerrainBlockArea = new List<TerrainBlock>(256);
        BuildTerrainZoneInfosSingle = new List<BuildTerrainZoneInfoSingle>();
        infoMsgMsgsFound = new List<string>();
    }

    public void Init()
    {
        MeshFilterTerrainZone = MainManager.VisualisationManager.MeshFilterTerrainZone;
        OwnerID = NTSettings.MAIN_OWNER_ID;
    }

    public void ReInit(PlayerTerrainZoneController.CREATE_MODE createMode)
    {
        CreateMode = createMode;
    }


    public void RecalculateTerrainBlockArea(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockEnd)
    {
        // Area is reset to 1x0x1 before the null check, so a null start block leaves an empty
        // block list with that area.
        Area = new Vector3Int(1, 0, 1);
        TerrainBlockArea.Clear();

        if (terrainBlockStart == null)
        {
            return;
        }

        // The call fills TerrainBlockArea in place and returns the new area size.
        Area = TF.RecalculateTerrainBlocksZoneArea(TerrainBlockArea, terrainBlockStart, terrainBlockEnd, 10, 10, null);
    }

    public void RecalculateBuildTerrainZoneInfoSingle()
    {
        // Each entry starts invalid and green, lifted 0.001 on y, so GetNewJobsCount and
        // IsAnyValid report nothing until entries are marked valid.
        BuildTerrainZoneInfosSingle.Clear();
        foreach (TerrainBlock terrainBlock in TerrainBlockArea)
        {
            BuildTerrainZoneInfosSingle.Add(new BuildTerrainZoneInfoSingle()
            {
                TerrainBlock = terrainBlock,
                IsValid = false,
                OffSet = new Vector3(0, 0.001f, 0),
                Color = Color.green
            });
        }
    }

    public void CreateInfoMsg(bool isAlwaysCreating)
    {
        infoMsgMsgsFound.Clear();

        // The two fixed hints go in first, so a border message inserted at index 0 ends up ahead
        // of them.
        infoMsgMsgsFound.Add(TKeySpriteDecoder.EXEND_ZONE);
        infoMsgMsgsFound.Add(TKeySpriteDecoder.X_TO_DELETE);

        TryCreateMapBorderMsg();

        TerrainZone terrainZone = NTIdentityManager.GetObjectAs<TerrainZone>(NTIdentityIDTerrainZone);
        // With no existing zone, the panel shows only the hints and any border message, and
        // lastJobsCount is left unchanged.
        if (terrainZone == null)
        {
            MainManager.UIManager.UIContructionInfoPanelScript.ReInitTitle(GetMsgByType(), UIManager.POSITION_CONSTRUCTION_INFO_ZONES, infoMsgMsgsFound);
            return;
        }

        // Holding X turns the valid count negative, as blocks to remove. For example, a zone of 40
        // blocks with 12 valid entries gives 28 with X held and 52 without.
        int lastDirCount = (MainInputManager.IS_X_PRESSED ? -1 : 1) * GetNewJobsCount(); 
        int newJobCount = terrainZone.TerrainBlockZoneAreaDict.Count + lastDirCount;
        // When the count is unchanged and not above the warning threshold, only the title is
        // refreshed, unless the caller forces a full rebuild with isAlwaysCreating; above it the
        // max-count warning is added again to the cleared list.
        if (lastJobsCount == newJobCount && isAlwaysCreating == false && newJobCount <= Settings.MAX_ZONETILES_ITEMS * Settings.MAX_JOBS_SHOW_MODIFIER)
        {
            MainManager.UIManager.UIContructionInfoPanelScript.ReInitTitle(GetMsgByType(), UIManager.POSITION_CONSTRUCTION_INFO_ZONES, infoMsgMsgsFound);
            return;
        }
        lastJobsCount = newJobCount;

        float maxJobShow = Settings.MAX_ZONETILES_ITEMS * Settings.MAX_JOBS_SHOW_MODIFIER;
        if (newJobCount > maxJobShow)
        {
            // The gradient input grows with the overshoot past the display threshold. For example,
            // with MAX_ZONETILES_ITEMS 100 and a threshold of 80, a count of 90 gives 10 / 20 =
            // 0.5.
            Color invalidMsgColor = MainManager.Constants.GETTEXTGRADINVALID((newJobCount - maxJobShow) / (Settings.MAX_ZONETILES_ITEMS - maxJobShow));
            infoMsgMsgsFound.Add("<color=#" + ColorUtility.ToHtmlStringRGBA(invalidMsgColor) + ">"
                + LanguageManager.GetEntryAndReplaceValues("ui_main_action_zonetiles_warn_max_count", new string[] { newJobCount + "/" + Settings.MAX_ZONETILES_ITEMS })
                + "</color>");
        }

        MainManager.UIManager.UIContructionInfoPanelScript.ReInitTitle(GetMsgByType(), UIManager.POSITION_CONSTRUCTION_INFO_ZONES, infoMsgMsgsFound);
    }

    private string GetMsgByType()
    {
        // Only NULL, PLANTS and TRADE have titles; any other type falls back to Settings.UNKNOWN.
        if (Type == TerrainZone.TYPE.NULL)
        {
            return LanguageManager.GetEntry("ui_main_action_zones_itemzones_button_title");
        }
        else if (Type == TerrainZone.TYPE.PLANTS)
        {
            return LanguageManager.GetEntry("ui_main_action_zones_plantzones_button_title");
        }
        else if (Type == TerrainZone.TYPE.TRADE)
        {
            return LanguageManager.GetEntry("ui_main_action_zones_tradezones_button_title");
        }
        else
        {
            return Settings.UNKNOWN;
        }
    }

    private void TryCreateMapBorderMsg()
    {
        foreach (TerrainBlock terrainBlock in TerrainBlockArea)
        {
            // A null block counts as outside the map. Each such block calls BIC.Add once, so a
            // large off-map area adds many reasons.
            if (terrainBlock == null
                || TF.IsOutSideBorder(terrainBlock.TerrainBlockIndex))
            {
                BIC.Add(BIC.BUILD_INVALID_REASON.MAP_BORDER);
            }
        }
        // Only the first entry in BIC.BICS is turned into a message, whichever call added it.
        if (BIC.BICS.Count != 0)
        {
            infoMsgMsgsFound.Insert(0, PlayerBuildController.CreateBuildInvalidMsg(BIC.BICS[0]));
        }
    }

    private int GetNewJobsCount()
    {
        // Counts the same valid entries that IsAnyValid checks, but walks the whole list instead
        // of stopping at the first.
        int buildableCount = 0;
        foreach (BuildTerrainZoneInfoSingle buildTerrainZoneInfoSingle in BuildTerrainZoneInfosSingle)
        {
            if (buildTerrainZoneInfoSingle.IsValid)
            {
                buildableCount++;
            }
        }
        return buildableCount;
    }

    public void CreateMesh()
    {
        TerrainMeshCreator.CreateTerrainZoneMeshBuildMode(this, MainManager.BuildingManager.BuildRoofManager.MeshPlanesInfoRoofZoneTile);
    }

    public bool IsAnyValid()
    {
        foreach (BuildTerrainZoneInfoSingle buildTerrainZoneInfoSingle in BuildTerrainZoneInfosSingle)
        {
            if (buildTerrainZoneInfoSingle.IsValid)
            {
                return true;
            }
        }
        return false;
    }

    public void Clear()
    {
        // Area and lastJobsCount are left as they were. Only the two lists are emptied before the
        // mesh is rebuilt from the now-empty state.
        TerrainBlockArea.Clear();
        BuildTerrainZoneInfosSingle.Clear();
        TerrainMeshCreator.CreateTerrainZoneMeshBuildMode(this, MainManager.BuildingManager.BuildRoofManager.MeshPlanesInfoRoofZoneTile);
    }
}
