/*
 * Carries the three Color32 values of an animal color set; ConvertFrom and ConvertTo copy them
 * field for field to and from AnimalColorSetInitInfo.
 */
using UnityEngine;

public struct NTS_AnimalColorSetInfo
{
	public Color32 ColorR;
	public Color32 ColorG;
	public Color32 ColorB;

	public static NTS_AnimalColorSetInfo ConvertFrom(AnimalColorSetInitInfo info)
	{
		return new NTS_AnimalColorSetInfo() { ColorR = info.ColorR, ColorG = info.ColorG, ColorB = info.ColorB };
	}

	public static AnimalColorSetInitInfo ConvertTo(NTS_AnimalColorSetInfo nts)
	{
		return new AnimalColorSetInitInfo() { ColorR = nts.ColorR, ColorG = nts.ColorG, ColorB = nts.ColorB };
	}
}
