using System;
using UnityEngine;

/// <summary>
/// Identity ids of the item container, build component and creature tied to a move (a struct: MoveController fills a default(SaveMoveItemInfo)).
/// </summary>
[Serializable]
public struct SaveMoveItemInfo
{
	public Vector3 ItemContainerRotation;
	public int NTItentityIdItemContainer;
	public int NTItentityIdBuildComponent;
	public int NTItentityIdCreature;
}
