/*
 * Defaults are first name "Name", an empty last name and age 26.
 */
using System;

[Serializable]
public class SaveCreatureControlInfo
{
	public string FirstName = "Name";
	public string LastName = string.Empty;
	public float Age = 26f;
	public Creature.GENDER Gender;
}
