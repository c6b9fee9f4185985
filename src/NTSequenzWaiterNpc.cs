/*
 * Serializable controller reference paired with a general wait id and an NPC wait id.
 */
using System;

[Serializable]
public struct NTSequenzWaiterNpc
{
	public NTSequenzedControllerNpc NTSequenzedControllerNpc;

	public int WaitIDGeneral;

	public int WaitIDNpc;
}
