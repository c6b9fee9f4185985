/// <summary>
/// Holds the title and value text components for one info row; it has no behaviour of its own.
/// </summary>
public class UICreatureSEInfoSlotPanelScript : UnityEngine.MonoBehaviour {
    [UnityEngine.SerializeField]
    public TMPro.TextMeshProUGUI TextTitle;
    [UnityEngine.SerializeField]
    public TMPro.TextMeshProUGUI TextValue;
    public UICreatureSEInfoSlotPanelScript() {
    }
}
