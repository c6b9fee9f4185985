/*
 * Shows a faction banner beside the faction's name and sets its own width to the name text's width
 * plus offSetX. The text layout is rebuilt first so that its width is current when read, then this
 * panel is rebuilt. Example: a name 120 wide with offSetX 30 gives a width of 150.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIFactionBannerRNPanelScript : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI textTitle;

	[SerializeField]
	private RectTransform rectTransformText;

	[SerializeField]
	private RectTransform rectTransformThis;

	[SerializeField]
	private UIFactionBannerPanelScript uiFactionBanner;

	[SerializeField]
	private float offSetX = 30f;

    public UIFactionBannerRNPanelScript()
    {
    }

    public void ReInit(AIFactionController aiFactionController, int aiPlayerIDFrom)
	{
		this.uiFactionBanner.ReInit(aiFactionController, aiPlayerIDFrom);
		this.textTitle.text = aiFactionController.GetName();
		LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformText);
		this.rectTransformThis.sizeDelta = new Vector2(this.rectTransformText.sizeDelta.x + this.offSetX, this.rectTransformThis.sizeDelta.y);
		LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformThis);
	}
}
