/*
 * Reports one configured material type for every hit and falls back to the base null when that
 * type is unregistered.
 */
using UnityEngine;

public class TMaterialSingle : TMaterial
{
    [SerializeField]
    public string MaterialType = "tmaterial_wood";
    
    public override Type GetMaterialOfHit(RaycastHit hit)
    {
        if (!MaterialTypes.ContainsKey(MaterialType)) return base.GetMaterialOfHit(hit);
        return MaterialTypes[MaterialType];
    }
}
