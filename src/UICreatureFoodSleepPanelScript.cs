/*
 * Refreshes a creature status panel with food, sleep and mood bars, their percentage texts, a mood
 * face and a captive lock icon, all read from a CreatureStatusController.
 * ReInitFromCreatureStatusController is the entry point: it stops early when there is no food
 * controller, then fills food, sleep and mood in that order. SetEnabled only stores a flag, so the
 * normal or disabled colour gradient takes effect on the next refresh. The food and sleep bars
 * keep their lowest fraction, set by FOOD_BORDER and SLEEP_BORDER, for the "under" state shown
 * when the main value reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICreatureFoodSleepPanelScript : MonoBehaviour
{
    [SerializeField] private Sprite spriteMoodGood = null;
    [SerializeField] private Sprite spriteMoodDefault = null;
    [SerializeField] private Sprite spriteMoodBad = null;

    [SerializeField] private Image imageIconFood = null;
    [SerializeField] private Image imageHealthFood = null;
    [SerializeField] private TMPro.TextMeshProUGUI textFood = null;

    [SerializeField] private Image imageIconSleep = null;
    [SerializeField] private Image imageHealthSleep = null;
    [SerializeField] private TMPro.TextMeshProUGUI textSleep = null;
    [SerializeField] private TMPro.TextMeshProUGUI textOverSleep = null;

    [SerializeField] private TMPro.TextMeshProUGUI textMood = null;
    [SerializeField] private Image imageBarMood = null;
    [SerializeField] private Image imageMood = null;
    [SerializeField] private CanvasGroup canvasGroupMood = null;
    [SerializeField] private Image imageMoodLocked = null;

    private bool isEnabled = false;

    /// <summary>
    /// Fraction of the food bar kept for the underfed range; a food value of 0.5 fills 0.25 + 0.5 ×
    /// 0.75 = 0.625.
    /// </summary>
    public float FOOD_BORDER = 0.25f;
    public float SLEEP_BORDER = 0.25f;
    public float MOOD_BORDER = 0.25f;

    public void ReInitFromCreatureStatusController(CreatureStatusController statusController)
    {
        if(statusController.StatusFoodController == null)
        {
            return;
        }

        // Alpha 0 only hides the mood group; mood is still calculated for every controller.
        canvasGroupMood.alpha = statusController is NpcStatusController ? 1f : 0f;

        CalcualteFood(statusController);
        CalcualteSleep(statusController);      
        CalcualteMood(statusController);

        if (imageMoodLocked != null)
        {
            imageMoodLocked.enabled = statusController.IsCaptive();
        }        
    }

    public void SetEnabled(bool isEnabled)
    {
        this.isEnabled = isEnabled;
    }

    private void CalcualteFood(CreatureStatusController statusController)
    {
        var foodValue = statusController.StatusFoodController.GetRightMappedValue01();
        var underFoodValue = statusController.StatusFoodController.GetUnderFoodValue01();

        // Exactly zero food switches the bar to the underfed display, using the reserved lower
        // part.
        if(foodValue != 0f)
        {
            if(textFood != null) textFood.text = ((int)Mathf.Round(foodValue * 100f)) + "%";
            imageHealthFood.fillAmount = FOOD_BORDER + foodValue * (1f - FOOD_BORDER);
            imageHealthFood.color = isEnabled ? MainManager.Constants.GRADIENT_FOOD_CONTROLLER.Evaluate(foodValue) : MainManager.Constants.GRADIENT_FOOD_CONTROLLER_DISABLED.Evaluate(foodValue);
        }
        else
        {
            if (textFood != null) textFood.text = "!";            
            imageHealthFood.color = isEnabled ? MainManager.Constants.GRADIENT_FOOD_CONTROLLER.Evaluate(0f) : MainManager.Constants.GRADIENT_FOOD_CONTROLLER_DISABLED.Evaluate(0f);            
            // Stays within the reserved band, so an under value of 0.4 fills 0.4 × 0.25 = 0.1.
            imageHealthFood.fillAmount = underFoodValue * FOOD_BORDER;
        }

        // Keeps at least a sliver of bar visible; an under value of 0 still fills 0.01.
        imageHealthFood.fillAmount = Mathf.Clamp(imageHealthFood.fillAmount, 0.01f, 1f);
    }

    private void CalcualteSleep(CreatureStatusController statusController)
    {
        var sleepValue = statusController.StatusSleepController.GetRightMappedValue01();
        var underSleepValue = statusController.StatusSleepController.GetUnderSleepValue01();
        var overSleepValue = statusController.StatusSleepController.GetOverSleepValue01();

        if (sleepValue != 0f)
        {
            // Any oversleep replaces the percentage with "++".
            if (textSleep != null) textSleep.text = (overSleepValue != 0f) ? "++" : (((int)Mathf.Round(sleepValue * 100f)) + "%");
            imageHealthSleep.fillAmount = SLEEP_BORDER + sleepValue * (1f - SLEEP_BORDER);
            imageHealthSleep.color = isEnabled ? MainManager.Constants.GRADIENT_FOOD_CONTROLLER.Evaluate(sleepValue) : MainManager.Constants.GRADIENT_FOOD_CONTROLLER_DISABLED.Evaluate(sleepValue);
        }
        else
        {
            if (textSleep != null) textSleep.text = "!";
            imageHealthSleep.color = isEnabled ? MainManager.Constants.GRADIENT_FOOD_CONTROLLER.Evaluate(0f) : MainManager.Constants.GRADIENT_FOOD_CONTROLLER_DISABLED.Evaluate(0f);            
            imageHealthSleep.fillAmount = underSleepValue * SLEEP_BORDER;
        }

        imageHealthSleep.fillAmount = Mathf.Clamp(imageHealthSleep.fillAmount, 0.01f, 1f);

        if (textOverSleep != null)
        {
            // Oversleep below 0.2 shows no plus signs.
            if (overSleepValue < 0.2f)
            {
                textOverSleep.text = string.Empty;
            }
            else
            {
                int overSleepSigns = 1;
                // Sign count is 1 + floor(overSleepValue × 3), clamped to 1..3: 0.5 gives 2, 0.7
                // gives 3, and 1.0 gives 4, which is clamped to 3.
                overSleepSigns += (int)(overSleepValue * 3f);
                overSleepSigns = Mathf.Clamp(overSleepSigns, 1, 3);

                textOverSleep.text = string.Empty;
                for (int i = 0; i < overSleepSigns; i++)
                {
                    textOverSleep.text += "+";
                }
            }
        }
    }

    private void CalcualteMood(CreatureStatusController statusController)
    {
        var moodValue = statusController.StatusMoodController.GetValue01();

        if (textMood != null)
        {
            textMood.text = ((int)Mathf.Round(moodValue * 100f)) + "%";
        }

        // Colour is sampled on mood rescaled above MOOD_BORDER: 0.625 gives (0.625 − 0.25) / 0.75
        // = 0.5, and any mood below the border samples at 0.
        imageBarMood.color = isEnabled ? MainManager.Constants.GRADIENT_FOOD_CONTROLLER.Evaluate((Mathf.Clamp01((moodValue - MOOD_BORDER) / (1f - MOOD_BORDER)))) : MainManager.Constants.GRADIENT_FOOD_CONTROLLER_DISABLED.Evaluate((Mathf.Clamp01((moodValue - MOOD_BORDER) / (1f - MOOD_BORDER))));
        // Unlike food and sleep, the mood bar fill is the raw mood value with no reserved band.
        imageBarMood.fillAmount = moodValue;
        imageBarMood.fillAmount = Mathf.Clamp(imageBarMood.fillAmount, 0.01f, 1f);

        // Below MOOD_BORDER the face is bad, below 0.35 it is default, and otherwise it is good;
        // if MOOD_BORDER is 0.35 or more, the default face never shows.
        if(moodValue < MOOD_BORDER)
        {
            imageMood.sprite = spriteMoodBad;
        }
        else if(moodValue < 0.35f)
        {
            imageMood.sprite = spriteMoodDefault;
        }
        else
        {
            imageMood.sprite = spriteMoodGood;
        }
    }
}
