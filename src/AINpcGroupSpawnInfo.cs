/*
 * Holds NPC group spawn settings keyed by KeyThis. It has default member and trader counts, two
 * flags for counting through the TV_ lists, and separate single-NPC settings for regular and
 * captive members.
 */
using System.Collections.Generic;
using UnityEngine;

public class AINpcGroupSpawnInfo
{
	public string KeyThis = "default";
	public Vector2Int MembersRangeDefault = new Vector2Int(1, 4);
	public int TradersRangeDefault = 1;

	public bool IsUseTVForCount = false;
	public bool IsStackTVForCount = false;

	/// <summary>
	/// Each TV_ list starts with one entry: 0, 1 and 1.
	/// </summary>
	public List<int> TV_AIPlayerNpcCount = new List<int>() { 0 };
	public List<int> TV_MembersCount = new List<int>() { 1 };
	public List<int> TV_TradersCount = new List<int>() { 1 };

	public AINpcSingleCreateInfo AINpcSingleCreateInfoDefault = new AINpcSingleCreateInfo();
	public AINpcSingleCreateInfo AINpcSingleCreateInfoCaptive = new AINpcSingleCreateInfo();
}

/// <summary>
/// Holds limits for creating one NPC: excluded traits and four two-entry lists. Each list starts
/// with two equal entries (40, 12, 4 and 2).
/// </summary>
public class AINpcSingleCreateInfo
{
	public List<NpcTraitManager.TRAIT_TYPE> TraitsExcluded = new List<NpcTraitManager.TRAIT_TYPE>();

	public List<int> MaxSkillPoints = new List<int>() { 40, 40 };
	public List<int> MaxPerSkill = new List<int>() { 12, 12 };
	public List<int> MaxTalent = new List<int>() { 4, 4 };
	public List<int> PeferCount = new List<int>() { 2, 2 };
}
