/*
 * Moves a sprite's image across the network as width, height and one Color32 per pixel;
 * ConvertFrom flattens the texture, and ConvertTo builds a new texture and a sprite over it.
 */
using UnityEngine;

public struct NTS_Image
{
	public bool IsNull;
	public int Width;
	public int Height;
	public Color32[] Pixels;

	// The sprite's whole texture, pixel by pixel; a missing sprite travels as IsNull.
	public static NTS_Image ConvertFrom(Sprite sprite)
	{
		if (sprite == null || sprite.texture == null)
		{
			return new NTS_Image() { IsNull = true, Pixels = new Color32[0] };
		}
		Texture2D texture = sprite.texture;
		// GetPixels reads the whole texture, not only the sprite's rect, and needs the texture to
		// be readable.
		Color[] colors = texture.GetPixels();
		Color32[] pixels = new Color32[colors.Length];
		for (int i = 0; i < colors.Length; i++)
		{
			pixels[i] = colors[i];
		}
		return new NTS_Image() { IsNull = false, Width = texture.width, Height = texture.height, Pixels = pixels };
	}

	public static Sprite ConvertTo(NTS_Image nts)
	{
		if (nts.IsNull) return null;
		Color[] colors = new Color[nts.Pixels.Length];
		for (int i = 0; i < colors.Length; i++)
		{
			colors[i] = nts.Pixels[i];
		}
		// Pixels must hold Width times Height entries for SetPixels; the pivot is always the
		// center.
		Texture2D texture = new Texture2D(nts.Width, nts.Height);
		texture.SetPixels(colors);
		texture.Apply();
		return Sprite.Create(texture, new Rect(0, 0, nts.Width, nts.Height), new Vector2(0.5f, 0.5f));
	}
}
