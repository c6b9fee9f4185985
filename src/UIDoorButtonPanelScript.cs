/*
 * Holds one player row of the door panel: a passage checkmark, a pet checkmark, a label, and the
 * owner ID the row stands for.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIDoorButtonPanelScript : MonoBehaviour
{
    [SerializeField]
    public UIButtonCheckMark UIButtonCheckMark;
    [SerializeField]
    public UIButtonCheckMark UIButtonCheckMarkPet;
    [SerializeField]
    public TextMeshProUGUI Text;

    /// <summary>
    /// Filled from the client ID in ReInitPlayerButtons and used by the door panel's handlers to
    /// map a clicked checkmark back to a player.
    /// </summary>
    public int OwnerID;
}
