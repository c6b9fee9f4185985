/*
 * Saves whether decay is active, together with its expiry timer, which starts created.
 */
using System;

[Serializable]
public class SaveBCMDecayController
{
    public bool IsActive;
    public SaveNTTimerExpire NTTimerDecay = new SaveNTTimerExpire();
}
