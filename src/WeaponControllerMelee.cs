using UnityEngine;

/// <summary>
/// Melee weapon with only its combat settings; all behaviour comes from EquipmentBase.
/// </summary>
public class WeaponControllerMelee : EquipmentBase
{
    // References to assign
    [SerializeField]
    public CombatInfoMelee CombatInfo;
}
