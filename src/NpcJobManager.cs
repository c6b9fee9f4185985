/*
 * Chooses, dispatches and cancels NPC and animal jobs, and maps job icon types to icon data.
 * Section definitions from the Load methods are sorted by FinishLoading so that list index equals
 * section value, then copied into per-NPC lists. A search rebuilds the shared npcJobSectionsLook
 * order for one NPC and walks it. Each section tries a fixed chain of searches, and the first
 * valid JobSelectInfo is sent over the network or handed to NpcJobsSelectInfo. Cancellation
 * collects creatures and finish reasons in NpcJobFinishControllerServer, which
 * ExecuteNpcJobFinishController applies and clears. Shared static scratch lists require each build
 * step and its search to run back to back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NpcJobManager : MonoBehaviour
{
	/// <summary>
	/// Shared definition of one job section, with one entry per section added through
	/// LoadNpcJobSectionInfo. Every per-NPC NpcJobSection made by CreateNpcJobSectionsList points
	/// back to the entry at its own list index.
	/// </summary>
	public class NpcJobSectionInfo
	{
		public NPCJOB_SECTION Type;

		public int Priority;

		public string Title;

		public string Description;

		public Sprite SpriteOn;

		public Sprite SpriteOff;
	}

	/// <summary>
	/// Per-NPC state of one job section. Priority sets the search order: the look-list builders
	/// only pick priorities 6 down to 1, so 0 keeps the section out of normal searches. Those
	/// builders do not read IsOn.
	/// </summary>
	public class NpcJobSection
	{
		public NpcJobSectionInfo NpcJobSectionInfo;

		public NPCJOB_SECTION Type;

		public byte Priority;

		public bool IsOn;

		public int TalentLevel;

		/// <summary>
		/// RecaluclateSkillRelationValues scales this into 0..1 from the skill level mapped to the
		/// section. Sections without a mapped skill end at 0.
		/// </summary>
		public float SkillRelationValue;

		/// <summary>
		/// RecaluclateSkillRelationValues resets this to false on every recalculation.
		/// </summary>
		public bool IsSkillRelationSet;
	}

	/// <summary>
	/// Used both for the loaded templates and for each NPC's own copy. The Create...List methods
	/// copy the template texts, sprites and SubType, and start every copy switched on at priority
	/// 3.
	/// </summary>
	public class NpcJobSubSection
	{
		public NPCJOB_SUB_SECTION SubType;

		public byte Priority;

		public bool IsOn;

		public string Title;

		public string Description;

		public Sprite SpriteOn;

		public Sprite SpriteOff;
	}

	/// <summary>
	/// Selects how CreateNpcJobSectionForLook and CreateNpcJobSectionForLookBeforeSchedule order
	/// sections. Both values run the same loop there. Any other value leaves the list holding only
	/// the forced sections.
	/// </summary>
	public enum JOB_SELECTION_TYPE
	{
		BY_IS_ON = 0,
		BY_PRIORITY = 1
	}

	/// <summary>
	/// Keys for GetJobTypeInfo. Each value maps to one of the serialized icon info fields below,
	/// and any value without a case falls back to the NULL icon info.
	/// </summary>
	public enum NPCJOB_ICONTYPE
	{
		NULL = 0,
		DOCTOR = 1,
		FOREST = 2,
		MINER = 3,
		COOK = 4,
		CRAFT = 5,
		PLANTER = 6,
		BUILDER = 7,
		CARRIER = 8,
		HUNTER = 9,
		SCIENCE = 10,
		GO_THERE = 11,
		KEEP_WATCH = 12,
		EQUIP = 13,
		EAT = 14,
		DRINK = 15,
		ATTACK_MELEE = 16,
		ATTACK_RANGE = 17,
		ATTACK_BURN = 18,
		REFUEL = 19,
		BUTCHER = 20,
		CHANGE_CLOTHES = 21,
		BUILD_CLEAR = 22,
		DESTROY_BUILDCOMPONENT = 23,
		MINE_CAVE = 24,
		BASIC_SCIENCE = 25,
		MODERN_SCIENCE = 26,
		COMPUTER_SCIENCE = 27,
		NUCLEAR_SCIENCE = 28,
		CHANGE_STATE = 29,
		STAY_IN_BED = 30,
		REST_IN_BED = 31,
		CARRIER_REMOVE = 32,
		POWER_ON = 33,
		POWER_OFF = 34,
		GRAVE = 35,
		FLEE = 36,
		BUTCHER_TRANSPORTTO = 37,
		GRAVE_TRANSPORTTO = 38,
		REPAIR = 39,
		REPAIR_TRANSPORTTO = 40,
		RESOURCE_BURN = 41,
		RESOURCE_BURN_TRANSPORTTO = 42,
		INTERACT_TALK = 43,
		SUPPLYBAG = 44,
		MEDICATE_RADIATION_POISONING = 45,
		DISPOSAL_TRANSPORTTO = 46,
		DISPOSAL_TRANSPORTFROM = 47,
		FUELROD_INSTALL = 48,
		FUELROD_CHANGE = 49,
		FUELROD_R_INSTALL = 50,
		FUELROD_R_CHANGE = 51,
		FUELROD_REMOVE = 52,
		LOOT = 53,
		ENTERTAINMENT = 54,
		MAKE_RADIOCALL = 55,
		BUTCHER_STATIC = 56,
		ARTILLERY_RELOAD = 57,
		RS_PARTNER = 58,
		RS_MARRIAGE = 59,
		RS_BREAKUP = 60,
		SPACEPROGRAM_ENTER = 61,
		MOVE_BUILDCOMPONENT = 62,
		IMPRISON = 63,
		INTERACT_PRISONER_LETFREE = 64,
		INTERACT_PRISONER_JOIN = 65,
		INTERACT_PRISONER_BREAKWILL = 66,
		CHANGE_CLOTHES_PRISON = 67,
		PRISONER_EXECUTE = 68,
		EAT_CORPSE = 69,
		TAME_ANIMAL = 70,
		CRAFT_ANIMALFEED = 71,
		REFILL_ANIMALFEEDER = 72,
		LURE_ANIMAL = 73,
		MEDICATE_HERBS = 74,
		MEDICATE_BASIC = 75,
		MEDICATE_MODERN = 76,
		UNEQUIP = 77,
		REPLACE_BUILDCOMPONENT = 78,
		CLEAN_GROUND = 79,
		CLEANING_RAG = 80,
		CLEAN_BROOM = 81,
		FIRE_EXTINGUISH = 82,
		ANIMAL_BUILDER = 83,
		ANIMAL_REPAIR = 84,
		ANIMAL_ATTACK_MELEE = 85,
		ANIMAL_CLEAN_GROUND = 86
	}

	/// <summary>
	/// The numeric values double as list indexes. CreateNpcJobSectionsList casts each index to this
	/// type, and CheckRestMustCreateDoctorJob reads index 0 as DOCTOR. GetNpcJobSectionByKey
	/// returns NULL for keys it does not know.
	/// </summary>
	public enum NPCJOB_SECTION
	{
		DOCTOR = 0,
		PRISONGUARD = 1,
		FOREST = 2,
		MINER = 3,
		COOK = 4,
		CRAFT = 5,
		ANIMALS = 6,
		PLANTER = 7,
		MACHINE_OPERATOR = 8,
		BUILDER = 9,
		TRANSPORTER = 10,
		HUNTER = 11,
		SCIENCE = 12,
		NULL = 13
	}

	/// <summary>
	/// Doctor sub-sections come first and prison guard ones follow.
	/// GetNpcJobSubSectionDoctorTypeOfKey parses these member names from data keys.
	/// </summary>
	public enum NPCJOB_SUB_SECTION
	{
		DOCTOR_MEDICATE = 0,
		DOCTOR_TRANSPORT = 1,
		DOCTOR_FEED = 2,
		PRISONGUARD_EXECUTER = 3,
		PRISONGUARD_INTERACTION = 4,
		PRISONGUARD_FEED = 5
	}

	/// <summary>
	/// Equals the highest priority the look-list builders scan. Those loops use a literal 6, not
	/// this constant, so changing the priority range means changing both.
	/// </summary>
	public const byte MAX_PRIORITIES = 6;

	/// <summary>
	/// Filled by LoadNpcJobSectionInfo and sorted by Type in FinishLoading. After the sort an
	/// entry's index equals its section value, provided each section from 0 upward is loaded
	/// exactly once.
	/// </summary>
	public static List<NpcJobSectionInfo> NpcJobSectionInfos = new List<NpcJobSectionInfo>();

	/// <summary>
	/// Doctor sub-section templates in load order. CreateNpcJobSubSectionsDoctorList copies them
	/// into each NPC.
	/// </summary>
	public static List<NpcJobSubSection> NpcJobSubSectionsDoctor = new List<NpcJobSubSection>();

	/// <summary>
	/// Prison guard sub-section templates in load order. CreateNpcJobSubSectionsPrisonGuardList
	/// copies them into each NPC.
	/// </summary>
	public static List<NpcJobSubSection> NpcJobSubSectionsPrisonGuard = new List<NpcJobSubSection>();

	/// <summary>
	/// Section order for the NPC being searched. The CreateNpcJobSectionForLook methods rebuild it,
	/// and SearchNpcJobWork and SearchNpcJobFreeTime read it. Every NPC shares this one static
	/// list, so it only holds the order for the NPC built last.
	/// </summary>
	private static List<NPCJOB_SECTION> npcJobSectionsLook = new List<NPCJOB_SECTION>();

	/// <summary>
	/// Shared by the doctor and prison guard sub-section builders. Each rebuild clears it, so it
	/// reflects whichever of TrySearchDoctorJob or TrySearchPrisonGuardJob ran last.
	/// </summary>
	private static List<NPCJOB_SUB_SECTION> npcJobSubSectionsLook = new List<NPCJOB_SUB_SECTION>();

	/// <summary>
	/// GetNpcSkillsForNpcJobSection returns this instance. The next call clears and refills it, so
	/// a caller that keeps the result must copy it first.
	/// </summary>
	private static List<NpcAttributeController.NpcSkill> npcSkillInfos = new List<NpcAttributeController.NpcSkill>();

	/// <summary>
	/// GetNpcTraitsForNpcJobSection returns this instance and refills it on every call.
	/// </summary>
	private static List<NpcTraitInfo> npcTraitInfos = new List<NpcTraitInfo>();

	private static Dictionary<NpcJobSection, float> skillRelations = new Dictionary<NpcJobSection, float>();

	/// <summary>
	/// Blueprints ordered by priority and then by distance. SearchBuildComponentsPreByPriority
	/// refills it for each builder search.
	/// </summary>
	private static List<BuildComponentPre> buildComponentsPrePriority = new List<BuildComponentPre>();

	/// <summary>
	/// Replace jobs ordered the same way as the blueprints.
	/// SearchTerrainJobsReplacePriorityeByPriority refills it.
	/// </summary>
	private static List<TerrainJobReplaceBuildComponent> terrainJobsReplaceBuildComponentsPriority = new List<TerrainJobReplaceBuildComponent>();

	/// <summary>
	/// Holds the UI job-selection state that LateUpdate refreshes. Some server searches also hand
	/// the jobs they find to it through SelectJobNpc and SelectNpcJob.
	/// </summary>
	public NpcJobsSelectInfo NpcJobsSelectInfo = new NpcJobsSelectInfo();

	/// <summary>
	/// Raised while SelectNpcJobFromUI dispatches a chosen job. SearchNpcJobPetAnimalOutside
	/// forwards its value, and the end of every LateUpdate lowers it.
	/// </summary>
	public static bool IS_PLAYER_COMMAND_JOB_SELECT;

	/// <summary>
	/// Lowered at the end of every LateUpdate, so a value raised during a frame lasts only until
	/// then.
	/// </summary>
	public static bool IS_PLAYER_COMMAND_STOP_DISABLED;

	/// <summary>
	/// True while LateUpdate refreshes the NPC, animal and squad job lists, and false outside that.
	/// </summary>
	public static bool IS_PLAYER_COMMAND_JOB_SEARCH;

	/// <summary>
	/// Icon data is assigned in the Unity inspector. GetJobTypeInfo maps each NPCJOB_ICONTYPE value
	/// to one of these fields, so adding an icon type needs both a field here and a case there.
	/// </summary>
	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoNull;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoDoctor;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoForest;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoMiner;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoCook;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoCraft;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoPlanter;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoBuilder;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoCarrier;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoHunter;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoScience;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoGoThere;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoKeepWatch;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoEquip;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoUnEquip;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoEat;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoEatCorpse;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoDrink;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoAttackMelee;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoAttackRange;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoAttackBurn;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoRefuel;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoButcher;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoChangeChlothes;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoBuildClear;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoDestroyhBuildComponent;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoMineCave;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoBasicScience;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoModernScience;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoComputerScience;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoNuclearScience;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoChangeState;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoStayInBed;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoRestInBed;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoCarrierRemove;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoPowerOn;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoPowerOff;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoGrave;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoFlee;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoButcherTransportTo;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoGraveTransportTo;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoRepair;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoRepairTransportTo;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoResourceBurn;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoResourceBurnTransportTo;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoInteractTalk;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoSupplyBag;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoMedicateRadiationPoisoning;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoDisposalTransportTo;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoDisposalTransportFrom;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoInstallFuelRod;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoChangeFuelRod;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoInstallFuelRodR;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoChangeFuelRodR;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoRemoveFuelRod;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoLoot;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoEntertainment;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoMakeRadioCall;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoButcherStatic;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoArtilleryReload;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoRSPartner;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoRSMarriage;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoRSBreakUp;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoSpaceProgramEnter;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoMoveBuildComponent;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoInprison;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoInteractionPrisonerLetFree;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoInteractionPrisonerJoin;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoInteractionPrisonerBreakWill;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoChangeClothesPrison;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoPrisonerExecute;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoTameAnimal;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoCraftAnimalFeed;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoRefillAnimalFeeder;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoLureAnimal;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoMedicateHerbs;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoMedicateBasic;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoMedicateModern;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoReplaceBuildComponent;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoCleanGround;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoCleaningRag;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoCleaningBroom;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoFireExtinguish;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoAnimalBuilder;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoAnimalRepair;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoAnimalAttackMelee;

	[SerializeField]
	public NpcJobIconTypeInfo NpcJobIconTypeInfoAnimalCleanGround;

	/// <summary>
	/// Collector shared by the server-side cancel checks. Some callers clear it and execute it at
	/// once. Others only add entries and rely on a later ExecuteNpcJobFinishControllerServer, and
	/// any Clear in between drops those entries.
	/// </summary>
	public static NpcJobFinishController NpcJobFinishControllerServer = new NpcJobFinishController();

	/// <summary>
	/// Fire blocks tied to the searching NPC's owner, gathered in SearchNpcJobCleanGround.
	/// </summary>
	private List<FireBlock> fireBlocksToClean = new List<FireBlock>();

	/// <summary>
	/// The same fire blocks reordered by computed priority and then by distance to the NPC.
	/// </summary>
	private List<FireBlock> fireBlocksToCleanPriority = new List<FireBlock>();

	/// <summary>
	/// Top clean priority. A fire block gets maxCleanPriority - NearnessAIPlayerDist / 2, so a
	/// block at distance 2 gets 3. A block whose value drops below 0 is skipped by the loop that
	/// counts from 4 down to 0.
	/// </summary>
	private int maxCleanPriority = 4;

	/// <summary>
	/// Scratch list for the forbid checks, cleared at the start of each one.
	/// </summary>
	private static List<Creature> creaturesWithJob = new List<Creature>();

	/// <summary>
	/// The GetAllNpcs... methods return this list. Each call clears and refills the same instance,
	/// so a caller must not hold it across calls.
	/// </summary>
	private List<Creature> npcsWithJob = new List<Creature>(8);

	/// <summary>
	/// Forced go-to jobs for creatures whose job became invalid, collected for one batched message
	/// in ExecuteNpcJobFinishController.
	/// </summary>
	private static List<NTS_CreatureJobGoToTerrainBlockInit> ntsCraetureJobs = new List<NTS_CreatureJobGoToTerrainBlockInit>();

	/// <summary>
	/// Recomputed paths for creatures whose job stays valid, sent in the same batch as
	/// ntsCraetureJobs.
	/// </summary>
	private static List<NTS_CreatureJobNpcInit> ntsPaths = new List<NTS_CreatureJobNpcInit>();

	/// <summary>
	/// Upper-cases the key and parses it by member name, so "doctor_feed" gives DOCTOR_FEED, and
	/// prison guard names parse as well. A null key or an unknown name throws inside the try and
	/// yields DOCTOR_MEDICATE. Enum.Parse accepts a numeric string as that number, even when no
	/// member has it.
	/// </summary>
	public static NPCJOB_SUB_SECTION GetNpcJobSubSectionDoctorTypeOfKey(string key)
	{
		try
		{
			return (NPCJOB_SUB_SECTION)Enum.Parse(typeof(NPCJOB_SUB_SECTION), key.ToUpperInvariant());
		}
		catch
		{
			return NPCJOB_SUB_SECTION.DOCTOR_MEDICATE;
		}
	}

	/// <summary>
	/// Appends without checking for duplicates. A repeated section adds a second entry and shifts
	/// every later index once FinishLoading sorts the list.
	/// </summary>
	public static void LoadNpcJobSectionInfo(NpcJobSectionInfo n)
	{
		NpcJobSectionInfos.Add(n);
	}

	/// <summary>
	/// Appends a doctor sub-section template. Load order becomes the order copied into every NPC,
	/// and while priorities are equal it is also the search order.
	/// </summary>
	public static void LoadNpcJobSubSectionDoctor(NpcJobSubSection n)
	{
		NpcJobSubSectionsDoctor.Add(n);
	}

	/// <summary>
	/// Appends a prison guard sub-section template. Load order is kept in every NPC's copy.
	/// </summary>
	public static void LoadNpcJobSubSectionPrisonGuard(NpcJobSubSection n)
	{
		NpcJobSubSectionsPrisonGuard.Add(n);
	}

	/// <summary>
	/// Sorts by Type so that index i holds section i, which CreateNpcJobSectionsList relies on when
	/// it casts indexes to NPCJOB_SECTION. The indexes only line up when sections 0 to n-1 are each
	/// loaded once.
	/// </summary>
	public static void FinishLoading()
	{
		NpcJobSectionInfos.Sort((NpcJobSectionInfo x, NpcJobSectionInfo y) => x.Type.CompareTo(y.Type));
	}

	/// <summary>
	/// Matches lowercase data keys exactly, so "Doctor" or "miner" fall through. The keys for
	/// MINER, PLANTER, BUILDER, TRANSPORTER and HUNTER are "mine", "plant", "build", "transport"
	/// and "hunt". A null or unknown key returns NULL without throwing.
	/// </summary>
	public static NPCJOB_SECTION GetNpcJobSectionByKey(string type)
	{
		if (type == "doctor")
		{
			return NPCJOB_SECTION.DOCTOR;
		}
		if (type == "prisonguard")
		{
			return NPCJOB_SECTION.PRISONGUARD;
		}
		if (type == "forest")
		{
			return NPCJOB_SECTION.FOREST;
		}
		if (type == "mine")
		{
			return NPCJOB_SECTION.MINER;
		}
		if (type == "cook")
		{
			return NPCJOB_SECTION.COOK;
		}
		if (type == "craft")
		{
			return NPCJOB_SECTION.CRAFT;
		}
		if (type == "animals")
		{
			return NPCJOB_SECTION.ANIMALS;
		}
		if (type == "plant")
		{
			return NPCJOB_SECTION.PLANTER;
		}
		if (type == "machineoperator")
		{
			return NPCJOB_SECTION.MACHINE_OPERATOR;
		}
		if (type == "build")
		{
			return NPCJOB_SECTION.BUILDER;
		}
		if (type == "transport")
		{
			return NPCJOB_SECTION.TRANSPORTER;
		}
		if (type == "hunt")
		{
			return NPCJOB_SECTION.HUNTER;
		}
		if (type == "science")
		{
			return NPCJOB_SECTION.SCIENCE;
		}
		return NPCJOB_SECTION.NULL;
	}

	/// <summary>
	/// Appends one section per loaded definition to the caller's list without clearing it. Each new
	/// section starts off at priority 0, so it stays out of searches until its priority is set to a
	/// value from 1 to 6.
	/// </summary>
	public static void CreateNpcJobSectionsList(List<NpcJobSection> npcJobSection)
	{
		for (int i = 0; i < NpcJobSectionInfos.Count; i++)
		{
			npcJobSection.Add(new NpcJobSection
			{
				NpcJobSectionInfo = NpcJobSectionInfos[i],
				Type = (NPCJOB_SECTION)i,
				IsOn = false,
				Priority = 0
			});
		}
	}

	/// <summary>
	/// Copies every doctor template into the caller's list, switched on at priority 3. Because all
	/// copies share one priority, the doctor look list follows template order until a priority
	/// changes.
	/// </summary>
	public static void CreateNpcJobSubSectionsDoctorList(List<NpcJobSubSection> npcJobSection)
	{
		for (int i = 0; i < NpcJobSubSectionsDoctor.Count; i++)
		{
			npcJobSection.Add(new NpcJobSubSection
			{
				Title = NpcJobSubSectionsDoctor[i].Title,
				Description = NpcJobSubSectionsDoctor[i].Description,
				SpriteOn = NpcJobSubSectionsDoctor[i].SpriteOn,
				SpriteOff = NpcJobSubSectionsDoctor[i].SpriteOff,
				SubType = NpcJobSubSectionsDoctor[i].SubType,
				IsOn = true,
				Priority = 3
			});
		}
	}

	/// <summary>
	/// Copies every prison guard template into the caller's list, also switched on at priority 3.
	/// </summary>
	public static void CreateNpcJobSubSectionsPrisonGuardList(List<NpcJobSubSection> npcJobSection)
	{
		for (int i = 0; i < NpcJobSubSectionsPrisonGuard.Count; i++)
		{
			npcJobSection.Add(new NpcJobSubSection
			{
				Title = NpcJobSubSectionsPrisonGuard[i].Title,
				Description = NpcJobSubSectionsPrisonGuard[i].Description,
				SpriteOn = NpcJobSubSectionsPrisonGuard[i].SpriteOn,
				SpriteOff = NpcJobSubSectionsPrisonGuard[i].SpriteOff,
				SubType = NpcJobSubSectionsPrisonGuard[i].SubType,
				IsOn = true,
				Priority = 3
			});
		}
	}

	/// <summary>
	/// Orders the NPC's sections from priority 6 down to 1 and leaves out priority 0. Within one
	/// priority the sections keep their list order, which is section value order. Example: DOCTOR
	/// 2, FOREST 5, COOK 5 gives FOREST, COOK, DOCTOR.
	/// </summary>
	private static void CreateNpcJobSectionForLook(Npc npc)
	{
		npcJobSectionsLook.Clear();
		if (npc.NpcJobController.JobSelectionType == JOB_SELECTION_TYPE.BY_IS_ON)
		{
			for (int priority = 6; priority > 0; priority--)
			{
				foreach (NpcJobSection npcJobSection in npc.NpcJobController.NpcJobSections)
				{
					if (npcJobSection.Priority == priority)
					{
						npcJobSectionsLook.Add(npcJobSection.Type);
					}
				}
			}
		}
		else if (npc.NpcJobController.JobSelectionType == JOB_SELECTION_TYPE.BY_PRIORITY)
		{
			for (int priority = 6; priority > 0; priority--)
			{
				foreach (NpcJobSection npcJobSection in npc.NpcJobController.NpcJobSections)
				{
					if (npcJobSection.Priority == priority)
					{
						npcJobSectionsLook.Add(npcJobSection.Type);
					}
				}
			}
		}
		// A forced guard or doctor job is moved to the front, even at priority 0; removing it
		// first avoids a duplicate. Doctor is inserted last, so when both are forced the list
		// starts DOCTOR, PRISONGUARD.
		if (AIPrisonManager.IsNpcGuardJobForced(npc))
		{
			npcJobSectionsLook.Remove(NPCJOB_SECTION.PRISONGUARD);
			npcJobSectionsLook.Insert(0, NPCJOB_SECTION.PRISONGUARD);
		}
		if (AIMedicalManager.IsNpcDoctorJobForced(npc))
		{
			npcJobSectionsLook.Remove(NPCJOB_SECTION.DOCTOR);
			npcJobSectionsLook.Insert(0, NPCJOB_SECTION.DOCTOR);
		}
	}

	/// <summary>
	/// Builds a list holding at most DOCTOR. DOCTOR is added when its priority is not 0 or when the
	/// doctor job is forced, so SearchNpcJobBeforeSchedule can only try doctor work.
	/// </summary>
	private static void CreateNpcJobSectionForLookBeforeSchedule(Npc npc)
	{
		npcJobSectionsLook.Clear();
		if (npc.NpcJobController.JobSelectionType == JOB_SELECTION_TYPE.BY_IS_ON)
		{
			foreach (NpcJobSection npcJobSection in npc.NpcJobController.NpcJobSections)
			{
				if (npcJobSection.Priority != 0 && npcJobSection.Type == NPCJOB_SECTION.DOCTOR)
				{
					npcJobSectionsLook.Add(npcJobSection.Type);
				}
			}
		}
		else if (npc.NpcJobController.JobSelectionType == JOB_SELECTION_TYPE.BY_PRIORITY)
		{
			foreach (NpcJobSection npcJobSection in npc.NpcJobController.NpcJobSections)
			{
				if (npcJobSection.Priority != 0 && npcJobSection.Type == NPCJOB_SECTION.DOCTOR)
				{
					npcJobSectionsLook.Add(npcJobSection.Type);
				}
			}
		}
		if (AIMedicalManager.IsNpcDoctorJobForced(npc))
		{
			npcJobSectionsLook.Remove(NPCJOB_SECTION.DOCTOR);
			npcJobSectionsLook.Insert(0, NPCJOB_SECTION.DOCTOR);
		}
	}

	/// <summary>
	/// Orders doctor sub-sections from priority 6 down to 1, keeping template order within a
	/// priority. Sub-sections at priority 0 are skipped.
	/// </summary>
	private static void CreateNpcJobSubSectionForDoctorLook(Npc npc)
	{
		npcJobSubSectionsLook.Clear();
		for (int priority = 6; priority > 0; priority--)
		{
			foreach (NpcJobSubSection npcJobSubSectionDoctor in npc.NpcJobController.NpcJobSubSectionsDoctor)
			{
				if (npcJobSubSectionDoctor.Priority == priority)
				{
					npcJobSubSectionsLook.Add(npcJobSubSectionDoctor.SubType);
				}
			}
		}
	}

	/// <summary>
	/// Orders prison guard sub-sections the same way, from 6 down to 1, and skips those at priority
	/// 0.
	/// </summary>
	private static void CreateNpcJobSubSectionForPrisonGuardLook(Npc npc)
	{
		npcJobSubSectionsLook.Clear();
		for (int priority = 6; priority > 0; priority--)
		{
			foreach (NpcJobSubSection npcJobSubSectionsPrisonGuard in npc.NpcJobController.NpcJobSubSectionsPrisonGuard)
			{
				if (npcJobSubSectionsPrisonGuard.Priority == priority)
				{
					npcJobSubSectionsLook.Add(npcJobSubSectionsPrisonGuard.SubType);
				}
			}
		}
	}

	/// <summary>
	/// Returns the skill tied to a section in the shared npcSkillInfos list. COOK and CRAFT both
	/// use CRAFTING and PRISONGUARD uses CHARISM. MACHINE_OPERATOR, TRANSPORTER and NULL return an
	/// empty list.
	/// </summary>
	public static List<NpcAttributeController.NpcSkill> GetNpcSkillsForNpcJobSection(Npc npc, NPCJOB_SECTION jobSection)
	{
		npcSkillInfos.Clear();
		if (jobSection == NPCJOB_SECTION.DOCTOR)
		{
			npcSkillInfos.Add(npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.MEDICINE]);
		}
		if (jobSection == NPCJOB_SECTION.PRISONGUARD)
		{
			npcSkillInfos.Add(npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.CHARISM]);
		}
		if (jobSection == NPCJOB_SECTION.FOREST)
		{
			npcSkillInfos.Add(npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.FORESTER]);
		}
		if (jobSection == NPCJOB_SECTION.MINER)
		{
			npcSkillInfos.Add(npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.MINER]);
		}
		if (jobSection == NPCJOB_SECTION.BUILDER)
		{
			npcSkillInfos.Add(npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.CONSTRUCTION]);
		}
		if (jobSection == NPCJOB_SECTION.COOK)
		{
			npcSkillInfos.Add(npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.CRAFTING]);
		}
		if (jobSection == NPCJOB_SECTION.CRAFT)
		{
			npcSkillInfos.Add(npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.CRAFTING]);
		}
		if (jobSection == NPCJOB_SECTION.ANIMALS)
		{
			npcSkillInfos.Add(npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.TAMING]);
		}
		if (jobSection == NPCJOB_SECTION.PLANTER)
		{
			npcSkillInfos.Add(npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.FARMER]);
		}
		if (jobSection == NPCJOB_SECTION.SCIENCE)
		{
			npcSkillInfos.Add(npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.SCIENCE]);
		}
		if (jobSection == NPCJOB_SECTION.HUNTER)
		{
			npcSkillInfos.Add(npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.WEAPONS_RANGE]);
		}
		return npcSkillInfos;
	}

	/// <summary>
	/// Collects the NPC's traits whose BoostJobSections contain the section into the shared
	/// npcTraitInfos list. An NPC with no matching traits gets an empty list.
	/// </summary>
	public static List<NpcTraitInfo> GetNpcTraitsForNpcJobSection(Npc npc, NPCJOB_SECTION jobSection)
	{
		npcTraitInfos.Clear();
		foreach (NpcTraitInfo npcTraitInfo in npc.NpcAttributeController.NpcTraitInfos)
		{
			if (npcTraitInfo.BoostJobSections.Contains(jobSection))
			{
				npcTraitInfos.Add(npcTraitInfo);
			}
		}
		return npcTraitInfos;
	}

	/// <summary>
	/// Derives a 0..1 value per section in two passes. The first pass resets each section and
	/// copies the Level of its mapped skill. PRISONGUARD, MACHINE_OPERATOR and TRANSPORTER have no
	/// mapping here and stay at 0.
	/// </summary>
	public static void RecaluclateSkillRelationValues(Npc npc)
	{
		skillRelations.Clear();
		foreach (NpcJobSection npcJobSection in npc.NpcJobController.NpcJobSections)
		{
			npcJobSection.SkillRelationValue = 0f;
			npcJobSection.IsSkillRelationSet = false;
			if (npcJobSection.Type == NPCJOB_SECTION.DOCTOR)
			{
				npcJobSection.SkillRelationValue = npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.MEDICINE].Level;
			}
			if (npcJobSection.Type == NPCJOB_SECTION.FOREST)
			{
				npcJobSection.SkillRelationValue = npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.FORESTER].Level;
			}
			if (npcJobSection.Type == NPCJOB_SECTION.MINER)
			{
				npcJobSection.SkillRelationValue = npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.MINER].Level;
			}
			if (npcJobSection.Type == NPCJOB_SECTION.BUILDER)
			{
				npcJobSection.SkillRelationValue = npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.CONSTRUCTION].Level;
			}
			if (npcJobSection.Type == NPCJOB_SECTION.COOK)
			{
				npcJobSection.SkillRelationValue = npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.CRAFTING].Level;
			}
			if (npcJobSection.Type == NPCJOB_SECTION.CRAFT)
			{
				npcJobSection.SkillRelationValue = npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.CRAFTING].Level;
			}
			if (npcJobSection.Type == NPCJOB_SECTION.ANIMALS)
			{
				npcJobSection.SkillRelationValue = npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.TAMING].Level;
			}
			if (npcJobSection.Type == NPCJOB_SECTION.PLANTER)
			{
				npcJobSection.SkillRelationValue = npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.FARMER].Level;
			}
			if (npcJobSection.Type == NPCJOB_SECTION.SCIENCE)
			{
				npcJobSection.SkillRelationValue = npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.SCIENCE].Level;
			}
			if (npcJobSection.Type == NPCJOB_SECTION.HUNTER)
			{
				npcJobSection.SkillRelationValue = npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.WEAPONS_RANGE].Level;
			}
		}
		// The second pass maps levels below 5 to 0, levels from 5 to 15 linearly, and 15 or more
		// to 1. Example: level 12 gives (12 - 5) / 10 = 0.7, level 5 gives 0 and level 15 gives 1.
		foreach (NpcJobSection npcJobSection in npc.NpcJobController.NpcJobSections)
		{
			if (npcJobSection.SkillRelationValue < 5f)
			{
				npcJobSection.SkillRelationValue = 0f;
			}
			else if (npcJobSection.SkillRelationValue < 15f)
			{
				npcJobSection.SkillRelationValue = (npcJobSection.SkillRelationValue - 5f) / 10f;
			}
			else
			{
				npcJobSection.SkillRelationValue = 1f;
			}
		}
	}

	/// <summary>
	/// Logs the NPC's section order. It rebuilds the shared look list to do so, which replaces any
	/// order built for another NPC.
	/// </summary>
	public static void PrintJobPriorities(Npc npc)
	{
		CreateNpcJobSectionForLook(npc);
		Log.Writeln("JOBSECTIONS ----------");
		foreach (NPCJOB_SECTION npcJobSectionsLook in npcJobSectionsLook)
		{
			Log.Writeln(" - " + npcJobSectionsLook);
		}
	}

	/// <summary>
	/// Gives a creature a fallback go-to job; any object that is not a Creature is ignored. When
	/// the first job comes back invalid, a forced go-to job is sent instead, without a validity
	/// check.
	/// </summary>
	public static void TryCreateDefaultJobForNpc(object referencedObject)
	{
		if (!(referencedObject is Creature))
		{
			return;
		}
		Creature creature = (Creature)referencedObject;
		CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
		// The command type value is 0 outside combat and 2 while the creature is in combat.
		JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(creature, (CreatureJobGoToTerrainBlock.COMMAND_TYPE)((!creatureCombatController.IsInCombatState) ? 0 : 2), 0, CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING, 8, null);
		if (!jobSelectInfo.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS, false);
			return;
		}
		jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoForced(creature, 2f);
		MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS, false);
	}

	/// <summary>
	/// Runs one full job search for an NPC and returns true when a job was sent. The order is: a
	/// disposal delivery when TRANSPORTER is in the list, then petting animals, then free-time work
	/// during FREETIME hours, then the regular section walk.
	/// </summary>
	public bool SearchNpcJobServer(Npc npc, bool checkScienceContinue = false)
	{
		CreateNpcJobSectionForLook(npc);
		// This runs before the section walk, so a disposal job wins over every other section
		// whatever the transporter priority.
		if (npcJobSectionsLook.Contains(NPCJOB_SECTION.TRANSPORTER))
		{
			JobSelectInfo jobSelectInfo = NpcJobTransportItemToBuildComponent.SearchNpcJobDisposal(npc);
			if (jobSelectInfo.IsValid)
			{
				if (npc.IS_DEBUG_JOBSECTIONS)
				{
					Log.Writeln("- Disposal found (checked at first)");
				}
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemToBuildComponent((NTS_NpcJobTransportItemToBuildComponentInit)jobSelectInfo.NTS, false);
				return true;
			}
		}
		if (npc.CreatureCombatController.IsTryPetAnimals && MainManager.NpcJobManager.SearchNpcJobPetAnimalOutside(npc))
		{
			return true;
		}
		// When the free-time search finds nothing, control falls through to the regular work
		// search below.
		StatusScheduleController.HOUR_TYPE hourTypeAtTimeStamp = npc.NpcStatusController.StatusScheduleController.GetHourTypeAtTimeStamp(NTTimeManager.NTTimeGame);
		if (hourTypeAtTimeStamp == StatusScheduleController.HOUR_TYPE.FREETIME && SearchNpcJobFreeTime(npc, checkScienceContinue))
		{
			return true;
		}
		return SearchNpcJobWork(npc, checkScienceContinue);
	}

	/// <summary>
	/// Tries only the DOCTOR entries of the look list, at their list position, before the
	/// entertainment searches in SearchJobFreeTimeDirect.
	/// </summary>
	private bool SearchNpcJobFreeTime(Npc npc, bool checkScienceContinue = false)
	{
		JobSelectInfo jobSelectInfo = JobSelectInfo.Null();
		foreach (NPCJOB_SECTION npcJobSectionsLook in npcJobSectionsLook)
		{
			if (npc.IS_DEBUG_JOBSECTIONS)
			{
				Log.Writeln("----- Jobsection: " + npcJobSectionsLook + " -----");
			}
			if (npcJobSectionsLook == NPCJOB_SECTION.DOCTOR && TrySearchDoctorJob(npc))
			{
				return true;
			}
		}
		return SearchJobFreeTimeDirect(npc);
	}

	/// <summary>
	/// Limits the walk to doctor work by building the doctor-only list right before
	/// SearchNpcJobWork reads it.
	/// </summary>
	public bool SearchNpcJobBeforeSchedule(Npc npc)
	{
		CreateNpcJobSectionForLookBeforeSchedule(npc);
		return SearchNpcJobWork(npc);
	}

	/// <summary>
	/// Null-safe check for medical jobs: medicating, carrying someone to a bed, or feeding an
	/// immobilized creature. IsInJobPrisoner counts the last two as well.
	/// </summary>
	public static bool IsInJobMedicate(Npc npc)
	{
		if (npc == null || npc.NpcJobController == null || npc.NpcJobController.CurrentJob == null)
		{
			return false;
		}
		return npc.NpcJobController.CurrentJob is NpcJobMedicate || (npc.NpcJobController.CurrentJob is NpcJobTransportItemToBuildComponent && ((NpcJobTransportItemToBuildComponent)npc.NpcJobController.CurrentJob).Type == NpcJobTransportItemToBuildComponent.TYPE.BUILDCOMPONENT_BED) || (npc.NpcJobController.CurrentJob is CreatureJobConsume && ((CreatureJobConsume)npc.NpcJobController.CurrentJob).Type == CreatureJobConsume.TYPE.FEED_IMMOBILIZED);
	}

	/// <summary>
	/// Null-safe check for prison jobs: feeding a prisoner, plus the bed transport and immobilized
	/// feeding that IsInJobMedicate also counts.
	/// </summary>
	public static bool IsInJobPrisoner(Npc npc)
	{
		if (npc == null || npc.NpcJobController == null || npc.NpcJobController.CurrentJob == null)
		{
			return false;
		}
		return (npc.NpcJobController.CurrentJob is NpcJobBuildClearItems && ((NpcJobBuildClearItems)npc.NpcJobController.CurrentJob).Type == NpcJobBuildClearItems.TYPE.FEED_PRISONER) || (npc.NpcJobController.CurrentJob is NpcJobTransportItemToBuildComponent && ((NpcJobTransportItemToBuildComponent)npc.NpcJobController.CurrentJob).Type == NpcJobTransportItemToBuildComponent.TYPE.BUILDCOMPONENT_BED) || (npc.NpcJobController.CurrentJob is CreatureJobConsume && ((CreatureJobConsume)npc.NpcJobController.CurrentJob).Type == CreatureJobConsume.TYPE.FEED_IMMOBILIZED);
	}

	/// <summary>
	/// True for any interact job except the two market table types. Returns false when the
	/// creature, its controller or its job is missing.
	/// </summary>
	public static bool IsInInteractJob(Creature creature)
	{
		if (creature == null || creature.LinkedCreatureJobController == null || creature.LinkedCreatureJobController.CurrentJob == null)
		{
			return false;
		}
		CreatureJobInteract creatureJobInteract = creature.LinkedCreatureJobController.CurrentJob as CreatureJobInteract;
		if (creatureJobInteract == null || creatureJobInteract.Type == CreatureJobInteract.TYPE.MARKETTABLE_YOU || creatureJobInteract.Type == CreatureJobInteract.TYPE.MARKETTABLE_TRADER)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// True only for a consume job of type EAT_CORPSE.
	/// </summary>
	public static bool IsInEatCorpseJob(Creature creature)
	{
		if (creature == null || creature.LinkedCreatureJobController == null || creature.LinkedCreatureJobController.CurrentJob == null)
		{
			return false;
		}
		CreatureJobConsume creatureJobConsume = creature.LinkedCreatureJobController.CurrentJob as CreatureJobConsume;
		if (creatureJobConsume == null || creatureJobConsume.Type != CreatureJobConsume.TYPE.EAT_CORPSE)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// True for a consume job of any type, including corpse eating.
	/// </summary>
	public static bool IsInConsumeJob(Creature creature)
	{
		if (creature == null || creature.LinkedCreatureJobController == null || creature.LinkedCreatureJobController.CurrentJob == null)
		{
			return false;
		}
		CreatureJobConsume creatureJobConsume = creature.LinkedCreatureJobController.CurrentJob as CreatureJobConsume;
		if (creatureJobConsume == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// True for any CreatureJobStay job, whatever its kind.
	/// </summary>
	public static bool IsInSleepJob(Creature creature)
	{
		if (creature == null || creature.LinkedCreatureJobController == null || creature.LinkedCreatureJobController.CurrentJob == null)
		{
			return false;
		}
		CreatureJobStay creatureJobStay = creature.LinkedCreatureJobController.CurrentJob as CreatureJobStay;
		if (creatureJobStay == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// True when the current job is a melee combat job.
	/// </summary>
	public static bool IsInMeleeCombatJob(Creature creature)
	{
		if (creature == null || creature.LinkedCreatureJobController == null || creature.LinkedCreatureJobController.CurrentJob == null)
		{
			return false;
		}
		CreatureJobCombatMelee creatureJobCombatMelee = creature.LinkedCreatureJobController.CurrentJob as CreatureJobCombatMelee;
		if (creatureJobCombatMelee == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Checks for the NPC ranged combat job type through LinkedCreatureJobController, like the
	/// other checks.
	/// </summary>
	public static bool IsInRangedCombatJob(Creature creature)
	{
		if (creature == null || creature.LinkedCreatureJobController == null || creature.LinkedCreatureJobController.CurrentJob == null)
		{
			return false;
		}
		NpcJobCombatRange npcJobCombatRange = creature.LinkedCreatureJobController.CurrentJob as NpcJobCombatRange;
		if (npcJobCombatRange == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Tries the community room, free entertainment and the NPC's own room in that order, and stops
	/// at the first search that finds a job. Each search receives the same 0.6f value.
	/// </summary>
	public static bool SearchJobFreeTimeDirect(Npc npc)
	{
		bool result = false;
		result = AIAT.SearchEntertainmentJobCommunityRoom(npc, npc.NTIdentity.OwnerID, 0.6f);
		if (result)
		{
			return true;
		}
		result = AIAT.SearchEntertainmentJobFree(npc, npc.NTIdentity.OwnerID, 0.6f);
		if (result)
		{
			return true;
		}
		result = AIAT.SearchEntertainmentJobOwnRoom(npc, 0.6f);
		if (result)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns false at once during FREETIME hours and runs the same three entertainment searches
	/// at all other hours.
	/// </summary>
	public bool SearchNpcJobFreeTimeOutSide(Npc npc)
	{
		StatusScheduleController.HOUR_TYPE hourTypeAtTimeStamp = npc.NpcStatusController.StatusScheduleController.GetHourTypeAtTimeStamp(NTTimeManager.NTTimeGame);
		if (hourTypeAtTimeStamp == StatusScheduleController.HOUR_TYPE.FREETIME)
		{
			return false;
		}
		bool result = false;
		result = AIAT.SearchEntertainmentJobCommunityRoom(npc, npc.NTIdentity.OwnerID, 0.6f);
		if (result)
		{
			return true;
		}
		result = AIAT.SearchEntertainmentJobFree(npc, npc.NTIdentity.OwnerID, 0.6f);
		if (result)
		{
			return true;
		}
		result = AIAT.SearchEntertainmentJobOwnRoom(npc, 0.6f);
		if (result)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sends a pet-animal interaction when one is found. The player-command flag is passed with
	/// whatever value it has at the time of the call.
	/// </summary>
	public bool SearchNpcJobPetAnimalOutside(Npc npc)
	{
		JobSelectInfo jobSelectInfo = JobSelectInfo.Null();
		jobSelectInfo = CreatureJobInteract.SearchNpcJobPetAnimal(npc, true);
		if (!jobSelectInfo.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobInteractInit((NTS_CreatureJobInteractInit)jobSelectInfo.NTS, IS_PLAYER_COMMAND_JOB_SELECT);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Walks npcJobSectionsLook in order. Each case tries its chain and returns true on the first
	/// job sent, otherwise moving on to the next section. Returns false when no section yields a
	/// job.
	/// </summary>
	private bool SearchNpcJobWork(Npc npc, bool checkScienceContinue = false)
	{
		JobSelectInfo jobSelectInfo = JobSelectInfo.Null();
		foreach (NPCJOB_SECTION npcJobSectionsLook in npcJobSectionsLook)
		{
			if (npc.IS_DEBUG_JOBSECTIONS)
			{
				Log.Writeln("----- Jobsection: " + npcJobSectionsLook + " -----");
			}
			switch (npcJobSectionsLook)
			{
			case NPCJOB_SECTION.DOCTOR:
				if (TrySearchDoctorJob(npc))
				{
					return true;
				}
				continue;
			case NPCJOB_SECTION.PRISONGUARD:
				if (TrySearchPrisonGuardJob(npc))
				{
					return true;
				}
				continue;
			case NPCJOB_SECTION.FOREST:
				// Forester and miner each try a single search and send a build-component action
				// when it is valid.
				jobSelectInfo = NpcJobBuildComponentAction.SearchNpcJobCutTree(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Forester found");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)jobSelectInfo.NTS, false);
					return true;
				}
				continue;
			case NPCJOB_SECTION.MINER:
				jobSelectInfo = NpcJobBuildComponentAction.SearchNpcJobMineBlocks(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Miner found");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)jobSelectInfo.NTS, false);
					return true;
				}
				continue;
			// Science, cook, animals, planter and craft delegate to helpers that both search and
			// dispatch.
			case NPCJOB_SECTION.SCIENCE:
				if (SearchJobScience(npc, checkScienceContinue))
				{
					return true;
				}
				continue;
			case NPCJOB_SECTION.COOK:
				if (SearchJobCook(npc))
				{
					return true;
				}
				continue;
			case NPCJOB_SECTION.ANIMALS:
				if (SearchJobAnimals(npc))
				{
					return true;
				}
				continue;
			case NPCJOB_SECTION.PLANTER:
				if (TrySearchPlanterPriorityJob(npc))
				{
					return true;
				}
				continue;
			// Machine operator order: state changes on power and other devices, artillery reload,
			// then moving items to and from artillery.
			case NPCJOB_SECTION.MACHINE_OPERATOR:
				if (SearchNpcJobChangeState(npc) || SearchNpcJobReloadArtilleryServer(npc))
				{
					return true;
				}
				jobSelectInfo = NpcJobTransportItemToBuildComponent.CreateJobSelectInfoArtilleryServer(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Machine operator found | transport to (artillery)");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemToBuildComponent((NTS_NpcJobTransportItemToBuildComponentInit)jobSelectInfo.NTS, false);
					return true;
				}
				jobSelectInfo = NpcJobTransportItemFromBuildComponent.CreateJobSelectInfoArtilleryServer(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Machine operator found | transport from (artillery)");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemFromBuildComponent((NTS_NpcJobTransportItemFromBuildComponentInit)jobSelectInfo.NTS, false);
					return true;
				}
				continue;
			// Transporter order: fuel rods, items from disposal, items from deep drilling, refuel,
			// space program fuel and items, grave transports both ways, grave work, then items to
			// zones. SearchNpcJobServer has already tried disposal deliveries.
			case NPCJOB_SECTION.TRANSPORTER:
				jobSelectInfo = NpcJobTransportFuelToBuildComponent.SearchNpcJobFuelRodServer(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Transporter found | fuelrod");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportFuelToBuildComponent((NTS_NpcJobTransportFuelToBuildComponentInit)jobSelectInfo.NTS, false);
					return true;
				}
				jobSelectInfo = NpcJobTransportItemFromBuildComponent.SearchNpcJobDisposal(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Transporter found | transport from (disposal)");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemFromBuildComponent((NTS_NpcJobTransportItemFromBuildComponentInit)jobSelectInfo.NTS, false);
					return true;
				}
				jobSelectInfo = NpcJobTransportItemFromBuildComponent.SearchNpcJobDeepDrilling(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Transporter found | transport from (deepdrilling)");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemFromBuildComponent((NTS_NpcJobTransportItemFromBuildComponentInit)jobSelectInfo.NTS, false);
					return true;
				}
				jobSelectInfo = NpcJobTransportFuelToBuildComponent.SearchNpcJobServer(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Transporter found | refuel");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportFuelToBuildComponent((NTS_NpcJobTransportFuelToBuildComponentInit)jobSelectInfo.NTS, false);
					return true;
				}
				jobSelectInfo = NpcJobTransportFuelToBuildComponent.SearchNpcJobSpaceProgramServer(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Transporter found | spaceprogram");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportFuelToBuildComponent((NTS_NpcJobTransportFuelToBuildComponentInit)jobSelectInfo.NTS, false);
					return true;
				}
				jobSelectInfo = NpcJobTransportItemToBuildComponent.SearchNpcJobSpaceProgramServer(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Transporter found | transport to (space program)");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemToBuildComponent((NTS_NpcJobTransportItemToBuildComponentInit)jobSelectInfo.NTS, false);
					return true;
				}
				jobSelectInfo = NpcJobTransportItemToBuildComponent.SearchNpcJobGrave(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Transporter found | transport to (grave)");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemToBuildComponent((NTS_NpcJobTransportItemToBuildComponentInit)jobSelectInfo.NTS, false);
					return true;
				}
				jobSelectInfo = NpcJobTransportItemFromBuildComponent.SearchNpcJobGrave(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Transporter found | transport from (grave)");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemFromBuildComponent((NTS_NpcJobTransportItemFromBuildComponentInit)jobSelectInfo.NTS, false);
					return true;
				}
				if (SearchNpcJobGrave(npc))
				{
					return true;
				}
				jobSelectInfo = NpcJobTransportItemToZone.SearchNpcJob(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Transporter found | item to zone");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemToZone((NTS_NpcJobTransportItemToZoneInit)jobSelectInfo.NTS, false);
					return true;
				}
				continue;
			// Ranged hunting is tried before melee. Both hand the job to NpcJobsSelectInfo instead
			// of sending it directly.
			case NPCJOB_SECTION.HUNTER:
				jobSelectInfo = NpcJobCombatRange.SearchJobHunt(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Hunter found | combat range");
					}
					NpcJobsSelectInfo.SelectNpcJob(jobSelectInfo);
					return true;
				}
				jobSelectInfo = CreatureJobCombatMelee.SearchJobHunt(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Hunter found | combat melee");
					}
					NpcJobsSelectInfo.SelectNpcJob(jobSelectInfo);
					return true;
				}
				continue;
			case NPCJOB_SECTION.CRAFT:
				if (SearchJobCraft(npc))
				{
					return true;
				}
				continue;
			// Builder order: prioritized replacements and blueprints, demolition, repair, space
			// program building, ordinary blueprints, repair deliveries, terrain-job and blueprint
			// deliveries, ground cleaning, plant removal, then clearing blueprint items.
			case NPCJOB_SECTION.BUILDER:
				if (TrySearchReplacePriorityJob(npc) || TrySearchBuildPriorityJob(npc))
				{
					return true;
				}
				jobSelectInfo = NpcJobBuildComponentAction.SearchNpcJobDestroyBuildComponentServer(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Builder found | action");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)jobSelectInfo.NTS, false);
					return true;
				}
				if (SearchNpcJobRepair(npc))
				{
					return true;
				}
				jobSelectInfo = NpcJobBuildComponentAction.SearchNpcJobSpaceProgramBuildServer(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Builder found | space program");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)jobSelectInfo.NTS, false);
					return true;
				}
				if (SearchNpcJobBuildServer(npc))
				{
					return true;
				}
				jobSelectInfo = NpcJobTransportItemToBuildComponent.SearchNpcJobRepairServer(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Builder found | action");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemToBuildComponent((NTS_NpcJobTransportItemToBuildComponentInit)jobSelectInfo.NTS, false);
					return true;
				}
				jobSelectInfo = NpcJobTransportItemToBuildComponentsPre.SearchNpcJobTerrainJobServer(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Builder found | transport to blueprint");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemToBuildComponentPreInit((NTS_NpcJobTransportItemToBuildComponentPreInit)jobSelectInfo.NTS, false);
					return true;
				}
				jobSelectInfo = NpcJobTransportItemToBuildComponentsPre.SearchNpcJobServer(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Builder found | transport to blueprint");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemToBuildComponentPreInit((NTS_NpcJobTransportItemToBuildComponentPreInit)jobSelectInfo.NTS, false);
					return true;
				}
				if (SearchNpcJobCleanGround(npc))
				{
					return true;
				}
				jobSelectInfo = NpcJobTerrainPlantHarvest.SearchNpcJobServer(npc);
				if (!jobSelectInfo.IsInvalid())
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Builder found | remove plant");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTerrainPlantHarvest((NTS_NpcJobTerrainPlantHarvestInit)jobSelectInfo.NTS, false);
					return true;
				}
				jobSelectInfo = NpcJobBuildClearItems.SearchNpcJobServer(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Builder found | clear blueprint");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildClearItemsInit((NTS_NpcJobBuildClearItemsInit)jobSelectInfo.NTS, false);
					return true;
				}
				continue;
			}
		}
		return false;
	}

	/// <summary>
	/// Tries components that need repair from nearest to farthest and returns true on the first job
	/// sent.
	/// </summary>
	private static bool SearchNpcJobRepair(Npc npc)
	{
		// TDistanceSearch is shared static state, so it is cleared before the sorted list is
		// built.
		TDistanceSearch.Clear();
		List<BuildComponent> sortedBuildComponents = TDistanceSearch.CreateSortedBuildComponentsListSL(npc.transform.position, MainManager.BuildingManager.BuildComponentsToRepair);
		foreach (BuildComponent buildComponent in sortedBuildComponents)
		{
			JobSelectInfo jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoRepair(npc, buildComponent);
			if (!jobSelectInfo.IsInvalid())
			{
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)jobSelectInfo.NTS, false);
				return true;
			}
			// When repair is blocked by a fire block, the search tries cleaning the ground of that
			// component before moving on to the next one.
			if (jobSelectInfo.InvalidType == JVF.INVALID.IS_BLOCKED_BY_FIREBLOCK)
			{
				jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoCleanGround(npc, (BuildComponentBase)buildComponent);
				if (!jobSelectInfo.IsInvalid())
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Builder found | action");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)jobSelectInfo.NTS, false);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Orders fire blocks tied to the NPC's owner by a distance-based priority, then by distance to
	/// the NPC, and tries to clean each one. A clean blocked by a plant or a tree becomes a harvest
	/// or a tree cut on that block.
	/// </summary>
	public bool SearchNpcJobCleanGround(Npc npc, bool isPlayerCommand = false)
	{
		fireBlocksToClean.Clear();
		fireBlocksToCleanPriority.Clear();
		foreach (KeyValuePair<TerrainBlock, FireBlock> fireBlock in FireManager.FireBlocks)
		{
			if (fireBlock.Value.NearnessAIPlayerID == npc.NTIdentity.OwnerID)
			{
				fireBlocksToClean.Add(fireBlock.Value);
			}
		}
		TPrioritySearch.Clear();
		foreach (FireBlock blockToClean in fireBlocksToClean)
		{
			TPrioritySearch.Add(blockToClean, maxCleanPriority - blockToClean.NearnessAIPlayerDist / 2, blockToClean.TerrainBlock.GlobalTopMiddlePosition);
		}
		// Counts down from the top priority and adds each level's blocks nearest first, so a
		// higher level comes before a lower one whatever the distances.
		for (int priority = maxCleanPriority; priority >= 0; priority--)
		{
			List<TPriorityMember> tPriorityMembersListByDistance = TPrioritySearch.GetTPriorityMembersListByDistance(priority, npc.transform.position);
			foreach (TPriorityMember priorityMember in tPriorityMembersListByDistance)
			{
				fireBlocksToCleanPriority.Add((FireBlock)priorityMember.ReferencedObject);
			}
		}
		// Cleared once the order is copied out, because other searches reuse TPrioritySearch.
		TPrioritySearch.Clear();
		foreach (FireBlock fireBlockPriority in fireBlocksToCleanPriority)
		{
			JobSelectInfo jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoCleanGround(npc, fireBlockPriority.TerrainBlock, null, NpcJobBuildComponentAction.CHECK_TYPE.NORMAL, isPlayerCommand);
			if (!jobSelectInfo.IsInvalid())
			{
				if (npc.IS_DEBUG_JOBSECTIONS)
				{
					Log.Writeln("Builder found | action");
				}
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)jobSelectInfo.NTS, false);
				return true;
			}
			// A plant in the way becomes a harvest job on the same block.
			if (jobSelectInfo.InvalidType == JVF.INVALID.IS_BLOCKED_BY_PLANT)
			{
				jobSelectInfo = NpcJobTerrainPlantHarvest.CreateJobSelectInfo(npc, fireBlockPriority.TerrainBlock);
				if (!jobSelectInfo.IsInvalid())
				{
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTerrainPlantHarvest((NTS_NpcJobTerrainPlantHarvestInit)jobSelectInfo.NTS, false);
					return true;
				}
			}
			// A tree in the way becomes a tree-cutting job on the same block.
			if (jobSelectInfo.InvalidType == JVF.INVALID.IS_BLOCKED_BY_TREE)
			{
				JobSelectInfo cutTreeJobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoCutTree(npc, fireBlockPriority.TerrainBlock);
				if (!cutTreeJobSelectInfo.IsInvalid())
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Builder found | action");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)cutTreeJobSelectInfo.NTS, false);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Scans device groups in a fixed order: generators, batteries, consumers, switches, turrets,
	/// lightning protectors, mineral sensors, reactor parts. Stops at the first device that yields
	/// a state-change or cleaning job.
	/// </summary>
	private bool SearchNpcJobChangeState(Npc npc)
	{
		foreach (BCMPowerController bCMPowerGeneratorController in MainManager.BuildingManager.BCMPowerGeneratorControllers)
		{
			if (SearchNpcJobChangeState(npc, bCMPowerGeneratorController.BCM.buildComponent))
			{
				return true;
			}
		}
		foreach (BCMPowerController bCMPowerBatteryController in MainManager.BuildingManager.BCMPowerBatteryControllers)
		{
			if (SearchNpcJobChangeState(npc, bCMPowerBatteryController.BCM.buildComponent))
			{
				return true;
			}
		}
		foreach (BCMPowerController bCMPowerConsumerController in MainManager.BuildingManager.BCMPowerConsumerControllers)
		{
			if (SearchNpcJobChangeState(npc, bCMPowerConsumerController.BCM.buildComponent))
			{
				return true;
			}
		}
		foreach (BuildComponentPowerSwitch buildComponentsPowerSwitch in MainManager.BuildingManager.BuildComponentsPowerSwitch)
		{
			if (SearchNpcJobChangeState(npc, buildComponentsPowerSwitch))
			{
				return true;
			}
		}
		foreach (BuildComponentTurret buildComponentsTurret in MainManager.BuildingManager.BuildComponentsTurret)
		{
			if (SearchNpcJobChangeState(npc, buildComponentsTurret))
			{
				return true;
			}
		}
		foreach (BuildComponentLightningProtector buildComponentsLightningProtector in MainManager.BuildingManager.BuildComponentsLightningProtector)
		{
			if (SearchNpcJobChangeState(npc, buildComponentsLightningProtector))
			{
				return true;
			}
		}
		foreach (BuildComponentResourceScanner buildComponentsMineralResourceSensor in MainManager.BuildingManager.BuildComponentsMineralResourceSensor)
		{
			if (SearchNpcJobChangeState(npc, buildComponentsMineralResourceSensor))
			{
				return true;
			}
		}
		foreach (BuildComponentReactorComponent buildComponentsReactorComponent in MainManager.BuildingManager.BuildComponentsReactorComponent)
		{
			if (SearchNpcJobChangeState(npc, buildComponentsReactorComponent))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Tries a state-change job on one device. If that fails because the device is too dirty, tries
	/// cleaning it instead.
	/// </summary>
	private bool SearchNpcJobChangeState(Npc npc, BuildComponent buildComponent)
	{
		JobSelectInfo jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoChangeState(npc, buildComponent);
		if (!jobSelectInfo.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)jobSelectInfo.NTS, false);
			return true;
		}
		if (TrySearchNpcJobClean(npc, buildComponent, jobSelectInfo.InvalidType))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Acts only on a TOO_DIRTY failure; any other failure kind returns false. A valid cleaning job
	/// goes through NpcJobsSelectInfo.SelectJobNpc and is not sent directly.
	/// </summary>
	private bool TrySearchNpcJobClean(Npc npc, BuildComponent buildComponent, JVF.INVALID invalid)
	{
		if (invalid == JVF.INVALID.TOO_DIRTY)
		{
			JobSelectInfo jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoCleanBuildComponent(npc, buildComponent);
			if (!jobSelectInfo.IsInvalid())
			{
				if (npc.IS_DEBUG_JOBSECTIONS)
				{
					Log.Writeln("Transporter found | grave | clean");
				}
				NpcJobsSelectInfo.SelectJobNpc(npc, jobSelectInfo);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Tries grave work on each grave in list order, with the cleaning fallback for dirty graves.
	/// </summary>
	private bool SearchNpcJobGrave(Npc npc)
	{
		foreach (BuildComponentGrave buildComponentsGrave in MainManager.BuildingManager.BuildComponentsGrave)
		{
			JobSelectInfo jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoGrave(npc, buildComponentsGrave);
			if (!jobSelectInfo.IsInvalid())
			{
				if (npc.IS_DEBUG_JOBSECTIONS)
				{
					Log.Writeln("Transporter found | grave");
				}
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)jobSelectInfo.NTS, false);
				return true;
			}
			if (TrySearchNpcJobClean(npc, buildComponentsGrave, jobSelectInfo.InvalidType))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Skips artillery of other owners. For each owned piece it tries a reload job, then cleaning
	/// if the piece is too dirty.
	/// </summary>
	private bool SearchNpcJobReloadArtilleryServer(Npc npc)
	{
		foreach (BuildComponentArtillery buildComponentsArtillery in MainManager.BuildingManager.BuildComponentsArtillery)
		{
			if (buildComponentsArtillery.NTIdentity.OwnerID != npc.NTIdentity.OwnerID)
			{
				continue;
			}
			JobSelectInfo jobSelectInfo = NpcJobUseArtillery.CreateJobSelectInfoReload(npc, buildComponentsArtillery, true);
			if (!jobSelectInfo.IsInvalid())
			{
				if (npc.IS_DEBUG_JOBSECTIONS)
				{
					Log.Writeln("Machine operator found | reload (artillery)");
				}
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobUseArtilleryInit((NTS_NpcJobUseArtilleryInit)jobSelectInfo.NTS);
				return true;
			}
			if (TrySearchNpcJobClean(npc, buildComponentsArtillery, jobSelectInfo.InvalidType))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Gets blueprints for the NPC's owner, starting from the NPC's current terrain block, and runs
	/// the per-blueprint search on them.
	/// </summary>
	private bool SearchNpcJobBuildServer(Npc npc)
	{
		List<BuildComponentPre> buildComponentsPre = MainManager.BuildingManager.BuildPreManager.TryCreateForNpcJobBuildBuildComponentPre(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NTIdentity.OwnerID, true);
		return SearchNpcJobBuildServer(npc, buildComponentsPre);
	}

	/// <summary>
	/// For each blueprint, tries building, then harvesting plants in the way, then cleaning its
	/// ground. The first job sent ends the search.
	/// </summary>
	private static bool SearchNpcJobBuildServer(Npc npc, List<BuildComponentPre> bPres)
	{
		foreach (BuildComponentPre bPre in bPres)
		{
			// Foundations and roofs use the multi-block build job; every other blueprint uses the
			// single build job.
			if (bPre is BuildComponentPreFoundation || bPre is BuildComponentPreRoof)
			{
				JobSelectInfo jobSelectInfo = NpcJobBuildBuildComponentPre.CreateJobSelectInfoMulti(npc, bPre);
				if (!jobSelectInfo.IsInvalid())
				{
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildBuildComponentPreInit((NTS_NpcJobBuildBuildComponentPreInit)jobSelectInfo.NTS, false);
					return true;
				}
				jobSelectInfo = NpcJobTerrainPlantHarvest.CreateJobSelectInfo(npc, bPre);
				if (!jobSelectInfo.IsInvalid())
				{
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTerrainPlantHarvest((NTS_NpcJobTerrainPlantHarvestInit)jobSelectInfo.NTS, false);
					return true;
				}
				jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoCleanGround(npc, (BuildComponentBase)bPre);
				if (!jobSelectInfo.IsInvalid())
				{
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)jobSelectInfo.NTS, false);
					return true;
				}
			}
			else
			{
				JobSelectInfo jobSelectInfo2 = NpcJobBuildBuildComponentPre.CreateJobSelectInfo(npc, bPre, true);
				if (!jobSelectInfo2.IsInvalid())
				{
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildBuildComponentPreInit((NTS_NpcJobBuildBuildComponentPreInit)jobSelectInfo2.NTS, false);
					return true;
				}
				jobSelectInfo2 = NpcJobTerrainPlantHarvest.CreateJobSelectInfo(npc, bPre);
				if (!jobSelectInfo2.IsInvalid())
				{
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTerrainPlantHarvest((NTS_NpcJobTerrainPlantHarvestInit)jobSelectInfo2.NTS, false);
					return true;
				}
				jobSelectInfo2 = NpcJobBuildComponentAction.CreateJobSelectInfoCleanGround(npc, (BuildComponentBase)bPre);
				if (!jobSelectInfo2.IsInvalid())
				{
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)jobSelectInfo2.NTS, false);
					return true;
				}
				// For other blueprints that move an existing component, a damaged source component
				// gets a repair action or a repair delivery. Missing move info, or a source at
				// full health, skips to the next blueprint.
				BuildMoveManager.BuildMoveInfo buildMoveInfo = BuildMoveManager.GetBuildMoveInfo(bPre);
				if (buildMoveInfo == null)
				{
					continue;
				}
				if (buildMoveInfo.BuildComponent.BuildComponentStatusController.IsMaxHealth())
				{
					continue;
				}
				jobSelectInfo2 = NpcJobBuildComponentAction.SearchNpcJobRepairServer(npc, buildMoveInfo.BuildComponent);
				if (jobSelectInfo2.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("MOVE Builder found | action");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)jobSelectInfo2.NTS, false);
					return true;
				}
				jobSelectInfo2 = NpcJobTransportItemToBuildComponent.SearchNpcJobRepairServer(npc, buildMoveInfo.BuildComponent);
				if (jobSelectInfo2.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("MOVE Builder found | action");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemToBuildComponent((NTS_NpcJobTransportItemToBuildComponentInit)jobSelectInfo2.NTS, false);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Runs the builder chain on prioritized blueprints only: build, deliver, remove plants, clean
	/// ground, clear items. An empty priority list returns false at once.
	/// </summary>
	private bool TrySearchBuildPriorityJob(Npc npc)
	{
		SearchBuildComponentsPreByPriority(npc);
		if (buildComponentsPrePriority.Count == 0)
		{
			return false;
		}
		if (SearchNpcJobBuildServer(npc, buildComponentsPrePriority))
		{
			return true;
		}
		JobSelectInfo jobSelectInfo = NpcJobTransportItemToBuildComponentsPre.SearchNpcJobServer(npc, buildComponentsPrePriority);
		if (jobSelectInfo.IsValid)
		{
			if (npc.IS_DEBUG_JOBSECTIONS)
			{
				Log.Writeln("Builder found | transport to blueprint (priority)");
			}
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemToBuildComponentPreInit((NTS_NpcJobTransportItemToBuildComponentPreInit)jobSelectInfo.NTS, false);
			return true;
		}
		jobSelectInfo = NpcJobTerrainPlantHarvest.SearchNpcJobServer(npc, buildComponentsPrePriority);
		if (!jobSelectInfo.IsInvalid())
		{
			if (npc.IS_DEBUG_JOBSECTIONS)
			{
				Log.Writeln("Builder found | remove plant (priority)");
			}
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTerrainPlantHarvest((NTS_NpcJobTerrainPlantHarvestInit)jobSelectInfo.NTS, false);
			return true;
		}
		jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoCleanGround(npc, buildComponentsPrePriority);
		if (!jobSelectInfo.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)jobSelectInfo.NTS, false);
			return true;
		}
		jobSelectInfo = NpcJobBuildClearItems.SearchNpcJobServer(npc, buildComponentsPrePriority);
		if (jobSelectInfo.IsValid)
		{
			if (npc.IS_DEBUG_JOBSECTIONS)
			{
				Log.Writeln("Builder found | clear blueprint (priority)");
			}
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildClearItemsInit((NTS_NpcJobBuildClearItemsInit)jobSelectInfo.NTS, false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Collects owned, unlocked blueprints with a nonzero priority, ordered by priority from 9 down
	/// and nearest first within a priority. Example: A (5, distance 10), B (5, distance 3) and C
	/// (8, distance 20) give C, B, A.
	/// </summary>
	private void SearchBuildComponentsPreByPriority(Npc npc)
	{
		buildComponentsPrePriority.Clear();
		TPrioritySearch.Clear();
		foreach (BuildComponentPre buildComponentsPre in MainManager.BuildingManager.BuildPreManager.BuildComponentsPre)
		{
			// Priority 0 means not prioritized, so those blueprints stay out; they are still
			// reached by the ordinary build search.
			if (buildComponentsPre.BCMPriorityController.Priority == 0 || buildComponentsPre.NTIdentity.OwnerID != npc.NTIdentity.OwnerID || buildComponentsPre.IsLocked())
			{
				continue;
			}
			TPrioritySearch.Add(buildComponentsPre, buildComponentsPre.BCMPriorityController.Priority, buildComponentsPre.transform.position);
		}
		// Priorities above 9 are never read back, because the loop starts at 9.
		for (int priority = 9; priority >= 0; priority--)
		{
			List<TPriorityMember> tPriorityMembersListByDistance = TPrioritySearch.GetTPriorityMembersListByDistance(priority, npc.transform.position);
			foreach (TPriorityMember priorityMember in tPriorityMembersListByDistance)
			{
				buildComponentsPrePriority.Add((BuildComponentPre)priorityMember.ReferencedObject);
			}
		}
		TPrioritySearch.Clear();
	}

	/// <summary>
	/// Tries the replace action on each job in the given order and returns true on the first one
	/// sent.
	/// </summary>
	private static bool SearchNpcJobReplaceServer(Npc npc, List<TerrainJobReplaceBuildComponent> terrainJobs)
	{
		foreach (TerrainJobReplaceBuildComponent terrainJob in terrainJobs)
		{
			JobSelectInfo jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoReplaceBuildComponent(npc, terrainJob.BuildComponent);
			if (!jobSelectInfo.IsInvalid())
			{
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)jobSelectInfo.NTS, false);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Tries prioritized replacements: the replace action first, then delivering materials for
	/// them.
	/// </summary>
	private bool TrySearchReplacePriorityJob(Npc npc)
	{
		SearchTerrainJobsReplacePriorityeByPriority(npc);
		if (terrainJobsReplaceBuildComponentsPriority.Count == 0)
		{
			return false;
		}
		if (SearchNpcJobReplaceServer(npc, terrainJobsReplaceBuildComponentsPriority))
		{
			return true;
		}
		JobSelectInfo jobSelectInfo = NpcJobTransportItemToBuildComponentsPre.SearchNpcJobTerrainJobServer(npc, terrainJobsReplaceBuildComponentsPriority);
		if (jobSelectInfo.IsValid)
		{
			if (npc.IS_DEBUG_JOBSECTIONS)
			{
				Log.Writeln("Builder Replace found | transport to blueprint (priority)");
			}
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemToBuildComponentPreInit((NTS_NpcJobTransportItemToBuildComponentPreInit)jobSelectInfo.NTS, false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Orders owned, unlocked replace jobs like the blueprints. Unlike the blueprints, entries at
	/// priority 0 are kept, and the loop reaches them last.
	/// </summary>
	private void SearchTerrainJobsReplacePriorityeByPriority(Npc npc)
	{
		terrainJobsReplaceBuildComponentsPriority.Clear();
		TPrioritySearch.Clear();
		foreach (KeyValuePair<int, TerrainJobReplaceBuildComponent> jobsReplaceBuildComponent in TerrainJobManager.TerrainJobsReplaceBuildComponent)
		{
			TerrainJobReplaceBuildComponent value = jobsReplaceBuildComponent.Value;
			if (value.NTIdentity.OwnerID != npc.NTIdentity.OwnerID || value.IsLocked())
			{
				continue;
			}
			TPrioritySearch.Add(value, value.BCMPriorityController.Priority, value.BuildComponent.transform.position);
		}
		for (int priority = 9; priority >= 0; priority--)
		{
			List<TPriorityMember> tPriorityMembersListByDistance = TPrioritySearch.GetTPriorityMembersListByDistance(priority, npc.transform.position);
			foreach (TPriorityMember priorityMember in tPriorityMembersListByDistance)
			{
				terrainJobsReplaceBuildComponentsPriority.Add((TerrainJobReplaceBuildComponent)priorityMember.ReferencedObject);
			}
		}
		TPrioritySearch.Clear();
	}

	/// <summary>
	/// Tries a direct harvest first. It then walks plant zones shared with the NPC's owner that are
	/// not forbidden, from priority 9 down to 0 and nearest first.
	/// </summary>
	private bool TrySearchPlanterPriorityJob(Npc npc)
	{
		JobSelectInfo jobSelectInfo = JobSelectInfo.Null();
		jobSelectInfo = NpcJobTerrainPlantHarvest.SearchNpcJobDirectJob(npc);
		if (!jobSelectInfo.IsInvalid())
		{
			if (npc.IS_DEBUG_JOBSECTIONS)
			{
				Log.Writeln("Plantworker found | harvest direct");
			}
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTerrainPlantHarvest((NTS_NpcJobTerrainPlantHarvestInit)jobSelectInfo.NTS, false);
			return true;
		}
		// TPrioritySearch is shared, so it is cleared before the zones are added.
		TPrioritySearch.Clear();
		foreach (TerrainZonePlants terrainZonesPlant in MainManager.TerrainZoneManager.TerrainZonesPlants)
		{
			if (NTCoop.IsShared(NTCoop.SHARE_TYPE.TERRAINZONE_PLANTS, terrainZonesPlant.NTIdentity.OwnerID, npc.NTIdentity.OwnerID) && !terrainZonesPlant.BCMForbidController.IsForbid)
			{
				TPrioritySearch.Add(terrainZonesPlant, terrainZonesPlant.BCMPriorityController.Priority, terrainZonesPlant.MiddlePoint);
			}
		}
		// Each priority level runs two passes. The first seeds zones marked IsPriorizeSeeding and
		// harvests the others. A TOO_DIRTY seeding failure becomes a ground-cleaning job.
		for (int priority = 9; priority >= 0; priority--)
		{
			List<TPriorityMember> tPriorityMembersListByDistance = TPrioritySearch.GetTPriorityMembersListByDistance(priority, npc.transform.position);
			foreach (TPriorityMember priorityMember in tPriorityMembersListByDistance)
			{
				TerrainZonePlants terrainZonePlants = (TerrainZonePlants)priorityMember.ReferencedObject;
				if (terrainZonePlants.IsPriorizeSeeding)
				{
					jobSelectInfo = NpcJobTerrainPlantPrepare.SearchNpcJob(npc, terrainZonePlants);
					if (!jobSelectInfo.IsInvalid())
					{
						if (npc.IS_DEBUG_JOBSECTIONS)
						{
							Log.Writeln("PLantworker found | seed");
						}
						MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTerrainPlantPrepare((NTS_NpcJobTerrainPlantPrepareInit)jobSelectInfo.NTS, false);
						TPrioritySearch.Clear();
						return true;
					}
					if (jobSelectInfo.InvalidType == JVF.INVALID.TOO_DIRTY)
					{
						jobSelectInfo = NpcJobTerrainPlantPrepare.SerchNpcJobCleanGround(npc, terrainZonePlants);
						if (!jobSelectInfo.IsInvalid())
						{
							NpcJobsSelectInfo.SelectJobNpc(npc, jobSelectInfo);
							return true;
						}
					}
					continue;
				}
				jobSelectInfo = NpcJobTerrainPlantHarvest.SearchNpcJob(npc, terrainZonePlants);
				if (!jobSelectInfo.IsInvalid())
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Plantworker found | harvest");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTerrainPlantHarvest((NTS_NpcJobTerrainPlantHarvestInit)jobSelectInfo.NTS, false);
					TPrioritySearch.Clear();
					return true;
				}
			}
			// The second pass harvests the seeding zones and then tries seeding, or cleaning when
			// dirty, in every zone of the level.
			foreach (TPriorityMember priorityMember in tPriorityMembersListByDistance)
			{
				TerrainZonePlants terrainZonePlants = (TerrainZonePlants)priorityMember.ReferencedObject;
				if (terrainZonePlants.IsPriorizeSeeding)
				{
					jobSelectInfo = NpcJobTerrainPlantHarvest.SearchNpcJob(npc, terrainZonePlants);
					if (!jobSelectInfo.IsInvalid())
					{
						if (npc.IS_DEBUG_JOBSECTIONS)
						{
							Log.Writeln("Plantworker found | harvest");
						}
						MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTerrainPlantHarvest((NTS_NpcJobTerrainPlantHarvestInit)jobSelectInfo.NTS, false);
						TPrioritySearch.Clear();
						return true;
					}
				}
				jobSelectInfo = NpcJobTerrainPlantPrepare.SearchNpcJob(npc, terrainZonePlants);
				if (!jobSelectInfo.IsInvalid())
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("PLantworker found | seed");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTerrainPlantPrepare((NTS_NpcJobTerrainPlantPrepareInit)jobSelectInfo.NTS, false);
					TPrioritySearch.Clear();
					return true;
				}
				if (jobSelectInfo.InvalidType == JVF.INVALID.TOO_DIRTY)
				{
					jobSelectInfo = NpcJobTerrainPlantPrepare.SerchNpcJobCleanGround(npc, terrainZonePlants);
					if (!jobSelectInfo.IsInvalid())
					{
						NpcJobsSelectInfo.SelectJobNpc(npc, jobSelectInfo);
						return true;
					}
				}
			}
		}
		TPrioritySearch.Clear();
		return false;
	}

	/// <summary>
	/// Orders all science buildings by priority from 9 down to 0 and by distance, and stops at the
	/// first building that yields a job. A failed research job falls back to cleaning when dirty,
	/// refuelling when fuel is invalid, and cleaning when burned.
	/// </summary>
	private bool SearchJobScience(Npc npc, bool checkScienceContinue)
	{
		TPrioritySearch.Clear();
		foreach (BuildComponentScience buildComponentsScience in MainManager.BuildingManager.BuildComponentsScience)
		{
			TPrioritySearch.Add(buildComponentsScience, buildComponentsScience.BCM.BCMPriorityController.Priority, buildComponentsScience.transform.position);
		}
		bool result = false;
		JobSelectInfo jobSelectInfo = new JobSelectInfo();
		for (int priority = 9; priority >= 0; priority--)
		{
			List<TPriorityMember> tPriorityMembersListByDistance = TPrioritySearch.GetTPriorityMembersListByDistance(priority, npc.transform.position);
			foreach (TPriorityMember priorityMember in tPriorityMembersListByDistance)
			{
				BuildComponentScience buildComponentScience = priorityMember.ReferencedObject as BuildComponentScience;
				if (buildComponentScience == null)
				{
					continue;
				}
				jobSelectInfo = NpcJobMakeScience.CreateJobSelectInfo(npc, buildComponentScience);
				if (!jobSelectInfo.IsInvalid())
				{
					result = true;
					// With checkScienceContinue set, a continuation of current research is not
					// sent again, and the method returns true without sending anything.
					if (((NTS_NpcJobMakeScienceInit)jobSelectInfo.NTS).IsContinueJob && checkScienceContinue)
					{
						Log.Writeln(Log.INFO, "Continue Research Job: " + npc.CreatureControlInfo.GetFullName());
						result = true;
						break;
					}
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Science found");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobMakeScienceInit((NTS_NpcJobMakeScienceInit)jobSelectInfo.NTS, false);
					break;
				}
				if (TrySearchNpcJobClean(npc, buildComponentScience, jobSelectInfo.InvalidType))
				{
					return true;
				}
				// Refuelling is only tried for a building whose fuel is invalid; it counts as a
				// found job and ends the search.
				if (!buildComponentScience.BCM.IsFuelValid())
				{
					jobSelectInfo = NpcJobTransportFuelToBuildComponent.CreateJobSelectInfoServer(npc, buildComponentScience, true);
					if (!jobSelectInfo.IsInvalid())
					{
						result = true;
						if (npc.IS_DEBUG_JOBSECTIONS)
						{
							Log.Writeln("Science found | refuel | " + buildComponentScience.ItemBuildComponent.PSIItem.Title);
						}
						NpcJobsSelectInfo.SelectJobNpc(npc, jobSelectInfo);
						break;
					}
				}
				// A building that is not burned moves on to the next building; a burned one gets a
				// cleaning job when possible.
				if (!buildComponentScience.BCM.BCMBurnController.IsBurned())
				{
					continue;
				}
				jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoCleanBuildComponent(npc, buildComponentScience);
				if (!jobSelectInfo.IsInvalid())
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Science found | clean | " + buildComponentScience.ItemBuildComponent.PSIItem.Title);
					}
					NpcJobsSelectInfo.SelectJobNpc(npc, jobSelectInfo);
					return true;
				}
			}
			if (result)
			{
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// First tries a taming job at every cage, in order of priority and distance. Only when no cage
	/// yields one does the second phase run.
	/// </summary>
	private bool SearchJobAnimals(Npc npc)
	{
		bool result = false;

		TPrioritySearch.Clear();
		foreach (BuildComponentAnimalCage buildComponentsAnimalCage in MainManager.BuildingManager.BuildComponentsAnimalCage)
		{
			TPrioritySearch.Add(buildComponentsAnimalCage, buildComponentsAnimalCage.BCM.BCMPriorityController.Priority, buildComponentsAnimalCage.transform.position);
		}
		for (int priority = 9; priority >= 0; priority--)
		{
			List<TPriorityMember> tPriorityMembersListByDistance = TPrioritySearch.GetTPriorityMembersListByDistance(priority, npc.transform.position);
			foreach (TPriorityMember priorityMember in tPriorityMembersListByDistance)
			{
				if (!(priorityMember.ReferencedObject is BuildComponentAnimalCage))
				{
					continue;
				}
				BuildComponentAnimalCage buildComponentAnimalCage = (BuildComponentAnimalCage)priorityMember.ReferencedObject;
				JobSelectInfo jobSelectInfo = CreatureJobConsume.CreateJobSelectInfoAnimalFoodTame(npc, buildComponentAnimalCage, false);
				if (!jobSelectInfo.IsInvalid())
				{
					Log.Writeln("AnimalAnimalCage found - tame");
					NpcJobsSelectInfo.SelectJobNpc(npc, jobSelectInfo);
					result = true;
				}
				if (result)
				{
					break;
				}
			}
			if (result)
			{
				break;
			}
		}
		TPrioritySearch.Clear();
		if (result)
		{
			return true;
		}
		// The second phase orders animal-feed crafters, feeders and cages together. It tries
		// crafting, then feeder refill and emptying, then cage taming, refill and emptying.
		foreach (BuildComponentCraft buildComponentsCraft in MainManager.BuildingManager.BuildComponentsCraft)
		{
			if (buildComponentsCraft.GetCraftType() != BuildComponentCraft.CRAFT_TYPE.ANIMALFEED)
			{
				continue;
			}
			TPrioritySearch.Add(buildComponentsCraft, buildComponentsCraft.BCM.BCMPriorityController.Priority, buildComponentsCraft.transform.position);
		}
		foreach (BuildComponentFeeder buildComponentsFeeder in MainManager.BuildingManager.BuildComponentsFeeder)
		{
			TPrioritySearch.Add(buildComponentsFeeder, buildComponentsFeeder.BCM.BCMPriorityController.Priority, buildComponentsFeeder.transform.position);
		}
		foreach (BuildComponentAnimalCage buildComponentsAnimalCage in MainManager.BuildingManager.BuildComponentsAnimalCage)
		{
			TPrioritySearch.Add(buildComponentsAnimalCage, buildComponentsAnimalCage.BCM.BCMPriorityController.Priority, buildComponentsAnimalCage.transform.position);
		}
		for (int priority = 9; priority >= 0; priority--)
		{
			List<TPriorityMember> tPriorityMembersListByDistance = TPrioritySearch.GetTPriorityMembersListByDistance(priority, npc.transform.position);
			foreach (TPriorityMember priorityMember in tPriorityMembersListByDistance)
			{
				if (priorityMember.ReferencedObject is BuildComponentCraft)
				{
					BuildComponentCraft buildComponentCraft = (BuildComponentCraft)priorityMember.ReferencedObject;
					if (buildComponentCraft.GetCraftType() != BuildComponentCraft.CRAFT_TYPE.ANIMALFEED)
					{
						continue;
					}
					if (SearchJobCraftSpecific(npc, buildComponentCraft, priority))
					{
						result = true;
					}
					if (result)
					{
						break;
					}
				}
				else if (priorityMember.ReferencedObject is BuildComponentFeeder)
				{
					BuildComponentFeeder buildComponentFeeder = (BuildComponentFeeder)priorityMember.ReferencedObject;
					JobSelectInfo jobSelectInfo = NpcJobTransportFuelToBuildComponent.CreateJobSelectInfoFeeder(npc, buildComponentFeeder, true);
					if (!jobSelectInfo.IsInvalid())
					{
						Log.Writeln("AnimalFeeder found - refill");
						NpcJobsSelectInfo.SelectJobNpc(npc, jobSelectInfo);
						result = true;
					}
					if (result)
					{
						break;
					}
					jobSelectInfo = NpcJobTransportItemFromBuildComponent.CreateJobSelectInfoFeeder(npc, buildComponentFeeder);
					if (!jobSelectInfo.IsInvalid())
					{
						Log.Writeln("AnimalFeeder found - Transport from");
						NpcJobsSelectInfo.SelectJobNpc(npc, jobSelectInfo);
						result = true;
					}
					if (result)
					{
						break;
					}
				}
				else
				{
					if (!(priorityMember.ReferencedObject is BuildComponentAnimalCage))
					{
						continue;
					}
					BuildComponentAnimalCage buildComponentAnimalCage = (BuildComponentAnimalCage)priorityMember.ReferencedObject;
					JobSelectInfo jobSelectInfo = CreatureJobConsume.CreateJobSelectInfoAnimalFoodTame(npc, buildComponentAnimalCage, false);
					if (!jobSelectInfo.IsInvalid())
					{
						Log.Writeln("AnimalAnimalCage found - tame");
						NpcJobsSelectInfo.SelectJobNpc(npc, jobSelectInfo);
						result = true;
					}
					if (result)
					{
						break;
					}
					jobSelectInfo = NpcJobTransportFuelToBuildComponent.CreateJobSelectInfoAnimalCage(npc, buildComponentAnimalCage, true);
					if (!jobSelectInfo.IsInvalid())
					{
						Log.Writeln("AnimalAnimalCage found - refill");
						NpcJobsSelectInfo.SelectJobNpc(npc, jobSelectInfo);
						result = true;
					}
					if (result)
					{
						break;
					}
					jobSelectInfo = NpcJobTransportItemFromBuildComponent.CreateJobSelectInfoAnimalCage(npc, buildComponentAnimalCage);
					if (!jobSelectInfo.IsInvalid())
					{
						Log.Writeln("AnimalAnimalCage found - Transport from");
						NpcJobsSelectInfo.SelectJobNpc(npc, jobSelectInfo);
						result = true;
					}
					if (result)
					{
						break;
					}
				}
			}
			if (result)
			{
				break;
			}
		}
		TPrioritySearch.Clear();
		return result;
	}

	/// <summary>
	/// Orders craft, upgrade and dismantle stations together with resource burners by priority from
	/// 9 down to 0 and by distance. Runs the matching specific search on each until one sends a
	/// job.
	/// </summary>
	private bool SearchJobCraft(Npc npc)
	{
		TPrioritySearch.Clear();
		foreach (BuildComponentCraft buildComponentsCraft in MainManager.BuildingManager.BuildComponentsCraft)
		{
			if (buildComponentsCraft.GetCraftType() == BuildComponentCraft.CRAFT_TYPE.CRAFT || buildComponentsCraft.GetCraftType() == BuildComponentCraft.CRAFT_TYPE.UPGRADE || buildComponentsCraft.GetCraftType() == BuildComponentCraft.CRAFT_TYPE.DISMANTLE)
			{
				TPrioritySearch.Add(buildComponentsCraft, buildComponentsCraft.BCM.BCMPriorityController.Priority, buildComponentsCraft.transform.position);
			}
		}
		foreach (BuildComponentResourceBurner buildComponentsResourceBurner in MainManager.BuildingManager.BuildComponentsResourceBurner)
		{
			TPrioritySearch.Add(buildComponentsResourceBurner, buildComponentsResourceBurner.BCM.BCMPriorityController.Priority, buildComponentsResourceBurner.transform.position);
		}
		bool jobFound = false;
		for (int priority = 9; priority >= 0; priority--)
		{
			List<TPriorityMember> tPriorityMembersListByDistance = TPrioritySearch.GetTPriorityMembersListByDistance(priority, npc.transform.position);
			foreach (TPriorityMember priorityMember in tPriorityMembersListByDistance)
			{
				if (priorityMember.ReferencedObject is BuildComponentCraft)
				{
					BuildComponentCraft buildComponent = (BuildComponentCraft)priorityMember.ReferencedObject;
					if (SearchJobCraftSpecific(npc, buildComponent, priority))
					{
						jobFound = true;
					}
					if (jobFound)
					{
						break;
					}
				}
				else if (priorityMember.ReferencedObject is BuildComponentResourceBurner)
				{
					BuildComponentResourceBurner buildComponentResourceBurner = (BuildComponentResourceBurner)priorityMember.ReferencedObject;
					if (SearchJobResourceBurnSpecific(npc, buildComponentResourceBurner, priority))
					{
						jobFound = true;
					}
					if (jobFound)
					{
						break;
					}
				}
			}
			if (jobFound)
			{
				break;
			}
		}
		TPrioritySearch.Clear();
		return jobFound;
	}

	/// <summary>
	/// Within each priority level, every COOK station is tried before any BUTCHER station, and a
	/// higher level still comes first. Example: a butcher at priority 7 comes before a cook at 6,
	/// but at equal priority a far cook comes before a near butcher.
	/// </summary>
	private bool SearchJobCook(Npc npc)
	{
		TPrioritySearch.Clear();
		foreach (BuildComponentCraft buildComponentsCraft in MainManager.BuildingManager.BuildComponentsCraft)
		{
			if (buildComponentsCraft.GetCraftType() == BuildComponentCraft.CRAFT_TYPE.COOK || buildComponentsCraft.GetCraftType() == BuildComponentCraft.CRAFT_TYPE.BUTCHER)
			{
				TPrioritySearch.Add(buildComponentsCraft, buildComponentsCraft.BCM.BCMPriorityController.Priority, buildComponentsCraft.transform.position);
			}
		}
		bool jobFound = false;
		for (int priority = 9; priority >= 0; priority--)
		{
			List<TPriorityMember> tPriorityMembersListByDistance = TPrioritySearch.GetTPriorityMembersListByDistance(priority, npc.transform.position);
			foreach (TPriorityMember priorityMember in tPriorityMembersListByDistance)
			{
				BuildComponentCraft buildComponentCraft = (BuildComponentCraft)priorityMember.ReferencedObject;
				if (buildComponentCraft.GetCraftType() == BuildComponentCraft.CRAFT_TYPE.COOK && SearchJobCraftSpecific(npc, buildComponentCraft, priority))
				{
					jobFound = true;
				}
				if (jobFound)
				{
					break;
				}
			}
			if (jobFound)
			{
				break;
			}
			// The butcher pass only runs when no cook station at this level produced a job.
			foreach (TPriorityMember priorityMember in tPriorityMembersListByDistance)
			{
				BuildComponentCraft buildComponentCraft = (BuildComponentCraft)priorityMember.ReferencedObject;
				if (buildComponentCraft.GetCraftType() == BuildComponentCraft.CRAFT_TYPE.BUTCHER && SearchJobCraftSpecific(npc, buildComponentCraft, priority))
				{
					jobFound = true;
				}
				if (jobFound)
				{
					break;
				}
			}
			if (jobFound)
			{
				break;
			}
		}
		TPrioritySearch.Clear();
		return jobFound;
	}

	/// <summary>
	/// Tries the craft action first. When that fails and a craft job is selected, tries cleaning if
	/// the station is too dirty and refuelling if fuel is invalid. Finally tries delivering
	/// ingredients; priority is only used in debug logs.
	/// </summary>
	private bool SearchJobCraftSpecific(Npc npc, BuildComponentCraft buildComponent, int priority)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo();
		// These two server-side checks run on the station before any search.
		NpcJobTransportItemToBuildComponent.CheckCraftJobSwitchTransportServer(npc, buildComponent);
		NpcJobTransportItemToBuildComponent.TrySwitchUpgradeJobCurrentQualityServer(npc, buildComponent);
		jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoCraftServer(npc, buildComponent);
		if (!jobSelectInfo.IsInvalid())
		{
			if (npc.IS_DEBUG_JOBSECTIONS)
			{
				Log.Writeln("Crafter found | action | " + buildComponent.GetCraftType() + " | " + buildComponent.ItemBuildComponent.PSIItem.Title + " P: " + priority);
			}
			NpcJobsSelectInfo.SelectJobNpc(npc, jobSelectInfo);
			return true;
		}
		if (buildComponent.IsCraftJobSelected() && jobSelectInfo.InvalidType == JVF.INVALID.TOO_DIRTY)
		{
			jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoCleanBuildComponent(npc, buildComponent);
			if (!jobSelectInfo.IsInvalid())
			{
				if (npc.IS_DEBUG_JOBSECTIONS)
				{
					Log.Writeln("Crafter found | clean | " + buildComponent.GetCraftType() + " | " + buildComponent.ItemBuildComponent.PSIItem.Title + " P: " + priority);
				}
				NpcJobsSelectInfo.SelectJobNpc(npc, jobSelectInfo);
				return true;
			}
		}
		if (buildComponent.IsCraftJobSelected() && !buildComponent.BCM.IsFuelValid())
		{
			jobSelectInfo = NpcJobTransportFuelToBuildComponent.CreateJobSelectInfoServer(npc, buildComponent, true);
			if (!jobSelectInfo.IsInvalid())
			{
				if (npc.IS_DEBUG_JOBSECTIONS)
				{
					Log.Writeln("Crafter found | refuel | " + buildComponent.GetCraftType() + " | " + buildComponent.ItemBuildComponent.PSIItem.Title + " P: " + priority);
				}
				NpcJobsSelectInfo.SelectJobNpc(npc, jobSelectInfo);
				return true;
			}
		}
		jobSelectInfo = NpcJobTransportItemToBuildComponent.SearchNpcJobCraftServer(npc, buildComponent);
		if (!jobSelectInfo.IsInvalid())
		{
			if (npc.IS_DEBUG_JOBSECTIONS)
			{
				Log.Writeln("Crafter found | transport to | " + buildComponent.GetCraftType() + " | " + buildComponent.ItemBuildComponent.PSIItem.Title + " P: " + priority);
			}
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemToBuildComponent((NTS_NpcJobTransportItemToBuildComponentInit)jobSelectInfo.NTS, false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same sequence for resource burners: burn action, then cleaning and refuelling for a selected
	/// burn job, then delivering material.
	/// </summary>
	private bool SearchJobResourceBurnSpecific(Npc npc, BuildComponentResourceBurner buildComponent, int priority)
	{
		NpcJobTransportItemToBuildComponent.CheckResourceBurnJobSwitchTransportServer(npc, buildComponent);
		JobSelectInfo jobSelectInfo = new JobSelectInfo();
		jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoRecourceBurnServer(npc, buildComponent);
		if (!jobSelectInfo.IsInvalid())
		{
			if (npc.IS_DEBUG_JOBSECTIONS)
			{
				Log.Writeln("RecourceBurn found | action | " + buildComponent.ItemBuildComponent.PSIItem.Title + " P: " + priority);
			}
			NpcJobsSelectInfo.SelectJobNpc(npc, jobSelectInfo);
			return true;
		}
		if (buildComponent.IsRecourceBurnJobSelected() && jobSelectInfo.InvalidType == JVF.INVALID.TOO_DIRTY)
		{
			jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoCleanBuildComponent(npc, buildComponent);
			if (!jobSelectInfo.IsInvalid())
			{
				if (npc.IS_DEBUG_JOBSECTIONS)
				{
					Log.Writeln("RecourceBurn found | clean | " + buildComponent.ItemBuildComponent.PSIItem.Title + " P: " + priority);
				}
				NpcJobsSelectInfo.SelectJobNpc(npc, jobSelectInfo);
				return true;
			}
		}
		if (buildComponent.IsRecourceBurnJobSelected() && !buildComponent.BCM.IsFuelValid())
		{
			jobSelectInfo = NpcJobTransportFuelToBuildComponent.CreateJobSelectInfoServer(npc, buildComponent, true);
			if (!jobSelectInfo.IsInvalid())
			{
				if (npc.IS_DEBUG_JOBSECTIONS)
				{
					Log.Writeln("RecourceBurn found | refuel | " + buildComponent.ItemBuildComponent.PSIItem.Title + " P: " + priority);
				}
				NpcJobsSelectInfo.SelectJobNpc(npc, jobSelectInfo);
				return true;
			}
		}
		jobSelectInfo = NpcJobTransportItemToBuildComponent.SearchNpcJobRecourceBurnServer(npc, buildComponent);
		if (!jobSelectInfo.IsInvalid())
		{
			if (npc.IS_DEBUG_JOBSECTIONS)
			{
				Log.Writeln("RecourceBurn found | transport to | " + buildComponent.ItemBuildComponent.PSIItem.Title + " P: " + priority);
			}
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemToBuildComponent((NTS_NpcJobTransportItemToBuildComponentInit)jobSelectInfo.NTS, false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Tries the doctor sub-sections in the NPC's order: the Self medicate search before the Other
	/// one, carrying patients to a bed, and feeding immobilized creatures. Only the sub-section
	/// list is rebuilt, so a call during the section walk leaves npcJobSectionsLook intact.
	/// </summary>
	private static bool TrySearchDoctorJob(Npc npc)
	{
		CreateNpcJobSubSectionForDoctorLook(npc);
		foreach (NPCJOB_SUB_SECTION npcJobSubSectionsLook in npcJobSubSectionsLook)
		{
			if (npc.IS_DEBUG_JOBSECTIONS)
			{
				Log.Writeln("----- JobSubsection: " + npcJobSubSectionsLook + " -----");
			}
			switch (npcJobSubSectionsLook)
			{
			case NPCJOB_SUB_SECTION.DOCTOR_MEDICATE:
			{
				JobSelectInfo jobSelectInfo = NpcJobMedicate.CreateJobSelectInfoSelfServer(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Doctor found");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobMedicateInit((NTS_NpcJobMedicateInit)jobSelectInfo.NTS);
					return true;
				}
				jobSelectInfo = NpcJobMedicate.CreateJobSelectInfoOtherServer(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Doctor found");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobMedicateInit((NTS_NpcJobMedicateInit)jobSelectInfo.NTS);
					return true;
				}
				break;
			}
			case NPCJOB_SUB_SECTION.DOCTOR_TRANSPORT:
			{
				JobSelectInfo jobSelectInfo = NpcJobTransportItemToBuildComponent.CreateJobSelectInfoBedServer(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Doctor found");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemToBuildComponent((NTS_NpcJobTransportItemToBuildComponentInit)jobSelectInfo.NTS, false);
					return true;
				}
				break;
			}
			case NPCJOB_SUB_SECTION.DOCTOR_FEED:
			{
				JobSelectInfo jobSelectInfo = CreatureJobConsume.SearchNpcJobFeedImmobilized(npc);
				if (jobSelectInfo.IsValid)
				{
					if (npc.IS_DEBUG_JOBSECTIONS)
					{
						Log.Writeln("Doctor found");
					}
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobConsumeInit((NTS_CreatureJobConsumeInit)jobSelectInfo.NTS, false);
					return true;
				}
				break;
			}
			}
		}
		return false;
	}

	/// <summary>
	/// Reads index 0 as the doctor section, which holds after FinishLoading's sort. An empty list
	/// or a doctor priority of 0 returns false without searching.
	/// </summary>
	public static bool CheckRestMustCreateDoctorJob(Npc npc)
	{
		if (npc.NpcJobController.NpcJobSections.Count == 0 || npc.NpcJobController.NpcJobSections[0].Priority == 0)
		{
			return false;
		}
		return TrySearchDoctorJob(npc);
	}

	/// <summary>
	/// Runs guard work in sub-section order: executions, interactions, then feeding. Executions
	/// only target prisoners marked EXECUTE, trying ranged before melee.
	/// </summary>
	private static bool TrySearchPrisonGuardJob(Npc npc)
	{
		CreateNpcJobSubSectionForPrisonGuardLook(npc);
		foreach (NPCJOB_SUB_SECTION npcJobSubSectionsLook in npcJobSubSectionsLook)
		{
			if (npc.IS_DEBUG_JOBSECTIONS)
			{
				Log.Writeln("----- JobSubsection: " + npcJobSubSectionsLook + " -----");
			}
			switch (npcJobSubSectionsLook)
			{
			case NPCJOB_SUB_SECTION.PRISONGUARD_EXECUTER:
			{
				// Only prisoners of the NPC's own owner are considered.
				List<Npc> allNpcsPrisonerOfAIPlayer = AIPrisonManager.GetAllNpcsPrisonerOfAIPlayer(npc.NTIdentity.OwnerID);
				foreach (Npc prisoner in allNpcsPrisonerOfAIPlayer)
				{
					if (prisoner.NpcPrisonerController.InteractType != AIPrisonManager.INTERACT_TYPE.EXECUTE)
					{
						continue;
					}
					JobSelectInfo jobSelectInfo = NpcJobCombatRange.CreateJobSelectInfoHuntExecutePrisoner(npc, prisoner.NpcStatusController);
					if (!jobSelectInfo.IsInvalid())
					{
						MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobCombatRangeInit((NTS_NpcJobCombatRangeInit)jobSelectInfo.NTS);
						return true;
					}
					jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfoHuntExecutePrisoner(npc, prisoner.NpcStatusController);
					if (!jobSelectInfo.IsInvalid())
					{
						MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobCombatMeleeInit((NTS_CreatureJobCombatMeleeInit)jobSelectInfo.NTS, false);
						return true;
					}
				}
				break;
			}
			case NPCJOB_SUB_SECTION.PRISONGUARD_INTERACTION:
			{
				List<Npc> allNpcsPrisonerOfAIPlayer = AIPrisonManager.GetAllNpcsPrisonerOfAIPlayer(npc.NTIdentity.OwnerID);
				// Sorts the list returned by AIPrisonManager in place, earliest next-interaction
				// timer start first, so the longest-waiting prisoner is tried first.
				allNpcsPrisonerOfAIPlayer.Sort((Npc x, Npc y) => x.NpcPrisonerController.NTTimerExpireNextInteraction.StartTimeStamp.CompareTo(y.NpcPrisonerController.NTTimerExpireNextInteraction.StartTimeStamp));
				foreach (Npc prisoner in allNpcsPrisonerOfAIPlayer)
				{
					if (prisoner.NpcPrisonerController.InteractType == AIPrisonManager.INTERACT_TYPE.LETFREE)
					{
						JobSelectInfo jobSelectInfo = CreatureJobInteract.CreateJobSelectInfoPrisoner(npc, prisoner.NpcStatusController, CreatureJobInteract.SUB_TYPE.PRISONER_LETFREE);
						if (!jobSelectInfo.IsInvalid())
						{
							MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobInteractInit((NTS_CreatureJobInteractInit)jobSelectInfo.NTS, false);
							return true;
						}
						continue;
					}
					if (prisoner.NpcPrisonerController.InteractType == AIPrisonManager.INTERACT_TYPE.JOIN)
					{
						JobSelectInfo jobSelectInfo = CreatureJobInteract.CreateJobSelectInfoPrisoner(npc, prisoner.NpcStatusController, CreatureJobInteract.SUB_TYPE.PRISONER_JOIN);
						if (!jobSelectInfo.IsInvalid())
						{
							MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobInteractInit((NTS_CreatureJobInteractInit)jobSelectInfo.NTS, false);
							return true;
						}
						continue;
					}
					if (prisoner.NpcPrisonerController.InteractType == AIPrisonManager.INTERACT_TYPE.BREAKWILL)
					{
						JobSelectInfo jobSelectInfo = CreatureJobInteract.CreateJobSelectInfoPrisoner(npc, prisoner.NpcStatusController, CreatureJobInteract.SUB_TYPE.PRISONER_BREAKWILL);
						if (!jobSelectInfo.IsInvalid())
						{
							MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobInteractInit((NTS_CreatureJobInteractInit)jobSelectInfo.NTS, false);
							return true;
						}
					}
				}
				break;
			}
			// Tries feeding prisoners first and then feeding immobilized creatures.
			case NPCJOB_SUB_SECTION.PRISONGUARD_FEED:
			{
				JobSelectInfo jobSelectInfo = NpcJobBuildClearItems.SearchJobFeedPrisonerServer(npc);
				if (!jobSelectInfo.IsInvalid())
				{
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildClearItemsInit((NTS_NpcJobBuildClearItemsInit)jobSelectInfo.NTS, false);
					return true;
				}
				jobSelectInfo = CreatureJobConsume.SearchNpcJobFeedImmobilized(npc);
				if (jobSelectInfo.IsValid)
				{
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobConsumeInit((NTS_CreatureJobConsumeInit)jobSelectInfo.NTS, false);
					return true;
				}
				break;
			}
			}
		}
		return false;
	}

	/// <summary>
	/// Raises IS_PLAYER_COMMAND_JOB_SELECT for the dispatch, preferring squad, then animal, then
	/// single NPC. The flag is lowered after success and before an exception is rethrown.
	/// </summary>
	public void SelectNpcJobFromUI(Creature npc, JobSelectInfo jobSelectInfo, int index)
	{
		try
		{
			IS_PLAYER_COMMAND_JOB_SELECT = true;
			if (NpcJobsSelectInfo.IsActiveSquad)
			{
				NpcJobsSelectInfo.SelectJobSquad(index, true);
			}
			else if (NpcJobsSelectInfo.IsActiveAnimal)
			{
				NpcJobsSelectInfo.SelectJobAnimal(npc as Animal, jobSelectInfo, true);
			}
			else
			{
				NpcJobsSelectInfo.SelectJobNpc(npc as Npc, jobSelectInfo, true);
			}
			IS_PLAYER_COMMAND_JOB_SELECT = false;
		}
		catch (Exception ex)
		{
			IS_PLAYER_COMMAND_JOB_SELECT = false;
			throw ex;
		}
	}

	/// <summary>
	/// Reloads the UI job options for one NPC, then refreshes the face panel for that NPC.
	/// </summary>
	public void ReInitNpcJobsSelectInfoNpc(Npc npc, TerrainBlock terrainBlock, StatusController statusController, BuildComponent buildComponent, BuildComponentPre buildComponentPre, TerrainTree terrainTree)
	{
		NpcJobsSelectInfo.ReInitNpc(npc, terrainBlock, statusController, buildComponent, buildComponentPre, terrainTree);
		MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UINpcFaceSetPanelScript.ReInitFromCreature(npc, false);
	}

	/// <summary>
	/// Reloads the UI job options for one animal, then refreshes the face panel for it.
	/// </summary>
	public void ReInitNpcJobsSelectInfoAnimal(Animal animal, TerrainBlock terrainBlock, StatusController statusController, BuildComponent buildComponent, BuildComponentPre buildComponentPre, TerrainTree terrainTree)
	{
		NpcJobsSelectInfo.ReInitAnimal(animal, terrainBlock, statusController, buildComponent, buildComponentPre, terrainTree);
		MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UINpcFaceSetPanelScript.ReInitFromCreature(animal, false);
	}

	/// <summary>
	/// Reloads the UI job options for a squad; the face panel gets null because no single creature
	/// is shown.
	/// </summary>
	public void ReInitNpcJobSelectInfoSquad(List<Creature> creatures, TerrainBlock terrainBlock, StatusController statusController, BuildComponent buildComponent, BuildComponentPre buildComponentPre, TerrainTree terrainTree)
	{
		NpcJobsSelectInfo.ReInitSquad(creatures, terrainBlock, statusController, buildComponent, buildComponentPre, terrainTree);
		MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UINpcFaceSetPanelScript.ReInitFromCreature(null, false);
	}

	/// <summary>
	/// Clears the UI selection state through NpcJobsSelectInfo.Clear(true).
	/// </summary>
	public void ClearInitNpcJobsSelectInfo()
	{
		NpcJobsSelectInfo.Clear(true);
	}

	/// <summary>
	/// True when any of the NPC, animal or squad selections is active.
	/// </summary>
	public bool IsNpcJobSelectInfoActive()
	{
		if (!NpcJobsSelectInfo.IsActiveNpc && !NpcJobsSelectInfo.IsActiveAnimal)
		{
			return NpcJobsSelectInfo.IsActiveSquad;
		}
		return true;
	}

	/// <summary>
	/// Refreshes the three job option lists with IS_PLAYER_COMMAND_JOB_SEARCH raised, then lowers
	/// all three player-command flags. A flag raised during the frame therefore lasts until this
	/// point.
	/// </summary>
	private void LateUpdate()
	{
		IS_PLAYER_COMMAND_JOB_SEARCH = true;
		NpcJobsSelectInfo.UpdateJobsNpc();
		NpcJobsSelectInfo.UpdateJobsAnimal();
		NpcJobsSelectInfo.UpdateJobsSquad();
		IS_PLAYER_COMMAND_JOB_SEARCH = false;
		IS_PLAYER_COMMAND_STOP_DISABLED = false;
		IS_PLAYER_COMMAND_JOB_SELECT = false;
		IS_PLAYER_COMMAND_JOB_SEARCH = false;
	}

	/// <summary>
	/// Values without a case return the NULL icon info, the same as NULL itself.
	/// </summary>
	public NpcJobIconTypeInfo GetJobTypeInfo(NPCJOB_ICONTYPE npcJobIconType)
	{
		switch (npcJobIconType)
		{
		case NPCJOB_ICONTYPE.NULL:
			return NpcJobIconTypeInfoNull;
		case NPCJOB_ICONTYPE.DOCTOR:
			return NpcJobIconTypeInfoDoctor;
		case NPCJOB_ICONTYPE.FOREST:
			return NpcJobIconTypeInfoForest;
		case NPCJOB_ICONTYPE.MINER:
			return NpcJobIconTypeInfoMiner;
		case NPCJOB_ICONTYPE.COOK:
			return NpcJobIconTypeInfoCook;
		case NPCJOB_ICONTYPE.CRAFT:
			return NpcJobIconTypeInfoCraft;
		case NPCJOB_ICONTYPE.PLANTER:
			return NpcJobIconTypeInfoPlanter;
		case NPCJOB_ICONTYPE.BUILDER:
			return NpcJobIconTypeInfoBuilder;
		case NPCJOB_ICONTYPE.CARRIER:
			return NpcJobIconTypeInfoCarrier;
		case NPCJOB_ICONTYPE.HUNTER:
			return NpcJobIconTypeInfoHunter;
		case NPCJOB_ICONTYPE.SCIENCE:
			return NpcJobIconTypeInfoScience;
		case NPCJOB_ICONTYPE.GO_THERE:
			return NpcJobIconTypeInfoGoThere;
		case NPCJOB_ICONTYPE.KEEP_WATCH:
			return NpcJobIconTypeInfoKeepWatch;
		case NPCJOB_ICONTYPE.EQUIP:
			return NpcJobIconTypeInfoEquip;
		case NPCJOB_ICONTYPE.EAT:
			return NpcJobIconTypeInfoEat;
		case NPCJOB_ICONTYPE.EAT_CORPSE:
			return NpcJobIconTypeInfoEatCorpse;
		case NPCJOB_ICONTYPE.DRINK:
			return NpcJobIconTypeInfoDrink;
		case NPCJOB_ICONTYPE.ATTACK_MELEE:
			return NpcJobIconTypeInfoAttackMelee;
		case NPCJOB_ICONTYPE.ATTACK_RANGE:
			return NpcJobIconTypeInfoAttackRange;
		case NPCJOB_ICONTYPE.ATTACK_BURN:
			return NpcJobIconTypeInfoAttackBurn;
		case NPCJOB_ICONTYPE.REFUEL:
			return NpcJobIconTypeInfoRefuel;
		case NPCJOB_ICONTYPE.BUTCHER:
			return NpcJobIconTypeInfoButcher;
		case NPCJOB_ICONTYPE.CHANGE_CLOTHES:
			return NpcJobIconTypeInfoChangeChlothes;
		case NPCJOB_ICONTYPE.BUILD_CLEAR:
			return NpcJobIconTypeInfoBuildClear;
		case NPCJOB_ICONTYPE.DESTROY_BUILDCOMPONENT:
			return NpcJobIconTypeInfoDestroyhBuildComponent;
		case NPCJOB_ICONTYPE.MINE_CAVE:
			return NpcJobIconTypeInfoMineCave;
		case NPCJOB_ICONTYPE.BASIC_SCIENCE:
			return NpcJobIconTypeInfoBasicScience;
		case NPCJOB_ICONTYPE.MODERN_SCIENCE:
			return NpcJobIconTypeInfoModernScience;
		case NPCJOB_ICONTYPE.COMPUTER_SCIENCE:
			return NpcJobIconTypeInfoComputerScience;
		case NPCJOB_ICONTYPE.NUCLEAR_SCIENCE:
			return NpcJobIconTypeInfoNuclearScience;
		case NPCJOB_ICONTYPE.CHANGE_STATE:
			return NpcJobIconTypeInfoChangeState;
		case NPCJOB_ICONTYPE.STAY_IN_BED:
			return NpcJobIconTypeInfoStayInBed;
		case NPCJOB_ICONTYPE.REST_IN_BED:
			return NpcJobIconTypeInfoRestInBed;
		case NPCJOB_ICONTYPE.CARRIER_REMOVE:
			return NpcJobIconTypeInfoCarrierRemove;
		case NPCJOB_ICONTYPE.POWER_ON:
			return NpcJobIconTypeInfoPowerOn;
		case NPCJOB_ICONTYPE.POWER_OFF:
			return NpcJobIconTypeInfoPowerOff;
		case NPCJOB_ICONTYPE.GRAVE:
			return NpcJobIconTypeInfoGrave;
		case NPCJOB_ICONTYPE.FLEE:
			return NpcJobIconTypeInfoFlee;
		case NPCJOB_ICONTYPE.BUTCHER_TRANSPORTTO:
			return NpcJobIconTypeInfoButcherTransportTo;
		case NPCJOB_ICONTYPE.GRAVE_TRANSPORTTO:
			return NpcJobIconTypeInfoGraveTransportTo;
		case NPCJOB_ICONTYPE.REPAIR:
			return NpcJobIconTypeInfoRepair;
		case NPCJOB_ICONTYPE.REPAIR_TRANSPORTTO:
			return NpcJobIconTypeInfoRepairTransportTo;
		case NPCJOB_ICONTYPE.RESOURCE_BURN:
			return NpcJobIconTypeInfoResourceBurn;
		case NPCJOB_ICONTYPE.RESOURCE_BURN_TRANSPORTTO:
			return NpcJobIconTypeInfoResourceBurnTransportTo;
		case NPCJOB_ICONTYPE.INTERACT_TALK:
			return NpcJobIconTypeInfoInteractTalk;
		case NPCJOB_ICONTYPE.SUPPLYBAG:
			return NpcJobIconTypeInfoSupplyBag;
		case NPCJOB_ICONTYPE.MEDICATE_RADIATION_POISONING:
			return NpcJobIconTypeInfoMedicateRadiationPoisoning;
		case NPCJOB_ICONTYPE.DISPOSAL_TRANSPORTTO:
			return NpcJobIconTypeInfoDisposalTransportTo;
		case NPCJOB_ICONTYPE.DISPOSAL_TRANSPORTFROM:
			return NpcJobIconTypeInfoDisposalTransportFrom;
		case NPCJOB_ICONTYPE.FUELROD_INSTALL:
			return NpcJobIconTypeInfoInstallFuelRod;
		case NPCJOB_ICONTYPE.FUELROD_CHANGE:
			return NpcJobIconTypeInfoChangeFuelRod;
		case NPCJOB_ICONTYPE.FUELROD_R_INSTALL:
			return NpcJobIconTypeInfoInstallFuelRodR;
		case NPCJOB_ICONTYPE.FUELROD_R_CHANGE:
			return NpcJobIconTypeInfoChangeFuelRodR;
		case NPCJOB_ICONTYPE.FUELROD_REMOVE:
			return NpcJobIconTypeInfoRemoveFuelRod;
		case NPCJOB_ICONTYPE.LOOT:
			return NpcJobIconTypeInfoLoot;
		case NPCJOB_ICONTYPE.ENTERTAINMENT:
			return NpcJobIconTypeInfoEntertainment;
		case NPCJOB_ICONTYPE.MAKE_RADIOCALL:
			return NpcJobIconTypeInfoMakeRadioCall;
		case NPCJOB_ICONTYPE.BUTCHER_STATIC:
			return NpcJobIconTypeInfoButcherStatic;
		case NPCJOB_ICONTYPE.ARTILLERY_RELOAD:
			return NpcJobIconTypeInfoArtilleryReload;
		case NPCJOB_ICONTYPE.RS_PARTNER:
			return NpcJobIconTypeInfoRSPartner;
		case NPCJOB_ICONTYPE.RS_MARRIAGE:
			return NpcJobIconTypeInfoRSMarriage;
		case NPCJOB_ICONTYPE.RS_BREAKUP:
			return NpcJobIconTypeInfoRSBreakUp;
		case NPCJOB_ICONTYPE.SPACEPROGRAM_ENTER:
			return NpcJobIconTypeInfoSpaceProgramEnter;
		case NPCJOB_ICONTYPE.MOVE_BUILDCOMPONENT:
			return NpcJobIconTypeInfoMoveBuildComponent;
		case NPCJOB_ICONTYPE.IMPRISON:
			return NpcJobIconTypeInfoInprison;
		case NPCJOB_ICONTYPE.INTERACT_PRISONER_LETFREE:
			return NpcJobIconTypeInfoInteractionPrisonerLetFree;
		case NPCJOB_ICONTYPE.INTERACT_PRISONER_JOIN:
			return NpcJobIconTypeInfoInteractionPrisonerJoin;
		case NPCJOB_ICONTYPE.INTERACT_PRISONER_BREAKWILL:
			return NpcJobIconTypeInfoInteractionPrisonerBreakWill;
		case NPCJOB_ICONTYPE.CHANGE_CLOTHES_PRISON:
			return NpcJobIconTypeInfoChangeClothesPrison;
		case NPCJOB_ICONTYPE.PRISONER_EXECUTE:
			return NpcJobIconTypeInfoPrisonerExecute;
		case NPCJOB_ICONTYPE.TAME_ANIMAL:
			return NpcJobIconTypeInfoTameAnimal;
		case NPCJOB_ICONTYPE.CRAFT_ANIMALFEED:
			return NpcJobIconTypeInfoCraftAnimalFeed;
		case NPCJOB_ICONTYPE.REFILL_ANIMALFEEDER:
			return NpcJobIconTypeInfoRefillAnimalFeeder;
		case NPCJOB_ICONTYPE.LURE_ANIMAL:
			return NpcJobIconTypeInfoLureAnimal;
		case NPCJOB_ICONTYPE.MEDICATE_HERBS:
			return NpcJobIconTypeInfoMedicateHerbs;
		case NPCJOB_ICONTYPE.MEDICATE_BASIC:
			return NpcJobIconTypeInfoMedicateBasic;
		case NPCJOB_ICONTYPE.MEDICATE_MODERN:
			return NpcJobIconTypeInfoMedicateModern;
		case NPCJOB_ICONTYPE.UNEQUIP:
			return NpcJobIconTypeInfoUnEquip;
		case NPCJOB_ICONTYPE.REPLACE_BUILDCOMPONENT:
			return NpcJobIconTypeInfoReplaceBuildComponent;
		case NPCJOB_ICONTYPE.CLEAN_GROUND:
			return NpcJobIconTypeInfoCleanGround;
		case NPCJOB_ICONTYPE.CLEANING_RAG:
			return NpcJobIconTypeInfoCleaningRag;
		case NPCJOB_ICONTYPE.CLEAN_BROOM:
			return NpcJobIconTypeInfoCleaningBroom;
		case NPCJOB_ICONTYPE.FIRE_EXTINGUISH:
			return NpcJobIconTypeInfoFireExtinguish;
		case NPCJOB_ICONTYPE.ANIMAL_BUILDER:
			return NpcJobIconTypeInfoAnimalBuilder;
		case NPCJOB_ICONTYPE.ANIMAL_REPAIR:
			return NpcJobIconTypeInfoAnimalRepair;
		case NPCJOB_ICONTYPE.ANIMAL_ATTACK_MELEE:
			return NpcJobIconTypeInfoAnimalAttackMelee;
		case NPCJOB_ICONTYPE.ANIMAL_CLEAN_GROUND:
			return NpcJobIconTypeInfoAnimalCleanGround;
		default:
			return NpcJobIconTypeInfoNull;
		}
	}

	/// <summary>
	/// Matches the exact runtime type, so jobs of a subclass of type are left out. The result is
	/// the shared npcsWithJob list.
	/// </summary>
	public List<Creature> GetAllNpcsWithJobOfType(int ownerID, Type type)
	{
		npcsWithJob.Clear();
		foreach (Npc npc in NpcManager.Npcs)
		{
			if (npc.NTIdentity.OwnerID == ownerID && npc.NpcJobController.CurrentJob != null && npc.NpcJobController.CurrentJob.GetType() == type)
			{
				npcsWithJob.Add(npc);
			}
		}
		return npcsWithJob;
	}

	/// <summary>
	/// Collects NPCs delivering items to the station or acting on it as a craft station. The two
	/// job types are distinct, so an NPC is added at most once.
	/// </summary>
	public List<Creature> GetAllNpcsAffectedByBuildComponentCraftJob(BuildComponent buildComponent)
	{
		npcsWithJob.Clear();
		foreach (Npc npc in NpcManager.Npcs)
		{
			if (npc.NpcJobController.CurrentJob == null)
			{
				continue;
			}
			if (npc.NpcJobController.CurrentJob.GetType() == typeof(NpcJobTransportItemToBuildComponent) && ((NpcJobTransportItemToBuildComponent)npc.NpcJobController.CurrentJob).BuildComponent == buildComponent)
			{
				npcsWithJob.Add(npc);
			}
			if (npc.NpcJobController.CurrentJob.GetType() == typeof(NpcJobBuildComponentAction) && ((NpcJobBuildComponentAction)npc.NpcJobController.CurrentJob).BuildComponentCraft == buildComponent)
			{
				npcsWithJob.Add(npc);
			}
		}
		return npcsWithJob;
	}

	/// <summary>
	/// Same collection for resource burners, matching the action's BuildComponentRB.
	/// </summary>
	public List<Creature> GetAllNpcsAffectedByBuildComponentRecourceBurnJob(BuildComponent buildComponent)
	{
		npcsWithJob.Clear();
		foreach (Npc npc in NpcManager.Npcs)
		{
			if (npc.NpcJobController.CurrentJob == null)
			{
				continue;
			}
			if (npc.NpcJobController.CurrentJob.GetType() == typeof(NpcJobTransportItemToBuildComponent) && ((NpcJobTransportItemToBuildComponent)npc.NpcJobController.CurrentJob).BuildComponent == buildComponent)
			{
				npcsWithJob.Add(npc);
			}
			if (npc.NpcJobController.CurrentJob.GetType() == typeof(NpcJobBuildComponentAction) && ((NpcJobBuildComponentAction)npc.NpcJobController.CurrentJob).BuildComponentRB == buildComponent)
			{
				npcsWithJob.Add(npc);
			}
		}
		return npcsWithJob;
	}

	/// <summary>
	/// Calls func for every NPC with its current job cast to CreatureJob, passing null when the NPC
	/// has no job.
	/// </summary>
	public void CancelJob(Action<Npc, CreatureJob> func)
	{
		foreach (Npc npc in NpcManager.Npcs)
		{
			func(npc, (CreatureJob)npc.NpcJobController.CurrentJob);
		}
	}

	/// <summary>
	/// Clears the server collector and marks each creature that locks one of the containers.
	/// Nothing finishes until the collector is executed.
	/// </summary>
	public static void CheckItemContainersDestroyServer(List<ItemContainer> itemContainers)
	{
		NpcJobFinishControllerServer.Clear();
		foreach (ItemContainer itemContainer in itemContainers)
		{
			object lockedObject = itemContainer.GetLockedObject();
			if (lockedObject != null && lockedObject is Creature)
			{
				NpcJobFinishControllerServer.TryAddInvalid((Creature)lockedObject, JobBase.JOB_FINISHREASON_ITEMCONTAINER_DESTROYED);
			}
		}
	}

	/// <summary>
	/// Same marking for containers grouped in destroy structs.
	/// </summary>
	public static void CheckItemContainersDestroyServer(List<ItemContainerDestroyStruct> icDS)
	{
		NpcJobFinishControllerServer.Clear();
		foreach (ItemContainerDestroyStruct destroyStruct in icDS)
		{
			foreach (ItemContainer itemContainer in destroyStruct.ItemContainers)
			{
				object lockedObject = itemContainer.GetLockedObject();
				if (lockedObject != null && lockedObject is Creature)
				{
					NpcJobFinishControllerServer.TryAddInvalid((Creature)lockedObject, JobBase.JOB_FINISHREASON_ITEMCONTAINER_DESTROYED);
				}
			}
		}
	}

	/// <summary>
	/// Finishes jobs at once: the locking creature first, then each multi-lock reference, each with
	/// its own clear and execute. With one invalid entry and no paths, execution finishes the job
	/// directly. These clears drop pending entries from other callers.
	/// </summary>
	public static void CheckItemContainerDestroyServer(ItemContainer itemContainer)
	{
		object lockedObject = itemContainer.GetLockedObject();
		if (lockedObject != null && lockedObject is Creature)
		{
			NpcJobFinishControllerServer.Clear();
			NpcJobFinishControllerServer.TryAddInvalid((Creature)lockedObject, JobBase.JOB_FINISHREASON_ITEMCONTAINER_DESTROYED);
			ExecuteNpcJobFinishController(NpcJobFinishControllerServer);
		}
		// A container with no multi-lock references stops after the single lock holder.
		if (itemContainer.ItemContainerMultiLock.References.Count == 0)
		{
			return;
		}
		List<object> referencedObjects = itemContainer.ItemContainerMultiLock.GetReferencedObjects();
		foreach (object referencedObject in referencedObjects)
		{
			if (referencedObject != null && referencedObject is Creature)
			{
				NpcJobFinishControllerServer.Clear();
				NpcJobFinishControllerServer.TryAddInvalid((Creature)referencedObject, JobBase.JOB_FINISHREASON_ITEMCONTAINER_DESTROYED);
				ExecuteNpcJobFinishController(NpcJobFinishControllerServer);
			}
		}
	}

	/// <summary>
	/// Marks the NPC in progress on the component when it is running an action or research job;
	/// other jobs keep running.
	/// </summary>
	public static void GetAllNpcsAffectedByFuelEmpty(BuildComponent t, NpcJobFinishController n)
	{
		Npc npc = t.ProgressLockInNpcProgress.GetReferencedObject() as Npc;
		if (!(npc == null) && npc.NpcJobController.CurrentJob != null && npc.NpcJobController.CurrentJob is NpcJobBuildComponentAction)
		{
			n.TryAddInvalid(npc, JobBase.JOB_FINISHREASON_NO_FUEL);
		}
		if (!(npc == null) && npc.NpcJobController.CurrentJob != null && npc.NpcJobController.CurrentJob is NpcJobMakeScience)
		{
			n.TryAddInvalid(npc, JobBase.JOB_FINISHREASON_NO_FUEL);
		}
	}

	/// <summary>
	/// Same marking when power runs out, choosing OVERPOWERED or NO_POWER from the component's
	/// state; artillery jobs are included.
	/// </summary>
	public static void GetAllNpcsAffectedByPowerEmpty(BuildComponent t, NpcJobFinishController n)
	{
		Npc npc = t.ProgressLockInNpcProgress.GetReferencedObject() as Npc;
		if (!(npc == null) && npc.NpcJobController.CurrentJob != null)
		{
			if (npc.NpcJobController.CurrentJob is NpcJobBuildComponentAction)
			{
				n.TryAddInvalid(npc, t.BCM.IsOverPowered() ? JobBase.JOB_FINISHREASON_OVERPOWERED : JobBase.JOB_FINISHREASON_NO_POWER);
			}
			if (npc.NpcJobController.CurrentJob is NpcJobMakeScience)
			{
				n.TryAddInvalid(npc, t.BCM.IsOverPowered() ? JobBase.JOB_FINISHREASON_OVERPOWERED : JobBase.JOB_FINISHREASON_NO_POWER);
			}
			if (npc.NpcJobController.CurrentJob is NpcJobUseArtillery)
			{
				n.TryAddInvalid(npc, t.BCM.IsOverPowered() ? JobBase.JOB_FINISHREASON_OVERPOWERED : JobBase.JOB_FINISHREASON_NO_POWER);
			}
		}
	}

	/// <summary>
	/// Marks action and research jobs on a component that stopped working.
	/// </summary>
	public static void GetAllNpcsAffectedByNotFunctional(BuildComponent t, NpcJobFinishController n)
	{
		Npc npc = t.ProgressLockInNpcProgress.GetReferencedObject() as Npc;
		if (!(npc == null) && npc.NpcJobController.CurrentJob != null)
		{
			if (npc.NpcJobController.CurrentJob is NpcJobBuildComponentAction)
			{
				n.TryAddInvalid(npc, JobBase.JOB_FINISHREASON_NOT_WORKING);
			}
			if (npc.NpcJobController.CurrentJob is NpcJobMakeScience)
			{
				n.TryAddInvalid(npc, JobBase.JOB_FINISHREASON_NOT_WORKING);
			}
		}
	}

	/// <summary>
	/// Marks whichever NPC holds the terrain job's lock; a holder that is not an NPC is ignored.
	/// </summary>
	public static void GetAllNpcsAffectedByTerrainJob(TerrainJobBase t, NpcJobFinishController n)
	{
		Npc npc = t.GetLockObject() as Npc;
		if (!(npc == null))
		{
			n.TryAddInvalid(npc, JobBase.JOB_FINISHREASON_TERRAINJOB_CANCELED);
		}
	}

	/// <summary>
	/// Adds the locking NPC, and only for CHANGE_STATE actions, to the server collector without
	/// clearing or executing it.
	/// </summary>
	public static void GetAllNpcsAffectedBySwitchStateServer(BuildComponent t)
	{
		Npc npc = t.GetLockedObject() as Npc;
		if (!(npc == null) && npc.NpcJobController.CurrentJob is NpcJobBuildComponentAction && ((NpcJobBuildComponentAction)npc.NpcJobController.CurrentJob).Type == NpcJobBuildComponentAction.TYPE.CHANGE_STATE)
		{
			NpcJobFinishControllerServer.TryAddInvalid(npc, JobBase.JOB_FINISHREASON_SWITCHSTATE_INVALID);
		}
	}

	/// <summary>
	/// Runs the single-component repair check for each damaged component in the list.
	/// </summary>
	public static void GetAllNpcsAffectedRepairServer(List<CombatManager.BuildComponentDamageInfo> buildComponentDamageInfos)
	{
		foreach (CombatManager.BuildComponentDamageInfo buildComponentDamageInfo in buildComponentDamageInfos)
		{
			GetAllNpcsAffectedRepairServer(buildComponentDamageInfo.BuildComponent);
		}
	}

	/// <summary>
	/// Marks the locking creature when it is repairing the component. The repair-delivery case is
	/// checked inside the slot loop, so it is only reached when the component has at least one
	/// slot. Entries are added without executing.
	/// </summary>
	public static void GetAllNpcsAffectedRepairServer(BuildComponent buildComponent)
	{
		if (buildComponent == null)
		{
			return;
		}
		Creature creature = buildComponent.GetLockedObject() as Creature;
		CreatureJobController creatureJobController = Creature.TryGetCreatureJobController(creature);
		if (creature != null && creatureJobController.CurrentJob is NpcJobBuildComponentAction && ((NpcJobBuildComponentAction)creatureJobController.CurrentJob).Type == NpcJobBuildComponentAction.TYPE.REPAIR)
		{
			NpcJobFinishControllerServer.TryAddInvalid(creature, JobBase.JOB_FINISHREASON_BUILDCOMPONENT_DAMAGED);
		}
		foreach (BCIBSlot bCIBSlot in buildComponent.BCR.BCIB.BCIBSlots)
		{
			Creature creature2 = buildComponent.GetLockedObject() as Creature;
			CreatureJobController creatureJobController2 = Creature.TryGetCreatureJobController(creature2);
			if (creature2 != null && creatureJobController2.CurrentJob is NpcJobTransportItemToBuildComponent && ((NpcJobTransportItemToBuildComponent)creatureJobController2.CurrentJob).Type == NpcJobTransportItemToBuildComponent.TYPE.BUILDCOMPONENT_REPAIR)
			{
				NpcJobFinishControllerServer.TryAddInvalid(creature2, JobBase.JOB_FINISHREASON_BUILDCOMPONENT_DAMAGED);
			}
		}
	}

	/// <summary>
	/// When the component is forbidden, finishes the job of the NPC in progress on it at once. A
	/// missing holder adds null, which FinishJobsServer skips.
	/// </summary>
	public static void CheckAllNpcsAffectedByBuildComponentForbid(BuildComponent b)
	{
		creaturesWithJob.Clear();
		if (b.BCM.IsForbid())
		{
			creaturesWithJob.Add(b.ProgressLockInNpcProgress.GetReferencedObject() as Creature);
			FinishJobsServer(creaturesWithJob, JobBase.JOB_FINISHREASON_FORBIDDEN);
		}
	}

	/// <summary>
	/// When a plant zone is forbidden, finishes at once the NPC jobs that seed or harvest its
	/// slots; other zone types finish nothing.
	/// </summary>
	public static void CheckAllNpcsAffectedByTerrainZoneForbid(TerrainZone t)
	{
		creaturesWithJob.Clear();
		if (!t.BCMForbidController.IsForbid)
		{
			return;
		}
		if (t is TerrainZonePlants)
		{
			foreach (Npc npc in NpcManager.Npcs)
			{
				if (npc.NpcJobController.CurrentJob is NpcJobTerrainPlantPrepare)
				{
					NpcJobTerrainPlantPrepare npcJobTerrainPlantPrepare = npc.NpcJobController.CurrentJob as NpcJobTerrainPlantPrepare;
					if (npcJobTerrainPlantPrepare.PlantTerrainZoneTarget != null && npcJobTerrainPlantPrepare.PlantTerrainZoneTarget.TerrainZonePlantSlot != null && npcJobTerrainPlantPrepare.PlantTerrainZoneTarget.TerrainZonePlantSlot.TerrainZonePlants == t)
					{
						creaturesWithJob.Add(npc);
					}
				}
				else if (npc.NpcJobController.CurrentJob is NpcJobTerrainPlantHarvest)
				{
					NpcJobTerrainPlantHarvest npcJobTerrainPlantHarvest = npc.NpcJobController.CurrentJob as NpcJobTerrainPlantHarvest;
					if (npcJobTerrainPlantHarvest.TerrainPlant != null && npcJobTerrainPlantHarvest.TerrainPlant.TerrainZonePlantSlot != null && npcJobTerrainPlantHarvest.TerrainPlant.TerrainZonePlantSlot.TerrainZonePlants == t)
					{
						creaturesWithJob.Add(npc);
					}
				}
			}
		}
		FinishJobsServer(creaturesWithJob, JobBase.JOB_FINISHREASON_FORBIDDEN);
	}

	/// <summary>
	/// Applies the collected entries in stages and clears the collector on every path.
	/// </summary>
	public static void ExecuteNpcJobFinishController(NpcJobFinishController n)
	{
		ntsCraetureJobs.Clear();
		ntsPaths.Clear();
		// Creatures that fall out of a destroyed bed are moved out and told to go to the recorded
		// block at once.
		if (n.NpcFallBedStructs.Count != 0)
		{
			foreach (KeyValuePair<Creature, NpcJobFinishController.CreeatureJobFinishStruct> npcFallBedStruct in n.NpcFallBedStructs)
			{
				TerrainBlock terrainBlockAfterBedDestroyed = Creature.TryGetStatusControllerOfCreature(npcFallBedStruct.Value.Creature).StatusStayController.TerrainBlockAfterBedDestroyed;
				AIF.ExecuteFallOutBedAfterDestroy(npcFallBedStruct.Value.Creature, Creature.TryGetStatusControllerOfCreature(npcFallBedStruct.Value.Creature).StatusStayController.TerrainBlockAfterBedDestroyed);
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlockInstantInitServer(new NTS_JobGoToTerrainBlockInstantInit
				{
					NTIdentityIDCreature = npcFallBedStruct.Value.Creature.NTIdentity.ID,
					TerrainBlockAfterDestroyed = NTIdentityManager.GetTerrainBlockNTID(terrainBlockAfterBedDestroyed)
				});
			}
		}
		// Falling creatures are sent straight to a landing block.
		if (n.NpcFallingStructs.Count != 0)
		{
			foreach (KeyValuePair<Creature, NpcJobFinishController.CreeatureJobFinishStruct> npcFallingStruct in n.NpcFallingStructs)
			{
				Creature creature = npcFallingStruct.Value.Creature;
				CreatureJobController creatureJobController = Creature.TryGetCreatureJobController(creature);
				MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
				// An off-state job only rechecks its position and is not moved.
				if (creatureJobController.CurrentJob is CreatureJobOffState)
				{
					((CreatureJobOffState)creatureJobController.CurrentJob).RecheckPositionServer();
					continue;
				}
				// The landing block is searched from the creature's current block, and the reason
				// is stored before the move is sent.
				TerrainBlock terrainBlockFalling = AIF.SearchTerrainBlockFalling(moveController.GetCurrentTerrainBlock());
				creatureJobController.LastJobFinishReason = npcFallingStruct.Value.JobFinishReason;
				JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoForcedInstant(creature, terrainBlockFalling, NTTimeManager.NTTimeGame, CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING);
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS, false);
			}
		}
		// Three or fewer invalid entries with no new paths are finished one by one. Otherwise the
		// invalid ones become forced go-to jobs and are sent in one batch with the new paths.
		// Example: 2 invalid and 0 paths go direct; 4 invalid, or 1 invalid with 1 path, go
		// batched.
		if (n.NpcInvalidStructs.Count <= 3 && n.NpcNewPathStructs.Count == 0)
		{
			foreach (KeyValuePair<Creature, NpcJobFinishController.CreeatureJobFinishStruct> npcInvalidStruct in n.NpcInvalidStructs)
			{
				FinishJobServer(npcInvalidStruct.Value.Creature, npcInvalidStruct.Value.JobFinishReason);
			}
			n.Clear();
			return;
		}
		// Each invalid creature gets its finish reason stored and a forced go-to job for the
		// batch.
		if (n.NpcInvalidStructs.Count != 0)
		{
			foreach (KeyValuePair<Creature, NpcJobFinishController.CreeatureJobFinishStruct> npcInvalidStruct in n.NpcInvalidStructs)
			{
				Creature creature = npcInvalidStruct.Value.Creature;
				CreatureJobController creatureJobController = Creature.TryGetCreatureJobController(creature);
				creatureJobController.LastJobFinishReason = npcInvalidStruct.Value.JobFinishReason;
				JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoForced(creature, CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING);
				ntsCraetureJobs.Add((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS);
			}
		}
		// Creatures with a still-usable job get a path rebuilt from their navigator and the
		// targets already reached.
		if (n.NpcNewPathStructs.Count != 0)
		{
			foreach (KeyValuePair<Creature, NpcJobFinishController.CreeatureJobFinishStruct> npcNewPathStruct in n.NpcNewPathStructs)
			{
				Creature creature = npcNewPathStruct.Value.Creature;
				CreatureJobController creatureJobController = Creature.TryGetCreatureJobController(creature);
				NTS_PathNavigatorInit nTS_PathNavigatorInit = Creature.TryGetMoveControllerOfCreature(creature).CreatePathNTS(creatureJobController.CurrentJob.TerrainPathNavigator, ((CreatureJob)creatureJobController.CurrentJob).GetReachedTargets(), creatureJobController.CurrentJob);
				ntsPaths.Add(NTS_CreatureJobNpcInit.ConvertFrom(creature, nTS_PathNavigatorInit));
			}
		}
		// The batch is sent only when it holds at least one job or path.
		NTS_CreatureJobBreakUpAndPathInit nTS_CreatureJobBreakUpAndPathInit = NTS_CreatureJobBreakUpAndPathInit.Convert(ntsCraetureJobs, ntsPaths);
		if (nTS_CreatureJobBreakUpAndPathInit.NTS_CreatureJobBreakUpInits.Length != 0 || nTS_CreatureJobBreakUpAndPathInit.NTS_CreatureJobPathReset.Length != 0)
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobBreakUpAndPathInit(nTS_CreatureJobBreakUpAndPathInit);
		}
		n.Clear();
	}

	/// <summary>
	/// Executes only on the server; on clients the entries stay until cleared.
	/// </summary>
	public static void ExecuteNpcJobFinishControllerServer()
	{
		if (NTSettings.IsServer())
		{
			ExecuteNpcJobFinishController(NpcJobFinishControllerServer);
		}
	}

	/// <summary>
	/// Server-only validity sweep that adds invalid jobs without executing them.
	/// </summary>
	public static void CheckAllJobsValidServer()
	{
		if (NTSettings.IsServer())
		{
			CheckAllJobsValid(NpcJobFinishControllerServer);
		}
	}

	/// <summary>
	/// Server-only validity check for one creature, added without executing.
	/// </summary>
	public static void CheckJobValidServer(Creature creature)
	{
		if (NTSettings.IsServer())
		{
			CheckJobValid(NpcJobFinishControllerServer, creature);
		}
	}

	/// <summary>
	/// After building, collects falling creatures and broken paths in one pass and executes them
	/// together.
	/// </summary>
	public static void CheckPathsAfterBuildValidServer()
	{
		if (NTSettings.IsServer())
		{
			NpcJobFinishControllerServer.Clear();
			CheckAllJobsFalling(NpcJobFinishControllerServer);
			CheckAllPathsValid(NpcJobFinishControllerServer);
			ExecuteNpcJobFinishController(NpcJobFinishControllerServer);
		}
	}

	/// <summary>
	/// Ends melee and ranged jobs whose target is tracked by the controller of the attack that
	/// ended.
	/// </summary>
	public static void CheckAllJobsAfterNpcAttackOver(AIControllerNpcAttack aiController)
	{
		NpcJobFinishControllerServer.Clear();
		foreach (Npc npc in NpcManager.Npcs)
		{
			if (npc.NpcJobController.CurrentJob is CreatureJobCombatMelee && aiController.AICCreatureStateController.HasEntry(((CreatureJobCombatMelee)npc.NpcJobController.CurrentJob).StatusControllerTarget.ReferencedObject as Creature))
			{
				NpcJobFinishControllerServer.TryAddInvalid(npc, JobBase.JOB_FINISHREASON_ENEMY_ATTACK_OVER);
			}
			if (npc.NpcJobController.CurrentJob is NpcJobCombatRange && aiController.AICCreatureStateController.HasEntry(((NpcJobCombatRange)npc.NpcJobController.CurrentJob).StatusControllerTarget.ReferencedObject as Creature))
			{
				NpcJobFinishControllerServer.TryAddInvalid(npc, JobBase.JOB_FINISHREASON_ENEMY_ATTACK_OVER);
			}
		}
		ExecuteNpcJobFinishController(NpcJobFinishControllerServer);
	}

	/// <summary>
	/// Before a creature is removed, ends NPC and animal combat jobs aimed at it and removes it
	/// from every combat view. Also clears turret targets on it, then executes.
	/// </summary>
	public static void CheckAllJobsBeforeDestroyCreature(Creature creature, long timeStamp)
	{
		StatusController statusControllerOfCreature = Creature.TryGetStatusControllerOfCreature(creature);
		NpcJobFinishControllerServer.Clear();
		foreach (Npc npc in NpcManager.Npcs)
		{
			CheckJobBeforeDestroyCreature(npc, npc.NpcJobController.CurrentJob, creature);
			npc.CreatureCombatController.CombatViewController.TryRemoveDestroyedCreature(statusControllerOfCreature);
		}
		foreach (Animal animal in NpcManager.Animals)
		{
			CheckJobBeforeDestroyCreature(animal, animal.AnimalJobController.CurrentJob, creature);
			animal.CreatureCombatController.CombatViewController.TryRemoveDestroyedCreature(statusControllerOfCreature);
		}
		// A turret has no job, so its target is reset directly instead of being collected.
		foreach (BuildComponentTurret buildComponentsTurret in MainManager.BuildingManager.BuildComponentsTurret)
		{
			CheckBuildComponentTurretBeforeDestroyCreature(buildComponentsTurret, creature, timeStamp);
			buildComponentsTurret.BCCombatController.CombatViewController.TryRemoveDestroyedCreature(statusControllerOfCreature);
		}
		ExecuteNpcJobFinishController(NpcJobFinishControllerServer);
	}

	/// <summary>
	/// Clears both targets of a turret aimed at the creature; a missing turret or target does
	/// nothing.
	/// </summary>
	private static void CheckBuildComponentTurretBeforeDestroyCreature(BuildComponentTurret buildCmoponent, Creature creatureToDestroy, long timeStamp)
	{
		if (!(buildCmoponent == null) && !(buildCmoponent.BCCombatController.StatusControllerTarget == null) && buildCmoponent.BCCombatController.StatusControllerTarget.ReferencedObject == creatureToDestroy)
		{
			buildCmoponent.NTSetTargetBoth(null, timeStamp, 0);
		}
	}

	/// <summary>
	/// Marks a melee or ranged job whose target is the creature being destroyed. A null job does
	/// nothing.
	/// </summary>
	private static void CheckJobBeforeDestroyCreature(Creature creature, JobBase jobBase, Creature creatureToDestroy)
	{
		if (jobBase == null)
		{
			return;
		}
		if (jobBase is CreatureJobCombatMelee && ((CreatureJobCombatMelee)jobBase).StatusControllerTarget != null && ((CreatureJobCombatMelee)jobBase).StatusControllerTarget.ReferencedObject == creatureToDestroy)
		{
			NpcJobFinishControllerServer.TryAddInvalid(creature, JobBase.JOB_FINISHREASON_CREATURE_DESTROYED);
		}
		if (jobBase is NpcJobCombatRange && ((NpcJobCombatRange)jobBase).StatusControllerTarget != null && ((NpcJobCombatRange)jobBase).StatusControllerTarget.ReferencedObject == creatureToDestroy)
		{
			NpcJobFinishControllerServer.TryAddInvalid(creature, JobBase.JOB_FINISHREASON_CREATURE_DESTROYED);
		}
	}

	/// <summary>
	/// Server only: when the creature's butcher lock is held, ends the butchering creature's job
	/// with ITEMCONTAINER_RESPAWNED.
	/// </summary>
	public static void CheckAfterRelinkItemOnMoveControllerServer(MoveController m)
	{
		if (!NTSettings.IsServer())
		{
			return;
		}
		if (m == null || m.Creature == null)
		{
			return;
		}
		CreatureStaticPositionController creatureStaticPositionController = Creature.TryGetStaticPositionControllerOfCreature(m.Creature);
		if (!(creatureStaticPositionController == null) && creatureStaticPositionController.TProgressLockButcher != null && creatureStaticPositionController.TProgressLockButcher.IsLocked())
		{
			Creature creature = creatureStaticPositionController.TProgressLockButcher.GetReferencedObject() as Creature;
			if (!(creature == null))
			{
				FinishJobServer(creature, JobBase.JOB_FINISHREASON_ITEMCONTAINER_RESPAWNED);
			}
		}
	}

	/// <summary>
	/// Server only: for each group NPC or animal in a locked interaction, ends the partner's job
	/// when that partner is an NPC. The group members' own jobs are left alone.
	/// </summary>
	public static void TryQuitAllInteractionJobsAIController(AIControllerNpcGroup aiController)
	{
		if (!NTSettings.IsServer())
		{
			return;
		}
		foreach (Npc npc in aiController.Npcs)
		{
			if (!npc.NpcInteractController.TProgressLockInteract.IsLocked())
			{
				continue;
			}
			Npc interactionPartner = npc.NpcInteractController.TProgressLockInteract.GetReferencedObject() as Npc;
			if (!(interactionPartner == null))
			{
				FinishJobServer(interactionPartner, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
			}
		}
		foreach (Animal animal in aiController.Animals)
		{
			if (!animal.AnimalInteractController.TProgressLockInteract.IsLocked())
			{
				continue;
			}
			Npc interactionPartner = animal.AnimalInteractController.TProgressLockInteract.GetReferencedObject() as Npc;
			if (!(interactionPartner == null))
			{
				FinishJobServer(interactionPartner, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
			}
		}
	}

	/// <summary>
	/// TPNL values are bitmasks. A path is rechecked when a bit the creature uses was set in
	/// oldtpnl and is clear in newtpnl. Example: old 0110 and new 0010 recheck mask 0100 but not
	/// mask 0010.
	/// </summary>
	public static void CheckPathsTPNLValidServer(uint oldtpnl, uint newtpnl)
	{
		if (!NTSettings.IsServer())
		{
			return;
		}
		foreach (KeyValuePair<int, AIPlayer> aIPlayer in AIPlayerManager.AIPlayers)
		{
			// The AI player with OwnerID -1 covers animals owned by -1 and never reaches the
			// player branch.
			if (aIPlayer.Value.OwnerID == -1)
			{
				if ((oldtpnl & aIPlayer.Value.GetTPNL()) == 0 || (newtpnl & aIPlayer.Value.GetTPNL()) != 0)
				{
					continue;
				}
				{
					foreach (Animal animal in NpcManager.Animals)
					{
						CheckCreatureTPNLPathValid(NpcJobFinishControllerServer, animal, -1);
					}
					continue;
				}
			}
			// Players check their NPCs against the player mask and their pets against the pet
			// mask.
			if (aIPlayer.Value.IsPlayer)
			{
				if ((oldtpnl & aIPlayer.Value.GetTPNL()) != 0 && (newtpnl & aIPlayer.Value.GetTPNL()) == 0)
				{
					foreach (Npc npc in NpcManager.Npcs)
					{
						CheckCreatureTPNLPathValid(NpcJobFinishControllerServer, npc, aIPlayer.Value.OwnerID);
					}
				}
				if ((oldtpnl & aIPlayer.Value.GetTPNLPlayerPet()) != 0 && (newtpnl & aIPlayer.Value.GetTPNLPlayerPet()) == 0)
				{
					foreach (Animal animal in NpcManager.Animals)
					{
						CheckCreatureTPNLPathValid(NpcJobFinishControllerServer, animal, aIPlayer.Value.OwnerID);
					}
				}
				continue;
			}
			// Other AI players check each NPC against its own TPNL and their animals against the
			// player's mask.
			foreach (Npc npc in NpcManager.Npcs)
			{
				if ((oldtpnl & npc.NpcMoveController.TPNL) != 0 && (newtpnl & npc.NpcMoveController.TPNL) == 0)
				{
					CheckCreatureTPNLPathValid(NpcJobFinishControllerServer, npc, aIPlayer.Value.OwnerID);
				}
			}
			if ((oldtpnl & aIPlayer.Value.GetTPNL()) == 0 || (newtpnl & aIPlayer.Value.GetTPNL()) != 0)
			{
				continue;
			}
			foreach (Animal animal in NpcManager.Animals)
			{
				CheckCreatureTPNLPathValid(NpcJobFinishControllerServer, animal, aIPlayer.Value.OwnerID);
			}
		}
		ExecuteNpcJobFinishController(NpcJobFinishControllerServer);
	}

	/// <summary>
	/// Skips creatures of other owners and jobs whose path is still valid. Otherwise it recomputes
	/// the path and either marks the job NOPATH when the path cannot be rebuilt or queues the new
	/// path.
	/// </summary>
	private static void CheckCreatureTPNLPathValid(NpcJobFinishController n, Creature creature, int ownerID)
	{
		if (creature.NTIdentity.OwnerID != ownerID)
		{
			return;
		}
		CreatureJobController creatureJobController = Creature.TryGetCreatureJobController(creature);
		MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
		if (creatureJobController.CurrentJob != null && !moveController.CheckIfPathTPNLIsAlreadyValid(creatureJobController.CurrentJob.TerrainPathNavigator))
		{
			NTS_PathNavigatorInit nTS_PathNavigatorInit = moveController.CreatePathNTS(creatureJobController.CurrentJob.TerrainPathNavigator, creatureJobController.CurrentJob.GetReachedTargets(), creatureJobController.CurrentJob);
			if (!JVF.CheckNTSPathNavigatorInitValid(nTS_PathNavigatorInit, moveController.TPNL, ref JVF.DEAD_INVALID))
			{
				n.TryAddInvalid(creature, JobBase.JOB_FINISHREASON_NOPATH);
			}
			else
			{
				n.TryAddNewPath(creature);
			}
		}
	}

	/// <summary>
	/// Finishes nothing itself; it re-runs SearchNpcJobServer with checkScienceContinue. A search
	/// that reaches a bench with continued research returns without sending a job.
	/// </summary>
	public static void FinishJobsScienceContinueServer(List<Creature> creatures, JobFinishReason jobFinishReason)
	{
		foreach (Creature creature in creatures)
		{
			MainManager.NpcJobManager.SearchNpcJobServer((Npc)creature, true);
		}
	}

	/// <summary>
	/// Skips a null creature and otherwise finishes its job.
	/// </summary>
	public static void TryFinishJobServer(Creature creature, JobFinishReason jobFinishReason)
	{
		if (!(creature == null))
		{
			FinishJobServer(creature, jobFinishReason);
		}
	}

	/// <summary>
	/// Stores the reason, then sets no job with the same reason.
	/// </summary>
	public static void FinishJobServer(Creature creature, JobFinishReason jobFinishReason)
	{
		Creature.TryGetCreatureJobController(creature).LastJobFinishReason = jobFinishReason;
		Creature.TryGetCreatureJobController(creature).SetNewNpcJob(null, jobFinishReason);
	}

	/// <summary>
	/// Skips null entries, which the forbid checks can add.
	/// </summary>
	public static void FinishJobsServer<T>(List<T> creatures, JobFinishReason jobFinishReason) where T : Creature
	{
		foreach (T creature in creatures)
		{
			if (!(creature == null))
			{
				FinishJobServer(creature, jobFinishReason);
			}
		}
	}

	/// <summary>
	/// Collects NPCs that must fall out of a destroyed bed.
	/// </summary>
	public static void CheckAllJobsFallBed(NpcJobFinishController n)
	{
		foreach (Npc npc in NpcManager.Npcs)
		{
			if (AIF.CheckFallOutBedAfterDestroy(npc))
			{
				n.TryAddFallingBed(npc, JobBase.JOB_FINISHREASON_FALLING_BED);
			}
		}
	}

	/// <summary>
	/// Collects NPCs and animals that start falling.
	/// </summary>
	public static void CheckAllJobsFalling(NpcJobFinishController n)
	{
		foreach (Npc npc in NpcManager.Npcs)
		{
			if (AIF.CheckCreatureFallingAfterDestroy(npc))
			{
				n.TryAddFalling(npc, JobBase.JOB_FINISHREASON_FALLING);
			}
		}
		foreach (Animal animal in NpcManager.Animals)
		{
			if (AIF.CheckCreatureFallingAfterDestroy(animal))
			{
				n.TryAddFalling(animal, JobBase.JOB_FINISHREASON_FALLING);
			}
		}
	}

	/// <summary>
	/// A job's own check returns null while the job is still valid; any other reason marks it
	/// invalid.
	/// </summary>
	public static void CheckJobValid(NpcJobFinishController n, Creature creature)
	{
		CreatureJobController creatureJobController = Creature.TryGetCreatureJobController(creature);
		if (creatureJobController.CurrentJob != null)
		{
			JobFinishReason jobFinishReason = creatureJobController.CurrentJob.CheckIfJobAlreadyValidServer();
			if (jobFinishReason != null)
			{
				n.TryAddInvalid(creature, jobFinishReason);
			}
		}
	}

	/// <summary>
	/// Runs the same validity check over all NPCs and animals.
	/// </summary>
	public static void CheckAllJobsValid(NpcJobFinishController n)
	{
		foreach (Npc npc in NpcManager.Npcs)
		{
			if (npc.NpcJobController.CurrentJob != null)
			{
				JobFinishReason jobFinishReason = npc.NpcJobController.CurrentJob.CheckIfJobAlreadyValidServer();
				if (jobFinishReason != null)
				{
					n.TryAddInvalid(npc, jobFinishReason);
				}
			}
		}
		foreach (Animal animal in NpcManager.Animals)
		{
			if (animal.AnimalJobController.CurrentJob != null)
			{
				JobFinishReason jobFinishReason = animal.AnimalJobController.CurrentJob.CheckIfJobAlreadyValidServer();
				if (jobFinishReason != null)
				{
					n.TryAddInvalid(animal, jobFinishReason);
				}
			}
		}
	}

	/// <summary>
	/// Skips NPCs without a job, lying in a bed, or with a path that is still valid. The rest get a
	/// rebuilt path, or NOPATH when none can be built.
	/// </summary>
	public static void CheckAllPathsValid(NpcJobFinishController n)
	{
		foreach (Npc npc in NpcManager.Npcs)
		{
			if (npc.NpcJobController.CurrentJob == null || npc.NpcStatusController.BedNpcSlotCurrent != null || npc.NpcMoveController.CheckIfPathIsAlreadyValid(npc.NpcJobController.CurrentJob.TerrainPathNavigator))
			{
				continue;
			}
			NTS_PathNavigatorInit nTS_PathNavigatorInit = npc.NpcMoveController.CreatePathNTS(npc.NpcJobController.CurrentJob.TerrainPathNavigator, ((CreatureJob)npc.NpcJobController.CurrentJob).GetReachedTargets(), npc.NpcJobController.CurrentJob);
			if (!JVF.CheckNTSPathNavigatorInitValid(nTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref JVF.DEAD_INVALID))
			{
				n.TryAddInvalid(npc, JobBase.JOB_FINISHREASON_NOPATH);
			}
			else
			{
				n.TryAddNewPath(npc);
			}
		}
		// Animals go through the same path check without the bed condition.
		foreach (Animal animal in NpcManager.Animals)
		{
			if (animal.AnimalJobController.CurrentJob != null && !animal.AnimalMoveController.CheckIfPathIsAlreadyValid(animal.AnimalJobController.CurrentJob.TerrainPathNavigator))
			{
				NTS_PathNavigatorInit nTS_PathNavigatorInit2 = animal.AnimalMoveController.CreatePathNTS(animal.AnimalJobController.CurrentJob.TerrainPathNavigator, ((CreatureJob)animal.AnimalJobController.CurrentJob).GetReachedTargets(), animal.AnimalJobController.CurrentJob);
				if (!JVF.CheckNTSPathNavigatorInitValid(nTS_PathNavigatorInit2, animal.AnimalMoveController.TPNL, ref JVF.DEAD_INVALID))
				{
					n.TryAddInvalid(animal, JobBase.JOB_FINISHREASON_NOPATH);
				}
				else
				{
					n.TryAddNewPath(animal);
				}
			}
		}
	}
}
