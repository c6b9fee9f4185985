/*
 * Shows and edits one creature's health-care and food settings, which live on the status
 * controller returned by TryGetStatusControllerOfCreature. UpdateValues copies the controller's
 * stay-in-bed thresholds, medicine, meal and food-focus values into sliders, check marks and radio
 * buttons. It enables those controls only for the main owner. Each handler sends a change through
 * an NT-prefixed update call on the controller, then redraws its control from the value it reads
 * back. While the panel is shown and a creature is set, Update refreshes the three damage-factor
 * percentages every frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICreatureSESettingsPanelScript : MonoBehaviour {
	/// <summary>
	/// Shows and hides the panel. Its IS_ACTIVE flag decides whether Update keeps refreshing the
	/// damage factors.
	/// </summary>
	[SerializeField]
	private UIShiftHider uiShiftHider;
	[SerializeField]
	private UISlider uiSliderStayInBedWhenInjuryHealthUnder;

	[SerializeField]
	private TextMeshProUGUI textStayInBedWhenInjuryHealthUnder;

	[SerializeField]
	private UISlider uiSliderStayInBedWhenDiseaseHealthUnder;

	[SerializeField]
	private TextMeshProUGUI textStayInBedWhenDiseaseHealthUnder;

	[SerializeField]
	private UISlider uiSliderStayInBedWhenPoisoningHealthUnder;

	[SerializeField]
	private TextMeshProUGUI textStayInBedWhenPoisoningHealthUnder;

	[SerializeField]
	private UIButtonCheckMark uiButtonCheckIsMedicateRadiation;

	[SerializeField]
	private UIButtonCheckMark uiButtonCheckAllowedMedicineLevel0;

	[SerializeField]
	private UIButtonCheckMark uiButtonCheckAllowedMedicineLevel1;

	[SerializeField]
	private UIButtonCheckMark uiButtonCheckAllowedMedicineLevel2;

	/// <summary>
	/// These three labels are rewritten by UpdateFactors, on each UpdateValues call and every frame
	/// while the panel is active.
	/// </summary>
	[SerializeField]
	private TextMeshProUGUI textDamageByInjury;

	[SerializeField]
	private TextMeshProUGUI textDamageByDisease;

	[SerializeField]
	private TextMeshProUGUI textDamageByPoisoning;

	[SerializeField]
	private UIButtonCheckMark uiButtonCheckAllowedMealLevel0;
	[SerializeField]
	private UIButtonCheckMark uiButtonCheckAllowedMealLevel1;
	[SerializeField]
	private UIButtonCheckMark uiButtonCheckAllowedMealLevel2;
	[SerializeField]
	private UIRadioButtons uiRadioButtonsFoodFocus;
	[SerializeField]
	private TextMeshProUGUI textFoodFocusTraitInfluence;
	[SerializeField]
	private UIMainSelectButtonPanelScript uiButtonSetForAllColonistFood;
	[SerializeField]
	private UIMainSelectButtonPanelScript uiButtonSetForAllColonistMedicine;
	/// <summary>
	/// Shown only when the controller's IsCannibal() returns true, so the cannibal food-focus
	/// toggle is hidden for other creatures.
	/// </summary>
	[SerializeField]
	private GameObject goFoodFocusCannibal;
	[SerializeField]
	private UIButtonCheckMark uiButtonCheckFoodFocusCannibal;

	/// <summary>
	/// Set by UpdateValues and read by every handler. SetNull hides the panel but leaves this
	/// reference assigned.
	/// </summary>
	public Creature Creature;

	/// <summary>
	/// Registers ButtonActionFoodFocus as the radio group's callback, so it must run before the
	/// food-focus radio buttons are used.
	/// </summary>
	public void Init() {
		uiRadioButtonsFoodFocus.Init(ButtonActionFoodFocus);
	}

	/// <summary>
	/// Only makes the panel visible again. The creature's values are loaded separately by
	/// UpdateValues.
	/// </summary>
	public void ReInit() {
		uiShiftHider.SetActive(true);
	}

	public void UpdateValues(Creature creature) {
		Creature = creature;

		// A null creature is stored and the method returns, so the controls keep their old
		// contents and Update stops refreshing.
		if(Creature == null) {
			return;
		}

		// While the global flag is false, the three SliderAction handlers return at once. This
		// means assigning slider values below sends nothing back to the controller and plays no
		// sound. The flag must be set true again afterwards, or user drags would be ignored.
		Settings.IS_INVOKE_SLIDER_ACTION = false;
		// The range is set before the value because Unity clamps Slider.value to
		// minValue..maxValue, and the thresholds are fractions from 0 to 1.
		uiSliderStayInBedWhenInjuryHealthUnder.Slider.maxValue = 1;
		uiSliderStayInBedWhenInjuryHealthUnder.Slider.minValue = 0;
		uiSliderStayInBedWhenInjuryHealthUnder.Slider.value = Creature.TryGetStatusControllerOfCreature(Creature).StayInBedUntilInjuryHealthOver;

		uiSliderStayInBedWhenDiseaseHealthUnder.Slider.maxValue = 1;
		uiSliderStayInBedWhenDiseaseHealthUnder.Slider.minValue = 0;
		uiSliderStayInBedWhenDiseaseHealthUnder.Slider.value = Creature.TryGetStatusControllerOfCreature(Creature).StayInBedUntilDiseaseHealthOver;

		uiSliderStayInBedWhenPoisoningHealthUnder.Slider.maxValue = 1;
		uiSliderStayInBedWhenPoisoningHealthUnder.Slider.minValue = 0;
		uiSliderStayInBedWhenPoisoningHealthUnder.Slider.value = Creature.TryGetStatusControllerOfCreature(Creature).StayInBedUntilPoisoningHealthOver;
		Settings.IS_INVOKE_SLIDER_ACTION = true;

		// The cast truncates rather than rounds. For example, 0.456 becomes (int)45.6 = 45 and is
		// shown as "45%".
		textStayInBedWhenInjuryHealthUnder.text = (int)(Creature.TryGetStatusControllerOfCreature(Creature).StayInBedUntilInjuryHealthOver * 100) + "%";
		textStayInBedWhenDiseaseHealthUnder.text = (int)(Creature.TryGetStatusControllerOfCreature(Creature).StayInBedUntilDiseaseHealthOver * 100) + "%";
		textStayInBedWhenPoisoningHealthUnder.text = (int)(Creature.TryGetStatusControllerOfCreature(Creature).StayInBedUntilPoisoningHealthOver * 100) + "%";

		uiButtonCheckIsMedicateRadiation.SetOn(Creature.TryGetStatusControllerOfCreature(Creature).IsMedicateRadiation);

		uiButtonCheckAllowedMedicineLevel0.SetOn(Creature.TryGetStatusControllerOfCreature(Creature).MedicinLevelAllowed0);
		uiButtonCheckAllowedMedicineLevel1.SetOn(Creature.TryGetStatusControllerOfCreature(Creature).MedicinLevelAllowed1);
		uiButtonCheckAllowedMedicineLevel2.SetOn(Creature.TryGetStatusControllerOfCreature(Creature).MedicinLevelAllowed2);

		// Editing is allowed only when NTIdentity.IsMainOwner() is true. For anyone else the
		// controls still show the values but are disabled.
		uiSliderStayInBedWhenInjuryHealthUnder.SetEnabled(Creature.NTIdentity.IsMainOwner());
		uiSliderStayInBedWhenDiseaseHealthUnder.SetEnabled(Creature.NTIdentity.IsMainOwner());
		uiSliderStayInBedWhenPoisoningHealthUnder.SetEnabled(Creature.NTIdentity.IsMainOwner());
		uiButtonCheckIsMedicateRadiation.SetEnabled(Creature.NTIdentity.IsMainOwner());
		uiButtonCheckAllowedMedicineLevel0.SetEnabled(Creature.NTIdentity.IsMainOwner());
		uiButtonCheckAllowedMedicineLevel1.SetEnabled(Creature.NTIdentity.IsMainOwner());
		uiButtonCheckAllowedMedicineLevel2.SetEnabled(Creature.NTIdentity.IsMainOwner());
		uiButtonSetForAllColonistFood.SetEnabled(Creature.NTIdentity.IsMainOwner());
		uiButtonSetForAllColonistMedicine.SetEnabled(Creature.NTIdentity.IsMainOwner());

		uiButtonCheckAllowedMealLevel0.SetOn(Creature.TryGetStatusControllerOfCreature(Creature).MealLevelAllowed0);
		uiButtonCheckAllowedMealLevel1.SetOn(Creature.TryGetStatusControllerOfCreature(Creature).MealLevelAllowed1);
		uiButtonCheckAllowedMealLevel2.SetOn(Creature.TryGetStatusControllerOfCreature(Creature).MealLevelAllowed2);
		// The controller's FoodFocus value is used directly as the index of the radio button to
		// mark.
		uiRadioButtonsFoodFocus.SetMarkedAtIndex(Creature.TryGetStatusControllerOfCreature(Creature).FoodFocus);

		uiButtonCheckAllowedMealLevel0.SetEnabled(Creature.NTIdentity.IsMainOwner());
		uiButtonCheckAllowedMealLevel1.SetEnabled(Creature.NTIdentity.IsMainOwner());
		uiButtonCheckAllowedMealLevel2.SetEnabled(Creature.NTIdentity.IsMainOwner());
		uiRadioButtonsFoodFocus.SetEnabled(Creature.NTIdentity.IsMainOwner());

		goFoodFocusCannibal.SetActive(Creature.TryGetStatusControllerOfCreature(Creature).IsCannibal());
		uiButtonCheckFoodFocusCannibal.SetOn(Creature.TryGetStatusControllerOfCreature(Creature).FoodFocusCannibal);
		uiButtonCheckFoodFocusCannibal.SetEnabled(Creature.NTIdentity.IsMainOwner());

		// The text is cleared first, so a creature without a matching trait shows nothing. Each
		// match overwrites it, so the last MEATEATER, VEGETARIAN or CANNIBAL trait in
		// NpcTraitInfos wins. With VEGETARIAN followed by CANNIBAL, the cannibal trait's name is
		// shown in brackets.
		textFoodFocusTraitInfluence.text = string.Empty;
		// The condition holds only when Creature is an Npc, because only Npc has an
		// NpcAttributeController.
		if (Creature as Npc) {
			NpcAttributeController npcAttributeController = ((Npc)Creature).NpcAttributeController;
			foreach(NpcTraitInfo info in npcAttributeController.NpcTraitInfos) {
				if(info.TraitType == NpcTraitManager.TRAIT_TYPE.MEATEATER) {
					textFoodFocusTraitInfluence.text = "[" + NpcTraitManager.GetNameOfTrait(info.ID) + "]";
				}
				if (info.TraitType == NpcTraitManager.TRAIT_TYPE.VEGETARIAN) {
					textFoodFocusTraitInfluence.text = "[" + NpcTraitManager.GetNameOfTrait(info.ID) + "]";
				}
				if (info.TraitType == NpcTraitManager.TRAIT_TYPE.CANNIBAL) {
					textFoodFocusTraitInfluence.text = "[" + NpcTraitManager.GetNameOfTrait(info.ID) + "]";
				}
			}
		}
		// The factors are filled in right away, without waiting for the next frame.
		UpdateFactors();
	}

	/// <summary>
	/// Per-frame refresh. The guard skips it when no creature is set or the panel is hidden.
	/// </summary>
	private void Update() {
		if(Creature == null || !uiShiftHider.IS_ACTIVE) {
			return;
		}
		UpdateFactors();
	}

	/// <summary>
	/// Formats each factor as a percentage with at most one decimal. For example, 0.1234 gives
	/// 12.34 and shows as "12.3%", while 0.5 gives "50%". Creature must be set, which callers here
	/// check or ensure beforehand.
	/// </summary>
	private void UpdateFactors() {
		textDamageByInjury.text = (Creature.TryGetStatusControllerOfCreature(Creature).GetCurrentDamageByInjuryFactor() * 100).ToString("0.#") + "%";
		textDamageByDisease.text = (Creature.TryGetStatusControllerOfCreature(Creature).GetCurrentDamageByDiseaseFactor() * 100).ToString("0.#") + "%";
		textDamageByPoisoning.text = (Creature.TryGetStatusControllerOfCreature(Creature).GetCurrentDamageByPoisoningFactor() * 100).ToString("0.#") + "%";
	}

	public void SetNull() {
		uiShiftHider.SetActive(false);
	}

	/// <summary>
	/// Skipped while UpdateValues is filling the sliders. Otherwise it sends the slider value to
	/// the controller and redraws the label from the value read back.
	/// </summary>
	public void SliderActionStayInBedWhenInjuryHealthUnder() {
		if(!Settings.IS_INVOKE_SLIDER_ACTION) {
			return;
		}
		float value = uiSliderStayInBedWhenInjuryHealthUnder.Slider.value;
		Creature.TryGetStatusControllerOfCreature(Creature).NTStateUpdateStayInBedUntilInjuryHealthOver(value);
		textStayInBedWhenInjuryHealthUnder.text = (int)(Creature.TryGetStatusControllerOfCreature(Creature).StayInBedUntilInjuryHealthOver * 100) + "%";
		AudioKeys.Play("aui_ui_slider00");
	}

	public void SliderActionStayInBedWhenDiseaseHealthUnder() {
		if(!Settings.IS_INVOKE_SLIDER_ACTION) {
			return;
		}
		float value = uiSliderStayInBedWhenDiseaseHealthUnder.Slider.value;
		Creature.TryGetStatusControllerOfCreature(Creature).NTStateUpdateStayInBedUntilDiseaseHealthOver(value);
		textStayInBedWhenDiseaseHealthUnder.text = (int)(Creature.TryGetStatusControllerOfCreature(Creature).StayInBedUntilDiseaseHealthOver * 100) + "%";
		AudioKeys.Play("aui_ui_slider00");
	}

	public void SliderActionStayInBedWhenPoisoningHealthUnder() {
		if(!Settings.IS_INVOKE_SLIDER_ACTION) {
			return;
		}
		float value = uiSliderStayInBedWhenPoisoningHealthUnder.Slider.value;
		Creature.TryGetStatusControllerOfCreature(Creature).NTStateUpdateStayInBedUntilPoisoningHealthOver(value);
		textStayInBedWhenPoisoningHealthUnder.text = (int)(Creature.TryGetStatusControllerOfCreature(Creature).StayInBedUntilPoisoningHealthOver * 100) + "%";
		AudioKeys.Play("aui_ui_slider00");
	}

	/// <summary>
	/// Reads the current flag, sends its negation, then sets the check mark from the value read
	/// back after the call rather than from the requested one. The medicine and meal handlers below
	/// follow the same pattern.
	/// </summary>
	public void ButtonActionIsMedicateRadiation() {
		Creature.TryGetStatusControllerOfCreature(Creature).NTStateUpdateIsMedicateradiation(!Creature.TryGetStatusControllerOfCreature(Creature).IsMedicateRadiation);
		uiButtonCheckIsMedicateRadiation.SetOn(Creature.TryGetStatusControllerOfCreature(Creature).IsMedicateRadiation);
		AudioKeys.Play("aui_ui_checkbox00");
	}

	public void ButtonActionMedicineLevelAllowed0() {
		Creature.TryGetStatusControllerOfCreature(Creature).NTStateUpdateMedicinLevelAllowed0(!Creature.TryGetStatusControllerOfCreature(Creature).MedicinLevelAllowed0);
		uiButtonCheckAllowedMedicineLevel0.SetOn(Creature.TryGetStatusControllerOfCreature(Creature).MedicinLevelAllowed0);
		AudioKeys.Play("aui_ui_checkbox00");
	}

	public void ButtonActionMedicineLevelAllowed1() {
		Creature.TryGetStatusControllerOfCreature(Creature).NTStateUpdateMedicinLevelAllowed1(!Creature.TryGetStatusControllerOfCreature(Creature).MedicinLevelAllowed1);
		uiButtonCheckAllowedMedicineLevel1.SetOn(Creature.TryGetStatusControllerOfCreature(Creature).MedicinLevelAllowed1);
		AudioKeys.Play("aui_ui_checkbox00");
	}

	public void ButtonActionMedicineLevelAllowed2() {
		Creature.TryGetStatusControllerOfCreature(Creature).NTStateUpdateMedicinLevelAllowed2(!Creature.TryGetStatusControllerOfCreature(Creature).MedicinLevelAllowed2);
		uiButtonCheckAllowedMedicineLevel2.SetOn(Creature.TryGetStatusControllerOfCreature(Creature).MedicinLevelAllowed2);
		AudioKeys.Play("aui_ui_checkbox00");
	}

	/// <summary>
	/// Meal flags use the same toggle pattern as the medicine flags above.
	/// </summary>
	public void ButtonActionMealLevelAllowed0() {
		Creature.TryGetStatusControllerOfCreature(Creature).NTStateUpdateMealLevelAllowed0(!Creature.TryGetStatusControllerOfCreature(Creature).MealLevelAllowed0);
		uiButtonCheckAllowedMealLevel0.SetOn(Creature.TryGetStatusControllerOfCreature(Creature).MealLevelAllowed0);
		AudioKeys.Play("aui_ui_checkbox00");
	}

	public void ButtonActionMealLevelAllowed1() {
		Creature.TryGetStatusControllerOfCreature(Creature).NTStateUpdateMealLevelAllowed1(!Creature.TryGetStatusControllerOfCreature(Creature).MealLevelAllowed1);
		uiButtonCheckAllowedMealLevel1.SetOn(Creature.TryGetStatusControllerOfCreature(Creature).MealLevelAllowed1);
		AudioKeys.Play("aui_ui_checkbox00");
	}

	public void ButtonActionMealLevelAllowed2() {
		Creature.TryGetStatusControllerOfCreature(Creature).NTStateUpdateMealLevelAllowed2(!Creature.TryGetStatusControllerOfCreature(Creature).MealLevelAllowed2);
		uiButtonCheckAllowedMealLevel2.SetOn(Creature.TryGetStatusControllerOfCreature(Creature).MealLevelAllowed2);
		AudioKeys.Play("aui_ui_checkbox00");
	}

	/// <summary>
	/// Receives the index chosen in the radio group and sends it as the new food focus. No control
	/// is redrawn here.
	/// </summary>
	private void ButtonActionFoodFocus(int value) {
		Creature.TryGetStatusControllerOfCreature(Creature).NTStateUpdateIsFoodFocus(value);
		AudioKeys.Play("aui_ui_checkbox00");
	}

	/// <summary>
	/// Toggles the cannibal food focus by negating the current value and reflects the read-back
	/// value on the check mark.
	/// </summary>
	public void ButtonActionFoodFocusCannibal(int value) {
		Creature.TryGetStatusControllerOfCreature(Creature).NTStateUpdateIsFoodFocusCannibal(!Creature.TryGetStatusControllerOfCreature(Creature).FoodFocusCannibal);
		uiButtonCheckFoodFocusCannibal.SetOn(Creature.TryGetStatusControllerOfCreature(Creature).FoodFocusCannibal);
		AudioKeys.Play("aui_ui_checkbox00");
	}

	/// <summary>
	/// The food button passes false and the medicine button passes true to the same controller
	/// call, copying this creature's settings to all NPCs.
	/// </summary>
	public void ButtonActionSetThisForAllNpcsFood() {
		Creature.TryGetStatusControllerOfCreature(Creature).NTSetThisSettingsForAllNpcs(false);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionSetThisForAllNpcsMedicine() {
		Creature.TryGetStatusControllerOfCreature(Creature).NTSetThisSettingsForAllNpcs(true);
		AudioKeys.Play("aui_ui_click00");
	}

	/// <summary>
	/// Closing only hides the panel through SetNull. The creature reference stays assigned.
	/// </summary>
	public void ButtonActionClose() {
		SetNull();
		AudioKeys.Play("aui_ui_click00");
	}
}
