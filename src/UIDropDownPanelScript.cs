/*
 * Runs a group of option buttons as a single-choice list, using either mark buttons or check-mark
 * buttons depending on Mode. Init stores a callback that takes the chosen index and wires each
 * button of the active mode to ButtonActionDropDown. That method clears all buttons, marks the
 * chosen one and passes its list index to the callback. SetValueWithAction goes through the same
 * path, while SetValueWithoutAction only updates the marks. Init must run before any path that
 * invokes the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIDropDownPanelScript : MonoBehaviour
{
    public enum MODE
    {
        WITH_MARK,
        CHECK_MARK
    }

    public UIDropDownPanelScript.MODE Mode;

    /// <summary>
    /// Receives the index of the selected button. Set by Init.
    /// </summary>
    private Action<int> Action;

    [SerializeField]
    private List<UIButtonWithMark> UIButtonsWithMark = new List<UIButtonWithMark>();

    [SerializeField]
    private List<UIButtonCheckMark> UIButtonsCheckMark = new List<UIButtonCheckMark>();

    public UIDropDownPanelScript()
    {
    }

    public void Init(Action<int> action)
    {
        this.Action = action;
        if (this.Mode == UIDropDownPanelScript.MODE.WITH_MARK)
        {
            // Each lambda captures its own per-iteration variable u, so every button reports
            // itself rather than the last button in the list.
            using (List<UIButtonWithMark>.Enumerator enumerator = this.UIButtonsWithMark.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    UIButtonWithMark u = enumerator.Current;
                    u.GetComponent<Button>().onClick.AddListener(delegate()
                    {
                        this.ButtonActionDropDown(u);
                    });
                }
                // Returns once the mark buttons are wired. Check-mark buttons are not wired in
                // this mode.
                return;
            }
        }
        if (this.Mode != UIDropDownPanelScript.MODE.CHECK_MARK)
        {
            return;
        }
        foreach (UIButtonCheckMark uibuttonCheckMark in this.UIButtonsCheckMark)
        {
            uibuttonCheckMark.SetActionDown(new Action<UIButtonCheckMark>(this.ButtonActionDropDown));
        }
    }

    public void SetValueWithAction(int index)
    {
        if (this.Mode == UIDropDownPanelScript.MODE.WITH_MARK)
        {
            this.ButtonActionDropDown(this.UIButtonsWithMark[index]);
            return;
        }
        if (this.Mode != UIDropDownPanelScript.MODE.CHECK_MARK)
        {
            return;
        }
        this.ButtonActionDropDown(this.UIButtonsCheckMark[index]);
    }

    /// <summary>
    /// Marks the given index without calling the callback. An index outside the list throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void SetValueWithoutAction(int index)
    {
        this.ClearAll();
        if (this.Mode == UIDropDownPanelScript.MODE.WITH_MARK)
        {
            this.UIButtonsWithMark[index].SetOnOff(true);
            return;
        }
        if (this.Mode != UIDropDownPanelScript.MODE.CHECK_MARK)
        {
            return;
        }
        this.UIButtonsCheckMark[index].SetOn(true);
    }

    /// <summary>
    /// Clears both lists whatever the mode, so at most one button appears selected afterwards.
    /// </summary>
    private void ClearAll()
    {
        foreach (UIButtonWithMark uibuttonWithMark in this.UIButtonsWithMark)
        {
            uibuttonWithMark.SetOnOff(false);
        }
        foreach (UIButtonCheckMark uibuttonCheckMark in this.UIButtonsCheckMark)
        {
            uibuttonCheckMark.SetOn(false);
        }
    }

    public void ButtonActionDropDown(UIButtonWithMark u)
    {
        // IndexOf returns -1 for a button that is not in the list, and that -1 is passed on to the
        // callback.
        int arg = this.UIButtonsWithMark.IndexOf(u);
        this.ClearAll();
        u.SetOnOff(true);
        this.Action(arg);
    }

    public void ButtonActionDropDown(UIButtonCheckMark u)
    {
        int arg = this.UIButtonsCheckMark.IndexOf(u);
        this.ClearAll();
        u.SetOn(true);
        this.Action(arg);
    }

    /// <summary>
    /// Only check-mark buttons can be enabled or disabled. In mark mode this call does nothing.
    /// </summary>
    public void SetEnabled(bool isEnabled)
    {
        if (this.Mode == UIDropDownPanelScript.MODE.WITH_MARK)
        {
            return;
        }
        if (this.Mode != UIDropDownPanelScript.MODE.CHECK_MARK)
        {
            return;
        }
        foreach (UIButtonCheckMark uibuttonCheckMark in this.UIButtonsCheckMark)
        {
            uibuttonCheckMark.SetEnabled(isEnabled);
        }
    }

    /// <summary>
    /// Always indexes the check-mark list, whatever the Mode.
    /// </summary>
    public void SetEnabledOnIndex(bool isEnabled, int index)
    {
        this.UIButtonsCheckMark[index].SetEnabled(isEnabled);
    }
}
