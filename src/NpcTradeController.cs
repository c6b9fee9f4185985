/*
 * Keeps an NPC's trading state: three barter lists, a direct-trade stock list, a currency amount
 * and pricing values copied from trade data. Init must run first, because SetUpBarter and both
 * AIController checks dereference Npc. SetUpBarter fills this state from AITradeManager for one
 * trade key. Save and Load copy every field except Npc, the Remove methods decrement counts as
 * barter options are taken, and GetCurrencyDroppedWhenKilled derives loot from the currency. Both
 * SetUpBarter and Load add to the lists without clearing them, so each expects a controller whose
 * lists are still empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class NpcTradeController : MonoBehaviour
{
	public int CurrencyCount;

	public List<NpcBarterOption> NpcBarterOptions = new List<NpcBarterOption>();
	public List<NpcBarterOption> NpcBarterOptionsRandom = new List<NpcBarterOption>();
	public List<NpcBarterOption> NpcBarterOptionsSkill = new List<NpcBarterOption>();

	/// <summary>
	/// These defaults last only until SetUpBarter finds direct trade info or Load restores saved
	/// values.
	/// </summary>
	public float StartPriceModYou = 1f;
	public float StartPriceModTrader = 0.2f;
	public float StartPriceInfluenceYou = 1f;
	public float StartPriceInfluenceTrader = 0.25f;

	public float CurrencyDropWhenKilled = 0.4f;
	public int MaxCurrencyWhenKilled = 20000;

	public bool IsSearchMarketTable = false;
	public bool IsNpcTrader = false;
	public bool IsAnimalTrader = false;

	public List<NpcTradeOption> NpcTradeOptions = new List<NpcTradeOption>();
	public ItemUnitResource LastItemUnitTradedBarter;

	public string TradeKey = string.Empty;

    /// <summary>
    /// Set only by Init and never saved, so it must be set again after Load before anything reads
    /// it.
    /// </summary>
    public Npc Npc { get; private set; }

	public void Init(Npc npc)
    {
		this.Npc = npc;
    }

	/// <summary>
	/// Lists are appended to, not replaced, so loading into a controller that already holds options
	/// doubles them.
	/// </summary>
	public void Load(SaveNpcTradeController save)
	{
        this.TradeKey = save.TradeKey;
        this.LastItemUnitTradedBarter = SaveItemUnitResource.ConvertTo(save.LastItemUnitTradedBarter);

        foreach (var saveNpcBarterOptions in save.SaveNpcBarterOptions)
        {
            var op = new NpcBarterOption();
            op.Load(saveNpcBarterOptions);
            this.NpcBarterOptions.Add(op);
        }
        foreach (var saveNpcBarterOptions in save.SaveNpcBarterOptionsRandom)
        {
            var op = new NpcBarterOption();
            op.Load(saveNpcBarterOptions);
            this.NpcBarterOptionsRandom.Add(op);
        }
        foreach (var saveNpcBarterOptions in save.SaveNpcBarterOptionsSkill)
        {
            var op = new NpcBarterOption();
            op.Load(saveNpcBarterOptions);
            this.NpcBarterOptionsSkill.Add(op);
        }

        this.StartPriceModYou = save.StartPriceModYou;
        this.StartPriceModTrader = save.StartPriceModTrader;
        this.StartPriceInfluenceYou = save.StartPriceInfluenceYou;
        this.StartPriceInfluenceTrader = save.StartPriceInfluenceTrader;
        this.CurrencyDropWhenKilled = save.CurrencyDropWhenKilled;
        this.MaxCurrencyWhenKilled = save.MaxCurrencyWhenKilled;
        this.CurrencyCount = save.CurrencyCount;

        this.IsSearchMarketTable = save.IsSearchMarketTable;
        this.IsNpcTrader = save.IsNpcTrader;
        this.IsAnimalTrader = save.IsAnimalTrader;

        foreach (var saveNpcTradeOptions in save.SaveNpcTradeOptions)
        {
            var op = new NpcTradeOption();
            op.Load(saveNpcTradeOptions);
            this.NpcTradeOptions.Add(op);
        }
    }

	public SaveNpcTradeController Save()
	{
		var save = new SaveNpcTradeController()
		{
			LastItemUnitTradedBarter = SaveItemUnitResource.ConvertFrom(this.LastItemUnitTradedBarter),
            TradeKey = this.TradeKey
        };

        foreach (var ntbo in this.NpcBarterOptions)
        {
            save.SaveNpcBarterOptions.Add(ntbo.Save());
        }
        foreach (var ntbo in this.NpcBarterOptionsRandom)
        {
            save.SaveNpcBarterOptionsRandom.Add(ntbo.Save());
        }
        foreach (var ntbo in this.NpcBarterOptionsSkill)
        {
            save.SaveNpcBarterOptionsSkill.Add(ntbo.Save());
        }

        save.StartPriceModYou = this.StartPriceModYou;
        save.StartPriceModTrader = this.StartPriceModTrader;
        save.StartPriceInfluenceYou = this.StartPriceInfluenceYou;
        save.StartPriceInfluenceTrader = this.StartPriceInfluenceTrader;
        save.CurrencyDropWhenKilled = this.CurrencyDropWhenKilled;
        save.MaxCurrencyWhenKilled = this.MaxCurrencyWhenKilled;
        save.CurrencyCount = this.CurrencyCount;

        save.IsSearchMarketTable = this.IsSearchMarketTable;
        save.IsNpcTrader = this.IsNpcTrader;
        save.IsAnimalTrader = this.IsAnimalTrader;

        foreach (var ntop in this.NpcTradeOptions)
        {
            save.SaveNpcTradeOptions.Add(ntop.Save());
        }

        return save;
	}

	public int GetCurrencyDroppedWhenKilled()
	{
		// The float product is truncated by the cast and then capped. With 1001 currency at 0.4
		// the product is 400.4, which gives 400; 60000 at 0.4 gives 24000, which the default cap
		// cuts to 20000.
		int count = (int)((float)this.CurrencyCount * this.CurrencyDropWhenKilled);
		if (count > this.MaxCurrencyWhenKilled)
		{
			count = this.MaxCurrencyWhenKilled;
		}

		return count;
	}

	public void SetUpBarter(AINpcGroupInteractionInfo.AINpcGroupTraderInfo aiInfo, int aiPlayerIDInteractor, int aiPlayerIDThis, bool isSearchMarketTable, bool isNpcTrader, bool isAnimalTrader)
    {
        // A null info returns before any field changes, leaving TradeKey, the flags and the lists
        // as they were.
        if (aiInfo == null)
		{
            return;
		}


        this.TradeKey = aiInfo.TradeKey;
        this.IsSearchMarketTable = isSearchMarketTable;
        this.IsNpcTrader = isNpcTrader;
        this.IsAnimalTrader = isAnimalTrader;

        //---barter

        var barterActions = AITradeManager.GetBarterActionsList(aiInfo.TradeKey, aiInfo.FixedBarterOptions, aiInfo.BarterOptionsCount, this.Npc.NTIdentity.ID, aiPlayerIDInteractor);
        // Fixed barter options copy only the ID and a rolled count, so their ActionValue stays 0,
        // unlike the random and skill lists below.
        for (int i = 0; i < barterActions.Count; i++)
        {
            var barterOption = new NpcBarterOption()
			{
                ID = barterActions[i].ID,
                Count = TRandom.Range(barterActions[i].CountRange, true)
            };

            this.NpcBarterOptions.Add(barterOption);
        }

        // The random list is fetched without the option count or this NPC's ID, unlike the fixed
        // and skill lists.
        var listR = AITradeManager.GetBarterRandomActionsList(aiInfo.TradeKey, aiPlayerIDInteractor);
        for (int i = 0; i < listR.Count; i++)
        {
            var barterOption = new NpcBarterOption()
			{
                ID = listR[i].ID,
                Count = TRandom.Range(listR[i].CountRange, true),
                ActionValue = listR[i].ActionValue,
            };

            this.NpcBarterOptionsRandom.Add(barterOption);
        }

        var listS = AITradeManager.GetBarterSkillActionsList(aiInfo.TradeKey, aiInfo.BarterOptionsCount, this.Npc.NTIdentity.ID, aiPlayerIDInteractor);
        for (int i = 0; i < listS.Count; i++)
        {
            var barterOption = new NpcBarterOption()
            {
                ID = listS[i].ID,
                Count = TRandom.Range(listS[i].CountRange, true),
                ActionValue = listS[i].ActionValue,
            };

            this.NpcBarterOptionsSkill.Add(barterOption);
        }

        //---trade
        var at = AITradeManager.GetAITradeDirectInfo(aiInfo.TradeKey);
        // Without direct trade info, the pricing values and CurrencyCount keep their current
        // values and no trade options are added.
        if (at != null)
        {
            //--global
            this.StartPriceModYou = at.StartPriceModYou;
            this.StartPriceModTrader = at.StartPriceModTrader;
            this.StartPriceInfluenceYou = at.StartPriceInfluenceYou;
            this.StartPriceInfluenceTrader = at.StartPriceInfluenceTrader;
            this.CurrencyDropWhenKilled = at.CurrencyDropWhenKilled;
            this.MaxCurrencyWhenKilled = at.MaxCurrencyWhenKilled;

            this.CurrencyCount = AITradeManager.CreateTraderCurrencyCount(aiPlayerIDInteractor, aiPlayerIDThis, at);

            //--specific
            for (int i = 0; i < at.ItemIDs.Count; i++)
            {
                // Allowed, MinCount, MaxCount and Probabilities are read at the same index as
                // ItemIDs, so each must be at least as long. IsGenerateAnimals being true skips
                // every item.
                var isAllowed = at.Allowed[i] && !at.IsGenerateAnimals;
                var minCount = at.MinCount[i];
                var maxCount = at.MaxCount[i];
                var probablity = at.Probabilities[i];

                var count = 0;

                if (!isAllowed)
                {
                    continue;
                }

                // One roll per item decides both the stock count and whether quality entries are
                // attempted.
                var isGenerateBarter = TRandom.GetRandomCheck01(probablity);
                if (isGenerateBarter)
                {
                    count = TRandom.Range(minCount, maxCount + 1);
                }
                // Each allowed item always gets a base entry with Quality 0, even when the roll
                // failed and Count is 0.
                this.NpcTradeOptions.Add(new NpcTradeOption()
                {
                    ID = at.ItemIDs[i],
                    Count = count,
                    Quality = 0
                });

                if (isGenerateBarter)
                {
                    var at_QI = at.GetAITradeQualityInfoByID(at.ItemIDs[i]);
                    // An item with no quality info keeps only its base entry.
                    if (at_QI == null)
                    {
                        continue;
                    }

                    // QL and QP are parallel lists. Each quality level is rolled on its own, so an
                    // item can gain several quality entries or none, and all of them draw counts
                    // from the same CMM pair.
                    for (int q = 0; q < at_QI.QL.Count; q++)
                    {
                        var isGenerateBarterQuality = TRandom.GetRandomCheck01(at_QI.QP[q]);
                        if (isGenerateBarterQuality)
                        {
                            var countQ = TRandom.Range(at_QI.CMM[0], at_QI.CMM[1] + 1);
                            // Quality is clamped to 1..5 before the byte cast, so these entries
                            // never share the Quality 0 of the base entry. A QL of 7 becomes 5 and
                            // a QL of 0 becomes 1.
                            this.NpcTradeOptions.Add(new NpcTradeOption()
                            {
                                ID = at.ItemIDs[i],
                                Count = countQ,
                                Quality = (byte)Mathf.Clamp(at_QI.QL[q], 1, 5)
                            });
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Decrements every entry with this ID, not just the first one, and does not stop at zero.
    /// </summary>
    public void RemoveBarterOptionCount(int id)
    {
        foreach (var nssQ in NpcBarterOptions)
        {
            if (nssQ.ID == id)
            {
                nssQ.Count--;
            }
        }
    }
    /// <summary>
    /// Works like RemoveBarterOptionCount, but on the random barter list.
    /// </summary>
    public void RemoveBarterOptionRandomCount(int id)
	{
        foreach (var nssQ in NpcBarterOptionsRandom)
        {
            if (nssQ.ID == id)
            {
                nssQ.Count--;
            }
        }
    }
    /// <summary>
    /// Works the same way, on the skill barter list.
    /// </summary>
    public void RemoveBarterOptionSkillCount(int id)
	{
        foreach (var nssQ in NpcBarterOptionsSkill)
        {
            if (nssQ.ID == id)
            {
                nssQ.Count--;
            }
        }
    }


    /// <summary>
    /// An unknown ID clears the existing LastItemUnitTradedBarter in place through SetNull instead
    /// of assigning a new value.
    /// </summary>
    public void AddLastItemUnitTradedBarter(int id, int count)
	{
		var item = ItemDataBase.GetItemByID<ItemResource>(id);
		if (item == null)
        {
			this.LastItemUnitTradedBarter.SetNull();
		}
		else
        {
			this.LastItemUnitTradedBarter = ItemUnitResource.NewItemUnitResource(item, count);
		}
    }

	/// <summary>
	/// Returns true when the NPC's group create info sets IsTurnToActivatedOnTradeAccept, and in
	/// that case also triggers the turn-to event. If there is no AIController or no create info,
	/// trade is not blocked.
	/// </summary>
	public bool IsAIControllerBlockTradeServer()
	{
		if (this.Npc.AIController != null)
		{
			var cinfo = this.Npc.AIController.GetAIGroupCreateInfo();
			if (cinfo != null)
			{
				var isToEvent = cinfo.AINpcGroupStatusInfo.IsTurnToActivatedOnTradeAccept;
				if (isToEvent)
				{
					// The cast assumes that any controller with group create info is an
					// AIControllerNpcGroup; any other type throws InvalidCastException.
					var gAIC = (AIControllerNpcGroup)this.Npc.AIController;
					gAIC.TryExecuteTurnToEventServer(true);
				}

				return isToEvent;
			}
		}

		return false;
	}

	/// <summary>
	/// Runs the same test as the server version but does not trigger the event, so calling it has
	/// no side effects.
	/// </summary>
	public bool IsAIControllerBlockTradeClient()
	{
		if (this.Npc.AIController != null)
		{
			var cinfo = this.Npc.AIController.GetAIGroupCreateInfo();
			if (cinfo != null)
			{
				var isToEvent = cinfo.AINpcGroupStatusInfo.IsTurnToActivatedOnTradeAccept;
				return isToEvent;
			}
		}

		return false;
	}
}

public class NpcBarterOption
{
	public int ID;
	public int Count;
	/// <summary>
	/// Stays 0 for fixed barter options; SetUpBarter copies it only for random and skill options.
	/// </summary>
	public int ActionValue = 0;

	public SaveNpcBarterOption Save()
	{
		return new SaveNpcBarterOption
		{
			ID = this.ID,
			Count = this.Count,
			ActionValue = this.ActionValue
		};
	}

	public void Load(SaveNpcBarterOption save)
	{
		this.ID = save.ID;
		this.Count = save.Count;
		this.ActionValue = save.ActionValue;
	}
}

public class NpcTradeOption
{
	public int ID;
	public int Count;
    /// <summary>
    /// A value of 0 marks the base stock entry; SetUpBarter gives quality entries values from 1 to
    /// 5.
    /// </summary>
    public byte Quality;

	public SaveNpcTradeOption Save()
	{
		return new SaveNpcTradeOption
		{
			ID = this.ID,
			Count = this.Count,
			Quality = this.Quality
		};
	}

	public void Load(SaveNpcTradeOption save)
	{
		this.ID = save.ID;
		this.Count = save.Count;
		this.Quality = save.Quality;
	}
}
