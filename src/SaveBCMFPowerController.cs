/*
 * Saves power controller state. The base keeps the current and wanted on-states as separate flags
 * that may differ, and the generator, battery and consumer subclasses each add their own values.
 */
using System;

[Serializable]
public class SaveBCMFPowerController
{
    public bool IsOnCurrent;
    public bool IsOnWant;
}

[Serializable]
public class SaveBCMFPowerGeneratorController : SaveBCMFPowerController
{
    public float ProducingUnits;
    public bool IsProducingUnits;
}

[Serializable]
public class SaveBCMFPowerBatteryController : SaveBCMFPowerController
{
    public float CurrentPowerUnits;
}

[Serializable]
public class SaveBCMFPowerConsumerController : SaveBCMFPowerController
{
    public bool HasPower;
}
