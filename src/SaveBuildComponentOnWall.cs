/*
 * Serializable wall-mounted record adding a picture key, "default" on creation.
 */
using System;

[Serializable]
public class SaveBuildComponentOnWall : SaveBuildComponent
{
	public string KeyPicture = "default";
}
