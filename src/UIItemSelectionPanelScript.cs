/*
 * Shows a popup list of items from which the player picks one. ReInit takes a callback, the items,
 * the currently selected item, and a Vector3 whose x and y place the panel and whose z sets its
 * height. Slot panels are pooled: each call hides every slot, then reuses or creates one slot per
 * item from the prefab. A slot click reaches ButtonActionSlot, which passes the item to the
 * callback and hides the popup. The close button only hides it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UIItemSelectionPanelScript : MonoBehaviour
{
    //Object
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private UIShiftHider uiShiftHider;

    /// <summary>
    /// Template for slot clones; Init hides it so only the clones show in the list.
    /// </summary>
    [SerializeField] private GameObject prefabItemSelectionSlotPanel;
    [SerializeField] private Transform contentItemSelectionSlots;
    [SerializeField] private RectTransform rectTransformSlots;
    [SerializeField] private RectTransform rectTransformContent;

    private bool isActive;
    /// <summary>
    /// Set by each ReInit and not cleared by SetNull.
    /// </summary>
    private Action<Item> action;
    /// <summary>
    /// Pool that only grows; index i shows items[i] and slots past items.Count stay hidden.
    /// </summary>
    private List<UIItemSelectionSlotPanelScript> uiItemSelectionSlotPanelScripts = new List<UIItemSelectionSlotPanelScript>();

    public void Init()
    {
        gameObject.SetActive(true);
        prefabItemSelectionSlotPanel.gameObject.SetActive(false);
    }

    public void ReInit(Action<Item> action, List<Item> items, Item itemSelected, Vector3 positionAndHeight)
    {
        if (!isActive)
        {
            isActive = true;
        }

        // Example: (100, -40, 300) anchors the panel at (100, -40) and sets its height to 300
        // while keeping its width.
        uiShiftHider.SetPosIn(positionAndHeight);
        uiShiftHider.SetActive(true);

        rectTransform.anchoredPosition = positionAndHeight;
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, positionAndHeight.z);

        this.action = action;

        // Hide every slot first so extra slots left from a longer earlier list do not stay
        // visible.
        foreach (UIItemSelectionSlotPanelScript slotScript in uiItemSelectionSlotPanelScripts)
        {
            slotScript.gameObject.SetActive(false);
        }

        for (int i = 0; i < items.Count; i++)
        {
            // The pool grows by one each time this runs, so the new slot lands at index i and the
            // lookup below finds it.
            if (i >= uiItemSelectionSlotPanelScripts.Count)
            {
                //je n'ai pas de slot pour accueillir un objet, donc je le créé, je l'ajoute a la liste
                UITools.CreateAndLinkPanelPrefab(prefabItemSelectionSlotPanel, contentItemSelectionSlots, uiItemSelectionSlotPanelScripts);
            }

            UIItemSelectionSlotPanelScript script = uiItemSelectionSlotPanelScripts[i];
            script.ReInit(items[i], ButtonActionSlot);
            script.gameObject.SetActive(true);
            // Only the entry matching itemSelected under Item's == shows the mark.
            script.SetSelected(items[i] == itemSelected);
        }

        ResetContent();
    }

    private void ResetContent()
    {
        // Rebuild the slots first so their size matches the new rows, copy that size to the
        // content rect so the scroll area fits, then rebuild the content.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformSlots);

        rectTransformContent.sizeDelta = rectTransformSlots.sizeDelta;

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);
    }

    public void RemoveNpc(Npc npc)
    {
    }

    public void ButtonActionSlot(Item item)
    {
        // With no callback set, a click does nothing and the popup stays open.
        if (action != null)
        {
            action.Invoke(item);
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
