/*
 * Extra mesh parts of a piece of equipment: they take its per-instance material when initialised
 * from it, unless it has none, and are shown or hidden with it.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipmentSpecial : MonoBehaviour
{

	[SerializeField] List<MeshRenderer> meshRenderers = new List<MeshRenderer>();

	public void InitFromEquipmentBase(EquipmentBase equipmentBase)
	{
		if (equipmentBase.MaterialEquipment != null)
		{
			foreach (MeshRenderer m in this.meshRenderers) { m.sharedMaterial = equipmentBase.MaterialEquipment; }
		}
	}

	public void SetVisible(bool isVisible)
	{
		foreach (MeshRenderer m in this.meshRenderers)
		{
			m.enabled = isVisible;
		}
	}
}
