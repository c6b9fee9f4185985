/*
 * Fills a creature's combat overview panel with formatted attack and defence numbers. It also
 * drives three item-slot buttons that open the item info panel for an Npc's weapon, weapon block
 * item and body armor. ReInit(Creature) stores the creature the slot buttons read from.
 * ReInit(CombatController, NpcItemUseController) writes the stat texts, passes the item controller
 * to the item-use sub-panel and refreshes the slots. ResetItems is the shared refresh step for the
 * slots, and each slot handler records SelectionIndex before calling it so the clicked slot shows
 * as selected.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class UICreatureCIOverviewPanelScript : MonoBehaviour
{
    [SerializeField]
    private UINpcItemUsePanelScript UINpcItemUsePanelScript = null;
    [SerializeField]
    public TextMeshProUGUI textCombatDefenceMelee = null;
    [SerializeField]
    public TextMeshProUGUI textCombatDefenceRange = null;
    [SerializeField]
    public TextMeshProUGUI textCombatProtectionMelee = null;
    [SerializeField]
    public TextMeshProUGUI textCombatProtectionRange = null;
    [SerializeField]
    public TextMeshProUGUI textCombatDefenceExplosion = null;
    [SerializeField]
    public TextMeshProUGUI textCombatDefenceFire = null;
    [SerializeField]
    public TextMeshProUGUI textCombatDefencePoisoning = null;

    [SerializeField]
    public TextMeshProUGUI textCombatMeleeDamage = null;
    [SerializeField]
    public TextMeshProUGUI textCombatMeleeForce = null;
    [SerializeField]
    public TextMeshProUGUI textCombatRangeDamage = null;
    [SerializeField]
    public TextMeshProUGUI textCombatRangeForce = null;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonItemSlot0 = null;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonItemSlot1 = null;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonItemSlot2 = null;

    /// <summary>
    /// Read by ResetItems and the slot handlers; only an Npc here enables any slot, so null or any
    /// other creature type leaves all three buttons disabled.
    /// </summary>
    public Creature Creature = null;

    /// <summary>
    /// -1 means no slot chosen; 0, 1 and 2 stand for weapon, weapon block item and body armor. It
    /// survives later ReInit calls, but a slot only shows as selected while the item info panel is
    /// active.
    /// </summary>
    private int SelectionIndex = -1;

    /// <summary>
    /// Leaves the stat texts untouched; it only swaps the creature whose items the slot buttons
    /// reflect and refreshes them.
    /// </summary>
    public void ReInit(Creature creature)
    {
        Creature = creature;

        ResetItems();
    }

    /// <summary>
    /// ResetItems at the end reads the Creature field, not these arguments, so the slot buttons
    /// follow whatever creature ReInit(Creature) last stored.
    /// </summary>
    public void ReInit(CombatController combatController, NpcItemUseController npcItemUseController)
    {
        // A text shows "-" while the matching final combat info is null. Otherwise "0.#" gives at
        // most one decimal and drops a zero one: 12.0 becomes "12" and 12.36 rounds to "12.4".
        textCombatMeleeDamage.text = combatController.CombatInfoMeleeFinal == null ? "-" : CombatManager.GetFinalCombatMeleeDamageValue(combatController).ToString("0.#");
        textCombatMeleeForce.text = combatController.CombatInfoMeleeFinal == null ? "-" : CombatManager.GetFinalCombatMeleeForceValue(combatController).ToString("0.#");
        textCombatRangeDamage.text = combatController.CombatInfoRangeFinal == null ? "-" : CombatManager.GetFinalCombatRangeDamageValue(combatController).ToString("0.#");
        textCombatRangeForce.text = combatController.CombatInfoRangeFinal == null ? "-" : CombatManager.GetFinalCombatRangeForceValue(combatController).ToString("0.#");

        // A null controller, or one without a weapon block item, takes the single-value branch.
        // With a block item each defence text shows the shield value and the overall value, e.g.
        // "4.5 / 10".
        if (npcItemUseController != null && !npcItemUseController.ItemUnitWeaponBlock.IsNull())
        {
            textCombatDefenceMelee.text = combatController.CombatInfoDefenceFinal == null ? "-" : CombatManager.GetFinalCombatMeleeDefenceValueShield(combatController).ToString("0.#") + " / " + CombatManager.GetFinalCombatMeleeDefenceValueAll(combatController).ToString("0.#");
            textCombatDefenceRange.text = combatController.CombatInfoDefenceFinal == null ? "-" : CombatManager.GetFinalCombatRangeDefenceValueShield(combatController).ToString("0.#") + " / " + CombatManager.GetFinalCombatRangeDefenceValueAll(combatController).ToString("0.#");
            textCombatProtectionMelee.text = combatController.CombatInfoDefenceFinal == null ? "-" : CombatManager.GetFinalCombatMeleeDamageReductionValueShield(combatController).ToString("0.#") + " / " + CombatManager.GetFinalCombatMeleeDamageReductionValueAll(combatController).ToString("0.#");
            textCombatProtectionRange.text = combatController.CombatInfoDefenceFinal == null ? "-" : CombatManager.GetFinalCombatRangeDamageReductionValueShield(combatController).ToString("0.#") + " / " + CombatManager.GetFinalCombatRangeDamageReductionValueAll(combatController).ToString("0.#");
            textCombatDefenceExplosion.text = combatController.CombatInfoDefenceFinal == null ? "-" : CombatManager.GetFinalCombatExplosionDefenceValueShield(combatController).ToString("0.#") + " / " + CombatManager.GetFinalCombatExplosionDefenceValueAll(combatController).ToString("0.#");
            textCombatDefenceFire.text = combatController.CombatInfoDefenceFinal == null ? "-" : CombatManager.GetFinalCombatFireDefenceValueShield(combatController).ToString("0.#") + " / " + CombatManager.GetFinalCombatFireDefenceValueAll(combatController).ToString("0.#");
            textCombatDefencePoisoning.text = combatController.CombatInfoDefenceFinal == null ? "-" : CombatManager.GetFinalCombatPoisoningDefenceValueShield(combatController).ToString("0.#") + " / " + CombatManager.GetFinalCombatPoisoningDefenceValueAll(combatController).ToString("0.#");
        }
        else
        {
            // Without a weapon block item only the overall value is shown, still as "-" while the
            // final defence info is null.
            textCombatDefenceMelee.text = combatController.CombatInfoDefenceFinal == null ? "-" : CombatManager.GetFinalCombatMeleeDefenceValueAll(combatController).ToString("0.#");
            textCombatDefenceRange.text = combatController.CombatInfoDefenceFinal == null ? "-" : CombatManager.GetFinalCombatRangeDefenceValueAll(combatController).ToString("0.#");
            textCombatProtectionMelee.text = combatController.CombatInfoDefenceFinal == null ? "-" : CombatManager.GetFinalCombatMeleeDamageReductionValueAll(combatController).ToString("0.#");
            textCombatProtectionRange.text = combatController.CombatInfoDefenceFinal == null ? "-" : CombatManager.GetFinalCombatRangeDamageReductionValueAll(combatController).ToString("0.#");
            textCombatDefenceExplosion.text = combatController.CombatInfoDefenceFinal == null ? "-" : CombatManager.GetFinalCombatExplosionDefenceValueAll(combatController).ToString("0.#");
            textCombatDefenceFire.text = combatController.CombatInfoDefenceFinal == null ? "-" : CombatManager.GetFinalCombatFireDefenceValueAll(combatController).ToString("0.#");
            textCombatDefencePoisoning.text = combatController.CombatInfoDefenceFinal == null ? "-" : CombatManager.GetFinalCombatPoisoningDefenceValueAll(combatController).ToString("0.#");
        }

        // Receives the same controller as the branch test above, which may be null here.
        UINpcItemUsePanelScript.ReInit(npcItemUseController);

        ResetItems();
    }

    /// <summary>
    /// Disables and deselects all three slots first, so a slot that lost its item or a creature
    /// that is no longer an Npc is left inactive. It then re-enables each slot whose item is
    /// present.
    /// </summary>
    public void ResetItems()
    {
        uiButtonItemSlot0.SetInteractable(false);
        uiButtonItemSlot1.SetInteractable(false);
        uiButtonItemSlot2.SetInteractable(false);

        uiButtonItemSlot0.SetSelected(false);
        uiButtonItemSlot1.SetSelected(false);
        uiButtonItemSlot2.SetSelected(false);

        if (Creature is Npc)
        {
            Npc npc = Creature as Npc;

            if (!npc.NpcItemUseController.ItemUnitWeapon.IsNull())
            {
                uiButtonItemSlot0.SetInteractable(true);
                // A slot is highlighted only when it is the remembered selection and the item info
                // panel is still open; closing that panel clears the highlight on the next
                // refresh.
                if (SelectionIndex == 0 && MainManager.UIManager.UIItemInfoPanelScript.IsActive())
                {
                    uiButtonItemSlot0.SetSelected(true);
                }
            }

            if (!npc.NpcItemUseController.ItemUnitWeaponBlock.IsNull())
            {
                uiButtonItemSlot1.SetInteractable(true);
                if (SelectionIndex == 1 && MainManager.UIManager.UIItemInfoPanelScript.IsActive())
                {
                    uiButtonItemSlot1.SetSelected(true);
                }
            }

            if (!npc.NpcItemUseController.ItemUnitBodyArmor.IsNull())
            {
                uiButtonItemSlot2.SetInteractable(true);
                if (SelectionIndex == 2 && MainManager.UIManager.UIItemInfoPanelScript.IsActive())
                {
                    uiButtonItemSlot2.SetSelected(true);
                }
            }
        }
    }

    /// <summary>
    /// A click on an empty slot does nothing and plays no sound. SelectionIndex is set and the info
    /// panel reinitialised before ResetItems, so its IsActive check sees the panel as it is after
    /// this click.
    /// </summary>
    public void ButtonActionItemSlot0()
    {
        if (Creature is Npc)
        {
            Npc npc = Creature as Npc;

            if (!npc.NpcItemUseController.ItemUnitWeapon.IsNull())
            {
                SelectionIndex = 0;

                MainManager.UIManager.UIItemInfoPanelScript.ReInit(npc.NpcItemUseController.ItemUnitWeapon, UIManager.POSITION_NPCMENU_NORMAL, -1f);
                // The cloth change panel is cleared each time an item is shown.
                MainManager.UIManager.UIClothChangeMainPanelScriptIngame.SetNull();

                ResetItems();

                AudioKeys.Play("aui_ui_click00");
            }
        }
    }

    /// <summary>
    /// Same flow as slot 0, using the weapon block item and index 1.
    /// </summary>
    public void ButtonActionItemSlot1()
    {
        if (Creature is Npc)
        {
            Npc npc = Creature as Npc;

            if (!npc.NpcItemUseController.ItemUnitWeaponBlock.IsNull())
            {
                SelectionIndex = 1;

                MainManager.UIManager.UIItemInfoPanelScript.ReInit(npc.NpcItemUseController.ItemUnitWeaponBlock, UIManager.POSITION_NPCMENU_NORMAL, -1f);
                MainManager.UIManager.UIClothChangeMainPanelScriptIngame.SetNull();

                ResetItems();

                AudioKeys.Play("aui_ui_click00");
            }
        }
    }

    /// <summary>
    /// Same flow as slot 0, using the body armor and index 2.
    /// </summary>
    public void ButtonActionItemSlot2()
    {
        if (Creature is Npc)
        {
            Npc npc = Creature as Npc;

            if (!npc.NpcItemUseController.ItemUnitBodyArmor.IsNull())
            {
                SelectionIndex = 2;

                MainManager.UIManager.UIItemInfoPanelScript.ReInit(npc.NpcItemUseController.ItemUnitBodyArmor, UIManager.POSITION_NPCMENU_NORMAL, -1f);
                MainManager.UIManager.UIClothChangeMainPanelScriptIngame.SetNull();

                ResetItems();

                AudioKeys.Play("aui_ui_click00");
            }
        }
    }
}
