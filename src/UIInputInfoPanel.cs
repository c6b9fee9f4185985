using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Has no behaviour yet; the component only marks the object.
/// </summary>
public class UIInputInfoPanel : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }
}
