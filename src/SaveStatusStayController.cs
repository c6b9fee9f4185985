/*
 * Saves where and how a creature stays: position, rotation, stay type and a bed slot that is
 * created with the object.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveStatusStayController
{
	public Vector3 StayPosition;
	public Quaternion StayRotation;
	public StatusStayController.STAY_TYPE StayType;
	public SaveBedNpcSlot SaveBedNpcSlot = new SaveBedNpcSlot();
}
