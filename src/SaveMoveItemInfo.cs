using System;

/// <summary>
/// Identity ids of the item container, build component and creature tied to a move.
/// </summary>
[Serializable]
public class SaveMoveItemInfo
{
	public int NTItentityIdItemContainer;
	public int NTItentityIdBuildComponent;
	public int NTItentityIdCreature;
}
