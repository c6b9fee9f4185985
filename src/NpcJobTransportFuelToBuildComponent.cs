/*
 * Runs a colonist job that brings an item to a build component and applies it after a timed work
 * phase. The item can be fuel for a fuel controller, a normal or radioactive fuel rod (install or
 * change), supplies for a space program slot, or feed for a feeder or lure cage; a fuel rod
 * removal carries nothing in. The static Search and CreateJobSelectInfo methods look for an item
 * source, a reachable work tile and blocking conditions, then pack the chosen job into an
 * NTS_NpcJobTransportFuelToBuildComponentInit record. On the server, CheckNTSValidServer re-checks
 * such a record per TYPE and rebuilds it from live objects, and CreateFromNTS then installs it on
 * the npc through ReInit. UpdateJobServer and UpdateJobClient move ProgressState from collecting,
 * to the component, to the timed add step, but only the server applies the item and finishes the
 * job. Save and Load persist the stage, slot index, type and timer reading, and several select
 * methods share one static result list that each call clears.
 */
using UnityEngine;
using System.Collections.Generic;
using static JobSelectInfo;

public class NpcJobTransportFuelToBuildComponent : CreatureJob
{ 
 public Item Item;
    /// <summary>
    /// Source of the items to pick up, built from the NTS record or from a save. It stays null for
    /// FUELROD_REMOVE, so Save writes an empty collector save in that case and FinishJob and
    /// CheckIfJobAlreadyValidServer skip it by type.
    /// </summary>
    public ItemContainerCollector ItemContainerCollector;
    /// <summary>
    /// All three target fields are filled by AssignObjects from one identity id. Locking, burn
    /// checks and most texts use BuildComponent, while the SPACE_PROGRAM path and the feeder timer
    /// read the typed fields.
    /// </summary>
    public BuildComponent BuildComponent;
    public BuildComponentSpaceProgram BuildComponentSpaceProgram;
    public BuildComponentFeeder BuildComponentFeeder;
    /// <summary>
    /// Slot on the target: a fuel controller index for DEFAULT, a fuel rod controller index for the
    /// rod types, or a BCIB slot for SPACE_PROGRAM. The feeder and cage select methods pass 0,
    /// which is then handed to NTAddItemServer.
    /// </summary>
    public int Index;
    /// <summary>
    /// Space program State captured when the job was offered. Only the SPACE_PROGRAM path sets it,
    /// and its validation reads it; other types just carry it through Save and Load.
    /// </summary>
    public int State;
    /// <summary>
    /// Chooses the branch in nearly every method. It is cast to a byte for NTS records and saves.
    /// </summary>
    public TYPE Type;

    /// <summary>
    /// Times the ADD_ITEM_TO_COMPONENT step. ReInit and Load replace the constructor duration with
    /// the component's refuel or refill time, but ANIMAL_CAGE has no branch there and keeps the
    /// constructor value. GetValue01 drives the progress bar and is the value Save stores.
    /// </summary>
    private SyncTimerCoolDown syncTimerCDRefuel = new SyncTimerCoolDown(8f);

    /// <summary>
    /// Current stage. The update methods only ever move it forward. A new job starts at
    /// ITEMCONTAINER_COLLECTOR, the enum's zero value, unless ReInit moves a removal straight to
    /// BUILDCOMPONENT_NPCJOB.
    /// </summary>
    public PROGESSSTATE ProgressState; 

    /// <summary>
    /// Shared result list reused by CreateJobSelectInfosClient, CreateJobSelectInfosSpaceProgram
    /// and SearchNpcJobSpaceProgramServer. Each of these clears it, so a caller must finish reading
    /// a returned list before the next such call. Several methods declare a local JobSelectInfo
    /// with the same name, which hides this field inside them.
    /// </summary>
    private static List<JobSelectInfo> jobSelectInfos = new List<JobSelectInfo>();

    /// <summary>
    /// Stages in the order the update methods pass through them. FINISHED only triggers
    /// FinishJobServer, and only on the server.
    /// </summary>
    public enum PROGESSSTATE
    {
        ITEMCONTAINER_COLLECTOR = 0,
        BUILDCOMPONENT_NPCJOB = 1,
        ADD_ITEM_TO_COMPONENT = 2,
        FINISHED = 3,
    }

    /// <summary>
    /// Job variants. GetRightJobInfo maps each value to a JobInfo. The _R_ variants use the
    /// radioactive collector search and show the controller's converted item in their titles.
    /// </summary>
    public enum TYPE
    {
        DEFAULT = 0,
        FUELROD_INSTALL = 1,
        FUELROD_CHANGE = 2,
        FUELROD_R_INSTALL = 3,
        FUELROD_R_CHANGE = 4,
        FUELROD_REMOVE = 5,
        SPACE_PROGRAM = 6,
        ANIMAL_FEEDER = 7,
        ANIMAL_CAGE = 8,
    }

    /// <summary>
    /// One JobInfo per variant, all pointing at this job class. They differ only in the icon type
    /// used for the progress panel and the job entries.
    /// </summary>
    public static JobInfo NpcJobInfoDefault = new JobInfo
    {
        TypeJob = typeof(NpcJobTransportFuelToBuildComponent),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.REFUEL,
    }; 

    public static JobInfo NpcJobInfoInstallFuelRod = new JobInfo
    {
        TypeJob = typeof(NpcJobTransportFuelToBuildComponent),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.FUELROD_INSTALL,
    }; 

    public static JobInfo NpcJobInfoChangeFuelRod = new JobInfo
    {
        TypeJob = typeof(NpcJobTransportFuelToBuildComponent),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.FUELROD_CHANGE,
    }; 

    public static JobInfo NpcJobInfoInstallFuelRodR = new JobInfo
    {
        TypeJob = typeof(NpcJobTransportFuelToBuildComponent),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.FUELROD_R_INSTALL,
    }; 

     public static JobInfo NpcJobInfoChangeFuelRodR = new JobInfo
    {
        TypeJob = typeof(NpcJobTransportFuelToBuildComponent),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.FUELROD_R_CHANGE,
    }; 

    public static JobInfo NpcJobInfoRemoveFuelRod = new JobInfo
    {
        TypeJob = typeof(NpcJobTransportFuelToBuildComponent),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.FUELROD_REMOVE,
    }; 

    /// <summary>
    /// Space program entries reuse the FUELROD_REMOVE icon type and are flagged IsCustom. The space
    /// program code attaches item icons itself through CreateJobSelectInfoIcons and
    /// SetJobIconsOnLoad.
    /// </summary>
    public static JobInfo NpcJobInfoSpaceProgram = new JobInfo
    {
        TypeJob = typeof(NpcJobTransportFuelToBuildComponent),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.FUELROD_REMOVE,
        IsCustom = true,
    };

    /// <summary>
    /// Shared by ANIMAL_FEEDER and ANIMAL_CAGE; GetRightJobInfo returns it for both.
    /// </summary>
    public static JobInfo NpcJobInfoFeeder = new JobInfo
    {
        TypeJob = typeof(NpcJobTransportFuelToBuildComponent),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.REFILL_ANIMALFEEDER,
    };

    /// <summary>
    /// Rebuilds a job from a validated NTS record, called by CreateFromNTS after the npc's previous
    /// job has been cleared. The base ReInit comes before every line that reads CurrentNpc. The
    /// collector is recreated and locked under the npc's owner id; a removal has no collector and
    /// begins at BUILDCOMPONENT_NPCJOB because there is nothing to fetch. If the id no longer
    /// resolves to a BuildComponent, the component lock and the timer setup are both skipped.
    /// </summary>
    protected void ReInit
        (
        Npc npc,
        NTS_NpcJobTransportFuelToBuildComponentInit nts
        )
    {
        // Must be set first, because GetRightJobInfo and every branch below depend on it.
        Type = (TYPE)nts.Type;
        ReInit(npc, GetRightJobInfo(Type));
        InitNTSAndPath(nts.NTS_NpcJobNpcInit);
        if (Type != TYPE.FUELROD_REMOVE)
        {
            // Locked for this npc under its owner id; FinishJob releases the lock.
            ItemContainerCollector = new ItemContainerCollector(nts.NTS_ItemContainerCollector);
            ItemContainerCollector.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
        }
        else
        {
            ProgressState = PROGESSSTATE.BUILDCOMPONENT_NPCJOB;
        }
        Index = nts.Index;
        State = nts.State;
        AssignObjects(nts.NTIdentityIDBuildComponent);

        if (BuildComponent != null)
        {
            BuildComponent.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
            // The timer duration comes from a different source per type: the fuel controller's
            // ReFuelTime, the fuel rod controller's RefuelTime at Index, the space program's
            // refuel info, or the feeder item's RefillTime.
            if (Type == TYPE.DEFAULT)
            {
                syncTimerCDRefuel.ReInit(BuildComponent.BCM.BCMFuelControllers[Index].ReFuelTime);
            }
            else if (Type == TYPE.FUELROD_INSTALL || Type == TYPE.FUELROD_CHANGE || Type == TYPE.FUELROD_R_INSTALL || Type == TYPE.FUELROD_R_CHANGE || Type == TYPE.FUELROD_REMOVE)
            {
                syncTimerCDRefuel.ReInit(BuildComponent.BCM.BCMFuelRodControllers[Index].RefuelTime);
            }
            else if (Type == TYPE.SPACE_PROGRAM)
            {
                syncTimerCDRefuel.ReInit(BuildComponentSpaceProgram.SPRefuelInfoAll.PSI.RefuelTime);
                // Restores the item icons on this npc for the collector's item, cast to Item.
                BuildComponentSpaceProgram.SetJobIconsOnLoad(CurrentNpc, (Item)ItemContainerCollector.Item);
            }
            else if (Type == TYPE.ANIMAL_FEEDER)
            {
                syncTimerCDRefuel.ReInit(BuildComponentFeeder.ItemBuildComponentFeeder.PSIBuildComponentFeeder.RefillTime);
            }
        }
    }

    /// <summary>
    /// Resolves the same identity id as each of the three component types. The typed lookups serve
    /// the SPACE_PROGRAM and ANIMAL_FEEDER paths, which read members that only those classes have.
    /// </summary>
    private void AssignObjects(int id)
    {
        BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(id);
        BuildComponentSpaceProgram = NTIdentityManager.GetObjectAs<BuildComponentSpaceProgram>(id);
        BuildComponentFeeder = NTIdentityManager.GetObjectAs<BuildComponentFeeder>(id);
    }


    /// <summary>
    /// Restores a saved job onto an npc that must already be CurrentNpc, because the collector and
    /// component locks read it. Unlike ReInit, Load takes ProgressState from the save, so a removal
    /// resumes at whatever stage was stored. It also skips re-attaching the space program icons
    /// unless the job was saved mid-work.
    /// </summary>
    public void Load
        (
        SaveNpcJobTransportFuelToBuildComponent save
        )
    {
        //previous values
        ProgressState = save.ProgressState;
        // Restored before the collector so that removal saves, which have no collector to load,
        // can skip that step.
        Type = (TYPE)save.Type;
        if (Type != TYPE.FUELROD_REMOVE)
        {
            ItemContainerCollector = new ItemContainerCollector();
            ItemContainerCollector.Load(save.SaveItemContainerCollector);
            ItemContainerCollector.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
        }
        AssignObjects(save.SaveNTIdentityBuildComponent.ID);
        // Must be restored before the timer branches below, which index BCMFuelControllers or
        // BCMFuelRodControllers with it.
        Index = save.Index;
        State = save.State;

        // Locks the component's progress lock object directly, which is the same object that
        // FinishJob unlocks.
        BuildComponent.ProgressLockInNpcProgress.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);

