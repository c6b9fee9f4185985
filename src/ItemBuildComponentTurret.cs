/*
 * Gives a turret building component its own turret block plus range-combat, gun and shell blocks.
 */
using System;
using TMPro;
using static Tools;
using UnityEngine;
using UnityEngine.UI;


[Serializable]
public class ItemBuildComponentTurret : ItemBuildComponent
{
    #region variable

    [SerializeField]
    public PSIBuildComponentTurret PSIBuildComponentTurret = new PSIBuildComponentTurret();

    /// <summary>
    /// These three blocks use the same types as the range-combat, gun and shell blocks on
    /// ItemWeaponRangeGun.
    /// </summary>
    [SerializeField] public PSICombatInfoRange PSICombatInfoRange = new PSICombatInfoRange();
    [SerializeField] public PSIWeaponGunInfo PSIWeaponGunInfo = new PSIWeaponGunInfo();
    [SerializeField] public PSIWeaponShellInfo PSIWeaponShellInfo = new PSIWeaponShellInfo();
    #endregion

}
