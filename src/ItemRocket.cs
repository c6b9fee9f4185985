/*
 * Rocket resource item with rocket and explosion blocks, ammo radiation blocks and a string key
 * for a radiation object.
 */
using System;
using TMPro;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.UI;

using Random = System.Random;
[System.Serializable]
public class ItemRocket : ItemResource
{
    public string KeyRadiationObject;
    public PSIRocket PSIRocket = new PSIRocket();
    public PSIExplosion PSIExplosion = new PSIExplosion();
    /// <summary>
    /// This ammo radiation source is a separate field from the PSIRadiationSource that ItemResource
    /// provides.
    /// </summary>
    public PSIRadiationSource AmmoPSIRadiationSource = new PSIRadiationSource();
    public PSIRadiationExplosion AmmoPSIRadiationExplosion = new PSIRadiationExplosion();
}
