using UnityEngine;

/// <summary>
/// Marker component: Tools.GetAllMeshRenderers and GetAllSkinnedMeshRenderers skip the renderer of an object that carries it.
/// </summary>
public class NotThis : MonoBehaviour
{
}
