/*
 * Describes one NPC expectation as plain data: an ID and key, display text with matching
 * localization keys, an ExpectationType, and one settings object per category (general, room, room
 * furniture, community room and hospital room). Each category object is created alongside the
 * instance, so all five are non-null whatever the type; nothing in this file chooses which one
 * applies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NpcExpectationInfo
{
    
    public int ID;
	public string Key;
	public string Title;
	public string Description;
	public string EffectPoints;
	public NpcExpectationManager.EXPECTATION_TYPE ExpectationType;

    public string TitleKey;
	public string DescriptionKey;
	public string EffectPointsKey;

	/// <summary>
	/// Field initializers build every category object, so readers can touch any of them without a
	/// null check, even when ExpectationType makes that category irrelevant.
	/// </summary>
	public NpcExpectationGeneralInfoX NpcExpectationGeneralInfo = new NpcExpectationGeneralInfoX();
	public NpcExpectationRoomInfoX NpcExpectationRoomInfo = new NpcExpectationRoomInfoX();
	public NpcExpectationRoomFurnitueInfoX NpcExpectationRoomFurnitueInfo = new NpcExpectationRoomFurnitueInfoX();
	public NpcExpectationCommunityRoomInfoX NpcExpectationCommunityRoomInfo = new NpcExpectationCommunityRoomInfoX();
	public NpcExpectationHospitalRoomInfoX NpcExpectationHospitalRoomInfo = new NpcExpectationHospitalRoomInfoX();

	public class NpcExpectationGeneralInfoX
	{
		public List<int> SMIDsWhenNotMet = new List<int>();
		public List<int> SMIDsWhenMet = new List<int>();
	}

	public class NpcExpectationRoomInfoX
	{
		/// <summary>
		/// Unlike the general and furniture categories, room outcomes use single SMID values for
		/// size and beauty, and lists only for the four yes/no conditions below.
		/// </summary>
		public int WantedSize;
		public float WantedBeautyFactor;

		public int SMIDRoomSizeSmall;
		public int SMIDRoomSizeLarge;
		public int SMIDRoomBeautyLow;
		public int SMIDRoomBeautyHigh;

		public List<int> SMIDsWhenOpenToNature = new List<int>();
		public List<int> SMIDsWhenNotBedRoom = new List<int>();
		public List<int> SMIDsWhenOpenConnection = new List<int>();
		public List<int> SMIDsWhenOtherColonistShares = new List<int>();
	}

    public class NpcExpectationRoomFurnitueInfoX
	{
		/// <summary>
		/// Furniture can be named by numeric ID or by string key; only the key form also carries a
		/// count range and required AI techs. Both lists start empty.
		/// </summary>
		public List<NpcExpectationIDProbabilityInfoX> IDProbabilityInfos = new List<NpcExpectationIDProbabilityInfoX>();
		public List<NpcExpectationKeyProbabilityInfoX> KeyProbabilityInfos = new List<NpcExpectationKeyProbabilityInfoX>();

		public List<int> SMIDsWhenNotMet = new List<int>();
		public List<int> SMIDsWhenMet = new List<int>();
	}

	[Serializable]
	public class NpcExpectationIDProbabilityInfoX
	{
		public int ID;
		/// <summary>
		/// Defaults to 1, so an entry added without setting it is not left at zero.
		/// </summary>
		public int Probablity = 1;
	}

	[Serializable]
	public class NpcExpectationKeyProbabilityInfoX
	{
		public string Key;
		public int Probablity = 1;
		/// <summary>
		/// Both components start at 1, so an unconfigured entry covers exactly one item.
		/// </summary>
		public Vector2Int CountRange = new Vector2Int(1, 1);
		public List<int> RequiredAITechs = new List<int>();
	}

	[Serializable]
	public class NpcExpectationCommunityRoomInfoX
	{
		public int WantedSize;
		public float WantedBeautyFactor;
		/// <summary>
		/// Community rooms add an entertainment target per colonist to the size and beauty pair
		/// used by plain rooms.
		/// </summary>
		public float WantedEntertainmentValuePerColonist;

		public int SMIDRoomSizeSmall;
		public int SMIDRoomSizeLarge;
		public int SMIDRoomBeautyLow;
		public int SMIDRoomBeautyHigh;
		public int SMIDRoomEntertainmentLow;
		public int SMIDRoomEntertainmentHigh;
		public int SMIDRoomUnfinished;
		public int MinDifferentConstruction;
	}

	[Serializable]
	public class NpcExpectationHospitalRoomInfoX
	{
		public int WantedSize;
		public float WantedBeautyFactor;

		public int SMIDRoomSizeSmall;
		public int SMIDRoomSizeLarge;
		public int SMIDRoomBeautyLow;
		public int SMIDRoomBeautyHigh;
		public int SMIDRoomBedsLow;
		public int SMIDRoomBedsHigh;
		public int SMIDRoomUnfinished;
		public float BedsPerColonitsFactor;
	}
}
