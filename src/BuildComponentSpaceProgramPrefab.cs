/*
 * Serialized inspector lists of a prefab's hit listeners, renderers and colliders; the class only
 * holds these references and runs no logic.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentSpaceProgramPrefab : MonoBehaviour
{
    //prefab spec
    [SerializeField]
    public List<StatusControllerHitListener> StatusControllerHitListeners = new List<StatusControllerHitListener>();
    [SerializeField]
    public List<Renderer> Renderers = new List<Renderer>();
    [SerializeField]
    public List<Collider> Coliders = new List<Collider>();

}
