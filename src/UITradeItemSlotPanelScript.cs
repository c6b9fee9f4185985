/*
 * Fills one row of a trade screen for an item resource, an NPC or an animal, and turns clicks on
 * the row's four step buttons into count changes sent to the trade main panel. Each ReInit
 * overload copies counts and prices from an AIPlayerTradeItem into the texts and enables the step
 * buttons from the calculated counts. It then tints the row through SetPanelsEnabled and styles
 * the action count by its sign. The fields Item, Npc, Animal and quality are the state the button
 * handlers read later to pick which change method to call, so a ReInit must run before any click
 * is handled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

/// <summary>
/// One row component that is refilled by calling the ReInit overload that matches the row's
/// subject. The four public ButtonAction methods are meant to be wired to the step buttons.
/// </summary>
public class UITradeItemSlotPanelScript : MonoBehaviour
{
    [SerializeField]
    private Image imageItem;
    [SerializeField]
    private TextMeshProUGUI textItem;
    [SerializeField]
    private TextMeshProUGUI textQuality;
    /// <summary>
    /// Second line under the name, written only by the creature overloads: empty or the animal's
    /// type title by default, replaced by a red warning when a check fails.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textSecond;
    /// <summary>
    /// Shows the absolute CountAction; the direction is carried by color and by the buy or sell
    /// icon instead of a minus sign.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textCountAction;
    [SerializeField]
    private TextMeshProUGUI textCountYou;
    [SerializeField]
    private TextMeshProUGUI textCountTrader;
    [SerializeField]
    private TextMeshProUGUI textPriceYou;
    [SerializeField]
    private TextMeshProUGUI textPriceTrader;
    /// <summary>
    /// The Up pair sends positive deltas and is enabled only when CountCalcYou is nonzero; in the
    /// creature overloads InvalidYou also disables it.
    /// </summary>
    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonUp;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonUpMore;
    /// <summary>
    /// The Down pair sends negative deltas and is enabled only when CountCalcTrader is nonzero; in
    /// the creature overloads InvalidTrader also disables it.
    /// </summary>
    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonDown;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonDownMore;
    /// <summary>
    /// imageBuy is shown for a negative CountAction and imageSell for a positive one; at zero both
    /// are hidden.
    /// </summary>
    [SerializeField]
    private Image imageBuy;
    [SerializeField]
    private Image imageSell;
    [SerializeField]
    private UINpcFaceSetPanelScript uiNpcFacePanelScript;
    /// <summary>
    /// Receives the row's Npc in the NPC overload and null in the animal overload.
    /// </summary>
    [SerializeField]
    private UITradeNpcInfoListenerPanelScript uiTradeNpcInfoListenerPanelScript;

    /// <summary>
    /// Subject of item rows, passed to ButtonActionChangeCount when neither Npc nor Animal is set.
    /// </summary>
    private ItemResource Item;
    /// <summary>
    /// Set only by the item overload and forwarded with every count change, including from creature
    /// rows, where it keeps whatever value it last had.
    /// </summary>
    private byte quality;
    /// <summary>
    /// Set by the NPC overload and nulled by the animal overload; the handlers test it before
    /// Animal and Item.
    /// </summary>
    private Npc Npc;
    private Animal Animal;    
    /// <summary>
    /// Background images that SetPanelsEnabled switches between the 40 and 25 panel colors.
    /// </summary>
    [SerializeField]
    private List<Image> imagesPanels = new List<Image>();
    [SerializeField]
    private List<TextMeshProUGUI> textPanels = new List<TextMeshProUGUI>();

    /// <summary>
    /// Item overload: fills sprite, title, quality, counts and prices, then styles by sign.
    /// isAllButtonsDisabled is applied at the very end so it overrides the count-based enabling
    /// done earlier.
    /// </summary>
    public void ReInit(ItemResource item, AIPlayerTradeItem tItem, bool isAIPlayerOffer, bool isAllButtonsDisabled)
    {
        this.Item = item;
        this.quality = tItem.Quality;

        this.imageItem.sprite = item.PSIItem.ItemSprite;
        this.textItem.text = item.PSIItem.Title;
        // Cleared first so that a quality of 0 leaves no label from an earlier fill.
        this.textQuality.text = string.Empty;
        if (tItem.Quality != 0)
        {
            this.textQuality.text = ItemQualityManager.CreateQualityLevelStringColored(tItem.Quality);
        }
        // For example, a CountAction of -3 shows "3" in bold red with the buy icon.
        this.textCountAction.text = Mathf.Abs(tItem.CountAction).ToString();
        this.textCountYou.text = tItem.CountYou.ToString();
        this.textCountTrader.text = tItem.CountTrader.ToString();

        // CountCalcYou of 0 disables both Up buttons; CountCalcTrader of 0 disables both Down
        // buttons.
        this.uiButtonUp.SetEnabled(tItem.CountCalcYou == 0 ? false : true);
        this.uiButtonUpMore.SetEnabled(tItem.CountCalcYou == 0 ? false : true);
        this.uiButtonDown.SetEnabled(tItem.CountCalcTrader == 0 ? false : true);
        this.uiButtonDownMore.SetEnabled(tItem.CountCalcTrader == 0 ? false : true);

        // The + binds tighter than ?:, so the false branch is the whole concatenation. 0 gives
        // "-", 12.5 gives "+12.50" plus the currency sign, and -4 gives "-4.00" because ToString
        // supplies the minus.
        this.textPriceYou.text = tItem.PriceYou == 0 ? "-" : (tItem.PriceYou > 0 ? "+" : string.Empty) + tItem.PriceYou.ToString("0.00") + AITradeManager.CURRENCY_SIGN();
        // An AI player offer shows only the per-you price modifier; otherwise both modifiers are
        // shown as "you | trader".
        if (isAIPlayerOffer)
        {
            this.textPriceTrader.text = tItem.PriceModPerYou.ToString("0.00") + AITradeManager.CURRENCY_SIGN();
        }
        else
        {
            this.textPriceTrader.text = tItem.PriceModPerYou.ToString("0.00") + AITradeManager.CURRENCY_SIGN() + " | " + tItem.PriceModPerTrader.ToString("0.00") + AITradeManager.CURRENCY_SIGN();
        }

        // The row counts as active when either side holds any amount, e.g. CountYou 0 and
        // CountTrader 5 gives true; a row with both at 0 is dimmed.
        bool flagEnabled = tItem.CountYou != 0 || tItem.CountTrader != 0 ? true : false;
        this.SetPanelsEnabled(flagEnabled);

        // Only the zero case takes its color from flagEnabled; negative and positive actions are
        // always red or green and bold.
        if (tItem.CountAction < 0)
        {
            this.textPriceYou.fontStyle = FontStyles.Bold;
            this.textCountAction.fontStyle = FontStyles.Bold;
            this.textPriceYou.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            this.textCountAction.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            this.imageBuy.enabled = true;
            this.imageSell.enabled = false;
        }
        else if (tItem.CountAction > 0)
        {
            this.textPriceYou.fontStyle = FontStyles.Bold;
            this.textCountAction.fontStyle = FontStyles.Bold;
            this.textPriceYou.color = MainManager.Constants.COLOR_TEXT_GENERAL_GREEN;
            this.textCountAction.color = MainManager.Constants.COLOR_TEXT_GENERAL_GREEN;
            this.imageBuy.enabled = false;
            this.imageSell.enabled = true;
        }
        else
        {
            this.textPriceYou.fontStyle = FontStyles.Normal;
            this.textCountAction.fontStyle = FontStyles.Normal;
            this.textPriceYou.color = flagEnabled ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            this.textCountAction.color = flagEnabled ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            this.imageBuy.enabled = false;
            this.imageSell.enabled = false;
        }
        // Runs after the count-based enabling so that all four buttons end disabled regardless of
        // the counts.
        if (isAllButtonsDisabled)
        {
            this.uiButtonUp.SetEnabled(false);
            this.uiButtonUpMore.SetEnabled(false);
            this.uiButtonDown.SetEnabled(false);
            this.uiButtonDownMore.SetEnabled(false);
        }
    }

    /// <summary>
    /// NPC overload: shows the portrait and full name, then runs the status checks and trade
    /// checks. Each failing check writes its own red message into textSecond, so a later failing
    /// check replaces an earlier one. It also sets Npc and nulls Animal so the handlers route to
    /// ButtonActionChangeNpcCount.
    /// </summary>
    public void ReInit(Npc npc, AIPlayerTradeItem tItem, Npc npcTrader, Npc npcYou)
    {
        this.Npc = npc;
        this.Animal = null;

        this.uiTradeNpcInfoListenerPanelScript.Npc = npc;

        this.uiNpcFacePanelScript.ReInitFromCreature(npc, false);
        this.textItem.text = npc.CreatureControlInfo.GetFullName();
        this.textSecond.text = string.Empty;

        // Only the first of immobilized, dead or breakdown is reported, since these are else-if
        // branches.
        if (npc.NpcStatusController.IsImmobilized() == true)
        {
            this.textSecond.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            this.textSecond.text = LanguageManager.GetEntry("ui_ingame_tradingmenu_npc_invalid_immobilized");
        }
        else if (npc.NpcStatusController.IsDead() == true)
        {
            this.textSecond.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            this.textSecond.text = LanguageManager.GetEntry("ui_ingame_tradingmenu_npc_invalid_dead");
        }
        else if (npc.NpcStatusController.IsInBreakDown() == true)
        {
            this.textSecond.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            this.textSecond.text = LanguageManager.GetEntry("ui_ingame_tradingmenu_npc_invalid_breakdown");
        }

        // The prisoner checks below run only when AITF.IsNpcNpcOfNpcTrader returns false. Within
        // them, again only the first failing check writes its message.
        bool npcNpcFlag = AITF.IsNpcNpcOfNpcTrader(npc);
        if (npcNpcFlag == false)
        {
            if (npc.NpcPrisonerController.IsWillBroken() == false)
            {
                this.textSecond.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
                this.textSecond.text = LanguageManager.GetEntry("ui_ingame_tradingmenu_npc_invalid_willnotbroken");
            }
            else if (npcTrader != null && AITF.CheckPrisonerPathToNpcTrader(npcTrader, npc) == false)
            {
                this.textSecond.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
                this.textSecond.text = LanguageManager.GetEntry("ui_ingame_tradingmenu_npc_invalid_nopath");
            }
            else if (AITF.IsNpcPrisonerValidTrade(npc) == false)
            {
                this.textSecond.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
                this.textSecond.text = LanguageManager.GetEntry("ui_ingame_tradingmenu_npc_invalid_infight");
            }
            else if (npcYou != null && AITF.IsNpcPartnerInvalid(npc, npcYou) == true)
            {
                this.textSecond.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
                this.textSecond.text = LanguageManager.GetEntry("ui_ingame_tradingmenu_npc_invalid_rspartner");
            }
        }

        this.textCountAction.text = Mathf.Abs(tItem.CountAction).ToString();
        this.textCountYou.text = tItem.CountYou.ToString();
        this.textCountTrader.text = tItem.CountTrader.ToString();

        // Unlike the item overload, the invalid flags can disable a pair even when its calculated
        // count is nonzero.
        this.uiButtonUp.SetEnabled((tItem.CountCalcYou == 0 || tItem.InvalidYou == true) ? false : true);
        this.uiButtonUpMore.SetEnabled((tItem.CountCalcYou == 0 || tItem.InvalidYou == true) ? false : true);
        this.uiButtonDown.SetEnabled((tItem.CountCalcTrader == 0 || tItem.InvalidTrader == true) ? false : true);
        this.uiButtonDownMore.SetEnabled((tItem.CountCalcTrader == 0 || tItem.InvalidTrader == true) ? false : true);

        this.textPriceYou.text = tItem.PriceYou == 0 ? "-" : (tItem.PriceYou > 0 ? "+" : string.Empty) + tItem.PriceYou.ToString("0.00") + AITradeManager.CURRENCY_SIGN();
        // Only one side of the trader price is shown. When the trader holds any count,
        // PriceModPerYou is on the left and "-" on the right. Otherwise, e.g. with CountTrader 0
        // and PriceModPerTrader 3, the text is "- | 3.00" plus the currency sign.
        if (tItem.CountTrader > 0)
        {
            this.textPriceTrader.text = tItem.PriceModPerYou.ToString("0.00") + AITradeManager.CURRENCY_SIGN() + " | " + "-";
        }
        else
        {
            this.textPriceTrader.text = "-" + " | " + tItem.PriceModPerTrader.ToString("0.00") + AITradeManager.CURRENCY_SIGN();
        }        

        // There is no isAllButtonsDisabled override in the creature overloads; button state comes
        // only from the counts and invalid flags.
        bool flagEnabled = tItem.CountYou != 0 || tItem.CountTrader != 0 ? true : false;
        this.SetPanelsEnabled(flagEnabled);
        if (tItem.CountAction < 0)
        {
            this.textPriceYou.fontStyle = FontStyles.Bold;
            this.textCountAction.fontStyle = FontStyles.Bold;
            this.textPriceYou.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            this.textCountAction.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            this.imageBuy.enabled = true;
            this.imageSell.enabled = false;
        }
        else if (tItem.CountAction > 0)
        {
            this.textPriceYou.fontStyle = FontStyles.Bold;
            this.textCountAction.fontStyle = FontStyles.Bold;
            this.textPriceYou.color = MainManager.Constants.COLOR_TEXT_GENERAL_GREEN;
            this.textCountAction.color = MainManager.Constants.COLOR_TEXT_GENERAL_GREEN;
            this.imageBuy.enabled = false;
            this.imageSell.enabled = true;
        }
        else
        {
            this.textPriceYou.fontStyle = FontStyles.Normal;
            this.textCountAction.fontStyle = FontStyles.Normal;
            this.textPriceYou.color = flagEnabled ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            this.textCountAction.color = flagEnabled ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            this.imageBuy.enabled = false;
            this.imageSell.enabled = false;
        }
    }

    /// <summary>
    /// Animal overload: shows the portrait, first name and type title, then runs the status, pet
    /// limit and path checks in that order. Each failing check overwrites textSecond with a red
    /// message, so the last failing check is the one shown.
    /// </summary>
    public void ReInit(Animal animal, AIPlayerTradeItem tItem, Npc npcTrader, Npc npcYou)
    {
        this.Animal = animal;
        this.Npc = null;

        // Cleared because an animal row has no Npc to listen to.
        this.uiTradeNpcInfoListenerPanelScript.Npc = null;

        this.uiNpcFacePanelScript.ReInitFromCreature(animal, false);
        // The first name alone is used here, where the NPC overload uses the full name.
        this.textItem.text = animal.CreatureControlInfo.FirstName;
        this.textSecond.text = animal.ItemCreature.PSIItem.Title;
        this.textSecond.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;

        if (animal.AnimalStatusController.IsImmobilized() == true)
        {
            this.textSecond.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            this.textSecond.text = LanguageManager.GetEntry("ui_ingame_tradingmenu_npc_invalid_immobilized");
        }
        else if (animal.AnimalStatusController.IsDead() == true)
        {
            this.textSecond.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            this.textSecond.text = LanguageManager.GetEntry("ui_ingame_tradingmenu_npc_invalid_dead");
        }
        else if (animal.AnimalStatusController.IsInBreakDown() == true)
        {
            this.textSecond.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            this.textSecond.text = LanguageManager.GetEntry("ui_ingame_tradingmenu_npc_invalid_breakdown");
        }

        //Max Check
        bool addMaxCountAroundFlag = AITameManager.IsAnimalAddAsPetMaxLimitAround(NTSettings.MAIN_OWNER_ID);
        // Both limit flags are computed up front for the main owner. The total limit is reported
        // before the per-type limit, and each message has its limit number inserted.
        bool addCountPlayerFlag = AITameManager.IsAnimalAddAsPetToPlayerAllowed(NTSettings.MAIN_OWNER_ID, animal.ItemCreature as ItemAnimal);
        if (addMaxCountAroundFlag == false)
        {
            this.textSecond.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            this.textSecond.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_npcselectmenu_maxpetstotal_msg", AITameManager.MAX_PETS_PER_PLAYER.ToString());
        }
        else if (addCountPlayerFlag == false)
        {
            this.textSecond.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            // The cast to ItemAnimal is repeated here to read MaxPetsPerPlayer from the animal's
            // tame info.
            this.textSecond.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_npcselectmenu_maxpets_msg", (animal.ItemCreature as ItemAnimal).PSITameInfo.MaxPetsPerPlayer.ToString());
        }

        //Path flag
        bool npcAnimalFlag = AITF.IsAnimalAnimalOfNpcAnimalTrader(animal);
        // The path check is skipped when the animal already belongs to the animal trader or when
        // npcTrader is null.
        if (npcAnimalFlag == false && npcTrader != null && AITF.CheckAnimalPathToAnimalTrader(npcTrader, animal) == false)
        {
            this.textSecond.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            this.textSecond.text = LanguageManager.GetEntry("ui_ingame_tradingmenu_npc_invalid_nopath");
        }

        this.textCountAction.text = Mathf.Abs(tItem.CountAction).ToString();
        this.textCountYou.text = tItem.CountYou.ToString();
        this.textCountTrader.text = tItem.CountTrader.ToString();

        this.uiButtonUp.SetEnabled((tItem.CountCalcYou == 0 || tItem.InvalidYou == true) ? false : true);
        this.uiButtonUpMore.SetEnabled((tItem.CountCalcYou == 0 || tItem.InvalidYou == true) ? false : true);
        this.uiButtonDown.SetEnabled((tItem.CountCalcTrader == 0 || tItem.InvalidTrader == true) ? false : true);
        this.uiButtonDownMore.SetEnabled((tItem.CountCalcTrader == 0 || tItem.InvalidTrader == true) ? false : true);

        // Same price format as the other overloads: "-" at zero and a "+" prefix only for positive
        // values.
        this.textPriceYou.text = tItem.PriceYou == 0 ? "-" : (tItem.PriceYou > 0 ? "+" : string.Empty) + tItem.PriceYou.ToString("0.00") + AITradeManager.CURRENCY_SIGN();
        if (tItem.CountTrader > 0)
        {
            this.textPriceTrader.text = tItem.PriceModPerYou.ToString("0.00") + AITradeManager.CURRENCY_SIGN() + " | " + "-";            
        }
        else
        {            
            this.textPriceTrader.text = "-" + " | " + tItem.PriceModPerTrader.ToString("0.00") + AITradeManager.CURRENCY_SIGN();
        }

        // Active when either side holds any count; this also decides the zero-action color below.
        bool flagEnabled = tItem.CountYou != 0 || tItem.CountTrader != 0 ? true : false;
        this.SetPanelsEnabled(flagEnabled);

        if (tItem.CountAction < 0)
        {
            this.textPriceYou.fontStyle = FontStyles.Bold;
            this.textCountAction.fontStyle = FontStyles.Bold;
            this.textPriceYou.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            this.textCountAction.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            this.imageBuy.enabled = true;
            this.imageSell.enabled = false;
        }
        else if (tItem.CountAction > 0)
        {
            this.textPriceYou.fontStyle = FontStyles.Bold;
            this.textCountAction.fontStyle = FontStyles.Bold;
            this.textPriceYou.color = MainManager.Constants.COLOR_TEXT_GENERAL_GREEN;
            this.textCountAction.color = MainManager.Constants.COLOR_TEXT_GENERAL_GREEN;
            this.imageBuy.enabled = false;
            this.imageSell.enabled = true;
        }
        else
        {
            this.textPriceYou.fontStyle = FontStyles.Normal;
            this.textCountAction.fontStyle = FontStyles.Normal;
            this.textPriceYou.color = flagEnabled ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            this.textCountAction.color = flagEnabled ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            this.imageBuy.enabled = false;
            this.imageSell.enabled = false;
        }
    }   

    /// <summary>
    /// Dims or restores the row: panels switch between the 40 and 25 panel colors, and texts switch
    /// between the general and disabled text colors.
    /// </summary>
    private void SetPanelsEnabled(bool isEnabled)
    {
        foreach (Image img in this.imagesPanels)
        {
            img.color = isEnabled ? MainManager.Constants.COLOR_PANEL_DEFAULT_40 : MainManager.Constants.COLOR_PANEL_DEFAULT_25;
        }
        foreach (TextMeshProUGUI tmp in this.textPanels)
        {
            tmp.color = isEnabled ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
        }
    }

    /// <summary>
    /// Sends a step of -1, or -25 while left Ctrl is held. The dispatch order is Npc, then Animal,
    /// then Item, each with the stored quality. Decreases play the deep click sound.
    /// </summary>
    public void ButtonActionDown()
    {
        if(this.Npc != null)
        {
            MainManager.UIManager.UITradeMainPanelScript.ButtonActionChangeNpcCount(this.Npc, MainInputManager.IS_LCTRL_PRESSED == true ? -25 : -1, this.quality);
        }
        else if(this.Animal != null)
        {
            MainManager.UIManager.UITradeMainPanelScript.ButtonActionChangeAnimalCount(this.Animal, MainInputManager.IS_LCTRL_PRESSED == true ? -25 : -1, this.quality);
        }
        else
        {
            MainManager.UIManager.UITradeMainPanelScript.ButtonActionChangeCount(this.Item, MainInputManager.IS_LCTRL_PRESSED == true ? -25 : -1, this.quality);
        }
        AudioKeys.Play("aui_ui_click00_deep");
    }

    /// <summary>
    /// Larger step down: -10, or -100 while left Ctrl is held, routed the same way as
    /// ButtonActionDown.
    /// </summary>
    public void ButtonActionMoreDown()
    {
        if (this.Npc != null)
        {
            MainManager.UIManager.UITradeMainPanelScript.ButtonActionChangeNpcCount(this.Npc, MainInputManager.IS_LCTRL_PRESSED == true ? -100 : -10, this.quality);
        }
        else if(this.Animal != null)
        {
            MainManager.UIManager.UITradeMainPanelScript.ButtonActionChangeAnimalCount(this.Animal, MainInputManager.IS_LCTRL_PRESSED == true ? -100 : -10, this.quality);
        }
        else
        {
            MainManager.UIManager.UITradeMainPanelScript.ButtonActionChangeCount(this.Item, MainInputManager.IS_LCTRL_PRESSED == true ? -100 : -10, this.quality);
        }
        AudioKeys.Play("aui_ui_click00_deep");
    }

    /// <summary>
    /// Sends +1, or +25 while left Ctrl is held; increases play the regular click sound.
    /// </summary>
    public void ButtonActionUp()
    {
        if (this.Npc != null)
        {
            MainManager.UIManager.UITradeMainPanelScript.ButtonActionChangeNpcCount(this.Npc, MainInputManager.IS_LCTRL_PRESSED == true ? 25 : 1, this.quality);
        }
        else if(this.Animal != null)
        {
            MainManager.UIManager.UITradeMainPanelScript.ButtonActionChangeAnimalCount(this.Animal, MainInputManager.IS_LCTRL_PRESSED == true ? 25 : 1, this.quality);
        }
        else
        {
            MainManager.UIManager.UITradeMainPanelScript.ButtonActionChangeCount(this.Item, MainInputManager.IS_LCTRL_PRESSED == true ? 25 : 1, this.quality);
        }
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Larger step up: +10, or +100 while left Ctrl is held, routed by the same Npc, Animal, Item
    /// order.
    /// </summary>
    public void ButtonActionMoreUp()
    {
        if (this.Npc != null)
        {
            MainManager.UIManager.UITradeMainPanelScript.ButtonActionChangeNpcCount(this.Npc, MainInputManager.IS_LCTRL_PRESSED == true ? 100 : 10, this.quality);
        }
        else if(this.Animal != null)
        {
            MainManager.UIManager.UITradeMainPanelScript.ButtonActionChangeAnimalCount(this.Animal, MainInputManager.IS_LCTRL_PRESSED == true ? 100 : 10, this.quality);
        }
        else
        {
            MainManager.UIManager.UITradeMainPanelScript.ButtonActionChangeCount(this.Item, MainInputManager.IS_LCTRL_PRESSED == true ? 100 : 10, this.quality);
        }
        AudioKeys.Play("aui_ui_click00");
    }
}
