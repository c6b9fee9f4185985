/*
 * Abstract serializable pre-build record adding one int deep-drilling terrain block.
 */
using System;

[Serializable]
public abstract class SaveBuildComponentPreDeepDrilling : SaveBuildComponentPreConsumer
{
	public int TerrainBlockDeepDrilling;
}
