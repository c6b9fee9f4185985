/*
 * Runs a powered sprinkler with two timers. A fertilizer reload timer counts while the sprinkler
 * waits. IsToStartServer turns true once power is valid, that reload is done and the game hour
 * equals the chosen sprinkle hour, and a START update built here is applied through
 * NTBuildComponentSprinklerUpdate. A run timer then drives the spin animation until
 * IsToFinishServer turns true, and the FINISH update fertilizes plants in range. Timers, state and
 * hour are saved and loaded, and the hour is synced through state updates. A range visualizer per
 * component is shown or hidden from build mode, selection and a global setting, and tinted by
 * power.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentSprinkler : BuildComponentConsumer
{
    [SerializeField]
    public SprinklerControllerI SprinklerController;
    [SerializeField]
    private VisualizerSprinkler vis;

    /// <summary>
    /// Counts the reload time between sprinkle runs; it is paused during a run and is reset
    /// whenever a run starts or ends.
    /// </summary>
    public NTLoadController NTLoadControllerFertilizer = new NTLoadController();

    /// <summary>
    /// Sets up a newly placed sprinkler; the visualizer must exist before ResetMaterial, which
    /// dereferences it, and the reload timer starts active only when power is valid.
    /// </summary>
    public void InitBuildComponentSprinkler(long timeStamp)
    {
        CreateVisualizer();
        UpdateVisualizer();
        NTLoadControllerFertilizer.ReInit(timeStamp, ((ItemBuildComponentSprinkler)ItemBuildComponent).PSIBuildComponentSprinkler.LoadFerilizerTime);
        NTLoadControllerFertilizer.SetActive(timeStamp, BCM.IsPowerValid());
        SprinklerController.Init(NTTimeManager.NTTimeGame, ((ItemBuildComponentSprinkler)ItemBuildComponent).PSIBuildComponentSprinkler);
        ResetMaterial();
    }

    /// <summary>
    /// Does the same setup as a fresh sprinkler at the current game time, then overwrites both
    /// timers and the controller fields from the save; the save must be applied last or Init would
    /// put the state back to WAIT.
    /// </summary>
    public void LoadBuildComponentSprinkler(SaveBuildComponentSprinkler save)
    {
        CreateVisualizer();
        UpdateVisualizer();
        NTLoadControllerFertilizer.ReInit(NTTimeManager.NTTimeGame, ((ItemBuildComponentSprinkler)ItemBuildComponent).PSIBuildComponentSprinkler.LoadFerilizerTime);
        NTLoadControllerFertilizer.SetActive(NTTimeManager.NTTimeGame, BCM.IsPowerValid());
        SprinklerController.Init(NTTimeManager.NTTimeGame, ((ItemBuildComponentSprinkler)ItemBuildComponent).PSIBuildComponentSprinkler);
        ResetMaterial();

        NTLoadControllerFertilizer.Load(save.NTLoadControllerFertilizer);
        SprinklerController.Load(save.SaveSprinklerController);
    }

    /// <summary>
    /// Packs both timers and the controller fields in the shape LoadBuildComponentSprinkler reads
    /// back.
    /// </summary>
    public SaveBuildComponentSprinkler SaveBuildComponentSprinkler()
    {

        SaveBuildComponentSprinkler save = new SaveBuildComponentSprinkler()
        {
            NTLoadControllerFertilizer = NTLoadControllerFertilizer.Save(),
            SaveSprinklerController = SprinklerController.Save()
        };
        return save;
    }

    /// <summary>
    /// Each frame only the rotator is animated; starting and finishing are decided by the checks
    /// below.
    /// </summary>
    public void Update()
    {
        SprinklerController.Update();
    }

    /// <summary>
    /// All three must hold: power is valid, the reload has finished, and the controller is in WAIT
    /// during the hour equal to SprinkleDayTime. For example, with SprinkleDayTime 6, a sprinkler
    /// that finished reloading at 4:30 waits until hour 6.
    /// </summary>
    public bool IsToStartServer()
    {

        if (BCM.IsPowerValid() && NTLoadControllerFertilizer.IsFinished(NTTimeManager.NTTimeGame) && SprinklerController.IsStartAllowed())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Power is not checked here; the run timer is paused while unpowered, so it cannot finish
    /// then.
    /// </summary>
    public bool IsToFinishServer()
    {
        if (SprinklerController.NTLoadControllerSprinkler.IsFinished(NTTimeManager.NTTimeGame))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Carries only the component ID and the type; each receiver applies it against its own state.
    /// </summary>
    public NTS_BuildComponentSprinklerUpdate NTCreateBuildComponentSprinklerUpdateStartServer()
    {
        NTS_BuildComponentSprinklerUpdate nts = new NTS_BuildComponentSprinklerUpdate()
        {
            NTIdentityIDBuildComponent = NTIdentity.ID,
            Type = (byte)UPDATE_TYPE.START
        };
        return nts;
    }

    public NTS_BuildComponentSprinklerUpdate NTCreateBuildComponentSprinklerUpdateFinishServer()
    {
        NTS_BuildComponentSprinklerUpdate nts = new NTS_BuildComponentSprinklerUpdate()
        {
            NTIdentityIDBuildComponent = NTIdentity.ID,
            Type = (byte)UPDATE_TYPE.FINISH
        };
        return nts;
    }

    public void NTBuildComponentSprinklerUpdate(NTS_BuildComponentSprinklerUpdate nts, long timeStamp)
    {
        UPDATE_TYPE t = (UPDATE_TYPE)nts.Type;
        Log.Writeln("Sprinkler Update: " + t.ToString());
        // START: the reload restarts from zero but stays paused during the run, the run timer
        // restarts and counts, and the component is marked in use.
        if (t == UPDATE_TYPE.START)
        {

            SprinklerController.State = SprinklerControllerI.STATE.RUNNING;
            NTLoadControllerFertilizer.Reset(timeStamp);
            NTLoadControllerFertilizer.SetActive(timeStamp, false);
            SprinklerController.NTLoadControllerSprinkler.Reset(timeStamp);
            SprinklerController.NTLoadControllerSprinkler.SetActive(timeStamp, true);

            BCM.TrySetIsInUseComponent(true, timeStamp);

        }
        else if (t == UPDATE_TYPE.FINISH)
        {

            // FINISH: the run timer is reset and paused, the reload restarts and counts, the
            // in-use mark is cleared, and only then are plants in range fertilized.
            SprinklerController.State = SprinklerControllerI.STATE.WAIT;
            NTLoadControllerFertilizer.Reset(timeStamp);
            NTLoadControllerFertilizer.SetActive(timeStamp, true);
            SprinklerController.NTLoadControllerSprinkler.Reset(timeStamp);
            SprinklerController.NTLoadControllerSprinkler.SetActive(timeStamp, false);

            BCM.TrySetIsInUseComponent(false, timeStamp);

            MakeSprinkleFinishAction(timeStamp);
        }
    }

    /// <summary>
    /// Gathers the blocks within SprinklePlantRange around the bottom block under the sprinkler;
    /// for each block holding a plant it applies the grow-time reduction and asks the plant info
    /// panel to re-init, and blocks without a plant are skipped.
    /// </summary>
    void MakeSprinkleFinishAction(long timeStamp)
    {
        List<TerrainBlock> tbs = TF.GetTerrainBlocksInYRadius(TF.TerrainBlockBottomBlock(TerrainBlock), ((ItemBuildComponentSprinkler)ItemBuildComponent).PSIBuildComponentSprinkler.SprinklePlantRange);

        foreach (TerrainBlock t in tbs)
        {
            TerrainPlant plant = t.TerrainChunk3Y.GetTerrainPlantAtTerrainBlock(t);
            if (plant == null)
            {
                continue;
            }
            // The configured reduction is scaled by 1000 before the call, so 1.5 becomes 1500.
            plant.NTTryFerilizePlant(timeStamp, (long)(((ItemBuildComponentSprinkler)ItemBuildComponent).PSIBuildComponentSprinkler.SprinklePlantGrowTimeReduce*1000));
            UIPlantInfoPanelScript.TryReInitPlant(plant);
        }
    }

    /// <summary>
    /// A power change pauses or resumes whichever timer is current: the reload while waiting, or
    /// the run timer together with the in-use mark while running; the visualizer tint is refreshed
    /// either way.
    /// </summary>
    public override void OnBCMPowerChangeAction(long timeStamp)
    {
        base.OnBCMPowerChangeAction(timeStamp);
        if (SprinklerController.State != SprinklerControllerI.STATE.RUNNING)
        {
            NTLoadControllerFertilizer.SetActive(timeStamp, BCM.IsPowerValid());
        }
        if (SprinklerController.State == SprinklerControllerI.STATE.RUNNING)
        {
            SprinklerController.NTLoadControllerSprinkler.SetActive(timeStamp, BCM.IsPowerValid());
            BCM.TrySetIsInUseComponent(BCM.IsPowerValid(), timeStamp);
        }

        ResetMaterial();
    }

    void RecheckSprinkler()
    {
    }

    /// <summary>
    /// Creates the visualizer once; later calls return early, so Init and Load can both call it. It
    /// is placed at the sprinkle point with the configured range and height, ends up hidden, and
    /// gets the owner's normal material.
    /// </summary>
    void CreateVisualizer()
    {
        if (vis != null)
        {
            return;
        }
        vis = BuildWeatherManager.CreateVizualizerSprinkler();
        ItemBuildComponentSprinkler ibcs = (ItemBuildComponentSprinkler)ItemBuildComponent;
        Vector3 pos = BuildingManager.GetPointOfBuildComponent(this, ibcs.PSIBuildComponentSprinkler.SprinklePoint);
        vis.ReInit(pos, ibcs.PSIBuildComponentSprinkler.VisRange, ibcs.PSIBuildComponentSprinkler.VisHeight);
        vis.SetVisible(true);
        vis.SetVisible(false);
        vis.SetMaterialNormal(AIPlayerManager.GetAIPlayer(NTIdentity.OwnerID));


    }

    /// <summary>
    /// Needs vis to exist; Init and Load call CreateVisualizer before this. An unpowered sprinkler
    /// gets the owner's invalid material.
    /// </summary>
    public void ResetMaterial()
    {
        if (BCM.IsPowerValid())
        {
            vis.SetMaterialNormal(AIPlayerManager.GetAIPlayer(NTIdentity.OwnerID));
        }
        else
        {
            vis.SetMaterialInvalid(AIPlayerManager.GetAIPlayer(NTIdentity.OwnerID));
        }
    }

    public override void DestroyBuildComponent(long timeStamp)
    {
        base.DestroyBuildComponent(timeStamp);
        // Releases the visualizer through BuildWeatherManager, which also created it.
        BuildWeatherManager.DestroyVizualizerSprinkler(vis);
    }

    /// <summary>
    /// Re-evaluates visibility for every placed sprinkler and every pre-sprinkler tracked by the
    /// building manager.
    /// </summary>
    public static void UpdateAllVizualizers()
    {
        foreach (BuildComponentSprinkler sprinkle in MainManager.BuildingManager.BuildComponentsSprinkler)
        {
            sprinkle.UpdateVisualizer();
        }
        foreach (BuildComponentPreSprinkler preSprinkle in MainManager.BuildingManager.BuildPreManager.BuildComponentsPreSprinkler)
        {
            preSprinkle.UpdateVisualizer();
        }
    }

    /// <summary>
    /// Branch order decides visibility: sprinkler build mode shows every range even with the
    /// setting NONE; otherwise NONE hides all; the selected sprinkler always shows; with ALL, any
    /// selected sprinkler or pre-sprinkler shows all ranges; everything else stays hidden.
    /// </summary>
    void UpdateVisualizer()
    {
        // Skipped until the visualizer exists and a main player is present.
        if (vis == null || MainManager.MainPlayer == null)
        {
            return;
        }
        if (MainManager.MainPlayer.PlayerBuildController.IsBuildSprinkler())
        {
            vis.SetVisible(true);
        }
        else if (Settings.SPRINKLER_VISS == Settings.SPRINKLER_VIS.NONE)
        {
            vis.SetVisible(false);
        }
        else if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentSprinkler == this)
        {
            vis.SetVisible(true);
        }
        else if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPreSprinkler != null
            && Settings.SPRINKLER_VISS == Settings.SPRINKLER_VIS.ALL)
        {
            vis.SetVisible(true);
        }
        else if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentSprinkler != null
            && Settings.SPRINKLER_VISS == Settings.SPRINKLER_VIS.ALL)
        {
            vis.SetVisible(true);
        }
        else
        {
            vis.SetVisible(false);
        }
    }

    /// <summary>
    /// Shifts the hour by value and wraps it into 0..23: 23 + 1 gives 24, which becomes 0, and 0 -
    /// 1 gives -1, which becomes 23. The new hour is then queued for network sync.
    /// </summary>
    public void SetSprinkleDayTime(int value)
    {
        SprinklerController.SprinkleDayTime += value;
        if (SprinklerController.SprinkleDayTime < 0)
        {
            SprinklerController.SprinkleDayTime = 23;
        }
        if (SprinklerController.SprinkleDayTime >= 24)
        {
            SprinklerController.SprinkleDayTime = 0;
        }
        SprinklerController.SprinkleDayTime %= 24;
        NTStateUpateClient();
    }

    /// <summary>
    /// Queues the hour as a state update keyed by this component's ID, then asks the player build
    /// component controller to re-init for this component.
    /// </summary>
    void NTStateUpateClient()
    {
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildComponentSprinkler.AddStateUpdate(NTIdentity.ID,new NTS_StateUpdateBuildComponentSprinkler()
        {
            NTIdentityIDBuildComponent = NTIdentity.ID,
            SprinkleTime = SprinklerController.SprinkleDayTime
        });
        PlayerBuildComponentController.TryReInitBuildComponent(this);
    }
    /// <summary>
    /// Applies an hour received from the network without queuing it again.
    /// </summary>
    public void NTStateUpdateFromNTS(NTS_StateUpdateBuildComponentSprinkler nts)
    {
        SprinklerController.SprinkleDayTime = nts.SprinkleTime;
        PlayerBuildComponentController.TryReInitBuildComponent(this);
    }
    /// <summary>
    /// Holds the run state, the run timer and the chosen hour, and turns the run timer's progress
    /// into the Y rotation of the rotator transform.
    /// </summary>
    [System.Serializable]
    public class SprinklerControllerI
    {
        [SerializeField]
        public Transform TransformRotatorY;
        [SerializeField]
        public Transform TransformRotatorX;
        /// <summary>
        /// Number of full turns per run; Init replaces the inspector value with SprinklerRounds.
        /// </summary>
        [SerializeField]
        public int Rounds = 3;

        public STATE State;
        public long TimeStampStart;

        public float CurrentYRotation;



        public NTLoadController NTLoadControllerSprinkler = new NTLoadController();

        /// <summary>
        /// Hour of day, 0..23, compared with NTTimeManager.GetHour() to allow a start.
        /// </summary>
        public int SprinkleDayTime;

        public enum STATE
        {
            WAIT = 0,
            RUNNING = 1,
        }


        /// <summary>
        /// Leaves the controller in WAIT, with the run timer re-initialized to LoadSprinklerTime.
        /// </summary>
        public void Init(long timeStamp, PSIBuildComponentSprinkler psi)
        {
            Rounds = psi.SprinklerRounds;
            NTLoadControllerSprinkler.ReInit(timeStamp, psi.LoadSprinklerTime);
            SprinkleDayTime = psi.SprinkleDayTime;
            State = STATE.WAIT;
        }

        public void Load(SaveBuildComponentSprinkler.SaveSprinklerControllerI save)
        {
            Rounds = save.Rounds;
            State = (SprinklerControllerI.STATE)save.State;
            TimeStampStart = save.TimeStampStart;
            CurrentYRotation = save.CurrentYRotation;
            SprinkleDayTime = save.SprinkleDayTime;

            NTLoadControllerSprinkler.Load(save.NTLoadControllerSprinkler);
        }
        public SaveBuildComponentSprinkler.SaveSprinklerControllerI Save()
        {
            SaveBuildComponentSprinkler.SaveSprinklerControllerI save = new SaveBuildComponentSprinkler.SaveSprinklerControllerI()
            {
                Rounds = Rounds,
                State = (byte)State,
                TimeStampStart = TimeStampStart,
                CurrentYRotation = CurrentYRotation,
                SprinkleDayTime = SprinkleDayTime,
                NTLoadControllerSprinkler = NTLoadControllerSprinkler.Save()
            };
            return save;
        }

        /// <summary>
        /// While waiting, the rotator rests at 0. While running, progress 0..1 is multiplied by
        /// Rounds and only the fraction is kept: with 3 rounds and progress 0.5, the value 1.5
        /// becomes 0.5, which is 180 degrees.
        /// </summary>
        public void Update()
        {
            if (State == STATE.WAIT)
            {
                CurrentYRotation = 0f;
            }

            if (State == STATE.RUNNING)
            {
                float progress = NTLoadControllerSprinkler.GetCurrentProgressFactor01(NTTimeManager.NTTimeGame);
                float progressPerRound = progress * Rounds;
                progressPerRound %= 1;
                CurrentYRotation = progressPerRound * 360;
                CurrentYRotation %= 360;

            }
            TransformRotatorY.localRotation = Quaternion.Euler(new Vector3(0, CurrentYRotation, 0));
        }

        /// <summary>
        /// True only in WAIT and only during the matching hour.
        /// </summary>
        public bool IsStartAllowed()
        {
            if (State != STATE.WAIT)
            {
                return false;
            }
            if (SprinkleDayTime == NTTimeManager.GetHour())
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Sent as a byte in the update message and cast back on receipt.
    /// </summary>
    public enum UPDATE_TYPE
    {
        START = 0,
        FINISH = 1,
    }


    /// <summary>
    /// Init appends one SprinkleInfo per block in the Y radius of the start block; it does not
    /// clear the list first.
    /// </summary>
    [System.Serializable]
    public class SprinklerMapI
    {
        public List<SprinkleInfo> SprinkleInfos = new List<SprinkleInfo>();
        public void Init(TerrainBlock terrainBlockStart, int range)
        {
            List<TerrainBlock> tbs = TF.GetTerrainBlocksInYRadius(terrainBlockStart, range);
            foreach (TerrainBlock tb in tbs)
            {
                SprinkleInfo si = new SprinkleInfo()
                {
                    TerrainBlock = tb,
                };
                SprinkleInfos.Add(si);
            }
        }

        public class SprinkleInfo
        {
            public TerrainBlock TerrainBlock;

        }
    }
}
