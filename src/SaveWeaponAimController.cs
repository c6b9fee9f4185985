/*
 * Aim pose stored as a Unity Quaternion and Vector3, plus an up-down timer that starts null.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveWeaponAimController
{
	public Quaternion AimRotation;
	public Vector3 AimPosition;
	public SaveNTTimerUpDown NTTimerAim;
}
