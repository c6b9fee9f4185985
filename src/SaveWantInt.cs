/*
 * Saved pair of a current and a wanted int value.
 */
using System;

[Serializable]
public class SaveWantInt
{
    public int CurrentValue;
    public int WantValue;
}
