/*
 * Runs a creature nest that holds one slot per creature type, each with a maximum, a current
 * count, a finished flag and a spawn timer. Slots are built from random or fixed create info, from
 * already spawned creatures for quests, or rebuilt by evolving to a new level. On the server, each
 * frame spawns creatures for every unfinished slot whose timer has expired, gated by one respawn
 * cooldown shared by all slots. Creature add and remove callbacks recount each slot from the full
 * creature list and flip its finished state. Abandoned or non-reproducing nests stop spawning.
 * Save and load persist the cooldown, hatch particles, abandoned flag and slots.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentNest : BuildComponent
{
    [SerializeField]
    private TParticleSystem TParticleSystemHatch;
    [SerializeField]
    private TParticleSystem TParticleSystemConstant;
    /// <summary>
    /// A single cooldown shared by all slots. Every slot checks it before spawning, and each spawn
    /// calls SetMin on it.
    /// </summary>
    private NTTimerCoolDown NTTimerRespawn = new NTTimerCoolDown(5000);
    public List<NestUnitSlot> NestUnitSlots = new List<NestUnitSlot>();
    public bool IsAbandoned = false;
    /// <summary>
    /// When true, UpdateServer spawns nothing.
    /// </summary>
    public bool IsNotReproducingUnits = false;

    public void InitBuildComponentNest()
    {
        if (BCM.UIIconFuelRequiredPanelScript != null)
        {
        }
        TParticleSystemHatch.Init();
        TParticleSystemConstant.Init();
        TParticleSystemConstant.Play();
        TParticleSystemConstant.SetSimulationSpeed(NTTimeManager.SPEED_MODIFIER);
    }

    /// <summary>
    /// Loaded slots are appended to NestUnitSlots without clearing it first. The constant particle
    /// effect is started at the current global speed.
    /// </summary>
    public void LoadBuildComponentNest(SaveBuildComponentNest save)
    {
        NTTimerRespawn.Load(save.ntTimerRespawn);
        IsAbandoned = save.IsAbandoned;
        TParticleSystemHatch.Init();
        TParticleSystemHatch.Load(save.TParticleSystemHatch);
        if (BCM.UIIconFuelRequiredPanelScript != null)
        {
        }
        foreach (SaveBuildComponentNest.SaveNestUnitSlot saveNest in save.NestUnitSlots)
        {
            NestUnitSlot nus = new NestUnitSlot();
            nus.Load(saveNest);
            NestUnitSlots.Add(nus);
        }
        TParticleSystemConstant.Init();
        TParticleSystemConstant.Play();
        TParticleSystemConstant.SetSimulationSpeed(NTTimeManager.SPEED_MODIFIER);
    }

    /// <summary>
    /// Slots are saved in list order, and Load re-adds them in the same order.
    /// </summary>
    public SaveBuildComponentNest SaveBuildComponentNest()
    {
        SaveBuildComponentNest save = new SaveBuildComponentNest()
        {
            ntTimerRespawn = NTTimerRespawn.Save(),
            TParticleSystemHatch = TParticleSystemHatch.Save(),
            IsAbandoned = IsAbandoned
        };
        foreach (NestUnitSlot nus in NestUnitSlots)
        {
            save.NestUnitSlots.Add(nus.Save());
        }
        return save;
    }

    /// <summary>
    /// These Load overloads only relink the controller, set an empty reward list and set MaxHealth.
    /// Unlike the Init variants, they leave the slots and CurrentHealth untouched.
    /// </summary>
    public void LoadFromAINestCreateInfo(AIControllerBase aiController, AIAnimalNestCreateInfo aiInfo)
    {
        LinkedAIController = aiController;
        BCM.LinkBCMRewardInfo(new List<ItemUnitResource>());
        BuildComponentStatusController.MaxHealth = aiInfo.NextMaxHealth;
    }

    public void LoadFromAINestCreateInfo(AIControllerBase aiController, AIHerdSpawnInfoNest aiInfo)
    {
        LinkedAIController = aiController;
        BCM.LinkBCMRewardInfo(new List<ItemUnitResource>());
        BuildComponentStatusController.MaxHealth = aiInfo.NextMaxHealth;
    }

    public void LoadFromAINestCreateInfo(AIControllerBase aiController, float maxHealth)
    {
        LinkedAIController = aiController;
        BCM.LinkBCMRewardInfo(new List<ItemUnitResource>());
        BuildComponentStatusController.MaxHealth = maxHealth;
    }

    /// <summary>
    /// Builds fresh slots from the generator using equipmentPoints and seed. They are sorted by
    /// creature ID so slot order, and therefore the slot index passed to the spawner, depends only
    /// on the IDs. The nest starts at full health.
    /// </summary>
    public void InitFromAINestCreateInfo(AIControllerBase aiController, AIAnimalNestCreateInfo aiInfo, int equipmentPoints, int seed, long timeStamp)
    {
        LinkedAIController = aiController;
        BCM.LinkBCMRewardInfo(new List<ItemUnitResource>());
        NestUnitSlots.Clear();
        List<AIAnimalNestUnitSlot> aiNus = NpcCreator.CreateAIAnimalNestUnitSlots(aiInfo.AIAnimalNestUnitSlots, new Vector2(1,1), equipmentPoints, seed);
        aiNus.Sort((x, y) => x.ItemCreatureID.CompareTo(y.ItemCreatureID));
        foreach (AIAnimalNestUnitSlot nus in aiNus)
        {
            NestUnitSlot n = new NestUnitSlot();
            n.Init(nus, timeStamp);
            NestUnitSlots.Add(n);
        }
        BuildComponentStatusController.MaxHealth = aiInfo.NextMaxHealth;
        BuildComponentStatusController.CurrentHealth = aiInfo.NextMaxHealth;
    }

    /// <summary>
    /// Same as the variant above, but uses the fixed-count generator with maxCount.
    /// </summary>
    public void InitFromAINestCreateInfo(AIControllerBase aiController, AIHerdSpawnInfoNest aiInfo, int maxCount, int seed, long timeStamp)
    {
        LinkedAIController = aiController;
        BCM.LinkBCMRewardInfo(new List<ItemUnitResource>());
        NestUnitSlots.Clear();
        List<AIAnimalNestUnitSlot> aiNus = NpcCreator.CreateAIAnimalNestUnitSlotsFixed(aiInfo.AIAnimalNestUnitSlots, new Vector2(1, 1), maxCount, seed);
        aiNus.Sort((x, y) => x.ItemCreatureID.CompareTo(y.ItemCreatureID));
        foreach (AIAnimalNestUnitSlot nus in aiNus)
        {
            NestUnitSlot n = new NestUnitSlot();
            n.Init(nus, timeStamp);
            NestUnitSlots.Add(n);
        }
        BuildComponentStatusController.MaxHealth = aiInfo.NextMaxHealth;
        BuildComponentStatusController.CurrentHealth = aiInfo.NextMaxHealth;
    }

    /// <summary>
    /// Quest variant. Rewards come from the quest's item links, each converted into an item unit
    /// and linked back to its quest icon. Slots are built from creatures that already exist,
    /// grouped by type. Example: creatures [A, A, B] give slot A with 2/2 and slot B with 1/1, all
    /// finished, each timer set to 480000 from timeStamp.
    /// </summary>
    public void InitFromAINestCreateInfoAfterAIControllerSpawned(AIControllerBase aiController, AIQuestController aiQuestController, List<Creature> creatures, bool isReproducingUnits, int seed, long timeStamp)
    {
        LinkedAIController = aiController;
        IsNotReproducingUnits = isReproducingUnits;
        List<ItemUnitResource> itemUnitsToReturn = new List<ItemUnitResource>();//Quests
        foreach (AIQuestItemIconLink aiQueItemLink in aiQuestController.AIQuestIconLinks)
        {
            ItemResource item = ItemDataBase.GetItemByID<ItemResource>(aiQueItemLink.ItemID);
            ItemUnitResource iuReturn = ItemUnitResource.NewItemUnitResource(item, aiQueItemLink.ItemCount);
            ItemFunctions.LinkReleationType(ref iuReturn, ItemFunctions.ITEM_RELATEDCONTROLLER_TYPE.AIQUEST_ITEM, aiQueItemLink);
            AIQuestManager.TryReassignAIQuestItemIconLink(iuReturn, this);
            itemUnitsToReturn.Add(iuReturn);
        }
        // The reward list is linked only after every quest item has been converted and reassigned.
        BCM.LinkBCMRewardInfo(itemUnitsToReturn);
        NestUnitSlots.Clear();
        foreach (Creature creature in creatures)
        {
            bool alreadyAdded = false;
            foreach (NestUnitSlot nus in NestUnitSlots)
            {
                if (nus.ItemCreatureToSpawn == creature.ItemCreature)
                {
                    nus.MaxUnits++;
                    nus.CurrentCreaturesCount++;
                    alreadyAdded = true;
                    break;
                }
            }
            if (alreadyAdded)
            {
                continue;
            }
            NestUnitSlot n = new NestUnitSlot()
            {
                ItemCreatureToSpawn = creature.ItemCreature,
                MaxUnits = 1,
                CurrentCreaturesCount = 1,
                IsFinished = true,
                EvolveLevel = 0,
                IsNotReproducing = IsNotReproducingUnits,
                NTTimerExpireNext = new NTTimerExpire()
            };
            n.NTTimerExpireNext.ReInit(timeStamp, 480000L);
            NestUnitSlots.Add(n);
        }
        BuildComponentStatusController.MaxHealth = aiQuestController.AIQuestNestHealth;
        BuildComponentStatusController.CurrentHealth = aiQuestController.AIQuestNestHealth;
    }

    /// <summary>
    /// Moves the nest to a new level. Slots whose creature is missing from the new list are removed
    /// unless they are at EvolveLevel 2; such a kept slot sets isLastLevel. Remaining matching
    /// slots evolve, and unmatched new entries get fresh slots.
    /// </summary>
    public void EvolveFromAINestCreateInfo(AIHerdSpawnInfoNest aiInfo, int maxCount, int seed, long timeStamp)
    {
        List<AIAnimalNestUnitSlot> aiNus = NpcCreator.CreateAIAnimalNestUnitSlotsFixed(aiInfo.AIAnimalNestUnitSlots, new Vector2(1, 1), maxCount, seed);
        aiNus.Sort((x, y) => x.ItemCreatureID.CompareTo(y.ItemCreatureID));
        bool isLastLevel = false;
        for (int i = 0; i < NestUnitSlots.Count; i++)
        {
            bool toBeRemoved = true;
            foreach (AIAnimalNestUnitSlot nus in aiNus)
            {
                if (nus.ItemCreatureID == NestUnitSlots[i].ItemCreatureToSpawn.PSIItem.ID)
                {
                    toBeRemoved = false;
                }
            }
            if (toBeRemoved && NestUnitSlots[i].EvolveLevel == 2)
            {
                isLastLevel = true;
            }
            if (toBeRemoved && NestUnitSlots[i].EvolveLevel != 2)
            {
                // The i-- compensates for RemoveAt shifting later slots down, so no slot is
                // skipped.
                NestUnitSlots.RemoveAt(i--);               
            }
        }
        // When a level-2 slot was kept, the first new entry with more than one unit loses one, and
        // entries with exactly one are never reduced to zero.
        if (isLastLevel)
        {
            foreach (AIAnimalNestUnitSlot nus in aiNus)
            {
                if(nus.MaxUnits > 1)
                {
                    nus.MaxUnits--;
                    break;
                }
            }
        }
        foreach (AIAnimalNestUnitSlot nus in aiNus)
        {
            NestUnitSlot nestSlot = null;
            foreach (NestUnitSlot nuses in NestUnitSlots)
            {
                if (nus.ItemCreatureID == nuses.ItemCreatureToSpawn.PSIItem.ID)
                {
                    nestSlot = nuses;
                }
            }
            if (nestSlot == null)
            {
                nestSlot = new NestUnitSlot();
                nestSlot.Init(nus, timeStamp);
                NestUnitSlots.Add(nestSlot);
            }
            else
            {
                nestSlot.Evolve(nus, timeStamp);
            }
        }
        // The 0–1 health value is read before MaxHealth is replaced. Example: 0.5 with
        // NextMaxHealth 200 gives CurrentHealth 100.
        BuildComponentStatusController.CurrentHealth = (BuildComponentStatusController.GetHealthValue01() * aiInfo.NextMaxHealth);
        BuildComponentStatusController.MaxHealth = aiInfo.NextMaxHealth;
    }

    /// <summary>
    /// Starts decay and refreshes the component's registration and UI. From then on the server
    /// update stops spawning.
    /// </summary>
    public void SetAbandoned(float decayTime, long timeStamp)
    {
        IsAbandoned = true;
        BCM.InitBCMDecay(decayTime, timeStamp);
        BMF.ReAssignBuildComponent(this);
        PlayerBuildComponentController.TryReInitBuildComponent(this);
    }

    void Update()
    {
        if (NTSettings.IsServer())
        {
            UpdateServer();
        }
        else
        {
            UpdateClient();
        }
    }

    /// <summary>
    /// A slot spawns only when it is unfinished, its own timer has expired and the shared cooldown
    /// is finished.
    /// </summary>
    private void UpdateServer()
    {
        if (IsAbandoned)
        {
            return;
        }
        if (IsNotReproducingUnits)
        {
            return;
        }
        NTTimerRespawn.Update();
        for (int i = 0; i < NestUnitSlots.Count; i++)
        {
            NestUnitSlot nus = NestUnitSlots[i];
            if (!nus.IsFinished && nus.NTTimerExpireNext.IsFinished() && NTTimerRespawn.IsFinished())
            {
                NTTimerRespawn.SetMin();
                bool isHatch = false;
                TerrainBlock tsNest = GetTerrainBlockHatch(ref isHatch);
                if (tsNest == null)
                {
                    // Returns rather than continuing, so no later slot spawns this frame when no
                    // spawn block is found.
                    return;
                }
                // The spawn yaw points from the nest's aim middle toward the top of the spawn
                // block, so the creature faces away from the nest.
                Vector3 posHighest = TF.GetTerrainBlockGlobalTopMiddlePosition(tsNest);
                Vector3 posFromToNest = posHighest - BuildComponentStatusController.GetAimMiddlePosition();
                float angleY = Quaternion.LookRotation(posFromToNest, Vector3.up).eulerAngles.y;
                // The slot index i and the negated isHatch flag tell the spawner which slot
                // spawned and whether a fallback block was used.
                AIAnimalManager.NTAISpawnAnimalFromNestServer(LinkedAIController, nus.ItemCreatureToSpawn, this, tsNest, angleY, i, !isHatch);
            }
        }
    }

    public TerrainBlock GetTerrainBlockHatch()
    {
        bool isHatch = false;
        return GetTerrainBlockHatch(ref isHatch);
    }

    /// <summary>
    /// First tries the component's own random action blocks and takes the first one, which sets
    /// isHatch to true. Otherwise it searches for a creature-valid block within radius 10 of the
    /// nest's block, leaves isHatch false and returns null if none is found.
    /// </summary>
    public TerrainBlock GetTerrainBlockHatch(ref bool isHatch)
    {
        TerrainBlock tsNest = null;
        List<TerrainBlock> aiGiveResourcesCheck = GetRandomTerrainBlocksForNpcActionDo();
        if (aiGiveResourcesCheck.Count != 0)
        {
            isHatch = true;
            tsNest = aiGiveResourcesCheck[0];
        }
        else
        {
            isHatch = false;
            Log.Writeln(Log.WARN, "Cannot find terrainblock to spawn from nest direct");
            tsNest = AIPathManager.GetValidTerrainBlockForCreatureInRadius(TerrainBlock, 10);
            if (tsNest == null)
            {
                Log.Writeln(Log.WARN, "Cannot find terrainblock to spawn from nest any");
                return null;
            }
        }
        return tsNest;
    }

    public bool IsCreatureSlotExisting(ItemCreature item)
    {
        foreach (NestUnitSlot nus in NestUnitSlots)
        {
            if(nus.ItemCreatureToSpawn == item)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts creatures above the slot's maximum, clamped at zero. Example: 5 current and 3 max
    /// gives 2, while 2 current and 3 max gives 0. Only the first matching slot counts, and no
    /// matching slot gives 0.
    /// </summary>
    public int GetOverFinishedCount(ItemCreature item)
    {
        foreach (NestUnitSlot nus in NestUnitSlots)
        {
            if (nus.ItemCreatureToSpawn == item)
            {
                return Mathf.Clamp(nus.CurrentCreaturesCount - nus.MaxUnits, 0, int.MaxValue);
            }
        }
        return 0;
    }

    private void UpdateClient()
    {
        if (IsAbandoned)
        {
            return;
        }
    }

    /// <summary>
    /// Recounts every slot of the removed creature's type from the full list passed in, rather than
    /// decrementing.
    /// </summary>
    public void UpdateOnCreatureRemove(Creature creature, List<Creature> creatures, long timeStamp)
    {
        for (int i = 0; i < NestUnitSlots.Count; i++)
        {
            if (NestUnitSlots[i].ItemCreatureToSpawn == creature.ItemCreature)
            {
                UpdateOnIndex(i, creatures, timeStamp, false);
            }
        }
    }

    public void UpdateOnCreatureAdd(Creature creature, List<Creature> creatures, long timeStamp)
    {
        for (int i = 0; i < NestUnitSlots.Count; i++)
        {
            if (NestUnitSlots[i].ItemCreatureToSpawn == creature.ItemCreature)
            {
                UpdateOnIndex(i, creatures, timeStamp, true);
            }
        }
    }

    public void UpdateOnAllIndicesAdd(List<Creature> creatures, long timeStamp)
    {
        for (int i = 0; i < NestUnitSlots.Count; i++)
        {
            UpdateOnIndex(i, creatures, timeStamp, true);
        }
    }

    /// <summary>
    /// The count comes from the whole creatures list and replaces CurrentCreaturesCount. Calling
    /// this again with the same list gives the same result.
    /// </summary>
    private void UpdateOnIndex(int index, List<Creature> creatures, long timeStamp, bool add)
    {
        int count = 0;
        foreach (Creature creature in creatures)
        {
            if (creature.ItemCreature == NestUnitSlots[index].ItemCreatureToSpawn)
            {
                count++;
            }
        }
        if (add)
        {
            NestUnitSlots[index].ReInitFromAdd(count, timeStamp);
        }
        else
        {
            NestUnitSlots[index].ReInitFromRemove(count, timeStamp);
        }
        PlayerBuildComponentController.TryReInitBuildComponent(this);
    }

    /// <summary>
    /// Stopping before playing restarts the burst even if it is still running.
    /// </summary>
    public void Hatch()
    {
        TParticleSystemHatch.Stop();
        TParticleSystemHatch.Play();
    }

    /// <summary>
    /// Sums the maxima, not the current counts. Example: slots with 2 and 3 max give 5.
    /// </summary>
    public int GetMaxMembersCount()
    {
        int count = 0;
        foreach (NestUnitSlot nus in NestUnitSlots)
        {
            count = count + nus.MaxUnits;
        }
        return count;
    }

    /// <summary>
    /// The particle systems follow the same speed as the rest of the component.
    /// </summary>
    public override void SetAllSpeeds(float speedModifier)
    {
        base.SetAllSpeeds(speedModifier);
        TParticleSystemHatch.SetSimulationSpeed(speedModifier);
        TParticleSystemConstant.SetSimulationSpeed(speedModifier);
    }

    /// <summary>
    /// UnitSlot
    /// </summary>
    [System.Serializable]
    public class NestUnitSlot
    {
        /// <summary>
        /// Timer until this slot may spawn its next creature. IsFinished marks a slot that the
        /// server update skips.
        /// </summary>
        public NTTimerExpire NTTimerExpireNext = new NTTimerExpire();
        public ItemCreature ItemCreatureToSpawn;
        public int MaxUnits;
        public int CurrentCreaturesCount;
        public bool IsFinished = false;
        public bool IsNotReproducing = false;
        public int EvolveLevel = 0;

        public NestUnitSlot()
        {

        }

        /// <summary>
        /// Sets up a fresh slot from generated info. TimeSpawn is scaled by 1000, so 2.5 becomes a
        /// timer of 2500. The count and finished flag keep their defaults of 0 and false.
        /// </summary>
        public void Init(AIAnimalNestUnitSlot a, long timeStamp)
        {
            NTTimerExpireNext.ReInit(timeStamp, (long)(a.TimeSpawn * 1000f));
            ItemCreatureToSpawn = ItemDataBase.GetItemByID<ItemCreature>(a.ItemCreatureID);
            MaxUnits = a.MaxUnits;
            EvolveLevel = a.EvolveLevel;
        }

        /// <summary>
        /// Only MaxUnits changes, and the finished flag is flipped against the new maximum.
        /// Example: a finished slot at 3/3 whose maximum rises to 5 becomes unfinished and restarts
        /// its timer, so spawning resumes.
        /// </summary>
        public void Evolve(AIAnimalNestUnitSlot a, long timeStamp)
        {
            MaxUnits = a.MaxUnits;
            if (!IsFinished && CurrentCreaturesCount >= MaxUnits)
            {
                NTTimerExpireNext.ReInitWithOldMax(timeStamp);
                IsFinished = true;
            }
            else if (IsFinished && CurrentCreaturesCount < MaxUnits)
            {
                NTTimerExpireNext.ReInitWithOldMax(timeStamp);
                IsFinished = false;
            }
        }

        public void Load(SaveBuildComponentNest.SaveNestUnitSlot save)
        {
            NTTimerExpireNext.Load(save.NTTimerExpireNext);
            ItemCreatureToSpawn = ItemDataBase.GetItemByID<ItemCreature>(save.ItemCreatureToSpawn);
            MaxUnits = save.MaxUnits;
            CurrentCreaturesCount = save.CurrentCreatures;
            IsFinished = save.IsFinished;
            EvolveLevel = save.EvolveLevel;
        }

        /// <summary>
        /// A slot without a creature is saved with ID -1.
        /// </summary>
        public SaveBuildComponentNest.SaveNestUnitSlot Save()
        {
            return new SaveBuildComponentNest.SaveNestUnitSlot()
            {
                NTTimerExpireNext = NTTimerExpireNext.Save(),
                ItemCreatureToSpawn = ItemCreatureToSpawn == null? -1 : ItemCreatureToSpawn.PSIItem.ID,
                MaxUnits = MaxUnits,
                IsFinished = IsFinished,
                CurrentCreatures = CurrentCreaturesCount,
                EvolveLevel = EvolveLevel
            };
        }

        /// <summary>
        /// Can only clear IsFinished. The timer restarts just when a finished slot drops below its
        /// maximum, and an already unfinished slot keeps its running timer.
        /// </summary>
        public void ReInitFromRemove(int count, long timeStamp)
        {
            CurrentCreaturesCount = count;
            if (CurrentCreaturesCount < MaxUnits && IsFinished)
            {
                IsFinished = false;
                NTTimerExpireNext.ReInitWithOldMax(timeStamp);
            }
        }

        /// <summary>
        /// Restarts the timer in both branches. It sets IsFinished when the count reaches the
        /// maximum but never clears it.
        /// </summary>
        public void ReInitFromAdd(int count, long timeStamp)
        {
            CurrentCreaturesCount = count;
            if (CurrentCreaturesCount >= MaxUnits)
            {
                IsFinished = true;
                NTTimerExpireNext.ReInitWithOldMax(timeStamp);
            }
            else
            {
                NTTimerExpireNext.ReInitWithOldMax(timeStamp);
            }
        }

        /// <summary>
        /// Compares the counts directly and does not read the IsFinished flag.
        /// </summary>
        public bool IsMax()
        {
            return CurrentCreaturesCount >= MaxUnits;
        }
    }
}
