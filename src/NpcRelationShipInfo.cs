/*
 * Holds what one NPC feels about one other NPC: a list of relationship entries of three kinds,
 * their summed value, a met flag and a conversation timer. Save splits the entries into one list
 * per kind. Load rebuilds them in kind order and then recomputes the total, so after loading
 * TotalValue is the sum of every entry's GetValue. GetValue returns only that cached sum, so after
 * entries change RecalcualteTotalValue must run before it reflects them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class NpcRelationShipInfo
{
    public Npc Npc;

    public List<SRBase> SRs = new List<SRBase>();

    public int TotalValue;

    public bool IsMet = false;

    public NTTimerExpire NTTimerConversation = new NTTimerExpire(6 * 60 * 1000);

    public void Init(Npc npc, long timeStamp)
    {
        Npc = npc;
        NTTimerConversation.ReInit(timeStamp, (long)(TRandom.Range(AIRelationShipManager.CONV_TIMER_OTHER) * 1000f / 10f));
    }

    public SaveNpcRelationShipInfo Save()
    {
        SaveNpcRelationShipInfo save = new SaveNpcRelationShipInfo()
        {
            NpcID = Npc.NTIdentity.ID,
            IsMet = IsMet,
            NTTimerConversation = NTTimerConversation.Save()
        };

        // Each entry belongs to one of the three kinds, so it lands in exactly one list. An entry
        // whose type is plain SRBase matches none of the checks and is not written.
        foreach (SRBase sr in SRs)
        {
            if (sr is SRSpecial)
            {
                save.SaveSRSpecial.Add(((SRSpecial)sr).Save());
            }

            if (sr is SRTemporary)
            {
                save.SaveSRTemporary.Add(((SRTemporary)sr).Save());
            }

            if (sr is SRExpire)
            {
                save.SaveSRExpire.Add(((SRExpire)sr).Save());
            }
        }

        return save;
    }

    public void Load(SaveNpcRelationShipInfo save)
    {
        Npc = NTIdentityManager.GetObjectAs<Npc>(save.NpcID);
        IsMet = save.IsMet;
        NTTimerConversation.Load(save.NTTimerConversation);

        // Entries are appended to whatever SRs already holds, special first, then temporary, then
        // expiring.
        foreach (SaveSRSpecial saveSRSpecial in save.SaveSRSpecial)
        {
            SRSpecial s = new SRSpecial();
            s.Load(saveSRSpecial);
            SRs.Add(s);
        }

        foreach (SaveSRTemporary SaveSRTemporary in save.SaveSRTemporary)
        {
            SRTemporary s = new SRTemporary();
            s.Load(SaveSRTemporary);
            SRs.Add(s);
        }

        foreach (SaveSRExpire SaveSRExpire in save.SaveSRExpire)
        {
            SRExpire s = new SRExpire();
            s.Load(SaveSRExpire);
            SRs.Add(s);
        }

        RecalcualteTotalValue();
    }

    public int GetValue()
    {
        return TotalValue;
    }



    /// <summary>
    /// One list is shared by all instances. Each GetSRsSorted call clears and refills it, so a
    /// returned list changes on the next call from any instance.
    /// </summary>
    private static List<SRBase> SRsSorted = new List<SRBase>();

    public List<SRBase> GetSRsSorted()
    {
        SRsSorted.Clear();
        foreach (SRBase sr in SRs)
        {
            SRsSorted.Add(sr);
        }
        // Sorts by value, highest first: values 3, -2, 5 come out as 5, 3, -2.
        SRsSorted.Sort((SRBase x, SRBase y) => y.GetValue().CompareTo(x.GetValue()));
        return SRsSorted;
    }

    public void RecalcualteTotalValue()
    {
        TotalValue = 0;
        foreach (SRBase sr in SRs)
        {
            TotalValue += sr.GetValue();
        }
    }


    public bool IsSRByItemIDExisting(int id)
    {
        foreach (SRBase sr in SRs)
        {
            if (sr.ItemSR.ID == id)
            {
                return true;
            }
        }
        return false;
    }

    public SRBase GetSRBaseByItemID(ItemSR item)
    {
        foreach (SRBase sr in SRs)
        {
            if (sr.ItemSR == item)
            {
                return sr;
            }
        }
        return null;
    }

    public SRBase GetSRBaseByItemID(int id)
    {
        foreach (SRBase sr in SRs)
        {
            if (sr.ItemSR.ID == id)
            {
                return sr;
            }
        }
        return null;
    }

    public bool RemoveSRByItemID(int id)
    {
        for (int i = 0; i < SRs.Count; i++)
        {
            if (SRs[i].ItemSR.ID == id)
            {
                // Stepping i back after RemoveAt keeps the entry that slid into slot i from being
                // skipped, so every entry with that item ID is removed.
                SRs.RemoveAt(i--);
            }
        }

        return false;
    }
}
