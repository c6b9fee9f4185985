/*
 * Saves the direction and type of a power cable beyond the shared base.
 */
using System;

[Serializable]
public class SaveBuildComponentPowerCable : SaveBuildComponent
{
    public BuildingManager.DIRECTION_TYPE DirectionType;
    public BuildComponentPowerCable.TYPE Type;
}
