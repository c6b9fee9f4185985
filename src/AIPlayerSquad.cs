/*
 * Keeps squads of creatures and converts them to and from save records and network state-update
 * messages, which carry creature identity IDs instead of object references. On the way back in,
 * each ID is resolved through NTIdentityManager and any ID that no longer resolves to a Creature
 * is dropped. AIPlayerSquadController groups the squads of one AI player and finds a squad by its
 * ID, by exact creature membership, or by position in its list.
 */
using System.Collections.Generic;

public class AISquad
{
    public int ID;
    public string Name;
    public List<Creature> Creatures = new List<Creature>();

    public AISquad()
    {
    }

    /// <summary>
    /// Appends to the existing list without clearing it, so it expects a fresh squad. Saved IDs
    /// that no longer resolve to a Creature are skipped, so the loaded list can be shorter than the
    /// saved one.
    /// </summary>
    public void Load(SaveAISquad save)
    {
        ID = save.ID;
        foreach (int id in save.CreatureIDs)
        {
            Creature creature = NTIdentityManager.GetObjectAs<Creature>(id);
            if (creature != null)
            {
                Creatures.Add(creature);
            }
        }
    }

    /// <summary>
    /// Null entries are skipped, so a squad holding [A, null, B] saves two IDs.
    /// </summary>
    public SaveAISquad Save()
    {
        SaveAISquad a = new SaveAISquad()
        {
            ID = ID
        };
        foreach (Creature c in Creatures)
        {
            if (c != null)
            {
                a.CreatureIDs.Add(c.NTIdentity.ID);
            }
        }
        return a;
    }

    /// <summary>
    /// Replaces the membership with the creatures the message names and takes the name. The squad's
    /// ID is left alone because the caller already found this squad by the message's ID.
    /// </summary>
    public void SetFromNTS(NTS_StateUpdateAISquad nts)
    {
        Creatures.Clear();
        Name = nts.Name;
        foreach (int NTIDCreature in nts.NTIdentityIDsCreatures)
        {
            Creature creature = NTIdentityManager.GetObjectAs<Creature>(NTIDCreature);
            if (creature != null)
            {
                Creatures.Add(creature);
            }
        }
    }

    /// <summary>
    /// The ID array has one slot per list entry, in list order, so receivers rebuild the squad in
    /// the same order.
    /// </summary>
    public NTS_StateUpdateAISquad CreateNTS()
    {
        NTS_StateUpdateAISquad nts = new NTS_StateUpdateAISquad()
        {
            ID = ID,
            Name = Name,
            NTIdentityIDsCreatures = new int[Creatures.Count]
        };
        for (int i = 0; i < Creatures.Count; i ++)
        {
            nts.NTIdentityIDsCreatures[i] = Creatures[i].NTIdentity.ID;
        }
        return nts;
    }

    /// <summary>
    /// Compares membership by reference and ignores order: counts must match and each checked
    /// creature must appear in Creatures. Only presence is tested, so [A, A] checked against [A, B]
    /// also returns true.
    /// </summary>
    public bool IsSquad(List<Creature> creatureCheck)
    {
        if (creatureCheck.Count != Creatures.Count)
            return false;
        foreach (Creature c in creatureCheck)
        {
            bool found = false;
            foreach (Creature c2 in Creatures)
            {
                if (c == c2)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
                return false;
        }
        return true;
    }
    
    /// <summary>
    /// A squad is active only while it holds at least one creature.
    /// </summary>
    public bool IsActive()
    {
        return Creatures.Count != 0;
    }
}

public class AIPlayerSquadController
{
    public AIPlayer AIPlayer;
    public List<AISquad> AISquads = new List<AISquad>();

    public AIPlayerSquadController()
    {
    }

    #region Save / Load

    /// <summary>
    /// The saved owner ID is remapped through NTSettings.GetLoadMappedOwnerID before the AI player
    /// is looked up. Squads are appended in saved order, so GetAISquadByIndex returns the same
    /// squad for the same index after a reload.
    /// </summary>
    public void Load(SaveAIPlayerSquadController save)
    {
        AIPlayer = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerID));
        foreach (SaveAISquad s in save.AISquads)
        {
            AISquad aiSquad = new AISquad();
            aiSquad.Load(s);
            AISquads.Add(aiSquad);
        }
    }

    public SaveAIPlayerSquadController Save()
    {
        SaveAIPlayerSquadController a = new SaveAIPlayerSquadController()
        {
            AIPlayerID = AIPlayer.OwnerID
        };
        foreach(AISquad aiSquad in AISquads)
        {
            a.AISquads.Add(aiSquad.Save());
        }
        return a;
    }

    #endregion Save / Load

    public AISquad GetAISquadByID(int id)
    {
        foreach (AISquad aiSquad in AISquads)
        {
            if (aiSquad.ID == id)
                return aiSquad;
        }
        return null;
    }

    /// <summary>
    /// Returns the first squad whose membership matches, or null when none does.
    /// </summary>
    public AISquad GetAISquadByCreatures(List<Creature> creatures)
    {
        foreach (AISquad aiSquad in AISquads)
        {
            if (aiSquad.IsSquad(creatures))
                return aiSquad;
        }
        return null;
    }

    /// <summary>
    /// An index outside the list returns null instead of throwing.
    /// </summary>
    public AISquad GetAISquadByIndex(int index)
    {
        if (index < 0 || index >= AISquads.Count)
        {
            return null;
        }
        return AISquads[index];
    }
}
