/*
 * Saves movement: target position and rotation, current position and terrain block, start time,
 * distance factor and the item info tied to the move.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveMoveController
{
	public Vector3 Position;
	public Quaternion Rotation;
	public Vector3 CurrentPosition;
	public int TerrainBlockCurrent;
	public long TimeStampStart;
	public float CurrentDistFactor;
	public uint TPNL;
	public bool LastReached;
	/// <summary>
	/// SaveMoveItemInfo is a struct, so this initializer gives its zeroed default.
	/// </summary>
	public SaveMoveItemInfo SaveMoveItemInfo = new SaveMoveItemInfo();
}
