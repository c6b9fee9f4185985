/*
 * A pooled search record that ties a TerrainNavLevel to the node it came from and holds a float H.
 * Clear resets these but keeps the counter-assigned ID.
 */
using UnityEngine;

public class TerrainPathNode : TPoolMember
{
    public TerrainNavLevel TerrainNavLevel;
    public TerrainPathNode TerrainPathNodeParent;
    public float H;

    public int ID;
    private static int SID = 0;

    public TerrainPathNode()
    {
        ID = SID++;
    }

    public override void Clear()
    {
        TerrainNavLevel = null;
        TerrainPathNodeParent = null;
        H = 0;
    }
}
