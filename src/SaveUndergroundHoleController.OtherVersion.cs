/*
 * Serializable state of UndergroundHoleController: its four timers and two flags, read back by its
 * Load.
 */
using System;

[Serializable]
public class SaveUndergroundHoleController
{
    public SaveNTTimer NTTimerFromUnderGround;
    public SaveNTTimer NTTimerToUnderGround;
    public SaveNTTimer NTTimerTerrainGrassRemove;
    public SaveNTTimer NTTimerTerrainGrassAdd;

    public bool IsTerrainGrassRemoved;
    public bool IsUnderGround;
}
