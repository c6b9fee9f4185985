/*
 * One clickable row in a job selection list. ReInit fills it from a JobSelectInfo: it sets the
 * text, picks the valid or invalid icon and text colour, and sizes the row to fit its wrapped
 * text. Pointer enter and exit turn a hover highlight on and off. A click on a valid row passes
 * this slot and its Index back to the job select panel, which it reaches through MainManager.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UINpcActionJobSelectSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField]
	private RectTransform rectTransform;

	[SerializeField]
	private Image imageIcon;

	[SerializeField]
	private Image imageThis;

	[SerializeField]
	private TextMeshProUGUI textJob;

	[SerializeField]
	private RectTransform rectTransformTextBack;

	[SerializeField]
	private Image imageTextBack;

	public JobSelectInfo JobSelectInfo;

	public int Index;

	private bool isValid;

	protected bool isPointerIn;

	/// <summary>
	/// A non-custom job takes its sprite from the shared job type info, looked up by
	/// NpcJobIconType. A custom job carries its own valid and invalid sprites.
	/// </summary>
	public void ReInit(JobSelectInfo jobSelectInfo, int index)
	{
		this.JobSelectInfo = jobSelectInfo;
		this.Index = index;
		this.textJob.text = jobSelectInfo.Msg;
		if (jobSelectInfo.IsValid)
		{
			this.textJob.color = Color.white;
			this.isValid = true;
			this.imageIcon.sprite = ((!jobSelectInfo.JobInfo.IsCustom) ? MainManager.NpcJobManager.GetJobTypeInfo(jobSelectInfo.JobInfo.NpcJobIconType).SpriteValid : jobSelectInfo.JobInfo.SpriteValid);
		}
		else
		{
			this.textJob.color = Color.grey;
			this.isValid = false;
			this.imageIcon.sprite = ((!jobSelectInfo.JobInfo.IsCustom) ? MainManager.NpcJobManager.GetJobTypeInfo(jobSelectInfo.JobInfo.NpcJobIconType).SpriteInvalid : jobSelectInfo.JobInfo.SpriteInvalid);
		}
		// The layout is rebuilt first so that the text background's height is current. The row is
		// that height plus 10, but never below 32: a text background of 18 gives 32, and one of 40
		// gives 50.
		LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformTextBack);
		this.rectTransform.sizeDelta = new Vector2(this.rectTransform.sizeDelta.x, Mathf.Clamp(this.rectTransformTextBack.sizeDelta.y + 10f, 32f, float.MaxValue));
	}

	public void UpdateSelected()
	{
		if (this.isPointerIn)
		{
			this.imageThis.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
		}
		else
		{
			this.imageThis.color = new Color(0f, 0f, 0f, 0f);
		}
	}

	/// <summary>
	/// Clearing the hover flag when the row is disabled means it does not show as highlighted when
	/// it is enabled again.
	/// </summary>
	private void OnDisable()
	{
		this.isPointerIn = false;
		this.UpdateSelected();
	}

	/// <summary>
	/// Clicks on invalid rows are ignored and play no sound.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData)
	{
		if (this.isValid)
		{
			MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.ButtonActionSelectJob(this, this.Index);
			AudioKeys.Play("aui_ingame_colonist_select_action");
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		this.isPointerIn = true;
		this.UpdateSelected();
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		this.isPointerIn = false;
		this.UpdateSelected();
	}
}
