/*
 * Drives the overhead panel for one NPC. ReInit links the Npc, and the ReInit* methods refresh
 * name, layout, radiation, status signs and sleep from that NPC's controllers whenever they are
 * called. Only Update runs every frame, and it keeps the health fill current. The question-mark
 * sign is built in layers in ReInitSigns, and SetQMSSprite picks its sprite from a
 * DIALOG_ICON_TYPE that GetDialogIconTypeOfKey can parse from a text key. The relationship-talk
 * and mood icons are shown by their Set methods and hidden by their Update methods through
 * separate cooldown timers, so those Update methods must be called repeatedly from outside.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIIconNpcNamePanelScript : MonoBehaviour
{
	/// <summary>
	/// Member names are the keys GetDialogIconTypeOfKey parses, so renaming one changes which keys
	/// match it.
	/// </summary>
	public enum DIALOG_ICON_TYPE
	{
		DEFAULT,
		COLONIST_REQUEST,
		WANDERER_BARTER,
		TRADER_DEFAULT,
		TRADER_WEAPONS,
		TRADER_FOOD,
		TRADER_MATERIALS,
		TRADER_SPECIAL,
		TRADER_SUSPICIOUS,
		TRADER_COLONISTS,
		PRISON_BROTHER,
		DRUNKEN_WANDERER,
		RUN_AWAY,
		MYSTERIOUS_WANDERER,
		TRADER_ANIMALS,
		TRADER_INSECTS
	}

	/// <summary>
	/// Order is priority: SetReleationShipTalkIconActive ignores a type whose value is below the
	/// one showing, so reordering members changes which talk icon wins.
	/// </summary>
	public enum RS_TYPE
	{
		CONVERSATION,
		INSULT,
		COMPLIMENT,
		RELATIONSHIP_START,
		RELATIONSHIP_END,
		RELATIONSHIP_MARRIAGE
	}

	/// <summary>
	/// Chosen separately from RS_TYPE; BAD, DEFAULT and GOOD map to the insult, conversation and
	/// compliment colors.
	/// </summary>
	public enum RS_COLOR_TYPE
	{
		BAD,
		DEFAULT,
		GOOD,
		RELATIONSHIP_START,
		RELATIONSHIP_END,
		RELATIONSHIP_MARRIAGE
	}

	[SerializeField]
	public CanvasGroup CanvasGroup;

	[SerializeField]
	public RectTransform RectTransform;

	[SerializeField]
	public Sprite SpriteQMSDefault;

	[SerializeField]
	public Sprite SpriteQMSColonistRequest;

	[SerializeField]
	public Sprite SpriteQMSWandererBarter;

	[SerializeField]
	public Sprite SpriteQMSWandererDrunkenWanderer;

	[SerializeField]
	public Sprite SpriteQMSWandererMysterious;

	[SerializeField]
	public Sprite SpriteQMSTraderDefault;

	[SerializeField]
	public Sprite SpriteQMSTraderWeapons;

	[SerializeField]
	public Sprite SpriteQMSTraderFood;

	[SerializeField]
	public Sprite SpriteQMSTraderMaterial;

	[SerializeField]
	public Sprite SpriteQMSTraderSpecial;

	[SerializeField]
	public Sprite SpriteQMSTraderSuspicious;

	[SerializeField]
	public Sprite SpriteQMSTraderColonists;

	[SerializeField]
	public Sprite SpriteQMSTraderAnimals;

	[SerializeField]
	public Sprite SpriteQMSTraderInsects;

	[SerializeField]
	public Sprite SpriteQMSTradeItem;

	[SerializeField]
	public Sprite SpriteQMSRunAway;

	[SerializeField]
	public Sprite SpriteQMSTradeItemBrokenWill;

	[SerializeField]
	public Sprite SpriteQMSPrisonBrother;

	[SerializeField]
	public Color ColorQMSignMainPlayer;

	[SerializeField]
	public Color ColorQMSignOtherPlayer;

	[SerializeField]
	public Color ColorQMSignPrisoner;

	[SerializeField]
	public Sprite SpriteQMSHaveQuest;

	[SerializeField]
	public TextMeshProUGUI TextName;

	[SerializeField]
	public Image ImageHealth;

	[SerializeField]
	public Image ImageHealthFill;

	[SerializeField]
	public Image ImageCallSign;

	[SerializeField]
	public Image ImageQuestionMark;

	[SerializeField]
	public Image ImageHaveQuest;

	[SerializeField]
	public Image ImageBreakDown;

	[SerializeField]
	public Image ImageSleep;

	[SerializeField]
	public Image ImageRadiation;

	[SerializeField]
	public Image ImageRelationShipTalk;

	[SerializeField]
	public UIIconWorkProgressPanelScript UIIconWorkProgressPanelScript;

	[SerializeField]
	public RectTransform RectTransformNamePanel;

	[SerializeField]
	public RectTransform RectTransformWorkPanel;

	[SerializeField]
	public RectTransform RectTransformAimingPanel;

	/// <summary>
	/// Each ReInitSigns call with a linked NPC resets this to true, then clears it for captives of
	/// the main owner and for escaping prisoners; this class only writes it.
	/// </summary>
	public bool IsQuestionMarkBlinking = true;

	public bool IsVisible = true;

	[SerializeField]
	private CanvasGroup CanvasGroupAiming;

	[SerializeField]
	private Image imageAiming;

	[SerializeField]
	private CanvasGroup CanvasGroupEntertainment;

	[SerializeField]
	private Image imageEntertainment;

	/// <summary>
	/// Times the relationship talk icon: restarted with SetMin on each accepted icon and polled in
	/// UpdateImageReleationShip.
	/// </summary>
	private UITimerCoolDownCustom ntTimerTalk = new UITimerCoolDownCustom(5f, 2f);

	private bool isRelationShipImageActive;

	/// <summary>
	/// Value of the talk icon on screen; compared only while isRelationShipImageActive is true, so
	/// once the icon hides, any type can show.
	/// </summary>
	private RS_TYPE rsTypeCurrent;

	[SerializeField]
	private CanvasGroup canvasGroupMI;

	[SerializeField]
	public Image ImageMoodIndicatorImageDefault;

	[SerializeField]
	public Image ImageMoodIndicatorImageMood;

	private UITimerCoolDownCustom ntTimerMoodIndicator = new UITimerCoolDownCustom(8f, 2f);

	private bool isMoodIndicatorImageActive;

	private MoodIndicationManager.MI_TYPE currentMIType;

	/// <summary>
	/// Set only by ReInit and null until then, which ReInitName, ReInitSigns and Update check but
	/// ReInitSleep does not.
	/// </summary>
	public Npc LinkedNpc { get; private set; }

	/// <summary>
	/// Uppercases the key and parses it as a member name, so "trader_food" gives TRADER_FOOD; a
	/// null key or an unknown name throws inside the try and yields DEFAULT. Enum.Parse also
	/// accepts numeric strings, so "3" gives TRADER_DEFAULT and "99" gives an unnamed value that
	/// SetQMSSprite treats as default.
	/// </summary>
	public static DIALOG_ICON_TYPE GetDialogIconTypeOfKey(string key)
	{
		try
		{
			return (DIALOG_ICON_TYPE)Enum.Parse(typeof(DIALOG_ICON_TYPE), key.ToUpperInvariant());
		}
		catch
		{
			return DIALOG_ICON_TYPE.DEFAULT;
		}
	}

	/// <summary>
	/// Name and health-bar color are read only here; ReInitName refreshes the name later, while the
	/// color changes only on another ReInit.
	/// </summary>
	public void ReInit(Npc npc)
	{
		LinkedNpc = npc;
		TextName.text = npc.CreatureControlInfo.FirstName;
		ImageHealth.color = AIF.GetNpcIconNamePanelColor(LinkedNpc);
	}

	public void ReInitName()
	{
		if (LinkedNpc != null)
		{
			TextName.text = LinkedNpc.CreatureControlInfo.FirstName;
		}
	}

	/// <summary>
	/// Reads Settings.NPC_NAME_PANEL_MODE on each call. In ALWAYS mode both panels show with the
	/// work panel at the origin; in any other mode the name panel hides and the work panel sits at
	/// y = -20. Call it again after the setting changes.
	/// </summary>
	public void ReInitPanel()
	{
		if (Settings.NPC_NAME_PANEL_MODE == Settings.NPC_NAMEPANEL_MODE.ALWAYS)
		{
			RectTransformNamePanel.gameObject.SetActive(value: true);
			RectTransformWorkPanel.gameObject.SetActive(value: true);
			RectTransformWorkPanel.anchoredPosition = new Vector2(0f, 0f);
		}
		else
		{
			RectTransformNamePanel.gameObject.SetActive(value: false);
			RectTransformWorkPanel.gameObject.SetActive(value: true);
			RectTransformWorkPanel.anchoredPosition = new Vector2(0f, -20f);
		}
	}

	public void ReInitRadiationImage(float value)
	{
		// The value is both switch and opacity: 0 hides the image, 0.5 shows it white at half
		// alpha, and any nonzero value, negative included, enables it.
		ImageRadiation.enabled = value != 0f;
		ImageRadiation.color = new Color(1f, 1f, 1f, value);
	}

	/// <summary>
	/// Any type without a branch here, including DEFAULT, RUN_AWAY and unnamed values from
	/// GetDialogIconTypeOfKey, gets SpriteQMSDefault. ReInitSigns may overwrite this sprite for
	/// captives and escaping prisoners.
	/// </summary>
	public void SetQMSSprite(DIALOG_ICON_TYPE type)
	{
		if (type == DIALOG_ICON_TYPE.COLONIST_REQUEST)
		{
			ImageQuestionMark.sprite = SpriteQMSColonistRequest;
		}
		else if (type == DIALOG_ICON_TYPE.WANDERER_BARTER)
		{
			ImageQuestionMark.sprite = SpriteQMSWandererBarter;
		}
		else if (type == DIALOG_ICON_TYPE.DRUNKEN_WANDERER)
		{
			ImageQuestionMark.sprite = SpriteQMSWandererDrunkenWanderer;
		}
		else if (type == DIALOG_ICON_TYPE.MYSTERIOUS_WANDERER)
		{
			ImageQuestionMark.sprite = SpriteQMSWandererMysterious;
		}
		else if (type == DIALOG_ICON_TYPE.TRADER_DEFAULT)
		{
			ImageQuestionMark.sprite = SpriteQMSTraderDefault;
		}
		else if (type == DIALOG_ICON_TYPE.TRADER_WEAPONS)
		{
			ImageQuestionMark.sprite = SpriteQMSTraderWeapons;
		}
		else if (type == DIALOG_ICON_TYPE.TRADER_FOOD)
		{
			ImageQuestionMark.sprite = SpriteQMSTraderFood;
		}
		else if (type == DIALOG_ICON_TYPE.TRADER_MATERIALS)
		{
			ImageQuestionMark.sprite = SpriteQMSTraderMaterial;
		}
		else if (type == DIALOG_ICON_TYPE.TRADER_SPECIAL)
		{
			ImageQuestionMark.sprite = SpriteQMSTraderSpecial;
		}
		else if (type == DIALOG_ICON_TYPE.TRADER_SUSPICIOUS)
		{
			ImageQuestionMark.sprite = SpriteQMSTraderSuspicious;
		}
		else if (type == DIALOG_ICON_TYPE.TRADER_COLONISTS)
		{
			ImageQuestionMark.sprite = SpriteQMSTraderColonists;
		}
		else if (type == DIALOG_ICON_TYPE.TRADER_ANIMALS)
		{
			ImageQuestionMark.sprite = SpriteQMSTraderAnimals;
		}
		else if (type == DIALOG_ICON_TYPE.TRADER_INSECTS)
		{
			ImageQuestionMark.sprite = SpriteQMSTraderInsects;
		}
		else if (type == DIALOG_ICON_TYPE.PRISON_BROTHER)
		{
			ImageQuestionMark.sprite = SpriteQMSPrisonBrother;
		}
		else
		{
			ImageQuestionMark.sprite = SpriteQMSDefault;
		}
	}

	/// <summary>
	/// Each later block overrides the one before, so the order decides the result. The base pass
	/// sets the call, breakdown and quest signs. A captive then shows the question mark even when
	/// interaction is not visible, using a trade-item sprite. A prisoner in BREAKOUT or RUNAWAY
	/// state finally gets the run-away sprite. Outside those two cases, the question-mark sprite
	/// stays as last set, for example by SetQMSSprite.
	/// </summary>
	public void ReInitSigns()
	{
		if (!(LinkedNpc == null))
		{
			ImageCallSign.enabled = LinkedNpc.NpcStatusController.IsImmobilized();
			ImageBreakDown.enabled = LinkedNpc.NpcStatusController.IsInBreakDown();
			if (LinkedNpc.NpcStatusController.IsInBreakDownRS())
			{
				ImageBreakDown.sprite = MainManager.Constants.SPRITE_FACEPANEL_BREAKDOWN_RS;
				ImageBreakDown.color = MainManager.Constants.COLOR_FACEPANEL_BREAKDOWN_RS;
			}
			else
			{
				ImageBreakDown.sprite = MainManager.Constants.SPRITE_FACEPANEL_BREAKDOWN;
				ImageBreakDown.color = MainManager.Constants.COLOR_FACEPANEL_BREAKDOWN;
			}
			IsQuestionMarkBlinking = true;
			// No branch below shows the question mark for a dead or broken-down NPC.
			ImageQuestionMark.enabled = LinkedNpc.NpcInteractController.IsInteractionVisible() && !LinkedNpc.NpcStatusController.IsDead() && !LinkedNpc.NpcStatusController.IsInBreakDown();
			ImageQuestionMark.color = ((!LinkedNpc.NpcInteractController.IsInteractionMainPlayer()) ? ColorQMSignOtherPlayer : ColorQMSignMainPlayer);
			ImageHaveQuest.enabled = LinkedNpc.NpcInteractController.IsInteractionVisible() && LinkedNpc.NpcQuestController.IsHaveQuest();
			ImageHaveQuest.color = ((!LinkedNpc.NpcInteractController.IsInteractionMainPlayer()) ? ColorQMSignOtherPlayer : ColorQMSignMainPlayer);
			// For captives the sign ignores IsInteractionVisible. For the color, a main-player
			// interaction comes first. Otherwise a captive of the main owner gets the prisoner
			// color of the AI player from GetAIPlayerOwnerOfAIController, with blinking off.
			// Otherwise it gets the other-player color.
			if (LinkedNpc.NpcStatusController.IsCaptive())
			{
				ImageQuestionMark.enabled = !LinkedNpc.NpcStatusController.IsDead() && !LinkedNpc.NpcStatusController.IsInBreakDown();
				if (LinkedNpc.NpcPrisonerController.IsWillBroken())
				{
					ImageQuestionMark.sprite = SpriteQMSTradeItemBrokenWill;
				}
				else
				{
					ImageQuestionMark.sprite = SpriteQMSTradeItem;
				}
				if (LinkedNpc.NpcInteractController.IsInteractionMainPlayer())
				{
					ImageQuestionMark.color = ColorQMSignMainPlayer;
				}
				else if (AIPrisonManager.IsNpcCaptiveOf(LinkedNpc, NTSettings.MAIN_OWNER_ID))
				{
					int aIPlayerOwnerOfAIController = AIPrisonManager.GetAIPlayerOwnerOfAIController(LinkedNpc);
					ImageQuestionMark.color = AIPlayerManager.GetGeneralMaterials(aIPlayerOwnerOfAIController).MCs.ColorIconsPrisoner;
					IsQuestionMarkBlinking = false;
				}
				else
				{
					ImageQuestionMark.color = ColorQMSignOtherPlayer;
				}
			}
			// Checked after the captive block so that a breakout or runaway replaces its sprite
			// and color. Here the main-player color depends on NTIdentity.IsMainOwner rather than
			// on who is interacting, and blinking is always turned off.
			if (LinkedNpc.AIController is AIControllerNpcPrisoner)
			{
				AIControllerNpcPrisoner aIControllerNpcPrisoner = LinkedNpc.AIController as AIControllerNpcPrisoner;
				if (aIControllerNpcPrisoner.State == AIControllerNpcPrisoner.STATE.BREAKOUT || aIControllerNpcPrisoner.State == AIControllerNpcPrisoner.STATE.RUNAWAY)
				{
					ImageQuestionMark.enabled = !LinkedNpc.NpcStatusController.IsDead() && !LinkedNpc.NpcStatusController.IsInBreakDown();
					ImageQuestionMark.sprite = SpriteQMSRunAway;
					IsQuestionMarkBlinking = false;
					if (LinkedNpc.NTIdentity.IsMainOwner())
					{
						ImageQuestionMark.color = ColorQMSignMainPlayer;
					}
					else if (AIPrisonManager.IsNpcCaptiveOf(LinkedNpc, NTSettings.MAIN_OWNER_ID))
					{
						int aIPlayerOwnerOfAIController = AIPrisonManager.GetAIPlayerOwnerOfAIController(LinkedNpc);
						ImageQuestionMark.color = AIPlayerManager.GetGeneralMaterials(aIPlayerOwnerOfAIController).MCs.ColorIconsPrisoner;
					}
					else
					{
						ImageQuestionMark.color = ColorQMSignOtherPlayer;
					}
				}
			}
		}
	}

	/// <summary>
	/// Needs LinkedNpc set by ReInit first; there is no null check here.
	/// </summary>
	public void ReInitSleep()
	{
		ImageSleep.enabled = LinkedNpc.NpcStatusController.IsSleeping();
	}

	/// <summary>
	/// A dead NPC shows an empty bar whatever GetHealthValue01 returns, and Image.fillAmount clamps
	/// the value to 0..1.
	/// </summary>
	private void Update()
	{
		if (!(LinkedNpc == null))
		{
			if (LinkedNpc.NpcStatusController.IsDead())
			{
				ImageHealthFill.fillAmount = 0f;
			}
			else
			{
				ImageHealthFill.fillAmount = LinkedNpc.NpcStatusController.GetHealthValue01();
			}
		}
	}

	public void SetAimingActive(bool isActive)
	{
		// Only alpha changes, and the fill keeps its value, so SetAimingValue can be called while
		// the panel is hidden.
		CanvasGroupAiming.alpha = (isActive ? 1f : 0f);
	}

	public void SetAimingValue(float value)
	{
		imageAiming.fillAmount = value;
	}

	/// <summary>
	/// The value is applied even when hiding, so the fill is already current when the panel shows
	/// again.
	/// </summary>
	public void SetEntertainmentActive(bool isActive, float value)
	{
		CanvasGroupEntertainment.alpha = (isActive ? 1f : 0f);
		SetEntertainmentValue(value);
	}

	public void SetEntertainmentValue(float value)
	{
		imageEntertainment.fillAmount = value;
	}

	/// <summary>
	/// Does nothing when isShowInfo is false. While an icon shows, a lower RS_TYPE is dropped, and
	/// an equal or higher one replaces it and restarts the timer. For example, with
	/// RELATIONSHIP_START (3) showing, INSULT (1) is ignored but RELATIONSHIP_END (4) takes over.
	/// The sprite follows rsType and the color follows rsColorType.
	/// </summary>
	public void SetReleationShipTalkIconActive(RS_TYPE rsType, RS_COLOR_TYPE rsColorType, bool isShowInfo)
	{
		if (!isShowInfo)
		{
			return;
		}
		if (isRelationShipImageActive && (int)rsType < (int)rsTypeCurrent)
		{
			return;
		}
		ntTimerTalk.SetMin();
		rsTypeCurrent = rsType;
		ImageRelationShipTalk.enabled = true;
		isRelationShipImageActive = true;
		switch (rsType)
		{
		case RS_TYPE.CONVERSATION:
			ImageRelationShipTalk.sprite = MainManager.Constants.SPRITE_NAMEPANEL_CONVERSATION;
			break;
		case RS_TYPE.INSULT:
			ImageRelationShipTalk.sprite = MainManager.Constants.SPRITE_NAMEPANEL_INSULT;
			break;
		case RS_TYPE.COMPLIMENT:
			ImageRelationShipTalk.sprite = MainManager.Constants.SPRITE_NAMEPANEL_COMPLIMENT;
			break;
		case RS_TYPE.RELATIONSHIP_START:
			ImageRelationShipTalk.sprite = MainManager.Constants.SPRITE_NAMEPANEL_RELATIONSHIP_START;
			break;
		case RS_TYPE.RELATIONSHIP_END:
			ImageRelationShipTalk.sprite = MainManager.Constants.SPRITE_NAMEPANEL_RELATIONSHIP_END;
			break;
		case RS_TYPE.RELATIONSHIP_MARRIAGE:
			ImageRelationShipTalk.sprite = MainManager.Constants.SPRITE_NAMEPANEL_RELATIONSHIP_MARRIAGE;
			break;
		}
		switch (rsColorType)
		{
		case RS_COLOR_TYPE.BAD:
			ImageRelationShipTalk.color = MainManager.Constants.COLOR_NAMEPANEL_INSULT;
			break;
		case RS_COLOR_TYPE.DEFAULT:
			ImageRelationShipTalk.color = MainManager.Constants.COLOR_NAMEPANEL_CONVERSATION;
			break;
		case RS_COLOR_TYPE.GOOD:
			ImageRelationShipTalk.color = MainManager.Constants.COLOR_NAMEPANEL_COMPLIMENT;
			break;
		case RS_COLOR_TYPE.RELATIONSHIP_START:
			ImageRelationShipTalk.color = MainManager.Constants.COLOR_NAMEPANEL_RELATIONSHIP_START;
			break;
		case RS_COLOR_TYPE.RELATIONSHIP_END:
			ImageRelationShipTalk.color = MainManager.Constants.COLOR_NAMEPANEL_RELATIONSHIP_END;
			break;
		case RS_COLOR_TYPE.RELATIONSHIP_MARRIAGE:
			ImageRelationShipTalk.color = MainManager.Constants.COLOR_NAMEPANEL_RELATIONSHIP_MARRIAGE;
			break;
		}
	}

	/// <summary>
	/// Must be called repeatedly from outside, since Update does not call it; the icon hides and
	/// the priority lock clears on the first tick where CheckWithReset returns true.
	/// </summary>
	public void UpdateImageReleationShip()
	{
		if (isRelationShipImageActive)
		{
			ntTimerTalk.UpdateBySpeedMode();
			if (ntTimerTalk.CheckWithReset())
			{
				ImageRelationShipTalk.enabled = false;
				isRelationShipImageActive = false;
			}
		}
	}

	/// <summary>
	/// There is no priority here, unlike the talk icon: each call replaces the sprite and restarts
	/// the timer. The overlay image shows only for negative mood.
	/// </summary>
	public void SetMoodIndicatorActive(MoodIndicationManager.MI_TYPE miType, Sprite sprite, bool isMoodNegative)
	{
		currentMIType = miType;
		isMoodIndicatorImageActive = true;
		canvasGroupMI.alpha = 1f;
		ntTimerMoodIndicator.SetMin();
		ImageMoodIndicatorImageDefault.sprite = sprite;
		ImageMoodIndicatorImageMood.enabled = isMoodNegative;
	}

	/// <summary>
	/// Polled from outside like UpdateImageReleationShip; hiding sets only the canvas group alpha,
	/// so both mood images keep their last sprite and enabled state.
	/// </summary>
	public void UpdateImageMoodIndicator()
	{
		if (!isMoodIndicatorImageActive)
		{
			return;
		}
		ntTimerMoodIndicator.UpdateBySpeedMode();
		if (ntTimerMoodIndicator.CheckWithReset())
		{
			canvasGroupMI.alpha = 0f;
			isMoodIndicatorImageActive = false;
		}
	}
}
