/*
 * Serializable door state with current and wanted factors; IsResetNeutral starts true.
 */
using System;

[Serializable]
public class SaveBuildComponentDoor : SaveBuildComponent
{
	public uint TPNL;

	public float CurrentFactor;

	public float CurrentWantFactor;

	public bool IsResetNeutral = true;
}
