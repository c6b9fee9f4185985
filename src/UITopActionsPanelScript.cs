/*
 * Groups the top-bar layer and view-toggle panels so they can be refreshed together. ReInitPanels
 * shows or hides the cave layer panel from Settings.TRANSPARENT_MODE. ResetFromTransparentMode
 * makes both layer panels and all four view panels re-read their state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// UITopActionsPanelScript
/// </summary>
public class UITopActionsPanelScript : MonoBehaviour
{
    [SerializeField]
    private Image imageTransparentMode;
    [SerializeField]
    private Image imageTransparentModeCave;
    [SerializeField]
    private TextMeshProUGUI textCaveTransparentLayer;
    [SerializeField]
    private UnityEngine.Sprite spriteTranparentModeNull;
    [SerializeField]
    private UnityEngine.Sprite spriteTranparentModeWall;
    [SerializeField]
    private UnityEngine.Sprite spriteTranparentModeWallT;
    [SerializeField]
    private UnityEngine.Sprite spriteTranparentModeAll;
    [SerializeField]
    private TextMeshProUGUI textBuildTransparentLayer;

    /// <summary>
    /// These references are used without null checks, so every one of them must be assigned in the
    /// scene.
    /// </summary>
    [SerializeField]
    public UITopActionsLayerPanelScript UILayerPanelCave;
    [SerializeField]
    public UITopActionsLayerPanelScript UILayerPanelBuild;
    [SerializeField]
    public UITopActionsViewChangePanelScript UIViewPanelPowerSystem;
    [SerializeField]
    public UITopActionsViewChangePanelScript UIViewPanelBuildHelper;
    [SerializeField]
    public UITopActionsViewChangePanelScript UIViewPanelNpcAssign;
    [SerializeField]
    public UITopActionsViewChangePanelScript UIViewPanelTreeTransparent;

    public void ReInitPanels()
    {
        // Only OFF and OPEN change visibility. Any other TRANSPARENTMODE value leaves the cave
        // panel as it was.
        if (Settings.TRANSPARENT_MODE == Settings.TRANSPARENTMODE.OFF)
        {
            UILayerPanelCave.gameObject.SetActive(false);
        }
        else if (Settings.TRANSPARENT_MODE == Settings.TRANSPARENTMODE.OPEN)
        {
            UILayerPanelCave.gameObject.SetActive(true);
        }
    }

    public void ResetFromTransparentMode()
    {
        UILayerPanelCave.ResetFromTransparentMode();
        // The build panel is refreshed even though ReInitPanels never hides it; its own code shows
        // "-" when no section exists.
        UILayerPanelBuild.ResetFromTransparentMode();
        UIViewPanelPowerSystem.ReInit();
        UIViewPanelBuildHelper.ReInit();
        UIViewPanelNpcAssign.ReInit();
        UIViewPanelTreeTransparent.ReInit();
    }
}
