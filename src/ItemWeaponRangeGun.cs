/*
 * Gun built on ItemWeaponRange, adding gun and shell blocks, each created with the instance.
 */
using System;

using Unity.Profiling;
using UnityEngine;
using UnityEngine.UI;

using Random = System.Random;
[Serializable]
public class ItemWeaponRangeGun : ItemWeaponRange
{
    #region variable

    public PSIWeaponGunInfo PSIWeaponGunInfo = new PSIWeaponGunInfo();
    public PSIWeaponShellInfo PSIWeaponShellInfo = new PSIWeaponShellInfo();
    #endregion
}
