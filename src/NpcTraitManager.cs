/*
 * Holds the static catalogue of NPC traits and their conflict pairs, and turns an NPC's traits
 * into game effects. Loaders fill the catalogue and conflict lists at startup, and lookups read
 * them. Game events call public entry points: meals, kills, equipment changes, science progress,
 * weather changes, room changes, medicine changes and world creation. Most effect methods first
 * clear the status modifiers of one category for a trait on the NPC's trait controller, then add
 * the modifiers that fit the current state, so calling them again recomputes the result. Several
 * query methods return one shared static list that the next call clears and refills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class NpcTraitManager
{
    /// <summary>
    /// Marker ID for the empty trait; both conflict checks treat a pair where both traits carry
    /// this ID as never conflicting.
    /// </summary>
    public static int TRAIT_ID_NULL = -1;
    /// <summary>
    /// Stays null until LoadTraitInfo receives a trait of type CANNIBAL; a later CANNIBAL trait
    /// replaces the earlier one.
    /// </summary>
    public static NpcTraitInfo TRAIT_CANNIBAL = null;

    /// <summary>
    /// Main catalogue keyed by trait ID; most lookups and per-ID checks read this dictionary.
    /// </summary>
    public static Dictionary<int, NpcTraitInfo> NpcTraitInfos = new Dictionary<int, NpcTraitInfo>();
    /// <summary>
    /// Pairs loaded by LoadTraitConflictInfo and read by IsNpcTraitInfoInConflictWith; the pair
    /// order does not matter when checking.
    /// </summary>
    public static List<NpcTraitConflictInfo> NpcTraitConflictInfos = new List<NpcTraitConflictInfo>();
    /// <summary>
    /// Second, separate set of pairs used only by IsNpcTraitInfoInConflictWithRS.
    /// </summary>
    public static List<NpcTraitConflictInfo> NpcTraitConflictInfosRS = new List<NpcTraitConflictInfo>();
    /// <summary>
    /// The same traits as NpcTraitInfos, kept ordered by SortIndex after every load.
    /// </summary>
    public static List<NpcTraitInfo> NpcTraitInfosSorted = new List<NpcTraitInfo>();

    /// <summary>
    /// Parses the key case-insensitively by upper-casing it first, so "vegetarian" gives
    /// VEGETARIAN. Every parse failure returns NULL instead of throwing, including a null key
    /// (ToUpperInvariant throws inside the try) and an empty or unknown name. Enum.Parse also
    /// accepts numeric strings, so "3" yields CANNIBAL.
    /// </summary>
    public static TRAIT_TYPE GetTraitTypeOfKey(string key)
    {
        try
        {
            TRAIT_TYPE res = (TRAIT_TYPE)Enum.Parse(typeof(TRAIT_TYPE), key.ToUpperInvariant());
            return res;
        }
        catch
        {
            return TRAIT_TYPE.NULL;
        }
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate ID before the sorted list is touched, so the two
    /// collections stay in step. The list is re-sorted on every load. List.Sort is not stable, so
    /// traits with equal SortIndex may end up in any relative order.
    /// </summary>
    public static void LoadTraitInfo(NpcTraitInfo n)
    {
        NpcTraitInfos.Add(n.ID, n);
        NpcTraitInfosSorted.Add(n);
        NpcTraitInfosSorted.Sort((NpcTraitInfo x, NpcTraitInfo y) => { return x.SortIndex.CompareTo(y.SortIndex); });

        if (n.TraitType == TRAIT_TYPE.CANNIBAL)
            TRAIT_CANNIBAL = n;
    }

    /// <summary>
    /// Both keys must name traits already loaded through LoadTraitInfo. A pair with an unknown key
    /// is silently dropped, and repeated pairs are stored again without a duplicate check.
    /// </summary>
    public static void LoadTraitConflictInfo(string key0, string key1)
    {
        NpcTraitInfo t0 = GetNpcTraitInfoByKey(key0);
        NpcTraitInfo t1 = GetNpcTraitInfoByKey(key1);
        if (t0 == null || t1 == null)
            return;

        NpcTraitConflictInfo n = new NpcTraitConflictInfo()
        {
            NpcTradeInfoConflict0 = t0,
            NpcTradeInfoConflict1 = t1
        };

        NpcTraitConflictInfos.Add(n);
    }

    /// <summary>
    /// Same as LoadTraitConflictInfo, but it fills the separate RS list.
    /// </summary>
    public static void LoadTraitConflictInfoRS(string key0, string key1)
    {
        NpcTraitInfo t0 = GetNpcTraitInfoByKey(key0);
        NpcTraitInfo t1 = GetNpcTraitInfoByKey(key1);

        if (t0 == null || t1 == null)
            return;

        NpcTraitConflictInfo n = new NpcTraitConflictInfo()
        {
            NpcTradeInfoConflict0 = t0,
            NpcTradeInfoConflict1 = t1
        };

        NpcTraitConflictInfosRS.Add(n);
    }

    public static NpcTraitInfo GetNpcTraitInfoNull(string key)
    {
        return NpcTraitInfos[-1];
    }

    /// <summary>
    /// Linear scan with case-sensitive string equality; returns the first match in dictionary
    /// enumeration order, or null if no trait has this key.
    /// </summary>
    public static NpcTraitInfo GetNpcTraitInfoByKey(string key)
    {
        foreach (KeyValuePair<int, NpcTraitInfo> kv in NpcTraitInfos)
        {
            if (kv.Value.Key == key)
            {
                return kv.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Safe lookup that returns null for an unknown ID, unlike GetNameOfTrait, which uses the
    /// indexer and throws.
    /// </summary>
    public static NpcTraitInfo GetNpcTraitInfoByID(int id)
    {
        if (NpcTraitInfos.ContainsKey(id))
            return NpcTraitInfos[id];

        return null;
    }

    /// <summary>
    /// An unknown ID gives false rather than an exception.
    /// </summary>
    public static bool IsTraitOfType(int id, TRAIT_TYPE type)
    {
        if (NpcTraitInfos.ContainsKey(id))
            return NpcTraitInfos[id].TraitType == type;

        return false;
    }

    /// <summary>
    /// Returns the first trait found with this type in dictionary enumeration order, or null; if
    /// several traits share a type, which one is returned is not fixed.
    /// </summary>
    public static NpcTraitInfo GetNpcTraitInfoByType(TRAIT_TYPE type)
    {
        foreach (KeyValuePair<int, NpcTraitInfo> kv in NpcTraitInfos)
        {
            if (kv.Value.TraitType == type)
            {
                return kv.Value;
            }
        }

        return null;
    }


    /// <summary>
    /// A trait conflicts with itself, so the same trait counts as a conflict when compared to
    /// itself. The both-empty check runs first, so two empty traits are reported as not conflicting
    /// even when they are the same object. Otherwise every stored pair is checked in both orders.
    /// </summary>
    public static bool IsNpcTraitInfoInConflictWith(NpcTraitInfo n0, NpcTraitInfo n1)
    {
        if (n0.ID == TRAIT_ID_NULL && n1.ID == TRAIT_ID_NULL)
            return false;

        if (n0 == n1)
            return true;

        foreach (NpcTraitConflictInfo o in NpcTraitConflictInfos)
        {
            if (o.NpcTradeInfoConflict0 == n0 && o.NpcTradeInfoConflict1 == n1)
                return true;
            else if (o.NpcTradeInfoConflict0 == n1 && o.NpcTradeInfoConflict1 == n0)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike IsNpcTraitInfoInConflictWith, a trait compared with itself is not a conflict here.
    /// Only the RS pair list is consulted, again in both orders.
    /// </summary>
    public static bool IsNpcTraitInfoInConflictWithRS(NpcTraitInfo n0, NpcTraitInfo n1)
    {
        if (n0.ID == TRAIT_ID_NULL && n1.ID == TRAIT_ID_NULL)
            return false;

        if (n0 == n1)
            return false;

        foreach (NpcTraitConflictInfo o in NpcTraitConflictInfosRS)
        {
            if (o.NpcTradeInfoConflict0 == n0 && o.NpcTradeInfoConflict1 == n1)
                return true;
            else if (o.NpcTradeInfoConflict0 == n1 && o.NpcTradeInfoConflict1 == n0)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Steps through enum values by their numeric value and wraps, skipping NULL (0). With 26
    /// values (NULL through ATHLETIC = 25), going back from VEGETARIAN (1) gives 0, which wraps to
    /// 25 (ATHLETIC). Going forward from ATHLETIC gives 26, which wraps to 1. This relies on the
    /// enum values running without gaps from 0.
    /// </summary>
    public static TRAIT_TYPE GetPrevNextTrait(TRAIT_TYPE currentTraitType, bool direction)
    {
        Array AllTraitTypes = Enum.GetValues(typeof(TRAIT_TYPE));

        int next = (int)currentTraitType;
        next = next + (direction ? 1 : -1);
        if (next < 1)
            next = AllTraitTypes.Length - 1;
        if (next >= AllTraitTypes.Length)
            next = 1;

        return (TRAIT_TYPE)next;
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unknown ID.
    /// </summary>
    public static string GetNameOfTrait(int id)
    {
        return NpcTraitInfos[id].Title;
    }


    // GAME
    public static bool CheckIfNpcJobSectionIsDisabled(Npc npc, NpcJobManager.NPCJOB_SECTION jobsection)
    {
        // A null NPC counts as having no disabled section; otherwise any single trait that lists
        // the section is enough.
        if (npc == null)
            return false;

        foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
        {
            if (n.DisabledJobSections.Contains(jobsection))
                return true;
        }

        return false;
    }

    /// <summary>
    /// True as soon as any trait of the NPC lists the section as boosted.
    /// </summary>
    public static bool CheckIfNpcJobSectionIsBoost(Npc npc, NpcJobManager.NPCJOB_SECTION jobsection)
    {
        if (npc == null)
            return false;

        foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
        {
            if (n.BoostJobSections.Contains(jobsection))
                return true;
        }

        return false;
    }

    /// <summary>
    /// One shared buffer that is cleared on each call; a returned list is only valid until the next
    /// call. It holds trait IDs.
    /// </summary>
    private static List<int> traitTypesDisableJobSection = new List<int>();
    /// <summary>
    /// Does not check for a null NPC, unlike the Check methods above.
    /// </summary>
    public static List<int> GetTraitTypesDisableJobSection(Npc npc, NpcJobManager.NPCJOB_SECTION jobsection)
    {
        traitTypesDisableJobSection.Clear();
        foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
        {
            if (n.DisabledJobSections.Contains(jobsection))
                traitTypesDisableJobSection.Add(n.ID);
        }

        return traitTypesDisableJobSection;
    }

    /// <summary>
    /// Joins the titles of the matching traits with commas and no spaces, with no trailing comma;
    /// for example, two traits titled A and B give "A,B", and no matches give an empty string.
    /// </summary>
    public static string GetTraitTypesDisableJobSectionString(Npc npc, NpcJobManager.NPCJOB_SECTION jobsection)
    {
        traitTypesDisableJobSection = GetTraitTypesDisableJobSection(npc, jobsection);
        string ret = string.Empty;
        for (int i = 0; i < traitTypesDisableJobSection.Count; i++)
        {
            ret += GetNameOfTrait(traitTypesDisableJobSection[i]) + (i == traitTypesDisableJobSection.Count - 1 ? string.Empty : ",");
        }

        return ret;
    }

    // GUI
    public static bool CheckIfSkillTypeIsDisabled(Npc npc, NpcAttributeManager.SKILL_TYPE skillType)
    {
        // A null NPC means nothing is disabled; any single trait that lists the skill disables it.
        if (npc == null)
            return false;

        foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
        {
            if (n.DisabledSkills.Contains(skillType))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Looks up each trait ID in NpcTraitInfos with the indexer, so an unknown ID throws. A skill
    /// disabled by several traits is passed to SCI_AddDisabled once per trait.
    /// </summary>
    public static void CreateAllDisabledSkillsList(NpcInitInfo npcInitInfo)
    {
        foreach (int trait in npcInitInfo.Traits)
        {
            NpcTraitInfo n = NpcTraitManager.NpcTraitInfos[trait];
            foreach (NpcAttributeManager.SKILL_TYPE skillType in n.DisabledSkills)
            {
                NpcCreator.SCI_AddDisabled(skillType);
            }
        }
    }

    /// <summary>
    /// Non-food items and null NPCs are ignored. Only the first diet trait found applies, checked
    /// in this order: MEATEATER, then VEGETARIAN, then CANNIBAL, then the no-diet case. Within one
    /// branch, several of its checks can fire for the same meal.
    /// </summary>
    public static void CheckFoodTraitEffect(Npc npc, Item item, long timeStamp)
    {
        if (npc == null || !(item is ItemFood))
            return;

        ItemFood food = (ItemFood)item;
        // Set only by the negative and human-meat effects. When set, it stops the basic meal-level
        // mood from being added, so the special reaction replaces it.
        bool mealSpecialMoodAdded = false;

        if (npc.NpcAttributeController.HasTrait(TRAIT_TYPE.MEATEATER))
        {
            // Positive diet effects leave the flag false, so the NPC also gets the basic
            // meal-level mood.
            if (ItemFoodManager.IsMealForMeatEaterPositive(food.PSIFood.FoodType))
                MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 200, timeStamp, SMBase.CAUSEOBJECTTYPE.TRAIT, 1);
            if (ItemFoodManager.IsMealForMeatEaterNegative(food.PSIFood.FoodType))
            {
                MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 201, timeStamp, SMBase.CAUSEOBJECTTYPE.TRAIT, 1);
                MoodIndicationManager.TryAddMoodIndicatorToNpc(npc, MoodIndicationManager.MI_TYPE.EATEN_VEGETABLES);
                mealSpecialMoodAdded = true;
            }
            if (ItemFoodManager.IsMealForNotCannibalNegative(food.PSIFood.FoodType))
            {
                MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 108, timeStamp, SMBase.CAUSEOBJECTTYPE.TRAIT, 1);
                MoodIndicationManager.TryAddMoodIndicatorToNpc(npc, MoodIndicationManager.MI_TYPE.EATEN_HUMANMEAT);
                mealSpecialMoodAdded = true;
            }
        }
        else if (npc.NpcAttributeController.HasTrait(TRAIT_TYPE.VEGETARIAN))
        {
            if (ItemFoodManager.IsMealForVegetarianPositive(food.PSIFood.FoodType))
                MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 203, timeStamp, SMBase.CAUSEOBJECTTYPE.TRAIT, 0);
            if (ItemFoodManager.IsMealForVegetarianNegative(food.PSIFood.FoodType))
            {
                MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 202, timeStamp, SMBase.CAUSEOBJECTTYPE.TRAIT, 0);
                MoodIndicationManager.TryAddMoodIndicatorToNpc(npc, MoodIndicationManager.MI_TYPE.EATEN_MEAT);
                mealSpecialMoodAdded = true;
            }
            if (ItemFoodManager.IsMealForNotCannibalNegative(food.PSIFood.FoodType))
            {
                MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 108, timeStamp, SMBase.CAUSEOBJECTTYPE.TRAIT, 0);
                MoodIndicationManager.TryAddMoodIndicatorToNpc(npc, MoodIndicationManager.MI_TYPE.EATEN_HUMANMEAT);
                mealSpecialMoodAdded = true;
            }
        }
        else if (npc.NpcAttributeController.HasTrait(TRAIT_TYPE.CANNIBAL))
        {
            // The cannibal branch never sets the flag, so a cannibal meal also gets the basic
            // meal-level mood. It also restarts the NPC's cannibal timer from this meal's
            // timestamp.
            if (ItemFoodManager.IsMealForCannibalPositive(food.PSIFood.FoodType))
            {
                MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 204, timeStamp, SMBase.CAUSEOBJECTTYPE.TRAIT, 2);
                npc.NpcStatusController.ReInitCannibalTimer(timeStamp);
            }
        }
        else
        {
            // An NPC with none of the three diet traits reacts only to food that counts as
            // positive for cannibals, and this uses the default cause arguments.
            if (ItemFoodManager.IsMealForCannibalPositive(food.PSIFood.FoodType))
            {
                MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 108, timeStamp);
                MoodIndicationManager.TryAddMoodIndicatorToNpc(npc, MoodIndicationManager.MI_TYPE.EATEN_HUMANMEAT);
                mealSpecialMoodAdded = true;
            }
        }


        // add base mood
        if (!mealSpecialMoodAdded)
        {
            TryAddMealLevelEffect(npc, food, timeStamp);
        }
    }

    /// <summary>
    /// Only food levels 1 and 2 add a mood; any other level returned for the food type adds
    /// nothing.
    /// </summary>
    private static void TryAddMealLevelEffect(Npc npc, ItemFood item, long timeStamp)
    {
        int foodLevel = ItemFoodManager.GetFoodLevelOfType(item.PSIFood.FoodType);

        if (foodLevel == 2)
            MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 132, timeStamp);
        else if (foodLevel == 1)
            MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 131, timeStamp);
    }

    // GENERAL MAKE
    public static void InitNpcOnStart(Npc npc, long timeStamp)
    {
        // Weapon and room effects are evaluated once per NPC, and the remaining steps run per
        // trait.
        TryMakeTraitActionOnWeapon(npc, timeStamp);
        TryMakeTraitActionOnRoom(npc, timeStamp);

        foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
        {
            TryResetNpcTraitScienceSinceTimer(npc, n, timeStamp);

            TryMakeTraitActionSchedule(npc, n, timeStamp);

            // Adds each trait's health bonus to MaxHealth without resetting it first, so calling
            // this again on the same NPC adds the bonuses again.
            npc.NpcStatusController.MaxHealth += n.NpcTraitStatusInfo.HealthAdditon;
        }
    }

    /// <summary>
    /// Called once per trait that defines schedules, in the NPC's trait order; traits with a null
    /// or empty schedule list are skipped. The timestamp is not used.
    /// </summary>
    private static void TryMakeTraitActionSchedule(Npc npc, NpcTraitInfo n, long timeStamp)
    {
        if (n.NpcTraitStatusInfo.Schedules == null || n.NpcTraitStatusInfo.Schedules.Count == 0)
            return;

        npc.NpcStatusController.StatusScheduleController.SetHourTypes(n.NpcTraitStatusInfo.Schedules);
    }

    public static void TryMakeTraitSchedulesAfterReAssign(Npc npc, long timeStamp)
    {
        foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
        {
            TryMakeTraitActionSchedule(npc, n, timeStamp);
        }
    }

    /// <summary>
    /// Re-applies every state-driven trait effect to each NPC in NpcManager. After that, medicine
    /// supply moods are recomputed once for each owner found in AIPlayerManager.
    /// </summary>
    public static void MakeNpcActionAfterNewWorldCreated(long timeStamp)
    {
        foreach (Npc npc in NpcManager.Npcs)
        {
            TryMakeTraitActionOnWeapon(npc, timeStamp);
            TryMakeTraitActionDayNight(npc, timeStamp);
            TryMakeTraitActionOnRain(npc, timeStamp);
            TryMakeTraitActionOnRoom(npc, timeStamp);
            TryCheckNpcPetTraitEffect(npc, timeStamp);

            foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
            {
                TryResetNpcTraitScienceSinceTimer(npc, n, timeStamp);
            }
        }

        foreach (KeyValuePair<int, AIPlayer> kv in AIPlayerManager.AIPlayers)
        {
            TryMakeTraitSuppliesActionMedicine(kv.Value.OwnerID, timeStamp);
        }
    }

    /// <summary>
    /// Same as InitNpcOnStart, minus the schedules and the health bonus, so it does not stack
    /// MaxHealth again.
    /// </summary>
    public static void MakeNpcActionAfterReAssign(Npc npc, long timeStamp)
    {
        TryMakeTraitActionOnWeapon(npc, timeStamp);
        TryMakeTraitActionOnRoom(npc, timeStamp);

        foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
        {
            TryResetNpcTraitScienceSinceTimer(npc, n, timeStamp);
        }
    }

    public static void MakeNpcTraitActionOnDieOrSpawn(int ownerID, long timeStamp)
    {
        TryMakeTraitSuppliesActionMedicine(ownerID, timeStamp);
    }

    /// <summary>
    /// Polls each NPC's science timer. The finished flag latches, so the modifiers are added once
    /// per expiry and not again until TryResetNpcTraitScienceSinceTimer clears it.
    /// </summary>
    public static void UpdateNpcTraitManager()
    {
        foreach (Npc npc in NpcManager.Npcs)
        {
            foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
            {
                // The timer and the flag belong to the NPC's trait controller, not to one trait.
                // Once one qualifying trait sets the flag, any later traits of the same NPC see it
                // set and are skipped.
                if (n.NpcTraitScienceInfo.NotResearchedTime != 0 && !npc.NpcAttributeController.NpcTraitController.IsNTTimerExpireScienceFinished &&
                    npc.NpcAttributeController.NpcTraitController.NTTimerExpireScience.IsFinished())
                {
                    npc.NpcAttributeController.NpcTraitController.IsNTTimerExpireScienceFinished = true;
                    // The flag is already set at this point, so an owner with every science field
                    // researched consumes the expiry without adding anything.
                    if (MainManager.ScienceManager.AllScienceFieldsResearched(npc.NTIdentity.OwnerID))
                        continue;

                    foreach (int smid in n.NpcTraitScienceInfo.SMIDsWhenNotResearchedSince)
                    {
                        // Uses the current game time, not a caller's timestamp, as the start of
                        // the modifier.
                        npc.NpcAttributeController.NpcTraitController.TryAddSMWithType(NpcTraitController.TYPE.SCIENCE, n.ID, smid, n.ID, NTTimeManager.NTTimeGame);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Killing an Animal, a same-owner Npc, or another Npc each adds a different list of modifiers
    /// for every trait. Any other kind of creature adds nothing. The ownership check runs before
    /// the generic Npc branch, so own colonists never fall through to the enemy list.
    /// </summary>
    public static void TryMakeTraitActionOnKill(Npc npc, Creature creatureKilled, long timeStamp)
    {
        if (npc == null || creatureKilled == null)
            return;


        if (creatureKilled is Animal)
        {
            foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
            {
                MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 
                    n.NpcTraitInfoKill.SMIDsWhenKillAnimal, timeStamp, SMBase.CAUSEOBJECTTYPE.TRAIT, n.ID);
            }
        }
        else if (creatureKilled is Npc && npc.NTIdentity.OwnerID == creatureKilled.NTIdentity.OwnerID)
        {
            foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
            {
                MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 
                    n.NpcTraitInfoKill.SMIDsWhenKillOwnColonist, timeStamp, SMBase.CAUSEOBJECTTYPE.TRAIT, n.ID);
            }
        }
        else if (creatureKilled is Npc)
        {
            foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
            {
                MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 
                    n.NpcTraitInfoKill.SMIDsWhenKillEnemyColonist, timeStamp, SMBase.CAUSEOBJECTTYPE.TRAIT, n.ID);
            }
        }
    }

    public static void TryMakeTraitActionOnWeapon(Npc npc, long timeStamp)
    {
        // Does nothing while NPCs are being loaded.
        if (npc == null || NTSettings.IS_LOADING_NPCS)
            return;

        foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
        {
            // Clears this trait's weapon modifiers before adding any, so equipping or unequipping
            // a weapon replaces the old state instead of stacking.
            npc.NpcAttributeController.NpcTraitController.RemoveAllSMsOfType(NpcTraitController.TYPE.WEAPONS, n.ID);
            if (!npc.NpcItemUseController.ItemUnitWeapon.IsNull())
            {
                foreach (int ID in n.NpcTraitWeaponInfo.SMIDsWhenArmWeapon)
                {
                    npc.NpcAttributeController.NpcTraitController.TryAddSMWithType(NpcTraitController.TYPE.WEAPONS, n.ID, ID, n.ID, timeStamp);
                }
            }
            else
            {
                foreach (int ID in n.NpcTraitWeaponInfo.SMIDsWhenUnarmWeapon)
                {
                    npc.NpcAttributeController.NpcTraitController.TryAddSMWithType(NpcTraitController.TYPE.WEAPONS, n.ID, ID, n.ID, timeStamp);
                }
            }

            // The fire check is independent of the armed check. A trait can therefore hold one
            // armed or unarmed set and one fire or non-fire set together, all under the WEAPONS
            // type.
            if (npc.NpcItemUseController.IsFireDealingWeaponEquiped())
            {
                foreach (int ID in n.NpcTraitWeaponInfo.SMIDsWhenArmWeaponFire)
                {
                    npc.NpcAttributeController.NpcTraitController.TryAddSMWithType(NpcTraitController.TYPE.WEAPONS, n.ID, ID, n.ID, timeStamp);
                }
            }
            else
            {
                foreach (int ID in n.NpcTraitWeaponInfo.SMIDsWhenUnarmWeaponFire)
                {
                    npc.NpcAttributeController.NpcTraitController.TryAddSMWithType(NpcTraitController.TYPE.WEAPONS, n.ID, ID, n.ID, timeStamp);
                }
            }
        }
    }

    /// <summary>
    /// Only participants marked IsUsed and still resolvable to an Npc are affected.
    /// </summary>
    public static void TryMakeTraitSciencePointAction(SciencePointProgressInfo sciencePointProgressInfo, long timeStamp, bool success)
    {
        foreach (KeyValuePair<int, SciencePointProgressInfo.NpcProgressInfo> kv in sciencePointProgressInfo.NpcProgressInfos)
        {
            if (!kv.Value.IsUsed)
                continue;

            Npc npc = NTIdentityManager.GetObjectAs<Npc>(kv.Value.NpcNTIdentityID);
            if (npc == null)
                continue;

            foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
            {
                // A successful research point counts as research activity for traits with a
                // not-researched time: their science modifiers are removed and their timer
                // restarts.
                if(success && n.NpcTraitScienceInfo.NotResearchedTime != 0)
                {
                    npc.NpcAttributeController.NpcTraitController.RemoveAllSMsOfType(NpcTraitController.TYPE.SCIENCE, n.ID);
                    TryResetNpcTraitScienceSinceTimer(npc, n, timeStamp);
                }

                if (success)
                {
                    foreach (int smid in n.NpcTraitScienceInfo.SMIDsWhenResearchedPoint)
                    {
                        // Point-result modifiers are added with type NULL, so the type-specific
                        // removals in this file do not target them.
                        npc.NpcAttributeController.NpcTraitController.TryAddSMWithType(NpcTraitController.TYPE.NULL, n.ID, smid, n.ID, timeStamp);
                    }
                }
                else
                {
                    foreach (int smid in n.NpcTraitScienceInfo.SMIDsWhenResearchedPointFailed)
                    {
                        npc.NpcAttributeController.NpcTraitController.TryAddSMWithType(NpcTraitController.TYPE.NULL, n.ID, smid, n.ID, timeStamp);
                    }
                }
            }
        }
    }

    /// <summary>
    /// NotResearchedTime is scaled by 1000 into the timer's duration; for example, 90 becomes
    /// 90000. Zero or negative values leave the timer and the flag as they are.
    /// </summary>
    private static void TryResetNpcTraitScienceSinceTimer(Npc npc, NpcTraitInfo n, long timeStamp)
    {
        if (n.NpcTraitScienceInfo.NotResearchedTime > 0f)
        {
            npc.NpcAttributeController.NpcTraitController.NTTimerExpireScience.ReInit(timeStamp, (long)(n.NpcTraitScienceInfo.NotResearchedTime* 1000f));
            npc.NpcAttributeController.NpcTraitController.IsNTTimerExpireScienceFinished = false;
        }
    }

    /// <summary>
    /// Runs for living, non-imprisoned NPCs of the owner. Each trait first gets its technology
    /// modifiers. When every science field is researched, the trait also loses its pending SCIENCE
    /// modifiers and gets its all-researched modifiers.
    /// </summary>
    public static void TryMakeTraitScienceTechnologyAction(int ownerID, long timeStamp)
    {
        List<Npc> npcs = NpcManager.GetAllAliveNpcsOfOwnerExcludeImprisoned(ownerID);
        foreach (Npc npc in npcs)
        {
            foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
            {
                foreach (int smid in n.NpcTraitScienceInfo.SMIDsWhenResearchedTechnology)
                {
                    npc.NpcAttributeController.NpcTraitController.TryAddSMWithType(NpcTraitController.TYPE.NULL, n.ID, smid, n.ID, timeStamp);
                }

                if (MainManager.ScienceManager.AllScienceFieldsResearched(ownerID))
                {
                    npc.NpcAttributeController.NpcTraitController.RemoveAllSMsOfType(NpcTraitController.TYPE.SCIENCE, n.ID);

                    foreach (int smid in n.NpcTraitScienceInfo.SMIDsWhenAllResearched)
                    {
                        npc.NpcAttributeController.NpcTraitController.TryAddSMWithType(NpcTraitController.TYPE.NULL, n.ID, smid, n.ID, timeStamp);
                    }

                }
            }
        }
    }

    /// <summary>
    /// Only ANIMALFRIEND traits are handled. Their animal modifiers are rebuilt from the count of
    /// living, non-null tamed animals.
    /// </summary>
    public static void TryCheckNpcPetTraitEffect(Npc npc, long timeStamp)
    {
        foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
        {
            if (n.TraitType == TRAIT_TYPE.ANIMALFRIEND)
            {
                npc.NpcAttributeController.NpcTraitController.RemoveAllSMsOfType(NpcTraitController.TYPE.ANIMAL, n.ID);
                int tamedAnimalsCount = 0;
                foreach (Animal animal in npc.NpcStatusController.StatusTameController.AnimalsOwn)
                {
                    if(animal != null && animal.AnimalStatusController.IsAlive())
                    {
                        tamedAnimalsCount++;
                    }
                }

                // No living animals adds a single modifier and moves on to the next trait.
                if(tamedAnimalsCount == 0)
                {
                    npc.NpcAttributeController.NpcTraitController.TryAddSMWithType(NpcTraitController.TYPE.ANIMAL, n.ID, 550, n.ID, timeStamp);
                    continue;
                }
                // The modifier is requested once per living animal; for example, three animals
                // make three add calls. Whether they stack depends on TryAddSMWithType.
                for (int i = 0; i < tamedAnimalsCount; i++)
                {
                    npc.NpcAttributeController.NpcTraitController.TryAddSMWithType(NpcTraitController.TYPE.ANIMAL, n.ID, 549, n.ID, timeStamp);
                }
            }
        }
    }

    /// <summary>
    /// Only medicine items trigger a recompute, and only for the given owner.
    /// </summary>
    public static void TryMakeTraitSuppliesAction(Item item, int ownerID, long timeStamp)
    {
        if (!(item is ItemMedicine))
            return;

        TryMakeTraitSuppliesActionMedicine(ownerID, timeStamp);
    }

    private static void TryMakeTraitSuppliesActionMedicine(int ownerID, long timeStamp)
    {
        // The NPC count includes every living, non-imprisoned NPC of the owner, not only those
        // with the medical trait. The medicine total is read once for all of them.
        List<Npc> npcs = NpcManager.GetAllAliveNpcsOfOwnerExcludeImprisoned(ownerID);
        int MedicineCountInZones = TerrainZoneItems.GetCountOfItemTypeSupplyValuesTotal(typeof(ItemMedicine), ownerID);

        foreach (Npc npc in npcs)
        {
            // If several traits want medical supplies, the last one in the NPC's list wins.
            NpcTraitInfo nmed = null;
            foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
            {
                if (n.NpcTraitSuppliesInfo.IsWantMedicalSupplies)
                {
                    nmed = n;
                }
            }

            if (nmed == null)
                continue;

            // define possible SIs
            int requiredMedicineCount = (int)(nmed.NpcTraitSuppliesInfo.ColonistMuliplier * npcs.Count);
            // Example: multiplier 1.5 and 4 NPCs give a required count of 6 after truncation to
            // int; with 10 medicine in zones, the discrepancy is 4.
            int discrepancy = MedicineCountInZones - requiredMedicineCount;
            // Continuing the example, with a default range of 2 and a positive range of 4, the
            // result is (4 - 2) / 4 = 0.5.
            float discrepancyValues = CaluclateSuppliesValues(discrepancy, nmed.NpcTraitSuppliesInfo.RangeNegative,
              nmed.NpcTraitSuppliesInfo.RangeDefault, nmed.NpcTraitSuppliesInfo.RangePositive);

            // every npc has SIs, even it is 0
            npc.NpcAttributeController.NpcTraitController.RemoveAllSMsOfType(NpcTraitController.TYPE.SUPPLY, nmed.ID);

            // Supply modifiers are already removed at this point. An NPC whose group excludes
            // EXELLENTDOCTOR moods therefore ends with no supply modifiers and keeps its old
            // supply counters. This check is made for that type whatever the wanting trait's own
            // type is.
            AINpcGroupBehaviorInfo ab = AINpcCreateManager.GetAINpcGroupBehaviorInfoOfNpc(npc);
            if (ab != null && ab.TraitTypesMoodExcluded.Contains(TRAIT_TYPE.EXELLENTDOCTOR))
                continue;

            npc.NpcAttributeController.NpcTraitController.CurrentMedicalSupplies = MedicineCountInZones;
            npc.NpcAttributeController.NpcTraitController.WantMedicalSupplies = requiredMedicineCount;

            // and add additional if needed
            if (discrepancyValues == 0)
                continue;

            if (discrepancyValues < 0) // negative
            {
                foreach (int smid in nmed.NpcTraitSuppliesInfo.SMIDsNegative)
                {

                    int moodValue = int.MinValue;
                    ItemSMTemporary itemSM = ItemDataBase.GetItemSMByID<ItemSMTemporary>(smid);
                    if (itemSM != null)
                    {
                        // Interpolates between the two mood values using the magnitude of the
                        // negative result. For example, -0.5 with mood values 5 and 15 gives 10.
                        // When no modifier is found for the ID, int.MinValue is passed on instead.
                        moodValue = (int)(itemSM.MoodValues[0] + -discrepancyValues * (itemSM.MoodValues[1] - itemSM.MoodValues[0]));
                    }

                    npc.NpcAttributeController.NpcTraitController.TryAddSMWithType(NpcTraitController.TYPE.SUPPLY, nmed.ID, smid, nmed.ID, timeStamp, moodValue);
                }
            }
            else // positive
            {
                foreach (int smid in nmed.NpcTraitSuppliesInfo.SMIDsPositive)
                {
                    int moodValue = int.MinValue;
                    ItemSMTemporary itemSM = ItemDataBase.GetItemSMByID<ItemSMTemporary>(smid);
                    if (itemSM != null)
                    {
                        // Same interpolation for the positive case; a result of 1 gives exactly
                        // the second mood value.
                        moodValue = (int)(itemSM.MoodValues[0] + discrepancyValues * (itemSM.MoodValues[1] - itemSM.MoodValues[0]));
                    }

                    npc.NpcAttributeController.NpcTraitController.TryAddSMWithType(NpcTraitController.TYPE.SUPPLY, nmed.ID, smid, nmed.ID, timeStamp, moodValue);
                }
            }
        }
    }

    /// <summary>
    /// Maps a discrepancy to a value between -1 and 1. Values from 0 up to dRange map to 0. Below
    /// 0, the shortfall is scaled by nRange; above dRange, the excess is scaled by pRange. Example:
    /// disc -4 with nRange 8 gives -0.5. A zero range makes the float division produce infinity,
    /// which Clamp01 turns into 1, so any excess or shortfall then counts as full strength.
    /// </summary>
    private static float CaluclateSuppliesValues(float disc, float nRange, float dRange, float pRange)
    {
        bool inInDefaultRange = disc >= 0f && disc <= dRange;
        bool lessThanDefaultRange = disc < 0f;

        if (inInDefaultRange)
        {
            return 0f;
        }
        else if (lessThanDefaultRange)
        {
            return -Mathf.Clamp01(-disc / nRange);
        }
        else
        {
            return Mathf.Clamp01((float)(disc - dRange) / pRange);
        }

    }

    /// <summary>
    /// Iterates all NPCs; dead NPCs and NPCs not influenced by day and night are filtered out
    /// inside TryMakeTraitActionDayNight.
    /// </summary>
    public static void RecalculateDayNightChange(long timeStamp)
    {
        List<Npc> npcs = NpcManager.Npcs;
        foreach (Npc npc in npcs)
        {
            TryMakeTraitActionDayNight(npc, timeStamp);
        }
    }

    public static void RecalculateOnRainChange(long timeStamp)
    {
        List<Npc> npcs = NpcManager.Npcs;
        foreach (Npc npc in npcs)
        {
            TryMakeTraitActionOnRain(npc, timeStamp);
        }
    }

    /// <summary>
    /// Only NPCs whose trait controller reports a day/night influence get an update. They receive
    /// the night or the day speed value from their controller.
    /// </summary>
    private static void TryMakeTraitActionDayNight(Npc npc, long timeStamp)
    {
        if (npc.NpcStatusController.IsDead())
            return;

        if (!npc.NpcAttributeController.NpcTraitController.IsInfluencedDayNight())
            return;

        npc.NpcStatusController.StatusAttributeController.NTSetDayNightAttributes(MainManager.WeatherManager.DayManager.IsNightTime ?
            npc.NpcAttributeController.NpcTraitController.TRAIT_NIGHTTIME_SPEED : npc.NpcAttributeController.NpcTraitController.TRAIT_DAYTIME_SPEED,
            timeStamp);
    }

    /// <summary>
    /// Sets the rain or no-rain speed for influenced NPCs, then rebuilds rain-only modifiers. The
    /// order matters: NPCs without the rain influence return before either step.
    /// </summary>
    private static void TryMakeTraitActionOnRain(Npc npc, long timeStamp)
    {
        if (npc.NpcStatusController.IsDead())
            return;

        if (!npc.NpcAttributeController.NpcTraitController.IsInfluencedonRain())
            return;

        npc.NpcStatusController.StatusAttributeController.NTSetOnRainAttributes(MainManager.WeatherManager.RainManager.IsRaining ?
            npc.NpcAttributeController.NpcTraitController.TRAIT_RAINON_SPEED : npc.NpcAttributeController.NpcTraitController.TRAIT_RAINOFF_SPEED, timeStamp);

        foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
        {
            if (n.NpcTraitDayNightInfo.SMIDsWhenRainTrue.Count != 0)
            {
                // Removal happens whether or not it rains, so when rain stops, the modifiers
                // disappear and nothing is re-added.
                npc.NpcAttributeController.NpcTraitController.RemoveAllSMsOfType(NpcTraitController.TYPE.IS_RAINING, n.ID);
                if (!MainManager.WeatherManager.RainManager.IsRaining)
                    continue;

                foreach (int ID in n.NpcTraitDayNightInfo.SMIDsWhenRainTrue)
                {
                    npc.NpcAttributeController.NpcTraitController.TryAddSMWithType(NpcTraitController.TYPE.IS_RAINING, n.ID, ID, n.ID, timeStamp);
                }
            }
        }
    }

    /// <summary>
    /// Public entry that lets outside callers trigger the private room evaluation.
    /// </summary>
    public static void TryMakeTraitActionOnRoomFromExpectationManager(Npc npc, long timeStamp)
    {
        TryMakeTraitActionOnRoom(npc, timeStamp);
    }

    /// <summary>
    /// For one trait, WantedWindows takes precedence: a trait with a non-zero window wish never
    /// reaches the only-wood check.
    /// </summary>
    private static void TryMakeTraitActionOnRoom(Npc npc, long timeStamp)
    {
        foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
        {
            if (n.NpcTraitRoomInfo.WantedWindows != 0)
            {
                // Clearing comes before the group exclusion check, so a trait excluded for this
                // NPC's group ends with no window modifiers.
                npc.NpcAttributeController.NpcTraitController.RemoveAllSMsOfType(NpcTraitController.TYPE.ROOM_WANTED_WINDOWS, n.ID);

                AINpcGroupBehaviorInfo ab = AINpcCreateManager.GetAINpcGroupBehaviorInfoOfNpc(npc);
                if (ab != null && ab.TraitTypesMoodExcluded.Contains(n.TraitType))
                    continue;

                bool mwindow = false;
                // The NPC's room is the room of its linked bed. With no bed or no room, the wish
                // counts as unmet and the False modifiers are added.
                if (npc.NpcStatusController.BedNpcSlotLinked != null && npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom != null)
                {
                    Room r = npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom;
                    // A room with at least the wanted count satisfies the wish; for example,
                    // wanting 2 windows with 3 in the room is met.
                    if (r.TotalRoomInfo.TotalWindows >= n.NpcTraitRoomInfo.WantedWindows)
                    {
                        mwindow = true;
                    }
                }

                if (mwindow)
                {
                    foreach (int ID in n.NpcTraitRoomInfo.SMIDsWhenWantedWindowsTrue)
                    {
                        npc.NpcAttributeController.NpcTraitController.TryAddSMWithType(NpcTraitController.TYPE.ROOM_WANTED_WINDOWS, n.ID, ID, n.ID, timeStamp);
                    }
                }
                else
                {
                    foreach (int ID in n.NpcTraitRoomInfo.SMIDsWhenWantedWindowsFalse)
                    {
                        npc.NpcAttributeController.NpcTraitController.TryAddSMWithType(NpcTraitController.TYPE.ROOM_WANTED_WINDOWS, n.ID, ID, n.ID, timeStamp);
                    }
                }
            }
            else if (n.NpcTraitRoomInfo.IsOnlyWood)
            {
                // Same clear-then-exclusion order as the window case, for the only-wood type.
                npc.NpcAttributeController.NpcTraitController.RemoveAllSMsOfType(NpcTraitController.TYPE.ROOM_ONLYWOOD, n.ID);

                AINpcGroupBehaviorInfo ab = AINpcCreateManager.GetAINpcGroupBehaviorInfoOfNpc(npc);
                if (ab != null && ab.TraitTypesMoodExcluded.Contains(n.TraitType))
                    continue;

                bool onlywood = false;
                if (npc.NpcStatusController.BedNpcSlotLinked != null && npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom != null)
                {
                    Room r = npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom;
                    onlywood = Room.RoomTotalInfo.IsOnlyWood(r.TotalRoomInfo);
                }

                if (onlywood)
                {
                    foreach (int ID in n.NpcTraitRoomInfo.SMIDsOnlyWoodTrue)
                    {
                        npc.NpcAttributeController.NpcTraitController.TryAddSMWithType(NpcTraitController.TYPE.ROOM_ONLYWOOD, n.ID, ID, n.ID, timeStamp);
                    }
                }
                else
                {
                    foreach (int ID in n.NpcTraitRoomInfo.SMIDsOnlyWoodFalse)
                    {
                        npc.NpcAttributeController.NpcTraitController.TryAddSMWithType(NpcTraitController.TYPE.ROOM_ONLYWOOD, n.ID, ID, n.ID, timeStamp);
                    }
                }
            }
        }
    }

    // GUI related

    public static int GetRoomWantedWindows(Npc npc)
    {
        int ret = 0;
        foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
        {
            ret += n.NpcTraitRoomInfo.WantedWindows;
        }

        return ret;
    }

    public static int GetRoomCurrentWindows(Npc npc)
    {
        // Reports 0 when the NPC has no linked bed or the bed has no room.
        if (npc.NpcStatusController.BedNpcSlotLinked != null && npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom != null)
        {
            Room r = npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom;
            return r.TotalRoomInfo.TotalWindows;
        }

        return 0;
    }

    public static string GetNamePacifist()
    {
        return GetNameOfTrait(3);
    }

    public static bool CheckTraitPacifist(Npc npc)
    {
        if (npc == null)
            return false;

        return npc.NpcAttributeController.HasTrait(TRAIT_TYPE.PACIFIST);
    }

    /// <summary>
    /// Trait IDs missing from the catalogue are skipped instead of throwing.
    /// </summary>
    public static bool CheckTraitsDisablingSkills(NpcAttributeManager.SKILL_TYPE skillType, List<int> traitIDs)
    {
        foreach(int id in traitIDs)
        {
            if (NpcTraitInfos.ContainsKey(id) && NpcTraitInfos[id].DisabledSkills.Contains(skillType))
                return true;
        }

        return false;
    }

    public static bool CheckTraitDisablingSkills(int id)
    {
        return (NpcTraitInfos.ContainsKey(id) && NpcTraitInfos[id].DisabledSkills.Count != 0);
    }

    public static string GetNameKiller()
    {
        return GetNameOfTrait(4);
    }

    public static bool CheckTraitKiller(Npc npc)
    {
        if (npc == null)
            return false;

        return npc.NpcAttributeController.HasTrait(TRAIT_TYPE.KILLER);
    }

    /// <summary>
    /// Starts at 1 and adds each trait's modifier; for example, 0.2 and -0.1 give 1.1. A null NPC
    /// gets the neutral 1.
    /// </summary>
    public static float GetMoodInfluenceUp(Npc npc)
    {
        if (npc == null)
            return 1f;

        float f = 1f;
        foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
        {
            f += n.NpcTraitMoodInfo.MoodInfluenceModifierUp;
        }

        return f;
    }

    /// <summary>
    /// Same additive rule as GetMoodInfluenceUp, using the down modifiers.
    /// </summary>
    public static float GetMoodInfluenceDown(Npc npc)
    {
        if (npc == null)
            return 1f;

        float f = 1f;
        foreach (NpcTraitInfo n in npc.NpcAttributeController.NpcTraitInfos)
        {
            f += n.NpcTraitMoodInfo.MoodInfluenceModifierDown;
        }

        return f;
    }

    /// <summary>
    /// Result buffer shared by the four room-influence queries below. Every call clears it, so a
    /// list returned by one call is emptied or changed by the next call to any of them.
    /// </summary>
    public static List<NpcTraitInfo> npcTraitInfosInfluenced = new List<NpcTraitInfo>();
    /// <summary>
    /// A trait is kept only when both the expectation and the trait concern the same aspect, either
    /// size or beauty; a trait with only a size wish does not match a beauty-only expectation.
    /// </summary>
    public static List<NpcTraitInfo> IsInfluencedByAnyTrait(NpcExpectationInfoContainer ne, List<NpcTraitInfo> ns)
    {
        npcTraitInfosInfluenced.Clear();

        if (ns == null)
            return npcTraitInfosInfluenced;

        foreach (NpcTraitInfo n in ns)
        {
            if ((ne.NpcExpectationInfo.NpcExpectationRoomInfo.WantedSize != 0 && n.NpcTraitRoomInfo.WantedSize != 0) ||
               (ne.NpcExpectationInfo.NpcExpectationRoomInfo.WantedBeautyFactor != 0f && n.NpcTraitRoomInfo.WantedBeautyFactor != 0))
            {
                npcTraitInfosInfluenced.Add(n);
            }
        }

        return npcTraitInfosInfluenced;
    }

    /// <summary>
    /// Keeps traits with any size or beauty wish, regardless of an expectation.
    /// </summary>
    public static List<NpcTraitInfo> IsRoomInfluencedByTrait(List<NpcTraitInfo> ns)
    {
        npcTraitInfosInfluenced.Clear();

        if (ns == null)
            return npcTraitInfosInfluenced;

        foreach (NpcTraitInfo n in ns)
        {
            if (n.NpcTraitRoomInfo.WantedSize != 0 || n.NpcTraitRoomInfo.WantedBeautyFactor != 0)
            {
                npcTraitInfosInfluenced.Add(n);
            }
        }

        return npcTraitInfosInfluenced;
    }
    public static List<NpcTraitInfo> IsRoomSizeInfluencedByTrait(List<NpcTraitInfo> ns)
    {
        npcTraitInfosInfluenced.Clear();

        if (ns == null)
            return npcTraitInfosInfluenced;

        foreach (NpcTraitInfo n in ns)
        {
            if (n.NpcTraitRoomInfo.WantedSize != 0)
                npcTraitInfosInfluenced.Add(n);
        }

        return npcTraitInfosInfluenced;
    }
    /// <summary>
    /// Sums the size wishes of the given traits; a null list gives 0.
    /// </summary>
    public static int GetRoomSizeInfluencedValue(List<NpcTraitInfo> ns)
    {
        int ret = 0;

        if (ns == null) return 0;

        foreach (NpcTraitInfo n in ns)
            ret += n.NpcTraitRoomInfo.WantedSize;

        return ret;
    }

    public static List<NpcTraitInfo> IsRoomBeautyInfluencedByTrait(List<NpcTraitInfo> ns)
    {
        npcTraitInfosInfluenced.Clear();

        if (ns == null)
            return npcTraitInfosInfluenced;

        foreach (NpcTraitInfo n in ns)
        {
            if (n.NpcTraitRoomInfo.WantedBeautyFactor != 0)
                npcTraitInfosInfluenced.Add(n);
        }

        return npcTraitInfosInfluenced;
    }

    /// <summary>
    /// Sums the beauty wishes of the given traits; a null list gives 0.
    /// </summary>
    public static float GetRoomBeautyInfluencedValue(List<NpcTraitInfo> ns)
    {
        float ret = 0f;

        if (ns == null) return 0f;

        foreach (NpcTraitInfo n in ns)
            ret += n.NpcTraitRoomInfo.WantedBeautyFactor;

        return ret;
    }

    /// <summary>
    /// Fills the placeholders in the trait text with its modifiers shown as whole percentages;
    /// traits of any other type return the text unchanged.
    /// </summary>
    public static string CreateNpcTraitInfoPoints(string text, NpcTraitInfo n)
    {
        if(n.TraitType == TRAIT_TYPE.SHORTSIGHTED)
        {
            // Multiplying by 100 and casting truncates toward zero; for example, 0.5 becomes "50%"
            // and 0.25 becomes "+25%" after the sign is added.
            int viewRangeWithout = (int)(n.NpcTraitStatusInfo.ViewRangeModifierWithoutGlasses * 100);
            int viewRangeWith = (int)(n.NpcTraitStatusInfo.ViewRangeModifierWithGlasses * 100);
            string s0 = viewRangeWithout + "%";
            string s1 =  "+" + viewRangeWith + "%";
            // The values are passed in this order: without glasses, then with glasses.
            text = LanguageManager.ReplaceValues(text, new string[] { s0, s1 });

        }
        else if(n.TraitType == TRAIT_TYPE.PRISONEXPERIENCE)
        {
            int intGuard = (int)(n.NpcPrisonerInfo.PrisonGuardInteractionModifier * 100);
            int intPrisoner = (int)(n.NpcPrisonerInfo.PrisonerInteractionModifier * 100);
            int breakOut = (int)(n.NpcPrisonerInfo.PrisonBreakOutModifer * 100);
            string s0 = "+"+ intGuard + "%";
            string s1 = intPrisoner + "%";
            string s2 = "+"+breakOut + "%";
            // Three values are passed in this order: guard interaction, prisoner interaction, then
            // break-out.
            text = LanguageManager.ReplaceValues(text, new string[] { s0, s1, s2 });
        }
        return text;
    }

    /// <summary>
    /// GetPrevNextTrait depends on these values running from 0 with no gaps, and GetTraitTypeOfKey
    /// matches trait keys against these names, so renaming or reordering members changes both.
    /// </summary>
    public enum TRAIT_TYPE
    {
        NULL,
        VEGETARIAN,
        MEATEATER,
        CANNIBAL,
        PACIFIST,
        KILLER,
        WEAPONFANATICS,
        EXELLENTDOCTOR, // 7
        EXELLENTSCIENTIST,
        ARCHITECT,
        FARMER,
        NIGHTWORKER,
        STRONG,
        WEAK,
        NOEMPATHY,
        VERYEMOTIONAL, // 15
        CHARISMATIC,
        FORESTFRIEND,
        RAINFRIEND,
        LOVABLE,
        ARGUMENTATIVE,
        SHORTSIGHTED,
        PRISONEXPERIENCE,
        ANIMALFRIEND, // 23
        PYROTECHNICIAN,
        ATHLETIC, // 25
    }
}
