/*
 * Shows a pop-up list of AI players as pooled slots and reports the one the user picks. ReInit
 * places and sizes the panel, fills a slot per ID and marks the preselected one. A slot click
 * reaches ButtonActionSlot, which hands the ID to the stored callback and hides the panel. While
 * the panel is opened with the trading type, UpdateFromMPTradingPanel refreshes each slot's
 * trading state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIAIPlayerSelectionPanelScript : MonoBehaviour
{
    public enum TYPE : int { MP_TRADING }

    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField]
    private UIShiftHider uiShiftHider;

    [SerializeField]
    private GameObject prefabSlot;
    [SerializeField]
    private Transform parentSlot;

    [SerializeField]
    private RectTransform rectTransformSlots;
    [SerializeField]
    private RectTransform rectTransformContent;

    private bool isActive;

    private Action<int> action;

    /// <summary>
    /// Slot pool kept across openings; it only grows, and slots past the current list length stay
    /// hidden.
    /// </summary>
    private List<UIAIPlayerSelectionSlotPanelScript> uiSlots = new List<UIAIPlayerSelectionSlotPanelScript>();
    public TYPE Type;

    public void Init()
    {
        gameObject.SetActive(true);
        prefabSlot.gameObject.SetActive(false);
    }

    /// <summary>
    /// positionAndHeight carries the anchored position in x and y and the panel height in z; for
    /// example (120, -40, 300) puts the panel at (120, -40) with a height of 300.
    /// </summary>
    public void ReInit(Action<int> action, List<int> aiPlayerIDs, int itemSelected, Vector3 positionAndHeight, TYPE type)
    {
        if (!isActive)
            isActive = true;

        Type = type;

        uiShiftHider.SetPosIn(positionAndHeight);
        uiShiftHider.SetActive(true);
        rectTransform.anchoredPosition = positionAndHeight;
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, positionAndHeight.z);

        this.action = action;

        // Hide every pooled slot first so slots left over from a longer earlier list don't show.
        foreach (UIAIPlayerSelectionSlotPanelScript uiSlot in uiSlots)
        {
            uiSlot.gameObject.SetActive(false);
        }

        for (int i = 0; i < aiPlayerIDs.Count; i++)
        {
            // Reuse the slot at this index if the pool has one, otherwise create one from the
            // prefab under parentSlot.
            UIAIPlayerSelectionSlotPanelScript uiSlot = (i < uiSlots.Count ? uiSlots[i] : UITools.CreateAndLinkPanelPrefab<UIAIPlayerSelectionSlotPanelScript>(prefabSlot, parentSlot, uiSlots));
            uiSlot.ReInit(aiPlayerIDs[i], ButtonActionSlot);
            uiSlot.gameObject.SetActive(true);
            uiSlot.SetSelected(aiPlayerIDs[i] == itemSelected);

            // Rebuild each slot now so its size is final before ResetContent measures the
            // container.
            LayoutRebuilder.ForceRebuildLayoutImmediate(uiSlot.GetComponent<RectTransform>());
        }

        ResetContent();
    }

    private void ResetContent()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformSlots);
        rectTransformContent.sizeDelta = rectTransformSlots.sizeDelta;
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);

        Log.Writeln(rectTransformSlots.anchoredPosition + " " + rectTransformContent.anchoredPosition);
    }

    public void UpdateFromMPTradingPanel()
    {
        if (uiShiftHider.IS_ACTIVE && Type == TYPE.MP_TRADING)
        {
            foreach (UIAIPlayerSelectionSlotPanelScript uiSlot in uiSlots)
            {
                int aiPlayerID = uiSlot.AIPlayerID;

                float time = AITradeManager.GetAIPlayerTradeTime(aiPlayerID);
                bool isExisting = AITF.IsAIPlayerMPTradeInfoAIPlayerComboExisting(UIBCInteractionPanelScript.GetOwnerID(), aiPlayerID);
                // This result is negated before it is passed, so the slot gets it in its isInvalid
                // argument.
                bool isInvalid = AITF.IsValidMarketTableExistingValid(aiPlayerID);

                uiSlot.UpdateFromMPTrading(AITradeManager.GetAIPlayerTradeTime01(aiPlayerID), isExisting, !isInvalid, AITF.IsWFSA());
            }
        }
    }

    public void RemoveNpc(Npc npc)
    {
    }

    public void ButtonActionSlot(int aiPlayerID)
    {
        if (action != null)
        {
            action(aiPlayerID);
            // The panel closes after each pick; with no callback set, a click does nothing, not
            // even the sound.
            SetNull();
            AudioKeys.Play("aui_ui_click00");
        }
    }

    public void ButtonActionClose()
    {
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void SetNull()
    {
        isActive = false;
        uiShiftHider.SetActive(false);
    }
}
