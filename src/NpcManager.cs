/*
 * Keeps every live NPC and animal in static lists, builds them from item data, init info or save
 * data, attaches their UI panels, and tears them down again. Creation instantiates a prefab and
 * gives it a network identity. It then runs the pre-init, Init and post-init steps in a fixed
 * order before adding the creature to Npcs or Animals. Creatures of the main owner also go into
 * NpcsMainPlayer or AnimalsMainPlayer and get top-bar slots. Each frame, Update and LateUpdate
 * drive every creature through its server or client update. The getters filter the lists by owner,
 * life state or diplomacy into one reused static result list per creature kind, and rename
 * requests are applied locally and then queued as network state updates.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NpcManager : MonoBehaviour {

    /// <summary>
    /// Supplies the NPC prefab and the shared default init info objects (NpcInitInfoDefault,
    /// AnimalInitInfoDefault) that the creation methods fill with random values before use.
    /// </summary>
    [SerializeField] public NpcCreator NpcCreator;
    [SerializeField] public NpcCustomizationManager NpcCustomizationManager;

    /// <summary>
    /// Static registry of all NPCs, shared by every instance of this component. Each getter,
    /// Update, LateUpdate and SetAllSpeeds walks it.
    /// </summary>
    public static List<Npc> Npcs = new List<Npc>();
    /// <summary>
    /// Subset of Npcs owned by the main owner, kept in step only by TryAddMainOwnerPanels and
    /// TryRemoveMainOwnerPanels.
    /// </summary>
    public static List<Npc> NpcsMainPlayer = new List<Npc>();

    /// <summary>
    /// Static registry of all animals, filled by the private CreateAnimal and emptied by
    /// DestroyAnimal and DestroyAll.
    /// </summary>
    public static List<Animal> Animals = new List<Animal>();
    /// <summary>
    /// Main-owner pets, kept in step by TryAddMainOwnerPetPanels and TryRemoveMainOwnerPetPanels.
    /// </summary>
    public static List<Animal> AnimalsMainPlayer = new List<Animal>();

    public void Init() {

        // Customization is initialized before the science item locks are registered.
        NpcCustomizationManager.Init();
        AddLockedCreatureItems();
    }

    /// <summary>
    /// For every animal item in the database, registers each item ID listed in its lock info as
    /// locked by science with the default lock type. The same ID is passed both to look up the item
    /// and as the lock key.
    /// </summary>
    public void AddLockedCreatureItems() {

        List<Item> items = ItemDataBase.GetAnimalItemListSL();
        // The foreach casts each Item to ItemAnimal, so the list must hold only ItemAnimal
        // entries; any other type throws InvalidCastException at the cast.
        foreach (ItemAnimal item in items) {
            foreach (int itemID in item.PSICreatureLockInfo.ItemIDsLocked) {
                ItemExplorationManager.AddItemLockedByScience(ItemDataBase.GetItemByID(itemID), 
                    ItemExplorationManager.ITEM_LOCK_TYPE.DEFAULT, itemID);
            }
        }
    }

    // ***** INIT *****
    public static void DestroyAll() {

        // Tears down every creature while indexing the lists, and clears them only afterwards.
        // DestroyAllNpc and DestroyAllAnimal do not remove entries themselves, so the indices stay
        // valid during the loops.
        for (int i = 0; i < Npcs.Count; i++) {
            DestroyAllNpc(Npcs[i]);
        }
        for (int i = 0; i < Animals.Count; i++) {
            DestroyAllAnimal(Animals[i]);
        }

        Npcs.Clear();
        NpcsMainPlayer.Clear();

        Animals.Clear();
        AnimalsMainPlayer.Clear();
    }

    /// <summary>
    /// Bulk-teardown variant used by DestroyAll. Unlike DestroyNpc, it leaves Npcs untouched and
    /// skips the job manager check, because the caller clears every list afterwards.
    /// </summary>
    public static void DestroyAllNpc(Npc npc) {

        // The method is static, so it reaches the instance-level panel helper through
        // MainManager.NpcManager.
        MainManager.NpcManager.TryRemoveMainOwnerPanels(npc);

        npc.NpcJobController.OnDestroyCreature();
        npc.NpcLookController.DestroyAll();
        npc.NpcItemUseController.DestroyAll();
        // The destroyed flag is set before DestroyImmediate, which removes the object at once
        // instead of at the end of the frame.
        npc.NpcStatusController.IsDestroyed = true;
        DestroyImmediate(npc.gameObject);
    }

    public static void DestroyAllAnimal(Animal animal) {

        // Like DestroyAllNpc, it does not touch Animals, AnimalsMainPlayer or the pet top bar;
        // DestroyAll clears the lists afterwards.
        MainManager.UIManager.UIIconsOverviewPanel.DestroyUIIconHealthPanelScript(animal.UIIconHealthPanelScript);
        animal.AnimalJobController.OnDestroyCreature();
        animal.AnimalLookController.DestroyAll();
        animal.AnimalStatusController.IsDestroyed = true;
        DestroyImmediate(animal.gameObject);
    }

    public static void ResetTranparency() {

        // Forwards the transparency reset to every registered NPC, then to every registered
        // animal.
        foreach (Npc npc in Npcs) {
            npc.ResetTranparency();
        }

        foreach(Animal animal in Animals) {
            animal.ResetTranparency();
        }
    }

    // ***** CREATE ********

    // ANIMAL

    public Animal CreateAnimal(ItemCreature item, TerrainBlock terrainBlock, long timeStamp, bool isDead = false, bool isLoad = false, bool isPet = false) {

        // Fills NpcCreator.AnimalInitInfoDefault with random values for this item and passes that
        // shared object to the private overload. The object is shared, so callers must not keep
        // it.
        NpcCreator.CreateRandomAnimalInitInfo(item);
        return CreateAnimal(NpcCreator.AnimalInitInfoDefault, item, terrainBlock, timeStamp, isDead, isLoad, isPet);
    }

    public Animal CreateAnimalPet (AnimalInitInfo animalInitInfo, ItemCreature item, TerrainBlock terrainBlock, long timeStamp) {

        // Uses caller-supplied init info and fixes the flags to alive, not loading and pet.
        return CreateAnimal(animalInitInfo, item, terrainBlock, timeStamp, false, false, true);
    }

    /// <summary>
    /// Builds the animal from the item's prefab under this manager's transform and places it at the
    /// top middle of the terrain block. It gets a new identity, then runs InitFromItem,
    /// ReInitFromAnimalInitInfoPreInit and Init in that order. isLoad skips the status
    /// InitAfterInit, isDead skips the health panel, and isPet sets the tame flag and picks the pet
    /// health panel.
    /// </summary>
    private Animal CreateAnimal(AnimalInitInfo animalInitInfo, ItemCreature item, TerrainBlock terrainBlock, long timeStamp, bool isDead = false, bool isLoad = false, bool isPet = false) {

        // GameObject
        Animal animal = Instantiate(item.PSICreatureGenralInfo.PrefabCreature, transform).GetComponent<Animal>();
        NpcCreator.CreateRandomAnimalInitInfo(item);
        animal.gameObject.name = item.PSIItem.Title;
        animal.transform.position = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock);

        // INIT
        animal.NTIdentity = NTIdentityManager.CreateNEWNTIdentity(animal, -1);
        animal.InitFromItem(item);
        animal.ReInitFromAnimalInitInfoPreInit(animalInitInfo, timeStamp);
        animal.Init(timeStamp);

        // Managers
        if (!isLoad) {
            // Skipped when loading, so status initialization for the owner runs only for freshly
            // created animals.
            animal.AnimalStatusController.InitAfterInit(animal.NTIdentity.OwnerID);
        }
        // ReAssignAnimalOwner later overwrites this value with the new owner's AI player value.
        animal.AnimalMoveController.ResetTPNL(2147483648u);
        // From here on, Update, LateUpdate and all animal getters include this animal.
        Animals.Add(animal);
        animal.SetNTInitCountOnCreate();
        animal.AnimalAnimationContoller.SetFloatSpeed(NTTimeManager.SPEED_MODIFIER);

        if (isPet) {
            // The tame flag is set before the panel and pet-slot steps below.
            animal.AnimalStatusController.StatusTameController.IsPet = true;
        }

        // Panel
        if (!isDead) {
            // Pets get the pet variant of the health panel; every other living animal gets the
            // plain one.
            animal.UIIconHealthPanelScript = isPet ? MainManager.UIManager.UIIconsOverviewPanel.CreateUIIconHealthPetPanelScript() :
                MainManager.UIManager.UIIconsOverviewPanel.CreateUIIconHealthPanelScript();
            animal.UIIconHealthPanelScript.Init(animal.AnimalStatusController, 
                item.PSICreatureStatusInfo.PositionHealthPanel);
            // Uses the identity's current owner. LoadAnimal calls this again once the saved
            // identity is in place.
            animal.UIIconHealthPanelScript.ReInitFromOwner(animal.NTIdentity.OwnerID);
            animal.UIIconHealthPanelScript.TryReInitAsPet(animal, isPet);
        }

        // Adds a top-bar pet slot only when the animal is a main-owner pet.
        TryAddMainOwnerPetPanels(animal);

        // Return
        return animal;
    }

    /// <summary>
    /// Adds the animal to AnimalsMainPlayer and creates its top-bar pet slot only if it is both
    /// main-owned and a pet. Slot indices are refreshed only once the scene has loaded. Calling it
    /// twice for one animal adds it to AnimalsMainPlayer twice, since List.Add does not check for
    /// duplicates.
    /// </summary>
    public static void TryAddMainOwnerPetPanels(Animal animal) {

        if (animal.NTIdentity.IsMainOwner() && animal.LinkedCreatureStatusController.IsPet()) {
            AnimalsMainPlayer.Add(animal);
            animal.UITopPetSectionMainPanelScript = MainManager.UIManager.UITopMainPanelScript.UITopPetPanelScript.InitUITopPetSlotPanelScript(animal);
            if (NTSettings.IS_SCENE_LOADED) {
                animal.UpdateUITopPanelIndices();
            }
        }
    }

    /// <summary>
    /// Checks only main ownership, not pet status. List.Remove on an animal that is not listed just
    /// returns false, so calling this for a non-pet is harmless to the list.
    /// </summary>
    public static void TryRemoveMainOwnerPetPanels(Animal animal) {

        if (animal.NTIdentity.IsMainOwner()) {
            AnimalsMainPlayer.Remove(animal);
            MainManager.UIManager.UITopMainPanelScript.UITopPetPanelScript.RemoveAnimal(animal);
            animal.UITopPetSectionMainPanelScript = null;

            // The pet panel state update is sent only after the scene has loaded, so nothing is
            // sent during loading.
            if (NTSettings.IS_SCENE_LOADED) {
                MainManager.UIManager.UITopMainPanelScript.UITopPetPanelScript.RecheckAndSendStateUpdate();
            }
        }
    }

    // LOAD
    public Animal LoadAnimal(SaveAnimal save) {

        // BASE
        ItemCreature item = ItemDataBase.GetItemByID<ItemCreature>(save.ItemID);
        // Goes through the public CreateAnimal with isLoad true. The terrain block is resolved
        // from the saved identity ID, a DEAD saved state skips the health panel, and the pet flag
        // comes from the save.
        Animal animal = CreateAnimal(item, NTIdentityManager.GetObjectAs<TerrainBlock>(
            save.SaveNpcMoveController.TerrainBlockCurrent), NTTimeManager.NTTimeGame,
            save.SaveAnimalStatusController.State == StatusController.STATE.DEAD, true,
            save.SaveAnimalStatusController.SaveStatusTameController.IsPet);
        // The saved identity replaces the one created during CreateAnimal. The init count and the
        // health panel owner are refreshed below, because both were set from the temporary
        // identity.
        animal.NTIdentity = NTIdentityManager.LoadNTIdentiy(save.SaveNTIdentity, animal);
        animal.AIControllerIDAfterDied = save.AIControllerIDAfterDied;
        animal.SetNTInitCountOnCreate();

        // The panel is null when the animal was loaded dead, since no health panel was created.
        if (animal.UIIconHealthPanelScript != null) {
            animal.UIIconHealthPanelScript.ReInitFromOwner(animal.NTIdentity.OwnerID);
        }
        return animal;
    }

    public static Animal ReAssignAnimalOwner(Creature creature, int ownerID) {

        // Returns null for any creature that is not an Animal.
        Animal animal = creature as Animal;
        if (animal == null) {
            return animal;
        }

        int oldOwnerID = animal.NTIdentity.OwnerID;

        animal.NTIdentity.ResetOwnerID(ownerID);
        // GetAIPlayer(ownerID) is dereferenced directly, so ownerID must resolve to an existing AI
        // player.
        animal.AnimalMoveController.ResetTPNL(AIPlayerManager.GetAIPlayer(ownerID).GetTPNL());

        if (animal.UIIconHealthPanelScript != null) {
            animal.UIIconHealthPanelScript.ReInitFromOwner(ownerID);
        }
        // Unlike ReAssignNpcOwner, this does not move the animal between AnimalsMainPlayer and the
        // pet top bar.
        animal.UpdateUI();
        return animal;
    }

    /// <summary>
    /// Linear search that returns the first animal whose current terrain block is the given one, or
    /// null if none is found.
    /// </summary>
    public Animal CheckIfAnimalIsOnTerrainBlock(TerrainBlock terrainBlock) {

        foreach (Animal animal in Animals) {
            if (animal.AnimalMoveController.GetCurrentTerrainBlock() == terrainBlock) {
                return animal;
            }
        }
        return null;
    }

    /// <summary>
    /// Removes the animal from Animals first and then its health panel. It stops jobs and looks and
    /// marks it destroyed, then drops the main-owner pet slot and settles jobs and hunt jobs that
    /// reference it. DestroyImmediate runs last, so every cleanup step still sees a live object.
    /// </summary>
    public void DestroyAnimal(Animal animal, long timeStamp) {

        Animals.Remove(animal);
        MainManager.UIManager.UIIconsOverviewPanel.DestroyUIIconHealthPanelScript(animal.UIIconHealthPanelScript);
        animal.AnimalJobController.OnDestroyCreature();
        animal.AnimalLookController.DestroyAll();
        animal.AnimalStatusController.IsDestroyed = true;

        TryRemoveMainOwnerPetPanels(animal);

        NpcJobManager.CheckAllJobsBeforeDestroyCreature(animal, timeStamp);
        TerrainJobManager.TryDestroyTerrainJobHuntFromKill(animal);

        DestroyImmediate(animal.gameObject);
    }

    // NPC

    public Npc CreateNpcFromAIPlayer(AIPlayer aiPlayer, AIControllerBase aiController, TerrainBlock terrainBlock, long timeStamp) {

        // Fills NpcCreator.NpcInitInfoDefault from the AI player and creates the NPC with rotation
        // 0, owned by that AI player.
        NpcCreator.CreateRandomNpcInitInfoAI(aiPlayer);
        return CreateNpcDefault(NpcCreator.NpcInitInfoDefault, aiController, terrainBlock, 0, aiPlayer.OwnerID, timeStamp);
    }

    public Npc CreateNpcOnStart(NpcInitInfo npcInitInfo, TerrainBlock terrainBlock, float rotation, int ownerID, long timeStamp) {

        NpcCreator.CreateRandomNpcInitInfo(-1);
        // The NPC is built from the caller's npcInitInfo and rotation, with no AI controller.
        return CreateNpcDefault(npcInitInfo, null, terrainBlock, rotation, ownerID, timeStamp);
    }

    /// <summary>
    /// Order matters. The identity comes first because later steps read the owner ID. Pre-init runs
    /// before Init and post-init after it. RegisterNpc adds the name panel and the main-owner
    /// panels before the NPC is positioned and given its go-to job, and traits, relations and
    /// schedules come last.
    /// </summary>
    public Npc CreateNpcDefault(NpcInitInfo npcInitInfo, AIControllerBase aiController, TerrainBlock terrainBlock, float rotation, int ownerID, long timeStamp) {

        // Writes the start position into the caller's info object, so the passed npcInitInfo is
        // modified.
        npcInitInfo.StartPosition = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock);
        Npc npc = CreateNpc();

        npc.AIController = aiController;

        npc.NTIdentity = NTIdentityManager.CreateNEWNTIdentity(npc, ownerID);
        npc.ReInitFromNpcInitInfoPreInit(npcInitInfo, timeStamp);
        // GetAIPlayer(ownerID) is dereferenced directly, so ownerID must resolve to an existing AI
        // player.
        npc.NpcMoveController.ResetTPNL(AIPlayerManager.GetAIPlayer(ownerID).GetTPNL());
        npc.Init(timeStamp);
        npc.ReInitFromNpcInitInfoPostInit(npcInitInfo, timeStamp);
        npc.NpcStatusController.InitAfterInit(ownerID);
        NpcCreator.CreateRecommendedJobSectionsForNpc(npc);
        Tools.SetAllLayers(npc.transform, Settings.LAYER_CREATURES);

        RegisterNpc(npc);

        // Pos
        npc.NpcMoveController.SetTerrainBlockCurrent(terrainBlock);
        // The current block is set and the move controller updated before the go-to job starts
        // from that block.
        npc.NpcMoveController.UpdateNpcMoveController();

        // The go-to job starts in doing state 0 and waits a random do-nothing time before acting.
        byte startDoingState = 0;
        CreatureJobGoToTerrainBlock.InitStart(npc, terrainBlock, rotation, 
            startDoingState, CreatureJobGoToTerrainBlock.GET_RANDOM_START_DO_NOTHING_TIME());
        npc.NpcAnimationController.SetIdleAnimInstant(0, true, TRandom.Random01());
        npc.NpcAnimationController.SetFloatSpeed(NTTimeManager.SPEED_MODIFIER);
        // Snaps the NPC to its target at once after the job and animation are set.
        npc.NpcMoveController.SetInstant();

        npc.SetNTInitCountOnCreate();

        NpcTraitManager.InitNpcOnStart(npc, timeStamp);

        // Runs the owner-wide trait action for the spawn, after the NPC is registered.
        NpcTraitManager.MakeNpcTraitActionOnDieOrSpawn(npc.NTIdentity.OwnerID, timeStamp);

        AIRelationShipManager.AddNpcRelations(npc, timeStamp);

        npc.UpdateSchedules();
        return npc;
    }

    // NOTE: Could get to big of an change - also no need to destory - NTIdentity ID can remain the same
    public Npc ReAssignNpcOwner(Npc npc, int ownerID, int randomSeed, long timeStamp) {

        // The old owner is captured before the reset, because defence and trait rechecks run for
        // both the old and the new owner.
        int oldOwnerID = npc.NTIdentity.OwnerID;

        // Panels are removed while the identity still has the old owner, since
        // TryRemoveMainOwnerPanels checks IsMainOwner on the current owner. They are re-added at
        // the TryAddMainOwnerPanels call after the reset, under the new owner.
        TryRemoveMainOwnerPanels(npc);

        npc.NTIdentity.ResetOwnerID(ownerID);
        npc.NpcMoveController.ResetTPNL(AIPlayerManager.GetAIPlayer(ownerID).GetTPNL());

        TryAddMainOwnerPanels(npc);

        MoodFunctions.CheckGlobalDefenceColonists(oldOwnerID, false);
        MoodFunctions.CheckGlobalDefenceColonists(npc.NTIdentity.OwnerID, false);

        NpcTraitManager.MakeNpcTraitActionOnDieOrSpawn(oldOwnerID, timeStamp);
        NpcTraitManager.MakeNpcTraitActionOnDieOrSpawn(npc.NTIdentity.OwnerID, timeStamp);
        NpcTraitManager.MakeNpcActionAfterReAssign(npc, timeStamp);

        // The join log entry and the expectations mood indicator are added only when the new owner
        // is the main owner.
        if (ownerID == NTSettings.MAIN_OWNER_ID) {
            // Log
            LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_colonist_joined",
                new LMColorMsg(npc.CreatureControlInfo.GetFullName(), MainManager.Constants.COLOR_LM_GREEN)), npc);

            // MoodIndicator
            MoodIndicationManager.TryAddMoodIndicatorToNpc(npc, MoodIndicationManager.MI_TYPE.EXPECTATIONS_RAISED, ownerID == NTSettings.MAIN_OWNER_ID);
        }

        if (npc.UIIconNpcNamePanelScript != null) {
            npc.UIIconNpcNamePanelScript.ReInit(npc);
        }


        AIPlayer aiPlayerNew = AIPlayerManager.GetAIPlayer(ownerID);
        // Expectations are recomputed for the new owner with randomSeed only when that owner is a
        // player.
        if (aiPlayerNew != null && aiPlayerNew.IsPlayer) {
            NpcExpectationManager.NTSetAllNpcExpectationInfos(ownerID, timeStamp, randomSeed, true);
        }

        npc.UpdateUI();
        return npc;
    }

    /// <summary>
    /// Every NPC is tied to the colonist item with ID 10. It is instantiated without a parent,
    /// unlike animals, which are parented to this manager.
    /// </summary>
    private Npc CreateNpc() {
        ItemColonist icolonist = ItemDataBase.GetItemByID<ItemColonist>(10);
        Npc npc = Instantiate(NpcCreator.PrefabNpc).GetComponent<Npc>();
        npc.ItemCreature = icolonist;

        return npc;
    }

    /// <summary>
    /// Rebuilds an NPC from its save: init info, saved identity and the AI controller ID kept after
    /// death, then pre-init and Init(0). Unlike CreateNpcDefault, it runs no post-init, status
    /// init, job, position, trait or relation steps.
    /// </summary>
    public Npc LoadNpc(SaveNpc saveNpc) {

        // Info
        NpcInitInfo npcInitInfo = NpcInitInfo.Load(saveNpc.SaveNpcInitInfo);
        NpcCreator.CreateRandomNpcInitInfo(-1);

        // Npc
        Npc npc = CreateNpc();
        // The saved identity is loaded before pre-init and registration, so RegisterNpc sees the
        // saved owner.
        npc.NTIdentity = NTIdentityManager.LoadNTIdentiy(saveNpc.SaveNTIdentity, npc);
        npc.AIControllerIDAfterDied = saveNpc.AIControllerIDAfterDied;
        npc.ReInitFromNpcInitInfoPreInit(npcInitInfo, NTTimeManager.NTTimeGame);
        npc.Init(0);
        Tools.SetAllLayers(npc.transform, Settings.LAYER_CREATURES);

        RegisterNpc(npc);

        npc.SetNTInitCountOnCreate();

        // Return
        return npc;
    }

    /// <summary>
    /// Adds the NPC to Npcs and creates its name panel, taking the work progress panel from it. The
    /// name panel must be assigned before TryAddMainOwnerPanels, whose ReInit of that panel runs
    /// only when it is not null.
    /// </summary>
    private void RegisterNpc(Npc npc) {

        Npcs.Add(npc);
        UIIconNpcNamePanelScript panelScript = MainManager.UIManager.UIIconsOverviewPanel.CreateUINpcNamePanel(npc);
        panelScript.ReInit(npc);
        npc.UIIconNpcNamePanelScript = panelScript;
        npc.UIIconWorkProgressPanelScript = panelScript.UIIconWorkProgressPanelScript;

        TryAddMainOwnerPanels(npc);

        // Rechecks colonist defence for the owner after the NPC joins the list.
        MoodFunctions.CheckGlobalDefenceColonists(npc.NTIdentity.OwnerID, false);
    }

    /// <summary>
    /// Applies the status update to the creature, and does more only when the new state is DEAD. A
    /// dead animal is removed from its AI controller. A dead NPC is also removed from its
    /// controller and triggers the owner-wide trait, expectation, mood, defence and game-over
    /// checks. The object itself is not destroyed here.
    /// </summary>
    public void SetCreatureMainStatusUpdate(Creature creature, NTS_CreatureStatusState nts) {

        creature.SetCreatureMainStatusUpdate(nts);

        if (nts.Type != (byte) StatusController.STATE.DEAD) {
            return;
        }

        if (creature is Animal) {
            AIAnimalManager.TryRemoveAnimalFromAIController((Animal) creature, nts.TimeStamp, AINpcManager.DESPAWN_TYPE.NULL);
        }
        if (creature is Npc) {
            AINpcManager.TryRemoveNpcFromAIController((Npc)creature, nts.TimeStamp);
            NpcTraitManager.MakeNpcTraitActionOnDieOrSpawn(creature.NTIdentity.OwnerID, nts.TimeStamp);
            NpcExpectationManager.MakeNpcExpectationActionOnDieOrSpawn(creature.NTIdentity.OwnerID, nts.TimeStamp);
            MoodFunctions.CheckNpcDied(creature, nts.TimeStamp);
            MoodFunctions.CheckGlobalDefenceColonists(creature.NTIdentity.OwnerID, false);
            AIEventManager.TryAddAIEventGamOverServer(creature.NTIdentity.OwnerID);
        }
    }

    /// <summary>
    /// The creature-level destroy and the quest action run for any creature. An NPC then has its
    /// relationships, traits, defence, AI controller, grave link and tame state settled before
    /// DestroyNpc. An animal has its AI controller, tame state and pet defence settled before
    /// DestroyAnimal.
    /// </summary>
    public void DestroyCreature(Creature creature, long timeStamp, AINpcManager.DESPAWN_TYPE despawnType = AINpcManager.DESPAWN_TYPE.NULL) {

        creature.DestroyCreature();
        AIQuestManager.TryMakeCreatureDestroyAction(creature);

        if (creature is Npc) {
            AIRelationShipManager.TrySetReleationShipLoveOverOnDespawnBoth(creature as Npc, timeStamp, despawnType);
            NpcTraitManager.MakeNpcTraitActionOnDieOrSpawn(creature.NTIdentity.OwnerID, timeStamp);
            MoodFunctions.CheckGlobalDefenceColonists(creature.NTIdentity.OwnerID, false);
            AINpcManager.TryRemoveNpcFromAIController((Npc)creature, timeStamp);
            BuildComponentGrave.UnlinkOnDestroy((Npc)creature);
            AIRelationShipManager.RemoveNpcRelations((Npc)creature);
            AITameManager.CheckCreatureDestroyed(creature, timeStamp, despawnType);
            DestroyNpc((Npc)creature, timeStamp);
        }
        else if (creature is Animal) {
            AIAnimalManager.TryRemoveAnimalFromAIController((Animal)creature, timeStamp, despawnType);
            AITameManager.CheckCreatureDestroyed(creature, timeStamp, despawnType);
            MoodFunctions.CheckGlobalDefencePets(creature.NTIdentity.OwnerID, false);
            DestroyAnimal((Animal)creature, timeStamp);
        }
    }

    /// <summary>
    /// Removes the NPC from Npcs and destroys its name panel. It stops jobs, looks and item use,
    /// marks it destroyed, drops the main-owner panels and settles jobs that reference it. The full
    /// name is logged before DestroyImmediate, while the NPC still exists.
    /// </summary>
    public void DestroyNpc(Npc npc, long timeStamp) {

        Npcs.Remove(npc);
        MainManager.UIManager.UIIconsOverviewPanel.DestroyUINpcNamePanel(npc);
        npc.NpcJobController.OnDestroyCreature();
        npc.NpcLookController.DestroyAll();
        npc.NpcItemUseController.DestroyAll();
        npc.NpcStatusController.IsDestroyed = true;

        TryRemoveMainOwnerPanels(npc);

        NpcJobManager.CheckAllJobsBeforeDestroyCreature(npc, timeStamp);

        Log.Writeln(Log.INFO, "Npc destroyed " + npc.CreatureControlInfo.GetFullName());
        DestroyImmediate(npc.gameObject);
    }

    /// <summary>
    /// Only for main-owner NPCs: adds the NPC to NpcsMainPlayer, creates its work slot, and
    /// refreshes the selection panel, the top info slot and the name panel. For example, when a
    /// fifth main-owner NPC is added after the scene has loaded, the count reaches 5 and the
    /// room-occupancy tutorial check fires; during loading it never fires.
    /// </summary>
    private void TryAddMainOwnerPanels(Npc npc) {
        if (npc.NTIdentity.IsMainOwner()) {
            NpcsMainPlayer.Add(npc);
            npc.UITopNpcSectionMainPanelScript = MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.InitUITopWorkSlotPanelScript(npc);
            MainManager.UIManager.UINpcSelectionPanelScript.ReInitFromNpsChange(npc.NTIdentity.OwnerID);
            MainManager.UIManager.UITopMainPanelScript.UpdateTopNpcsInfoSlot();

            if (npc.UIIconNpcNamePanelScript != null) {
                npc.UIIconNpcNamePanelScript.ReInit(npc);
            }

            if (NTSettings.IS_SCENE_LOADED && NpcsMainPlayer.Count >= 5) {
                TutorialManager.CheckTutorialSectionTriggeredByFirstRoomOccupancy();
            }

            if (NTSettings.IS_SCENE_LOADED) {
                npc.UpdateUITopPanelIndices();
            }
        }
    }

    /// <summary>
    /// Mirrors TryAddMainOwnerPanels for main-owner NPCs. The work panel state update is sent only
    /// after the scene has loaded.
    /// </summary>
    private void TryRemoveMainOwnerPanels(Npc npc) {
        if (npc.NTIdentity.IsMainOwner()) {
            NpcsMainPlayer.Remove(npc);
            MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.RemoveNpc(npc);
            MainManager.UIManager.UINpcSelectionPanelScript.ReInitFromNpsChange(npc.NTIdentity.OwnerID);
            MainManager.UIManager.UITopMainPanelScript.UpdateTopNpcsInfoSlot();

            if (NTSettings.IS_SCENE_LOADED) {
                MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.RecheckAndSendStateUpdate();
            }
        }
    }

    // GETTER

    private static List<Npc> npcsOfOwner = new List<Npc>();
    /// <summary>
    /// Most getters below clear and refill one of these two static lists and return it, so a result
    /// stays valid only until the next getter call of the same kind. A caller that keeps a result,
    /// or calls another getter while iterating one, must copy it first.
    /// </summary>
    private static List<Animal> animalOfOwner = new List<Animal>();

    /// <summary>
    /// Collects every NPC of the owner, dead or alive.
    /// </summary>
    public static List<Npc> GetAllNpcsOfOwner(int ownerID) {

        npcsOfOwner.Clear();

        foreach (Npc npc in Npcs) {
            if (npc.NTIdentity.OwnerID == ownerID) {
                npcsOfOwner.Add(npc);
            }
        }
        return npcsOfOwner;
    }

    /// <summary>
    /// A null bed falls back to GetAllNpcsOfOwner. Otherwise it collects the owner's NPCs plus NPCs
    /// of other owners whose love partner belongs to ownerID, but only if the bed is a double bed.
    /// For example, an NPC of owner 2 in love with an NPC of owner 1 is included for owner 1 with a
    /// double bed and left out with a single bed.
    /// </summary>
    public static List<Npc> GetALlNpcsOfOwnerAndRelationShipInSameBed(int ownerID,
        BuildComponentBed bed) {

        if (bed == null) {
            return GetAllNpcsOfOwner(ownerID);
        }

        npcsOfOwner.Clear();

        foreach (Npc npc in Npcs) {
            if (npc.NTIdentity.OwnerID == ownerID) {
                npcsOfOwner.Add(npc);
            }

            if (npc.NTIdentity.OwnerID != ownerID &&
                npc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip() &&
                npc.NpcRelationShipController.NpcRelationShipPartnerController.GetLoveReleationShipInfo().Npc.NTIdentity.OwnerID == 
                ownerID &&
                bed.IsDoubleBed()) {
                npcsOfOwner.Add(npc);
            }
        }

        return npcsOfOwner;
    }

    /// <summary>
    /// Collects all of the owner's NPCs, then dead NPCs of hostile or neutral owners whose linked
    /// item container belongs to ownerID, and sorts the result by owner ID.
    /// </summary>
    public static List<Npc> GetAllNpcsOfOwnerHostileAndNeutralDead(int ownerID) {

        npcsOfOwner.Clear();

        foreach (Npc npc in Npcs) {
            if (npc.NTIdentity.OwnerID == ownerID) {
                npcsOfOwner.Add(npc);
            }
        }

        // Add dead hostile
        foreach (Npc npcDead in Npcs) {

            if (AIPlayerManager.IsAIPlayerConnectionHostile(ownerID, npcDead.NTIdentity.OwnerID) ||
                AIPlayerManager.IsAIPlayerConnectionNeutral(ownerID, npcDead.NTIdentity.OwnerID)) {

                if (npcDead.NpcStatusController.IsDead() &&
                    npcDead.NpcMoveController.MoveControllerAsItemInfo.LinkedItemContainer != null &&
                    npcDead.NpcMoveController.MoveControllerAsItemInfo.LinkedItemContainer.NTIdentity.OwnerID == ownerID) {
                    npcsOfOwner.Add(npcDead);
                }
            }
        }

        // Sorts by ascending owner ID. List.Sort is not stable, so NPCs with the same owner may
        // change their relative order.
        npcsOfOwner.Sort((x, y) => x.NTIdentity.OwnerID.CompareTo(y.NTIdentity.OwnerID));

        return npcsOfOwner;
    }

    /// <summary>
    /// Collects living NPCs whose owner has the given diplomacy type toward ownerID.
    /// </summary>
    public static List<Npc> GetAllAliveNpcsOfDiplomacyType(int ownerID, AIPlayerManager.DIPLOMACY_TYPE diplomacyType) {

        npcsOfOwner.Clear();

        foreach (Npc npc in Npcs) {

            if (npc.NpcStatusController.IsDead()) {
                continue;
            }

            if (AIPlayerManager.GetDiplomacyType(ownerID, npc.NTIdentity.OwnerID) == diplomacyType) {
                npcsOfOwner.Add(npc);
            }
        }

        return npcsOfOwner;
    }

    /// <summary>
    /// Same as GetAllAliveNpcsOfDiplomacyType, but imprisoned NPCs are skipped too.
    /// </summary>
    public static List<Npc> GetAllAliveNpcsOfDiplomacyTypeExcludeImprisoned(int ownerID, AIPlayerManager.DIPLOMACY_TYPE diplomacyType) {

        npcsOfOwner.Clear();

        foreach (Npc npc in Npcs) {

            if (npc.NpcStatusController.IsDead()) {
                continue;
            }

            if (npc.NpcPrisonerController.IsNpcImprisoned()) {
                continue;
            }

            if (AIPlayerManager.GetDiplomacyType(ownerID, npc.NTIdentity.OwnerID) == diplomacyType) {
                npcsOfOwner.Add(npc);
            }
        }

        return npcsOfOwner;
    }
    /// <summary>
    /// Collects the owner's NPCs that are not dead.
    /// </summary>
    public static List<Npc> GetAllAliveNpcsOfOwner(int ownerID) {

        npcsOfOwner.Clear();

        foreach (Npc npc in Npcs) {
            if (npc.NTIdentity.OwnerID == ownerID && !npc.NpcStatusController.IsDead()) {
                npcsOfOwner.Add(npc);
            }
        }

        return npcsOfOwner;
    }

    /// <summary>
    /// Collects the owner's living NPCs that are not imprisoned.
    /// </summary>
    public static List<Npc> GetAllAliveNpcsOfOwnerExcludeImprisoned(int ownerID) {

        npcsOfOwner.Clear();

        foreach (Npc npc in Npcs) {
            if (npc.NTIdentity.OwnerID == ownerID && 
                !npc.NpcStatusController.IsDead() &&
                !npc.NpcPrisonerController.IsNpcImprisoned()) {
                npcsOfOwner.Add(npc);
            }
        }

        return npcsOfOwner;
    }

    /// <summary>
    /// Collects the owner's living NPCs that are not immobilized.
    /// </summary>
    public static List<Npc> GetAllAliveAndNotImmobilizedNpcsOfOwner(int ownerID) {

        npcsOfOwner.Clear();

        foreach (Npc npc in Npcs) {
            if (npc.NTIdentity.OwnerID == ownerID && !npc.NpcStatusController.IsDead() && !npc.NpcStatusController.IsImmobilized()) {
                npcsOfOwner.Add(npc);
            }
        }

        return npcsOfOwner;
    }

    /// <summary>
    /// Copies the NPCs of the group controller with this ID into the shared list, or returns it
    /// empty when the lookup yields null.
    /// </summary>
    public static List<Npc> GetAllNpcsOfAIController(int aiControllerID) {

        npcsOfOwner.Clear();

        AIControllerNpcGroup aiController = AINpcManager.GetAIControllerAs<AIControllerNpcGroup>(aiControllerID);
        if (aiController != null) {

            foreach (Npc npc in aiController.Npcs) {
                npcsOfOwner.Add(npc);
            }
        }

        return npcsOfOwner;
    }

    /// <summary>
    /// A non-NPC gets the empty shared list, and an NPC of a player owner gets all living NPCs of
    /// that owner. Otherwise its AI controller is used, falling back to the controller ID kept
    /// after death. A group or attack controller returns that controller's own Npcs list instead of
    /// the shared list, and any other case falls back to the owner's living NPCs.
    /// </summary>
    public static List<Npc> GetAllAliveNpcsOfOwnerGroup(Creature creature) {

        npcsOfOwner.Clear();
        Npc npc = creature as Npc;
        if (npc == null) {
            return npcsOfOwner;
        }

        if (AIPlayerManager.IsPlayer(npc.NTIdentity.OwnerID)) {
            return GetAllAliveNpcsOfOwner(npc.NTIdentity.OwnerID);
        }

        AIControllerBase aiController = npc.AIController;
        if (aiController == null) {
            aiController = AINpcManager.GetAIControllerAs<AIControllerBase>(npc.AIControllerIDAfterDied);
        }

        if (aiController is AIControllerNpcGroup) {
            return ((AIControllerNpcGroup)aiController).Npcs;
        }
        if (aiController is AIControllerNpcAttack) {
            return ((AIControllerNpcAttack)aiController).Npcs;
        }

        return GetAllAliveNpcsOfOwner(npc.NTIdentity.OwnerID);
    }

    /// <summary>
    /// Collects the owner's NPCs that are dead and decomposing.
    /// </summary>
    public static List<Npc> GetAllDecomposingNpcsOfOwner(int ownerID) {

        npcsOfOwner.Clear();

        foreach (Npc npc in Npcs) {
            if (npc.NTIdentity.OwnerID == ownerID && 
                npc.NpcStatusController.IsDead() && 
                npc.NpcStatusController.IsDecomposing()) {
                npcsOfOwner.Add(npc);
            }
        }

        return npcsOfOwner;
    }

    /// <summary>
    /// Collects dead, decomposing NPCs of all owners.
    /// </summary>
    public static List<Npc> GetAllDecomposingNpcs(int ownerID) {

        npcsOfOwner.Clear();

        foreach (Npc npc in Npcs) {
            if (npc.NpcStatusController.IsDead() &&
                npc.NpcStatusController.IsDecomposing()) {
                npcsOfOwner.Add(npc);
            }
        }

        return npcsOfOwner;
    }

    /// <summary>
    /// Collects living pets of the owner into the shared animal list.
    /// </summary>
    public static List<Animal> GetAllAlivePetsOfOwner(int ownerID) {

        animalOfOwner.Clear();

        foreach (Animal animal in Animals) {
            if (animal.NTIdentity.OwnerID == ownerID && 
                !animal.AnimalStatusController.IsDead() &&
                animal.AnimalStatusController.IsPet()) {
                animalOfOwner.Add(animal);
            }
        }

        return animalOfOwner;
    }

    /// <summary>
    /// Collects all pets of the owner, dead or alive.
    /// </summary>
    public static List<Animal> GetAllPetsOfOwner(int ownerID) {

        animalOfOwner.Clear();

        foreach (Animal animal in Animals) {
            if (animal.NTIdentity.OwnerID == ownerID &&
                animal.AnimalStatusController.IsPet()) {
                animalOfOwner.Add(animal);
            }
        }

        return animalOfOwner;
    }

    // UPDATE
    private List<Npc> npcsToUpdate = new List<Npc>();
    /// <summary>
    /// Each frame, Update copies the registries into these lists and iterates the copies. A
    /// creature's update can then create or destroy creatures without changing the collection being
    /// enumerated, which List would reject with InvalidOperationException.
    /// </summary>
    private List<Animal> animalsToUpdate = new List<Animal>();

    /// <summary>
    /// Does nothing while the scene is exiting. Otherwise it updates each NPC, then each animal,
    /// calling the server update on the server and the client update elsewhere.
    /// </summary>
    public void Update() {

        if (NTSettings.IS_SCENE_EXIT) {
            return;
        }

        npcsToUpdate.Clear();

        foreach(Npc npc in Npcs) {
            npcsToUpdate.Add(npc);
        }

        foreach(Npc npc in npcsToUpdate) {

            if (NTSettings.IsServer()) {
                npc.UpdateCreatureServer();
            }
            else {
                npc.UpdateCreatureClient();
            }
        }

        // ANIMALS
        animalsToUpdate.Clear();

        foreach (Animal animal in Animals) {
            animalsToUpdate.Add(animal);
        }

        foreach (Animal animal in animalsToUpdate) {

            if (NTSettings.IsServer()) {
                animal.UpdateCreatureServer();
            }
            else {
                animal.UpdateCreatureClient();
            }
        }
    }

    /// <summary>
    /// Iterates Npcs and Animals directly, not snapshots, so a LateUpdate call must not add or
    /// remove creatures.
    /// </summary>
    public void LateUpdate() {

        if (NTSettings.IS_SCENE_EXIT) {
            return;
        }

        foreach (Npc npc in Npcs) {

            if (NTSettings.IsServer()) {
                npc.LateUpdateCreatureServer();
            }
            else {
                npc.LateUpdateCreatureClient();
            }
        }


        // ANIMALS
        foreach (Animal animal in Animals) {

            if (NTSettings.IsServer()) {
                animal.LateUpdateCreatureServer();
            }
            else {
                animal.LateUpdateCreatureClient();
            }
        }
    }

    /// <summary>
    /// Passes the new speed to every registered NPC, then to every registered animal.
    /// </summary>
    public void SetAllSpeeds(float speed) {

        foreach (Npc npc in Npcs) {
            npc.SetAllSpeeds(speed);
        }

        // ANIMALS
        foreach (Animal animal in Animals) {
            animal.SetAllSpeeds(speed);
        }
    }

    /// <summary>
    /// True when the owner has no living NPC, which includes an owner with no NPCs at all. This
    /// overwrites the shared NPC result list.
    /// </summary>
    public static bool AllNpcsDeadOf(int ownerID) {

        List<Npc> npcs = GetAllAliveNpcsOfOwner(ownerID);
        return npcs.Count == 0;
    }

    /// <summary>
    /// Checks only NPCs, not animals, and returns true as soon as one stands on the block.
    /// </summary>
    public bool IsTerrainPathTerrainBlocksBlockedByNpc(TerrainBlock terrainBlock) {

        foreach (Npc npc in Npcs) {
            TerrainBlock currentTerrainBlock = npc.NpcMoveController.GetCurrentTerrainBlock();
            if (currentTerrainBlock == terrainBlock) {
                return true;
            }
        }

        return false;
    }

    // NTS
    public void TrySetCreaturecNameFromNTS(NTS_StateUpdateChangeName nts) {

        // Npc                  
        Npc npc = NTIdentityManager.GetObjectOfType<Npc>(nts.NTIdentityID);
        // Tries an NPC lookup first and an animal lookup second; an ID that matches neither
        // changes nothing. Each helper looks the object up again itself.
        if (npc != null) {
            TrySetNpcNameFromNTS(nts);
            return;
        }

        // Animal
        Animal animal = NTIdentityManager.GetObjectAs<Animal>(nts.NTIdentityID);
        if (animal != null) {
            TrySetAnimalNameFromNTS(nts);
            return;
        }
    }

    /// <summary>
    /// Animals take only the first name. The game object is renamed to the full name, and the pet
    /// slot and health panel are refreshed.
    /// </summary>
    private void TrySetAnimalNameFromNTS(NTS_StateUpdateChangeName nts) {

        Animal animal = NTIdentityManager.GetObjectAs<Animal>(nts.NTIdentityID);
        if (animal == null) {
            return;
        }

        animal.CreatureControlInfo.FirstName = nts.FirstName;
        animal.gameObject.name = animal.CreatureControlInfo.GetFullName();

        if (animal.UITopPetSectionMainPanelScript != null) {
            animal.UITopPetSectionMainPanelScript.ReInit(animal);
        }
        if (animal.UIIconHealthPanelScript != null) {
            animal.UIIconHealthPanelScript.TryReInitAsPet(animal, animal.LinkedCreatureStatusController.IsPet());
        }

        PlayerNpcController.TryReInitExistingCreatureS(animal);
    }

    /// <summary>
    /// Sets both first and last name, renames the game object, and refreshes the top slot, the name
    /// panel and the player controller view.
    /// </summary>
    private void TrySetNpcNameFromNTS(NTS_StateUpdateChangeName nts) {

        Npc npc = NTIdentityManager.GetObjectOfType<Npc>(nts.NTIdentityID);
        if (npc == null) {
            return;
        }

        npc.CreatureControlInfo.FirstName = nts.FirstName;
        npc.CreatureControlInfo.LastName = nts.LastName;
        npc.gameObject.name = npc.CreatureControlInfo.GetFullName();

        if (npc.UITopNpcSectionMainPanelScript != null) {
            npc.UITopNpcSectionMainPanelScript.ReInit(npc);
        }

        if (npc.UIIconNpcNamePanelScript != null) {
            npc.UIIconNpcNamePanelScript.ReInit(npc);
        }

        PlayerNpcController.TryReInitExistingCreatureS(npc);
    }

    /// <summary>
    /// Acts only on NPCs of the main owner. The rename is applied locally first, then queued as a
    /// state update keyed by the identity ID.
    /// </summary>
    public void SendSetNewNpcName(object objectToRename, string firstname, string lastname) {

        if (!(objectToRename is Npc)) {
            return;
        }

        Npc npc = (Npc) objectToRename;
        if (!npc.NTIdentity.IsMainOwner()) {
            return;
        }

        NTS_StateUpdateChangeName nts = new NTS_StateUpdateChangeName {
            NTIdentityID = npc.NTIdentity.ID,
            FirstName = firstname,
            LastName = lastname
        };

        TrySetCreaturecNameFromNTS(nts);

        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerChangeName
            .AddStateUpdate(npc.NTIdentity.ID, nts);
    }

    /// <summary>
    /// Acts only on animals of the main owner. The state update carries only FirstName, matching
    /// the animal handler, which sets only the first name.
    /// </summary>
    public void SendSetNewAnimalName (object objectToRename, string firstname, string lastname) {

        if (!(objectToRename is Animal)) {
            return;
        }

        Animal animal = (Animal)objectToRename;
        if (!animal.NTIdentity.IsMainOwner()) {
            return;
        }

        NTS_StateUpdateChangeName nts = new NTS_StateUpdateChangeName {
            NTIdentityID = animal.NTIdentity.ID,
            FirstName = firstname
        };

        TrySetCreaturecNameFromNTS(nts);

        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerChangeName
            .AddStateUpdate(animal.NTIdentity.ID, nts);
    }
}
