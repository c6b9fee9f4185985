/*
 * Builds and prices a two-sided trade between "you" and a trader. Each row is a resource item at a
 * quality, a captive Npc or an Animal. A controller is first filled by one of the ReInit methods,
 * from an npc trader's options, a captive or animal group, or two AI players' zone inventories.
 * The Update methods then set the holdings, and clicks, network entries or stored offers set each
 * row's CountAction. A Recalculate method clamps those actions to the holdings and sums per-row
 * prices, which the UTILS checks compare against each side's currency. The remaining classes are
 * plain data for saved multiplayer offers, direct-trade settings and barter tables.
 */
using System.Collections.Generic;
using UnityEngine;

#region AIPlayerTrade

public class AIPlayerTradeController
{
    /// <summary>
    /// Rows of the current trade. Each ReInit sets exactly one of Item, Npc or Animal per row, and
    /// every other method edits these same row objects in place.
    /// </summary>
    public List<AIPlayerTradeItem> AIPlayerTradeItems = new List<AIPlayerTradeItem>();
    /// <summary>
    /// CopyToSortedList fills this with the same row references as AIPlayerTradeItems, so a change
    /// to a row shows in both lists.
    /// </summary>
    public List<AIPlayerTradeItem> AIPlayerTradeItemsSorted = new List<AIPlayerTradeItem>();

    /// <summary>
    /// Signed sum of the row prices from the last recalculation. Rows you receive add negative
    /// amounts and rows you hand over add positive ones, so a negative total is what you owe the
    /// trader.
    /// </summary>
    public decimal PriceExactYou;
    /// <summary>
    /// Set by the recalculation from an integer divided by 100 and rounded to two places, so 12345
    /// becomes 123.45.
    /// </summary>
    public decimal CurrencyCountYou;
    public decimal CurrencyCountTrader;
    /// <summary>
    /// Sum of the absolute row prices. Buying for 5 and selling for 5 gives 10 here, while
    /// PriceExactYou nets to 0.
    /// </summary>
    public decimal PriceFullTradeValue;

    /// <summary>
    /// Every ReInit resets both flags to false, and a flag becomes true only once the trader's
    /// captive or animal group has been found.
    /// </summary>
    public bool IsNpcTrader;
    public bool IsAnimalTrader;

    public AIPlayerTradeController()
    {

    }

    #region INIT

    /// <summary>
    /// Clears the rows and both flags first, so a null npc leaves an empty plain-trader state. The
    /// npc-trader check runs before the animal one, so a controller flagged as both is loaded as a
    /// captive trader.
    /// </summary>
    public void ReInitFromNpcTrader(Npc npc, int aiPlayerInteraction)
    {
        Clear();

        IsNpcTrader = false;
        IsAnimalTrader = false;

        if (npc == null)
            return;

        if (npc.NpcTradeController.IsNpcTrader)
        { 
            ReInitFromNpcNpcTrader(npc, aiPlayerInteraction);
            return;
        }

        if (npc.NpcTradeController.IsAnimalTrader)
        {            
            ReInitFromNpcAnimalTrader(npc, aiPlayerInteraction);
            return;
        }

        // For an ordinary trader, each option becomes one item row at that option's quality.
        // Options whose ID does not resolve to an ItemResource are skipped, and all counts stay 0
        // until the Update methods run.
        foreach (NpcTradeOption p in npc.NpcTradeController.NpcTradeOptions)
        {
            ItemResource item = ItemDataBase.GetItemByID<ItemResource>(p.ID);
            if (item == null)
                continue;

            int countTrader = p.Count;
            byte qTrader = p.Quality;

            AIPlayerTradeItem aiTradeItem = new AIPlayerTradeItem()
            {
                Item = item,
                Quality = qTrader,
            };

            AIPlayerTradeItems.Add(aiTradeItem);
        }
    }
    /// <summary>
    /// Lists the trader group's living pets marked for sale with CountTrader 1. It then lists the
    /// interacting player's living pets whose creature item ID is in the trader's direct-trade
    /// ItemIDs, with CountYou 1. Animal rows keep Quality 0, and if the controller is not a group
    /// the list stays empty with both flags false.
    /// </summary>
    private void ReInitFromNpcAnimalTrader(Npc npc, int aiPlayerInteraction)
    {
        AIControllerNpcGroup aiGroup = npc.AIController as AIControllerNpcGroup;
        if (aiGroup == null)
            return;

        IsAnimalTrader = true;
        List<Animal> animals = aiGroup.Animals;
        foreach (Animal animal in animals)
        {            
            if (animal.AnimalStatusController.IsPet() && !animal.AnimalStatusController.IsDead() && animal.AnimalStatusController.IsPetSellItem())
            {
                AIPlayerTradeItem aiTradeItem = new AIPlayerTradeItem()
                {
                    Animal = animal,                    
                    CountTrader = 1,
                };

                AIPlayerTradeItems.Add(aiTradeItem);
            }
        }

        // This configuration's ItemIDs decide which of your own pets this trader will take.
        AITradeDirect.AITradeDirectInfo dInfo = AITradeManager.GetAITradeDirectInfo(npc.NpcTradeController.TradeKey);

        List<Animal> ownerPets = NpcManager.GetAllPetsOfOwner(aiPlayerInteraction);
        foreach (Animal animal in ownerPets)
        {
            if (dInfo.ItemIDs.Contains(animal.ItemCreature.PSIItem.ID))
            {
                if (animal.AnimalStatusController.IsPet() && !animal.AnimalStatusController.IsDead())
                {
                    AIPlayerTradeItem aiTradeItem = new AIPlayerTradeItem()
                    {
                        Animal = animal,
                        CountYou = 1,
                    };

                    AIPlayerTradeItems.Add(aiTradeItem);
                }
            }
        }
    }
    /// <summary>
    /// Rows with CountTrader 1 come from captives in the trader group that are alive and not yet
    /// sold to colonist traders. Rows with CountYou 1 come from living captives held by the
    /// interacting AI player. Every captive gets its own row at Quality 0.
    /// </summary>
    private void ReInitFromNpcNpcTrader(Npc npc, int aiPlayerInteraction)
    {
        AIControllerNpcGroup aiGroup = npc.AIController as AIControllerNpcGroup;
        if (aiGroup == null)
            return;

        IsNpcTrader = true;
        List<Npc> npcs = aiGroup.Npcs;
        foreach (Npc npcCaptive in npcs)
        {            
            if (npcCaptive.NpcStatusController.IsCaptive() && !npcCaptive.NpcStatusController.IsDead() && !npcCaptive.NpcPrisonerController.IsSoldToColonistTraders())
            {
                AIPlayerTradeItem aiTradeItem = new AIPlayerTradeItem()
                {
                    Npc = npcCaptive,
                    CountTrader = 1,
                };

                AIPlayerTradeItems.Add(aiTradeItem);
            }
        }

        List<Npc> npcsCaptive = AIPrisonManager.GetAllNpcsPrisonerOfAIPlayer(aiPlayerInteraction);
        foreach (Npc npcCaptive in npcsCaptive)
        {
            if (npcCaptive.NpcStatusController.IsCaptive() && !npcCaptive.NpcStatusController.IsDead())
            {
                AIPlayerTradeItem aiTradeItem = new AIPlayerTradeItem()
                {
                    Npc = npcCaptive,
                    CountYou = 1,
                };

                AIPlayerTradeItems.Add(aiTradeItem);
            }
        }
    }

