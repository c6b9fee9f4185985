using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Has no state and nothing to save.
/// </summary>
public class BCMLightingProtecorInfo
{
    public BCMLightingProtecorInfo()
    {
    }
}
