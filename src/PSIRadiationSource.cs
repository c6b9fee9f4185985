/*
 * A radiation source's position, ranges, intensity and time. IsValid tests only intensity, so an
 * Itensity of 0 is invalid whatever the other fields hold.
 */
using System;
using UnityEngine;

[Serializable]
public class PSIRadiationSource
{
    public Vector3 Position;
    public Vector2 Range;
    public Vector2 RangeSound;

    public float Itensity;

    public float Time;

    public bool IsValid()
    {
        return (Itensity != 0);
    }
}
