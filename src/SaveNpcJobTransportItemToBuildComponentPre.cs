/*
 * Save record for supplying pre build components. It uses the
 * NpcJobTransportItemToBuildComponentsPre enums and stores an item collector with its targets.
 */
using System;

[Serializable]
public class SaveNpcJobTransportItemToBuildComponentPre : SaveNpcJob
{
    public NpcJobTransportItemToBuildComponentsPre.CHECK_TYPE CheckType;
    public NpcJobTransportItemToBuildComponentsPre.PROGESSSTATE ProgressState;
    public SaveItemContainerCollector SaveItemContainerCollector;
    public SaveBuildComponentsPreNpcTargets SaveBuildComponentsPreNpcTargets;
}
