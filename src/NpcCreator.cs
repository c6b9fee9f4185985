/*
 * Builds randomized starting data for NPCs and animals, and plans what AI-driven groups spawn and
 * carry. Human NPCs are filled into an NpcInitInfo in a fixed order: general data (age, gender,
 * names), then appearance and clothes, traits, skills and social values. The static AI_* fields,
 * when a caller sets them, switch several of these steps to AI-specific tables. Animal creation
 * fills an AnimalInitInfo with age, gender and up to three colors. The AI planners seed TRandom,
 * scale an equipment point budget by a difficulty range and keep drawing weighted entries until
 * the budget, a unit cap or a round limit stops them. Nearly all working state is static and
 * shared, including the TChance helper, so calls must not interleave, and each returned list is
 * reused by the next call of the same method.
 */
using System.Collections.Generic;
using UnityEngine;

public class NpcCreator : MonoBehaviour {
  #region Fields

  /// <summary>
  /// Names are drawn with Random.Range(0, Count), so each pool needs at least one entry before it
  /// is used. Random.Range(0, 0) returns 0, and indexing an empty list throws.
  /// </summary>
  public static List<string> FIRST_NAMES_MALE = new List<string>();
  public static List<string> FIRST_NAMES_FEMALE = new List<string>();
  public static List<string> LAST_NAMES = new List<string>();
  /// <summary>
  /// General pet name pools, used when NAMES_SPECIAL has no entry for the animal's special-name
  /// key.
  /// </summary>
  public static List<string> NAMES_PET_MALE = new List<string>();
  public static List<string> NAMES_PET_FEMALE = new List<string>();
  /// <summary>
  /// Keys are a special-name namespace followed by END_MALE or END_FEMALE, for example
  /// "wolf_female". GetPetName looks them up.
  /// </summary>
  public static Dictionary<string, List<string>> NAMES_SPECIAL = new Dictionary<string, List<string>>();

  [SerializeField]
  public GameObject PrefabNpc;
  [SerializeField]
  public NpcInitInfo NpcInitInfoDefault;
  [SerializeField]
  public AnimalInitInfo AnimalInitInfoDefault = new AnimalInitInfo();

  /// <summary>
  /// Optional AI tables read by the creation paths. When one is null the generic random path runs.
  /// When it is set, that table drives clothes, single-NPC traits and skills, animal colors or
  /// appearance for every following creation until it is changed.
  /// </summary>
  public static AINpcCreateClothesInfo AI_NPCCREATECLOTHESINFO = null;
  public static AINpcSingleCreateInfo AI_NPCSINGLECREATEINFO = null;
  public static AIAnimalCreateColorSetInfo AI_ANIMALCOLORSETINFO = null;
  public static AINpcGroupAppearanceInfo AI_NPCAPPEARANCEINFO = null;

  #region Create Random Skills
  /// <summary>
  /// Per-skill override for the next CreateRandomSkills call, registered through SCI_AddDisabled or
  /// SCI_AddPreferValue.
  /// </summary>
  public class SkillCreateInfo {
    public NpcAttributeManager.SKILL_TYPE SkillType;
    /// <summary>
    /// A disabled skill gets no talent and no skill points in any phase.
    /// </summary>
    public bool IsDisabled;
    /// <summary>
    /// When set, the skill counts as one of the preferred skills from the start, so fewer ordinary
    /// skills are promoted at random.
    /// </summary>
    public bool IsBlockingOtherPreferValues;
    /// <summary>
    /// Becomes this skill's chance per pass to gain a point. Unlike ordinary skills, a skill with
    /// an entry here is not capped by maxPerSkill.
    /// </summary>
    public float PreferValue;
  }
  public class SkillCreateInfoContainer {
    public Dictionary<NpcAttributeManager.SKILL_TYPE, SkillCreateInfo> SkillCreateInfos = new Dictionary<
      NpcAttributeManager.SKILL_TYPE, SkillCreateInfo
    >();
  }

  /// <summary>
  /// Working values for one skill in CreateRandomSkills, stored in SkillValueStructs at the same
  /// index as the skill in SkillValues.
  /// </summary>
  private struct SkillValueStruct {
    /// <summary>
    /// True when the skill has an SCI entry. Such skills keep their PreferValue and are never
    /// promoted by the prefer loop.
    /// </summary>
    public bool IsSCI;
    /// <summary>
    /// Chance per pass to gain one skill point. It is CHECKFACTOR for ordinary skills, 0.55 for
    /// randomly preferred ones, or the SCI PreferValue.
    /// </summary>
    public float Factor;
  }

  /// <summary>
  /// Override set shared by every CreateRandomSkills call. It is emptied at the end of each call,
  /// so overrides apply to one NPC only.
  /// </summary>
  private static SkillCreateInfoContainer SCI = new SkillCreateInfoContainer();
  private static List<SkillValueStruct> SkillValueStructs = new List<SkillValueStruct>();
  #endregion

  #region Create Random Traits
  /// <summary>
  /// Spawn weight override for one trait. CreateRandomTraits uses it in place of the trait's own
  /// NewGameValue or SpawnValue.
  /// </summary>
  public class TraitCreateInfo {
    public int TraitID;
    public int SpawnValue;
  }
  public class TraitCreateInfoContainer {
    public Dictionary<int, TraitCreateInfo> TraitCreateInfos = new Dictionary<int, TraitCreateInfo>();
  }

  /// <summary>
  /// Trait overrides filled by TCI_AddAIValuesMelee or TCI_AddAIValuesRange, and cleared at the end
  /// of CreateRandomTraits.
  /// </summary>
  private static TraitCreateInfoContainer TCI = new TraitCreateInfoContainer();
  /// <summary>
  /// Pool of traits still eligible while drawing. Traits that conflict with a pick are removed
  /// after each draw.
  /// </summary>
  private static List<NpcTraitInfo> traitList = new List<NpcTraitInfo>();
  #endregion

  #region Create From Recommended JobSections
  /// <summary>
  /// Pairs a job section with the talent level of the skill that recommends it.
  /// </summary>
  private struct JobSectionRecommendInfo {
    public NpcJobManager.NPCJOB_SECTION NpcJobSection;
    public int TalentPoints;
  }

  /// <summary>
  /// Scratch list, cleared and refilled on every CreateRecommendedJobSectionsForNpc call.
  /// </summary>
  private static List<JobSectionRecommendInfo> jobSectionRecommendInfos = new List<JobSectionRecommendInfo>();
  #endregion


  // AI Equipment Player
  public static int COLONIST_TAKE_POINTS = 50;
  /// <summary>
  /// One planned attacker's kit from CreateAttackNpcs. ItemWeaponCount holds the throw count for
  /// thrown weapons and 1 otherwise; ItemAmmoCount holds the ammo for RPGs, miniguns and
  /// flamethrowers.
  /// </summary>
  public struct NpcEquipmentCreateInfo {
    public ItemEquipment ItemWeapon;
    public ItemEquipment ItemBlock;
    public ItemResource ItemAmmo;
    public ItemEquipment ItemBodyArmor;
    public int ItemAmmoCount;
    public int ItemWeaponCount;
  }
  /// <summary>
  /// Result list of CreateAttackNpcs. That method returns this same instance, so its contents
  /// change on the next call.
  /// </summary>
  private static List<NpcEquipmentCreateInfo> NpcEquipmentCreateInfos = new List<NpcEquipmentCreateInfo>();
  private static List<ItemEquipment> itemsWeaponMelee = new List<ItemEquipment>();
  private static List<ItemEquipment> itemsWeaponBlock = new List<ItemEquipment>();
  private static List<ItemEquipment> itemsWeaponRange = new List<ItemEquipment>();
  /// <summary>
  /// A weapon paired with a draw weight. Value starts as the item's AIEquipmentValueCaluclate and
  /// is then reshaped by CreateModifiedEquipmentList.
  /// </summary>
  private class IEProbabilityInfo {
    public ItemEquipment ItemEquipment;
    public float Value;
  }
  /// <summary>
  /// Weighted pools rebuilt by each CreateAttackNpcs call. Entries are removed as weapon types
  /// reach their MaxUnits.
  /// </summary>
  private static List<IEProbabilityInfo> iepsWeaponMelee = new List<IEProbabilityInfo>();
  private static List<IEProbabilityInfo> iepsWeaponBlock = new List<IEProbabilityInfo>();
  private static List<IEProbabilityInfo> iepsWeaponRange = new List<IEProbabilityInfo>();

  // AI PLAYER DEFEND
  private static List<ItemCreature> itemCreaturesToSpawn = new List<ItemCreature>();
  /// <summary>
  /// Remaining budget read by TPFuncAICreateInfo. The predicate receives only the slot, so
  /// CreateAIAnimalNestUnitSlots writes this field before every draw round.
  /// </summary>
  private static int TPFuncEquipmentPointsLeft = 0;

  /// <summary>
  /// Result list returned by CreateAIAnimalDefenSpawnSlots. It is cleared at the start of each
  /// call.
  /// </summary>
  private static List<AIAnimalDefendSpawnSlot> aiAnimalDefendSpawnSlots = new List<AIAnimalDefendSpawnSlot>();

  // AI PLAYER ATTACK
  private static List<AIAnimalAttackSpawnSlot> aiAnimalAttackSpawnSlots = new List<AIAnimalAttackSpawnSlot>();

  /// <summary>
  /// One planned quest spawn: a creature ID and its wait time, copied from the quest nest's
  /// parallel lists.
  /// </summary>
  public class AnimalQuestSpawnSlot {
    public int ItemIDCreature;
    public float StayTimeAfterSpawn;
  }
  /// <summary>
  /// Result list of CreateAIAnimalQuestSpawnSlots. Its entry counts also serve as the per-creature
  /// cap check during the draw.
  /// </summary>
  private static List<AnimalQuestSpawnSlot> aiAnimaQuestSpawnSlots = new List<AnimalQuestSpawnSlot>();
  private static List<AIAnimalNestUnitSlot> aiAnimalNestUntsSlots = new List<AIAnimalNestUnitSlot>();

  // Evolve
  private class AIEvolveInfo {
    public Item CurrentItem;
    public int CurrentCount;
  }
  private static List<AIAnimalNestUnitSlot> aiAnimalNestUntsSlotsEvolved = new List<AIAnimalNestUnitSlot>();
  #endregion



  #region Public Methods
  /// <summary>
  /// With int arguments, Random.Range excludes the upper bound, so every index from 0 to Count-1
  /// can come out.
  /// </summary>
  public static string CreateRandomoFirstNameMale() {
    return FIRST_NAMES_MALE[Random.Range(0, FIRST_NAMES_MALE.Count)];
  }

  public static string CreateRandomoFirstNameFemale() {
    return FIRST_NAMES_FEMALE[Random.Range(0, FIRST_NAMES_FEMALE.Count)];
  }

  public static string CreateRandomoLastName() {
    return LAST_NAMES[Random.Range(0, LAST_NAMES.Count)];
  }

  /// <summary>
  /// Gender -1 picks at random, 0 forces male and any other value gives female. The general step
  /// must run first because it sets Gender, which SetNpcInitInfoHair needs for the face set when
  /// AI_NPCAPPEARANCEINFO is present.
  /// </summary>
  public void CreateRandomNpcInitInfo(int gender = -1) {

    CreateNpcInitInfoGeneral(NpcInitInfoDefault, gender);
    CreateNpcInitInfoAppearance(NpcInitInfoDefault);
    CreateNpcInitInfoClothes(NpcInitInfoDefault);
    CreateRandomSocialValues(NpcInitInfoDefault);
  }

  /// <summary>
  /// AI variant of the NPC build. Fresh attribute containers come first; then general data, AI
  /// clothes, appearance, traits, the short-sighted clothes rule, the disabled-skill list, skills
  /// and social values. Each later step reads what the earlier ones wrote.
  /// </summary>
  public void CreateRandomNpcInitInfoAI(AIPlayer aiPlayer) {
    // Reinit Values for AI Creation;
    RecreateAttributes(NpcInitInfoDefault);

    // Gender is always random here.
    CreateNpcInitInfoGeneral(NpcInitInfoDefault, -1);

    // Without an AI clothes table, colors come from the AI player's palette. With one, weighted
    // slot tables decide both items and colors.
    if (AI_NPCCREATECLOTHESINFO == null) {
      CreateNpcInitInfoClothesAI(NpcInitInfoDefault, aiPlayer);
    } else {
      CreateNpcInitInfoClothesAI(NpcInitInfoDefault, AI_NPCCREATECLOTHESINFO);
    }

    // Runs after the general step, so a set AI_NPCAPPEARANCEINFO replaces the hair color, hair
    // style and face set that CreateNpcInitInfoGeneral picked.
    CreateNpcInitInfoAppearance(NpcInitInfoDefault);

    if (AI_NPCSINGLECREATEINFO != null) {
      // Always three trait draws with SpawnValue weights (isNewGame false). The single-create
      // table can exclude trait types.
      CreateRandomTraits(NpcInitInfoDefault, false, 3, AI_NPCSINGLECREATEINFO.TraitsExcluded.ToArray());
    } else {
      CreateRandomTraits(NpcInitInfoDefault, false, 3);
    }

    // Needs the traits chosen just above. A short-sighted NPC gets its S slot redrawn from
    // CSSTraitShortSighted.
    if (AI_NPCCREATECLOTHESINFO != null) {
      CreateNpcInitInfoClothesAIAfterTraits(NpcInitInfoDefault, AI_NPCCREATECLOTHESINFO);
    }

    // Called with the finished traits and before any skill is rolled; keep this order.
    NpcTraitManager.CreateAllDisabledSkillsList(NpcInitInfoDefault);

    if (AI_NPCSINGLECREATEINFO != null) {
      CreateRandomSkills(NpcInitInfoDefault, AI_NPCSINGLECREATEINFO);
    } else {
      // Default limits: per-skill cap 12, 40 points, 4 talent levels and 2 preferred skills. The 4
      // talent levels cost 4 × 5 = 20 points, so 20 skill points remain.
      CreateRandomSkills(NpcInitInfoDefault, 12, 40, 4, 2);
    }

    CreateRandomSocialValues(NpcInitInfoDefault);
  }

