/*
 * Tracks every placed power cable and groups cables that touch into power systems, then each frame
 * balances generation, consumption and battery charge per group and sends power state changes over
 * the network. Cables are stored in a static dictionary keyed by terrain block and direction.
 * Adding or removing a cable merges or splits systems by scanning up to six neighbouring cable
 * slots into the shared STBPCD list. Power switches and MP connectors turn one cable into a
 * one-cable connector system that joins neighbouring systems through link lists, and a switch that
 * is off stops a recalculation from crossing it. UpdateBuildPowerManager runs solar generator
 * updates, then the power recalculation, then the server battery sync; the class also checks cable
 * placement requests, toggles the cable highlight layer and owns the connector marker objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildPowerManager : MonoBehaviour
{
    /// <summary>
    /// Both operands are made float before dividing; plain integer 1 / 60 would give 0, while this
    /// gives about 0.0167.
    /// </summary>
    public const float BATTERY_MULTIPLIER_LOAD = (float)1 / 60;
    public const float BATTERY_MULTIPLIER_CONSUME = (float)1 / 60;

    /// <summary>
    /// Prefab and icon used to build the power cable item definition in LoadItem.
    /// </summary>
    [SerializeField]
    private GameObject prefabPowerCableBC;
    [SerializeField]
    private GameObject prefabPowerCableBCPre;
    [SerializeField]
    private Sprite iconPowerCableBCPre;

    [SerializeField]
    public GameObject PrefabPowerConector = null;
    [SerializeField]
    public Material MaterialPowerConnector = null;
    [SerializeField]
    public Material MaterialPowerCableH = null;
    [SerializeField]
    public GameObject PrefabPowerConectorSwitch = null;

    /// <summary>
    /// Global flag for whether the highlight layer is shown; SetHighLighted writes it together with
    /// the camera culling masks.
    /// </summary>
    public static bool IS_BUILDPOWER_SYSTEM_HIGHLIGHTED = false;

    /// <summary>
    /// Item definition created by LoadItem and kept for code that needs the power cable item.
    /// </summary>
    public static ItemBuildComponent ItemBuildComponentPowerCable;
    /// <summary>
    /// Every placed cable, keyed by BMF.GetPCKey(terrain block, direction), so one block can hold
    /// one cable per direction. It is static and therefore shared by all instances; AddConnector
    /// removes and re-adds an entry while keeping the same data object.
    /// </summary>
    public static Dictionary<string, TerrainBlockPowerCableData> TerrainBlockPowerCableDatas = new Dictionary<string, TerrainBlockPowerCableData>();
    /// <summary>
    /// Scratch list of six neighbour slots filled by
    /// GetRightTerrainBlockPowerCableDataInDirectionMPConnector. Slots 0 to 3 come from the
    /// direction lookup and slots 4 and 5 from the wall-up lookup. Every caller clears it and reads
    /// it right away, so its contents are only valid until the next neighbour lookup.
    /// </summary>
    public static List<TerrainBlockPowerCableData> STBPCD = new List<TerrainBlockPowerCableData>(6);

    /// <summary>
    /// Pooled power systems keyed by their ID; CreateBuildPowerSystem takes from the pool and
    /// RemoveBuildPowerSystem returns to it.
    /// </summary>
    private TPool<BuildPowerSystem> BuildPowerSystemsPool = new TPool<BuildPowerSystem>(1, 1);
    public Dictionary<int, BuildPowerSystem> BuildPowerSystems = new Dictionary<int, BuildPowerSystem>();
    /// <summary>
    /// Per-group totals rebuilt by every RecalculateAllPowerSystems call. The previous instances go
    /// back to the pool at the start of the next call, so a system's BuildPowerSystemInfo reference
    /// is only meaningful until that next recalculation.
    /// </summary>
    private TPool<BuildPowerSystemInfo> BuildPowerSystemInfosPool = new TPool<BuildPowerSystemInfo>(1, 1);
    public List<BuildPowerSystemInfo> BuildPowerSystemInfos = new List<BuildPowerSystemInfo>();

    /// <summary>
    /// Work list for the breadth-first walks over linked systems. It grows while it is being
    /// iterated, and each walk clears it before use.
    /// </summary>
    private List<BuildPowerSystem> buildPowerSystemsToUpdate = new List<BuildPowerSystem>();
    /// <summary>
    /// Systems whose power state changed in the current pass; it becomes the payload of the state
    /// change message.
    /// </summary>
    private List<BuildPowerSystem> buildPowerSystemsToChanged = new List<BuildPowerSystem>();

    /// <summary>
    /// Next ID handed out by CreateBuildPowerSystem. IDs are not reused until ReInitManager or
    /// DestroyAll set this back to zero.
    /// </summary>
    public static int BUILDPOWERSYSTEM_ID = 0;

    /// <summary>
    /// Round-robin state for UpdateGenerators: accumulated time not yet spent on updates, and the
    /// next generator index to update.
    /// </summary>
    private float lastDelta = 0;
    private int lastIndex = 0;
    /// <summary>
    /// Game time stamped on the last battery sync message and on every battery it included.
    /// </summary>
    private long lastNTTimeStampBatteryUpdate;
    /// <summary>
    /// Upper bound on how many batteries one sync message carries; the rest wait for a later cycle.
    /// </summary>
    private const int MAX_BATTERIES_PER_UPDATE = 15;
    /// <summary>
    /// Cooldown that paces the battery sync messages sent by the server.
    /// </summary>
    private SyncTimerCoolDown syncTimerCDBatteryUpdate = new SyncTimerCoolDown(15);
    /// <summary>
    /// Reused buffer of batteries whose charge changed since they were last sent.
    /// </summary>
    private List<BCMPowerBatteryController> bcmBatteryStatusControllerUpdate = new List<BCMPowerBatteryController>();

    #region LOAD
    /// <summary>
    /// Builds the power cable item definition from the serialized prefabs and icon, plus a title
    /// and description from the language tables. It then registers the item in the item database
    /// and keeps it in ItemBuildComponentPowerCable. The IDs and numbers below are data passed into
    /// the item system as they stand.
    /// </summary>
    public void LoadItem()
    {
        ItemBuildComponentPowerCable itempowercable = new ItemBuildComponentPowerCable();
        itempowercable.PSIItem = new PSIItem()
        {
            ID = 29950,
            Title = LanguageManager.GetEntry("item_powercable00_title"),
            Description = LanguageManager.GetEntry("item_powercable00_desc"),
            ItemSprite = iconPowerCableBCPre
        };
        itempowercable.PSIBuildGeneral = new PSIBuildGeneral()
        {
            PrefabBuildComponentPre = prefabPowerCableBCPre,
            PrefabBuildComponent = prefabPowerCableBC,
            OffSet = new Vector3(0.5f, 0.5f, 0.5f),
            BuildTypeSection = BuildingManager.BUILD_TYPE_SECTION.POWER,
            BuildTypePowerSection = BuildingManager.BUILD_TYPE_POWER_SECTION.CABLE
        };
        itempowercable.PSISortInfo = new PSISortInfo()
        {
            SortPriorityMenuBuild = 200,
            SortBuildMenu = 200
        };
        itempowercable.PSIBuildInfo = new PSIBuildInfo();
        itempowercable.PSIBuildInfo.RequiredItemUnits.Add(new PSIItemUnit()
        {
            IDItem = 1150,
            Count = 1
        });
        itempowercable.PSIBuildFailInfo = new PSIBuildFailInfo()
        {
            MaxSkillLevel = 5,
            DownFactor = 0.02f,
            MinChanceOfFail = 0,
            MaxChanceOfFail = 0.8f
        };

        ItemDataBase.LoadItemInDataBase(itempowercable);
        ItemBuildComponentPowerCable = itempowercable;
    }
    #endregion

    /// <summary>
    /// Turns the highlight off and gives STBPCD its six slots. This must run before any neighbour
    /// lookup, because those lookups write indices 0 to 5 directly.
    /// </summary>
    public void Init()
    {
        SetHighLighted(false);
        for (int i = 0; i < 6; i++)
        {
            STBPCD.Add(null);
        }
    }

    /// <summary>
    /// Resets the battery sync time stamp to the current game time and restarts system IDs at zero.
    /// </summary>
    public void ReInitManager()
    {
        lastNTTimeStampBatteryUpdate = NTTimeManager.NTTimeGame;
        BUILDPOWERSYSTEM_ID = 0;
    }

    /// <summary>
    /// Nulls all six neighbour slots so that results from a previous lookup cannot be mistaken for
    /// neighbours of the next cable.
    /// </summary>
    private static void ClearSTB()
    {
        for (int i = 0; i < 6; i++)
        {
            STBPCD[i] = null;
        }
    }

    /// <summary>
    /// Tears everything down in stages and yields between stages so the work is spread over several
    /// frames. The order is cable objects and cable data first, then systems (each destroys its own
    /// content and goes back to the pool), then info objects, then the connector markers, and
    /// finally the ID counter.
    /// </summary>
    public System.Collections.IEnumerator DestroyAll()
    {
        // Drops the neighbour slots first, so none of them still points at cable data that is
        // about to be destroyed.
        ClearSTB();

        foreach (KeyValuePair<string, TerrainBlockPowerCableData> entry in TerrainBlockPowerCableDatas)
        {
            DestroyImmediate(entry.Value.BuildComponentPowerCable.gameObject);
        }
        TerrainBlockPowerCableDatas.Clear();
        yield return null;

        foreach (KeyValuePair<int, BuildPowerSystem> entry in BuildPowerSystems)
        {
            entry.Value.DestroyAll();
            BuildPowerSystemsPool.GiveBackT(entry.Value);
        }
        BuildPowerSystems.Clear();
        yield return null;

        foreach (BuildPowerSystemInfo buildPowerSystemInfo in BuildPowerSystemInfos)
        {
            BuildPowerSystemInfosPool.GiveBackT(buildPowerSystemInfo);
        }
        BuildPowerSystemInfos.Clear();
        yield return null;

        DestroyAllVizualizers();

        BUILDPOWERSYSTEM_ID = 0;

        yield return null;
    }

    /// <summary>
    /// Asks every placed cable to restore its normal transparency.
    /// </summary>
    public void ResetTranparency()
    {
        foreach (KeyValuePair<string, TerrainBlockPowerCableData> entry in TerrainBlockPowerCableDatas)
        {
            entry.Value.BuildComponentPowerCable.ResetTransparency();
        }
    }

    /// <summary>
    /// Frame entry point. The order matters: solar output is refreshed first so the recalculation
    /// balances current values, and the battery sync then reports charge changes made by that
    /// recalculation.
    /// </summary>
    public void UpdateBuildPowerManager()
    {
        UpdateGenerators();
        RecalculateAllPowerSystems();
        UpdateBatteriesServer();
    }

    #region GENERATORS
    #region UPDATE
    /// <summary>
    /// Updates solar generators round-robin, so each one is refreshed about once per second instead
    /// of every frame. The time since the last update, multiplied by the generator count, gives how
    /// many to update now. Example with 10 generators and 0.05 s frames: the first frame gives
    /// (int)0.5 = 0 updates, and the second gives (int)1.0 = 1 update of the generator at
    /// lastIndex, after which lastDelta drops back to 0.
    /// </summary>
    private void UpdateGenerators()
    {
        if (MainManager.BuildingManager.BuildComponentsSolarGenerator.Count == 0)
            return;

        int total = MainManager.BuildingManager.BuildComponentsSolarGenerator.Count;
        lastDelta += Time.deltaTime;
        // Capped at total so a long frame updates each generator at most once rather than looping
        // over the list again.
        int countToUpdate = (int)Mathf.Min(lastDelta * total, total);

        for (int i = lastIndex; i < lastIndex + countToUpdate; i++)
        {
            // The modulo wraps the index, so a run that starts near the end of the list carries on
            // from the start.
            int id = i % total;
            MainManager.BuildingManager.BuildComponentsSolarGenerator[id].UpdateBCMSolorPanels();
        }

        lastIndex += countToUpdate;
        lastIndex %= total;

        // Only the time actually spent on updates is subtracted. The fractional leftover carries
        // into the next frame, so no time is lost to the integer truncation above.
        lastDelta -= (float)countToUpdate / total;
    }
    #endregion


    #region BATTERIES
    /// <summary>
    /// Server only. When the cooldown elapses, it collects batteries whose charge differs from the
    /// last value sent, sends the ones that waited longest first, and sends at most
    /// MAX_BATTERIES_PER_UPDATE per message. Batteries that are sent get the new time stamp, so
    /// batteries that were left out sort ahead of them in the next cycle.
    /// </summary>
    private void UpdateBatteriesServer()
    {
        if (!NTSettings.IsServer())
            return;

        if (MainManager.BuildingManager.BCMPowerBatteryControllers.Count == 0)
        {
            // With no batteries the cooldown is set to its minimum, presumably so the first
            // battery placed later is not held back by an old countdown.
            syncTimerCDBatteryUpdate.SetMin();
            return;
        }

        syncTimerCDBatteryUpdate.UpdateAsync();

        if (syncTimerCDBatteryUpdate.CheckWithReset())
        {
            lastNTTimeStampBatteryUpdate = NTTimeManager.NTTimeGame;
            bcmBatteryStatusControllerUpdate.Clear();

            foreach (BCMPowerBatteryController bcmPowerBatteryController in MainManager.BuildingManager.BCMPowerBatteryControllers)
            {
                // Batteries are only included if their charge changed; a battery already synced at
                // its current value costs nothing.
                if (bcmPowerBatteryController.LastUpdateUnits != bcmPowerBatteryController.CurrentPowerUnits)
                {
                    bcmBatteryStatusControllerUpdate.Add(bcmPowerBatteryController);
                }
            }

            // Ascending order of last send time. Example: stamps 40, 10 and 25 sort to 10, 25, 40,
            // so the battery silent since 10 goes first.
            bcmBatteryStatusControllerUpdate.Sort((BCMPowerBatteryController x, BCMPowerBatteryController y) =>
            {
                return x.TimeStampUpdate.CompareTo(y.TimeStampUpdate);
            });

            if (bcmBatteryStatusControllerUpdate.Count == 0)
                return;

            // Array length is the smaller of the pending count and 15. Example: 20 changed
            // batteries give 15 entries now and leave 5 for a later cycle.
            NTS_PowerSystemBatteriesUpdate nts_PowerSystemBatteryUpdates = new NTS_PowerSystemBatteriesUpdate()
            {
                TimeStamp = lastNTTimeStampBatteryUpdate,
                NTS_PowerSystemBatteryUpdates = new NTS_PowerSystemBatteryUpdate[bcmBatteryStatusControllerUpdate.Count > MAX_BATTERIES_PER_UPDATE ? MAX_BATTERIES_PER_UPDATE : bcmBatteryStatusControllerUpdate.Count]
            };

            for (int i = 0; i < nts_PowerSystemBatteryUpdates.NTS_PowerSystemBatteryUpdates.Length; i++)
            {
                BCMPowerBatteryController currentController = bcmBatteryStatusControllerUpdate[i];
                float rU = currentController.CurrentPowerUnits;

                // Recording the sent value and stamp here removes the battery from the next cycle
                // unless its charge changes again, and moves it behind any battery that was
                // skipped.
                currentController.TimeStampUpdate = lastNTTimeStampBatteryUpdate;
                currentController.LastUpdateUnits = rU;

                nts_PowerSystemBatteryUpdates.NTS_PowerSystemBatteryUpdates[i] = new NTS_PowerSystemBatteryUpdate()
                {
                    NTIdentityIDBuildComponent = currentController.BCM.buildComponent.NTIdentity.ID,
                    CurrentPowerUnits = rU
                };
            }

            MainManager.NetworkMainManager.NetworkPowerSystemManager.SendNTMS_PowerSystemBatteriesUpdate(nts_PowerSystemBatteryUpdates);
        }
    }

    /// <summary>
    /// Client side of the battery sync. Each entry is resolved by network identity, and entries
    /// whose object is missing or is not a battery are ignored.
    /// </summary>
    public void UpdateBatteriesFromNTSClient(NTS_PowerSystemBatteriesUpdate nts)
    {
        for (int i = 0; i < nts.NTS_PowerSystemBatteryUpdates.Length; i++)
        {
            BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTS_PowerSystemBatteryUpdates[i].NTIdentityIDBuildComponent);

            if (buildComponent != null && buildComponent.BCM.BCMPowerBatteryController != null)
            {
                buildComponent.BCM.BCMPowerBatteryController.SetCurrentPowerUnitsClientUpdate(nts.NTS_PowerSystemBatteryUpdates[i].CurrentPowerUnits);
            }
        }
    }
    #endregion
    #endregion

    #region RECALCULATE
    /// <summary>
    /// Rebuilds every connected group of systems and balances power in each group. Each
    /// non-connector system not yet visited starts a breadth-first walk across linked systems whose
    /// switch is on. Totals from every visited system are summed into one pooled info object,
    /// surplus charges batteries and deficit drains them, and each system then gets its power
    /// state. On the server, changed states are sent to clients and the NPC job controller is run.
    /// </summary>
    private void RecalculateAllPowerSystems()
    {
        NpcJobFinishController njfc = NpcJobManager.NpcJobFinishControllerServer;
        // The NPC job controller is cleared before the pass, and ExectueJobUpdate runs it once the
        // new power states are known.
        njfc.Clear();

        foreach (BuildPowerSystemInfo b in BuildPowerSystemInfos)
        {
            BuildPowerSystemInfosPool.GiveBackT(b);
        }

        BuildPowerSystemInfos.Clear();
        buildPowerSystemsToChanged.Clear();

        foreach (KeyValuePair<int, BuildPowerSystem> entry in BuildPowerSystems)
        {
            BuildPowerSystem current = entry.Value;

            // Connector systems never start a walk; they are only reached through links from a
            // normal system, and only while their switch is on.
            if (current.IsMarkedSearch || current.IsConnector)
                continue;

            current.BuildPowerSystemInfo = null;
            buildPowerSystemsToUpdate.Clear();
            current.IsMarkedSearch = true;
            buildPowerSystemsToUpdate.Add(current);

            BuildPowerSystemInfo buildPowerSystemInfo = BuildPowerSystemInfosPool.GetT();
            BuildPowerSystemInfos.Add(buildPowerSystemInfo);

            // Count is read on every loop pass because systems are appended while the loop runs.
            // This makes the list serve as the breadth-first queue.
            for (int i = 0; i < buildPowerSystemsToUpdate.Count; i++)
            {
                BuildPowerSystem b = buildPowerSystemsToUpdate[i];
                b.BuildPowerSystemInfo = buildPowerSystemInfo;
                // UpdateStats and GetCurrentTotalValues add into the info fields by reference, so
                // the info object must start at zero. After the walk it holds the sums for the
                // whole connected group.
                b.UpdateStats(ref buildPowerSystemInfo.TotalBuildComponentsCount, ref buildPowerSystemInfo.TotalGeneratorPowerUnitsMax);
                b.GetCurrentTotalValues(ref buildPowerSystemInfo.TotalGeneratorPowerUnits, ref buildPowerSystemInfo.TotalConsumerPowerUnits, 
                    ref buildPowerSystemInfo.TotalStoragePowerUnits, ref buildPowerSystemInfo.TotalStoragePowerUnitsMax,
                    ref buildPowerSystemInfo.TotalStoragesNotEmpty, ref buildPowerSystemInfo.TotalStoragesNotMaxLoaded);
                foreach (BuildPowerSystem bps in b.LinkedConnectorBuildPowerSystems)
                {
                    if (!bps.IsSwitchOn)
                        continue;

                    // Marking a system before it is queued keeps it from being added twice when
                    // two systems in the group link to it.
                    if (!bps.IsMarkedSearch && bps.IsSwitchOn)
                    {
                        bps.IsMarkedSearch = true;
                        buildPowerSystemsToUpdate.Add(bps);
                    }
                }
            }

            // Net production for the whole group. Example: generators 10 and consumers 14 give -4.
            float diffPower = buildPowerSystemInfo.TotalGeneratorPowerUnits - buildPowerSystemInfo.TotalConsumerPowerUnits;

            bool isHaveNotPower = false;
            // The group has no power only if production does not exceed demand and no battery has
            // charge left. Exactly zero with no battery charge also counts as no power.
            if (diffPower <= 0 && buildPowerSystemInfo.TotalStoragesNotEmpty == 0)
            {
                isHaveNotPower = true;
            }
            
            foreach (BuildPowerSystem b in buildPowerSystemsToUpdate)
            {
                // A deficit is split evenly over non-empty batteries. Example: -4 over 2 batteries
                // gives -2 each. A surplus is split over batteries that are not full, and the same
                // share is passed to every system in the group.
                if (diffPower < 0 && buildPowerSystemInfo.TotalStoragesNotEmpty != 0)
                {
                    b.UpdateStoragesConsume(diffPower / buildPowerSystemInfo.TotalStoragesNotEmpty);
                }
                else if (diffPower > 0 && buildPowerSystemInfo.TotalStoragesNotMaxLoaded != 0)
                {
                    b.UpdateStoragesLoad(diffPower / buildPowerSystemInfo.TotalStoragesNotMaxLoaded);
                }

                // TrySetPowerServer reports whether the state changed, so only real changes go
                // into the network message.
                if (b.TrySetPowerServer(NTTimeManager.NTTimeGame, isHaveNotPower))
                {
                    buildPowerSystemsToChanged.Add(b);
                }
            }
        }

        // Every search mark is cleared again, because the next walk relies on all marks starting
        // false.
        foreach (KeyValuePair<int, BuildPowerSystem> entry in BuildPowerSystems)
        {
            entry.Value.IsMarkedSearch = false;
        }

        // Clients stop here. They run the same balancing locally but do not broadcast state
        // changes or run NPC jobs.
        if (!NTSettings.IsServer())
            return;

        if (buildPowerSystemsToChanged.Count != 0)
        {
            NTS_PowerSystemStateChanges nts = new NTS_PowerSystemStateChanges()
            {
                NTS_PowerSystemStateChange = new NTS_PowerSystemStateChange[buildPowerSystemsToChanged.Count],
                TimeStamp = NTTimeManager.NTTimeGame,
            };

            for (int i = 0; i < buildPowerSystemsToChanged.Count; i++)
            {
                nts.NTS_PowerSystemStateChange[i] = new NTS_PowerSystemStateChange()
                {
                    ID = buildPowerSystemsToChanged[i].ID,
                    State = buildPowerSystemsToChanged[i].IsHavePower
                };
            }

            MainManager.NetworkMainManager.NetworkPowerSystemManager.SendNTMS_PowerSystemStateChanges(nts);
        }

        ExectueJobUpdate();
    }

    public static bool CHECK_UPDATE_FOUND = false;
    public NTS_PowerSystemStateChanges NTS_POWERCHANGE;

    /// <summary>
    /// Network wrapper around RecheckPowerSystemsServer. It returns the stored change message when
    /// something changed, and the message's Null value otherwise.
    /// </summary>
    public NTS_PowerSystemStateChanges NTSRecheckPowerSystemsServer(bool sendNpcInvalid)
    {
        if (RecheckPowerSystemsServer(sendNpcInvalid))
        {
            return NTS_POWERCHANGE;
        }

        return NTS_PowerSystemStateChanges.Null();
    }

    /// <summary>
    /// Lighter recheck that only starts from systems flagged with CheckUpdate. It sums the totals
    /// over the linked group, sets power on the start system, and then pushes that state across its
    /// group through NTSetPowerSystemsStateFromNTS. It does not touch battery charge. It does
    /// nothing unless the static CHECK_UPDATE_FOUND flag is set, and it clears that flag once the
    /// scan is done.
    /// </summary>
    private bool RecheckPowerSystemsServer(bool sendNpcInvalid)
    {
        if (!CHECK_UPDATE_FOUND)
        {
            Log.Writeln("No checkUpdate found");
            return false;
        }
        buildPowerSystemsToChanged.Clear();

        foreach (KeyValuePair<int, BuildPowerSystem> entry in BuildPowerSystems)
        {
            BuildPowerSystem current = entry.Value;

            if (current.IsMarkedSearch || current.IsConnector || !current.CheckUpdate)
                continue;

            // The flag is cleared before the walk, so a system is rechecked once per time it is
            // flagged.
            current.SetCheckUpdate(false);

            Log.Writeln(current.ID + " ID found");
            buildPowerSystemsToUpdate.Clear();
            current.IsMarkedSearch = true;
            buildPowerSystemsToUpdate.Add(current);

            // Local accumulators are used in place of a pooled info object, because only the power
            // decision is needed here.
            float totalGeneratorPowerUnits = 0;
            float totalConsumerPowerUnits = 0;
            float totalStoragePowerUnits = 0;
            float totalStoragePowerUnitsMax = 0;
            int totalStoragesNotEmpty = 0;
            int totalStoragesNotMaxLoaded = 0;

            for (int i = 0; i < buildPowerSystemsToUpdate.Count; i++)
            {
                BuildPowerSystem b = buildPowerSystemsToUpdate[i];
                b.GetCurrentTotalValues(ref totalGeneratorPowerUnits, ref totalConsumerPowerUnits, 
                    ref totalStoragePowerUnits, ref totalStoragePowerUnitsMax, 
                    ref totalStoragesNotEmpty, ref totalStoragesNotMaxLoaded);
                foreach (BuildPowerSystem bps in b.LinkedConnectorBuildPowerSystems)
                {
                    if (!bps.IsSwitchOn)
                        continue;

                    if (!bps.IsMarkedSearch && bps.IsSwitchOn)
                    {
                        bps.IsMarkedSearch = true;
                        buildPowerSystemsToUpdate.Add(bps);
                    }
                }
            }

            float diffPower = totalGeneratorPowerUnits - totalConsumerPowerUnits;

            bool isHaveNotPower = false;
            if (diffPower <= 0 && totalStoragesNotEmpty == 0)
            {
                isHaveNotPower = true;
            }

            // Only the start system is set directly. Systems reached through its links are marked
            // during the walk, so they do not start their own walk, and they receive the same
            // state when the message is applied below.
            entry.Value.IsHavePower = !isHaveNotPower;
            buildPowerSystemsToChanged.Add(entry.Value);
        }

        CHECK_UPDATE_FOUND = false;

        foreach (KeyValuePair<int, BuildPowerSystem> entry in BuildPowerSystems)
        {
            entry.Value.IsMarkedSearch = false;
        }

        if (buildPowerSystemsToChanged.Count != 0)
        {
            // The message is kept in NTS_POWERCHANGE so that NTSRecheckPowerSystemsServer can
            // return it after this method reports true.
            NTS_POWERCHANGE = new NTS_PowerSystemStateChanges()
            {
                NTS_PowerSystemStateChange = new NTS_PowerSystemStateChange[buildPowerSystemsToChanged.Count]
            };
            NTS_POWERCHANGE.TimeStamp = NTTimeManager.NTTimeGame;

            for (int i = 0; i < buildPowerSystemsToChanged.Count; i++)
            {
                NTS_POWERCHANGE.NTS_PowerSystemStateChange[i] = new NTS_PowerSystemStateChange()
                {
                    ID = buildPowerSystemsToChanged[i].ID,
                    State = buildPowerSystemsToChanged[i].IsHavePower
                };
            }

            // The caller decides whether the NPC job controller is reset along with the power
            // change.
            if (sendNpcInvalid)
            {
                NpcJobFinishController njfc = NpcJobManager.NpcJobFinishControllerServer;
                njfc.Clear();
            }

            // The server applies its own message, so it follows the same path that clients use.
            NTSetPowerSystemsStateFromNTS(NTS_POWERCHANGE);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs the server NPC job controller once, after power states are final.
    /// </summary>
    public void ExectueJobUpdate()
    {
        NpcJobFinishController njfc = NpcJobManager.NpcJobFinishControllerServer;
        NpcJobManager.ExecuteNpcJobFinishController(njfc);
    }

    /// <summary>
    /// Applies each received state to its system and every system reachable from it through
    /// switched-on links, using the message time stamp.
    /// </summary>
    public void NTSetPowerSystemsStateFromNTS(NTS_PowerSystemStateChanges nts)
    {
        foreach (var v in nts.NTS_PowerSystemStateChange)
        {
            NTSetPowerSystemPower(nts.TimeStamp, v.ID, v.State);
        }
    }

    /// <summary>
    /// Breadth-first walk from the system with this ID that sets the same power state on every
    /// system reached. The ID must be present in BuildPowerSystems, because the dictionary indexer
    /// throws on a missing key.
    /// </summary>
    private void NTSetPowerSystemPower(long timeStamp, int id, bool state)
    {
        Log.Writeln("Update System! " + id);

        BuildPowerSystem bs = BuildPowerSystems[id];
        buildPowerSystemsToUpdate.Clear();
        bs.IsMarkedSearch = true;
        buildPowerSystemsToUpdate.Add(bs);

        for (int i = 0; i < buildPowerSystemsToUpdate.Count; i++)
        {
            BuildPowerSystem b = buildPowerSystemsToUpdate[i];

            b.SetPower(timeStamp, state);

            foreach (BuildPowerSystem bps in b.LinkedConnectorBuildPowerSystems)
            {
                if (!bps.IsSwitchOn)
                    continue;

                if (!bps.IsMarkedSearch && bps.IsSwitchOn)
                {
                    bps.IsMarkedSearch = true;
                    buildPowerSystemsToUpdate.Add(bps);
                }
            }
        }

        // Marks are cleared on every system, so later walks start from a clean state.
        foreach (KeyValuePair<int, BuildPowerSystem> entry in BuildPowerSystems)
        {
            entry.Value.IsMarkedSearch = false;
        }
    }
    #endregion

    /// <summary>
    /// Debug dump of each system: its counts of generators (G), consumers (C), batteries (B) and
    /// cables (~), its link count, its connector flags and the IDs it is linked to.
    /// </summary>
    public void PrintAllPowerSystems()
    {
        Log.Writeln(Log.INFO, "PowerSystems: Count " + BuildPowerSystems.Count);
        foreach(KeyValuePair<int, BuildPowerSystem> entry in BuildPowerSystems)
        {
            BuildPowerSystem b = entry.Value;
            Log.Writeln(Log.INFO, "- ID: " + b.ID + " OID: " + b.OwnerID + " G: " + b.BCMPowerGeneratorControllers.Count + " C: " + b.BCMPowerConsumerControllers.Count + " B: " + b.BCMPowerBatteryControllers.Count + " ~: " + b.TerrainBlockPowerCableDatas.Count);
            Log.Writeln(Log.INFO, " - Connections: " + b.LinkedConnectorBuildPowerSystems.Count + " Con?: " + b.IsConnector + " MP?: " + b.IsMPConnector);
            string links = string.Empty;
            foreach(BuildPowerSystem linkedSystem in b.LinkedConnectorBuildPowerSystems)
            {
                links += linkedSystem.ID + ", ";
            }
            Log.Writeln(Log.INFO, " - links: " + links);
        }
    }

    #region TERRAIN_BLOCK_POWER_CABLE_DATAS
    #region VALIDS
    /// <summary>
    /// Validates each cable of a placement request and sets IsBuildingValid to false on the first
    /// failing rule, though later rules still run and may add reasons through BIC. The rules are,
    /// in order: no built or pre-placed cable already in that slot, ownership, map border, the
    /// crossing check from CheckPowerCablePlacementAllowed, and then either the foundation rules
    /// for normal cables or the wall rule for the rest.
    /// </summary>
    public void CheckBuildPowerCableInfoTotalValids(BuildPowerCableInfoTotal buildPowerCableInfoTotal)
    {
        for (int i = 0; i < buildPowerCableInfoTotal.BuildPowerCableInfosSingle.Count; i++)
        {
            //Get data
            BuildPowerCableInfoSingle bi = buildPowerCableInfoTotal.BuildPowerCableInfosSingle[i];


            //Secondary Powercable exists
            string key = BMF.GetPCKey(bi.TerrainBlock, bi.DirectionType);
            // Rejected if the same slot already holds a built cable, a pre-placed cable exists
            // under that key, or the ownership rule in CheckBuildComponentPowerCableValid fails.
            if (TerrainBlockPowerCableDatas.ContainsKey(key) || MainManager.BuildingManager.BuildPreManager.IsContainBuildComponentsPrePowerCable(key) != null || !CheckBuildComponentPowerCableValid(bi))
            {
                bi.IsBuildingValid = false;
            }

            //Map border
            if (bi.TerrainBlock == null || TF.IsOutSideBorder(bi.TerrainBlock.TerrainBlockIndex))
            {
                BIC.Add(BIC.BUILD_INVALID_REASON.MAP_BORDER);
                bi.IsBuildingValid = false;
            }

            // The block in front of the cable's facing direction. The foundation rules below test
            // whether it is solid.
            TerrainBlock tbTop = BMF.GetTerrainBlockTopOfDirectionType(bi.TerrainBlock, bi.DirectionType);

            BuildComponentFoundation bcF = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentFoundation>(bi.TerrainBlock);
            BuildComponentPreFoundation bcpreF = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentPreFoundation>(bi.TerrainBlock);

            if (!CheckPowerCablePlacementAllowed(bi.TerrainBlock, bi.DirectionType))
            {
                BIC.Add(BIC.BUILD_INVALID_REASON.CONNECTION_INVALID);
                bi.IsBuildingValid = false;
            }

            //Foundation Block
            if (tbTop != null && bi.Type == BuildComponentPowerCable.TYPE.NORMAL)
            {
                // On a foundation, or on a pre-placed foundation, only the block on top must be
                // free. Without one, the cable's own block must be active and the top block free.
                bool f0 = bcF != null || bcpreF != null;
                if (f0)
                {
                    if (tbTop.IsActive)
                    {
                        bi.IsBuildingValid = false;
                    }
                }
                else
                {
                    if (!bi.TerrainBlock.IsActive || tbTop.IsActive)
                    {
                        bi.IsBuildingValid = false;
                    }
                }
            }
            //Wall up
            else
            {
                // Non-normal cables, and normal cables whose top block lookup returns null, are
                // only allowed when the block is a foundation-to-wall connector and the cable uses
                // SPECIAL0.
                BuildComponentBase.CONNECTOR_TYPE ct = MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock(bi.TerrainBlock, null);

                if(ct != BuildComponentBase.CONNECTOR_TYPE.FOUNDATION_TO_WALL || bi.DirectionType != BuildingManager.DIRECTION_TYPE.SPECIAL0)
                {
                    BIC.Add(BIC.BUILD_INVALID_REASON.REQ_WALL);
                    bi.IsBuildingValid = false;
                }
            }

            // The entry is stored back into the list, so the validity flag set on the local copy
            // is kept even if the entries are value types.
            buildPowerCableInfoTotal.BuildPowerCableInfosSingle[i] = bi;
        }
    }

    /// <summary>
    /// Check if we can place a powercable at terrain block and directiontype.
    /// This is the mega method for check.
    /// </summary>
    private static bool CheckPowerCablePlacementAllowed(TerrainBlock t, BuildingManager.DIRECTION_TYPE d)
    {
        // For each side direction, six neighbouring slots are checked in three pairs, and any
        // built or pre-placed cable found there blocks placement. For TOP, eight slots are
        // checked: the side cables of the four adjacent blocks that face back toward this block,
        // and the four side cables on the block above. Any other direction type is allowed without
        // a check.
        if (d == BuildingManager.DIRECTION_TYPE.FRONT)
        {
            // Top Pos -> Top
            string fKey = BMF.GetPCKey(TF.TerrainBlockFrontBlock(t), BuildingManager.DIRECTION_TYPE.TOP);

            // Top (Front, Top Pos) -> Back
            string fKeyTop = BMF.GetPCKey(TF.TerrainBlockTopBlock(TF.TerrainBlockFrontBlock(t)), BuildingManager.DIRECTION_TYPE.BACK);

            if (CheckIfAnyPowerCableExists(fKey) || CheckIfAnyPowerCableExists(fKeyTop))
            {
                return false;
            }

            // Bottom Pos -> Back
            string fKeyBottom = BMF.GetPCKey(TF.TerrainBlockBottomBlock(TF.TerrainBlockFrontBlock(t)), BuildingManager.DIRECTION_TYPE.BACK);

            // Bottom Pos -> Top
            string fKeyBottomTop = BMF.GetPCKey(TF.TerrainBlockBottomBlock(t), BuildingManager.DIRECTION_TYPE.TOP);

            if (CheckIfAnyPowerCableExists(fKeyBottom) || CheckIfAnyPowerCableExists(fKeyBottomTop))
            {
                return false;
            }

            // Right Pos -> Back
            string fKeyLeft = BMF.GetPCKey(TF.TerrainBlockFrontBlock(TF.TerrainBlockRightBlock(t)), BuildingManager.DIRECTION_TYPE.BACK);

            // Left Pos -> Back
            string fKeyRight = BMF.GetPCKey(TF.TerrainBlockFrontBlock(TF.TerrainBlockLeftBlock(t)), BuildingManager.DIRECTION_TYPE.BACK);

            if (CheckIfAnyPowerCableExists(fKeyLeft) || CheckIfAnyPowerCableExists(fKeyRight))
            {
                return false;
            }
        }
        else if (d == BuildingManager.DIRECTION_TYPE.RIGHT)
        {
            // Top Pos -> Top
            string fKey = BMF.GetPCKey(TF.TerrainBlockRightBlock(t), BuildingManager.DIRECTION_TYPE.TOP);

            // Top (Right, Top Pos) -> Left
            string fKeyTop = BMF.GetPCKey(TF.TerrainBlockTopBlock(TF.TerrainBlockRightBlock(t)), BuildingManager.DIRECTION_TYPE.LEFT);

            if (CheckIfAnyPowerCableExists(fKey) || CheckIfAnyPowerCableExists(fKeyTop))
            {
                return false;
            }

            // Bottom Pos -> Left
            string fKeyBottom = BMF.GetPCKey(TF.TerrainBlockBottomBlock(TF.TerrainBlockRightBlock(t)), BuildingManager.DIRECTION_TYPE.LEFT);

            // Bottom Pos -> Top
            string fKeyBottomTop = BMF.GetPCKey(TF.TerrainBlockBottomBlock(t), BuildingManager.DIRECTION_TYPE.TOP);

            if (CheckIfAnyPowerCableExists(fKeyBottom) || CheckIfAnyPowerCableExists(fKeyBottomTop))
            {
                return false;
            }

            // Front Pos -> Left
            string fKeyLeft = BMF.GetPCKey(TF.TerrainBlockRightBlock(TF.TerrainBlockFrontBlock(t)), BuildingManager.DIRECTION_TYPE.LEFT);

            // Back Pos -> Left
            string fKeyRight = BMF.GetPCKey(TF.TerrainBlockRightBlock(TF.TerrainBlockBackBlock(t)), BuildingManager.DIRECTION_TYPE.LEFT);

            if (CheckIfAnyPowerCableExists(fKeyLeft) || CheckIfAnyPowerCableExists(fKeyRight))
            {
                return false;
            }
        }
        else if (d == BuildingManager.DIRECTION_TYPE.BACK)
        {
            // Top Pos -> Top
            string fKey = BMF.GetPCKey(TF.TerrainBlockBackBlock(t), BuildingManager.DIRECTION_TYPE.TOP);

            // Top (Back, Top Pos) -> Front
            string fKeyTop = BMF.GetPCKey(TF.TerrainBlockTopBlock(TF.TerrainBlockBackBlock(t)), BuildingManager.DIRECTION_TYPE.FRONT);

            if (CheckIfAnyPowerCableExists(fKey) || CheckIfAnyPowerCableExists(fKeyTop))
            {
                return false;
            }

            // Bottom Pos -> Front
            string fKeyBottom = BMF.GetPCKey(TF.TerrainBlockBottomBlock(TF.TerrainBlockBackBlock(t)), BuildingManager.DIRECTION_TYPE.FRONT);

            // Bottom Pos -> Top
            string fKeyBottomTop = BMF.GetPCKey(TF.TerrainBlockBottomBlock(t), BuildingManager.DIRECTION_TYPE.TOP);

            if (CheckIfAnyPowerCableExists(fKeyBottom) || CheckIfAnyPowerCableExists(fKeyBottomTop))
            {
                return false;
            }

            // Right Pos -> Front
            string fKeyLeft = BMF.GetPCKey(TF.TerrainBlockBackBlock(TF.TerrainBlockRightBlock(t)), BuildingManager.DIRECTION_TYPE.FRONT);

            // Left Pos -> Front
            string fKeyRight = BMF.GetPCKey(TF.TerrainBlockBackBlock(TF.TerrainBlockLeftBlock(t)), BuildingManager.DIRECTION_TYPE.FRONT);

            if (CheckIfAnyPowerCableExists(fKeyLeft) || CheckIfAnyPowerCableExists(fKeyRight))
            {
                return false;
            }
        }
        else if (d == BuildingManager.DIRECTION_TYPE.LEFT)
        {
            // Top Pos -> Top
            string fKey = BMF.GetPCKey(TF.TerrainBlockLeftBlock(t), BuildingManager.DIRECTION_TYPE.TOP);

            // Top (Left, Top Pos) -> Right
            string fKeyTop = BMF.GetPCKey(TF.TerrainBlockTopBlock(TF.TerrainBlockLeftBlock(t)), BuildingManager.DIRECTION_TYPE.RIGHT);

            if (CheckIfAnyPowerCableExists(fKey) || CheckIfAnyPowerCableExists(fKeyTop))
            {
                return false;
            }

            // Bottom Pos -> Right
            string fKeyBottom = BMF.GetPCKey(TF.TerrainBlockBottomBlock(TF.TerrainBlockLeftBlock(t)), BuildingManager.DIRECTION_TYPE.RIGHT);

            // Bottom Pos -> Top
            string fKeyBottomTop = BMF.GetPCKey(TF.TerrainBlockBottomBlock(t), BuildingManager.DIRECTION_TYPE.TOP);

            if (CheckIfAnyPowerCableExists(fKeyBottom) || CheckIfAnyPowerCableExists(fKeyBottomTop))
            {
                return false;
            }

            // Front Pos -> Right
            string fKeyLeft = BMF.GetPCKey(TF.TerrainBlockLeftBlock(TF.TerrainBlockFrontBlock(t)), BuildingManager.DIRECTION_TYPE.RIGHT);

            // Back Pos -> Right
            string fKeyRight = BMF.GetPCKey(TF.TerrainBlockLeftBlock(TF.TerrainBlockBackBlock(t)), BuildingManager.DIRECTION_TYPE.RIGHT);

            if (CheckIfAnyPowerCableExists(fKeyLeft) || CheckIfAnyPowerCableExists(fKeyRight))
            {
                return false;
            }
        }
        else if (d == BuildingManager.DIRECTION_TYPE.TOP)
        {
            // Front Pos -> Back
            string fKey = BMF.GetPCKey(TF.TerrainBlockFrontBlock(t), BuildingManager.DIRECTION_TYPE.BACK);
            // Right Pos -> Left
            string fKeyRight = BMF.GetPCKey(TF.TerrainBlockRightBlock(t), BuildingManager.DIRECTION_TYPE.LEFT);
            // Back Pos -> Front
            string fKeyBack = BMF.GetPCKey(TF.TerrainBlockBackBlock(t), BuildingManager.DIRECTION_TYPE.FRONT);
            // Left Pos -> Right
            string fKeyLeft = BMF.GetPCKey(TF.TerrainBlockLeftBlock(t), BuildingManager.DIRECTION_TYPE.RIGHT);

            if (CheckIfAnyPowerCableExists(fKey) || CheckIfAnyPowerCableExists(fKeyRight) || CheckIfAnyPowerCableExists(fKeyBack) || CheckIfAnyPowerCableExists(fKeyLeft))
            {
                return false;
            }

            // Top Pos -> Back
            string fKeyTB = BMF.GetPCKey(TF.TerrainBlockTopBlock(t), BuildingManager.DIRECTION_TYPE.BACK);
            // Top Pos -> Left
            string fKeyTR = BMF.GetPCKey(TF.TerrainBlockTopBlock(t), BuildingManager.DIRECTION_TYPE.LEFT);
            // Top Pos -> Front
            string fKeyTBB = BMF.GetPCKey(TF.TerrainBlockTopBlock(t), BuildingManager.DIRECTION_TYPE.FRONT);
            // Top Pos -> Right
            string fKeyTL = BMF.GetPCKey(TF.TerrainBlockTopBlock(t), BuildingManager.DIRECTION_TYPE.RIGHT);

            if (CheckIfAnyPowerCableExists(fKeyTB) || CheckIfAnyPowerCableExists(fKeyTR) || CheckIfAnyPowerCableExists(fKeyTBB) || CheckIfAnyPowerCableExists(fKeyTL))
            {
                return false;
            }
        }

        return true;
    }
    /// <summary>
    /// True when a built cable or a pre-placed cable exists under the key. A null key counts as no
    /// cable.
    /// </summary>
    private static bool CheckIfAnyPowerCableExists(string key)
    {
        if (key == null)
            return false;

        if (TerrainBlockPowerCableDatas.ContainsKey(key) || MainManager.BuildingManager.BuildPreManager.IsContainBuildComponentsPrePowerCable(key) != null)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Server-side check of a network placement request. The request is copied into a single reused
    /// info object, the owner may be replaced by the debug fake owner, the same validation as for
    /// local requests runs, and the result is written back into the caller's struct through ref.
    /// </summary>
    public void CheckBuildPowerCableInfoTotalValids(ref NTS_BuildPowerCableInfoTotal nts)
    {
        NTS_BuildPowerCableInfoTotal.CopyTo(BuildPowerCableInfoTotalSERVERCHECK, nts);
        if (DebugSettings.IS_FAKE_OWNER_ID_BUILD)
        {
            BuildPowerCableInfoTotalSERVERCHECK.OwnerID = DebugSettings.FAKE_OWNER_ID;
        }
        CheckBuildPowerCableInfoTotalValids(BuildPowerCableInfoTotalSERVERCHECK);
        nts = NTS_BuildPowerCableInfoTotal.ConvertFrom(BuildPowerCableInfoTotalSERVERCHECK);
    }
    private BuildPowerCableInfoTotal BuildPowerCableInfoTotalSERVERCHECK = new BuildPowerCableInfoTotal();
    #endregion

    #region GET
    /// <summary>
    /// Overloads that look up a placed cable by block and direction or by key. A null block, or a
    /// key with no entry, gives null.
    /// </summary>
    public BuildComponentPowerCable GetBuildComponentPowerCableOfTerrainBlock(TerrainBlock terrainBlock, BuildingManager.DIRECTION_TYPE directionType)
    {
        if (terrainBlock == null)
            return null;

        return GetBuildComponentPowerCableOfTerrainBlock(BMF.GetPCKey(terrainBlock, directionType));
    }
    public BuildComponentPowerCable GetBuildComponentPowerCableOfTerrainBlock(string key)
    {
        TerrainBlockPowerCableData tbpcd = GetTerrainBlockPowerCableDataOfEntry(key);

        if (tbpcd == null)
            return null;

        return tbpcd.BuildComponentPowerCable;
    }
    #endregion

    #region GET_TERRAINBLOCKPOWERCABLEDATAS
    /// <summary>
    /// Static lookup of cable data by block and direction or by key. Each returns null when there
    /// is nothing to find, so both can be passed as the lookup function for the neighbour search.
    /// </summary>
    public static TerrainBlockPowerCableData GetTerrainBlockPowerCableDataOfEntry(TerrainBlock terrainBlock, BuildingManager.DIRECTION_TYPE directionType)
    {
        if (terrainBlock == null)
            return null;

        return GetTerrainBlockPowerCableDataOfEntry(BMF.GetPCKey(terrainBlock, directionType));
    }
    public static TerrainBlockPowerCableData GetTerrainBlockPowerCableDataOfEntry(string key)
    {
        if (!TerrainBlockPowerCableDatas.ContainsKey(key))
            return null;

        return TerrainBlockPowerCableDatas[key];
    }
    #endregion

    #region CHECK_OWNER
    /// <summary>
    /// Ownership check for building on a block. It looks for a built cable on top of the block
    /// below, then on top of the block itself; if none is found, it checks pre-placed cables in the
    /// same order. The first one found decides whether ownerID matches, and a block with no cable
    /// at all allows building.
    /// </summary>
    public bool CheckBuildComponentValid(TerrainBlock terrainBlock, int ownerID)
    {
        TerrainBlockPowerCableData tbpcdNew = GetTerrainBlockPowerCableDataOfEntry(TF.TerrainBlockBottomBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.TOP);

        if (tbpcdNew == null)
            tbpcdNew = GetTerrainBlockPowerCableDataOfEntry(terrainBlock, BuildingManager.DIRECTION_TYPE.TOP);

        if (tbpcdNew != null)
        {
            return tbpcdNew.BuildComponentPowerCable.NTIdentity.OwnerID == ownerID;
        }

        BuildComponentPrePowerCable bcpc = MainManager.BuildingManager.BuildPreManager.GetBuildComponentPrePowerCableAtTerrainBlock(TF.TerrainBlockBottomBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.TOP);

        if (bcpc == null)
            bcpc = MainManager.BuildingManager.BuildPreManager.GetBuildComponentPrePowerCableAtTerrainBlock(terrainBlock, BuildingManager.DIRECTION_TYPE.TOP);

        if (bcpc != null)
            return bcpc.NTIdentity.OwnerID == ownerID;

        return true;
    }

    /// <summary>
    /// The component on the block above is checked first, then the one on the block itself. If one
    /// exists, the cable is allowed when the owners match, or when the direction is neither TOP nor
    /// SPECIAL0, because &amp;&amp; binds tighter than ||. With no component present, the cable is
    /// allowed.
    /// </summary>
    public bool CheckBuildComponentPowerCableValid(BuildPowerCableInfoSingle buildPowerCableInfoSingle)
    {
        BuildComponentBase bc = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockTopBlock(buildPowerCableInfoSingle.TerrainBlock));

        if (bc == null)
            bc = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(buildPowerCableInfoSingle.TerrainBlock);

        if (bc != null)
            return bc.NTIdentity.OwnerID == buildPowerCableInfoSingle.OwnerID || buildPowerCableInfoSingle.DirectionType != BuildingManager.DIRECTION_TYPE.TOP && buildPowerCableInfoSingle.DirectionType != BuildingManager.DIRECTION_TYPE.SPECIAL0;

        return true;
    }
    #endregion

    #region GET_TERRAINBLOCKPOWERCABLEDATA_IN_DIRECTION

    /// <summary>
    /// Search for left, right, front, back, buttom around our terrain block at directiontype.
    /// </summary>
    /// <param name="func"></param>
    /// <param name="ownerID"></param>
    /// <param name="terrainBlock"></param>
    /// <param name="directionType"></param>
    /// <param name="datas"></param>
    public void GetRightTerrainBlockPowerCableDataInDirectionMPConnector(int ownerID, BuildComponent buildComponent, System.Func<TerrainBlock, BuildingManager.DIRECTION_TYPE, TerrainBlockPowerCableData> func, TerrainBlock terrainBlock, BuildingManager.DIRECTION_TYPE directionType, bool isWallUp, List<TerrainBlockPowerCableData> datas)
    {
        // Collects the six neighbour slots of a cable, drops neighbours whose system has a
        // different owner, and writes the result into datas[0..5]. For an MP connector, the slot
        // matching its direction keeps a neighbour of any owner: FRONT maps to 0, RIGHT to 1, BACK
        // to 2 and LEFT to 3. This is the only slot through which systems of different owners can
        // be linked.
        TerrainBlockPowerCableData tbpd0 = null;
        TerrainBlockPowerCableData tbpd1 = null;
        TerrainBlockPowerCableData tbpd2 = null;
        TerrainBlockPowerCableData tbpd3 = null;
        TerrainBlockPowerCableData tbpd4 = null;
        TerrainBlockPowerCableData tbpd5 = null;

        BMF.GetRightTerrainBlockPowerCableDataInDirection(func, terrainBlock, directionType, ref tbpd0, ref tbpd1, ref tbpd2, ref tbpd3);
        BMF.GetRightTerrainBlockPowerCableDataInDirectionWallUp(func, terrainBlock, isWallUp, ref tbpd4, ref tbpd5);

        if (!(buildComponent is BuildComponentPowerCableMPConnector))
        {
            CheckOwner(ref tbpd0, ownerID);
            CheckOwner(ref tbpd1, ownerID);
            CheckOwner(ref tbpd2, ownerID);
            CheckOwner(ref tbpd3, ownerID);
            CheckOwner(ref tbpd4, ownerID);
            CheckOwner(ref tbpd5, ownerID);
        }
        else
        {
            BuildingManager.DIRECTION_TYPE mPConnectorDirectionType = BMF.CheckMPConnector(buildComponent as BuildComponentPowerCableMPConnector);

            if (mPConnectorDirectionType != BuildingManager.DIRECTION_TYPE.FRONT)
                CheckOwner(ref tbpd0, ownerID);

            if (mPConnectorDirectionType != BuildingManager.DIRECTION_TYPE.RIGHT)
                CheckOwner(ref tbpd1, ownerID);

            if (mPConnectorDirectionType != BuildingManager.DIRECTION_TYPE.BACK)
                CheckOwner(ref tbpd2, ownerID);

            if (mPConnectorDirectionType != BuildingManager.DIRECTION_TYPE.LEFT)
                CheckOwner(ref tbpd3, ownerID);

            CheckOwner(ref tbpd4, ownerID);
            CheckOwner(ref tbpd5, ownerID);
        }
        
        datas[0] = tbpd0;
        datas[1] = tbpd1;
        datas[2] = tbpd2;
        datas[3] = tbpd3;
        datas[4] = tbpd4;
        datas[5] = tbpd5;
    }

    /// <summary>
    /// Nulls the slot when the neighbour's system belongs to another owner, so owner filtering only
    /// has to be written once.
    /// </summary>
    private void CheckOwner(ref TerrainBlockPowerCableData terrainBlockPowerCableData, int ownerID)
    {
        if (terrainBlockPowerCableData != null)
        {
            if (terrainBlockPowerCableData.BuildPowerSystem.OwnerID != ownerID)
            {
                terrainBlockPowerCableData = null;
            }
        }
    }
    #endregion
    #endregion

    #region ADD_REMOVE_POWER_CABLE
    /// <summary>
    /// Scratch state for add and remove: the cables that seed a new system, the normal systems
    /// adjacent to the cable, the connector systems adjacent to the cable, and the per-fragment
    /// connector links found while splitting.
    /// </summary>
    private List<TerrainBlockPowerCableData> openTerrainBlockPowerCableDatas = new List<TerrainBlockPowerCableData>();
    private List<BuildPowerSystem> connectedBuildPowerSystems = new List<BuildPowerSystem>();
    private List<BuildPowerSystem> linkedConnectorBuildPowerSystems = new List<BuildPowerSystem>();
    private BuildPowerSystemSearchIDLink buildPowerSystemSearchIDLink = new BuildPowerSystemSearchIDLink();

    #region ADD
    /// <summary>
    /// Registers the cable, then merges it into adjacent systems or creates a new one. A TOP cable
    /// can sit under a switch or MP connector that was placed earlier; that component is only
    /// hooked up now, because hooking it up needs this cable.
    /// </summary>
    public void AddPowerCable(BuildComponentPowerCable buildComponentPowerCable)
    {
        TerrainBlockPowerCableData terrainBlockPowerCableData = CreateTerrainBlockPowerCableData(buildComponentPowerCable);
        RecalculateAddPowerCable(terrainBlockPowerCableData);

        if (buildComponentPowerCable.BuildPowerCableInfoSingle.DirectionType == BuildingManager.DIRECTION_TYPE.TOP)
        {
            BuildComponentPowerSwitch bcps = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPowerSwitch>(TF.TerrainBlockTopBlock(buildComponentPowerCable.TerrainBlock));

            if (bcps != null)
            {
                AddPowerSwitch(bcps);
            }

            BuildComponentPowerCableMPConnector bcpm = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPowerCableMPConnector>(TF.TerrainBlockTopBlock(buildComponentPowerCable.TerrainBlock));

            if (bcpm != null)
            {
                AddPowerCableMPConnector(bcpm);
            }
        }
    }

    /// <summary>
    /// With no adjacent normal system, the cable starts a new system and links to the adjacent
    /// connectors. Otherwise the first adjacent system absorbs the cable and every other adjacent
    /// system: their cables are moved over, their connector links are moved to the absorbing
    /// system, and the emptied systems are removed. Every system touched is flagged for
    /// CheckUpdate.
    /// </summary>
    private void RecalculateAddPowerCable(TerrainBlockPowerCableData terrainBlockPowerCableData)
    {
        FillConnectedTerrainBlockPowerCableDatas(terrainBlockPowerCableData, terrainBlockPowerCableData.BuildComponentPowerCable.NTIdentity.OwnerID);

        //Neuer PowerSystem!
        if (connectedBuildPowerSystems.Count == 0)
        {
            openTerrainBlockPowerCableDatas.Clear();
            openTerrainBlockPowerCableDatas.Add(terrainBlockPowerCableData);
            BuildPowerSystem bs = CreateBuildPowerSystem();
            bs.SetCheckUpdate(true);
            foreach (BuildPowerSystem bpsl in linkedConnectorBuildPowerSystems)
            {
                LinkBuildPowerSystems(bs, bpsl);
            }
        }
        //Vorhandene BuildPowerSystem verbinden
        else
        {
            BuildPowerSystem bs = connectedBuildPowerSystems[0];
            bs.SetCheckUpdate(true);

            //ADD
            bs.TerrainBlockPowerCableDatas.Add(terrainBlockPowerCableData);
            terrainBlockPowerCableData.BuildPowerSystem = bs;

            // Starts at 1 because index 0 is the system that keeps everything.
            for (int i1 = 1; i1 < connectedBuildPowerSystems.Count; i1++)
            {
                BuildPowerSystem bsConnector = connectedBuildPowerSystems[i1];

                //ADD
                foreach (TerrainBlockPowerCableData tbpcd in bsConnector.TerrainBlockPowerCableDatas)
                {
                    tbpcd.BuildPowerSystem = bs;
                    bs.TerrainBlockPowerCableDatas.Add(tbpcd);
                }
                //Connection
                foreach (BuildPowerSystem bpsl in bsConnector.LinkedConnectorBuildPowerSystems)
                {
                    LinkBuildPowerSystems(bs, bpsl);
                    // The absorbed system is removed from each connector's link list here, because
                    // the connector now links to the absorbing system.
                    bpsl.LinkedConnectorBuildPowerSystems.Remove(bsConnector);
                }
                //REMOVE
                RemoveBuildPowerSystem(bsConnector);
            }

            foreach (BuildPowerSystem bpsl in linkedConnectorBuildPowerSystems)
            {
                LinkBuildPowerSystems(bs, bpsl);
            }

            // ReInit runs after all cables have moved, so the absorbing system rebuilds from its
            // final cable list.
            bs.ReInit();
        }
    }

    /// <summary>
    /// Resultat ist die alle TBB (TerrainBlockPowerCableData) die direkt verbunden sind.
    /// </summary>
    /// <param name="terrainBlockPowerCableData"></param>
    public void FillConnectedTerrainBlockPowerCableDatas(TerrainBlockPowerCableData terrainBlockPowerCableData, int ownerID)
    {
        // Splits the neighbours of a cable into adjacent connector systems (which may appear
        // twice; LinkBuildPowerSystems skips duplicates) and distinct normal systems. Results go
        // into connectedBuildPowerSystems and linkedConnectorBuildPowerSystems.
        connectedBuildPowerSystems.Clear();
        linkedConnectorBuildPowerSystems.Clear();

        ClearSTB();
        GetRightTerrainBlockPowerCableDataInDirectionMPConnector(ownerID, terrainBlockPowerCableData.LinkedBuildComponent, GetTerrainBlockPowerCableDataOfEntry, terrainBlockPowerCableData.TerrainBlock, terrainBlockPowerCableData.BuildComponentPowerCable.BuildPowerCableInfoSingle.DirectionType, terrainBlockPowerCableData.BuildComponentPowerCable.BuildPowerCableInfoSingle.Type == BuildComponentPowerCable.TYPE.WALLUP, STBPCD);

        foreach (TerrainBlockPowerCableData tb in STBPCD)
        {
            FillConnectedTerrainBlockPowerCableDatasCheck(tb);
        }
    }
    private void FillConnectedTerrainBlockPowerCableDatasCheck(TerrainBlockPowerCableData terrainBlockPowerCableData)
    {
        if (terrainBlockPowerCableData != null)
        {
            if (terrainBlockPowerCableData.IsConnectorSystem)
            {
                linkedConnectorBuildPowerSystems.Add(terrainBlockPowerCableData.BuildPowerSystem);
            }
            else if (!connectedBuildPowerSystems.Contains(terrainBlockPowerCableData.BuildPowerSystem))
            {
                connectedBuildPowerSystems.Add(terrainBlockPowerCableData.BuildPowerSystem);
            }
        }
    }
    #endregion

    #region REMOVE
    /// <summary>
    /// A switch or MP connector on top is detached first, while this cable still exists. The cable
    /// data then leaves the dictionary before the split search runs, so the search cannot find it
    /// as a neighbour. Finally the component that was attached to this cable is powered off.
    /// </summary>
    public void RemovePowerCable(BuildComponentPowerCable buildComponentPowerCable)
    {
        if (buildComponentPowerCable.BuildPowerCableInfoSingle.DirectionType == BuildingManager.DIRECTION_TYPE.TOP)
        {
            BuildComponentPowerSwitch bcps = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPowerSwitch>(TF.TerrainBlockTopBlock(buildComponentPowerCable.TerrainBlock));

            if (bcps != null)
            {
                RemovePowerSwitch(bcps);
            }

            BuildComponentPowerCableMPConnector bcpm = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPowerCableMPConnector>(TF.TerrainBlockTopBlock(buildComponentPowerCable.TerrainBlock));

            if (bcpm != null)
            {
                RemovePowerCableMPConnector(bcpm);
            }
        }

        TerrainBlockPowerCableData terrainBlockPowerCableData = RemoveTerrainBlockPowerCableData(buildComponentPowerCable);
        BuildPowerSystem buildPowerSystem = terrainBlockPowerCableData.BuildPowerSystem;
        //Remove first from System
        buildPowerSystem.TerrainBlockPowerCableDatas.Remove(terrainBlockPowerCableData);
        RecalcualteRemovePowerCable(terrainBlockPowerCableData);

        // Unity's bool conversion on the component is false both for null and for an object that
        // has already been destroyed.
        if(terrainBlockPowerCableData.LinkedBuildComponent)
        {
            terrainBlockPowerCableData.LinkedBuildComponent.BCM.SetPower(NTTimeManager.NTTimeGame, false);
        }
    }

    /// <summary>
    /// Das ist ein weig komplizierter als Add
    /// </summary>
    /// <param name="terrainBlockPowerCableDataRemove"></param>
    public void RecalcualteRemovePowerCable(TerrainBlockPowerCableData terrainBlockPowerCableDataRemove)
    {
        // Handles removal from a system. Adjacent connectors lose their link unless they still
        // touch the system through another cable. Then flood fills over the remaining cables label
        // each connected fragment with a SearchID and record the connectors next to each fragment.
        // No fragments removes the system, one fragment keeps it, and each further fragment
        // becomes a new system with its own connector links.
        BuildPowerSystem buildPowerSystem = terrainBlockPowerCableDataRemove.BuildPowerSystem;
        buildPowerSystem.SetCheckUpdate(true);

        FillConnectedTerrainBlockPowerCableDatas(terrainBlockPowerCableDataRemove, buildPowerSystem.OwnerID);

        //REMOVE ALL freeConnectorBuildPowerSystems
        foreach (BuildPowerSystem linkedConnectorBuildPowerSystem in linkedConnectorBuildPowerSystems)
        {
            //Check for path
            if (!CheckLinkedConnectorBuildPowerSystemAlreadyConnected(linkedConnectorBuildPowerSystem, buildPowerSystem))
                UnlinkBuildPowerSystems(linkedConnectorBuildPowerSystem, buildPowerSystem);
        }

        // Number of fragments found so far; it is also the SearchID given to the cables of the
        // current fragment. Example: removing the middle cable of a straight run of three leaves
        // two fragments, with SearchIDs 0 and 1.
        int count = 0;
        buildPowerSystemSearchIDLink.Clear();
        foreach (TerrainBlockPowerCableData entry in terrainBlockPowerCableDataRemove.BuildPowerSystem.TerrainBlockPowerCableDatas)
        {
            // Already reached by an earlier fragment's flood fill, so it cannot start a new
            // fragment.
            if (entry.IsMarkedSearch)
                continue;

            openTerrainBlockPowerCableDatas.Clear();
            entry.IsMarkedSearch = true;
            openTerrainBlockPowerCableDatas.Add(entry);

            // Count is read on every pass because RemovePowerCableCheck appends newly reached
            // cables while the loop runs.
            for (int i = 0; i < openTerrainBlockPowerCableDatas.Count; i++)
            {
                TerrainBlockPowerCableData tb = openTerrainBlockPowerCableDatas[i];
                tb.SearchID = count;

                ClearSTB();
                GetRightTerrainBlockPowerCableDataInDirectionMPConnector(buildPowerSystem.OwnerID, tb.LinkedBuildComponent, GetTerrainBlockPowerCableDataOfEntry, tb.TerrainBlock, tb.BuildComponentPowerCable.BuildPowerCableInfoSingle.DirectionType, tb.BuildComponentPowerCable.BuildPowerCableInfoSingle.Type == BuildComponentPowerCable.TYPE.WALLUP, STBPCD);

                foreach (TerrainBlockPowerCableData tbs in STBPCD)
                {
                    RemovePowerCableCheck(tbs, count);
                }
            }

            count++;
        }

        // Marks are cleared here so the next add or remove search starts with every cable
        // unmarked.
        foreach (TerrainBlockPowerCableData tb in buildPowerSystem.TerrainBlockPowerCableDatas)
        {
            tb.IsMarkedSearch = false;
        }

        if (buildPowerSystem.TerrainBlockPowerCableDatas.Count == 0)
        {
            RemoveBuildPowerSystem(buildPowerSystem);
            return;
        }
        //Nichts trennen! -> no changes
        if (count == 1)
        {
            buildPowerSystem.ReInit();
            return;
        }

        // Every link is dropped in both directions and rebuilt from the per-fragment connector
        // lists, since each fragment only keeps the connectors it touches.
        foreach (BuildPowerSystem link in buildPowerSystem.LinkedConnectorBuildPowerSystems)
        {
            link.LinkedConnectorBuildPowerSystems.Remove(buildPowerSystem);
        }
        buildPowerSystem.LinkedConnectorBuildPowerSystems.Clear();

        //Change first
        List<BuildPowerSystem> firstFragmentLinks = buildPowerSystemSearchIDLink.LinkedBuildPowerSystems[0];
        foreach (BuildPowerSystem link in firstFragmentLinks)
        {
            LinkBuildPowerSystems(buildPowerSystem, link);
        }

        //Create
        for (int i = 1; i < count; i++)
        {
            openTerrainBlockPowerCableDatas.Clear();
            for (int i1 = 0; i1 < buildPowerSystem.TerrainBlockPowerCableDatas.Count; i1++)
            {
                if (buildPowerSystem.TerrainBlockPowerCableDatas[i1].SearchID == i)
                {
                    openTerrainBlockPowerCableDatas.Add(buildPowerSystem.TerrainBlockPowerCableDatas[i1]);
                    buildPowerSystem.TerrainBlockPowerCableDatas.RemoveAt(i1--);
                }
            }

            BuildPowerSystem b = CreateBuildPowerSystem();
            b.SetCheckUpdate(true);
            List<BuildPowerSystem> fragmentLinks = buildPowerSystemSearchIDLink.LinkedBuildPowerSystems[i];
            foreach (BuildPowerSystem link in fragmentLinks)
            {
                LinkBuildPowerSystems(b, link);
            }
        }

        buildPowerSystem.ReInit();
    }

    /// <summary>
    /// Connector neighbours are recorded for the current fragment and are not followed, because
    /// power only crosses them as a link. Unmarked normal neighbours are marked and queued.
    /// </summary>
    private void RemovePowerCableCheck(TerrainBlockPowerCableData terrainBlockPowerCableData, int searchID)
    {
        if (terrainBlockPowerCableData != null)
        {
            if (!terrainBlockPowerCableData.IsMarkedSearch)
            {
                if (terrainBlockPowerCableData.IsConnectorSystem)
                {
                    buildPowerSystemSearchIDLink.LinkedBuildPowerSystems[searchID].Add(terrainBlockPowerCableData.BuildPowerSystem);
                }
                else
                {
                    terrainBlockPowerCableData.IsMarkedSearch = true;
                    openTerrainBlockPowerCableDatas.Add(terrainBlockPowerCableData);
                }
            }
        }
    }

    private bool CheckLinkedConnectorBuildPowerSystemAlreadyConnected(BuildPowerSystem buildPowerSystem, BuildPowerSystem buildPowerSystemCheck)
    {
        ClearSTB();
        GetRightTerrainBlockPowerCableDataInDirectionMPConnector(buildPowerSystem.OwnerID, buildPowerSystem.TerrainBlockPowerCableDatas[0].LinkedBuildComponent, GetTerrainBlockPowerCableDataOfEntry, buildPowerSystem.TerrainBlockPowerCableDatas[0].TerrainBlock, buildPowerSystem.TerrainBlockPowerCableDatas[0].BuildComponentPowerCable.BuildPowerCableInfoSingle.DirectionType, buildPowerSystem.TerrainBlockPowerCableDatas[0].BuildComponentPowerCable.BuildPowerCableInfoSingle.Type == BuildComponentPowerCable.TYPE.WALLUP, STBPCD);
        foreach (TerrainBlockPowerCableData tb in STBPCD)
        {
            if (tb != null && tb.BuildPowerSystem == buildPowerSystemCheck)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region TERRAINBLOCKPOWERCABLEDATAS
    /// <summary>
    /// Creates the data for a placed cable and stores it under its block and direction key.
    /// Dictionary.Add throws if that slot already has an entry.
    /// </summary>
    private TerrainBlockPowerCableData CreateTerrainBlockPowerCableData(BuildComponentPowerCable buildComponentPowerCable)
    {
        TerrainBlockPowerCableData terrainBlockPowerCableData = new TerrainBlockPowerCableData();
        terrainBlockPowerCableData.TerrainBlock = buildComponentPowerCable.TerrainBlock;
        terrainBlockPowerCableData.BuildComponentPowerCable = buildComponentPowerCable;

        TerrainBlockPowerCableDatas.Add(BMF.GetPCKey(buildComponentPowerCable.TerrainBlock, buildComponentPowerCable.BuildPowerCableInfoSingle.DirectionType), terrainBlockPowerCableData);
        return terrainBlockPowerCableData;
    }
    /// <summary>
    /// Removes and returns the cable's data. The key must exist, because the indexer throws
    /// otherwise.
    /// </summary>
    private TerrainBlockPowerCableData RemoveTerrainBlockPowerCableData(BuildComponentPowerCable buildComponentPowerCable)
    {
        TerrainBlockPowerCableData terrainBlockPowerCableData = TerrainBlockPowerCableDatas[BMF.GetPCKey(buildComponentPowerCable.TerrainBlock, buildComponentPowerCable.BuildPowerCableInfoSingle.DirectionType)];

        TerrainBlockPowerCableDatas.Remove(BMF.GetPCKey(buildComponentPowerCable.TerrainBlock, buildComponentPowerCable.BuildPowerCableInfoSingle.DirectionType));

        return terrainBlockPowerCableData;
    }
    #endregion

    #region BUILDPOWERSYSTEM
    /// <summary>
    /// Takes a system from the pool and gives it a copy of openTerrainBlockPowerCableDatas. It
    /// points each cable back at the system, takes the owner from the cables (the last cable's
    /// owner wins), assigns the next ID, registers the system and rebuilds it.
    /// </summary>
    private BuildPowerSystem CreateBuildPowerSystem()
    {
        BuildPowerSystem buildPowerSystem = BuildPowerSystemsPool.GetT();
        buildPowerSystem.TerrainBlockPowerCableDatas = new List<TerrainBlockPowerCableData>(openTerrainBlockPowerCableDatas);

        foreach (TerrainBlockPowerCableData tbpd in buildPowerSystem.TerrainBlockPowerCableDatas)
        {
            tbpd.BuildPowerSystem = buildPowerSystem;
            buildPowerSystem.OwnerID = tbpd.BuildComponentPowerCable.NTIdentity.OwnerID;
        }

        buildPowerSystem.ID = BUILDPOWERSYSTEM_ID++;
        BuildPowerSystems.Add(buildPowerSystem.ID, buildPowerSystem);

        buildPowerSystem.ReInit();
        return buildPowerSystem;
    }
    /// <summary>
    /// Unregisters the system and returns it to the pool. Its cables are not cleared here.
    /// </summary>
    private void RemoveBuildPowerSystem(BuildPowerSystem buildPowerSystem)
    {
        BuildPowerSystems.Remove(buildPowerSystem.ID);
        BuildPowerSystemsPool.GiveBackT(buildPowerSystem);
    }
    #endregion
    #endregion

    #region TERRAIN_CONNECTORS
    /// <summary>
    /// Rebuilds the cable that sits on top of the block below the given block, and does the same
    /// one block lower, for both built and pre-placed cables. This lets their meshes and systems
    /// react to a change of the connector at that block.
    /// </summary>
    public void RecalctulateOnConnector(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null)
            return;

        RecalctulateOnConnectorFromBlock(terrainBlock);
        RecalctulateOnConnectorFromBlock(TF.TerrainBlockBottomBlock(terrainBlock));
    }

    private void RecalctulateOnConnectorFromBlock(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null)
            return;

        string key = BMF.GetPCKey(TF.TerrainBlockBottomBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.TOP);

        if (TerrainBlockPowerCableDatas.ContainsKey(key))
        {
            //Rebuild this pc
            TerrainBlockPowerCableDatas[key].BuildPowerSystem.ReInit();
            TerrainBlockPowerCableDatas[key].BuildComponentPowerCable.ReCreateMeshAndRebuild();
        }

        if (MainManager.BuildingManager.BuildPreManager.GetBuildComponentPrePowerCableAtTerrainBlock(key) != null)
        {
            //Rebuild this pc
            MainManager.BuildingManager.BuildPreManager.GetBuildComponentPrePowerCableAtTerrainBlock(key).ReCreateMeshAndRebuild();
        }
    }
    /// <summary>
    /// Flags the system of the cable under the block for a CheckUpdate recheck, without rebuilding
    /// any meshes.
    /// </summary>
    public void ResetStateOnConnectorFromBCM(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null)
            return;

        string key = BMF.GetPCKey(TF.TerrainBlockBottomBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.TOP);

        if (TerrainBlockPowerCableDatas.ContainsKey(key))
        {
            TerrainBlockPowerCableDatas[key].BuildPowerSystem.SetCheckUpdate(true);
        }
    }
    #endregion

    #region POWER_SWITCH
    /// <summary>
    /// A switch only becomes a connector when a cable sits on top of the block below it. If none
    /// does, AddPowerCable hooks the switch up once that cable is placed. After the connector
    /// exists, the switch's current on or off state is applied.
    /// </summary>
    public void AddPowerSwitch(BuildComponentPowerSwitch buildComponentPowerSwitch)
    {
        string key = BMF.GetPCKey(TF.TerrainBlockBottomBlock(buildComponentPowerSwitch.TerrainBlock), BuildingManager.DIRECTION_TYPE.TOP);

        if (!TerrainBlockPowerCableDatas.ContainsKey(key))
            return;

        AddConnector(key, false, buildComponentPowerSwitch);

        ChangePowerSwitchState(buildComponentPowerSwitch, buildComponentPowerSwitch.IsSwitchOn);
    }
    public void AddPowerCableMPConnector(BuildComponentPowerCableMPConnector buildComponentPowerCableMPConnector)
    {
        string key = BMF.GetPCKey(TF.TerrainBlockBottomBlock(buildComponentPowerCableMPConnector.TerrainBlock), BuildingManager.DIRECTION_TYPE.TOP);

        if (!TerrainBlockPowerCableDatas.ContainsKey(key))
            return;

        AddConnector(key, true, buildComponentPowerCableMPConnector);

        ChangePowerCableMPConnector(buildComponentPowerCableMPConnector);
    }

    /// <summary>
    /// Turns an existing cable into a one-cable connector system. The cable is taken out of its
    /// system and out of the dictionary so the split search treats it as missing, and its old
    /// system may break into pieces. The cable is then put back, wrapped in a new connector system,
    /// and linked to the system of every neighbour that passes the owner filter.
    /// </summary>
    private void AddConnector(string key, bool isMPConnector, BuildComponent buildComponent)
    {
        TerrainBlockPowerCableData tbpd = TerrainBlockPowerCableDatas[key];

        tbpd.IsConnectorSystem = true;
        tbpd.IsMPConnector = isMPConnector;

        tbpd.BuildPowerSystem.TerrainBlockPowerCableDatas.Remove(tbpd);
        TerrainBlockPowerCableDatas.Remove(key);
        RecalcualteRemovePowerCable(tbpd);

        // Set after the split search and before the neighbour lookup below. This lets the lookup
        // see an MP connector and relax the owner check for its facing slot.
        tbpd.LinkedBuildComponent = buildComponent;

        TerrainBlockPowerCableDatas.Add(key, tbpd);

        //Recalculate new PowerSystem
        openTerrainBlockPowerCableDatas.Clear();
        openTerrainBlockPowerCableDatas.Add(tbpd);
        BuildPowerSystem bps = CreateBuildPowerSystem();

        bps.SetCheckUpdate(true);
        bps.IsConnector = true;
        bps.IsMPConnector = isMPConnector; ;

        ClearSTB();
        GetRightTerrainBlockPowerCableDataInDirectionMPConnector(bps.OwnerID, tbpd.LinkedBuildComponent, GetTerrainBlockPowerCableDataOfEntry, tbpd.TerrainBlock, tbpd.BuildComponentPowerCable.BuildPowerCableInfoSingle.DirectionType, tbpd.BuildComponentPowerCable.BuildPowerCableInfoSingle.Type == BuildComponentPowerCable.TYPE.WALLUP, STBPCD);
        foreach (TerrainBlockPowerCableData tbpdC in STBPCD)
        {
            if (tbpdC != null)
            {
                LinkBuildPowerSystems(tbpdC.BuildPowerSystem, bps);
            }
        }
    }

    /// <summary>
    /// Links are symmetric and never duplicated; each side is only added when it is missing.
    /// </summary>
    private void LinkBuildPowerSystems(BuildPowerSystem b0, BuildPowerSystem b1)
    {
        if (!b0.LinkedConnectorBuildPowerSystems.Contains(b1))
            b0.LinkedConnectorBuildPowerSystems.Add(b1);

        if (!b1.LinkedConnectorBuildPowerSystems.Contains(b0))
            b1.LinkedConnectorBuildPowerSystems.Add(b0);
    }

    private void UnlinkBuildPowerSystems(BuildPowerSystem b0, BuildPowerSystem b1)
    {
        b0.LinkedConnectorBuildPowerSystems.Remove(b1);
        b1.LinkedConnectorBuildPowerSystems.Remove(b0);
    }

    /// <summary>
    /// The connector is dissolved and its cable merges back into its neighbours as a normal cable.
    /// The merged system is then forced to switch on, because a system that is no longer a switch
    /// must not stay off.
    /// </summary>
    public void RemovePowerSwitch(BuildComponentPowerSwitch buildComponentPowerSwitch)
    {
        string key = BMF.GetPCKey(TF.TerrainBlockBottomBlock(buildComponentPowerSwitch.TerrainBlock), BuildingManager.DIRECTION_TYPE.TOP);

        if (!TerrainBlockPowerCableDatas.ContainsKey(key))
            return;

        TerrainBlockPowerCableData tbpd = TerrainBlockPowerCableDatas[key];

        RemoveConnector(key);

        ChangePowerSwitchState(buildComponentPowerSwitch, true);
    }
    public void RemovePowerCableMPConnector(BuildComponentPowerCableMPConnector buildComponentPowerCableMPConnector)
    {
        string key = BMF.GetPCKey(TF.TerrainBlockBottomBlock(buildComponentPowerCableMPConnector.TerrainBlock), BuildingManager.DIRECTION_TYPE.TOP);

        if (!TerrainBlockPowerCableDatas.ContainsKey(key))
            return;

        RemoveConnector(key);

        TerrainBlockPowerCableData tbpd = TerrainBlockPowerCableDatas[key];
        tbpd.BuildPowerSystem.ResetMaterials();
    }

    /// <summary>
    /// Reverses AddConnector. Links to neighbours are dropped, connector flags and the attached
    /// component are cleared, the connector system is removed, and the cable is re-added as if it
    /// had just been placed. Because the component is cleared first, the re-add applies the full
    /// owner filter.
    /// </summary>
    private void RemoveConnector(string key)
    {
        TerrainBlockPowerCableData tbpd = TerrainBlockPowerCableDatas[key];

        ClearSTB();
        GetRightTerrainBlockPowerCableDataInDirectionMPConnector(tbpd.BuildPowerSystem.OwnerID, tbpd.LinkedBuildComponent, GetTerrainBlockPowerCableDataOfEntry, tbpd.TerrainBlock, tbpd.BuildComponentPowerCable.BuildPowerCableInfoSingle.DirectionType, tbpd.BuildComponentPowerCable.BuildPowerCableInfoSingle.Type == BuildComponentPowerCable.TYPE.WALLUP, STBPCD);
        foreach (TerrainBlockPowerCableData tbpdC in STBPCD)
        {
            if (tbpdC != null)
            {
                UnlinkBuildPowerSystems(tbpdC.BuildPowerSystem, tbpd.BuildPowerSystem);
            }
        }

        tbpd.IsConnectorSystem = false;
        tbpd.IsMPConnector = false;
        tbpd.BuildPowerSystem.IsConnector = false;
        tbpd.BuildPowerSystem.IsMPConnector = false;
        tbpd.LinkedBuildComponent = null;

        RemoveBuildPowerSystem(tbpd.BuildPowerSystem);

        RecalculateAddPowerCable(tbpd);
    }

    /// <summary>
    /// Stores the switch state on the connector system. A switch that is off blocks every walk over
    /// linked systems, because those walks skip systems whose IsSwitchOn is false. The connector
    /// and its linked neighbours are flagged for CheckUpdate so the change is picked up.
    /// </summary>
    public void ChangePowerSwitchState(BuildComponentPowerSwitch buildComponentPowerSwitch, bool value)
    {
        string key = BMF.GetPCKey(TF.TerrainBlockBottomBlock(buildComponentPowerSwitch.TerrainBlock), BuildingManager.DIRECTION_TYPE.TOP);

        if (!TerrainBlockPowerCableDatas.ContainsKey(key))
            return;

        TerrainBlockPowerCableData tbpd = TerrainBlockPowerCableDatas[key];

        tbpd.BuildPowerSystem.IsSwitchOn = value;
        tbpd.BuildPowerSystem.ResetMaterials();

        tbpd.BuildPowerSystem.SetCheckUpdate(true);

        foreach (BuildPowerSystem bps in tbpd.BuildPowerSystem.LinkedConnectorBuildPowerSystems)
        {
            bps.SetCheckUpdate(true);
        }
    }
    /// <summary>
    /// Only refreshes the materials of the MP connector's system; the links are left as they are.
    /// </summary>
    public void ChangePowerCableMPConnector(BuildComponentPowerCableMPConnector buildComponentPowerCableMPConnector)
    {
        string key = BMF.GetPCKey(TF.TerrainBlockBottomBlock(buildComponentPowerCableMPConnector.TerrainBlock), BuildingManager.DIRECTION_TYPE.TOP);

        if (!TerrainBlockPowerCableDatas.ContainsKey(key))
            return;

        TerrainBlockPowerCableData tbpd = TerrainBlockPowerCableDatas[key];

        tbpd.BuildPowerSystem.ResetMaterials();
    }
    #endregion
    #region Power

    /// <summary>
    /// Return Units per Frame from the real amount of power units per sec.
    /// </summary>
    /// <param name="powerUnits"></param>
    /// <returns></returns>
    public static float CreatePowerUnitsPerTime(float powerUnits)
    {
        // Scales a per-second amount by the tick length and then divides by 5. Example with a
        // DELTA of 0.1: 10 units give 10 × 0.1 / 5 = 0.2.
        return powerUnits * NTTimeManager.DELTA / 5;
    }
    #endregion

    #region HIGHLIGHT
    /// <summary>
    /// Restores the normal materials on every system.
    /// </summary>
    public void ResetHighLightColorsBuildPowerSystems()
    {
        foreach (KeyValuePair<int, BuildPowerSystem> entry in BuildPowerSystems)
        {
            entry.Value.ResetMaterials();
        }
    }

    /// <summary>
    /// Switches the highlight mode between ALWAYS and WHEN_IN_POWER_MODE, then reapplies the
    /// highlight.
    /// </summary>
    public void ResetHighLightedFrom()
    {
        Settings.POWERSYSTEM_MODE = Settings.POWERSYSTEM_MODE == Settings.POWERSYSTEMMODE.ALWAYS ? Settings.POWERSYSTEMMODE.WHEN_IN_POWER_MODE : Settings.POWERSYSTEMMODE.ALWAYS;
        MainManager.BuildingManager.BuildPowerManager.ResetHighLighted();
    }

    public bool isHighLightPowerCable = false;
    
    public void SetHighlightPowerCable(bool value)
    {
        // Nothing is done when the value is unchanged, which avoids touching the camera masks and
        // UI again.
        if (isHighLightPowerCable == value)
            return;

        isHighLightPowerCable = value;

        ResetHighLighted();
    }

    /// <summary>
    /// The highlight is shown in ALWAYS mode, or in WHEN_IN_POWER_MODE while cable highlighting is
    /// on; otherwise it is hidden. The top panel is refreshed afterwards.
    /// </summary>
    public void ResetHighLighted()
    {
        if (Settings.POWERSYSTEM_MODE == Settings.POWERSYSTEMMODE.ALWAYS)
        {
            SetHighLighted(true);
        }
        else if (Settings.POWERSYSTEM_MODE == Settings.POWERSYSTEMMODE.WHEN_IN_POWER_MODE && isHighLightPowerCable)
        {
            SetHighLighted(true);
        }
        else
        {
            SetHighLighted(false);
        }
        MainManager.UIManager.UITopMainPanelScript.UITopActionsPanelScript.ResetFromTransparentMode();
    }

    /// <summary>
    /// Sets or clears the highlight layer bit in the main camera's culling mask. The screenshot
    /// camera gets the main camera's mask with the same bit change, so screenshots match the view.
    /// </summary>
    private void SetHighLighted(bool isHighLighted)
    {
        IS_BUILDPOWER_SYSTEM_HIGHLIGHTED = isHighLighted;

        if (IS_BUILDPOWER_SYSTEM_HIGHLIGHTED)
        {
            MainManager.MainCamera.Camera.cullingMask |= 1 << Settings.LAYER_HIGHLIGT_POWERCABLE;
            MainManager.ScreenShotCam.Camera.cullingMask = MainManager.MainCamera.Camera.cullingMask | 1 << Settings.LAYER_HIGHLIGT_POWERCABLE;
        }
        else
        {
            MainManager.MainCamera.Camera.cullingMask &= ~(1 << Settings.LAYER_HIGHLIGT_POWERCABLE);
            MainManager.ScreenShotCam.Camera.cullingMask = MainManager.MainCamera.Camera.cullingMask & ~(1 << Settings.LAYER_HIGHLIGT_POWERCABLE);
        }
    }
    #endregion

    #region VIZUALIZER
    /// <summary>
    /// Connector markers keyed by the terrain block they sit on. Dictionary.Add allows one marker
    /// per block, and removal looks markers up by the same block.
    /// </summary>
    private Dictionary<TerrainBlock, VizualizerPowerConnector> cdict = new Dictionary<TerrainBlock, VizualizerPowerConnector>();

    private void DestroyAllVizualizers()
    {
        foreach (KeyValuePair<TerrainBlock, VizualizerPowerConnector> entry in cdict)
        {
            DestroyImmediate(entry.Value.gameObject);
        }
        cdict.Clear();
    }

    /// <summary>
    /// Creates a connector marker for a power component and places it at the bottom middle of the
    /// component's connector block. The material depends on the role and the owner. The type checks
    /// run from most specific to general, and the first match wins, so a new subtype must go above
    /// any branch that would also match it. A wall slot marker is raised by 0.2 units.
    /// </summary>
    public VizualizerPowerConnector CreatePowerConnector(BuildComponentBase buildComponent, bool isWallSlot = false)
    {
        GameObject connectorObject = Instantiate(PrefabPowerConector, transform);
        VizualizerPowerConnector vizualizerPowerConnector = connectorObject.GetComponent<VizualizerPowerConnector>();
        vizualizerPowerConnector.OwnerID = buildComponent.NTIdentity.OwnerID;

        if (buildComponent is BuildComponentLightningProtector)
        {
            BuildComponentLightningProtector bc = (BuildComponentLightningProtector)buildComponent;
            vizualizerPowerConnector.transform.position = TF.GetTerrainBlockGlobalBottomMiddlePosition(bc.TerrainBlock);
            vizualizerPowerConnector.MeshRenderer.sharedMaterial = AIPlayerManager.GetPowerMaterials(buildComponent.NTIdentity.OwnerID).MaterialPowerConnectorLightingProtectorH;

            cdict.Add(bc.TerrainBlock, vizualizerPowerConnector);
            return vizualizerPowerConnector;
        }
        else if (buildComponent is BuildComponentPowerGenerator)
        {
            BuildComponentPowerGenerator bc = (BuildComponentPowerGenerator)buildComponent;
            vizualizerPowerConnector.transform.position = TF.GetTerrainBlockGlobalBottomMiddlePosition(bc.BCM.BCMPowerGeneratorController.TerrainBlockConnector);
            vizualizerPowerConnector.MeshRenderer.sharedMaterial = AIPlayerManager.GetPowerMaterials(buildComponent.NTIdentity.OwnerID).MaterialPowerConnectorGeneratorH;

            cdict.Add(bc.BCM.BCMPowerGeneratorController.TerrainBlockConnector, vizualizerPowerConnector);
        }
        else if (buildComponent is BuildComponentConsumer)
        {
            BuildComponentConsumer bc = (BuildComponentConsumer)buildComponent;
            vizualizerPowerConnector.transform.position = TF.GetTerrainBlockGlobalBottomMiddlePosition(bc.BCM.BCMPowerConsumerController.TerrainBlockConnector);
            if (isWallSlot)
                vizualizerPowerConnector.transform.position += new Vector3(0, 0.2f, 0);
            vizualizerPowerConnector.MeshRenderer.sharedMaterial = AIPlayerManager.GetPowerMaterials(buildComponent.NTIdentity.OwnerID).MaterialPowerConnectorConsumerH;

            cdict.Add(bc.BCM.BCMPowerConsumerController.TerrainBlockConnector, vizualizerPowerConnector);
        }
        else if (buildComponent is BuildComponentPowerStorage)
        {
            BuildComponentPowerStorage bc = (BuildComponentPowerStorage)buildComponent;
            vizualizerPowerConnector.transform.position = TF.GetTerrainBlockGlobalBottomMiddlePosition(bc.BCM.BCMPowerBatteryController.TerrainBlockConnector);
            vizualizerPowerConnector.MeshRenderer.sharedMaterial = AIPlayerManager.GetPowerMaterials(buildComponent.NTIdentity.OwnerID).MaterialPowerConnectorStorageH;

            cdict.Add(bc.BCM.BCMPowerBatteryController.TerrainBlockConnector, vizualizerPowerConnector);
        }

        else if (buildComponent is BuildComponent && ((BuildComponent)buildComponent).BCM.IsPowerConsumer() && ((BuildComponent)buildComponent).BCM.BCMPowerConsumerController.TerrainBlockConnector != null)
        {
            BuildComponent bc = (BuildComponent)buildComponent;
            vizualizerPowerConnector.transform.position = TF.GetTerrainBlockGlobalBottomMiddlePosition(bc.BCM.BCMPowerConsumerController.TerrainBlockConnector);
            if (isWallSlot)
                vizualizerPowerConnector.transform.position += new Vector3(0, 0.2f, 0);
            vizualizerPowerConnector.MeshRenderer.sharedMaterial = AIPlayerManager.GetPowerMaterials(buildComponent.NTIdentity.OwnerID).MaterialPowerConnectorConsumerH;

            cdict.Add(bc.BCM.BCMPowerConsumerController.TerrainBlockConnector, vizualizerPowerConnector);
        }

        else if (buildComponent is BuildComponent && ((BuildComponent)buildComponent).BCM.BCMPowerGeneratorController != null && ((BuildComponent)buildComponent).BCM.BCMPowerGeneratorController.TerrainBlockConnector != null)
        {
            BuildComponent bc = (BuildComponent)buildComponent;
            vizualizerPowerConnector.transform.position = TF.GetTerrainBlockGlobalBottomMiddlePosition(bc.BCM.BCMPowerGeneratorController.TerrainBlockConnector);
            vizualizerPowerConnector.MeshRenderer.sharedMaterial = AIPlayerManager.GetPowerMaterials(buildComponent.NTIdentity.OwnerID).MaterialPowerConnectorGeneratorH;

            cdict.Add(bc.BCM.BCMPowerGeneratorController.TerrainBlockConnector, vizualizerPowerConnector);
        }

        else if (buildComponent is BuildComponentPrePowerGenerator)
        {
            BuildComponentPrePowerGenerator bc = (BuildComponentPrePowerGenerator)buildComponent;
            if (bc.TerrainBlockConnector == null)
                return null;
            vizualizerPowerConnector.transform.position = TF.GetTerrainBlockGlobalBottomMiddlePosition(bc.TerrainBlockConnector);
            vizualizerPowerConnector.MeshRenderer.sharedMaterial = AIPlayerManager.GetPowerMaterials(buildComponent.NTIdentity.OwnerID).MaterialPowerConnectorPre;

            cdict.Add(bc.TerrainBlockConnector, vizualizerPowerConnector);
        }
        else if (buildComponent is BuildComponentPreWallSlotComponent)
        {
            BuildComponentPreWallSlotComponent bc = (BuildComponentPreWallSlotComponent)buildComponent;
            if (bc.TerrainBlockConnector == null)
                return null;
            vizualizerPowerConnector.transform.position = TF.GetTerrainBlockGlobalBottomMiddlePosition(bc.TerrainBlockConnector);
            vizualizerPowerConnector.transform.position += new Vector3(0, 0.2f, 0);
            vizualizerPowerConnector.MeshRenderer.sharedMaterial = AIPlayerManager.GetPowerMaterials(buildComponent.NTIdentity.OwnerID).MaterialPowerConnectorPre;

            cdict.Add(bc.TerrainBlockConnector, vizualizerPowerConnector);
        }
        else if (buildComponent is BuildComponentPreConsumer)
        {
            BuildComponentPreConsumer bc = (BuildComponentPreConsumer)buildComponent;

            if (bc.TerrainBlockConnector == null)
                return null;

            vizualizerPowerConnector.transform.position = TF.GetTerrainBlockGlobalBottomMiddlePosition(bc.TerrainBlockConnector);
            vizualizerPowerConnector.MeshRenderer.sharedMaterial = AIPlayerManager.GetPowerMaterials(buildComponent.NTIdentity.OwnerID).MaterialPowerConnectorPre;

            cdict.Add(bc.TerrainBlockConnector, vizualizerPowerConnector);
        }
        else if (buildComponent is BuildComponentPrePowerStorage)
        {
            BuildComponentPrePowerStorage bc = (BuildComponentPrePowerStorage)buildComponent;

            if (bc.TerrainBlockConnector == null)
                return null;

            vizualizerPowerConnector.transform.position = TF.GetTerrainBlockGlobalBottomMiddlePosition(bc.TerrainBlockConnector);
            vizualizerPowerConnector.MeshRenderer.sharedMaterial = AIPlayerManager.GetPowerMaterials(buildComponent.NTIdentity.OwnerID).MaterialPowerConnectorPre;

            cdict.Add(bc.TerrainBlockConnector, vizualizerPowerConnector);
        }
        return vizualizerPowerConnector;
    }

    /// <summary>
    /// Switches get their own marker prefab, placed on the switch's block. A built switch uses the
    /// owner's switch material, and a pre-placed switch uses the pre-placed material.
    /// </summary>
    public VizualizerPowerConnector TryCreatePowerSwitchConntector(BuildComponentBase buildComponent)
    {
        if (buildComponent is BuildComponentPowerSwitch)
        {
            GameObject connectorObject = Instantiate(PrefabPowerConectorSwitch, transform);
            VizualizerPowerConnector vizualizerPowerConnector = connectorObject.GetComponent<VizualizerPowerConnector>();
            vizualizerPowerConnector.OwnerID = buildComponent.NTIdentity.OwnerID;
            vizualizerPowerConnector.transform.position = TF.GetTerrainBlockGlobalBottomMiddlePosition(buildComponent.TerrainBlock);
            vizualizerPowerConnector.MeshRenderer.sharedMaterial = AIPlayerManager.GetPowerMaterials(buildComponent.NTIdentity.OwnerID).MaterialPowerConnectorLightingProtectorH;

            cdict.Add(buildComponent.TerrainBlock, vizualizerPowerConnector);
            return vizualizerPowerConnector;
        }
        else if (buildComponent is BuildComponentPre && ((BuildComponentPre)buildComponent).IsPowerSwitch)
        {
            GameObject connectorObject = Instantiate(PrefabPowerConectorSwitch, transform);
            VizualizerPowerConnector vizualizerPowerConnector = connectorObject.GetComponent<VizualizerPowerConnector>();
            vizualizerPowerConnector.OwnerID = buildComponent.NTIdentity.OwnerID;
            vizualizerPowerConnector.transform.position = TF.GetTerrainBlockGlobalBottomMiddlePosition(buildComponent.TerrainBlock);
            vizualizerPowerConnector.MeshRenderer.sharedMaterial = AIPlayerManager.GetPowerMaterials(buildComponent.NTIdentity.OwnerID).MaterialPowerConnectorPre;

            cdict.Add(buildComponent.TerrainBlock, vizualizerPowerConnector);
            return vizualizerPowerConnector;
        }
        return null;
    }

    /// <summary>
    /// Removes the marker using the same type order and key choice as CreatePowerConnector, so the
    /// key matches the one the marker was stored under. The key must be present, because the
    /// dictionary indexer throws on a missing key.
    /// </summary>
    public void RemovePowerConnector(BuildComponentBase buildComponent)
    {
        VizualizerPowerConnector vizualizerPowerConnector = null;
        if (buildComponent is BuildComponentLightningProtector)
        {
            BuildComponentLightningProtector bc = (BuildComponentLightningProtector)buildComponent;
            vizualizerPowerConnector = cdict[bc.TerrainBlock];
            cdict.Remove(bc.TerrainBlock);
        }
        else if (buildComponent is BuildComponentPowerGenerator)
        {
            BuildComponentPowerGenerator bc = (BuildComponentPowerGenerator)buildComponent;
            vizualizerPowerConnector = cdict[bc.BCM.BCMPowerGeneratorController.TerrainBlockConnector];
            cdict.Remove(bc.BCM.BCMPowerGeneratorController.TerrainBlockConnector);
        }
        else if (buildComponent is BuildComponentConsumer)
        {
            BuildComponentConsumer bc = (BuildComponentConsumer)buildComponent;
            vizualizerPowerConnector = cdict[bc.BCM.BCMPowerConsumerController.TerrainBlockConnector];
            cdict.Remove(bc.BCM.BCMPowerConsumerController.TerrainBlockConnector);
        }
        else if (buildComponent is BuildComponentPowerStorage)
        {
            BuildComponentPowerStorage bc = (BuildComponentPowerStorage)buildComponent;
            vizualizerPowerConnector = cdict[bc.BCM.BCMPowerBatteryController.TerrainBlockConnector];
            cdict.Remove(bc.BCM.BCMPowerBatteryController.TerrainBlockConnector);
        }
        else if (buildComponent is BuildComponent && ((BuildComponent)buildComponent).BCM.IsPowerConsumer() && ((BuildComponent)buildComponent).BCM.BCMPowerConsumerController.TerrainBlockConnector != null)
        {
            BuildComponent bc = (BuildComponent)buildComponent;
            vizualizerPowerConnector = cdict[bc.BCM.BCMPowerConsumerController.TerrainBlockConnector];
            cdict.Remove(bc.BCM.BCMPowerConsumerController.TerrainBlockConnector);
        }
        else if (buildComponent is BuildComponent && ((BuildComponent)buildComponent).BCM.BCMPowerGeneratorController != null && ((BuildComponent)buildComponent).BCM.BCMPowerGeneratorController.TerrainBlockConnector != null)
        {
            BuildComponent bc = (BuildComponent)buildComponent;
            vizualizerPowerConnector = cdict[bc.BCM.BCMPowerGeneratorController.TerrainBlockConnector];
            cdict.Remove(bc.BCM.BCMPowerGeneratorController.TerrainBlockConnector);
        }

        else if (buildComponent is BuildComponentPrePowerGenerator)
        {
            BuildComponentPrePowerGenerator bc = (BuildComponentPrePowerGenerator)buildComponent;
            if (bc.TerrainBlockConnector == null)
                return;

            vizualizerPowerConnector = cdict[bc.TerrainBlockConnector];
            cdict.Remove(bc.TerrainBlockConnector);
        }
        else if (buildComponent is BuildComponentPreWallSlotComponent)
        {
            BuildComponentPreWallSlotComponent bc = (BuildComponentPreWallSlotComponent)buildComponent;
            if (bc.TerrainBlockConnector == null)
                return;

            vizualizerPowerConnector = cdict[bc.TerrainBlockConnector];
            cdict.Remove(bc.TerrainBlockConnector);
        }
        else if (buildComponent is BuildComponentPreConsumer)
        {
            BuildComponentPreConsumer bc = (BuildComponentPreConsumer)buildComponent;
            if (bc.TerrainBlockConnector == null)
                return;

            vizualizerPowerConnector = cdict[bc.TerrainBlockConnector];
            cdict.Remove(bc.TerrainBlockConnector);
        }
        else if (buildComponent is BuildComponentPrePowerStorage)
        {
            BuildComponentPrePowerStorage bc = (BuildComponentPrePowerStorage)buildComponent;
            if (bc.TerrainBlockConnector == null)
                return;

            vizualizerPowerConnector = cdict[bc.TerrainBlockConnector];
            cdict.Remove(bc.TerrainBlockConnector);
        }

        if (vizualizerPowerConnector != null)
        {
            DestroyImmediate(vizualizerPowerConnector.gameObject);
        }
    }

    /// <summary>
    /// Removes and destroys the marker of a built or pre-placed switch, looked up by the switch's
    /// block.
    /// </summary>
    public VizualizerPowerConnector TryRemovePowerSwitchConntector(BuildComponentBase buildComponent)
    {
        if (buildComponent is BuildComponentPowerSwitch)
        {
            VizualizerPowerConnector vizualizerPowerConnector = cdict[buildComponent.TerrainBlock];
            cdict.Remove(buildComponent.TerrainBlock);

            if (vizualizerPowerConnector != null)
            {
                DestroyImmediate(vizualizerPowerConnector.gameObject);
            }
        }
        else if (buildComponent is BuildComponentPre && ((BuildComponentPre)buildComponent).IsPowerSwitch)
        {
            VizualizerPowerConnector vizualizerPowerConnector = cdict[buildComponent.TerrainBlock];
            cdict.Remove(buildComponent.TerrainBlock);

            if (vizualizerPowerConnector != null)
            {
                DestroyImmediate(vizualizerPowerConnector.gameObject);
            }
        }

        return null;
    }
    #endregion

    #region CLASSES
    /// <summary>
    /// One placed cable: its block and component, the system it belongs to, and whether it acts as
    /// a connector. IsMarkedSearch and SearchID are scratch fields for the flood fills, and the
    /// code that sets them resets them before returning.
    /// </summary>
    public class TerrainBlockPowerCableData
    {
        public TerrainBlock TerrainBlock;
        public BuildComponentPowerCable BuildComponentPowerCable;
        public BuildPowerSystem BuildPowerSystem;
        public bool IsConnectorSystem;
        public bool IsMPConnector;
        public bool IsMarkedSearch;
        public int SearchID;

        public BuildComponent LinkedBuildComponent;

        public void Clear()
        {
            LinkedBuildComponent = null;
            IsMarkedSearch = false;
        }
    }

    /// <summary>
    /// Totals summed over one connected group during RecalculateAllPowerSystems. The fields are
    /// filled through ref parameters, so Clear must zero them before the object starts a new group.
    /// </summary>
    public class BuildPowerSystemInfo : TPoolMember
    {
        public int TotalBuildComponentsCount;
        public float TotalGeneratorPowerUnitsMax;
        public float TotalStoragePowerUnitsMax;

        public float TotalGeneratorPowerUnits;
        public float TotalStoragePowerUnits;
        public float TotalConsumerPowerUnits;

        public int TotalStoragesNotEmpty;
        public int TotalStoragesNotMaxLoaded;

        public override void Clear()
        {
            TotalBuildComponentsCount = 0;
            TotalGeneratorPowerUnitsMax = 0;
            TotalStoragePowerUnitsMax = 0;

            TotalGeneratorPowerUnits = 0;
            TotalStoragePowerUnits = 0;
            TotalConsumerPowerUnits = 0;

            TotalStoragesNotEmpty = 0;
            TotalStoragesNotMaxLoaded = 0;
        }
    }

    /// <summary>
    /// One list of adjacent connector systems per fragment found while splitting a system after a
    /// removal. There are six lists, so SearchIDs 0 to 5 are the only fragment indices it can
    /// record.
    /// </summary>
    private class BuildPowerSystemSearchIDLink
    {
        public List<List<BuildPowerSystem>> LinkedBuildPowerSystems = new List<List<BuildPowerSystem>>(6);

        public BuildPowerSystemSearchIDLink()
        {
            for (int i = 0; i < 6; i++)
            {
                LinkedBuildPowerSystems.Add(new List<BuildPowerSystem>());
            }
        }

        public void Clear()
        {
            for (int i = 0; i < 6; i++)
            {
                LinkedBuildPowerSystems[i].Clear();
            }
        }
    }
    #endregion
}
