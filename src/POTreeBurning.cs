/*
 * Draws a burning tree as two meshes: the tree's own mesh with a burn-and-dissolve material, and a
 * trunk mesh of the burned variant. InitPoolObject gives each pooled object its own copies of the
 * materials and fresh meshes, so per-tree values never change the source materials. ReInit places
 * the object at the tree's terrain chunk, then rebuilds both meshes and assigns their textures.
 * Update then feeds the shader factors every frame from the tree's burn timer and the current
 * wind. Load reconnects to the saved tree and registers this object with that tree's burn effect
 * controller.
 */
using UnityEngine;
using System;

public class POTreeBurning : PoolObject
{
    [SerializeField]
    public Material MaterialMain;

    [SerializeField]
    public Material MaterialBurned;

    [SerializeField]
    public MeshRenderer MeshRenderer;

    [SerializeField]
    public MeshFilter MeshFilter;

    [SerializeField]
    public Material MaterialThis;

    [SerializeField]
    public MeshRenderer MeshRendererBurned;

    [SerializeField]
    public MeshFilter MeshFilterBurned;

    [SerializeField]
    public Material MaterialThisBurned;

    public TerrainTree TerrainTree;

    #region PoolObject overrides

    public override void InitPoolObject(PoolObjectManager.ObjectPool linkedObjectPool)
    {
        base.InitPoolObject(linkedObjectPool);

        // The copies are assigned through sharedMaterial so that each renderer uses this exact
        // instance instead of making another one.
        MaterialThis = new Material(MaterialMain);
        MeshFilter.mesh = new Mesh();
        this.MeshRenderer.sharedMaterial = MaterialThis;

        MaterialThisBurned = new Material(MaterialBurned);
        MeshFilterBurned.mesh = new Mesh();
        this.MeshRendererBurned.sharedMaterial = MaterialThisBurned;
    }

    #endregion

    #region SaveLoad

    public void Load(SavePOTreeBurning save)
    {
        this.TerrainTree = NTIdentityManager.GetObjectAs<TerrainTree>(save.TerrainTreeID);

        // If the saved tree no longer resolves, the object is deactivated instead of burning with
        // no tree behind it.
        if (this.TerrainTree == null)
        {
            this.DeActivateObject();
            return;
        }

        // This points the tree's burn effect controller back at this object before the meshes are
        // rebuilt.
        this.TerrainTree.TerrainTreeBurnEffectController.POTreeBurning = this;
        this.ReInit(this.TerrainTree);
        this.UpdateMaterial();
    }

    public SavePOTreeBurning Save()
    {
        SavePOTreeBurning save = new SavePOTreeBurning()
        {
            TerrainTreeID = this.TerrainTree.NTIdentity.ID,
        };

        return save;
    }

    #endregion

    public void ReInit(TerrainTree terrainTree)
    {
        this.TerrainTree = terrainTree;

        // The object takes its terrain chunk's position, not the tree's own position.
        this.transform.position = this.TerrainTree.TerrainBlock.TerrainChunk3Y.transform.position;

        // Only NORMAL trees get the main mesh, the terrain colour map and the world size. Other
        // types show just the burned trunk.
        if (this.TerrainTree.Type == TerrainTree.TREE_TYPE.NORMAL)
        {
            TerrainMeshCreator.ReCreateTerrainTreeForPOTreeBurning(this, 2);
            this.MaterialThis.SetTexture("_TerrainTex", TerrainMapManager.TerrainMap.TextureTreeColorMap);
            this.MaterialThis.SetVector("_WorldSize", new Vector4(MainManager.TerrainManager.TerrainBlocksSize.x, MainManager.TerrainManager.TerrainBlocksSize.y, MainManager.TerrainManager.TerrainBlocksSize.z, 0));
            this.UpdateMaterial();

            this.MeshRenderer.enabled = true;
        }
        else
        {
            this.MeshRenderer.enabled = false;
        }

        ItemTerrainTree itemTerrainTreeBurned = ItemDataBase.GetItemByID<ItemTerrainTree>(this.TerrainTree.ItemTerrainTree.PSITerrainTreeBurnInfo.ItemIDBurned);
        // The burned trunk is scaled evenly by ScaleToMain on all three axes.
        float itemTerrainTreeBurnedScale = this.TerrainTree.ItemTerrainTree.PSITerrainTreeBurnInfo.ScaleToMain;

        TerrainMeshCreator.ReCreateTerrainTreeForPOTreeBurningTrunk(this, 1, new Vector3(itemTerrainTreeBurnedScale, itemTerrainTreeBurnedScale, itemTerrainTreeBurnedScale));
        this.MeshRendererBurned.enabled = true;
        // The burned material gets the living tree's texture as _MainTex and the burned item's
        // texture as _MainTexBurned.
        this.MaterialThisBurned.SetTexture("_MainTex", this.TerrainTree.ItemTerrainTree.PSITerrainTree.MatTree.GetTexture("_MainTex"));
        this.MaterialThisBurned.SetTexture("_MainTexBurned", itemTerrainTreeBurned.PSITerrainTree.MatTree.GetTexture("_MainTex"));
    }

