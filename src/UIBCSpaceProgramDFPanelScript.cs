/*
 * Shows the space program and a radio build component side by side, each with its item sprite,
 * title and a localized info line. Init hides the panel. ReInit shows it, stores both components,
 * fills the images and texts, and then calls UpdateStuff. Update calls UpdateStuff every frame
 * while the panel is active, and it returns early when either component is null.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBCSpaceProgramDFPanelScript : MonoBehaviour
{
    [SerializeField]
    Image imageItemSP;
    [SerializeField]
    public TextMeshProUGUI textItemSP;
    [SerializeField]
    public TextMeshProUGUI textItemInfoSP;

    [SerializeField]
    Image imageItemLCDS;
    [SerializeField]
    public TextMeshProUGUI textItemLCDS;
    [SerializeField]
    public TextMeshProUGUI textItemInfoLCDS;

    public BuildComponentSpaceProgram BuildComponentSP;
    public BuildComponentRadioComponent BuildComponentLDCS;

    public void Init()
    {
        SetNull();
    }

    /// <summary>
    /// Both components must be non-null, since the private ReInit reads their item data without
    /// checks.
    /// </summary>
    public void ReInit(BuildComponentSpaceProgram buildComponentSP, BuildComponentRadioComponent buildComponentLDCS)
    {
        gameObject.SetActive(true);

        this.BuildComponentSP = buildComponentSP;
        this.BuildComponentLDCS = buildComponentLDCS;

        ReInit();

        UpdateStuff();
    }

    void ReInit()
    {
        imageItemSP.sprite = BuildComponentSP.ItemBuildComponent.PSIItem.ItemSprite;
        textItemSP.text = BuildComponentSP.ItemBuildComponent.PSIItem.Title;

        textItemInfoSP.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_dfpanel_defend_title");

        imageItemLCDS.sprite = BuildComponentLDCS.ItemBuildComponent.PSIItem.ItemSprite;
        textItemLCDS.text = BuildComponentLDCS.ItemBuildComponent.PSIItem.Title;

        textItemInfoLCDS.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_dfpanel_defend_title");
    }

    void Update()
    {
        UpdateStuff();
    }

    void UpdateStuff()
    {
        // Update can run while either field is still unset, so both are checked first.
        if (BuildComponentSP == null || BuildComponentLDCS == null)
        {
            return;
        }
    }

    public void SetNull()
    {
        gameObject.SetActive(false);
    }
}
