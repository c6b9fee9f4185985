/*
 * Save record for the equip job: progress, item collector and type bytes.
 */
using System;

[Serializable]
public class SaveNpcJobEquip : SaveNpcJob
{
    public NpcJobEquip.PROGESSSTATE ProgressState;
    public SaveItemContainerCollector SaveItemContainerCollector;
    public byte Type;
    public byte JobType;
}
