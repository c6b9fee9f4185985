/*
 * One row in the multiplayer trade list, showing a single trade info as an outgoing offer, an
 * incoming offer or an incoming counter offer. ReInit sets the title, icon and call-sign
 * visibility, and decides whether the row reacts to clicks. That happens only when the interaction
 * panel's owner ID is the main owner ID, or the debug flag is set. A left click opens the trade
 * panel, either to cancel the owner's own offer or to accept a received one. Pointer enter and
 * exit feed UpdateSelected for the panel colour, and Update pulses the call sign from the shared
 * warning timer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class UIBCInteractionMPSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// OFFER means the owner is the offering side. RECEIVE and RECEIVE_COUNTER mean the owner is
    /// the receiving side, and the MP panel chooses RECEIVE_COUNTER when IsCounterOffer is set.
    /// </summary>
    public enum TYPE
    {
        OFFER, RECEIVE, RECEIVE_COUNTER
    }

    [SerializeField]
    Sprite spriteTradeOffer = default;
    [SerializeField]
    Sprite spriteTradeReceive = default;
    [SerializeField]
    Sprite spriteTradeCounterOffer = default;

    [SerializeField]
    Image imageItem = default;
    [SerializeField]
    Image imagePanel = default;
    [SerializeField]
    TextMeshProUGUI textTitle = default;
    [SerializeField]
    Image imageCallSign = default;

    bool isEnabled;

    AIPlayerMPTradeInfo aiInfo;
    TYPE Type;

    bool isPointerIn;

    public void ReInit(AIPlayerMPTradeInfo aiInfo, TYPE type)
    {
        this.aiInfo = aiInfo;
        this.Type = type;

        imageCallSign.color = UIBCInteractionPanelScript.GetOwnerID() == NTSettings.MAIN_OWNER_ID ? MainManager.Constants.COLOR_KEY_TEXT : MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;

        isEnabled = UIBCInteractionPanelScript.GetOwnerID() == NTSettings.MAIN_OWNER_ID || DebugSettings.IS_FAKE_OWNER_ID_BUILD;

        if (type == TYPE.OFFER)
        {
            // The title names the other party: the receiver for an own offer, and the offerer in
            // the other two cases.
            textTitle.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_bc_menu_interaction_mp_slot_offer_title", aiInfo.AIPlayerReceive.Title);
            imageItem.sprite = spriteTradeOffer;

            // The call sign is hidden for the owner's own offers and shown for incoming ones.
            imageCallSign.enabled = false;
        }
        else if (type == TYPE.RECEIVE)
        {
            textTitle.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_bc_menu_interaction_mp_slot_receive_title", aiInfo.AIPlayerOffer.Title);
            imageItem.sprite = spriteTradeReceive;

            imageCallSign.enabled = true;
        }
        else if (type == TYPE.RECEIVE_COUNTER)
        {
            textTitle.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_bc_menu_interaction_mp_slot_counteroffer_title", aiInfo.AIPlayerOffer.Title);
            imageItem.sprite = spriteTradeCounterOffer;

            imageCallSign.enabled = true;
        }

        UpdateSelected();
    }
    void Update()
    {
        // Only alpha changes, and it equals 0.5 + CurrentTime * 0.5. For example, CurrentTime 0.4
        // gives 0.7, and the RGB set in ReInit stays the same.
        imageCallSign.color = new Color(imageCallSign.color.r, imageCallSign.color.g, imageCallSign.color.b, 0.5f + UIBCMMainPanelScript.WARNINGTIMER.CurrentTime * 0.5f);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A slot that has never been given a trade info ignores clicks.
        if (aiInfo == null)
        {
            return;
        }

        if (!isEnabled)
        {
            return;
        }

        if (eventData.button == PointerEventData.InputButton.Left)
        {
            if (Type == TYPE.OFFER)
            {
                // Both branches open the same trade panel method, and only the mode differs:
                // cancel for own offers, accept for received offers and counter offers.
                MainManager.UIManager.UITradeMainPanelScript.ReInitAIPlayerCancelOffer(aiInfo, UITradeMainPanelScript.MODE.AIPLAYER_CANCEL_OFFER);
            }
            else
            {
                MainManager.UIManager.UITradeMainPanelScript.ReInitAIPlayerCancelOffer(aiInfo, UITradeMainPanelScript.MODE.AIPLAYER_ACCEPT_OFFER);
            }

            AudioKeys.Play("aui_ui_click00");
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            
        }
    }

    /// <summary>
    /// The disabled look wins over hover. While the slot is disabled, pointer movement never
    /// changes its colour.
    /// </summary>
    void UpdateSelected()
    {
        if (!isEnabled)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_20;
            textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            return;
        }

        textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL;

        if (isPointerIn)
        {
            // On hover the highlight factor is added on top of the normal panel colour.
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_25 + MainManager.Constants.COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC;
        }
        else
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_25;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerIn = true;

        UpdateSelected();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;

        UpdateSelected();
    }
}
