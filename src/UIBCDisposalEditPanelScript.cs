/*
 * Shows an editable list of per-item disposal settings for one disposal build component. It reuses
 * a pool of slot panels and creates more from a prefab when the component has more items than
 * existing slots. ReInit shows the panel through the shift hider and rebuilds the slots, while
 * UpdateValues only refreshes slot contents and leaves visibility alone. ButtonActionClose and
 * SetNull hide the panel again, and Init should run first so the template prefab stays hidden.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIBCDisposalEditPanelScript : MonoBehaviour
{
	[SerializeField]
	private UIShiftHider uiShiftHider;


	[SerializeField]
	private GameObject prefabEditSlot;

	[SerializeField]
	private Transform parentEditSlots;

	[SerializeField]
	private List<UIBCDisposalEditSlotPanelScript> uiEditSlots = new List<UIBCDisposalEditSlotPanelScript>();	
	
    
    
    public void Init()
    {
		// Hides the template so that only panels created from it appear in the list.
		prefabEditSlot.gameObject.SetActive(false);
    }

    public void ReInit(BuildComponentDisposal buildComponent)
    {
		uiShiftHider.SetActive(true);
		ReInitSlots(buildComponent);
	}

	private void ReInitSlots(BuildComponentDisposal buildComponent)
	{
		// Every pooled slot is hidden first, so slots left over from a component with more items
		// do not stay visible.
		foreach (UIBCDisposalEditSlotPanelScript u in uiEditSlots)
		{
			u.gameObject.SetActive(false);
		}

		for (int i = 0; i < buildComponent.DisposalItemInfos.Count; i++)
		{
			// Reuses slot i if the pool has one; otherwise a new panel is created under
			// parentEditSlots, with the pool list passed to the helper.
			var u = i < uiEditSlots.Count ? uiEditSlots[i] : UITools.CreateAndLinkPanelPrefab<UIBCDisposalEditSlotPanelScript>(prefabEditSlot, parentEditSlots, uiEditSlots );
			u.gameObject.SetActive(true);
			u.ReInit(buildComponent, buildComponent.DisposalItemInfos[i]);
			
		}
	}

	public void UpdateValues(BuildComponentDisposal buildComponent)
    {
		for (int i = 0; i < buildComponent.DisposalItemInfos.Count; i++)
		{
			// Unlike ReInitSlots, this neither hides extra slots nor activates slots; it only
			// rewrites their values.
			var u = i < uiEditSlots.Count ? uiEditSlots[i] : UITools.CreateAndLinkPanelPrefab<UIBCDisposalEditSlotPanelScript>(prefabEditSlot, parentEditSlots, uiEditSlots );
			u.ReInit(buildComponent, buildComponent.DisposalItemInfos[i]);
		}
	}
	
	public void ButtonActionClose()
    {
        SetNull();
		AudioKeys.Play("aui_ui_click00");
    }

	public void SetNull()
    {
        uiShiftHider.SetActive(false);
    }
}
