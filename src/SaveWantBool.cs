/*
 * Saved pair of a current and a wanted boolean value.
 */
using System;

[Serializable]
public class SaveWantBool
{
    public bool CurrentValue;
    public bool WantValue;
}
