/*
 * A base component whose load and save methods do nothing; SetFloatSpeed is virtual and empty
 * here.
 */
using UnityEngine;

public class CreatureEffectController : MonoBehaviour
{
    public CreatureEffectController()
    {

    }

    public void LoadBase(SaveCreatureEffectController save)
    {
        
    }

    public void SaveBase(SaveCreatureEffectController save)
    {
        
    }

    public virtual void SetFloatSpeed(float speed)
    {
        
    }
}
