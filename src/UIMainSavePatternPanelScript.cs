/*
 * Drives a panel that saves, loads and deletes named patterns of four kinds, each kept in its own
 * SaveAndLoadManager list. ReInit(mode, type) sets the labels and clears the shared selection
 * state in SaveAndLoadManager. It then rebuilds the slot rows and the button states. Slot clicks
 * come back through ButtonActionSelectPattern or ButtonActionSelectPatternMulti, which write the
 * chosen index and name into SaveAndLoadManager. ReInitButtonsSave reads that shared state to
 * enable the save/load and delete buttons. Init should run before the first ReInit so the prefab
 * templates are hidden, and saving, loading or closing hides the panel again through SetNull.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class UIMainSavePatternPanelScript : MonoBehaviour
{
    /// <summary>
    /// SAVE lets the user type a name and write the pattern; LOAD disables the input field, so a
    /// pattern can only be picked from the slot list.
    /// </summary>
    public enum MODE
    {
        SAVE = 0,
        LOAD,
    }
    /// <summary>
    /// Chooses which SaveAndLoadManager list and which Save, Load and Delete calls every action
    /// uses. ButtonActionSelectPatternMulti maps it to PATTERN_TYPE, where STARTITEMS becomes
    /// START_ITEMS and ANIMAL_SINGLE becomes ANIMALS_SINGLE.
    /// </summary>
    public enum TYPE
    {
        COLONISTS = 0,
        STARTITEMS,
        COLONIST_SINGLE,
        ANIMAL_SINGLE,
    }

    /// <summary>
    /// Shows and hides the panel: every ReInit path turns it on and SetNull turns it off.
    /// </summary>
    [SerializeField]
    private UIShiftHider uiShiftHider;

    [SerializeField]
    private RectTransform rectTransform;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonSelectSaveLoad;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonSelectDelete;

    [SerializeField]
    private UILanguageText textTitle;

    [SerializeField]
    private UIInputField inputFieldMsg;

    [SerializeField]
    private TextMeshProUGUI textInvalidFileName;

    /// <summary>
    /// Template cloned by ReInitSaveSlots; Init deactivates it so the template itself never appears
    /// as a slot.
    /// </summary>
    [SerializeField]
    private GameObject prefabUIMainSavePatternSlotPanel;

    [SerializeField]
    private Transform parentUIMainSavePatternSlotPanels;

    /// <summary>
    /// Layout container whose height is copied into rectTransformSlotsContent after a forced
    /// rebuild.
    /// </summary>
    [SerializeField]
    private RectTransform rectTransformSlots;

    [SerializeField]
    private RectTransform rectTransformSlotsContent;

    /// <summary>
    /// Only deactivated in Init; the uiSlotsStartItemUnits list is hidden and deselected together
    /// with the main slot pool.
    /// </summary>
    [SerializeField]
    private GameObject prefabUISlotStartItems;

    public MODE Mode = MODE.SAVE;

    public TYPE Type = TYPE.COLONISTS;

    private bool isActive = false;
    private bool isOverwrite = false;

    /// <summary>
    /// Pool of slot rows that only grows. Row i always shows pattern i of the current type's list,
    /// so a row's IndexOf here equals the pattern index stored in
    /// SaveAndLoadManager.CurrentSavePatternIndex.
    /// </summary>
    private List<UIMainSavePatternSlotPanelScript> uiMainSavePatternSlotPanelScripts = new List<UIMainSavePatternSlotPanelScript>();

    private List<UIMainSavePatternSlotPanelScript> uiSlotsStartItemUnits = new List<UIMainSavePatternSlotPanelScript>();


    /// <summary>
    /// The GameObject is made active, and SetNull then hides the panel through uiShiftHider, so the
    /// panel starts hidden by the shift hider rather than by deactivation.
    /// </summary>
    public void Init()
    {
        gameObject.SetActive(true);

        prefabUIMainSavePatternSlotPanel.gameObject.SetActive(false);
        prefabUISlotStartItems.gameObject.SetActive(false);

        SetNull();
    }

    /// <summary>
    /// Only the block matching Type runs. It grows the pool to at least the list size, hides every
    /// row and then shows and fills the first N. Example: 5 pooled rows and 3 patterns create
    /// nothing; rows 0–2 are shown and rows 3–4 stay hidden.
    /// </summary>
    public void ReInitSaveSlots()
    {
        if (Type == TYPE.COLONISTS)
        {
            while (uiMainSavePatternSlotPanelScripts.Count < SaveAndLoadManager.SavePatternsColonists.Count)
            {
                UITools.CreateAndLinkPanelPrefab(prefabUIMainSavePatternSlotPanel, parentUIMainSavePatternSlotPanels, uiMainSavePatternSlotPanelScripts);
            }

            SetAllSavePatternSlotsActiveFalse();
            for (int i = 0; i < SaveAndLoadManager.SavePatternsColonists.Count; i++)
            {
                uiMainSavePatternSlotPanelScripts[i].gameObject.SetActive(true);
                uiMainSavePatternSlotPanelScripts[i].ReInit(SaveAndLoadManager.SavePatternsColonists[i], SaveAndLoadManager.SavePatternsColonists[i].Name, SaveAndLoadManager.SavePatternsColonists[i].IsCloudSync);
            }
        }

        if (Type == TYPE.STARTITEMS)
        {
            while (uiMainSavePatternSlotPanelScripts.Count < SaveAndLoadManager.SavePatternsStartItems.Count)
            {
                UITools.CreateAndLinkPanelPrefab(prefabUIMainSavePatternSlotPanel, parentUIMainSavePatternSlotPanels, uiMainSavePatternSlotPanelScripts);
            }

            SetAllSavePatternSlotsActiveFalse();
            for (int i = 0; i < SaveAndLoadManager.SavePatternsStartItems.Count; i++)
            {
                uiMainSavePatternSlotPanelScripts[i].gameObject.SetActive(true);
                uiMainSavePatternSlotPanelScripts[i].ReInit(SaveAndLoadManager.SavePatternsStartItems[i], SaveAndLoadManager.SavePatternsStartItems[i].Name, SaveAndLoadManager.SavePatternsStartItems[i].IsCloudSync);
            }
        }

        if (Type == TYPE.COLONIST_SINGLE)
        {
            while (uiMainSavePatternSlotPanelScripts.Count < SaveAndLoadManager.SavePatternsColonistSingle.Count)
            {
                UITools.CreateAndLinkPanelPrefab(prefabUIMainSavePatternSlotPanel, parentUIMainSavePatternSlotPanels, uiMainSavePatternSlotPanelScripts);
            }

            SetAllSavePatternSlotsActiveFalse();
            for (int i = 0; i < SaveAndLoadManager.SavePatternsColonistSingle.Count; i++)
            {
                uiMainSavePatternSlotPanelScripts[i].gameObject.SetActive(true);
                uiMainSavePatternSlotPanelScripts[i].ReInit(SaveAndLoadManager.SavePatternsColonistSingle[i], SaveAndLoadManager.SavePatternsColonistSingle[i].Name, SaveAndLoadManager.SavePatternsColonistSingle[i].IsCloudSync);
            }
        }

        if (Type == TYPE.ANIMAL_SINGLE)
        {
            while (uiMainSavePatternSlotPanelScripts.Count < SaveAndLoadManager.SavePatternsAnimalSingle.Count)
            {
                UITools.CreateAndLinkPanelPrefab(prefabUIMainSavePatternSlotPanel, parentUIMainSavePatternSlotPanels, uiMainSavePatternSlotPanelScripts);
            }

            SetAllSavePatternSlotsActiveFalse();
            for (int i = 0; i < SaveAndLoadManager.SavePatternsAnimalSingle.Count; i++)
            {
                uiMainSavePatternSlotPanelScripts[i].gameObject.SetActive(true);
                uiMainSavePatternSlotPanelScripts[i].ReInit(SaveAndLoadManager.SavePatternsAnimalSingle[i], SaveAndLoadManager.SavePatternsAnimalSingle[i].Name, SaveAndLoadManager.SavePatternsAnimalSingle[i].IsCloudSync);
            }
        }

        // Every rebuild also shows the panel.
        uiShiftHider.SetActive(true);

        // Forces the layout to recompute now, so the sizeDelta read on the next line is the new
        // height and not the previous frame's.
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformSlots);
        // Keeps the content width and copies only the height, so the scroll area matches the
        // visible rows.
        rectTransformSlotsContent.sizeDelta = new Vector2(rectTransformSlotsContent.sizeDelta.x, rectTransformSlots.sizeDelta.y);
    }

    /// <summary>
    /// Hides rows without destroying them, so they can be reused by the next rebuild.
    /// </summary>
    private void SetAllSavePatternSlotsActiveFalse()
    {
        foreach (UIMainSavePatternSlotPanelScript uiMainSavePatternSlotPanelScript in uiMainSavePatternSlotPanelScripts)
        {
            uiMainSavePatternSlotPanelScript.gameObject.SetActive(false);
        }

        foreach (UIMainSavePatternSlotPanelScript uiMainSavePatternSlotPanelScript in uiSlotsStartItemUnits)
        {
            uiMainSavePatternSlotPanelScript.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Entry point for opening the panel in a given mode and type. It sets the localisation keys,
    /// then resets every selection before rebuilding.
    /// </summary>
    public void ReInit(MODE mode, TYPE type)
    {
        Mode = mode;
        Type = type;

        switch (mode)
        {
            case MODE.SAVE:
                uiButtonSelectSaveLoad.SetKey("ui_save_pattern_menu_buttonsave_title");
                inputFieldMsg.SetEnabled(true);
                break;

            case MODE.LOAD:
                uiButtonSelectSaveLoad.SetKey("ui_save_pattern_menu_buttonload_title");
                inputFieldMsg.SetEnabled(false);
                break;
        }

        switch (type)
        {
            case TYPE.COLONISTS:
                textTitle.SetKey(mode == MODE.LOAD ? "ui_save_pattern_menu_title_colonists_load" : "ui_save_pattern_menu_title_colonists_save");
                break;

            case TYPE.STARTITEMS:
                textTitle.SetKey(mode == MODE.LOAD ? "ui_save_pattern_menu_title_items_load" : "ui_save_pattern_menu_title_items_save");
                break;

            case TYPE.COLONIST_SINGLE:
                textTitle.SetKey(mode == MODE.LOAD ? "ui_save_pattern_menu_title_colonist_single_load" : "ui_save_pattern_menu_title_colonist_single_save");
                break;

            case TYPE.ANIMAL_SINGLE:
                textTitle.SetKey(mode == MODE.LOAD ? "ui_save_pattern_menu_title_animal_single_load" : "ui_save_pattern_menu_title_animal_single_save");
                break;
        }

        // Clears any multi-selection left from an earlier opening. Index -1 means no pattern is
        // chosen, which ReInitButtonsSave uses to disable load and delete.
        SaveAndLoadManager.DisableSelectMultiSavePatterns();

        SaveAndLoadManager.CurrentSavePatternIndex = -1;
        SaveAndLoadManager.CurrentSavePatternName = string.Empty;
        inputFieldMsg.InputField.text = string.Empty;
        uiShiftHider.SetActive(true);

        SetAllSavePatternSlotsSelectedFalse();

        // Must come after the state reset, because ReInitButtonsSave reads CurrentSavePatternIndex
        // and the multi-selection flag.
        ReInitSaveSlots();
        ReInitButtonsSave();
    }

    /// <summary>
    /// Same reset as ReInit, but it keeps the current Mode, Type and labels and does not clear the
    /// multi-selection in SaveAndLoadManager.
    /// </summary>
    public void ReInitNull()
    {
        SaveAndLoadManager.CurrentSavePatternIndex = -1;
        SaveAndLoadManager.CurrentSavePatternName = string.Empty;
        inputFieldMsg.InputField.text = string.Empty;
        uiShiftHider.SetActive(true);

        SetAllSavePatternSlotsSelectedFalse();

        ReInitSaveSlots();
        ReInitButtonsSave();
    }

    /// <summary>
    /// Single selection. It clears any multi-selection and highlights only the clicked row. It
    /// stores the row's pool index as the pattern index and copies the name into both the manager
    /// and the input field, so in SAVE mode the typed name starts from the chosen pattern.
    /// </summary>
    public void ButtonActionSelectPattern(UIMainSavePatternSlotPanelScript u)
    {
        SaveAndLoadManager.DisableSelectMultiSavePatterns();

        int index = uiMainSavePatternSlotPanelScripts.IndexOf(u);

        SetAllSavePatternSlotsSelectedFalse();

        u.SetSelected(true);

        SaveAndLoadManager.CurrentSavePatternName = u.Name;
        SaveAndLoadManager.CurrentSavePatternIndex = index;
        inputFieldMsg.InputField.text = u.Name;
        ReInitButtonsSave();

        AudioKeys.Play("aui_ui_click00");
    }
    /// <summary>
    /// Ctrl-click path. It hands the row's index to SaveAndLoadManager's multi-selection for the
    /// matching PATTERN_TYPE, clears the typed name and rebuilds the rows and buttons. Highlighting
    /// for several rows is applied through SetMultiSelected.
    /// </summary>
    public void ButtonActionSelectPatternMulti(UIMainSavePatternSlotPanelScript u)
    {
        int index = uiMainSavePatternSlotPanelScripts.IndexOf(u);

        switch (Type)
        {
            case TYPE.COLONISTS:
                SaveAndLoadManager.SelectMultiSavePattern(SaveAndLoadManager.PATTERN_TYPE.COLONISTS, index);
                break;
            case TYPE.STARTITEMS:
                SaveAndLoadManager.SelectMultiSavePattern(SaveAndLoadManager.PATTERN_TYPE.START_ITEMS, index);
                break;
            case TYPE.COLONIST_SINGLE:
                SaveAndLoadManager.SelectMultiSavePattern(SaveAndLoadManager.PATTERN_TYPE.COLONIST_SINGLE, index);
                break;
            case TYPE.ANIMAL_SINGLE:
                SaveAndLoadManager.SelectMultiSavePattern(SaveAndLoadManager.PATTERN_TYPE.ANIMALS_SINGLE, index);
                break;
        }

        inputFieldMsg.InputField.text = string.Empty;
        uiShiftHider.SetActive(true);

        ReInitSaveSlots();
        ReInitButtonsSave();
        AudioKeys.Play("aui_ui_click00");
    }


    /// <summary>
    /// Clears every highlight, including the start-item rows, then marks each pooled row whose
    /// SavePattern is in the given list.
    /// </summary>
    public void SetMultiSelected(List<SavePattern> savePatterns)
    {
        SetAllSavePatternSlotsSelectedFalse();

        foreach (UIMainSavePatternSlotPanelScript uiMainSavePatternSlotPanelScript in uiMainSavePatternSlotPanelScripts)
        {
            uiMainSavePatternSlotPanelScript.SetSelected(savePatterns.Contains(uiMainSavePatternSlotPanelScript.SavePattern));
        }
    }

    /// <summary>
    /// Called as the user types; it keeps the manager's name in step so validity and the overwrite
    /// label update per character.
    /// </summary>
    public void InputFieldActionNewChar()
    {
        SaveAndLoadManager.CurrentSavePatternName = inputFieldMsg.InputField.text;
        ReInitButtonsSave();
    }

    /// <summary>
    /// Does the same as InputFieldActionNewChar, for when the input field's value is set.
    /// </summary>
    public void InputFieldSet()
    {
        SaveAndLoadManager.CurrentSavePatternName = inputFieldMsg.InputField.text;
        ReInitButtonsSave();
    }

    /// <summary>
    /// In SAVE mode, the button works only for a valid name with no multi-selection, and its label
    /// switches to overwrite when a pattern of the current type already exists. In LOAD mode it
    /// needs a chosen index. Delete needs either a chosen index or a multi-selection. Example: a
    /// multi-selection with a valid name disables save, hides the warning and enables delete.
    /// </summary>
    private void ReInitButtonsSave()
    {
        bool isMulti = SaveAndLoadManager.IsMultiSavePatternSelected();

        if (Mode == MODE.SAVE)
        {
            bool isValid = SaveAndLoadManager.IsCurrentSavePatternNameValid();

            // The invalid-name warning is hidden during a multi-selection, because the name field
            // is disabled then.
            textInvalidFileName.enabled = !isValid && !isMulti;

            uiButtonSelectSaveLoad.SetEnabled(isValid && !isMulti);

            bool alreadyExists = false;
            switch (Type)
            {
                case TYPE.COLONISTS:
                    alreadyExists = SaveAndLoadManager.CheckSavePatternColonistsExists() != null;
                    break;
                case TYPE.STARTITEMS:
                    alreadyExists = SaveAndLoadManager.CheckSavePatternStartItemsExists() != null;
                    break;
                case TYPE.COLONIST_SINGLE:
                    alreadyExists = SaveAndLoadManager.CheckSavePatternColonistSingleExists() != null;
                    break;
                case TYPE.ANIMAL_SINGLE:
                    alreadyExists = SaveAndLoadManager.CheckSavePatternAnimalSingleExists() != null;
                    break;
            }

            // Overrides the save label set by ReInit once the name is known.
            uiButtonSelectSaveLoad.SetKey(alreadyExists ? "ui_save_pattern_menu_buttonoverwrite_title" : "ui_save_pattern_menu_buttonsave_title");

            inputFieldMsg.SetEnabled(!isMulti);
        }
        else
        {
            uiButtonSelectSaveLoad.SetEnabled(SaveAndLoadManager.CurrentSavePatternIndex != -1);
            textInvalidFileName.enabled = false;
            inputFieldMsg.SetEnabled(false);
        }

        uiButtonSelectDelete.SetEnabled(SaveAndLoadManager.CurrentSavePatternIndex != -1 || isMulti);
    }

    private void SetAllSavePatternSlotsSelectedFalse()
    {
        foreach (UIMainSavePatternSlotPanelScript uiMainSavePatternSlotPanelScript in uiMainSavePatternSlotPanelScripts)
        {
            uiMainSavePatternSlotPanelScript.SetSelected(false);
        }

        foreach (UIMainSavePatternSlotPanelScript uiMainSavePatternSlotPanelScript in uiSlotsStartItemUnits)
        {
            uiMainSavePatternSlotPanelScript.SetSelected(false);
        }
    }

    /// <summary>
    /// Dispatches to the Save or Load call for the current Type and Mode, then hides the panel.
    /// </summary>
    public void ButtonActionSaveLoad()
    {
        switch (Type)
        {
            case TYPE.COLONISTS:
                if (Mode == MODE.SAVE)
                {
                    SaveAndLoadManager.SaveSavePatternColonists();
                }
                else
                {
                    SaveAndLoadManager.LoadSavePatternColonists();
                }
                break;
            case TYPE.STARTITEMS:
                if (Mode == MODE.SAVE)
                {
                    SaveAndLoadManager.SaveSavePatternStartItems();
                }
                else
                {
                    SaveAndLoadManager.LoadSavePatternStartItems();
                }
                break;
            case TYPE.COLONIST_SINGLE:
                if (Mode == MODE.SAVE)
                {
                    SaveAndLoadManager.SaveSavePatternColonistSingle();
                }
                else
                {
                    SaveAndLoadManager.LoadSavePatternColonistSingle();
                }
                break;
            case TYPE.ANIMAL_SINGLE:
                if (Mode == MODE.SAVE)
                {
                    SaveAndLoadManager.SaveSavePatternAnimalSingle();
                }
                else
                {
                    SaveAndLoadManager.LoadSavePatternAnimalSingle();
                }
                break;
        }

        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// A multi-selection takes precedence over a single chosen index. Unlike save, load and close,
    /// this leaves the panel open.
    /// </summary>
    public void ButtonActionDelete()
    {
        if (SaveAndLoadManager.IsMultiSavePatternSelected())
        {
            switch (Type)
            {
                case TYPE.COLONISTS:
                    SaveAndLoadManager.DeleteSavePatternsColonistsMulti();
                    break;
                case TYPE.STARTITEMS:
                    SaveAndLoadManager.DeleteSavePatternStartItemsMutli();
                    break;
                case TYPE.COLONIST_SINGLE:
                    SaveAndLoadManager.DeleteSavePatternColonistSingleMulti();
                    break;
                case TYPE.ANIMAL_SINGLE:
                    SaveAndLoadManager.DeleteSavePatternAnimalSingleMulti();
                    break;
            }
        }
        else
        {
            switch (Type)
            {
                case TYPE.COLONISTS:
                    SaveAndLoadManager.DeleteSavePatternColonists();
                    break;
                case TYPE.STARTITEMS:
                    SaveAndLoadManager.DeleteSavePatternStartItems();
                    break;
                case TYPE.COLONIST_SINGLE:
                    SaveAndLoadManager.DeleteSavePatternColonistSingle();
                    break;
                case TYPE.ANIMAL_SINGLE:
                    SaveAndLoadManager.DeleteSavePatternAnimalSingle();
                    break;
            }
        }

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionClose()
    {
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Hides the panel and marks it inactive.
    /// </summary>
    public void SetNull()
    {
        this.isActive = false;

        uiShiftHider.SetActive(false);
    }
}
