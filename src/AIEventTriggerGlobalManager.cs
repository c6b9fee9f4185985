/*
 * Holds the global event tables and turns them into timing and spawn choices for the global
 * controller. LoadAIEventTriggerGlobalContainer installs and checks the tables. The
 * GetAIEventTriggerGlobalInfoByAITech_ methods pick the entry for the current tech level. Each
 * spawn-info getter makes two weighted draws from that entry: first an event index, then a group
 * key from that index's sub-info. The draws share the static TChance, so each draw clears it first
 * and draws must not interleave.
 */
using System;
using UnityEngine;

public static class AIEventTriggerGlobalManager
{
    /// <summary>
    /// Starts with empty lists. The tech lookups read index 0, so a container must be loaded before
    /// any spawn info is requested.
    /// </summary>
    public static AIEventTriggerGlobalContainer AIInfo = new AIEventTriggerGlobalContainer();

    /// <summary>
    /// These are the bounds passed to TRandom.Range, and AddUpcomingEvent multiplies the drawn
    /// value by 1000, so a draw of 24000 starts an event 24000000 later. The scavenger retry bounds
    /// equal the normal ones, so a failed scavenger run keeps the usual spacing. The environment
    /// retry range lies well below its normal range.
    /// </summary>
    private static Vector2 SPAWNRATE_ANIMALGROUP = new Vector2((float)21600, (float)28800);
    private static Vector2 SPAWNRATE_SCAVENGER = new Vector2((float)1440, (float)2160);
    private static Vector2 SPAWNRATE_SCAVENGER_RETRY = new Vector2((float)1440, (float)2160);
    private static Vector2 SPAWNRATE_ENVIRONMENT = new Vector2((float)21600, (float)32400);
    private static Vector2 SPAWNRATE_ENVIRONMENT_RETRY = new Vector2((float)2880, (float)5760);


    /// <summary>
    /// INVALID selects the retry bounds; any other outcome selects the normal ones.
    /// </summary>
    public static float CalculateScavengerTime(AIETAIGlobalController.EXECUTE_RETURN executeReturn)
    {
        float time = TRandom.Range(executeReturn == AIETAIGlobalController.EXECUTE_RETURN.INVALID ? SPAWNRATE_SCAVENGER_RETRY : SPAWNRATE_SCAVENGER);

        return time;
    }

    public static float CalculateEnvironmentTime(AIETAIGlobalController.EXECUTE_RETURN executeReturn)
    {
        float time = TRandom.Range(executeReturn == AIETAIGlobalController.EXECUTE_RETURN.INVALID ? SPAWNRATE_ENVIRONMENT_RETRY : SPAWNRATE_ENVIRONMENT);

        return time;
    }

    /// <summary>
    /// Expects the chosen entry to have at least one ID. AIPlayerID is fixed at -1 and
    /// EquipmentPoints at 250.
    /// </summary>
    public static ScavengerSpawnInfo GetScavengerSpawnInfo()
    {
        AIEventTriggerGlobalInfo aiInfo = GetAIEventTriggerGlobalInfoByAITech_Scavenger();

        // Weights are registered against the list index, not the event ID, so the drawn index can
        // then select both the ID and the matching sub-info. Drawing index 1 yields
        // AIEventIDRequest[1] and the keys of AIEventSIRequest[1].
        TChance.Clear();
        for (int i = 0; i < aiInfo.AIEventIDRequest.Count; i++)
        {
            TChance.AddTProbability(i, aiInfo.AIEventPrRequest[i]);
        }
        TChance.Calculate();
        // The casts match what was added: int indices here, string keys in the second draw.
        int aiEventIndex = (int)TChance.GetWithProbability();
        //--------------------
        TChance.Clear();
        // The second draw only sees the chosen index's sub-info, so group keys are weighted within
        // that event alone.
        for (int i = 0; i < aiInfo.AIEventSIRequest[aiEventIndex].KeysSP.Count; i++)
        {
            TChance.AddTProbability(aiInfo.AIEventSIRequest[aiEventIndex].KeysSP[i], aiInfo.AIEventSIRequest[aiEventIndex].KeysPR[i]);
        }
        TChance.Calculate();
        string key = (string)TChance.GetWithProbability();

        ScavengerSpawnInfo spawnInfo = new ScavengerSpawnInfo()
        {
            AIEventID = aiInfo.AIEventIDRequest[aiEventIndex],
            AIPlayerID = -1,
            AIGroupKey = key,
            AIGroupIndex = aiEventIndex,
            EquipmentPoints = 250
        };

        return spawnInfo;
    }

