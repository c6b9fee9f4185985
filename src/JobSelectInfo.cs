/// <summary>
/// Holds the result of checking a JobInfo: a pair of validity flags, a reason category and a text
/// message. A value is made with the constructor or Null(), then one of the Ret methods sets the
/// IsNull/IsValid pair (and sometimes Msg or InvalidType) on that variable and returns a copy, so a
/// check can end in a single return statement. IsInvalid reads the pair back. Most of the static
/// MSG_ members look up a LanguageManager entry on every read and wrap it as " (text)" so it can be
/// appended straight after other text. A few add Unity rich-text color tags or format numbers into
/// the entry.
/// </summary>
public struct JobSelectInfo
{
	/// <summary>
	/// Reason category for a failed check. The constructor starts it at UNKNOWN, and only
	/// RetInvalidWithMsg and RetNullWithInvalid change it, so the other Ret methods keep whatever
	/// value was there before.
	/// </summary>
	public JVF.INVALID InvalidType;

	/// <summary>
	/// Together with IsValid this encodes three states set by the Ret methods: null (IsNull true,
	/// IsValid false), valid (false, true) and invalid with a reason (false, false). No shown
	/// method sets both to true.
	/// </summary>
	public bool IsNull;

	/// <summary>
	/// Inside this struct it is only read through IsInvalid, which combines it with IsNull, so
	/// testing IsValid alone can disagree with IsInvalid.
	/// </summary>
	public bool IsValid;

	/// <summary>
	/// Set only by the constructor; every Ret method keeps it, so the returned copy still refers to
	/// the same JobInfo.
	/// </summary>
	public JobInfo JobInfo;

	/// <summary>
	/// Reason or hint text, usually one of the MSG_ strings that already carry their own leading
	/// space and parentheses. RetValid, RetInvalid, RetNull and RetNullWithInvalid do not touch it,
	/// so an earlier message survives those calls.
	/// </summary>
	public string Msg;

	public object NTS;

	/// <summary>
	/// Starts at -1 from the constructor, while Null() leaves it at 0, so a test for -1 does not
	/// match values built by Null().
	/// </summary>
	public int Info;

	/// <summary>
	/// Starts in the null state with an empty message and an UNKNOWN reason; a Ret method is then
	/// needed to move it to valid or invalid.
	/// </summary>
	public JobSelectInfo(JobInfo jobInfo)
	{
		this.InvalidType = JVF.INVALID.UNKNOWN;
		this.JobInfo = jobInfo;
		this.IsNull = true;
		this.IsValid = false;
		this.Msg = string.Empty;
		this.NTS = null;
		this.Info = -1;
	}

	/// <summary>
	/// True for both the null state and the invalid-with-reason state; only IsValid true together
	/// with IsNull false counts as valid. Example: after RetInvalidWithMsg, IsNull is false and
	/// IsValid is false, so this returns true.
	/// </summary>
	public bool IsInvalid()
	{
		return !this.IsValid || this.IsNull;
	}

	/// <summary>
	/// Because this is a struct, the method changes the variable it is called on and returns a copy
	/// of it; called on a readonly field, only a hidden copy would change. Msg and InvalidType are
	/// left as they were.
	/// </summary>
	public JobSelectInfo RetValid()
	{
		this.IsNull = false;
		this.IsValid = true;
		return this;
	}

	/// <summary>
	/// Has the same flag effect as RetNull. Neither method clears Msg or sets InvalidType, so use
	/// RetNullWithInvalid when a reason category must be recorded.
	/// </summary>
	public JobSelectInfo RetInvalid()
	{
		this.IsNull = true;
		this.IsValid = false;
		return this;
	}

	/// <summary>
	/// Valid result that still carries text, such as a percentage or chance string built by the
	/// MSG_ helpers below.
	/// </summary>
	public JobSelectInfo RetValidWithMsg(string msg)
	{
		this.Msg = msg;
		this.IsNull = false;
		this.IsValid = true;
		return this;
	}

	/// <summary>
	/// Unlike RetInvalid this leaves IsNull false, so the value stays distinguishable from a null
	/// result while IsInvalid still returns true. The reason category falls back to UNKNOWN when it
	/// is not passed.
	/// </summary>
	public JobSelectInfo RetInvalidWithMsg(string msg, JVF.INVALID invalid = JVF.INVALID.UNKNOWN)
	{
		this.InvalidType = invalid;
		this.IsValid = false;
		this.IsNull = false;
		this.Msg = msg;
		return this;
	}

