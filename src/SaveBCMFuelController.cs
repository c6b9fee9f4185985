/*
 * Saves fuel limits and a consume controller, which starts null.
 */
using System;

[Serializable]
public class SaveBCMFuelController
{
    public int CurrentMaxFillCount;
    public int CurrentRefuelLimitCount;
    public SaveNTConsumeController SaveNTConsumeController;
}
