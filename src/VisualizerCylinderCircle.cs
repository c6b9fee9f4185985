/*
 * Cylinder marker shown or hidden through its renderer; ReInit raises it by half its height so it
 * sits on the given position, widens it to the radius and shows it.
 */
using UnityEngine;

public class VisualizerCylinderCircle : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer meshRenderer;

    public void SetActive()
    {
        meshRenderer.enabled = true;
    }
    public void SetNull()
    {
        meshRenderer.enabled = false;
    }

    public void ReInit(Vector3 position, float radius)
    {
        this.transform.position = position + new Vector3(0, this.transform.localScale.y / 2, 0);
        this.transform.localScale = new Vector3(radius, this.transform.localScale.y, radius);
        meshRenderer.enabled = true;

    }
}
