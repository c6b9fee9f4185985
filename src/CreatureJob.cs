/*
 * Drives the step-by-step behaviour of creature jobs (Npc or Animal) on top of JobBase. Each
 * UpdateNpcJob helper is meant to be called repeatedly and moves a small progress-state machine
 * forward: while walking it checks IsNextTerrainPathTargetReached, and on arrival it acts, then
 * either moves to the next target with NextTerrainPathTarget and SetNext or reports IS_READY.
 * Server variants carry out the world actions (picking up, putting down, adding items). Client
 * variants only advance the path and state, so both sides move through the same states. ReInit and
 * Load decide whether the creature is an Npc or an Animal and set its work icon.
 */
using UnityEngine;
using UnityEngine.Networking;

public abstract class CreatureJob : JobBase
{
    /// <summary>
    /// Collector cycle: walk to an item, pick it up, and go back to GOING_TO_ITEM whenever the
    /// collector supplies another target.
    /// </summary>
    public enum PROGESSSTATE_ITEMCONTAINERCOLLECTOR
    {
        GOING_TO_ITEM,
        PICK_UP_ITEM
    }

    public enum PROGESSSTATE_ITEMCONTAINERTERRAINZONETARGET
    {
        GOING_TO_ZONE,
        PUT_DOWN_ITEM
    }

    public enum PROGESSSTATE_GOING_TO_TERRAINBLOCK
    {
        GOING_TO_TERRAINBLOCK
    }

    public enum PROGESSSTATE_BUILDCOMPONENTPRE_NPC_TARGETS
    {
        GOING_TO_BUILDCOMPONENTPRE,
        ADD_ITEM
    }

    /// <summary>
    /// This enum has a single member, and its field is never assigned here, so it always keeps the
    /// default GOING_TO_BUILDCOMPONENT.
    /// </summary>
    private enum PROGESSSTATE_BUILDCOMPONENT_NPCJOB
    {
        GOING_TO_BUILDCOMPONENT
    }

    /// <summary>
    /// At most one of CurrentNpc and CurrentAnimal is set, decided from the creature's runtime type
    /// in ReInit and Load.
    /// </summary>
    public Npc CurrentNpc = null;
    public Animal CurrentAnimal = null;
    /// <summary>
    /// Enum fields start at their first member, so a new job begins in the walking state of each
    /// cycle.
    /// </summary>
    public PROGESSSTATE_ITEMCONTAINERCOLLECTOR ProgressStateItemContainerCollector;
    PROGESSSTATE_ITEMCONTAINERTERRAINZONETARGET ProgressStateItemContainerTerrainZoneTarget;
    public PROGESSSTATE_GOING_TO_TERRAINBLOCK ProgressStateGoingToTerrainBlock;
    public PROGESSSTATE_BUILDCOMPONENTPRE_NPC_TARGETS ProgressStateBuildComponentPreNpcTargets;
    PROGESSSTATE_BUILDCOMPONENT_NPCJOB ProgressStateBuildComponentNpcJob;
    /// <summary>
    /// When false, the collector cycle ends with IS_READY on arrival and does not pick anything up.
    /// </summary>
    public bool IsItemPickUp = true;

    protected virtual void ReInit(Creature creature, JobInfo jobInfo)
    {
        // The creature's bool conversion is used as the test, so a creature that is neither Npc
        // nor Animal leaves both fields null.
        CurrentNpc = (creature as Npc) ? (Npc)creature : null;
        CurrentAnimal = (creature as Animal) ? (Animal)creature : null;
        Init(creature, jobInfo);

        if (CurrentNpc != null)
        {
            // Custom jobs bring their own valid/invalid sprites; other jobs look them up by
            // NpcJobIconType.
            if (jobInfo.IsCustom)
                CurrentNpc.UIIconWorkProgressPanelScript.SetIcon(jobInfo.SpriteValid, jobInfo.SpriteInvalid);
            else
                CurrentNpc.UIIconWorkProgressPanelScript.SetIcon(MainManager.NpcJobManager.GetJobTypeInfo(jobInfo.NpcJobIconType).SpriteValid, MainManager.NpcJobManager.GetJobTypeInfo(jobInfo.NpcJobIconType).SpriteInvalid);
        }

        if (CurrentAnimal != null)
        {
            // Animals always get the looked-up sprites, even when jobInfo.IsCustom is true.
            CurrentAnimal.TryReInitWorkIcon(MainManager.NpcJobManager.GetJobTypeInfo(jobInfo.NpcJobIconType).SpriteValid, MainManager.NpcJobManager.GetJobTypeInfo(jobInfo.NpcJobIconType).SpriteInvalid);
        }
    }

