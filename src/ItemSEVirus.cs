/*
 * ItemSE subtype for viruses, holding a medicate count, duration, duration range and skill value,
 * plus an ordered list of states.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemSEVirus : ItemSE
{
    [SerializeField]
    public int MedicateCount = 50;
    /// <summary>
    /// Defaults are written as multiples of 1000: 1000 * 60 = 60000.
    /// </summary>
    [SerializeField]
    public long MedicateDuration = 1000 * 60;
    [SerializeField]
    public long MedicateDurationRange = 1000 * 60;
    [SerializeField]
    public List<State> States = new List<State>();
    [SerializeField]
    public int SkillValueMedicate = 350;

    /// <summary>
    /// One state with damage, death chance, state time, recover time and chance of moving to the
    /// next state, each paired with a range.
    /// </summary>
    [System.Serializable]
    public class State
    {
        public float Damage = 10;
        public float DamageRange = 10;
        public float ChanceDeath;
        public float ChanceDeathRange;

        public long StateTime = 1000 * 10;
        public long StateTimeRange = 1000 * 5;
        public long RecoverTime = 1000 * 20;
        public long RecoverTimeRage = 1000 * 7;
        public float ChanceStateNext = .1f;
        public float ChanceStateNextRange = 0.8f;
    }

    public ItemSEVirus() {
    }
}
