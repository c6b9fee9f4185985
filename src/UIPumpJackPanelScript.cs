/*
 * Shows the selected pump jack's extraction state. It has a fuel and resource item icon, a stored
 * count, a progress bar with time left, the remaining amount in the terrain source, and a slider
 * for the count at which output is picked up. ReInit sets the slider, the icons and the info/empty
 * panels, colours the bar and then calls Update. Update also runs every frame to refresh the
 * count, progress and source texts. SliderActionPickUp is the slider's change handler; it shares
 * the static Settings.IS_INVOKE_SLIDER_ACTION flag with ReInit so that values written by code are
 * not sent back as player input.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIPumpJackPanelScript : MonoBehaviour
{
    [SerializeField]
    Image imageItemFuel;
    [SerializeField]
    TextMeshProUGUI textCount;

    [SerializeField]
    Image imageProgress;
    [SerializeField]
    TextMeshProUGUI textProgress;
    [SerializeField]
    TextMeshProUGUI textNext;

    [SerializeField]
    UISlider UISliderPickUp;
    [SerializeField]
    TextMeshProUGUI textPickUp;

    [SerializeField]
    Image imageMineralResourceFrom;
    [SerializeField]
    Image imageMineralResourceTo;
    [SerializeField]
    TextMeshProUGUI textMineralResourceCount;

    [SerializeField]
    GameObject goInfo;
    [SerializeField]
    GameObject goEmpty;

    //
    // methods
    //
    public void ReInit()
    {
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPumpJack == null)
        {
            return;
        }
        // The selection is read again here so later code works on a local reference.
        BuildComponentPumpJack buildComponentPumpJack = MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPumpJack;

        if (buildComponentPumpJack == null)
        {
            return;
        }

        // setting infos off
        goInfo.SetActive(false);
        // Both panels start hidden so that only one of them is shown below, depending on the
        // resource and whether the source is empty.
        goEmpty.SetActive(false);

        // when mineral resource is null
        if (buildComponentPumpJack.DeepDrillingController.ItemMineralResource == null)
        {
            // actionSlider
            Settings.IS_INVOKE_SLIDER_ACTION = false;
            // https://fogbugz.unity3d.com/default.asp?946663_mq05vl4v8vkb6qas
            // first set value then maxvalue
            UISliderPickUp.Slider.maxValue = 1;
            UISliderPickUp.Slider.value = 0;
            Settings.IS_INVOKE_SLIDER_ACTION = true;
            textPickUp.text = string.Empty;
            imageItemFuel.enabled = false;
            imageMineralResourceFrom.enabled = false;
            imageMineralResourceTo.enabled = false;
            goEmpty.SetActive(true);
        }
        // when mineral not null
        else
        {
            // actionSlider
            Settings.IS_INVOKE_SLIDER_ACTION = false;
            // https://fogbugz.unity3d.com/default.asp?946663_mq05vl4v8vkb6qas
            // first set value then maxvalue
            UISliderPickUp.Slider.maxValue = buildComponentPumpJack.DeepDrillingController.ItemMineralResource.ItemCountGet;
            UISliderPickUp.Slider.value = buildComponentPumpJack.DeepDrillingController.WhenToPickUpCount;
            Settings.IS_INVOKE_SLIDER_ACTION = true;
            textPickUp.text = buildComponentPumpJack.DeepDrillingController.WhenToPickUpCount.ToString();
            imageItemFuel.enabled = true;
            // Both the fuel icon and the target resource icon take their sprite from the item in
            // slot 0, so that slot must hold an item whenever a mineral resource is set.
            imageItemFuel.sprite = buildComponentPumpJack.BCI.BCItemSlots[0].ItemUnit.Item.PSIItem.ItemSprite;
            imageMineralResourceTo.enabled = true;
            imageMineralResourceTo.sprite = buildComponentPumpJack.BCI.BCItemSlots[0].ItemUnit.Item.PSIItem.ItemSprite;
            imageMineralResourceFrom.enabled = true;
            imageMineralResourceFrom.sprite = buildComponentPumpJack.DeepDrillingController.ItemMineralResource.Sprite;
           if (buildComponentPumpJack.DeepDrillingController.IsEmpty)
            {
                goEmpty.SetActive(true);
            }
            else
            {
                goInfo.SetActive(true);
            }
        }

        // slider enabled
        UISliderPickUp.SetEnabled(buildComponentPumpJack.NTIdentity.IsMainOwner() && !buildComponentPumpJack.DeepDrillingController.IsEmpty);

        // set colors
        SetColors(buildComponentPumpJack);

        Update();
    }

    /// <summary>
    /// Takes the pump jack through its BuildComponentDeepDrilling type and picks the bar colour. A
    /// non-owner gets the off colour first. An owner gets red when power is invalid or the effect
    /// state is not functional, and the on colour otherwise.
    /// </summary>
    private void SetColors(BuildComponentDeepDrilling buildComponent)
    {
        // always
        if (!buildComponent.NTIdentity.IsMainOwner())
        {
            imageProgress.color = MainManager.Constants.COLOR_SCIENCE_OFF;
        }
        // on and off
        else if (!buildComponent.BCM.IsPowerValid() || !buildComponent.BCM.BCMEffectTypeController.CheckIsFunctional())
        {
            imageProgress.color = MainManager.Constants.COLOR_SCIENCE_RED;
        }
        else
        {
            imageProgress.color = MainManager.Constants.COLOR_SCIENCE_ON;
        }
    }

    public void Update()
    {
        if (MainManager.MainPlayer == null || MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPumpJack == null)
        {
            return;
        }
        BuildComponentPumpJack buildComponentPumpJack = MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPumpJack;

        if (buildComponentPumpJack == null)
        {
            return;
        }

        // info
        if (buildComponentPumpJack.DeepDrillingController.ItemMineralResource == null)
        {
            textCount.text = "-";
            textNext.text = "-";
            imageProgress.fillAmount = 0f;
            textProgress.text = "-";
            textMineralResourceCount.text = "-";
        }
        else
        {
            // The stored count is shown against the resource item's count; for example 3 in the
            // slot and 20 as ItemCountGet gives "3/20".
            textCount.text = buildComponentPumpJack.BCI.BCItemSlots[0].ItemUnit.Count + "/" + buildComponentPumpJack.DeepDrillingController.ItemMineralResource.ItemCountGet;
            textNext.text = NTTimeManager.ConvertToCoolMappedValue(buildComponentPumpJack.DeepDrillingController.GetTimeLeft(NTTimeManager.NTTimeGame));
            imageProgress.fillAmount = buildComponentPumpJack.DeepDrillingController.GetValue01(NTTimeManager.NTTimeGame);
            // The percentage truncates, so 0.996 shows "99%".
            textProgress.text = ((int)(buildComponentPumpJack.DeepDrillingController.GetValue01(NTTimeManager.NTTimeGame) * 100)) + "%";
            if (buildComponentPumpJack.DeepDrillingController.IsEmpty)
            {
                textMineralResourceCount.text = "empty";
            }
            else
            {
                // An asterisk marks a source whose visible amount differs from its total; for
                // example a visible 400 against a total of 650 shows the title, a line break and
                // "400*".
                string totalAddOn = buildComponentPumpJack.TerrainMineralResourceSource.VisibleAmount == buildComponentPumpJack.TerrainMineralResourceSource.TotalAmount ? string.Empty : "*";
                string textMineralResourceCountText = buildComponentPumpJack.TerrainMineralResourceSource.ItemMineralResource.Title + "\n" + buildComponentPumpJack.TerrainMineralResourceSource.VisibleAmount + totalAddOn;
                textMineralResourceCount.text = textMineralResourceCountText;
            }

            // filled?
            if (buildComponentPumpJack.DeepDrillingController.IsFull())
            {
                textNext.text = LanguageManager.GetEntry("ui_ingame_bc_menu_pumpjack_title_isfull");
                imageProgress.fillAmount = 1;
                textProgress.text = "100%";
            }
        }
    }

    /// <summary>
    /// Called when the slider moves. Changes are ignored while ReInit is writing the slider, which
    /// it signals by clearing the shared flag.
    /// </summary>
    public void SliderActionPickUp()
    {
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPumpJack == null)
        {
            return;
        }

        // if action disabled, return
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
        {
            return;
        }
        BuildComponentPumpJack buildComponentPumpJack = MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPumpJack;

        if (buildComponentPumpJack == null)
        {
            return;
        }

        textPickUp.text = UISliderPickUp.Slider.value.ToString();
        // The float slider value is cast to int for the request; the label above shows the value
        // as the slider reports it.
        buildComponentPumpJack.SetWhenToPickUpCountClient((int)UISliderPickUp.Slider.value);
        AudioKeys.Play("aui_ui_slider00");
    }
}
