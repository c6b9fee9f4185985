/*
 * Builds a creature's list of hittable body parts from its PSI status info and picks one at random
 * for each hit. Critical parts have their probability scaled by a difficulty modifier that depends
 * on whether the victim or the hitter is a player. Non-critical parts share whatever probability
 * is left, weighted by their own values. The final weighted draw goes through the shared TChance
 * picker, and the working lists are static buffers shared by every instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatusBodyPartInfo
{
    /// <summary>
    /// Damage, bleeding, recovery and critical multipliers default to 1.
    /// DirectBleedingDamageMultiplier is not set by Init, so every part built there keeps 0.1.
    /// </summary>
    [System.Serializable]
    public class StatusBodyPart
    {
        public byte ID;
        public string TitleKey;
        public float Probability, DamageMultipler = 1, DirectBleedingDamageMultiplier = 0.1f,
            BleedingSpeedMultiplier = 1, BleedingTimeMultiplier = 1,
            RecoverTimeMultiplier = 1, CriticalDifficultyMultiplier = 1;
        public bool IsCritial, IsBCReactMelee;
    }

    /// <summary>
    /// A struct, so list entries are changed by assigning a new value at the index rather than
    /// editing them in place.
    /// </summary>
    public struct StatusBodyPartHitInfo
    {
        public StatusBodyPart StatusBodyPart;
        public float Probability;
    }

    /// <summary>
    /// Order and IDs follow the PSI list: each part's ID is its index there, which is what
    /// GetStatusBodyPartByID matches.
    /// </summary>
    private List<StatusBodyPart> statusBodyParts = new List<StatusBodyPart>();


    public void Init(PSICreatureStatusInfo psi)
    {
        for (int i = 0; i < psi.PSICreatureBodyPartInfos.Count; i++)
        {
            statusBodyParts.Add(new StatusBodyPart() { ID = (byte)i, TitleKey = psi.PSICreatureBodyPartInfos[i].TitleKey, DamageMultipler = psi.PSICreatureBodyPartInfos[i].DamageMultiplier, Probability = psi.PSICreatureBodyPartInfos[i].Probability,
                BleedingSpeedMultiplier = psi.PSICreatureBodyPartInfos[i].BleedingSpeedMultiplier, BleedingTimeMultiplier = psi.PSICreatureBodyPartInfos[i].BleedingTimeMultiplier,
                RecoverTimeMultiplier = psi.PSICreatureBodyPartInfos[i].RevoverTimeMultiplier , IsCritial = psi.PSICreatureBodyPartInfos[i].IsCritial, CriticalDifficultyMultiplier = psi.PSICreatureBodyPartInfos[i].CriticalDifficultyMultiplier, IsBCReactMelee = psi.PSICreatureBodyPartInfos[i].IsBCReactMelee });
        }
    }

    /// <summary>
    /// Static scratch lists shared by all instances; each pick clears them before use.
    /// </summary>
    static List<StatusBodyPartHitInfo> statusBodyPartHitInfosNotCritical = new List<StatusBodyPartHitInfo>(), statusBodyPartHitInfosIsCritical = new List<StatusBodyPartHitInfo>();
    public StatusBodyPart GetStatusBodyPartByProbablityAI(StatusController statusControllerTarget, object damageDealer, bool isBCReact)
    {
        // Resolves the victim's owner from its identity and the hitter's owner from the damage
        // dealer, then delegates to the ID overload.
        int ownerIdGetter = statusControllerTarget.GetNTIdentity().OwnerID;

        int ownerIDDealer = NTIdentityManager.GetOwnerIDOfObject(damageDealer);

        return GetStatusBodyPartByProbablityAI(ownerIdGetter, ownerIDDealer, isBCReact);
    }

    public StatusBodyPart GetStatusBodyPartByProbablityAI(int ownerIDGetter, int ownerIDDealer, bool isBCReact)
    {
        // Only one modifier applies: a player victim takes precedence, so when both sides are
        // players only the on-player modifier is used.
        float difDiff = 0;
        if (AIPlayerManager.IsPlayer(ownerIDGetter))
        {
            //Hittable critical difficulty on player
            difDiff += AIDifficultyManager.DIFF_MODIFIER_INJURY_CRITICAL_HIT_ON_PLAYER;
        }
        else if (AIPlayerManager.IsPlayer(ownerIDDealer))
        {
            //Hitter critical difficulty from player
            difDiff += AIDifficultyManager.DIFF_MODIFIER_INJURY_CRITICAL_HIT_FROM_PLAYER;
        }


        statusBodyPartHitInfosNotCritical.Clear();
        statusBodyPartHitInfosIsCritical.Clear();

        foreach (StatusBodyPart sbp in statusBodyParts) {

            // For a building's melee reaction, only parts marked IsBCReactMelee can be picked.
            if (isBCReact && !sbp.IsBCReactMelee) {
                continue;
            }


            if (sbp.IsCritial)
            {
                statusBodyPartHitInfosIsCritical.Add(new StatusBodyPartHitInfo() { StatusBodyPart = sbp, Probability = sbp.Probability });
            }
            else
            {
                statusBodyPartHitInfosNotCritical.Add(new StatusBodyPartHitInfo() { StatusBodyPart = sbp, Probability = sbp.Probability });
            }
        }

        if (isBCReact) {
            // If filtering left no non-critical part, the first part of the whole list is added to
            // the non-critical list whatever its IsCritial flag, so the draw still has an option.
            if (statusBodyPartHitInfosNotCritical.Count == 0 && statusBodyParts.Count != 0) {
                statusBodyPartHitInfosNotCritical.Add(new StatusBodyPartHitInfo() { StatusBodyPart = statusBodyParts[0], Probability = statusBodyParts[0].Probability });
            }
        } 

        
        float val = 0;
        for (int i = 0; i < statusBodyPartHitInfosIsCritical.Count; i++)
        {
            var sbphi = statusBodyPartHitInfosIsCritical[i];

            // For example, difDiff 0.2 and CriticalDifficultyMultiplier 1 give a factor of 1.4, so
            // a probability of 0.05 becomes 0.07. difDiff -0.6 with the same multiplier gives
            // -0.2, which is clamped to 0 and rules the part out.
            float factor = Mathf.Clamp(1.0f + difDiff * (1 + sbphi.StatusBodyPart.CriticalDifficultyMultiplier), 0, float.MaxValue);

            float newVal = sbphi.Probability * factor;

            
            // val accumulates the scaled critical probabilities and becomes the amount taken out
            // of the remainder below.
            val += newVal;

            statusBodyPartHitInfosIsCritical[i] = new StatusBodyPartHitInfo() { StatusBodyPart = sbphi.StatusBodyPart, Probability = newVal };
        }


        float remainder = Mathf.Max(0, 1 - val);
        // For example, a critical total of 0.1 leaves 0.9; non-critical weights of 2 and 1 then
        // get 0.6 and 0.3. If all weights are 0, the remainder is split equally instead.
        float notCriticalSum = 0;
        for (int i = 0; i < statusBodyPartHitInfosNotCritical.Count; i++)
        {
            notCriticalSum += statusBodyPartHitInfosNotCritical[i].Probability;
        }

        for (int i = 0; i < statusBodyPartHitInfosNotCritical.Count; i++)
        {
            var sbphi = statusBodyPartHitInfosNotCritical[i];
            // Each non-critical part gets a share of the remainder 1 - val weighted by its own
            // probability; the remainder is clamped to 0 if the critical sum passes 1.
            float share = notCriticalSum > 0 ? sbphi.Probability / notCriticalSum : 1.0f / statusBodyPartHitInfosNotCritical.Count;
            statusBodyPartHitInfosNotCritical[i] = new StatusBodyPartHitInfo() { StatusBodyPart = sbphi.StatusBodyPart, Probability = remainder * share };
        }


        // The shared picker is cleared before the parts are added and again after the draw, so no
        // entries carry over between calls.
        TChance.Clear();
        for (int i = 0; i < statusBodyPartHitInfosIsCritical.Count; i++)
        {
            TChance.AddTProbability(statusBodyPartHitInfosIsCritical[i].StatusBodyPart, statusBodyPartHitInfosIsCritical[i].Probability);
        }

        for (int i = 0; i < statusBodyPartHitInfosNotCritical.Count; i++)
        {
            TChance.AddTProbability(statusBodyPartHitInfosNotCritical[i].StatusBodyPart, statusBodyPartHitInfosNotCritical[i].Probability);
        }


        TChance.Calculate();
        // The "as" cast yields null if the drawn object is not a StatusBodyPart.
        StatusBodyPart pickedPart = TChance.GetWithProbability() as StatusBodyPart;
        TChance.Clear();

        return pickedPart;
    }

    /// <summary>
    /// Linear search by ID; returns null when no part matches.
    /// </summary>
    public StatusBodyPart GetStatusBodyPartByID(byte id)
    {
        foreach (StatusBodyPart sbp in statusBodyParts)
        {
            if (sbp.ID == id)
            {
                return sbp;
            }
        }

        return null;
    }
}
