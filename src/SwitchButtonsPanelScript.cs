/*
 * Keeps a group of buttons acting as a single-choice switch, where the selected button is shown by
 * making it non-interactable. Actions passed to Init are matched to linkedButtons by position.
 * OnButtonClicked, whether reached from a button or from SetButtonClickedAtIndex, re-enables every
 * button, locks the clicked one, then runs the action at the same index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SwitchButtonsPanelScript : MonoBehaviour
{
	[SerializeField] List<Button> linkedButtons = new List<Button>();
	/// <summary>
	/// Index-parallel to linkedButtons: entry i runs when button i is clicked.
	/// </summary>
	List<Action> actionList = new List<Action>();

	/// <summary>
	/// Appends rather than replaces, so a second call puts its actions after the first set and they
	/// no longer line up with buttons from index 0.
	/// </summary>
	public void Init(params Action[] actions)
	{
		foreach (Action action in actions)
		{
			this.actionList.Add(action);
		}
	}

	public void SetAllButtonsUnclicked()
	{
		foreach (Button button in linkedButtons)
		{
			button.interactable = true;
		}
	}

	public void SetButtonClickedAtIndex(int index)
	{
		// An out-of-range index, including any index when the list is empty, is ignored instead of
		// throwing.
		if (index < 0 || index >= linkedButtons.Count)
		{
			return;
		}

		this.OnButtonClicked(linkedButtons[index]);
	}

	public void OnButtonClicked(Button clickedButton)
	{
		int index = linkedButtons.IndexOf(clickedButton);

		// Buttons not in linkedButtons are ignored, so nothing changes state.
		if (index == -1) {return;}
	
		SetAllButtonsUnclicked();
		clickedButton.interactable = false;

		// A button with no matching action is still shown as selected; for example, with 3 buttons
		// and 2 actions, clicking button 2 only locks it.
		if (index >= this.actionList.Count)
		{
			return;
		}

		this.actionList[index]();
	}
}
