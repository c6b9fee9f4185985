/*
 * Saves pre-npc build targets as a TYPE plus a list of entries, each holding an ID list and a slot
 * index list that start empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveBuildComponentsPreNpcTargets
{
	[Serializable]
	public class SaveBCMultiInfo
	{
		/// <summary>
		/// Nothing in this type keeps this list the same length as SlotIndices.
		/// </summary>
		public List<int> NTIdentityIDs = new List<int>();

		public List<int> SlotIndices = new List<int>();
	}

	public BuildComponentsPreNpcTargets.TYPE Type;

	public List<SaveBCMultiInfo> BCMultiInfos = new List<SaveBCMultiInfo>();
}
