// Each message writes its fields with its own Serialize and reads back the same values.
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class NetworkMessageTests
{
	/// <summary>
	/// Writes the message with its own Serialize into a fresh writer, then reads those bytes into a
	/// new T through Deserialize. The new() constraint lets the method build the empty receiver, so
	/// only what the bytes carry can fill it.
	/// </summary>
	static T RoundTrip<T>(T sent) where T : MessageBase, new()
	{
		NetworkWriter writer = new NetworkWriter();
		sent.Serialize(writer);
		NetworkReader reader = new NetworkReader(writer.ToArray());
		T received = new T();
		received.Deserialize(reader);
		// Deserialize must use exactly the bytes Serialize wrote. A field that is written but not
		// read back, or read in a different size, leaves Position unequal to Length, and the test
		// fails here even when the compared values match.
		Assert.Equal(reader.Length, reader.Position);
		return received;
	}

	[Fact]
	public void PlainFields()
	{
		NTMS_ChatMsg back = RoundTrip(new NTMS_ChatMsg() { ClientID = 3, Msg = "hello colony" });

		Assert.Equal(3, back.ClientID);
		Assert.Equal("hello colony", back.Msg);
	}

	[Fact]
	public void Arrays()
	{
		// The values span sizes. 1234567890123 needs more than 32 bits, 70000 more than 16, and
		// the floats include a negative fraction, so a field written through a narrower type would
		// come back changed.
		NTMS_SMSyncMoods back = RoundTrip(new NTMS_SMSyncMoods()
		{
			SequenzID = 9,
			NTS_SMSyncMoods = new NTS_SMSyncMoods() { TimeStamp = 1234567890123L, NTIdentityIDObjects = new[] { 40, 300, 70000 }, MoodValues = new[] { 0.5f, -12.25f, 99f } }
		});

		Assert.Equal(9, back.SequenzID);
		Assert.Equal(1234567890123L, back.NTS_SMSyncMoods.TimeStamp);
		Assert.Equal(new[] { 40, 300, 70000 }, back.NTS_SMSyncMoods.NTIdentityIDObjects);
		Assert.Equal(new[] { 0.5f, -12.25f, 99f }, back.NTS_SMSyncMoods.MoodValues);
	}

	[Fact]
	public void NestedPayloads()
	{
		NTS_BuildFenceInfoTotal sent = new NTS_BuildFenceInfoTotal()
		{
			TimeStamp = 42L,
			IsInstantBuild = true,
			ItemID = 13000,
			OwnerID = 1,
			Priority = 4,
			OffSet = new Vector3(0.5f, 1f, -2f),
			RotationType = BuildComponentBase.ROATATION_TYPE.DEG_270,
			NTS_BuildFenceInfoSingles = new[]
			{
				new NTS_BuildFenceInfoSingle() { NTIdentidyID = 77, TerrainBlockIndex = new NTS_TerrainBlock() { X = 1, Y = 2, Z = 3 } },
				new NTS_BuildFenceInfoSingle() { NTIdentidyID = 78, TerrainBlockIndex = new NTS_TerrainBlock() { X = 200, Y = 0, Z = 31 } }
			}
		};
		NTMS_BuildBuildComponentPresFence back = RoundTrip(new NTMS_BuildBuildComponentPresFence() { SequenzID = 5, NTS_BuildFenceInfoTotal = sent });

		Assert.Equal(5, back.SequenzID);
		NTS_BuildFenceInfoTotal got = back.NTS_BuildFenceInfoTotal;
		// The seven scalar fields are compared as one tuple, so a failure shows both sets side by
		// side.
		Assert.Equal((sent.TimeStamp, sent.IsInstantBuild, sent.ItemID, sent.OwnerID, sent.Priority, sent.OffSet, sent.RotationType),
			(got.TimeStamp, got.IsInstantBuild, got.ItemID, got.OwnerID, got.Priority, got.OffSet, got.RotationType));
		Assert.Equal(sent.NTS_BuildFenceInfoSingles, got.NTS_BuildFenceInfoSingles);
	}
}
