/*
 * Serializable pairing of a tool prefab with a string key.
 */
using UnityEngine;
[System.Serializable]
public class ItemCTool {
    [SerializeField]
    public GameObject PrefabTool;
    [SerializeField]
    public string Key;
}
