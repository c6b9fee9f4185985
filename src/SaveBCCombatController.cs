/*
 * Serializable combat state holding one int identity of the target.
 */
using System;

[Serializable]
public class SaveBCCombatController
{
	public int NTIdentidyIDTarget;
}
