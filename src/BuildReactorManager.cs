using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is the manager for all the functionality needed for the reactor build components
/// </summary>
public static class BuildReactorManager
{
    public enum COMPONENT_TYPE
    {
        //has to be in same order as the enum in the itembuildcomponentreactorcomponent 
        REACTOR, COOLING, CONSOLE
    }

    /// <summary>
    /// Key matching ignores case, e.g. "cooling" gives COOLING. An unknown key, and also a null
    /// key, falls back to REACTOR.
    /// </summary>
    public static COMPONENT_TYPE GetComponentTypeOfKey(string key)
    {
        try
        {
            return (COMPONENT_TYPE)Enum.Parse(typeof(COMPONENT_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return COMPONENT_TYPE.REACTOR;
        }
    }




    /// <summary>
    /// Each saved ID must already resolve to a reactor component; a missing object throws here.
    /// </summary>
    public static void LoadReactorComponentAfter(SaveBuildComponents save)
    {
        foreach (SaveBuildComponentReactorComponent save0 in save.SaveBuildComponentsReactorComponent)
        {
            NTIdentityManager.GetObjectAs<BuildComponentReactorComponent>(save0.SaveNTIdentity.ID).LoadBuildComponentReactorComponentAfter(save0);
        }
    }



    /// <summary>
    /// Unlinking is done from the partner's side for each of the three possible partners; no
    /// partner link means no call.
    /// </summary>
    public static void DisconnectReactorComponent(BuildComponentReactorComponent buildComponent)
    {
        if (buildComponent.ReactorComponentConnector.BuildComponentReactor != null)
            buildComponent.ReactorComponentConnector.BuildComponentReactor.ReactorComponentConnector.TryUnlinkBuildComponent(buildComponent);
        if (buildComponent.ReactorComponentConnector.BuildComponentConsole != null)
            buildComponent.ReactorComponentConnector.BuildComponentConsole.ReactorComponentConnector.TryUnlinkBuildComponent(buildComponent);
        if (buildComponent.ReactorComponentConnector.BuildComponentCooling != null)
            buildComponent.ReactorComponentConnector.BuildComponentCooling.ReactorComponentConnector.TryUnlinkBuildComponent(buildComponent);

    }

    public static void CheckBuildReactorComponentValid(BuildFurnitureInfoTotal buildFurnitureInfoTotal, ref BuildModeInfoSingle buildModeInfoSingle, ref bool buildValid)
    {
        ItemBuildComponentReactorComponent item = buildFurnitureInfoTotal.ItemBuildComponent as ItemBuildComponentReactorComponent;

        if (item == null)
        {
            buildValid = false;
            return;
        }


    }

    ///////////////////////////////////////////////////////////////
    ///Utility for Connecting Reactor Components
    ///

    private static List<BuildComponent> reactorsToConnect = new List<BuildComponent>();

    /// <summary>
    /// Sends the nt over the network, broadcast from client to server
    /// </summary>
    public static void NTSendBuildComponentReactorComponentConnectClient(BuildComponent b0, BuildComponent b1)
    {
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentReactorComponentConnectClient(new NTS_BuildComponentReactorComponentConnect() {NTIdentityIDBuildComponent0 = b0.NTIdentity.ID, NTIdentityIDBuildComponent1 = b1.NTIdentity.ID });
    }
    /// <summary>
    /// Received from the client
    /// </summary>
    public static void NTBuildComponentReactorComponentConnectServer(NTS_BuildComponentReactorComponentConnect nts, int ownerID)
    {
        BuildComponentReactorComponent b0 = NTIdentityManager.GetObjectAs<BuildComponentReactorComponent>(nts.NTIdentityIDBuildComponent0);
        BuildComponentReactorComponent b1 = NTIdentityManager.GetObjectAs<BuildComponentReactorComponent>(nts.NTIdentityIDBuildComponent1);

        if (b0 == null || b1 == null || b0.NTIdentity.OwnerID != ownerID || b1.NTIdentity.OwnerID != ownerID) return; // not both exist or not both are owned by the connecting client
        if (IsComponentAlreadyConnected(b0, b1)) return; // are already connected in some way

        // Set before both the local apply and the broadcast, so the server and every client pass
        // the same time to SetCoolingOnOffFromExtern.
        nts.TimeStamp = NTTimeManager.NTTimeGame; // so that every client gets the same time stamp

        NTBuildComponentReactorComponentConnect(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentReactorComponentConnectServer(nts);
    }

    /// <summary>
    /// Received from the server
    /// </summary>
    public static void NTBuildComponentReactorComponentConnectClient(NTS_BuildComponentReactorComponentConnect nts)
    {
        NTBuildComponentReactorComponentConnect(nts);
    }

    /// <summary>
    /// Shared by server and client. It links both directions, then syncs state from whichever side
    /// holds the data: a cooling part takes its on/off state from its console, and a console
    /// initialises its values from its reactor and cooling parts.
    /// </summary>
    public static void NTBuildComponentReactorComponentConnect(NTS_BuildComponentReactorComponentConnect nts)
    {
        BuildComponentReactorComponent b0 = NTIdentityManager.GetObjectAs<BuildComponentReactorComponent>(nts.NTIdentityIDBuildComponent0);
        BuildComponentReactorComponent b1 = NTIdentityManager.GetObjectAs<BuildComponentReactorComponent>(nts.NTIdentityIDBuildComponent1);

        // Both sides are linked; IsComponentAlreadyConnected treats a link on either side as
        // connected.
        b0.ReactorComponentConnector.TryLinkBuildComponent(b1);
        b1.ReactorComponentConnector.TryLinkBuildComponent(b0);


        //only one need to transmit the state to the other
        if (b0.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType == COMPONENT_TYPE.COOLING)
        {
            // component 0 is a cooling component so
            BuildComponentReactorComponent bConsole = b0.GetConsole(); //the console can only be connected after the cooling component so this is okay
            if (bConsole != null)
                b0.SetCoolingOnOffFromExtern(bConsole.WantBoolConsoleCooling.CurrentValue, nts.TimeStamp);
        }

        if (b0.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType == COMPONENT_TYPE.CONSOLE)
        {
            BuildComponentReactorComponent bReactor = b0.GetReactor(); //only one else would not be possible
            BuildComponentReactorComponent bCooling = b0.GetCooling(); //only one else would not be possible
            //console does not need a nt to init
            if (bReactor != null)
            {
                b0.WantIntConsoleGeneration.Init(bReactor.ReactorCore.IsOn ? 1 : 0);
                b0.WantBoolConsoleAlarm.Init(bReactor.ReactorCore.IsAlarmOn);
            }
            if (bCooling != null)
            {
                b0.WantBoolConsoleCooling.Init(bCooling.BCM.BCMPowerConsumerController.IsOnCurrent());
            }
        }

        PlayerBuildComponentController.TryReInitBuildComponent(b0);
        PlayerBuildComponentController.TryReInitBuildComponent(b1);
    }

    /// <summary>
    /// Returns a list of all reactor build components around the buildcomponent that are not already connected.
    /// </summary>
    public static List<BuildComponent> GetReactorsToConnectList(BuildComponentReactorComponent buildComponent)
    {
        reactorsToConnect.Clear();

        // Fills BuildingManager's shared modified-block lists, which are cleared again before
        // returning so the next user starts empty.
        BuildingManager.FillInModifiedTerrainBlocks(buildComponent.ItemBuildComponent, buildComponent.TerrainBlock, buildComponent.RotationType);

        foreach (TerrainBlockReactorConnector tbrc in BuildingManager.ModifiedTerrainBlocksReactorConnector)
        {
            List<TerrainBlock> terrainBlocks = TF.GetTerrainBlocks4Direction(tbrc.TerrainBlock);

            foreach (TerrainBlock tb in terrainBlocks)
            {
                BuildComponentReactorComponent bcrc = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentReactorComponent>(tb);


                if (bcrc == null)
                    continue; // no build component reactor

                // The cast relies on every part stored as BuildComponentReactorComponent having an
                // ItemBuildComponentReactorComponent item; otherwise it throws.
                ItemBuildComponentReactorComponent item = (ItemBuildComponentReactorComponent)bcrc.ItemBuildComponent;

                if (item.PSIBuildComponentReactorComponent.ComponentType != COMPONENT_TYPE.REACTOR)
                    continue; // is not the type to connect


                if (reactorsToConnect.Contains(bcrc))
                    continue; // is already in the selected list

                if (IsComponentAlreadyConnected(buildComponent, bcrc))
                    continue; // is already connected


                reactorsToConnect.Add(bcrc);
            }
        }

        BuildingManager.ClearModifiedTerrainBlocks();

        return reactorsToConnect;
    }

    public static bool IsComponentAlreadyConnected(BuildComponentReactorComponent b0, BuildComponentReactorComponent b1)
    {
        if (b0.ReactorComponentConnector.IsBuildComponentOfKindLinked(b1))
            return true;
        if (b1.ReactorComponentConnector.IsBuildComponentOfKindLinked(b0))
            return true;

        return false;
    }



}
