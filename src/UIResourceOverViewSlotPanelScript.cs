/*
 * Shows one item's sprite and count, and on hover fills the shared tooltip panel with the item's
 * title and that count. ReInit must run before the pointer enters, since the tooltip reads the
 * stored item.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
public class UIResourceOverViewSlotPanelScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] public RectTransform rectTransform;
    [SerializeField] private Image imageItem;
    [SerializeField] private TextMeshProUGUI textCount;
    [SerializeField] public UIToolTipTrigger uiToolTipTrigger = new UIToolTipTrigger();
    private Item item;
    private int count;
    private bool isPointerIn = false;
    public void ReInit(Item item, int count)
    {
        this.item = item;
        this.count = count;
        imageItem.sprite = item.PSIItem.ItemSprite;
        textCount.text = count.ToString();
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerIn = true;
        // Places the tooltip next to this slot using the trigger's offset, then fills it.
        MainManager.UIManager.UIToolTipPanelScript.SetAtPosition(rectTransform, uiToolTipTrigger.OffSet);
        MainManager.UIManager.UIToolTipPanelScript.ReInit(UIToolTipPanelScript.PANEL_MODE.ALPHA_SINGLE, item.PSIItem.Title, count.ToString(), uiToolTipTrigger.MinSizeX);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;
        // Clears the shared tooltip when the pointer leaves.
        MainManager.UIManager.UIToolTipPanelScript.ReInitNull();
    }
}
