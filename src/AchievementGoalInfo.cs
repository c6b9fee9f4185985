/// <summary>
/// One condition of an achievement. Which fields are read depends on its AchievemenGoal type.
/// </summary>
public class AchievementGoalInfo
{
	public AIAchievementManager.ACHIEVEMENT_GOAL AchievemenGoal;

	public int ItemIDDefault;

	public int CountDefault;

	public float ValueDefault;

	public int ItemIDSE;

	public float ValueSE;

	public int ItemIDBuildComponent;

	public int ItemIDDefaultCombined;
}
