/*
 * Resource base for consumed items, with consume and job-icon blocks; ItemFood and ItemSubstance
 * derive from it.
 */
using System;
using TMPro;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

[System.Serializable]
public class ItemConsumable : ItemResource
{
    #region variable

    [SerializeField] public PSIConsume PSIConsume = new PSIConsume();
    [SerializeField] public PSIJobIconInfo PSIJobIconInfo = new PSIJobIconInfo();

    #endregion
}
