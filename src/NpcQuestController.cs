/*
 * Keeps the quest offers one NPC holds, each an NpcQuestOption pointing to a quest controller by
 * ID, together with a quest-accept timer. SetUpQuests draws one quest by weighted chance from a
 * group's create info, creates its controller through AIQuestManager and records its ID.
 * RemoveNpcQuestOption drops an option again. Load appends saved options to the list without
 * clearing it first.
 */
using UnityEngine;
using System.Collections.Generic;

public class NpcQuestController : MonoBehaviour
{
	public Npc Npc {get; private set;}
    public string QuestKey;
    public NTTimerExpire NTTimerQuestAppect = new NTTimerExpire(1440000);
    public List<NpcQuestOption> NpcQuestOptions = new List<NpcQuestOption>();

    public void Init(Npc npc)
    {
		this.Npc = npc;
    }

    public void Load(SaveNpcQuestController save)
    {
        QuestKey = save.QuestKey;
        NTTimerQuestAppect.Load(save.NTTimerQuestAppect);

        foreach(SaveNpcQuestOption saveNpcQuestOption in save.SaveNpcQuestOptions)
        {
            NpcQuestOption npcQuestOption = new NpcQuestOption();
            npcQuestOption.Load(saveNpcQuestOption);
            NpcQuestOptions.Add(npcQuestOption);
        }
    }

    public SaveNpcQuestController Save()
    {
        SaveNpcQuestController save =  new SaveNpcQuestController()
        {
            QuestKey = this.QuestKey,
            NTTimerQuestAppect = NTTimerQuestAppect.Save()
        };

        foreach(NpcQuestOption npcQuestOption in NpcQuestOptions)
        {
            save.SaveNpcQuestOptions.Add(npcQuestOption.Save());
        }

        return save;
    }



    
    /// <summary>
    /// A null info, an empty chance table, an unknown quest key or a failed creation each return
    /// without adding an option. Once info is non-null, the accept timer has already been re-armed.
    /// </summary>
    public void SetUpQuests(AINpcGroupQuestCreateInfo aiQuestCreateInfo, long timeStamp, int aiPlayerIDTarget)
    {
        if (aiQuestCreateInfo == null)
        {
            return;
        }

        // QuestAcceptTime is scaled by 1000 and truncated to long.
        NTTimerQuestAppect.ReInit(timeStamp, (long)(aiQuestCreateInfo.QuestAcceptTime * 1000));        


        // TChance is shared static state: it is cleared, refilled with each entry weighted by its
        // Probability, and calculated before one entry is drawn.
        TChance.Clear();
        foreach (AINpcGroupQuestCreateInfoSingle aiNpcGroupQuestCreateInfoSingle in aiQuestCreateInfo.AINpcGroupQuestCreateInfosSingle)
        {
            TChance.AddTProbability(aiNpcGroupQuestCreateInfoSingle, aiNpcGroupQuestCreateInfoSingle.Probability);
        }
        TChance.Calculate();

        if (TChance.IsEmpty())
		{
			return;
		}

        AINpcGroupQuestCreateInfoSingle aiNpcGroupQuestCreateInfoChance = TChance.GetWithProbability() as AINpcGroupQuestCreateInfoSingle;
        AIQuestInfo aiQuestInfo = AIQuestManager.GetAIQuestInfo(aiNpcGroupQuestCreateInfoChance.KeyQuest);

        if (aiQuestInfo == null)
        {
            return;
        }

        // The new controller gets this Npc, the drawn entry's override values, a network random
        // seed and the target player ID.
        AIQuestController aiQuestController = AIQuestManager.CreateAIQuestController(
            aiQuestInfo, 
            aiNpcGroupQuestCreateInfoChance.AINpcGroupQuestOverrideValues,
            Npc,
            TRandom.GetRandomSeedNetwork(), 
            aiPlayerIDTarget);

        if (aiQuestController == null)
        {
            return;
        }

        NpcQuestOption npcQuestOption = new NpcQuestOption()
        {
            AIQuestControllerID = aiQuestController.ID
        };

        NpcQuestOptions.Add(npcQuestOption);
    }

    /// <summary>
    /// Removes only the first option with that controller ID. An unknown ID changes nothing.
    /// </summary>
    public void RemoveNpcQuestOption(int id)
    {
        for(int i = 0; i < NpcQuestOptions.Count; i++)
        {
            if(NpcQuestOptions[i].AIQuestControllerID == id)
            {
                NpcQuestOptions.RemoveAt(i);
                return;
            }
        }
    }


    public bool IsHaveQuest()
    {
        return NpcQuestOptions.Count > 0;
    }
}






public class NpcQuestOption
{
    public int AIQuestControllerID;


    public SaveNpcQuestOption Save()
    {
        return new SaveNpcQuestOption()
        {
            AIQuestControllerID = this.AIQuestControllerID
        };
    }

    public void Load(SaveNpcQuestOption save)
    {
        AIQuestControllerID = save.AIQuestControllerID;
    }
}
