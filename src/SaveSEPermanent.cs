/*
 * Permanent SE keeping an int state and current damage.
 */
using System;

[Serializable]
public class SaveSEPermanent : SaveSEBase
{
	public int State;

	public float CurrentDamage;
}
