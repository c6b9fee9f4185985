/*
 * Declares a consumer build component that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;


public class BuildComponentWallSlotComponent : BuildComponentConsumer
{

}
