/*
 * Drives a player's space program through its stages, from building thrusters, supply module and
 * cockpit to refuelling and the later test, crew and launch states held in
 * AIEndEventManager.SP_STATE, and most methods branch on that state. Each module and the refuel
 * stage keep their required items in a BCIB, which npc deliveries fill, while each build point
 * advances the current module by one step. The server applies every change locally with the same
 * network structure it then sends, and clients replay that structure through the matching public
 * method, so both sides run the same transition code. Nested classes hold per-stage data, crew
 * slots and the launch animation, each with Init, Load and Save driven in a fixed order by the
 * outer methods.
 */
using System.Collections.Generic;
using Unity.Collections;
using UnityEngine;

public class BuildComponentSpaceProgram : BuildComponent
{
    /// <summary>
    /// Set from ItemBuildComponent by both Init and Load; its PSIBuildSpaceProgramInfo supplies the
    /// static data of every stage, so it must be assigned before any nested Init or Load runs.
    /// </summary>
    public ItemBuildComponentSpaceProgram ItemSP;
    /// <summary>
    /// Finished ship object: hidden while modules are being built and after completion, shown and
    /// wired into hit and transparency handling from the refuel stage on.
    /// </summary>
    public BuildComponentSpaceProgramSpaceShip BuildComponentSpaceProgramSpaceShip;

    public SPBuildModuleInfo SPBuildModuleInfoThrusters = new SPBuildModuleInfo();
    public SPBuildModuleInfo SPBuildModuleInfoSupplyModule = new SPBuildModuleInfo();
    public SPBuildModuleInfo SPBuildModuleInfoCockpit = new SPBuildModuleInfo();
    public SPRefuelInfo SPRefuelInfoAll = new SPRefuelInfo();
    public SPNpcsInfo SPNpcsInfoAll = new SPNpcsInfo();
    public SPTestPrepareInfo SPTestPrepareInfoAll = new SPTestPrepareInfo();
    public SPLaunchController SPLaunchControllerFinal = new SPLaunchController();

    /// <summary>
    /// Timed progress toward the next build step; re-initialised with the per-step build time of
    /// whichever module is being built, and fully reset after every step.
    /// </summary>
    public NTProgressController NTProgressController = new NTProgressController();
    /// <summary>
    /// Current stage; within this class, apart from Init and Load, only
    /// NT_BuildComponentSpaceProgramUpdate and TrySetStateFromRefuelFinished change it.
    /// </summary>
    public AIEndEventManager.SP_STATE State = AIEndEventManager.SP_STATE.BUILD_THRUSTERS;

    /// <summary>
    /// Player pause toggle; it only shows an icon and cancels jobs while State is one of the three
    /// build states or refuel.
    /// </summary>
    public bool IsPaused;

    /// <summary>
    /// Stays -1 until the cockpit's last step registers the ship with AIEndEventManager and stores
    /// the returned ID.
    /// </summary>
    public int AIEndEventSpaceShipInfoID = -1;

    [SerializeField]
    public ReactorAlarmController ReactorAlarmController = new ReactorAlarmController();

    /// <summary>
    /// Scratch list reused by both cancel methods; each clears it first, so it only ever holds the
    /// npcs of the latest call.
    /// </summary>
    private List<Npc> npcsJobCancel = new List<Npc>();

    public void InitBuildComponentSpaceProgram()//Call once on ItemBuildComponentSpaceProgram Init by identity (see PlayerBuildComponentDesign Start)
    {
        // A new component always starts with thrusters, which is why the progress controller below
        // is set up with the thrusters' per-step time.
        State = AIEndEventManager.SP_STATE.BUILD_THRUSTERS;

        // Must happen before the nested Init calls, which read their static data through ItemSP.
        ItemSP = ItemBuildComponent as ItemBuildComponentSpaceProgram;

        SPBuildModuleInfoThrusters.Init(this, ItemSP.PSIBuildSpaceProgramInfo.PSIBuildSpaceProgramBuildModuleInfoThrusters);
        SPBuildModuleInfoSupplyModule.Init(this, ItemSP.PSIBuildSpaceProgramInfo.PSIBuildSpaceProgramBuildModuleInfoSupplyModule);
        SPBuildModuleInfoCockpit.Init(this, ItemSP.PSIBuildSpaceProgramInfo.PSIBuildSpaceProgramBuildModuleInfoCockpit);

        SPRefuelInfoAll.Init(this, ItemSP.PSIBuildSpaceProgramInfo.PSIBuildSpaceProgramRefuelUpInfo);

        SPNpcsInfoAll.Init(this);

        SPTestPrepareInfoAll.Init(this, ItemSP.PSIBuildSpaceProgramInfo.PSIBuildSpaceProgramTestPrepareInfo);

        SPLaunchControllerFinal.Init(this);

        NTProgressController.ReInit(SPBuildModuleInfoThrusters.PSI.BuildTimePerStep);

        // Reports the initial progress to AIEndEventManager, the same call made after each build
        // point and fuel delivery.
        AIEndEventManager.OnBuildComponentSpaceProgramProgressServer(this);

        // Hides the ship; List.Remove on entries that were never added just returns false, so this
        // is harmless on a fresh component.
        UnlinkSpaceShip();
    }
    public void LoadBuildComponentSpaceProgram(SaveBuildComponentSpaceProgram save)//Call for load from ItemContainer on ItemInstantiater extra
    {
        // Same cast as in Init; needed before the nested Load calls that take their static data
        // from ItemSP.
        ItemSP = ItemBuildComponent as ItemBuildComponentSpaceProgram;

        NTProgressController.Load(save.NTProgressController);
        State = save.State;
        IsPaused = save.IsPaused;

        SPBuildModuleInfoThrusters.Load(save.SaveSPBuildModuleInfoThrusters, this, ItemSP.PSIBuildSpaceProgramInfo.PSIBuildSpaceProgramBuildModuleInfoThrusters);
        SPBuildModuleInfoSupplyModule.Load(save.SaveSPBuildModuleInfoSupplyModule, this, ItemSP.PSIBuildSpaceProgramInfo.PSIBuildSpaceProgramBuildModuleInfoSupplyModule);
        SPBuildModuleInfoCockpit.Load(save.SaveSPBuildModuleInfoCockpit, this, ItemSP.PSIBuildSpaceProgramInfo.PSIBuildSpaceProgramBuildModuleInfoCockpit);

        SPRefuelInfoAll.Load(save.SaveSPRefuelInfoAll, this, ItemSP.PSIBuildSpaceProgramInfo.PSIBuildSpaceProgramRefuelUpInfo);

        SPNpcsInfoAll.Load(save.SaveSPNpcsInfoAll, this);

        SPTestPrepareInfoAll.Load(save.SaveSPTestPrepareInfoAll, this, ItemSP.PSIBuildSpaceProgramInfo.PSIBuildSpaceProgramTestPrepareInfo);

        ReactorAlarmController.Load(save.SaveReactorAlarmController, this);

        AIEndEventSpaceShipInfoID = save.AIEndEventSpaceShipInfoID;

        // Partly built modules exist only as prefabs, so they are recreated from the loaded step
        // counts, and the enum's zero value is handled like a build state. Example: loading in
        // BUILD_COCKPIT recreates the finished thruster and supply models at their last prefab
        // stage plus the cockpit at its saved step.
        if (State == default(AIEndEventManager.SP_STATE) || State == AIEndEventManager.SP_STATE.BUILD_THRUSTERS || State == AIEndEventManager.SP_STATE.BUILD_SUPPLYMODULE || State == AIEndEventManager.SP_STATE.BUILD_COCKPIT)
        {
            SPBuildModuleInfoThrusters.TryRecreatePrefab();
            SPBuildModuleInfoSupplyModule.TryRecreatePrefab();
            SPBuildModuleInfoCockpit.TryRecreatePrefab();
            UnlinkSpaceShip();
        }
        else if (State == AIEndEventManager.SP_STATE.COMPLETED)
        {
            // After a completed program the ship stays hidden.
            UnlinkSpaceShip();
        }
        else
        {
            // Every other stage, such as refuel, test, crew choice or launch, shows the finished
            // ship and registers its parts.
            LinkSpaceShip();
        }
        // Loaded last, after the ship has been linked or unlinked; it may resume a running launch
        // and re-register its speed interrupt.
        SPLaunchControllerFinal.Load(save.SaveSPLaunchControllerFinal, this);
    }
    public SaveBuildComponentSpaceProgram SaveBuildComponentSpaceProgram()
    {
        // Gathers each nested object's own save; Load reads them back into the same objects.
        SaveBuildComponentSpaceProgram save = new SaveBuildComponentSpaceProgram()
        {
            NTProgressController = NTProgressController.Save(),
            State = State,
            IsPaused = IsPaused,

            SaveSPBuildModuleInfoThrusters = SPBuildModuleInfoThrusters.Save(),
            SaveSPBuildModuleInfoSupplyModule = SPBuildModuleInfoSupplyModule.Save(),
            SaveSPBuildModuleInfoCockpit = SPBuildModuleInfoCockpit.Save(),

            SaveSPRefuelInfoAll = SPRefuelInfoAll.Save(),

            SaveSPNpcsInfoAll = SPNpcsInfoAll.Save(),

            SaveSPTestPrepareInfoAll = SPTestPrepareInfoAll.Save(),

            SaveSPLaunchControllerFinal = SPLaunchControllerFinal.Save(),

            SaveReactorAlarmController = ReactorAlarmController.Save(),

            AIEndEventSpaceShipInfoID = AIEndEventSpaceShipInfoID
        };

        return save;
    }

