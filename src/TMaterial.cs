/*
 * Registers named hit material types with sequential indexes and lets subclasses report which type
 * a raycast hit struck.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class TMaterial : MonoBehaviour
{
    public class Type
    {
        public string Key;
        public int Index;
    }

    public static Dictionary<string, Type>
        MaterialTypes = new Dictionary<string, Type>();

    public static void LoadTMaterial(string type)
    {
        // The first type gets Index 1 and the next gets 2.
        MaterialTypes.Add(type, new Type {Key = type, Index = MaterialTypes.Count + 1});
    }

    public virtual Type GetMaterialOfHit(RaycastHit hit)
    {
        return null;
    }
}
