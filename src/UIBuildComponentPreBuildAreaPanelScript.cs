/*
 * Places a label over a terrain block and shows the size of a planned build area. The block's
 * top-middle world point is projected to the screen, adjusted by
 * UIIconsOverviewPanel.GetRightOnScreenPosition, and used as the anchored position.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBuildComponentPreBuildAreaPanelScript : MonoBehaviour
{
    [SerializeField]
    RectTransform rectTransform;

    [SerializeField]
    TextMeshProUGUI textArea;

    public void ReInitFromTerrainBlock(TerrainBlock terrainBlock, Vector3Int area)
    {
        Vector3 uiPos = MainManager.MainCamera.Camera.WorldToScreenPoint(TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock));

        uiPos = UIIconsOverviewPanel.GetRightOnScreenPosition(uiPos);

        rectTransform.anchoredPosition = uiPos;

        // Only x and z are shown, as absolute values, so an area of (-3, 1, 4) reads "3x4".
        textArea.text = System.Math.Abs(area.x) + "x" + System.Math.Abs(area.z);

    }
}
