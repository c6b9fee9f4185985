using UnityEngine;

/// <summary>
/// The three colours (R, G, B channels of the colour look slot) an animal is created with.
/// </summary>
public class AnimalColorSetInitInfo
{
	public Color32 ColorR;
	public Color32 ColorG;
	public Color32 ColorB;

	public SaveAnimalColorSetInitInfo Save()
	{
		SaveAnimalColorSetInitInfo save = new SaveAnimalColorSetInitInfo();
		save.ColorR = ColorR;
		save.ColorG = ColorG;
		save.ColorB = ColorB;
		return save;
	}

	public static AnimalColorSetInitInfo Load(SaveAnimalColorSetInitInfo save)
	{
		AnimalColorSetInitInfo info = new AnimalColorSetInitInfo();
		info.ColorR = save.ColorR;
		info.ColorG = save.ColorG;
		info.ColorB = save.ColorB;
		return info;
	}
}