        if (Type == TYPE.DEFAULT)
        {
            syncTimerCDRefuel.ReInit(BuildComponent.BCM.BCMFuelControllers[Index].ReFuelTime);
        }
        else if (Type == TYPE.FUELROD_INSTALL || Type == TYPE.FUELROD_CHANGE || Type == TYPE.FUELROD_R_INSTALL || Type == TYPE.FUELROD_R_CHANGE || Type == TYPE.FUELROD_REMOVE)
        {
            syncTimerCDRefuel.ReInit(BuildComponent.BCM.BCMFuelRodControllers[Index].RefuelTime);
        }
        else if (Type == TYPE.SPACE_PROGRAM)
        {
            syncTimerCDRefuel.ReInit(BuildComponentSpaceProgram.SPRefuelInfoAll.PSI.RefuelTime);
        }
        else if (Type == TYPE.ANIMAL_FEEDER)
        {
            syncTimerCDRefuel.ReInit(BuildComponentFeeder.ItemBuildComponentFeeder.PSIBuildComponentFeeder.RefillTime);
        }
        // Runs after the duration has been chosen. RefuelFactor holds the GetValue01 reading that
        // Save wrote, so a job saved mid-work resumes where its bar stopped.
        syncTimerCDRefuel.SetTimeValue(save.RefuelFactor);

