/*
 * Lists the entries of MainManager.ExceptionHandler.ExceptionInfos as colored text slots. Slot
 * instances are reused, and more are created from a hidden prefab when needed. UpdateLog runs when
 * the panel is reopened or the log is cleared, not every frame. The button that opens the log
 * folder is disabled after use. Update enables it again once its cooldown timer reports done, and
 * closing the panel enables it at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIExceptionHandler : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI textTitle;

	[SerializeField]
	private GameObject prefabSlot;

	[SerializeField]
	private RectTransform parentSlots;

	[SerializeField]
	private Scrollbar scrollBar;

    [SerializeField]
    private List<UIExceptionHandlerSlot> uiSlots = new List<UIExceptionHandlerSlot>();

    /// <summary>
    /// Cooldown restarted by ButtonActionOpenLogFile. Update enables the log button again once
    /// Check reports true.
    /// </summary>
    private SyncTimerCoolDown syncTimerOpenLog = new SyncTimerCoolDown(3f);

    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonLogFile;

    /// <summary>
    /// Entry count at the last UpdateLog. Slot visibility is reset only when the count differs.
    /// </summary>
    private int lastCount;

    public UIExceptionHandler()
    {
    }

    public void Init()
	{
		// Hides the template so that only cloned slots are shown.
		this.prefabSlot.gameObject.SetActive(false);
		this.SetNull();
	}

	public void ReInit()
	{
		base.gameObject.SetActive(true);
		this.UpdateLog();
	}

	private void UpdateLog()
	{
		// When the count changes, every slot is hidden and then each needed one is shown again, so
		// leftover slots from a longer earlier log stay hidden. Example: with 5 slots and a log
		// that shrinks to 2, slots 2 to 4 stay hidden.
		bool countChanged = this.lastCount != MainManager.ExceptionHandler.ExceptionInfos.Count;
		this.lastCount = MainManager.ExceptionHandler.ExceptionInfos.Count;
		if (countChanged)
		{
			foreach (UIExceptionHandlerSlot uiexceptionHandlerSlot in this.uiSlots)
			{
				uiexceptionHandlerSlot.gameObject.SetActive(false);
			}
		}
		for (int i = 0; i < MainManager.ExceptionHandler.ExceptionInfos.Count; i++)
		{
			// Reuses slot i if it exists. Otherwise a new slot is created from prefabSlot under
			// parentSlots.
			UIExceptionHandlerSlot component = (i < this.uiSlots.Count) ? this.uiSlots[i] : UITools.CreateAndLinkPanelPrefab<UIExceptionHandlerSlot>(this.prefabSlot, this.parentSlots, this.uiSlots);
			if (countChanged)
			{
				component.gameObject.SetActive(true);
			}
            // Warnings get one color tag and every other log type gets another. Each text is the
            // message, ID and stack trace, separated by spaces and set in bold.
            if (MainManager.ExceptionHandler.ExceptionInfos[i].LogType == LogType.Warning)
			{
                component.TextTitle.text = string.Concat(new object[]
				{
					"<b><color=#FFC000FF>",
                    MainManager.ExceptionHandler.ExceptionInfos[i].LogString,
					" ",
                    MainManager.ExceptionHandler.ExceptionInfos[i].ID,
					" ",
                    MainManager.ExceptionHandler.ExceptionInfos[i].StrackTrace,
					"</color></b>"
				});
			}
			else
			{
                component.TextTitle.text = string.Concat(new object[]
				{
					"<b><color=#F02800FF>",
                    MainManager.ExceptionHandler.ExceptionInfos[i].LogString,
					" ",
                    MainManager.ExceptionHandler.ExceptionInfos[i].ID,
					" ",
                    MainManager.ExceptionHandler.ExceptionInfos[i].StrackTrace,
					"</color></b>"
				});
			}
			// Rebuilds the layout at once so that each text's size, and then the container's,
			// match the new content in this frame.
			LayoutRebuilder.ForceRebuildLayoutImmediate(component.TextTitle.rectTransform);
		}
		LayoutRebuilder.ForceRebuildLayoutImmediate(this.parentSlots);
	}

    private void Update()
    {
        this.syncTimerOpenLog.UpdateAsync();
        if (this.syncTimerOpenLog.Check() && !this.uiButtonLogFile.IsEnabled)
        {
            this.uiButtonLogFile.SetEnabled(true);
        }
    }

    public void ButtonActionClose()
	{
		this.SetNull();
		AudioKeys.PlayWithOutRandom("aui_ui_click00");
        this.uiButtonLogFile.SetEnabled(true);
    }

	public void ButtonActionClear()
	{
		MainManager.ExceptionHandler.ClearLog();
		this.UpdateLog();
		AudioKeys.PlayWithOutRandom("aui_ui_click00");
    }

    /// <summary>
    /// Builds a folder path from the AppData environment variable, one level up, then LocalLow, the
    /// company name and the product name, and opens it with Application.OpenURL. On success the
    /// button is disabled and the cooldown restarts. Any exception is swallowed and leaves the
    /// button unchanged.
    /// </summary>
    public void ButtonActionOpenLogFile()
    {
        try
        {
            string location = UIExceptionHandler.CombinePaths(new string[]
            {
                Environment.GetEnvironmentVariable("AppData"),
                "..",
                "LocalLow",
                Application.companyName,
                Application.productName
            });
            Application.OpenURL(location);
            this.uiButtonLogFile.SetEnabled(false);
            this.syncTimerOpenLog.SetMin();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Applies Path.Combine to the parts from left to right. Null input returns null, and an empty
    /// array throws IndexOutOfRangeException at paths[0].
    /// </summary>
    public static string CombinePaths(params string[] paths)
    {
        if (paths == null)
        {
            return null;
        }
        string combinedPath = paths[0];
        for (int i = 1; i < paths.Length; i++)
        {
            combinedPath = System.IO.Path.Combine(combinedPath, paths[i]);
        }
        return combinedPath;
    }

    public void SetNull()
	{
		base.gameObject.SetActive(false);
	}
}
