/*
 * Keeps one attribute modifier per cause (immobilization, bed healing, injuries, starving, sleep
 * deprivation, senility, build components and two traits) for the creature behind a
 * CreatureStatusController. Init must run first: it stores the controller and registers every
 * modifier with NpcAttributeManager. After that, each setter writes a modifier's Value and asks
 * the manager to recalculate the creature's attributes, passing a timestamp. Poisoning modifiers
 * are built per item ID, on demand, inside a dictionary of nested controllers. Save and Load copy
 * every Value and rebuild those poisoning controllers.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// StatusAttributeController receives a NTS Package with new Info to change CreatureAttributes.
/// </summary>
public class StatusAttributeController
{
    /// <summary>
    /// Only copied to and from the save object in this class; nothing here reads it otherwise.
    /// </summary>
    public int LastStateRunSpeedInjuries;
    public int LastStateWorkSpeedInjuries;

    /// <summary>
    /// ReCaluclateSeInjuryHurtFactor divides this by max health and clamps it to 0..1; it is saved
    /// and loaded as-is.
    /// </summary>
    public float SEInjuryHurtFactor;

    public float DiesIn = -1;

    /// <summary>
    /// Set in Init. Every method below casts its ReferencedObject to Creature, so calling anything
    /// before Init throws a NullReferenceException.
    /// </summary>
    public CreatureStatusController StatusController;

    //RunSpeed - Immobilized
    NpcAttributeInfo NIARunSpeedImmobilized = new NpcAttributeInfo()
    {
        AttrType = NpcAttributeManager.ATT_MOD.RUN_SPEED_GENERAL,
        AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.IMMOBILIZED
    };
    //WorkSpeed - Immobilized
    NpcAttributeInfo NIAWorkSpeedImmobilized = new NpcAttributeInfo()
    {
        AttrType = NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL,
        AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.IMMOBILIZED
    };
    //HealingFactor - Bed
    NpcAttributeInfo NIAHealingaFactor = new NpcAttributeInfo()
    {
        AttrType = NpcAttributeManager.ATT_MOD.HEALING_FACTOR,
        AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.BED
    };
    //RunSpeed - Injuries
    NpcAttributeInfo NIARunSpeedInjuries = new NpcAttributeInfo()
    {
        AttrType = NpcAttributeManager.ATT_MOD.RUN_SPEED_GENERAL,
        AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.INJURIES
    };
    //WorkSpeed - Injuries
    NpcAttributeInfo NIAWorkSpeedInjuries = new NpcAttributeInfo()
    {
        AttrType = NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL,
        AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.INJURIES
    };
    //WorkSpeed - Starving
    NpcAttributeInfo NIAWorkSpeedStarving = new NpcAttributeInfo()
    {
        AttrType = NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL,
        AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.STARVING
    };
    //WorkSpeed - Sleep Deprivation
    NpcAttributeInfo NIAWorkSpeedSleepDevipration = new NpcAttributeInfo()
    {
        AttrType = NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL,
        AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.SLEEP_DEPRIVATION
    };
    //RunSpeed - Senility
    NpcAttributeInfo NIARunSpeedSenility = new NpcAttributeInfo()
    {
        AttrType = NpcAttributeManager.ATT_MOD.RUN_SPEED_GENERAL,
        AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.SENILITY
    };
    //WorkSpeed - Senility
    NpcAttributeInfo NIAWorkSpeedSenility = new NpcAttributeInfo()
    {
        AttrType = NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL,
        AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.SENILITY
    };

    //Effect Type from NpcAttributes (based on SMs)
    public System.Collections.Generic.List<BCMEffectTypeController.BCMEffectTypeInfo> EffectTypeInfos = new System.Collections.Generic.List<BCMEffectTypeController.BCMEffectTypeInfo>();

    /// <summary>
    /// The three component modifiers hold the crafting, cooking and research totals of the build
    /// component the creature uses. All three are 0 when it uses none.
    /// </summary>
    public NpcAttributeInfo NIAComponentCraftSpeed = new NpcAttributeInfo()
    {
        AttrType = NpcAttributeManager.ATT_MOD.CRAFTING_SPEED_GENERAL,
        AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.COMPONENT
    };
    public NpcAttributeInfo NIAComponentCookSpeed = new NpcAttributeInfo()
    {
        AttrType = NpcAttributeManager.ATT_MOD.COOKING_SPEED_GENERAL,
        AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.COMPONENT
    };
    public NpcAttributeInfo NIAComponentResearchSpeed = new NpcAttributeInfo()
    {
        AttrType = NpcAttributeManager.ATT_MOD.SCIENCE_RESEARCH_SPEED_GENERAL,
        AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.COMPONENT
    };
    /// <summary>
    /// The two trait modifiers share AttrType and AttrCause. Only CauseType, set in Init to the
    /// matching trait's ID, tells them apart.
    /// </summary>
    public NpcAttributeInfo NIATraitNightTime = new NpcAttributeInfo()
    {
        AttrType = NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL_WACI,
        AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.TRAIT
    };
    public NpcAttributeInfo NIATraitOnRain = new NpcAttributeInfo()
    {
        AttrType = NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL_WACI,
        AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.TRAIT
    };

    /// <summary>
    /// The cooldown is 5 * 1000 = 5000 ms. This class only saves and loads it.
    /// </summary>
    public NTTimerCoolDown NTTimerUpdateDiseaseAtts = new NTTimerCoolDown(5 * 1000);

    /// <summary>
    /// ChangeRunAndWorkSpeed casts the packet's integer Type to this enum, so member order fixes
    /// the wire values: INJURIES = 0 through POISONING = 4.
    /// </summary>
    public enum CHANGE_TYPE { INJURIES, STARVING, SLEEP_DEPRIVATION, SENILITY, POISONING };

    /// <summary>
    /// Registers all fourteen modifier fields with the creature, using the same timestamp for each.
    /// Poisoning modifiers are not registered here; AttributeSEController.Create adds them later.
    /// </summary>
    public void Init(CreatureStatusController statusController, long timeStamp)
    {
        StatusController = statusController;
        Creature cr = (Creature)statusController.ReferencedObject;

        NpcAttributeManager.AddNpcAttributeInfoWeapon(cr, NIARunSpeedImmobilized, timeStamp);
        NpcAttributeManager.AddNpcAttributeInfoWeapon(cr, NIAWorkSpeedImmobilized, timeStamp);
        NpcAttributeManager.AddNpcAttributeInfoWeapon(cr, NIAHealingaFactor, timeStamp);
        NpcAttributeManager.AddNpcAttributeInfoWeapon(cr, NIARunSpeedInjuries, timeStamp);
        NpcAttributeManager.AddNpcAttributeInfoWeapon(cr, NIAWorkSpeedInjuries, timeStamp);
        NpcAttributeManager.AddNpcAttributeInfoWeapon(cr, NIAWorkSpeedStarving, timeStamp);
        NpcAttributeManager.AddNpcAttributeInfoWeapon(cr, NIAWorkSpeedSleepDevipration, timeStamp);
        NpcAttributeManager.AddNpcAttributeInfoWeapon(cr, NIARunSpeedSenility, timeStamp);
        NpcAttributeManager.AddNpcAttributeInfoWeapon(cr, NIAWorkSpeedSenility, timeStamp);
        NpcAttributeManager.AddNpcAttributeInfoWeapon(cr, NIAComponentCraftSpeed, timeStamp);
        NpcAttributeManager.AddNpcAttributeInfoWeapon(cr, NIAComponentCookSpeed, timeStamp);
        NpcAttributeManager.AddNpcAttributeInfoWeapon(cr, NIAComponentResearchSpeed, timeStamp);
        NpcAttributeManager.AddNpcAttributeInfoWeapon(cr, NIATraitNightTime, timeStamp);
        NpcAttributeManager.AddNpcAttributeInfoWeapon(cr, NIATraitOnRain, timeStamp);

        // The trait IDs are written into CauseType after the two trait modifiers have been passed
        // to AddNpcAttributeInfoWeapon.
        NIATraitNightTime.CauseType = NpcTraitManager.GetNpcTraitInfoByType(NpcTraitManager.TRAIT_TYPE.NIGHTWORKER).ID;
        NIATraitOnRain.CauseType = NpcTraitManager.GetNpcTraitInfoByType(NpcTraitManager.TRAIT_TYPE.RAINFRIEND).ID;
    }

    #region Component Attribute management
    /// <summary>
    /// Clears all three component modifiers and recalculates straight away, even if they were
    /// already 0.
    /// </summary>
    public void SetComponentsAttributesZero(long timeStamp)
    {
        NIAComponentCraftSpeed.Value = 0;
        NIAComponentCookSpeed.Value = 0;
        NIAComponentResearchSpeed.Value = 0;

        NpcAttributeManager.RecalculateNpcAttributeInfos((Creature)StatusController.ReferencedObject, timeStamp);
    }

    /// <summary>
    /// Snapshots the three component values, recomputes them from the component, and returns true
    /// only if at least one changed; only then does it recalculate, stamped with the current game
    /// time. Example: craft 0.2, cook 0, research 0 before, and the component still yields 0.2, 0,
    /// 0, so it returns false and skips the recalculation.
    /// </summary>
    public bool RecheckComponentServer(BuildComponent buildComponent)
    {
        float beforeCraftSpeed = NIAComponentCraftSpeed.Value;
        float beforeCookSpeed = NIAComponentCookSpeed.Value;
        float beforeResearchSpeed = NIAComponentResearchSpeed.Value;

        // A null component means the creature is not using one, so all three bonuses drop to 0.
        if (buildComponent == null)
        {
            NIAComponentCraftSpeed.Value = 0;
            NIAComponentCookSpeed.Value = 0;
            NIAComponentResearchSpeed.Value = 0;
        }
        else
        {
            //Get Effect with Type of COMPONENT_SPEED
            NIAComponentCraftSpeed.Value = buildComponent.BCM.BCMEffectTypeController.GetFullValueOfType(BuildComponent.BC_EFFECT_TYPE.CRAFTSPEED);
            NIAComponentCookSpeed.Value = buildComponent.BCM.BCMEffectTypeController.GetFullValueOfType(BuildComponent.BC_EFFECT_TYPE.COOKSPEED);
            NIAComponentResearchSpeed.Value = buildComponent.BCM.BCMEffectTypeController.GetFullValueOfType(BuildComponent.BC_EFFECT_TYPE.RESEARCHSPEED);
        }

        // Uses exact float equality. Any difference in any of the three values counts as a change.
        if (!(beforeCraftSpeed == NIAComponentCraftSpeed.Value && beforeCookSpeed == NIAComponentCookSpeed.Value && beforeResearchSpeed == NIAComponentResearchSpeed.Value))
        {
            NpcAttributeManager.RecalculateNpcAttributeInfos((Creature)StatusController.ReferencedObject, NTTimeManager.NTTimeGame);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Applies values received in the packet without comparing them to the old ones, and
    /// recalculates with the packet's timestamp rather than local time.
    /// </summary>
    public void NTSetComponentAttributesClient(NTS_SECreatureComponentsAttributesUpdate nts)
    {
        NIAComponentCraftSpeed.Value = nts.CraftSpeed;
        NIAComponentCookSpeed.Value = nts.CookSpeed;
        NIAComponentResearchSpeed.Value = nts.ResearchSpeed;

        NpcAttributeManager.RecalculateNpcAttributeInfos((Creature)StatusController.ReferencedObject, nts.TimeStamp);
    }
    #endregion

    #region NTSTraitDayNight
    /// <summary>
    /// Overwrites the night-worker trait value and recalculates. The rain-friend setter below works
    /// the same way on its own modifier.
    /// </summary>
    public void NTSetDayNightAttributes(float value, long timeStamp)
    {
        NIATraitNightTime.Value = value;
        NpcAttributeManager.RecalculateNpcAttributeInfos((Creature)StatusController.ReferencedObject, timeStamp);
    }
    #endregion
    #region NTSTraitRain
    public void NTSetOnRainAttributes(float value, long timeStamp)
    {
        NIATraitOnRain.Value = value;
        NpcAttributeManager.RecalculateNpcAttributeInfos((Creature)StatusController.ReferencedObject, timeStamp);
    }
    #endregion

    #region NonNetworked Attribute Management
    /// <summary>
    /// Turns the summed HEALING_FACTOR attribute x into 1 / (1 + x). Example: x = 0.25 gives 0.8,
    /// and x = 0 gives 1.
    /// </summary>
    public float GetFinalHealingFactor()
    {
        return 1f / (1f + NpcAttributeManager.GetFinalNpcAttributeInfosValue((Creature)StatusController.ReferencedObject, NpcAttributeManager.ATT_MOD.HEALING_FACTOR));
    }

    /// <summary>
    /// Rescales the stored value in place and does not reset it first, so each call divides the
    /// current value again. Example: 30 with maxHealth 100 becomes 0.3, and a second call with 100
    /// gives 0.003.
    /// </summary>
    public void ReCaluclateSeInjuryHurtFactor(float maxHealth)
    {
        SEInjuryHurtFactor = Mathf.Clamp01(SEInjuryHurtFactor / maxHealth);
    }

    /// <summary>
    /// Unlike the other setters, this only asks the manager to refresh the attribute UI; it does
    /// not call RecalculateNpcAttributeInfos.
    /// </summary>
    public void ChangeHealingFactor(float factor)
    {
        NIAHealingaFactor.Value = factor;
        NpcAttributeManager.TryReInitAttUI((Creature)StatusController.ReferencedObject);
    }

    /// <summary>
    /// Dispatches a server packet by its change type. Injuries and senility set both run and work
    /// speed; starving and sleep deprivation set work speed only. A type value outside the enum
    /// changes nothing but still triggers a recalculation.
    /// </summary>
    public void ChangeRunAndWorkSpeed(NTS_SECreatureAttributesUpdate nts)
    {
        CHANGE_TYPE changeType = (CHANGE_TYPE)nts.Type;

        if (changeType == CHANGE_TYPE.INJURIES)
        {
            NIARunSpeedInjuries.Value = nts.RunSpeed;
            NIAWorkSpeedInjuries.Value = nts.WorkSpeed;
        }
        else if (changeType == CHANGE_TYPE.STARVING)
        {
            NIAWorkSpeedStarving.Value = nts.WorkSpeed;
        }
        else if (changeType == CHANGE_TYPE.SLEEP_DEPRIVATION)
        {
            NIAWorkSpeedSleepDevipration.Value = nts.WorkSpeed;
        }
        else if (changeType == CHANGE_TYPE.SENILITY)
        {
            NIARunSpeedSenility.Value = nts.RunSpeed;
            NIAWorkSpeedSenility.Value = nts.WorkSpeed;
        }
        else if (changeType == CHANGE_TYPE.POISONING)
        {
            // Poisoning uses the packet's ItemID and Factor instead of the speeds. It returns
            // early because ChangeNpcAttributesByItemSE already recalculates.
            ChangeNpcAttributesByItemSE(nts.ItemID, nts.Factor, nts.TimeStamp);
            return;
        }

        NpcAttributeManager.RecalculateNpcAttributeInfos((Creature)StatusController.ReferencedObject, nts.TimeStamp);
    }

    /// <summary>
    /// One controller per poisoning item ID, so a second packet for the same item rescales its
    /// modifiers instead of adding a new set.
    /// </summary>
    private Dictionary<int, AttributeSEController> AttributeSEControllers = new Dictionary<int, AttributeSEController>();
    /// <summary>
    /// A factor of 0 removes the item's poisoning modifiers. Any other factor creates them if
    /// missing, then scales them by the factor. Every path that changes modifiers ends with a
    /// recalculation.
    /// </summary>
    private void ChangeNpcAttributesByItemSE(int itemID, float factor, long timeStamp)
    {
        ItemSE itemSE = ItemDataBase.GetItemSEByID(itemID);

        if (factor == 0)
        {
            // A removal for an item with no controller only logs a warning and returns, without
            // recalculating.
            if (!AttributeSEControllers.ContainsKey(itemID))
            {
                Log.Writeln(Log.WARN, "Double Pois remove was tried");
                return;
            }

            // The modifiers are unregistered and the attributes recalculated before the dictionary
            // entry is removed, so the controller is still reachable while Delete runs.
            AttributeSEControllers[itemID].Delete((Creature)StatusController.ReferencedObject, timeStamp);
            NpcAttributeManager.RecalculateNpcAttributeInfos((Creature)StatusController.ReferencedObject, timeStamp);
            AttributeSEControllers.Remove(itemID);
        }
        else
        {
            if (!AttributeSEControllers.ContainsKey(itemID))
            {
                AttributeSEController attributeController = new AttributeSEController();
                attributeController.Create((Creature)StatusController.ReferencedObject, itemID, timeStamp);
                AttributeSEControllers.Add(itemID, attributeController);
            }

            // This runs for both new and existing controllers, so the first packet for an item
            // already applies its factor.
            AttributeSEControllers[itemID].UpdateValue(factor);
            NpcAttributeManager.RecalculateNpcAttributeInfos((Creature)StatusController.ReferencedObject, timeStamp);
        }
    }

    /// <summary>
    /// Holds the modifiers that one poisoning item adds to the creature, plus the item ID and
    /// current scale factor that recreate them.
    /// </summary>
    class AttributeSEController
    {
        public int ID;
        public float Factor;
        public List<NpcAttributeInfo> NpcAttributeInfos = new List<NpcAttributeInfo>();

        /// <summary>
        /// Only ID and Factor are stored. Load rebuilds the modifier list from the item data.
        /// </summary>
        public SaveStatusAttributeController.SaveAttributeSEController Save()
        {
            return new SaveStatusAttributeController.SaveAttributeSEController()
            {
                ID = ID,
                Factor = Factor
            };
        }

        /// <summary>
        /// Create must come before UpdateValue because UpdateValue writes into the list that Create
        /// builds.
        /// </summary>
        public void Load(Creature creature, SaveStatusAttributeController.SaveAttributeSEController save, long timeStamp)
        {
            ID = save.ID;
            Factor = save.Factor;
            Create(creature, ID, timeStamp);
            UpdateValue(Factor);
        }

        /// <summary>
        /// Sets ID first, then returns false without registering anything if the ID does not
        /// resolve to an ItemSEPoisoning. Otherwise, each modifier parsed from the item's JSON is
        /// tagged with cause POISONINGS and CauseType = item ID, then added to the creature.
        /// </summary>
        public bool Create(Creature creature, int id, long timeStamp)
        {
            ID = id;

            ItemSEPoisoning itemPoisoning = ItemDataBase.GetItemSEByID<ItemSEPoisoning>(id);
            if (itemPoisoning == null)
                return false;

            NpcAttributeInfos = ItemLoader.GetNpcAttributeInfosList(itemPoisoning.JsonNpcAttributeInfos, NpcAttributeManager.ATT_MOD_CAUSE.UNKNOWN, -1);
            foreach (NpcAttributeInfo attributeInfo in NpcAttributeInfos)
            {
                attributeInfo.AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.POISONINGS;
                attributeInfo.CauseType = id;
                NpcAttributeManager.AddNpcAttributeInfoWeapon(creature, attributeInfo, timeStamp);
            }

            return true;
        }

        /// <summary>
        /// Unregisters every modifier that Create added. It always returns true.
        /// </summary>
        public bool Delete(Creature creature, long timeStamp)
        {
            foreach (NpcAttributeInfo attributeInfo in NpcAttributeInfos)
            {
                NpcAttributeManager.RemoveNpcAttributeInfoWeapon(creature, attributeInfo, timeStamp);
            }

            return true;
        }

        /// <summary>
        /// Sets each modifier to its JSON template value times the factor. Example: a template of
        /// -0.2 with factor 0.5 gives -0.1. Entries are paired by index with the list built in
        /// Create, so both lists must be in the same order and have the same length.
        /// </summary>
        public bool UpdateValue(float factor)
        {
            Factor = factor;

            ItemSEPoisoning itemPoisoning = ItemDataBase.GetItemSEByID<ItemSEPoisoning>(ID);
            if (itemPoisoning == null)
                return false;

            for (int i = 0; i < itemPoisoning.JsonNpcAttributeInfos.Count; i++)
            {
                NpcAttributeInfos[i].Value = itemPoisoning.JsonNpcAttributeInfos[i].Value * factor;
            }

            return true;
        }
    }
    #endregion

    #region Save/Load
    /// <summary>
    /// Restores plain fields and the timer, then every modifier Value, then rebuilds the poisoning
    /// controllers at the current game time. A single recalculation at the end applies everything.
    /// Dictionary.Add throws if the save holds two controllers with the same ID.
    /// </summary>
    public void Load(SaveStatusAttributeController save)
    {
        LastStateRunSpeedInjuries = save.LastStateRunSpeedInjuries;
        LastStateWorkSpeedInjuries = save.LastStateWorkSpeedInjuries;
        SEInjuryHurtFactor = save.SEInjuryHurtFactor;

        NTTimerUpdateDiseaseAtts.Load(save.NTTimerUpdateDiseaseAtts);

        // Re-derives the cause from the creature's dead state, so StatusController must already
        // report death correctly when Load runs.
        NIARunSpeedImmobilized.AttrCause = StatusController.IsDead() ? NpcAttributeManager.ATT_MOD_CAUSE.DEATH : NpcAttributeManager.ATT_MOD_CAUSE.IMMOBILIZED; ;
        NIAWorkSpeedImmobilized.AttrCause = StatusController.IsDead() ? NpcAttributeManager.ATT_MOD_CAUSE.DEATH : NpcAttributeManager.ATT_MOD_CAUSE.IMMOBILIZED; ;
        NIARunSpeedImmobilized.Value = save.ValueRunSpeedImmobilized;
        NIAWorkSpeedImmobilized.Value = save.ValueWorkSpeedImmobilized;
        NIAHealingaFactor.Value = save.ValueHealingFactor;
        NIARunSpeedInjuries.Value = save.ValueRunSpeedInjuries;
        NIAWorkSpeedInjuries.Value = save.ValueWorkSpeedInjuries;
        NIAWorkSpeedStarving.Value = save.ValueWorkSpeedStarving;
        NIAWorkSpeedSleepDevipration.Value = save.ValueWorkSpeedSleepDeprivation;
        NIARunSpeedSenility.Value = save.ValueRunSpeedSenility;
        NIAWorkSpeedSenility.Value = save.ValueWorkSpeedSenility;
        NIAComponentCraftSpeed.Value = save.ValueComponentCraftSpeed;
        NIAComponentCookSpeed.Value = save.ValueComponentCookSpeed;
        NIAComponentResearchSpeed.Value = save.ValueComponentResearchSpeed;
        NIATraitNightTime.Value = save.ValueTraitNightTimeSpeed;
        NIATraitOnRain.Value = save.ValueTraitOnRainSpeed;

        // Each entry runs Create and UpdateValue, which registers its modifiers with the creature
        // again.
        foreach (var saveAttributeSEController in save.SaveAttributeSEControllers)
        {
            AttributeSEController attributeController = new AttributeSEController();
            attributeController.Load((Creature)StatusController.ReferencedObject, saveAttributeSEController, NTTimeManager.NTTimeGame);
            AttributeSEControllers.Add(attributeController.ID, attributeController);
        }

        NpcAttributeManager.RecalculateNpcAttributeInfos((Creature)StatusController.ReferencedObject, NTTimeManager.NTTimeGame);
    }

    /// <summary>
    /// Captures every modifier Value and one entry per poisoning controller. Load restores them in
    /// the same shape.
    /// </summary>
    public SaveStatusAttributeController Save()
    {
        SaveStatusAttributeController save = new SaveStatusAttributeController()
        {
            LastStateRunSpeedInjuries = LastStateRunSpeedInjuries,
            LastStateWorkSpeedInjuries = LastStateWorkSpeedInjuries,
            SEInjuryHurtFactor = SEInjuryHurtFactor,

            NTTimerUpdateDiseaseAtts = NTTimerUpdateDiseaseAtts.Save(),

            ValueRunSpeedImmobilized = NIARunSpeedImmobilized.Value,
            ValueWorkSpeedImmobilized = NIAWorkSpeedImmobilized.Value,
            ValueHealingFactor = NIAHealingaFactor.Value,
            ValueRunSpeedInjuries = NIARunSpeedInjuries.Value,
            ValueWorkSpeedInjuries = NIAWorkSpeedInjuries.Value,
            ValueWorkSpeedStarving = NIAWorkSpeedStarving.Value,
            ValueWorkSpeedSleepDeprivation = NIAWorkSpeedSleepDevipration.Value,
            ValueRunSpeedSenility = NIARunSpeedSenility.Value,
            ValueWorkSpeedSenility = NIAWorkSpeedSenility.Value,
            ValueComponentCraftSpeed = NIAComponentCraftSpeed.Value,
            ValueComponentCookSpeed = NIAComponentCookSpeed.Value,
            ValueComponentResearchSpeed = NIAComponentResearchSpeed.Value,
            ValueTraitNightTimeSpeed = NIATraitNightTime.Value,
            ValueTraitOnRainSpeed = NIATraitOnRain.Value
        };

        foreach (var attributeController in AttributeSEControllers)
        {
            save.SaveAttributeSEControllers.Add(attributeController.Value.Save());
        }

        return save;
    }
    #endregion

    /// <summary>
    /// Immobilized sets both speed modifiers to -10000, otherwise 0. The cause becomes DEATH when
    /// isDead is true, otherwise IMMOBILIZED. Example: SetImmobilized(true, t, true) gives value
    /// -10000 with cause DEATH.
    /// </summary>
    public void SetImmobilized(bool isImmobilized, long timeStamp, bool isDead)
    {
        NIARunSpeedImmobilized.AttrCause = isDead ? NpcAttributeManager.ATT_MOD_CAUSE.DEATH : NpcAttributeManager.ATT_MOD_CAUSE.IMMOBILIZED;
        NIAWorkSpeedImmobilized.AttrCause = isDead ? NpcAttributeManager.ATT_MOD_CAUSE.DEATH : NpcAttributeManager.ATT_MOD_CAUSE.IMMOBILIZED;
        NIARunSpeedImmobilized.Value = isImmobilized ? -10000 : 0;
        NIAWorkSpeedImmobilized.Value = isImmobilized ? -10000 : 0;
        NpcAttributeManager.RecalculateNpcAttributeInfos((Creature)StatusController.ReferencedObject, timeStamp);
    }
}
