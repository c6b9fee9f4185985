using UnityEngine;
using System;
using Databrain;
using Databrain.Attributes;
using Global;
using PlayerStates;
using TMPro;
using UI.Atttibutes;
using Unity.Profiling;

using UnityEngine.UI;
using Random = System.Random;

/// <summary>
/// Flamethrower holds flame combat settings and its own weapon block.
/// </summary>
[Serializable]
public class ItemWeaponRangeFlamethrower : ItemWeaponRangeAmmo
{
    #region variable

    public PSICombatInfoFlame PSICombatInfoFlame = new PSICombatInfoFlame();
    public PSIWeaponFlamethrowerInfo PSIWeaponFlamethrowerInfo = new PSIWeaponFlamethrowerInfo();

    #endregion
}
