/*
 * Save record for the build-component-pre job. It stores the progress state, the list of pre build
 * component IDs, a recheck timer, the TYPE and the CHECK_TYPE.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveNpcJobBuildBuildComponentPre : SaveNpcJob
{
    public NpcJobBuildBuildComponentPre.PROGESSSTATE ProgressState;
    public List<int> BuildComponentsPre = new List<int>();
    public SaveNTTimerCoolDown NTTimerRecheckBuild;
    public NpcJobBuildBuildComponentPre.TYPE Type;
    public NpcJobBuildBuildComponentPre.CHECK_TYPE CheckType;
}
