/*
 * Saved current and wanted time-slot lists, with a type count that defaults to 1 and an init flag.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveWantTimeSchedule
{
    /// <summary>
    /// The 24 is only the initial capacity; both lists start with no slots.
    /// </summary>
    public System.Collections.Generic.List<int> CurrentTimeSlots = new System.Collections.Generic.List<int>(24);
    public System.Collections.Generic.List<int> WantTimeSlots = new System.Collections.Generic.List<int>(24);
    public int TypesCount = 1;
    public bool IsInit;
}
