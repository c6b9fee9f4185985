/*
 * Saves the burn state of a build component: fire damage so far and two flags.
 */
using System;

[Serializable]
public class SaveBCMBurnController
{
    public float CurrentFireDamage;
    public bool IsBuildComponentBurned;
    public bool IsMaxDamageReached;
}
