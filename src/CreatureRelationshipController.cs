/*
 * Base component whose Init does nothing; subclasses can override it.
 */
using UnityEngine;

public class CreatureRelationShipController : MonoBehaviour
{
    public virtual void Init(object referencedObject, long timeStamp)
    {

    }
}
