/*
 * Base for per-item chunk totals. Its hooks are empty virtuals, the two mesh iterators yield once,
 * and GetCount returns 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentChunkTotal
{
    /// <summary>
    /// The item this total belongs to; ResetMaterial in the foundation total reads it.
    /// </summary>
    public ItemBuildComponent ItemBuildComponent;

    public virtual void AddBuildComponent(object buildComponent, Transform parent)
    {
    }

    public virtual void RemoveBuildComponent(object buildComponent)
    {
    }

    public virtual void RecreateMesh(object buildComponent)
    {
    }

    public virtual void RecreateMesh(TerrainChunk3Y terrainChunk3Y, bool isPre)
    {
    }

    public virtual IEnumerator RecreateAllMeshes()
    {
        yield return null;
    }

    public virtual IEnumerator RecreateAllMeshesPre()
    {
        yield return null;
    }

    public virtual void SetSharedMaterial(TerrainChunk3Y terrainChunk, Material matN, Material matT)
    {
    }

    public virtual void ResetMaterial(TerrainChunk3Y terrainChunk)
    {
    }

    public virtual int GetCount()
    {
        return 0;
    }

    public virtual void DestroyAll()
    {
    }

    /// <summary>
    /// SetParent keeps the world position by default, so localPosition is then zeroed to place the
    /// object at the parent's origin.
    /// </summary>
    protected GameObject CreateGo(Transform parent, string name)
    {
        GameObject gameObject = new GameObject();
        gameObject.transform.SetParent(parent);
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.name = name;
        return gameObject;
    }
}
