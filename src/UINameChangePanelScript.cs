/*
 * Shows a rename popup with one field for a single name, or two fields for an NPC's first and last
 * name. Each ReInit variant stores the callback and the object being renamed, fills the fields
 * with the current text, sets the titles and sets IsNpcChange. ButtonActionChange reads that flag
 * to decide which fields must be non-empty and which arguments go to the callback. The input field
 * handlers clamp the text to a length limit for the mode and play a sound when a commit changed
 * the text. Confirm, cancel and close all hide the popup through SetNull.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UINameChangePanelScript : MonoBehaviour
{
    //Object
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private UIShiftHider uiShiftHider;

    [SerializeField] private RectTransform rectTransformContent;

    [SerializeField] private RectTransform rectTransformIF1;

    [SerializeField] public TextMeshProUGUI textTitle0;
    [SerializeField] private UIInputField inputField0;

    [SerializeField] public TextMeshProUGUI textTitle1;
    [SerializeField] private UIInputField inputField1;

    /// <summary>
    /// Returned unchanged as the first callback argument so the caller knows what was renamed.
    /// </summary>
    public object LinkedObject { get; private set; }

    [SerializeField] private float yAdd = 35;

    private bool isActive;
    /// <summary>
    /// Receives (linked object, name, null) in single mode, or (linked object, first name, last
    /// name) in NPC mode.
    /// </summary>
    private Action<object, string, string> ActionChange;
    private bool IsNpcChange;

    /// <summary>
    /// Last committed text of each field, used to tell whether a commit changed anything.
    /// </summary>
    private string oldText0 = string.Empty;
    private string oldText1 = string.Empty;

    //Action
    public void ReInitDefault(Action<object, string, string> actionChange, object linkedObject, Vector3 position, string oldText)
    {
        ReInitBase(actionChange, linkedObject, position);

        inputField0.InputField.text = oldText;
        this.oldText0 = oldText;

        // Hiding the second field's container puts the popup in single-name mode.
        rectTransformIF1.gameObject.SetActive(false);

        textTitle0.text = LanguageManager.GetEntry("ui_ingame_changenamemenu_title_default");

        IsNpcChange = false;

        RecaluclateSize();
    }

    /// <summary>
    /// Same steps and title as ReInitDefault.
    /// </summary>
    public void ReInitAnimal(Action<object, string, string> actionChange, object linkedObject, Vector3 position, string oldText)
    {
        ReInitBase(actionChange, linkedObject, position);

        inputField0.InputField.text = oldText;
        this.oldText0 = oldText;

        rectTransformIF1.gameObject.SetActive(false);

        textTitle0.text = LanguageManager.GetEntry("ui_ingame_changenamemenu_title_default");

        IsNpcChange = false;

        RecaluclateSize();
    }

    public void ReInitNpc(Action<object, string, string> actionChange, object linkedObject, Vector3 position, string oldText0, string oldText1)
    {
        ReInitBase(actionChange, linkedObject, position);

        inputField0.InputField.text = oldText0;
        inputField1.InputField.text = oldText1;
        this.oldText0 = oldText0;
        this.oldText1 = oldText1;

        rectTransformIF1.gameObject.SetActive(true);

        textTitle0.text = LanguageManager.GetEntry("ui_ingame_changenamemenu_title_firstname");
        textTitle1.text = LanguageManager.GetEntry("ui_ingame_changenamemenu_title_lastname");

        IsNpcChange = true;

        RecaluclateSize();
    }

    /// <summary>
    /// Unlike the other variants, this one does not move or resize the panel and does not change
    /// the second field's visibility. It keeps whatever the previous call left.
    /// </summary>
    public void ReInitFix(Action<object, string, string> actionChange, object linkedObject, Vector3 position, string oldText)
    {
        if (!isActive)
        {
            isActive = true;
        }

        ActionChange = actionChange;
        LinkedObject = linkedObject;

        uiShiftHider.SetActive(true);

        inputField0.InputField.text = oldText;
        this.oldText0 = oldText;

        textTitle0.text = LanguageManager.GetEntry("ui_ingame_changenamemenu_title_default");

        IsNpcChange = false;
    }

    private void ReInitBase(Action<object, string, string> actionChange, object linkedObject, Vector3 position)
    {
        if (!isActive)
        {
            isActive = true;
        }

        ActionChange = actionChange;
        LinkedObject = linkedObject;

        uiShiftHider.SetPosIn(position);
        uiShiftHider.SetActive(true);

        // As with the other popups, x and y set the position and z sets the panel height.
        rectTransform.anchoredPosition = position;
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, position.z);
    }

    private void RecaluclateSize()
    {
    }

    //UI
    public void ButtonActionChange()
    {
        if (!IsNpcChange)
        {
            string newName = inputField0.InputField.text;

            // An empty name skips the callback, but the popup still closes below.
            if (ActionChange != null && !string.IsNullOrEmpty(newName))
            {
                ActionChange.Invoke(LinkedObject, newName, null);
            }
        }
        else
        {
            string firstName = inputField0.InputField.text;
            string lastName = inputField1.InputField.text;

            // Both names are required; if either is empty, nothing is sent.
            if (ActionChange != null && !string.IsNullOrEmpty(firstName) && !string.IsNullOrEmpty(lastName))
            {
                ActionChange.Invoke(LinkedObject, firstName, lastName);
            }
        }

        // Runs whether or not the callback fired, so confirming always closes the popup.
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionCancel()
    {
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionClose()
    {
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void SetNull()
    {
        isActive = false;
        uiShiftHider.SetActive(false);
    }

    public void InputFieldCharAction0()
    {
        if (IsNpcChange)
        {
            // First-name limit in NPC mode, zone limit otherwise.
            inputField0.InputField.text = Settings.CLAMP_CHARS(inputField0.InputField.text, Settings.MAXCHARLIMIT_FIRSTNAME);
        }
        else
        {
            inputField0.InputField.text = Settings.CLAMP_CHARS(inputField0.InputField.text, Settings.MAXCHARLIMIT_ZONE);
        }
    }

    public void InputFieldAction0()
    {
        InputFieldCharAction0();

        // Compared after clamping, so the sound plays only if the committed text actually differs.
        if (oldText0 != inputField0.InputField.text)
        {
            AudioKeys.Play("aui_ui_inputfield00");
        }

        oldText0 = inputField0.InputField.text;

        // Removes focus from the field after the commit, so IsFocused reports false.
        inputField0.InputField.DeactivateInputField();
    }

    public void InputFieldCharAction1()
    {
        if (IsNpcChange)
        {
            inputField1.InputField.text = Settings.CLAMP_CHARS(inputField1.InputField.text, Settings.MAXCHARLIMIT_LASTNAME);
        }
        else
        {
            inputField1.InputField.text = Settings.CLAMP_CHARS(inputField1.InputField.text, Settings.MAXCHARLIMIT_ZONE);
        }
    }

    /// <summary>
    /// Same steps as InputFieldAction0, for the second field.
    /// </summary>
    public void InputFieldAction1()
    {
        InputFieldCharAction1();

        if (oldText1 != inputField1.InputField.text)
        {
            AudioKeys.Play("aui_ui_inputfield00");
        }

        oldText1 = inputField1.InputField.text;

        inputField1.InputField.DeactivateInputField();
    }

    /// <summary>
    /// Checks both fields, including the second one while it is hidden.
    /// </summary>
    public bool IsFocused()
    {
        return inputField0.InputField.isFocused || inputField1.InputField.isFocused;
    }
}
