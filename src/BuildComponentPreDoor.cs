/*
 * Door variant of BuildComponentPre with no members of its own; everything comes from the base
 * class.
 */
using UnityEngine;

public class BuildComponentPreDoor : BuildComponentPre
{
}
