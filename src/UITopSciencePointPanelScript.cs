/*
 * Shows one science-point type as an icon and a value text. Init must run before SetValid, which
 * swaps between that type's valid and invalid sprites. SetText does nothing when no text is
 * assigned.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITopSciencePointPanelScript : MonoBehaviour
{
	[SerializeField]
	private Image imageIcon;

	[SerializeField]
	private TextMeshProUGUI textValue;

	public ItemSP ScienceType;

	public void Init(ItemSP itemSP)
	{
		ScienceType = itemSP;
		imageIcon.sprite = itemSP.SpriteValid;
	}

	public void SetText(string txt)
	{
		if (textValue != null)
		{
			textValue.text = txt;
		}
	}

	public void SetValid(bool isValid)
	{
		if (isValid)
		{
			imageIcon.sprite = ScienceType.SpriteValid;
		}
		else
		{
			imageIcon.sprite = ScienceType.SpriteInvalid;
		}
	}
}
