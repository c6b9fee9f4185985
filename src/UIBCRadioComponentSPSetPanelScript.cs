/*
 * Setup panel for one radio call. It lists the options of the chosen message for the current
 * faction, and shows the full price adjusted by faction influence, the time step controls and the
 * faction picker. Every change is first written to the shared
 * AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent and recalculated, and then ReInit redraws
 * the whole panel from it, so the panel keeps no selection state of its own. ReInit must have set
 * aiInfo before any button handler runs, because each handler redraws through ReInit(aiInfo).
 * Create sends the current info with NT_SendAIPlayerRadioMessageInfoClient and hides the panel.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBCRadioComponentSPSetPanelScript : MonoBehaviour
{
    [SerializeField] private UIShiftHider uiShiftHider;

    [SerializeField] public TextMeshProUGUI textTitle;

    [SerializeField] private GameObject prefabSlot;
    [SerializeField] private RectTransform parentSlot;
    [SerializeField] private List<UIBCRadioComponentSPSetSlotPanelScript> uiSlots = new List<UIBCRadioComponentSPSetSlotPanelScript>();

    [SerializeField] private UIMainSelectButtonPanelScript uiButtonCall;
    [SerializeField] public TextMeshProUGUI textFullPrice;
    [SerializeField] private UIMainSelectButtonPanelScript uiButtonTimeUp;
    [SerializeField] private UIMainSelectButtonPanelScript uiButtonTimeDown;
    [SerializeField] public TextMeshProUGUI textTimePrice;
    [SerializeField] public TextMeshProUGUI textTimeValue;
    [SerializeField] public TextMeshProUGUI textMaxCount;


    [SerializeField] public UIFactionBannerPanelScript UIFactionBannerPanelScript;
    [SerializeField] public TextMeshProUGUI TextFactionTitle;

    [SerializeField] public UIBCRadioComponentSPSetFactionPanelScript UIBCRadioComponentSPSetFactionPanelScript;


    [SerializeField] private GameObject goToolTipTraders;
    [SerializeField] private GameObject goToolTipWanderers;
    
    private AIRadioMessageInfo aiInfo;

    public void Init()
    {
        prefabSlot.gameObject.SetActive(false);

        UIBCRadioComponentSPSetFactionPanelScript.Init();

        // The panel and its faction picker start out hidden until ReInit.
        SetNull();
    }

    public void ReInit(AIRadioMessageInfo aiInfo)
    {
        this.aiInfo = aiInfo;

        uiShiftHider.SetActive(true);

        textTitle.text = aiInfo.Title;

        // Slots are rebuilt before the prices are drawn, and every redraw rebuilds them all, so
        // each checkbox mirrors the shared selection.
        ReInitSlots();

        float influenceTimePerMille = AIFactionManager.GetRadioCallPriceInfluencesTime(NTSettings.MAIN_OWNER_ID, AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.GetAIFactionController().AIPlayer.OwnerID);
        // The influence is used as a fraction. For example, FullPrice 1000 with influence 0.1
        // gives 1000 × 1.1 = 1100 and the tag "(+10%)". Influence -0.2 gives 800 and "(-20%)",
        // where the minus sign comes from the number itself.
        decimal influenceFullPriceValue = decimal.Multiply(AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.FullPrice, (decimal) (1 + influenceTimePerMille));
        string colorPositive = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE);
        string colorNegative = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);
        string windowViewAppedix = string.Empty;
        // A higher price is tagged in the negative attribute colour and a lower one in the
        // positive colour. At exactly 0 no tag is added.
        if (influenceTimePerMille > 0)
        {
            windowViewAppedix = "<b><color=#" + colorNegative + ">(+" + ((influenceTimePerMille * 100)) + "%)</color></b> ";
        }
        if (influenceTimePerMille < 0)
        {
            windowViewAppedix = "<b><color=#" + colorPositive + ">(" + ((influenceTimePerMille * 100)) + "%)</color></b> ";
        }
        textFullPrice.text = windowViewAppedix + AITradeManager.ConvertToCurrencyString(influenceFullPriceValue);

        uiButtonTimeUp.SetEnabled(AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.IsTimeStepUpAllowed());
        uiButtonTimeDown.SetEnabled(AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.IsTimeStepDownAllowed());
        textTimePrice.text = AITradeManager.ConvertToCurrencyString(AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.TimePrice);
        textTimeValue.text = NTTimeManager.ConvertToCoolMappedValue(AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.Time);
        

        // Call stays disabled until at least one option slot is selected.
        int componentsSelectedCount = AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.SlotsSelected.Count;
        uiButtonCall.SetEnabled(componentsSelectedCount > 0);

        AIFactionController aiFactionController = AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.GetAIFactionController();
        this.UIFactionBannerPanelScript.ReInit(aiFactionController, NTSettings.MAIN_OWNER_ID);
        TextFactionTitle.text = aiFactionController.GetName();


        // Only TRADING_CARAVAN and WANDERERS switch the tooltips; other types keep whichever tooltip was
        // last shown.
        if (aiInfo.MessageType == AIRadioMessageManager.MESSAGE_TYPE.TRADING_CARAVAN)
        {
            goToolTipTraders.SetActive(true);
            goToolTipWanderers.SetActive(false);
        }
        if (aiInfo.MessageType == AIRadioMessageManager.MESSAGE_TYPE.WANDERERS)
        {
            goToolTipTraders.SetActive(false);
            goToolTipWanderers.SetActive(true);
        }
    }


    private void ReInitSlots()
    {
        foreach (UIBCRadioComponentSPSetSlotPanelScript uiSlot in uiSlots)
        {
            uiSlot.gameObject.SetActive(false);
        }

        int i = 0;
        // Options come from the controller at the current FactionIndex, so changing faction
        // changes the listed options. Each slot gets its position in this list as the index that
        // selection works with.
        foreach (AIRadioMessageInfo.AIRadioMessageOption aiRadioMessageOption in aiInfo.AIRadioMessageOptionControllers[AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.FactionIndex].AIRadioMessageOptions)
        {
            UIBCRadioComponentSPSetSlotPanelScript uiSlot = i < uiSlots.Count ? uiSlots[i] : UITools.CreateAndLinkPanelPrefab<UIBCRadioComponentSPSetSlotPanelScript>(prefabSlot, parentSlot, uiSlots);
            uiSlot.gameObject.SetActive(true);

            uiSlot.ReInit(aiRadioMessageOption, i);

            i++;
        }
    }

    /// <summary>
    /// Opens the picker with every faction that fits the current message and marks the current one.
    /// The choice comes back through the callback below.
    /// </summary>
    public void ButtonActionFaction()
    {
        AIFactionController aiFactionControllerSelected = AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.GetAIFactionController();

        UIBCRadioComponentSPSetFactionPanelScript.ReInit(AIFactionManager.GetAllAIFactionControllersByRadioMessage(AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.AIRadioMessageInfo),
            aiFactionControllerSelected, ActionUIBCRadioComponentSPSetFactionPanelScript);

        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CLICK);
    }

    private void ActionUIBCRadioComponentSPSetFactionPanelScript(AIFactionController aiFactionController)
    {
        // The order matters. The new faction index is stored, ReInitSelf rebuilds the shared info
        // for it, and only then does ReInit redraw the options of that faction. After that, the
        // picker is hidden.
        AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.SetFactionIndex(aiFactionController);
        AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.ReInitSelf();
        
        ReInit(aiInfo);

        UIBCRadioComponentSPSetFactionPanelScript.SetNull();

        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CLICK);
    }

    /// <summary>
    /// Toggles the slot: it is selected if it was not in the selection and removed if it was.
    /// Trading caravans and wanderers pass false and true as the last argument. Other message types
    /// leave the selection unchanged but still redraw.
    /// </summary>
    public void ButtonActionSlot(int index)
    {
        if (AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.AIRadioMessageInfo.MessageType == AIRadioMessageManager.MESSAGE_TYPE.TRADING_CARAVAN)
        {
            AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.SetSlotSelectedIndex(index, !AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.ContainsSlotSelectedIndex(index), false);
            AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.RecalculateAll();
        }
        else if (AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.AIRadioMessageInfo.MessageType == AIRadioMessageManager.MESSAGE_TYPE.WANDERERS)
        {
            AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.SetSlotSelectedIndex(index, !AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.ContainsSlotSelectedIndex(index), true);
            AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.RecalculateAll();
        }
        
        ReInit(aiInfo);
    }

    public void SetNull()
    {
        UIBCRadioComponentSPSetFactionPanelScript.SetNull();

        uiShiftHider.SetActive(false);
    }

    /// <summary>
    /// Sends the shared info and then hides the panel without redrawing it.
    /// </summary>
    public void ButtonActionCreate()
    {
        AIRadioMessageManager.NT_SendAIPlayerRadioMessageInfoClient();

        SetNull();

        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CLICK);
    }

    public void ButtonActionTimeDown()
    {
        // Time down passes 1 to SetTimeStep, and time up passes -1. Whether each button is enabled
        // comes from IsTimeStepUpAllowed and IsTimeStepDownAllowed in ReInit.
        AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.SetTimeStep(1);
        AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.RecalculateAll();

        ReInit(aiInfo);
        
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CLICK_DEEP);
    }

    public void ButtonActionTimeUp()
    {
        AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.SetTimeStep(-1);
        AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.RecalculateAll();

        ReInit(aiInfo);

        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CLICK);
    }

    public void ButtonActionClose()
    {
        SetNull();

        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CLICK);
    }
}
