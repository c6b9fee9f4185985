/*
 * Pooled destruction effect. At pool initialisation it records the starting pose of each debris
 * transform. Each activation restores those poses, nudges every debris rigidbody upward and
 * restarts the particle system. When the particles stop, the object deactivates and its whole
 * GameObject is switched off.
 */
using System.Collections.Generic;
using static Tools;
using UnityEngine;

public class PODestructionObjects : PoolObject
{
    [SerializeField]
    protected TParticleSystem TParticleSystem;
    [SerializeField]
    private List<Transform> destructionObjects;
    private List<TransformSave> transformSaves = new List<TransformSave>();

    public override void InitPoolObject(PoolObjectManager.ObjectPool linkedObjectPool)
    {
        base.InitPoolObject(linkedObjectPool);

        TParticleSystem.Init();

        foreach (Transform transform in destructionObjects)
        {
            // transformSaves is filled in the same order as destructionObjects. ActivateObject
            // pairs the two lists by index, so their order and count must match.
            TransformSave transformSave = new TransformSave();
            transformSave.SaveTransform(transform, true);
            transformSaves.Add(transformSave);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!IsActive)
            return;

        if (TParticleSystem.IsStopped())
        {
            DeActivateObject();
            return;
        }
    }

    public override void ActivateObject()
    {
        gameObject.SetActive(true);
        base.ActivateObject();

        TParticleSystem.Stop();
        TParticleSystem.Play();

        for (int i = 0; i < destructionObjects.Count; i++)
        {
            transformSaves[i].SetTransform(destructionObjects[i], true);
            // Every debris object needs a Rigidbody component.
            destructionObjects[i].GetComponent<Rigidbody>().AddForce(new Vector3(0, 0.1f, 0));
        }

        IsActive = true;
    }


    public override void DeActivateObject()
    {
        base.DeActivateObject();
        TParticleSystem.Stop();//should allready stoped but just to be sure
        IsActive = false;
        // Disabling the GameObject also stops Update until ActivateObject turns it back on.
        gameObject.SetActive(false);

    }

    public override void SetAllSpeeds(float speed)
    {
        base.SetAllSpeeds(speed);
        TParticleSystem.SetSimulationSpeed(speed);
    }

}
