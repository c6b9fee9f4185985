/*
 * Wraps five payload structs in message classes derived from NTMessageBase. Each class writes and
 * reads its single payload field through a matching generated writer and reader pair, so Serialize
 * and Deserialize must stay in step. NTS_AIEventDefault holds event data, including identity IDs
 * that GetBuildComponentsList turns into BuildComponent objects.
 */
using System;
using System.Collections.Generic;
using Unity;

public class NTMC_AIEventPlayerTradeActionFromClient : NTMessageBase
{
	public NTS_AIEventPlayerTradeActionFromClient NTS_AIEventPlayerTradeActionFromClient;

	public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
	{
		// No sequence ID is written before the payload, unlike the NTMS messages in the faction
		// manager, so the stream holds only the struct's generated encoding.
		Unity.GeneratedNetworkCode._WriteNTS_AIEventPlayerTradeActionFromClient_None(writer, this.NTS_AIEventPlayerTradeActionFromClient);

	}
	public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
	{
		// This must read exactly what Serialize wrote, in the same order, or the reader is left
		// misaligned for anything that follows in the stream.
		this.NTS_AIEventPlayerTradeActionFromClient = Unity.GeneratedNetworkCode._ReadNTS_AIEventPlayerTradeActionFromClient_None(reader);
	}
}
public class NTMC_AIEventQuestSelect : NTMessageBase
{
	public NTS_AIEventQuestSelect NTS_AIEventQuestSelect;

	public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
	{
		Unity.GeneratedNetworkCode._WriteNTS_AIEventQuestSelect_None(writer, this.NTS_AIEventQuestSelect);

	}
	public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
	{
		this.NTS_AIEventQuestSelect = Unity.GeneratedNetworkCode._ReadNTS_AIEventQuestSelect_None(reader);
	}
}
public class NTMC_AIEventQuestComplete : NTMessageBase
{
	public NTS_AIEventQuestComplete NTS_AIEventQuestComplete;

	public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
	{
		Unity.GeneratedNetworkCode._WriteNTS_AIEventQuestComplete_None(writer, this.NTS_AIEventQuestComplete);

	}
	public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
	{
		this.NTS_AIEventQuestComplete = Unity.GeneratedNetworkCode._ReadNTS_AIEventQuestComplete_None(reader);
	}
}
public class NTMC_AIEventEndEventUpdate : NTMessageBase
{
	public NTS_AIEventEndEventUpdate NTS_AIEventEndEventUpdate;

	public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
	{
		Unity.GeneratedNetworkCode._WriteNTS_AIEventEndEventUpdate_None(writer, this.NTS_AIEventEndEventUpdate);

	}
	public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
	{
		this.NTS_AIEventEndEventUpdate = Unity.GeneratedNetworkCode._ReadNTS_AIEventEndEventUpdate_None(reader);
	}
}
public class NTMC_AIEventDemoEndEventUpdate : NTMessageBase
{
	public NTS_AIEventDemoEndEventUpdate NTS_AIEventDemoEndEventUpdate;

	public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
	{
		Unity.GeneratedNetworkCode._WriteNTS_AIEventDemoEndEventUpdate_None(writer, this.NTS_AIEventDemoEndEventUpdate);

	}
	public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
	{
		this.NTS_AIEventDemoEndEventUpdate = Unity.GeneratedNetworkCode._ReadNTS_AIEventDemoEndEventUpdate_None(reader);
	}
}

public struct NTS_AIEventDefault
{
	public int EventID;
	public long TimeStamp;
	public byte Type;
	public int OwnerID;
	public int NTIdentityNpc;
	public int ItemAIEventID;
	/// <summary>
	/// GetBuildComponentsList resolves these IDs, so the array must be non-null before that call
	/// because a foreach over a null array throws.
	/// </summary>
	public int[] NTIdentityIDsBuildComponent;
	public bool IsIgnoreAudioStart;

	public List<BuildComponent> GetBuildComponentsList()
	{
		List<BuildComponent> buildComponent = new List<BuildComponent>();
		// Each ID is looked up in array order, so the list has the same order and length as the
		// array. For IDs {4, 9} it holds the objects for 4 and then 9, and an empty array gives an
		// empty list.
		foreach (var item in NTIdentityIDsBuildComponent)
		{
			buildComponent.Add(NTIdentityManager.GetObjectAs<BuildComponent>(item));
		}

		return buildComponent;
	}
}
