/*
 * Saves overpowered activity, its type and an expiry timer that starts created.
 */
using System;

[Serializable]
public class SaveBCMOverPoweredController
{
    public bool IsActive;
    public BCMOverPoweredController.TYPE Type;
    public SaveNTTimerExpire NTTimerExpireOverPowered = new SaveNTTimerExpire();
}
