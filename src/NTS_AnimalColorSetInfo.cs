using UnityEngine;

public struct NTS_AnimalColorSetInfo
{
	public Color32 ColorR;
	public Color32 ColorG;
	public Color32 ColorB;
}
