using System;
using TMPro;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

// constructable, not constant. Let this clean. The values shall only set in the game configuration by editor.
// to the editor: It is a dynamic object which the data shall wirte in it! DON'T STORE CONSTANT DATA IN IT!
[Serializable]
public class ItemResource : Item
{
    /// <summary>
    /// Every settings block is created inline, so a freshly made item never holds null blocks and
    /// the editor can fill them in at once.
    /// </summary>
    [SerializeField] public PSIResource PSIResource = new PSIResource();
    [SerializeField] public PSIResourceSecond PSIResourceSecond = new PSIResourceSecond();
    [SerializeField] public PSIDecay PSIDecay = new PSIDecay();
    [SerializeField] public PSICraft PSICraft = new PSICraft();
    [SerializeField] public PSIUpgrade PSIUpgrade = new PSIUpgrade();
    [SerializeField] public PSIDismantle PSIDismantle = new PSIDismantle();
    [SerializeField] public PSIResourceBurn PSIResourceBurn = new PSIResourceBurn();
    /// <summary>
    /// A radiation source counts as active only when its Itensity is non-zero, so leaving it at
    /// zero keeps this resource inert.
    /// </summary>
    [SerializeField] public PSIRadiationSource PSIRadiationSource = new PSIRadiationSource();
    [SerializeField] public PSIResourceStatus PSIResourceStatus = new PSIResourceStatus();
    [SerializeField] public PSIItemDefenceInfo PSIItemDefenceInfo = new PSIItemDefenceInfo();
    [SerializeField] public PSIFireBurnInfo PSIFireBurnInfo = new PSIFireBurnInfo();
}

/// <summary>
/// Second block of resource settings, flagging fuel rods and holding one value for them.
/// </summary>
[Serializable]
public class PSIResourceSecond
{
    public bool IsFuelRod;
    public float Value;
}
