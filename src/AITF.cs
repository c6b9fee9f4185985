/*
 * Runs two kinds of trade: a client's deal with an NPC trader (items, captive NPCs or animals
 * against currency) and standing offers between two players whose goods sit near their market
 * tables. Each request makes the same round trip. The client packs its nonzero trade lines into a
 * message and sets the WFSA flag and wait timer. The server rebuilds and validates the deal in a
 * shared check controller, executes it, applies the result locally and broadcasts it, and clients
 * then run the same apply step. Player offers live in AITradeManager.AIPlayerMPTradeInfos and
 * change only through that path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AITF
{
    /// <summary>
    /// Reasons the server rejects an NPC trade; the value travels as a byte in the reply's
    /// IsInvalid, and VALID (0) marks success.
    /// </summary>
    public enum TRADE_INVALID
    {
        VALID,
        NPC_YOU,
        NPC_TRADER,
        TRADE_BLOCKED,
        CONVERT_ITEM_NULL,
        CONVERT_COUNT,
        CONVERT_NPC_NULL,
        CURRENCY_YOU,
        CURRENCY_TRADER,
        NO_ITEMS_YOU,
        TRADE_NPC_INVALID,
        TRADE_NPC_WRONGOWNER_TRADER,
        NO_TRADE_ACTIONS
    }

    /// <summary>
    /// Reasons a player-to-player request fails, sent as a byte in the reply's IsInvalid; VALID (0)
    /// is success.
    /// </summary>
    public enum PLAYER_TRADE_INVALID
    {
        VALID,
        OFFER_ALREADY_EXISTS,
        OFFER_NOT_EXISTS,
        CURRENCY_OFFER,
        ITEMS_OFFER,
        CURRENCY_RECEIVE,
        ITEMS_RECEIVE,
        POSITIONS_INVALID,
        TERRAINBLOCKS_INVALID,
        UNKNOWN
    }

    /// <summary>
    /// What a player trade message asks for or reports, carried as a byte in ExecuteType. CREATE,
    /// DELETE, ACCEPT, REJECT and COUNTER are set by the client send methods below, while
    /// INVALID_TRADE, INVALID_TABLE and TIMEOUT are set by UpdateAIPlayerMPTradeOffersServer.
    /// </summary>
    public enum PLAYER_TET
    {
        CREATE,
        DELETE,
        ACCEPT,
        REJECT,
        COUNTER,
        INVALID_TRADE,
        INVALID_TABLE,
        TIMEOUT
    }

    /// <summary>
    /// Caps how many nonzero trade lines one message may carry, and is also the factor that turns
    /// the decimal PriceExactYou into whole currency units: a price of -2.537 becomes
    /// -(int)(-253.7) = 253 units to remove, since the int cast truncates toward zero.
    /// </summary>
    public const int MAX_DIFF_ITEMS_PER_TRADE = 100;
    /// <summary>
    /// Set while this client waits for the server's answer to a trade request; every client send
    /// method below returns false without sending while it is set. Init, DestroyAll and the
    /// handling of a reply whose requester is the main owner clear it.
    /// </summary>
    public static bool isWFSA = false;
    /// <summary>
    /// Set together with the WFSA flag when a request goes out; Update counts SyncTimerTradeWait
    /// while it is set and clears it once the timer reports done.
    /// </summary>
    public static bool IsWaitTrade;
    /// <summary>
    /// Wait timer for a pending request, built with 3f; each send sets it to its minimum, while
    /// Init, DestroyAll and the end of a wait set it back to its maximum.
    /// </summary>
    public static SyncTimerCoolDown SyncTimerTradeWait = new SyncTimerCoolDown(3f);
    /// <summary>
    /// Radius handed to ItemCreator.TrySpawnItemContainersTradeZones around the spawn centre, which
    /// is the NPC trader's position or a player's market table.
    /// </summary>
    public const float MAX_TRADINGZONE_DIST = 25f;
    /// <summary>
    /// Base price of every NPC in CaluclateNpcPrice; the two constants below add per skill level
    /// and per talent level.
    /// </summary>
    public static readonly decimal NPC_PRICE_ENTITY = 225;
    public static readonly decimal NPC_PRICE_PER_SKILL = 5;
    public static readonly decimal NPC_PRICE_PER_TALENT = 10;
    /// <summary>
    /// Lifetime of a player offer: CreateAIPlayerMPTradeInfo passes 720 * 1000 = 720000 to the
    /// expiry timer, and UpdateAIPlayerMPTradeOffersServer deletes the offer as TIMEOUT once that
    /// timer finishes.
    /// </summary>
    public const float PLAYER_TRADE_OFFER_TIME = 720f;

    /// <summary>
    /// Scratch lists shared by the methods below. Each executing method clears the lists it uses
    /// before refilling them, so their contents matter only within one call;
    /// aiPlayerTradeItemsCheck serves both message builders.
    /// </summary>
    private static List<AIPlayerTradeItem> aiPlayerTradeItemsCheck = new List<AIPlayerTradeItem>();
    private static List<Npc> npcsBuy = new List<Npc>();
    private static List<Npc> npcsSell = new List<Npc>();
    private static List<Animal> animalsBuy = new List<Animal>();
    private static List<Animal> animalsSell = new List<Animal>();
    /// <summary>
    /// Currency removals and spawns for NPC trades; the Offer and Receive variants further down
    /// keep the two sides of a player trade apart.
    /// </summary>
    private static List<ItemContainerDestroyStruct> itemContainerDestroyStructsCurrency = new List<ItemContainerDestroyStruct>();
    private static List<ItemContainerDestroyStruct> itemContainerDestroyStructs = new List<ItemContainerDestroyStruct>();
    private static List<ItemContainerSpawnStruct> itemContainerSpawnStructs = new List<ItemContainerSpawnStruct>();
    private static List<ItemUnitResource> itemUnitsToSpawn = new List<ItemUnitResource>();
    private static List<ItemContainerDestroyStruct> itemContainerDestroyStructsCurrencyOffer = new List<ItemContainerDestroyStruct>();
    private static List<ItemContainerDestroyStruct> itemContainerDestroyStructsOffer = new List<ItemContainerDestroyStruct>();
    private static List<ItemContainerDestroyStruct> itemContainerDestroyStructsCurrencyReceive = new List<ItemContainerDestroyStruct>();
    private static List<ItemContainerDestroyStruct> itemContainerDestroyStructsReceive = new List<ItemContainerDestroyStruct>();
    private static List<ItemContainerSpawnStruct> itemContainerSpawnStructsOffer = new List<ItemContainerSpawnStruct>();
    private static List<ItemUnitResource> itemUnitsToSpawnOffer = new List<ItemUnitResource>();
    private static List<ItemContainerSpawnStruct> itemContainerSpawnStructsReceive = new List<ItemContainerSpawnStruct>();
    private static List<ItemUnitResource> itemUnitsToSpawnReceive = new List<ItemUnitResource>();

    public static bool IsWFSA()
    {
        return AITF.isWFSA;
    }

    public static void SetWFSA(bool value)
    {
        AITF.isWFSA = value;
    }

    /// <summary>
    /// Resets the client wait state: WFSA cleared, no pending trade, wait timer at its maximum.
    /// DestroyAll performs the identical reset.
    /// </summary>
    public static void Init()
    {
        SetWFSA(false);
        SyncTimerTradeWait.SetMax();
        IsWaitTrade = false;
    }

    public static void DestroyAll()
    {
        SetWFSA(false);
        SyncTimerTradeWait.SetMax();
        IsWaitTrade = false;
    }

    /// <summary>
    /// Per-frame tick for the wait state. The cool-down timer advances only while IsWaitTrade is
    /// set; when Check reports it done the wait ends and the timer is set back to max for the next
    /// request.
    /// </summary>
    public static void Update()
    {
        if (!IsWaitTrade) return;

        SyncTimerTradeWait.UpdateAsync();
        if (SyncTimerTradeWait.Check())
        {
            IsWaitTrade = false;
            SyncTimerTradeWait.SetMax();
        }
    }

    /// <summary>
    ///     Send AIEvent from Client: Can you trade with me (diff from hovered item count stuff)? And you do this for me, and
    ///     i do this for you.
    /// </summary>
    public static bool NTSendTradeActionClient(Npc npcYou, Npc npcTrader, AIPlayerTradeController aiTradeController)
    {
        // A second request is refused while one is still unanswered.
        if (IsWFSA()) return false;

        //Create list of trades with items and counts for the server
        NTS_AIEventTradeActionFromClient ntsYou = CreateNTSTradeActionClient(npcYou, npcTrader, aiTradeController);
        // An empty action list, or the default the builder returns when more than 100 lines
        // changed, means there is nothing to send; the flags stay untouched and the controller
        // keeps its actions.
        if (ntsYou.NTS_ItemCountInfos == null || ntsYou.NTS_ItemCountInfos.Length == 0) return false;

        // From here the request is committed: the flags block further sends, the timer starts at
        // its minimum, the message goes out and the local trade actions are cleared so the panel
        // shows an empty deal until the answer arrives.
        SetWFSA(true); //Waitforserveranswer true
        IsWaitTrade = true;
        SyncTimerTradeWait.SetMin(); //min time in bc
        NetworkAIEventManager.SendAIEventTradeActionFromClient(ntsYou);
        aiTradeController.ClearTradeActions();
        MainManager.UIManager.UITradeMainPanelScript.NTUpdateTradeController();

        return true;
    }

    /// <summary>
    /// Packs every trade line with a nonzero CountAction into a message. Positive counts are goods
    /// the client hands over and negative ones goods it takes, and each line carries its quality so
    /// the exact stack can be matched. The server reuses this builder with its own controller to
    /// produce the lines it sends back on success.
    /// </summary>
    private static NTS_AIEventTradeActionFromClient CreateNTSTradeActionClient(Npc npcYou, Npc npcTrader,
        AIPlayerTradeController aiTradeController)
    {
        aiPlayerTradeItemsCheck.Clear();
        //get offer drops yet no update of item counter to equilize them
        foreach (AIPlayerTradeItem item in aiTradeController.AIPlayerTradeItems)
            if (item.CountAction != 0) aiPlayerTradeItemsCheck.Add(item);

        // More than 100 changed lines yields default instead of a filled message.
        if (aiPlayerTradeItemsCheck.Count > MAX_DIFF_ITEMS_PER_TRADE)
            //Just to be sure
            return default;


        // IsNpcTrader and IsAnimalTrader travel with the lines because the server needs them to
        // know what ItemID refers to.
        NTS_AIEventTradeActionFromClient ntsYour = new NTS_AIEventTradeActionFromClient
        {
            NTIdentityIDNpcYou = npcYou.NTIdentity.ID,
            NTIdentityIDNpcTrader = npcTrader.NTIdentity.ID,
            IsNpcTrader = aiTradeController.IsNpcTrader,
            IsAnimalTrader = aiTradeController.IsAnimalTrader,
            NTS_ItemCountInfos = new NTS_ItemCountInfoQuality[aiPlayerTradeItemsCheck.Count]
        };

        // The three loops differ only in where ItemID comes from: the NPC's identity ID, the
        // animal's identity ID, or the item's PSIItem ID.
        if (aiTradeController.IsNpcTrader)
        {
            for (var i = 0; i < aiPlayerTradeItemsCheck.Count; i++)
                ntsYour.NTS_ItemCountInfos[i] = new NTS_ItemCountInfoQuality
                {
                    ItemID = aiPlayerTradeItemsCheck[i].Npc.NTIdentity.ID,
                    Count = aiPlayerTradeItemsCheck[i].CountAction,
                    Quality = aiPlayerTradeItemsCheck[i].Quality
                };
        }
        else if (aiTradeController.IsAnimalTrader)
        {
            for (var i = 0; i < aiPlayerTradeItemsCheck.Count; i++)
                ntsYour.NTS_ItemCountInfos[i] = new NTS_ItemCountInfoQuality
                {
                    ItemID = aiPlayerTradeItemsCheck[i].Animal.NTIdentity.ID,
                    Count = aiPlayerTradeItemsCheck[i].CountAction,
                    Quality = aiPlayerTradeItemsCheck[i].Quality
                };
        }
        else
        {
            for (var i = 0; i < aiPlayerTradeItemsCheck.Count; i++)
                ntsYour.NTS_ItemCountInfos[i] = new NTS_ItemCountInfoQuality
                {
                    ItemID = aiPlayerTradeItemsCheck[i].Item.PSIItem.ID,
                    Count = aiPlayerTradeItemsCheck[i].CountAction,
                    Quality = aiPlayerTradeItemsCheck[i].Quality
                };
        }

        return ntsYour;
    }

    /// <summary>
    ///     Recieve on Server: Can you trade with me (diff from hovered item count stuff)? And you do this for me, and
    ///     i do this for you.
    /// </summary>
    public static void AIEventTradeActionFromClientServer(NTS_AIEventTradeActionFromClient nts, int aiPlayerID)
    {
        // Server handler for an NPC trade request. Checks run in order and the first failure is
        // answered with its TRADE_INVALID code: missing or dead requesting NPC, missing or dead
        // trader, trader blocked, lines that do not fit the rebuilt controller, no actions left,
        // then execution itself. Only when all pass are the trader's new currency and the two
        // charisma updates computed and the success sent.
        Npc npcYou = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpcYou);
        Npc npcTrader = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpcTrader);

        // The main owner's own request is answered here, so its WFSA flag is cleared before any
        // check can return early.
        if (aiPlayerID == NTSettings.MAIN_OWNER_ID) SetWFSA(false);


        //CHECK INVALID
        if (npcYou == null || npcYou.NpcStatusController.IsDead())
        {
            SendAIEventTradeActionFromServerInvalid(npcYou, npcTrader, aiPlayerID, TRADE_INVALID.NPC_YOU);
            return;
        }

        if (npcTrader == null || npcTrader.NpcStatusController.IsDead())
        {
            SendAIEventTradeActionFromServerInvalid(npcYou, npcTrader, aiPlayerID, TRADE_INVALID.NPC_TRADER);
            return;
        }

        // A trader whose AI controller blocks trading turns the request down before any stock is
        // loaded.
        if (npcTrader.NpcTradeController.IsAIControllerBlockTradeServer())
        {
            SendAIEventTradeActionFromServerInvalid(npcYou, npcTrader, aiPlayerID, TRADE_INVALID.TRADE_BLOCKED);
            return;
        }


        // The shared check controller is rebuilt in this order: reset for this trader and
        // requester, load the trader's goods, load the requester's goods, then apply the client's
        // lines. Because the controller is shared between requests, every request goes through all
        // four steps.
        AIPlayerTradeController ctrl = AITradeManager.AIPlayerTradeControllerNTSCheck;
        ctrl.ReInitFromNpcTrader(npcTrader, aiPlayerID);
        ctrl.UpdateItemsFromNpcTrader(npcTrader);
        ctrl.UpdateItemsFromAIPlayerYou(aiPlayerID);
        // Returns the first mismatch between the client's lines and the loaded stock as a
        // TRADE_INVALID code.
        TRADE_INVALID valid = ctrl.SetUpFromNTSFromClientServer(nts);
        if (valid != TRADE_INVALID.VALID)
        {
            SendAIEventTradeActionFromServerInvalid(npcYou, npcTrader, aiPlayerID, valid);
            return;
        }

        // Lines that pass validation can still amount to no change; that case is rejected instead
        // of executed.
        if (!ctrl.IsAnyActionDone())
        {
            SendAIEventTradeActionFromServerInvalid(npcYou, npcTrader, aiPlayerID, TRADE_INVALID.NO_TRADE_ACTIONS);
            return;
        }


        // The message carries no price; the server derives it from the requester's currency
        // counted in its zones and the trader's own currency count.
        ctrl.RecalculateAll(npcYou, npcTrader, TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, aiPlayerID),
            npcTrader.NpcTradeController.CurrencyCount);


        // Execution depends on what the trader deals in; each branch returns VALID only after it
        // has queued, removed and spawned the goods.
        if (ctrl.IsNpcTrader)
        {
            valid = TryExecuteTradeNpcNpcTrader(ctrl, npcYou, npcTrader);
        }
        else if (ctrl.IsAnimalTrader)
        {
            valid = TryExecuteTradeNpcAnimalTrader(ctrl, npcYou, npcTrader);
        }
        else
        {
            valid = TryExecuteTradeNpcTrader(ctrl, npcYou, npcTrader);
        }

        if (valid != TRADE_INVALID.VALID)
        {
            SendAIEventTradeActionFromServerInvalid(npcYou, npcTrader, aiPlayerID, valid);
            return;
        }

        // The trader's purse moves opposite to PriceExactYou in currency units and is floored at
        // zero. Example: trader holds 500 and PriceExactYou = -2 (requester pays 200) gives 500 +
        // 200 = 700; PriceExactYou = 7 gives 500 - 700 = -200, clamped to 0.
        int newCurrencyCountTrader = npcTrader.NpcTradeController.CurrencyCount + -(int)(ctrl.PriceExactYou * MAX_DIFF_ITEMS_PER_TRADE);
        newCurrencyCountTrader = Mathf.Clamp(newCurrencyCountTrader, 0, int.MaxValue);

        // Null skill infos are sent unless the full trade value truncates to more than 1; then
        // both NPCs get a charisma update scaled by that value.
        NTS_NpcSkillSyncInfo npcSkillYou = NTS_NpcSkillSyncInfo.Null();
        NTS_NpcSkillSyncInfo npcSkillTrader = NTS_NpcSkillSyncInfo.Null();
        int fullTradeValue = (int)ctrl.PriceFullTradeValue;
        if (fullTradeValue > 1)
        {
            npcSkillYou = NpcAttributeManager.ASV_Charism(npcYou, fullTradeValue);
            npcSkillTrader = NpcAttributeManager.ASV_Charism(npcTrader, fullTradeValue);
        }

        //success -> send success
        nts = CreateNTSTradeActionClient(npcYou, npcTrader, ctrl);
        // The item lines in the reply are rebuilt from the server's controller after execution,
        // then reused as the lines clients apply to trader stock.
        SendAIEventTradeActionFromServerValid(nts, npcYou, npcTrader, aiPlayerID, newCurrencyCountTrader, npcSkillYou, npcSkillTrader);
    }

    /// <summary>
    /// Executes a trade in captive NPCs. Currency comes first: a negative PriceExactYou gathers the
    /// requester's currency containers, failing with CURRENCY_YOU if too little is found, and a
    /// positive one queues a currency spawn capped at the trader's currency. Positive lines are
    /// NPCs the requester sells, negative ones NPCs it buys; each bought NPC must pass
    /// IsNpcBuySellValid and share the trader's owner. Then currency is removed, spawned, the NPCs
    /// are handed over through AIPrisonManager and AINpcManager, and a faction entry is recorded.
    /// </summary>
    private static TRADE_INVALID TryExecuteTradeNpcNpcTrader(AIPlayerTradeController aiTradeController, Npc npcYou,
        Npc npcTrader)
    {
        //npc == actual npc, item == container
        //currency item
        npcsBuy.Clear();
        npcsSell.Clear();
        itemContainerDestroyStructsCurrency.Clear();
        itemContainerSpawnStructs.Clear();
        itemUnitsToSpawn.Clear();

        //Currency
        if (aiTradeController.PriceExactYou < 0)
        {
            // Paying: for PriceExactYou = -3 the struct's RemoveCount is 300, and the gathered
            // containers land in idsCur.ItemContainers for removal later.
            ItemContainerDestroyStruct idsCur = new ItemContainerDestroyStruct
            {
                RemoveCount = -(int)(aiTradeController.PriceExactYou * MAX_DIFF_ITEMS_PER_TRADE)
            };
            bool res = ItemContainerManager.GetItemContainersZoneRemove(idsCur.ItemContainers,
                ItemDataBase.GetItemByID<ItemResource>(Settings.ITEMID_CURRENCY),
                0, idsCur.RemoveCount, npcYou.NTIdentity.OwnerID);
            if (!res) return TRADE_INVALID.CURRENCY_YOU;

            itemContainerDestroyStructsCurrency.Add(idsCur);
        }
        else if (aiTradeController.PriceExactYou > 0)
        {
            // Being paid: the amount is capped at CurrencyCountTrader before conversion, so the
            // spawned currency is at most that value times 100.
            decimal currencyTrade = aiTradeController.PriceExactYou;
            if (currencyTrade > aiTradeController.CurrencyCountTrader)
                currencyTrade = aiTradeController.CurrencyCountTrader;
            ItemUnitResource iur = ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(Settings.ITEMID_CURRENCY), (int)(currencyTrade * MAX_DIFF_ITEMS_PER_TRADE), null);
            itemUnitsToSpawn.Add(iur);
        }

        //Sell
        foreach (AIPlayerTradeItem aiPlayerItem in aiTradeController.AIPlayerTradeItems)
            if (aiPlayerItem.CountAction > 0)
                npcsSell.Add(aiPlayerItem.Npc);
        //Buy
        foreach (AIPlayerTradeItem aiPlayerItem in aiTradeController.AIPlayerTradeItems)
            if (aiPlayerItem.CountAction < 0)
                npcsBuy.Add(aiPlayerItem.Npc);


        //TERRAIN CHECK
        //EXTRA TRADER CURRENCY CHECK. NOT IN diff BECAUSE ITS FOR UI ONLY
        foreach (Npc npc in npcsBuy)
        {
            // The requester's own owner ID is passed as seller here; any bought NPC that fails
            // aborts before RemoveItemContainerServer or any spawn runs.
            if (!IsNpcBuySellValid(npc, npcTrader, npcYou, npcYou.NTIdentity.OwnerID)) return TRADE_INVALID.TRADE_NPC_INVALID;
            if (npc.NTIdentity.OwnerID != npcTrader.NTIdentity.OwnerID) return TRADE_INVALID.TRADE_NPC_WRONGOWNER_TRADER;
        }

        // Receives the cleared spawn-struct list and the queued currency units together with the
        // trader's position and MAX_TRADINGZONE_DIST; both lists are spawned below, after the
        // currency removal.
        ItemCreator.TrySpawnItemContainersTradeZones(itemContainerSpawnStructs, itemUnitsToSpawn,
            npcTrader.transform.position, AITF.MAX_TRADINGZONE_DIST, npcYou.NTIdentity.OwnerID);

        //Remove items from you
        if (itemContainerDestroyStructsCurrency.Count != 0)
            ItemCreator.RemoveItemContainerServer(itemContainerDestroyStructsCurrency, ItemCreator.DESTROY_TYPE.REMOVED);
        //ITEMCONTAINER SPAWNED ZONE
        if (itemContainerSpawnStructs.Count != 0)
            ItemCreator.TrySpawnItemUnitServerList(itemContainerSpawnStructs, npcYou.NTIdentity.OwnerID);
        // Queued units are spawned on the trader's current terrain block, owned by the requester.
        if (itemUnitsToSpawn.Count != 0)
            ItemCreator.TrySpawnItemUnitServer(itemUnitsToSpawn, npcTrader.NpcMoveController.GetCurrentTerrainBlock(),
                npcYou.NTIdentity.OwnerID, ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);


        //Sell
        if (npcsSell.Count != 0)
            foreach (Npc npc in npcsSell)
                AIPrisonManager.NT_AINpcPrisonSellServer(npcTrader, npc, npcYou.NTIdentity.OwnerID);
        //Buy
        if (npcsBuy.Count != 0)
            AINpcManager.NT_AIBuyNpcsServer(npcYou, npcYou.NTIdentity.OwnerID, npcTrader.NTIdentity.OwnerID, npcTrader.AIController, npcsBuy);

        //FR
        AIFactionManager.AddFRTradeServer(npcTrader.AIController.ID, npcTrader.NTIdentity.OwnerID, npcYou.NTIdentity.OwnerID,
            (int)(aiTradeController.PriceFullTradeValue * MAX_DIFF_ITEMS_PER_TRADE), NTTimeManager.NTTimeGame);

        return TRADE_INVALID.VALID;
    }

    /// <summary>
    /// True only when both NPCs exist and TerrainPathManager finds a path between their current
    /// terrain blocks; IsNpcBuySellValid uses it for prisoners.
    /// </summary>
    public static bool CheckPrisonerPathToNpcTrader(Npc npcTrader, Npc npcPrisoner)
    {
        if (npcTrader == null || npcPrisoner == null)
            return false;

        bool result = TerrainPathManager.IsTerrainPathValidOnly(npcTrader.NpcMoveController.GetCurrentTerrainBlock(),
            npcPrisoner.NpcMoveController.GetCurrentTerrainBlock(), uint.MaxValue);
        return result;
    }

    /// <summary>
    /// Same path test as for prisoners, between the trader's and the animal's terrain blocks.
    /// </summary>
    public static bool CheckAnimalPathToAnimalTrader(Npc npcTrader, Animal animal)
    {
        if (npcTrader == null || animal == null)
            return false;

        bool result = TerrainPathManager.IsTerrainPathValidOnly(npcTrader.NpcMoveController.GetCurrentTerrainBlock(),
            animal.AnimalMoveController.GetCurrentTerrainBlock(), uint.MaxValue);
        return result;
    }

    /// <summary>
    /// Animal trades mirror the NPC version with the same currency handling and spawn order, but
    /// bought animals are checked with IsAnimalBuySellValidd alone, with no owner comparison, and
    /// each animal is handed over one by one through AITameManager.
    /// </summary>
    private static TRADE_INVALID TryExecuteTradeNpcAnimalTrader(AIPlayerTradeController aiTradeController, Npc npcYou, Npc npcTrader)
    {
        //npc == actual npc, item == container
        //currency item
        animalsBuy.Clear();
        animalsSell.Clear();
        itemContainerDestroyStructsCurrency.Clear();
        itemContainerSpawnStructs.Clear();
        itemUnitsToSpawn.Clear();

        //Currency
        if (aiTradeController.PriceExactYou < 0)
        {
            ItemContainerDestroyStruct idsCur = new ItemContainerDestroyStruct
            {
                RemoveCount = -(int)(aiTradeController.PriceExactYou * MAX_DIFF_ITEMS_PER_TRADE)
            };
            bool res = ItemContainerManager.GetItemContainersZoneRemove(idsCur.ItemContainers,
                ItemDataBase.GetItemByID<ItemResource>(Settings.ITEMID_CURRENCY),
                0, idsCur.RemoveCount, npcYou.NTIdentity.OwnerID);
            if (!res) return TRADE_INVALID.CURRENCY_YOU;

            itemContainerDestroyStructsCurrency.Add(idsCur);
        }
        else if (aiTradeController.PriceExactYou > 0)
        {
            decimal currencyTrade = aiTradeController.PriceExactYou;
            if (currencyTrade > aiTradeController.CurrencyCountTrader)
                currencyTrade = aiTradeController.CurrencyCountTrader;
            ItemUnitResource iur = ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(Settings.ITEMID_CURRENCY), (int)(currencyTrade * MAX_DIFF_ITEMS_PER_TRADE), null, default);
            itemUnitsToSpawn.Add(iur);
        }

        //Sell
        foreach (AIPlayerTradeItem aiPlayerItem in aiTradeController.AIPlayerTradeItems)
            if (aiPlayerItem.CountAction > 0)
                animalsSell.Add(aiPlayerItem.Animal);
        //Buy
        foreach (AIPlayerTradeItem aiPlayerItem in aiTradeController.AIPlayerTradeItems)
            if (aiPlayerItem.CountAction < 0)
                animalsBuy.Add(aiPlayerItem.Animal);


        //TERRAIN CHECK
        //EXTRA TRADER CURRENCY CHECK. NOT IN diff BECAUSE ITS FOR UI ONLY
        foreach (Animal animal in animalsBuy)
        {
            // Any bought animal that fails aborts the whole trade before currency is removed,
            // reporting the NPC code TRADE_NPC_INVALID.
            if (!IsAnimalBuySellValidd(animal, npcTrader, npcYou, npcYou.NTIdentity.OwnerID))
                return TRADE_INVALID.TRADE_NPC_INVALID;
        }

        ItemCreator.TrySpawnItemContainersTradeZones(itemContainerSpawnStructs, itemUnitsToSpawn,
            npcTrader.transform.position, MAX_TRADINGZONE_DIST, npcYou.NTIdentity.OwnerID);

        //Remove items from you
        if (itemContainerDestroyStructsCurrency.Count != 0)
            ItemCreator.RemoveItemContainerServer(itemContainerDestroyStructsCurrency, ItemCreator.DESTROY_TYPE.REMOVED);

        //ITEMCONTAINER SPAWNED ZONE
        if (itemContainerSpawnStructs.Count != 0)
            ItemCreator.TrySpawnItemUnitServerList(itemContainerSpawnStructs, npcYou.NTIdentity.OwnerID);
        if (itemUnitsToSpawn.Count != 0)
            ItemCreator.TrySpawnItemUnitServer(itemUnitsToSpawn, npcTrader.NpcMoveController.GetCurrentTerrainBlock(), npcYou.NTIdentity.OwnerID, ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);

        //Sell
        if (animalsSell.Count != 0)
            foreach (Animal animal in animalsSell)
                AITameManager.NT_AITameCreatureSellServer(npcTrader, animal);
        //Buy
        if (animalsBuy.Count != 0)
            foreach (Animal animal in animalsBuy)
                AITameManager.NT_AITameCreatureBuyServer(npcYou, animal);

        //FR
        AIFactionManager.AddFRTradeServer(npcTrader.AIController.ID, npcTrader.NTIdentity.OwnerID, npcYou.NTIdentity.OwnerID,
            (int)(aiTradeController.PriceFullTradeValue * MAX_DIFF_ITEMS_PER_TRADE), NTTimeManager.NTTimeGame);

        return TRADE_INVALID.VALID;
    }

    /// <summary>
    /// Executes an item trade. Each sold line (positive CountAction) must gather enough containers
    /// of that item and quality owned by the requester, else NO_ITEMS_YOU; each bought line
    /// (negative) queues a spawn of -CountAction units at that quality. All gathering and checking
    /// ends before the first RemoveItemContainerServer call, so an early return leaves removals and
    /// spawns unrun.
    /// </summary>
    private static TRADE_INVALID TryExecuteTradeNpcTrader(AIPlayerTradeController aiTradeController, Npc npcYou,
        Npc npcTrader)
    {
        //npc == actual npc, item == container
        //currency item
        itemContainerDestroyStructs.Clear();
        itemContainerDestroyStructsCurrency.Clear();
        itemContainerSpawnStructs.Clear();
        itemUnitsToSpawn.Clear();

        //Currency
        if (aiTradeController.PriceExactYou < 0)
        {
            ItemContainerDestroyStruct idsCur = new ItemContainerDestroyStruct
            {
                RemoveCount = -(int)(aiTradeController.PriceExactYou * MAX_DIFF_ITEMS_PER_TRADE)
            };
            bool res = ItemContainerManager.GetItemContainersZoneRemove(idsCur.ItemContainers,
                ItemDataBase.GetItemByID<ItemResource>(Settings.ITEMID_CURRENCY),
                0, idsCur.RemoveCount, npcYou.NTIdentity.OwnerID);
            if (!res) return TRADE_INVALID.CURRENCY_YOU;

            itemContainerDestroyStructsCurrency.Add(idsCur);
        }
        else if (aiTradeController.PriceExactYou > 0)
        {
            decimal currencyTrade = aiTradeController.PriceExactYou;
            if (currencyTrade > aiTradeController.CurrencyCountTrader)
                currencyTrade = aiTradeController.CurrencyCountTrader;
            ItemUnitResource iur = ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(Settings.ITEMID_CURRENCY), (int)(currencyTrade * MAX_DIFF_ITEMS_PER_TRADE), null, default);
            itemUnitsToSpawn.Add(iur);
        }

        //Sell
        foreach (AIPlayerTradeItem aiPlayerItem in aiTradeController.AIPlayerTradeItems)
        {
            // For CountAction 5 the struct's RemoveCount is 5 and GetItemContainersZoneRemove must
            // find 5 units of that item at that quality in the requester's zones.
            if (aiPlayerItem.CountAction > 0)
            {
                ItemContainerDestroyStruct ids = new ItemContainerDestroyStruct
                {
                    RemoveCount = aiPlayerItem.CountAction
                };
                bool res = ItemContainerManager.GetItemContainersZoneRemove(ids.ItemContainers,
                    aiPlayerItem.Item,
                    aiPlayerItem.Quality, aiPlayerItem.CountAction, npcYou.NTIdentity.OwnerID);
                if (!res) return TRADE_INVALID.NO_ITEMS_YOU;

                itemContainerDestroyStructs.Add(ids);
            }
        }
        //Buy
        foreach (AIPlayerTradeItem aiPlayerItem in aiTradeController.AIPlayerTradeItems)
            if (aiPlayerItem.CountAction < 0)
            {
                // Buying 3 arrives as CountAction -3 and queues 3 units at the line's quality,
                // next to any currency the trader pays.
                ItemUnitResource iur = ItemUnitResource.NewItemUnitResourceQuality(aiPlayerItem.Item, -aiPlayerItem.CountAction, aiPlayerItem.Quality);
                itemUnitsToSpawn.Add(iur);
            }
        //TERRAIN CHECK


        ItemCreator.TrySpawnItemContainersTradeZones(itemContainerSpawnStructs, itemUnitsToSpawn,
            npcTrader.transform.position, AITF.MAX_TRADINGZONE_DIST, npcYou.NTIdentity.OwnerID);

        //remove items from you
        if (itemContainerDestroyStructsCurrency.Count != 0)
            ItemCreator.RemoveItemContainerServer(itemContainerDestroyStructsCurrency, ItemCreator.DESTROY_TYPE.REMOVED);
        // Sold items are removed after the currency, both with DESTROY_TYPE.REMOVED, and only once
        // every line has been gathered.
        if (itemContainerDestroyStructs.Count != 0)
        {
            Log.Writeln(itemContainerDestroyStructs.Count + " destroy structs");
            ItemCreator.RemoveItemContainerServer(itemContainerDestroyStructs, ItemCreator.DESTROY_TYPE.REMOVED);
        }

        //ITEMCONTAINER SPAWNED ZONE
        if (itemContainerSpawnStructs.Count != 0)
            ItemCreator.TrySpawnItemUnitServerList(itemContainerSpawnStructs, npcYou.NTIdentity.OwnerID);
        if (itemUnitsToSpawn.Count != 0)
            ItemCreator.TrySpawnItemUnitServer(itemUnitsToSpawn, npcTrader.NpcMoveController.GetCurrentTerrainBlock(),
                npcYou.NTIdentity.OwnerID, ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);

        AIFactionManager.AddFRTradeServer(npcTrader.AIController.ID, npcTrader.NTIdentity.OwnerID, npcYou.NTIdentity.OwnerID,
            (int)(aiTradeController.PriceFullTradeValue * MAX_DIFF_ITEMS_PER_TRADE), NTTimeManager.NTTimeGame);

        return TRADE_INVALID.VALID;
    }

    /// <summary>
    /// Builds the success reply, applies it on the server first through
    /// OnAIEventTradeActionValidAction, then broadcasts it; clients reach the same apply step
    /// through AIEventTradeActionFromServerClient.
    /// </summary>
    private static void SendAIEventTradeActionFromServerValid(NTS_AIEventTradeActionFromClient ntsClient,
        Npc npcYou, Npc npcTrader, int aiPlayerIDRequest, int newCurrencyCountTrader, NTS_NpcSkillSyncInfo ntsSkillYou, NTS_NpcSkillSyncInfo ntsSkillTrader)
    {
        NTS_AIEventTradeActionFromServer nts = new NTS_AIEventTradeActionFromServer
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            IsInvalid = (byte)TRADE_INVALID.VALID,
            AIPlayerIDRequest = aiPlayerIDRequest,
            NTIdentityIDNpcYou = NTIdentityManager.GetIDOfObject(npcYou),
            NTIdentityIDNpcTrader = NTIdentityManager.GetIDOfObject(npcTrader),
            NTS_ItemCountInfos = ntsClient.NTS_ItemCountInfos,
            NewCurrencyCountTrader = newCurrencyCountTrader,
            NTS_NpcSkillSyncInfoYou = ntsSkillYou,
            NTS_NpcSkillSyncInfoTrader = ntsSkillTrader
        };

        OnAIEventTradeActionValidAction(nts);

        NetworkAIEventManager.SendAIEventTradeActionFromServer(nts);
    }

    /// <summary>
    /// Failure reply: only the reason, requester and NPC IDs are filled, so TimeStamp, item lines
    /// and skill infos keep their defaults. It is applied locally before broadcasting.
    /// </summary>
    private static void SendAIEventTradeActionFromServerInvalid(Npc npcYou, Npc npcTrader,
        int aiPlayerIDRequest, TRADE_INVALID invalidID)
    {
        NTS_AIEventTradeActionFromServer nts = new NTS_AIEventTradeActionFromServer
        {
            IsInvalid = (byte)invalidID,
            AIPlayerIDRequest = aiPlayerIDRequest,
            NTIdentityIDNpcYou = NTIdentityManager.GetIDOfObject(npcYou),
            NTIdentityIDNpcTrader = NTIdentityManager.GetIDOfObject(npcTrader)
        };

        OnAIEventTradeActionInvalidAction(nts);

        NetworkAIEventManager.SendAIEventTradeActionFromServer(nts);
    }

    /// <summary>
    /// Applies a successful NPC trade on any machine. Item traders get their stock adjusted, animal
    /// trades make the requester's owner recheck squads and defence pets, then the trader's
    /// currency is overwritten with the server's value, the panel refreshes for the main owner and
    /// both NPCs get a trade relationship entry.
    /// </summary>
    private static void OnAIEventTradeActionValidAction(NTS_AIEventTradeActionFromServer nts)
    {
        Npc npcYou = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpcYou);
        Npc npcTrader = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpcTrader);

        //remove items, add items, shake hands (make partner?)
        if (npcTrader.NpcTradeController.IsNpcTrader)
        {
        }
        else if (npcTrader.NpcTradeController.IsAnimalTrader)
        {
            AISquadManager.TryUpdateSquadsStillValid(npcYou.NTIdentity.OwnerID);
            MoodFunctions.CheckGlobalDefencePets(npcYou.NTIdentity.OwnerID);
        }
        else
        {
            // For every trade option matching a line's ID and quality, the line's count is added
            // (the double minus cancels): selling 3 raises the option by 3, buying 2 lowers it by
            // 2.
            foreach (NpcTradeOption nto in npcTrader.NpcTradeController.NpcTradeOptions)
                for (var i = 0; i < nts.NTS_ItemCountInfos.Length; i++)
                    if (nto.ID == nts.NTS_ItemCountInfos[i].ItemID && nto.Quality == nts.NTS_ItemCountInfos[i].Quality)
                        nto.Count -= -nts.NTS_ItemCountInfos[i].Count;
        }

        // Taken from the server's computed value instead of recalculated, so each machine ends
        // with the number the server clamped.
        npcTrader.NpcTradeController.CurrencyCount = nts.NewCurrencyCountTrader;

        //UPDATE UI
        if (npcYou != null && npcYou.NTIdentity.IsMainOwner())
        {
            if (npcTrader.NpcTradeController.IsNpcTrader)
                MainManager.UIManager.UITradeMainPanelScript.NTUpdateFromTrader();
            if (npcTrader.NpcTradeController.IsAnimalTrader)
                MainManager.UIManager.UITradeMainPanelScript.NTUpdateFromTrader();
            MainManager.UIManager.UITradeMainPanelScript.NTUpdateTradeController();
        }

        // The trade interaction is stamped with the server's TimeStamp from the reply, not the
        // local game time.
        AIRelationShipManager.NTAddSRExpireSelfBoth(npcYou, npcTrader, AIRelationShipManager.ID_INTERACTION_TRADE, nts.TimeStamp);
        Log.Writeln(Log.INFO, "Trade executed");
    }

    /// <summary>
    /// Client receive path for NPC trade replies: clears WFSA when the reply answers the main
    /// owner, routes failures to the invalid handler, and on success applies the trade and then the
    /// two skill updates.
    /// </summary>
    public static void AIEventTradeActionFromServerClient(NTS_AIEventTradeActionFromServer nts)
    {
        if (nts.AIPlayerIDRequest == NTSettings.MAIN_OWNER_ID) SetWFSA(false);

        if (nts.IsInvalid != (int)TRADE_INVALID.VALID)
        {
            OnAIEventTradeActionInvalidAction(nts);
            return;
        }

        OnAIEventTradeActionValidAction(nts);
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfoYou);
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfoTrader);
    }

    /// <summary>
    /// Refreshes the trade panel when the requesting NPC belongs to the main owner and logs the
    /// reason by its enum name; no stock or currency changes.
    /// </summary>
    private static void OnAIEventTradeActionInvalidAction(NTS_AIEventTradeActionFromServer nts)
    {
        Npc npcYou = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpcYou);
        Npc npcTrader = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpcTrader);

        if (npcYou != null && npcYou.NTIdentity.IsMainOwner()) MainManager.UIManager.UITradeMainPanelScript.NTUpdateTradeController();

        Log.Writeln(Log.ERROR, "TradeActionInvalid: " + (TRADE_INVALID)nts.IsInvalid);
    }

    /// <summary>
    /// Server sweep over open player offers. An offer is deleted as TIMEOUT when its timer
    /// finishes, as INVALID_TABLE when either side lacks a trading table, and as INVALID_TRADE when
    /// either side no longer holds its share. Each deletion removes the entry from this very list
    /// through the local apply step, so the index steps back to visit the element that slid into
    /// its place.
    /// </summary>
    public static void UpdateAIPlayerMPTradeOffersServer()
    {
        for (var i = 0; i < AITradeManager.AIPlayerMPTradeInfos.Count; i++)
        {
            AIPlayerMPTradeInfo aiInfo = AITradeManager.AIPlayerMPTradeInfos[i];

            if (aiInfo.NTTimerExpire.IsFinished())
            {
                DeleteAIPlayerMPTradeOffersServer(aiInfo, PLAYER_TET.TIMEOUT);
                i--;
                continue;
            }

            if (!(IsValidMarketTableExisting(aiInfo.AIPlayerOffer.OwnerID) &&
                IsValidMarketTableExisting(aiInfo.AIPlayerReceive.OwnerID)))
            {
                DeleteAIPlayerMPTradeOffersServer(aiInfo, PLAYER_TET.INVALID_TABLE);
                i--;
                continue;
            }

            if (!IsAIPlayerMPTradeInfoValid(aiInfo))
            {
                DeleteAIPlayerMPTradeOffersServer(aiInfo, PLAYER_TET.INVALID_TRADE);
                i--;
                continue;
            }
        }
    }

    /// <summary>
    /// Ends the offer's AI events with ENDED_WA, then sends a delete with -2 as requester ID, since
    /// no client asked for it.
    /// </summary>
    private static void DeleteAIPlayerMPTradeOffersServer(AIPlayerMPTradeInfo aiInfo, PLAYER_TET executeType)
    {
        AIEventManager.RemoveAIEventsPlayerTrade(aiInfo.ID, AIEvent.REMOVE_REASON.ENDED_WA);
        SendAIEventPlayerTradeActionDeleteFromServerValid(aiInfo, -2, executeType);
    }

    /// <summary>
    /// Builds the delete notice from the stored offer, applies it here, which removes the offer
    /// from the list, and broadcasts it.
    /// </summary>
    private static void SendAIEventPlayerTradeActionDeleteFromServerValid(AIPlayerMPTradeInfo aiInfo,
        int aiPlayerIDRequest, PLAYER_TET executeType)
    {
        NTS_AIEventPlayerTradeActionFromServer nts = new NTS_AIEventPlayerTradeActionFromServer
        {
            ID = aiInfo.ID,
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerIDOffer = aiInfo.AIPlayerOffer.OwnerID,
            AIPlayerIDReceive = aiInfo.AIPlayerReceive.OwnerID,
            AIPlayerIDRequest = aiPlayerIDRequest,
            ExecuteType = (byte)executeType
        };

        OnAIEventPlayerTradeActionDeleteValidAction(nts);

        NetworkAIEventManager.SendAIEventPlayerTradeActionFromServer(nts);
    }

    /// <summary>
    /// True when the player owns at least one interaction component whose table type is MP_TRADING.
    /// </summary>
    public static bool IsValidMarketTableExisting(int aiPlayerID)
    {
        foreach (BuildComponentInteraction bci in MainManager.BuildingManager.BuildComponentsInteraction)
            if (bci.NTIdentity.OwnerID == aiPlayerID)
                if (bci.TableType == BuildComponentInteraction.TABLE_TYPE.MP_TRADING)
                    return true;
        return false;
    }

    /// <summary>
    /// Returns the IsAlliedAllowedOffers setting of the first MP_TRADING table the player owns, or
    /// false when it owns none.
    /// </summary>
    public static bool IsValidMarketTableExistingValid(int aiPlayerID) //their permission for offers;
    {
        foreach (BuildComponentInteraction bci in MainManager.BuildingManager.BuildComponentsInteraction)
            if (bci.NTIdentity.OwnerID == aiPlayerID)
                if (bci.TableType == BuildComponentInteraction.TABLE_TYPE.MP_TRADING)
                    return bci.IsAlliedAllowedOffers;
        return false;
    }

    /// <summary>
    /// Checks that each side still holds what the offer takes from it, counting items in that
    /// player's zones. Currency and items use opposite signs: a negative CurrencyCount is owed by
    /// the offerer and a positive one by the receiver, while positive item lines are owed by the
    /// offerer and negative ones by the receiver. Example: CurrencyCount -150 needs at least 150
    /// with the offerer; item line -4 needs 4 of that quality with the receiver.
    /// </summary>
    private static bool IsAIPlayerMPTradeInfoValid(AIPlayerMPTradeInfo aiInfo)
    {
        if(aiInfo.CurrencyCount < 0)
        {
            int count = TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, aiInfo.AIPlayerOffer.OwnerID);
            if (count < -aiInfo.CurrencyCount)
                return false;
        }
        else if (aiInfo.CurrencyCount > 0)
        {
            int count = TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, aiInfo.AIPlayerReceive.OwnerID);
            if (count < aiInfo.CurrencyCount)
                return false;
        }

        foreach (AIPlayerMPTradeItem item in aiInfo.AIPlayerMPTradeItems)
        {
            Item humo = item.Item;
            if (item.CountAction > 0)
            {
                int count = TerrainZoneItems.GetCountOfItemValuesTotalQuality(humo, aiInfo.AIPlayerOffer.OwnerID, item.Quality);
                if (count < item.CountAction)
                    return false;
            }
            else if (item.CountAction < 0)
            {
                int count = TerrainZoneItems.GetCountOfItemValuesTotalQuality(humo, aiInfo.AIPlayerReceive.OwnerID, item.Quality);
                if (count < -item.CountAction)
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True when any open offer links the two players in either direction; CREATE uses it to refuse
    /// a second offer between the same pair.
    /// </summary>
    public static bool IsAIPlayerMPTradeInfoAIPlayerComboExisting(AIPlayer aiPlayerOffer, AIPlayer aiPlayerReceive)
    {
        foreach (AIPlayerMPTradeInfo aiInfo in AITradeManager.AIPlayerMPTradeInfos)
        {
            if (aiInfo.AIPlayerOffer.OwnerID == aiPlayerOffer.OwnerID && aiInfo.AIPlayerReceive.OwnerID == aiPlayerReceive.OwnerID)
                return true;
            if (aiInfo.AIPlayerOffer.OwnerID == aiPlayerReceive.OwnerID && aiInfo.AIPlayerReceive.OwnerID == aiPlayerOffer.OwnerID)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Same symmetric test on raw owner IDs.
    /// </summary>
    public static bool IsAIPlayerMPTradeInfoAIPlayerComboExisting(int aiPlayerOffer, int aiPlayerReceive)
    {
        foreach (AIPlayerMPTradeInfo aiInfo in AITradeManager.AIPlayerMPTradeInfos)
        {
            if (aiInfo.AIPlayerOffer.OwnerID == aiPlayerOffer && aiInfo.AIPlayerReceive.OwnerID == aiPlayerReceive)
                return true;
            if (aiInfo.AIPlayerOffer.OwnerID == aiPlayerReceive && aiInfo.AIPlayerReceive.OwnerID == aiPlayerOffer)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Linear search by offer ID; null when no open offer has it.
    /// </summary>
    public static AIPlayerMPTradeInfo GetAIPlayerMPTradeInfoByID(int id)
    {
        foreach (AIPlayerMPTradeInfo aiInfo in AITradeManager.AIPlayerMPTradeInfos)
        {
            if (aiInfo.ID == id)
                return aiInfo;
        }
        return null;
    }

    /// <summary>
    /// Rebuilds an offer from a server message. Each line's item is looked up as ItemResource by
    /// its ID, and the expiry timer starts from the message's TimeStamp instead of the local clock.
    /// </summary>
    private static void CreateAIPlayerMPTradeInfo(AIPlayer aiPlayerOffer, AIPlayer aiPlayerReceive, NTS_AIEventPlayerTradeActionFromServer nts)
    {
        AIPlayerMPTradeInfo aiInfo = new AIPlayerMPTradeInfo
        {
            ID = nts.ID,
            AIPlayerOffer = aiPlayerOffer,
            AIPlayerReceive = aiPlayerReceive,
            CurrencyFactor = nts.CurrencyFactor,
            IsCounterOffer = nts.ExecuteType == (byte)PLAYER_TET.COUNTER,
            CurrencyCount = nts.CurrencyCount
        };
        aiInfo.NTTimerExpire.ReInit(nts.TimeStamp, (long) (PLAYER_TRADE_OFFER_TIME * 1000));

        for (var i = 0; i < nts.NTS_ItemCountInfos.Length; i++)
        {
            AIPlayerMPTradeItem item = new AIPlayerMPTradeItem
            {
                Item = ItemDataBase.GetItemByID<ItemResource>(nts.NTS_ItemCountInfos[i].ItemID),
                CountAction = nts.NTS_ItemCountInfos[i].Count,
                Quality = nts.NTS_ItemCountInfos[i].Quality
            };

            aiInfo.AIPlayerMPTradeItems.Add(item);
        }

        AITradeManager.AIPlayerMPTradeInfos.Add(aiInfo);
    }

    /// <summary>
    /// Removes the first offer with this ID and does nothing when none matches.
    /// </summary>
    private static void DeleteAIPlayerMPTradeInfo(int id)
    {
        for (var i = 0; i < AITradeManager.AIPlayerMPTradeInfos.Count; i++)
        {
            if (AITradeManager.AIPlayerMPTradeInfos[i].ID == id)
            {
                AITradeManager.AIPlayerMPTradeInfos.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Client request to reject an offer. Like the delete and accept sends below, it carries only
    /// the offer ID, both owner IDs and the type, is refused while WFSA is set, and closes the
    /// offer menu in the panel right away.
    /// </summary>
    public static bool NTSendPlayerTradeActionRejectClient(AIPlayerMPTradeInfo aiInfo)
    {
        if (IsWFSA()) return false;

        NTS_AIEventPlayerTradeActionFromClient ntsYou = new NTS_AIEventPlayerTradeActionFromClient
        {
            ID = aiInfo.ID,
            AIPlayerIDOffer = aiInfo.AIPlayerOffer.OwnerID,
            AIPlayerIDReceive = aiInfo.AIPlayerReceive.OwnerID,
            ExecuteType = (byte)PLAYER_TET.REJECT
        };

        SetWFSA(true); //Waitforserveranswer true
        IsWaitTrade = true;
        SyncTimerTradeWait.SetMin(); //min time in bc
        NetworkAIEventManager.SendAIEventPlayerTradeActionFromClient(ntsYou);
        MainManager.UIManager.UITradeMainPanelScript.NTUpdateTradeControllerAIPlayerCancelOffer();

        return true;
    }

    public static bool NTSendPlayerTradeActionDeleteClient(AIPlayerMPTradeInfo aiInfo)
    {
        if (IsWFSA()) return false;

        NTS_AIEventPlayerTradeActionFromClient ntsYou = new NTS_AIEventPlayerTradeActionFromClient
        {
            ID = aiInfo.ID,
            AIPlayerIDOffer = aiInfo.AIPlayerOffer.OwnerID,
            AIPlayerIDReceive = aiInfo.AIPlayerReceive.OwnerID,
            ExecuteType = (byte)PLAYER_TET.DELETE
        };

        SetWFSA(true); //Waitforserveranswer true
        IsWaitTrade = true;
        SyncTimerTradeWait.SetMin(); //min time in bc
        NetworkAIEventManager.SendAIEventPlayerTradeActionFromClient(ntsYou);
        MainManager.UIManager.UITradeMainPanelScript.NTUpdateTradeControllerAIPlayerCancelOffer();
        return true;
    }

    public static bool NTSendPlayerTradeActionAcceptClient(AIPlayerMPTradeInfo aiInfo)
    {
        if (IsWFSA()) return false;

        NTS_AIEventPlayerTradeActionFromClient ntsYou = new NTS_AIEventPlayerTradeActionFromClient
        {
            ID = aiInfo.ID,
            AIPlayerIDOffer = aiInfo.AIPlayerOffer.OwnerID,
            AIPlayerIDReceive = aiInfo.AIPlayerReceive.OwnerID,
            ExecuteType = (byte)PLAYER_TET.ACCEPT
        };

        SetWFSA(true); //Waitforserveranswer true
        IsWaitTrade = true;
        SyncTimerTradeWait.SetMin(); //min time in bc
        NetworkAIEventManager.SendAIEventPlayerTradeActionFromClient(ntsYou);
        MainManager.UIManager.UITradeMainPanelScript.NTUpdateTradeControllerAIPlayerCancelOffer();
        return true;
    }

    /// <summary>
    ///     Send AIEvent from Client: Can you trade with me (diff from hovered item count stuff)? And you do this for me, and
    ///     i do this for you.
    /// </summary>
    public static bool NTSendPlayerTradeActionClient(int aiPlayerIDThis, int aiPlayerTargetID, float currencyFactor,
        AIPlayerTradeController aiTradeController, bool isCounterOffer, int id)
    {
        // Client request to create or counter an offer. The id is read by the server only for a
        // counter, to find the offer being replaced; for CREATE the server assigns a fresh ID.
        if (IsWFSA()) return false;

        //Create list of trades with items and counts for the server
        NTS_AIEventPlayerTradeActionFromClient ntsYou =
            CreateNTSPlayerTradeActionClient(aiPlayerIDThis, aiPlayerTargetID, currencyFactor, aiTradeController);
        if (ntsYou.NTS_ItemCountInfos == null || ntsYou.NTS_ItemCountInfos.Length == 0) return false;

        ntsYou.ID = id;
        // CREATE unless this answers an existing offer, in which case COUNTER makes the server
        // replace that offer.
        ntsYou.ExecuteType = (byte)PLAYER_TET.CREATE;
        if (isCounterOffer) ntsYou.ExecuteType = (byte)PLAYER_TET.COUNTER;
        SetWFSA(true); //Waitforserveranswer true
        IsWaitTrade = true;
        SyncTimerTradeWait.SetMin(); //min time in bc
        NetworkAIEventManager.SendAIEventPlayerTradeActionFromClient(ntsYou);
        aiTradeController.ClearTradeActions();
        MainManager.UIManager.UITradeMainPanelScript.NTUpdateTradeControllerAIPlayerOffer();

        return true;
    }

    /// <summary>
    /// Same packing as the NPC builder but always keyed by item ID, plus the currency in whole
    /// units: CurrencyCount = (int)(PriceExactYou * 100), so -1.5 becomes -150, which
    /// IsAIPlayerMPTradeInfoValid reads as the offerer owing 150.
    /// </summary>
    private static NTS_AIEventPlayerTradeActionFromClient CreateNTSPlayerTradeActionClient(int aiPlayerIDOffer, int aiPlayerIDReceive, float currencyFactor,
        AIPlayerTradeController aiTradeController)
    {
        aiPlayerTradeItemsCheck.Clear();
        //get offer drops yet no update of item counter to equilize them
        foreach (AIPlayerTradeItem item in aiTradeController.AIPlayerTradeItems)
            if (item.CountAction != 0) aiPlayerTradeItemsCheck.Add(item);

        if (aiPlayerTradeItemsCheck.Count > MAX_DIFF_ITEMS_PER_TRADE)
            //Just to be sure
            return default;

        NTS_AIEventPlayerTradeActionFromClient ntsYour = new NTS_AIEventPlayerTradeActionFromClient
        {
            AIPlayerIDOffer = aiPlayerIDOffer,
            AIPlayerIDReceive = aiPlayerIDReceive,
            CurrencyCount = (int)(aiTradeController.PriceExactYou * MAX_DIFF_ITEMS_PER_TRADE),
            CurrencyFactor = currencyFactor,
            NTS_ItemCountInfos = new NTS_ItemCountInfoQuality[aiPlayerTradeItemsCheck.Count]
        };

        for (var i = 0; i < aiPlayerTradeItemsCheck.Count; i++)
            ntsYour.NTS_ItemCountInfos[i] = new NTS_ItemCountInfoQuality
            {
                ItemID = aiPlayerTradeItemsCheck[i].Item.PSIItem.ID,
                Count = aiPlayerTradeItemsCheck[i].CountAction,
                Quality = aiPlayerTradeItemsCheck[i].Quality
            };

        return ntsYour;
    }

    /// <summary>
    ///     Recieve on Server: Can you trade with me (diff from hovered item count stuff)? And you do this for me, and
    ///     i do this for you.
    /// </summary>
    public static void AIEventPlayerTradeActionFromClientServer(NTS_AIEventPlayerTradeActionFromClient nts, int aiPlayerID)
    {
        // Server handler for player offers, dispatched by ExecuteType; a type not handled below is
        // answered with UNKNOWN.
        if (aiPlayerID == NTSettings.MAIN_OWNER_ID) SetWFSA(false);

        AIPlayer aiPlayerOffer = AIPlayerManager.GetAIPlayer(nts.AIPlayerIDOffer);
        AIPlayer aiPlayerReceive = AIPlayerManager.GetAIPlayer(nts.AIPlayerIDReceive);

        PLAYER_TET executeType = (PLAYER_TET)nts.ExecuteType;
        // Delete and reject need only an existing offer; its AI events end with ENDED_WA and the
        // delete reply, built from the request, removes it on each machine that applies it.
        if (executeType == PLAYER_TET.DELETE || executeType == PLAYER_TET.REJECT)
        {
            AIPlayerMPTradeInfo aiInfo = GetAIPlayerMPTradeInfoByID(nts.ID);
            if (aiInfo == null)
            {
                SendAIEventPlayerTradeActionFromServerInvalid(aiPlayerOffer, aiPlayerReceive, aiPlayerID, PLAYER_TRADE_INVALID.OFFER_NOT_EXISTS);
                return;
            }

            AIEventManager.RemoveAIEventsPlayerTrade(aiInfo.ID, AIEvent.REMOVE_REASON.ENDED_WA);
            SendAIEventPlayerTradeActionDeleteFromServerValid(nts, aiPlayerOffer, aiPlayerReceive, aiPlayerID, executeType);
            return;
        }

        if (executeType == PLAYER_TET.ACCEPT)
        {
            AIPlayerMPTradeInfo aiInfo = GetAIPlayerMPTradeInfoByID(nts.ID);
            if (aiInfo == null)
            {
                SendAIEventPlayerTradeActionFromServerInvalid(aiPlayerOffer, aiPlayerReceive, aiPlayerID, PLAYER_TRADE_INVALID.OFFER_NOT_EXISTS);
                return;
            }

            // Only the receiving player may accept; any other requester is answered with UNKNOWN.
            if (aiInfo.AIPlayerReceive == null || aiInfo.AIPlayerReceive.OwnerID != aiPlayerID)
            {
                SendAIEventPlayerTradeActionFromServerInvalid(aiPlayerOffer, aiPlayerReceive, aiPlayerID, PLAYER_TRADE_INVALID.UNKNOWN);
                return;
            }

            // The check controller is loaded from the stored offer and both players' current
            // goods, and prices are recomputed from each side's zone currency and the offer's
            // currency factor, so the deal runs against present stock.
            AIPlayerTradeController ctrl = AITradeManager.AIPlayerTradeControllerNTSCheck;
            ctrl.ReInitFromAIPlayerCancelOffer(aiInfo, false);
            ctrl.UpdateItemsFromAIPlayerTarget(aiPlayerReceive.OwnerID);
            ctrl.UpdateItemsFromAIPlayerYou(aiPlayerOffer.OwnerID);
            ctrl.RecalculateAllAIPlayerTradeOffer(TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, aiPlayerOffer.OwnerID),
                TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, aiPlayerReceive.OwnerID), aiInfo.CurrencyFactor);


            PLAYER_TRADE_INVALID valid = TryExecutePlayerTrade(aiInfo, ctrl);
            if (valid != PLAYER_TRADE_INVALID.VALID)
            {
                SendAIEventPlayerTradeActionFromServerInvalid(aiPlayerOffer, aiPlayerReceive, aiPlayerID, valid);
                return;
            }

            // The offer's AI events end with TRADE_ACCEPT_WA only after the goods have moved.
            AIEventManager.RemoveAIEventsPlayerTrade(aiInfo.ID, AIEvent.REMOVE_REASON.TRADE_ACCEPT_WA);
            SendAIEventPlayerTradeActionAcceptFromServerValid(nts, aiPlayerOffer, aiPlayerReceive, aiPlayerID, aiInfo.ID);
            return;
        }

        // A counter replaces the old offer: its AI events end with ENDED, the request takes a
        // fresh ID from the shared counter, and IDDeleteCounterOffer carries the old ID so the
        // apply step drops the old offer. Example: countering offer 7 while the counter stands at
        // 12 stores offer 12, deletes 7 and leaves the counter at 13.
        if (executeType == PLAYER_TET.COUNTER)
        {
            AIPlayerMPTradeInfo aiInfo = GetAIPlayerMPTradeInfoByID(nts.ID);
            if (aiInfo == null)
            {
                SendAIEventPlayerTradeActionFromServerInvalid(aiPlayerOffer, aiPlayerReceive, aiPlayerID, PLAYER_TRADE_INVALID.OFFER_NOT_EXISTS);
                return;
            }

            //old offer & ai event delete (no wa)
            AIEventManager.RemoveAIEventsPlayerTrade(aiInfo.ID, AIEvent.REMOVE_REASON.ENDED);

            //new offer & ai event create
            nts.ID = AITradeManager.AITRADE_PLAYER_ID++;
            nts.IDDeleteCounterOffer = aiInfo.ID;

            // The counter's offering side gets an OFFER event and the other side a COUNTEROFFER
            // event, both under the new ID.
            AIEventManager.AddAIEventPlayerTrade(aiPlayerOffer, aiPlayerReceive, nts.ID, aiPlayerOffer.OwnerID, AIEventPlayerTrade.TYPE.OFFER);
            AIEventManager.AddAIEventPlayerTrade(aiPlayerOffer, aiPlayerReceive, nts.ID, aiPlayerReceive.OwnerID, AIEventPlayerTrade.TYPE.COUNTEROFFER);
            SendAIEventPlayerTradeActionFromServerValid(nts, aiPlayerOffer, aiPlayerReceive, aiPlayerID, PLAYER_TET.COUNTER);
            return;
        }



        // A new offer is refused if the pair already has one in either direction; otherwise it
        // takes the next ID and each side gets its OFFER or RECEIVE event.
        if (executeType == PLAYER_TET.CREATE)
        {
            //Button remove & add back in case of counter;
            bool iscombo = IsAIPlayerMPTradeInfoAIPlayerComboExisting(aiPlayerOffer, aiPlayerReceive);
            if (iscombo)
            {
                SendAIEventPlayerTradeActionFromServerInvalid(aiPlayerOffer, aiPlayerReceive, aiPlayerID, PLAYER_TRADE_INVALID.OFFER_ALREADY_EXISTS);
                return;
            }

            // Whatever ID the client sent is overwritten with the next value of the shared
            // counter.
            nts.ID = AITradeManager.AITRADE_PLAYER_ID++;
            AIEventManager.AddAIEventPlayerTrade(aiPlayerOffer, aiPlayerReceive, nts.ID, aiPlayerOffer.OwnerID, AIEventPlayerTrade.TYPE.OFFER);
            AIEventManager.AddAIEventPlayerTrade(aiPlayerOffer, aiPlayerReceive, nts.ID, aiPlayerReceive.OwnerID, AIEventPlayerTrade.TYPE.RECEIVE);
            SendAIEventPlayerTradeActionFromServerValid(nts, aiPlayerOffer, aiPlayerReceive, aiPlayerID, PLAYER_TET.CREATE);
            return;
        }

        SendAIEventPlayerTradeActionFromServerInvalid(aiPlayerOffer, aiPlayerReceive, aiPlayerID, PLAYER_TRADE_INVALID.UNKNOWN);
    }

    /// <summary>
    /// Moves goods between two players' market tables. Both tables must exist and stand on known
    /// terrain blocks. Each thing one side gives is gathered from that side's containers and queued
    /// to spawn for the other, and every gather is checked before the first
    /// RemoveItemContainerServer call, so a CURRENCY_ or ITEMS_ failure returns before this method
    /// removes or spawns anything. Afterwards come the offerer's removals, the receiver's, then the
    /// spawns at each table.
    /// </summary>
    private static PLAYER_TRADE_INVALID TryExecutePlayerTrade(AIPlayerMPTradeInfo aiInfo, AIPlayerTradeController aiTradeController)
    {
        //npc == actual npc, item == container
        //currency item
        itemContainerDestroyStructsOffer.Clear();
        itemContainerDestroyStructsCurrencyOffer.Clear();
        itemContainerDestroyStructsReceive.Clear();
        itemContainerDestroyStructsCurrencyReceive.Clear();
        itemContainerSpawnStructsOffer.Clear();
        itemUnitsToSpawnOffer.Clear();

        itemContainerSpawnStructsReceive.Clear();
        itemUnitsToSpawnReceive.Clear();

        Vector3 offer = GetMarketTablePosition(aiInfo.AIPlayerOffer.OwnerID);
        Vector3 receive = GetMarketTablePosition(aiInfo.AIPlayerReceive.OwnerID);
        // GetMarketTablePosition returns Vector3.zero when no table is found, so a zero position
        // is read as a missing table.
        if (offer == Vector3.zero || receive == Vector3.zero)
        {
            return PLAYER_TRADE_INVALID.POSITIONS_INVALID;
        }
        TerrainBlock tbOffer = TF.GetTerrainBlockByGlobalPosition(offer);
        TerrainBlock tbReceive = TF.GetTerrainBlockByGlobalPosition(receive);
        if (tbOffer == null || tbReceive == null)
        {
            return PLAYER_TRADE_INVALID.TERRAINBLOCKS_INVALID;
        }

        //Currency
        if (aiTradeController.PriceExactYou < 0) //offer
        {
            // Offerer pays: PriceExactYou -1.5 gathers 150 currency from the offerer's zones and
            // queues 150 to spawn at the receiver's table.
            ItemContainerDestroyStruct idsCur = new ItemContainerDestroyStruct //Forming ItemContainerDestroyStruct
            {
                RemoveCount = -(int)(aiTradeController.PriceExactYou * MAX_DIFF_ITEMS_PER_TRADE)
            };
            bool res = ItemContainerManager.GetItemContainersZoneRemove(idsCur.ItemContainers,
                (ItemResource)ItemDataBase.GetItemCurrency(),
                0, idsCur.RemoveCount, aiInfo.AIPlayerOffer.OwnerID);
            if (!res) return PLAYER_TRADE_INVALID.CURRENCY_OFFER;

            itemContainerDestroyStructsCurrencyOffer.Add(idsCur);

            ItemUnitResource iur = ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemCurrency(), idsCur.RemoveCount, null);
            itemUnitsToSpawnReceive.Add(iur);
        }
        else if (aiTradeController.PriceExactYou > 0) //receive
        {
            // Receiver pays: PriceExactYou 2 gathers 200 currency from the receiver's zones and
            // queues 200 to spawn for the offerer.
            ItemContainerDestroyStruct idsCur = new ItemContainerDestroyStruct //Forming ItemContainerDestroyStruct
            {
                RemoveCount = (int)(aiTradeController.PriceExactYou * MAX_DIFF_ITEMS_PER_TRADE)
            };
            bool res = ItemContainerManager.GetItemContainersZoneRemove(idsCur.ItemContainers,
                (ItemResource)ItemDataBase.GetItemCurrency(),
                0, idsCur.RemoveCount, aiInfo.AIPlayerReceive.OwnerID);
            if (!res) return PLAYER_TRADE_INVALID.CURRENCY_RECEIVE;

            itemContainerDestroyStructsCurrencyReceive.Add(idsCur);

            ItemUnitResource iur = ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemCurrency(), idsCur.RemoveCount, null);
            itemUnitsToSpawnOffer.Add(iur);
        }

        //POSITIVE ACTION OFFER
        foreach (AIPlayerTradeItem aiPlayerItem in aiTradeController.AIPlayerTradeItems)
        {
            // Offered goods leave the offerer and are queued for the receiver with the same count
            // and quality.
            if (aiPlayerItem.CountAction > 0) //offer
            {
                ItemContainerDestroyStruct ids = new ItemContainerDestroyStruct //Forming ItemContainerDestroyStruct
                {
                    RemoveCount = aiPlayerItem.CountAction
                };
                bool res = ItemContainerManager.GetItemContainersZoneRemove(ids.ItemContainers,
                    aiPlayerItem.Item,
                    aiPlayerItem.Quality, aiPlayerItem.CountAction, aiInfo.AIPlayerOffer.OwnerID);
                if (!res) return PLAYER_TRADE_INVALID.ITEMS_OFFER;

                itemContainerDestroyStructsOffer.Add(ids);

                //Add item
                ItemUnitResource iur = ItemUnitResource.NewItemUnitResourceQuality(aiPlayerItem.Item, ids.RemoveCount, aiPlayerItem.Quality);

                itemUnitsToSpawnReceive.Add(iur);
            }
        }
        //NEGATIVE ACTION RECEIVE
        foreach (AIPlayerTradeItem aiPlayerItem in aiTradeController.AIPlayerTradeItems)
        {
            // Requested goods: CountAction -4 gathers 4 from the receiver and queues 4 for the
            // offerer.
            if (aiPlayerItem.CountAction < 0) //receive
            {
                ItemContainerDestroyStruct ids = new ItemContainerDestroyStruct //Forming ItemContainerDestroyStruct
                {
                    RemoveCount = -aiPlayerItem.CountAction
                };
                bool res = ItemContainerManager.GetItemContainersZoneRemove(ids.ItemContainers,
                    aiPlayerItem.Item,
                    aiPlayerItem.Quality, -aiPlayerItem.CountAction, aiInfo.AIPlayerReceive.OwnerID);
                if (!res) return PLAYER_TRADE_INVALID.ITEMS_RECEIVE;

                itemContainerDestroyStructsReceive.Add(ids);

                //Add item
                ItemUnitResource iur = ItemUnitResource.NewItemUnitResourceQuality(aiPlayerItem.Item, ids.RemoveCount, aiPlayerItem.Quality);

                itemUnitsToSpawnOffer.Add(iur);
            }
        }

        // Spawn placement is prepared around each table separately, with its own lists and owner,
        // so the two sides' deliveries stay apart.
        ItemCreator.TrySpawnItemContainersTradeZones(itemContainerSpawnStructsOffer, itemUnitsToSpawnOffer,
            offer, MAX_TRADINGZONE_DIST, aiInfo.AIPlayerOffer.OwnerID);
        ItemCreator.TrySpawnItemContainersTradeZones(itemContainerSpawnStructsReceive, itemUnitsToSpawnReceive,
            receive, MAX_TRADINGZONE_DIST, aiInfo.AIPlayerReceive.OwnerID);


        //remove items from you
        if (itemContainerDestroyStructsCurrencyOffer.Count != 0)
            ItemCreator.RemoveItemContainerServer(itemContainerDestroyStructsCurrencyOffer, ItemCreator.DESTROY_TYPE.REMOVED);
        //remove items from you
        if (itemContainerDestroyStructsOffer.Count != 0)
            ItemCreator.RemoveItemContainerServer(itemContainerDestroyStructsOffer, ItemCreator.DESTROY_TYPE.REMOVED);


        //remove items from them
        if (itemContainerDestroyStructsCurrencyReceive.Count != 0)
            ItemCreator.RemoveItemContainerServer(itemContainerDestroyStructsCurrencyReceive, ItemCreator.DESTROY_TYPE.REMOVED);
        if (itemContainerDestroyStructsReceive.Count != 0)
            ItemCreator.RemoveItemContainerServer(itemContainerDestroyStructsReceive, ItemCreator.DESTROY_TYPE.REMOVED);


        //ITEMCONTAINER SPAWNED ZONE
        if (itemContainerSpawnStructsOffer.Count != 0)
            ItemCreator.TrySpawnItemUnitServerList(itemContainerSpawnStructsOffer, aiInfo.AIPlayerOffer.OwnerID);
        // Units go onto the terrain block of the offerer's table, owned by the offerer; the
        // receiver's spawns below mirror this.
        if (itemUnitsToSpawnOffer.Count != 0)
            ItemCreator.TrySpawnItemUnitServer(itemUnitsToSpawnOffer, tbOffer,
                aiInfo.AIPlayerOffer.OwnerID, ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);

        //ITEMCONTAINER SPAWNED ZONE
        if (itemContainerSpawnStructsReceive.Count != 0)
            ItemCreator.TrySpawnItemUnitServerList(itemContainerSpawnStructsReceive, aiInfo.AIPlayerReceive.OwnerID);
        if (itemUnitsToSpawnReceive.Count != 0)
            ItemCreator.TrySpawnItemUnitServer(itemUnitsToSpawnReceive, tbReceive,
                aiInfo.AIPlayerReceive.OwnerID, ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);

        return PLAYER_TRADE_INVALID.VALID;
    }

    /// <summary>
    /// Position of the first MP_TRADING table the owner has, in BuildComponentsInteraction order;
    /// Vector3.zero when none.
    /// </summary>
    private static Vector3 GetMarketTablePosition(int ownerID)
    {
        foreach (BuildComponentInteraction bci in MainManager.BuildingManager.BuildComponentsInteraction)
        {
            if (bci.TableType == BuildComponentInteraction.TABLE_TYPE.MP_TRADING)
                if (bci.NTIdentity.OwnerID == ownerID)
                    return bci.transform.position;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Success reply for CREATE and COUNTER: copies the offer's currency, factor, item lines and
    /// the replaced ID from the request, applies them here, then broadcasts.
    /// </summary>
    private static void SendAIEventPlayerTradeActionFromServerValid(NTS_AIEventPlayerTradeActionFromClient ntsClient,
        AIPlayer aiPlayerOffer, AIPlayer aiPlayerReceive, int aiPlayerIDRequest, PLAYER_TET executeType)
    {
        NTS_AIEventPlayerTradeActionFromServer nts = new NTS_AIEventPlayerTradeActionFromServer
        {
            ID = ntsClient.ID,
            IDDeleteCounterOffer = ntsClient.IDDeleteCounterOffer,
            TimeStamp = NTTimeManager.NTTimeGame,
            IsInvalid = (byte)PLAYER_TRADE_INVALID.VALID,
            AIPlayerIDRequest = aiPlayerIDRequest,
            AIPlayerIDOffer = aiPlayerOffer.OwnerID,
            AIPlayerIDReceive = aiPlayerReceive.OwnerID,
            CurrencyFactor = ntsClient.CurrencyFactor,
            CurrencyCount = ntsClient.CurrencyCount,
            NTS_ItemCountInfos = ntsClient.NTS_ItemCountInfos,
            ExecuteType = (byte)executeType
        };

        OnAIEventPlayerTradeActionValidAction(nts);

        NetworkAIEventManager.SendAIEventPlayerTradeActionFromServer(nts);
    }

    /// <summary>
    /// Delete reply for DELETE or REJECT built from the client request; applying it removes the
    /// offer with the request's ID.
    /// </summary>
    private static void SendAIEventPlayerTradeActionDeleteFromServerValid(NTS_AIEventPlayerTradeActionFromClient ntsClient,
        AIPlayer aiPlayerOffer, AIPlayer aiPlayerReceive, int aiPlayerIDRequest, PLAYER_TET executeType)
    {
        NTS_AIEventPlayerTradeActionFromServer nts = new NTS_AIEventPlayerTradeActionFromServer
        {
            ID = ntsClient.ID,
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerIDRequest = aiPlayerIDRequest,
            AIPlayerIDOffer = ntsClient.AIPlayerIDOffer,
            AIPlayerIDReceive = ntsClient.AIPlayerIDReceive,
            ExecuteType = (byte)executeType
        };

        OnAIEventPlayerTradeActionDeleteValidAction(nts);

        NetworkAIEventManager.SendAIEventPlayerTradeActionFromServer(nts);
    }

    /// <summary>
    /// Accept reply carries no goods, since they already moved on the server; applying it only
    /// drops the offer and refreshes the UI.
    /// </summary>
    private static void SendAIEventPlayerTradeActionAcceptFromServerValid(NTS_AIEventPlayerTradeActionFromClient ntsClient,
        AIPlayer aiPlayerOffer, AIPlayer aiPlayerReceive, int aiPlayerIDRequest, int aiPlayerTradeID)
    {
        NTS_AIEventPlayerTradeActionFromServer nts = new NTS_AIEventPlayerTradeActionFromServer
        {
            ID = ntsClient.ID,
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerIDRequest = aiPlayerIDRequest,
            AIPlayerIDOffer = ntsClient.AIPlayerIDOffer,
            AIPlayerIDReceive = ntsClient.AIPlayerIDReceive,
            ExecuteType = (byte)PLAYER_TET.ACCEPT,
        };

        OnAIEventPlayerTradeActionAcceptValidAction(nts);

        NetworkAIEventManager.SendAIEventPlayerTradeActionFromServer(nts);
    }




    /// <summary>
    /// Failure reply for player trades; applying it only logs the reason.
    /// </summary>
    private static void SendAIEventPlayerTradeActionFromServerInvalid(AIPlayer aiPlayerOffer, AIPlayer aiPlayerReceive,
        int aiPlayerIDRequest, PLAYER_TRADE_INVALID invalidID)
    {
        NTS_AIEventPlayerTradeActionFromServer nts = new NTS_AIEventPlayerTradeActionFromServer
        {
            IsInvalid = (byte)invalidID,
            AIPlayerIDRequest = aiPlayerIDRequest,
            AIPlayerIDOffer = aiPlayerOffer.OwnerID,
            AIPlayerIDReceive = aiPlayerReceive.OwnerID
        };

        OnAIEventPlayerTradeActionInvalidAction(nts);

        NetworkAIEventManager.SendAIEventPlayerTradeActionFromServer(nts);
    }

    /// <summary>
    /// Stores a created or countered offer on any machine. Players where the main owner takes part
    /// see a log message, the offering main owner records a trade time for the receiver, a counter
    /// first removes the replaced offer, then the new offer is added and table UIs, signs and the
    /// trade panel refresh.
    /// </summary>
    private static void OnAIEventPlayerTradeActionValidAction(NTS_AIEventPlayerTradeActionFromServer nts)
    {
        AIPlayer aiPlayerOffer = AIPlayerManager.GetAIPlayer(nts.AIPlayerIDOffer);
        AIPlayer aiPlayerReceive = AIPlayerManager.GetAIPlayer(nts.AIPlayerIDReceive);
        PLAYER_TET executeType = (PLAYER_TET)nts.ExecuteType;

        //Success UI POPUP(Send / Counter) cancel? the one who cancels
        if ((aiPlayerOffer != null && aiPlayerOffer.OwnerID == NTSettings.MAIN_OWNER_ID)
            || (aiPlayerReceive != null && aiPlayerReceive.OwnerID == NTSettings.MAIN_OWNER_ID))
        {
            if (executeType == PLAYER_TET.CREATE)
            {
                LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_player_trade_offer")
                                , true, MainManager.Constants.COLOR_LM_GREEN));
            }
            else if (executeType == PLAYER_TET.COUNTER)
            {
                LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_player_trade_counter")
                                , true, MainManager.Constants.COLOR_LM_YELLOW));
            }
        }

        //Update SR
        if (aiPlayerOffer != null && aiPlayerReceive != null) //happens if 2 player connect of same type
        {
            // Recorded only when this machine's main owner made the offer and both players
            // resolve.
            if (aiPlayerOffer.OwnerID == NTSettings.MAIN_OWNER_ID)
            {
                AITradeManager.AddAIPlayerTradeTime(aiPlayerReceive.OwnerID);
            }
        }

        // The replaced offer is removed by its old ID; the new one has a different ID, so the pair
        // ends with a single entry.
        if (executeType == PLAYER_TET.COUNTER)
        {
            DeleteAIPlayerMPTradeInfo(nts.IDDeleteCounterOffer);
        }

        CreateAIPlayerMPTradeInfo(aiPlayerOffer, aiPlayerReceive, nts);

        UpdateBCUI();
        UpdateAllMakeRadioSigns();
        RecheckTradeUI();


        Log.Writeln(Log.INFO, "PlayerTradeActionValid");
    }

    /// <summary>
    /// Removes an offer for any ending: a main owner who takes part sees a red message matched to
    /// DELETE, REJECT, TIMEOUT or the two invalid types, then the entry is deleted by ID and the
    /// UIs refresh.
    /// </summary>
    private static void OnAIEventPlayerTradeActionDeleteValidAction(NTS_AIEventPlayerTradeActionFromServer nts)
    {
        AIPlayer aiPlayerOffer = AIPlayerManager.GetAIPlayer(nts.AIPlayerIDOffer);
        AIPlayer aiPlayerReceive = AIPlayerManager.GetAIPlayer(nts.AIPlayerIDReceive);
        PLAYER_TET executeType = (PLAYER_TET)nts.ExecuteType;

        if ((aiPlayerOffer != null && aiPlayerOffer.OwnerID == NTSettings.MAIN_OWNER_ID)
            || (aiPlayerReceive != null && aiPlayerReceive.OwnerID == NTSettings.MAIN_OWNER_ID))
        {
            if (executeType == PLAYER_TET.DELETE)
            {
                LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_player_trade_cancel")
                        , true, MainManager.Constants.COLOR_LM_RED));
            }
            else if (executeType == PLAYER_TET.REJECT)
            {
                LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_player_trade_reject")
                        , true, MainManager.Constants.COLOR_LM_RED));
            }
            else if (executeType == PLAYER_TET.TIMEOUT)
            {
                LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_player_trade_invalid_timeout")
                        , true, MainManager.Constants.COLOR_LM_RED));
            }
            else if (executeType == PLAYER_TET.INVALID_TRADE || executeType == PLAYER_TET.INVALID_TABLE)
            {
                LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_player_trade_invalid_general")
                        , true, MainManager.Constants.COLOR_LM_RED));
            }
        }

        DeleteAIPlayerMPTradeInfo(nts.ID);

        UpdateBCUI();
        UpdateAllMakeRadioSigns();
        RecheckTradeUI();
    }

    /// <summary>
    /// An accepted offer is removed by ID after a green message for a main owner who takes part;
    /// the goods moved on the server before this.
    /// </summary>
    private static void OnAIEventPlayerTradeActionAcceptValidAction(NTS_AIEventPlayerTradeActionFromServer nts)
    {
        AIPlayer aiPlayerOffer = AIPlayerManager.GetAIPlayer(nts.AIPlayerIDOffer);
        AIPlayer aiPlayerReceive = AIPlayerManager.GetAIPlayer(nts.AIPlayerIDReceive);
        PLAYER_TET executeType = (PLAYER_TET)nts.ExecuteType;

        if ((aiPlayerOffer != null && aiPlayerOffer.OwnerID == NTSettings.MAIN_OWNER_ID)
            || (aiPlayerReceive != null && aiPlayerReceive.OwnerID == NTSettings.MAIN_OWNER_ID))
        {
            LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_player_trade_accept")
                            , true, MainManager.Constants.COLOR_LM_GREEN));
        }

        DeleteAIPlayerMPTradeInfo(nts.ID);

        UpdateBCUI();
        UpdateAllMakeRadioSigns();
        RecheckTradeUI();
    }

    /// <summary>
    /// Client receive path for player trade replies: clears WFSA when it answers the main owner,
    /// logs failures, and routes successes by ExecuteType to the delete, accept or store handler.
    /// </summary>
    public static void AIEventPlayerTradeActionFromServerClient(NTS_AIEventPlayerTradeActionFromServer nts)
    {
        if (nts.AIPlayerIDRequest == NTSettings.MAIN_OWNER_ID) SetWFSA(false);

        PLAYER_TET executeType = (PLAYER_TET)nts.ExecuteType;
        if (nts.IsInvalid != (int)PLAYER_TRADE_INVALID.VALID)
        {
            OnAIEventPlayerTradeActionInvalidAction(nts);
            return;
        }
        
        // Every ending shares the delete handler, so a timed-out or invalidated offer is removed
        // the same way as a cancelled one and differs only in the message shown.
        if (executeType == PLAYER_TET.DELETE || executeType == PLAYER_TET.REJECT || executeType == PLAYER_TET.INVALID_TABLE ||
            executeType == PLAYER_TET.INVALID_TRADE || executeType == PLAYER_TET.TIMEOUT)
        {
            OnAIEventPlayerTradeActionDeleteValidAction(nts);
        }
        else if (executeType == PLAYER_TET.ACCEPT)
        {
            OnAIEventPlayerTradeActionAcceptValidAction(nts);
        }
        else if (executeType == PLAYER_TET.CREATE || executeType == PLAYER_TET.COUNTER)
        {
            OnAIEventPlayerTradeActionValidAction(nts);
        }
    }

    private static void OnAIEventPlayerTradeActionInvalidAction(NTS_AIEventPlayerTradeActionFromServer nts)
    {
        Log.Writeln(Log.ERROR, "PlayerTradeActionInvalid: " + (PLAYER_TRADE_INVALID)nts.IsInvalid);
    }

    /// <summary>
    /// Reinitialises every MP_TRADING table through PlayerBuildComponentController so table UIs
    /// show the changed offer list.
    /// </summary>
    private static void UpdateBCUI()
    {
        foreach (BuildComponentInteraction bci in MainManager.BuildingManager.BuildComponentsInteraction)
            if (bci.TableType == BuildComponentInteraction.TABLE_TYPE.MP_TRADING)
                //done because player
                PlayerBuildComponentController.TryReInitBuildComponent(bci);
    }

    /// <summary>
    /// Every MP_TRADING table rechecks its offer sign after the offer list changed.
    /// </summary>
    private static void UpdateAllMakeRadioSigns()
    {
        foreach (BuildComponentInteraction bci in MainManager.BuildingManager.BuildComponentsInteraction)
            if (bci.TableType == BuildComponentInteraction.TABLE_TYPE.MP_TRADING)
                //done because player
                bci.CheckPlayerTradeOfferSign();
    }

    private static void RecheckTradeUI()
    {
        MainManager.UIManager.UITradeMainPanelScript.RecheckClosePlayerOfferMenu();
    }

    /// <summary>
    /// NPC price: 225, plus 5 per skill level and 10 per talent level for each skill, plus each
    /// trait's price rounded to two places, times 0.65 once the age value reaches 0.9. Example: one
    /// skill at level 3 with talent 1 and one trait priced 12.346 gives 225 + 25 + 12.35 = 262.35,
    /// or 170.5275 when old; withOutAge skips the factor.
    /// </summary>
    public static decimal CaluclateNpcPrice(Npc npc, bool withOutAge = false)
    {
        decimal basePrice = NPC_PRICE_ENTITY;
        decimal priceSkills = 0;
        foreach (KeyValuePair<NpcAttributeManager.SKILL_TYPE, NpcAttributeController.NpcSkill> kvp in npc.NpcAttributeController.SkillValues)
        {
            priceSkills += (decimal)kvp.Value.Level * NPC_PRICE_PER_SKILL + (decimal)kvp.Value.TalentLevel * NPC_PRICE_PER_TALENT;
        }

        decimal priceTraits = 0;
        foreach (NpcTraitInfo nti in npc.NpcAttributeController.NpcTraitInfos)
        {
            priceTraits += decimal.Round((decimal)nti.Price, 2);
        }

        // An age value below 0.9 keeps the full price; 0.9 or more applies 0.65.
        float ageFactor01 = npc.NpcStatusController.StatusAgeController.GetValue01(NTTimeManager.NTTimeGame);
        float ageFactor = ageFactor01 < 0.9f ? 1f : 0.65f;

        decimal result = basePrice + priceSkills + priceTraits;
        if (!withOutAge)
            result *= decimal.Round((decimal)ageFactor, 2);
        return result;
    }

    /// <summary>
    /// Whether an NPC may change hands. Dead or immobilized NPCs and those in breakdown fail; a
    /// captive held by an NPC group passes at once. Any other NPC must be reachable from the
    /// trader, have broken will, be the seller's prisoner in the PRISONER state and not be a love
    /// partner of npcYou.
    /// </summary>
    public static bool IsNpcBuySellValid(Npc npc, Npc npcTrader, Npc npcYou, int aiPlayerIDSeller)
    {
        if (npc == null) return false;
        if (npc.NpcStatusController.IsInBreakDown() || npc.NpcStatusController.IsImmobilized() || npc.NpcStatusController.IsDead())
            return false;

        if (IsNpcNpcOfNpcTrader(npc))
        {
            return true;
        }

        // -2 is also the requester ID DeleteAIPlayerMPTradeOffersServer uses for server-made
        // deletes; as seller it always fails here, as does a missing trader.
        if (npcTrader == null || aiPlayerIDSeller == -2) return false;
        if (!CheckPrisonerPathToNpcTrader(npcTrader, npc)) return false;
        if (!npc.NpcPrisonerController.IsWillBroken()) return false; //no wbr prisoners
        if (npc.NpcPrisonerController.GetAIPlayerOwnerPrisonerID() != aiPlayerIDSeller) return false;
        if (!IsNpcPrisonerValidTrade(npc)) return false; //way to the prisoners is free 
        if (IsNpcPartnerInvalid(npc, npcYou)) return false;

        return true;
    }

    /// <summary>
    /// True only for captive NPCs whose controller is an AIControllerNpcGroup.
    /// </summary>
    public static bool IsNpcNpcOfNpcTrader(Npc npc)
    {
        if (npc == null || npc.AIController == null) return false;

        if (npc.AIController is not AIControllerNpcGroup aicg)
            return false;

        if (!npc.NpcStatusController.IsCaptive()) return false;

        return true;
    }

    /// <summary>
    /// True only for NPCs whose controller is an AIControllerNpcPrisoner in state PRISONER.
    /// </summary>
    public static bool IsNpcPrisonerValidTrade(Npc npc)
    {
        if (npc == null || npc.AIController == null) return false;

        if (npc.AIController is not AIControllerNpcPrisoner aicp)
            return false;

        return aicp.State == AIControllerNpcPrisoner.STATE.PRISONER;
    }

    /// <summary>
    /// True when the NPC is in a love relationship with the seller NPC; a missing NPC on either
    /// side counts as no relationship.
    /// </summary>
    public static bool IsNpcPartnerInvalid(Npc npc, Npc npcSeller)
    {
        if (npc == null || npcSeller == null) return false;
        return npc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveRelationShipWith(npcSeller);
    }

    /// <summary>
    /// Animal price: its item's quality-0 trade price rounded to two places, plus the buyer's trust
    /// bonus when a trust info exists, times 0.65 when the age value is 0.9 or more. Example: base
    /// 40.126 rounds to 40.13, plus 10 trust gives 50.13, or 32.5845 when old.
    /// </summary>
    public static decimal CaluclateAnimalPrice(Animal animal, int aiPlayerIDBuy, bool withOutAge = false)
    {
        ItemAnimal item = animal.ItemCreature as ItemAnimal;
        decimal basePrice = decimal.Round((decimal)AITradeManager.GetAITradePriceInfoQualityPrice(item, 0), 2);

        NpcTrustInfo nti = AITameManager.GetCurrentNpcTrustInfo(animal, aiPlayerIDBuy);
        decimal prisonPrice = nti == null ? 0 : (decimal)nti.CurrencyPlus;

        basePrice += prisonPrice;

        float ageFactor01 = animal.AnimalStatusController.StatusAgeController.GetValue01(NTTimeManager.NTTimeGame);
        float ageFactor = ageFactor01 < 0.9f ? 1f : 0.65f;

        decimal result = basePrice;
        if (!withOutAge)
            result *= decimal.Round((decimal)ageFactor, 2);
        return result;
    }

    /// <summary>
    /// Animals in breakdown, immobilized or dead fail; pets held by an NPC group pass; any other
    /// animal passes as long as a trader exists and the seller ID is not -2.
    /// </summary>
    public static bool IsAnimalBuySellValidd(Animal animal, Npc npcTrader, Npc npcYou, int aiPlayerIDSeller)
    {
        if (animal == null) return false;
        if (animal.AnimalStatusController.IsInBreakDown() || animal.AnimalStatusController.IsImmobilized() || animal.AnimalStatusController.IsDead())
            return false;

        if (IsAnimalAnimalOfNpcAnimalTrader(animal))
        {
            return true;
        }

        if (npcTrader == null || aiPlayerIDSeller == -2) return false;

        return true;
    }

    /// <summary>
    /// Passes only when both AITameManager checks for npcYou's owner return true:
    /// IsAnimalAddAsPetMaxLimitAround, then IsAnimalAddAsPetToPlayerAllowed for the animal's item.
    /// </summary>
    public static bool IsAnimalBuySellCountValid(Animal animal, Npc npcTrader, Npc npcYou, int aiPlayerIDSeller)
    {
        if (animal == null) return false;


        bool isPet = AITameManager.IsAnimalAddAsPetMaxLimitAround(npcYou.NTIdentity.OwnerID);
        if (!isPet) return false;

        bool isAllowed = AITameManager.IsAnimalAddAsPetToPlayerAllowed(npcYou.NTIdentity.OwnerID, (animal.ItemCreature as ItemAnimal));
        if (!isAllowed) return false;

        return true;
    }

    /// <summary>
    /// True only for pets whose controller is an AIControllerNpcGroup.
    /// </summary>
    public static bool IsAnimalAnimalOfNpcAnimalTrader(Animal animal)
    {
        if (animal == null || animal.AIController == null) return false;

        if (animal.AIController is not AIControllerNpcGroup aicg)
            return false;

        if (!animal.AnimalStatusController.IsPet()) return false;

        return true;
    }
}
