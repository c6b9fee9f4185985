/*
 * One achievement: its key, title, met flag, verify type and the list of condition parts.
 */
using System.Collections.Generic;

public class AchievementGoal
{
	public string KeyThis;

	public string Title;

	public bool IsMet;

	public AIAchievementManager.ACHIEVEMENT_VERIFY_TYPE AchievementVerifyType;

	public List<AchievementGoalInfo> AchievementGoalInfos = new List<AchievementGoalInfo>();
}
