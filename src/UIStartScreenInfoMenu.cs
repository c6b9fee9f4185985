/*
 * Message popup for the start screen that shows a given title and text. Init only sets the text,
 * so showing it needs SetActive(true). Both exit and continue hide it and save the init file
 * through ItemLoader.
 */
using UnityEngine;
using TMPro;

public class UIStartScreenInfoMenu : MonoBehaviour
{
	[SerializeField] UIShiftHider uiShiftHider = null;
	[SerializeField] TextMeshProUGUI textTitle = null;
	[SerializeField] TextMeshProUGUI textMsg = null;

	public void Init(string title, string msg)
	{
		textTitle.text = title;
		textMsg.text = msg;
	}

	public void ButtonActionExit()
	{
		SetActive(false);
		AudioKeys.Play("aui_ui_click00");

		ItemLoader.SaveInitFile();
	}

	public void ButtonActionContinue()
	{
		SetActive(false);
		AudioKeys.Play("aui_ui_click00");

		ItemLoader.SaveInitFile();
	}

	/// <summary>
	/// Unlike the other start menus, this also toggles the GameObject, so a hidden popup is fully
	/// inactive.
	/// </summary>
	public void SetActive(bool isActive)
	{
		uiShiftHider.SetActive(isActive);

		this.gameObject.SetActive(isActive);
	}
}
