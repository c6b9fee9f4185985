/*
 * Drives the look and click behaviour of one menu button panel. Public flags (selected,
 * red-selected, disabled-selected, highlight, invisible, enabled, interactable) and the hover
 * state from the pointer handlers all feed one private method, UpdateSelected, which recomputes
 * the panel and text colours on every change. Each setter stores its flag and then calls
 * UpdateSelected, so flags can be set in any order and the last repaint reflects all of them. The
 * icon held in the nested ImageDisable is recoloured or given a different sprite by SetEnabled and
 * SetImageSelectedRed, separately from the panel colour. Clicks reach one of two UnityEvents only
 * while the button is enabled, interactable, not disabled-selected and visible.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIMainSelectButtonPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Style switches read by UpdateSelected. IS_BORDERPX is tested before IS_BORDERPX_DARK, so
    /// when both are true the border-pixel colours win. IS_GREY_SELECTED only affects the
    /// border-pixel selected colour, and IS_DISABLED_DARK only affects the not-enabled branch.
    /// </summary>
    public bool IS_BORDERPX;
    public bool IS_BORDERPX_DARK;
    public bool IS_DISABLED_DARK;
    public bool IS_GREY_SELECTED;

    [SerializeField]
    public UnityEvent eventClick;

    [SerializeField]
    public UnityEvent eventClickRight;

    [SerializeField]
    private Image imagePanel;

    [SerializeField]
    private Color colorFactor;

    [SerializeField]
    private UILanguageText textButton;

    [SerializeField]
    private ImageDisable imageDisable;

    [SerializeField]
    private Image imageObject;

    [SerializeField]
    private Image imageObject2;

    [SerializeField]
    private Image imageCheckMark;

    [SerializeField]
    public System.Object ReferencedObject;

    public bool IsSelected;
    public bool IsSelectedRed;
    public bool IsDisabledSelected;
    public bool IsHighLightSelected;
    public bool IsInvisible;
    public bool IsImageSelectedRed;
    /// <summary>
    /// Set by OnPointerEnter and cleared by OnPointerExit or ResetPointerIn. Only the enabled,
    /// interactable branch of UpdateSelected reads it to pick hover colours.
    /// </summary>
    private bool isPointerIn;

    /// <summary>
    /// Both start true, so a fresh button accepts clicks and uses the normal colour branches until
    /// told otherwise.
    /// </summary>
    public bool IsEnabled = true;
    public bool IsInteractable = true;

    public void SetSelected(bool isSelected)
    {
        IsSelected = isSelected;
        UpdateSelected();
    }

    public void SetInvisible(bool isInvisible)
    {
        IsInvisible = isInvisible;
        // Turning off raycasting on the panel image stops it from catching pointer events while
        // hidden, in addition to the IsInvisible guard in OnPointerClick.
        imagePanel.raycastTarget = !isInvisible;
        imageDisable.SetInvisible(isInvisible);

        UpdateSelected();
    }

    public void SetSelectedRed(bool isSelectedRed)
    {
        IsSelectedRed = isSelectedRed;
        UpdateSelected();
    }

    public void SetHightLightSelected(bool isHighLightSelected)
    {
        IsHighLightSelected = isHighLightSelected;
        UpdateSelected();
    }

    /// <summary>
    /// Recolours only the icon. When enabled, the icon is red if the flag is set, otherwise the
    /// white enabled shade chosen by SetEnabledUseWhiteDark. A disabled button gets the disabled
    /// icon colour regardless of the flag. UpdateSelected is not called, so the panel colour is
    /// untouched.
    /// </summary>
    public void SetImageSelectedRed(bool isImageSelectedRed)
    {
        IsImageSelectedRed = isImageSelectedRed;

        if (IsEnabled)
        {
            if (imageDisable.Image != null)
            {
                imageDisable.Image.color = IsImageSelectedRed ?
                    MainManager.Constants.COLOR_ICON_RED_SELECTED :
                        imageDisable.SetEnabledUseWhiteDark ? MainManager.Constants.COLOR_ICON_WHITE_ENABLED_DARK : MainManager.Constants.COLOR_ICON_WHITE_ENABLED;
            }
        }
        else
        {
            if (imageDisable.Image != null)
            {
                imageDisable.Image.color = MainManager.Constants.COLOR_ICON_WHITE_DISABLED;
            }
        }
    }

    /// <summary>
    /// Updates the icon first, then the panel. With SetDisabledIconColored the same icon is tinted
    /// by state, which replaces any red set by SetImageSelectedRed. Otherwise the sprite is swapped
    /// between SpriteEnabled and SpriteDisabled and its colour is left as it was.
    /// </summary>
    public virtual void SetEnabled(bool isEnabled)
    {
        IsEnabled = isEnabled;

        if (imageDisable.Image != null)
        {
            if (imageDisable.SetDisabledIconColored)
            {
                imageDisable.Image.color = IsEnabled ?
                    (imageDisable.SetEnabledUseWhiteDark ? MainManager.Constants.COLOR_ICON_WHITE_ENABLED_DARK : MainManager.Constants.COLOR_ICON_WHITE_ENABLED) :
                        MainManager.Constants.COLOR_ICON_WHITE_DISABLED;
            }
            else
            {
                imageDisable.Image.sprite = IsEnabled ? imageDisable.SpriteEnabled : imageDisable.SpriteDisabled;
            }
        }

        UpdateSelected();
    }

    public virtual void SetInteractable(bool isInteractable)
    {
        IsInteractable = isInteractable;
        UpdateSelected();
    }

    public void SetIsDisabledSelected(bool isDisabledSelected)
    {
        IsDisabledSelected = isDisabledSelected;
        UpdateSelected();
    }

    /// <summary>
    /// Both public wrappers only repaint from the current flags, which matters after fields were
    /// changed directly rather than through the setters.
    /// </summary>
    public void UpdateSelectedFromStart()
    {
        UpdateSelected();
    }

    public void UpdateSelectedPublic()
    {
        UpdateSelected();
    }

    /// <summary>
    /// Picks one colour per repaint by strict priority: invisible, then disabled-selected, then not
    /// enabled, then not interactable, then the normal state split by hover. Within a style,
    /// IsSelected is checked before IsSelectedRed, so with both set the normal selected colour is
    /// shown. Colours are summed with Color addition. For example, a hovered, unselected button
    /// without border styles gets COLOR_MAINMENU_BUTTON_NORMAL + COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC
    /// + colorFactor, and the same button unhovered drops the HIGHLIGHTFAC term.
    /// </summary>
    private void UpdateSelected()
    {
        if (IsInvisible)
        {
            // Fully transparent black hides the panel and text without disabling their components.
            imagePanel.color = new Color(0f, 0f, 0f, 0f);

            if (textButton != null)
            {
                textButton.SetColor(new Color(0f, 0f, 0f, 0f));
            }
        }
        else if (IsDisabledSelected)
        {

            // A disabled-selected button looks like a selected one but ignores hover. The
            // IS_BORDERPX_DARK style falls through to the plain selected colour here.
            if (IS_BORDERPX)
            {
                imagePanel.color = IS_GREY_SELECTED ? MainManager.Constants.COLOR_PANEL_DEFAULT_60 :
                    (MainManager.Constants.COLOR_MAINMENU_BUTTON_PX_SELECTED + colorFactor);
            }
            else
            {
                imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_SELECTED;
            }

            if (textButton != null)
            {
                textButton.SetColor(MainManager.Constants.COLOR_TEXT_GENERAL);
            }
        }
        else if (!IsEnabled)
        {
            // Both disabled styles use the same disabled text colour and differ only in the panel
            // colour.
            if (IS_DISABLED_DARK)
            {
                imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_10;

                if (textButton != null)
                {
                    textButton.SetColor(MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED);
                }
            }
            else
            {
                imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_DISABLED;

                if (textButton != null)
                {
                    textButton.SetColor(MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED);
                }
            }
        }
        else if (!IsInteractable)
        {
            // Every style shows its plain, unhovered colour here.
            if (IS_BORDERPX)
            {
                imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40 + colorFactor;
            }
            else if (IS_BORDERPX_DARK)
            {
                imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_25 + colorFactor;
            }
            else
            {
                imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL + colorFactor;
            }

            if (textButton != null)
            {
                textButton.SetColor(MainManager.Constants.COLOR_TEXT_GENERAL);
            }
        }
        else
        {
            // Hover adds COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC only to the unselected base colours.
            // Selected and red colours match the unhovered ones until the IsHighLightSelected step
            // below.
            if (isPointerIn)
            {
                if (IS_BORDERPX)
                {
                    if (IsSelected)
                    {
                        imagePanel.color = IS_GREY_SELECTED ? MainManager.Constants.COLOR_PANEL_DEFAULT_60 :
                            (MainManager.Constants.COLOR_MAINMENU_BUTTON_PX_SELECTED + colorFactor);
                    }
                    else if (IsSelectedRed)
                    {
                        imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_PX_SELECTED_RED + colorFactor;
                    }
                    else
                    {
                        imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40 + MainManager.Constants.COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC +
                            colorFactor;
                    }
                }
                else if (IS_BORDERPX_DARK)
                {
                    if (IsSelected)
                    {
                        imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_SELECTED + colorFactor;
                    }
                    else if (IsSelectedRed)
                    {
                        imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_SELECTED_RED + colorFactor;
                    }
                    else
                    {
                        imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_25 + MainManager.Constants.COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC +
                            colorFactor;
                    }
                }
                else
                {
                    if (IsSelected)
                    {
                        imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_SELECTED + colorFactor;
                    }
                    else if (IsSelectedRed)
                    {
                        imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_SELECTED_RED + colorFactor;
                    }
                    else
                    {
                        imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL + MainManager.Constants.COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC +
                            colorFactor;
                    }
                }

                // Only while hovered, selected or red-selected buttons receive the highlight term
                // on top of their colour. For example, a hovered selected plain button becomes
                // COLOR_MAINMENU_BUTTON_SELECTED + colorFactor +
                // COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC. Unselected buttons already got the term
                // above and are not lightened twice.
                if (IsHighLightSelected)
                {
                    if (IsSelected || IsSelectedRed)
                    {
                        imagePanel.color += MainManager.Constants.COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC;
                    }
                }

                if (textButton != null)
                {
                    textButton.SetColor(MainManager.Constants.COLOR_TEXT_GENERAL);
                }
            }
            else
            {
                if (IS_BORDERPX)
                {
                    if (IsSelected)
                    {
                        imagePanel.color = IS_GREY_SELECTED ? MainManager.Constants.COLOR_PANEL_DEFAULT_60 : 
                            (MainManager.Constants.COLOR_MAINMENU_BUTTON_PX_SELECTED + colorFactor);
                    }
                    else if (IsSelectedRed)
                    {
                        imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_PX_SELECTED_RED + colorFactor;
                    }
                    else
                    {
                        imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40 + colorFactor;
                    }
                }
                else if (IS_BORDERPX_DARK)
                {
                    if (IsSelected)
                    {
                        imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_SELECTED + colorFactor;
                    }
                    else if (IsSelectedRed)
                    {
                        imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_SELECTED_RED + colorFactor;
                    }
                    else
                    {
                        imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_25 + colorFactor;
                    }
                }
                else
                {
                    if (IsSelected)
                    {
                        imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_SELECTED + colorFactor;
                    }
                    else if (IsSelectedRed)
                    {
                        imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_SELECTED_RED + colorFactor;
                    }
                    else
                    {
                        imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL + colorFactor;
                    }
                }

                if (textButton != null)
                {
                    textButton.SetColor(MainManager.Constants.COLOR_TEXT_GENERAL);
                }
            }
        }
    }

    /// <summary>
    /// Repaints after every click, whether or not an event fired, so the colours match any flags
    /// the handlers changed.
    /// </summary>
    public virtual void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (IsEnabled && IsInteractable && !IsDisabledSelected && !IsInvisible)
        {
            // When no right-click event exists, any mouse button triggers eventClick. Otherwise
            // left goes to eventClick and every other button to eventClickRight.
            if (eventClickRight == null && eventClick != null)
            {
                eventClick.Invoke();
            }
            else if (eventData.button == UnityEngine.EventSystems.PointerEventData.InputButton.Left)
            {
                eventClick.Invoke();
            }
            else
            {
                eventClickRight.Invoke();
            }
        }

        UpdateSelected();
    }

    public void SetText(string text)
    {
        if (textButton != null)
        {
            textButton.SetText(text);
        }
    }

    public void SetKey(string key)
    {
        if (textButton != null)
        {
            textButton.SetKey(key);
        }
    }

    public void SetObjectImage(Sprite sprite)
    {
        if (imageObject != null)
        {
            imageObject.sprite = sprite;
        }
    }

    public void SetObjectImageColor(Color color)
    {
        if (imageObject != null)
        {
            imageObject.color = color;
        }
    }

    /// <summary>
    /// Turns the second image on as well as setting its sprite. SwitchObjectImage is what chooses
    /// which of the two images is visible.
    /// </summary>
    public void SetObjectImage2(Sprite sprite)
    {
        if (imageObject2 != null)
        {
            imageObject2.enabled = true;
            imageObject2.sprite = sprite;
        }
    }

    /// <summary>
    /// Shows exactly one of the two object images.
    /// </summary>
    public void SwitchObjectImage(bool firstImage)
    {
        imageObject.enabled = firstImage;
        imageObject2.enabled = !firstImage;
    }

    public void SetCheckMarkEnabled(bool isEnabled)
    {
        if (imageCheckMark != null)
        {
            imageCheckMark.enabled = isEnabled;
        }
    }

    public virtual void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {
        isPointerIn = true;
        UpdateSelected();
    }

    public virtual void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        isPointerIn = false;
        UpdateSelected();
    }

    /// <summary>
    /// Clears the hover state and repaints without waiting for an OnPointerExit event.
    /// </summary>
    public void ResetPointerIn()
    {
        isPointerIn = false;
        UpdateSelected();
    }

    [System.Serializable]
    private class ImageDisable
    {
        [SerializeField]
        public bool SetDisabledIconColored;

        [SerializeField]
        public bool SetEnabledUseWhiteDark;

        public Image Image;
        public Sprite SpriteEnabled;
        public Sprite SpriteDisabled;

        /// <summary>
        /// Hides the icon by disabling its Image component, and does nothing when no image is
        /// assigned.
        /// </summary>
        public void SetInvisible(bool isInvible)
        {
            if (Image != null)
            {
                Image.enabled = !isInvible;
            }
        }
    }
}
