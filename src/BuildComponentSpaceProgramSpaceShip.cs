/*
 * Holds the same three serialized lists of hit listeners, renderers and colliders for the
 * spaceship; it stores references and runs no logic.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentSpaceProgramSpaceShip : MonoBehaviour
{
    //prefab spec
    [SerializeField]
    public List<StatusControllerHitListener> StatusControllerHitListeners = new List<StatusControllerHitListener>();
    [SerializeField]
    public List<Renderer> Renderers = new List<Renderer>();
    [SerializeField]
    public List<Collider> Coliders = new List<Collider>();

}
