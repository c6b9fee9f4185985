/*
 * A Unity component that holds clothing item IDs and colors for an NPC, per slot; slots H and S
 * default to -1, slots 0 to 2 to 0.
 */
using UnityEngine;

public class NpcClothesSet : MonoBehaviour
{
    [SerializeField] public short ItemIDH = -1;
    [SerializeField] public short ItemIDS = -1;

    [SerializeField] public Color ColorCH;
    [SerializeField] public Color ColorCS;

    [SerializeField] public Color ColorC0;
    [SerializeField] public short ItemID0;

    [SerializeField] public Color ColorC1;
    [SerializeField] public short ItemID1;

    [SerializeField] public Color ColorC2;
    [SerializeField] public short ItemID2;
}
