using UnityEngine;
using UnityEngine.UI;
using SaveLoad;


/// <summary>
/// Adds no members; all behaviour comes from BuildComponentConsumer.
/// </summary>
public class BuildComponentWallSlotComponent : BuildComponentConsumer
{

}
