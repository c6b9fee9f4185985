/// <summary>
/// A structure destruction done by a colonist's job: carries the skill gain and the sound to play.
/// </summary>
public struct NTS_BUILDSTRUCTURE_DestroyS
{
    public long TimeStamp;

    public byte Type;

    public byte SoundType;

    public int NTIdentiyIDInitCLIENT;

    public int[] NTIdentidyIDs;

    public NTS_PowerSystemStateChanges NTS_PowerSystemStateChanges;

    public NTS_NpcSkillSyncInfo NTS_NpcSkillSyncInfo;
}
