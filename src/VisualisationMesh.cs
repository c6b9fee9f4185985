/*
 * Component that keeps a serialized mesh filter and a private mesh reference.
 */
using UnityEngine;

public class VisualisationMesh : MonoBehaviour
{
    #region VAR
    [SerializeField]
    private MeshFilter meshFiler;

    private Mesh mesh;
    #endregion

    public void SetUp(Mesh mesh)
    {
    }
}
