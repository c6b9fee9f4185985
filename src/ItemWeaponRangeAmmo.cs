/*
 * Ranged weapon that uses ammo items; flamethrower, minigun and RPG types extend it.
 */
using System;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

[Serializable]
public class ItemWeaponRangeAmmo : ItemWeaponRange
{
    #region variable

    public PSIWeaponAmmoItemsInfo PSIWeaponAmmoItemsInfo = new PSIWeaponAmmoItemsInfo();

    #endregion

}
