/*
 * Builds terrain and overlay geometry in the shared Vertices, Normals, UVs, UV2s and Indices lists
 * of TerrainMeshCreator, which other helpers then copy into Unity meshes. CreateBigFaces sweeps a
 * box of terrain blocks one face direction at a time. It gathers the visible faces of one layer
 * into runs along one axis, merges equal runs along the next axis into rectangles with
 * CombineTerrainCombinedFaceInfos, and writes each rectangle once through
 * AddTerrainBlockCombinedFace. The build-mode methods copy a template mesh into the read lists,
 * rotate it, and stamp one copy per placement, split into a valid mesh and an invalid mesh. The
 * zone-border methods load an existing mesh into the write lists and append flat corner squares
 * and edge strips, or vertical walls, around a closed loop of corners; each public method here
 * ends by clearing the write lists.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Rendering;

public static partial class TerrainMeshCreator
{
	/// <summary>
	/// Writes merged quads for every visible face of the blocks in the half-open box [x, xEnd) ×
	/// [y, yEnd) × [z, zEnd) whose CaveTransparentLayer equals layer. Each of the three passes
	/// walks the box in a different axis order. Runs form along z for top, bottom, right and left
	/// faces and along x for front and back faces, and are then merged across the middle loop's
	/// axis. faceCounter must equal the number of quads already in Vertices, since each added face
	/// indexes from 4 * faceCounter.
	/// </summary>
	private static void CreateBigFaces(Vector2Int xBounds, Vector2Int yBounds, Vector2Int zBounds, ref int faceCounter, int layer)
	{
		// The open top run and the open bottom run are tracked side by side, since one block can
		// contribute to both.
		TerrainMeshCreator.TerrainCombinedFaceInfo topFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
		topFaceInfo.Clear();
		TerrainMeshCreator.TerrainCombinedFaceInfo bottomFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
		bottomFaceInfo.Clear();
		for (int y = yBounds.x; y < yBounds.y; y++)
		{
			for (int x = xBounds.x; x < xBounds.y; x++)
			{
				for (int z = zBounds.x; z < zBounds.y; z++)
				{
					// Blocks of another layer are skipped without closing the open run, so apart
					// from the row end, only a false result from IsNextZValid breaks a run.
					TerrainBlock terrainBlock = MainManager.TerrainManager.TerrainBlocks[x, y, z];
					if (terrainBlock.CaveTransparentLayer == layer)
					{
						// Foundation blocks never get a merged top face here, while their bottom
						// faces below are still collected.
						if (terrainBlock.VisibleTop && !terrainBlock.IsFoundation)
						{
							if (!topFaceInfo.IsInit)
							{
								topFaceInfo.Init(terrainBlock);
							}
							else if (!topFaceInfo.IsNextZValid(terrainBlock))
							{
								// The block cannot extend the current run, so the finished run is
								// queued for merging and a new run starts at this block; a true
								// result from IsNextZValid adds nothing here.
								TerrainMeshCreator.terrainBlockCombinedFaceInfosTop.Add(topFaceInfo);
								topFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
								topFaceInfo.Init(terrainBlock);
							}
						}
						// Bottom faces follow the same run logic as top faces but without the
						// foundation exclusion.
						if (terrainBlock.VisibleBottom)
						{
							if (!bottomFaceInfo.IsInit)
							{
								bottomFaceInfo.Init(terrainBlock);
							}
							else if (!bottomFaceInfo.IsNextZValid(terrainBlock))
							{
								TerrainMeshCreator.terrainBlockCombinedFaceInfosBottom.Add(bottomFaceInfo);
								bottomFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
								bottomFaceInfo.Init(terrainBlock);
							}
						}
					}
				}
				// Each run ends with its z row, so no run spans two x columns; the merge step
				// joins neighbouring columns instead.
				if (topFaceInfo.IsInit)
				{
					TerrainMeshCreator.terrainBlockCombinedFaceInfosTop.Add(topFaceInfo);
					topFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
				}
				if (bottomFaceInfo.IsInit)
				{
					TerrainMeshCreator.terrainBlockCombinedFaceInfosBottom.Add(bottomFaceInfo);
					bottomFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
				}
			}
			if (topFaceInfo.IsInit)
			{
				TerrainMeshCreator.terrainBlockCombinedFaceInfosTop.Add(topFaceInfo);
				topFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
			}
			if (bottomFaceInfo.IsInit)
			{
				TerrainMeshCreator.terrainBlockCombinedFaceInfosBottom.Add(bottomFaceInfo);
				bottomFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
			}
			// Merging works on one y slice at a time: runs of equal length in neighbouring x
			// columns become one rectangle, and absorbed runs are flagged IsCombined.
			TerrainMeshCreator.CombineTerrainCombinedFaceInfos(TerrainMeshCreator.terrainBlockCombinedFaceInfosTop, TerrainBlock.INDEX_TOP);
			TerrainMeshCreator.CombineTerrainCombinedFaceInfos(TerrainMeshCreator.terrainBlockCombinedFaceInfosBottom, TerrainBlock.INDEX_BOTTOM);
			// Only entries that were never absorbed are emitted; each surviving entry already
			// carries the grown Size of everything merged into it.
			for (int i = 0; i < TerrainMeshCreator.terrainBlockCombinedFaceInfosTop.Count; i++)
			{
				if (!TerrainMeshCreator.terrainBlockCombinedFaceInfosTop[i].IsCombined)
				{
					TerrainMeshCreator.AddTerrainBlockCombinedFace(TerrainBlock.INDEX_TOP, TerrainMeshCreator.terrainBlockCombinedFaceInfosTop[i], ref faceCounter, false);
				}
			}
			for (int j = 0; j < TerrainMeshCreator.terrainBlockCombinedFaceInfosBottom.Count; j++)
			{
				if (!TerrainMeshCreator.terrainBlockCombinedFaceInfosBottom[j].IsCombined)
				{
					TerrainMeshCreator.AddTerrainBlockCombinedFace(TerrainBlock.INDEX_BOTTOM, TerrainMeshCreator.terrainBlockCombinedFaceInfosBottom[j], ref faceCounter, false);
				}
			}
			// The lists are shared statics, so they are emptied before the next slice; this keeps
			// merges inside one slice and leaves the lists empty for later callers.
			TerrainMeshCreator.terrainBlockCombinedFaceInfosTop.Clear();
			TerrainMeshCreator.terrainBlockCombinedFaceInfosBottom.Clear();
		}
		TerrainMeshCreator.TerrainCombinedFaceInfo rightFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
		rightFaceInfo.Clear();
		TerrainMeshCreator.TerrainCombinedFaceInfo leftFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
		leftFaceInfo.Clear();
		// Right and left faces: x slices, runs along z within each y row, merged across y.
		for (int x = xBounds.x; x < xBounds.y; x++)
		{
			for (int y = yBounds.x; y < yBounds.y; y++)
			{
				for (int z = zBounds.x; z < zBounds.y; z++)
				{
					TerrainBlock terrainBlock = MainManager.TerrainManager.TerrainBlocks[x, y, z];
					if (terrainBlock.CaveTransparentLayer == layer)
					{
						if (terrainBlock.VisibleRight)
						{
							if (!rightFaceInfo.IsInit)
							{
								rightFaceInfo.Init(terrainBlock);
							}
							else if (!rightFaceInfo.IsNextZValid(terrainBlock))
							{
								TerrainMeshCreator.terrainBlockCombinedFaceInfosRight.Add(rightFaceInfo);
								rightFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
								rightFaceInfo.Init(terrainBlock);
							}
						}
						if (terrainBlock.VisibleLeft)
						{
							if (!leftFaceInfo.IsInit)
							{
								leftFaceInfo.Init(terrainBlock);
							}
							else if (!leftFaceInfo.IsNextZValid(terrainBlock))
							{
								TerrainMeshCreator.terrainBlockCombinedFaceInfosLeft.Add(leftFaceInfo);
								leftFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
								leftFaceInfo.Init(terrainBlock);
							}
						}
					}
				}
				if (rightFaceInfo.IsInit)
				{
					TerrainMeshCreator.terrainBlockCombinedFaceInfosRight.Add(rightFaceInfo);
					rightFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
				}
				if (leftFaceInfo.IsInit)
				{
					TerrainMeshCreator.terrainBlockCombinedFaceInfosLeft.Add(leftFaceInfo);
					leftFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
				}
			}
			if (rightFaceInfo.IsInit)
			{
				TerrainMeshCreator.terrainBlockCombinedFaceInfosRight.Add(rightFaceInfo);
				rightFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
			}
			if (leftFaceInfo.IsInit)
			{
				TerrainMeshCreator.terrainBlockCombinedFaceInfosLeft.Add(leftFaceInfo);
				leftFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
			}
			// Here Size.y grows along y, so a run merges with one in the next y row that has the
			// same z start.
			TerrainMeshCreator.CombineTerrainCombinedFaceInfos(TerrainMeshCreator.terrainBlockCombinedFaceInfosRight, TerrainBlock.INDEX_RIGHT);
			TerrainMeshCreator.CombineTerrainCombinedFaceInfos(TerrainMeshCreator.terrainBlockCombinedFaceInfosLeft, TerrainBlock.INDEX_LEFT);
			for (int i = 0; i < TerrainMeshCreator.terrainBlockCombinedFaceInfosRight.Count; i++)
			{
				if (!TerrainMeshCreator.terrainBlockCombinedFaceInfosRight[i].IsCombined)
				{
					TerrainMeshCreator.AddTerrainBlockCombinedFace(TerrainBlock.INDEX_RIGHT, TerrainMeshCreator.terrainBlockCombinedFaceInfosRight[i], ref faceCounter, false);
				}
			}
			for (int j = 0; j < TerrainMeshCreator.terrainBlockCombinedFaceInfosLeft.Count; j++)
			{
				if (!TerrainMeshCreator.terrainBlockCombinedFaceInfosLeft[j].IsCombined)
				{
					TerrainMeshCreator.AddTerrainBlockCombinedFace(TerrainBlock.INDEX_LEFT, TerrainMeshCreator.terrainBlockCombinedFaceInfosLeft[j], ref faceCounter, false);
				}
			}
			TerrainMeshCreator.terrainBlockCombinedFaceInfosRight.Clear();
			TerrainMeshCreator.terrainBlockCombinedFaceInfosLeft.Clear();
		}
		TerrainMeshCreator.TerrainCombinedFaceInfo frontFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
		frontFaceInfo.Clear();
		TerrainMeshCreator.TerrainCombinedFaceInfo backFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
		backFaceInfo.Clear();
		// Front and back faces: z slices, runs along x within each y row (checked with
		// IsNextXValid), merged across y.
		for (int z = zBounds.x; z < zBounds.y; z++)
		{
			for (int y = yBounds.x; y < yBounds.y; y++)
			{
				for (int x = xBounds.x; x < xBounds.y; x++)
				{
					TerrainBlock terrainBlock = MainManager.TerrainManager.TerrainBlocks[x, y, z];
					if (terrainBlock.CaveTransparentLayer == layer)
					{
						if (terrainBlock.VisibleFront)
						{
							if (!frontFaceInfo.IsInit)
							{
								frontFaceInfo.Init(terrainBlock);
							}
							else if (!frontFaceInfo.IsNextXValid(terrainBlock))
							{
								TerrainMeshCreator.terrainBlockCombinedFaceInfosFront.Add(frontFaceInfo);
								frontFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
								frontFaceInfo.Init(terrainBlock);
							}
						}
						if (terrainBlock.VisibleBack)
						{
							if (!backFaceInfo.IsInit)
							{
								backFaceInfo.Init(terrainBlock);
							}
							else if (!backFaceInfo.IsNextXValid(terrainBlock))
							{
								TerrainMeshCreator.terrainBlockCombinedFaceInfosBack.Add(backFaceInfo);
								backFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
								backFaceInfo.Init(terrainBlock);
							}
						}
					}
				}
				if (frontFaceInfo.IsInit)
				{
					TerrainMeshCreator.terrainBlockCombinedFaceInfosFront.Add(frontFaceInfo);
					frontFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
				}
				if (backFaceInfo.IsInit)
				{
					TerrainMeshCreator.terrainBlockCombinedFaceInfosBack.Add(backFaceInfo);
					backFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
				}
			}
			if (frontFaceInfo.IsInit)
			{
				TerrainMeshCreator.terrainBlockCombinedFaceInfosFront.Add(frontFaceInfo);
				frontFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
			}
			if (backFaceInfo.IsInit)
			{
				TerrainMeshCreator.terrainBlockCombinedFaceInfosBack.Add(backFaceInfo);
				backFaceInfo = new TerrainMeshCreator.TerrainCombinedFaceInfo();
			}
			TerrainMeshCreator.CombineTerrainCombinedFaceInfos(TerrainMeshCreator.terrainBlockCombinedFaceInfosFront, TerrainBlock.INDEX_FRONT);
			TerrainMeshCreator.CombineTerrainCombinedFaceInfos(TerrainMeshCreator.terrainBlockCombinedFaceInfosBack, TerrainBlock.INDEX_BACK);
			for (int i = 0; i < TerrainMeshCreator.terrainBlockCombinedFaceInfosFront.Count; i++)
			{
				if (!TerrainMeshCreator.terrainBlockCombinedFaceInfosFront[i].IsCombined)
				{
					TerrainMeshCreator.AddTerrainBlockCombinedFace(TerrainBlock.INDEX_FRONT, TerrainMeshCreator.terrainBlockCombinedFaceInfosFront[i], ref faceCounter, false);
				}
			}
			for (int j = 0; j < TerrainMeshCreator.terrainBlockCombinedFaceInfosBack.Count; j++)
			{
				if (!TerrainMeshCreator.terrainBlockCombinedFaceInfosBack[j].IsCombined)
				{
					TerrainMeshCreator.AddTerrainBlockCombinedFace(TerrainBlock.INDEX_BACK, TerrainMeshCreator.terrainBlockCombinedFaceInfosBack[j], ref faceCounter, false);
				}
			}
			TerrainMeshCreator.terrainBlockCombinedFaceInfosFront.Clear();
			TerrainMeshCreator.terrainBlockCombinedFaceInfosBack.Clear();
		}
	}

	/// <summary>
	/// Greedy pairwise merge of the runs within one slice. Each entry not yet absorbed scans every
	/// later entry and swallows each one whose block type, foundation flag, unknown flag, run
	/// length (Size.x) and run start match, and which begins right after its far edge as counted by
	/// Size.y. Both changed entries are stored back into the list by index. The cost is quadratic
	/// in the list length, and an empty or single-entry list is left unchanged.
	/// </summary>
	private static void CombineTerrainCombinedFaceInfos(List<TerrainMeshCreator.TerrainCombinedFaceInfo> terrainBlockCombinedFaceInfos, int faceIndex)
	{
		for (int i = 0; i < terrainBlockCombinedFaceInfos.Count; i++)
		{
			TerrainMeshCreator.TerrainCombinedFaceInfo terrainCombinedFaceInfo = terrainBlockCombinedFaceInfos[i];
			if (!terrainCombinedFaceInfo.IsCombined)
			{
				// Only later entries are candidates; runs are queued in scan order, so a run in
				// the next row or column along the merge axis sits after the run it extends.
				for (int j = i + 1; j < terrainBlockCombinedFaceInfos.Count; j++)
				{
					TerrainMeshCreator.TerrainCombinedFaceInfo candidateFaceInfo = terrainBlockCombinedFaceInfos[j];
					if (!candidateFaceInfo.IsCombined)
					{
						// LastTerrainBlock stands in for each run, so the merged rectangle takes
						// one texture and one set of flags from it.
						if (!(terrainCombinedFaceInfo.LastTerrainBlock.TerrainBlockTypeInfo != candidateFaceInfo.LastTerrainBlock.TerrainBlockTypeInfo) && terrainCombinedFaceInfo.LastTerrainBlock.IsFoundation == candidateFaceInfo.LastTerrainBlock.IsFoundation && terrainCombinedFaceInfo.LastTerrainBlock.IsUnknown == candidateFaceInfo.LastTerrainBlock.IsUnknown)
						{
							if (terrainCombinedFaceInfo.Size.x == candidateFaceInfo.Size.x)
							{
								if (faceIndex == TerrainBlock.INDEX_FRONT || faceIndex == TerrainBlock.INDEX_BACK)
								{
									// Front/back: runs lie along x, so the candidate must share
									// StartIndex.x and begin in the row right after the
									// rectangle's current top. Example: i starts at y = 3 with
									// Size.y = 1; a candidate at y = 4 matches (3 == 4 − 1) and
									// Size.y becomes 2; a later one at y = 5 then matches (3 == 5
									// − 2).
									if (terrainCombinedFaceInfo.StartIndex.x == candidateFaceInfo.StartIndex.x && terrainCombinedFaceInfo.StartIndex.y == candidateFaceInfo.StartIndex.y - terrainCombinedFaceInfo.Size.y)
									{
										terrainCombinedFaceInfo.Size.y++;
										candidateFaceInfo.IsCombined = true;
										terrainBlockCombinedFaceInfos[i] = terrainCombinedFaceInfo;
										terrainBlockCombinedFaceInfos[j] = candidateFaceInfo;
										// continue moves on to the next candidate, so one entry
										// can keep growing within the same scan.
										continue;
									}
								}
								if (faceIndex == TerrainBlock.INDEX_TOP || faceIndex == TerrainBlock.INDEX_BOTTOM)
								{
									// Top/bottom: runs lie along z and Size.y counts along x, so
									// the candidate must share StartIndex.z and start at x =
									// StartIndex.x + Size.y.
									if (terrainCombinedFaceInfo.StartIndex.z == candidateFaceInfo.StartIndex.z && terrainCombinedFaceInfo.StartIndex.x == candidateFaceInfo.StartIndex.x - terrainCombinedFaceInfo.Size.y)
									{
										terrainCombinedFaceInfo.Size.y++;
										candidateFaceInfo.IsCombined = true;
										terrainBlockCombinedFaceInfos[i] = terrainCombinedFaceInfo;
										terrainBlockCombinedFaceInfos[j] = candidateFaceInfo;
										continue;
									}
								}
								// Right/left: runs lie along z and Size.y counts along y.
								if ((faceIndex == TerrainBlock.INDEX_RIGHT || faceIndex == TerrainBlock.INDEX_LEFT) && terrainCombinedFaceInfo.StartIndex.z == candidateFaceInfo.StartIndex.z && terrainCombinedFaceInfo.StartIndex.y == candidateFaceInfo.StartIndex.y - terrainCombinedFaceInfo.Size.y)
								{
									terrainCombinedFaceInfo.Size.y++;
									candidateFaceInfo.IsCombined = true;
									terrainBlockCombinedFaceInfos[i] = terrainCombinedFaceInfo;
									terrainBlockCombinedFaceInfos[j] = candidateFaceInfo;
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Appends one quad for face direction index. The four template corners VERTICES[index * 4 ..
	/// index * 4 + 3] are scaled to the rectangle's size and moved to the local position of
	/// StartIndex, with matching normals, tiled UVs and a UV2 that holds the texture-array entry.
	/// Each call adds exactly four vertices and six indices and increments faceCounter, which keeps
	/// the 4 * faceCounter base in step with the vertex list.
	/// </summary>
	private static void AddTerrainBlockCombinedFace(int index, TerrainMeshCreator.TerrainCombinedFaceInfo terrainBlockCombinedFaceInfo, ref int faceCounter, bool isCaveTop = false)
	{
		Vector3 localTerrainBlockPosition = TF.GetLocalTerrainBlockPosition(terrainBlockCombinedFaceInfo.StartIndex);
		for (int i = index * 4; i < index * 4 + 4; i++)
		{
			Vector3 vertex = TerrainBlock.VERTICES[i];
			Vector2 uv = TerrainBlock.UVS[i];
			Vector2 uvOffset = new Vector2(0f, 0f);
			// Side faces of foundation blocks are cut to 0.67 of the template height, and the UV
			// v-coordinate is cut by the same factor so the texture is not squeezed.
			if (terrainBlockCombinedFaceInfo.LastTerrainBlock.IsFoundation && index != TerrainBlock.INDEX_TOP && index != TerrainBlock.INDEX_BOTTOM)
			{
				vertex.y *= 0.67f;
				uv.y *= 0.67f;
			}
			// A half-texture shift of 0.5 is chosen by the parity of a block coordinate on each
			// face axis: StartIndex.x = 3 gives 3 % 2 = 1 and an offset of 0.5, while x = 4 gives
			// 0. Back, right and bottom faces take the parity from LastTerrainBlock; the other
			// three take it from StartIndex.
			if (index == TerrainBlock.INDEX_BACK)
			{
				uvOffset.x = 0.5f * (float)(terrainBlockCombinedFaceInfo.LastTerrainBlock.TerrainBlockIndex.x % 2);
				uvOffset.y = 0.5f * (float)(terrainBlockCombinedFaceInfo.LastTerrainBlock.TerrainBlockIndex.y % 2);
			}
			else if (index == TerrainBlock.INDEX_FRONT)
			{
				uvOffset.x = 0.5f * (float)(terrainBlockCombinedFaceInfo.StartIndex.x % 2);
				uvOffset.y = 0.5f * (float)(terrainBlockCombinedFaceInfo.StartIndex.y % 2);
			}
			else if (index == TerrainBlock.INDEX_LEFT)
			{
				uvOffset.x = 0.5f * (float)(terrainBlockCombinedFaceInfo.StartIndex.z % 2);
				uvOffset.y = 0.5f * (float)(terrainBlockCombinedFaceInfo.StartIndex.y % 2);
			}
			else if (index == TerrainBlock.INDEX_RIGHT)
			{
				uvOffset.x = 0.5f * (float)(terrainBlockCombinedFaceInfo.LastTerrainBlock.TerrainBlockIndex.z % 2);
				uvOffset.y = 0.5f * (float)(terrainBlockCombinedFaceInfo.LastTerrainBlock.TerrainBlockIndex.y % 2);
			}
			else if (index == TerrainBlock.INDEX_TOP)
			{
				uvOffset.x = 0.5f * (float)(terrainBlockCombinedFaceInfo.StartIndex.z % 2);
				uvOffset.y = 0.5f * (float)(terrainBlockCombinedFaceInfo.StartIndex.x % 2);
			}
			else if (index == TerrainBlock.INDEX_BOTTOM)
			{
				uvOffset.x = 0.5f * (float)(terrainBlockCombinedFaceInfo.LastTerrainBlock.TerrainBlockIndex.z % 2);
				uvOffset.y = 0.5f * (float)(terrainBlockCombinedFaceInfo.LastTerrainBlock.TerrainBlockIndex.x % 2);
			}
			// UVs are multiplied by the same size as the vertices, so a face 3 blocks wide runs u
			// from 0 to 3 plus the offset instead of stretching one texture over it.
			if (index == TerrainBlock.INDEX_FRONT || index == TerrainBlock.INDEX_BACK)
			{
				Vertices.Add(Vector3.Scale(vertex, new Vector3((float)terrainBlockCombinedFaceInfo.Size.x, (float)terrainBlockCombinedFaceInfo.Size.y, 1f)) + localTerrainBlockPosition);
				UVs.Add(new Vector2(uv.x * (float)terrainBlockCombinedFaceInfo.Size.x + uvOffset.x, uv.y * (float)terrainBlockCombinedFaceInfo.Size.y + uvOffset.y));
			}
			else if (index == TerrainBlock.INDEX_TOP || index == TerrainBlock.INDEX_BOTTOM)
			{
				// For top and bottom faces, Size.x lies along z and Size.y along x, so the scale
				// factors and offset components are swapped relative to the other faces.
				Vertices.Add(Vector3.Scale(TerrainBlock.VERTICES[i], new Vector3((float)terrainBlockCombinedFaceInfo.Size.y, 1f, (float)terrainBlockCombinedFaceInfo.Size.x)) + localTerrainBlockPosition);
				UVs.Add(new Vector2(uv.x * (float)terrainBlockCombinedFaceInfo.Size.y + uvOffset.y, uv.y * (float)terrainBlockCombinedFaceInfo.Size.x + uvOffset.x));
			}
			else if (index == TerrainBlock.INDEX_RIGHT || index == TerrainBlock.INDEX_LEFT)
			{
				Vertices.Add(Vector3.Scale(vertex, new Vector3(1f, (float)terrainBlockCombinedFaceInfo.Size.y, (float)terrainBlockCombinedFaceInfo.Size.x)) + localTerrainBlockPosition);
				UVs.Add(new Vector2(uv.x * (float)terrainBlockCombinedFaceInfo.Size.x + uvOffset.x, uv.y * (float)terrainBlockCombinedFaceInfo.Size.y + uvOffset.y));
			}
			Normals.Add(TerrainBlock.NORMALS[i]);
			// CreateBigFaces always passes isCaveTop as false; the other branches pick a different
			// texture source for cave-top faces.
			if (!isCaveTop)
			{
				UV2s.Add(new Vector2((float)TerrainMeshCreator.ConvertTextArrayIndexUVMap(terrainBlockCombinedFaceInfo.LastTerrainBlock.TerrainBlockTypeInfo.TEXT_ARRAY_INDICES[index], uvOffset.y), uvOffset.y));
			}
			else if (terrainBlockCombinedFaceInfo.LastTerrainBlock.IsUnknown)
			{
				// Unknown cave-top blocks get a fixed UV2 pair instead of their type's texture
				// entry.
				UV2s.Add(new Vector2(6f, 0f));
			}
			else if (Settings.IS_SHOW_BLACK_CAVETOP)
			{
				// With IS_SHOW_BLACK_CAVETOP set, types with an ID above 2 borrow the rock type's
				// texture entry for this face.
				UV2s.Add(new Vector2((float)((terrainBlockCombinedFaceInfo.LastTerrainBlock.TerrainBlockTypeInfo.ID <= 2) ? TerrainMeshCreator.ConvertTextArrayIndexUVMap(terrainBlockCombinedFaceInfo.LastTerrainBlock.TerrainBlockTypeInfo.TEXT_ARRAY_INDICES[index], uvOffset.y) : TerrainMeshCreator.ConvertTextArrayIndexUVMap(TerrainBlockManager.GetTerrainBlockTypeInfoRock().TEXT_ARRAY_INDICES[index], uvOffset.y)), uvOffset.y));
			}
			else
			{
				UV2s.Add(new Vector2((float)TerrainMeshCreator.ConvertTextArrayIndexUVMap(terrainBlockCombinedFaceInfo.LastTerrainBlock.TerrainBlockTypeInfo.TEXT_ARRAY_INDICES[index], uvOffset.y), uvOffset.y));
			}
		}
		// The six template indices are shifted by four per earlier face; with faceCounter = 10
		// they start at vertex 40.
		for (int j = 0; j < 6; j++)
		{
			Indices.Add(TerrainBlock.INDICES[j] + 4 * faceCounter);
		}
		faceCounter++;
	}

	/// <summary>
	/// Returns index unchanged, except that -1 becomes -2 when uvOffSet is non-zero: (-1, 0.5)
	/// gives -2, (-1, 0) gives -1, and (5, 0.5) gives 5.
	/// </summary>
	private static int ConvertTextArrayIndexUVMap(int index, float uvOffSet)
	{
		if (index == -1 && uvOffSet != 0f)
		{
			return -2;
		}
		return index;
	}

	/// <summary>
	/// Fills the valid and invalid build-preview meshes from one template mesh, with one rotated
	/// copy for each placement whose IsBuildingValid matches. Deep-drilling components take a
	/// separate path.
	/// </summary>
	public static void CreateBuildModeInfoMeshes(BuildFurnitureInfoTotal buildModeInfoTotal, Quaternion rotation)
	{
		if (buildModeInfoTotal.ItemBuildComponent is ItemBuildComponentDeepDrilling)
		{
			TerrainMeshCreator.CreateBuildModeInfoMeshesDeepDrilling(buildModeInfoTotal, rotation);
			return;
		}
		TerrainMeshCreator.CopyMeshToRead(buildModeInfoTotal.MeshBuildMode);
		TerrainMeshCreator.RotateVector3List(TerrainMeshCreator.VerticesRead, rotation);
		TerrainMeshCreator.RotateVector3List(TerrainMeshCreator.NormalsRead, rotation);
		TerrainMeshCreator.CreateBuildModeInfoValid(buildModeInfoTotal, rotation, true);
		TerrainMeshCreator.CopyToMesh(buildModeInfoTotal.MeshFilterBuildValid.mesh, 1, true);
		// Only the write lists are cleared here; the rotated template stays in the read lists and
		// is reused for the invalid pass.
		TerrainMeshCreator.ClearLists();
		TerrainMeshCreator.CreateBuildModeInfoValid(buildModeInfoTotal, rotation, false);
		TerrainMeshCreator.CopyToMesh(buildModeInfoTotal.MeshFilterBuildInvalid.mesh, 1, true);
		TerrainMeshCreator.ClearReadLists();
		TerrainMeshCreator.ClearLists();
	}

	/// <summary>
	/// Runs the same two passes as CreateBuildModeInfoMeshes, with a pipe step after each and the
	/// vertex count of the placed copies passed to it. The read lists are cleared before each pipe
	/// step, so the template is copied and rotated again for the invalid pass.
	/// </summary>
	private static void CreateBuildModeInfoMeshesDeepDrilling(BuildFurnitureInfoTotal buildModeInfoTotal, Quaternion rotation)
	{
		TerrainMeshCreator.CopyMeshToRead(buildModeInfoTotal.MeshBuildMode);
		TerrainMeshCreator.RotateVector3List(TerrainMeshCreator.VerticesRead, rotation);
		TerrainMeshCreator.RotateVector3List(TerrainMeshCreator.NormalsRead, rotation);
		int validVertexCount = TerrainMeshCreator.CreateBuildModeInfoValid(buildModeInfoTotal, rotation, true);
		TerrainMeshCreator.ClearReadLists();
		TerrainMeshCreator.CreateBuildModeDeepDrillingPipes(buildModeInfoTotal, rotation, validVertexCount, true);
		TerrainMeshCreator.CopyToMesh(buildModeInfoTotal.MeshFilterBuildValid.mesh, 1, true);
		TerrainMeshCreator.ClearReadLists();
		TerrainMeshCreator.ClearLists();
		TerrainMeshCreator.CopyMeshToRead(buildModeInfoTotal.MeshBuildMode);
		TerrainMeshCreator.RotateVector3List(TerrainMeshCreator.VerticesRead, rotation);
		TerrainMeshCreator.RotateVector3List(TerrainMeshCreator.NormalsRead, rotation);
		int invalidVertexCount = TerrainMeshCreator.CreateBuildModeInfoValid(buildModeInfoTotal, rotation, false);
		TerrainMeshCreator.ClearReadLists();
		TerrainMeshCreator.CreateBuildModeDeepDrillingPipes(buildModeInfoTotal, rotation, invalidVertexCount, false);
		TerrainMeshCreator.CopyToMesh(buildModeInfoTotal.MeshFilterBuildInvalid.mesh, 1, true);
		TerrainMeshCreator.ClearReadLists();
		TerrainMeshCreator.ClearLists();
	}

	/// <summary>
	/// Appends one copy of the template for each placement whose IsBuildingValid equals valid, and
	/// returns the total number of vertices added. Indices are offset from 0, so the write lists
	/// must be empty on entry. With a 24-vertex template and three matching placements, the copies
	/// index from 0, 24 and 48 and the result is 72; with no match nothing is added and 0 is
	/// returned.
	/// </summary>
	private static int CreateBuildModeInfoValid(BuildFurnitureInfoTotal buildModeInfoTotal, Quaternion rotation, bool valid)
	{
		int vertexCount = 0;
		foreach (BuildModeInfoSingle buildModeInfoSingle in buildModeInfoTotal.BuildModeInfosSingle)
		{
			if (buildModeInfoSingle.IsBuildingValid == valid)
			{
				for (int i = 0; i < TerrainMeshCreator.VerticesRead.Count; i++)
				{
					// Each vertex is moved by the block's global position, the component's general
					// offset and the placement's own offset; the rotation is already in the
					// template.
					TerrainMeshCreator.Vertices.Add(TerrainMeshCreator.VerticesRead[i] + TF.GetTerrainBlockGlobalPosition(buildModeInfoSingle.TerrainBlock) + buildModeInfoTotal.ItemBuildComponent.PSIBuildGeneral.OffSet + buildModeInfoSingle.OffSet);
					TerrainMeshCreator.Normals.Add(TerrainMeshCreator.NormalsRead[i]);
					TerrainMeshCreator.UVs.Add(TerrainMeshCreator.UVsRead[i]);
				}
				for (int j = 0; j < TerrainMeshCreator.IndicesRead.Count; j++)
				{
					TerrainMeshCreator.Indices.Add(TerrainMeshCreator.IndicesRead[j] + vertexCount);
				}
				vertexCount += TerrainMeshCreator.VerticesRead.Count;
			}
		}
		return vertexCount;
	}

	/// <summary>
	/// Rotates each entry in place about the origin, so it has to run before any translation is
	/// added.
	/// </summary>
	private static void RotateVector3List(List<Vector3> vector3List, Quaternion rotation)
	{
		for (int i = 0; i < vector3List.Count; i++)
		{
			vector3List[i] = rotation * vector3List[i];
		}
	}

	/// <summary>
	/// Builds the zone preview from one roof-tile plane per placement, copies it with colours into
	/// the zone mesh and clears the write lists.
	/// </summary>
	public static void CreateTerrainZoneMeshBuildMode(BuildTerrainZoneInfoTotal buildTerrainZoneInfoTotal, MeshPlanesInfoZoneTile meshPlaneInfoRoofZoneTile)
	{
		TerrainMeshCreator.CreateTerrainZoneCreteFacesBuildMode(buildTerrainZoneInfoTotal, meshPlaneInfoRoofZoneTile, true);
		TerrainMeshCreator.CopyToMeshWithColors(buildTerrainZoneInfoTotal.MeshFilterTerrainZone.mesh, 1, true);
		TerrainMeshCreator.ClearLists();
	}

	private static void CreateTerrainZoneCreteFacesBuildMode(BuildTerrainZoneInfoTotal buildTerrainZoneInfoTotal, MeshPlanesInfoZoneTile meshPlaneInfoRoofZoneTile, bool checkValid)
	{
		// counter starts at 0 and is passed by reference to every AddZoneFace call, so each face
		// follows the ones before it.
		int counter = 0;
		foreach (BuildTerrainZoneInfoSingle buildTerrainZoneInfoSingle in buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle)
		{
			TerrainMeshCreator.AddZoneFace(meshPlaneInfoRoofZoneTile.MeshPlaneTop, buildTerrainZoneInfoSingle.TerrainBlock, buildTerrainZoneInfoSingle.OffSet, buildTerrainZoneInfoSingle.Color, ref counter);
		}
	}

	/// <summary>
	/// Appends border geometry to an existing mesh. Its vertices, normals, first UV channel and
	/// submesh 0 triangles replace the contents of the write lists, new quads are added after them,
	/// and the result is copied back. New indices start at the mesh's vertexCount, so the old
	/// triangles stay valid.
	/// </summary>
	public static void CreateTerrainZoneBorder(List<TerrainZoneBorderCreator.TerrainZoneBorderCorner> terrainZoneBordersCorners, ref Mesh mesh, float borderWidth = 0.1f)
	{
		mesh.GetVertices(TerrainMeshCreator.Vertices);
		mesh.GetNormals(TerrainMeshCreator.Normals);
		mesh.GetUVs(0, TerrainMeshCreator.UVs);
		mesh.GetTriangles(TerrainMeshCreator.Indices, 0);
		TerrainMeshCreator.CreateTerrainZoneBorderFaces(terrainZoneBordersCorners, borderWidth, mesh.vertexCount);
		TerrainMeshCreator.CopyToMesh(mesh, 1, false);
		TerrainMeshCreator.ClearLists();
	}

	/// <summary>
	/// Adds a square of side borderWidth at each corner, then one strip for each edge of the closed
	/// loop. n corners add 8n vertices and 12n indices, and 4 corners give the edges 0→1, 1→2, 2→3
	/// and 3→0. With no corners nothing is added.
	/// </summary>
	private static void CreateTerrainZoneBorderFaces(List<TerrainZoneBorderCreator.TerrainZoneBorderCorner> terrainZoneBordersCorners, float borderWidth, int vertexCount)
	{
		TerrainMeshCreator.InitTerrainZoneBorderCornerVertices();
		for (int i = 0; i < terrainZoneBordersCorners.Count; i++)
		{
			// Each square is shifted borderWidth / 2 along the corner's Normal; borderWidth 0.1
			// gives a 0.1 square shifted by 0.05.
			TerrainMeshCreator.ReCrateTerrainZoneBorderCornerVertices(TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER0, TerrainMeshCreator.GetTerrainCornerPosition(terrainZoneBordersCorners[i], borderWidth / 2f), borderWidth / 2f);
			for (int j = 0; j < 4; j++)
			{
				TerrainMeshCreator.Vertices.Add(TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER0[j]);
				TerrainMeshCreator.Normals.Add(TerrainZone.NORMALS[j]);
				TerrainMeshCreator.UVs.Add(TerrainZone.UVS[j]);
			}
			for (int k = 0; k < 6; k++)
			{
				TerrainMeshCreator.Indices.Add(TerrainZone.INDICES[k] + vertexCount);
			}
			vertexCount += 4;
		}
		for (int l = 0; l < terrainZoneBordersCorners.Count; l++)
		{
			int cornerIndex = l;
			// The last corner pairs with the first, which closes the loop; with a single corner
			// the edge pairs that corner with itself.
			int nextCornerIndex = (l + 1 >= terrainZoneBordersCorners.Count) ? 0 : (l + 1);
			TerrainMeshCreator.ReCreateTerrainZoneBorderBorderVertices(terrainZoneBordersCorners[cornerIndex], terrainZoneBordersCorners[nextCornerIndex], borderWidth);
			for (int m = 0; m < 4; m++)
			{
				TerrainMeshCreator.Vertices.Add(TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[m]);
				TerrainMeshCreator.Normals.Add(TerrainZone.NORMALS[m]);
				TerrainMeshCreator.UVs.Add(TerrainZone.UVS[m]);
			}
			for (int n = 0; n < 6; n++)
			{
				TerrainMeshCreator.Indices.Add(TerrainZone.INDICES[n] + vertexCount);
			}
			vertexCount += 4;
		}
	}

	private static Vector3 GetTerrainCornerPosition(TerrainZoneBorderCreator.TerrainZoneBorderCorner terrainZoneBorderCorner, float normalInDist)
	{
		// Lifts the integer corner position by 1 + TERRAINZONE_HEIGHT plus a further 0.001, and
		// shifts it normalInDist along the corner's Normal.
		return terrainZoneBorderCorner.PositionIndex + new Vector3(0f, 1f + TerrainZone.TERRAINZONE_HEIGHT + 0.001f, 0f) + terrainZoneBorderCorner.Normal * normalInDist;
	}

	/// <summary>
	/// The three scratch lists get four slots each on the first call; only CORNER0's count is
	/// checked, so all three are filled together here.
	/// </summary>
	private static void InitTerrainZoneBorderCornerVertices()
	{
		if (TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER0.Count == 0)
		{
			for (int i = 0; i < 4; i++)
			{
				TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER0.Add(Vector3.zero);
				TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER1.Add(Vector3.zero);
				TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0.Add(Vector3.zero);
			}
		}
	}

	/// <summary>
	/// Overwrites the four slots with a flat square of half-size borderWidth around position, in
	/// the order (-x,-z), (-x,+z), (+x,+z), (+x,-z); callers pass half the band width.
	/// </summary>
	private static void ReCrateTerrainZoneBorderCornerVertices(List<Vector3> vertices, Vector3 position, float borderWidth)
	{
		vertices[0] = position + new Vector3(-borderWidth, 0f, -borderWidth);
		vertices[1] = position + new Vector3(-borderWidth, 0f, borderWidth);
		vertices[2] = position + new Vector3(borderWidth, 0f, borderWidth);
		vertices[3] = position + new Vector3(borderWidth, 0f, -borderWidth);
	}

	/// <summary>
	/// Builds the strip between two corner squares from their facing sides, so it fills the gap
	/// without overlapping them. The vertices keep the square's corner order (low-x/low-z,
	/// low-x/high-z, high-x/high-z, high-x/low-z), so the same TerrainZone index and normal tables
	/// fit.
	/// </summary>
	private static void ReCreateTerrainZoneBorderBorderVertices(TerrainZoneBorderCreator.TerrainZoneBorderCorner terrainZoneBorderCorner0, TerrainZoneBorderCreator.TerrainZoneBorderCorner terrainZoneBorderCorner1, float borderWidth)
	{
		Vector3Int positionIndex0 = terrainZoneBorderCorner0.PositionIndex;
		Vector3Int positionIndex1 = terrainZoneBorderCorner1.PositionIndex;
		TerrainMeshCreator.ReCrateTerrainZoneBorderCornerVertices(TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER0, TerrainMeshCreator.GetTerrainCornerPosition(terrainZoneBorderCorner0, borderWidth / 2f), borderWidth / 2f);
		TerrainMeshCreator.ReCrateTerrainZoneBorderCornerVertices(TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER1, TerrainMeshCreator.GetTerrainCornerPosition(terrainZoneBorderCorner1, borderWidth / 2f), borderWidth / 2f);
		// Equal z means the edge runs along x: the lower-x square gives its +x side (slots 3 and
		// 2), and the other gives its -x side (slots 1 and 0).
		if (positionIndex0.z == positionIndex1.z)
		{
			if (positionIndex0.x < positionIndex1.x)
			{
				TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[0] = TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER0[3];
				TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[1] = TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER0[2];
				TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[2] = TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER1[1];
				TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[3] = TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER1[0];
			}
			else
			{
				TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[0] = TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER1[3];
				TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[1] = TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER1[2];
				TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[2] = TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER0[1];
				TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[3] = TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER0[0];
			}
		}
		else if (positionIndex0.z < positionIndex1.z)
		{
			TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[0] = TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER0[1];
			TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[1] = TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER1[0];
			TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[2] = TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER1[3];
			TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[3] = TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER0[2];
		}
		else
		{
			TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[0] = TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER1[1];
			TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[1] = TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER0[0];
			TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[2] = TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER0[3];
			TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[3] = TerrainMeshCreator.VERTICES_TERRAINZONE_CORNER1[2];
		}
	}

	/// <summary>
	/// Uses the same load, append and copy cycle as CreateTerrainZoneBorder, but the added quads
	/// are vertical walls of the given height instead of flat strips.
	/// </summary>
	public static void CreateTerrainZoneBorderSelected(List<TerrainZoneBorderCreator.TerrainZoneBorderCorner> terrainZoneBordersCorners, ref Mesh mesh, float height, float normalInDist)
	{
		mesh.GetVertices(TerrainMeshCreator.Vertices);
		mesh.GetNormals(TerrainMeshCreator.Normals);
		mesh.GetUVs(0, TerrainMeshCreator.UVs);
		mesh.GetTriangles(TerrainMeshCreator.Indices, 0);
		TerrainMeshCreator.CreateTerrainZoneBorderSelectedFaces(terrainZoneBordersCorners, height, normalInDist, mesh.vertexCount);
		TerrainMeshCreator.CopyToMesh(mesh, 1, false);
		TerrainMeshCreator.ClearLists();
	}

	/// <summary>
	/// For each edge of the closed loop, adds one upright quad that rises by height from the two
	/// corner positions, each shifted normalInDist along its Normal; height 0.5 puts the top edge
	/// 0.5 above the base. The slot order is next-top, next-bottom, corner-bottom, corner-top.
	/// </summary>
	private static void CreateTerrainZoneBorderSelectedFaces(List<TerrainZoneBorderCreator.TerrainZoneBorderCorner> terrainZoneBordersCorners, float height, float normalInDist, int vertexCount)
	{
		TerrainMeshCreator.InitTerrainZoneBorderCornerVertices();
		for (int i = 0; i < terrainZoneBordersCorners.Count; i++)
		{
			int cornerIndex = i;
			// Wraps to corner 0 after the last corner, so the wall closes.
			int nextCornerIndex = (i + 1 >= terrainZoneBordersCorners.Count) ? 0 : (i + 1);
			Vector3 cornerPosition = TerrainMeshCreator.GetTerrainCornerPosition(terrainZoneBordersCorners[cornerIndex], normalInDist);
			Vector3 nextCornerPosition = TerrainMeshCreator.GetTerrainCornerPosition(terrainZoneBordersCorners[nextCornerIndex], normalInDist);
			TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[2] = cornerPosition;
			TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[3] = cornerPosition + Vector3.up * height;
			TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[0] = nextCornerPosition + Vector3.up * height;
			TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[1] = nextCornerPosition;
			for (int j = 0; j < 4; j++)
			{
				TerrainMeshCreator.Vertices.Add(TerrainMeshCreator.VERTICES_TERRAINZONE_BORDER0[j]);
				TerrainMeshCreator.Normals.Add(TerrainZone.NORMALS[j]);
				TerrainMeshCreator.UVs.Add(TerrainZone.UVS[j]);
			}
			for (int k = 0; k < 6; k++)
			{
				TerrainMeshCreator.Indices.Add(TerrainZone.INDICES[k] + vertexCount);
			}
			vertexCount += 4;
		}
	}
}
