/*
 * Init enables the item-interact panel's GameObject, runs its Init to collect renderers, then
 * calls its SetActive(false) to clear HoldEnd.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIActionPanelScript : MonoBehaviour
{
    [SerializeField]
    public UIActionPanelItemInteract UIActionPanelItemInteract;

    public void Init()
    {
        UIActionPanelItemInteract.gameObject.SetActive(true);
        UIActionPanelItemInteract.Init();
        UIActionPanelItemInteract.SetActive(false);
    }
}
