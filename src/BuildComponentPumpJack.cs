/*
 * Animates a pump jack on top of deep drilling. A one-loop timer feeds an animation curve that
 * sets the jack's Z rotation, and then two PumpSlider links are re-aimed at their targets. Update
 * plays the animation on both server and client, but only the server also runs the drilling
 * update. The timer is saved and loaded with the deep-drilling save, and drilling activation
 * switches the timer on and off.
 */
using UnityEngine;
using System;

public class BuildComponentPumpJack : BuildComponentDeepDrilling
{
    [SerializeField]
    public Transform TransformJack;

    [SerializeField]
    private AnimationCurve acJack;

    [SerializeField]
    private PumpSlider PumpSlider00;

    [SerializeField]
    private PumpSlider PumpSlider01;

    [SerializeField]
    public Transform UIProgressPoint;

    [SerializeField]
    private float JackZAngle = 15.0f;

    [SerializeField]
    private float JackZAddAngle = 15.0f;

    public NTTimerOneLoop NTTimerOneLoopAnim = new NTTimerOneLoop();

    public void InitBuildComponentPumpJack(long timeStamp)
    {
        // The timer start is set 2000 before timeStamp, half of the 4000 given to Init, and the
        // timer begins inactive.
        this.NTTimerOneLoopAnim.Init(4000L);
        this.NTTimerOneLoopAnim.SetActive(timeStamp - 2000L, false);
    }

    public void LoadBuildComponentPumpJac(SaveBuildComponentPumpJack save)
    {
        this.LoadBuildComponentDeepDrillin(save);
        this.NTTimerOneLoopAnim.Load(save.NTTimerOneLoop);

        // Applies the loaded timer to the pose right away, so the jack is posed correctly before
        // the first Update.
        this.UpdateAnimation();
    }

    public SaveBuildComponentPumpJack Save()
    {
        SaveBuildComponentPumpJack save = new SaveBuildComponentPumpJack()
        {
            NTTimerOneLoop = this.NTTimerOneLoopAnim.Save()
        };
        // Base deep-drilling fields are written into the same save object that already holds the
        // timer.
        this.SaveBuildComponentDeepDrillin(save);
        return save;
    }
    public override void OnSetDeepDrillingActiveAction(bool isActive, long timeStamp)
    {
        base.OnSetDeepDrillingActiveAction(isActive, timeStamp);

        this.NTTimerOneLoopAnim.SetActive(timeStamp, isActive);
    }

    private void Update()
    {
        if (NTSettings.IsServer())
        {
            this.UpdateServer();
        }
        else
        {
            this.UpdateClient();
        }
    }

    private void UpdateClient()
    {
        this.UpdateAnimation();
    }

    private void UpdateServer()
    {
        this.UpdateAnimation();
        this.UpdateBuildComponentDeepDrillingServer();
    }

    private void UpdateAnimation()
    {
        // Without a jack transform, the whole animation is skipped, including the sliders.
        if (this.TransformJack == null)
        {
            return;
        }

        // Z angle is JackZAddAngle + curve(t) * JackZAngle. With the defaults of 15 and 15, a
        // curve value of 0 gives 15 degrees and a value of 1 gives 30 degrees.
        Quaternion targetRotation = Quaternion.Euler(0.0f, 0.0f, this.JackZAddAngle + this.acJack.Evaluate(this.NTTimerOneLoopAnim.GetValue01(NTTimeManager.NTTimeGame)) * this.JackZAngle);
        this.TransformJack.localRotation = targetRotation;

        // Sliders are updated after the jack has turned, so any of their transforms that sit under
        // the jack already show this frame's rotation.
        this.PumpSlider00.UpdatePumpSlider();
        this.PumpSlider01.UpdatePumpSlider();
    }
}

[Serializable]
public class PumpSlider
{
    [SerializeField]
    public Transform Slider;

    [SerializeField]
    public Transform Target;

    [SerializeField]
    public Transform RotationPoint;

    public void UpdatePumpSlider()
    {
        // The slider pivots at RotationPoint. Vector3.Angle gives 0 to 180 degrees from up, and
        // the dot with Target.forward picks the sign. A vector pointing straight up gives 0, and a
        // horizontal one gives +90 or -90.
        this.Slider.position = RotationPoint.position;
        Vector3 targetVec = this.RotationPoint.position - this.Target.position;
        float angle = Vector3.Angle(Vector3.up, targetVec);
        Quaternion targetRotation = Quaternion.Euler(0.0f, 0.0f, Vector3.Dot(Target.forward, targetVec) > 0 ? angle : -angle);
        this.Slider.localRotation = targetRotation;
    }
}
