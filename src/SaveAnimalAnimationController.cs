/*
 * Extends the saved animator layers, parameters and states with paired want and current values for
 * head, recoil, aim and head-overtake rotation. It also holds an underground particle system
 * record, which starts null.
 */
using System;

[Serializable]
public class SaveAnimalAnimationController : SaveAnimationController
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
	public SaveTParticleSystem TPrticleSystemUnderGround;
}
