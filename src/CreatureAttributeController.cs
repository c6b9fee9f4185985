/*
 * Holds a creature's attribute state: two speed modules that are advanced with game time, plus
 * lists of attribute, trait and expectation entries. The trait queries each do a linear scan of
 * NpcTraitInfos and stop at the first match. A test path sends one fixed attribute entry from the
 * server to clients, where it is applied and the creature is re-initialized. InitBase must set
 * Creature before the networking test methods run, because both read Creature.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CreatureAttributeController : MonoBehaviour
{
    public Creature Creature;

    public NpcAttributeSpeedModule NpcAttributeSpeedModuleRunSpeed = new NpcAttributeSpeedModule();
    public NpcAttributeSpeedModule NpcAttributeSpeedConsume = new NpcAttributeSpeedModule();

    public List<NpcAttributeInfo> NpcAttributeInfos = new List<NpcAttributeInfo>();
    public List<NpcTraitInfo> NpcTraitInfos = new List<NpcTraitInfo>();
    public List<NpcExpectationInfoContainer> NpcExpectationInfos = new List<NpcExpectationInfoContainer>();

    //TEST

    private NpcAttributeInfo NpcAttInfoTest = new NpcAttributeInfo()
    {
        AttrType = NpcAttributeManager.ATT_MOD.COMBAT_RANGE_SPEED,
        Value = 0.5f,
        AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.SENILITY,
    };

    public void InitBase(Creature creature)
    {
        this.Creature = creature;
    }

    /// <summary>
    /// Both modules are advanced with the same game time value, so they stay in step within one
    /// tick.
    /// </summary>
    public virtual void UpdateAttributeController()
    {
        NpcAttributeSpeedModuleRunSpeed.UpdateController(NTTimeManager.NTTimeGame);
        NpcAttributeSpeedConsume.UpdateController(NTTimeManager.NTTimeGame);
    }

    /// <summary>
    /// Only the server sends. The flag is true when the test entry is not yet in NpcAttributeInfos,
    /// so the client side can tell whether to add it.
    /// </summary>
    public void TestServer()
    {
        if (NTSettings.IsServer())
        {
            MainManager.NetworkMainManager.NetworkMainClient.SendTest(Creature.NTIdentity.ID, NTTimeManager.NTTimeGame, !NpcAttributeInfos.Contains(NpcAttInfoTest));
        }
    }
    /// <summary>
    /// Applies the received entry using the sender's time and flag, then re-initializes the
    /// creature so the new attribute takes effect.
    /// </summary>
    public void TestClient(NTMS_Test n)
    {
        NpcAttributeManager.AddNpcAttributeInfoTest(Creature, NpcAttInfoTest, n.NTTime, n.Value);
        PlayerNpcController.TryReInitExistingCreatureS(Creature);

    }

    /// <summary>
    /// The base version returns the input range unchanged and ignores the flag.
    /// </summary>
    public virtual float GetViewRange(float value, bool isUseAttributeLonger)
    {
        return value;
    }

    public bool HasTrait(NpcTraitManager.TRAIT_TYPE traitType)
    {
        foreach (NpcTraitInfo info in NpcTraitInfos)
        {
            if (info.TraitType == traitType)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// True if any trait discards the mood id. With no traits, this and both relationship checks
    /// below return false.
    /// </summary>
    public bool IsMoodIDExcluded(int id)
    {
        foreach (NpcTraitInfo info in NpcTraitInfos)
        {
            if (info.DiscardedMoodIDs.Contains(id))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsSRIDExcluded(int id)
    {
        foreach (NpcTraitInfo info in NpcTraitInfos)
        {
            if (info.NpcTraitRelationShipInfo.DiscardedSRIDs.Contains(id))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsSRIDImpacted(int id)
    {
        foreach (NpcTraitInfo info in NpcTraitInfos)
        {
            if (info.NpcTraitRelationShipInfo.ImpactedSRIDs.Contains(id))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Adds up the guard-interaction modifiers of all traits; for example, traits with 0.2 and 0.3
    /// give 0.5. With no traits it returns 0.
    /// </summary>
    public float GetFullPrisonerPeruadeValue()
    {
        float total = 0;
        foreach (NpcTraitInfo info in NpcTraitInfos)
        {
            total += info.NpcPrisonerInfo.PrisonGuardInteractionModifier;
        }
        return total;
    }
}
