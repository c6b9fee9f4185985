/*
 * Connects hit colliders to a controller that wraps an arbitrary referenced object. Init stores
 * that object and registers this controller with each pre-hit listener in the list. The static
 * lookups resolve a collider to its listener's controller. IsHitBuildComponentPre also returns the
 * referenced object, but only when it is a BuildComponentPre.
 */
using System.Collections.Generic;
using UnityEngine;


public class BuildComponentStatusControllerPre : MonoBehaviour
{
	public object ReferencedObject;
	public bool IsDestroyed;

	[SerializeField] public List<StatusControllerPreHitListener> StatusControllerPreHitListeners = new List<StatusControllerPreHitListener>();


	public virtual void Init(object referencedObject)
	{
		ReferencedObject = referencedObject;
		foreach (StatusControllerPreHitListener statusControllerPreHitListener in StatusControllerPreHitListeners) {
			statusControllerPreHitListener.Init(this);
		}
	}

	public static BuildComponentPre IsHitBuildComponentPre(RaycastHit hit)
	{
		BuildComponentStatusControllerPre statusController = IsHitStatusController(hit);
		
		// The type test turns controllers that reference other objects into a null result instead
		// of a failed cast.
		if(statusController != null && statusController.ReferencedObject is BuildComponentPre) {
			return (BuildComponentPre)statusController.ReferencedObject;
		}
		
		return null;
	}

	public static BuildComponentStatusControllerPre IsHitStatusController(RaycastHit hit)
	{
		return IsHitStatusControllerComponent(hit.collider);
	}

	public static BuildComponentStatusControllerPre IsHitStatusController(Collider collider)
	{
		return IsHitStatusControllerComponent(collider);
	}

	public static BuildComponentStatusControllerPre IsHitStatusControllerComponent(Component component)
	{
		// Only the collider's own GameObject is searched; with no listener there, or a null
		// component, the result is null.
		if (component != null && component.GetComponent<StatusControllerPreHitListener>() != null) {
			return component.GetComponent<StatusControllerPreHitListener>().StatusControllerPre;
		}

		return null;
	}
}
