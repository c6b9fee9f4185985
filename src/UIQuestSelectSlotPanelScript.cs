/*
 * One row in the quest selection list. ReInit sets title, difficulty text and color, status icon
 * and the multiplayer marker, then decides whether the row can be chosen. Quests that are active
 * or in multiplayer invite are disabled, and isWFSF disables any row. Left click on an enabled row
 * passes the quest to the main quest panel's selection and plays a click; hover and IsEnabled
 * decide the panel color.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class UIQuestSelectSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField] Image imageItem = null;
	[SerializeField] Image imagePanel = null;

		
	[SerializeField] TextMeshProUGUI textTitle = null;
	
	[SerializeField] RectTransform rectTransformInfos = null;

	[SerializeField] Image imageInactive = null;
	[SerializeField] Image imageMPInvite = null;
	[SerializeField] Image imageActive = null;

	[SerializeField] TextMeshProUGUI textDifficulty = null;
	[SerializeField] UIQuestDifficultyPanelScript uiQuestDifficultyPanelScript = null;

	[SerializeField] Image imageMPQuest = null;

	public AIQuestController AIQuestController = null;

	// ----------
		
	bool isPointerIn = false;
	public bool IsEnabled = true;

	public void ReInit(AIQuestController aiQuestController, bool isWFSF)
	{
		this.AIQuestController = aiQuestController;

		textTitle.text = LanguageManager.GetEntry(aiQuestController.TitleKey);

		// All three status icons are hidden first so exactly one ends up visible after the state
		// check.
		imageActive.gameObject.SetActive(false);
		imageMPInvite.gameObject.SetActive(false);
		imageInactive.gameObject.SetActive(false);

		// Enabled only for states other than ACTIVE and MP_INVITE; these two are already running
		// or pending.
		if (aiQuestController.State == AIQuestController.STATE.ACTIVE)
		{
			IsEnabled = false;
			imageActive.gameObject.SetActive(true);
		}
		else if (aiQuestController.State == AIQuestController.STATE.MP_INVITE)
		{
			IsEnabled = false;
			imageMPInvite.gameObject.SetActive(true);
		}
		else
		{
			IsEnabled = true;
			imageInactive.gameObject.SetActive(true);
		}

		imageMPQuest.gameObject.SetActive(aiQuestController.IsMPQuest());

		// Applied after the state check, so it overrides an enabled result but never enables a
		// row.
		if (isWFSF)
		{
			IsEnabled = false;
		}
		
		// The difficulty value is appended to the language key, and the same value picks the color
		// shared by text and difficulty panel.
		textDifficulty.text = LanguageManager.GetEntry("aiquests_difficulty_" + this.AIQuestController.Difficulty);
		textDifficulty.color = MainManager.Constants.COLOR_AIQUEST_DIFFICULTY(this.AIQuestController.Difficulty);
		uiQuestDifficultyPanelScript.ReInit(this.AIQuestController.Difficulty, MainManager.Constants.COLOR_AIQUEST_DIFFICULTY(this.AIQuestController.Difficulty));

		// Rebuilds the info area now so its size matches the new text and icons.
		LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformInfos);

		// Must follow the IsEnabled decision above, since the color depends on it.
		UpdateSelected();
	}

	void Update()
	{
		if (this.AIQuestController == null) {return;}
	}
	
	public void OnPointerClick(PointerEventData eventData)
	{
		// Disabled rows ignore clicks, so active, invited or isWFSF quests can't be selected.
		if (!IsEnabled)
		{
			return;
		}

		if (eventData.button == PointerEventData.InputButton.Left)
		{
			MainManager.UIManager.UIQuestMainPanelScript.ButtonActionSelectSlot(this.AIQuestController);

			AudioKeys.Play("aui_ui_click00");
		}
		else if (eventData.button == PointerEventData.InputButton.Right)
		{

		}
	}

	void UpdateSelected()
	{
		// Disabled uses the darker color regardless of hover; enabled adds the highlight factor
		// while the pointer is over it.
		if (!IsEnabled)
		{
			imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_20;
		}
		else
		{
			if (isPointerIn)
			{
				imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40 + MainManager.Constants.COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC;
			}
			else
			{
				imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
			}
		}
	}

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
}
