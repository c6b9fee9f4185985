/*
 * Shows one plant in the plant-zone menu list with its sprite, title and a selection mark.
 * Hovering lightens the panel background; a left click selects the plant through the plants panel
 * and closes the item info panel, while any other mouse button opens the info panel for this
 * plant.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class UIZoneMenuPlantSlotPanelScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public ItemTerrainPlant ItemTerrainPlant;

    [SerializeField]
    Image imageItem;

    [SerializeField]
    Image imageMark;

    [SerializeField]
    TextMeshProUGUI textPlantTitle;

    [SerializeField]
    Image imagePanel;


    /// <summary>
    /// Set by the pointer enter and exit events; UpdateSelected colours the panel from this, not
    /// from the selection mark.
    /// </summary>
    bool isPointerIn;


    /// <summary>
    /// The selection mark is fixed here; only the background colour changes afterwards, on hover.
    /// </summary>
    public void ReInit(ItemTerrainPlant item, bool isSelected)
    {
        ItemTerrainPlant = item;

        imageItem.sprite = item.PSIItem.ItemSprite;
        imageMark.enabled = isSelected;
        textPlantTitle.text = item.PSIItem.Title;

        UpdateSelected();
    }

    void UpdateSelected()
    {
        if (isPointerIn)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_50;
        }
        else
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        }
    }


    public virtual void OnPointerClick(PointerEventData eventData)
    {
        // Every button other than left, such as right or middle, opens the info panel.
        if(eventData.button == PointerEventData.InputButton.Left)
        {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuPlantsPanelScript.ButtonActionSelect(ItemTerrainPlant);

            MainManager.UIManager.UIItemInfoPanelScript.SetNull();
        }
        else
        {
            MainManager.UIManager.UIItemInfoPanelScript.ReInit(ItemTerrainPlant, UIManager.POSITION_PLANTZONEMENU_OUT);

            AudioKeys.Play("aui_ui_click00_deep");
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
