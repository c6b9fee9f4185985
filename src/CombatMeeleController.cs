/*
 * Runs a repeating melee attack cycle on a cooldown timer. It starts the attack animation shortly
 * before each timer expiry. When the timer fires, it counts the attack and hands it to
 * CombatManager as a single-target or area hit. ReInit sets the period, seed and animation offset;
 * Load and Save persist the timer, seed, offset and count.
 */
using UnityEngine;

public class CombatMeeleController
{
    private NTTimerCoolDown ntTimerMeeleAttackUpdate = new NTTimerCoolDown(2500);

    public int CurrentSeed;

    public int AttacksCount;

    private bool isAttackTriggered;
    private float offSetTime = 0.25f;

    public CombatMeeleController()
    {

    }

    public void Load(SaveCombatMeleeController save)
    {
        ntTimerMeeleAttackUpdate.Load(save.NTTimerNextAttack);
        CurrentSeed = save.CurrentSeed;

        offSetTime = save.OffSetTime;

        AttacksCount = save.AttacksCount;
    }

    public SaveCombatMeleeController Save()
    {
        return new SaveCombatMeleeController()
        {
            NTTimerNextAttack = ntTimerMeeleAttackUpdate.Save(),
            CurrentSeed = CurrentSeed,

            OffSetTime = offSetTime,

            AttacksCount = AttacksCount
        };
    }

    public void ReInit(Creature creature, long timeStampStart, float time, float animationOffSet, int seed)
    {
        // The period in milliseconds is time times 1000, scaled by an Npc's melee weapon speed
        // attribute; time 1.2 with speed 1.5 gives 1800, and other creatures use a factor of 1.
        ntTimerMeeleAttackUpdate.ReInit(timeStampStart, NTTimeManager.NTTimeGame, (long)(time * 1000 * (creature is Npc ? ((Npc)creature).NpcAttributeController.AttributeMeleeWeaponSpeed : 1)));
        CurrentSeed = seed;
        isAttackTriggered = false;
        AttacksCount = 0;

        offSetTime = animationOffSet;
    }

    public void ReInitOffSetTime(float offSetTime)
    {
        this.offSetTime = offSetTime;
    }

    public void Update(Creature creature, StatusController statusControllerTarget, CombatInfoMelee combatInfo, ItemEquipment item)
    {
        ntTimerMeeleAttackUpdate.Update();

        // The flag makes the animation start only once per cycle, when the time left first drops
        // below offSetTime.
        if (isAttackTriggered == false && ntTimerMeeleAttackUpdate.GetTimeLeftFloat() < offSetTime)
        {
            isAttackTriggered = true;

            Creature.TryGetCreatureAnimationController(creature).TriggerAttack(item == null ? EquipmentBase.EQUIPMENTTYPE.NULL : item.PSIEquipment.EquipmentType, 0);
        }

        if (ntTimerMeeleAttackUpdate.CheckWithReset())
        {
            // Cleared here so the next cycle's animation can trigger; the flag is not part of the
            // save.
            isAttackTriggered = false;

            AttacksCount++;

            if (combatInfo.IsAOE)
            {
                CombatManager.TryAttackMeleeAOEFromCreature(Creature.TryGetStatusControllerOfCreature(creature), combatInfo, this);
            }
            else
            {
                CombatManager.TryAttackMeleeFromCreature(Creature.TryGetStatusControllerOfCreature(creature), statusControllerTarget, combatInfo, this);
            }
        }
    }

    public int GetAttacksCount()
    {
        return AttacksCount;
    }
}
