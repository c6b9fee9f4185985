/*
 * Tracks one NPC's relationships with other NPCs in a map keyed by Npc, alongside conversation and
 * partner sub-controllers. Init binds the Npc and starts the sub-controllers. LoadAfterAllInit
 * restores the map from a save, keeping only entries whose Npc resolved, and Save writes it back.
 * GetSortedNpcRelationShipInfos filters living NPCs by diplomacy and prison ties under the
 * AIRelationShipManager visibility flags and orders them with ComparerRS. The remaining methods
 * read or change one entry, and do nothing or return null or 0 when the target has no entry.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class NpcRelationShipController : CreatureRelationShipController
{
    public Npc Npc;
    public NpcRelationShipConversationController NpcRelationShipConversationController = new NpcRelationShipConversationController();
    public NpcRelationShipPartnerController NpcRelationShipPartnerController = new NpcRelationShipPartnerController();

    /// <summary>
    /// Both values start at 1024; in this class they are only copied by Save and LoadAfterAllInit.
    /// </summary>
    public int SRIDSERVER = 1024;
    public int SRIDCLIENT = 1024;

    public Dictionary<Npc, NpcRelationShipInfo> NpcRelationShipInfos = new Dictionary<Npc, NpcRelationShipInfo>();
    /// <summary>
    /// Static and reused: every controller shares this one list, so the next call on any NPC
    /// overwrites the previous result.
    /// </summary>
    private static List<NpcRelationShipInfo> NpcRelationShipInfosSorted = new List<NpcRelationShipInfo>();
    private static ComparerRS comparerRS = new ComparerRS();




    public override void Init(object referencedObject, long timeStamp)
    {      
        // referencedObject must be an Npc; the cast throws otherwise.
        this.Npc = (Npc)referencedObject;

        base.Init(referencedObject, timeStamp);

        NpcRelationShipConversationController.Init(Npc, timeStamp);
        NpcRelationShipPartnerController.Init(this.Npc, timeStamp);
    }

    /// <summary>
    /// Entries whose Npc loads as null are skipped. Dictionary.Add throws if a second saved entry
    /// resolves to the same Npc.
    /// </summary>
    public void LoadAfterAllInit(Npc npc, SaveNpcRelationShipController save)
    {
        this.Npc = npc;
        this.SRIDCLIENT = save.SRIDCLIENT;
        this.SRIDSERVER = save.SRIDSERVER;

        foreach (SaveNpcRelationShipInfo npcRelationShipInfo in save.SaveNpcRelationShipInfos)
        {
            NpcRelationShipInfo rsi = new NpcRelationShipInfo();
            rsi.Load(npcRelationShipInfo);
            if (rsi.Npc != null)
            {
                this.NpcRelationShipInfos.Add(rsi.Npc, rsi);
            }
        }

        NpcRelationShipConversationController.Load(npc, save.NpcRelationShipConversationController);
        NpcRelationShipPartnerController.Load(npc, save.NpcRelationShipPartnerController);
    }

    public SaveNpcRelationShipController Save()
    {
        SaveNpcRelationShipController s = new SaveNpcRelationShipController();

        s.SRIDCLIENT = SRIDCLIENT;
        s.SRIDSERVER = SRIDSERVER;
        s.NpcRelationShipConversationController = NpcRelationShipConversationController.Save();
        s.NpcRelationShipPartnerController = NpcRelationShipPartnerController.Save();

        // Only values are written. Each NpcRelationShipInfo carries its own Npc, and Load uses it
        // to rebuild the key.
        foreach (KeyValuePair<Npc, NpcRelationShipInfo> npcInfo in NpcRelationShipInfos)
        {
            s.SaveNpcRelationShipInfos.Add(npcInfo.Value.Save());
        }

        return s;
    }





    public List<NpcRelationShipInfo> GetSortedNpcRelationShipInfos()
    {
        // Clears and refills the shared static list, so callers must finish with the result before
        // the next call.
        NpcRelationShipInfosSorted.Clear();

        List<int> allAIPlayerIDs = AIPlayerManager.GetAllAIPlayerIDs();

        foreach (KeyValuePair<Npc, NpcRelationShipInfo> item in NpcRelationShipInfos)
        {
            if (item.Value.Npc.NpcStatusController.IsDead()) { continue; } //skip dead npcs

            // Diplomacy runs from this NPC's owner toward the target's owner.
            AIPlayerManager.DIPLOMACY_TYPE dt = AIPlayerManager.GetDiplomacyType(Npc.NTIdentity.OwnerID, item.Value.Npc.NTIdentity.OwnerID);

            // The checks run in order and each entry is added at most once. First come own-player
            // NPCs and prison ties with this owner, then allies and ties with other players, then
            // neutral, then hostile.
            if(AIRelationShipManager.IS_VIS_OWN)
            {
                if(dt == AIPlayerManager.DIPLOMACY_TYPE.MAINPLAYER)
                {
                    NpcRelationShipInfosSorted.Add(item.Value);
                    continue;
                }

                //Always visualize the Imprisoned NPcs of the OWNER. On top of that the prisoners of the OWN player
                if (item.Value.Npc.NpcPrisonerController.IsNpcImprisonedBy(Npc.NTIdentity.OwnerID))
                {
                    NpcRelationShipInfosSorted.Add(item.Value);
                    continue;
                }
                // The target is also kept when its owner currently holds this NPC prisoner.
                if(Npc.NpcPrisonerController.IsNpcImprisonedBy(item.Value.Npc.NTIdentity.OwnerID))
                {
                    NpcRelationShipInfosSorted.Add(item.Value);
                    continue;
                }
            }



            if (AIRelationShipManager.IS_VIS_ALLIED)
            {
                if (dt == AIPlayerManager.DIPLOMACY_TYPE.ALLIED)
                {
                    NpcRelationShipInfosSorted.Add(item.Value);
                    continue;
                }

                bool isAdded = false;
                // Every other player ID is tried. If this NPC is imprisoned by one of them, every
                // target passes here whatever its own state.
                foreach (int id in allAIPlayerIDs)
                {
                    if (id == Npc.NTIdentity.OwnerID)
                    {
                        continue;
                    }
                    if (item.Value.Npc.NpcPrisonerController.IsNpcImprisonedBy(id))
                    {
                        NpcRelationShipInfosSorted.Add(item.Value);
                        isAdded = true;
                        break;
                    }
                    if (Npc.NpcPrisonerController.IsNpcImprisonedBy(id))
                    {
                        NpcRelationShipInfosSorted.Add(item.Value);
                        isAdded = true;
                        break;
                    }
                }
                if (isAdded)
                {
                    continue;
                }
            }

            if (AIRelationShipManager.IS_VIS_NEUTRAL)
            {
                if (dt == AIPlayerManager.DIPLOMACY_TYPE.NEUTRAL)
                {
                    NpcRelationShipInfosSorted.Add(item.Value);
                    continue;
                }
            }

            if (AIRelationShipManager.IS_VIS_HOSTILE)
            {
                if (dt == AIPlayerManager.DIPLOMACY_TYPE.HOSTILE)
                {
                    NpcRelationShipInfosSorted.Add(item.Value);
                    continue;
                }
            }
        }

        // Entries with SRs come before those without, then higher TotalValue comes first.
        // List.Sort is not stable, so equal entries keep no set order.
        NpcRelationShipInfosSorted.Sort(comparerRS);

        return NpcRelationShipInfosSorted;
    }

    public bool HasMetNpc(Npc npcTarget)
    {
        if (!NpcRelationShipInfos.ContainsKey(npcTarget))
        {
            return false;
        }

        return NpcRelationShipInfos[npcTarget].IsMet;
    }

    public void SetMetNpc(Npc npcTarget)
    {
        // An unknown target is ignored; no entry is created.
        if (!NpcRelationShipInfos.ContainsKey(npcTarget))
        {
            return;
        }

        NpcRelationShipInfos[npcTarget].IsMet = true;
    }

    public void AddSRSpecial(SRSpecial sr, Npc npcTarget)
    {
        if (!NpcRelationShipInfos.ContainsKey(npcTarget))
        {
            return;
        }

        // TotalValue is recalculated after every change, so later sorting sees the new value.
        NpcRelationShipInfos[npcTarget].SRs.Add(sr);
        NpcRelationShipInfos[npcTarget].RecalcualteTotalValue();
    }

    public void RemoveSRSpecial(int itemID, Npc npcTarget)
    {
        if (!NpcRelationShipInfos.ContainsKey(npcTarget))
        {
            return;
        }

        NpcRelationShipInfos[npcTarget].RemoveSRByItemID(itemID);
        NpcRelationShipInfos[npcTarget].RecalcualteTotalValue();
    }


    public NpcRelationShipInfo GetNpcReleationShipInfo(Npc npcTarget)
    {
        if (npcTarget == null)
        {
            return null;
        }
        if (!NpcRelationShipInfos.ContainsKey(npcTarget))
        {
            return null;
        }

        return NpcRelationShipInfos[npcTarget];
    }

    public int GetCountOfItemsInSR(Npc npcTarget, ItemSR item)
    {
        if (!NpcRelationShipInfos.ContainsKey(npcTarget))
        {
            return 0;
        }

        // Counts the SRs whose ItemSR == item; the result is 0 for an unknown target.
        int count = 0;
        foreach(SRBase sr in NpcRelationShipInfos[npcTarget].SRs)
        {
            if (sr.ItemSR == item)
            {
                count++;
            }
        }

        return count;
    }


    /// <summary>
    /// Ranks any entry with SRs above one without, whatever their values. An entry worth 5 with one
    /// SR comes before one worth 50 with none, while two entries that both have SRs order 50 before
    /// 5.
    /// </summary>
    public class ComparerRS : IComparer<NpcRelationShipInfo>
    {
        public int Compare(NpcRelationShipInfo n0, NpcRelationShipInfo n1)
        {
            if(n0.SRs.Count == 0 && n1.SRs.Count != 0)
            {
                return 1;
            }
            if (n0.SRs.Count != 0 && n1.SRs.Count == 0)
            {
                return -1;
            }

            if (n0.TotalValue < n1.TotalValue)
            {
                return 1;
            }
            if (n0.TotalValue > n1.TotalValue)
            {
                return -1;
            }
            return 0;
        }
    }
}
