/*
 * Groups inspector-assigned renderer, mesh filter and material for a radius visual; no behaviour.
 */
using UnityEngine;

public class VisualizationRadius : MonoBehaviour
{
    [SerializeField]
    public MeshRenderer MeshRenderer;
    [SerializeField]
    public MeshFilter MeshFilter;
    [SerializeField]
    public Material Material;
}