    #endregion
    #region UPDATES

    /// <summary>
    /// Refreshes your side of every row. Captive and animal rows become 1 when aiPlayerID owns them
    /// and 0 otherwise, so one that changed hands drops out of your count. Item rows take the zone
    /// total for that item at the row's quality.
    /// </summary>
    public void UpdateItemsFromAIPlayerYou(int aiPlayerID)
    {
        foreach(AIPlayerTradeItem i in AIPlayerTradeItems)
        {
            if (i.Npc != null)
            {
                if (i.Npc.NpcPrisonerController.GetAIPlayerOwnerPrisonerID() == aiPlayerID)
                {
                    i.CountYou = 1;
                }
                else
                {
                    i.CountYou = 0;
                }
            }
            else if (i.Animal != null)
            {
                if (i.Animal.NTIdentity.OwnerID == aiPlayerID)
                {
                    i.CountYou = 1;
                }
                else
                {
                    i.CountYou = 0;
                }
            }
            else
                i.CountYou = TerrainZoneItems.GetCountOfItemValuesTotalQuality(i.Item, aiPlayerID, i.Quality);
        }
    }
    /// <summary>
    /// Sets the trader side of every row from the target player's zone totals, using each row's
    /// Item and Quality.
    /// </summary>
    public void UpdateItemsFromAIPlayerTarget(int aiPlayerID)
    {
        foreach (AIPlayerTradeItem i in AIPlayerTradeItems)
            i.CountTrader = TerrainZoneItems.GetCountOfItemValuesTotalQuality(i.Item, aiPlayerID, i.Quality);
    }
    /// <summary>
    /// Only ordinary traders are refreshed here. Captive and animal traders return at once and keep
    /// the counts set during ReInit.
    /// </summary>
    public void UpdateItemsFromNpcTrader(Npc npc)
    {
        if (npc.NpcTradeController.IsNpcTrader)
            return;

        if (npc.NpcTradeController.IsAnimalTrader)
            return;

        foreach (NpcTradeOption p in npc.NpcTradeController.NpcTradeOptions)
        {
            ItemResource item = ItemDataBase.GetItemByID<ItemResource>(p.ID);
            int countTrader = p.Count;
            byte qTrader = p.Quality;

            // Rows match by item reference and quality. An option with no matching row changes
            // nothing, and when two options share an item and quality the later one wins.
            foreach (AIPlayerTradeItem i in AIPlayerTradeItems)
            {
                if (i.Item == item && i.Quality == qTrader)
                {
                    i.CountTrader = countTrader;
                }
            }
        }
    }

    #endregion

    #region ADD_ACTIONS_FROM_CLICK

