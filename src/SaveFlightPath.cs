using System;

[Serializable]
public class SaveFlightPath
{
    public float Angle;
    public float Speed;
    /// <summary>
    /// Marks this path as absent, in the same way as the IsNull flag on job records.
    /// </summary>
    public bool IsNull;
}
