/*
 * Base class for objects kept in a PoolObjectManager pool: IsActive marks the object as in use,
 * and DeActivateObject hands it back to its pool's inactive list. Subclasses override these
 * methods and call base.
 */
using UnityEngine;

public class PoolObject : MonoBehaviour
{
	public PoolObjectManager.ObjectPool LinkedObjectPool;

	public bool IsActive;

	public virtual void InitPoolObject(PoolObjectManager.ObjectPool linkedObjectPool)
	{
		LinkedObjectPool = linkedObjectPool;
	}

	public virtual void ActivateObject()
	{
		IsActive = true;
	}

	public virtual void ActivateObjectFromLoad()
	{
		IsActive = true;
	}

	public virtual void DeActivateObject()
	{
		IsActive = false;
		// Without a linked pool, the object is only flagged inactive.
		if (!(LinkedObjectPool == null))
		{
			MainManager.PoolObjectManager.SetActiveObjectFromObjectPoolInactive(this, LinkedObjectPool);
		}
	}

	public virtual void SetAllSpeeds(float speed)
	{
	}

	public virtual void ResetTransparency()
	{
	}
}
