/*
 * Single-renderer marker hidden on Awake; SetValid tints its material instance through the
 * "_Color" property and SetVisible toggles the renderer.
 */
using TMPro;
using UnityEngine;

public class VisualizerBuildComponentReactorConnector : MonoBehaviour
{

    #region COLOR
    public void SetValid(Color color)
    {
        meshRender.material.SetColor("_Color",color);
    }
    #endregion


    #region VAR
    [SerializeField]
    public Transform TransformPathTargetMidddle;
    [SerializeField]
    private MeshRenderer meshRender;
    #endregion

    #region MONO

    /// <summary>
    /// Awake hides it so it stays invisible until SetVisible(true) is called.
    /// </summary>
    private void Awake()
    {
        SetVisible(false);
    }

    private void Update()
    {
    }
    #endregion

    #region ACTIVE
    public void SetVisible(bool isVisible)
    {
        meshRender.enabled = isVisible;
    }
    #endregion
}
