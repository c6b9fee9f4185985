/*
 * Shows or hides a debug text panel and keeps the IS_ACTIVE flag in step with the game object's
 * active state whenever either method runs.
 */
using TMPro;
using UnityEngine;

public class UIDebugTextInfoPanelScript : MonoBehaviour
{
    [SerializeField]
    public TextMeshProUGUI textDebugValues;

    public bool IS_ACTIVE;

    public UIDebugTextInfoPanelScript()
    {
    }

    public void ReInit()
    {
        IS_ACTIVE = true;
        base.gameObject.SetActive(true);
    }

    public void ButtonActionClose()
    {
        IS_ACTIVE = false;
        base.gameObject.SetActive(false);
    }
}
