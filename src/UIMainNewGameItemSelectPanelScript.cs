/*
 * Popup that lists resource items for choosing a starting item. SetActive stores which item slot
 * of the new-game panel is being filled, then shows the popup and rebuilds the button list.
 * Clicking a button passes its item and that stored index to
 * UINewGameItemsPanelScript.ButtonActionSetItem, then closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMainNewGameItemSelectPanelScript : MonoBehaviour
{
    [SerializeField] private GameObject prefabItemSlot;
    [SerializeField] private Transform parentItemSlots;
    [SerializeField] private RectTransform rectTransformSlots;
    [SerializeField] private RectTransform rectTransformSlotsContent;
    private int index;

    private List<UIMainSelectButtonPanelScript> uiButtons = new List<UIMainSelectButtonPanelScript>();
    private List<Item> items = new List<Item>();

    public void ReInit()
    {
        List<Item> list = ItemDataBase.GetAllResourceItemListSLExpCorpse();
        // Filtering happens only in game mode; the demo checks inside it apply only in demo mode.
        if (Settings.IS_GAMEMODE)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Equivalent to IS_DEMOMODE && IsLockedByDemo; the next line likewise is true only
                // in demo mode for the item with ID 12100.
                bool isNotInDemo = Settings.IS_DEMOMODE == false ? false : list[i].PSIItem.IsLockedByDemo;
                bool isCorpse = Settings.IS_DEMOMODE == false ? false : list[i].PSIItem.ID == 12100;

                // The cast requires every listed item to be an ItemResource.
                if (((ItemResource)list[i]).PSIResource.IsValidNewGame == false
                    || isNotInDemo == true
                    || isCorpse == true)
                {
                    // Stepping i back makes the element that shifted into position i get checked
                    // next.
                    list.RemoveAt(i--);
                    continue;
                }
            }
        }
        this.ReInit(list);
    }

    void ReInit(List<Item> items)
    {
        // Grows the button pool up to the item count and never shrinks it; spare buttons are
        // hidden by the loop below.
        while (this.uiButtons.Count < items.Count)
        {
            UITools.CreateAndLinkPanelPrefab<UIMainSelectButtonPanelScript>(this.prefabItemSlot, this.parentItemSlots, this.uiButtons);
        }

        foreach (UIMainSelectButtonPanelScript uiButton in this.uiButtons)
        {
            uiButton.gameObject.SetActive(false);
        }

        for (int i = 0; i < items.Count; i++)
        {
            this.uiButtons[i].gameObject.SetActive(true);
            this.uiButtons[i].SetObjectImage(items[i].PSIItem.ItemSprite);
            this.uiButtons[i].ReferencedObject = items[i];
            this.uiButtons[i].SetText(items[i].PSIItem.Title);
        }
        // The slot layout is rebuilt first so its height is current before it is copied to the
        // scroll content, which is then rebuilt too.
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformSlots);
        this.rectTransformSlotsContent.sizeDelta = new Vector2(this.rectTransformSlotsContent.sizeDelta.x, this.rectTransformSlots.sizeDelta.y);
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformSlotsContent);
    }

    //=================================================================
    // Buttons
    public void ButtonActionItemSlot(UIMainSelectButtonPanelScript u)
    {
        // The cast relies on ReInit having stored only resource items in ReferencedObject.
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameItemsPanelScript.ButtonActionSetItem(this.index, (ItemResource)u.ReferencedObject);
        this.SetNull();
    }

    public void ButtonActionClose()
    {
        // Same as SetNull plus a click sound.
        this.gameObject.SetActive(false);
        AudioKeys.Play("aui_ui_click00");
    }
    //=================================================================

    // Externe
    //=================================================================
    public void SetActive(int index)
    {
        this.index = index;
        this.gameObject.SetActive(true);
        this.ReInit();
    }

    public void SetNull()
    {
        this.gameObject.SetActive(false);
    }
    //=================================================================
}
