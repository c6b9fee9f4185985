using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The point where a lightning strike hits the component; set on init, not saved.
/// </summary>
public class BCMLightingProtecorInfo
{
    public Vector3 Position;

    public BCMLightingProtecorInfo()
    {
    }
}
