/*
 * Shows or hides the listed renderers; when the always-invisible flag is set, each one is switched
 * off regardless.
 */
using System.Collections.Generic;
using UnityEngine;

public class CToolController : MonoBehaviour
{
	[SerializeField] bool IsAlwaysInvisible;
	[SerializeField] List<Renderer> renderes = new List<Renderer>();

	public virtual void SetVisible(bool isVisible)
	{
		foreach (Renderer r in this.renderes)
		{
			r.enabled = this.IsAlwaysInvisible ? false : isVisible;
		}
	}
}
