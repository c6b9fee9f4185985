using UnityEngine;

/// <summary>
/// Vector fields of PSIAudioInfo (the other part of this partial class, in its constructor, sets their defaults).
/// </summary>
public partial class PSIAudioInfo
{
    public Vector2 Range;
}
