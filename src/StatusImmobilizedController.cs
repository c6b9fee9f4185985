/*
 * Decides whether a creature is immobilized by injury and whether its immobilized state may be
 * lifted. The health test compares current health with a per-creature fraction of max health, and
 * the still-immobilized test is a 90-second cooldown timer. Init must store the status controller
 * before any query. Save and Load round-trip both timers.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stellt Immobilized-Eigenschaften bereit. Einige davon müssen für Pflanzen, Gebäuden etc abgeschaltet werden
/// </summary>
public class StatusImmobilizedController
{
    //FunctioningParameters
    public CreatureStatusController StatusController;

    //PersistentParameters
    public bool IsToSetImmobilized;

    /// <summary>
    /// 90 * 1000 ms and 10 * 1000 ms. Only the active timer is read in this class.
    /// </summary>
    public NTTimerCoolDown NTTimerCDImmobilizedByInjuriesActive = new NTTimerCoolDown(90 * 1000);
    public NTTimerCoolDown NTTimerCDImmobilizedByInjuriesWait = new NTTimerCoolDown(10 * 1000);

    #region Immobilized
    /// <summary>
    /// Gibt zurück ob die Kreatur feste immobilized ist
    /// </summary>
    public bool IsImmobilizedHealth()
    {
        // Example: MaxHealth 100 with ImmobilizedHurtFactor 0.3 means any health below 30 counts
        // as immobilized.
        return StatusController.CurrentHealth < StatusController.MaxHealth * ((Creature)(StatusController.ReferencedObject)).ItemCreature.PSICreatureStatusInfo.ImmobilizedHurtFactor;
    }


    /// <summary>
    /// Gibt zurück ob die Kreatur nicht genug stillgelegt ist um weiter machen zu können (fressen kann zum Beispiel nicht mehr)
    /// </summary>
    public bool IsImmonilizedHealthStill()
    {
        return !NTTimerCDImmobilizedByInjuriesActive.IsFinished();
    }
    #endregion

    /// <summary>
    /// Returns true when the creature is not immobilized or has no move controller. Returns false
    /// when it is linked to another creature, or to a build component while holding no bed slot.
    /// </summary>
    public bool IsRemoveImmobilizedAllowed()
    {
        if (!StatusController.IsImmobilized())
            return true;

        MoveController moveController1 = Creature.TryGetMoveControllerOfCreature(StatusController.ReferencedObject);
        CreatureCombatController combatController = Creature.TryGetCombatControllerOfCreature(StatusController.ReferencedObject);

        if (moveController1 == null)
            return true;

        if (moveController1.MoveControllerAsItemInfo.LinkedCreature != null)
            return false;

        if (moveController1.MoveControllerAsItemInfo.LinkedBuildComponent != null && StatusController.BedNpcSlotCurrent == null)
            return false;

        if (combatController == null)
            return true;

        return true;
    }

    #region Save/Load

    public List<int> ImmobilizedBySEsIDs = new List<int>();


    public void Init(CreatureStatusController statusController)
    {
        StatusController = statusController;
    }

    public void Load(SaveStatusImmobilizedController save)
    {
        NTTimerCDImmobilizedByInjuriesActive.Load(save.NTTimerCDImmobilizedByInjuriesActive);
        NTTimerCDImmobilizedByInjuriesWait.Load(save.NTTimerCDImmobilizedByInjuriesWait);
    }

    public SaveStatusImmobilizedController Save()
    {
        return new SaveStatusImmobilizedController()
        {
            NTTimerCDImmobilizedByInjuriesActive = NTTimerCDImmobilizedByInjuriesActive.Save(),
            NTTimerCDImmobilizedByInjuriesWait = NTTimerCDImmobilizedByInjuriesWait.Save()
        };
    }
    #endregion
}
