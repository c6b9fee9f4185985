/*
 * Keeps one of several select buttons selected and runs the action at the same list index as the
 * chosen button. Init appends to the action list, so actions line up with linkedButtons by
 * position. A button past the end of the actions is still selected but runs nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISwitchButtonsSelect : MonoBehaviour
{
    [SerializeField]
    public List<UIMainSelectButtonPanelScript> linkedButtons = new List<UIMainSelectButtonPanelScript>();

    private List<Action> actionList = new List<Action>();

    public void Init(params Action[] actions)
    {
        foreach (Action action in actions)
        {
            this.actionList.Add(action);
        }
    }

    public void SetAllButtonsUnclicked()
    {
        foreach(UIMainSelectButtonPanelScript button in linkedButtons)
        {
            button.SetSelected(false);
        }
    }

    public void SetButtonClickedAtIndex(int index)
    {
        if (index < 0 || index >= linkedButtons.Count)
        {
            return;
        }

        // Goes through OnButtonClicked, so the matching action runs;
        // SetButtonClickedAtIndexWithOutAction only changes the selection.
        this.OnButtonClicked(this.linkedButtons[index]);
    }

    public void SetButtonClickedAtIndexWithOutAction(int index)
    {
        if (index < 0 || index >= linkedButtons.Count)
        {
            return;
        }

        this.SetAllButtonsUnclicked();
        this.linkedButtons[index].SetSelected(true);
    }

    public void OnButtonClicked(UIMainSelectButtonPanelScript clickedButton)
    {
        int index = this.linkedButtons.IndexOf(clickedButton);

        // A button not in linkedButtons leaves the selection unchanged.
        if (index == -1)
        {
            return;
        }

        SetAllButtonsUnclicked();
        clickedButton.SetSelected(true);

        if (index >= this.actionList.Count)
        {
            return;
        }

        this.actionList[index]();
    }

    public void SetAllButtonsActiveTrue(params int[] indices)
    {
        foreach (UIMainSelectButtonPanelScript button in this.linkedButtons)
        {
            button.gameObject.SetActive(true);
        }
    }

    public void SetButtonsActiveFalse(params int[] indices)
    {
        foreach (int index in indices)
        {
            // Each index must be in range, because the list indexer throws otherwise.
            this.linkedButtons[index].gameObject.SetActive(false);
        }
    }
}
