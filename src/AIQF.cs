/*
 * Picks a random live wild animal as an AI quest target, preferring animals that no hunt terrain
 * job already targets. It also links a creature to a quest controller and maps the gap between an
 * equipment value and the AI player's own to a difficulty tier from 0 to 4.
 */
using UnityEngine;


public static class AIQF
{
    /// <summary>
    /// Static scratch lists, shared by every call and cleared at the start of each search, so
    /// results from an earlier call never carry over.
    /// </summary>
    private static System.Collections.Generic.List<Creature> creaturesSearchCurrent = new System.Collections.Generic.List<Creature>();
    private static System.Collections.Generic.List<Creature> creaturesSearchFinal = new System.Collections.Generic.List<Creature>();
    public static Creature AIQ_SearchCreature()
    {
        creaturesSearchCurrent.Clear();
        creaturesSearchFinal.Clear();

        foreach (Animal creature in NpcManager.Animals)
        {
            // Dead, static, pet or cage-locked animals are never candidates.
            if (!creature.AnimalStatusController.IsAlive() || creature.IsStatic() || creature.AnimalStatusController.IsPet() || creature.AnimalStatusController.IsCageLocked())
            {
                continue;
            }
            
            creaturesSearchCurrent.Add(creature);
        }

        // The two passes below keep the shuffled order within each group: animals without a hunt
        // job come first, then animals that already have one. Index 0 is therefore a random
        // unhunted animal whenever one exists.
        TRandom.ShuffleListRandom(creaturesSearchCurrent);

        foreach (Animal animal in creaturesSearchCurrent)
        {
            if (TerrainJobManager.CheckIfTerrainJobsHuntAnimalAlreadyExists(animal) == null)
            {
                creaturesSearchFinal.Add(animal);
            }
        }
        
        foreach (Animal animal in creaturesSearchCurrent)
        {
            if (TerrainJobManager.CheckIfTerrainJobsHuntAnimalAlreadyExists(animal) != null)
            {
                creaturesSearchFinal.Add(animal);
            }
        }

        // Null only when every animal was filtered out above.
        if (creaturesSearchFinal.Count == 0)
        {
            return null;
        }

        return creaturesSearchFinal[0];
    }

    public static void LinkCreatueToAIQuestController(AIQuestController aiQuestController, Creature creature)
    {
        // Needs at least one icon link; the first link is pointed at the creature before
        // LinkCreature is called.
        aiQuestController.AIQuestIconLinks[0].ReferencedObject = creature;

        aiQuestController.LinkCreature(creature);
    }

    public static int CalculateDifficultyByEquipmentValue(int equipmentValue, int aiPlayerIDTarget)
    {
        int equipmentValueAISelf = AIF.CaluclateEquipValueOfAIPlayer(AIPlayerManager.GetAIPlayer(aiPlayerIDTarget));

        // Example: an equipmentValue of 300 against the AI's own 450 gives -150, which falls in
        // [-200, -100) and returns 1. A difference of exactly 0 returns 3, and 150 or more returns
        // 4.
        int difference = equipmentValue - equipmentValueAISelf;

        if (difference < -200)
        {
            return 0;   
        } 
        else if (difference < -100)
        {
            return 1;   
        }
        else if (difference < 0)
        {
            return 2;   
        }
        else if (difference < 150)
        {
            return 3;   
        }
        else
        {
            return 4;   
        }
    }
}
