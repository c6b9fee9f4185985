/*
 * Adds the feeder data block to a building component. The block is created with each new instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.CodeDom;
using System.Security.Policy;
using TMPro;

[Serializable]
public class ItemBuildComponentFeeder : ItemBuildComponent
{
    #region variable


    public PSIBuildComponentFeeder PSIBuildComponentFeeder = new PSIBuildComponentFeeder();

    #endregion

}
