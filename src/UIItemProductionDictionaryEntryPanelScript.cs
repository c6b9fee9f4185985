/*
 * Draws one row of the production dictionary: an item and the two count thresholds, MaxCount and
 * MaxCount2, of an AIItemProductionInfo. The row offers step buttons, text fields, an infinity
 * toggle and a production-mode button. Every user action sends its change through an
 * AIItemProductionManager client call, then redraws from the info object with ReInitValues
 * followed by ReInitLimitReached. The order matters: ReInitValues sets text and first-pass colors,
 * and ReInitLimitReached then overrides the field colors and status icon from the computed
 * production mode. Highlighting lerps the background between colors held by the parent production
 * panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

public class UIItemProductionDictionaryEntryPanelScript : MonoBehaviour {

	[SerializeField]
	public RectTransform rectTransformThis;

	[SerializeField]
	private Image imageBackGround;
	[SerializeField]
	private Image imageItem;

	[SerializeField]
	public TextMeshProUGUI textTitle;

	[SerializeField]
	public UIMainSelectButtonPanelScript uiButtonDown;
	[SerializeField]
	public UIMainSelectButtonPanelScript uiButtonDownMore;
	[SerializeField]
	public UIMainSelectButtonPanelScript uiButtonUp;
	[SerializeField]
	public UIMainSelectButtonPanelScript uiButtonUpMore;
	[SerializeField]
	public UIMainSelectButtonPanelScript uiButtonDown2;
	[SerializeField]
	public UIMainSelectButtonPanelScript uiButtonDownMore2;
	[SerializeField]
	public UIMainSelectButtonPanelScript uiButtonUp2;
	[SerializeField]
	public UIMainSelectButtonPanelScript uiButtonUpMore2;
	[SerializeField]
	public UIMainSelectButtonPanelScript uiButtonInfinity;
	[SerializeField]
	public UIMainSelectButtonPanelScript uiButtonProductionMode;

	[SerializeField]
	public TMP_InputField inputFieldCount;
	[SerializeField]
	public TMP_InputField inputFieldCount2;
	[SerializeField]
	private Image imageInfinityInput;
	[SerializeField]
	private Image imageInfinityInput2;
	[SerializeField]
	private Sprite spriteInfButtonTrue;
	[SerializeField]
	private Sprite spriteInfButtonFalse;
	[SerializeField]
	private Image imageInfinityButton;

	[SerializeField]
	private Sprite spriteLimitReachedCheckMark;
	[SerializeField]
	private Sprite spriteLimitReachedProduce;

	[SerializeField]
	private Image imageLimitReached;

	/// <summary>
	/// These hold the last text shown or accepted for each field. They are compared so the input
	/// sound plays only when the text actually changed.
	/// </summary>
	private string oldtext = string.Empty;
	private string oldtext2 = string.Empty;

	/// <summary>
	/// This is the info this row displays, set by ReInit. Every handler reads it without a null
	/// check, so ReInit must come first.
	/// </summary>
	public AIItemProductionManager.AIItemProductionInfo AIItemProductionInfo;
		
	public void Init(){
	}

	/// <summary>
	/// A value of 0 gives the normal color and 1 the highlight color. Color.Lerp clamps values
	/// outside that range.
	/// </summary>
	public void UpdateHighLight(float value){
		imageBackGround.color = Color.Lerp(MainManager.UIManager.UIItemProductionPanelScript.COLOR_PANEL_NORMAL, MainManager.UIManager.UIItemProductionPanelScript.COLOR_PANEL_HIGHLIGHT, value);
	}

	public void SetHighLightNull(){
		imageBackGround.color = MainManager.UIManager.UIItemProductionPanelScript.COLOR_PANEL_NORMAL;
	}

	/// <summary>
	/// The highlight is reset last so a reused row never keeps the previous entry's highlight.
	/// </summary>
	public void ReInit(AIItemProductionManager.AIItemProductionInfo aiItemProductionInfo){
		AIItemProductionInfo = aiItemProductionInfo;
		ReInitStuff();
		ReInitValues();
		ReInitLimitReached();
		SetHighLightNull();
	}

	private void ReInitStuff(){
		imageItem.sprite = AIItemProductionInfo.Item.PSIItem.ItemSprite;
		textTitle.text = AIItemProductionInfo.Item.PSIItem.Title;
	}

	/// <summary>
	/// In infinity mode the field is left empty and the infinity image covers it. Otherwise it
	/// shows the count, yellow when above 0 and red at 0.
	/// </summary>
	private void ReInitValues(){
		inputFieldCount.text = AIItemProductionInfo.IsInfinity ? string.Empty : AIItemProductionInfo.MaxCount.ToString();
		oldtext = inputFieldCount.text;
		imageInfinityInput.enabled = AIItemProductionInfo.IsInfinity;
		if (AIItemProductionInfo.IsInfinity){
			inputFieldCount.textComponent.color = MainManager.Constants.COLOR_TEXT_GENERAL;
		} else if (AIItemProductionInfo.MaxCount > 0){
			inputFieldCount.textComponent.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_YELLOW;
		} else {
			inputFieldCount.textComponent.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_RED;
		}
		
		inputFieldCount2.text = AIItemProductionInfo.IsInfinity ? string.Empty : AIItemProductionInfo.MaxCount2.ToString();
		oldtext2 = inputFieldCount2.text;
		imageInfinityInput2.enabled = AIItemProductionInfo.IsInfinity;
		if (AIItemProductionInfo.IsInfinity){
			inputFieldCount2.textComponent.color = MainManager.Constants.COLOR_TEXT_GENERAL;
		} else if (AIItemProductionInfo.MaxCount > 0){
			inputFieldCount2.textComponent.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_YELLOW;
		} else {
			inputFieldCount2.textComponent.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_RED;
		}
		
		// The down buttons disable at 0 and the up buttons disable from 999. The second down
		// buttons stay enabled only while MaxCount2 exceeds MaxCount. For example, with 10 and 10
		// they are disabled.
		uiButtonDown.SetEnabled(AIItemProductionInfo.MaxCount > 0);
		uiButtonDownMore.SetEnabled(AIItemProductionInfo.MaxCount > 0);
		uiButtonUp.SetEnabled(AIItemProductionInfo.MaxCount < 999);
		uiButtonUpMore.SetEnabled(AIItemProductionInfo.MaxCount < 999);
		
		uiButtonDown2.SetEnabled(AIItemProductionInfo.MaxCount2 > AIItemProductionInfo.MaxCount);
		uiButtonDownMore2.SetEnabled(AIItemProductionInfo.MaxCount2 > AIItemProductionInfo.MaxCount);
		uiButtonUp2.SetEnabled(AIItemProductionInfo.MaxCount2 < 999);
		uiButtonUpMore2.SetEnabled(AIItemProductionInfo.MaxCount2 < 999);
		
		// The button sprite shows the state a click would switch to, not the current one.
		imageInfinityButton.sprite = AIItemProductionInfo.IsInfinity ? spriteInfButtonFalse : spriteInfButtonTrue;
		
	}

	/// <summary>
	/// Starts from a hidden checkmark and a non-interactable mode button. A branch that does not
	/// set a sprite keeps the checkmark. The produce sprite is used only for UNDER_MIN and PRODUCE,
	/// and the mode button becomes clickable only in PRODUCE and STAY.
	/// </summary>
	public void ReInitLimitReached(){
		imageLimitReached.enabled = false;
		imageLimitReached.sprite = spriteLimitReachedCheckMark;
		uiButtonProductionMode.SetInteractable(false);

		AIItemProductionManager.PRODUCTION_MODE pm = AIItemProductionManager.GetProductionMode(AIItemProductionInfo, NTSettings.MAIN_OWNER_ID);
		
		
		if(pm == AIItemProductionManager.PRODUCTION_MODE.INFINITY){
			inputFieldCount.textComponent.color = MainManager.Constants.COLOR_TEXT_GENERAL;
			inputFieldCount2.textComponent.color = MainManager.Constants.COLOR_TEXT_GENERAL;
		} else if (pm == AIItemProductionManager.PRODUCTION_MODE.UNDER_MIN){
			imageLimitReached.enabled = true;
			imageLimitReached.sprite = spriteLimitReachedProduce;
			imageLimitReached.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_YELLOW;

			inputFieldCount.textComponent.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_YELLOW;
			inputFieldCount2.textComponent.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_YELLOW;
		} else if (pm == AIItemProductionManager.PRODUCTION_MODE.ZERO){
			imageLimitReached.enabled = true;
			imageLimitReached.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_RED;

			inputFieldCount.textComponent.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_RED;
			inputFieldCount2.textComponent.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_RED;
		} else if(pm == AIItemProductionManager.PRODUCTION_MODE.PRODUCE){
			imageLimitReached.enabled = true;
			imageLimitReached.sprite = spriteLimitReachedProduce;
			imageLimitReached.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_GREEN;

			inputFieldCount.textComponent.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_GREEN;
			inputFieldCount2.textComponent.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_YELLOW;
			uiButtonProductionMode.SetInteractable(true);
		} else if(pm == AIItemProductionManager.PRODUCTION_MODE.STAY){
			imageLimitReached.enabled = true;
			imageLimitReached.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_YELLOW;

			inputFieldCount.textComponent.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_GREEN;
			inputFieldCount2.textComponent.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_YELLOW;
			uiButtonProductionMode.SetInteractable(true);
		} else if(pm == AIItemProductionManager.PRODUCTION_MODE.OVER_MAX){
			imageLimitReached.enabled = true;
			imageLimitReached.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_GREEN;

			inputFieldCount.textComponent.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_GREEN;
			inputFieldCount2.textComponent.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_GREEN;
		}
	}

	/// <summary>
	/// Holding left Ctrl scales the four standard steps: -1 to -25, -10 to -100, 1 to 25 and 10 to
	/// 100. Any other count is sent unchanged, so Ctrl with +10 sends 100.
	/// </summary>
	public void ButtonActionChangeValue(int count){
		if (MainInputManager.IS_LCTRL_PRESSED){
			if (count == -1){
				count = -25;
			} else if (count == -10){
				count = -100;
			} else if (count == 1){
				count = 25;
			} else if (count == 10){
				count = 100;
			}
		}

		AIItemProductionManager.NTAIItemProductionInfoChangeClient(AIItemProductionInfo, count);
		ReInitValues();
		ReInitLimitReached();
		AudioKeys.PlayWithOutRandom ("aui_ui_click00");
	}
	/// <summary>
	/// Uses the same Ctrl scaling as ButtonActionChangeValue, applied to the second threshold.
	/// </summary>
	public void ButtonActionChangeValue2(int count){
		if (MainInputManager.IS_LCTRL_PRESSED){
			if (count == -1){
				count = -25;
			} else if (count == -10){
				count = -100;
			} else if (count == 1){
				count = 25;
			} else if (count == 10){
				count = 100;
			}
		}
		
		AIItemProductionManager.NTAIItemProductionInfoChange2Client(AIItemProductionInfo, count);
		ReInitValues();
		ReInitLimitReached();
		AudioKeys.PlayWithOutRandom ("aui_ui_click00");
	}
	
	public void ButtonActionInfinity(){
		AIItemProductionManager.NTAIItemProductionInfoIninityClient(AIItemProductionInfo);
		ReInitValues();
		ReInitLimitReached();
		AudioKeys.PlayWithOutRandom ("aui_ui_click00");
	}

	public void ButtonActionProductionMode(){
		AIItemProductionManager.NTAIItemProductionInfoProductionModeClient(AIItemProductionInfo);
		ReInitValues();
		ReInitLimitReached();
		AudioKeys.PlayWithOutRandom ("aui_ui_click00");
	}
	
	/// <summary>
	/// Hides the infinity overlay while editing so typed text is visible. Deselect shows it again
	/// only if the info is still infinite.
	/// </summary>
	public void InputFieldActionOnSelect(){
		imageInfinityInput.enabled = false;
	}
	
	public void InputFieldActionOnDeSelect(){
		imageInfinityInput.enabled = AIItemProductionInfo.IsInfinity;
	}
	
	/// <summary>
	/// Spaces are stripped before parsing, so "1 200" becomes 1200. If parsing fails, as with empty
	/// text, letters or a number beyond int range, nothing is sent and the redraw puts back the
	/// stored value. The redraw after a send likewise shows what the manager stored.
	/// </summary>
	public void InputFieldActionCount(){
		int value = AIItemProductionInfo.MaxCount;
		string nv = inputFieldCount.text;
		nv = Regex.Replace(nv, " ", string.Empty);
		
		bool val = int.TryParse(nv, out value);
		
		if (!val){
			ReInitValues();
			ReInitLimitReached();
			return;
		}
		
		if (oldtext != inputFieldCount.text){
			AudioKeys.Play ("aui_ui_inputfield00");
		}
		oldtext = inputFieldCount.text;
		
		AIItemProductionManager.NTAIItemProductionInfoDirectClient(AIItemProductionInfo, value);
		ReInitValues();	
		ReInitLimitReached();
	}
	
	public void InputFieldActionOnSelect2(){
		imageInfinityInput2.enabled = false;
	}
	
	public void InputFieldActionOnDeSelect2(){
		imageInfinityInput2.enabled = AIItemProductionInfo.IsInfinity;
	}
	
	/// <summary>
	/// Uses the same parse, sound and redraw rules as InputFieldActionCount, for the second
	/// threshold.
	/// </summary>
	public void InputFieldActionCount2(){
		int value = AIItemProductionInfo.MaxCount2;
		string nv = inputFieldCount2.text;
		nv = Regex.Replace(nv, " ", string.Empty);
		
		bool val = int.TryParse(nv, out value);
		
		if (!val){
			ReInitValues();
			ReInitLimitReached();
			return;
		}
		
		if (oldtext2 != inputFieldCount2.text){
			AudioKeys.Play ("aui_ui_inputfield00");
		}
		oldtext2 = inputFieldCount2.text;
		
		AIItemProductionManager.NTAIItemProductionInfoDirect2Client(AIItemProductionInfo, value);
		ReInitValues();		
		ReInitLimitReached();
	}
}
