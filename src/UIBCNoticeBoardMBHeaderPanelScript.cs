/*
 * Header row of a collapsible section: it shows a title and an open or closed sprite, and it
 * passes clicks to a callback given in Init. It also switches its background between two shades
 * while the pointer is over it. The owner keeps the open state and calls SetOpenClosed, because a
 * click alone does not change the sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class UIBCNoticeBoardMBHeaderPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Sprite spriteOpen;
    [SerializeField]
    private Sprite spriteClosed;
    [SerializeField]
    private TextMeshProUGUI textTitle;
    [SerializeField]
    private Image imageOpenClose;
    [SerializeField]
    private Image imagePanel;

    public Action actionOpenClose;

    /// <summary>
    /// Sets the background right away so the header starts in the non-hover shade.
    /// </summary>
    public void Init(string title, Action actionOpenClose)
    {
        this.textTitle.text = title;
        this.actionOpenClose = actionOpenClose;

        this.UpdateSelected();
    }

    public void SetOpenClosed(bool isOpen)
    {
        this.imageOpenClose.sprite = isOpen ? this.spriteOpen : this.spriteClosed;
    }

    /// <summary>
    /// A click does nothing if no callback was given. The method is virtual, so a subclass can
    /// replace the click behaviour.
    /// </summary>
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (this.actionOpenClose != null)
        {
            this.actionOpenClose();
        }
    }

    /// <summary>
    /// Uses the 50 shade while hovered and the 40 shade otherwise. The pointer enter and exit
    /// handlers below set the flag and then call this.
    /// </summary>
    private void UpdateSelected()
    {
        if (this.isPointerIn)
        {
            this.imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_50;
        }
        else
        {
            this.imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        }
    }

    private bool isPointerIn;
    public void OnPointerEnter(PointerEventData eventData)
    {
        this.isPointerIn = true;
        this.UpdateSelected();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.isPointerIn = false;
        this.UpdateSelected();
    }
}
