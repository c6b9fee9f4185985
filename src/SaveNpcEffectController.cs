/*
 * Saves an NPC's current effect: its type, face flag, tool animation keys and states, sound key,
 * and links to a build component and a creature. It also saves a custom-speed timer and whether
 * the animation was triggered.
 */
using System;

[Serializable]
public class SaveNpcEffectController : SaveCreatureEffectController
{
	public NpcEffectController.TYPE Type;
	/// <summary>
	/// AnimPreOffset defaults to 0.25 rather than 0.
	/// </summary>
	public float AnimPreOffset = 0.25f;
	public bool IsFaceAngry;
	public SaveNTTimerCustonSpeed NTTimerCS = new SaveNTTimerCustonSpeed();
	public string ToolKey;
	public string ToolKey2;
	public NpcAnimationController.ANIM_TYPE_TOOL_IDLE AnimTypeToolIdle;
	public NpcAnimationController.ANIM_TYPE_TOOL_ACTION AnimTypeToolAction;
	public string AnimStateToolIdle;
	public string AnimStateToolAction;
	public bool IsSetLayerWeightInstant;
	public string SfxInfoKey;
	public int LinkedBuildComponentID;
	public int LinkedCreatureID;
	public bool IsAnimTriggered;
}
