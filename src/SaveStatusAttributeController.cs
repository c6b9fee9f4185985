/*
 * Saves the factors that change a creature's run speed, work speed and healing. They come from
 * immobilization, injuries, hunger, sleep loss, senility, components and traits. The record also
 * holds per-SE factor entries and a disease update cooldown.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveStatusAttributeController
{
	[Serializable]
	public class SaveAttributeSEController
	{
		/// <summary>
		/// Each entry pairs an ID with a float Factor, and the list holding them starts empty.
		/// </summary>
		public int ID;
		public float Factor;
	}

	public float ValueRunSpeedImmobilized;
	public float ValueWorkSpeedImmobilized;
	public float ValueHealingFactor;
	public float ValueRunSpeedInjuries;
	public float ValueWorkSpeedInjuries;
	public float ValueWorkSpeedStarving;
	public float ValueWorkSpeedSleepDeprivation;
	public float ValueRunSpeedSenility;
	public float ValueWorkSpeedSenility;
	public List<SaveStatusAttributeController.SaveAttributeSEController> SaveAttributeSEControllers = new List<SaveStatusAttributeController.SaveAttributeSEController>();
	public float ValueComponentCraftSpeed;
	public float ValueComponentCookSpeed;
	public float ValueComponentResearchSpeed;
	public float ValueTraitNightTimeSpeed;
	public float ValueTraitOnRainSpeed;
	public SaveNTTimerCoolDown NTTimerUpdateDiseaseAtts = new SaveNTTimerCoolDown();
	/// <summary>
	/// The last injury states are saved as ints. Every float in this record starts at 0.
	/// </summary>
	public int LastStateRunSpeedInjuries;
	public int LastStateWorkSpeedInjuries;
	public float SEInjuryHurtFactor;
}
