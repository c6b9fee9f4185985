/*
 * Save record for the clear-items build job. It stores the progress state, the item collector, the
 * target block, the pre build component identity, the type, the check type and the job ID.
 */
using System;

[Serializable]
public class SaveNpcJobBuildClearItems : SaveNpcJob
{
    public NpcJobBuildClearItems.PROGESSSTATE ProgressState;
    public SaveItemContainerCollector SaveItemContainerCollector;
    public int TerrainBlockTarget;
    public SaveNTIdentity SaveNTIdentityBuildComponentPre;
    public NpcJobBuildClearItems.TYPE Type;
    public NpcJobBuildClearItems.CHECK_TYPE CheckType;
    public int JobID;
    //Prisoner
    public int NTIdentityIDNpcPrisoner = -1;
}
