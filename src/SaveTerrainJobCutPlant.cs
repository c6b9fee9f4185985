/*
 * Saves a cut-plant job: its identity, NTIDTree and NTRefID.
 */
using System;

[Serializable]
public class SaveTerrainJobCutPlant
{
    public SaveNTIdentity SaveNTIdentity;
    public int NTIDTree;
    public int NTRefID;
}
