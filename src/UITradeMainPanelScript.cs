/*
 * Drives the trading window in one of five modes: trading with an NPC or animal trader, or making,
 * countering, cancelling or answering an offer between AI players. Each ReInit* entry point sets
 * Mode and configures the panels. It then loads both sides' stock into the shared
 * AIPlayerTradeControllerCurrent, recalculates prices, builds the sorted row list, and renders
 * through ReInitSlots and a mode-specific buttons method. While the window is shown, Update
 * repeats the mode's refresh every frame, and the public ButtonAction* handlers dispatch on Mode
 * to the matching private handler. Closing goes through SetNull, which hides the window and
 * withdraws its exit-key menu entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITradeMainPanelScript : MonoBehaviour
{
	/// <summary>
	/// Must run before the panel is opened. The two slot prefabs are only templates, so they are
	/// hidden here and cloned later by ReInitSlots. The controller is bound to the shared
	/// NPC-trader instance from AITradeManager, and no method in this class reassigns it
	/// afterwards.
	/// </summary>
	public void Init()
	{
		this.prefabItemSlots.gameObject.SetActive(false);
		this.prefabItemNpcSlots.gameObject.SetActive(false);
		this.AIPlayerTradeControllerCurrent = AITradeManager.AIPlayerTradeControllerNpcTrader;
		// The discount tooltip text is built on demand by ToolTipOutFuncLeft; the second out-func
		// is left null.
		this.uiToolTipListenerDiscount.SetOutFuncs(new Func<string>(this.ToolTipOutFuncLeft), null);
		this.SetNull();
	}

	/// <summary>
	/// Renders the controller's current state: both currency totals, one row per entry of
	/// AIPlayerTradeItemsSorted, the price balance and its colour, and the accept button with its
	/// hint text. It only reads the sorted list, which SortAITradeItemList fills.
	/// </summary>
	private void ReInitSlots()
	{
		this.textCurrencyYou.text = this.AIPlayerTradeControllerCurrent.CurrencyCountYou.ToString("0.00") + AITradeManager.CURRENCY_SIGN();
		this.textCurrencyTrader.text = this.AIPlayerTradeControllerCurrent.CurrencyCountTrader.ToString("0.00") + AITradeManager.CURRENCY_SIGN();
		// Rows are hidden and re-shown only when the row count differs from the previous call;
		// with an unchanged count, active rows are refreshed in place. The ReInit* entry points
		// hide all rows and reset lastCount to 0, so the first render after opening re-activates
		// them (7 rows: 0 != 7, all 7 shown). With 0 rows the count does not change, but the rows
		// are already hidden.
		bool isCountChanged = this.lastCount != this.AIPlayerTradeControllerCurrent.AIPlayerTradeItemsSorted.Count;
		this.lastCount = this.AIPlayerTradeControllerCurrent.AIPlayerTradeItemsSorted.Count;
		// NPC and animal traders share the NPC slot pool and prefab; only plain items use uiSlots.
		bool isNpcTrader = this.AIPlayerTradeControllerCurrent.IsNpcTrader;
		bool isAnimalTrader = this.AIPlayerTradeControllerCurrent.IsAnimalTrader;
		if (isCountChanged)
		{
			if (isNpcTrader)
			{
				foreach (UITradeItemSlotPanelScript slot in this.uiNpcSlots)
				{
					slot.gameObject.SetActive(false);
				}
			}
			else if (isAnimalTrader)
			{
				foreach (UITradeItemSlotPanelScript slot in this.uiNpcSlots)
				{
					slot.gameObject.SetActive(false);
				}
			}
			else
			{
				foreach (UITradeItemSlotPanelScript slot in this.uiSlots)
				{
					slot.gameObject.SetActive(false);
				}
			}
		}
		for (int i = 0; i < this.AIPlayerTradeControllerCurrent.AIPlayerTradeItemsSorted.Count; i++)
		{
			AIPlayerTradeItem tradeItem = this.AIPlayerTradeControllerCurrent.AIPlayerTradeItemsSorted[i];
			if (isNpcTrader)
			{
				// Rows beyond the pooled slots are created from the NPC prefab under
				// parentItemSlots, passing uiNpcSlots. Existing slots are reused by index, so slot
				// i shows sorted entry i.
				UITradeItemSlotPanelScript npcSlot = (i >= this.uiNpcSlots.Count) ? UITools.CreateAndLinkPanelPrefab<UITradeItemSlotPanelScript>(this.prefabItemNpcSlots, this.parentItemSlots, this.uiNpcSlots) : this.uiNpcSlots[i];
				if (isCountChanged)
				{
					npcSlot.gameObject.SetActive(true);
				}
				// The row gets the event's target and interactor, or null for both when no AIEvent
				// is set.
				npcSlot.ReInit(tradeItem.Npc, tradeItem, (this.AIEvent != null) ? this.AIEvent.NpcTarget : null, (this.AIEvent != null) ? this.AIEvent.NpcInteractor : null);
			}
			else if (isAnimalTrader)
			{
				// Same as the NPC branch, but the row is built from tradeItem.Animal.
				UITradeItemSlotPanelScript animalSlot = (i >= this.uiNpcSlots.Count) ? UITools.CreateAndLinkPanelPrefab<UITradeItemSlotPanelScript>(this.prefabItemNpcSlots, this.parentItemSlots, this.uiNpcSlots) : this.uiNpcSlots[i];
				if (isCountChanged)
				{
					animalSlot.gameObject.SetActive(true);
				}
				animalSlot.ReInit(tradeItem.Animal, tradeItem, (this.AIEvent != null) ? this.AIEvent.NpcTarget : null, (this.AIEvent != null) ? this.AIEvent.NpcInteractor : null);
			}
			else
			{
				UITradeItemSlotPanelScript itemSlot = (i >= this.uiSlots.Count) ? UITools.CreateAndLinkPanelPrefab<UITradeItemSlotPanelScript>(this.prefabItemSlots, this.parentItemSlots, this.uiSlots) : this.uiSlots[i];
				if (isCountChanged)
				{
					itemSlot.gameObject.SetActive(true);
				}
				// The first flag is true in every AI-player mode and false only in TRADER mode.
				// The second is true only when viewing an existing offer in cancel or accept mode.
				itemSlot.ReInit(tradeItem.Item, tradeItem, this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_TRADE_OFFER || this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_CANCEL_OFFER || this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_ACCEPT_OFFER || this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_TRADE_COUNTER, this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_CANCEL_OFFER || this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_ACCEPT_OFFER);
			}
		}
		// Only a positive balance gets an explicit sign: 12.5 renders as "+12.50", -3 as "-3.00"
		// (the minus comes from the number format) and 0 as "0.00".
		if (this.AIPlayerTradeControllerCurrent.PriceExactYou > 0m)
		{
			this.textPriceFullRounded.text = "+" + this.AIPlayerTradeControllerCurrent.PriceExactYou.ToString("0.00") + AITradeManager.CURRENCY_SIGN();
		}
		else
		{
			this.textPriceFullRounded.text = this.AIPlayerTradeControllerCurrent.PriceExactYou.ToString("0.00") + AITradeManager.CURRENCY_SIGN();
		}
		// The second label shows PriceFullTradeValue, not the balance.
		this.textPriceFullExact.text = this.AIPlayerTradeControllerCurrent.PriceFullTradeValue.ToString("0.00") + AITradeManager.CURRENCY_SIGN();
		// Green for a positive balance, the general colour otherwise; only the zero case also
		// resets the exact label's colour. The currency checks below may recolour the rounded
		// label again.
		if (this.AIPlayerTradeControllerCurrent.PriceExactYou > 0m)
		{
			this.textPriceFullRounded.color = MainManager.Constants.COLOR_TEXT_GENERAL_GREEN;
		}
		else if (this.AIPlayerTradeControllerCurrent.PriceExactYou < 0m)
		{
			this.textPriceFullRounded.color = MainManager.Constants.COLOR_TEXT_GENERAL;
		}
		else
		{
			this.textPriceFullRounded.color = MainManager.Constants.COLOR_TEXT_GENERAL;
			this.textPriceFullExact.color = MainManager.Constants.COLOR_TEXT_GENERAL;
		}
		// This chain is ordered by priority: your own currency shortfall wins over the other
		// side's, which wins over the normal valid and default states.
		if (!this.AIPlayerTradeControllerCurrent.IsCurrencyCountValidYou())
		{
			this.uiButtonAcceptTrade.SetEnabled(false);
			this.textButtonAcceptTradeInfo.text = LanguageManager.GetEntry("ui_ingame_tradingmenu_msg_info_trade_invalid_currency");
			this.textButtonAcceptTradeInfo.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
			this.textPriceFullRounded.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
		}
		else if (!this.AIPlayerTradeControllerCurrent.IsCurrencyCountValidTrader())
		{
			// Against an NPC trader, a trader who can't pay leaves the button enabled with a
			// warning, and ButtonActionAcceptTrader then asks for confirmation. In the AI-player
			// modes the trade is blocked instead.
			if (this.Mode == UITradeMainPanelScript.MODE.TRADER)
			{
				this.uiButtonAcceptTrade.SetEnabled(true);
				this.textButtonAcceptTradeInfo.text = LanguageManager.GetEntry("ui_ingame_tradingmenu_msg_info_trade_warning_trader_currency");
				this.textButtonAcceptTradeInfo.color = MainManager.Constants.COLOR_KEY_TEXT;
				this.textPriceFullRounded.color = MainManager.Constants.COLOR_KEY_TEXT;
			}
			else
			{
				this.uiButtonAcceptTrade.SetEnabled(false);
				this.textButtonAcceptTradeInfo.text = LanguageManager.GetEntry("ui_ingame_tradingmenu_msg_info_trade_invalid_otherplayer_currency");
				this.textButtonAcceptTradeInfo.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
				this.textPriceFullRounded.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
			}
		}
		else if (this.AIPlayerTradeControllerCurrent.IsAnyActionDone())
		{
			this.uiButtonAcceptTrade.SetEnabled(true);
			this.textButtonAcceptTradeInfo.text = LanguageManager.GetEntry("ui_ingame_tradingmenu_msg_info_trade_valid");
			this.textButtonAcceptTradeInfo.color = MainManager.Constants.COLOR_TEXT_GENERAL;
		}
		else
		{
			this.uiButtonAcceptTrade.SetEnabled(false);
			this.textButtonAcceptTradeInfo.text = LanguageManager.GetEntry("ui_ingame_tradingmenu_msg_info_trade_default");
			this.textButtonAcceptTradeInfo.color = MainManager.Constants.COLOR_TEXT_GENERAL;
		}
		// These mode overrides run after the validity chain, so they take precedence over it: a
		// cancel view enables the button whatever the currency checks said. The buttons method
		// that runs after ReInitSlots can still disable it while a trade is pending.
		if (this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_CANCEL_OFFER)
		{
			this.uiButtonAcceptTrade.SetEnabled(true);
			this.textButtonAcceptTradeInfo.text = string.Empty;
		}
		// In accept view, reject and counter are enabled and the hint is cleared; the accept
		// button keeps the state the chain gave it.
		if (this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_ACCEPT_OFFER)
		{
			this.uiButtonRejectTrade.SetEnabled(true);
			this.uiButtonCounterTrade.SetEnabled(true);
			this.textButtonAcceptTradeInfo.text = string.Empty;
		}
	}

	/// <summary>
	/// Rebuilds AIPlayerTradeItemsSorted from AIPlayerTradeItems. Plain item entries for the same
	/// resource are gathered into groups so their qualities sit together, while NPC and animal
	/// entries each get their own group. Groups are ordered by the comparer and flattened back,
	/// each group's members in ascending quality. In this class it runs only in the three ReInit*
	/// entry points, so the per-frame refresh keeps the order from opening.
	/// </summary>
	private void SortAITradeItemList()
	{
		// Both lists are cleared first, so repeated calls don't duplicate rows.
		this.AIPlayerTradeControllerCurrent.AIPlayerTradeItemsSorted.Clear();
		this.aiTradeItemGroups.Clear();
		foreach (AIPlayerTradeItem tradeItem in this.AIPlayerTradeControllerCurrent.AIPlayerTradeItems)
		{
			bool isGrouped = false;
			if (!this.AIPlayerTradeControllerCurrent.IsNpcTrader && !this.AIPlayerTradeControllerCurrent.IsAnimalTrader)
			{
				// An entry that neither side holds joins a group for the same item whose trader
				// count is 0.
				if (tradeItem.CountTrader == 0 && tradeItem.CountYou == 0)
				{
					foreach (UITradeMainPanelScript.AITradeItemGroup group in this.aiTradeItemGroups)
					{
						if (group.Item == tradeItem.Item && group.CountTrader == 0 && tradeItem.CountYou == 0)
						{
							group.AIPlayerTradeItems.Add(tradeItem);
							if (tradeItem.CountTrader > group.CountTrader)
							{
								group.CountTrader = tradeItem.CountTrader;
							}
							if (tradeItem.CountYou > group.CountYou)
							{
								group.CountYou = tradeItem.CountYou;
							}
							isGrouped = true;
						}
					}
				}
				else
				{
					// An entry that someone holds joins the first group for the same item that has
					// a nonzero trader count. It can join any group for that item when it has a
					// count of your own. The break stops at the first match.
					foreach (UITradeMainPanelScript.AITradeItemGroup group in this.aiTradeItemGroups)
					{
						if (group.Item == tradeItem.Item)
						{
							if (group.CountTrader != 0 || tradeItem.CountYou != 0)
							{
								group.AIPlayerTradeItems.Add(tradeItem);
								// Group counts are the maxima of their members: members with
								// trader counts 2 and 5 give CountTrader 5. The group comparer
								// looks only at these maxima.
								if (tradeItem.CountTrader > group.CountTrader)
								{
									group.CountTrader = tradeItem.CountTrader;
								}
								if (tradeItem.CountYou > group.CountYou)
								{
									group.CountYou = tradeItem.CountYou;
								}
								isGrouped = true;
								break;
							}
						}
					}
				}
				// Grouping applies only to plain items; NPC and animal entries always fall through
				// to a new group.
				if (isGrouped)
				{
					continue;
				}
			}
			// With no matching group, the entry starts a new one carrying its own counts.
			UITradeMainPanelScript.AITradeItemGroup newGroup = new UITradeMainPanelScript.AITradeItemGroup
			{
				Item = tradeItem.Item,
				CountTrader = tradeItem.CountTrader,
				CountYou = tradeItem.CountYou,
				AIPlayerTradeItems = new List<AIPlayerTradeItem>
				{
					tradeItem
				}
			};
			this.aiTradeItemGroups.Add(newGroup);
		}
		foreach (UITradeMainPanelScript.AITradeItemGroup group in this.aiTradeItemGroups)
		{
			// List.Sort is not stable, so members of equal Quality may swap places.
			group.AIPlayerTradeItems.Sort((AIPlayerTradeItem x, AIPlayerTradeItem y) => x.Quality.CompareTo(y.Quality));
		}
		// NPC and animal traders sort by whether the trader count is exactly 1; item trades put
		// the trader's stock first.
		UITradeMainPanelScript.AITradeItemGroupComparer comparer = new UITradeMainPanelScript.AITradeItemGroupComparer
		{
			IsSortByCountTrader = (this.AIPlayerTradeControllerCurrent.IsNpcTrader || this.AIPlayerTradeControllerCurrent.IsAnimalTrader)
		};
		// Groups that the comparer ranks equal may change their relative order, because List.Sort
		// is not stable.
		this.aiTradeItemGroups.Sort(comparer);
		// Flattening keeps each group's members adjacent, so one resource's qualities appear as
		// consecutive rows.
		foreach (UITradeMainPanelScript.AITradeItemGroup group in this.aiTradeItemGroups)
		{
			foreach (AIPlayerTradeItem sortedItem in group.AIPlayerTradeItems)
			{
				this.AIPlayerTradeControllerCurrent.AIPlayerTradeItemsSorted.Add(sortedItem);
			}
		}
	}

	/// <summary>
	/// Per-frame refresh while the window is shown. Each mode repeats its controller update, row
	/// render and button pass. In OFFER mode the offer is also rechecked, which can close the panel
	/// during this frame.
	/// </summary>
	private void Update()
	{
		if (!this.uiShiftHider.IS_ACTIVE)
		{
			return;
		}
		// TRADER mode needs an active interaction event; without one nothing is refreshed.
		if (this.Mode == UITradeMainPanelScript.MODE.TRADER)
		{
			if (this.AIEvent == null)
			{
				return;
			}
			this.ReInitSlotsAndControllerTrader();
			return;
		}
		else if (this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_TRADE_OFFER || this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_TRADE_COUNTER)
		{
			this.ReInitSlotsAndControllerAIPlayerOffer();
			this.RecheckPlayerMakeOfferValid();
			return;
		}
		else
		{
			// Cancel and accept views refresh as well, which keeps the expiry timer text current.
			if (this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_CANCEL_OFFER || this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_ACCEPT_OFFER)
			{
				this.ReInitSlotsAndControllerAIPlayerCancelOffer();
			}
			return;
		}
	}

	/// <summary>
	/// Slider callback in which each slider unit is 5 percent: value 10 gives 10 * 5 / 100 = 0.5,
	/// shown as "50%".
	/// </summary>
	public void SliderActionCurrencyFactor()
	{
		this.CurrencyFactor = this.uiSliderCurrencyFactor.Slider.value * 5f / 100f;
		this.textCurrencyFactor.text = Mathf.RoundToInt(this.CurrencyFactor * 100f).ToString() + "%";
		AudioKeys.Play("aui_ui_slider00");
	}

	/// <summary>
	/// Inverse of the slider callback for code-driven updates: 0.5 becomes 0.5 * 100 / 5 = 10.
	/// Settings.IS_INVOKE_SLIDER_ACTION is cleared only around the write. The factor and label are
	/// then read back from the slider, so they reflect the value the slider kept (Unity sliders
	/// clamp to their range). This method plays no sound itself.
	/// </summary>
	private void SetSliderValue(float value)
	{
		Settings.IS_INVOKE_SLIDER_ACTION = false;
		this.uiSliderCurrencyFactor.Slider.value = value * 100f / 5f;
		Settings.IS_INVOKE_SLIDER_ACTION = true;
		this.CurrencyFactor = this.uiSliderCurrencyFactor.Slider.value * 5f / 100f;
		this.textCurrencyFactor.text = Mathf.RoundToInt(this.CurrencyFactor * 100f).ToString() + "%";
	}

	public void ButtonActionClose()
	{
		this.ClosePanel();
		AudioKeys.Play("aui_ui_click00");
	}

	/// <summary>
	/// When an interaction event is open, the close is reported to AIEventManager as an INTERACTION
	/// action before local state is cleared. SetNull drops the event reference, so this order is
	/// required.
	/// </summary>
	public void ClosePanel()
	{
		if (this.AIEvent != null)
		{
			AIEventManager.UIAIEventOwnerTypeActionClient(this.AIEvent, (byte)AIEventInteraction.TYPE.INTERACTION);
		}
		this.SetNull();
	}

	/// <summary>
	/// Hides the window, the NPC info panel and the warning panel, and removes the TRADING exit-key
	/// entry that the ReInit* methods add. Only AIEvent is cleared; Mode, the player IDs and
	/// AIPlayerMPTradeInfo keep their values until the next ReInit* call.
	/// </summary>
	public void SetNull()
	{
		this.AIEvent = null;
		this.uiShiftHider.SetActive(false);
		this.UITradeNpcInfoPanelScript.SetNull();
		this.goTradeWaringPanelScript.gameObject.SetActive(false);
		UIExitKeyManager.RemoveMenu(UIExitKeyManager.MENU.TRADING);
	}

	/// <summary>
	/// Row count buttons call this. TRADER and offer-making modes change counts, while cancel and
	/// accept views route to an empty handler, so an existing offer's counts can't be edited.
	/// </summary>
	public void ButtonActionChangeCount(ItemResource item, int value, byte quality)
	{
		if (this.Mode == UITradeMainPanelScript.MODE.TRADER)
		{
			this.ButtonActionChanceCountTrader(item, value, quality);
			return;
		}
		if (this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_TRADE_OFFER || this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_TRADE_COUNTER)
		{
			this.ButtonActionChanceCountAIPlayerOffer(item, value, quality);
			return;
		}
		if (this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_CANCEL_OFFER || this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_ACCEPT_OFFER)
		{
			this.ButtonActionChanceCountAIPlayerCancelOffer(item, value);
		}
	}

	/// <summary>
	/// The single accept button means trade now, send an offer or counter, or cancel or accept an
	/// existing offer, depending on Mode.
	/// </summary>
	public void ButtonActionAccept()
	{
		if (this.Mode == UITradeMainPanelScript.MODE.TRADER)
		{
			this.ButtonActionAcceptTrader();
			return;
		}
		if (this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_TRADE_OFFER || this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_TRADE_COUNTER)
		{
			this.ButtonActionAcceptAIPlayerOffer();
			return;
		}
		if (this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_CANCEL_OFFER || this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_ACCEPT_OFFER)
		{
			this.ButtonActionAcceptAIPlayerCancelOffer();
		}
	}

	/// <summary>
	/// Counter and reject act only on existing offers. The trader and offer-editor views make these
	/// buttons invisible, and the calls do nothing there.
	/// </summary>
	public void ButtonActionCounter()
	{
		if (this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_CANCEL_OFFER || this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_ACCEPT_OFFER)
		{
			this.ButtonActionCounterAIPlayerCancelOffer();
		}
	}

	public void ButtonActionReject()
	{
		if (this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_CANCEL_OFFER || this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_ACCEPT_OFFER)
		{
			this.ButtonActionRejectAIPlayerCancelOffer();
		}
	}

	/// <summary>
	/// Opens the window for an NPC or animal trader; a null event only hides it. The controller is
	/// reset from the trader for the interactor's owner and filled with both sides' stock. It is
	/// then recalculated with the main owner's currency total and the trader's currency, and sorted
	/// before rendering.
	/// </summary>
	public void ReInitTrader(AIEventInteraction AIEvent)
	{
		this.AIEvent = AIEvent;
		if (AIEvent == null)
		{
			this.uiShiftHider.SetActive(false);
			return;
		}
		this.Mode = UITradeMainPanelScript.MODE.TRADER;
		this.uiButtonAcceptTrade.SetKey("ui_ingame_tradingmenu_button_trade_title");
		this.goCurrencyFactor.SetActive(false);
		this.goTimePanel.SetActive(false);
		this.goTutorialTipPlayerTrading.SetActive(false);
		this.uiButtonCounterTrade.SetInvisible(true);
		this.uiButtonRejectTrade.SetInvisible(true);
		this.uiShiftHider.SetActive(true);
		this.AIPlayerTradeControllerCurrent.ReInitFromNpcTrader(AIEvent.NpcTarget, AIEvent.NpcInteractor.NTIdentity.OwnerID);
		this.AIPlayerTradeControllerCurrent.UpdateItemsFromNpcTrader(AIEvent.NpcTarget);
		this.AIPlayerTradeControllerCurrent.UpdateItemsFromAIPlayerYou(NTSettings.MAIN_OWNER_ID);
		this.AIPlayerTradeControllerCurrent.RecalculateAll(AIEvent.NpcInteractor, AIEvent.NpcTarget, TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, NTSettings.MAIN_OWNER_ID), AIEvent.NpcTarget.NpcTradeController.CurrencyCount);
		this.SortAITradeItemList();
		// All pooled rows are hidden and lastCount is set to 0, so ReInitSlots sees a count change
		// and re-shows exactly the rows in use.
		foreach (UITradeItemSlotPanelScript npcSlot in this.uiNpcSlots)
		{
			npcSlot.gameObject.SetActive(false);
		}
		foreach (UITradeItemSlotPanelScript itemSlot in this.uiSlots)
		{
			itemSlot.gameObject.SetActive(false);
		}
		this.lastCount = 0;
		this.goTradeWaringPanelScript.gameObject.SetActive(false);
		// The controller is refreshed once more the way the per-frame refresh does it, then names,
		// rows and buttons are drawn. ReInitButtonsTrader must follow ReInitSlots because it can
		// disable the accept button that ReInitSlots enabled.
		this.ReInitTradeControllerTrader();
		this.ReInitNpcPanelsTrader();
		this.ReInitSlots();
		this.ReInitButtonsTrader();
		UIExitKeyManager.AddMenu(UIExitKeyManager.MENU.TRADING);
	}

	/// <summary>
	/// Network update of the trader's side: reopens the whole view with the same event, which
	/// resets the rows and re-sorts. Does nothing while closed.
	/// </summary>
	public void NTUpdateFromTrader()
	{
		if (this.AIEvent == null || this.AIPlayerTradeControllerCurrent == null)
		{
			return;
		}
		this.ReInitTrader(this.AIEvent);
	}

	/// <summary>
	/// Network update of the controller: refreshes without re-sorting.
	/// </summary>
	public void NTUpdateTradeController()
	{
		this.ReInitSlotsAndControllerTrader();
	}

	/// <summary>
	/// Redraws the name panels only when the changed creature is one of the two parties of the
	/// current event.
	/// </summary>
	public void ReInitNpcsTrader(Creature creature)
	{
		if (this.AIEvent == null || (this.AIEvent.NpcTarget != creature && this.AIEvent.NpcInteractor != creature))
		{
			return;
		}
		this.ReInitNpcPanelsTrader();
	}

	/// <summary>
	/// Currency totals are read fresh on each call, so prices and validity follow both sides'
	/// current currency.
	/// </summary>
	private void ReInitTradeControllerTrader()
	{
		if (this.AIEvent == null)
		{
			return;
		}
		this.AIPlayerTradeControllerCurrent.UpdateItemsFromNpcTrader(this.AIEvent.NpcTarget);
		this.AIPlayerTradeControllerCurrent.UpdateItemsFromAIPlayerYou(NTSettings.MAIN_OWNER_ID);
		this.AIPlayerTradeControllerCurrent.RecalculateAll(this.AIEvent.NpcInteractor, this.AIEvent.NpcTarget, TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, NTSettings.MAIN_OWNER_ID), this.AIEvent.NpcTarget.NpcTradeController.CurrencyCount);
	}

	private void ReInitSlotsAndControllerTrader()
	{
		this.ReInitTradeControllerTrader();
		this.ReInitSlots();
		this.ReInitButtonsTrader();
	}

	/// <summary>
	/// Shows the wait bar, filled from the sync timer, and keeps the accept button disabled while a
	/// trade is pending or AITF.IsWFSA() holds.
	/// </summary>
	private void ReInitButtonsTrader()
	{
		if (this.AIEvent == null || this.AIPlayerTradeControllerCurrent == null)
		{
			return;
		}
		this.imageBarAcceptTrade.enabled = AITF.IsWaitTrade;
		this.imageBarAcceptTrade.fillAmount = AITF.SyncTimerTradeWait.GetValue01();
		if (AITF.IsWaitTrade || AITF.IsWFSA())
		{
			this.uiButtonAcceptTrade.SetEnabled(false);
		}
	}

	/// <summary>
	/// Fills the trader and interactor panels with face, full name and diplomacy towards the main
	/// owner. It dereferences AIEvent, both creatures and the AIPlayer for each owner ID without
	/// checks.
	/// </summary>
	private void ReInitNpcPanelsTrader()
	{
		AIPlayer targetPlayer = AIPlayerManager.GetAIPlayer(this.AIEvent.NpcTarget.NTIdentity.OwnerID);
		this.imageBackTarget.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
		this.uiNpcFaceTarget.ReInitFromCreature(this.AIEvent.NpcTarget, false);
		this.textNpcTarget.text = this.AIEvent.NpcTarget.CreatureControlInfo.GetFullName();
		this.textNpcTargetDiplomacy.text = "[" + AIPlayerManager.GetMsgDiplomacyType(AIPlayerManager.GetDiplomacyType(NTSettings.MAIN_OWNER_ID, targetPlayer.OwnerID)) + "]";
		this.textNpcTargetDiplomacy.color = AIPlayerManager.GetColorDiplomacyType(AIPlayerManager.GetDiplomacyType(NTSettings.MAIN_OWNER_ID, targetPlayer.OwnerID));
		decimal finalDiscountModYou = AITradeManager.GetFinalDiscountMod(this.AIEvent.NpcInteractor, this.AIEvent.NpcTarget, this.AIEvent.NpcTarget.NpcTradeController.StartPriceInfluenceYou);
		decimal finalDiscountModTrader = AITradeManager.GetFinalDiscountMod(this.AIEvent.NpcInteractor, this.AIEvent.NpcTarget, this.AIEvent.NpcTarget.NpcTradeController.StartPriceInfluenceTrader);
		// The colour follows only the you-side modifier: grey at 0, the negative colour below 0
		// and the positive colour above.
		string htmlStringRGBA = ColorUtility.ToHtmlStringRGBA((finalDiscountModYou == 0m) ? MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED : ((finalDiscountModYou <= 0m) ? MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE : MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE));
		// The you-side value is shown negated and the trader side as it is: you -5 and trader 3
		// render as "+5% | +3%". The "0.#" format drops a zero decimal.
		string arg = string.Concat(new string[]
		{
			"<b><color=#",
			htmlStringRGBA,
			">",
			(-finalDiscountModYou >= 0m) ? "+" : string.Empty,
			(-finalDiscountModYou).ToString("0.#"),
			"% | ",
			(finalDiscountModTrader >= 0m) ? "+" : string.Empty,
			finalDiscountModTrader.ToString("0.#"),
			"%</color></b>"
		});
		this.textNpcTargetCharism.text = LanguageManager.ReplaceValues(LanguageManager.GetEntry("ui_ingame_tradingmenu_trader_discount"), new string[]
		{
			arg
		});
		AIPlayer interactorPlayer = AIPlayerManager.GetAIPlayer(this.AIEvent.NpcInteractor.NTIdentity.OwnerID);
		this.imageBackInteractor.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
		this.uiNpcFaceInteractor.ReInitFromCreature(this.AIEvent.NpcInteractor, false);
		this.textNpcInteractor.text = this.AIEvent.NpcInteractor.CreatureControlInfo.GetFullName();
		this.textNpcInteractorDiplomacy.text = "[" + AIPlayerManager.GetMsgDiplomacyType(AIPlayerManager.GetDiplomacyType(NTSettings.MAIN_OWNER_ID, interactorPlayer.OwnerID)) + "]";
		this.textNpcInteractorDiplomacy.color = AIPlayerManager.GetColorDiplomacyType(AIPlayerManager.GetDiplomacyType(NTSettings.MAIN_OWNER_ID, interactorPlayer.OwnerID));
		// The interactor's line lists its CHARISM_TALK attribute texts instead of a discount
		// figure.
		this.textNpcInteractorCharism.text = NpcAttributeManager.GetMsgsOfNpcAttributeInfosCombined(this.AIEvent.NpcInteractor.NpcAttributeController.NpcAttributeInfos, NpcAttributeManager.ATT_MOD.CHARISM_TALK, true, true);
	}

	/// <summary>
	/// Applies a count change for an item row and redraws at once instead of waiting for the next
	/// frame.
	/// </summary>
	private void ButtonActionChanceCountTrader(ItemResource item, int value, byte quality)
	{
		if (this.AIEvent == null)
		{
			return;
		}
		this.AIPlayerTradeControllerCurrent.AddItemAction(item, value, quality);
		this.ReInitSlotsAndControllerTrader();
	}

	/// <summary>
	/// Count change for an NPC row; ignored without an event, redrawn at once.
	/// </summary>
	public void ButtonActionChangeNpcCount(Npc npc, int value, byte quality)
	{
		if (this.AIEvent == null)
		{
			return;
		}
		this.AIPlayerTradeControllerCurrent.AddItemNpcAction(npc, value, quality);
		this.ReInitSlotsAndControllerTrader();
	}

	/// <summary>
	/// Count change for an animal row; ignored without an event, redrawn at once.
	/// </summary>
	public void ButtonActionChangeAnimalCount(Animal animal, int value, byte quality)
	{
		if (this.AIEvent == null)
		{
			return;
		}
		this.AIPlayerTradeControllerCurrent.AddItemAnimalAction(animal, value, quality);
		this.ReInitSlotsAndControllerTrader();
	}

	/// <summary>
	/// If the trader can cover the trade, it is sent at once through ButtonActionSureYes. Otherwise
	/// the warning panel opens with GetLosePrice negated and formatted as currency, coloured as
	/// invalid. The player then answers through ButtonActionSureYes or ButtonActionSureNo.
	/// </summary>
	private void ButtonActionAcceptTrader()
	{
		if (this.AIEvent == null || this.AIPlayerTradeControllerCurrent == null)
		{
			return;
		}
		if (this.AIPlayerTradeControllerCurrent.IsCurrencyCountValidTrader())
		{
			this.ButtonActionSureYes();
			return;
		}
		this.goTradeWaringPanelScript.gameObject.SetActive(true);
		string[] values = new string[]
		{
			AITradeManager.ConvertToCurrencyString(-this.AIPlayerTradeControllerCurrent.GetLosePrice())
		};
		string warningMsg = LanguageManager.GetEntryAndReplaceValues("ui_ingame_tradingmenu_msg_info_trade_warning_msg_currency", values);
		warningMsg = LanguageManager.ReplaceColors(warningMsg, true, new Color[]
		{
			MainManager.Constants.COLOR_TEXT_GENERAL_INVALID
		});
		this.textTradeWaring.text = warningMsg;
		AudioKeys.Play("aui_ui_click00");
	}

	/// <summary>
	/// Closes the warning panel and sends the trade through AITF. The trader's block state is read
	/// before sending, and the trade sound plays only when it was not blocked.
	/// </summary>
	public void ButtonActionSureYes()
	{
		this.goTradeWaringPanelScript.gameObject.SetActive(false);
		if (this.AIEvent == null || this.AIPlayerTradeControllerCurrent == null)
		{
			return;
		}
		bool isTradeBlocked = this.AIEvent.NpcTarget.NpcTradeController.IsAIControllerBlockTradeClient();
		AITF.NTSendTradeActionClient(this.AIEvent.NpcInteractor, this.AIEvent.NpcTarget, this.AIPlayerTradeControllerCurrent);
		if (isTradeBlocked)
		{
			return;
		}
		AudioKeys.Play("aui_ui_tradedefault00");
	}

	public void ButtonActionSureNo()
	{
		this.goTradeWaringPanelScript.gameObject.SetActive(false);
		AudioKeys.Play("aui_ui_click00");
	}

	/// <summary>
	/// Builds the discount tooltip. A buy section shows the you-side start price and its reasons
	/// (charisma, market table, trait, one line per faction relation), and a sell section repeats
	/// them with the trader-side influence. Buy lines pass isSell false, so CreateColorMsgFromValue
	/// shows them negated. Returns an empty string while closed.
	/// </summary>
	private string ToolTipOutFuncLeft()
	{
		string text = string.Empty;
		if (this.AIEvent == null || this.AIPlayerTradeControllerCurrent == null)
		{
			return text;
		}
		// The header shows the start-price factor as a whole percent: 0.85 gives "(85%)".
		text = string.Concat(new string[]
		{
			text,
			"<b>",
			LanguageManager.GetEntry("ui_ingame_tradingmenu_trader_buyprice"),
			" (",
			Mathf.RoundToInt(this.AIEvent.NpcTarget.NpcTradeController.StartPriceModYou * 100f).ToString(),
			"%)</b>\n"
		});
		decimal charismaDiscountModYou = AITradeManager.GetCharismaDiscountMod(this.AIEvent.NpcInteractor, this.AIEvent.NpcTarget.NpcTradeController.StartPriceInfluenceYou);
		decimal buildComponentDiscountModYou = AITradeManager.GetBuildComponentDiscountMod(this.AIEvent.NpcTarget, this.AIEvent.NpcTarget.NpcTradeController.StartPriceInfluenceYou);
		decimal traitDiscountModYou = AITradeManager.GetTraitDiscountMod(this.AIEvent.NpcInteractor, this.AIEvent.NpcTarget.NpcTradeController.StartPriceInfluenceYou);
		text += UITradeMainPanelScript.CreateColorMsgFromValue(charismaDiscountModYou, LanguageManager.GetEntry("ui_ingame_tradingmenu_influence_reason_charism"), false);
		text += UITradeMainPanelScript.CreateColorMsgFromValue(buildComponentDiscountModYou, LanguageManager.GetEntry("ui_ingame_tradingmenu_influence_reason_markettable"), false);
		text += UITradeMainPanelScript.CreateColorMsgFromValue(traitDiscountModYou, LanguageManager.GetEntry("ui_ingame_tradingmenu_influence_reason_trait"), false);
		List<FRCBase> tradeInfluenceDiscountModsList = AIFactionManager.GetTradeInfluenceDiscountModsList(this.AIEvent.NpcInteractor, this.AIEvent.NpcTarget.NTIdentity.OwnerID);
		foreach (FRCBase factionRelation in tradeInfluenceDiscountModsList)
		{
			// Each faction line multiplies the relation's influence by the start-price influence
			// in float, rounds to two decimals and scales to percent: 0.1 * 0.5 = 0.05 gives 5.
			text += UITradeMainPanelScript.CreateColorMsgFromValue(decimal.Round((decimal)(factionRelation.GetInfluence() * this.AIEvent.NpcTarget.NpcTradeController.StartPriceInfluenceYou), 2) * 100m, LanguageManager.GetEntry("ui_ingame_tradingmenu_influence_reason_factionrelation"), false);
		}
		// Without any faction relation, a zero line is still added so the faction row is always
		// listed.
		if (tradeInfluenceDiscountModsList.Count == 0)
		{
			text += UITradeMainPanelScript.CreateColorMsgFromValue(decimal.Round((decimal)(0f * this.AIEvent.NpcTarget.NpcTradeController.StartPriceInfluenceYou), 2) * 100m, LanguageManager.GetEntry("ui_ingame_tradingmenu_influence_reason_factionrelation"), false);
		}
		text = string.Concat(new string[]
		{
			text,
			"<b>",
			LanguageManager.GetEntry("ui_ingame_tradingmenu_trader_sellprice"),
			" (",
			Mathf.RoundToInt(this.AIEvent.NpcTarget.NpcTradeController.StartPriceModTrader * 100f).ToString(),
			"%)</b>\n"
		});
		decimal charismaDiscountModTrader = AITradeManager.GetCharismaDiscountMod(this.AIEvent.NpcInteractor, this.AIEvent.NpcTarget.NpcTradeController.StartPriceInfluenceTrader);
		decimal buildComponentDiscountModTrader = AITradeManager.GetBuildComponentDiscountMod(this.AIEvent.NpcTarget, this.AIEvent.NpcTarget.NpcTradeController.StartPriceInfluenceTrader);
		decimal traitDiscountModTrader = AITradeManager.GetTraitDiscountMod(this.AIEvent.NpcInteractor, this.AIEvent.NpcTarget.NpcTradeController.StartPriceInfluenceTrader);
		text += UITradeMainPanelScript.CreateColorMsgFromValue(charismaDiscountModTrader, LanguageManager.GetEntry("ui_ingame_tradingmenu_influence_reason_charism"), true);
		text += UITradeMainPanelScript.CreateColorMsgFromValue(buildComponentDiscountModTrader, LanguageManager.GetEntry("ui_ingame_tradingmenu_influence_reason_markettable"), true);
		text += UITradeMainPanelScript.CreateColorMsgFromValue(traitDiscountModTrader, LanguageManager.GetEntry("ui_ingame_tradingmenu_influence_reason_trait"), true);
		foreach (FRCBase factionRelation in tradeInfluenceDiscountModsList)
		{
			text += UITradeMainPanelScript.CreateColorMsgFromValue(decimal.Round((decimal)(factionRelation.GetInfluence() * this.AIEvent.NpcTarget.NpcTradeController.StartPriceInfluenceTrader), 2) * 100m, LanguageManager.GetEntry("ui_ingame_tradingmenu_influence_reason_factionrelation"), true);
		}
		if (tradeInfluenceDiscountModsList.Count == 0)
		{
			text += UITradeMainPanelScript.CreateColorMsgFromValue(decimal.Round((decimal)(0f * this.AIEvent.NpcTarget.NpcTradeController.StartPriceInfluenceTrader), 2) * 100m, LanguageManager.GetEntry("ui_ingame_tradingmenu_influence_reason_factionrelation"), true);
		}
		return text;
	}

	/// <summary>
	/// Formats one reason line. The colour comes from the sign of the raw value, while buy lines
	/// (isSell false) display it negated. Value 4 gives the positive colour with "-4%" for a buy
	/// line and "+4%" for a sell line. Zero uses the grey colour, and the percent text fills msg's
	/// placeholder through LanguageManager.ReplaceValues.
	/// </summary>
	public static string CreateColorMsgFromValue(decimal value, string msg, bool isSell)
	{
		string colorPositive = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE);
		string colorNegative = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);
		string colorNeutral = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED);
		decimal displayValue = isSell ? value : (-value);
		if (value > 0m)
		{
			return string.Concat(new string[]
			{
				"<b><color=#",
				colorPositive,
				">",
				LanguageManager.ReplaceValues(msg, new string[]
				{
					((displayValue >= 0m) ? "+" : string.Empty) + displayValue.ToString("0.#") + "%"
				}),
				"</color></b>\n"
			});
		}
		if (value < 0m)
		{
			return string.Concat(new string[]
			{
				"<b><color=#",
				colorNegative,
				">",
				LanguageManager.ReplaceValues(msg, new string[]
				{
					((displayValue >= 0m) ? "+" : string.Empty) + displayValue.ToString("0.#") + "%"
				}),
				"</color></b>\n"
			});
		}
		return string.Concat(new string[]
		{
			"<b><color=#",
			colorNeutral,
			">",
			LanguageManager.ReplaceValues(msg, new string[]
			{
				((displayValue >= 0m) ? "+" : string.Empty) + displayValue.ToString("0.#") + "%"
			}),
			"</color></b>\n"
		});
	}

	/// <summary>
	/// Opens the offer editor from aiPlayerIDThis to aiPlayerIDTarget, either as a fresh offer or,
	/// in AIPLAYER_TRADE_COUNTER mode, prefilled from aiInfo. The slider starts at the factor kept
	/// from the last use, 0.5 at first. Both players' stock is then loaded and priced with each
	/// player's currency total and the factor before sorting and drawing.
	/// </summary>
	public void ReInitAIPlayerTradeOffer(int aiPlayerIDThis, int aiPlayerIDTarget, UITradeMainPanelScript.MODE mode, AIPlayerMPTradeInfo aiInfo)
	{
		this.Mode = mode;
		this.goCurrencyFactor.SetActive(true);
		// The expiry timer panel is shown only for counters and the tutorial tip only for fresh
		// offers.
		this.goTimePanel.SetActive(mode == UITradeMainPanelScript.MODE.AIPLAYER_TRADE_COUNTER);
		this.goTutorialTipPlayerTrading.SetActive(mode == UITradeMainPanelScript.MODE.AIPLAYER_TRADE_OFFER);
		this.uiSliderCurrencyFactor.SetEnabled(true);
		this.uiButtonCounterTrade.SetInvisible(true);
		this.uiButtonRejectTrade.SetInvisible(true);
		this.SetSliderValue(this.CurrencyFactor);
		this.AIPlayerIDTarget = aiPlayerIDTarget;
		this.AIPlayerIDThis = aiPlayerIDThis;
		this.uiShiftHider.SetActive(true);
		this.uiButtonAcceptTrade.SetKey("ui_ingame_tradingmenu_playertrade_button_offer_title");
		this.AIPlayerTradeControllerCurrent.ReInitFromAIPlayerTradeOffer(this.AIPlayerIDThis, this.AIPlayerIDTarget);
		// A counter starts from the counts of the offer being answered; with a null aiInfo nothing
		// is copied. aiInfo is not stored, so the later counter send uses AIPlayerMPTradeInfo as
		// set by the accept view.
		if (mode == UITradeMainPanelScript.MODE.AIPLAYER_TRADE_COUNTER && aiInfo != null)
		{
			this.AIPlayerTradeControllerCurrent.AddActionCountsFromAIPlayerTradeInfo(aiInfo, true);
		}
		this.AIPlayerTradeControllerCurrent.UpdateItemsFromAIPlayerTarget(aiPlayerIDTarget);
		this.AIPlayerTradeControllerCurrent.UpdateItemsFromAIPlayerYou(this.AIPlayerIDThis);
		this.AIPlayerTradeControllerCurrent.RecalculateAllAIPlayerTradeOffer(TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, this.AIPlayerIDThis), TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, aiPlayerIDTarget), this.CurrencyFactor);
		this.SortAITradeItemList();
		foreach (UITradeItemSlotPanelScript npcSlot in this.uiNpcSlots)
		{
			npcSlot.gameObject.SetActive(false);
		}
		foreach (UITradeItemSlotPanelScript itemSlot in this.uiSlots)
		{
			itemSlot.gameObject.SetActive(false);
		}
		this.lastCount = 0;
		this.goTradeWaringPanelScript.gameObject.SetActive(false);
		this.ReInitTradeControllerAIPlayerOffer();
		this.ReInitNpcPanelsAIPlayerOffer();
		this.ReInitSlots();
		this.ReInitButtonsAIPlayerOffer();
		UIExitKeyManager.AddMenu(UIExitKeyManager.MENU.TRADING);
	}

	/// <summary>
	/// Any network change to the controller while an offer is being edited closes the editor.
	/// </summary>
	public void NTUpdateTradeControllerAIPlayerOffer()
	{
		this.SetNull();
	}

	private void ReInitTradeControllerAIPlayerOffer()
	{
		this.AIPlayerTradeControllerCurrent.UpdateItemsFromAIPlayerTarget(this.AIPlayerIDTarget);
		this.AIPlayerTradeControllerCurrent.UpdateItemsFromAIPlayerYou(this.AIPlayerIDThis);
		this.AIPlayerTradeControllerCurrent.RecalculateAllAIPlayerTradeOffer(TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, this.AIPlayerIDThis), TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, this.AIPlayerIDTarget), this.CurrencyFactor);
	}

	private void ReInitSlotsAndControllerAIPlayerOffer()
	{
		this.ReInitTradeControllerAIPlayerOffer();
		this.ReInitSlots();
		this.ReInitButtonsAIPlayerOffer();
	}

	private void ReInitButtonsAIPlayerOffer()
	{
		this.imageBarAcceptTrade.enabled = AITF.IsWaitTrade;
		this.imageBarAcceptTrade.fillAmount = AITF.SyncTimerTradeWait.GetValue01();
		if (AITF.IsWaitTrade || AITF.IsWFSA())
		{
			this.uiButtonAcceptTrade.SetEnabled(false);
		}
	}

	/// <summary>
	/// AI-player trades have no creatures, so both faces are cleared and the players' titles are
	/// shown. The own side's diplomacy compares the player with itself.
	/// </summary>
	private void ReInitNpcPanelsAIPlayerOffer()
	{
		this.imageBackTarget.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
		this.uiNpcFaceTarget.ReInitFromCreature(null, false);
		this.textNpcTarget.text = AIPlayerManager.GetAIPlayer(this.AIPlayerIDTarget).Title;
		this.textNpcTargetDiplomacy.text = "[" + AIPlayerManager.GetMsgDiplomacyType(AIPlayerManager.GetDiplomacyType(this.AIPlayerIDThis, this.AIPlayerIDTarget)) + "]";
		this.textNpcTargetDiplomacy.color = AIPlayerManager.GetColorDiplomacyType(AIPlayerManager.GetDiplomacyType(this.AIPlayerIDThis, this.AIPlayerIDTarget));
		this.textNpcTargetCharism.text = string.Empty;
		this.imageBackInteractor.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
		this.uiNpcFaceInteractor.ReInitFromCreature(null, false);
		this.textNpcInteractor.text = AIPlayerManager.GetAIPlayer(this.AIPlayerIDThis).Title;
		this.textNpcInteractorDiplomacy.text = "[" + AIPlayerManager.GetMsgDiplomacyType(AIPlayerManager.GetDiplomacyType(this.AIPlayerIDThis, this.AIPlayerIDThis)) + "]";
		this.textNpcInteractorDiplomacy.color = AIPlayerManager.GetColorDiplomacyType(AIPlayerManager.GetDiplomacyType(this.AIPlayerIDThis, this.AIPlayerIDThis));
		this.textNpcInteractorCharism.text = string.Empty;
	}

	private void ButtonActionChanceCountAIPlayerOffer(ItemResource item, int value, byte quality)
	{
		this.AIPlayerTradeControllerCurrent.AddItemAction(item, value, quality);
		this.ReInitSlotsAndControllerAIPlayerOffer();
	}

	/// <summary>
	/// A fresh offer is sent with no offer to reply to (false, -1). A counter carries the ID of the
	/// offer being answered. Without AIPlayerMPTradeInfo the click is dropped without the click
	/// sound.
	/// </summary>
	private void ButtonActionAcceptAIPlayerOffer()
	{
		if (this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_TRADE_OFFER)
		{
			AITF.NTSendPlayerTradeActionClient(this.AIPlayerIDThis, this.AIPlayerIDTarget, this.CurrencyFactor, this.AIPlayerTradeControllerCurrent, false, -1);
		}
		else if (this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_TRADE_COUNTER)
		{
			if (this.AIPlayerMPTradeInfo == null)
			{
				return;
			}
			AITF.NTSendPlayerTradeActionClient(this.AIPlayerIDThis, this.AIPlayerIDTarget, this.CurrencyFactor, this.AIPlayerTradeControllerCurrent, true, this.AIPlayerMPTradeInfo.ID);
		}
		AudioKeys.Play("aui_ui_click00");
	}

	/// <summary>
	/// Opens an existing offer read-only, with the slider disabled at the offer's factor and the
	/// expiry timer shown. In cancel view the local side is the offerer, and in accept view the
	/// roles swap, so AIPlayerIDThis is the side using the window in both. An offer from 3 to 8
	/// opened to accept gives This 8 and Target 3. aiTradeInfo is dereferenced and must not be
	/// null.
	/// </summary>
	public void ReInitAIPlayerCancelOffer(AIPlayerMPTradeInfo aiTradeInfo, UITradeMainPanelScript.MODE mode)
	{
		this.Mode = mode;
		this.goCurrencyFactor.SetActive(true);
		this.goTimePanel.SetActive(true);
		this.goTutorialTipPlayerTrading.SetActive(false);
		this.uiSliderCurrencyFactor.SetEnabled(false);
		// Setting the slider also sets CurrencyFactor, so the recalculation below uses the offer's
		// factor and a later fresh offer starts from it.
		this.SetSliderValue(aiTradeInfo.CurrencyFactor);
		this.uiShiftHider.SetActive(true);
		this.AIPlayerMPTradeInfo = aiTradeInfo;
		if (mode == UITradeMainPanelScript.MODE.AIPLAYER_CANCEL_OFFER)
		{
			this.AIPlayerIDThis = aiTradeInfo.AIPlayerOffer.OwnerID;
			this.AIPlayerIDTarget = aiTradeInfo.AIPlayerReceive.OwnerID;
			this.uiButtonAcceptTrade.SetKey("ui_ingame_tradingmenu_playertrade_button_canceloffer_title");
			this.uiButtonCounterTrade.SetInvisible(true);
			this.uiButtonRejectTrade.SetInvisible(true);
		}
		else if (mode == UITradeMainPanelScript.MODE.AIPLAYER_ACCEPT_OFFER)
		{
			this.AIPlayerIDThis = aiTradeInfo.AIPlayerReceive.OwnerID;
			this.AIPlayerIDTarget = aiTradeInfo.AIPlayerOffer.OwnerID;
			this.uiButtonAcceptTrade.SetKey("ui_ingame_tradingmenu_playertrade_button_accept_title");
			this.uiButtonCounterTrade.SetInvisible(false);
			this.uiButtonRejectTrade.SetInvisible(false);
		}
		// The flag is true only in accept view.
		this.AIPlayerTradeControllerCurrent.ReInitFromAIPlayerCancelOffer(this.AIPlayerMPTradeInfo, mode == UITradeMainPanelScript.MODE.AIPLAYER_ACCEPT_OFFER);
		this.AIPlayerTradeControllerCurrent.UpdateItemsFromAIPlayerTarget(this.AIPlayerIDTarget);
		this.AIPlayerTradeControllerCurrent.UpdateItemsFromAIPlayerYou(this.AIPlayerIDThis);
		this.AIPlayerTradeControllerCurrent.RecalculateAllAIPlayerTradeOffer(TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, this.AIPlayerIDThis), TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, this.AIPlayerIDTarget), this.CurrencyFactor);
		this.SortAITradeItemList();
		foreach (UITradeItemSlotPanelScript npcSlot in this.uiNpcSlots)
		{
			npcSlot.gameObject.SetActive(false);
		}
		foreach (UITradeItemSlotPanelScript itemSlot in this.uiSlots)
		{
			itemSlot.gameObject.SetActive(false);
		}
		this.lastCount = 0;
		this.goTradeWaringPanelScript.gameObject.SetActive(false);
		this.ReInitTradeControllerAIPlayerCancelOffer();
		this.ReInitNpcPanelsAIPlayerCancelOffer();
		this.ReInitSlots();
		this.ReInitButtonsAIPlayerCancelOffer();
		UIExitKeyManager.AddMenu(UIExitKeyManager.MENU.TRADING);
	}

	/// <summary>
	/// Any network change to the controller while an existing offer is shown closes the view.
	/// </summary>
	public void NTUpdateTradeControllerAIPlayerCancelOffer()
	{
		this.SetNull();
	}

	private void ReInitTradeControllerAIPlayerCancelOffer()
	{
		this.AIPlayerTradeControllerCurrent.UpdateItemsFromAIPlayerTarget(this.AIPlayerIDTarget);
		this.AIPlayerTradeControllerCurrent.UpdateItemsFromAIPlayerYou(this.AIPlayerIDThis);
		this.AIPlayerTradeControllerCurrent.RecalculateAllAIPlayerTradeOffer(TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, this.AIPlayerIDThis), TerrainZoneItems.GetCountOfItemValuesTotal(Settings.ITEMID_CURRENCY, this.AIPlayerIDTarget), this.CurrencyFactor);
	}

	private void ReInitSlotsAndControllerAIPlayerCancelOffer()
	{
		this.ReInitTradeControllerAIPlayerCancelOffer();
		this.ReInitSlots();
		this.ReInitButtonsAIPlayerCancelOffer();
	}

	/// <summary>
	/// Besides the wait bar, all three buttons are disabled while a trade is pending, and the
	/// expiry countdown is refreshed from the offer's timer.
	/// </summary>
	private void ReInitButtonsAIPlayerCancelOffer()
	{
		this.imageBarAcceptTrade.enabled = AITF.IsWaitTrade;
		this.imageBarAcceptTrade.fillAmount = AITF.SyncTimerTradeWait.GetValue01();
		if (AITF.IsWaitTrade || AITF.IsWFSA())
		{
			this.uiButtonAcceptTrade.SetEnabled(false);
			this.uiButtonRejectTrade.SetEnabled(false);
			this.uiButtonCounterTrade.SetEnabled(false);
		}
		if (this.AIPlayerMPTradeInfo != null)
		{
			this.textTimerExpire.text = NTTimeManager.ConvertToCoolMappedValue(this.AIPlayerMPTradeInfo.NTTimerExpire.GetTimeLeftFloat());
		}
	}

	private void ReInitNpcPanelsAIPlayerCancelOffer()
	{
		this.imageBackTarget.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
		this.uiNpcFaceTarget.ReInitFromCreature(null, false);
		this.textNpcTarget.text = AIPlayerManager.GetAIPlayer(this.AIPlayerIDTarget).Title;
		this.textNpcTargetDiplomacy.text = "[" + AIPlayerManager.GetMsgDiplomacyType(AIPlayerManager.GetDiplomacyType(this.AIPlayerIDThis, this.AIPlayerIDTarget)) + "]";
		this.textNpcTargetDiplomacy.color = AIPlayerManager.GetColorDiplomacyType(AIPlayerManager.GetDiplomacyType(this.AIPlayerIDThis, this.AIPlayerIDTarget));
		this.textNpcTargetCharism.text = string.Empty;
		this.imageBackInteractor.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
		this.uiNpcFaceInteractor.ReInitFromCreature(null, false);
		this.textNpcInteractor.text = AIPlayerManager.GetAIPlayer(this.AIPlayerIDThis).Title;
		this.textNpcInteractorDiplomacy.text = "[" + AIPlayerManager.GetMsgDiplomacyType(AIPlayerManager.GetDiplomacyType(this.AIPlayerIDThis, this.AIPlayerIDThis)) + "]";
		this.textNpcInteractorDiplomacy.color = AIPlayerManager.GetColorDiplomacyType(AIPlayerManager.GetDiplomacyType(this.AIPlayerIDThis, this.AIPlayerIDThis));
		this.textNpcInteractorCharism.text = string.Empty;
	}

	/// <summary>
	/// Empty, so counts of an existing offer can't be changed.
	/// </summary>
	private void ButtonActionChanceCountAIPlayerCancelOffer(ItemResource item, int value)
	{
	}

	/// <summary>
	/// Cancel view sends a delete of the offer and accept view an accept, both through AITF.
	/// </summary>
	private void ButtonActionAcceptAIPlayerCancelOffer()
	{
		if (this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_CANCEL_OFFER)
		{
			AITF.NTSendPlayerTradeActionDeleteClient(this.AIPlayerMPTradeInfo);
		}
		else if (this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_ACCEPT_OFFER)
		{
			AITF.NTSendPlayerTradeActionAcceptClient(this.AIPlayerMPTradeInfo);
		}
		AudioKeys.Play("aui_ui_click00");
	}

	/// <summary>
	/// Counter reopens the trade panel on MainManager.UIManager in counter mode with the same IDs.
	/// The receiver becomes the new offerer towards the original offerer, and AIPlayerMPTradeInfo
	/// stays set for the send.
	/// </summary>
	private void ButtonActionCounterAIPlayerCancelOffer()
	{
		if (this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_ACCEPT_OFFER)
		{
			MainManager.UIManager.UITradeMainPanelScript.ReInitAIPlayerTradeOffer(this.AIPlayerIDThis, this.AIPlayerIDTarget, UITradeMainPanelScript.MODE.AIPLAYER_TRADE_COUNTER, this.AIPlayerMPTradeInfo);
		}
		AudioKeys.Play("aui_ui_click00");
	}

	/// <summary>
	/// Only accept views can reject.
	/// </summary>
	private void ButtonActionRejectAIPlayerCancelOffer()
	{
		if (this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_ACCEPT_OFFER)
		{
			AITF.NTSendPlayerTradeActionRejectClient(this.AIPlayerMPTradeInfo);
		}
		AudioKeys.Play("aui_ui_click00");
	}

	/// <summary>
	/// Closes the offer editor when the target has no valid market table or an offer between these
	/// two players already exists. Only fresh offers are checked here, not counters.
	/// </summary>
	private void RecheckPlayerMakeOfferValid()
	{
		if (this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_TRADE_OFFER)
		{
			bool isMarketTableValid = AITF.IsValidMarketTableExistingValid(this.AIPlayerIDTarget);
			if (!isMarketTableValid)
			{
				this.SetNull();
			}
			bool isOfferExisting = AITF.IsAIPlayerMPTradeInfoAIPlayerComboExisting(this.AIPlayerIDThis, this.AIPlayerIDTarget);
			if (isOfferExisting)
			{
				this.SetNull();
			}
		}
	}

	/// <summary>
	/// Closes a view tied to an existing offer when no offer is stored or AITF no longer has it.
	/// TRADER and fresh-offer modes are left alone.
	/// </summary>
	public void RecheckClosePlayerOfferMenu()
	{
		if (this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_ACCEPT_OFFER || this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_CANCEL_OFFER || this.Mode == UITradeMainPanelScript.MODE.AIPLAYER_TRADE_COUNTER)
		{
			if (this.AIPlayerMPTradeInfo == null)
			{
				this.SetNull();
				return;
			}
			if (AITF.GetAIPlayerMPTradeInfoByID(this.AIPlayerMPTradeInfo.ID) == null)
			{
				this.SetNull();
			}
		}
	}

	/// <summary>
	/// An OFFER event opens your own offer for cancelling. RECEIVE and COUNTEROFFER events open it
	/// for accepting. Other types, or an offer ID that no longer exists, do nothing.
	/// </summary>
	public void OpenFromAIEvent(AIEventPlayerTrade aiEvent)
	{
		// aiEvent is dereferenced without a null check.
		AIPlayerMPTradeInfo tradeInfo = AITF.GetAIPlayerMPTradeInfoByID(aiEvent.AIPlayerTradeID);
		if (tradeInfo == null)
		{
			return;
		}
		if (aiEvent.Type == AIEventPlayerTrade.TYPE.OFFER)
		{
			this.ReInitAIPlayerCancelOffer(tradeInfo, UITradeMainPanelScript.MODE.AIPLAYER_CANCEL_OFFER);
			return;
		}
		if (aiEvent.Type == AIEventPlayerTrade.TYPE.RECEIVE || aiEvent.Type == AIEventPlayerTrade.TYPE.COUNTEROFFER)
		{
			this.ReInitAIPlayerCancelOffer(tradeInfo, UITradeMainPanelScript.MODE.AIPLAYER_ACCEPT_OFFER);
		}
	}

	/// <summary>
	/// Set by the ReInit* entry points; every dispatcher, ReInitSlots and Update branch on it.
	/// </summary>
	public UITradeMainPanelScript.MODE Mode;

	/// <summary>
	/// Its IS_ACTIVE gates Update, and SetActive on it opens and hides the window.
	/// </summary>
	[SerializeField]
	public UIShiftHider uiShiftHider;

	[SerializeField]
	private Image imageBackInteractor;

	[SerializeField]
	public UINpcFaceSetPanelScript uiNpcFaceInteractor;

	[SerializeField]
	public TextMeshProUGUI textNpcInteractor;

	[SerializeField]
	public TextMeshProUGUI textNpcInteractorDiplomacy;

	[SerializeField]
	public TextMeshProUGUI textNpcInteractorCharism;

	[SerializeField]
	private Image imageBackTarget;

	[SerializeField]
	public UINpcFaceSetPanelScript uiNpcFaceTarget;

	[SerializeField]
	public TextMeshProUGUI textNpcTarget;

	[SerializeField]
	public TextMeshProUGUI textNpcTargetDiplomacy;

	[SerializeField]
	public TextMeshProUGUI textNpcTargetCharism;

	/// <summary>
	/// Template for item rows, hidden in Init and cloned on demand.
	/// </summary>
	[SerializeField]
	private GameObject prefabItemSlots;

	[SerializeField]
	private RectTransform parentItemSlots;

	/// <summary>
	/// Template for NPC and animal rows.
	/// </summary>
	[SerializeField]
	private GameObject prefabItemNpcSlots;

	/// <summary>
	/// Pool of item rows, reused by index in ReInitSlots.
	/// </summary>
	[SerializeField]
	private List<UITradeItemSlotPanelScript> uiSlots = new List<UITradeItemSlotPanelScript>();

	/// <summary>
	/// Pool shared by NPC and animal rows.
	/// </summary>
	[SerializeField]
	private List<UITradeItemSlotPanelScript> uiNpcSlots = new List<UITradeItemSlotPanelScript>();

	[SerializeField]
	public TextMeshProUGUI textCurrencyYou;

	[SerializeField]
	public TextMeshProUGUI textCurrencyTrader;

	[SerializeField]
	public TextMeshProUGUI textPriceFullRounded;

	[SerializeField]
	public TextMeshProUGUI textPriceFullExact;

	[SerializeField]
	public UIMainSelectButtonPanelScript uiButtonAcceptTrade;

	[SerializeField]
	public UIMainSelectButtonPanelScript uiButtonCounterTrade;

	[SerializeField]
	public UIMainSelectButtonPanelScript uiButtonRejectTrade;

	[SerializeField]
	public TextMeshProUGUI textButtonAcceptTradeInfo;

	/// <summary>
	/// Progress bar on the accept button, enabled only while AITF.IsWaitTrade.
	/// </summary>
	[SerializeField]
	private Image imageBarAcceptTrade;

	[SerializeField]
	private UIToolTopPanelListener uiToolTipListenerDiscount;

	/// <summary>
	/// Holds the currency factor slider; hidden in TRADER mode.
	/// </summary>
	[SerializeField]
	private GameObject goCurrencyFactor;

	[SerializeField]
	private UISlider uiSliderCurrencyFactor;

	[SerializeField]
	public TextMeshProUGUI textCurrencyFactor;

	/// <summary>
	/// Expiry timer panel, shown for counters and for existing offers.
	/// </summary>
	[SerializeField]
	private GameObject goTimePanel;

	[SerializeField]
	public TextMeshProUGUI textTimerExpire;

	[SerializeField]
	private GameObject goTutorialTipPlayerTrading;

	[SerializeField]
	public UITradeNpcInfoPanelScript UITradeNpcInfoPanelScript;

	/// <summary>
	/// Set by ReInitTrader and cleared by SetNull; the TRADER handlers return early while it is
	/// null.
	/// </summary>
	public AIEventInteraction AIEvent;

	/// <summary>
	/// Shared controller holding both sides' stock, counts, prices and the sorted row list. It is
	/// set once in Init.
	/// </summary>
	public AIPlayerTradeController AIPlayerTradeControllerCurrent;

	/// <summary>
	/// Offer currency factor, where 0.5 means 50%. It keeps its value after the window closes, so a
	/// new offer starts from the last value used.
	/// </summary>
	public float CurrencyFactor = 0.5f;

	/// <summary>
	/// Scratch list for SortAITradeItemList, cleared on each call.
	/// </summary>
	private List<UITradeMainPanelScript.AITradeItemGroup> aiTradeItemGroups = new List<UITradeMainPanelScript.AITradeItemGroup>();

	/// <summary>
	/// Owner ID of the side using the window in the AI-player modes.
	/// </summary>
	public int AIPlayerIDThis;

	public int AIPlayerIDTarget;

	/// <summary>
	/// The offer being viewed or answered; set by ReInitAIPlayerCancelOffer and not cleared by
	/// SetNull.
	/// </summary>
	public AIPlayerMPTradeInfo AIPlayerMPTradeInfo;

	/// <summary>
	/// Confirmation panel shown when an NPC trader can't pay.
	/// </summary>
	[SerializeField]
	private GameObject goTradeWaringPanelScript;

	[SerializeField]
	public TextMeshProUGUI textTradeWaring;

	/// <summary>
	/// Row count at the previous ReInitSlots; a change makes rows hide and re-show.
	/// </summary>
	private int lastCount;

	/// <summary>
	/// One display group: entries listed together because they share a resource, or a single NPC or
	/// animal entry.
	/// </summary>
	private class AITradeItemGroup
	{
		public ItemResource Item;

		/// <summary>
		/// Highest trader count among the members.
		/// </summary>
		public int CountTrader;

		/// <summary>
		/// Highest count of your own among the members.
		/// </summary>
		public int CountYou;

		public List<AIPlayerTradeItem> AIPlayerTradeItems = new List<AIPlayerTradeItem>();
	}

	/// <summary>
	/// Orders groups for display. With IsSortByCountTrader, groups whose CountTrader is exactly 1
	/// come first and all others rank equal. Otherwise groups the trader holds come first, then
	/// groups only you hold, then the rest; CountYou decides only among groups the trader doesn't
	/// hold. A (trader 3), B (trader 0, you 2) and C (0, 0) sort as A, B, C.
	/// </summary>
	private class AITradeItemGroupComparer : IComparer<UITradeMainPanelScript.AITradeItemGroup>
	{
		public int Compare(UITradeMainPanelScript.AITradeItemGroup x, UITradeMainPanelScript.AITradeItemGroup y)
		{
			if (this.IsSortByCountTrader)
			{
				if (x.CountTrader == 1 && y.CountTrader != 1)
				{
					return -1;
				}
				if (y.CountTrader == 1 && x.CountTrader != 1)
				{
					return 1;
				}
				return 0;
			}
			else
			{
				if (x.CountTrader == 0 && y.CountTrader != 0)
				{
					return 1;
				}
				if (x.CountTrader != 0 && y.CountTrader == 0)
				{
					return -1;
				}
				if (x.CountTrader != 0 && y.CountTrader != 0)
				{
					return 0;
				}
				if (x.CountYou == 0 && y.CountYou != 0)
				{
					return 1;
				}
				if (x.CountYou != 0 && y.CountYou == 0)
				{
					return -1;
				}
				return 0;
			}
		}

		/// <summary>
		/// Set for each sort: true for NPC and animal traders.
		/// </summary>
		public bool IsSortByCountTrader;
	}

	/// <summary>
	/// Same ordering as the item-trade branch of the group comparer, applied to single trade items.
	/// </summary>
	public class AITradeItemComparer : IComparer<AIPlayerTradeItem>
	{
		public int Compare(AIPlayerTradeItem x, AIPlayerTradeItem y)
		{
			if (x.CountTrader == 0 && y.CountTrader != 0)
			{
				return 1;
			}
			if (x.CountTrader != 0 && y.CountTrader == 0)
			{
				return -1;
			}
			if (x.CountTrader != 0 && y.CountTrader != 0)
			{
				return 0;
			}
			if (x.CountYou == 0 && y.CountYou != 0)
			{
				return 1;
			}
			if (x.CountYou != 0 && y.CountYou == 0)
			{
				return -1;
			}
			return 0;
		}
	}

	/// <summary>
	/// TRADER trades with an NPC or animal. AIPLAYER_TRADE_OFFER edits a new offer, and
	/// AIPLAYER_CANCEL_OFFER shows your own pending offer. AIPLAYER_ACCEPT_OFFER shows a received
	/// one with accept, counter and reject, and AIPLAYER_TRADE_COUNTER edits the reply.
	/// </summary>
	public enum MODE
	{
		TRADER,
		AIPLAYER_TRADE_OFFER,
		AIPLAYER_CANCEL_OFFER,
		AIPLAYER_ACCEPT_OFFER,
		AIPLAYER_TRADE_COUNTER
	}
}
