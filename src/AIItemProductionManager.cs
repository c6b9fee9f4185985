/*
 * Keeps, for every AI player, production bounds for each item that some craft component can craft,
 * and decides from the current terrain-zone stock whether that item should still be produced.
 * Controllers are built per owner ID on a new game or load, then overlaid with saved values. Edits
 * from the main owner's UI clamp the bounds, re-run the produce/stay decision and broadcast the
 * edited item's span of at most five entries as a network state update. Stock changes for the main
 * owner are queued and re-evaluated once per item in LateUpdateAIItemProductionManager.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AIItemProductionManager {
    /// <summary>
    /// Upper clamp for MaxCount and MaxCount2 in every client edit and in the load fallback.
    /// </summary>
    public const int MAX_INFO_COUNT = 999;
    public const int MAX_INFO_COUNT_TABLE = 999;

    /// <summary>
    /// Controllers keyed by AIPlayer.OwnerID; filled by ReInitStartNewGame and emptied by
    /// DestroyAll.
    /// </summary>
    public static Dictionary<int, AIItemProductionController> AIItemProductionControllers = new Dictionary<int, AIItemProductionController>();
    /// <summary>
    /// Shared scratch list returned by GetItemProductionSpan; its contents are overwritten on every
    /// call, so a caller must copy them before the next call.
    /// </summary>
    private static List<AIItemProductionInfo> itemProductionInfos = new List<AIItemProductionInfo>();
    /// <summary>
    /// Number of infos packed into one network state update.
    /// </summary>
    private static int MAX_PER_NTS = 5;
    /// <summary>
    /// Pending re-evaluations, at most one per item, drained and cleared by
    /// LateUpdateAIItemProductionManager.
    /// </summary>
    private static List<ItemProductionUpdateInfo> itemProductionUpdateInfo = new List<ItemProductionUpdateInfo>();

    /// <summary>
    /// Result of GetProductionMode; CheckIfItemIsOnLimit treats PRODUCE, UNDER_MIN and INFINITY as
    /// not on limit and the other three as on limit.
    /// </summary>
    public enum PRODUCTION_MODE
    {
        INFINITY,
        ZERO,
        UNDER_MIN,
        OVER_MAX,
        PRODUCE,
        STAY
    }

    public static void Init() {
    }

    /// <summary>
    /// Creates a default controller for each AI player in AIPlayerManager.AIPlayers. Dictionary.Add
    /// throws on an owner ID already present, so the dictionary must not still hold those players.
    /// </summary>
    public static void ReInitStartNewGame() {
        foreach (KeyValuePair<int, AIPlayer> playerEntry in AIPlayerManager.AIPlayers) {
            AIItemProductionController controller = new AIItemProductionController { AIPlayer = playerEntry.Value };
            CreateAllItemProductionInfosForController(controller);
            AIItemProductionControllers.Add(controller.AIPlayer.OwnerID, controller);
        }
    }

    /// <summary>
    /// Adds one info with default values per distinct ItemResource listed in any craft component's
    /// ItemIdsToCraft; an item listed by several components is added only once.
    /// </summary>
    private static void CreateAllItemProductionInfosForController(AIItemProductionController aiInfo) {
        List<ItemBuildComponentCraft> craftComponents = ItemDataBase.GetListOfItems<ItemBuildComponentCraft>();
        foreach (ItemBuildComponentCraft craftComponent in craftComponents) {
            foreach (int itemId in craftComponent.PSIBuildCraftInfo.ItemIdsToCraft) {
                ItemResource itemResource = ItemDataBase.GetItemByID<ItemResource>(itemId);
                if (aiInfo.AIItemProductionInfos.ContainsKey(itemResource))
                    continue;
                aiInfo.AIItemProductionInfos.Add(itemResource, new AIItemProductionInfo { Item = itemResource });
            }
        }
    }

    /// <summary>
    /// Rebuilds default controllers first, so items absent from the save keep their defaults, then
    /// copies saved values onto matching infos. Saved players whose mapped ID has no controller,
    /// and saved items that no longer resolve or have no info, are skipped.
    /// </summary>
    public static void Load(SaveAIItemProductionManager save) {
        ReInitStartNewGame();
        foreach (SaveAIItemProductionController saveController in save.AIItemProductionControllers) {
            AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(saveController.AIPlayerID));
            if (aiPlayer == null || !AIItemProductionControllers.ContainsKey(aiPlayer.OwnerID))
                continue;

            AIItemProductionController controller = AIItemProductionControllers[aiPlayer.OwnerID];
            foreach (SaveAIItemProductionInfo saveInfo in saveController.AIItemProductionInfos) {
                ItemResource itemResource = ItemDataBase.GetItemByID<ItemResource>(saveInfo.ItemID);
                if (itemResource == null || !controller.AIItemProductionInfos.ContainsKey(itemResource))
                    continue;

                AIItemProductionInfo info = controller.AIItemProductionInfos[itemResource];
                info.MaxCount = saveInfo.MaxCount;
                // A saved MaxCount2 of -1 is rebuilt as MaxCount + 10 clamped to 0..999: MaxCount
                // 100 gives 110, MaxCount 995 gives 999.
                info.MaxCount2 = saveInfo.MaxCount2 == -1 ? (short)Mathf.Clamp(saveInfo.MaxCount + 10, 0, MAX_INFO_COUNT) : saveInfo.MaxCount2;
                info.Direction = saveInfo.Direction;
                info.IsInfinity = saveInfo.IsInfinity;
            }
        }
    }

    public static SaveAIItemProductionManager Save() {
        SaveAIItemProductionManager save = new SaveAIItemProductionManager();
        foreach (KeyValuePair<int, AIItemProductionController> controllerEntry in AIItemProductionControllers) {
            save.AIItemProductionControllers.Add(controllerEntry.Value.Save());
        }
        return save;
    }

    public static void DestroyAll() {
        AIItemProductionControllers.Clear();
        itemProductionUpdateInfo.Clear();
    }

    /// <summary>
    /// Returns null rather than throwing for an owner ID without a controller.
    /// </summary>
    public static AIItemProductionController GetAIItemProductionController(int id) {
        if (AIItemProductionControllers.ContainsKey(id))
            return AIItemProductionControllers[id];
        return null;
    }

    public static AIItemProductionInfo GetAIItemProductionInfo(int id, ItemResource item) {
        if (item == null)
            return null;
        if (AIItemProductionControllers.ContainsKey(id) && AIItemProductionControllers[id].AIItemProductionInfos.ContainsKey(item))
            return AIItemProductionControllers[id].AIItemProductionInfos[item];
        return null;
    }

    /// <summary>
    /// Tests membership only in the main owner's controller, and returns false when no controller
    /// exists for that ID.
    /// </summary>
    public static bool CheckIfItemIsItemProduction(ItemResource item) {
        AIItemProductionController controller = GetAIItemProductionController(NTSettings.MAIN_OWNER_ID);
        if (controller == null)
            return false;
        return controller.AIItemProductionInfos.ContainsKey(item);
    }

    /// <summary>
    /// Returns true when the mode is ZERO, OVER_MAX or STAY; an unknown player, a null item or an
    /// item without an info counts as not on limit.
    /// </summary>
    public static bool CheckIfItemIsOnLimit(ItemResource itemResource, int aiPlayerID) {
        AIItemProductionController controller = GetAIItemProductionController(aiPlayerID);
        if (controller == null)
            return false;
        if (itemResource == null || !controller.AIItemProductionInfos.ContainsKey(itemResource))
            return false;

        PRODUCTION_MODE mode = GetProductionMode(controller.AIItemProductionInfos[itemResource], aiPlayerID);
        if (mode == PRODUCTION_MODE.PRODUCE || mode == PRODUCTION_MODE.UNDER_MIN || mode == PRODUCTION_MODE.INFINITY)
            return false;
        return true;
    }

    /// <summary>
    /// Checks in order: infinity flag, an upper bound of 0, stock at or above MaxCount2, stock
    /// below MaxCount or empty, then Direction. With MaxCount 100 and MaxCount2 110: stock 50 gives
    /// UNDER_MIN, 110 gives OVER_MAX, and 105 gives PRODUCE if Direction is 0 and STAY if it is 1.
    /// A MaxCount2 of 0 yields ZERO before the stock is read.
    /// </summary>
    public static PRODUCTION_MODE GetProductionMode(AIItemProductionInfo info, int aiPlayerID) {
        if (info.IsInfinity)
            return PRODUCTION_MODE.INFINITY;
        if (info.MaxCount2 == 0)
            return PRODUCTION_MODE.ZERO;

        int count = TerrainZoneItems.GetCountOfItemValuesTotal(info.Item, aiPlayerID);
        if (count >= info.MaxCount2)
            return PRODUCTION_MODE.OVER_MAX;
        // The count == 0 test also covers MaxCount 0, so an empty stock is always under the
        // minimum.
        if (count < info.MaxCount || count == 0)
            return PRODUCTION_MODE.UNDER_MIN;
        return info.Direction == 0 ? PRODUCTION_MODE.PRODUCE : PRODUCTION_MODE.STAY;
    }

    /// <summary>
    /// Applies a delta to MaxCount: MaxCount 100 with value -30 passes 70 to the direct setter.
    /// </summary>
    public static void NTAIItemProductionInfoChangeClient(AIItemProductionInfo info, int value) {
        int newValue = info.MaxCount + value;
        NTAIItemProductionInfoDirectClient(info, newValue);
    }

    /// <summary>
    /// Sets the lower bound using the main owner's controller; the info should come from that
    /// controller, because the span that is sent is looked up there.
    /// </summary>
    public static void NTAIItemProductionInfoDirectClient(AIItemProductionInfo info, int value) {
        AIItemProductionController controller = GetAIItemProductionController(NTSettings.MAIN_OWNER_ID);
        if (controller == null)
            return;

        // Clamps to 0..999, then lifts MaxCount2 to at least the new MaxCount: MaxCount2 110 with
        // MaxCount set to 120 becomes 120.
        info.MaxCount = (short)Mathf.Clamp(value, 0, MAX_INFO_COUNT);
        info.MaxCount2 = (short)Mathf.Clamp(info.MaxCount2, info.MaxCount, MAX_INFO_COUNT);
        // Any manual bound change turns infinity mode off.
        info.IsInfinity = false;
        // Re-evaluates Direction without sending; the single send below carries the result.
        TryUpateProductionModeFromTerrainZoneChange(controller.AIPlayer.OwnerID, info.Item, false);
        SendNTStateUpdateClient(controller, info);
    }

    public static void NTAIItemProductionInfoChange2Client(AIItemProductionInfo info, int value) {
        int newValue = info.MaxCount2 + value;
        NTAIItemProductionInfoDirect2Client(info, newValue);
    }

    /// <summary>
    /// Sets the upper bound, never below MaxCount: with MaxCount 100, a value of 50 stores 100 and
    /// 1200 stores 999.
    /// </summary>
    public static void NTAIItemProductionInfoDirect2Client(AIItemProductionInfo info, int value) {
        AIItemProductionController controller = GetAIItemProductionController(NTSettings.MAIN_OWNER_ID);
        if (controller == null)
            return;

        info.MaxCount2 = (short)Mathf.Clamp(value, info.MaxCount, MAX_INFO_COUNT);
        info.IsInfinity = false;
        TryUpateProductionModeFromTerrainZoneChange(controller.AIPlayer.OwnerID, info.Item, false);
        SendNTStateUpdateClient(controller, info);
    }

    /// <summary>
    /// Toggles infinity; the bounds are left as they are, so they apply again when it is turned
    /// off.
    /// </summary>
    public static void NTAIItemProductionInfoIninityClient(AIItemProductionInfo info) {
        AIItemProductionController controller = GetAIItemProductionController(NTSettings.MAIN_OWNER_ID);
        if (controller == null)
            return;

        info.IsInfinity = !info.IsInfinity;
        TryUpateProductionModeFromTerrainZoneChange(controller.AIPlayer.OwnerID, info.Item, false);
        SendNTStateUpdateClient(controller, info);
    }

    /// <summary>
    /// Flips Direction between 0 and 1, then the re-evaluation overrides it when stock is outside
    /// the band; flipping to 1 while stock is under MaxCount is set back to 0.
    /// </summary>
    public static void NTAIItemProductionInfoProductionModeClient(AIItemProductionInfo info) {
        AIItemProductionController controller = GetAIItemProductionController(NTSettings.MAIN_OWNER_ID);
        if (controller == null)
            return;

        info.Direction = info.Direction == 0 ? (byte)1 : (byte)0;
        TryUpateProductionModeFromTerrainZoneChange(controller.AIPlayer.OwnerID, info.Item, false);
        SendNTStateUpdateClient(controller, info);
    }

    /// <summary>
    /// Builds the update for the span holding the edited info, applies it locally the same way a
    /// received update is applied, refreshes an open craft panel, and queues it with the network
    /// manager under the span index.
    /// </summary>
    private static void SendNTStateUpdateClient(AIItemProductionController aC, AIItemProductionInfo aI) {
        NTS_StateUpdateAIItemProductionController nts = CreateNTS(aC, aI);
        SetFromNTS(nts);
        TryUpdateCurrentBuildComponentCraft();
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerAIItemProductionController.AddStateUpdate(nts.ID, nts);
    }

    /// <summary>
    /// Entry point for received updates; it applies values only, with no UI refresh and no resend.
    /// </summary>
    public static void NTStateUpdateFromNTS(NTS_StateUpdateAIItemProductionController nts) {
        SetFromNTS(nts);
    }

    /// <summary>
    /// The arrays are parallel, one slot per item; an update for a player without a controller is
    /// dropped.
    /// </summary>
    private static void SetFromNTS(NTS_StateUpdateAIItemProductionController nts) {
        AIItemProductionController controller = GetAIItemProductionController(nts.AIPlayerID);
        if (controller == null)
            return;

        for (int i = 0; i < nts.ItemIDs.Length; i++) {
            ItemResource itemResource = ItemDataBase.GetItemByID<ItemResource>(nts.ItemIDs[i]);
            AIItemProductionInfo info = controller.AIItemProductionInfos[itemResource];
            info.MaxCount = nts.MaxCounts[i];
            info.MaxCount2 = nts.MaxCounts2[i];
            info.Direction = nts.Directions[i];
            info.IsInfinity = nts.IsInfinity[i];
        }
    }

    /// <summary>
    /// Walks the controller's infos in dictionary order in chunks of MAX_PER_NTS and returns the
    /// chunk holding aI, with id set to its chunk index. With aI at position 7: positions 0-4 form
    /// chunk 0, the list is cleared at 5 and id becomes 1, position 7 sets isFound, and the loop
    /// stops at 10, returning positions 5-9 with id 1. If aI is absent, the last chunk is returned.
    /// </summary>
    private static List<AIItemProductionInfo> GetItemProductionSpan(AIItemProductionController aC, AIItemProductionInfo aI, ref int id) {
        itemProductionInfos.Clear();
        id = 0;
        int index = 0;
        bool isFound = false;
        foreach (KeyValuePair<ItemResource, AIItemProductionInfo> infoEntry in aC.AIItemProductionInfos) {
            // A new chunk starts at every multiple of MAX_PER_NTS after the first entry; once the
            // chunk holding aI is complete, the walk stops.
            if (index != 0 && index % MAX_PER_NTS == 0) {
                if (isFound)
                    break;
                itemProductionInfos.Clear();
                id++;
            }
            itemProductionInfos.Add(infoEntry.Value);
            if (infoEntry.Value == aI)
                isFound = true;
            index++;
        }
        return itemProductionInfos;
    }

    /// <summary>
    /// Copies the span into parallel arrays immediately, because the span list is shared scratch
    /// storage.
    /// </summary>
    private static NTS_StateUpdateAIItemProductionController CreateNTS(AIItemProductionController aC, AIItemProductionInfo aI) {
        int spanId = 0;
        List<AIItemProductionInfo> span = GetItemProductionSpan(aC, aI, ref spanId);
        NTS_StateUpdateAIItemProductionController nts = new NTS_StateUpdateAIItemProductionController {
            AIPlayerID = aC.AIPlayer.OwnerID,
            ID = spanId,
            ItemIDs = new int[span.Count],
            MaxCounts = new short[span.Count],
            MaxCounts2 = new short[span.Count],
            Directions = new byte[span.Count],
            IsInfinity = new bool[span.Count]
        };

        int i = 0;
        foreach (AIItemProductionInfo info in span) {
            // Items are sent by PSIItem.ID, and SetFromNTS resolves them back through
            // ItemDataBase.
            nts.ItemIDs[i] = info.Item.PSIItem.ID;
            nts.MaxCounts[i] = info.MaxCount;
            nts.MaxCounts2[i] = info.MaxCount2;
            nts.Directions[i] = info.Direction;
            nts.IsInfinity[i] = info.IsInfinity;
            i++;
        }
        return nts;
    }

    /// <summary>
    /// Refreshes the craft panel's item production slots only while the main player has a craft
    /// build component selected.
    /// </summary>
    private static void TryUpdateCurrentBuildComponentCraft() {
        if (MainManager.MainPlayer == null)
            return;
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponent is BuildComponentCraft)
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript.TryReInitSlotsItemProduction();
    }

    /// <summary>
    /// Called with an owner and an item whose stock changed. It refreshes an open craft panel; for
    /// the main owner it also queues a mode re-evaluation once the scene is loaded, and updates the
    /// production panel entry at once if that panel is active.
    /// </summary>
    public static void TryReInitCurrentBuildComponentFromItem(int aiPlayerID, ItemResource item) {
        if (item == null)
            return;
        if (MainManager.MainPlayer == null)
            return;

        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponent is BuildComponentCraft)
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript.TryReInitSlotsItemProduction();

        if (aiPlayerID == NTSettings.MAIN_OWNER_ID) {
            if (NTSettings.IS_SCENE_LOADED)
                TryAddAddProductionModeUpdate(aiPlayerID, item);
            if (MainManager.UIManager.UIItemProductionPanelScript.uiShiftHider.IS_ACTIVE)
                MainManager.UIManager.UIItemProductionPanelScript.TryUpdateEntryFromTerrainZoneChange(aiPlayerID, item);
        }
    }

    /// <summary>
    /// Re-evaluates each queued item with isWithUpdate true, so a Direction change is broadcast,
    /// refreshes its panel entry, then empties the queue so each item is handled once per batch.
    /// </summary>
    public static void LateUpdateAIItemProductionManager() {
        foreach (ItemProductionUpdateInfo updateInfo in itemProductionUpdateInfo) {
            TryUpateProductionModeFromTerrainZoneChange(updateInfo.AController.AIPlayer.OwnerID, updateInfo.AInfo.Item, true);
            MainManager.UIManager.UIItemProductionPanelScript.TryUpdateEntryFromTerrainZoneChange(updateInfo.AController.AIPlayer.OwnerID, updateInfo.AInfo.Item);
        }
        itemProductionUpdateInfo.Clear();
    }

    /// <summary>
    /// Queues a re-evaluation unless one for the same item is already pending; players or items
    /// without an info are ignored.
    /// </summary>
    private static void TryAddAddProductionModeUpdate(int aiPlayerID, ItemResource itemResource) {
        AIItemProductionController controller = GetAIItemProductionController(aiPlayerID);
        if (controller == null)
            return;
        if (itemResource == null || !controller.AIItemProductionInfos.ContainsKey(itemResource))
            return;

        foreach (ItemProductionUpdateInfo updateInfo in itemProductionUpdateInfo) {
            if (updateInfo.AInfo.Item == itemResource)
                return;
        }

        itemProductionUpdateInfo.Add(new ItemProductionUpdateInfo {
            AController = controller,
            AInfo = controller.AIItemProductionInfos[itemResource]
        });
    }

    /// <summary>
    /// Applies a hysteresis band. Under the minimum, at a zero bound or in infinity mode, Direction
    /// becomes 0; at or above MaxCount2 it becomes 1; between the bounds it keeps its value. With
    /// bounds 100 and 110, the item is produced from below 100 up to 110, then stays until stock
    /// falls under 100 again. Returns true only if Direction changed, and isWithUpdate also sends
    /// that change.
    /// </summary>
    private static bool TryUpateProductionModeFromTerrainZoneChange(int aiPlayerID, ItemResource itemResource, bool isWithUpdate = false) {
        AIItemProductionController controller = GetAIItemProductionController(aiPlayerID);
        if (controller == null)
            return false;
        if (itemResource == null || !controller.AIItemProductionInfos.ContainsKey(itemResource))
            return false;

        AIItemProductionInfo info = controller.AIItemProductionInfos[itemResource];
        byte direction = info.Direction;
        PRODUCTION_MODE mode = GetProductionMode(info, aiPlayerID);
        if (mode == PRODUCTION_MODE.UNDER_MIN || mode == PRODUCTION_MODE.ZERO || mode == PRODUCTION_MODE.INFINITY)
            direction = 0;
        if (mode == PRODUCTION_MODE.OVER_MAX)
            direction = 1;

        Log.Writeln(mode + " | " + direction);

        if (direction != info.Direction) {
            info.Direction = direction;
            if (isWithUpdate)
                SendNTStateUpdateClient(controller, info);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Per-player table of production infos keyed by ItemResource.
    /// </summary>
    public class AIItemProductionController {
        public AIPlayer AIPlayer;
        public Dictionary<ItemResource, AIItemProductionInfo> AIItemProductionInfos = new Dictionary<ItemResource, AIItemProductionInfo>();

        public AIItemProductionController() {
        }

        /// <summary>
        /// Writes one saved entry per info, with each item stored by PSIItem.ID.
        /// </summary>
        public SaveAIItemProductionController Save() {
            SaveAIItemProductionController save = new SaveAIItemProductionController { AIPlayerID = AIPlayer.OwnerID };
            foreach (KeyValuePair<ItemResource, AIItemProductionInfo> infoEntry in AIItemProductionInfos) {
                save.AIItemProductionInfos.Add(new SaveAIItemProductionInfo {
                    ItemID = infoEntry.Value.Item.PSIItem.ID,
                    MaxCount = infoEntry.Value.MaxCount,
                    MaxCount2 = infoEntry.Value.MaxCount2,
                    Direction = infoEntry.Value.Direction,
                    IsInfinity = infoEntry.Value.IsInfinity
                });
            }
            return save;
        }
    }

    /// <summary>
    /// Bounds and state for one item: MaxCount is the lower bound, MaxCount2 the upper, and
    /// Direction 0 maps to PRODUCE while 1 maps to STAY. The client edit methods keep MaxCount2 at
    /// or above MaxCount.
    /// </summary>
    public class AIItemProductionInfo {
        public ItemResource Item;
        public byte Direction;
        public short MaxCount = 100;
        public short MaxCount2 = 110;
        /// <summary>
        /// New infos start in infinity mode, so they are not on limit until a bound is edited.
        /// </summary>
        public bool IsInfinity = true;

        public AIItemProductionInfo() {
        }
    }

    /// <summary>
    /// Queue entry pairing a controller with the info to re-evaluate.
    /// </summary>
    private struct ItemProductionUpdateInfo {
        public AIItemProductionController AController;
        public AIItemProductionInfo AInfo;
    }
}
