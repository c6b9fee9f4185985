/*
 * Drives eye blinking as a two-phase cycle that AnimalLookController runs each update: a wait
 * timer leads into a blink, a short timer ends it, and each switch calls back ResetBlinking to
 * swap the face material.
 */
using UnityEngine;

public class AnimalFaceController
{
    public bool IsEnabled = true;

    public bool IsBlinking = false;

    bool isToBlinking = true;

    public SyncTimerCoolDown syncTimerCDBlinkTo = new SyncTimerCoolDown(6f);

    public SyncTimerCoolDown syncTimerCDBlinkFrom = new SyncTimerCoolDown(0.1f);

    public void UpdateAnimalFaceController(AnimalLookController animalLookController)
    {
        // While disabled, neither timer advances, so the cycle is held where it stopped.
        if (!IsEnabled)
        {
            return;
        }

        // isToBlinking being true means the code is waiting for the next blink; false means a
        // blink is showing.
        if (isToBlinking)
        {
            syncTimerCDBlinkTo.Update(false);
            if (syncTimerCDBlinkTo.CheckWithReset())
            {
                IsBlinking = true;
                isToBlinking = false;

                animalLookController.ResetBlinking(this, IsBlinking);

                // The next wait is drawn between 4 and 6.5 seconds, so blinks do not fall on a
                // fixed rhythm.
                syncTimerCDBlinkTo.MaxTime = UnityEngine.Random.Range(4f, 6.5f);
            }
        }
        else
        {
            syncTimerCDBlinkFrom.UpdateAsync();
            if (syncTimerCDBlinkFrom.CheckWithReset())
            {
                IsBlinking = false;
                isToBlinking = true;

                animalLookController.ResetBlinking(this, IsBlinking);
            }
        }
    }

    public void EnableBlinking(AnimalLookController animalLookController, bool isEnabled)
    {
        IsEnabled = isEnabled;
    }
}
