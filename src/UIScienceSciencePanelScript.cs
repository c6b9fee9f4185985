/*
 * Shows the research state of the science building the local player has open: point progress for
 * its science type, and progress of the owner's current science field with its per-type point
 * requirements. Init must run first to build one hidden point panel per entry in
 * ItemDataBase.DataBaseSP. ReInit sets the static header and calls UpdateSciencePanel, which ends
 * by calling UpdateCurrentScienceField. Each update method reads the current building from the
 * player's build component controller and returns at once when there is none.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UIScienceSciencePanelScript : MonoBehaviour
{
    [SerializeField]
    private Image imageScienceType;

    [SerializeField]
    private TextMeshProUGUI textScienceType;

    [SerializeField]
    private Image imageProgressBar;

    [SerializeField]
    private TextMeshProUGUI textProgress;

    [SerializeField]
    private TextMeshProUGUI textProgressChanceOfFail;

    [SerializeField]
    private TextMeshProUGUI textProgressSpeedModifier;

    [SerializeField]
    private RectTransform rectTransformNpcsInfo;

    [SerializeField]
    private RectTransform rectTransformNpcsInfoContent;

    [SerializeField]
    private GameObject prefabNpcSlot;

    [SerializeField]
    private Transform npcSlotsContent;

    [SerializeField]
    private Image imageScienceFieldBack;

    [SerializeField]
    private Image imageScienceField;

    [SerializeField]
    private UILanguageText textTitleField;

    [SerializeField]
    private TextMeshProUGUI textProgressField;

    [SerializeField]
    private Image imageProgress;

    [SerializeField]
    private GameObject prefabScienceTypePointInfo;

    [SerializeField]
    private Transform parentScienceTypePointInfo;

    private List<UIScienceScienceNpcSlotPanelScript> uiScienceScienceNpcSlotPanelScripts = new List<UIScienceScienceNpcSlotPanelScript>();

    [SerializeField]
    private List<UITopSciencePointPanelScript> uiTopSciencePointPanelScript = new List<UITopSciencePointPanelScript>();

    private List<Npc> npcsResearching = new List<Npc>();

    public void Init()
	{
		foreach (KeyValuePair<int, ItemSP> item in ItemDataBase.DataBaseSP)
		{
			// The panel is created under parentScienceTypePointInfo and linked with the
			// uiTopSciencePointPanelScript list that UpdateCurrentScienceField walks. It starts
			// hidden so that only the types the current field needs appear.
			UITopSciencePointPanelScript uITopSciencePointPanelScript = UITools.CreateAndLinkPanelPrefab(prefabScienceTypePointInfo, parentScienceTypePointInfo, uiTopSciencePointPanelScript);
			uITopSciencePointPanelScript.gameObject.SetActive(value: false);
			uITopSciencePointPanelScript.Init(item.Value);
		}
	}

	public void ReInit()
	{
		if (!(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentScience == null))
		{
			BuildComponentScience currentBuildComponentScience = MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentScience;
			_ = MainManager.ScienceManager.GetCurrentSciencePointProgressInfo(currentBuildComponentScience.ScienceType, currentBuildComponentScience.NTIdentity.OwnerID);
			imageScienceType.sprite = currentBuildComponentScience.ScienceType.SpriteValid;
			((TMP_Text)textScienceType).text = currentBuildComponentScience.ScienceType.Title;
			((Graphic)imageProgressBar).color = ((currentBuildComponentScience.NTIdentity.IsMainOwner() == true) ? MainManager.Constants.COLOR_SCIENCE_ON : MainManager.Constants.COLOR_SCIENCE_OFF);
			UpdateSciencePanel();
			ReInitFromNpcChange();
		}
	}

	public void UpdateSciencePanel()
	{
		if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentScience == null)
		{
			return;
		}
		BuildComponentScience currentBuildComponentScience = MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentScience;
		// Lookup is keyed by the building's science type and owner ID; a null result means there
		// is no progress record, and dashes are shown.
		SciencePointProgressInfo currentSciencePointProgressInfo = MainManager.ScienceManager.GetCurrentSciencePointProgressInfo(currentBuildComponentScience.ScienceType, currentBuildComponentScience.NTIdentity.OwnerID);
		// With a record, progress and fail chance are cut down by the int cast (0.999 shows 99%),
		// while the speed modifier below is rounded (1.25 shows 125%).
		if (currentSciencePointProgressInfo != null)
		{
			((TMP_Text)textProgress).text = (int)(currentSciencePointProgressInfo.GetCurrentProgressValue01() * 100f) + "%";
			((TMP_Text)textProgressChanceOfFail).text = (int)(currentSciencePointProgressInfo.GetCOFValue() * 100f) + "%";
			float speedModifier = currentSciencePointProgressInfo.GetSpeedModifier();
			((TMP_Text)textProgressSpeedModifier).text = Mathf.RoundToInt(100f * speedModifier) + "%";
			// The fill uses the raw 0..1 value, so it can sit slightly ahead of the truncated
			// percentage.
			imageProgressBar.fillAmount = currentSciencePointProgressInfo.GetCurrentProgressValue01();
		}
		else
		{
			((TMP_Text)textProgress).text = "-";
			((TMP_Text)textProgressChanceOfFail).text = "-";
			((TMP_Text)textProgressSpeedModifier).text = "-";
			imageProgressBar.fillAmount = 0f;
		}
		// Runs whether or not a point record exists, so the field section is refreshed in both
		// cases.
		UpdateCurrentScienceField();
	}

	public void UpdateCurrentScienceField()
	{
		if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentScience == null)
		{
			return;
		}
		// Field progress is keyed only by owner ID, not by science type, so every science building
		// of one owner shows the same field here.
		ScienceFieldProgressInfo currentScienceFieldProgressInfo = MainManager.ScienceManager.GetCurrentScienceFieldProgressInfo(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentScience.NTIdentity.OwnerID);
		// All point panels are hidden first; the loop at the end shows again only those the field
		// requires.
		foreach (UITopSciencePointPanelScript item in uiTopSciencePointPanelScript)
		{
			((Component)item).gameObject.SetActive(value: false);
		}
		// With no field selected, a placeholder title and empty progress are shown and all point
		// panels stay hidden.
		if (currentScienceFieldProgressInfo == null)
		{
			((Behaviour)imageScienceField).enabled = false;
			textTitleField.SetKey("ui_technology_no_technology_selected_title");
			((TMP_Text)textProgressField).text = "-";
			imageProgress.fillAmount = 0f;
			((Graphic)imageScienceFieldBack).color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
			return;
		}
		((Graphic)imageScienceFieldBack).color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
		textTitleField.SetText(currentScienceFieldProgressInfo.ItemSF.Title);
		((Behaviour)imageScienceField).enabled = true;
		imageScienceField.sprite = currentScienceFieldProgressInfo.ItemSF.SpriteValid;
		((TMP_Text)textProgressField).text = (int)Mathf.Round(currentScienceFieldProgressInfo.GetProgressFactor() * 100f) + "%";
		// Unlike the point percentages, the field percentage above is rounded, so 0.456 shows 46%;
		// the fill uses the same factor.
		imageProgress.fillAmount = currentScienceFieldProgressInfo.GetProgressFactor();
		// Each requirement is matched to panels by ScienceType and shown as current/max, so 3 of
		// 10 points reads "3/10"; a requirement with no matching panel is skipped.
		foreach (ScienceFieldProgressInfo.SciencePointUpdateInfo sciencePointUpdateInfo in currentScienceFieldProgressInfo.SciencePointUpdateInfos)
		{
			foreach (UITopSciencePointPanelScript pointPanel in uiTopSciencePointPanelScript)
			{
				if (sciencePointUpdateInfo.ScienceType == pointPanel.ScienceType)
				{
					((Component)pointPanel).gameObject.SetActive(value: true);
					pointPanel.SetText(string.Concat(sciencePointUpdateInfo.CurrentRequiredPoints, "/", sciencePointUpdateInfo.MaxRequiredPoints));
				}
			}
		}
	}

	public void ReInitFromNpcChange()
	{
	}
}
