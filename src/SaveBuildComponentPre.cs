/*
 * Serializable base for the pre-build records: identity, terrain block index, item ID, rotation
 * and progress state.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveBuildComponentPre
{
	/// <summary>
	/// Null on a new instance, as are both progress controllers below.
	/// </summary>
	public SaveNTIdentity SaveNTIdentity;

	public Vector3Int TerrainBlockIndex;

	public int ItemID;

	public BuildComponentBase.ROATATION_TYPE RotationType;

	public SaveNTProgressController SaveNTProgressController;

	public SaveNTProgressFailController SaveNTProgressFailController;

	public SaveBCIB SaveBCIB = new SaveBCIB();

	public SaveBCMPriorityController SaveBCMPriorityController = new SaveBCMPriorityController();
}
