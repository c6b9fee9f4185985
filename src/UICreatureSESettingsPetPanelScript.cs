/*
 * Shows and edits a pet's medicine settings: the radiation flag and three allowed medicine levels,
 * all read from the creature's status controller. UpdateValues loads these flags and enables the
 * controls only for the main owner. Each button handler toggles one flag through an NT-prefixed
 * update and redraws its check mark from the read-back value. Update refreshes the three
 * damage-factor percentages every frame while the panel is shown.
 */
using TMPro;
using UnityEngine;

public class UICreatureSESettingsPetPanelScript : MonoBehaviour {
	[SerializeField]
	private UIShiftHider uiShiftHider;

	[SerializeField]
	private UIButtonCheckMark uiButtonCheckIsMedicateRadiation;

	[SerializeField]
	private UIButtonCheckMark uiButtonCheckAllowedMedicineLevel0;

	[SerializeField]
	private UIButtonCheckMark uiButtonCheckAllowedMedicineLevel1;

	[SerializeField]
	private UIButtonCheckMark uiButtonCheckAllowedMedicineLevel2;

	[SerializeField]
	private TextMeshProUGUI textDamageByInjury;

	[SerializeField]
	private TextMeshProUGUI textDamageByDisease;

	[SerializeField]
	private TextMeshProUGUI textDamageByPoisoning;

	[SerializeField]
	private UIMainSelectButtonPanelScript uiButtonSetForAllColonistMedicine;

	/// <summary>
	/// Set by UpdateValues and read by every handler. Closing the panel leaves it assigned.
	/// </summary>
	public Creature Creature;

	public void Init() {
	}

	public void ReInit() {
		uiShiftHider.SetActive(true);
	}

	/// <summary>
	/// A null creature is stored and the method returns early, leaving the controls unchanged.
	/// </summary>
	public void UpdateValues(Creature creature) {
		Creature = creature;

		if(Creature == null) {
			return;
		}

		uiButtonCheckIsMedicateRadiation.SetOn(Creature.TryGetStatusControllerOfCreature(Creature).IsMedicateRadiation);

		uiButtonCheckAllowedMedicineLevel0.SetOn(Creature.TryGetStatusControllerOfCreature(Creature).MedicinLevelAllowed0);
		uiButtonCheckAllowedMedicineLevel1.SetOn(Creature.TryGetStatusControllerOfCreature(Creature).MedicinLevelAllowed1);
		uiButtonCheckAllowedMedicineLevel2.SetOn(Creature.TryGetStatusControllerOfCreature(Creature).MedicinLevelAllowed2);

		// Only the main owner can change these settings. Other viewers see them disabled.
		uiButtonCheckIsMedicateRadiation.SetEnabled(Creature.NTIdentity.IsMainOwner());
		uiButtonCheckAllowedMedicineLevel0.SetEnabled(Creature.NTIdentity.IsMainOwner());
		uiButtonCheckAllowedMedicineLevel1.SetEnabled(Creature.NTIdentity.IsMainOwner());
		uiButtonCheckAllowedMedicineLevel2.SetEnabled(Creature.NTIdentity.IsMainOwner());
		uiButtonSetForAllColonistMedicine.SetEnabled(Creature.NTIdentity.IsMainOwner());

		UpdateFactors();
	}

	/// <summary>
	/// Per-frame refresh, skipped when no creature is set or uiShiftHider reports the panel hidden.
	/// </summary>
	private void Update() {
		if(Creature == null || !uiShiftHider.IS_ACTIVE) {
			return;
		}
		UpdateFactors();
	}

	/// <summary>
	/// Truncation-free formatting with at most one decimal. For example, 0.075 gives 7.5 and shows
	/// as "7.5%".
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
	/// Sends the negated flag and then marks the check box from the controller's value after the
	/// call.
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
	/// Unlike the colonist panel, this calls NTSetThisSettingsForAllPets with true, so the medicine
	/// settings are copied to pets.
	/// </summary>
	public void ButtonActionSetThisForAllNpcsMedicine() {
		Creature.TryGetStatusControllerOfCreature(Creature).NTSetThisSettingsForAllPets(true);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionClose() {
		SetNull();
		AudioKeys.Play("aui_ui_click00");
	}
}
