/*
 * Start screen panel showing an intro text and a paged list of update notes from the language
 * table. Init collects notes and dates, opens on the last note, marks it new if the stored last
 * update differs, builds the page, and may open the info popup for save file status. ReInitPage
 * rebuilds the intro, page title, note components, buttons and page counter; Next and Prev move
 * CurrentIndex within range and rebuild. Exit and continue hide the panel and save the init file.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIStartScreenMenu : MonoBehaviour
{
	[SerializeField] UIShiftHider uiShiftHider = null;
	
	[SerializeField] TextMeshProUGUI textMsgTitle = null;
	[SerializeField] RectTransform rectTransformScrollView = null;
	[SerializeField] RectTransform rectTransformMsgStart = null;

	[SerializeField] TextMeshProUGUI textMsgStart = null;
	[SerializeField] TextMeshProUGUI textMsgUpdates = null;
		
	[SerializeField] UIMainSelectButtonPanelScript uiButtonNext = null;
	[SerializeField] UIMainSelectButtonPanelScript uiButtonPrev = null;
	[SerializeField] TextMeshProUGUI textPage = null;

	[SerializeField] RectTransform rectTransformContent = null;
	[SerializeField] GameObject prefabTextComponent = null;
	[SerializeField] GameObject prefabListComponent = null;
	[SerializeField] GameObject prefabImageComponent = null;
	
	[SerializeField] UIStartScreenInfoMenu UIStartScreenInfoMenu = null;

	public int CurrentIndex = 0;
	/// <summary>
	/// Components created for the current note page; ClearPage destroys them before each rebuild.
	/// </summary>
	List<UIShowComponentBase> uiComponents = new List<UIShowComponentBase>();

	/// <summary>
	/// Parallel to Updates: entry i is the date for note i, with "unknown" when none exists.
	/// </summary>
	public List<string> UpdatesDates = new List<string>();
	public List<string> Updates = new List<string>();

	/// <summary>
	/// True when the last update key differs from Settings.LAST_UPDATE at Init; it adds the NEW tag
	/// on the last page.
	/// </summary>
	bool isUpdate = false;
	
	/// <summary>
	/// Total height shared by the intro text and the scroll view of notes.
	/// </summary>
	[SerializeField] float maxUpdateLength = 500f;

	public void Init()
	{
		textMsgTitle.text = LanguageManager.GetEntry(Settings.IS_DEMOMODE ? "start_info_title_demo" : "start_info_title");
		
		// Checks indices 0 to 49; missing indices are skipped, so gaps in the keys are allowed but
		// the list is compacted. For example keys 0, 1 and 3 give three notes at positions 0, 1,
		// 2.
		for (int i = 0; i < 50; i++)
		{
			string title = Settings.IS_DEMOMODE ? "start_demo_updates_list_" : "start_updates_list_";
			string date = Settings.IS_DEMOMODE ? "start_demo_updates_date_" : "start_updates_date_";

			string keyTitle = title + i;
			string keyDate = date + i;

			if (!LanguageManager.Entries.ContainsKey(keyTitle))
			{
				continue;
			}

			this.Updates.Add(LanguageManager.GetEntry(keyTitle));

			// A date is added for each note taken, so both lists always have the same count.
			if (LanguageManager.Entries.ContainsKey(keyDate))
			{
				this.UpdatesDates.Add(LanguageManager.GetEntry(keyDate));
			}
			else
			{
				this.UpdatesDates.Add("unknown");
			}
		}

		string key = LanguageManager.GetEntry(Settings.IS_DEMOMODE ? "start_demo_updates_last_date" : "start_updates_last_date");
		
		// Opens on the last collected note, the highest key index found.
		this.CurrentIndex = this.Updates.Count - 1;
		// Must be computed before LAST_UPDATE is overwritten below; in the other order it would
		// always be false.
		this.isUpdate = key != Settings.LAST_UPDATE;
		
		Settings.LAST_UPDATE = key;

		this.gameObject.SetActive(true);
		
		ReInitPage();
		
		InitInfoMenu();
	}
	
	/// <summary>
	/// Reloads only the title and intro text from the language table; the note pages are left as
	/// they are.
	/// </summary>
	public void ReInitFromRLF()
	{
		textMsgTitle.text = LanguageManager.GetEntry(Settings.IS_DEMOMODE ? "start_info_title_demo" : "start_info_title");

		textMsgStart.text = LanguageManager.ReplaceColors(
		LanguageManager.GetEntry(Settings.IS_DEMOMODE ? "start_info_desc_demo" : "start_info_desc"), true, MainManager.Constants.COLOR_KEY_TEXT, MainManager.Constants.COLOR_TEXT_GENERAL_VALIDD, MainManager.Constants.COLOR_TEXT_GENERAL_INVALID);
	}

	void InitInfoMenu()
	{
		// Hidden first so it stays hidden when no flag below applies.
		this.UIStartScreenInfoMenu.SetActive(false);

		// Flags are checked in order and only the first match shows a message; a newly created
		// save folder shows none.
		if (Settings.SAVE_IS_CREATED_NEW_FOLDER)
		{
			return;
		}

		if (Settings.SAVE_IS_CORRUPTED_INIT)
		{
			this.UIStartScreenInfoMenu.SetActive(true);

			string title = LanguageManager.GetEntry("start_info_title_default");
			// The message gets the current version string and the oldest allowed save version.
			string msg = LanguageManager.GetEntryAndReplaceValues("start_info_msg_corrupted_init", new string[] { Settings.GetVersionStr(), Settings.ConvertVersionNum(Settings.VERSION_SAVEFILES_ALLOWED) });

			this.UIStartScreenInfoMenu.Init(title, msg);

			return;
		}

		if (Settings.SAVE_IS_DELETEALL)
		{
			this.UIStartScreenInfoMenu.SetActive(true);

			string title = LanguageManager.GetEntry("start_info_title_default");
			string msg = LanguageManager.GetEntryAndReplaceValues("start_info_msg_savefiles_deleted", new string[] { Settings.GetVersionStr(), Settings.ConvertVersionNum(Settings.VERSION_SAVEFILES_ALLOWED) });

			this.UIStartScreenInfoMenu.Init(title, msg);

			return;
		}

		if (Settings.SAVE_IS_ALLOWED_UPDATE)
		{
			string title = LanguageManager.GetEntry("start_info_title_default");
			string msg = LanguageManager.GetEntryAndReplaceValues("start_info_msg_savefiles_update_allowed", new string[] { Settings.GetVersionStr(), Settings.ConvertVersionNum(Settings.VERSION_SAVEFILES_ALLOWED) });

			this.UIStartScreenInfoMenu.Init(title, msg);

			this.UIStartScreenInfoMenu.SetActive(true);

			return;
		}

		if (Settings.SAVE_IS_UPDATE_COMING)
		{
			string title = LanguageManager.GetEntry("start_info_title_default");
			// Only this message takes the next update value instead of version numbers.
			string msg = LanguageManager.GetEntryAndReplaceValues("start_info_msg_savefiles_update_coming", new string[] { Settings.SAVE_NEXT_UPDATE });

			this.UIStartScreenInfoMenu.Init(title, msg);
			this.UIStartScreenInfoMenu.SetActive(true);

			return;
		}
	}

	void ReInitPage()
	{
		// Removes the previous page's components before new ones are created for this note.
		ClearPage();

		textMsgStart.text = LanguageManager.ReplaceColors(LanguageManager.GetEntry(Settings.IS_DEMOMODE ? "start_info_desc_demo" : "start_info_desc"), true, MainManager.Constants.COLOR_KEY_TEXT, MainManager.Constants.COLOR_TEXT_GENERAL_VALIDD, MainManager.Constants.COLOR_TEXT_GENERAL_INVALID);
		
		// Forces layout so the intro height is current when the scroll view height is computed at
		// the end.
		LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformMsgStart);

		string title = "Updates (" + this.UpdatesDates[this.CurrentIndex] + ")";
		// The NEW tag and key color appear only on the last page; for example with 3 notes and
		// isUpdate true, page 3 reads "Updates (date) (NEW!):".
		if (this.CurrentIndex == this.Updates.Count - 1 && isUpdate)
		{
			textMsgUpdates.color = MainManager.Constants.COLOR_KEY_TEXT;
			title += " (NEW!):";
		}
		else
		{
			textMsgUpdates.color = MainManager.Constants.COLOR_TEXT_GENERAL;
			title += ":";
		}
		textMsgUpdates.text = "<b>" + title + "</b>";
		
		string origin = LanguageManager.ReplaceColors(this.Updates[this.CurrentIndex], true, MainManager.Constants.COLOR_KEY_TEXT);

		// Builds list components from the colored note text into the content area and records them
		// in uiComponents.
		UIShowComponentManager.TryCreateList(origin, this.uiComponents, rectTransformContent, prefabListComponent);

		// At index 2 of 3 notes Next is disabled, Prev enabled, and the counter reads "3/3".
		uiButtonNext.SetEnabled(CurrentIndex != Updates.Count - 1);
		uiButtonPrev.SetEnabled(CurrentIndex != 0);

		textPage.text = (CurrentIndex + 1) + "/" + Updates.Count;

		// The scroll view gets the height left after the intro; for example 500 − 120 = 380.
		rectTransformScrollView.sizeDelta = new Vector2(rectTransformScrollView.sizeDelta.x, this.maxUpdateLength - rectTransformMsgStart.sizeDelta.y);
	}

	void ClearPage()
	{
		foreach (UIShowComponentBase component in this.uiComponents)
		{
			// Destroys each component's GameObject; the list is cleared afterwards so it doesn't
			// keep destroyed entries.
			Destroy(component.gameObject);
		}
		this.uiComponents.Clear();
	}
	
	public void ButtonActionNext()
	{
		this.CurrentIndex++;
		// Clamps to the last page; with 3 notes, index 2 steps to 3 and is set back to 2.
		if (this.CurrentIndex >= Updates.Count - 1)
		{
			this.CurrentIndex = Updates.Count - 1;
		}

		ReInitPage();

		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionPrev()
	{
		this.CurrentIndex--;
		// Clamps to the first page, so Prev on page 1 only rebuilds the same page.
		if (this.CurrentIndex < 0)
		{
			this.CurrentIndex = 0;
		}

		ReInitPage();
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionExit()
	{
		// Exit and continue behave the same: hide through the hider, click sound, save the init
		// file.
		SetActive(false);
		AudioKeys.Play("aui_ui_click00");

		ItemLoader.SaveInitFile();
	}

	public void ButtonActionContinue()
	{
		SetActive(false);
		AudioKeys.Play("aui_ui_click00");

		ItemLoader.SaveInitFile();
	}

	/// <summary>
	/// Only the hider changes; the GameObject stays active.
	/// </summary>
	public void SetActive(bool isActive)
	{
		uiShiftHider.SetActive(isActive);
	}

	public void ReInit()
	{
		uiShiftHider.SetActive(true);
	}

	
	private class UpdateInfo
	{
		public int Index;
		public string Key;
	}
}
