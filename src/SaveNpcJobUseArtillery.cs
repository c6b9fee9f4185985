/*
 * Save record for artillery use: progress, type, component identity and target block.
 */
using System;

[Serializable]
public class SaveNpcJobUseArtillery : SaveNpcJob
{
    public NpcJobUseArtillery.PROGESSSTATE ProgressState;
    public NpcJobUseArtillery.TYPE Type;
    public SaveNTIdentity SaveNTIdentityBuildComponent;
    public int TerrainBlockTarget;
}
