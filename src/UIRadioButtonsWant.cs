/*
 * A radio group with two marks: a current index and a wanted index, each shown through SetOnWant.
 * A click moves the current mark to the clicked button, keeps the stored wanted index, then
 * reports the clicked index to the callback. Init starts both at 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIRadioButtonsWant : MonoBehaviour
{
    [SerializeField]
    private List<UIButtonCheckMark> uiButtonCheckMarks = new List<UIButtonCheckMark>();

    private Action<int> action;

    int currentIndex;
    int wantIndex;

    public void Init(Action<int> action)
    {
        this.action = action;

        foreach (UIButtonCheckMark uiButtonCheckMark in uiButtonCheckMarks)
        {
            uiButtonCheckMark.SetActionClick(ActionUIButtonCheckMark);
        }

        this.SetMarkedAtIndex(0, 0);
    }

    private void ActionUIButtonCheckMark(UIButtonCheckMark uiButtonCheckMark)
    {
        int index = uiButtonCheckMarks.IndexOf(uiButtonCheckMark);

        // Passes the stored wantIndex so that a click moves only the current mark.
        SetMarkedAtIndex(index, wantIndex);

        if (action != null)
        {
            action(index);
        }
    }

    public void SetMarkedAtIndex(int index, int wantIndex)
    {
        if (index < 0 || index >= uiButtonCheckMarks.Count)
        {
            return;
        }

        // If either index is out of range, the stored indices and all marks stay unchanged.
        if (wantIndex < 0 || wantIndex >= uiButtonCheckMarks.Count)
        {
            return;
        }

        this.currentIndex = index;
        this.wantIndex = wantIndex;

        this.SetAllUIButtonsWithMarksFalse();

        this.uiButtonCheckMarks[wantIndex].SetOnWant(true, true);

        // Called after the wanted button, so when both indices are equal this call with false is
        // the last one applied to that button.
        this.uiButtonCheckMarks[index].SetOnWant(true, false);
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
}