    //Imortant overrides
    public override void DestroyBuildComponent(long timeStamp)
    {
        // Base destruction runs first, then each stage's BCIB gets TryDestroyBCI with the terrain
        // block and owner, module prefabs are destroyed, crew slots are cleared, and
        // AIEndEventManager is told last.
        base.DestroyBuildComponent(timeStamp);

        SPBuildModuleInfoThrusters.BCIB.TryDestroyBCI(TerrainBlock, NTIdentity.OwnerID);
        SPBuildModuleInfoSupplyModule.BCIB.TryDestroyBCI(TerrainBlock, NTIdentity.OwnerID);
        SPBuildModuleInfoCockpit.BCIB.TryDestroyBCI(TerrainBlock, NTIdentity.OwnerID);
        SPRefuelInfoAll.BCIB.TryDestroyBCI(TerrainBlock, NTIdentity.OwnerID);

        SPBuildModuleInfoThrusters.DestroyAll();
        SPBuildModuleInfoSupplyModule.DestroyAll();
        SPBuildModuleInfoCockpit.DestroyAll();
        SPNpcsInfoAll.DestroyAll(timeStamp);

        AIEndEventManager.OnBuildComponentSpaceProgramDestroyed(this);
    }
    public override bool IsDestroyJobControllerBlocked()
    {
        // Both destroy checks return true only in LAUNCH_SPACESHIP.
        return State == AIEndEventManager.SP_STATE.LAUNCH_SPACESHIP;
    }
    public override bool IsDestroyStatusControllerBlocked()
    {
        return State == AIEndEventManager.SP_STATE.LAUNCH_SPACESHIP;
    }
    public override void SetAllSpeeds(float speedModifier)
    {
        base.SetAllSpeeds(speedModifier);

        // The launch particle systems follow the same speed modifier as the base component.
        SPLaunchControllerFinal.SetAllSpeeds(speedModifier);
    }

    //Updates
    private void Update()
    {
        // Runs every frame but returns at once unless a launch has been started.
        SPLaunchControllerFinal.UpdateSPLaunchController();
    }

    //JobSelectWindow
    public void CreateJobSelectInfoIcons(JobSelectInfo jobSelectInfo)
    {
        // Picks the job icon of the module currently being built; in any other state jobSelectInfo
        // keeps the sprites it already has.
        if (State == AIEndEventManager.SP_STATE.BUILD_THRUSTERS)
        {
            jobSelectInfo.JobInfo.SpriteValid = SPBuildModuleInfoThrusters.PSI.SpriteJobIconValid;
            jobSelectInfo.JobInfo.SpriteInvalid = SPBuildModuleInfoThrusters.PSI.SpriteJobIconInvalid;
        }
        else if (State == AIEndEventManager.SP_STATE.BUILD_SUPPLYMODULE)
        {
            jobSelectInfo.JobInfo.SpriteValid = SPBuildModuleInfoSupplyModule.PSI.SpriteJobIconValid;
            jobSelectInfo.JobInfo.SpriteInvalid = SPBuildModuleInfoSupplyModule.PSI.SpriteJobIconInvalid;
        }
        else if (State == AIEndEventManager.SP_STATE.BUILD_COCKPIT)
        {
            jobSelectInfo.JobInfo.SpriteValid = SPBuildModuleInfoCockpit.PSI.SpriteJobIconValid;
            jobSelectInfo.JobInfo.SpriteInvalid = SPBuildModuleInfoCockpit.PSI.SpriteJobIconInvalid;
        }
    }

    public void SetJobIconsOnLoad(Npc npc)
    {
        // Same state-to-module mapping as CreateJobSelectInfoIcons, applied to an npc's progress
        // panel; other states leave the icon unchanged.
        if (State == AIEndEventManager.SP_STATE.BUILD_THRUSTERS)
        {
            npc.UIIconWorkProgressPanelScript.SetIcon(SPBuildModuleInfoThrusters.PSI.SpriteJobIconValid, SPBuildModuleInfoThrusters.PSI.SpriteJobIconInvalid);
        }
        else if (State == AIEndEventManager.SP_STATE.BUILD_SUPPLYMODULE)
        {
            npc.UIIconWorkProgressPanelScript.SetIcon(SPBuildModuleInfoSupplyModule.PSI.SpriteJobIconValid, SPBuildModuleInfoSupplyModule.PSI.SpriteJobIconInvalid);
        }
        else if (State == AIEndEventManager.SP_STATE.BUILD_COCKPIT)
        {
            npc.UIIconWorkProgressPanelScript.SetIcon(SPBuildModuleInfoCockpit.PSI.SpriteJobIconValid, SPBuildModuleInfoCockpit.PSI.SpriteJobIconInvalid);
        }
    }

    public void CreateJobSelectInfoIcons(JobSelectInfo jobSelectInfo, Item item)
    {
        // Refuel jobs show a thruster or supply icon depending on which required list contains the
        // item; an item found in both lists ends with the supply icon because that check runs
        // second.
        if (State == AIEndEventManager.SP_STATE.REFUEL_SPACESHIP)
        {
            if (SPRefuelInfoAll.IsItemTruster(item))
            {
                jobSelectInfo.JobInfo.SpriteValid = SPRefuelInfoAll.PSI.SpriteJobIconValidThrusters;
                jobSelectInfo.JobInfo.SpriteInvalid = SPRefuelInfoAll.PSI.SpriteJobIconInvalidThrusters;
            }
            if (SPRefuelInfoAll.IsItemSupply(item))
            {
                jobSelectInfo.JobInfo.SpriteValid = SPRefuelInfoAll.PSI.SpriteJobIconValidSupplies;
                jobSelectInfo.JobInfo.SpriteInvalid = SPRefuelInfoAll.PSI.SpriteJobIconInvalidSupplies;
            }
        }
    }
    public void SetJobIconsOnLoad(Npc npc, Item item)
    {
        // Mirrors the item overload of CreateJobSelectInfoIcons for an npc's progress panel, with
        // the same supply-wins order.
        if (State == AIEndEventManager.SP_STATE.REFUEL_SPACESHIP)
        {
            if (SPRefuelInfoAll.IsItemTruster(item))
            {
                npc.UIIconWorkProgressPanelScript.SetIcon(SPRefuelInfoAll.PSI.SpriteJobIconValidThrusters, SPRefuelInfoAll.PSI.SpriteJobIconInvalidThrusters);
            }
            if (SPRefuelInfoAll.IsItemSupply(item))
            {
                npc.UIIconWorkProgressPanelScript.SetIcon(SPRefuelInfoAll.PSI.SpriteJobIconValidSupplies, SPRefuelInfoAll.PSI.SpriteJobIconInvalidSupplies);
            }
        }
    }

    //Build
    public bool IsBuildToValid()
    {
        // Item deliveries go to the current module's BCIB only in these three states.
        return State == AIEndEventManager.SP_STATE.BUILD_THRUSTERS || State == AIEndEventManager.SP_STATE.BUILD_SUPPLYMODULE || State == AIEndEventManager.SP_STATE.BUILD_COCKPIT;
    }
    public bool IsRefuelValid()
    {
        return State == AIEndEventManager.SP_STATE.REFUEL_SPACESHIP;
    }

    //SpaceShip
    public void LinkSpaceShip()
    {
        // Activates the ship, registers its hit listeners with the status controller (initialising
        // each against it) and its renderers and colliders with the transparency controller.
        // List.Add does not check for duplicates, so calls should alternate with UnlinkSpaceShip.
        BuildComponentSpaceProgramSpaceShip.gameObject.SetActive(true);

        foreach (var statusControllerHitListener in BuildComponentSpaceProgramSpaceShip.StatusControllerHitListeners)
        {
            BuildComponentStatusController.StatusControllerHitListeners.Add(statusControllerHitListener);
            statusControllerHitListener.Init(BuildComponentStatusController);
        }
        foreach (Renderer rend in BuildComponentSpaceProgramSpaceShip.Renderers)
        {
            BuildComponentTransparentConroller.Renderers.Add(rend);
        }
        foreach (Collider col in BuildComponentSpaceProgramSpaceShip.Coliders)
        {
            BuildComponentTransparentConroller.Colliders.Add(col);
        }
    }
    public void UnlinkSpaceShip()
    {
        // Reverse of LinkSpaceShip; hit listeners are removed but not de-initialised.
        BuildComponentSpaceProgramSpaceShip.gameObject.SetActive(false);

        foreach (var statusControllerHitListener in BuildComponentSpaceProgramSpaceShip.StatusControllerHitListeners)
        {
            BuildComponentStatusController.StatusControllerHitListeners.Remove(statusControllerHitListener);
        }
        foreach (Renderer rend in BuildComponentSpaceProgramSpaceShip.Renderers)
        {
            BuildComponentTransparentConroller.Renderers.Remove(rend);
        }
        foreach (Collider col in BuildComponentSpaceProgramSpaceShip.Coliders)
        {
            BuildComponentTransparentConroller.Colliders.Remove(col);
        }
    }

