/*
 * Holds a power connector's renderer and owner ID. SetVisible enables or disables that one
 * renderer.
 */
using UnityEngine;
 
public class VizualizerPowerConnector : MonoBehaviour 
{
    public enum STATE
    {
        PRE,
        ON,
        OFF,
    }

    [SerializeField]
    public MeshRenderer MeshRenderer;

    public int OwnerID;

    public void SetPre()
    {
    }
    public void SetOn()
    {
    }
    public void SetOff()
    {
    }

    public void SetVisible(bool isVisible)
    {
        MeshRenderer.enabled = isVisible;
    }
}
