using System;

/// <summary>
/// The rotate timer is created up front.
/// </summary>
[Serializable]
public class SaveTransformRotateController
{
	public SaveNTTimerLoop NTTimerRotate = new SaveNTTimerLoop();

	public bool IsActiveConstant;
}
