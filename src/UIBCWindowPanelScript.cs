/*
 * Provides a ReInit entry point whose body is empty, so calling it changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBCWindowPanelScript : MonoBehaviour
{

    public void ReInit()
    {
    }
}
