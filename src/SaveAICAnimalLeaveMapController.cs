/*
 * Serializable record of a leave-map timeout: an allowed idle span and the timestamp of the last
 * action.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAICAnimalLeaveMapController
{
    public float MaxTimeAfterLastAction;
    public long TimeStampLastAction;
}
