/*
 * Burning SE with health, damage, shock and immobilized times and a recover factor; TimeStampStart
 * defaults to -1.
 */
using System;

[Serializable]
public class SaveSEBurning : SaveSEBase
{
	public float MaxHealth;

	public float CurrentDamage;

	public float CurrentShockTime;

	public float CurrentImmobilizedTime;

	public float RecoverFactor;

	public long TimeStampStart = -1L;
}
