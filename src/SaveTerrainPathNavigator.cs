/*
 * Saves a path navigator's progress: state, path points, target terrain blocks, end rotation,
 * server start position and distance, visual position, and the path and visual indexes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public partial class SaveTerrainPathNavigator
{
	public TerrainPathNavigator.PROGRESSSTATE ProgressState;
	public List<SaveTerrainPathNavigatorPoint> SaveTerrainPathNavigatorPoint;
	public List<int> TerrainBlocksTarget;
	public Vector3 EndRotation;
	public float EndRotationY;
	public Vector3 StartPositionServer;
	public float StartDistServer;
	public Vector3 VisPosition;
	public int CurrentPathIndex;
	public int VisIndex;
	public int VisTargets;
	public int TargetPointsReachedBeforeUpdate;
	public int TerrainBlockLastAIPathTarget;

	/// <summary>
	/// The constructor builds both lists, so a new navigator starts with empty lists. Setting
	/// EndRotation to Vector3.zero matches the field's default.
	/// </summary>
	public SaveTerrainPathNavigator()
	{
		this.SaveTerrainPathNavigatorPoint = new List<SaveTerrainPathNavigatorPoint>();
		this.TerrainBlocksTarget = new List<int>();
		this.EndRotation = Vector3.zero;
	}
}
