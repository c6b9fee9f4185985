/*
 * Relays NPC and creature state (clothes, equipped items, ammo, main status, picked-up items) from
 * the server to the other clients. Each change takes the same path. A Send method on the server
 * wraps an NTS payload in an NTMS message stamped with a fresh sequence ID and sends it reliably
 * to every client except the main one. On the receiving client, the matching OnNTMS handler passes
 * the message to NTSequenzedControllerGeneral.Execute with its Action method as callback, and that
 * Action casts the message back and applies the payload. Unequipping also has a client-to-host
 * leg, NTMC_CreatureUnequipItem, which carries no sequence ID and is applied on the host directly.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Netzwerk Npc
/// </summary>
public class NetworkNpcManager : MonoBehaviour
{
    /// <summary>
    /// NetworkMainServer
    /// </summary>
    public NetworkMainServer NetworkMainServer;

    /// <summary>
    /// NetworkMainClient
    /// </summary>
    public NetworkMainClient NetworkMainClient;

    /// <summary>
    /// NetworkMsgManager
    /// </summary>
    public NetworkMsgManager NetworkMsgManager;

    /// <summary>
    /// Stores the collaborators the other methods dereference; call it before any Send or On
    /// method, or the NetworkMsgManager and NetworkMainClient calls hit null unless those public
    /// fields were assigned elsewhere, such as in the Inspector.
    /// </summary>
    public void Init(NetworkMainServer networkMainServer, NetworkMainClient networkMainClient, NetworkMsgManager networkMsgManager)
    {
        NetworkMainServer = networkMainServer;
        NetworkMainClient = networkMainClient;
        NetworkMsgManager = networkMsgManager;
    }

    /// <summary>
    /// Server side: each call takes a new ID from NTSequenzedControllerGeneral.CreateSequenzID, so
    /// two calls with the same payload still go out as two distinct messages; the main client is
    /// left out of the recipients.
    /// </summary>
    public void SendNpcClothesSetSetStateServer(NTS_NpcClothesSetSetState nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NpcClothesSetSetState() { NTS_NpcClothesSetSetState = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, NTSettings.CHANNEL_RELIABLE);
    }

    /// <summary>
    /// Receive entry point; it does not apply the payload itself but passes the sequence ID, the
    /// message and the Action method to the client's sequence controller, leaving the call of that
    /// Action to the controller.
    /// </summary>
    public void OnNTMS_NpcClothesSetSetState(NTMS_NpcClothesSetSetState ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NpcClothesSetSetStateAction);
    }

    /// <summary>
    /// Callback run through the sequence controller; the message arrives typed as NTMessageBase, so
    /// the explicit cast throws InvalidCastException if any other message type is routed here.
    /// </summary>
    public void OnNTMS_NpcClothesSetSetStateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NpcClothesSetSetState ntMsg = (NTMS_NpcClothesSetSetState)msg;

        // Resolves the NPC from the network identity ID carried in the payload, then hands the
        // whole payload to that NPC's look controller.
        Npc npc = NTIdentityManager.GetObjectOfType<Npc>(ntMsg.NTS_NpcClothesSetSetState.NTIdentityIDNpc);

        npc.NpcLookController.NTSetStateFromNTS(ntMsg.NTS_NpcClothesSetSetState);
    }

    /// <summary>
    /// Same send pattern as the clothes message, here for equipping an item; clients apply it
    /// through ItemContainerManager.EquipItemContainerClient.
    /// </summary>
    public void SendCreatureEquipItemServer(NTS_CreatureEquipItem nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_CreatureEquipItem() { NTS_CreatureEquipItem = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, NTSettings.CHANNEL_RELIABLE);
    }

    public void OnNTMS_CreatureEquipItem(NTMS_CreatureEquipItem ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CreatureEquipItemAction);
    }

    public void OnNTMS_CreatureEquipItemAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_CreatureEquipItem ntMsg = (NTMS_CreatureEquipItem)msg;

        MainManager.ItemContainerManager.EquipItemContainerClient(ntMsg.NTS_CreatureEquipItem);
    }

    /// <summary>
    /// Client-to-host leg of unequipping: the request goes reliably to the host only, wrapped in
    /// NTMC_CreatureUnequipItem without a sequence ID.
    /// </summary>
    public void SendCreatureUnequipItemClient(NTS_CreatureUnequipItem nts)
    {
        NetworkMsgManager.SendMsgToHost(new NTMC_CreatureUnequipItem() { NTS_CreatureUnequipItem = nts }, NTSettings.CHANNEL_RELIABLE);
    }

    /// <summary>
    /// Host handler for that request; it bypasses the sequence controller and applies the unequip
    /// on the server at once through UnequipItemContainerServer.
    /// </summary>
    public void OnNTMC_CreatureUnequipItem(NTMC_CreatureUnequipItem ntMsg, NTMsgInfo msgInfo)
    {

        MainManager.ItemContainerManager.UnequipItemContainerServer(ntMsg.NTS_CreatureUnequipItem);
    }

    /// <summary>
    /// Server broadcast of an unequip, applied on clients by UnequipItemContainerClient.
    /// </summary>
    public void SendCreatureUnequipItemServer(NTS_CreatureUnequipItem nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_CreatureUnequipItem() { NTS_CreatureUnequipItem = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, NTSettings.CHANNEL_RELIABLE);
    }

    public void OnNTMS_CreatureUnequipItem(NTMS_CreatureUnequipItem ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CreatureUnequipItemAction);
    }

    public void OnNTMS_CreatureUnequipItemAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_CreatureUnequipItem ntMsg = (NTMS_CreatureUnequipItem)msg;
        MainManager.ItemContainerManager.UnequipItemContainerClient(ntMsg.NTS_CreatureUnequipItem);
    }

    /// <summary>
    /// Broadcasts the invalid variant of an unequip, which clients apply through
    /// UnequipItemContainerClientInvalid rather than UnequipItemContainerClient.
    /// </summary>
    public void SendCreatureUnequipItemInvalidServer(NTS_CreatureUnequipItemInvalid nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_CreatureUnequipItemInvalid() { NTS_CreatureUnequipItemInvalid = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, NTSettings.CHANNEL_RELIABLE);
    }

    public void OnNTMS_CreatureUnequipItemInvalid(NTMS_CreatureUnequipItemInvalid ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CreatureUnequipItemInvalidAction);
    }

    public void OnNTMS_CreatureUnequipItemInvalidAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_CreatureUnequipItemInvalid ntMsg = (NTMS_CreatureUnequipItemInvalid)msg;
        MainManager.ItemContainerManager.UnequipItemContainerClientInvalid(ntMsg.NTS_CreatureUnequipItemInvalid);
    }

    /// <summary>
    /// The ammo payload travels in a field named NTS_CreatureUnequipItemInvalid, whose type is
    /// NTS_CreatureAmmoServerSyncUpdate.
    /// </summary>
    public void SendCreatureAmmoServerSyncUpdateServer(NTS_CreatureAmmoServerSyncUpdate nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_CreatureAmmoServerSyncUpdate() { NTS_CreatureUnequipItemInvalid = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, NTSettings.CHANNEL_RELIABLE);
    }

    public void OnNTMS_CreatureAmmoServerSyncUpdate(NTMS_CreatureAmmoServerSyncUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CreatureAmmoServerSyncUpdateAction);
    }

    public void OnNTMS_CreatureAmmoServerSyncUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_CreatureAmmoServerSyncUpdate ntMsg = (NTMS_CreatureAmmoServerSyncUpdate)msg;

        // The target is looked up as an Npc; if the identity ID does not resolve to one, the
        // update is skipped instead of being applied.
        Npc npc = NTIdentityManager.GetObjectOfType<Npc>(ntMsg.NTS_CreatureUnequipItemInvalid.NTIdentityIDCreature);
        if (npc != null)
            npc.NpcItemUseController.NTAmmoSyncUpdateClient(ntMsg.NTS_CreatureUnequipItemInvalid);
    }

    /// <summary>
    /// Main status broadcast; on the client it goes to
    /// StatusManager.NTCreatureMainStatusUpdateClient rather than to a single NPC's controller.
    /// </summary>
    public void SendCreatureMainStatusUpdateServer(NTS_CreatureMainStatusUpdate nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_CreatureMainStatusUpdate() { NTS_CreatureMainStatusUpdate = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, NTSettings.CHANNEL_RELIABLE);
    }

    public void OnNTMS_CreatureMainStatusUpdate(NTMS_CreatureMainStatusUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CreatureMainStatusUpdateAction);
    }

    public void OnNTMS_CreatureMainStatusUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_CreatureMainStatusUpdate ntMsg = (NTMS_CreatureMainStatusUpdate)msg;

        StatusManager.NTCreatureMainStatusUpdateClient(ntMsg.NTS_CreatureMainStatusUpdate);
    }

    /// <summary>
    /// Same server broadcast as the methods ending in Server despite the shorter name; clients
    /// apply it through ItemContainerManager.ItemContainerCollectorActionClient.
    /// </summary>
    public void SendCreaturePickUpItemContainer(NTS_CreaturePickUpItemContainer nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_CreaturePickUpItemContainer() { NTS_CreaturePickUpItemContainer = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, NTSettings.CHANNEL_RELIABLE);
    }

    public void OnNTMS_CreaturePickUpItemContainer(NTMS_CreaturePickUpItemContainer ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CreaturePickUpItemContainerAction);
    }

    public void OnNTMS_CreaturePickUpItemContainerAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_CreaturePickUpItemContainer ntMsg = (NTMS_CreaturePickUpItemContainer)msg;

        ItemContainerManager.ItemContainerCollectorActionClient(ntMsg.NTS_CreaturePickUpItemContainer);
    }

    /// <summary>
    /// Counterpart for picking up a single item unit, applied on clients through
    /// ItemUnitAddCreatureActionClient.
    /// </summary>
    public void SendCreaturePickUpItemUnit(NTS_CreaturePickUpItemUnit nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_CreaturePickUpItemUnit() { NTS_CreaturePickUpItemUnit = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, NTSettings.CHANNEL_RELIABLE);
    }

    public void OnNTMS_CreaturePickUpItemUnit(NTMS_CreaturePickUpItemUnit ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CreaturePickUpItemUnitAction);
    }

    public void OnNTMS_CreaturePickUpItemUnitAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_CreaturePickUpItemUnit ntMsg = (NTMS_CreaturePickUpItemUnit)msg;

        ItemContainerManager.ItemUnitAddCreatureActionClient(ntMsg.NTS_CreaturePickUpItemUnit);
    }
}

/// <summary>
/// NTMC NPC
/// </summary>
public class NTMC_CreatureUnequipItem : NTMessageBase
{
    /// <summary>
    /// Sole payload of the client-to-host unequip request; the wire form holds only this struct,
    /// with no sequence ID in front of it.
    /// </summary>
    public NTS_CreatureUnequipItem NTS_CreatureUnequipItem;
    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_CreatureUnequipItem_None(writer, NTS_CreatureUnequipItem);
    }
    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        NTS_CreatureUnequipItem = Unity.GeneratedNetworkCode._ReadNTS_CreatureUnequipItem_None(reader);
    }
}

/// <summary>
/// NTMS NPC
/// </summary>
public class NTMS_CreaturePickUpItemContainer : NTMessageBase
{
    /// <summary>
    /// Sequence ID stamped by the server at send time; it is written first, so the receiver reads
    /// it before the payload.
    /// </summary>
    public int SequenzID;
    public NTS_CreaturePickUpItemContainer NTS_CreaturePickUpItemContainer;

    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        // The int is cast to uint for packed variable-length encoding, so small IDs take fewer
        // bytes; a negative ID would still round-trip, since both casts keep all 32 bits, but
        // would use the longest encoding.
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_CreaturePickUpItemContainer_None(writer, NTS_CreaturePickUpItemContainer);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        // Reads in exactly the order Serialize wrote; changing the order on one side alone would
        // misread every field after it.
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_CreaturePickUpItemContainer = Unity.GeneratedNetworkCode._ReadNTS_CreaturePickUpItemContainer_None(reader);
    }
}

/// <summary>
/// NTMS NPC
/// </summary>
public class NTMS_CreaturePickUpItemUnit : NTMessageBase
{
    public int SequenzID;
    public NTS_CreaturePickUpItemUnit NTS_CreaturePickUpItemUnit;

    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_CreaturePickUpItemUnit_None(writer, NTS_CreaturePickUpItemUnit);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_CreaturePickUpItemUnit = Unity.GeneratedNetworkCode._ReadNTS_CreaturePickUpItemUnit_None(reader);
    }
}

public partial class NTMS_NpcClothesSetSetState : NTMessageBase
{
    /// <summary>
    /// The payload is declared before the sequence ID here, but the wire order is set by Serialize,
    /// which still writes SequenzID first.
    /// </summary>
    public NTS_NpcClothesSetSetState NTS_NpcClothesSetSetState;

    public int SequenzID;
    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_NpcClothesSetSetState_None(writer, NTS_NpcClothesSetSetState);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_NpcClothesSetSetState = Unity.GeneratedNetworkCode._ReadNTS_NpcClothesSetSetState_None(reader);
    }
}

/// <summary>
/// Server-to-client equip message with the same layout as the other NTMS classes: packed sequence
/// ID, then the payload.
/// </summary>
public class NTMS_CreatureEquipItem : NTMessageBase
{
    public int SequenzID;
    public NTS_CreatureEquipItem NTS_CreatureEquipItem;
    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_CreatureEquipItem_None(writer, NTS_CreatureEquipItem);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_CreatureEquipItem = Unity.GeneratedNetworkCode._ReadNTS_CreatureEquipItem_None(reader);
    }
}


public class NTMS_CreatureUnequipItem : NTMessageBase
{
    public int SequenzID;
    public NTS_CreatureUnequipItem NTS_CreatureUnequipItem;

    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_CreatureUnequipItem_None(writer, NTS_CreatureUnequipItem);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_CreatureUnequipItem = Unity.GeneratedNetworkCode._ReadNTS_CreatureUnequipItem_None(reader);
    }
}


/// <summary>
/// Server-to-client message for a rejected unequip, laid out as a packed sequence ID followed by
/// the invalid-unequip payload.
/// </summary>
public class NTMS_CreatureUnequipItemInvalid : NTMessageBase
{
    public int SequenzID;
    public NTS_CreatureUnequipItemInvalid NTS_CreatureUnequipItemInvalid;

    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_CreatureUnequipItemInvalid_None(writer, NTS_CreatureUnequipItemInvalid);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_CreatureUnequipItemInvalid = Unity.GeneratedNetworkCode._ReadNTS_CreatureUnequipItemInvalid_None(reader);
    }
}


/// <summary>
/// Wire form of the ammo update: a packed sequence ID, then the NTS_CreatureAmmoServerSyncUpdate
/// payload held in the field named NTS_CreatureUnequipItemInvalid.
/// </summary>
public class NTMS_CreatureAmmoServerSyncUpdate : NTMessageBase
{
    public int SequenzID;
    public NTS_CreatureAmmoServerSyncUpdate NTS_CreatureUnequipItemInvalid;

    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_CreatureAmmoServerSyncUpdate_None(writer, NTS_CreatureUnequipItemInvalid);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_CreatureUnequipItemInvalid = Unity.GeneratedNetworkCode._ReadNTS_CreatureAmmoServerSyncUpdate_None(reader);
    }
}

public partial class NTMS_CreatureMainStatusUpdate : NTMessageBase
{
    public NTS_CreatureMainStatusUpdate NTS_CreatureMainStatusUpdate;

    public int SequenzID;
    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_CreatureMainStatusUpdate_None(writer, NTS_CreatureMainStatusUpdate);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_CreatureMainStatusUpdate = Unity.GeneratedNetworkCode._ReadNTS_CreatureMainStatusUpdate_None(reader);
    }
}
