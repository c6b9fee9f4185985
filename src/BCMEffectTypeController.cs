/*
 * Keeps the effects a build component applies right now, in two lists. The repair list is rebuilt
 * from repair info based on current health, and the weather list is rebuilt from weather info.
 * GetFullValueOfType merges both lists and any craft or cooking speed bonus into one value for an
 * effect type. Init must set the component first, because every method reaches health and the
 * other controllers through it. A static helper refreshes the status of a creature that is working
 * at the component.
 */
using System.Collections.Generic;

public class BCMEffectTypeController
{
    public BuildComponent buildComponent;

    public bool IsNonFunctional;

    /// <summary>
    /// Holds at most one entry per effect type, because TryUpdateBCREffectInfo merges items of the
    /// same type.
    /// </summary>
    public List<BCMEffectTypeController.BCMEffectTypeInfo> BCMEffectTypeInfosRepair = new List<BCMEffectTypeController.BCMEffectTypeInfo>();

    public List<BCMEffectTypeController.BCMEffectTypeInfo> BCMEffectTypeInfosWeather = new List<BCMEffectTypeController.BCMEffectTypeInfo>();

    public void Init(BuildComponent b)
    {
        this.buildComponent = b;
    }

    /// <summary>
    /// Among repair entries of this type whose threshold is at or above current health, the one
    /// with the smallest threshold supplies the value. Example: at health 0.3, entries (0.5, 2) and
    /// (0.4, 5) give 5, and an entry at 0.25 is skipped. Starting the threshold at 1 means an entry
    /// at 1 or more is never picked. If nothing matches, the result is 0.
    /// </summary>
    public float GetFullValueOfType(BuildComponent.BC_EFFECT_TYPE effectType)
    {
        float fullValue = 0f;
        float lowestThreshold = 1f;
        foreach (BCMEffectTypeController.BCMEffectTypeInfo repairInfo in this.BCMEffectTypeInfosRepair)
        {
            if (repairInfo.DamageEffect == effectType && repairInfo.WhenValueLower >= this.buildComponent.BCR.GetHealthValue01() && repairInfo.WhenValueLower < lowestThreshold)
            {
                lowestThreshold = repairInfo.WhenValueLower;
                fullValue = repairInfo.Value;
            }
        }
        // Weather entries add on top of the repair value, but only while the weather controller
        // exists and reports rain with no roof.
        foreach (BCMEffectTypeController.BCMEffectTypeInfo weatherInfo in this.BCMEffectTypeInfosWeather)
        {
            if (this.buildComponent.BCM.BCMWeatherController != null && this.buildComponent.BCM.BCMWeatherController.IsActive() && weatherInfo.DamageEffect == effectType)
            {
                fullValue += weatherInfo.Value;
            }
        }
        // Craft items add their configured speed bonus even when both lists are empty.
        if (effectType == BuildComponent.BC_EFFECT_TYPE.CRAFTSPEED && this.buildComponent.ItemBuildComponent is ItemBuildComponentCraft)
        {
            fullValue += ((ItemBuildComponentCraft)this.buildComponent.ItemBuildComponent).PSIBuildCraftInfo.CraftSpeedAdd;
        }
        if (effectType == BuildComponent.BC_EFFECT_TYPE.COOKSPEED && this.buildComponent.ItemBuildComponent is ItemBuildComponentCraft)
        {
            fullValue += ((ItemBuildComponentCraft)this.buildComponent.ItemBuildComponent).PSIBuildCraftInfo.CookingSpeedAdd;
        }
        return fullValue;
    }

    /// <summary>
    /// Clears the list first, so entries from earlier calls never linger; BCMWeatherController.Init
    /// calls this.
    /// </summary>
    public void RecalcualteEffectTypesWeather()
    {
        this.BCMEffectTypeInfosWeather.Clear();
        foreach (PSIBCEffectTypeInfo psi in this.buildComponent.ItemBuildComponent.PSIBuildWeatherInfo.PSIBCEffectTypeInfos)
        {
            this.TryUpdateBCREffectInfoWeather(psi);
        }
    }

    private void TryUpdateBCREffectInfoWeather(PSIBCEffectTypeInfo psi)
    {
        BCMEffectTypeController.BCMEffectTypeInfo bcmeffectTypeInfo = null;
        if (bcmeffectTypeInfo == null)
        {
            bcmeffectTypeInfo = new BCMEffectTypeController.BCMEffectTypeInfo
            {
                DamageEffect = psi.EffectType,
                WhenValueLower = psi.WhenValueLower,
                Value = psi.Value
            };
            this.BCMEffectTypeInfosWeather.Add(bcmeffectTypeInfo);
            return;
        }
    }

