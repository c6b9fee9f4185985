/*
 * Positions a label over a terrain block and shows a zone's size as width by depth. The block's
 * top-middle world point is projected through the main camera, adjusted by UIIconsOverviewPanel,
 * and used as the anchored position.
 */
using UnityEngine;
using TMPro;
public class UIZoneAreaBuildPanelScript : MonoBehaviour
{
    [SerializeField] private RectTransform rectTransform;

    [SerializeField] private TextMeshProUGUI textArea;

    public void ReInitFromTerrainBlock(TerrainBlock terrainBlock, Vector3Int area)
    {
        Vector3 onScreenPosition = MainManager.MainCamera.Camera.WorldToScreenPoint(TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock));
        onScreenPosition = UIIconsOverviewPanel.GetRightOnScreenPosition(onScreenPosition);

        this.rectTransform.anchoredPosition = onScreenPosition;

        // Absolute values are shown and y is ignored, so area (-3, 2, 4) reads "3x4".
        this.textArea.text = Mathf.Abs(area.x) + "x" + Mathf.Abs(area.z);
    }
}
