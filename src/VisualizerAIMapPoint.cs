/*
 * Marker for one AI map point: ReInit stores the point and picks a material from its type and
 * state, and LateUpdateVizualizer, called by the manager on each visualisation pass, writes the
 * point's build component value into the label and turns the label to face along the camera's
 * forward direction.
 */
using TMPro;
using UnityEngine;

public class VisualizerAIMapPoint : MonoBehaviour
{
    #region VAR

    #region UNITY
    [SerializeField]
    private Material MaterialStart;
    [SerializeField]
    private Material MaterialValid;
    [SerializeField]
    private Material MaterialValidOut;
    [SerializeField]
    private Material MaterialInvalid;
    [SerializeField]
    private Material MaterialSiege;

    [SerializeField]
    private MeshRenderer MeshRenderer;
    [SerializeField]
    private MeshRenderer MeshRendererText;
    [SerializeField]
    public TextMeshPro TextValue;
    #endregion

    #region PRIVATE
    public AIMapPoint aiMapPoint;
    #endregion

    #endregion

    #region INIT
    public void ReInit(AIMapPoint aiMapPoint)
    {
        this.aiMapPoint = aiMapPoint;
        SetColor(aiMapPoint);
    }
    #endregion

    #region UPDATE VIS
    public void LateUpdateVizualizer()
    {
        if (this.aiMapPoint == null)
        {
            return;
        }
        TextValue.text = aiMapPoint.GetFullBuildComponentValue().ToString();
        if (MainManager.MainCamera != null)
        {
            MeshRendererText.transform.rotation = Quaternion.LookRotation(MainManager.MainCamera.transform.forward, Vector3.up);
        }
        
    }

    /// <summary>
    /// MAPBORDER returns early with Start; DEFAULT picks Invalid when not valid, ValidOut when
    /// valid but with no build component there, else Valid; SIEGE picks Siege. Any other type
    /// leaves the previous material, which matters since markers are reused for different points.
    /// </summary>
    private void SetColor(AIMapPoint a)
    {
        if (a.Type == AIMapPoint.TYPE.MAPBORDER)
        {
            MeshRenderer.sharedMaterial = MaterialStart;
            return;
        }

        if (a.Type == AIMapPoint.TYPE.DEFAULT)
        {
            if (a.IsValid)
            {
                if (!a.IsAnyBuildComponentThere())
                {
                    MeshRenderer.sharedMaterial = MaterialValidOut;
                }
                else
                {
                    MeshRenderer.sharedMaterial = MaterialValid;
                }
            }
            else
            {
                MeshRenderer.sharedMaterial = MaterialInvalid;
            }
        }
        if (a.Type == AIMapPoint.TYPE.SIEGE)
        {
            MeshRenderer.sharedMaterial = MaterialSiege;

        }
    }
    #endregion
}
