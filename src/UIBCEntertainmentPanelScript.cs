/*
 * Shows the card game chooser only when the component's item is a card table; for other
 * entertainment types the chooser stays hidden and is not reinitialised.
 */
using UnityEngine;

public class UIBCEntertainmentPanelScript : MonoBehaviour
{
    [SerializeField]
	public UIBCEntertainmentGamePanelScript UIBCEntertainmentGamePanelScript;

    public void Init()
    {
		UIBCEntertainmentGamePanelScript.Init();
    }

    public void ReInit(BuildComponentEntertainment b)
    {
		UIBCEntertainmentGamePanelScript.gameObject.SetActive(false);

		// Direct cast, so the component's ItemBuildComponent must be an
		// ItemBuildComponentEntertainment.
		ItemBuildComponentEntertainment ib = (ItemBuildComponentEntertainment)b.ItemBuildComponent;
		if (ib.PSIBuildEntertainmentInfo.EntertainmentType == BuildComponentEntertainment.ENTERTAINMENT_TYPE.CARDTABLE)
		{
			UIBCEntertainmentGamePanelScript.gameObject.SetActive(true);
			UIBCEntertainmentGamePanelScript.ReInit(b);
		}
	}
}
