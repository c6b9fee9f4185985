/*
 * Muzzle flash state: a light flag and an on-timer that starts null.
 */
using System;

[Serializable]
public class SaveWeaponLightMuzzleFlash
{
	public bool IsLightEnabled;

	public SaveNTTimerCoolDown NTTimerIsOn;
}
