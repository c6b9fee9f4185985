/*
 * Shows a save indicator that appears when a save starts, pulses its icon while saving, and hides
 * itself once a cooldown runs out. SetSaving makes the panel visible, restarts both timers and
 * picks a localized message for the save mode. SetSavingFinished stops the pulse and shows the
 * success text. Update does nothing until SetSaving sets isActive; after that it drives the icon
 * alpha and the fade-out timer every frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UISavingInfoPanelScript
/// </summary>
public class UISavingInfoPanelScript : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup canvasGroupThis;
    [SerializeField]
    private CanvasGroup canvasGroupIcon;
    [SerializeField]
    private TextMeshProUGUI textSaving;

    /// <summary>
    /// SetSaving restarts this cooldown with SetMin. When Check reports true, Update hides the
    /// panel, whether or not SetSavingFinished was called.
    /// </summary>
    private SyncTimerCoolDown ntTimerFadeOut = new SyncTimerCoolDown(5.0f);
    private SyncTimerUpDown ntTimerOneLoop = new SyncTimerUpDown(2.0f, 2.0f, SyncTimerUpDown.MODE.AUTOSWITCH);

    private bool isSaving = false;
    private bool isActive = false;

    private void Awake()
    {
        // Starts invisible, so the panel only shows after SetSaving raises the alpha.
        canvasGroupThis.alpha = 0.0f;
    }

    private void Update()
    {
        if (!isActive)
        {
            return;
        }

        if (isSaving)
        {
            ntTimerOneLoop.UpdateAsync();
            // Maps the loop timer onto the icon alpha as 0.5 + CurrentTime * 0.5. For example,
            // CurrentTime 0 gives 0.5 and CurrentTime 0.5 gives 0.75.
            canvasGroupIcon.alpha = 0.5f + ntTimerOneLoop.CurrentTime * 0.5f;
        }
        else
        {
            canvasGroupIcon.alpha = 1.0f;
        }

        // The fade-out timer advances in both branches, so the panel also hides while a save is
        // still marked as running.
        ntTimerFadeOut.UpdateAsync();
        if (ntTimerFadeOut.Check())
        {
            canvasGroupThis.alpha = 0.0f;
            isActive = false;
        }
    }

    public void SetSaving(SaveAndLoadManager.SAVE_MODE saveMode)
    {
        isSaving = true;
        isActive = true;
        canvasGroupThis.alpha = 1.0f;
        canvasGroupIcon.alpha = 1.0f;
        ntTimerFadeOut.SetMin();
        ntTimerOneLoop.SetMin();

        // EXIT reuses the default message text. A mode that matches none of these checks keeps
        // whatever text was shown before.
        if (saveMode == SaveAndLoadManager.SAVE_MODE.DEFAULT)
        {
            textSaving.text = LanguageManager.GetEntry("ui_ingame_saveinfo_msg_saving_default");
        }
        if (saveMode == SaveAndLoadManager.SAVE_MODE.AUTO)
        {
            textSaving.text = LanguageManager.GetEntry("ui_ingame_saveinfo_msg_saving_auto");
        }
        if (saveMode == SaveAndLoadManager.SAVE_MODE.QUICK)
        {
            textSaving.text = LanguageManager.GetEntry("ui_ingame_saveinfo_msg_saving_quick");
        }
        if (saveMode == SaveAndLoadManager.SAVE_MODE.EXIT)
        {
            textSaving.text = LanguageManager.GetEntry("ui_ingame_saveinfo_msg_saving_default");
        }
    }

    public void SetSavingFinished()
    {
        isSaving = false;
        textSaving.text = LanguageManager.GetEntry("ui_ingame_saveinfo_msg_saving_successful");
    }
}
