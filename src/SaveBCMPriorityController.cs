/*
 * Saves a component priority as a single byte, so 0 to 255.
 */
using System;

[Serializable]
public class SaveBCMPriorityController
{
    public byte Priority;
}
