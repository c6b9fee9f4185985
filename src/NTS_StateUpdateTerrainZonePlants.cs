/*
 * Serializable toggle of seeding priority for one terrain zone identity.
 */
using System;

[Serializable]
public struct NTS_StateUpdateTerrainZonePlants
{
	public int NTItetityIDTerrainZone;

	public bool IsPriorizeSeeding;
}
