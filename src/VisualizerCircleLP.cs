/*
 * Range indicator made of a flat circle and a vertical middle line. ReInit places both at one
 * position and scales the circle to the range's diameter and the line to a height; SetVisible
 * toggles both renderers, and the SetMaterial methods take materials from the given AI player's
 * material container.
 */
using TMPro;
using UnityEngine;

public class VisualizerCircleLP : MonoBehaviour
{

    #region VAR
    [SerializeField]
    private Transform transformCircle;

    [SerializeField]
    private Transform transformMiddle;


    [SerializeField]
    private MeshRenderer meshRendererCirlce;

    [SerializeField]
    private MeshRenderer meshRendererLine;

    [SerializeField]
    private Material matLPCirlceNormal;
    [SerializeField]
    private Material matLPLineNormal;

    [SerializeField]
    private Material matLPCirlcePre;
    [SerializeField]
    private Material matLPLinePre;

    [SerializeField]
    private Material matLPCirlceValid;
    [SerializeField]
    private Material matLPLineValid;

    [SerializeField]
    private Material matLPCirlceInvalid;
    [SerializeField]
    private Material matLPLineInvalid;

    /// <summary>
    /// Tracks the last requested state so SetVisible only touches the renderers on a change.
    /// </summary>
    private bool IsVisible = false;
    #endregion

    #region MONO

    void Awake()
    {
        // Set true first so that SetVisible(false) sees a change and really disables both
        // renderers, whatever their state in the scene.
        IsVisible = true;
        SetVisible(false);
    }

    #endregion

    public void ReInit(Vector3 position, float range, float visCircleHeight, float height)
    {
        transformCircle.position = position;
        transformMiddle.position = position;

        // Circle scale is the diameter: range 5 gives x and z of 10, with visCircleHeight as the y
        // scale; the line keeps unit width and takes height as y.
        transformCircle.localScale = new Vector3(range * 2, visCircleHeight, range * 2);
        transformMiddle.localScale = new Vector3(1, height, 1);
    }

    #region ACTIVE
    public void SetVisible(bool isVisible)
    {
        if (isVisible && !IsVisible)
        {
            meshRendererCirlce.enabled = true;
            meshRendererLine.enabled = true;
        }
        else if (!isVisible && IsVisible)
        {
            meshRendererCirlce.enabled = false;
            meshRendererLine.enabled = false;
        }
        IsVisible = isVisible;
    }
    /// <summary>
    /// Uses the LPValid circle and line materials, the same pair SetMaterialValid assigns.
    /// </summary>
    public void SetMaterialNormal(AIPlayer aiPlayer)
    {
        meshRendererCirlce.sharedMaterial = aiPlayer.AIPlayerMaterialContainer.BuildComponentVizualizerMaterialInfo.MaterialLPValidC;
        meshRendererLine.sharedMaterial = aiPlayer.AIPlayerMaterialContainer.BuildComponentVizualizerMaterialInfo.MaterialLPValid;
    }
    public void SetMaterialPre(AIPlayer aiPlayer)
    {
        meshRendererCirlce.sharedMaterial = aiPlayer.AIPlayerMaterialContainer.BuildComponentVizualizerMaterialInfo.MaterialLPPreC;
        meshRendererLine.sharedMaterial = aiPlayer.AIPlayerMaterialContainer.BuildComponentVizualizerMaterialInfo.MaterialLPPre;
    }
    public void SetMaterialValid(AIPlayer aiPlayer)
    {
        meshRendererCirlce.sharedMaterial = aiPlayer.AIPlayerMaterialContainer.BuildComponentVizualizerMaterialInfo.MaterialLPValidC;
        meshRendererLine.sharedMaterial = aiPlayer.AIPlayerMaterialContainer.BuildComponentVizualizerMaterialInfo.MaterialLPValid;
    }

    public void SetMaterialInvalid(AIPlayer aiPlayer)
    {
        meshRendererCirlce.sharedMaterial = aiPlayer.AIPlayerMaterialContainer.BuildComponentVizualizerMaterialInfo.MaterialLPInvalidC;
        meshRendererLine.sharedMaterial = aiPlayer.AIPlayerMaterialContainer.BuildComponentVizualizerMaterialInfo.MaterialLPInvalid;
    }
    #endregion
}
