/*
 * Saved flight path state: pose, 2D and 3D targets, angle, speed and an IsNull flag.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveFlightPath
{
    public Vector3 Position;
    public Quaternion Rotation;
    public Vector2 FTargetPoint;
    public Vector3 PositionTarget;
    public float Angle;
    public float Speed;
    public bool IsNull;
}