    /// <summary>
    /// Restores a saved job: base state is loaded first, then the creature fields are set again.
    /// Unlike ReInit, the Npc icon always comes from the icon-type lookup, and an Animal's icon is
    /// not touched.
    /// </summary>
    public override void Load(Creature creature, JobInfo jobInfo, SaveJobBase save)
    {
        base.Load(creature, jobInfo, save);
        CurrentNpc = (creature as Npc) ? (Npc)creature : null;
        CurrentAnimal = (creature as Animal) ? (Animal)creature : null;

        if (CurrentNpc != null)
        {
            CurrentNpc.UIIconWorkProgressPanelScript.SetIcon(MainManager.NpcJobManager.GetJobTypeInfo(jobInfo.NpcJobIconType).SpriteValid, MainManager.NpcJobManager.GetJobTypeInfo(jobInfo.NpcJobIconType).SpriteInvalid);
        }
    }

    public override void FinishJob(JobFinishReason jobFinishReason, JobBase nextJob)
    {
        // This Npc branch is empty, so finishing only forwards to the base class.
        if (CurrentNpc != null)
        {
        }

        base.FinishJob(jobFinishReason, nextJob);
    }

    /// <summary>
    /// Adds a warning that names whichever creature holds the job.
    /// </summary>
    protected override void SetIsClientInvalid()
    {
        base.SetIsClientInvalid();

        if (CurrentNpc != null)
            Log.Writeln(Log.WARN, "Job invalid on client: " + CurrentNpc.CreatureControlInfo.FirstName + " Job: " + this);

        if (CurrentAnimal != null)
            Log.Writeln(Log.WARN, "Job invalid on client: " + CurrentAnimal.CreatureControlInfo.FirstName + " Job: " + this);
    }

    /// <summary>
    /// Server step of the collector cycle. For example, in GOING_TO_ITEM with the target reached,
    /// the state becomes PICK_UP_ITEM and the pick-up runs in the same call. If SetNext gives
    /// another target, the state returns to GOING_TO_ITEM and the call returns NULL; otherwise it
    /// returns IS_READY. CurrentNpc is dereferenced, so only Npc jobs can call this.
    /// </summary>
    protected STATUS_PROGRESSSTATE UpdateNpcJobItemContainerCollectorServer(ItemContainerCollector itemContainerCollector, bool multiLock = false, int multiLockUnits = 1)
    {
        if (ProgressStateItemContainerCollector == PROGESSSTATE_ITEMCONTAINERCOLLECTOR.GOING_TO_ITEM && IsNextTerrainPathTargetReached())
        {
            ProgressStateItemContainerCollector = PROGESSSTATE_ITEMCONTAINERCOLLECTOR.PICK_UP_ITEM;
        }

        if (ProgressStateItemContainerCollector == PROGESSSTATE_ITEMCONTAINERCOLLECTOR.PICK_UP_ITEM)
        {
            if (!IsItemPickUp)
            {
                return STATUS_PROGRESSSTATE.IS_READY;
            }

            // The pick-up happens before the path is advanced, while the Npc is still at the
            // reached target.
            ItemContainerManager.ItemContainerCollectorActionServer(itemContainerCollector, CurrentNpc, false);
            NextTerrainPathTarget();
            if (!itemContainerCollector.SetNext(CurrentNpc, CurrentNpc.NTIdentity.OwnerID, multiLock, multiLockUnits))
            {
                return STATUS_PROGRESSSTATE.IS_READY;
            }

            ProgressStateItemContainerCollector = PROGESSSTATE_ITEMCONTAINERCOLLECTOR.GOING_TO_ITEM;
        }

        return STATUS_PROGRESSSTATE.NULL;
    }

    /// <summary>
    /// Client twin of the server collector step. It leaves out ItemContainerCollectorActionServer
    /// but advances the path and SetNext the same way, so both sides stay in the same state.
    /// </summary>
    protected STATUS_PROGRESSSTATE UpdateNpcJobItemContainerCollectorClient(ItemContainerCollector itemContainerCollector, bool multiLock = false, int multiLockUnits = 1)
    {
        if (ProgressStateItemContainerCollector == PROGESSSTATE_ITEMCONTAINERCOLLECTOR.GOING_TO_ITEM && IsNextTerrainPathTargetReached())
        {
            ProgressStateItemContainerCollector = PROGESSSTATE_ITEMCONTAINERCOLLECTOR.PICK_UP_ITEM;
        }

        if (ProgressStateItemContainerCollector == PROGESSSTATE_ITEMCONTAINERCOLLECTOR.PICK_UP_ITEM)
        {
            if (!IsItemPickUp)
            {
                return STATUS_PROGRESSSTATE.IS_READY;
            }

            NextTerrainPathTarget();
            if (!itemContainerCollector.SetNext(CurrentNpc, CurrentNpc.NTIdentity.OwnerID, multiLock, multiLockUnits))
            {
                return STATUS_PROGRESSSTATE.IS_READY;
            }

            ProgressStateItemContainerCollector = PROGESSSTATE_ITEMCONTAINERCOLLECTOR.GOING_TO_ITEM;
        }

        return STATUS_PROGRESSSTATE.NULL;
    }

