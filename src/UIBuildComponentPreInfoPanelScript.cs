/*
 * Shows the detail panel for one pending construction target, which is either a BuildComponentPre
 * or a TerrainJobReplaceBuildComponent. The two target fields are kept exclusive: each ReInit and
 * ReInitOpen overload that gets past its null check stores one target and clears the other, and
 * every button handler checks buildComponentPre first, then terrainJob. Init runs once to set the
 * localized titles and wire the priority callbacks. ReInit then fills the icon, title, required
 * item slots, progress, owner color and owner-only buttons. ReInitProgress can be called again on
 * its own to refresh the bar and the failure chance. The priority widget is always given 9 as its
 * second argument.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBuildComponentPreInfoPanelScript : MonoBehaviour
{
    [SerializeField]
    public UIShiftHider uiShiftHider;

    [SerializeField]
    private Image imageItem;
    [SerializeField]
    private Image imageItem2;

    [SerializeField]
    private Image imageFade;

    [SerializeField]
    private TextMeshProUGUI textTitle;
    [SerializeField]
    private TextMeshProUGUI textProgressTitle;
    [SerializeField]
    private TextMeshProUGUI textProgressValue;
    [SerializeField]
    private TextMeshProUGUI textCOFTitle;
    [SerializeField]
    private TextMeshProUGUI textCOFValue;
    [SerializeField]
    private TextMeshProUGUI textRequiredItemsTitle;

    [SerializeField]
    private Transform transformMovePanel;

    [SerializeField]
    private Image imageBar;
    [SerializeField]
    private UIPriorityButtonPanelScript uiPriorityButton;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonDelete;

    /// <summary>
    /// Current target when a pending build component is shown; null while a terrain job is shown.
    /// </summary>
    public BuildComponentPre buildComponentPre;
    /// <summary>
    /// Current target when a terrain replacement job is shown; the BuildComponentPre overloads
    /// clear it.
    /// </summary>
    public TerrainJobReplaceBuildComponent terrainJob;

    /// <summary>
    /// Slots for required items, filled in order; requirements beyond the slot count are not shown.
    /// </summary>
    [SerializeField]
    private List<UIItemSlotPanelScript> uiItemSlots = new List<UIItemSlotPanelScript>();

    /// <summary>
    /// Must run before the priority buttons are used, because it hands ButtonActionPriorityUp and
    /// ButtonActionPriorityDown to the priority widget as its callbacks.
    /// </summary>
    public void Init()
    {
        textProgressTitle.text = LanguageManager.GetEntry("ui_ingame_blueprintinfomenu_progress_title");
        textCOFTitle.text = LanguageManager.GetEntry("ui_ingame_blueprintinfomenu_cof_title");
        textRequiredItemsTitle.text = LanguageManager.GetEntry("ui_ingame_blueprintinfomenu_required_items_title");

        uiPriorityButton.Init(ButtonActionPriorityUp, ButtonActionPriorityDown);
    }

    /// <summary>
    /// A null argument returns before anything changes, so the previous target and its display stay
    /// in place.
    /// </summary>
    public void ReInit(BuildComponentPre buildComponentPre)
    {
        if (buildComponentPre == null)
        {
            return;
        }

        terrainJob = null;

        this.buildComponentPre = buildComponentPre;

        UITools.CreateItemImage(buildComponentPre.ItemBuildComponent, ref imageItem, ref imageItem2);
        textTitle.text = buildComponentPre.GetName();

        // Every slot is cleared first so that slots past the new requirement count do not keep
        // items from the previous target. With 3 requirements and 5 slots, slots 0 to 2 are filled
        // and slots 3 and 4 stay empty; with 7 requirements only the first 5 are shown.
        foreach (UIItemSlotPanelScript uiItemSlot in uiItemSlots)
        {
            uiItemSlot.SetNull();
        }

        for (int i = 0; i < buildComponentPre.BCIB.BCIBSlots.Count && i < uiItemSlots.Count; i++)
        {
            uiItemSlots[i].ReInitWithCount(buildComponentPre.BCIB.BCIBSlots[i].ItemUnitResource, buildComponentPre.BCIB.BCIBSlots[i].RequiredCount);
        }

        ReInitProgress(buildComponentPre);

        // The fade image takes the menu panel color from the owning player's material set.
        AIPlayerMaterialContainer materialController = AIPlayerManager.GetGeneralMaterials(buildComponentPre.NTIdentity.OwnerID);
        imageFade.color = materialController.MCs.ColorMenuNamePanels;

        // The priority and delete controls are only enabled when IsMainOwner holds for the
        // target's identity.
        uiPriorityButton.SetEnabled(buildComponentPre.NTIdentity.IsMainOwner());
        uiButtonDelete.SetEnabled(buildComponentPre.NTIdentity.IsMainOwner());

        // Needs the target fields set above, since it picks the priority source from them.
        SetPriorityActive();

        // While a build-move entry exists for this component, the move panel replaces the
        // chance-of-failure texts. ReInitProgress also shows the failure chance as 0 in that case.
        BuildMoveManager.BuildMoveInfo buildMoveInfo = BuildMoveManager.GetBuildMoveInfo(buildComponentPre);

        if(buildMoveInfo != null)
        {
            transformMovePanel.gameObject.SetActive(true);

            textCOFTitle.enabled = false;
            textCOFValue.enabled = false;
        }
        else
        {
            transformMovePanel.gameObject.SetActive(false);

            textCOFTitle.enabled = true;
            textCOFValue.enabled = true;
        }
    }


    public void ReInit(TerrainJobReplaceBuildComponent terrainJob)
    {
        if (terrainJob == null)
        {
            return;
        }

        // Mirrors the BuildComponentPre overload, but the title comes from the replacement item.
        // The move panel and the failure texts keep whatever visibility they already had.
        buildComponentPre = null;

        this.terrainJob = terrainJob;

        UITools.CreateItemImage(terrainJob.ItemBuildComponentReplace, ref imageItem, ref imageItem2);
        textTitle.text = terrainJob.ItemBuildComponentReplace.PSIItem.Title;

        foreach (UIItemSlotPanelScript uiItemSlot in uiItemSlots)
        {
            uiItemSlot.SetNull();
        }

        for (int i = 0; i < terrainJob.BCIB.BCIBSlots.Count && i < uiItemSlots.Count; i++)
        {
            uiItemSlots[i].ReInitWithCount(terrainJob.BCIB.BCIBSlots[i].ItemUnitResource, terrainJob.BCIB.BCIBSlots[i].RequiredCount);
        }

        ReInitProgress(terrainJob);

        AIPlayerMaterialContainer materialController = AIPlayerManager.GetGeneralMaterials(terrainJob.NTIdentity.OwnerID);
        imageFade.color = materialController.MCs.ColorMenuNamePanels;

        uiPriorityButton.SetEnabled(terrainJob.NTIdentity.IsMainOwner());
        uiButtonDelete.SetEnabled(terrainJob.NTIdentity.IsMainOwner());

        SetPriorityActive();
    }    

    /// <summary>
    /// Only stores the target and refreshes the priority widget, without touching the icon, slots
    /// or progress. A null argument still clears both target fields.
    /// </summary>
    public void ReInitOpen(BuildComponentPre buildComponentPre)
    {
        this.buildComponentPre = buildComponentPre;
        terrainJob = null;

        if (buildComponentPre != null)
        {
            uiPriorityButton.ReInit(buildComponentPre.BCMPriorityController.Priority, 9);
        }        
    }

    public void ReInitOpen(TerrainJobReplaceBuildComponent terrainJob)
    {
        buildComponentPre = null;
        this.terrainJob = terrainJob;

        if(terrainJob != null)
        {
            uiPriorityButton.ReInit(terrainJob.BCMPriorityController.Priority, 9);
        }        
    }

    /// <summary>
    /// Prefers buildComponentPre when both fields are set, and does nothing when neither is.
    /// </summary>
    private void SetPriorityActive()
    {
        if (buildComponentPre != null)
        {
            uiPriorityButton.ReInit(buildComponentPre.BCMPriorityController.Priority, 9);
        }
        else if (terrainJob != null)
        {
            uiPriorityButton.ReInit(terrainJob.BCMPriorityController.Priority, 9);
        }
    }

    /// <summary>
    /// Progress is read in the 0 to 1 range and drives both the fill and the label: 0.456 gives a
    /// fill of 0.456 and the text 45.6%.
    /// </summary>
    public void ReInitProgress(BuildComponentPre buildComponentPre)
    {
        if (buildComponentPre == null)
        {
            return;
        }

        float progress = buildComponentPre.NTProgressController.GetProgressValue01();
        imageBar.fillAmount = progress;
        textProgressValue.text = (100.0f * progress).ToString("0.0") + "%";


        // When an Npc holds the lock, the failure chance is recomputed from that Npc's
        // construction fail factor for this item and from the current progress. Otherwise the
        // stored CurrentFailChance is shown.
        object LockedObject = buildComponentPre.GetLockedObject();

        if(LockedObject != null && LockedObject is Npc)
        {
            Npc lockNpc = (Npc)LockedObject;
            float failFactor = NpcAttributeManager.GetNpcConstructionFailFactor(lockNpc, buildComponentPre.ItemBuildComponent.PSIBuildFailInfo);

            float fail = buildComponentPre.NTProgressFailController.GetFailValueMapped(buildComponentPre.NTProgressController, failFactor);

            // A component with a build-move entry shows 0.0% here, whatever the mapped value was.
            if(BuildMoveManager.GetBuildMoveInfo(buildComponentPre) != null)
            {
                fail = 0;
            }

            textCOFValue.text = (fail * 100.0f).ToString("0.0") + "%";
        }
        else
        {
            textCOFValue.text = (buildComponentPre.NTProgressFailController.CurrentFailChance * 100.0f).ToString("0.0") + "%";
        }        
    }

    /// <summary>
    /// Same display as the BuildComponentPre overload, but the lock is read through GetLockObject
    /// and there is no build-move override.
    /// </summary>
    public void ReInitProgress(TerrainJobReplaceBuildComponent terrainJob)
    {
        if (terrainJob == null)
        {
            return;
        }

        float progress = terrainJob.NTProgressController.GetProgressValue01();
        imageBar.fillAmount = progress;
        textProgressValue.text = (100.0f * progress).ToString("0.0") + "%";


        object LockedObject = terrainJob.GetLockObject();

        if (LockedObject != null && LockedObject is Npc)
        {
            Npc lockNpc = (Npc)LockedObject;
            float failFactor = NpcAttributeManager.GetNpcConstructionFailFactor(lockNpc, terrainJob.ItemBuildComponentReplace.PSIBuildFailInfo);

            float fail = terrainJob.NTProgressFailController.GetFailValueMapped(terrainJob.NTProgressController, failFactor);

            textCOFValue.text = (fail * 100.0f).ToString("0.0") + "%";
        }
        else
        {
            textCOFValue.text = (terrainJob.NTProgressFailController.CurrentFailChance * 100.0f).ToString("0.0") + "%";
        }
    }


    /// <summary>
    /// Leaves the panel by clearing the current mode rather than by hiding this panel directly.
    /// </summary>
    public void ButtonActionClose()
    {
        MainManager.ModeChangeManager.SetModeNull();

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Opens the shared item info panel for the target's item. When no target is set, nothing
    /// happens and no sound plays.
    /// </summary>
    public void ButtonActionInfo()
    {
        if(buildComponentPre != null)
        {
            MainManager.UIManager.UIItemInfoPanelScript.ReInit(buildComponentPre.ItemBuildComponent, UIManager.POSITION_BUILDCOMPONENTPREMENU_NORMAL, 269.0f);
            AudioKeys.Play("aui_ui_click00");
        }
        else if(terrainJob != null)
        {
            MainManager.UIManager.UIItemInfoPanelScript.ReInit(terrainJob.ItemBuildComponentReplace, UIManager.POSITION_BUILDCOMPONENTPREMENU_NORMAL, 269.0f);
            AudioKeys.Play("aui_ui_click00");
        }
        
    }

    /// <summary>
    /// Changes the priority by one step, then reads Priority back instead of adding locally. The
    /// widget therefore shows whatever value the controller holds after the change.
    /// </summary>
    public void ButtonActionPriorityUp()
    {
        if (buildComponentPre != null)
        {
            buildComponentPre.BCMPriorityController.ChangePriority(1);
            uiPriorityButton.ReInit(buildComponentPre.BCMPriorityController.Priority, 9);
            AudioKeys.Play("aui_ui_click00");
        }
        else if (terrainJob != null)
        {
            terrainJob.BCMPriorityController.ChangePriority(1);
            uiPriorityButton.ReInit(terrainJob.BCMPriorityController.Priority, 9);
            AudioKeys.Play("aui_ui_click00");
        }
    }

    /// <summary>
    /// Same as ButtonActionPriorityUp, but with a step of -1 and a deeper click sound.
    /// </summary>
    public void ButtonActionPriorityDown()
    {
        if (buildComponentPre != null)
        {
            buildComponentPre.BCMPriorityController.ChangePriority(-1);
            uiPriorityButton.ReInit(buildComponentPre.BCMPriorityController.Priority, 9);
            AudioKeys.Play("aui_ui_click00_deep");
        }
        else if (terrainJob != null)
        {
            terrainJob.BCMPriorityController.ChangePriority(-1);
            uiPriorityButton.ReInit(terrainJob.BCMPriorityController.Priority, 9);
            AudioKeys.Play("aui_ui_click00_deep");
        }
    }

    /// <summary>
    /// Hands the single current target to the main player's destroy info. Without a main player
    /// nothing happens.
    /// </summary>
    public void ButtonActionDelete()
    {
        if (MainManager.MainPlayer == null)
        {
            return;
        }

        if (buildComponentPre != null)
        {
            MainManager.MainPlayer.PlayerBuildController.DestroyBuildComponentsInfoTotal.ExecuteOnOneBuildComponentPre(buildComponentPre);
            AudioKeys.Play("aui_ui_click00");
        }
        else if (terrainJob != null)
        {
            MainManager.MainPlayer.PlayerBuildController.DestroyBuildComponentsInfoTotal.ExecuteOnOneTerrainJobReplace(terrainJob);
            AudioKeys.Play("aui_ui_click00");
        }        
    }

    /// <summary>
    /// Visibility goes through the shift hider rather than the GameObject's active state.
    /// </summary>
    public void SetActive(bool isActive)
    {
        uiShiftHider.SetActive(isActive);
    }
}
