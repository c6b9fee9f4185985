/*
 * Holds a texture and copies its width and height when ReInit is called.
 */
using UnityEngine;


public class TerrainTexColorMap
{
	public int Width;
	public int Height;

	public Texture2D Texture;



	public TerrainTexColorMap()
	{
	}
	public void ReInit(Texture2D texture2d)
	{
		Width=texture2d.width;
		Height=texture2d.height;
		Texture=texture2d;
	}
}
