/*
 * Holds the 3D text label that shows construction depth values above a block.
 */
using TMPro;
using UnityEngine;

public class DebugConstructionViszualizer : MonoBehaviour
{
    [SerializeField]
    public TextMeshPro TextValue;
}
