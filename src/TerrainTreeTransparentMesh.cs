/*
 * Pooled see-through copy of one tree, with trunk and leaf renderers and a collider switched on
 * and off together, plus helpers that find this component on a hit collider.
 */
using UnityEngine;

public class TerrainTreeTransparentMesh : MonoBehaviour
{
    #region FIELDS SERIALIZED

    [SerializeField]        public MeshFilter MeshFilterTrunks;
    [SerializeField]        public MeshRenderer MeshRendererTrunks;

    [SerializeField]        public MeshFilter MeshFilterLeafs;
    [SerializeField]        public MeshRenderer MeshRendererLeafs;

    [SerializeField]        public MeshCollider MeshCollider;

    #endregion

    #region FIELDS

    public TerrainTree TerrainTree;
    /// <summary>
    /// Starts as true so that the first SetVisisble(false), as called through Init's DestroyAll,
    /// actually disables the renderers and the collider.
    /// </summary>
    public bool IsVisible = true;
    #endregion

    #region VISIBLE
    public void SetVisisble(bool isVisisble)
    {
        // A repeated call with the same value returns early and leaves the components untouched.
        if(IsVisible == isVisisble) { return; }

        IsVisible = isVisisble;

        MeshRendererTrunks.enabled = IsVisible;
        MeshRendererLeafs.enabled = IsVisible;
        MeshCollider.enabled = isVisisble;
    }
    #endregion

    #region HELPER
    public static TerrainTreeTransparentMesh /*Can be Null*/TryHitTerrainTreeTransparentMesh(RaycastHit hit)
    {
        return TryHitTerrainTreeTransparentMesh(hit.collider);
    }

    public static TerrainTreeTransparentMesh /*Can be Null*/TryHitTerrainTreeTransparentMesh(Collider collider)
    {
        // Returns null for a missing collider or for one whose GameObject has no
        // TerrainTreeTransparentMesh.
        if (collider == null) { return null; }

        TerrainTreeTransparentMesh terrainTreeTransparentMesh = collider.GetComponent<TerrainTreeTransparentMesh>();
        if (terrainTreeTransparentMesh != null) { return terrainTreeTransparentMesh; }
        return null;
    }
    #endregion

}
