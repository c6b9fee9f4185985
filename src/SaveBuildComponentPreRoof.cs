/*
 * Serializable pre-build roof record adding tile type, height type and base flag.
 */
using System;

[Serializable]
public class SaveBuildComponentPreRoof : SaveBuildComponentPre
{
	public BuildRoofManager.ROOFTILETYPE RoofTileType;

	public BuildRoofManager.ROOFHEIGHTTYPE RoofHeightType;

	public bool IsBase;
}
