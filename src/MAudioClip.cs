/*
 * Serializable base for audio entries, defaulting to volume 1 and Range (10, 20).
 */
using System;
using UnityEngine;

[Serializable]
public abstract partial class MAudioClip
{
	[SerializeField]
	public float Volume;
	[SerializeField]
	public Vector2 Range;
	protected MAudioClip()
	{
		this.Volume = 1f;
		this.Range = new Vector2(10f, 20f);
	}
}