    /// <summary>
    /// Server put-down step. On arrival it hands the Npc's transported units to the zone target,
    /// clears the item controller and returns IS_READY in that same call. The state stays
    /// PUT_DOWN_ITEM afterwards.
    /// </summary>
    protected STATUS_PROGRESSSTATE UpdateNpcJobItemContainerTerrainZoneTargetServer(ItemContainerTerrainZoneTarget itemContainerTerrainZoneTarget)
    {
        if (ProgressStateItemContainerTerrainZoneTarget == PROGESSSTATE_ITEMCONTAINERTERRAINZONETARGET.GOING_TO_ZONE && IsNextTerrainPathTargetReached())
        {
            ProgressStateItemContainerTerrainZoneTarget = PROGESSSTATE_ITEMCONTAINERTERRAINZONETARGET.PUT_DOWN_ITEM;
        }

        if (ProgressStateItemContainerTerrainZoneTarget == PROGESSSTATE_ITEMCONTAINERTERRAINZONETARGET.PUT_DOWN_ITEM)
        {
            ItemContainerManager.ItemContainerTerrainZoneTargetAction(itemContainerTerrainZoneTarget, CurrentNpc.NpcItemUseController.ItemUnitTransport, CurrentNpc);

            // The controller is cleared only after the target action has read ItemUnitTransport.
            CurrentNpc.NpcItemUseController.Clear();

            return STATUS_PROGRESSSTATE.IS_READY;
        }

        return STATUS_PROGRESSSTATE.NULL;
    }

    /// <summary>
    /// Client put-down only clears the Npc's item controller, in step with the server.
    /// </summary>
    protected STATUS_PROGRESSSTATE UpdateNpcJobItemContainerTerrainZoneTargetClient(ItemContainerTerrainZoneTarget itemContainerTerrainZoneTarget)
    {
        if (ProgressStateItemContainerTerrainZoneTarget == PROGESSSTATE_ITEMCONTAINERTERRAINZONETARGET.GOING_TO_ZONE && IsNextTerrainPathTargetReached())
        {
            ProgressStateItemContainerTerrainZoneTarget = PROGESSSTATE_ITEMCONTAINERTERRAINZONETARGET.PUT_DOWN_ITEM;
        }

        if (ProgressStateItemContainerTerrainZoneTarget == PROGESSSTATE_ITEMCONTAINERTERRAINZONETARGET.PUT_DOWN_ITEM)
        {
            CurrentNpc.NpcItemUseController.Clear();
            return STATUS_PROGRESSSTATE.IS_READY;
        }

        return STATUS_PROGRESSSTATE.NULL;
    }

    /// <summary>
    /// Returns IS_GOING while walking and IS_READY once the next path target is reached. The
    /// progress field itself is never changed here.
    /// </summary>
    protected STATUS_PROGRESSSTATE UpdateNpcJobGoingToTerrainBlock()
    {
        if (ProgressStateGoingToTerrainBlock == PROGESSSTATE_GOING_TO_TERRAINBLOCK.GOING_TO_TERRAINBLOCK)
        {
            if (IsNextTerrainPathTargetReached())
            {
                return STATUS_PROGRESSSTATE.IS_READY;
            }
            else
            {
                return STATUS_PROGRESSSTATE.IS_GOING;
            }
        }

        return STATUS_PROGRESSSTATE.NULL;
    }

    /// <summary>
    /// Gives the same result as the parameterless overload; the terrain block is not consulted.
    /// </summary>
    protected STATUS_PROGRESSSTATE UpdateNpcJobGoingToTerrainBlock(TerrainBlock terrainBlock)
    {
        if (ProgressStateGoingToTerrainBlock == PROGESSSTATE_GOING_TO_TERRAINBLOCK.GOING_TO_TERRAINBLOCK)
        {
            if (IsNextTerrainPathTargetReached())
            {
                return STATUS_PROGRESSSTATE.IS_READY;
            }
            else
            {
                return STATUS_PROGRESSSTATE.IS_GOING;
            }
        }

        return STATUS_PROGRESSSTATE.NULL;
    }