  /// <summary>
  /// Weighted pick of one appearance entry by its Probability. TChance is cleared before and after
  /// because every weighted draw in this class shares it.
  /// </summary>
  public static AINpcGroupAppearanceInfoSingle GetNpcAppearanceSetBy(AINpcGroupAppearanceInfo a) {
    TChance.Clear();
    foreach (AINpcGroupAppearanceInfoSingle ag in a.AINpcGroupAppearanceInfoSingle) {
      TChance.AddTProbability(ag, ag.Probability);
    }
    TChance.Calculate();
    AINpcGroupAppearanceInfoSingle single = TChance.GetWithProbability() as AINpcGroupAppearanceInfoSingle;
    TChance.Clear();

    return single;
  }

  /// <summary>
  /// Keeps the appearance ID already in npcInitInfo unless AI_NPCAPPEARANCEINFO is set; then a
  /// drawn entry first replaces the ID, hair and face. The skin colors always follow the resulting
  /// appearance set.
  /// </summary>
  static void CreateNpcInitInfoAppearance(NpcInitInfo npcInitInfo) {
    if (AI_NPCAPPEARANCEINFO != null) {
      AINpcGroupAppearanceInfoSingle single = GetNpcAppearanceSetBy(AI_NPCAPPEARANCEINFO);
      npcInitInfo.NpcAppearanceID = single.AppearanceIndex;
      SetNpcInitInfoHair(npcInitInfo, single);
    }

    NpcAppearanceSet npcAppearanceSet = NpcCustomizationManager.GetNpcAppearanceSetByID(npcInitInfo.NpcAppearanceID);
    NpcSkinColorSet npcSkinColorSet = NpcCustomizationManager.GetNpcSkinColorSetByID(npcAppearanceSet.NpcSkinColorSetID);
    SetNpcInitInfoSkinColor(npcInitInfo, npcSkinColorSet);
  }

  /// <summary>
  /// Always draws from the given table, so a must be non-null. Otherwise it follows the same steps
  /// as the overload above.
  /// </summary>
  static void CreateNpcInitInfoAppearance(NpcInitInfo npcInitInfo, AINpcGroupAppearanceInfo a) {
    AINpcGroupAppearanceInfoSingle single = GetNpcAppearanceSetBy(a);
    npcInitInfo.NpcAppearanceID = single.AppearanceIndex;
    SetNpcInitInfoHair(npcInitInfo, single);

    NpcAppearanceSet npcAppearanceSet = NpcCustomizationManager.GetNpcAppearanceSetByID(npcInitInfo.NpcAppearanceID);
    NpcSkinColorSet npcSkinColorSet = NpcCustomizationManager.GetNpcSkinColorSetByID(npcAppearanceSet.NpcSkinColorSetID);
    SetNpcInitInfoSkinColor(npcInitInfo, npcSkinColorSet);
  }

  public static void SetNpcInitInfoSkinColor(NpcInitInfo npcInitInfo, NpcSkinColorSet npcSkinColorSet) {
    npcInitInfo.ColorSkin = npcSkinColorSet.ColorSkin;
    npcInitInfo.ColorSkinDiseased = npcSkinColorSet.ColorSkinDiseased;
    npcInitInfo.ColorSkinDead = npcSkinColorSet.ColorSkinDead;
  }

  /// <summary>
  /// The hair color index and hair style index are drawn uniformly from the entry's allowed lists.
  /// The color index points into the "default_hair" color set, so every listed index must lie
  /// within that set. The face set depends on npcInitInfo.Gender, which must already be set.
  /// </summary>
  public static void SetNpcInitInfoHair(NpcInitInfo npcInitInfo, AINpcGroupAppearanceInfoSingle a) {
    NpcColorSet npcColorSetHair = NpcCustomizationManager.GetNpcColorSetByKey("default_hair");
    int hairColorIndex = TRandom.GetRandomValueOfList(a.HairColorIndices);
    int hairStyleIndex = TRandom.GetRandomValueOfList(a.HairStyleIndices);
    npcInitInfo.ColorHeadHair = npcColorSetHair.Colors[hairColorIndex];
    npcInitInfo.NpcHairSetID = hairStyleIndex;

    npcInitInfo.NpcFaceSetID = NpcCustomizationManager.GetNpcAppearanceSetFaceSetIDByGennder(a.AppearanceIndex, npcInitInfo.Gender);
  }

  /// <summary>
  /// Age comes from the age-span table of the creature item with ID 10, via CreateAge.
  /// </summary>
  static void CreateNpcInitInfoGeneral(NpcInitInfo npcInitInfo, int gender = -1) {
    npcInitInfo.Age = CreateAge(ItemDataBase.GetItemByID<ItemCreature>(10));

    // A uniform pick from the spawn hair colors. The AI appearance path may replace it later.
    NpcColorSet npcColorSetHair = NpcCustomizationManager.GetNpcColorSetByKey("default_hair_spawn");
    npcInitInfo.ColorHeadHair = TRandom.GetRandomValueOfList(npcColorSetHair.Colors);

    // Create Male
    if ((gender == -1 && Random.Range(0, 2) == 0) || gender == 0) {
      // Random.Range(0, 2) yields 0 or 1, so gender -1 gives an even split between this branch and
      // the female one.
      npcInitInfo.Gender = Creature.GENDER.MALE;
      npcInitInfo.FirstName = CreateRandomoFirstNameMale();
      npcInitInfo.LastName = CreateRandomoLastName();
      // Face set 0 for male and 1 for female. The hair style index is drawn within the matching
      // gender's hair set list.
      npcInitInfo.NpcFaceSetID = 0;
      npcInitInfo.NpcHairSetID = Random.Range(0, NpcCustomizationManager.NpcHairSetsMale.Count);
    }
    // Create Female
    else {
      npcInitInfo.Gender = Creature.GENDER.FEMALE;
      npcInitInfo.FirstName = CreateRandomoFirstNameFemale();
      npcInitInfo.LastName = CreateRandomoLastName();
      npcInitInfo.NpcFaceSetID = 1;
      npcInitInfo.NpcHairSetID = Random.Range(0, NpcCustomizationManager.NpcHairSetsFemale.Count);
    }
  }

  /// <summary>
  /// Generic clothes from one random clothes set. One random color covers the head, the S slot and
  /// all three channels of slot 0; a second random color covers the three channels of slot 1. The
  /// set's ItemID1 goes to the T slot and its ItemID2 to slot 1.
  /// </summary>
  static void CreateNpcInitInfoClothes(NpcInitInfo npcInitInfo) {
    NpcClothesSet npcClothesSet = MainManager.NpcManager.NpcCustomizationManager.GetRandomNpcClothesSet();
    var npcClothesSetColorSetIndex0 = Random.Range(0, MainManager.NpcManager.NpcCustomizationManager.NpcClothesSetColorsInfos.Count);
    var npcClothesSetColorSetIndex1 = Random.Range(0, MainManager.NpcManager.NpcCustomizationManager.NpcClothesSetColorsInfos.Count);

    npcInitInfo.NpcClothesSetInitInfo.ItemIDH = npcClothesSet.ItemIDH;
    npcInitInfo.NpcClothesSetInitInfo.ColorHR = MainManager.NpcManager.NpcCustomizationManager.NpcClothesSetColorsInfos[npcClothesSetColorSetIndex0].ColorNormal;
    npcInitInfo.NpcClothesSetInitInfo.ItemIDS = npcClothesSet.ItemIDS;
    npcInitInfo.NpcClothesSetInitInfo.ColorSR = MainManager.NpcManager.NpcCustomizationManager.NpcClothesSetColorsInfos[npcClothesSetColorSetIndex0].ColorNormal;
    npcInitInfo.NpcClothesSetInitInfo.ItemIDT = npcClothesSet.ItemID1;
    npcInitInfo.NpcClothesSetInitInfo.ColorTR = new Color32(1,1,1,1);
    npcInitInfo.NpcClothesSetInitInfo.ItemID0 = npcClothesSet.ItemID0;
    npcInitInfo.NpcClothesSetInitInfo.Color0R = MainManager.NpcManager.NpcCustomizationManager.NpcClothesSetColorsInfos[npcClothesSetColorSetIndex0].ColorNormal;
    npcInitInfo.NpcClothesSetInitInfo.Color0G = MainManager.NpcManager.NpcCustomizationManager.NpcClothesSetColorsInfos[npcClothesSetColorSetIndex0].ColorNormal;
    npcInitInfo.NpcClothesSetInitInfo.Color0B = MainManager.NpcManager.NpcCustomizationManager.NpcClothesSetColorsInfos[npcClothesSetColorSetIndex0].ColorNormal;
    npcInitInfo.NpcClothesSetInitInfo.ItemID1 = npcClothesSet.ItemID2;
    npcInitInfo.NpcClothesSetInitInfo.Color1R = MainManager.NpcManager.NpcCustomizationManager.NpcClothesSetColorsInfos[npcClothesSetColorSetIndex1].ColorNormal;
    npcInitInfo.NpcClothesSetInitInfo.Color1G = MainManager.NpcManager.NpcCustomizationManager.NpcClothesSetColorsInfos[npcClothesSetColorSetIndex1].ColorNormal;
    npcInitInfo.NpcClothesSetInitInfo.Color1B = MainManager.NpcManager.NpcCustomizationManager.NpcClothesSetColorsInfos[npcClothesSetColorSetIndex1].ColorNormal;
  }

  /// <summary>
  /// All six color channels of slots 0 and 1 are drawn independently from the AI player's palette,
  /// which must not be empty. The head and S slots get ID -1, so they stay empty. Only the T, slot
  /// 0 and slot 1 items come from the random clothes set.
  /// </summary>
  void CreateNpcInitInfoClothesAI(NpcInitInfo npcInitInfo, AIPlayer aiPlayer) {
    NpcClothesSet npcClothesSet = MainManager.NpcManager.NpcCustomizationManager.GetRandomNpcClothesSet();

    int c0 = Random.Range(0, aiPlayer.AIPlayerClothesColors.Colors.Count);
    int c1 = Random.Range(0, aiPlayer.AIPlayerClothesColors.Colors.Count);
    int c2 = Random.Range(0, aiPlayer.AIPlayerClothesColors.Colors.Count);
    int c3 = Random.Range(0, aiPlayer.AIPlayerClothesColors.Colors.Count);
    int c4 = Random.Range(0, aiPlayer.AIPlayerClothesColors.Colors.Count);
    int c5 = Random.Range(0, aiPlayer.AIPlayerClothesColors.Colors.Count);

    npcInitInfo.NpcClothesSetInitInfo.ItemIDH = -1;
    npcInitInfo.NpcClothesSetInitInfo.ColorHR = new Color32(1, 1, 1, 1);
    npcInitInfo.NpcClothesSetInitInfo.ItemIDS = -1;
    npcInitInfo.NpcClothesSetInitInfo.ColorSR = new Color32(1, 1, 1, 1);
    npcInitInfo.NpcClothesSetInitInfo.ItemIDT = npcClothesSet.ItemID1;
    npcInitInfo.NpcClothesSetInitInfo.ColorTR = new Color32(1, 1, 1, 1);
    npcInitInfo.NpcClothesSetInitInfo.ItemID0 = npcClothesSet.ItemID0;
    npcInitInfo.NpcClothesSetInitInfo.Color0R = (Color32)aiPlayer.AIPlayerClothesColors.Colors[c0];
    npcInitInfo.NpcClothesSetInitInfo.Color0G = (Color32)aiPlayer.AIPlayerClothesColors.Colors[c1];
    npcInitInfo.NpcClothesSetInitInfo.Color0B = (Color32)aiPlayer.AIPlayerClothesColors.Colors[c2];
    npcInitInfo.NpcClothesSetInitInfo.ItemID1 = npcClothesSet.ItemID2;
    npcInitInfo.NpcClothesSetInitInfo.Color1R = (Color32)aiPlayer.AIPlayerClothesColors.Colors[c3];
    npcInitInfo.NpcClothesSetInitInfo.Color1G = (Color32)aiPlayer.AIPlayerClothesColors.Colors[c4];
    npcInitInfo.NpcClothesSetInitInfo.Color1B = (Color32)aiPlayer.AIPlayerClothesColors.Colors[c5];
  }

  /// <summary>
  /// Each slot's item and three colors come from one weighted AINpcCreateClothesInfoSlot. Only the
  /// T item comes from the random clothes set.
  /// </summary>
  void CreateNpcInitInfoClothesAI(NpcInitInfo npcInitInfo, AINpcCreateClothesInfo nn) {
    NpcClothesSet npcClothesSet = MainManager.NpcManager.NpcCustomizationManager.GetRandomNpcClothesSet();

    AINpcCreateClothesInfoSlot slot = GetAINpcCreateClothesInfoSlot(nn);

    // With no slot found, nothing is written and npcInitInfo keeps its earlier clothes. For the
    // reused NpcInitInfoDefault, those are the previous NPC's clothes.
    if (slot == null) {
      Log.Writeln(Log.ERROR, "NO AI CLOTHES SET FOUND!");
      return;
    }

    // HEAD
    CreateNpcInitInfoClothesNCP(
      slot.CSH,
      ref npcInitInfo.NpcClothesSetInitInfo.ItemIDH, ref npcInitInfo.NpcClothesSetInitInfo.ColorHR,
      ref npcInitInfo.NpcClothesSetInitInfo.ColorHG, ref npcInitInfo.NpcClothesSetInitInfo.ColorHB
    );

    // Stunt
    CreateNpcInitInfoClothesNCP(
      slot.CSS,
      ref npcInitInfo.NpcClothesSetInitInfo.ItemIDS, ref npcInitInfo.NpcClothesSetInitInfo.ColorSR,
      ref npcInitInfo.NpcClothesSetInitInfo.ColorSG, ref npcInitInfo.NpcClothesSetInitInfo.ColorSB
    );

    // Body
    CreateNpcInitInfoClothesNCP(
      slot.CS0,
      ref npcInitInfo.NpcClothesSetInitInfo.ItemID0, ref npcInitInfo.NpcClothesSetInitInfo.Color0R,
      ref npcInitInfo.NpcClothesSetInitInfo.Color0G, ref npcInitInfo.NpcClothesSetInitInfo.Color0B
    );

    // Socks
    CreateNpcInitInfoClothesNCP(
      slot.CS1,
      ref npcInitInfo.NpcClothesSetInitInfo.ItemID1, ref npcInitInfo.NpcClothesSetInitInfo.Color1R,
      ref npcInitInfo.NpcClothesSetInitInfo.Color1G, ref npcInitInfo.NpcClothesSetInitInfo.Color1B
    );

    npcInitInfo.NpcClothesSetInitInfo.ItemIDT = npcClothesSet.ItemID1;
    npcInitInfo.NpcClothesSetInitInfo.ColorTR = new Color32(1, 1, 1, 1);
    // IsC0Out is true exactly when the GetRandomCheck01 roll on BeltOn fails.
    npcInitInfo.NpcClothesSetInitInfo.IsC0Out = !TRandom.GetRandomCheck01(slot.BeltOn);
  }

