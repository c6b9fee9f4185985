/*
 * Runs a consumption job for one creature: a colonist eating, drinking or taking a substance,
 * using its supply bag, feeding a bedridden colonist or taming a caged animal, or an animal
 * grazing, eating from a feeder, cage or container, or eating a corpse. Static search methods find
 * a target and pack it into an NTS_CreatureJobConsumeInit struct. CheckNTSValidServer checks that
 * struct on the server and rebuilds it, and ReInit, CreateFromNTS or the jump handlers turn it
 * into a live job. The server and client update loops then move ProgressState from
 * ITEMCONTAINER_COLLECTOR through GO_TO_TARGET and CONSUME to FINISHED. FinishJob releases the
 * locks, spawned props and animations set up on the way, and Save and Load persist the job. The
 * static lists, the distance-search buffer and the ignore-forbid flag on ItemContainerManager are
 * shared by all calls.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each instance belongs to one creature. Type selects the target kind, how long the progress bar
/// runs, which visuals play and which effects apply when consumption ends.
/// </summary>
public class CreatureJobConsume : CreatureJob
{
    /// <summary>
    /// All five JobInfo statics describe this same job class and differ only in the icon type.
    /// GetRightJobInfo and the search methods pick among them by Type.
    /// </summary>
    public static JobInfo JobInfo = new JobInfo() { TypeJob = typeof(CreatureJobConsume), NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.EAT };
    public static JobInfo JobInfoDrink = new JobInfo() { TypeJob = typeof(CreatureJobConsume), NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.DRINK };
    public static JobInfo JobInfoSupplyBag = new JobInfo() { TypeJob = typeof(CreatureJobConsume), NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.SUPPLYBAG };
    /// <summary>
    /// Only the corpse variant is flagged IsCustom. SearchJobEatCorpseAnimalCommand also replaces
    /// its icons with the commanded trust action's icons.
    /// </summary>
    public static JobInfo JobInfoEatCorpse = new JobInfo() { TypeJob = typeof(CreatureJobConsume), NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.EAT_CORPSE, IsCustom = true };
    public static JobInfo JobInfoTameAnimal = new JobInfo() { TypeJob = typeof(CreatureJobConsume), NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.TAME_ANIMAL };

    /// <summary>
    /// Cooldown that paces the blood effect while a corpse is eaten. Each time CheckWithReset fires
    /// during CONSUME, both the corpse and the eater get 0.2 added to their blood controller. Save
    /// and Load persist it.
    /// </summary>
    public NTTimerCoolDown NTTimer = new NTTimerCoolDown(4000);

    /// <summary>
    /// Phases of the job, checked in this order by UpdateServerTable and UpdateClientTable. A job
    /// built with new starts at the first member, ITEMCONTAINER_COLLECTOR, unless ReInit or a jump
    /// handler sets another phase.
    /// </summary>
    public enum PROGESSSTATE
    {
        /// <summary>
        /// Fetching the item through ItemContainerCollector before walking to the eating spot.
        /// </summary>
        ITEMCONTAINER_COLLECTOR,
        GO_TO_TARGET,
        CONSUME,
        FINISHED,
        /// <summary>
        /// Parking state used by NTJumpStart. Neither update loop advances it, so the job stays
        /// here until NTJumpFinish replaces it.
        /// </summary>
        WAIT,
    }

    /// <summary>
    /// Kind of consumption. It is stored as a byte in the NTS and the save, so the member order
    /// matters for existing data.
    /// </summary>
    public enum TYPE
    {
        EAT_STANDING,
        EAT_TABLE,
        SUBSTANCE_STANDING,
        SUPPLYBAG_STANDING,
        DRINKING_STANDING,
        /// <summary>
        /// A colonist brings food to an immobilized, hungry colonist in bed. The fed colonist's
        /// status controller receives the progress and the effects.
        /// </summary>
        FEED_IMMOBILIZED,
        ANIMAL_FOOD_GROUND,
        EAT_CORPSE,
        ANIMAL_FOOD_FEEDER,
        ANIMAL_FOOD_DIRECT,
        ANIMAL_CAGE,
        ANIMAL_FOOD_TAME,
        FORCE_DIRECT_EAT,

    }

    /// <summary>
    /// Validation mode. FROM_COMBAT checks the creature with the combat-ignoring validator, and a
    /// colonist is put into the unarmed-in-combat state for as long as the job runs.
    /// </summary>
    public enum CHECK_TYPE
    {
        NORMAL,
        /// <summary>
        /// Chosen by SearchAnimalJobAI when the animal is in combat, and by
        /// SearchNpcJobServerBreakDown.
        /// </summary>
        FROM_COMBAT,
    }

    /// <summary>
    /// Context of the job. ANIMALCOMMAND makes an EAT_CORPSE job spend action points and record
    /// command info in ReInit, and makes CheckNTSValidServer run the animal-command checks.
    /// </summary>
    public enum JOB_TYPE
    {
        DEFAULT,
        HOSPITALBED,
        /// <summary>
        /// Set only by SearchJobEatCorpseAnimalCommand. HOSPITALBED is set by
        /// CreateJobSelectInfoFeedImmobilized.
        /// </summary>
        ANIMALCOMMAND,
    }

    /// <summary>
    /// Containers reserved for the item being consumed. It is null for the supply bag, drinking,
    /// grazing, feeder, cage and corpse types, so code that touches it must follow the Type
    /// branches.
    /// </summary>
    public ItemContainerCollector ItemContainerCollector;

    public CHECK_TYPE CheckType;

    public TYPE Type;
    public JOB_TYPE JobType;
    public AITameManager.TRUST_ACTION_TYPE TrustActionType;

    /// <summary>
    /// Current phase. It is written by ReInit, the jump handlers, Load and both update loops, and
    /// read by FinishJob to decide what still has to be undone.
    /// </summary>
    public CreatureJobConsume.PROGESSSTATE ProgressState;

    /// <summary>
    /// The item being consumed, used for consume time, icons, descriptions and effects. Feeder,
    /// cage and tame jobs read it from the build component. Load restores it by item ID rather than
    /// from a container.
    /// </summary>
    public ItemConsumable ItemConsumable;

    /// <summary>
    /// Status controller whose NTProgressControllerConsume is the progress bar for this job. By
    /// default it belongs to the eater, but for FEED_IMMOBILIZED and ANIMAL_FOOD_TAME it belongs to
    /// the colonist or animal being fed.
    /// </summary>
    public CreatureStatusController StatusControllerConsume;

    public BuildComponent BuildComponent;
    public BuildComponentAnimalCage BuildComponentAnimalCage;
    /// <summary>
    /// Colonist being fed by a FEED_IMMOBILIZED job. The job holds that colonist's medicate lock
    /// from ReInit or Load until FinishJob.
    /// </summary>
    public Npc NpcToFeed;
    /// <summary>
    /// Container holding the corpse for EAT_CORPSE. Its item unit's ReferencedObject is the dead
    /// creature that receives the blood and eat-corpse effects.
    /// </summary>
    public ItemContainer ItemContainerCorpse;
    /// <summary>
    /// Slot index whose meaning depends on the build component: a table seat for EAT_TABLE and a
    /// feeder slot for ANIMAL_FOOD_FEEDER. It is passed through for the cage types.
    /// </summary>
    public int SlotIndex;
    /// <summary>
    /// Units reserved and consumed. A value of 0 is allowed, and GetUsedUnits raises it to at least
    /// 1 where locks and the direct-feed action need a count.
    /// </summary>
    public int UnitsInUse;
    private bool isNoUnlock;

    public CreatureJobConsume()
    {

    }

    /// <summary>
    /// Builds a live job from an NTS. Base initialisation and the path come first, then the enum
    /// fields are decoded from bytes, and then each Type branch resolves its target, takes its
    /// locks and sets the progress duration. The consume duration must be set here, before the
    /// update loop registers the progress controller on arrival.
    /// </summary>
    protected void ReInit(Creature creature, NTS_CreatureJobConsumeInit nts)
    {
        // The base job receives the JobInfo matching the type, which decides the icon category
        // shown for the job.
        base.ReInit(creature, GetRightJobInfo((TYPE)nts.Type));
        InitNTSAndPath(nts.NTS_NpcJobNpcInit);
        Type = (TYPE)nts.Type;
        CheckType = (CHECK_TYPE)nts.CheckType;
        JobType = (JOB_TYPE)nts.JobType;
        TrustActionType = (AITameManager.TRUST_ACTION_TYPE)nts.TrustActionType;
        // Defaults the progress target to the eater itself. The FEED_IMMOBILIZED and
        // ANIMAL_FOOD_TAME branches below replace it with the fed creature's controller.
        StatusControllerConsume = Creature.TryGetStatusControllerOfCreature(CurrentCreature);
        // Undone in FinishJob under the same condition, so a colonist entering from combat leaves
        // the unarmed-in-combat state when the job ends.
        if (CurrentNpc != null && CheckType == CHECK_TYPE.FROM_COMBAT)
        {
            CurrentNpc.CreatureCombatController.SetIsUnArmedInCombatState(true);
        }
        // This check stands apart from the else-if chain below. A FEED_IMMOBILIZED job resolves
        // its patient here and then reaches the final else branch, which fetches the food like the
        // standing types.
        if (Type == TYPE.FEED_IMMOBILIZED)
        {
            // The patient's ID travels in the field named for the build component.
            // NTS_CreatureJobConsumeInit reuses that field for the table or feeder, the patient
            // and the corpse container.
            NpcToFeed = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDBuildComponent);
            if (NpcToFeed != null)
            {
                StatusControllerConsume = NpcToFeed.NpcStatusController;
                // Locks the patient's medicate progress to this colonist, so no other colonist is
                // offered the same feeding job. CheckNTSValidServer and
                // CreateJobSelectInfoFeedImmobilized reject patients whose lock is taken.
                NpcToFeed.NpcStatusController.TProgressLockMedicate.SetLockedNT(CurrentCreature, true, CurrentCreature.NTIdentity.OwnerID);
            }
        }
        // Corpse eating has no item fetch: it starts directly in GO_TO_TARGET, and its duration
        // comes from the eater's corpse controller TimeConsume.
        if (Type == TYPE.EAT_CORPSE)
        {
            ItemContainerCorpse = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTIdentityIDBuildComponent);
            if (ItemContainerCorpse != null)
            {
                TryLockCreatureCorpse(true);
            }
            // The consume duration comes from the eater's own corpse settings, not from the
            // corpse, so each species eats a corpse at its own pace.
            StatusControllerConsume.NTProgressControllerConsume.ReInit(CurrentCreature.LinkedCreatureStatusController.StatusCorpseController.TimeConsume);
            ProgressState = PROGESSSTATE.GO_TO_TARGET;
            // For commanded animals the cost is paid when the job is created, not when it
            // finishes. Action points are removed, and command info is recorded with the NTS init
            // time.
            if (JobType == JOB_TYPE.ANIMALCOMMAND)
            {
                AITameManager.TryRemoveActionPoints(CurrentAnimal, TrustActionType, CurrentAnimal.NTIdentity.OwnerID);
                AITameManager.TryAddAnimalAttributeCommandInfo(CurrentAnimal, TrustActionType, CurrentAnimal.NTIdentity.OwnerID, nts.NTS_NpcJobNpcInit.NTTimeInit);
            }
        }
        else if (Type == TYPE.SUPPLYBAG_STANDING)
        {
            // Supply bag and drinking jobs have no container or target object. They stand on a
            // nearby block and take their duration from the colonist's supply bag controller.
            StatusControllerConsume.NTProgressControllerConsume.ReInit(CurrentNpc.NpcItemUseController.SupplyBagController.ConsumeTimeFood);
            ProgressState = PROGESSSTATE.GO_TO_TARGET;
        }
        else if (Type == TYPE.DRINKING_STANDING)
        {
            StatusControllerConsume.NTProgressControllerConsume.ReInit(CurrentNpc.NpcItemUseController.SupplyBagController.ConsumeTimeDrink);
            ProgressState = PROGESSSTATE.GO_TO_TARGET;
        }
        else if (Type == TYPE.ANIMAL_FOOD_DIRECT)
        {
            // Direct feeding reserves the requested units on the containers for the animal itself.
            // The lock owner is CurrentCreature, whereas the standing types lock for CurrentNpc.
            UnitsInUse = nts.UnitsInUse;
            ItemContainerCollector = new ItemContainerCollector(nts.NTS_ItemContainerCollector);
            // GetUsedUnits keeps the multi-lock count at 1 or more. With UnitsInUse 0 one unit is
            // still reserved, and with 3, three are reserved.
            ItemContainerCollector.SetMultiLockedNT(CurrentCreature, true, CurrentCreature.NTIdentity.OwnerID, GetUsedUnits());
            // The consumable is taken from the collector's current container, and its
            // PSIConsume.ConsumeTime becomes the bar's duration.
            ItemConsumable = (ItemConsumable)ItemContainerCollector.GetCurrentItemContainer().ItemSlot.ItemUnit.Item;
            StatusControllerConsume.NTProgressControllerConsume.ReInit(ItemConsumable.PSIConsume.ConsumeTime);
            ProgressState = PROGESSSTATE.GO_TO_TARGET;
        }
        else if (Type == TYPE.ANIMAL_FOOD_GROUND)
        {
            // Grazing has no item, so only the animal's own ground consume time is set.
            StatusControllerConsume.NTProgressControllerConsume.ReInit(((ItemAnimal)CurrentCreature.ItemCreature).PSIAnimalFoodInfo.ConsumeTimeGround);
            ProgressState = PROGESSSTATE.GO_TO_TARGET;
        }
        else if (Type == TYPE.ANIMAL_FOOD_FEEDER)
        {
            // Feeder jobs carry the slot and unit count from the NTS. The food type is read from
            // the feeder's first inventory slot, which also supplies the units removed when the
            // job finishes.
            SlotIndex = nts.SlotIndex;
            UnitsInUse = nts.UnitsInUse;
            BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);
            // Uses as, so a feeder slot holding a non-consumable item leaves ItemConsumable null
            // rather than throwing.
            ItemConsumable = (BuildComponent as BuildComponentFeeder).BCI.BCItemSlots[0].ItemUnit.Item as ItemConsumable;
            // Locks the feeder slot for the reserved units through TryLockSlot. FinishJob unlocks
            // it with the same slot index and unit count.
            TryLockSlot(true);
            StatusControllerConsume.NTProgressControllerConsume.ReInit(((ItemAnimal)CurrentCreature.ItemCreature).PSIAnimalFoodInfo.ConsumeTimeFeeder);
            ProgressState = PROGESSSTATE.GO_TO_TARGET;
        }
        else if (Type == TYPE.ANIMAL_CAGE)
        {
            SlotIndex = nts.SlotIndex;
            UnitsInUse = nts.UnitsInUse;
            BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);
            ItemConsumable = (BuildComponent as BuildComponentAnimalCage).BCI.BCItemSlots[0].ItemUnit.Item as ItemConsumable;
            TryLockSlot(true);
            StatusControllerConsume.NTProgressControllerConsume.ReInit(((ItemAnimal)CurrentCreature.ItemCreature).PSIAnimalFoodInfo.ConsumeTimeFeeder);
            ProgressState = PROGESSSTATE.GO_TO_TARGET;
            // The animal is marked lured for the whole cage job. FinishJob clears it, and Load
            // sets it again after a reload.
            CurrentCreature.LinkedCreatureStatusController.SetLured(true);
        }
        else if (Type == TYPE.ANIMAL_FOOD_TAME)
        {
            // The colonist fetches the cage's food with a single lock rather than the multi-unit
            // lock the eating types use. FinishJob releases it with SetLockedNT false.
            ItemContainerCollector = new ItemContainerCollector(nts.NTS_ItemContainerCollector);
            ItemContainerCollector.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
            SlotIndex = nts.SlotIndex;
            UnitsInUse = nts.UnitsInUse;
            BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);
            // The same ID is resolved both as a plain BuildComponent, which TryLockSlot and the
            // descriptions use, and as a cage, which is needed for the locked animal, the food
            // prop and the taming state.
            BuildComponentAnimalCage = NTIdentityManager.GetObjectAs<BuildComponentAnimalCage>(nts.NTIdentityIDBuildComponent);
            // The food comes from the cage's configured ItemFood, not from what the collector
            // fetched.
            ItemConsumable = (BuildComponent as BuildComponentAnimalCage).ItemFood;
            TryLockSlot(true);

            // The caged animal, not the colonist, receives the progress bar and the consume
            // effects. The lookup throws if the cage has no resolvable locked animal.
            Animal animal = NTIdentityManager.GetObjectAs<Animal>(BuildComponentAnimalCage.AnimalLockedID);
            StatusControllerConsume = animal.LinkedCreatureStatusController;
            // Taming runs for a fixed duration of 20 instead of an item's consume time.
            StatusControllerConsume.NTProgressControllerConsume.ReInit(20);
            CurrentCreature.LinkedCreatureStatusController.SetLured(true);
        }
        else
        {
            // Covers EAT_STANDING, EAT_TABLE, SUBSTANCE_STANDING, FEED_IMMOBILIZED and
            // FORCE_DIRECT_EAT. ProgressState is not set here, so a fresh job begins in
            // ITEMCONTAINER_COLLECTOR and fetches the item first.
            ItemContainerCollector = new ItemContainerCollector(nts.NTS_ItemContainerCollector);
            // Reserves units on the food containers for this colonist. FinishJob releases the same
            // count in its final else branch.
            ItemContainerCollector.SetMultiLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID, GetUsedUnits());
            ItemConsumable = (ItemConsumable)ItemContainerCollector.GetCurrentItemContainer().ItemSlot.ItemUnit.Item;
            StatusControllerConsume.NTProgressControllerConsume.ReInit(ItemConsumable.PSIConsume.ConsumeTime);
            BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);
            SlotIndex = nts.SlotIndex;
            // Only tables take a lock here, because TryLockSlot does nothing for a null or
            // unmatched build component. Standing jobs carry no build component ID.
            TryLockSlot(true);
            // If the consumable has its own sprites, the work panel shows a custom copy of the job
            // icon built from them.
            JobInfo jobInfo = GetCustomJobSelectInfo(GetRightJobInfo(Type), ItemConsumable);
            if (jobInfo.IsCustom == true)
            {
                CurrentNpc.UIIconWorkProgressPanelScript.SetIcon(jobInfo.SpriteValid, jobInfo.SpriteInvalid);
            }
        }
    }

    /// <summary>
    /// Starts a jump to a consume spot for a creature that does not path normally. The creature is
    /// placed on the start block at once and a job is created that waits in WAIT until NTJumpFinish
    /// replaces it.
    /// </summary>
    public static void NTJumpStart(NTS_JobGoToTerrainBlockJumpStart ntsJump)
    {
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(ntsJump.NTIdentityIDCreature);
        TerrainBlock terrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(ntsJump.TerrainBlockJobCurrent);
        TYPE type = (TYPE)ntsJump.JobType;
        // Rebuilds a full init struct from the jump message. The referenced object becomes the
        // build component, patient or corpse ID, and the time stamp and end rotation go into the
        // path init.
        NTS_CreatureJobConsumeInit nts = CreateNTSInstantForce(creature,
            terrainBlock,
            NTIdentityManager.GetObjectAs<object>(ntsJump.ReferencedObject),
            ntsJump.SlotIndex,
            ntsJump.UnitsInUse,
            type,
            CHECK_TYPE.NORMAL,
            ntsJump.TimeStamp,
            ntsJump.EndRotation);
        // Copies the end rotation into the path init again after the struct is built, so ReInit's
        // path uses the jump's facing.
        nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation = ntsJump.EndRotation;

        // Direct feeding needs a collector, which the jump message does not carry. It is rebuilt
        // here from the referenced container and unit count.
        if (type == TYPE.ANIMAL_FOOD_DIRECT)
        {
            nts.NTS_ItemContainerCollector = new ItemContainerCollector(NTIdentityManager.GetObjectAs<ItemContainer>(ntsJump.ReferencedObject), ntsJump.UnitsInUse).CreateNTS();
        }
        MoveController movecontrollerCreature = Creature.TryGetMoveControllerOfCreature(creature);
        // Teleports the creature onto the jump's start block before the job is installed.
        movecontrollerCreature.SetInstantForcedAt(terrainBlock);
        CreatureJobConsume goToTerrainBlockJob = new CreatureJobConsume();
        goToTerrainBlockJob.ReInit(creature, nts);
        // Overrides the phase ReInit chose. WAIT has no work in either update loop, so the jump
        // animation can run without the job walking or consuming.
        goToTerrainBlockJob.ProgressState = CreatureJobConsume.PROGESSSTATE.WAIT;
        // The progress controller is registered on the server already at jump start, because the
        // update loop's GO_TO_TARGET branch, which normally registers it, is skipped.
        if (NTSettings.IsServer() == true)
        {
            NpcAttributeManager.NTProgressControllerAddWorkerServer(goToTerrainBlockJob.StatusControllerConsume.GetNTIdentity().ID, goToTerrainBlockJob.StatusControllerConsume.NTProgressControllerConsume, NpcAttributeManager.NTP_OBJECTTYPE.CONSUME);
        }
        // Installs the waiting job. For animals, the static position controller is then told to
        // start its own jump.
        Creature.TryGetCreatureJobController(creature).SetNewNpcJob(goToTerrainBlockJob, null);
        if (creature is Animal)
        {
            ((Animal)creature).CreatureStaticPositionController.NTJumpStart(ntsJump);
        }
    }

    /// <summary>
    /// Completes a jump. The creature is placed on the target block, the waiting job is cleared
    /// with the last finish reason, and a new job is installed that starts consuming at once.
    /// </summary>
    public static void NTJumpFinish(NTS_JobGoToTerrainBlockJumpFinish ntsJump)
    {
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(ntsJump.NTIdentityIDCreature);
        TerrainBlock terrainBlockJumpFinish = NTIdentityManager.GetObjectAs<TerrainBlock>(ntsJump.TerrainBlockJumpTarget);
        TYPE type = (TYPE)ntsJump.JobType;
        // Builds the init from the jump-finish message the same way NTJumpStart does, but around
        // the jump's target block.
        NTS_CreatureJobConsumeInit nts = CreateNTSInstantForce(creature,
            terrainBlockJumpFinish,
            NTIdentityManager.GetObjectAs<object>(ntsJump.ReferencedObject),
            ntsJump.SlotIndex,
            ntsJump.UnitsInUse,
            type,
            CHECK_TYPE.NORMAL,
            ntsJump.TimeStamp,
            ntsJump.EndRotation);
        nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation = ntsJump.EndRotation;

        // Direct feeding and corpse eating both get a collector rebuilt from the referenced
        // container and unit count.
        if (type == TYPE.ANIMAL_FOOD_DIRECT || type == TYPE.EAT_CORPSE)
        {
            nts.NTS_ItemContainerCollector = new ItemContainerCollector(NTIdentityManager.GetObjectAs<ItemContainer>(ntsJump.ReferencedObject), ntsJump.UnitsInUse).CreateNTS();
        }
        MoveController movecontrollerCreature = Creature.TryGetMoveControllerOfCreature(creature);
        movecontrollerCreature.SetInstantForcedAt(terrainBlockJumpFinish);
        // Clears the current job, usually the WAIT job from NTJumpStart, before a new job is
        // built, so the old job's FinishJob runs first.
        creature.LinkedCreatureJobController.SetNewNpcJob(null, JobBase.GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));
        CreatureJobConsume goToTerrainBlockJob = new CreatureJobConsume();
        goToTerrainBlockJob.ReInit(creature, nts);
        // The creature already stands at the target, so the job skips ITEMCONTAINER_COLLECTOR and
        // GO_TO_TARGET.
        goToTerrainBlockJob.ProgressState = CreatureJobConsume.PROGESSSTATE.CONSUME;
        if (NTSettings.IsServer() == true)
        {
            NpcAttributeManager.NTProgressControllerAddWorkerServer(goToTerrainBlockJob.StatusControllerConsume.GetNTIdentity().ID, goToTerrainBlockJob.StatusControllerConsume.NTProgressControllerConsume, NpcAttributeManager.NTP_OBJECTTYPE.CONSUME);
        }
        // Starts the eating animation here, because the GO_TO_TARGET branch that would do it never
        // runs for this job.
        goToTerrainBlockJob.TrySetAnimalAnimationState(true);
        Creature.TryGetCreatureJobController(creature).SetNewNpcJob(goToTerrainBlockJob, null);
        if (creature is Animal)
        {
            ((Animal)creature).CreatureStaticPositionController.NTJumpFinish();
        }
    }

    /// <summary>
    /// Unit count used for locks and the direct-feed action, never below 1. For example, UnitsInUse
    /// 0 gives 1 and UnitsInUse 4 gives 4.
    /// </summary>
    private int GetUsedUnits()
    {
        return Mathf.Max(1, UnitsInUse);
    }

    /// <summary>
    /// Locks or unlocks the corpse container for this creature. It does nothing when the corpse
    /// could not be resolved, so ReInit, Load and FinishJob can call it without their own null
    /// check.
    /// </summary>
    private void TryLockCreatureCorpse(bool isLock)
    {
        if (ItemContainerCorpse == null)
        {
            return;
        }
        ItemContainerCorpse.SetLockedNT(CurrentCreature, isLock, CurrentCreature.NTIdentity.OwnerID);
    }

    /// <summary>
    /// Restores a saved job onto an existing instance. It re-takes the locks and icons that ReInit
    /// would take, but it does not set a progress duration or register the progress worker. During
    /// CONSUME it refreshes the work panel from the current progress value.
    /// </summary>
    public void Load(SaveCreatureJobConsume save)
    {
        ProgressState = save.ProgressState;
        CheckType = save.CheckType;
        Type = (TYPE)save.Type;
        JobType = (JOB_TYPE)save.JobType;
        TrustActionType = save.TrustActionType; 
        // Same default as in ReInit. FEED_IMMOBILIZED switches to the patient's controller below,
        // and ANIMAL_FOOD_TAME switches to the caged animal's.
        StatusControllerConsume = Creature.TryGetStatusControllerOfCreature(CurrentCreature);
        SlotIndex = save.SlotIndex;
        UnitsInUse = save.UnitsInUse;
        // Restores the corpse blood timer so its cooldown continues across a reload.
        NTTimer.Load(save.NTTimer);
        // The save's BuildComponentID holds the patient, corpse or build component ID, depending
        // on which Save found set, and is decoded here by Type.
        if (Type == TYPE.FEED_IMMOBILIZED)
        {
            NpcToFeed = NTIdentityManager.GetObjectAs<Npc>(save.BuildComponentID);
            if (NpcToFeed != null)
            {
                StatusControllerConsume = NpcToFeed.NpcStatusController;
                NpcToFeed.NpcStatusController.TProgressLockMedicate.SetLockedNT(CurrentCreature, true, CurrentCreature.NTIdentity.OwnerID);
            }
        }
        // Corpse jobs only re-take the corpse lock. Their duration and animation are not restored
        // here.
        if (Type == TYPE.EAT_CORPSE)
        {
            ItemContainerCorpse = NTIdentityManager.GetObjectAs<ItemContainer>(save.BuildComponentID);
            if (ItemContainerCorpse != null)
            {
                TryLockCreatureCorpse(true);
            }
        }
        else if (Type == TYPE.SUPPLYBAG_STANDING)
        {
            // Colonist icon for the supply bag job, looked up through NpcJobManager by icon type.
            CurrentNpc.UIIconWorkProgressPanelScript.SetIcon(MainManager.NpcJobManager.GetJobTypeInfo(JobInfoSupplyBag.NpcJobIconType).SpriteValid, MainManager.NpcJobManager.GetJobTypeInfo(JobInfoSupplyBag.NpcJobIconType).SpriteInvalid);
            // Only a job saved mid-consumption shows its progress fill again. Earlier phases keep
            // an empty panel until arrival.
            if (ProgressState == PROGESSSTATE.CONSUME)
            {
                CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(StatusControllerConsume.NTProgressControllerConsume.GetProgressValue01());
            }
        }
        else if (Type == TYPE.DRINKING_STANDING)
        {
            CurrentNpc.UIIconWorkProgressPanelScript.SetIcon(MainManager.NpcJobManager.GetJobTypeInfo(JobInfoDrink.NpcJobIconType).SpriteValid, MainManager.NpcJobManager.GetJobTypeInfo(JobInfoDrink.NpcJobIconType).SpriteInvalid);
            if (ProgressState == PROGESSSTATE.CONSUME)
            {
                CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(StatusControllerConsume.NTProgressControllerConsume.GetProgressValue01());
            }
        }
        else if (Type == TYPE.ANIMAL_FOOD_DIRECT)
        {
            // The collector is rebuilt from its save data before its units can be locked again.
            ItemContainerCollector = new ItemContainerCollector();
            ItemContainerCollector.Load(save.SaveItemContainerCollector);
            ItemContainerCollector.SetMultiLockedNT(CurrentCreature, true, CurrentCreature.NTIdentity.OwnerID, GetUsedUnits());
            // The consumable is looked up by the saved item ID instead of being read from a
            // container, so it is available even if the container changed.
            ItemConsumable = ItemDataBase.GetItemByID<ItemConsumable>(save.ItemConsumableID);
        }
        else if (Type == TYPE.ANIMAL_FOOD_GROUND)
        {
        }
        else if (Type == TYPE.ANIMAL_FOOD_FEEDER)
        {
            // Feeder jobs restore the build component and item from IDs and re-lock the slot with
            // the saved SlotIndex and UnitsInUse.
            BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(save.BuildComponentID);
            ItemConsumable = ItemDataBase.GetItemByID<ItemConsumable>(save.ItemConsumableID);
            TryLockSlot(true);
        }
        else if (Type == TYPE.ANIMAL_CAGE)
        {
            BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(save.BuildComponentID);
            ItemConsumable = ItemDataBase.GetItemByID<ItemConsumable>(save.ItemConsumableID);
            // The lured flag is set again, so FinishJob's SetLured(false) has something to clear.
            CurrentCreature.LinkedCreatureStatusController.SetLured(true);
            TryLockSlot(true);
        }
        else if (Type == TYPE.ANIMAL_FOOD_TAME)
        {
            // Taming restores both the collector lock and the cage lock, then points the progress
            // controller back at the caged animal.
            ItemContainerCollector = new ItemContainerCollector();
            ItemContainerCollector.Load(save.SaveItemContainerCollector);
            ItemContainerCollector.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
            BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(save.BuildComponentID);
            BuildComponentAnimalCage = NTIdentityManager.GetObjectAs<BuildComponentAnimalCage>(save.BuildComponentID);
            ItemConsumable = ItemDataBase.GetItemByID<ItemConsumable>(save.ItemConsumableID);
            TryLockSlot(true);
            // Throws if the saved cage ID no longer resolves to a cage with a locked animal.
            Animal animal = NTIdentityManager.GetObjectAs<Animal>(BuildComponentAnimalCage.AnimalLockedID);
            StatusControllerConsume = animal.LinkedCreatureStatusController;

            // Same icon choice as ReInit: a custom icon from the item's sprites, otherwise the
            // default sprites of the job's icon type.
            JobInfo jobInfo = GetCustomJobSelectInfo(GetRightJobInfo(Type), ItemConsumable);
            if (jobInfo.IsCustom == true)
            {
                CurrentNpc.UIIconWorkProgressPanelScript.SetIcon(jobInfo.SpriteValid, jobInfo.SpriteInvalid);
            }
            else
            {
                CurrentNpc.UIIconWorkProgressPanelScript.SetIcon(MainManager.NpcJobManager.GetJobTypeInfo(jobInfo.NpcJobIconType).SpriteValid, MainManager.NpcJobManager.GetJobTypeInfo(jobInfo.NpcJobIconType).SpriteInvalid);
            }
            if (ProgressState == PROGESSSTATE.CONSUME)
            {
                CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(StatusControllerConsume.NTProgressControllerConsume.GetProgressValue01());
            }
        }
        else
        {
            // Covers EAT_STANDING, EAT_TABLE, SUBSTANCE_STANDING, FEED_IMMOBILIZED and
            // FORCE_DIRECT_EAT. The patient for FEED_IMMOBILIZED was already resolved above.
            ItemContainerCollector = new ItemContainerCollector();
            ItemContainerCollector.Load(save.SaveItemContainerCollector);
            ItemContainerCollector.SetMultiLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID, GetUsedUnits());
            ItemConsumable = ItemDataBase.GetItemByID<ItemConsumable>(save.ItemConsumableID);
            BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(save.BuildComponentID);
            TryLockSlot(true);

            // Icons and the carried item apply only to colonists. An animal on one of these types
            // skips them, but the ReInitTrue call after this block dereferences CurrentNpc without
            // a check.
            if (CurrentNpc != null)
            {
                JobInfo jobInfo = GetCustomJobSelectInfo(GetRightJobInfo(Type), ItemConsumable);
                if (jobInfo.IsCustom == true)
                {
                    CurrentNpc.UIIconWorkProgressPanelScript.SetIcon(jobInfo.SpriteValid, jobInfo.SpriteInvalid);
                }
                else
                {
                    CurrentNpc.UIIconWorkProgressPanelScript.SetIcon(MainManager.NpcJobManager.GetJobTypeInfo(jobInfo.NpcJobIconType).SpriteValid, MainManager.NpcJobManager.GetJobTypeInfo(jobInfo.NpcJobIconType).SpriteInvalid);
                }
                if (ProgressState == PROGESSSTATE.CONSUME)
                {
                    // When the job was saved mid-meal, the carried item is hidden for table and
                    // substance jobs, whose food prop stands in for it during consumption.
                    if (Type == TYPE.SUBSTANCE_STANDING || Type == TYPE.EAT_TABLE)
                    {
                        ItemFoodManager.TryMakeItemUnitTransportVisible(CurrentNpc, false);
                    }
                }
            }

            // Restores the work panel fill to the saved progress for a job reloaded in CONSUME.
            if (ProgressState == PROGESSSTATE.CONSUME)
            {
                CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(StatusControllerConsume.NTProgressControllerConsume.GetProgressValue01());
            }
        }
    }

    /// <summary>
    /// Locks or unlocks the spot the job uses on its build component, picking the lock by concrete
    /// type: a table seat for the colonist, a feeder slot sized by UnitsInUse, the cage's feed slot
    /// for ANIMAL_CAGE, or the whole cage for ANIMAL_FOOD_TAME. A null build component does
    /// nothing.
    /// </summary>
    private void TryLockSlot(bool value)
    {
        if (BuildComponent != null)
        {
            // Tables lock the seat at SlotIndex for CurrentNpc, so only colonist jobs may carry a
            // table.
            if (BuildComponent is BuildComponentTable)
            {
                (BuildComponent as BuildComponentTable).TableSlotController.TableNpcSlots[SlotIndex].ProgressLockInNpcProgress.SetLockedNT(CurrentNpc, value, CurrentNpc.NTIdentity.OwnerID);
            }
            else if (BuildComponent is BuildComponentFeeder)
            {
                if (isNoUnlock == true)
                {
                    return;
                }
                (BuildComponent as BuildComponentFeeder).LockFeederSlotAtIndex(CurrentCreature, value, CurrentCreature.NTIdentity.OwnerID, UnitsInUse, SlotIndex);
            }
            else if (BuildComponent is BuildComponentAnimalCage)
            {
                // The cage lock is chosen by Type, not by the component. Any other type on a cage
                // takes no lock.
                if (Type == TYPE.ANIMAL_CAGE)
                {
                    (BuildComponent as BuildComponentAnimalCage).SetFeedSlotLocked(CurrentCreature, value, CurrentCreature.NTIdentity.OwnerID);
                }
                else if (Type == TYPE.ANIMAL_FOOD_TAME)
                {
                    (BuildComponent as BuildComponentAnimalCage).SetLockedNT(CurrentCreature, value, CurrentCreature.NTIdentity.OwnerID);
                }
            }
        }
    }

    /// <summary>
    /// Maps a type to the shared JobInfo whose icon the base job shows. Types not listed here,
    /// including every animal type except taming, use the eat JobInfo.
    /// </summary>
    private JobInfo GetRightJobInfo(TYPE type)
    {
        if (type == TYPE.SUBSTANCE_STANDING)
        {
            return JobInfoDrink;
        }
        else if (type == TYPE.DRINKING_STANDING)
        {
            return JobInfoDrink;
        }
        else if (type == TYPE.SUPPLYBAG_STANDING)
        {
            return JobInfoSupplyBag;
        }
        else if (type == TYPE.ANIMAL_FOOD_TAME)
        {
            return JobInfoTameAnimal;
        }
        else
        {
            return JobInfo;
        }
    }

    /// <summary>
    /// Returns a copy of the job info carrying the item's own sprites when the item defines a valid
    /// sprite. Otherwise it returns the info unchanged, including when the item is null.
    /// </summary>
    private static JobInfo GetCustomJobSelectInfo(JobInfo jobInfo, ItemConsumable ItemConsumable)
    {
        if (ItemConsumable != null && ItemConsumable.PSIJobIconInfo.SpriteValid != null)
        {
            return jobInfo.GetCustomCopy(ItemConsumable.PSIJobIconInfo.SpriteValid, ItemConsumable.PSIJobIconInfo.SpriteInvalid);
        }
        else
        {
            return jobInfo;
        }
    }

    /// <summary>
    /// Builds the status text from Type and ProgressState. An empty result is never returned here:
    /// unmatched pairs fall back to the base description, and an invalid client job returns null.
    /// </summary>
    public override string GetDescriptionFromJob()
    {
        if (IsClientInvalid == true)
        {
            return null;
        }
        // True only when a collector exists and was created to ignore forbid flags. Most food
        // texts then get the ignore-forbid marker appended.
        bool isIgnoreForbid = ItemContainerCollector != null && ItemContainerCollector.IsIgnoreForbid;
        if (Type == TYPE.EAT_STANDING)
        {
            if (ProgressState == PROGESSSTATE.CONSUME)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_consume_food_default02", new string[] { ItemConsumable.PSIItem.Title}) + (isIgnoreForbid == true ? JobSelectInfo.MSG_D_IGNORE_FORBID : string.Empty);
            }
            else if (ProgressState == PROGESSSTATE.GO_TO_TARGET)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_consume_food_default01", new string[] { ItemConsumable.PSIItem.Title }) + (isIgnoreForbid == true ? JobSelectInfo.MSG_D_IGNORE_FORBID : string.Empty);
            }
            else if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_consume_food_default00", new string[] { ItemConsumable.PSIItem.Title }) + (isIgnoreForbid == true ? JobSelectInfo.MSG_D_IGNORE_FORBID : string.Empty);
            }
        }
        else if (Type == TYPE.EAT_TABLE)
        {
            if (ProgressState == PROGESSSTATE.CONSUME)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_consume_food_table_default02", new string[] { ItemConsumable.PSIItem.Title }) + (isIgnoreForbid == true ? JobSelectInfo.MSG_D_IGNORE_FORBID : string.Empty);
            }
            else if (ProgressState == PROGESSSTATE.GO_TO_TARGET)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_consume_food_table_default01", new string[] { ItemConsumable.PSIItem.Title }) + (isIgnoreForbid == true ? JobSelectInfo.MSG_D_IGNORE_FORBID : string.Empty);
            }
            else if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_consume_food_table_default00", new string[] { ItemConsumable.PSIItem.Title }) + (isIgnoreForbid == true ? JobSelectInfo.MSG_D_IGNORE_FORBID : string.Empty);
            }
        }
        else if (Type == TYPE.SUBSTANCE_STANDING)
        {
            if (ProgressState == PROGESSSTATE.CONSUME)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_consume_consume_default02", new string[] { ItemConsumable.PSIItem.Title }) + (isIgnoreForbid == true ? JobSelectInfo.MSG_D_IGNORE_FORBID : string.Empty);
            }
            else if (ProgressState == PROGESSSTATE.GO_TO_TARGET)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_consume_consume_default01", new string[] { ItemConsumable.PSIItem.Title }) + (isIgnoreForbid == true ? JobSelectInfo.MSG_D_IGNORE_FORBID : string.Empty);
            }
            else if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_consume_consume_default00", new string[] { ItemConsumable.PSIItem.Title }) + (isIgnoreForbid == true ? JobSelectInfo.MSG_D_IGNORE_FORBID : string.Empty);
            }
        }
        else if (Type == TYPE.SUPPLYBAG_STANDING)
        {
            if (ProgressState == PROGESSSTATE.CONSUME)
            {
                return LanguageManager.GetEntry("creature_doing_consume_supplybag_default01");
            }
            else if (ProgressState == PROGESSSTATE.GO_TO_TARGET)
            {
                return LanguageManager.GetEntry("creature_doing_consume_supplybag_default00");
            }
            else if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
            {
                // The supply bag has no item fetch, so ITEMCONTAINER_COLLECTOR only shows a dash.
                return "-";
            }
        }
        else if (Type == TYPE.DRINKING_STANDING)
        {
            if (ProgressState == PROGESSSTATE.CONSUME)
            {
                return LanguageManager.GetEntry("creature_doing_consume_drink_default01") + (isIgnoreForbid == true ? JobSelectInfo.MSG_D_IGNORE_FORBID : string.Empty);
            }
            else if (ProgressState == PROGESSSTATE.GO_TO_TARGET)
            {
                return LanguageManager.GetEntry("creature_doing_consume_drink_default00") + (isIgnoreForbid == true ? JobSelectInfo.MSG_D_IGNORE_FORBID : string.Empty);
            }
            else if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
            {
                return "-";
            }
        }
        else if (Type == TYPE.FEED_IMMOBILIZED)
        {
            if (ProgressState == PROGESSSTATE.CONSUME)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_feed_default02", new string[] { NpcToFeed.CreatureControlInfo.FirstName, ItemConsumable.PSIItem.Title });
            }
            else if (ProgressState == PROGESSSTATE.GO_TO_TARGET)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_feed_default01", new string[] { NpcToFeed.CreatureControlInfo.FirstName, ItemConsumable.PSIItem.Title });
            }
            else if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_feed_default00", new string[] { NpcToFeed.CreatureControlInfo.FirstName, ItemConsumable.PSIItem.Title });
            }
        }
        else if (Type == TYPE.EAT_CORPSE)
        {
            // The corpse's name comes from the creature referenced by the container's item unit.
            // Settings.UNKNOWN is used when that is not a creature.
            Creature creatureCorpse = ItemContainerCorpse.ItemSlot.ItemUnit.ReferencedObject as Creature;
            if (ProgressState == PROGESSSTATE.CONSUME)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_eatcorpse_default01", new string[] { creatureCorpse == null ? Settings.UNKNOWN : creatureCorpse.CreatureControlInfo.FirstName });
            }
            else if (ProgressState == PROGESSSTATE.GO_TO_TARGET)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_eatcorpse_default00", new string[] { creatureCorpse == null ? Settings.UNKNOWN : creatureCorpse.CreatureControlInfo.FirstName });
            }
            else if (ProgressState == PROGESSSTATE.WAIT)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_eatcorpse_default00", new string[] { creatureCorpse == null ? Settings.UNKNOWN : creatureCorpse.CreatureControlInfo.FirstName });
            }
            else if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
            {
                return "-";
            }
        }
        else if (Type == TYPE.ANIMAL_FOOD_DIRECT)
        {
            if (ProgressState == PROGESSSTATE.CONSUME)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_consume_food_default02", new string[] { ItemConsumable.PSIItem.Title }) + (isIgnoreForbid == true ? JobSelectInfo.MSG_D_IGNORE_FORBID : string.Empty);
            }
            else if (ProgressState == PROGESSSTATE.GO_TO_TARGET)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_consume_food_default01", new string[] { ItemConsumable.PSIItem.Title }) + (isIgnoreForbid == true ? JobSelectInfo.MSG_D_IGNORE_FORBID : string.Empty);
            }
            else if (ProgressState == PROGESSSTATE.WAIT)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_consume_food_default01", new string[] { ItemConsumable.PSIItem.Title }) + (isIgnoreForbid == true ? JobSelectInfo.MSG_D_IGNORE_FORBID : string.Empty);
            }
            else if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
            {
                return "-";
            }
        }
        else if (Type == TYPE.ANIMAL_FOOD_FEEDER)
        {
            if (ProgressState == PROGESSSTATE.CONSUME)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_eatatfeeder_default01", new string[] { ItemConsumable.PSIItem.Title });
            }
            else if (ProgressState == PROGESSSTATE.GO_TO_TARGET)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_eatatfeeder_default00", new string[] { ItemConsumable.PSIItem.Title, BuildComponent.ItemBuildComponent.PSIItem.Title });
            }
            else if (ProgressState == PROGESSSTATE.WAIT)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_eatatfeeder_default00", new string[] { ItemConsumable.PSIItem.Title, BuildComponent.ItemBuildComponent.PSIItem.Title });
            }
            else if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
            {
                return "-";
            }
        }
        else if (Type == TYPE.ANIMAL_CAGE)
        {
            if (ProgressState == PROGESSSTATE.CONSUME)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_eatatcage_default01", new string[] { ItemConsumable.PSIItem.Title });
            }
            else if (ProgressState == PROGESSSTATE.GO_TO_TARGET)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_eatatcage_default00", new string[] { BuildComponent.ItemBuildComponent.PSIItem.Title });
            }
            else if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
            {
                return "-";
            }
        }
        else if (Type == TYPE.ANIMAL_FOOD_TAME)
        {
            if (ProgressState == PROGESSSTATE.CONSUME)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_tame_animal01", new string[] { ItemConsumable.PSIItem.Title });
            }
            else if (ProgressState == PROGESSSTATE.GO_TO_TARGET || ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
            {
                return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_tame_animal00", new string[] { BuildComponent.ItemBuildComponent.PSIItem.Title});
            }

        }
        else if (Type == TYPE.ANIMAL_FOOD_GROUND)
        {
            if (ProgressState == PROGESSSTATE.CONSUME)
            {
                return LanguageManager.GetEntry("creature_doing_animal_food_ground_default02");
            }
            else if (ProgressState == PROGESSSTATE.GO_TO_TARGET)
            {
                return LanguageManager.GetEntry("creature_doing_animal_food_ground_default01");
            }
            else if (ProgressState == PROGESSSTATE.WAIT)
            {
                return LanguageManager.GetEntry("creature_doing_animal_food_ground_default00");
            }
            else if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
            {
                return LanguageManager.GetEntry("creature_doing_animal_food_ground_default00");
            }
        }
        // Reached for every pair not matched above, for example FINISHED for any type, WAIT for
        // the eating types, or WAIT for ANIMAL_CAGE.
        return base.GetDescriptionFromJob();
    }

    /// <summary>
    /// The server loop runs the base update first and then this job's state machine.
    /// </summary>
    public override void UpdateJobServer()
    {
        base.UpdateJobServer();
        UpdateServerTable();
    }

    /// <summary>
    /// The client loop stops when CheckClientInvalid reports the job invalid, so no visuals are
    /// updated on a broken job.
    /// </summary>
    public override void UpdateJobClient()
    {
        base.UpdateJobClient();
        if (CheckClientInvalid() == true)
        {
            return;
        }
        UpdateClientTable();
    }

    /// <summary>
    /// Server state machine. The phase checks are separate ifs rather than an else chain, so a job
    /// whose step becomes ready moves on within the same tick, for example from GO_TO_TARGET
    /// straight into its first CONSUME update.
    /// </summary>
    private void UpdateServerTable()
    {
        // Break-up checks run before any phase work. When one ends the job, the rest of the tick
        // is skipped.
        if (CheckJobBreakUpServer() == true)
        {
            return;
        }
        // Fetch phase: the collector walks the colonist to the containers. Only IS_READY moves on,
        // and any other non-invalid status leaves the phase unchanged for the next tick.
        if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
        {
            // Passes false only for ANIMAL_FOOD_TAME, whose food goes to the cage. Every other
            // fetching type passes true.
            bool isTransport = (Type != TYPE.ANIMAL_FOOD_TAME);
            JobBase.STATUS_PROGRESSSTATE status = UpdateNpcJobItemContainerCollectorServer(ItemContainerCollector, isTransport, GetUsedUnits());
            // IS_INVALID ends this tick at once. The helper that reported it is expected to have
            // handled the job.
            if (status == JobBase.STATUS_PROGRESSSTATE.IS_INVALID)
            {
                return;
            }
            else if (status == STATUS_PROGRESSSTATE.IS_READY)
            {
                ProgressState = PROGESSSTATE.GO_TO_TARGET;
            }
        }
        // Table meals use the build component's action to reach the seat. Every other type walks
        // to the terrain block from the NTS path.
        if (ProgressState == PROGESSSTATE.GO_TO_TARGET)
        {
            JobBase.STATUS_PROGRESSSTATE status;
            if (Type == TYPE.EAT_TABLE)
            {
                status = UpdateNpcJobBuildComponentNpcJobServer(BuildComponent, JobBase.BUILDCOMPONENT_ACTION_TYPE.DO);
            }
            else
            {
                status = UpdateNpcJobGoingToTerrainBlock();
            }
            if (status == JobBase.STATUS_PROGRESSSTATE.IS_INVALID)
            {
                return;
            }
            // Arrival: the progress controller is registered with the server's worker list under
            // the controller owner's ID. FinishJob removes it unless the job reached FINISHED.
            if (status == JobBase.STATUS_PROGRESSSTATE.IS_READY)
            {
                // Registration uses StatusControllerConsume's identity, so for feeding and taming
                // the patient's or animal's bar is the one registered.
                NpcAttributeManager.NTProgressControllerAddWorkerServer(StatusControllerConsume.GetNTIdentity().ID, StatusControllerConsume.NTProgressControllerConsume, NpcAttributeManager.NTP_OBJECTTYPE.CONSUME);
                if (CurrentNpc != null)
                {
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(StatusControllerConsume.NTProgressControllerConsume.GetProgressValue01());
                }
                if (Type == TYPE.EAT_TABLE)
                {
                    // Places the food prop on the table seat, using the path's end rotation.
                    // FinishJob calls the same method with false to remove it.
                    ItemFoodManager.TrySpawnFoodOnTable(CurrentNpc, BuildComponent, ItemConsumable, SlotIndex, TerrainPathNavigator.EndRotationY, true);
                }
                else if (Type == TYPE.SUBSTANCE_STANDING)
                {
                    ItemFoodManager.TrySpawnItemSubstance(CurrentNpc, ItemConsumable, true);
                }
                else if (Type == TYPE.EAT_CORPSE)
                {
                    TrySetAnimalAnimationState(true);
                    CurrentAnimal.AnimalEffectController.Play(AnimalEffectController.TYPE.EAT_COPRSE);
                }
                else if (Type == TYPE.SUPPLYBAG_STANDING)
                {
                    CurrentNpc.NpcEffectController.Play(((ItemColonist)CurrentNpc.ItemCreature).PSIToolEffectInfoSupplyBag, null);
                }
                else if (Type == TYPE.DRINKING_STANDING)
                {
                    CurrentNpc.NpcEffectController.Play(((ItemColonist)CurrentNpc.ItemCreature).PSIToolEffectInfoDrink, null);
                }
                else if (Type == TYPE.ANIMAL_FOOD_GROUND)
                {
                    TrySetAnimalAnimationState(true);
                }
                else if (Type == TYPE.ANIMAL_FOOD_FEEDER)
                {
                    TrySetAnimalAnimationState(true);
                }
                else if (Type == TYPE.ANIMAL_CAGE)
                {
                    TrySetAnimalAnimationState(true);
                }
                else if (Type == TYPE.ANIMAL_FOOD_TAME)
                {
                    TrySetAnimalAnimationState(true);
                    // Taming puts the food prop on the cage and switches the animal into its
                    // in-cage taming state. FinishJob reverses both only if the job got this far.
                    ItemFoodManager.TrySpawnFoodOnCage(CurrentNpc, BuildComponentAnimalCage, ItemConsumable, true);
                    AITameManager.TrySetAnimalInCageTameServer(CurrentNpc, BuildComponentAnimalCage, true);
                }
                else if (Type == TYPE.ANIMAL_FOOD_DIRECT)
                {
                    TrySetAnimalAnimationState(true);
                }
                // Every arrival branch ends here, so the consume update below runs in the same
                // tick.
                ProgressState = PROGESSSTATE.CONSUME;
            }
        }
        // Consumption advances the bar through the consumer's consume-speed attribute against game
        // time. The colonist work panel mirrors the fill.
        if (ProgressState == PROGESSSTATE.CONSUME)
        {
            if (CurrentNpc != null)
            {
                // The colonist branch wins when the job has both a colonist and an animal. Each
                // branch advances the shared StatusControllerConsume bar.
                CurrentNpc.NpcAttributeController.NpcAttributeSpeedConsume.UpdateProgressServer(StatusControllerConsume.NTProgressControllerConsume, NTTimeManager.NTTimeGame);
                CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(StatusControllerConsume.NTProgressControllerConsume.GetProgressValue01());
            }
            else if (CurrentAnimal != null)
            {
                CurrentAnimal.AnimalAttributeController.NpcAttributeSpeedConsume.UpdateProgressServer(StatusControllerConsume.NTProgressControllerConsume, NTTimeManager.NTTimeGame);
            }
            // While a corpse is eaten, each time the cooldown elapses both the corpse and the
            // eater get 0.2 more blood on their look controllers. A cooldown firing three times
            // gives each of them 0.6.
            if (Type == TYPE.EAT_CORPSE)
            {
                NTTimer.Update();
                // CheckWithReset restarts the cooldown each time it fires.
                if (NTTimer.CheckWithReset() == true)
                {
                    Creature corpseCreatureEaten = ItemContainerCorpse.ItemSlot.ItemUnit.ReferencedObject as Creature;
                    if (corpseCreatureEaten != null)
                    {
                        corpseCreatureEaten.LinkedCreatureLookController.AddValueToBloodController(0.2f);
                    }
                    if (CurrentCreature != null)
                    {
                        CurrentCreature.LinkedCreatureLookController.AddValueToBloodController(0.2f);
                    }
                }
            }
            // Once the bar is finished the item use is cleared, the effects for the type are
            // applied once, and the phase moves to FINISHED so they are not applied again.
            if (StatusControllerConsume.NTProgressControllerConsume.IsFinished() == true)
            {
                if (CurrentNpc != null)
                {
                    CurrentNpc.NpcItemUseController.Clear();
                }
                else if (CurrentAnimal != null)
                {
                }
                // The last argument in these consume calls is 1 when the job has no build
                // component and 0 when it has one. Only table, feeder, cage and tame jobs carry
                // one.
                if (Type == TYPE.EAT_CORPSE)
                {
                    Creature corpseCreatureEaten = ItemContainerCorpse.ItemSlot.ItemUnit.ReferencedObject as Creature;
                    if (corpseCreatureEaten != null)
                    {
                        // Corpse effects apply only if the corpse still references a creature. The
                        // eater's corpse settings supply both the value it gains and the value
                        // taken from the corpse.
                        StatusManager.NTSEConsumeControllerUpdateServer(StatusControllerConsume, null, true, false, true, CurrentCreature.LinkedCreatureStatusController.StatusCorpseController.ConsumeValue, BuildComponent == null ? (byte)1 : (byte)0);
                        StatusManager.NTMakeEatCorpseAction(corpseCreatureEaten, CurrentCreature, CurrentCreature.LinkedCreatureStatusController.StatusCorpseController.ConsumeValueEatan);
                        AITameManager.TryMakeEatCorpseActionServer(CurrentAnimal);
                    }
                }
                else if (Type == TYPE.SUPPLYBAG_STANDING)
                {
                    StatusManager.NTSEConsumeControllerUpdateServer(StatusControllerConsume, null, true, false, false, CurrentNpc.NpcItemUseController.SupplyBagController.ConsumeValueFood, BuildComponent == null ? (byte)1 : (byte)0);
                }
                else if (Type == TYPE.DRINKING_STANDING)
                {
                    StatusManager.NTSEConsumeControllerUpdateServer(StatusControllerConsume, null, false, true, false, CurrentNpc.NpcItemUseController.SupplyBagController.ConsumeValueDrink, BuildComponent == null ? (byte)1 : (byte)0);
                }
                else if (Type == TYPE.FEED_IMMOBILIZED)
                {
                    StatusManager.NTSEConsumeControllerUpdateServer(StatusControllerConsume, ItemConsumable, false, false, false, 0, BuildComponent == null ? (byte)1 : (byte)0);
                }
                else if (Type == TYPE.ANIMAL_FOOD_GROUND)
                {
                    StatusManager.NTSEConsumeControllerUpdateServer(StatusControllerConsume, null, true, false, true, ((ItemAnimal)CurrentCreature.ItemCreature).PSIAnimalFoodInfo.ConsumeValueGround, BuildComponent == null ? (byte)1 : (byte)0);
                }
                else if (Type == TYPE.ANIMAL_FOOD_FEEDER)
                {
                    // The feeder's consume value is computed from the animal and UnitsInUse. Then
                    // exactly UnitsInUse units of the consumable are removed from the feeder's
                    // first inventory slot before the effects and the feeder action are applied.
                    float consumeValueFeeder = AITameManager.CaluclateConsumeValueFeeder(CurrentCreature.ItemCreature as ItemAnimal, UnitsInUse);
                    BuildComponentFeeder buildComponentFeeder = BuildComponent as BuildComponentFeeder;
                    ItemUnitResource itemUnitResource = ItemUnitResource.NewItemUnitResource(ItemConsumable, UnitsInUse);
                    // NTRemoveItemServer takes the unit resource by ref, so the removal works on
                    // the resource built just above.
                    buildComponentFeeder.BCI.NTRemoveItemServer(0, ref itemUnitResource);
                    StatusManager.NTSEConsumeControllerUpdateServer(StatusControllerConsume, null, true, false, true, consumeValueFeeder, BuildComponent == null ? (byte)1 : (byte)0);
                    AITameManager.MakeAnimalFeederActionServer(CurrentAnimal, buildComponentFeeder, UnitsInUse, ItemConsumable);
                }
                else if (Type == TYPE.ANIMAL_CAGE)
                {
                }
                else if (Type == TYPE.ANIMAL_FOOD_TAME)
                {
                    BuildComponentAnimalCage buildComponentCage = BuildComponent as BuildComponentAnimalCage;
                    float consumeValueFeeder = AITameManager.CaluclateConsumeValueFeeder(buildComponentCage.ItemAnimalLure, UnitsInUse);
                    StatusManager.NTSEConsumeControllerUpdateServer(StatusControllerConsume, null, false, false, true, consumeValueFeeder, BuildComponent == null ? (byte)1 : (byte)0);
                    AITameManager.TryMakeAnimalFoodTameActionAnimalCageServer(buildComponentCage, CurrentNpc);
                    CurrentNpc.NpcItemUseController.Clear();
                }
                else if (Type == TYPE.ANIMAL_FOOD_DIRECT)
                {
                    // Value is the animal's feeder consume value times UnitsInUse. A value of 2.5
                    // with 3 units gives 7.5. Then the direct-feed action is logged, and the
                    // collector's containers are handed to the animal.
                    StatusManager.NTSEConsumeControllerUpdateServer(StatusControllerConsume, null, true, false, true, (((ItemAnimal)CurrentCreature.ItemCreature).PSIAnimalFoodInfo.ConsumeValueFeeder * UnitsInUse), BuildComponent == null ? (byte)1 : (byte)0);
                    AITameManager.MakeAnimalFoodDirectActionServer(CurrentAnimal, GetUsedUnits(), ItemConsumable);
                    ItemContainerManager.ItemContainerCollectorActionDirectServer(ItemContainerCollector, CurrentCreature);
                }
                else
                {
                    // Standing, table, substance and FORCE_DIRECT_EAT jobs apply the item's own
                    // consume effects, with 0 as the extra value.
                    StatusManager.NTSEConsumeControllerUpdateServer(StatusControllerConsume, ItemConsumable, false, false, false, 0, BuildComponent == null ? (byte)1 : (byte)0);
                }
                // From here the FINISHED block below runs in the same tick.
                ProgressState = PROGESSSTATE.FINISHED;
            }
        }
        // Finishing goes through NpcJobManager with the finished reason, which is what leads to
        // FinishJob. A colonist is finished only while alive, and an animal always.
        if (ProgressState == PROGESSSTATE.FINISHED)
        {
            if (CurrentNpc != null)
            {
                // A colonist that died during the job is not finished with the finished reason
                // here.
                if (CurrentNpc.NpcStatusController.IsAlive() == true)
                {
                    NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_FINISHED);
                }
            }
            else if (CurrentAnimal != null)
            {
                NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_FINISHED);
            }
        }
        else if (ProgressState == PROGESSSTATE.WAIT)
        {

        }
    }

    /// <summary>
    /// Server-only reasons to end the job early. It returns true after it has finished the job, and
    /// the caller then stops the tick.
    /// </summary>
    private bool CheckJobBreakUpServer()
    {
        if (Type == TYPE.EAT_TABLE || Type == TYPE.EAT_STANDING)
        {
            // Only eating from a table or standing checks the collector here. When
            // CheckServerAlreadyValid reports true, the job ends with the item-container-destroyed
            // reason.
            if (ItemContainerCollector != null && ItemContainerCollector.CheckServerAlreadyValid() == true)
            {
                NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_ITEMCONTAINER_DESTROYED);
                return true;
            }
        }
        if (Type == TYPE.EAT_CORPSE)
        {

        }
        else if (Type == TYPE.FEED_IMMOBILIZED)
        {
            // A feeding job ends when the patient is gone, no longer immobilized, out of bed or no
            // longer hungry, with one finish reason for each of the first three. The hungry check
            // reuses the not-in-bed reason.
            if (NpcToFeed == null)
            {
                NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_OBJECTNULL);
                return true;
            }
            else
            {
                if (NpcToFeed.NpcStatusController.IsImmobilized() == false)
                {
                    NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_ISNOTIMMOBOLIZED);
                    return true;
                }
                if (NpcToFeed.NpcStatusController.BedNpcSlotCurrent == null)
                {
                    NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_MEDICATE_NOT_IN_BED);
                    return true;
                }
                if (NpcToFeed.NpcStatusController.StatusFoodController.IsHungryImmobilized() == false)
                {
                    NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_MEDICATE_NOT_IN_BED);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Client mirror of the server state machine. It advances the same phases for local visuals,
    /// the panel and the progress display, but it never applies consume effects or finishes the
    /// job; that comes from the server.
    /// </summary>
    private void UpdateClientTable()
    {
        // Same fetch step as on the server, using the client variant of the collector update.
        if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
        {
            bool isTransport = (Type != TYPE.ANIMAL_FOOD_TAME);
            JobBase.STATUS_PROGRESSSTATE status = UpdateNpcJobItemContainerCollectorClient(ItemContainerCollector, isTransport, GetUsedUnits());
            if (status == JobBase.STATUS_PROGRESSSTATE.IS_INVALID)
            {
                return;
            }
            else if (status == STATUS_PROGRESSSTATE.IS_READY)
            {
                ProgressState = PROGESSSTATE.GO_TO_TARGET;
            }
        }
        if (ProgressState == PROGESSSTATE.GO_TO_TARGET)
        {
            JobBase.STATUS_PROGRESSSTATE status;
            if (Type == TYPE.EAT_TABLE)
            {
                status = UpdateNpcJobBuildComponentNpcJobClient(BuildComponent, JobBase.BUILDCOMPONENT_ACTION_TYPE.DO);
            }
            else
            {
                status = UpdateNpcJobGoingToTerrainBlock();
            }
            if (status == JobBase.STATUS_PROGRESSSTATE.IS_INVALID)
            {
                return;
            }
            // On arrival the client plays the same per-type visuals as the server but registers no
            // progress worker. For ANIMAL_FOOD_TAME it only sets the animation, without the cage
            // food prop or the taming state.
            if (status == JobBase.STATUS_PROGRESSSTATE.IS_READY)
            {
                if (CurrentNpc != null)
                {
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(StatusControllerConsume.NTProgressControllerConsume.GetProgressValue01());
                }
                else if (CurrentAnimal != null)
                {

                }
                if (Type == TYPE.EAT_CORPSE)
                {
                    CurrentAnimal.AnimalEffectController.Play(AnimalEffectController.TYPE.EAT_COPRSE);
                    TrySetAnimalAnimationState(true);
                }
                else if (Type == TYPE.EAT_TABLE)
                {
                    ItemFoodManager.TrySpawnFoodOnTable(CurrentNpc, BuildComponent, ItemConsumable, SlotIndex, TerrainPathNavigator.EndRotationY, true);
                }
                else if (Type == TYPE.SUBSTANCE_STANDING)
                {
                    ItemFoodManager.TrySpawnItemSubstance(CurrentNpc, ItemConsumable, true);
                }
                else if (Type == TYPE.SUPPLYBAG_STANDING)
                {
                    CurrentNpc.NpcEffectController.Play(((ItemColonist)CurrentNpc.ItemCreature).PSIToolEffectInfoSupplyBag, null);
                }
                else if (Type == TYPE.DRINKING_STANDING)
                {
                    CurrentNpc.NpcEffectController.Play(((ItemColonist)CurrentNpc.ItemCreature).PSIToolEffectInfoDrink, null);
                }
                else if (Type == TYPE.ANIMAL_FOOD_GROUND)
                {
                    TrySetAnimalAnimationState(true);
                }
                else if (Type == TYPE.ANIMAL_FOOD_FEEDER)
                {
                    TrySetAnimalAnimationState(true);
                }
                else if (Type == TYPE.ANIMAL_CAGE)
                {
                    TrySetAnimalAnimationState(true);
                }
                else if (Type == TYPE.ANIMAL_FOOD_TAME)
                {
                    TrySetAnimalAnimationState(true);
                }
                else if (Type == TYPE.ANIMAL_FOOD_DIRECT)
                {
                    TrySetAnimalAnimationState(true);
                }
                ProgressState = PROGESSSTATE.CONSUME;
            }
        }
        // Client progress runs through UpdateProgressClient against game time. There is no
        // completion check, so the client stays in CONSUME until the server ends the job.
        if (ProgressState == PROGESSSTATE.CONSUME)
        {
            if (CurrentNpc != null)
            {
                CurrentNpc.NpcAttributeController.NpcAttributeSpeedConsume.UpdateProgressClient(StatusControllerConsume.NTProgressControllerConsume, NTTimeManager.NTTimeGame);
                CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(StatusControllerConsume.NTProgressControllerConsume.GetProgressValue01());
            }
            else if (CurrentAnimal != null)
            {
                CurrentAnimal.AnimalAttributeController.NpcAttributeSpeedConsume.UpdateProgressClient(StatusControllerConsume.NTProgressControllerConsume, NTTimeManager.NTTimeGame);
            }
            if (Type == TYPE.EAT_CORPSE)
            {
                NTTimer.Update();
                if (NTTimer.CheckWithReset() == true)
                {
                    Creature corpseCreatureEaten = ItemContainerCorpse.ItemSlot.ItemUnit.ReferencedObject as Creature;
                    if (corpseCreatureEaten != null)
                    {
                        corpseCreatureEaten.LinkedCreatureLookController.AddValueToBloodController(0.2f);
                    }
                    if (CurrentCreature != null)
                    {
                        CurrentCreature.LinkedCreatureLookController.AddValueToBloodController(0.2f);
                    }
                }
            }
        }
        // FINISHED and WAIT need no client work. WAIT is left to the jump handlers.
        if (ProgressState == PROGESSSTATE.FINISHED)
        {
        }
        else if (ProgressState == PROGESSSTATE.WAIT)
        {

        }
    }

    /// <summary>
    /// For feeder and table jobs, a destroyed build component marks the client job invalid. The
    /// base result is then returned, so the base rules still apply.
    /// </summary>
    protected override bool CheckClientInvalid()
    {
        if (IsClientInvalid == true)
        {
            return true;
        }
        else if (Type == TYPE.ANIMAL_FOOD_FEEDER || Type == TYPE.EAT_TABLE)
        {
            // Only feeder and table jobs check their build component here. Cage and tame jobs rely
            // on the server check.
            if (BMF.IsBCDestroyed(BuildComponent) == true)
            {
                SetIsClientInvalid();
            }
        }
        return base.CheckClientInvalid();
    }

    /// <summary>
    /// Turns the animal's eating animation on or off. It does nothing for colonists. The food flag
    /// is always set, and the eat clip index is chosen per type: grass for grazing, ground for
    /// corpse and direct feeding, feeder for feeder and cage.
    /// </summary>
    private void TrySetAnimalAnimationState(bool value)
    {
        if (CurrentAnimal != null)
        {
            // Other types, such as ANIMAL_FOOD_TAME, only toggle the food flag without choosing an
            // eat index.
            CurrentAnimal.AnimalAnimationContoller.SetFood(0, value);
            if (Type == TYPE.ANIMAL_FOOD_GROUND)
            {
                CurrentAnimal.AnimalAnimationContoller.SetEatIndex(((ItemAnimal)CurrentAnimal.ItemCreature).PSIAnimalAnimationInfo.IndexEatGrass, value);
            }
            else if (Type == TYPE.EAT_CORPSE)
            {
                CurrentAnimal.AnimalAnimationContoller.SetEatIndex(((ItemAnimal)CurrentAnimal.ItemCreature).PSIAnimalAnimationInfo.IndexEatGround, value);
            }
            else if (Type == TYPE.ANIMAL_FOOD_DIRECT)
            {
                CurrentAnimal.AnimalAnimationContoller.SetEatIndex(((ItemAnimal)CurrentAnimal.ItemCreature).PSIAnimalAnimationInfo.IndexEatGround, value);
            }
            else if (Type == TYPE.ANIMAL_FOOD_FEEDER)
            {
                CurrentAnimal.AnimalAnimationContoller.SetEatIndex(((ItemAnimal)CurrentAnimal.ItemCreature).PSIAnimalAnimationInfo.IndexEatFeeder, value);
            }
            else if (Type == TYPE.ANIMAL_CAGE)
            {
                CurrentAnimal.AnimalAnimationContoller.SetEatIndex(((ItemAnimal)CurrentAnimal.ItemCreature).PSIAnimalAnimationInfo.IndexEatFeeder, value);
            }
        }
    }

    /// <summary>
    /// Server check for a job that can no longer continue. It returns the finish reason to use, or
    /// null while the job is still valid.
    /// </summary>
    public override JobFinishReason CheckIfJobAlreadyValidServer()
    {
        if (ItemContainerCollector != null && ItemContainerCollector.CheckServerAlreadyValid() == true)
        {
            return JOB_FINISHREASON_ITEMCONTAINER_DESTROYED;
        }
        if (Type == TYPE.EAT_TABLE && BMF.IsBCDestroyed(BuildComponent) == true)
        {
            return JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED;
        }
        else if (Type == TYPE.ANIMAL_FOOD_FEEDER && BMF.IsBCDestroyed(BuildComponent) == true)
        {
            return JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED;
        }
        else if (Type == TYPE.ANIMAL_CAGE && BMF.IsBCDestroyed(BuildComponent) == true)
        {
            return JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED;
        }
        else if (Type == TYPE.ANIMAL_FOOD_TAME && BMF.IsBCDestroyed(BuildComponent) == true)
        {
            return JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED;
        }
        // null means no reason was found and the job keeps running.
        return null;
    }

    /// <summary>
    /// Tears the job down after the base finish: the colonist's panel and held item, the progress
    /// worker, the combat flag, and then per type the locks, animations, props and lure state taken
    /// earlier. The food want timer is reset on every branch.
    /// </summary>
    public override void FinishJob(JobFinishReason npcJobFinishReason, JobBase nextJob)
    {
        // The base finish runs before any of this job's locks or props are released.
        base.FinishJob(npcJobFinishReason, nextJob);
        if (CurrentNpc != null)
        {
            CurrentNpc.UIIconWorkProgressPanelScript.ReInitFalse();
            CurrentNpc.NpcItemUseController.DropDownItemContainer();
        }
        CreatureStatusController statusController = Creature.TryGetStatusControllerOfCreature(CurrentCreature);
        // The progress worker is removed only for jobs ended before FINISHED and only on the
        // server. A finished job skips the removal.
        if (ProgressState != PROGESSSTATE.FINISHED && NTSettings.IsServer() == true)
        {
            NpcAttributeManager.NTProgressControllerRemoveWorkerServer(StatusControllerConsume.GetNTIdentity().ID, StatusControllerConsume.NTProgressControllerConsume, NpcAttributeManager.NTP_OBJECTTYPE.CONSUME);
        }
        // Mirrors ReInit, which set the unarmed-in-combat state under the same condition.
        if (CurrentNpc != null && CheckType == CHECK_TYPE.FROM_COMBAT)
        {
            CurrentNpc.CreatureCombatController.SetIsUnArmedInCombatState(false);
        }
        // Each branch releases what ReInit or Load took for that type. Adding a type needs a
        // matching branch here, or it falls into the final else.
        if (Type == TYPE.ANIMAL_FOOD_DIRECT)
        {
            TrySetAnimalAnimationState(false);
            ItemContainerCollector.SetMultiLockedNT(CurrentCreature, false, CurrentCreature.NTIdentity.OwnerID, GetUsedUnits());
            statusController.StatusWantController.ResetFoodTimeFromJobEnd();
        }
        else if (Type == TYPE.ANIMAL_FOOD_GROUND)
        {
            TrySetAnimalAnimationState(false);
            statusController.StatusWantController.ResetFoodTimeFromJobEnd();
        }
        else if (Type == TYPE.ANIMAL_FOOD_FEEDER)
        {
            TrySetAnimalAnimationState(false);
            statusController.StatusWantController.ResetFoodTimeFromJobEnd();
            TryLockSlot(false);
            CurrentAnimal.AnimalAttributeController.NpcAttributeSpeedConsume.Clear();
        }
        else if (Type == TYPE.ANIMAL_CAGE)
        {
            TrySetAnimalAnimationState(false);
            statusController.StatusWantController.ResetFoodTimeFromJobEnd();
            TryLockSlot(false);
            CurrentCreature.LinkedCreatureStatusController.SetLured(false);
        }
        else if (Type == TYPE.ANIMAL_FOOD_TAME)
        {
            ItemContainerCollector.SetLockedNT(CurrentNpc, false, CurrentNpc.NTIdentity.OwnerID);
            TryLockSlot(false);
            statusController.StatusWantController.ResetFoodTimeFromJobEnd();
            // The cage food prop and taming state are only removed if the arrival step that
            // created them ran, that is, in CONSUME or FINISHED.
            if (ProgressState == PROGESSSTATE.CONSUME || ProgressState == PROGESSSTATE.FINISHED)
            {
                ItemFoodManager.TrySpawnFoodOnCage(CurrentNpc, BuildComponentAnimalCage, ItemConsumable, false);
                AITameManager.TrySetAnimalInCageTameServer(CurrentNpc, BuildComponentAnimalCage, false);
            }
        }
        else if (Type == TYPE.EAT_CORPSE)
        {
            TryLockCreatureCorpse(false);
            TrySetAnimalAnimationState(false);
            CurrentAnimal.AnimalEffectController.Stop();
            statusController.StatusWantController.ResetFoodTimeFromJobEnd();
        }
        else if (Type == TYPE.SUPPLYBAG_STANDING || Type == TYPE.DRINKING_STANDING)
        {
            CurrentNpc.NpcEffectController.Stop();
            statusController.StatusWantController.ResetFoodTimeFromJobEnd();
        }
        else
        {
            // Final branch for EAT_STANDING, EAT_TABLE, SUBSTANCE_STANDING, FEED_IMMOBILIZED and
            // FORCE_DIRECT_EAT. It releases the patient lock if any, the container units and the
            // table seat, and removes both possible food props. A prop that was never spawned is
            // still passed to the Try methods.
            if (NpcToFeed != null)
            {
                NpcToFeed.NpcStatusController.TProgressLockMedicate.SetLockedNT(CurrentCreature, false, CurrentCreature.NTIdentity.OwnerID);
            }
            // Releases the same unit count that ReInit or Load locked, using GetUsedUnits.
            ItemContainerCollector.SetMultiLockedNT(CurrentNpc, false, CurrentNpc.NTIdentity.OwnerID, GetUsedUnits());
            TryLockSlot(false);
            ItemFoodManager.TrySpawnFoodOnTable(CurrentNpc, BuildComponent, ItemConsumable, SlotIndex, TerrainPathNavigator.EndRotationY, false);
            ItemFoodManager.TrySpawnItemSubstance(CurrentNpc, ItemConsumable, false);
            statusController.StatusWantController.ResetFoodTimeFromJobEnd();
        }
    }

    /// <summary>
    /// Builds and installs a job from a network init. The creature's current job is cleared first
    /// with the transmitted last finish reason, so its teardown runs before the new job takes its
    /// locks.
    /// </summary>
    public static CreatureJobConsume CreateFromNTS(NTS_CreatureJobConsumeInit nts)
    {
        Creature npc = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        CreatureJobController npcJobController = Creature.TryGetCreatureJobController(npc);
        // A null job plus a finish reason ends whatever job the creature had.
        npcJobController.SetNewNpcJob(null, JobBase.GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));
        CreatureJobConsume npcJobEquip = new CreatureJobConsume();
        npcJobEquip.ReInit(npc, nts);
        npcJobController.SetNewNpcJob(npcJobEquip, null);
        return npcJobEquip;
    }

    /// <summary>
    /// For a static creature given a player command, feeder, direct-feed and corpse jobs are
    /// replaced by a server jump to the consume spot. It returns true when it started such a jump,
    /// so the caller does not create a normal job.
    /// </summary>
    public static bool CheckIfStaticCommand(NTS_CreatureJobConsumeInit nts, bool isPlayerCommand)
    {
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        CreatureStaticPositionController creatureStaticPositionController = Creature.TryGetStaticPositionControllerOfCreature(creature);
        TYPE type = (TYPE)nts.Type;
        if (creature == null || creatureStaticPositionController == null)
        {
            return false;
        }
        // Non-static creatures and AI-issued jobs always take the normal path.
        if (creature.IsStatic() == false || isPlayerCommand == false)
        {
            return false;
        }
        // Each handled type passes its target object, the units, the slot, the path's target
        // block, a matching static-position type and the end rotation to
        // NTJumpToPositionConsumeServer. Other types fall through to false.
        if (type == TYPE.ANIMAL_FOOD_FEEDER)
        {
            creatureStaticPositionController.NTJumpToPositionConsumeServer(NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent),
                nts.UnitsInUse,
                nts.SlotIndex,
                NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
                CreatureStaticPositionController.TYPE.ANIMAL_FEEDER,
                TYPE.ANIMAL_FOOD_FEEDER,
                10f,
                nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
            return true;
        }
        else if (type == TYPE.ANIMAL_FOOD_DIRECT)
        {
            creatureStaticPositionController.NTJumpToPositionConsumeServer(NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTS_ItemContainerCollector.NTIdentidyIDs[0]),
                nts.UnitsInUse,
                nts.SlotIndex,
                NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
                CreatureStaticPositionController.TYPE.ANIMAL_FEED_DIRECT,
                TYPE.ANIMAL_FOOD_DIRECT,
                10f,
                nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
            return true;
        }
        else if (type == TYPE.EAT_CORPSE)
        {
            creatureStaticPositionController.NTJumpToPositionConsumeServer(NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTIdentityIDBuildComponent),
                nts.UnitsInUse,
                nts.SlotIndex,
                NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
                CreatureStaticPositionController.TYPE.EAT_CORPSE,
                TYPE.EAT_CORPSE,
                10f,
                nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks a job request on the server and rewrites nts in place with a struct rebuilt from
    /// server-side objects. Only the fields each builder copies survive. It returns false on any
    /// failed check; some checks also set invalid through ref.
    /// </summary>
    public static bool CheckNTSValidServer(ref NTS_CreatureJobConsumeInit nts, ref JVF.INVALID invalid, int ownerID)
    {
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);
        Npc otherCreature = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDBuildComponent);
        ItemContainer itemContainerCorpse = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTIdentityIDBuildComponent);
        Npc npc = creature as Npc;
        TerrainBlock terrainBlockTarget = NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit);
        CHECK_TYPE checkType = (CHECK_TYPE)nts.CheckType;
        TYPE type = (TYPE)nts.Type;
        JOB_TYPE jobType = (JOB_TYPE)nts.JobType;
        AITameManager.TRUST_ACTION_TYPE trustActionType = (AITameManager.TRUST_ACTION_TYPE)nts.TrustActionType;

        // The static-position check comes first, before the general creature checks.
        if (JVF.CheckStaticValid(creature, terrainBlockTarget) == false)
        {
            return false;
        }
        // FROM_COMBAT requests use the general validator that ignores combat. All others use the
        // normal one.
        if (checkType == CHECK_TYPE.NORMAL)
        {
            if (JVF.CheckCreatureGeneralValid(creature, ownerID, nts.GetType(), ref invalid) == false)
            {
                return false;
            }
        }
        else
        {
            if (JVF.CheckCreatureGeneralValidIgnoreCombat(creature, ownerID, nts.GetType(), ref invalid) == false)
            {
                return false;
            }
        }
        // Static creatures get the static path check, except for grazing, which always uses the
        // normal path check.
        if (creature.IsStatic() == true && type != TYPE.ANIMAL_FOOD_GROUND)
        {
            if (JVF.CheckNTSPathNavigatorStaticInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, Creature.TryGetMoveControllerOfCreature(creature).TPNL, ref invalid) == false)
            {
                return false;
            }
        }
        else
        {
            if (JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, Creature.TryGetMoveControllerOfCreature(creature).TPNL, ref invalid) == false)
            {
                return false;
            }
        }
        // The ID in NTIdentityIDBuildComponent was resolved above as a build component, a colonist
        // and an item container. Each branch reads the one its type needs.
        if (type == TYPE.EAT_CORPSE)
        {
            if (itemContainerCorpse == null)
            {
                return false;
            }
            Creature corpseCreature = itemContainerCorpse.ItemSlot.ItemUnit.ReferencedObject as Creature;
            if (corpseCreature == null)
            {
                return false;
            }
            if (corpseCreature.LinkedCreatureStatusController.IsDead() == false)
            {
                return false;
            }
            if (itemContainerCorpse == null || itemContainerCorpse.IsLocked() == true)
            {
                return false;
            }
            if (jobType == JOB_TYPE.ANIMALCOMMAND)
            {
                AITameManager.AnimalCommandInfoStruct animalCommandInfoStruct = AITameManager.CheckAnimalCommandInfo(creature as Animal, trustActionType, creature.NTIdentity.OwnerID, itemContainerCorpse.TerrainBlock);
                if (animalCommandInfoStruct.AnimalCommandInvalid != AITameManager.ANIMAL_COMMAND_INVALID.VALID)
                {
                    return false;
                }
                if (animalCommandInfoStruct.NpcTrustAction.IsAllowedEatDecompisongCorspe == false && corpseCreature.LinkedCreatureStatusController.IsDecomposing() == true)
                {
                    return false;
                }
                if (animalCommandInfoStruct.NpcTrustAction.CorpsesTypesAllowedToEat.Contains(corpseCreature.ItemCreature.PSIButcher.ButcherType) == false)
                {
                    return false;
                }
                // Elapsed time is game time minus the eater's last corpse meal, divided by 1000.
                // For example, 65000 and 5000 give 60, which is rejected when the trust action
                // asks for 90.
                float timeElapsedEat = (NTTimeManager.NTTimeGame - creature.LinkedCreatureStatusController.StatusCorpseController.TimeStampLastConsumed) / 1000f;
                if (timeElapsedEat < animalCommandInfoStruct.NpcTrustAction.TimeWaitEatCorpse)
                {
                    return false;
                }

            }
            // The rebuilt struct carries no collector, and the path is rebuilt from the requested
            // target block and end rotation.
            nts = CreateNTSEatCorpse(creature, null, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), itemContainerCorpse, type, checkType, jobType, trustActionType, nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        }
        else if (type == TYPE.ANIMAL_FOOD_DIRECT)
        {
            // Direct feeding checks the requested containers for consumables that cover UnitsInUse
            // before rebuilding the struct.
            if (JVF.CheckNTSItemContainerCollectorValidConsumable(creature, nts.NTS_ItemContainerCollector, ref invalid, true, nts.UnitsInUse) == false)
            {
                return false;
            }
            nts = CreateNTSAnimalFoodDirect(creature, new ItemContainerCollector(nts.NTS_ItemContainerCollector), nts.UnitsInUse, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), type, checkType, nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        }
        else if (type == TYPE.ANIMAL_FOOD_GROUND)
        {
            nts = CreateNTS(creature, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), type, checkType);
        }
        else if (type == TYPE.ANIMAL_FOOD_FEEDER)
        {
            BuildComponentFeeder feeder = buildComponent as BuildComponentFeeder;
            if (JVF.CheckBuildComponentValid(creature, buildComponent, ref invalid) == false)
            {
                return false;
            }
            // Food left is counted across the feeder's slots through
            // GetFoodUnitsLeftWithOtherSlots, and the request must fit within it.
            ItemUnitResource itemUnitResource = feeder.GetFoodUnitsLeftWithOtherSlots();
            if (itemUnitResource.IsNullOrZero() == true)
            {
                return false;
            }
            // For example, with 4 units left a request for 5 is rejected and a request for 4 is
            // accepted.
            if (itemUnitResource.Count < nts.UnitsInUse)
            {
                return false;
            }
            // The requested slot is resolved through GetValidFeederSlot, and a slot another animal
            // has locked is rejected.
            FeederSlot feederSlotValid = feeder.GetValidFeederSlot(nts.SlotIndex);
            if (feederSlotValid.TProgressLock.IsLocked() == true)
            {
                return false;
            }
            nts = CreateNTSFeeder(creature, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), buildComponent, nts.SlotIndex, nts.UnitsInUse, type, checkType, nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        }
        else if (type == TYPE.ANIMAL_FOOD_TAME)
        {
            BuildComponentAnimalCage buildComponentCage = buildComponent as BuildComponentAnimalCage;
            if (buildComponentCage == null)
            {
                return false;
            }
            if (JVF.CheckBuildComponentValid(creature, buildComponent, ref invalid) == false)
            {
                return false;
            }
            if (JVF.CheckBuildComponentBCMValid(buildComponentCage, ref invalid) == false)
            {
                return false;
            }
            if (buildComponent.BCM.IsForbid())
            {
                return false;
            }
            if (!JVF.CheckNTSItemContainerCollectorValidConsumable(creature, nts.NTS_ItemContainerCollector, ref invalid, true))
            {
                return false;
            }
            nts = CreateNTS(creature, new ItemContainerCollector(nts.NTS_ItemContainerCollector), NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), buildComponent, nts.SlotIndex, type, checkType, nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        }
        else if (type == TYPE.ANIMAL_CAGE)
        {
            BuildComponentAnimalCage buildComponentCage = buildComponent as BuildComponentAnimalCage;
            if (buildComponentCage == null)
            {
                return false;
            }
            // Cage feeding reads the food from the cage's first inventory slot. It must be
            // non-empty, hold at least the requested units, and the feed slot must be unlocked.
            ItemUnitResource itemUnitResource = buildComponentCage.BCI.BCItemSlots[0].ItemUnit;
            if (itemUnitResource.IsNullOrZero() == true)
            {
                return false;
            }
            if (itemUnitResource.Count < nts.UnitsInUse)
            {
                return false;
            }
            if (buildComponentCage.IsFeedSlotLocked() == true)
            {
                return false;
            }
            nts = CreateNTSFeeder(creature, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), buildComponent, nts.SlotIndex, nts.UnitsInUse, type, checkType, nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        }
        else if (type == TYPE.SUPPLYBAG_STANDING || type == TYPE.DRINKING_STANDING)
        {
            nts = CreateNTS(creature, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), type, checkType);
        }
        else
        {
            // The remaining types read the first requested container, so the struct must list at
            // least one container ID.
            ItemContainer itemContainer = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTS_ItemContainerCollector.NTIdentidyIDs[0]);
            // Colonists call the consumable check with false as the last flag, and other creatures
            // with true.
            if (npc != null)
            {
                if (JVF.CheckNTSItemContainerCollectorValidConsumable(creature, nts.NTS_ItemContainerCollector, ref invalid, false) == false)
                {
                    return false;
                }
            }
            else
            {
                if (JVF.CheckNTSItemContainerCollectorValidConsumable(creature, nts.NTS_ItemContainerCollector, ref invalid, true) == false)
                {
                    return false;
                }
            }
            // The first container must hold a consumable. A substance also passes, since the
            // standing search treats it as an ItemConsumable.
            Item item = itemContainer.ItemSlot.ItemUnit.Item;
            if (!(item is ItemConsumable))
            {
                return false;
            }
            if (type == TYPE.EAT_TABLE)
            {
                if (JVF.CheckBuildComponentTableValid(creature, buildComponent, nts.SlotIndex, ref invalid) == false)
                {
                    return false;
                }
                if (JVF.CheckBuildComponentBCMBurnControllerValid(buildComponent, ref invalid) == false)
                {
                    return false;
                }
                nts = CreateNTS(creature, new ItemContainerCollector(nts.NTS_ItemContainerCollector), NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), buildComponent, nts.SlotIndex, type, checkType, nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
            }
            else if (type == TYPE.FEED_IMMOBILIZED)
            {
                if (otherCreature == null)
                {
                    return false;
                }
                if (npc == null)
                {
                    return false;
                }
                if (AIPlayerManager.IsAIPlayerConnectionHostile(creature.NTIdentity.OwnerID, otherCreature.NTIdentity.OwnerID) == true)
                {
                    return false;
                }
                if (otherCreature.NpcStatusController.IsImmobilized() == false)
                {
                    return false;
                }
                if (otherCreature.NpcStatusController.BedNpcSlotCurrent == null)
                {
                    return false;
                }
                if (otherCreature.NpcStatusController.StatusFoodController.IsHungryImmobilized() == false)
                {
                    return false;
                }
                // Of all these checks only a patient already locked by another feeder reports a
                // specific reason, LOCKED.
                if (otherCreature.NpcStatusController.TProgressLockMedicate.IsLocked() == true)
                {
                    invalid = JVF.INVALID.LOCKED;
                    return false;
                }
                nts = CreateNTS(creature, new ItemContainerCollector(nts.NTS_ItemContainerCollector), NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), otherCreature, type, checkType, jobType, nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
            }
            else
            {
                nts = CreateNTS(creature, new ItemContainerCollector(nts.NTS_ItemContainerCollector), NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), type, checkType);
            }
        }
        return true;
    }

    /// <summary>
    /// Shared result buffer for SearchCreatureJobFeeder. Each call clears it, so a returned list is
    /// only good until the next call.
    /// </summary>
    private static List<JobSelectInfo> jobSelectInfos = new List<JobSelectInfo>();

    /// <summary>
    /// Picks a meal for a colonist in priority order: the supply bag if it holds food, then food of
    /// AI players a quest allows, then prison food for prisoners or the colonist's own sorted food.
    /// The first valid result wins, otherwise the result is Null.
    /// </summary>
    public static JobSelectInfo SearchNpcJobServer(Npc npc)
    {
        JobSelectInfo jobSelectInfoFinal;
        // Supply bag food is tried first, but only with a non-zero food count.
        if (npc.NpcItemUseController.SupplyBagController.UnitsFood != 0)
        {
            jobSelectInfoFinal = SearchNpcJobSupplyBag(npc);
            if (jobSelectInfoFinal.IsValid == true)
            {
                return jobSelectInfoFinal;
            }
        }
        // A null list means no quest grants access to other owners' food, and that tier is
        // skipped.
        List<int> listAllowedAIPlayerIDs = AIQuestManager.IsNpcConsumeFoodAllowed(npc);
        if (listAllowedAIPlayerIDs != null)
        {
            foreach (int aiPlayerIDFood in listAllowedAIPlayerIDs)
            {
                List<ItemFood> itemFoods = ItemFoodManager.CreateSortedFoodItemListOfOwner(npc, aiPlayerIDFood);
                foreach (ItemResource itemResource in itemFoods)
                {
                    jobSelectInfoFinal = SearchNpcJobServerSpecial(npc, itemResource, false, aiPlayerIDFood);
                    if (jobSelectInfoFinal.IsValid == true)
                    {
                        return jobSelectInfoFinal;
                    }
                }
            }
        }
        // Imprisoned colonists search only the food their captor provides, under the captor's
        // owner ID, with forbidden flags ignored.
        if (npc.NpcPrisonerController.IsNpcImprisoned() == true)
        {
            List<ItemFood> itemFoodsPrisoner = ItemFoodManager.CreateSortedFoodItemListPrisoner(npc, npc.NpcPrisonerController.GetAIPlayerOwnerPrisonerID());
            foreach (ItemResource itemResource in itemFoodsPrisoner)
            {
                jobSelectInfoFinal = SearchNpcJobServerSpecial(npc, itemResource, true, npc.NpcPrisonerController.GetAIPlayerOwnerPrisonerID());
                if (jobSelectInfoFinal.IsValid == true)
                {
                    return jobSelectInfoFinal;
                }
            }
        }
        else
        {
            List<ItemFood> itemFoods = ItemFoodManager.CreateSortedFoodItemList(npc);
            foreach (ItemResource itemResource in itemFoods)
            {
                // Own food ignores forbid flags only while the food status reports the
                // ignore-forbid level of hunger.
                jobSelectInfoFinal = SearchNpcJobServer(npc, itemResource, npc.NpcStatusController.StatusFoodController.IsHungryIgnoreForbid());
                if (jobSelectInfoFinal.IsValid == true)
                {
                    return jobSelectInfoFinal;
                }
            }
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Supply bag meal: the colonist eats on a block found within range 4 of where it stands. Null
    /// if no block is found.
    /// </summary>
    private static JobSelectInfo SearchNpcJobSupplyBag(Npc npc)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(JobInfoSupplyBag);
        // Range 4 here means the same nearby search used for the drinking and standing jobs.
        TerrainBlock terrainBlock = AIPathManager.SearchNewTargetTerrainPath(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, 4);
        if (terrainBlock == null)
        {
            return JobSelectInfo.Null();
        }
        jobSelectInfo.NTS = CreateNTS(npc, terrainBlock, TYPE.SUPPLYBAG_STANDING, CHECK_TYPE.NORMAL);
        return jobSelectInfo.RetValid();
    }

    /// <summary>
    /// Drinking from the supply bag needs at least one drink unit, then uses the same range-4 spot
    /// search.
    /// </summary>
    public static JobSelectInfo SearchNpcJobDrinking(Npc npc)
    {
        if (npc.NpcItemUseController.SupplyBagController.UnitsDrink <= 0)
        {
            return JobSelectInfo.Null();
        }
        JobSelectInfo jobSelectInfo = new JobSelectInfo(JobInfoDrink);
        TerrainBlock terrainBlock = AIPathManager.SearchNewTargetTerrainPath(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, 4);
        if (terrainBlock == null)
        {
            return JobSelectInfo.Null();
        }
        jobSelectInfo.NTS = CreateNTS(npc, terrainBlock, TYPE.DRINKING_STANDING, CHECK_TYPE.NORMAL);
        return jobSelectInfo.RetValid();
    }

    /// <summary>
    /// Grazing job for an animal. A range of 0 makes the animal graze on the start block itself.
    /// Any other range searches for a block within that range. The check type follows the animal's
    /// combat state.
    /// </summary>
    public static JobSelectInfo SearchAnimalJobAI(Creature creature, TerrainBlock terrainBlockStart, int range = 4)
    {
        MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
        CreatureCombatController combatController = Creature.TryGetCombatControllerOfCreature(creature);
        if (terrainBlockStart == null || moveController == null)
        {
            return JobSelectInfo.Null();
        }
        JobSelectInfo jobSelectInfo = new JobSelectInfo(JobInfoDrink);
        // With range 0 no path search runs, so the start block is used even if another block would
        // be reachable.
        TerrainBlock terrainBlock = range == 0 ? terrainBlockStart : AIPathManager.SearchNewTargetTerrainPath(terrainBlockStart, moveController.TPNL, range);
        if (terrainBlock == null)
        {
            return JobSelectInfo.Null();
        }
        // Reads IsInCombatState without a null check, so the creature needs a combat controller.
        jobSelectInfo.NTS = CreateNTS(creature, terrainBlock, TYPE.ANIMAL_FOOD_GROUND, combatController.IsInCombatState ? CHECK_TYPE.FROM_COMBAT : CHECK_TYPE.NORMAL);
        return jobSelectInfo.RetValid();
    }

    /// <summary>
    /// Lists one entry per feeder slot for menus, keeping invalid entries that carry a message and
    /// dropping only Null ones. The result is the shared static list, overwritten by the next call.
    /// </summary>
    public static List<JobSelectInfo> SearchCreatureJobFeeder(Creature creature, BuildComponent buildComponent)
    {
        jobSelectInfos.Clear();
        BuildComponentFeeder feederBuildComponent = buildComponent as BuildComponentFeeder;
        if (feederBuildComponent == null)
        {
            return jobSelectInfos;
        }
        for (int i = 0; i < feederBuildComponent.FeederSlots.Count; i++)
        {
            JobSelectInfo jobSelectInfo = CreateJobSelectInfoAnimalFeeder(creature, feederBuildComponent, i);
            // IsNull filters only results with nothing to show. Invalid results with a reason stay
            // in the list so the reason can be displayed.
            if (jobSelectInfo.IsNull == false)
            {
                jobSelectInfos.Add(jobSelectInfo);
            }
        }
        return jobSelectInfos;
    }

    /// <summary>
    /// Shared buffer of colonists found by the distance search in SearchNpcJobFeedImmobilized. It
    /// is cleared at the start of each call.
    /// </summary>
    private static List<Npc> npsFinalSearch = new List<Npc>();

    /// <summary>
    /// Direct feeding from a container. It asks the animal's tame controller how many units it
    /// wants (1 for non-animals), finds containers with that many units, picks a melee spot next to
    /// the first one, and reserves the collector's RemoveCount units.
    /// </summary>
    public static JobSelectInfo SearchNpcJobServerAnimalFoodDirect(Creature creature, ItemResource item, bool isIgnoreForbid, int ownerIDSearch)
    {
        // Only creatures whose item is an ItemAnimal ask the tame controller. Every other creature
        // asks for 1 unit.
        int neededUnits = 1;
        if (creature.ItemCreature is ItemAnimal)
        {
            neededUnits = (creature.LinkedCreatureStatusController.StatusTameController.GetWantAnimalFeedUnits());
        }
        // The global ignore-forbid flag is raised only around the container search and cleared
        // right after, so later searches by others are not affected.
        if (isIgnoreForbid == true)
        {
            ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = true;
        }
        ItemContainerCollector itemContainerCollector = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForConsumableItem(creature.LinkedMoveController.GetCurrentTerrainBlock(), creature.LinkedMoveController.TPNL, item, ownerIDSearch, neededUnits, false);
        if (isIgnoreForbid == true)
        {
            ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = false;
        }
        if (itemContainerCollector == null)
        {
            return JobSelectInfo.Null();
        }
        if (isIgnoreForbid == true)
        {
            itemContainerCollector.IsIgnoreForbid = isIgnoreForbid;
        }
        JobSelectInfo jobSelectInfo = new JobSelectInfo(JobInfo);
        float endRotation = -1;
        // endRotation starts at -1 and is filled in by the position search with the facing toward
        // the container.
        TerrainBlock terrainBlockFinalTarget = CombatManager.CaluclateRangeItemContainerPositionMelee(creature.LinkedCreatureStatusController, itemContainerCollector.ItemContainers[0], creature.LinkedCreatureStatusController.GetTerrainBlockOfStatusController(), ref endRotation, CombatManager.ITEMCONTAINER_POSITION_SEARCH_MODE.AXIES_FIRST, false);
        if (terrainBlockFinalTarget == null)
        {
            return JobSelectInfo.Null();
        }
        // The unit count is the collector's RemoveCount, which can differ from neededUnits.
        jobSelectInfo.NTS = CreateNTSAnimalFoodDirect(creature, itemContainerCollector, itemContainerCollector.RemoveCount, terrainBlockFinalTarget, TYPE.ANIMAL_FOOD_DIRECT, CHECK_TYPE.NORMAL, endRotation);
        return jobSelectInfo.RetValid();
    }

    /// <summary>
    /// Static variant of the direct-feed search. Both the container search and the melee position
    /// search receive true for their last flag, for creatures that jump instead of walking.
    /// </summary>
    public static JobSelectInfo SearchNpcJobServerAnimalFoodDirectStatic(Creature creature, ItemResource item, bool isIgnoreForbid, int ownerIDSearch)
    {
        int neededUnits = 1;
        if (creature.ItemCreature is ItemAnimal)
        {
            neededUnits = (creature.LinkedCreatureStatusController.StatusTameController.GetWantAnimalFeedUnits());
        }
        if (isIgnoreForbid == true)
        {
            ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = true;
        }
        ItemContainerCollector itemContainerCollector = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForConsumableItem(creature.LinkedMoveController.GetCurrentTerrainBlock(), creature.LinkedMoveController.TPNL, item, ownerIDSearch, neededUnits, true);
        if (isIgnoreForbid == true)
        {
            ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = false;
        }
        if (itemContainerCollector == null)
        {
            return JobSelectInfo.Null();
        }
        if (isIgnoreForbid == true)
        {
            itemContainerCollector.IsIgnoreForbid = isIgnoreForbid;
        }
        JobSelectInfo jobSelectInfo = new JobSelectInfo(JobInfo);
        float endRotation = -1;
        TerrainBlock terrainBlockFinalTarget = CombatManager.CaluclateRangeItemContainerPositionMelee(creature.LinkedCreatureStatusController, itemContainerCollector.ItemContainers[0], creature.LinkedCreatureStatusController.GetTerrainBlockOfStatusController(), ref endRotation, CombatManager.ITEMCONTAINER_POSITION_SEARCH_MODE.AXIES_FIRST, true);
        if (terrainBlockFinalTarget == null)
        {
            return JobSelectInfo.Null();
        }
        jobSelectInfo.NTS = CreateNTSAnimalFoodDirect(creature, itemContainerCollector, itemContainerCollector.RemoveCount, terrainBlockFinalTarget, TYPE.ANIMAL_FOOD_DIRECT, CHECK_TYPE.NORMAL, endRotation);
        return jobSelectInfo.RetValid();
    }

    /// <summary>
    /// Taming search for AI use. It takes the first cage owned by the colonist's owner that yields
    /// a job that is not invalid, otherwise Null.
    /// </summary>
    public static JobSelectInfo SearchNpcJobAnimalFoodTame(Npc npc)
    {

        foreach (BuildComponentAnimalCage buildComponentCage in MainManager.BuildingManager.BuildComponentsAnimalCage)
        {
            if (buildComponentCage.NTIdentity.OwnerID != npc.NTIdentity.OwnerID)
            {
                continue;
            }
            JobSelectInfo jobSelectInfo = CreateJobSelectInfoAnimalFoodTame(npc, (BuildComponent)buildComponentCage, false);
            if (jobSelectInfo.IsInvalid() == false)
            {
                return jobSelectInfo;
            }
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Resolves the animal from a clicked status controller. It requires the animal to be
    /// cage-locked and then delegates to the build component overload with the cage that holds it.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoAnimalFoodTame(Npc npc, StatusController statusControllerTarget, bool isPlayerCommand)
    {
        Animal animalInside = statusControllerTarget.ReferencedObject as Animal;
        if (animalInside == null)
        {
            return JobSelectInfo.Null();
        }
        if (animalInside.AnimalStatusController.IsCageLocked() == false)
        {
            return JobSelectInfo.Null();
        }
        BuildComponentAnimalCage buildComponentCage = NTIdentityManager.GetObjectAs<BuildComponentAnimalCage>(animalInside.AnimalStatusController.GetBuildComponentCageID());
        return CreateJobSelectInfoAnimalFoodTame(npc, (BuildComponent)buildComponentCage, isPlayerCommand);

    }

    /// <summary>
    /// Builds a taming job at a cage. Basic failures return Null. Later failures return invalid
    /// results with a message for the UI. On success the message shows the trust range, in red with
    /// a skill warning when the colonist's attributes weigh against it.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoAnimalFoodTame(Npc npc, BuildComponent buildComponent, bool isPlayerCommand)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(JobInfoTameAnimal);
        BuildComponentAnimalCage buildComponentCage = buildComponent as BuildComponentAnimalCage;
        if (buildComponentCage == null || npc == null)
        {
            return JobSelectInfo.Null();
        }
        if (buildComponentCage.IsAnimalLocked == false)
        {
            return JobSelectInfo.Null();
        }
        Animal animalInside = NTIdentityManager.GetObjectAs<Animal>(buildComponentCage.AnimalLockedID);
        if (animalInside == null)
        {
            return JobSelectInfo.Null();
        }
        if (AITameManager.IsTamingAnimalValid(animalInside) == false)
        {
            return JobSelectInfo.Null();
        }
        // AI searches skip a cage reserved for another living colonist. A player command ignores
        // that reservation.
        if (isPlayerCommand == false)
        {
            Npc npcCage = NTIdentityManager.GetObjectAs<Npc>(buildComponentCage.NpcPreferID);
            if (npcCage != null && npcCage != npc && npcCage.NpcStatusController.IsAlive() == true)
            {
                return JobSelectInfo.Null();
            }
        }
        // The base message names the animal. Every invalid reason below is appended to it.
        string retMsg = LanguageManager.GetEntryAndReplaceValues("colonist_job_interaction_tameanimal_command", new string[] { animalInside.CreatureControlInfo.FirstName });
        if (buildComponent.NTIdentity.OwnerID != npc.NTIdentity.OwnerID)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
        }
        if (buildComponentCage.BCM.IsOverPowered() == true)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_OVERPOWERED, JVF.INVALID.UNKNOWN);
        }
        if (buildComponentCage.BCM.IsPowerValid() == false)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_NO_POWER, JVF.INVALID.UNKNOWN);
        }
        if (buildComponentCage.BCM.IsFuelValid() == false)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_NO_FUEL, JVF.INVALID.NO_FUEL);
        }
        if (buildComponent.BCM.IsForbid() == true)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_FORBIDDEN, JVF.INVALID.UNKNOWN);
        }
        if (buildComponent.ProgressLockInNpcProgress.IsLocked() == true)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_USED(buildComponent.ProgressLockInNpcProgress.GetReferencedObject()), JVF.INVALID.UNKNOWN);
        }
        if (animalInside.AnimalStatusController.IsNextTameInteractinValid() == false)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_TIMER(animalInside.AnimalStatusController.GetNextTameInteractionTimeLeft()), JVF.INVALID.UNKNOWN);
        }
        // The colonist must be able to fetch the cage's MaxCount of its food item. A shortfall
        // gives the not-enough-item message rather than Null.
        ItemUnitResource itemUnitResourceToFeed = ItemUnitResource.NewItemUnitResource(buildComponentCage.ItemFood, buildComponentCage.MaxCount);
        ItemContainerCollector itemContainerCollectorBuild = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForItem(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, itemUnitResourceToFeed.Item, npc.NTIdentity.OwnerID, true, ItemContainerManager.ICValidFunctionAll, itemUnitResourceToFeed.Count);
        if (itemContainerCollectorBuild == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_NOT_ENOUGH_ITEM, JVF.INVALID.UNKNOWN);
        }
        bool isValid = TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController.GetCurrentTerrainBlock(), buildComponentCage.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[buildComponentCage.TERRAINBLOCK_DO_INDEX_ANIMALFEED].TerrainBlock, npc.NpcMoveController.TPNL);
        if (isValid == false)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
        }
        // The facing is the y Euler angle of a look rotation along the feed action's end
        // direction.
        float endRotation = Quaternion.LookRotation(buildComponentCage.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[buildComponentCage.TERRAINBLOCK_DO_INDEX_ANIMALFEED].EndRotation, Vector3.up).eulerAngles.y;
        Vector2 trustValueRange = AITameManager.GetTameTrustValueRange(npc, animalInside);
        float attributeNegativeFactor = AITameManager.GetTameAttributeNegativeFactor(npc, animalInside);
        // A negative factor is shown in red as a rounded percentage, for example -0.25 becomes
        // -25.
        if (attributeNegativeFactor < 0)
        {
            retMsg += JobSelectInfo.MSG_PLUS_TRUSTVALUE_RED(trustValueRange.x, trustValueRange.y);
            retMsg += JobSelectInfo.MSG_PLUS_PERCENTVALUE_RED(Mathf.RoundToInt(attributeNegativeFactor * 100));
            retMsg += JobSelectInfo.MSG_SKILL_LOW_RED(NpcAttributeManager.SKILL_TYPE.TAMING);
        }
        else
        {
            retMsg += JobSelectInfo.MSG_PLUS_TRUSTVALUE(trustValueRange.x, trustValueRange.y);
        }
        jobSelectInfo.NTS = CreateNTS(npc, itemContainerCollectorBuild, buildComponentCage.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[buildComponentCage.TERRAINBLOCK_DO_INDEX_ANIMALFEED].TerrainBlock, buildComponentCage, 0, TYPE.ANIMAL_FOOD_TAME, CHECK_TYPE.NORMAL, endRotation);
        return jobSelectInfo.RetValidWithMsg(retMsg);
    }

    /// <summary>
    /// Cage feeding for a non-static animal: food must be in the cage's first slot, the animal not
    /// static, the feed slot free and a path valid. The unit count is capped by the animal's feeder
    /// portion.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoAnimalCage(Creature creature, BuildComponentAnimalCage buildComponent, int slotIndex)
    {
        if (buildComponent == null || creature is Animal == false)
        {
            return JobSelectInfo.Null();
        }
        Animal animal = creature as Animal;
        ItemUnitResource itemUnitResource = buildComponent.BCI.BCItemSlots[0].ItemUnit;
        if (itemUnitResource.IsNullOrZero() == true)
        {
            return JobSelectInfo.Null();
        }
        if (creature.IsStatic() == true)
        {
            return JobSelectInfo.Null();
        }
        JobSelectInfo jobSelectInfo = new JobSelectInfo(JobInfoSupplyBag);
        if (buildComponent.IsFeedSlotLocked() == true)
        {
            return JobSelectInfo.Null();
        }
        bool isValid = TerrainPathManager.IsTerrainPathValidOnly(creature.LinkedMoveController.GetCurrentTerrainBlock(), buildComponent.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[buildComponent.TERRAINBLOCK_DO_INDEX_CAGE].TerrainBlock, creature.LinkedMoveController.TPNL);
        if (isValid == false)
        {
            return JobSelectInfo.Null();
        }
        // Takes the smaller of the units in the cage and the animal's feeder portion, for example
        // 5 in the cage and a portion of 3 give 3.
        int count = Mathf.Min(itemUnitResource.Count, ((ItemAnimal)animal.ItemCreature).PSIAnimalFoodInfo.ConsumeUnitsFeeder);
        float endRotation = Quaternion.LookRotation(buildComponent.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[buildComponent.TERRAINBLOCK_DO_INDEX_CAGE].EndRotation, Vector3.up).eulerAngles.y;
        jobSelectInfo.NTS = CreateNTSFeeder(creature, buildComponent.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[buildComponent.TERRAINBLOCK_DO_INDEX_CAGE].TerrainBlock, buildComponent, slotIndex, count, TYPE.ANIMAL_CAGE, CHECK_TYPE.NORMAL, endRotation);
        return jobSelectInfo.RetValid();
    }

    /// <summary>
    /// Static-animal counterpart of CreateJobSelectInfoAnimalCage. It checks for food, a free slot
    /// and a jumpable block. When isJobCheck is false it also starts the lure jump and still
    /// returns true, so false only asks the question.
    /// </summary>
    public static bool CheckJobSelectInfoAnimalCageStatic(Creature creature, BuildComponentAnimalCage buildComponent, int slotIndex, bool isJobCheck)
    {
        if (buildComponent == null || creature is Animal == false)
        {
            return false;
        }
        Animal animal = creature as Animal;
        ItemUnitResource itemUnitResource = buildComponent.BCI.BCItemSlots[0].ItemUnit;
        if (itemUnitResource.IsNullOrZero() == true)
        {
            return false;
        }
        if (creature.IsStatic() == false)
        {
            return false;
        }
        if (buildComponent.IsFeedSlotLocked() == true)
        {
            return false;
        }
        float endRotation = -1;
        TerrainBlock terrainBlockEnd = buildComponent.GetValidTerrainBlockForNpcJobActionDoAtIndexNOPATHCHECK(buildComponent.TERRAINBLOCK_DO_INDEX_CAGE, ref endRotation);
        if (terrainBlockEnd == null)
        {
            return false;
        }
        if (AIAT.CheckTerrainBlockValidForJump(terrainBlockEnd, animal.CreatureStaticPositionController.IsCanBreakThroughConstruction(), false) == false)
        {
            return false;
        }

        // Only this branch starts a jump. With isJobCheck true the method has no side effects.
        if (isJobCheck == false)
        {
            animal.CreatureStaticPositionController.NTJumpToPositionServerAnimalLure(buildComponent, terrainBlockEnd, 30f, endRotation);
        }
        return true;
    }

    /// <summary>
    /// AI use: the first feeder slot whose job is not invalid.
    /// </summary>
    public static JobSelectInfo SearchCreatureJobFeederAI(Creature creature, BuildComponent buildComponent)
    {
        BuildComponentFeeder feederBuildComponent = buildComponent as BuildComponentFeeder;
        if (feederBuildComponent == null)
        {
            return JobSelectInfo.Null();
        }
        for (int i = 0; i < feederBuildComponent.FeederSlots.Count; i++)
        {
            JobSelectInfo jobSelectInfo = CreateJobSelectInfoAnimalFeeder(creature, feederBuildComponent, i);
            if (jobSelectInfo.IsInvalid() == false)
            {
                return jobSelectInfo;
            }
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Builds the feeder job for one slot. Each failed check returns an invalid result naming the
    /// reason after the eat message. Success reserves the smaller of the food left and what the
    /// animal wants.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfoAnimalFeeder(Creature creature, BuildComponentFeeder buildComponent, int slotIndex)
    {
        if (buildComponent == null || creature is Animal == false)
        {
            return JobSelectInfo.Null();
        }
        Animal animal = creature as Animal;
        ItemUnitResource itemUnitResource = buildComponent.GetFoodUnitsLeftWithOtherSlots();
        if (itemUnitResource.IsNullOrZero() == true)
        {
            return JobSelectInfo.Null();
        }
        JobSelectInfo jobSelectInfo = new JobSelectInfo(JobInfoSupplyBag);
        string retMsg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_eat_command"), new string[] { itemUnitResource.Item.PSIItem.Title });
        if (JVF.CheckOwner(creature, buildComponent, ref JVF.DEAD_INVALID) == false)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
        }
        if (animal.LinkedCreatureStatusController.StatusFoodController.IsHungryAnimalFeed() == false)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_NOTHUNGRY, JVF.INVALID.UNKNOWN);
        }
        int feedUnitsWant = creature.LinkedCreatureStatusController.StatusTameController.GetWantAnimalFeedUnits();
        // A want of 0 means the feed timer has not run out. The message shows the time left on
        // NTTimerNextAnimalFeed.
        if (feedUnitsWant == 0)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_TIMER(creature.LinkedCreatureStatusController.StatusTameController.NTTimerNextAnimalFeed.GetTimeLeftFloat()), JVF.INVALID.UNKNOWN);
        }
        if (buildComponent.ProgressLockInNpcProgress.IsLocked() == true)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_USED(buildComponent.ProgressLockInNpcProgress.GetReferencedObject()), JVF.INVALID.UNKNOWN);
        }
        FeederSlot feederSlot = buildComponent.GetValidFeederSlot(slotIndex);
        if (feederSlot.TProgressLock.IsLocked() == true)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_USED(feederSlot.TProgressLock.GetReferencedObject()), JVF.INVALID.UNKNOWN);
        }
        if (TerrainPathManager.IsTerrainPathValidOnly(creature.LinkedMoveController.GetCurrentTerrainBlock(), feederSlot.TerrainBlock, creature.LinkedMoveController.TPNL) == false)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
        }
        // Takes the smaller of the units left and the units wanted, for example 2 left and a want
        // of 4 give 2.
        int count = Mathf.Min(itemUnitResource.Count, feedUnitsWant);
        jobSelectInfo.NTS = CreateNTSFeeder(creature, feederSlot.TerrainBlock, buildComponent, slotIndex, count, TYPE.ANIMAL_FOOD_FEEDER, CHECK_TYPE.NORMAL, feederSlot.EndRotation);
        return jobSelectInfo.RetValidWithMsg(retMsg);
    }

    /// <summary>
    /// Static AI counterpart of SearchCreatureJobFeederAI. It uses jump checks instead of path
    /// checks.
    /// </summary>
    public static JobSelectInfo SearchCreatureJobFeederStaticAI(Creature creature, BuildComponent buildComponent)
    {
        BuildComponentFeeder feederBuildComponent = buildComponent as BuildComponentFeeder;
        if (feederBuildComponent == null)
        {
            return JobSelectInfo.Null();
        }
        for (int i = 0; i < feederBuildComponent.FeederSlots.Count; i++)
        {
            JobSelectInfo jobSelectInfo = CreateJobSelectInfoAnimalFeederStatic(creature, feederBuildComponent, i);
            if (jobSelectInfo.IsInvalid() == false)
            {
                return jobSelectInfo;
            }
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Same checks as CreateJobSelectInfoAnimalFeeder except the last one, where the slot block
    /// must be valid to jump to instead of reachable by path.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfoAnimalFeederStatic(Creature creature, BuildComponentFeeder buildComponent, int slotIndex)
    {
        if (buildComponent == null || creature is Animal == false)
        {
            return JobSelectInfo.Null();
        }
        Animal animal = creature as Animal;
        ItemUnitResource itemUnitResource = buildComponent.GetFoodUnitsLeftWithOtherSlots();
        if (itemUnitResource.IsNullOrZero() == true)
        {
            return JobSelectInfo.Null();
        }
        JobSelectInfo jobSelectInfo = new JobSelectInfo(JobInfoSupplyBag);
        string retMsg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_eat_command"), new string[] { itemUnitResource.Item.PSIItem.Title });
        if (JVF.CheckOwner(creature, buildComponent, ref JVF.DEAD_INVALID) == false)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
        }
        if (animal.LinkedCreatureStatusController.StatusFoodController.IsHungryAnimalFeed() == false)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_NOTHUNGRY, JVF.INVALID.UNKNOWN);
        }
        int feedUnitsWant = creature.LinkedCreatureStatusController.StatusTameController.GetWantAnimalFeedUnits();
        if (feedUnitsWant == 0)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_TIMER(creature.LinkedCreatureStatusController.StatusTameController.NTTimerNextAnimalFeed.GetTimeLeftFloat()), JVF.INVALID.UNKNOWN);
        }
        if (buildComponent.ProgressLockInNpcProgress.IsLocked() == true)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_USED(buildComponent.ProgressLockInNpcProgress.GetReferencedObject()), JVF.INVALID.UNKNOWN);
        }
        FeederSlot feederSlot = buildComponent.GetValidFeederSlot(slotIndex);
        if (feederSlot.TProgressLock.IsLocked() == true)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_USED(feederSlot.TProgressLock.GetReferencedObject()), JVF.INVALID.UNKNOWN);
        }

        // Both flags are passed as false here, while CheckJobSelectInfoAnimalCageStatic passes the
        // animal's break-through ability.
        if (AIAT.CheckTerrainBlockValidForJump(feederSlot.TerrainBlock, false, false) == false)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_NOT_POSSIBLE, JVF.INVALID.UNKNOWN);
        }

        int count = Mathf.Min(itemUnitResource.Count, feedUnitsWant);
        jobSelectInfo.NTS = CreateNTSFeeder(creature, feederSlot.TerrainBlock, buildComponent, slotIndex, count, TYPE.ANIMAL_FOOD_FEEDER, CHECK_TYPE.NORMAL, feederSlot.EndRotation);
        return jobSelectInfo.RetValidWithMsg(retMsg);
    }

    /// <summary>
    /// Emergency standing meal during combat. It finds one unit of the item and builds a standing
    /// job on its first container with FROM_COMBAT.
    /// </summary>
    public static JobSelectInfo SearchNpcJobServerBreakDown(Npc npc, ItemResource item, bool isIgnoreForbid)
    {
        if (isIgnoreForbid == true)
        {
            ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = true;
        }
        ItemContainerCollector itemContainerCollector = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForConsumableItem(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, item, npc.NTIdentity.OwnerID, 1, false);
        if (isIgnoreForbid == true)
        {
            ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = false;
        }
        if (itemContainerCollector == null)
        {
            return JobSelectInfo.Null();
        }
        // CreateJobSelectInfoStanding builds a fresh collector with isIgnoreForbid, so the flag
        // reaches the job through that call.
        return CreateJobSelectInfoStanding(npc, itemContainerCollector.ItemContainers[0], isIgnoreForbid, CHECK_TYPE.FROM_COMBAT);
    }

    /// <summary>
    /// Eating search used for quest and prison food. It matches SearchNpcJobServer except that
    /// containers are searched under ownerIDSearch instead of the colonist's owner. A free table
    /// seat is preferred, and otherwise the colonist eats standing within range 4 of the food.
    /// </summary>
    private static JobSelectInfo SearchNpcJobServerSpecial(Npc npc, ItemResource item, bool isIgnoreForbid, int ownerIDSearch)
    {
        if (isIgnoreForbid == true)
        {
            ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = true;
        }
        ItemContainerCollector itemContainerCollector = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForConsumableItem(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, item, ownerIDSearch, 1, false);
        if (isIgnoreForbid == true)
        {
            ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = false;
        }
        if (itemContainerCollector == null)
        {
            return JobSelectInfo.Null();
        }
        if (isIgnoreForbid == true)
        {
            itemContainerCollector.IsIgnoreForbid = isIgnoreForbid;
        }
        JobSelectInfo jobSelectInfo = new JobSelectInfo(JobInfo);
        // Only tables owned by the colonist's owner are considered, even when the food comes from
        // another owner.
        TableSlotController.TableSlotInfo tableSlotInfoValid = TryGetTableSlotInfo(npc);
        if (tableSlotInfoValid.IsValid == true)
        {
            jobSelectInfo.NTS = CreateNTS(npc, itemContainerCollector, tableSlotInfoValid.TerrainBlock, tableSlotInfoValid.BuildComponent, tableSlotInfoValid.SlotIndex, TYPE.EAT_TABLE, CHECK_TYPE.NORMAL, tableSlotInfoValid.EndRotation);
        }
        else
        {
            // The standing spot is searched around the first container rather than around the
            // colonist.
            TerrainBlock terrainBlock = AIPathManager.SearchNewTargetTerrainPath(itemContainerCollector.ItemContainers[0].TerrainBlock, npc.NpcMoveController.TPNL, 4);
            if (terrainBlock == null)
            {
                return JobSelectInfo.Null();
            }
            jobSelectInfo.NTS = CreateNTS(npc, itemContainerCollector, terrainBlock, TYPE.EAT_STANDING, CHECK_TYPE.NORMAL);
        }
        return jobSelectInfo.RetValid();
    }

    /// <summary>
    /// Own-food variant of SearchNpcJobServerSpecial. Containers are searched under the colonist's
    /// own owner ID, with the same table-first choice.
    /// </summary>
    private static JobSelectInfo SearchNpcJobServer(Npc npc, ItemResource item, bool isIgnoreForbid)
    {
        if (isIgnoreForbid == true)
        {
            ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = true;
        }
        // Asks for one unit. The collector's RemoveCount becomes UnitsInUse when a table is used.
        ItemContainerCollector itemContainerCollector = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForConsumableItem(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, item, npc.NTIdentity.OwnerID, 1, false);
        if (isIgnoreForbid == true)
        {
            ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = false;
        }
        if (itemContainerCollector == null)
        {
            return JobSelectInfo.Null();
        }
        if (isIgnoreForbid == true)
        {
            itemContainerCollector.IsIgnoreForbid = isIgnoreForbid;
        }
        JobSelectInfo jobSelectInfo = new JobSelectInfo(JobInfo);
        TableSlotController.TableSlotInfo tableSlotInfoValid = TryGetTableSlotInfo(npc);
        if (tableSlotInfoValid.IsValid == true)
        {
            jobSelectInfo.NTS = CreateNTS(npc, itemContainerCollector, tableSlotInfoValid.TerrainBlock, tableSlotInfoValid.BuildComponent, tableSlotInfoValid.SlotIndex, TYPE.EAT_TABLE, CHECK_TYPE.NORMAL, tableSlotInfoValid.EndRotation);
        }
        else
        {
            TerrainBlock terrainBlock = AIPathManager.SearchNewTargetTerrainPath(itemContainerCollector.ItemContainers[0].TerrainBlock, npc.NpcMoveController.TPNL, 4);
            if (terrainBlock == null)
            {
                return JobSelectInfo.Null();
            }
            jobSelectInfo.NTS = CreateNTS(npc, itemContainerCollector, terrainBlock, TYPE.EAT_STANDING, CHECK_TYPE.NORMAL);
        }
        return jobSelectInfo.RetValid();
    }

    /// <summary>
    /// Corpse-eating job for a clicked corpse. The creature must be dead and in an item container,
    /// the container unlocked, and a melee spot found next to it. The job uses DEFAULT with no
    /// trust action.
    /// </summary>
    public static JobSelectInfo SearchJobEatCorpse(Creature creature, StatusController statusControllereCorpse)
    {
        if (statusControllereCorpse == null)
        {
            return JobSelectInfo.Null();
        }
        Creature creatureToEat = statusControllereCorpse.ReferencedObject as Creature;
        if (creature == null || creatureToEat == null)
        {
            return JobSelectInfo.Null();
        }
        if (creatureToEat.LinkedCreatureStatusController.IsDead() == false)
        {
            return JobSelectInfo.Null();
        }
        if (creatureToEat.LinkedMoveController.MoveControllerAsItemInfo.LinkedItemContainer == null)
        {
            return JobSelectInfo.Null();
        }
        JobSelectInfo jobSelectInfo = new JobSelectInfo(JobInfoEatCorpse);
        ItemContainer itemContainerCorpse = creatureToEat.LinkedMoveController.MoveControllerAsItemInfo.LinkedItemContainer;
        string retMsg = LanguageManager.GetEntry("colonist_job_eatcorpse_command");
        if (itemContainerCorpse.IsLocked() == true)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_USED(itemContainerCorpse.GetLockedObject()), JVF.INVALID.UNKNOWN);
        }
        float endRotation = -1;
        TerrainBlock terrainBlockStart = creature.LinkedCreatureStatusController.GetTerrainBlockOfStatusController();
        // The ordered melee search receives the eater's static flag, so static eaters get a spot
        // fitting how they move.
        TerrainBlock terrainBlockEnd = CombatManager.CaluclateRangeItemContainerPositionMeleeOrdered(creature.LinkedCreatureStatusController, itemContainerCorpse, terrainBlockStart, ref endRotation, creature.IsStatic());
        if (terrainBlockEnd == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
        }
        jobSelectInfo.NTS = CreateNTSEatCorpse(creature, null, terrainBlockEnd, creatureToEat.LinkedMoveController.MoveControllerAsItemInfo.LinkedItemContainer, TYPE.EAT_CORPSE, CHECK_TYPE.NORMAL, JOB_TYPE.DEFAULT, AITameManager.TRUST_ACTION_TYPE.NULL, endRotation);
        return jobSelectInfo.RetValidWithMsg(retMsg);
    }

    /// <summary>
    /// Corpse search with the same checks, target search and NTS as SearchJobEatCorpse.
    /// </summary>
    public static JobSelectInfo SearchJobEatCorpseStatic(Creature creature, StatusController statusControllereCorpse)
    {
        if (statusControllereCorpse == null)
        {
            return JobSelectInfo.Null();
        }
        Creature creatureToEat = statusControllereCorpse.ReferencedObject as Creature;
        if (creature == null || creatureToEat == null)
        {
            return JobSelectInfo.Null();
        }
        if (creatureToEat.LinkedCreatureStatusController.IsDead() == false)
        {
            return JobSelectInfo.Null();
        }
        if (creatureToEat.LinkedMoveController.MoveControllerAsItemInfo.LinkedItemContainer == null)
        {
            return JobSelectInfo.Null();
        }
        JobSelectInfo jobSelectInfo = new JobSelectInfo(JobInfoEatCorpse);
        ItemContainer itemContainerCorpse = creatureToEat.LinkedMoveController.MoveControllerAsItemInfo.LinkedItemContainer;
        string retMsg = LanguageManager.GetEntry("colonist_job_eatcorpse_command");
        if (itemContainerCorpse.IsLocked() == true)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_USED(itemContainerCorpse.GetLockedObject()), JVF.INVALID.UNKNOWN);
        }
        float endRotation = -1;
        TerrainBlock terrainBlockStart = creature.LinkedCreatureStatusController.GetTerrainBlockOfStatusController();
        TerrainBlock terrainBlockEnd = CombatManager.CaluclateRangeItemContainerPositionMeleeOrdered(creature.LinkedCreatureStatusController, itemContainerCorpse, terrainBlockStart, ref endRotation, creature.IsStatic());
        if (terrainBlockEnd == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
        }
        jobSelectInfo.NTS = CreateNTSEatCorpse(creature, null, terrainBlockEnd, creatureToEat.LinkedMoveController.MoveControllerAsItemInfo.LinkedItemContainer, TYPE.EAT_CORPSE, CHECK_TYPE.NORMAL, JOB_TYPE.DEFAULT, AITameManager.TRUST_ACTION_TYPE.NULL, endRotation);
        return jobSelectInfo.RetValidWithMsg(retMsg);
    }

    /// <summary>
    /// Corpse eating ordered to a tamed animal. The trust action decides the icon, the message, the
    /// allowed corpse types and the wait between meals. Each check that fails after the NULL case
    /// gives its own message.
    /// </summary>
    public static JobSelectInfo SearchJobEatCorpseAnimalCommand(Animal animal, StatusController statusControllereCorpse, AITameManager.TRUST_ACTION_TYPE trustActionType)
    {
        if (statusControllereCorpse == null)
        {
            return JobSelectInfo.Null();
        }
        Creature creatureToEat = statusControllereCorpse.ReferencedObject as Creature;
        CreatureStatusController creatureStatusController = statusControllereCorpse as CreatureStatusController;
        if (animal == null || creatureToEat == null || creatureStatusController == null)
        {
            return JobSelectInfo.Null();
        }
        if (creatureToEat.LinkedCreatureStatusController.IsDead() == false)
        {
            return JobSelectInfo.Null();
        }
        if (creatureToEat.LinkedMoveController.MoveControllerAsItemInfo.LinkedItemContainer == null)
        {
            return JobSelectInfo.Null();
        }
        JobSelectInfo jobSelectInfo = new JobSelectInfo(JobInfoEatCorpse);
        ItemContainer itemContainerCorpse = creatureToEat.LinkedMoveController.MoveControllerAsItemInfo.LinkedItemContainer;
        string retMsg = LanguageManager.GetEntry("colonist_job_eatcorpse_command");
        // The command check uses the corpse container's block, so the colonist-range rules apply
        // to where the corpse lies.
        AITameManager.AnimalCommandInfoStruct animalCommandInfoStruct = AITameManager.CheckAnimalCommandInfo(animal, trustActionType, animal.NTIdentity.OwnerID, itemContainerCorpse.TerrainBlock);
        // A NULL command state gives no trust action, so nothing is offered. Every other failure still
        // gives a message.
        if (animalCommandInfoStruct.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.NULL)
        {
            return jobSelectInfo.RetNull();
        }
        // From here on the message comes from the trust action's command text instead of the
        // generic corpse text.
        retMsg = LanguageManager.ReplaceValues(LanguageManager.GetEntry(animalCommandInfoStruct.NpcTrustAction.CommandMsg), new string[] { });
        // Swaps in the trust action's icons, which are then used for both valid and invalid
        // results.
        jobSelectInfo.JobInfo = jobSelectInfo.JobInfo.GetCustomCopy(animalCommandInfoStruct.NpcTrustAction.IconCommandValid, animalCommandInfoStruct.NpcTrustAction.IconCommandInvalid);
        if (animalCommandInfoStruct.NpcTrustAction.IsAllowedEatDecompisongCorspe == false && creatureStatusController.IsDecomposing() == true)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_DECOMPOSING, JVF.INVALID.UNKNOWN);
        }
        if (animalCommandInfoStruct.NpcTrustAction.CorpsesTypesAllowedToEat.Contains(creatureToEat.ItemCreature.PSIButcher.ButcherType) == false)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_CANNOTEAT_CORPSETYPE(creatureToEat.ItemCreature.PSIButcher.ButcherType), JVF.INVALID.UNKNOWN);
        }
        if (animalCommandInfoStruct.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.TO_LOW_ACTION_POINTS)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_ACTIONPOINTS_NOTENOUGH(animalCommandInfoStruct.FullActionPoints, animalCommandInfoStruct.RequiredActionPoints), JVF.INVALID.UNKNOWN);
        }
        if (animalCommandInfoStruct.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.OUT_OF_COLONISTRANGE_START)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_ANIMALCOMMAND_COLONISTRANGESTART, JVF.INVALID.UNKNOWN);
        }
        if (animalCommandInfoStruct.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.OUT_OF_COLONISTRANGE_END)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_ANIMALCOMMAND_COLONISTRANGEEND, JVF.INVALID.UNKNOWN);
        }
        if (animalCommandInfoStruct.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.STILL_ACTIVE)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_ALREADY_ACTIVE + JobSelectInfo.MSG_TIMER(animalCommandInfoStruct.TimeLeft), JVF.INVALID.UNKNOWN);
        }
        if (itemContainerCorpse.IsLocked() == true)
        {
             return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_USED(itemContainerCorpse.GetLockedObject()), JVF.INVALID.UNKNOWN);
        }
        // Elapsed seconds since the animal's last corpse meal, game time being divided by 1000.
        // With a wait of 90 and 60 elapsed, the message shows 30 remaining.
        float timeElapsedEat = (NTTimeManager.NTTimeGame - animal.AnimalStatusController.StatusCorpseController.TimeStampLastConsumed) / 1000f;
        if (timeElapsedEat < animalCommandInfoStruct.NpcTrustAction.TimeWaitEatCorpse)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_TIMER(animalCommandInfoStruct.NpcTrustAction.TimeWaitEatCorpse - timeElapsedEat), JVF.INVALID.UNKNOWN);
        }
        float endRotation = -1;
        TerrainBlock terrainBlockStart = animal.LinkedCreatureStatusController.GetTerrainBlockOfStatusController();
        TerrainBlock terrainBlockEnd = CombatManager.CaluclateRangeItemContainerPositionMelee(animal.LinkedCreatureStatusController, itemContainerCorpse, terrainBlockStart, ref endRotation, CombatManager.ITEMCONTAINER_POSITION_SEARCH_MODE.AXIES_FIRST, animal.IsStatic());
        if (terrainBlockEnd == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
        }
        jobSelectInfo.NTS = CreateNTSEatCorpse(animal, null, terrainBlockEnd, creatureToEat.LinkedMoveController.MoveControllerAsItemInfo.LinkedItemContainer, TYPE.EAT_CORPSE, CHECK_TYPE.NORMAL, JOB_TYPE.ANIMALCOMMAND, trustActionType, endRotation);
        return jobSelectInfo.RetValidWithMsg(retMsg);
    }

    /// <summary>
    /// Client-side menu entry for a clicked food container: a normal standing or table meal without
    /// ignoring forbid flags.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoOnClient(Npc npc, ItemContainer itemContainer)
    {
        JobSelectInfo jobSelectInfo = CreateJobSelectInfoStanding(npc, itemContainer, false);
        return jobSelectInfo;
    }

    /// <summary>
    /// Core builder for a colonist eating or taking a substance from one container. After a null or
    /// non-consumable check that returns Null, each failed check returns an invalid result with a
    /// reason. Success prefers a table seat for food and otherwise a standing spot near the
    /// container, always reserving one unit.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfoStanding(Npc npc, ItemContainer itemContainer, bool isIgnoreForbid, CHECK_TYPE checkType = CHECK_TYPE.NORMAL)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(JobInfo);
        if (itemContainer == null)
        {
            return jobSelectInfo.RetNull();
        }
        Item item = itemContainer.ItemSlot.ItemUnit.Item;
        string itemTitle = ItemUnitResource.GetNameOfItemUnit(itemContainer.ItemSlot.ItemUnit);
        if (!(item is ItemConsumable))
        {
            return jobSelectInfo.RetNull();
        }
        string retMsg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_eat_command"), new string[] { itemTitle });
        string retMsgCouldBeShortened = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_eat_command"), new string[] { itemTitle });
        // Substances use the consume text and the drink JobInfo, and are never taken at a table.
        bool isSubstance = (item is ItemSubstance);
        if (isSubstance == true)
        {
            retMsg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_consume_command"), new string[] { itemTitle });
            retMsgCouldBeShortened = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_consume_command"), new string[] { itemTitle });
            jobSelectInfo = new JobSelectInfo(JobInfoDrink);
        }
        // The info is rewrapped so that an item with its own sprites shows them on this entry.
        jobSelectInfo = new JobSelectInfo(GetCustomJobSelectInfo(jobSelectInfo.JobInfo, item as ItemConsumable));
        if (JVF.CheckOwner(npc, itemContainer, ref JVF.DEAD_INVALID) == false)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsgCouldBeShortened + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
        }
        if (isIgnoreForbid == false && itemContainer.IsNotTransportableForbidden() == true)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsgCouldBeShortened + JobSelectInfo.MSG_FORBIDDEN, JVF.INVALID.UNKNOWN);
        }
        // Three lock checks run in order: the container is fully locked by someone else, this
        // colonist already holds part of it, or no free units remain.
        if (itemContainer.IsMultiLocked() == true)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsgCouldBeShortened + JobSelectInfo.MSG_USED(itemContainer.GetLockedObject()), JVF.INVALID.UNKNOWN);
        }
        if (itemContainer.IsAlreadyInMultiLockUse(npc) == true)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsgCouldBeShortened + JobSelectInfo.MSG_ALREADY_ACTIVE, JVF.INVALID.UNKNOWN);
        }
        if (itemContainer.GetCountMultiLock() == 0)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsgCouldBeShortened + JobSelectInfo.MSG_ALL_USED, JVF.INVALID.UNKNOWN);
        }
        bool isValid = TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController, itemContainer.TerrainBlock);
        if (isValid == false)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsgCouldBeShortened + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
        }
        TableSlotController.TableSlotInfo tableSlotInfoValid = TryGetTableSlotInfo(npc);
        // The table message uses the same eat text. The table branch differs only in target, seat
        // and type.
        if (isSubstance == false && tableSlotInfoValid.IsValid == true)
        {
            retMsg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_eat_command"), new string[] { itemTitle });
            jobSelectInfo.NTS = CreateNTS(npc, new ItemContainerCollector(itemContainer, 1, isIgnoreForbid), tableSlotInfoValid.TerrainBlock, tableSlotInfoValid.BuildComponent, tableSlotInfoValid.SlotIndex, TYPE.EAT_TABLE, checkType, tableSlotInfoValid.EndRotation);
        }
        else
        {
            TerrainBlock terrainBlock = AIPathManager.SearchNewTargetTerrainPath(itemContainer.TerrainBlock, npc.NpcMoveController.TPNL, 4);
            if (terrainBlock == null)
            {
                return jobSelectInfo.RetInvalidWithMsg(retMsgCouldBeShortened + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
            }
            if (isSubstance == true)
            {
                jobSelectInfo.NTS = CreateNTS(npc, new ItemContainerCollector(itemContainer, 1, isIgnoreForbid), terrainBlock, TYPE.SUBSTANCE_STANDING, checkType);
            }
            else
            {
                jobSelectInfo.NTS = CreateNTS(npc, new ItemContainerCollector(itemContainer, 1, isIgnoreForbid), terrainBlock, TYPE.EAT_STANDING, checkType);
            }
        }
        return jobSelectInfo.RetValidWithMsg(retMsg);
    }

    /// <summary>
    /// Returns the first valid seat at a table owned by the colonist's owner that passes the
    /// burn-controller check. The seat is found by TryGetValidTableSlot from the colonist's move
    /// controller.
    /// </summary>
    private static TableSlotController.TableSlotInfo TryGetTableSlotInfo(Npc npc)
    {
        foreach (BuildComponentTable buildComponentTable in MainManager.BuildingManager.BuildComponentsTable)
        {
            if (buildComponentTable.NTIdentity.OwnerID != npc.NTIdentity.OwnerID)
            {
                continue;
            }
            if (JVF.CheckBuildComponentBCMBurnControllerValid(buildComponentTable, ref JVF.DEAD_INVALID) == false)
            {
                continue;
            }
            TableSlotController.TableSlotInfo tableSlotInfo = buildComponentTable.TableSlotController.TryGetValidTableSlot(npc.NpcMoveController);
            if (tableSlotInfo.IsValid == true)
            {
                return tableSlotInfo;
            }
        }
        // A default struct signals that no seat was found. Callers test only IsValid.
        return new TableSlotController.TableSlotInfo();
    }

    /// <summary>
    /// Finds a bedridden colonist to feed. Without a medical board, own non-imprisoned colonists
    /// and then prisoners are searched at any distance from the feeder. With a board, each
    /// permitted group (own with prisoners, allied, neutral) is searched within its range from the
    /// board, stopping at the first valid job.
    /// </summary>
    public static JobSelectInfo SearchNpcJobFeedImmobilized(Npc npc)
    {
        BuildComponentNoticeBoard buildBoard = AIMedicalManager.GetMedicalBoard(npc.NTIdentity.OwnerID);
        // float.MaxValue as range means no distance limit in the board-less case.
        if (buildBoard == null)
        {
            List<Npc> npcs = NpcManager.GetAllAliveNpcsOfOwnerExcludeImprisoned(npc.NTIdentity.OwnerID);
            JobSelectInfo jobSelectInfo = SearchNpcJobFeedImmobilized(npc, npcs, npc.transform.position, float.MaxValue);
            if (jobSelectInfo.IsInvalid() == false)
            {
                return jobSelectInfo;
            }
            List<Npc> npcsPrisoner = AIPrisonManager.GetAllNpcsPrisonerOfAIPlayer(npc.NTIdentity.OwnerID);
            JobSelectInfo jobSelectInfoPrisoner = SearchNpcJobFeedImmobilized(npc, npcsPrisoner, npc.transform.position, float.MaxValue);
            if (jobSelectInfoPrisoner.IsInvalid() == false)
            {
                return jobSelectInfoPrisoner;
            }
        }
        else
        {
            // With a board, own colonists are searched including the imprisoned, unlike the
            // board-less branch.
            bool isMainAllowed = AIMedicalManager.IsDiplomacyTypeMedicateJobAllowed(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.MAINPLAYER);
            if (isMainAllowed == true)
            {
                List<Npc> npcs = NpcManager.GetAllAliveNpcsOfOwner(npc.NTIdentity.OwnerID);
                JobSelectInfo jobSelectInfo = SearchNpcJobFeedImmobilized(npc, npcs, buildBoard.transform.position, AIMedicalManager.GetAIDiplomacyInfoSearchRange(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.MAINPLAYER));
                if (jobSelectInfo.IsInvalid() == false)
                {
                    return jobSelectInfo;
                }
                List<Npc> npcsPrisoner = AIPrisonManager.GetAllNpcsPrisonerOfAIPlayer(npc.NTIdentity.OwnerID);
                JobSelectInfo jobSelectInfoPrisoner = SearchNpcJobFeedImmobilized(npc, npcsPrisoner, buildBoard.transform.position, AIMedicalManager.GetAIDiplomacyInfoSearchRange(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.MAINPLAYER));
                if (jobSelectInfoPrisoner.IsInvalid() == false)
                {
                    return jobSelectInfoPrisoner;
                }
            }
            bool isAlliedAllowed = AIMedicalManager.IsDiplomacyTypeMedicateJobAllowed(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.ALLIED);
            if (isAlliedAllowed == true)
            {
                List<Npc> npcs = NpcManager.GetAllAliveNpcsOfDiplomacyTypeExcludeImprisoned(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.ALLIED);
                JobSelectInfo jobSelectInfo = SearchNpcJobFeedImmobilized(npc, npcs, buildBoard.transform.position, AIMedicalManager.GetAIDiplomacyInfoSearchRange(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.ALLIED));
                if (jobSelectInfo.IsInvalid() == false)
                {
                    return jobSelectInfo;
                }
            }
            bool isNeutralAllowed = AIMedicalManager.IsDiplomacyTypeMedicateJobAllowed(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.NEUTRAL);
            if (isNeutralAllowed == true)
            {
                List<Npc> npcs = NpcManager.GetAllAliveNpcsOfDiplomacyTypeExcludeImprisoned(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.NEUTRAL);
                JobSelectInfo jobSelectInfo = SearchNpcJobFeedImmobilized(npc, npcs, buildBoard.transform.position, AIMedicalManager.GetAIDiplomacyInfoSearchRange(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.NEUTRAL));
                if (jobSelectInfo.IsInvalid() == false)
                {
                    return jobSelectInfo;
                }
            }
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Runs a distance search around searchPosition up to maxRange over the given colonists. It
    /// then tries them in the order the search returns them, skipping the feeder itself, and
    /// returns the first job that is not invalid.
    /// </summary>
    public static JobSelectInfo SearchNpcJobFeedImmobilized(Npc npc, List<Npc> npcs, Vector3 searchPosition, float maxRange)
    {
        // Both buffers are shared statics, cleared here before they are refilled.
        npsFinalSearch.Clear();
        TDistanceSearch.Clear();
        foreach (Npc dvN in npcs)
        {
            TDistanceSearch.Add(dvN, dvN.transform.position);
        }
        // The 3D distance search keeps members within maxRange. Its result list is copied into
        // npsFinalSearch before the candidates are checked.
        TDistanceSearch.SearchSL(searchPosition, maxRange, TDistanceSearch.MODE.SEARCH_3D);
        foreach (TDistanceMember distMember in TDistanceSearch.TDistanceMembers)
        {
            npsFinalSearch.Add((Npc)distMember.ReferencedObject);
        }
        foreach (Npc npcToMedicate in npsFinalSearch)
        {
            // A colonist never feeds itself.
            if (npcToMedicate == npc)
            {
                continue;
            }
            JobSelectInfo jobSelectInfo = CreateJobSelectInfoFeedImmobilized(npc, npcToMedicate.NpcStatusController);
            if (jobSelectInfo.IsInvalid() == false)
            {
                return jobSelectInfo;
            }
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Builds the feeding job for one patient. Not a colonist, a hostile owner, not immobilized or
    /// not hungry give Null. Not in bed, no food, already being fed or no path give messages.
    /// Success targets the bed's action block with HOSPITALBED.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoFeedImmobilized(Npc npc, StatusController statusControllerTarget)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(JobInfo);
        if ((statusControllerTarget.ReferencedObject is Npc) == false)
        {
            return jobSelectInfo.RetNull();
        }
        Npc npcToMedicate = (Npc)statusControllerTarget.ReferencedObject;
        if (AIPlayerManager.IsAIPlayerConnectionHostile(npcToMedicate.NTIdentity.OwnerID, npc.NTIdentity.OwnerID) == true)
        {
            return jobSelectInfo.RetNull();
        }
        if (npcToMedicate.NpcStatusController.IsImmobilized() == false)
        {
            return jobSelectInfo.RetNull();
        }
        if (npcToMedicate.NpcStatusController.StatusFoodController.IsHungryImmobilized() == false)
        {
            return jobSelectInfo.RetNull();
        }
        string retMsg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_feed_command_invalid"), new string[] { npcToMedicate.CreatureControlInfo.FirstName });
        if (npcToMedicate.NpcStatusController.BedNpcSlotCurrent == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_NOT_IN_BED, JVF.INVALID.UNKNOWN);
        }
        ItemContainerCollector itemContainerCollectorMedicate = null;
        // Tries the patient's food list under the feeder's owner and keeps the first item the
        // feeder can reach one unit of.
        foreach (ItemFood itemFood in ItemFoodManager.CreateSortedFoodItemListOfOwner(npcToMedicate, npc.NTIdentity.OwnerID))
        {
            itemContainerCollectorMedicate = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForConsumableItem(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, itemFood, npc.NTIdentity.OwnerID, 1, false);
            if (itemContainerCollectorMedicate != null)
            {
                break;
            }
        }
        if (itemContainerCollectorMedicate == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsg + JobSelectInfo.MSG_NOITEM, JVF.INVALID.UNKNOWN);
        }
        string retMsgValid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_feed_command"), new string[] { npcToMedicate.CreatureControlInfo.FirstName, itemContainerCollectorMedicate.GetMsgStrWithOutCount() });
        if (npcToMedicate.NpcStatusController.TProgressLockMedicate.IsLocked() == true)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsgValid + JobSelectInfo.MSG_USED(npcToMedicate.NpcStatusController.TProgressLockMedicate.GetReferencedObject()), JVF.INVALID.UNKNOWN);
        }
        // Starts at 0 instead of -1 and is filled by the bed's action-block search.
        float endRotation = 0;
        TerrainBlock terrainBlockBed = npcToMedicate.NpcStatusController.BedNpcSlotCurrent.BuildComponent.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref endRotation);
        if (terrainBlockBed == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(retMsgValid + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
        }
        jobSelectInfo.NTS = CreateNTS(npc, itemContainerCollectorMedicate, terrainBlockBed, npcToMedicate, TYPE.FEED_IMMOBILIZED, CHECK_TYPE.NORMAL, JOB_TYPE.HOSPITALBED, endRotation);
        return jobSelectInfo.RetValidWithMsg(retMsgValid);
    }

    /// <summary>
    /// Init for the jump handlers. The path comes from ConvertFromInstantForced with the jump time
    /// stamp. The referenced object's ID may belong to a build component, patient or corpse.
    /// JobType and TrustActionType keep their default values.
    /// </summary>
    public static NTS_CreatureJobConsumeInit CreateNTSInstantForce(Creature creature, TerrainBlock terrainBlockTarget, object referencedObject, int slotIndex, int unitsInUse, TYPE type, CHECK_TYPE checkType, long timeStamp, float endRotation)
    {
        NTS_CreatureJobConsumeInit nts = new NTS_CreatureJobConsumeInit()
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFromInstantForced(creature, terrainBlockTarget, timeStamp, endRotation),
            Type = (byte)type,
            CheckType = (byte)checkType,
            NTIdentityIDBuildComponent = NTIdentityManager.GetIDOfObject(referencedObject),
            SlotIndex = slotIndex,
            UnitsInUse = unitsInUse
        };

        return nts;
    }

    /// <summary>
    /// Init for feeder and cage jobs: a direct path to the slot block, the build component ID, slot
    /// and units, and no collector.
    /// </summary>
    public static NTS_CreatureJobConsumeInit CreateNTSFeeder(Creature creature, TerrainBlock terrainBlockTarget, BuildComponent buildComponent, int slotIndex, int unitsInUse, TYPE type, CHECK_TYPE checkType, float endRotation)
    {
        NTS_CreatureJobConsumeInit nts = new NTS_CreatureJobConsumeInit()
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(creature, terrainBlockTarget, endRotation),
            Type = (byte)type,
            CheckType = (byte)checkType,
            NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID,
            SlotIndex = slotIndex,
            UnitsInUse = unitsInUse
        };

        return nts;
    }

    /// <summary>
    /// Init for jobs with no item or target object (supply bag, drinking, grazing). It has no fixed
    /// facing (-1) and the slot and units stay at their defaults.
    /// </summary>
    public static NTS_CreatureJobConsumeInit CreateNTS(Creature creature, TerrainBlock terrainBlockTarget, TYPE type, CHECK_TYPE checkType)
    {
        NTS_CreatureJobConsumeInit nts = new NTS_CreatureJobConsumeInit()
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(creature, terrainBlockTarget, -1f),
            Type = (byte)type,
            CheckType = (byte)checkType,
        };
        return nts;
    }

    /// <summary>
    /// Init for standing and substance meals. The path runs through the collector's container
    /// points and then to the target. UnitsInUse is not set, so locking relies on GetUsedUnits
    /// raising 0 to 1.
    /// </summary>
    public static NTS_CreatureJobConsumeInit CreateNTS(Creature creature, ItemContainerCollector itemContainerCollector, TerrainBlock terrainBlockTarget, TYPE type, CHECK_TYPE checkType)
    {
        NTS_CreatureJobConsumeInit nts = new NTS_CreatureJobConsumeInit()
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(creature, itemContainerCollector.GetPathPointsWithTarget(terrainBlockTarget), -1f),
            NTS_ItemContainerCollector = itemContainerCollector.CreateNTS(),
            Type = (byte)type,
            CheckType = (byte)checkType
        };

        return nts;
    }

    /// <summary>
    /// Init for direct feeding: a straight path to the melee spot, with the collector and an
    /// explicit unit count.
    /// </summary>
    public static NTS_CreatureJobConsumeInit CreateNTSAnimalFoodDirect(Creature creature, ItemContainerCollector itemContainerCollector, int unitsInUse, TerrainBlock terrainBlockTarget, TYPE type, CHECK_TYPE checkType, float endRotation)
    {
        NTS_CreatureJobConsumeInit nts = new NTS_CreatureJobConsumeInit()
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(creature, terrainBlockTarget, endRotation),
            NTS_ItemContainerCollector = itemContainerCollector.CreateNTS(),
            UnitsInUse = unitsInUse,
            Type = (byte)type,
            CheckType = (byte)checkType
        };

        return nts;
    }

    /// <summary>
    /// Init for table meals and taming. The path passes the containers before the target, and
    /// UnitsInUse is taken from the collector's RemoveCount.
    /// </summary>
    public static NTS_CreatureJobConsumeInit CreateNTS(Creature creature, ItemContainerCollector itemContainerCollector, TerrainBlock terrainBlockTarget, BuildComponent buildComponent, int slotIndex, TYPE type, CHECK_TYPE checkType, float endRotationY)
    {
        NTS_CreatureJobConsumeInit nts = new NTS_CreatureJobConsumeInit()
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(creature, itemContainerCollector.GetPathPointsWithTarget(terrainBlockTarget), endRotationY),
            NTS_ItemContainerCollector = itemContainerCollector.CreateNTS(),
            Type = (byte)type,
            CheckType = (byte)checkType,
            NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID,
            SlotIndex = slotIndex,
            UnitsInUse = itemContainerCollector.RemoveCount
        };

        return nts;
    }

    /// <summary>
    /// Init for feeding a patient. The patient's ID goes in the build component field and the job
    /// type is stored, but no slot or units.
    /// </summary>
    private static NTS_CreatureJobConsumeInit CreateNTS(Creature creature, ItemContainerCollector itemContainerCollector, TerrainBlock terrainBlockTarget, Creature creatureToFeed, TYPE type, CHECK_TYPE checkType, JOB_TYPE jobType, float endRotationY)
    {
        NTS_CreatureJobConsumeInit nts = new NTS_CreatureJobConsumeInit()
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(creature, itemContainerCollector.GetPathPointsWithTarget(terrainBlockTarget), endRotationY),
            NTS_ItemContainerCollector = itemContainerCollector.CreateNTS(),
            Type = (byte)type,
            JobType = (byte)jobType,
            CheckType = (byte)checkType,
            NTIdentityIDBuildComponent = creatureToFeed.NTIdentity.ID
        };

        return nts;
    }

    /// <summary>
    /// Init for corpse eating, carrying the corpse container's ID and the command's job type and
    /// trust action. The collector parameter is not used.
    /// </summary>
    private static NTS_CreatureJobConsumeInit CreateNTSEatCorpse(Creature creature, ItemContainerCollector itemContainerCollector, TerrainBlock terrainBlockTarget, ItemContainer itemContainerCorpse, TYPE type, CHECK_TYPE checkType, JOB_TYPE jobType, AITameManager.TRUST_ACTION_TYPE trustActionType, float endRotationY)
    {
        NTS_CreatureJobConsumeInit nts = new NTS_CreatureJobConsumeInit()
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(creature, terrainBlockTarget, endRotationY),
            Type = (byte)type,
            JobType = (byte)jobType,
            CheckType = (byte)checkType,
            TrustActionType = (byte)trustActionType,
            NTIdentityIDBuildComponent = itemContainerCorpse.NTIdentity.ID
        };

        return nts;
    }

    /// <summary>
    /// Locks or unlocks the containers named in an equip init for the colonist it names, under that
    /// colonist's owner.
    /// </summary>
    public static void LockNTS(NTS_NpcJobEquipInit nts, bool isLock)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        NTS_ItemContainerCollector.LockNTS(nts.NTS_ItemContainerCollector, npc, isLock, npc.NTIdentity.OwnerID);
    }

    /// <summary>
    /// Snapshot for saving. Missing references become sentinels: an empty collector save, and -1
    /// for the item and target IDs.
    /// </summary>
    public SaveCreatureJobConsume Save()
    {
        SaveCreatureJobConsume save = new SaveCreatureJobConsume()
        {
            ProgressState = ProgressState,
            SaveItemContainerCollector = this.ItemContainerCollector == null ? new SaveItemContainerCollector() : this.ItemContainerCollector.Save(),
            Type = (byte)Type,
            JobType = (byte)JobType,
            CheckType = CheckType,
            TrustActionType = TrustActionType,
            ItemConsumableID = this.ItemConsumable == null ? -1 : this.ItemConsumable.PSIItem.ID,
            BuildComponentID = -1,
            SlotIndex = SlotIndex,
            UnitsInUse = UnitsInUse,
            NTTimer = NTTimer.Save(),
        };
        // The three targets share one ID field. If more than one is set, the corpse wins over the
        // patient and the patient over the build component. Load decodes the field by Type.
        if (BuildComponent != null)
        {
            save.BuildComponentID = BuildComponent.NTIdentity.ID;
        }
        if (NpcToFeed != null)
        {
            save.BuildComponentID = NpcToFeed.NTIdentity.ID;
        }
        if (ItemContainerCorpse != null)
        {
            save.BuildComponentID = ItemContainerCorpse.NTIdentity.ID;
        }
        return save;
    }


}