	/// <summary>
	/// Validity is chosen at run time: isValid false gives the invalid-with-reason state (IsNull
	/// false), and true gives the valid state. InvalidType is not changed.
	/// </summary>
	public JobSelectInfo RetSquad(string msg, bool isValid)
	{
		this.Msg = msg;
		this.IsNull = false;
		this.IsValid = isValid;
		return this;
	}

	public static int FixedValue
	{
		get
		{
			return 2;
		}
	}

	/// <summary>
	/// Msg and InvalidType are not reset, so a value reused after RetInvalidWithMsg keeps its old
	/// message.
	/// </summary>
	public JobSelectInfo RetNull()
	{
		this.IsNull = true;
		this.IsValid = false;
		return this;
	}

	/// <summary>
	/// Null state that still records a reason category; Msg is left unchanged.
	/// </summary>
	public JobSelectInfo RetNullWithInvalid(JVF.INVALID invalid)
	{
		this.InvalidType = invalid;
		this.IsNull = true;
		this.IsValid = false;
		return this;
	}

	/// <summary>
	/// Built with an object initializer on the default struct rather than the constructor. JobInfo,
	/// Msg and NTS therefore hold their defaults (Msg is null rather than empty), Info is 0 rather
	/// than -1, and InvalidType is the enum's zero value instead of being set to UNKNOWN
	/// explicitly.
	/// </summary>
	public static JobSelectInfo Null()
	{
		return new JobSelectInfo
		{
			IsNull = true,
			IsValid = false
		};
	}

