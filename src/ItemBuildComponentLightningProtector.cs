/*
 * Adds the lightning protector data block to a building component, created with each new instance.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemBuildComponentLightningProtector : ItemBuildComponent
{
    #region variable

    [SerializeField]
    public PSIBuildComponentLightningProtector PSIBuildComponentLightingProtector = new PSIBuildComponentLightningProtector();
    #endregion
}
