/*
 * Extends the base status record with a tree fire record that is created with the object.
 */
using System;

[Serializable]
public class SaveTerrainTreeStatusController : SaveStatusController
{
	public SaveStatusTreeFireController SaveStatusTreeFireController = new SaveStatusTreeFireController();
}
