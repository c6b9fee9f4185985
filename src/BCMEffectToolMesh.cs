/*
 * Shows or hides a list of tool renderers, which are enabled only when the component is visible
 * and the persisted tool flag is also set.
 */
using System.Collections.Generic;
using UnityEngine;

public class BCMEffectToolMesh : BCMEffectBase
{
	[SerializeField]
	private List<MeshRenderer> meshRendererTools;
	[SerializeField]
	private bool IsToolVisible = true;

	public void Load(SaveBCMEffectToolMesh save)
	{
		this.IsToolVisible = save.IsVisible;
		this.SetVisible(this.IsToolVisible);
	}

	public SaveBCMEffectToolMesh Save()
	{
		return new SaveBCMEffectToolMesh
		{
			IsVisible = this.IsToolVisible
		};
	}

	public override void SetVisible(bool isVisible)
	{
		foreach (MeshRenderer meshRenderer in this.meshRendererTools)
		{
			// Both flags must be true, so hiding either one hides every tool renderer.
			meshRenderer.enabled = (isVisible && this.IsToolVisible);
		}
	}

	public void SetToolVisible(bool isVisible, bool isBCVisible)
	{
		this.IsToolVisible = isVisible;
		// The flag is stored before reapplying, so the new value takes effect immediately.
		this.SetVisible(isBCVisible);
	}
}
