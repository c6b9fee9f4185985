/*
 * Links a build component's cover pieces back to one controller. Init stores the component and its
 * cover info, then hands this controller to every listener in the serialized list. The static
 * lookups take a hit collider, find a listener on it and return that listener's controller, or
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentCoverController : MonoBehaviour
{
	[SerializeField] public BuildComponent BuildComponent;
	[SerializeField] public List<BuildComponentCoverListener> BuildComponentCoverListeners;


	[SerializeField] public List<MeshCollider> MeshColliders;
	[SerializeField] public PSIBuildComponentCoverInfo PSIBuildComponentCoverInfo;

	public void Init(BuildComponent b, PSIBuildComponentCoverInfo psi)
    {
		BuildComponent = b;
		PSIBuildComponentCoverInfo = psi;
		foreach (BuildComponentCoverListener c in BuildComponentCoverListeners) {
			c.Init(this);
		}
    }

	public static BuildComponentCoverController IsHitCoverController(RaycastHit hit)
	{
		return IsHitStatusControllerComponent(hit.collider);
	}

	public static BuildComponentCoverController IsHitCoverController(Collider collider)
	{
		return IsHitStatusControllerComponent(collider);
	}

	public static BuildComponentCoverController IsHitStatusControllerComponent(Component component)
	{
		// GetComponent searches only the collider's own GameObject, so a listener on a parent
		// object is not found.
		if (component != null && component.GetComponent<BuildComponentCoverListener>() != null) {
			return component.GetComponent<BuildComponentCoverListener>().BuildComponentCoverController;
		}

		return null;
	}

    public void ResetTransparency()
    {
		foreach (BuildComponentCoverListener c in BuildComponentCoverListeners) {
			// Every listener object is moved to the battlements layer, whatever layer it was on
			// before.
			c.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_BATTLEMENTS;
		}
    }
}
