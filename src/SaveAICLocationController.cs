/*
 * Serializable location state: two wait-time pairs stored as Vector2 values and a target terrain
 * block ID.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveAICLocationController
{
    public Vector2 WaitTimes;
    public Vector2 WaitTimesCaptive;
    public int TerrainBlockTargetID;
}
