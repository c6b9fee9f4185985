/*
 * Serializable bed record adding only the bed type to SaveBuildComponent.
 */
using System;

[Serializable]
public class SaveBuildComponentBed : SaveBuildComponent
{
	public BuildComponentBed.BED_TYPE Type;
}
