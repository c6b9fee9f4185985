/*
 * Saves a hunt job: its identity, target animal ID and NTRefID.
 */
using System;

[Serializable]
public class SaveTerrainJobHuntAnimal
{
    public SaveNTIdentity SaveNTIdentity;
    public int NTIDAnimal;
    public int NTRefID;
}
