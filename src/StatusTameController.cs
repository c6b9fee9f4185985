/*
 * Holds an animal's taming state: pet, lure, cage and sale flags; timers for the next tame
 * interaction, owner switch and feeding; its owned animals and NPC owner; and a trust and
 * action-point record per AI player. Init looks up the trust threshold container from the animal
 * item and starts the interaction and feed timers. Loading runs in two steps: Load restores values
 * and trust records, and LoadAfter restores references to other objects, which are saved as
 * identity IDs. Trust getters fall back to -1 or 0 when no container or record exists, while
 * setters create a record when needed.
 */
using UnityEngine;
using System.Collections.Generic;
//tame states and timer for interaction
public class StatusTameController
{
    public CreatureStatusController StatusController;

    public NpcTrustInfoContainer NpcTrustInfoContainer;
    /// <summary>
    /// Keyed by AI player ID, and each entry's AIPlayerID matches its key.
    /// </summary>
    public Dictionary<int, AIPlayerTrustInfo> AIPlayerTrustInfos = new Dictionary<int, AIPlayerTrustInfo>() { };

    //pets
    public bool IsPet = false;
    public bool IsLured = false;
    public bool IsCageLocked = false;
    public bool IsSellItem;
    public int BuildComponentCageID = -1;


    public int LinkedAIEventID = -1;
            
    public NTTimerExpire NTTimerNextTameInteraction = new NTTimerExpire(10000);
    public NTTimerExpire NTTimerNextOwnerSwitch = new NTTimerExpire(10000);

    /// <summary>
    /// Used as the sort key when GetAnimalsLastPetAnimalOwner orders owned animals.
    /// </summary>
    public long TimeStampLastGotPetAnimal;

    public NTTimerExpire NTTimerNextAnimalFeed = new NTTimerExpire(10000);
    /// <summary>
    /// Units recorded at the last timer restart; while the feed timer runs, GetWantAnimalFeedUnits
    /// subtracts them from the feeder amount.
    /// </summary>
    public int LastUnitsAnimalFeed;

    public List<Animal> AnimalsOwn = new List<Animal>() { };
    public Npc NpcOwner;

    /// <summary>
    /// Not part of Save or Load, so it starts fresh after loading.
    /// </summary>
    public NTTimerExpire NTTimerExpireAutoTameBlockServerNotSaved = new NTTimerExpire(2000);

    
    public void Init(CreatureStatusController statusController, ItemAnimal item, long timeStamp)
    {
        this.StatusController = statusController;
        // With no item the trust container stays null, so the trust threshold getters return -1.
        if(item == null)
        {
            return;
        }
        NpcTrustInfoContainer = AITameManager.GetNpcTrustInfoContainerByKey(item.PSITameInfo.KeyNpcTrustInfoContainer);

        // Both timers use the x component of NEXT_INTERACTIONRANGE_NORMAL times 1000, and the feed
        // timer also records one full feeder amount as used.
        ReInitNextTameInteractionTimer(timeStamp, (long)(AITameManager.NEXT_INTERACTIONRANGE_NORMAL.x * 1000));
        ReInitAnimalFeedNextTimer(timeStamp, (long)(AITameManager.NEXT_INTERACTIONRANGE_NORMAL.x * 1000), item.PSIAnimalFoodInfo.ConsumeUnitsFeeder);
    }

    public void Load(SaveStatusTameController save)
    {
        IsPet = save.IsPet;
        IsLured = save.IsLured;
        IsCageLocked = save.IsCageLocked;
        IsSellItem = save.IsSellItem;
        BuildComponentCageID = save.BuildComponentCageID;
        LinkedAIEventID = save.LinkedAIEventID;

        TimeStampLastGotPetAnimal = save.TimeStampLastGotPetAnimal;

        LastUnitsAnimalFeed = save.LastUnitsAnimalFeed;

        NTTimerNextTameInteraction.Load(save.NTTimerNextTameInteraction);
        NTTimerNextOwnerSwitch.Load(save.NTTimerNextOwnerSwitch);
        NTTimerNextAnimalFeed.Load(save.NTTimerNextAnimalFeed);

        // Entries are added to the existing dictionary without clearing it. Dictionary.Add throws
        // if a remapped ID is already present, for example when two saved IDs map to the same
        // owner.
        foreach (var item in save.AIPlayerTrustInfos)
        {
            AIPlayerTrustInfo aiPlayerTrustInfo = new AIPlayerTrustInfo();            
            aiPlayerTrustInfo.Load(item);
            AIPlayerTrustInfos.Add(aiPlayerTrustInfo.AIPlayerID, aiPlayerTrustInfo);
        }
    }