    private void Update()
    {
        if (!IsActive)
            return;

        if (this.TerrainTree != null)
        {
            this.UpdateMaterial();
        }
    }

    void UpdateMaterial()
    {
        float time = this.TerrainTree.TerrainTreeStatusController.StatusTreeFireController.NTTimerBurn.GetCurrentTimeFloat();

        float timeMax = this.TerrainTree.TerrainTreeStatusController.StatusTreeFireController.NTTimerBurn.GetMaxTimeFloat();

        float toBurnOffset = this.TerrainTree.TerrainTreeBurnEffectController.ToBurnOffset;
        float toBurnTime = this.TerrainTree.TerrainTreeBurnEffectController.ToBurnTime;

        float toDissolveTime = this.TerrainTree.TerrainTreeBurnEffectController.ToDissolveTime;

        // The burn factor climbs from 0 to 1 over toBurnTime, starting after toBurnOffset. With an
        // offset of 2, a burn time of 4 and a time of 4, it is (4 - 2) / 4 = 0.5. Before time 2 it
        // is 0, and from time 6 on it is 1.
        float burnEffectFactor = time < toBurnOffset ? 0 : time < toBurnTime + toBurnOffset ? (time - toBurnOffset) / toBurnTime : 1;
        // Dissolve climbs from 0 over the last toDissolveTime before timeMax. With timeMax 10 and
        // a dissolve time of 2, time 9 gives (9 - 8) / 2 = 0.5.
        float dissolveValue = time > timeMax - toDissolveTime ? (time - (timeMax - toDissolveTime)) / toDissolveTime : 0;

        this.MaterialThis.SetFloat("_BurnFactor", burnEffectFactor);
        this.MaterialThis.SetFloat("_DissolveFactor", dissolveValue);
        this.MaterialThis.SetFloat("_BendTimeFactor", MainManager.WeatherManager.WindManager.CurrentBendTimeFactor);
        this.MaterialThis.SetFloat("_BendValue", MainManager.WeatherManager.WindManager.CurrentBendFactor);

        this.MaterialThisBurned.SetFloat("_BurnFactor", burnEffectFactor);

        if(this.TerrainTree.ItemTerrainTree.PSITerrainTreeBurnInfo.IsUseDissolve)
        {
            // The trunk takes the inverse, so a main-tree dissolve of 0.25 becomes 0.75 here. With
            // IsUseDissolve off, the trunk's dissolve stays at 0.
            this.MaterialThisBurned.SetFloat("_DissolveFactor", 1f - dissolveValue);
        }
        else
        {
            this.MaterialThisBurned.SetFloat("_DissolveFactor", 0f);
        }
    }

    public override void ActivateObject()
    {
        this.IsActive = true;
        base.ActivateObject();
        this.SetVisible(true);
    }

    /// <summary>
    /// SetVisible is not called here. Renderer state comes from ReInit, which Load calls, and
    /// ReInit turns on the trunk and sets the main mesh by tree type.
    /// </summary>
    public override void ActivateObjectFromLoad()
    {
        this.IsActive = true;
        base.ActivateObjectFromLoad();
    }

    public override void DeActivateObject()
    {
        this.IsActive = false;
        base.DeActivateObject();
        this.transform.position = Vector3.zero;
        SetVisible(false);
    }

    #region SetSpeed

    public override void SetAllSpeeds(float speed)
    {
        base.SetAllSpeeds(speed);
    }

    #endregion

    private void SetVisible(bool isVisible)
    {
        if (this.TerrainTree != null)
        {
            // Even when shown, the main mesh stays hidden for trees that are not NORMAL, matching
            // ReInit.
            this.MeshRenderer.enabled = isVisible && this.TerrainTree.Type == TerrainTree.TREE_TYPE.NORMAL;
        }
        else
        {
            this.MeshRenderer.enabled = isVisible;
        }
        this.MeshRendererBurned.enabled = isVisible;
    }
}
