/*
 * Circle-and-middle marker whose renderers start hidden on Awake; SetValid tints both with one
 * colour, and Update turns the middle transform each frame to face the camera about the vertical
 * axis only.
 */
using TMPro;
using UnityEngine;

public class VisualizerBuildComponentNpcJob : MonoBehaviour
{

    #region COLOR
    public void SetValid(Color color)
    {
        // Renderer.material creates a per-renderer material instance on first access, so tinting
        // one marker leaves others sharing the asset unchanged.
        meshRenderCirlce.material.SetColor("_Color",color);
        meshRenderMiddle.material.SetColor("_Color", color);
    }
    #endregion


    #region VAR
    [SerializeField]
    public Transform TransformPathTargetMidddle;
    [SerializeField]
    private MeshRenderer meshRenderCirlce;
    [SerializeField]
    private MeshRenderer meshRenderMiddle;
    #endregion

    #region MONO

    private void Awake()
    {
        SetVisible(false);
    }

    private void Update()
    {
        Vector3 re = Quaternion.LookRotation(-MainManager.MainCamera.transform.forward, Vector3.up).eulerAngles;
        re.x = 0;
        re.z = 0;
        
        TransformPathTargetMidddle.rotation = Quaternion.Euler(re);
    }
    #endregion

    #region ACTIVE
    public void SetVisible(bool isVisible)
    {
        meshRenderCirlce.enabled = isVisible;
        meshRenderMiddle.enabled = isVisible;
    }
    #endregion
}
