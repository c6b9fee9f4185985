/*
 * Melee weapon: equipment with defence and melee combat blocks, each created with the instance.
 */
using UnityEngine;
using System;
using Unity.Profiling;

using Random = System.Random;

[Serializable]
public class ItemWeaponMelee : ItemEquipment
{
    #region variable

    public PSICombatInfoDefence PSICombatInfoDefence = new PSICombatInfoDefence();
    public PSICombatInfoMelee PSICombatInfoMelee = new PSICombatInfoMelee();
    #endregion
}
