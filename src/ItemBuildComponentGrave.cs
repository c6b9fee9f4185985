/*
 * Adds the grave data block to a building component, created with each instance.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.CodeDom;

[Serializable]
public class ItemBuildComponentGrave : ItemBuildComponent
{
    #region variable

    [SerializeField]
    public PSIBuildComponentGrave PSIBuildComponentGrave = new PSIBuildComponentGrave();

    #endregion
}
