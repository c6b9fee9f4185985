/*
 * Saved pair of a current and a wanted float value.
 */
using System;

[Serializable]
public class SaveWantFloat
{
    public float CurrentValue;
    public float WantValue;
}