    /// <summary>
    /// Animal groups have no retry range, so the delay ignores the last run's outcome.
    /// </summary>
    public static float CalculateAnimalGroupTime()
    {
        float time = TRandom.Range(SPAWNRATE_ANIMALGROUP);

        return time;
    }

    /// <summary>
    /// Same two-draw scheme as GetScavengerSpawnInfo, without EquipmentPoints; AIGroupIndex records
    /// the drawn index.
    /// </summary>
    public static AnimalGroupSpawnInfo GetAnimalGroupSpawnInfo()
    {
        AIEventTriggerGlobalInfo aiInfo = GetAIEventTriggerGlobalInfoByAITech_AnimalHerd();

        TChance.Clear();
        for (int i = 0; i < aiInfo.AIEventIDRequest.Count; i++)
        {
            TChance.AddTProbability(i, aiInfo.AIEventPrRequest[i]);
        }
        TChance.Calculate();
        int aiEventIndex = (int)TChance.GetWithProbability();
        //--------------------
        TChance.Clear();
        for (int i = 0; i < aiInfo.AIEventSIRequest[aiEventIndex].KeysSP.Count; i++)
        {
            TChance.AddTProbability(aiInfo.AIEventSIRequest[aiEventIndex].KeysSP[i], aiInfo.AIEventSIRequest[aiEventIndex].KeysPR[i]);
        }
        TChance.Calculate();
        string key = (string)TChance.GetWithProbability();

        AnimalGroupSpawnInfo spawnInfo = new AnimalGroupSpawnInfo()
        {
            AIEventID = aiInfo.AIEventIDRequest[aiEventIndex],
            AIPlayerID = -1,
            AIGroupKey = key,
            AIGroupIndex = aiEventIndex,
        };

        return spawnInfo;
    }

    public struct AnimalGroupSpawnInfo
    {
        public int AIEventID;

        public int AIPlayerID;
        public string AIGroupKey;
        public int AIGroupIndex;
    }

    public struct ScavengerSpawnInfo
    {
        public int AIEventID;

        public int AIPlayerID;
        public string AIGroupKey;
        public int AIGroupIndex;
        public int EquipmentPoints;
    }

    public static EnvironmentSpawnInfo GetEnvironmentSpawnInfo()
    {
        AIEventTriggerGlobalInfo aiInfo = GetAIEventTriggerGlobalInfoByAITech_Environment();

        // An entry with no event IDs yields null, which ExecuteUpcomingEventServer treats as
        // nothing to spawn.
        if(aiInfo.AIEventIDRequest.Count == 0)
        {
            return null;
        }

        TChance.Clear();
        for (int i = 0; i < aiInfo.AIEventIDRequest.Count; i++)
        {
            TChance.AddTProbability(i, aiInfo.AIEventPrRequest[i]);
        }
        TChance.Calculate();
        int aiEventIndex = (int)TChance.GetWithProbability();
        //--------------------
        TChance.Clear();
        for (int i = 0; i < aiInfo.AIEventSIRequest[aiEventIndex].KeysSP.Count; i++)
        {
            TChance.AddTProbability(aiInfo.AIEventSIRequest[aiEventIndex].KeysSP[i], aiInfo.AIEventSIRequest[aiEventIndex].KeysPR[i]);
        }
        TChance.Calculate();
        string key = (string)TChance.GetWithProbability();

        EnvironmentSpawnInfo spawnInfo = new EnvironmentSpawnInfo()
        {
            AIEventID = aiInfo.AIEventIDRequest[aiEventIndex],
            AIPlayerID = -1,
            AIGroupKey = key,
            AIGroupIndex = aiEventIndex,
        };

        return spawnInfo;
    }

