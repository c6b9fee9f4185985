using UnityEngine;

/// <summary>
/// A creature held as a criminal: butchering at a craft station leaves it in its slot.
/// </summary>
public class CreatureCriminal : Creature
{
}