    //SPBuildInfo methods
    /// <summary>
    /// allows cross referencing returns null if not found
    /// </summary>
    public SPBuildModuleInfo GetCurrentSPBuildModuleInfo()
    {
        return GetCurrentSPBuildModuleInfoByState(State);
    }
    public SPBuildModuleInfo GetCurrentSPBuildModuleInfoByState(AIEndEventManager.SP_STATE state)
    {

        // Maps the three build states to their module info; every other state, refuel included,
        // yields null, so callers outside the build states must check the result.
        if (state == AIEndEventManager.SP_STATE.BUILD_THRUSTERS)
        {
            return SPBuildModuleInfoThrusters;
        }
        if (state == AIEndEventManager.SP_STATE.BUILD_SUPPLYMODULE)
        {
            return SPBuildModuleInfoSupplyModule;
        }
        if (state == AIEndEventManager.SP_STATE.BUILD_COCKPIT)
        {
            return SPBuildModuleInfoCockpit;
        }

        return null;
    }


    //npc jobs methods
    public void NT_AddBuildPointServer(Npc npc)
    {
        // Precondition: State is a build state, because GetCurrentSPBuildModuleInfo is
        // dereferenced here and returns null otherwise. The skill sync info is built from the npc
        // and the module's SkillPointsPerStep.
        NTS_BuildComponentSpaceProgramUpdate nts = new NTS_BuildComponentSpaceProgramUpdate
        {
            NTIdentityIDBuildComponent = NTIdentity.ID,
            TimeStamp = NTTimeManager.NTTimeGame,
            State = (int)State,
            NTS_NpcSkillSyncInfo = NpcAttributeManager.ASV_ConstructionServer(npc, GetCurrentSPBuildModuleInfo().PSI.SkillPointsPerStep)
        };

        // The server applies the step locally with the same structure it sends, so server and
        // clients run identical transition code.
        NT_BuildComponentSpaceProgramUpdate(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentSpaceProgramUpdateServer(nts);

        // Progress is reported after the state may have advanced, so AIEndEventManager sees the
        // post-step stage.
        AIEndEventManager.OnBuildComponentSpaceProgramProgressServer(this);
    }
    public void NT_BuildComponentSpaceProgramUpdateClient(NTS_BuildComponentSpaceProgramUpdate nts)
    {
        NT_BuildComponentSpaceProgramUpdate(nts);

        // Skill sync is applied only on the client path; the server path built it through
        // ASV_ConstructionServer instead.
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);
    }
    private void NT_BuildComponentSpaceProgramUpdate(NTS_BuildComponentSpaceProgramUpdate nts)
    {
        // Branches on the local State, not nts.State, so server and client must already agree on
        // the stage. Each call adds exactly one step, refreshes the module prefab for the new
        // count and resets the step timer. Example: with MaxBuildSteps 3, the third call leaves
        // thrusters at 3 of 3, re-initialises progress with the supply module's step time and
        // moves to BUILD_SUPPLYMODULE.
        if (State == AIEndEventManager.SP_STATE.BUILD_THRUSTERS)
        {
            SPBuildModuleInfoThrusters.CurrentBuildSteps++;
            SPBuildModuleInfoThrusters.TryRecreatePrefab();
            NTProgressController.FullReset();

            if (SPBuildModuleInfoThrusters.CurrentBuildSteps == SPBuildModuleInfoThrusters.MaxBuildSteps)
            {
                NTProgressController.ReInit(SPBuildModuleInfoSupplyModule.PSI.BuildTimePerStep);
                State = AIEndEventManager.SP_STATE.BUILD_SUPPLYMODULE;
            }
        }
        else if (State == AIEndEventManager.SP_STATE.BUILD_SUPPLYMODULE)
        {
            SPBuildModuleInfoSupplyModule.CurrentBuildSteps++;
            SPBuildModuleInfoSupplyModule.TryRecreatePrefab();
            NTProgressController.FullReset();

            if (SPBuildModuleInfoSupplyModule.CurrentBuildSteps == SPBuildModuleInfoSupplyModule.MaxBuildSteps)
            {
                NTProgressController.ReInit(SPBuildModuleInfoCockpit.PSI.BuildTimePerStep);
                State = AIEndEventManager.SP_STATE.BUILD_COCKPIT;
            }
        }
        else if (State == AIEndEventManager.SP_STATE.BUILD_COCKPIT)
        {
            SPBuildModuleInfoCockpit.CurrentBuildSteps++;
            SPBuildModuleInfoCockpit.TryRecreatePrefab();
            NTProgressController.FullReset();

            // Finishing the cockpit swaps the three module prefabs for the single finished ship
            // and registers it with AIEndEventManager under this identity's AI player, using the
            // server timestamp carried in nts.
            if (SPBuildModuleInfoCockpit.CurrentBuildSteps == SPBuildModuleInfoCockpit.MaxBuildSteps)
            {
                State = AIEndEventManager.SP_STATE.REFUEL_SPACESHIP;

                SPBuildModuleInfoThrusters.TryDestroyPrefab();
                SPBuildModuleInfoSupplyModule.TryDestroyPrefab();
                SPBuildModuleInfoCockpit.TryDestroyPrefab();
                LinkSpaceShip();

                AIEndEventSpaceShipInfoID = AIEndEventManager.AddSpaceShipInfo(NTIdentity.GetAIPlayer(), nts.TimeStamp);
            }
        }
        else if (State == AIEndEventManager.SP_STATE.REFUEL_SPACESHIP)
        {

        }
        // Runs for every branch, including refuel and other stages where no step is added.
        ResetPauseIcon();
        PlayerBuildComponentController.TryReInitBuildComponent(this);
    }
    /// <summary>
    /// Server side of an npc unloading a carried stack into slot slotIndex of the active BCIB: the
    /// current module's during building, the refuel BCIB during refuel; other states return without
    /// touching the stack.
    /// </summary>
    public void AddFromItemContainerCollectorServer(ItemContainerCollector itemContainerCollector, ref ItemUnitResource itemUnitNpc, int slotIndex)
    {
        ItemUnitResource itemUnit;
        bool isFuel = false;
        if (IsBuildToValid())
        {
            SPBuildModuleInfo spBuildModuleInfo = GetCurrentSPBuildModuleInfo();
            if (spBuildModuleInfo == null)
            {
                return;
            }
            itemUnit = spBuildModuleInfo.BCIB.GetRequiredItemUnit(slotIndex);
        }
        else if (IsRefuelValid())
        {
            isFuel = true;
            itemUnit = SPRefuelInfoAll.BCIB.GetRequiredItemUnit(slotIndex);
        }
        else
        {
            return;
        }

        // Moves at most the slot's required count, and itemUnitNpc is passed by ref so the npc's
        // stack shrinks in place. Example: carrying 7 against a required unit of 5 moves 5 and
        // leaves 2 with the npc; carrying 3 moves all 3.
        int count = itemUnitNpc.Count <= itemUnit.Count ? itemUnitNpc.Count : itemUnit.Count;
        itemUnitNpc.Count -= count;

        NTS_BuildComponentBCIBAddItem nts;
        nts = new NTS_BuildComponentBCIBAddItem();
        nts.Type = 2;
        nts.NTIdentityID = NTIdentity.ID;
        // The added unit takes the collector's item with the moved count and the npc stack's
        // status.
        nts.NTS_ItemUnit = NTS_ItemUnitResource.ConvertFrom(ItemUnitResource.NewItemUnitResource(itemContainerCollector.Item, count, null, itemUnitNpc.Status));
        // Cast to byte, so slot indices must stay within 0 to 255.
        nts.SlotIndex = (byte)slotIndex;

        // Applied locally through the same path clients use, then broadcast.
        AddItemFromNTS(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentBCIBAddItemServer(nts);

        // Only fuel deliveries report progress here; module progress is reported by build points
        // instead.
        if (isFuel)
        {
            AIEndEventManager.OnBuildComponentSpaceProgramProgressServer(this);
        }
    }

    public void AddItemFromNTS(NTS_BuildComponentBCIBAddItem nts)
    {
        // Adds the received unit to the slot of whichever BCIB the current state selects and
        // recalculates its progress; in other states nothing is added, but the UI and related
        // event are still refreshed.
        if (IsBuildToValid())
        {
            SPBuildModuleInfo spBuildModuleInfo = GetCurrentSPBuildModuleInfo();
            if (spBuildModuleInfo == null)
            {
                return;
            }
            spBuildModuleInfo.BCIB.AddCountToBuildComponentItemUseInfo(NTS_ItemUnitResource.ConvertTo(nts.NTS_ItemUnit), nts.SlotIndex);
            spBuildModuleInfo.BCIB.RecalculateItemProgress();
        }
        else if (IsRefuelValid())
        {
            SPRefuelInfoAll.BCIB.AddCountToBuildComponentItemUseInfo(NTS_ItemUnitResource.ConvertTo(nts.NTS_ItemUnit), nts.SlotIndex);
            SPRefuelInfoAll.BCIB.RecalculateItemProgress();

            // Checked after every fuel addition, so the delivery that fills the refuel BCIB also
            // moves the state on.
            TrySetStateFromRefuelFinished();
        }

        PlayerBuildComponentController.TryReInitBuildComponent(this);
        AIEndEventManager.TryReInitRelatedEvent(this);
    }
    private void TrySetStateFromRefuelFinished()
    {
        // Advances to START_TEST_0 only from REFUEL_SPACESHIP with every refuel slot full.
        if (State == AIEndEventManager.SP_STATE.REFUEL_SPACESHIP && SPRefuelInfoAll.BCIB.IsFull)
        {
            State = AIEndEventManager.SP_STATE.START_TEST_0;

            PlayerBuildComponentController.TryReInitBuildComponent(this);
        }
    }

    //state update methods
    public void SendNTStateUpdateSwitchPauseClient()
    {
        // Toggles locally, then applies and queues the new value through the state update path.
        IsPaused = !IsPaused;

        SendNTStateUpdateClient();
    }
    private void SendNTStateUpdateClient()
    {
        NTS_StateUpdateBuildComponentSpaceProgram nts = new NTS_StateUpdateBuildComponentSpaceProgram()
        {
            NTIdentityIDBuildComponent = NTIdentity.ID,
            IsPaused = IsPaused
        };

        // Applied to this instance right away, before the update is queued for the network.
        NTStateUpdateFromNTS(nts);
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildComponentSpaceProgram.AddStateUpdate(NTIdentity.ID, nts);
    }
    public void NTStateUpdateFromNTS(NTS_StateUpdateBuildComponentSpaceProgram nts)
    {
        // The flag and icon update in any state, but jobs are cancelled only on the server and
        // only in a pausable state.
        IsPaused = nts.IsPaused;
        PlayerBuildComponentController.TryReInitBuildComponent(this);

        ResetPauseIcon();

        if (!IsInStateWhichCanBePaused())
        {
            return;
        }
        if (NTSettings.IsServer())
        {
            CancelAllJobsPausedServer();
        }
    }
    private void ResetPauseIcon()
    {
        // The fuel-required panel may not exist, so the icon is only set when it does.
        if (BCM.UIIconFuelRequiredPanelScript != null)
        {
            BCM.UIIconFuelRequiredPanelScript.SetIsPaused(IsPauseIconVisible());
        }
    }
    private bool IsInStateWhichCanBePaused()
    {
        // Pausable states are the three build states and REFUEL_SPACESHIP; test, crew and launch
        // states cannot be paused.
        if (State != AIEndEventManager.SP_STATE.BUILD_THRUSTERS && State != AIEndEventManager.SP_STATE.BUILD_SUPPLYMODULE && State != AIEndEventManager.SP_STATE.BUILD_COCKPIT && State != AIEndEventManager.SP_STATE.REFUEL_SPACESHIP)
        {
            return false;
        }
        return true;
    }
    public bool IsPauseIconVisible()
    {
        return IsPaused && IsPaused && IsInStateWhichCanBePaused();
    }
    //pause
    private void CancelAllJobsPausedServer()
    {
        // Collects every npc working on this component: the npc holding its lock if its current
        // job is a space-program build, transport or refuel job, plus any npc holding a progress
        // lock in a slot of any of the four BCIBs, then finishes all their jobs with the paused
        // reason.
        npcsJobCancel.Clear();

        Npc npcBuild = GetNpcBuild();
        if (npcBuild != null)
        {
            npcsJobCancel.Add(npcBuild);
        }

        Npc npcTransport = GetNpcTransport();
        if (npcTransport != null)
        {
            npcsJobCancel.Add(npcTransport);
        }

        Npc npcRefuel = GetNpcRefuel();
        if (npcRefuel != null)
        {
            npcsJobCancel.Add(npcRefuel);
        }

        foreach (BCIBSlot slot in SPBuildModuleInfoThrusters.BCIB.BCIBSlots)
        {
            Npc npc = slot.ProgressLockInNpcProgress.GetReferencedObject() as Npc;
            if (npc != null)
            {
                npcsJobCancel.Add(npc);
            }
        }
        foreach (BCIBSlot slot in SPBuildModuleInfoSupplyModule.BCIB.BCIBSlots)
        {
            Npc npc = slot.ProgressLockInNpcProgress.GetReferencedObject() as Npc;
            if (npc != null)
            {
                npcsJobCancel.Add(npc);
            }
        }
        foreach (BCIBSlot slot in SPBuildModuleInfoCockpit.BCIB.BCIBSlots)
        {
            Npc npc = slot.ProgressLockInNpcProgress.GetReferencedObject() as Npc;
            if (npc != null)
            {
                npcsJobCancel.Add(npc);
            }
        }
        foreach (BCIBSlot slot in SPRefuelInfoAll.BCIB.BCIBSlots)
        {
            Npc npc = slot.ProgressLockInNpcProgress.GetReferencedObject() as Npc;
            if (npc != null)
            {
                npcsJobCancel.Add(npc);
            }
        }

        NpcJobManager.FinishJobsServer(npcsJobCancel, JobBase.JOB_FINISHREASON_BUILDCOMPONENT_SPACEPROGRAM_PAUSED);
    }
    private Npc GetNpcBuild()
    {
        // Only the npc holding this component's lock is considered, and only when its current job
        // is the space-program build action; otherwise null.
        Npc npc = GetLockedObject() as Npc;
        if (npc == null)
        {
            return null;
        }
        if (npc.NpcJobController.CurrentJob is NpcJobBuildComponentAction)
        {
            NpcJobBuildComponentAction job = npc.NpcJobController.CurrentJob as NpcJobBuildComponentAction;

            if (job.Type == NpcJobBuildComponentAction.TYPE.SPACE_PROGRAM_BUILD)
            {
                return npc;
            }
        }

        return null;
    }
    private Npc GetNpcTransport()
    {
        // Same lock check as GetNpcBuild, for the space-program item transport job.
        Npc npc = GetLockedObject() as Npc;
        if (npc == null)
        {
            return null;
        }
        if (npc.NpcJobController.CurrentJob is NpcJobTransportItemToBuildComponent)
        {
            NpcJobTransportItemToBuildComponent job = npc.NpcJobController.CurrentJob as NpcJobTransportItemToBuildComponent;

            if (job.Type == NpcJobTransportItemToBuildComponent.TYPE.BUILDCOMPONENT_SPACEPROGRAM)
            {
                return npc;
            }
        }

        return null;
    }
    private Npc GetNpcRefuel()
    {
        // Same lock check as GetNpcBuild, for the space-program fuel transport job.
        Npc npc = GetLockedObject() as Npc;
        if (npc == null)
        {
            return null;
        }
        if (npc.NpcJobController.CurrentJob is NpcJobTransportFuelToBuildComponent)
        {
            NpcJobTransportFuelToBuildComponent job = npc.NpcJobController.CurrentJob as NpcJobTransportFuelToBuildComponent;

            if (job.Type == NpcJobTransportFuelToBuildComponent.TYPE.SPACE_PROGRAM)
            {
                return npc;
            }
        }

        return null;
    }

    //will cancel any jobs that are linked to this bc and progress
    private void CancelAllJobsWithPowerServer()
    {
        // Server only; clients return without cancelling.
        if (!NTSettings.IsServer())
        {
            return;
        }

        // Unlike the pause cancel, this leaves transport jobs and module-slot locks alone and only
        // stops the build job, the refuel job and npcs locked into refuel slots.
        npcsJobCancel.Clear();

        Npc npcBuild = GetNpcBuild();
        if (npcBuild != null)
        {
            npcsJobCancel.Add(npcBuild);
        }

        Npc npcRefuel = GetNpcRefuel();
        if (npcRefuel != null)
        {
            npcsJobCancel.Add(npcRefuel);
        }

        foreach (BCIBSlot slot in SPRefuelInfoAll.BCIB.BCIBSlots)
        {
            Npc npc = slot.ProgressLockInNpcProgress.GetReferencedObject() as Npc;
            if (npc != null)
            {
                npcsJobCancel.Add(npc);
            }
        }

        NpcJobManager.FinishJobsServer(npcsJobCancel, JobBase.JOB_FINISHREASON_NO_POWER);
    }

    //post events
    public override void OnBCMPowerChangeAction(long timeStamp)
    {
        // Power and repair changes both recompute activity and let AIEndEventManager rerun its
        // defence-lost check for the owner.
        base.OnBCMPowerChangeAction(timeStamp);

        SetGeneralActiveAction(timeStamp);
        AIEndEventManager.OnBuildComponentSpaceProgramDefendLostCheck(NTIdentity.OwnerID);
    }
    public override void OnBCMEffectRepairChangeAction(long timeStamp)
    {
        base.OnBCMEffectRepairChangeAction(timeStamp);

        SetGeneralActiveAction(timeStamp);
        AIEndEventManager.OnBuildComponentSpaceProgramDefendLostCheck(NTIdentity.OwnerID);
    }

    protected virtual void SetGeneralActiveAction(long timeStamp)
    {
        // Active only while the component has valid power and its effects report it functional.
        SetGeneralActive(BCM.IsPowerValid() && BCM.BCMEffectTypeController.CheckIsFunctional(), timeStamp);
    }

    //methods on active change
    protected virtual void SetGeneralActive(bool isActive, long timeStamp)
    {
        //cancel depending actions
        if (!isActive)
        {
            // Losing activity cancels dependent jobs on the server; regaining it only refreshes
            // the UI.
            CancelAllJobsWithPowerServer();
        }

        //refresh UI
        PlayerBuildComponentController.TryReInitBuildComponent(this);
    }

    //methods on space ship launch
    public void StartSpaceShip(long timeStamp)
    {
        // Turns the reactor alarm on and starts the launch timer; SetSpaceProgramCompleted turns
        // the alarm off again.
        ReactorAlarmController.SetAlarmOn(this, true);
        SPLaunchControllerFinal.StartSpaceShip(timeStamp);
    }

    //space ship success
    public void SetSpaceProgramCompleted()
    {
        // Hides the ship and empties the module and refuel BCIBs and crew slots; State, build step
        // counts and the launch controller are left as they are.
        ReactorAlarmController.SetAlarmOn(this, false);
        UnlinkSpaceShip();

        SPBuildModuleInfoThrusters.Clear();
        SPBuildModuleInfoSupplyModule.Clear();
        SPBuildModuleInfoCockpit.Clear();

        SPRefuelInfoAll.Clear();

        SPNpcsInfoAll.Clear();
    }

    //Subclasses
    [System.Serializable]
    public class SPLaunchController
    {
        /// <summary>
        /// Set by Init and again by Load; the launch animation moves this component's ship.
        /// </summary>
        [SerializeField]
        public BuildComponentSpaceProgram BuildComponent;

        //control
        public long TimePrepareShown = 20000;
        /// <summary>
        /// Launch timer; StartSpaceShip restarts it at TimePrepareShown (20000) after the given
        /// timestamp, and its max time (30000 here) is the span the curves and effect offsets below
        /// are measured against.
        /// </summary>
        public NTTimerExpire NTTimerLaunch = new NTTimerExpire(30000);

        //animation
        [SerializeField]
        public AnimationCurve ACShip;
        [SerializeField]
        public AnimationCurve ACBridge;
        [SerializeField]
        public AnimationCurve ACLight;

        //particles
        private bool IsThrusters;
        /// <summary>
        /// Effect offsets are seconds into the launch timer, each compared against range01 as
        /// offset divided by the timer length. Example: with a 30000 max, thrusters fire once
        /// range01 passes 2 / 30, about 0.067, and the ground effect stops after 14.75 / 30, about
        /// 0.49.
        /// </summary>
        public float TimeStampThrusters = 2;

        private bool IsGround;
        public float TimeStampGround;

        private bool IsGroundStop;
        public float TimeStampGroundStop = 14.75f;

        private bool IsBridge;
        public float TimeStampBridge = 1f;

        private bool IsSoundLaunch;
        public float TimeStampSoundLaunch;

        //missle rotation
        [SerializeField]
        private Transform TransformBridge;
        [SerializeField]
        public Light Light;
        public float LightIntensity = 2.25f;

        [SerializeField]
        public TParticleSystem TParticleSystemThrusters;
        [SerializeField]
        public TParticleSystem TParticleSystemGround;
        [SerializeField]
        public List<TParticleSystem> TParticleSystemsBridge;

        /// <summary>
        /// The ship is lerped between these positions, and the bridge between these Euler
        /// rotations, by the curve values in UpdateSPLaunchController.
        /// </summary>
        public Vector3 StartPositionRocket = new Vector3(0, 0, 0);
        public Vector3 EndPositionRocket = new Vector3(0, 100, 0);

        public Vector3 StartRotationBridge = new Vector3(0, 0, 0);
        public Vector3 EndRotationBridge = new Vector3(0, 0, -90);

        /// <summary>
        /// Saved so a reload resumes the animation; UpdateSPLaunchController does nothing while it
        /// is false.
        /// </summary>
        public bool IsLaunch;

        //MissleVolume
        public NTSpeedInterruptController.NTSpeedChangeInterruptEntry NTSpeedInterrupEntry;

        public void Init(BuildComponentSpaceProgram buildComponent)
        {
            BuildComponent = buildComponent;

            // Init only prepares the particle systems; it does not reset launch flags or the
            // timer.
            TParticleSystemThrusters.Init();
            TParticleSystemGround.Init();
            foreach (TParticleSystem tParticleSystem in TParticleSystemsBridge)
            {
                tParticleSystem.Init();
            }
        }
        public void Load(SaveBuildComponentSpaceProgram.SaveSPLaunchController save, BuildComponentSpaceProgram buildComponent)
        {
            BuildComponent = buildComponent;
            Init(buildComponent);
            // A fresh save object has IsInit false, since only Save sets it, so loading one keeps
            // the defaults; Init has already run either way.
            if (!save.IsInit)
            {
                return;
            }

            NTTimerLaunch.Load(save.SaveNTTimerLaunch);

            IsThrusters = save.IsThrusters;
            IsGround = save.IsGround;
            IsGroundStop = save.IsGroundStop;
            IsBridge = save.IsBridge;

            IsSoundLaunch = save.IsSoundLaunch;
            IsLaunch = save.IsLaunch;

            TParticleSystemThrusters.Load(save.TParticleSystemThrusters);
            TParticleSystemGround.Load(save.TParticleSystemGround);
            // Loops to the shorter of the two lists, so a count mismatch skips the extra systems
            // instead of failing.
            for (int i = 0; i < TParticleSystemsBridge.Count && i < save.TParticleSystemsBridge.Count; i++)
            {
                TParticleSystemsBridge[i].Load(save.TParticleSystemsBridge[i]);
            }

            if (IsLaunch)
            {
                Light.enabled = true;

                // A loaded launch re-registers its speed interrupt in seconds. If the timer's
                // start still lies ahead, the interrupt spans from that delay to the full max,
                // otherwise from 0 to the time left. Example: with the start 15000 ms ahead of
                // NTTimeGame and a 30000 max, it spans 15 s to 30 s.
                long interruptStart = 0;
                long interruptEnd = NTTimerLaunch.MaxTime;

                long compareTime = NTTimeManager.NTTimeGame - NTTimerLaunch.StartTimeStamp;
                if (compareTime < 0)
                {
                    interruptStart = -compareTime;
                    interruptEnd = NTTimerLaunch.MaxTime;
                }
                else
                {
                    interruptStart = 0;
                    interruptEnd = NTTimerLaunch.GetTimeLeft();
                }

                NTSpeedInterruptManager.TryAddInterructSpaceProgramLaunch(buildComponent, interruptStart / 1000f, interruptEnd / 1000f);
            }
        }
        public SaveBuildComponentSpaceProgram.SaveSPLaunchController Save()
        {
            SaveBuildComponentSpaceProgram.SaveSPLaunchController save = new SaveBuildComponentSpaceProgram.SaveSPLaunchController()
            {
                IsInit = true,
                SaveNTTimerLaunch = NTTimerLaunch.Save(),

                IsThrusters = IsThrusters,
                IsGround = IsGround,
                IsGroundStop = IsGroundStop,
                IsBridge = IsBridge,
                IsSoundLaunch = IsSoundLaunch,
                IsLaunch = IsLaunch,

                TParticleSystemThrusters = TParticleSystemThrusters.Save(false),
                TParticleSystemGround = TParticleSystemGround.Save(false)
            };
            // Bridge systems are appended in list order, matching the index-based loop in Load.
            foreach (TParticleSystem tParticleSystem in TParticleSystemsBridge)
            {
                save.TParticleSystemsBridge.Add(tParticleSystem.Save(false));
            }

            return save;
        }

        /// <summary>
        /// Returns ship, bridge, particles and light to their pre-launch state, clears the launch,
        /// thruster, bridge and ground flags, and switches off the BCM effects with find ID 0 that
        /// the launch sound step switches on.
        /// </summary>
        public void ResetLaunch(long timeSamp)
        {
            BuildComponent.BuildComponentSpaceProgramSpaceShip.transform.localPosition = StartPositionRocket;
            TransformBridge.localRotation = Quaternion.Euler(StartRotationBridge);

            TParticleSystemThrusters.Stop();
            TParticleSystemGround.Stop();
            foreach (TParticleSystem particle in TParticleSystemsBridge)
            {
                particle.Stop();
            }

            Light.enabled = false;

            IsLaunch = false;
            IsThrusters = false;
            IsBridge = false;
            IsGround = false;
            IsGroundStop = false;

            List<BCMEffectBase> bcmEffectBases = BuildComponent.BCM.TryGetBCMEffectsByFindID(0);
            foreach (BCMEffectBase bcmEffectBase in bcmEffectBases)
            {
                bcmEffectBase.SetInUse(false);
            }
        }

        public void StartSpaceShip(long timeStamp)
        {
            // The timer restarts at timeStamp plus TimePrepareShown, keeping its max duration,
            // while the light turns on at once.
            NTTimerLaunch.ReInitWithOldMax(timeStamp + TimePrepareShown);

            IsLaunch = true;
            Light.enabled = true;
        }

        public void SetAllSpeeds(float speed)
        {
            TParticleSystemThrusters.SetSimulationSpeed(speed);
            TParticleSystemGround.SetSimulationSpeed(speed);

            foreach (TParticleSystem tParticleSystem in TParticleSystemsBridge)
            {
                tParticleSystem.SetSimulationSpeed(speed);
            }
        }

        public void UpdateSPLaunchController()
        {
            if (!IsLaunch)
            {
                return;
            }

            // timeThrusters is the timer length in seconds, used to turn each effect offset into a
            // fraction comparable with range01.
            float timeThrusters = NTTimerLaunch.MaxTime / 1000f;
            float timeCurrentBeforeNTTime = NTTimerLaunch.GetTimeLeftFloatBefore();

            float range01 = NTTimerLaunch.GetValue01();

            // The three curves map the timer fraction to lerp factors for ship height, bridge
            // rotation and light intensity, re-evaluated every frame.
            float yShip = ACShip.Evaluate(range01);
            float yBridge = ACBridge.Evaluate(range01);
            float yLight = ACLight.Evaluate(range01);

            BuildComponent.BuildComponentSpaceProgramSpaceShip.transform.localPosition = Vector3.Lerp(StartPositionRocket, EndPositionRocket, yShip);
            TransformBridge.localRotation = Quaternion.Euler(Vector3.Lerp(StartRotationBridge, EndRotationBridge, yBridge));

            Light.intensity = yLight * LightIntensity;

            // Each one-shot step is guarded by its flag, which is set before acting and saved, so
            // effects fire once per launch and are not replayed after a reload.
            if (!IsSoundLaunch && -timeCurrentBeforeNTTime > TimeStampSoundLaunch)
            {
                IsSoundLaunch = true;
                List<BCMEffectBase> bcmEffectBases = BuildComponent.BCM.TryGetBCMEffectsByFindID(0);
                foreach (BCMEffectBase bcmEffectBase in bcmEffectBases)
                {
                    bcmEffectBase.SetInUse(true);
                }
            }

            if (!IsThrusters && range01 > TimeStampThrusters / timeThrusters)
            {
                IsThrusters = true;
                TParticleSystemThrusters.Play();

                // Thruster ignition is also when the crew npcs are set fleeing captive.
                BuildComponent.SPNpcsInfoAll.SetLaunchSpaceShipThrusters();
            }
            if (!IsBridge && range01 > TimeStampBridge / timeThrusters)
            {
                IsBridge = true;

                foreach (TParticleSystem tParticleSystem in TParticleSystemsBridge)
                {
                    tParticleSystem.Play();
                }
            }
            if (!IsGround && range01 > TimeStampGround / timeThrusters)
            {
                IsGround = true;
                TParticleSystemGround.Play();
            }
            if (!IsGroundStop && range01 > TimeStampGroundStop / timeThrusters)
            {
                IsGroundStop = true;
                TParticleSystemGround.Stop();
            }
        }
    }

    [System.Serializable]
    public class SPNpcsInfo
    {
        /// <summary>
        /// Crew slots of the ship, plus a pending-request flag for link changes.
        /// </summary>
        public BuildComponentSpaceProgram BuildComponent;
        /// <summary>
        /// True while a link request sent by SendLinkNpc awaits the server's answer.
        /// </summary>
        private bool isWFSV;

        [SerializeField]
        public List<SPNpcSlot> SPNpcSlots = new List<SPNpcSlot>();

        public void Init(BuildComponentSpaceProgram buildComponent)
        {
            BuildComponent = buildComponent;

            InitSlots();
        }
        private void InitSlots()
        {
            // Slot indices follow list order, and each slot gets a back reference to this
            // component.
            for (int i = 0; i < SPNpcSlots.Count; i++)
            {
                SPNpcSlots[i].BuildComponent = BuildComponent;
                SPNpcSlots[i].Index = i;
            }
        }
        public void Load(SaveBuildComponentSpaceProgram.SaveSPNpcsInfo save, BuildComponentSpaceProgram buildComponent)
        {
            // The save holds no slot data, so loading only rewires slot references and indices as
            // Init does.
            BuildComponent = buildComponent;

            InitSlots();
        }
        public SaveBuildComponentSpaceProgram.SaveSPNpcsInfo Save()
        {
            SaveBuildComponentSpaceProgram.SaveSPNpcsInfo save = new SaveBuildComponentSpaceProgram.SaveSPNpcsInfo
            {

            };

            return save;
        }

        public bool IsLaunchSpaceShipValid()
        {
            // Launch needs every test precondition except the cooldown timer, and every crew slot
            // directly linked.
            return BuildComponent.SPTestPrepareInfoAll.IsStartTestPhaseValidExcludeTimer() && IsNpcsValid();
        }

        //support
        public bool ContainsNpc(Npc npc)
        {
            for (int i = 0; i < SPNpcSlots.Count; i++)
            {
                if (SPNpcSlots[i].ReferencedNpc == npc)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsEnterValid()
        {
            // Crew can enter only while State is CHOOSE_CREW.
            return BuildComponent.State == AIEndEventManager.SP_STATE.CHOOSE_CREW;
        }

        public SPNpcSlot GetSPNpcSlotByNpc(Npc npc)
        {
            for (int i = 0; i < SPNpcSlots.Count; i++)
            {
                if (SPNpcSlots[i].ReferencedNpc == npc)
                {
                    return SPNpcSlots[i];
                }
            }
            return null;
        }

        public void Clear()//space program successful
        {
            // Drops npc references and direct-link flags, but leaves the npcs' own SPNpcSlot
            // references and the progress locks untouched.
            for (int i = 0; i < SPNpcSlots.Count; i++)
            {
                SPNpcSlots[i].ReferencedNpc = null;
                SPNpcSlots[i].IsLinkedDirect = false;
            }
        }

        public void TrySetLocked(Npc npc, bool isLinked, int slotIndex)
        {
            if (npc == null)
            {
                return;
            }

            // Indices at or above the slot count fall back to slot 0.
            if (slotIndex >= SPNpcSlots.Count)
            {
                slotIndex = 0;
            }
            if (isLinked)
            {
                SPNpcSlots[slotIndex].ProgressLockNpc.SetLockedNT(npc, true, npc.NTIdentity.OwnerID);
            }
            else if (!isLinked)
            {
                SPNpcSlots[slotIndex].ProgressLockNpc.SetLockedNT(npc, false, npc.NTIdentity.OwnerID);
            }
        }

        //WaitingForServerValid methods
        public void SetIsWFSV(bool isWaiting)
        {
            isWFSV = isWaiting;
        }
        public bool IsWFSV()
        {
            return isWFSV;
        }

        //methods goes for all, becaus its easier to block here
        public void SendLinkNpc(Npc npc, int slotIndex)
        {
            if (IsWFSV())//somebody else is also changing this component - return
            {
                return;
            }
            // The flag blocks further requests from this instance until LinkNpcServer,
            // LinkNpcClient or InValidFromNTS clears it.
            SetIsWFSV(true);

            NTS_BuildComponentLinkNpc nts;
            nts = new NTS_BuildComponentLinkNpc();
            nts.NTIdentityIDBuildComponent = BuildComponent.NTIdentity.ID;
            nts.SlotIndex = slotIndex;
            // -1 requests that the slot be emptied.
            nts.NTIdentityIDNpc = (npc == null) ? (-1) : npc.NTIdentity.ID;
            MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentLinkNpcClient(nts);

            PlayerBuildComponentController.TryReInitBuildComponent(BuildComponent);
        }
        public bool LinkNpcServer(NTS_BuildComponentLinkNpc nts)
        {
            // Cleared before validation, so a rejected request does not leave the flag set on the
            // server instance.
            SetIsWFSV(false);

            Npc npc = null;
            // The server's time is written into nts before it is sent, so clients receive the
            // server's timestamp.
            nts.TimeStamp = NTTimeManager.NTTimeGame;

            //slot must exist on this component
            if (nts.SlotIndex < 0 || nts.SlotIndex >= SPNpcSlots.Count)
            {
                return false;
            }

            //negative values are prevented on write in onReceive, but just to make sure
            if (nts.NTIdentityIDNpc != -1)
            {
                npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
                if (npc == null)
                {
                    return false;
                }

                //check proper owner
                if (npc.NTIdentity.OwnerID != BuildComponent.NTIdentity.OwnerID)
                {
                    return false;
                }
                //check was not dead before
                if (npc.NpcStatusController.IsDead())
                {
                    return false;
                }
            }

            // LinkNpc fills npcsJobToCancelServer, which is consumed after the broadcast.
            LinkNpc(npc, nts.SlotIndex, nts.TimeStamp);

            //calls for all, because each needs server to access save
            MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentLinkNpcServer(nts);

            // Ends the enter or spaceship off-state jobs of both the incoming npc and the npc it
            // displaced.
            NpcJobManager.FinishJobsServer(npcsJobToCancelServer, JobBase.JOB_FINISHREASON_BUILDCOMPONENT_CHANGED);
            return true;
        }
        public void LinkNpcClient(NTS_BuildComponentLinkNpc nts)
        {
            SetIsWFSV(false);

            // Clients rely on the server's validation and link without re-checking owner or death.
            Npc npc = (nts.NTIdentityIDNpc == -1) ? (null) : (NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc));
            LinkNpc(npc, nts.SlotIndex, nts.TimeStamp);
        }
        /// <summary>
        /// Filled by LinkNpc on server and clients alike, but only LinkNpcServer passes it on to
        /// cancel jobs.
        /// </summary>
        private List<Npc> npcsJobToCancelServer = new List<Npc>();
        private void LinkNpc(Npc npc, int slotIndex, long timeStamp)
        {
            // Keeps the two-way link consistent: the slot's previous npc loses its slot reference,
            // and an npc moving from another slot empties that slot first. Example: npc A in slot
            // 0 linked to slot 1, held by B, leaves slot 0 empty, B unlinked and A in slot 1.
            npcsJobToCancelServer.Clear();

            TryAddNpcJobFinishedServer(npc);

            //unlink if needed first with correct npc retirement
            if (SPNpcSlots[slotIndex].ReferencedNpc != null)
            {
                TryAddNpcJobFinishedServer(SPNpcSlots[slotIndex].ReferencedNpc);

                SPNpcSlots[slotIndex].ReferencedNpc.NpcStatusController.SPNpcSlot = null;
                SPNpcSlots[slotIndex].ReferencedNpc = null;
            }

            //link with correct npc transitions
            if (npc != null)
            {
                if (npc.NpcStatusController.SPNpcSlot != null)
                {
                    npc.NpcStatusController.SPNpcSlot.ReferencedNpc = null;
                }

                npc.NpcStatusController.SPNpcSlot = SPNpcSlots[slotIndex];
                SPNpcSlots[slotIndex].ReferencedNpc = npc;
            }

            PlayerBuildComponentController.TryReInitBuildComponent(BuildComponent);
        }
        private void TryAddNpcJobFinishedServer(Npc npc)
        {
            if (npc == null)
            {
                return;
            }

            // Only jobs tied to a space program seat count: the enter action, or an off-state of
            // type SPACESHIP.
            if (npc.NpcJobController.CurrentJob is NpcJobBuildComponentAction)
            {
                NpcJobBuildComponentAction job = npc.NpcJobController.CurrentJob as NpcJobBuildComponentAction;

                if (job.Type == NpcJobBuildComponentAction.TYPE.SPACE_PROGRAM_ENTER)
                {
                    npcsJobToCancelServer.Add(npc);
                }
            }
            if (npc.NpcJobController.CurrentJob is CreatureJobOffState)
            {
                CreatureJobOffState job = npc.NpcJobController.CurrentJob as CreatureJobOffState;

                if (job.Type == CreatureJobOffState.TYPE.SPACESHIP)
                {
                    npcsJobToCancelServer.Add(npc);
                }
            }
        }

        //destroy method
        /// <summary>
        /// Order matters a lot on destroy - unlink npcs fist !
        /// </summary>
        public void DestroyAll(long timeStamp)
        {
            //unlink first
            for (int i = 0; i < SPNpcSlots.Count; i++)
            {
                // SPNpcSlot.Destroy does nothing itself, so this pass is the only cleanup of the
                // npc links.
                if (SPNpcSlots[i].ReferencedNpc != null)
                {
                    SPNpcSlots[i].ReferencedNpc.NpcStatusController.SPNpcSlot = null;
                    SPNpcSlots[i].ReferencedNpc = null;
                }
            }
            //destroy objects
            for (int i = 0; i < SPNpcSlots.Count; i++)
            {
                SPNpcSlots[i].Destroy();
            }
        }

        //--------------------------------------------------------------------------------------------------
        public static void UnlinkOnDie(Npc npc, long timeStamp)
        {
            // Static and keyed off the npc: clears both ends of its slot link if it has one; for
            // an npc without a slot, bc stays null and is passed to TryReInitBuildComponent as is.
            BuildComponentSpaceProgram bc = null;

            if (npc.NpcStatusController.SPNpcSlot != null)
            {
                bc = npc.NpcStatusController.SPNpcSlot.BuildComponent;
                npc.NpcStatusController.SPNpcSlot.ReferencedNpc = null;
                npc.NpcStatusController.SPNpcSlot = null;
            }

            PlayerBuildComponentController.TryReInitBuildComponent(bc);
        }

        public void InValidFromNTS(NTS_BuildComponentBedLinkNpcInvalid nts)
        {
            // Server rejection: clears the pending flag so a new request can be sent, and
            // refreshes the UI.
            SetIsWFSV(false);

            PlayerBuildComponentController.TryReInitBuildComponent(BuildComponent);

            Log.Writeln(Log.NTERR, "BuildComponentBed - JobAction Invalid");
        }

        public static void TryLinkToSlotDirect(Npc npc, BuildComponentSpaceProgram buildComponent, bool isLinked, int slotIndex)
        {            
            if (npc == null || buildComponent == null)
            {
                return;
            }

            // Sets the direct-link flag read by IsNpcsValid and TrySetNpcPositionFromSP, and
            // mirrors it on the slot's progress lock.
            buildComponent.SPNpcsInfoAll.SPNpcSlots[slotIndex].IsLinkedDirect = isLinked;
            buildComponent.SPNpcsInfoAll.SPNpcSlots[slotIndex].ProgressLockNpc.SetLockedNT(npc, isLinked, npc.NTIdentity.OwnerID);

            PlayerBuildComponentController.TryReInitBuildComponent(buildComponent);
        }

        public static void TrySetNpcPositionFromSP(Npc npc)
        {
            if (npc == null)
            {
                return;
            }
            // Only directly linked crew are pinned to the slot transform's position and rotation;
            // others keep their stay target.
            if (npc.NpcStatusController.SPNpcSlot != null && npc.NpcStatusController.SPNpcSlot.IsLinkedDirect)
            {
                npc.NpcStatusController.StatusStayController.StayPosition = npc.NpcStatusController.SPNpcSlot.TransformPosition.position;
                npc.NpcStatusController.StatusStayController.StayRotation = npc.NpcStatusController.SPNpcSlot.TransformPosition.rotation;
            }
        }

        public bool IsNpcsValid()
        {
            // Requires every slot directly linked; with no slots it returns true.
            for (int i = 0; i < SPNpcSlots.Count; i++)
            {
                if (!SPNpcSlots[i].IsLinkedDirect)
                {
                    return false;
                }
            }
            return true;
        }

        public void SetLaunchSpaceShipThrusters()
        {
            for (int i = 0; i < SPNpcSlots.Count; i++)
            {
                if (SPNpcSlots[i].ReferencedNpc == null)
                {
                    continue;
                }
                Npc npc = SPNpcSlots[i].ReferencedNpc;
                npc.CreatureCombatController.SetFleeingCaptive(true);
                npc.NpcLookController.ResetLookController();
            }
        }
    }
    [System.Serializable]
    public class SPNpcSlot
    {
        [SerializeField]
        public Transform TransformPosition;

        public BuildComponentSpaceProgram BuildComponent;

        /// <summary>
        /// Npc assigned to this seat; the npc points back through NpcStatusController.SPNpcSlot,
        /// and LinkNpc, UnlinkOnDie and DestroyAll keep both sides in step.
        /// </summary>
        public Npc ReferencedNpc;
        public int Index;
        /// <summary>
        /// Set by TryLinkToSlotDirect and separate from ReferencedNpc, so a slot can have an
        /// assigned npc that is not yet directly linked.
        /// </summary>
        public bool IsLinkedDirect;

        public TProgressLock ProgressLockNpc = new TProgressLock();

        public void Init(BuildComponentSpaceProgram buildComponent, int index)
        {
            BuildComponent = buildComponent;
            Index = index;
        }

        public void Destroy()
        {
            //nothing needed, data pasted to npc on destroy allready
        }
    }

    public class SPBuildModuleInfo
    {
        public PSIBuildSpaceProgramBuildModuleInfo PSI;
        public BuildComponentSpaceProgram BuildComponent;

        /// <summary>
        /// Steps done and needed for this module; NT_BuildComponentSpaceProgramUpdate advances the
        /// stage when they become equal.
        /// </summary>
        public int CurrentBuildSteps;
        public int MaxBuildSteps;

        public BCIB BCIB = new BCIB();
        /// <summary>
        /// Index of the prefab stage last instantiated, starting at -1 so the first reached stage
        /// is always built.
        /// </summary>
        public int LastPrefabIndex = -1;

        public STATE State;

        public BuildComponentSpaceProgramPrefab BuildComponentSpaceProgramPrefab;

        public enum STATE { NULL, BUILD, FINSHED }

        public SPBuildModuleInfo()
        {

        }
        public void Init(BuildComponentSpaceProgram buildComponent, PSIBuildSpaceProgramBuildModuleInfo psi)
        {
            PSI = psi;
            BuildComponent = buildComponent;

            // New modules start at zero steps with slot layout and step count from static data;
            // Load instead keeps the saved MaxBuildSteps.
            BCIB.ReInit(psi.RequiredItemUnits);

            CurrentBuildSteps = 0;
            MaxBuildSteps = psi.BuildSteps;
        }
        public void Load(SaveBuildComponentSpaceProgram.SaveSPBuildModuleInfo save, BuildComponentSpaceProgram buildComponent, PSIBuildSpaceProgramBuildModuleInfo psi)
        {
            PSI = psi;
            BuildComponent = buildComponent;

            State = save.State;
            // ReInit restores the slot layout from static data before the saved contents are
            // applied onto it.
            BCIB.ReInit(psi.RequiredItemUnits);
            BCIB.Load(save.BCIB);
            CurrentBuildSteps = save.CurrentBuildSteps;
            MaxBuildSteps = save.MaxBuildSteps;
        }
        public SaveBuildComponentSpaceProgram.SaveSPBuildModuleInfo Save()
        {
            SaveBuildComponentSpaceProgram.SaveSPBuildModuleInfo save = new SaveBuildComponentSpaceProgram.SaveSPBuildModuleInfo()
            {
                State = State,
                BCIB = BCIB.Save(),
                CurrentBuildSteps = CurrentBuildSteps,
                MaxBuildSteps = MaxBuildSteps,
            };

            return save;
        }

        public void Clear()//space program successful
        {
            // Only empties the item slots; step counts and the prefab stay.
            BCIB.SetAllZero();
        }

        public void TryRecreatePrefab()
        {
            // Picks the last prefab stage in list order whose RequiredBuildSteps the current count
            // reaches. Example: thresholds 0, 2 and 4 with 3 steps give index 1, and the model is
            // swapped only when that index differs from LastPrefabIndex.
            int index = -1;
            for (int i = 0; i < PSI.PSIBuildSpaceProgramBuildModulePrefabInfos.Count; i++)
            {
                var spps = PSI.PSIBuildSpaceProgramBuildModulePrefabInfos[i];
                if (CurrentBuildSteps >= spps.RequiredBuildSteps)
                {
                    index = i;
                }
            }

            if (index == LastPrefabIndex)
            {
                return;//same model has been created before
            }
            LastPrefabIndex = index;

            //destroy old one
            if (BuildComponentSpaceProgramPrefab != null)
            {
                // The old model's listeners, renderers and colliders are removed from the
                // component's controllers before it is destroyed; the new model is then parented
                // under the component and registered.
                UnlinkModule();
                UnityEngine.Object.DestroyImmediate(BuildComponentSpaceProgramPrefab.gameObject);
            }

            //create new one
            BuildComponentSpaceProgramPrefab = UnityEngine.Object.Instantiate(PSI.PSIBuildSpaceProgramBuildModulePrefabInfos[index].Prefab, BuildComponent.transform).GetComponent<BuildComponentSpaceProgramPrefab>();

            LinkModule();
            // Refreshes transparency after the renderer set changed.
            BuildComponent.ResetTransparency();
        }
        public void TryDestroyPrefab()
        {
            if (BuildComponentSpaceProgramPrefab == null)
            {
                return;
            }

            // Like the swap in TryRecreatePrefab but without a replacement; LastPrefabIndex keeps
            // its value.
            UnlinkModule();
            UnityEngine.Object.DestroyImmediate(BuildComponentSpaceProgramPrefab.gameObject);
            BuildComponent.ResetTransparency();
        }

        /// <summary>
        /// Same registration as LinkSpaceShip, for the current module model.
        /// </summary>
        public void LinkModule()
        {
            foreach (var statusControllerHitListener in BuildComponentSpaceProgramPrefab.StatusControllerHitListeners)
            {
                BuildComponent.BuildComponentStatusController.StatusControllerHitListeners.Add(statusControllerHitListener);
                statusControllerHitListener.Init(BuildComponent.BuildComponentStatusController);
            }
            foreach (Renderer rend in BuildComponentSpaceProgramPrefab.Renderers)
            {
                BuildComponent.BuildComponentTransparentConroller.Renderers.Add(rend);
            }
            foreach (Collider col in BuildComponentSpaceProgramPrefab.Coliders)
            {
                BuildComponent.BuildComponentTransparentConroller.Colliders.Add(col);
            }
        }
        public void UnlinkModule()
        {
            foreach (var statusControllerHitListener in BuildComponentSpaceProgramPrefab.StatusControllerHitListeners)
            {
                BuildComponent.BuildComponentStatusController.StatusControllerHitListeners.Remove(statusControllerHitListener);
            }
            foreach (Renderer rend in BuildComponentSpaceProgramPrefab.Renderers)
            {
                BuildComponent.BuildComponentTransparentConroller.Renderers.Remove(rend);
            }
            foreach (Collider col in BuildComponentSpaceProgramPrefab.Coliders)
            {
                BuildComponent.BuildComponentTransparentConroller.Colliders.Remove(col);
            }
        }

        public void DestroyAll()
        {
            // Destroys the model without unregistering it; called during component destruction.
            if (BuildComponentSpaceProgramPrefab != null)
            {
                UnityEngine.Object.DestroyImmediate(BuildComponentSpaceProgramPrefab.gameObject);
            }
        }

        public bool IsHaveAllResources()
        {
            return BCIB.IsFull;
        }
        public bool IsResearched()
        {
            // Research is checked per owner against the module's RelatedTechID.
            return MainManager.ScienceManager.IsScienceFieldUnlocked(BuildComponent.NTIdentity.OwnerID, PSI.RelatedTechID);
        }
        public bool IsBuildValid()
        {
            return IsHaveAllResources() && IsResearched();
        }
        public bool IsAllValid()
        {
            return IsHaveAllResources() && IsResearched();
        }
    }
    public class SPRefuelInfo
    {
        public PSIBuildSpaceProgramRefuelInfo PSI;
        public BuildComponentSpaceProgram BuildComponent;

        public BCIB BCIB = new BCIB();

        public STATE State;

        public enum STATE { NULL, REFUEL, FINSHED }

        public SPRefuelInfo()
        {

        }
        public void Init(BuildComponentSpaceProgram buildComponent, PSIBuildSpaceProgramRefuelInfo psi)
        {
            PSI = psi;
            BuildComponent = buildComponent;

            // The refuel BCIB's slots are the thruster units followed by the supply units.
            // Example: 2 thruster and 3 supply units give slots 0 to 1 for thrusters and 2 to 4
            // for supplies; Load rebuilds the same order so saved slot data lines up.
            List<PSIItemUnit> psiItemUnits = new List<PSIItemUnit>();
            foreach (PSIItemUnit psiItemUnit in psi.RequiredItemUnitsThrusters)
            {
                psiItemUnits.Add(psiItemUnit);
            }
            foreach (PSIItemUnit psiItemUnit in psi.RequiredItemUnitsSupplies)
            {
                psiItemUnits.Add(psiItemUnit);
            }

            BCIB.ReInit(psiItemUnits);
        }
        public void Load(SaveBuildComponentSpaceProgram.SaveSPRefuelInfo save, BuildComponentSpaceProgram buildComponent, PSIBuildSpaceProgramRefuelInfo psi)
        {
            PSI = psi;
            BuildComponent = buildComponent;

            State = save.State;

            List<PSIItemUnit> psiItemUnits = new List<PSIItemUnit>();
            foreach (PSIItemUnit psiItemUnit in psi.RequiredItemUnitsThrusters)
            {
                psiItemUnits.Add(psiItemUnit);
            }
            foreach (PSIItemUnit psiItemUnit in psi.RequiredItemUnitsSupplies)
            {
                psiItemUnits.Add(psiItemUnit);
            }

            BCIB.ReInit(psiItemUnits);
            BCIB.Load(save.BCIB);
        }
        public SaveBuildComponentSpaceProgram.SaveSPRefuelInfo Save()
        {
            SaveBuildComponentSpaceProgram.SaveSPRefuelInfo save = new SaveBuildComponentSpaceProgram.SaveSPRefuelInfo()
            {
                State = State,
                BCIB = BCIB.Save(),
            };

            return save;
        }

        public void Clear()//space program successful
        {
            BCIB.SetAllZero();
        }

        public bool IsItemTruster(Item item)
        {
            // Matches by the item's PSI ID against the thruster list; IsItemSupply does the same
            // for supplies.
            foreach (PSIItemUnit psiItemUnit in PSI.RequiredItemUnitsThrusters)
            {
                if (psiItemUnit.IDItem == item.PSIItem.ID)
                {
                    return true;
                }
            }
            return false;
        }
        public bool IsItemSupply(Item item)
        {
            foreach (PSIItemUnit psiItemUnit in PSI.RequiredItemUnitsSupplies)
            {
                if (psiItemUnit.IDItem == item.PSIItem.ID)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsHaveAllResources()
        {
            return BCIB.IsFull;
        }
    }

    public class SPTestPrepareInfo
    {
        public PSIBuildSpaceProgramTestPrepareInfo PSI;
        public BuildComponentSpaceProgram BuildComponent;

        /// <summary>
        /// Starts with a 60000 max; ResetCoolDownTimer restarts it with COOL_DOWN_TIME seconds in
        /// milliseconds, 60 * 1000 = 60000 with the default.
        /// </summary>
        public NTTimerExpire NTTimerExpireCoolDown = new NTTimerExpire(60 * 1000);
        public float COOL_DOWN_TIME = 60;

        public SPTestPrepareInfo()
        {

        }
        public void Init(BuildComponentSpaceProgram buildComponent, PSIBuildSpaceProgramTestPrepareInfo psi)
        {
            PSI = psi;
            BuildComponent = buildComponent;
        }
        public void Load(SaveBuildComponentSpaceProgram.SaveSPTestPrepareInfo save, BuildComponentSpaceProgram buildComponent, PSIBuildSpaceProgramTestPrepareInfo psi)
        {
            PSI = psi;
            BuildComponent = buildComponent;

            NTTimerExpireCoolDown.Load(save.NTTimerExpireCoolDown);
        }
        public SaveBuildComponentSpaceProgram.SaveSPTestPrepareInfo Save()
        {
            SaveBuildComponentSpaceProgram.SaveSPTestPrepareInfo save = new SaveBuildComponentSpaceProgram.SaveSPTestPrepareInfo()
            {
                NTTimerExpireCoolDown = NTTimerExpireCoolDown.Save(),
            };

            return save;
        }

        public bool IsResearched()
        {
            return MainManager.ScienceManager.IsScienceFieldUnlocked(BuildComponent.NTIdentity.OwnerID, PSI.RelatedTechID);
        }
        public bool IsBuilt()
        {
            // Only checks that the owner has an LDCS radio component; IsLDCSValid also needs it
            // powered and functional.
            BuildComponentRadioComponent buildComponentLDCS = AIEndEventManager.GetBuildComponentLDCS(BuildComponent.NTIdentity.OwnerID);
            return buildComponentLDCS != null;
        }
        public bool IsSpaceProgramValid()
        {
            return BuildComponent.BCM.IsPowerValid() && BuildComponent.BCM.BCMEffectTypeController.CheckIsFunctional();
        }
        public bool IsLDCSValid()
        {
            BuildComponentRadioComponent buildComponentLDCS = AIEndEventManager.GetBuildComponentLDCS(BuildComponent.NTIdentity.OwnerID);
            if (buildComponentLDCS != null)
            {
                return buildComponentLDCS.BCM.IsPowerValid() && buildComponentLDCS.BCM.BCMEffectTypeController.CheckIsFunctional();
            }
            return false;
        }
        public bool IsStartTestPhaseValidExcludeTimer()
        {
            // Same checks as IsStartTestPhaseValid without the cooldown, evaluated in this order
            // with short-circuiting.
            return IsResearched() && IsBuilt() && IsSpaceProgramValid() && IsLDCSValid(); 
        }
        public bool IsStartTestPhaseValid()
        {
            return IsResearched() && IsBuilt() && IsSpaceProgramValid() && IsLDCSValid() && NTTimerExpireCoolDown.IsFinished();
        }
        public void ResetCoolDownTimer(long timeStamp)
        {
            NTTimerExpireCoolDown.ReInit(timeStamp, (long)(COOL_DOWN_TIME * 1000f));
        }
    }
}