	/// <summary>
	/// Each property like this one looks the entry up on every read, so the text follows the
	/// current language. The result begins with a space and is wrapped in parentheses so it can be
	/// appended directly after other text.
	/// </summary>
	public static string MSG_UNKNOWN
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_unknown") + ")";
		}
	}

	public static string MSG_ISWFSV
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_iswfsv") + ")";
		}
	}

	/// <summary>
	/// A plain static field with fixed text and no localized lookup, so it does not change with the
	/// language, and any code can reassign it.
	/// </summary>
	public static string MSG_WSV = " (WSV!)";

	public static string MSG_NOMAIN
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_not_main") + ")";
		}
	}

	public static string MSG_NOPATH
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_no_path") + ")";
		}
	}

	public static string MSG_NOZONE
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_no_zone") + ")";
		}
	}

	public static string MSG_NOITEM
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_no_item") + ")";
		}
	}

	public static string MSG_NOT_ENOUGH_ITEM
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_not_enough_item") + ")";
		}
	}

	public static string MSG_NOMARK
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_no_mark") + ")";
		}
	}

	public static string MSG_NOT_STABLE
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_not_stable") + ")";
		}
	}

	public static string MSG_NOT_PREPARED
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_not_prepared") + ")";
		}
	}

	public static string MSG_NOT_FULLGROWN
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_not_fullgrown") + ")";
		}
	}

	public static string MSG_BLOCKED
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_blocked") + ")";
		}
	}

	public static string MSG_NO_CONSTRUCTION_CHANGE
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_no_construction_change") + ")";
		}
	}

	public static string MSG_NO_TEC_SELECTED
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_no_technology_selected") + ")";
		}
	}

	public static string MSG_NO_TEC_POINT_REQ
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_no_technology_point_required") + ")";
		}
	}

	public static string MSG_NO_PLANT_SELECTED
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_no_plant_selected") + ")";
		}
	}

	public static string MSG_NO_COLONIST_SELECTED
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_no_colonist_selected") + ")";
		}
	}

	public static string MSG_NOTHING_SELECTED
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_nothing_selected") + ")";
		}
	}

	public static string MSG_COLONIST_NOT_SELECTED
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_colonist_not_selected") + ")";
		}
	}

	public static string MSG_NO_WRONG_BED
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_wrong_bed") + ")";
		}
	}

	public static string MSG_NO_BED_AVAILABLE
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_no_bed_available") + ")";
		}
	}

	public static string MSG_MAX_FUEL
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_max_fuel") + ")";
		}
	}

	public static string MSG_CRAFT_ITEMS_REQ
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_craft_not_all_items") + ")";
		}
	}

	public static string MSG_NO_FUEL
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_no_fuel") + ")";
		}
	}

	public static string MSG_NO_POWER
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_no_power") + ")";
		}
	}

	public static string MSG_OVERPOWERED
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_overpowered") + ")";
		}
	}

	public static string MSG_ALREADY_ACTIVE
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_already_active") + ")";
		}
	}

	public static string MSG_NOAMMO
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_no_ammo") + ")";
		}
	}

	public static string MSG_AMMOFULL
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_ammo_full") + ")";
		}
	}

	public static string MSG_NOT_POSSIBLE
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_not_possible") + ")";
		}
	}

	public static string MSG_CANNOTBREAKTHROUGHFLOOR
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_cannotbreakthroughfloors") + ")";
		}
	}

	public static string MSG_ALL_USED
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_all_used") + ")";
		}
	}

	public static string MSG_NOTHING_TO_MEDICATE
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_medicate_nothing") + ")";
		}
	}

	public static string MSG_WRONG_MEDICINE
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_wrong_medicine") + ")";
		}
	}

	public static string MSG_NOT_IN_BED
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_medicate_no_bed") + ")";
		}
	}

	public static string MSG_AUTO_ASSIGN
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_valid_auto_assign") + ")";
		}
	}

	/// <summary>
	/// Resolves the butcher type to an item and inserts that item's title into the entry. If no
	/// item is found, Settings.UNKNOWN is inserted instead, so a missing item does not cause a null
	/// dereference here.
	/// </summary>
	public static string MSG_CANNOTEAT_CORPSETYPE(ItemFoodManager.BUTCHER_TYPE butcherType)
	{
		ItemButcher itemButcherByButcherType = ItemDataBase.GetItemButcherByButcherType(butcherType);
		return " (" + LanguageManager.GetEntryAndReplaceValues("colonist_job_command_cannot_eat_corpsetypes", new string[]
		{
			(itemButcherByButcherType == null) ? Settings.UNKNOWN : itemButcherByButcherType.PSIItem.Title
		}) + ")";
	}

	/// <summary>
	/// Same fallback pattern as MSG_CANNOTEAT_CORPSETYPE: when no trait info is found,
	/// Settings.UNKNOWN is inserted as the title.
	/// </summary>
	public static string MSG_OWNER_HAS_TRAIT(NpcTraitManager.TRAIT_TYPE traitType)
	{
		NpcTraitInfo npcTraitInfoByType = NpcTraitManager.GetNpcTraitInfoByType(traitType);
		return " (" + LanguageManager.GetEntryAndReplaceValues("colonist_job_command_owner_has_trait", new string[]
		{
			(npcTraitInfoByType == null) ? Settings.UNKNOWN : npcTraitInfoByType.Title
		}) + ")";
	}

	/// <summary>
	/// A multi-lock container gets the entry as is, with no name inserted. Any other lock object
	/// has its creature name substituted into the same entry through ReplaceValues.
	/// </summary>
	public static string MSG_CAGE_BLOCKED(object lockObject)
	{
		if (lockObject is ItemContainerMultiLock)
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_cage_blocked") + ")";
		}
		return " (" + LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_command_invalid_cage_blocked"), new string[]
		{
			Creature.TryGetNemeOfCreature(lockObject)
		}) + ")";
	}

	/// <summary>
	/// With isColor the text is wrapped in bold and the negative attribute color using Unity
	/// rich-text tags. ToHtmlStringRGBA returns eight hex digits without a '#', hence the prefix.
	/// Without color, the same entry is returned in plain parentheses.
	/// </summary>
	public static string MSG_SKILL_LOW_RED(NpcAttributeManager.SKILL_TYPE skillType, bool isColor = true)
	{
		if (isColor)
		{
			string str = UnityEngine.ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);
			return " <b><color=#" + str + ">(" + LanguageManager.GetEntryAndReplaceValues("colonist_job_command_invalid_skill_low", new string[]
			{
				NpcAttributeManager.GetNameOfSkillType(skillType)
			}) + ")</color></b>";
		}
		return " (" + LanguageManager.GetEntryAndReplaceValues("colonist_job_command_invalid_skill_low", new string[]
		{
			NpcAttributeManager.GetNameOfSkillType(skillType)
		}) + ")";
	}

	/// <summary>
	/// The float is cast to int, which truncates toward zero: 4.9 shows as 4 and -2.7 as -2. Unlike
	/// the skill message, isColor has no default here.
	/// </summary>
	public static string MSG_TRUSTVALUE_RED(float value, bool isColor)
	{
		if (isColor)
		{
			string str = UnityEngine.ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);
			return " <b><color=#" + str + ">(" + LanguageManager.GetEntryAndReplaceValues("colonist_job_command_info_badtrustvalue", new string[]
			{
				((int)value).ToString()
			}) + ")</color></b>";
		}
		return " (" + LanguageManager.GetEntryAndReplaceValues("colonist_job_command_info_badtrustvalue", new string[]
		{
			((int)value).ToString()
		}) + ")";
	}

	/// <summary>
	/// Shows the cost as a negative number with at most one decimal: 3 gives "-3" and 2.46 gives
	/// "-2.5". The decimal separator comes from the current culture.
	/// </summary>
	public static string MSG_ACTIONPOINTS(float valueNeeded)
	{
		string costText = "-" + valueNeeded.ToString("0.#");
		return " (" + LanguageManager.GetEntryAndReplaceValues("colonist_job_command_invalid_actionpoints", new string[]
		{
			costText
		}) + ")";
	}

	/// <summary>
	/// Formats have/needed as a fraction, each part with at most one decimal: 1.5 and 4 give
	/// "1.5/4".
	/// </summary>
	public static string MSG_ACTIONPOINTS_NOTENOUGH(float valueHave, float valueNeeded)
	{
		string pointsText = valueHave.ToString("0.#") + "/" + valueNeeded.ToString("0.#");
		return " (" + LanguageManager.GetEntryAndReplaceValues("colonist_job_command_invalid_not_enough_actionpoints", new string[]
		{
			pointsText
		}) + ")";
	}

	/// <summary>
	/// Multiplies by 100 and rounds to a whole percent: 0.456 becomes 45.6 and then "46%". The
	/// colored form has neither a leading space nor parentheses, while the plain form has both.
	/// </summary>
	public static string MSG_MEDICINEVALUE_RED(float value, bool isColor = true)
	{
		if (isColor)
		{
			string str = UnityEngine.ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);
			return "<b><color=#" + str + ">" + LanguageManager.GetEntryAndReplaceValues("colonist_job_command_info_badmedicinevalue", new string[]
			{
				UnityEngine.Mathf.RoundToInt(value * 100f).ToString() + "%"
			}) + "</color></b>";
		}
		return " (" + LanguageManager.GetEntryAndReplaceValues("colonist_job_command_info_badmedicinevalue", new string[]
		{
			UnityEngine.Mathf.RoundToInt(value * 100f).ToString() + "%"
		}) + ")";
	}

	/// <summary>
	/// The entry receives two values in order: the skill's display name first, then the level as an
	/// integer.
	/// </summary>
	public static string MSG_SKILL_RQUIRED(NpcAttributeManager.SKILL_TYPE skillType, int level)
	{
		return " (" + LanguageManager.GetEntryAndReplaceValues("colonist_job_command_invalid_requires_skill", new string[]
		{
			NpcAttributeManager.GetNameOfSkillType(skillType),
			level.ToString()
		}) + ")";
	}

	public static string MSG_RS_PARTNER_THIS
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_in_relationship_this") + ")";
		}
	}

	/// <summary>
	/// Inserts the referenced object's creature name into the entry; what is shown for other
	/// objects depends on TryGetNemeOfCreature.
	/// </summary>
	public static string MSG_RS_PARTNER_OTHER(object referencedObject)
	{
		return " (" + LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_command_in_relationship_other"), new string[]
		{
			Creature.TryGetNemeOfCreature(referencedObject)
		}) + ")";
	}

	public static string MSG_ALREADY_BURNS
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_already_burns") + ")";
		}
	}

	public static string MSG_ALREADY_BURNED
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_already_burned") + ")";
		}
	}

	public static string MSG_BURNED_GROUND
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_burned_ground") + ")";
		}
	}

	public static string MSG_IS_BURNING
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_is_burning") + ")";
		}
	}

	public static string MSG_CAGE_CLOSED
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_cage_closed") + ")";
		}
	}

	public static string MSG_NOANIMALLURERANGE
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_noanimaltolureinrange") + ")";
		}
	}

	public static string MSG_NOTHUNGRY
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_not_hungry") + ")";
		}
	}

	/// <summary>
	/// Uses a technology UI entry rather than a job command entry, so editing that UI text also
	/// changes this message.
	/// </summary>
	public static string MSG_NOT_AVAILABLE_VERSION
	{
		get
		{
			return " (" + LanguageManager.GetEntry("ui_technology_lockedbyversion_title") + ")";
		}
	}

	public static string MSG_FLIGHTPATH_BLOCKED
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_flightpath_blocked") + ")";
		}
	}

	public static string MSG_TOO_DIRTY
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_too_dirty") + ")";
		}
	}

	public static string MSG_MAX_FIREDAMAGE_REACHED
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_max_firedamage_reached") + ")";
		}
	}

	public static string MSG_NON_FLAMABLE
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_not_burnable") + ")";
		}
	}

	public static string MSG_ANIMALCOMMAND_COLONISTRANGESTART
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_animalcommand_colonistrangestart") + ")";
		}
	}

	public static string MSG_ANIMALCOMMAND_COLONISTRANGEEND
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_animalcommand_colonistrangeend") + ")";
		}
	}

	/// <summary>
	/// Wraps arbitrary text in the same " (...)" shape as the localized messages; the text is
	/// neither looked up nor altered.
	/// </summary>
	public static string MSG_SET(string value)
	{
		return " (" + value + ")";
	}

	/// <summary>
	/// Time formatting is left entirely to NTTimeManager; only the parentheses are added here.
	/// </summary>
	public static string MSG_TIMER(float time)
	{
		return " (" + NTTimeManager.ConvertToCoolMappedValue(time) + ")";
	}

	/// <summary>
	/// Scales by 100 and casts to int, which truncates: 0.456 gives " (45%)" and 0.999 gives "
	/// (99%)".
	/// </summary>
	public static string MSG_PERCENT(float value)
	{
		return " (" + (int)(value * 100f) + "%)";
	}

	/// <summary>
	/// Always shows exactly one decimal, rounded by the format: 0.5 gives " (50.0%)" and 0.1234
	/// gives " (12.3%)".
	/// </summary>
	public static string MSG_PERCENT_1D(float value)
	{
		return " (" + (value * 100f).ToString("0.0") + "%)";
	}

	/// <summary>
	/// The localized prefix is joined directly to the number with no space added, so any spacing
	/// has to be part of the entry text.
	/// </summary>
	public static string MSG_CHANCE_PERCENT_1D(float value)
	{
		return " (" + LanguageManager.GetEntry("colonist_job_command_chance_percent") + (value * 100f).ToString("0.0") + "%)";
	}

	/// <summary>
	/// Decimal overload of the same message. Decimal arithmetic keeps values such as 0.125m exact,
	/// giving 12.5 and then "12.5%".
	/// </summary>
	public static string MSG_CHANCE_PERCENT_1D(decimal value)
	{
		return " (" + LanguageManager.GetEntry("colonist_job_command_chance_percent") + (value * 100m).ToString("0.0") + "%)";
	}

	public static string MSG_NOT_VISIBLE
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_not_visible") + ")";
		}
	}

	/// <summary>
	/// The "#.#" format drops leading and trailing zeros: 12.34 gives "12.3", 0.5 gives ".5", and a
	/// distance that rounds to zero produces no digits at all.
	/// </summary>
	public static string MSG_NOT_IN_RANGE(float dist)
	{
		return " (" + LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_command_invalid_not_in_range"), new string[]
		{
			dist.ToString("#.#")
		}) + ")";
	}

	/// <summary>
	/// Needs a non-null npc, since its attribute controller is read unconditionally. For a
	/// shortsighted npc, a second parenthesized group with the trait title is appended after the
	/// range text. Otherwise the output matches the one-argument overload.
	/// </summary>
	public static string MSG_NOT_IN_RANGE(float dist, Npc npc)
	{
		if (npc.NpcAttributeController.HasTrait(NpcTraitManager.TRAIT_TYPE.SHORTSIGHTED))
		{
			return " (" + LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_command_invalid_not_in_range"), new string[]
			{
				dist.ToString("#.#")
			}) + ")" + JobSelectInfo.MSG_SET(NpcTraitManager.GetNpcTraitInfoByType(NpcTraitManager.TRAIT_TYPE.SHORTSIGHTED).Title);
		}
		return " (" + LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_command_invalid_not_in_range"), new string[]
		{
			dist.ToString("#.#")
		}) + ")";
	}

	public static string MSG_PLUS_PERCENTVALUE(int value, bool isColor = true)
	{
		// A plus sign is added only for positive values. Zero shows as "0%", and negatives keep
		// the minus from int formatting: 12 gives "+12%" and -5 gives "-5%".
		string percentText = ((value <= 0) ? string.Empty : "+") + value + "%";
		// This message has no parentheses, only a leading space, in both the colored and the plain
		// form.
		if (isColor)
		{
			string str = UnityEngine.ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT);
			return " <b><color=#" + str + ">" + LanguageManager.GetEntryAndReplaceValues("colonist_job_command_value", new string[]
			{
				percentText
			}) + "</color></b>";
		}
		return " " + LanguageManager.GetEntryAndReplaceValues("colonist_job_command_value", new string[]
		{
			percentText
		});
	}

	/// <summary>
	/// Same text as MSG_PLUS_PERCENTVALUE, but the colored form uses the negative attribute color
	/// instead of the key text color.
	/// </summary>
	public static string MSG_PLUS_PERCENTVALUE_RED(int value, bool isColor = true)
	{
		string percentText = ((value <= 0) ? string.Empty : "+") + value + "%";
		if (isColor)
		{
			string str = UnityEngine.ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);
			return " <b><color=#" + str + ">" + LanguageManager.GetEntryAndReplaceValues("colonist_job_command_value", new string[]
			{
				percentText
			}) + "</color></b>";
		}
		return " " + LanguageManager.GetEntryAndReplaceValues("colonist_job_command_value", new string[]
		{
			percentText
		});
	}

	/// <summary>
	/// Each value is wrapped in its own color tags before it is inserted, so only the numbers are
	/// colored and the surrounding localized text keeps its default color.
	/// </summary>
	public static string MSG_PLUS_TRUSTVALUE(float value0, float value1, bool isColor = true)
	{
		if (isColor)
		{
			string str = UnityEngine.ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT);
			string openTag = "<b><color=#" + str + ">";
			string closeTag = "</color></b>";
			return " (" + LanguageManager.GetEntryAndReplaceValues("colonist_job_command_trust_value", new string[]
			{
				openTag + value0.ToString("0.#") + closeTag,
				openTag + value1.ToString("0.#") + closeTag
			}) + ")";
		}
		return " (" + LanguageManager.GetEntryAndReplaceValues("colonist_job_command_trust_value", new string[]
		{
			value0.ToString("0.#"),
			value1.ToString("0.#")
		}) + ")";
	}

	/// <summary>
	/// Identical to MSG_PLUS_TRUSTVALUE except that the numbers use the negative attribute color.
	/// </summary>
	public static string MSG_PLUS_TRUSTVALUE_RED(float value0, float value1, bool isColor = true)
	{
		if (isColor)
		{
			string str = UnityEngine.ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);
			string openTag = "<b><color=#" + str + ">";
			string closeTag = "</color></b>";
			return " (" + LanguageManager.GetEntryAndReplaceValues("colonist_job_command_trust_value", new string[]
			{
				openTag + value0.ToString("0.#") + closeTag,
				openTag + value1.ToString("0.#") + closeTag
			}) + ")";
		}
		return " (" + LanguageManager.GetEntryAndReplaceValues("colonist_job_command_trust_value", new string[]
		{
			value0.ToString("0.#"),
			value1.ToString("0.#")
		}) + ")";
	}

	/// <summary>
	/// A multi-lock container gets a separate entry with no name. Any other lock object has its
	/// creature name inserted into the used-by entry.
	/// </summary>
	public static string MSG_USED(object lockObject)
	{
		if (lockObject is ItemContainerMultiLock)
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_used_by_eat") + ")";
		}
		return " (" + LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_command_invalid_used_by"), new string[]
		{
			Creature.TryGetNemeOfCreature(lockObject)
		}) + ")";
	}

	/// <summary>
	/// Only the creature name in parentheses, with no localized text around it.
	/// </summary>
	public static string MSG_CREATURE(object lockObject)
	{
		return " (" + Creature.TryGetNemeOfCreature(lockObject) + ")";
	}

	/// <summary>
	/// Uses a creature-doing entry rather than a job command entry, but is wrapped the same way.
	/// </summary>
	public static string MSG_D_IGNORE_FORBID
	{
		get
		{
			return " (" + LanguageManager.GetEntry("creature_doing_ignore_forbid") + ")";
		}
	}

	public static string MSG_ENEMIES_IN_NEAR
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_valid_enenmies_in_near") + ")";
		}
	}

	public static string MSG_COMBATSTATE
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_valid_in_combatstate") + ")";
		}
	}

	public static string MSG_INTERACTING
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_already_interacting") + ")";
		}
	}

	public static string MSG_BUSY
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_busy") + ")";
		}
	}

	public static string MSG_EMPTY
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_itemslot_empty") + ")";
		}
	}

	public static string MSG_NOT_UNDER_LIMIT
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_not_under_limit") + ")";
		}
	}

	public static string MSG_TOO_HOT
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_too_hot") + ")";
		}
	}

	public static string MSG_TOO_DAMAGED
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_too_damaged") + ")";
		}
	}

	public static string MSG_NOT_REPAIRABLE
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_not_repairable") + ")";
		}
	}

	public static string MSG_NOT_DESTROYABLE
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_not_destroyable") + ")";
		}
	}

	public static string MSG_NOT_WORKING
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_not_working") + ")";
		}
	}

	public static string MSG_BC_FULL
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_bc_full") + ")";
		}
	}

	public static string MSG_BC_INVALID
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_bc_invalid") + ")";
		}
	}

	public static string MSG_BC_LOCKED
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_bc_locked") + ")";
		}
	}

	public static string MSG_BC_DEAVTIVATED_BY_PLAYER
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_bc_deactivated_by_player") + ")";
		}
	}

	public static string MSG_BC_DEAVTIVATED_BY_NT_PLAYER
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_bc_deactivated_by_nt_player") + ")";
		}
	}

	public static string MSG_BC_NO_FREE_SEAT
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_no_free_seat") + ")";
		}
	}

	public static string MSG_NO_INTERACTPARTNER
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_no_interaction_parter") + ")";
		}
	}

	public static string MSG_ONWAYTO_MARKETTABLE
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_onwayto_markettable") + ")";
		}
	}

	public static string MSG_NO_ANTENNA
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_no_antenna") + ")";
		}
	}

	public static string MSG_NOT_ENOUGH_CURRENCY
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_not_enough_currency") + ")";
		}
	}

	public static string MSG_NOT_TRANSPORTABLE_WEIGHT
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_not_transportable_weight") + ")";
		}
	}

	public static string MSG_FORBIDDEN
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_not_transportable_forbid") + ")";
		}
	}

	public static string MSG_ATTACK_NOT_POSSIBLE
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_attack_not_possible") + ")";
		}
	}

	public static string MSG_SPACEPROGRAM_DISABLED
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_spaceprogram") + ")";
		}
	}

	public static string MSG_NOT_RESEARCHED
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_not_researched") + ")";
		}
	}

	public static string MSG_MOVEBUILDCOMPONENT_DAMAGED
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_movecosntruction_damaged") + ")";
		}
	}

	public static string MSG_PRODUCTIONLIMIT_REACHED
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_productionlimit_reached") + ")";
		}
	}

	/// <summary>
	/// Like every other parameterless message here, this one builds a new string on each read, so
	/// storing the result keeps the language that was active at that moment.
	/// </summary>
	public static string MSG_IS_BLOCKED_BY_MOVE
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_is_blocked_by_move") + ")";
		}
	}

	public static string MSG_NO_PRISON_CELL
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_imprison_cell_colonist") + ")";
		}
	}

	public static string MSG_WILL_ALREADY_BROKEN
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_prisoner_will_already_broken") + ")";
		}
	}

	public static string MSG_IS_PARTNER
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_rspartner") + ")";
		}
	}

	public static string MSG_IS_NOPLACE
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_invalid_noplace") + ")";
		}
	}

	public static string MSG_NOT_DECOMPOSING
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_not_decomposing") + ")";
		}
	}

	public static string MSG_DECOMPOSING
	{
		get
		{
			return " (" + LanguageManager.GetEntry("colonist_job_command_decomposing") + ")";
		}
	}
}
