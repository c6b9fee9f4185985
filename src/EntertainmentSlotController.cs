/*
 * Keeps one slot per table slot of the building, each holding at most one linked npc, and derives
 * the linked-npc count from the slots.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EntertainmentSlotController
{
    public List<EntertainmentSlot> EntertainmentSlots = new List<EntertainmentSlot>();

    public class EntertainmentSlot
    {
        public Npc LinkedNpc;
    }

    public void Init(BuildComponentEntertainment b, TableSlotController tableSlotController)
    {
        //create slots based on number of table slots
        foreach (TableSlotController.TableNpcSlot table in tableSlotController.TableNpcSlots)
        {
            EntertainmentSlots.Add(new EntertainmentSlot());
        }
    }

    /// <summary>
    /// Static and shared: every instance fills the same list, so a returned list is overwritten by
    /// the next call anywhere and must be used before then.
    /// </summary>
    private static List<Npc> npcsLinked = new List<Npc>();//temp data for count etc,avoid alloc
    public List<Npc> GetLinkedNpcsSL()
    {
        npcsLinked.Clear();
        foreach (EntertainmentSlot s in EntertainmentSlots)
        {
            if (s.LinkedNpc != null)
            {
                npcsLinked.Add(s.LinkedNpc);
            }
        }
        return npcsLinked;
    }

    public int GetLinkedNpcsCount()
    {
        return GetLinkedNpcsSL().Count;
    }

    public void LinkNpc(Npc npc, int index, bool value)
    {
        // Linking overwrites any npc already in the slot; unlinking empties the slot whatever npc
        // is passed.
        if (value)
        {
            EntertainmentSlots[index].LinkedNpc = npc;
        }
        else
        {
            EntertainmentSlots[index].LinkedNpc = null;
        }
    }
}
