/*
 * Links an item model's colliders and renderers to its item container, so a raycast hit on the
 * model resolves to that container. It also lets the model be hidden or switched between two pairs
 * of normal and burned materials.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemHitListener : MonoBehaviour
{
	[SerializeField]
	public ItemContainer LinkedItemContainer;

	[SerializeField]
	public List<Collider> Colliders;

	[SerializeField]
	public List<MeshRenderer> MeshRenderers;

	[SerializeField]
	public Material MaterialN;

	[SerializeField]
	public Material MaterialB;

	[SerializeField]
	public Material MaterialN2;

	[SerializeField]
	public Material MaterialB2;

	public bool IsCombatObject;

	/// <summary>
	/// Only the hit collider's own GameObject is searched; it returns null when no listener is
	/// there.
	/// </summary>
	public static ItemContainer IsHitItemContainer(RaycastHit hit)
	{
		if (hit.collider.GetComponent<ItemHitListener>() != null)
		{
			return hit.collider.GetComponent<ItemHitListener>().LinkedItemContainer;
		}
		return null;
	}

	public void SetVisible(bool isVisible)
	{
		foreach (Collider itemCollider in Colliders)
		{
			if (itemCollider != null)
			{
				// Hidden colliders move to the transparent build layer; visible ones go to the
				// combat items layer when IsCombatObject is set, otherwise to the items layer.
				itemCollider.gameObject.layer = ((!isVisible) ? Settings.LAYER_BUILDCOMPONENT_TRANSPARENT : ((!IsCombatObject) ? Settings.LAYER_ITEMS : Settings.LAYER_ITEMS_COMBAT));
			}
			else
			{
				Log.Writeln(Log.WARN, "Unassigned Collider IHL | " + base.name);
			}
		}
		foreach (MeshRenderer meshRenderer in MeshRenderers)
		{
			if (meshRenderer != null)
			{
				meshRenderer.enabled = isVisible;
			}
			else
			{
				Log.Writeln(Log.WARN, "Unassigned MeshRenderer IHL | " + base.name);
			}
		}
	}

	/// <summary>
	/// Acts only when both first-pair materials are assigned, and only on renderers whose shared
	/// material is currently MaterialB. Other renderers keep their material. The "2" variants do
	/// the same with the second pair.
	/// </summary>
	public void SetMaterialNormal(Material materialN)
	{
		if (!(MaterialN == null) && !(MaterialB == null))
		{
			foreach (MeshRenderer meshRenderer in MeshRenderers)
			{
				if (meshRenderer != null && meshRenderer.sharedMaterial == MaterialB)
				{
					meshRenderer.sharedMaterial = materialN;
				}
			}
		}
	}

	public void SetMaterialNormal2(Material materialN)
	{
		if (!(MaterialN2 == null) && !(MaterialB2 == null))
		{
			foreach (MeshRenderer meshRenderer in MeshRenderers)
			{
				if (meshRenderer != null && meshRenderer.sharedMaterial == MaterialB2)
				{
					meshRenderer.sharedMaterial = materialN;
				}
			}
		}
	}

	/// <summary>
	/// The reverse swap: only renderers currently on MaterialN receive the given burned material.
	/// </summary>
	public void SetMaterialBurned(Material materialB)
	{
		if (!(MaterialN == null) && !(MaterialB == null))
		{
			foreach (MeshRenderer meshRenderer in MeshRenderers)
			{
				if (meshRenderer != null && meshRenderer.sharedMaterial == MaterialN)
				{
					meshRenderer.sharedMaterial = materialB;
				}
			}
		}
	}

	public void SetMaterialBurned2(Material materialB)
	{
		if (!(MaterialN2 == null) && !(MaterialB2 == null))
		{
			foreach (MeshRenderer meshRenderer in MeshRenderers)
			{
				if (meshRenderer != null && meshRenderer.sharedMaterial == MaterialN2)
				{
					meshRenderer.sharedMaterial = materialB;
				}
			}
		}
	}
}
