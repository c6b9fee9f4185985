/// <summary>
/// Plain data holder with defaults: two timeouts of 30, a minimum plant count and a factor.
/// </summary>
public class AIAnimalHerdAttackEventInfo
{
	public float TimeQuitEventAttackDirect = 30;

	public float TimeQuitEventAttackPlants = 30;
	public int MinPlantsToDestroy = 50;
	public float PlantsToDestroyFactor = 0.45f;
}
