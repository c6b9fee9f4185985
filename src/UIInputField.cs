/*
 * Wraps a TextMeshPro input field with an enabled or disabled look and integer parsing of its
 * text.
 */
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIInputField : MonoBehaviour
{
	[SerializeField] public TMP_InputField InputField;
	[SerializeField] public Image imagePanel;
	[SerializeField] public bool IS_DARK_PX;

	/// <summary>
	/// Sets enabled and interactable together and swaps the text and panel colors; the panel is
	/// optional, and IS_DARK_PX picks its enabled color.
	/// </summary>
	public void SetEnabled(bool isEnabled)
	{
		if (isEnabled)
		{
			InputField.enabled = true;
			InputField.interactable = true;
			InputField.textComponent.color = MainManager.Constants.COLOR_TEXT_GENERAL;
			InputField.enabled = true;

			if (imagePanel != null)
			{
				if (IS_DARK_PX)
					imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
				else
					imagePanel.color = MainManager.Constants.COLOR_MAINMENU_UIINPUTFIELD_NORMAL;
			}
		}
		else
		{
			InputField.enabled = false;
			InputField.interactable = false;
			InputField.textComponent.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
			InputField.enabled = false;

			if (imagePanel != null)
				imagePanel.color = MainManager.Constants.COLOR_MAINMENU_UIINPUTFIELD_DISABLED;
		}
	}

	public int TryParseToInt(ref bool isValid, int min= int.MinValue, int max= int.MaxValue)
	{
		int value = 0;
		var inputText = InputField.text;
		// Only plain spaces are removed, so "1 000" parses as 1000.
		inputText = Regex.Replace(inputText, " ", string.Empty);
		isValid = int.TryParse(inputText, out value);

		// The clamp also applies after a failed parse: the value stays 0, so with min 5 the result
		// is 5 while isValid is false; a valid 120 with max 100 returns 100 with isValid still
		// true.
		value = Mathf.Clamp(value, min, max);

		return value;
	}
}
