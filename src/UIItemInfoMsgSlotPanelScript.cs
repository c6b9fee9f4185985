/*
 * Holds the references for one message row in an item info panel; ReInit writes the given message
 * into its text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIItemInfoMsgSlotPanelScript : MonoBehaviour
{
	[SerializeField]
	private Image imageItem;

	[SerializeField]
	public RectTransform RectTransform;

	[SerializeField]
	public TextMeshProUGUI textMsg;

	[SerializeField]
	public RectTransform rectTransformText;

	public void ReInit(Sprite sprite, string msg)
	{
		textMsg.text = msg;
	}
}
