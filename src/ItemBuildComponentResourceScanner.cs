/*
 * Adds the resource scanner data block to a building component, created with each instance.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemBuildComponentResourceScanner : ItemBuildComponent
{
    #region variable

    [SerializeField]
    public PSIBuildComponentResourceScanner PSIBuildComponentResourceScanner = new PSIBuildComponentResourceScanner();
    #endregion

}
