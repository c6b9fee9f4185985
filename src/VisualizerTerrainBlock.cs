/*
 * Switches a terrain block's renderer between the valid and invalid materials.
 */
using UnityEngine;

public class VisualizerTerrainBlock : MonoBehaviour
{
    [SerializeField]
    public Material MaterialValid;
    [SerializeField]
    public Material MaterialInValid;
    [SerializeField]
    public MeshRenderer MeshRenderer;

    public void SetValid(bool isValid)
    {
        MeshRenderer.material = isValid ? MaterialValid : MaterialInValid;
    }
}
