/*
 * Resource item that adds a medicine data block, created with each instance.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ItemMedicine : ItemResource
{
    
    #region variable

    
    public PSIMedicine PSIMedicine = new PSIMedicine();

    
    #endregion
}
