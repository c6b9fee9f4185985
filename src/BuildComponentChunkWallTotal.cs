/*
 * Groups wall and pre-wall build components by terrain chunk and keeps one mesh object per chunk
 * for each of four sets: walls, pre-walls, and a second "T" copy of each. Adding a component puts
 * it in both the normal and the T entry for its chunk, creating each entry's GameObject, mesh and
 * materials the first time that chunk is seen. Mesh rebuilds go through TerrainMeshCreator, using
 * MeshPlanesInfoWall for normal entries and MeshPlanesInfoWallT for T entries. After any entry is
 * created or its material changes, ResetTransparenMode re-applies every renderer's visibility and
 * material from the chunk's current transparent mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentChunkWallTotal : BuildComponentChunkTotal
{
	public Dictionary<TerrainChunk3Y, BuildComponentChunkWall> BuildComponentChunksWall = new Dictionary<TerrainChunk3Y, BuildComponentChunkWall>();
	/// <summary>
	/// T copies of the wall chunks, holding the same components as BuildComponentChunksWall but
	/// with their own renderer, which is shown and given materials by the T-visibility rules.
	/// </summary>
	public Dictionary<TerrainChunk3Y, BuildComponentChunkWall> BuildComponentChunksWallT = new Dictionary<TerrainChunk3Y, BuildComponentChunkWall>();
	public Dictionary<TerrainChunk3Y, BuildComponentChunkPreWall> BuildComponentChunksPreWall = new Dictionary<TerrainChunk3Y, BuildComponentChunkPreWall>();
	public Dictionary<TerrainChunk3Y, BuildComponentChunkPreWall> BuildComponentChunksPreWallT = new Dictionary<TerrainChunk3Y, BuildComponentChunkPreWall>();

	/// <summary>
	/// Counts chunk entries across all four dictionaries, not components; a wall in a new chunk
	/// adds 2 (normal and T).
	/// </summary>
	public override int GetCount()
	{
		return BuildComponentChunksWall.Count + BuildComponentChunksWallT.Count + BuildComponentChunksPreWall.Count + BuildComponentChunksPreWallT.Count;
	}

	/// <summary>
	/// Coroutine that rebuilds every chunk mesh in all four sets, yielding a frame whenever
	/// BuildMeshManager.LoadCheck() returns true so a large rebuild can spread over several frames.
	/// </summary>
	public override IEnumerator RecreateAllMeshes()
	{
		foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkWall> pair1 in BuildComponentChunksWall)
		{
			TerrainMeshCreator.CreateBuildComponentWallMeshes(pair1.Value, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWall);

			if (BuildMeshManager.LoadCheck())
			{
				yield return null;
			}
		}

		foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkWall> pair1 in BuildComponentChunksWallT)
		{
			TerrainMeshCreator.CreateBuildComponentWallMeshes(pair1.Value, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWallT);

			if (BuildMeshManager.LoadCheck())
			{
				yield return null;
			}
		}

		foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreWall> pair1 in BuildComponentChunksPreWall)
		{
			TerrainMeshCreator.CreateBuildComponentWallMeshesPre(pair1.Value, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWall);

			if (BuildMeshManager.LoadCheck())
			{
				yield return null;
			}
		}

		foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreWall> pair1 in BuildComponentChunksPreWallT)
		{
			TerrainMeshCreator.CreateBuildComponentWallMeshesPre(pair1.Value, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWallT);

			if (BuildMeshManager.LoadCheck())
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// Same as RecreateAllMeshes but limited to the two pre-wall sets.
	/// </summary>
	public override IEnumerator RecreateAllMeshesPre()
	{
		foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreWall> pair1 in BuildComponentChunksPreWall)
		{
			TerrainMeshCreator.CreateBuildComponentWallMeshesPre(pair1.Value, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWall);

			if (BuildMeshManager.LoadCheck())
			{
				yield return null;
			}
		}

		foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreWall> pair1 in BuildComponentChunksPreWallT)
		{
			TerrainMeshCreator.CreateBuildComponentWallMeshesPre(pair1.Value, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWallT);

			if (BuildMeshManager.LoadCheck())
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// Uses an exact runtime type comparison: only an object whose type is exactly
	/// BuildComponentWall takes the wall branch, and any other object is cast to
	/// BuildComponentPreWall.
	/// </summary>
	public override void AddBuildComponent(object buildComponent, Transform parent)
	{
		if (buildComponent.GetType() == typeof(BuildComponentWall))
		{
			// The chunk is looked up or created first, so the component is added to an existing
			// list or to the fresh one just stored in the dictionary.
			BuildComponentChunkWall buildComponentChunkWall = InitNewBuildComponentChunkWall(BuildComponentChunksWall, (BuildComponentWall)buildComponent, parent, false);
			buildComponentChunkWall.BuildComponentsWall.Add((BuildComponentWall)buildComponent);

			BuildComponentChunkWall buildComponentChunkWallT = InitNewBuildComponentChunkWall(BuildComponentChunksWallT, (BuildComponentWall)buildComponent, parent, true);
			buildComponentChunkWallT.BuildComponentsWall.Add((BuildComponentWall)buildComponent);
		}
		else
		{
			BuildComponentChunkPreWall buildComponentChunkPreWall = InitNewBuildComponentChunkPreWall(BuildComponentChunksPreWall, (BuildComponentPreWall)buildComponent, parent, false);
			buildComponentChunkPreWall.BuildComponentsPreWall.Add((BuildComponentPreWall)buildComponent);

			BuildComponentChunkPreWall buildComponentChunkPreWallT = InitNewBuildComponentChunkPreWall(BuildComponentChunksPreWallT, (BuildComponentPreWall)buildComponent, parent, true);
			buildComponentChunkPreWallT.BuildComponentsPreWall.Add((BuildComponentPreWall)buildComponent);
		}
	}

	/// <summary>
	/// Indexes the dictionaries directly, so the component's chunk must already have entries or a
	/// KeyNotFoundException is thrown. The chunk entry and its GameObject remain even when its list
	/// becomes empty; only DestroyAll removes entries.
	/// </summary>
	public override void RemoveBuildComponent(object buildComponent)
	{
		if (buildComponent.GetType() == typeof(BuildComponentWall))
		{
			BuildComponentChunkWall buildComponentChunkWall = BuildComponentChunksWall[((BuildComponentWall)buildComponent).TerrainBlock.TerrainChunk3Y];
			buildComponentChunkWall.BuildComponentsWall.Remove((BuildComponentWall)buildComponent);

			BuildComponentChunkWall buildComponentChunkWallT = BuildComponentChunksWallT[((BuildComponentWall)buildComponent).TerrainBlock.TerrainChunk3Y];
			buildComponentChunkWallT.BuildComponentsWall.Remove((BuildComponentWall)buildComponent);
		}
		else
		{
			BuildComponentChunkPreWall buildComponentChunkPreWall = BuildComponentChunksPreWall[((BuildComponentPreWall)buildComponent).TerrainBlock.TerrainChunk3Y];
			buildComponentChunkPreWall.BuildComponentsPreWall.Remove((BuildComponentPreWall)buildComponent);

			BuildComponentChunkPreWall buildComponentChunkPreWallT = BuildComponentChunksPreWallT[((BuildComponentPreWall)buildComponent).TerrainBlock.TerrainChunk3Y];
			buildComponentChunkPreWallT.BuildComponentsPreWall.Remove((BuildComponentPreWall)buildComponent);
		}
	}

	/// <summary>
	/// Maps a component to its chunk and to the wall or pre-wall branch, then rebuilds that chunk's
	/// normal and T meshes.
	/// </summary>
	public override void RecreateMesh(object buildComponent)
	{
		if (buildComponent.GetType() == typeof(BuildComponentWall))
		{
			RecreateMesh(((BuildComponentWall)buildComponent).TerrainBlock.TerrainChunk3Y, false);
		}
		else
		{
			RecreateMesh(((BuildComponentPreWall)buildComponent).TerrainBlock.TerrainChunk3Y, true);
		}
	}

	/// <summary>
	/// Rebuilds both the normal and T mesh of one chunk; throws if the chunk has no entry in the
	/// chosen pair of dictionaries.
	/// </summary>
	public override void RecreateMesh(TerrainChunk3Y terrainChunk, bool isPre)
	{
		if (!isPre)
		{
			BuildComponentChunkWall buildComponentChunkWall = BuildComponentChunksWall[terrainChunk];
			TerrainMeshCreator.CreateBuildComponentWallMeshes(buildComponentChunkWall, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWall);

			BuildComponentChunkWall buildComponentChunkWallT = BuildComponentChunksWallT[terrainChunk];
			TerrainMeshCreator.CreateBuildComponentWallMeshes(buildComponentChunkWallT, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWallT);
		}
		else
		{
			BuildComponentChunkPreWall buildComponentChunkPreWall = BuildComponentChunksPreWall[terrainChunk];
			TerrainMeshCreator.CreateBuildComponentWallMeshesPre(buildComponentChunkPreWall, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWall);

			BuildComponentChunkPreWall buildComponentChunkPreWallT = BuildComponentChunksPreWallT[terrainChunk];
			TerrainMeshCreator.CreateBuildComponentWallMeshesPre(buildComponentChunkPreWallT, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWallT);
		}
	}

	/// <summary>
	/// Returns the existing entry for the wall's chunk, or builds one. Entries are keyed only by
	/// chunk, so every later wall in the same chunk shares the mesh and the materials chosen from
	/// the first wall added there.
	/// </summary>
	private BuildComponentChunkWall InitNewBuildComponentChunkWall(Dictionary<TerrainChunk3Y, BuildComponentChunkWall> dict, BuildComponentWall buildComponentWall, Transform parent, bool isT)
	{
		if (dict.ContainsKey(buildComponentWall.TerrainBlock.TerrainChunk3Y))
		{
			return dict[buildComponentWall.TerrainBlock.TerrainChunk3Y];
		}

		// The object name combines the optional "T" marker, the item title and the chunk index, so
		// the normal and T objects of one chunk get distinct names.
		GameObject go = CreateGo(parent, "WallsMesh " + (isT ? "T" : "") + buildComponentWall.ItemBuildComponent.PSIItem.Title + " | " + buildComponentWall.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex);
		BuildComponentChunkWall buildComponentChunk = new BuildComponentChunkWall();
		buildComponentChunk.MeshFilter = go.AddComponent<MeshFilter>();
		buildComponentChunk.MeshRenderer = go.AddComponent<MeshRenderer>();
		// Each entry owns a new empty Mesh; DestroyAll later destroys it together with the
		// GameObject.
		buildComponentChunk.MeshFilter.sharedMesh = new Mesh();
		BuildWallManager.MaterialTSet wallMat = BuildWallManager.GetWallMaterial(buildComponentWall.ItemBuildComponent);
		buildComponentChunk.MaterialN = wallMat.MatN;
		buildComponentChunk.MaterialT = wallMat.MatT;

		// Environment-specific materials for this chunk and item take precedence over the wall
		// manager's materials when the lookup returns non-null.
		EnvironmentManager.EnvironmentBuildComponentMaterialInfo envMat = EnvironmentManager.TryGetEnvironmentBuildComponentMaterialInfo(buildComponentWall.TerrainBlock.TerrainChunk3Y, buildComponentWall.ItemBuildComponent);

		if (envMat != null)
		{
			buildComponentChunk.MaterialN = envMat.MaterialN;
			buildComponentChunk.MaterialT = envMat.MaterialT;
		}

		buildComponentChunk.MeshRenderer.sharedMaterial = buildComponentChunk.MaterialN;

		// Sets the new renderer's visibility and material for the chunk's current mode before the
		// entry is stored.
		SetMeshRendererEnabled(buildComponentChunk.MaterialT, buildComponentChunk.MaterialT, buildComponentChunk.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(buildComponentWall.TerrainBlock.TerrainChunk3Y), isT);

		dict[buildComponentWall.TerrainBlock.TerrainChunk3Y] = buildComponentChunk;
		// Called after storing so the new entry and all existing ones are re-evaluated against
		// their chunks' current transparent modes.
		ResetTransparenMode();
		return buildComponentChunk;
	}

	/// <summary>
	/// Pre-wall counterpart of InitNewBuildComponentChunkWall; it takes materials only from
	/// GetWallMaterialPre, with no environment override.
	/// </summary>
	private BuildComponentChunkPreWall InitNewBuildComponentChunkPreWall(Dictionary<TerrainChunk3Y, BuildComponentChunkPreWall> dict, BuildComponentPreWall buildComponentPreWall, Transform parent, bool isT)
	{
		if (dict.ContainsKey(buildComponentPreWall.TerrainBlock.TerrainChunk3Y))
		{
			return dict[buildComponentPreWall.TerrainBlock.TerrainChunk3Y];
		}

		GameObject go = CreateGo(parent, "WallsMeshPre " + (isT ? "T" : "") + buildComponentPreWall.ItemBuildComponent.PSIItem.Title + " | " + buildComponentPreWall.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex);
		BuildComponentChunkPreWall buildComponentChunk = new BuildComponentChunkPreWall();
		buildComponentChunk.MeshFilter = go.AddComponent<MeshFilter>();
		buildComponentChunk.MeshRenderer = go.AddComponent<MeshRenderer>();
		buildComponentChunk.MeshFilter.sharedMesh = new Mesh();
		BuildWallManager.MaterialTSet itemMat = BuildWallManager.GetWallMaterialPre(buildComponentPreWall.ItemBuildComponent);
		buildComponentChunk.MaterialN = itemMat.MatN;
		buildComponentChunk.MaterialT = itemMat.MatT;
		buildComponentChunk.MeshRenderer.sharedMaterial = buildComponentChunk.MaterialN;

		SetMeshRendererEnabled(buildComponentChunk.MaterialN, buildComponentChunk.MaterialT, buildComponentChunk.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(buildComponentPreWall.TerrainBlock.TerrainChunk3Y), isT);

		dict[buildComponentPreWall.TerrainBlock.TerrainChunk3Y] = buildComponentChunk;
		ResetTransparenMode();
		return buildComponentChunk;
	}

	/// <summary>
	/// Re-applies visibility to every renderer in all four sets. Normal entries are passed null
	/// materials with isT false, so only their enabled state changes; T entries also get their
	/// material swapped.
	/// </summary>
	public void ResetTransparenMode()
	{
		foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkWall> pair in BuildComponentChunksWall)
		{
			SetMeshRendererEnabled(null, null, pair.Value.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(pair.Key), false);
		}

		foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkWall> pair in BuildComponentChunksWallT)
		{
			// Wall T entries pass MaterialT as both materials, so their renderer gets MaterialT
			// whatever the mode; pre-wall T entries below pass MaterialN and MaterialT and switch
			// between them.
			SetMeshRendererEnabled(pair.Value.MaterialT, pair.Value.MaterialT, pair.Value.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(pair.Key), true);
		}

		foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreWall> pair in BuildComponentChunksPreWall)
		{
			SetMeshRendererEnabled(null, null, pair.Value.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(pair.Key), false);
		}

		foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreWall> pair in BuildComponentChunksPreWallT)
		{
			SetMeshRendererEnabled(pair.Value.MaterialN, pair.Value.MaterialT, pair.Value.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(pair.Key), true);
		}
	}

	/// <summary>
	/// The enabled state is finally set by the branch: IsWallTVisible for T renderers,
	/// IsWallVisible for normal ones. For a T renderer the material becomes mT in HALF_WALLS_T mode
	/// and mN otherwise; e.g. a pre-wall T entry in HALF_WALLS_T gets MaterialT, and in any other
	/// mode gets MaterialN.
	/// </summary>
	private void SetMeshRendererEnabled(Material mN, Material mT, MeshRenderer m, BUILD_TRANSPARENT_MODE t, bool isT)
	{
		m.enabled = t != BUILD_TRANSPARENT_MODE.HALF_WALLS_T;

		if (isT)
		{
			m.enabled = TransparentLayerManager.IsWallTVisible(t);
			m.sharedMaterial = t == BUILD_TRANSPARENT_MODE.HALF_WALLS_T ? mT : mN;
		}
		else
		{
			m.enabled = TransparentLayerManager.IsWallVisible(t);
		}
	}

	/// <summary>
	/// Destroys every entry's mesh and GameObject immediately, then clears all four dictionaries so
	/// later adds create fresh entries.
	/// </summary>
	public override void DestroyAll()
	{
		foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkWall> v in BuildComponentChunksWall)
		{
			v.Value.DestroyAll();
		}

		foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkWall> v in BuildComponentChunksWallT)
		{
			v.Value.DestroyAll();
		}

		foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreWall> v in BuildComponentChunksPreWall)
		{
			v.Value.DestroyAll();
		}

		foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreWall> v in BuildComponentChunksPreWallT)
		{
			v.Value.DestroyAll();
		}

		BuildComponentChunksWall.Clear();
		BuildComponentChunksWallT.Clear();
		BuildComponentChunksPreWall.Clear();
		BuildComponentChunksPreWallT.Clear();
	}

	/// <summary>
	/// Only the wall sets are touched; pre-wall entries for the chunk keep their materials. Both
	/// renderers are first set to matN, then ResetTransparenMode passes MaterialT for the wall T
	/// entry, so the T renderer ends up with matT while the normal one keeps matN.
	/// </summary>
	public override void SetSharedMaterial(TerrainChunk3Y terrainChunk, Material matN, Material matT)
	{
		if (BuildComponentChunksWall.ContainsKey(terrainChunk))
		{
			BuildComponentChunksWall[terrainChunk].MaterialN = matN;
			BuildComponentChunksWall[terrainChunk].MaterialT = matT;
			BuildComponentChunksWall[terrainChunk].MeshRenderer.sharedMaterial = matN;
		}

		if (BuildComponentChunksWallT.ContainsKey(terrainChunk))
		{
			BuildComponentChunksWallT[terrainChunk].MaterialN = matN;
			BuildComponentChunksWallT[terrainChunk].MaterialT = matT;
			BuildComponentChunksWallT[terrainChunk].MeshRenderer.sharedMaterial = matN;
		}

		ResetTransparenMode();
	}

	/// <summary>
	/// Restores wall-manager materials for the chunk's wall entries, using the ItemBuildComponent
	/// member rather than any component stored in the chunk, and without the environment override
	/// applied at creation.
	/// </summary>
	public override void ResetMaterial(TerrainChunk3Y terrainChunk)
	{
		if (BuildComponentChunksWall.ContainsKey(terrainChunk))
		{
			BuildWallManager.MaterialTSet wallMat = BuildWallManager.GetWallMaterial(ItemBuildComponent);
			BuildComponentChunksWall[terrainChunk].MaterialN = wallMat.MatN;
			BuildComponentChunksWall[terrainChunk].MaterialT = wallMat.MatT;
			BuildComponentChunksWall[terrainChunk].MeshRenderer.sharedMaterial = wallMat.MatN;
		}

		if (BuildComponentChunksWallT.ContainsKey(terrainChunk))
		{
			BuildWallManager.MaterialTSet wallMat = BuildWallManager.GetWallMaterial(ItemBuildComponent);
			BuildComponentChunksWallT[terrainChunk].MaterialN = wallMat.MatN;
			BuildComponentChunksWallT[terrainChunk].MaterialT = wallMat.MatT;
			BuildComponentChunksWallT[terrainChunk].MeshRenderer.sharedMaterial = wallMat.MatN;
		}

		ResetTransparenMode();
	}
}

/// <summary>
/// Per-chunk record for walls: the materials the renderer switches between, the mesh components on
/// the chunk's GameObject, and the walls whose geometry is built into that mesh.
/// </summary>
public class BuildComponentChunkWall
{
	public Material MaterialN;
	public Material MaterialT;

	public MeshFilter MeshFilter;
	public MeshRenderer MeshRenderer;

	public List<BuildComponentWall> BuildComponentsWall = new List<BuildComponentWall>();

	/// <summary>
	/// Clears the component list and, when a MeshFilter exists, destroys its mesh and then the
	/// GameObject that carries both mesh components. Unity's null comparison also treats an already
	/// destroyed MeshFilter as null.
	/// </summary>
	public void DestroyAll()
	{
		BuildComponentsWall.Clear();

		if (MeshFilter != null)
		{
			Object.DestroyImmediate(MeshFilter.sharedMesh);
			Object.DestroyImmediate(MeshFilter.gameObject);
		}
	}
}

/// <summary>
/// Pre-wall counterpart of BuildComponentChunkWall, with the same fields and teardown.
/// </summary>
public class BuildComponentChunkPreWall
{
	public Material MaterialN;
	public Material MaterialT;

	public MeshFilter MeshFilter;
	public MeshRenderer MeshRenderer;

	public List<BuildComponentPreWall> BuildComponentsPreWall = new List<BuildComponentPreWall>();

	/// <summary>
	/// Same teardown as BuildComponentChunkWall.DestroyAll: clears the pre-wall list, then, if a
	/// MeshFilter exists, destroys its mesh and GameObject.
	/// </summary>
	public void DestroyAll()
	{
		BuildComponentsPreWall.Clear();

		if (MeshFilter != null)
		{
			Object.DestroyImmediate(MeshFilter.sharedMesh);
			Object.DestroyImmediate(MeshFilter.gameObject);
		}
	}
}
