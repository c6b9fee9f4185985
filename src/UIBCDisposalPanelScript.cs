/*
 * Summary panel for a disposal build component that lists its disposal slots, shows how many are
 * filled and the decay modifier, and owns the edit panel. ReInit rebuilds the slot rows from
 * DisposalSlots and pushes the latest values to the edit panel. While a component is set, Update
 * pulses the warning icon's alpha and refreshes each row's decay time every frame.
 * ButtonActionEdit opens the edit panel for the current component, and Init hides the slot
 * template and starts the edit panel hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

public class UIBCDisposalPanelScript : MonoBehaviour
{
    [SerializeField]
    private GameObject prefabSlot;

    [SerializeField]
    private Transform parentSlot;

    [SerializeField]
    private TextMeshProUGUI textSlots;

    [SerializeField]
    private TextMeshProUGUI textModifier;

    [SerializeField]
    private Image imageWarning;

    [SerializeField]
    public UIBCDisposalEditPanelScript UIBCDisposalEditPanelScript;


    private List<UIBCDisposalSlotPanelScript> uiSlots = new List<UIBCDisposalSlotPanelScript>();

    /// <summary>
    /// Null until ReInit receives a component; Update and ButtonActionEdit both work from this
    /// reference.
    /// </summary>
    private BuildComponentDisposal BuildComponent;
    
    public void Init()
    {
        prefabSlot.gameObject.SetActive(false);
        UIBCDisposalEditPanelScript.Init();
        UIBCDisposalEditPanelScript.SetNull();
    }

    public void ReInit(BuildComponentDisposal buildComponent)
    {
        BuildComponent = buildComponent;

        // A null component leaves the existing rows as they are, and Update then stops refreshing
        // them.
        if (BuildComponent == null)
        {
            return;
        }

        foreach (var u in uiSlots)
        {
            // Each row's link is cleared before the row is hidden, so UpdateSlot on a hidden row
            // returns at once.
            u.ReInit(null);
            u.gameObject.SetActive(false);
        }

        // Counts slots whose IsNull is false; with 4 slots of which 3 are filled, the title shows
        // "(3/4)".
        int slotCountNotNull = 0;
        for (int i = 0; i < BuildComponent.DisposalSlots.Count; i++)
        {
            var u = i < uiSlots.Count ? uiSlots[i] : UITools.CreateAndLinkPanelPrefab<UIBCDisposalSlotPanelScript>(prefabSlot, parentSlot, uiSlots);
            u.gameObject.SetActive(true);
            u.ReInit(BuildComponent.DisposalSlots[i]);

            if (!BuildComponent.DisposalSlots[i].IsNull())
            {
                slotCountNotNull++;
            }
        }

        textSlots.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_bc_menu_disposal_slots_title", new string[] { "(" + slotCountNotNull + "/" + BuildComponent.DisposalSlots.Count + ")" });
        if (buildComponent.IsActive)
        {
            // DecayMultiplier is shown as a whole percent with a plus sign, so 0.25 shows as
            // "+25%".
            textModifier.text = "+" + ((int)(((ItemBuildComponentDisposal)BuildComponent.ItemBuildComponent).PSIBuildComponentDisposal.DecayMultiplier * 100f)) + "%";
            textModifier.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            imageWarning.enabled = false;
        }
        else
        {
            // When the component is inactive, the modifier reads 0% in the invalid colour and the
            // warning icon is shown.
            textModifier.text =  "0%";
            textModifier.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
            imageWarning.enabled = true;
        }

        // Keeps the edit panel's values in step with this component without changing whether the
        // edit panel is visible.
        UIBCDisposalEditPanelScript.UpdateValues(BuildComponent);
    }

    private void Update()
    {
        if (BuildComponent == null)
        {
            return;
        }

        var c = imageWarning.color;
        // Alpha is 0.5 plus half of the shared timer's CurrentTime, so a CurrentTime of 1 gives
        // full opacity.
        c.a = 0.5f + UIBCMMainPanelScript.WARNINGTIMER.CurrentTime * 0.5f;
        imageWarning.color = c;

        foreach (var u in uiSlots)
        {
            // Refreshes every pooled row, hidden ones included; rows with no linked slot return
            // immediately.
            u.UpdateSlot();
        }
    }

    public void ButtonActionEdit()
    {
        UIBCDisposalEditPanelScript.ReInit(BuildComponent);
        AudioKeys.Play("aui_ui_click00");
    }

    public void SetNull()
    {

    }
}
