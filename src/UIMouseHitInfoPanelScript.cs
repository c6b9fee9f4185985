/*
 * Fills a three-field hover readout: each SetUp call writes a title, an integer position formatted
 * as (x,y,z), and extra text straight into its TextMeshPro fields.
 */
using TMPro;
using UnityEngine;

public class UIMouseHitInfoPanelScript : MonoBehaviour {

    [SerializeField]
    private TextMeshProUGUI textHitInfoTitle;
    [SerializeField]
    private TextMeshProUGUI textHitInfoPosition;
    [SerializeField]
    private TextMeshProUGUI textHitInfoAdd;

	public void SetUp(string title, Vector3Int position, string add) {
        textHitInfoTitle.text = title;
        textHitInfoPosition.text = "(" + position.x + "," + position.y + "," + position.z + ")";
        textHitInfoAdd.text = add;
    }
}
