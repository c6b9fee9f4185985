/*
 * One clickable sprite choice in the marker popup. ReInit shows the sprite, hides the Image when
 * the sprite is null, and stores the owning panel; a click runs the base handling and then goes to
 * that panel, so ReInit must run before any click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIAICMarkerSpriteSlotPanelScript : UIMainSelectButtonPanelScript
{
    [SerializeField]
    public Image Image;

    private UIAICMarkerPanelScript uiAICMarkerPanelScript;

    public void ReInit(UIAICMarkerPanelScript uiAICMarkerPanelScript, Sprite sprite)
    {
        this.uiAICMarkerPanelScript = uiAICMarkerPanelScript;
        Image.sprite = sprite;
        Image.enabled = sprite != null;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);

        uiAICMarkerPanelScript.ButtonActionSprite(this);
    }
}
