/*
 * Relays three server-side changes to clients: FR expire additions, FR removals and FRC expire
 * additions. Each Send method tags its payload with a new sequence ID and sends it to all clients
 * except the main one. The matching On handler passes the message to the client's sequenced
 * controller, with the private Action method as the callback. That method logs the message and
 * applies the payload through AIFactionManager. Init must run first, because every other method
 * reaches the network through the static fields it sets.
 */
using Unity;

public static class NetworkAIFactionManager
{
	public static NetworkMainServer NetworkMainServer;
	public static NetworkMainClient NetworkMainClient;
	public static NetworkMsgManager NetworkMsgManager;

	/// <summary>
	/// Until this runs, the three static fields are null, and every send or receive here would
	/// dereference null.
	/// </summary>
	public static void Init(NetworkMainServer networkMainServer, NetworkMainClient networkMainClient, NetworkMsgManager networkMsgManager)
	{
		NetworkMainServer = networkMainServer;
		NetworkMainClient = networkMainClient;
		NetworkMsgManager = networkMsgManager;
	}

	public static void SendAddFRExpireServer(NTS_AddFRExpire nts)
	{
		// The ID comes from the static CreateSequenzID, but receipt goes through the client
		// instance's controller. Serialize writes the ID ahead of the payload so the receiver can
		// read it back first.
		NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AddFRExpire() { NTS_AddFRExpire = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() });
	}
	public static void OnNTMS_AddFRExpire(NTMS_AddFRExpire ntMsg, NTMsgInfo msgInfo)
	{
		// The action is handed over as a callback rather than called here, so the controller
		// decides when it runs for this SequenzID.
		NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AddFRExpireAction);
	}
	private static void OnNTMS_AddFRExpireAction(NTMessageBase msg, NTMsgInfo msgInfo)
	{
		// The message is logged before it is cast and applied, so it still appears in the log if
		// applying it fails.
		NetworkMsgManager.PrintMsgLogClient(msgInfo);
		NTMS_AddFRExpire ntMsg = (NTMS_AddFRExpire)msg;

		AIFactionManager.NT_AddFRExpireClient(ntMsg.NTS_AddFRExpire);
	}
	public static void SendRemoveFRServer(NTS_RemoveFR nts)
	{
		NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_RemoveFR() { NTS_RemoveFR = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() });
	}
	public static void OnNTMS_RemoveFR(NTMS_RemoveFR ntMsg, NTMsgInfo msgInfo)
	{
		NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_RemoveFRAction);
	}
	private static void OnNTMS_RemoveFRAction(NTMessageBase msg, NTMsgInfo msgInfo)
	{
		NetworkMsgManager.PrintMsgLogClient(msgInfo);
		NTMS_RemoveFR ntMsg = (NTMS_RemoveFR)msg;

		AIFactionManager.NT_RemoveFRClient(ntMsg.NTS_RemoveFR);
	}

	public static void SendAddFRCExpireServer(NTS_AddFRCExpire nts)
	{
		NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AddFRCExpire() { NTS_AddFRCExpire = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() });
	}
	public static void OnNTMS_AddFRCExpire(NTMS_AddFRCExpire ntMsg, NTMsgInfo msgInfo)
	{
		NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AddFRCExpireAction);
	}
	private static void OnNTMS_AddFRCExpireAction(NTMessageBase msg, NTMsgInfo msgInfo)
	{
		NetworkMsgManager.PrintMsgLogClient(msgInfo);
		NTMS_AddFRCExpire ntMsg = (NTMS_AddFRCExpire)msg;

		AIFactionManager.NT_AddFRCExpireClient(ntMsg.NTS_AddFRCExpire);
	}
}
public class NTMS_AddFRExpire : NTMessageBase
{
	public int SequenzID;
	public NTS_AddFRExpire NTS_AddFRExpire;

	public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
	{
		// The int ID is cast to uint for packed writing and cast back in Deserialize. In C#'s
		// default unchecked context both casts keep the bit pattern, so even a negative ID
		// round-trips unchanged.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AddFRExpire_None(writer, this.NTS_AddFRExpire);

	}
	public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
	{
		// The read order mirrors Serialize: the sequence ID comes first, then the payload.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AddFRExpire = Unity.GeneratedNetworkCode._ReadNTS_AddFRExpire_None(reader);
	}
}
public class NTMS_RemoveFR : NTMessageBase
{
	public int SequenzID;
	public NTS_RemoveFR NTS_RemoveFR;

	public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_RemoveFR_None(writer, this.NTS_RemoveFR);

	}
	public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
	{
		// This reads the packed ID before the payload, matching the write order above.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_RemoveFR = Unity.GeneratedNetworkCode._ReadNTS_RemoveFR_None(reader);
	}
}
public class NTMS_AddFRCExpire : NTMessageBase
{
	public int SequenzID;
	public NTS_AddFRCExpire NTS_AddFRCExpire;

	public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AddFRCExpire_None(writer, this.NTS_AddFRCExpire);

	}
	public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
	{
		// The same layout applies here as in the other two NTMS messages: a packed sequence ID,
		// then the generated payload.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AddFRCExpire = Unity.GeneratedNetworkCode._ReadNTS_AddFRCExpire_None(reader);
	}
}
