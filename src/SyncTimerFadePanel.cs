/*
 * State machine driven by IsHold and real frame time. While held it waits TimeStart, then fades in
 * over TimeFade and holds; when released it fades back out to NULL. The ifs run in sequence, so
 * one call can pass through several states. A fade reverses from its current level rather than
 * restarting.
 */
using UnityEngine;

[System.Serializable]
public class SyncTimerFadePanel //Update //für: Waypoints / Inventar / etc
{
    public enum STATE
    {
        NULL,
        START,
        FADE_IN,
        HOLD,
        FADE_OUT,
    }

    [SerializeField]
    public float TimeStart;

    [SerializeField]
    public float TimeFade;

    public bool IsHold; 

    /// <summary>
    /// currentTime counts the start delay, while currentFadeTime runs between 0 and TimeFade and is
    /// what GetFade01 reports.
    /// </summary>
    float currentTime;
    float currentFadeTime;

    public STATE State { get; private set; }

    public SyncTimerFadePanel(float timeStart, float timeFade)
    {
        TimeStart = timeStart;
        TimeFade = timeFade;

        State = STATE.NULL;
    }

    public void UpdateAsync()
    {
        if (IsHold)
        {
            if (State == STATE.NULL) 
            {
                currentTime = 0;
                State = STATE.START;
            }

            if (State == STATE.START)
            {
                currentTime += Time.deltaTime;
                // Because the code falls through, the same call already adds this frame to the
                // fade.
                if (currentTime >= TimeStart) State = STATE.FADE_IN;
            }

            // Holding again during a fade out resumes fading in from the current level.
            if (State == STATE.FADE_OUT)
                State = STATE.FADE_IN;

            if (State == STATE.FADE_IN)
            {
                currentFadeTime += Time.deltaTime;
                if (currentFadeTime >= TimeFade)
                {
                    currentFadeTime = TimeFade;
                    State = STATE.HOLD;
                }
            }
        }
        else 
        {
            if (State == STATE.HOLD)
            {
                State = STATE.FADE_OUT;
                // Leaving HOLD, the fade out starts from the full TimeFade.
                currentFadeTime = TimeFade;
            }

            // When released during the start delay nothing has faded in yet, so it returns to NULL
            // with no fade out.
            if (State == STATE.START) //Instant Hide...
            {
                currentTime = 0;
                State = STATE.NULL;
            }

            if (State == STATE.FADE_IN)
                State = STATE.FADE_OUT;

            if (State == STATE.FADE_OUT)
            {
                currentFadeTime -= Time.deltaTime;
                if (currentFadeTime <= 0)
                {
                    currentFadeTime = 0;
                    State = STATE.NULL;
                }
            }
        }
    }

    public void Reset()
    {
        currentTime = 0;
        currentFadeTime = 0;
        State = STATE.NULL;
    }

    public float GetFade01()
    {
        // TimeFade 0.5 and currentFadeTime 0.2 give 0.4.
        return currentFadeTime / TimeFade;
    }
}
