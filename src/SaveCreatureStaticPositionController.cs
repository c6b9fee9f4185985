/*
 * Serializable snapshot of a CreatureStaticPositionController, written by Save and read by Load,
 * with blocks as NTIdentity IDs and timers as SaveNTTimerCoolDown.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveCreatureStaticPositionController
{
	public CreatureStaticPositionController.TYPE Type;
	public int TerrainBlockJumpCurrent = -1;
	public int TerrainBlockJumpTarget = -1;
	public int TerrainBlockCSP = -1;
	public int SlotIndex;
	public int UnitsInUse;
	public float EndRotationY;
	public float EndRotationJumpTarget = -1f;
	public bool IsInJump;
	public bool IsInActiveJump;
	/// <summary>
	/// Nested saves are created up front, so a new instance never holds null parts.
	/// </summary>
	public SaveNTTimerCoolDown NTTimerJump = new SaveNTTimerCoolDown();
	public SaveNTTimerCoolDown NTTimerActiveJump = new SaveNTTimerCoolDown();
	public int MaterialIndex;
	/// <summary>
	/// 20 matches the controller's own starting WaitTimeJobAfter.
	/// </summary>
	public float WaitTimeJobAfter = 20f;
	public bool IsDespawnOnTrigger;
	public SaveNTTimerCoolDown NTTimerTriggerUnderGound = new SaveNTTimerCoolDown();
	public SaveTParticleSystem TParticleSystemUnderGound = new SaveTParticleSystem();
	public SaveUndergroundHoleController UndergroundHoleController = new SaveUndergroundHoleController();
	public SaveNTProgressController NTProgressControllerButcher = new SaveNTProgressController();
	public int ReferencedObject = -1;
}
