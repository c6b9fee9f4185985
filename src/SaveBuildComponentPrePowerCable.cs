/*
 * Serializable pre-build power cable record adding a direction and a cable type.
 */
using System;

[Serializable]
public class SaveBuildComponentPrePowerCable : SaveBuildComponentPre
{
	public BuildingManager.DIRECTION_TYPE DirectionType;

	public BuildComponentPowerCable.TYPE Type;
}
