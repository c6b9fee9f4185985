/*
 * Data for one background-music entry; Index sets the order returned by GetTBgmInfosIndexSorted.
 */
using System;
using UnityEngine;

public class TBgmInfo
{
	public string Key;
	public string SFXKey;
	public string Title;
	public TAudioClip TAudioClip;
	public float FadeStart;
	public float FadeEnd;
	public float Volume = 1f;
	public int Index;
}
