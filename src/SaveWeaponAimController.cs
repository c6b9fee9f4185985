using System;

/// <summary>
/// Timer has no initializer and may be null.
/// </summary>
[Serializable]
public class SaveWeaponAimController
{
	public SaveNTTimerUpDown NTTimerAim;
}
