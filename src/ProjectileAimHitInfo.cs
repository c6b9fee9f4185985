/*
 * Describes the aim line from a shooter's aim middle point to its target's aim middle point:
 * StartPosition, the unnormalized Direction, its Length and the target. The Create overloads
 * return null when either side has no status controller. DamageReductionCover and
 * PositionLastCoverPoint are not set here.
 */
using UnityEngine;

public partial class ProjectileAimHitInfo
{
	public float Length;

	public float DamageReductionCover;

	public Vector3 StartPosition;

	public Vector3 Direction;

	// Last cover hit point, so that a cover met twice along the same line is counted once.
	public Vector3 PositionLastCoverPoint;

	public object StatusControllerTarget;

	public static ProjectileAimHitInfo Create(BuildComponentTurret buildComponent)
	{
		return Create(buildComponent.BuildComponentStatusController, buildComponent.BCCombatController.StatusControllerTarget);
	}

	public static ProjectileAimHitInfo Create(Creature creature)
	{
		return Create(Creature.TryGetStatusControllerOfCreature(creature), Creature.TryGetCombatControllerOfCreature(creature).StatusControllerTarget);
	}

	public static ProjectileAimHitInfo Create(StatusController statusControllerMain, StatusController statusControllerTarget)
	{
		if (statusControllerMain == null || statusControllerTarget == null)
		{
			return null;
		}
		// Example: a shooter at (0,1,0) and a target at (3,1,4) give Direction (3,0,4) and Length
		// 5.
		Vector3 offset = statusControllerTarget.GetAimMiddlePosition() - statusControllerMain.GetAimMiddlePosition();
		float magnitude = offset.magnitude;
		return new ProjectileAimHitInfo
		{
			StartPosition = statusControllerMain.GetAimMiddlePosition(),
			Direction = offset,
			Length = magnitude,
			StatusControllerTarget = statusControllerTarget
		};
	}
}
