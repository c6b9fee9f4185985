/*
 * Collects creatures whose current job has to end, filing each into one of four dictionaries keyed
 * by creature by its reason. The dictionaries have a precedence: fall-bed over falling over
 * invalid over new-path. Each TryAdd ignores a creature already held in its own dictionary or in a
 * higher one, and the fall-bed and falling adds also remove the creature from the lower ones. Only
 * the first reason given per dictionary is kept. RemoveCreature drops just the invalid and
 * new-path entries, while Clear empties all four.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.AI;




public class NpcJobFinishController
{
    /// <summary>
    /// Stores the creature with its reason so a value can be handled without its dictionary key.
    /// </summary>
    public struct CreeatureJobFinishStruct
    {
        public Creature Creature;
        public JobFinishReason JobFinishReason;
    }

    public Dictionary<Creature, CreeatureJobFinishStruct> NpcFallBedStructs = new Dictionary<Creature, CreeatureJobFinishStruct>();
    public Dictionary<Creature, CreeatureJobFinishStruct> NpcFallingStructs = new Dictionary<Creature, CreeatureJobFinishStruct>();
    public Dictionary<Creature, CreeatureJobFinishStruct> NpcInvalidStructs = new Dictionary<Creature, CreeatureJobFinishStruct>();
    public Dictionary<Creature, CreeatureJobFinishStruct> NpcNewPathStructs = new Dictionary<Creature, CreeatureJobFinishStruct>();

    /// <summary>
    /// Highest precedence: any entry already in the other three dictionaries is replaced by this
    /// one, and a repeat call keeps the first reason.
    /// </summary>
    public void TryAddFallingBed(Creature n, JobFinishReason j)
    {
        if (this.NpcFallBedStructs.ContainsKey(n))
        {
            return;
        }

        this.NpcFallingStructs.Remove(n);
        this.NpcInvalidStructs.Remove(n);
        this.NpcNewPathStructs.Remove(n);
        this.NpcFallBedStructs.Add(n, new CreeatureJobFinishStruct() { Creature = n, JobFinishReason = j });
    }

    /// <summary>
    /// Blocked only by a fall-bed entry; it evicts the invalid and new-path entries but leaves the
    /// fall-bed dictionary alone.
    /// </summary>
    public void TryAddFalling(Creature n, JobFinishReason j)
    {
        if (this.NpcFallBedStructs.ContainsKey(n))
        {
            return;
        }

        if (this.NpcFallingStructs.ContainsKey(n))
        {
            return;
        }

        this.NpcInvalidStructs.Remove(n);
        this.NpcNewPathStructs.Remove(n);
        this.NpcFallingStructs.Add(n, new CreeatureJobFinishStruct() { Creature = n, JobFinishReason = j });
    }

    /// <summary>
    /// This does not remove an existing new-path entry, so a creature added as new-path first can
    /// sit in both dictionaries.
    /// </summary>
    public void TryAddInvalid(Creature n, JobFinishReason j)
    {
        if (this.NpcFallBedStructs.ContainsKey(n))
        {
            return;
        }

        if (this.NpcFallingStructs.ContainsKey(n))
        {
            return;
        }

        if (this.NpcInvalidStructs.ContainsKey(n))
        {
            return;
        }

        this.NpcInvalidStructs.Add(n, new CreeatureJobFinishStruct() { Creature = n, JobFinishReason = j });
    }

    /// <summary>
    /// Lowest precedence, added only when no other dictionary holds the creature; the reason may be
    /// null.
    /// </summary>
    public void TryAddNewPath(Creature n, JobFinishReason j = null)
    {
        if (this.NpcFallBedStructs.ContainsKey(n))
        {
            return;
        }

        if (this.NpcFallingStructs.ContainsKey(n))
        {
            return;
        }

        if (this.NpcInvalidStructs.ContainsKey(n))
        {
            return;
        }

        if (this.NpcNewPathStructs.ContainsKey(n))
        {
            return;
        }

        this.NpcNewPathStructs.Add(n, new CreeatureJobFinishStruct() { Creature = n, JobFinishReason = j });
    }

    /// <summary>
    /// Leaves the fall-bed and falling entries in place, so those pending finishes survive this
    /// call.
    /// </summary>
    public void RemoveCreature(Npc n)
    {
        if (n == null)
        {
            return;
        }
        this.NpcInvalidStructs.Remove(n);
        this.NpcNewPathStructs.Remove(n);
    }
    public void Clear()
    {
        this.NpcFallBedStructs.Clear();
        this.NpcFallingStructs.Clear();
        this.NpcInvalidStructs.Clear();
        this.NpcNewPathStructs.Clear();
    }
}
