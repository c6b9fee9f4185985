/*
 * Snapshot of one particle system: its state, playback time and unsigned seed.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveTParticleSystem
{
	public TParticleSystem.STATE State;

	public float Time;

	public uint Seed;
}
