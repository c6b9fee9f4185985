/*
 * Shows one picture choice in the on-wall picture picker. ReInit stores the picture and shows the
 * locked or normal icon, the selection mark and the lock overlay. A left or right press sends the
 * picture to the main player's current on-wall build component, unless the entry is already
 * selected, locked or disabled. Hovering fills the picture info panel, reached through the
 * UIManager chain, and leaving clears it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBCOnWallPictureEntryPanelScript : UIMainSelectButtonPanelScript , IPointerClickHandler, IPointerDownHandler
{
    [SerializeField] public Image imageItem;
    [SerializeField] public Image imageMark;
    [SerializeField] public Image imageLocked;
    public PictureInfo PictureInfo;
    private bool IsPictureSelected;
    public bool IsLocked;

    public void ReInit(PictureInfo pictureInfo, bool isPictureSelected, bool isLocked)
    {
        this.PictureInfo = pictureInfo;
        
        // A locked picture shows its locked icon instead of the real one, in the list and in the
        // hover info.
        imageItem.sprite = (isLocked ? this.PictureInfo.SpriteIconLocked : this.PictureInfo.SpriteIcon);
        IsPictureSelected = isPictureSelected;
        imageMark.enabled = isPictureSelected;
        imageLocked.enabled = isLocked;
        IsLocked = isLocked;
    }

    /// <summary>
    /// Replaces the base OnPointerClick with an empty body, so choosing a picture happens only on
    /// press in OnPointerDown.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
        
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        // Pressing the current picture, a locked picture or a disabled entry sends nothing and
        // plays no sound.
        if(IsPictureSelected || IsLocked || !IsEnabled)
        {
            return;
        }
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            // With no main player or no current on-wall component, the request is skipped but the
            // click sound still plays.
            if (MainManager.MainPlayer != null && MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentOnWall != null)
            {
                MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentOnWall.NTStateUpdateClient(PictureInfo);
            }
            AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CLICK);
        }
        // The right button does the same as the left; other buttons do nothing.
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            if (MainManager.MainPlayer != null && MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentOnWall != null)
            {
                MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentOnWall.NTStateUpdateClient(PictureInfo);
            }
            AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CLICK);
        }
        
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        // The base hover runs first even when the entry is disabled; only the info update is
        // skipped.
        base.OnPointerEnter(eventData);
        if (!IsEnabled)
        {
            return;
        }
        // IsLocked is passed on so the info panel shows the locked icon and title colour.
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCOnWallPanelScript.UIBCOnWallPicturePanelScript.UIBCOnWallPictureInfoPanelScript.ReInit(PictureInfo, IsLocked);

    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        if (!IsEnabled)
        {
            return;
        }
        // SetNull hides the info panel through alpha and stops its per-frame refresh.
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCOnWallPanelScript.UIBCOnWallPicturePanelScript.UIBCOnWallPictureInfoPanelScript.SetNull();

    }
}
