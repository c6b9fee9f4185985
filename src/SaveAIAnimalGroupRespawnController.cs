/*
 * Serializable snapshot holding the respawn cooldown timer for animal group respawning.
 */
using System;

[Serializable]
public class SaveAIAnimalGroupRespawnController
{
    public SaveNTTimerCoolDown NTTimerRespawn = new SaveNTTimerCoolDown();
}
