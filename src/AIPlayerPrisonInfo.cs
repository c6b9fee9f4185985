/*
 * Tracks, for one AI player, which NPCs it holds as prisoners and which NPCs act as its guards,
 * each guard with an enabled flag, all keyed by NPC ID. Load rebuilds both lists from a save
 * record. LoadAfter must run afterwards, once NPC objects can be looked up by ID, to rebuild
 * prison-cell mood impacts and refresh each prisoner's UI. Save writes both lists back out.
 * CreateNTS_GU and SetUpFromNTS carry only the guard list as a state update, and the receiving
 * side replaces its whole list. The add methods refuse an ID that is already present.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIPlayerPrisonInfo
{
    public AIPlayer AIPlayer;
    
    public List<AIPrisonerInfo> AIPrisonerInfos = new List<AIPrisonerInfo>();
    public List<AIGuardInfo> AIGuardInfos = new List<AIGuardInfo>();

    #region Init & Load
    
    public AIPlayerPrisonInfo()
    {
        
    }
    
    public void Load(SaveAIPlayerPrisonInfo save)
    {
        // The stored owner ID is passed through the load mapping before the AIPlayer lookup, so
        // the raw saved value is never used directly.
        this.AIPlayer = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerID));
        // Entries are appended without clearing the lists first, so Load expects a freshly
        // constructed instance.
        foreach (var AIPrisonerInfoSave in save.AIPrisonerInfos)
        {
            AIPrisonerInfo aIPrisonerInfo = new AIPrisonerInfo();
            aIPrisonerInfo.NpcID = AIPrisonerInfoSave.NpcID;
            
            AIPrisonerInfos.Add(aIPrisonerInfo);
        }
        foreach (var AIGuardInfoSave in save.AIGuardInfos)
        {
            AIGuardInfo aiGuardInfo = new AIGuardInfo();
            aiGuardInfo.NpcID = AIGuardInfoSave.NpcID;
            aiGuardInfo.IsEnabled = AIGuardInfoSave.IsEnabled;
            
            AIGuardInfos.Add(aiGuardInfo);
        }
    }

    public void LoadAfter()
    {
        foreach (var partCaptInfo in AIPrisonerInfos)
        {
            // If an ID no longer resolves to an Npc, it is skipped, but its prisoner entry stays
            // in the list.
            Npc npc = NTIdentityManager.GetObjectAs<Npc>(partCaptInfo.NpcID);
            if (npc != null)
            {
                //We need to recalculatePrisonCellMoodImpactsforSingle, because it is not saved
                AIPrisonManager.ReCalculatePrisonCellMoodImpactsSingle(npc, NTTimeManager.NTTimeGame);
                npc.UpdateUIReInit();
                npc.UpdateUI();
            }
        }
    }
    
    #endregion
    
    #region NTS
    
    /// <summary>
    /// Only guard entries are packed, into an array of the same length and order as AIGuardInfos;
    /// prisoners are not part of this state update.
    /// </summary>
    public NTS_StateUpdateAIPrisonManagerGU CreateNTS_GU()
    {
        NTS_StateUpdateAIPrisonManagerGU nts_StateUpdateAIPrisonManager = new NTS_StateUpdateAIPrisonManagerGU();
        
        nts_StateUpdateAIPrisonManager.NTS_StateUpdateAIPrisonGuardInfos = new NTS_StateUpdateAIPrisonGuardInfo[AIGuardInfos.Count];
        for (int i = 0;i<AIGuardInfos.Count;i++)
        {
            nts_StateUpdateAIPrisonManager.NTS_StateUpdateAIPrisonGuardInfos[i] = new NTS_StateUpdateAIPrisonGuardInfo()
            {
                NTIDNpc = AIGuardInfos[i].NpcID,
                IsEnabled = AIGuardInfos[i].IsEnabled
            };
        }
        
        return nts_StateUpdateAIPrisonManager;
    }
    
    public void SetUpFromNTS(NTS_StateUpdateAIPrisonManagerGU nts)
    {
        // Clearing first makes the received array a full replacement, so an empty array leaves no
        // guards at all.
        AIGuardInfos.Clear();
        foreach (var stateUpdateAIPrisonGuardInfo in nts.NTS_StateUpdateAIPrisonGuardInfos)
        {
            AIGuardInfos.Add(new AIGuardInfo()
            {
                NpcID = stateUpdateAIPrisonGuardInfo.NTIDNpc,
                IsEnabled = stateUpdateAIPrisonGuardInfo.IsEnabled
            });
        }
    }
    
    #endregion
    
    #region Save
    
    public SaveAIPlayerPrisonInfo Save()
    {
        SaveAIPlayerPrisonInfo saveAIPlayerPrisonInfo = new SaveAIPlayerPrisonInfo();
        // AIPlayer must already be set, by Load or by assignment, because OwnerID is read from it
        // directly.
        saveAIPlayerPrisonInfo.AIPlayerID = AIPlayer.OwnerID;
        
        foreach (var info in AIPrisonerInfos)
        {
            SaveAIPlayerPrisonInfo.SaveAIPrisonerInfo saveAIPrisonerInfo = new SaveAIPlayerPrisonInfo.SaveAIPrisonerInfo();
            saveAIPrisonerInfo.NpcID = info.NpcID;
            
            saveAIPlayerPrisonInfo.AIPrisonerInfos.Add(saveAIPrisonerInfo);
        }
        
        foreach (var info in AIGuardInfos)
        {
            SaveAIPlayerPrisonInfo.SaveAIGuardInfo saveAIGuardInfo = new SaveAIPlayerPrisonInfo.SaveAIGuardInfo();
            saveAIGuardInfo.NpcID = info.NpcID;
            saveAIGuardInfo.IsEnabled = info.IsEnabled;
            
            saveAIPlayerPrisonInfo.AIGuardInfos.Add(saveAIGuardInfo);
        }
        
        return saveAIPlayerPrisonInfo;
    }
    
    #endregion


    #region Actions AI Prisoners

    /// <summary>
    /// Linear scan. If the ID is already a prisoner, it returns false and changes nothing;
    /// otherwise it appends the ID and returns true.
    /// </summary>
    public bool AddAIPrisonerInfo(int npcID)
    {   
        foreach (AIPrisonerInfo aiPrisonerInfo in AIPrisonerInfos)
        {
            if (aiPrisonerInfo.NpcID == npcID)
            {
                return false;
            }
        }

        AIPrisonerInfos.Add(new AIPrisonerInfo()
        {
            NpcID =  npcID
        });

        return true;
    }
    
    /// <summary>
    /// Only the first matching entry is removed, and the return value reports whether one was
    /// found.
    /// </summary>
    public bool RemoveAIPrisonerInfo(int npcID)
    {
        for (int i = 0; i < AIPrisonerInfos.Count; i++)
        {
            if (AIPrisonerInfos[i].NpcID == npcID)
            {
                AIPrisonerInfos.RemoveAt(i);
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Returns the stored entry itself, so changes made to it show up in this list; returns null
    /// when the ID is absent.
    /// </summary>
    public AIPrisonerInfo GetAIPrisonerInfoByNpcID(int npcID)
    {
        foreach (AIPrisonerInfo aiPrisonerInfo in AIPrisonerInfos)
        {
            if(aiPrisonerInfo.NpcID == npcID)
            {
                return aiPrisonerInfo;
            }
        }
        
        return null;
    }
    
    #endregion
    
    #region AI Guards
    
    /// <summary>
    /// New guards start enabled. A duplicate ID returns false and leaves the existing entry's flag
    /// as it was.
    /// </summary>
    public bool AddAIGuardInfo(int npcID)
    {
        foreach (AIGuardInfo aiGuardInfo in AIGuardInfos)
        {
            if (aiGuardInfo.NpcID == npcID)
            {
                return false;
            }
        }

        AIGuardInfos.Add(new AIGuardInfo()
        {
            NpcID =  npcID,
            IsEnabled = true
        });
        
        return true;
    }
    
    public bool RemoveAIGuardInfo(int npcID)
    {
        for (int i = 0; i < AIGuardInfos.Count; i++)
        {
            if (AIGuardInfos[i].NpcID == npcID)
            {
                AIGuardInfos.RemoveAt(i);
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Flips the flag of the first matching guard, for example from enabled to disabled, and
    /// returns true; returns false if the ID is not a guard.
    /// </summary>
    public bool SetAIGuardInfoSwitchEnabled(int npcID)
    {
        for (var iAI = 0; iAI < AIGuardInfos.Count; iAI++)
        {
            if(AIGuardInfos[iAI].NpcID == npcID)
            {
                AIGuardInfo gi = AIGuardInfos[iAI];
                gi.IsEnabled = !gi.IsEnabled;
                
                AIGuardInfos[iAI] = gi;
                
                return true;
            }
        }
        
        return false;
    }
    /// <summary>
    /// Sets the flag instead of toggling it, with the same lookup and return rule as
    /// SetAIGuardInfoSwitchEnabled.
    /// </summary>
    public bool SetAIGuardInfoEnabled(int npcID, bool isEnabled)
    {
        for (var iAI = 0; iAI < AIGuardInfos.Count; iAI++)
        {
            if(AIGuardInfos[iAI].NpcID == npcID)
            {
                AIGuardInfo gi = AIGuardInfos[iAI];
                gi.IsEnabled = isEnabled;
                
                AIGuardInfos[iAI] = gi;
                
                return true;
            }
        }
        
        return false;
    }
    
    public bool ContainesAIGuardInfo(int npcID)
    {
        foreach (AIGuardInfo aiGuardInfo in AIGuardInfos)
        {
            if(aiGuardInfo.NpcID == npcID)
            {
                return true;
            }
        }
        
        return false;
    }
    
    /// <summary>
    /// Returns false both for an unknown ID and for a listed but disabled guard;
    /// ContainesAIGuardInfo tells these two cases apart.
    /// </summary>
    public bool IsAIGuardInfoEnabled(int npcID)
    {
        foreach (AIGuardInfo aiGuardInfo in AIGuardInfos)
        {
            if(aiGuardInfo.NpcID == npcID && aiGuardInfo.IsEnabled)
            {
                return true;
            }
        }
        
        return false;
    }
    
    #endregion

    public class AIPrisonerInfo
    {
        public int NpcID;
    }
    
    public class AIGuardInfo
    {
        public int NpcID;
        public bool IsEnabled;
    }
}
