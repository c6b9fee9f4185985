/*
 * A combat controller for a build component with turret search turned off; it persists its target
 * as an NTIdentity ID, where -1 means no target.
 */
using UnityEngine;

public class BCCombatController : CombatController
{
	public StatusController StatusControllerTarget;
	public void Init(BuildComponent buildComponent)
	{
		// Passes the component's status controller and null for the other three arguments.
		base.Init(buildComponent.BuildComponentStatusController, null, null, null);
		this.CombatViewController.IsSearchTurrets = false;
	}
	public void Load(SaveBCCombatController save)
	{
		this.StatusControllerTarget = ((save.NTIdentidyIDTarget == -1) ? null : StatusController.GetStatusControllerOfNTIdentityID(save.NTIdentidyIDTarget));
	}
	public SaveBCCombatController Save()
	{
		return new SaveBCCombatController
		{
			NTIdentidyIDTarget = ((this.StatusControllerTarget == null) ? -1 : this.StatusControllerTarget.GetNTIdentity().ID)
		};
	}
	public void UpdateBCCombatController()
	{
		this.CombatViewController.Update();
	}
}
