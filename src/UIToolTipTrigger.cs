using System;
using UnityEngine;

[Serializable]
public class UIToolTipTrigger {

    [SerializeField]
    public float MinSizeX = 175f;
}
