/*
 * Holds the key text, info text and background image for one keyboard-control row.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITopSettingsControlKBSlotPanelScript : MonoBehaviour
{
	[SerializeField]
	public TextMeshProUGUI textKey;

	[SerializeField]
	public TextMeshProUGUI textInfo;

	[SerializeField]
	public Image imagePanel;
}