    /// <summary>
    /// Must run after the referenced objects are registered with NTIdentityManager, because it
    /// resolves saved IDs into the owner NPC and the owned animals.
    /// </summary>
    public void LoadAfter(SaveStatusTameController save)
    {
        NpcOwner = NTIdentityManager.GetObjectAs<Npc>(save.NpcOwner);

        foreach (var item in save.AnimalsOwn)
        {
            Animal animal = NTIdentityManager.GetObjectAs<Animal>(item);
            AnimalsOwn.Add(animal);
        }
    }

    public SaveStatusTameController Save()
    {
        SaveStatusTameController save = new SaveStatusTameController();
        save.IsInit = true;
        save.IsPet = IsPet;
        save.IsLured = IsLured;
        save.IsCageLocked = IsCageLocked;
        save.IsSellItem = IsSellItem;
        save.BuildComponentCageID = BuildComponentCageID;
        save.LinkedAIEventID = LinkedAIEventID;

        save.TimeStampLastGotPetAnimal = TimeStampLastGotPetAnimal;
        
        save.LastUnitsAnimalFeed = LastUnitsAnimalFeed;

        save.NTTimerNextTameInteraction = NTTimerNextTameInteraction.Save();
        save.NTTimerNextOwnerSwitch = NTTimerNextOwnerSwitch.Save();
        save.NTTimerNextAnimalFeed = NTTimerNextAnimalFeed.Save();

        // References are saved as identity IDs, and owned animals whose ID lookup gives -1 are
        // left out.
        save.NpcOwner = NTIdentityManager.GetIDOfObject(NpcOwner);
        
        foreach (var item in AnimalsOwn)
        {            
            int ntID = (NTIdentityManager.GetIDOfObject(item));
            if(ntID != -1)
            {
                save.AnimalsOwn.Add(ntID);
            }            
        }

        foreach (var item in AIPlayerTrustInfos)
        {
            save.AIPlayerTrustInfos.Add(item.Value.Save());
        }        
        
        return save;
    }

    public void ReInitAnimalFeedNextTimer(long timeStamp, long maxTime, int unitsUsed)
    {
        NTTimerNextAnimalFeed.ReInit(timeStamp, maxTime);
        LastUnitsAnimalFeed = unitsUsed;
    }

    public int GetWantAnimalFeedUnits()
    {
        // Returns 0 when the referenced object is not an Animal or when the animal is not hungry.
        Animal animal = (StatusController.ReferencedObject as Animal);
        if (animal == null)
        {
            return 0;
        }
        ItemAnimal itemAnimal = animal.ItemCreature as ItemAnimal;
        bool isHungry = animal.LinkedCreatureStatusController.StatusFoodController.IsHungryAnimalFeed();
        if (isHungry == false)
        {
            return 0;
        }

        // Once the feed timer has finished, the animal wants a full portion. Before that it wants
        // only the rest: feeder 10 with 4 last recorded gives 6.
        if(NTTimerNextAnimalFeed.IsFinished() == true)
        {
            return itemAnimal.PSIAnimalFoodInfo.ConsumeUnitsFeeder;
        }
        int unitsToConsume =  itemAnimal.PSIAnimalFoodInfo.ConsumeUnitsFeeder - LastUnitsAnimalFeed;
        return unitsToConsume;
    }   

    public void ReInitNextTameInteractionTimer(long timeStamp, long maxTime)
    {
        NTTimerNextTameInteraction.ReInit(timeStamp, maxTime);
    }

