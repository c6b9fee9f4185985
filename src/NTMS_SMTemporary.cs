/*
 * Defines the network messages for mood data. Each message class writes a packed SequenzID
 * followed by its payload through the generated writer, and reads them back in the same order. The
 * two sync payloads keep parallel arrays, where the object ID at index i belongs to the value at
 * index i. Their GetSplitList methods cut those arrays into chunks of at most 75 pairs and return
 * them in a static list that each call clears and refills. IsToSplit gives a size test based on
 * the ID array length.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class NTMS_SMPermanent:NTMessageBase
{
	public int SequenzID;

	/// <summary>
	/// The payload is typed NTS_SMTemporary and written with that struct's generated writer and
	/// reader, so this message has the same payload layout as that struct.
	/// </summary>
	public NTS_SMTemporary NTS_SMPermanent;

	public NTMS_SMPermanent()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SMTemporary_None(writer, NTS_SMPermanent);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		NTS_SMPermanent = Unity.GeneratedNetworkCode._ReadNTS_SMTemporary_None(reader);
	}
}
/// <summary>
/// Expire message: packed ID, then the NTS_SMExpire payload.
/// </summary>
public class NTMS_SMExpire:NTMessageBase
{
	public int SequenzID;
	public NTS_SMExpire NTS_SMExpire;

	public NTMS_SMExpire()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SMExpire_None(writer, this.NTS_SMExpire);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SMExpire = Unity.GeneratedNetworkCode._ReadNTS_SMExpire_None(reader);
	}
}
/// <summary>
/// Remove message with the same ID-then-payload order.
/// </summary>
public class NTMS_SMRemove:NTMessageBase
{
	public int SequenzID;

	public NTS_SMRemove NTS_SMRemove;

	public NTMS_SMRemove()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SMRemove_None(writer, this.NTS_SMRemove);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SMRemove = Unity.GeneratedNetworkCode._ReadNTS_SMRemove_None(reader);
	}
}
public class NTMS_SMSyncMoods:NTMessageBase
{
	public int SequenzID;

	public NTS_SMSyncMoods NTS_SMSyncMoods;

	public NTMS_SMSyncMoods()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SMSyncMoods_None(writer, this.NTS_SMSyncMoods);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SMSyncMoods = Unity.GeneratedNetworkCode._ReadNTS_SMSyncMoods_None(reader);
	}
}

public struct NTS_SMSyncMoods
{
	public long TimeStamp;

	/// <summary>
	/// Parallel to MoodValues. Both arrays must be in the same order, and MoodValues needs at least
	/// as many entries, or GetSplitList throws IndexOutOfRangeException.
	/// </summary>
	public int[] NTIdentityIDObjects;

	public float[] MoodValues;

	const int SPLIT_COUNT = 75;
	/// <summary>
	/// Reused result list: each call clears it, so a list from an earlier call is overwritten.
	/// </summary>
	static List<NTS_SMSyncMoods> ntss = new List<NTS_SMSyncMoods>();
    public static List<NTS_SMSyncMoods> GetSplitList(NTS_SMSyncMoods nts)
    {
		ntss.Clear();
		// Ceiling division by 75: 200 pairs give (199 / 75) + 1 = 3 chunks holding 75, 75 and 50.
		int count = ((nts.NTIdentityIDObjects.Length - 1) / SPLIT_COUNT) + 1;
		int realindex = 0;

		for (int i = 0; i < count; i++)
        {
			NTS_SMSyncMoods ntss_single = new NTS_SMSyncMoods();

			int leng = Mathf.Min(SPLIT_COUNT, nts.NTIdentityIDObjects.Length - realindex);
			ntss_single.NTIdentityIDObjects = new int[leng];
			ntss_single.MoodValues = new float[leng];

			for (int j = 0; j < leng; j++)
			{
				ntss_single.NTIdentityIDObjects[j] = nts.NTIdentityIDObjects[realindex];
				// ID and value are copied at the same realindex, so each pair keeps the same
				// position in its chunk.
				ntss_single.MoodValues[j] = nts.MoodValues[realindex];
				realindex++;
			}

			ntss.Add(ntss_single);
        }

		return ntss;
	}

	public static bool IsToSplit(NTS_SMSyncMoods nts)
	{
		// True only when there are more than 76 IDs; for example, 77 gives 76 > 75.
		return nts.NTIdentityIDObjects.Length - 1 > SPLIT_COUNT;
	}
}
public class NTMS_SMSyncMorales:NTMessageBase
{
	public int SequenzID;

	public NTS_SMSyncMorales NTS_SMSyncMorales;

	public NTMS_SMSyncMorales()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SMSyncMorales_None(writer, this.NTS_SMSyncMorales);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SMSyncMorales = Unity.GeneratedNetworkCode._ReadNTS_SMSyncMorales_None(reader);
	}
}

public struct NTS_SMSyncMorales
{
	public long TimeStamp;

	public int[] NTIdentityIDObjects;

	/// <summary>
	/// Parallel to NTIdentityIDObjects and at least as long, because GetSplitList reads both arrays
	/// at the same index.
	/// </summary>
	public float[] MoraleValues;

	const int SPLIT_COUNT = 75;
	static List<NTS_SMSyncMorales> ntss = new List<NTS_SMSyncMorales>();
	public static List<NTS_SMSyncMorales> GetSplitList(NTS_SMSyncMorales nts)
	{
		ntss.Clear();
		// Same split as the mood sync: 160 pairs give (159 / 75) + 1 = 3 chunks of 75, 75 and 10.
		int count = ((nts.NTIdentityIDObjects.Length - 1) / SPLIT_COUNT) + 1;
		int realindex = 0;

		for (int i = 0; i < count; i++)
		{
			NTS_SMSyncMorales ntss_single = new NTS_SMSyncMorales();

			int leng = Mathf.Min(SPLIT_COUNT, nts.NTIdentityIDObjects.Length - realindex);
			ntss_single.NTIdentityIDObjects = new int[leng];
			ntss_single.MoraleValues = new float[leng];

			for (int j = 0; j < leng; j++)
			{
				ntss_single.NTIdentityIDObjects[j] = nts.NTIdentityIDObjects[realindex];
				ntss_single.MoraleValues[j] = nts.MoraleValues[realindex];
				realindex++;
			}

			ntss.Add(ntss_single);
		}

		return ntss;
	}

	public static bool IsToSplit(NTS_SMSyncMorales nts)
	{
		// Same threshold as the mood sync: true only for 77 or more IDs.
		return nts.NTIdentityIDObjects.Length - 1 > SPLIT_COUNT;
	}
}
