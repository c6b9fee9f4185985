/*
 * Fills a tooltip-like detail panel for one game item and sizes it. A caller positions the panel
 * with ReInit and a Vector3 whose x and y are the anchored position and whose z is the height.
 * ReInitAll clears the old content, writes the picture, title and description, and then hands off
 * by runtime type to one ReInitItem method. Each of those methods rebuilds a list of pooled text
 * lines and an optional list of pooled resource slots. Every ReInitItem method starts by
 * deactivating all pooled slots, then requests new ones, then forces a layout rebuild, so ReSize
 * can read the finished heights in the same frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Unity component behind the item info panel. Its content is rebuilt from scratch on each ReInit
/// call, and most child objects are reused from two pools rather than destroyed.
/// </summary>
public class UIItemInfoPanelScript : MonoBehaviour
{
    /// <summary>
    /// Fixed extra height added to the info-message block's height to give the smallest panel
    /// height ReSize allows. With the default 236 and a message block 120 high, the panel is never
    /// shorter than 356.
    /// </summary>
    [SerializeField] private float offSet = 236;


    /// <summary>
    /// Controls whether the panel is shown: ReInitAll turns it on, SetNull turns it off, and
    /// IsActive reads its IS_ACTIVE flag.
    /// </summary>
    [SerializeField] private UIShiftHider uiShiftHider;
    /// <summary>
    /// Root rect of the panel. Its anchoredPosition and its height come from the caller's
    /// positionAndHeight, and ReSize may raise the height further; its width is never changed here.
    /// </summary>
    [SerializeField] private RectTransform rectTransform;
    /// <summary>
    /// Item picture fields. They go to UITools.CreateItemImage by ref, so that helper can replace
    /// either reference. The rock branch later overwrites imageItem.sprite for burned rocks.
    /// </summary>
    [SerializeField] private Image imageItem;
    [SerializeField] private Image imageItem2;
    /// <summary>
    /// Quality label. ReInit(Item) disables it for plain items, and TryReInitLevel hands it to
    /// ItemQualityManager when an item unit is present.
    /// </summary>
    [SerializeField] private TextMeshProUGUI textQuality;
    [SerializeField] private TextMeshProUGUI textItemTitle;
    /// <summary>
    /// ID label. ReInitBase always writes "ID: " plus the item ID into it, but Init disables it, so
    /// the text is kept without being shown unless other code enables it.
    /// </summary>
    [SerializeField] public TextMeshProUGUI textItemID;
    [SerializeField] private TextMeshProUGUI textItemDescription;
    /// <summary>
    /// Description text rect and its content rect. ReInitBase rebuilds the first and copies its
    /// height into the second, so the content area grows and shrinks with the description.
    /// </summary>
    [SerializeField] private RectTransform rectTransformTextDescription;
    [SerializeField] private RectTransform rectTransformTextDescriptionContent;
    /// <summary>
    /// Outermost layout rect. Every ReInitItem method rebuilds it last, after the message block, so
    /// parent layouts see the child sizes that were just computed.
    /// </summary>
    [SerializeField] private RectTransform rectTransformFullPanel;

    /// <summary>
    /// Two title and value pairs used for single headline facts: build time and hit points for
    /// build parts, grow time for plants and trees, maximum age for creatures. ReInitNull blanks
    /// all four before each new item.
    /// </summary>
    [SerializeField] private TextMeshProUGUI textInfo0Title;
    [SerializeField] private TextMeshProUGUI textInfo0Value;
    [SerializeField] private TextMeshProUGUI textInfo1Title;
    [SerializeField] private TextMeshProUGUI textInfo1Value;

    /// <summary>
    /// Container for the message lines. ReInitNull hides it, and each ReInitItem method shows it
    /// again. Its height, as left by the last layout rebuild, sets the minimum panel height in
    /// ReSize.
    /// </summary>
    [SerializeField] private RectTransform rectTransformInfoMsgs;
    [SerializeField] private GameObject prefabUIInfoMsgSlot;
    [SerializeField] private Transform parentUIInfoMsgSlots;
    [SerializeField] private Image imageLineInfoMsgs;
    /// <summary>
    /// Pool of message-line panels. A line counts as in use exactly when its GameObject is active.
    /// GetUIInfoMsgSlot hands out inactive entries or creates new ones, and
    /// SetAllInfoMsgPanelsAvtiveFalse returns them all at once.
    /// </summary>
    private List<UIItemInfoMsgSlotPanelScript> uiInfoMsgSlots = new List<UIItemInfoMsgSlotPanelScript>();

    /// <summary>
    /// Block for required, harvest or gain items. Branches that list resources turn it on; the rest
    /// turn it off explicitly, because ReInitNull leaves it as it was.
    /// </summary>
    [SerializeField] private RectTransform rectTransformResources;
    [SerializeField] private TextMeshProUGUI textResourcesTitle;
    [SerializeField] private GameObject prefabUIResourceSlot;
    [SerializeField] private Transform parentUIResourceSlots;
    /// <summary>
    /// Pool of resource-slot panels, managed the same way as the message pool: active means in use.
    /// GetResourceSlot hands out slots and SetAllResourcePanelsAvtiveFalse releases them.
    /// </summary>
    private List<UIItemUnitPanelScript> uiResourceSlots = new List<UIItemUnitPanelScript>();



    private enum SIZE_TYPE
    {
        FIXED,
        FIXED_MAT,
        SIZE,
        SIZE_GREATER_FIXES
    }

    /// <summary>
    /// Item unit shown with the item, if any. It starts as a fresh instance and is never assigned
    /// null here; absence is marked with SetNull and tested with IsNull. The weapon and armour
    /// branches read its quality to choose between plain and quality-scaled numbers.
    /// </summary>
    private ItemUnitResource ITEMUNIT = new ItemUnitResource();
    /// <summary>
    /// Public link to the world object the panel describes. Only ReInitItemTerrainRock reads it,
    /// and only when it is a TerrainRock. Callers must set it before ReInit for the burned-rock
    /// variant to show.
    /// </summary>
    public object ReferencedObject = null;



    /// <summary>
    /// One-time setup that hides the ID label. ReInitBase still fills it with text each time.
    /// </summary>
    public void Init()
    {
        textItemID.enabled = false;
    }


    /// <summary>
    /// Entry point for an item that has its own unit state, such as quality. The unit is stored
    /// first because ReInitAll and the weapon branches read ITEMUNIT while building lines. It then
    /// shows the unit's Item.
    /// </summary>
    public void ReInit(ItemUnitResource itemUnit, Vector3 positionAndHeight, float ySize = -1)
    {
        this.ITEMUNIT = itemUnit;

        ReInitAll(itemUnit.Item, positionAndHeight, ySize);
    }

    /// <summary>
    /// Writes the unit's quality level into textQuality through ItemQualityManager. ReInitAll runs
    /// it only after the type branch and only when ITEMUNIT is set.
    /// </summary>
    private void TryReInitLevel(ItemUnitResource item)
    {
        ItemQualityManager.CreateQualityLevelStringForTextGrey0(this.textQuality, item);
    }



    /// <summary>
    /// Entry point for a bare item with no unit. The unit is marked absent and the quality label is
    /// disabled before building, so no quality from a previous unit stays on screen.
    /// </summary>
    public void ReInit(Item item, Vector3 positionAndHeight, float ySize = -1)
    {
        // Must come before ReInitAll. Otherwise the weapon branches would see the previous call's
        // unit and print its quality and scaled values for this item.
        this.ITEMUNIT.SetNull();
        this.textQuality.enabled = false;

        ReInitAll(item, positionAndHeight, ySize);
    }

    /// <summary>
    /// Shared build sequence: show and place the panel, reset the texts, fill the header, fill the
    /// type-specific content, apply the quality level, and finally enforce the minimum height.
    /// ySize -1 keeps the height taken from positionAndHeight.z.
    /// </summary>
    public void ReInitAll(Item item, Vector3 positionAndHeight, float ySize = -1)
    {
        this.uiShiftHider.SetActive(true);
        // The x and y of positionAndHeight go straight to anchoredPosition; z is used separately
        // as the height below.
        this.rectTransform.anchoredPosition = new Vector2(positionAndHeight.x, positionAndHeight.y);
        // Sets the caller's height right away and keeps the current width. ReSize later takes this
        // value as its start when ySize is -1.
        this.rectTransform.sizeDelta = new Vector2(this.rectTransform.sizeDelta.x, positionAndHeight.z);

        // Clears the info pairs and hides the message container first. Type branches that set no
        // info text or show no lines then leave nothing from the previous item.
        ReInitNull();
        ReInitBase(item);

        // The else-if chain runs in order and the first matching is-check wins. A type that
        // satisfies several checks is drawn by the earliest one, so moving a line changes which
        // branch a subclass gets. Items that match no check show only the header.
        if (item is ItemCreature) ReInitItemCreature((ItemCreature)item);
        else if (item is ItemRocket) ReInitItemRocket((ItemRocket)item);
        else if (item is ItemEquipment) ReInitItemWeapon((ItemEquipment)item);
        else if (item is ItemMedicine) ReInitItemMedicine((ItemMedicine)item);
        else if (item is ItemConsumable) ReInitItemConsumable((ItemConsumable)item);
        else if (item is ItemResource) ReInitItemResource((ItemResource)item);
        else if (item is ItemBuildComponent) ReInitItemBuildComponent((ItemBuildComponent)item);
        else if (item is ItemTerrainPlant) ReInitItemTerrainPlant((ItemTerrainPlant)item);
        else if (item is ItemTerrainTree) ReInitItemTerrainTree((ItemTerrainTree)item);
        else if (item is ItemTerrainRock) ReInitItemTerrainRock((ItemTerrainRock)item);
        else if (item is ItemCombinedInfo)
        {
            // Combined-info entries are resolved to the database item with the same ID. Only a
            // creature gets extra lines; for anything else the message container stays hidden from
            // ReInitNull.
            Item itemOrg = ItemDataBase.GetItemByID(item.PSIItem.ID);
            if (itemOrg is ItemCreature) ReInitItemCreature((ItemCreature)itemOrg);
        }

        // Runs after the type branch so the quality label is written on top of a finished layout,
        // and only when a unit was given through the first ReInit overload.
        if (!this.ITEMUNIT.IsNull()) TryReInitLevel(this.ITEMUNIT);

        // Must run last: it reads the message block height that the branch's layout rebuild has
        // just calculated.
        ReSize(ySize);
    }

    /// <summary>
    /// Sets the final panel height: the wanted height, raised to at least the message block height
    /// plus offSet. Example: wanted 300, block 120, offSet 236 gives a floor of 356, so 356 is
    /// used; wanted 400 stays 400.
    /// </summary>
    private void ReSize(float ySizeWant = -1)
    {
        float sizeY = 0;
        // -1 is the marker for "no explicit height"; the height already set from
        // positionAndHeight.z is kept as the starting value.
        if (ySizeWant == -1) sizeY = this.rectTransform.sizeDelta.y;
        else sizeY = ySizeWant;

        // The message block's current sizeDelta.y is read even when the block is hidden, so the
        // floor uses whatever height the last rebuild left there.
        float sizeYSmallest = this.rectTransformInfoMsgs.sizeDelta.y + this.offSet;

        if (sizeYSmallest > sizeY) sizeY = sizeYSmallest;

        this.rectTransform.sizeDelta = new Vector2(this.rectTransform.sizeDelta.x, sizeY);
    }

    /// <summary>
    /// Blanks both info title and value pairs and hides the message container and its divider line.
    /// Resource slots and message slots are not touched; each type branch resets those itself.
    /// </summary>
    private void ReInitNull()
    {
        this.textInfo0Title.text = string.Empty;
        this.textInfo1Title.text = string.Empty;
        this.textInfo0Value.text = string.Empty;
        this.textInfo1Value.text = string.Empty;
        this.rectTransformInfoMsgs.gameObject.SetActive(false);
        this.imageLineInfoMsgs.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the shared header from the item's PSIItem data: the picture through UITools, the
    /// title, the ID text and the description. The description area is then resized within this
    /// frame.
    /// </summary>
    private void ReInitBase(Item item)
    {
        UITools.CreateItemImage(item, ref this.imageItem, ref this.imageItem2);

        this.textItemTitle.text = item.PSIItem.Title;
        this.textItemID.text = "ID: " + item.PSIItem.ID;
        this.textItemDescription.text = item.PSIItem.Description;
        // Forces the description layout now instead of at the end of the frame, so its sizeDelta.y
        // already matches the new text when it is copied below.
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformTextDescription); // Instant recalculate size
        // Copies the description height into its content rect and keeps the content width, so the
        // content area fits the text exactly.
        this.rectTransformTextDescriptionContent.sizeDelta = new Vector2(
            this.rectTransformTextDescriptionContent.sizeDelta.x,
            this.rectTransformTextDescription.sizeDelta.y);
        // Second rebuild so that layouts depending on the content rect take its new height before
        // anything later reads sizes.
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformTextDescriptionContent);
    }


    /// <summary>
    /// Message lines for plain resources: a toxic waste warning and a fuel rod value when they
    /// apply, then burn value, price and decay lines. No resource slots are shown.
    /// </summary>
    private void ReInitItemResource(ItemResource item)
    {
        // Returns every pooled line to the pool first. Without this, lines from the previous item
        // would stay active and the new ones would be added after them.
        SetAllInfoMsgPanelsAvtiveFalse();

        // Lines are requested in this order, so toxic waste and fuel rod notes come before burn,
        // price and decay, as far as the reused slots follow pool order.
        ReInitToxicWasteValues(item);
        ReInitSecondValues(item);
        ReInitBurnValue(item);
        ReInitPriceValue(item);
        ReInitDecayValues(item);


        // Releases pooled resource slots as well, because the resources block is hidden for this
        // type and old slots would otherwise stay active inside it.
        SetAllResourcePanelsAvtiveFalse();

        this.rectTransformInfoMsgs.gameObject.SetActive(true);
        this.rectTransformResources.gameObject.SetActive(false);
        this.imageLineInfoMsgs.gameObject.SetActive(true);

        // Rebuilds the message container first and the full panel second, so the parent layout
        // uses the container's new height; ReSize then reads that same height.
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformInfoMsgs); // Instant recalculate size
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformFullPanel);
    }

    /// <summary>
    /// Message lines for medicine: level and value, a radiation line only when the factor is
    /// non-zero, and then the shared burn, price and decay lines.
    /// </summary>
    private void ReInitItemMedicine(ItemMedicine item)
    {
        SetAllInfoMsgPanelsAvtiveFalse();

        UIItemInfoMsgSlotPanelScript medicineLevelLine = GetUIInfoMsgSlot();
        // The medicine level goes into the localized entry through LanguageManager.ReplaceValues
        // as its only value, written with default integer or number formatting.
        medicineLevelLine.ReInit(null, 
            LanguageManager.ReplaceValues(
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_medicinelevel"),
                new string[] { item.PSIMedicine.MedicineLevel.ToString() }));

        UIItemInfoMsgSlotPanelScript medicineValueLine = GetUIInfoMsgSlot();
        // Value written with "0.#", so at most one decimal: 12.34 becomes "12.3" and 5 becomes
        // "5". The decimal separator follows the current culture.
        medicineValueLine.ReInit(null, 
            LanguageManager.ReplaceValues(
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_medicinevalue"),
                new string[] { item.PSIMedicine.MedicineValue.ToString("0.#") }));

        // Skipped when the factor is exactly 0. The displayed percent is -100 times the factor:
        // -0.3 shows as "30%" and 0.3 shows as "-30%".
        if (item.PSIMedicine.RadiationRemoveFactor != 0)
        {
            // ToHtmlStringRGBA gives eight hex digits in RGBA order, which is the form the
            // TextMeshPro <color=#...> tag needs after the '#'.
            string hexColor = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT);
            UIItemInfoMsgSlotPanelScript radiationReduceLine = GetUIInfoMsgSlot();
            radiationReduceLine.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_radiationreduce"),
                    new string[] { "<color=#" + hexColor + ">" + (-100 * item.PSIMedicine.RadiationRemoveFactor).ToString("0.#") + "%</color>" }));
        }

        this.ReInitBurnValue(item);
        this.ReInitPriceValue(item);
        this.ReInitDecayValues(item);


        SetAllResourcePanelsAvtiveFalse();

        this.rectTransformInfoMsgs.gameObject.SetActive(true);
        this.rectTransformResources.gameObject.SetActive(false);
        this.imageLineInfoMsgs.gameObject.SetActive(true);

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformInfoMsgs); // Instant recalculate size
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformFullPanel);
    }

    /// <summary>
    /// Message lines for consumables. Substances show the first poisoning entry and a charisma
    /// note; everything else shows a consume value scaled by 1/100. Both then get burn, price and
    /// decay lines.
    /// </summary>
    private void ReInitItemConsumable(ItemConsumable item)
    {
        SetAllInfoMsgPanelsAvtiveFalse();

        // Alcohol
        if (item is ItemSubstance)
        {
            // For a substance without any poisoning entries, no consumable lines are added at all,
            // only the shared lines after this block.
            ItemSubstance itemSubstance = (ItemSubstance)item;
            //-- SE Injury
            if (itemSubstance.PSIConsume.SEPoisoningInfos.Count > 0)
            {
                // Hit Attribute Value
                UIItemInfoMsgSlotPanelScript consumeValueLine = GetUIInfoMsgSlot();
                // Only the first poisoning entry is shown; its Value is multiplied by 100, so 0.25
                // appears as "25".
                consumeValueLine.ReInit(null, 
                    LanguageManager.ReplaceValues(
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_consumevalue"), 
                        new string[] { (itemSubstance.PSIConsume.SEPoisoningInfos[0].Value * 100).ToString("0.#") }));

                // Consumption Attribute CHARISM
                UIItemInfoMsgSlotPanelScript consumptionLine = GetUIInfoMsgSlot();
                // The charisma skill name is put into the consumption text first, and
                // ReplaceColors is then called with a single positive-attribute color on the
                // finished string.
                consumptionLine.ReInit(null,
                    LanguageManager.ReplaceColors(
                        LanguageManager.ReplaceValues(
                            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_consumption"),
                            new string[] { NpcAttributeManager.GetNameBySkillType(NpcAttributeManager.SKILL_TYPE.CHARISM) }),
                        true,
                        new Color[] { MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE }));
            }
        }
        // Normal Food, Water
        else
        {
            // Plain food and drink show ConsumeValue divided by 100: 2500 appears as "25", 1234 as
            // "12.3".
            UIItemInfoMsgSlotPanelScript consumeValueLine = GetUIInfoMsgSlot();
            consumeValueLine.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_consumevalue"),
                    new string[] { (item.PSIConsume.ConsumeValue / 100f).ToString("0.#") }));
        }

        this.ReInitBurnValue(item);
        this.ReInitPriceValue(item);
        this.ReInitDecayValues(item);


        SetAllResourcePanelsAvtiveFalse();

        this.rectTransformInfoMsgs.gameObject.SetActive(true);
        this.rectTransformResources.gameObject.SetActive(false);
        this.imageLineInfoMsgs.gameObject.SetActive(true);

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformInfoMsgs); // Instant recalculate size
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformFullPanel);
    }

    /// <summary>
    /// Message lines for rockets. Explosion damage and radius always show. Fire damage and fire
    /// radius each show only when non-zero. Three radiation lines show together when the explosion
    /// intensity is non-zero. Then the shared lines follow.
    /// </summary>
    private void ReInitItemRocket(ItemRocket item)
    {
        SetAllInfoMsgPanelsAvtiveFalse();

        //-- BC
        UIItemInfoMsgSlotPanelScript explosionDamageLine = GetUIInfoMsgSlot();
        // Damage is a two-component vector printed as y first, then x, separated by " - "; the
        // same order is used for fire damage in every branch.
        explosionDamageLine.ReInit(null,
            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_explosiondamage") + " " +
            item.PSIExplosion.ExplosionDamage.y.ToString("0.#") + " - " +
            item.PSIExplosion.ExplosionDamage.x.ToString("0.#"));

        UIItemInfoMsgSlotPanelScript explosionRadiusLine = GetUIInfoMsgSlot();
        explosionRadiusLine.ReInit(null,
            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_explosionradius") + " " +
            item.PSIExplosion.ExplosionRange.ToString("0.#"));

        //-- BC FIRE
        if (item.PSIExplosion.FireDamage.y != 0)
        {
            // Present only when FireDamage.y is non-zero. The x component is not checked, so a
            // zero y hides the line whatever x holds.
            UIItemInfoMsgSlotPanelScript fireDamageLine = GetUIInfoMsgSlot();
            fireDamageLine.ReInit(null,
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_firedamage") + " " +
                item.PSIExplosion.FireDamage.y.ToString("0.#") + " - " +
                item.PSIExplosion.FireDamage.x.ToString("0.#"));
        }

        //-- BC FIRE AREA
        if (item.PSIExplosion.FireRange != 0)
        {
            UIItemInfoMsgSlotPanelScript fireRadiusLine = GetUIInfoMsgSlot();
            fireRadiusLine.ReInit(null,
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_fireradius") + " " +
                item.PSIExplosion.FireRange.ToString("0.#"));
        }

        //-- BC RADIATION
        if (item.AmmoPSIRadiationExplosion.Itensity != 0)
        {
            // All three radiation values are wrapped in the same generator-color tag. Radius uses
            // Range.y, and damage gets an "Sv" suffix inside the tag.
            string hexColor = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_KWH_GENERATE);

            UIItemInfoMsgSlotPanelScript radiationRadiusLine = GetUIInfoMsgSlot();
            radiationRadiusLine.ReInit(null,
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_radiationradius") + 
                    " <color=#" + hexColor + ">" + item.AmmoPSIRadiationExplosion.Range.y.ToString("0.#") + "</color>");

            UIItemInfoMsgSlotPanelScript radiationDamageLine = GetUIInfoMsgSlot();
            radiationDamageLine.ReInit(null,
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_radiationdamage") + 
                    " <color=#" + hexColor + ">" + item.AmmoPSIRadiationExplosion.Itensity.ToString("0.#") + "Sv</color>");

            UIItemInfoMsgSlotPanelScript radiationTimeLine = GetUIInfoMsgSlot();
            // The duration comes from AmmoPSIRadiationSource, not from the explosion data used for
            // the two lines above, and goes through NTTimeManager.ConvertToCoolMappedValue.
            radiationTimeLine.ReInit(null,
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_radiationtime") + 
                    " <color=#" + hexColor + ">" + NTTimeManager.ConvertToCoolMappedValue(item.AmmoPSIRadiationSource.Time) + "</color>");
        }




        // Burn, price and decay lines close every consumable, medicine, rocket and weapon list, so
        // those values always appear last.
        this.ReInitBurnValue(item);
        this.ReInitPriceValue(item);
        this.ReInitDecayValues(item);


        SetAllResourcePanelsAvtiveFalse();

        this.rectTransformInfoMsgs.gameObject.SetActive(true);
        this.rectTransformResources.gameObject.SetActive(false);
        this.imageLineInfoMsgs.gameObject.SetActive(true);

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformInfoMsgs); // Instant recalculate size
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformFullPanel);
    }

    private void ReInitItemEquipment(ItemEquipment item)
    {
        SetAllInfoMsgPanelsAvtiveFalse();

        foreach (NpcAttributeInfo npcAttributeInfo in item.PSIEquipment.NpcAttributeInfos)
        {
            UIItemInfoMsgSlotPanelScript uiItemInfoMsgSlotPanelScript = GetUIInfoMsgSlot();
            uiItemInfoMsgSlotPanelScript.ReInit(null, NpcAttributeManager.GetMsgOfNpcAttributeInfoItem(npcAttributeInfo));
        }

        //-- BURN
        this.ReInitBurnValue(item);

        //-- PRICE
        this.ReInitPriceValue(item);

        // DECAY
        this.ReInitDecayValues(item);

        // RESOURCES
        SetAllResourcePanelsAvtiveFalse();

        this.rectTransformInfoMsgs.gameObject.SetActive(true);
        this.rectTransformResources.gameObject.SetActive(false);
        this.imageLineInfoMsgs.gameObject.SetActive(true);

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformInfoMsgs); // Instant recalculate size
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformFullPanel);
    }

    /// <summary>
    /// Message lines for all equipment. One subtype branch adds combat numbers, scaled by ITEMUNIT
    /// quality where supported. Every item then gets its NPC attribute lines and the shared burn,
    /// price and decay lines. Types that match no branch get only those common lines.
    /// </summary>
    private void ReInitItemWeapon(ItemEquipment item)
    {
        SetAllInfoMsgPanelsAvtiveFalse();

        // RANGE WEAPON
        if (item is ItemWeaponRangeThrow)
        {
            //-- BC
            ItemWeaponRangeThrow itemWeaponRangeThrow = (ItemWeaponRangeThrow)item;
            // Thrown weapons always show the maximum range. Each explosion and fire value below
            // appears only when it is non-zero.
            UIItemInfoMsgSlotPanelScript shootRangeLine = GetUIInfoMsgSlot();
            shootRangeLine.ReInit(null,
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_shootrange") + " " +
                itemWeaponRangeThrow.PSICombatInfoRange.RangeMax.ToString("0.#"));

            //-- BC
            if (itemWeaponRangeThrow.PSIExplosion.ExplosionDamage.y != 0)
            {
                // Only explosion damage y is checked here, matching the y-first display order.
                UIItemInfoMsgSlotPanelScript explosionDamageLine = GetUIInfoMsgSlot();
                explosionDamageLine.ReInit(null,
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_explosiondamage") + " " +
                    itemWeaponRangeThrow.PSIExplosion.ExplosionDamage.y.ToString("0.#") + " - " +
                    itemWeaponRangeThrow.PSIExplosion.ExplosionDamage.x.ToString("0.#"));
            }

            //-- BC
            if (itemWeaponRangeThrow.PSIExplosion.ExplosionRange != 0)
            {
                UIItemInfoMsgSlotPanelScript explosionRadiusLine = GetUIInfoMsgSlot();
                explosionRadiusLine.ReInit(null,
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_explosionradius") + " " +
                    itemWeaponRangeThrow.PSIExplosion.ExplosionRange.ToString("0.#"));
            }

            //-- BC
            if (itemWeaponRangeThrow.PSIExplosion.FireDamage.y != 0)
            {
                UIItemInfoMsgSlotPanelScript fireDamageLine = GetUIInfoMsgSlot();
                fireDamageLine.ReInit(null,
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_firedamage") + " " +
                    itemWeaponRangeThrow.PSIExplosion.FireDamage.y.ToString("0.#") + " - " +
                    itemWeaponRangeThrow.PSIExplosion.FireDamage.x.ToString("0.#"));
            }

            //-- BC
            if (itemWeaponRangeThrow.PSIExplosion.FireRange != 0)
            {
                UIItemInfoMsgSlotPanelScript fireRadiusLine = GetUIInfoMsgSlot();
                fireRadiusLine.ReInit(null,
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_fireradius") + " " +
                    itemWeaponRangeThrow.PSIExplosion.FireRange.ToString("0.#"));
            }

            // Burn time is formatted as a time value through NTTimeManager, not as a plain number.
            if (itemWeaponRangeThrow.PSIExplosion.FireBurnTime != 0)
            {
                UIItemInfoMsgSlotPanelScript burnTimeLine = GetUIInfoMsgSlot();
                burnTimeLine.ReInit(null,
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_burntime") + " " +
                    NTTimeManager.ConvertToCoolMappedValue(itemWeaponRangeThrow.PSIExplosion.FireBurnTime));
            }
        }
        // MELEE WEAPON
        else if (item is ItemWeaponMelee)
        {
            // Melee has three cases: no unit gives base damage and force; a unit with quality 0
            // gives a grey quality line plus base values; higher quality gives scaled values with
            // the bonus percent.
            ItemWeaponMelee itemWeaponMelee = (ItemWeaponMelee)item;

            //-- NO LEVEL
            if (this.ITEMUNIT.IsNull())
            {
                //-- BC
                UIItemInfoMsgSlotPanelScript meleeDamageLine = GetUIInfoMsgSlot();
                // No unit means there is no quality to apply, so the item's raw numbers are shown
                // without a quality line.
                meleeDamageLine.ReInit(null,
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_meleedamage") + " " +
                    itemWeaponMelee.PSICombatInfoMelee.PSICombatSEinjuryInfo.Damage.ToString("0.#"));

                //-- BC
                UIItemInfoMsgSlotPanelScript meleeForceLine = GetUIInfoMsgSlot();
                meleeForceLine.ReInit(null,
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_meleeforce") + " " +
                    itemWeaponMelee.PSICombatInfoMelee.WeaponMeleeForce.ToString("0.#"));
            }
            else
            {
                //-- BC
                if (this.ITEMUNIT.Status.Quality == 0)
                {
                    //-- BC
                    UIItemInfoMsgSlotPanelScript qualityLine = GetUIInfoMsgSlot();
                    // Quality 0 uses the "with 0 grey" quality string, and the numbers stay
                    // unscaled because no bonus is applied.
                    qualityLine.ReInit(null,
                        LanguageManager.ReplaceValues(
                            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_quality"),
                            new string[] { ItemQualityManager.CreateQualityLevelStringColoredWith0Grey(this.ITEMUNIT.Status.Quality) }));

                    //-- BC
                    UIItemInfoMsgSlotPanelScript meleeDamageLine = GetUIInfoMsgSlot();
                    meleeDamageLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_meleedamage") + " " +
                        itemWeaponMelee.PSICombatInfoMelee.PSICombatSEinjuryInfo.Damage.ToString("0.#"));

                    //-- BC
                    UIItemInfoMsgSlotPanelScript meleeForceLine = GetUIInfoMsgSlot();
                    meleeForceLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_meleeforce") + " " +
                        itemWeaponMelee.PSICombatInfoMelee.WeaponMeleeForce.ToString("0.#"));
                }
                else
                {
                    // Bonus fractions for damage and force come from ItemQualityManager based on
                    // the whole unit, not only on the quality byte.
                    float damageBQLeveled = ItemQualityManager.GetMeleeDamageBQL(this.ITEMUNIT);
                    float forceBQLeveled = ItemQualityManager.GetMeleeForceBQL(this.ITEMUNIT);

                    // Melee bonuses multiply: base damage 20 with a bonus of 0.15 gives 20 × 1.15
                    // = 23.
                    float damageValue = itemWeaponMelee.PSICombatInfoMelee.PSICombatSEinjuryInfo.Damage * (1 + damageBQLeveled);
                    float forceValue = itemWeaponMelee.PSICombatInfoMelee.WeaponMeleeForce * (1 + forceBQLeveled);

                    string hexColor = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE);

                    //-- BC
                    UIItemInfoMsgSlotPanelScript qualityLine = GetUIInfoMsgSlot();
                    qualityLine.ReInit(null,
                        LanguageManager.ReplaceValues(
                            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_quality"),
                            new string[] { this.ITEMUNIT.Status.Quality == 0 ? "0" :
                    ItemQualityManager.CreateQualityLevelStringColored(this.ITEMUNIT.Status.Quality) }));

                    //-- BC
                    UIItemInfoMsgSlotPanelScript meleeDamageLine = GetUIInfoMsgSlot();
                    // Shows the scaled value with "0.#" and the bonus as a percent with up to two
                    // decimals, bold and in the positive color: "23 (+15%)".
                    meleeDamageLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_meleedamage") + " " +
                            damageValue.ToString("0.#") + " <color=#" + hexColor + "><b>(+" + (100 * damageBQLeveled).ToString("0.##") + "%)</b></color>");

                    // BC
                    UIItemInfoMsgSlotPanelScript meleeForceLine = GetUIInfoMsgSlot();
                    meleeForceLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_meleeforce") + " " +
                            forceValue.ToString("0.#") + " <color=#" + hexColor + "><b>(+" + (100 * forceBQLeveled).ToString("0.##") + "%)</b></color>");
                }
            }
        }
        // BLOCK WEAPON
        else if (item is ItemWeaponBlock)
        {
            // Block weapons use the same three cases as melee, but read the shield fields, and
            // their bonuses add to the base instead of multiplying.
            ItemWeaponBlock itemWeaponBlock = (ItemWeaponBlock)item;

            //-- NO LEVEL
            if (this.ITEMUNIT.IsNull())
            {
                // BC DEFENCE
                UIItemInfoMsgSlotPanelScript meleeDefenceLine = GetUIInfoMsgSlot();
                // Four defence and reduction lines always appear. Explosion, fire and poisoning
                // lines appear only when their base value is non-zero.
                meleeDefenceLine.ReInit(null,
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_meleedefence") + " " +
                    itemWeaponBlock.PSICombatInfoDefence.WeaponMeleeShieldDefence.ToString("0.#"));

                // BC DEFENCE
                UIItemInfoMsgSlotPanelScript rangeDefenceLine = GetUIInfoMsgSlot();
                rangeDefenceLine.ReInit(null,
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangedefence") + " " +
                    itemWeaponBlock.PSICombatInfoDefence.WeaponRangeShieldDefence.ToString("0.#"));

                // BC DAMAGE REDUCTION
                UIItemInfoMsgSlotPanelScript meleeDamageReductionLine = GetUIInfoMsgSlot();
                meleeDamageReductionLine.ReInit(null,
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_meleedamagereduction") + " " +
                    itemWeaponBlock.PSICombatInfoDefence.WeaponMeleeShieldDamageReduction.ToString("0.#"));

                // BC DAMAGE REDUCTION
                UIItemInfoMsgSlotPanelScript rangeDamageReductionLine = GetUIInfoMsgSlot();
                rangeDamageReductionLine.ReInit(null,
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangedamagereduction") + " " +
                    itemWeaponBlock.PSICombatInfoDefence.WeaponRangeShieldDamageReduction.ToString("0.#"));

                // BC REGEN ETC.
                if (itemWeaponBlock.PSICombatInfoDefence.WeaponExplosionShieldDefence != 0)
                {
                    // Optional resistances are hidden at exactly 0, so a shield without them shows
                    // just the four fixed lines.
                    UIItemInfoMsgSlotPanelScript explosionDefenceLine = GetUIInfoMsgSlot();
                    explosionDefenceLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_explosiondefence") + " " +
                        itemWeaponBlock.PSICombatInfoDefence.WeaponExplosionShieldDefence.ToString("0.#"));
                }

                // BC REGEN ETC.
                if (itemWeaponBlock.PSICombatInfoDefence.WeaponFireShieldDefence != 0)
                {
                    UIItemInfoMsgSlotPanelScript fireDefenceLine = GetUIInfoMsgSlot();
                    fireDefenceLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_firedefence") + " " +
                        itemWeaponBlock.PSICombatInfoDefence.WeaponFireShieldDefence.ToString("0.#"));
                }

                // BC REGEN ETC.
                if (itemWeaponBlock.PSICombatInfoDefence.WeaponPoisoningShieldDefence != 0)
                {
                    UIItemInfoMsgSlotPanelScript poisoningDefenceLine = GetUIInfoMsgSlot();
                    poisoningDefenceLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_poisoningdefence") + " " +
                        itemWeaponBlock.PSICombatInfoDefence.WeaponPoisoningShieldDefence.ToString("0.#"));
                }
            }
            else
            {
                //-- BC
                if (this.ITEMUNIT.Status.Quality == 0)
                {
                    //-- BC
                    UIItemInfoMsgSlotPanelScript qualityLine = GetUIInfoMsgSlot();
                    // Quality 0 repeats the no-unit layout with a grey quality line in front; the
                    // values stay unscaled.
                    qualityLine.ReInit(null,
                        LanguageManager.ReplaceValues(
                            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_quality"),
                            new string[] { ItemQualityManager.CreateQualityLevelStringColoredWith0Grey(this.ITEMUNIT.Status.Quality) }));

                    // BC DEFENCE
                    UIItemInfoMsgSlotPanelScript meleeDefenceLine = GetUIInfoMsgSlot();
                    meleeDefenceLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_meleedefence") + " " +
                        itemWeaponBlock.PSICombatInfoDefence.WeaponMeleeShieldDefence.ToString("0.#"));

                    // BC DEFENCE
                    UIItemInfoMsgSlotPanelScript rangeDefenceLine = GetUIInfoMsgSlot();
                    rangeDefenceLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangedefence") + " " +
                        itemWeaponBlock.PSICombatInfoDefence.WeaponRangeShieldDefence.ToString("0.#"));

                    // BC DAMAGE REDUCTION
                    UIItemInfoMsgSlotPanelScript meleeDamageReductionLine = GetUIInfoMsgSlot();
                    meleeDamageReductionLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_meleedamagereduction") + " " +
                        itemWeaponBlock.PSICombatInfoDefence.WeaponMeleeShieldDamageReduction.ToString("0.#"));

                    // BC DAMAGE REDUCTION
                    UIItemInfoMsgSlotPanelScript rangeDamageReductionLine = GetUIInfoMsgSlot();
                    rangeDamageReductionLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangedamagereduction") + " " +
                        itemWeaponBlock.PSICombatInfoDefence.WeaponRangeShieldDamageReduction.ToString("0.#"));

                    // BC REGEN ETC.
                    if (itemWeaponBlock.PSICombatInfoDefence.WeaponExplosionShieldDefence != 0)
                    {
                        UIItemInfoMsgSlotPanelScript explosionDefenceLine = GetUIInfoMsgSlot();
                        explosionDefenceLine.ReInit(null,
                            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_explosiondefence") + " " +
                            itemWeaponBlock.PSICombatInfoDefence.WeaponExplosionShieldDefence.ToString("0.#"));
                    }

                    // BC REGEN ETC.
                    if (itemWeaponBlock.PSICombatInfoDefence.WeaponFireShieldDefence != 0)
                    {
                        UIItemInfoMsgSlotPanelScript fireDefenceLine = GetUIInfoMsgSlot();
                        fireDefenceLine.ReInit(null,
                            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_firedefence") + " " +
                            itemWeaponBlock.PSICombatInfoDefence.WeaponFireShieldDefence.ToString("0.#"));
                    }

                    // BC REGEN ETC.
                    if (itemWeaponBlock.PSICombatInfoDefence.WeaponPoisoningShieldDefence != 0)
                    {
                        UIItemInfoMsgSlotPanelScript poisoningDefenceLine = GetUIInfoMsgSlot();
                        poisoningDefenceLine.ReInit(null,
                            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_poisoningdefence") + " " +
                            itemWeaponBlock.PSICombatInfoDefence.WeaponPoisoningShieldDefence.ToString("0.#"));
                    }
                }
                else
                {
                    // Seven shield bonuses, each fetched separately from ItemQualityManager with
                    // the full unit.
                    float defenceMeleeBQLeveled = ItemQualityManager.GetMeleeShieldDefenceBQL(this.ITEMUNIT);
                    float defenceRangeBQLeveled = ItemQualityManager.GetRangeShieldDefenceBQL(this.ITEMUNIT);
                    float damageReductionMeleeBQLeveled = ItemQualityManager.GetMeleeShieldDamageReductionBQL(this.ITEMUNIT);
                    float damageReductionRangeBQLeveled = ItemQualityManager.GetRangeShieldDamageReductionBQL(this.ITEMUNIT);
                    float defenceExplosionBQLeveled = ItemQualityManager.GetExplosionShieldDefenceBQL(this.ITEMUNIT);
                    float defenceFireBQLeveled = ItemQualityManager.GetFireShieldDefenceBQL(this.ITEMUNIT);
                    float defencePoisoningBQLeveled = ItemQualityManager.GetPoisoningShieldDefenceBQL(this.ITEMUNIT);

                    // Shield bonuses are added as absolute amounts: base defence 10 plus bonus 2.5
                    // gives 12.5, shown as "12.5 (+2.5)", without a percent sign.
                    float defenceMeleeValue = itemWeaponBlock.PSICombatInfoDefence.WeaponMeleeShieldDefence + defenceMeleeBQLeveled;
                    float defenceRangeValue = itemWeaponBlock.PSICombatInfoDefence.WeaponRangeShieldDefence + defenceRangeBQLeveled;
                    float damageReductionMeleeValue = itemWeaponBlock.PSICombatInfoDefence.WeaponMeleeShieldDamageReduction + damageReductionMeleeBQLeveled;
                    float damageReductionRangeValue = itemWeaponBlock.PSICombatInfoDefence.WeaponRangeShieldDamageReduction + damageReductionRangeBQLeveled;
                    float defenceExplosionValue = itemWeaponBlock.PSICombatInfoDefence.WeaponExplosionShieldDefence + defenceExplosionBQLeveled;
                    float defenceFireValue = itemWeaponBlock.PSICombatInfoDefence.WeaponFireShieldDefence + defenceFireBQLeveled;
                    float defencePoisoningValue = itemWeaponBlock.PSICombatInfoDefence.WeaponPoisoningShieldDefence + defencePoisoningBQLeveled;

                    string hexColor = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE);

                    //-- BC
                    UIItemInfoMsgSlotPanelScript qualityLine = GetUIInfoMsgSlot();
                    qualityLine.ReInit(null,
                        LanguageManager.ReplaceValues(
                            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_quality"),
                            new string[] { this.ITEMUNIT.Status.Quality == 0 ? "0" :
                    ItemQualityManager.CreateQualityLevelStringColored(this.ITEMUNIT.Status.Quality) }));

                    // BC DEFENCE
                    UIItemInfoMsgSlotPanelScript meleeDefenceLine = GetUIInfoMsgSlot();
                    // Every scaled line shows the total first and then the added amount in bold
                    // positive color, both with one decimal at most.
                    meleeDefenceLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_meleedefence") + " " +
                            defenceMeleeValue.ToString("0.#") + " <color=#" + hexColor + "><b>(+" + defenceMeleeBQLeveled.ToString("0.#") + ")</b></color>");

                    // BC DEFENCE
                    UIItemInfoMsgSlotPanelScript rangeDefenceLine = GetUIInfoMsgSlot();
                    rangeDefenceLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangedefence") + " " +
                            defenceRangeValue.ToString("0.#") + " <color=#" + hexColor + "><b>(+" + defenceRangeBQLeveled.ToString("0.#") + ")</b></color>");

                    // BC DAMAGE REDUCTION
                    UIItemInfoMsgSlotPanelScript meleeDamageReductionLine = GetUIInfoMsgSlot();
                    meleeDamageReductionLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_meleedamagereduction") + " " +
                            damageReductionMeleeValue.ToString("0.#") + " <color=#" + hexColor + "><b>(+" + damageReductionMeleeBQLeveled.ToString("0.#") + ")</b></color>");

                    // BC DAMAGE REDUCTION
                    UIItemInfoMsgSlotPanelScript rangeDamageReductionLine = GetUIInfoMsgSlot();
                    rangeDamageReductionLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangedamagereduction") + " " +
                            damageReductionRangeValue.ToString("0.#") + " <color=#" + hexColor + "><b>(+" + damageReductionRangeBQLeveled.ToString("0.#") + ")</b></color>");

                    // BC REGEN ETC.
                    if (defenceExplosionValue != 0)
                    {
                        // Here the test uses the total, not the base, so a resistance with base 0
                        // still appears when quality adds a non-zero bonus.
                        UIItemInfoMsgSlotPanelScript explosionDefenceLine = GetUIInfoMsgSlot();
                        explosionDefenceLine.ReInit(null,
                            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_explosiondefence") + " " +
                                defenceExplosionValue.ToString("0.#") + " <color=#" + hexColor + "><b>(+" + defenceExplosionBQLeveled.ToString("0.#") + ")</b></color>");
                    }

                    // BC REGEN ETC.
                    if (defenceFireValue != 0)
                    {
                        UIItemInfoMsgSlotPanelScript fireDefenceLine = GetUIInfoMsgSlot();
                        fireDefenceLine.ReInit(null,
                            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_firedefence") + " " +
                                defenceFireValue.ToString("0.#") + " <color=#" + hexColor + "><b>(+" + defenceFireBQLeveled.ToString("0.#") + ")</b></color>");
                    }

                    // BC REGEN ETC.
                    if (defencePoisoningValue != 0)
                    {
                        UIItemInfoMsgSlotPanelScript poisoningDefenceLine = GetUIInfoMsgSlot();
                        poisoningDefenceLine.ReInit(null,
                            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_poisoningdefence") + " " +
                                defencePoisoningValue.ToString("0.#") + " <color=#" + hexColor + "><b>(+" + defencePoisoningBQLeveled.ToString("0.#") + ")</b></color>");
                    }
                }
            }

        }
        // ARMOUR WEARABLE
        else if (item is ItemBodyArmor)
        {
            // Body armour follows the shield logic line for line but reads the non-shield defence
            // fields, and the quality branch uses the non-shield getters of ItemQualityManager.
            ItemBodyArmor itemBodyArmor = (ItemBodyArmor)item;

            //-- NO LEVEL
            if (this.ITEMUNIT.IsNull())
            {
                // BC DEFENCE
                UIItemInfoMsgSlotPanelScript meleeDefenceLine = GetUIInfoMsgSlot();
                meleeDefenceLine.ReInit(null,
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_meleedefence") + " " +
                    itemBodyArmor.PSICombatInfoDefence.WeaponMeleeDefence.ToString("0.#"));

                // BC DEFENCE
                UIItemInfoMsgSlotPanelScript rangeDefenceLine = GetUIInfoMsgSlot();
                rangeDefenceLine.ReInit(null,
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangedefence") + " " +
                    itemBodyArmor.PSICombatInfoDefence.WeaponRangeDefence.ToString("0.#"));

                // BC DAMAGE REDUCTION
                UIItemInfoMsgSlotPanelScript meleeDamageReductionLine = GetUIInfoMsgSlot();
                meleeDamageReductionLine.ReInit(null,
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_meleedamagereduction") + " " +
                    itemBodyArmor.PSICombatInfoDefence.WeaponMeleeDamageReduction.ToString("0.#"));

                // BC DAMAGE REDUCTION
                UIItemInfoMsgSlotPanelScript rangeDamageReductionLine = GetUIInfoMsgSlot();
                rangeDamageReductionLine.ReInit(null,
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangedamagereduction") + " " +
                    itemBodyArmor.PSICombatInfoDefence.WeaponRangeDamageReduction.ToString("0.#"));

                // BC REGEN ETC.
                if (itemBodyArmor.PSICombatInfoDefence.WeaponExplosionDefence != 0)
                {
                    UIItemInfoMsgSlotPanelScript explosionDefenceLine = GetUIInfoMsgSlot();
                    explosionDefenceLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_explosiondefence") + " " +
                        itemBodyArmor.PSICombatInfoDefence.WeaponExplosionDefence.ToString("0.#"));
                }

                // BC REGEN ETC.
                if (itemBodyArmor.PSICombatInfoDefence.WeaponFireDefence != 0)
                {
                    UIItemInfoMsgSlotPanelScript fireDefenceLine = GetUIInfoMsgSlot();
                    fireDefenceLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_firedefence") + " " +
                        itemBodyArmor.PSICombatInfoDefence.WeaponFireDefence.ToString("0.#"));
                }
                // BC REGEN ETC.
                if (itemBodyArmor.PSICombatInfoDefence.WeaponPoisoningDefence != 0)
                {
                    UIItemInfoMsgSlotPanelScript poisoningDefenceLine = GetUIInfoMsgSlot();
                    poisoningDefenceLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_poisoningdefence") + " " +
                        itemBodyArmor.PSICombatInfoDefence.WeaponPoisoningDefence.ToString("0.#"));
                }
            }
            else
            {
                //-- BC
                if (this.ITEMUNIT.Status.Quality == 0)
                {
                    //-- BC
                    UIItemInfoMsgSlotPanelScript qualityLine = GetUIInfoMsgSlot();
                    qualityLine.ReInit(null,
                        LanguageManager.ReplaceValues(
                            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_quality"),
                            new string[] { ItemQualityManager.CreateQualityLevelStringColoredWith0Grey(this.ITEMUNIT.Status.Quality) }));

                    // BC DEFENCE
                    UIItemInfoMsgSlotPanelScript meleeDefenceLine = GetUIInfoMsgSlot();
                    meleeDefenceLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_meleedefence") + " " +
                        itemBodyArmor.PSICombatInfoDefence.WeaponMeleeDefence.ToString("0.#"));

                    // BC DEFENCE
                    UIItemInfoMsgSlotPanelScript rangeDefenceLine = GetUIInfoMsgSlot();
                    rangeDefenceLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangedefence") + " " +
                        itemBodyArmor.PSICombatInfoDefence.WeaponRangeDefence.ToString("0.#"));

                    // BC DAMAGE REDUCTION
                    UIItemInfoMsgSlotPanelScript meleeDamageReductionLine = GetUIInfoMsgSlot();
                    meleeDamageReductionLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_meleedamagereduction") + " " +
                        itemBodyArmor.PSICombatInfoDefence.WeaponMeleeDamageReduction.ToString("0.#"));

                    // BC DAMAGE REDUCTION
                    UIItemInfoMsgSlotPanelScript rangeDamageReductionLine = GetUIInfoMsgSlot();
                    rangeDamageReductionLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangedamagereduction") + " " +
                        itemBodyArmor.PSICombatInfoDefence.WeaponRangeDamageReduction.ToString("0.#"));

                    // BC REGEN ETC.
                    if (itemBodyArmor.PSICombatInfoDefence.WeaponExplosionDefence != 0)
                    {
                        UIItemInfoMsgSlotPanelScript explosionDefenceLine = GetUIInfoMsgSlot();
                        explosionDefenceLine.ReInit(null,
                            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_explosiondefence") + " " +
                            itemBodyArmor.PSICombatInfoDefence.WeaponExplosionDefence.ToString("0.#"));
                    }

                    // BC REGEN ETC.
                    if (itemBodyArmor.PSICombatInfoDefence.WeaponFireDefence != 0)
                    {
                        UIItemInfoMsgSlotPanelScript fireDefenceLine = GetUIInfoMsgSlot();
                        fireDefenceLine.ReInit(null,
                            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_firedefence") + " " +
                            itemBodyArmor.PSICombatInfoDefence.WeaponFireDefence.ToString("0.#"));
                    }
                    // BC REGEN ETC.
                    if (itemBodyArmor.PSICombatInfoDefence.WeaponPoisoningDefence != 0)
                    {
                        UIItemInfoMsgSlotPanelScript poisoningDefenceLine = GetUIInfoMsgSlot();
                        poisoningDefenceLine.ReInit(null,
                            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_poisoningdefence") + " " +
                            itemBodyArmor.PSICombatInfoDefence.WeaponPoisoningDefence.ToString("0.#"));
                    }
                }
                else
                {
                    // Armour bonuses come from the non-shield getters. Like shields, they are
                    // added to the base values, not multiplied.
                    float defenceMeleeBQLeveled = ItemQualityManager.GetMeleeDefenceBQL(this.ITEMUNIT);
                    float defenceRangeBQLeveled = ItemQualityManager.GetRangeDefenceBQL(this.ITEMUNIT);
                    float damageReductionMeleeBQLeveled = ItemQualityManager.GetMeleeDamageReductionBQL(this.ITEMUNIT);
                    float damageReductionRangeBQLeveled = ItemQualityManager.GetRangeDamageReductionBQL(this.ITEMUNIT);
                    float defenceExplosionBQLeveled = ItemQualityManager.GetExplosionDefenceBQL(this.ITEMUNIT);
                    float defenceFireBQLeveled = ItemQualityManager.GetFireDefenceBQL(this.ITEMUNIT);
                    float defencePoisoningBQLeveled = ItemQualityManager.GetPoisoningDefenceBQL(this.ITEMUNIT);

                    // Example: melee defence 8 and bonus 1.2 give 9.2, displayed as "9.2 (+1.2)".
                    float defenceMeleeValue = itemBodyArmor.PSICombatInfoDefence.WeaponMeleeDefence + defenceMeleeBQLeveled;
                    float defenceRangeValue = itemBodyArmor.PSICombatInfoDefence.WeaponRangeDefence + defenceRangeBQLeveled;
                    float damageReductionMeleeValue = itemBodyArmor.PSICombatInfoDefence.WeaponMeleeDamageReduction + damageReductionMeleeBQLeveled;
                    float damageReductionRangeValue = itemBodyArmor.PSICombatInfoDefence.WeaponRangeDamageReduction + damageReductionRangeBQLeveled;
                    float defenceExplosionValue = itemBodyArmor.PSICombatInfoDefence.WeaponExplosionDefence + defenceExplosionBQLeveled;
                    float defenceFireValue = itemBodyArmor.PSICombatInfoDefence.WeaponFireDefence + defenceFireBQLeveled;
                    float defencePoisoningValue = itemBodyArmor.PSICombatInfoDefence.WeaponPoisoningDefence + defencePoisoningBQLeveled;

                    string hexColor = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE);

                    //-- BC
                    UIItemInfoMsgSlotPanelScript qualityLine = GetUIInfoMsgSlot();
                    qualityLine.ReInit(null,
                        LanguageManager.ReplaceValues(
                            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_quality"),
                            new string[] { this.ITEMUNIT.Status.Quality == 0 ? "0" :
                    ItemQualityManager.CreateQualityLevelStringColored(this.ITEMUNIT.Status.Quality) }));

                    // BC DEFENCE
                    UIItemInfoMsgSlotPanelScript meleeDefenceLine = GetUIInfoMsgSlot();
                    meleeDefenceLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_meleedefence") + " " + defenceMeleeValue.ToString("0.#") +
                            " <color=#" + hexColor + "><b>(+" + defenceMeleeBQLeveled.ToString("0.#") + ")</b></color>");

                    // BC DEFENCE
                    UIItemInfoMsgSlotPanelScript rangeDefenceLine = GetUIInfoMsgSlot();
                    rangeDefenceLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangedefence") + " " +
                            defenceRangeValue.ToString("0.#") + " <color=#" + hexColor + "><b>(+" + defenceRangeBQLeveled.ToString("0.#") + ")</b></color>");

                    // BC DAMAGE REDUCTION
                    UIItemInfoMsgSlotPanelScript meleeDamageReductionLine = GetUIInfoMsgSlot();
                    meleeDamageReductionLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_meleedamagereduction") + " " +
                            damageReductionMeleeValue.ToString("0.#") + " <color=#" + hexColor + "><b>(+" + damageReductionMeleeBQLeveled.ToString("0.#") + ")</b></color>");

                    // BC DAMAGE REDUCTION
                    UIItemInfoMsgSlotPanelScript rangeDamageReductionLine = GetUIInfoMsgSlot();
                    rangeDamageReductionLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangedamagereduction") + " " +
                            damageReductionRangeValue.ToString("0.#") + " <color=#" + hexColor + "><b>(+" + damageReductionRangeBQLeveled.ToString("0.#") + ")</b></color>");

                    // BC REGEN ETC.
                    if (defenceExplosionValue != 0)
                    {
                        UIItemInfoMsgSlotPanelScript explosionDefenceLine = GetUIInfoMsgSlot();
                        explosionDefenceLine.ReInit(null,
                            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_explosiondefence") + " " +
                                defenceExplosionValue.ToString("0.#") + " <color=#" + hexColor + "><b>(+" + defenceExplosionBQLeveled.ToString("0.#") + ")</b></color>");
                    }

                    // BC REGEN ETC.
                    if (defenceFireValue != 0)
                    {
                        UIItemInfoMsgSlotPanelScript fireDefenceLine = GetUIInfoMsgSlot();
                        fireDefenceLine.ReInit(null,
                            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_firedefence") + " " +
                                defenceFireValue.ToString("0.#") + " <color=#" + hexColor + "><b>(+" + defenceFireBQLeveled.ToString("0.#") + ")</b></color>");
                    }

                    // BC REGEN ETC.
                    if (defencePoisoningValue != 0)
                    {
                        UIItemInfoMsgSlotPanelScript poisoningDefenceLine = GetUIInfoMsgSlot();
                        poisoningDefenceLine.ReInit(null,
                            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_poisoningdefence") + " " +
                                defencePoisoningValue.ToString("0.#") + " <color=#" + hexColor + "><b>(+" + defencePoisoningBQLeveled.ToString("0.#") + ")</b></color>");
                    }
                }
            }
        }
        // FIRE WEAPON
        else if (item is ItemWeaponRangeFlamethrower)
        {
            // Flamethrowers always show fire damage and maximum range, with no quality scaling
            // even when a unit is present.
            ItemWeaponRangeFlamethrower itemFlamethrower = (ItemWeaponRangeFlamethrower)item;
            //-- BC
            UIItemInfoMsgSlotPanelScript fireDamageLine = GetUIInfoMsgSlot();
            fireDamageLine.ReInit(null,
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_firedamage") + " " +
                itemFlamethrower.PSICombatInfoFlame.FireDamage.ToString("0.#"));

            UIItemInfoMsgSlotPanelScript shootRangeLine = GetUIInfoMsgSlot();
            shootRangeLine.ReInit(null,
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_shootrange") + " " +
                itemFlamethrower.PSICombatInfoRange.RangeMax.ToString("0.#"));
        }
        // HIT WEAPON
        else if (item is ItemWeaponRange)
        {
            // Hit weapons use the melee-style cases with range damage, range force and shooting
            // range. Because the branches are an else-if chain, subtypes that matched the throw or
            // flamethrower branch never reach this one.
            ItemWeaponRange itemWeaponRange = (ItemWeaponRange)item;

            //-- NO LEVEL
            if (this.ITEMUNIT.IsNull())
            {
                //-- BC
                UIItemInfoMsgSlotPanelScript rangeDamageLine = GetUIInfoMsgSlot();
                rangeDamageLine.ReInit(null,
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangedamage") + " " +
                    itemWeaponRange.PSICombatInfoRange.PSICombatSEinjuryInfo.Damage.ToString("0.#"));

                //-- BC
                UIItemInfoMsgSlotPanelScript rangeForceLine = GetUIInfoMsgSlot();
                rangeForceLine.ReInit(null,
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangeforce") + " " +
                    itemWeaponRange.PSICombatInfoRange.WeaponRangeForce.ToString("0.#"));

                //-- BC
                UIItemInfoMsgSlotPanelScript shootRangeLine = GetUIInfoMsgSlot();
                shootRangeLine.ReInit(null,
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_shootrange") + " " +
                    itemWeaponRange.PSICombatInfoRange.RangeMax.ToString("0.#"));
            }
            else
            {
                //-- BC
                if (this.ITEMUNIT.Status.Quality == 0)
                {
                    //-- BC
                    UIItemInfoMsgSlotPanelScript qualityLine = GetUIInfoMsgSlot();
                    qualityLine.ReInit(null,
                        LanguageManager.ReplaceValues(
                            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_quality"),
                            new string[] { ItemQualityManager.CreateQualityLevelStringColoredWith0Grey(this.ITEMUNIT.Status.Quality) }));


                    //-- BC
                    UIItemInfoMsgSlotPanelScript rangeDamageLine = GetUIInfoMsgSlot();
                    rangeDamageLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangedamage") + " " +
                        itemWeaponRange.PSICombatInfoRange.PSICombatSEinjuryInfo.Damage.ToString("0.#"));

                    //-- BC
                    UIItemInfoMsgSlotPanelScript rangeForceLine = GetUIInfoMsgSlot();
                    rangeForceLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangeforce") + " " +
                        itemWeaponRange.PSICombatInfoRange.WeaponRangeForce.ToString("0.#"));

                    //-- BC
                    UIItemInfoMsgSlotPanelScript shootRangeLine = GetUIInfoMsgSlot();
                    shootRangeLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_shootrange") + " " +
                        itemWeaponRange.PSICombatInfoRange.RangeMax.ToString("0.#"));
                }
                else
                {
                    // Damage and force bonuses for ranged weapons, computed from the whole unit.
                    float rangedDamageBQLeveled = ItemQualityManager.GetRangeDamageBQL(this.ITEMUNIT);
                    float rangedForceBQLeveled = ItemQualityManager.GetRangeForceBQL(this.ITEMUNIT);


                    // Multiplicative like melee: damage 40 with a bonus of 0.1 shows as 44 with
                    // "(+10%)".
                    float rangeddamageValue = itemWeaponRange.PSICombatInfoRange.PSICombatSEinjuryInfo.Damage * (1 + rangedDamageBQLeveled);
                    float rangedforceValue = itemWeaponRange.PSICombatInfoRange.WeaponRangeForce * (1 + rangedForceBQLeveled);

                    string hexColor = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE);

                    //-- BC
                    UIItemInfoMsgSlotPanelScript qualityLine = GetUIInfoMsgSlot();
                    qualityLine.ReInit(null,
                        LanguageManager.ReplaceValues(
                            LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_quality"),
                            new string[] { this.ITEMUNIT.Status.Quality == 0 ? "0" :
                    ItemQualityManager.CreateQualityLevelStringColored(this.ITEMUNIT.Status.Quality) }));


                    //-- BC
                    UIItemInfoMsgSlotPanelScript rangeDamageLine = GetUIInfoMsgSlot();
                    rangeDamageLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangedamage") + " " +
                            rangeddamageValue.ToString("0.#") + " <color=#" + hexColor + "><b>(+" + (100 * rangedDamageBQLeveled).ToString("0.##") + "%)</b></color>");

                    //-- BC
                    UIItemInfoMsgSlotPanelScript rangeForceLine = GetUIInfoMsgSlot();
                    rangeForceLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangeforce") + " " +
                            rangedforceValue.ToString("0.#") + " <color=#" + hexColor + "><b>(+" + (100 * rangedForceBQLeveled).ToString("0.##") + "%)</b></color>");

                    //-- BC
                    UIItemInfoMsgSlotPanelScript shootRangeLine = GetUIInfoMsgSlot();
                    // The maximum range is shown unscaled in every quality case.
                    shootRangeLine.ReInit(null,
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_shootrange") + " " +
                        itemWeaponRange.PSICombatInfoRange.RangeMax.ToString("0.#"));
                }
            }
        }

        // NPC ATTRIBUTES
        foreach (NpcAttributeInfo npcAttributeInfo in item.PSIEquipment.NpcAttributeInfos)
        {
            // Every equipment item adds one line per NPC attribute entry, after any combat lines,
            // with the text built by NpcAttributeManager.
            UIItemInfoMsgSlotPanelScript uiItemInfoMsgSlotPanelScript = GetUIInfoMsgSlot();
            uiItemInfoMsgSlotPanelScript.ReInit(null, NpcAttributeManager.GetMsgOfNpcAttributeInfoItem(npcAttributeInfo));
        }

        //-- BURN
        this.ReInitBurnValue(item);

        //-- PRICE
        this.ReInitPriceValue(item);

        // DECAY
        this.ReInitDecayValues(item);

        // RESOURCES
        SetAllResourcePanelsAvtiveFalse();

        // Message block and divider on, resources block off. The block was hidden by ReInitNull
        // and must be turned on again before the rebuild measures it.
        this.rectTransformInfoMsgs.gameObject.SetActive(true);
        this.rectTransformResources.gameObject.SetActive(false);
        this.imageLineInfoMsgs.gameObject.SetActive(true);

        // Inner container first and outer panel second, so ReSize reads a current height.
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformInfoMsgs); // Instant recalculate size
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformFullPanel);
    }

    /// <summary>
    /// Adds one line per decay entry. The localized key is chosen by DecayRotType, and every key
    /// gets TimeRotting formatted through NTTimeManager. An empty list adds nothing.
    /// </summary>
    private void ReInitDecayValues(ItemResource item)
    {
        for (int i = 0; i < item.PSIDecay.PSIDecaySingleInfos.Count; i++)
        {
            // DECAY - ROT
            UIItemInfoMsgSlotPanelScript uiItemInfoMsgSlotPanelScript = GetUIInfoMsgSlot();
            // Rot, decompose, spoil and decay each have their own entry key, but all four use the
            // same TimeRotting value.
            if (item.PSIDecay.PSIDecaySingleInfos[i].DecayRotType == ItemContainerManager.DECAY_ROT_TYPE.ROT)
            {
                uiItemInfoMsgSlotPanelScript.ReInit(null,
                    LanguageManager.ReplaceValues(
                        LanguageManager.GetEntry("ui_ingame_item_info_title_item_msg_rot"),
                        new string[] { NTTimeManager.ConvertToCoolMappedValue(item.PSIDecay.PSIDecaySingleInfos[i].TimeRotting) }));
            }
            // DECAY - DECOMPOSE
            else if (item.PSIDecay.PSIDecaySingleInfos[i].DecayRotType == ItemContainerManager.DECAY_ROT_TYPE.DECOMPOSE)
            {
                uiItemInfoMsgSlotPanelScript.ReInit(null,
                    LanguageManager.ReplaceValues(
                        LanguageManager.GetEntry("ui_ingame_item_info_title_item_msg_decompose"),
                        new string[] { NTTimeManager.ConvertToCoolMappedValue(item.PSIDecay.PSIDecaySingleInfos[i].TimeRotting) }));
            }
            // DECAY - SPOIL
            else if (item.PSIDecay.PSIDecaySingleInfos[i].DecayRotType == ItemContainerManager.DECAY_ROT_TYPE.SPOIL)
            {
                uiItemInfoMsgSlotPanelScript.ReInit(null,
                    LanguageManager.ReplaceValues(
                        LanguageManager.GetEntry("ui_ingame_item_info_title_item_msg_spoil"),
                        new string[] { NTTimeManager.ConvertToCoolMappedValue(item.PSIDecay.PSIDecaySingleInfos[i].TimeRotting) }));
            }
            // DECAY - DECAY
            else if (item.PSIDecay.PSIDecaySingleInfos[i].DecayRotType == ItemContainerManager.DECAY_ROT_TYPE.DECAY)
            {
                uiItemInfoMsgSlotPanelScript.ReInit(null,
                    LanguageManager.ReplaceValues(
                        LanguageManager.GetEntry("ui_ingame_item_info_title_item_msg_decay"),
                        new string[] { NTTimeManager.ConvertToCoolMappedValue(item.PSIDecay.PSIDecaySingleInfos[i].TimeRotting) }));
            }
        }
    }

    /// <summary>
    /// Adds a violet toxic-waste warning, and nothing when the decay data does not mark the item as
    /// toxic waste.
    /// </summary>
    private void ReInitToxicWasteValues(ItemResource item)
    {
        if (!item.PSIDecay.IsToxicWaste) return;

        UIItemInfoMsgSlotPanelScript uiItemInfoMsgSlotPanelScript = GetUIInfoMsgSlot();
        uiItemInfoMsgSlotPanelScript.ReInit(null,
            LanguageManager.ReplaceColors(
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_toxicwaste"),
                true,
                new Color[] { MainManager.Constants.COLOR_LM_VIOLET }));
    }


    /// <summary>
    /// Adds a fuel rod line only when the second resource data marks a fuel rod; other second
    /// values are not shown.
    /// </summary>
    private void ReInitSecondValues(ItemResource item)
    {
        // Fuel rod
        if (item.PSIResourceSecond.IsFuelRod)
        {
            string hexColor = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_KWH_GENERATE);

            // BC TRUST
            UIItemInfoMsgSlotPanelScript fuelRotLine = GetUIInfoMsgSlot();
            // The value is cast to int, which drops the fraction: 12.9 shows as "12".
            fuelRotLine.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_fuelrot"),
                    new string[] { "<color=#" + hexColor + ">" + (int)item.PSIResourceSecond.Value + "</color>" }));
        }
    }

    /// <summary>
    /// Adds a price line only when AITradeManager returns trade data for this item ID; untradeable
    /// items get no price line.
    /// </summary>
    private void ReInitPriceValue(ItemResource item)
    {
        AITradePriceInfo priceInfo = AITradeManager.GetAITradePriceInfo(item.PSIItem.ID);

        if (priceInfo != null)
        {
            // PRICE
            UIItemInfoMsgSlotPanelScript priceValueLine = GetUIInfoMsgSlot();
            // Price uses exactly two decimals, so 5 becomes "5.00", followed by the sign from
            // AITradeManager.CURRENCY_SIGN().
            priceValueLine.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_pricevalue"),
                    new string[] { priceInfo.Price.ToString("0.00") + AITradeManager.CURRENCY_SIGN() }));
        }
    }

    /// <summary>
    /// Adds a burn value line for every item passed in, even when the value is 0, with up to two
    /// decimals.
    /// </summary>
    private void ReInitBurnValue(ItemResource item)
    {
        //-- BURN
        UIItemInfoMsgSlotPanelScript burnValueLine = GetUIInfoMsgSlot();
        burnValueLine.ReInit(null,
            LanguageManager.ReplaceValues(
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_burnvalue"),
                new string[] { item.PSIFireBurnInfo.BurnValue.ToString("0.##") }));
    }

    /// <summary>
    /// Fills the panel for build parts. It sets two info pairs, adds a run of optional lines chosen
    /// by subtype and module data, always adds a beauty line, and lists the required items as
    /// resource slots. Several checks are independent ifs, so a part matching more than one adds
    /// the lines of each.
    /// </summary>
    private void ReInitItemBuildComponent(ItemBuildComponent item)
    {
        this.textInfo0Title.text = LanguageManager.GetEntry("ui_ingame_item_info_title_buildtime");
        this.textInfo1Title.text = LanguageManager.GetEntry("ui_ingame_item_info_title_hitpoints");

        this.textInfo0Value.text = NTTimeManager.ConvertToCoolMappedValue(item.PSIBuildInfo.BuildTime);
        // Health is truncated to an int for display: 149.7 shows as "149".
        this.textInfo1Value.text = ((int)item.PSIBuildStatus.Health).ToString();

        // The pool is cleared after the info pairs are set; the pairs are plain text fields, not
        // pooled lines, so this order makes no difference to them.
        SetAllInfoMsgPanelsAvtiveFalse();


        //-- BC MAX UNITS
        if (item.PSIBuildGeneral.MaxUnitsPerPlayer > 0)
        {
            // BC MAX UNITS
            UIItemInfoMsgSlotPanelScript uiItemInfoMsgSlotPanelScript = GetUIInfoMsgSlot();
            // Only positive limits are shown; 0 or a negative value adds no line.
            uiItemInfoMsgSlotPanelScript.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_maxunitsperplayer"),
                    new string[] { item.PSIBuildGeneral.MaxUnitsPerPlayer.ToString() }));
        }

        //-- CRAFTSTATION
        if (item is ItemBuildComponentCraft)
        {
            // Craft stations may add a maximum upgrade quality line and one work-speed line.
            ItemBuildComponentCraft itemCraft = (ItemBuildComponentCraft)item;

            // BC QUALITY
            if (itemCraft.PSIBuildCraftInfo.MaxUpgradeLevel != 0)
            {
                UIItemInfoMsgSlotPanelScript uiItemInfoMsgSlotPanelScript = GetUIInfoMsgSlot();
                // Shown only for a non-zero maximum upgrade level, which is cast to byte for the
                // quality string helper.
                uiItemInfoMsgSlotPanelScript.ReInit(null,
                    LanguageManager.ReplaceValues(
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_upgradequality"),
                        new string[] { ItemQualityManager.CreateQualityLevelStringColored((byte)itemCraft.PSIBuildCraftInfo.MaxUpgradeLevel) }));
            }

            // BC SPEED
            if (itemCraft.PSIBuildCraftInfo.CraftSpeedAdd != 0)
            {
                // Crafting speed takes priority; the cooking speed line appears only when the
                // crafting speed is 0, so a station never shows both.
                UIItemInfoMsgSlotPanelScript uiItemInfoMsgSlotPanelScript = GetUIInfoMsgSlot();
                uiItemInfoMsgSlotPanelScript.ReInit(null,
                    LanguageManager.ReplaceValues(
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_workspeed"),
                        new string[] { NpcAttributeManager.GetValueOfNpcAttributeInfo(NpcAttributeManager.ATT_MOD.CRAFTING_SPEED_GENERAL, itemCraft.PSIBuildCraftInfo.CraftSpeedAdd, true, true) }));
            }
            else if (itemCraft.PSIBuildCraftInfo.CookingSpeedAdd != 0)
            {
                // Same entry key as crafting, but the value is formatted for the cooking speed
                // attribute by NpcAttributeManager.
                UIItemInfoMsgSlotPanelScript uiItemInfoMsgSlotPanelScript = GetUIInfoMsgSlot();
                uiItemInfoMsgSlotPanelScript.ReInit(null,
                    LanguageManager.ReplaceValues(
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_workspeed"),
                        new string[] { NpcAttributeManager.GetValueOfNpcAttributeInfo(NpcAttributeManager.ATT_MOD.COOKING_SPEED_GENERAL, itemCraft.PSIBuildCraftInfo.CookingSpeedAdd, true, true) }));
            }
        }

        //-- FEEDER
        if (item is ItemBuildComponentFeeder)
        {
            // Feeders always show both trust and action point bonuses, each as a percent in
            // generator color with a leading plus.
            ItemBuildComponentFeeder itemFeeder = (ItemBuildComponentFeeder)item;

            string hexColor = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_KWH_GENERATE);

            // BC TRUST
            UIItemInfoMsgSlotPanelScript trustValueLine = GetUIInfoMsgSlot();
            // Fractions become percents: a TrustValue of 0.05 shows as "+5%". A negative value
            // would print as "+-5%", because the plus is added as plain text.
            trustValueLine.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_trustvalue"),
                    new string[] { "<color=#" + hexColor + ">+" + (100 * itemFeeder.PSIBuildComponentFeeder.TrustValue).ToString("0.##") + "%</color>" }));

            // BC ACTION POINTS
            UIItemInfoMsgSlotPanelScript actionPointsLine = GetUIInfoMsgSlot();
            actionPointsLine.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_actionpoints"),
                    new string[] { "<color=#" + hexColor + ">+" + (100 * itemFeeder.PSIBuildComponentFeeder.ActionPoints).ToString("0.##") + "%</color>" }));
        }

        // NOTICEBOARD
        if (item is ItemBuildComponentNoticeBoard)
        {
            // Notice boards add a room-type line. The type is read from the
            // BuildComponentNoticeBoard component on the item's build prefab; types other than
            // community room and hospital room add nothing.
            ItemBuildComponentNoticeBoard itemNoticeBoard = (ItemBuildComponentNoticeBoard)item;
            // GetComponent runs on the prefab once for each comparison, so the prefab must carry a
            // BuildComponentNoticeBoard component or the access fails.
            if (itemNoticeBoard.PSIBuildGeneral.PrefabBuildComponent.GetComponent<BuildComponentNoticeBoard>().DefineType == BuildComponentNoticeBoard.DEFINE_TYPE.COMMUNITY_ROOM)
            {
                // BC TRUST
                UIItemInfoMsgSlotPanelScript communityRoomLine = GetUIInfoMsgSlot();
                communityRoomLine.ReInit(null, LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_communityroom"));
            }
            else if (itemNoticeBoard.PSIBuildGeneral.PrefabBuildComponent.GetComponent<BuildComponentNoticeBoard>().DefineType == BuildComponentNoticeBoard.DEFINE_TYPE.HOSPITAL_ROOM)
            {
                // BC TRUST
                UIItemInfoMsgSlotPanelScript hospitalRoomLine = GetUIInfoMsgSlot();
                hospitalRoomLine.ReInit(null, LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_hospitalroom"));
            }
        }

        // INTERACTION
        if (item is ItemBuildComponentInteraction)
        {
            // Interaction parts add a discount line only when PriceInfluence is non-zero; 0.15
            // shows as "15%" in positive color.
            string hexColor = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE);

            ItemBuildComponentInteraction itemInteraction = (ItemBuildComponentInteraction)item;
            if (itemInteraction.PSIBuildInteractionInfo.PriceInfluence != 0)
            {
                UIItemInfoMsgSlotPanelScript discountLine = GetUIInfoMsgSlot();
                discountLine.ReInit(null,
                    LanguageManager.ReplaceValues(
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_discount"),
                        new string[] { "<color=#" + hexColor + ">" + (100 * itemInteraction.PSIBuildInteractionInfo.PriceInfluence).ToString("0.##") + "%</color>" }));
            }
        }

        // BATTLEMENT
        if (item is ItemBuildComponentBattlement)
        {
            // Battlements always show range defence, damage reduction and the block chance span.
            ItemBuildComponentBattlement itemBattlement = (ItemBuildComponentBattlement)item;
            string hexColor = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_KWH_GENERATE);

            UIItemInfoMsgSlotPanelScript rangeDefenceLine = GetUIInfoMsgSlot();
            rangeDefenceLine.ReInit(null,
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangedefence") + " " +
                itemBattlement.PSIBuildComponentCoverInfo.DefenceValueRange.ToString("0.#"));

            UIItemInfoMsgSlotPanelScript rangeDamageReductionLine = GetUIInfoMsgSlot();
            rangeDamageReductionLine.ReInit(null,
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangedamagereduction") + " " +
                itemBattlement.PSIBuildComponentCoverInfo.DamageReduction.ToString("0.#"));

            UIItemInfoMsgSlotPanelScript blockChanceLine = GetUIInfoMsgSlot();
            // Both block probabilities are scaled by 100 and share one percent sign: 0.2 and 0.6
            // show as "20 - 60%".
            blockChanceLine.ReInit(null,
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_chance_of_block") + " " +
                (itemBattlement.PSIBuildComponentCoverInfo.MinBlockProbability * 100).ToString("0.#") + " - " +
                (itemBattlement.PSIBuildComponentCoverInfo.MaxBlockProbability * 100).ToString("0.#") + "%");
        }

        if (item is ItemBuildComponentFence)
        {
            // Fences show the same three cover lines as battlements; they also get the
            // attack-reaction lines in a later block.
            ItemBuildComponentFence itemFence = (ItemBuildComponentFence)item;
            string hexColor = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_KWH_GENERATE);

            UIItemInfoMsgSlotPanelScript rangeDefenceLine = GetUIInfoMsgSlot();
            rangeDefenceLine.ReInit(null,
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangedefence") + " " +
                itemFence.PSIBuildComponentCoverInfo.DefenceValueRange.ToString("0.#"));

            UIItemInfoMsgSlotPanelScript rangeDamageReductionLine = GetUIInfoMsgSlot();
            rangeDamageReductionLine.ReInit(null,
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangedamagereduction") + " " +
                itemFence.PSIBuildComponentCoverInfo.DamageReduction.ToString("0.#"));

            UIItemInfoMsgSlotPanelScript blockChanceLine = GetUIInfoMsgSlot();
            blockChanceLine.ReInit(null,
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_chance_of_block") + " " +
                (itemFence.PSIBuildComponentCoverInfo.MinBlockProbability * 100).ToString("0.#") + " - " +
                (itemFence.PSIBuildComponentCoverInfo.MaxBlockProbability * 100).ToString("0.#") + "%");
        }

        // BED
        if (item is ItemBuildComponentBed)
        {
            // Beds show the healing factor as a percent with an explicit sign.
            ItemBuildComponentBed itemBed = (ItemBuildComponentBed)item;
            UIItemInfoMsgSlotPanelScript healingFactorLine = GetUIInfoMsgSlot();
            float healingFactor = 100 * itemBed.PSIBuildBedInfo.HealingFactor;
            // A plus is added only for positive values; negatives already carry a minus from
            // ToString. So 0.2 gives "+20%", -0.1 gives "-10%" and 0 gives "0%".
            healingFactorLine.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_healingfactor"),
                    new string[] { (healingFactor > 0 ? "+" : string.Empty) + healingFactor.ToString("0.#") + "%" }));
        }

        // DISPOSAL
        if (item is ItemBuildComponentDisposal)
        {
            // Disposal parts show the toxic waste slot count and the decay speed increase, both in
            // generator color; 0.5 shows as "+50%".
            ItemBuildComponentDisposal itemDisposal = (ItemBuildComponentDisposal)item;
            string hexColor = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_KWH_GENERATE);

            // BC TOXIC SLOTS
            UIItemInfoMsgSlotPanelScript toxicWasteSlotsLine = GetUIInfoMsgSlot();
            toxicWasteSlotsLine.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_toxicwasteslots"),
                    new string[] { "<color=#" + hexColor + ">" + itemDisposal.PSIBuildComponentDisposal.SlotCount + "</color>" }));

            // BC TOXIC SPEED
            UIItemInfoMsgSlotPanelScript decaySpeedLine = GetUIInfoMsgSlot();
            decaySpeedLine.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_decayspeed"),
                    new string[] { "<color=#" + hexColor + ">+" + (100 * itemDisposal.PSIBuildComponentDisposal.DecayMultiplier).ToString("0.#") + "%</color>" }));
        }


        // RESOURCE SCANNER
        if (item is ItemBuildComponentResourceScanner)
        {
            // Resource scanners show MaxRadius with default formatting, not the one-decimal format
            // used elsewhere.
            ItemBuildComponentResourceScanner itemResourceScanner = (ItemBuildComponentResourceScanner)item;

            // BC
            UIItemInfoMsgSlotPanelScript scanRadiusLine = GetUIInfoMsgSlot();
            scanRadiusLine.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_scanradius"),
                    new string[] { itemResourceScanner.PSIBuildComponentResourceScanner.MaxRadius.ToString() }));
        }


        //-- FUEL
        for (int i = 0; item.PSIBuildModules.PSIBuildFuelInfos != null && i < item.PSIBuildModules.PSIBuildFuelInfos.Count; i++)
        {
            // BC MODULE FUEL
            UIItemInfoMsgSlotPanelScript needsFuelLine = GetUIInfoMsgSlot();

            // Each fuel entry's item ID is looked up in the database, and the fuel item's title
            // goes into the "needs fuel" text. The loop condition also stops at once when the fuel
            // list is null.
            Item itemFuel = ItemDataBase.GetItemByID(item.PSIBuildModules.PSIBuildFuelInfos[i].ItemID);
            if (itemFuel != null)
            {
                needsFuelLine.ReInit(null,
                    LanguageManager.ReplaceValues(
                        LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_needs_fuel"),
                        new string[] { itemFuel.PSIItem.Title }));
            }
        }

        //-- POWER GENERATOR
        if (item.PSIBuildModules.PSIMBuildPowerGeneratorInfo != null && item.PSIBuildModules.PSIMBuildPowerGeneratorInfo.ProducingUnits != 0)
        {
            // Shown only when the generator module exists and produces a non-zero amount,
            // truncated to int and written as "+N kWh".
            string hexColor = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_KWH_GENERATE);

            // BC POWER GENERATOR
            UIItemInfoMsgSlotPanelScript powerGeneratorLine = GetUIInfoMsgSlot();
            powerGeneratorLine.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_power_generator"),
                    new string[] { "<color=#" + hexColor + ">+" + (int)item.PSIBuildModules.PSIMBuildPowerGeneratorInfo.ProducingUnits + " kWh</color>" }));
        }

        //-- POWER BATTERY
        if (item.PSIBuildModules.PSIMBuildPowerBatteryInfo != null && item.PSIBuildModules.PSIMBuildPowerBatteryInfo.MaxUnits != 0)
        {
            // Battery capacity uses the store color, with no sign and truncated to int.
            string hexColor = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_KWH_STORE);

            // BC POWER BATTERY
            UIItemInfoMsgSlotPanelScript powerBatteryLine = GetUIInfoMsgSlot();
            powerBatteryLine.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_power_battery"),
                    new string[] { "<color=#" + hexColor + ">" + (int)item.PSIBuildModules.PSIMBuildPowerBatteryInfo.MaxUnits + " kWh</color>" }));
        }

        //-- POWER CONSUMER
        if (item.PSIBuildModules.PSIMBuildPowerConsumerInfo != null && item.PSIBuildModules.PSIMBuildPowerConsumerInfo.RequiredUnits != 0)
        {
            // The consumer line always gets a leading "-" and uses the consume color, so the
            // required units are written as a positive number.
            string hexColor = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_KWH_CONSUME);

            // BC POWER CONSUMER
            UIItemInfoMsgSlotPanelScript powerConsumerLine = GetUIInfoMsgSlot();
            powerConsumerLine.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_power_consumer"),
                    new string[] { "<color=#" + hexColor + ">-" + (int)item.PSIBuildModules.PSIMBuildPowerConsumerInfo.RequiredUnits + " kWh</color>" }));
        }


        // MODULE
        if (item.PSIBuildWeatherInfo.IsActive)
        {
            // BC MODULE WEATHER
            UIItemInfoMsgSlotPanelScript weatherImpactLine = GetUIInfoMsgSlot();
            // Parts with an active weather module add a fixed weather impact note with no value.
            weatherImpactLine.ReInit(null, LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_weatherimpact"));
        }



        // SPRINKLE
        if (item is ItemBuildComponentSprinkler)
        {
            // Sprinklers show the plant range and the estimated growth bonus in positive color.
            ItemBuildComponentSprinkler itemSprinkler = (ItemBuildComponentSprinkler)item;
            string hexColor = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE);

            // BC SPRINKLER RANGE
            UIItemInfoMsgSlotPanelScript sprinklerRangeLine = GetUIInfoMsgSlot();
            sprinklerRangeLine.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_sprinklerrange"),
                    new string[] { "<color=#" + hexColor + ">" + itemSprinkler.PSIBuildComponentSprinkler.SprinklePlantRange.ToString("0.#") + "</color>" }));

            // BC SPRINKLER IMPACT
            UIItemInfoMsgSlotPanelScript sprinklerImpactLine = GetUIInfoMsgSlot();
            // The growth estimate is scaled to a percent per day: 0.08 shows as "+8%/d".
            sprinklerImpactLine.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_sprinklerimpact"),
                    new string[] { "<color=#" + hexColor + ">+" + (100 * itemSprinkler.PSIBuildComponentSprinkler.PlantGrowSpeedEstimated).ToString("0.#") + "%/d</color>" }));
        }

        // TURRET
        if (item is ItemBuildComponentTurret)
        {
            // Turrets always show range damage, force and maximum range from their ranged combat
            // data, with no quality scaling.
            ItemBuildComponentTurret itemTurret = (ItemBuildComponentTurret)item;

            // BC
            UIItemInfoMsgSlotPanelScript rangeDamageLine = GetUIInfoMsgSlot();
            rangeDamageLine.ReInit(null,
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangedamage") + " " +
                itemTurret.PSICombatInfoRange.PSICombatSEinjuryInfo.Damage.ToString("0.#"));

            // BC
            UIItemInfoMsgSlotPanelScript rangeForceLine = GetUIInfoMsgSlot();
            rangeForceLine.ReInit(null,
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_rangeforce") + " " +
                itemTurret.PSICombatInfoRange.WeaponRangeForce.ToString("0.#"));

            // BC
            UIItemInfoMsgSlotPanelScript shootRangeLine = GetUIInfoMsgSlot();
            shootRangeLine.ReInit(null,
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_shootrange") + " " +
                itemTurret.PSICombatInfoRange.RangeMax.ToString("0.#"));
        }

        // DEFENCE
        if (item is ItemBuildComponentFence)
        {
            // Fence attack reaction lines: melee damage and force, each only when non-zero.
            ItemBuildComponentFence itemFence = (ItemBuildComponentFence)item;

            // BC DEFENCE
            if (itemFence.PSIBuildAttackReactInfo.PSICombatInfoMelee.PSICombatSEinjuryInfo.Damage != 0)
            {
                UIItemInfoMsgSlotPanelScript fenceDefenceDamageLine = GetUIInfoMsgSlot();
                fenceDefenceDamageLine.ReInit(null,
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_fence_defencedamage") + " " +
                    itemFence.PSIBuildAttackReactInfo.PSICombatInfoMelee.PSICombatSEinjuryInfo.Damage.ToString("0.#"));
            }

            // BC DEFENCE
            if (itemFence.PSIBuildAttackReactInfo.PSICombatInfoMelee.WeaponMeleeForce != 0)
            {
                UIItemInfoMsgSlotPanelScript fenceDefenceForceLine = GetUIInfoMsgSlot();
                fenceDefenceForceLine.ReInit(null,
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_fence_defenceforce") + " " +
                    (itemFence.PSIBuildAttackReactInfo.PSICombatInfoMelee.WeaponMeleeForce).ToString("0.#"));
            }
        }


        // LIGHTING PROTECTOR
        if (item is ItemBuildComponentLightningProtector)
        {
            // Lightning protectors show protection range and height with one decimal at most.
            ItemBuildComponentLightningProtector itemLightningProtector = (ItemBuildComponentLightningProtector)item;

            // BC
            UIItemInfoMsgSlotPanelScript lightningProtectorRangeLine = GetUIInfoMsgSlot();
            lightningProtectorRangeLine.ReInit(null, LanguageManager.GetEntry("ui_ingame_item_info_title_lightningprotector_range") +
                " " + itemLightningProtector.PSIBuildComponentLightingProtector.ProtectionRange.ToString("0.#"));

            // BC
            UIItemInfoMsgSlotPanelScript lightningProtectorHeightLine = GetUIInfoMsgSlot();
            lightningProtectorHeightLine.ReInit(null, LanguageManager.GetEntry("ui_ingame_item_info_title_lightningprotector_height") +
                " " + itemLightningProtector.PSIBuildComponentLightingProtector.ProtectionHeight.ToString("0.#"));
        }


        // ENTERTAINMENT
        if (item is ItemBuildComponentEntertainment)
        {
            // Entertainment gets the same sign rule as beds: a plus only for positive values.
            ItemBuildComponentEntertainment itemEntertainment = (ItemBuildComponentEntertainment)item;

            // BC
            UIItemInfoMsgSlotPanelScript entertainmentValueLine = GetUIInfoMsgSlot();
            entertainmentValueLine.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_entertainmentevalue"),
                    new string[] { (itemEntertainment.PSIBuildEntertainmentInfo.EntertainmentValue > 0 ? "+" : string.Empty) + itemEntertainment.PSIBuildEntertainmentInfo.EntertainmentValue.ToString("0.#")}));
        }

        // ARTILLERY
        if (item is ItemBuildComponentArtillery)
        {
            // Artillery shows reloading and aiming times as plain numbers with "0.#", not passed
            // through the time formatter.
            ItemBuildComponentArtillery itemArtillery = (ItemBuildComponentArtillery)item;

            // BC RELOAD TIME
            UIItemInfoMsgSlotPanelScript reloadTimeLine = GetUIInfoMsgSlot();
            reloadTimeLine.ReInit(null,
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_reloadtime") + " " +
                itemArtillery.PSIWeaponArtilleryInfo.ReloadingTime.ToString("0.#"));

            // BC AIM TIME
            UIItemInfoMsgSlotPanelScript fireTimeLine = GetUIInfoMsgSlot();
            fireTimeLine.ReInit(null,
                LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_firetime") + " " + 
                itemArtillery.PSIWeaponArtilleryInfo.AimingTime.ToString("0.#"));
        }

        // NPC ATTRIBUTES
        foreach (NpcAttributeInfo npcAttributeInfo in item.PSIBuildDefenceInfo.NpcAttributeInfos)
        {
            // Defence-related NPC attributes of the build part, one line per entry, placed after
            // all subtype lines.
            UIItemInfoMsgSlotPanelScript uiItemInfoMsgSlotPanelScript = GetUIInfoMsgSlot();
            uiItemInfoMsgSlotPanelScript.ReInit(null, NpcAttributeManager.GetMsgOfNpcAttributeInfoItem(npcAttributeInfo));
        }

        // DEMORALIZE
        if (item.PSIBuildRoomInfo.DemoralizeFactor > 0)
        {
            // BC DEMORALIZE
            UIItemInfoMsgSlotPanelScript demoralizeFactorLine = GetUIInfoMsgSlot();
            // Demoralization is shown only when positive, always with a plus sign.
            demoralizeFactorLine.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_demoralizefactor"),
                    new string[] { "+" + item.PSIBuildRoomInfo.DemoralizeFactor.ToString("0.#") }));
        }
        // BEAUTY FACTOR
        {
            // BC BEAUTY
            UIItemInfoMsgSlotPanelScript beautyFactorLine = GetUIInfoMsgSlot();
            // Beauty has no condition and is always the last message line of a build part,
            // including a value of 0.
            beautyFactorLine.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_bc_msg_beautyfactor"),
                    new string[] { (item.PSIBuildRoomInfo.BeautyFactor > 0 ? "+" : string.Empty) + 
                    item.PSIBuildRoomInfo.BeautyFactor.ToString("0.#")}));
        }


        // For build parts the resources block is titled as required items.
        this.textResourcesTitle.text = LanguageManager.GetEntry("ui_ingame_item_info_title_required_items");

        SetAllResourcePanelsAvtiveFalse();

        // One resource slot per required item unit. Each slot receives a fresh ItemUnit with the
        // database resource and the required count.
        foreach (PSIItemUnit psiItemUnit in item.PSIBuildInfo.RequiredItemUnits)
        {
            UIItemUnitPanelScript uiResourceSlot = GetResourceSlot();
            uiResourceSlot.ReInit(new ItemUnit()
            {
                Item = ItemDataBase.GetItemByID<ItemResource>(psiItemUnit.IDItem),
                Count = psiItemUnit.Count
            });
        }


        // Build parts are the only branch that turns the resources block on without checking for
        // entries; an empty requirement list shows a titled but empty block.
        this.rectTransformInfoMsgs.gameObject.SetActive(true);
        this.rectTransformResources.gameObject.SetActive(true);
        this.imageLineInfoMsgs.gameObject.SetActive(true);

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformInfoMsgs); // Instant recalculate size
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformFullPanel);
    }

    /// <summary>
    /// Plants get a grow time pair. A burned plant gets one line and no resources; a living plant
    /// gets its liked temperature range and, when it spawns items, the harvest list.
    /// </summary>
    private void ReInitItemTerrainPlant(ItemTerrainPlant item)
    {
        this.textInfo0Title.text = LanguageManager.GetEntry("ui_ingame_item_info_title_growtime");
        this.textInfo0Value.text = NTTimeManager.ConvertToCoolMappedValue(item.PSITerrainPlant.TimeGrow);

        SetAllInfoMsgPanelsAvtiveFalse();

        if (item.PSITerrainPlant.IsBurned)
        {
            // BC ROT
            UIItemInfoMsgSlotPanelScript uiItemInfoMsgSlotPanelScript = GetUIInfoMsgSlot();
            // For burned plants the rot entry is filled with TimeGrow formatted as time.
            uiItemInfoMsgSlotPanelScript.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_item_msg_rot"),
                    new string[] { NTTimeManager.ConvertToCoolMappedValue(item.PSITerrainPlant.TimeGrow) }));

            // Resource slots are not released in this branch; only their block is hidden.
            this.rectTransformResources.gameObject.SetActive(false);
        }
        else
        {
            // BC TEMPERATURE
            UIItemInfoMsgSlotPanelScript uiItemInfoMsgSlotPanelScript = GetUIInfoMsgSlot();
            // The liked temperature range comes from TemperatureManager, with min and max passed
            // in that order and false as the third argument.
            uiItemInfoMsgSlotPanelScript.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_plant_msg_temperature"),
                    new string[] { TemperatureManager.GetTemperatureStringBetween(item.PSILikeTemperature.MinTemperature,
                    item.PSILikeTemperature.MaxTemperature, false) }));

            this.textResourcesTitle.text = LanguageManager.GetEntry("ui_ingame_item_info_title_harvest_items");

            SetAllResourcePanelsAvtiveFalse();

            // The harvest block is shown only when at least one spawn entry exists; otherwise it
            // is hidden with its slots already released.
            if (item.PSITerrainPlant.ItemUnitsSpawn.Count > 0)
            {
                foreach (PSIItemUnit psiItemUnit in item.PSITerrainPlant.ItemUnitsSpawn)
                {
                    UIItemUnitPanelScript uiResourceSlot = GetResourceSlot();
                    uiResourceSlot.ReInit(new ItemUnit()
                    {
                        Item = ItemDataBase.GetItemByID<ItemResource>(psiItemUnit.IDItem),
                        Count = psiItemUnit.Count
                    });
                }

                this.rectTransformResources.gameObject.SetActive(true);
            }
            else
            {
                this.rectTransformResources.gameObject.SetActive(false);
            }
        }


        this.rectTransformInfoMsgs.gameObject.SetActive(true);
        this.imageLineInfoMsgs.gameObject.SetActive(true);

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformInfoMsgs); // Instant recalculate size
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformFullPanel);
    }

    /// <summary>
    /// Trees: fallen and burned variants show no grow time and no temperature line; living trees
    /// show both. All variants then list the items spawned by the last grow stage of the first tree
    /// object.
    /// </summary>
    private void ReInitItemTerrainTree(ItemTerrainTree item)
    {
        // Falled
        if (item.PSITerrainTree.Type == TerrainTree.TREE_TYPE.FALLEN)
        {
            // Each non-living type clears the grow-time pair even though ReInitNull already
            // blanked it.
            this.textInfo0Title.text = string.Empty;
            this.textInfo0Value.text = string.Empty;
        }
        // Falled Burned
        else if (item.PSITerrainTree.Type == TerrainTree.TREE_TYPE.FALLEN_BURNED)
        {
            this.textInfo0Title.text = string.Empty;
            this.textInfo0Value.text = string.Empty;
        }
        // Normal Burned
        else if (item.PSITerrainTree.Type == TerrainTree.TREE_TYPE.NORMAL_BURNED)
        {
            this.textInfo0Title.text = string.Empty;
            this.textInfo0Value.text = string.Empty;
        }
        // Alive
        else
        {
            this.textInfo0Title.text = LanguageManager.GetEntry("ui_ingame_item_info_title_growtime");
            // The grow time is taken from the first tree object only, so PSITerrainTreeObjects
            // must have at least one entry.
            this.textInfo0Value.text = NTTimeManager.ConvertToCoolMappedValue(item.PSITerrainTree.PSITerrainTreeObjects[0].GrowTime);
        }


        // Lines are released only after the info pair is set; the temperature line below is the
        // only message a tree can get.
        SetAllInfoMsgPanelsAvtiveFalse();

        // Fallen 
        if (item.PSITerrainTree.Type == TerrainTree.TREE_TYPE.FALLEN)
        {
        }
        // falldedburnedtree, NOrmal burned
        else if (item.PSITerrainTree.Type == TerrainTree.TREE_TYPE.NORMAL_BURNED || item.PSITerrainTree.Type == TerrainTree.TREE_TYPE.FALLEN_BURNED)
        {

        }
        // plant
        else
        {
            // BC TEMPERATURE
            UIItemInfoMsgSlotPanelScript uiItemInfoMsgSlotPanelScript = GetUIInfoMsgSlot();
            // Only the default (living) type reaches this branch, so fallen and burned trees keep
            // an empty message block.
            uiItemInfoMsgSlotPanelScript.ReInit(null,
                LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("ui_ingame_item_info_title_plant_msg_temperature"),
                    new string[] { TemperatureManager.GetTemperatureStringBetween(item.PSILikeTemperature.MinTemperature,
                    item.PSILikeTemperature.MaxTemperature, false) }));

        }


        this.textResourcesTitle.text = LanguageManager.GetEntry("ui_ingame_item_info_title_gain_items");

        SetAllResourcePanelsAvtiveFalse();

        // Count is used to address the last stage through Count - 1: with 4 stages, stage index 3
        // is read. At least one stage is required, because Count 0 would give index -1.
        int lastIndexGrow = item.PSITerrainTree.PSITerrainTreeObjects[0].PSITerrainTreeObjectObjectGrowStages.Count;
        // The gain block is shown only when the final stage spawns items; otherwise it is hidden.
        if (item.PSITerrainTree.PSITerrainTreeObjects[0].PSITerrainTreeObjectObjectGrowStages[lastIndexGrow - 1].ItemUnitsSpawn.Count > 0) 
        {
            foreach (PSIItemUnit psiItemUnit in item.PSITerrainTree.PSITerrainTreeObjects[0].PSITerrainTreeObjectObjectGrowStages[lastIndexGrow - 1].ItemUnitsSpawn)
            {
                UIItemUnitPanelScript uiResourceSlot = GetResourceSlot();
                uiResourceSlot.ReInit(new ItemUnit()
                {
                    Item = ItemDataBase.GetItemByID<ItemResource>(psiItemUnit.IDItem),
                    Count = psiItemUnit.Count
                });
            }

            this.rectTransformResources.gameObject.SetActive(true);
        }
        else
        {
            this.rectTransformResources.gameObject.SetActive(false);
        }


        this.rectTransformInfoMsgs.gameObject.SetActive(true);
        this.imageLineInfoMsgs.gameObject.SetActive(true);

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformInfoMsgs); // Instant recalculate size
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformFullPanel);
    }

    /// <summary>
    /// Rocks have no info pair and no message lines. They list every spawn item as gained
    /// resources, and they switch to the burned title, description and sprite when the linked
    /// TerrainRock reports it is burned.
    /// </summary>
    private void ReInitItemTerrainRock(ItemTerrainRock item)
    {
        this.textInfo0Title.text = string.Empty;
        this.textInfo0Value.text = string.Empty;


        // CHECK FOR BURN THING
        if (this.ReferencedObject is TerrainRock)
        {
            // Runs after ReInitBase, so these assignments replace the normal title, description
            // and main sprite; imageItem2 is left as UITools set it.
            TerrainRock terrainRock = (TerrainRock)this.ReferencedObject;
            if (terrainRock.IsBurned())
            {
                this.textItemTitle.text = terrainRock.ItemTerrainRock.PSITerrainRock.TitleBurned;
                this.textItemDescription.text = terrainRock.ItemTerrainRock.PSITerrainRock.DescBurned;
                this.imageItem.sprite = terrainRock.ItemTerrainRock.PSITerrainRock.SpriteBurned;
            }
        }


        SetAllInfoMsgPanelsAvtiveFalse();


        this.textResourcesTitle.text = LanguageManager.GetEntry("ui_ingame_item_info_title_gain_items");

        SetAllResourcePanelsAvtiveFalse();

        // One slot per spawn entry, built as an ItemUnit with the database resource and its count.
        foreach (PSIItemUnit psiItemUnit in item.PSITerrainRock.ItemUnitsSpawn)
        {
            UIItemUnitPanelScript uiResourceSlot = GetResourceSlot();
            uiResourceSlot.ReInit(new ItemUnit()
            {
                Item = ItemDataBase.GetItemByID<ItemResource>(psiItemUnit.IDItem),
                Count = psiItemUnit.Count
            });
        }

        // The gain block is turned on even when the spawn list is empty.
        this.rectTransformResources.gameObject.SetActive(true);

        this.rectTransformInfoMsgs.gameObject.SetActive(true);
        this.imageLineInfoMsgs.gameObject.SetActive(true);

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformInfoMsgs); // Instant recalculate size
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformFullPanel);
    }


    /// <summary>
    /// Creatures show an approximate maximum age and their decay lines, with no resource slots.
    /// </summary>
    private void ReInitItemCreature(ItemCreature item)
    {
        this.textInfo0Title.text = LanguageManager.GetEntry("ui_ingame_item_info_title_maxage");
        // MaxAge is stored in years, converted to minutes through NTTimeManager, formatted, and
        // prefixed with "~" to mark it as approximate.
        this.textInfo0Value.text = "~" + NTTimeManager.ConvertToCoolMappedValue(NTTimeManager.ConvertYearToMinuteFloat(item.PSICreatureStatusInfo.MaxAge));

        SetAllInfoMsgPanelsAvtiveFalse();




        // DECAY
        this.ReInitDecayValues(item);


        SetAllResourcePanelsAvtiveFalse();

        this.rectTransformInfoMsgs.gameObject.SetActive(true);
        this.rectTransformResources.gameObject.SetActive(false);
        this.imageLineInfoMsgs.gameObject.SetActive(true);

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformInfoMsgs); // Instant recalculate size
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformFullPanel);
    }

    private bool IsAnyInfoMsgActive()
    {
        foreach (UIItemInfoMsgSlotPanelScript uiItemInfoMsgSlotPanelScript in this.uiInfoMsgSlots)
        {
            if (uiItemInfoMsgSlotPanelScript.gameObject.activeSelf) return true;
        }

        return false;
    }

    /// <summary>
    /// Hands out a message line from the pool: the first inactive entry, or a new panel from
    /// prefabUIInfoMsgSlot under parentUIInfoMsgSlots when every entry is in use. The returned slot
    /// is always active.
    /// </summary>
    private UIItemInfoMsgSlotPanelScript GetUIInfoMsgSlot()
    {
        UIItemInfoMsgSlotPanelScript result = null;

        // Scans in list order and takes the first free slot, so after a full release the same
        // panels are reused from the start.
        foreach (UIItemInfoMsgSlotPanelScript uiItemInfoMsgSlotPanelScript in this.uiInfoMsgSlots)
        {
            if (!uiItemInfoMsgSlotPanelScript.gameObject.activeSelf)
            {
                result = uiItemInfoMsgSlotPanelScript;
                break;
            }
        }

        // A new panel is created only when the pool has no free entry. The pool list goes to
        // UITools together with the prefab and parent.
        if (result == null) result = UITools.CreateAndLinkPanelPrefab<UIItemInfoMsgSlotPanelScript>(this.prefabUIInfoMsgSlot, this.parentUIInfoMsgSlots, this.uiInfoMsgSlots);
        // Activating the slot marks it as taken, so the next call skips it; this is the only
        // marker the pool uses.
        result.gameObject.SetActive(true);

        return result;
    }

    /// <summary>
    /// Frees every message line at once by deactivating it. Each branch calls it before requesting
    /// lines.
    /// </summary>
    private void SetAllInfoMsgPanelsAvtiveFalse()
    {
        foreach (UIItemInfoMsgSlotPanelScript uiItemInfoMsgSlotPanelScript in this.uiInfoMsgSlots)
        {
            uiItemInfoMsgSlotPanelScript.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same pooling as GetUIInfoMsgSlot, for resource slots: first inactive entry, otherwise a new
    /// panel from prefabUIResourceSlot under parentUIResourceSlots, and always returned active.
    /// </summary>
    private UIItemUnitPanelScript GetResourceSlot()
    {
        UIItemUnitPanelScript result = null;

        foreach (UIItemUnitPanelScript uiItemUnitPanelScript in this.uiResourceSlots)
        {
            if (!uiItemUnitPanelScript.gameObject.activeSelf)
            {
                result = uiItemUnitPanelScript;
                break;
            }
        }

        if (result == null) result = UITools.CreateAndLinkPanelPrefab<UIItemUnitPanelScript>(this.prefabUIResourceSlot, this.parentUIResourceSlots, this.uiResourceSlots);
        result.gameObject.SetActive(true);

        return result;
    }

    /// <summary>
    /// Frees every resource slot. Branches call it before filling or hiding the resources block.
    /// </summary>
    private void SetAllResourcePanelsAvtiveFalse()
    {
        foreach (UIItemUnitPanelScript uiItemUnitPanelScript in this.uiResourceSlots)
        {
            uiItemUnitPanelScript.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Close button handler: hides the panel, plays the click sound, then asks PlayerNpcController
    /// to refresh existing creature equipment.
    /// </summary>
    public void ButtonActionClose()
    {
        // The panel is hidden before the sound and the refresh, so it is already off even if a
        // later call fails.
        SetNull();
        AudioKeys.Play("aui_ui_click00");

        // REFRESH CREATURE THINE
        PlayerNpcController.TryReInitExistngCreatureEquipment();
    }

    /// <summary>
    /// Hides the panel through uiShiftHider. Its content and pooled slots stay as they are until
    /// the next ReInit rebuilds them.
    /// </summary>
    public void SetNull()
    {
        this.uiShiftHider.SetActive(false);
    }

    /// <summary>
    /// Reports visibility straight from uiShiftHider's IS_ACTIVE flag, with no state of its own.
    /// </summary>
    public bool IsActive()
    {
        return this.uiShiftHider.IS_ACTIVE;
    }
}
