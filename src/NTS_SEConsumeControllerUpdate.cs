/// <summary>
/// Carries a timestamped object and feeder, Type, ErrorType, NewValue, consumable item ID, and six
/// flags from IsFood to IsFeedSupplyBag.
/// </summary>
public struct NTS_SEConsumeControllerUpdate
{
	public long TimeStamp;

	public int NTIdentityIDObject;

	public int NTIdentityIDObjectFeeder;

	public byte Type;

	public float NewValue;

	public int ItemConsumableID;

	public byte ErrorType;

	public bool IsFood;

	public bool IsSupplyBag;

	public bool IsDrink;

	public bool IsAnimal;

	public bool IsFeeder;

	public bool IsFeedSupplyBag;
}
