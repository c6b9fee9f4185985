/*
 * One looping ambient sound shared by every emitter with the same Key; Clear silences it and drops
 * those emitters.
 */
using System.Collections.Generic;

public class TSas
{
	public TAudioSource TAudioSource;
	public TAudioClip TAudioClip;
	public string Key;
	public List<BCMEffectAudioStatic> BCMs = new List<BCMEffectAudioStatic>();
	public float Volume;
	public void Clear()
	{
		TAudioSource.AudioSource.volume = 0f;
		this.BCMs.Clear();
	}
}
