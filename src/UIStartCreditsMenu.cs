/*
 * Credits popup on the start screen, shown by ReInit and hidden by exit or continue through a
 * UIShiftHider.
 */
using UnityEngine;

public class UIStartCreditsMenu : MonoBehaviour
{
	[SerializeField] UIShiftHider uiShiftHider = null;

	public void Init()
	{
		// The object is activated once; visibility afterwards goes through the hider only.
		this.gameObject.SetActive(true);
		SetActive(false);
	}

	public void ButtonActionExit()
	{
		SetActive(false);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionContinue()
	{
		SetActive(false);
		AudioKeys.Play("aui_ui_click00");
	}

	void SetActive(bool isActive)
	{
		uiShiftHider.SetActive(isActive);
	}

	public void ReInit()
	{
		uiShiftHider.SetActive(true);
	}
}
