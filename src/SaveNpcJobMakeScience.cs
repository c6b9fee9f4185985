/*
 * Save record for the science job: progress and the science build component identity.
 */
using System;

[Serializable]
public class SaveNpcJobMakeScience : SaveNpcJob
{
    public NpcJobMakeScience.PROGESSSTATE ProgressState;
    public SaveNTIdentity SaveNTIdentityBuildComponentScience;
}
