/*
 * Serializable class with no fields and only a parameterless constructor.
 */
using UnityEngine;

[System.Serializable]
public class ItemSkill {

    public ItemSkill() {
    }
}
