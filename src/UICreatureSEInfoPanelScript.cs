/*
 * Shows a UI panel describing one status effect of a creature: a title row with icon, name and
 * stack count, and a list of label/value slot rows below it. A caller activates it with the public
 * ReInit. After that, Unity's Update refills the shared SEInfoStruct through StatusManager each
 * frame and redraws the panel while it is visible. The private ReInit picks a colour and
 * dispatches on the effect item's ID or type to one of the InitAs/ReInitAs methods. Most of these
 * size the slot pool through ReCreateUISlots and then write uiSlots by index. SetNull hides the
 * panel, which stops the per-frame refresh until ReInit is called again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;
using System;

public class UICreatureSEInfoPanelScript : MonoBehaviour {
	[ SerializeField ]
	CanvasGroup canvasGroup;
	[ SerializeField ]
	RectTransform rectTransformThis;
	/// <summary>
	/// Container of the slot rows; its rebuilt height drives this panel's height in ResetSize.
	/// </summary>
	[ SerializeField ]
	RectTransform rectTransformSlots;
	[ SerializeField ]
	Image imageTitle;
	[ SerializeField ]
	Image imageTitleBack;
	[ SerializeField ]
	TextMeshProUGUI textTitle;
	[ SerializeField ]
	TextMeshProUGUI textTitleCount;

	[ SerializeField ]
	GameObject prefabUISlot;
	[ SerializeField ]
	Transform parentUISlots;

	public object LinkedObject { get; private set; }

	/// <summary>
	/// Set true by ReInit and false by SetNull; the refresh in Update checks canvasGroup.alpha, not
	/// this flag.
	/// </summary>
	public bool isActive = false;

	Action< object, string > ActionChange;

	public CreatureStatusController CreatureStatusController = null;

	/// <summary>
	/// The effect item and type byte are passed unchanged to StatusManager on every refresh to
	/// rebuild SEInfoStruct.
	/// </summary>
	public ItemSE ItemSE = null;
	public byte Type;

	public bool IsImmune = false;

	/// <summary>
	/// Single instance reused on every refresh: Update hands it to
	/// StatusManager.RecreateSpecialSEInfoStruct and then reads it, instead of allocating a new
	/// struct.
	/// </summary>
	public SEInfoStruct SEInfoStruct = new SEInfoStruct();

	/// <summary>
	/// Pool of slot rows; entries beyond the current count stay in the list but are inactive.
	/// </summary>
	private List< UICreatureSEInfoSlotPanelScript > uiSlots = new List< UICreatureSEInfoSlotPanelScript >();

	int lastCount = -1;

	/// <summary>
	/// Slot count from the last immobilized redraw, compared to decide whether the panel needs
	/// resizing.
	/// </summary>
	int lastSlotsCount = 0;

	/// <summary>
	/// Extra height added below the slot container. For example, slots 80 high give a panel 100
	/// high with the default 20.
	/// </summary>
	[ SerializeField ]
	float YOffset = 20f;

	/// <summary>
	/// Activates the panel for one effect: stores the inputs, makes it visible, draws at once via
	/// Update instead of waiting a frame, then resizes once the slots exist. Alpha must be 1 before
	/// Update runs, since Update skips a panel whose alpha is 0.
	/// </summary>
	public void ReInit( CreatureStatusController statusController, ItemSE itemSE, byte type, bool isImmune ) {
		isActive = true;
		canvasGroup.alpha = 1f;
		this.CreatureStatusController = statusController;
		this.ItemSE = itemSE;
		this.Type = type;
		this.IsImmune = isImmune;

		Update();

		ResetSize();
	}

	/// <summary>
	/// The slot container is rebuilt first so its sizeDelta.y reflects the rows just activated. The
	/// panel is then set to that height plus YOffset and rebuilt itself so the new size takes
	/// effect.
	/// </summary>
	void ResetSize() {
		LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformSlots);
		float fSize = rectTransformSlots.sizeDelta.y + YOffset;
		rectTransformThis.sizeDelta = new Vector2(rectTransformThis.sizeDelta.x, fSize);
		LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformThis);
	}

	void Update() {
		// Nothing is shown without a controller, and a hidden panel (alpha 0, as after SetNull) is
		// not refreshed.
		if(this.CreatureStatusController == null || canvasGroup.alpha == 0f) {
			return;
		}

		StatusManager.RecreateSpecialSEInfoStruct(this.CreatureStatusController, ItemSE, Type, SEInfoStruct);
		// Immunity takes precedence over whatever the struct holds; an empty struct hides the
		// panel.
		if(IsImmune) {
			ReInitImmune(this.CreatureStatusController);
		} else if(SEInfoStruct.IsNull()) {
			SetNull();
		} else {
			ReInit(this.CreatureStatusController, SEInfoStruct);
		}
	}

	/// <summary>
	/// Draws the immune variant from the stored ItemSE rather than the struct. It uses the fixed
	/// immune colour, suffixes the title with the localized immune text, shows no count, and adds
	/// one row saying the effect never ends.
	/// </summary>
	void ReInitImmune(CreatureStatusController statusController) {
		Color col = MainManager.Constants.COLOR_INJURY_IMMUNE;

		imageTitle.sprite = ItemSE.Sprite;
		imageTitleBack.sprite = ItemSE.SpriteBack;
		textTitle.text = ItemSE.Title + LanguageManager.GetEntryAndReplaceValues(PCT.DEF_VALUE_S,
																					 LanguageManager.GetEntry("status_se_immune_title"));
		textTitleCount.text = string.Empty;
		imageTitleBack.color = col;
		textTitle.color = col;
		textTitleCount.color = col;

		ReCreateUISlots(1);

		uiSlots[0].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_se_ends");
		uiSlots[0].TextTitle.color = col;
		uiSlots[0].TextValue.color = col;
		uiSlots[0].TextValue.text = LanguageManager.GetEntry("ui_ingame_sepanel_se_never");
	}

	void ReInit(CreatureStatusController statusController, SEInfoStruct s) {
		// The title colour is the injury gradient sampled at the struct's Priority, possibly
		// replaced by grey below.
		Color col = MainManager.Constants.GRADIENT_INJURIES.Evaluate(s.Priority);
		// ItemSESpecial is tested first, so the short-circuit avoids reading SEs[0] for it; for
		// every other item, SEs must hold at least one entry.
		if(s.ItemSE is ItemSESpecial || 
		   (s.SEs[0] is SEPoisoning && ((SEPoisoning) s.SEs[0]).IsStand) ||
		   (s.SEs[0] is SEPoisoning && ((SEPoisoning) s.SEs[0]).IsImmune)) {
			col = MainManager.Constants.COLOR_INJURY_GREY;
		}
		// An active burn always gets the gradient colour back, even if the grey rule matched.
		if(s.ItemSE == statusController.SEBurningActive.Item) {
			col = MainManager.Constants.GRADIENT_INJURIES.Evaluate(s.Priority);
		}

		imageTitle.sprite = s.ItemSE.Sprite;
		imageTitleBack.sprite = s.ItemSE.SpriteBack;
		textTitle.text = s.GetName();
		// The count is shown only for stacks: three effects give "x3", while a single one shows
		// nothing.
		textTitleCount.text = s.SEs.Count > 1 ? "x" + s.SEs.Count : string.Empty;
		imageTitleBack.color = col;
		textTitle.color = col;
		textTitleCount.color = col;

		// Specific item IDs are checked before the type tests, so these items never reach the
		// generic handlers for their type. An item matching no branch leaves the slot rows as they
		// were.
		if(s.ItemSE.ID == 16) {
			bool isReset = InitAsSEImmobilized(statusController, s, col);
			// Only this branch resizes outside the public ReInit; the other layouts keep the
			// height computed there.
			if(isReset) {
				ResetSize();
			}
		} else if(s.ItemSE.ID == 19) {
			InitAsSECaptive(s, col);
		} else if(s.ItemSE.ID == 18) {
			InitAsSESenility(s, col);
		} else if(s.ItemSE.ID == 14) {
			InitAsSEDecomposing(statusController, s, col);
		} else if(s.ItemSE.ID == 21) {
			InitAsSEBodyMass(statusController, s, col);
		} else if(s.ItemSE.ID == 22) {
			InitAsSEBurningActive(statusController, s, col);
		} else if(s.ItemSE is ItemSETemporary) {
			InitAsSEPermanent(s, col);
		} else if(s.ItemSE is ItemSEExpire) {
			InitAsSEExpire(s, col);
		} else if(s.ItemSE is ItemSEInjury) {
			InitAsSEInjury(s, col);
		} else if(s.ItemSE is ItemSEBleeding) {
			InitAsSEBleeding(s, col);
		} else if(s.ItemSE is ItemSEBurning) {
			ReInitAsSEBurning(s, col);
		} else if(s.ItemSE is ItemSEPoisoning) {
			ReInitAsSEPoisoning(s, col);
		}
	}

	/// <summary>
	/// Makes the first count slots active. Every pooled slot is hidden, then slots 0..count-1 are
	/// re-enabled, with a new one built from prefabUISlot under parentUISlots when the index
	/// reaches the pool size. Callers rely on this to write uiSlots[0..count-1] directly
	/// afterwards; count 0 leaves all rows hidden.
	/// </summary>
	void ReCreateUISlots(int count) {
		if(lastCount == count) {
			return;
		}
		for(int i = 0; i < uiSlots.Count; i++) {
			uiSlots[i].gameObject.SetActive(false);
		}
		for(int i = 0; i < count; i++) {
			UICreatureSEInfoSlotPanelScript slot;
			// The pool grows one slot at a time, so when i equals the current size that slot does
			// not exist yet and is created.
			if(uiSlots.Count == i) {
				slot = UITools.CreateAndLinkPanelPrefab< UICreatureSEInfoSlotPanelScript >(prefabUISlot, parentUISlots, uiSlots);
			} else {
				slot = uiSlots[i];
			}
			slot.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// No detail rows are shown for this effect; only the title row remains.
	/// </summary>
	void InitAsSECaptive(SEInfoStruct s, Color color) {
		ReCreateUISlots(0);
	}

	void InitAsSESenility(SEInfoStruct s, Color color) {
		ReCreateUISlots(1);

		uiSlots[0].TextTitle.text = LanguageManager.GetEntry("ui_ingame_smpanel_sm_dies");
		uiSlots[0].TextTitle.color = color;
		uiSlots[0].TextValue.color = color;
		// Shows "-" once the creature is dead. Otherwise it shows the age left at the current
		// timestamp, converted from years to minutes before formatting.
		uiSlots[0].TextValue.text = CreatureStatusController.IsDead() 
			? "-" 
			: NTTimeManager.ConvertToCoolMappedValue(NTTimeManager.ConvertYearToMinuteFloat((CreatureStatusController.StatusAgeController.GetAgeLeft(CreatureStatusController.GetTimeStamp()))));
	}

	/// <summary>
	/// Lists what keeps the creature immobilized: a header row, one row per listed effect ID the
	/// creature currently has, then food, injury, general-injury and attacked rows when each
	/// applies. The counting code and the filling code test the same conditions in the same order,
	/// so index ends at count; changing one without the other writes past the slots or leaves rows
	/// blank. For example, two listed effects plus food give count 4. Returns true when the count
	/// differs from the previous call.
	/// </summary>
	bool InitAsSEImmobilized(CreatureStatusController statusController, SEInfoStruct s, Color color) {
		int count = 1;
		for(int i = 0; i < statusController.StatusImmobilizedController.ImmobilizedBySEsIDs.Count; i++) {
			if(statusController.SEs.ContainsKey(statusController.StatusImmobilizedController.ImmobilizedBySEsIDs[i])) {
				count++;
			}
		}
		CreatureCombatController combatController = Creature.TryGetCombatControllerOfCreature(statusController.ReferencedObject);
		if(statusController.StatusFoodController.IsImmobilized()) {
			count++;
		}
		if(statusController.StatusImmobilizedController.IsImmobilizedHealth()) {
			count++;
		}
		if(statusController.StatusImmobilizedController.IsImmonilizedHealthStill()) {
			count++;
		}
		if(combatController.IsAttackedBySomeOne()) {
			count++;
		}
		ReCreateUISlots(count);
		

		int index = 0;

		uiSlots[index].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_se_causes");
		// The header row carries only a label, with no value.
		uiSlots[index].TextValue.text = string.Empty;

		uiSlots[index].TextValue.color = color;
		uiSlots[index].TextTitle.color = color;
		index++;

		for(int i = 0; i < statusController.StatusImmobilizedController.ImmobilizedBySEsIDs.Count; i++) {
			int ID = statusController.StatusImmobilizedController.ImmobilizedBySEsIDs[i];
			// Listed IDs the creature no longer has were not counted above, so they are skipped
			// here too.
			if(!statusController.SEs.ContainsKey(ID)) {
				continue;
			}
			uiSlots[index].TextTitle.text = statusController.SEs[ID].GetName();
			uiSlots[index].TextValue.text = NTTimeManager.ConvertToTimeStringOnlyRealValues(statusController.SEs[ID].GetImmobilizedTime(NTTimeManager.NTTimeGame));

			uiSlots[index].TextValue.color = color;
			uiSlots[index].TextTitle.color = color;
			index++;
		}
		if(statusController.StatusFoodController.IsImmobilized()) {
			// The food row borrows the title of a temporary effect item looked up from the
			// database.
			uiSlots[index].TextTitle.text = ItemDataBase.GetItemSEByID< ItemSETemporary >(10).Title;
			uiSlots[index].TextValue.text = NTTimeManager.ConvertToTimeStringOnlyRealValues(statusController.StatusFoodController.GetImmobilizedTime());

			uiSlots[index].TextValue.color = color;
			uiSlots[index].TextTitle.color = color;
			index++;
		}
		if(statusController.StatusImmobilizedController.IsImmobilizedHealth()) {
			uiSlots[index].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_seimmobilized_injuries");
			// Injury immobilization has no end time shown, only "?".
			uiSlots[index].TextValue.text = "?";

			uiSlots[index].TextValue.color = color;
			uiSlots[index].TextTitle.color = color;
			index++;
		}
		if(statusController.StatusImmobilizedController.IsImmonilizedHealthStill()) {
			uiSlots[index].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_seimmobilized_general");
			uiSlots[index].TextValue.text = NTTimeManager.ConvertToTimeStringOnlyRealValues(statusController.StatusImmobilizedController.NTTimerCDImmobilizedByInjuriesActive.GetTimeLeftFloat());

			uiSlots[index].TextValue.color = color;
			uiSlots[index].TextTitle.color = color;
			index++;
		}
		if(combatController.IsAttackedBySomeOne()) {
			uiSlots[index].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_seimmobilized_attacked");
			uiSlots[index].TextValue.text = "?";

			uiSlots[index].TextValue.color = color;
			uiSlots[index].TextTitle.color = color;
			index++;
		}

		// lastSlotsCount is updated on every call, so the caller resizes once per change and not
		// every frame.
		bool reset = lastSlotsCount != count;

		lastSlotsCount = count;

		return reset;
	}

	void InitAsSEBodyMass(CreatureStatusController statusController, SEInfoStruct s, Color color) {
		// Replaces the title with the effect title filled in with the remaining body percent.
		textTitle.text = LanguageManager.ReplaceValues(s.ItemSE.Title, statusController.StatusCorpseController.GetValueLeftPercent());
		
		
		// One row is added for each way mass was lost (eaten, explosion, acid) whose taken value
		// is non-zero, always in that order; with none, no rows are shown.
		bool showEaten = statusController.StatusCorpseController.ValueEatenTakenByEat != 0;
		bool showExplosion = statusController.StatusCorpseController.ValueEatenTakenByExplosion != 0;
		bool showAcid = statusController.StatusCorpseController.ValueEatenTakenByAcid != 0;
		int slotCount = 0;
		if(showEaten) {
			slotCount++;
		}
		if(showExplosion) {
			slotCount++;
		}
		if(showAcid) {
			slotCount++;
		}
		ReCreateUISlots(slotCount);

		int index = 0;

		if(showEaten) {
			uiSlots[index].TextTitle.text = LanguageManager.GetEntry("ui_ingame_smpanel_bm_eaten");
			uiSlots[index].TextValue.text = statusController.StatusCorpseController.GetValueTakenEatPercent();
			uiSlots[index].TextTitle.color = color;
			uiSlots[index].TextValue.color = color;
			index++;
		}
		if(showExplosion) {
			uiSlots[index].TextTitle.text = LanguageManager.GetEntry("ui_ingame_smpanel_bm_explosion");
			uiSlots[index].TextValue.text = statusController.StatusCorpseController.GetValueTakenExplosionPercent();
			uiSlots[index].TextTitle.color = color;
			uiSlots[index].TextValue.color = color;
			index++;
		}
		if(showAcid) {
			uiSlots[index].TextTitle.text = LanguageManager.GetEntry("ui_ingame_smpanel_bm_acid");
			uiSlots[index].TextValue.text = statusController.StatusCorpseController.GetValueTakenAcidPercent();
			uiSlots[index].TextTitle.color = color;
			uiSlots[index].TextValue.color = color;
			index++;
		}
	}

	/// <summary>
	/// Uses the plain item title instead of GetName, plus one row with the time left on the fire
	/// controller's burn timer.
	/// </summary>
	void InitAsSEBurningActive(CreatureStatusController statusController, SEInfoStruct s, Color color) {
		textTitle.text = s.ItemSE.Title;

		ReCreateUISlots(1);

		uiSlots[0].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_se_ends");
		uiSlots[0].TextValue.text = NTTimeManager.ConvertToTimeStringOnlyRealValues(statusController.StatusFireController.NTTimerBurn.GetTimeLeftFloat());
		uiSlots[0].TextTitle.color = color;
		uiSlots[0].TextValue.color = color;
	}

	void InitAsSEDecomposing(CreatureStatusController statusController, SEInfoStruct s, Color color) {
		// The object examined is the one linked to the creature's move controller. The title says
		// whether it rots, decomposes or spoils, and two rows give the time to spoil and the time
		// to decompose.
		System.Object itemSelected = Creature.TryGetMoveControllerOfCreature(statusController.ReferencedObject).MoveControllerAsItemInfo.LinkedObject;

        float decaySecondsSpoil = 0f;
		float decaySecondsDecomposed = 0f;

		// The same query runs twice: last argument false for the spoil time, true for the
		// decompose time, each written through its ref float.
		PSIDecaySingleInfo info = ItemContainerDecayController.GetPSIAndDecayValue(statusController, itemSelected, ref decaySecondsSpoil, false);
		PSIDecaySingleInfo infoDec = ItemContainerDecayController.GetPSIAndDecayValue(statusController, itemSelected, ref decaySecondsDecomposed, true);

		// Without decay info the method returns before touching the title or the rows, so they
		// keep what was written earlier.
		if(info == null) {
			return;
		}
		// A decompose-type decay has no spoil stage, so its spoil time is cleared and the spoil
		// row shows "-".
		if(info.DecayRotType == ItemContainerManager.DECAY_ROT_TYPE.DECOMPOSE) {
			decaySecondsSpoil = 0;
		}	


		// rots is set only for an ItemContainer whose decay status is ROTTING. Npc and
		// BuildComponent objects get the "_not" titles, any other object gets an empty title, and
		// in both cases rots stays false so both rows show "-".
		bool rots = false;
		string spoilAndDecay = string.Empty;
		if(itemSelected is ItemContainer) {
			if(((ItemContainer) itemSelected).ItemContainerDecayController.DecayStatus == ItemContainerManager.DECAY_STATUS.ROTTING) {
				rots = true;
				switch(info.DecayRotType) {
					case ItemContainerManager.DECAY_ROT_TYPE.ROT:
						spoilAndDecay = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_rots");
						break;
					case ItemContainerManager.DECAY_ROT_TYPE.DECOMPOSE:
						spoilAndDecay = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_decomposes");
						break;
					case ItemContainerManager.DECAY_ROT_TYPE.SPOIL:
						spoilAndDecay = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_spoils");
						break;
				}
			} else {
				switch(info.DecayRotType) {
					case ItemContainerManager.DECAY_ROT_TYPE.ROT:
						spoilAndDecay = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_rots_not");
						break;
					case ItemContainerManager.DECAY_ROT_TYPE.DECOMPOSE:
						spoilAndDecay = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_decomposes_not");
						decaySecondsSpoil = 0;
						break;
					case ItemContainerManager.DECAY_ROT_TYPE.SPOIL:
						spoilAndDecay = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_spoils_not");
						break;
				}
			}
		} else if(itemSelected is Npc) {
			switch(info.DecayRotType) {
				case ItemContainerManager.DECAY_ROT_TYPE.ROT:
					spoilAndDecay = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_rots_not");
					break;
				case ItemContainerManager.DECAY_ROT_TYPE.DECOMPOSE:
					spoilAndDecay = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_decomposes_not");
					break;
				case ItemContainerManager.DECAY_ROT_TYPE.SPOIL:
					spoilAndDecay = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_spoils_not");
					break;
			}
		} else if(itemSelected is BuildComponent) {
			switch(info.DecayRotType) {
				case ItemContainerManager.DECAY_ROT_TYPE.ROT:
					spoilAndDecay = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_rots_not");
					break;
				case ItemContainerManager.DECAY_ROT_TYPE.DECOMPOSE:
					spoilAndDecay = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_decomposes_not");
					break;
				case ItemContainerManager.DECAY_ROT_TYPE.SPOIL:
					spoilAndDecay = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_spoils_not");
					break;
			}
		}

		textTitle.text = spoilAndDecay;

		ReCreateUISlots(2);

		uiSlots[0].TextTitle.text = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_spoils_in");
		// Spoil time appears only while rotting and positive; the 0 left by the decompose reset
		// shows as "-".
		uiSlots[0].TextValue.text = rots && decaySecondsSpoil > 0 ? NTTimeManager.ConvertToCoolMappedValue(decaySecondsSpoil) : "-";
		uiSlots[0].TextValue.color = color;
		uiSlots[0].TextTitle.color = color;
		uiSlots[1].TextTitle.text = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_decomposes_in");
		uiSlots[1].TextValue.text = rots ? NTTimeManager.ConvertToCoolMappedValue(decaySecondsDecomposed) : "-";
		uiSlots[1].TextValue.color = color;
		uiSlots[1].TextTitle.color = color;
	}

	/// <summary>
	/// One recovery row whose value is always "-".
	/// </summary>
	void InitAsSEPermanent(SEInfoStruct s, Color color) {
		ReCreateUISlots(1);

		uiSlots[0].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_se_recovers");
		uiSlots[0].TextTitle.color = color;
		uiSlots[0].TextValue.color = color;
		uiSlots[0].TextValue.text = "-";
	}

	/// <summary>
	/// One recovery row with the remaining recovery time.
	/// </summary>
	void InitAsSEExpire(SEInfoStruct s, Color color) {
		ReCreateUISlots(1);

		uiSlots[0].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_se_recovers");
		uiSlots[0].TextTitle.color = color;
		uiSlots[0].TextValue.color = color;
		uiSlots[0].TextValue.text = NTTimeManager.ConvertToTimeStringOnlyRealValues(s.GetRecoverTime());
	}

	/// <summary>
	/// Four rows: wound damage, bleeding speed, bleeding time and recovery. Labels and colours are
	/// set first; the values then depend on whether the wound is recovering.
	/// </summary>
	void InitAsSEInjury(SEInfoStruct s, Color color) {
		ReCreateUISlots(4);

		uiSlots[0].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_seinjury_wounddamage");
		uiSlots[0].TextTitle.color = color;
		uiSlots[0].TextValue.color = color;

		uiSlots[1].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_seinjury_bleedingspeed");
		uiSlots[1].TextTitle.color = color;
		uiSlots[1].TextValue.color = color;

		uiSlots[2].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_seinjury_bleedingtime");
		uiSlots[2].TextTitle.color = color;
		uiSlots[2].TextValue.color = color;

		uiSlots[3].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_se_recovers");
		uiSlots[3].TextTitle.color = color;
		uiSlots[3].TextValue.color = color;


		// Damage is negated and cast to int, which truncates toward zero, so -12.7 shows as 12.
		uiSlots[0].TextValue.text = (int) -s.SEInjuryWoundDamange() + string.Empty;
		// While recovering, the bleeding values are "-" and the last row gives the recovery time.
		// Otherwise the last row shows the localized bleeding text.
		if(s.IsRecover()) {
			uiSlots[1].TextValue.text = "-";
			uiSlots[2].TextValue.text = "-";
			uiSlots[3].TextValue.text = NTTimeManager.ConvertToTimeStringOnlyRealValues(s.GetRecoverTime());
		} else {
			// Speed is negated, scaled by 60 and printed with at most one decimal, so -0.25 gives
			// "15/h".
			uiSlots[1].TextValue.text = (-s.SEInjuryGetBleedingSpeed() * 60f).ToString("0.#") + "/h";
			uiSlots[2].TextValue.text = NTTimeManager.ConvertToTimeStringOnlyRealValues(s.SEInjuryGetBleedingTime());
			uiSlots[3].TextValue.text = LanguageManager.GetEntry("ui_ingame_sepanel_se_isbleeding");
		}
	}

	/// <summary>
	/// Five rows summarizing all bleeding wounds. Wound count and total damage are shown in both
	/// states; speed and time appear only while bleeding, and recovery time only while recovering.
	/// </summary>
	void InitAsSEBleeding(SEInfoStruct s, Color color) {
		ReCreateUISlots(5);

		uiSlots[0].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_sebleeding_woundcount");
		uiSlots[0].TextTitle.color = color;
		uiSlots[0].TextValue.color = color;

		uiSlots[1].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_sebleeding_totaldamage");
		uiSlots[1].TextTitle.color = color;
		uiSlots[1].TextValue.color = color;

		uiSlots[2].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_sebleeding_totalspeed");
		uiSlots[2].TextTitle.color = color;
		uiSlots[2].TextValue.color = color;

		uiSlots[3].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_sebleeding_totaltime");
		uiSlots[3].TextTitle.color = color;
		uiSlots[3].TextValue.color = color;

		uiSlots[4].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_se_recovers");
		uiSlots[4].TextTitle.color = color;
		uiSlots[4].TextValue.color = color;

		if(!s.IsRecover()) {
			uiSlots[0].TextValue.text = "x" + s.SEBleedingBleedingWounds();
			uiSlots[1].TextValue.text = (int) -s.SEBleedingGetTotalBleedingDamage() + string.Empty;
			uiSlots[2].TextValue.text = (-s.SEBleedingGetBleedingSpeed() * 60f).ToString("0.#") + "/h";
			uiSlots[3].TextValue.text = NTTimeManager.ConvertToTimeStringOnlyRealValues(s.SEBleedingGetBleedingTime());
			uiSlots[4].TextValue.text = LanguageManager.GetEntry("ui_ingame_sepanel_se_isbleeding");
		} else {
			uiSlots[0].TextValue.text = "x" + s.SEBleedingBleedingWounds();
			uiSlots[1].TextValue.text = (int) -s.SEBleedingGetTotalBleedingDamage() + string.Empty;
			uiSlots[2].TextValue.text = "-";
			uiSlots[3].TextValue.text = "-";
			uiSlots[4].TextValue.text = NTTimeManager.ConvertToTimeStringOnlyRealValues(s.SEBleedingGetRecoverTime());
		}
	}

	/// <summary>
	/// Three rows: burn damage, shock time and recovery. Damage is always shown; shock time appears
	/// while not recovering, and recovery time once recovering.
	/// </summary>
	void ReInitAsSEBurning(SEInfoStruct s, Color color) {
		ReCreateUISlots(3);

		uiSlots[0].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_seburning_damage");
		uiSlots[0].TextTitle.color = color;
		uiSlots[0].TextValue.color = color;

		uiSlots[1].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_seburning_shockedtime");
		uiSlots[1].TextTitle.color = color;
		uiSlots[1].TextValue.color = color;

		uiSlots[2].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_se_recovers");
		uiSlots[2].TextTitle.color = color;
		uiSlots[2].TextValue.color = color;


		uiSlots[0].TextValue.text = (int) -s.SEBurningGetBurningDamage() + string.Empty;
		if(!s.IsRecover()) {
			uiSlots[1].TextValue.text = NTTimeManager.ConvertToTimeStringOnlyRealValues(s.SEBurningGetShockTime());
			uiSlots[2].TextValue.text = LanguageManager.GetEntry("ui_ingame_sepanel_se_isshocked");
		} else {
			uiSlots[1].TextValue.text = "-";
			uiSlots[2].TextValue.text = NTTimeManager.ConvertToTimeStringOnlyRealValues(s.SEBurningGetRecoverTime());
		}
	}

	void ReInitAsSEPoisoning(SEInfoStruct s, Color color) {
		// Only the first effect of the stack is read for damage and IsStand. The rows depend on
		// the poisoning item type, and a type other than the three handled leaves the rows
		// unchanged.
		SEPoisoning se = (SEPoisoning) s.SEs[0];
		ItemSEPoisoning item = (ItemSEPoisoning) se.Item;
		float val = se.GetCurrentDamageAtTimeStamp(CreatureStatusController.GetTimeStamp());
		float valFactor = se.GetCurrentDamageFactorAtTimeStamp(CreatureStatusController.GetTimeStamp(), CreatureStatusController.MaxHealth);
		// Flat damage plus max-health-scaled damage at the current timestamp. A sum of zero
		// selects the two-row layout without a damage row.
		float fullValue = (val + valFactor);
		if(item.Type == ItemSEPoisoning.TYPE.POISONING) {
			if(fullValue == 0) {
				ReCreateUISlots(2);

				uiSlots[0].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_sepoisoning_factor");
				uiSlots[0].TextTitle.color = color;
				uiSlots[0].TextValue.color = color;

				uiSlots[1].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_se_ends");
				uiSlots[1].TextTitle.color = color;
				uiSlots[1].TextValue.color = color;

				float bonusHealing = 1f + NpcAttributeManager.GetFinalNpcAttributeInfosValue
					((Creature) CreatureStatusController.ReferencedObject, NpcAttributeManager.ATT_MOD.HEALING_FACTOR);

				// The degree is floored to a whole percent, so 0.456 shows "45%".
				uiSlots[0].TextValue.text = Mathf.FloorToInt(s.SEPoisoningPoisoningDegree() * 100f) + "%";
				uiSlots[1].TextValue.text = NTTimeManager.ConvertToCoolMappedValue(s.GetRecoverTime());
			} else {
				ReCreateUISlots(3);

				uiSlots[0].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_sepoisoning_factor");
				uiSlots[0].TextTitle.color = color;
				uiSlots[0].TextValue.color = color;

				uiSlots[1].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_sepoisoning_damage");
				uiSlots[1].TextTitle.color = color;
				uiSlots[1].TextValue.color = color;

				uiSlots[2].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_se_ends");
				uiSlots[2].TextTitle.color = color;
				uiSlots[2].TextValue.color = color;

				float bonusHealing = 1f + NpcAttributeManager.GetFinalNpcAttributeInfosValue
					((Creature) CreatureStatusController.ReferencedObject, NpcAttributeManager.ATT_MOD.HEALING_FACTOR);

				uiSlots[0].TextValue.text = Mathf.FloorToInt(s.SEPoisoningPoisoningDegree() * 100f) + "%";
				// Damage is negated and printed with at most one decimal, so -3.25 shows as "3.2"
				// or "3.3" depending on rounding of the float.
				uiSlots[1].TextValue.text = (-fullValue).ToString("0.#");
				uiSlots[2].TextValue.text = NTTimeManager.ConvertToCoolMappedValue(s.GetRecoverTime());
			}
		} else if(item.Type == ItemSEPoisoning.TYPE.SUBSTANCE) {
			ReCreateUISlots(5);

			uiSlots[0].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_sepoisoning_substance_factor");
			uiSlots[0].TextTitle.color = color;
			uiSlots[0].TextValue.color = color;

			uiSlots[1].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_sepoisoning_peak");
			uiSlots[1].TextTitle.color = color;
			uiSlots[1].TextValue.color = color;

			uiSlots[2].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_sepoisoning_withdrawal_chance");
			uiSlots[2].TextTitle.color = color;
			uiSlots[2].TextValue.color = color;

			uiSlots[3].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_sepoisoning_withdrawal_value");
			uiSlots[3].TextTitle.color = color;
			uiSlots[3].TextValue.color = color;

			uiSlots[4].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_se_ends");
			uiSlots[4].TextTitle.color = color;
			uiSlots[4].TextValue.color = color;

			uiSlots[0].TextValue.text = Mathf.FloorToInt(s.SEPoisoningPoisoningDegree() * 100f) + "%";
			// Peak and withdrawal values are floored to whole percents the same way as the degree.
			uiSlots[1].TextValue.text = Mathf.FloorToInt(s.sePoisoningPeak * 100f) + "%";
			uiSlots[2].TextValue.text = Mathf.FloorToInt(s.sePoisoningWithdrawalChance * 100f) + "%";
			uiSlots[3].TextValue.text = Mathf.FloorToInt(s.sePoisoningWithdrawalValue * 100f) + "%";
			uiSlots[4].TextValue.text = NTTimeManager.ConvertToCoolMappedValue(s.GetRecoverTime());
		} else if(item.Type == ItemSEPoisoning.TYPE.WITHDRAWAL) {
			ReCreateUISlots(2);

			uiSlots[0].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_sepoisoning_addiction_degree");
			uiSlots[0].TextTitle.color = color;
			uiSlots[0].TextValue.color = color;

			uiSlots[1].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_se_ends");
			uiSlots[1].TextTitle.color = color;
			uiSlots[1].TextValue.color = color;

			uiSlots[0].TextValue.text = Mathf.FloorToInt(s.SEPoisoningPoisoningDegree() * 100f) + "%";
			// A standing withdrawal has no end time, so its end row shows "-".
			uiSlots[1].TextValue.text = se.IsStand ? "-" : NTTimeManager.ConvertToCoolMappedValue(s.GetRecoverTime());
		}
	}

	/// <summary>
	/// Hides the panel through alpha rather than deactivating the GameObject. Update keeps being
	/// called but returns early until ReInit sets alpha back to 1.
	/// </summary>
	public void SetNull() {
		canvasGroup.alpha = 0;
		isActive = false;
	}
}
