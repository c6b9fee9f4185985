/*
 * Shows two values as bars by scaling two planes along local z, and moves an arrow plane to the
 * end of the loaded bar.
 */
using System.Xml.Serialization;
using UnityEngine;

public class BCMEffectLoadingBar : MonoBehaviour
{
    [SerializeField]
    public Transform TransformLoadViewPlaneLoaded;
    [SerializeField]
    public Transform TransformLoadViewPlaneDamaged;
    [SerializeField]
    public Transform TransformLoadViewPlaneArrow;

    [SerializeField]
    public float Length = 0.9f;
    [SerializeField]
    public float Width = 0.1f;
    [SerializeField]
    public float OffSet = 0.05f;

    public BCMEffectLoadingBar():base()
    {

    }

    /// <summary>
    /// Example: goodValue 0.5 with Length 0.9 scales the loaded plane to 0.45 in z and moves the
    /// arrow to 0.05 - 0.45 = -0.4.
    /// </summary>
    public void UpdateBuildComponentStatusView(float goodValue, float badValue)
    {
        this.TransformLoadViewPlaneLoaded.localScale = new Vector3(Width, Width, Length * goodValue);
        this.TransformLoadViewPlaneDamaged.localScale = new Vector3(Width, Width, Length * badValue);
        Vector3 vekUpDown = this.TransformLoadViewPlaneArrow.localPosition;
        vekUpDown.z = OffSet + Length * -goodValue;
        this.TransformLoadViewPlaneArrow.localPosition = vekUpDown;
    }
}
