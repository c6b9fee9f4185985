using System;
using UnityEngine;

/// <summary>
/// Current and wanted colour of a Tools.WantColor32.
/// </summary>
[Serializable]
public class SaveWantColor32
{
    public Color32 CurrentValue;
    public Color32 WantValue;
}
