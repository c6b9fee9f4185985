/*
 * Lays out one row per production info by reusing pooled rows by index and creating new ones from
 * the prefab when the list grows. It then sizes its rect to the summed row heights plus yAdd.
 * IsFocused reports whether any pooled row has a focused input field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class UIItemProductionDictionaryPanelScript : MonoBehaviour {

	[SerializeField]
	public TextMeshProUGUI TextTitle;
	[SerializeField]
	private GameObject prefabUIEntry;
	[SerializeField]
	private RectTransform parentUIEntries;

	[SerializeField]
	private RectTransform rectTransformThis;

	[SerializeField]
	public List<UIItemProductionDictionaryEntryPanelScript> uiEntires = new List<UIItemProductionDictionaryEntryPanelScript>();

	[SerializeField]
	public float yAdd = 28;

	public float YSize;

	/// <summary>
	/// This is the info count from the previous ReInit. When it changes, all rows are hidden and
	/// only the used ones are reactivated, so surplus rows from a longer list disappear.
	/// </summary>
	private int lastCountBCs = 0;
	
	public void Init(){
		prefabUIEntry.gameObject.SetActive(false);
	}

	public void ReInit(List<AIItemProductionManager.AIItemProductionInfo> aiProductionInfos){
		bool ForceDeactiv = false;

		if (lastCountBCs != aiProductionInfos.Count){
			ForceDeactiv = true;
		}
		lastCountBCs = aiProductionInfos.Count;

		if (ForceDeactiv){
			foreach (UIItemProductionDictionaryEntryPanelScript u in uiEntires){
				u.gameObject.SetActive(false);
			}
		}
		
		YSize = 0;
		
		for (int i = 0 ; i < aiProductionInfos.Count ; i++){

			UIItemProductionDictionaryEntryPanelScript uiPDEPS = null;

			if (i < uiEntires.Count){
				uiPDEPS = uiEntires[i];
			} else {
				// The helper appends the new row to uiEntires, so index i lines up on later calls.
				uiPDEPS = UITools.CreateAndLinkPanelPrefab<UIItemProductionDictionaryEntryPanelScript> (prefabUIEntry, parentUIEntries, uiEntires);
				uiPDEPS.Init();
			}
			if (ForceDeactiv){
				uiPDEPS.gameObject.SetActive(true);
			}
			uiPDEPS.ReInit(aiProductionInfos[i]);

			// For example, three 40-high rows with yAdd 28 give 3×40+28 = 148.
			YSize += uiPDEPS.rectTransformThis.sizeDelta.y;
		}
		YSize += yAdd;
		rectTransformThis.sizeDelta = new Vector2(rectTransformThis.sizeDelta.x,YSize);
		// The rebuild forces the new height into the layout immediately instead of waiting for the
		// next layout pass.
		LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformThis);
	}

	/// <summary>
	/// This checks every pooled row, including inactive ones.
	/// </summary>
	public bool IsFocused(){
		foreach (UIItemProductionDictionaryEntryPanelScript u in uiEntires){
			if (u.inputFieldCount.isFocused || u.inputFieldCount2.isFocused){
				return true;
			}
		}
		return false;
	}
}
