/*
 * One answer button in a dialog list. ReInit binds it to the event, controller, owning dialog
 * panel and answer, then sets its text and colour marker. Four flags (event validity, WFSV, WFSA,
 * DW) are ANDed into IsEnabled. Every setter recomputes IsEnabled, rewrites the text and recolours
 * the button. Colours come from UpdateSelected, based on the enabled state and the hover state. A
 * click forwards an enabled answer to the owning panel's ButtonActionDialogAnswer.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIDialogAnswerPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IEventSystemHandler
{
    /// <summary>
    /// Parallel with ColorsColorType; both are indexed by the answer's ColorType.
    /// </summary>
    [SerializeField]
    private List<Sprite> SpritesColorType;

    [SerializeField]
    private List<Color> ColorsColorType;

    [SerializeField]
    private Image imagePanel;

    [SerializeField]
    public TextMeshProUGUI textTitle;

    [SerializeField]
    public RectTransform rectTransformThis;

    [SerializeField]
    public Image ImagePoint;

    [SerializeField]
    private TextMeshProUGUI textAdd;

    public AIEventInteraction AIEvent;

    public AIDialogAnswer AIDialogAnswer;

    public UIDialogPanelScript uiDialogPanelScript;

    public AIDialogController AIDialogController;

    /// <summary>
    /// Shown as, for example, "x3" next to the title; 0 shows nothing.
    /// </summary>
    public int AddCount;

    private bool isPointerIn;

    /// <summary>
    /// Derived value; every setter overwrites it with the AND of the four flags below.
    /// </summary>
    public bool IsEnabled = true;

    public bool IsEnabledWFSV = true;

    public bool IsEnabledWFSA = true;

    public bool IsEnabledDW = true;

    public bool IsEnabledEvent = true;

    public void ReInit(AIEventInteraction aiEvent, AIDialogController aiDialogController, UIDialogPanelScript ui, AIDialogAnswer a)
    {
        AIEvent = aiEvent;
        AIDialogController = aiDialogController;
        uiDialogPanelScript = ui;
        AIDialogAnswer = a;
        ResetText();
        AddCount = a.AddCount;
        int colorType = (int)AIDialogAnswer.ColorType;
        // A ColorType outside either list shows no marker. For example, type 2 with only two
        // sprites gives a fully transparent marker, and the sprite is left as it was.
        if (colorType >= 0 && colorType < SpritesColorType.Count && colorType < ColorsColorType.Count)
        {
            ImagePoint.sprite = SpritesColorType[colorType];
            ImagePoint.color = ColorsColorType[colorType];
        }
        else
        {
            ImagePoint.color = new Color(0f, 0f, 0f, 0f);
        }
        // A panel rebound under a cursor that has not moved gets no enter event, so hover is taken
        // from the current mouse position.
        isPointerIn = IsMouseIn();
        UpdateSelected();
    }

    private bool IsMouseIn()
    {
        // Input.mousePosition is in screen pixels and is used directly as a world point, which
        // matches a Screen Space - Overlay canvas.
        Vector2 localPoint = imagePanel.rectTransform.InverseTransformPoint(Input.mousePosition);
        return imagePanel.rectTransform.rect.Contains(localPoint);
    }

    private void UpdateSelected()
    {
        // The disabled look wins over hover: a disabled answer stays greyed even under the cursor.
        if (!IsEnabled)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_15;
            textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            textAdd.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
        }
        else if (isPointerIn)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_50;
            textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            textAdd.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        }
        else
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
            textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            textAdd.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        }
    }

    /// <summary>
    /// The first argument is stored as IsEnabledEvent, whether the answer is valid for the event.
    /// </summary>
    public void SetEnabledAll(bool isEnabled, bool isEnabledWFSV, bool isEnabledWFSA, bool isEnabledDW)
    {
        IsEnabledEvent = isEnabled;
        IsEnabledWFSV = isEnabledWFSV;
        IsEnabledWFSA = isEnabledWFSA;
        IsEnabledDW = isEnabledDW;
        IsEnabled = IsEnabledWFSV && IsEnabledEvent && IsEnabledWFSA && IsEnabledDW;
        ResetText();
        UpdateSelected();
    }

    public void SetEnabledWFSA(bool isEnabled)
    {
        IsEnabledWFSA = isEnabled;
        IsEnabled = IsEnabledWFSV && IsEnabledEvent && IsEnabledWFSA && IsEnabledDW;
        ResetText();
        UpdateSelected();
    }

    public void SetEnabledWFSV(bool isEnabled)
    {
        IsEnabledWFSV = isEnabled;
        IsEnabled = IsEnabledWFSV && IsEnabledEvent && IsEnabledWFSA && IsEnabledDW;
        ResetText();
        UpdateSelected();
    }

    public void SetEnabledEvent(bool isEnabled)
    {
        IsEnabledEvent = isEnabled;
        IsEnabled = IsEnabledWFSV && IsEnabledEvent && IsEnabledWFSA && IsEnabledDW;
        ResetText();
        UpdateSelected();
    }

    private void ResetText()
    {
        // While WFSA or DW is false, the text is replaced by "..." and the count is cleared. A
        // false WFSV or event flag still shows the text, but builds it with IsEnabled false.
        if (!IsEnabledWFSA || !IsEnabledDW)
        {
            textTitle.text = "...";
            textAdd.text = string.Empty;
        }
        else
        {
            textTitle.text = AIDialogController.CreateAIDialogText(AIEvent, AIDialogAnswer.AIDialogText, IsEnabled);
            textAdd.text = ((AddCount == 0) ? string.Empty : ("x" + AddCount));
        }
    }

    /// <summary>
    /// Clears only the hover state; the bound answer and flags stay as they are.
    /// </summary>
    public void SetNull()
    {
        isPointerIn = false;
        UpdateSelected();
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        // A click on a disabled answer does nothing but refresh the colours.
        if (IsEnabled)
        {
            uiDialogPanelScript.ButtonActionDialogAnswer(AIDialogAnswer);
        }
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
}
