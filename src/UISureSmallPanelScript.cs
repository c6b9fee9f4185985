/*
 * Small yes/no popup placed at a given anchored position. Activate stores both callbacks, the
 * message and an optional linked object; each button runs its callback, then SetNull hides the
 * popup and clears the link, and then a click sound plays.
 */
using System;
using UnityEngine;
using TMPro;

public class UISureSmallPanelScript : MonoBehaviour
{
    [SerializeField] private RectTransform rectTransform;

    [SerializeField] private TextMeshProUGUI textMsg;

    public Action ActionYes;
    public Action ActionNo;

    /// <summary>
    /// Set by Activate, cleared by SetNull, and still set while a button's callback runs.
    /// </summary>
    public object LinkedPanel { get; private set; }

    private bool isActive = false;
    public void Activate(Action actionYes, Action actionNo, object linkedPanel, Vector2 position, string msg)
    {
        // Calling Activate again while open only replaces the callbacks, text, link and position.
        if (!isActive)
        {
            isActive = true;
            gameObject.SetActive(true);
        }

        this.ActionYes = actionYes;
        this.ActionNo = actionNo;
        this.textMsg.text = msg;
        this.LinkedPanel = linkedPanel;

        this.rectTransform.anchoredPosition = position;
    }

    public void ButtonActionYes()
    {
        if (ActionYes != null)
        {
            ActionYes();
        }
        SetNull();

        AudioKeys.Play("aui_ui_click00");
    }
    public void ButtonActionNo()
    {
        if (ActionNo != null)
        {
            ActionNo.Invoke();
        }
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }
    public void ButtonActionClose()
    {
        // Closing runs the no callback, exactly like ButtonActionNo.
        if (ActionNo != null)
        {
            ActionNo();
        }
        SetNull();

        AudioKeys.Play("aui_ui_click00");
    }

    public void SetNull()
    {
        this.LinkedPanel = null;

        isActive = false;
        gameObject.SetActive(false);
    }
}
