/*
 * One player's new-game start position, with host flag, difficulty, tech speed and peace days.
 */
using UnityEngine;

public struct NTS_NewGameStartPositionsUpdate
{
	public int OwnerID;
	public Vector2 Position;
	public bool IsHost;
	public int Difficulty;
	public byte TechSpeed;
	public int PeaceDays;
}