    /// <summary>
    /// A class rather than a struct, so GetEnvironmentSpawnInfo can return null.
    /// </summary>
    public class EnvironmentSpawnInfo
    {
        public int AIEventID;

        public int AIPlayerID;
        public string AIGroupKey;
        public int AIGroupIndex;
    }

    /// <summary>
    /// AIInfo is replaced before any check, so a failing check still leaves the new container
    /// installed. Each category gets the same checks: the ID count equals the weight count, the
    /// sub-info count equals the weight count, each sub-info's weight and key counts match, and the
    /// category holds exactly 7 entries. Any mismatch throws.
    /// </summary>
    public static void LoadAIEventTriggerGlobalContainer(AIEventTriggerGlobalContainer aiInfo)
    {
        AIInfo = aiInfo;

        foreach (AIEventTriggerGlobalInfo aiEventTriggerColonistRequestInfo in aiInfo.AIEventTriggerGlobalInfosAnimalHerd)
        {
            if (aiEventTriggerColonistRequestInfo.AIEventIDRequest.Count != aiEventTriggerColonistRequestInfo.AIEventPrRequest.Count)
            {
                throw new Exception("IDs and Probabilities wrong count - " + aiEventTriggerColonistRequestInfo.TechKey);
            }
            if (aiEventTriggerColonistRequestInfo.AIEventSIRequest.Count != aiEventTriggerColonistRequestInfo.AIEventPrRequest.Count)
            {
                throw new Exception("IDs and Probabilities wrong count - " + aiEventTriggerColonistRequestInfo.TechKey);
            }
            foreach (AIEventTriggerGlobalSubInfo aiEventTriggerColonistRequestSubInfo in aiEventTriggerColonistRequestInfo.AIEventSIRequest)
            {
                if (aiEventTriggerColonistRequestSubInfo.KeysPR.Count != aiEventTriggerColonistRequestSubInfo.KeysSP.Count)
                {
                    throw new Exception("IDs and Probabilities wrong count SUB - " + aiEventTriggerColonistRequestInfo.TechKey);
                }
            }
        }

        if (aiInfo.AIEventTriggerGlobalInfosAnimalHerd.Count != 7)
        {
            throw new Exception("Not all techkeys used");
        }

        //-------
        //-------
        //-------

        foreach (AIEventTriggerGlobalInfo aiEventTriggerColonistRequestInfo in aiInfo.AIEventTriggerGlobalInfosScavenger)
        {
            if (aiEventTriggerColonistRequestInfo.AIEventIDRequest.Count != aiEventTriggerColonistRequestInfo.AIEventPrRequest.Count)
            {
                throw new Exception("IDs and Probabilities wrong count - " + aiEventTriggerColonistRequestInfo.TechKey);
            }
            if (aiEventTriggerColonistRequestInfo.AIEventSIRequest.Count != aiEventTriggerColonistRequestInfo.AIEventPrRequest.Count)
            {
                throw new Exception("IDs and Probabilities wrong count - " + aiEventTriggerColonistRequestInfo.TechKey);
            }
            foreach (AIEventTriggerGlobalSubInfo aiEventTriggerColonistRequestSubInfo in aiEventTriggerColonistRequestInfo.AIEventSIRequest)
            {
                if (aiEventTriggerColonistRequestSubInfo.KeysPR.Count != aiEventTriggerColonistRequestSubInfo.KeysSP.Count)
                {
                    throw new Exception("IDs and Probabilities wrong count SUB - " + aiEventTriggerColonistRequestInfo.TechKey);
                }
            }
        }

        if (aiInfo.AIEventTriggerGlobalInfosScavenger.Count != 7)
        {
            throw new Exception("Not all techkeys used");
        }

        //-------
        //-------
        //-------

        foreach (AIEventTriggerGlobalInfo aiEventTriggerColonistRequestInfo in aiInfo.AIEventTriggerGlobalInfosEnvironment)
        {
            if (aiEventTriggerColonistRequestInfo.AIEventIDRequest.Count != aiEventTriggerColonistRequestInfo.AIEventPrRequest.Count)
            {
                throw new Exception("IDs and Probabilities wrong count - " + aiEventTriggerColonistRequestInfo.TechKey);
            }
            if (aiEventTriggerColonistRequestInfo.AIEventSIRequest.Count != aiEventTriggerColonistRequestInfo.AIEventPrRequest.Count)
            {
                throw new Exception("IDs and Probabilities wrong count - " + aiEventTriggerColonistRequestInfo.TechKey);
            }
            foreach (AIEventTriggerGlobalSubInfo aiEventTriggerColonistRequestSubInfo in aiEventTriggerColonistRequestInfo.AIEventSIRequest)
            {
                if (aiEventTriggerColonistRequestSubInfo.KeysPR.Count != aiEventTriggerColonistRequestSubInfo.KeysSP.Count)
                {
                    throw new Exception("IDs and Probabilities wrong count SUB - " + aiEventTriggerColonistRequestInfo.TechKey);
                }
            }
        }

        if (aiInfo.AIEventTriggerGlobalInfosEnvironment.Count != 7)
        {
            throw new Exception("Not all techkeys used");
        }
    }

