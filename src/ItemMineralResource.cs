/*
 * Definition of a mineral resource: its type, its probability (default 1), and which item it
 * yields, how many and over what time.
 */
using UnityEngine;

public partial class ItemMineralResource {
    public string Title;
    public Sprite Sprite;
    public int ID;
    public TerrainMineralResourceManager.TYPE Type;

    public float Probability = 1;
    public int ItemIDGet;
    public int ItemCountGet;
    public int ItemCountPickUpInit;

    public float ItemTimeGet;
    public Vector2 DespositModifier;

    public ItemMineralResource() {
        // Starts at (1,1) rather than Vector2's zero default.
        DespositModifier = new Vector2(1, 1);
    }
}
