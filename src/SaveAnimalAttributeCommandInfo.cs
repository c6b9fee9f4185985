/*
 * Pairs a trust action type with the expiry timer saved for that command.
 */
using System;

[Serializable]
public class SaveAnimalAttributeCommandInfo
{
	public AITameManager.TRUST_ACTION_TYPE TrustActionType;
	public SaveNTTimerExpire NTTimerEnds = new SaveNTTimerExpire();
}
