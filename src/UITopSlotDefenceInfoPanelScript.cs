/*
 * Shows a breakdown of the main player's defence and mood values, each with a sign and coloured by
 * MoodManager. UITopSlotDefencePanelScript calls ReInit to refresh it. Visibility is controlled by
 * alpha alone, and Update uses alpha to decide whether to tick a cooldown that paces recounting
 * the equipment points total; while the panel is hidden, the cooldown is set back to max.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using Databrain.Attributes;

public class UITopSlotDefenceInfoPanelScript : MonoBehaviour
{
    [SerializeField, LabeledObject(HeaderName = "Defence Info Classes")]
    private CanvasGroup canvasGroup;
    [SerializeField, LabeledObject(HeaderName = "Defence Info Classes")]
    private RectTransform rectTransformPanel;
    [SerializeField, LabeledObject(HeaderName = "Defence Info Classes")]
    private Gradient gradientColor;
    [SerializeField, LabeledObject(HeaderName = "Defence Info Classes")]
    private Gradient gradientColorText;

    [SerializeField, LabeledObject(HeaderName = "Defence Info Texts")]
    private TextMeshProUGUI textSafetyNpcsEquipment;
    [SerializeField, LabeledObject(HeaderName = "Defence Info Texts")]
    private TextMeshProUGUI textSafetyBuildComponents;
    [SerializeField, LabeledObject(HeaderName = "Defence Info Texts")]
    private TextMeshProUGUI textSafetyPets;
    [SerializeField, LabeledObject(HeaderName = "Defence Info Texts")]
    private TextMeshProUGUI textSafetyNpcsCount;
    [SerializeField, LabeledObject(HeaderName = "Defence Info Texts")]
    private TextMeshProUGUI textSafetyTotal;
    [SerializeField, LabeledObject(HeaderName = "Defence Info Texts")]
    private TextMeshProUGUI textMoodValueTotal;
    [SerializeField, LabeledObject(HeaderName = "Defence Info Texts")]
    private TextMeshProUGUI textEquipmentPointsValueTotal;


    /// <summary>
    /// Built with 1.5; it paces how often Update recomputes the equipment points total.
    /// </summary>
    SyncTimerCoolDown sCoolDown = new SyncTimerCoolDown(1.5f);

    public void ReInit()
    {
        // Looked up by the main owner id; every value below comes from this one entry.
        MoodFunctions.GlobalDefenceInfo globalMood = MoodManager.GlobalDefenceInfos[NTSettings.MAIN_OWNER_ID];

        textSafetyNpcsEquipment.text = GetPreMod(globalMood.NpcDefenceValue) + globalMood.NpcDefenceValue.ToString("0.0");
        textSafetyBuildComponents.text = GetPreMod(globalMood.BuildComponentsDefenceValue) + globalMood.BuildComponentsDefenceValue.ToString("0.0");
        textSafetyPets.text = GetPreMod(globalMood.PetDefenceValue) + globalMood.PetDefenceValue.ToString("0.0");
        // FinalWantValue is negated before display: want 2.5 shows "-2.5" in the negative colour,
        // and want -1 shows "+1.0".
        textSafetyNpcsCount.text = GetPreMod(-globalMood.FinalWantValue) + (-globalMood.FinalWantValue).ToString("0.0");
        textSafetyTotal.text = GetPreMod(globalMood.FinalDefenceValue) + globalMood.FinalDefenceValue.ToString("0.0");
        // The mood value uses the default ToString, not the fixed one-decimal format used above.
        textMoodValueTotal.text = GetPreMod(globalMood.FinalMoodValue) + globalMood.FinalMoodValue.ToString();

        textSafetyNpcsEquipment.color = MoodManager.GetMoodColor(globalMood.NpcDefenceValue);
        textSafetyBuildComponents.color = MoodManager.GetMoodColor(globalMood.BuildComponentsDefenceValue);
        textSafetyPets.color = MoodManager.GetMoodColor(globalMood.PetDefenceValue);
        textSafetyNpcsCount.color = MoodManager.GetMoodColor(-globalMood.FinalWantValue);
        textSafetyTotal.color = MoodManager.GetMoodColor(globalMood.FinalDefenceValue);
        textMoodValueTotal.color = MoodManager.GetMoodColor(globalMood.FinalMoodValue);
    }

    //Using canvasgroup.disable for active state
    public void SetVisible(bool isVisible)
    {
        // Only alpha changes, so the GameObject stays active and Update keeps running. SetVisible
        // writes only 0 or 1, which the exact comparison in Update relies on.
        canvasGroup.alpha = isVisible ? 1 : 0;
    }

    /// <summary>
    /// Adds "+" only for positive values. Negatives already carry a minus sign from ToString, and
    /// zero gets no sign, so 0 shows as "0.0".
    /// </summary>
    private string GetPreMod(float value)
    {
        if (value <= 0)
        {
            return string.Empty;
        }

        return "+";
    }

    public void ButtonActionClose()
    {
        SetVisible(false);
    }

    private void Update()
    {
        // Nothing is refreshed until the scene has loaded.
        if (!NTSettings.IS_SCENE_LOADED)
            return;

        if (canvasGroup.alpha == 1)
        {
            sCoolDown.UpdateAsync();

            if (sCoolDown.CheckWithReset())
            {
                AIPlayer ownedAI = AIPlayerManager.GetAIPlayer(NTSettings.MAIN_OWNER_ID);

                // With no AI player for the main owner, this tick leaves the equipment text as it
                // was.
                if (ownedAI == null)
                {
                    return;
                }

                textEquipmentPointsValueTotal.text = AIF.CaluclateEquipValueOfAIPlayer(ownedAI).ToString();
            }
        }
        else
        {
            sCoolDown.SetMax();
        }
    }
}
