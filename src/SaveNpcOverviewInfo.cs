/*
 * Sprite and colour ids for an NPC's marker, both starting at 0.
 */
using System;

[Serializable]
public class SaveNpcOverviewInfo
{
	public int MarkerSpriteID;
	public int MarkerColorID;
}
