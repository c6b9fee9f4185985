/*
 * Saves a wall with no fields beyond the shared base.
 */
using System;

[Serializable]
public class SaveBuildComponentWall : SaveBuildComponent
{

}
