/*
 * Extends the base status record with a plant fire record that is created with the object.
 */
using System;

[Serializable]
public class SaveTerrainPlantStatusController : SaveStatusController
{
	public SaveStatusPlantFireController SaveStatusPlantFireController = new SaveStatusPlantFireController();
}
