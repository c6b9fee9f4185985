using System;
using UnityEngine;

/// <summary>
/// The three colours of AnimalColorSetInitInfo, saved with each animal record.
/// </summary>
[Serializable]
public class SaveAnimalColorSetInitInfo
{
	public Color32 ColorR;
	public Color32 ColorG;
	public Color32 ColorB;
}
