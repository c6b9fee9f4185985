/*
 * Header of a colonist section showing name, face, health, mood and combat-state images, with mood
 * indicator sprites and a mood colour gradient. Pointer clicks become three owner-assigned
 * callbacks: right click, single click and double click.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;


public class UITopNpcSectionGeneralPanelScript : MonoBehaviour, IPointerClickHandler
{
  [SerializeField] public Image ImagePanel;
  [SerializeField] public TextMeshProUGUI TextName;

  [SerializeField] public UINpcFaceSetPanelScript UINpcFaceSetPanelScript;

  [SerializeField] public Image ImageHealth;
  [SerializeField] public Image ImageMood;
  [SerializeField] public Image ImageInCombatState;
  [SerializeField] public Image ImageMoodIndicator;
  [SerializeField] public Sprite MoodIndicatorBad00;
  [SerializeField] public Sprite MoodIndicatorBad01;
  [SerializeField] public Image ImageMarker00;
  [SerializeField] public Gradient ColorGradientMood;

  public Action ActionClick;
  public Action ActionDoubleClick;
  public Action<RectTransform> ActionRightClick;
  [SerializeField] public UIDoubleClickListener UIDoubleClickListener = new UIDoubleClickListener();

  private void Update()
  {
  }
  public void OnPointerClick(PointerEventData eventData)
  {

    // A right click passes the panel's RectTransform. Other buttons go through
    // UIDoubleClickListener, which decides from Time.time whether this click completes a double
    // click; when it returns true only ActionDoubleClick fires for that click. Each action is
    // invoked without a null check, so all must be assigned before clicks arrive.
    if (eventData.button == PointerEventData.InputButton.Right)
    {
      ActionRightClick(ImagePanel.rectTransform);
    }
    else
    {
      if (UIDoubleClickListener.Click(Time.time, this))
      {
        ActionDoubleClick();
      }
      else
      {
        ActionClick();
      }
    }
  }
}
