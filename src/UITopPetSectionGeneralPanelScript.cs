/*
 * Handles clicks on a pet row's general section, which shows name, face, combat state, health and
 * a mood gradient. A right click passes the panel's rect to ActionRightClick. Other buttons go
 * through UIDoubleClickListener, which chooses between ActionDoubleClick and ActionClick. The
 * owner must assign all three delegates.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class UITopPetSectionGeneralPanelScript : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    public Image ImagePanel;
    [SerializeField]
    public TextMeshProUGUI TextName;
    [SerializeField]
    public UINpcFaceSetPanelScript UINpcFaceSetPanelScript;
    [SerializeField]
    public Image ImageInCombatState;
    [SerializeField]
    public Image ImageHealth;
    [SerializeField]
    public UIDoubleClickListener UIDoubleClickListener = new UIDoubleClickListener();
    [SerializeField]
    public Image ImageMarker00;
    [SerializeField]
    public Gradient ColorGradientMood;


    public System.Action ActionClick;
    public System.Action ActionDoubleClick;
    public System.Action<RectTransform> ActionRightClick;

    public void OnPointerClick(PointerEventData eventData)
    {
        if(eventData.button == PointerEventData.InputButton.Right)
        {
            // Right clicks bypass the double-click listener entirely.
            this.ActionRightClick.Invoke(this.ImagePanel.rectTransform);
        }
        else
        {
            // Click receives the current time and this panel. When it returns true the
            // double-click action runs instead of the single-click one.
            if (UIDoubleClickListener.Click(Time.time, this))
            {
                this.ActionDoubleClick.Invoke();
            }
            else
            {
                this.ActionClick.Invoke();
            }
        }
    }
}
