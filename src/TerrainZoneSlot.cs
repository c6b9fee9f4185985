/*
 * Value stored per terrain block in a zone: flags, section, distance.
 */
using UnityEngine;

public class TerrainZoneSlot
{
    public bool IsValid = true;
    public bool IsDestroyed = false;
    public int SectionID;
    public float TempDistance;
}
