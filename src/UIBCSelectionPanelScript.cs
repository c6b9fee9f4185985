/*
 * Shows a pop-up list of build components as pooled slots and reports the one picked. ReInit
 * places and sizes the panel, fills slots in order and marks the preselected component. A slot
 * click calls ButtonActionSlot, which passes the component to the stored callback and hides the
 * panel, while ButtonActionClose hides it without a pick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBCSelectionPanelScript : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField]
    private UIShiftHider uiShiftHider;

    [SerializeField]
    private GameObject prefabItemSelectionSlotPanel;
    [SerializeField]
    private Transform contentItemSelectionSlots;

    [SerializeField]
    private RectTransform rectTransformSlots;
    [SerializeField]
    private RectTransform rectTransformContent;

    private List<UIBCSelectionSlotPanelScript> uiBCSelectionSlotPanelScripts = new List<UIBCSelectionSlotPanelScript>();
    private bool isActive;

    private Action<BuildComponent> action;

    public void Init()
    {
        gameObject.SetActive(true);
        prefabItemSelectionSlotPanel.gameObject.SetActive(false);
    }

    public void ReInit(Action<BuildComponent> action, List<BuildComponent> buildComponents, BuildComponent buildComponentSelected, Vector3 positionAndHeight)
    {
        if (!isActive)
            isActive = true;

        // positionAndHeight carries the anchored position in x and y and the height in z.
        uiShiftHider.SetPosIn(positionAndHeight);
        uiShiftHider.SetActive(true);
        rectTransform.anchoredPosition = positionAndHeight;
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, positionAndHeight.z);

        this.action = action;

        // Hide all pooled slots first; those past the new list length stay hidden.
        foreach (UIBCSelectionSlotPanelScript uiBCSelectionSlot in uiBCSelectionSlotPanelScripts)
        {
            uiBCSelectionSlot.gameObject.SetActive(false);
        }

        for (int i = 0; i < buildComponents.Count; i++)
        {
            // Grow the pool only when the list is longer than any earlier one; the indexing below
            // needs the helper to have added the new slot to the list.
            if (i >= uiBCSelectionSlotPanelScripts.Count)
            {
                UITools.CreateAndLinkPanelPrefab<UIBCSelectionSlotPanelScript>(prefabItemSelectionSlotPanel, contentItemSelectionSlots, uiBCSelectionSlotPanelScripts);
            }

            UIBCSelectionSlotPanelScript uiBCSelectionSlot = uiBCSelectionSlotPanelScripts[i];
            uiBCSelectionSlot.ReInit(buildComponents[i], ButtonActionSlot);
            uiBCSelectionSlot.gameObject.SetActive(true);
            uiBCSelectionSlot.SetSelected(buildComponents[i] == buildComponentSelected);
        }

        ResetContent();
    }

    private void ResetContent()
    {
        // Rebuilding the slot container first gives it a current size to copy onto the scroll
        // content.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformSlots);
        rectTransformContent.sizeDelta = rectTransformSlots.sizeDelta;
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);
    }

    public void RemoveNpc(Npc npc)
    {
    }

    public void ButtonActionSlot(BuildComponent item)
    {
        if (action != null)
        {
            action(item);
            // The panel closes after each pick; without a callback the click is ignored.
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
