/*
 * Acts as a clickable header row for a resource overview section: Init stores the section, and
 * each click calls its ButtonActionOpenClose. Pointer enter and exit record isPointerIn and call
 * UpdateSelected.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIResourceOverViewDictionarySectionHeadPanelScript : MonoBehaviour,IPointerClickHandler,IPointerEnterHandler,IPointerExitHandler {

	[SerializeField]
	TextMeshProUGUI textTitle;

	[SerializeField]
	public Image imagePanel;

	public UIResourceOverViewDictionarySectionPanelScript UIResourceOverViewDictionarySectionPanelScript;


	bool isPointerIn = false;
	public void Init(UIResourceOverViewDictionarySectionPanelScript u)
	{
		UIResourceOverViewDictionarySectionPanelScript = u;
	}

	/// <summary>
	/// Init must run before the first click, because the section field is used here without a null
	/// check.
	/// </summary>
	public virtual void OnPointerClick(PointerEventData eventData)
	{
		UIResourceOverViewDictionarySectionPanelScript.ButtonActionOpenClose();
	}



	private void UpdateSelected()
	{
	}

	#region pointer event
	public void OnPointerEnter(PointerEventData eventData)
	{
		isPointerIn = true;
		UpdateSelected();
	}
	public void OnPointerExit(PointerEventData eventData)
	{
		isPointerIn = false;
		UpdateSelected();
	}
	#endregion
}
