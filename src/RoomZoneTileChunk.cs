/*
 * Groups room-zone tiles by terrain block and draws them through one generated mesh object. Init
 * creates a child GameObject with a MeshFilter and MeshRenderer, and must run before SetVisible,
 * which dereferences the renderer. CreateMesh, Clear and SetNull rebuild the mesh through
 * TerrainMeshCreator from the manager's plane info, while RemoveAt only edits the dictionary.
 * DestroyAll empties the tiles and destroys the mesh objects.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class RoomZoneTileChunk
{
	//Mesh
	public RoomZoneMesh RoofZoneMeshT = new RoomZoneMesh();

    //Tiles
	public Dictionary<TerrainBlock, RoomZoneTile> RoomZoneTilesDict = new Dictionary<TerrainBlock, RoomZoneTile>();
	public bool IsVis = true;
	public class RoomZoneMesh
	{
		public MeshFilter MeshFilter;
		public MeshRenderer MeshRenderer;
		
		public RoomZoneMesh() { }

		//**************************************************************************
		public void Init(Transform parent, Material material, string name)
		{
			GameObject _RTGameObject = new GameObject();

			//set Parent and local position (Without LocalPosition we have a positioning Bug!!!)
			_RTGameObject.transform.SetParent(parent);
			_RTGameObject.transform.localPosition = Vector3.zero;

			//Set Name and Mesh
			_RTGameObject.name = name;

			//Mesh
			MeshFilter = _RTGameObject.AddComponent<MeshFilter>();

			//Renderer
			MeshRenderer = _RTGameObject.AddComponent<MeshRenderer>();
			MeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			MeshRenderer.receiveShadows = false;
			// The renderer starts from the global room-zone visibility setting, not from this
			// chunk's IsVis.
			MeshRenderer.enabled = MainManager.BuildingManager.BuildRoomManager.IsRoomZoneMeshVisisble;

			// Each chunk gets its own new Mesh for the creator to fill.
			MeshFilter.mesh = new Mesh();
			MeshRenderer.sharedMaterial = material;
		}

		public void SetVisible(bool isVisible)
		{
			MeshRenderer.enabled = isVisible;
		}

		//**************************************************************************
		public void DestroyAll()
		{
			// Guarded so a chunk whose Init never ran can still be destroyed. The meshes are freed
			// before their GameObject.
			if (MeshFilter != null)
			{
				UnityEngine.Object.DestroyImmediate(MeshFilter.sharedMesh);
				UnityEngine.Object.DestroyImmediate(MeshFilter.mesh);
				UnityEngine.Object.DestroyImmediate(MeshFilter.gameObject);
			}
		}
	}

	//  ************************************** Init ***********************************************
	public void Init(Transform parent, Material material, String name)
	{
		RoofZoneMeshT.Init(parent, material, name);
	}

	public void SetVisible(bool isVisible)
	{
		RoofZoneMeshT.SetVisible(isVisible);
	}

    public void RemoveAt(TerrainBlock terrainBlock)
    {
        // Removing an absent block does nothing. The mesh is not rebuilt here, so a redraw needs a
        // later CreateMesh.
        RoomZoneTilesDict.Remove(terrainBlock);
    }

	public void Clear()
	{
		RoomZoneTilesDict.Clear();

		// Rebuilt right after clearing so the drawn mesh matches the now empty dictionary.
		TerrainMeshCreator.CreateRoomZoneChunk(this, MainManager.BuildingManager.BuildRoomManager.MeshPlanesInfoRoomZoneTile);
	}

	//  ************************************* Destroy *************************************
	public void DestroyAll()
	{
		// No rebuild here, since the mesh objects are destroyed next.
		RoomZoneTilesDict.Clear();

		//clear mesh
		RoofZoneMeshT.DestroyAll();
	}

	//  *************************************** Redraw *********************************************
	public void CreateMesh()
	{
		TerrainMeshCreator.CreateRoomZoneChunk(this, MainManager.BuildingManager.BuildRoomManager.MeshPlanesInfoRoomZoneTile);
	}

	//  ************************************** Set Null *********************************************
	public void SetNull()
	{
		RoomZoneTilesDict.Clear();

		TerrainMeshCreator.CreateRoomZoneChunk(this, MainManager.BuildingManager.BuildRoomManager.MeshPlanesInfoRoomZoneTile);
	}
}
