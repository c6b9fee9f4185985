/*
 * Runs a dropdown: a button that opens a panel of pooled item rows, marks one row as selected and
 * reports the chosen index through a callback. ReInit must run first, because it grows the pool,
 * fills rows from a UIDropDownItem list and sizes the panel. A click on the button opens or closes
 * the panel, and a click on a row comes back through ButtonActionItem. Open menus sit in a shared
 * static list, which MouseCheck walks to close each open menu whose pointer flag is off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class UIDropDownMenu : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{

	/// <summary>
	/// Picks the border-style colour set in UpdateSelected when no custom colour is in use.
	/// </summary>
	public bool IS_BORDERPX;

	[SerializeField]
	private Image imagePanel;

	[SerializeField]
	public TextMeshProUGUI textButton;



	[SerializeField]
	private Image imageArrow;

	[SerializeField]
	private RectTransform rectTransformItemPanel;

	[SerializeField]
	private RectTransform rectTransformItemContent;

	[SerializeField]
	private GameObject prefabDropDownItem;

	[SerializeField]
	private Transform parentDropDownItem;

	/// <summary>
	/// Pool of row components; it only grows, and rows past the current item count are kept but
	/// hidden.
	/// </summary>
	List<UIDropDownMenuItem> uiDropDownItems = new List<UIDropDownMenuItem>();

    public bool IsUseCustomColor;
    public Color ColorPanelCustom = Color.black;
    public Color ColorPanelCustomHighLight = Color.black;

    /// <summary>
    /// Read by UpdateSelected to choose the selected colour; this class never writes it.
    /// </summary>
    public bool IsSelected;

	/// <summary>
	/// When set, a disabled dropdown still shows its custom panel colour and the normal text and
	/// arrow colours instead of the disabled look.
	/// </summary>
	public bool IsDisableShowCustomColor;

	public bool IsEnabled = true;

    public bool IsMenuOpen;

	/// <summary>
	/// Receives the chosen row index in ButtonActionItem; it is set by ReInit, so ReInit must run
	/// before any row is clicked.
	/// </summary>
	Action<int> action;

	Action actionOpenDropDown;

	Action actionCloseDropDown;

	/// <summary>
	/// True while the pointer is over the button; MouseCheck uses it to decide which open menus to
	/// close.
	/// </summary>
	bool isPointerIn;

	/// <summary>
	/// Extra height added below the laid-out items when the panel is sized.
	/// </summary>
	[SerializeField]
	float yPlus = 15f;

	/// <summary>
	/// Shared buffer returned by CreateList; each call clears and refills it, so a caller holding
	/// an earlier result sees it change.
	/// </summary>
	static List<UIDropDownItem> ul = new List<UIDropDownItem>();

	/// <summary>
	/// Every menu that is currently open; OpenMenu adds to it and CloseMenu removes from it.
	/// </summary>
	public static List<UIDropDownMenu> UIDropDownMenus = new List<UIDropDownMenu>();

	/// <summary>
	/// Grows the pool to one row per item, hides and deselects every row, then shows and fills the
	/// first items.Count rows and marks indexSelected. With 5 pooled rows and 3 items, rows 0 to 2
	/// are shown and rows 3 and 4 stay hidden. indexSelected must be a valid index into items,
	/// since the button label is read from that row.
	/// </summary>
	public void ReInit(int indexSelected, Action<int> action, List<UIDropDownItem> items)
	{
		this.action = action;

		// The loop relies on CreateAndLinkPanelPrefab adding the new row to uiDropDownItems in
		// order to end.
		while (uiDropDownItems.Count < items.Count)
		{
			UITools.CreateAndLinkPanelPrefab(prefabDropDownItem, parentDropDownItem, uiDropDownItems);
		}
		SetAllItemsActiveFalse();
		SetAllItemsSelectedFalse();
		for (int i = 0; i < items.Count; i++)
		{
			uiDropDownItems[i].gameObject.SetActive(true);
			// The row's ReInit applies the item's own IsSelected flag, which the next line then
			// overrides.
			uiDropDownItems[i].ReInit(this, items[i]);
			uiDropDownItems[i].SetSelected(i == indexSelected);
        }
		textButton.SetText(uiDropDownItems[indexSelected].uiDropDownItem.Msg);
		Resize();
	}

	public void SetActionDropDownOpen(Action actionOpenDropDown)
	{
		this.actionOpenDropDown = actionOpenDropDown;
	}
	public void SetActionDropDownClose(Action actionCloseDropDown)
	{
		this.actionCloseDropDown = actionCloseDropDown;
	}

	/// <summary>
	/// Rebuilds the item layout first so its height is current, then sets the panel height to that
	/// height plus yPlus. For example, content 120 high gives a panel 135 high with the default 15.
	/// The panel is rebuilt again so its children follow the new size.
	/// </summary>
	void Resize()
	{
		LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformItemContent);
		float ySize = rectTransformItemContent.sizeDelta.y + yPlus;
        rectTransformItemPanel.sizeDelta = new Vector2(rectTransformItemPanel.sizeDelta.x, ySize);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformItemPanel);
	}

	void SetAllItemsActiveFalse()
	{
		foreach (var ui in uiDropDownItems)
		{
            ui.gameObject.SetActive(false);
		}
	}

	void SetAllItemsSelectedFalse()
	{
		foreach (var ui in uiDropDownItems)
		{
            ui.SetSelected(false);
		}
	}

    /// <summary>
    /// Stores the custom colours and repaints at once.
    /// </summary>
    public void SetCustomColors(bool isCostum, Color color, Color colorH)
    {
        IsUseCustomColor = isCostum;
        ColorPanelCustom = color;
        ColorPanelCustomHighLight = colorH;
        UpdateSelected();
    }

    /// <summary>
    /// Repaints the button panel and text from three states checked in order: disabled, hovered,
    /// then normal. In the hovered and normal states a custom colour wins over the border style,
    /// which wins over the default button colours. Hovering adds COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC
    /// to the base colour only when the button is not selected.
    /// </summary>
    void UpdateSelected()
    {
		if (!IsEnabled)
		{
            imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_DISABLED;
            if (textButton != null)
			{
                textButton.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            }
			// The disabled look is applied first, then partly overwritten when custom colours
			// should still show.
			if (IsDisableShowCustomColor)
			{
                if (IsUseCustomColor)
                {
                    if (IsSelected)
                    {
                        imagePanel.color = ColorPanelCustom;
                    }
                    else
                    {
                        imagePanel.color = ColorPanelCustom;
                    }
                }
                if (textButton != null)
                {
                    textButton.color = MainManager.Constants.COLOR_TEXT_GENERAL;
                }
                if (imageArrow != null)
                {
                    imageArrow.color = MainManager.Constants.COLOR_TEXT_GENERAL;
                }
            }

        }
		else if (isPointerIn)
		{
            if (IsUseCustomColor)
            {
                if (IsSelected)
                {
                    imagePanel.color = ColorPanelCustomHighLight;
                }
                else
                {
                    imagePanel.color = ColorPanelCustomHighLight;
                }
            }
            else if (IS_BORDERPX)
			{
                if (IsSelected)
                {
                    imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_SELECTED;
                }
                else
                {
                    imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40 + MainManager.Constants.COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC;
                }
            }
            else
            {
                if (IsSelected)
                {
                    imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_SELECTED;
                }
                else
                {
                    imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL + MainManager.Constants.COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC;
                }
            }
            if (textButton != null)
			{
                textButton.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            }
        }
		else
		{
            if (IsUseCustomColor)
            {
                if (IsSelected)
                {
                    imagePanel.color = ColorPanelCustom;
                }
                else
                {
                    imagePanel.color = ColorPanelCustom;
                }
            }
            else if (IS_BORDERPX)
			{
                if (IsSelected)
                {
                    imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_SELECTED;
                }
                else
                {
                    imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
                }
            }
            else
            {
                if (IsSelected)
                {
                    imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_SELECTED;
                }
                else
                {
                    imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL;
                }
            }
            if (textButton != null)
			{
                textButton.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            }
		}
    }

	/// <summary>
	/// Called by a row when it is clicked. It moves the selection mark to that row, updates the
	/// button label, reports the row's place in the pool through the callback and closes the panel.
	/// That place matches the item index passed to ReInit.
	/// </summary>
	public void ButtonActionItem(UIDropDownMenuItem u)
	{
		SetAllItemsSelectedFalse();
		u.SetSelected(true);
		int index = uiDropDownItems.IndexOf(u);
		textButton.SetText(u.uiDropDownItem.Msg);
        action.Invoke(index);
		CloseMenu();

		AudioKeys.Play("aui_ui_dropdownselect00");
	}

	/// <summary>
	/// Sets the selection without invoking the callback; index must lie inside the pool.
	/// </summary>
	public void SetSelectedOnIndex(int index)
	{
		SetAllItemsSelectedFalse();
		var ded = uiDropDownItems[index];
		ded.SetSelected(true);
		textButton.SetText(ded.uiDropDownItem.Msg);
	}

	/// <summary>
	/// Returns the index of the first selected row, or -1 when none is marked.
	/// </summary>
	public int GetSelectedIndex()
	{
		for (int i = 0; i < uiDropDownItems.Count; i++)
		{
			if (uiDropDownItems[i].IsSelected)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Counts pooled rows, which can exceed the items given to the latest ReInit because the pool
	/// never shrinks.
	/// </summary>
	public int GetItemsCount()
	{
		return uiDropDownItems.Count;
	}

    /// <summary>
    /// Only when enabled does a click toggle the panel and fire the matching open or close
    /// callback; the button is repainted either way.
    /// </summary>
    public virtual void OnPointerClick(PointerEventData eventData)
    {
		if (IsEnabled)
        {
			if (!IsMenuOpen)
			{
				OpenMenu();
				if (actionOpenDropDown != null)
				{
					actionOpenDropDown();
				}
			}
			else
			{
				CloseMenu();
				if (actionCloseDropDown != null)
				{
					actionCloseDropDown();
				}
			}
		}
		UpdateSelected();
    }

	/// <summary>
	/// Disabling also closes the panel. The arrow colour is set here, then UpdateSelected may
	/// override it when IsDisableShowCustomColor is on.
	/// </summary>
	public void SetEnabled(bool isEnabled)
	{
		IsEnabled = isEnabled;
		CloseMenu();
		if (imageArrow != null)
		{
            imageArrow.color = isEnabled ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
        }
		UpdateSelected();
    }

	/// <summary>
	/// Only stores the flag; it takes effect on the next repaint.
	/// </summary>
	public void SetDisabledCustomColor(bool isDisabledShowCustomColor)
	{
		this.IsDisableShowCustomColor = isDisabledShowCustomColor;
	}

    /// <summary>
    /// Registers the menu so MouseCheck can close it, shows the panel and sizes it once it is
    /// active.
    /// </summary>
    void OpenMenu()
    {
        IsMenuOpen = true; 
        RegisterUIDropDownMenu(this);
        rectTransformItemPanel.gameObject.SetActive(true);
        AudioKeys.Play("aui_ui_dropdownopen00");
        Resize();
    }

    /// <summary>
    /// Clears hover on every row so a reopened panel shows no highlight, then hides the panel. On a
    /// closed menu the removal from the shared list does nothing.
    /// </summary>
    public void CloseMenu()
    {
        IsMenuOpen = false;
        UnRegisterUIDropDownMenu(this);
        foreach (var ud in uiDropDownItems)
        {
            ud.SetNull();
        }
        rectTransformItemPanel.gameObject.SetActive(false);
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
    /// Builds entries with only Msg set, in the order given.
    /// </summary>
    public static List<UIDropDownItem> CreateList(params string[] msgs)
	{
		ul.Clear();
		for (int i = 0; i < msgs.Length; i++)
		{
			UIDropDownItem udi = new UIDropDownItem();
			udi.Msg = msgs[i];
			ul.Add(udi);
		}
		return ul;
	}

	/// <summary>
	/// Keeps a menu from being listed twice.
	/// </summary>
	public void RegisterUIDropDownMenu(UIDropDownMenu uiDropDownMenu)
	{
		if (!UIDropDownMenus.Contains(uiDropDownMenu))
		{
			UIDropDownMenus.Add(uiDropDownMenu);
		}
	}
	public void UnRegisterUIDropDownMenu(UIDropDownMenu uiDropDownMenu)
	{
		UIDropDownMenus.Remove(uiDropDownMenu);
	}

	/// <summary>
	/// CloseMenu removes the menu from the list, so i steps back to revisit the slot the next menu
	/// shifted into. With menus A and B open and neither hovered, A closes at i=0, i goes back to
	/// 0, then B closes.
	/// </summary>
	public static void MouseCheck()
	{
		for (int i = 0; i < UIDropDownMenus.Count; i++)
		{
			if (!UIDropDownMenus[i].isPointerIn)
			{
				UIDropDownMenus[i].CloseMenu();
				i--;
			}
		}
	}

	/// <summary>
	/// Data for one row: the label, an initial selected flag read by the row's ReInit, and an
	/// object the caller can attach.
	/// </summary>
	public class UIDropDownItem
	{
		public string Msg;
		public bool IsSelected;
		public object ReferencedObject;
    }
}
