/*
 * Groups one power network's cable blocks with the generator, battery and consumer controllers
 * attached to it, and tracks whether that network has power. ReInit makes sure the network's
 * highlight material exists, then Relink rebuilds the controller lists by scanning the building
 * manager's global lists and recomputes capacity totals, and ResetMaterials colors the cables. On
 * the server, TrySetPowerServer switches power only on a state change and passes it to the
 * consumers. The totals and storage methods add into caller-held ref values or charge and drain
 * batteries.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildPowerSystem : TPoolMember
{
    public int ID;

    public bool IsConnector;
    public bool IsMPConnector;
    public bool IsMarkedSearch;
    public List<BuildPowerSystem> LinkedConnectorBuildPowerSystems = new List<BuildPowerSystem>();

    public Material MaterialH;

    public int OwnerID;

    public BuildPowerManager.BuildPowerSystemInfo BuildPowerSystemInfo;

    public List<BCMPowerGeneratorController> BCMPowerGeneratorControllers = new List<BCMPowerGeneratorController>();
    public List<BCMPowerBatteryController> BCMPowerBatteryControllers = new List<BCMPowerBatteryController>();
    public List<BCMPowerConsumerController> BCMPowerConsumerControllers = new List<BCMPowerConsumerController>();
    public List<BuildPowerManager.TerrainBlockPowerCableData> TerrainBlockPowerCableDatas = new List<BuildPowerManager.TerrainBlockPowerCableData>();

    public int TotalBuildComponentsCount;
    public float TotalGeneratorPowerUnitsMax;
    public float TotalStoragePowerUnitsMax;
    public float CurrentPowerUnits;
    public bool IsNoPowerGeneratorConnected;
    public bool IsHavePower;

    public bool IsSwitchOn = true;

    public bool CheckUpdate { get; private set; }

    /// <summary>
    /// Ignored unless running as server with the scene loaded, so CheckUpdate keeps its old value
    /// otherwise. Passing true also raises the manager-wide CHECK_UPDATE_FOUND flag, and passing
    /// false never lowers it.
    /// </summary>
    public void SetCheckUpdate(bool checkUpdate)
    {
        if (!NTSettings.IsServer())
            return;
        if (!NTSettings.IS_SCENE_LOADED)
            return;

        CheckUpdate = checkUpdate;
        if (CheckUpdate)
        {
            BuildPowerManager.CHECK_UPDATE_FOUND = true;
        }
    }

    public void DestroyAll()
    {
        if (MaterialH != null)
        {
            // The field is not nulled, but Unity's == treats a destroyed object as null, so a
            // later ReInit creates a fresh material.
            Object.DestroyImmediate(MaterialH);
        }

        Clear();
    }

    /// <summary>
    /// Empties the lists and resets flags and totals. ID, OwnerID, BuildPowerSystemInfo and
    /// MaterialH are left as they are, so a reused instance keeps its material.
    /// </summary>
    public override void Clear()
    {
        LinkedConnectorBuildPowerSystems.Clear();
        BCMPowerGeneratorControllers.Clear();
        BCMPowerBatteryControllers.Clear();
        BCMPowerConsumerControllers.Clear();
        TerrainBlockPowerCableDatas.Clear();

        IsSwitchOn = true;
        IsConnector = false;
        IsMPConnector = false;
        IsMarkedSearch = false;

        TotalBuildComponentsCount = 0;
        TotalGeneratorPowerUnitsMax = 0.0f;
        CurrentPowerUnits = 0.0f;
        IsNoPowerGeneratorConnected = false;
        IsHavePower = false;
    }

    /// <summary>
    /// The material must exist before Relink assigns it to the cable renderers and before
    /// ResetMaterials sets its color.
    /// </summary>
    public void ReInit()
    {
        if (MaterialH == null)
            MaterialH = new Material(MainManager.BuildingManager.BuildPowerManager.MaterialPowerCableH);

        Relink();
        ResetMaterials();
    }

    /// <summary>
    /// noPower is inverted before the comparison. For example, with IsHavePower true and noPower
    /// true, the values differ, so SetPower(false) runs and the method returns true. Matching
    /// states, or a non-server caller, return false with nothing changed.
    /// </summary>
    public bool TrySetPowerServer(long timeStamp, bool noPower)
    {
        if (!NTSettings.IsServer())
            return false;

        if (!noPower != IsHavePower)
        {
            SetPower(timeStamp, !noPower);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Has no server check of its own. The same timestamp and state go to each consumer's BCM.
    /// Generators and batteries are not told.
    /// </summary>
    public void SetPower(long timeStamp, bool isPowerOn)
    {
        IsHavePower = isPowerOn;

        foreach (var X in BCMPowerConsumerControllers)
        {
            X.BCM.SetPower(timeStamp, isPowerOn);
        }

        ResetMaterials();
    }

    /// <summary>
    /// Because every cable of the network shares MaterialH, one SetColor recolors the whole
    /// network. An MP connector always shows yellow. A connector shows its switch state. Any other
    /// system shows its power state.
    /// </summary>
    public void ResetMaterials()
    {
        if (IsMPConnector)
        {
            MaterialH.SetColor("_ColorHighLight", Color.yellow);
        }
        else if (IsConnector)
        {
            if (IsSwitchOn)
            {
                MaterialH.SetColor("_ColorHighLight", AIPlayerManager.GetGeneralMaterials(OwnerID).MCs.ColorPowerCableSwitchOn);
            }
            else
            {
                MaterialH.SetColor("_ColorHighLight", AIPlayerManager.GetGeneralMaterials(OwnerID).MCs.ColorPowerCableSwitchOff);
            }
        }
        else
        {
            if (!IsHavePower)
            {
                MaterialH.SetColor("_ColorHighLight", AIPlayerManager.GetGeneralMaterials(OwnerID).MCs.ColorPowerCableNoPower);
            }
            else
            {
                MaterialH.SetColor("_ColorHighLight", AIPlayerManager.GetGeneralMaterials(OwnerID).MCs.ColorPowerCablePower);
            }
        }
    }

    /// <summary>
    /// Rebuilds the three controller lists from the building manager's lists of every controller.
    /// Each one is kept only if its cable entry belongs to this system.
    /// </summary>
    private void Relink()
    {
        BCMPowerGeneratorControllers.Clear();
        BCMPowerBatteryControllers.Clear();
        BCMPowerConsumerControllers.Clear();

        foreach (BuildPowerManager.TerrainBlockPowerCableData tBPCD in TerrainBlockPowerCableDatas)
        {
            // Uses sharedMaterial, not material, so all cables use the one instance and no
            // per-renderer copy is made.
            tBPCD.BuildComponentPowerCable.MeshRendererHighLight.sharedMaterial = MaterialH;
        }

        foreach (var X in MainManager.BuildingManager.BCMPowerGeneratorControllers)
        {
            // The cable is looked for in the block directly beneath the connector, entered from
            // its top side.
            var v1 = TF.TerrainBlockBottomBlock(X.TerrainBlockConnector);
            var v2 = BuildPowerManager.GetTerrainBlockPowerCableDataOfEntry(v1, BuildingManager.DIRECTION_TYPE.TOP);

            if (v2 != null)
            {
                if (v2.BuildPowerSystem == this)
                {
                    // Records on the cable entry which component it feeds.
                    v2.LinkedBuildComponent = X.BCM.buildComponent;
                    BCMPowerGeneratorControllers.Add(X);
                }
            }
        }

        foreach (var X in MainManager.BuildingManager.BCMPowerBatteryControllers)
        {
            var v1 = TF.TerrainBlockBottomBlock(X.TerrainBlockConnector);
            var v2 = BuildPowerManager.GetTerrainBlockPowerCableDataOfEntry(v1, BuildingManager.DIRECTION_TYPE.TOP);

            if (v2 != null)
            {
                if (v2.BuildPowerSystem == this)
                {
                    v2.LinkedBuildComponent = X.BCM.buildComponent;
                    BCMPowerBatteryControllers.Add(X);
                }
            }
        }

        // CONSUMERS //

        foreach (var X in MainManager.BuildingManager.BCMPowerConsumerControllers)
        {
            var v1 = TF.TerrainBlockBottomBlock(X.TerrainBlockConnector);
            var v2 = BuildPowerManager.GetTerrainBlockPowerCableDataOfEntry(v1, BuildingManager.DIRECTION_TYPE.TOP);
            // Consumers may also connect through the block two below their connector.
            var v3 = TF.TerrainBlockBottomBlock(TF.TerrainBlockBottomBlock(X.TerrainBlockConnector));
            var v4 = BuildPowerManager.GetTerrainBlockPowerCableDataOfEntry(v3, BuildingManager.DIRECTION_TYPE.TOP);

            if (v2 != null)
            {
                if (v2.BuildPowerSystem == this)
                {
                    v2.LinkedBuildComponent = X.BCM.buildComponent;
                    BCMPowerConsumerControllers.Add(X);
                }
            }

            // The two-below cable counts only when there is no cable directly below. For example,
            // a consumer with no cable one block down and this system's cable two blocks down is
            // added. A consumer whose cable directly below belongs to another system is never
            // linked here through the lower one.
            if (v2 == null)
            {
                if (v4 != null)
                {
                    if (v4.BuildPowerSystem == this)
                    {
                        v4.LinkedBuildComponent = X.BCM.buildComponent;
                        BCMPowerConsumerControllers.Add(X);
                    }
                }
            }
        }

        // CALCULATIONS //

        TotalGeneratorPowerUnitsMax = 0.0f;
        // Capacity totals are rebuilt from scratch: generators contribute ProducingUnits and
        // batteries contribute MaxUnits, whatever their on or off state.
        TotalStoragePowerUnitsMax = 0.0f;
        foreach (var X in BCMPowerGeneratorControllers)
        {
            TotalGeneratorPowerUnitsMax += X.ProducingUnits;
        }
        foreach (var X in BCMPowerBatteryControllers)
        {
            TotalStoragePowerUnitsMax += X.MaxUnits;
        }

        TotalBuildComponentsCount = (
            BCMPowerGeneratorControllers.Count +
            BCMPowerBatteryControllers.Count +
            BCMPowerConsumerControllers.Count
        );
    }

    /// <summary>
    /// Adds this system's values to the running sums, so the caller has to zero them before summing
    /// across systems.
    /// </summary>
    public void UpdateStats(ref int totalBuildComponentsCount, ref float totalGeneratorPowerUnitsMax)
    {
        totalBuildComponentsCount += TotalBuildComponentsCount;
        totalGeneratorPowerUnitsMax += TotalGeneratorPowerUnitsMax;
    }

    /// <summary>
    /// Adds live values into the caller's totals. Generators count only when on and valid.
    /// Consumers count only when on and not overpowered.
    /// </summary>
    public void GetCurrentTotalValues(ref float totalGeneratorPowerUnits, ref float totalConsumerPowerUnits, ref float totalStoragePowerUnits, ref float totalStoragePowerUnitsMax, ref int totalStoragesNotEmpty, ref int totalStoragesNotMaxLoaded)
    {
        foreach (var X in BCMPowerGeneratorControllers)
        {
            if (!X.IsOnAndValid())
                continue;

            totalGeneratorPowerUnits += X.GetCurrentProduceUnits();
        }
        foreach (var X in BCMPowerConsumerControllers)
        {
            if (!X.IsOnCurrent())
                continue;
            if (X.BCM.IsOverPowered())
                continue;

            totalConsumerPowerUnits += X.GetCurrentConsumeUnits();
        }
        foreach (var X in BCMPowerBatteryControllers)
        {
            if (!X.IsOnCurrent())
                continue;

            totalStoragePowerUnits += X.GetCurrentPowerUnits();
            // Charge and capacity count for every battery that is on, even an overpowered one. The
            // two counters below skip overpowered batteries.
            totalStoragePowerUnitsMax += X.MaxUnits;

            if (!X.IsMaxLoaded())
            {
                if (!X.BCM.IsOverPowered())
                {
                    totalStoragesNotMaxLoaded += 1;
                }
            }

            // A battery that is partly charged counts as both not full and not empty.
            if (!X.IsEmpty())
            {
                if (!X.BCM.IsOverPowered())
                {
                    totalStoragesNotEmpty += 1;
                }
            }
        }
    }

    /// <summary>
    /// Charges each battery that is on, not overpowered and not full, by the given factor.
    /// </summary>
    public void UpdateStoragesLoad(float factor)
    {
        // Backup
        foreach (var X in BCMPowerBatteryControllers)
        {
            if (!X.IsOnCurrent())
                continue;
            if (X.BCM.IsOverPowered())
                continue;
            if (X.IsMaxLoaded())
                continue;

            X.LoadStorage(factor);
        }
    }

    public void UpdateStoragesConsume(float factor)
    {
        // Backup
        foreach (var X in BCMPowerBatteryControllers)
        {
            if (!X.IsOnCurrent())
                continue;
            if (X.BCM.IsOverPowered())
                continue;
            // Empty batteries are skipped, just as full ones are skipped when charging.
            if (X.IsEmpty())
                continue;

            // The factor is negated here, so callers pass a positive amount to drain.
            X.ConsumeStorage(-factor);
        }
    }
}
