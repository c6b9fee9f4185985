/*
 * Shows an info panel for one selected terrain object (a plant, a rock or a tree) with its title,
 * icon, progress bar, time left, expected item gains and health. Each ReInit overload stores its
 * target in its own field and clears the other two, so at most one of terrainPlant, terrainRock
 * and terrainTree is non-null at a time. ReInitHealth and ButtonActionInfo read these fields to
 * decide what to show. While the shift hider is active, Update calls all three ReInitProgress
 * overloads every frame, and only the overload with a non-null target writes anything.
 * TryReInitPlant lets other code redraw the panel when the plant it currently shows changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using System;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using TMPro;

public class UIPlantInfoPanelScript : MonoBehaviour
{
    /// <summary>
    /// Its IS_ACTIVE flag gates both the per-frame refresh in Update and the outside refresh in
    /// TryReInitPlant. SetActive is the method that toggles it.
    /// </summary>
    [SerializeField] public UIShiftHider uiShiftHider; 
    [SerializeField] private TMPro.TextMeshProUGUI textTitle;
    [SerializeField] private TMPro.TextMeshProUGUI textProgressTitle;
    [SerializeField] private TMPro.TextMeshProUGUI textProgressValue;
    [SerializeField] private TMPro.TextMeshProUGUI textTimeTitle;
    [SerializeField] private TMPro.TextMeshProUGUI textTimeValue;
    [SerializeField] private TMPro.TextMeshProUGUI textGainTitle;
    /// <summary>
    /// Gain slots. ReInitProgress fills only the first min(spawn list count, slot count) entries.
    /// Every ReInit first clears all slots, so slots beyond that range stay empty.
    /// </summary>
    [SerializeField] private List<UIItemSlotPanelScript> uiItemSlots = new List<UIItemSlotPanelScript>(); 
    [SerializeField] private Image imageItem; 
    /// <summary>
    /// Bar tint for normal growth. colorRot is used instead while a plant or tree is burned, which
    /// is also when the bar counts down.
    /// </summary>
    [SerializeField] private Color colorNormal;
    [SerializeField] private Color colorRot;
    [SerializeField] private Image imageFade;
    [SerializeField] private Image imageBar; 
    [SerializeField] private Image imageFerilized;
    [SerializeField] private UIMainSelectButtonPanelScript uiSelectButtonInfo; 
    [SerializeField] private CanvasGroup canvasGroupHealthPanel;  
    [SerializeField] private Image imageHealthBack;
    [SerializeField] private Image imageHealth;
    [SerializeField] private TMPro.TextMeshProUGUI textHealth;

    /// <summary>
    /// Only the field set by the most recent non-null ReInit is non-null; the other two are
    /// cleared.
    /// </summary>
    private TerrainPlant terrainPlant;
    private TerrainRock terrainRock;
    private TerrainTree terrainTree;



    public void Init()
    {

    }


    
    /// <summary>
    /// A null tree is ignored, and the panel keeps its previous target.
    /// </summary>
    public void ReInit(TerrainTree terrainTree)
    {
        if(terrainTree == null)
        {
            return;
        }
        this.terrainRock = null;
        this.terrainPlant = null;
        this.terrainTree = terrainTree;

        UITools.CreateItemImage(terrainTree.ItemTerrainTree, ref this.imageItem);
        this.textTitle.text = terrainTree.ItemTerrainTree.PSIItem.Title;
        // FALLEN blanks all three titles. FALLEN_BURNED and NORMAL_BURNED both show the rot title
        // for time while IsBurned() is true and the normal time title otherwise. Any other type
        // gets the normal titles.
        if(terrainTree.Type == TerrainTree.TREE_TYPE.FALLEN)
        {
            this.textProgressTitle.text = string.Empty;   
            this.textGainTitle.text = string.Empty;
            this.textTimeTitle.text = string.Empty;    
        }
        else
        {
            if(terrainTree.Type == TerrainTree.TREE_TYPE.FALLEN_BURNED)
            {
                this.textTimeTitle.text = terrainTree.IsBurned() ? LanguageManager.GetEntry("ui_ingame_plantinfomenu_rot_title") : LanguageManager.GetEntry("ui_ingame_plantinfomenu_time_title");
                this.textGainTitle.text = LanguageManager.GetEntry("ui_ingame_rockinfomenu_gain_title");    
                this.textProgressTitle.text = LanguageManager.GetEntry("ui_ingame_plantinfomenu_progress_title");  
            }  
            else
            {
                if(terrainTree.Type == TerrainTree.TREE_TYPE.NORMAL_BURNED)
                {
                    this.textTimeTitle.text = terrainTree.IsBurned() ? LanguageManager.GetEntry("ui_ingame_plantinfomenu_rot_title") : LanguageManager.GetEntry("ui_ingame_plantinfomenu_time_title");
                    this.textGainTitle.text = LanguageManager.GetEntry("ui_ingame_rockinfomenu_gain_title");    
                    this.textProgressTitle.text = LanguageManager.GetEntry("ui_ingame_plantinfomenu_progress_title");   
                }
                else
                {
                    this.textProgressTitle.text = LanguageManager.GetEntry("ui_ingame_plantinfomenu_progress_title");   
                    this.textGainTitle.text = LanguageManager.GetEntry("ui_ingame_rockinfomenu_gain_title");    
                    this.textTimeTitle.text = LanguageManager.GetEntry("ui_ingame_plantinfomenu_time_title");      
                }
            }
        }
 
        this.uiSelectButtonInfo.SetEnabled(true);
      
        // Clearing every slot first keeps items from the previous target out of slots that this
        // tree's spawn list does not reach.
        foreach(UIItemSlotPanelScript uiItemSlot in this.uiItemSlots)
        {
            uiItemSlot.SetNull();
        }

        // Fills the bar, time and gains at once, without waiting for the next Update.
        this.ReInitProgress(terrainTree);
        
        // The fade strip takes the menu panel color of the tree owner's general materials.
        this.imageFade.color = AIPlayerManager.GetGeneralMaterials(terrainTree.NTIdentity.OwnerID).MCs.ColorMenuNamePanels; 
        // Called after the target fields are set, because it reads terrainPlant. For a tree, that
        // field is null, so the health panel is hidden.
        this.ReInitHealth();
    }
    
    public void ReInit(TerrainRock terrainRock)
    {
        if(terrainRock == null)
        {
            return;
        }
    
        this.terrainPlant = null;
        this.terrainRock = terrainRock;
        this.terrainTree = null;

        UITools.CreateItemImage(terrainRock.ItemTerrainRock, ref this.imageItem);
        this.textTitle.text = terrainRock.ItemTerrainRock.PSIItem.Title;
        // A burned rock overrides the title and sprite that CreateItemImage just set with its
        // burned variants.
        if(terrainRock.IsBurned())
        {
            this.textTitle.text = terrainRock.ItemTerrainRock.PSITerrainRock.TitleBurned;
            this.imageItem.sprite = terrainRock.ItemTerrainRock.PSITerrainRock.SpriteBurned;
        }

        this.textProgressTitle.text = LanguageManager.GetEntry("ui_ingame_rockinfomenu_progress_title");   
        this.textGainTitle.text = LanguageManager.GetEntry("ui_ingame_rockinfomenu_gain_title");    
        // Rocks have no expiry timer, and ReInitProgress(TerrainRock) never writes the time texts,
        // so they are blanked here once.
        this.textTimeTitle.text = string.Empty;
        this.textTimeValue.text = string.Empty;
        
        foreach(UIItemSlotPanelScript uiItemSlot in this.uiItemSlots)
        {
            uiItemSlot.SetNull();
        }
        
        this.ReInitProgress(terrainRock);

        this.imageFade.color = AIPlayerManager.GetGeneralMaterials(terrainRock.NTIdentity.OwnerID).MCs.ColorMenuNamePanels; 
        this.ReInitHealth();
    }

    /// <summary>
    /// The health panel is visible only for a plant below max health. Otherwise alpha is 0 and
    /// raycastTarget is false, so the invisible back image does not catch clicks.
    /// </summary>
    private void ReInitHealth()
    {
        if(this.terrainPlant != null)
        {
            this.canvasGroupHealthPanel.alpha = this.terrainPlant.TerrainPlantStatusController.IsMaxHealth() ? 0 : 1; 
            this.imageHealth.fillAmount = this.terrainPlant.TerrainPlantStatusController.GetHealthValue01();
            // Health is truncated to an int for display, so 37.9 shows as "37".
            this.textHealth.text = ((int)(this.terrainPlant.TerrainPlantStatusController.CurrentHealth)).ToString();
            this.imageHealthBack.raycastTarget = !this.terrainPlant.TerrainPlantStatusController.IsMaxHealth();
        }
        else
        {
            this.canvasGroupHealthPanel.alpha = 0;
            this.imageHealthBack.raycastTarget = false;
        }
    }

    
    public void ReInit(TerrainPlant terrainPlant)
    {
        if(terrainPlant == null)
        {
            return;
        }
    
        this.terrainRock = null;
        this.terrainPlant = terrainPlant;
        this.terrainTree = null;

        UITools.CreateItemImage(terrainPlant.ItemTerrainPlant, ref this.imageItem);
        this.textTitle.text = terrainPlant.ItemTerrainPlant.PSIItem.Title;

        // Unlike trees and rocks, the burned state here comes from the item's
        // PSITerrainPlant.IsBurned and not from an instance method.
        this.textTimeTitle.text = terrainPlant.ItemTerrainPlant.PSITerrainPlant.IsBurned ? LanguageManager.GetEntry("ui_ingame_plantinfomenu_rot_title") : LanguageManager.GetEntry("ui_ingame_plantinfomenu_time_title");
        this.textProgressTitle.text = LanguageManager.GetEntry("ui_ingame_plantinfomenu_progress_title");   
        this.textGainTitle.text = LanguageManager.GetEntry("ui_ingame_plantinfomenu_harvest_title");
        this.uiSelectButtonInfo.SetEnabled(true);

        
        foreach(UIItemSlotPanelScript uiItemSlot in this.uiItemSlots)
        {
            uiItemSlot.SetNull();
        }
        
        this.ReInitProgress(terrainPlant);
        
        // A plant in a zone slot takes its owner color from the zone. A loose plant uses its own
        // identity.
        if(terrainPlant.TerrainZonePlantSlot != null)
        {
            this.imageFade.color = AIPlayerManager.GetGeneralMaterials(terrainPlant.TerrainZonePlantSlot.TerrainZonePlants.NTIdentity.OwnerID).MCs.ColorMenuNamePanels; 
        }
        else
        {
            this.imageFade.color = AIPlayerManager.GetGeneralMaterials(terrainPlant.NTIdentity.OwnerID).MCs.ColorMenuNamePanels; 
        }
        this.ReInitHealth();
    }

    /// <summary>
    /// Reaches the single panel instance through MainManager. It redraws only when the panel is
    /// active and shows this same plant instance, so updates to other plants do not switch the
    /// panel's target.
    /// </summary>
    public static void TryReInitPlant(TerrainPlant terrainPlant)
    {
 
        if(MainManager.UIManager.UIMainActionMenusPanelScript.UIPlantInfoPanelScript.uiShiftHider.IS_ACTIVE && MainManager.UIManager.UIMainActionMenusPanelScript.UIPlantInfoPanelScript.terrainPlant == terrainPlant)
        {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIPlantInfoPanelScript.ReInit(terrainPlant);
        }
    }

    
    /// <summary>
    /// Two of the three calls return at once on their null argument.
    /// </summary>
    private void Update()
    {
        if(this.uiShiftHider.IS_ACTIVE)
        {
            this.ReInitProgress(this.terrainPlant);
            this.ReInitProgress(this.terrainRock);
            this.ReInitProgress(this.terrainTree);
        }
    }




    /// <summary>
    /// value01 comes from the expiry timer. When burned, the bar fills 1 - value01 in colorRot,
    /// while the percentage still shows value01. For example, a burned tree at 0.25 gives a bar of
    /// 0.75 and text "25.0%".
    /// </summary>
    public void ReInitProgress(TerrainTree terrainTree)
    {
        if(terrainTree == null)
        {
            return;
        }
        float value01 = terrainTree.NTTimerExpire.GetValue01();
        this.imageBar.color = terrainTree.IsBurned() ? this.colorRot : this.colorNormal;
        this.imageBar.fillAmount = terrainTree.IsBurned() ? (1 - value01) : value01;
        this.textProgressValue.text = (100f * value01).ToString("0.0") + "%";
        this.imageFerilized.enabled = false; 

        float timeLeft = terrainTree.NTTimerExpire.GetTimeLeftFloat();
        // A time left of exactly 0 shows the finished message. Any other value is formatted by
        // NTTimeManager.
        this.textTimeValue.text = timeLeft == 0 ? LanguageManager.GetEntry("ui_ingame_plantinfomenu_time_finished_msg") : NTTimeManager.ConvertToCoolMappedValue(timeLeft);

        // FALLEN trees blank the progress and time values after they are computed, but the bar and
        // gain slots are still updated.
        if(terrainTree.Type == TerrainTree.TREE_TYPE.FALLEN)
        {
            this.textProgressValue.text = string.Empty;
            this.textTimeValue.text = string.Empty;
        }

        // Tree gains show the full Count of the current grow stage, not scaled by progress as they
        // are for plants.
        for(int i = 0; i < terrainTree.GetPSITerrainTreeObjectObjectGrowStage().ItemUnitsSpawn.Count && i < this.uiItemSlots.Count; i++)
        {
            float count = (float)terrainTree.GetPSITerrainTreeObjectObjectGrowStage().ItemUnitsSpawn[i].Count;
            this.uiItemSlots[i].ReInitWithFloat(ItemDataBase.GetItemByID(terrainTree.GetPSITerrainTreeObjectObjectGrowStage().ItemUnitsSpawn[i].IDItem), count);
        }
    }


    public void ReInitProgress(TerrainPlant terrainPlant)
    {
        if(terrainPlant == null)
        {
            return;
        }
        float value01 = terrainPlant.NTTimerExpire.GetValue01();
        this.imageBar.color = terrainPlant.ItemTerrainPlant.PSITerrainPlant.IsBurned ? this.colorRot : this.colorNormal;
        this.imageBar.fillAmount = terrainPlant.ItemTerrainPlant.PSITerrainPlant.IsBurned ? (1 - value01) : value01;
        this.textProgressValue.text = (100f * value01).ToString("0.0") + "%";
        // The fertilized icon shows only while the fertilizer timer is running and the plant is
        // not burned.
        this.imageFerilized.enabled = !terrainPlant.NTTimerExpireFertilized.IsFinished() && !terrainPlant.ItemTerrainPlant.PSITerrainPlant.IsBurned;

        float timeLeft = terrainPlant.NTTimerExpire.GetTimeLeftFloat();
        this.textTimeValue.text = timeLeft == 0 ? LanguageManager.GetEntry("ui_ingame_plantinfomenu_time_finished_msg") : NTTimeManager.ConvertToCoolMappedValue(timeLeft);


        for(int i = 0; i < terrainPlant.ItemTerrainPlant.PSITerrainPlant.ItemUnitsSpawn.Count && i < this.uiItemSlots.Count; i++)
        {
            // The expected harvest is scaled by growth progress. At value01 0.5 with Count 6, the
            // slot shows 3.0.
            float count = terrainPlant.NTTimerExpire.GetValue01() * ((float)terrainPlant.ItemTerrainPlant.PSITerrainPlant.ItemUnitsSpawn[i].Count);
            this.uiItemSlots[i].ReInitWithFloat(ItemDataBase.GetItemByID(terrainPlant.ItemTerrainPlant.PSITerrainPlant.ItemUnitsSpawn[i].IDItem), count);
        }
    }

    /// <summary>
    /// Rock progress comes from NTProgressController. The bar always uses colorNormal and shows the
    /// remaining part (1 - progress), while the text shows progress done. At 0.4, the bar is 0.6
    /// and the text is "40.0%". Gains are whole counts passed through ReInit.
    /// </summary>
    public void ReInitProgress(TerrainRock terrainRock)
    {
        if(terrainRock == null)
        {
            return;
        }
        float value01 = terrainRock.NTProgressController.GetProgressValue01();
        this.imageBar.color = colorNormal;
        this.imageBar.fillAmount = 1 - terrainRock.NTProgressController.GetProgressValue01();
        this.textProgressValue.text = (100f * terrainRock.NTProgressController.GetProgressValue01()).ToString("0.0") + "%";
        this.imageFerilized.enabled = false; 

        for(int i = 0; i < terrainRock.ItemTerrainRock.PSITerrainRock.ItemUnitsSpawn.Count && i < this.uiItemSlots.Count; i++)
        {
            int count = terrainRock.ItemTerrainRock.PSITerrainRock.ItemUnitsSpawn[i].Count;
            this.uiItemSlots[i].ReInit(ItemDataBase.GetItemByID(terrainRock.ItemTerrainRock.PSITerrainRock.ItemUnitsSpawn[i].IDItem), count);
        }
    }
    
    /// <summary>
    /// Closes the panel by clearing the current mode through ModeChangeManager, then plays the
    /// click sound.
    /// </summary>
    public void ButtonActionClose()
    {
        MainManager.ModeChangeManager.SetModeNull();
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Checks plant, then tree, then rock, and opens the item info panel for the first one set.
    /// Only the rock branch also sets ReferencedObject on that panel. If all three are null,
    /// nothing happens.
    /// </summary>
    public void ButtonActionInfo()
    {
        if(this.terrainPlant != null)
        {
            MainManager.UIManager.UIItemInfoPanelScript.ReInit(terrainPlant.ItemTerrainPlant, UIManager.POSITION_PLANTINFOMENU_NORMAL, 269f);
            AudioKeys.Play("aui_ui_click00");
        }
        else if(this.terrainTree != null)
        {
            MainManager.UIManager.UIItemInfoPanelScript.ReInit(terrainTree.ItemTerrainTree, UIManager.POSITION_PLANTINFOMENU_NORMAL, 269f);
            AudioKeys.Play("aui_ui_click00");
        }
        else if(this.terrainRock != null)
        {
            MainManager.UIManager.UIItemInfoPanelScript.ReferencedObject = this.terrainRock;
            MainManager.UIManager.UIItemInfoPanelScript.ReInit(terrainRock.ItemTerrainRock, UIManager.POSITION_PLANTINFOMENU_NORMAL, 269f);
            AudioKeys.Play("aui_ui_click00"); 
        }
    }
    
    /// <summary>
    /// Forwards to the shift hider, which in turn controls whether Update refreshes progress.
    /// </summary>
    public void SetActive(bool isActive)
    {
        this.uiShiftHider.SetActive(isActive);
    }
}
