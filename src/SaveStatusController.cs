/*
 * Base status record for creatures, plants and trees: state, last-hit data, health and a destroyed
 * flag. Both last-hit ids start at -1.
 */
using System;

[Serializable]
public class SaveStatusController
{
	public StatusController.STATE State;
	public long TimeStampLastHit;
	public NpcAttributeManager.SKILL_TYPE SkillTypeLastHit;
	public float CurrentHealth;
	public int OwnerIDLastHit = -1;
	public int NTIdentityIDLastHit = -1;
	public bool IsDestroyed;
}