    /// <summary>
    /// Adds rather than sets, so repeated clicks accumulate. A positive value moves stock from you
    /// to the trader and a negative one the other way. No bounds are checked here; the
    /// recalculation clamps the total to what each side holds.
    /// </summary>
    public void AddItemAction(ItemResource item, int value, byte quality)
    {
        foreach (AIPlayerTradeItem i in AIPlayerTradeItems)
        {
            if (i.Item == item && i.Quality == quality)
            {
                i.CountAction += value;
            }
        }
    }
    /// <summary>
    /// Npc and animal rows are created with Quality 0, so the quality passed must be 0 for a click
    /// to reach them.
    /// </summary>
    public void AddItemNpcAction(Npc npc, int value, byte quality)
    {
        foreach (AIPlayerTradeItem i in AIPlayerTradeItems)
        {
            if (i.Npc == npc && i.Quality == quality)
            {
                i.CountAction += value;
            }
        }
    }
    public void AddItemAnimalAction(Animal animal, int value, byte quality)
    {
        foreach (AIPlayerTradeItem i in AIPlayerTradeItems)
        {
            if (i.Animal == animal && i.Quality == quality)
            {
                i.CountAction += value;
            }
        }
    }

    #endregion
    #region UPDATE

    /// <summary>
    /// Rebuilds both totals from zero and handles each row in turn: validate, clamp CountAction,
    /// apply it to the holdings, then price it. npcTrader is dereferenced for every row, so it must
    /// not be null whenever the list has rows.
    /// </summary>
    public void RecalculateAll(Npc npcYou, Npc npcTrader, int currencyCountYou, int currencyCountTrader)
    {
        PriceExactYou = 0;
        PriceFullTradeValue = 0;
        
        foreach (AIPlayerTradeItem i in AIPlayerTradeItems)
        {
            i.InvalidYou = false;
            i.InvalidTrader = false;

            // A captive that fails the trade check loses its pending action and is marked invalid
            // on both sides.
            if (i.Npc != null)
            {
                if (!AITF.IsNpcBuySellValid(i.Npc, npcTrader, npcYou, npcYou.NTIdentity.OwnerID))
                {
                    i.CountAction = 0;
                    i.InvalidYou = true;
                    i.InvalidTrader = true;
                }
            }

            if (i.Animal != null)
            {
                if (!AITF.IsAnimalBuySellValidd(i.Animal, npcTrader, npcYou, npcYou.NTIdentity.OwnerID))
                {
                    i.CountAction = 0;
                    i.InvalidYou = true;
                    i.InvalidTrader = true;
                }

                // A failed count check marks only the trader side invalid and leaves CountAction
                // unchanged.
                if (!AITF.IsAnimalBuySellCountValid(i.Animal, npcTrader, npcYou, npcYou.NTIdentity.OwnerID))
                {
                    i.InvalidTrader = true;
                }
            }

            #region INVALID_COUNTS_SET

            // A negative action takes from the trader and cannot exceed what it holds; a positive
            // action cannot exceed your count. For example, CountTrader 3 with CountAction -7
            // clamps to -3.
            if (i.CountAction < 0 && i.CountAction < -i.CountTrader)
                i.CountAction = -i.CountTrader;

            if (i.CountAction > 0 && i.CountAction > i.CountYou)
                i.CountAction = i.CountYou;

            #endregion

            // In either branch you lose CountAction and the trader gains it. Continuing the
            // example, CountYou 5 with CountAction -3 gives CountCalcYou 8 and CountCalcTrader 0.
            if (i.CountAction < 0)
            {
                i.CountCalcTrader = i.CountTrader + i.CountAction;
                i.CountCalcYou = i.CountYou - i.CountAction;
            }
            else
            { 
                i.CountCalcYou = i.CountYou - i.CountAction;
                i.CountCalcTrader = i.CountTrader + i.CountAction;
            }

            #region UPDATE_PRICE

            // The two influence values feed separate discount lookups, and each result is divided
            // by 100 below.
            decimal discountMod = AITradeManager.GetFinalDiscountMod(npcYou, npcTrader, npcTrader.NpcTradeController.StartPriceInfluenceYou);
            decimal discountModT = AITradeManager.GetFinalDiscountMod(npcYou, npcTrader, npcTrader.NpcTradeController.StartPriceInfluenceTrader);

            // Your factor falls by the discount and the trader's factor rises by it, each rounded
            // to two places. For example, a start of 1.0 with a discount of 10 gives 0.90, and a
            // start of 0.2 with a discount of 5 gives 0.25.
            decimal priceModYou = decimal.Round((decimal)npcTrader.NpcTradeController.StartPriceModYou - (discountMod / 100m), 2);
            decimal priceModTrader = decimal.Round((decimal)npcTrader.NpcTradeController.StartPriceModTrader + (discountModT / 100m), 2);

            if (i.Item != null)
            {
                // Item rows take their price from the quality table, rounded to cents before the
                // factor is applied. Captive and animal rows use their own price calculations
                // instead.
                decimal unityPrice = decimal.Round((decimal)AITradeManager.GetAITradePriceInfoQualityPrice(i.Item, i.Quality), 2);
                i.PriceModPerYou = decimal.Round(unityPrice * priceModYou, 2);
                i.PriceModPerTrader = decimal.Round(unityPrice * priceModTrader, 2);

            }
            else if (i.Npc != null)
            {
                decimal unityPrice = AITF.CaluclateNpcPrice(i.Npc, false);
                i.PriceModPerYou = decimal.Round(unityPrice * priceModYou, 2);
                i.PriceModPerTrader = decimal.Round(unityPrice * priceModTrader, 2);

            }
            else if (i.Animal != null)
            {
                decimal unityPrice = AITF.CaluclateAnimalPrice(i.Animal, npcYou.NTIdentity.OwnerID, false);
                i.PriceModPerYou = decimal.Round(unityPrice * priceModYou, 2);
                i.PriceModPerTrader = decimal.Round(unityPrice * priceModTrader, 2);
            }

            // Quest objects keep whatever the formula gives. Every other row is floored at 0.01
            // per unit on both sides.
            if (i.Item is ItemQuestObject)
            { 
                
            }
            else
            { 
                if (i.PriceModPerYou < 0.01m)
                    i.PriceModPerYou = 0.01m;

                if (i.PriceModPerTrader < 0.01m)
                    i.PriceModPerTrader = 0.01m;
            }

            // The action's sign picks the factor and stays in the result. Receiving 3 at 2.50
            // gives -7.50, and handing over 2 at 0.40 gives 0.80. Together they net PriceExactYou
            // -6.70 and PriceFullTradeValue 8.30.
            i.PriceYou = GetModifierFactor(i.CountAction, i.PriceModPerYou, i.PriceModPerTrader);
            PriceExactYou += i.PriceYou;
            PriceFullTradeValue += System.Math.Abs(i.PriceYou);

            #endregion
        }

        // Currency arrives as integer hundredths, is divided as a float, then rounded to two
        // decimals.
        CurrencyCountYou = decimal.Round((decimal)(currencyCountYou / 100f), 2);
        CurrencyCountTrader = decimal.Round((decimal)(currencyCountTrader / 100f), 2);
    }

