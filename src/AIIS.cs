/*
 * Holds the settings for one AI spawn: an init type, a spawn position type, and target terrain
 * blocks and build components. ConvertTo and ConvertFrom map it to and from NTS_AIIS, where enums
 * become bytes and object references become integer IDs resolved through NTIdentityManager.
 * GetSpawnPositionTypeOfKey turns a text key into a spawn position type and falls back to
 * TERRAINBLOCK_START.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIIS
{
	public enum INIT_TYPE
	{
		DEFAULT,
		BUILDCOMPONENTS,
		BOUNTY_HUNTERS,
	}
	public INIT_TYPE InitType;

	public float Time = -1;

	public bool IsUseGroupKey;
	public string AIGroupKey;
	public int AIGroupIndex;

	public enum SPAWN_POSITION_TYPE
	{
		TERRAINBLOCK_START,
		TERRAINBLOCK_TARGET,
		AROUND_BUILDCOMPONENTS,
	}
	public SPAWN_POSITION_TYPE SpawnPositionType;

	public TerrainBlock TerrainBlockStart;
	public TerrainBlock TerrainBlockTarget;
	public List<BuildComponent> BuildComponentsTarget = new List<BuildComponent>();
	public List<TerrainBlock> TerrainBlocks = new List<TerrainBlock>();
	public int EquipmentPoints;
	/// <summary>
	/// -1 is the default here, and it is copied through both conversions unchanged.
	/// </summary>
	public int ReferencedID0 = -1;



	/// <summary>
	/// Casts each byte back to its enum and looks up every ID as an object, keeping list order.
	/// Time and the group-key fields are not set here, so they keep their defaults: Time stays -1.
	/// </summary>
	public static AIIS ConvertTo (NTS_AIIS nts)
	{
		AIIS aiis = new AIIS {
			InitType = (INIT_TYPE)nts.InitType,
			SpawnPositionType = (SPAWN_POSITION_TYPE)nts.SpawnPositionType,
			TerrainBlockStart = (NTIdentityManager.GetObjectAs<TerrainBlock> (nts.TerrainBlockStart)),
			TerrainBlockTarget = (NTIdentityManager.GetObjectAs<TerrainBlock> (nts.TerrainBlockTarget)),
			EquipmentPoints = nts.EquipmentPoints,
			ReferencedID0 = nts.ReferencedID0,
		};

		foreach (int ntID in nts.NTIdentidiesTarget) {
			aiis.BuildComponentsTarget.Add (NTIdentityManager.GetObjectAs<BuildComponent> (ntID));
		}

		foreach (int ntID in nts.TerrainBlocks) {
			aiis.TerrainBlocks.Add (NTIdentityManager.GetObjectAs<TerrainBlock> (ntID));
		}

		return aiis;
	}

	/// <summary>
	/// The arrays are sized to the list counts, so index i in NTS_AIIS matches index i in the
	/// lists. Build components give their ID through NTIdentity.ID, while terrain blocks go through
	/// GetTerrainBlockNTID.
	/// </summary>
	public static NTS_AIIS ConvertFrom (AIIS aiis)
	{
		NTS_AIIS nts = new NTS_AIIS {
			InitType = (byte)aiis.InitType,
			SpawnPositionType = (byte)aiis.SpawnPositionType,
			TerrainBlockStart = NTIdentityManager.GetTerrainBlockNTID (aiis.TerrainBlockStart),
			TerrainBlockTarget = NTIdentityManager.GetTerrainBlockNTID (aiis.TerrainBlockTarget),

			EquipmentPoints = aiis.EquipmentPoints,
			NTIdentidiesTarget = new int[aiis.BuildComponentsTarget.Count],
			TerrainBlocks = new int[aiis.TerrainBlocks.Count],
			ReferencedID0 = aiis.ReferencedID0,
		};

		for (int i = 0; i < aiis.BuildComponentsTarget.Count; i++) {
			nts.NTIdentidiesTarget [i] = aiis.BuildComponentsTarget [i].NTIdentity.ID;
		}

		for (int i = 0; i < aiis.TerrainBlocks.Count; i++) {
			nts.TerrainBlocks [i] = NTIdentityManager.GetTerrainBlockNTID (aiis.TerrainBlocks [i]);
		}

		return nts;
	}

	/// <summary>
	/// The key is upper-cased first, so "around_buildcomponents" parses. Any exception, including
	/// from a null key in ToUpper, returns TERRAINBLOCK_START. Enum.Parse also accepts numeric
	/// text, so "1" gives TERRAINBLOCK_TARGET.
	/// </summary>
	public static SPAWN_POSITION_TYPE GetSpawnPositionTypeOfKey (string key)
	{
		try {
			return (SPAWN_POSITION_TYPE)System.Enum.Parse (typeof(SPAWN_POSITION_TYPE), key.ToUpper ());
		} catch {
			return SPAWN_POSITION_TYPE.TERRAINBLOCK_START;
		}
	}

}
