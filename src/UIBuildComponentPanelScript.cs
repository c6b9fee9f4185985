/*
 * A Unity UI panel for the currently selected build component. It shows the component's name, icon
 * and health, its priority and forbid buttons, and an optional debug readout. Init runs once to
 * switch on and set up the type-specific sub-panels and to wire the priority buttons. ReInitOpen
 * or ReInit then store the component in BuildComponent and refresh the shared widgets from it.
 * Update re-reads health and debug values every frame for whatever component is stored. The button
 * handlers act on that same stored component, except the info button, which reads the main
 * player's current component.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBuildComponentPanelScript : MonoBehaviour
{
	/// <summary>
	/// Visibility of the whole panel goes through this object; SetActive simply forwards to it.
	/// </summary>
	[SerializeField]
	public UIShiftHider uiShiftHider;

	[SerializeField]
	public UIBCDefaultPanelScript UIBCDefaultPanelScript;

	[SerializeField]
	public UIBuildComponentCraftPanelScript UIBuildComponentCraftPanelScript;

	[SerializeField]
	public UIDoorPanelScript UIDoorPanelScript;

	[SerializeField]
	public UIBCWindowPanelScript UIBCWindowPanelScript;

	[SerializeField]
	public UIBedPanelScript UIBedPanelScript;

	[SerializeField]
	public UIPowerGeneratorPanelScript UIPowerGeneratorPanelScript;

	[SerializeField]
	public UIPowerStoragePanelScript UIPowerStoragePanelScript;

	[SerializeField]
	public UILightningProtectorPanelScript UILightningProtectorPanelScript;

	[SerializeField]
	public UIPumpJackPanelScript UIPumpJackPanelScript;

	[SerializeField]
	public UIScienceSciencePanelScript UIScienceSciencePanelScript;

	[SerializeField]
	public UIPowerSolarGeneratorPanelScript UIPowerSolarGeneratorPanelScript;

	[SerializeField]
	public UIPowerWindTurbinePanelScript UIPowerWindTurbinePanelScript;

	[SerializeField]
	public UIPowerSwitchPanelScript UIPowerSwitchPanelScript;

	[SerializeField]
	public UITestTargetPanelScript UITestTargetPanelScript;

	[SerializeField]
	public UIVentilationPanelScript UIVentilationPanelScript;

	[SerializeField]
	public UICoolingPanelScript UICoolingPanelScript;

	[SerializeField]
	public UIMineralResourceSensorPanelScript UIMineralResourceSensorPanelScript;

	[SerializeField]
	public UIArtilleryPanelScript UIArtilleryPanelScript;

	[SerializeField]
	public UIBuildComponentTurretPanelScript UIBuildComponentTurretPanelScript;

	[SerializeField]
	public UIBuildComponentGravePanelScript UIBuildComponentGravePanelScript;

	[SerializeField]
	public UIBCWeatherForecastMachinePanelScript UIBCWeatherForecastMachinePanelScript;

	[SerializeField]
	public UIBCTablePanelScript UIBCTablePanelScript;

	[SerializeField]
	public UIBCClothesPanelScript UIBCClothesPanelScript;

	[SerializeField]
	public UIBCPowerCableMPPanelScript UIBCPowerCableMPPanelScript;

	[SerializeField]
	public UIBCBeatificationPanelScript UIBCBeatificationPanelScript;

	[SerializeField]
	public UIBCSprinklerPanelScript UIBCSprinklerPanelScript;

	[SerializeField]
	public UIBCColonyStonePanelScript UIBCColonyStonePanelScript;

	[SerializeField]
	public UIBCResourceBurnerPanelScript UIBCResourceBurnerPanelScript;

	[SerializeField]
	public UIBCReactorComponentPanelScript UIBCReactorComponentPanelScript;

	[SerializeField]
	public UIBCDisposalPanelScript UIBCDisposalPanelScript;

	[SerializeField]
	public UIBCNestPanelScript UIBCNestPanelScript;

	[SerializeField]
	public UIBCNoticeBoardPanelScript UIBCNoticeBoardPanelScript;

	[SerializeField]
	public UIBCEntertainmentPanelScript UIBCEntertainmentPanelScript;

	[SerializeField]
	public UIBCOnWallPanelScript UIBCOnWallPanelScript;

	[SerializeField]
	public UIBCGatheringPointPanelScript UIBCGatheringPointPanelScript;

	[SerializeField]
	public UIBCInteractionPanelScript UIBCInteractionPanelScript;

	[SerializeField]
	public UIBCRadioComponentPanelScript UIBCRadioComponentPanelScript;

	[SerializeField]
	public UIBCSpaceProgramPanelScript UIBCSpaceProgramPanelScript;

	[SerializeField]
	public UIBCFeederPanelScript UIBCFeederPanelScript;

	[SerializeField]
	public UIBCAnimalCagePanelScript UIBCAnimalCagePanelScript;

	/// <summary>
	/// Receives the component's name and owner color, and a maximum length that SetNameMaxRange and
	/// SetPriorityActive shrink to make room for the priority and forbid buttons.
	/// </summary>
	[SerializeField]
	private UINamePanelResizer uiNamePanelResizer;

	[SerializeField]
	private Image imageItem;

	[SerializeField]
	private Image imageHealth;

	[SerializeField]
	private TextMeshProUGUI textHealth;

	[SerializeField]
	public UIBCMMainPanelScript UIBCMMainPanelScript;

	[SerializeField]
	public UIDebugTextInfoPanelScript UIDebugTextInfoPanelScript;

	/// <summary>
	/// Shown only when RGS is called with isDev true.
	/// </summary>
	[SerializeField]
	public UIMainSelectButtonPanelScript uiDebugButton;

	/// <summary>
	/// Wired in Init to ButtonActionPriorityUp and ButtonActionPriorityDown. Every refresh passes
	/// it the current priority together with the constant 9.
	/// </summary>
	[SerializeField]
	private UIPriorityButtonPanelScript uiPriorityButton;

	[SerializeField]
	private UIMainSelectButtonPanelScript uiSelectButtonForbid;

	[SerializeField]
	public UIBuildComponentCSPanelScript UIBuildComponentCSPanelScript;

	/// <summary>
	/// The component the panel currently shows. It is set by ReInitOpen and ReInit and may be null,
	/// in which case Update and the button handlers do nothing with it.
	/// </summary>
	public BuildComponent BuildComponent;

	/// <summary>
	/// After a layout rebuild, the width of this button row drives the width of
	/// imageLineInfoButtons, padded by xAddInfoButtons.
	/// </summary>
	[SerializeField]
	private RectTransform rectTransformInfoButtons;

	[SerializeField]
	private RectTransform imageLineInfoButtons;

	[SerializeField]
	private float xAddInfoButtons = 10f;

	/// <summary>
	/// Starting width used by SetNameMaxRange. SetPriorityActive starts from a literal 370 instead,
	/// so changing this field does not affect it.
	/// </summary>
	[SerializeField]
	private float MaxNamePanelRange = 370f;

	/// <summary>
	/// All parent GameObjects are switched on before any sub-panel Init call runs, so those calls
	/// happen with their hierarchy active. Only some of the sub-panels get an Init call.
	/// </summary>
	public void Init()
	{
		this.UIBCDefaultPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBuildComponentCraftPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIDoorPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBCWindowPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBedPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIPowerGeneratorPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIPowerStoragePanelScript.transform.parent.gameObject.SetActive(true);
		this.UILightningProtectorPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIPumpJackPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIScienceSciencePanelScript.transform.parent.gameObject.SetActive(true);
		this.UIPowerSolarGeneratorPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIPowerWindTurbinePanelScript.transform.parent.gameObject.SetActive(true);
		this.UIPowerSwitchPanelScript.transform.parent.gameObject.SetActive(true);
		this.UITestTargetPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIVentilationPanelScript.transform.parent.gameObject.SetActive(true);
		this.UICoolingPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIMineralResourceSensorPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIArtilleryPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBuildComponentTurretPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBuildComponentGravePanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBCWeatherForecastMachinePanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBCTablePanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBCClothesPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBCPowerCableMPPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBCBeatificationPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBCSprinklerPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBCColonyStonePanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBCResourceBurnerPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBCReactorComponentPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBCDisposalPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBCNestPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBCNoticeBoardPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBCEntertainmentPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBCOnWallPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBCGatheringPointPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBCInteractionPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBCRadioComponentPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBCSpaceProgramPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBCFeederPanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBCAnimalCagePanelScript.transform.parent.gameObject.SetActive(true);
		this.UIBuildComponentCraftPanelScript.Init();
		this.UIBCResourceBurnerPanelScript.Init();
		this.UITestTargetPanelScript.Init();
		this.UIScienceSciencePanelScript.Init();
		this.UIPowerSwitchPanelScript.Init();
		this.UIMineralResourceSensorPanelScript.Init();
		this.UIArtilleryPanelScript.Init();
		this.UIBuildComponentTurretPanelScript.Init();
		this.UILightningProtectorPanelScript.Init();
		this.UIBCSprinklerPanelScript.Init();
		this.UIBCReactorComponentPanelScript.Init();
		this.UIBCDisposalPanelScript.Init();
		this.UIBCNestPanelScript.Init();
		this.UIBCEntertainmentPanelScript.Init();
		this.UIBCOnWallPanelScript.Init();
		this.UIBCGatheringPointPanelScript.Init();
		this.UIBedPanelScript.Init();
		this.UIBuildComponentGravePanelScript.Init();
		this.UIBCNoticeBoardPanelScript.Init();
		this.UIBCInteractionPanelScript.Init();
		this.UIBCRadioComponentPanelScript.Init();
		this.UIBCSpaceProgramPanelScript.Init();
		this.UIBCColonyStonePanelScript.Init();
		this.UIBCFeederPanelScript.Init();
		this.UIBCAnimalCagePanelScript.Init();
		// The main sub-panel is initialised after the type-specific ones. After that, the priority
		// button receives its up and down handlers.
		this.UIBCMMainPanelScript.Init();
		this.uiPriorityButton.Init(ButtonActionPriorityUp, ButtonActionPriorityDown);
	}

	/// <summary>
	/// The isDev flag controls the debug button and is passed on to the artillery panel. The debug
	/// text panel is hidden on every call, whatever the flag, until ButtonActionDebug reopens it.
	/// </summary>
	public void RGS(bool isDev)
	{
		this.UIArtilleryPanelScript.RGS(isDev);
		this.uiDebugButton.gameObject.SetActive(isDev);
		this.UIDebugTextInfoPanelScript.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Used when the panel is opened. It differs from ReInit in three ways: it calls ReInitOpen on
	/// the main sub-panel, it does not call SetPriorityActive, and it skips the CS panel. Because
	/// SetPriorityActive is skipped, the priority and forbid buttons keep whatever visibility and
	/// enabled state they had, and only their values are refreshed. With a null component, the
	/// field is cleared and every widget keeps its previous content.
	/// </summary>
	public void ReInitOpen(BuildComponent buildComponent)
	{
		this.BuildComponent = buildComponent;
		if (!(buildComponent == null))
		{
			// The length limit is set before the new name reaches the resizer.
			this.SetNameMaxRange();
			// The name panel color comes from the general materials of the component's owner.
			this.uiNamePanelResizer.ReInit(buildComponent.GetName(), AIPlayerManager.GetGeneralMaterials(buildComponent.NTIdentity.OwnerID).MCs.ColorMenuNamePanels);
			this.imageItem.sprite = buildComponent.ItemBuildComponent.PSIItem.ItemSprite;
			this.UIBCMMainPanelScript.ReInitOpen(buildComponent);
			this.RecheckHealth(buildComponent);
			this.uiPriorityButton.ReInit(this.BuildComponent.BCM.BCMPriorityController.Priority, 9);
			this.uiSelectButtonForbid.SetImageSelectedRed(this.BuildComponent.BCM.IsForbid());
		}
	}

	/// <summary>
	/// The fuller refresh. Besides the shared widgets, it decides which buttons are visible and
	/// updates the CS panel.
	/// </summary>
	public void ReInit(BuildComponent buildComponent)
	{
		this.BuildComponent = buildComponent;
		if (!(buildComponent == null))
		{
			this.SetNameMaxRange();
			this.uiNamePanelResizer.ReInit(buildComponent.GetName(), AIPlayerManager.GetGeneralMaterials(buildComponent.NTIdentity.OwnerID).MCs.ColorMenuNamePanels);
			this.imageItem.sprite = buildComponent.ItemBuildComponent.PSIItem.ItemSprite;
			this.UIBCMMainPanelScript.ReInit(buildComponent);
			this.RecheckHealth(buildComponent);
			// SetPriorityActive calls SetMaxLength again, so its value replaces the one from
			// SetNameMaxRange. Take a craft component with forbid allowed and the default field
			// value of 370: SetNameMaxRange sets 370-35-30=305, then SetPriorityActive sets
			// 370-30-30=310, and 310 stays.
			this.SetPriorityActive();
			this.UIBuildComponentCSPanelScript.ReInitFromBuildComponent(this.BuildComponent);
		}
	}

	/// <summary>
	/// Shows the priority button only for craft, science, resource burner and feeder components.
	/// Even when the button is hidden, its enabled state and value are still refreshed. Each
	/// visible button takes 30 off the name length. Both buttons are clickable only for the main
	/// owner.
	/// </summary>
	private void SetPriorityActive()
	{
		if (this.BuildComponent == null)
		{
			return;
		}
		float nameLength = 370f;
		// Unlike SetNameMaxRange, this type check includes the feeder. A feeder therefore loses 30
		// here but nothing for priority there.
		if (this.BuildComponent is BuildComponentCraft || this.BuildComponent is BuildComponentScience || this.BuildComponent is BuildComponentResourceBurner || this.BuildComponent is BuildComponentFeeder)
		{
			this.uiPriorityButton.gameObject.SetActive(true);
			this.uiPriorityButton.SetEnabled(this.BuildComponent.NTIdentity.IsMainOwner());
			this.uiPriorityButton.ReInit(this.BuildComponent.BCM.BCMPriorityController.Priority, 9);
			nameLength -= 30f;
		}
		else
		{
			this.uiPriorityButton.gameObject.SetActive(false);
			this.uiPriorityButton.SetEnabled(this.BuildComponent.NTIdentity.IsMainOwner());
			this.uiPriorityButton.ReInit(this.BuildComponent.BCM.BCMPriorityController.Priority, 9);
		}
		if (this.BuildComponent.BCM.IsForbidAllowed())
		{
			this.uiSelectButtonForbid.gameObject.SetActive(true);
			this.uiSelectButtonForbid.SetEnabled(this.BuildComponent.NTIdentity.IsMainOwner());
			nameLength -= 30f;
		}
		else
		{
			this.uiSelectButtonForbid.gameObject.SetActive(false);
		}
		this.uiNamePanelResizer.SetMaxLength(nameLength);
		this.uiSelectButtonForbid.SetImageSelectedRed(this.BuildComponent.BCM.IsForbid());
		LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformInfoButtons);
		this.imageLineInfoButtons.sizeDelta = new Vector2(this.xAddInfoButtons + this.rectTransformInfoButtons.sizeDelta.x, this.imageLineInfoButtons.sizeDelta.y);
	}

	/// <summary>
	/// Reserves 35 for the priority types and 30 when forbidding is allowed. Craft, science and
	/// resource burner with forbid allowed give MaxNamePanelRange-65.
	/// </summary>
	private void SetNameMaxRange()
	{
		if (this.BuildComponent == null)
		{
			return;
		}
		float range = this.MaxNamePanelRange;
		if (this.BuildComponent is BuildComponentCraft || this.BuildComponent is BuildComponentScience || this.BuildComponent is BuildComponentResourceBurner)
		{
			range -= 35f;
		}
		if (this.BuildComponent.BCM.IsForbidAllowed())
		{
			range -= 30f;
		}
		this.uiNamePanelResizer.SetMaxLength(range);
	}

	/// <summary>
	/// Health is polled every frame instead of being pushed, so damage shows while the panel stays
	/// open.
	/// </summary>
	private void Update()
	{
		if (this.BuildComponent != null)
		{
			this.RecheckHealth(this.BuildComponent);
		}
		this.UpdateDebug();
	}

	/// <summary>
	/// Sets the bar fill from current health divided by max health, and the text from both values
	/// rounded to whole numbers. For example, 47.6 of 120 gives a fill of about 0.397 and the text
	/// "48/120". The argument itself is dereferenced, so callers check it for null first. A missing
	/// status controller leaves both widgets unchanged.
	/// </summary>
	public void RecheckHealth(BuildComponent buildComponent)
	{
		if (!(buildComponent.BuildComponentStatusController == null))
		{
			this.imageHealth.fillAmount = buildComponent.BuildComponentStatusController.GetCurrentHealth() / buildComponent.BuildComponentStatusController.MaxHealth;
			this.textHealth.text = (int)Mathf.Round(buildComponent.BuildComponentStatusController.GetCurrentHealth()) + "/" + (int)Mathf.Round(buildComponent.BuildComponentStatusController.MaxHealth);
		}
	}

	/// <summary>
	/// Reads the main player's current build component rather than the BuildComponent field, and
	/// does nothing when that is null.
	/// </summary>
	public void ButtonActionInfo()
	{
		BuildComponent currentBuildComponent = MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponent;
		if (!(currentBuildComponent == null))
		{
			MainManager.UIManager.UIItemInfoPanelScript.ReInit(currentBuildComponent.ItemBuildComponent, UIManager.POSITION_BUILDCOMPONENTMENU_NORMAL, -1f);
			AudioKeys.Play("aui_ui_click00");
		}
	}

	/// <summary>
	/// Closing works by clearing the mode through the mode change manager, not by hiding this
	/// object directly.
	/// </summary>
	public void ButtonActionClose()
	{
		MainManager.ModeChangeManager.SetModeNull();
		AudioKeys.Play("aui_ui_click00");
	}

	/// <summary>
	/// Raises priority by one step, then redisplays whatever priority the controller now reports.
	/// </summary>
	public void ButtonActionPriorityUp()
	{
		if (!(this.BuildComponent == null))
		{
			this.BuildComponent.BCM.BCMPriorityController.ChangePriority(1);
			this.uiPriorityButton.ReInit(this.BuildComponent.BCM.BCMPriorityController.Priority, 9);
			AudioKeys.Play("aui_ui_click00");
		}
	}

	/// <summary>
	/// Mirrors ButtonActionPriorityUp with a step of -1 and the deeper click sound.
	/// </summary>
	public void ButtonActionPriorityDown()
	{
		if (!(this.BuildComponent == null))
		{
			this.BuildComponent.BCM.BCMPriorityController.ChangePriority(-1);
			this.uiPriorityButton.ReInit(this.BuildComponent.BCM.BCMPriorityController.Priority, 9);
			AudioKeys.Play("aui_ui_click00_deep");
		}
	}

	/// <summary>
	/// Sends the forbid toggle through the module. The click sound is chosen from IsForbid as read
	/// immediately after that call. The forbid button highlight is not refreshed here.
	/// </summary>
	public void ButtonActionForbid()
	{
		if (!(this.BuildComponent == null))
		{
			this.BuildComponent.BCM.SendNTUpdateStateBuildForbidModuleClient();
			if (this.BuildComponent.BCM.BCMForbidController.IsForbid)
			{
				AudioKeys.Play("aui_ui_click00");
			}
			else
			{
				AudioKeys.Play("aui_ui_click00_deep");
			}
		}
	}

	/// <summary>
	/// Switches to move mode only when BuildMoveManager accepts the stored component. Otherwise
	/// nothing happens, not even a sound.
	/// </summary>
	public void ButtonActionMoveBuildComponent()
	{
		if (BuildMoveManager.IsBuildComponentValidMove(this.BuildComponent))
		{
			MainManager.ModeChangeManager.SetModeMoveBuildComponent(this.BuildComponent);
			AudioKeys.Play("aui_ui_click00");
		}
	}

	/// <summary>
	/// The click plays whether or not the cancel attempt succeeds.
	/// </summary>
	public void ButtonActionMoveBuildComponentCancel()
	{
		BuildMoveManager.TryCancelBuildComponentMoveClient(this.BuildComponent);
		AudioKeys.Play("aui_ui_click00");
	}

	/// <summary>
	/// Of all the sub-panels, only the power switch panel is cleared when the mode change manager
	/// calls this.
	/// </summary>
	public void SetNullFromModeChangeManager()
	{
		this.UIPowerSwitchPanelScript.SetNull();
	}

	public void ButtonActionDebug()
	{
		this.UIDebugTextInfoPanelScript.ReInit();
	}

	/// <summary>
	/// Only the shift hider's state changes, so the component reference and the per-frame Update
	/// polling stay as they are.
	/// </summary>
	public void SetActive(bool isActive)
	{
		this.uiShiftHider.SetActive(isActive);
	}

	/// <summary>
	/// Rebuilds the debug text every frame, but only while the debug panel is active and a
	/// component is stored. Otherwise the previous text stays. Components that are not craft or
	/// nest, and crafts without a current job, produce an empty string.
	/// </summary>
	private void UpdateDebug()
	{
		if (!this.UIDebugTextInfoPanelScript.IS_ACTIVE || this.BuildComponent == null)
		{
			return;
		}
		string text = string.Empty;
		if (this.BuildComponent is BuildComponentCraft)
		{
			BuildComponentCraft buildComponentCraft = (BuildComponentCraft)this.BuildComponent;
			if (buildComponentCraft.CraftInfo.CurrentCraftJob != null)
			{
				// Each craft line is a short label followed by one value from the current craft
				// job or from the NT progress controller.
				text = text + "Item: " + buildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.Item.PSIItem.Title + "\n";
				string textBeforeProgressTime = text;
				text = textBeforeProgressTime + "PT: " + buildComponentCraft.CraftInfo.CurrentCraftJob.GetProgressTime() + "\n";
				string textBeforeSkill = text;
				text = textBeforeSkill + "Skill: " + buildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.SkillValue + "\n";
				string textBeforeTimeStamp = text;
				text = textBeforeTimeStamp + "NTPC: TimeS: " + buildComponentCraft.NTProgressController.TimeStampStart + "\n";
				string textBeforeRequiredUnits = text;
				text = textBeforeRequiredUnits + "NTPC: RequU: " + buildComponentCraft.NTProgressController.RequiredUnits + "\n";
				string textBeforeWorkerUnits = text;
				text = textBeforeWorkerUnits + "NTPC: WorkU: " + buildComponentCraft.NTProgressController.CurrentWorkerUnits + "\n";
				string textBeforeAchievedUnits = text;
				text = textBeforeAchievedUnits + "NTPC: ACHIU: " + buildComponentCraft.NTProgressController.AchievedUnits + "\n";
				string textBeforeWorkerConnected = text;
				text = textBeforeWorkerConnected + "NTPC: WorkC: " + buildComponentCraft.NTProgressController.IsWorkerConnected + "\n";
			}
		}
		else if (this.BuildComponent is BuildComponentNest)
		{
			BuildComponentNest buildComponentNest = (BuildComponentNest)this.BuildComponent;
			// The nest and herd checks are separate ifs rather than an else-if, so each matching
			// controller type appends its own block.
			if (buildComponentNest.LinkedAIController is AIControllerAnimalNest)
			{
				AIControllerAnimalNest aIControllerAnimalNest = (AIControllerAnimalNest)buildComponentNest.LinkedAIController;
				// The "0.##" format keeps at most two decimals and drops trailing zeros, so
				// 3.14159 prints as "3.14" and 5.0 as "5".
				text = text + "A_NextAttack: " + aIControllerAnimalNest.AICAnimalNestAttackEventController.NTTimerRespawn.GetTimeLeftFloat().ToString("0.##") + "\n";
				text = text + "A_CheckAttack: " + aIControllerAnimalNest.AICAnimalNestAttackEventController.NTTimerCheckAttack.GetTimeLeftFloat().ToString("0.##") + "\n";
				text = text + "A_CheckQuit: " + aIControllerAnimalNest.AICAnimalNestAttackEventController.NTTimerCheckQuitEvent.GetTimeLeftFloat().ToString("0.##") + "\n";
				string textBeforeRequiredCount = text;
				// The required count is MaxUnits times RequiredUnitsFactor, cut to an int. With
				// MaxUnits 12, a factor of 0.5 gives "6/12" and a factor of 0.4 gives 4.8, printed
				// as "4/12".
				text = textBeforeRequiredCount + "A_ReqCount: " + (int)((float)aIControllerAnimalNest.AICAnimalNestAttackEventController.MaxUnits * aIControllerAnimalNest.GetAIInfo().AIAnimalNestAttackEventInfo.RequiredUnitsFactor) + "/" + aIControllerAnimalNest.AICAnimalNestAttackEventController.MaxUnits + "\n";
				text = text + "D_TimerAfterEvent: " + aIControllerAnimalNest.AICAnimalNestDefendEventController.NTTimerWaitAfterEvent.GetTimeLeftFloat().ToString("0.##") + "\n";
				string textBeforeNestThreshold = text;
				text = textBeforeNestThreshold + "D_Threshold: " + aIControllerAnimalNest.AICAnimalNestDefendEventController.EventTrigger.Threshold + "\n";
				text = text + "D_CheckQuit: " + aIControllerAnimalNest.AICAnimalNestDefendEventController.NTTimerQuitEvent.GetTimeLeftFloat().ToString("0.##") + "\n";
				string textBeforeNestCurrent = text;
				text = textBeforeNestCurrent + "D_Current: " + aIControllerAnimalNest.AICAnimalNestDefendEventController.EventTrigger.CurrentValue + "\n";
			}
			if (buildComponentNest.LinkedAIController is AIControllerAnimalHerd)
			{
				// Herd controllers report the defend timers and trigger values as well as the
				// evolve controller's active flag and timers. They have no attack block.
				AIControllerAnimalHerd aIControllerAnimalHerd = (AIControllerAnimalHerd)buildComponentNest.LinkedAIController;
				text = text + "D_TimerAfterEvent: " + aIControllerAnimalHerd.AICAnimalNestDefendEventController.NTTimerWaitAfterEvent.GetTimeLeftFloat().ToString("0.##") + "\n";
				string textBeforeHerdThreshold = text;
				text = textBeforeHerdThreshold + "D_Threshold: " + aIControllerAnimalHerd.AICAnimalNestDefendEventController.EventTrigger.Threshold + "\n";
				text = text + "D_CheckQuit: " + aIControllerAnimalHerd.AICAnimalNestDefendEventController.NTTimerQuitEvent.GetTimeLeftFloat().ToString("0.##") + "\n";
				string textBeforeHerdCurrent = text;
				text = textBeforeHerdCurrent + "D_Current: " + aIControllerAnimalHerd.AICAnimalNestDefendEventController.EventTrigger.CurrentValue + "\n";
				string textBeforeEvolveActive = text;
				text = textBeforeEvolveActive + "E_IsActive: " + aIControllerAnimalHerd.AICEvolveController.IsActive + "\n";
				text = text + "E_Time: " + aIControllerAnimalHerd.AICEvolveController.NTTimerEvolveNext.GetTimeLeftFloat().ToString("0.##") + "\n";
				text = text + "E_AfterAttack " + aIControllerAnimalHerd.AICEvolveController.NTTimerEvolveAfterAttack.GetTimeLeftFloat().ToString("0.##") + "\n";
				text = text + "E_Check " + aIControllerAnimalHerd.AICEvolveController.NTTimerEvolveCheck.GetTimeLeftFloat().ToString("0.##") + "\n";
			}
		}
		// The whole text is replaced each frame rather than appended to.
		this.UIDebugTextInfoPanelScript.textDebugValues.text = text;
	}
}
