/*
 * Save record for the burning job: progress state and target identity ID.
 */
using System;

[Serializable]
public class SaveNpcJobBurning : SaveNpcJob
{
    public NpcJobBurning.PROGESSSTATE ProgressState;
    public int NTIdentiyTarget;
}
