/*
 * Save record for fueling a build component. It stores the progress state, the item collector, the
 * component identity, the refuel factor, an index, a state and a type.
 */
using System;

[Serializable]
public class SaveNpcJobTransportFuelToBuildComponent : SaveNpcJob
{
    public NpcJobTransportFuelToBuildComponent.PROGESSSTATE ProgressState;
    public SaveItemContainerCollector SaveItemContainerCollector;
    public SaveNTIdentity SaveNTIdentityBuildComponent;
    public float RefuelFactor;
    public int Index;
    public int State;
    public byte Type;
}