    //Used by client to recieve server confirmation packet. So set up count action.
    public AITF.TRADE_INVALID SetUpFromNTSFromClientServer(NTS_AIEventTradeActionFromClient nts)
    {
        // Every row is compared with every entry, so an entry is looked up once per row. An
        // unresolved entry returns an error at once, and rows already handled keep their new
        // CountAction. With no rows the loops never run and the result is VALID.
        if (nts.IsNpcTrader)
        {             
            foreach (AIPlayerTradeItem i in AIPlayerTradeItems)
            {
                foreach(NTS_ItemCountInfoQuality item in nts.NTS_ItemCountInfos)
                {
                    Npc npc = NTIdentityManager.GetObjectAs<Npc>(item.ItemID);
                    
                    if (npc == null)
                        return AITF.TRADE_INVALID.CONVERT_NPC_NULL;
                    
                    if (i.Npc != npc)
                        continue;

                    // Each entry is checked against the row's current holdings and then overwrites
                    // CountAction rather than adding to it. With CountYou 2, an entry of 3 fails
                    // with CONVERT_COUNT; with CountTrader 4, an entry of -4 passes. A zero count
                    // takes the else branch and passes while CountTrader is not negative.
                    if (item.Count > 0)
                    {
                        if (item.Count > i.CountYou)
                            return AITF.TRADE_INVALID.CONVERT_COUNT;
                    }
                    else
                    {
                        if (item.Count < -i.CountTrader)
                            return AITF.TRADE_INVALID.CONVERT_COUNT;
                    }

                    i.CountAction = item.Count;
                }
            }                    
        }
        else if (nts.IsAnimalTrader)
        {
            foreach (AIPlayerTradeItem i in AIPlayerTradeItems)
            {
                foreach (NTS_ItemCountInfoQuality item in nts.NTS_ItemCountInfos)
                {
                    Animal animal = NTIdentityManager.GetObjectAs<Animal>(item.ItemID);

                    // A failed animal lookup returns the same code as a failed npc lookup.
                    if (animal == null)
                        return AITF.TRADE_INVALID.CONVERT_NPC_NULL;

                    if (i.Animal != animal)
                        continue;

                    if (item.Count > 0)
                    {
                        if (item.Count > i.CountYou)
                            return AITF.TRADE_INVALID.CONVERT_COUNT;
                    }
                    else
                    {
                        if (item.Count < -i.CountTrader)
                            return AITF.TRADE_INVALID.CONVERT_COUNT;
                    }

                    i.CountAction = item.Count;
                }
            }
        }
        else
        {
            // Item entries must match both item and quality. The npc and animal branches above
            // match by object alone.
            foreach (AIPlayerTradeItem i in AIPlayerTradeItems)
            {
                foreach (NTS_ItemCountInfoQuality item in nts.NTS_ItemCountInfos)
                {
                    ItemResource itemVsl = ItemDataBase.GetItemByID<ItemResource>(item.ItemID);
                    if (itemVsl == null)
                        return AITF.TRADE_INVALID.CONVERT_ITEM_NULL;

                    if (i.Item != itemVsl)
                        continue;

                    if (i.Quality != item.Quality)
                        continue;

                    if (item.Count > 0)
                    {
                        if (item.Count > i.CountYou)
                            return AITF.TRADE_INVALID.CONVERT_COUNT;
                    }
                    else
                    {
                        if (item.Count < -i.CountTrader)
                            return AITF.TRADE_INVALID.CONVERT_COUNT;
                    }

                    i.CountAction = item.Count;
                }
            }
        }

        return AITF.TRADE_INVALID.VALID;
    }

    #endregion
    #region UTILS

