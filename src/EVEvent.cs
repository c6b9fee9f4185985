/*
 * Base event class whose ID is copied to and from a save object.
 */
using UnityEngine;

public class EVEvent
{
    public int ID;

    public void SaveBase(SaveEVEvent save)
    {
        save.ID = ID;
    }

    public void LoadBase(SaveEVEvent save)
    {
        ID = save.ID;
    }
}
