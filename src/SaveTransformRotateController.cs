/*
 * Rotation state: a Unity Quaternion, a loop timer created with the object and a constant-rotation
 * flag.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveTransformRotateController
{
	public Quaternion LocalRotation;

	public SaveNTTimerLoop NTTimerRotate = new SaveNTTimerLoop();

	public bool IsActiveConstant;
}
