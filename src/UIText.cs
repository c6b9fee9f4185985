/*
 * Logs each child's name whenever the children change, in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIText : MonoBehaviour
{
    private void OnTransformChildrenChanged()
    {
        foreach(Transform child in this.transform)
        {
            Debug.Log(child.name);
        }
    }
}
