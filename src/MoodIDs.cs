/// <summary>
/// Integer identifiers held as const fields, so each value is compiled into every caller and
/// changing one means rebuilding the code that uses it. The ID_ constants cluster in three bands:
/// 100–141, 200–221 and 502–550. No two ID_ constants share a value. SM_ITEMID_DEFENCE stands apart
/// at 13. The groups follow the names rather than the numbers, since several groups take values
/// from more than one band.
/// </summary>
public static class MoodIDs
{
    /// <summary>
    /// The only constant without the ID_ prefix and the only value below 100.
    /// </summary>
    public const int SM_ITEMID_DEFENCE = 13;

	public const int ID_MEATEATER_POSITIVE = 200;
	public const int ID_MEATEATER_NEGATIVE = 201;
	/// <summary>
	/// Vegetarian positive is 203 and negative is 202, the reverse of the meat-eater pair (200
	/// positive, 201 negative), so neither value can be derived from its partner by adding or
	/// subtracting one.
	/// </summary>
	public const int ID_VEGETARIAN_POSITIVE = 203;
	public const int ID_VEGETARIAN_NEGATIVE = 202;
	/// <summary>
	/// The cannibal pair sits in two bands: 108 for negative and 204 for positive.
	/// </summary>
	public const int ID_CANNIBAL_NEGATIVE = 108;
	public const int ID_CANNIBAL_POSITIVE = 204;
	public const int ID_ATE_MEAL_II = 131;
	public const int ID_ATE_MEAL_III = 132;
	public const int ID_COLONIST_DIED = 209;
	public const int ID_COLONIST_BREAKDOWN_AFTER = 210;

	public const int ID_MEDICAL_SUPPLIES_LESS = 502;
	public const int ID_MEDICAL_SUPPLIES_MUCH = 503;

	public const int ID_ROOMSIZE_SMALL = 511;
	public const int ID_ROOMSIZE_LARGE = 512;
	public const int ID_ROOMBEAUTY_SMALL = 513;
	public const int ID_ROOMBEAUTY_LARGE = 514;

	public const int ID_COMMUNITYROOMSIZE_SMALL = 522;
	public const int ID_COMMUNITYROOMBEAUTY_SMALL = 523;
	public const int ID_COMMUNITYROOMENTERTAINMENT_SMALL = 524;
	public const int ID_COMMUNITYROOMITEMS = 525;

	public const int ID_HOSPITALROOMSIZE_SMALL = 528;
	public const int ID_HOSPITALROOMBEAUTY_SMALL = 529;
	/// <summary>
	/// The hospital group uses 528, 529 and 531; no constant here holds 530.
	/// </summary>
	public const int ID_HOSPITALROOMBEDS_SMALL = 531;

	public const int ID_WINDOWS_NOT_ENOUGH = 535;

	public const int ID_EXPECTATION_ALLMEET = 517;

	/// <summary>
	/// Relationship values span three bands: 537, 538, 540 and 548; then 213 to 216; and 138, which
	/// falls inside the 133–141 prisoner run.
	/// </summary>
	public const int ID_RELATIONSHIP_PARTNER = 537;
	public const int ID_RELATIONSHIP_MARRIAGE = 540;
	public const int ID_RELATIONSHIP_WANT_PARTNERBED = 538;
	public const int ID_RELATIONSHIP_PARTNER_DIED = 213;
    public const int ID_RELATIONSHIP_BREAKUP = 214;
    public const int ID_RELATIONSHIP_RS_PARTNER_LEFT_SPACESHIP = 215;
    public const int ID_RELATIONSHIP_RS_PARTNER_LEFT_MAP = 216;
    public const int ID_RELATIONSHIP_RS_PARTNER_IMPRISONED = 548;
	public const int ID_RELATIONSHIP_RS_PARTNER_SELL = 138;

	public const int ID_COLONISTSTART_SINGLE = 100;
	public const int ID_COLONISTSTART_MULTI = 101;

	public const int ID_COLONISTREQUEST_JOIN = 111;
	public const int ID_COLONISTREQUEST_DENIED = 112;
	public const int ID_COLONISTREQUEST_TIMEOUT = 116;

	public const int ID_COLONISTNEWJOINED_SINGLE = 113;
	public const int ID_COLONISTNEWJOINED_MULTI = 114;

	public const int ID_COLONISTUNKNOWN_JOIN = 115;

	public const int ID_COLONISTOWN_BURRIED_CHEAP = 117;
	public const int ID_COLONISTOWN_BURRIED_ACCEPTABLE = 118;
	public const int ID_COLONISTOWN_DESTROYED_BUTCHER = 119;
	public const int ID_COLONISTOWN_DESTROYED_RB = 120;
	public const int ID_COLONISTOWN_ROTTING_SMELL = 121;

	public const int ID_COLONIST_BUY_JOIN = 127;
	public const int ID_COLONIST_BUY_JOIN_OTHERS = 128;

	public const int ID_COLONIST_SELL_JOIN = 129;
	public const int ID_COLONIST_SELL_JOIN_OTHERS = 130;

	/// <summary>
	/// 532 lies between the hospital's 531 and the windows value 535, and away from 541 for the
	/// player captive.
	/// </summary>
	public const int ID_STATUS_CAPTIVE_BY_TRADER = 532;
	public const int ID_STATUS_CAPTIVE_BY_PLAYER = 541;

	public const int ID_PRISONCELL_ROOMSIZE_SMALL = 542;
	public const int ID_PRISONCELL_ROOMSIZE_LARGE = 543;
	public const int ID_PRISONCELL_ROOMBEAUTY_LOW = 544;
	public const int ID_PRISONCELL_ROOMBEAUTY_HIGH = 545;
	public const int ID_PRISONCELL_ROOMDEMORALIZATION_HIGH = 546;
	public const int ID_PRISONCELL_INMATES = 547;

	public const int ID_WILL_BROKEN = 133;
	public const int ID_PRISONER_SOLD = 134;
	public const int ID_COLONIST_PRISONER_JOIN = 135;
	public const int ID_COLONIST_PRISONE_OTHERS_SINGLE = 136;
	public const int ID_COLONIST_PRISONE_OTHERS_MULTI = 137;
	public const int ID_COLONIST_PRISONEBROTHER_JOIN = 139;
	public const int ID_COLONIST_PRISONEBROTHER_OTHERS_SINGLE = 140;
	public const int ID_COLONIST_PRISONEBROTHER_OTHERS_MULTI = 141;

	public const int ID_PET_OWN = 549;
	public const int ID_PET_NO_OWN = 550;

	public const int ID_PET_DIED = 217;
	public const int ID_PET_BURRIED_CHEAP = 218;
	/// <summary>
	/// This value is 219, continuing the pet sequence; the neighbouring pet ids run 217, 218, 220, 221.
	/// </summary>
	public const int ID_PET_BURRIED_ACCEPTABLE = 219;
	public const int ID_PET_DESTROYED_BUTCHER = 220;
	public const int ID_PET_DESTROYED_RB = 221;
}
