/*
 * Shows a creature's attribute entries as a scrolling list with one slot panel per combined entry,
 * reusing the same pooled slot panels on every refresh. ReInit also makes the panel visible, while
 * ReInitPanel only refreshes its contents. Both go through ReCreate, which gets the combined
 * entries, adds slots to the pool when there are more entries than slots, and fills the first
 * slots in order. Slot visibility is reset only when the entry count differs from the previous
 * refresh. Finally the layout is rebuilt and the scroll content is sized to the slot container's
 * height.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICreatureATOverviewPanelScript : MonoBehaviour
{

    [SerializeField] private GameObject prefabAttSlotPanel = default;
    [SerializeField] private Transform parentAttSlotPanel = default;
    [SerializeField] private RectTransform rectTransformAttSlots = default;
    [SerializeField] private RectTransform rectTransformContent = default;
    [SerializeField] private RectTransform rectTransformThis = default;

    /// <summary>
    /// Entry count from the previous ReCreate, starting at 0; it is compared with the new count to
    /// decide whether slots must be hidden and shown again.
    /// </summary>
    private int lastCount;
    private List<UICreatureATOverviewSlotPanelScript> uiSlotsAtt = new List<UICreatureATOverviewSlotPanelScript>();



    public void ReInit(CreatureAttributeController npcAttributeController)
    {
        gameObject.SetActive(true);
        ReCreate(npcAttributeController);
    }

    public void ReInitPanel(CreatureAttributeController npcAttributeController)
    {
        ReCreate(npcAttributeController);
    }

    private void ReCreate(CreatureAttributeController npcAttributeController)
    {
        List<NpcAttributeManager.NpcAttributeInfoStruct> infos = NpcAttributeManager.GetMsgsOfAllNpcAttributeInfosCombined(npcAttributeController.NpcAttributeInfos, npcAttributeController.Creature is Animal);

        // When the count is unchanged, the same first slots are already active, so only their
        // contents are refreshed. Going from 5 entries to 3 hides every slot and re-shows slots 0
        // to 2; going from 3 to 3 toggles nothing.
        bool isCountChanged = infos.Count != lastCount;
        lastCount = infos.Count;

        if (isCountChanged)
        {
            foreach (UICreatureATOverviewSlotPanelScript slot in uiSlotsAtt)
            {
                slot.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < infos.Count; i++)
        {
            UICreatureATOverviewSlotPanelScript slot;
            // The pool never shrinks, and i rises by one per entry, so a pool size equal to i
            // means slot i does not exist yet and exactly one new slot is created.
            if (uiSlotsAtt.Count == i)
            {
                slot = UITools.CreateAndLinkPanelPrefab(prefabAttSlotPanel, parentAttSlotPanel, uiSlotsAtt);
                // The tooltip callback is attached once, when the slot is created, so reused slots
                // keep it.
                slot.UIToolTipListener.SetOutFuncs(slot.ToolTipFunc, null);
            }
            else
            {
                slot = uiSlotsAtt[i];
            }

            if (isCountChanged) slot.gameObject.SetActive(true);

            slot.ReInit(infos[i].SpriteImage, infos[i].Num, infos[i].Msg, infos[i].AttMod);
        }

        // The slot container is rebuilt first so its height is final, that height is copied to the
        // content rect, and then the content is rebuilt with its new size.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformAttSlots);
        rectTransformContent.sizeDelta = new Vector2(rectTransformContent.sizeDelta.x, rectTransformAttSlots.sizeDelta.y);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);
    }

    public void ButtonActionClose()
    {
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void SetNull()
    {
        gameObject.SetActive(false);
    }
}
