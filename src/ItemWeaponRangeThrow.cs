/*
 * Thrown weapon with a throw block and its own explosion block, both created with the instance.
 */
using System;
using Unity.Profiling;
using UnityEngine;

using Random = System.Random;
[Serializable]
public class ItemWeaponRangeThrow : ItemWeaponRange
{
    #region variable

    public PSIWeaponThrowInfo PSIWeaponThrowInfo = new PSIWeaponThrowInfo();


    public PSIExplosion PSIExplosion = new PSIExplosion();
    #endregion
}
