/*
 * Resource item with a butcher data block; ItemCreature holds a separate block of the same type.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Tools;

[Serializable]
public class ItemButcher : ItemResource
{
    
    #region variable

    
    [SerializeField]public PSIButcher PSIButcher = new PSIButcher();

    #endregion
}
