/*
 * A planting zone: a set of terrain blocks, each wrapped in a TerrainZonePlantSlot, plus the one
 * plant item the zone should grow and a seeding priority flag. Slots are created in
 * AddTerrainBlocksToTerrainZoneAreaDict when the base Init adds blocks, and removed in
 * DestroyTerrainZoneSlot, which keeps TerrainBlockZoneAreaDict and plant links in step. Changing
 * the allowed plant goes client send, server apply and broadcast, client apply, guarded by the
 * IsWFSV flag; the seeding flag goes through a state-update controller instead. NPC job code asks
 * it for the next slot to prepare or harvest, skipping sections found unreachable, and UI code
 * reads its plant counts and timers.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainZonePlants : TerrainZone
{
    public static int SID = 1;

    public bool IsPriorizeSeeding;

    /// <summary>
    /// Static scratch list shared by all zones; it holds the saved blocks only for the duration of
    /// one Load call.
    /// </summary>
    private static List<TerrainBlock> terrainBlocksLoad = new List<TerrainBlock>();

    /// <summary>
    /// Static buffer returned by GetAllTerrainPlantsOnMe; shared across all zones, so each call
    /// overwrites the list any earlier caller received.
    /// </summary>
    private static List<TerrainPlant> terrainPlantsOnMe = new List<TerrainPlant>();

    /// <summary>
    /// Section IDs already found unreachable during one slot search; cleared at the start of each
    /// TryGet...NTCoop call.
    /// </summary>
    private List<int> FoundedSectionIds = new List<int>(16);

    public ItemTerrainPlant ItemTerrainPlantAllowed { get; set; }

    /// <summary>
    /// The allowed plant is cleared before base.Init adds the blocks, so newly created slots skip
    /// the progress ReInit in AddTerrainBlocksToTerrainZoneAreaDict.
    /// </summary>
    public override void Init(List<TerrainBlock> terrainBlocksZoneArea, long timeStamp)
    {
        UIIconFuelRequiredPanelScript = MainManager.UIManager.UIIconsOverviewPanel.CreateUIIconFuelRequiredPanelScript();
        UIIconFuelRequiredPanelScript.Init(this);

        ItemTerrainPlantAllowed = null;

        base.Init(terrainBlocksZoneArea, timeStamp);
    }

    /// <summary>
    /// Order matters: identity and controllers first, then Init builds the slots from the saved
    /// blocks, then the allowed plant is restored, and only then are per-slot progress controllers
    /// loaded, since they need the slots to exist.
    /// </summary>
    public void Load(SaveTerrainZonePlants save)
    {
        Name = save.Name;
        Type = save.Type;

        NTIdentity = NTIdentityManager.LoadNTIdentiy(save.SaveNTIdentity, this);

        BCMPriorityController.Load(save.SaveBCMPriorityController, this);
        BCMForbidController.Load(save.SaveBCMForbidController);

        terrainBlocksLoad.Clear();
        for (int i = 0; i < save.SaveTerrainZonePlantSlots.Length; i++)
        {
            terrainBlocksLoad.Add(NTIdentityManager.GetObjectAs<TerrainBlock>(save.SaveTerrainZonePlantSlots[i].TerrainBlock));
        }
        // Timestamp 0 is passed because the real progress state is loaded from the save right
        // after.
        Init(terrainBlocksLoad, 0);

        // -1 in the save means no allowed plant.
        ItemTerrainPlantAllowed = (save.ItemAllowedPlantID == -1 ? null : ItemDataBase.GetItemByID<ItemTerrainPlant>(save.ItemAllowedPlantID));

        IsPriorizeSeeding = save.IsPriorizeSeeding;

        // Looks each saved block up in the dictionary Init just filled; a block that resolves to
        // no key there throws KeyNotFoundException.
        for (int i = 0; i < save.SaveTerrainZonePlantSlots.Length; i++)
        {
            TerrainZonePlantSlot terrainZonePlantSlot = (TerrainZonePlantSlot)TerrainBlockZoneAreaDict[NTIdentityManager.GetObjectAs<TerrainBlock>(save.SaveTerrainZonePlantSlots[i].TerrainBlock)];
            terrainZonePlantSlot.NTProgressController.Load(save.SaveTerrainZonePlantSlots[i].SaveNTProgressController);
        }

        foreach (TerrainBlock terrainBlock in terrainBlocksLoad)
        {
            TerrainGrassManager.TryRemoveTerrainGrassBuildComponent(terrainBlock);
        }

        if (UIIconFuelRequiredPanelScript != null)
        {
            UIIconFuelRequiredPanelScript.SetIsForbid(BCMForbidController.IsForbid);
        }
    }

    /// <summary>
    /// The slot array is sized to the dictionary count, so the index walk below fills it exactly,
    /// in dictionary enumeration order.
    /// </summary>
    public SaveTerrainZonePlants Save()
    {
        SaveTerrainZonePlants save = new SaveTerrainZonePlants()
        {
            Name = Name,
            Type = Type,
            SaveNTIdentity = NTIdentityManager.ConvertToSaveNTIdentity(NTIdentity),
            SaveTerrainZonePlantSlots = new SaveTerrainZonePlantSlot[TerrainBlockZoneAreaDict.Count],
            ItemAllowedPlantID = (ItemTerrainPlantAllowed == null ? -1 : ItemTerrainPlantAllowed.PSIItem.ID),
            IsPriorizeSeeding = IsPriorizeSeeding,
            SaveBCMPriorityController = BCMPriorityController.Save(),
            SaveBCMForbidController = BCMForbidController.Save()
        };

        int index = 0;
        foreach (KeyValuePair<TerrainBlock, TerrainZoneSlot> keyValue in TerrainBlockZoneAreaDict)
        {
            TerrainZonePlantSlot terrainZonePlantSlot = (TerrainZonePlantSlot)keyValue.Value;

            save.SaveTerrainZonePlantSlots[index++] = new SaveTerrainZonePlantSlot()
            {
                TerrainBlock = NTIdentityManager.GetTerrainBlockNTID(keyValue.Key),
                SaveNTProgressController = terrainZonePlantSlot.NTProgressController.Save()
            };
        }

        return save;
    }

    /// <summary>
    /// Builds one slot per block, linked back to this zone. Dictionary.Add throws if a block is
    /// already in the zone or listed twice.
    /// </summary>
    protected override void AddTerrainBlocksToTerrainZoneAreaDict(List<TerrainBlock> terrainBlocksZoneArea, long timeStamp)
    {
        foreach (TerrainBlock terrainBlock in terrainBlocksZoneArea)
        {
            TerrainZonePlantSlot terrainZonePlantSlot = new TerrainZonePlantSlot();

            terrainZonePlantSlot.TerrainZonePlants = this;
            terrainZonePlantSlot.TerrainBlock = terrainBlock;
            // Progress is only primed when a plant is already allowed; otherwise the controller
            // stays as constructed.
            if (ItemTerrainPlantAllowed != null)
            {
                terrainZonePlantSlot.NTProgressController.ReInit(ItemTerrainPlantAllowed.PSITerrainPlant.TimePrepare);
            }

            TerrainPlantManager.TryLinkTerrainZoneItemSlotWithTerrainPlant(terrainZonePlantSlot, true);
            // Reads slot.TerrainPlant as left by the link call on the line above, so these two
            // calls must stay in this order.
            TerrainPlantManager.TrySetUpTerrainPlantGoundAndMesh(terrainZonePlantSlot.TerrainPlant, true);

            TerrainBlockZoneAreaDict.Add(terrainBlock, terrainZonePlantSlot);
        }
    }

    protected override void OnRecaluclateZoneBorder()
    {
        if (UIIconFuelRequiredPanelScript)
        {
            // Places the fuel icon one unit above the zone's middle point each time the border is
            // recalculated.
            UIIconFuelRequiredPanelScript.ReInitLinkedPosition(MiddlePoint + new Vector3(0, 1, 0));
        }
    }

    /// <summary>
    /// Each slot is removed first and the mesh and IDs are recalculated once for the whole batch.
    /// </summary>
    protected override void DestroyTerrainZoneOnTerrainBlocks(List<TerrainBlock> terrainBlocks, long timeStamp)
    {
        foreach (TerrainBlock terrainBlock in terrainBlocks)
        {
            DestroyTerrainZoneSlot(terrainBlock, timeStamp);
        }

        RecalculateMeshAndIds();
    }

    /// <summary>
    /// Teardown runs in reverse of creation: the slot is flagged destroyed first so job targets
    /// still holding it see IsDestroyed, then the plant's ground and mesh are reset, the link is
    /// removed and the entry dropped. A block not in the zone is ignored.
    /// </summary>
    public override void DestroyTerrainZoneSlot(TerrainBlock terrainBlock, long timeStamp)
    {
        if (TerrainBlockZoneAreaDict.ContainsKey(terrainBlock))
        {
            TerrainZonePlantSlot terrainZonePlantSlot = (TerrainZonePlantSlot)TerrainBlockZoneAreaDict[terrainBlock];

            terrainZonePlantSlot.DestroyTerrainZonePlantSlot();

            TerrainPlantManager.TrySetUpTerrainPlantGoundAndMesh(terrainZonePlantSlot.TerrainPlant, false);
            TerrainPlantManager.TryLinkTerrainZoneItemSlotWithTerrainPlant(terrainZonePlantSlot, false);

            TerrainBlockZoneAreaDict.Remove(terrainBlock);
        }
    }

    public override void DestroyTerrainZone(long timeStamp)
    {
        // Works on a copy of the block list, so removals during the loop do not alter the sequence
        // being looped over.
        List<TerrainBlock> terrainBlocks = new List<TerrainBlock>(GetTerrainZoneTerrainBlocksListSL());
        DestroyTerrainZoneOnTerrainBlocks(terrainBlocks, timeStamp);

        if (this.UIIconFuelRequiredPanelScript != null)
        {
            MainManager.UIManager.UIIconsOverviewPanel.DestroyUIIconFuelRequiredPanelScript(this.UIIconFuelRequiredPanelScript);
        }
    }

    /// <summary>
    /// Only the first entry is evaluated (the loop breaks) and its result sets visibility for the
    /// whole zone; an empty zone changes nothing. Visible when the roof is visible, or the block is
    /// active and its chunk's y index is not above the cave transparency layer. E.g. cave layer 2
    /// with chunk y 3 gives 2 &lt; 3, negated to false, so it is hidden unless the roof is visible.
    /// </summary>
    public void ResetTransparency()
    {
        foreach (KeyValuePair<TerrainBlock, TerrainZoneSlot> keyValue in TerrainBlockZoneAreaDict)
        {
            BUILD_TRANSPARENT_MODE buildTransparentMode = TransparentLayerManager.GetBuildTransparentMode(keyValue.Key);
            int currentTransparentCaveLayer = TransparentLayerManager.CAVE_TRANSPARENT_LAYER;

            bool isVisible = (TransparentLayerManager.IsRoofVisible(buildTransparentMode) || (keyValue.Key.IsActive && !(currentTransparentCaveLayer < keyValue.Key.TerrainChunk3Y.TerrainChunkIndex.y)));

            SetVisible(isVisible);

            break;
        }
    }

    #region TERRAIN ZONE NT

    /// <summary>
    /// Ignored while IsWFSV is set; the flag is raised before sending and cleared by
    /// NTSetPlantServer or NTSetPlantClient when the change is applied.
    /// </summary>
    public void NTSendSetPlant(ItemTerrainPlant itemTerrainPlant)
    {
        if (IsWFSV()) { return; }
        SetIsWFSV(true);

        NTS_TerrainZonePlantsSetPlant nts = new NTS_TerrainZonePlantsSetPlant()
        {
            NTIdentityIdZone = NTIdentity.ID,

            ItemID = itemTerrainPlant.PSIItem.ID
        };

        MainManager.NetworkMainManager.NetworkTerrainZoneManager.SendSetPlantClient(nts);

        MainManager.MainPlayer.PlayerZoneController.TryResetUI(this);
    }

    /// <summary>
    /// Server side: clears the flag, stamps the message with server game time, applies it, then
    /// broadcasts the same stamped message to clients.
    /// </summary>
    public bool NTSetPlantServer(NTS_TerrainZonePlantsSetPlant nts)
    {
        SetIsWFSV(false);

        nts.TimeStamp = NTTimeManager.NTTimeGame;

        NTSetPlant(nts);

        MainManager.NetworkMainManager.NetworkTerrainZoneManager.SendSetPlantServer(nts);

        MainManager.MainPlayer.PlayerZoneController.TryResetUI(this);

        return true;
    }

    /// <summary>
    /// Client side applies the server's message as received, reusing the server timestamp so
    /// progress restarts at the same moment everywhere.
    /// </summary>
    public void NTSetPlantClient(NTS_TerrainZonePlantsSetPlant nts)
    {
        SetIsWFSV(false);

        NTSetPlant(nts);

        MainManager.MainPlayer.PlayerZoneController.TryResetUI(this);
    }

    /// <summary>
    /// Every slot's progress is reset to the new plant's prepare time from the message timestamp,
    /// whether or not the slot already holds a plant.
    /// </summary>
    private void NTSetPlant(NTS_TerrainZonePlantsSetPlant nts)
    {
        ItemTerrainPlantAllowed = ItemDataBase.GetItemByID<ItemTerrainPlant>(nts.ItemID);

        foreach (KeyValuePair<TerrainBlock, TerrainZoneSlot> keyValue in TerrainBlockZoneAreaDict)
        {
            TerrainZonePlantSlot terrainZonePlantSlot = (TerrainZonePlantSlot)keyValue.Value;
            terrainZonePlantSlot.NTProgressController.ResetToValue(ItemTerrainPlantAllowed.PSITerrainPlant.TimePrepare, nts.TimeStamp);
        }

        MainManager.UIManager.UIPriorityStatsPanelScript.TryUpdateZones(this);
    }

    /// <summary>
    /// Same IsWFSV guard as NTSendSetPlant; the flag is cleared by the clear-plant handlers.
    /// </summary>
    public void NTSendClearPlant()
    {
        if (IsWFSV()) { return; }
        SetIsWFSV(true);

        NTS_TerrainZonePlantsClearPlant nts = new NTS_TerrainZonePlantsClearPlant()
        {
            NTIdentityIdZone = NTIdentity.ID,
        };

        MainManager.NetworkMainManager.NetworkTerrainZoneManager.SendClearPlantClient(nts);

        MainManager.MainPlayer.PlayerZoneController.TryResetUI(this);
    }

    /// <summary>
    /// After clearing and broadcasting, the server re-checks all NPC jobs and runs the job finish
    /// controller, since targets in this zone now meet NPC_CheckAlreadyValidItemNullServer.
    /// </summary>
    public bool NTClearPlantServer(NTS_TerrainZonePlantsClearPlant nts)
    {
        SetIsWFSV(false);

        NTClearPlant(nts);
        
        MainManager.NetworkMainManager.NetworkTerrainZoneManager.SendClearPlantServer(nts);

        NpcJobManager.CheckAllJobsValidServer();
        NpcJobManager.ExecuteNpcJobFinishControllerServer();

        MainManager.MainPlayer.PlayerZoneController.TryResetUI(this);

        return true;
    }

    public void NTClearPlantClient(NTS_TerrainZonePlantsClearPlant nts)
    {
        SetIsWFSV(false);

        NTClearPlant(nts);

        MainManager.MainPlayer.PlayerZoneController.TryResetUI(this);
    }

    /// <summary>
    /// With no allowed plant, each slot's progress controller is fully reset instead of being set
    /// to a prepare time.
    /// </summary>
    private void NTClearPlant(NTS_TerrainZonePlantsClearPlant nts)
    {
        ItemTerrainPlantAllowed = null;

        foreach (KeyValuePair<TerrainBlock, TerrainZoneSlot> keyValue in TerrainBlockZoneAreaDict)
        {
            TerrainZonePlantSlot terrainZonePlantSlot = (TerrainZonePlantSlot)keyValue.Value;

            terrainZonePlantSlot.NTProgressController.FullReset();
        }

        MainManager.UIManager.UIPriorityStatsPanelScript.TryUpdateZones(this);
    }

    /// <summary>
    /// Toggles the seeding flag: the message carries the inverted value, is applied locally at
    /// once, and is queued as a state update keyed by this zone's ID.
    /// </summary>
    public void NTStateUpdateClientPriorizeSeeding()
    {
        NTS_StateUpdateTerrainZonePlants nts = new NTS_StateUpdateTerrainZonePlants()
        {
            NTItetityIDTerrainZone = NTIdentity.ID,
            IsPriorizeSeeding = !IsPriorizeSeeding
        };

        NTStateUpdate(nts);
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerTerrainZonePlants.AddStateUpdate(NTIdentity.ID, nts);
        MainManager.MainPlayer.PlayerZoneController.TryResetUI(this);
    }

    public void NTStateUpdateFromNTS(NTS_StateUpdateTerrainZonePlants nts)
    {
        NTStateUpdate(nts);
        MainManager.MainPlayer.PlayerZoneController.TryResetUI(this);
    }

    private void NTStateUpdate(NTS_StateUpdateTerrainZonePlants nts)
    {
        IsPriorizeSeeding = nts.IsPriorizeSeeding;
    }

    #endregion

    #region RPC RESOLVE

    /// <summary>
    /// Returns true only when a path to the slot is valid. An unreachable slot's section ID is
    /// cached, so later slots in that section return false without another path query. E.g. if slot
    /// A in section 5 fails, slot B in section 5 is skipped straight away.
    /// </summary>
    private bool IsFoundSectionId(TerrainZonePlantSlot terrainZonePlantSlot, TerrainBlock terrainBlock, uint tpnl)
    {
        if (FoundedSectionIds.Contains(terrainZonePlantSlot.SectionID))
        {
            return false;
        }
        else
        {
            bool isTerrainPathValid = TerrainPathManager.IsTerrainPathValidOnly(terrainBlock, terrainZonePlantSlot.TerrainBlock, tpnl);

            if (isTerrainPathValid)
            {
                return true;
            }
            else
            {
                FoundedSectionIds.Add(terrainZonePlantSlot.SectionID);
                return false;
            }
        }
    }

    /// <summary>
    /// Finds the first slot, in sorted order, that an NPC can prepare: the owner must share
    /// planting zones, a plant must be allowed and the start block non-null. A candidate must be
    /// empty, unlocked, pass the harvest-mark check and be reachable from the start block.
    /// </summary>
    public TerrainZonePlantSlot TryGetTerrainZonePlantSlotToPrepareNTCoop(TerrainBlock terrainBlock, uint tpnl, int ownerID)
    {
        if (!NTCoop.IsShared(NTCoop.SHARE_TYPE.TERRAINZONE_PLANTS, NTIdentity.OwnerID, ownerID))
        {
            return null;
        }

        if (ItemTerrainPlantAllowed == null) return null;
        if (terrainBlock == null) return null;

        List<TerrainZonePlantSlot> terrainZonePlantSlots = TerrainZone.GetSortedTerrainZoneSlots(this);

        FoundedSectionIds.Clear();
        foreach (TerrainZonePlantSlot terrainZonePlantSlot in terrainZonePlantSlots)
        {
            if (!terrainZonePlantSlot.IsPrepareValid()) continue;

            if (terrainZonePlantSlot.IsLocked()) continue;

            if (NpcJobTerrainPlantHarvest.IsNotMarkedAllowed(terrainZonePlantSlot)) continue;

            if (IsFoundSectionId(terrainZonePlantSlot, terrainBlock, tpnl))
            {
                return terrainZonePlantSlot;
            }
        }
        
        return null;
    }

    /// <summary>
    /// Harvest candidates are slots with a plant that is either a different crop from the allowed
    /// one, or the allowed crop marked ready. E.g. allowed wheat: a ripe wheat or any non-wheat
    /// plant qualifies, an unripe wheat is skipped. No allowed-plant check is made here.
    /// </summary>
    public TerrainZonePlantSlot TryGetTerrainZonePlantSlotToHarvestNTCoop(TerrainBlock terrainBlock, uint tpnl, int ownerID)
    {
        if (terrainBlock == null) return null;

        if (!NTCoop.IsShared(NTCoop.SHARE_TYPE.TERRAINZONE_PLANTS, NTIdentity.OwnerID, ownerID))
        {
            return null;
        }

        List<TerrainZonePlantSlot> terrainZonePlantSlots = TerrainZone.GetSortedTerrainZoneSlots(this);

        FoundedSectionIds.Clear();
        foreach (TerrainZonePlantSlot terrainZonePlantSlot in terrainZonePlantSlots)
        {
            if (terrainZonePlantSlot.TerrainPlant == null) continue;

            if ((terrainZonePlantSlot.TerrainPlant.ItemTerrainPlant == ItemTerrainPlantAllowed) && (!terrainZonePlantSlot.TerrainPlant.IsToHarvest))
                continue;

            if (terrainZonePlantSlot.IsLocked()) continue;

            if (IsFoundSectionId(terrainZonePlantSlot, terrainBlock, tpnl))
            {
                return terrainZonePlantSlot;
            }
        }

        return null;
    }

    #endregion

    #region TERRAIN ZONE PLANT STATS

    /// <summary>
    /// Counts occupied slots of any plant type.
    /// </summary>
    public int GetPlantCount()
    {
        int count = 0;

        foreach (KeyValuePair<TerrainBlock, TerrainZoneSlot> keyValue in TerrainBlockZoneAreaDict)
        {
            TerrainZonePlantSlot terrainZonePlantSlot = (TerrainZonePlantSlot)keyValue.Value;

            if (terrainZonePlantSlot.TerrainPlant != null)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Counts only plants matching the allowed item; with no allowed item, plants whose item is
    /// null would match.
    /// </summary>
    public int GetPlantValidCount()
    {
        int count = 0;

        foreach (KeyValuePair<TerrainBlock, TerrainZoneSlot> keyValue in TerrainBlockZoneAreaDict)
        {
            TerrainZonePlantSlot terrainZonePlantSlot = (TerrainZonePlantSlot)keyValue.Value;

            if (terrainZonePlantSlot.TerrainPlant != null)
            {
                if (terrainZonePlantSlot.TerrainPlant.ItemTerrainPlant == ItemTerrainPlantAllowed)
                {
                    count++;
                }
            }
        }

        return count;
    }

    public int GetPlantHarvestCount()
    {
        int count = 0;

        foreach (KeyValuePair<TerrainBlock, TerrainZoneSlot> keyValue in TerrainBlockZoneAreaDict)
        {
            TerrainZonePlantSlot terrainZonePlantSlot = (TerrainZonePlantSlot)keyValue.Value;

            if (terrainZonePlantSlot.TerrainPlant != null)
            {
                if (terrainZonePlantSlot.TerrainPlant.IsToHarvest)
                {
                    count++;
                }
            }
        }

        return count;
    }

    /// <summary>
    /// Shortest time left among plants not yet ready to harvest; float.MaxValue when there are
    /// none.
    /// </summary>
    public float GetPlantNextToHarvestTime()
    {
        float time = float.MaxValue;

        foreach (KeyValuePair<TerrainBlock, TerrainZoneSlot> keyValue in TerrainBlockZoneAreaDict)
        {
            TerrainZonePlantSlot terrainZonePlantSlot = (TerrainZonePlantSlot)keyValue.Value;

            if (terrainZonePlantSlot.TerrainPlant != null)
            {
                if (!terrainZonePlantSlot.TerrainPlant.IsToHarvest)
                {
                    float newTime = terrainZonePlantSlot.TerrainPlant.NTTimerExpire.GetTimeLeftFloat();

                    if (newTime < time)
                    {
                        time = newTime;
                    }
                }
            }
        }

        return time;
    }

    /// <summary>
    /// Longest time left among plants not yet ready to harvest; 0 when there are none.
    /// </summary>
    public float GetPlantLastToHarvestTime()
    {
        float time = 0;

        foreach (KeyValuePair<TerrainBlock, TerrainZoneSlot> keyValue in TerrainBlockZoneAreaDict)
        {
            TerrainZonePlantSlot terrainZonePlantSlot = (TerrainZonePlantSlot)keyValue.Value;

            if (terrainZonePlantSlot.TerrainPlant != null)
            {
                if (!terrainZonePlantSlot.TerrainPlant.IsToHarvest)
                {
                    float newTime = terrainZonePlantSlot.TerrainPlant.NTTimerExpire.GetTimeLeftFloat();

                    if (newTime > time)
                    {
                        time = newTime;
                    }
                }
            }
        }

        return time;
    }

    #endregion

    #region AI CHECK

    /// <summary>
    /// Counts plants of the allowed type and compares the total with checkCount; a checkCount of 0
    /// or below always returns true.
    /// </summary>
    public bool IsAllowedPlantsOnMe(int checkCount)
    {
        int count = 0;

        foreach (KeyValuePair<TerrainBlock, TerrainZoneSlot> keyValue in TerrainBlockZoneAreaDict)
        {
            TerrainZonePlantSlot terrainZonePlantSlot = (TerrainZonePlantSlot)keyValue.Value;

            if (terrainZonePlantSlot.TerrainPlant != null)
            {
                if (terrainZonePlantSlot.TerrainPlant.ItemTerrainPlant == ItemTerrainPlantAllowed)
                {
                    count++;
                }
            }
        }

        return (count >= checkCount);
    }

    /// <summary>
    /// Picks from the shared static buffer filled by GetAllTerrainPlantsOnMe, so any list from an
    /// earlier call is overwritten.
    /// </summary>
    public TerrainPlant GetRandomTerrainPlantOnMe()
    {
        List<TerrainPlant> terrainPlants = GetAllTerrainPlantsOnMe();
        return TRandom.GetRandomValueOfList(terrainPlants);
    }

    public List<TerrainPlant> GetAllTerrainPlantsOnMe()
    {
        terrainPlantsOnMe.Clear();

        foreach (KeyValuePair<TerrainBlock, TerrainZoneSlot> keyValue in TerrainBlockZoneAreaDict)
        {
            TerrainZonePlantSlot terrainZonePlantSlot = (TerrainZonePlantSlot)keyValue.Value;

            if (terrainZonePlantSlot.TerrainPlant != null)
            {
                terrainPlantsOnMe.Add(terrainZonePlantSlot.TerrainPlant);
            }
        }

        return terrainPlantsOnMe;
    }

    #endregion
}
