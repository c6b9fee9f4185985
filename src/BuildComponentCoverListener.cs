/*
 * Holds the cover controller given by Init, so hit lookups can map a collider back to it.
 */
using UnityEngine;

public class BuildComponentCoverListener : MonoBehaviour
{
	[SerializeField] public BuildComponentCoverController BuildComponentCoverController;
	public void Init(BuildComponentCoverController b)
    {
		BuildComponentCoverController = b;
	}
}
