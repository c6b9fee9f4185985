/*
 * Drives a build-menu panel for a reactor component: a reactor, a cooling unit or a console.
 * ReInit(buildComponent) picks which sub-panel to show from the component type and whether the
 * relevant reactor has exploded. After that, Update calls UpdatePanel every frame. UpdatePanel
 * first calls TryReInitMessages, which hides every pooled info slot, rebuilds msgTypesReInit from
 * the component's state and passes it to ReInitFromMessageTypes to fill slots from that type's
 * pool through GetUIInfoSlot. It then redraws temperature, power and fuel-rod displays, and the
 * console warnings read the freshly rebuilt msgTypesReInit. Init must run once first so the
 * console controls have their click callbacks.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBCReactorComponentPanelScript : MonoBehaviour
{
	/// <summary>
	/// Declaration order is the display order, because ReInitFromMessageTypes sorts messages by
	/// enum value before creating slots, so MELTDOWN_IMMINENT always lands at the top of the list.
	/// </summary>
	public enum MSG_TYPE
	{
		MELTDOWN_IMMINENT,
		REACTOR_EXPLODED,
		REACTOR_DAMAGED,
		RADIATION,
		OVERHEATING,
		FUELROD_EMPTY,
		FUELROD_NOTINSTALLED,
		COOLING_TURNED_OFF,
		COOLING_CONNECTED,
		COOLING_NOT_WORKING,
		COOLING_NOT_CONNECTED,
		CONSOLE_CONNECTED,
		CONSOLE_NOT_WORKING,
		CONSOLE_NOT_CONNECTED,
		REACTOR_CONNECTED,
		REACTOR_NOT_CONNECTED,
	}

	[SerializeField]
	public GameObject goPanelConnect;
	[SerializeField]
	public GameObject goPanelReactor;
	[SerializeField]
	public GameObject goPanelCooling;
	[SerializeField]
	public GameObject goPanelConsole;
	[SerializeField]
	public GameObject goPanelExploded;
	[SerializeField]
	public GameObject goConsoleNotWorking;

	[SerializeField]
	private GameObject prefabInfoSlot;
	/// <summary>
	/// Pool of info-slot instances for the reactor view; slots are only deactivated and reused,
	/// never destroyed here, and the cooling and console views keep their own separate pools below.
	/// </summary>
	private List<UIBCReactorComponentInfoSlotPanelScript> uiInfoSlotsReactor = new List<UIBCReactorComponentInfoSlotPanelScript>();
	[SerializeField]
	private Transform parentUIInfoSlotsReactor;
	private List<UIBCReactorComponentInfoSlotPanelScript> uiInfoSlotsCooling = new List<UIBCReactorComponentInfoSlotPanelScript>();
	[SerializeField]
	private Transform parentUIInfoSlotsCooling;
	private List<UIBCReactorComponentInfoSlotPanelScript> uiInfoSlotsConsole = new List<UIBCReactorComponentInfoSlotPanelScript>();
	[SerializeField]
	private Transform parentUIInfoSlotsConsole;

	[SerializeField]
	private Gradient gradientTempertureCurrent;
	[SerializeField]
	private Gradient gradientTextTempertureCurrent;
	/// <summary>
	/// Pixel length of the reactor temperature bar; every 0..1 value from ReactorCore is multiplied
	/// by it to get an x position, e.g. GetValue01() of 0.5 puts the indicator at 196.5.
	/// </summary>
	[SerializeField]
	private float lengthTempPanelReactor = 393.0f;
	/// <summary>
	/// Same scaling as lengthTempPanelReactor, but for the bar shown on the console panel.
	/// </summary>
	[SerializeField]
	private float lengthTempPanelConsole = 393.0f;
	[SerializeField]
	private RectTransform rectTransformTempIndicatorReactor;
	[SerializeField]
	private Image imageTempIndicatorReactor;
	[SerializeField]
	private RectTransform rectTransformTempIndicatorCoolingReactor;
	[SerializeField]
	private RectTransform rectTransformTempIndicatorAlarmReactor;
	[SerializeField]
	private RectTransform rectTransformTempIndicatorTooHotReactor;
	[SerializeField]
	private RectTransform rectTransformTempIndicatorOperatingTemperatureReactor;
	[SerializeField]
	private RectTransform rectTransformTempIndicatorCriticalReactor;
	[SerializeField]
	private TextMeshProUGUI textTempCurrentReactor;
	[SerializeField]
	private TextMeshProUGUI textTempMinReactor;
	[SerializeField]
	private TextMeshProUGUI textTempMaxReactor;
	[SerializeField]
	private TextMeshProUGUI textPowerUnitsReactor;
	[SerializeField]
	private RectTransform rectTransformTempIndicatorConsole;
	[SerializeField]
	private Image imageTempIndicatorConsole;
	[SerializeField]
	private RectTransform rectTransformTempIndicatorCoolingConsole;
	[SerializeField]
	private RectTransform rectTransformTempIndicatorAlarmConsole;
	[SerializeField]
	private RectTransform rectTransformTempIndicatorTooHotConsole;
	[SerializeField]
	private RectTransform rectTransformTempIndicatorOperatingTemperatureConsole;
	[SerializeField]
	private RectTransform rectTransformTempIndicatorCriticalConsole;
	[SerializeField]
	private TextMeshProUGUI textTempCurrentConsole;
	[SerializeField]
	private TextMeshProUGUI textTempMinConsole;
	[SerializeField]
	private TextMeshProUGUI textTempMaxConsole;
	[SerializeField]
	private TextMeshProUGUI textPowerUnitsConsole;

	[SerializeField]
	private TextMeshProUGUI textOnMsgConsole;
	[SerializeField]
	private TextMeshProUGUI textOffMsgConsole;
	[SerializeField]
	private TextMeshProUGUI textCoolingMsgConsole;
	[SerializeField]
	private TextMeshProUGUI textAlarmMsgConsole;
	[SerializeField]
	private Image imageWarningOnOffConsole;
	[SerializeField]
	private Image imageWarningCoolingConsole;
	[SerializeField]
	private Image imageItemFuelRodConsole;
	[SerializeField]
	private TextMeshProUGUI textItemFuelRodConsole;
	[SerializeField]
	private Image imageBarBackFuelRodConsole;
	[SerializeField]
	private Image imageBarFuelRodConsole;
	[SerializeField]
	private Image imageWarningFuelRodConsole;
	[SerializeField]
	private UIRadioButtonsWant uiRadioButtonsReactorGeneration;
	[SerializeField]
	private UIButtonCheckMark uiButtonCheckMarkIsOnCooling;
	[SerializeField]
	private UIButtonCheckMark uiButtonCheckMarkIsOnAlarm;

	public BuildComponentReactorComponent BuildComponent;
	/// <summary>
	/// Messages collected in the current frame; cleared by ClearList and rebuilt in
	/// TryReInitMessages, then read again by the console branch of UpdatePanel to colour its
	/// warnings.
	/// </summary>
	private List<UIBCReactorComponentPanelScript.MSG_TYPE> msgTypesReInit = new List<MSG_TYPE>();

	/// <summary>
	/// Slot currently showing the meltdown countdown, kept so UpdatePanel can rewrite its text
	/// after the list is built; reset to null whenever the slots are cleared.
	/// </summary>
	private UIBCReactorComponentInfoSlotPanelScript uiReactorSlotMeltDown;

	/// <summary>
	/// Turns message types into visible slots under the given parent and pool. The list is sorted
	/// in place, so the caller's msgTypesReInit ends up ordered too, and the order of the Add calls
	/// does not matter. Each entry takes one slot, so a duplicate type would show twice. Warning
	/// messages pass (true, false) to the slot and positive ones pass (false, true).
	/// </summary>
	private void ReInitFromMessageTypes(List<UIBCReactorComponentPanelScript.MSG_TYPE> msgTypes, Transform parent, List<UIBCReactorComponentInfoSlotPanelScript> uiSlots)
	{
		msgTypes.Sort((MSG_TYPE x, MSG_TYPE y) => x.CompareTo(y));

		foreach (UIBCReactorComponentPanelScript.MSG_TYPE msgType in msgTypes)
		{
			if (msgType == MSG_TYPE.MELTDOWN_IMMINENT)
			{
				// GetReactor may return null, for example on a cooling or console unit with
				// nothing connected; in that case "-" is put into the meltdown text instead of a
				// time.
				BuildComponentReactorComponent reactor = this.BuildComponent.GetReactor();

				UIBCReactorComponentInfoSlotPanelScript uiSlot = GetUIInfoSlot(parent, uiSlots);
				uiSlot.ReInit(LanguageManager.GetEntryAndReplaceValues("ui_ingame_bc_menu_reactorcomponent_infomsg_reactor_meltdown_imminent", reactor != null ? reactor.ReactorCore.GetMeltDownImminentTimeString() : "-"), true, false);

				// Remembered so the countdown text can be refreshed from the live reactor at the
				// end of UpdatePanel.
				uiReactorSlotMeltDown = uiSlot;
			}
			else if (msgType == MSG_TYPE.REACTOR_EXPLODED)
			{
				UIBCReactorComponentInfoSlotPanelScript uiSlot = GetUIInfoSlot(parent, uiSlots);
				uiSlot.ReInit(LanguageManager.GetEntry("ui_ingame_bc_menu_reactorcomponent_infomsg_reactor_exploded"), true, false);
			}
			else if (msgType == MSG_TYPE.REACTOR_DAMAGED)
			{
				UIBCReactorComponentInfoSlotPanelScript uiSlot = GetUIInfoSlot(parent, uiSlots);
				uiSlot.ReInit(LanguageManager.GetEntry("ui_ingame_bc_menu_reactorcomponent_infomsg_reactor_damaged"), true, false);
			}
			else if (msgType == MSG_TYPE.RADIATION)
			{
				UIBCReactorComponentInfoSlotPanelScript uiSlot = GetUIInfoSlot(parent, uiSlots);
				uiSlot.ReInit(LanguageManager.GetEntry("ui_ingame_bc_menu_reactorcomponent_infomsg_reactor_radiation"), true, false);
			}
			else if (msgType == MSG_TYPE.OVERHEATING)
			{
				UIBCReactorComponentInfoSlotPanelScript uiSlot = GetUIInfoSlot(parent, uiSlots);
				uiSlot.ReInit(LanguageManager.GetEntry("ui_ingame_bc_menu_reactorcomponent_infomsg_reactor_overheating"), true, false);
			}
			else if (msgType == MSG_TYPE.FUELROD_EMPTY)
			{
				UIBCReactorComponentInfoSlotPanelScript uiSlot = GetUIInfoSlot(parent, uiSlots);
				uiSlot.ReInit(LanguageManager.GetEntry("ui_ingame_bc_menu_reactorcomponent_infomsg_reactor_fuelrod_empty"), true, false);
			}
			else if (msgType == MSG_TYPE.FUELROD_NOTINSTALLED)
			{
				UIBCReactorComponentInfoSlotPanelScript uiSlot = GetUIInfoSlot(parent, uiSlots);
				uiSlot.ReInit(LanguageManager.GetEntry("ui_ingame_bc_menu_reactorcomponent_infomsg_reactor_no_fuelrod"), true, false);
			}

			else if (msgType == MSG_TYPE.COOLING_TURNED_OFF)
			{
				UIBCReactorComponentInfoSlotPanelScript uiSlot = GetUIInfoSlot(parent, uiSlots);
				uiSlot.ReInit(LanguageManager.GetEntry("ui_ingame_bc_menu_reactorcomponent_infomsg_general_turned_off_cooling"), false, true);
			}
			else if (msgType == MSG_TYPE.COOLING_CONNECTED)
			{
				UIBCReactorComponentInfoSlotPanelScript uiSlot = GetUIInfoSlot(parent, uiSlots);
				uiSlot.ReInit(LanguageManager.GetEntry("ui_ingame_bc_menu_reactorcomponent_infomsg_general_connected_cooling"), false, true);
			}
			else if (msgType == MSG_TYPE.COOLING_NOT_WORKING)
			{
				UIBCReactorComponentInfoSlotPanelScript uiSlot = GetUIInfoSlot(parent, uiSlots);
				uiSlot.ReInit(LanguageManager.GetEntry("ui_ingame_bc_menu_reactorcomponent_infomsg_general_not_working_cooling"), true, false);
			}
			else if (msgType == MSG_TYPE.COOLING_NOT_CONNECTED)
			{
				UIBCReactorComponentInfoSlotPanelScript uiSlot = GetUIInfoSlot(parent, uiSlots);
				uiSlot.ReInit(LanguageManager.GetEntry("ui_ingame_bc_menu_reactorcomponent_infomsg_general_not_connected_cooling"), true, false);
			}

			else if (msgType == MSG_TYPE.CONSOLE_CONNECTED)
			{
				UIBCReactorComponentInfoSlotPanelScript uiSlot = GetUIInfoSlot(parent, uiSlots);
				uiSlot.ReInit(LanguageManager.GetEntry("ui_ingame_bc_menu_reactorcomponent_infomsg_general_connected_console"), false, true);
			}
			else if (msgType == MSG_TYPE.CONSOLE_NOT_WORKING)
			{
				UIBCReactorComponentInfoSlotPanelScript uiSlot = GetUIInfoSlot(parent, uiSlots);
				uiSlot.ReInit(LanguageManager.GetEntry("ui_ingame_bc_menu_reactorcomponent_infomsg_general_not_working_console"), true, false);
			}
			else if (msgType == MSG_TYPE.CONSOLE_NOT_CONNECTED)
			{
				UIBCReactorComponentInfoSlotPanelScript uiSlot = GetUIInfoSlot(parent, uiSlots);
				uiSlot.ReInit(LanguageManager.GetEntry("ui_ingame_bc_menu_reactorcomponent_infomsg_general_not_connected_console"), true, false);
			}

			else if (msgType == MSG_TYPE.REACTOR_CONNECTED)
			{
				UIBCReactorComponentInfoSlotPanelScript uiSlot = GetUIInfoSlot(parent, uiSlots);
				uiSlot.ReInit(LanguageManager.GetEntry("ui_ingame_bc_menu_reactorcomponent_infomsg_general_connected_reactor"), false, true);
			}
			else if (msgType == MSG_TYPE.REACTOR_NOT_CONNECTED)
			{
				UIBCReactorComponentInfoSlotPanelScript uiSlot = GetUIInfoSlot(parent, uiSlots);
				uiSlot.ReInit(LanguageManager.GetEntry("ui_ingame_bc_menu_reactorcomponent_infomsg_general_not_connected_reactor"), true, false);
			}
		}
	}

	/// <summary>
	/// The prefab template is hidden so it never shows as a slot itself; only the copies made by
	/// GetUIInfoSlot are activated. The three callbacks wire the console controls to the network
	/// setters below.
	/// </summary>
	public void Init()
	{
		this.prefabInfoSlot.gameObject.SetActive(false);
		this.uiRadioButtonsReactorGeneration.Init(this.ButtonActionReactorGeneration);
		this.uiButtonCheckMarkIsOnCooling.SetActionClick(this.ButtonActionReactorIsCoolingOn);
		this.uiButtonCheckMarkIsOnAlarm.SetActionClick(this.ButtonActionReactorIsAlarmOn);
	}

	/// <summary>
	/// Public entry point: stores the component that every later method reads, then rebuilds the
	/// panel selection.
	/// </summary>
	public void ReInit(BuildComponentReactorComponent buildComponent)
	{
		this.BuildComponent = buildComponent;

		this.ReInit();
	}

	/// <summary>
	/// Hides all sub-panels first so at most one ends up active. The cast expects
	/// ItemBuildComponent to be an ItemBuildComponentReactorComponent and would throw on any other
	/// item type. The three type checks are independent, and only the one matching the component's
	/// type runs.
	/// </summary>
	private void ReInit()
	{
		SetAllFalse();

		ItemBuildComponentReactorComponent item = (ItemBuildComponentReactorComponent)BuildComponent.ItemBuildComponent;

		if (item.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.REACTOR)
		{
			ReInitReactor();
		}
		if (item.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.COOLING)
		{
			ReInitCooling();
		}
		if (item.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.CONSOLE)
		{
			ReInitConsole();
		}
	}

	/// <summary>
	/// goConsoleNotWorking is not reset here; ReInitConsole and TryReInitMessages set it explicitly
	/// instead.
	/// </summary>
	private void SetAllFalse()
	{
		this.goPanelConnect.SetActive(false);
		this.goPanelReactor.SetActive(false);
		this.goPanelCooling.SetActive(false);
		this.goPanelConsole.SetActive(false);
		this.goPanelExploded.SetActive(false);
	}

	/// <summary>
	/// Deactivating the slots is what lets GetUIInfoSlot find them as free again, so calling this
	/// before rebuilding keeps the pools from growing every frame.
	/// </summary>
	private void ClearList()
	{
		foreach (UIBCReactorComponentInfoSlotPanelScript ui in uiInfoSlotsReactor)
		{
			ui.gameObject.SetActive(false);
		}
		foreach (UIBCReactorComponentInfoSlotPanelScript ui in uiInfoSlotsCooling)
		{
			ui.gameObject.SetActive(false);
		}
		foreach (UIBCReactorComponentInfoSlotPanelScript ui in uiInfoSlotsConsole)
		{
			ui.gameObject.SetActive(false);
		}

		this.msgTypesReInit.Clear();

		this.uiReactorSlotMeltDown = null;
	}

	private void ReInitReactor()
	{
		// An exploded reactor shows only the exploded panel and skips UpdatePanel, so no message
		// list is built during this call.
		if (this.BuildComponent.ReactorStateController.State == ReactorStateController.STATE.EXPLODED)
		{
			this.goPanelExploded.SetActive(true);
			return;
		}

		this.goPanelReactor.SetActive(true);
		UpdatePanel();
	}
	private void ReInitCooling()
	{
		// Cooling units need a connected reactor for any of their data, so without one only the
		// connect panel is shown.
		if (this.BuildComponent.ReactorComponentConnector.BuildComponentReactor == null)
		{
			//if there is no reactor Connected then show the connect panel
			this.goPanelConnect.SetActive(true);
			return;
		}

		// The exploded check uses the connected reactor's state, not this cooling unit's own
		// state.
		if (this.BuildComponent.ReactorComponentConnector.BuildComponentReactor.ReactorStateController.State == ReactorStateController.STATE.EXPLODED)
		{
			this.goPanelExploded.SetActive(true);
			return;
		}

		this.goPanelCooling.SetActive(true);
		UpdatePanel();
	}
	private void ReInitConsole()
	{
		// Same gating as ReInitCooling: no reactor means connect panel, and an exploded reactor
		// means exploded panel.
		if (this.BuildComponent.ReactorComponentConnector.BuildComponentReactor == null)
		{
			//if there is no reactor Connected then show the connect panel
			this.goPanelConnect.SetActive(true);
			return;
		}

		if (this.BuildComponent.ReactorComponentConnector.BuildComponentReactor.ReactorStateController.State == ReactorStateController.STATE.EXPLODED)
		{
			this.goPanelExploded.SetActive(true);
			return;
		}

		this.goPanelConsole.SetActive(true);

		// Overlay shown on the console panel while the console reports it is not working.
		this.goConsoleNotWorking.SetActive(!this.BuildComponent.IsConsoleWorking());

		// Controls only accept input for the main owner and while the console works; the other two
		// toggles below use the same condition.
		this.uiRadioButtonsReactorGeneration.SetEnabled(this.BuildComponent.NTIdentity.IsMainOwner() && this.BuildComponent.IsConsoleWorking());
		// Both the confirmed current value and the requested want value are passed, so the control
		// can show a pending change separately from the applied one.
		this.uiRadioButtonsReactorGeneration.SetMarkedAtIndex(this.BuildComponent.WantIntConsoleGeneration.CurrentValue, this.BuildComponent.WantIntConsoleGeneration.WantValue);

		this.uiButtonCheckMarkIsOnCooling.SetEnabled(this.BuildComponent.NTIdentity.IsMainOwner() && this.BuildComponent.IsConsoleWorking());
		this.uiButtonCheckMarkIsOnCooling.SetFromWantBool(this.BuildComponent.WantBoolConsoleCooling.CurrentValue, this.BuildComponent.WantBoolConsoleCooling.WantValue);
		
		this.uiButtonCheckMarkIsOnAlarm.SetEnabled(this.BuildComponent.NTIdentity.IsMainOwner() && this.BuildComponent.IsConsoleWorking());
		this.uiButtonCheckMarkIsOnAlarm.SetFromWantBool(this.BuildComponent.WantBoolConsoleAlarm.CurrentValue, this.BuildComponent.WantBoolConsoleAlarm.WantValue);
		
		UpdatePanel();
	}

	/// <summary>
	/// Rebuilds the message list from the component state. It returns early with no component and
	/// otherwise always calls ClearList first, so messages from the previous frame never pile up.
	/// </summary>
	private void TryReInitMessages()
	{
		if (this.BuildComponent == null)
		{
			return;
		}

		ItemBuildComponentReactorComponent item = (ItemBuildComponentReactorComponent)BuildComponent.ItemBuildComponent;

		ClearList();

		if (item.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.REACTOR)
		{
			// A missing rod takes precedence over an empty one. A rod counts as empty only when
			// its consume value is exactly 0.0f.
			if (this.BuildComponent.FuelRodController.IsEmpty())
			{
				this.msgTypesReInit.Add(MSG_TYPE.FUELROD_NOTINSTALLED);
			}
			else if (this.BuildComponent.FuelRodController.GetCurrentConsumeValue01() == 0.0f)
			{
				this.msgTypesReInit.Add(MSG_TYPE.FUELROD_EMPTY);
			}

			// Each link reports exactly one of the two states, so the reactor view always lists
			// both the cooling and the console link status.
			if (this.BuildComponent.ReactorComponentConnector.BuildComponentCooling == null)
			{
				this.msgTypesReInit.Add(MSG_TYPE.COOLING_NOT_CONNECTED);
			}
			else
			{
				this.msgTypesReInit.Add(MSG_TYPE.COOLING_CONNECTED);
			}
			if (this.BuildComponent.ReactorComponentConnector.BuildComponentConsole == null)
			{
				this.msgTypesReInit.Add(MSG_TYPE.CONSOLE_NOT_CONNECTED);
			}
			else
			{
				this.msgTypesReInit.Add(MSG_TYPE.CONSOLE_CONNECTED);
			}

			if (this.BuildComponent.ReactorStateController.State == ReactorStateController.STATE.EXPLODED)
			{
				this.msgTypesReInit.Add(MSG_TYPE.REACTOR_EXPLODED);
			}
			if (this.BuildComponent.ReactorStateController.State == ReactorStateController.STATE.DAMAGED)
			{
				this.msgTypesReInit.Add(MSG_TYPE.REACTOR_DAMAGED);
			}
			// Radiation is reported only for a damaged reactor that still holds a fuel rod, so a
			// damaged reactor with its rod removed shows REACTOR_DAMAGED alone.
			if (this.BuildComponent.ReactorStateController.State == ReactorStateController.STATE.DAMAGED && !this.BuildComponent.FuelRodController.IsEmpty())
			{
				this.msgTypesReInit.Add(MSG_TYPE.RADIATION);
			}
			if (this.BuildComponent.ReactorCore.IsMeltDownImminent())
			{
				this.msgTypesReInit.Add(MSG_TYPE.MELTDOWN_IMMINENT);
			}
			// Overheating needs both conditions: the core is heating up and the alarm limit is
			// exceeded.
			if (this.BuildComponent.ReactorCore.IsHeatUp && this.BuildComponent.ReactorCore.IsOverAlarmLimit())
			{
				this.msgTypesReInit.Add(MSG_TYPE.OVERHEATING);
			}

			// Fills the reactor pool; the list is sorted inside, so meltdown appears above the
			// fuel and link messages.
			ReInitFromMessageTypes(this.msgTypesReInit, this.parentUIInfoSlotsReactor, this.uiInfoSlotsReactor);
		}
		if (item.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.COOLING)
		{
			// The reactor-state checks read the reactor through ReactorComponentConnector, while
			// the connected or not-connected message below uses GetReactor. The two lookups are
			// separate calls.
			BuildComponentReactorComponent connectedReactor = this.BuildComponent.ReactorComponentConnector.BuildComponentReactor;
			if (connectedReactor != null)
			{
				if (connectedReactor.FuelRodController.IsEmpty())
				{
					this.msgTypesReInit.Add(MSG_TYPE.FUELROD_NOTINSTALLED);
				}
				else if (connectedReactor.FuelRodController.GetCurrentConsumeValue01() == 0.0f)
				{
					this.msgTypesReInit.Add(MSG_TYPE.FUELROD_EMPTY);
				}

				if (connectedReactor.ReactorStateController.State == ReactorStateController.STATE.EXPLODED)
				{
					this.msgTypesReInit.Add(MSG_TYPE.REACTOR_EXPLODED);
				}
				if (connectedReactor.ReactorStateController.State == ReactorStateController.STATE.DAMAGED)
				{
					this.msgTypesReInit.Add(MSG_TYPE.REACTOR_DAMAGED);
				}
				if (connectedReactor.ReactorStateController.State == ReactorStateController.STATE.DAMAGED && !connectedReactor.FuelRodController.IsEmpty())
				{
					this.msgTypesReInit.Add(MSG_TYPE.RADIATION);
				}

				if (connectedReactor.ReactorCore.IsMeltDownImminent())
				{
					this.msgTypesReInit.Add(MSG_TYPE.MELTDOWN_IMMINENT);
				}
				if (connectedReactor.ReactorCore.IsHeatUp && connectedReactor.ReactorCore.IsOverAlarmLimit())
				{
					this.msgTypesReInit.Add(MSG_TYPE.OVERHEATING);
				}
			}
			
			// REACTOR_NOT_CONNECTED or REACTOR_CONNECTED is added even when the state block above
			// was skipped.
			if (this.BuildComponent.GetReactor() == null)
			{
				this.msgTypesReInit.Add(MSG_TYPE.REACTOR_NOT_CONNECTED);
			}
			else
			{
				this.msgTypesReInit.Add(MSG_TYPE.REACTOR_CONNECTED);
			}

			// Three-way status: not connected wins over not working, and CONSOLE_CONNECTED is
			// added only when the console is both connected and working.
			if (!this.BuildComponent.IsConsoleConnected())
			{
				this.msgTypesReInit.Add(MSG_TYPE.CONSOLE_NOT_CONNECTED);
			}
			else if (!this.BuildComponent.IsConsoleWorking())
			{
				this.msgTypesReInit.Add(MSG_TYPE.CONSOLE_NOT_WORKING);
			}
			else
			{
				this.msgTypesReInit.Add(MSG_TYPE.CONSOLE_CONNECTED);
			}

			ReInitFromMessageTypes(this.msgTypesReInit, this.parentUIInfoSlotsCooling, this.uiInfoSlotsCooling);
		}
		if (item.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.CONSOLE)
		{
			// Mirrors the cooling branch but reports the cooling unit's status instead of the
			// console's.
			BuildComponentReactorComponent connectedReactor = this.BuildComponent.ReactorComponentConnector.BuildComponentReactor;
			if (connectedReactor != null)
			{
				if (connectedReactor.FuelRodController.IsEmpty())
				{
					this.msgTypesReInit.Add(MSG_TYPE.FUELROD_NOTINSTALLED);
				}
				else if (connectedReactor.FuelRodController.GetCurrentConsumeValue01() == 0.0f)
				{
					this.msgTypesReInit.Add(MSG_TYPE.FUELROD_EMPTY);
				}

				if (connectedReactor.ReactorStateController.State == ReactorStateController.STATE.EXPLODED)
				{
					this.msgTypesReInit.Add(MSG_TYPE.REACTOR_EXPLODED);
				}
				if (connectedReactor.ReactorStateController.State == ReactorStateController.STATE.DAMAGED)
				{
					this.msgTypesReInit.Add(MSG_TYPE.REACTOR_DAMAGED);
				}
				if (connectedReactor.ReactorStateController.State == ReactorStateController.STATE.DAMAGED && !connectedReactor.FuelRodController.IsEmpty())
				{
					this.msgTypesReInit.Add(MSG_TYPE.RADIATION);
				}

				if (connectedReactor.ReactorCore.IsMeltDownImminent())
				{
					this.msgTypesReInit.Add(MSG_TYPE.MELTDOWN_IMMINENT);
				}
				if (connectedReactor.ReactorCore.IsHeatUp && connectedReactor.ReactorCore.IsOverAlarmLimit())
				{
					this.msgTypesReInit.Add(MSG_TYPE.OVERHEATING);
				}
			}

			if (this.BuildComponent.GetReactor() == null)
			{
				this.msgTypesReInit.Add(MSG_TYPE.REACTOR_NOT_CONNECTED);
			}
			else
			{
				this.msgTypesReInit.Add(MSG_TYPE.REACTOR_CONNECTED);
			}

			// Its message types are what later turn the console's cooling label and warning icon
			// red in UpdatePanel.
			if (!this.BuildComponent.IsCoolingConnected())
			{
				this.msgTypesReInit.Add(MSG_TYPE.COOLING_NOT_CONNECTED);
			}
			else if (!this.BuildComponent.IsCoolingWorking())
			{
				this.msgTypesReInit.Add(MSG_TYPE.COOLING_NOT_WORKING);
			}
			else
			{
				this.msgTypesReInit.Add(MSG_TYPE.COOLING_CONNECTED);
			}

			ReInitFromMessageTypes(this.msgTypesReInit, this.parentUIInfoSlotsConsole, this.uiInfoSlotsConsole);

			// Refreshed every frame here as well, so the overlay follows changes in the console's
			// working state after ReInitConsole.
			this.goConsoleNotWorking.SetActive(!this.BuildComponent.IsConsoleWorking());
		}
	}

	/// <summary>
	/// Unity calls this every frame while the component is enabled, so the message list and
	/// displays are rebuilt continuously rather than on events.
	/// </summary>
	void Update()
	{
		UpdatePanel();
	}

	/// <summary>
	/// Public so it can be triggered outside the frame loop. Messages are rebuilt first because the
	/// console branch below reads msgTypesReInit.
	/// </summary>
	public void UpdatePanel()
	{
		if (this.BuildComponent == null)
		{
			return;
		}

		TryReInitMessages();

		ItemBuildComponentReactorComponent item = (ItemBuildComponentReactorComponent)BuildComponent.ItemBuildComponent;
		
		if (item.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.REACTOR)
		{
			ReactorCore reactorCore = this.BuildComponent.GetReactorCore();

			// The colour follows the alarm value, while the horizontal position follows the plain
			// temperature value; the two 0..1 values come from separate ReactorCore calls.
			this.imageTempIndicatorReactor.color = this.gradientTempertureCurrent.Evaluate(reactorCore.GetAlarmValue01());
			this.textTempCurrentReactor.color = this.gradientTextTempertureCurrent.Evaluate(reactorCore.GetAlarmValue01());

			this.rectTransformTempIndicatorReactor.anchoredPosition = new Vector2(reactorCore.GetValue01() * this.lengthTempPanelReactor, 0.0f);

			if(this.textTempCurrentReactor != null) {this.textTempCurrentReactor.text = TemperatureManager.GetMappedTemperatureString((int)reactorCore.TemperatureCurrent);}
			// The minimum label is always temperature 0 mapped through TemperatureManager, and the
			// maximum is the core's TemperatureMax truncated to an int.
			if(this.textTempMinReactor != null) {this.textTempMinReactor.text = TemperatureManager.GetMappedTemperatureString(0);}
			if(this.textTempMaxReactor != null) {this.textTempMaxReactor.text = TemperatureManager.GetMappedTemperatureString((int)reactorCore.TemperatureMax);}

			
			// Production is truncated to an int before formatting, e.g. 12.7 units becomes
			// "+12kWh". Anything that truncates to 0 shows "0kWh" with no plus sign, in the
			// disabled colour.
			float powerProduction = (int)this.BuildComponent.BCM.BCMPowerGeneratorController.GetCurrentProduceUnits();
			this.textPowerUnitsReactor.text = (powerProduction == 0.0f ? string.Empty : "+")+((int)powerProduction)+"kWh";
			this.textPowerUnitsReactor.color =  powerProduction == 0.0f ? MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED : MainManager.Constants.COLOR_TEXT_KWH_GENERATE;


			// Threshold markers share the current indicator's scale, so each marker sits at its
			// 0..1 value times the bar length.
			this.rectTransformTempIndicatorCoolingReactor.anchoredPosition = new Vector2(reactorCore.GetCoolingRequiredValue() * this.lengthTempPanelReactor, 0.0f);
			this.rectTransformTempIndicatorAlarmReactor.anchoredPosition = new Vector2(reactorCore.GetAlarmOnValue() * this.lengthTempPanelReactor, 0.0f);
			this.rectTransformTempIndicatorTooHotReactor.anchoredPosition = new Vector2(reactorCore.GetTooHotValue() * this.lengthTempPanelReactor, 0.0f);
			this.rectTransformTempIndicatorOperatingTemperatureReactor.anchoredPosition = new Vector2(reactorCore.GetOperatingTemperatureValueValue() * this.lengthTempPanelReactor, 0.0f);
			this.rectTransformTempIndicatorCriticalReactor.anchoredPosition = new Vector2(reactorCore.GetFastAlarmOnValue() * this.lengthTempPanelReactor, 0.0f);
		}
		if (item.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.COOLING)
		{
			
		}
		if (item.PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.CONSOLE)
		{
			ReactorCore reactorCore = this.BuildComponent.GetReactorCore();
			BuildComponentReactorComponent reactor = this.BuildComponent.GetReactor();

			// Without a core the console bar is reset to position 0 with the zero-end colours, and
			// all three temperature texts show "-".
			if(reactorCore == null) {

				this.imageTempIndicatorConsole.color = this.gradientTempertureCurrent.Evaluate(0);
				this.textTempCurrentConsole.color = this.gradientTextTempertureCurrent.Evaluate(0);

				this.rectTransformTempIndicatorConsole.anchoredPosition = new Vector2(0, 0.0f);

				this.textTempCurrentConsole.text = "-";
				this.textTempMinConsole.text = "-";
				this.textTempMaxConsole.text = "-";
				
			} else {
				this.imageTempIndicatorConsole.color = this.gradientTempertureCurrent.Evaluate(reactorCore.GetAlarmValue01());
				this.textTempCurrentConsole.color = this.gradientTextTempertureCurrent.Evaluate(reactorCore.GetAlarmValue01());

				this.rectTransformTempIndicatorConsole.anchoredPosition = new Vector2(reactorCore.GetValue01() * this.lengthTempPanelConsole, 0.0f);
				
				if(this.textTempCurrentConsole != null) {this.textTempCurrentConsole.text = TemperatureManager.GetMappedTemperatureString((int)reactorCore.TemperatureCurrent);}
				if(this.textTempMinConsole != null) {this.textTempMinConsole.text = TemperatureManager.GetMappedTemperatureString(0);}
				if(this.textTempMaxConsole != null) {this.textTempMaxConsole.text = TemperatureManager.GetMappedTemperatureString((int)reactorCore.TemperatureMax);}

				// Power on the console comes from the connected reactor's generator, not from the
				// console's own component.
				float powerProduction = (int)reactor.BCM.BCMPowerGeneratorController.GetCurrentProduceUnits();
				this.textPowerUnitsConsole.text = (powerProduction == 0.0f ? string.Empty : "+") + ((int)powerProduction) + "kWh";
				this.textPowerUnitsConsole.color =  powerProduction == 0.0f ? MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED : MainManager.Constants.COLOR_TEXT_KWH_GENERATE;

				this.rectTransformTempIndicatorCoolingConsole.anchoredPosition = new Vector2(reactorCore.GetCoolingRequiredValue() * this.lengthTempPanelConsole, 0.0f);
				this.rectTransformTempIndicatorAlarmConsole.anchoredPosition = new Vector2(reactorCore.GetAlarmOnValue() * this.lengthTempPanelConsole, 0.0f);
				this.rectTransformTempIndicatorTooHotConsole.anchoredPosition = new Vector2(reactorCore.GetTooHotValue() * this.lengthTempPanelConsole, 0.0f);
				this.rectTransformTempIndicatorOperatingTemperatureConsole.anchoredPosition = new Vector2(reactorCore.GetOperatingTemperatureValueValue() * this.lengthTempPanelConsole, 0.0f);
				this.rectTransformTempIndicatorCriticalConsole.anchoredPosition = new Vector2(reactorCore.GetFastAlarmOnValue() * this.lengthTempPanelConsole, 0.0f);

				// Warning styles are reset to normal every frame before the checks below, so a
				// warning disappears as soon as its message stops being produced.
				this.textCoolingMsgConsole.color = MainManager.Constants.COLOR_TEXT_GENERAL;
				this.imageWarningCoolingConsole.enabled = false;

				this.textOnMsgConsole.color =  MainManager.Constants.COLOR_TEXT_GENERAL;
				this.textOffMsgConsole.color =  MainManager.Constants.COLOR_TEXT_GENERAL;
				this.imageWarningOnOffConsole.enabled = false;

				// Depends on msgTypesReInit having been rebuilt by TryReInitMessages at the start
				// of this same call.
				if (this.msgTypesReInit.Contains(MSG_TYPE.COOLING_NOT_CONNECTED)
					|| this.msgTypesReInit.Contains(MSG_TYPE.COOLING_NOT_WORKING))
				{

					this.textCoolingMsgConsole.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
					this.imageWarningCoolingConsole.enabled = true;
				}
				
				// Only a missing rod marks the on/off labels as invalid; an empty rod does not.
				if (this.msgTypesReInit.Contains(MSG_TYPE.FUELROD_NOTINSTALLED))
				{
					this.textOnMsgConsole.color =  MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
					this.textOffMsgConsole.color =  MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
					this.imageWarningOnOffConsole.enabled = true;
				}

				this.imageItemFuelRodConsole.sprite = reactor.FuelRodController.ItemUnit.Item.PSIItem.ItemSprite;
				// The bar fill is the rod's consume value; since an exactly-zero value is what
				// triggers FUELROD_EMPTY, an empty rod shows an empty bar.
				this.imageBarFuelRodConsole.fillAmount = reactor.FuelRodController.GetCurrentConsumeValue01();

				// The warning icon and the bar background are mutually exclusive: the background
				// hides whenever the rod is missing or over done.
				this.imageWarningFuelRodConsole.enabled = reactor.FuelRodController.IsEmpty() || reactor.FuelRodController.IsOverDone();
				this.imageBarBackFuelRodConsole.enabled = !imageWarningFuelRodConsole.enabled;

				// Shows a count of one installed rod or zero.
				this.textItemFuelRodConsole.text = reactor.FuelRodController.IsEmpty() ? "0" : "1";
			}
		}

		// Pulses the warning icons: alpha is 0.5 plus half the shared warning timer, e.g.
		// CurrentTime 0.4 gives 0.7. The colour is copied from the cooling icon to the other two
		// so all three pulse in step. This runs for every component type.
		Color c = this.imageWarningCoolingConsole.color;
		c.a = 0.5f + (UIBCMMainPanelScript.WARNINGTIMER.CurrentTime * 0.5f);
		this.imageWarningCoolingConsole.color = c;
		this.imageWarningOnOffConsole.color = c;
		this.imageWarningFuelRodConsole.color = c;

		// Rewrites the meltdown slot from the reactor's live countdown; the slot is only set when
		// MELTDOWN_IMMINENT was added during this frame's rebuild.
		BuildComponentReactorComponent connectedReactor = this.BuildComponent.GetReactor();
		if (this.uiReactorSlotMeltDown != null && connectedReactor != null)
		{
			this.uiReactorSlotMeltDown.ReInit(LanguageManager.GetEntryAndReplaceValues("ui_ingame_bc_menu_reactorcomponent_infomsg_reactor_meltdown_imminent", connectedReactor.ReactorCore.GetMeltDownImminentTimeString()), true, false);
		}
	}

	/// <summary>
	/// Returns the first inactive slot in the pool, or creates one from the prefab under the parent
	/// when none is free, and activates it. After ClearList every slot is inactive, so slots are
	/// refilled in pool order.
	/// </summary>
	private UIBCReactorComponentInfoSlotPanelScript GetUIInfoSlot(Transform parent, List<UIBCReactorComponentInfoSlotPanelScript> list)
	{
		UIBCReactorComponentInfoSlotPanelScript result = null;
		foreach (UIBCReactorComponentInfoSlotPanelScript ui in list)
		{
			if (!ui.gameObject.activeSelf)
			{
				result = ui;
				break;
			}
		}
		if (result == null)
		{
			// Creates the slot from the prefab under the given parent; the pool list is passed
			// along with it.
			result = UITools.CreateAndLinkPanelPrefab<UIBCReactorComponentInfoSlotPanelScript>(this.prefabInfoSlot, parent, list);
		}

		result.gameObject.SetActive(true);
		
		return result;
	}

	/// <summary>
	/// Opens the selection panel with the candidates from
	/// BuildReactorManager.GetReactorsToConnectList; the chosen entry comes back through
	/// ButtonActionConnectComponentDirect.
	/// </summary>
	public void ButtonActionConnectComponent()
	{
		if (this.BuildComponent == null)
		{
			return;
		}
		MainManager.UIManager.UIBCSelectionPanelScript.ReInit(this.ButtonActionConnectComponentDirect, BuildReactorManager.GetReactorsToConnectList(this.BuildComponent), null, UIManager.POSITION_BUILDCOMPONENTMENU_NORMAL);
		AudioKeys.Play("aui_ui_click00");
	}

	/// <summary>
	/// Passes this component and the selected one to BuildReactorManager, which sends the connect
	/// request.
	/// </summary>
	private void ButtonActionConnectComponentDirect(BuildComponent item)
	{
		BuildReactorManager.NTSendBuildComponentReactorComponentConnectClient(this.BuildComponent, item);
	}

	/// <summary>
	/// Starts a repair of the stored component.
	/// </summary>
	public void ButtonActionRepair()
	{
		this.BuildComponent.Repair();
	}
	

	/// <summary>
	/// Sends the chosen generation index, then redraws the radio buttons from the want and current
	/// values right away so the pending choice is visible.
	/// </summary>
	private void ButtonActionReactorGeneration(int value)
	{
		if (this.BuildComponent == null)
		{
			return;
		}
		this.BuildComponent.NTSetReactorGenerationIndexClient(value);
		this.uiRadioButtonsReactorGeneration.SetMarkedAtIndex(this.BuildComponent.WantIntConsoleGeneration.CurrentValue, this.BuildComponent.WantIntConsoleGeneration.WantValue);
		AudioKeys.Play("aui_ui_checkbox00");
	}
	
	private void ButtonActionReactorIsCoolingOn(UIButtonCheckMark u)
	{
		if (this.BuildComponent == null)
		{
			return;
		}
		// Toggles the want value rather than the current one, so repeated clicks flip the pending
		// request even before the current value catches up.
		this.BuildComponent.NTSetReactorIsCoolingOnClient(!this.BuildComponent.WantBoolConsoleCooling.WantValue);
		this.uiButtonCheckMarkIsOnCooling.SetFromWantBool(this.BuildComponent.WantBoolConsoleCooling.CurrentValue, this.BuildComponent.WantBoolConsoleCooling.WantValue);
		AudioKeys.Play("aui_ui_checkbox00");
	}
	private void ButtonActionReactorIsAlarmOn(UIButtonCheckMark u)
	{
		if (this.BuildComponent == null)
		{
			return;
		}
		// Same toggle-on-want pattern as the cooling switch, applied to the alarm setting.
		this.BuildComponent.NTSetReactorIsAlarmOnClient(!this.BuildComponent.WantBoolConsoleAlarm.WantValue);
		this.uiButtonCheckMarkIsOnAlarm.SetFromWantBool(this.BuildComponent.WantBoolConsoleAlarm.CurrentValue, this.BuildComponent.WantBoolConsoleAlarm.WantValue);
		AudioKeys.Play("aui_ui_checkbox00");
	}
}
