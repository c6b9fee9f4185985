/*
 * Serializable interaction state: allied trade flag and current interact type.
 */
using System;

[Serializable]
public class SaveBuildComponentInteraction : SaveBuildComponent
{
	public bool IsAlliedAllowedTrade;

	public CreatureInteractController.INTERACT_TYPE CurrentInteractType;
}