        //PROGRESSBAR
        if (ProgressState == PROGESSSTATE.ADD_ITEM_TO_COMPONENT)
        {
            // Only a job saved during the add step shows the progress panel again. The panel gets
            // the valid and invalid sprites for this type's icon and the restored timer reading.
            JobInfo info = GetRightJobInfo(Type);
            CurrentNpc.UIIconWorkProgressPanelScript.SetIcon(MainManager.NpcJobManager.GetJobTypeInfo(info.NpcJobIconType).SpriteValid, MainManager.NpcJobManager.GetJobTypeInfo(info.NpcJobIconType).SpriteInvalid);
            CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(syncTimerCDRefuel.GetValue01());
            if (Type == TYPE.SPACE_PROGRAM)
            {
                BuildComponentSpaceProgram.SetJobIconsOnLoad(CurrentNpc, (Item)ItemContainerCollector.Item);
            }
            return;
        }


    }

    /// <summary>
    /// Maps a TYPE to its JobInfo. ANIMAL_CAGE shares the feeder entry, and a value outside the
    /// enum (for example a byte 9 cast to TYPE) falls through to NpcJobInfoDefault.
    /// </summary>
    public static JobInfo GetRightJobInfo
        (
        NpcJobTransportFuelToBuildComponent.TYPE type
        )
    {
        if (type == NpcJobTransportFuelToBuildComponent.TYPE.DEFAULT)
        {
            return NpcJobInfoDefault;
        }
        else if (type == NpcJobTransportFuelToBuildComponent.TYPE.FUELROD_INSTALL)
        {
            return NpcJobInfoInstallFuelRod;
        }
        else if (type == NpcJobTransportFuelToBuildComponent.TYPE.FUELROD_CHANGE)
        {
            return NpcJobInfoChangeFuelRod;
        }
        else if (type == NpcJobTransportFuelToBuildComponent.TYPE.FUELROD_R_INSTALL)
        {
            return NpcJobInfoInstallFuelRodR;
        }
        else if (type == NpcJobTransportFuelToBuildComponent.TYPE.FUELROD_R_CHANGE)
        {
            return NpcJobInfoChangeFuelRodR;
        }
        else if (type == NpcJobTransportFuelToBuildComponent.TYPE.FUELROD_REMOVE)
        {
            return NpcJobInfoRemoveFuelRod;
        }
         else if (type == NpcJobTransportFuelToBuildComponent.TYPE.SPACE_PROGRAM)
        {
            return NpcJobInfoSpaceProgram;
        }
        else if(type == NpcJobTransportFuelToBuildComponent.TYPE.ANIMAL_FEEDER)
        {
            return NpcJobInfoFeeder;
        }
        else if(type == NpcJobTransportFuelToBuildComponent.TYPE.ANIMAL_CAGE)
        {
            return NpcJobInfoFeeder;
        }
        return NpcJobInfoDefault;
    }

    /// <summary>
    /// Builds the status line for the current stage from a localisation entry filled with
    /// arguments. It returns null when the client job is invalid or when no case matches, such as
    /// FINISHED, or a FUELROD_REMOVE job in ITEMCONTAINER_COLLECTOR. The collecting stage describes
    /// the collector's items; the later stages describe what the npc is carrying.
    /// </summary>
    public override string GetDescriptionFromJob()
    {
        if (IsClientInvalid)
        {
            return null;
        }
        if (Type == TYPE.DEFAULT)
        {
            if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
            {
                return LanguageManager.ReplaceValuesJob
                    (
                    LanguageManager.GetEntry("colonist_doing_refuel_bc00"),
                        new string[]
                        {
                        ItemContainerCollector.GetMsgStr(),
                        BuildComponent.ItemBuildComponent.PSIItem.Title,
                        }
                        );
            }
            else if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
            {
                return LanguageManager.ReplaceValuesJob
                    (
                    LanguageManager.GetEntry("colonist_doing_refuel_bc01"),
                        new string[]
                        {
                        CurrentNpc.NpcItemUseController.GetMsgStrTransport(),
                        BuildComponent.ItemBuildComponent.PSIItem.Title,
                        }
                        );
            }
            else if (ProgressState == PROGESSSTATE.ADD_ITEM_TO_COMPONENT)
            {
                return LanguageManager.ReplaceValuesJob
                    (
                    LanguageManager.GetEntry("colonist_doing_refuel_bc02"),
                        new string[]
                        {
                        CurrentNpc.NpcItemUseController.GetMsgStrTransport(),
                        BuildComponent.ItemBuildComponent.PSIItem.Title,
                        }
                        );
            }
        }
        else if (Type == TYPE.FUELROD_INSTALL || Type == TYPE.FUELROD_R_INSTALL)
        {
            // Fuel rod texts use the WithOutCount strings, so no quantity appears. The radioactive
            // variants share the normal install and change entries.
            if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
            {
                return LanguageManager.ReplaceValuesJob
                    (
                    LanguageManager.GetEntry("colonist_doing_fuelrod_install_bc00"),
                        new string[]
                        {
                        ItemContainerCollector.GetMsgStrWithOutCount(),
                        BuildComponent.ItemBuildComponent.PSIItem.Title,
                        }
                        );
            }
            else if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
            {
                return LanguageManager.ReplaceValuesJob
                    (
                    LanguageManager.GetEntry("colonist_doing_fuelrod_install_bc01"),
                        new string[]
                        {
                        CurrentNpc.NpcItemUseController.GetMsgStrTransportWithOutCount(),
                        BuildComponent.ItemBuildComponent.PSIItem.Title,
                        }
                        );
            }
            else if (ProgressState == PROGESSSTATE.ADD_ITEM_TO_COMPONENT)
            {
                return LanguageManager.ReplaceValuesJob
                    (
                    LanguageManager.GetEntry("colonist_doing_fuelrod_install_bc02"),
                        new string[]
                        {
                        CurrentNpc.NpcItemUseController.GetMsgStrTransportWithOutCount(),
                        BuildComponent.ItemBuildComponent.PSIItem.Title,
                        }
                        );
            }
        }
        else if (Type == TYPE.FUELROD_CHANGE || Type == TYPE.FUELROD_R_CHANGE)
        {
            if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
            {
                return LanguageManager.ReplaceValuesJob
                    (
                    LanguageManager.GetEntry("colonist_doing_fuelrod_change_bc00"),
                        new string[]
                        {
                        ItemContainerCollector.GetMsgStrWithOutCount(),
                        BuildComponent.ItemBuildComponent.PSIItem.Title,
                        }
                        );
            }
            else if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
            {
                return LanguageManager.ReplaceValuesJob
                    (
                    LanguageManager.GetEntry("colonist_doing_fuelrod_change_bc01"),
                        new string[]
                        {
                        CurrentNpc.NpcItemUseController.GetMsgStrTransportWithOutCount(),
                        BuildComponent.ItemBuildComponent.PSIItem.Title,
                        }
                        );
            }
            else if (ProgressState == PROGESSSTATE.ADD_ITEM_TO_COMPONENT)
            {
                return LanguageManager.ReplaceValuesJob
                    (
                    LanguageManager.GetEntry("colonist_doing_fuelrod_change_bc02"),
                        new string[]
                        {
                        CurrentNpc.NpcItemUseController.GetMsgStrTransportWithOutCount(),
                        BuildComponent.ItemBuildComponent.PSIItem.Title,
                        }
                        );
            }
        }
        else if (Type == TYPE.FUELROD_REMOVE)
        {
            // A removal has no collector, so its text names the rod item currently in the
            // controller at Index and takes a single argument.
            if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
            {
                return LanguageManager.ReplaceValuesJob
                    (
                    LanguageManager.GetEntry("colonist_doing_fuelrod_remove_bc01"),
                        new string[]
                        {
                        BuildComponent.BCM.BCMFuelRodControllers[Index].ItemUnit.GetMsgStringWithOutCount(),
                        }
                        );
            }
            else if (ProgressState == PROGESSSTATE.ADD_ITEM_TO_COMPONENT)
            {
                return LanguageManager.ReplaceValuesJob
                    (
                    LanguageManager.GetEntry("colonist_doing_fuelrod_remove_bc02"),
                        new string[]
                        {
                        BuildComponent.BCM.BCMFuelRodControllers[Index].ItemUnit.GetMsgStringWithOutCount(),
                        }
                        );
            }
        }
        else if (Type == TYPE.SPACE_PROGRAM)
        {
            // The shown module name depends on whether the collected item counts as a thruster
            // item for this space program's refuel info.
            bool isTruster = BuildComponentSpaceProgram.SPRefuelInfoAll.IsItemTruster(ItemContainerCollector.Item);
            string name = isTruster ? BuildComponentSpaceProgram.SPBuildModuleInfoThrusters.PSI.Title : BuildComponentSpaceProgram.SPBuildModuleInfoSupplyModule.PSI.Title;
            if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
            {
                return LanguageManager.ReplaceValuesJob
                    (
                    LanguageManager.GetEntry("colonist_doing_refuel_spaceprprogram00"),
                        new string[]
                        {
                        ItemContainerCollector.GetMsgStr(),
                        name,
                        }
                        );
            }
            else if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
            {
                return LanguageManager.ReplaceValuesJob
                    (
                    LanguageManager.GetEntry("colonist_doing_refuel_spaceprprogram01"),
                        new string[]
                        {
                        CurrentNpc.NpcItemUseController.GetMsgStrTransport(),
                        name,
                        }
                        );
            }
            else if (ProgressState == PROGESSSTATE.ADD_ITEM_TO_COMPONENT)
            {
                // The work-stage text has separate entries for thrusters and supplies, and it puts
                // the module name before the carried item, the reverse of the two stages above.
                string entry;
                if (isTruster)
                {
                    entry = LanguageManager.GetEntry("colonist_doing_refuel_spaceprprogram02_thrusters");
                }
                else
                {
                    entry = LanguageManager.GetEntry("colonist_doing_refuel_spaceprprogram02_supplies");
                }
                return LanguageManager.ReplaceValuesJob
                    (
                    entry,
                        new string[]
                        {
                        name,
                        CurrentNpc.NpcItemUseController.GetMsgStrTransport(),
                        }
                        );
            }
        }
        else if (Type == TYPE.ANIMAL_FEEDER)
        {
            // The feeder reuses the generic refuel texts with the component title, and the cage
            // branch below does the same.
            if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
            {
                return LanguageManager.ReplaceValuesJob
                    (
                    LanguageManager.GetEntry("colonist_doing_refuel_bc00"),
                        new string[]
                        {
                        ItemContainerCollector.GetMsgStr(),
                        BuildComponent.ItemBuildComponent.PSIItem.Title,
                        }
                        );
            }
            else if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
            {
                return LanguageManager.ReplaceValuesJob
                    (
                    LanguageManager.GetEntry("colonist_doing_refuel_bc01"),
                        new string[]
                        {
                        CurrentNpc.NpcItemUseController.GetMsgStrTransport(),
                        BuildComponent.ItemBuildComponent.PSIItem.Title,
                        }
                        );
            }
            else if (ProgressState == PROGESSSTATE.ADD_ITEM_TO_COMPONENT)
            {
                return LanguageManager.ReplaceValuesJob
                    (
                    LanguageManager.GetEntry("colonist_doing_refuel_bc02"),
                        new string[]
                        {
                        CurrentNpc.NpcItemUseController.GetMsgStrTransport(),
                        BuildComponent.ItemBuildComponent.PSIItem.Title,
                        }
                        );
            }
        }
        else if (Type == TYPE.ANIMAL_CAGE)
        {
            if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
            {
                return LanguageManager.ReplaceValuesJob
                    (
                    LanguageManager.GetEntry("colonist_doing_refuel_bc00"),
                        new string[]
                        {
                        ItemContainerCollector.GetMsgStr(),
                        BuildComponent.ItemBuildComponent.PSIItem.Title,
                        }
                        );
            }
            else if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
            {
                return LanguageManager.ReplaceValuesJob
                    (
                    LanguageManager.GetEntry("colonist_doing_refuel_bc01"),
                        new string[]
                        {
                        CurrentNpc.NpcItemUseController.GetMsgStrTransport(),
                        BuildComponent.ItemBuildComponent.PSIItem.Title,
                        }
                        );
            }
            else if (ProgressState == PROGESSSTATE.ADD_ITEM_TO_COMPONENT)
            {
                return LanguageManager.ReplaceValuesJob
                    (
                    LanguageManager.GetEntry("colonist_doing_refuel_bc02"),
                        new string[]
                        {
                        CurrentNpc.NpcItemUseController.GetMsgStrTransport(),
                        BuildComponent.ItemBuildComponent.PSIItem.Title,
                        }
                        );
            }
        }
        return null;
    }

    /// <summary>
    /// Server tick. After the base update and CheckValidServer, each stage is its own if block
    /// rather than part of an else chain, so a stage that reports IS_READY lets the next one run in
    /// the same tick, while IS_INVALID stops the tick. When the timer finishes, the item is applied
    /// by type, the carried unit is cleared, and FinishJobServer is called in that same tick.
    /// </summary>
    public override void UpdateJobServer()
    {
        base.UpdateJobServer();

        // CheckValidServer has already finished the job when it returns false, so nothing below
        // may run.
        if (!CheckValidServer())
        {
            return;
        }

        if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
        {
            JobBase.STATUS_PROGRESSSTATE isReady = UpdateNpcJobItemContainerCollectorServer(ItemContainerCollector, false);
            if (isReady == JobBase.STATUS_PROGRESSSTATE.IS_INVALID)
            {
                return;
            }
            else if (isReady == JobBase.STATUS_PROGRESSSTATE.IS_READY)
            {
                // Because the next stage is a separate if, the build component step starts in this
                // same call.
                ProgressState = PROGESSSTATE.BUILDCOMPONENT_NPCJOB;
            }
        }


        if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
        {
            // Runs the component step with the DO action; IS_READY moves on to the timed add step.
            JobBase.STATUS_PROGRESSSTATE isReady = UpdateNpcJobBuildComponentNpcJobServer(BuildComponent, JobBase.BUILDCOMPONENT_ACTION_TYPE.DO);
            if (isReady == JobBase.STATUS_PROGRESSSTATE.IS_INVALID)
            {
                return;
            }
            else if (isReady == JobBase.STATUS_PROGRESSSTATE.IS_READY)
            {
                // Resets the panel to 0 as the timed step begins; Load uses the saved reading
                // instead.
                CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(0f);
                ProgressState = PROGESSSTATE.ADD_ITEM_TO_COMPONENT;
            }
        }


        if (ProgressState == PROGESSSTATE.ADD_ITEM_TO_COMPONENT)
        {
            // The timer only advances while in this stage. The item is applied only once
            // CheckWithReset reports that it has run its duration.
            syncTimerCDRefuel.Update();
            CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(syncTimerCDRefuel.GetValue01());

            if (syncTimerCDRefuel.CheckWithReset())
            {
                if (Type == TYPE.DEFAULT)
                {
                    BuildComponent.BCM.NTReFillBCMFuelControllerServer
                    (
                    CurrentNpc.NpcItemUseController.ItemUnitTransport,
                        Index
                    );
                }
                else if (Type == TYPE.FUELROD_INSTALL || Type == TYPE.FUELROD_CHANGE || Type == TYPE.FUELROD_R_INSTALL || Type == TYPE.FUELROD_R_CHANGE)
                {
                    // Install and change return a container, which is passed to two follow-up
                    // recommendations for this npc: transport to a toxic waste build component and
                    // transport to a zone.
                    ItemContainer itemContainerOld = BuildComponent.BCM.NTReFillBCMFuelRodControllerServer
                    (
                        CurrentNpc.NpcMoveController.GetCurrentTerrainBlock(),
                        CurrentNpc.NpcItemUseController.ItemUnitTransport,
                        Index,
                        false
                    );
                    CurrentNpc.NpcJobController.CreartureJobRecommendationController.AddReJobTransportItemToBuildComponentToxicWaste(itemContainerOld);
                    CurrentNpc.NpcJobController.CreartureJobRecommendationController.AddReJobTransportItemToZone(itemContainerOld);
                }
                else if (Type == TYPE.FUELROD_REMOVE)
                {
                    // The final true selects removal; the returned container is not used here.
                    BuildComponent.BCM.NTReFillBCMFuelRodControllerServer
                    (
                        CurrentNpc.NpcMoveController.GetCurrentTerrainBlock(),
                        CurrentNpc.NpcItemUseController.ItemUnitTransport,
                        Index,
                        true
                    );
                }
                else if (Type == TYPE.SPACE_PROGRAM)
                {
                    // The space program adds through its own method, which receives the collector
                    // and the carried unit by ref together with the BCIB slot in Index.
                    BuildComponentSpaceProgram.AddFromItemContainerCollectorServer
                        (
                        ItemContainerCollector,
                        ref CurrentNpc.NpcItemUseController.ItemUnitTransport,
                        Index
                        );
                }
                else if (Type == TYPE.ANIMAL_FEEDER)
                {
                    // Feeder and cage both add the carried unit, passed by ref, to slot Index of
                    // the component's BCI.
                    BuildComponent.BCI.NTAddItemServer
                        (
                        Index,
                        ref CurrentNpc.NpcItemUseController.ItemUnitTransport
                        );
                }
                else if (Type == TYPE.ANIMAL_CAGE)
                {
                    BuildComponent.BCI.NTAddItemServer
                        (
                        Index,
                        ref CurrentNpc.NpcItemUseController.ItemUnitTransport
                        );
                }
                // Runs after every branch, removal included, before the job is marked finished.
                CurrentNpc.NpcItemUseController.Clear();
                ProgressState = PROGESSSTATE.FINISHED;
            }
        }

        //FINISHED
        if (ProgressState == PROGESSSTATE.FINISHED)
        {
            // The job ends with the finished reason in the same tick that the add step completes.
            NpcJobManager.FinishJobServer(CurrentCreature, JobBase.JOB_FINISHREASON_FINISHED);
        }
    }

    /// <summary>
    /// Client mirror of the server stages, so the progress panel moves in step. It only advances
    /// ProgressState and the timer; it never applies the item and never finishes the job.
    /// </summary>
    public override void UpdateJobClient()
    {
        base.UpdateJobClient();
        // Becomes true once the target is destroyed or, for a feeder, burned; see
        // CheckClientInvalid.
        if (CheckClientInvalid())
        {
            return;
        }

        if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
        {
            // Same stage transition as on the server, driven by the client-side collector helper.
            JobBase.STATUS_PROGRESSSTATE isReady = UpdateNpcJobItemContainerCollectorClient(ItemContainerCollector, false);
            if (isReady == JobBase.STATUS_PROGRESSSTATE.IS_INVALID)
            {
                return;
            }
            else if (isReady == JobBase.STATUS_PROGRESSSTATE.IS_READY)
            {
                ProgressState = PROGESSSTATE.BUILDCOMPONENT_NPCJOB;
            }
        }


        if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
        {
            JobBase.STATUS_PROGRESSSTATE isReady = UpdateNpcJobBuildComponentNpcJobClient(BuildComponent, JobBase.BUILDCOMPONENT_ACTION_TYPE.DO);
            if (isReady == JobBase.STATUS_PROGRESSSTATE.IS_INVALID)
            {
                return;
            }
            else if (isReady == JobBase.STATUS_PROGRESSSTATE.IS_READY)
            {
                CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(0f);
                ProgressState = PROGESSSTATE.ADD_ITEM_TO_COMPONENT;
            }
        }


        if (ProgressState == PROGESSSTATE.ADD_ITEM_TO_COMPONENT)
        {
            syncTimerCDRefuel.Update();
            CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(syncTimerCDRefuel.GetValue01());
        }

        //FINISHED
        if (ProgressState == PROGESSSTATE.FINISHED)
        {
        }
    }

    /// <summary>
    /// Server guard run every tick. For any fuel rod type, the target must still be a reactor
    /// component, and the checks run in this order: missing (reported as destroyed), too hot, too
    /// damaged, exploded. Install and change also stop when the player has disabled the controller
    /// at Index, which removal ignores. A feeder stops when burned, and each failure finishes the
    /// job before returning false.
    /// </summary>
    private bool CheckValidServer()
    {
        if (Type == TYPE.FUELROD_INSTALL || Type == TYPE.FUELROD_CHANGE || Type == TYPE.FUELROD_R_INSTALL || Type == TYPE.FUELROD_R_CHANGE || Type == TYPE.FUELROD_REMOVE)
        {
            // A failed cast covers both a component that is gone and one of another class.
            BuildComponentReactorComponent reactorComponent = BuildComponent as BuildComponentReactorComponent;
            if (reactorComponent == null)
            {
                NpcJobManager.FinishJobServer
                    (
                     CurrentCreature,
                     JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED
                     );
                return false;
            }
            else
            {
                if (reactorComponent.IsTooHot())
                {
                    NpcJobManager.FinishJobServer
                        (
                        CurrentCreature,
                        JOB_FINISHREASON_BUILDCOMPONENT_TOO_HOT
                        );
                    return false;
                }
                else if (reactorComponent.IsTooDamaged())
                {
                    NpcJobManager.FinishJobServer
                        (
                        CurrentCreature,
                        JOB_FINISHREASON_BUILDCOMPONENT_TOO_DAMAGED
                        );
                    return false;
                }
                else if (reactorComponent.IsExploded())
                {
                    NpcJobManager.FinishJobServer
                        (
                        CurrentCreature,
                        JOB_FINISHREASON_BUILDCOMPONENT_EXPLODED
                        );
                    return false;
                }
                if (Type == TYPE.FUELROD_INSTALL || Type == TYPE.FUELROD_CHANGE || Type == TYPE.FUELROD_R_INSTALL || Type == TYPE.FUELROD_R_CHANGE)
                {
                    if (!reactorComponent.BCM.BCMFuelRodControllers[Index].IsEnabled)
                    {
                        NpcJobManager.FinishJobServer
                            (
                            CurrentCreature,
                            JOB_FINISHREASON_DEACTIVATED_BY_PLAYER
                            );
                        return false;
                    }
                }
            }
        }

        if (Type == TYPE.ANIMAL_FEEDER)
        {
            if (BMF.IsBCBurned(BuildComponent))
            {
                NpcJobManager.FinishJobServer
                    (
                    CurrentCreature,
                    JOB_FINISHREASON_BURNING
                    );
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Marks the client job invalid when the component is destroyed or a feeder is burned, then
    /// lets the base class report the result. A job that is already invalid returns true at once.
    /// </summary>
    protected override bool CheckClientInvalid()
    {
        if (IsClientInvalid)
        {
            return true;
        }
        if (BMF.IsBCDestroyed(BuildComponent))
        {
            SetIsClientInvalid();
        }
        if (Type == TYPE.ANIMAL_FEEDER)
        {
            if (BMF.IsBCBurned(BuildComponent))
            {
                SetIsClientInvalid();
            }
        }
        return base.CheckClientInvalid();
    }


    /// <summary>
    /// Returns the reason to cancel the job, or null when it can keep going. The collector check is
    /// skipped for removals, which have no collector, and a true result from
    /// CheckServerAlreadyValid is reported as a destroyed item container.
    /// </summary>
    public override JobFinishReason CheckIfJobAlreadyValidServer()
    {
        if (BMF.IsBCDestroyed(BuildComponent))
        {
            return JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED;
        }
        if (Type != TYPE.FUELROD_REMOVE)
        {
            if (ItemContainerCollector.CheckServerAlreadyValid())
            {
                return JOB_FINISHREASON_ITEMCONTAINER_DESTROYED;
            }
        }
        if (Type == TYPE.ANIMAL_FEEDER)
        {
            if (BMF.IsBCBurned(BuildComponent))
            {
                return JOB_FINISHREASON_BURNING;
            }
        }
        return null;
    }

    /// <summary>
    /// Runs the base finish first, then hides the progress panel and drops whatever the npc
    /// carries. After that it releases the locks taken for the job: the component's progress lock,
    /// guarded against a missing component, and, except for removals, the collector lock.
    /// </summary>
    public override void FinishJob(JobFinishReason npcJobFinishReason, JobBase nextJob)
    {
        base.FinishJob(npcJobFinishReason, nextJob);
        CurrentNpc.UIIconWorkProgressPanelScript.ReInitFalse();
        CurrentNpc.NpcItemUseController.DropDownItemContainer();


        if (BuildComponent != null)
        {
            BuildComponent.ProgressLockInNpcProgress.SetLockedNT(CurrentNpc, false, CurrentNpc.NTIdentity.OwnerID);
        }
        if (Type != TYPE.FUELROD_REMOVE)
        {
            ItemContainerCollector.SetLockedNT(CurrentNpc, false, CurrentNpc.NTIdentity.OwnerID);
        }
    }

    #region NTSInit
    /// <summary>
    /// Creates the job on the npc named in the record. The npc's current job is cleared first,
    /// using the finish reason carried in the record. Only then is the new job initialised and
    /// installed, so the locks taken in ReInit come after the old job has ended.
    /// </summary>
    public static NpcJobTransportFuelToBuildComponent CreateFromNTS
        (
        NTS_NpcJobTransportFuelToBuildComponentInit nts
        )
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        npc.NpcJobController.SetNewNpcJob(null, JobBase.GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));
        NpcJobTransportFuelToBuildComponent job = new NpcJobTransportFuelToBuildComponent();
        job.ReInit(npc, nts);
        npc.NpcJobController.SetNewNpcJob(job, null);
        return job;
    }

    /// <summary>
    /// Dispatches server validation by TYPE. Each check may replace nts with a record rebuilt from
    /// current objects, and an unknown type returns false without setting invalid.
    /// </summary>
    public static bool CheckNTSValidServer
        (
        ref NTS_NpcJobTransportFuelToBuildComponentInit nts,
        ref JVF.INVALID invalid,
        int ownerID
        )
    {
        TYPE type = ((TYPE)nts.Type);
        if (type == TYPE.DEFAULT)
        {
            return CheckNTSValidServerDefault(ref nts, ref invalid, ownerID);
        }
        else if (type == TYPE.FUELROD_INSTALL || type == TYPE.FUELROD_CHANGE || type == TYPE.FUELROD_R_INSTALL || type == TYPE.FUELROD_R_CHANGE)
        {
            return CheckNTSValidServerFuelRod(ref nts, ref invalid, ownerID);
        }
        else if (type == TYPE.FUELROD_REMOVE)
        {
            return CheckNTSValidServerFuelRodRemove(ref nts, ref invalid, ownerID);
        }
        else if (type == TYPE.SPACE_PROGRAM)
        {
            return CheckNTSValidServerSpaceProgram(ref nts, ref invalid, ownerID);
        }
        else if(type == TYPE.ANIMAL_FEEDER)
        {
            return CheckNTSValidServerFeeder(ref nts, ref invalid, ownerID);
        }
        else if (type == TYPE.ANIMAL_CAGE)
        {
            return CheckNTSValidServerAnimalCage(ref nts, ref invalid, ownerID);
        }
        return false;
    }

    /// <summary>
    /// Validates a feeder request: creature, component, burn state, free feed slots, collector and
    /// path. A locked feed slot rejects without setting invalid. On success the record is rebuilt
    /// with CreateNTS from the request's collector and target tile, which recomputes the path
    /// through the collector; fields that overload does not set, such as State, are not carried
    /// over.
    /// </summary>
    private static bool CheckNTSValidServerFeeder
        (
        ref NTS_NpcJobTransportFuelToBuildComponentInit nts,
        ref JVF.INVALID invalid,
        int ownerID
        )
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        // Looked up as BuildComponentFeeder but held as BuildComponent for the JVF checks; it is
        // cast back below.
        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponentFeeder>(nts.NTIdentityIDBuildComponent);
        if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid))
        {
            return false;
        }
        if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref invalid))
        {
            return false;
        }
        if (!JVF.CheckBuildComponentBCMBurnControllerValid(buildComponent, ref invalid))
        {
            return false;
        }

        BuildComponentFeeder bce = (BuildComponentFeeder)buildComponent;
        if (bce.IsAnyFeedSlotLocked())
        {
            return false;
        }

        if (!JVF.CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid))
        {
            return false;
        }
        if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
        {
            return false;
        }
        nts = CreateNTS
            (
            npc,
            new ItemContainerCollector(nts.NTS_ItemContainerCollector),
            buildComponent,
            (TYPE)nts.Type,
            nts.Index,
            NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation
            );
        return true;
    }



    /// <summary>
    /// Offers a feed delivery for a feeder. A Null result means no entry at all: not a feeder, not
    /// due when isCheckRefillBorder is set, already over max, or nothing required. An invalid
    /// result carries a reason text for display. The checks run in this order: item source, move,
    /// owner, forbidden, locked feed slot, progress lock, burning, burned, work tile.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoFeeder
        (
        Npc npc,
        BuildComponent buildComponent,
        bool isCheckRefillBorder
        )
    {
        BuildComponentFeeder buildComponentFeeder = buildComponent as BuildComponentFeeder;
        if (buildComponentFeeder == null)
        {
            return JobSelectInfo.Null();
        }

        if (isCheckRefillBorder)
        {
            if (!buildComponentFeeder.IsToRefill())
            {
                return JobSelectInfo.Null();
            }
        }

        // This local hides the static list of the same name.
        JobSelectInfo jobSelectInfos = new JobSelectInfo(NpcJobInfoFeeder);

        if (buildComponentFeeder.IsOverMax())
        {
            return JobSelectInfo.Null();
        }
        // The required item and its Count decide what the collector gathers; a Count of 20, for
        // example, is passed on as the amount to collect.
        ItemUnitResource itemUnitResource = buildComponentFeeder.IsRequireItemUnit();
        if (itemUnitResource.IsNull())
        {
            return JobSelectInfo.Null();
        }

        ItemContainerCollector itemContainerCollector = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForItem
                (
                npc.NpcMoveController.GetCurrentTerrainBlock(),
                npc.NpcMoveController.TPNL,
                itemUnitResource.Item,
                npc.NTIdentity.OwnerID,
                false,
                ItemContainerManager.ICValidFunctionAll,
                itemUnitResource.Count,
                false
                );

        string buildcomponentTitle = buildComponentFeeder.ItemBuildComponent.PSIItem.Title;
        string jobTitle;
        // Without a collector there is no item title, so the single-argument entry names only the
        // component.
        if (itemContainerCollector == null)
        {
            jobTitle = LanguageManager.ReplaceValues
                (
                        LanguageManager.GetEntry("colonist_job_transport_item_to_construction_invalid01"),
                new string[]
                    {
                        buildcomponentTitle,
                    }
                );
        }
        else
        {
            jobTitle = LanguageManager.ReplaceValues
                (
                        LanguageManager.GetEntry("colonist_job_transport_item_to_construction_invalid"),
                new string[]
                    {
                        itemContainerCollector.Item.PSIItem.Title,
                        buildcomponentTitle,
                    }
                );
        }
        if (itemContainerCollector == null)
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_NOITEM,
                JVF.INVALID.UNKNOWN
                );
        }
        // JVF.DEAD_INVALID receives the check's reason code, which is not read here; the message
        // suffix carries the reason instead.
        if (!JVF.CheckCraftMove(buildComponentFeeder, ref JVF.DEAD_INVALID))
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_IS_BLOCKED_BY_MOVE,
                JVF.INVALID.UNKNOWN
                );
        }
        if (!JVF.CheckOwner(npc, buildComponentFeeder, ref JVF.DEAD_INVALID))
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_NOMAIN,
                JVF.INVALID.UNKNOWN
                );
        }
        if (buildComponentFeeder.BCM.IsForbid())
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_FORBIDDEN,
                JVF.INVALID.UNKNOWN
                );
        }
        if (buildComponentFeeder.IsAnyFeedSlotLocked())
        {
            return jobSelectInfos.RetInvalidWithMsg
                    (
                    jobTitle + MSG_USED(buildComponentFeeder.GetFeedSlotLockedObject()),
                    JVF.INVALID.UNKNOWN
                    );
        }

        if (buildComponentFeeder.ProgressLockInNpcProgress.IsLocked())
        {
            return jobSelectInfos.RetInvalidWithMsg
                    (
                    jobTitle + MSG_USED(buildComponentFeeder.ProgressLockInNpcProgress.GetReferencedObject()),
                    JVF.INVALID.UNKNOWN
                    );
        }
        if (buildComponent.BCM.BCMBurnController.IsBurning())
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_IS_BURNING,
                JVF.INVALID.UNKNOWN
                );
        }
        // A burned feeder reports TOO_DIRTY, the only specific invalid code in this method.
        if (buildComponent.BCM.BCMBurnController.IsBurned())
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_TOO_DIRTY,
                JVF.INVALID.TOO_DIRTY
                );
        }
        // Starts at -1 and is filled through ref by the tile search.
        float endRotation = -1f;
        TerrainBlock terrainBlock = buildComponentFeeder.GetValidTerrainBlockForNpcJobActionDo
            (
            npc.NpcMoveController,
            ref endRotation
            );
        if (terrainBlock == null)
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_NOPATH,
                JVF.INVALID.UNKNOWN
                );
        }


        // Stores TYPE.ANIMAL_FEEDER with index 0, and the record's path runs through the collector
        // to the chosen tile.
        jobSelectInfos.NTS = (object)CreateNTS(npc, itemContainerCollector, buildComponentFeeder, TYPE.ANIMAL_FEEDER, 0, terrainBlock, endRotation);
        string messageDescription = LanguageManager.ReplaceValues
            (
            LanguageManager.GetEntry("colonist_job_transport_item_to_construction"),
                new string[]
                {
                    itemContainerCollector.GetMsgStr(),
                    buildcomponentTitle,
                }
            );
        return jobSelectInfos.RetValidWithMsg(messageDescription);
    }

    /// <summary>
    /// Validates a cage request. Beyond the shared checks, the cage must pass the BCM check, must
    /// have no animal locked, and must be of the LURE type; the last two reject without setting
    /// invalid. The record is rebuilt in the same way as the feeder's.
    /// </summary>
    private static bool CheckNTSValidServerAnimalCage
    (
    ref NTS_NpcJobTransportFuelToBuildComponentInit nts,
    ref JVF.INVALID invalid,
    int ownerID
    )
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentAnimalCage buildComponent = NTIdentityManager.GetObjectAs<BuildComponentAnimalCage>(nts.NTIdentityIDBuildComponent);
        if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid))
        {
            return false;
        }
        if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref invalid))
        {
            return false;
        }
        if (!JVF.CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid))
        {
            return false;
        }
        if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
        {
            return false;
        }
        if (!JVF.CheckBuildComponentBCMValid(buildComponent, ref invalid))
        {
            return false;
        }

        if (buildComponent.IsAnimalLocked)
        {
            return false;
        }
        if (buildComponent.Type != BuildComponentAnimalCage.TYPE.LURE)
        {
            return false;
        }

        nts = CreateNTS
            (
            npc,
            new ItemContainerCollector(nts.NTS_ItemContainerCollector),
            buildComponent,
            (TYPE)nts.Type,
            nts.Index,
            NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation
            );
        return true;
    }
    /// <summary>
    /// Offers a feed delivery for a lure cage, following the feeder version. Extra cases return no
    /// entry: an animal locked in, or a cage that is not of the LURE type. Extra invalid cases are
    /// overpowered, no power, and no fuel (coded NO_FUEL). The record uses TYPE.ANIMAL_CAGE with
    /// index 0.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoAnimalCage
        (
        Npc npc,
        BuildComponent buildComponent,
        bool isCheckRefillBorder
        )
    {
        BuildComponentAnimalCage buildComponentAnimalCage = buildComponent as BuildComponentAnimalCage;
        if (buildComponentAnimalCage == null)
        {
            return JobSelectInfo.Null();
        }

        if (isCheckRefillBorder)
        {
            if (!buildComponentAnimalCage.IsToRefill())
            {
                return JobSelectInfo.Null();
            }
        }

        JobSelectInfo jobSelectInfos = new JobSelectInfo(NpcJobInfoFeeder);

        if (buildComponentAnimalCage.IsOverMax())
        {
            return JobSelectInfo.Null();
        }
        ItemUnitResource itemUnitResource = buildComponentAnimalCage.IsRequireItemUnit();
        if (itemUnitResource.IsNull())
        {
            return JobSelectInfo.Null();
        }
        if (buildComponentAnimalCage.IsAnimalLocked)
        {
            return JobSelectInfo.Null();
        }
        if (buildComponentAnimalCage.Type != BuildComponentAnimalCage.TYPE.LURE)
        {
            return JobSelectInfo.Null();
        }

        ItemContainerCollector itemContainerCollector = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForItem
                (
                npc.NpcMoveController.GetCurrentTerrainBlock(),
                npc.NpcMoveController.TPNL,
                itemUnitResource.Item,
                npc.NTIdentity.OwnerID,
                false,
                ItemContainerManager.ICValidFunctionAll,
                itemUnitResource.Count,
                false
                );

        string buildcomponentTitle = buildComponentAnimalCage.ItemBuildComponent.PSIItem.Title;
        string jobTitle;
        if (itemContainerCollector == null)
        {
            jobTitle = LanguageManager.ReplaceValues
                (
                        LanguageManager.GetEntry("colonist_job_transport_item_to_construction_invalid01"),
                new string[]
                    {
                        buildcomponentTitle,
                    }
                );
        }
        else
        {
            jobTitle = LanguageManager.ReplaceValues
                (
                        LanguageManager.GetEntry("colonist_job_transport_item_to_construction_invalid"),
                new string[]
                    {
                        itemContainerCollector.Item.PSIItem.Title,
                        buildcomponentTitle,
                    }
                );
        }
        if (itemContainerCollector == null)
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_NOITEM,
                JVF.INVALID.UNKNOWN
                );
        }
        if (!JVF.CheckCraftMove(buildComponentAnimalCage, ref JVF.DEAD_INVALID))
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_IS_BLOCKED_BY_MOVE,
                JVF.INVALID.UNKNOWN
                );
        }
        if (!JVF.CheckOwner(npc, buildComponentAnimalCage, ref JVF.DEAD_INVALID))
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_NOMAIN,
                JVF.INVALID.UNKNOWN
                );
        }
        if (buildComponentAnimalCage.BCM.IsForbid())
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_FORBIDDEN,
                JVF.INVALID.UNKNOWN
                );
        }
        if (buildComponentAnimalCage.BCM.IsOverPowered())
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_OVERPOWERED,
                JVF.INVALID.UNKNOWN
                );
        }
        if (!buildComponentAnimalCage.BCM.IsPowerValid())
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_NO_POWER,
                JVF.INVALID.UNKNOWN
                );
        }
        if (!buildComponentAnimalCage.BCM.IsFuelValid())
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_NO_FUEL,
                JVF.INVALID.NO_FUEL
                );
        }
        if (buildComponentAnimalCage.ProgressLockInNpcProgress.IsLocked())
        {
            return jobSelectInfos.RetInvalidWithMsg
                    (
                    jobTitle + MSG_USED(buildComponentAnimalCage.ProgressLockInNpcProgress.GetReferencedObject()),
                    JVF.INVALID.UNKNOWN
                    );
        }
        float endRotation = -1f;
        // Uses the cage's dedicated feeding position index rather than the general action tile
        // used for feeders.
        TerrainBlock terrainBlock = buildComponentAnimalCage.GetValidTerrainBlockForNpcJobActionDoAtIndex
            (
            npc.NpcMoveController,
            buildComponentAnimalCage.TERRAINBLOCK_DO_INDEX_ANIMALFEED,
            ref endRotation
            );
        if (terrainBlock == null)
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_NOPATH,
                JVF.INVALID.UNKNOWN
                );
        }


        jobSelectInfos.NTS = (object)CreateNTS(npc, itemContainerCollector, buildComponentAnimalCage, TYPE.ANIMAL_CAGE, 0, terrainBlock, endRotation);
        string messageDescription = LanguageManager.ReplaceValues
            (
            LanguageManager.GetEntry("colonist_job_transport_item_to_construction"),
                new string[]
                {
                    itemContainerCollector.GetMsgStr(),
                    buildcomponentTitle,
                }
            );
        return jobSelectInfos.RetValidWithMsg(messageDescription);
    }

    /// <summary>
    /// Validates a refuel request against the fuel controller at Index. The index must lie within
    /// the controller list, the controller must still need fuel, and the request may not take more
    /// than is needed; both of the last two failures set REFILL_TO_HIGH_COUNT. The move check
    /// writes only to JVF.DEAD_INVALID, so its failure leaves invalid unchanged.
    /// </summary>
    private static bool CheckNTSValidServerDefault
        (
        ref NTS_NpcJobTransportFuelToBuildComponentInit nts,
        ref JVF.INVALID invalid,
        int ownerID
        )
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);
        TYPE type = (TYPE)nts.Type;
        if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid))
        {
            return false;
        }
        if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref invalid))
        {
            return false;
        }
        if (!JVF.CheckCraftMove(buildComponent, ref JVF.DEAD_INVALID))
        {
            return false;
        }
        if (!JVF.CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid))
        {
            return false;
        }
        if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
        {
            return false;
        }

        if (nts.Index < 0 || nts.Index >= buildComponent.BCM.BCMFuelControllers.Count)
        {
            return false;
        }
        BCMFuelController BCMFuelController = buildComponent.BCM.BCMFuelControllers[nts.Index];
        ItemUnitResource itemUnitResource = BCMFuelController.GetRequiredItemUnits();
        // A zero requirement means the controller needs nothing, and it reuses the
        // REFILL_TO_HIGH_COUNT code.
        if (itemUnitResource.Count == 0)
        {
            invalid = JVF.INVALID.REFILL_TO_HIGH_COUNT;
            return false;
        }
        // For example, when 5 units are needed, a RemoveCount of 7 is rejected, while 5 or 3 pass.
        if (itemUnitResource.Count < nts.NTS_ItemContainerCollector.RemoveCount)
        {
            invalid = JVF.INVALID.REFILL_TO_HIGH_COUNT;
            return false;
        }
        nts = CreateNTS
            (
            npc,
            new ItemContainerCollector(nts.NTS_ItemContainerCollector),
            buildComponent,
            type,
            nts.Index,
            NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation
            );
        return true;
    }
    /// <summary>
    /// Scans every fuel consumer in the order BuildingManager returns them, checking only
    /// controllers that need refuelling. It returns the first result that IsInvalid does not
    /// reject, or Null.
    /// </summary>
    public static JobSelectInfo SearchNpcJobServer
        (
        Npc npc
        )
    {
        List<BuildComponent> buildComponents = MainManager.BuildingManager.GetAllBuildComponentConsumers();
        foreach (BuildComponent buildComponent in buildComponents)
        {
            JobSelectInfo info = CreateJobSelectInfoServer(npc, buildComponent, true);
            if (!info.IsInvalid())
            {
                return info;
            }
        }
        return JobSelectInfo.Null();

    }

    /// <summary>
    /// Same scan, limited to crafting components whose craft type equals jobType.
    /// </summary>
    public static JobSelectInfo SearchNpcJobBuildComponentCraftServer
        (
        Npc npc,
        BuildComponentCraft.CRAFT_TYPE jobType
        )
    {
        foreach (BuildComponentCraft buildComponentCraft in MainManager.BuildingManager.BuildComponentsCraft)
        {
            if (buildComponentCraft.GetCraftType() != jobType)
            {
                continue;
            }
            JobSelectInfo info = CreateJobSelectInfoServer(npc, buildComponentCraft, true);
            if (!info.IsInvalid())
            {
                return info;
            }

        }
        return JobSelectInfo.Null();

    }

    /// <summary>
    /// Returns the first acceptable refuel offer across all fuel controllers of one component, or
    /// Null for components that do not consume fuel. It clears the shared list but does not fill
    /// it.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoServer
        (
        Npc npc,
        BuildComponent buildComponent,
        bool checkSearch = false
        )
    {
        jobSelectInfos.Clear();
        if (!buildComponent.BCM.IsFuelConsumer())
        {
            return JobSelectInfo.Null();
        }
        for (int i = 0; i < buildComponent.BCM.BCMFuelControllers.Count; i++)
        {
            JobSelectInfo info = CreateJobSelectInfo(npc, buildComponent, i, checkSearch);
            if (!info.IsInvalid())
            {
                return info;
            }
        }
        return JobSelectInfo.Null();

    }

    /// <summary>
    /// Client list of refuel offers, one for each fuel controller whose result is not null. Invalid
    /// offers with reasons are kept for display. The returned object is the shared static list.
    /// </summary>
    public static List<JobSelectInfo> CreateJobSelectInfosClient
        (
        Npc npc,
        BuildComponent buildComponent,
        bool checkSearch = false
        )
    {
        jobSelectInfos.Clear();
        if (!buildComponent.BCM.IsFuelConsumer())
        {
            return jobSelectInfos;
        }
        for (int i = 0; i < buildComponent.BCM.BCMFuelControllers.Count; i++)
        {
            JobSelectInfo info = CreateJobSelectInfo(npc, buildComponent, i, checkSearch);
            if (!info.IsNull)
            {
                jobSelectInfos.Add(info);
            }
        }
        return jobSelectInfos;
    }

    /// <summary>
    /// Builds the offer for one fuel controller. With checkSearch set, a controller that does not
    /// need refuelling gives a null entry. Otherwise the checks run in this order: owner, move,
    /// progress lock, work tile, required amount, item source. The valid text lists the component
    /// before the items.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfo(Npc npc, BuildComponent buildComponent, int index, bool checkSearch = false)
    {
        JobSelectInfo jobSelectInfos = new JobSelectInfo(NpcJobInfoDefault);
        BCMFuelController BCMFuelController = buildComponent.BCM.BCMFuelControllers[index];
        string buildcomponentTitle = buildComponent.ItemBuildComponent.PSIItem.Title;
        // This title names the component and the controller's fuel item, and every failure message
        // below is appended to it.
        string jobTitle = LanguageManager.ReplaceValues
            (
                LanguageManager.GetEntry("colonist_job_refuel_construction_invalid1"),
                new string[]
                {
                            buildcomponentTitle,
                            BCMFuelController.Item.PSIItem.Title,
                }
           );

        if (checkSearch)
        {
            if (!BCMFuelController.IsToRefuel())
            {
                return jobSelectInfos.RetNull();
            }
        }
        if (!JVF.CheckOwner(npc, buildComponent, ref JVF.DEAD_INVALID))
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_NOMAIN,
                JVF.INVALID.UNKNOWN
                );
        }
        if (!JVF.CheckCraftMove(buildComponent, ref JVF.DEAD_INVALID))
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_IS_BLOCKED_BY_MOVE,
                JVF.INVALID.UNKNOWN
                );
        }
        if (buildComponent.ProgressLockInNpcProgress.IsLocked())
        {
            return jobSelectInfos.RetInvalidWithMsg
                    (
                    jobTitle + MSG_USED(buildComponent.ProgressLockInNpcProgress.GetReferencedObject()),
                    JVF.INVALID.UNKNOWN
                    );
        }
        float endRotation = -1f;
        TerrainBlock terrainBlock = buildComponent.GetValidTerrainBlockForNpcJobActionDo
            (
            npc.NpcMoveController,
            ref endRotation
            );
        if (terrainBlock == null)
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_NOPATH,
                JVF.INVALID.UNKNOWN
                );
        }

        // Zero means already full; this shows a MAX_FUEL reason rather than hiding the entry.
        ItemUnitResource itemUnitResource = BCMFuelController.GetRequiredItemUnits();
        if (itemUnitResource.Count == 0)
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_MAX_FUEL,
                JVF.INVALID.UNKNOWN
                );
        }

        ItemContainerCollector itemContainerCollector = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForItem
                (
                npc.NpcMoveController.GetCurrentTerrainBlock(),
                npc.NpcMoveController.TPNL,
                itemUnitResource.Item,
                npc.NTIdentity.OwnerID,
                false,
                ItemContainerManager.ICValidFunctionAll,
                itemUnitResource.Count,
                false
                );
        if (itemContainerCollector == null)
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_NOITEM,
                JVF.INVALID.UNKNOWN
                );
        }
        jobSelectInfos.NTS = (object)CreateNTS(npc, itemContainerCollector, buildComponent, TYPE.DEFAULT, index, terrainBlock, endRotation);
        string messageDescription = LanguageManager.ReplaceValues
            (
            LanguageManager.GetEntry("colonist_job_refuel_construction"),
                new string[]
                {
                        buildcomponentTitle,
                        itemContainerCollector.GetMsgStr(),
                }
            );
        return jobSelectInfos.RetValidWithMsg(messageDescription);

    }

    /// <summary>
    /// Validates a space program request with JVF.CheckBuildComponentSpaceProgramRefuelToValid.
    /// That check receives the slot Index, the State captured when the job was offered, the item
    /// resolved from the collector's ItemID, and the count to remove. The record is rebuilt with
    /// the State overload so that State survives.
    /// </summary>
    public static bool CheckNTSValidServerSpaceProgram
        (
        ref NTS_NpcJobTransportFuelToBuildComponentInit nts,
        ref JVF.INVALID invalid,
        int ownerID
        )
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentSpaceProgram buildComponent = NTIdentityManager.GetObjectAs<BuildComponentSpaceProgram>(nts.NTIdentityIDBuildComponent);
        if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid))
        {
            return false;
        }
        if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref invalid))
        {
            return false;
        }
        if (!JVF.CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid))
        {
            return false;
        }
        if (!JVF.CheckBuildComponentSpaceProgramRefuelToValid
            (
            npc,
            buildComponent,
            nts.Index,
            nts.State,
            ItemDataBase.GetItemByID(nts.NTS_ItemContainerCollector.ItemID),
            nts.NTS_ItemContainerCollector.RemoveCount,
            ref invalid
            ))
        {
            return false;
        }
        if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
        {
            return false;
        }
        // The State overload keeps State, which the other overloads do not set.
        nts = CreateNTS
            (
            npc,
            new ItemContainerCollector(nts.NTS_ItemContainerCollector),
            buildComponent,
            (TYPE)nts.Type,
            nts.Index,
            nts.State,
            NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation
            );
        return true;
    }



    /// <summary>
    /// Visits only space programs owned by the npc's owner and returns the first offer that
    /// IsInvalid does not reject. The per-building result is assigned to the shared static field.
    /// </summary>
    public static JobSelectInfo SearchNpcJobSpaceProgramServer
        (
        Npc npc
        )
    {
        foreach (BuildComponentSpaceProgram building in MainManager.BuildingManager.BuildComponentsSpaceProgram)
        {
            if (building.NTIdentity.OwnerID != npc.NTIdentity.OwnerID)
            {
                continue;
            }
            jobSelectInfos = CreateJobSelectInfosSpaceProgram(npc, building);
            foreach (JobSelectInfo info in jobSelectInfos)
            {
                if (!info.IsInvalid())
                {
                    return info;
                }
            }

        }
        return JobSelectInfo.Null();

    }
    /// <summary>
    /// Collects one offer per BCIB slot of the refuel info and skips null entries. An invalid
    /// refuel or a missing BCIB returns the shared list empty.
    /// </summary>
    public static List<JobSelectInfo> CreateJobSelectInfosSpaceProgram
        (
        Npc npc,
        BuildComponent buildComponent
        )
    {
        jobSelectInfos.Clear();
        BuildComponentSpaceProgram buildComponentSpaceProgram = buildComponent as BuildComponentSpaceProgram;
        if (buildComponentSpaceProgram == null)
        {
            return jobSelectInfos;
        }

        if (!buildComponentSpaceProgram.IsRefuelValid())
        {
            return jobSelectInfos;
        }
        BCIB bcib = buildComponentSpaceProgram.SPRefuelInfoAll.BCIB;
        if (bcib == null)
        {
            return jobSelectInfos;
        }
        for (int i = 0; i < bcib.BCIBSlots.Count; i++)
        {
            JobSelectInfo jobSelectInfosSpecific = CreateJobSelectInfosSpaceProgram(npc, buildComponentSpaceProgram, i);
            if (!jobSelectInfosSpecific.IsNull)
            {
                jobSelectInfos.Add(jobSelectInfosSpecific);
            }
        }
        return jobSelectInfos;
    }

    /// <summary>
    /// Builds the offer for one slot. Icons for the slot's item are attached before any check, so
    /// invalid entries still show them. A slot reported FULL yields Null. The remaining checks run
    /// in this order: owner, paused, power, functional, component lock, slot lock, no resource,
    /// unknown result, work tile. The valid record stores slotIndex as Index together with the
    /// current State.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfosSpaceProgram(Npc npc, BuildComponentSpaceProgram buildComponent, int slotIndex)
    {
        JobSelectInfo jobSelectInfoSpecific = new JobSelectInfo(NpcJobInfoSpaceProgram);
        if (!buildComponent.IsRefuelValid())
        {
            return jobSelectInfoSpecific.RetNull();
        }
        BCIB bcib = buildComponent.SPRefuelInfoAll.BCIB;
        buildComponent.CreateJobSelectInfoIcons(jobSelectInfoSpecific, bcib.BCIBSlots[slotIndex].ItemUnitResource.Item);
        ItemContainerCollector itemContainerCollector = null;

        // Fills itemContainerCollector by ref. Its return value is examined in the checks below,
        // after the titles have been built.
        BCIB.ITEMCONTAINER_RETURN_TYPE returnType = bcib.TryGetItemContainerCollector
            (
            ref itemContainerCollector,
            npc.NpcMoveController.GetCurrentTerrainBlock(),
            npc.NpcMoveController.TPNL,
            npc.NTIdentity.OwnerID,
            slotIndex
            );
        // A full slot needs nothing, so it produces no entry instead of a reason.
        if (returnType == BCIB.ITEMCONTAINER_RETURN_TYPE.FULL)
        {
            return JobSelectInfo.Null();
        }
        string buildcomponentTitle = buildComponent.ItemBuildComponent.PSIItem.Title;
        string jobTitle;
        // Both branches use the same entry. The first argument is the slot's item text when no
        // collector was found, and the collected item's title otherwise.
        if (itemContainerCollector == null)
        {
            jobTitle = LanguageManager.ReplaceValues
            (
                                    LanguageManager.GetEntry("colonist_job_transport_item_to_refuel_spaceprogram_invalid00"),
                            new string[]
                                {
                                        bcib.BCIBSlots[slotIndex].ItemUnitResource.GetMsgStringWithOutCount(),
                                        buildcomponentTitle,
                                }
            );
        }
        else
        {
            jobTitle = LanguageManager.ReplaceValues
            (
                                    LanguageManager.GetEntry("colonist_job_transport_item_to_refuel_spaceprogram_invalid00"),
                            new string[]
                                {
                                        itemContainerCollector.Item.PSIItem.Title,
                                        buildcomponentTitle,
                                }
            );
        }
        if (!JVF.CheckOwner(npc, buildComponent, ref JVF.DEAD_INVALID))
        {
            return jobSelectInfoSpecific.RetInvalidWithMsg
                (
                jobTitle + MSG_NOMAIN,
                JVF.INVALID.UNKNOWN
                );
        }
        if (buildComponent.IsPaused)
        {
            return jobSelectInfoSpecific.RetInvalidWithMsg
                (
                jobTitle + MSG_SPACEPROGRAM_DISABLED,
                JVF.INVALID.UNKNOWN
                );
        }
        if (!buildComponent.BCM.IsPowerValid())
        {
            return jobSelectInfoSpecific.RetInvalidWithMsg
                (
                jobTitle + MSG_NO_POWER,
                JVF.INVALID.UNKNOWN
                );
        }
        if (!buildComponent.BCM.BCMEffectTypeController.CheckIsFunctional())
        {
            return jobSelectInfoSpecific.RetInvalidWithMsg
                (
                jobTitle + MSG_NOT_WORKING,
                JVF.INVALID.UNKNOWN
                );
        }
        if (buildComponent.IsLocked())
        {
            return jobSelectInfoSpecific.RetInvalidWithMsg
                (
                jobTitle + MSG_USED(buildComponent.GetLockedObject()),
                JVF.INVALID.UNKNOWN
                );
        }
        if (bcib.IsLockedAtSlot(slotIndex))
        {
            return jobSelectInfoSpecific.RetInvalidWithMsg
            (
                jobTitle + MSG_USED(bcib.GetLockedObjectAtSlot(slotIndex)),
                JVF.INVALID.UNKNOWN
                );
        }
        if (returnType == BCIB.ITEMCONTAINER_RETURN_TYPE.NO_RES_FOUND)
        {
            return jobSelectInfoSpecific.RetInvalidWithMsg
            (
                jobTitle + MSG_NOITEM,
                JVF.INVALID.UNKNOWN
                );
        }
        if (returnType == BCIB.ITEMCONTAINER_RETURN_TYPE.NULL)
        {
            return jobSelectInfoSpecific.RetInvalidWithMsg
            (
                jobTitle + MSG_UNKNOWN,
                JVF.INVALID.UNKNOWN
                );
        }

        float endRotation = -1f;
        TerrainBlock terrainBlock = buildComponent.GetValidTerrainBlockForNpcBuild
            (
            npc,
            ref endRotation
            );
        if (terrainBlock == null)
        {
            return jobSelectInfoSpecific.RetInvalidWithMsg
            (
                jobTitle + MSG_NOPATH,
                JVF.INVALID.UNKNOWN
                );
        }

        jobSelectInfoSpecific.NTS = (object)CreateNTS
            (
            npc,
            itemContainerCollector,
            buildComponent,
            TYPE.SPACE_PROGRAM,
            slotIndex,
            (int)buildComponent.State,
            terrainBlock,
            endRotation
            );
        string messageDescription = LanguageManager.ReplaceValues
        (
                                LanguageManager.GetEntry("colonist_job_transport_item_to_refuel_spaceprogram"),
                new string[]
                    {
                            itemContainerCollector.GetMsgStr(),
                            buildcomponentTitle,
                    }
        );
        return jobSelectInfoSpecific.RetValidWithMsg(messageDescription);
    }

    /// <summary>
    /// Validates a fuel rod install or change. First the request's collector and path must pass,
    /// the reactor must not be too hot, too damaged or exploded, and Index must be in range. Then
    /// the server searches for a collector again, normal or radioactive by type, and rebuilds the
    /// record with that fresh collector rather than the requested one. Any return other than VALID
    /// rejects.
    /// </summary>
    public static bool CheckNTSValidServerFuelRod
        (
        ref NTS_NpcJobTransportFuelToBuildComponentInit nts,
        ref JVF.INVALID invalid,
        int ownerID
        )
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentReactorComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponentReactorComponent>(nts.NTIdentityIDBuildComponent);
        TYPE type = (TYPE)nts.Type;
        if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid))
        {
            return false;
        }
        if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref invalid))
        {
            return false;
        }
        if (!JVF.CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid))
        {
            return false;
        }
        if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
        {
            return false;
        }

        // These reactor conditions reject without setting invalid.
        if (buildComponent.IsTooHot() || buildComponent.IsTooDamaged() || buildComponent.IsExploded())
        {
            return false;
        }
        if (nts.Index < 0 || nts.Index >= buildComponent.BCM.BCMFuelRodControllers.Count)
        {
            return false;
        }
        ItemContainerCollector itemContainerCollector = null;
        // If neither branch below runs, this stays NULL and the collector stays null, and both
        // cases reject.
        BuildComponentReactorComponent.ITEMCONTAINER_RETURN_TYPE itemContainerReturn = BuildComponentReactorComponent.ITEMCONTAINER_RETURN_TYPE.NULL;
        if (type == TYPE.FUELROD_INSTALL || type == TYPE.FUELROD_CHANGE)
        {
            itemContainerReturn = buildComponent.TryGetItemContainerCollector
                    (
                    ref itemContainerCollector,
                    npc.NpcMoveController.GetCurrentTerrainBlock(),
                    npc.NpcMoveController.TPNL,
                    npc.NTIdentity.OwnerID,
                    nts.Index
                    );
        }
        else if (type == TYPE.FUELROD_R_INSTALL || type == TYPE.FUELROD_R_CHANGE)
        {
            itemContainerReturn = buildComponent.TryGetItemContainerCollectorRadioactive
                    (
                    ref itemContainerCollector,
                    npc.NpcMoveController.GetCurrentTerrainBlock(),
                    npc.NpcMoveController.TPNL,
                    npc.NTIdentity.OwnerID,
                    nts.Index
                    );
        }

        if (itemContainerCollector == null)
        {
            return false;
        }
        if (itemContainerReturn != BuildComponentReactorComponent.ITEMCONTAINER_RETURN_TYPE.VALID)
        {
            return false;
        }
        // The collector found by the server replaces the one in the request.
        nts = CreateNTS
            (
            npc,
            itemContainerCollector,
            buildComponent,
            type,
            nts.Index,
            NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation
            );
        return true;
    }
    /// <summary>
    /// Searches reactor components in the order TDistanceSearch produces for the npc's position and
    /// returns the first acceptable normal fuel rod offer. Radioactive rods are not searched here.
    /// </summary>
    public static JobSelectInfo SearchNpcJobFuelRodServer
        (
        Npc npc
        )
    {
        List<BuildComponent> buildComponents = TDistanceSearch.CreateSortedBuildComponentsListSL(npc.transform.position, MainManager.BuildingManager.BuildComponentsReactorComponent);
        foreach (BuildComponent buildComponent in buildComponents)
        {
            JobSelectInfo info = CreateJobSelectInfoReactor(npc, buildComponent, true);
            if (!info.IsInvalid())
            {
                return info;
            }
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Offers installing or changing the radioactive rod in controller 0 of a reactor. Unlike the
    /// normal version, a missing collector, NO_RES_FOUND, NULL or a failed owner check hide the
    /// entry entirely. An empty controller gives R_INSTALL and a filled one R_CHANGE, and the
    /// titles use the controller's converted item. The valid text adds a percentage.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoReactorRadioactive
        (
        Npc npc,
        BuildComponent buildComponent,
        bool checkSearch = false
        )
    {
        if (buildComponent.BCM.BCMFuelRodControllers.Count == 0)
        {
            return JobSelectInfo.Null();
        }
        if (!(buildComponent is BuildComponentReactorComponent))
        {
            return JobSelectInfo.Null();
        }
        BuildComponentReactorComponent buildComponentReactor = (BuildComponentReactorComponent)buildComponent;
        if (buildComponentReactor.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType != BuildReactorManager.COMPONENT_TYPE.REACTOR)
        {
            return JobSelectInfo.Null();
        }
        if (buildComponentReactor.IsExploded())
        {
            return JobSelectInfo.Null();
        }

        ItemContainerCollector itemContainerCollector = null;
        // Only the first fuel rod controller is considered.
        int itemIndex = 0;
        BuildComponentReactorComponent.ITEMCONTAINER_RETURN_TYPE itemContainerReturn = buildComponentReactor.TryGetItemContainerCollectorRadioactive
            (
            ref itemContainerCollector,
            npc.NpcMoveController.GetCurrentTerrainBlock(),
            npc.NpcMoveController.TPNL,
            npc.NTIdentity.OwnerID,
            itemIndex
            );
        if (itemContainerCollector == null || itemContainerReturn == BuildComponentReactorComponent.ITEMCONTAINER_RETURN_TYPE.NO_RES_FOUND || itemContainerReturn == BuildComponentReactorComponent.ITEMCONTAINER_RETURN_TYPE.NULL)
        {
            return JobSelectInfo.Null();
        }

        if (!JVF.CheckOwner(npc, buildComponent, ref JVF.DEAD_INVALID))
        {
            return JobSelectInfo.Null();
        }

        string buildcomponentTitle = buildComponent.ItemBuildComponent.PSIItem.Title;
        string jobTitle;
        JobSelectInfo jobSelectInfos;
        if (buildComponent.BCM.BCMFuelRodControllers[itemIndex].IsEmpty())
        {
            jobSelectInfos = new JobSelectInfo(NpcJobInfoInstallFuelRodR);
            jobTitle = LanguageManager.ReplaceValues
                (
                LanguageManager.GetEntry("colonist_job_fuelrod_r_install"),
                new string[]
                    {
                            buildComponent.BCM.BCMFuelRodControllers[itemIndex].ItemConverted.PSIItem.Title,
                    }
                );

        }
        else
        {
            jobSelectInfos = new JobSelectInfo(NpcJobInfoChangeFuelRodR);
            jobTitle = LanguageManager.ReplaceValues
                (
                LanguageManager.GetEntry("colonist_job_fuelrod_r_change"),
                new string[]
                    {
                            buildComponent.BCM.BCMFuelRodControllers[itemIndex].ItemConverted.PSIItem.Title,
                    }
                );
        }

        // A controller the player has disabled still shows an entry, with a reason.
        if (!buildComponent.BCM.BCMFuelRodControllers[itemIndex].IsEnabled)
        {
            return jobSelectInfos.RetInvalidWithMsg
                    (
                    jobTitle + MSG_BC_DEAVTIVATED_BY_PLAYER,
                    JVF.INVALID.UNKNOWN
                    );
        }

        if (buildComponentReactor.IsTooDamaged())
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_TOO_DAMAGED,
                JVF.INVALID.UNKNOWN
                );
        }

        if (buildComponent.IsLocked())
        {
            return jobSelectInfos.RetInvalidWithMsg
            (
                jobTitle + MSG_USED(buildComponent.GetLockedObject()),
                JVF.INVALID.UNKNOWN
                );
        }

        if (itemContainerReturn == BuildComponentReactorComponent.ITEMCONTAINER_RETURN_TYPE.TOO_HOT)
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_TOO_HOT,
                JVF.INVALID.UNKNOWN
                );
        }

        float endRotation = -1f;
        TerrainBlock terrainBlock = buildComponent.GetValidTerrainBlockForNpcBuild
            (
            npc,
            ref endRotation
            );
        if (terrainBlock == null)
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_NOPATH,
                JVF.INVALID.UNKNOWN
                );
        }

        // Install versus change comes from the same IsEmpty test that chose the JobInfo above.
        jobSelectInfos.NTS = (object)CreateNTS
            (
            npc,
            itemContainerCollector,
            buildComponent,
            buildComponent.BCM.BCMFuelRodControllers[itemIndex].IsEmpty() ? TYPE.FUELROD_R_INSTALL : TYPE.FUELROD_R_CHANGE,
            itemIndex,
            terrainBlock,
            endRotation
            );
        // The percentage is Status2 of the unit in the first slot of the first collected
        // container.
        return jobSelectInfos.RetValidWithMsg(jobTitle + MSG_PERCENT(itemContainerCollector.ItemContainers[0].ItemSlot.ItemUnit.Status.Status2));
    }

    /// <summary>
    /// Offers installing or changing the normal rod in controller 0 of a reactor. Non-reactor
    /// component types and exploded reactors are hidden, and with checkSearch set so is a reactor
    /// whose rod controller does not need a refill. The controller's empty state picks install or
    /// change. Invalid reasons are checked in this order: disabled by player, not owner, too
    /// damaged, locked, too hot, no resource, unknown result, no work tile.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoReactor
        (
        Npc npc,
        BuildComponent buildComponent,
        bool checkSearch = false
        )
    {
        if (buildComponent.BCM.BCMFuelRodControllers.Count == 0)
        {
            return JobSelectInfo.Null();
        }
        if (!(buildComponent is BuildComponentReactorComponent))
        {
            return JobSelectInfo.Null();
        }
        BuildComponentReactorComponent buildComponentReactor = (BuildComponentReactorComponent)buildComponent;
        if (buildComponentReactor.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType != BuildReactorManager.COMPONENT_TYPE.REACTOR)
        {
            return JobSelectInfo.Null();
        }
        if (buildComponentReactor.IsExploded())
        {
            return JobSelectInfo.Null();
        }
        if (checkSearch)
        {
            if (!buildComponentReactor.FuelRodController.IsToRefill())
            {
                return JobSelectInfo.Null();
            }
        }

        ItemContainerCollector itemContainerCollector = null;
        int itemIndex = 0;
        // Called before the titles are built so its return can be tested among the reasons below.
        BuildComponentReactorComponent.ITEMCONTAINER_RETURN_TYPE itemContainerReturn = buildComponentReactor.TryGetItemContainerCollector
            (
            ref itemContainerCollector,
            npc.NpcMoveController.GetCurrentTerrainBlock(),
            npc.NpcMoveController.TPNL,
            npc.NTIdentity.OwnerID,
            itemIndex
            );
        string buildcomponentTitle = buildComponent.ItemBuildComponent.PSIItem.Title;
        string jobTitle;
        JobSelectInfo jobSelectInfos;
        if (buildComponent.BCM.BCMFuelRodControllers[itemIndex].IsEmpty())
        {
            jobSelectInfos = new JobSelectInfo(NpcJobInfoInstallFuelRod);
            jobTitle = LanguageManager.ReplaceValues
                (
                LanguageManager.GetEntry("colonist_job_fuelrod_install"),
                new string[]
                    {
                            buildComponent.BCM.BCMFuelRodControllers[itemIndex].ItemDefault.PSIItem.Title,
                    }
                );
        }
        else
        {
            jobSelectInfos = new JobSelectInfo(NpcJobInfoChangeFuelRod);
            jobTitle = LanguageManager.ReplaceValues
                (
                LanguageManager.GetEntry("colonist_job_fuelrod_change"),
                new string[]
                    {
                            buildComponent.BCM.BCMFuelRodControllers[itemIndex].ItemDefault.PSIItem.Title,
                    }
                );
        }

        if (!buildComponent.BCM.BCMFuelRodControllers[itemIndex].IsEnabled)
        {
            return jobSelectInfos.RetInvalidWithMsg
                    (
                    jobTitle + MSG_BC_DEAVTIVATED_BY_PLAYER,
                    JVF.INVALID.UNKNOWN
                    );
        }
        if (!JVF.CheckOwner(npc, buildComponent, ref JVF.DEAD_INVALID))
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_NOMAIN,
                JVF.INVALID.UNKNOWN
                );
        }

        if (buildComponentReactor.IsTooDamaged())
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_TOO_DAMAGED,
                JVF.INVALID.UNKNOWN
                );
        }

        if (buildComponent.IsLocked())
        {
            return jobSelectInfos.RetInvalidWithMsg
            (
                jobTitle + MSG_USED(buildComponent.GetLockedObject()),
                JVF.INVALID.UNKNOWN
                );
        }

        if (itemContainerReturn == BuildComponentReactorComponent.ITEMCONTAINER_RETURN_TYPE.TOO_HOT)
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_TOO_HOT,
                JVF.INVALID.UNKNOWN
                );
        }
        if (itemContainerReturn == BuildComponentReactorComponent.ITEMCONTAINER_RETURN_TYPE.NO_RES_FOUND)
        {
            return jobSelectInfos.RetInvalidWithMsg
            (
                jobTitle + MSG_NOITEM,
                JVF.INVALID.UNKNOWN
                );
        }
        if (itemContainerReturn == BuildComponentReactorComponent.ITEMCONTAINER_RETURN_TYPE.NULL)
        {
            return jobSelectInfos.RetInvalidWithMsg
            (
                jobTitle + MSG_UNKNOWN,
                JVF.INVALID.UNKNOWN
                );
        }
        float endRotation = -1f;
        TerrainBlock terrainBlock = buildComponent.GetValidTerrainBlockForNpcBuild
            (
            npc,
            ref endRotation
            );
        if (terrainBlock == null)
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_NOPATH,
                JVF.INVALID.UNKNOWN
                );
        }
        jobSelectInfos.NTS = (object)CreateNTS
            (
            npc,
            itemContainerCollector,
            buildComponent,
            buildComponent.BCM.BCMFuelRodControllers[itemIndex].IsEmpty() ? TYPE.FUELROD_INSTALL : TYPE.FUELROD_CHANGE,
            itemIndex,
            terrainBlock,
            endRotation
            );
        return jobSelectInfos.RetValidWithMsg(jobTitle);
    }

    /// <summary>
    /// Validates a removal. No collector is involved, so only the creature, component, path,
    /// reactor condition and Index range are checked. The record is rebuilt with the collector-free
    /// CreateNTS.
    /// </summary>
    public static bool CheckNTSValidServerFuelRodRemove
        (
        ref NTS_NpcJobTransportFuelToBuildComponentInit nts,
        ref JVF.INVALID invalid,
        int ownerID
        )
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentReactorComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponentReactorComponent>(nts.NTIdentityIDBuildComponent);
        TYPE type = (TYPE)nts.Type;
        if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid))
        {
            return false;
        }
        if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref invalid))
        {
            return false;
        }
        if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
        {
            return false;
        }
        // Removal shares these reactor state checks with install, but not the disabled-controller
        // check.
        if (buildComponent.IsTooHot() || buildComponent.IsTooDamaged() || buildComponent.IsExploded())
        {
            return false;
        }
        if (nts.Index < 0 || nts.Index >= buildComponent.BCM.BCMFuelRodControllers.Count)
        {
            return false;
        }
        nts = CreateNTS
            (
            npc,
            buildComponent,
            type,
            nts.Index,
            NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation
            );
        return true;
    }
    /// <summary>
    /// Offers removing the rod from controller 0. The reasons checked are owner, too damaged, too
    /// hot, locked and work tile; the disabled flag is not checked here.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoReactorRemove
        (
        Npc npc,
        BuildComponent buildComponent
        )
    {
        if (buildComponent.BCM.BCMFuelRodControllers.Count == 0)
        {
            return JobSelectInfo.Null();
        }
        if (!(buildComponent is BuildComponentReactorComponent))
        {
            return JobSelectInfo.Null();
        }
        BuildComponentReactorComponent buildComponentReactor = (BuildComponentReactorComponent)buildComponent;
        if (buildComponentReactor.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType != BuildReactorManager.COMPONENT_TYPE.REACTOR)
        {
            return JobSelectInfo.Null();
        }
        if (buildComponentReactor.IsExploded())
        {
            return JobSelectInfo.Null();
        }
        int itemIndex = 0;


        // Only the first controller is considered, and an empty one gives no entry.
        if (buildComponent.BCM.BCMFuelRodControllers[itemIndex].IsEmpty())
        {
            return JobSelectInfo.Null();
        }

        string buildcomponentTitle = buildComponent.ItemBuildComponent.PSIItem.Title;
        string jobTitle = LanguageManager.ReplaceValues
            (
            LanguageManager.GetEntry("colonist_job_fuelrod_remove"),
            new string[]
                {
                            buildComponent.BCM.BCMFuelRodControllers[itemIndex].ItemDefault.PSIItem.Title,
                }
            );
        JobSelectInfo jobSelectInfos = new JobSelectInfo(NpcJobInfoRemoveFuelRod);
        if (!JVF.CheckOwner(npc, buildComponent, ref JVF.DEAD_INVALID))
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_NOMAIN,
                JVF.INVALID.UNKNOWN
                );
        }

        if (buildComponentReactor.IsTooDamaged())
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_TOO_DAMAGED,
                JVF.INVALID.UNKNOWN
                );
        }

        if (buildComponentReactor.IsTooHot())
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_TOO_HOT,
                JVF.INVALID.UNKNOWN
                );
        }

        if (buildComponent.IsLocked())
        {
            return jobSelectInfos.RetInvalidWithMsg
            (
                jobTitle + MSG_USED(buildComponent.GetLockedObject()),
                JVF.INVALID.UNKNOWN
                );
        }

        float endRotation = -1f;
        TerrainBlock terrainBlock = buildComponent.GetValidTerrainBlockForNpcBuild
            (
            npc,
            ref endRotation
            );
        if (terrainBlock == null)
        {
            return jobSelectInfos.RetInvalidWithMsg
                (
                jobTitle + MSG_NOPATH,
                JVF.INVALID.UNKNOWN
                );
        }
        jobSelectInfos.NTS = (object)CreateNTS
            (
            npc,
            buildComponent,
            TYPE.FUELROD_REMOVE,
            itemIndex,
            terrainBlock,
            endRotation
            );
        return jobSelectInfos.RetValidWithMsg(jobTitle);
    }

    /// <summary>
    /// Record for a job without a collector; the npc's path leads straight to the target tile.
    /// </summary>
    public static NTS_NpcJobTransportFuelToBuildComponentInit CreateNTS
        (
        Npc npc,
        BuildComponent buildComponent,
        TYPE type,
        int index,
        TerrainBlock terrainBlockTarget,
        float endRotation
        )
    {
        return new NTS_NpcJobTransportFuelToBuildComponentInit
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(npc, terrainBlockTarget, endRotation),
            NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID,
            Index = index,
            Type = (byte)type,
        };
    }

    /// <summary>
    /// Record for a job with a collector. The path goes through the collector's pick-up points and
    /// ends at the target tile, and the collector's own NTS is stored alongside.
    /// </summary>
    public static NTS_NpcJobTransportFuelToBuildComponentInit CreateNTS
        (
        Npc npc,
        ItemContainerCollector itemContainerCollector,
        BuildComponent buildComponent,
        TYPE type,
        int index,
        TerrainBlock terrainBlockTarget,
        float endRotation
        )
    {
        return new NTS_NpcJobTransportFuelToBuildComponentInit
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(npc, itemContainerCollector.GetPathPointsWithTarget(terrainBlockTarget), endRotation),
            NTS_ItemContainerCollector = itemContainerCollector.CreateNTS(),
            NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID,
            Index = index,
            Type = (byte)type,
        };
    }

    /// <summary>
    /// Same as the overload above, but also stores State, which the space program path uses.
    /// </summary>
    public static NTS_NpcJobTransportFuelToBuildComponentInit CreateNTS
        (
        Npc npc,
        ItemContainerCollector itemContainerCollector,
        BuildComponent buildComponent,
        TYPE type,
        int index,
        int state,
        TerrainBlock terrainBlockTarget,
        float endRotation
        )
    {
        return new NTS_NpcJobTransportFuelToBuildComponentInit
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(npc, itemContainerCollector.GetPathPointsWithTarget(terrainBlockTarget), endRotation),
            NTS_ItemContainerCollector = itemContainerCollector.CreateNTS(),
            NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID,
            Index = index,
            State = state,
            Type = (byte)type,
        };
    }

    /// <summary>
    /// Takes or releases the locks a record needs, for both the collector and the component, under
    /// the npc's owner id. The component lock is skipped when the id does not resolve, while the
    /// collector lock is applied unconditionally.
    /// </summary>
    public static void LockNTS(NTS_NpcJobTransportFuelToBuildComponentInit nts, bool isLock)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);
        NTS_ItemContainerCollector.LockNTS(nts.NTS_ItemContainerCollector, npc, isLock, npc.NTIdentity.OwnerID);
        if (buildComponent != null)
        {
            buildComponent.SetLockedNT(npc, isLock, npc.NTIdentity.OwnerID);
        }
    }
    #endregion

    /// <summary>
    /// Snapshot for saving. A missing collector, as in a removal, becomes an empty
    /// SaveItemContainerCollector, and Load skips it by type. RefuelFactor keeps the timer's
    /// GetValue01 reading, which Load passes to SetTimeValue.
    /// </summary>
    public SaveNpcJobTransportFuelToBuildComponent Save()
    {
        return new SaveNpcJobTransportFuelToBuildComponent
        {
            ProgressState = ProgressState,
            Index = Index,
            State = State,
            SaveItemContainerCollector = ItemContainerCollector == null ? new SaveItemContainerCollector() : ItemContainerCollector.Save(),
            SaveNTIdentityBuildComponent = NTIdentityManager.ConvertToSaveNTIdentity(BuildComponent.NTIdentity),
            RefuelFactor = syncTimerCDRefuel.GetValue01(),
            Type = (byte)Type,
        };
    }
}
