/*
 * Builds, validates, runs and saves a server-authoritative job in which an npc carries an item, or
 * an immobilized creature, from one or more item containers to a build component. The targets are
 * craft tables, resource burners, graves, artillery, beds and prison cells, repair slots,
 * disposals, space-program modules and animal cages. Static builders (the CreateJobSelectInfos and
 * Search methods) each test one kind of target and produce a JobSelectInfo with a network init
 * struct from CreateNTS. On the server, CheckNTSValidServer re-checks that struct by TYPE and
 * rebuilds it from server objects; CreateFromNTS then creates the job, and ReInit takes the
 * container and component locks. UpdateJobServer and UpdateJobClient step ProgressState from
 * collecting, to walking to the component, to adding the item, to finished, and FinishJob drops
 * the load and releases every lock. The static jobSelectInfos list is shared by all builders and
 * cleared on each call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static JVF;
using static JobSelectInfo;

public class NpcJobTransportItemToBuildComponent : CreatureJob
{
    /// <summary>
    /// Default JobInfo for this job class. ReInit always passes this entry to base.ReInit,
    /// whichever variant produced the job. The grave-slot, artillery, craft and resource-burn
    /// builders also use it, while the entries below differ only in the icon type they show.
    /// </summary>
    public static JobInfo NpcJobInfo = new JobInfo
    {
        TypeJob = typeof(NpcJobTransportItemToBuildComponent),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.CARRIER
    };

    /// <summary>
    /// Variant JobInfo entries that all point at this same class and differ only in NpcJobIconType.
    /// Bed, prison, butcher, grave, disposal, repair, resource-burn and space-program offers each
    /// pick one. The space-program entry uses REPAIR_TRANSPORTTO, so those two kinds of offer show
    /// the same icon.
    /// </summary>
    public static JobInfo NpcJobInfoBed = new JobInfo
    {
        TypeJob = typeof(NpcJobTransportItemToBuildComponent),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.REST_IN_BED
    };
    public static JobInfo NpcJobInfoInprison = new JobInfo
    {
        TypeJob = typeof(NpcJobTransportItemToBuildComponent),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.IMPRISON
    };
    public static JobInfo NpcJobInfoButcherTransportTo = new JobInfo
    {
        TypeJob = typeof(NpcJobTransportItemToBuildComponent),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.BUTCHER_TRANSPORTTO
    };
    public static JobInfo NpcJobInfoGraveTransportTo = new JobInfo
    {
        TypeJob = typeof(NpcJobTransportItemToBuildComponent),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.GRAVE_TRANSPORTTO
    };
    public static JobInfo NpcJobInfoDisposalTransportTo = new JobInfo
    {
        TypeJob = typeof(NpcJobTransportItemToBuildComponent),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.DISPOSAL_TRANSPORTTO
    };
    public static JobInfo NpcJobInfoRepairTransportTo = new JobInfo
    {
        TypeJob = typeof(NpcJobTransportItemToBuildComponent),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.REPAIR_TRANSPORTTO
    };
    public static JobInfo NpcJobInfoResourceBurnTransportTo = new JobInfo
    {
        TypeJob = typeof(NpcJobTransportItemToBuildComponent),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.RESOURCE_BURN_TRANSPORTTO
    };
    public static JobInfo NpcJobInfoSpaceProgramBuildTransportTo = new JobInfo
    {
        TypeJob = typeof(NpcJobTransportItemToBuildComponent),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.REPAIR_TRANSPORTTO
    };

    /// <summary>
    /// Shared result list for every builder that returns a List. Each builder clears it first and
    /// returns this same instance. A caller that keeps the list across another builder call finds
    /// it emptied and refilled, so callers read it at once. The Search methods assign the builder
    /// result back to it, which is the same object.
    /// </summary>
    private static List<JobSelectInfo> jobSelectInfos = new List<JobSelectInfo>();

    /// <summary>
    /// NORMAL validates the npc with CheckCreatureGeneralValid. FROM_COMBAT uses
    /// CheckCreatureGeneralValidIgnoreCombat instead, and also makes ReInit set the npc's
    /// unarmed-in-combat state, which FinishJob clears again. Prison and animal-cage offers choose
    /// FROM_COMBAT when the npc is in combat; the artillery AI search always does.
    /// </summary>
    public enum CHECK_TYPE
    {
        NORMAL,
        FROM_COMBAT
    }

    /// <summary>
    /// Sub-kind of a bed job, sent as a byte in the NTS JobID field. NONE is an ordinary or
    /// auto-assigned bed, HOSPITALBED is a hospital slot, and PRISON is a prison cell. ReInit reads
    /// it only when Type is BUILDCOMPONENT_BED, so for other types it stays NONE.
    /// </summary>
    public enum JOB_TYPE
    {
        NONE,
        HOSPITALBED,
        PRISON
    }

    /// <summary>
    /// Stages run in this order by both update methods. ProgressState is saved and restored, so a
    /// loaded job resumes at the stage it had reached instead of collecting again.
    /// </summary>
    public enum PROGESSSTATE
    {
        ITEMCONTAINER_COLLECTOR,
        BUILDCOMPONENT_NPCJOB,
        ADD_ITEM_TO_COMPONENT,
        FINISHED
    }

    /// <summary>
    /// Target kind, carried as a byte in the NTS and in the save. CheckNTSValidServer uses it to
    /// choose a validator, and the ADD_ITEM_TO_COMPONENT stage uses it to choose how the item is
    /// handed over. CRAFT, RECOURCEBURN, GRAVE and ARTILLERY all share the default
    /// BCI.NTAddItemServer path.
    /// </summary>
    public enum TYPE
    {
        BUILDCOMPONENT_CRAFT,
        BUILDCOMPONENT_RECOURCEBURN,
        BUILDCOMPONENT_GRAVE,
        BUILDCOMPONENT_ARTILLERY,
        BUILDCOMPONENT_BED,
        BUILDCOMPONENT_REPAIR,
        BUILDCOMPONENT_DISPOSAL,
        BUILDCOMPONENT_SPACEPROGRAM,
        BUILDCOMPONENT_ANIMALCAGE
    }

    /// <summary>
    /// Source containers for the load. ReInit and Load lock them for this npc, and FinishJob
    /// unlocks them. During collection the current container also decides what GetItemUnitTransport
    /// reports.
    /// </summary>
    public ItemContainerCollector ItemContainerCollector;
    /// <summary>
    /// Resolved from a network or save identity, so it can be null; lock and unlock code checks for
    /// that. Bed components are linked through BedNpcSlot instead of the ProgressLockInNpcProgress
    /// lock.
    /// </summary>
    public BuildComponent BuildComponent;

    /// <summary>
    /// Meaning depends on Type: the bed slot for beds, the grave slot, the free disposal slot, or
    /// the BCIB slot for repair and space program. For craft and resource-burn offers the builders
    /// pass the owner type index into this field, and for artillery and animal cages it is 0.
    /// </summary>
    public int SlotIndex;
    /// <summary>
    /// Craft and resource-burn offers store the item-info index here. Space-program offers store
    /// the component's State cast to int, and most other offers store 0.
    /// </summary>
    public int ItemIndex;

    public TYPE Type;
    public CHECK_TYPE CheckType;
    public JOB_TYPE JobType;
    public PROGESSSTATE ProgressState;

    /// <summary>
    /// The order matters. base.ReInit sets CurrentNpc and InitNTSAndPath sets up the path. Only
    /// after that can the fields be filled from the NTS and the locks be taken, because locking
    /// reads CurrentNpc's owner ID. A non-bed component takes the progress lock; a bed instead
    /// links the npc's slot through BedNpcSlot.
    /// </summary>
    protected void ReInit(Npc npc, NTS_NpcJobTransportItemToBuildComponentInit nts)
    {
        base.ReInit(npc, NpcJobInfo);

        InitNTSAndPath(nts.NTS_NpcJobNpcInit);

        ItemContainerCollector = new ItemContainerCollector(nts.NTS_ItemContainerCollector);
        BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);

        SlotIndex = nts.SlotIndex;
        ItemIndex = nts.ItemIndex;

        Type = (TYPE)nts.Type;
        CheckType = (CHECK_TYPE)nts.CheckType;
        // JobType is read only for beds. Craft and resource-burn offers put a craft or burn job ID
        // into the same NTS JobID field, and that value must not be read as a JOB_TYPE.
        if (Type == TYPE.BUILDCOMPONENT_BED)
        {
            JobType = (JOB_TYPE)nts.JobID;
        }

        // For any component that is not a bed, the as-cast passes null. The true argument is the
        // linking counterpart of the false argument that FinishJob passes with the same SlotIndex.
        BedNpcSlot.TryLinkToBedOutside(CurrentNpc, BuildComponent as BuildComponentBed, true, SlotIndex);
        ItemContainerCollector.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
        if (BuildComponent != null && !(BuildComponent is BuildComponentBed))
        {
            BuildComponent.ProgressLockInNpcProgress.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
        }

        // A job started from combat marks the npc as unarmed in combat for its whole duration.
        // FinishJob clears the flag under the same condition.
        if (CurrentNpc != null && CheckType == CHECK_TYPE.FROM_COMBAT)
        {
            CurrentNpc.CreatureCombatController.SetIsUnArmedInCombatState(true);
        }
    }

    /// <summary>
    /// Restores a saved job. Unlike ReInit it does not call base.ReInit, yet it reads
    /// CurrentNpc.NTIdentity for the locks, so CurrentNpc must already be set when this runs. It
    /// restores JobType for every type, and it does not set the combat flag that ReInit sets for
    /// FROM_COMBAT.
    /// </summary>
    public void Load(SaveNpcJobTransportItemToBuildComponent save)
    {
        ProgressState = save.ProgressState;

        ItemContainerCollector = new ItemContainerCollector();
        ItemContainerCollector.Load(save.SaveItemContainerCollector);

        // If the saved component no longer exists, BuildComponent is null. The lock step below
        // skips it, but CheckIfJobAlreadyValidServer and CheckClientInvalid test it with
        // BMF.IsBCDestroyed.
        BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(save.SaveNTIdentityBuildComponent.ID);

        SlotIndex = save.SlotIndex;
        ItemIndex = save.ItemIndex;

        Type = (TYPE)save.Type;
        CheckType = save.CheckType;
        JobType = (JOB_TYPE)save.JobType;

        BedNpcSlot.TryLinkToBedOutside(CurrentNpc, BuildComponent as BuildComponentBed, true, SlotIndex);
        ItemContainerCollector.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
        if (BuildComponent != null && !(BuildComponent is BuildComponentBed))
        {
            BuildComponent.ProgressLockInNpcProgress.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
        }
    }

    //Description-----------------------------------

    public override string GetDescriptionFromJob()
    {
        // Client-invalid jobs return no text. Otherwise the text depends on the bed or prison kind
        // and on the stage. While collecting, the first placeholder comes from the collector;
        // while walking, it comes from what the npc carries. Prison jobs use the same localization
        // key in both stages. The ADD_ITEM_TO_COMPONENT and FINISHED stages fall through to null.
        if (IsClientInvalid)
        {
            return null;
        }

        if (Type == TYPE.BUILDCOMPONENT_BED)
        {
            if (JobType == JOB_TYPE.PRISON)
            {
                if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
                {
                    return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_inprison_colonist00"), new string[] { ItemContainerCollector.GetMsgStr(), BuildComponent.ItemBuildComponent.PSIItem.Title });
                }
                if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
                {
                    return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_inprison_colonist00"), new string[] { CurrentNpc.NpcItemUseController.GetMsgStrTransportWithOutCount(), BuildComponent.ItemBuildComponent.PSIItem.Title });
                }
            }
            else
            {
                if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
                {
                    return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_tranport_item_to_construction00"), new string[] { ItemContainerCollector.GetMsgStr(), BuildComponent.ItemBuildComponent.PSIItem.Title });
                }
                if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
                {
                    return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_tranport_item_to_construction01"), new string[] { CurrentNpc.NpcItemUseController.GetMsgStrTransportWithOutCount(), BuildComponent.ItemBuildComponent.PSIItem.Title });
                }
            }
        }
        else
        {
            // Non-bed jobs use the quality-aware message helpers, so craft inputs of a given
            // quality show it. Bed jobs use the plain helpers because the load is a creature.
            if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
            {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_tranport_item_to_construction00"), new string[] { ItemContainerCollector.GetMsgStrQuality(true), BuildComponent.ItemBuildComponent.PSIItem.Title });
            }
            if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
            {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_tranport_item_to_construction01"), new string[] { CurrentNpc.NpcItemUseController.GetMsgStrTransportQuality(true), BuildComponent.ItemBuildComponent.PSIItem.Title });
            }
        }

        return null;
    }
    //UpdateJob-------------------------------------

    public override void UpdateJobServer()
    {
        // A single tick can advance through several stages. When collecting returns IS_READY, the
        // walking stage runs in the same call; when walking also returns IS_READY, the item is
        // added and the job finishes before the method returns. An IS_INVALID status returns at
        // once and leaves ProgressState unchanged. Any other status skips the later blocks,
        // because their stage test no longer matches.
        base.UpdateJobServer();

        // CheckServerValid finishes the job itself when it fails, so the return here only stops
        // further work on a job that has already ended.
        if (!CheckServerValid())
        {
            return;
        }

        if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
        {
            STATUS_PROGRESSSTATE statusItemContainer = UpdateNpcJobItemContainerCollectorServer(ItemContainerCollector, false, 1);

            // The craft spoiling-creature rule is re-checked on every collection tick after the
            // collector update, so a container that has stopped qualifying ends the job during
            // collection. The check does not run once the npc is walking.
            if (!CheckBuildComponentCraftValidServer())
            {
                return;
            }

            if (statusItemContainer == STATUS_PROGRESSSTATE.IS_INVALID)
            {
                return;
            }
            if (statusItemContainer == STATUS_PROGRESSSTATE.IS_READY)
            {
                ProgressState = PROGESSSTATE.BUILDCOMPONENT_NPCJOB;
            }
        }

        if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
        {
            STATUS_PROGRESSSTATE statusBCNJ = UpdateNpcJobBuildComponentNpcJobServer(BuildComponent, BUILDCOMPONENT_ACTION_TYPE.DO);

            if (statusBCNJ == STATUS_PROGRESSSTATE.IS_INVALID)
            {
                return;
            }
            if (statusBCNJ == STATUS_PROGRESSSTATE.IS_READY)
            {
                ProgressState = PROGESSSTATE.ADD_ITEM_TO_COMPONENT;
            }
        }

        // Hands the carried unit to the component according to Type. Most branches pass
        // ItemUnitTransport by ref, so the component can take from it directly. The carried unit
        // is then cleared and the stage moves to FINISHED in the same tick.
        if (ProgressState == PROGESSSTATE.ADD_ITEM_TO_COMPONENT)
        {
            if (Type == TYPE.BUILDCOMPONENT_REPAIR)
            {
                BuildComponent.BCR.AddFromItemContainerCollectorServer(ItemContainerCollector, ref CurrentNpc.NpcItemUseController.ItemUnitTransport, SlotIndex);
            }
            else if (Type == TYPE.BUILDCOMPONENT_BED)
            {
                // For prison beds the prisoner is registered with the owner's prison manager
                // first, and only then is the creature linked immobilized to the bed slot.
                // Ordinary and hospital beds only link.
                if (JobType == JOB_TYPE.PRISON)
                {
                    TryAddPrisonerServer();
                }
                StatusManager.NTLinkCreatureImmobilizedToBedServer(CurrentNpc, (BuildComponentBed)BuildComponent, SlotIndex, CurrentNpc.NpcItemUseController.ItemUnitTransport);
            }
            else if (Type == TYPE.BUILDCOMPONENT_DISPOSAL)
            {
                BuildComponent.BCI.NTAddItemSpecialServer(SlotIndex, ref CurrentNpc.NpcItemUseController.ItemUnitTransport);
            }
            else if (Type == TYPE.BUILDCOMPONENT_SPACEPROGRAM)
            {
                // Uses an as-cast and dereferences the result directly, so a component whose Type
                // is SPACEPROGRAM is expected to be a BuildComponentSpaceProgram.
                BuildComponentSpaceProgram buildComponentSP = BuildComponent as BuildComponentSpaceProgram;
                buildComponentSP.AddFromItemContainerCollectorServer(ItemContainerCollector, ref CurrentNpc.NpcItemUseController.ItemUnitTransport, SlotIndex);
            }
            else if (Type == TYPE.BUILDCOMPONENT_ANIMALCAGE)
            {
                // Animal cages add nothing to a component. The npc drops the carried container
                // while the animal-drop-immobilized flag is set, and the flag is reset right
                // after, so only this drop sees it.
                AITameManager.IC_TrySetAnimalDropImmobilized(true);
                CurrentNpc.NpcItemUseController.DropDownItemContainer();
                AITameManager.IC_TrySetAnimalDropImmobilized(false);
            }
            else
            {
                BuildComponent.BCI.NTAddItemServer(SlotIndex, ref CurrentNpc.NpcItemUseController.ItemUnitTransport);
            }
            CurrentNpc.NpcItemUseController.Clear();

            ProgressState = PROGESSSTATE.FINISHED;
        }

        // Finishing goes through NpcJobManager with the FINISHED reason, which leads to FinishJob
        // and the release of the locks.
        if (ProgressState == PROGESSSTATE.FINISHED)
        {
            NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_FINISHED);
        }
    }

    /// <summary>
    /// Resolves the owner's AI player and the creature the carried unit refers to. Because of the
    /// as-cast, a carried unit that is not an Npc gives a null prisoner to NT_AINpcPrisonAddServer.
    /// </summary>
    private void TryAddPrisonerServer()
    {
        AIPlayer aiPlayerOwner = AIPlayerManager.GetAIPlayer(CurrentNpc.NTIdentity.OwnerID);
        Npc prisoner = CurrentNpc.NpcItemUseController.ItemUnitTransport.ReferencedObject as Npc;

        AIPrisonManager.NT_AINpcPrisonAddServer(aiPlayerOwner, prisoner, BuildComponent as BuildComponentBed);
    }

    /// <summary>
    /// Per-tick server checks that depend on Type. Each failure finishes the job with its own
    /// reason and returns false. Space-program jobs end when the component is destroyed, and repair
    /// jobs end when repair becomes blocked on a component that still stands. Disposal jobs re-test
    /// the source container while collecting and the carried unit while walking. Every other type,
    /// and a disposal job whose component is not a BuildComponentDisposal, passes.
    /// </summary>
    private bool CheckServerValid()
    {
        if (Type == TYPE.BUILDCOMPONENT_SPACEPROGRAM)
        {
            if (BMF.IsBCDestroyed(BuildComponent))
            {
                NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_BUILDCOMPONENT_SPACEPROGRAM_INVALID);
                return false;
            }
        }
        else if (Type == TYPE.BUILDCOMPONENT_REPAIR)
        {
            if (!BMF.IsBCDestroyed(BuildComponent))
            {
                if (BuildComponent.BCR.IsRepairBlocked())
                {
                    NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_BUILDCOMPONENT_REPAIR_INVALID);
                    return false;
                }
            }
        }
        else if (Type == TYPE.BUILDCOMPONENT_DISPOSAL)
        {
            // Both disposal validity tests must pass. If either IsItemContainerValid or
            // IsItemContainerSecondValueValid fails, the job ends with ITEMCONTAINER_INVALID.
            BuildComponentDisposal bCD = BuildComponent as BuildComponentDisposal;
            if (bCD != null)
            {
                if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
                {
                    bool check01 = bCD.IsItemContainerValid(ItemContainerCollector.GetCurrentItemContainer());
                    bool check02 = bCD.IsItemContainerSecondValueValid(ItemContainerCollector.GetCurrentItemContainer());
                    if (!check01 || !check02)
                    {
                        NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_ITEMCONTAINER_INVALID);
                        return false;
                    }
                }

                if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
                {
                    bool check01 = bCD.IsItemContainerValid(CurrentNpc.NpcItemUseController.ItemUnitTransport);
                    bool check02 = bCD.IsItemContainerSecondValueValid(CurrentNpc.NpcItemUseController.ItemUnitTransport);
                    if (!check01 || !check02)
                    {
                        NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_ITEMCONTAINER_INVALID);
                        return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Only craft jobs are checked, and the cast throws if the component is not a
    /// BuildComponentCraft. The static ICVALID_ISONLYSPOILINGCREATURESALLOWED flag is global state
    /// read by ItemContainerManager, so it is set from the table's craft info just for this loop.
    /// It is reset to false on both the failure and the success path so that later checks do not
    /// see it.
    /// </summary>
    private bool CheckBuildComponentCraftValidServer()
    {
        if (Type == TYPE.BUILDCOMPONENT_CRAFT)
        {
            BuildComponentCraft bCC = (BuildComponentCraft)BuildComponent;
            ItemContainerManager.ICVALID_ISONLYSPOILINGCREATURESALLOWED = ((ItemBuildComponentCraft)bCC.ItemBuildComponent).PSIBuildCraftInfo.IsOnlySpoilingCreatureAllowed;

            foreach (ItemContainer itemContainer in ItemContainerCollector.ItemContainers)
            {
                if (!ItemContainerManager.CheckICValid_IsOnlySpoilingCreaturesAllowed(itemContainer))
                {
                    ItemContainerManager.ICVALID_ISONLYSPOILINGCREATURESALLOWED = false;
                    NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_ITEMCONTAINER_CREATURE_NOT_SPOILING);
                    return false;
                }
            }
            ItemContainerManager.ICVALID_ISONLYSPOILINGCREATURESALLOWED = false;
        }

        return true;
    }

    /// <summary>
    /// Client mirror of UpdateJobServer. It advances the same stages with the client-side collector
    /// and walk updates, but it adds no item and never finishes the job. ADD_ITEM_TO_COMPONENT just
    /// becomes FINISHED, and the server is left to finish the job.
    /// </summary>
    public override void UpdateJobClient()
    {
        base.UpdateJobClient();

        if (CheckClientInvalid())
        {
            return;
        }

        if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
        {
            STATUS_PROGRESSSTATE statusItemContainer = UpdateNpcJobItemContainerCollectorClient(ItemContainerCollector, false, 1);

            if (statusItemContainer == STATUS_PROGRESSSTATE.IS_INVALID)
            {
                return;
            }
            if (statusItemContainer == STATUS_PROGRESSSTATE.IS_READY)
            {
                ProgressState = PROGESSSTATE.BUILDCOMPONENT_NPCJOB;
            }
        }

        if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
        {
            STATUS_PROGRESSSTATE statusBCNJ = UpdateNpcJobBuildComponentNpcJobClient(BuildComponent, BUILDCOMPONENT_ACTION_TYPE.DO);

            if (statusBCNJ == STATUS_PROGRESSSTATE.IS_INVALID)
            {
                return;
            }
            if (statusBCNJ == STATUS_PROGRESSSTATE.IS_READY)
            {
                ProgressState = PROGESSSTATE.ADD_ITEM_TO_COMPONENT;
            }
        }

        if (ProgressState == PROGESSSTATE.ADD_ITEM_TO_COMPONENT)
        {
            ProgressState = PROGESSSTATE.FINISHED;
        }
    }

    /// <summary>
    /// Once the job has been marked invalid it stays invalid. A destroyed component marks it here,
    /// and the base class check then gives the result.
    /// </summary>
    protected override bool CheckClientInvalid()
    {
        if(IsClientInvalid)
        {
            return true;
        }

        if (BMF.IsBCDestroyed(BuildComponent))
        {
            SetIsClientInvalid();
        }

        return base.CheckClientInvalid();
    }

    /// <summary>
    /// Returns the first reason why a server job can no longer run, or null while it is still
    /// valid. Note that a true result from CheckServerAlreadyValid maps to ITEMCONTAINER_DESTROYED.
    /// Repair jobs also end when TerrainJobManager already has a terrain job on the component.
    /// </summary>
    public override JobFinishReason CheckIfJobAlreadyValidServer()
    {
        if (BMF.IsBCDestroyed(BuildComponent))
        {
            return JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED;
        }

        if (ItemContainerCollector.CheckServerAlreadyValid())
        {
            return JOB_FINISHREASON_ITEMCONTAINER_DESTROYED;
        }

        if (Type == TYPE.BUILDCOMPONENT_REPAIR)
        {
            if (BMF.IsBCDestroyed(BuildComponent))
            {
                return JOB_FINISHREASON_BUILDCOMPONENT_REPAIR_INVALID;
            }

            TerrainJobBase terrainJobExist = TerrainJobManager.CheckIfTerrainJobBuildComponentAlreadyExists(BuildComponent);
            if (terrainJobExist != null)
            {
                return JOB_FINISHREASON_BUILDCOMPONENT_REPAIR_INVALID;
            }
        }
        return null;
    }

    /// <summary>
    /// When a collector exists, its CheckAfterLoadValid result replaces the base check completely;
    /// the base is used only when there is no collector.
    /// </summary>
    public override bool CheckValidAfterLoadServer()
    {
        if (ItemContainerCollector != null)
        {
            return ItemContainerCollector.CheckAfterLoadValid();
        }

        return base.CheckValidAfterLoadServer();
    }

    /// <summary>
    /// Runs for every finish reason. The npc drops whatever it still carries; after a normal finish
    /// the add stage has already cleared the carried unit. The bed link, the component lock and the
    /// container locks are then released, and the FROM_COMBAT unarmed state is cleared, undoing
    /// each step of ReInit and Load.
    /// </summary>
    public override void FinishJob(JobFinishReason npcJobFinishReason, JobBase nextJob)
    {
        base.FinishJob(npcJobFinishReason, nextJob);

        CurrentNpc.NpcItemUseController.DropDownItemContainer();

        BedNpcSlot.TryLinkToBedOutside(CurrentNpc, BuildComponent as BuildComponentBed, false, SlotIndex);
        if (BuildComponent != null && !(BuildComponent is BuildComponentBed))
        {
            BuildComponent.ProgressLockInNpcProgress.SetLockedNT(CurrentNpc, false, CurrentNpc.NTIdentity.OwnerID);
        }

        ItemContainerCollector.SetLockedNT(CurrentNpc, false, CurrentNpc.NTIdentity.OwnerID);

        if (CurrentNpc != null && CheckType == CHECK_TYPE.FROM_COMBAT)
        {
            CurrentNpc.CreatureCombatController.SetIsUnArmedInCombatState(false);
        }
    }

    //Npc
    public static NpcJobTransportItemToBuildComponent CreateFromNTS(NTS_NpcJobTransportItemToBuildComponentInit nts)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        npc.NpcJobController.SetNewNpcJob(null, GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));

        NpcJobTransportItemToBuildComponent npcJob = new NpcJobTransportItemToBuildComponent();
        npcJob.ReInit(npc, nts);

        npc.NpcJobController.SetNewNpcJob(npcJob, null);
        return npcJob;
    }

    /// <summary>
    /// Reports the unit the job is about. While collecting, this is the unit in the current source
    /// container if there is one. Otherwise, and in every later stage, it is the npc's carried
    /// unit. A job without an npc gives ItemUnitResource.Null().
    /// </summary>
    public ItemUnitResource GetItemUnitTransport()
    {
        if (CurrentNpc == null)
        {
            return ItemUnitResource.Null();
        }

        if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
        {
            ItemContainer currentItemContainer = ItemContainerCollector.GetCurrentItemContainer();
            if (currentItemContainer != null)
            {
                return currentItemContainer.ItemSlot.ItemUnit;
            }
            else
            {
                return CurrentNpc.NpcItemUseController.ItemUnitTransport;
            }
        }
        else
        {
            return CurrentNpc.NpcItemUseController.ItemUnitTransport;
        }
    }

    //server//-----------------------------------------
    public static bool CheckNTSValidServer(ref NTS_NpcJobTransportItemToBuildComponentInit nts, ref INVALID invalid, int ownerID)
    {
        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);

        TYPE type = (TYPE)nts.Type;
        if (type == TYPE.BUILDCOMPONENT_REPAIR)
        {
            return CheckNTSValidServerRepair(ref nts, ref invalid, ownerID);
        }
        else if (type == TYPE.BUILDCOMPONENT_CRAFT)
        {
            return CheckNTSValidServerCraft(ref nts, ref invalid, ownerID);
        }
        else if (type == TYPE.BUILDCOMPONENT_RECOURCEBURN)
        {
            return CheckNTSValidServerRecourceBurn(ref nts, ref invalid, ownerID);
        }
        else if (type == TYPE.BUILDCOMPONENT_ARTILLERY)
        {
            return CheckNTSValidServerArtillery(ref nts, ref invalid, ownerID);
        }
        else if (type == TYPE.BUILDCOMPONENT_GRAVE)
        {
            return CheckNTSValidServerGrave(ref nts, ref invalid, ownerID);
        }
        else if (type == TYPE.BUILDCOMPONENT_BED)
        {
            return CheckNTSValidServerBed(ref nts, ref invalid, ownerID);
        }
        else if (type == TYPE.BUILDCOMPONENT_DISPOSAL)
        {
            return CheckNTSValidServerDisposal(ref nts, ref invalid, ownerID);
        }
        else if (type == TYPE.BUILDCOMPONENT_SPACEPROGRAM)
        {
            return CheckNTSValidServerSpaceProgram(ref nts, ref invalid, ownerID);
        }
        else if (type == TYPE.BUILDCOMPONENT_ANIMALCAGE)
        {
            return CheckNTSValidServerAnimalCage(ref nts, ref invalid, ownerID);
        }
        return false;
    }

    /// <summary>
    /// Offers for one chosen component, picked by runtime type through as-casts and Unity's
    /// object-to-bool test. Craft, resource-burn, grave and space-program builders return the
    /// shared list themselves. Artillery and disposal add at most one entry. Beds, repair and
    /// animal cages fall through to the empty list cleared at the start.
    /// </summary>
    public static List<JobSelectInfo> CreateJobSelectInfosDirect(Npc npc, BuildComponent buildComponent, bool isPlayerCommand)
    {
        jobSelectInfos.Clear();

        BuildComponentCraft buildComponentCraft = buildComponent as BuildComponentCraft;
        if (buildComponentCraft)
        {
            return CreateJobSelectInfosCraftDirectJob(npc, buildComponent, isPlayerCommand);
        }

        BuildComponentResourceBurner buildComponentResourceBurner = buildComponent as BuildComponentResourceBurner;
        if (buildComponentResourceBurner)
        {
            return CreateJobSelectInfosRecourceBurnDirectJob(npc, buildComponent);
        }

        BuildComponentArtillery buildComponentArtillery = buildComponent as BuildComponentArtillery;
        if (buildComponentArtillery)
        {
            JobSelectInfo jobSelectInfo01 = CreateJobSelectInfosArtillery(npc, buildComponent);
            if (!jobSelectInfo01.IsNull)
            {
                jobSelectInfos.Add(jobSelectInfo01);
            }
            return jobSelectInfos;
        }

        BuildComponentGrave buildComponentGrave = buildComponent as BuildComponentGrave;
        if (buildComponentGrave)
        {
            return CreateJobSelectInfosGrave(npc, buildComponent);
        }

        BuildComponentDisposal buildComponentDisposal = buildComponent as BuildComponentDisposal;
        if (buildComponentDisposal)
        {
            JobSelectInfo jobSelectInfo01 = CreateJobSelectInfosDisposal(npc, buildComponent);
            if (!jobSelectInfo01.IsNull)
            {
                jobSelectInfos.Add(jobSelectInfo01);
            }
            return jobSelectInfos;
        }

        BuildComponentSpaceProgram buildComponentSP = buildComponent as BuildComponentSpaceProgram;
        if (buildComponentSP)
        {
            return CreateJobSelectInfosSpaceProgram(npc, buildComponent);
        }

        return jobSelectInfos;
    }

    /// <summary>
    /// Offers for an immobilized creature, given by its status controller. Each builder returns
    /// Null when the controller does not fit, for example a non-npc for bed and prison, or a
    /// non-animal for the cage, so usually at most one or two entries remain.
    /// </summary>
    public static List<JobSelectInfo> CreateJobSelectInfos(Npc npc, StatusController statusController)
    {
        jobSelectInfos.Clear();

        JobSelectInfo jobSelectInfo01 = CreateJobSelectInfosBed(npc, statusController);
        if (!jobSelectInfo01.IsNull)
        {
            jobSelectInfos.Add(jobSelectInfo01);
        }

        JobSelectInfo jobSelectInfo02 = CreateJobSelectInfosPrison(npc, statusController);
        if (!jobSelectInfo02.IsNull)
        {
            jobSelectInfos.Add(jobSelectInfo02);
        }

        JobSelectInfo jobSelectInfo03 = CreateJobSelectInfosAnimalCage(npc, statusController);
        if (!jobSelectInfo03.IsNull)
        {
            jobSelectInfos.Add(jobSelectInfo03);
        }

        return jobSelectInfos;
    }

    /// <summary>
    /// In combat only the prison offer is built. Bed and animal-cage offers are left out.
    /// </summary>
    public static List<JobSelectInfo> CreateJobSelectInfosCombat(Npc npc, StatusController statusController)
    {
        jobSelectInfos.Clear();

        JobSelectInfo jobSelectInfo02 = CreateJobSelectInfosPrison(npc, statusController);
        if (!jobSelectInfo02.IsNull)
        {
            jobSelectInfos.Add(jobSelectInfo02);
        }

        return jobSelectInfos;
    }

    //jobs---------------------------------------------------------
    //NTS-----------------------
    //Disposal
    private static bool CheckNTSValidServerDisposal(ref NTS_NpcJobTransportItemToBuildComponentInit nts, ref INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentDisposal buildComponentDisposal = NTIdentityManager.GetObjectAs<BuildComponentDisposal>(nts.NTIdentityIDBuildComponent);
        CHECK_TYPE checkType = (CHECK_TYPE)nts.CheckType;
        if (checkType == CHECK_TYPE.NORMAL)
        {
            if (!CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid))
            {
                return false;
            }
        }
        else
        {
            if (!CheckCreatureGeneralValidIgnoreCombat(npc, ownerID, nts.GetType(), ref invalid))
            {
                return false;
            }
        }
        if (!CheckBuildComponentValid(npc, buildComponentDisposal, ref invalid, true))
        {
            return false;
        }
        if (!CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid, true))
        {
            return false;
        }

        ItemContainer tempItemContainer = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTS_ItemContainerCollector.NTIdentidyIDs[0]);
        int freeSlotIndex = buildComponentDisposal.GetFreeSlotIndex();
        bool check01 = buildComponentDisposal.IsItemContainerValid(tempItemContainer);
        bool check02 = buildComponentDisposal.IsItemContainerSecondValueValid(tempItemContainer);
        if (freeSlotIndex != nts.SlotIndex)
        {
            return false;
        }
        if (!check01)
        {
            return false;
        }
        if (!check02)
        {
            return false;
        }
        if (!CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
        {
            return false;
        }
        if (!buildComponentDisposal.IsDisposalSlotNull(nts.SlotIndex))
        {
            return false;
        }

        // Replaces the client-sent struct with one built from server objects. The collector is
        // rebuilt from its NTS, the path target comes from the client's path init through
        // ConvertToTerrainBlockTarget, and its end rotation is kept. The other per-type validators
        // end the same way.
        nts = CreateNTS(npc, checkType, new ItemContainerCollector(nts.NTS_ItemContainerCollector), buildComponentDisposal,
             (TYPE)nts.Type, nts.ItemIndex, nts.SlotIndex,
            nts.JobID, nts.IsChangeJob, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        return true;
    }

    /// <summary>
    /// Sorts the disposal list by distance from the npc through TDistanceSearch and returns the
    /// first offer that is not invalid. The nearest usable disposal therefore wins, and none gives
    /// JobSelectInfo.Null().
    /// </summary>
    public static JobSelectInfo SearchNpcJobDisposal(Npc npc)
    {
        List<BuildComponent> sortedList = TDistanceSearch.CreateSortedBuildComponentsListSL<BuildComponentDisposal>(npc.transform.position,
            MainManager.BuildingManager.BuildComponentsDisposal);
        foreach (BuildComponentDisposal buildComponentDisposal in sortedList)
        {
            JobSelectInfo jobSelectInfo = CreateJobSelectInfosDisposal(npc, buildComponentDisposal);
            if (!jobSelectInfo.IsInvalid())
            {
                return jobSelectInfo;
            }
        }
        return JobSelectInfo.Null();
    }

    //Disposal
    private static JobSelectInfo CreateJobSelectInfosDisposal(Npc npc, BuildComponent buildComponent)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoDisposalTransportTo);

        BuildComponentDisposal buildComponentDisposal = buildComponent as BuildComponentDisposal;
        if (!buildComponentDisposal)
        {
            return jobSelectInfo.RetNull();
        }
        int freeSlotIndex = buildComponentDisposal.GetFreeSlotIndex();
        if (freeSlotIndex == -1)
        {
            return jobSelectInfo.RetNull();
        }
        if (!CheckOwner(npc, buildComponentDisposal, ref DEAD_INVALID))
        {
            return jobSelectInfo.RetNull();
        }
        if (buildComponentDisposal.BCM.IsForbid())
        {
            return jobSelectInfo.RetNull();
        }
        if (buildComponentDisposal.ProgressLockInNpcProgress.IsLocked())
        {
            return jobSelectInfo.RetNull();
        }
        float npcNormalSpeedTemp = -1f;
        TerrainBlock endTerrainBlock = buildComponentDisposal.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref npcNormalSpeedTemp);
        if (endTerrainBlock == null)
        {
            return jobSelectInfo.RetNull();
        }

        //check Itemcontainer
        ItemContainerCollector tempItemContainerCollector = null;
        for (int i = 0; i < buildComponentDisposal.DisposalItemInfos.Count; i++)
        {
            BuildComponentDisposal.DisposalItemInfo disposalItemInfo = buildComponentDisposal.DisposalItemInfos[i];
            if (!disposalItemInfo.IsValid)
            {
                continue;
            }

            // GetItemContainerCollector fills the collector through ref. The loop stops at the
            // first non-null collector, so earlier DisposalItemInfos take priority.
            buildComponentDisposal.GetItemContainerCollector(ref tempItemContainerCollector, npc, disposalItemInfo);
            if (tempItemContainerCollector == null)
            {
                continue;
            }
            else
            {
                break;
            }
        }

        if (tempItemContainerCollector == null)
        {
            return jobSelectInfo.RetNull();
        }
        ItemContainerCollector itemContainerCollectorTemp = tempItemContainerCollector;

        string itemCraftBuildComponentName = buildComponentDisposal.ItemBuildComponent.PSIItem.Title;
        string msgTemp = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction"),
            new string[] { itemContainerCollectorTemp.GetMsgStrWithOutCount(), itemCraftBuildComponentName });

        // The offer uses the free slot found above as SlotIndex. CheckNTSValidServerDisposal later
        // requires that this is still the disposal's free slot.
        jobSelectInfo.NTS = CreateNTS(
            npc, CHECK_TYPE.NORMAL, itemContainerCollectorTemp, buildComponent, TYPE.BUILDCOMPONENT_DISPOSAL, 0, freeSlotIndex, 0, false, endTerrainBlock, npcNormalSpeedTemp);
        return jobSelectInfo.RetValidWithMsg(msgTemp);
    }

    /// <summary>
    /// Offers to carry one chosen container of toxic waste to the first disposal, in list order,
    /// that accepts it. Disposals that are not owned or are forbidden are skipped silently. Locked,
    /// full or unsuitable ones set the flags used to explain the failure. A disposal that qualifies
    /// but has no reachable work tile is skipped without setting a flag.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoDisposalDirectJob(Npc npc, ItemContainer itemContainer)
    {
        if (itemContainer == null ||
            !itemContainer.ItemSlot.ItemUnit.Item.PSIDecay.IsToxicWaste ||
            !CheckOwner(npc, itemContainer, ref DEAD_INVALID) ||
            itemContainer.IsLocked())
        {
            return JobSelectInfo.Null();
        }
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoDisposalTransportTo);

        // isBCFull starts true and becomes false only when a disposal that passed the owner,
        // forbid and lock tests has a free slot. So if every disposal is locked or forbidden, the
        // full message is shown. Example: disposal A is locked and disposal B has no free slot.
        // checkIfBCinvalid becomes true, isBCFull stays true, and the full message wins.
        bool isBCFull = true;
        bool checkIfBCinvalid = false;
        bool checkIfBCItemContainerinvalid = false;
        if (MainManager.BuildingManager.BuildComponentsDisposal.Count == 0)
        {
            return JobSelectInfo.Null();
        }
        foreach (BuildComponentDisposal buildComponentDisposal in MainManager.BuildingManager.BuildComponentsDisposal)
        {
            if (!CheckOwner(npc, buildComponentDisposal, ref DEAD_INVALID))
            {
                continue;
            }
            if (buildComponentDisposal.BCM.IsForbid())
            {
                continue;
            }

            if (buildComponentDisposal.ProgressLockInNpcProgress.IsLocked())
            {
                checkIfBCinvalid = true;
                continue;
            }
            int freeSlotIndex = buildComponentDisposal.GetFreeSlotIndex();
            bool check01 = buildComponentDisposal.IsItemContainerValid(itemContainer);
            bool check02 = buildComponentDisposal.IsItemContainerSecondValueValid(itemContainer);
            if (freeSlotIndex != -1)
            {
                isBCFull = false;
            }
            if (freeSlotIndex == -1)
            {
                continue;
            }
            if (!check01 || !check02)
            {
                checkIfBCItemContainerinvalid = true;
                continue;
            }

            float npcNormalSpeedTemp = -1f;
            TerrainBlock endTerrainBlock = buildComponentDisposal.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref npcNormalSpeedTemp);
            if (endTerrainBlock == null)
            {
                continue;
            }

            // This collector is built only to produce the message text. The NTS receives its own
            // new collector over the same container with count 1.
            ItemContainerCollector itemContainerCollectorTemp = new ItemContainerCollector(itemContainer, 1);

            jobSelectInfo.NTS = CreateNTS(
                npc, CHECK_TYPE.NORMAL, new ItemContainerCollector(itemContainer, 1), buildComponentDisposal, TYPE.BUILDCOMPONENT_DISPOSAL, 0, freeSlotIndex, 0, false,
                endTerrainBlock, npcNormalSpeedTemp);

            string itemCraftBuildComponentName = buildComponentDisposal.ItemBuildComponent.PSIItem.Title;
            string msgTemp = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction"),
                 new string[] { itemContainerCollectorTemp.GetMsgStr(), itemCraftBuildComponentName });

            return jobSelectInfo.RetValidWithMsg(msgTemp);
        }

        string msgDisposal = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction_disposal"), new string[] { itemContainer.ItemSlot.ItemUnit.GetMsgStringWithOutCount() });
        // Message priority is full, then unsuitable item, then locked. With no flag set, for
        // example when every disposal was unowned or had no reachable work tile, the result is
        // Null with no message.
        if (isBCFull)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgDisposal + MSG_BC_FULL, INVALID.UNKNOWN);
        }
        else if (checkIfBCItemContainerinvalid)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgDisposal + MSG_BC_INVALID, INVALID.UNKNOWN);
        }
        else if (checkIfBCinvalid)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgDisposal + MSG_BC_LOCKED, INVALID.UNKNOWN);
        }
        return JobSelectInfo.Null();
    }

    //Grave

    private static bool CheckNTSValidServerGrave(ref NTS_NpcJobTransportItemToBuildComponentInit nts, ref INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentGrave buildComponentGrave = NTIdentityManager.GetObjectAs<BuildComponentGrave>(nts.NTIdentityIDBuildComponent);
        CHECK_TYPE checkType = (CHECK_TYPE)nts.CheckType;
        if (checkType == CHECK_TYPE.NORMAL)
        {
            if (!CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid))
            {
                return false;
            }
        }
        else
        {
            if (!CheckCreatureGeneralValidIgnoreCombat(npc, ownerID, nts.GetType(), ref invalid))
            {
                return false;
            }
        }
        if (!CheckBuildComponentValid(npc, buildComponentGrave, ref invalid, true))
        {
            return false;
        }
        if (!CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid, true))
        {
            return false;
        }
        if (!CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
        {
            return false;
        }
        if (buildComponentGrave.IsRightCreatureOnIt())
        {
            return false;
        }
        nts = CreateNTS(npc, checkType, new ItemContainerCollector(nts.NTS_ItemContainerCollector), buildComponentGrave,
            (TYPE)nts.Type, nts.ItemIndex, nts.SlotIndex,
            nts.JobID, nts.IsChangeJob, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        return true;
    }

    /// <summary>
    /// Graves are tried in BuildingManager list order, without distance sorting. The first offer
    /// over all graves and slots that is not invalid is returned.
    /// </summary>
    public static JobSelectInfo SearchNpcJobGrave(Npc npc)
    {
        foreach (BuildComponentGrave component in MainManager.BuildingManager.BuildComponentsGrave)
        {
            jobSelectInfos = CreateJobSelectInfosGrave(npc, component);
            foreach (JobSelectInfo jobSelectInfo in jobSelectInfos)
            {
                if (!jobSelectInfo.IsInvalid())
                {
                    return jobSelectInfo;
                }
            }
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// One offer per GraveNpcSlots entry, built by the slot overload. Null results are dropped, and
    /// invalid ones are kept so that their messages can be shown.
    /// </summary>
    private static List<JobSelectInfo> CreateJobSelectInfosGrave(Npc npc, BuildComponent buildComponent)
    {
        jobSelectInfos.Clear();
        BuildComponentGrave buildComponentGrave = buildComponent as BuildComponentGrave;
        if (!buildComponentGrave)
        {
            return jobSelectInfos;
        }

        for (int i = 0; i < buildComponentGrave.GraveNpcSlots.Count; i++)
        {
            JobSelectInfo jobSelectInfoTemp = CreateJobSelectInfosGrave(npc, buildComponent, i);
            if (!jobSelectInfoTemp.IsNull)
            {
                jobSelectInfos.Add(jobSelectInfoTemp);
            }
        }
        return jobSelectInfos;
    }

    /// <summary>
    /// A grave slot offer needs a creature assigned to the slot (ReferencedNpc), ownership, no
    /// progress lock, a reachable work tile, and a collector from the grave for that slot, searched
    /// from the npc's current tile. Both a missing work tile and a missing collector report
    /// MSG_NOPATH. The slot index is sent as SlotIndex.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfosGrave(Npc npc, BuildComponent buildComponent, int slotIndex)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);

        BuildComponentGrave buildComponentGrave = buildComponent as BuildComponentGrave;
        if (!buildComponentGrave)
        {
            return jobSelectInfo.RetNull();
        }
        if (buildComponentGrave.IsRightCreatureOnIt())
        {
            return jobSelectInfo.RetNull();
        }
        string specialItemCraftBuildComponentName = buildComponentGrave.ItemBuildComponent.PSIItem.Title;
        string msgTempInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction_invalid"),
            new string[] { ItemDataBase.GetItemByID<ItemColonist>(10).PSIItem.Title, specialItemCraftBuildComponentName });
        if (!CheckOwner(npc, buildComponentGrave, ref DEAD_INVALID))
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOMAIN, INVALID.UNKNOWN);
        }

        if (buildComponentGrave.GraveNpcSlots[slotIndex].ReferencedNpc == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NO_COLONIST_SELECTED, INVALID.UNKNOWN);
        }

        if (buildComponentGrave.ProgressLockInNpcProgress.IsLocked())
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_USED(buildComponentGrave.ProgressLockInNpcProgress.GetReferencedObject()), INVALID.UNKNOWN);
        }

        float npcNormalSpeedTemp = -1f;
        TerrainBlock terrainBlockTemp = buildComponentGrave.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref npcNormalSpeedTemp);
        if (terrainBlockTemp == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOPATH, INVALID.UNKNOWN);
        }

        ItemContainerCollector itemContainerCollectorTemp = buildComponentGrave.GetItemContainerCollector(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, slotIndex);
        if (itemContainerCollectorTemp == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOPATH, INVALID.UNKNOWN);
        }

        jobSelectInfo.NTS = CreateNTS(
            npc, CHECK_TYPE.NORMAL, itemContainerCollectorTemp, buildComponent, TYPE.BUILDCOMPONENT_GRAVE, 0, slotIndex, 0, false, terrainBlockTemp, npcNormalSpeedTemp);

        string msgTemp = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction"),
                 new string[] { itemContainerCollectorTemp.GetMsgStr(), specialItemCraftBuildComponentName });
        return jobSelectInfo.RetValidWithMsg(msgTemp);
    }
    //---------------------------

    public static JobSelectInfo CreateJobSelectInfoGraveDirectJob(Npc npc, ItemContainer itemContainer)
    {
        if (itemContainer == null || !itemContainer.ItemSlot.ItemUnit.IsSpecialItem() ||
            !CheckOwner(npc, itemContainer, ref DEAD_INVALID) || itemContainer.IsLocked())
        {
            return JobSelectInfo.Null();
        }
        if (!CheckItemContainerTransportValid(itemContainer, ref DEAD_INVALID))
        {
            return JobSelectInfo.Null();
        }

        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoGraveTransportTo);

        foreach (BuildComponentGrave buildComponentGrave in MainManager.BuildingManager.BuildComponentsGrave)
        {
            int freeSlotIndex = 0;
            if (!CheckOwner(npc, buildComponentGrave, ref DEAD_INVALID))
            {
                continue;
            }
            if (buildComponentGrave.ProgressLockInNpcProgress.IsLocked())
            {
                continue;
            }

            if (!buildComponentGrave.IsItemContainerValid(npc, itemContainer, ref freeSlotIndex))
            {
                continue;
            }
            
            float npcNormalSpeedTemp = -1f;
            TerrainBlock endTerrainBlock = buildComponentGrave.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref npcNormalSpeedTemp);
            if (endTerrainBlock == null)
            {
                continue;
            }

            ItemContainerCollector itemContainerCollectorTemp = new ItemContainerCollector(itemContainer, 1);

            jobSelectInfo.NTS = CreateNTS(
                npc, CHECK_TYPE.NORMAL, new ItemContainerCollector(itemContainer, 1), buildComponentGrave, TYPE.BUILDCOMPONENT_GRAVE, 0, freeSlotIndex, 0, false,
                endTerrainBlock, npcNormalSpeedTemp);

            string itemCraftBuildComponentName = buildComponentGrave.ItemBuildComponent.PSIItem.Title;
            string msgTemp = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction"),
                 new string[] { itemContainerCollectorTemp.GetMsgStr(), itemCraftBuildComponentName });

            return jobSelectInfo.RetValidWithMsg(msgTemp);
        }
        return JobSelectInfo.Null();
    }

    //Artillery
    private static bool CheckNTSValidServerArtillery(ref NTS_NpcJobTransportItemToBuildComponentInit nts, ref INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentArtillery buildComponentArtillery = NTIdentityManager.GetObjectAs<BuildComponentArtillery>(nts.NTIdentityIDBuildComponent);
        CHECK_TYPE checkType = (CHECK_TYPE)nts.CheckType;
        if (checkType == CHECK_TYPE.NORMAL)
        {
            if (!CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid))
            {
                return false;
            }
        }
        else
        {
            if (!CheckCreatureGeneralValidIgnoreCombat(npc, ownerID, nts.GetType(), ref invalid))
            {
                return false;
            }
        }
        if (!CheckBuildComponentValid(npc, buildComponentArtillery, ref invalid, true))
        {
            return false;
        }
        if (!CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid, true))
        {
            return false;
        }
        if (!CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
        {
            return false;
        }

        nts = CreateNTS(npc, checkType, new ItemContainerCollector(nts.NTS_ItemContainerCollector), buildComponentArtillery,
            (TYPE)nts.Type, nts.ItemIndex, nts.SlotIndex, nts.JobID, nts.IsChangeJob, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);

        return true;
    }

    /// <summary>
    /// AI variant. It scans every artillery, marks the offer FROM_COMBAT and searches only
    /// auto-reload guns. Ownership is left to CheckOwner inside the builder, so foreign guns come
    /// back invalid and are passed over.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoArtilleryAIServer(Npc npc)
    {
        foreach (BuildComponentArtillery buildComponentArtillery in MainManager.BuildingManager.BuildComponentsArtillery)
        {
            JobSelectInfo jobSelectInfo = CreateJobSelectInfosArtillery(npc, buildComponentArtillery, true, CHECK_TYPE.FROM_COMBAT);
            if (!jobSelectInfo.IsInvalid())
            {
                return jobSelectInfo;
            }
        }

        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Player-side variant that skips guns of other owners before building, and uses NORMAL
    /// checking.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoArtilleryServer(Npc npc)
    {
        foreach (BuildComponentArtillery buildComponentArtillery in MainManager.BuildingManager.BuildComponentsArtillery)
        {
            if (buildComponentArtillery.NTIdentity.OwnerID != npc.NTIdentity.OwnerID)
            {
                continue;
            }
            JobSelectInfo jobSelectInfo = CreateJobSelectInfosArtillery(npc, buildComponentArtillery, true);
            if (!jobSelectInfo.IsInvalid())
            {
                return jobSelectInfo;
            }
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// An artillery that is fully loaded, or over its ammo maximum while holding valid ammo, gives
    /// Null. Searches (isSearch true) also give Null for guns without auto reload. The remaining
    /// failures return invalid offers with a reason that names the current ammo item. The offer
    /// uses ItemIndex 0 and SlotIndex 0.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfosArtillery(Npc npc, BuildComponent buildComponent, bool isSearch = false, CHECK_TYPE checkType = CHECK_TYPE.NORMAL)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);

        BuildComponentArtillery buildComponentArtillery = buildComponent as BuildComponentArtillery;
        if (!buildComponentArtillery)
        {
            return jobSelectInfo.RetNull();
        }
        string itemCraftBuildComponentName = buildComponentArtillery.ItemBuildComponent.PSIItem.Title;
        string msgTempInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction_invalid"), new string[] { buildComponentArtillery.CurrentAmmoItem.PSIItem.Title, itemCraftBuildComponentName });
        if (buildComponentArtillery.IsFullLoaded())
        {
            return jobSelectInfo.RetNull();
        }
        if (buildComponentArtillery.IsOverAmmoMaxAmmo() && buildComponentArtillery.IsAmmoValid())
        {
            return jobSelectInfo.RetNull();
        }
        if (isSearch)
        {
            if (!buildComponentArtillery.IsAutoReload)
            {
                return jobSelectInfo.RetNull();
            }
        }
        if (!CheckOwner(npc, buildComponentArtillery, ref DEAD_INVALID))
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOMAIN, INVALID.UNKNOWN);
        }
        if (buildComponentArtillery.ProgressLockInNpcProgress.IsLocked())
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_USED(buildComponentArtillery.ProgressLockInNpcProgress.GetReferencedObject()), INVALID.UNKNOWN);
        }
        ItemContainerCollector itemContainerCollector = buildComponentArtillery.GetItemContainerCollectorForAmmoAdd(npc);
        if (itemContainerCollector == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOITEM, INVALID.UNKNOWN);
        }
        float npcNormalSpeedTemp = -1f;
        TerrainBlock endTerrainBlock = buildComponentArtillery.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref npcNormalSpeedTemp);
        if (endTerrainBlock == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(Item.GetNameOfItem(buildComponentArtillery.ItemBuildComponent) + MSG_NOPATH, INVALID.UNKNOWN);
        }

        jobSelectInfo.NTS = CreateNTS(
                npc, checkType, itemContainerCollector, buildComponent, TYPE.BUILDCOMPONENT_ARTILLERY, 0, 0, 0, false, endTerrainBlock, npcNormalSpeedTemp);

        string msgTemp = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction"),
                 new string[] { itemContainerCollector.GetMsgStr(), itemCraftBuildComponentName });

        return jobSelectInfo.RetValidWithMsg(msgTemp);
    }
    //Spaceprogram
    private static bool CheckNTSValidServerSpaceProgram(ref NTS_NpcJobTransportItemToBuildComponentInit nts, ref INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentSpaceProgram buildComponentSP = NTIdentityManager.GetObjectAs<BuildComponentSpaceProgram>(nts.NTIdentityIDBuildComponent);
        CHECK_TYPE checkType = (CHECK_TYPE)nts.CheckType;
        if (checkType == CHECK_TYPE.NORMAL)
        {
            if (!CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid))
            {
                return false;
            }
        }
        else
        {
            if (!CheckCreatureGeneralValidIgnoreCombat(npc, ownerID, nts.GetType(), ref invalid))
            {
                return false;
            }
        }
        if (!CheckBuildComponentValid(npc, buildComponentSP, ref invalid, true))
        {
            return false;
        }
        if (!CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid, true))
        {
            return false;
        }
        if (!CheckBuildComponentSpaceProgramTransportToValid(npc, buildComponentSP, nts.SlotIndex, nts.ItemIndex, ItemDataBase.GetItemByID(nts.NTS_ItemContainerCollector.ItemID), nts.NTS_ItemContainerCollector.RemoveCount, ref invalid))
        {
            return false;
        }
        if (!CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
        {
            return false;
        }

        nts = CreateNTS(npc, checkType, new ItemContainerCollector(nts.NTS_ItemContainerCollector), buildComponentSP,
            (TYPE)nts.Type, nts.ItemIndex, nts.SlotIndex,
            nts.JobID, nts.IsChangeJob, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        return true;
    }

    /// <summary>
    /// Scans only space-program components of the npc's owner, in list order, and returns the first
    /// slot offer that is not invalid.
    /// </summary>
    public static JobSelectInfo SearchNpcJobSpaceProgramServer(Npc npc)
    {
        foreach (BuildComponent component in MainManager.BuildingManager.BuildComponentsSpaceProgram)
        {
            if (component.NTIdentity.OwnerID != npc.NTIdentity.OwnerID)
            {
                continue;
            }
            jobSelectInfos = CreateJobSelectInfosSpaceProgram(npc, component);
            foreach (JobSelectInfo jobSelectInfo in jobSelectInfos)
            {
                if (!jobSelectInfo.IsInvalid())
                {
                    return jobSelectInfo;
                }
            }
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Builds one offer per BCIB slot of the module currently being built. A missing module or BCIB
    /// yields the empty shared list.
    /// </summary>
    public static List<JobSelectInfo> CreateJobSelectInfosSpaceProgram(Npc npc, BuildComponent buildComponent)
    {
        jobSelectInfos.Clear();
        BuildComponentSpaceProgram buildComponentSP = buildComponent as BuildComponentSpaceProgram;
        if (buildComponentSP == null)
        {
            return jobSelectInfos;
        }

        BuildComponentSpaceProgram.SPBuildModuleInfo spBuildModuleInfo = buildComponentSP.GetCurrentSPBuildModuleInfo();
        if (spBuildModuleInfo == null)
        {
            return jobSelectInfos;
        }

        BCIB bCIB = spBuildModuleInfo.BCIB;

        if (bCIB == null)
        {
            return jobSelectInfos;
        }

        for (int i = 0; i < bCIB.BCIBSlots.Count; i++)
        {
            JobSelectInfo jobSelectInfoTemp = CreateJobSelectInfosSpaceProgram(npc, buildComponentSP, i);
            if (!jobSelectInfoTemp.IsNull)
            {
                jobSelectInfos.Add(jobSelectInfoTemp);
            }
        }

        return jobSelectInfos;
    }

    /// <summary>
    /// Asks the module's BCIB for a collector for this slot from the npc's current tile. A FULL
    /// slot gives Null. Otherwise the failures are checked in order: not owned, not researched,
    /// slot locked, paused, component locked, no resource, unknown, no build tile. The invalid
    /// message names the item only when a collector was found. The offer stores the component State
    /// as ItemIndex and targets the build tile, not the action tile.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfosSpaceProgram(Npc npc, BuildComponentSpaceProgram buildComponent, int slotIndex, CHECK_TYPE checkType = CHECK_TYPE.NORMAL)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoSpaceProgramBuildTransportTo);

        if (!buildComponent.IsBuildToValid())
        {
            return jobSelectInfo.RetNull();
        }

        BuildComponentSpaceProgram.SPBuildModuleInfo spBuildModuleInfo = buildComponent.GetCurrentSPBuildModuleInfo();
        if (spBuildModuleInfo == null)
        {
            return jobSelectInfo.RetNull();
        }

        BCIB bCIB = spBuildModuleInfo.BCIB;
        ItemContainerCollector tempItemCollector = null;
        BCIB.ITEMCONTAINER_RETURN_TYPE type = bCIB.TryGetItemContainerCollector(ref tempItemCollector, npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, npc.NTIdentity.OwnerID, slotIndex);

        string itemCraftBuildComponentName = buildComponent.ItemBuildComponent.PSIItem.Title;
        string msgTempInvalid;
        if (tempItemCollector == null)
        {
            msgTempInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction_invalid01"), new string[] { itemCraftBuildComponentName });
        }
        else
        {
            msgTempInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction_invalid"), new string[] { tempItemCollector.Item.PSIItem.Title, itemCraftBuildComponentName });
        }
        if (type == BCIB.ITEMCONTAINER_RETURN_TYPE.FULL)
        {
            return jobSelectInfo.RetNull();
        }
        if (!CheckOwner(npc, buildComponent, ref DEAD_INVALID))
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOMAIN, INVALID.UNKNOWN);
        }
        if (!spBuildModuleInfo.IsResearched())
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOT_RESEARCHED, INVALID.UNKNOWN);
        }

        if (bCIB.IsLockedAtSlot(slotIndex))
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_USED(bCIB.GetLockedObjectAtSlot(slotIndex)), INVALID.UNKNOWN);
        }
        if (buildComponent.IsPaused)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_SPACEPROGRAM_DISABLED, INVALID.UNKNOWN);
        }
        if (buildComponent.IsLocked())
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_USED(buildComponent.GetLockedObject()), INVALID.UNKNOWN);
        }

        if (type == BCIB.ITEMCONTAINER_RETURN_TYPE.NO_RES_FOUND)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOITEM, INVALID.UNKNOWN);
        }
        if (type == BCIB.ITEMCONTAINER_RETURN_TYPE.NULL)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_UNKNOWN, INVALID.UNKNOWN);
        }
        float npcNormalSpeedBuild = -1f;
        TerrainBlock terrainBlock = buildComponent.GetValidTerrainBlockForNpcBuild(npc, ref npcNormalSpeedBuild, null, null);
        if (terrainBlock == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOPATH, INVALID.UNKNOWN);
        }

        jobSelectInfo.NTS = CreateNTS(
            npc, checkType, tempItemCollector, buildComponent, TYPE.BUILDCOMPONENT_SPACEPROGRAM, (int)buildComponent.State, slotIndex, 0, false, terrainBlock, npcNormalSpeedBuild);

        string msgTemp = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction"),
                 new string[] { tempItemCollector.GetMsgStr(), itemCraftBuildComponentName });
        return jobSelectInfo.RetValidWithMsg(msgTemp);
    }
    //REPAIR
    private static bool CheckNTSValidServerRepair(ref NTS_NpcJobTransportItemToBuildComponentInit nts, ref INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);

        CHECK_TYPE checkType = (CHECK_TYPE)nts.CheckType;
        if (checkType == CHECK_TYPE.NORMAL)
        {
            if (!CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid))
            {
                return false;
            }
        }
        else
        {
            if (!CheckCreatureGeneralValidIgnoreCombat(npc, ownerID, nts.GetType(), ref invalid))
            {
                return false;
            }
        }
        if (!CheckBuildComponentValid(npc, buildComponent, ref invalid, true))
        {
            return false;
        }
        if (!CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid, true))
        {
            return false;
        }
        if (!CheckBuildComponentRepairTargetValid(npc, buildComponent, nts.SlotIndex, ItemDataBase.GetItemByID(nts.NTS_ItemContainerCollector.ItemID),
            nts.NTS_ItemContainerCollector.RemoveCount, ref invalid))
        {
            return false;
        }
        if (!CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
        {
            return false;
        }

        // TERRAIN JOB EXIST CHECK
        TerrainJobBase terrainJobExist = TerrainJobManager.CheckIfTerrainJobBuildComponentAlreadyExists(buildComponent);
        if (terrainJobExist != null)
        {
            invalid = INVALID.TERRAINJOB;
            return false;
        }


        nts = CreateNTS(npc, checkType, new ItemContainerCollector(nts.NTS_ItemContainerCollector), buildComponent,
            (TYPE)nts.Type, nts.ItemIndex, nts.SlotIndex,
            nts.JobID, nts.IsChangeJob, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        return true;
    }




    /// <summary>
    /// Scans BuildComponentsToRepair in list order and returns the first slot offer that is not
    /// invalid.
    /// </summary>
    public static JobSelectInfo SearchNpcJobRepairServer(Npc npc)
    {
        foreach (BuildComponent component in MainManager.BuildingManager.BuildComponentsToRepair)
        {
            jobSelectInfos = CreateJobSelectInfosRepair(npc, component);
            foreach (JobSelectInfo jobSelectInfo in jobSelectInfos)
            {
                if (!jobSelectInfo.IsInvalid())
                {
                    return jobSelectInfo;
                }
            }
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Same search limited to one given component.
    /// </summary>
    public static JobSelectInfo SearchNpcJobRepairServer(Npc npc, BuildComponent buildComponent)
    {
        jobSelectInfos = CreateJobSelectInfosRepair(npc, buildComponent);
        foreach (JobSelectInfo jobSelectInfo in jobSelectInfos)
        {
            if (!jobSelectInfo.IsInvalid())
            {
                return jobSelectInfo;
            }
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// No offers for a null component, one that does not need repair, or one whose repair BCIB is
    /// already full. Otherwise one offer is built per BCIB slot.
    /// </summary>
    public static List<JobSelectInfo> CreateJobSelectInfosRepair(Npc npc, BuildComponent buildComponent)
    {
        jobSelectInfos.Clear();
        if (buildComponent == null || !buildComponent.BCR.IsToRepair())
        {
            return jobSelectInfos;
        }
        else if (buildComponent.BCR.BCIB.IsFull)
        {
            return jobSelectInfos;
        }

        for (int i = 0; i < buildComponent.BCR.BCIB.BCIBSlots.Count; i++)
        {
            JobSelectInfo jobSelectInfoTemp = CreateJobSelectInfosRepair(npc, buildComponent, i);
            if (!jobSelectInfoTemp.IsNull)
            {
                jobSelectInfos.Add(jobSelectInfoTemp);
            }
        }
        return jobSelectInfos;
    }

    /// <summary>
    /// The collector is requested before any check so that the invalid message can name the item.
    /// Blocked repair gives Null. Then come, in order: ownership, an existing terrain job, the
    /// expire timer with its time left, a component lock, a slot lock, FULL (Null), no resource,
    /// unknown, and no build tile. A valid offer targets the build tile with the slot index.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfosRepair(Npc npc, BuildComponent buildComponent, int slotIndex, CHECK_TYPE checkType = CHECK_TYPE.NORMAL)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoRepairTransportTo);
        ItemContainerCollector tempItemCollector = null;
        BCIB.ITEMCONTAINER_RETURN_TYPE type = buildComponent.BCR.BCIB.TryGetItemContainerCollector(ref tempItemCollector, npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, npc.NTIdentity.OwnerID, slotIndex);

        string itemCraftBuildComponentName = buildComponent.ItemBuildComponent.PSIItem.Title;
        string msgTempInvalid;
        if (tempItemCollector == null)
        {
            msgTempInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction_invalid01"), new string[] { itemCraftBuildComponentName });
        }
        else
        {
            msgTempInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction_invalid"), new string[] { tempItemCollector.Item.PSIItem.Title, itemCraftBuildComponentName });
        }
        if (buildComponent.BCR.IsRepairBlocked())
        {
            return jobSelectInfo.RetNull();
        }
        if (!CheckOwner(npc, buildComponent, ref DEAD_INVALID))
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOMAIN, INVALID.UNKNOWN);
        }

        // TERRAIN JOB EXIST CHECK
        TerrainJobBase terrainJobExist = TerrainJobManager.CheckIfTerrainJobBuildComponentAlreadyExists(buildComponent);
        if (terrainJobExist != null)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_BLOCKED, INVALID.UNKNOWN);
        }

        if (!buildComponent.BCR.NTTimerExpireRepairInvalid.IsFinished())
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_TIMER(buildComponent.BCR.NTTimerExpireRepairInvalid.GetTimeLeftFloat()), INVALID.UNKNOWN);
        }
        if (buildComponent.IsLocked())
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_USED(buildComponent.GetLockedObject()), INVALID.UNKNOWN);
        }
        if (buildComponent.BCR.BCIB.IsLockedAtSlot(slotIndex))
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_USED(buildComponent.BCR.BCIB.GetLockedObjectAtSlot(slotIndex)), INVALID.UNKNOWN);
        }
        if (type == BCIB.ITEMCONTAINER_RETURN_TYPE.FULL)
        {
            return JobSelectInfo.Null();
        }
        if (type == BCIB.ITEMCONTAINER_RETURN_TYPE.NO_RES_FOUND)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOITEM, INVALID.UNKNOWN);
        }
        if (type == BCIB.ITEMCONTAINER_RETURN_TYPE.NULL)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_UNKNOWN, INVALID.UNKNOWN);
        }
        float npcNormalSpeedBuild = -1f;
        TerrainBlock terrainBlock = buildComponent.GetValidTerrainBlockForNpcBuild(npc, ref npcNormalSpeedBuild, null, null);
        if (terrainBlock == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOPATH, INVALID.UNKNOWN);
        }

        jobSelectInfo.NTS = CreateNTS(
            npc, checkType, tempItemCollector, buildComponent, TYPE.BUILDCOMPONENT_REPAIR, 0, slotIndex, 0, false, terrainBlock, npcNormalSpeedBuild);

        string msgTemp = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction"),
                 new string[] { tempItemCollector.GetMsgStr(), itemCraftBuildComponentName });
        return jobSelectInfo.RetValidWithMsg(msgTemp);
    }

    //Bed
    private static bool CheckNTSValidServerBed(ref NTS_NpcJobTransportItemToBuildComponentInit nts, ref INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentBed buildComponent = NTIdentityManager.GetObjectAs<BuildComponentBed>(nts.NTIdentityIDBuildComponent);

        CHECK_TYPE checkType = (CHECK_TYPE)nts.CheckType;
        JOB_TYPE jobTypeTemp = (JOB_TYPE)nts.JobID;
        if (checkType == CHECK_TYPE.NORMAL)
        {
            if (!CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid))
            {
                return false;
            }
        }
        else
        {
            if (!CheckCreatureGeneralValidIgnoreCombat(npc, ownerID, nts.GetType(), ref invalid))
            {
                return false;
            }
        }

        bool check = CheckInReleationShip(ref nts, ownerID);
        if (!CheckBuildComponentValid(npc, buildComponent, ref invalid, jobTypeTemp != JOB_TYPE.HOSPITALBED && !check))
        {
            return false;
        }

        if (!CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid, jobTypeTemp != JOB_TYPE.HOSPITALBED && jobTypeTemp != JOB_TYPE.PRISON && !check))
        {
            return false;
        }
        if (!CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
        {
            return false;
        }

        if (nts.NTS_ItemContainerCollector.NTIdentidyIDs.Length < 1)
        {
            return false;
        }

        ItemContainer tempItemContainer = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTS_ItemContainerCollector.NTIdentidyIDs[0]);
        if (tempItemContainer == null || !(tempItemContainer.ItemSlot.ItemUnit.ReferencedObject is Npc))
        {
            return false;
        }

        if (nts.SlotIndex < 0 || nts.SlotIndex >= buildComponent.BedSlots.Count())
        {
            return false;
        }

        BedNpcSlot bedSlot = buildComponent.BedSlots[nts.SlotIndex];
        // When the slot already belongs to the carried npc, no more checks run. An empty slot is
        // auto-linked to the carried npc only for JOB_TYPE NONE. A slot held by another npc is
        // refused with AUTO_ASSIGN_INVALID. An empty or newly linked slot must then pass
        // CheckBedSlotValid.
        if (bedSlot.ReferencedNpc != (Npc)tempItemContainer.ItemSlot.ItemUnit.ReferencedObject)
        {
            if (bedSlot.ReferencedNpc == null)
            {
                if (jobTypeTemp == JOB_TYPE.NONE)
                {
                    buildComponent.LinkNpcAutoServer((tempItemContainer.ItemSlot.ItemUnit.ReferencedObject) as Npc, nts.SlotIndex, BuildComponentBed.AUTO_ASSIGN_TYPE.OTHER);
                }
            }
            else
            {
                invalid = INVALID.AUTO_ASSIGN_INVALID;
                return false;
            }

            if (!CheckBedSlotValid(bedSlot, (Npc)tempItemContainer.ItemSlot.ItemUnit.ReferencedObject, ref invalid))
            {
                return false;
            }
        }

        nts = CreateNTS(npc, checkType, new ItemContainerCollector(nts.NTS_ItemContainerCollector), buildComponent,
            (TYPE)nts.Type, nts.ItemIndex, nts.SlotIndex,
            nts.JobID, nts.IsChangeJob, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        return true;
    }

    /// <summary>
    /// True only when the creature in the first container is an Npc in a love relationship with the
    /// owner. An empty ID list or a non-npc load gives false.
    /// </summary>
    private static bool CheckInReleationShip(ref NTS_NpcJobTransportItemToBuildComponentInit nts, int ownerID)
    {
        if (nts.NTS_ItemContainerCollector.NTIdentidyIDs.Length < 1)
        {
            return false;
        }

        ItemContainer tempItemContainer = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTS_ItemContainerCollector.NTIdentidyIDs[0]);
        if (tempItemContainer == null || !(tempItemContainer.ItemSlot.ItemUnit.ReferencedObject is Npc))
        {
            return false;
        }

        Npc tempPrisonerNpc = tempItemContainer.ItemSlot.ItemUnit.ReferencedObject as Npc;
        return tempPrisonerNpc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveRelationShipWithOwner(ownerID);
    }
    //Bed
    public static JobSelectInfo CreateJobSelectInfoBedServer(Npc npc)
    {
        BuildComponentNoticeBoard noticeBoard = AIMedicalManager.GetMedicalBoard(npc.NTIdentity.OwnerID);
        if (noticeBoard == null)
        {
            List<Npc> npcsMain = NpcManager.GetAllAliveNpcsOfOwnerExcludeImprisoned(npc.NTIdentity.OwnerID);
            JobSelectInfo jobSelectInfoMain = SearchNpcsTransportToBed(npc, npcsMain, npc.transform.position, float.MaxValue);

            if (!jobSelectInfoMain.IsInvalid())
            {
                return jobSelectInfoMain;
            }

            //Prisoners
            List<Npc> npcsPrisoner = AIPrisonManager.GetAllNpcsPrisonerOfAIPlayer(npc.NTIdentity.OwnerID);

            JobSelectInfo jobSelectInfoPrisoner = SearchNpcsTransportToBed(npc, npcsPrisoner, npc.transform.position, float.MaxValue);
            if (!jobSelectInfoPrisoner.IsInvalid())
            {
                return jobSelectInfoPrisoner;
            }

            return JobSelectInfo.Null();
        }


        //get diplomacy info
        bool isMainTransportAllowed = AIMedicalManager.IsDiplomacyTypeTransportJobAllowed(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.MAINPLAYER);
        if (isMainTransportAllowed)
        {
            List<Npc> npcsMain = NpcManager.GetAllAliveNpcsOfOwnerExcludeImprisoned(npc.NTIdentity.OwnerID);
            JobSelectInfo jobSelectInfoMain = SearchNpcsTransportToBed(npc, npcsMain, noticeBoard.transform.position, AIMedicalManager.GetAIDiplomacyInfoSearchRange(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.MAINPLAYER));

            if (!jobSelectInfoMain.IsInvalid())
            {
                return jobSelectInfoMain;
            }

            //Prisoners
            List<Npc> npcsPrisoner = AIPrisonManager.GetAllNpcsPrisonerOfAIPlayer(npc.NTIdentity.OwnerID);

            JobSelectInfo jobSelectInfoPrisoner = SearchNpcsTransportToBed(npc, npcsPrisoner, noticeBoard.transform.position, AIMedicalManager.GetAIDiplomacyInfoSearchRange(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.MAINPLAYER));
            if (!jobSelectInfoPrisoner.IsInvalid())
            {
                return jobSelectInfoPrisoner;
            }
        }

        //get diplomacy info
        bool isAlliedTransportAllowed = AIMedicalManager.IsDiplomacyTypeTransportJobAllowed(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.ALLIED);
        if (isAlliedTransportAllowed)
        {
            List<Npc> npcsAllied = NpcManager.GetAllAliveNpcsOfDiplomacyTypeExcludeImprisoned(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.ALLIED);
            JobSelectInfo jobSelectInfoAllied = SearchNpcsTransportToBed(npc, npcsAllied, noticeBoard.transform.position, AIMedicalManager.GetAIDiplomacyInfoSearchRange(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.ALLIED));

            if (!jobSelectInfoAllied.IsInvalid())
            {
                return jobSelectInfoAllied;
            }
        }

        //get diplomacy info
        bool isNeutralTransportAllowed = AIMedicalManager.IsDiplomacyTypeTransportJobAllowed(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.NEUTRAL);
        if (isNeutralTransportAllowed)
        {
            List<Npc> npcsNeutral = NpcManager.GetAllAliveNpcsOfDiplomacyTypeExcludeImprisoned(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.NEUTRAL);
            JobSelectInfo jobSelectInfoNeutral = SearchNpcsTransportToBed(npc, npcsNeutral, noticeBoard.transform.position, AIMedicalManager.GetAIDiplomacyInfoSearchRange(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.NEUTRAL));

            if (!jobSelectInfoNeutral.IsInvalid())
            {
                return jobSelectInfoNeutral;
            }
        }

        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Reused static buffer of candidate npcs, cleared on each search.
    /// </summary>
    private static List<Npc> npsFinalSearch = new List<Npc>();
    /// <summary>
    /// Loads only immobilized npcs into the shared TDistanceSearch, which is cleared first, and
    /// searches within maxRange of searchPosition in 3D. Candidates are then tried in the order of
    /// TDistanceMembers, the carrier itself is skipped, and the first bed offer that is not invalid
    /// is returned.
    /// </summary>
    private static JobSelectInfo SearchNpcsTransportToBed(Npc npc, List<Npc> npcs, Vector3 searchPosition, float maxRange)
    {
        npsFinalSearch.Clear();
        TDistanceSearch.Clear();
        foreach (Npc npcSearch in npcs)
        {
            if (npcSearch.NpcStatusController.IsImmobilized())
            {
                TDistanceSearch.Add(npcSearch, npcSearch.transform.position, 0);
            }
        }
        TDistanceSearch.SearchSL(searchPosition, maxRange, TDistanceSearch.MODE.SEARCH_3D);
        foreach (TDistanceMember tDistanceMember in TDistanceSearch.TDistanceMembers)
        {
            npsFinalSearch.Add((Npc)tDistanceMember.ReferencedObject);
        }

        foreach (Npc npcSearch in npsFinalSearch)
        {
            if (npcSearch == npc)
            {
                continue;
            }

            JobSelectInfo jobSelectInfoTemp = CreateJobSelectInfosBed(npc, npcSearch.NpcStatusController);
            if (!jobSelectInfoTemp.IsInvalid())
            {
                return jobSelectInfoTemp;
            }
        }

        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Decides which bed slot an immobilized npc goes to. For the owner's own prisoner, any
    /// hospital result is discarded and only the slot already linked on the status controller is
    /// used; without one, the offer is invalid. Otherwise a hospital slot found near the creature
    /// wins and marks the job HOSPITALBED. Failing that, the linked slot is used, and failing that,
    /// a free slot is auto-assigned. When no slot exists at all, the offer reports that no bed is
    /// available.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfosBed(Npc npc, StatusController sController)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoBed);

        if (!(sController is NpcStatusController) || !sController.IsImmobilized())
        {
            return jobSelectInfo.RetNull();
        }

        NpcStatusController npcSController = (NpcStatusController)sController;
        Npc prisoner = npcSController.ReferencedObject as Npc;
        if (prisoner == null)
        {
            return jobSelectInfo.RetNull();
        }

        bool isPrisoner = prisoner.NpcPrisonerController.IsNpcImprisonedBy(npc.NTIdentity.OwnerID);

        if (npcSController == npc.NpcStatusController)
        {
            return jobSelectInfo.RetNull();
        }
        // Hostile creatures are refused unless they are already this owner's prisoners, so
        // captured enemies can still be carried to their linked cell.
        if (!isPrisoner && AIF.IsAIControllerHostileToAIPlayerID(npcSController.ReferencedObject, npc))
        {
            return jobSelectInfo.RetNull();
        }
        // The creature is carried through the item container that its status controller returns.
        // Its lock and its tile decide whether the npc can take it.
        ItemContainer button = npcSController.GetItemContainer(); //GET BUTTON FROM BEDROLL
        if (button == null)
        {
            return jobSelectInfo.RetNull();
        }

        string msgTempInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_creature_to_bed_invalid"), new string[] { sController.GetName() });
        if (button.IsLocked())
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_USED(button.GetLockedObject()), INVALID.UNKNOWN);
        }
        //hospital
        // SEARCH FOR HOSPITAL BED
        BedNpcSlot bedSlot = AIF.SearchFreeBedNpcSlotHospital((sController.ReferencedObject as Npc), npc.NTIdentity.OwnerID, npcSController.transform.position);
        if (isPrisoner)
        {
            bedSlot = null;
        }
        bool isHospital = false;
        bool autoBedAssign = false;
        if (bedSlot == null)
        {
            bedSlot = npcSController.BedNpcSlotLinked;
            if (npcSController.BedNpcSlotLinked == null)
            {
                if (isPrisoner)
                {
                    return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_UNKNOWN, INVALID.UNKNOWN);
                }

                bedSlot = AIF.SearchFreeBedNpcSlot(sController.ReferencedObject as Npc);
                if (bedSlot != null)
                {
                    autoBedAssign = true;
                }
                else
                {
                    return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NO_BED_AVAILABLE, INVALID.UNKNOWN);
                }
            }
        }
        else
        {
            isHospital = true;
        }

        BuildComponentBed buildComponentBed = bedSlot.BuildComponent;

        string bedName = buildComponentBed.ItemBuildComponent.PSIItem.Title;

        // msgTempInvalid is overwritten here with the success text. That text, with
        // MSG_AUTO_ASSIGN added for auto-assigned beds, is used both for the lock and path
        // failures below and for the valid result.
        if (autoBedAssign)
        {
            msgTempInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_creature_to_bed") + MSG_AUTO_ASSIGN, new string[] { sController.GetName(), bedName });
        }
        else
        {
            msgTempInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_creature_to_bed"), new string[] { sController.GetName(), bedName });
        }

        if (bedSlot.ProgressLockNpc.IsLocked())
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_USED(bedSlot.ProgressLockNpc.GetReferencedObject()), INVALID.UNKNOWN);
        }

        // The npc needs a path to the creature's container and a reachable action tile at the bed.
        // Either failure reports MSG_NOPATH.
        bool buttonIsValid = TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController, button.TerrainBlock);


        if (!buttonIsValid)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOPATH, INVALID.UNKNOWN);
        }

        float npcNormalSpeedTemp = -1f;
        TerrainBlock endTerrainBlock = buildComponentBed.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref npcNormalSpeedTemp);
        if (endTerrainBlock == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOPATH, INVALID.UNKNOWN);
        }


        JOB_TYPE jobType = JOB_TYPE.NONE;
        if (isHospital)
        {
            jobType = JOB_TYPE.HOSPITALBED;
        }

        // The JOB_TYPE is sent as a byte in the jobID argument and the bed slot index as
        // SlotIndex. ReInit and CheckNTSValidServerBed read both back.
        jobSelectInfo.NTS = CreateNTS(
            npc, CHECK_TYPE.NORMAL, new ItemContainerCollector(button, 1), buildComponentBed, TYPE.BUILDCOMPONENT_BED, 0, bedSlot.Index, (byte)jobType, false, endTerrainBlock, npcNormalSpeedTemp);
        return jobSelectInfo.RetValidWithMsg(msgTempInvalid);
    }

    public static JobSelectInfo TryCreateJobSelectInfosPrison(Npc npc, StatusController sController)
    {
        return CreateJobSelectInfosPrison(npc, sController);
    }

    /// <summary>
    /// Builds an offer to carry an immobilized npc to a prison cell. Creatures that are not npcs,
    /// the carrier itself, npcs already imprisoned by this owner, and npcs owned by a player give
    /// Null. After that, demo mode, a partner relationship, a locked container, no free prison
    /// cell, a locked slot or no path give invalid offers with messages. The check type follows the
    /// npc's current combat state.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfosPrison(Npc npc, StatusController sController)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoInprison);

        if (!(sController is NpcStatusController) || !sController.IsImmobilized())
        {
            return jobSelectInfo.RetNull();
        }

        NpcStatusController npcSController = (NpcStatusController)sController;
        Npc prisoner = npcSController.ReferencedObject as Npc;
        if (prisoner == null)
        {
            return jobSelectInfo.RetNull();
        }

        if (prisoner.NpcPrisonerController.IsNpcImprisonedBy(npc.NTIdentity.OwnerID))
        {
            return jobSelectInfo.RetNull();
        }

        if (npcSController == npc.NpcStatusController)
        {
            return jobSelectInfo.RetNull();
        }

        if (npcSController.GetNTIdentity().GetAIPlayer().IsPlayer)
        {
            return jobSelectInfo.RetNull();
        }

        ItemContainer button = npcSController.GetItemContainer(); //GET BUTTON FROM BEDROLL
        if (button == null)
        {
            return jobSelectInfo.RetNull();
        }

        string msgTempInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_inprison_colonist_command"), new string[] { sController.GetName() });
        
        if(Settings.IS_DEMOMODE)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOT_AVAILABLE_VERSION, INVALID.UNKNOWN);
        }

        if(!CheckIsNotPartner(npc , prisoner , ref DEAD_INVALID))
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_IS_PARTNER, INVALID.UNKNOWN);
        }
        if (button.IsLocked())
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_USED(button.GetLockedObject()), INVALID.UNKNOWN);
        }

        // SEARCH FOR PRISON BED
        BedNpcSlot bedSlot = AIF.SearchFreeBedNpcSlotPrisonCell(sController.ReferencedObject as Npc, npc, npc.NTIdentity.OwnerID, npcSController.transform.position);
        if (bedSlot == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NO_PRISON_CELL, INVALID.UNKNOWN);            
        }

        BuildComponentBed buildComponentBed = bedSlot.BuildComponent;        

        if (bedSlot.ProgressLockNpc.IsLocked())
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_USED(bedSlot.ProgressLockNpc.GetReferencedObject()), INVALID.UNKNOWN);
        }

        bool buttonIsValid = TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController, button.TerrainBlock);


        if (!buttonIsValid)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOPATH, INVALID.UNKNOWN);
        }

        float npcNormalSpeedTemp = -1f;
        TerrainBlock endTerrainBlock = buildComponentBed.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref npcNormalSpeedTemp);
        if (endTerrainBlock == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOPATH, INVALID.UNKNOWN);
        }

        jobSelectInfo.NTS = CreateNTS(
            npc, (npc.CreatureCombatController.IsInCombatState ? CHECK_TYPE.FROM_COMBAT : CHECK_TYPE.NORMAL), new ItemContainerCollector(button, 1), buildComponentBed, TYPE.BUILDCOMPONENT_BED, 0, bedSlot.Index, (byte)JOB_TYPE.PRISON, false, endTerrainBlock, npcNormalSpeedTemp);
        return jobSelectInfo.RetValidWithMsg(msgTempInvalid);
    }

    //Animal Cage
    private static bool CheckNTSValidServerAnimalCage(ref NTS_NpcJobTransportItemToBuildComponentInit nts, ref INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentAnimalCage buildComponent = NTIdentityManager.GetObjectAs<BuildComponentAnimalCage>(nts.NTIdentityIDBuildComponent);

        CHECK_TYPE checkType = (CHECK_TYPE)nts.CheckType;
        JOB_TYPE jobTypeTemp = (JOB_TYPE)nts.JobID;
        if (checkType == CHECK_TYPE.NORMAL)
        {
            if (!CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid))
            {
                return false;
            }
        }
        else
        {
            if (!CheckCreatureGeneralValidIgnoreCombat(npc, ownerID, nts.GetType(), ref invalid))
            {
                return false;
            }
        }

        if (!CheckBuildComponentValid(npc, buildComponent, ref invalid, true))
        {
            return false;
        }

        if (!CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid, true))
        {
            return false;
        }
        if (!CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
        {
            return false;
        }

        if (buildComponent.Type != BuildComponentAnimalCage.TYPE.IMMOBILIZED)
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

        TerrainBlock terrainBlockCage = buildComponent.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[buildComponent.TERRAINBLOCK_DO_INDEX_CAGE].TerrainBlock;
        ItemContainer itemContainerAtCage = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(terrainBlockCage);
        if (itemContainerAtCage != null)
        {
            return false;
        }


        nts = CreateNTS(npc, checkType, new ItemContainerCollector(nts.NTS_ItemContainerCollector), buildComponent,
            (TYPE)nts.Type, nts.ItemIndex, nts.SlotIndex, nts.JobID, nts.IsChangeJob,
            NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);

        return true;
    }

    /// <summary>
    /// Builds an animal-cage offer for an immobilized animal that is not cage-locked and not
    /// player-owned. Cages are filtered by owner, IMMOBILIZED type, locks, a lure item matching the
    /// animal's creature item, and an empty cage tile. The path test looks only at the animal's
    /// container, so whenever that is reachable, the first cage passing the earlier filters is
    /// taken. The offer uses the prison JobInfo icon.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfosAnimalCage(Npc npc, StatusController sController)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoInprison);

        if (!(sController is AnimalStatusController) || !sController.IsImmobilized())
        {
            return jobSelectInfo.RetNull();
        }

        AnimalStatusController animalStatusController = (AnimalStatusController)sController;
        Animal animalAsk = animalStatusController.ReferencedObject as Animal;
        if (animalAsk == null)
        {
            return jobSelectInfo.RetNull();
        }
        if (animalAsk.AnimalStatusController.IsCageLocked())
        {
            return jobSelectInfo.RetNull();
        }
        if (animalStatusController.GetNTIdentity().GetAIPlayer().IsPlayer)
        {
            return jobSelectInfo.RetNull();
        }

        ItemContainer button = animalStatusController.GetItemContainer(); //GET BUTTON
        if (button == null)
        {
            return jobSelectInfo.RetNull();
        }

        //search
        TerrainBlock endTerrainBlock = null;
        float npcNormalSpeedEndTerrainBlock = -1;
        BuildComponentAnimalCage finalBC = null;
        foreach (BuildComponentAnimalCage buildComponentAnimalCage in MainManager.BuildingManager.BuildComponentsAnimalCage)
        {
            if (buildComponentAnimalCage.NTIdentity.OwnerID != npc.NTIdentity.OwnerID)
            {
                continue;
            }
            if (buildComponentAnimalCage.Type != BuildComponentAnimalCage.TYPE.IMMOBILIZED)
            {
                continue;
            }
            if (buildComponentAnimalCage.IsAnimalLocked)
            {
                continue;
            }
            if (buildComponentAnimalCage.IsFeedSlotLocked())
            {
                continue;
            }
            if (buildComponentAnimalCage.ItemAnimalLure != animalAsk.ItemCreature)
            {
                continue;
            }

            TerrainBlock terrainBlockCage = buildComponentAnimalCage.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[buildComponentAnimalCage.TERRAINBLOCK_DO_INDEX_CAGE].TerrainBlock;
            ItemContainer itemContainerAtCage = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(terrainBlockCage);
            if (itemContainerAtCage != null)
            {
                continue;
            }

            bool buttonIsValid = TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController, button.TerrainBlock);
            if (buttonIsValid)
            {

                endTerrainBlock = terrainBlockCage;
                // The end rotation is the yaw in degrees of the cage tile's EndRotation direction.
                // For example, a direction of (1,0,0) gives 90, and (0,0,-1) gives 180. It is
                // passed to CreateNTS as endRotationY.
                npcNormalSpeedEndTerrainBlock = Quaternion.LookRotation(buildComponentAnimalCage.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[buildComponentAnimalCage.TERRAINBLOCK_DO_INDEX_CAGE].EndRotation, Vector3.up).eulerAngles.y;
                finalBC = buildComponentAnimalCage;
                break;
            }
        }
        if (endTerrainBlock == null)
        {
            return jobSelectInfo.RetNull();
        }

        string msgTempInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_animal_to_cage_command"), new string[] 
        { sController.GetName(), finalBC.ItemBuildComponent.PSIItem.Title });
        if (button.IsLocked())
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_USED(button.GetLockedObject()), INVALID.UNKNOWN);
        }


        ItemAnimal targetItemAnimal = animalAsk.ItemCreature as ItemAnimal;

        // Adds the MSG_TRUSTVALUE_RED text for the animal's TrustValueOnLockImmobilized value to
        // the offer message.
        msgTempInvalid += MSG_TRUSTVALUE_RED(targetItemAnimal.PSITameInfo.TrustValueOnLockImmobilized, true);

        jobSelectInfo.NTS = CreateNTS(
            npc, (npc.CreatureCombatController.IsInCombatState ? CHECK_TYPE.FROM_COMBAT : CHECK_TYPE.NORMAL), new ItemContainerCollector(button, 1), finalBC, TYPE.BUILDCOMPONENT_ANIMALCAGE, 0, 0, 0, false, endTerrainBlock, npcNormalSpeedEndTerrainBlock);


        return jobSelectInfo.RetValidWithMsg(msgTempInvalid);
    }
    //Craft
    private static bool CheckNTSValidServerCraft(ref NTS_NpcJobTransportItemToBuildComponentInit nts, ref INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentCraft buildComponent = NTIdentityManager.GetObjectAs<BuildComponentCraft>(nts.NTIdentityIDBuildComponent);

        CHECK_TYPE checkType = (CHECK_TYPE)nts.CheckType;
        if (checkType == CHECK_TYPE.NORMAL)
        {
            if (!CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid))
            {
                return false;
            }
        }
        else
        {
            if (!CheckCreatureGeneralValidIgnoreCombat(npc, ownerID, nts.GetType(), ref invalid))
            {
                return false;
            }
        }
        //check buid component------------

        if (!CheckBuildComponentValid(npc, buildComponent, ref invalid, true))
        {
            return false;
        }
        if (!buildComponent.NPCIsTransportToValid())
        {
            return false;
        }
        if (!CheckCraftMove(buildComponent, ref invalid))
        {
            return false;
        }

        if (!buildComponent.IsCraftJobSelected())
        {
            invalid = INVALID.TABLE_NOJOB;
            return false;
        }
        if (!buildComponent.JVFCheckCraftJobID(nts.JobID) && !nts.IsChangeJob)
        {
            invalid = INVALID.TABLE_WRONGJOB;
            return false;
        }

        if (!CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid, true))
        {
            return false;
        }
        if (!CheckNTSItemContainerCollectorValidBCCraft(buildComponent, nts.NTS_ItemContainerCollector, ref invalid))
        {
            return false;
        }
        int ownerTypeIndexTemp = 0;
        ItemContainerCollector itemContainerCollector = null;
        BuildComponentCraft.ITEMCONTAINER_RETURN_TYPE type = buildComponent.GetICC_FromDirectJob(npc, null, nts.ItemIndex, nts.TypeIndex, nts.Quality, ref itemContainerCollector, ref ownerTypeIndexTemp);
        if (itemContainerCollector == null)
        {
            return false;
        }
        if (itemContainerCollector.RemoveCount != nts.NTS_ItemContainerCollector.RemoveCount)
        {
            invalid = INVALID.TABLE_WRONG_ITEMCOUNT;
            return false;
        }
        //-------
        if (!CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
        {
            return false;
        }

        // May change table state: for upgrade jobs it can send a quality switch before the rebuilt
        // NTS is accepted.
        if (!CheckUpgradeJobPlayerCommandValid(buildComponent, nts, ref invalid))
        {
            return false;
        }

        nts = CreateNTSWithType(npc, checkType, new ItemContainerCollector(nts.NTS_ItemContainerCollector), buildComponent,
            (TYPE)nts.Type, nts.ItemIndex, nts.TypeIndex, nts.Quality, nts.SlotIndex,
            nts.JobID, nts.IsChangeJob, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        return true;
    }

    /// <summary>
    /// Accepts a request when the current job is not an upgrade or already searches the requested
    /// quality. An upgrade request with another quality is accepted only inside the job's
    /// QualityRange; the table is then switched to that quality through
    /// SendSwitchCurrentUpgradeJobQualityServer. With no current job, the request is refused.
    /// </summary>
    private static bool CheckUpgradeJobPlayerCommandValid(BuildComponentCraft buildComponentCraft, NTS_NpcJobTransportItemToBuildComponentInit nts, ref INVALID invalid)
    {
        if (buildComponentCraft.CraftInfo.CurrentCraftJob == null)
        {
            return false;
        }

        if (buildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.CraftType != BuildComponentCraft.CRAFT_TYPE.UPGRADE)
        {
            return true;
        }

        if (nts.Quality == buildComponentCraft.CraftInfo.CurrentCraftJob.CurrentQualitySearch)
        {
            return true;
        }

        if (!ItemQualityManager.IsInQualityRange(nts.Quality, buildComponentCraft.CraftInfo.CurrentCraftJob.QualityRange))
        {
            return false;
        }

        buildComponentCraft.SendSwitchCurrentUpgradeJobQualityServer(buildComponentCraft.CraftInfo.CurrentCraftJob, nts.Quality);
        return true;
    }

    /// <summary>
    /// Falls back to the first craft job. When the table has more than one job and the current job
    /// is not CraftJobs[0], it sends a switch to that job and returns true; otherwise it changes
    /// nothing.
    /// </summary>
    private static bool TrySetAndSendFirstJobCraft(Npc npc, BuildComponentCraft buildComponentCraft)
    {
        if (buildComponentCraft.CraftInfo.CraftJobs.Count <= 1)
        {
            return false;
        }
        if (buildComponentCraft.CraftInfo.CurrentCraftJob == null)
        {
            return false;
        }

        if (buildComponentCraft.CraftInfo.CurrentCraftJob != buildComponentCraft.CraftInfo.CraftJobs[0])
        {
            buildComponentCraft.SendSwitchCurrentCraftJobServer(buildComponentCraft.CraftInfo.CraftJobs[0]);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true only when it sent a job switch. When the table does not auto switch, it falls
    /// back to the first job. With auto switch on, jobs are tried in list order, and the first
    /// whose resources can be carried is chosen. Example: jobs [A, B], current B. If A has
    /// resources, it switches to A and returns true. If only B has them, B is already current and
    /// it returns false. If neither has them, it switches to A.
    /// </summary>
    public static bool CheckCraftJobSwitchTransportServer(Npc npc, BuildComponent buildComponent)
    {
        jobSelectInfos.Clear();

        if (!(buildComponent as BuildComponentCraft))
        {
            return false;
        }

        BuildComponentCraft buildComponentCraft = (BuildComponentCraft)buildComponent;

        if (buildComponentCraft.CraftInfo.CraftJobs.Count <= 1)
        {
            return false;
        }
        if (!buildComponentCraft.NPCIsCraftSwitchValid())
        {
            return false;
        }
        if (!CheckCraftMove(buildComponentCraft, ref DEAD_INVALID))
        {
            return false;
        }
        if (!CheckOwner(npc, buildComponentCraft, ref DEAD_INVALID))
        {
            return false;
        }
        if (buildComponentCraft.BCM.IsForbid())
        {
            return false;
        }
        if (buildComponentCraft.ProgressLockInNpcProgress.IsLocked())
        {
            return false;
        }

        bool isAutoSwitchTemp = false;

        // The loop body does not depend on i. With at least two jobs, which the count check above
        // guarantees, isAutoSwitchTemp ends equal to IsAutoSwitch.
        for (int i = 1; i < buildComponentCraft.CraftInfo.CraftJobs.Count; i++)
        {
            if (buildComponentCraft.IsAutoSwitch)
            {
                isAutoSwitchTemp = true;
                break;
            }
        }

        if (!isAutoSwitchTemp)
        {
            return TrySetAndSendFirstJobCraft(npc, buildComponentCraft);
        }

        CraftInfo.CraftJob possibleCraftJob = null;
        // At this point IsAutoSwitch is true, so the skip condition never holds and every job is
        // tested in list order.
        foreach (CraftInfo.CraftJob craftJob in buildComponentCraft.CraftInfo.CraftJobs)
        {
            if (craftJob != buildComponentCraft.CraftInfo.CurrentCraftJob && !buildComponentCraft.IsAutoSwitch)
            {
                continue;
            }
            bool needResources = IsAllResourcesForCraftJobValidTransport(npc, buildComponentCraft, craftJob);

            if (needResources)   //need resources are for the selected craft job available, new job is selected
            {
                possibleCraftJob = craftJob;
                break;
            }
        }

        if (possibleCraftJob == null)
        {
            return TrySetAndSendFirstJobCraft(npc, buildComponentCraft);
        }

        if (possibleCraftJob == buildComponentCraft.CraftInfo.CurrentCraftJob)
        {
            return false;
        }

        buildComponentCraft.SendSwitchCurrentCraftJobServer(possibleCraftJob);

        return true;
    }

    /// <summary>
    /// Decides whether a craft job can be supplied now. A job on its production limit fails, except
    /// upgrades. Kitchen and animal-feed tables need every cook-info input, and butchers need any
    /// one item info. Upgrades need a valid target quality (not -1), and other tables need every
    /// ItemUnitsCraft input. An input counts as available when it is found or already full.
    /// </summary>
    private static bool IsAllResourcesForCraftJobValidTransport(Npc npc, BuildComponentCraft buildComponentCraft, CraftInfo.CraftJob craftJob)
    {
        if (!IsCraftJobItemLimitValid(craftJob, buildComponentCraft.NTIdentity.OwnerID) && // i.e. deactivated
                craftJob.CraftItem.CraftType != BuildComponentCraft.CRAFT_TYPE.UPGRADE)
        {
            return false;
        }

        if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.KITCHEN || buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.ANIMALFEED)
        {
            List<PSIFoodCookInfo> pCIs = ((ItemFood)craftJob.CraftItem.ItemUnit.Item).PSIFood.PSIFoodCookInfos;
            for (int j = 0; j < pCIs.Count; j++)
            {
                bool find01 = IsAllResourcesForCraftJobValidTransport2(npc, buildComponentCraft, craftJob, j, 0, false);
                if (!find01)
                {
                    return false;
                }
            }

            return true;
        }
        else if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.BUTCHER)
        {
            for (int j = 0; j < craftJob.ItemInfos.Count; j++)
            {
                bool find01 = IsAllResourcesForCraftJobValidTransport2(npc, buildComponentCraft, craftJob, j, craftJob.ItemInfos[j].Type, true);
                if (find01)
                {
                    return true;
                }
            }
            return false;
        }
        else if (craftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.UPGRADE)
        {
            int targetQualityTemp = buildComponentCraft.GetValidQualityLevelUpgrade(npc, craftJob);
            if (targetQualityTemp == -1)
            {
                return false;
            }
            return true;
        }
        else
        {
            for (int j = 0; j < craftJob.CraftItem.ItemUnitsCraft.Count; j++)
            {
                bool find01 = IsAllResourcesForCraftJobValidTransport2(npc, buildComponentCraft, craftJob, j, 0, false);
                if (!find01)
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Butcher, upgrade and dismantle jobs ignore production limits. Any other job is valid unless
    /// AIItemProductionManager reports its output item at the owner's limit. A null job is never
    /// valid.
    /// </summary>
    public static bool IsCraftJobItemLimitValid(CraftInfo.CraftJob craftJob, int aiPlayerID)
    {
        if (craftJob == null)
        {
            return false;
        }
        if ((craftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.BUTCHER ||
        craftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.UPGRADE) || craftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.DISMANTLE)
        {
            return true;
        }
        if (AIItemProductionManager.CheckIfItemIsOnLimit(craftJob.CraftItem.ItemUnit.Item, aiPlayerID))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Sets the static spoiling-creature flag from the table's craft info just around the collector
    /// query and resets it afterwards. A FULL or VALID result counts as available; any other result
    /// does not.
    /// </summary>
    private static bool IsAllResourcesForCraftJobValidTransport2(Npc npc, BuildComponentCraft buildComponentCraft, CraftInfo.CraftJob craftJob, int itemIndex, byte typeIndex, bool isButcher = false)
    {
        int ownerTypeIndex = 0;
        ItemContainerCollector itemContainerCollector = null;
        ItemContainerManager.ICVALID_ISONLYSPOILINGCREATURESALLOWED = ((ItemBuildComponentCraft)buildComponentCraft.ItemBuildComponent).PSIBuildCraftInfo.IsOnlySpoilingCreatureAllowed;
        BuildComponentCraft.ITEMCONTAINER_RETURN_TYPE type = buildComponentCraft.GetICC_FromDirectJob(npc, craftJob, itemIndex, typeIndex, 0, ref itemContainerCollector, ref ownerTypeIndex, true);
        ItemContainerManager.ICVALID_ISONLYSPOILINGCREATURESALLOWED = false;
        if (type == BuildComponentCraft.ITEMCONTAINER_RETURN_TYPE.FULL)
        {
            return true;
        }
        if (type == BuildComponentCraft.ITEMCONTAINER_RETURN_TYPE.VALID)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// For a selected upgrade job on a usable table, it sends a switch to the quality that
    /// GetValidQualityLevelUpgrade picks, unless that is -1 or already current. It returns false on
    /// every path, including after sending the switch.
    /// </summary>
    public static bool TrySwitchUpgradeJobCurrentQualityServer(Npc npc, BuildComponent buildComponent)
    {
        if (!(buildComponent as BuildComponentCraft))
        {
            return false;
        }

        BuildComponentCraft buildComponentCraft = (BuildComponentCraft)buildComponent;

        if (!buildComponentCraft.IsCraftJobSelected())
        {
            return false;
        }
        if (!CheckCraftMove(buildComponentCraft, ref DEAD_INVALID))
        {
            return false;
        }
        if (buildComponentCraft.BCM.IsForbid())
        {
            return false;
        }
        if (buildComponentCraft.ProgressLockInNpcProgress.IsLocked())
        {
            return false;
        }

        if (buildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.UPGRADE)
        {
            int targetQualityTemp = buildComponentCraft.GetValidQualityLevelUpgrade(npc, buildComponentCraft.CraftInfo.CurrentCraftJob);
            if (targetQualityTemp == -1 || targetQualityTemp == buildComponentCraft.CraftInfo.CurrentCraftJob.CurrentQualitySearch)
            {
                return false;
            }

            buildComponentCraft.SendSwitchCurrentUpgradeJobQualityServer(buildComponentCraft.CraftInfo.CurrentCraftJob, (byte)targetQualityTemp);
        }

        return false;
    }

    /// <summary>
    /// Uses the builder with isPlayerCommand false, so upgrade jobs keep their current search
    /// quality.
    /// </summary>
    public static JobSelectInfo SearchNpcJobCraftServer(Npc npc, BuildComponent buildComponent)
    {
        jobSelectInfos.Clear();
        jobSelectInfos = CreateJobSelectInfosCraftDirectJob(npc, buildComponent, false);
        foreach (JobSelectInfo jobSelectInfo in jobSelectInfos)
        {
            if (!jobSelectInfo.IsInvalid())
            {
                return jobSelectInfo;
            }
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Builds craft offers for the table's current craft job, which every branch reads. Kitchen and
    /// animal-feed tables get one offer per cook info. A butcher stops at the first item info that
    /// yields an entry. Upgrades use GetValidQualityLevelUpgrade's quality for player commands when
    /// it is not -1, and otherwise CurrentQualitySearch. Other tables get one offer per
    /// ItemUnitsCraft entry.
    /// </summary>
    private static List<JobSelectInfo> CreateJobSelectInfosCraftDirectJob(Npc npc, BuildComponent buildComponent, bool isPlayerCommand)
    {
        jobSelectInfos.Clear();

        if (!(buildComponent as BuildComponentCraft))
        {
            return jobSelectInfos;
        }

        BuildComponentCraft buildComponentCraft = (BuildComponentCraft)buildComponent;
        if (!buildComponentCraft.NPCIsTransportToValid())
        {
            return jobSelectInfos;
        }
        if (!CheckCraftMove(buildComponentCraft, ref DEAD_INVALID))
        {
            return jobSelectInfos;
        }

        if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.KITCHEN || buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.ANIMALFEED)
        {
            List<PSIFoodCookInfo> pCIs = ((ItemFood)buildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.Item).PSIFood.PSIFoodCookInfos;
            for (int j = 0; j < pCIs.Count; j++)
            {
                JobSelectInfo jobSelectInfoTemp = CreateJobSelectInfoCraftDirectJob(npc, buildComponentCraft, j, 0, 0);

                if (!jobSelectInfoTemp.IsNull)
                {
                    jobSelectInfos.Add(jobSelectInfoTemp);
                }
            }
        }
        else if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.BUTCHER)
        {
            for (int j = 0; j < buildComponentCraft.CraftInfo.CurrentCraftJob.ItemInfos.Count; j++)
            {
                JobSelectInfo jobSelectInfoTemp = CreateJobSelectInfoCraftDirectJob(npc, buildComponentCraft, j, buildComponentCraft.CraftInfo.CurrentCraftJob.ItemInfos[j].Type, 0, true);
                if (!jobSelectInfoTemp.IsNull)
                {
                    jobSelectInfos.Add(jobSelectInfoTemp);
                    break;
                }
            }
        }
        else if (buildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.UPGRADE)
        {
            if (isPlayerCommand)
            {
                int targetQualityFinal = buildComponentCraft.GetValidQualityLevelUpgrade(npc, buildComponentCraft.CraftInfo.CurrentCraftJob);
                if (targetQualityFinal == -1)
                {
                    for (int j = 0; j < buildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft.Count; j++)
                    {
                        JobSelectInfo jobSelectInfoTemp = CreateJobSelectInfoCraftDirectJob(npc, buildComponentCraft, j, 0, buildComponentCraft.CraftInfo.CurrentCraftJob.CurrentQualitySearch , false , isPlayerCommand);

                        if (!jobSelectInfoTemp.IsNull)
                        {
                            jobSelectInfos.Add(jobSelectInfoTemp);
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < buildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft.Count; j++)
                    {
                        JobSelectInfo jobSelectInfoTemp = CreateJobSelectInfoCraftDirectJob(npc, buildComponentCraft, j, 0, (byte)targetQualityFinal, false, isPlayerCommand);

                        if (!jobSelectInfoTemp.IsNull)
                        {
                            jobSelectInfos.Add(jobSelectInfoTemp);
                        }
                    }
                }
            }
            else
            {
                for (int j = 0; j < buildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft.Count; j++)
                {
                    JobSelectInfo jobSelectInfoTemp = CreateJobSelectInfoCraftDirectJob(npc, buildComponentCraft, j, 0, buildComponentCraft.CraftInfo.CurrentCraftJob.CurrentQualitySearch, false, isPlayerCommand);

                    if (!jobSelectInfoTemp.IsNull)
                    {
                        jobSelectInfos.Add(jobSelectInfoTemp);
                    }
                }
            }
        }
        else
        {
            for (int j = 0; j < buildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft.Count; j++)
            {
                JobSelectInfo jobSelectInfoTemp = CreateJobSelectInfoCraftDirectJob(npc, buildComponentCraft, j, 0, 0);

                if (!jobSelectInfoTemp.IsNull)
                {
                    jobSelectInfos.Add(jobSelectInfoTemp);
                }
            }
        }
        return jobSelectInfos;
    }

    /// <summary>
    /// Queries the table's collector for one input, with the static spoiling flag set only around
    /// the call. Apart from FULL, NULL and the butcher case of NO_RES_FOUND, failures are checked
    /// in order: move block, production limit, ownership, forbid, progress lock, path. The NTS
    /// stores the owner type index in SlotIndex and the current craft job ID as JobID, which
    /// CheckNTSValidServerCraft compares later.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfoCraftDirectJob(Npc npc, BuildComponentCraft buildComponentCraft, int itemIndex, byte typeIndex, byte quality, bool isButcher = false, bool isPlayerCommand = false)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);
        int ownerTypeIndexTemp = 0;
        ItemContainerCollector itemContainerCollectorTemp = null;
        ItemContainerManager.ICVALID_ISONLYSPOILINGCREATURESALLOWED = ((ItemBuildComponentCraft)buildComponentCraft.ItemBuildComponent).PSIBuildCraftInfo.IsOnlySpoilingCreatureAllowed;
        BuildComponentCraft.ITEMCONTAINER_RETURN_TYPE type =
            buildComponentCraft.GetICC_FromDirectJob(
                npc, null, itemIndex, typeIndex, quality, ref itemContainerCollectorTemp, ref ownerTypeIndexTemp);
        ItemContainerManager.ICVALID_ISONLYSPOILINGCREATURESALLOWED = false;

        string itemCraftBuildComponentName = buildComponentCraft.ItemBuildComponent.PSIItem.Title;
        string msgTempInvalid;
        if (itemContainerCollectorTemp == null)
        {
            msgTempInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction_invalid01"), new string[] { itemCraftBuildComponentName });
        }
        else
        {
            msgTempInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction_invalid"), new string[] { itemContainerCollectorTemp.GetMsgStrQuality(false), itemCraftBuildComponentName });
        }
        // A FULL input gives no offer, and neither does NULL. A missing resource explains
        // itself, except at butchers, where other creature types may still match.
        if (type == BuildComponentCraft.ITEMCONTAINER_RETURN_TYPE.FULL)
        {
            return JobSelectInfo.Null();
        }
        if (type == BuildComponentCraft.ITEMCONTAINER_RETURN_TYPE.NO_RES_FOUND)
        {
            if (isButcher)
            {
                return JobSelectInfo.Null();
            }
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOITEM, INVALID.UNKNOWN);
        }
        if (type == BuildComponentCraft.ITEMCONTAINER_RETURN_TYPE.NULL)
        {
            return JobSelectInfo.Null();
        }
        if (!CheckCraftMove(buildComponentCraft, ref DEAD_INVALID))
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_IS_BLOCKED_BY_MOVE, INVALID.UNKNOWN);
        }
        if (!IsCraftJobItemLimitValid(buildComponentCraft.CraftInfo.CurrentCraftJob, buildComponentCraft.NTIdentity.OwnerID))
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_PRODUCTIONLIMIT_REACHED, INVALID.UNKNOWN);
        }
        if (!CheckOwner(npc, buildComponentCraft, ref DEAD_INVALID))
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOMAIN, INVALID.UNKNOWN);
        }
        if (buildComponentCraft.BCM.IsForbid())
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_FORBIDDEN, INVALID.UNKNOWN);
        }
        if (buildComponentCraft.ProgressLockInNpcProgress.IsLocked())
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_USED(buildComponentCraft.ProgressLockInNpcProgress.GetReferencedObject()), INVALID.UNKNOWN);
        }

        float npcNormalSpeedTemp = -1f;
        TerrainBlock endTerrainBlock = buildComponentCraft.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref npcNormalSpeedTemp);
        if (endTerrainBlock == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOPATH, INVALID.UNKNOWN);
        }

        jobSelectInfo.NTS = CreateNTSWithType(
            npc, CHECK_TYPE.NORMAL, itemContainerCollectorTemp, buildComponentCraft, TYPE.BUILDCOMPONENT_CRAFT, itemIndex, typeIndex, quality, ownerTypeIndexTemp,
            buildComponentCraft.CraftInfo.CurrentCraftJob.ID, false, endTerrainBlock, npcNormalSpeedTemp);

        string msgTemp = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction"),
             new string[] { itemContainerCollectorTemp.GetMsgStrQuality(true), itemCraftBuildComponentName });

        return jobSelectInfo.RetValidWithMsg(msgTemp);
    }

    /// <summary>
    /// Offers to carry one chosen special-item container to a butcher table. Decomposing creatures
    /// are refused. Butcher tables are scanned in list order, and ItemContainerManager.IsType gives
    /// the load's owner-based type index. That index must match an item info of the table's current
    /// job, and its position becomes ItemIndex. The first table that matches wins.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoCraftDirectJob(Npc npc, ItemContainer itemContainer)
    {
        if (itemContainer == null ||
            !itemContainer.ItemSlot.ItemUnit.IsSpecialItem() ||
            !CheckOwner(npc, itemContainer, ref DEAD_INVALID) || itemContainer.IsLocked() || itemContainer.IsNotTransportableWithForbiddenCheck())
        {
            return JobSelectInfo.Null();
        }

        if(itemContainer.ItemSlot.ItemUnit.ReferencedObject is Creature && Creature.TryGetStatusControllerOfCreature((itemContainer.ItemSlot.ItemUnit.ReferencedObject)).IsDecomposing())
        {
            return JobSelectInfo.Null();
        }

        if (!CheckItemContainerTransportValid(itemContainer, ref DEAD_INVALID))
        {
            return JobSelectInfo.Null();
        }

        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoButcherTransportTo);

        foreach (BuildComponentCraft buildComponentCraft in MainManager.BuildingManager.BuildComponentsCraft)
        {
            if (buildComponentCraft.ComponentType != BuildComponentCraft.COMPONENT_TYPE.BUTCHER)
            {
                continue;
            }

            if (!CheckOwner(npc, buildComponentCraft, ref DEAD_INVALID))
            {
                continue;
            }
            if (buildComponentCraft.BCM.IsForbid())
            {
                continue;
            }

            if (buildComponentCraft.ProgressLockInNpcProgress.IsLocked())
            {
                continue;
            }

            if (!buildComponentCraft.CheckItemContainerValidButcher(npc, itemContainer))
            {
                continue;
            }

            float npcNormalSpeedTemp = -1f;
            TerrainBlock endTerrainBlock = buildComponentCraft.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref npcNormalSpeedTemp);
            if (endTerrainBlock == null)
            {
                continue;
            }

            ItemContainerCollector itemContainerCollectorTemp = new ItemContainerCollector(itemContainer, 1);

            // The earlier continue already limits the loop to butcher tables, so this branch
            // always runs and a table with no matching item info is skipped.
            if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.BUTCHER)
            {
                byte buildComponentBasedOwnerTypeIndex = ItemContainerManager.IsType(itemContainer.ItemSlot.ItemUnit, npc.NTIdentity.OwnerID);
                bool isFoundTemp = false;
                for (int i = 0; i < buildComponentCraft.CraftInfo.CurrentCraftJob.ItemInfos.Count; i++)
                {
                    if (buildComponentBasedOwnerTypeIndex == buildComponentCraft.CraftInfo.CurrentCraftJob.ItemInfos[i].Type)
                    {
                        jobSelectInfo.NTS = CreateNTSWithType(
                            npc, CHECK_TYPE.NORMAL, new ItemContainerCollector(itemContainer, 1), buildComponentCraft, TYPE.BUILDCOMPONENT_CRAFT, i, buildComponentBasedOwnerTypeIndex, 0, 0,
                            buildComponentCraft.CraftInfo.CurrentCraftJob.ID, false, endTerrainBlock, npcNormalSpeedTemp);
                        isFoundTemp = true;
                        break;
                    }
                }
                if (!isFoundTemp)
                {
                    continue;
                }
            }

            string itemCraftBuildComponentName = buildComponentCraft.ItemBuildComponent.PSIItem.Title;
            string msgTemp = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction"),
                 new string[] { itemContainerCollectorTemp.GetMsgStrQuality(true), itemCraftBuildComponentName });

            return jobSelectInfo.RetValidWithMsg(msgTemp);
        }
        return JobSelectInfo.Null();
    }
    //REC
    private static bool CheckNTSValidServerRecourceBurn(ref NTS_NpcJobTransportItemToBuildComponentInit nts, ref INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentResourceBurner buildComponentRB = NTIdentityManager.GetObjectAs<BuildComponentResourceBurner>(nts.NTIdentityIDBuildComponent);

        CHECK_TYPE checkType = (CHECK_TYPE)nts.CheckType;
        if (checkType == CHECK_TYPE.NORMAL)
        {
            if (!CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid))
            {
                return false;
            }
        }
        else
        {
            if (!CheckCreatureGeneralValidIgnoreCombat(npc, ownerID, nts.GetType(), ref invalid))
            {
                return false;
            }
        }
        //check buid component------------
        if (!CheckBuildComponentValid(npc, buildComponentRB, ref invalid, true))
        {
            return false;
        }
        if (!buildComponentRB.IsRecourceBurnJobSelected())
        {
            invalid = INVALID.TABLE_NOJOB;
            return false;
        }
        if (!buildComponentRB.JVFCheckRecourceJobID(nts.JobID) && !nts.IsChangeJob)
        {
            invalid = INVALID.TABLE_WRONGJOB;
            return false;
        }
        if (!CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid, true))
        {
            return false;
        }

        ItemContainerCollector itemContainerCollector = null;
        BuildComponentResourceBurner.ITEMCONTAINER_RETURN_TYPE type = buildComponentRB.GetICC_FromDirectJob(npc, ref itemContainerCollector, nts.ItemIndex);
        if (type != BuildComponentResourceBurner.ITEMCONTAINER_RETURN_TYPE.VALID)
        {
            invalid = INVALID.TABLE_WRONG_ICC_RETURN_TYPE;
            return false;
        }
        if (itemContainerCollector == null)
        {
            return false;
        }
        if (itemContainerCollector.RemoveCount != nts.NTS_ItemContainerCollector.RemoveCount)
        {
            invalid = INVALID.TABLE_WRONG_ITEMCOUNT;
            return false;
        }
        //-------
        if (!CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
        {
            return false;
        }

        nts = CreateNTS(npc, checkType, new ItemContainerCollector(nts.NTS_ItemContainerCollector), buildComponentRB,
            (TYPE)nts.Type, nts.ItemIndex, nts.SlotIndex, nts.JobID, nts.IsChangeJob,
            NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        return true;
    }

    /// <summary>
    /// Resource-burn counterpart of TrySetAndSendFirstJobCraft. It switches to RecourceBurnJobs[0]
    /// and returns true only when there are several jobs and a different one is current.
    /// </summary>
    private static bool TrySetAndSendFirstJobRersouceBurn(Npc npc, BuildComponentResourceBurner buildComponentRB)
    {
        if (buildComponentRB.ResourceBurnInfo.RecourceBurnJobs.Count <= 1)
        {
            return false;
        }
        if (buildComponentRB.ResourceBurnInfo.CurrentRecourceBurnJob == null)
        {
            return false;
        }

        if (buildComponentRB.ResourceBurnInfo.CurrentRecourceBurnJob != buildComponentRB.ResourceBurnInfo.RecourceBurnJobs[0])
        {
            buildComponentRB.SendSwitchCurrentCraftJobServer(buildComponentRB.ResourceBurnInfo.RecourceBurnJobs[0]);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Resource-burn counterpart of CheckCraftJobSwitchTransportServer, with the same flow and
    /// results. Without auto switch it falls back to the first job. With auto switch, the first job
    /// in list order whose resources can be carried is chosen, and it returns true only when a
    /// switch is sent.
    /// </summary>
    public static bool CheckResourceBurnJobSwitchTransportServer(Npc npc, BuildComponent buildComponent)
    {
        jobSelectInfos.Clear();

        if (!(buildComponent as BuildComponentResourceBurner))
        {
            return false;
        }

        BuildComponentResourceBurner buildComponentRB = (BuildComponentResourceBurner)buildComponent;

        if (buildComponentRB.ResourceBurnInfo.RecourceBurnJobs.Count <= 1)
        {
            return false;
        }
        if (!buildComponentRB.NPCIsResourceBurnSwitchValid())
        {
            return false;
        }
        if (!CheckOwner(npc, buildComponentRB, ref DEAD_INVALID))
        {
            return false;
        }
        if (buildComponentRB.BCM.IsForbid())
        {
            return false;
        }
        if (buildComponentRB.ProgressLockInNpcProgress.IsLocked())
        {
            return false;
        }

        bool isAutoSwitchTemp = false;

        for (int i = 1; i < buildComponentRB.ResourceBurnInfo.RecourceBurnJobs.Count; i++)
        {
            if (buildComponentRB.IsAutoSwitch)
            {
                isAutoSwitchTemp = true;
                break;
            }
        }

        if (!isAutoSwitchTemp)
        {
            return TrySetAndSendFirstJobRersouceBurn(npc, buildComponentRB);
        }

        ResourceBurnInfo.RecourceBurnJob possibleRBJ = null;
        foreach (ResourceBurnInfo.RecourceBurnJob rbJob in buildComponentRB.ResourceBurnInfo.RecourceBurnJobs)
        {
            if (rbJob != buildComponentRB.ResourceBurnInfo.CurrentRecourceBurnJob && !buildComponentRB.IsAutoSwitch)
            {
                continue;
            }
            bool needResources = IsAllResourcesForResourceBurnJobValidTransport(npc, buildComponentRB, rbJob);

            if (needResources)   //need resources are for the selected craft job available, new job is selected
            {
                possibleRBJ = rbJob;
                break;
            }
        }

        if (possibleRBJ == null)
        {
            return TrySetAndSendFirstJobRersouceBurn(npc, buildComponentRB);
        }

        if (possibleRBJ == buildComponentRB.ResourceBurnInfo.CurrentRecourceBurnJob)
        {
            return false;
        }

        buildComponentRB.SendSwitchCurrentCraftJobServer(possibleRBJ);

        return true;
    }

    /// <summary>
    /// The loop returns during its first pass, so only item info 0 decides. FULL or VALID gives
    /// true and anything else gives false, while a job with no item infos gives false.
    /// </summary>
    private static bool IsAllResourcesForResourceBurnJobValidTransport(Npc npc, BuildComponentResourceBurner buildComponentRB, ResourceBurnInfo.RecourceBurnJob rbJob)
    {
        for (int i = 0; i < rbJob.RecourceBurnItem.ItemInfos.Count; i++)
        {
            ItemContainerCollector itemContainerCollector = null;
            BuildComponentResourceBurner.ITEMCONTAINER_RETURN_TYPE type = buildComponentRB.GetICC_FromDirectJob(npc, rbJob, ref itemContainerCollector, i);
            if (type == BuildComponentResourceBurner.ITEMCONTAINER_RETURN_TYPE.FULL)
            {
                return true;
            }
            else if (type == BuildComponentResourceBurner.ITEMCONTAINER_RETURN_TYPE.VALID)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }

    //REC

    public static JobSelectInfo SearchNpcJobRecourceBurnServer(Npc npc, BuildComponent buildComponent)
    {
        jobSelectInfos.Clear();
        jobSelectInfos = CreateJobSelectInfosRecourceBurnDirectJob(npc, buildComponent);
        foreach (JobSelectInfo jobSelectInfo in jobSelectInfos)
        {
            if (!jobSelectInfo.IsInvalid())
            {
                return jobSelectInfo;
            }
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// One offer per item info of the current burn job, for a burner that accepts transport. Null
    /// results are dropped.
    /// </summary>
    private static List<JobSelectInfo> CreateJobSelectInfosRecourceBurnDirectJob(Npc npc, BuildComponent buildComponent)
    {
        jobSelectInfos.Clear();

        if (!(buildComponent as BuildComponentResourceBurner))
        {
            return jobSelectInfos;
        }

        BuildComponentResourceBurner buildComponentRB = (BuildComponentResourceBurner)buildComponent;
        if (!buildComponentRB.NPCIsTransportToValid())
        {
            return jobSelectInfos;
        }

        for (int j = 0; j < buildComponentRB.ResourceBurnInfo.CurrentRecourceBurnJob.ItemInfos.Count; j++)
        {
            JobSelectInfo jobSelectInfoTemp = CreateJobSelectInfoRecourceBurnDirectJob(npc, buildComponentRB, j);

            if (!jobSelectInfoTemp.IsNull)
            {
                jobSelectInfos.Add(jobSelectInfoTemp);
            }
        }
        return jobSelectInfos;
    }

    /// <summary>
    /// Unlike the craft builder, FULL and NO_RES_FOUND both give Null with no message; only NULL
    /// explains itself as unknown. The NTS stores the owner type index, which stays 0 here, as
    /// SlotIndex and the current burn job's ID as JobID.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfoRecourceBurnDirectJob(Npc npc, BuildComponentResourceBurner buildComponentRB, int itemIndex)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);

        int ownerTypeIndexTemp = 0;
        ItemContainerCollector itemContainerCollectorTemp = null;
        BuildComponentResourceBurner.ITEMCONTAINER_RETURN_TYPE type = buildComponentRB.GetICC_FromDirectJob(npc, ref itemContainerCollectorTemp, itemIndex);

        string itemCraftBuildComponentName = buildComponentRB.ItemBuildComponent.PSIItem.Title;
        string msgTempInvalid;
        if (itemContainerCollectorTemp == null)
        {
            msgTempInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction_invalid01"), new string[] { itemCraftBuildComponentName });
        }
        else
        {
            msgTempInvalid = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction_invalid"), new string[] { itemContainerCollectorTemp.GetMsgStrQuality(false), itemCraftBuildComponentName });
        }

        if (type == BuildComponentResourceBurner.ITEMCONTAINER_RETURN_TYPE.FULL)
        {
            return JobSelectInfo.Null();
        }
        if (type == BuildComponentResourceBurner.ITEMCONTAINER_RETURN_TYPE.NO_RES_FOUND)
        {
            return JobSelectInfo.Null();
        }
        if (type == BuildComponentResourceBurner.ITEMCONTAINER_RETURN_TYPE.NULL)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_UNKNOWN, INVALID.UNKNOWN);
        }
        if (!CheckOwner(npc, buildComponentRB, ref DEAD_INVALID))
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOMAIN, INVALID.UNKNOWN);
        }
        if (buildComponentRB.BCM.IsForbid())
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_FORBIDDEN, INVALID.UNKNOWN);
        }
        if (buildComponentRB.ProgressLockInNpcProgress.IsLocked())
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_USED(buildComponentRB.ProgressLockInNpcProgress.GetReferencedObject()), INVALID.UNKNOWN);
        }

        float npcNormalSpeedTemp = -1f;
        TerrainBlock endTerrainBlock = buildComponentRB.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref npcNormalSpeedTemp);
        if (endTerrainBlock == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(msgTempInvalid + MSG_NOPATH, INVALID.UNKNOWN);
        }

        jobSelectInfo.NTS = CreateNTS(
            npc, CHECK_TYPE.NORMAL, itemContainerCollectorTemp, buildComponentRB, TYPE.BUILDCOMPONENT_RECOURCEBURN, itemIndex, ownerTypeIndexTemp,
            buildComponentRB.ResourceBurnInfo.CurrentRecourceBurnJob.ID, false, endTerrainBlock, npcNormalSpeedTemp);

        string msgTemp = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction"),
             new string[] { itemContainerCollectorTemp.GetMsgStrQuality(true), itemCraftBuildComponentName });

        return jobSelectInfo.RetValidWithMsg(msgTemp);
    }

    /// <summary>
    /// Job-search variant for a given burn job. Failures give plain invalid results without
    /// messages. GetICC_FromJobSearch chooses the item index itself, and isChangeJob is sent as
    /// true, so CheckNTSValidServerRecourceBurn accepts the request even when rbJob is not yet the
    /// burner's current job. The spoiling flag is read through a cast to ItemBuildComponentCraft.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfoRecourceBurnServer(Npc npc, BuildComponentResourceBurner buildComponentRB, ResourceBurnInfo.RecourceBurnJob rbJob)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);
        if (!CheckOwner(npc, buildComponentRB, ref DEAD_INVALID))
        {
            return jobSelectInfo.RetInvalid();
        }
        if (buildComponentRB.BCM.IsForbid())
        {
            return jobSelectInfo.RetInvalid();
        }
        if (buildComponentRB.ProgressLockInNpcProgress.IsLocked())
        {
            return jobSelectInfo.RetInvalid();
        }

        float npcNormalSpeedTemp = -1f;
        TerrainBlock endTerrainBlock = buildComponentRB.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref npcNormalSpeedTemp);
        if (endTerrainBlock == null)
        {
            return jobSelectInfo.RetInvalid();
        }

        int ownerTypeIndexTemp = 0;
        int itemIndex = 0;
        ItemContainerCollector itemContainerCollectorTemp = null;
        ItemContainerManager.ICVALID_ISONLYSPOILINGCREATURESALLOWED = ((ItemBuildComponentCraft)buildComponentRB.ItemBuildComponent).PSIBuildCraftInfo.IsOnlySpoilingCreatureAllowed;
        BuildComponentResourceBurner.ITEMCONTAINER_RETURN_TYPE type = buildComponentRB.GetICC_FromJobSearch(npc, rbJob, ref itemContainerCollectorTemp, ref itemIndex);
        ItemContainerManager.ICVALID_ISONLYSPOILINGCREATURESALLOWED = false;

        if (type != BuildComponentResourceBurner.ITEMCONTAINER_RETURN_TYPE.VALID)
        {
            return jobSelectInfo.RetInvalid();
        }

        jobSelectInfo.NTS = CreateNTS(
            npc, CHECK_TYPE.NORMAL, itemContainerCollectorTemp, buildComponentRB, TYPE.BUILDCOMPONENT_RECOURCEBURN, itemIndex, ownerTypeIndexTemp,
            rbJob.ID, true, endTerrainBlock, npcNormalSpeedTemp);

        return jobSelectInfo.RetValid();
    }

    /// <summary>
    /// Offers to carry one chosen container to the first resource burner, in list order, that is
    /// owned, not forbidden, unlocked, accepts the container and allows transport. The burner must
    /// also have a reachable tile and an item index for the container other than -1.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoRecourceBurnDirectJob(Npc npc, ItemContainer itemContainer)
    {
        if (itemContainer == null || !CheckOwner(npc, itemContainer, ref DEAD_INVALID) || itemContainer.IsLocked() || itemContainer.IsNotTransportableWithForbiddenCheck())
        {
            return JobSelectInfo.Null();
        }
        if (!CheckItemContainerTransportValid(itemContainer, ref DEAD_INVALID))
        {
            return JobSelectInfo.Null();
        }

        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfoResourceBurnTransportTo);
        foreach (BuildComponentResourceBurner buildComponentRB in MainManager.BuildingManager.BuildComponentsResourceBurner)
        {
            if (!CheckOwner(npc, buildComponentRB, ref DEAD_INVALID))
            {
                continue;
            }

            if (buildComponentRB.BCM.IsForbid())
            {
                continue;
            }

            if (buildComponentRB.ProgressLockInNpcProgress.IsLocked())
            {
                continue;
            }

            if (!buildComponentRB.IsItemContainerValid(itemContainer, npc.NTIdentity.OwnerID))
            {
                continue;
            }

            if (!buildComponentRB.NPCIsTransportToValid())
            {
                continue;
            }

            float npcNormalSpeedTemp = -1f;
            TerrainBlock endTerrainBlock = buildComponentRB.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref npcNormalSpeedTemp);
            if (endTerrainBlock == null)
            {
                continue;
            }

            ItemContainerCollector itemContainerCollectorTemp = new ItemContainerCollector(itemContainer, 1);
            int itemIndex = buildComponentRB.GetItemIndexOfItemContainer(itemContainer);
            if (itemIndex == -1)
            {
                continue;
            }

            jobSelectInfo.NTS = CreateNTS(
                npc, CHECK_TYPE.NORMAL, new ItemContainerCollector(itemContainer, 1), buildComponentRB, TYPE.BUILDCOMPONENT_RECOURCEBURN, itemIndex, 0,
                buildComponentRB.ResourceBurnInfo.CurrentRecourceBurnJob.ID, false, endTerrainBlock, npcNormalSpeedTemp);

            string itemCraftBuildComponentName = buildComponentRB.ItemBuildComponent.PSIItem.Title;
            string msgTemp = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_construction"),
                 new string[] { itemContainerCollectorTemp.GetMsgStr(), itemCraftBuildComponentName });

            return jobSelectInfo.RetValidWithMsg(msgTemp);
        }
        return JobSelectInfo.Null();
    }

    //Create-------------

    public static NTS_NpcJobTransportItemToBuildComponentInit CreateNTS(Npc npc, CHECK_TYPE checkType, ItemContainerCollector itemContainerCollector, BuildComponent buildComponent, TYPE type, int itemIndex, int slotIndex,
        int jobID, bool isChangeJob, TerrainBlock terrainBlockTarget, float endRotationY)
    {
        return new NTS_NpcJobTransportItemToBuildComponentInit
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(npc, itemContainerCollector.GetPathPointsWithTarget(terrainBlockTarget), endRotationY),
            NTS_ItemContainerCollector = itemContainerCollector.CreateNTS(),
            NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID,
            ItemIndex = itemIndex,
            SlotIndex = slotIndex,
            JobID = jobID,
            IsChangeJob = isChangeJob,
            Type = (byte)type,
            CheckType = (byte)checkType
        };
    }

    /// <summary>
    /// Craft variant of CreateNTS that also fills TypeIndex and Quality, which
    /// CheckNTSValidServerCraft uses to query the collector again.
    /// </summary>
    public static NTS_NpcJobTransportItemToBuildComponentInit CreateNTSWithType(Npc npc, CHECK_TYPE checkType, ItemContainerCollector itemContainerCollector, BuildComponent buildComponent, TYPE type, int itemIndex, byte typeIndex, byte quality, int slotIndex,
        int jobID, bool isChangeJob, TerrainBlock terrainBlockTarget, float endRotationY)
    {
        return new NTS_NpcJobTransportItemToBuildComponentInit
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(npc, itemContainerCollector.GetPathPointsWithTarget(terrainBlockTarget), endRotationY),
            NTS_ItemContainerCollector = itemContainerCollector.CreateNTS(),
            NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID,
            ItemIndex = itemIndex,
            SlotIndex = slotIndex,
            JobID = jobID,
            IsChangeJob = isChangeJob,
            Type = (byte)type,
            CheckType = (byte)checkType,
            TypeIndex = typeIndex,
            Quality = quality
        };
    }

    //Lock
    public static void LockNTS(NTS_NpcJobTransportItemToBuildComponentInit nts, bool isLock)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);
        NTS_ItemContainerCollector.LockNTS(nts.NTS_ItemContainerCollector, npc, isLock, npc.NTIdentity.OwnerID);
        if (buildComponent != null)
        {
            buildComponent.SetLockedNT(npc, isLock, npc.NTIdentity.OwnerID);
        }
    }

    //Saving---------------//

    public SaveNpcJobTransportItemToBuildComponent Save()
    {
        return new SaveNpcJobTransportItemToBuildComponent
        {
            ProgressState = ProgressState,
            SaveItemContainerCollector = ItemContainerCollector.Save(),
            SaveNTIdentityBuildComponent = NTIdentityManager.ConvertToSaveNTIdentity(BuildComponent.NTIdentity),
            SlotIndex = SlotIndex,
            ItemIndex = ItemIndex,
            Type = (byte)Type,
            CheckType = CheckType,
            JobType = (byte)JobType
        };
    }
}
