/*
 * Serializable data holding a string key plus three lists of colors, flags and floats.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public partial class AnimalColorSet
{
    public string KeyThis;
    public List<Color32> Colors;
    public List<bool> Valids;
    public List<float> SpawnC;

    /// <summary>
    /// Starts each list empty rather than null.
    /// </summary>
    public AnimalColorSet()
    {
        Colors = new List<Color32>();
        Valids = new List<bool>();
        SpawnC = new List<float>();
    }
}
