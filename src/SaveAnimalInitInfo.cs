/*
 * Captures an animal's starting data: its name as both an SBString and a plain string, colour set,
 * item id, age, gender and owner.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveAnimalInitInfo
{
	public SBString SBFirstName = new SBString();
	public SaveAnimalColorSetInitInfo SaveAnimalColorSetInitInfo = new SaveAnimalColorSetInitInfo();
	public int ItemID;
	public string FirstName;
	public float Age;
	public Creature.GENDER Gender;
	/// <summary>
	/// A new record holds -1 here, not the int default of 0.
	/// </summary>
	public int CreatureOwnerID = -1;
	public bool IsNone;
}
