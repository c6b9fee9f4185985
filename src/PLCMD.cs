/// <summary>
/// Static float constants, one per action kind, taking only four values: 150 for default and
/// interaction, 240 for most jobs such as planting, building, repairing, refuelling, crafting and
/// terrain jobs, 360 for the default action, construction looting and science, and 720 for
/// transport to a zone or build component and for consuming. Being const, the values are compiled
/// into each caller, so a caller in another assembly keeps the old value until it is rebuilt.
/// </summary>
public static class PLCMD
{
	public const float TIME_DEFAULT = 150f;

	public const float TIME_INTERACTION = 150f;

	public const float ACTION_DEFAULT = 360f;

	public const float TIME_PLANT_PREPARE = 240f;

	public const float TIME_PLANT_HARVEST = 240f;

	public const float TIME_TRANSPORT_TO_ZONE = 720f;

	public const float TIME_TRANSPORT_TO_BC = 720f;

	public const float TIME_CONSUME = 720f;

	public const float TIME_BUILD = 240f;

	public const float TIME_TRANSPORT_TO_BUILD = 240f;

	public const float TIME_CLEAR_ITEMS = 240f;

	public const float TIME_BUILD_DESTROY = 240f;

	public const float TIME_BUILD_REPAIR = 240f;

	public const float TIME_REFUEL = 240f;

	public const float TIME_TERRAINJOB_TREE = 240f;

	public const float TIME_TERRAINJOB_MINE = 240f;

	public const float TIME_BUTCHER_STATIC = 240f;

	public const float TIME_GRAVE_BURY = 240f;

	public const float TIME_CRAFT = 240f;

	public const float TIME_EQUIP_ON_CONSTRUCTION = 240f;

	public const float TIME_LOOT_CONSTRUCTION = 360f;

	public const float TIME_SPACE_PROGRAM = 240f;

	public const float TIME_MAKE_SCIENCE = 360f;
}
