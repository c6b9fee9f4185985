/*
 * Shows a popup for one schedule hour of an NPC. ReInit activates and positions it, SetIndex
 * writes the hour range along with that hour's type colour and localized title, and SetNull hides
 * it again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class UITopNpcSectionScheduleInfoPanelScript : MonoBehaviour
{
	[SerializeField]
	private Vector2 offSet;

	[SerializeField]
	private RectTransform rectTransform;

	[SerializeField]
	private RectTransform rectTransformStatus;

	[SerializeField]
	private TextMeshProUGUI textStatus;

	[SerializeField]
	private Image imageColor;

	[SerializeField]
	private TextMeshProUGUI textHourType;

	public void ReInit(Vector2 position, int index, Npc npc)
	{
		if (!base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(value: true);
		}
		// The serialized offSet shifts the popup away from the anchor position it is given.
		rectTransform.anchoredPosition = position + offSet;
		SetIndex(index, npc);
	}

	public void SetIndex(int index, Npc npc)
	{
		// A null npc leaves the popup's content unchanged.
		if (!(npc == null))
		{
			// The label is the hour range; for example, index 7 gives "7 - 8h:".
			textStatus.text = index + " - " + (index + 1) + "h:";
			// Hour types not listed below keep the previous colour and title.
			switch (npc.NpcStatusController.StatusScheduleController.HourTypes[index])
			{
			case StatusScheduleController.HOUR_TYPE.SLEEP:
				imageColor.color = MainManager.Constants.COLOR_SCHEDULE_HOUR_SLOT_SLEEP;
				textHourType.text = LanguageManager.GetEntry("status_schedule_sleep_title");
				break;
			case StatusScheduleController.HOUR_TYPE.WORK:
				imageColor.color = MainManager.Constants.COLOR_SCHEDULE_HOUR_SLOT_WORK;
				textHourType.text = LanguageManager.GetEntry("status_schedule_work_title");
				break;
			case StatusScheduleController.HOUR_TYPE.EAT:
				imageColor.color = MainManager.Constants.COLOR_SCHEDULE_HOUR_SLOT_EAT;
				textHourType.text = LanguageManager.GetEntry("status_schedule_eat_title");
				break;
			case StatusScheduleController.HOUR_TYPE.FREETIME:
				imageColor.color = MainManager.Constants.COLOR_SCHEDULE_HOUR_SLOT_FREETIME;
				textHourType.text = LanguageManager.GetEntry("status_schedule_freetime_title");
				break;
			}
			// Rebuilds the status layout immediately so that its size matches the new text within
			// this frame.
			LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformStatus);
		}
	}

	public void SetNull()
	{
		base.gameObject.SetActive(value: false);
	}

	public void SetPosition()
	{
	}

	public void SetText(int index)
	{
	}
}
