/*
 * Serializable int type with two int arrays of identity ids and top-panel indices.
 */
using System;

[Serializable]
public struct NTS_StateUpdateUITopPanelIndices
{
	public int Type;

	public int[] NTidentitdyIDsIDs;

	public int[] UITopIndices;
}
