/*
 * Draws one row of a dropdown panel: it shows its item's label, swaps a circle for a mark when
 * selected and tints its background while hovered. The owning menu binds the row through ReInit. A
 * click hands the row back to UIDropDownMenu.ButtonActionItem, which moves the selection and
 * closes the menu.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class UIDropDownMenuItem : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField]
	private Image imagePanel;

	[SerializeField]
	public TextMeshProUGUI textButton;

    [SerializeField]
    private Image imageCircle;

    [SerializeField]
    private Image imageMark;

	/// <summary>
	/// The owning menu, set in ReInit; a click before ReInit has no menu to call.
	/// </summary>
	UIDropDownMenu uiDropDownMenu;

	public UIDropDownMenu.UIDropDownItem uiDropDownItem;

	public bool IsSelected;

	bool isPointerIn;

	public void ReInit(UIDropDownMenu uiDropDownMenu, UIDropDownMenu.UIDropDownItem uiDropDownItem)
	{
		this.uiDropDownMenu = uiDropDownMenu;
		this.uiDropDownItem = uiDropDownItem;
		textButton.SetText(uiDropDownItem.Msg);
		SetSelected(uiDropDownItem.IsSelected);
	}

	/// <summary>
	/// Only toggles the circle and mark images; the background colour follows hover, not selection.
	/// </summary>
	public void SetSelected(bool isSelected)
	{
		IsSelected = isSelected;
        imageCircle.enabled = !isSelected;
        imageMark.enabled = isSelected;

    }

    /// <summary>
    /// The text colour is the same in both states; only the background switches between the
    /// highlight and the general background colour.
    /// </summary>
    void UpdateSelected()
    {
        if (isPointerIn)
        {
            {
                imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL + MainManager.Constants.COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC;
            }
            if (textButton != null)
            {
                textButton.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            }
        }
        else
        {
            imagePanel.color = MainManager.Constants.COLOR_BACKGROUND_GENERAL;
            if (textButton != null)
            {
                textButton.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            }
        }
    }

    /// <summary>
    /// The menu closes the panel inside ButtonActionItem, which clears hover on every row through
    /// SetNull before this repaint.
    /// </summary>
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        uiDropDownMenu.ButtonActionItem(this); 
        UpdateSelected();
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
	/// Called by the menu when it closes so the row drops its hover highlight.
	/// </summary>
	public void SetNull()
	{
		isPointerIn = false;
		UpdateSelected();
	}
}
