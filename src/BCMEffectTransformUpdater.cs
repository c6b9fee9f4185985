/*
 * Animates a set of transforms each frame, using the timer's current value as a speed factor. Type
 * selects the motion: a continuous spin kept in rot, an angle mapped from the factor, a rotation
 * swinging back and forth, a position swinging back and forth, a position mapped from the factor,
 * or a position along an animation curve. SetInUse switches the timer, and Update advances it and
 * hands its value to UpdateAction. Load restores the timer, the angle, the swing phase and its
 * direction, then applies the pose once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BCMEffectTransformUpdater : BCMEffectBase
{
	[SerializeField]
	private bool IsIgnoreDeltaNegative;
	[SerializeField]
	private BCMEffectTransformUpdater.TYPE Type;
	[SerializeField]
	private List<Transform> transforms;
	[SerializeField]
	private float speed;
	[SerializeField]
	private float valueMin;
	[SerializeField]
	private float valueMax;
	[SerializeField]
	private NTTimerUpDown ntTimer = new NTTimerUpDown(1f, 1f, NTTimerUpDown.MODE.NULL);
	[SerializeField]
	private AnimationCurve animCurveTransform;
	[SerializeField]
	private float speedWhenFF = 1f;
	[SerializeField]
	private float shiftValue;
	[SerializeField]
	private bool isShiftUp = true;
	[SerializeField]
	private Vector3 axies;
	[SerializeField]
	private Vector3 positionStart;
	[SerializeField]
	private Vector3 positionEnd;
	private float rot;
	/// <summary>
	/// Holds the previous factor, so that one more update runs when the factor first reaches zero.
	/// </summary>
	private float lastSpeedFactor;

	public override void Init(BCM bcm)
	{
		base.Init(bcm);
	}

	public void Load(SaveBCMEffectTransformUpdater save)
	{
		base.Load(save);
		this.ntTimer.Load(save.SaveNTTimerUpDown);
		this.rot = save.CurrentRot;
		this.shiftValue = save.shiftValue;
		this.isShiftUp = save.isShiftUp;
		// The restored pose is applied at once rather than on the next frame; the accumulating
		// types also advance by one frame here.
		this.UpdateAction(this.ntTimer.GetCurrentValue());
	}

	public SaveBCMEffectTransformUpdater Save()
	{
		SaveBCMEffectTransformUpdater saveBCMEffectTransformUpdater = new SaveBCMEffectTransformUpdater
		{
			SaveNTTimerUpDown = this.ntTimer.Save(),
			CurrentRot = this.rot,
			shiftValue = this.shiftValue,
			isShiftUp = this.isShiftUp
		};
		base.Save(saveBCMEffectTransformUpdater);
		return saveBCMEffectTransformUpdater;
	}

	public override void SetInUse(bool isInUse)
	{
		base.SetInUse(isInUse);
		this.ntTimer.SetOnOff(isInUse);
	}

	public override void SetSpeed(float speed)
	{
		base.SetSpeed(speed);
	}

	private void Update()
	{
		this.ntTimer.Update(this.IsIgnoreDeltaNegative);
		float currentValue = this.ntTimer.GetCurrentValue();
		// Once both values are zero, updating stops. The frame where the factor first drops to
		// zero still runs, so mapped types settle at valueMin or positionStart.
		if (currentValue == 0f && this.lastSpeedFactor == 0f)
		{
			return;
		}
		this.lastSpeedFactor = currentValue;
		this.UpdateAction(currentValue);
	}

	private void UpdateAction(float speedFactor)
	{
		if (this.Type == BCMEffectTransformUpdater.TYPE.ROTATOR_FULL)
		{
			// In every branch, when negative deltas are ignored, a negative time delta or factor
			// leaves the transforms unchanged.
			if (this.IsIgnoreDeltaNegative && (NTTimeManager.DELTA < 0f || speedFactor < 0f))
			{
				return;
			}
			// Angle step per frame, e.g. DELTA 0.02, speed 90 and factor 1 add 1.8 degrees; in
			// FAST mode the step is also multiplied by speedWhenFF.
			this.rot += NTTimeManager.DELTA * this.speed * speedFactor * ((NTTimeManager.CurrentSpeedMode != NTTimeManager.SPEEDMODE.FAST) ? 1f : this.speedWhenFF);
			// Only the upward overflow is wrapped, once per call; a negative rot is left as is.
			if (this.rot > 360f)
			{
				this.rot -= 360f;
			}
			foreach (Transform partTransform in this.transforms)
			{
				// axies scales the angle per axis, e.g. (0, 1, 0) turns about y only.
				partTransform.localRotation = Quaternion.Euler(this.axies * this.rot);
			}
		}
		else if (this.Type == BCMEffectTransformUpdater.TYPE.ROTATOR_PART)
		{
			if (this.IsIgnoreDeltaNegative && (NTTimeManager.DELTA < 0f || speedFactor < 0f))
			{
				return;
			}
			// The factor maps straight to an angle, e.g. 0.5 between 0 and 90 gives 45.
			this.rot = this.valueMin + speedFactor * (this.valueMax - this.valueMin);
			foreach (Transform partTransform in this.transforms)
			{
				partTransform.localRotation = Quaternion.Euler(this.axies * this.rot);
			}
		}
		else if (this.Type == BCMEffectTransformUpdater.TYPE.ROTATOR_FORBACK)
		{
			if (this.IsIgnoreDeltaNegative && (NTTimeManager.DELTA < 0f || speedFactor < 0f))
			{
				return;
			}
			// isShiftUp gives the sign, so shiftValue swings between 0 and 1.
			this.shiftValue += NTTimeManager.DELTA * this.speed * speedFactor * ((NTTimeManager.CurrentSpeedMode != NTTimeManager.SPEEDMODE.FAST) ? 1f : this.speedWhenFF) * ((!this.isShiftUp) ? -1f : 1f);
			if (this.shiftValue >= 1f)
			{
				this.isShiftUp = false;
				// This sets shiftValue to exactly 1, e.g. 1.03 becomes 1, and turns the swing
				// downward.
				this.shiftValue -= this.shiftValue - 1f;
			}
			else if (this.shiftValue <= 0f)
			{
				this.isShiftUp = true;
				// This sets shiftValue to exactly 0 and turns the swing upward.
				this.shiftValue += -this.shiftValue;
			}
			this.rot = Mathf.Lerp(this.valueMin, this.valueMax, this.shiftValue);
			foreach (Transform partTransform in this.transforms)
			{
				partTransform.localRotation = Quaternion.Euler(this.axies * this.rot);
			}
		}
		else if (Type == BCMEffectTransformUpdater.TYPE.SHIFT_FULL)
		{
			if (IsIgnoreDeltaNegative && (NTTimeManager.DELTA < 0f || speedFactor < 0f))
			{
				return;
			}
			// SHIFT_FULL also sets the angle from the factor, as ROTATOR_PART does, alongside the
			// swinging position.
			rot = this.valueMin + speedFactor * (valueMax - valueMin);
			foreach (Transform partTransform in transforms)
			{
				partTransform.localRotation = Quaternion.Euler(this.axies * this.rot);
			}
			this.shiftValue += NTTimeManager.DELTA * this.speed * speedFactor * ((NTTimeManager.CurrentSpeedMode != NTTimeManager.SPEEDMODE.FAST) ? 1f : this.speedWhenFF) * ((!this.isShiftUp) ? -1f : 1f);
			if (shiftValue >= 1f)
			{
				isShiftUp = false;
				shiftValue -= shiftValue - 1f;
			}
			else if (shiftValue <= 0f)
			{
				isShiftUp = true;
				shiftValue += -shiftValue;
			}
			Vector3 localPosition = Vector3.Lerp(positionStart, positionEnd, shiftValue);
			foreach (Transform partTransform in transforms)
			{
				partTransform.localPosition = localPosition;
			}
		}
		else if (Type == BCMEffectTransformUpdater.TYPE.SHIFT_PART)
		{
			if (IsIgnoreDeltaNegative && (NTTimeManager.DELTA < 0f || speedFactor < 0f))
			{
				return;
			}
			// shiftValue is advanced and clamped to the range 0 to 1, while the position below
			// follows speedFactor directly.
			shiftValue += NTTimeManager.DELTA * this.speed * speedFactor * ((NTTimeManager.CurrentSpeedMode != NTTimeManager.SPEEDMODE.FAST) ? 1f : this.speedWhenFF) * ((!this.isShiftUp) ? -1f : 1f);
			if (shiftValue >= 1f)
			{
				shiftValue = 1f;
			}
			else if (shiftValue <= 0f)
			{
				shiftValue = 0f;
			}
			Vector3 localPosition = Vector3.Lerp(positionStart, positionEnd, speedFactor);
			foreach (Transform partTransform in transforms)
			{
				partTransform.localPosition = localPosition;
			}
		}
		else if (Type == BCMEffectTransformUpdater.TYPE.SHIFT_BY_CURVE)
		{
			if (IsIgnoreDeltaNegative && (NTTimeManager.DELTA < 0f || speedFactor < 0f))
			{
				return;
			}
			shiftValue += NTTimeManager.DELTA * speed * speedFactor * ((NTTimeManager.CurrentSpeedMode != NTTimeManager.SPEEDMODE.FAST) ? 1f : this.speedWhenFF) * ((!this.isShiftUp) ? -1f : 1f);
			// The remainder wraps forward motion, e.g. 1.25 becomes 0.25; C# keeps the sign, so a
			// negative value stays between -1 and 0.
			shiftValue = shiftValue % 1f;
			Vector3 localPosition = Vector3.Lerp(positionStart, positionEnd, animCurveTransform.Evaluate(shiftValue));
			foreach (Transform partTransform in transforms)
			{
				partTransform.localPosition = localPosition;
			}
		}
	}

	/// <summary>
	/// Unity stores the serialized Type field as this enum's integer value, so reordering these
	/// members changes which mode existing assets select.
	/// </summary>
	public enum TYPE
	{
		ROTATOR_FULL,
		ROTATOR_PART,
		SHIFT_FULL,
		SHIFT_BY_CURVE,
		ROTATOR_FORBACK,
		SHIFT_PART
	}
}
