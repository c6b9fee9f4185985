using UnityEngine;

/// <summary>
/// Underneath resides all the Collections.
/// MainWork is done by the TerrainJobManager
/// All logic will be present in the TerrainJobs themselves.
/// </summary>

public abstract class TerrainJobBase
{
    public int NTRefID;

    /// <summary>
    /// Every job carries an identity, and the save and load paths below rebuild it through
    /// NTIdentityManager, which is given the job itself.
    /// </summary>
    public NTIdentity NTIdentity = new NTIdentity();
    /// <summary>
    /// Lock state lives in this object, so the lock queries below only pass calls through to it.
    /// </summary>
    protected TProgressLock ProgressLockInNpcProgress = new TProgressLock();

    public virtual void ResetTransparency()
    {
    }

    /// <summary>
    /// Is this a terrainJob that won't be persistent.
    /// </summary>
    public bool IsDestroyed { get; private set; }

    public abstract void Init();

    /// <summary>
    /// Overrides call this first and then release their own markers or icons, so IsDestroyed is
    /// already set while they clean up.
    /// </summary>
    public virtual void Destroy()
    {
        IsDestroyed = true;
    }

    public virtual void SetLockedNT(object referencedObject, bool isLock, int ownerID)
    {
        ProgressLockInNpcProgress.SetLockedNT(referencedObject, isLock, ownerID);
    }

    public virtual bool IsLocked()
    {
        return ProgressLockInNpcProgress.IsLocked();
    }

    public virtual object GetLockObject()
    {
        return ProgressLockInNpcProgress.GetReferencedObject();
    }

    public virtual void SetVisible(bool isVisible)
    {
    }
}
