/*
 * Groups a type byte, generic int, string and bool arrays, and nested fuel, craft and priority
 * records into one value. Null() supplies an instance whose arrays are all empty.
 */
using UnityEngine;

public struct NTS_MoveBuildComponentInfo
{
	public byte Type;
	public int[] IDs0;
	public string[] Strings0;
	public bool[] Bools0;
	public NTS_MoveFuelInfo[] NTS_MoveFuelInfos;
	public NTS_MoveCraftInfo[] NTS_MoveCraftInfos;
	public NTS_MovePriorityInfo NTS_MovePriorityInfos;

	/// <summary>
	/// Returns empty arrays instead of null ones so callers can read Length safely. Type stays 0,
	/// and NTS_MovePriorityInfos keeps Priority 0 and IsForbidden false.
	/// </summary>
	public static NTS_MoveBuildComponentInfo Null()
	{
		return new NTS_MoveBuildComponentInfo
		{
			IDs0 = new int[] { },
			Strings0 = new string[] { },
			Bools0 = new bool[] { },
			NTS_MoveFuelInfos = new NTS_MoveFuelInfo[] { },
			NTS_MoveCraftInfos = new NTS_MoveCraftInfo[] { }
		};
	}

	public struct NTS_MoveFuelInfo
	{
		public int CurrentMaxFillCount;
		public int CurrentRefuelLimitCount;
	}

	public struct NTS_MoveCraftInfo
	{
		public int CraftJobID;
		public int CraftItemID;
		public int Count;
		public bool IsInfinity;

		public int CraftType;
		public Vector2Byte QualityRange;
		public CraftInfo.CraftItemInfo[] ItemInfos;
	}

	public struct NTS_MovePriorityInfo
	{
		public int Priority;
		public bool IsForbidden;
	}
}
