/*
 * Shows the trade offers between AI players that involve the owner of the selected interaction
 * component, and lets that owner create new offers and switch whether allied offers are allowed.
 * Init runs once to hide the slot template and wire the checkbox. ReInit then takes a component,
 * sets which controls are enabled, and rebuilds the slot list. Slots are pooled in uiSlots: all
 * are hidden first, then reused in order, and new ones come from the prefab when the pool runs
 * out. The owner ID is read through the static UIBCInteractionPanelScript.GetOwnerID, not from
 * this panel's own field.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class UIBCInteractionMPPanelScript : MonoBehaviour
{
    [SerializeField]
    UIMainSelectButtonPanelScript uiSelectButtonCreateOffer = default;

    [SerializeField]
    UIButtonCheckMark uiCheckMarkAllowOffers = default;
    [SerializeField]
    TextMeshProUGUI textAllowOffers = default;

    [SerializeField]
    GameObject prefabSlot = default;
    [SerializeField]
    List<UIBCInteractionMPSlotPanelScript> uiSlots = new List<UIBCInteractionMPSlotPanelScript>();
    [SerializeField]
    RectTransform parentSlot = default;

    public BuildComponentInteraction BuildComponentInteraction;
    public void Init()
    {
        // Hides the template itself so it does not show up as an empty row. Slots used for the
        // list are activated one by one in ReInitSlots.
        prefabSlot.gameObject.SetActive(false);

        uiCheckMarkAllowOffers.SetActionDown(ButtonActionAllowOffers);
    }
    public void ReInit(BuildComponentInteraction buildComponent)
    {
        this.BuildComponentInteraction = buildComponent;

        // With a null component the early return leaves the controls and slots as they were last
        // set.
        if (this.BuildComponentInteraction == null)
        {
            return;
        }

        // Creating offers and switching the checkbox are allowed for the main owner, or in any
        // build with the debug flag set.
        uiSelectButtonCreateOffer.SetEnabled(buildComponent.NTIdentity.IsMainOwner() || DebugSettings.IS_FAKE_OWNER_ID_BUILD);
        uiCheckMarkAllowOffers.SetEnabled(buildComponent.NTIdentity.IsMainOwner() || DebugSettings.IS_FAKE_OWNER_ID_BUILD);

        uiCheckMarkAllowOffers.SetOn(this.BuildComponentInteraction.IsAlliedAllowedOffers);

        UITools.SetTextBorderBXEnabled(textAllowOffers, buildComponent.NTIdentity.IsMainOwner());

        ReInitSlots();
    }

    void ReInitSlots()
    {
        // Hiding every pooled slot first means slots left over from an earlier, longer list stay
        // hidden.
        foreach (UIBCInteractionMPSlotPanelScript _slot in uiSlots)
        {
            _slot.gameObject.SetActive(false);
        }

        int _index = 0;

        // A single trade info can fill two slots if both its offering and receiving owner match,
        // and _index moves on once per filled slot. For example, with 3 pooled slots and 4
        // matches, slots 0 to 2 are reused and the fourth is created from the prefab under
        // parentSlot.
        foreach (AIPlayerMPTradeInfo _aiInfo in AITradeManager.AIPlayerMPTradeInfos)
        {
            if (_aiInfo.AIPlayerOffer.OwnerID == UIBCInteractionPanelScript.GetOwnerID())
            {
                UIBCInteractionMPSlotPanelScript _slot = _index < uiSlots.Count ? uiSlots[_index] : UITools.CreateAndLinkPanelPrefab(prefabSlot, parentSlot, uiSlots);
                _slot.gameObject.SetActive(true);
                _slot.ReInit(_aiInfo, UIBCInteractionMPSlotPanelScript.TYPE.OFFER);

                _index++;
            }

            if (_aiInfo.AIPlayerReceive.OwnerID == UIBCInteractionPanelScript.GetOwnerID())
            {
                UIBCInteractionMPSlotPanelScript _slot = _index < uiSlots.Count ? uiSlots[_index] : UITools.CreateAndLinkPanelPrefab(prefabSlot, parentSlot, uiSlots);
                _slot.gameObject.SetActive(true);
                // Incoming counter offers get their own slot type so the slot shows a different
                // title and icon.
                _slot.ReInit(_aiInfo, _aiInfo.IsCounterOffer ? UIBCInteractionMPSlotPanelScript.TYPE.RECEIVE_COUNTER : UIBCInteractionMPSlotPanelScript.TYPE.RECEIVE);

                _index++;
            }
        }
    }
    void Update()
    {
        // Runs every frame while this panel is active.
        MainManager.UIManager.UIAIPlayerSelectionPanelScript.UpdateFromMPTradingPanel();
    }
    public void ButtonActionCreateOffer()
    {
        List<int> _aiPlayerIDs = AIPlayerManager.GetAllAIPlayerIDsExceptMain();
        // Every AI player except the main one is offered as a trade partner. The chosen ID comes
        // back through ButtonActionSelectAIPlayerOffer.
        MainManager.UIManager.UIAIPlayerSelectionPanelScript.ReInit(ButtonActionSelectAIPlayerOffer, _aiPlayerIDs, -2, UIManager.POSITION_BUILDCOMPONENTMENU_NORMAL, UIAIPlayerSelectionPanelScript.TYPE.MP_TRADING);

        MainManager.UIManager.UIAIPlayerSelectionPanelScript.UpdateFromMPTradingPanel();

        AudioKeys.Play("aui_ui_click00");
    }
    public void ButtonActionSelectAIPlayerOffer(int aiPlayerID)
    {
        // Opens the trade panel in offer mode, with this component's owner as the offering side
        // and the chosen player as the other side.
        MainManager.UIManager.UITradeMainPanelScript.ReInitAIPlayerTradeOffer(UIBCInteractionPanelScript.GetOwnerID(), aiPlayerID, UITradeMainPanelScript.MODE.AIPLAYER_TRADE_OFFER, null);
    }
    public void ButtonActionAllowOffers(UIButtonCheckMark u)
    {
        if (this.BuildComponentInteraction == null)
        {
            return;
        }

        // Sends the inverted flag through the networked state update, then reads the flag back for
        // the checkbox instead of assuming the toggle took effect.
        this.BuildComponentInteraction.NTStateUpdateClientAlliedAllowedOffers(!this.BuildComponentInteraction.IsAlliedAllowedOffers);

        uiCheckMarkAllowOffers.SetOn(this.BuildComponentInteraction.IsAlliedAllowedOffers);

        AudioKeys.Play("aui_ui_checkbox00");
    }
}
