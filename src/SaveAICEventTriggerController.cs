/*
 * Serializable state of an event trigger: maximum health, damage totals, the configured trigger
 * options, damage dealt per AI player and a turn-to record. Both lists and the turn-to record
 * start non-null, the lists empty.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

[Serializable]
public class SaveAICEventTriggerController
{
    public float MaxHealth;
    public float DealedDamage;
    public float DeadDamage;
    public List<SaveAICEventTriggerOption> AICEventTriggerOptions = new List<SaveAICEventTriggerOption>();
    public List<SaveDamageByAIPlayer> DamageDealerInfos = new List<SaveDamageByAIPlayer>();
    public SaveAICEventTriggerTurnTo AICEventTriggerTurnTo = new SaveAICEventTriggerTurnTo();

    /// <summary>
    /// One entry per damaging AI player, pairing its ID with the damage it dealt.
    /// </summary>
    [Serializable]
    public class SaveDamageByAIPlayer
    {
        public int AIPlayerID;
        public float DamageDealed;
    }
}
