/// <summary>
/// Fills a scrolling list of SE rows for one creature's status controller, along with a health bar
/// and a coloured status line, and passes row hover and click events on to a detail panel. Init
/// must run once to hide the detail and settings panels. After that, ReInit is called with a
/// controller each time the view is refreshed. ReInit reuses rows from a pool that only grows,
/// creates new rows from the prefab only when the pool is too short, and hides the whole pool first
/// when the number of entries plus immunities changes. Rows call back into the ButtonAction
/// methods, and Update clears the hover flag those callbacks share.
/// </summary>
public class UICreatureSEOverviewPanelScript : UnityEngine.MonoBehaviour {
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject prefabCreatureStatusOverviewSlotPanel;
    [UnityEngine.SerializeField]
    private UnityEngine.Transform parentCreatureStatusOverviewSlots;
    [UnityEngine.SerializeField]
    private UnityEngine.RectTransform rectTransformSlots;
    [UnityEngine.SerializeField]
    private UnityEngine.RectTransform rectTransformSlotsContent;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Image imageHealth;
    [UnityEngine.SerializeField]
    private TMPro.TextMeshProUGUI textHealth;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Image imageBackStatus;
    [UnityEngine.SerializeField]
    private TMPro.TextMeshProUGUI textStatusTitle;
    [UnityEngine.SerializeField]
    private TMPro.TextMeshProUGUI textStatusValue;
    [UnityEngine.SerializeField]
    public UICreatureSEInfoPanelScript UICreatureSEInfoPanelScript;
    [UnityEngine.SerializeField]
    public UICreatureSESettingsPanelScript UICreatureSESettingsPanelScript;
    [UnityEngine.SerializeField]
    public UICreatureSESettingsPetPanelScript UICreatureSESettingsPetPanelScript;
    [UnityEngine.SerializeField]
    public UIMainSelectButtonPanelScript UIButtonSettings;
    public Creature Creature;
    /// <summary>
    /// Number of rows the previous ReInit accounted for: SE entries plus every immunity ID,
    /// including IDs that resolve to no item. The next call compares against it to decide whether
    /// the pool must be hidden and shown again.
    /// </summary>
    private int lastSECount;
    /// <summary>
    /// ButtonActionSMSlotPointerOut sets this only when the detail panel was open, and this
    /// component's Update clears it. A pointer entering another row before that clear therefore
    /// opens the detail panel again.
    /// </summary>
    private bool inThisFrame;
    /// <summary>
    /// Pool of row panels indexed by display position. Nothing here removes rows, so after a count
    /// change any rows past those being filled stay hidden.
    /// </summary>
    private System.Collections.Generic.List<UICreatureSEOverviewSlotPanelScript> uiCreatureStatusOverviewSlotPanelScripts = new System.Collections.Generic.List<UICreatureSEOverviewSlotPanelScript>();
    public UICreatureSEOverviewPanelScript() {
    }
    /// <summary>
    /// Must run before the first ReInit. Each settings panel is initialised and then hidden, and
    /// the detail panel is hidden too, so the overview starts with all three closed.
    /// </summary>
    public void Init() {
        this.UICreatureSEInfoPanelScript.SetNull();
        this.UICreatureSESettingsPanelScript.Init();
        this.UICreatureSESettingsPanelScript.SetNull();
        this.UICreatureSESettingsPetPanelScript.Init();
        this.UICreatureSESettingsPetPanelScript.SetNull();
    }
    /// <summary>
    /// Rebuilds the whole view from statusController, whose ReferencedObject is read as a Creature.
    /// The settings panels get that creature before any SE entry is read.
    /// </summary>
    public void ReInit(CreatureStatusController statusController) {
        this.Creature = statusController.ReferencedObject as Creature;
        this.UICreatureSESettingsPanelScript.UpdateValues(this.Creature);
        this.UICreatureSESettingsPetPanelScript.UpdateValues(this.Creature);
        // These entries stay in use until DestroySEInfoStructs at the end of this method, so no
        // step that reads seInfos may move below that call.
        System.Collections.Generic.List<SEInfoStruct> seInfos = StatusManager.CreateSEInfoStructs(statusController);
        // Rows in use are SE entries plus immunity IDs. With 3 entries and 2 immunities the total
        // is 5. If the last call also counted 5, the visible rows are left alone. Otherwise every
        // pooled row is hidden, and only the rows written below are shown again, so the surplus
        // rows of a longer earlier list disappear.
        bool isCountChanged = !(lastSECount == seInfos.Count + this.Creature.ItemCreature.PSICreatureStatusInfo.SEsImmune.Count);
        if (isCountChanged) {
            SetAllCreatureStatusOverviewSlotsActiveFalse();
        }
        lastSECount = seInfos.Count + this.Creature.ItemCreature.PSICreatureStatusInfo.SEsImmune.Count;
        // A dead creature shows an empty bar and "0" whatever health value the controller holds.
        if (statusController.IsDead()) {
            imageHealth.fillAmount = 0f;
            textHealth.text = "0";
        } else {
            imageHealth.fillAmount = statusController.GetHealthValue01();
            // The int cast truncates toward zero and the clamp keeps the label non-negative. A
            // health of 42.9 shows "42", while -3.7 becomes -3 and then "0". Concatenating with an
            // empty string turns the number into text.
            textHealth.text = string.Concat(UnityEngine.Mathf.Clamp((int)statusController.CurrentHealth, 0, int.MaxValue), string.Empty);
        }
        // The gradient is sampled by missing health, so 25% health gives position 0.75. A dead
        // creature is pinned to the gradient's end at 1.
        UnityEngine.Color statusColor = MainManager.Constants.GRADIENT_INJURIES_STATUS.Evaluate(1f - statusController.GetHealthValue01());
        if (statusController.IsDead()) {
            statusColor = MainManager.Constants.GRADIENT_INJURIES_STATUS.Evaluate(1f);
        }
        // The status background, title and value always share one colour.
        imageBackStatus.color = statusColor;
        textStatusTitle.color = statusColor;
        textStatusValue.color = statusColor;
        textStatusValue.text = StatusManager.CreateSEStatusMessage(statusController);
        // A non-pet Animal gets no settings, so both panels close and the button hides. A pet
        // Animal closes only the general panel, and any other creature closes only the pet panel.
        // The button is shown in both of those cases.
        Animal animal = this.Creature as Animal;
        if (animal != null && !animal.AnimalStatusController.IsPet()) {
            this.UICreatureSESettingsPanelScript.SetNull();
            this.UICreatureSESettingsPetPanelScript.SetNull();
            UIButtonSettings.gameObject.SetActive(false);
        } else {
            if (animal != null) {
                this.UICreatureSESettingsPanelScript.SetNull();
            } else {
                this.UICreatureSESettingsPetPanelScript.SetNull();
            }
            UIButtonSettings.gameObject.SetActive(true);
        }
        // First pass: one row per SE entry, at the same index. When the pool is exactly one row
        // short, a new row is created from the prefab and tied to this panel for its pointer
        // callbacks. It gets is2 = true at even indices (0, 2, 4…), which selects the other
        // background colour in the row.
        for (int index = 0; index < seInfos.Count; index++) {
            if (uiCreatureStatusOverviewSlotPanelScripts.Count == index) {
                UICreatureSEOverviewSlotPanelScript newSlot = UITools.CreateAndLinkPanelPrefab<UICreatureSEOverviewSlotPanelScript>(prefabCreatureStatusOverviewSlotPanel, parentCreatureStatusOverviewSlots, uiCreatureStatusOverviewSlotPanelScripts);
                newSlot.SetAction(this, null);
                newSlot.is2 = index % 2 == 0;
            }
            UICreatureSEOverviewSlotPanelScript slot = uiCreatureStatusOverviewSlotPanelScripts[index];
            // Rows were hidden only after a count change, so only then do reused rows need
            // switching back on.
            if (isCountChanged) {
                slot.gameObject.SetActive(true);
            }
            SEInfoStruct seInfo = seInfos[index];
            ItemSE itemSE = seInfo.ItemSE;
            // These fields are rewritten on every call because a pooled row may have shown a
            // different SE last time. The detail panel reads them when the row is hovered or
            // clicked.
            slot.CreatureStatusController = statusController;
            slot.ItemSE = itemSE;
            slot.Type = seInfo.Type;
            slot.ImageTitle.sprite = itemSE.Sprite;
            slot.ImageTitleBack.sprite = itemSE.SpriteBack;
            // The default colour is the entry's priority sampled on the injury gradient. Special
            // SEs, and a first SE that is standing or immune poisoning, turn grey. The
            // active-burning SE is then coloured by priority again, overriding the grey.
            UnityEngine.Color color = MainManager.Constants.GRADIENT_INJURIES.Evaluate(seInfo.Priority);
            if (itemSE is ItemSESpecial || (seInfo.SEs[0] is SEPoisoning && ((SEPoisoning)seInfo.SEs[0]).IsStand || seInfo.SEs[0] is SEPoisoning && ((SEPoisoning)seInfo.SEs[0]).IsImmune)) {
                color = MainManager.Constants.COLOR_INJURY_GREY;
            }
            if (itemSE == statusController.SEBurningActive.Item) {
                color = MainManager.Constants.GRADIENT_INJURIES.Evaluate(seInfo.Priority);
            }
            slot.ImageTitleBack.color = color;
            slot.TextTitle.color = color;
            slot.TextCount.color = color;
            // Badges and the 260 title width are reset before the type checks, because a pooled
            // row may still carry badges or the wider 360 title from another SE.
            slot.SetMedication(-1f);
            slot.SetBleeding(-1f);
            slot.SetMortal(false);
            slot.SetImmune(false);
            slot.TextTitle.rectTransform.sizeDelta = new UnityEngine.Vector2(260f, slot.TextTitle.rectTransform.sizeDelta.y);
            // The checks below are independent ifs, not else-ifs: an SE matching more than one
            // keeps the text of the last matching block. The SEs compared by item identity here
            // get the 360 title width and an empty count.
            if (itemSE == statusController.SESenility.Item) {
                slot.TextTitle.rectTransform.sizeDelta = new UnityEngine.Vector2(360f, slot.TextTitle.rectTransform.sizeDelta.y);
                slot.TextTitle.text = statusController.SESenility.Item.Title;
                slot.TextCount.text = string.Empty;
                if (seInfo.IsMortal) {
                    slot.SetMortal(true);
                }
            }
            if (itemSE == statusController.SEImmobilize.Item) {
                slot.TextTitle.rectTransform.sizeDelta = new UnityEngine.Vector2(360f, slot.TextTitle.rectTransform.sizeDelta.y);
                slot.TextTitle.text = statusController.SEImmobilize.Item.Title;
                slot.TextCount.text = string.Empty;
            }
            if (itemSE == statusController.SECaptive.Item) {
                slot.TextTitle.rectTransform.sizeDelta = new UnityEngine.Vector2(360f, slot.TextTitle.rectTransform.sizeDelta.y);
                slot.TextTitle.text = statusController.SECaptive.Item.Title;
                slot.TextCount.text = string.Empty;
            }
            if (itemSE == statusController.SEBodyMass.Item) {
                slot.TextTitle.rectTransform.sizeDelta = new UnityEngine.Vector2(360f, slot.TextTitle.rectTransform.sizeDelta.y);
                // The body-mass title is a language template filled with the corpse controller's
                // remaining-percent string.
                slot.TextTitle.text = LanguageManager.ReplaceValues(itemSE.Title, new string[]{statusController.StatusCorpseController.GetValueLeftPercent()});
                slot.TextCount.text = string.Empty;
            }
            if (itemSE == statusController.SEBurningActive.Item) {
                slot.TextTitle.rectTransform.sizeDelta = new UnityEngine.Vector2(360f, slot.TextTitle.rectTransform.sizeDelta.y);
                slot.TextTitle.text = itemSE.Title;
                slot.TextCount.text = string.Empty;
            }
            // Decomposing shows decay text for the object that the creature's move controller
            // links to. With no linked object, the title stays "-".
            if (itemSE == statusController.SEDecomposing.Item) {
                slot.TextTitle.rectTransform.sizeDelta = new UnityEngine.Vector2(360f, slot.TextTitle.rectTransform.sizeDelta.y);
                object linkedObject = global::Creature.TryGetMoveControllerOfCreature(statusController.ReferencedObject).MoveControllerAsItemInfo.LinkedObject;
                slot.TextTitle.text = "-";
                slot.TextCount.text = string.Empty;
                if (linkedObject != null) {
                    float decayValue = 0f;
                    PSIDecaySingleInfo decayInfo = ItemContainerDecayController.GetPSIAndDecayValue(statusController, linkedObject, ref decayValue, false);
                    // Without decay info, the rest of this iteration is skipped, including the
                    // layout rebuild below. The row keeps "-" and its previous height.
                    if (decayInfo == null) {
                        continue;
                    }
                    string decayText = "-";
                    // For a container, the wording depends on the decay status. ROTTING gives the
                    // "in" phrase followed by decayValue converted by NTTimeManager, and any other
                    // status gives the "not" phrase. An Npc or BuildComponent link gives the "not"
                    // phrase plus a reason filled with the NPC's first name or the component's
                    // item title. Any other linked type leaves "-".
                    if (linkedObject is ItemContainer) {
                        if (((ItemContainer)linkedObject).ItemContainerDecayController.DecayStatus == ItemContainerManager.DECAY_STATUS.ROTTING) {
                            switch (decayInfo.DecayRotType) {
                            case ItemContainerManager.DECAY_ROT_TYPE.ROT:
                                decayText = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_rots_in");
                                break;
                            case ItemContainerManager.DECAY_ROT_TYPE.DECOMPOSE:
                                decayText = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_decomposes_in");
                                break;
                            case ItemContainerManager.DECAY_ROT_TYPE.SPOIL:
                                decayText = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_spoils_in");
                                break;
                            }
                            decayText = string.Concat(decayText, " ", NTTimeManager.ConvertToCoolMappedValue(decayValue));
                        } else {
                            switch (decayInfo.DecayRotType) {
                            case ItemContainerManager.DECAY_ROT_TYPE.ROT:
                                decayText = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_rots_not");
                                break;
                            case ItemContainerManager.DECAY_ROT_TYPE.DECOMPOSE:
                                decayText = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_decomposes_not");
                                break;
                            case ItemContainerManager.DECAY_ROT_TYPE.SPOIL:
                                decayText = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_spoils_not");
                                break;
                            }
                        }
                    } else if (linkedObject is Npc) {
                        switch (decayInfo.DecayRotType) {
                        case ItemContainerManager.DECAY_ROT_TYPE.ROT:
                            decayText = string.Concat(LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_rots_not"), " ", LanguageManager.ReplaceValues(LanguageManager.GetEntry("ui_ingame_iteminfomenu_msg_not_reason_npc"), new string[]{((Npc)linkedObject).CreatureControlInfo.FirstName}));
                            break;
                        case ItemContainerManager.DECAY_ROT_TYPE.DECOMPOSE:
                            decayText = string.Concat(LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_decomposes_not"), " ", LanguageManager.ReplaceValues(LanguageManager.GetEntry("ui_ingame_iteminfomenu_msg_not_reason_npc"), new string[]{((Npc)linkedObject).CreatureControlInfo.FirstName}));
                            break;
                        case ItemContainerManager.DECAY_ROT_TYPE.SPOIL:
                            decayText = string.Concat(LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_spoils_not"), " ", LanguageManager.ReplaceValues(LanguageManager.GetEntry("ui_ingame_iteminfomenu_msg_not_reason_npc"), new string[]{((Npc)linkedObject).CreatureControlInfo.FirstName}));
                            break;
                        }
                    } else if (linkedObject is BuildComponent) {
                        switch (decayInfo.DecayRotType) {
                        case ItemContainerManager.DECAY_ROT_TYPE.ROT:
                            decayText = string.Concat(LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_rots_not"), " ", LanguageManager.ReplaceValues(LanguageManager.GetEntry("ui_ingame_iteminfomenu_msg_not_reason_construcionelement"), new string[]{((BuildComponent)linkedObject).ItemBuildComponent.PSIItem.Title}));
                            break;
                        case ItemContainerManager.DECAY_ROT_TYPE.DECOMPOSE:
                            decayText = string.Concat(LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_decomposes_not"), " ", LanguageManager.ReplaceValues(LanguageManager.GetEntry("ui_ingame_iteminfomenu_msg_not_reason_construcionelement"), new string[]{((BuildComponent)linkedObject).ItemBuildComponent.PSIItem.Title}));
                            break;
                        case ItemContainerManager.DECAY_ROT_TYPE.SPOIL:
                            decayText = string.Concat(LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_spoils_not"), " ", LanguageManager.ReplaceValues(LanguageManager.GetEntry("ui_ingame_iteminfomenu_msg_not_reason_construcionelement"), new string[]{((BuildComponent)linkedObject).ItemBuildComponent.PSIItem.Title}));
                            break;
                        }
                    }
                    slot.TextTitle.text = decayText;
                    slot.TextCount.text = string.Empty;
                }
            }
            // Expiring and temporary SEs append the temporary damage through the value template
            // only when it is non-zero. Because the int cast truncates, a damage of 0.6 still
            // appends "0".
            if (itemSE is ItemSEExpire) {
                slot.TextTitle.text = string.Concat(seInfo.GetName(), seInfo.SETemporaryDamage() == 0f ? string.Empty : LanguageManager.GetEntryAndReplaceValues(PCT.DEF_VALUE_S, new string[]{string.Concat((int)seInfo.SETemporaryDamage(), string.Empty)}));
                slot.TextCount.text = string.Empty;
                if (seInfo.IsMortal) {
                    slot.SetMortal(true);
                }
            }
            if (itemSE is ItemSETemporary) {
                slot.TextTitle.text = string.Concat(seInfo.GetName(), seInfo.SETemporaryDamage() == 0f ? string.Empty : LanguageManager.GetEntryAndReplaceValues(PCT.DEF_VALUE_S, new string[]{string.Concat((int)seInfo.SETemporaryDamage(), string.Empty)}));
                slot.TextCount.text = string.Empty;
                if (seInfo.IsMortal) {
                    slot.SetMortal(true);
                }
            }
            // Injuries can group several SEs into one entry: three show "x3", and a single one
            // shows no count. A non-mortal injury shows a bleeding gauge of remaining medicate
            // bleeding damage divided by 60 and clamped to 0..1, so 30 gives 0.5 and 60 or more
            // fills it. A mortal injury shows the mortal badge instead.
            if (itemSE is ItemSEInjury) {
                slot.TextTitle.text = seInfo.GetName();
                slot.TextCount.text = seInfo.SEs.Count == 1 ? string.Empty : string.Concat("x", seInfo.SEs.Count);
                if (!seInfo.IsMortal) {
                    slot.SetBleeding(UnityEngine.Mathf.Clamp01(seInfo.SEInjuryRemainingBleedingDamageMedicate() / 60f));
                } else {
                    slot.SetMortal(true);
                }
            }
            if (itemSE is ItemSEPoisoning) {
                slot.TextTitle.text = seInfo.GetName();
                slot.TextCount.text = string.Empty;
                if (seInfo.IsMortal) {
                    slot.SetMortal(true);
                }
            }
            if (itemSE is ItemSEBleeding) {
                // Bleeding reads the name, an active or recovering label, and the total bleeding
                // damage negated and truncated to int. Once the creature is dead, the state label
                // is dropped and the item title replaces the entry name.
                slot.TextTitle.text = string.Concat(seInfo.GetName(), LanguageManager.GetEntryAndReplaceValues(PCT.DEF_VALUE_S, new string[]{!seInfo.IsRecover() ? LanguageManager.GetEntry("ui_ingame_sepanel_se_active") : LanguageManager.GetEntry("ui_ingame_sepanel_se_is_recovering")}), LanguageManager.GetEntryAndReplaceValues(PCT.DEF_VALUE_S, new string[]{string.Concat((int)(-seInfo.SEBleedingGetTotalBleedingDamage()), string.Empty)}));
                slot.TextCount.text = string.Empty;
                if (statusController.IsDead()) {
                    slot.TextTitle.text = string.Concat(itemSE.Title, LanguageManager.GetEntryAndReplaceValues(PCT.DEF_VALUE_S, new string[]{string.Concat((int)(-seInfo.SEBleedingGetTotalBleedingDamage()), string.Empty)}));
                }
                if (seInfo.IsMortal) {
                    slot.SetMortal(true);
                }
            }
            if (itemSE is ItemSEBurning) {
                // Burning damage is likewise negated and truncated before display.
                slot.TextTitle.text = string.Concat(seInfo.GetName(), LanguageManager.GetEntryAndReplaceValues(PCT.DEF_VALUE_S, new string[]{string.Concat((int)(-seInfo.SEBurningGetBurningDamage()), string.Empty)}));
                slot.TextCount.text = string.Empty;
                if (seInfo.IsMortal) {
                    slot.SetMortal(true);
                }
            }
            // The text is laid out first so its height is known. The row is then resized to that
            // height and rebuilt, so the list layout sees its new size.
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(slot.RectTransformText);
            slot.RectTransformThis.sizeDelta = new UnityEngine.Vector2(slot.RectTransformThis.sizeDelta.x, slot.RectTransformText.sizeDelta.y);
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(slot.RectTransformThis);
        }
        // Second pass: immunity rows continue from index seInfos.Count. IDs that resolve to no
        // item take no row, though they still count toward lastSECount.
        if (this.Creature != null) {
            int slotIndex = seInfos.Count;
            for (int immuneIndex = 0; immuneIndex < this.Creature.ItemCreature.PSICreatureStatusInfo.SEsImmune.Count; immuneIndex++) {
                ItemSE immuneItemSE = ItemDataBase.GetItemSEByID(this.Creature.ItemCreature.PSICreatureStatusInfo.SEsImmune[immuneIndex]);
                if (immuneItemSE == null) {
                    continue;
                }
                // A row is created whenever the pool has none at slotIndex, so the index below
                // always exists.
                if (slotIndex >= uiCreatureStatusOverviewSlotPanelScripts.Count) {
                    UICreatureSEOverviewSlotPanelScript newImmuneSlot = UITools.CreateAndLinkPanelPrefab<UICreatureSEOverviewSlotPanelScript>(prefabCreatureStatusOverviewSlotPanel, parentCreatureStatusOverviewSlots, uiCreatureStatusOverviewSlotPanelScripts);
                    newImmuneSlot.SetAction(this, null);
                    newImmuneSlot.is2 = slotIndex % 2 == 0;
                }
                UICreatureSEOverviewSlotPanelScript immuneSlot = uiCreatureStatusOverviewSlotPanelScripts[slotIndex];
                if (isCountChanged) {
                    immuneSlot.gameObject.SetActive(true);
                }
                immuneSlot.CreatureStatusController = statusController;
                immuneSlot.ItemSE = immuneItemSE;
                // Immunity rows carry Type 0, the immune colour and only the immune badge.
                // SetImmune also sets IsImmune, which the detail panel receives on hover or click.
                immuneSlot.Type = 0;
                immuneSlot.ImageTitle.sprite = immuneItemSE.Sprite;
                immuneSlot.ImageTitleBack.sprite = immuneItemSE.SpriteBack;
                UnityEngine.Color immuneColor = MainManager.Constants.COLOR_INJURY_IMMUNE;
                immuneSlot.ImageTitleBack.color = immuneColor;
                immuneSlot.TextTitle.color = immuneColor;
                immuneSlot.TextCount.color = immuneColor;
                immuneSlot.SetMedication(-1f);
                immuneSlot.SetBleeding(-1f);
                immuneSlot.SetMortal(false);
                immuneSlot.SetImmune(true);
                // The title is the SE's title followed by the localized immune label through the
                // value template.
                immuneSlot.TextTitle.text = string.Concat(immuneItemSE.Title, LanguageManager.GetEntryAndReplaceValues(PCT.DEF_VALUE_S, new string[]{LanguageManager.GetEntry("status_se_immune_title")}));
                immuneSlot.TextCount.text = string.Empty;
                slotIndex++;
            }
        }
        // Releases the entries from CreateSEInfoStructs once both passes are done. Nothing after
        // this line reads seInfos.
        StatusManager.DestroySEInfoStructs();
        // The list is rebuilt after every row has its height, and the scroll content takes the
        // list's height so scrolling covers all rows.
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformSlots);
        rectTransformSlotsContent.sizeDelta = new UnityEngine.Vector2(rectTransformSlotsContent.sizeDelta.x, rectTransformSlots.sizeDelta.y);
    }
    /// <summary>
    /// Hides every pooled row, including those past the current count. ReInit shows again the rows
    /// it fills.
    /// </summary>
    private void SetAllCreatureStatusOverviewSlotsActiveFalse() {
        foreach (UICreatureSEOverviewSlotPanelScript slot in uiCreatureStatusOverviewSlotPanelScripts) {
            slot.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Keeps the flag set by a pointer exit from outliving the next Update of this component.
    /// </summary>
    private void Update() {
        inThisFrame = false;
    }
    /// <summary>
    /// Opens the detail panel with a row's controller, SE, type and immunity flag. The row calls
    /// this on click and on every pointer entry.
    /// </summary>
    public void ButtonActionSMSlot(UICreatureSEOverviewSlotPanelScript slotPanel) {
        this.UICreatureSEInfoPanelScript.ReInit(slotPanel.CreatureStatusController, slotPanel.ItemSE, slotPanel.Type, slotPanel.IsImmune);
    }
    /// <summary>
    /// Opens the detail panel only when a pointer exit just closed it. The row's enter handler
    /// calls ButtonActionSMSlot straight afterwards, so the panel opens for the entered row either
    /// way.
    /// </summary>
    public void ButtonActionSMSlotPointerIn(UICreatureSEOverviewSlotPanelScript slotPanel) {
        if (inThisFrame) {
            this.UICreatureSEInfoPanelScript.ReInit(slotPanel.CreatureStatusController, slotPanel.ItemSE, slotPanel.Type, slotPanel.IsImmune);
        }
    }
    /// <summary>
    /// The flag is set only if the panel was open before being hidden, which is what the next
    /// pointer entry checks.
    /// </summary>
    public void ButtonActionSMSlotPointerOut() {
        if (this.UICreatureSEInfoPanelScript.isActive) {
            inThisFrame = true;
        }
        this.UICreatureSEInfoPanelScript.SetNull();
    }
    /// <summary>
    /// Any Animal opens the pet settings and closes the general ones, and every other creature does
    /// the reverse. A click sound follows.
    /// </summary>
    public void ButtonActionSettingsMenu() {
        if (this.Creature is Animal) {
            this.UICreatureSESettingsPetPanelScript.ReInit();
            this.UICreatureSESettingsPanelScript.SetNull();
        } else {
            this.UICreatureSESettingsPanelScript.ReInit();
            this.UICreatureSESettingsPetPanelScript.SetNull();
        }
        AudioKeys.Play("aui_ui_click00");
    }
}
