/*
 * Icon panel for a quest item. Its position and visibility queries pass straight to the linked
 * AIQuestItemIconLink, which must be assigned before any of them is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIIconQuestItemPanelScript : MonoBehaviour
{
	[SerializeField]
	public CanvasGroup CanvasGroup;

	[SerializeField]
	public RectTransform RectTransform;

	[SerializeField]
	public AIQuestItemIconLink AIQuestItemIconLink;

	[SerializeField]
	public Image ImageIcon;

	[SerializeField]
	public Color ColorQMSignMainPlayer;

	[SerializeField]
	public Color ColorQMSignOtherPlayer;

	public Vector3 GetLinkedRectTransformPosition()
	{
		return AIQuestItemIconLink.GetUIRectTransformPosition();
	}

	public Vector2 GetLinkedImagePositionPosition()
	{
		return AIQuestItemIconLink.GetUIImagePosition();
	}

	public bool IsVisible()
	{
		return AIQuestItemIconLink.IsVisible();
	}

	/// <summary>
	/// True picks the main-player color and false the other-player color; both colors come from the
	/// inspector.
	/// </summary>
	public void ReInitColor(bool isMain)
	{
		ImageIcon.color = (isMain ? ColorQMSignMainPlayer : ColorQMSignOtherPlayer);
	}
}
