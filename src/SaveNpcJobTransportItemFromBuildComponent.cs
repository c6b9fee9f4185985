/*
 * Save record for moving items out of a build component. It stores the progress state, the
 * component identity, the slot, the carried item unit, the zone target and the type.
 */
using System;

[Serializable]
public class SaveNpcJobTransportItemFromBuildComponent : SaveNpcJob
{
    public NpcJobTransportItemFromBuildComponent.PROGESSSTATE ProgressState;
    public SaveNTIdentity SaveNTIdentityBuildComponent;
    public int SlotIndex;
    public SaveItemUnitResource SaveItemUnit;
    public SaveItemContainerTerrainZoneTarget SaveItemContainerTerrainZoneTarget;
    public byte Type;
}
