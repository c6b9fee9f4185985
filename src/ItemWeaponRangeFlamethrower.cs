/*
 * Ammo-fed flamethrower. It adds a flame combat block and a flamethrower block to
 * ItemWeaponRangeAmmo.
 */
using UnityEngine;
using System;
using TMPro;
using Unity.Profiling;

using UnityEngine.UI;
using Random = System.Random;

[Serializable]
public class ItemWeaponRangeFlamethrower : ItemWeaponRangeAmmo
{
    #region variable

    public PSICombatInfoFlame PSICombatInfoFlame = new PSICombatInfoFlame();
    public PSIWeaponFlamethrowerInfo PSIWeaponFlamethrowerInfo = new PSIWeaponFlamethrowerInfo();

    #endregion
}