    public void ReInitOwnerSwitchTimer(long timeStamp, long maxTime)
    {
        NTTimerNextOwnerSwitch.ReInit(timeStamp, maxTime);
    }

    public float GetTrustValueRequiredJoin()
    {
        if (NpcTrustInfoContainer == null || NpcTrustInfoContainer.NpcTrustInfos.Count <= 0)
        {
            return -1;
        }
        // Thresholds are read in container order: the first is the join threshold and the last is
        // full trust.
        return NpcTrustInfoContainer.NpcTrustInfos[0].TrustValueRequired;
    }

    public float GetTrustValueRequiredFull()
    {
        if (NpcTrustInfoContainer == null || NpcTrustInfoContainer.NpcTrustInfos.Count <= 0)
        {
            return -1;
        }
        if(Settings.IS_DEMOMODE == true)
        {
            // Demo mode stops one level short and uses the second-to-last threshold as full trust.
            return NpcTrustInfoContainer.NpcTrustInfos[NpcTrustInfoContainer.NpcTrustInfos.Count - 2].TrustValueRequired;
        }
        return NpcTrustInfoContainer.NpcTrustInfos[NpcTrustInfoContainer.NpcTrustInfos.Count - 1].TrustValueRequired;
    }

    public float GetTrustValueOnStartMenu()
    {
        // Needs at least two thresholds, because it reads the second one.
        if (NpcTrustInfoContainer == null || NpcTrustInfoContainer.NpcTrustInfos.Count < 2)
        {
            return -1;
        }
        return  NpcTrustInfoContainer.NpcTrustInfos[1].TrustValueRequired; 
    }

    public float GetFullTrustValue(int aiPlayerID)
    {
        if (AIPlayerTrustInfos.ContainsKey(aiPlayerID) == false)
        {
            return 0;
        }
        return AIPlayerTrustInfos[aiPlayerID].CurrentTrustValue;
    }

    public void SetFullTrustValue(int aiPlayerID, float fullTrustValue, long timeStamp)
    {
        // Caps the value at the full-trust threshold: with 100 required, 130 is stored as 100.
        // With no container the cap is -1.
        float maxTrustValue = GetTrustValueRequiredFull();
        if(fullTrustValue > maxTrustValue)
        {
            fullTrustValue = maxTrustValue;
        }

        // Trust levels before and after the change are compared, so combat values, pet defence and
        // UI are refreshed only when the level actually changes.
        int oldTrustLevel = AITameManager.GetCurrentTrustLevel(StatusController.ReferencedObject as Animal, aiPlayerID);

        AIPlayerTrustInfo aiPlayerTrustInfo = GetAIPlayerTrustInfo(aiPlayerID);
        aiPlayerTrustInfo.CurrentTrustValue = fullTrustValue;

        int newTrustLevel = AITameManager.GetCurrentTrustLevel(StatusController.ReferencedObject as Animal, aiPlayerID);

        if (oldTrustLevel != newTrustLevel)
        {
            AITameManager.TryAddAnimalAnimalCombatValues((StatusController.ReferencedObject as Animal), aiPlayerID, timeStamp);
            MoodFunctions.CheckGlobalDefencePets((StatusController.ReferencedObject as Animal).NTIdentity.OwnerID, false);
            (StatusController.ReferencedObject as Animal).UpdateUI();
        }
    }

    public float GetFullActionPoints(int aiPlayerID)
    {
        if (AIPlayerTrustInfos.ContainsKey(aiPlayerID) == false)
        {
            return 0;
        }
        return AIPlayerTrustInfos[aiPlayerID].CurrentActionPoints;
    }

    public void SetFullActionPoints(int aiPlayerID, float fullActionPoints)
    {
        AIPlayerTrustInfo aiPlayerTrustInfo = GetAIPlayerTrustInfo(aiPlayerID);        
        aiPlayerTrustInfo.CurrentActionPoints = fullActionPoints;
        // Clamped to 0..100, so 120 is stored as 100 and -5 as 0.
        aiPlayerTrustInfo.CurrentActionPoints = Mathf.Clamp(aiPlayerTrustInfo.CurrentActionPoints, 0, 100f);
    }

    


