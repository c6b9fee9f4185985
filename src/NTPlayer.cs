using UnityEngine;

/// <summary>
/// Target pose of another player's avatar, set from its movement updates and approached each frame.
/// </summary>
public partial class NTPlayer
{
    public Vector3 WantPosition;
    public Quaternion WantRotation;
}
