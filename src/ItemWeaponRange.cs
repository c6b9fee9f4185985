/*
 * Base for ranged weapons, holding defence, melee and range combat blocks, so every ranged weapon
 * also carries melee data. Bow, gun, throw and ammo weapons extend it.
 */
using UnityEngine;
using System;
using Unity.Profiling;

[Serializable]
public class ItemWeaponRange : ItemEquipment
{
    #region variable

    public PSICombatInfoDefence PSICombatInfoDefence = new PSICombatInfoDefence();
    public PSICombatInfoMelee PSICombatInfoMelee = new PSICombatInfoMelee();
    public PSICombatInfoRange PSICombatInfoRange = new PSICombatInfoRange();

    #endregion


}
