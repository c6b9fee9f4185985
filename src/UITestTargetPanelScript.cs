/*
 * Lets the owner of a test target pick a material and an impact type from two dropdowns, then
 * pushes the choice to the target, which sends a network message. Init fills the shared static
 * uiMats table with a "null" entry at index 0, followed by each material and its impact effect
 * keys, so dropdown indices equal table indices. ReInit reads the target back into both dropdowns.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITestTargetPanelScript : MonoBehaviour
{
	private class UIMat
	{
		public string Key;

		public List<string> SubKeys = new List<string>();
	}

	[SerializeField]
	private UIDropDownMenu uiDropDownMenu;

	[SerializeField]
	private UIDropDownMenu uiDropDownMenuType;

	/// <summary>
	/// Static, so every instance and GetMaterialIndex share one table; Init appends to it on each
	/// call.
	/// </summary>
	private static List<UIMat> uiMats = new List<UIMat>();

	public void Init()
	{
		UIMat nullMat = new UIMat
		{
			Key = "null",
			SubKeys = 
			{
				"null"
			}
		};
		uiMats.Add(nullMat);
		foreach (KeyValuePair<string, ImpactEffectsTMaterial> material in ImpactManager.ImpactEffectsTMaterial)
		{
			UIMat mat = new UIMat
			{
				Key = material.Key
			};
			foreach (KeyValuePair<string, ImpactEffect> impactEffect in material.Value.ImpactEffects)
			{
				mat.SubKeys.Add(impactEffect.Key);
			}
			uiMats.Add(mat);
		}
		List<string> materialKeys = new List<string>();
		foreach (UIMat uiMat in uiMats)
		{
			materialKeys.Add(uiMat.Key);
		}
		// This call does not fill the type menu; that happens in DropDownActionMaterial or ReInit.
		uiDropDownMenu.ReInit(0, DropDownActionMaterial, UIDropDownMenu.CreateList(materialKeys.ToArray()));
	}

	private void ReInitTypeMenu(int value)
	{
		List<string> list = new List<string>();
		foreach (string subKey in uiMats[value].SubKeys)
		{
			list.Add(subKey);
		}
		uiDropDownMenuType.ReInit(0, DropDownActionType, UIDropDownMenu.CreateList(list.ToArray()));
	}

	private void DropDownActionMaterial(int value)
	{
		if (!(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentTestTarget == null))
		{
			ReInitTypeMenu(value);
			// A material change resets the type to "default", because the old type key belongs to
			// the previous material's list.
			MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentTestTarget.ChangeMaterialType(uiMats[value].Key, value);
			MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentTestTarget.ChangeType("default");
			MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentTestTarget.SendNTMsgClient();
		}
	}

	private void DropDownActionType(int value)
	{
		if (!(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentTestTarget == null))
		{
			// The type list depends on the material, so the key is taken from the material
			// currently selected in the first dropdown.
			MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentTestTarget.ChangeType(uiMats[uiDropDownMenu.GetSelectedIndex()].SubKeys[value]);
			MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentTestTarget.SendNTMsgClient();
		}
	}

	public void ReInit()
	{
		if (!(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentTestTarget == null))
		{
			int materialIndex = GetMaterialIndex(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentTestTarget);
			int selectedIndex = 0;
			// Keeps the last matching type; if none matches, index 0 is selected.
			for (int i = 0; i < uiMats[materialIndex].SubKeys.Count; i++)
			{
				if (uiMats[materialIndex].SubKeys[i] == MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentTestTarget.Type)
				{
					selectedIndex = i;
				}
			}
			uiDropDownMenu.SetSelectedOnIndex(materialIndex);
			ReInitTypeMenu(materialIndex);
			uiDropDownMenuType.SetSelectedOnIndex(selectedIndex);
			// Both menus are editable only when IsWFSV is false and the local player is the main
			// owner.
			uiDropDownMenu.SetEnabled(!MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentTestTarget.IsWFSV() && MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentTestTarget.NTIdentity.IsMainOwner());
			uiDropDownMenuType.SetEnabled(!MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentTestTarget.IsWFSV() && MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentTestTarget.NTIdentity.IsMainOwner());
		}
	}

	/// <summary>
	/// Returns the last uiMats index whose key equals the target's MaterialType, or 0 (the "null"
	/// entry) when none match.
	/// </summary>
	public static int GetMaterialIndex(BuildComponentTestTarget b)
	{
		int result = 0;
		for (int i = 0; i < uiMats.Count; i++)
		{
			if (uiMats[i].Key == b.MaterialType)
			{
				result = i;
			}
		}
		return result;
	}
}
