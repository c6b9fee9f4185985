/*
 * Shows at most one food model on a pan: ReInit first hides all five renderers, then enables only
 * the one whose food type matches. A food type with no matching branch leaves every renderer
 * hidden.
 */
using TMPro;
using UnityEngine;

public class ItemFoodPanController : MonoBehaviour
{
	[SerializeField]
	private MeshRenderer meshRendererMeat;

	[SerializeField]
	private MeshRenderer meshRendererHumanMeat;

	[SerializeField]
	private MeshRenderer meshRendererVegetable;

	[SerializeField]
	private MeshRenderer meshRendererBread;

	[SerializeField]
	private MeshRenderer meshRendererSpice;

	public void ReInit(ItemFoodManager.FOOD_TYPE foodType)
	{
		// Hiding everything first keeps a previous food's model from staying visible when the pan
		// is reused for a different type.
		SetAllMeshrenderersEnabled(isEnabled: false);
		if (foodType == ItemFoodManager.FOOD_TYPE.MEAT)
		{
			meshRendererMeat.enabled = true;
		}
		if (foodType == ItemFoodManager.FOOD_TYPE.HUMANMEAT)
		{
			meshRendererHumanMeat.enabled = true;
		}
		if (foodType == ItemFoodManager.FOOD_TYPE.VEGETABLE)
		{
			meshRendererVegetable.enabled = true;
		}
		if (foodType == ItemFoodManager.FOOD_TYPE.BREAD)
		{
			meshRendererBread.enabled = true;
		}
		if (foodType == ItemFoodManager.FOOD_TYPE.SPICE)
		{
			meshRendererSpice.enabled = true;
		}
	}

	private void SetAllMeshrenderersEnabled(bool isEnabled)
	{
		meshRendererMeat.enabled = isEnabled;
		meshRendererVegetable.enabled = isEnabled;
		meshRendererBread.enabled = isEnabled;
		meshRendererHumanMeat.enabled = isEnabled;
		meshRendererSpice.enabled = isEnabled;
	}
}
