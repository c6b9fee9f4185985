/*
 * Serializable helper that shows or hides a build component's renderers and moves its colliders
 * between their original layer and a transparent layer. Init caches the renderers, the colliders,
 * the root object's layer and the current material; the other methods iterate those lists and read
 * that layer, so Init must run first. Material swaps assign MaterialNormal to every cached
 * renderer, and once an emission material is linked it wins when the saved material is restored.
 * Visibility comes from TransparentLayerManager's mode for the block or its chunk, adjusted by the
 * foundation and battlement flags.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BuildComponentTransparentConroller
{
    /// <summary>
    /// Captured from MaterialNormal in Init; ReInitMaterialsNormalSaved returns to it unless an
    /// emission material was linked.
    /// </summary>
    private Material materialNormalSaved;
    private Material materialEmissionSaved;
    [SerializeField]
    public Material MaterialNormal;
    public Color ColorPreSpecial;
    public TerrainBlock TerrainBlock;
    public BuildComponentBase BuildComponentBase;
    private GameObject linkedGameObject;
    /// <summary>
    /// Layer of the root object at Init; it is applied to every collider's object whenever the
    /// component becomes visible.
    /// </summary>
    private int saveLayer;
    public bool IsPre
    {
        get;
        private set;
    }

    public bool IsBattlement
    {
        get;
        private set;
    }

    public bool IsFoundation
    {
        get;
        private set;
    }

    public bool IsVisible
    {
        get;
        private set;
    }

    public List<Renderer> Renderers = new List<Renderer>();
    public List<Collider> Colliders = new List<Collider>();

    /// <summary>
    /// Only chimneys replace MaterialNormal here. Init copies MaterialNormal into the saved slot,
    /// so whatever value is present at that moment is what gets restored later.
    /// </summary>
    public void TryInitFromMaterialManager(BuildComponentBase buildComponentBase)
    {
        IsVisible = true;
        if(buildComponentBase as BuildComponentChimney)
        {
            BuildWallManager.MaterialNormalSet materialNormalSet =  BuildWallManager.GetChimneyMaterial(buildComponentBase.ItemBuildComponent);
            MaterialNormal = materialNormalSet.MatN;
        }
    }

    public void Init(BuildComponentBase buildComponentBase, GameObject gameObject, TerrainBlock terrainBlock, bool isPre)
    {
        materialNormalSaved = MaterialNormal;
        linkedGameObject = gameObject;
        saveLayer = linkedGameObject.layer;
        Tools.GetAllMeshRenderers(linkedGameObject.transform, Renderers);
        Tools.GetAllSkinnedMeshRenderers(linkedGameObject.transform, Renderers);
        Tools.GetAllColliders(linkedGameObject.transform, Colliders);
        IsPre = isPre;
        TerrainBlock = terrainBlock;
        BuildComponentBase = buildComponentBase;
    }

    public void ReInitNewMaterialsPre(Material mN, Color colorPre)
    {
        MaterialNormal = mN;
        foreach (Renderer renderer in Renderers)
        {
            renderer.material = MaterialNormal;
        }
        ColorPreSpecial = colorPre;
    }
    public void ReInitNewMaterials(Material mN)
    {
        MaterialNormal = mN;
        foreach (Renderer renderer in Renderers)
        {
            renderer.material = MaterialNormal;
        }
    }

    /// <summary>
    /// A linked emission material takes precedence over the material saved at Init.
    /// </summary>
    public void ReInitMaterialsNormalSaved()
    {
        if (materialEmissionSaved != null)
        {
            MaterialNormal = materialEmissionSaved;
        }
        else
        {
            MaterialNormal = materialNormalSaved;
        }
        foreach (Renderer renderer in Renderers)
        {
            renderer.material = MaterialNormal;
        }
    }
    /// <summary>
    /// Renderers listed in renderersN keep their current material, and null updates all of them;
    /// MaterialNormal is set in every case.
    /// </summary>
    public void ReInitNewMaterialsExpect(Material mN, List<Renderer> renderersN)
    {
        MaterialNormal = mN;
        foreach (Renderer r in Renderers)
        {
            if (renderersN == null || !renderersN.Contains(r))
            {
                r.material = mN;
            }
        }
    }

    public void ResetMaterial()
    {
    }

    /// <summary>
    /// Applies the given visibility directly without querying the transparent mode, and hidden
    /// colliders go to the layer from GetTransparentLayer.
    /// </summary>
    public void ResetTransparencyDirect(bool isVisisble)
    {
        if (isVisisble)
        {
            foreach (Renderer renderer in Renderers)
            {
                renderer.enabled = true;
            }
            foreach (Collider collider in Colliders)
            {
                collider.gameObject.layer = saveLayer;
            }
            IsVisible = true;
        }
        else
        {
            foreach (Renderer renderer in Renderers)
            {
                renderer.enabled = false;
            }
            foreach (Collider collider in Colliders)
            {
                collider.gameObject.layer = GetTransparentLayer();
            }
            IsVisible = false;
        }
    }
    /// <summary>
    /// Both the roof-and-wall mode and HALF_WALLS_T show everything. Otherwise only a foundation
    /// stays visible, and only while the cave layer is at least its chunk y minus one: e.g. layer 2
    /// keeps chunk y 3 visible but hides chunk y 4.
    /// </summary>
    public void ResetTransparency()
    {
        BUILD_TRANSPARENT_MODE key = TransparentLayerManager.GetBuildTransparentMode(TerrainBlock);
        int cave_transparent_layer = TransparentLayerManager.CAVE_TRANSPARENT_LAYER;
        if (TransparentLayerManager.IsRoofAndWallVisible(key))
        {
            foreach (Renderer renderer in Renderers)
            {
                renderer.enabled = true;
            }
            foreach (Collider collider in Colliders)
            {
                collider.gameObject.layer = saveLayer;
            }
            IsVisible = true;
        }
        else if(key == BUILD_TRANSPARENT_MODE.HALF_WALLS_T)
        {
            foreach (Renderer renderer in Renderers)
            {
                renderer.enabled = true;
            }
            foreach (Collider collider in Colliders)
            {
                collider.gameObject.layer = saveLayer;
            }
            IsVisible = true;
        }
        else
        {
            bool staysVisible = IsFoundation && cave_transparent_layer >= TerrainBlock.TerrainChunk3Y.TerrainChunkIndex.y - 1;
            foreach (Renderer renderer in Renderers)
            {
                renderer.enabled = staysVisible;
            }
            foreach (Collider collider in Colliders)
            {
                collider.gameObject.layer = (staysVisible ? saveLayer : GetTransparentLayer());
            }
            IsVisible = staysVisible;
        }
    }
    /// <summary>
    /// Uses the mode of the block's chunk rather than the block itself, and does not update
    /// IsVisible.
    /// </summary>
    public void ResetTransparencyRoof()
    {
        BUILD_TRANSPARENT_MODE key = TransparentLayerManager.GetBuildTransparentMode(TerrainBlock.TerrainChunk3Y);
        if (!TransparentLayerManager.IsRoofVisible(key))
        {
            foreach (Renderer renderer in Renderers)
            {
                renderer.enabled = false;
            }
            foreach (Collider collider in Colliders)
            {
                collider.gameObject.layer = GetTransparentLayer();
            }
        }
        else
        {
            foreach (Renderer renderer in Renderers)
            {
                renderer.enabled = true;
            }
            foreach (Collider collider in Colliders)
            {
                collider.gameObject.layer = saveLayer;
            }
        }
    }
    /// <summary>
    /// Pre-build and battlement pieces share the pre-transparent layer; everything else uses the
    /// plain transparent layer.
    /// </summary>
    private int GetTransparentLayer()
    {
        return IsPre || IsBattlement ? Settings.LAYER_BUILDCOMPONENT_PRE_TRANSPARENT : Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
    }

    /// <summary>
    /// The emission material is stored before being applied, so a later ReInitMaterialsNormalSaved
    /// returns to it; visibility is then recomputed.
    /// </summary>
    public void LinkEmission(Material matE)
    {
        materialEmissionSaved = matE;
        ReInitNewMaterials(matE);
        ResetTransparency();
    }

    /// <summary>
    /// Needs BuildComponentBase from Init, and calls the component's overridable ResetTransparency
    /// rather than this controller's own.
    /// </summary>
    public void SetIsFoundation(bool isFoundation)
    {
        IsFoundation = isFoundation;
        BuildComponentBase.ResetTransparency();
    }

    public void SetIsBattlement(bool isBattlement)
    {
        IsBattlement = isBattlement;
    }

    /// <summary>
    /// Changes only collider layers, never renderers, and always uses the plain transparent layer
    /// regardless of IsPre or IsBattlement.
    /// </summary>
    public void SetLayers(bool isTransparent)
    {
        foreach (Collider collider in Colliders)
        {
            collider.gameObject.layer = isTransparent ? Settings.LAYER_BUILDCOMPONENT_TRANSPARENT : saveLayer;
        }
    }

}
