/*
 * Keeps a static registry of effect definitions, with one dictionary per effect kind, and hands
 * out pooled instances of their prefabs. Each Load method adds a definition to its dictionary and
 * then calls its Init. Init asks MainManager.PoolObjectManager for an object pool built from the
 * definition's prefab and stores that pool on the definition. The GetPoolObject methods later look
 * a definition up by key, or by integer ID for explosions, and ask the pool manager for an object
 * from the stored pool, returning null when the key is unknown. Load calls must therefore come
 * before the matching Get calls, and the static fields share one registry across the whole
 * program.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ProjectileManager
{
    /// <summary>
    /// Arrow definitions keyed by their Key string; each entry owns three pools, one for each arrow
    /// TYPE value.
    /// </summary>
    public static Dictionary<string, EffectProjectileArrow> EffectsProjectileArrow =
        new Dictionary<string, EffectProjectileArrow>();

    public static Dictionary<string, EffectProjectileBullet> EffectsProjectileBullet =
        new Dictionary<string, EffectProjectileBullet>();

    public static Dictionary<string, EffectProjectileStay> EffectsProjectileStay =
        new Dictionary<string, EffectProjectileStay>();

    public static Dictionary<string, EffectProjectileShell> EffectsProjectileShell =
        new Dictionary<string, EffectProjectileShell>();

    public static Dictionary<string, EffectProjectileRocket> EffectsProjectileRocket =
        new Dictionary<string, EffectProjectileRocket>();

    public static Dictionary<string, EffectProjectileArtilleryProjectile> EffectsProjectileArtilleryProjectile =
        new Dictionary<string, EffectProjectileArtilleryProjectile>();

    public static Dictionary<string, EffectProjectileFlame> EffectsProjectileFlame =
        new Dictionary<string, EffectProjectileFlame>();

    public static Dictionary<string, EffectProjectileFire> EffectsProjectileFire =
        new Dictionary<string, EffectProjectileFire>();

    public static Dictionary<string, EffectProjectileTreeBurning> EffectsProjectileTreeBurning =
        new Dictionary<string, EffectProjectileTreeBurning>();

    public static Dictionary<string, EffectProjectileVolcanoChunk> EffectsProjectileVolcanoChunks =
        new Dictionary<string, EffectProjectileVolcanoChunk>();

    /// <summary>
    /// Explosions are the only registry keyed by an integer, taken from EffectExplosion.ID rather
    /// than from a string Key.
    /// </summary>
    public static Dictionary<int, EffectExplosion> EffectsExplosion = new Dictionary<int, EffectExplosion>();

    /// <summary>
    /// Default effects are keyed by Key even though EffectDefault also carries an ID, and their
    /// pools are the only ones PreWarm touches.
    /// </summary>
    public static Dictionary<string, EffectDefault>
        EffectsDefault = new Dictionary<string, EffectDefault>();

    /// <summary>
    /// Registers first and initialises second. Dictionary.Add throws on a null key or on a key
    /// already present, so a duplicate load stops before Init and leaves the first definition and
    /// its pools in place. Every loader below follows the same order and has the same duplicate
    /// behaviour.
    /// </summary>
    public static void LoadEffectProjectileArrow(EffectProjectileArrow e)
    {
        EffectsProjectileArrow.Add(e.Key, e);
        e.Init();
    }

    /// <summary>
    /// Same register-then-Init sequence as the arrow loader, but with a single pool for the bullet
    /// prefab.
    /// </summary>
    public static void LoadEffectProjectileBullet(EffectProjectileBullet e)
    {
        EffectsProjectileBullet.Add(e.Key, e);
        e.Init();
    }

    public static void LoadEffectProjectileStay(EffectProjectileStay e)
    {
        EffectsProjectileStay.Add(e.Key, e);
        e.Init();
    }

    public static void LoadEffectProjectileShell(EffectProjectileShell e)
    {
        EffectsProjectileShell.Add(e.Key, e);
        e.Init();
    }

    public static void LoadEffectProjectileRocket(EffectProjectileRocket e)
    {
        EffectsProjectileRocket.Add(e.Key, e);
        e.Init();
    }

    public static void LoadEffectProjectileArtilleryProjectile(EffectProjectileArtilleryProjectile e)
    {
        EffectsProjectileArtilleryProjectile.Add(e.Key, e);
        e.Init();
    }

    public static void LoadEffectProjectileFlame(EffectProjectileFlame e)
    {
        EffectsProjectileFlame.Add(e.Key, e);
        e.Init();
    }

    public static void LoadEffectProjectileFire(EffectProjectileFire e)
    {
        EffectsProjectileFire.Add(e.Key, e);
        e.Init();
    }

    public static void LoadEffectProjectileTreeBurning(EffectProjectileTreeBurning e)
    {
        EffectsProjectileTreeBurning.Add(e.Key, e);
        e.Init();
    }

    /// <summary>
    /// Explosions register under their integer ID, so two explosion definitions with the same ID
    /// collide here even if their prefabs differ.
    /// </summary>
    public static void LoadEffectExplosion(EffectExplosion e)
    {
        EffectsExplosion.Add(e.ID, e);
        e.Init();
    }

    public static void LoadEffectProjectileVolcanoChunk(EffectProjectileVolcanoChunk e)
    {
        EffectsProjectileVolcanoChunks.Add(e.Key, e);
        e.Init();
    }

    /// <summary>
    /// Entries added here are the ones PreWarm later iterates over.
    /// </summary>
    public static void LoadEffectDefault(EffectDefault e)
    {
        EffectsDefault.Add(e.Key, e);
        e.Init();
    }

    /// <summary>
    /// Maps TYPE to one of the arrow's three pools. For example, a registered key with TYPE.STICK
    /// draws from the pool that Init built from PrefabStick.
    /// </summary>
    public static PoolObject GetPoolObjectArrow(string key, EffectProjectileArrow.TYPE type)
    {
        if (EffectsProjectileArrow.ContainsKey(key))
            switch (type)
            {
                case EffectProjectileArrow.TYPE.PROJECTILE:
                    return MainManager.PoolObjectManager.GetInActivePoolObjectFromObjectPool(EffectsProjectileArrow[key]
                        .LinkedObjectPoolProjectile);
                case EffectProjectileArrow.TYPE.STICK:
                    return MainManager.PoolObjectManager.GetInActivePoolObjectFromObjectPool(EffectsProjectileArrow[key]
                        .LinkedObjectPoolStick);
                case EffectProjectileArrow.TYPE.BLOCKED:
                    return MainManager.PoolObjectManager.GetInActivePoolObjectFromObjectPool(EffectsProjectileArrow[key]
                        .LinkedObjectPoolBlocked);
            }
        else
            Log.Writeln("No arrow found");

        // Reached only when no case returned. An unknown key logs both messages, and a registered
        // key with a TYPE value outside the three named ones logs only this message; both paths
        // return null.
        Log.Writeln("No po found");

        return null;
    }

    /// <summary>
    /// An unknown key yields null rather than throwing, so callers have to check the result; every
    /// getter below behaves the same way.
    /// </summary>
    public static PoolObject GetPoolObjectStay(string key)
    {
        if (EffectsProjectileStay.ContainsKey(key))
            return MainManager.PoolObjectManager.GetInActivePoolObjectFromObjectPool(EffectsProjectileStay[key]
                .LinkedObjectPool);

        return null;
    }

    public static PoolObject GetPoolObjectBullet(string key)
    {
        if (EffectsProjectileBullet.ContainsKey(key))
            return MainManager.PoolObjectManager.GetInActivePoolObjectFromObjectPool(EffectsProjectileBullet[key]
                .LinkedObjectPool);

        return null;
    }

    public static PoolObject GetPoolObjectShell(string key)
    {
        if (EffectsProjectileShell.ContainsKey(key))
            return MainManager.PoolObjectManager.GetInActivePoolObjectFromObjectPool(EffectsProjectileShell[key]
                .LinkedObjectPool);

        return null;
    }

    public static PoolObject GetPoolObjectRocket(string key)
    {
        if (EffectsProjectileRocket.ContainsKey(key))
            return MainManager.PoolObjectManager.GetInActivePoolObjectFromObjectPool(EffectsProjectileRocket[key]
                .LinkedObjectPool);

        return null;
    }
    
    public static PoolObject GetPoolObjectArtilleryProjectile(string key)
    {
        if (EffectsProjectileArtilleryProjectile.ContainsKey(key))
            return MainManager.PoolObjectManager.GetInActivePoolObjectFromObjectPool(EffectsProjectileArtilleryProjectile[key]
                .LinkedObjectPool);

        return null;
    }

    public static PoolObject GetPoolObjectFlame(string key)
    {
        if (EffectsProjectileFlame.ContainsKey(key))
            return MainManager.PoolObjectManager.GetInActivePoolObjectFromObjectPool(EffectsProjectileFlame[key]
                .LinkedObjectPool);

        return null;
    }

    public static PoolObject GetPoolObjectFire(string key)
    {
        if (EffectsProjectileFire.ContainsKey(key))
            return MainManager.PoolObjectManager.GetInActivePoolObjectFromObjectPool(EffectsProjectileFire[key]
                .LinkedObjectPool);

        return null;
    }

    public static PoolObject GetPoolObjectTreeBurning(string key)
    {
        if (EffectsProjectileTreeBurning.ContainsKey(key))
            return MainManager.PoolObjectManager.GetInActivePoolObjectFromObjectPool(EffectsProjectileTreeBurning[key]
                .LinkedObjectPool);

        return null;
    }

    /// <summary>
    /// Looks up by integer ID, so GetPoolObjectExplosion(3) finds only an explosion that was loaded
    /// with ID 3.
    /// </summary>
    public static PoolObject GetPoolObjectExplosion(int id)
    {
        if (EffectsExplosion.ContainsKey(id))
            return MainManager.PoolObjectManager.GetInActivePoolObjectFromObjectPool(EffectsExplosion[id]
                .LinkedObjectPool);

        return null;
    }

    /// <summary>
    /// Uses the same ID lookup as GetPoolObjectExplosion, but asks the pool manager through
    /// CreateInstantActivePoolObjectInObjectPoolFromLoad instead of
    /// GetInActivePoolObjectFromObjectPool.
    /// </summary>
    public static PoolObject GetPoolObjectExplosionFromLoad(int id)
    {
        if (EffectsExplosion.ContainsKey(id))
            return MainManager.PoolObjectManager.CreateInstantActivePoolObjectInObjectPoolFromLoad(EffectsExplosion[id]
                .LinkedObjectPool);

        return null;
    }

    public static PoolObject GetPoolObjectVolcanoChunk(string key)
    {
        if (EffectsProjectileVolcanoChunks.ContainsKey(key))
            return MainManager.PoolObjectManager.GetInActivePoolObjectFromObjectPool(
                EffectsProjectileVolcanoChunks[key].LinkedObjectPool);

        return null;
    }


    public static PoolObject GetPoolObjectDefault(string key)
    {
        if (EffectsDefault.ContainsKey(key))
            return MainManager.PoolObjectManager.GetInActivePoolObjectFromObjectPool(
                EffectsDefault[key].LinkedObjectPool);

        return null;
    }

    /// <summary>
    /// Pre-warms only the pools of default effects and does nothing to projectile or explosion
    /// pools. It only reaches defaults loaded before the call, since an entry has a pool only after
    /// its loader has run Init.
    /// </summary>
    public static void PreWarm()
    {
        foreach (var v in EffectsDefault) v.Value.LinkedObjectPool.PreWarm();
    }
}

// Classes

public abstract class EffectProjectileBase
{
    /// <summary>
    /// The constructor is protected on an abstract class, so only subclasses can be created, and
    /// the base adds no shared state.
    /// </summary>
    protected EffectProjectileBase()
    {
    }
}

/// <summary>
/// Arrow definition with three prefabs, each of which Init turns into its own pool.
/// </summary>
public class EffectProjectileArrow : EffectProjectileBase
{
    /// <summary>
    /// Selects the pool GetPoolObjectArrow draws from.
    /// </summary>
    public enum TYPE
    {
        PROJECTILE = 0,
        STICK = 1,
        BLOCKED = 2
    }

    public string Key;
    public GameObject PrefabProjectile;
    public GameObject PrefabStick;
    public GameObject PrefabBlocked;
    /// <summary>
    /// These stay null until Init runs, and the private setters mean only code inside this class
    /// can replace them.
    /// </summary>
    public PoolObjectManager.ObjectPool LinkedObjectPoolProjectile { get; private set; }
    public PoolObjectManager.ObjectPool LinkedObjectPoolStick { get; private set; }
    public PoolObjectManager.ObjectPool LinkedObjectPoolBlocked { get; private set; }

    /// <summary>
    /// Builds the three pools in a fixed order and passes this definition as the second argument
    /// each time. Calling Init again calls AddObjectPool again and overwrites the stored pool
    /// references.
    /// </summary>
    public void Init()
    {
        LinkedObjectPoolProjectile = MainManager.PoolObjectManager.AddObjectPool(PrefabProjectile, this);
        LinkedObjectPoolStick = MainManager.PoolObjectManager.AddObjectPool(PrefabStick, this);
        LinkedObjectPoolBlocked = MainManager.PoolObjectManager.AddObjectPool(PrefabBlocked, this);
    }
}

/// <summary>
/// Single-prefab definition. Stay, shell, rocket, artillery, flame, fire, tree-burning and volcano
/// chunk effects repeat the same shape.
/// </summary>
public class EffectProjectileBullet : EffectProjectileBase
{
    public string Key;
    public GameObject Prefab;
    /// <summary>
    /// Assigned only by Init, so it stays null for a definition that was never loaded through
    /// LoadEffectProjectileBullet and never had Init called directly.
    /// </summary>
    public PoolObjectManager.ObjectPool LinkedObjectPool { get; private set; }

    public void Init()
    {
        LinkedObjectPool = MainManager.PoolObjectManager.AddObjectPool(Prefab, this);
    }
}

public class EffectProjectileStay : EffectProjectileBase
{
    public string Key;
    public GameObject Prefab;
    public PoolObjectManager.ObjectPool LinkedObjectPool { get; private set; }

    public void Init()
    {
        LinkedObjectPool = MainManager.PoolObjectManager.AddObjectPool(Prefab, this);
    }
}

public class EffectProjectileShell : EffectProjectileBase
{
    public string Key;
    public GameObject Prefab;
    public PoolObjectManager.ObjectPool LinkedObjectPool { get; private set; }

    public void Init()
    {
        LinkedObjectPool = MainManager.PoolObjectManager.AddObjectPool(Prefab, this);
    }
}

public class EffectProjectileRocket : EffectProjectileBase
{
    public string Key;
    public GameObject Prefab;
    public PoolObjectManager.ObjectPool LinkedObjectPool { get; private set; }

    public void Init()
    {
        LinkedObjectPool = MainManager.PoolObjectManager.AddObjectPool(Prefab, this);
    }
}

public class EffectProjectileArtilleryProjectile : EffectProjectileBase
{
    public string Key;
    public GameObject Prefab;
    public PoolObjectManager.ObjectPool LinkedObjectPool { get; private set; }

    public void Init()
    {
        LinkedObjectPool = MainManager.PoolObjectManager.AddObjectPool(Prefab, this);
    }
}

/// <summary>
/// Explosion definition identified by an integer ID instead of a string key.
/// </summary>
public class EffectExplosion : EffectProjectileBase
{
    public int ID;
    public GameObject Prefab;
    /// <summary>
    /// Created together with the object, so it is non-null unless something assigns it later.
    /// </summary>
    public PSIAudioInfo PSIAudioInfo = new PSIAudioInfo();
    public PoolObjectManager.ObjectPool LinkedObjectPool { get; private set; }

    public void Init()
    {
        // Same pool creation as the projectile definitions, with this explosion passed as the
        // second argument.
        LinkedObjectPool = MainManager.PoolObjectManager.AddObjectPool(Prefab, this);
    }
}

public class EffectProjectileFlame : EffectProjectileBase
{
    public string Key;
    public GameObject Prefab;
    public PoolObjectManager.ObjectPool LinkedObjectPool { get; private set; }

    public void Init()
    {
        LinkedObjectPool = MainManager.PoolObjectManager.AddObjectPool(Prefab, this);
    }
}

public class EffectProjectileFire : EffectProjectileBase
{
    public string Key;
    public GameObject Prefab;
    public PoolObjectManager.ObjectPool LinkedObjectPool { get; private set; }

    public void Init()
    {
        LinkedObjectPool = MainManager.PoolObjectManager.AddObjectPool(Prefab, this);
    }
}

public class EffectProjectileTreeBurning : EffectProjectileBase
{
    public string Key;
    public GameObject Prefab;
    public PoolObjectManager.ObjectPool LinkedObjectPool { get; private set; }

    public void Init()
    {
        LinkedObjectPool = MainManager.PoolObjectManager.AddObjectPool(Prefab, this);
    }
}

/// <summary>
/// Stored in the dictionary named EffectsProjectileVolcanoChunks and read back through
/// GetPoolObjectVolcanoChunk.
/// </summary>
public class EffectProjectileVolcanoChunk : EffectProjectileBase
{
    public string Key;
    public GameObject Prefab;
    public PoolObjectManager.ObjectPool LinkedObjectPool { get; private set; }

    public void Init()
    {
        LinkedObjectPool = MainManager.PoolObjectManager.AddObjectPool(Prefab, this);
    }
}

/// <summary>
/// Does not derive from EffectProjectileBase. It holds both an ID and a Key, but the manager
/// registers and looks it up by Key alone.
/// </summary>
public class EffectDefault
{
    public int ID;
    public string Key;
    public GameObject Prefab;
    public PSIAudioInfo PSIAudioInfo = new PSIAudioInfo();
    public PoolObjectManager.ObjectPool LinkedObjectPool { get; private set; }

    public void Init()
    {
        // The pool stored here is the one PreWarm calls PreWarm on, so Init must have run before
        // that call.
        LinkedObjectPool = MainManager.PoolObjectManager.AddObjectPool(Prefab, this);
    }
}
