/*
 * Saved current and wanted item values, both stored as ints.
 */
using System;

[Serializable]
public class SaveWantItem
{
    public int CurrentValue;
    public int WantValue;
}
