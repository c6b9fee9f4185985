/*
 * Shows one share type as a row of up to three checkboxes. Each box pairs this AI player's wish to
 * share with one other player against that player's wish to share back. ReInit fills in the row's
 * flags, colors and title, and each ButtonActionN sends its box position and the row's share type
 * to the coop panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class UIMainNTCoopSlotPanelScript : MonoBehaviour {
	[SerializeField] public NTCoop.SHARE_TYPE ShareType;
	[SerializeField] public UIButtonCheckMark uibutton0;
	[SerializeField] public UIButtonCheckMark uibutton1;
	[SerializeField] public UIButtonCheckMark uibutton2;
	[SerializeField] private Image imageOther0;
	[SerializeField] private Image imageOther1;
	[SerializeField] private Image imageOther2;
	[SerializeField] private TextMeshProUGUI textTitle;

	private List<int> AIPlayerIDs = new List<int>();

	public void ReInit(int aiPlayerIDThis, NTCoop.SHARE_TYPE shareType, NTCoop.ShareTypeSetting sts, List<int> aiPlayerIDIndices) 
	{
		// Visibility follows the number of entries in sts.Values, not the number of indices passed
		// in. With 2 values, buttons 0 and 1 show and button 2 is hidden.
		uibutton0.gameObject.SetActive(sts.Values.Count >= 1);
		uibutton1.gameObject.SetActive(sts.Values.Count >= 2);
		uibutton2.gameObject.SetActive(sts.Values.Count >= 3);

		this.ShareType = shareType;
		// The other-player marks start hidden. Only the slots filled below can turn them back on.
		this.imageOther0.enabled = false;
		this.imageOther1.enabled = false;
		this.imageOther2.enabled = false;


		// want0 is this player's own flag for the other player, taken from sts at that player's
		// index. hasWant0 is the reverse: the other player's setting for the same share type, read
		// at aiPlayerIDThis.
		if(aiPlayerIDIndices.Count >= 1)
		{
			NTCoop.AIPlayerCoopSetting aipcs0 = NTCoop.AIPlayerCoopSettings[aiPlayerIDIndices[0]];
			bool want0 = sts.Values[aiPlayerIDIndices[0]];
			bool hasWant0 = aipcs0.ShareTypeSettings[this.ShareType].Values[aiPlayerIDThis];

			this.uibutton0.SetOn(want0);
			this.imageOther0.enabled = hasWant0;
			// Both sides agreeing gives the normal color on both marks. A one-sided wish gives the
			// want color only on the side that asked. If neither side wants it, the button is off
			// and the other mark stays hidden.
			if(want0 && hasWant0)
			{
				this.uibutton0.SetMarkColor(MainManager.Constants.COLOR_CHECKMARK_NORMAL);
				this.imageOther0.color = MainManager.Constants.COLOR_CHECKMARK_NORMAL;
			}
			else if(want0)
			{
				this.uibutton0.SetMarkColor(MainManager.Constants.COLOR_CHECKMARK_WANT);
			}
			else if(hasWant0)
			{
				this.imageOther0.color = MainManager.Constants.COLOR_CHECKMARK_WANT;
			}
		}

		// Same rules as the first slot, for the second listed player.
		if(aiPlayerIDIndices.Count >= 2)
		{
			NTCoop.AIPlayerCoopSetting aipcs1 = NTCoop.AIPlayerCoopSettings[aiPlayerIDIndices[1]];
			bool want1 = sts.Values[aiPlayerIDIndices[1]];
			bool hasWant1 = aipcs1.ShareTypeSettings[this.ShareType].Values[aiPlayerIDThis];

			this.uibutton1.SetOn(want1);
			this.imageOther1.enabled = hasWant1;
			if(want1 && hasWant1)
			{
				this.uibutton1.SetMarkColor(MainManager.Constants.COLOR_CHECKMARK_NORMAL);
				this.imageOther1.color = MainManager.Constants.COLOR_CHECKMARK_NORMAL;
			}
			else if(want1)
			{
				this.uibutton1.SetMarkColor(MainManager.Constants.COLOR_CHECKMARK_WANT);
			}
			else if(hasWant1)
			{
				this.imageOther1.color = MainManager.Constants.COLOR_CHECKMARK_WANT;
			}
		}

		// Same rules as the first slot, for the third listed player.
		if(aiPlayerIDIndices.Count >= 3)
		{
			NTCoop.AIPlayerCoopSetting aipcs2 = NTCoop.AIPlayerCoopSettings[aiPlayerIDIndices[2]];
			bool want2 = sts.Values[aiPlayerIDIndices[2]];
			bool hasWant2 = aipcs2.ShareTypeSettings[this.ShareType].Values[aiPlayerIDThis];

			this.uibutton2.SetOn(want2);
			this.imageOther2.enabled = hasWant2;
			if(want2 && hasWant2)
			{
				this.uibutton2.SetMarkColor(MainManager.Constants.COLOR_CHECKMARK_NORMAL);
				this.imageOther2.color = MainManager.Constants.COLOR_CHECKMARK_NORMAL;
			}
			else if(want2)
			{
				this.uibutton2.SetMarkColor(MainManager.Constants.COLOR_CHECKMARK_WANT);
			}
			else if(hasWant2)
			{
				this.imageOther2.color = MainManager.Constants.COLOR_CHECKMARK_WANT;
			}
		}

		this.textTitle.text = NTCoop.GetNameOfShareType(shareType);
	}

	/// <summary>
	/// Passes the button position (0 here), not a player ID, together with this row's share type.
	/// </summary>
	public void ButtonAction0()
	{
		MainManager.UIManager.UIMainNTCoopPanelScript.ButtonActionCheckBox(this.ShareType, 0);
	}

	public void ButtonAction1()
	{
		MainManager.UIManager.UIMainNTCoopPanelScript.ButtonActionCheckBox(this.ShareType, 1);
	}

	public void ButtonAction2()
	{
		MainManager.UIManager.UIMainNTCoopPanelScript.ButtonActionCheckBox(this.ShareType, 2);
	}
}
