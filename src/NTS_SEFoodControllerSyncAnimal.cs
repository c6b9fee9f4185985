/// <summary>
/// Carries a timestamped object identity paired with a single float NewValue.
/// </summary>
public struct NTS_SEFoodControllerSyncAnimal
{
	public long TimeStamp;

	public int NTIdentityIDObject;

	public float NewValue;
}
