/*
 * One trigger entry: an integer trigger value, a factor and an explosion effect ID.
 */
using System;

[Serializable]
public class PSIExplosionDynamicInfo
{
    public int TriggerValue;

    public float TriggerFactor;

    public int ExplosionEffectID;
}