    /// <summary>
    /// Returns true as soon as one row has a pending action; an empty list gives false.
    /// </summary>
    public bool IsAnyActionDone()
    {
        foreach (AIPlayerTradeItem i in AIPlayerTradeItems)
        {
            if (i.CountAction != 0)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Passes when your currency covers what you owe, so a PriceExactYou of -7.50 needs at least
    /// 7.50. A positive total passes whenever your currency is not negative.
    /// </summary>
    public bool IsCurrencyCountValidYou()
    {
        return (PriceExactYou >= -CurrencyCountYou);
    }
    /// <summary>
    /// Passes when the trader's currency covers the net amount you are owed. A negative total
    /// passes whenever the trader's currency is not negative.
    /// </summary>
    public bool IsCurrencyCountValidTrader()
    {
        return (CurrencyCountTrader >= PriceExactYou);
    }
    /// <summary>
    /// The part of the net price the trader's currency cannot cover: 12.00 owed against 9.50 held
    /// gives 2.50. The result is negative when the trader can cover the whole amount.
    /// </summary>
    public decimal GetLosePrice()
    {
        return (PriceExactYou - CurrencyCountTrader);
    }

    /// <summary>
    /// The first argument is a count, not a price. A negative count uses modYou and any other count
    /// uses modTrader, the sign carries into the result, and zero yields zero.
    /// </summary>
    public decimal GetModifierFactor(int price, decimal modYou, decimal modTrader)
    {
        if (price < 0)
            return price * modYou;
        else
            return price * modTrader;
    }
    #endregion
    #region CLEAR

    /// <summary>
    /// Empties only the row list. Flags, totals and the sorted list keep their values until the
    /// next ReInit or recalculation.
    /// </summary>
    public void Clear()
    {
        AIPlayerTradeItems.Clear();
    }

    /// <summary>
    /// Keeps the rows and their holdings and drops only the pending actions.
    /// </summary>
    public void ClearTradeActions()
    {
        foreach (AIPlayerTradeItem i in AIPlayerTradeItems)
            i.CountAction = 0;
    }

    #endregion

    #region SORTED
    /// <summary>
    /// Rebuilds the sorted list in the current row order.
    /// </summary>
    public void CopyToSortedList()
    {
        AIPlayerTradeItemsSorted.Clear();

        foreach (AIPlayerTradeItem i in AIPlayerTradeItems)
            AIPlayerTradeItemsSorted.Add(i);
    }
    #endregion

    /// <summary>
    /// Builds one row per item, or one per quality for an upgradeable item, from both AI players'
    /// zone inventories, without setting any counts. The dictionary indexer throws
    /// KeyNotFoundException if either player has no entry.
    /// </summary>
    public void ReInitFromAIPlayerTradeOffer(int aiPlayerSend, int aiPlayerRecieve)
    {
        Clear();

        IsNpcTrader = false;
        IsAnimalTrader = false;

        TerrainZoneItemCountInfoContainer countInfoYou = TerrainZoneItems.TerrainZoneItemCountInfosDict[aiPlayerSend];
        TerrainZoneItemCountInfoContainer countInfoTrader = TerrainZoneItems.TerrainZoneItemCountInfosDict[aiPlayerRecieve];

        // The sender's pass adds rows without checking for existing ones. The receiver's pass
        // below skips anything already listed, so an item both sides hold appears once.
        foreach (TerrainZoneItemCountInfo countInfo in countInfoYou.TerrainZoneItemCountInfos)
        {
            ItemResource item = countInfo.Item as ItemResource;

            if (item == null)
                continue;

            if (countInfo.Count <= 0)
                continue;

            // Currency and items with no price info get no row.
            if (item.PSIItem.ID == Settings.ITEMID_CURRENCY || AITradeManager.GetAITradePriceInfo(item.PSIItem.ID) == null)
                continue;

            if (!IsItemPlayerTradeValid(item))
                continue;

            // An upgradeable item gets one row per quality in the content the quality manager
            // creates. If that content is null, the item falls through to a single row at quality
            // 0.
            if (item.PSIUpgrade.IsUpgrade)
            {
                ItemQualityManager.ItemQualityZoneContent c = ItemQualityManager.CreateItemQualityZoneContentStaticAll(item);
                if (c != null)
                {
                    foreach (ItemQualityManager.ItemQualityZoneContent.ItemQualityZoneInfo i in c.ItemQualityZoneInfos)
                    {
                        AIPlayerTradeItem aiTradeItem = new AIPlayerTradeItem()
                        {
                            Item = item,
                            Quality = i.Quality
                        };

                        AIPlayerTradeItems.Add(aiTradeItem);
                    }

                    continue;
                }
            }

            {
                AIPlayerTradeItem aiTradeItem = new AIPlayerTradeItem()
                {
                    Item = item,
                };

                AIPlayerTradeItems.Add(aiTradeItem);
            }
        }

        foreach (TerrainZoneItemCountInfo countInfo in countInfoTrader.TerrainZoneItemCountInfos)
        {
            ItemResource item = countInfo.Item as ItemResource;

            if (item == null)
                continue;

            if (countInfo.Count <= 0)
                continue;

            if (item.PSIItem.ID == Settings.ITEMID_CURRENCY || AITradeManager.GetAITradePriceInfo(item.PSIItem.ID) == null)
                continue;

            if (!IsItemPlayerTradeValid(item))
                continue;

            if (item.PSIUpgrade.IsUpgrade)
            {
                ItemQualityManager.ItemQualityZoneContent c = ItemQualityManager.CreateItemQualityZoneContentStaticAll(item);
                if (c != null)
                {
                    foreach (ItemQualityManager.ItemQualityZoneContent.ItemQualityZoneInfo i in c.ItemQualityZoneInfos)
                    {
                        // Quality-specific check: the sender's pass may already have added this
                        // exact quality.
                        if (IsAIPlayerTradeItemContain(item, i.Quality))
                            continue;

                        AIPlayerTradeItem aiTradeItem = new AIPlayerTradeItem()
                        {
                            Item = item,
                            Quality = i.Quality
                        };

                        AIPlayerTradeItems.Add(aiTradeItem);
                    }

                    continue;
                }
            }

            // For an item that is not upgradeable, any existing row of that item blocks a new one,
            // whatever its quality.
            if (IsAIPlayerTradeItemContain(item))
                continue;

            {
                AIPlayerTradeItem aiTradeItem = new AIPlayerTradeItem()
                {
                    Item = item,
                };

                AIPlayerTradeItems.Add(aiTradeItem);
            }
        }
    }
    /// <summary>
    /// Rejects null items and corpse or quest resources; every other item is accepted.
    /// </summary>
    private bool IsItemPlayerTradeValid(ItemResource item)
    {
        if (item == null)
            return false;

        if (item.PSIResource.ResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.CORPSE ||
            item.PSIResource.ResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.QUEST)
            return false;

        return true;
    }

    /// <summary>
    /// Writes, rather than adds, the offer's actions onto rows matching item and quality. isRevert
    /// flips the sign, so an offered 4 becomes -4, and rows missing from the offer keep their
    /// CountAction.
    /// </summary>
    public void AddActionCountsFromAIPlayerTradeInfo(AIPlayerMPTradeInfo aiInfo, bool isRevert)
    {
        foreach (AIPlayerTradeItem i in AIPlayerTradeItems)
        {
            foreach (AIPlayerMPTradeItem a in aiInfo.AIPlayerMPTradeItems)
            {
                if (i.Item == a.Item && i.Quality == a.Quality)
                    i.CountAction = isRevert ? -a.CountAction : a.CountAction;
            }
        }
    }

    /// <summary>
    /// Matches a row holding the item at any quality.
    /// </summary>
    bool IsAIPlayerTradeItemContain(ItemResource item)
    {
        foreach (AIPlayerTradeItem i in AIPlayerTradeItems)
        {
            if (i.Item == item)
            { 
                return true;
            }
        }

        return false;
    }
    bool IsAIPlayerTradeItemContain(ItemResource item, byte quality)
    {
        foreach (AIPlayerTradeItem i in AIPlayerTradeItems)
        {
            if (i.Item == item && i.Quality == quality)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Follows the same clamp and price steps as RecalculateAll, but with one flat priceMod for
    /// both directions and no npc discount. Only item and captive rows get a price here.
    /// </summary>
    public void RecalculateAllAIPlayerTradeOffer(int currencyCountYou, int currencyCountTrader, float priceMod)
    {
        PriceExactYou = 0;
        PriceFullTradeValue = 0;

        foreach (AIPlayerTradeItem i in AIPlayerTradeItems)
        {
            i.InvalidYou = false;
            i.InvalidTrader = false;

            if (i.Npc != null)
            {
                // There is no trader or buyer npc in this mode, so the check gets nulls and an
                // owner of -2.
                if (!AITF.IsNpcBuySellValid(i.Npc, null, null, -2))
                {
                    i.CountAction = 0;
                    i.InvalidYou = true;
                    i.InvalidTrader = true;
                }
            }

            #region INVALID_COUNTS_SET

            if (i.CountAction < 0 && i.CountAction < -i.CountTrader)
                i.CountAction = -i.CountTrader;

            if (i.CountAction > 0 && i.CountAction > i.CountYou)
                i.CountAction = i.CountYou;

            #endregion

            if (i.CountAction < 0)
            {
                i.CountCalcTrader = i.CountTrader + i.CountAction;
                i.CountCalcYou = i.CountYou - i.CountAction;
            }
            else
            {
                i.CountCalcYou = i.CountYou - i.CountAction;
                i.CountCalcTrader = i.CountTrader + i.CountAction;
            }

            #region UPDATE_PRICE

            // For example, a priceMod of 1.5 and a table price of 3.456 round to 1.50 and 3.46,
            // giving 5.19 per unit on either side.
            decimal priceModYou = decimal.Round((decimal)priceMod, 2);
            decimal priceModTrader = decimal.Round((decimal)priceMod, 2);
            
            if (i.Item != null)
            {
                decimal unityPrice = decimal.Round((decimal)AITradeManager.GetAITradePriceInfoQualityPrice(i.Item, i.Quality), 2);
                i.PriceModPerYou = decimal.Round(unityPrice * priceModYou, 2);
                i.PriceModPerTrader = decimal.Round(unityPrice * priceModTrader, 2);
            }
            else if (i.Npc != null)
            {
                decimal unityPrice = AITF.CaluclateNpcPrice(i.Npc, false);
                i.PriceModPerYou = decimal.Round(unityPrice * priceModYou, 2);
                i.PriceModPerTrader = decimal.Round(unityPrice * priceModTrader, 2);
            }

            if (i.Item is ItemQuestObject)
            {

            }
            else
            {                
                // The 0.01 floor is skipped when priceMod is 0, so a zero modifier prices every
                // row at nothing.
                if (i.PriceModPerYou < 0.01m && priceMod != 0f)
                    i.PriceModPerYou = 0.01m;

                if (i.PriceModPerTrader < 0.01m && priceMod != 0f)
                    i.PriceModPerTrader = 0.01m;
            }

            i.PriceYou = GetModifierFactor(i.CountAction, i.PriceModPerYou, i.PriceModPerTrader);
            PriceExactYou += i.PriceYou;
            PriceFullTradeValue += System.Math.Abs(i.PriceYou);

            #endregion
        }

        CurrencyCountYou = decimal.Round((decimal)(currencyCountYou / 100f), 2);
        CurrencyCountTrader = decimal.Round((decimal)(currencyCountTrader / 100f), 2);
    }


    /// <summary>
    /// Restores rows straight from a stored offer, with CountAction preset (negated when isRevert)
    /// and holdings at 0. The offer recalculation clamps actions to holdings, so the Update methods
    /// must fill CountYou and CountTrader first or every action is cut to 0.
    /// </summary>
    public void ReInitFromAIPlayerCancelOffer(AIPlayerMPTradeInfo aiInfo, bool isRevert)
    {
        Clear();

        IsNpcTrader = false;
        IsAnimalTrader = false;

        foreach (AIPlayerMPTradeItem countInfo in aiInfo.AIPlayerMPTradeItems)
        {
            ItemResource item = countInfo.Item as ItemResource;

            if (item == null)
                continue;

            if (item.PSIItem.ID == Settings.ITEMID_CURRENCY || AITradeManager.GetAITradePriceInfo(item.PSIItem.ID) == null)
                continue;

            {                
                AIPlayerTradeItem aiTradeItem = new AIPlayerTradeItem()
                {
                    Item = item,                    
                    CountAction = isRevert ? -countInfo.CountAction : countInfo.CountAction,
                    Quality = countInfo.Quality,
                };

                AIPlayerTradeItems.Add(aiTradeItem);
            }
        }
    }
}

/// <summary>
/// One trade row. CountYou and CountTrader are the holdings before the trade, CountAction is the
/// pending move (positive from you to the trader), and the CountCalc fields are the holdings after
/// it.
/// </summary>
public class AIPlayerTradeItem
{
    public ItemResource Item;
    public byte Quality;
    public Npc Npc;
    public Animal Animal;

    public int CountYou;
    public int CountTrader;
    public int CountAction;

    public int CountCalcYou;
    public int CountCalcTrader;

    /// <summary>
    /// PriceYou is the signed row total. PriceModPerYou is the unit price when you receive, and
    /// PriceModPerTrader the unit price when you hand over.
    /// </summary>
    public decimal PriceYou;
    public decimal PriceModPerYou;
    public decimal PriceModPerTrader;

    /// <summary>
    /// Set during recalculation when a captive or animal fails a check for that side; both are
    /// cleared at the start of each recalculation.
    /// </summary>
    public bool InvalidYou;
    public bool InvalidTrader;
}

#endregion

public class AITradePriceInfo
{
    public int ItemID;
    public float Price;
    public List<float> PriceBQ = new List<float>()  ;
}

//Use by multiplayer aiplayer trade
public class AIPlayerMPTradeInfo
{
    public int ID;

    public AIPlayer AIPlayerOffer;
    public AIPlayer AIPlayerReceive;

    public List<AIPlayerMPTradeItem> AIPlayerMPTradeItems = new List<AIPlayerMPTradeItem>();

    public bool IsCounterOffer;

    public int CurrencyCount;
    public float CurrencyFactor;

    public NTTimerExpire NTTimerExpire = new NTTimerExpire();

    public AIPlayerMPTradeInfo()
    {
    }

    /// <summary>
    /// Saved owner IDs pass through NTSettings.GetLoadMappedOwnerID before the player lookup. Items
    /// are rebuilt in saved order, each resolved through ItemDataBase.
    /// </summary>
    public void Load(SaveAIPlayerMPTradeInfo save)
    {
        ID = save.ID;

        AIPlayerOffer = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerOffer));
        AIPlayerReceive = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerReceive));
        
        IsCounterOffer = save.IsCounterOffer;

        CurrencyFactor = save.CurrencyFactor;
        CurrencyCount = save.CurrencyCount;

        NTTimerExpire.Load(save.NTTimerExpire);

        foreach (SaveAIPlayerMPTradeItem c in save.AIPlayerMPTradeItems)
        {
            AIPlayerMPTradeItem m = new AIPlayerMPTradeItem();
            m.Load(c);
            AIPlayerMPTradeItems.Add(m);
        }
    }
    /// <summary>
    /// Dereferences both players and every item, so an offer holding a null player or item cannot
    /// be saved.
    /// </summary>
    public SaveAIPlayerMPTradeInfo Save()
    {
        SaveAIPlayerMPTradeInfo save = new SaveAIPlayerMPTradeInfo()
        {
            ID = ID,
            AIPlayerOffer= AIPlayerOffer.OwnerID,
            AIPlayerReceive= AIPlayerReceive.OwnerID,
            IsCounterOffer = IsCounterOffer,

            CurrencyFactor = CurrencyFactor,
            CurrencyCount = CurrencyCount,

            NTTimerExpire = NTTimerExpire.Save(),
        };

        foreach (AIPlayerMPTradeItem c in AIPlayerMPTradeItems)
            save.AIPlayerMPTradeItems.Add(c.Save());

        return save;
    }
}
public class AIPlayerMPTradeItem
{
    public ItemResource Item;
    public int CountAction;
    public byte Quality;

