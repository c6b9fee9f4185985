/*
 * A placeholder panel for a power generator whose ReInit and UpdateTextPowerUnits do nothing.
 */
using UnityEngine;
using TMPro;

public class UIPowerGeneratorPanelScript : MonoBehaviour
{
    //
    // methods
    //
    public void ReInit()
    {
    }

    public void UpdateTextPowerUnits()
    {
    }
}
