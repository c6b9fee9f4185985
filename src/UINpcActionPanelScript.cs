/*
 * The detail panel for the selected creature, which is either an Npc or an Animal. Init links six
 * tab buttons to handlers that each show one sub-panel, and starts on the general tab.
 * ReInitFromCreature binds the creature and pushes it into the sub-panels; for animals and for
 * NPCs the player may not control, it hides tabs or disables controls. Update refreshes the status
 * sub-panels every frame while the shift hider is active. Before any tab is shown,
 * SetAllPanelsActiveFalse hides every sub-panel and closes the popups tied to them.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UINpcActionPanelScript : MonoBehaviour
{
	/// <summary>
	/// The tab currently shown. Its enum value also serves as the tab button index that
	/// ResetButtonType passes to UISwitchButtonsPanel.
	/// </summary>
	public UINpcActionPanelScript.BUTTON_TYPE ButtonType;

	[SerializeField]
	public UIShiftHider uiShiftHider;

	[SerializeField]
	private GameObject goDebug;

	[SerializeField]
	public TextMeshProUGUI textID;

	[SerializeField]
	public UICreatureGEOverviewPanelScript UICreatureGEOverviewPanelScript;

	[SerializeField]
	public UINpcActionSKPanelScript UINpcActionSKPanelScript;

	[SerializeField]
	public UICreatureSEOverviewPanelScript UICreatureSEOverviewPanelScript;

	[SerializeField]
	public UICreatureSMOverviewPanelScript UICreatureSMOverviewPanelScript;

	[SerializeField]
	public UICreatureSROverviewPanelScript UICreatureSROverviewPanelScript;

	[SerializeField]
	public UINpcClothesPanelScript UINpcClothesPanelScript;

	[SerializeField]
	public UICreatureCIOverviewPanelScript UICreatureCIOverviewPanelScript;

	[SerializeField]
	public UISwitchButtonsSelect UISwitchButtonsPanel;

	[SerializeField]
	public UICreatureCSActionsPanelScript UICreatureCSActionsPanelScript;

	[SerializeField]
	public UICreatureATOverviewPanelScript UICreatureATOverviewPanelScript;

	[SerializeField]
	private UINpcFaceSetPanelScript UINpcFaceSetPanelScript;

	[SerializeField]
	private Image imageGender;

	[SerializeField]
	private UINamePanelResizer uiNamePanelResizer;

	[SerializeField]
	public UINpcActionJobSelectPanelScript UINpcActionJobSelectPanelScript;

	[SerializeField]
	public UICreatureFoodSleepPanelScript UICreatureFoodSleepPanelScript;

	[SerializeField]
	public UINpcActionItemSideInfoPanelScript UINpcActionItemSideInfoPanelScript;

	[SerializeField]
	private UIMainSelectButtonPanelScript uiButtonEdit;

	[SerializeField]
	private UIMainSelectButtonPanelScript uiButtonDebug;

	[SerializeField]
	private GameObject goIconLeader;

	/// <summary>
	/// CreatureCurrent is the bound creature, and NpcCurrent and AnimalCurrent are that same object
	/// cast to its subtype. At most one of the two casts is non-null.
	/// </summary>
	public Creature CreatureCurrent;

	public Npc NpcCurrent;

	public Animal AnimalCurrent;

	public void Init()
	{
		this.goIconLeader.gameObject.SetActive(false);
		this.UICreatureCSActionsPanelScript.Init();
		this.UICreatureGEOverviewPanelScript.Init();
		this.UINpcActionSKPanelScript.Init();
		this.UICreatureSEOverviewPanelScript.Init();
		this.UICreatureSMOverviewPanelScript.Init();
		this.UICreatureSROverviewPanelScript.Init();
		this.UINpcActionJobSelectPanelScript.ReInit(null);
		this.UINpcClothesPanelScript.Init();
		// The order of these actions has to match BUTTON_TYPE (GE=0 through RS=5), because tab
		// indices and enum values are used interchangeably.
		this.UISwitchButtonsPanel.Init(new Action[]
		{
			new Action(this.ButtonActionGeneral),
			new Action(this.ButtonActionSkills),
			new Action(this.ButtonActionStatus),
			new Action(this.ButtonActionNeeds),
			new Action(this.ButtonActionClothes),
			new Action(this.ButtonActionRelationShip)
		});
		// Starts on the first tab. Calling the button handler also shows the general panel and
		// plays the switch sound.
		this.UISwitchButtonsPanel.SetButtonClickedAtIndex(0);
		this.ButtonActionGeneral();
		this.UICreatureATOverviewPanelScript.gameObject.SetActive(false);
		this.goDebug.SetActive(false);
		this.textID.enabled = false;
	}

	/// <summary>
	/// Shows the dev-only controls when isDev is true: the debug button here and the dev section of
	/// the clothes panel.
	/// </summary>
	public void RGS(bool isDev)
	{
		this.uiButtonDebug.gameObject.SetActive(isDev);
		this.UINpcClothesPanelScript.RGS(isDev);
	}

	public void ReInitFromCreature(Creature creature)
	{
		this.CreatureCurrent = creature;
		// The type checks leave both casts null when the creature is null or is neither subtype.
		this.NpcCurrent = ((!(this.CreatureCurrent is Npc)) ? null : ((Npc)this.CreatureCurrent));
		this.AnimalCurrent = ((!(this.CreatureCurrent is Animal)) ? null : ((Animal)this.CreatureCurrent));
		// With no creature, only the job selection is cleared. The other sub-panels keep their
		// previous content before Update runs.
		if (this.CreatureCurrent == null)
		{
			this.UINpcActionJobSelectPanelScript.ReInit(null);
		}
		else if (this.AnimalCurrent != null)
		{
			bool isPet = this.AnimalCurrent.AnimalStatusController.IsPet();
			// Animals lose tabs 1, 3 and 5 (skills, needs, relationships). Only pets get a job
			// selection, the edit button and the food and sleep panel.
			this.UISwitchButtonsPanel.SetButtonsActiveFalse(new int[]
			{
				1,
				3,
				5
			});
			this.UINpcClothesPanelScript.goThis.SetActive(false);
			this.UINpcActionJobSelectPanelScript.ReInit((!isPet) ? null : this.AnimalCurrent);
			this.UICreatureGEOverviewPanelScript.ReInit(this.AnimalCurrent);
			this.UINpcFaceSetPanelScript.ReInitFromCreature(this.AnimalCurrent, false);
			this.InitNameAndSoOn();
			this.UINpcActionItemSideInfoPanelScript.ReInit(null);
			this.UICreatureCIOverviewPanelScript.ReInit(this.AnimalCurrent);
			this.UICreatureCIOverviewPanelScript.ReInit(this.AnimalCurrent.CreatureCombatController, null);
			this.UICreatureATOverviewPanelScript.ReInitPanel(this.AnimalCurrent.AnimalAttributeController);
			this.UICreatureCSActionsPanelScript.ReInit(this.AnimalCurrent);
			// If the current tab is SK, SM or RS, which are hidden for animals, the panel switches
			// to general without firing the button action, so no sound plays.
			if (this.ButtonType != UINpcActionPanelScript.BUTTON_TYPE.GE && this.ButtonType != UINpcActionPanelScript.BUTTON_TYPE.SE && this.ButtonType != UINpcActionPanelScript.BUTTON_TYPE.CL)
			{
				this.UISwitchButtonsPanel.SetButtonClickedAtIndexWithOutAction(0);
				this.ActionGeneral();
			}
			this.uiButtonEdit.SetEnabled(isPet);
			this.UINpcActionItemSideInfoPanelScript.SetEnabled(false);
			this.UICreatureFoodSleepPanelScript.SetEnabled(isPet);
			this.textID.text = "id: " + this.AnimalCurrent.NTIdentity.ID.ToString();
		}
		else if (this.NpcCurrent != null)
		{
			// An empty exclusion list re-enables every tab, and the clothes panel is shown again
			// for NPCs.
			this.UISwitchButtonsPanel.SetAllButtonsActiveTrue(new int[0]);
			this.UINpcClothesPanelScript.goThis.SetActive(true);
			this.UINpcActionJobSelectPanelScript.ReInit(this.NpcCurrent);
			this.UINpcClothesPanelScript.ReInit(this.NpcCurrent);
			this.UICreatureGEOverviewPanelScript.ReInit(this.NpcCurrent);
			this.UINpcActionSKPanelScript.ReInit(this.NpcCurrent);
			this.UICreatureCIOverviewPanelScript.ReInit(this.NpcCurrent);
			this.UICreatureCIOverviewPanelScript.ReInit(this.NpcCurrent.CreatureCombatController, this.NpcCurrent.NpcItemUseController);
			this.UICreatureATOverviewPanelScript.ReInitPanel(this.NpcCurrent.NpcAttributeController);
			this.UINpcFaceSetPanelScript.ReInitFromCreature(this.NpcCurrent, false);
			this.InitNameAndSoOn();
			this.UICreatureCSActionsPanelScript.ReInit(this.NpcCurrent);
			this.UINpcActionItemSideInfoPanelScript.ReInit(this.NpcCurrent);
			this.UINpcActionItemSideInfoPanelScript.ReInitValues(this.NpcCurrent.NpcItemUseController);
			// Edit, item side info and food and sleep are enabled only for NPCs owned by the main
			// player, or for any NPC when IS_MAIN_CONTROL_HOSTILE_NPCS is set. An NPC whose
			// interaction is blocked also has its item side info disabled.
			if (!this.NpcCurrent.NTIdentity.IsMainOwner() && !Settings.IS_MAIN_CONTROL_HOSTILE_NPCS)
			{
				this.uiButtonEdit.SetEnabled(false);
				this.UINpcActionItemSideInfoPanelScript.SetEnabled(false);
				this.UICreatureFoodSleepPanelScript.SetEnabled(false);
			}
			else
			{
				this.uiButtonEdit.SetEnabled(true);
				this.UINpcActionItemSideInfoPanelScript.SetEnabled(true);
				this.UICreatureFoodSleepPanelScript.SetEnabled(true);
				if (this.NpcCurrent.IsInteractionBlocked())
				{
					this.UINpcActionItemSideInfoPanelScript.SetEnabled(false);
				}
			}
			this.textID.text = "id: " + this.NpcCurrent.NTIdentity.ID.ToString();
		}
		// Runs Update straight away so the status sub-panels are filled in this frame rather than
		// the next.
		this.Update();
	}

	/// <summary>
	/// Requires NpcCurrent to be set, because it reads that NPC's item use and combat controllers
	/// directly.
	/// </summary>
	public void ReInitWeapons()
	{
		this.UINpcActionItemSideInfoPanelScript.ReInitValues(this.NpcCurrent.NpcItemUseController);
		this.UICreatureCIOverviewPanelScript.ReInit(this.NpcCurrent.CreatureCombatController, this.NpcCurrent.NpcItemUseController);
	}

	/// <summary>
	/// The generic attribute controller lookup lets this work for animals too. The combat info
	/// refresh runs only for NPCs, since it needs an item use controller.
	/// </summary>
	public void ReInitAttributes()
	{
		this.UICreatureATOverviewPanelScript.ReInitPanel(Creature.TryGetCreatureAttributeController(this.CreatureCurrent));
		if (this.NpcCurrent != null)
		{
			this.UICreatureCIOverviewPanelScript.ReInit(this.NpcCurrent.CreatureCombatController, this.NpcCurrent.NpcItemUseController);
		}
	}

	/// <summary>
	/// NULL is ignored. SM and SK also show their panel here; for other types, only ButtonType and
	/// the button highlight change.
	/// </summary>
	public void ResetButtonType(UINpcActionPanelScript.BUTTON_TYPE buttonType)
	{
		if (buttonType == UINpcActionPanelScript.BUTTON_TYPE.NULL)
		{
			return;
		}
		this.ButtonType = buttonType;
		this.UISwitchButtonsPanel.SetButtonClickedAtIndexWithOutAction((int)buttonType);
		if (buttonType == UINpcActionPanelScript.BUTTON_TYPE.SM)
		{
			this.ActionNeeds();
		}
		if (buttonType == UINpcActionPanelScript.BUTTON_TYPE.SK)
		{
			this.ActionSkills();
		}
	}

	/// <summary>
	/// Builds the name line. NPCs get their full name; animals get their first name plus an alpha
	/// suffix from their AIController when they have one. Both append the age, truncated to an int
	/// and formatted by the PCT.DEF_VALUE_S entry. NPC colours come from AIF; animal colours come
	/// from the owner's general materials.
	/// </summary>
	private void InitNameAndSoOn()
	{
		CreatureControlInfo creatureControlInfo = this.CreatureCurrent.CreatureControlInfo;
		CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(this.CreatureCurrent);
		CreatureJobController creatureJobController = Creature.TryGetCreatureJobController(this.CreatureCurrent);
		// Relies on the bool conversion of UnityEngine.Object, which is true only when the cast
		// succeeds and the object is not destroyed.
		if (this.CreatureCurrent as Npc)
		{
			this.uiNamePanelResizer.ReInit(creatureControlInfo.GetFullName() + LanguageManager.GetEntryAndReplaceValues(PCT.DEF_VALUE_S, new string[]
			{
				((int)creatureStatusController.StatusAgeController.GetAge(creatureStatusController.GetTimeStamp())).ToString()
			}), AIF.GetNpcPanelNamePanelColor(this.CreatureCurrent as Npc));
		}
		else
		{
			this.uiNamePanelResizer.ReInit(creatureControlInfo.FirstName + ((!(this.CreatureCurrent.AIController == null)) ? this.CreatureCurrent.AIController.GetAnimalAlphaAttachement(this.CreatureCurrent) : string.Empty) + LanguageManager.GetEntryAndReplaceValues(PCT.DEF_VALUE_S, new string[]
			{
				((int)creatureStatusController.StatusAgeController.GetAge(creatureStatusController.GetTimeStamp())).ToString()
			}), AIPlayerManager.GetGeneralMaterials(this.CreatureCurrent.NTIdentity.OwnerID).MCs.ColorMenuNamePanels);
		}
		this.UICreatureGEOverviewPanelScript.UpdateActionGEPanel();
		this.imageGender.sprite = MainManager.CreatureManager.GetSpriteFromGender(this.CreatureCurrent);
	}

	/// <summary>
	/// Does nothing while the shift hider is inactive. NPCs refresh general, status, needs,
	/// relationships and food and sleep; animals refresh only status, food and sleep, and general.
	/// </summary>
	protected void Update()
	{
		if (!this.uiShiftHider.IS_ACTIVE)
		{
			return;
		}
		if (this.NpcCurrent != null)
		{
			this.UICreatureGEOverviewPanelScript.UpdateActionGEPanel();
			this.UICreatureSEOverviewPanelScript.ReInit(this.NpcCurrent.NpcStatusController);
			this.UICreatureSMOverviewPanelScript.ReInit(this.NpcCurrent.NpcStatusController);
			this.UICreatureSROverviewPanelScript.ReInit(this.NpcCurrent.NpcStatusController);
			this.UICreatureFoodSleepPanelScript.ReInitFromCreatureStatusController(this.NpcCurrent.NpcStatusController);
		}
		if (this.AnimalCurrent != null)
		{
			this.UICreatureSEOverviewPanelScript.ReInit(this.AnimalCurrent.AnimalStatusController);
			this.UICreatureFoodSleepPanelScript.ReInitFromCreatureStatusController(this.AnimalCurrent.AnimalStatusController);
			this.UICreatureGEOverviewPanelScript.UpdateActionGEPanel();
		}
	}

	/// <summary>
	/// Refreshes the face only when this creature is the one the main player has selected. If there
	/// is no main player, it returns.
	/// </summary>
	public void TryReInitFace(Creature creature)
	{
		if (MainManager.MainPlayer == null || MainManager.MainPlayer.PlayerNpcController.CreatureCurrentSelected != creature)
		{
			return;
		}
		this.UINpcFaceSetPanelScript.ReInitFromCreature(creature, false);
	}

	private void ButtonActionGeneral()
	{
		this.ActionGeneral();
		AudioKeys.Play("aui_ui_switch00");
	}

	/// <summary>
	/// The Action methods switch tabs silently, and the Button wrappers add the switch sound.
	/// Code-driven tab changes therefore make no noise.
	/// </summary>
	private void ActionGeneral()
	{
		this.ButtonType = UINpcActionPanelScript.BUTTON_TYPE.GE;
		this.SetAllPanelsActiveFalse();
		this.UICreatureGEOverviewPanelScript.gameObject.SetActive(true);
	}

	private void ButtonActionSkills()
	{
		this.ActionSkills();
		AudioKeys.Play("aui_ui_switch00");
	}

	private void ActionSkills()
	{
		this.ButtonType = UINpcActionPanelScript.BUTTON_TYPE.SK;
		this.SetAllPanelsActiveFalse();
		this.UINpcActionSKPanelScript.gameObject.SetActive(true);
	}

	/// <summary>
	/// Status, clothes and relationships have no silent variant. These private handlers are called
	/// only through the tab button array set up in Init.
	/// </summary>
	private void ButtonActionStatus()
	{
		this.ButtonType = UINpcActionPanelScript.BUTTON_TYPE.SE;
		this.SetAllPanelsActiveFalse();
		this.UICreatureSEOverviewPanelScript.gameObject.SetActive(true);
		AudioKeys.Play("aui_ui_switch00");
	}

	private void ButtonActionNeeds()
	{
		this.ActionNeeds();
		AudioKeys.Play("aui_ui_switch00");
	}

	private void ActionNeeds()
	{
		this.ButtonType = UINpcActionPanelScript.BUTTON_TYPE.SM;
		this.SetAllPanelsActiveFalse();
		this.UICreatureSMOverviewPanelScript.gameObject.SetActive(true);
	}

	private void ButtonActionClothes()
	{
		this.ButtonType = UINpcActionPanelScript.BUTTON_TYPE.CL;
		this.SetAllPanelsActiveFalse();
		this.UINpcClothesPanelScript.gameObject.SetActive(true);
		AudioKeys.Play("aui_ui_switch00");
	}

	private void ButtonActionRelationShip()
	{
		this.ButtonType = UINpcActionPanelScript.BUTTON_TYPE.RS;
		this.SetAllPanelsActiveFalse();
		this.UICreatureSROverviewPanelScript.gameObject.SetActive(true);
		AudioKeys.Play("aui_ui_switch00");
	}

	/// <summary>
	/// Hides all six tab panels and clears the skill info, cloth change, attribute overview, status
	/// settings and item info popups. This keeps anything opened from the previous tab from staying
	/// on screen.
	/// </summary>
	private void SetAllPanelsActiveFalse()
	{
		this.UICreatureGEOverviewPanelScript.gameObject.SetActive(false);
		this.UINpcActionSKPanelScript.gameObject.SetActive(false);
		this.UICreatureSEOverviewPanelScript.gameObject.SetActive(false);
		this.UICreatureSMOverviewPanelScript.gameObject.SetActive(false);
		this.UICreatureSROverviewPanelScript.gameObject.SetActive(false);
		this.UINpcClothesPanelScript.gameObject.SetActive(false);
		MainManager.UIManager.UINpcSkillInfoPanelScript.SetNull();
		MainManager.UIManager.UIClothChangeMainPanelScriptIngame.SetNull();
		this.UICreatureATOverviewPanelScript.SetNull();
		this.UICreatureSEOverviewPanelScript.UICreatureSESettingsPanelScript.SetNull();
		MainManager.UIManager.UIItemInfoPanelScript.SetNull();
	}

	/// <summary>
	/// Does nothing when no creature is bound. Otherwise it opens the attribute overview and closes
	/// the skill info popup so the two do not overlap.
	/// </summary>
	public void ButtonActionAttributes()
	{
		if (this.CreatureCurrent == null)
		{
			return;
		}
		this.UICreatureATOverviewPanelScript.ReInit(Creature.TryGetCreatureAttributeController(this.CreatureCurrent));
		MainManager.UIManager.UINpcSkillInfoPanelScript.SetNull();
		AudioKeys.Play("aui_ui_click00");
	}

	/// <summary>
	/// Toggles the debug object, which Init hides.
	/// </summary>
	public void ButtonActionRunSpeedTest()
	{
		this.goDebug.SetActive(!this.goDebug.activeSelf);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionClose()
	{
		MainManager.ModeChangeManager.SetModeNull();
		AudioKeys.Play("aui_ui_click00");
	}

	/// <summary>
	/// NPCs can edit their first and last name, and animals only their first name. Each edit is
	/// sent through the matching NpcManager sender, with the creature passed as the object
	/// argument.
	/// </summary>
	public void ButtonActionEditName()
	{
		if (this.CreatureCurrent == null)
		{
			return;
		}
		if (this.NpcCurrent != null)
		{
			MainManager.UIManager.UINameChangePanelScript.ReInitNpc(new Action<object, string, string>(MainManager.NpcManager.SendSetNewNpcName), this.CreatureCurrent, UIManager.POSITION_NPCMENU_NORMAL, this.CreatureCurrent.CreatureControlInfo.FirstName, this.CreatureCurrent.CreatureControlInfo.LastName);
			AudioKeys.Play("aui_ui_click00");
		}
		else if (this.AnimalCurrent != null)
		{
			MainManager.UIManager.UINameChangePanelScript.ReInitAnimal(new Action<object, string, string>(MainManager.NpcManager.SendSetNewAnimalName), this.CreatureCurrent, UIManager.POSITION_NPCMENU_NORMAL, this.CreatureCurrent.CreatureControlInfo.FirstName);
			AudioKeys.Play("aui_ui_click00");
		}
	}

	public void ButtonActionGoToTargetLocation()
	{
		LogInfo.TryGoToTargetPositionFromObject(this.CreatureCurrent);
		AudioKeys.Play("aui_ingame_gototarget");
	}

	public void SetActive(bool isActive)
	{
		this.uiShiftHider.SetActive(isActive);
	}

	public void ReInitSquad()
	{
	}

	/// <summary>
	/// GE through RS equal the tab button indices 0 to 5. NULL marks no tab, and ResetButtonType
	/// ignores it.
	/// </summary>
	public enum BUTTON_TYPE
	{
		GE,
		SK,
		SE,
		SM,
		CL,
		RS,
		NULL
	}
}