    public AIPlayerMPTradeItem()
    { 
    
    }

    public void Load(SaveAIPlayerMPTradeItem save)
    {
        Item= ItemDataBase.GetItemByID< ItemResource>(save.Item);
        CountAction= save.CountAction;
        Quality = save.Quality;
    }

    public SaveAIPlayerMPTradeItem Save()
    {
        // Stores only the item's PSIItem ID, which Load resolves back to an ItemResource.
        SaveAIPlayerMPTradeItem save = new SaveAIPlayerMPTradeItem()
        {
            Item= this.Item.PSIItem.ID,
            CountAction= CountAction,
            Quality= Quality
        };

        return save;
    }
}

public static class AITradeDirect
{
    [System.Serializable]
    public class AITradeDirectInfoContainer
    { 
        public List<AITradeDirectInfo> AITradeDirectInfos = new List<AITradeDirectInfo>();
    }

    /// <summary>
    /// Direct-trade settings fetched by trade key. Within this code, only ItemIDs is read, when the
    /// animal trader decides which of your pets it accepts.
    /// </summary>
    [System.Serializable]
    public class AITradeDirectInfo
    {
        public bool IsGenerateAnimals;
        public bool IsGenerateColonists;

        public string KeyThis = "default";

        public float StartPriceModYou = 1f;
        public float StartPriceModTrader = 0.2f;

