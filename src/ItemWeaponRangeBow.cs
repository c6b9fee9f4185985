/*
 * Ranged weapon that adds a bow data block to ItemWeaponRange.
 */
using System;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;
[Serializable]
public class ItemWeaponRangeBow : ItemWeaponRange
{
    #region variable

    public PSIWeaponBowInfo PSIWeaponBowInfo = new PSIWeaponBowInfo();
    
    #endregion
}
