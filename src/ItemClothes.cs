/*
 * Clothing item; unlike most blocks here, its general block has no initialiser.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemClothes : Item
{

    [SerializeField] public PSIClothesGeneral PSIClothesGeneral;

}
