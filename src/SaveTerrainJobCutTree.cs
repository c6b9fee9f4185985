/*
 * Saves a cut-tree job: its identity, NTIDTree and NTRefID.
 */
using System;

[Serializable]
public class SaveTerrainJobCutTree
{
    public SaveNTIdentity SaveNTIdentity;
    public int NTIDTree;
    public int NTRefID;
}
