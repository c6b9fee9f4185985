/*
 * Holds inspector references for an NPC weapon row: its panel image, select button and item-use
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITopNpcSectionWeaponPanelScript : MonoBehaviour
{
    [SerializeField]
    public Image ImagePanel;
    [SerializeField]
    public Button ButtonSelect;
    [SerializeField]
    public UINpcItemUsePanelScript UINpcItemUsePanelScript;
}
