/*
 * Entry button in the tutorial menu for one TutorialSection. ReInit stores the section and a click
 * callback; ReInitStuff reads visibility, read state and the demo lock from TutorialManager and
 * Settings; and UpdateSelected colours the panel from the enabled and hover state. Pointer events
 * keep the hover flag current and run the callback only for enabled buttons.
 */
using TMPro;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UITutorialMainButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Image imageMark;
    [SerializeField]
    private TextMeshProUGUI textTitle;
    [SerializeField]
    private Image imagePanel;
    [SerializeField]
    private Image imageMarkAlreadyOpened;
    TutorialManager.TutorialSection TutorialSection;

    System.Action<TutorialManager.TutorialSection> action;
    bool IsEnabled = false;
    private bool isPointerIn;

    public void ReInit(TutorialManager.TutorialSection t, System.Action<TutorialManager.TutorialSection> action)
    {
        TutorialSection = t;
        this.action = action;
        ReInitStuff();
    }

    public void ReInitStuff()
    {
        // The already-read mark shows only when the section is both read and visible.
        imageMarkAlreadyOpened.enabled = TutorialManager.IsTutorialSectionAlreadyRead(TutorialSection) && TutorialManager.IsTutorialSectionVisible(TutorialSection);
        IsEnabled = TutorialManager.IsTutorialSectionVisible(TutorialSection);
        // In demo mode, a demo-locked section stays disabled even when it is visible.
        if (Settings.IS_DEMOMODE && TutorialSection.IsLockedByDemo)
        {
            IsEnabled = false;
        }

        if (IsEnabled)
        {
            textTitle.text = LanguageManager.GetEntry(TutorialSection.Key + "_main");
        }
        else
        {
            // Disabled sections show "?" instead of the localized entry built from the section Key
            // plus "_main".
            textTitle.text = "?";
        }

        UpdateSelected();
    }

    /// <summary>
    /// Calls the stored callback without checking IsEnabled, so ReInit must have run first to set
    /// it.
    /// </summary>
    public void ButtonActionItem()
    {
        action(TutorialSection);
    }

    void UpdateSelected()
    {
        if (!IsEnabled)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_20;
            textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
        }
        else
        {
            textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL;

            if (isPointerIn)
            {
                imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_50;
            }
            else
            {
                imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
            }
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (!IsEnabled)
        {
            return;
        }

        // Disabled buttons ignore every click. An enabled button runs its callback on a left click
        // and plays a deep click sound for any other button.
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            ButtonActionItem();
        }
        else
        {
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
