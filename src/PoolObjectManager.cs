/*
 * Keeps one ObjectPool per prefab; each pool holds its instances under its own parent object and
 * moves them between ActiveObjects and InActiveObjects instead of destroying them. AddObjectPool
 * creates pools, and GetInActivePoolObjectFromObjectPool hands objects out. Objects come back when
 * their DeActivateObject calls SetActiveObjectFromObjectPoolInactive through
 * MainManager.PoolObjectManager. Save walks each pool's active objects and files them by the type
 * of the pool's ReferencedObject; Load rebuilds them through ProjectileManager by the saved Key.
 * ResetTransparency and SetAllSpeeds push a setting down to the pooled objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PoolObjectManager : MonoBehaviour
{
	[Serializable]
	public class ObjectPool
	{
		[SerializeField]
		public GameObject Prefab;

		/// <summary>
		/// StartObjectsCount instances are created when the pool is set up. MaxObjectsCount is only
		/// read once no inactive object is left.
		/// </summary>
		[SerializeField]
		public int StartObjectsCount = 10;

		[SerializeField]
		public int MaxObjectsCount = 50;

		public bool IsDeactivateAfterMaxLimit;

		/// <summary>
		/// New activations are appended, so index 0 is the earliest added active object and the
		/// first one recycled or trimmed.
		/// </summary>
		public List<PoolObject> ActiveObjects = new List<PoolObject>();

		public List<PoolObject> InActiveObjects = new List<PoolObject>();

		public GameObject Parent;

		/// <summary>
		/// Save chooses the save list by the runtime type of this value and reads its Key (or ID
		/// for explosions) as the key of each saved object.
		/// </summary>
		public object ReferencedObject;

		public void SetAllSpeeds(float speed)
		{
			foreach (PoolObject activeObject in ActiveObjects)
			{
				activeObject.SetAllSpeeds(speed);
			}
			// Inactive objects get the speed too, so an object taken from the pool later already
			// runs at the current speed.
			foreach (PoolObject inActiveObject in InActiveObjects)
			{
				inActiveObject.SetAllSpeeds(speed);
			}
		}

		public void PreWarm()
		{
			// Activates inactive objects one at a time until none are left or 100 have been
			// activated; each activation moves the object into ActiveObjects.
			int rounds = 0;
			while (InActiveObjects.Count != 0 && rounds != 100)
			{
				rounds++;
				PoolObject inActivePoolObjectFromObjectPool = MainManager.PoolObjectManager.GetInActivePoolObjectFromObjectPool(this);
				inActivePoolObjectFromObjectPool.ActivateObject();
			}
		}
	}

	public List<ObjectPool> AllObjectPools = new List<ObjectPool>();

	public void Init()
	{
	}

	public void Load(SavePoolObjectManager save)
	{
		// Each saved object is fetched from its pool by Key, activated and only then loaded.
		// ActivateObject resets timers (such as SetMin on a projectile's despawn timer), so
		// loading first would let activation overwrite the saved timer state.
		foreach (SavePOProjectile savePOProjectilesBullet in save.SavePOProjectilesBullet)
		{
			PoolObjectProjectile poolObjectBullet = (PoolObjectProjectile)ProjectileManager.GetPoolObjectBullet(savePOProjectilesBullet.Key);
			poolObjectBullet.ActivateObject();
			poolObjectBullet.Load(savePOProjectilesBullet);
		}
		foreach (SavePOProjectile savePOProjectilesArrow in save.SavePOProjectilesArrow)
		{
			// Arrows are requested as TYPE.PROJECTILE; Save only stores entries of arrow pools
			// that are PoolObjectProjectile.
			PoolObjectProjectile poolObjectArrow = (PoolObjectProjectile)ProjectileManager.GetPoolObjectArrow(savePOProjectilesArrow.Key, EffectProjectileArrow.TYPE.PROJECTILE);
			poolObjectArrow.ActivateObject();
			poolObjectArrow.Load(savePOProjectilesArrow);
		}
		foreach (SavePOProjectileStay savePOProjectilesStay in save.SavePOProjectilesStay)
		{
			POProjectileStay poolObjectStay = (POProjectileStay)ProjectileManager.GetPoolObjectStay(savePOProjectilesStay.Key);
			poolObjectStay.ActivateObject();
			poolObjectStay.Load(savePOProjectilesStay);
		}
		foreach (SavePORocket savePORocket in save.SavePORockets)
		{
			PORocket poolObjectRocket = (PORocket)ProjectileManager.GetPoolObjectRocket(savePORocket.Key);
			poolObjectRocket.ActivateObject();
			poolObjectRocket.Load(savePORocket);
		}
		foreach (SavePOArtilleryProjectile savePOArtilleryProjectile in save.SavePOArtilleryProjectiles)
		{
			PoolObjectProjectileCurve poolObjectArtilleryProjectile = (PoolObjectProjectileCurve)ProjectileManager.GetPoolObjectArtilleryProjectile(savePOArtilleryProjectile.Key);
			poolObjectArtilleryProjectile.ActivateObject();
			poolObjectArtilleryProjectile.Load(savePOArtilleryProjectile);
		}
		foreach (SavePOFlame savePOFlame in save.SavePOFlames)
		{
			POFlame poolObjectFlame = (POFlame)ProjectileManager.GetPoolObjectFlame(savePOFlame.Key);
			poolObjectFlame.ActivateObject();
			poolObjectFlame.Load(savePOFlame);
		}
		foreach (SavePOFire savePOFire in save.SavePOFires)
		{
			POFire poolObjectFire = (POFire)ProjectileManager.GetPoolObjectFire(savePOFire.Key);
			poolObjectFire.ActivateObject();
			poolObjectFire.Load(savePOFire);
		}
		foreach (SavePOTreeBurning savePOTreeBurning in save.SavePOTreeBurnings)
		{
			POTreeBurning poolObjectTreeBurning = (POTreeBurning)ProjectileManager.GetPoolObjectTreeBurning(savePOTreeBurning.Key);
			poolObjectTreeBurning.ActivateObject();
			poolObjectTreeBurning.Load(savePOTreeBurning);
		}
		foreach (SavePOShell savePOShell in save.SavePOShells)
		{
			PoolObjectShell poolObjectShell = (PoolObjectShell)ProjectileManager.GetPoolObjectShell(savePOShell.Key);
			poolObjectShell.ActivateObject();
			poolObjectShell.Load(savePOShell);
		}
		foreach (SavePOExplosion savePOExplosion in save.SavePOExplosions)
		{
			// Explosions use their own load getter and ActivateObjectFromLoad, which in the base
			// class only sets IsActive.
			POExplosion poolObjectExplosionFromLoad = (POExplosion)ProjectileManager.GetPoolObjectExplosionFromLoad(savePOExplosion.Key);
			poolObjectExplosionFromLoad.ActivateObjectFromLoad();
			poolObjectExplosionFromLoad.Load(savePOExplosion);
		}
		foreach (SavePOVolcanoChunk savePOVolcanoChunk in save.SavePOVolcanoChunks)
		{
			POVolcanoChunk poolObjectVolcanoChunk = (POVolcanoChunk)ProjectileManager.GetPoolObjectVolcanoChunk(savePOVolcanoChunk.Key);
			poolObjectVolcanoChunk.ActivateObject();
			poolObjectVolcanoChunk.Load(savePOVolcanoChunk);
		}
	}

	public SavePoolObjectManager Save()
	{
		SavePoolObjectManager savePoolObjectManager = new SavePoolObjectManager();
		// Only active objects are written; inactive ones leave nothing in the save.
		foreach (ObjectPool allObjectPool in AllObjectPools)
		{
			// The foreach loops below cast each active object to the class that matches the pool's
			// ReferencedObject type, so such a pool must contain only that class.
			if (allObjectPool.ReferencedObject is EffectProjectileBullet)
			{
				foreach (PoolObjectProjectile activeObject in allObjectPool.ActiveObjects)
				{
					SavePOProjectile savePOProjectile = activeObject.Save();
					savePOProjectile.Key = ((EffectProjectileBullet)allObjectPool.ReferencedObject).Key;
					savePoolObjectManager.SavePOProjectilesBullet.Add(savePOProjectile);
				}
			}
			if (allObjectPool.ReferencedObject is EffectProjectileArrow)
			{
				foreach (PoolObject activeObject in allObjectPool.ActiveObjects)
				{
					// For arrow pools, entries that are not PoolObjectProjectile are skipped
					// instead of cast.
					if (activeObject is PoolObjectProjectile)
					{
						SavePOProjectile savePOProjectile = ((PoolObjectProjectile)activeObject).Save();
						savePOProjectile.Key = ((EffectProjectileArrow)allObjectPool.ReferencedObject).Key;
						savePoolObjectManager.SavePOProjectilesArrow.Add(savePOProjectile);
					}
				}
			}
			if (allObjectPool.ReferencedObject is EffectProjectileStay)
			{
				foreach (POProjectileStay activeObject in allObjectPool.ActiveObjects)
				{
					SavePOProjectileStay savePOProjectileStay = activeObject.Save();
					savePOProjectileStay.Key = ((EffectProjectileStay)allObjectPool.ReferencedObject).Key;
					savePoolObjectManager.SavePOProjectilesStay.Add(savePOProjectileStay);
				}
			}
			if (allObjectPool.ReferencedObject is EffectProjectileRocket)
			{
				foreach (PORocket activeObject in allObjectPool.ActiveObjects)
				{
					SavePORocket savePORocket = activeObject.Save();
					savePORocket.Key = ((EffectProjectileRocket)allObjectPool.ReferencedObject).Key;
					savePoolObjectManager.SavePORockets.Add(savePORocket);
				}
			}
			if (allObjectPool.ReferencedObject is EffectProjectileArtilleryProjectile)
			{
				foreach (PoolObjectProjectileCurve activeObject in allObjectPool.ActiveObjects)
				{
					SavePOArtilleryProjectile savePOArtilleryProjectile = activeObject.Save();
					savePOArtilleryProjectile.Key = ((EffectProjectileArtilleryProjectile)allObjectPool.ReferencedObject).Key;
					savePoolObjectManager.SavePOArtilleryProjectiles.Add(savePOArtilleryProjectile);
				}
			}
			if (allObjectPool.ReferencedObject is EffectProjectileFlame)
			{
				foreach (POFlame activeObject in allObjectPool.ActiveObjects)
				{
					SavePOFlame savePOFlame = activeObject.Save();
					savePOFlame.Key = ((EffectProjectileFlame)allObjectPool.ReferencedObject).Key;
					savePoolObjectManager.SavePOFlames.Add(savePOFlame);
				}
			}
			if (allObjectPool.ReferencedObject is EffectProjectileFire)
			{
				foreach (POFire activeObject in allObjectPool.ActiveObjects)
				{
					SavePOFire savePOFire = activeObject.Save();
					savePOFire.Key = ((EffectProjectileFire)allObjectPool.ReferencedObject).Key;
					savePoolObjectManager.SavePOFires.Add(savePOFire);
				}
			}
			if (allObjectPool.ReferencedObject is EffectProjectileTreeBurning)
			{
				foreach (POTreeBurning activeObject in allObjectPool.ActiveObjects)
				{
					SavePOTreeBurning savePOTreeBurning = activeObject.Save();
					savePOTreeBurning.Key = ((EffectProjectileTreeBurning)allObjectPool.ReferencedObject).Key;
					savePoolObjectManager.SavePOTreeBurnings.Add(savePOTreeBurning);
				}
			}
			if (allObjectPool.ReferencedObject is EffectProjectileShell)
			{
				foreach (PoolObjectShell activeObject in allObjectPool.ActiveObjects)
				{
					SavePOShell savePOShell = activeObject.Save();
					savePOShell.Key = ((EffectProjectileShell)allObjectPool.ReferencedObject).Key;
					savePoolObjectManager.SavePOShells.Add(savePOShell);
				}
			}
			if (allObjectPool.ReferencedObject is EffectExplosion)
			{
				foreach (POExplosion activeObject in allObjectPool.ActiveObjects)
				{
					SavePOExplosion savePOExplosion = activeObject.Save();
					// Explosions take their key from ID rather than Key.
					savePOExplosion.Key = ((EffectExplosion)allObjectPool.ReferencedObject).ID;
					savePoolObjectManager.SavePOExplosions.Add(savePOExplosion);
				}
			}
			if (allObjectPool.ReferencedObject is EffectProjectileVolcanoChunk)
			{
				foreach (POVolcanoChunk activeObject in allObjectPool.ActiveObjects)
				{
					SavePOVolcanoChunk savePOVolcanoChunk = activeObject.Save();
					savePOVolcanoChunk.Key = ((EffectProjectileVolcanoChunk)allObjectPool.ReferencedObject).Key;
					savePoolObjectManager.SavePOVolcanoChunks.Add(savePOVolcanoChunk);
				}
			}
		}
		return savePoolObjectManager;
	}

	private void InitObjectPool(ObjectPool objectPool)
	{
		// Without a Prefab the pool gets no Parent and no instances, and CreateInActivePoolObject
		// needs both.
		if (!(objectPool.Prefab == null))
		{
			objectPool.Parent = new GameObject();
			objectPool.Parent.transform.SetParent(base.transform);
			// For example, a prefab named Smoke gets a parent object called SmokePool.
			objectPool.Parent.name = objectPool.Prefab.name + "Pool";
			for (int i = 0; i < objectPool.StartObjectsCount; i++)
			{
				CreateInActivePoolObject(objectPool);
			}
		}
	}

	public void SetActiveObjectFromObjectPoolInactive(PoolObject poolObject, ObjectPool objectPool)
	{
		// Remove does nothing if the object is not in ActiveObjects. The Contains check keeps the
		// object from being listed twice when this runs more than once for it, as happens in
		// SetMaxCountOfObjectPool, which calls it and then DeActivateObject.
		objectPool.ActiveObjects.Remove(poolObject);
		if (!objectPool.InActiveObjects.Contains(poolObject))
		{
			objectPool.InActiveObjects.Add(poolObject);
		}
	}

	public PoolObject GetInActivePoolObjectFromObjectPool(ObjectPool objectPool)
	{
		// With no spare object there are three cases. A MaxObjectsCount of 0 returns null. If
		// IsDeactivateAfterMaxLimit is set and the active count is at or above the maximum, the
		// object at index 0 is deactivated, which moves it into InActiveObjects. Otherwise a new
		// instance is made, so the maximum only limits growth when that flag is set. Example:
		// maximum 50, 50 active, flag set, so the first active object is recycled and the count
		// stays 50.
		if (objectPool.InActiveObjects.Count == 0)
		{
			if (objectPool.MaxObjectsCount == 0)
			{
				return null;
			}
			if (objectPool.IsDeactivateAfterMaxLimit && objectPool.ActiveObjects.Count >= objectPool.MaxObjectsCount)
			{
				PoolObject poolObject = objectPool.ActiveObjects[0];
				poolObject.DeActivateObject();
			}
			else
			{
				CreateInActivePoolObject(objectPool);
			}
		}
		// The object is taken from the front of InActiveObjects and appended to ActiveObjects. The
		// caller still has to call ActivateObject on it.
		PoolObject activatedObject = objectPool.InActiveObjects[0];
		objectPool.InActiveObjects.RemoveAt(0);
		objectPool.ActiveObjects.Add(activatedObject);
		return activatedObject;
	}

	public PoolObject CreateInstantActivePoolObjectInObjectPoolFromLoad(ObjectPool objectPool)
	{
		// Makes a fresh instance straight into ActiveObjects without calling ActivateObject or
		// DeActivateObject. It destroys one inactive instance if there is one, so the pool's total
		// count stays the same.
		GameObject gameObject = UnityEngine.Object.Instantiate(objectPool.Prefab);
		PoolObject component = gameObject.GetComponent<PoolObject>();
		component.transform.SetParent(objectPool.Parent.transform);
		component.InitPoolObject(objectPool);
		if (objectPool.InActiveObjects.Count != 0)
		{
			UnityEngine.Object.DestroyImmediate(objectPool.InActiveObjects[0].gameObject);
			objectPool.InActiveObjects.RemoveAt(0);
		}
		objectPool.ActiveObjects.Add(component);
		return component;
	}

	private void CreateInActivePoolObject(ObjectPool objectPool)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(objectPool.Prefab);
		PoolObject component = gameObject.GetComponent<PoolObject>();
		component.transform.SetParent(objectPool.Parent.transform);
		component.InitPoolObject(objectPool);
		// DeActivateObject hides and resets the new instance and, through its base call, files it
		// into InActiveObjects.
		component.DeActivateObject();
	}

	public void ClearAll()
	{
		foreach (ObjectPool allObjectPool in AllObjectPools)
		{
			DeactivateObjectPool(allObjectPool);
		}
	}

	public void DeactivateObjectPool(ObjectPool objectPool)
	{
		// The loop ends only because each DeActivateObject removes its object from ActiveObjects
		// through the manager. This needs every active object to have its LinkedObjectPool set.
		while (objectPool.ActiveObjects.Count != 0)
		{
			objectPool.ActiveObjects[0].DeActivateObject();
		}
	}

	public void SetMaxCountOfObjectPool(ObjectPool objectPool, int count)
	{
		objectPool.MaxObjectsCount = count;
		// Deactivates objects from the front until the active count fits the new maximum. Example:
		// with 5 active and a count of 3, the first two move to InActiveObjects. A negative count
		// empties the list, and the second condition then stops the loop.
		while (objectPool.MaxObjectsCount < objectPool.ActiveObjects.Count && objectPool.ActiveObjects.Count != 0)
		{
			PoolObject poolObject = objectPool.ActiveObjects[0];
			SetActiveObjectFromObjectPoolInactive(poolObject, objectPool);
			poolObject.DeActivateObject();
		}
	}

	public ObjectPool AddObjectPool(GameObject prefab, object referencedObject)
	{
		ObjectPool objectPool = new ObjectPool();
		objectPool.Prefab = prefab;
		objectPool.ReferencedObject = referencedObject;
		// InitObjectPool runs before the pool is listed, so its starting instances already exist
		// when it is registered.
		InitObjectPool(objectPool);
		AllObjectPools.Add(objectPool);
		return objectPool;
	}

	public void ResetTransparency()
	{
		foreach (ObjectPool allObjectPool in AllObjectPools)
		{
			// Only active objects are refreshed here.
			foreach (PoolObject activeObject in allObjectPool.ActiveObjects)
			{
				activeObject.ResetTransparency();
			}
		}
	}

	public void SetAllSpeeds(float speed)
	{
		foreach (ObjectPool allObjectPool in AllObjectPools)
		{
			allObjectPool.SetAllSpeeds(speed);
		}
	}
}
