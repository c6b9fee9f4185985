/*
 * ItemSE subtype for injury that adds no fields of its own.
 */
using UnityEngine;

[System.Serializable]
public class ItemSEInjury : ItemSE
{
    public ItemSEInjury() { }
   
}
