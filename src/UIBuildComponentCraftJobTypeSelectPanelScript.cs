/*
 * Shows the menu where the player picks craft, upgrade or dismantle for a craft build component.
 * ReInit shows each choice only when the component's item list for it is not empty, and it
 * relabels the buttons for kitchen, animal feed and butcher components. Each button forwards its
 * CRAFT_TYPE to the craft panel reached through MainManager.UIManager and plays a click.
 */
using UnityEngine;

public class UIBuildComponentCraftJobTypeSelectPanelScript : MonoBehaviour
{
    [SerializeField]
    private UIShiftHider uiShiftHider;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonCraft;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonUpgrade;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonDismantle;

    public void ReInit(BuildComponentCraft b)
    {
        // A direct cast, so a component of another type throws here. The else branch runs only
        // when ItemBuildComponent is null.
        ItemBuildComponentCraft itemBuildComponentCraft = (ItemBuildComponentCraft)b.ItemBuildComponent;

        if (itemBuildComponentCraft != null)
        {
            uiSelectButtonCraft.gameObject.SetActive(!(itemBuildComponentCraft.PSIBuildCraftInfo.ItemIdsToCraft.Count == 0));
            uiSelectButtonUpgrade.gameObject.SetActive(!(itemBuildComponentCraft.PSIBuildCraftInfo.ItemIdsToUpgrade.Count == 0));
            uiSelectButtonDismantle.gameObject.SetActive(!(itemBuildComponentCraft.PSIBuildCraftInfo.ItemIdsToDismantle.Count == 0));

            // Kitchen and animal feed rename the craft button, and butchering renames the
            // dismantle button; the upgrade label never changes here.
            if (b.ComponentType == BuildComponentCraft.COMPONENT_TYPE.KITCHEN)
            {
                uiSelectButtonCraft.SetText(LanguageManager.GetEntry("ui_ingame_bccraftmenu_title_cook"));
            }
            else if (b.ComponentType == BuildComponentCraft.COMPONENT_TYPE.ANIMALFEED)
            {
                uiSelectButtonCraft.SetText(LanguageManager.GetEntry("ui_ingame_bccraftmenu_title_animalfeed"));
            }
            else
            {
                uiSelectButtonCraft.SetText(LanguageManager.GetEntry("ui_ingame_bccraftmenu_title_craft"));
            }

            if (b.ComponentType == BuildComponentCraft.COMPONENT_TYPE.BUTCHER)
            {
                uiSelectButtonDismantle.SetText(LanguageManager.GetEntry("ui_ingame_bccraftmenu_title_butcher"));
            }
            else
            {
                uiSelectButtonDismantle.SetText(LanguageManager.GetEntry("ui_ingame_bccraftmenu_title_dismantle"));
            }
        }
        else
        {
            // Only craft and dismantle are hidden here, so the upgrade button keeps whatever
            // visibility it had before.
            uiSelectButtonCraft.gameObject.SetActive(false);
            uiSelectButtonDismantle.gameObject.SetActive(false);
        }

        uiShiftHider.SetActive(true);
    }

    public void ButtonActionCraft()
    {
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript.ButtonActionCraftType(BuildComponentCraft.CRAFT_TYPE.CRAFT);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionUpgrade()
    {
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript.ButtonActionCraftType(BuildComponentCraft.CRAFT_TYPE.UPGRADE);
        AudioKeys.Play("aui_ui_click00");
        // Also lets the tutorial check whether its first-upgrade section should start.
        TutorialManager.CheckTutorialSectionTriggeredByFirstUpgradedWeapon();
    }

    public void ButtonActionDismantle()
    {
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript.ButtonActionCraftType(BuildComponentCraft.CRAFT_TYPE.DISMANTLE);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionClose()
    {
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void SetNull()
    {
        uiShiftHider.SetActive(false);
    }
}