    /// <summary>
    /// Filters against the health at call time, so the list only stays current if this runs again
    /// after health changes. Notifications go out only after the scene has loaded.
    /// </summary>
    public void RecalcualteEffectTypesRepair(long timeStamp)
    {
        this.BCMEffectTypeInfosRepair.Clear();
        foreach (PSIBCEffectTypeInfo psi in this.buildComponent.ItemBuildComponent.PSIBuildRepairInfo.PSIBCEffectTypeInfos)
        {
            this.TryUpdateBCREffectInfo(psi, this.buildComponent.BCR.GetHealthValue01());
        }
        if (NTSettings.IS_SCENE_LOADED)
        {
            this.buildComponent.OnBCMEffectRepairChangeAction(timeStamp);
            this.buildComponent.BCM.CheckRepairRequiredUI();
            BuildMoveManager.OnDamageBuildComponentActionServer(this.buildComponent);
        }
    }

    /// <summary>
    /// Items with a threshold below the given health are dropped. A new type is appended, and for a
    /// type already present the lower threshold wins. Example: at health 0.2, items
    /// (NON_FUNCTIONAL, 0.5) and then (NON_FUNCTIONAL, 0.3) leave one entry at 0.3.
    /// </summary>
    private void TryUpdateBCREffectInfo(PSIBCEffectTypeInfo psi, float value)
    {
        if (psi.WhenValueLower < value)
        {
            return;
        }
        BCMEffectTypeController.BCMEffectTypeInfo bcmeffectTypeInfo = null;
        foreach (BCMEffectTypeController.BCMEffectTypeInfo repairEffectInfo in this.BCMEffectTypeInfosRepair)
        {
            if (repairEffectInfo.DamageEffect == psi.EffectType)
            {
                bcmeffectTypeInfo = repairEffectInfo;
                break;
            }
        }
        if (bcmeffectTypeInfo == null)
        {
            bcmeffectTypeInfo = new BCMEffectTypeController.BCMEffectTypeInfo
            {
                DamageEffect = psi.EffectType,
                WhenValueLower = psi.WhenValueLower,
                Value = psi.Value
            };
            this.BCMEffectTypeInfosRepair.Add(bcmeffectTypeInfo);
            return;
        }
        if (psi.WhenValueLower < bcmeffectTypeInfo.WhenValueLower)
        {
            bcmeffectTypeInfo.WhenValueLower = psi.WhenValueLower;
            bcmeffectTypeInfo.Value = psi.Value;
        }
    }

    /// <summary>
    /// Returns the first SHORTCIRCUITRISK weather entry's value, or 0 if there is none.
    /// </summary>
    public float GetShortCircuitProbability()
    {
        foreach (BCMEffectTypeController.BCMEffectTypeInfo bcmeffectTypeInfo in this.BCMEffectTypeInfosWeather)
        {
            if (bcmeffectTypeInfo.DamageEffect == BuildComponent.BC_EFFECT_TYPE.SHORTCIRCUITRISK)
            {
                return bcmeffectTypeInfo.Value;
            }
        }
        return 0f;
    }

    /// <summary>
    /// Any repair entry of type NON_FUNCTIONAL makes the component non-functional.
    /// </summary>
    public bool CheckIsFunctional()
    {
        foreach (BCMEffectTypeController.BCMEffectTypeInfo bcmeffectTypeInfo in this.BCMEffectTypeInfosRepair)
        {
            if (bcmeffectTypeInfo.DamageEffect == BuildComponent.BC_EFFECT_TYPE.NON_FUNCTIONAL)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Runs only on the server after scene load. A status attribute update fires only when the
    /// creature locked to the component is busy with a build-component job in ACTION state or a
    /// science job in MAKESCIENCE state.
    /// </summary>
    public static void TryRecheckEffectOnBuildComponent(BuildComponent b)
    {
        if (!NTSettings.IsServer() || !NTSettings.IS_SCENE_LOADED)
        {
            return;
        }
        Creature creature = b.ProgressLockInNpcProgress.GetReferencedObject() as Creature;
        if (creature == null)
        {
            return;
        }
        JobBase currentJob = Creature.TryGetCreatureJobController(creature).CurrentJob;
        NpcJobBuildComponentAction npcJobBuildComponentAction = currentJob as NpcJobBuildComponentAction;
        if (npcJobBuildComponentAction != null && npcJobBuildComponentAction.ProgressState == NpcJobBuildComponentAction.PROGESSSTATE.ACTION)
        {
            StatusManager.NTCheckCreatureComponentAttributesUpdateServer(Creature.TryGetStatusControllerOfCreature(creature), b);
            return;
        }
        NpcJobMakeScience npcJobMakeScience = currentJob as NpcJobMakeScience;
        if (npcJobMakeScience != null && npcJobMakeScience.ProgressState == NpcJobMakeScience.PROGESSSTATE.MAKESCIENCE)
        {
            StatusManager.NTCheckCreatureComponentAttributesUpdateServer(Creature.TryGetStatusControllerOfCreature(creature), b);
        }
    }

    /// <summary>
    /// WhenValueLower is the health threshold at or below which a repair entry applies.
    /// </summary>
    public class BCMEffectTypeInfo
    {
        public BuildComponent.BC_EFFECT_TYPE DamageEffect;

        public float Value;

        public float WhenValueLower;
    }
}
