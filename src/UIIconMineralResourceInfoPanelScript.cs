/*
 * Shows a terrain mineral deposit's sprite, title and visible amount in a panel that follows a
 * world point and is shown or hidden through its canvas alpha. ReInit rewrites the text and
 * resizes the panel only when the visible amount differs from the last one drawn.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIIconMineralResourceInfoPanelScript : MonoBehaviour
{
	// World point the icon follows on screen.
	public Vector3 LinkedPosition;

	[SerializeField]
	public CanvasGroup CanvasGroup;

	[SerializeField]
	public RectTransform RectTransform;

	[SerializeField]
	private Image imageResource;

	[SerializeField]
	private TextMeshProUGUI textResourceTitle;

	public bool IsOn;

	[SerializeField]
	private RectTransform rectTransformText;

	[SerializeField]
	private RectTransform rectTransformPanel;

	[SerializeField]
	private float xAdd = 60f;

	/// <summary>
	/// Starts at -1, so the first ReInit writes the text for any amount other than -1.
	/// </summary>
	private int lastCount = -1;

	public void ReInit(TerrainMineralResourceSource terrainMineralResourceSource)
	{
		imageResource.sprite = terrainMineralResourceSource.ItemMineralResource.Sprite;
		if (lastCount != terrainMineralResourceSource.VisibleAmount)
		{
			lastCount = terrainMineralResourceSource.VisibleAmount;
			// An asterisk is appended when only part of the total is visible, e.g. 40 of 100 shows
			// "40*".
			bool isFullyVisible = terrainMineralResourceSource.TotalAmount == terrainMineralResourceSource.VisibleAmount;
			textResourceTitle.text = terrainMineralResourceSource.ItemMineralResource.Title + "\n" + terrainMineralResourceSource.VisibleAmount + (isFullyVisible ? string.Empty : "*");
			// The layout is rebuilt first so the text's width is current; the panel then gets that
			// width plus xAdd, e.g. 140 + 60 = 200.
			LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformText);
			rectTransformPanel.sizeDelta = new Vector2(rectTransformText.sizeDelta.x + xAdd, rectTransformPanel.sizeDelta.y);
		}
	}

	public void SetOn(bool isOn)
	{
		// Alpha is only written when the state actually changes.
		if (IsOn != isOn)
		{
			IsOn = isOn;
			CanvasGroup.alpha = ((!isOn) ? 0f : 1f);
		}
	}
}
