/*
 * Empty MonoBehaviour component; its Start and Update methods do nothing.
 */
using UnityEngine;

public class UITradeItemNpcSlotPanelScript : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
