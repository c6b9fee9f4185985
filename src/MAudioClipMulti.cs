/*
 * Serializable MAudioClip variant that carries several Unity audio clips.
 */
using System;
using UnityEngine;

[Serializable]
public class MAudioClipMulti : MAudioClip
{
	[SerializeField]
	public AudioClip[] AudioClips;
}
