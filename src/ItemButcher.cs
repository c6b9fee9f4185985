using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Tools;
using Databrain;
using Databrain.Attributes;

/// <summary>
/// Resource that holds butchering settings.
/// </summary>
[Serializable]
public class ItemButcher : ItemResource
{
    
    #region variable

    
    [SerializeField]public PSIButcher PSIButcher = new PSIButcher();

    #endregion
}