  /// <summary>
  /// Acts only when the SHORTSIGHTED trait exists and the NPC has it. It then draws a slot table
  /// anew, which can differ from the one used for the other clothes, and overwrites just the S item
  /// and colors from CSSTraitShortSighted.
  /// </summary>
  static void CreateNpcInitInfoClothesAIAfterTraits(NpcInitInfo npcInitInfo, AINpcCreateClothesInfo nn) {
    NpcTraitInfo npcShortSight = NpcTraitManager.GetNpcTraitInfoByType(NpcTraitManager.TRAIT_TYPE.SHORTSIGHTED);
    if (npcShortSight != null && npcInitInfo.Traits.Contains(npcShortSight.ID)) {
      AINpcCreateClothesInfoSlot slot = GetAINpcCreateClothesInfoSlot(nn);

      if (slot == null) {
        Log.Writeln(Log.ERROR, "NO AI CLOTHES SET FOUND!");
        return;
      }

      // Stunt
      CreateNpcInitInfoClothesNCP(
        slot.CSSTraitShortSighted,
        ref npcInitInfo.NpcClothesSetInitInfo.ItemIDS, ref npcInitInfo.NpcClothesSetInitInfo.ColorSR,
        ref npcInitInfo.NpcClothesSetInitInfo.ColorSG, ref npcInitInfo.NpcClothesSetInitInfo.ColorSB
      );
    }
  }

  /// <summary>
  /// Weighted pick by each slot's P value. Callers log an error and stop when the result is null.
  /// </summary>
  private static AINpcCreateClothesInfoSlot GetAINpcCreateClothesInfoSlot(AINpcCreateClothesInfo n) {
    TChance.Clear();
    foreach (AINpcCreateClothesInfoSlot slot in n.AINpcCreateClothesInfoSlots) {
      TChance.AddTProbability(slot, slot.P);
    }
    TChance.Calculate();
    AINpcCreateClothesInfoSlot wp = TChance.GetWithProbability() as AINpcCreateClothesInfoSlot;
    TChance.Clear();
    return wp;
  }

  /// <summary>
  /// Writes through ref into the clothes fields, so one helper serves the head, S, slot 0 and slot
  /// 1.
  /// </summary>
  private static void CreateNpcInitInfoClothesNCP(AINpcCreateClothesInfoSlot.AINpcCreateClothesSlot n, ref int id, ref Color32 c0, ref Color32 c1, ref Color32 c2) {
    id = GetClothesSlotID(n.IDs, n.IDsP);
    c0 = GetClothesSlotColor(n.C0, n.C0P);
    c1 = GetClothesSlotColor(n.C1, n.C1P);
    c2 = GetClothesSlotColor(n.C2, n.C2P);
  }

  /// <summary>
  /// A missing weight defaults to 1. For example, ids [5, 7] with ps [0.3] weigh 5 at 0.3 and 7 at
  /// 1. An empty ID list returns -1 without touching TChance.
  /// </summary>
  private static int GetClothesSlotID(List<int> ids, List<float> ps) {
    if (ids.Count == 0)
      return -1;

    TChance.Clear();
    for (int i = 0; i < ids.Count; i++) {
      TChance.AddTProbability(ids[i], ps.Count > i ? ps[i] : 1f);
    }
    TChance.Calculate();
    int uwc = (int)TChance.GetWithProbability();
    TChance.Clear();

    return uwc;
  }

  /// <summary>
  /// Colors are HTML strings parsed by ColorUtility.TryParseHtmlString, such as "#RRGGBB" or a
  /// color name. An empty list or an unparsable string gives black. Weights default to 1, as in
  /// GetClothesSlotID. The Color result converts implicitly into the Color32 ref fields.
  /// </summary>
  private static Color GetClothesSlotColor(List<string> colors, List<float> ps) {
    if (colors.Count == 0) {
      return Color.black;
    }

    TChance.Clear();
    for (int i = 0; i < colors.Count; i++) {
      TChance.AddTProbability(colors[i], ps.Count > i ? ps[i] : 1f);
    }
    TChance.Calculate();
    string uwcw = (string)TChance.GetWithProbability();
    TChance.Clear();

    Color c;
    if (!ColorUtility.TryParseHtmlString(uwcw, out c)) {
      return Color.black;
    }

    return c;
  }

  /// <summary>
  /// Uniform variant without weights. An empty list or an unparsable string returns black.
  /// </summary>
  private Color TryGetClothesColor(List<string> colors) {
    if (colors.Count == 0) {
      return Color.black;
    }

    Color c;
    if (!ColorUtility.TryParseHtmlString(TRandom.GetRandomValueOfList(colors), out c)) {
      return Color.black;
    }

    return c;
  }

  #region Create Random Skills Methods
  /// <summary>
  /// Adds a default entry only once, so later calls for the same skill update the existing entry.
  /// </summary>
  private static void SCI_Create(NpcAttributeManager.SKILL_TYPE skillType) {
    if (!SCI.SkillCreateInfos.ContainsKey(skillType)) {
      SCI.SkillCreateInfos.Add(
        skillType,
        new SkillCreateInfo() {
          SkillType = skillType
        }
      );
    }
  }

  public static void SCI_AddDisabled(NpcAttributeManager.SKILL_TYPE skillType) {
    SCI_Create(skillType);
    SCI.SkillCreateInfos[skillType].IsDisabled = true;
  }

  /// <summary>
  /// Replaces any earlier prefer value for the skill. A disabled flag set earlier stays in place.
  /// </summary>
  public static void SCI_AddPreferValue(NpcAttributeManager.SKILL_TYPE skillType, float prefer, bool isBlockingOtherPrefer) {
    SCI_Create(skillType);
    SCI.SkillCreateInfos[skillType].PreferValue = prefer;
    SCI.SkillCreateInfos[skillType].IsBlockingOtherPreferValues = isBlockingOtherPrefer;
  }

  public static void SCI_Clear() {
    SCI.SkillCreateInfos.Clear();
  }

  /// <summary>
  /// A skill without an SCI entry counts as enabled.
  /// </summary>
  static bool SCI_IsDisabled(NpcAttributeManager.SKILL_TYPE skillType) {
    return SCI.SkillCreateInfos.ContainsKey(skillType) ? SCI.SkillCreateInfos[skillType].IsDisabled : false;
  }

  // Use this one for AI creation
  public static void CreateRandomSkills(NpcInitInfo npcInitInfo, AINpcSingleCreateInfo aisci) {
    // Each limit is drawn from the table's range through TRandom.RangeIntList, so AI NPCs vary
    // within configured bounds.
    CreateRandomSkills(
      npcInitInfo,
      TRandom.RangeIntList(aisci.MaxPerSkill),
      TRandom.RangeIntList(aisci.MaxSkillPoints),
      TRandom.RangeIntList(aisci.MaxTalent),
      TRandom.RangeIntList(aisci.PeferCount)
    );
  }

  /// <summary>
  /// Generates skills in three phases on npcInitInfo.SkillValues: pick preferred skills, hand out
  /// talent levels, then spend skill points using per-skill chances. Each phase repeats full passes
  /// over the skills until its counter hits the target exactly, or until a TIterLock created with
  /// 10000 reports Passed. SCI overrides registered before the call shape every phase and are
  /// cleared at the end.
  /// </summary>
  public static void CreateRandomSkills(NpcInitInfo npcInitInfo, int maxPerSkill, int maxPoints, int maxTalent, int preferCount) {
    // to fix transform the rest of talent points as skillpoints
    maxPoints = maxPoints - (maxTalent * 5);
    // Each talent level costs 5 points of the budget, so 40 points with 4 talent levels leave 20.
    // A talent cost above the budget clamps the rest to 0, and the points phase then does nothing.
    if (maxPoints < 0)
      maxPoints = 0;

    // Determine prefer skills
    int prefereds = 0;
    // Rebuilt on every call so indices match SkillValues. SCI skills take their PreferValue and,
    // when blocking, count as already preferred.
    SkillValueStructs.Clear();
    for (int i = 0; i < npcInitInfo.SkillValues.Length; i++) {
      NpcAttributeManager.SKILL_TYPE nst = (NpcAttributeManager.SKILL_TYPE)i;
      SkillValueStruct SVS = new SkillValueStruct() {
        Factor = CHECKFACTOR
      };
      if (SCI.SkillCreateInfos.ContainsKey(nst)) {
        SVS.Factor = SCI.SkillCreateInfos[nst].PreferValue;
        SVS.IsSCI = true;
        if (SCI.SkillCreateInfos[nst].IsBlockingOtherPreferValues)
          prefereds++;
      }
      SkillValueStructs.Add(SVS);
    }

    SkillValueStruct currentValue;
    TIterLock til = new TIterLock(10000);
    // Each pass gives every enabled, untouched ordinary skill a 10% (CHECKFACTOR) chance to become
    // preferred with factor 0.55. A skill counts as untouched while its Factor still equals
    // CHECKFACTOR, so it is promoted at most once. The loop ends only when prefereds equals
    // preferCount exactly; when it already exceeds it, or too few skills are left, only the lock
    // stops it.
    while (prefereds != preferCount) {
      for (int i = 0; i < npcInitInfo.SkillValues.Length; i++) {
        if (SCI_IsDisabled((NpcAttributeManager.SKILL_TYPE)i))
          continue;

        currentValue = SkillValueStructs[i];
        if (!currentValue.IsSCI) {
          if (SkillValueStructs[i].Factor == CHECKFACTOR) {
            if (TRandom.Random01() < CHECKFACTOR) {
              SkillValueStructs[i] = new SkillValueStruct() {
                Factor = 0.55f
              };
              prefereds++;
              if (prefereds == preferCount)
                break;
            }
          }
        }
      }
      if (til.Passed())
        break;
    }

    // Random Skills with Max Amount and hopefully HasMaxAmountPreffred amount of skills with more skill points
    for (int i = 0; i < npcInitInfo.SkillValues.Length; i++) {
      // Every skill value is reset with SetNull after the preference pass and before talents and
      // points are given out.
      npcInitInfo.SkillValues[i].SetNull();
    }

    // Talent
    int talentsCount = 0;
    til = new TIterLock(10000);
    // Talent goes only to enabled skills without talent. A 10% hit gives level 2 half the time,
    // but only while at least two levels remain; otherwise it gives level 1, so the total never
    // passes maxTalent. With maxTalent 4 this ends as 2+2, 2+1+1 or 1+1+1+1.
    while (talentsCount != maxTalent) {
      for (int i = 0; i < npcInitInfo.SkillValues.Length; i++) {
        if (SCI_IsDisabled((NpcAttributeManager.SKILL_TYPE)i))
          continue;

        if (npcInitInfo.SkillValues[i].TalentLevel != 0)
          continue;

        if (TRandom.Random01() < CHECKFACTOR) {
          if (TRandom.Random01() < 0.5f && maxTalent - talentsCount >= 2) {
            npcInitInfo.SkillValues[i].TalentLevel = 2;
            talentsCount += 2;
          } else {
            npcInitInfo.SkillValues[i].TalentLevel = 1;
            talentsCount++;
          }
          if (talentsCount == maxTalent)
            break;
        }
      }
      if (til.Passed())
        break;
    }

    // Points
    int pointsCount = 0;
    til = new TIterLock(10000);
    // In each pass, every enabled skill rolls against its Factor and, on success, advances one
    // step through GetNextSkillValue. Ordinary skills stop at the full points of level
    // maxPerSkill; SCI skills have no cap. Preferred skills at 0.55 therefore gather about five
    // times as many points as those at 0.1.
    while (pointsCount != maxPoints) {
      for (int i = 0; i < npcInitInfo.SkillValues.Length; i++) {
        // Check if should skip SCI skills (No Skillpoints)
        if (SCI_IsDisabled((NpcAttributeManager.SKILL_TYPE)i))
          continue;

        // Go on if have reached max skill level
        if (!SkillValueStructs[i].IsSCI) {
          if (npcInitInfo.SkillValues[i].Value >= NpcAttributeManager.GetFullPointsOfSkillLevel(maxPerSkill))
            continue;
        }

        // Check random Value
        if (TRandom.Random01() < SkillValueStructs[i].Factor) {
          npcInitInfo.SkillValues[i].Value = NpcAttributeManager.GetNextSkillValue(npcInitInfo.SkillValues[i].Value, 1);
          pointsCount++;
          if (pointsCount == maxPoints)
            break;
        }
      }
      if (til.Passed())
        break;
    }

    // Overrides last for exactly one generation.
    SCI_Clear();
  }
  #endregion

  #region Create Random Traits Methods
  private static void TCI_Create(int id) {
    if (!TCI.TraitCreateInfos.ContainsKey(id)) {
      TCI.TraitCreateInfos.Add(
        id,
        new TraitCreateInfo() {
          TraitID = id
        }
      );
    }
  }

  public static void TCI_Clear() {
    TCI.TraitCreateInfos.Clear();
  }

  /// <summary>
  /// Scales the base SpawnValue of each trait flagged for AI melee by factor, truncates it to int
  /// and raises it to at least 1. For example, 10 × 0.05 = 0.5 truncates to 0 and becomes 1, so the
  /// factor never removes an influenced trait entirely.
  /// </summary>
  public static void TCI_AddAIValuesMelee(float factor) {
    foreach (KeyValuePair<int, NpcTraitInfo> k in NpcTraitManager.NpcTraitInfos) {
      if (k.Value.IsValueInfluencedByAIMelee) {
        TCI_Create(k.Key);
        TCI.TraitCreateInfos[k.Key].SpawnValue = Mathf.Clamp((int)(k.Value.SpawnValue * factor), 1, int.MaxValue);
      }
    }
  }

