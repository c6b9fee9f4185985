/*
 * Serializable tooltip settings: a position offset and a minimum width defaulting to 175.
 */
using System;
using UnityEngine;

[Serializable]
public class UIToolTipTrigger {
    [SerializeField]
    public Vector2 OffSet;


    [SerializeField]
    public float MinSizeX = 175f;
}
