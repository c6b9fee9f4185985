/// <summary>
/// Wraps exactly one NTS_SEFoodControllerSyncAnimal value, not an array.
/// </summary>
public struct NTS_SEFoodControllerSyncAnimalGroup
{
	public NTS_SEFoodControllerSyncAnimal NTS_SEFoodControllerSyncAnimal;
}
