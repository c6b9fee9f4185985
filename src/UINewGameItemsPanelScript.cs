/*
 * Shows the start items held in NpcMainManager.StartItemUnits as a pool of slot panels and
 * forwards slot edits back to NpcMainManager by slot index. ReInit grows the pool as needed, binds
 * slot i to unit i, resizes the scroll content, and refreshes the value total and its valid or
 * invalid colour. The set, count and delete methods rely on that same order, so a slot's position
 * in uiNewGameItemsSlotPanelScripts must match its unit's position in StartItemUnits.
 */
using System.Collections.Generic;
using UnityEngine;

public class UINewGameItemsPanelScript : MonoBehaviour
{
    [SerializeField] GameObject prefabUINewGameItemSlotPanel;
    [SerializeField] Transform parentUINewGameColonistSlotPanels;
    [SerializeField] RectTransform rectTransformContentItems = null;
    [SerializeField] RectTransform rectTransformItems = null;
    [SerializeField] UnityEngine.UI.ScrollRect t = null;
    [SerializeField] TMPro.TextMeshProUGUI textStartItemsValue = null;

    [SerializeField] public UIMainNewGameItemSelectPanelScript UIMainNewGameItemSelectPanelScript;

    List<UINewGameItemsSlotPanelScript> uiNewGameItemsSlotPanelScripts = new List<UINewGameItemsSlotPanelScript>();


    /// <summary>
    /// Calls ReInit first so the pool exists before the item select panel is reset. The template
    /// object is then hidden so only its clones show.
    /// </summary>
    public void Init()
    {
        this.ReInit();
        this.UIMainNewGameItemSelectPanelScript.ReInit();
        this.prefabUINewGameItemSlotPanel.gameObject.SetActive(false);
    }

    void SetAllUINewGameItemsSlotPanelScriptsActiveFalse()
    {
        foreach (UINewGameItemsSlotPanelScript uiNewGameItemsSlotPanelScript in uiNewGameItemsSlotPanelScripts)
        {
            uiNewGameItemsSlotPanelScript.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The pool only grows. With 5 slots and 3 units, slots 0–2 are shown and bound, while slots
    /// 3–4 stay hidden for reuse.
    /// </summary>
    public void ReInit()
    {
        while(uiNewGameItemsSlotPanelScripts.Count < NpcMainManager.StartItemUnits.Count)
        {
            UINewGameItemsSlotPanelScript uiNewGameItemsSlotPanelScript = UITools.CreateAndLinkPanelPrefab<UINewGameItemsSlotPanelScript>(prefabUINewGameItemSlotPanel, parentUINewGameColonistSlotPanels, uiNewGameItemsSlotPanelScripts);
            uiNewGameItemsSlotPanelScript.gameObject.SetActive(true);
        }

        this.SetAllUINewGameItemsSlotPanelScriptsActiveFalse();
        for (int i = 0; i < NpcMainManager.StartItemUnits.Count; i++)
        {
            this.uiNewGameItemsSlotPanelScripts[i].gameObject.SetActive(true);
            this.uiNewGameItemsSlotPanelScripts[i].ReInit(NpcMainManager.StartItemUnits[i]);
        }

        // The items rect is rebuilt first so its sizeDelta reflects the current slots. Copying
        // that size to the content rect and then rebuilding the content rect keeps the scroll area
        // the size of the list.
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformItems);
        rectTransformContentItems.sizeDelta = rectTransformItems.sizeDelta;
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContentItems);

        // The "0.#" format shows at most one decimal, so 12.5 of 40 reads 12.5/40 and 40.0 reads
        // 40.
        this.textStartItemsValue.text = NpcMainManager.START_ITEMS_CURRENT_VALUE.ToString("0.#") + "/" + NpcMainManager.START_ITEMS_MAX_VALUE.ToString("0.#");
        this.textStartItemsValue.color = NpcMainManager.IsStartItemsValid() ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;

        this.UIMainNewGameItemSelectPanelScript.SetNull();

        // The ready panel's enabled state is refreshed after every rebuild of the list.
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameReadyPanelScript.UpdatePanelEnabled();
    }

    /// <summary>
    /// The slot-based edits turn the slot into its list index, which matches the StartItemUnits
    /// index because ReInit binds them in order.
    /// </summary>
    public void SetItemOfItemUnit(UINewGameItemsSlotPanelScript uiNewGameItemsSlotPanelScript, ItemResource item)
    {
        int index = uiNewGameItemsSlotPanelScripts.IndexOf(uiNewGameItemsSlotPanelScript);
        NpcMainManager.ChangeStartItemItemAtIndex(index, item);
    }

    public void SetCountOfItemUnit(UINewGameItemsSlotPanelScript uiNewGameItemsSlotPanelScript, int count)
    {
        int index = uiNewGameItemsSlotPanelScripts.IndexOf(uiNewGameItemsSlotPanelScript);
        NpcMainManager.ChangeStartItemCounAtIndex(index, count);
    }

    public void DeleteStartItem(UINewGameItemsSlotPanelScript uiNewGameItemsSlotPanelScript)
    {
        int index = uiNewGameItemsSlotPanelScripts.IndexOf(uiNewGameItemsSlotPanelScript);
        NpcMainManager.DeleteStartItemAtIndex(index);
    }

    public void ButtonActionEditItem(UINewGameItemsSlotPanelScript uiNewGameItemsSlotPanelScript)
    {
        int index = uiNewGameItemsSlotPanelScripts.IndexOf(uiNewGameItemsSlotPanelScript);
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.SetAllSecondMenusNull();
        this.UIMainNewGameItemSelectPanelScript.SetActive(index);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }

    /// <summary>
    /// Takes the unit index directly, the same index ButtonActionEditItem hands to the select
    /// panel.
    /// </summary>
    public void ButtonActionSetItem(int index, ItemResource item)
    {
        NpcMainManager.ChangeStartItemItemAtIndex(index, item);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }

    public void ButtonActionAddResource()
    {
        NpcMainManager.AddNewItemUnit();

        // A vertical normalized position of 0 is the bottom end of a ScrollRect's range.
        t.verticalNormalizedPosition = 0;

        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.SetAllSecondMenusNull();
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }

}
