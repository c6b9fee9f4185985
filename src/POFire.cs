/*
 * Pooled fire effect tied to a referenced object, with its particle shapes scaled through
 * POFireControllerTree. A fire can end at once through DeActivateObject. It can also end through
 * DeactivateWithCoolDown, which stops the particles, drops the reference and starts a timer that
 * Update polls, deactivating the fire when the timer fires or the particles stop. Save and Load
 * persist the pose, the timer, the scale factor and the reference as an identity-manager ID. Load
 * relinks the fire only to a TerrainTree.
 */
using UnityEngine;

public class POFire : PoolObject
{
    [SerializeField]
    protected TParticleSystem TParticleSystem;

    [SerializeField]
    protected NTTimerCoolDown NTTimerRealDeactivate;

    [SerializeField]
    protected bool IsWaitingForRealDeactivate;

    [SerializeField]
    protected float CurrentScaleFactor;

    // The pool instance's own scale, which the fire size factor is applied to.
    protected Vector3 StartScale;

    [SerializeField]
    public POFireControllerTree POFireControllerTree;

    public object ReferencedObject;

    /// <summary>
    /// These are defaults only. InitPoolObject replaces StartScale with the instance's own local
    /// scale.
    /// </summary>
    public POFire()
    {
        StartScale = new Vector3(1, 1, 1);
        NTTimerRealDeactivate = new NTTimerCoolDown(5000);
        CurrentScaleFactor = 1;
        POFireControllerTree = new POFireControllerTree();
    }

    public override void InitPoolObject(PoolObjectManager.ObjectPool linkedObjectPool)
    {
        base.InitPoolObject(linkedObjectPool);

        TParticleSystem.Init();
        // Captured once, when the pool creates the instance.
        StartScale = transform.localScale;
    }

    public void Load(SavePOFire save)
    {
        TParticleSystem.Init(); // some ps fail to save earlier due not awake/loaded yet
        TParticleSystem.Load(save.SaveTParticleSystem);

        StartScale = save.StartScale;

        transform.position = save.Position;
        transform.rotation = save.Rotation;
        transform.localScale = save.Scale;

        NTTimerRealDeactivate.Load(save.NTTimerRealDeactivate);

        IsWaitingForRealDeactivate = save.IsWaitingForRealDeactivate;

        CurrentScaleFactor = save.CurrentScaleFactor;
        // Reapplies the shape scaling from the saved factor. The controller ignores this unless it
        // is flagged as initialised.
        POFireControllerTree.ReInit(save.CurrentScaleFactor);

        ReferencedObject = NTIdentityManager.GetObjectAs<object>(save.ReferencedObjectID);

        // Only a TerrainTree reference is relinked, and its burn controller is pointed back at
        // this fire. Any other type, or an ID that no longer resolves, deactivates the fire.
        if (ReferencedObject is TerrainTree)
        {
            TerrainTree AsTerrainTree = ReferencedObject as TerrainTree;
            AsTerrainTree.TerrainTreeBurnEffectController.POFire = this;
        }
        else
        {
            DeActivateObject();//no referenced object
        }
    }

    public SavePOFire Save()
    {
        var savePOFire = new SavePOFire()
        {
            SaveTParticleSystem = TParticleSystem.Save(false),
            ReferencedObjectID = NTIdentityManager.GetIDOfObject(ReferencedObject),
            StartScale = StartScale,
            Position = transform.position,
            Rotation = transform.rotation,
            Scale = transform.localScale,
            NTTimerRealDeactivate = NTTimerRealDeactivate.Save(),
            IsWaitingForRealDeactivate = IsWaitingForRealDeactivate,
            CurrentScaleFactor = CurrentScaleFactor
        };

        return savePOFire;

    }

    public void ReInit(object referencedObject, Vector3 position, Quaternion rotation
        , Vector3 scale, float scaleFactor)
    {
        ReferencedObject = referencedObject;
        transform.position = position;
        transform.rotation = rotation;
        CurrentScaleFactor = scaleFactor;
        // Reshapes the particle systems for the new factor. The fire is not activated here.
        POFireControllerTree.ReInit(scaleFactor);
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

        // Only reached after DeactivateWithCoolDown. Whichever of the two checks is met first ends
        // the fire.
        if (IsWaitingForRealDeactivate && NTTimerRealDeactivate.CheckWithReset())
        {
            DeActivateObject();
            return;
        }
    }

    /// <summary>
    /// The object stays active after this call, and Update finishes the deactivation.
    /// </summary>
    public void DeactivateWithCoolDown()
    {
        TParticleSystem.Stop();
        IsWaitingForRealDeactivate = true;
        NTTimerRealDeactivate.SetMin();
        ReferencedObject = null;
    }

    public override void ActivateObject()
    {
        IsActive = true;
        base.ActivateObject();

        TParticleSystem.Stop();
        TParticleSystem.Play();

        SetVisible(true);
    }

    public override void ActivateObjectFromLoad()
    {
        IsActive = true;
        base.ActivateObjectFromLoad();
    }

    public override void DeActivateObject()
    {
        IsActive = false;
        base.DeActivateObject();
        TParticleSystem.Stop();//should allready stoped but just to be sure
        transform.position = Vector3.zero;
        // Clears any pending cooldown, so a reused instance does not inherit a deactivation.
        IsWaitingForRealDeactivate = false;
        NTTimerRealDeactivate.SetMin();

        SetVisible(false);
    }

    public override void SetAllSpeeds(float speed)
    {
        base.SetAllSpeeds(speed);
        TParticleSystem.SetSimulationSpeed(speed);
    }

    private void SetVisible(bool isVisible)
    {
        TParticleSystem.SetVisible(isVisible);
    }

}