  /// <summary>
  /// Same scaling for traits flagged for AI range. For a trait flagged for both, the later of the
  /// two calls sets its value.
  /// </summary>
  public static void TCI_AddAIValuesRange(float factor) {
    foreach (KeyValuePair<int, NpcTraitInfo> k in NpcTraitManager.NpcTraitInfos) {
      if (k.Value.IsValueInfluencedByAIRange) {
        TCI_Create(k.Key);
        TCI.TraitCreateInfos[k.Key].SpawnValue = Mathf.Clamp((int)(k.Value.SpawnValue * factor), 1, int.MaxValue);
      }
    }
  }

  /// <summary>
  /// Clears npcInitInfo.Traits, then draws count traits into it. Eligible traits exclude
  /// TRAIT_TYPE.NULL, the listed types and, in demo mode, demo-locked traits. Each draw weights a
  /// trait by its TCI override if one exists, otherwise by NewGameValue for a new game or
  /// SpawnValue otherwise.
  /// </summary>
  public static void CreateRandomTraits(NpcInitInfo npcInitInfo, bool isNewGame, int count = 3, params NpcTraitManager.TRAIT_TYPE[] traitsToExclude) {
    traitList.Clear();
    npcInitInfo.Traits.Clear();

    // Refresh TraitList for each Trait
    foreach (KeyValuePair<int, NpcTraitInfo> traitInfo in NpcTraitManager.NpcTraitInfos) {
      // Check Base exclude
      bool allow = true;
      if (traitInfo.Value.TraitType == NpcTraitManager.TRAIT_TYPE.NULL) {
        allow = false;
      }
      // Check param exclude
      foreach (NpcTraitManager.TRAIT_TYPE traitInfoExcludeType in traitsToExclude) {
        if (traitInfoExcludeType == traitInfo.Value.TraitType)
          allow = false;
      }
      // Check Demo Mode
      if (Settings.IS_DEMOMODE) {
        if (traitInfo.Value.IsLockedByDemo) {
          allow = false;
        }
      }
      // Add if allowed
      if (!allow)
        continue;
      traitList.Add(traitInfo.Value);
    }

    // The TProbability table is rebuilt for every draw because traitList shrinks after each pick.
    for (int i = 0; i < count; i++) {
      TProbability.Clear();
      foreach (NpcTraitInfo traitInfo in traitList) {
        if (TCI.TraitCreateInfos.ContainsKey(traitInfo.ID)) {
          TProbability.AddTPInfo(traitInfo, TCI.TraitCreateInfos[traitInfo.ID].SpawnValue);
        } else {
          TProbability.AddTPInfo(traitInfo, isNewGame ? traitInfo.NewGameValue : traitInfo.SpawnValue);
        }
      }

      // A null result adds -1 as a neutral slot, so Traits still ends with count entries.
      NpcTraitInfo nti = (NpcTraitInfo)TProbability.GetReveredProbabilityObject(1f);
      TProbability.Clear();

      // NothingFound = Neutral
      if (nti == null) {
        npcInitInfo.Traits.Add(-1);
        continue;
      }

      // Something found
      npcInitInfo.Traits.Add(nti.ID);

      // Remove Conflicts
      for (int j = 0; j < traitList.Count; j++) {
        // Removes every remaining trait that IsNpcTraitInfoInConflictWith reports for the pick.
        // The j-- keeps the index on the element that slid into the freed position.
        if (NpcTraitManager.IsNpcTraitInfoInConflictWith(nti, traitList[j])) {
          traitList.RemoveAt(j--);
        }
      }
    }
    // TCI overrides apply to this one NPC only.
    TCI_Clear();
  }
  #endregion

  #region Create Social Values
  /// <summary>
  /// Picks a level cl from 0 to 3 with weights 0.15, 0.35, 0.35 and 0.15. It then adds a roll of 1
  /// to 5 (the upper bound of Random.Range is exclusive) plus cl × 5 and subtracts 10, giving -9 to
  /// 10. Results of 0 or below drop by one more, so the value is never 0 and lies in -10..-1 or
  /// 1..10. For example, cl 1 with roll 5 gives 0, stored as -1; cl 2 with roll 1 gives 1.
  /// </summary>
  public static void CreateRandomSocialValues(NpcInitInfo npcInitInfo) {
    TChance.Clear();
    TChance.AddTProbability(0, 0.15f);
    TChance.AddTProbability(1, 0.35f);
    TChance.AddTProbability(2, 0.35f);
    TChance.AddTProbability(3, 0.15f);
    TChance.Calculate();
    int cl = (int)TChance.GetWithProbability();

    // A new one-element array replaces the previous one.
    npcInitInfo.MentalValues = new int[1];
    npcInitInfo.MentalValues[0] = Random.Range(1, 6) + (cl * 5) - 10;
    if (npcInitInfo.MentalValues[0] <= 0)
      npcInitInfo.MentalValues[0]--;
  }
  #endregion

  #region Create Weapons Created By NpcCreator
  /// <summary>
  /// Sets the first item unit to one of the given item IDs at random, with count 1. nts is passed
  /// by ref, so the caller's struct changes. Null or empty ids leave it as it was.
  /// </summary>
  public void CreateNpcInitInfoWeapons(ref NTS_NpcItemControllerInfo nts, params int[] ids) {
    if (ids == null || ids.Length == 0)
      return;
    nts.NTS_ItemUnit0.ItemID = ids[Random.Range(0, ids.Length)];
    nts.NTS_ItemUnit0.Count = 1;
  }
  #endregion

  #region Create General Npc Methods
  /// <summary>
  /// SkillValues is sized to the number of known skills, so index i matches SKILL_TYPE i as
  /// CreateRandomSkills assumes.
  /// </summary>
  public static NpcInitInfo CreateNpcInitInfoBase() {
    return new NpcInitInfo() {
      SkillValues = new NpcSkillSetInfo[NpcAttributeManager.NpcSkillInfos.Count],
      MentalValues = new int[1],
      Traits = new List<int>()
    };
  }

  /// <summary>
  /// Fresh containers for the reused NpcInitInfoDefault, so the previous AI NPC's traits and skills
  /// do not carry over to the next one.
  /// </summary>
  private static void RecreateAttributes(NpcInitInfo npcInitInfo) {
    npcInitInfo.SkillValues = new NpcSkillSetInfo[NpcAttributeManager.NpcSkillInfos.Count];
    npcInitInfo.MentalValues = new int[1];
    npcInitInfo.Traits = new List<int>();
  }

  /// <summary>
  /// Builds a main NPC from the "mainmenu" AI tables in this order: general data, appearance,
  /// new-game trait weights, skills, social values, then generic clothes with a possible
  /// short-sighted override. Unlike the instance methods, it returns a new NpcInitInfo each time.
  /// </summary>
  public static NpcInitInfo CreateRandomNpcMainInitInfo() {
    NpcInitInfo npcInitInfo = CreateNpcInitInfoBase();

    AINpcCreateClothesInfo ai_nnstci = AINpcCreateManager.GetAINpcCreateClothesInfo("mainmenu");
    AINpcGroupAppearanceInfo ai_ngai = AINpcCreateManager.GetAINpcGroupAppearanceInfo("mainmenu");

    // Info
    CreateNpcInitInfoGeneral(npcInitInfo, -1);
    CreateNpcInitInfoAppearance(npcInitInfo, ai_ngai);

    // Traits
    CreateRandomTraits(npcInitInfo, true);

    // Skill
    CreateRandomNpcMainInitInfoSkills(npcInitInfo);

    // Mental
    CreateRandomSocialValues(npcInitInfo);

    // All Clothes
    CreateNpcInitInfoClothes(npcInitInfo);
    // The generic clothes are written first, so the short-sighted rule overrides only the S slot.
    if (ai_nnstci != null) {
      CreateNpcInitInfoClothesAIAfterTraits(npcInitInfo, ai_nnstci);
    }

    return npcInitInfo;
  }

  /// <summary>
  /// Builds the disabled-skill list before rolling. It uses the default limits except the point
  /// budget, which is START_COLONIST_MAX_SKILL_LEVELS minus 20 for the four talent levels.
  /// </summary>
  public static void CreateRandomNpcMainInitInfoSkills(NpcInitInfo npcInitInfo) {
    NpcTraitManager.CreateAllDisabledSkillsList(npcInitInfo);
    CreateRandomSkills(npcInitInfo, 12, NpcMainManager.START_COLONIST_MAX_SKILL_LEVELS, 4, 2);
  }
  #endregion
  #endregion

  #region General Animal Creator Methods
  /// <summary>
  /// Uses the creature's SpecialNames namespace together with the animal's gender.
  /// </summary>
  public static string GetPetNameByAnimal(Animal animal) {
    return GetPetName(animal.ItemCreature.PSICreatureSpawnInfo.SpecialNames, animal.CreatureControlInfo.Gender);
  }

  public const string END_MALE = "_male";
  public const string END_FEMALE = "_female";

  /// <summary>
  /// Looks for NAMES_SPECIAL[nameSpace + "_male"] or [nameSpace + "_female"] and falls back to the
  /// general pet pools. Any gender other than MALE takes the female lists.
  /// </summary>
  private static string GetPetName(string nameSpace, Creature.GENDER gender) {
    if (gender == Creature.GENDER.MALE) {
      List<string> names_tmp = null;
      if (NAMES_SPECIAL.ContainsKey(nameSpace + END_MALE)) {
        names_tmp = NAMES_SPECIAL[nameSpace + END_MALE];
      } else {
        names_tmp = NAMES_PET_MALE;
      }

      return TRandom.GetRandomValueOfList<string>(names_tmp);
    } else {
      List<string> names_tmp = null;
      if (NAMES_SPECIAL.ContainsKey(nameSpace + END_FEMALE)) {
        names_tmp = NAMES_SPECIAL[nameSpace + END_FEMALE];
      } else {
        names_tmp = NAMES_PET_FEMALE;
      }

      return TRandom.GetRandomValueOfList<string>(names_tmp);
    }
  }

  /// <summary>
  /// An unknown item ID uses the "null" namespace, which ends in the general pools unless
  /// NAMES_SPECIAL has "null_male" or "null_female".
  /// </summary>
  public static void CreatePetNameByAnimalInitInfo(AnimalInitInfo animalInitInfo) {
    ItemAnimal itemAnimal = ItemDataBase.GetItemByID<ItemAnimal>(animalInitInfo.ItemID);

    if (itemAnimal == null) {
      animalInitInfo.FirstName = GetPetName("null", animalInitInfo.Gender);
    } else {
      animalInitInfo.FirstName = GetPetName(itemAnimal.PSICreatureSpawnInfo.SpecialNames, animalInitInfo.Gender);
    }
  }

  public void CreateRandomAnimalInitInfo(ItemCreature item) {
    CreateAnimalInitInfoGeneral(AnimalInitInfoDefault, item);
  }

  /// <summary>
  /// FirstName starts as the item's title. Gender is a weighted pick between the spawn info's male
  /// and female probabilities, and the colors follow.
  /// </summary>
  public static void CreateAnimalInitInfoGeneral(AnimalInitInfo animalInitInfo, ItemCreature item) {
    animalInitInfo.FirstName = item.PSIItem.Title;
    animalInitInfo.Age = CreateAge(item);
    animalInitInfo.ItemID = item.PSIItem.ID;

    // Gender
    TChance.Clear();
    TChance.AddTProbability(Creature.GENDER.MALE, item.PSICreatureSpawnInfo.ProbabilityGenderMale);
    TChance.AddTProbability(Creature.GENDER.FEMALE, item.PSICreatureSpawnInfo.ProbabilityGenderFemale);
    TChance.Calculate();
    animalInitInfo.Gender = (Creature.GENDER)TChance.GetWithProbability();

    CreateAnimalInitInfoColors(animalInitInfo, item);
  }

  /// <summary>
  /// Recomputes colors for an existing animal. A throwaway AnimalInitInfo receives the colors, and
  /// each channel is pushed into the look slot's Want colors through Init. Channels the creature
  /// does not use pass on whatever the new AnimalInitInfo holds.
  /// </summary>
  public static void CreateAnimalInitInfoColorsOnLoadNotInit(Animal animal) {
    AnimalInitInfo animalInitInfo = new AnimalInitInfo();
    CreateAnimalInitInfoColors(animalInitInfo, animal.ItemCreature as ItemAnimal);
    animal.AnimalLookController.AnimalColorLookSlot.WantColorR.Init(animalInitInfo.AnimalColorSetInitInfo.ColorR);
    animal.AnimalLookController.AnimalColorLookSlot.WantColorG.Init(animalInitInfo.AnimalColorSetInitInfo.ColorG);
    animal.AnimalLookController.AnimalColorLookSlot.WantColorB.Init(animalInitInfo.AnimalColorSetInitInfo.ColorB);
  }