        public float StartPriceInfluenceYou = 1f;
        public float StartPriceInfluenceTrader = 0.25f;
        
        public float CurrencyDropWhenKilled = 0.5f;
        public int MaxCurrencyWhenKilled = 20000;

        public Vector3Int CurrencyCount_Start_Step_Steps = new Vector3Int(100, 10, 10);

        public List<bool> Allowed = new List<bool>();

        public List<int> ItemIDs = new List<int>();
        public List<int> MinCount = new List<int>();
        public List<int> MaxCount = new List<int>();
        public List<float> Probabilities = new List<float>();
        public List<AITradeQualityInfo> AITradeQualityInfos = new List<AITradeQualityInfo>();

        public int MaxAnimalsAllowed = 3;
        public Vector2Int ColonistsCount = new Vector2Int(0,0);

        #region QUALIT
        /// <summary>
        /// Linear scan that returns the first entry with the given ItemID, or null when none
        /// matches.
        /// </summary>
        public AITradeQualityInfo GetAITradeQualityInfoByID(int itemID)
        { 
            foreach(AITradeQualityInfo i in AITradeQualityInfos)
            {
                if (i.ItemID == itemID)
                    return i;
            }

            return null;
        }
        #endregion
        [System.Serializable]
        public class AITradeQualityInfo
        { 
            public int ItemID;
            public List<int> QL = new List<int>();
            public List<float> QP = new List<float>();

