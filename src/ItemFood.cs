/*
 * Consumable item that adds a food data block on top of ItemConsumable.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ItemFood : ItemConsumable
{
    #region variable

    [SerializeField] public PSIFood PSIFood = new PSIFood();

    #endregion

    
}
