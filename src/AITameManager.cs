/*
 * Runs animal taming for server and clients: timed tame interactions between two creatures, trust
 * and action-point gains from taming, petting, feeding and corpse eating, the animal cage cycle
 * from luring through locking to release, and the link between a pet and the colonist that owns
 * it. Server-side methods compute values, build an NTS message, apply it locally through the same
 * NT_ handler a client calls on receipt, then send it, so every machine runs the same state
 * change. UpdateAITameManagerServer is the per-tick entry point and updates cages, finishes due
 * interactions and expires animal commands, in that order. Several helpers fill and return shared
 * static scratch lists, so a returned list is only valid until the next call. Some cage release
 * actions store the animal and leave follow-up work to ExecuteAnimalCageDestroyAfterServer or
 * ExecuteAnimalCageOpenAfterServer, which must run afterwards. Trust tiers come from
 * NpcTrustInfoContainer entries registered through LoadFromItemLoader.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AITameManager
{
    /// <summary>
    /// In demo mode the overall pet cap drops from its field default of 25 to 2; otherwise the
    /// initializer value stays in force.
    /// </summary>
    public static void Init()
    {
        if (Settings.IS_DEMOMODE)
        {
            MAX_PETS_PER_PLAYER = 2;
        }
    }

    public static void ReInitStartNewGame()
    {
        
    }

    /// <summary>
    /// Restores the ID counter first, so interactions created after loading continue numbering
    /// above the saved ones. Each saved entry becomes a new AIInteractionTame, and its creature
    /// references are resolved through NTIdentityManager, so those creatures need to be registered
    /// before this runs. The dictionary is not cleared here, and Dictionary.Add throws if a loaded
    /// ID is already present.
    /// </summary>
    public static void Load(SaveAITameManager save)
    {
        AIINTERACTION_TAME_ID = save.AIINTERACTION_TAME_ID;
        foreach (SaveAIInteractionTame s in save.AIInteractionsTame)
        {
            AIInteractionTame aiInteractionTame = new AIInteractionTame();
            aiInteractionTame.Load(s);
            AIInteractionsTame.Add(aiInteractionTame.ID, aiInteractionTame);
        }
    }

    /// <summary>
    /// Saves the counter along with every live interaction, so after loading the next ID handed out
    /// by NT_CreateAIInteractionTameServer cannot collide with a saved one.
    /// </summary>
    public static SaveAITameManager Save()
    {
        SaveAITameManager save = new SaveAITameManager
        {
            AIINTERACTION_TAME_ID = AIINTERACTION_TAME_ID
        };

        foreach (KeyValuePair<int, AIInteractionTame> kWP in AIInteractionsTame)
        {
            save.AIInteractionsTame.Add(kWP.Value.Save());
        }

        return save;
    }

    /// <summary>
    /// Resets the counter to 1024, the same value as the field initializer, drops all pending
    /// interactions and clears the wait-for-server flag so a new owner-link request can be sent.
    /// </summary>
    public static void ReInitStartBeforeNewGame()
    {
        AIINTERACTION_TAME_ID = 1024;
        AIInteractionsTame.Clear();
        SetWFSV(false);
    }

    /// <summary>
    /// Performs the same reset as ReInitStartBeforeNewGame: counter back to 1024, interactions
    /// cleared and the owner-link wait flag released.
    /// </summary>
    public static void DestroyAll()
    {
        AIINTERACTION_TAME_ID = 1024;
        AIInteractionsTame.Clear();
        SetWFSV(false);
    }

    /// <summary>
    /// Runs the three server updates in a fixed order: cage lock timers, then tame interactions
    /// whose timer has finished, then pet command effects whose duration has run out.
    /// </summary>
    public static void UpdateAITameManagerServer()
    {
        UpdateBuildComponentAnimalCages();
        UpdateAIInteractionTameServer();
        UpdateAnimalCommandsServer();
    }

    public static void UpdateAITameManagerClient()
    {

    }

    /// <summary>
    /// An animal can be a taming target only when it exists, is not destroyed, is alive and passes
    /// the AICF job-search check. Pet status is not checked here, unlike IsPetAnimalValid.
    /// </summary>
    public static bool IsTamingAnimalValid(Animal animal)
    {
        if (animal == null)
        {
            return false;
        }

        if (animal.AnimalStatusController.IsDestroyed || !animal.AnimalStatusController.IsAlive() || !AICF.AICF_IsJobSearchValid(animal))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Applies the same four checks as IsTamingAnimalValid and additionally requires the animal to
    /// already be a pet.
    /// </summary>
    public static bool IsPetAnimalValid(Animal animal)
    {
        if (animal == null)
        {
            return false;
        }

        if (animal.AnimalStatusController.IsDestroyed || !animal.AnimalStatusController.IsAlive() || !AICF.AICF_IsJobSearchValid(animal))
        {
            return false;
        }

        if (!animal.AnimalStatusController.IsPet())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// A null animal, or a creature whose item is not an ItemAnimal (the cast then gives null),
    /// yields 0, which means no taming skill requirement.
    /// </summary>
    public static int GetMinTameSkillLevelRequired(Animal animal)
    {
        if (animal == null)
        {
            return 0;
        }

        ItemAnimal itemAnimal = animal.ItemCreature as ItemAnimal;

        return GetMinTameSkillLevelRequired(itemAnimal);
    }

    /// <summary>
    /// Reads the minimum taming skill from the species tame info; a null item gives 0.
    /// </summary>
    public static int GetMinTameSkillLevelRequired(ItemAnimal itemAnimal)
    {
        if (itemAnimal == null)
        {
            return 0;
        }

        return itemAnimal.PSITameInfo.MinSkillLevelRequiered;
    }

    /// <summary>
    /// Returns a penalty between 0 and -0.9 for a colonist whose taming skill does not exceed the
    /// species minimum. It is 0 only when the skill is strictly above the minimum; at equal levels
    /// the formula also gives 0. Each missing level costs 0.1. Example: minimum 5, skill 2 gives
    /// -0.3; minimum 20, skill 3 gives -1.7, clamped to -0.9. The npc is dereferenced, so it must
    /// not be null.
    /// </summary>
    public static float GetTameAttributeNegativeFactor(Npc npc, Animal animal)
    {
        int minSkillLevel = GetMinTameSkillLevelRequired(animal);
        int taming = npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.TAMING].Level;

        if (minSkillLevel < taming)
        {
            return 0;
        }

        float f = -0.1f * (minSkillLevel - taming);

        if (f < -0.9f)
        {
            f = -0.9f;
        }

        return f;
    }

    /// <summary>
    /// Taming range before scaling is 4 to 6 trust points.
    /// </summary>
    public static Vector2 GetTameTrustValueRange(Npc npc, Animal animal)
    {
        return GetTrustValueRangeOf(npc, animal, TRUST_VALUE_TAME_RANGE);
    }

    /// <summary>
    /// Petting range before scaling is 1 to 2 trust points.
    /// </summary>
    public static Vector2 GetPetTrustValueRange(Npc npc, Animal animal)
    {
        return GetTrustValueRangeOf(npc, animal, TRUST_VALUE_PET_RANGE);
    }

    /// <summary>
    /// Corpse eating ignores any colonist and skill: the range is the fixed 1 to 2. Only a missing
    /// animal or a non-ItemAnimal creature gives the zero range.
    /// </summary>
    public static Vector2 GetEatCorpseTrustValueRange(Animal animal)
    {
        if (animal == null)
        {
            return new Vector2(0, 0);
        }

        ItemAnimal itemAnimal = animal.ItemCreature as ItemAnimal;

        if (itemAnimal == null)
        {
            return new Vector2(0, 0);
        }

        return new Vector2(TRUST_VALUE_EATCORSPE_RANGE.x, TRUST_VALUE_EATCORSPE_RANGE.y);
    }

    /// <summary>
    /// Scales both ends of the given range by (1 + colonist taming-trust modifier) times (1 + skill
    /// penalty). Example: modifier 0.2, species minimum 5, colonist skill 3 gives penalty -0.2, so
    /// the factor is 1.2 × 0.8 = 0.96, and the tame range 4 to 6 becomes 3.84 to 5.76. Null inputs
    /// or a non-ItemAnimal creature give (0, 0), which TRandom.Range then rolls to a zero gain.
    /// </summary>
    private static Vector2 GetTrustValueRangeOf(Npc npc, Animal animal, Vector2 range)
    {
        if (npc == null || animal == null)
        {
            return new Vector2(0, 0);
        }

        ItemAnimal itemAnimal = animal.ItemCreature as ItemAnimal;

        if (itemAnimal == null)
        {
            return new Vector2(0, 0);
        }

        float factorTrust = 1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue(npc, NpcAttributeManager.ATT_MOD.TAMING_TRUST_VALUE);
        float factorMinTame = 1 + GetTameAttributeNegativeFactor(npc, animal);
        float factor = factorTrust * factorMinTame;

        return new Vector2(range.x * factor, range.y * factor);
    }

    /// <summary>
    /// Uses the same factor as GetTrustValueRangeOf on the 2 to 4 action-point range. Example:
    /// factor 0.96 gives 1.92 to 3.84 points per petting.
    /// </summary>
    public static Vector2 GetPetActionPointsRange(Npc npc, Animal animal)
    {
        if (npc == null || animal == null)
        {
            return new Vector2(0, 0);
        }

        ItemAnimal itemAnimal = animal.ItemCreature as ItemAnimal;

        if (itemAnimal == null)
        {
            return new Vector2(0, 0);
        }

        float factorTrust = 1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue(npc, NpcAttributeManager.ATT_MOD.TAMING_TRUST_VALUE);
        float factorMinTame = 1 + GetTameAttributeNegativeFactor(npc, animal);
        float factor = factorTrust * factorMinTame;

        return new Vector2(ACTION_POINTS_PET_RANGE.x * factor, ACTION_POINTS_PET_RANGE.y * factor);
    }

    /// <summary>
    /// Corpse eating grants a fixed 5 to 10 action points, unscaled; a missing animal or a
    /// non-ItemAnimal creature gives (0, 0).
    /// </summary>
    public static Vector2 GetEatCorpseActionPointsRange(Animal animal)
    {
        if (animal == null)
        {
            return new Vector2(0, 0);
        }

        ItemAnimal itemAnimal = animal.ItemCreature as ItemAnimal;

        if (itemAnimal == null)
        {
            return new Vector2(0, 0);
        }

        return new Vector2(ACTION_POINTS_EATCORPSE_RANGE.x, ACTION_POINTS_EATCORPSE_RANGE.y);
    }

    /// <summary>
    /// Converts a trust gain to taming skill experience at 25 per trust point, truncated toward
    /// zero, with a floor of 1. Example: 4.5 trust gives 112; 0.03 gives 0, raised to 1. Zero or
    /// negative gains also give 1.
    /// </summary>
    public static int CaluclateSkillValueByTrustValue(float trustValue)
    {
        int skillValue = (int)(trustValue * TRUST_VALUE_SKILL_MULTIPLER);

        if (skillValue <= 0)
        {
            skillValue = 1;
        }

        return skillValue;
    }

    /// <summary>
    /// Server only, and only for a cage that holds a locked animal that can be resolved. With
    /// isActive set it tries to start a cage tame job and returns true only if that job was
    /// created. Otherwise it asks the animal's cage AI controller to pick a new job and returns
    /// false either way.
    /// </summary>
    public static bool TrySetAnimalInCageTameServer(Npc npc, BuildComponentAnimalCage buildComponent, bool isActive)
    {
        if (!NTSettings.IsServer())
        {
            return false;
        }

        if (buildComponent == null || npc == null)
        {
            return false;
        }

        if (!buildComponent.IsAnimalLocked)
        {
            return false;
        }

        Animal animal = NTIdentityManager.GetObjectAs<Animal>(buildComponent.AnimalLockedID);

        if (animal == null)
        {
            return false;
        }

        if (isActive)
        {
            if (AICF.AICF_CreateCageTameJobNormal(animal))
            {
                return true;
            }
        }
        else
        {
            AIControllerAnimalCage aiControllerAnimalCage = animal.AIController as AIControllerAnimalCage;

            if (aiControllerAnimalCage != null)
            {
                aiControllerAnimalCage.SearchNewJobForServerOutside();
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the resource item the animal's cage is currently set to tame with. The animal must
    /// be cage-locked and the cage must resolve; an ItemIDCurrentlyTame of -1 means no item is set,
    /// and null is returned.
    /// </summary>
    public static ItemResource TryGetItemResourceOfAnimalCage(Animal animal)
    {
        if (animal == null)
        {
            return null;
        }

        if (!animal.AnimalStatusController.IsCageLocked())
        {
            return null;
        }

        BuildComponentAnimalCage buildComponent = NTIdentityManager.GetObjectAs<BuildComponentAnimalCage>(animal.AnimalStatusController.GetBuildComponentCageID());

        if (buildComponent == null || buildComponent.ItemIDCurrentlyTame == -1)
        {
            return null;
        }

        ItemResource itemResource = ItemDataBase.GetItemByID<ItemResource>(buildComponent.ItemIDCurrentlyTame);

        return itemResource;
    }

    /// <summary>
    /// Records the animal carried by a special item unit while it is being placed, for
    /// IC_IsItemSpawnInAnimalCageValid to check against. A non-special unit leaves the previous
    /// value untouched.
    /// </summary>
    public static void IC_TrySetAnimalSpawn(ItemUnitResource itemUnit)
    {
        if (!itemUnit.IsSpecialItem())
        {
            return;
        }

        ANIMAL_TRY_SPAWN = itemUnit.ReferencedObject as Animal;
    }

    /// <summary>
    /// Clears the animal recorded by IC_TrySetAnimalSpawn, so the cage spawn check rejects every
    /// block until another animal is recorded.
    /// </summary>
    public static void IC_SetAnimalSpawnNull()
    {
        ANIMAL_TRY_SPAWN = null;
    }

    /// <summary>
    /// Flag read by IC_IsItemSpawnInAnimalCageValid to allow dropping an animal item into an empty
    /// cage.
    /// </summary>
    public static void IC_TrySetAnimalDropImmobilized(bool value)
    {
        IS_ANIMAL_DROP_IMMOBILIZED = value;
    }

    /// <summary>
    /// Decides whether the recorded animal item may be placed on a block. The top block must belong
    /// to an animal cage. An empty cage accepts it only while IS_ANIMAL_DROP_IMMOBILIZED is set; an
    /// occupied cage accepts only the very animal it already has locked. With no recorded animal
    /// the answer is false.
    /// </summary>
    public static bool IC_IsItemSpawnInAnimalCageValid(TerrainBlock terrainBlock)
    {
        if (ANIMAL_TRY_SPAWN == null)
        {
            return false;
        }

        BuildComponentAnimalCage buildComponentAnimalCage = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentAnimalCage>(TF.TerrainBlockTopBlock(terrainBlock));

        if (buildComponentAnimalCage == null)
        {
            return false;
        }

        if (!buildComponentAnimalCage.IsAnimalLocked)
        {
            if (!IS_ANIMAL_DROP_IMMOBILIZED)
            {
                return false;
            }

            return true;
        }

        Animal animal = NTIdentityManager.GetObjectAs<Animal>(buildComponentAnimalCage.AnimalLockedID);

        if (animal != ANIMAL_TRY_SPAWN)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns whatever stands in the cage interior or its door blocks, or null when the cage can
    /// be closed. Colonists are checked first, so one of them is returned ahead of any animal. The
    /// immobilized animal lying inside and the animal in the feed slot are excluded, because those
    /// are the candidates being caged. The return type is object so callers can treat either kind
    /// of creature as the blocker.
    /// </summary>
    public static object IsBuildComponentAnimalCageCloseCageBlocked(BuildComponentAnimalCage buildComponent)
    {
        List<TerrainBlock> terrainBlocks = GetTerrainBlocksCageCheck(buildComponent);

        Animal animalItemImmo = GetItemAnimalImmobolized(buildComponent);

        foreach (Npc n in NpcManager.Npcs)
        {
            foreach (TerrainBlock tb in terrainBlocks)
            {
                if (n.NpcMoveController.GetCurrentTerrainBlock() == tb)
                {
                    return n;
                }
            }
        }

        foreach (Animal a in NpcManager.Animals)
        {
            foreach (TerrainBlock tb in terrainBlocks)
            {
                if (animalItemImmo != a && buildComponent.GetFeedSlotLockedObject() != a && a.AnimalMoveController.GetCurrentTerrainBlock() == tb)
                {
                    return a;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// A cage can close only if its BCM is not overpowered and reports valid power and valid fuel;
    /// the first failing check returns false.
    /// </summary>
    private static bool IsBuildComponentAnimalCageClodeCageValid(BuildComponentAnimalCage buildComponnet)
    {
        if (buildComponnet.BCM.IsOverPowered())
        {
            return false;
        }

        if (!buildComponnet.BCM.IsPowerValid())
        {
            return false;
        }

        if (!buildComponnet.BCM.IsFuelValid())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Scales the species feeder consume value by the unit share. Example: ConsumeValueFeeder 40, 3
    /// units out of ConsumeUnitsFeeder 6 gives 40 × 0.5 = 20.
    /// </summary>
    public static float CaluclateConsumeValueFeeder(ItemAnimal itemAnimal, int units)
    {
        if (itemAnimal == null)
        {
            return 0;
        }

        float factor = CaluclateConsumeValueFactor(itemAnimal, units);

        return itemAnimal.PSIAnimalFoodInfo.ConsumeValueFeeder * factor;
    }

    /// <summary>
    /// Both operands are cast to float, so a partial feeding gives a fraction rather than an
    /// integer 0. Example: 3 units of 6 gives 0.5; 9 units gives 1.5.
    /// </summary>
    public static float CaluclateConsumeValueFactor(ItemAnimal itemAnimal, int units)
    {
        if (itemAnimal == null)
        {
            return 0;
        }

        float factor = (float)units / (float)itemAnimal.PSIAnimalFoodInfo.ConsumeUnitsFeeder;
        
        return factor;
    }

    /// <summary>
    /// Counts, for one species and one player, the living animals of that item the player owns,
    /// plus each of the player's cages luring that species. If the shared trader controller deals
    /// in animals, each trade item of that species adds one for CountAction -1 and removes one for
    /// CountAction 1. Adding is allowed while the count stays below the species MaxPetsPerPlayer.
    /// Example: maximum 3, two pets owned and one cage luring gives 3, so the answer is false.
    /// </summary>
    public static bool IsAnimalAddAsPetToPlayerAllowed(int aiPlayerID, ItemAnimal item)
    {
        if (item == null)
        {
            return false;
        }

        int maxCounter = item.PSITameInfo.MaxPetsPerPlayer;
        int currentCounter = 0;

        foreach (Animal a in NpcManager.Animals)
        {
            if (a.ItemCreature == item && a.NTIdentity.OwnerID == aiPlayerID && !a.AnimalStatusController.IsDead())
            {
                currentCounter++;
            }
        }

        foreach (BuildComponentAnimalCage b in MainManager.BuildingManager.BuildComponentsAnimalCage)
        {
            if (b.NTIdentity.OwnerID == aiPlayerID && b.ItemAnimalLure == item)
            {
                currentCounter++;
            }
        }

        if (AITradeManager.AIPlayerTradeControllerNpcTrader.IsAnimalTrader)
        {
            foreach (AIPlayerTradeItem p in AITradeManager.AIPlayerTradeControllerNpcTrader.AIPlayerTradeItems)
            {
                if (p.Animal != null && p.Animal.ItemCreature == item)
                {
                    if (p.CountAction == -1)
                    {
                        currentCounter++;
                    }

                    if (p.CountAction == 1)
                    {
                        currentCounter--;
                    }
                }
            }
        }
        
        return currentCounter < maxCounter;
    }

    /// <summary>
    /// Applies the same count as IsAnimalAddAsPetToPlayerAllowed across all species: every living
    /// owned animal, every owned cage with a lure set and the trade adjustments, compared with
    /// MAX_PETS_PER_PLAYER.
    /// </summary>
    public static bool IsAnimalAddAsPetMaxLimitAround(int aiPlayerID)
    {
        int maxCounter = MAX_PETS_PER_PLAYER;
        int currentCounter = 0;

        foreach (Animal a in NpcManager.Animals)
        {
            if (a.NTIdentity.OwnerID == aiPlayerID && !a.AnimalStatusController.IsDead())
            {
                currentCounter++;
            }
        }

        foreach (BuildComponentAnimalCage b in MainManager.BuildingManager.BuildComponentsAnimalCage)
        {
            if (b.NTIdentity.OwnerID == aiPlayerID && b.ItemAnimalLure != null)
            {
                currentCounter++;
            }
        }

        if (AITradeManager.AIPlayerTradeControllerNpcTrader.IsAnimalTrader)
        {
            foreach (AIPlayerTradeItem p in AITradeManager.AIPlayerTradeControllerNpcTrader.AIPlayerTradeItems)
            {
                if (p.Animal != null)
                {
                    if (p.CountAction == -1)
                    {
                        currentCounter++;
                    }

                    if (p.CountAction == 1)
                    {
                        currentCounter--;
                    }
                }
            }
        }

        return currentCounter < maxCounter;
    }

    /// <summary>
    /// Fills the shared terrainBlocksCageCheck list with the cage interior block first and then
    /// each door block. The list is cleared on each call, so the returned reference only holds this
    /// cage until the next call.
    /// </summary>
    private static List<TerrainBlock> GetTerrainBlocksCageCheck(BuildComponentAnimalCage buildComponent)
    {
        terrainBlocksCageCheck.Clear();

        terrainBlocksCageCheck.Add(buildComponent.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[buildComponent.TERRAINBLOCK_DO_INDEX_CAGE].TerrainBlock);

        foreach (TerrainBlock tb in buildComponent.TerrainBlocksDoor)
        {
            terrainBlocksCageCheck.Add(tb);
        }

        return terrainBlocksCageCheck;
    }

    /// <summary>
    /// Runs the cage lure chain: the cage must be empty, its feed slot free, its door open, nothing
    /// standing inside and power and fuel valid. With isJobCheck true the method only answers
    /// whether luring would succeed: no notification, no job message and no cancelled attack jobs,
    /// but the same boolean result. The first candidate returned by CreateAnimalsToLureValid is
    /// picked. A valid job select info is sent as a consume job; otherwise the static cage check
    /// decides whether the animal took the job.
    /// </summary>
    public static bool TryStartLureAnimalMechanism(BuildComponentAnimalCage buildComponent, Npc npc, bool isJobCheck)
    {
        if (buildComponent == null || npc == null)
        {
            return false;
        }

        if (buildComponent.IsAnimalLocked)
        {
            return false;
        }

        if (buildComponent.IsFeedSlotLocked())
        {
            return false;
        }

        if (buildComponent.IsCageClosed())
        {
            return false;
        }

        if (IsBuildComponentAnimalCageCloseCageBlocked(buildComponent) != null)
        {
            return false;
        }

        if (!IsBuildComponentAnimalCageClodeCageValid(buildComponent))
        {
            return false;
        }

        if (!isJobCheck)
        {
            NT_SendAITameLureNotificationServer(buildComponent.NTIdentity.OwnerID);
        }

        ItemBuildComponentAnimalCage itemBuild = buildComponent.ItemBuildComponent as ItemBuildComponentAnimalCage;

        // The debug flag replaces the per-cage MaxLureRange with a fixed 300.
        List<Animal> animalsToLure = CreateAnimalsToLureValid(buildComponent.ItemAnimalLure, buildComponent.transform.position, DebugSettings.INF_CAGERANGE ? 300 : itemBuild.PSIBuildComponentAnimalCage.MaxLureRange);

        if (animalsToLure.Count == 0)
        {
            return false;
        }

        Animal animal = animalsToLure[0];

        JobSelectInfo jobSelectInfo = CreatureJobConsume.CreateJobSelectInfoAnimalCage(animal, buildComponent, 0);

        if (!jobSelectInfo.IsInvalid())
        {
            if (!isJobCheck)
            {
                Log.Writeln("ANIMAL FOUND " + animal.CreatureControlInfo.FirstName);

                MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobConsumeInit((NTS_CreatureJobConsumeInit)jobSelectInfo.NTS, false);
                // Attackers drop their jobs only after the job message has been sent, and only in
                // the non-check path.
                DisableAttackJobs(animal);
            }

            return true;
        }
        else
        {
            bool oneAnimalTookJob = CreatureJobConsume.CheckJobSelectInfoAnimalCageStatic(animal, buildComponent, 0, isJobCheck);
            
            if (oneAnimalTookJob)
            {
                if (!isJobCheck)
                {
                    Log.Writeln("ANIMAL FOUND " + animal.CreatureControlInfo.FirstName);
                    // In this branch no job message is sent here, but attackers still drop their
                    // jobs when the animal took the cage job.
                    DisableAttackJobs(animal);
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Applies the notification locally first, then sends it, so the host gets the same feedback as
    /// clients. Type is always 0 here.
    /// </summary>
    private static void NT_SendAITameLureNotificationServer(int aiPlayerID)
    {
        NTS_AITameLureNotification nts = new NTS_AITameLureNotification
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerID = aiPlayerID,
            Type = 0
        };

        NT_AITameLureNotification(nts);
        NetworkAISpawnManager.SendAITameLureNotificationServer(nts);
    }

    public static void NT_AITameLureNotificationClient(NTS_AITameLureNotification nts)
    {
        NT_AITameLureNotification(nts);
    }

    /// <summary>
    /// Only the machine whose main owner requested the lure plays the radio sound and logs the
    /// message; notifications for other players have no effect here.
    /// </summary>
    public static void NT_AITameLureNotification(NTS_AITameLureNotification nts)
    {
        if (nts.AIPlayerID == NTSettings.MAIN_OWNER_ID)
        {
            AudioKeys.Play("aui_ui_makeradiocall00");
            LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_made_lure_animal"), true, MainManager.Constants.COLOR_LM_ORANGE));
        }
    }

    /// <summary>
    /// Every colonist and every animal whose combat target is the given animal refreshes its combat
    /// view targets and has its current job finished as invalid, so each creature targeting the
    /// lured animal drops that job.
    /// </summary>
    private static void DisableAttackJobs(Animal animal)
    {
        foreach (Npc n in NpcManager.Npcs)
        {
            if (n.LinkedCreatureCombatController.StatusControllerTarget == animal.LinkedCreatureStatusController)
            {
                n.LinkedCreatureCombatController.CombatViewController.UpdateViewControllerTargets();
                NpcJobManager.FinishJobServer(n, JobBase.JOB_FINISHREASON_JOBINVALID);
            }
        }

        foreach (Animal a in NpcManager.Animals)
        {
            if (a.LinkedCreatureCombatController.StatusControllerTarget == animal.LinkedCreatureStatusController)
            {
                a.LinkedCreatureCombatController.CombatViewController.UpdateViewControllerTargets();
                NpcJobManager.FinishJobServer(a, JobBase.JOB_FINISHREASON_JOBINVALID);
            }
        }
    }

    /// <summary>
    /// Collects lure candidates into the shared animalsToLure list: same species as the cage lure,
    /// passing the job-search check, driven by one of the wild AI controller types, and within
    /// range. Distance is compared squared to skip a square root; example, range 20 accepts squared
    /// distances up to 400. Candidates then go through TDistanceSearch from the cage position, and
    /// the caller takes entry 0, so the order left by that search decides which animal is lured.
    /// The search is cleared before and after so no members leak into other users.
    /// </summary>
    private static List<Animal> CreateAnimalsToLureValid(ItemAnimal itemAnimal, Vector3 position, float range)
    {
        animalsToLure.Clear();
        TDistanceSearch.Clear();

        foreach (Animal a in NpcManager.Animals)
        {
            if (a.ItemCreature != itemAnimal)
            {
                continue;
            }

            if (!AICF.AICF_IsJobSearchValid(a))
            {
                continue;
            }

            if (!IsAIControllerToLureValid(a))
            {
                continue;
            }

            float dis = Vector3.SqrMagnitude(position - a.transform.position);

            if (dis > range * range)
            {
                continue;
            }

            TDistanceSearch.Add(a, a.transform.position, 0f);
        }

        TDistanceSearch.SearchSL(position, TDistanceSearch.MODE.SEARCH_3D, false);

        foreach (TDistanceMember member in TDistanceSearch.TDistanceMembers)
        {
            animalsToLure.Add((Animal)member.ReferencedObject);
        }

        TDistanceSearch.Clear();

        return animalsToLure;
    }

    /// <summary>
    /// Accepts only the seven listed wild behaviour controllers; animals under any other
    /// controller, such as AIControllerAnimalPet or AIControllerAnimalCage, are never lured.
    /// </summary>
    private static bool IsAIControllerToLureValid(Animal animal)
    {
        if (animal.AIController is AIControllerAnimalHerd)
        {
            return true;
        }

        if (animal.AIController is AIControllerAnimalCarrion)
        {
            return true;
        }

        if (animal.AIController is AIControllerAnimalAttack)
        {
            return true;
        }

        if (animal.AIController is AIControllerAnimalNest)
        {
            return true;
        }

        if (animal.AIController is AIControllerAnimalGroup)
        {
            return true;
        }

        if (animal.AIController is AIControllerAnimalDefend)
        {
            return true;
        }

        if (animal.AIController is AIControllerAnimalQuest)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// For each cage, the lock timer advances only while a valid animal stands in the interior; on
    /// any tick without one it is set back to its minimum, so the animal has to stay there for the
    /// full timer length. When the timer fires, the cage locks only if nothing blocks the door area
    /// and power and fuel are valid; otherwise this cage is skipped until the timer fires again.
    /// </summary>
    private static void UpdateBuildComponentAnimalCages()
    {
        foreach (BuildComponentAnimalCage b in MainManager.BuildingManager.BuildComponentsAnimalCage)
        {
            Animal animal = IsBuildComponentAnimalCageValid(b);

            if (animal != null)
            {
                b.NTTimerTrigger.Update();
            }
            else
            {
                b.NTTimerTrigger.SetMin();
            }

            if (b.NTTimerTrigger.CheckWithReset())
            {
                if (IsBuildComponentAnimalCageCloseCageBlocked(b) != null)
                {
                    continue;
                }

                if (!IsBuildComponentAnimalCageClodeCageValid(b))
                {
                    continue;
                }

                LockAnimalInBuildComponentCageServer(b, animal);
            }
        }
    }

    /// <summary>
    /// Picks the animal to lock, or null. It comes from the feed slot when that slot is locked,
    /// otherwise from an immobilized animal item lying inside. Either way it must be of the lure
    /// species and stand on the cage interior block. The job-search check only rejects feed-slot
    /// animals, so an immobilized animal passes even when that check fails. A cage that already
    /// holds an animal returns null.
    /// </summary>
    private static Animal IsBuildComponentAnimalCageValid(BuildComponentAnimalCage buildComponent)
    {
        if (buildComponent.IsAnimalLocked)
        {
            return null;
        }

        Animal animal = null;

        if (buildComponent.IsFeedSlotLocked())
        {
            animal = buildComponent.GetFeedSlotLockedObject() as Animal;
        }
        else
        {
            animal = GetItemAnimalImmobolized(buildComponent);
        }

        if (animal == null)
        {
            return null;
        }

        if (animal.ItemCreature != buildComponent.ItemAnimalLure)
        {
            return null;
        }
        
        TerrainBlock tbDoAs = buildComponent.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[buildComponent.TERRAINBLOCK_DO_INDEX_CAGE].TerrainBlock;

        if (animal.LinkedMoveController.GetCurrentTerrainBlock() != tbDoAs)
        {
            return null;
        }

        if (!AICF.AICF_IsJobSearchValid(animal))
        {
            if (buildComponent.IsFeedSlotLocked())
            {
                return null;
            }
        }

        return animal;
    }

    /// <summary>
    /// Looks for an item container on the cage interior block holding a special item that refers to
    /// an Animal; only an immobilized animal is returned, anything else gives null.
    /// </summary>
    private static Animal GetItemAnimalImmobolized(BuildComponentAnimalCage buildComponent)
    {
        ItemContainer itemContainer = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(buildComponent.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[buildComponent.TERRAINBLOCK_DO_INDEX_CAGE].TerrainBlock);

        Animal animal = null;

        if (itemContainer != null && itemContainer.ItemSlot.ItemUnit.IsSpecialItem())
        {
            animal = itemContainer.ItemSlot.ItemUnit.ReferencedObject as Animal;
        }

        if (animal == null)
        {
            return null;
        }

        if (!animal.AnimalStatusController.IsImmobilized())
        {
            return null;
        }

        return animal;
    }

    /// <summary>
    /// Releases the locked animal when its cage is destroyed: cage and animal are both marked
    /// unlocked and the cage AI switches to flee. The cast assumes a locked animal carries the
    /// AIControllerAnimalCage created by the lock handler. On the server the animal and cage owner
    /// are queued for ExecuteAnimalCageDestroyAfterServer, which must run afterwards to start the
    /// new job search and swap the AI events.
    /// </summary>
    public static bool TryMakeAnimalCageOnBuildComponentDestroyActionServer(BuildComponentAnimalCage buildComponent, long timeStamp)
    {
        if (!buildComponent.IsAnimalLocked)
        {
            return false;
        }
        
        Animal animal = NTIdentityManager.GetObjectAs<Animal>(buildComponent.AnimalLockedID);

        if (animal == null)
        {
            return false;
        }
        
        buildComponent.SetCageUnlocked();
        AIControllerAnimalCage aic = animal.AIController as AIControllerAnimalCage;
        aic.SetStateFlee();

        animal.LinkedCreatureStatusController.SetCageLocked(false, -1);

        if (NTSettings.IsServer())
        {
            animalAfterDestroyInfos.Add(new AnimalAfterDestroyInfo {Animal = animal, AIPlayerID = buildComponent.NTIdentity.OwnerID });
        }

        PlayerBuildComponentController.TryReInitBuildComponent(buildComponent);
        return true;
    }

    /// <summary>
    /// Drains the destroy queue on the server: each animal searches a new job, its linked tame AI
    /// event is removed and a FLEE cage event is added for the former cage owner. The list is
    /// cleared on every machine, so nothing queued carries over to the next call.
    /// </summary>
    public static void ExecuteAnimalCageDestroyAfterServer()
    {
        if (NTSettings.IsServer())
        {
            foreach (AnimalAfterDestroyInfo aadi in animalAfterDestroyInfos)
            {
                AIControllerAnimalCage aic = aadi.Animal.AIController as AIControllerAnimalCage;
                aic.SearchNewJobForServerOutside();

                AIEventManager.NT_TryAIEventRemoveServer(aadi.Animal.LinkedCreatureStatusController.StatusTameController.LinkedAIEventID, AIEvent.REMOVE_REASON.NULL);
                AIEventManager.TryAddAIEventAnimalCage(aadi.Animal, AIControllerAnimalCage.TYPE.FLEE, aadi.AIPlayerID);
            }
        }

        animalAfterDestroyInfos.Clear();
    }

    /// <summary>
    /// Pairs a released animal with the cage owner ID captured during the destroy action, so the
    /// deferred step does not need the cage object.
    /// </summary>
    private class AnimalAfterDestroyInfo
    {
        public Animal Animal;
        public int AIPlayerID;
    }

    /// <summary>
    /// When a caged animal dies, cage and animal are unlocked. On the server the linked tame AI
    /// event is removed with the AUDIO_FAILED reason and a DIED cage event is added for the cage
    /// owner. Non-animals, animals not cage-locked, or a cage ID that no longer resolves return
    /// false without changes.
    /// </summary>
    public static bool TryMakeAnimalCageOnCreatureDieAction(Creature creature, long timeStamp)
    {
        Animal animal = creature as Animal;

        if (animal == null)
        {
            return false;
        }

        if (!animal.LinkedCreatureStatusController.IsCageLocked())
        {
            return false;
        }

        BuildComponentAnimalCage buildComponent = NTIdentityManager.GetObjectAs<BuildComponentAnimalCage>(creature.LinkedCreatureStatusController.GetBuildComponentCageID());
        
        if (buildComponent == null)
        {
            return false;
        }

        buildComponent.SetCageUnlocked();

        animal.LinkedCreatureStatusController.SetCageLocked(false, -1);

        if (NTSettings.IsServer())
        {
            AIEventManager.NT_TryAIEventRemoveServer(animal.LinkedCreatureStatusController.StatusTameController.LinkedAIEventID, AIEvent.REMOVE_REASON.AUDIO_FAILED);
            AIEventManager.TryAddAIEventAnimalCage(animal, AIControllerAnimalCage.TYPE.DIED, buildComponent.NTIdentity.OwnerID);
        }

        PlayerBuildComponentController.TryReInitBuildComponent(buildComponent);
        return true;
    }

    /// <summary>
    /// On the server the animal's linked tame AI event is removed; an animal that left the map uses
    /// the AUDIO_FAILED reason, every other despawn type uses NULL. The result is true for any
    /// animal, even on a client where nothing is done, and false for other creatures.
    /// </summary>
    public static bool TryMakeAnimalOnDestroyAction(Creature creature, AINpcManager.DESPAWN_TYPE despawnType)
    {
        Animal animal = creature as Animal;

        if (animal == null)
        {
            return false;
        }
        
        if (NTSettings.IsServer())
        {
            if (despawnType == AINpcManager.DESPAWN_TYPE.LEAVED_MAP)
            {
                AIEventManager.NT_TryAIEventRemoveServer(animal.LinkedCreatureStatusController.StatusTameController.LinkedAIEventID, AIEvent.REMOVE_REASON.AUDIO_FAILED);
            }
            else
            {
                AIEventManager.NT_TryAIEventRemoveServer(animal.LinkedCreatureStatusController.StatusTameController.LinkedAIEventID, AIEvent.REMOVE_REASON.NULL);
            }
        }

        return true;
    }

    /// <summary>
    /// Opening a cage releases its animal only while WantBoolTenseMechanism currently asks for it.
    /// As with destroying, the cage AI switches to flee and the remaining server work is left to
    /// ExecuteAnimalCageOpenAfterServer. The pending slot holds a single animal, so a second
    /// release before that follow-up runs replaces the first.
    /// </summary>
    public static bool TryMakeAnimalCageOnBuildComponentOpenCageActionServer(BuildComponentAnimalCage buildComponent, long timeStamp)
    {
        if (buildComponent == null)
        {
            return false;
        }

        if (!buildComponent.IsAnimalLocked)
        {
            return false;
        }

        if (!buildComponent.WantBoolTenseMechanism.CurrentValue)
        {
            return false;
        }

        Animal animal = NTIdentityManager.GetObjectAs<Animal>(buildComponent.AnimalLockedID);

        if (animal == null)
        {
            return false;
        }

        buildComponent.SetCageUnlocked();
        AIControllerAnimalCage aic = animal.AIController as AIControllerAnimalCage;
        aic.SetStateFlee();

        animal.LinkedCreatureStatusController.SetCageLocked(false, -1);

        if (NTSettings.IsServer())
        {
            animalAfterOpenCageServer = animal;
        }

        PlayerBuildComponentController.TryReInitBuildComponent(buildComponent);
        return true;
    }

    /// <summary>
    /// Runs the deferred open-cage work: the tame AI event is removed with the AUDIO_FAILED reason
    /// and the cage AI searches a new job. The pending animal is cleared on every machine, even
    /// when the server block did not run.
    /// </summary>
    public static void ExecuteAnimalCageOpenAfterServer()
    {
        if (animalAfterOpenCageServer == null)
        {
            return;
        }

        if (NTSettings.IsServer())
        {
            AIControllerAnimalCage aic = animalAfterOpenCageServer.AIController as AIControllerAnimalCage;

            AIEventManager.NT_TryAIEventRemoveServer(animalAfterOpenCageServer.LinkedCreatureStatusController.StatusTameController.LinkedAIEventID, AIEvent.REMOVE_REASON.AUDIO_FAILED);
            aic.SearchNewJobForServerOutside();
        }

        animalAfterOpenCageServer = null;
    }

    /// <summary>
    /// Builds and broadcasts the lock message. Lock type depends on whether the animal is
    /// immobilized, and in that case the species TrustValueOnLockImmobilized is added to the cage
    /// owner's current trust; example, trust 12 plus bonus 8 sends 20. The local handler runs
    /// before the AI event and job search because it is what replaces the animal's controller with
    /// the cage controller used on the following lines. Any existing hunt terrain job for the
    /// animal is then destroyed.
    /// </summary>
    private static void LockAnimalInBuildComponentCageServer(BuildComponentAnimalCage buildComponent, Animal animal)
    {
        ItemAnimal itemAnimal = animal.ItemCreature as ItemAnimal;

        NTS_CAGE_TYPE cageType = animal.AnimalStatusController.IsImmobilized() ? NTS_CAGE_TYPE.LOCK_IMMOBILIZED : NTS_CAGE_TYPE.LOCK;

        float trustValueBonus = animal.LinkedCreatureStatusController.StatusTameController.GetFullTrustValue(buildComponent.NTIdentity.OwnerID);

        if (cageType == NTS_CAGE_TYPE.LOCK_IMMOBILIZED)
        {
            trustValueBonus += itemAnimal.PSITameInfo.TrustValueOnLockImmobilized;
        }

        NTS_AITameCageUpdate nts = new NTS_AITameCageUpdate
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            Type = (byte)cageType,
            NTIdetntiyIDBuildComponent = buildComponent.NTIdentity.ID,
            NTIdentityIDCreature = animal.NTIdentity.ID,
            FullTrustValue = trustValueBonus,
            AIPlayerID = buildComponent.NTIdentity.OwnerID,
            Time = 10f
        };

        NT_AITameCageUpdate(nts);
        NetworkAISpawnManager.SendAITameCageUpdateServer(nts);
        AIEventManager.TryAddAIEventAnimalCage(animal, AIControllerAnimalCage.TYPE.LOCKED, buildComponent.NTIdentity.OwnerID);

        AIControllerAnimalCage aic = animal.AIController as AIControllerAnimalCage;
        if (aic != null)
        {
            aic.SearchNewJobForServerOutside();
        }

        TerrainJobHuntAnimal terrainJobHuntAnimal = TerrainJobManager.CheckIfTerrainJobsHuntAnimalAlreadyExists(animal);

        if (terrainJobHuntAnimal != null)
        {
            List<TerrainJobBase> terrainJobsToDestroy = new List<TerrainJobBase>();
            terrainJobsToDestroy.Add(terrainJobHuntAnimal);
            BuildStructureManager.DestroyTerrainJobsServer(terrainJobsToDestroy);
        }
    }

    public static void NT_AITameCageUpdateClient(NTS_AITameCageUpdate nts)
    {
        NT_AITameCageUpdate(nts);
    }

    /// <summary>
    /// Only LOCK and LOCK_IMMOBILIZED have handlers; FREE and FLEE messages do nothing here.
    /// </summary>
    private static void NT_AITameCageUpdate(NTS_AITameCageUpdate nts)
    {
        NTS_CAGE_TYPE cageType = (NTS_CAGE_TYPE)nts.Type;

        if (cageType == NTS_CAGE_TYPE.LOCK)
        {
            NT_AITameCageUpdateLock(nts);
        }
        else if (cageType == NTS_CAGE_TYPE.LOCK_IMMOBILIZED)
        {
            NT_AITameCageUpdateLockImmobilized(nts);
        }
    }

    /// <summary>
    /// Locks the cage onto the animal, removes it from its wild AI controller as CAGED, gives it a
    /// new cage controller under its own AI player, marks its status with the cage ID and sets the
    /// trust sent by the server for the cage owner. The old controller is removed before the cage
    /// controller is created.
    /// </summary>
    private static void NT_AITameCageUpdateLock(NTS_AITameCageUpdate nts)
    {
        BuildComponentAnimalCage buildComponent = NTIdentityManager.GetObjectAs<BuildComponentAnimalCage>(nts.NTIdetntiyIDBuildComponent);
        Animal animal = NTIdentityManager.GetObjectAs<Animal>(nts.NTIdentityIDCreature);

        buildComponent.SetCageLocked(animal);
        AIAnimalManager.TryRemoveAnimalFromAIController(animal, nts.TimeStamp, AINpcManager.DESPAWN_TYPE.CAGED);
        AIAnimalManager.CreateAnimalCageController(animal.NTIdentity.GetAIPlayer(), animal, buildComponent);
        animal.LinkedCreatureStatusController.SetCageLocked(true, buildComponent.NTIdentity.ID);

        animal.LinkedCreatureStatusController.StatusTameController.SetFullTrustValue(buildComponent.NTIdentity.OwnerID, nts.FullTrustValue, nts.TimeStamp);

        PlayerBuildComponentController.TryReInitBuildComponent(buildComponent);
    }

    /// <summary>
    /// Runs the same sequence as NT_AITameCageUpdateLock; the only difference for an immobilized
    /// animal is the trust value the server put into the message.
    /// </summary>
    private static void NT_AITameCageUpdateLockImmobilized(NTS_AITameCageUpdate nts)
    {
        BuildComponentAnimalCage buildComponent = NTIdentityManager.GetObjectAs<BuildComponentAnimalCage>(nts.NTIdetntiyIDBuildComponent);
        Animal animal = NTIdentityManager.GetObjectAs<Animal>(nts.NTIdentityIDCreature);
        
        buildComponent.SetCageLocked(animal);
        AIAnimalManager.TryRemoveAnimalFromAIController(animal, nts.TimeStamp, AINpcManager.DESPAWN_TYPE.CAGED);
        AIAnimalManager.CreateAnimalCageController(animal.NTIdentity.GetAIPlayer(), animal, buildComponent);
        animal.LinkedCreatureStatusController.SetCageLocked(true, buildComponent.NTIdentity.ID);

        animal.LinkedCreatureStatusController.StatusTameController.SetFullTrustValue(buildComponent.NTIdentity.OwnerID, nts.FullTrustValue, nts.TimeStamp);

        PlayerBuildComponentController.TryReInitBuildComponent(buildComponent);
    }
    
    /// <summary>
    /// One taming session at a caged animal. Trust gained is rolled from the scaled tame range, and
    /// the next session waits 1320 to 1560 seconds, converted to milliseconds. If the new total
    /// strictly exceeds the join requirement, the animal joins with a generated pet name and the
    /// colonist earns extra SkillValueOnPet experience; otherwise only trust is updated. Example:
    /// trust 18, roll 4.8, requirement 20 gives 22.8, so it joins with 120 skill plus the bonus.
    /// The npc is dereferenced, so it must not be null.
    /// </summary>
    public static bool TryMakeAnimalFoodTameActionAnimalCageServer(BuildComponentAnimalCage buildComponent, Npc npc)
    {
        if (buildComponent == null)
        {
            return false;
        }

        Animal animal = NTIdentityManager.GetObjectAs<Animal>(buildComponent.AnimalLockedID);

        if (animal == null)
        {
            return false;
        }

        AIPlayer ai = AIPlayerManager.GetAIPlayer(npc.NTIdentity.OwnerID);

        Vector2 vec = GetTameTrustValueRange(npc, animal);

        float trustValue = TRandom.Range(vec);

        long timeNextTameInteraction = (long)(TRandom.Range(NEXT_INTERACTIONRANGE_CAGE) * 1000);

        float fullTrustValueBefore = animal.AnimalStatusController.StatusTameController.GetFullTrustValue(ai.OwnerID);
        float fullTrustValue = fullTrustValueBefore + trustValue;
        float trustValueRequiredToJoin = animal.AnimalStatusController.StatusTameController.GetTrustValueRequiredJoin();

        int skillValue = CaluclateSkillValueByTrustValue(trustValue);

        if (fullTrustValue > trustValueRequiredToJoin)
        {
            skillValue += ((ItemAnimal)animal.ItemCreature).PSITameInfo.SkillValueOnPet;
            NT_AITameCreatureJoinServer(ai, npc, animal, buildComponent, fullTrustValue, timeNextTameInteraction, skillValue, NpcCreator.GetPetNameByAnimal(animal));
        }
        else
        {
            NT_AITameCreatureUpdateTrustValueServer(ai, npc, animal, fullTrustValue, timeNextTameInteraction, skillValue);
        }
        
        return true;
    }

    /// <summary>
    /// A pet eating a corpse gains trust (1 to 2) and action points (5 to 10) for its owner; no
    /// colonist, skill experience or interaction timer is involved.
    /// </summary>
    public static bool TryMakeEatCorpseActionServer(Animal animal)
    {
        if (animal == null || !animal.AnimalStatusController.IsPet())
        {
            return false;
        }
        
        AIPlayer ai = AIPlayerManager.GetAIPlayer(animal.NTIdentity.OwnerID);

        Vector2 vec0 = GetEatCorpseTrustValueRange(animal);

        float trustValue = TRandom.Range(vec0);

        float fullTrustValueBefore = animal.AnimalStatusController.StatusTameController.GetFullTrustValue(ai.OwnerID);
        float fullTrustValue = fullTrustValueBefore + trustValue;

        Vector2 vec1 = GetEatCorpseActionPointsRange(animal);

        float actionPoints = TRandom.Range(vec1);

        float fullActionPointsBefore = animal.AnimalStatusController.StatusTameController.GetFullActionPoints(ai.OwnerID);
        float fullActionPoints = fullActionPointsBefore + actionPoints;

        NT_AITameCreatureEatCorpseServer(ai, animal, fullTrustValue, fullActionPoints);
        return true;
    }

    public static void NT_AITameCreatureClient(NTS_AITameCreature nts)
    {
        NT_AITameCreature(nts);
    }

    /// <summary>
    /// Dispatches on the message type byte; FEED_SUPPLYBAG has no branch, so a message of that type
    /// would change nothing.
    /// </summary>
    private static void NT_AITameCreature(NTS_AITameCreature nts)
    {
        NTS_TAME_TYPE type = (NTS_TAME_TYPE)nts.Type;

        if (type == NTS_TAME_TYPE.UPDATE_TRUST_VALUE)
        {
            NT_AITameCreatureUpdateTrustValue(nts);
        }
        else if (type == NTS_TAME_TYPE.JOIN)
        {
            NT_AITameCreatureJoin(nts);
        }
        else if (type == NTS_TAME_TYPE.PET)
        {
            NT_AITameCreaturePet(nts);
        }
        else if (type == NTS_TAME_TYPE.SELL)
        {
            NT_AITameCreatureSell(nts);
        }
        else if (type == NTS_TAME_TYPE.BUY)
        {
            NT_AITameCreatureBuy(nts);
        }
        else if (type == NTS_TAME_TYPE.EAT_CORPSE)
        {
            NT_AITameCreatureEatCorpse(nts);
        }
    }

    /// <summary>
    /// Adds trust from a player command. Both identity fields carry the animal's ID and the skill
    /// sync is Null, so no colonist gains taming experience. The base trust is read for the
    /// animal's current owner but stored under playerID, and the next-interaction timer is a fixed
    /// 10000 ms.
    /// </summary>
    public static void NT_AITameCreatureUpdateTrustValuePlayerCommandServer(Animal animal, int playerID, float addTrustValue)
    {
        NTS_AITameCreature nts = new NTS_AITameCreature
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerID = playerID,
            NTIdentityIDNpc = animal.NTIdentity.ID,
            NTIdentityIDCreature = animal.NTIdentity.ID,
            Type = (byte)NTS_TAME_TYPE.UPDATE_TRUST_VALUE,
            FullTrustValue = animal.AnimalStatusController.StatusTameController.GetFullTrustValue(animal.NTIdentity.OwnerID) + addTrustValue,
            TimeNextTameInteraction = 10000,
            NTS_NpcSkillSyncInfo = NTS_NpcSkillSyncInfo.Null()
        };

        NT_AITameCreature(nts);

        NetworkAISpawnManager.SendAITameCreatureServer(nts);
    }

    /// <summary>
    /// Packs a plain trust update with the colonist's taming experience, applies it locally, then
    /// sends it.
    /// </summary>
    public static void NT_AITameCreatureUpdateTrustValueServer(AIPlayer aiPlayer, Npc npc, Animal animal, float fullTrustValue, long timeNextTameInteraction, int skillValue)
    {
        NTS_AITameCreature nts = new NTS_AITameCreature
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerID = aiPlayer.OwnerID,
            NTIdentityIDNpc = npc.NTIdentity.ID,
            NTIdentityIDCreature = animal.NTIdentity.ID,
            Type = (byte)NTS_TAME_TYPE.UPDATE_TRUST_VALUE,
            FullTrustValue = fullTrustValue,
            TimeNextTameInteraction = timeNextTameInteraction,
            NTS_NpcSkillSyncInfo = NpcAttributeManager.ASV_Taming(npc, skillValue)
        };

        NT_AITameCreature(nts);

        NetworkAISpawnManager.SendAITameCreatureServer(nts);
    }

    /// <summary>
    /// Skill sync is applied before any lookup. Timer, trust and creature UI update even when the
    /// colonist no longer resolves; only the log message needs the colonist and appears only on the
    /// main owner's machine.
    /// </summary>
    private static void NT_AITameCreatureUpdateTrustValue(NTS_AITameCreature nts)
    {
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);

        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(nts.AIPlayerID);
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTIdentityIDCreature);

        creature.LinkedCreatureStatusController.StatusTameController.ReInitNextTameInteractionTimer(nts.TimeStamp, nts.TimeNextTameInteraction);
        creature.LinkedCreatureStatusController.StatusTameController.SetFullTrustValue(aiPlayer.OwnerID, nts.FullTrustValue, nts.TimeStamp);
        creature.UpdateUI();

        if (npc == null)
        {
            return;
        }

        if (aiPlayer.OwnerID == NTSettings.MAIN_OWNER_ID)
        {
            LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg("ui_ingame_logmsg_tamecreature_updatetrustvalue_success", new LMColorMsg(npc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_GREEN), new LMColorMsg(creature.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_GREEN)), true, MainManager.Constants.COLOR_LM_GREEN), creature);
        }
    }

    /// <summary>
    /// After the join message is applied locally and sent, a join AI event is added. The local
    /// handler has already replaced the animal's controller with an AIControllerAnimalPet, which is
    /// why the type check below finds it and starts the pet's first job search.
    /// </summary>
    public static void NT_AITameCreatureJoinServer(AIPlayer aiPlayer, Npc npc, Animal animal, BuildComponentAnimalCage buildComponent, float fullTrustValue, long timeNextTameInteraction, int skillValue, string name)
    {
        ItemAnimal itemAnimal = animal.ItemCreature as ItemAnimal;

        NTS_AITameCreature nts = new NTS_AITameCreature
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerID = aiPlayer.OwnerID,
            NTIdentityIDNpc = npc.NTIdentity.ID,
            NTIdentityIDCreature = animal.NTIdentity.ID,
            NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID,
            Type = (byte)NTS_TAME_TYPE.JOIN,
            FullTrustValue = fullTrustValue,
            FirstName = name,
            TimeNextTameInteraction = timeNextTameInteraction,
            NTS_NpcSkillSyncInfo = NpcAttributeManager.ASV_Taming(npc, skillValue)
        };

        NT_AITameCreature(nts);
        NetworkAISpawnManager.SendAITameCreatureServer(nts);
        AIEventManager.TryAddAIEventTameCreatureJoinServer(animal);

        if (animal.AIController is AIControllerAnimalPet)
        {
            (animal.AIController as AIControllerAnimalPet).SearchNewJobForServerOutside();
        }
    }

    /// <summary>
    /// Applies a join. Trust is set first, then cage and animal are unlocked, the animal leaves its
    /// cage controller as TAMED and is reassigned to the new owner. ReAssignAnimalOwner returns the
    /// animal to use from then on, so the variable is overwritten before the movement reset, owner
    /// link and pet controller creation. The owner switch is blocked for OWNER_SWITCH_BLOCK_TIME
    /// seconds, 10000 ms by default. Combat state is cleared, and the tutorial check runs only for
    /// the main owner.
    /// </summary>
    private static void NT_AITameCreatureJoin(NTS_AITameCreature nts)
    {
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);

        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(nts.AIPlayerID);
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
        Animal animal = NTIdentityManager.GetObjectAs<Animal>(nts.NTIdentityIDCreature);
        BuildComponentAnimalCage buildComponent = NTIdentityManager.GetObjectAs<BuildComponentAnimalCage>(nts.NTIdentityIDBuildComponent);

        animal.LinkedCreatureStatusController.StatusTameController.ReInitNextTameInteractionTimer(nts.TimeStamp, nts.TimeNextTameInteraction);
        animal.LinkedCreatureStatusController.StatusTameController.SetFullTrustValue(aiPlayer.OwnerID, nts.FullTrustValue, nts.TimeStamp);

        buildComponent.SetCageUnlocked();

        animal.AnimalStatusController.SetCageLocked(false, -1);

        AIAnimalManager.TryRemoveAnimalFromAIController(animal, nts.TimeStamp, AINpcManager.DESPAWN_TYPE.TAMED);
        animal = NpcManager.ReAssignAnimalOwner(animal, aiPlayer.OwnerID);
        animal.AnimalMoveController.ResetTPNL(aiPlayer.GetTPNLPlayerPet());

        AITameLinkOwner(animal, npc, nts.TimeStamp, (long)(OWNER_SWITCH_BLOCK_TIME * 1000));
        AIControllerAnimalPet aicPet = AIAnimalManager.CreateAnimalPetTamed(AIMainManager.GetNextAICONTROLLERID(), aiPlayer, animal, nts.FirstName, nts.TimeStamp);

        CombatManager.SetCreatureInCombatState(animal, false);

        animal.UpdateUI();
        
        if (animal.NTIdentity.IsMainOwner())
        {
            TutorialManager.CheckTutorialSectionTriggeredByFirstPet();
        }
    }

    /// <summary>
    /// Packs a petting result with new trust, new action points and the colonist's taming
    /// experience, applies it locally, then sends it.
    /// </summary>
    public static void NT_AITameCreaturePetServer(AIPlayer aiPlayer, Npc npc, Animal animal, float fullTrustValue, float fullActionPoints, long timeNextTameInteraction, int skillValue)
    {
        NTS_AITameCreature nts = new NTS_AITameCreature
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerID = aiPlayer.OwnerID,
            NTIdentityIDNpc = npc.NTIdentity.ID,
            NTIdentityIDCreature = animal.NTIdentity.ID,
            Type = (byte)NTS_TAME_TYPE.PET,
            FullTrustValue = fullTrustValue,
            FullActionPoints = fullActionPoints,
            TimeNextTameInteraction = timeNextTameInteraction,
            NTS_NpcSkillSyncInfo = NpcAttributeManager.ASV_Taming(npc, skillValue)
        };

        NT_AITameCreature(nts);
        NetworkAISpawnManager.SendAITameCreatureServer(nts);
    }

    /// <summary>
    /// Besides trust, action points and the next-interaction timer, petting records
    /// TimeStampLastGotPetAnimal with the server timestamp.
    /// </summary>
    private static void NT_AITameCreaturePet(NTS_AITameCreature nts)
    {
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);

        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(nts.AIPlayerID);
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTIdentityIDCreature);

        creature.LinkedCreatureStatusController.StatusTameController.ReInitNextTameInteractionTimer(nts.TimeStamp, nts.TimeNextTameInteraction);
        creature.LinkedCreatureStatusController.StatusTameController.SetFullTrustValue(aiPlayer.OwnerID, nts.FullTrustValue, nts.TimeStamp);
        creature.LinkedCreatureStatusController.StatusTameController.SetFullActionPoints(aiPlayer.OwnerID, nts.FullActionPoints);
        creature.LinkedCreatureStatusController.StatusTameController.TimeStampLastGotPetAnimal = nts.TimeStamp;

        creature.UpdateUI();
    }

    /// <summary>
    /// The message has no colonist identity and no skill sync; only trust and action points for the
    /// owner change.
    /// </summary>
    public static void NT_AITameCreatureEatCorpseServer(AIPlayer aiPlayer, Animal animal, float fullTrustValue, float fullActionPoints)
    {
        NTS_AITameCreature nts = new NTS_AITameCreature
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerID = aiPlayer.OwnerID,
            NTIdentityIDCreature = animal.NTIdentity.ID,
            Type = (byte)NTS_TAME_TYPE.EAT_CORPSE,
            FullTrustValue = fullTrustValue,
            FullActionPoints = fullActionPoints
        };

        NT_AITameCreature(nts);
        NetworkAISpawnManager.SendAITameCreatureServer(nts);
    }

    /// <summary>
    /// Sets the owner's trust and action points from the message and refreshes the UI; the timers
    /// are left as they are.
    /// </summary>
    private static void NT_AITameCreatureEatCorpse(NTS_AITameCreature nts)
    {
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);

        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(nts.AIPlayerID);
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTIdentityIDCreature);

        creature.LinkedCreatureStatusController.StatusTameController.SetFullTrustValue(aiPlayer.OwnerID, nts.FullTrustValue, nts.TimeStamp);
        creature.LinkedCreatureStatusController.StatusTameController.SetFullActionPoints(aiPlayer.OwnerID, nts.FullActionPoints);

        creature.UpdateUI();
    }

    /// <summary>
    /// Lists a pet for sale through a trader. The AIPlayerID is the trader's owner and trust is set
    /// to exactly the join requirement. After the local apply and send, the trader's controller,
    /// cast without a check and so required to be an AIControllerNpcGroup, searches a new job
    /// involving the animal.
    /// </summary>
    public static void NT_AITameCreatureSellServer(Npc npcTrader, Animal animal)
    {
        long timeNextTameInteraction = (long)(TRandom.Range(NEXT_INTERACTIONRANGE_NORMAL) * 1000);

        NTS_AITameCreature nts = new NTS_AITameCreature
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerID = npcTrader.NTIdentity.OwnerID,
            AIControllerID = npcTrader.AIController.ID,
            NTIdentityIDNpc = npcTrader.NTIdentity.ID,
            NTIdentityIDCreature = animal.NTIdentity.ID,
            Type = (byte)NTS_TAME_TYPE.SELL,
            FullTrustValue = animal.AnimalStatusController.StatusTameController.GetTrustValueRequiredJoin(),
            TimeNextTameInteraction = timeNextTameInteraction
        };

        NT_AITameCreature(nts);
        NetworkAISpawnManager.SendAITameCreatureServer(nts);
        AIControllerNpcGroup aic = npcTrader.AIController as AIControllerNpcGroup;
        aic.SearchNewJobForServerOutside(animal);
    }

    /// <summary>
    /// Moves the animal under the trader group. It leaves its pet controller, main-owner pet panels
    /// are removed, ownership passes to the group's AI player, movement is reset with
    /// uint.MaxValue, interaction becomes TRADE_ITEM and the group controller is assigned directly
    /// before the animal is added as a sale member. The trader colonist becomes its linked owner,
    /// trust is stored under that colonist's owner ID and the sell flag is set.
    /// </summary>
    private static void NT_AITameCreatureSell(NTS_AITameCreature nts)
    {
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);

        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(nts.AIPlayerID);
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
        Animal animal = NTIdentityManager.GetObjectAs<Animal>(nts.NTIdentityIDCreature);

        AIAnimalManager.TryRemoveAnimalFromAIController(animal, NTTimeManager.NTTimeGame, AINpcManager.DESPAWN_TYPE.NULL);
        NpcManager.TryRemoveMainOwnerPetPanels(animal);
        
        AIControllerNpcGroup aicNpcGroup = AINpcManager.GetAIControllerAs<AIControllerNpcGroup>(nts.AIControllerID);

        animal = NpcManager.ReAssignAnimalOwner(animal, aicNpcGroup.AIPlayerThis.OwnerID);
        animal.AnimalMoveController.ResetTPNL(uint.MaxValue);
        animal.AnimalInteractController.InteractType = CreatureInteractController.INTERACT_TYPE.TRADE_ITEM;
        animal.AIController = aicNpcGroup;

        aicNpcGroup.AddMemberSell(animal);

        AITameLinkOwner(animal, npc, nts.TimeStamp, (long)(OWNER_SWITCH_BLOCK_TIME * 1000));

        animal.LinkedCreatureStatusController.StatusTameController.ReInitNextTameInteractionTimer(nts.TimeStamp, nts.TimeNextTameInteraction);
        animal.LinkedCreatureStatusController.StatusTameController.SetFullTrustValue(npc.NTIdentity.OwnerID, nts.FullTrustValue, nts.TimeStamp);
        animal.LinkedCreatureStatusController.StatusTameController.TimeStampLastGotPetAnimal = nts.TimeStamp;
        animal.LinkedCreatureStatusController.SetPetSellItem(true);

        animal.UpdateUI();
    }
    /// <summary>
    /// Buying hands the buyer colonist a fixed 150 taming experience and keeps the animal's current
    /// first name; trust is reset to the join requirement.
    /// </summary>
    public static void NT_AITameCreatureBuyServer(Npc npcYou, Animal animal)
    {
        long timeNextTameInteraction = (long)(TRandom.Range(NEXT_INTERACTIONRANGE_NORMAL) * 1000);

        int skillValueBuyer = 150;

        NTS_AITameCreature nts = new NTS_AITameCreature
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerID = npcYou.NTIdentity.OwnerID,
            AIControllerID = animal.AIController.ID,
            NTIdentityIDNpc = npcYou.NTIdentity.ID,
            NTIdentityIDCreature = animal.NTIdentity.ID,
            Type = (byte)NTS_TAME_TYPE.BUY,
            FullTrustValue = animal.AnimalStatusController.StatusTameController.GetTrustValueRequiredJoin(),
            TimeNextTameInteraction = timeNextTameInteraction,
            NTS_NpcSkillSyncInfo = NpcAttributeManager.ASV_Taming(npcYou, skillValueBuyer),
            FirstName = animal.CreatureControlInfo.FirstName
        };

        NT_AITameCreature(nts);

        NetworkAISpawnManager.SendAITameCreatureServer(nts);

        AIControllerAnimalPet aicBuyer = animal.AIController as AIControllerAnimalPet;
    }
    
    /// <summary>
    /// Mirrors the join handler for a purchase: the animal leaves the trader group as TAMED, is
    /// reassigned to the buyer with a new pet controller from CreateAnimalPetBuy, gets trust for
    /// the buyer's owner, loses its sell flag and is linked to the buying colonist.
    /// </summary>
    private static void NT_AITameCreatureBuy(NTS_AITameCreature nts)
    {
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);

        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(nts.AIPlayerID);
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
        Animal animal = NTIdentityManager.GetObjectAs<Animal>(nts.NTIdentityIDCreature);

        AIAnimalManager.TryRemoveAnimalFromAIController(animal, nts.TimeStamp, AINpcManager.DESPAWN_TYPE.TAMED);
        animal = NpcManager.ReAssignAnimalOwner(animal, aiPlayer.OwnerID);
        animal.AnimalMoveController.ResetTPNL(aiPlayer.GetTPNLPlayerPet());

        AIControllerAnimalPet aicPet = AIAnimalManager.CreateAnimalPetBuy(AIMainManager.GetNextAICONTROLLERID(), aiPlayer, animal, nts.FirstName, nts.TimeStamp);

        animal.LinkedCreatureStatusController.StatusTameController.ReInitNextTameInteractionTimer(nts.TimeStamp, nts.TimeNextTameInteraction);
        animal.LinkedCreatureStatusController.StatusTameController.SetFullTrustValue(npc.NTIdentity.OwnerID, nts.FullTrustValue, nts.TimeStamp);
        animal.LinkedCreatureStatusController.StatusTameController.TimeStampLastGotPetAnimal = nts.TimeStamp;

        animal.LinkedCreatureStatusController.SetPetSellItem(false);

        AITameLinkOwner(animal, npc, nts.TimeStamp, (long)(OWNER_SWITCH_BLOCK_TIME * 1000));

        animal.UpdateUI();

        if (animal.NTIdentity.IsMainOwner())
        {
            TutorialManager.CheckTutorialSectionTriggeredByFirstPet();
        }
    }

    /// <summary>
    /// Gives the 0 to 1 progress of a running interaction's timer for progress displays; an unknown
    /// ID gives 0.
    /// </summary>
    public static float GetProgressValueOfAIInteractionTame(int interactionID)
    {
        if (AIInteractionsTame.ContainsKey(interactionID))
        {
            return AIInteractionsTame[interactionID].NTTimerFinished.GetValue01();
        }

        return 0;
    }

    /// <summary>
    /// Links a pet and colonist directly, without a message, an owner-switch timer or removal from
    /// a previous owner.
    /// </summary>
    public static void TryLinkAnimalOnStart(Animal animal, Npc npc)
    {
        if (animal == null || npc == null)
        {
            return;
        }

        animal.AnimalStatusController.StatusTameController.NpcOwner = npc;
        npc.NpcStatusController.StatusTameController.AnimalsOwn.Add(animal);
    }

    /// <summary>
    /// The wait flag is set when this machine sends a link request and cleared when the reply for
    /// the main owner arrives; while set, NTLinkOwnerClient drops new requests, so only one is
    /// pending at a time.
    /// </summary>
    private static void SetWFSV(bool value)
    {
        isWFSV = value;
    }

    public static bool IsWFSV()
    {
        return isWFSV;
    }

    /// <summary>
    /// A null colonist is allowed, which makes the request an unlink. A missing or dead animal, or
    /// a dead colonist, is refused.
    /// </summary>
    private static bool IsLinkAsOwnerAllowed(Animal animal, Npc npc)
    {
        if (animal == null)
        {
            return false;
        }

        if (animal.AnimalStatusController.IsDead())
        {
            return false;
        }

        if (npc != null && npc.NpcStatusController.IsDead())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Sends the link request with identity IDs; nothing changes locally until the server answers
    /// through NT_AITameLinkOwnerClient.
    /// </summary>
    public static void NTLinkOwnerClient(Animal animal, Npc npc)
    {
        if (IsWFSV())
        {
            return;
        }

        if (!IsLinkAsOwnerAllowed(animal, npc))
        {
            return;
        }

        SetWFSV(true);

        NTS_AITameLinkOwner nts = new NTS_AITameLinkOwner
        {
            NTIdentityIDCreature0 = NTIdentityManager.GetIDOfObject(animal), 
            NTIdentityIDCreature1 = NTIdentityManager.GetIDOfObject(npc)
        };

        NetworkAISpawnManager.SendAITameLinkOwnerClient(nts);
    }

    /// <summary>
    /// Overwrites the requester in the message with the ID passed in, and the ownership checks use
    /// that value. The animal, and the colonist if given, must both belong to the requester. A null
    /// animal fails in IsLinkAsOwnerAllowed before its identity is read. A refused request is still
    /// answered, flagged invalid, so the requester's wait flag is released.
    /// </summary>
    public static void NT_AITameLinkOwnerServer(NTS_AITameLinkOwner nts, int aiPlayerIDRequest)
    {
        nts.AIPlayerIDRequest = aiPlayerIDRequest;

        if (nts.AIPlayerIDRequest == NTSettings.MAIN_OWNER_ID)
        {
            SetWFSV(false);
        }

        Animal animal = NTIdentityManager.GetObjectAs<Animal>(nts.NTIdentityIDCreature0);
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDCreature1);

        if (!IsLinkAsOwnerAllowed(animal, npc) || animal.NTIdentity.OwnerID != nts.AIPlayerIDRequest || (npc != null && npc.NTIdentity.OwnerID != nts.AIPlayerIDRequest))
        {
            SendAITameLinkOwnerInvalidServer(nts);
            return;
        }

        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Time = (long)(OWNER_SWITCH_BLOCK_TIME * 1000);

        NT_AITameLinkOwner(nts);
        NetworkAISpawnManager.SendAITameLinkOwnerServer(nts);
        PlayerNpcController.TryReInitExistingCreatureS(animal);
    }
    
    private static void SendAITameLinkOwnerInvalidServer(NTS_AITameLinkOwner nts)
    {
        nts.IsInvalid = true;

        NetworkAISpawnManager.SendAITameLinkOwnerServer(nts);
    }

    /// <summary>
    /// The wait flag is cleared before the validity test, so a refused request also unblocks new
    /// requests on the main owner's machine.
    /// </summary>
    public static void NT_AITameLinkOwnerClient(NTS_AITameLinkOwner nts)
    {
        if (nts.AIPlayerIDRequest == NTSettings.MAIN_OWNER_ID)
        {
            SetWFSV(false);
        }

        if (nts.IsInvalid)
        {
            return;
        }

        NT_AITameLinkOwner(nts);
    }

    /// <summary>
    /// Applies a link from a message: the animal and colonist are resolved by identity ID, the link
    /// is made with the server timestamp and block time, and the creature's player-side data is
    /// refreshed.
    /// </summary>
    public static void NT_AITameLinkOwner(NTS_AITameLinkOwner nts)
    {
        Animal animal = NTIdentityManager.GetObjectAs<Animal>(nts.NTIdentityIDCreature0);
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDCreature1);

        AITameLinkOwner(animal, npc, nts.TimeStamp, nts.Time);
        PlayerNpcController.TryReInitExistingCreatureS(animal);
    }

    /// <summary>
    /// Moves the pet from its previous owner's AnimalsOwn list to the new one and re-evaluates pet
    /// traits on both colonists. The owner-switch timer restarts either way. Linking to the same
    /// colonist removes and re-adds it; a null new owner only unlinks.
    /// </summary>
    private static void AITameLinkOwner(Animal animal, Npc npcNow, long timeStamp, long time)
    {
        Npc npcBefore = animal.AnimalStatusController.StatusTameController.NpcOwner;

        if (npcBefore != null)
        {
            npcBefore.NpcStatusController.StatusTameController.AnimalsOwn.Remove(animal);
            NpcTraitManager.TryCheckNpcPetTraitEffect(npcBefore, timeStamp);
        }

        animal.AnimalStatusController.StatusTameController.NpcOwner = npcNow;
        animal.AnimalStatusController.StatusTameController.ReInitOwnerSwitchTimer(timeStamp, time);

        if (npcNow != null)
        {
            npcNow.NpcStatusController.StatusTameController.AnimalsOwn.Add(animal);
            NpcTraitManager.TryCheckNpcPetTraitEffect(npcNow, timeStamp);
        }
    }

    /// <summary>
    /// A dead pet gives its owner a self-expiring mood entry, a trait re-check and a pet-died
    /// indicator. A relationship entry against the killer is added only when there is a killer and
    /// it is not the owner. A dead colonist is cleared as preferred colonist from every cage.
    /// </summary>
    public static void CheckCreatureDied(Creature creature, Npc npcKiller, long timeStamp)
    {
        if (creature is Animal)
        {
            Animal animal = creature as Animal;
            Npc npc = animal.AnimalStatusController.StatusTameController.NpcOwner;

            if (npc != null)
            {
                MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 217, timeStamp, SMBase.CAUSEOBJECTTYPE.NULL, -1, int.MinValue, float.MinValue);
                NpcTraitManager.TryCheckNpcPetTraitEffect(npc, timeStamp);
                MoodIndicationManager.TryAddMoodIndicatorToNpc(npc, MoodIndicationManager.MI_TYPE.PET_DIED, true);

                if (npcKiller != null && npc != npcKiller)
                {
                    AIRelationShipManager.NTAddSRExpireSelf(npc, npcKiller, AIRelationShipManager.ID_KILLED_PET, timeStamp, int.MinValue, float.MinValue);
                }
            }
        }
        else if (creature is Npc)
        {
            Npc npc = creature as Npc;

            foreach (BuildComponentAnimalCage b in MainManager.BuildingManager.BuildComponentsAnimalCage)
            {
                if (b.NpcPreferID == npc.NTIdentity.ID)
                {
                    b.NpcPreferID = -1;
                }
            }
        }
    }

    /// <summary>
    /// Adds a different self-expiring mood entry to the pet's owner for each listed way the body
    /// was handled; other destroy types and pets without an owner add nothing.
    /// </summary>
    public static void CheckCreatureDestroyEffect(Creature creature, long timeStamp, MoodFunctions.NPC_DESTROY_TYPE type)
    {
        if (creature is Animal)
        {
            Animal animal = creature as Animal;
            Npc npc = animal.AnimalStatusController.StatusTameController.NpcOwner;

            if (npc != null)
            {
                if (type == MoodFunctions.NPC_DESTROY_TYPE.BURRIED_CHEAP)
                {
                    MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 218, timeStamp, SMBase.CAUSEOBJECTTYPE.NULL, -1, int.MinValue, float.MinValue);
                }
                else if (type == MoodFunctions.NPC_DESTROY_TYPE.BURRIED_ACCEPTABLE)
                {
                    MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 219, timeStamp, SMBase.CAUSEOBJECTTYPE.NULL, -1, int.MinValue, float.MinValue);
                }
                else if (type == MoodFunctions.NPC_DESTROY_TYPE.BUTCHERED)
                {
                    MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 220, timeStamp, SMBase.CAUSEOBJECTTYPE.NULL, -1, int.MinValue, float.MinValue);
                }
                else if (type == MoodFunctions.NPC_DESTROY_TYPE.RB)
                {
                    MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 221, timeStamp, SMBase.CAUSEOBJECTTYPE.NULL, -1, int.MinValue, float.MinValue);
                }
            }
        }
    }

    /// <summary>
    /// Breaks owner links in both directions. A destroyed pet leaves its owner's list. A destroyed
    /// colonist unlinks all its pets, empties its list and is cleared as preferred colonist from
    /// every cage. TryMakeAnimalOnDestroyAction runs for every creature and returns at once for
    /// non-animals.
    /// </summary>
    public static void CheckCreatureDestroyed(Creature creature, long timeStamp, AINpcManager.DESPAWN_TYPE despawnType)
    {
        if (creature is Animal)
        {
            Animal animal = creature as Animal;
            Npc npc = animal.AnimalStatusController.StatusTameController.NpcOwner;

            if (npc != null)
            {
                npc.NpcStatusController.StatusTameController.AnimalsOwn.Remove(animal);
                animal.AnimalStatusController.StatusTameController.NpcOwner = null;
            }
        }
        else if (creature is Npc)
        {
            Npc npc = creature as Npc;

            foreach (Animal a in npc.NpcStatusController.StatusTameController.AnimalsOwn)
            {
                if (a != null)
                {
                    a.AnimalStatusController.StatusTameController.NpcOwner = null;
                }
            }

            npc.NpcStatusController.StatusTameController.AnimalsOwn.Clear();

            foreach (BuildComponentAnimalCage b in MainManager.BuildingManager.BuildComponentsAnimalCage)
            {
                if (b.NpcPreferID == npc.NTIdentity.ID)
                {
                    b.NpcPreferID = -1;
                }
            }
        }

        TryMakeAnimalOnDestroyAction(creature, despawnType);
    }

    /// <summary>
    /// Feeder gains. Trust is 5 × (units / ConsumeUnitsFeeder) × (1 + feeder TrustValue) × food
    /// modifier. The food modifier is 1 for the species' own feed item, 0.25 for another item, and
    /// 0.1 when the item is food not marked as animal feed, which overrides the 0.25. Without valid
    /// power the feeder bonus drops to 1 for trust only. Action points use 50 and the feeder
    /// ActionPoints bonus with the same modifiers. Example: 2 of 4 units, TrustValue 0.5, correct
    /// feed gives 5 × 0.5 × 1.5 = 3.75 trust; ActionPoints 0.2 gives 50 × 0.5 × 1.2 = 30 points.
    /// Values are stored for the feeder's owner.
    /// </summary>
    public static void MakeAnimalFeederActionServer(Animal animal, BuildComponentFeeder buildComponent, int unitsInUse, ItemResource item)
    {
        if (animal == null || buildComponent == null || item == null)
        {
            return;
        }

        ItemAnimal itemAnimal = animal.ItemCreature as ItemAnimal;

        float TRUST_PER_ANIMAL_FEED = 5;

        float trustValueFactor = (float)unitsInUse / (float)itemAnimal.PSIAnimalFoodInfo.ConsumeUnitsFeeder;
        float trustValueBuildComponent = 1 + buildComponent.ItemBuildComponentFeeder.PSIBuildComponentFeeder.TrustValue;
        float trustValueBuildComponentFood = item.PSIItem.ID == itemAnimal.PSIAnimalFoodInfo.ItemIDAnimalFeed ? 1 : TRUST_MODIFIER_WRONG_ANIMAL_FEED;

        if (item is ItemFood && !(item as ItemFood).PSIFood.IsAnimalFeed)
        {
            trustValueBuildComponentFood = TRUST_MODIFIER_WRONG_FEED;
        }

        if (!buildComponent.BCM.IsPowerValid())
        {
            trustValueBuildComponent = 1.0f;
        }

        float trustValue = TRUST_PER_ANIMAL_FEED * trustValueFactor * trustValueBuildComponent * trustValueBuildComponentFood;
        float fullTrustValueBefore = animal.AnimalStatusController.StatusTameController.GetFullTrustValue(buildComponent.NTIdentity.OwnerID);
        float fullTrustValue = fullTrustValueBefore + trustValue;

        float ACTION_PER_ANIMAL_FEED = AITameManager.ACTION_PER_ANIMAL_FEED;

        float actionsValueFactor = (float)unitsInUse / (float)itemAnimal.PSIAnimalFoodInfo.ConsumeUnitsFeeder;
        float actionsValueBuildComponent = 1 + buildComponent.ItemBuildComponentFeeder.PSIBuildComponentFeeder.ActionPoints;
        float actionsValueBuildComponentFood = item.PSIItem.ID == itemAnimal.PSIAnimalFoodInfo.ItemIDAnimalFeed ? 1 : TRUST_MODIFIER_WRONG_ANIMAL_FEED;

        if (item is ItemFood && !(item as ItemFood).PSIFood.IsAnimalFeed)
        {
            actionsValueBuildComponentFood = TRUST_MODIFIER_WRONG_FEED;
        }

        float actionValue = ACTION_PER_ANIMAL_FEED * actionsValueFactor * actionsValueBuildComponent * actionsValueBuildComponentFood;
        float fullActionPointsBefore = animal.AnimalStatusController.StatusTameController.GetFullActionPoints(buildComponent.NTIdentity.OwnerID);
        float fullActionPoints = fullActionPointsBefore + actionValue;

        Log.Writeln("TrustValue added: " + trustValue + " [" + trustValueFactor + "] [" + trustValueBuildComponent + "][" + trustValueBuildComponentFood + "]   " + fullTrustValue);
        Log.Writeln("ActionPoints added: " + actionValue + " [" + actionsValueFactor + "] [" + actionsValueBuildComponent + "][" + actionsValueBuildComponentFood + "]   " + fullActionPoints);

        // The delay until the next feeding is rolled in seconds; the update handler converts it to
        // milliseconds.
        float time = TRandom.Range(itemAnimal.PSIAnimalFoodInfo.TimeRangeNextAnimalFeed);

        NT_AITameCreatureUpdateServer(UPDATE_TYPE.ANIMAL_FEED, animal, buildComponent.NTIdentity.OwnerID, fullTrustValue, fullActionPoints, time, unitsInUse);
    }

    /// <summary>
    /// Direct feeding uses the feeder formula without any feeder bonus and stores values for the
    /// animal's own owner. Example: 4 of 4 units of another species' feed gives 5 × 1 × 0.25 = 1.25
    /// trust and 50 × 0.25 = 12.5 action points.
    /// </summary>
    public static void MakeAnimalFoodDirectActionServer(Animal animal, int unitsInUse, ItemResource item)
    {
        if (animal == null || item == null)
        {
            return;
        }

        float TRUST_PER_ANIMAL_FEED = 5;

        ItemAnimal itemAnimal = animal.ItemCreature as ItemAnimal;

        float trustValueFactor = (float)unitsInUse / (float)itemAnimal.PSIAnimalFoodInfo.ConsumeUnitsFeeder;
        float trustValueBuildComponentFood = item.PSIItem.ID == itemAnimal.PSIAnimalFoodInfo.ItemIDAnimalFeed ? 1 : TRUST_MODIFIER_WRONG_ANIMAL_FEED;

        if (item is ItemFood && !(item as ItemFood).PSIFood.IsAnimalFeed)
        {
            trustValueBuildComponentFood = TRUST_MODIFIER_WRONG_FEED;
        }

        float trustValue = TRUST_PER_ANIMAL_FEED * trustValueFactor * trustValueBuildComponentFood;
        float fullTrustValueBefore = animal.AnimalStatusController.StatusTameController.GetFullTrustValue(animal.NTIdentity.OwnerID);
        float fullTrustValue = fullTrustValueBefore + trustValue;

        float ACTION_PER_ANIMAL_FEED = AITameManager.ACTION_PER_ANIMAL_FEED;

        float actionsValueFactor = (float)unitsInUse / (float)itemAnimal.PSIAnimalFoodInfo.ConsumeUnitsFeeder;
        float actionsValueBuildComponentFood = item.PSIItem.ID == itemAnimal.PSIAnimalFoodInfo.ItemIDAnimalFeed ? 1 : TRUST_MODIFIER_WRONG_ANIMAL_FEED;

        if (item is ItemFood && !(item as ItemFood).PSIFood.IsAnimalFeed)
        {
            actionsValueBuildComponentFood = TRUST_MODIFIER_WRONG_FEED;
        }

        float actionValue = ACTION_PER_ANIMAL_FEED * actionsValueFactor * actionsValueBuildComponentFood;
        float fullActionPointsBefore = animal.AnimalStatusController.StatusTameController.GetFullActionPoints(animal.NTIdentity.OwnerID);
        float fullActionPoints = fullActionPointsBefore + actionValue;

        Log.Writeln("TrustValue added: " + trustValue + " [" + trustValueFactor + "][" + trustValueBuildComponentFood + "]   " + fullTrustValue);
        Log.Writeln("ActionPoints added: " + actionValue + " [" + actionsValueFactor + "] [" + actionsValueBuildComponentFood + "]   " + fullActionPoints);

        float time = TRandom.Range(itemAnimal.PSIAnimalFoodInfo.TimeRangeNextAnimalFeed);

        NT_AITameCreatureUpdateServer(UPDATE_TYPE.ANIMAL_FEED, animal, animal.NTIdentity.OwnerID, fullTrustValue, fullActionPoints, time, unitsInUse);
    }

    /// <summary>
    /// Feeding from a supply bag adds a flat 5 trust and 50 action points, and reports a full
    /// ConsumeUnitsFeeder as the units used.
    /// </summary>
    public static void MakeAnimalFoodFromSupplyBagActionServer(Animal animal)
    {
        if (animal == null)
        {
            return;
        }

        float TRUST_PER_ANIMAL_FEED = 5;

        ItemAnimal itemAnimal = animal.ItemCreature as ItemAnimal;
        
        float addTrustValue = TRUST_PER_ANIMAL_FEED;
        float fullTrustValueBefore = animal.AnimalStatusController.StatusTameController.GetFullTrustValue(animal.NTIdentity.OwnerID);
        float fullTrustValue = fullTrustValueBefore + addTrustValue;

        float ACTION_PER_ANIMAL_FEED = AITameManager.ACTION_PER_ANIMAL_FEED;
        
        float addActionValue = ACTION_PER_ANIMAL_FEED;
        float fullActionPointsBefore = animal.AnimalStatusController.StatusTameController.GetFullActionPoints(animal.NTIdentity.OwnerID);
        float fullActionPoints = fullActionPointsBefore + addActionValue;

        Log.Writeln("TrustValue added: " + addTrustValue + " " + fullTrustValue);
        Log.Writeln("ActionPoints added: " + addActionValue + " " + fullActionPoints);

        float time = TRandom.Range(itemAnimal.PSIAnimalFoodInfo.TimeRangeNextAnimalFeed);

        NT_AITameCreatureUpdateServer(UPDATE_TYPE.ANIMAL_FEED, animal, animal.NTIdentity.OwnerID, fullTrustValue, fullActionPoints, time, itemAnimal.PSIAnimalFoodInfo.ConsumeUnitsFeeder);
    }

    /// <summary>
    /// Packs a creature update, applies it locally, then sends it; time is in seconds.
    /// </summary>
    public static void NT_AITameCreatureUpdateServer(UPDATE_TYPE updateType, Creature creature, int aiPlayeID, float fullTrustValue, float fullActionPoints, float time, int unitsInUse)
    {
        NTS_AITameCreatureUpdate nts = new NTS_AITameCreatureUpdate
        {
            NTIdentityIDCreature = creature.NTIdentity.ID,
            Type = (byte)updateType,
            AIPlayerID = aiPlayeID,
            TimeStamp = NTTimeManager.NTTimeGame,
            FullTrustValue = fullTrustValue,
            FullActionPoints = fullActionPoints,
            Time = time,
            UnitsInUse = unitsInUse
        };

        NT_AITameCreatureUpdate(nts);
        NetworkAISpawnManager.SendAITameCreatureUpdateServer(nts);
    }

    public static void NT_AITameCreatureUpdateClient(NTS_AITameCreatureUpdate nts)
    {
        NT_AITameCreatureUpdate(nts);
    }

    /// <summary>
    /// For a feeding, trust and action points are set for the given player. If the next-feed timer
    /// has finished it restarts with the new duration and units; otherwise the units add to
    /// LastUnitsAnimalFeed, so feedings inside one window accumulate. Example: 2 units, then 3
    /// units before the timer ends, leaves 5. The creature's player-side data is refreshed for
    /// every update type.
    /// </summary>
    public static void NT_AITameCreatureUpdate(NTS_AITameCreatureUpdate nts)
    {
        UPDATE_TYPE updateType = (UPDATE_TYPE)nts.Type;
        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(nts.AIPlayerID);
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTIdentityIDCreature);

        if (updateType == UPDATE_TYPE.ANIMAL_FEED)
        {
            creature.LinkedCreatureStatusController.StatusTameController.SetFullTrustValue(aiPlayer.OwnerID, nts.FullTrustValue, nts.TimeStamp);
            creature.LinkedCreatureStatusController.StatusTameController.SetFullActionPoints(aiPlayer.OwnerID, nts.FullActionPoints);

            if (creature.LinkedCreatureStatusController.StatusTameController.NTTimerNextAnimalFeed.IsFinished())
            {
                creature.LinkedCreatureStatusController.StatusTameController.ReInitAnimalFeedNextTimer(nts.TimeStamp, (long)(nts.Time * 1000), nts.UnitsInUse);
            }
            else
            {
                creature.LinkedCreatureStatusController.StatusTameController.LastUnitsAnimalFeed += nts.UnitsInUse;
            }
        }

        PlayerNpcController.TryReInitExistingCreatureS(creature);
    }

    /// <summary>
    /// Server only; clients get -1. IDs are post-incremented, so after a reset the first
    /// interaction is 1024 and the next 1025. Duration is given in seconds and sent in
    /// milliseconds. The returned ID is what callers pass to NT_RemoveAIInteractionTameServer and
    /// GetProgressValueOfAIInteractionTame.
    /// </summary>
    public static int NT_CreateAIInteractionTameServer(Creature creature0, Creature creature1, NTS_TAME_TYPE type, float time)
    {
        if (!NTSettings.IsServer())
        {
            return -1;
        }

        int id = AIINTERACTION_TAME_ID++;

        NTS_AITameInteraction nts = new NTS_AITameInteraction
        {
            ID = id,
            NTIdentityIDCreature0 = creature0.NTIdentity.ID,
            NTIdentityIDCreature1 = creature1.NTIdentity.ID,
            NTTime = (long)(time * 1000),
            TimeStamp = NTTimeManager.NTTimeGame,
            Type = (byte)type
        };

        NT_CreateAIInteractionTame(nts);
        NetworkAISpawnManager.SendAITameInteractionServer(nts);

        return id;
    }

    /// <summary>
    /// Does nothing for an unknown ID; the remove message carries only the ID, the remove flag and
    /// a timestamp.
    /// </summary>
    public static void NT_RemoveAIInteractionTameServer(int id)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        if (!AIInteractionsTame.ContainsKey(id))
        {
            return;
        }

        NTS_AITameInteraction nts = new NTS_AITameInteraction
        {
            ID = id,
            IsRemove = true,
            TimeStamp = NTTimeManager.NTTimeGame
        };

        NT_RemoveAIInteractionTame(nts);
        NetworkAISpawnManager.SendAITameInteractionServer(nts);
    }

    /// <summary>
    /// One message type carries both creation and removal, told apart by IsRemove.
    /// </summary>
    public static void NT_CreateAIInteractionTameClient(NTS_AITameInteraction nts)
    {
        if (nts.IsRemove)
        {
            NT_RemoveAIInteractionTame(nts);
        }
        else
        {
            NT_CreateAIInteractionTame(nts);
        }
    }

    /// <summary>
    /// The timer is restarted at the server timestamp, so every machine measures the interaction
    /// from the same start. Dictionary.Add throws if the ID already exists.
    /// </summary>
    private static void NT_CreateAIInteractionTame(NTS_AITameInteraction nts)
    {
        AIInteractionTame aiInteractionTame = new AIInteractionTame
        {
            ID = nts.ID,
            Creature0 = NTIdentityManager.GetObjectAs<Creature>(nts.NTIdentityIDCreature0),
            Creature1 = NTIdentityManager.GetObjectAs<Creature>(nts.NTIdentityIDCreature1),
            NTTimerFinished = new NTTimerExpire(nts.NTTime),
            Type = (NTS_TAME_TYPE)nts.Type
        };

        aiInteractionTame.NTTimerFinished.ReInit(nts.TimeStamp, nts.NTTime);
        
        AIInteractionsTame.Add(aiInteractionTame.ID, aiInteractionTame);
    }

    /// <summary>
    /// On removal, each participant that is an animal gets a 1000 ms auto-tame block starting at
    /// the message timestamp; an unknown ID is ignored.
    /// </summary>
    public static void NT_RemoveAIInteractionTame(NTS_AITameInteraction nts)
    {
        if (AIInteractionsTame.ContainsKey(nts.ID))
        {
            AIInteractionTame aiInteractionTame = AIInteractionsTame[nts.ID];

            if (aiInteractionTame.Creature0 is Animal)
            {
                (aiInteractionTame.Creature0 as Animal).AnimalStatusController.StatusTameController.NTTimerExpireAutoTameBlockServerNotSaved.ReInit(nts.TimeStamp, 1000);
            }

            if (aiInteractionTame.Creature1 is Animal)
            {
                (aiInteractionTame.Creature1 as Animal).AnimalStatusController.StatusTameController.NTTimerExpireAutoTameBlockServerNotSaved.ReInit(nts.TimeStamp, 1000);
            }

            AIInteractionsTame.Remove(nts.ID);
        }
    }

    /// <summary>
    /// Finished interactions are first copied to a scratch list, because processing removes them
    /// from the dictionary and a Dictionary cannot be changed while it is being enumerated. Both
    /// participants' jobs end as finished. PET and FEED_SUPPLYBAG expect Creature0 to be the
    /// colonist and Creature1 the animal. Every processed interaction is then removed and the
    /// removal broadcast.
    /// </summary>
    private static void UpdateAIInteractionTameServer()
    {
        aiInteractionsTameToExecute.Clear();

        foreach (KeyValuePair<int, AIInteractionTame> kWP in AIInteractionsTame)
        {
            AIInteractionTame aiInteraction = kWP.Value;

            if (aiInteraction.NTTimerFinished.IsFinished())
            {
                aiInteractionsTameToExecute.Add(aiInteraction);
            }
        }

        foreach (AIInteractionTame aiInteraction in aiInteractionsTameToExecute)
        {
            NpcJobManager.FinishJobServer(aiInteraction.Creature0, JobBase.JOB_FINISHREASON_FINISHED);
            NpcJobManager.FinishJobServer(aiInteraction.Creature1, JobBase.JOB_FINISHREASON_FINISHED);

            if (aiInteraction.Type == NTS_TAME_TYPE.PET)
            {
                Npc npc = aiInteraction.Creature0 as Npc;
                Animal animal = aiInteraction.Creature1 as Animal;
                AIPlayer ai = AIPlayerManager.GetAIPlayer(npc.NTIdentity.OwnerID);

                long timeNextTameInteraction = (long)(TRandom.Range(NEXT_INTERACTIONRANGE_NORMAL) * 1000);

                Vector2 vec = GetPetTrustValueRange(npc, animal);

                float trustValue = TRandom.Range(vec);

                float fullTrustValueBefore = animal.AnimalStatusController.StatusTameController.GetFullTrustValue(ai.OwnerID);
                float fullTrustValue = fullTrustValueBefore + trustValue;

                Vector2 actionPointsRange = GetPetActionPointsRange(npc, animal);

                float actionValue = TRandom.Range(actionPointsRange);

                float fullActionPointsBefore = animal.AnimalStatusController.StatusTameController.GetFullActionPoints(ai.OwnerID);
                float fullActionPoints = fullActionPointsBefore + actionValue;

                int skillValue = CaluclateSkillValueByTrustValue(trustValue);

                // Example: scaled pet range 1 to 2, roll 1.5 gives 1.5 trust and 37 taming
                // experience.
                NT_AITameCreaturePetServer(ai, npc, animal, fullTrustValue, fullActionPoints, timeNextTameInteraction, skillValue);
            }

            if (aiInteraction.Type == NTS_TAME_TYPE.FEED_SUPPLYBAG)
            {
                Npc npc = aiInteraction.Creature0 as Npc;
                Animal animal = aiInteraction.Creature1 as Animal;
                AIPlayer ai = AIPlayerManager.GetAIPlayer(npc.NTIdentity.OwnerID);

                // The animal's feed status is updated from the colonist's supply bag before the
                // flat trust and action point gain is applied.
                StatusManager.NTSEConsumeControllerFeedUpdateServer(animal.AnimalStatusController, npc, npc.NpcItemUseController.SupplyBagController.ConsumeValueAnimalFeed);
                MakeAnimalFoodFromSupplyBagActionServer(animal);
            }
            
            NT_RemoveAIInteractionTameServer(aiInteraction.ID);
        }
    }

    /// <summary>
    /// Matching ignores case because the key is upper-cased first. An unknown name, or a null key
    /// that throws in ToUpperInvariant, falls into the catch and yields NULL.
    /// </summary>
    public static TRUST_ACTION_TYPE GetTrustActionTypeByKey(string key)
    {
        try
        {
            return (TRUST_ACTION_TYPE)System.Enum.Parse(typeof(TRUST_ACTION_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return TRUST_ACTION_TYPE.NULL;
        }
    }

    /// <summary>
    /// Registers a trust container under its KeyThis; Dictionary.Add throws on a second container
    /// with the same key.
    /// </summary>
    public static void LoadFromItemLoader(NpcTrustInfoContainer n)
    {
        NpcTrustInfoContainers.Add(n.KeyThis, n);
    }

    /// <summary>
    /// Unknown keys fall back to the entry named "default", which must have been loaded, or the
    /// indexer throws KeyNotFoundException.
    /// </summary>
    public static NpcTrustInfoContainer GetNpcTrustInfoContainerByKey(string key)
    {
        if (!NpcTrustInfoContainers.ContainsKey(key))
        {
            return NpcTrustInfoContainers["default"];
        }

        return NpcTrustInfoContainers[key];
    }

    /// <summary>
    /// Walks the animal's trust tiers in list order, skipping tiers whose required trust exceeds
    /// the player's current trust. The first eligible tier that lists the action type returns it,
    /// so an earlier tier wins when several list the same type. Null means the action is not
    /// unlocked for this player.
    /// </summary>
    public static NpcTrustAction GetNpcTrustActionByTrustActionType(Animal animal, TRUST_ACTION_TYPE trustActionType, int aiPlayerID)
    {
        float fullTrust = animal.AnimalStatusController.StatusTameController.GetFullTrustValue(aiPlayerID);

        foreach (NpcTrustInfo ni in animal.AnimalStatusController.StatusTameController.NpcTrustInfoContainer.NpcTrustInfos)
        {
            if (fullTrust < ni.TrustValueRequired)
            {
                continue;
            }
            
            foreach (NpcTrustAction na in ni.NpcTrustActions)
            {
                if (na.TrustActionType == trustActionType)
                {
                    return na;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// An action type counts as valid once any tier the player has reached lists it.
    /// </summary>
    public static bool IsTrustTypeValid(Animal animal, TRUST_ACTION_TYPE trustActionType, int aiPlayerID)
    {
        NpcTrustAction na = GetNpcTrustActionByTrustActionType(animal, trustActionType, aiPlayerID);

        return na != null;
    }

    /// <summary>
    /// Returns 0 both when the action costs nothing and when it is not unlocked; callers cannot
    /// tell these apart from the result.
    /// </summary>
    public static float GetActionPointsRequired(Animal animal, TRUST_ACTION_TYPE trustActionType, int aiPlayerID)
    {
        NpcTrustAction na = GetNpcTrustActionByTrustActionType(animal, trustActionType, aiPlayerID);

        if (na != null)
        {
            return na.RequiredActionPoints;
        }
        
        return 0;
    }

    /// <summary>
    /// Reads the animal's full trust for the given player.
    /// </summary>
    public static float GetCurrentFullTrustValue(Animal animal, int aiPlayerID)
    {
        float fullTrust = animal.AnimalStatusController.StatusTameController.GetFullTrustValue(aiPlayerID);
            
        return fullTrust;
    }

    /// <summary>
    /// Reads the animal's full action points for the given player.
    /// </summary>
    public static float GetCurrentFullActionPoints(Animal animal, int aiPlayerID)
    {
        float fullActionPoints = animal.AnimalStatusController.StatusTameController.GetFullActionPoints(aiPlayerID);

        return fullActionPoints;
    }

    /// <summary>
    /// A zero requirement, which also comes back for an action that is not unlocked, counts as
    /// valid; otherwise the player's points must be at least the cost.
    /// </summary>
    public static bool IsTrustTypeActionPointsValid(Animal animal, TRUST_ACTION_TYPE trustActionType, int aiPlayerID)
    {
        float actionPointsRequired = GetActionPointsRequired(animal, trustActionType, aiPlayerID);

        if (actionPointsRequired == 0)
        {
            return true;
        }

        float fullActionPoints = animal.LinkedCreatureStatusController.StatusTameController.GetFullActionPoints(aiPlayerID);
        
        return actionPointsRequired <= fullActionPoints;
    }

    /// <summary>
    /// Outcome codes of CheckAnimalCommandInfo; NULL covers a missing animal, an action not
    /// unlocked or a missing target block.
    /// </summary>
    public enum ANIMAL_COMMAND_INVALID
    {
        NULL,
        VALID,
        TO_LOW_ACTION_POINTS,
        OUT_OF_COLONISTRANGE_START,
        OUT_OF_COLONISTRANGE_END,
        STILL_ACTIVE
    }

    /// <summary>
    /// Result of CheckAnimalCommandInfo. Points and the trust action are filled only once the
    /// action is found, and TimeLeft only for STILL_ACTIVE.
    /// </summary>
    public struct AnimalCommandInfoStruct
    {
        public ANIMAL_COMMAND_INVALID AnimalCommandInvalid;
        public float FullActionPoints;
        public float RequiredActionPoints;
        public float TimeLeft;
        public NpcTrustAction NpcTrustAction;

        public static AnimalCommandInfoStruct Null()
        {
            return new AnimalCommandInfoStruct { AnimalCommandInvalid = ANIMAL_COMMAND_INVALID.NULL };
        }
    }

    /// <summary>
    /// Checks in a fixed order and returns at the first failure. A missing animal, locked action or
    /// missing target block gives NULL. An effect of this type still running gives STILL_ACTIVE
    /// with its remaining time. A nonzero cost above the current points gives TO_LOW_ACTION_POINTS.
    /// Then a living colonist of the animal's owner must be strictly closer than
    /// RangeToColonistsStart to the animal, and one strictly closer than RangeToColonistsEnd to the
    /// target block's top middle. A range of 0 skips that check. Example: start range 10 accepts
    /// squared distances below 100.
    /// </summary>
    public static AnimalCommandInfoStruct CheckAnimalCommandInfo(Animal animal, TRUST_ACTION_TYPE trustActionType, int aiPlayerID, TerrainBlock terrainBlockTarget)
    {
        AnimalCommandInfoStruct animalCommandInfo = new AnimalCommandInfoStruct
        {
            AnimalCommandInvalid = ANIMAL_COMMAND_INVALID.VALID
        };

        if (animal == null)
        {
            animalCommandInfo.AnimalCommandInvalid = ANIMAL_COMMAND_INVALID.NULL;
            return animalCommandInfo;
        }

        NpcTrustAction npcTrustAction = GetNpcTrustActionByTrustActionType(animal, trustActionType, aiPlayerID);

        if (npcTrustAction == null || terrainBlockTarget == null)
        {
            animalCommandInfo.AnimalCommandInvalid = ANIMAL_COMMAND_INVALID.NULL;
            return animalCommandInfo;
        }

        animalCommandInfo.FullActionPoints = animal.LinkedCreatureStatusController.StatusTameController.GetFullActionPoints(aiPlayerID);
        animalCommandInfo.RequiredActionPoints = npcTrustAction.RequiredActionPoints;
        animalCommandInfo.NpcTrustAction = npcTrustAction;

        AnimalAttributeCommandInfo animalAttributeCommandInfo = animal.AnimalAttributeController.GetAnimalAttributeCommandInfoByType(trustActionType);

        if (animalAttributeCommandInfo != null)
        {
            animalCommandInfo.TimeLeft = animalAttributeCommandInfo.NTTimerEnds.GetTimeLeftFloat();
            animalCommandInfo.AnimalCommandInvalid = ANIMAL_COMMAND_INVALID.STILL_ACTIVE;
            return animalCommandInfo;
        }

        if (animalCommandInfo.RequiredActionPoints != 0 && animalCommandInfo.RequiredActionPoints > animalCommandInfo.FullActionPoints)
        {
            animalCommandInfo.AnimalCommandInvalid = ANIMAL_COMMAND_INVALID.TO_LOW_ACTION_POINTS;
            return animalCommandInfo;
        }

        if (npcTrustAction.RangeToColonistsStart != 0)
        {
            float rangeToColonistsStartSqr = npcTrustAction.RangeToColonistsStart * npcTrustAction.RangeToColonistsStart;
            bool isInRange = false;

            foreach (Npc n in NpcManager.Npcs)
            {
                if (n.NTIdentity.OwnerID != animal.NTIdentity.OwnerID)
                {
                    continue;
                }

                if (!n.NpcStatusController.IsAlive())
                {
                    continue;
                }

                float distSqr = Vector3.SqrMagnitude(animal.transform.position - n.transform.position);

                if (distSqr < rangeToColonistsStartSqr)
                {
                    isInRange = true;
                    break;
                }
            }

            if (!isInRange)
            {
                animalCommandInfo.AnimalCommandInvalid = ANIMAL_COMMAND_INVALID.OUT_OF_COLONISTRANGE_START;
                return animalCommandInfo;
            }
        }

        if (npcTrustAction.RangeToColonistsEnd != 0)
        {
            float rangeToColonistsEnd = npcTrustAction.RangeToColonistsEnd * npcTrustAction.RangeToColonistsEnd;
            bool isInRange = false;

            foreach (Npc n in NpcManager.Npcs)
            {
                if (n.NTIdentity.OwnerID != animal.NTIdentity.OwnerID)
                {
                    continue;
                }

                if (!n.NpcStatusController.IsAlive())
                {
                    continue;
                }

                float distSqr = Vector3.SqrMagnitude(terrainBlockTarget.GlobalTopMiddlePosition - n.transform.position);

                if (distSqr < rangeToColonistsEnd)
                {
                    isInRange = true;
                    break;
                }
            }

            if (!isInRange)
            {
                animalCommandInfo.AnimalCommandInvalid = ANIMAL_COMMAND_INVALID.OUT_OF_COLONISTRANGE_END;
                return animalCommandInfo;
            }
        }

        return animalCommandInfo;
    }

    /// <summary>
    /// Deducts the unlocked action's cost from the player's action points; a zero cost, or an
    /// action not unlocked, leaves them unchanged. No floor is applied here.
    /// </summary>
    public static void TryRemoveActionPoints(Animal animal, TRUST_ACTION_TYPE trustActionType, int aiPlayerID)
    {
        float actionPointsRequired = GetActionPointsRequired(animal, trustActionType, aiPlayerID);

        if (actionPointsRequired == 0)
        {
            return;
        }

        float fullActionPoints = animal.LinkedCreatureStatusController.StatusTameController.GetFullActionPoints(aiPlayerID);

        fullActionPoints -= actionPointsRequired;

        animal.AnimalStatusController.StatusTameController.SetFullActionPoints(aiPlayerID, fullActionPoints);
    }

    /// <summary>
    /// Returns the last tier in list order whose requirement the current trust meets, or null when
    /// none is met.
    /// </summary>
    public static NpcTrustInfo GetCurrentNpcTrustInfo(Animal animal, int aiPlayerID)
    {
        float trustValue = animal.AnimalStatusController.StatusTameController.GetFullTrustValue(aiPlayerID);

        NpcTrustInfo ntiRes = null;

        foreach (NpcTrustInfo nti in animal.AnimalStatusController.StatusTameController.NpcTrustInfoContainer.NpcTrustInfos)
        {
            if (trustValue < nti.TrustValueRequired)
            {
                continue;
            }

            ntiRes = nti;
        }

        return ntiRes;
    }

    /// <summary>
    /// Turns the current tier into a 1-based level, 0 when no tier is reached. Example:
    /// requirements 0, 10, 25 and trust 12 give index 1, so level 2.
    /// </summary>
    public static int GetCurrentTrustLevel(Animal animal, int aiPlayerID)
    {
        NpcTrustInfo nti = GetCurrentNpcTrustInfo(animal, aiPlayerID);

        if (nti == null)
        {
            return 0;
        }

        int index = animal.AnimalStatusController.StatusTameController.NpcTrustInfoContainer.NpcTrustInfos.IndexOf(nti);

        return index + 1;
    }

    /// <summary>
    /// For each pet, expired command effects are gathered first, because the handler removes them
    /// from the list being enumerated. The scratch list is cleared per animal.
    /// </summary>
    private static void UpdateAnimalCommandsServer()
    {
        foreach (Animal a in NpcManager.Animals)
        {
            if (!a.AnimalStatusController.IsPet())
            {
                continue;
            }

            animalCommandInfosToRemove.Clear();

            foreach (AnimalAttributeCommandInfo aaci in a.AnimalAttributeController.AnimalAttributeCommandInfos)
            {
                if (aaci.NTTimerEnds.IsFinished())
                {
                    animalCommandInfosToRemove.Add(aaci);
                }
            }

            foreach (AnimalAttributeCommandInfo aaci in animalCommandInfosToRemove)
            {
                NT_CreateAITameAnimalCommandServer(a, aaci.TrustActionType);
            }
        }
    }

    /// <summary>
    /// Packs an expiry for one command effect, applies it locally, then sends it.
    /// </summary>
    private static void NT_CreateAITameAnimalCommandServer(Animal animal, TRUST_ACTION_TYPE trustActionType)
    {
        NTS_AITameAnimalCommand nts = new NTS_AITameAnimalCommand
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            NTIdentityIDCreature = animal.NTIdentity.ID,
            AIPlayerID = animal.NTIdentity.OwnerID,
            Type = (byte)trustActionType
        };

        NT_CreateAITameAnimalCommand(nts);
        NetworkAISpawnManager.SendAITameAnimalCommandServer(nts);
    }

    public static void NT_CreateAITameAnimalCommandClient(NTS_AITameAnimalCommand nts)
    {
        NT_CreateAITameAnimalCommand(nts);
    }

    /// <summary>
    /// Only the listed attack command types are removed here; an expiry message for any other type
    /// leaves the command info in place.
    /// </summary>
    public static void NT_CreateAITameAnimalCommand(NTS_AITameAnimalCommand nts)
    {
        TRUST_ACTION_TYPE trustActionType = (TRUST_ACTION_TYPE)nts.Type;
        Animal animal = NTIdentityManager.GetObjectAs<Animal>(nts.NTIdentityIDCreature);
        AnimalAttributeCommandInfo animalAttributeCommandInfo = animal.AnimalAttributeController.GetAnimalAttributeCommandInfoByType(trustActionType);

        if (trustActionType == TRUST_ACTION_TYPE.COMMAND_ATTACK_MELEE_RUNNING0)
        {
            RemoveAnimalAttributeCommandInfoToAnimal(animal, animalAttributeCommandInfo, nts.AIPlayerID, nts.TimeStamp);
        }

        if (trustActionType == TRUST_ACTION_TYPE.COMMAND_ATTACK_RANGE_HEAVY0)
        {
            RemoveAnimalAttributeCommandInfoToAnimal(animal, animalAttributeCommandInfo, nts.AIPlayerID, nts.TimeStamp);
        }

        if (trustActionType == TRUST_ACTION_TYPE.COMMAND_ATTACK_MELEE_BEAK0)
        {
            RemoveAnimalAttributeCommandInfoToAnimal(animal, animalAttributeCommandInfo, nts.AIPlayerID, nts.TimeStamp);
        }

        if (trustActionType == TRUST_ACTION_TYPE.COMMAND_ATTACK_MELEE_BITE0)
        {
            RemoveAnimalAttributeCommandInfoToAnimal(animal, animalAttributeCommandInfo, nts.AIPlayerID, nts.TimeStamp);
        }

        if (trustActionType == TRUST_ACTION_TYPE.COMMAND_ATTACK_MELEE_INSECT0)
        {
            RemoveAnimalAttributeCommandInfoToAnimal(animal, animalAttributeCommandInfo, nts.AIPlayerID, nts.TimeStamp);
        }

        if (trustActionType == TRUST_ACTION_TYPE.COMMAND_ATTACK_MELEE_SNAILBITE0)
        {
            RemoveAnimalAttributeCommandInfoToAnimal(animal, animalAttributeCommandInfo, nts.AIPlayerID, nts.TimeStamp);
        }

        if (trustActionType == TRUST_ACTION_TYPE.COMMAND_ATTACK_MELEE_TUSK0)
        {
            RemoveAnimalAttributeCommandInfoToAnimal(animal, animalAttributeCommandInfo, nts.AIPlayerID, nts.TimeStamp);
        }

        if (trustActionType == TRUST_ACTION_TYPE.COMMAND_ATTACK_RANGE_STATICHEAVY0)
        {
            RemoveAnimalAttributeCommandInfoToAnimal(animal, animalAttributeCommandInfo, nts.AIPlayerID, nts.TimeStamp);
        }
    }

    /// <summary>
    /// Starts a timed command effect only if the action is unlocked, flagged to create one and not
    /// already active. The duration is given in seconds and stored in milliseconds. Its weapon
    /// attribute infos are added before the command info is listed, and a trust action sign is
    /// shown if the animal has a health panel.
    /// </summary>
    public static void TryAddAnimalAttributeCommandInfo(Animal animal, TRUST_ACTION_TYPE trustActionType, int aiPlayerID, long timeStamp)
    {
        NpcTrustAction npcTrustAction = GetNpcTrustActionByTrustActionType(animal, trustActionType, aiPlayerID);

        if (npcTrustAction == null)
        {
            return;
        }

        if (!npcTrustAction.IsCreateAnimalAttributeCommandInfo)
        {
            return;
        }

        if (animal.AnimalAttributeController.ContainsAnimalAttrbuteCommandInfo(npcTrustAction.TrustActionType))
        {
            return;
        }

        AnimalAttributeCommandInfo animalAttributeCommandInfo = new AnimalAttributeCommandInfo
        {
            TrustActionType = npcTrustAction.TrustActionType
        };

        animalAttributeCommandInfo.NTTimerEnds.ReInit(timeStamp, (long)(npcTrustAction.Time * 1000));

        foreach (NpcAttributeInfo n in npcTrustAction.NpcAttributeInfos)
        {
            NpcAttributeManager.AddNpcAttributeInfoWeapon(animal, n, timeStamp);
        }

        animal.AnimalAttributeController.AnimalAttributeCommandInfos.Add(animalAttributeCommandInfo);

        if (animal.UIIconHealthPanelScript)
        {
            animal.UIIconHealthPanelScript.TryCreateTrustActionSign(animal, npcTrustAction, true);
        }
    }

    /// <summary>
    /// The trust action is looked up again from current trust, so the animal must still hold the
    /// tier that unlocks it when this runs. Attribute infos are removed before the command info,
    /// and the sign is hidden.
    /// </summary>
    public static void RemoveAnimalAttributeCommandInfoToAnimal(Animal animal, AnimalAttributeCommandInfo a, int aiPlayerID, long timeStamp)
    {
        NpcTrustAction npcTrustAction = GetNpcTrustActionByTrustActionType(animal, a.TrustActionType, aiPlayerID);

        foreach (NpcAttributeInfo ni in npcTrustAction.NpcAttributeInfos)
        {
            NpcAttributeManager.RemoveNpcAttributeInfoWeapon(animal, ni, timeStamp);
        }

        animal.AnimalAttributeController.AnimalAttributeCommandInfos.Remove(a);

        if (animal.UIIconHealthPanelScript)
        {
            animal.UIIconHealthPanelScript.TryCreateTrustActionSign(animal, npcTrustAction, false);
        }
    }

    /// <summary>
    /// Adds each combat-value attribute info of the unlocked COMBAT_VALUES action that the animal
    /// does not already carry, so repeated calls do not stack them.
    /// </summary>
    public static void TryAddAnimalAnimalCombatValues(Animal animal, int aiplayerID, long timeStamp)
    {
        NpcTrustAction npcTrustAction = GetNpcTrustActionByTrustActionType(animal, TRUST_ACTION_TYPE.COMBAT_VALUES, aiplayerID);

        if (npcTrustAction == null)
        {
            return;
        }

        foreach (NpcAttributeInfo ni in npcTrustAction.NpcAttributeInfos)
        {
            if (!animal.AnimalAttributeController.NpcAttributeInfos.Contains(ni))
            {
                NpcAttributeManager.AddNpcAttributeInfoWeapon(animal, ni, timeStamp);
            }
        }
    }

    /// <summary>
    /// Sent as a byte in NTS_AITameCreatureUpdate, so the member order must not change.
    /// </summary>
    public enum UPDATE_TYPE
    {
        ANIMAL_FEED
    }

    /// <summary>
    /// Sent as a byte; only LOCK and LOCK_IMMOBILIZED are handled by NT_AITameCageUpdate.
    /// </summary>
    public enum NTS_CAGE_TYPE
    {
        LOCK,
        LOCK_IMMOBILIZED,
        FREE,
        FLEE
    }

    /// <summary>
    /// Parsed from upper-cased keys by GetTrustActionTypeByKey and sent as a byte in command
    /// messages, so both member names and their order must stay stable.
    /// </summary>
    public enum TRUST_ACTION_TYPE
    {
        NULL,
        COLONY_MEMBER,
        FOLLOW_OWNER,
        COMMAND_NORMAL,
        COMMAND_NORMAL_JUMP,
        COMMAND_ATTACK_MELEE,
        COMMAND_ATTACK_RANGE,
        FLEES_ON_ATTACK,
        DEFENDS_ON_ATTACK,
        COMMAND_ATTACK_MELEE_RUNNING0,
        EAT_CORPSE,
        COMMAND_ATTACK_RANGE_HEAVY0,
        COMMAND_ATTACK_MELEE_BEAK0,
        DEFEND_MODE,
        COMBAT_VALUES,
        COMMAND_ATTACK_MELEE_TUSK0,
        COMMAND_ATTACK_MELEE_BITE0,
        COMMAND_ATTACK_MELEE_INSECT0,
        COMMAND_ATTACK_MELEE_SNAILBITE0,
        COMMAND_ATTACK_RANGE_STATICHEAVY0
    }

    /// <summary>
    /// Sent as a byte in tame messages and used as the interaction type; FEED_SUPPLYBAG appears
    /// only as an interaction type.
    /// </summary>
    public enum NTS_TAME_TYPE
    {
        UPDATE_TRUST_VALUE,
        JOIN,
        PET,
        SELL,
        BUY,
        FEED_SUPPLYBAG,
        EAT_CORPSE
    }

    /// <summary>
    /// Trust and action point ranges before colonist scaling; the pet and tame ranges are scaled by
    /// GetTrustValueRangeOf, the corpse ranges are used as they stand.
    /// </summary>
    public static readonly Vector2 TRUST_VALUE_TAME_RANGE = new Vector2(4, 6);
    public static readonly Vector2 TRUST_VALUE_PET_RANGE = new Vector2(1, 2);
    public static readonly Vector2 TRUST_VALUE_EATCORSPE_RANGE = new Vector2(1, 2);
    /// <summary>
    /// Taming experience per trust point, used by CaluclateSkillValueByTrustValue.
    /// </summary>
    public static readonly float TRUST_VALUE_SKILL_MULTIPLER = 25;
    public static readonly Vector2 ACTION_POINTS_PET_RANGE = new Vector2(2, 4);
    public static readonly Vector2 ACTION_POINTS_EATCORPSE_RANGE = new Vector2(5, 10);
    
    /// <summary>
    /// Seconds during which a pet's owner cannot switch again; multiplied by 1000 wherever it is
    /// sent.
    /// </summary>
    public static float OWNER_SWITCH_BLOCK_TIME = 10;
    /// <summary>
    /// Seconds until the next taming interaction: 660 to 780 after petting, buying or selling, 1320
    /// to 1560 after a cage session.
    /// </summary>
    public static readonly Vector2 NEXT_INTERACTIONRANGE_NORMAL = new Vector2(660, 780);
    public static readonly Vector2 NEXT_INTERACTIONRANGE_CAGE = new Vector2(1320, 1560);
    public static float INTERACTION_TIME = 30;

    public const float MAX_PET_ANIMAL_SEARCH_RANGE = 12;
    public const float MAX_FEED_ANIMAL_SEARCH_RANGE = 15;

    /// <summary>
    /// Animal carried by the item currently being placed, set and cleared through the IC_ methods.
    /// </summary>
    public static Animal ANIMAL_TRY_SPAWN = null;
    public static bool IS_ANIMAL_DROP_IMMOBILIZED = false;

    /// <summary>
    /// Overall pet cap per player used by IsAnimalAddAsPetMaxLimitAround; lowered to 2 in demo mode
    /// by Init.
    /// </summary>
    public static int MAX_PETS_PER_PLAYER = 25;

    /// <summary>
    /// Shared scratch lists, cleared and refilled by GetTerrainBlocksCageCheck and
    /// CreateAnimalsToLureValid.
    /// </summary>
    private static List<TerrainBlock> terrainBlocksCageCheck = new List<TerrainBlock>();
    private static List<Animal> animalsToLure = new List<Animal>();

    /// <summary>
    /// Deferred release work: a queue for destroyed cages and a single slot for an opened cage,
    /// drained by the matching Execute methods.
    /// </summary>
    private static List<AnimalAfterDestroyInfo> animalAfterDestroyInfos = new List<AnimalAfterDestroyInfo>();
    private static Animal animalAfterOpenCageServer = null;

    private static bool isWFSV = false;

    public const float MAX_ACTION_POINTS = 100;
    private const float TRUST_PER_ANIMAL_FEED = 5;
    /// <summary>
    /// Multiplier for an item that is not the species' own feed; CaluclateConsumeValue-style feed
    /// methods apply it to both trust and action points.
    /// </summary>
    private const float TRUST_MODIFIER_WRONG_ANIMAL_FEED = 0.25f;
    /// <summary>
    /// Multiplier for food not marked as animal feed; it replaces the wrong-feed multiplier in the
    /// feeding methods.
    /// </summary>
    private const float TRUST_MODIFIER_WRONG_FEED = 0.1f;
    private const float ACTION_PER_ANIMAL_FEED = 50f;
    private const float ACTION_MODIFIER_WRONG_ANIMAL_FEED = 0.25f;
    private const float ACTION_MODIFIER_WRONG_FEED = 0.1f;

    /// <summary>
    /// Next interaction ID; starts at 1024, is reset there before a new game and is saved so loaded
    /// games continue from it.
    /// </summary>
    private static int AIINTERACTION_TAME_ID = 1024;
    /// <summary>
    /// Live tame interactions keyed by ID, filled by NT_CreateAIInteractionTame and Load and
    /// drained by UpdateAIInteractionTameServer.
    /// </summary>
    public static Dictionary<int, AIInteractionTame> AIInteractionsTame = new Dictionary<int, AIInteractionTame>();
    private static List<AIInteractionTame> aiInteractionsTameToExecute = new List<AIInteractionTame>();

    /// <summary>
    /// A timed interaction between two creatures. The 15 second default timer is replaced when
    /// created from a message; for PET and FEED_SUPPLYBAG, Creature0 is the colonist and Creature1
    /// the animal. Save reads both creatures' identity IDs, so neither may be null at that point.
    /// </summary>
    public class AIInteractionTame
    {
        public int ID;
        public Creature Creature0;
        public Creature Creature1;
        public NTTimerExpire NTTimerFinished = new NTTimerExpire(15 * 1000);
        public NTS_TAME_TYPE Type;

        public void Load(SaveAIInteractionTame save)
        {
            ID = save.ID;
            Creature0 = NTIdentityManager.GetObjectAs<Creature>(save.Creature0);
            Creature1 = NTIdentityManager.GetObjectAs<Creature>(save.Creature1);
            NTTimerFinished.Load(save.NTTimerFinished);
            Type = save.Type;
        }

        public SaveAIInteractionTame Save()
        {
            SaveAIInteractionTame save = new SaveAIInteractionTame
            {
                ID = ID,
                Creature0 = Creature0.NTIdentity.ID,
                Creature1 = Creature1.NTIdentity.ID,
                NTTimerFinished = NTTimerFinished.Save(),
                Type = Type
            };

            return save;
        }
    }

    /// <summary>
    /// Trust tier containers keyed by name, with "default" as the fallback entry.
    /// </summary>
    public static Dictionary<string, NpcTrustInfoContainer> NpcTrustInfoContainers = new Dictionary<string, NpcTrustInfoContainer>();

    /// <summary>
    /// Scratch list for expired command effects, reused per animal by UpdateAnimalCommandsServer.
    /// </summary>
    private static List<AnimalAttributeCommandInfo> animalCommandInfosToRemove = new List<AnimalAttributeCommandInfo>();
}
