/*
 * Draws a sprinkler's range circle. ReInit places and sizes it so its diameter is twice the range.
 * SetVisible enables or disables the renderer only when the requested state differs from the
 * stored one. The material setters take their material from the AI player's build visualizer set.
 */
using UnityEngine;

public class VisualizerSprinkler : MonoBehaviour
{
    [SerializeField]
    private Transform transformCircle;
    [SerializeField]
    private MeshRenderer meshRendererCirlce;

    [SerializeField]
    private Material matNormal;
    [SerializeField]
    private Material matPre;
    [SerializeField]
    private Material matValid;
    [SerializeField]
    private Material matInvalid;

    private bool IsVisible;

    void Awake()
    {
        // Setting IsVisible to true first makes the SetVisible(false) call below actually disable
        // the renderer, so the circle starts hidden.
        IsVisible = true;

        SetVisible(false);
    }

    public void ReInit(Vector3 position, float range, float visCircleHeight)
    {
        transformCircle.position = position;
        // Range is a radius. Example: range 5 gives a circle 10 units across, with visCircleHeight
        // as its y scale.
        transformCircle.localScale = new Vector3(range * 2, visCircleHeight, range * 2);
    }

    public void SetVisible(bool isVisible)
    {
        if (isVisible && !IsVisible) { meshRendererCirlce.enabled = true; }
        else if (!isVisible && IsVisible) { meshRendererCirlce.enabled = false; }

        IsVisible = isVisible;
    }

    public void SetMaterialNormal(AIPlayer aiPlayer)
    {
        // sharedMaterial points the renderer at the player's material asset without making a copy.
        meshRendererCirlce.sharedMaterial = aiPlayer.AIPlayerMaterialContainer.BuildComponentVizualizerMaterialInfo.MaterialSprinklerValid;
    }
    public void SetMaterialPre(AIPlayer aiPlayer)
    {
        meshRendererCirlce.sharedMaterial = aiPlayer.AIPlayerMaterialContainer.BuildComponentVizualizerMaterialInfo.MaterialSprinklerPre;
    }
    public void SetMaterialValid(AIPlayer aiPlayer)
    {
        meshRendererCirlce.sharedMaterial = aiPlayer.AIPlayerMaterialContainer.BuildComponentVizualizerMaterialInfo.MaterialSprinklerValid;
    }
    public void SetMaterialInvalid(AIPlayer aiPlayer)
    {
        meshRendererCirlce.sharedMaterial = aiPlayer.AIPlayerMaterialContainer.BuildComponentVizualizerMaterialInfo.MaterialSprinklerInvalid;
    }
}