            public List<int> CMM = new List<int>();
        }
    }
}

public class AITradeBarter
{
    public AITradeBarter()
    { 
    
    }

    #region CLASSES

    [System.Serializable]
    public class AITradeBarterInfoContainer
    {
        public string KeyThis;

        public List<AITradeBarterInfo> AITradeBarterInfos = new List<AITradeBarterInfo>();
    }

    /// <summary>
    /// Barter tables: actions and the item infos for each side are held in dictionaries keyed by
    /// int, and random items are held in a list.
    /// </summary>
    [System.Serializable]
    public class AITradeBarterInfo
    {
        public int MaxTiers;

        public Dictionary<int, AITradeBarterAction> AITradeBarterActions = new Dictionary<int, AITradeBarterAction>();

        public Dictionary<int, AITradeBarterItemInfo> AITradeItemBarterInfoGetTarget = new Dictionary<int, AITradeBarterItemInfo>();
        public Dictionary<int, AITradeBarterItemInfo> AITradeItemBarterInfoGetInteractor = new Dictionary<int, AITradeBarterItemInfo>();

        public List<AITradeBarterRandomItemInfo> AITradeBarterRandomItemInfos = new List<AITradeBarterRandomItemInfo>();
        
    }

    [System.Serializable]
    public class AITradeBarterRandomItemInfo
    {
        public int ItemID;
        public List<int> Counts;

        public List<string> AITechKeys = new List<string>();
    }

    [System.Serializable]
    public class AITradeBarterItemInfo
    {        
        public int ID;

        public List<AITradeBarterItemStructX> AITradeBarterItemStructs = new List<AITradeBarterItemStructX>();
    }

    [System.Serializable]
    public class AITradeBarterItemStructX
    {
        public int ID;
        public int SkillValue;
        public float Probability;
        public float RequiredCharsim;
        public PSIItemUnit PSIItemUnit = new PSIItemUnit();
    }

    [System.Serializable]
    public class AITradeBarterAction
    {
        public int ID;
        public int IDRemove;

        public int IDAdd;
        
        public int ActionValue;
        /// <summary>
        /// Defaults to a range of 1 to 1.
        /// </summary>
        public Vector2Int CountRange = new Vector2Int(1,1);

        public List<string> AITechKeys = new List<string>();
    }

    #endregion

}
