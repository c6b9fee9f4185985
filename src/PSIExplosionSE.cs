using System;

[Serializable]
public class PSIExplosionSE
{
    /// <summary>
    /// ValueDirectCreature starts at -1, the same pattern as the creature fields in PSIExplosion.
    /// </summary>
    public PSIExplosionSE()
    {
        ValueDirectCreature = -1;
    }
    public int SEID;

    public float Range;

    public float ValueDirectCreature;
}
