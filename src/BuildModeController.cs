/*
 * Holds references to a mesh and its renderer.
 */
using UnityEngine;

public class BuildModeController : MonoBehaviour
{
    [SerializeField]
    public Mesh Mesh;
    [SerializeField]
    public MeshRenderer MeshRenderer;
}
