/*
 * Holds a row's schedule column, made up of the panel tint, the hour slot strip and the night
 * worker trait icon; Init passes the row and NPC on to the slot strip.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITopNpcSectionSchedulePanelScript : MonoBehaviour
{
	[SerializeField]
	public Image ImagePanel;

	[SerializeField]
	public UITopNpcSectionScheduleSlotPanelScript UITopNpcSectionScheduleSlotPanelScript;

	[SerializeField]
	public Image ImageTrait;

	public void Init(UITopNpcSectionMainPanelScript uiTopNpcSectionMainPanelScript, Npc npc)
	{
		UITopNpcSectionScheduleSlotPanelScript.Init(uiTopNpcSectionMainPanelScript, npc);
	}
}
