/*
 * Save record for carrying items into a build component. It stores the progress state, the item
 * collector, the component identity, the slot and item indices, the type bytes and the check type.
 */
using System;

[Serializable]
public class SaveNpcJobTransportItemToBuildComponent : SaveNpcJob
{
    public NpcJobTransportItemToBuildComponent.PROGESSSTATE ProgressState;
    public SaveItemContainerCollector SaveItemContainerCollector;
    public SaveNTIdentity SaveNTIdentityBuildComponent;
    public int SlotIndex;
    public int ItemIndex;
    public byte Type;
    public byte JobType;
    public NpcJobTransportItemToBuildComponent.CHECK_TYPE CheckType;
}
