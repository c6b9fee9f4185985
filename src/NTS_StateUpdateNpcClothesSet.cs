using UnityEngine;

/// <summary>
/// A colonist's wanted hair and clothes look, sent from the look panel to every peer.
/// </summary>
public struct NTS_StateUpdateNpcClothesSet
{
    public int NTIdentityIDNpc;

    public int HairSetID;

    public Color32 HairSetColor;

    public NTS_NpcClothesSetInfo NTS_NpcClothesSetInfo;
}
