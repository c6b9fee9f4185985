/*
 * Fills one achievement goal row for a given AI player. ReInit asks AIAchievementManager for the
 * title and value text through ref strings, writes them to the labels, and shows exactly one of
 * the met or not-met icons. SetColor tints both labels.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIAchivementGoalInfoPanelScript : MonoBehaviour
{
	[SerializeField] TextMeshProUGUI textGoalTitle = null;
	[SerializeField] TextMeshProUGUI textGoalValue = null;

	[SerializeField] Image imageMark = null;
	[SerializeField] Image imageNotMet = null;

	public void ReInit(int aiPlayerID, AchievementGoalInfo achievementGoalInfo, bool isMet)
	{
		string title = string.Empty;
		string valueStr = string.Empty;

		// Both strings start empty and are filled by reference, so any string the call leaves
		// unset appears as blank text.
		AIAchievementManager.CreateAchievementMsg(aiPlayerID, achievementGoalInfo, isMet, ref title, ref valueStr);
		
		textGoalTitle.text = title;

		textGoalValue.text = valueStr;

		imageMark.enabled = isMet;
		imageNotMet.enabled = !isMet;
	}
	
	public void SetColor(Color c)
	{
		textGoalTitle.color = c;
		textGoalValue.color = c;
	}
}
