/*
 * Holds the full status of one creature: health and death state, status effects (SEs) keyed by ID,
 * a list of status modifiers (SMs), and sub-controllers for food, sleep, mood, fire, taming,
 * schedule and more. Init builds the fixed effect and modifier objects from item data and reads
 * limits from the creature's status info. Load then fills SEs and SMs, reusing those prebuilt
 * objects for known IDs, and Save writes every entry back out by its runtime type. Care settings
 * such as bed-rest thresholds, medicine and meal levels and food focus change through
 * NTStateUpdate setters that queue a network state update, and they can be copied to all NPCs or
 * pets of the same owner. Corpse decay is read from whatever the body is linked to, and it drives
 * the decomposing flag, the flies particles and revalidation of the linked container.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreatureStatusController : StatusController
{
	[SerializeField]
	public Transform TransformHead;

	[SerializeField]
	public StatusAttributeController StatusAttributeController = new StatusAttributeController();

	[SerializeField]
	public StatusImmobilizedController StatusImmobilizedController = new StatusImmobilizedController();

	[SerializeField]
	public StatusFoodController StatusFoodController;

	[SerializeField]
	public StatusSleepController StatusSleepController;

	[SerializeField]
	public StatusFireController StatusFireController = new StatusFireController();

	[SerializeField]
	public StatusFireDetectionContoller StatusFireDetectionController = new StatusFireDetectionContoller();

	[SerializeField]
	public StatusMoodController StatusMoodController = new StatusMoodController();

	[SerializeField]
	public StatusAgeController StatusAgeController = new StatusAgeController();

	[SerializeField]
	public StatusStayController StatusStayController = new StatusStayController();

	[SerializeField]
	public StatusCorpseController StatusCorpseController = new StatusCorpseController();

	[SerializeField]
	public StatusTameController StatusTameController = new StatusTameController();

	[SerializeField]
	public StatusWantController StatusWantController;

	[SerializeField]
	public StatusScheduleController StatusScheduleController;

	public StatusExpessionController StatusExpessionController = new StatusExpessionController();

	[SerializeField]
	public TParticleSystem TParticleSystemFlies;

	/// <summary>
	/// Stored and round-tripped through Save and Load; nothing else in this class reads or changes
	/// these two fields.
	/// </summary>
	public StatusManager.SE_STAY_CONTROLLER_UPDATE_TYPE LastSEStayControllerUpdate;

	public byte LastSEStayControllerType;

	/// <summary>
	/// ID counters start at 1024. Init resets the two server counters to 1024 but leaves SMIDCLIENT
	/// alone, and Load restores all three from the save.
	/// </summary>
	public int SEIDSERVER = 1024;

	public int SMIDSERVER = 1024;

	public int SMIDCLIENT = 1024;

	public int SkillValueKill;

	/// <summary>
	/// Keyed by effect ID. Load adds entries with Dictionary.Add, which throws on a key already
	/// present, so each ID is held at most once and Load expects those IDs to be absent.
	/// </summary>
	public Dictionary<int, SEBase> SEs = new Dictionary<int, SEBase>();

	/// <summary>
	/// Plain list searched linearly by server ID, client ID or item. Duplicates are allowed, and
	/// the lookup and remove helpers below act only on the first match.
	/// </summary>
	public List<SMBase> SMs = new List<SMBase>();

	/// <summary>
	/// Prebuilt effect objects. Init replaces each one with an instance carrying its fixed ID and
	/// item data, and Load reuses that same instance when a saved entry has its ID, so the object
	/// in SEs is the field itself.
	/// </summary>
	public SETemporary SEStarving = new SETemporary();

	public SETemporary SESleepDeprivation = new SETemporary();

	public SEBleeding SEBleeding = new SEBleeding();

	public SEBurning SEBurning = new SEBurning();

	public SEBurning SEExplosion = new SEBurning();

	public SEBurning SEAcidBurn = new SEBurning();

	public SEBurning SELightingStrike = new SEBurning();

	public SESpecial SEDecomposing = new SESpecial();

	public SESpecial SEImmobilize = new SESpecial();

	public SESpecial SECaptive = new SESpecial();

	public SESpecial SESenility = new SESpecial();

	public SESpecial SEBodyMass = new SESpecial();

	public SESpecial SEBurningActive = new SESpecial();

	/// <summary>
	/// Prebuilt modifiers. Init gives them server IDs 25 and 1 to 6, and Load maps saved IDServer
	/// values 1 to 6 back onto the matching instances.
	/// </summary>
	public SMSpecial SMDead = new SMSpecial();

	public SMSpecial SMHungry = new SMSpecial();

	public SMSpecial SMTired = new SMSpecial();

	public SMSpecial SMHurt = new SMSpecial();

	public SMSpecial SMDefence = new SMSpecial();

	public SMSpecial SMBreakDown = new SMSpecial();

	public SMSpecial SMCannibal = new SMSpecial();

	/// <summary>
	/// -1 means no death has been recorded. SetDeadSE sets it, and GetTimeStamp returns it while
	/// the creature is dead.
	/// </summary>
	public long TimeStampDied = -1L;

	/// <summary>
	/// Stays -1 until SetDeadSE records the ID of the effect that killed the creature.
	/// </summary>
	public int MortalSEID = -1;

	public float SkillValueMeleeHitMultiplier = 1f;

	public float SkillValueRangeHitMultiplier = 1f;

	public NTProgressController NTProgressControllerMedicate = new NTProgressController();

	public NTProgressController NTProgressControllerConsume = new NTProgressController();

	public TProgressLock TProgressLockMedicate = new TProgressLock();

	/// <summary>
	/// Thresholds on the remaining share of health, from 0 to 1. IsWantRestInBed compares 1 minus
	/// damage/MaxHealth for each cause against them, and the NTStateUpdate setters clamp incoming
	/// values into this range.
	/// </summary>
	public float StayInBedUntilInjuryHealthOver = 0.5f;

	public float StayInBedUntilDiseaseHealthOver = 0.5f;

	public float StayInBedUntilPoisoningHealthOver = 0.2f;

	/// <summary>
	/// Damage per cause, in the same units as MaxHealth; the Get...Factor methods divide it by
	/// MaxHealth.
	/// </summary>
	public float CurrentDamageByInjury;

	public float CurrentDamageByDisease;

	public float CurrentDamageByPoisoning;

	public bool IsMedicateRadiation;

	/// <summary>
	/// Whether medicine levels 0, 1 and 2 may be used; level 2 starts disallowed. These flags
	/// travel with the other settings in CreateNTSSettings and are applied by NTStateUpdateFromNTS.
	/// </summary>
	public bool MedicinLevelAllowed0 = true;

	public bool MedicinLevelAllowed1 = true;

	public bool MedicinLevelAllowed2 = false;

	public bool MealLevelAllowed0 = true;

	public bool MealLevelAllowed1 = true;

	public bool MealLevelAllowed2 = false;

	public StatusBodyPartInfo StatusBodyPartInfo = new StatusBodyPartInfo();

	/// <summary>
	/// Stored as a byte; NTStateUpdateIsFoodFocus narrows an int into it.
	/// </summary>
	public byte FoodFocus = 0;

	public bool FoodFocusCannibal = true;

	/// <summary>
	/// Local copy of the blocked flag. IsBlockedAll returns this field rather than asking base, and
	/// Save and Load persist it.
	/// </summary>
	private bool isBlockedAll;

	/// <summary>
	/// Within this class only SetDecayUpdate assigns this flag. Save writes it alongside
	/// decomposingState, which DecomoposingState returns.
	/// </summary>
	private bool isDecomposing;

	private byte decomposingState;

	private bool isCaptive;

	private bool isInPetAnimation;

	/// <summary>
	/// The flies are shown only while both this flag and the creature's visibility are true.
	/// OnLinkItemActon clears it when the body is linked to a resource burner.
	/// </summary>
	private bool isFliesVisible = true;

	public int OwnerIDStart;

	/// <summary>
	/// Expiry timer for the health panel; ResetHealthPanelVisibleTimer re-arms it.
	/// </summary>
	public NTTimerExpire ntTimerExpirePanelVisible = new NTTimerExpire(0L);

	/// <summary>
	/// Returns early when the value is unchanged, so StatusManager.SetCaptive runs only on a real
	/// transition, with the new value and the given timestamp.
	/// </summary>
	public void SetCaptive(bool value, long timeStamp)
	{
		if (this.isCaptive == value)
		{
			return;
		}
		this.isCaptive = value;
		StatusManager.SetCaptive(this, this.isCaptive, timeStamp);
	}

	public bool IsCaptive()
	{
		return this.isCaptive;
	}

	public void SetInPetAnimation(bool value)
	{
		this.isInPetAnimation = value;
	}

	public bool IsInPetAnimation()
	{
		return this.isInPetAnimation;
	}

	public BedNpcSlot BedNpcSlotLinked { get; set; }

	public BedNpcSlot BedNpcSlotCurrent { get; set; }

	/// <summary>
	/// Age is set apart from Init, which never touches StatusAgeController. Load restores the age
	/// controller from the save instead.
	/// </summary>
	public void InitPre(float age, float maxAge, long timeStamp)
	{
		StatusAgeController.Init(age, maxAge, timeStamp);
	}

	/// <summary>
	/// base.Init runs first; referencedObject must be a Creature, because every cast below throws
	/// otherwise. Then the sub-controllers are initialized, the SE and SM objects are rebuilt, and
	/// health and skill values are read from the creature's status info.
	/// </summary>
	public override void Init(object referencedObject, long timeStamp)
	{
		base.Init(referencedObject, timeStamp);
		// Each Init resets the server ID counters; SMIDCLIENT keeps whatever value it had.
		SEIDSERVER = 1024;
		SMIDSERVER = 1024;
		StatusFireController.Init(((Creature)referencedObject).ItemCreature);
		StatusAttributeController.Init(this, timeStamp);
		StatusImmobilizedController.Init(this);
		StatusFoodController.Init(this, timeStamp);
		StatusSleepController.Init(this, timeStamp);
		StatusMoodController.Init(this, timeStamp);
		StatusStayController.Init(this);
		StatusCorpseController.Init(this);
		// The as-cast yields null for creature items that are not an ItemAnimal, and that null is
		// passed on to the tame controller.
		StatusTameController.Init(this, ((Creature)referencedObject).ItemCreature as ItemAnimal, timeStamp);
		StatusScheduleController.Init(this, ((Creature)referencedObject).ItemCreature.PSICreatureStatusInfo);
		StatusWantController.Init(this);
		TParticleSystemFlies.Init();
		StatusExpessionController.Init(this);
		// Each effect gets this controller, its fixed ID and the item data looked up by the same
		// ID. The burning kinds also copy RecoverFactor from item data cast to ItemSEBurning, and
		// that cast throws if the item is of another type.
		SEStarving = new SETemporary
		{
			StatusController = this,
			ID = 10,
			Item = ItemDataBase.GetItemSEByID(10)
		};
		SESleepDeprivation = new SETemporary
		{
			StatusController = this,
			ID = 15,
			Item = ItemDataBase.GetItemSEByID(15)
		};
		SEBleeding = new SEBleeding
		{
			StatusController = this,
			ID = 11,
			Item = ItemDataBase.GetItemSEByID(11),
			RecoverFactor = ((ItemSEBleeding)ItemDataBase.GetItemSEByID(11)).RecoverFactor
		};
		SEBurning = new SEBurning
		{
			StatusController = this,
			ID = 12,
			Item = ItemDataBase.GetItemSEByID(12),
			MaxHealth = MaxHealth,
			RecoverFactor = ((ItemSEBurning)ItemDataBase.GetItemSEByID(12)).RecoverFactor
		};
		SEExplosion = new SEBurning
		{
			StatusController = this,
			ID = 13,
			Item = ItemDataBase.GetItemSEByID(13),
			MaxHealth = MaxHealth,
			RecoverFactor = ((ItemSEBurning)ItemDataBase.GetItemSEByID(13)).RecoverFactor
		};
		SEAcidBurn = new SEBurning
		{
			StatusController = this,
			ID = 20,
			Item = ItemDataBase.GetItemSEByID(20),
			MaxHealth = MaxHealth,
			RecoverFactor = ((ItemSEBurning)ItemDataBase.GetItemSEByID(20)).RecoverFactor
		};
		SELightingStrike = new SEBurning
		{
			StatusController = this,
			ID = 17,
			Item = ItemDataBase.GetItemSEByID(17),
			MaxHealth = MaxHealth,
			RecoverFactor = ((ItemSEBurning)ItemDataBase.GetItemSEByID(17)).RecoverFactor
		};
		SEDecomposing = new SESpecial
		{
			StatusController = this,
			ID = 14,
			Item = ItemDataBase.GetItemSEByID(14)
		};
		SEImmobilize = new SESpecial
		{
			StatusController = this,
			ID = 16,
			Item = ItemDataBase.GetItemSEByID(16)
		};
		SECaptive = new SESpecial
		{
			StatusController = this,
			ID = 19,
			Item = ItemDataBase.GetItemSEByID(19)
		};
		SESenility = new SESpecial
		{
			StatusController = this,
			ID = 18,
			Item = ItemDataBase.GetItemSEByID(18)
		};
		SEBodyMass = new SESpecial
		{
			StatusController = this,
			ID = 21,
			Item = ItemDataBase.GetItemSEByID(21)
		};
		SEBurningActive = new SESpecial
		{
			StatusController = this,
			ID = 22,
			Item = ItemDataBase.GetItemSEByID(22)
		};
		// The dead modifier uses server ID 25 with SM item 1. Only Dead, BreakDown and Cannibal
		// copy MoodValue from their item; the others keep the default.
		SMDead = new SMSpecial
		{
			ServerID = 25,
			Item = ItemDataBase.GetItemSMByID(1),
			MoodValue = ItemDataBase.GetItemSMByID(1).MoodValue
		};
		SMHungry = new SMSpecial
		{
			ServerID = 1,
			Item = ItemDataBase.GetItemSMByID(10)
		};
		SMTired = new SMSpecial
		{
			ServerID = 2,
			Item = ItemDataBase.GetItemSMByID(11)
		};
		SMHurt = new SMSpecial
		{
			ServerID = 3,
			Item = ItemDataBase.GetItemSMByID(12)
		};
		SMDefence = new SMSpecial
		{
			ServerID = 4,
			Item = ItemDataBase.GetItemSMByID(13)
		};
		SMBreakDown = new SMSpecial
		{
			ServerID = 5,
			Item = ItemDataBase.GetItemSMByID(14),
			MoodValue = ItemDataBase.GetItemSMByID(14).MoodValue
		};
		SMCannibal = new SMSpecial
		{
			ServerID = 6,
			Item = ItemDataBase.GetItemSMByID(15),
			MoodValue = ItemDataBase.GetItemSMByID(15).MoodValue
		};
		// Health and skill values come from the creature's status info, and current health then
		// starts at the maximum.
		MaxHealth = ((Creature)referencedObject).ItemCreature.PSICreatureStatusInfo.MaxHealth;
		SkillValueKill = ((Creature)referencedObject).ItemCreature.PSICreatureStatusInfo.SkillValueKill;
		SkillValueMeleeHitMultiplier = ((Creature)referencedObject).ItemCreature.PSICreatureStatusInfo.SkillValueMeleeHitMultiplier;
		SkillValueRangeHitMultiplier = ((Creature)referencedObject).ItemCreature.PSICreatureStatusInfo.SkillValueRangeHitMultiplier;
		CurrentHealth = MaxHealth;
		StatusBodyPartInfo.Init(((Creature)referencedObject).ItemCreature.PSICreatureStatusInfo);
		// Re-arms the medicate progress with the creature's medicate time.
		NTProgressControllerMedicate.ReInit(((Creature)referencedObject).ItemCreature.PSICreatureStatusInfo.MedicateTime);
	}

	/// <summary>
	/// Runs after Init: it hands this controller to StatusManager and records the owner ID, which
	/// Save and Load also persist.
	/// </summary>
	public void InitAfterInit(int ownerID)
	{
		StatusManager.UpdateStatusManagerFromInit(this);
		OwnerIDStart = ownerID;
	}

	/// <summary>
	/// Load never touches StatusTameController. Its state is restored here on its own, although
	/// Save writes it together with everything else.
	/// </summary>
	public void LoadBefore(SaveCreatureStatusController save)
	{
		StatusTameController.Load(save.SaveStatusTameController);
	}

	/// <summary>
	/// Needs Init to have run first, because saved entries with known IDs are loaded into the
	/// prebuilt SE and SM fields and then added. The order is scalars, then sub-controllers, then
	/// effects and modifiers, then flies.
	/// </summary>
	public void Load(SaveCreatureStatusController save)
	{
		base.Load(save);
		SEIDSERVER = save.SEID;
		SMIDSERVER = save.SMIDSERVER;
		SMIDCLIENT = save.SMIDCLIENT;
		OwnerIDStart = save.OwnerIDStart;
		MaxHealth = save.MaxHealth;
		isBlockedAll = save.isBlockedAll;
		TimeStampDied = save.TimeStampDied;
		MortalSEID = save.MortalSEID;
		LastSEStayControllerUpdate = save.LastSEStayControllerUpdate;
		LastSEStayControllerType = save.LastSEStayControllerType;
		NTProgressControllerMedicate.Load(save.SaveNTProgressControllerMedicate);
		NTProgressControllerConsume.Load(save.SaveNTProgressControllerConsume);
		// The fire controller also needs the creature item, which is cast from ReferencedObject.
		StatusFireController.Load(save.SaveStatusFireController, ((Creature)ReferencedObject).ItemCreature);
		StatusFireDetectionController.Load(save.SaveStatusFireDetectionController);
		StatusMoodController.Load(save.SaveStatusMoodController);
		StatusAttributeController.Load(save.SaveStatusAttributeController);
		StatusImmobilizedController.Load(save.SaveStatusImmobilizedController);
		StatusFoodController.Load(save.SaveStatusFoodController);
		StatusSleepController.Load(save.SaveStatusSleepController);
		StatusScheduleController.Load(save.SaveStatusScheduleController);
		StatusStayController.Load(save.SaveStatusStayController);
		StatusCorpseController.Load(save.SaveStatusCorpseController);
		StatusWantController.Load(save.SaveStatusWantController);
		StatusAgeController.Load(this, save.SaveStatusAgeController);
		StatusExpessionController.Load(this, save.SaveStatusExpessionController);
		CurrentDamageByInjury = save.CurrentDamageByInjury;
		CurrentDamageByDisease = save.CurrentDamageByDisease;
		CurrentDamageByPoisoning = save.CurrentDamageByPoisoning;
		StayInBedUntilInjuryHealthOver = save.StayInBedUntilInjuryHealthOver;
		StayInBedUntilDiseaseHealthOver = save.StayInBedUntilDiseaseHealthOver;
		StayInBedUntilPoisoningHealthOver = save.StayInBedUntilPoisoningHealthOver;
		IsMedicateRadiation = save.IsMedicateRadiation;
		MedicinLevelAllowed0 = save.MedicinLevelAllowed0;
		MedicinLevelAllowed1 = save.MedicinLevelAllowed1;
		MedicinLevelAllowed2 = save.MedicinLevelAllowed2;
		MealLevelAllowed0 = save.MealLevelAllowed0;
		MealLevelAllowed1 = save.MealLevelAllowed1;
		MealLevelAllowed2 = save.MealLevelAllowed2;
		FoodFocus = save.FoodFocus;
		FoodFocusCannibal = save.FoodFocusCannibal;
		// isCaptive is restored before the effect loops because the captive effect (ID 19) below
		// decides on it whether to add or remove its attributes.
		isCaptive = save.isCaptive;
		isInPetAnimation = save.isInPetAnimation;
		// Saved special effects with IDs 14, 16, 19, 18, 21 and 22 load into their prebuilt
		// fields, and any other ID gets a fresh SESpecial. For example, a saved ID 18 calls
		// SESenility.Load, and SEs[18] becomes SESenility.
		for (int i = 0; i < save.SaveSESpecials.Count; i++)
		{
			SESpecial sESpecial = new SESpecial();
			if (save.SaveSESpecials[i].ID == 14)
			{
				sESpecial = SEDecomposing;
			}
			if (save.SaveSESpecials[i].ID == 16)
			{
				sESpecial = SEImmobilize;
			}
			if (save.SaveSESpecials[i].ID == 19)
			{
				sESpecial = SECaptive;
			}
			if (save.SaveSESpecials[i].ID == 18)
			{
				sESpecial = SESenility;
			}
			if (save.SaveSESpecials[i].ID == 21)
			{
				sESpecial = SEBodyMass;
			}
			if (save.SaveSESpecials[i].ID == 22)
			{
				sESpecial = SEBurningActive;
			}
			sESpecial.Load(save.SaveSESpecials[i]);
			SEs.Add(sESpecial.ID, sESpecial);
			// Only the captive effect goes on to the attribute step.
			if (save.SaveSESpecials[i].ID != 19)
			{
				continue;
			}
			// Each attribute info of the captive item is tagged CAPTIVE. It is then added while
			// captive, or removed otherwise, at the current game time, so the attributes match the
			// restored flag.
			foreach (NpcAttributeInfo npcAttributeInfo in ((ItemSESpecial)sESpecial.Item).NpcAttributeInfos)
			{
				npcAttributeInfo.AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.CAPTIVE;
				if (isCaptive)
				{
					NpcAttributeManager.AddNpcAttributeInfoWeapon(ReferencedObject as Creature, npcAttributeInfo, NTTimeManager.NTTimeGame);
				}
				else
				{
					NpcAttributeManager.RemoveNpcAttributeInfoWeapon(ReferencedObject as Creature, npcAttributeInfo, NTTimeManager.NTTimeGame);
				}
			}
		}
		// Expire effects have no prebuilt field, so every saved entry becomes a new object keyed
		// by its loaded ID. Injury and poisoning below work the same way.
		for (int j = 0; j < save.SaveSEExpires.Count; j++)
		{
			SEExpire sEExpire = new SEExpire();
			sEExpire.Load(save.SaveSEExpires[j]);
			SEs.Add(sEExpire.ID, sEExpire);
		}
		// Starving (10) and sleep deprivation (15) reuse their fields; any other temporary ID gets
		// a new object.
		for (int k = 0; k < save.SaveSETemporary.Count; k++)
		{
			SETemporary sETemporary = new SETemporary();
			if (save.SaveSETemporary[k].ID == 10)
			{
				sETemporary = SEStarving;
			}
			if (save.SaveSETemporary[k].ID == 15)
			{
				sETemporary = SESleepDeprivation;
			}
			sETemporary.Load(save.SaveSETemporary[k]);
			SEs.Add(sETemporary.ID, sETemporary);
		}
		for (int l = 0; l < save.SaveSEInjurys.Count; l++)
		{
			SEInjury sEInjury = new SEInjury();
			sEInjury.Load(save.SaveSEInjurys[l]);
			SEs.Add(sEInjury.ID, sEInjury);
		}
		for (int m = 0; m < save.SaveSEPoisonings.Count; m++)
		{
			SEPoisoning sEPoisoning = new SEPoisoning();
			sEPoisoning.Load(save.SaveSEPoisonings[m]);
			SEs.Add(sEPoisoning.ID, sEPoisoning);
		}
		// Only the first saved bleeding entry is read, into the single SEBleeding field. Its Load
		// also receives this controller.
		if (save.SaveSEBleedings.Count != 0)
		{
			SEBleeding.Load(this, save.SaveSEBleedings[0]);
			SEs.Add(SEBleeding.ID, SEBleeding);
		}
		// Burning IDs 12, 13, 20 and 17 map to SEBurning, SEExplosion, SEAcidBurn and
		// SELightingStrike; other IDs get a new SEBurning.
		for (int n = 0; n < save.SaveSEBurnings.Count; n++)
		{
			SEBurning sEBurning = new SEBurning();
			if (save.SaveSEBurnings[n].ID == 12)
			{
				sEBurning = SEBurning;
			}
			if (save.SaveSEBurnings[n].ID == 13)
			{
				sEBurning = SEExplosion;
			}
			if (save.SaveSEBurnings[n].ID == 20)
			{
				sEBurning = SEAcidBurn;
			}
			if (save.SaveSEBurnings[n].ID == 17)
			{
				sEBurning = SELightingStrike;
			}
			sEBurning.Load(save.SaveSEBurnings[n]);
			SEs.Add(sEBurning.ID, sEBurning);
		}
		// IDServer 1 to 6 map to Hungry, Tired, Hurt, Defence, BreakDown and Cannibal. Any other
		// value, 25 included, loads into a fresh SMSpecial.
		for (int specialIndex = 0; specialIndex < save.SaveSMSpecials.Count; specialIndex++)
		{
			SMSpecial sMSpecial = new SMSpecial();
			if (save.SaveSMSpecials[specialIndex].IDServer == 1)
			{
				sMSpecial = SMHungry;
			}
			else if (save.SaveSMSpecials[specialIndex].IDServer == 2)
			{
				sMSpecial = SMTired;
			}
			else if (save.SaveSMSpecials[specialIndex].IDServer == 3)
			{
				sMSpecial = SMHurt;
			}
			else if (save.SaveSMSpecials[specialIndex].IDServer == 4)
			{
				sMSpecial = SMDefence;
			}
			else if (save.SaveSMSpecials[specialIndex].IDServer == 5)
			{
				sMSpecial = SMBreakDown;
			}
			else if (save.SaveSMSpecials[specialIndex].IDServer == 6)
			{
				sMSpecial = SMCannibal;
			}
			sMSpecial.Load(save.SaveSMSpecials[specialIndex]);
			SMs.Add(sMSpecial);
		}
		// Temporary and expiring modifiers are always fresh objects, appended after the specials
		// in save order.
		for (int temporaryIndex = 0; temporaryIndex < save.SaveSMTemporarys.Count; temporaryIndex++)
		{
			SMTemporary sMTemporary = new SMTemporary();
			sMTemporary.Load(save.SaveSMTemporarys[temporaryIndex]);
			SMs.Add(sMTemporary);
		}
		for (int expireIndex = 0; expireIndex < save.SaveSMExpires.Count; expireIndex++)
		{
			SMExpire sMExpire = new SMExpire();
			sMExpire.Load(save.SaveSMExpires[expireIndex]);
			SMs.Add(sMExpire);
		}
		TParticleSystemFlies.Load(save.TParticleSystemFlies);
	}

	/// <summary>
	/// Mirror of Load: scalars, sub-controller snapshots, then every SE and SM sorted into the save
	/// list for its type. Unlike Load, it also writes the tame controller and the decomposing
	/// fields.
	/// </summary>
	public void Save(SaveCreatureStatusController save)
	{
		base.Save(save);
		save.isBlockedAll = isBlockedAll;
		save.TimeStampDied = TimeStampDied;
		save.MortalSEID = MortalSEID;
		save.LastSEStayControllerUpdate = LastSEStayControllerUpdate;
		save.LastSEStayControllerType = LastSEStayControllerType;
		save.MaxHealth = MaxHealth;
		save.SEID = SEIDSERVER;
		save.SMIDSERVER = SMIDSERVER;
		save.SMIDCLIENT = SMIDCLIENT;
		save.OwnerIDStart = OwnerIDStart;
		save.SaveNTProgressControllerMedicate = NTProgressControllerMedicate.Save();
		save.SaveNTProgressControllerConsume = NTProgressControllerConsume.Save();
		save.SaveStatusFireController = StatusFireController.Save();
		save.SaveStatusFireDetectionController = StatusFireDetectionController.Save();
		save.SaveStatusMoodController = StatusMoodController.Save();
		save.SaveStatusAttributeController = StatusAttributeController.Save();
		save.SaveStatusImmobilizedController = StatusImmobilizedController.Save();
		save.SaveStatusFoodController = StatusFoodController.Save();
		save.SaveStatusSleepController = StatusSleepController.Save();
		save.SaveStatusScheduleController = StatusScheduleController.Save();
		save.SaveStatusStayController = StatusStayController.Save();
		save.SaveStatusCorpseController = StatusCorpseController.Save();
		save.SaveStatusTameController = StatusTameController.Save();
		save.SaveStatusWantController = StatusWantController.Save();
		save.SaveStatusAgeController = StatusAgeController.Save();
		save.SaveStatusExpessionController = StatusExpessionController.Save();
		save.CurrentDamageByInjury = CurrentDamageByInjury;
		save.CurrentDamageByDisease = CurrentDamageByDisease;
		save.CurrentDamageByPoisoning = CurrentDamageByPoisoning;
		save.StayInBedUntilInjuryHealthOver = StayInBedUntilInjuryHealthOver;
		save.StayInBedUntilDiseaseHealthOver = StayInBedUntilDiseaseHealthOver;
		save.StayInBedUntilPoisoningHealthOver = StayInBedUntilPoisoningHealthOver;
		save.IsMedicateRadiation = IsMedicateRadiation;
		save.MedicinLevelAllowed0 = MedicinLevelAllowed0;
		save.MedicinLevelAllowed1 = MedicinLevelAllowed1;
		save.MedicinLevelAllowed2 = MedicinLevelAllowed2;
		save.MealLevelAllowed0 = MealLevelAllowed0;
		save.MealLevelAllowed1 = MealLevelAllowed1;
		save.MealLevelAllowed2 = MealLevelAllowed2;
		save.FoodFocus = FoodFocus;
		save.FoodFocusCannibal = FoodFocusCannibal;
		save.isCaptive = isCaptive;
		save.isInPetAnimation = isInPetAnimation;
		save.TParticleSystemFlies = TParticleSystemFlies.Save(false);
		// The type tests are independent ifs, so an entry goes into every list whose test it
		// passes. Dictionary enumeration order decides the order within each list.
		foreach (KeyValuePair<int, SEBase> sE in SEs)
		{
			if (sE.Value is SESpecial)
			{
				save.SaveSESpecials.Add(((SESpecial)sE.Value).Save());
			}
			if (sE.Value is SEExpire)
			{
				save.SaveSEExpires.Add(((SEExpire)sE.Value).Save());
			}
			if (sE.Value is SETemporary)
			{
				save.SaveSETemporary.Add(((SETemporary)sE.Value).Save());
			}
			if (sE.Value is SEInjury)
			{
				save.SaveSEInjurys.Add(((SEInjury)sE.Value).Save());
			}
			if (sE.Value is SEBleeding)
			{
				save.SaveSEBleedings.Add(((SEBleeding)sE.Value).Save());
			}
			if (sE.Value is SEPoisoning)
			{
				save.SaveSEPoisonings.Add(((SEPoisoning)sE.Value).Save());
			}
			if (sE.Value is SEBurning)
			{
				save.SaveSEBurnings.Add(((SEBurning)sE.Value).Save());
			}
		}
		foreach (SMBase sM in SMs)
		{
			if (sM is SMSpecial)
			{
				save.SaveSMSpecials.Add(((SMSpecial)sM).Save());
			}
			if (sM is SMTemporary)
			{
				save.SaveSMTemporarys.Add(((SMTemporary)sM).Save());
			}
			if (sM is SMExpire)
			{
				save.SaveSMExpires.Add(((SMExpire)sM).Save());
			}
		}
		save.IsDecomposing = isDecomposing;
		save.DecomposingState = decomposingState;
	}

	/// <summary>
	/// Without a head transform, the base implementation supplies the position.
	/// </summary>
	public override Vector3 GetHeadMiddlePosition()
	{
		if (TransformHead == null)
		{
			return base.GetHeadMiddlePosition();
		}
		return TransformHead.position;
	}

	/// <summary>
	/// Empties SEs and SMs and sets ALIVE. The prebuilt fields stay and are reset in place, and
	/// sleep progress restarts from now at a fixed achieved value. TimeStampDied and MortalSEID
	/// keep their old values.
	/// </summary>
	public void ResurrectNpc()
	{
		SEs.Clear();
		SMs.Clear();
		State = STATE.ALIVE;
		SEBleeding.Clear();
		SEBurning.Reset();
		StatusSleepController.AchievedValue = 1920f;
		StatusSleepController.TimeStampStart = NTTimeManager.NTTimeGame;
	}

	/// <summary>
	/// Both flags live on the mood controller; IsInBreakDown and IsInBreakDownRS read them back.
	/// </summary>
	public void SetInBreakDown(bool isInBreakDown, bool isInBreakDownRS)
	{
		StatusMoodController.IsInBreakDown = isInBreakDown;
		StatusMoodController.IsInBreakDownRS = isInBreakDownRS;
	}

	/// <summary>
	/// Once State is DEAD, GetTimeStamp returns this timestamp instead of the live game time.
	/// </summary>
	public void SetDeadSE(long timeStamp, int seMortalID)
	{
		TimeStampDied = timeStamp;
		MortalSEID = seMortalID;
		State = STATE.DEAD;
	}

	/// <summary>
	/// Calls base first, then keeps the local copy that IsBlockedAll returns.
	/// </summary>
	public override void SetIsBlockedAll(bool isBlockedAll)
	{
		base.SetIsBlockedAll(isBlockedAll);
		this.isBlockedAll = isBlockedAll;
	}

	public override bool IsBlockedAll()
	{
		return isBlockedAll;
	}

	/// <summary>
	/// State holds one value, so dead, immobilized and alive exclude one another, and each setter
	/// below overwrites whatever state came before.
	/// </summary>
	public override bool IsDead()
	{
		return State == STATE.DEAD;
	}

	public void SetImmobilizedSE(long timeStamp)
	{
		State = STATE.IMMOBILIZED;
	}

	public override bool IsImmobilized()
	{
		return State == STATE.IMMOBILIZED;
	}

	public override bool IsInBreakDown()
	{
		return StatusMoodController.IsInBreakDown;
	}

	public override bool IsInBreakDownRS()
	{
		return StatusMoodController.IsInBreakDownRS;
	}

	public void SetAliveSE(long timeStamp)
	{
		State = STATE.ALIVE;
	}

	public override bool IsAlive()
	{
		return State == STATE.ALIVE;
	}

	/// <summary>
	/// Goes through the move controller's linked item container. SetDecayUpdate null-checks this
	/// same container, so it can be absent.
	/// </summary>
	public override ItemContainer GetItemContainer()
	{
		return Creature.TryGetMoveControllerOfCreature(ReferencedObject).MoveControllerAsItemInfo.LinkedItemContainer;
	}

	public bool IsDecomposing()
	{
		return isDecomposing;
	}

	public byte DecomoposingState()
	{
		return decomposingState;
	}

	/// <summary>
	/// Reports the fire controller's active flag, not whether a burning effect is in SEs.
	/// </summary>
	public override bool IsBurning()
	{
		return StatusFireController.IsActive;
	}

	/// <summary>
	/// A dead creature reports its time of death and a living one the current game time, so
	/// time-based readings stop advancing at death.
	/// </summary>
	public long GetTimeStamp()
	{
		if (IsDead())
		{
			return TimeStampDied;
		}
		return NTTimeManager.NTTimeGame;
	}

	/// <summary>
	/// Counts as lying when immobilized or in any stay type other than NULL.
	/// </summary>
	public bool IsLaying()
	{
		return IsImmobilized() || StatusStayController.StayType != StatusStayController.STAY_TYPE.NULL;
	}

	public virtual bool IsSleeping()
	{
		return StatusStayController.StayType == StatusStayController.STAY_TYPE.SLEEP_ON_BLOCK || StatusStayController.StayType == StatusStayController.STAY_TYPE.SLEEP_IN_BED;
	}

	/// <summary>
	/// Rebuilds pose state for a new stay: the stay controller, a look reset, the sleep animation
	/// switched on for any non-NULL stay, a recalculated fixed position and a refreshed name or
	/// health panel. Special sleep states are applied last, and ReInitStayControllerNull ends a
	/// stay through this same path.
	/// </summary>
	public virtual void ReInitStayController(StatusStayController.STAY_TYPE stayType, Vector3 stayPosition, Quaternion stayRotation)
	{
		StatusStayController.ReInit(stayType, stayPosition, stayRotation);
		CreatureLookController creatureLookController = Creature.TryGetLookControllerOfCreature(ReferencedObject);
		CreatureAnimationController creatureAnimationController = Creature.TryGetCreatureAnimationController(ReferencedObject);
		MoveController moveController = Creature.TryGetMoveControllerOfCreature(ReferencedObject);
		creatureLookController.ResetLookController();
		creatureAnimationController.SetSleeping(creatureAnimationController.GetSleepIndex(), stayType != StatusStayController.STAY_TYPE.NULL, CreatureAnimationController.SLEEP_STATE.NULL);
		moveController.CalculateFixedPosition();
		if (ReferencedObject is Npc && ((Npc)ReferencedObject).UIIconNpcNamePanelScript != null)
		{
			((Npc)ReferencedObject).UIIconNpcNamePanelScript.ReInitSleep();
		}
		if (ReferencedObject is Animal && ((Animal)ReferencedObject).UIIconHealthPanelScript != null)
		{
			((Animal)ReferencedObject).UIIconHealthPanelScript.ReInitSleep();
		}
		TryApplySleepStates(creatureAnimationController, stayType);
	}

	/// <summary>
	/// In bed, both partners get their own sleep state only if neither is immobilized. The base
	/// IsPartnerInBed returns null, so pairing happens only when a subclass supplies a partner.
	/// </summary>
	private void TryApplySleepStates(CreatureAnimationController aController, StatusStayController.STAY_TYPE stayType)
	{
		if (stayType == StatusStayController.STAY_TYPE.SLEEP_IN_BED)
		{
			Npc npc = IsPartnerInBed();
			if (npc != null && !IsImmobilized() && !npc.NpcStatusController.IsImmobilized())
			{
				aController.SetSleeping(aController.GetSleepIndex(), true, GetSleepState());
				npc.NpcAnimationController.SetSleeping(npc.NpcAnimationController.GetSleepIndex(), true, npc.NpcStatusController.GetSleepState());
			}
		}
		if (stayType == StatusStayController.STAY_TYPE.SPACESHIP)
		{
			aController.SetSleeping(aController.GetSleepIndex(), true, CreatureAnimationController.SLEEP_STATE.SPACESHIP);
		}
	}

	protected virtual CreatureAnimationController.SLEEP_STATE GetSleepState()
	{
		return CreatureAnimationController.SLEEP_STATE.NULL;
	}

	protected virtual Npc IsPartnerInBed()
	{
		return null;
	}

	/// <summary>
	/// For each cause, remaining health is 1 - damage/MaxHealth. With MaxHealth 100 and injury 60,
	/// 0.4 &lt; 0.5 gives true. Poisoning 75 gives 0.25, which is not below 0.2, so it does not
	/// trigger on its own.
	/// </summary>
	public virtual bool IsWantRestInBed()
	{
		return (1f - GetCurrentDamageByInjuryFactor() < StayInBedUntilInjuryHealthOver || 1f - GetCurrentDamageByDiseaseFactor() < StayInBedUntilDiseaseHealthOver || 1f - GetCurrentDamageByPoisoningFactor() < StayInBedUntilPoisoningHealthOver) ? true : false;
	}

	public virtual void ReInitStayControllerNull()
	{
		ReInitStayController(StatusStayController.STAY_TYPE.NULL, default(Vector3), default(Quaternion));
	}

	/// <summary>
	/// Delegates to the combat controller and returns false when the creature has none.
	/// </summary>
	public override bool IsAfterImmobilized()
	{
		CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(ReferencedObject);
		if (creatureCombatController != null)
		{
			return creatureCombatController.IsAfterImmobilized();
		}
		return false;
	}

	/// <summary>
	/// Only the flies particles and the fire controller receive the speed.
	/// </summary>
	public override void SetAllSpeeds(float speed)
	{
		TParticleSystemFlies.SetSimulationSpeed(speed);
		StatusFireController.SetAllSpeeds(speed);
	}

	/// <summary>
	/// Any nonzero total counts, negative values included.
	/// </summary>
	public bool IsToMedicate()
	{
		return GetMedicateValue() != 0f;
	}

	public virtual float GetMedicateValue()
	{
		return StatusManager.GetTotalMedicateValue(this, NTTimeManager.NTTimeGame);
	}

	/// <summary>
	/// Same test as IsToMedicate, limited to the given poisoning effect ID.
	/// </summary>
	public bool IsToMedicatePoisoning(int seID)
	{
		return GetMedicatePoisoningValue(seID) != 0f;
	}

	public virtual float GetMedicatePoisoningValue(int seID)
	{
		return StatusManager.GetTotalMedicatePoisoningValue(this, seID, NTTimeManager.NTTimeGame);
	}

	/// <summary>
	/// Decay info exists only for dead creatures, and any rot type other than SPOIL counts as
	/// decomposing. On a mismatch the server sends a decay update. Because isDecomposing is set in
	/// SetDecayUpdate and not here, each call sends again while the mismatch lasts.
	/// </summary>
	public override void UpdateStatusController()
	{
		PSIDecaySingleInfo pSIDecayInfoSingle = GetPSIDecayInfoSingle();
		if (pSIDecayInfoSingle != null)
		{
			bool isDecomposingNow = pSIDecayInfoSingle.DecayRotType != ItemContainerManager.DECAY_ROT_TYPE.SPOIL;
			if (isDecomposingNow != isDecomposing && NTSettings.IsServer())
			{
				StatusManager.NTSEDecayUpdateServer(this, true);
			}
		}
	}

	/// <summary>
	/// Applies a decay message: it sets the flag, refreshes the look, plays the flies, revalidates
	/// the linked container and updates the zone achievements of that container's owner.
	/// </summary>
	public void SetDecayUpdate(NTS_SEDecayUpdate nts)
	{
		CreatureLookController creatureLookController = Creature.TryGetLookControllerOfCreature(ReferencedObject);
		isDecomposing = nts.IsDecomposing;
		creatureLookController.OnDecayStateChange();
		creatureLookController.ResetLookController();
		TParticleSystemFlies.Play();
		MoveController moveController = Creature.TryGetMoveControllerOfCreature(ReferencedObject);
		if (moveController != null && moveController.MoveControllerAsItemInfo.LinkedItemContainer != null)
		{
			moveController.MoveControllerAsItemInfo.LinkedItemContainer.TryRecaluclateValidity();
			AIAchievementManager.UpdateZoneAchievements(moveController.MoveControllerAsItemInfo.LinkedItemContainer.NTIdentity.OwnerID);
		}
	}

	/// <summary>
	/// Runs when the body is linked to something. Decay is re-checked only once the scene is
	/// loaded, and the flies logic runs only while decomposing.
	/// </summary>
	public void OnLinkItemActon(object linkedObject)
	{
		if (NTSettings.IS_SCENE_LOADED)
		{
			UpdateStatusController();
		}
		if (!isDecomposing)
		{
			return;
		}
		isFliesVisible = true;
		// A null link or any link other than a BuildComponentResourceBurner leaves the flies
		// visible; the burner hides them.
		if (linkedObject == null || !(linkedObject is BuildComponentResourceBurner))
		{
			isFliesVisible = true;
		}
		else
		{
			isFliesVisible = false;
		}
		// The cast throws if ReferencedObject is not a Creature. A null passes the cast and is
		// caught by the check.
		Creature creature = (Creature)ReferencedObject;
		if (creature != null)
		{
			SetVisible(creature.currentVisibility);
		}
	}

	public void SetVisible(bool isVisible)
	{
		TParticleSystemFlies.SetVisible(isVisible && isFliesVisible);
	}

	/// <summary>
	/// Mood updates apply only when the creature is an Npc.
	/// </summary>
	public bool IsMoodUpdate()
	{
		return ReferencedObject is Npc;
	}

	/// <summary>
	/// Returns null while alive. Otherwise it reads decay from the body's holder: a container
	/// directly, an Npc through the unit it is transporting, or a building through the special unit
	/// stored under this creature's network ID. Any other holder gives null.
	/// </summary>
	public PSIDecaySingleInfo GetPSIDecayInfoSingle()
	{
		if (!IsDead())
		{
			return null;
		}
		object linkedObject = Creature.TryGetMoveControllerOfCreature(ReferencedObject).MoveControllerAsItemInfo.LinkedObject;
		if (linkedObject is ItemContainer)
		{
			ItemContainer itemContainer = (ItemContainer)linkedObject;
			return itemContainer.GetCurrentPSIDecayInfo();
		}
		if (linkedObject is Npc)
		{
			Npc npc = (Npc)linkedObject;
			ItemUnitResource itemUnitTransport = npc.NpcItemUseController.ItemUnitTransport;
			if (itemUnitTransport.IsNull())
			{
				return null;
			}
			return ItemContainerDecayController.GetCurrentPSIDecayInfoAtStatus(itemUnitTransport, itemUnitTransport.Status.StatusDecay);
		}
		if (linkedObject is BuildComponent)
		{
			BuildComponent buildComponent = (BuildComponent)linkedObject;
			ItemUnitResource specialItemUnit = buildComponent.BCI.GetSpecialItemUnit(GetNTIdentity().ID);
			if (specialItemUnit.IsNull())
			{
				return null;
			}
			return ItemContainerDecayController.GetCurrentPSIDecayInfoAtStatus(specialItemUnit, specialItemUnit.Status.StatusDecay);
		}
		return null;
	}

	/// <summary>
	/// Applies the schedule message, then asks the NPC's top panel, if there is one, to recheck it.
	/// </summary>
	public void NT_ChangeStatusScheduleControllerFromNTS(NTS_StateUpdateNpcSchedule nts)
	{
		StatusScheduleController.SetHourTypesFromNTS(nts);
		Npc @as = GetAs<Npc>();
		if (@as != null && @as.UITopNpcSectionMainPanelScript != null)
		{
			@as.UITopNpcSectionMainPanelScript.RecheckSchedule();
		}
	}

	/// <summary>
	/// A nonzero value steps the hour to the previous hour type, and zero steps it to the next. A
	/// 24-slot message is then built from HourTypes, applied locally through the same path remote
	/// updates use, and queued for the network.
	/// </summary>
	public void StateUpdateStatusScheduleControllerClient(int hourIndex, int value)
	{
		StatusScheduleController.SetHourType(hourIndex, (value != 0) ? StatusScheduleController.GetPrevHourType(StatusScheduleController.HourTypes[hourIndex]) : StatusScheduleController.GetNextHourType(StatusScheduleController.HourTypes[hourIndex]));
		NTS_StateUpdateNpcSchedule nTS_StateUpdateNpcSchedule = new NTS_StateUpdateNpcSchedule
		{
			NpcID = GetNTIdentity().ID,
			HourTypes = new byte[24L]
		};
		for (int i = 0; i < StatusScheduleController.HourTypes.Count; i++)
		{
			nTS_StateUpdateNpcSchedule.HourTypes[i] = (byte)StatusScheduleController.HourTypes[i];
		}
		NT_ChangeStatusScheduleControllerFromNTS(nTS_StateUpdateNpcSchedule);
		MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerNpcSchedule.AddStateUpdate(GetNTIdentity().ID, nTS_StateUpdateNpcSchedule);
	}

	/// <summary>
	/// Re-arms the panel timer from timeStamp with a span of 45000.
	/// </summary>
	public void ResetHealthPanelVisibleTimer(long timeStamp)
	{
		ntTimerExpirePanelVisible.ReInit(timeStamp, 45000L);
	}

	/// <summary>
	/// Damage as a share of MaxHealth. If MaxHealth is zero, float division yields infinity or NaN
	/// instead of throwing.
	/// </summary>
	public float GetCurrentDamageByInjuryFactor()
	{
		return CurrentDamageByInjury / MaxHealth;
	}

	public float GetCurrentDamageByDiseaseFactor()
	{
		return CurrentDamageByDisease / MaxHealth;
	}

	public float GetCurrentDamageByPoisoningFactor()
	{
		return CurrentDamageByPoisoning / MaxHealth;
	}

	/// <summary>
	/// Hooks that subclasses override; here a creature is never a cannibal, and the time left is
	/// -1.
	/// </summary>
	public virtual bool IsCannibal()
	{
		return false;
	}

	public virtual bool IsWantCannibal()
	{
		return false;
	}

	public virtual bool IsWantTriggerSMCannibal()
	{
		return false;
	}

	public virtual float GetTimeLeftCannibal()
	{
		return -1f;
	}

	/// <summary>
	/// Runs only on the main owner. For medicine, each NPC of the owner gets this controller's bed
	/// thresholds, radiation flag and medicine levels while keeping its own meal fields; food
	/// settings work the other way round. nts is reassigned each pass, but only pass-through fields
	/// are read from it, so every target gets the same values under its own ID.
	/// </summary>
	public virtual void NTSetThisSettingsForAllNpcs(bool isMedicine)
	{
		if (!GetNTIdentity().IsMainOwner())
		{
			return;
		}
		NTS_StateUpdateNpcStatusSettings nTS_StateUpdateNpcStatusSettings = CreateNTSSettings();
		foreach (Npc allNpcsOfOwner in NpcManager.GetAllNpcsOfOwner(GetNTIdentity().OwnerID))
		{
			if (isMedicine)
			{
				nTS_StateUpdateNpcStatusSettings = CreateNTSSettingsOnMedicine(nTS_StateUpdateNpcStatusSettings, allNpcsOfOwner);
			}
			else
			{
				nTS_StateUpdateNpcStatusSettings = CreateNTSSettingsOnFood(nTS_StateUpdateNpcStatusSettings, allNpcsOfOwner);
				// When food settings are copied, NPCs with the MEATEATER or VEGETARIAN trait are
				// skipped, so their meal choices stay as they are.
				if (allNpcsOfOwner.NpcAttributeController.HasTrait(NpcTraitManager.TRAIT_TYPE.MEATEATER) || allNpcsOfOwner.NpcAttributeController.HasTrait(NpcTraitManager.TRAIT_TYPE.VEGETARIAN))
				{
					continue;
				}
			}
			allNpcsOfOwner.NpcStatusController.NTStateUpdateFromNTS(nTS_StateUpdateNpcStatusSettings);
			MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerNpcStatusSettings.AddStateUpdate(allNpcsOfOwner.NTIdentity.ID, nTS_StateUpdateNpcStatusSettings);
		}
	}

	/// <summary>
	/// Same copying for pets, but without the main-owner check and without any trait skip.
	/// </summary>
	public virtual void NTSetThisSettingsForAllPets(bool isMedicine)
	{
		NTS_StateUpdateNpcStatusSettings nTS_StateUpdateNpcStatusSettings = CreateNTSSettings();
		foreach (Animal allPetsOfOwner in NpcManager.GetAllPetsOfOwner(GetNTIdentity().OwnerID))
		{
			nTS_StateUpdateNpcStatusSettings = ((!isMedicine) ? CreateNTSSettingsOnFood(nTS_StateUpdateNpcStatusSettings, allPetsOfOwner) : CreateNTSSettingsOnMedicine(nTS_StateUpdateNpcStatusSettings, allPetsOfOwner));
			allPetsOfOwner.LinkedCreatureStatusController.NTStateUpdateFromNTS(nTS_StateUpdateNpcStatusSettings);
			MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerNpcStatusSettings.AddStateUpdate(allPetsOfOwner.NTIdentity.ID, nTS_StateUpdateNpcStatusSettings);
		}
	}

	public virtual void SetLured(bool value)
	{
		StatusTameController.SetLured(value);
	}

	public virtual bool IsLured()
	{
		return StatusTameController.IsLured;
	}

	public virtual void SetCageLocked(bool value, int buildComponentID)
	{
		StatusTameController.SetCageLocked(value, buildComponentID);
	}

	public virtual bool IsCageLocked()
	{
		return StatusTameController.IsCageLocked;
	}

	public virtual int GetBuildComponentCageID()
	{
		return StatusTameController.BuildComponentCageID;
	}

	public virtual bool IsPet()
	{
		return StatusTameController.IsPet;
	}

	public virtual bool HasCustomName()
	{
		return StatusTameController.IsPet;
	}

	public virtual void SetPetSellItem(bool value)
	{
		StatusTameController.IsSellItem = value;
	}

	public virtual bool IsPetSellItem()
	{
		return StatusTameController.IsSellItem;
	}

	public virtual bool IsNextTameInteractinValid()
	{
		return StatusTameController.NTTimerNextTameInteraction.IsFinished();
	}

	public virtual float GetNextTameInteractionTimeLeft()
	{
		return StatusTameController.NTTimerNextTameInteraction.GetTimeLeftFloat();
	}

	/// <summary>
	/// Sets the same injury threshold as the next setter. Clamp01 limits the value, so 1.3 becomes
	/// 1 and -0.2 becomes 0.
	/// </summary>
	public virtual void NTStateUpdateRestInBedWhenHealthLower(float value)
	{
		StayInBedUntilInjuryHealthOver = Mathf.Clamp01(value);
		NTSendStateUpdateClient();
	}

	public virtual void NTStateUpdateStayInBedUntilInjuryHealthOver(float value)
	{
		StayInBedUntilInjuryHealthOver = Mathf.Clamp01(value);
		NTSendStateUpdateClient();
	}

	public virtual void NTStateUpdateStayInBedUntilDiseaseHealthOver(float value)
	{
		StayInBedUntilDiseaseHealthOver = Mathf.Clamp01(value);
		NTSendStateUpdateClient();
	}

	public virtual void NTStateUpdateStayInBedUntilPoisoningHealthOver(float value)
	{
		StayInBedUntilPoisoningHealthOver = Mathf.Clamp01(value);
		NTSendStateUpdateClient();
	}

	public virtual void NTStateUpdateIsMedicateradiation(bool value)
	{
		IsMedicateRadiation = value;
		NTSendStateUpdateClient();
	}

	public virtual void NTStateUpdateMedicinLevelAllowed0(bool value)
	{
		MedicinLevelAllowed0 = value;
		NTSendStateUpdateClient();
	}

	public virtual void NTStateUpdateMedicinLevelAllowed1(bool value)
	{
		MedicinLevelAllowed1 = value;
		NTSendStateUpdateClient();
	}

	public virtual void NTStateUpdateMedicinLevelAllowed2(bool value)
	{
		MedicinLevelAllowed2 = value;
		NTSendStateUpdateClient();
	}

	public virtual void NTStateUpdateMealLevelAllowed0(bool value)
	{
		MealLevelAllowed0 = value;
		NTSendStateUpdateClient();
	}

	public virtual void NTStateUpdateMealLevelAllowed1(bool value)
	{
		MealLevelAllowed1 = value;
		NTSendStateUpdateClient();
	}

	public virtual void NTStateUpdateMealLevelAllowed2(bool value)
	{
		MealLevelAllowed2 = value;
		NTSendStateUpdateClient();
	}

	/// <summary>
	/// The byte cast keeps the low 8 bits, so 300 becomes 44.
	/// </summary>
	public virtual void NTStateUpdateIsFoodFocus(int value)
	{
		FoodFocus = (byte)value;
		NTSendStateUpdateClient();
	}

	public virtual void NTStateUpdateIsFoodFocusCannibal(bool value)
	{
		FoodFocusCannibal = value;
		NTSendStateUpdateClient();
	}

	/// <summary>
	/// Snapshot of the twelve settings fields under this controller's ID. The OnMedicine and OnFood
	/// variants below mix it with a target's own fields.
	/// </summary>
	private NTS_StateUpdateNpcStatusSettings CreateNTSSettings()
	{
		return new NTS_StateUpdateNpcStatusSettings
		{
			NTIdentityIDNpc = GetNTIdentity().ID,
			StayInBedUntilInjuryHealthOver = StayInBedUntilInjuryHealthOver,
			StayInBedUntilDiseaseHealthOver = StayInBedUntilDiseaseHealthOver,
			StayInBedUntilPoisoningHealthOver = StayInBedUntilPoisoningHealthOver,
			IsMedicateRadiation = IsMedicateRadiation,
			MedicinLevelAllowed0 = MedicinLevelAllowed0,
			MedicinLevelAllowed1 = MedicinLevelAllowed1,
			MedicinLevelAllowed2 = MedicinLevelAllowed2,
			MealLevelAllowed0 = MealLevelAllowed0,
			MealLevelAllowed1 = MealLevelAllowed1,
			MealLevelAllowed2 = MealLevelAllowed2,
			FoodFocus = FoodFocus,
			FoodFocusCannibal = FoodFocusCannibal
		};
	}

	private NTS_StateUpdateNpcStatusSettings CreateNTSSettingsOnMedicine(NTS_StateUpdateNpcStatusSettings nts, Creature creature)
	{
		return new NTS_StateUpdateNpcStatusSettings
		{
			NTIdentityIDNpc = creature.LinkedCreatureStatusController.GetNTIdentity().ID,
			StayInBedUntilInjuryHealthOver = nts.StayInBedUntilInjuryHealthOver,
			StayInBedUntilDiseaseHealthOver = nts.StayInBedUntilDiseaseHealthOver,
			StayInBedUntilPoisoningHealthOver = nts.StayInBedUntilPoisoningHealthOver,
			IsMedicateRadiation = nts.IsMedicateRadiation,
			MedicinLevelAllowed0 = nts.MedicinLevelAllowed0,
			MedicinLevelAllowed1 = nts.MedicinLevelAllowed1,
			MedicinLevelAllowed2 = nts.MedicinLevelAllowed2,
			MealLevelAllowed0 = creature.LinkedCreatureStatusController.MealLevelAllowed0,
			MealLevelAllowed1 = creature.LinkedCreatureStatusController.MealLevelAllowed1,
			MealLevelAllowed2 = creature.LinkedCreatureStatusController.MealLevelAllowed2,
			FoodFocus = creature.LinkedCreatureStatusController.FoodFocus,
			FoodFocusCannibal = creature.LinkedCreatureStatusController.FoodFocusCannibal
		};
	}

	private NTS_StateUpdateNpcStatusSettings CreateNTSSettingsOnFood(NTS_StateUpdateNpcStatusSettings nts, Creature creature)
	{
		return new NTS_StateUpdateNpcStatusSettings
		{
			NTIdentityIDNpc = creature.LinkedCreatureStatusController.GetNTIdentity().ID,
			StayInBedUntilInjuryHealthOver = creature.LinkedCreatureStatusController.StayInBedUntilInjuryHealthOver,
			StayInBedUntilDiseaseHealthOver = creature.LinkedCreatureStatusController.StayInBedUntilDiseaseHealthOver,
			StayInBedUntilPoisoningHealthOver = creature.LinkedCreatureStatusController.StayInBedUntilPoisoningHealthOver,
			IsMedicateRadiation = creature.LinkedCreatureStatusController.IsMedicateRadiation,
			MedicinLevelAllowed0 = creature.LinkedCreatureStatusController.MedicinLevelAllowed0,
			MedicinLevelAllowed1 = creature.LinkedCreatureStatusController.MedicinLevelAllowed1,
			MedicinLevelAllowed2 = creature.LinkedCreatureStatusController.MedicinLevelAllowed2,
			MealLevelAllowed0 = nts.MealLevelAllowed0,
			MealLevelAllowed1 = nts.MealLevelAllowed1,
			MealLevelAllowed2 = nts.MealLevelAllowed2,
			FoodFocus = nts.FoodFocus,
			FoodFocusCannibal = nts.FoodFocusCannibal
		};
	}

	/// <summary>
	/// Every NTStateUpdate setter ends here. For an Npc the food list is printed first, then the
	/// settings snapshot is queued under this controller's ID.
	/// </summary>
	private void NTSendStateUpdateClient()
	{
		if (ReferencedObject is Npc)
		{
			ItemFoodManager.PrintFoodList(ReferencedObject as Npc);
		}
		NTS_StateUpdateNpcStatusSettings stateItem = CreateNTSSettings();
		MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerNpcStatusSettings.AddStateUpdate(GetNTIdentity().ID, stateItem);
	}

	/// <summary>
	/// Copies all twelve fields as received, with no clamping, and then re-initializes the creature
	/// through PlayerNpcController.
	/// </summary>
	public virtual void NTStateUpdateFromNTS(NTS_StateUpdateNpcStatusSettings nts)
	{
		StayInBedUntilInjuryHealthOver = nts.StayInBedUntilInjuryHealthOver;
		StayInBedUntilDiseaseHealthOver = nts.StayInBedUntilDiseaseHealthOver;
		StayInBedUntilPoisoningHealthOver = nts.StayInBedUntilPoisoningHealthOver;
		IsMedicateRadiation = nts.IsMedicateRadiation;
		MedicinLevelAllowed0 = nts.MedicinLevelAllowed0;
		MedicinLevelAllowed1 = nts.MedicinLevelAllowed1;
		MedicinLevelAllowed2 = nts.MedicinLevelAllowed2;
		MealLevelAllowed0 = nts.MealLevelAllowed0;
		MealLevelAllowed1 = nts.MealLevelAllowed1;
		MealLevelAllowed2 = nts.MealLevelAllowed2;
		FoodFocus = nts.FoodFocus;
		FoodFocusCannibal = nts.FoodFocusCannibal;
		PlayerNpcController.TryReInitExistingCreatureS(ReferencedObject);
	}

	/// <summary>
	/// Returns default(T), which is null for reference types, when the ID is missing or the stored
	/// effect is not a T. For example, if SEs[11] is an SEBleeding, TryGetSEAs&lt;SEInjury&gt;(11)
	/// returns null.
	/// </summary>
	public T TryGetSEAs<T>(int itemID)
	{
		if (!SEs.ContainsKey(itemID))
		{
			return default(T);
		}
		SEBase sEBase = SEs[itemID];
		if (sEBase is T)
		{
			return (T)(object)sEBase;
		}
		return default(T);
	}

	/// <summary>
	/// Removes only the first match. The break stops the loop right after RemoveAt shifts the later
	/// items down.
	/// </summary>
	public void TryRemoveSMByServerID(int id)
	{
		for (int i = 0; i < SMs.Count; i++)
		{
			if (SMs[i].ServerID == id)
			{
				SMs.RemoveAt(i);
				break;
			}
		}
	}

	public void TryRemoveSMByClientID(int id)
	{
		for (int i = 0; i < SMs.Count; i++)
		{
			if (SMs[i].ClientID == id)
			{
				SMs.RemoveAt(i);
				break;
			}
		}
	}

	public void TryRemoveSMByItemID(int id)
	{
		for (int i = 0; i < SMs.Count; i++)
		{
			if (SMs[i].Item.ID == id)
			{
				SMs.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Linear scan; the first modifier with this server ID decides the result.
	/// </summary>
	public bool ContainsSMByServerID(int id)
	{
		for (int i = 0; i < SMs.Count; i++)
		{
			if (SMs[i].ServerID == id)
			{
				return true;
			}
		}
		return false;
	}

	public bool ContainsSMByClientID(int id)
	{
		for (int i = 0; i < SMs.Count; i++)
		{
			if (SMs[i].ClientID == id)
			{
				return true;
			}
		}
		return false;
	}

	public SMBase GetSMByServerID(int id)
	{
		for (int i = 0; i < SMs.Count; i++)
		{
			if (SMs[i].ServerID == id)
			{
				return SMs[i];
			}
		}
		return null;
	}

	public SMBase GetSMByClientID(int id)
	{
		for (int i = 0; i < SMs.Count; i++)
		{
			if (SMs[i].ClientID == id)
			{
				return SMs[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Counts the modifiers whose Item compares equal to the given item with ==.
	/// </summary>
	public int GetCountOfItemsInSM(ItemSM item)
	{
		int count = 0;
		for (int i = 0; i < SMs.Count; i++)
		{
			if (SMs[i].Item == item)
			{
				count++;
			}
		}
		return count;
	}

	public SMBase GetSMBaseOfItemInSM(ItemSM item)
	{
		for (int i = 0; i < SMs.Count; i++)
		{
			if (SMs[i].Item == item)
			{
				return SMs[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Finds the first modifier whose item has this ID, or returns null.
	/// </summary>
	public SMBase GetSMBaseOfItemIDInSM(int id)
	{
		for (int i = 0; i < SMs.Count; i++)
		{
			if (SMs[i].Item.ID == id)
			{
				return SMs[i];
			}
		}
		return null;
	}
}
