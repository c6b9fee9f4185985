/*
 * Swaps a creature's outer and inner meshes between stages chosen by a 0–1 value and gives the
 * inner renderers a spoil or decompose material with a burn alpha. Init copies the shared
 * materials into per-instance ones, and DestroyAll destroys those copies. Every public method does
 * nothing unless IsActive is set.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CreatureDismemberController
{
    [SerializeField] bool IsActive;
    [SerializeField] Material MaterialInnerSpoilShared;
    [SerializeField] Material MaterialInnerDecomposeShared;

    Material materialInnerSpoilSingle;
    Material materialInnerDecomposeSingle;

    [SerializeField] List<DismemberMesh> DismemberMeshes = new List<DismemberMesh>();

    [System.Serializable]
    class DismemberMesh
    {
        public MeshFilter MeshFilterOuter;
        public MeshFilter MeshFilterInner;
        public MeshRenderer MeshRendererInner;

        public List<Mesh> MeshesOuter = new List<Mesh>();
        public List<Mesh> MeshesInner = new List<Mesh>();

        public void TrySetUpFromValue(float value, bool isVisible, Material materialInner)
        {
            // The value picks a stage index, clamped to the last one. With 4 inner meshes, 0.6
            // gives index 2, and 1.0 gives 4, which is clamped to 3. MeshesOuter must have at
            // least as many entries.
            int pos = (int)(value * MeshesInner.Count);
            if (pos >= MeshesInner.Count)
            {
                pos = MeshesInner.Count - 1;
            }

            MeshFilterOuter.sharedMesh = MeshesOuter[pos];
            MeshFilterInner.sharedMesh = MeshesInner[pos];

            MeshRendererInner.sharedMaterial = materialInner;

            // Stage 0 always hides the inner renderer, whatever isVisible says.
            MeshRendererInner.enabled = isVisible && pos != 0;
        }
    }

    public CreatureDismemberController()
    {

    }

    public void Init()
    {
        if (!IsActive)
        {
            return;
        }

        // Per-instance copies let TrySetBurnFromAlpha change this creature's materials without
        // affecting the shared assets.
        materialInnerSpoilSingle = new Material(MaterialInnerSpoilShared);
        materialInnerDecomposeSingle = new Material(MaterialInnerDecomposeShared);
    }

    public void DestroyAll()
    {
        if (!IsActive)
        {
            return;
        }

        MonoBehaviour.DestroyImmediate(materialInnerSpoilSingle);
        MonoBehaviour.DestroyImmediate(materialInnerDecomposeSingle);
    }

    public void TrySetUpFromValue(float value, bool isVisible, bool isDecomposing)
    {
        if (!IsActive)
        {
            return;
        }

        // Every mesh group gets the same material and the same stage value.
        Material materialInner = isDecomposing ? materialInnerDecomposeSingle : materialInnerSpoilSingle;

        foreach (DismemberMesh dismemberMesh in DismemberMeshes)
        {
            dismemberMesh.TrySetUpFromValue(value, isVisible, materialInner);
        }
    }

    public void TrySetBurnFromAlpha(float alpha)
    {
        if (!IsActive)
        {
            return;
        }

        // The burn alpha is written to both copies, so switching between spoil and decompose keeps
        // the current burn.
        materialInnerDecomposeSingle.SetFloat("_EffectAlphaBurn", alpha);
        materialInnerSpoilSingle.SetFloat("_EffectAlphaBurn", alpha);
    }
}
