/*
 * One task line in a quest view. ReInit shows the icon matching the task state, sets the text,
 * then resizes the row to the laid-out text height plus yADD so longer, wrapped text gets a taller
 * row.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIQuestTaskSlotPanelScript : MonoBehaviour
{
	[SerializeField] public TextMeshProUGUI TextTask = null;
	[SerializeField] Image imagePoint = null;
	[SerializeField] Image imageCompleted = null;
	[SerializeField] Image imageWasCompleted = null;

	[SerializeField] RectTransform rectTransformText = null;
	[SerializeField] RectTransform rectTransformThis = null;

	[SerializeField] float yADD = 8f;

	public void ReInit(string msg, AIQuestController.TASK_COMPLETE_STATE state)
	{
		// All icons are turned off first so at most one is on; a state other than the three
		// handled leaves no icon.
		imagePoint.enabled = false;
		imageCompleted.enabled = false;
		imageWasCompleted.enabled = false;

		if (state == AIQuestController.TASK_COMPLETE_STATE.EMPTY)
		{
			imagePoint.enabled = true;
		}
		else if (state == AIQuestController.TASK_COMPLETE_STATE.COMPLETED)
		{
			imageCompleted.enabled = true;
		}
		else if (state == AIQuestController.TASK_COMPLETE_STATE.WAS_COMPLETED)
		{
			imageWasCompleted.enabled = true;
		}

		TextTask.text = msg;

		// The text RectTransform is rebuilt first so its height reflects the new text; for example
		// 40 high text gives a row of 40 + 8 = 48.
		LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformText);

		rectTransformThis.sizeDelta = new Vector2(rectTransformThis.sizeDelta.x, rectTransformText.sizeDelta.y + yADD);
	}
}
