/*
 * Builds fence, battlement and wall meshes by appending rotated, translated copies of template
 * mesh planes to shared static vertex, normal, colour, UV and index lists, then copying those
 * lists into a Unity mesh. Public entry points decide which components go in: an index window of a
 * chunk, valid or invalid build-mode entries, visualize blocks, or only entries whose terrain
 * block is active. They also pick the template set. The per-shape face builders choose planes from
 * connector types, and AddFenceFace and AddBattlementFace do the appending. Every mesh follows the
 * same order: start a vertex counter at 0, append faces, copy to the mesh, then ClearLists before
 * the next mesh, because indices are offset only relative to lists that start empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public static partial class TerrainMeshCreator
	{
	#region BUILD_COMPONENT_FENCE_CHUNK_P
	/// <summary>
	/// Appends fence faces for the pre components that fall in one chunk mesh's index window, each
	/// coloured with its own ColorPreSpecial.
	/// </summary>
	private static void CreateBuildComponentFenceMeshesPreFacesT(BuildComponentChunkPreFence buildComponentChunk, MeshPlanesInfoFence meshPlaneFenceInfo, BuildComponentChunkMeshFence b)
	{
		// Restarts at 0 because this pass fills one mesh, whose indices count from its own first
		// vertex.
		int vertexCount = 0;
		// The window is StartIndex inclusive to EndIndex exclusive, also capped by the list count:
		// StartIndex 2 and EndIndex 6 with only 4 components visits indices 2 and 3.
		for (int i = b.StartIndex; i <= b.EndIndex-1 && i < buildComponentChunk.BuildComponentsPre.Count; i++)
		{
			BuildComponentPreFence buildComponent = buildComponentChunk.BuildComponentsPre[i];
			// A component is skipped when the block returned by TF.TerrainBlockBottomBlock for its
			// terrain block is inactive, so the test is on that returned block and not on the
			// component's own block.
			TerrainBlock terrainBlockRight = TF.TerrainBlockBottomBlock(buildComponent.TerrainBlock);
			if (!terrainBlockRight.IsActive)
				continue;
			CreateFenceFaces(buildComponent.BuildFenceInfoSingle, meshPlaneFenceInfo, ref vertexCount, color: buildComponent.BuildComponentTransparentConroller.ColorPreSpecial);
		}
	}

	/// <summary>
	/// Builds the fence mesh of a visualize chunk from all its fence blocks.
	/// IS_USE_NORMALS_EXTENSION is true only for this build and copy, and is reset to false
	/// afterwards so later builds run without it.
	/// </summary>
	public static void CreateBuildComponentFenceVisualizeMeshes(TerrainChunkVisualize terrainMineVisualizeChunk)
	{
		IS_USE_NORMALS_EXTENSION = true;
		CreateFenceFacesVisualize(terrainMineVisualizeChunk, true);
		// Colours are copied with the geometry because each visualize block carries its own
		// colour.
		CopyToMeshWithColors(terrainMineVisualizeChunk.MeshFilterFence.mesh);
		// Empties the shared lists so the next mesh build, whose counter restarts at 0, does not
		// inherit these faces.
		ClearLists();
		IS_USE_NORMALS_EXTENSION = false;
	}

	/// <summary>
	/// Appends fence faces for every entry of TerrainBlocksFence, using the shared
	/// MeshPlanesInfoFence00 template set and each block's own colour. No entry is skipped here.
	/// </summary>
	private static void CreateFenceFacesVisualize(TerrainChunkVisualize terrainMineVisualizeChunk, bool checkValid)
	{
		int vertexCount = 0;
		MeshPlanesInfoFence meshPlanesInfoFence = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoFence00;
		for (int i = 0; i < terrainMineVisualizeChunk.TerrainBlocksFence.Count; i++)
		{
			TerrainBlockVisualizeFence terrainBlockVisualize = terrainMineVisualizeChunk.TerrainBlocksFence[i];
			CreateFenceFaces(terrainBlockVisualize.BuildFenceInfoSingle, meshPlanesInfoFence, ref vertexCount, color: terrainBlockVisualize.Color);
		}
	}
	#endregion

	#region BUILD_COMPONENT_FENCE_CHUNK_P_T
	/// <summary>
	/// Same flow as the plain visualize fence build, but it writes to MeshFilterFenceT, and its
	/// face pass leaves out blocks whose terrain block is inactive.
	/// </summary>
	public static void CreateBuildComponentFenceVisualizeMeshesT(TerrainChunkVisualize terrainMineVisualizeChunk)
	{
		IS_USE_NORMALS_EXTENSION = true;
		CreateFenceFacesVisualizeT(terrainMineVisualizeChunk, true);
		CopyToMeshWithColors(terrainMineVisualizeChunk.MeshFilterFenceT.mesh);
		ClearLists();
		IS_USE_NORMALS_EXTENSION = false;
	}

	private static void CreateFenceFacesVisualizeT(TerrainChunkVisualize terrainMineVisualizeChunk, bool checkValid)
	{
		int vertexCount = 0;
		MeshPlanesInfoFence meshPlanesInfoFence = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoFence00;
		for (int i = 0; i < terrainMineVisualizeChunk.TerrainBlocksFence.Count; i++)
		{
			TerrainBlockVisualizeFence terrainBlockVisualize = terrainMineVisualizeChunk.TerrainBlocksFence[i];
			// The activity check is on the fence's own terrain block, unlike the pre-chunk
			// builder, which checks the block returned by TerrainBlockBottomBlock.
			if (!terrainBlockVisualize.BuildFenceInfoSingle.TerrainBlock.IsActive)
			{
				continue;
			}
			CreateFenceFaces(terrainBlockVisualize.BuildFenceInfoSingle, meshPlanesInfoFence, ref vertexCount, color: terrainBlockVisualize.Color);
		}
	}
	#endregion

	/// <summary>
	/// Builds one fence into a standalone mesh placed around the origin, using the item's own
	/// MeshPlanesInfoFence rather than the shared template set.
	/// </summary>
	public static void CreateCreateBuildComponentFenceMeshSingle(BuildFenceInfoSingle buildFenceInfoSingle, Mesh mesh, ItemBuildComponentFence item)
	{
		int vertexCount = 0;
		MeshPlanesInfoFence meshPlanesInfoFence = item.MeshPlanesInfoFence;
		// AddFenceFace adds the block position plus OffSet to every vertex, and this offset
		// subtracts both again. With position (10,0,5) and OffSet (0,1,0), a vertex v ends at
		// rotated(v) + (10,1,5) + (-10,-1,-5) = rotated(v).
		CreateFenceFaces(buildFenceInfoSingle, meshPlanesInfoFence, ref vertexCount, Vector3.zero - TF.GetTerrainBlockGlobalPosition(buildFenceInfoSingle.TerrainBlock) - buildFenceInfoSingle.OffSet);
		CopyToMesh(mesh);
		ClearLists();
	}

	/// <summary>
	/// Builds a collider mesh for one fence from the MeshPlanesInfoBattlementColliderFence
	/// templates, placed around the origin the same way as the single-fence mesh.
	/// </summary>
	public static void CreateCreateBuildComponentFenceMeshBattlementCollider(BuildFenceInfoSingle buildFenceInfoSingle, Mesh mesh, ItemBuildComponentFence item)
	{
		int vertexCount = 0;
		MeshPlanesInfoFence meshPlanesInfoFence = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoBattlementColliderFence;
		CreateFenceFacesBattlementCollider(buildFenceInfoSingle, meshPlanesInfoFence, ref vertexCount, Vector3.zero - TF.GetTerrainBlockGlobalPosition(buildFenceInfoSingle.TerrainBlock) - buildFenceInfoSingle.OffSet);
		CopyToMesh(mesh);
		ClearLists();
	}

	/// <summary>
	/// Appends only the four side planes and no top plane. Each side plane is chosen by
	/// GetRightMeshPlane from that side's connector type. When all four connectors are NULL it also
	/// appends MeshPlaneBattlementSingle, so an isolated fence gets that extra plane on top of the
	/// side planes.
	/// </summary>
	private static void CreateFenceFacesBattlementCollider(BuildFenceInfoSingle buildFenceInfoSingle, MeshPlanesInfoFence meshPlaneFenceInfo, ref int vertexCounter, Vector3 addOffset = default(Vector3), Color color = default(Color))
	{

		// Side rotations match CreateFenceFaces: F 180, R 270, B 0 and L 90 degrees, so one
		// template per connector type serves every side.
		AddFenceFace(BuildComponentFence.GetRightMeshPlane(meshPlaneFenceInfo, buildFenceInfoSingle.FenceConnectorInfo.ConnectorF), BuildComponentBase.ROATATION_TYPE.DEG_180, buildFenceInfoSingle, addOffset, ref vertexCounter, color);
		AddFenceFace(BuildComponentFence.GetRightMeshPlane(meshPlaneFenceInfo, buildFenceInfoSingle.FenceConnectorInfo.ConnectorR), BuildComponentBase.ROATATION_TYPE.DEG_270, buildFenceInfoSingle, addOffset, ref vertexCounter, color);
		AddFenceFace(BuildComponentFence.GetRightMeshPlane(meshPlaneFenceInfo, buildFenceInfoSingle.FenceConnectorInfo.ConnectorB), BuildComponentBase.ROATATION_TYPE.DEG_0, buildFenceInfoSingle, addOffset, ref vertexCounter, color);
		AddFenceFace(BuildComponentFence.GetRightMeshPlane(meshPlaneFenceInfo, buildFenceInfoSingle.FenceConnectorInfo.ConnectorL), BuildComponentBase.ROATATION_TYPE.DEG_90, buildFenceInfoSingle, addOffset, ref vertexCounter, color);
		//Add single
		if (buildFenceInfoSingle.FenceConnectorInfo.ConnectorF == BuildComponentFence.F_CONNECTOR_TYPE.NULL && buildFenceInfoSingle.FenceConnectorInfo.ConnectorR == BuildComponentFence.F_CONNECTOR_TYPE.NULL && buildFenceInfoSingle.FenceConnectorInfo.ConnectorB == BuildComponentFence.F_CONNECTOR_TYPE.NULL && buildFenceInfoSingle.FenceConnectorInfo.ConnectorL == BuildComponentFence.F_CONNECTOR_TYPE.NULL)
		{
			// Reached only when all four connectors are NULL. It uses the same offset and colour
			// as the side planes, so it lines up with them.
			AddFenceFace(meshPlaneFenceInfo.MeshPlaneBattlementSingle, BuildComponentBase.ROATATION_TYPE.DEG_90, buildFenceInfoSingle, addOffset, ref vertexCounter, color);
		}
	}

	/// <summary>
	/// Appends the top plane unrotated, then one plane per side from GetRightMeshPlane for that
	/// side's connector. Each side plane is rotated F 180, R 270, B 0 and L 90 degrees. So
	/// AddFenceFace is called exactly five times per fence, whatever the connectors.
	/// </summary>
	private static void CreateFenceFaces(BuildFenceInfoSingle buildFenceInfoSingle, MeshPlanesInfoFence meshPlaneFenceInfo, ref int vertexCounter, Vector3 addOffset = default(Vector3), Color color = default(Color))
	{
		AddFenceFace(meshPlaneFenceInfo.MeshPlaneBaseTop, BuildComponentBase.ROATATION_TYPE.DEG_0, buildFenceInfoSingle, addOffset, ref vertexCounter, color);
		AddFenceFace(BuildComponentFence.GetRightMeshPlane(meshPlaneFenceInfo, buildFenceInfoSingle.FenceConnectorInfo.ConnectorF), BuildComponentBase.ROATATION_TYPE.DEG_180, buildFenceInfoSingle, addOffset, ref vertexCounter, color);
		AddFenceFace(BuildComponentFence.GetRightMeshPlane(meshPlaneFenceInfo, buildFenceInfoSingle.FenceConnectorInfo.ConnectorR), BuildComponentBase.ROATATION_TYPE.DEG_270, buildFenceInfoSingle, addOffset, ref vertexCounter, color);
		AddFenceFace(BuildComponentFence.GetRightMeshPlane(meshPlaneFenceInfo, buildFenceInfoSingle.FenceConnectorInfo.ConnectorB), BuildComponentBase.ROATATION_TYPE.DEG_0, buildFenceInfoSingle, addOffset, ref vertexCounter, color);
		AddFenceFace(BuildComponentFence.GetRightMeshPlane(meshPlaneFenceInfo, buildFenceInfoSingle.FenceConnectorInfo.ConnectorL), BuildComponentBase.ROATATION_TYPE.DEG_90, buildFenceInfoSingle, addOffset, ref vertexCounter, color);
	}


		/// <summary>
		/// Copies one template plane into the shared lists. Each vertex is rotated by rotationType
		/// and moved to the fence's place. Normals are rotated only, UVs are copied unchanged and
		/// the colour is repeated per vertex. Normals and UVs are read at the vertex index, so the
		/// plane needs at least as many of each as it has vertices.
		/// </summary>
		private static void AddFenceFace(MeshPlane meshPlane, BuildComponentBase.ROATATION_TYPE rotationType, BuildFenceInfoSingle buildFenceInfoSingle, Vector3 offset, ref int vertexCounter, Color color)
		{
			for (int v = 0; v < meshPlane.Vertices.Count; v++)
			{
				// Final position is the rotated template vertex plus the block's global position,
				// plus OffSet, plus the caller's extra offset, which is zero for chunk meshes and
				// cancels the first two for single meshes.
				Vertices.Add(GetRotatetVector3ByRT(meshPlane.Vertices[v], rotationType) + (TF.GetTerrainBlockGlobalPosition(buildFenceInfoSingle.TerrainBlock) + buildFenceInfoSingle.OffSet) + offset);
				// Normals are directions, so they get the same rotation but no translation.
				Normals.Add(GetRotatetVector3ByRT(meshPlane.Normals[v], rotationType));
				Colors.Add(color);
				UVs.Add(meshPlane.UVs[v]);
			}
			for (int i = 0; i < meshPlane.Indices.Count; i++)
			{
				// Template indices are local to the plane, so they are shifted by the vertices
				// already appended: if earlier planes added 8 vertices, template index 2 becomes
				// 10.
				Indices.Add(meshPlane.Indices[i] + vertexCounter);
			}
			// Advances the caller's counter so the next plane's indices point past this plane's
			// vertices.
			vertexCounter += meshPlane.Vertices.Count;
		}

	#region BUILD_COMPONENT_BATTLEMENT_CHUNK_P
	/// <summary>
	/// Runs the battlement face pass twice. The first pass keeps only valid entries for
	/// MeshFilterBuildValid and the second only invalid ones for MeshFilterBuildInvalid. The lists
	/// are cleared between passes so the two meshes do not mix.
	/// </summary>
	public static void CreateBuildComponentBattlementMeshesBuildMode(BuildBattlementInfoTotal buildBattlementInfoTotal)
	{
		CreateBattlementFacesBuildMode(buildBattlementInfoTotal, true);
		CopyToMesh(buildBattlementInfoTotal.MeshFilterBuildValid.mesh);
		ClearLists();
		CreateBattlementFacesBuildMode(buildBattlementInfoTotal, false);
		CopyToMesh(buildBattlementInfoTotal.MeshFilterBuildInvalid.mesh);
		ClearLists();
	}

	private static void CreateBattlementFacesBuildMode(BuildBattlementInfoTotal buildBattlementInfoTotal, bool checkValid)
	{
		int vertexCount = 0;
		// Uses the item's MeshPlanesInfoBattlementTotal when the item is an
		// ItemBuildComponentBattlement, otherwise the shared MeshPlanesInfoBattlements00 set.
		MeshPlanesInfoBattlement meshPlanesInfoBattlement = buildBattlementInfoTotal.ItemBuildComponent is ItemBuildComponentBattlement ? (buildBattlementInfoTotal.ItemBuildComponent as ItemBuildComponentBattlement).MeshPlanesInfoBattlementTotal : MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoBattlements00;
		for (int i = 0; i < buildBattlementInfoTotal.BuildBattlementInfosSingle.Count; i++)
		{
			BuildBattlementInfoSingle buildBattlementInfoSingle = buildBattlementInfoTotal.BuildBattlementInfosSingle[i];
			// Keeps an entry only when IsBuildingValid equals checkValid. With checkValid true an
			// invalid entry is skipped, and with checkValid false a valid one is skipped.
			if (!checkValid && buildBattlementInfoSingle.IsBuildingValid || checkValid && !buildBattlementInfoSingle.IsBuildingValid)
				continue;
			CreateBattlementFaces(buildBattlementInfoSingle, meshPlanesInfoBattlement, ref vertexCount);
		}
	}


	/// <summary>
	/// Rebuilds every chunk mesh of a battlement chunk from the item's MeshPlanesInfoBattlement.
	/// Only when the item's IsUsingMesh2 is set does it also rebuild the second mesh list from
	/// MeshPlanesInfoBattlement2. Both lists read the same components, so the same battlements
	/// appear in both, shaped by different templates.
	/// </summary>
	public static void CreateBuildComponentBattlementMeshes(BuildComponentChunkBattlement buildComponentChunkBattlement, ItemBuildComponentBattlement item)
	{
		MeshPlanesInfoBattlement meshPlanesInfoBattlement = item.MeshPlanesInfoBattlement;
		foreach (BuildComponentChunkMeshBattlement meshPrab in buildComponentChunkBattlement.BuildComponentChunkMeshBattlements)
		{
			CreateBuildComponentBattlementMeshesFaces(buildComponentChunkBattlement, meshPlanesInfoBattlement, meshPrab);
			// Writes into sharedMesh, so the copied data goes to the filter's shared mesh asset
			// reference rather than to an instance obtained through .mesh.
			CopyToMesh(meshPrab.MeshFilter.sharedMesh);
			ClearLists();
		}
		// Without IsUsingMesh2 the BuildComponentChunkMeshBattlements2 meshes are left as they
		// were.
		if (!item.PSIBuildComponentBattlement.IsUsingMesh2)
			return;
		MeshPlanesInfoBattlement meshPlanesInfoBattlement2 = item.MeshPlanesInfoBattlement2;
		foreach (BuildComponentChunkMeshBattlement meshPrab2 in buildComponentChunkBattlement.BuildComponentChunkMeshBattlements2)
		{
			CreateBuildComponentBattlementMeshesFaces(buildComponentChunkBattlement, meshPlanesInfoBattlement2, meshPrab2);
			CopyToMesh(meshPrab2.MeshFilter.sharedMesh);
			ClearLists();
		}
	}

	/// <summary>
	/// Appends battlement faces for components in the window StartIndex inclusive to EndIndex
	/// exclusive, capped by the component count. No activity check is made and the default colour
	/// is used.
	/// </summary>
	private static void CreateBuildComponentBattlementMeshesFaces(BuildComponentChunkBattlement buildComponentChunk, MeshPlanesInfoBattlement meshPlaneBattlementInfo, BuildComponentChunkMeshBattlement b)
	{
		int vertexCount = 0;
		for (int i = b.StartIndex; i <= b.EndIndex-1 && i < buildComponentChunk.BuildComponents.Count; i++)
		{
			BuildComponentBattlement buildComponent = buildComponentChunk.BuildComponents[i];
			CreateBattlementFaces(buildComponent.BuildBattlementInfoSingle, meshPlaneBattlementInfo, ref vertexCount);
		}
	}

	#endregion

	#region BUILD_COMPONENT_BATTLEMENT_CHUNK_P_T
	/// <summary>
	/// Same as CreateBuildComponentBattlementMeshes, including the IsUsingMesh2 gate, but its face
	/// pass skips components whose linked terrain block is inactive.
	/// </summary>
	public static void CreateBuildComponentBattlementMeshesT(BuildComponentChunkBattlement buildComponentChunkBattlement, ItemBuildComponentBattlement item)
	{
		MeshPlanesInfoBattlement meshPlanesInfoBattlement = item.MeshPlanesInfoBattlement;
		foreach (BuildComponentChunkMeshBattlement meshPrab in buildComponentChunkBattlement.BuildComponentChunkMeshBattlements)
		{
			CreateBuildComponentBattlementMeshesFacesT(buildComponentChunkBattlement, meshPlanesInfoBattlement, meshPrab);
			CopyToMesh(meshPrab.MeshFilter.sharedMesh);
			ClearLists();
		}

		if (!item.PSIBuildComponentBattlement.IsUsingMesh2)
			return;

		MeshPlanesInfoBattlement meshPlanesInfoBattlement2 = item.MeshPlanesInfoBattlement2;
		foreach (BuildComponentChunkMeshBattlement meshPrab2 in buildComponentChunkBattlement.BuildComponentChunkMeshBattlements2)
		{
			CreateBuildComponentBattlementMeshesFacesT(buildComponentChunkBattlement, meshPlanesInfoBattlement2, meshPrab2);
			CopyToMesh(meshPrab2.MeshFilter.sharedMesh);
			ClearLists();
		}
	}

	private static void CreateBuildComponentBattlementMeshesFacesT(BuildComponentChunkBattlement buildComponentChunk, MeshPlanesInfoBattlement meshPlaneBattlementInfo, BuildComponentChunkMeshBattlement b)
	{
		int vertexCount = 0;
		for (int i = b.StartIndex; i <= b.EndIndex-1 && i < buildComponentChunk.BuildComponents.Count; i++)
		{
			BuildComponentBattlement buildComponent = buildComponentChunk.BuildComponents[i];
			// Tests TerrainBlockLinked, not the block the battlement stands on, so a battlement
			// drops out when its linked block is inactive.
			if (!buildComponent.TerrainBlockLinked.IsActive)
				continue;
			CreateBattlementFaces(buildComponent.BuildBattlementInfoSingle, meshPlaneBattlementInfo, ref vertexCount);
		}
	}
	#endregion

	#region BUILD_COMPONENT_BATTLEMENT_CHUNK_PRE

	/// <summary>
	/// Rebuilds the pre chunk's battlement meshes with per-component colours. The second list is
	/// built only when IsUsingMesh2 is set, as in the placed-component builder.
	/// </summary>
	public static void CreateBuildComponentBattlementPreMeshes(BuildComponentChunkPreBattlement buildComponentChunkPre, ItemBuildComponentBattlement item)
	{
		MeshPlanesInfoBattlement meshPlanesInfoBattlement = item.MeshPlanesInfoBattlement;
		foreach (BuildComponentChunkMeshBattlement meshPrab in buildComponentChunkPre.BuildComponentChunkMeshBattlements)
		{
			CreateBuildComponentBattlementMeshesPreFaces(buildComponentChunkPre, meshPlanesInfoBattlement, meshPrab);
			// Copies with colours, because each pre component supplies its own ColorPreSpecial.
			CopyToMeshWithColors(meshPrab.MeshFilter.sharedMesh);
			ClearLists();
		}
		if (!item.PSIBuildComponentBattlement.IsUsingMesh2)
			return;

		MeshPlanesInfoBattlement meshPlanesInfoBattlement2 = item.MeshPlanesInfoBattlement2;
		foreach (BuildComponentChunkMeshBattlement meshPrab2 in buildComponentChunkPre.BuildComponentChunkMeshBattlements2)
		{
			CreateBuildComponentBattlementMeshesPreFaces(buildComponentChunkPre, meshPlanesInfoBattlement2, meshPrab2);
			CopyToMeshWithColors(meshPrab2.MeshFilter.sharedMesh);
			ClearLists();
		}
	}

	/// <summary>
	/// Same index window as the other chunk builders, reading BuildComponentsPre and passing each
	/// component's ColorPreSpecial. No activity check is made.
	/// </summary>
	private static void CreateBuildComponentBattlementMeshesPreFaces(BuildComponentChunkPreBattlement buildComponentChunk, MeshPlanesInfoBattlement meshPlaneBattlementInfo, BuildComponentChunkMeshBattlement b)
	{
		int vertexCount = 0;
		for (int i = b.StartIndex; i <= b.EndIndex-1 && i < buildComponentChunk.BuildComponentsPre.Count; i++)
		{
			CreateBattlementFaces(buildComponentChunk.BuildComponentsPre[i].BuildBattlementInfoSingle, meshPlaneBattlementInfo, ref vertexCount, color: buildComponentChunk.BuildComponentsPre[i].BuildComponentTransparentConroller.ColorPreSpecial);
		}
	}
	#endregion

	#region BUILD_COMPONENT_BATTLEMENT_CHUNK_PRE_T

	/// <summary>
	/// Pre-chunk battlement build that skips components whose linked block is inactive. Here the
	/// second mesh list is built from MeshPlanesInfoBattlement2 with no IsUsingMesh2 test.
	/// </summary>
	public static void CreateBuildComponentBattlementPreMeshesT(BuildComponentChunkPreBattlement buildComponentChunkPre, ItemBuildComponentBattlement item)
	{
		MeshPlanesInfoBattlement meshPlanesInfoBattlement = item.MeshPlanesInfoBattlement;
		foreach (BuildComponentChunkMeshBattlement meshPrab in buildComponentChunkPre.BuildComponentChunkMeshBattlements)
		{
			CreateBuildComponentBattlementMeshesPreFacesT(buildComponentChunkPre, meshPlanesInfoBattlement, meshPrab);
			CopyToMeshWithColors(meshPrab.MeshFilter.sharedMesh);
			ClearLists();
		}

		// Runs on every call, since no IsUsingMesh2 check comes before it in this method.
		MeshPlanesInfoBattlement meshPlanesInfoBattlement2 = item.MeshPlanesInfoBattlement2;
		foreach (BuildComponentChunkMeshBattlement meshPrab2 in buildComponentChunkPre.BuildComponentChunkMeshBattlements2)
		{
			CreateBuildComponentBattlementMeshesPreFacesT(buildComponentChunkPre, meshPlanesInfoBattlement2, meshPrab2);
			CopyToMeshWithColors(meshPrab2.MeshFilter.sharedMesh);
			ClearLists();
		}
	}

	/// <summary>
	/// Like the plain pre face pass, but a component is left out when its TerrainBlockLinked is
	/// inactive.
	/// </summary>
	private static void CreateBuildComponentBattlementMeshesPreFacesT(BuildComponentChunkPreBattlement buildComponentChunk, MeshPlanesInfoBattlement meshPlaneBattlementInfo, BuildComponentChunkMeshBattlement b)
	{
		int vertexCount = 0;
		for (int i = b.StartIndex; i <= b.EndIndex-1 && i < buildComponentChunk.BuildComponentsPre.Count; i++)
		{
			BuildComponentPreBattlement buildComponent = buildComponentChunk.BuildComponentsPre[i];
			if (!buildComponent.TerrainBlockLinked.IsActive)
				continue;
			CreateBattlementFaces(buildComponent.BuildBattlementInfoSingle, meshPlaneBattlementInfo, ref vertexCount, color: buildComponent.BuildComponentTransparentConroller.ColorPreSpecial);
		}
	}
	#endregion

	#region BUILD_COMPONENT_BATTLEMENT_CHUNK_V
	/// <summary>
	/// Builds the battlement mesh of a visualize chunk, with IS_USE_NORMALS_EXTENSION set only
	/// around the build and copy, as in the fence visualize build.
	/// </summary>
	public static void CreateBuildComponentBattlementVisualizeMeshes(TerrainChunkVisualize terrainMineVisualizeChunk)
	{
		IS_USE_NORMALS_EXTENSION = true;
		CreateBattlementFacesVisualize(terrainMineVisualizeChunk, true);
		CopyToMeshWithColors(terrainMineVisualizeChunk.MeshFilterBattlement.mesh);
		ClearLists();
		IS_USE_NORMALS_EXTENSION = false;
	}

	/// <summary>
	/// Iterates the dictionary of visualize battlements, so faces are appended in the dictionary's
	/// enumeration order. Every entry is drawn with the shared MeshPlanesInfoBattlements00 set and
	/// its own colour.
	/// </summary>
	private static void CreateBattlementFacesVisualize(TerrainChunkVisualize terrainMineVisualizeChunk, bool checkValid)
	{
		int vertexCount = 0; 
		MeshPlanesInfoBattlement meshPlanesInfoBattlement = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoBattlements00;
		foreach (KeyValuePair<string, TerrainBlockVisualizeBattlement> keyValuePair in terrainMineVisualizeChunk.TerrainBlocksVisualizeBattlement)
		{
			TerrainBlockVisualizeBattlement terrainBlockVisualize = keyValuePair.Value;
			CreateBattlementFaces(terrainBlockVisualize.BuildBattlementInfoSingle, meshPlanesInfoBattlement, ref vertexCount, color: terrainBlockVisualize.Color);
		}
	}
	#endregion

	#region BUILD_COMPONENT_BATTLEMENT_CHUNK_V_T
	/// <summary>
	/// Same as the plain battlement visualize build, but writes to MeshFilterBattlementT and leaves
	/// out entries whose linked block is inactive.
	/// </summary>
	public static void CreateBuildComponentBattlementVisualizeMeshesT(TerrainChunkVisualize terrainMineVisualizeChunk)
	{
		IS_USE_NORMALS_EXTENSION = true;
		CreateBattlementFacesVisualizeT(terrainMineVisualizeChunk, true);
		CopyToMeshWithColors(terrainMineVisualizeChunk.MeshFilterBattlementT.mesh);
		ClearLists();
		IS_USE_NORMALS_EXTENSION = false;
	}

	private static void CreateBattlementFacesVisualizeT(TerrainChunkVisualize terrainMineVisualizeChunk, bool checkValid)
	{
		int vertexCount = 0; 
		MeshPlanesInfoBattlement meshPlanesInfoBattlement = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoBattlements00;
		foreach (KeyValuePair<string, TerrainBlockVisualizeBattlement> keyValuePair in terrainMineVisualizeChunk.TerrainBlocksVisualizeBattlement)
		{
			TerrainBlockVisualizeBattlement terrainBlockVisualize = keyValuePair.Value;
			// The linked block is looked up from the battlement's terrain block and rotation type,
			// because visualize entries hold no stored link.
			TerrainBlock terrainBlockLinked = BMF.GetBuildBattlementTerrainBlockLinked(terrainBlockVisualize.BuildBattlementInfoSingle.TerrainBlock, terrainBlockVisualize.BuildBattlementInfoSingle.RotationType);
			if (!terrainBlockLinked.IsActive)
				continue;
			CreateBattlementFaces(terrainBlockVisualize.BuildBattlementInfoSingle, meshPlanesInfoBattlement, ref vertexCount, color: terrainBlockVisualize.Color);
		}
	}
	#endregion

	/// <summary>
	/// Builds one battlement into a standalone mesh around the origin. The offset cancels the block
	/// position and OffSet that AddBattlementFace adds, as in the single-fence mesh.
	/// </summary>
	public static void CreateCreateBuildComponentBattlementMeshSingle(BuildBattlementInfoSingle buildBattlementInfoSingle, Mesh mesh, ItemBuildComponentBattlement item)
	{
		int vertexCount = 0;
		MeshPlanesInfoBattlement meshPlanesInfoBattlement = item.MeshPlanesInfoBattlement;
		CreateBattlementFaces(buildBattlementInfoSingle, meshPlanesInfoBattlement, ref vertexCount, Vector3.zero - TF.GetTerrainBlockGlobalPosition(buildBattlementInfoSingle.TerrainBlock) - buildBattlementInfoSingle.OffSet);
		CopyToMesh(mesh);
		ClearLists();
	}

	/// <summary>
	/// Picks planes from the two connector types, all with the battlement's own rotation. The
	/// middle is closed only when the right connector is CORNER_IN_CLOSED. The left side maps each
	/// known type to one plane, with CORNER_OUT_CLOSED sharing MeshPlaneLeftClosed with
	/// STRAIGHT_CLOSED, and any other type adds none. The right side adds nothing for either
	/// CORNER_IN type. Example: left NONE and right CORNER_OUT_OPEN give MiddleOpen, LeftOpen,
	/// RightCorner and CornerOutOpen, four planes.
	/// </summary>
	private static void CreateBattlementFaces(BuildBattlementInfoSingle buildBattlementInfoSingle, MeshPlanesInfoBattlement meshPlaneBattlementInfo, ref int vertexCounter, Vector3 addOffset = default(Vector3), Color color = default(Color))
	{
		//Add middle
		if (buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeR == BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.CORNER_IN_CLOSED)
			AddBattlementFace(meshPlaneBattlementInfo.MeshPlaneMiddleClosed, buildBattlementInfoSingle.RotationType, buildBattlementInfoSingle, addOffset, ref vertexCounter, color);
		else
			AddBattlementFace(meshPlaneBattlementInfo.MeshPlaneMiddleOpen, buildBattlementInfoSingle.RotationType, buildBattlementInfoSingle, addOffset, ref vertexCounter, color);

		//Add Left
		if (buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeL == BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_CLOSED)
			AddBattlementFace(meshPlaneBattlementInfo.MeshPlaneLeftClosed, buildBattlementInfoSingle.RotationType, buildBattlementInfoSingle, addOffset, ref vertexCounter, color);
		else if (buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeL == BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.NONE)
			AddBattlementFace(meshPlaneBattlementInfo.MeshPlaneLeftOpen, buildBattlementInfoSingle.RotationType, buildBattlementInfoSingle, addOffset, ref vertexCounter, color);
		else if (buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeL == BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.CORNER_IN_OPEN)
			AddBattlementFace(meshPlaneBattlementInfo.MeshPlaneCornerInOpen, buildBattlementInfoSingle.RotationType, buildBattlementInfoSingle, addOffset, ref vertexCounter, color);
		else if (buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeL == BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.CORNER_IN_CLOSED)
			AddBattlementFace(meshPlaneBattlementInfo.MeshPlaneCornerInClosed, buildBattlementInfoSingle.RotationType, buildBattlementInfoSingle, addOffset, ref vertexCounter, color);
		else if (buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeL == BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.CORNER_OUT_OPEN)
			AddBattlementFace(meshPlaneBattlementInfo.MeshPlaneLeftCorner, buildBattlementInfoSingle.RotationType, buildBattlementInfoSingle, addOffset, ref vertexCounter, color);
		else if (buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeL == BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.CORNER_OUT_CLOSED)
			AddBattlementFace(meshPlaneBattlementInfo.MeshPlaneLeftClosed, buildBattlementInfoSingle.RotationType, buildBattlementInfoSingle, addOffset, ref vertexCounter, color);

		//Add Right
		if (buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeR == BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_CLOSED)
			AddBattlementFace(meshPlaneBattlementInfo.MeshPlaneRightClosed, buildBattlementInfoSingle.RotationType, buildBattlementInfoSingle, addOffset, ref vertexCounter, color);
		else if (buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeR == BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.NONE)
			AddBattlementFace(meshPlaneBattlementInfo.MeshPlaneRightOpen, buildBattlementInfoSingle.RotationType, buildBattlementInfoSingle, addOffset, ref vertexCounter, color);
		else if (buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeR == BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.CORNER_IN_OPEN || buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeR == BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.CORNER_IN_CLOSED)
		{
		}
		else if (buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeR == BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.CORNER_OUT_OPEN)
		{
			// An outward corner on the right adds two planes: the right corner piece, then the
			// open outer-corner piece.
			AddBattlementFace(meshPlaneBattlementInfo.MeshPlaneRightCorner, buildBattlementInfoSingle.RotationType, buildBattlementInfoSingle, addOffset, ref vertexCounter, color);
			AddBattlementFace(meshPlaneBattlementInfo.MeshPlaneCornerOutOpen, buildBattlementInfoSingle.RotationType, buildBattlementInfoSingle, addOffset, ref vertexCounter, color);
		}
		else if (buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeR == BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.CORNER_OUT_CLOSED)
		{
			// Same pair as the open case, but ending with the closed outer-corner piece.
			AddBattlementFace(meshPlaneBattlementInfo.MeshPlaneRightCorner, buildBattlementInfoSingle.RotationType, buildBattlementInfoSingle, addOffset, ref vertexCounter, color);
			AddBattlementFace(meshPlaneBattlementInfo.MeshPlaneCornerOutClosed, buildBattlementInfoSingle.RotationType, buildBattlementInfoSingle, addOffset, ref vertexCounter, color);
		}
	}

		/// <summary>
		/// Same appending as AddFenceFace, but it takes position and OffSet from the battlement
		/// entry. Vertices are rotated and translated, normals only rotated, UVs copied, and
		/// indices shifted by vertexCounter before it is advanced.
		/// </summary>
		private static void AddBattlementFace(MeshPlane meshPlane, BuildComponentBase.ROATATION_TYPE rotationType, BuildBattlementInfoSingle buildBattlementInfoSingle, Vector3 offset, ref int vertexCounter, Color color)
		{
			for (int v = 0; v < meshPlane.Vertices.Count; v++)
			{
				// Final position is the rotated template vertex plus the block's global position,
				// plus OffSet, plus the caller's offset.
				Vertices.Add(GetRotatetVector3ByRT(meshPlane.Vertices[v], rotationType) + (TF.GetTerrainBlockGlobalPosition(buildBattlementInfoSingle.TerrainBlock) + buildBattlementInfoSingle.OffSet) + offset);
				Normals.Add(GetRotatetVector3ByRT(meshPlane.Normals[v], rotationType));
				Colors.Add(color);
				UVs.Add(meshPlane.UVs[v]);
			}
			for (int i = 0; i < meshPlane.Indices.Count; i++)
			{
				// Shifts local indices past vertices already in the lists: with 12 vertices
				// appended before, index 0 becomes 12.
				Indices.Add(meshPlane.Indices[i] + vertexCounter);
			}
			vertexCounter += meshPlane.Vertices.Count;
		}

	#region BUILD_COMPONENT_WALL_CHUNK_P
	/// <summary>
	/// Builds the valid and invalid wall build-mode meshes in two passes from the given templates,
	/// clearing the lists between passes. The extra argument 2 is passed to CopyToMesh for every
	/// wall mesh in this file.
	/// </summary>
	public static void CreateBuildComponentWallMeshesBuildMode(BuildWallInfoTotal buildWallInfoTotal, MeshPlanesInfoWall meshPlanesInfoWall)
	{
		CreateWallFacesBuildMode(buildWallInfoTotal, meshPlanesInfoWall, true);
		CopyToMesh(buildWallInfoTotal.MeshFilterBuildValid.mesh, 2);
		ClearLists();
		CreateWallFacesBuildMode(buildWallInfoTotal, meshPlanesInfoWall, false);
		CopyToMesh(buildWallInfoTotal.MeshFilterBuildInvalid.mesh, 2);
		ClearLists();
	}

	/// <summary>
	/// Appends wall faces for entries whose IsBuildingValid equals checkValid, sharing one vertex
	/// counter, so all kept walls go into a single mesh.
	/// </summary>
	private static void CreateWallFacesBuildMode(BuildWallInfoTotal buildWallInfoTotal, MeshPlanesInfoWall meshPlanesInfoWall, bool checkValid)
	{
		int vertexCount = 0;
		for (int i = 0; i < buildWallInfoTotal.BuildWallInfosSingle.Count; i++)
		{
			BuildWallInfoSingle bwInfo = buildWallInfoTotal.BuildWallInfosSingle[i];
			// Same filter as the battlement build mode: an entry is skipped when its validity
			// differs from the pass being built.
			if (!checkValid && bwInfo.IsBuildingValid || checkValid && !bwInfo.IsBuildingValid)
				continue;
			CreateWallFaces(bwInfo, meshPlanesInfoWall, ref vertexCount);
		}
	}
	#endregion

	/// <summary>
	/// Builds the visualize wall mesh from the shared MeshPlanesInfoWall set, with
	/// IS_USE_NORMALS_EXTENSION set only around the build and copy. The result is written into the
	/// filter's sharedMesh.
	/// </summary>
	public static void CreateBuildComponentVisualizeWallMesh(TerrainChunkVisualize terrainMineVisualizeChunk)
	{
		IS_USE_NORMALS_EXTENSION = true;
		MeshPlanesInfoWall meshPlanesInfoWall = MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWall;
		CreateWallFacesVisualize(terrainMineVisualizeChunk, meshPlanesInfoWall);
		CopyToMeshWithColors(terrainMineVisualizeChunk.MeshFilterWall.sharedMesh, 2);
		ClearLists();
		IS_USE_NORMALS_EXTENSION = false;
	}

	/// <summary>
	/// Appends wall faces for every entry of TerrainBlocksWall, each with its own colour. No entry
	/// is skipped.
	/// </summary>
	private static void CreateWallFacesVisualize(TerrainChunkVisualize terrainMineVisualizeChunk, MeshPlanesInfoWall meshPlanesInfoWall)
	{
		int vertexCount = 0;
		for (int i = 0; i < terrainMineVisualizeChunk.TerrainBlocksWall.Count; i++)
		{
			TerrainBlockVisualizeWall terrainBlockVisualize = terrainMineVisualizeChunk.TerrainBlocksWall[i];
			CreateWallFaces(terrainBlockVisualize.BuildWallInfoSingle, meshPlanesInfoWall, ref vertexCount, color: terrainBlockVisualize.Color);
		}
	}

	/// <summary>
	/// Builds the single mesh of a pre wall chunk with per-component colours. Unlike fences and
	/// battlements, there is no index window: all pre walls go into one mesh.
	/// </summary>
	public static void CreateBuildComponentWallMeshesPre(BuildComponentChunkPreWall buildComponentChunkPreWall, MeshPlanesInfoWall meshPlanesInfoWall)
	{
		CreateFWallFacesPre(buildComponentChunkPreWall, meshPlanesInfoWall);
		CopyToMeshWithColors(buildComponentChunkPreWall.MeshFilter.sharedMesh, 2);
		ClearLists();
	}

	/// <summary>
	/// Walks every pre wall with one vertex counter and colours each with its ColorPreSpecial. No
	/// activity check is made.
	/// </summary>
	private static void CreateFWallFacesPre(BuildComponentChunkPreWall buildComponentChunkPreWall, MeshPlanesInfoWall meshPlanesInfoWall)
	{
		int vertexCount = 0;
		for (int i = 0; i < buildComponentChunkPreWall.BuildComponentsPreWall.Count; i++)
		{
			BuildComponentPreWall buildComponent = buildComponentChunkPreWall.BuildComponentsPreWall[i];
			CreateWallFaces(buildComponent.BuildWallInfoSingle, meshPlanesInfoWall, ref vertexCount, color: buildComponent.BuildComponentTransparentConroller.ColorPreSpecial);
		}
	}

	/// <summary>
	/// Builds a placed wall chunk's mesh through the CreateWallFaces overload that takes the whole
	/// chunk and the templates, then copies and clears the lists in the usual order.
	/// </summary>
	public static void CreateBuildComponentWallMeshes(BuildComponentChunkWall buildComponentChunkWall, MeshPlanesInfoWall meshPlanesInfoWall)
	{
		CreateWallFaces(buildComponentChunkWall, meshPlanesInfoWall);
		CopyToMesh(buildComponentChunkWall.MeshFilter.sharedMesh, 2);
		ClearLists();
	}
}
