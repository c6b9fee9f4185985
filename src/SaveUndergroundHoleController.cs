/*
 * Serializable state of UndergroundHoleController written by its Save; the timer saves are created
 * up front, so a new instance has no null timers.
 */
using System;

[Serializable]
public class SaveUndergroundHoleController
{
	public bool IsTerrainGrassRemoved;
	public bool IsUnderGround;
	public SaveNTTimerCoolDown NTTimerFromUnderGround = new SaveNTTimerCoolDown();
	public SaveNTTimerCoolDown NTTimerToUnderGround = new SaveNTTimerCoolDown();
	public SaveNTTimerCoolDown NTTimerTerrainGrassRemove = new SaveNTTimerCoolDown();
	public SaveNTTimerCoolDown NTTimerTerrainGrassAdd = new SaveNTTimerCoolDown();
}
