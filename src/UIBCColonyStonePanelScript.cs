/*
 * Shows the build-menu panel of a colony stone or demo monument. ReInit binds a
 * BuildComponentColonyStone and refreshes the colony name and the colonist-count warning through
 * UpdateStuff. It then shows one slot widget per item slot, reusing pooled widgets and creating
 * more from prefabSlot, and picks one of two root objects by Type. Update runs every frame to
 * recheck the demo-event button and pulse its highlight. Confirming the name field clamps its
 * length and sends the name through AIPlayerManager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Collections.Generic;

public class UIBCColonyStonePanelScript : MonoBehaviour
{
    [SerializeField]
    private GameObject goColonyStone;
    [SerializeField]
    private GameObject goDemoMonument;

    [SerializeField]
    private UIInputField inputFieldColonyName;
    [SerializeField]
    private TextMeshProUGUI textInfo;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonStartDemoEvent;

    [SerializeField]
    private Image imageButtonMainHL;

    [SerializeField]
    List<UIItemSlotPanelScript> uiSlots = new List<UIItemSlotPanelScript>();
    [SerializeField]
    private GameObject prefabSlot;
    [SerializeField]
    private Transform parentSlot;

    BuildComponentColonyStone BuildComponentColonyStone;


    /// <summary>
    /// Hides the template, so only clones made from it appear as slots.
    /// </summary>
    public void Init()
    {
        prefabSlot.gameObject.SetActive(false);
    }

    public void ReInit(BuildComponentColonyStone buildComponent)
    {
        this.BuildComponentColonyStone = buildComponent;
        if (this.BuildComponentColonyStone == null)
            return;

        UpdateStuff();

        // All pooled widgets are hidden first, then the first N are shown again. For example, with
        // 5 pooled widgets and 3 slots, 2 stay hidden; with 2 pooled widgets and 3 slots, one is
        // created and added to uiSlots.
        foreach (var uiSlot in uiSlots)
            uiSlot.gameObject.SetActive(false);
        for (int i = 0; i < this.BuildComponentColonyStone.BCI.BCItemSlots.Count; i++)
        {
            UIItemSlotPanelScript uiSlot = i < uiSlots.Count ? uiSlots[i] : UITools.CreateAndLinkPanelPrefab<UIItemSlotPanelScript>(prefabSlot, parentSlot, uiSlots);
            uiSlot.gameObject.SetActive(true);
            uiSlot.ReInit(this.BuildComponentColonyStone.BCI.BCItemSlots[i].ItemUnit);
        }

        // UpdateStuff ran earlier, so its colonist-count lock (shown by textInfo) is kept here.
        inputFieldColonyName.SetEnabled(buildComponent.NTIdentity.IsMainOwner() && !textInfo.enabled);

        UpdateDemoButton();

        // A Type matching neither case leaves both root objects as they were.
        if (BuildComponentColonyStone.Type == BuildComponentColonyStone.TYPE.COLONY_STONE)
        {
            goColonyStone.gameObject.SetActive(true);
            goDemoMonument.gameObject.SetActive(false);
        }
        else if (BuildComponentColonyStone.Type == BuildComponentColonyStone.TYPE.DEMOMONUMENT)
        {
            goColonyStone.gameObject.SetActive(false);
            goDemoMonument.gameObject.SetActive(true);
        }
    }

    private void UpdateDemoButton() //beware , called per frame
    {
        if (BuildComponentColonyStone == null)
            return;

        // Enabled only for the main owner, while a demo event may be opened and no end event is
        // open for the stone's owner.
        uiSelectButtonStartDemoEvent.SetEnabled(BuildComponentColonyStone.NTIdentity.IsMainOwner() && AIEndEventManager.IsOpenDemoEventAllowed(BuildComponentColonyStone.NTIdentity.OwnerID) && !AIEndEventManager.IsEndEventOpen(BuildComponentColonyStone.NTIdentity.OwnerID) );
        imageButtonMainHL.enabled = uiSelectButtonStartDemoEvent.IsEnabled;
    }

    public void UpdateStuff()
    {
        if (BuildComponentColonyStone == null)
            return;

        // Without an AIPlayer for the owner, the name field shows a fixed message and the warning
        // state is left as it was.
        AIPlayer ai = AIPlayerManager.GetAIPlayer(BuildComponentColonyStone.NTIdentity.OwnerID);

        if (ai == null)
        {
            inputFieldColonyName.InputField.text = "No player found";
        }
        else
        {
            int mincoloinst = (BuildComponentColonyStone.ItemBuildComponent as ItemBuildComponentColonyStone).PSIBuildComponentColonyStone.MinColonistRequired;
            List<Npc> colonists = NpcManager.GetAllAliveNpcsOfOwner(ai.OwnerID);

            // The warning applies only to the main owner's colony. For example, with 3 colonists
            // required and 2 alive, the message shows "3" and the name field is locked.
            if (colonists.Count < mincoloinst && ai.OwnerID == NTSettings.MAIN_OWNER_ID)
            {
                textInfo.enabled = true;
                textInfo.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_bc_menu_foundationstone_msg_invalid_count", new string[] { mincoloinst.ToString() });
                inputFieldColonyName.SetEnabled(false);
            }
            else
            {
                textInfo.enabled = false;
                inputFieldColonyName.SetEnabled(true);
            }

            inputFieldColonyName.InputField.text = ai.AIPlayerSettings.ColonyName;
        }
    }

    public void InputFieldCharAction0()
    {
        // Cuts the typed name down to Settings.MAXCHARLIMIT_COLONYNAME characters.
        inputFieldColonyName.InputField.text = Settings.CLAMP_CHARS(inputFieldColonyName.InputField.text, Settings.MAXCHARLIMIT_COLONYNAME);
    }
    public void InputFieldAction0()
    {
        // Does nothing unless a stone is bound and its build menu is enabled. The name is clamped
        // before it is sent.
        if (this.BuildComponentColonyStone == null || !this.BuildComponentColonyStone.NTIdentity.IsBuildMenuEnabled())
            return;

        InputFieldCharAction0();
        AIPlayerManager.ChangeColonyNameClient(BuildComponentColonyStone, inputFieldColonyName.InputField.text);
    }
    public bool IsFocused() { return inputFieldColonyName.InputField.isFocused; }

    private void Update()
    {
        UpdateDemoButton();

        Color col = imageButtonMainHL.color;
        // The alpha follows the tutorial panel's shared timer: a CurrentTime of 0 gives 0.55 and 1
        // gives 1.0.
        col.a = 0.55f + 0.45f * MainManager.UIManager.UITutorialPanelScript.syncTimerHighLightNext.CurrentTime;
        imageButtonMainHL.color = col;
    }

    public void ButtonActionStartDemoEvent()
    {
       

        // Always opens the demo event for NTSettings.MAIN_OWNER_ID, not for the stone's owner.
        AIEndEventManager.TryOpenDemoEvent(NTSettings.MAIN_OWNER_ID);
    }
}
