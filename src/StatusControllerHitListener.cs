/*
 * Marks a collider as belonging to the StatusController that Init points it back to.
 */
using UnityEngine;

public class StatusControllerHitListener : MonoBehaviour
{
	public StatusController StatusController;

	public void Init(StatusController statusController) {
		this.StatusController = statusController;
	}
}
