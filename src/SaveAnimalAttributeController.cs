/*
 * Stores an animal's attribute state: three speed modules, six float attributes and a list of
 * trust-action command entries.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveAnimalAttributeController
{
	public SaveNpcAttributeSpeedModule SaveNpcAttributeSpeedModuleRunSpeed = new SaveNpcAttributeSpeedModule();
	public SaveNpcAttributeSpeedModule SaveNpcAttributeSpeedConsume = new SaveNpcAttributeSpeedModule();
	public SaveNpcAttributeSpeedModule SaveNpcAttributeSpeedModuleConstruction = new SaveNpcAttributeSpeedModule();
	/// <summary>
	/// All six float attributes start at 1f rather than the float default of 0.
	/// </summary>
	public float AttributeMeleeWeaponSpeed = 1f;
	public float AttributeRangeWeaponSpeed = 1f;
	public float AttributeRangeWeaponAccuracy = 1f;
	public float AttributeCharismModifier = 1f;
	public float AttributeMeleeWeaponDefence = 1f;
	public float AttributeRangeWeaponDefence = 1f;
	/// <summary>
	/// Starts as an empty list, so a new record never holds a null list here.
	/// </summary>
	public List<SaveAnimalAttributeCommandInfo> AnimalAttributeCommandInfos = new List<SaveAnimalAttributeCommandInfo>();
}