  /// <summary>
  /// Uses three color sources in priority order: the AI color set, then a non-default and non-empty
  /// indexer, then spawn chances per channel. Each source returns after writing. ColorsCount limits
  /// how many of R, G and B are written.
  /// </summary>
  static void CreateAnimalInitInfoColors(AnimalInitInfo animalInitInfo, ItemCreature item) {
    // Colors given by the AI
    if (AI_ANIMALCOLORSETINFO != null) {
      TChance.Clear();
      for (int i = 0; i < AI_ANIMALCOLORSETINFO.CR.Count; i++) {
        // One index is drawn for all channels, so R, G and B come from the same AI row. PRs, CG
        // and CB must have at least as many entries as CR.
        TChance.AddTProbability(i, AI_ANIMALCOLORSETINFO.PRs[i]);
      }
      TChance.Calculate();
      int colorIndex = (int)TChance.GetWithProbability();

      if (item.PSICreatureLookInfo.ColorsCount >= 1)
        animalInitInfo.AnimalColorSetInitInfo.ColorR = AI_ANIMALCOLORSETINFO.CR[colorIndex];
      if (item.PSICreatureLookInfo.ColorsCount >= 2)
        animalInitInfo.AnimalColorSetInitInfo.ColorG = AI_ANIMALCOLORSETINFO.CG[colorIndex];
      if (item.PSICreatureLookInfo.ColorsCount >= 3)
        animalInitInfo.AnimalColorSetInitInfo.ColorB = AI_ANIMALCOLORSETINFO.CB[colorIndex];
      return;
    }

    // Colors given by an indexer
    AnimalColorSetIndexer animalColorSetIndexer = NpcCustomizationManager.GetAnimalColorSetIndexerByKey(item.PSICreatureLookInfo.AnimalColorSetIndexer);
    if (animalColorSetIndexer != null && !animalColorSetIndexer.IsDefault && animalColorSetIndexer.ColorIndexSets.Count != 0) {
      // One index triple picks matched colors: x for R, y for G and z for B.
      Vector3Int colorIndexSet = TRandom.GetRandomValueOfList<Vector3Int>(animalColorSetIndexer.ColorIndexSets);

      if (item.PSICreatureLookInfo.ColorsCount >= 1)
        animalInitInfo.AnimalColorSetInitInfo.ColorR = GetColorForAnimalInitInfoColorFromIndexer(item, 0, colorIndexSet.x);
      if (item.PSICreatureLookInfo.ColorsCount >= 2)
        animalInitInfo.AnimalColorSetInitInfo.ColorG = GetColorForAnimalInitInfoColorFromIndexer(item, 1, colorIndexSet.y);
      if (item.PSICreatureLookInfo.ColorsCount >= 3)
        animalInitInfo.AnimalColorSetInitInfo.ColorB = GetColorForAnimalInitInfoColorFromIndexer(item, 2, colorIndexSet.z);
      return;
    }

    // Colors by spawn chance
    if (item.PSICreatureLookInfo.ColorsCount >= 1)
      animalInitInfo.AnimalColorSetInitInfo.ColorR = GetColorForAnimalInitInfoColor(item, 0);
    if (item.PSICreatureLookInfo.ColorsCount >= 2)
      animalInitInfo.AnimalColorSetInitInfo.ColorG = GetColorForAnimalInitInfoColor(item, 1);
    if (item.PSICreatureLookInfo.ColorsCount >= 3)
      animalInitInfo.AnimalColorSetInitInfo.ColorB = GetColorForAnimalInitInfoColor(item, 2);
  }

  /// <summary>
  /// Returns grey for a channel without a color set key, or for an index outside that set.
  /// </summary>
  static Color GetColorForAnimalInitInfoColorFromIndexer(ItemCreature item, int index, int wantIndex) {
    if (index >= item.PSICreatureLookInfo.AnimalColorSetKeys.Count)
      return Color.grey;

    AnimalColorSet animalColorSet = NpcCustomizationManager.GetAnimalColorSetByKey(item.PSICreatureLookInfo.AnimalColorSetKeys[index]);
    if (wantIndex < 0 || wantIndex >= animalColorSet.Colors.Count)
      return Color.grey;

    return animalColorSet.Colors[wantIndex];
  }

  /// <summary>
  /// Colors with a spawn chance of 0 are left out. If every chance is 0, the first color of the set
  /// is returned.
  /// </summary>
  static Color GetColorForAnimalInitInfoColor(ItemCreature item, int index) {
    if (index >= item.PSICreatureLookInfo.AnimalColorSetKeys.Count)
      return Color.grey;

    AnimalColorSet animalColorSet = NpcCustomizationManager.GetAnimalColorSetByKey(item.PSICreatureLookInfo.AnimalColorSetKeys[index]);

    TChance.Clear();
    for (int i = 0; i < animalColorSet.Colors.Count; i++) {
      if (animalColorSet.SpawnC[i] != 0f) {
        TChance.AddTProbability(animalColorSet.Colors[i], animalColorSet.SpawnC[i]);
      }
    }
    TChance.Calculate();

    if (TChance.IsEmpty()) {
      TChance.Clear();
      return animalColorSet.Colors[0];
    }

    Color32 color = (Color32)TChance.GetWithProbability();
    TChance.Clear();
    return color;
  }

  /// <summary>
  /// Picks an age span by weight, where each span is a Vector2 of minimum and maximum, then draws a
  /// value within it with TRandom.Range. With no age spans configured, the age is 1.
  /// </summary>
  static float CreateAge(ItemCreature item) {
    TChance.Clear();
    for (int i = 0; i < item.PSICreatureSpawnInfo.PSICreatureAgeSpanProbabilitys.Count; i++) {
      TChance.AddTProbability(
        item.PSICreatureSpawnInfo.PSICreatureAgeSpanProbabilitys[i].AgeSpan,
        item.PSICreatureSpawnInfo.PSICreatureAgeSpanProbabilitys[i].Probability
      );
    }
    TChance.Calculate();

    if (TChance.IsEmpty()) {
      TChance.Clear();
      return 1f;
    }

    Vector2 ageSpan = (Vector2)TChance.GetWithProbability();
    return TRandom.Range(ageSpan);
  }

  /// <summary>
  /// The same factor of 5 appears as the talent cost per level in CreateRandomSkills.
  /// </summary>
  public const int SKILLLEVEL_PER_TALENTLEVEL = 5;
  /// <summary>
  /// Used three ways in CreateRandomSkills: as the default point chance, the chance to promote a
  /// skill and the chance to grant talent. Equality with this value also marks a skill as not yet
  /// promoted.
  /// </summary>
  const float CHECKFACTOR = 0.1f;

  #region Create Creature for AI
  // ATTACK
  static bool TPFuncAICreateInfo(object referencedObject) {
    // Predicate for nest draws. A slot qualifies while fewer than MaxUnitsAllowed of its creature
    // are planned and its spawn cost fits within TPFuncEquipmentPointsLeft, which the caller must
    // set first. Any other object type is rejected.
    if (referencedObject is AIAnimalNestUnitSlot) {
      AIAnimalNestUnitSlot slot = (AIAnimalNestUnitSlot)referencedObject;
      ItemCreature itemCreature = ItemDataBase.GetItemByID<ItemCreature>(slot.ItemCreatureID);
      int currentCount = GetItemCreatureSpawnCount(slot.ItemCreatureID);
      if (currentCount < slot.MaxUnitsAllowed && itemCreature.PSICreatureGroupInfo.EquipmentPointsSpawn <= TPFuncEquipmentPointsLeft) {
        return true;
      }
    }

    return false;
  }

