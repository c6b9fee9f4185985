/*
 * Name label for an NTPlayer; Offset and the UI parts come from the inspector.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIIconNTPlayerNamePanelScript : MonoBehaviour
{
	// Offset from the player to the name panel.
	[SerializeField]
	public Vector3 Offset;

	[SerializeField]
	public CanvasGroup CanvasGroup;

	[SerializeField]
	public TextMeshProUGUI TextName;

	[SerializeField]
	public RectTransform RectTransform;

	public NTPlayer NTPlayer;

	/// <summary>
	/// Copies Name once; a later rename needs another ReInit call.
	/// </summary>
	public void ReInit(NTPlayer ntPlayer)
	{
		NTPlayer = ntPlayer;
		TextName.text = NTPlayer.Name;
	}
}
