/*
 * Shows the test-preparation sub-panel. ReInit activates the GameObject, stores the component and
 * its preparation info, and fills the item image and title once from the item database.
 * UpdateStuff then runs immediately and every frame, refreshing the researched label and the
 * readiness check marks. Init and SetNull both deactivate the GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBCSpaceProgramTPPanelScript : MonoBehaviour
{
    [SerializeField] private Image imageItem = default;
    [SerializeField] public TextMeshProUGUI textItem = default;
    [SerializeField] public TextMeshProUGUI textItemResearched = default;

    [SerializeField] public Image imageCheckMarkSpaceShipBuilt = default;
    [SerializeField] public Image imageCheckMarkSpaceShipRefueled = default;
    [SerializeField] public Image imageCheckMarkLaunchPadReady = default;
    [SerializeField] public Image imageCheckMarkLCDSReady = default;

    public BuildComponentSpaceProgram BuildComponent = default;
    /// <summary>
    /// Used for the item lookup and the researched status; the launch pad and LCDS marks read
    /// BuildComponent.SPTestPrepareInfoAll instead.
    /// </summary>
    public BuildComponentSpaceProgram.SPTestPrepareInfo SPInfo = default;

    public void Init()
    {
        SetNull();
    }

    public void ReInit(BuildComponentSpaceProgram buildComponent, BuildComponentSpaceProgram.SPTestPrepareInfo spInfo)
    {
        gameObject.SetActive(true);
        BuildComponent = buildComponent;
        SPInfo = spInfo;
        ReInit();
        UpdateStuff();
    }

    private void ReInit()
    {
        // The item comes from the preparation info's related build component ID, and its sprite
        // and title are read without a null check.
        var itemTemp = ItemDataBase.GetItemByID(SPInfo.PSI.RelatedBuildComponentID);

        imageItem.sprite = itemTemp.PSIItem.ItemSprite;
        textItem.text = itemTemp.PSIItem.Title;
    }

    private void Update()
    {
        UpdateStuff();
    }

    /// <summary>
    /// Does nothing until ReInit has supplied a non-null component.
    /// </summary>
    private void UpdateStuff()
    {
        if (BuildComponent == null)
        {
            return;
        }

        bool isResearched = SPInfo.IsResearched();
        textItemResearched.text = LanguageManager.GetEntry(isResearched ?
            "ui_ingame_bc_menu_spaceprogram_bmpanel_researched_yes" :
            "ui_ingame_bc_menu_spaceprogram_bmpanel_researched_no");
        textItemResearched.color = isResearched ? MainManager.Constants.COLOR_TEXT_GENERAL_VALIDD : MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;

        // The built and refuelled marks are always shown; only the launch pad and LCDS marks
        // depend on the component's state.
        imageCheckMarkSpaceShipBuilt.enabled = true;
        imageCheckMarkSpaceShipRefueled.enabled = true;
        imageCheckMarkLaunchPadReady.enabled = BuildComponent.SPTestPrepareInfoAll.IsSpaceProgramValid();
        imageCheckMarkLCDSReady.enabled = BuildComponent.SPTestPrepareInfoAll.IsLDCSValid();
    }

    public void SetNull()
    {
        gameObject.SetActive(false);
    }
}
