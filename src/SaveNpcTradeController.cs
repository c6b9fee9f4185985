/*
 * Saves an npc's trade setup: trade key, currency count, market-table and trader flags, three
 * barter option lists, start price modifiers and influences, kill-drop settings, trade options and
 * the last bartered item unit.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveNpcTradeController
{
	/// <summary>
	/// No initializer, so it starts null, unlike QuestKey in the quest save, which starts as the
	/// string "null".
	/// </summary>
	public string TradeKey;

	public int CurrencyCount;

	public bool IsSearchMarketTable;

	public bool IsNpcTrader;

	public bool IsAnimalTrader;

	/// <summary>
	/// The fixed, random and skill barter lists are all created empty.
	/// </summary>
	public List<SaveNpcBarterOption> SaveNpcBarterOptions = new List<SaveNpcBarterOption>();

	public List<SaveNpcBarterOption> SaveNpcBarterOptionsRandom = new List<SaveNpcBarterOption>();

	public List<SaveNpcBarterOption> SaveNpcBarterOptionsSkill = new List<SaveNpcBarterOption>();

	/// <summary>
	/// Defaults differ per side: modifiers 1 and 0.2, influences 1 and 0.25.
	/// </summary>
	public float StartPriceModYou = 1f;

	public float StartPriceModTrader = 0.2f;

	public float StartPriceInfluenceYou = 1f;

	public float StartPriceInfluenceTrader = 0.25f;

	/// <summary>
	/// Defaults to 0.4, next to a cap of 20000 on the following field.
	/// </summary>
	public float CurrencyDropWhenKilled = 0.4f;

	public int MaxCurrencyWhenKilled = 20000;

	public List<SaveNpcTradeOption> SaveNpcTradeOptions = new List<SaveNpcTradeOption>();

	/// <summary>
	/// Created eagerly, unlike the item unit fields in SaveNpcItemUseController.
	/// </summary>
	public SaveItemUnitResource LastItemUnitTradedBarter = new SaveItemUnitResource();
}
