/*
 * Button actions Yes and No for a confirmation panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITopScienceFieldSurePanelScript : MonoBehaviour
{
    public void ButtonActionYes()
    {
    }

    public void ButtonActionNo()
    {

    }
}
