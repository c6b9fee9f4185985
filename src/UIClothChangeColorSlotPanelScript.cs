/*
 * Draws one colour swatch that belongs either to the cloth change panel or to the marker panel,
 * and reports presses to whichever owner it has. The outline shows white when selected, grey when
 * only hovered and is hidden otherwise; selection wins over hover.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class UIClothChangeColorSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public Color32 Color32;

    [SerializeField]
    private Image imageColor;
    
    [SerializeField]
    private Image imageSelected;

    public bool IsSelected;

    private UIClothChangeSelectPanelScript uiClothChangeSelectPanelScript;
    private UIAICMarkerPanelScript uiAICMarkerPanelScript;

    protected bool isPointerIn;

    /// <summary>
    /// Each overload stores only its own owner; the other owner field is left as it was.
    /// </summary>
    public void ReInit(UIClothChangeSelectPanelScript uiClothChangeSelectPanelScript, Color32 color)
    {
        this.uiClothChangeSelectPanelScript = uiClothChangeSelectPanelScript;
        this.Color32 = color;
        imageColor.color = color;

        UpdateSelected();
    }

    public void ReInit(UIAICMarkerPanelScript uiAICMarkerPanelScript, Color32 color)
    {
        this.uiAICMarkerPanelScript = uiAICMarkerPanelScript;
        this.Color32 = color;
        imageColor.color = color;

        UpdateSelected();
    }

    public void SetSelected(bool isSelected)
    {
        this.IsSelected = isSelected;
        UpdateSelected();
    }

    private void UpdateSelected()
    {
        if (IsSelected)
        {
            imageSelected.enabled = true;
            imageSelected.color = Color.white;
        }
        else
        {
            if (isPointerIn)
            {
                imageSelected.enabled = true;
                imageSelected.color = Color.grey;
            }
            else
            {
                imageSelected.enabled = false;
                imageSelected.color = Color.black;
            }
        }
    }

    /// <summary>
    /// Empty and virtual; picking happens on pointer down instead, so a press selects before the
    /// button is released.
    /// </summary>
    public virtual void OnPointerClick(PointerEventData eventData)
    {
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

    /// <summary>
    /// Notifies every owner that is set, passing this slot and its colour; the slot does not mark
    /// itself selected here.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (uiClothChangeSelectPanelScript != null)
        {
            uiClothChangeSelectPanelScript.ButtonActionColorSlot(this, Color32);
        }
        if (uiAICMarkerPanelScript != null)
        {
            uiAICMarkerPanelScript.ButtonActionColor(this, Color32);
        }
    }
}
