/*
 * Captures an NPC's starting data: position, names, skin and hair colours, appearance ids,
 * clothes, age, gender, mental values, skills and traits. The clothes record starts null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SaveNpcInitInfo
{
	public Vector3 StartPosition;
	public SBString SBFirstName = new SBString();
	public SBString SBLastName = new SBString();
	public Color ColorSkin;
	public Color ColorSkinDiseased;
	public Color ColorSkinDead;
	public Color ColorHeadHair;
	public int NpcAppearanceID;
	public int NpcHairSetID;
	public int NpcFaceSetID;
	public SaveNpcClothesSetInitInfo SaveNpcClothesSetInitInfo;
	public string FirstName;
	public string LastName;
	public float Age;
	public Creature.GENDER Gender;
	/// <summary>
	/// MentalValues holds three zeros. SSkillValues holds nine slots that start null rather than
	/// nine built records, and Traits starts empty.
	/// </summary>
	public int[] MentalValues = new int[3];
	public SaveNpcSkillSetInfo[] SSkillValues = new SaveNpcSkillSetInfo[9];
	public List<int> Traits = new List<int>();
}
