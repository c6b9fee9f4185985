/*
 * Holds everything a creature's status needs to resume. That covers death data, damage totals and
 * health maximum, and records for fire, mood, food, sleep, stay, corpse, taming, age, wants,
 * schedule and expression. It also holds lists of saved SE and SM entries and care preferences,
 * and it inherits state, last-hit and health fields from SaveStatusController. Every nested record
 * and list is created with the object, so none is null on a fresh instance.
 * SaveNpcStatusController and SaveAnimalStatusController both build on it.
 */
using System;

[Serializable]
public class SaveCreatureStatusController : SaveStatusController
{
	/// <summary>
	/// SEID, SMIDSERVER and SMIDCLIENT all start at 1024 rather than 0.
	/// </summary>
	public int SEID = 1024;
	public int SMIDSERVER = 1024;
	public int SMIDCLIENT = 1024;
	/// <summary>
	/// TimeStampDied, MortalSEID and OwnerIDStart start at -1, unlike the 0 that an uninitialized
	/// field would hold.
	/// </summary>
	public long TimeStampDied = -1L;
	public int MortalSEID = -1;
	public int OwnerIDStart = -1;
	/// <summary>
	/// MaxHealth starts at 1, so a fresh record never holds a zero maximum. The inherited
	/// CurrentHealth starts at 0.
	/// </summary>
	public float MaxHealth = 1f;
	public StatusManager.SE_STAY_CONTROLLER_UPDATE_TYPE LastSEStayControllerUpdate;
	public byte LastSEStayControllerType;
	/// <summary>
	/// Decomposition is saved as a pair: a flag and a byte state.
	/// </summary>
	public bool IsDecomposing;
	public byte DecomposingState;
	/// <summary>
	/// Damage from injury, disease and poisoning is kept in three separate floats, each starting at
	/// 0.
	/// </summary>
	public float CurrentDamageByInjury;
	public float CurrentDamageByDisease;
	public float CurrentDamageByPoisoning;
	public bool IsMedicateRadiation;
	public SaveNTProgressController SaveNTProgressControllerMedicate = new SaveNTProgressController();
	public SaveNTProgressController SaveNTProgressControllerConsume = new SaveNTProgressController();
	public SaveStatusFireController SaveStatusFireController = new SaveStatusFireController();
	public SaveStatusFireDetectionController SaveStatusFireDetectionController = new SaveStatusFireDetectionController();
	public SaveStatusMoodController SaveStatusMoodController = new SaveStatusMoodController();
	public SaveStatusAttributeController SaveStatusAttributeController = new SaveStatusAttributeController();
	public SaveStatusImmobilizedController SaveStatusImmobilizedController = new SaveStatusImmobilizedController();
	public SaveStatusFoodController SaveStatusFoodController = new SaveStatusFoodController();
	public SaveStatusSleepController SaveStatusSleepController = new SaveStatusSleepController();
	public SaveStatusScheduleController SaveStatusScheduleController = new SaveStatusScheduleController();
	public SaveStatusStayController SaveStatusStayController = new SaveStatusStayController();
	public SaveStatusCorpseController SaveStatusCorpseController = new SaveStatusCorpseController();
	public SaveStatusTameController SaveStatusTameController = new SaveStatusTameController();
	public SaveStatusAgeController SaveStatusAgeController = new SaveStatusAgeController();
	public SaveStatusWantController SaveStatusWantController = new SaveStatusWantController();
	/// <summary>
	/// The SE and SM lists start empty, so a creature with no saved effects carries empty lists,
	/// not null ones.
	/// </summary>
	public System.Collections.Generic.List<SaveSESpecial> SaveSESpecials = new System.Collections.Generic.List<SaveSESpecial>();
	public System.Collections.Generic.List<SaveSEExpire> SaveSEExpires = new System.Collections.Generic.List<SaveSEExpire>();
	public System.Collections.Generic.List<SaveSEDisease> SaveSEDiseases = new System.Collections.Generic.List<SaveSEDisease>();
	public System.Collections.Generic.List<SaveSEPoisoning> SaveSEPoisonings = new System.Collections.Generic.List<SaveSEPoisoning>();
	public System.Collections.Generic.List<SaveSEPermanent> SaveSETemporary = new System.Collections.Generic.List<SaveSEPermanent>();
	public System.Collections.Generic.List<SaveSEInjury> SaveSEInjurys = new System.Collections.Generic.List<SaveSEInjury>();
	public System.Collections.Generic.List<SaveSEBleeding> SaveSEBleedings = new System.Collections.Generic.List<SaveSEBleeding>();
	public System.Collections.Generic.List<SaveSEBurning> SaveSEBurnings = new System.Collections.Generic.List<SaveSEBurning>();
	public System.Collections.Generic.List<SaveSMSpecial> SaveSMSpecials = new System.Collections.Generic.List<SaveSMSpecial>();
	public System.Collections.Generic.List<SaveSMTemporary> SaveSMTemporarys = new System.Collections.Generic.List<SaveSMTemporary>();
	public System.Collections.Generic.List<SaveSMExpire> SaveSMExpires = new System.Collections.Generic.List<SaveSMExpire>();
	public SaveTParticleSystem TParticleSystemFlies = new SaveTParticleSystem();
	public SaveStatusExpessionController SaveStatusExpessionController = new SaveStatusExpessionController();
	/// <summary>
	/// Bed-rest thresholds default to 0.5 for injury and disease and 0.2 for poisoning.
	/// </summary>
	public float StayInBedUntilInjuryHealthOver = 0.5f;
	public float StayInBedUntilDiseaseHealthOver = 0.5f;
	public float StayInBedUntilPoisoningHealthOver = 0.2f;
	/// <summary>
	/// Medicine levels 0 and 1 start allowed and level 2 starts disallowed. The meal flags below
	/// follow the same pattern.
	/// </summary>
	public bool MedicinLevelAllowed0 = true;
	public bool MedicinLevelAllowed1 = true;
	public bool MedicinLevelAllowed2;
	public bool MealLevelAllowed0 = true;
	public bool MealLevelAllowed1 = true;
	public bool MealLevelAllowed2;
	/// <summary>
	/// FoodFocus defaults to 10 and, as a byte, holds 0 to 255.
	/// </summary>
	public byte FoodFocus = 10;
	public bool FoodFocusCannibal;
	public bool isCaptive;
	public bool isBlockedAll;
	public bool isInPetAnimation;
}
