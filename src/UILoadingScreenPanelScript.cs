/*
 * Drives a loading-screen overlay that fades in and out around loading and exit phases. Callers
 * begin and end each phase with the Start/Finish methods. Update then advances one shared fade
 * timer each frame, sets the fade image's alpha from acFade, and shows or hides the background
 * image once the timer passes its midpoint. Load and exit phases share syncTimerCDFade and
 * halfReached, so every Start/Finish method resets halfReached, and all but FinishExitScreen
 * restart the timer. A progress value is mapped into the range set by SetUpLoadBorders to size the
 * bar and write the percent text. BackGroundImageChanger supplies a shuffled sprite queue that the
 * CheckBackGroundChange coroutine cross-fades through.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UILoadingScreenPanelScript : MonoBehaviour
{
    /// <summary>
    /// Update and the Start/Finish methods move a load through ONSTART, LOADINIG, ONFINISH and back
    /// to FINISHED; FINISHED is the value 0, so a new component starts in it.
    /// </summary>
    public enum LOAD_STATE
    {
        FINISHED,
        ONSTART,
        LOADINIG,
        ONFINISH,
        // The idle state, also the one after finishing, as the waiting loaders call it.
        NULL = FINISHED,
    }

    /// <summary>
    /// Exit runs ONSTART, then LOADINIG once the fade passes halfway, where it stays until
    /// FinishExitScreen sets ONFINISH, and reaches FINISHED when the timer's Check passes.
    /// </summary>
    public enum EXIT_STATE
    {
        FINISHED,
        ONSTART,
        LOADINIG,
        ONFINISH,
        NULL = FINISHED,
    }

    // Unity Inspector
    [Space]
    [SerializeField] private Color colorLoadBarNormal;
    [SerializeField] private Color colorLoadBarSendData;
    [SerializeField] private Color colorNormal;
    [SerializeField] private Color colorError;

    [Space]
    [SerializeField] private Image imageRotate;
    [SerializeField] private Image imageLoadBar;
    [SerializeField] private RectTransform rectTransformFill;
    [SerializeField] private TextMeshProUGUI textLoading;
    [SerializeField] private TextMeshProUGUI textProgress;
    [SerializeField] private TextMeshProUGUI textSpeedNotAllowed;

    [Space]
    [SerializeField] private SyncTimerCoolDown syncTimerCDFade = new SyncTimerCoolDown(1.0f);
    /// <summary>
    /// Controls how long the fast-mode notice stays visible after ActiveSpeedInfo.
    /// </summary>
    [SerializeField] private SyncTimerCoolDown syncTimerSpeedNotAllowed = new SyncTimerCoolDown(3.5f);

    [Space]
    [SerializeField] private Image imageBackGound;
    [SerializeField] private BackGroundImageChanger BackGroundImageChanger = new BackGroundImageChanger();
    [SerializeField] private Image imageBackGoundRealImage;
    [SerializeField] private Image imageBackGoundRealImageConvert;

    [Space]
    [SerializeField] private Image imageFade;
    [SerializeField] private AnimationCurve acFade;

    // Public
    public LOAD_STATE LoadState { get; private set; }
    public EXIT_STATE ExitState { get; private set; }
    /// <summary>
    /// While true, Update spins imageRotate every frame whatever the load or exit state is.
    /// </summary>
    public bool UpdateRotation;

    // Private
    private bool halfReached;
    /// <summary>
    /// The bar fraction that a progress value of 0 maps to; maxBorder is the fraction that 1 maps
    /// to.
    /// </summary>
    private float minBorder;
    private float maxBorder;

    // externe
    //=======================================
    // exit
    public void StartExitScreen()
    {
        // Leaves LoadState and the background list alone and only starts the exit fade.
        textSpeedNotAllowed.enabled = false;
        syncTimerCDFade.SetMin();
        imageFade.gameObject.SetActive(true);
        this.ExitState = EXIT_STATE.ONSTART;
        this.halfReached = false;
    }

    public void FinishExitScreen()
    {
        // Does not call SetMin, so the closing fade continues from wherever the exit start phase
        // left the timer.
        this.ExitState = EXIT_STATE.ONFINISH;
        this.halfReached = false;
    }

    // load
    public void StartLoadScreen()
    {
        // Runs first so the background shows StartSprite and the change interval counts from now.
        this.ResetBackGround();
        // The localized notice is prepared here but stays hidden until ActiveSpeedInfo enables it.
        textSpeedNotAllowed.text = LanguageManager.ReplaceColors(LanguageManager.GetEntry("tooltip_loadingscreen_fastmode"), true, MainManager.Constants.COLOR_KEY_TEXT);
        textSpeedNotAllowed.enabled = false;
        syncTimerCDFade.SetMin();
        this.halfReached = false;
        imageFade.gameObject.SetActive(true);
        this.LoadState = LOAD_STATE.ONSTART;
    }

    public void FinishLoadScreen()
    {
        // The fade image is enabled again because the ONSTART phase disabled it when it finished.
        syncTimerCDFade.SetMin();
        this.halfReached = false;
        imageFade.gameObject.SetActive(true);
        this.LoadState = LOAD_STATE.ONFINISH;
    }

    // backGund 
    public void CreateNewRandomBackGroundList()
    {
        this.BackGroundImageChanger.CreateNewRandomList();
    }

    //update
    private void Update()
    {
        // speed info
        syncTimerSpeedNotAllowed.UpdateAsync();
        // This check runs every frame, whatever the load state is, so the notice hides on time
        // even while idle.
        if (syncTimerSpeedNotAllowed.Check() == true)
        {
            textSpeedNotAllowed.enabled = false;
        }

        // load fade
        if (this.LoadState == LOAD_STATE.ONSTART)
        {
            syncTimerCDFade.UpdateAsync();
            float time = syncTimerCDFade.GetValue01Clamped();
            // Music volume falls as the fade advances; a fade value of 0.3 gives volume 0.7.
            AudioManager.SetBackGroundMusicVolume(1 - time);

            // backg
            if (time > 0.5f && this.halfReached == false)
            {
                this.halfReached = true;
                imageBackGound.gameObject.SetActive(true);
                time = 0.5f;
                syncTimerCDFade.SetTimeFactor(0.5f);
            }

            // The phase ends on the timer's Check rather than on the clamped value; the alpha
            // below is still written to the now hidden image.
            if (syncTimerCDFade.Check() == true)
            {
                this.LoadState = LOAD_STATE.LOADINIG;
                imageFade.gameObject.SetActive(false);
            }
            Color color = imageFade.color;
            // The curve, not the raw timer value, sets how opaque the overlay is at each point of
            // the fade.
            color.a = this.acFade.Evaluate(time);
            imageFade.color = color;
        }

        if (this.LoadState == LOAD_STATE.ONFINISH)
        {
            // Mirrors the start phase, but hides the background at the midpoint and leaves the
            // music volume alone.
            syncTimerCDFade.UpdateAsync();
            float time = syncTimerCDFade.GetValue01Clamped();

            // backgr
            if (time > 0.5f && this.halfReached == false)
            {
                this.halfReached = true;
                imageBackGound.gameObject.SetActive(false);
                time = 0.5f;
                syncTimerCDFade.SetTimeFactor(0.5f);
            }
            if (syncTimerCDFade.Check() == true)
            {
                this.LoadState = LOAD_STATE.FINISHED;
                imageFade.gameObject.SetActive(false);
            }
            Color color = imageFade.color;
            color.a = this.acFade.Evaluate(time);
            imageFade.color = color;
        }

        // exit fade
        if (this.ExitState == EXIT_STATE.ONSTART)
        {
            syncTimerCDFade.UpdateAsync();
            float time = syncTimerCDFade.GetValue01Clamped();

            // bg
            if (time > 0.5f && this.halfReached == false)
            {
                this.halfReached = true;
                imageBackGound.gameObject.SetActive(true);
                time = 0.5f;
                syncTimerCDFade.SetTimeFactor(0.5f);
            }

            // This can only be true on a later frame than the midpoint step above, which clamps
            // time to 0.5. So the exit start phase ends one frame after the background appears,
            // with the overlay left active at the curve's midpoint value.
            if (time > 0.5f)
            {
                time = 0.5f;
                syncTimerCDFade.SetTimeFactor(0.5f);
                this.ExitState = EXIT_STATE.LOADINIG;
            }
            Color color = imageFade.color;
            color.a = this.acFade.Evaluate(time);
            imageFade.color = color;
        }

        if (this.ExitState == EXIT_STATE.ONFINISH)
        {
            syncTimerCDFade.UpdateAsync();
            float time = syncTimerCDFade.GetValue01Clamped();
            // halfReached was cleared by FinishExitScreen, so the background is hidden on the
            // first frame this phase sees a value past 0.5.
            if (time > 0.5f && this.halfReached == false)
            {
                this.halfReached = true;
                imageBackGound.gameObject.SetActive(false);
                time = 0.5f;
                syncTimerCDFade.SetTimeFactor(0.5f);
            }

            if (syncTimerCDFade.Check() == true)
            {
                imageFade.gameObject.SetActive(false);
                this.ExitState = EXIT_STATE.FINISHED;
            }
            Color color = imageFade.color;
            color.a = this.acFade.Evaluate(time);
            imageFade.color = color;
        }

        if (UpdateRotation)
        {
            UpdateLoadImage();
        }
    }

    //=======================================

    public void ActiveSpeedInfo()
    {
        // Restarting the timer means repeated calls keep the notice visible for the full 3.5 s
        // default from the latest call.
        textSpeedNotAllowed.enabled = true;
        syncTimerSpeedNotAllowed.SetMin();
    }

    public void UpdateTextError(string text)
    {
        // The error color stays until an UpdateTextt call restores colorNormal.
        textLoading.color = this.colorError;
        textLoading.text = text;
    }

    public void UpdateLoadImage()
    {
        // Rotates 100 degrees per second, in the negative direction about the z axis, so the speed
        // does not depend on frame rate.
        imageRotate.transform.Rotate(new Vector3(0, 0, 1), Time.deltaTime * -100);
    }

    public void SetLoadBarColor(bool isNormal)
    {
        // True selects the normal bar color and false selects the send-data color.
        if (isNormal == true)
        {
            imageLoadBar.color = colorLoadBarNormal;
        }
        else
        {
            imageLoadBar.color = colorLoadBarSendData;
        }
    }

    private void SetFillAmount(float value)
    {
        // 490 is the full bar width, so 0.5 gives a width of 245; the height is kept.
        rectTransformFill.sizeDelta = new Vector2(value * 490f, rectTransformFill.sizeDelta.y);
    }

    /// <summary>
    /// Lets each loading stage map its own 0..1 progress onto a sub-range of the bar.
    /// </summary>
    public void SetUpLoadBorders(float min, float max)
    {
        minBorder = min;
        maxBorder = max;
    }

    public void UpdateTextt(string text, float value)
    {
        textLoading.color = this.colorNormal;
        textLoading.text = text;

        UpdateValue(value);
    }

    public void UpdateTextt(string text)
    {
        textLoading.color = this.colorNormal;
        textLoading.text = text;
    }

    public void UpdateValue(float value)
    {
        // With min 0.2, max 0.6 and value 0.5, val is 0.4, the bar width is 196 and the text reads
        // "40%". The int cast truncates, so 0.999 shows "99%".
        float val = minBorder + (value * (maxBorder - minBorder));
        SetFillAmount(val);
        textProgress.text = (int)(val * 100f) + "%";
    }

    public void ResetBackGround()
    {
        // Both timestamps are zeroed, then LastTimeStamp is set to now, so the first change waits
        // a full TimeToCheckChange.
        this.BackGroundImageChanger.ResetToNull();
        this.BackGroundImageChanger.LastTimeStamp = Time.time;

        imageBackGoundRealImage.sprite = this.BackGroundImageChanger.StartSprite;
        // The overlay image is made transparent so only the base sprite shows.
        imageBackGoundRealImageConvert.color = new Color(1f, 1f, 1f, 0f);
    }

    /// <summary>
    /// Coroutine that returns at once when the queue is empty or the interval has not passed.
    /// Otherwise it takes the first queued sprite into the overlay image and raises its alpha
    /// linearly over TimeSwitchImage. It then copies the sprite to the base image and clears the
    /// overlay. With TimeSwitchImage 1.5, alpha is 0.5 at 0.75 s.
    /// </summary>
    public IEnumerator CheckBackGroundChange()
    {
        if (this.BackGroundImageChanger.BackGroundSpritesRandom.Count == 0)
        {
            yield break;
        }

        if (this.BackGroundImageChanger.CheckChange() == false)
        {
            yield break;
        }

        imageBackGoundRealImageConvert.sprite = this.BackGroundImageChanger.BackGroundSpritesRandom[0];
        // Consumed sprites are removed, so once the queue empties no change happens until
        // CreateNewRandomList refills it.
        this.BackGroundImageChanger.BackGroundSpritesRandom.RemoveAt(0);

        this.BackGroundImageChanger.LastTimeStampImageChange = Time.time;
        while (Time.time < this.BackGroundImageChanger.LastTimeStampImageChange + BackGroundImageChanger.TimeSwitchImage)
        {
            float value = (Time.time - this.BackGroundImageChanger.LastTimeStampImageChange) / BackGroundImageChanger.TimeSwitchImage;
            Color co = imageBackGoundRealImageConvert.color;
            co.a = value;
            imageBackGoundRealImageConvert.color = co;
            yield return null;
        }

        // Moving the sprite to the base image frees the overlay for the next cross-fade.
        imageBackGoundRealImage.sprite = imageBackGoundRealImageConvert.sprite;
        imageBackGoundRealImageConvert.color = new Color(1f, 1f, 1f, 0f);
        yield return null;
    }
}

/// <summary>
/// Holds the sprite pool, the queue built from it, and the timestamps that pace background changes.
/// </summary>
[System.Serializable]
public class BackGroundImageChanger
{
    [SerializeField]
    public Sprite StartSprite;

    [SerializeField]
    public float TimeToCheckChange = 2.0f;
    public float LastTimeStamp;

    [SerializeField]
    public float TimeSwitchImage = 1.5f;
    public float LastTimeStampImageChange;

    [SerializeField]
    public List<Sprite> BackGroundSprites = new List<Sprite>();

    public List<Sprite> BackGroundSpritesRandom = new List<Sprite>();

    public void CreateNewRandomList()
    {
        this.BackGroundSpritesRandom.Clear();
        foreach (Sprite sprite in this.BackGroundSprites)
        {
            this.BackGroundSpritesRandom.Add(sprite);
        }
        // TRandom.ShuffleListRandom is given the list itself, and this method relies on it being
        // shuffled in place.
        TRandom.ShuffleListRandom(this.BackGroundSpritesRandom);

        List<Sprite> listCopy = new List<Sprite>(this.BackGroundSpritesRandom);
        // Appends the shuffled order three more times, so the queue holds four rounds in one
        // repeating order; a pool of 5 sprites gives 20 entries.
        for (int i = 0; i < 3; i++)
        {
            foreach (Sprite sprite in listCopy)
            {
                this.BackGroundSpritesRandom.Add(sprite);
            }
        }

        this.LastTimeStamp = Time.time;
    }

    public bool CheckChange()
    {
        // Returns true at most once per TimeToCheckChange seconds, because a true result moves the
        // stamp to now.
        if (Time.time > this.LastTimeStamp + this.TimeToCheckChange)
        {
            this.LastTimeStamp = Time.time;
            return true;
        }
        return false;
    }

    public void ResetToNull()
    {
        this.LastTimeStamp = 0;
        this.LastTimeStampImageChange = 0;
    }
}
