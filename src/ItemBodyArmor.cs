/*
 * Extends ItemEquipment with a defence block and a shield block, both created with each new
 * instance.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[System.Serializable]
public class ItemBodyArmor : ItemEquipment
{
    #region variable

    public PSICombatInfoDefence PSICombatInfoDefence = new PSICombatInfoDefence();
    public PSIWeaponShieldInfo PSIWeaponShieldInfo = new PSIWeaponShieldInfo();

    #endregion
}
