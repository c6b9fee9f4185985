/*
 * Ammo-fed RPG weapon that adds an RPG data block to ItemWeaponRangeAmmo.
 */
using System;
using System.Diagnostics;
using Unity.Profiling;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
[Serializable]
public class ItemWeaponRangeRPG : ItemWeaponRangeAmmo
{
    #region variable

    public PSIWeaponRPGInfo PSIWeaponRPGInfo = new PSIWeaponRPGInfo();

    #endregion

}
