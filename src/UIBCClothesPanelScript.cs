/*
 * Panel script with an empty ReInit; calling it changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBCClothesPanelScript : MonoBehaviour
{
    public void ReInit()
    {
    }
}
