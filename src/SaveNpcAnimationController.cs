/*
 * Adds to the animator snapshot the same want and current rotation pairs that an animal saves. In
 * place of the animal's underground particle system, it holds a tools layer weighter that is
 * created with the object.
 */
using System;

[Serializable]
public class SaveNpcAnimationController : SaveAnimationController
{
	public float HeadRotationXWant;
	public float HeadRotationXCurrent;
	public float RotationRecoilWant;
	public float RotationRecoilCurrent;
	public float AimRotationYWant;
	public float AimRotationYCurrent;
	public float HeadOverTakeWant;
	public float HeadOverTakeCurrent;
	private bool HeadXsettetThisFrame;
	public SaveAnimationController.SaveLayerWeighter LayerWeighterTools = new SaveAnimationController.SaveLayerWeighter();
}
