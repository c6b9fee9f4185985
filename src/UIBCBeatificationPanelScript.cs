/*
 * Panel script with an empty ReInit; calling it changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBCBeatificationPanelScript : MonoBehaviour
{
    public void ReInit()
    {
    }
}
