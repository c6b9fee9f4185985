/*
 * Serializable root of saved NPC AI state: one list per NPC controller kind (group, breakdown,
 * attack, player group, prisoner), each empty for a new instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

[Serializable]
public class SaveAINpcManager
{
    /// <summary>
    /// A public instance field rather than a const, so it is stored with the lists; new instances
    /// start with 0x400.
    /// </summary>
    public int ITEM_REMEMBER_ID_WEAPON = 0x400;
    public List<SaveAIControllerNpcGroup> SaveAIControllerNpcGroups = new List<SaveAIControllerNpcGroup>();
    public List<SaveAIControllerNpcBreakDown> SaveAIControllerNpcBreakDown = new List<SaveAIControllerNpcBreakDown>();
    public List<SaveAIControllerNpcAttack> SaveAIControllerNpcAttack = new List<SaveAIControllerNpcAttack>();
    public List<SaveAIControllerNpcPlayerGroup> SaveAIControllerNpcPlayerGroup = new List<SaveAIControllerNpcPlayerGroup>();
    public List<SaveAIControllerNpcPrisoner> SaveAIControllerNpcPrisoner = new List<SaveAIControllerNpcPrisoner>();
}
