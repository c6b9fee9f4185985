/*
 * Shows one ready indicator. ReInit keeps the background visible and shows the mark only when on,
 * while SetVisible toggles both together.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMainReadySlotPanelScript : MonoBehaviour {
	[SerializeField]
	public Image ImageBackGound;
	[SerializeField]
	public Image ImageMark;

	public void ReInit(bool isOn)
	{
		this.ImageBackGound.enabled = true;
		this.ImageMark.enabled = isOn;
	}
	
	public void SetVisible(bool isVisible)
	{
		this.ImageBackGound.enabled = isVisible;
		this.ImageMark.enabled = isVisible;
	}
}
