/*
 * Holds press state with an upward plane through the origin; Clear resets only the flag and leaves
 * both terrain blocks unchanged.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PressPlaneController
{
	public PressPlaneController()
	{
		PlaneTerrainArea = new Plane(Vector3.up, Vector3.zero);
	}

	public Plane PlaneTerrainArea;

	public bool IsPressingValidJobFire1;

	public TerrainBlock TerrainBlockStart;

	public TerrainBlock TerrainBlockEnd;

	public void Clear()
	{
		IsPressingValidJobFire1 = false;
	}

}
