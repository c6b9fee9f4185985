/*
 * Community popup on the start screen, shown and hidden through a UIShiftHider. A button opens a
 * fixed invite URL in the browser, and both exit and continue just hide the popup.
 */
using UnityEngine;

public class UIStartCommunityMenu : MonoBehaviour
{
	[SerializeField] UIShiftHider uiShiftHider = null;

	public void Init()
	{
		// The GameObject stays active while the hider hides the popup, so later showing only needs
		// the hider.
		this.gameObject.SetActive(true);
		SetActive(false);
	}
	
	public void ButtonActionOpenDiscord()
	{
		Application.OpenURL("https://discord.gg/exampleinvite");
		AudioKeys.Play("aui_ui_click00");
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
