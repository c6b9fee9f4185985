/*
 * Maps a creature's gender to one of two sprites assigned in the Inspector.
 */
using UnityEngine;

public class CreatureManager : MonoBehaviour
{
    [SerializeField] private Sprite spriteGenderMale;
    [SerializeField] private Sprite spriteGenderFemale;
    
    public Sprite GetSpriteFromGender(Creature creature)
    {
        return GetSpriteFromGender(creature.CreatureControlInfo.Gender);
    }

    public Sprite GetSpriteFromGender(Creature.GENDER gender)
    {
        // Any gender other than FEMALE falls back to the male sprite.
        return gender == Creature.GENDER.FEMALE ? spriteGenderFemale : spriteGenderMale;
    }
}