  // DEFEND
  static bool TPFuncAICreateInfoFixed(object referencedObject) {
    // Fixed variant with no point check; only the unit cap applies.
    if (referencedObject is AIAnimalNestUnitSlot) {
      AIAnimalNestUnitSlot slot = (AIAnimalNestUnitSlot)referencedObject;
      ItemCreature itemCreature = ItemDataBase.GetItemByID<ItemCreature>(slot.ItemCreatureID);
      int currentCount = GetItemCreatureSpawnCount(slot.ItemCreatureID);
      if (currentCount < slot.MaxUnitsAllowed) {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// Counts planned creatures with this ID in itemCreaturesToSpawn, including the MinUnits entries
  /// added before the draw loop.
  /// </summary>
  private static int GetItemCreatureSpawnCount(int itemID) {
    int count = 0;
    foreach (ItemCreature itemCreature in itemCreaturesToSpawn) {
      if (itemCreature.PSIItem.ID == itemID)
        count++;
    }
    return count;
  }

  /// <summary>
  /// Seeds TRandom so the same seed gives the same plan, scales the budget by the difficulty range,
  /// then makes up to 500 weighted picks. Each round, only slots whose creature costs no more than
  /// the remaining points and whose count is below MaxUnits take part; each pick deducts its cost.
  /// For example, 120 points with costs 50 and 30 can go 50 → 70, 50 → 20, after which nothing
  /// fits. If nothing is picked, the first input slot is used, so aiInfos must not be empty.
  /// </summary>
  public static List<AIAnimalDefendSpawnSlot> CreateAIAnimalDefenSpawnSlots(List<AIAnimalDefendSpawnSlot> aiInfos, int equipmentPoints, int seed) {
    TRandom.InitState(seed);

    // The cast truncates: 75 × 1.1 = 82.5 becomes 82.
    equipmentPoints = (int)(equipmentPoints * TRandom.Range(AIDifficultyManager.DIFF_MODIFIER_AIEQUIPMENT_POINTS_ANIMAL_DEFEND));

    Log.Writeln(Log.INFO, "Equipmentpoints calculated: " + equipmentPoints);

    aiAnimalDefendSpawnSlots.Clear();

    for (int j = 0; j < 500; j++) {
      TChance.Clear();
      foreach (AIAnimalDefendSpawnSlot slot in aiInfos) {
        ItemCreature itemCreature = ItemDataBase.GetItemByID<ItemCreature>(slot.ItemCreatureID);
        if (itemCreature.PSICreatureGroupInfo.EquipmentPointsSpawn > equipmentPoints)
          continue;
        if (GetCountOfDefenseInfoSlots(slot.ItemCreatureID) >= slot.MaxUnits)
          continue;
        TChance.AddTProbability(slot, slot.Probability);
      }
      TChance.Calculate();

      if (TChance.IsEmpty())
        break;

      AIAnimalDefendSpawnSlot slot_found = TChance.GetWithProbability() as AIAnimalDefendSpawnSlot;
      TChance.Clear();

      if (slot_found == null)
        break;

      aiAnimalDefendSpawnSlots.Add(slot_found);
      ItemCreature itemCreatureTmp = ItemDataBase.GetItemByID<ItemCreature>(slot_found.ItemCreatureID);
      equipmentPoints -= (int)itemCreatureTmp.PSICreatureGroupInfo.EquipmentPointsSpawn;
    }

    if (aiAnimalDefendSpawnSlots.Count == 0) {
      aiAnimalDefendSpawnSlots.Add(aiInfos[0]);
    }

    // This is the static list itself, and the next call clears it.
    return aiAnimalDefendSpawnSlots;
  }

  private static int GetCountOfDefenseInfoSlots(int itemID) {
    int count = 0;
    foreach (AIAnimalDefendSpawnSlot info in aiAnimalDefendSpawnSlots) {
      if (info.ItemCreatureID == itemID)
        count++;
    }
    return count;
  }

  /// <summary>
  /// Same algorithm as the defend planner, but the modifier range comes from the caller. With
  /// isUseCustomEquipmentPoints, each slot's EquipmentPointsCustom replaces the creature's spawn
  /// cost, both in the filter and in the deduction.
  /// </summary>
  public static List<AIAnimalAttackSpawnSlot> CreateAIAnimalAttackSpawnSlots(
      List<AIAnimalAttackSpawnSlot> aiInfos, int equipmentPoints, int seed,
      Vector2 equipmentPointModifier, bool isUseCustomEquipmentPoints = false
    ) {
    TRandom.InitState(seed);

    equipmentPoints = (int)(equipmentPoints * TRandom.Range(equipmentPointModifier));

    Log.Writeln(Log.INFO, "Equipmentpoints calculated: " + equipmentPoints);

    aiAnimalAttackSpawnSlots.Clear();

    for (int j = 0; j < 500; j++) {
      TChance.Clear();
      foreach (AIAnimalAttackSpawnSlot slot in aiInfos) {
        ItemCreature itemCreature = ItemDataBase.GetItemByID<ItemCreature>(slot.ItemCreatureID);
        float epc = isUseCustomEquipmentPoints ? slot.EquipmentPointsCustom : itemCreature.PSICreatureGroupInfo.EquipmentPointsSpawn;
        if (epc > equipmentPoints)
          continue;
        if (GetCountOfAttackInfoSlots(slot.ItemCreatureID) >= slot.MaxUnits)
          continue;
        TChance.AddTProbability(slot, slot.Probability);
      }
      TChance.Calculate();
      if (TChance.IsEmpty())
        break;
      AIAnimalAttackSpawnSlot wThing = TChance.GetWithProbability() as AIAnimalAttackSpawnSlot;
      TChance.Clear();

      if (wThing == null)
        break;

      aiAnimalAttackSpawnSlots.Add(wThing);
      ItemCreature itemCreatureTmp = ItemDataBase.GetItemByID<ItemCreature>(wThing.ItemCreatureID);

      float epctmp = isUseCustomEquipmentPoints ? wThing.EquipmentPointsCustom : itemCreatureTmp.PSICreatureGroupInfo.EquipmentPointsSpawn;
      // The cost is truncated to int before deduction, so a cost of 12.7 removes 12 points.
      equipmentPoints -= (int)epctmp;
    }

    if (aiAnimalAttackSpawnSlots.Count == 0) {
      aiAnimalAttackSpawnSlots.Add(aiInfos[0]);
    }

    return aiAnimalAttackSpawnSlots;
  }

  private static int GetCountOfAttackInfoSlots(int itemID) {
    int count = 0;
    foreach (AIAnimalAttackSpawnSlot info in aiAnimalAttackSpawnSlots) {
      if (info.ItemCreatureID == itemID)
        count++;
    }
    return count;
  }

  /// <summary>
  /// Estimates how many creatures a quest nest could spawn. The budget is scaled by both ends of
  /// the nest difficulty range and divided by each creature's spawn cost, keeping the smallest
  /// minimum and the largest maximum. For example, 100 points with range (0.8, 1.2) gives 80 and
  /// 120; costs 20 and 40 give minimums 4 and 2 and maximums 6 and 3, so the result is (2, 6). An
  /// empty spawn list returns (int.MaxValue, int.MinValue).
  /// </summary>
  public static Vector2Int GetExpectedMinMaxFromQuestControllerForNest(AIQuestController aiQuestController, int equipmentPoints) {
    int ep_min = (int)(equipmentPoints * AIDifficultyManager.DIFF_MODIFIER_AIEQUIPMENT_POINTS_AIQUEST_NEST.x);
    int ep_max = (int)(equipmentPoints * AIDifficultyManager.DIFF_MODIFIER_AIEQUIPMENT_POINTS_AIQUEST_NEST.y);

    Vector2Int emmq = new Vector2Int(int.MaxValue, int.MinValue);
    foreach (int id in aiQuestController.AIQuestInfoTypeQuestItemNest.ItemCreatureIDsSpawn) {
      ItemCreature itemCreature = ItemDataBase.GetItemByID<ItemCreature>(id);
      int tmp_min = (int)(ep_min / itemCreature.PSICreatureGroupInfo.EquipmentPointsSpawn);
      int tmp_max = (int)(ep_max / itemCreature.PSICreatureGroupInfo.EquipmentPointsSpawn);
      if (tmp_min < emmq.x)
        emmq.x = tmp_min;
      if (tmp_max > emmq.y)
        emmq.y = tmp_max;
    }

    return emmq;
  }

  /// <summary>
  /// Quest variant that reads four parallel lists of the nest info by index: IDs, max units,
  /// probabilities and start wait times. The TChance entries are the IDs themselves, and IndexOf
  /// maps a drawn ID back to its wait time, so a repeated ID always takes the first entry's wait
  /// time.
  /// </summary>
  public static List<AnimalQuestSpawnSlot> CreateAIAnimalQuestSpawnSlots(AIQuestController aiQuestController, int equipmentPoints, int seed) {
    TRandom.InitState(seed);

    // Adjust equipmentpoints
    equipmentPoints = (int)(equipmentPoints * TRandom.Range(AIDifficultyManager.DIFF_MODIFIER_AIEQUIPMENT_POINTS_AIQUEST_NEST));

    Log.Writeln(Log.INFO, "Equipmentpoints calculated: " + equipmentPoints);

    // Clear old first
    aiAnimaQuestSpawnSlots.Clear();

    for (int j = 0; j < 500; j++) {
      TChance.Clear();
      for (int i = 0; i < aiQuestController.AIQuestInfoTypeQuestItemNest.ItemCreatureIDsSpawn.Count; i++) {
        ItemCreature itemCreature = ItemDataBase.GetItemByID<ItemCreature>(aiQuestController.AIQuestInfoTypeQuestItemNest.ItemCreatureIDsSpawn[i]);
        if (itemCreature.PSICreatureGroupInfo.EquipmentPointsSpawn > equipmentPoints)
          continue;
        if (GetCountOfQuestInfoSlots(itemCreature.PSIItem.ID) >= aiQuestController.AIQuestInfoTypeQuestItemNest.ItemCreatureMaxUnits[i])
          continue;
        TChance.AddTProbability(aiQuestController.AIQuestInfoTypeQuestItemNest.ItemCreatureIDsSpawn[i], aiQuestController.AIQuestInfoTypeQuestItemNest.ItemCreaturesProbabilities[i]);
      }
      TChance.Calculate();
      if (TChance.IsEmpty())
        break;
      int idFound = (int)TChance.GetWithProbability();
      TChance.Clear();
      int index = aiQuestController.AIQuestInfoTypeQuestItemNest.ItemCreatureIDsSpawn.IndexOf(idFound);
      AnimalQuestSpawnSlot slot = new AnimalQuestSpawnSlot() {
        ItemIDCreature = idFound,
        StayTimeAfterSpawn = aiQuestController.AIQuestInfoTypeQuestItemNest.ItemCreaturesStartWaitTimes[index]
      };
      aiAnimaQuestSpawnSlots.Add(slot);
      ItemCreature itemCreatureTmp = ItemDataBase.GetItemByID<ItemCreature>(idFound);
      equipmentPoints -= (int)itemCreatureTmp.PSICreatureGroupInfo.EquipmentPointsSpawn;
    }

    // The fallback uses index 0 of the parallel lists, so the spawn list must not be empty.
    if (aiAnimaQuestSpawnSlots.Count == 0) {
      aiAnimaQuestSpawnSlots.Add(
        new AnimalQuestSpawnSlot() {
          ItemIDCreature = aiQuestController.AIQuestInfoTypeQuestItemNest.ItemCreatureIDsSpawn[0],
          StayTimeAfterSpawn = aiQuestController.AIQuestInfoTypeQuestItemNest.ItemCreaturesStartWaitTimes[0]
        }
      );
    }

    return aiAnimaQuestSpawnSlots;
  }

  private static int GetCountOfQuestInfoSlots(int itemID) {
    int count = 0;
    foreach (AnimalQuestSpawnSlot info in aiAnimaQuestSpawnSlots) {
      if (info.ItemIDCreature == itemID)
        count++;
    }
    return count;
  }


  /// <summary>
  /// Plans a nest's units. It copies the input slots with difficulty-adjusted probability and spawn
  /// time, adds each slot's MinUnits at no cost, then makes up to 500 weighted picks among slots
  /// allowed by TPFuncAICreateInfo, paying each creature's spawn cost. Each slot's MaxUnits then
  /// becomes its planned count scaled by a spawnRange factor, at least 1, and slots with no units
  /// are dropped. The TRandom state is restored at the end.
  /// </summary>
  public static List<AIAnimalNestUnitSlot> CreateAIAnimalNestUnitSlots(List<AIAnimalNestUnitSlot> aiInfos, Vector2 spawnRange, int equipmentPoints, int seed) {
    TRandom.InitState(seed);

    equipmentPoints = (int)(equipmentPoints * TRandom.Range(AIDifficultyManager.DIFF_MODIFIER_AIEQUIPMENT_POINTS_NEST));

    Log.Writeln(Log.INFO, "Equipmentpoints calculated: " + equipmentPoints);

    // Refresh spawnlist
    aiAnimalNestUntsSlots.Clear();

    // Refresh itemToSpawn
    itemCreaturesToSpawn.Clear();

    // This first weighted table is only logged through PrintResults. The picks below use a new
    // table built from the copied slots.
    TChance.Clear();
    foreach (AIAnimalNestUnitSlot unitSlot in aiInfos) {
      float prob = AIDifficultyManager.GetDMProbability(
        unitSlot.Probability, unitSlot.ProbabilityDMU, unitSlot.ProbabilityDMD,
        AIDifficultyManager.DIFF_MODIFIER_ANIMALNESTS_UNITS_PROBABILITY
      );

      TChance.AddTProbability(unitSlot, prob);
      Log.Writeln(unitSlot.Probability + " " + unitSlot.ProbabilityDMU + " " + unitSlot.ProbabilityDMD + AIDifficultyManager.DIFF_MODIFIER_ANIMALNESTS_UNITS_PROBABILITY);
    }
    TChance.Calculate();
    TChance.PrintResults();

    // Create new Unit Slot;
    foreach (AIAnimalNestUnitSlot unitSlot in aiInfos) {
      // The chained assignment also writes the adjusted probability back into the caller's input
      // slot, so this call modifies aiInfos. MaxUnits starts at 0 and serves as a counter in step
      // 3.
      aiAnimalNestUntsSlots.Add(
        new AIAnimalNestUnitSlot() {
          ItemCreatureID = unitSlot.ItemCreatureID,
          MaxUnits = 0,
          MaxUnitsAllowed = unitSlot.MaxUnitsAllowed,
          MinUnits = unitSlot.MinUnits,
          Probability = unitSlot.Probability = AIDifficultyManager.GetDMProbability(
            unitSlot.Probability, unitSlot.ProbabilityDMU, unitSlot.ProbabilityDMD,
            AIDifficultyManager.DIFF_MODIFIER_ANIMALNESTS_UNITS_PROBABILITY
          ),
          ProbabilityDMD = unitSlot.ProbabilityDMD,
          ProbabilityDMU = unitSlot.ProbabilityDMU,
          StayTimeAfterSpawn = unitSlot.StayTimeAfterSpawn,
          TimeSpawn = unitSlot.TimeSpawn * AIDifficultyManager.DIFF_MODIFIER_ANIMALNESTS_UNITSLOT_SPAWNTIME,
          EvolveLevel = unitSlot.EvolveLevel
        }
      );
    }

    // Step 0.5
    foreach (AIAnimalNestUnitSlot unitSlot in aiAnimalNestUntsSlots) {
      // Minimum units are planned before the budget loop and cost no points. They count toward
      // MaxUnitsAllowed but not against equipmentPoints.
      for (int i = 0; i < unitSlot.MinUnits; i++) {
        itemCreaturesToSpawn.Add(ItemDataBase.GetItemByID<ItemCreature>(unitSlot.ItemCreatureID));
      }
    }

    for (int j = 0; j < 500; j++) {
      // Copied into the static field every round because the predicate reads the budget from
      // there.
      TPFuncEquipmentPointsLeft = equipmentPoints;

      TChance.Clear();
      foreach (AIAnimalNestUnitSlot unitSlot in aiAnimalNestUntsSlots) {
        if (TPFuncAICreateInfo(unitSlot)) {
          TChance.AddTProbability(unitSlot, unitSlot.Probability);
        }
      }
      TChance.Calculate();
      AIAnimalNestUnitSlot wThing = TChance.GetWithProbability() as AIAnimalNestUnitSlot;

      // A null draw ends the planning loop.
      if (wThing == null)
        break;

      int currentCount = GetItemCreatureSpawnCount(wThing.ItemCreatureID);

      // Reuse array loop
      if (currentCount >= wThing.MaxUnitsAllowed)
        continue;

      // Create entity
      ItemCreature itemCreatureTmp = ItemDataBase.GetItemByID<ItemCreature>(wThing.ItemCreatureID);
      equipmentPoints -= (int)itemCreatureTmp.PSICreatureGroupInfo.EquipmentPointsSpawn;
      itemCreaturesToSpawn.Add(itemCreatureTmp);
    }

    // The fallback adds one creature of the first slot, so aiInfos must not be empty.
    if (itemCreaturesToSpawn.Count == 0) {
      ItemCreature itemCreatureTmp = ItemDataBase.GetItemByID<ItemCreature>(aiAnimalNestUntsSlots[0].ItemCreatureID);
      itemCreaturesToSpawn.Add(itemCreatureTmp);
    }

    // Step 3: Fill Units of Units;
    foreach (ItemCreature itemCreature in itemCreaturesToSpawn) {
      // Each planned creature is counted on the first slot with the same creature ID. With
      // duplicate IDs, the later slots stay at 0 and are removed in step 4.
      foreach (AIAnimalNestUnitSlot unitSlot in aiAnimalNestUntsSlots) {
        if (unitSlot.ItemCreatureID == itemCreature.PSIItem.ID) {
          unitSlot.MaxUnits++;
          break;
        }
      }
    }

    // Step 4: Remove Units that don't have any unit
    for (int i = 0; i < aiAnimalNestUntsSlots.Count; i++) {
      if (aiAnimalNestUntsSlots[i].MaxUnits == 0) {
        // The i-- keeps the loop on the element that moved into index i.
        aiAnimalNestUntsSlots.RemoveAt(i--);
      }
    }

    // Step 5:
    for (int i = 0; i < aiAnimalNestUntsSlots.Count; i++) {
      // For example, 4 planned units with factor 0.2 give 0.8, which truncates to 0 and is raised
      // to 1; with factor 1.5 they give 6.
      int maxN = (int)(aiAnimalNestUntsSlots[i].MaxUnits * TRandom.Range(spawnRange));
      aiAnimalNestUntsSlots[i].MaxUnits = maxN < 1 ? 1 : maxN;
    }

    TProbability.Clear();
    // Paired with the TRandom.InitState call at the start of this method.
    TRandom.RestoreState();
    return aiAnimalNestUntsSlots;
  }

  // Use this for AIPlayers to defend
  public static List<AIAnimalNestUnitSlot> CreateAIAnimalNestUnitSlotsFixed(List<AIAnimalNestUnitSlot> aiInfos, Vector2 spawnRange, int maxCount, int seed) {
    // Defender variant with the same copying and steps, but it runs up to maxCount rounds with no
    // point budget. A slot qualifies while its creature count is below MaxUnitsAllowed. Because
    // MinUnits are added first, at most MinUnits plus maxCount creatures are planned.
    TRandom.InitState(seed);

    // Refresh spawnlist
    aiAnimalNestUntsSlots.Clear();

    // Refresh itemToSpawn
    itemCreaturesToSpawn.Clear();

    // Create new Unit Slot;
    foreach (AIAnimalNestUnitSlot unitSlot in aiInfos) {
      // As in the method above, the adjusted probability is also written back into the caller's
      // input slot.
      aiAnimalNestUntsSlots.Add(
        new AIAnimalNestUnitSlot() {
          ItemCreatureID = unitSlot.ItemCreatureID,
          MaxUnits = 0,
          MaxUnitsAllowed = unitSlot.MaxUnitsAllowed,
          MinUnits = unitSlot.MinUnits,
          Probability = unitSlot.Probability = AIDifficultyManager.GetDMProbability(
            unitSlot.Probability, unitSlot.ProbabilityDMU, unitSlot.ProbabilityDMD,
            AIDifficultyManager.DIFF_MODIFIER_ANIMALNESTS_UNITS_PROBABILITY
          ),
          ProbabilityDMD = unitSlot.ProbabilityDMD,
          ProbabilityDMU = unitSlot.ProbabilityDMU,
          StayTimeAfterSpawn = unitSlot.StayTimeAfterSpawn,
          TimeSpawn = unitSlot.TimeSpawn * AIDifficultyManager.DIFF_MODIFIER_ANIMALNESTS_UNITSLOT_SPAWNTIME,
          EvolveLevel = unitSlot.EvolveLevel
        }
      );
    }

    foreach (AIAnimalNestUnitSlot unitSlot in aiAnimalNestUntsSlots) {
      for (int i = 0; i < unitSlot.MinUnits; i++) {
        itemCreaturesToSpawn.Add(ItemDataBase.GetItemByID<ItemCreature>(unitSlot.ItemCreatureID));
      }
    }

    for (int j = 0; j < maxCount; j++) {
      TChance.Clear();
      foreach (AIAnimalNestUnitSlot unitSlot in aiAnimalNestUntsSlots) {
        if (TPFuncAICreateInfoFixed(unitSlot)) {
          TChance.AddTProbability(unitSlot, unitSlot.Probability);
        }
      }
      TChance.Calculate();
      AIAnimalNestUnitSlot wThing = TChance.GetWithProbability() as AIAnimalNestUnitSlot;

      if (wThing == null)
        break;

      int currentCount = GetItemCreatureSpawnCount(wThing.ItemCreatureID);

      // Reuse array loop
      if (currentCount >= wThing.MaxUnitsAllowed)
        continue;

      // Create entity
      ItemCreature itemCreatureTmp = ItemDataBase.GetItemByID<ItemCreature>(wThing.ItemCreatureID);
      itemCreaturesToSpawn.Add(itemCreatureTmp);
    }

    if (itemCreaturesToSpawn.Count == 0) {
      ItemCreature itemCreatureTmp = ItemDataBase.GetItemByID<ItemCreature>(aiAnimalNestUntsSlots[0].ItemCreatureID);
      itemCreaturesToSpawn.Add(itemCreatureTmp);
    }

    // Step 3: Fill Units of Units;
    foreach (ItemCreature itemCreature in itemCreaturesToSpawn) {
      foreach (AIAnimalNestUnitSlot unitSlot in aiAnimalNestUntsSlots) {
        if (unitSlot.ItemCreatureID == itemCreature.PSIItem.ID) {
          unitSlot.MaxUnits++;
          break;
        }
      }
    }

    // Step 4: Remove Units that don't have any unit
    for (int i = 0; i < aiAnimalNestUntsSlots.Count; i++) {
      if (aiAnimalNestUntsSlots[i].MaxUnits == 0) {
        aiAnimalNestUntsSlots.RemoveAt(i--);
      }
    }

    // Step 5:
    for (int i = 0; i < aiAnimalNestUntsSlots.Count; i++) {
      int maxN = (int)(aiAnimalNestUntsSlots[i].MaxUnits * TRandom.Range(spawnRange));
      aiAnimalNestUntsSlots[i].MaxUnits = maxN < 1 ? 1 : maxN;
    }

    TProbability.Clear();
    TRandom.RestoreState();
    return aiAnimalNestUntsSlots;
  }

  // Create Evolve List
  public static List<AIAnimalNestUnitSlot> CreateAIAnimalNestUnitSlotsEvolve(List<BuildComponentNest.NestUnitSlot> slotsExisting, List<AIAnimalNestUnitSlot> slotsNew) {
    aiAnimalNestUntsSlotsEvolved.Clear();

    return aiAnimalNestUntsSlotsEvolved;
  }

  #endregion


  #region SCIs
  public const string SCHEDULE_KEY_DEFAULT = "default";
  public const string SCHEDULE_KEY_PRISONER = "prisoner";

  /// <summary>
  /// Maps each skill with talent to a job section: CONSTRUCTION to BUILDER, CRAFTING to CRAFT,
  /// FARMER to PLANTER, FORESTER to FOREST, MINER to MINER, MEDICINE to DOCTOR, SCIENCE to SCIENCE
  /// and WEAPONS_RANGE to HUNTER. Other skills are ignored.
  /// </summary>
  public static void CreateRecommendedJobSectionsForNpc(Npc npc, bool isSetOnlyJobPriorities = false) {
    jobSectionRecommendInfos.Clear();

    foreach (KeyValuePair<NpcAttributeManager.SKILL_TYPE, NpcAttributeController.NpcSkill> skill in npc.NpcAttributeController.SkillValues) {
      if (skill.Value.TalentLevel > 0) {
        if (skill.Value.SkillType == NpcAttributeManager.SKILL_TYPE.CONSTRUCTION) {
          jobSectionRecommendInfos.Add(
            new JobSectionRecommendInfo() {
              NpcJobSection = NpcJobManager.NPCJOB_SECTION.BUILDER,
              TalentPoints = skill.Value.TalentLevel
            }
          );
        } else if (skill.Value.SkillType == NpcAttributeManager.SKILL_TYPE.CRAFTING) {
          jobSectionRecommendInfos.Add(
            new JobSectionRecommendInfo() {
              NpcJobSection = NpcJobManager.NPCJOB_SECTION.CRAFT,
              TalentPoints = skill.Value.TalentLevel
            }
          );
        } else if (skill.Value.SkillType == NpcAttributeManager.SKILL_TYPE.FARMER) {
          jobSectionRecommendInfos.Add(
            new JobSectionRecommendInfo() {
              NpcJobSection = NpcJobManager.NPCJOB_SECTION.PLANTER,
              TalentPoints = skill.Value.TalentLevel
            }
          );
        } else if (skill.Value.SkillType == NpcAttributeManager.SKILL_TYPE.FORESTER) {
          jobSectionRecommendInfos.Add(
            new JobSectionRecommendInfo() {
              NpcJobSection = NpcJobManager.NPCJOB_SECTION.FOREST,
              TalentPoints = skill.Value.TalentLevel
            }
          );
        } else if (skill.Value.SkillType == NpcAttributeManager.SKILL_TYPE.MINER) {
          jobSectionRecommendInfos.Add(
            new JobSectionRecommendInfo() {
              NpcJobSection = NpcJobManager.NPCJOB_SECTION.MINER,
              TalentPoints = skill.Value.TalentLevel
            }
          );
        } else if (skill.Value.SkillType == NpcAttributeManager.SKILL_TYPE.MEDICINE) {
          jobSectionRecommendInfos.Add(
            new JobSectionRecommendInfo() {
              NpcJobSection = NpcJobManager.NPCJOB_SECTION.DOCTOR,
              TalentPoints = skill.Value.TalentLevel
            }
          );
        } else if (skill.Value.SkillType == NpcAttributeManager.SKILL_TYPE.SCIENCE) {
          jobSectionRecommendInfos.Add(
            new JobSectionRecommendInfo() {
              NpcJobSection = NpcJobManager.NPCJOB_SECTION.SCIENCE,
              TalentPoints = skill.Value.TalentLevel
            }
          );
        } else if (skill.Value.SkillType == NpcAttributeManager.SKILL_TYPE.WEAPONS_RANGE) {
          jobSectionRecommendInfos.Add(
            new JobSectionRecommendInfo() {
              NpcJobSection = NpcJobManager.NPCJOB_SECTION.HUNTER,
              TalentPoints = skill.Value.TalentLevel
            }
          );
        }
      }
    }

    // Every job section is reset to priority 1. Sections recommended by a talent then get talent +
    // 1, so talent 2 gives priority 3. With isSetOnlyJobPriorities, the section's TalentLevel is
    // left unchanged.
    foreach (NpcJobManager.NpcJobSection njs in npc.NpcJobController.NpcJobSections) {
      njs.Priority = 1;
      foreach (JobSectionRecommendInfo jsri in jobSectionRecommendInfos) {
        if (jsri.NpcJobSection == njs.NpcJobSectionInfo.Type) {
          if (isSetOnlyJobPriorities) {
            njs.Priority = (byte)(jsri.TalentPoints + 1);
          } else {
            njs.TalentLevel = jsri.TalentPoints;
            njs.Priority = (byte)(jsri.TalentPoints + 1);
          }
        }
      }
    }
  }
  #endregion

  #region Equipment Creator
  /// <summary>
  /// Plans up to 100 armed attackers from an equipment budget passed by ref, so the caller sees
  /// what is left. Each attacker first pays COLONIST_TAKE_POINTS, then a melee or ranged weapon, an
  /// optional shield and optional body armor. For example, 300 points: 50 → 250, an 80-point weapon
  /// → 170, a 40-point shield → 130; the next attacker pays 50 → 80 and a 60-point weapon → 20, and
  /// 20 ≤ 50 stops the loop. The returned list is static and reused.
  /// </summary>
  public static List<NpcEquipmentCreateInfo> CreateAttackNpcs(AINpcCreateEquipInfo aiNpcCreateEquipInfo, ref int equipmentPoints) {
    equipmentPoints = (int)(equipmentPoints * TRandom.Range(AIDifficultyManager.DIFF_MODIFIER_AIEQUIPMENT_POINTS));

    Log.Writeln(Log.INFO, "Equipmentpoints calculated: " + equipmentPoints);

    NpcEquipmentCreateInfos.Clear();
    itemsWeaponMelee.Clear();
    itemsWeaponBlock.Clear();
    itemsWeaponRange.Clear();

    // These three chances are drawn once and shared by every attacker in this plan.
    float chanceMeleeToRangeProbability = TRandom.Range(aiNpcCreateEquipInfo.MeleeToRangeProbability);
    float chanceMeleeHasShieldProbability = TRandom.Range(aiNpcCreateEquipInfo.MeleeHasShieldProbability);
    float chanceBodyArmorProbability = TRandom.Range(aiNpcCreateEquipInfo.BodyArmorProbability);

    // The allowed weapons are tested as ranged, then melee, then block. An item matching more than
    // one test is placed only by the first.
    List<Item> itemsWeapon = ItemDataBase.GetWeaponItemListByAIEquipChanceAndSetSL(aiNpcCreateEquipInfo.AIEquipChances.ToArray());

    foreach (Item item in itemsWeapon) {
      if (item is ItemWeaponRange) {
        itemsWeaponRange.Add(item as ItemEquipment);
      } else if (item is ItemWeaponMelee) {
        itemsWeaponMelee.Add(item as ItemEquipment);
      } else if (item is ItemWeaponBlock) {
        itemsWeaponBlock.Add(item as ItemEquipment);
      }
    }

    // Builds the weighted pool for each type. Each call draws its own difficulty factor.
    CreateModifiedEquipmentList(iepsWeaponMelee, itemsWeaponMelee);
    CreateModifiedEquipmentList(iepsWeaponBlock, itemsWeaponBlock);
    CreateModifiedEquipmentList(iepsWeaponRange, itemsWeaponRange);

    for (int j = 0; j < 100; j++) {
      // Paid before the weapon, and refunded below when no weapon fits.
      equipmentPoints -= COLONIST_TAKE_POINTS;

      NpcEquipmentCreateInfo wI;
      wI = new NpcEquipmentCreateInfo();
      wI.ItemWeaponCount = 1;

      // get melee or range weapon
      if (TRandom.Random01() >= chanceMeleeToRangeProbability || iepsWeaponRange.Count == 0) {
        // Melee is chosen when the roll reaches the ranged chance or when no ranged weapon
        // remains.
        wI.ItemWeapon = TryGetItemEquipmentByAIEquipmentValues(iepsWeaponMelee, equipmentPoints);
        if (wI.ItemWeapon != null)
          equipmentPoints -= wI.ItemWeapon.PSIAIPlayerEquipment.AIEquipmentValue;

        if (TRandom.Random01() < chanceMeleeHasShieldProbability) {
          wI.ItemBlock = TryGetItemEquipmentByAIEquipmentValues(iepsWeaponBlock, equipmentPoints);
          if (wI.ItemBlock != null)
            equipmentPoints -= wI.ItemBlock.PSIAIPlayerEquipment.AIEquipmentValue;
        }
      } else {
        wI.ItemWeapon = TryGetItemEquipmentByAIEquipmentValues(iepsWeaponRange, equipmentPoints);
        if (wI.ItemWeapon != null) {
          equipmentPoints -= wI.ItemWeapon.PSIAIPlayerEquipment.AIEquipmentValue;

          // Ammo depends on the weapon class. RPG ammo comes from the equip chances, with the
          // weapon's first ammo item as fallback. Miniguns and flamethrowers use their first ammo
          // item. Thrown weapons set ItemWeaponCount instead of ammo. Ammo costs no points.
          if (wI.ItemWeapon is ItemWeaponRangeRPG) {
            ItemResource ammoResource = ItemDataBase.GetItemByID<ItemResource>(ItemDataBase.GetWeaponItemAmmoByEquipChance(wI.ItemWeapon, aiNpcCreateEquipInfo.AIEquipChances.ToArray()));
            wI.ItemAmmo = ammoResource != null ? ammoResource : ((ItemWeaponRangeRPG)wI.ItemWeapon).PSIWeaponAmmoItemsInfo.AmmoItems[0].Item;
            wI.ItemAmmoCount = ItemDataBase.GetWeaponItemAmmoCountByEquipChance(wI.ItemWeapon, aiNpcCreateEquipInfo.AIEquipChances.ToArray());
          } else if (wI.ItemWeapon is ItemWeaponRangeMiniGun) {
            wI.ItemAmmo = ((ItemWeaponRangeMiniGun)wI.ItemWeapon).PSIWeaponAmmoItemsInfo.AmmoItems[0].Item;
            wI.ItemAmmoCount = ItemDataBase.GetWeaponItemAmmoCountByEquipChance(wI.ItemWeapon, aiNpcCreateEquipInfo.AIEquipChances.ToArray());
          } else if (wI.ItemWeapon is ItemWeaponRangeFlamethrower) {
            wI.ItemAmmo = ((ItemWeaponRangeFlamethrower)wI.ItemWeapon).PSIWeaponAmmoItemsInfo.AmmoItems[0].Item;
            wI.ItemAmmoCount = ItemDataBase.GetWeaponItemAmmoCountByEquipChance(wI.ItemWeapon, aiNpcCreateEquipInfo.AIEquipChances.ToArray());
          } else if (wI.ItemWeapon is ItemWeaponRangeThrow) {
            wI.ItemWeaponCount = ItemDataBase.GetWeaponItemAmmoCountByEquipChance(wI.ItemWeapon, aiNpcCreateEquipInfo.AIEquipChances.ToArray());
          }
        }
      }

      // A zero chance skips the roll. BodyArmorType 0, 1 or 2 selects one of three fixed armor
      // items, and any other value gives none. Armor costs no points.
      if (chanceBodyArmorProbability != 0f && TRandom.Random01() < chanceBodyArmorProbability) {
        if (aiNpcCreateEquipInfo.BodyArmorType == 0)
          wI.ItemBodyArmor = ItemDataBase.GetItemByID<ItemEquipment>(13100);
        else if (aiNpcCreateEquipInfo.BodyArmorType == 1)
          wI.ItemBodyArmor = ItemDataBase.GetItemByID<ItemEquipment>(13101);
        else if (aiNpcCreateEquipInfo.BodyArmorType == 2)
          wI.ItemBodyArmor = ItemDataBase.GetItemByID<ItemEquipment>(13102);
      }

      // Only attackers with a weapon are kept, and after each one the melee and ranged pools drop
      // weapon types that reached their MaxUnits. Without a weapon, the base points are refunded
      // and the loop goes on, skipping the stop check below for that round.
      if (wI.ItemWeapon != null) {
        NpcEquipmentCreateInfos.Add(wI);
        CheckEquipmentsWeaponCount(aiNpcCreateEquipInfo, ref iepsWeaponMelee);
        CheckEquipmentsWeaponCount(aiNpcCreateEquipInfo, ref iepsWeaponRange);
      } else {
        equipmentPoints += COLONIST_TAKE_POINTS;
        continue;
      }

      // Stops once no more than one attacker's base cost remains.
      if (equipmentPoints <= COLONIST_TAKE_POINTS) {
        break;
      }
    }

    // Get aleast one equipment
    if (NpcEquipmentCreateInfos.Count == 0) {
      // Ensures one entry by drawing a weapon with no point limit. ItemWeapon is still null when
      // the chosen pool is empty.
      NpcEquipmentCreateInfo wI;
      wI = new NpcEquipmentCreateInfo();

      // get melee or range weapon
      if (TRandom.Random01() >= chanceMeleeToRangeProbability || iepsWeaponRange.Count == 0) {
        wI.ItemWeapon = TryGetItemEquipmentByAIEquipmentValues(iepsWeaponMelee, int.MaxValue);
      } else {
        wI.ItemWeapon = TryGetItemEquipmentByAIEquipmentValues(iepsWeaponRange, int.MaxValue);
      }

      NpcEquipmentCreateInfos.Add(wI);
    }

    return NpcEquipmentCreateInfos;
  }

  /// <summary>
  /// For each equip chance with a limit (MaxUnits -1 means none), removes weapons of that
  /// AIEquipmentType from the pool once the created attackers carry MaxUnits of that type. The j--
  /// keeps the index on the shifted element.
  /// </summary>
  private static void CheckEquipmentsWeaponCount(AINpcCreateEquipInfo aiNpcCreateEquipInfo, ref List<IEProbabilityInfo> iepsWeapon) {
    for (int i = 0; i < aiNpcCreateEquipInfo.AIEquipChances.Count; i++) {
      if (aiNpcCreateEquipInfo.AIEquipChances[i].MaxUnits == -1) {
        continue;
      }

      for (int j = 0; j < iepsWeapon.Count; j++) {
        if (aiNpcCreateEquipInfo.AIEquipChances[i].AIEquipmentType == iepsWeapon[j].ItemEquipment.PSIAIPlayerEquipment.AIEquipmentType) {
          int count = GetCountOfType(aiNpcCreateEquipInfo.AIEquipChances[i].AIEquipmentType);
          if (count >= aiNpcCreateEquipInfo.AIEquipChances[i].MaxUnits) {
            Log.Writeln("REMOVED " + aiNpcCreateEquipInfo.AIEquipChances[i].AIEquipmentType);
            iepsWeapon.RemoveAt(j--);
          }
        }
      }
    }
  }

  /// <summary>
  /// Counts by each created attacker's main weapon type. Every entry added in the planning loop has
  /// a weapon.
  /// </summary>
  private static int GetCountOfType(EquipmentBase.AIEQUIPMENTTYPE aiEquipmentType) {
    int count = 0;
    foreach (NpcEquipmentCreateInfo NpcEquipmentCreateInfo in NpcEquipmentCreateInfos) {
      if (NpcEquipmentCreateInfo.ItemWeapon.PSIAIPlayerEquipment.AIEquipmentType == aiEquipmentType)
        count++;
    }

    return count;
  }


  /// <summary>
  /// Only weapons whose AIEquipmentValue fits the budget take part, and an empty table returns
  /// null. The weights are reversed with ReverseProbabilities before Calculate.
  /// </summary>
  private static ItemEquipment TryGetItemEquipmentByAIEquipmentValues(List<IEProbabilityInfo> ieProbabilityInfos, int points) {
    TChance.Clear();
    foreach (IEProbabilityInfo info in ieProbabilityInfos) {
      // Check if this one is to strong at 100%
      if (info.ItemEquipment.PSIAIPlayerEquipment.AIEquipmentValue > points)
        continue;

      TChance.AddTProbability(info.ItemEquipment, info.Value);
    }

    // Might be because the points are not enough
    if (TChance.IsEmpty())
      return null;

    TChance.ReverseProbabilities();
    TChance.Calculate();

    ItemEquipment itemEquipment = TChance.GetWithProbability() as ItemEquipment;
    TChance.Clear();
    return itemEquipment;
  }

  /// <summary>
  /// Turns the items' AIEquipmentValueCaluclate into draw weights shaped by a difficulty factor m.
  /// With m = 1 the raw values stay as they are, without being divided by their sum. Otherwise dmp
  /// is 1 − 1/m for m &gt; 1 and 1 − m for m &lt; 1. Values below the average and those at or above
  /// it are shifted in opposite directions, then divided by their new sum.
  /// </summary>
  private static void CreateModifiedEquipmentList(List<IEProbabilityInfo> ieProbabilityInfos, List<ItemEquipment> items) {

    ieProbabilityInfos.Clear();
    float totalValue = 0f;
    foreach (ItemEquipment item in items) {
      ieProbabilityInfos.Add(
        new IEProbabilityInfo() {
          ItemEquipment = item,
          Value = item.PSIAIPlayerEquipment.AIEquipmentValueCaluclate
        }
      );
      totalValue += item.PSIAIPlayerEquipment.AIEquipmentValueCaluclate;
    }

    float difficultyModifierPlus = TRandom.Range(AIDifficultyManager.DIFF_MODIFIER_AIEQUIPMENT_WEAPONS);
    // if plus / minus not set, return. because it makes no difference
    if (difficultyModifierPlus == 1f)
      return;


    float average = totalValue / ieProbabilityInfos.Count;

    // Example with values 10 and 30 (total 40, average 20). With m = 2, dmp is 0.5: the lower
    // value becomes 10 + 30 × 0.5 = 25 and the higher 30 − 15 = 15, normalized to 0.625 and 0.375.
    // With m = 0.5, the lower becomes 5 and the higher 30 + 10 × 0.5 = 35, normalized to 0.125 and
    // 0.875.
    bool plus = difficultyModifierPlus > 1f;
    float dmp = plus ? 1f / difficultyModifierPlus : difficultyModifierPlus;
    dmp = 1f - dmp;

    // Adjust probability values to the difficultlevel, so the weaker weapons items
    // will get more probabilty, and the stronger weapons items will get less
    // probabilty
    for (int i = 0; i < ieProbabilityInfos.Count; i++) {
      if (plus) {
        if (ieProbabilityInfos[i].Value < average) { // weaker resource
          float missingPercentage = totalValue - ieProbabilityInfos[i].Value;
          ieProbabilityInfos[i].Value = ieProbabilityInfos[i].Value + (missingPercentage * dmp);
        } else { // stronger resource 
          float tooMuch = ieProbabilityInfos[i].Value;
          ieProbabilityInfos[i].Value = ieProbabilityInfos[i].Value - (tooMuch * dmp);
        }
      } else {
        if (ieProbabilityInfos[i].Value < average) { // weaker resource
          float tooMuch = ieProbabilityInfos[i].Value;
          ieProbabilityInfos[i].Value = ieProbabilityInfos[i].Value - (tooMuch * dmp);
        } else { // stronger resource 
          float missingPercentage = totalValue - ieProbabilityInfos[i].Value;
          ieProbabilityInfos[i].Value = ieProbabilityInfos[i].Value + (missingPercentage * dmp);
        }
      }
    }

    // Finally adjust them back to 100% percent again
    float totalValueNew = 0f;
    for (int i = 0; i < ieProbabilityInfos.Count; i++) {
      totalValueNew += ieProbabilityInfos[i].Value;
    }

    // After this, the weights sum to 1.
    for (int i = 0; i < ieProbabilityInfos.Count; i++) {
      ieProbabilityInfos[i].Value = ieProbabilityInfos[i].Value / totalValueNew;
    }
  }

  /// <summary>
  /// Equips a planned kit on a spawned NPC. A weaponCount of 0 is treated as 1, and ammo is
  /// equipped only when its unit is neither null nor zero. The block item and body armor are also
  /// equipped through EquipWeapon, each as a single unit.
  /// </summary>
  public static void CreateWeaponRangeForNpc(Npc npc, long timeStamp, ItemResource itemWeapon, ItemResource itemBlock, ItemResource itemAmmo, ItemEquipment itemBodyArmor, int weaponCount, int ammoUnits) {
    if (itemWeapon != null) {
      ItemUnitResource itemWeaponUnit = ItemUnitResource.NewItemUnitResource(itemWeapon, weaponCount == 0 ? 1 : weaponCount);
      ItemFunctions.LinkReleationType(ref itemWeaponUnit, ItemFunctions.ITEM_RELATEDCONTROLLER_TYPE.CREATURE, npc);
      npc.NpcItemUseController.EquipWeapon(itemWeaponUnit, timeStamp);
    }
    if (itemBlock != null) {
      ItemUnitResource itemBlockUnit = ItemUnitResource.NewItemUnitResource(itemBlock, 1);
      ItemFunctions.LinkReleationType(ref itemBlockUnit, ItemFunctions.ITEM_RELATEDCONTROLLER_TYPE.CREATURE, npc);
      npc.NpcItemUseController.EquipWeapon(itemBlockUnit, timeStamp);
    }
    if (itemAmmo != null) {
      ItemUnitResource itemAmmoUnit = ItemUnitResource.NewItemUnitResource(itemAmmo, ammoUnits);
      if (!itemAmmoUnit.IsNullOrZero())
        npc.NpcItemUseController.EquipAmmo(itemAmmoUnit, timeStamp);
    }
    if (itemBodyArmor != null) {
      ItemUnitResource itemBodyArmorUnit = ItemUnitResource.NewItemUnitResource(itemBodyArmor, 1);
      npc.NpcItemUseController.EquipWeapon(itemBodyArmorUnit, timeStamp);
    }
  }
  #endregion

  #region Create StatusEffects / StatusModifiers
  /// <summary>
  /// Each entry is rolled on its own with GetRandomCheck01, so any number of the listed status
  /// effects can apply.
  /// </summary>
  public static void CreateSEsForNpc(Npc npc, AINpcCreateSEChanceInfo a, long timeStamp) {
    foreach (AINpcCreateSEChanceInfo.AINpcCreateSEChance q in a.AINpcCreateSEChances) {
      if (!TRandom.GetRandomCheck01(q.Probability))
        continue;
      StatusManager.TryADDSEOnStart(npc.NpcStatusController, q, timeStamp);
    }
  }

  /// <summary>
  /// Adds each listed ID as a temporary mood modifier on the NPC itself, with cause type NULL and
  /// cause -1. The ID is passed in two argument positions.
  /// </summary>
  public static void CreateSMsTemporaryForNpc(Npc npc, List<int> sms, long timeStamp) {
    for (int ii = 0; ii < sms.Count; ii++) {
      MoodManager.NTAddSMTemporarySelfWithID(npc.NpcStatusController,
        sms[ii], sms[ii], timeStamp, SMBase.CAUSEOBJECTTYPE.NULL, -1, int.MinValue);
    }
  }
  /// <summary>
  /// Counterpart of CreateSMsTemporaryForNpc; removes each listed modifier by ID.
  /// </summary>
  public static void RemoveSMsTemporaryForNpc(Npc npc, List<int> sms, long timeStamp) {
    for (int ii = 0; ii < sms.Count; ii++) {
      MoodManager.TryRemoveSMSelf(npc.NpcStatusController, sms[ii]);
    }
  }
  #endregion

  #region Schedules
  /// <summary>
  /// Looks up the schedule table by key, then copies it the same way as the overload below.
  /// </summary>
  public static void CreateSchedulesForNpcFromTrait(Npc npc, string key) {
    AINpcCreateScheduleInfo nncsi = AINpcCreateManager.GetAINpcCreateScheduleInfo(key);
    if (npc.NpcAttributeController.HasTrait(NpcTraitManager.TRAIT_TYPE.NIGHTWORKER)) {
      for (int ii = 0; ii < npc.NpcStatusController.StatusScheduleController.HourTypes.Count && ii < nncsi.SchedulesNW.Count; ii++) {
        npc.NpcStatusController.StatusScheduleController.HourTypes[ii] = (StatusScheduleController.HOUR_TYPE)(int)nncsi.SchedulesNW[ii];
      }
    } else {
      for (int ii = 0; ii < npc.NpcStatusController.StatusScheduleController.HourTypes.Count && ii < nncsi.Schedules.Count; ii++) {
        npc.NpcStatusController.StatusScheduleController.HourTypes[ii] = (StatusScheduleController.HOUR_TYPE)(int)nncsi.Schedules[ii];
      }
    }
  }
  /// <summary>
  /// Night workers get SchedulesNW and everyone else gets Schedules. Entries are copied hour by
  /// hour up to the shorter of the two lists, so hours past the table's end keep their previous
  /// type. Each entry is cast through int to HOUR_TYPE.
  /// </summary>
  public static void CreateSchedulesForNpcFromTrait(Npc npc, AINpcCreateScheduleInfo nncsi) {
    if (npc.NpcAttributeController.HasTrait(NpcTraitManager.TRAIT_TYPE.NIGHTWORKER)) {
      for (int ii = 0; ii < npc.NpcStatusController.StatusScheduleController.HourTypes.Count && ii < nncsi.SchedulesNW.Count; ii++) {
        npc.NpcStatusController.StatusScheduleController.HourTypes[ii] = (StatusScheduleController.HOUR_TYPE)(int)nncsi.SchedulesNW[ii];
      }
    } else {
      for (int ii = 0; ii < npc.NpcStatusController.StatusScheduleController.HourTypes.Count && ii < nncsi.Schedules.Count; ii++) {
        npc.NpcStatusController.StatusScheduleController.HourTypes[ii] = (StatusScheduleController.HOUR_TYPE)(int)nncsi.Schedules[ii];
      }
    }
  }
  #endregion

  #region SupplyBag
  /// <summary>
  /// Copies the table's food, drink and animal feed units, consume values and consume times onto
  /// the NPC's supply bag, plus the drink's status effect ID.
  /// </summary>
  public static void CreateSupplyBagForNpc(Npc npc, AINpcCreateSupplyBagInfo a) {
    npc.NpcItemUseController.SupplyBagController.UnitsFood = a.UnitsFood;
    npc.NpcItemUseController.SupplyBagController.ConsumeValueFood = a.ConsumeValueFood;
    npc.NpcItemUseController.SupplyBagController.ConsumeTimeFood = a.ConsumeTimeFood;
    npc.NpcItemUseController.SupplyBagController.UnitsDrink = a.UnitsDrink;
    npc.NpcItemUseController.SupplyBagController.ConsumeValueDrink = a.ConsumeValueDrink;
    npc.NpcItemUseController.SupplyBagController.ConsumeTimeDrink = a.ConsumeTimeDrink;
    npc.NpcItemUseController.SupplyBagController.ItemSEIDDrink = a.ItemSEIDDrink;
    npc.NpcItemUseController.SupplyBagController.UnitsAnimalFeed = a.UnitsAnimalFeed;
    npc.NpcItemUseController.SupplyBagController.ConsumeValueAnimalFeed = a.ConsumeValueAnimalFeed;
    npc.NpcItemUseController.SupplyBagController.ConsumeTimeAnimalFeed = a.ConsumeTimeAnimalFeed;
  }
  #endregion
  #endregion
}
