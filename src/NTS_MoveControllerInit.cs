/*
 * Move controller init: terrain block as an int and current position.
 */
using UnityEngine;

public partial struct NTS_MoveControllerInit
{
	public int TerrainBlock;
	public Vector3 CurrentPosition;
}
