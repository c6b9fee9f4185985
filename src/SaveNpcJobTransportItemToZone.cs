/*
 * Save record for carrying items to a zone: progress, item collector and zone target.
 */
using System;

[Serializable]
public class SaveNpcJobTransportItemToZone : SaveNpcJob
{
    public NpcJobTransportItemToZone.PROGESSSTATE ProgressState;
    public SaveItemContainerCollector SaveItemContainerCollector;
    public SaveItemContainerTerrainZoneTarget SaveItemContainerTerrainZoneTarget;
}
