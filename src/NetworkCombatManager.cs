/*
 * Relays combat and radiation events from the server to clients. Each Send method wraps its
 * payload in a message with a fresh ID from NTSequenzedControllerGeneral.CreateSequenzID and sends
 * it to all clients except the main one. On the client, each On handler passes the message, its ID
 * and the matching Action method to NetworkMainClient.NTSequenzedControllerGeneral.Execute. The
 * Action method logs the message, casts it back to its concrete type, resolves the target object
 * by network identity and calls that object's client-side routine.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkCombatManager : MonoBehaviour
{
    public NetworkMainServer NetworkMainServer;
    public NetworkMainClient NetworkMainClient;
    public NetworkMsgManager NetworkMsgManager;

    /// <summary>
    /// Stores the three network references. NetworkMsgManager and NetworkMainClient are used by
    /// every send and receive method below, so this must run before any combat traffic.
    /// </summary>
    public void Init(NetworkMainServer networkMainServer, NetworkMainClient networkMainClient, NetworkMsgManager networkMsgManager)
    {
        NetworkMainServer = networkMainServer;
        NetworkMainClient = networkMainClient;
        NetworkMsgManager = networkMsgManager;
    }

    public void SendCombatSpawnArtilleryProjectile(NTS_CombatSpawnArtilleryProjectile nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(
            new NTMS_CombatSpawnArtilleryProjectile()
            {
                NTS_CombatSpawnArtilleryProjectile = nts,
                SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
            }, 0);
    }

    /// <summary>
    /// The spawn does not happen here. The message goes to the client's sequenced controller
    /// together with its sequence ID, and OnNTMS_CombatSpawnArtilleryProjectileAction is passed as
    /// the callback that does the work.
    /// </summary>
    public void OnNTMS_CombatSpawnArtilleryProjectile(NTMS_CombatSpawnArtilleryProjectile ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CombatSpawnArtilleryProjectileAction);
    }

    public void OnNTMS_CombatSpawnArtilleryProjectileAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_CombatSpawnArtilleryProjectile nt = ((NTMS_CombatSpawnArtilleryProjectile)msg);
        // The artillery component is looked up from the identity in the payload, and the result is
        // dereferenced on the next line without a null check.
        BuildComponentArtillery buildComponentArtillery = NTIdentityManager.GetObjectAs<BuildComponentArtillery>(nt.NTS_CombatSpawnArtilleryProjectile.NTIdentityBuildComponent);
        buildComponentArtillery.NTSpawnArtilleryProjectileClient(nt.NTS_CombatSpawnArtilleryProjectile);
    }

    public void SendCombatSpawnRocketServer(NTS_CombatSpawnRocket nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(
            new NTMS_CombatSpawnRocket()
            {
                NTS_CombatSpawnRocket = nts,
                SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
            }, 0);
    }

    public void OnNTMS_CombatSpawnRocket(NTMS_CombatSpawnRocket ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CombatSpawnRocketAction);
    }

    public void OnNTMS_CombatSpawnRocketAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_CombatSpawnRocket nt = ((NTMS_CombatSpawnRocket)msg);

        // The same identity is resolved both as an Npc and as an Animal. Each non-null match fires
        // its own shot, so whichever type the identity belongs to handles the rocket.
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nt.NTS_CombatSpawnRocket.NTIdentityNpc);
        Animal animal = NTIdentityManager.GetObjectAs<Animal>(nt.NTS_CombatSpawnRocket.NTIdentityNpc);

        // The NPC's equipped weapon is cast directly to WeaponControllerRocketLauncher, so any
        // other weapon type raises InvalidCastException.
        if (npc != null)
        {
            ((WeaponControllerRocketLauncher)npc.NpcItemUseController.EquipmentBaseWeapon).NTShootRocketClient(nt.NTS_CombatSpawnRocket);
        }
        if (animal != null)
        {
            animal.AnimalRangeAttackController.NTShootRocketClient(nt.NTS_CombatSpawnRocket);
        }
    }

    public void SendCombatSpawnThrowServer(NTS_CombatSpawnThrow nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(
            new NTMS_CombatSpawnThrow()
            {
                NTS_CombatSpawnThrow = nts,
                SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
            }, 0);
    }

    public void OnNTMS_CombatSpawnThrow(NTMS_CombatSpawnThrow ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CombatSpawnThrowAction);
    }

    public void OnNTMS_CombatSpawnThrowAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_CombatSpawnThrow nt = ((NTMS_CombatSpawnThrow)msg);


        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nt.NTS_CombatSpawnThrow.NTIdentityNpc);
        Animal animal = NTIdentityManager.GetObjectAs<Animal>(nt.NTS_CombatSpawnThrow.NTIdentityNpc);

        // Only the Npc branch acts on a throw. The equipped weapon is cast directly to
        // WeaponControllerThrow, and any other weapon type throws InvalidCastException.
        if (npc != null)
        {
            ((WeaponControllerThrow)npc.NpcItemUseController.EquipmentBaseWeapon).NTShootThrowClient(nt.NTS_CombatSpawnThrow);
        }
    }

    public void SendCombatSpawnExplosion(NTS_CombatSpawnExplosion nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(
            new NTMS_CombatSpawnExplosion()
            {
                NTS_CombatSpawnExplosion = nts,
                SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
            }, 0);
    }

    public void OnNTMS_CombatSpawnExplosion(NTMS_CombatSpawnExplosion ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CombatSpawnExplosionAction);
    }

    public void OnNTMS_CombatSpawnExplosionAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_CombatSpawnExplosion nt = ((NTMS_CombatSpawnExplosion)msg);

        // Explosions need no per-object lookup on the client; the payload goes straight to
        // CombatManager.
        CombatManager.NTSpawnExplosionClient(nt.NTS_CombatSpawnExplosion);
    }

    public void SendCombatPOProjectileStayServer(NTS_CombatPOProjectileStay nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(
            new NTMS_CombatPOProjectileStay()
            {
                NTS_CombatPOProjectileStay = nts,
                SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
            }, 0);
    }

    public void OnNTMS_CombatPOProjectileStay(NTMS_CombatPOProjectileStay ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CombatPOProjectileStayAction);
    }

    public void OnNTMS_CombatPOProjectileStayAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_CombatPOProjectileStay nt = ((NTMS_CombatPOProjectileStay)msg);

        CombatManager.TrySpawnPOProjectileStayClient(nt.NTS_CombatPOProjectileStay);
    }

    /// <summary>
    /// The NPC ammo fuel-info payload is reused as the stop signal. The client applies it through
    /// NTSetNpcAmmoFuelInfoClient on the NPC's flamethrower.
    /// </summary>
    public void SendCombatStopFlamethrower(NTS_CombatSetNpcAmmoUseControllerFuelInfo nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(
            new NTMS_CombatStopFlamethrower()
            {
                NTS_CombatStopFlamethrower = nts,
                SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
            }, 0);
    }

    public void OnNTMS_CombatStopFlamethrower(NTMS_CombatStopFlamethrower ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CombatStopFlamethrowerAction);
    }

    public void OnNTMS_CombatStopFlamethrowerAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_CombatStopFlamethrower nt = ((NTMS_CombatStopFlamethrower)msg);

        // The identity is resolved only as an Npc and is dereferenced without a null check. The
        // equipped weapon must be a WeaponControllerFlameThrower, or the cast throws.
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nt.NTS_CombatStopFlamethrower.NTIdentityNpc);

        ((WeaponControllerFlameThrower)npc.NpcItemUseController.EquipmentBaseWeapon).NTSetNpcAmmoFuelInfoClient(nt.NTS_CombatStopFlamethrower);
    }

    public void SendRadiationShockServer(NTS_RadiationShock nts)
    {
        // The shock is cut into packs of at most 50 infos. Each pack becomes its own message with
        // its own sequence ID, sent in list order. GetSplitList returns a shared static list, so
        // this loop finishes with it before any other split call.
        List<NTS_RadiationShock> ntsList = NTS_RadiationShock.GetSplitList(nts);
        foreach (NTS_RadiationShock item in ntsList)
        {
            NetworkMsgManager.SendMsgToAllClientsExceptMain(
                new NTMS_RadiationShock()
                {
                    NTS_RadiationShock = item,
                    SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
                }, 0);
        }
    }

    public void OnNTMS_RadiationShock(NTMS_RadiationShock ntMsg, NTMsgInfo msgInfo)
    {
        // Each pack arrives as a separate message and is passed on under its own sequence ID.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_RadiationShockAction);
    }

    public void OnNTMS_RadiationShockAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_RadiationShock nt = ((NTMS_RadiationShock)msg);
        // Packs are handed to RadiationManager one at a time; nothing here reassembles them.
        RadiationManager.NTRadiationShockClient(nt.NTS_RadiationShock);
    }

}
