/*
 * Saves a fence door with no fields beyond SaveBuildComponentDoor.
 */
using System;

[Serializable]
public class SaveBuildComponentFenceDoor : SaveBuildComponentDoor
{

}
