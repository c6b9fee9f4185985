/*
 * Shows a mood indicator icon on an NPC's name panel when a mood event happens. Callers use the
 * static entry point, which forwards to the instance held by MainManager. That instance picks a
 * sprite and an isOnlyNegative flag for the event type and passes both, with the type, to the
 * NPC's name panel script. Nothing is shown if the NPC or its panel is missing, if the call is
 * limited to the main owner and the NPC is not theirs, or if Settings.MOOD_ACTION_PENAL_MODE is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoodIndicationManager : MonoBehaviour
{
    //Fetch the Moodindication-Manager over MainManager



    [SerializeField]
    public Sprite MISpriteUnknown;
    [SerializeField]
    public Sprite MISpriteEatenMeat;
    [SerializeField]
    public Sprite MISpriteEatenVegetables;
    [SerializeField]
    public Sprite MISpriteEatenHumanMeat;
    [SerializeField]
    public Sprite MISpriteFoodPoisoning;
    [SerializeField]
    public Sprite MISwelneVioBed;
    [SerializeField]
    public Sprite MISpriteExpectationsRaised;
    [SerializeField]
    public Sprite MISpriteRottenSmell;
    [SerializeField]
    public Sprite MISpritePetDied;
    
    
    public enum MI_TYPE
    {
        EATEN_MEAT,
        EATEN_VEGETABLES,
        EATEN_HUMANMEAT,
        FOOD_POISONING,
        NO_BED,
        EXPECTATIONS_RAISED,
        ROTTEN_SMELL,
        PET_DIED
    }



    /// <summary>
    /// Static, so callers need no reference to this component; MainManager.MoodIndicationManager
    /// must be assigned first or the forwarding call throws.
    /// </summary>
    public static void TryAddMoodIndicatorToNpc(Npc npc, MI_TYPE miType, bool isOnlyMainPlayer = true)
    {
        MainManager.MoodIndicationManager.TryAddMoodIndicatorToNpcLocal(npc, miType, isOnlyMainPlayer);
    }
    void TryAddMoodIndicatorToNpcLocal(Npc npc, MI_TYPE miType, bool isOnlyMainPlayer)
    {      
        if (npc == null)
            return;

        if (npc.UIIconNpcNamePanelScript == null)
            return;

        if (isOnlyMainPlayer && !npc.NTIdentity.IsMainOwner())
            return;

        if (Settings.MOOD_ACTION_PENAL_MODE == 0)
            return;

        // A type with no branch below keeps MISpriteUnknown and a false flag; each of the eight
        // current enum values has its own branch.
        Sprite miSprite = MISpriteUnknown;
        bool isOnlyNegative = false;

        if (miType == MI_TYPE.EATEN_MEAT)
        {
            miSprite = MISpriteEatenMeat;
            isOnlyNegative = true;
        }
        else if (miType == MI_TYPE.EATEN_VEGETABLES)
        {
            miSprite = MISpriteEatenVegetables;
            isOnlyNegative = true;
        }
        else if (miType == MI_TYPE.EATEN_HUMANMEAT)
        {
            miSprite = MISpriteEatenHumanMeat;
            isOnlyNegative = true;
        }
        else if (miType == MI_TYPE.FOOD_POISONING)
        {
            miSprite = MISpriteFoodPoisoning;
            isOnlyNegative = true;
        }          
        else if (miType == MI_TYPE.NO_BED)
        {
            // NO_BED and EXPECTATIONS_RAISED leave isOnlyNegative false, the same value PET_DIED
            // sets explicitly.
            miSprite = MISwelneVioBed;
        }
        else if (miType == MI_TYPE.EXPECTATIONS_RAISED)
        {
            miSprite = MISpriteExpectationsRaised;
        }
        else if (miType == MI_TYPE.ROTTEN_SMELL)
        {
            miSprite = MISpriteRottenSmell;
            isOnlyNegative = true;
        }
        else if (miType == MI_TYPE.PET_DIED)
        {
            miSprite = MISpritePetDied;
            isOnlyNegative = false;
        }

        npc.UIIconNpcNamePanelScript.SetMoodIndicatorActive(miType, miSprite, isOnlyNegative);
    }
}
