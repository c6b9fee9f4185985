/*
 * Ammo-fed minigun. It derives from ItemWeaponRangeAmmo, not ItemWeaponRangeGun, so it declares
 * its own gun and shell blocks and adds a minigun block.
 */
using Unity.Profiling;
using UnityEngine;
using Random = UnityEngine.Random;
using System;


using UnityEngine.UI;

[Serializable]
public class ItemWeaponRangeMiniGun : ItemWeaponRangeAmmo
{
    #region variable

    public PSIWeaponGunInfo PSIWeaponGunInfo = new PSIWeaponGunInfo();
    public PSIWeaponShellInfo PSIWeaponShellInfo = new PSIWeaponShellInfo();
    public PSIWeaponMiniGunInfo PSIWeaponMiniGunInfo = new PSIWeaponMiniGunInfo();
    #endregion

}
