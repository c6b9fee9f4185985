/*
 * Blocking weapon: equipment with defence and shield blocks, the same pair that ItemBodyArmor
 * carries.
 */
using UnityEngine;
using System;
using Unity.Profiling;
using Random = System.Random;


[Serializable]
public class ItemWeaponBlock : ItemEquipment
{
    #region variable

    public PSICombatInfoDefence PSICombatInfoDefence = new PSICombatInfoDefence();
    public PSIWeaponShieldInfo PSIWeaponShieldInfo = new PSIWeaponShieldInfo();
    #endregion
}
