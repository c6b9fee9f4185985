/*
 * Shows and edits a feeder build component: its chosen food item, how much of that food is in its
 * first item slot, and two slider settings, refill count and max count. ReInit fills all of this
 * from the component. Each slider handler passes the whole-number slider value to SetRefillCount
 * or SetMaxCount and then shows both stored values. ButtonActionChangeItemFood opens the item
 * selection panel with the feeder's allowed foods and hands the pick to SetItemFoodClient.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBCFeederPanelScript : MonoBehaviour
{
	[SerializeField]
	public Image imageItem;

	[SerializeField]
	public TextMeshProUGUI textItemTitle;

	[SerializeField]
	public TextMeshProUGUI textItemCount;

	[SerializeField]
	public TextMeshProUGUI textItemProgress;

	[SerializeField]
	public Image imageProgress;

	[SerializeField]
	public UIMainSelectButtonPanelScript uiButtonChangeFood;

	[SerializeField]
	public UISlider uiSliderRefill;

	[SerializeField]
	public TextMeshProUGUI textRefill;

	[SerializeField]
	public UISlider uiSliderMaxCount;

	[SerializeField]
	public TextMeshProUGUI textMaxCount;



	/// <summary>
	/// Null until ReInit receives a component; every handler returns early while it is null.
	/// </summary>
	public BuildComponentFeeder BuildComponent;
	
	public void Init()
    {

	}

    public void ReInit(BuildComponentFeeder buildComponent)
    {
		BuildComponent = buildComponent;

		if (BuildComponent == null)
        {
			return;
        }

		// The global flag is cleared while the sliders are set up, so their change callbacks
		// return early instead of sending the setup values back to the component.
		Settings.IS_INVOKE_SLIDER_ACTION = false;
		uiSliderRefill.Slider.minValue = 1f;
		// Both sliders run from 1 to the feeder definition's MaxCount.
		uiSliderRefill.Slider.maxValue = BuildComponent.ItemBuildComponentFeeder.PSIBuildComponentFeeder.MaxCount;
		uiSliderRefill.Slider.value = (float)BuildComponent.RefillCount; 
		textRefill.text = BuildComponent.RefillCount.ToString();

		uiSliderMaxCount.Slider.minValue = 1f;
		uiSliderMaxCount.Slider.maxValue = BuildComponent.ItemBuildComponentFeeder.PSIBuildComponentFeeder.MaxCount;
		uiSliderMaxCount.Slider.value = (float)BuildComponent.MaxCount; 
		textMaxCount.text = BuildComponent.MaxCount.ToString();
		Settings.IS_INVOKE_SLIDER_ACTION = true;

		// The fill level is read from the component's first item slot only.
		var bci = buildComponent.BCI.BCItemSlots[0];

		if (BuildComponent.ItemFood == null)
        {
			imageItem.enabled = false;
			// With no food chosen, the title shows the "none" entry and the count, percentage and
			// bar are hidden, although their values below are still written.
			textItemTitle.text = LanguageManager.GetEntry("ui_newgame_menu_world_final_pets_selected_none");

			textItemCount.enabled = false;
			textItemProgress.enabled = false;
			imageProgress.enabled = false;
        }
        else
        {
			imageItem.enabled = true;
			imageItem.sprite = BuildComponent.ItemFood.PSIItem.ItemSprite;
			textItemTitle.text = BuildComponent.ItemFood.PSIItem.Title;

			textItemCount.enabled = true;
			textItemProgress.enabled = true;
			imageProgress.enabled = true;
		}

		// Items in the slot count only if they are the chosen food; any other item, or an empty
		// slot, counts as 0.
		int count = bci.ItemUnit.IsNull() || bci.ItemUnit.Item != BuildComponent.ItemFood ? 0 : bci.ItemUnit.Count;
		// Fill is measured against the definition's MaxCount, not the adjustable MaxCount; 15 of
		// 60 gives 0.25, shown as "15/60" and "25%".
		float fill = ((float)count) / ((float)BuildComponent.ItemBuildComponentFeeder.PSIBuildComponentFeeder.MaxCount);

		textItemCount.text = count + "/" + BuildComponent.ItemBuildComponentFeeder.PSIBuildComponentFeeder.MaxCount;
		textItemProgress.text = ((int)(fill * 100)) + "%";
		imageProgress.fillAmount = fill;

		// Only the main owner can change the food or the sliders; everyone else sees these
		// controls disabled.
		uiButtonChangeFood.SetEnabled(BuildComponent.NTIdentity.IsMainOwner());
		uiSliderRefill.SetEnabled(BuildComponent.NTIdentity.IsMainOwner());
		uiSliderMaxCount.SetEnabled(BuildComponent.NTIdentity.IsMainOwner());
	}

	public void ButtonActionChangeItemFood()
    {
        if (BuildComponent == null)
        {
			return; 
        }

		// The current food is passed as the preselected item, and ButtonActionSetNewItemFood is
		// the callback.
		MainManager.UIManager.UIItemSelectionPanelScript.ReInit(ButtonActionSetNewItemFood, ItemDataBase.ConvertToListOfItemsS(BuildComponent.ItemBuildComponentFeeder.PSIBuildComponentFeeder.FoodItemIDs), BuildComponent.ItemFood, UIManager.POSITION_BUILDCOMPONENTMENU_NORMAL);
		AudioKeys.Play("aui_ui_click00");
	}

	private void ButtonActionSetNewItemFood(Item item)
    {
        if (BuildComponent == null)
        {
            return;
        }

		// A picked item that is not an ItemFood reaches SetItemFoodClient as null because of the
		// as cast.
		BuildComponent.SetItemFoodClient(item as ItemFood);
	}

    public void SliderActionChangeRefill()
    {
        if (BuildComponent == null || !Settings.IS_INVOKE_SLIDER_ACTION)
        {
            return;
        }

        var f = uiSliderRefill.Slider.value;
		// The slider value is truncated to an int, so 7.8 becomes 7.
		var i = (int)f;

		BuildComponent.SetRefillCount(i);
		textRefill.text = BuildComponent.RefillCount.ToString();
		// Both texts are rewritten from the component rather than from the slider, so they show
		// whatever SetRefillCount stored.
		textMaxCount.text = BuildComponent.MaxCount.ToString();

		AudioKeys.Play("aui_ui_slider00");
	}

	public void SliderActionChangeMaxCount()
    {
        if (BuildComponent == null || !Settings.IS_INVOKE_SLIDER_ACTION)
        {
            return;
        }

        var f = uiSliderMaxCount.Slider.value;
		var i = (int)f;

		BuildComponent.SetMaxCount(i);
		// As with the refill slider, both texts show the component's stored values after
		// SetMaxCount.
		textRefill.text = BuildComponent.RefillCount.ToString();
		textMaxCount.text = BuildComponent.MaxCount.ToString();

		AudioKeys.Play("aui_ui_slider00");
	}
}
