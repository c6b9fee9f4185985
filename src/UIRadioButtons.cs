/*
 * Makes a set of check-mark buttons act as one choice. Init routes each button's click here; the
 * clicked button is marked after all are cleared, and its list index goes to the callback.
 * SetMarkedAtIndex does the same marking from code without calling the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIRadioButtons : MonoBehaviour
{
    [SerializeField]
    private List<UIButtonCheckMark> uiButtonCheckMarks = new List<UIButtonCheckMark>();

    private Action<int> action;

    public void Init(Action<int> action)
    {
        this.action = action;

        foreach (UIButtonCheckMark uiButtonCheckMark in uiButtonCheckMarks)
        {
            uiButtonCheckMark.SetActionClick(ActionUIButtonCheckMark);
        }
    }

    private void ActionUIButtonCheckMark(UIButtonCheckMark uiButtonCheckMark)
    {
        int index = uiButtonCheckMarks.IndexOf(uiButtonCheckMark);

        // Clearing all before marking leaves only the clicked button set on.
        SetAllUIButtonsWithMarksFalse();

        uiButtonCheckMark.SetOn(true);
        
        if (action != null)
        {
            action(index);
        }
    }

    public void SetMarkedAtIndex(int index)
    {
        // An index outside the list leaves the current marks unchanged.
        if (index < 0 || index >= uiButtonCheckMarks.Count)
        {
            return;
        }

        this.SetAllUIButtonsWithMarksFalse();

        this.uiButtonCheckMarks[index].SetOn(true);
    }

    private void SetAllUIButtonsWithMarksFalse()
    {
        foreach (UIButtonCheckMark uiButtonWithMark in uiButtonCheckMarks)
        {
            uiButtonWithMark.SetOn(false);
        }
    }

    public void SetEnabled(bool isEnabled)
    {
        foreach (UIButtonCheckMark uiButtonWithMark in uiButtonCheckMarks)
        {
            uiButtonWithMark.SetEnabled(isEnabled);
        }
    }

    public void SetEnabledAtIndex(bool isEnabled, int index)
    {
        // There is no range check here, so a bad index throws from the list indexer.
        uiButtonCheckMarks[index].SetEnabled(isEnabled);
    }
}
