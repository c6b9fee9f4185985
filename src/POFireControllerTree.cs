/*
 * Serializable settings for a fire made of one box and two cone particle systems. It holds each
 * system's base shape position, size and emission rate. UpdateShapes multiplies every base value
 * by CurrentScale and writes the results into the systems' shape and emission modules. ReInit does
 * this only once IsInit is set.
 */
using UnityEngine;

[System.Serializable]
public class POFireControllerTree
{
    public bool IsInit;

    public float CurrentScale = 1;

    public ParticleSystem PSBox;
    public Vector3 PSBoxPosition;
    public Vector3 PSBoxScale;

    public ParticleSystem PSCone0;
    public Vector3 PSCone0Position;
    public float PSCone0Length;
    public float PSCone0Radius;

    public ParticleSystem PSCone1;
    public Vector3 PSCone1Position;
    public float PSCone1Length;
    public float PSCone1Radius;

    public float EmissionRateBox;
    public float EmissionRateCone0;
    public float EmissionRateCone1;

    public bool IsUpdateEditor;


    public void ReInit(float newScaleFactor)
    {
        if (!IsInit)
            return;

        // Scaling always starts from the base values and is not cumulative: a factor of 2 followed
        // by a factor of 3 gives three times the base.
        CurrentScale = newScaleFactor;
        UpdateShapes();
    }

    public void UpdateShapes()
    {
        ScaleBox();
        ScaleCone0();
        ScaleCone1();
    }

    public void ScaleBox()
    {
        // Unity's module structs forward assignments to their particle system, so setting fields
        // on this local copy changes the live system.
        ParticleSystem.ShapeModule parameterBox = PSBox.shape;
        parameterBox.scale = PSBoxScale * CurrentScale;
        parameterBox.position = PSBoxPosition * CurrentScale;

        ParticleSystem.EmissionModule emissionModuleBox = PSBox.emission;
        // Emission never drops below 1. For example, a base rate of 20 at scale 0.02 gives 0.4,
        // which is raised to 1.
        emissionModuleBox.rateOverTime = Mathf.Clamp(EmissionRateBox * CurrentScale, 1, float.MaxValue);
    }

    public void ScaleCone0()
    {
        ParticleSystem.ShapeModule parameter0 = PSCone0.shape;
        parameter0.position = PSCone0Position * CurrentScale;
        parameter0.radius = PSCone0Radius * CurrentScale;
        parameter0.length = PSCone0Length * CurrentScale;

        ParticleSystem.EmissionModule emissionModule0 = PSCone0.emission;
        emissionModule0.rateOverTime = Mathf.Clamp(EmissionRateCone0 * CurrentScale, 1, float.MaxValue);
    }

    public void ScaleCone1()
    {
        ParticleSystem.ShapeModule parameter1 = PSCone1.shape;
        parameter1.position = PSCone1Position * CurrentScale;
        parameter1.radius = PSCone1Radius * CurrentScale;
        parameter1.length = PSCone1Length * CurrentScale;

        ParticleSystem.EmissionModule emissionModule1 = PSCone1.emission;
        emissionModule1.rateOverTime = Mathf.Clamp(EmissionRateCone1 * CurrentScale, 1, float.MaxValue);
    }

}