    /// <summary>
    /// Starts from entry 0 whatever its key, and every later entry whose key is valid for all
    /// players replaces it, so the highest such index wins. With entries 2 and 4 valid and 5 not,
    /// entry 4 is returned. The scavenger and environment versions work the same way.
    /// </summary>
    public static AIEventTriggerGlobalInfo GetAIEventTriggerGlobalInfoByAITech_AnimalHerd()
    {
        AIEventTriggerGlobalInfo aiEventTriggerGlobalInfo = AIInfo.AIEventTriggerGlobalInfosAnimalHerd[0];

        for (int i = 1; i < AIInfo.AIEventTriggerGlobalInfosAnimalHerd.Count; i++)
        {
            if (AIPlayerManager.IsAITechKeyValidAllPlayers(AIInfo.AIEventTriggerGlobalInfosAnimalHerd[i].TechKey))
            {
                aiEventTriggerGlobalInfo = AIInfo.AIEventTriggerGlobalInfosAnimalHerd[i];
            }
        }

        return aiEventTriggerGlobalInfo;
    }

    public static AIEventTriggerGlobalInfo GetAIEventTriggerGlobalInfoByAITech_Scavenger()
    {
        AIEventTriggerGlobalInfo aiEventTriggerGlobalInfo = AIInfo.AIEventTriggerGlobalInfosScavenger[0];

        for (int i = 1; i < AIInfo.AIEventTriggerGlobalInfosScavenger.Count; i++)
        {
            if (AIPlayerManager.IsAITechKeyValidAllPlayers(AIInfo.AIEventTriggerGlobalInfosScavenger[i].TechKey))
            {
                aiEventTriggerGlobalInfo = AIInfo.AIEventTriggerGlobalInfosScavenger[i];
            }
        }

        return aiEventTriggerGlobalInfo;
    }

    public static AIEventTriggerGlobalInfo GetAIEventTriggerGlobalInfoByAITech_Environment()
    {
        AIEventTriggerGlobalInfo aiEventTriggerGlobalInfo = AIInfo.AIEventTriggerGlobalInfosEnvironment[0];

        for (int i = 1; i < AIInfo.AIEventTriggerGlobalInfosEnvironment.Count; i++)
        {
            if (AIPlayerManager.IsAITechKeyValidAllPlayers(AIInfo.AIEventTriggerGlobalInfosEnvironment[i].TechKey))
            {
                aiEventTriggerGlobalInfo = AIInfo.AIEventTriggerGlobalInfosEnvironment[i];
            }
        }

        return aiEventTriggerGlobalInfo;
    }
}
