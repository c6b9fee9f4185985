/*
 * Fire, explosion and acid defence values for an item, each starting at 100.
 */
using System;

[Serializable]
public class PSIItemDefenceInfo
{
    public float FireDefence = 100f;
    public float ExplosionDefence = 100f;
    public float AcidDefence = 100f;
}
