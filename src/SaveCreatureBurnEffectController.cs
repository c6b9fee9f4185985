/*
 * Saves the last and current alpha of a creature's burn effect.
 */
using System;

[Serializable]
public class SaveCreatureBurnEffectController
{
	public float LastAlphaValue;
	public float CurrentAlphaValue;
}
