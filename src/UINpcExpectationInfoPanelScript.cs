/*
 * A tooltip-style panel for one NPC expectation. ReInit shows it, writes the description, splits
 * the effect points text into lines with one pooled slot row per line, and sizes the panel from
 * the text height plus the list. SetNull hides it by alpha only, so the slots are kept for reuse.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UINpcExpectationInfoPanelScript : MonoBehaviour
{
	[SerializeField]
	public RectTransform RectTransform;

	[SerializeField]
	public CanvasGroup CanvasGroup;

	[SerializeField]
	public TextMeshProUGUI TextDescription;

	[SerializeField]
	public RectTransform RectTransformText;

	[SerializeField]
	private GameObject prefabPoints;

	[SerializeField]
	private RectTransform parentPoints;

	/// <summary>
	/// yOffSet pads below the text when there are no points. yOffSetWithList is added after a
	/// non-empty list, and listSpace separates rows.
	/// </summary>
	[SerializeField]
	private float yOffSet = 25f;

	[SerializeField]
	private float yOffSetWithList = 22f;

	[SerializeField]
	private float listSpace = 6f;

	public bool IsActive;

	private int lastCount;

	private List<UIItemInfoMsgSlotPanelScript> uiPoints = new List<UIItemInfoMsgSlotPanelScript>();

	public void ReInit(NpcExpectationInfoContainer n)
	{
		this.IsActive = true;
		this.CanvasGroup.alpha = 1f;
		string description = n.NpcExpectationInfo.Description;
		string pointsText = n.NpcExpectationInfo.EffectPoints;
		this.TextDescription.text = NpcExpectationManager.CreateNpcExpectionInfoDescription(n, null);
		// Rebuilt here so that the height of RectTransformText is current for the final sizing.
		LayoutRebuilder.ForceRebuildLayoutImmediate(this.RectTransformText);
		pointsText = NpcExpectationManager.CreateNpcExpectionInfoPoints(pointsText, n);
		string[] lines = new string[0];
		// A null or empty points text gives zero lines, which leaves every slot hidden.
		if (!string.IsNullOrEmpty(pointsText))
		{
			lines = pointsText.Split(new char[]
			{
				'\n'
			});
		}
		int lineCount = lines.Length;
		bool toggleSlots = true;
		this.lastCount = lineCount;
		if (toggleSlots)
		{
			// Every pooled slot is hidden first and only the first lineCount are shown again, so
			// leftovers from a longer earlier list disappear.
			foreach (UIItemInfoMsgSlotPanelScript slot in this.uiPoints)
			{
				slot.gameObject.SetActive(false);
			}
		}
		float pointsHeight = 0f;
		for (int i = 0; i < lineCount; i++)
		{
			// The pool grows on demand from the prefab, and slots are never destroyed.
			UIItemInfoMsgSlotPanelScript slot = (i < this.uiPoints.Count) ? this.uiPoints[i] : UITools.CreateAndLinkPanelPrefab<UIItemInfoMsgSlotPanelScript>(this.prefabPoints, this.parentPoints, this.uiPoints);
			if (toggleSlots)
			{
				slot.gameObject.SetActive(true);
			}
			slot.ReInit(null, lines[i]);
			LayoutRebuilder.ForceRebuildLayoutImmediate(slot.textMsg.rectTransform);
			float y = slot.textMsg.rectTransform.sizeDelta.y;
			slot.RectTransform.sizeDelta = new Vector2(slot.RectTransform.sizeDelta.x, y);
			pointsHeight += y;
			// Spacing goes only between rows: three rows of 20 give 3*20 + 2*6 = 72.
			if (i != lineCount - 1)
			{
				pointsHeight += this.listSpace;
			}
		}
		// For text 40 high, no points gives 40+25 = 65, and a 72-high list gives 40+72+22 = 134.
		float bottomOffset = (pointsHeight == 0f) ? this.yOffSet : (pointsHeight + this.yOffSetWithList);
		this.parentPoints.sizeDelta = new Vector2(this.parentPoints.sizeDelta.x, pointsHeight);
		this.RectTransform.sizeDelta = new Vector2(this.RectTransform.sizeDelta.x, this.RectTransformText.sizeDelta.y + bottomOffset);
		LayoutRebuilder.ForceRebuildLayoutImmediate(this.parentPoints);
	}

	public void SetNull()
	{
		this.IsActive = false;
		this.CanvasGroup.alpha = 0f;
	}
}
