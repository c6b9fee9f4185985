/*
 * Displays a marker made of a camera-facing banner, a ground circle and an indicator. ReInit and
 * InitPlayer give the renderers their own material copies, so color, texture and alpha changes
 * stay per instance, and Destroy frees those copies. SetAlpha changes only the alpha channels.
 * UpdateFromAnimationCurve drives alpha over time. LateUpdate turns the banner toward the camera
 * unless the marker is static or hidden.
 */
using UnityEngine;

public class VizualizerMPControl : MonoBehaviour
{
    [SerializeField]
    public MeshRenderer MeshRendererBanner;
    [SerializeField]
    public MeshRenderer MeshRendererCircle;
    [SerializeField]
    public MeshRenderer MeshRendererIndicator;
    [SerializeField]
    public AnimationCurve animationCurveActive;

    private bool IsVisible;

    /// <summary>
    /// When true, LateUpdate leaves the banner's rotation as it is.
    /// </summary>
    public bool IsStatic;

    void Awake()
    {
        // Setting IsVisible to true first makes the following SetVisible(false) actually disable
        // all three renderers.
        IsVisible = true;

        SetVisible(false);
    }
    public void InitPlayer()
    {
        MeshRendererBanner.material = new Material(MeshRendererBanner.material);
        MeshRendererCircle.material = new Material(MeshRendererCircle.material);
    } 
    public void SetColorsPlayer(Color color)
    {
        MeshRendererBanner.material.SetColor("_Color", color);
        MeshRendererCircle.material.SetColor("_Color", color);
    } 

    public void SetTexture(Texture2D texture)
    {
        MeshRendererBanner.material.SetTexture("_MainTex", texture);
    }

    /// <summary>
    /// alpha2 defaults to 0, so a call with a single value hides the indicator.
    /// </summary>
    public void SetAlpha(float alpha, float alpha2 = 0.0f)
    {
        Color colorBanner = MeshRendererBanner.material.GetColor("_Color");
        Color colorCircle = MeshRendererCircle.material.GetColor("_Color");
        Color colorIndicator = MeshRendererIndicator.material.GetColor("_Color");

        colorBanner.a = alpha;
        colorCircle.a = alpha;
        colorIndicator.a = alpha2;

        MeshRendererBanner.material.SetColor("_Color", colorBanner);
        MeshRendererCircle.material.SetColor("_Color", colorCircle);
        MeshRendererIndicator.material.SetColor("_Color", colorIndicator);
    }

    public void ReInit(Material materialBanner, Material materialCircle)
    {
        MeshRendererBanner.material = new Material(materialBanner);
        MeshRendererCircle.material = new Material(materialCircle);        
        // The indicator starts from the circle's material but gets its own copy, so their alphas
        // can differ.
        MeshRendererIndicator.material = new Material(materialCircle);
    }

    public void SetPosition(Vector3 position)
    {
        transform.position = position;
    }

    void LateUpdate()
    {
        // Skips work while hidden or before a main camera exists.
        if (!IsVisible || MainManager.MainCamera == null) { return; } 

        if (!IsStatic) { FaceToCamera(); }      
    }

    public void UpdateFromAnimationCurve(float time)
    {
        float alphaMain = animationCurveActive.Evaluate(time);
        // The indicator follows the main alpha until time 0.32, then fades over the next stretch.
        // Example: time 0.35 gives alphaMain * 0.045, and from 0.395 on it is 0.
        SetAlpha(alphaMain, (time < 0.32) ? alphaMain : alphaMain * Mathf.Clamp01(0.395f - time));
    }
    public void FaceToCamera()
    {
        Vector3 difference = (transform.position - MainManager.MainCamera.transform.position);

        Quaternion quaterninion = Quaternion.LookRotation(difference);

        Vector3 euler = quaterninion.eulerAngles;

        // Only the yaw is kept and applied as a local rotation, so the banner stays upright
        // relative to its parent.
        MeshRendererBanner.transform.localRotation = Quaternion.Euler(0, euler.y, 0);
    }
    public void SetVisible(bool isVisible)
    {
        if (isVisible && !IsVisible) { MeshRendererBanner.enabled = true; MeshRendererCircle.enabled = true; MeshRendererIndicator.enabled = true; }
        else if (!isVisible && IsVisible) { MeshRendererBanner.enabled = false; MeshRendererCircle.enabled = false; MeshRendererIndicator.enabled = false; }

        IsVisible = isVisible;
    }

    public void Destroy()
    {
        DestroyImmediate(MeshRendererBanner.material);
        DestroyImmediate(MeshRendererCircle.material);
        DestroyImmediate(MeshRendererIndicator .material);
    }
}
