/*
 * Pairs the sprites an icon uses for valid and invalid states.
 */
using System;
using UnityEngine;

[Serializable]
public class NpcJobIconTypeInfo
{
    [SerializeField]
    public Sprite SpriteValid;
    [SerializeField]
    public Sprite SpriteInvalid;
}
