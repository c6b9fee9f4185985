/*
 * Drives a checkbox-style control in which the mark image shows on, off or wanted states through
 * sprites and colors from MainManager.Constants, while the panel image is recolored for hover and
 * disabled states. Callers register callbacks with SetActionClick and SetActionDown and set state
 * with the SetOn methods. Pointer events and the per-frame Update feed isPointerIn and IsEnabled
 * into UpdateSelected. Mark color and panel color are set on separate paths, so writing IsEnabled
 * directly changes the panel on the next frame but leaves the mark color until a setter runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UIButtonCheckMark : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    /// <summary>
    /// IS_BORDERPX selects the lighter panel base and is tested before IS_BORDERPX_DARK, so when
    /// both are set the dark variant is never used.
    /// </summary>
    public bool IS_BORDERPX;
    public bool IS_BORDERPX_DARK;

    [SerializeField]
    public UnityEvent eventClick;
    [SerializeField]
    private Image imagePanel;
    [SerializeField]
    private Image imageMark;

    public bool IsOn;
    public bool IsEnabled = true;
    public bool IsWant;
    public bool IsWaning;

    Action<UIButtonCheckMark> actionClick;
    Action<UIButtonCheckMark> actionDown;

    /// <summary>
    /// Subtracted channel by channel from the panel color in every enabled state; an all-zero color
    /// leaves the base color as it is.
    /// </summary>
    [SerializeField]
    Color remColor = new Color();

    bool isPointerIn;
    /// <summary>
    /// When set, SetOnWant gives a mark that is not wanted the X color instead of the normal one.
    /// </summary>
    [SerializeField]
    bool isWantX;

    public void SetActionClick(Action<UIButtonCheckMark> action)
    {
        actionClick = action;
    }

    public void SetActionDown(Action<UIButtonCheckMark> action)
    {
        actionDown = action;
    }

    public void SetOn(bool isOn)
    {
        IsOn = isOn;
        imageMark.enabled = isOn;
    }

    /// <summary>
    /// Switches the sprite and color but not visibility, so a mark hidden by SetOn stays hidden.
    /// </summary>
    public void SetOnMark(bool isOn)
    {
        IsOn = isOn;
        imageMark.sprite = isOn ? MainManager.Constants.SPRITE_CHECKMARK_YES : MainManager.Constants.SPRITE_CHECKMARK_NO;
        imageMark.color = isOn ? MainManager.Constants.COLOR_CHECKMARK_NORMAL : MainManager.Constants.COLOR_CHECKMARK_X_NORMAL;
    }

    /// <summary>
    /// Shows the mark, and when the two states differ it draws the wanted state in the want color:
    /// current true and want false gives the no sprite in the want color. A disabled control
    /// overrides either color.
    /// </summary>
    public void SetFromWantBool(bool isCurrent, bool isWant)
    {
        imageMark.enabled = true;
        if (isCurrent != isWant)
        {
            SetOnMark(isWant);
            imageMark.color = MainManager.Constants.COLOR_CHECKMARK_WANT;
        }
        else
        {
            SetOnMark(isCurrent);
        }

        if (!IsEnabled)
        {
            imageMark.color = MainManager.Constants.COLOR_CHECKMARK_DISABLED;
        }
    }

    public void SetOnWant(bool isOn, bool isWant)
    {
        IsOn = isOn;
        imageMark.enabled = isOn;
        IsWant = isWant;
        // The color is chosen in this order: want, then isWantX, then normal; the disabled check
        // below overrides all three.
        imageMark.color = isWant ? MainManager.Constants.COLOR_CHECKMARK_WANT : isWantX ? MainManager.Constants.COLOR_CHECKMARK_X_NORMAL : MainManager.Constants.COLOR_CHECKMARK_NORMAL;

        if (!IsEnabled)
        {
            imageMark.color = MainManager.Constants.COLOR_CHECKMARK_DISABLED;
        }

    }

    public void SetEnabled(bool isEnabled)
    {
        IsEnabled = isEnabled;

        imageMark.color = IsEnabled ? IsWant ? MainManager.Constants.COLOR_CHECKMARK_WANT : MainManager.Constants.COLOR_CHECKMARK_NORMAL : MainManager.Constants.COLOR_CHECKMARK_DISABLED;
         
        UpdateSelected();
    }

    public void SetMarkColor(Color color)
    {
        imageMark.color = color;
    }

    /// <summary>
    /// Polls every frame so the panel color follows IsEnabled even when that field is written
    /// directly.
    /// </summary>
    void Update()
    {
        UpdateSelected();
    }

    void UpdateSelected()
    {
        if (!IsEnabled)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_20;
            return;
        }

        if (isPointerIn)
        {
            if (IS_BORDERPX)
            {
                // Unity Color arithmetic works per channel without clamping: a channel of 0.4 plus
                // 0.1 minus 0.05 gives 0.45.
                imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40 + MainManager.Constants.COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC - remColor;
            }
            else if (IS_BORDERPX_DARK)
            {
                imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_20 + MainManager.Constants.COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC - remColor;
            }
            else
            {
                imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL + MainManager.Constants.COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC - remColor;
            }
        }
        else
        {
            if (IS_BORDERPX)
            {
                imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40 - remColor;
            }
            else if (IS_BORDERPX_DARK)
            {
                imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_20 - remColor;
            }
            else
            {
                imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL - remColor;
            }
        }
    }

    /// <summary>
    /// The UnityEvent runs before the registered callback, and both are skipped while disabled.
    /// </summary>
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (eventClick != null && IsEnabled)
        {
            eventClick.Invoke();
        }

        if (actionClick != null && IsEnabled)
        {
            actionClick(this);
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

    public void OnPointerDown(PointerEventData eventData)
    {
        if (actionDown != null && IsEnabled)
        {
            actionDown(this);
        }
    }
}
