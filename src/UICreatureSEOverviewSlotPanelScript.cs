/// <summary>
/// One row of the SE list. The overview panel fills its public fields and badges, and the row
/// forwards pointer clicks, entries and exits to the panel given by SetAction, which must be called
/// before any pointer event arrives. Its background colour is recomputed every frame from
/// IsEnabled, the hover flag and is2.
/// </summary>
public class UICreatureSEOverviewSlotPanelScript : UnityEngine.MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler, UnityEngine.EventSystems.IPointerEnterHandler, UnityEngine.EventSystems.IPointerExitHandler, UnityEngine.EventSystems.IEventSystemHandler {
    [UnityEngine.SerializeField]
    public UnityEngine.RectTransform RectTransformThis;
    [UnityEngine.SerializeField]
    public UnityEngine.RectTransform RectTransformText;
    [UnityEngine.SerializeField]
    public TMPro.TextMeshProUGUI TextTitle;
    [UnityEngine.SerializeField]
    public TMPro.TextMeshProUGUI TextCount;
    [UnityEngine.SerializeField]
    public UnityEngine.UI.Image ImageTitle;
    [UnityEngine.SerializeField]
    public UnityEngine.UI.Image ImageTitleBack;
    [UnityEngine.SerializeField]
    public UnityEngine.UI.Image ImageMortal;
    [UnityEngine.SerializeField]
    public UnityEngine.UI.Image ImageImmune;
    [UnityEngine.SerializeField]
    public UnityEngine.UI.Image ImageMedication;
    [UnityEngine.SerializeField]
    public UnityEngine.UI.Image ImageMedicationBack;
    [UnityEngine.SerializeField]
    public UnityEngine.UI.Image ImageBleeding;
    [UnityEngine.SerializeField]
    public UnityEngine.Sprite[] BleedingSprites;
    [UnityEngine.SerializeField]
    public UnityEngine.Events.UnityEvent eventClick;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Image imagePanel;
    private System.Action<UICreatureSEOverviewSlotPanelScript> action;
    private bool isPointerIn;
    public CreatureStatusController CreatureStatusController;
    public ItemSE ItemSE;
    public byte Type;
    public bool IsImmune;
    public bool is2;
    private UICreatureSEOverviewPanelScript UICreatureSEOverviewPanelScript;
    public bool IsEnabled = true;
    public UICreatureSEOverviewSlotPanelScript() {
    }
    public void SetAction(UICreatureSEOverviewPanelScript overviewPanel, System.Action<UICreatureSEOverviewSlotPanelScript> action) {
        this.action = action;
        this.UICreatureSEOverviewPanelScript = overviewPanel;
    }
    public void SetEnabled(bool isEnabled) {
        IsEnabled = isEnabled;
        UpdateSelected();
    }
    private void Update() {
        UpdateSelected();
    }
    /// <summary>
    /// Disabled and idle rows get the same colour, chosen by is2. Only an enabled row under the
    /// pointer gets the highlight colour.
    /// </summary>
    private void UpdateSelected() {
        if (!IsEnabled) {
            imagePanel.color = !is2 ? MainManager.Constants.COLOR_BACKGROUND_GENERAL : MainManager.Constants.COLOR_PANEL_DEFAULT_15;
        } else if (isPointerIn) {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        } else {
            imagePanel.color = !is2 ? MainManager.Constants.COLOR_BACKGROUND_GENERAL : MainManager.Constants.COLOR_PANEL_DEFAULT_15;
        }
    }
    public void SetMortal(bool isMortal) {
        ImageMortal.enabled = isMortal;
    }
    public void SetImmune(bool isImmune) {
        IsImmune = isImmune;
        ImageImmune.enabled = isImmune;
    }
    /// <summary>
    /// A value of -1 hides both the gauge and its back. Any other value shows both and becomes the
    /// fill amount.
    /// </summary>
    public void SetMedication(float value) {
        ImageMedication.enabled = !(value == -1f);
        ImageMedicationBack.enabled = !(value == -1f);
        ImageMedication.fillAmount = value;
    }
    /// <summary>
    /// The sprite index is value × (length − 1), truncated: with 5 sprites, 0.5 picks index 2 and
    /// 1.0 picks index 4. A value of zero or less hides the image and leaves the old sprite in
    /// place.
    /// </summary>
    public void SetBleeding(float value) {
        ImageBleeding.enabled = value > 0f;
        if (value > 0f) {
            ImageBleeding.sprite = BleedingSprites[(int)((BleedingSprites.Length - 1) * value)];
        }
    }
    public virtual void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData) {
        this.UICreatureSEOverviewPanelScript.ButtonActionSMSlot(this);
    }
    /// <summary>
    /// The highlight is applied at once rather than waiting for Update. The panel's hand-off check
    /// then runs before the detail panel is shown for this row.
    /// </summary>
    public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData) {
        isPointerIn = true;
        UpdateSelected();
        this.UICreatureSEOverviewPanelScript.ButtonActionSMSlotPointerIn(this);
        this.UICreatureSEOverviewPanelScript.ButtonActionSMSlot(this);
    }
    /// <summary>
    /// Clears the highlight and lets the panel close the detail view, noting whether it had been
    /// open.
    /// </summary>
    public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData) {
        isPointerIn = false;
        UpdateSelected();
        this.UICreatureSEOverviewPanelScript.ButtonActionSMSlotPointerOut();
    }
}
