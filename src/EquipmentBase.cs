/*
 * Ties a piece of equipment to its owning Npc and its item. Init stores both, replaces the
 * serialized material with a per-instance copy shared by all the equipment's renderers, and
 * appends the item's attribute infos. The copy means later blood-effect texture and alpha changes
 * touch only this instance, and DestroyEquipmentBase releases it. Save and Load carry only the
 * armed and aiming flags. Visibility goes through the visibility holder and, when present, the
 * special part. The empty virtual methods are hooks that weapon subclasses override.
 */
using UnityEngine;

public partial class EquipmentBase : MonoBehaviour
{
	public virtual void Init(Npc npc, ItemEquipment itemEquipment)
	{
		this.Npc = npc;
		this.ItemEquipment = itemEquipment;
		if (this.MaterialEquipment != null)
		{
			this.MaterialEquipment = new Material(this.MaterialEquipment);
			// Clears the blood texture slot until TrySetBloodEffectTexture picks one.
			this.MaterialEquipment.SetTexture("_TexE0", MainManager.Constants.TEXTURE_EMPTY);

			foreach (MeshRenderer m in this.meshRenderers) { m.sharedMaterial = this.MaterialEquipment; }
			foreach (SkinnedMeshRenderer mSkin in this.skinnedMeshRenderers) { mSkin.sharedMaterial = this.MaterialEquipment; }
		}

		// Entries are appended and the list is not cleared first.
		foreach (NpcAttributeInfo nai in itemEquipment.PSIEquipment.NpcAttributeInfos) { this.NpcAttributeInfos.Add(nai); }
	}

	public virtual void InitSpecialEquipment(EquipmentSpecial equipmentSpecial)
	{
		// Call this after Init so the special part receives the per-instance material copy rather
		// than the serialized asset.
		this.equipmentSpecial = equipmentSpecial;
		if (equipmentSpecial != null) {
			equipmentSpecial.InitFromEquipmentBase(this); }
	}

	public void Load(SaveEquipmentBase save)
	{
		this.IsArmed = save.IsArmed;
		this.IsAiming = save.IsAiming;
	}

	public void Save(SaveEquipmentBase save)
	{
		save.IsArmed = this.IsArmed;
		save.IsAiming = this.IsAiming;
	}

	public virtual void ReInitAiming(bool isAiming, long timeStamp, int seed) { }

	public virtual void EquipAmmo(ItemUnitResource itemUnitBefore, ItemUnitResource itemUnitAfter, long timeStamp) { }

	public virtual void SetArmed(bool isArmed) { this.IsArmed = isArmed; }

	public virtual void SetAiming(bool isAiming) { this.IsAiming = isAiming;
		// Reads Npc, so Init must have run first.
		Npc.NpcAnimationController.SetModeWeaponAim00(isAiming);
	}

	public virtual void CalculateAngleToTarget(Vector3 myPosition, Vector3 targetPosition) { }

	public virtual void CalculateAngleToTarget(Vector3 myPosition, Vector3 targetPosition, Vector3 lookDirection) { }
	public virtual void SetAllSpeeds() { }

	public virtual void TrySetBloodEffectAlpha(float alpha)
	{
		if (MaterialEquipment == null) { return; }
		MaterialEquipment.SetFloat("_EffectAlpha", alpha);
	}

	public virtual void TrySetBloodEffectTexture(float loadValue)
	{
		if (MaterialEquipment == null) { return; }
		if (ItemEquipment.PSIEquipment.TexturesBloodEffects.Count == 0) { return; }
		// The load value picks a texture in proportion to the list length, clamped to valid
		// indices: with 4 textures, 0.5 gives index 2, 1.0 gives 4 clamped to 3, and -0.1
		// truncates to 0.
		int index = Mathf.Clamp((int)(loadValue * ItemEquipment.PSIEquipment.TexturesBloodEffects.Count), 0, ItemEquipment.PSIEquipment.TexturesBloodEffects.Count - 1);
		MaterialEquipment.SetTexture("_TexE0", ItemEquipment.PSIEquipment.TexturesBloodEffects[index]);
	}

	public virtual void DestroyEquipmentBase()
	{
		if (this.MaterialEquipment != null) {
			Destroy(this.MaterialEquipment);
		}
	}


	public virtual void SetVisible(bool isVisible)
	{
		EquipmentVisibilityInfo.SetVisible(isVisible);

		if (equipmentSpecial != null)
		{
			equipmentSpecial.SetVisible(isVisible);
		}
	}

	public virtual void AttributeChangeAction()
	{ }
}
