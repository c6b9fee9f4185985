/*
 * Snapshots an npc's attribute state for saving: skill values, traits, expectation entries,
 * per-activity speed modules and item spawn tallies, six weapon and charisma multipliers, and
 * nested trait, expectation and entertainment controllers. Three nested types describe the array
 * elements. Every array starts empty and every object field is created on construction, so a new
 * instance has no null member at this level; the speed modules' own sub-objects, however, do start
 * null.
 */
using System;

[Serializable]
public class SaveNpcAttributeController
{
	/// <summary>
	/// One skill entry: its type, value, level, talent level and a byte array of attributes.
	/// </summary>
	[Serializable]
	public class SaveNpcSkillValue
	{
		public NpcAttributeManager.SKILL_TYPE SkillType;

		public int Value;

		public int Level;

		public int TalentLevel;

		/// <summary>
		/// Has no initializer, so a new entry holds null here rather than an empty array.
		/// </summary>
		public byte[] SkillAttributes;
	}

	[Serializable]
	public class SaveNpcTrait
	{
		public int ID;
	}

	[Serializable]
	public class SaveNpcExpectationContainer
	{
		public int EXPID;

		public int EXPINDEX;

		public int NpcExpectationInfoID;

		public bool IsMet;

		public BuildingManager.FURNITURE_TYPE FurnitureType;

		public int ConstructionsCount;

		public int ConstructionItemID;
	}

	public int EXPID;

	/// <summary>
	/// Zero-length array, so loading code can iterate it without a null check on a new instance.
	/// </summary>
	public SaveNpcSkillValue[] SaveNpcSkillValues = new SaveNpcSkillValue[0];

	public SaveNpcTrait[] SaveNpcTraits = new SaveNpcTrait[0];

	/// <summary>
	/// There are eleven speed modules, one per activity, from run speed to doctor; each is created
	/// here, but their span and evaluate members start null.
	/// </summary>
	public SaveNpcAttributeSpeedModule SaveNpcAttributeSpeedModuleRunSpeed = new SaveNpcAttributeSpeedModule();

	public SaveNpcAttributeSpeedModule SaveNpcAttributeSpeedConsume = new SaveNpcAttributeSpeedModule();

	public SaveNpcAttributeSpeedModule SaveNpcAttributeSpeedModuleForester = new SaveNpcAttributeSpeedModule();

	public SaveNpcAttributeSpeedModule SaveNpcAttributeSpeedModuleMiner = new SaveNpcAttributeSpeedModule();

	public SaveNpcAttributeSpeedModule SaveNpcAttributeSpeedModuleFarmer = new SaveNpcAttributeSpeedModule();

	public SaveNpcAttributeSpeedModule SaveNpcAttributeSpeedModuleConstruction = new SaveNpcAttributeSpeedModule();

	public SaveNpcAttributeSpeedModule SaveNpcAttributeSpeedModuleCrafting = new SaveNpcAttributeSpeedModule();

	public SaveNpcAttributeSpeedModule SaveNpcAttributeSpeedModuleCooking = new SaveNpcAttributeSpeedModule();

	public SaveNpcAttributeSpeedModule SaveNpcAttributeSpeedModuleScience = new SaveNpcAttributeSpeedModule();

	public SaveNpcAttributeSpeedModule SaveNpcAttributeSpeedModuleScienceCOF = new SaveNpcAttributeSpeedModule();

	public SaveNpcAttributeSpeedModule SaveNpcAttributeSpeedDoctor = new SaveNpcAttributeSpeedModule();

	/// <summary>
	/// Forester, miner and farmer also get item spawn tallies, matching the speed modules of the
	/// same names.
	/// </summary>
	public SaveNpcAttributeItemSpawnController SaveNpcAttributeItemSpawnControllerForester = new SaveNpcAttributeItemSpawnController();

	public SaveNpcAttributeItemSpawnController SaveNpcAttributeItemSpawnControllerMiner = new SaveNpcAttributeItemSpawnController();

	public SaveNpcAttributeItemSpawnController SaveNpcAttributeItemSpawnControllerFarmer = new SaveNpcAttributeItemSpawnController();

	public SaveNpcAttributeController.SaveNpcExpectationContainer[] SaveNpcExpectations = new SaveNpcAttributeController.SaveNpcExpectationContainer[0];

	/// <summary>
	/// All six multipliers default to 1.
	/// </summary>
	public float AttributeMeleeWeaponSpeed = 1f;

	public float AttributeRangeWeaponSpeed = 1f;

	public float AttributeRangeWeaponAccuracy = 1f;

	public float AttributeCharismModifier = 1f;

	public float AttributeMeleeWeaponDefence = 1f;

	public float AttributeRangeWeaponDefence = 1f;

	/// <summary>
	/// The three nested controllers are created eagerly, so none starts null.
	/// </summary>
	public SaveNpcTraitController SaveNpcTraitController = new SaveNpcTraitController();

	public SaveNpcExpectationController SaveNpcExpectationController = new SaveNpcExpectationController();

	public SaveNpcEntertainmentController SaveNpcEntertainmentController = new SaveNpcEntertainmentController();
}