    private AIPlayerTrustInfo GetAIPlayerTrustInfo(int aiPlayerID)
    {
        // Creates and registers an empty record for an unknown player, so setters always have one
        // to write; the getters check ContainsKey instead and add nothing on read.
        if (AIPlayerTrustInfos.ContainsKey(aiPlayerID) == true)
        {
            return AIPlayerTrustInfos[aiPlayerID];
        }
        else
        {
            AIPlayerTrustInfo aiPlayerTrustInfoNew = new AIPlayerTrustInfo();
            aiPlayerTrustInfoNew.AIPlayerID = aiPlayerID;

            AIPlayerTrustInfos.Add(aiPlayerTrustInfoNew.AIPlayerID, aiPlayerTrustInfoNew);
            return aiPlayerTrustInfoNew;
        }
    }

    public bool ContainsAITrustValue(int ownerID)
    {
        if(AIPlayerTrustInfos.Count == 0)
        {
            return false;
        }
        return AIPlayerTrustInfos.ContainsKey(ownerID);
    }
        
    public void SetLured(bool value)
    {
        IsLured = value;
    }

    public void SetCageLocked(bool value, int buildComponentID)
    {
        IsCageLocked = value;
        BuildComponentCageID = buildComponentID;
    }

    public List<Animal> GetAnimalsLastPetAnimalOwner()
    {
        // Fills a static list shared by both sort methods and all instances. The returned list is
        // overwritten by the next call to either method, so callers must copy it to keep it.
        animalsLastPet.Clear();

        foreach (var item in AnimalsOwn)
        {
            animalsLastPet.Add(item);
        }

        // Sorts ascending by the time each animal was last petted, so the earliest-petted comes
        // first; every owned animal must be non-null here.
        animalsLastPet.Sort((Animal x, Animal y) =>
        {
            return x.LinkedCreatureStatusController.StatusTameController.TimeStampLastGotPetAnimal.CompareTo(y.LinkedCreatureStatusController.StatusTameController.TimeStampLastGotPetAnimal);
        });

        return animalsLastPet;
    }

    public List<Animal> GetAnimalsLastFeedAnimalOwner()
    {
        animalsLastPet.Clear();

        foreach (var item in AnimalsOwn)
        {
            animalsLastPet.Add(item);
        }

        animalsLastPet.Sort((Animal x, Animal y) =>
        {
            // Sorts ascending by the start timestamp of each animal's feed timer, so the animal
            // whose timer started earliest comes first.
            return x.LinkedCreatureStatusController.StatusTameController.NTTimerNextAnimalFeed.StartTimeStamp.CompareTo(y.LinkedCreatureStatusController.StatusTameController.NTTimerNextAnimalFeed.StartTimeStamp);
        });

        return animalsLastPet;
    }

    static List<Animal> animalsLastPet = new List<Animal>(); 

    public class AIPlayerTrustInfo
    {
        public int AIPlayerID = -1;
        public float CurrentTrustValue;
        public float CurrentActionPoints;

        public AIPlayerTrustInfo() { }

        public void Load(SaveStatusTameController.SaveAIPlayerTrustInfo save)
        {
            // Saved player IDs are remapped to current owner IDs on load, while Save writes the ID
            // unchanged.
            AIPlayerID = NTSettings.GetLoadMappedOwnerID(save.AIPlayerID);
            CurrentTrustValue = save.CurrentTrustValue;
            CurrentActionPoints = save.CurrentActionPoints;
        }

        public SaveStatusTameController.SaveAIPlayerTrustInfo Save()
        {
            SaveStatusTameController.SaveAIPlayerTrustInfo save = new SaveStatusTameController.SaveAIPlayerTrustInfo();
            save.AIPlayerID = AIPlayerID;
            save.CurrentTrustValue = CurrentTrustValue;
            save.CurrentActionPoints = CurrentActionPoints;
            return save;
        }
    }

}