    /// <summary>
    /// Server step for delivering to build components. On arrival it gets the current multi-info
    /// and adds items from the collector. Then it moves to the next target, or returns IS_READY
    /// when SetNext finds none.
    /// </summary>
    protected STATUS_PROGRESSSTATE UpdateNpcJobBuildComponentPreNpcTargetsServer(BuildComponentsPreNpcTargets buildComponentPreNpcTargets, ItemContainerCollector itemContainerCollector)
    {
        if (ProgressStateBuildComponentPreNpcTargets == PROGESSSTATE_BUILDCOMPONENTPRE_NPC_TARGETS.GOING_TO_BUILDCOMPONENTPRE && IsNextTerrainPathTargetReached())
        {
            ProgressStateBuildComponentPreNpcTargets = PROGESSSTATE_BUILDCOMPONENTPRE_NPC_TARGETS.ADD_ITEM;
        }

        if (ProgressStateBuildComponentPreNpcTargets == PROGESSSTATE_BUILDCOMPONENTPRE_NPC_TARGETS.ADD_ITEM)
        {
            // Add the items to the BuildComponentPre 
            BuildComponentsPreNpcTargets.BCMultiInfo bcMultiInfo = buildComponentPreNpcTargets.GetCurrentBCMultiInfo();
            // ItemUnitTransport is passed by ref, so this call can change what the Npc is
            // carrying.
            BuildComponentPre.AddFromItemContainerCollectorMultiServer(buildComponentPreNpcTargets.Type, bcMultiInfo, itemContainerCollector, ref CurrentNpc.NpcItemUseController.ItemUnitTransport);


            NextTerrainPathTarget();
            if (!buildComponentPreNpcTargets.SetNext(CurrentNpc, CurrentNpc.NTIdentity.OwnerID))
            {
                return STATUS_PROGRESSSTATE.IS_READY;
            }

            ProgressStateBuildComponentPreNpcTargets = PROGESSSTATE_BUILDCOMPONENTPRE_NPC_TARGETS.GOING_TO_BUILDCOMPONENTPRE;
        }

        return STATUS_PROGRESSSTATE.NULL;
    }

    /// <summary>
    /// Client twin of the delivery step: it only advances the path and the target list, without
    /// adding items.
    /// </summary>
    protected STATUS_PROGRESSSTATE UpdateNpcJobBuildComponentPreNpcTargetsClient(BuildComponentsPreNpcTargets buildComponentPreNpcTargets, ItemContainerCollector itemContainerCollector)
    {
        if (ProgressStateBuildComponentPreNpcTargets == PROGESSSTATE_BUILDCOMPONENTPRE_NPC_TARGETS.GOING_TO_BUILDCOMPONENTPRE && IsNextTerrainPathTargetReached())
        {
            ProgressStateBuildComponentPreNpcTargets = PROGESSSTATE_BUILDCOMPONENTPRE_NPC_TARGETS.ADD_ITEM;
        }

        if (ProgressStateBuildComponentPreNpcTargets == PROGESSSTATE_BUILDCOMPONENTPRE_NPC_TARGETS.ADD_ITEM)
        {
            NextTerrainPathTarget();
            if (!buildComponentPreNpcTargets.SetNext(CurrentNpc, CurrentNpc.NTIdentity.OwnerID))
            {
                return STATUS_PROGRESSSTATE.IS_READY;
            }

            ProgressStateBuildComponentPreNpcTargets = PROGESSSTATE_BUILDCOMPONENTPRE_NPC_TARGETS.GOING_TO_BUILDCOMPONENTPRE;
        }

        return STATUS_PROGRESSSTATE.NULL;
    }

    /// <summary>
    /// The state field is fixed at GOING_TO_BUILDCOMPONENT, so the result depends only on arrival:
    /// IS_READY once there, NULL before.
    /// </summary>
    protected STATUS_PROGRESSSTATE UpdateNpcJobBuildComponentNpcJobServer(BuildComponent buildComponent, BUILDCOMPONENT_ACTION_TYPE BuildComponentActionType)
    {
        if (ProgressStateBuildComponentNpcJob == PROGESSSTATE_BUILDCOMPONENT_NPCJOB.GOING_TO_BUILDCOMPONENT && IsNextTerrainPathTargetReached())
        {
            return STATUS_PROGRESSSTATE.IS_READY;
        }

        return STATUS_PROGRESSSTATE.NULL;
    }

    /// <summary>
    /// Client twin of the build-component step, with the same arrival-only result.
    /// </summary>
    protected STATUS_PROGRESSSTATE UpdateNpcJobBuildComponentNpcJobClient(BuildComponent buildComponent, BUILDCOMPONENT_ACTION_TYPE BuildComponentActionType)
    {
        if (ProgressStateBuildComponentNpcJob == PROGESSSTATE_BUILDCOMPONENT_NPCJOB.GOING_TO_BUILDCOMPONENT && IsNextTerrainPathTargetReached())
        {
            return STATUS_PROGRESSSTATE.IS_READY;
        }

        return STATUS_PROGRESSSTATE.NULL;
    }
}
