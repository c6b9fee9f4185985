/*
 * Gives an artillery building component its own artillery block, plus weapon artillery settings
 * and ammo item settings.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.CodeDom;
using Unity.Profiling;

[Serializable]
public class ItemBuildComponentArtillery : ItemBuildComponent
{
    #region variable
    
    [SerializeField]
    public PSIBuildComponentArtillery PSIBuildComponentArtillery = new PSIBuildComponentArtillery();
    [SerializeField] public PSIWeaponArtilleryInfo PSIWeaponArtilleryInfo = new PSIWeaponArtilleryInfo();
    /// <summary>
    /// This is the same ammo block type that ItemWeaponRangeAmmo carries for hand-held ammo
    /// weapons.
    /// </summary>
    [SerializeField] public PSIWeaponAmmoItemsInfo PSIWeaponAmmoItemsInfo = new PSIWeaponAmmoItemsInfo();
    #endregion
}
