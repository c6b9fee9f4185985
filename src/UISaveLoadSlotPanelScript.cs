/*
 * Drives one row of the save and load list. A row is either a save file row, set by ReInit, or a
 * world header row, set by ReInitHeader; whichever of SaveInfo and SaveDictInfo is non-null
 * decides how the later methods treat the row. UpdateSelected recomputes the panel and title
 * colors from the row kind and from the enabled, selected, hover, open and dictionary-save-mode
 * flags, and every setter and pointer event ends by calling it. Clicks go through
 * ButtonActionSelect: a header toggles its group open or closed and rebuilds the list, while a
 * file row selects its save, using the multi-selection call while left Ctrl is held. Header rows
 * sit flush left and file rows are indented.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class UISaveLoadSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Image imagePanel;
    [SerializeField]
    private Color colorFactor;
    [SerializeField]
    private TextMeshProUGUI textTitla;
    [SerializeField]
    private Image imageCloud;

    [SerializeField]
    private Image imageHeaderClosed;
    [SerializeField]
    private Image imageHeaderOpen;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonEditWorldName;

    /// <summary>
    /// Set for file rows; null for header rows and for empty slots.
    /// </summary>
    public SaveFileInfo SaveInfo;
    /// <summary>
    /// Set only for header rows. UpdateSelected and ButtonActionSelect branch on it first.
    /// </summary>
    public SaveDictInfo SaveDictInfo;
    private bool IsSelected;
    /// <summary>
    /// Starts true, so a row is clickable until SetEnabled(false) is called.
    /// </summary>
    private bool IsEnabled = true;
    /// <summary>
    /// Cached state for SetActive. It starts false, so a first SetActive(false) leaves the
    /// GameObject untouched.
    /// </summary>
    private bool IsActive;
    /// <summary>
    /// While true, clicks are ignored and the header icons and rename button stay hidden. Both
    /// ReInit overloads reset it to false, so SetDictSaveMode must be called after them.
    /// </summary>
    private bool IsDictSaveMode;

    protected bool isPointerIn;

    public void ReInit(SaveFileInfo saveInfo)
    {
        SaveDictInfo = null;

        SaveInfo = saveInfo;
        IsDictSaveMode = false;

        uiButtonEditWorldName.gameObject.SetActive(false);

        // A null save shows a grey "empty" placeholder with no cloud icon.
        if (SaveInfo == null)
        {
            textTitla.color = MainManager.Constants.COLOR_TEXT_GENERAL_EMPTY;
            textTitla.text = "empty";
            textTitla.fontStyle = FontStyles.Normal;
            textTitla.alignment = TextAlignmentOptions.Left;
            imageCloud.enabled = false;
        }
        else
        {
            textTitla.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            textTitla.text = SaveInfo.GetNameWithoutPrefix2();
            textTitla.fontStyle = FontStyles.Normal;
            textTitla.alignment = TextAlignmentOptions.Left;
            imageCloud.enabled = SaveInfo.IsCloudSync;
        }
        imageHeaderClosed.enabled = false;
        imageHeaderOpen.enabled = false;

        // File rows are indented by 15 for the panel and 23 for the text, against 0 and 8 for
        // header rows.
        imagePanel.rectTransform.offsetMin = new Vector2(15, imagePanel.rectTransform.offsetMin.y);
        textTitla.rectTransform.offsetMin = new Vector2(23, textTitla.rectTransform.offsetMin.y);

        UpdateSelected();
    }

    public void ReInitHeader(SaveDictInfo saveDictInfo)
    {
        SaveDictInfo = saveDictInfo;

        SaveInfo = null;
        IsDictSaveMode = false;

        // SaveDictInfo must be non-null here, because its fields are read without a check.
        textTitla.text = SaveDictInfo.WorldName;
        textTitla.fontStyle = FontStyles.Bold;
        textTitla.alignment = TextAlignmentOptions.Left;

        // This title color can be overwritten by the UpdateSelected call at the end, which applies
        // the enabled and dictionary-save-mode rules.
        if(SaveDictInfo.IsDictionaryOpen)
        {
            textTitla.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        }
        else
        {
            textTitla.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
        }

        imagePanel.rectTransform.offsetMin = new Vector2(0, imagePanel.rectTransform.offsetMin.y);
        textTitla.rectTransform.offsetMin = new Vector2(8, textTitla.rectTransform.offsetMin.y);

        imageCloud.enabled = false;

        imageHeaderClosed.enabled = !SaveDictInfo.IsDictionaryOpen;
        imageHeaderOpen.enabled = SaveDictInfo.IsDictionaryOpen;

        // Renaming the world is offered only on open headers.
        uiButtonEditWorldName.gameObject.SetActive(SaveDictInfo.IsDictionaryOpen);

        UpdateSelected();
    }

    public void SetEnabled(bool isEnabled)
    {
        IsEnabled = isEnabled;
        UpdateSelected();
    }

    public void SetSelected(bool isSelected)
    {
        IsSelected = isSelected;
        UpdateSelected();
    }

    /// <summary>
    /// Turning the mode off does not bring back the header icons or the rename button; a later
    /// ReInitHeader does.
    /// </summary>
    public void SetDictSaveMode(bool isDictSaveMode)
    {
        IsDictSaveMode = isDictSaveMode;

        if(isDictSaveMode == true)
        {
            imageHeaderClosed.enabled = false;
            imageHeaderOpen.enabled = false;

            uiButtonEditWorldName.gameObject.SetActive(false);
        }

        UpdateSelected();
    }

    /// <summary>
    /// Checks are nested in order of precedence. For headers, disabled wins over dictionary-save
    /// mode, which wins over open state, which wins over hover. For file rows, an empty slot wins
    /// over disabled, which wins over hover. For example, an enabled closed header under the
    /// pointer gets COLOR_PANEL_DEFAULT_35, and an enabled selected file row gets the selected
    /// color whether it is hovered or not.
    /// </summary>
    public void UpdateSelected()
    {
        if (SaveDictInfo != null)
        {
            if (IsEnabled == false)
            {
                imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_15;

                if (textTitla != null)
                {
                    textTitla.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
                }
            }
            else
            {
                if (IsDictSaveMode)
                {
                    imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_30;

                    if (textTitla != null)
                    {
                        textTitla.color = MainManager.Constants.COLOR_TEXT_GENERAL;
                    }
                }
                else
                { 
                    if (SaveDictInfo.IsDictionaryOpen)
                    {
                        imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_50;

                        if (textTitla != null)
                        {
                            textTitla.color = MainManager.Constants.COLOR_TEXT_GENERAL;
                        }
                    }
                    else
                    {
                        if (isPointerIn == true)
                        {
                            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_35;

                            if (textTitla != null)
                            {
                                textTitla.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
                            }
                        }
                        else
                        {
                            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_30;

                            if (textTitla != null)
                            {
                                textTitla.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            if (SaveInfo == null)
            {
                imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_15;

                if (textTitla != null)
                {
                    textTitla.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
                }
            }
            else
            {
                if (IsEnabled == false)
                {
                    imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_15;

                    if (textTitla != null)
                    {
                        textTitla.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
                    }
                }
                else
                {
                    if (isPointerIn == true)
                    {
                        imagePanel.color = IsSelected ? MainManager.Constants.COLOR_MAINMENU_BUTTON_PX_SELECTED : MainManager.Constants.COLOR_PANEL_DEFAULT_50;

                        if (textTitla != null)
                        {
                            textTitla.color = MainManager.Constants.COLOR_TEXT_GENERAL;
                        }
                    }
                    else
                    {
                        imagePanel.color = IsSelected ? MainManager.Constants.COLOR_MAINMENU_BUTTON_PX_SELECTED : MainManager.Constants.COLOR_PANEL_DEFAULT_40;

                        if (textTitla != null)
                        {
                            textTitla.color = MainManager.Constants.COLOR_TEXT_GENERAL;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// For headers, the toggle request goes to the multi-selection variant when a multi-selection
    /// exists. The whole slot list is rebuilt afterwards. The click sound is chosen from
    /// IsDictionaryOpen as read after the request: open plays the normal click and closed plays the
    /// deep one.
    /// </summary>
    public void ButtonActionSelect()
    {
        if (SaveDictInfo != null)
        {
            if(SaveAndLoadManager.IsMultiSaveSelected())
            {
                SaveAndLoadManager.SetSaveFileDictOpenFromUIMulti(SaveDictInfo, !SaveDictInfo.IsDictionaryOpen);
            }
            else
            {
                SaveAndLoadManager.SetSaveFileDictOpenFromUI(SaveDictInfo, !SaveDictInfo.IsDictionaryOpen);
            }            

            MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ReInitSaveLoadSlots();

            UpdateSelected();

            if(SaveDictInfo.IsDictionaryOpen)
            {
                AudioKeys.Play("aui_ui_click00");
            }
            else
            {
                AudioKeys.Play("aui_ui_click00_deep");
            }
            
        }
        else
        {
            // Holding left Ctrl routes the file to the multi-selection call instead of the
            // single-selection call.
            if (MainInputManager.IS_LCTRL_PRESSED_ALWAYS)
            {
                SaveAndLoadManager.SelectMultiSaveFile(SaveInfo);
                UpdateSelected();
                AudioKeys.Play("aui_ui_click00");
            }
            else
            {
                SaveAndLoadManager.SelectSaveFile(SaveInfo);
                UpdateSelected();
                AudioKeys.Play("aui_ui_click00");
            }
        }
    }

    /// <summary>
    /// First registers the group for renaming with SaveAndLoadManager, then opens the rename
    /// dialog, whose first action runs the rename and whose second action is null.
    /// </summary>
    public void ButtonActionEditWorldName()
    {
        if (SaveDictInfo == null) return;

        SaveAndLoadManager.SetUpCurrentSaveDictRename(SaveDictInfo);
        MainManager.UIManager.UIMainSurePanelScript.ReInitRenameWorld(LanguageManager.GetEntry("ui_main_sure_menu_info_rename_world_msg"), new System.Action[] { SureActionChangeWorldNameSaveFile, null });
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Runs the rename prepared in ButtonActionEditWorldName, then rebuilds the list and resets the
    /// save-mode buttons.
    /// </summary>
    public void SureActionChangeWorldNameSaveFile()
    {
        SaveAndLoadManager.TryExecuteRenameWorld();

        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ReInitSaveLoadSlots();
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ResetButtonsSaveMode();
    }

    /// <summary>
    /// Clicks are ignored on disabled rows and in dictionary-save mode.
    /// </summary>
    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (IsEnabled == true && IsDictSaveMode == false)
        {
            ButtonActionSelect();
        }
    }

    /// <summary>
    /// Hovering only changes the colors, through UpdateSelected.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerIn = true; ;
        UpdateSelected();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;
        UpdateSelected();
    }

    /// <summary>
    /// Sets the cloud icon directly, without changing SaveInfo.
    /// </summary>
    public void SetCloudSave(bool isCloud)
    {
        imageCloud.enabled = isCloud;
    }
    
    /// <summary>
    /// Repeated calls with the same value return early, by comparison with the cached IsActive.
    /// </summary>
    public void SetActive(bool isActive)
    {
        if (isActive == IsActive) return;

        IsActive = isActive;
        gameObject.SetActive(isActive);
    }

}
