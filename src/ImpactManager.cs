/*
 * Spawns hit effects and their sounds where a ray or weapon struck something, and spawns the arrow
 * left behind by a bow shot. The public entry points work out a material key from the struck
 * object's status controller type, test-target data, build component or terrain block. They then
 * pass it with an impact type to SpawnImpachtFromMaterialType. That method looks the pair up in
 * the static two-level table that LoadEffectImpact fills, and takes a pooled effect from that
 * entry's object pool. The static IS_DISABLE_AUDIO flag is shared by every caller; the two
 * TrySpawn methods set it around their spawn call so those impacts play no sound.
 */
using System.Collections.Generic;

using UnityEngine;

public static class ImpactManager {

    /// <summary>
    /// Outer key is a material key such as "tmaterial_wood"; the inner dictionary is keyed by
    /// impact type, for example "default" or "melee".
    /// </summary>
    public static Dictionary<string, ImpactEffectsTMaterial> ImpactEffectsTMaterial = new Dictionary<string, ImpactEffectsTMaterial>();

    /// <summary>
    /// Read only by the spawn methods; the two TrySpawn methods set it to true just before their
    /// spawn call and back to false after it.
    /// </summary>
    private static bool IS_DISABLE_AUDIO = false;

    public static void Init() {

    }

    /// <summary>
    /// Registers one effect under its material and impact type, creating the material entry on
    /// first use. Dictionary.Add throws if the same impact type is loaded twice for one material.
    /// Init runs after the entry is added and gives the effect its object pool, which the spawn
    /// methods need.
    /// </summary>
    public static void LoadEffectImpact(ImpactEffect impactEffect) {
        if (!ImpactEffectsTMaterial.ContainsKey(impactEffect.TMaterialType)) {
            ImpactEffectsTMaterial.Add(impactEffect.TMaterialType, new ImpactEffectsTMaterial());
        }
        ImpactEffectsTMaterial[impactEffect.TMaterialType].ImpactEffects.Add(impactEffect.ImpactType, impactEffect);
        impactEffect.Init();
    }

    /// <summary>
    /// Plays the impact only when a creature blocks the hit. The given material and type pick the
    /// effect. An unknown material key makes the MaterialTypes indexer throw, while a null material
    /// returns early.
    /// </summary>
    public static void SpawnRightShieldBlockImpactStatusController(StatusController statusController, RaycastHit hit,
        Vector3 direction, PoolObjectProjectile.PROJECTILE_TYPE projectileType, string material, 
        string type, string key = null) {
        if (material == null) {
            return;
        }
        if (statusController as CreatureStatusController) {
            SpawnImpachtFromMaterialType(TMaterial.MaterialTypes[material], projectileType, hit, direction, key, type);
        }
    }

    /// <summary>
    /// Returns true and spawns the effect when the build component is a test target, so callers
    /// skip their generic build-component handling. The target's own material is used, or wood if
    /// its key is unknown, and its Type becomes the impact type.
    /// </summary>
    private static bool TryCreateHitOnTestTarget(StatusController statusController, RaycastHit hit,
        Vector3 direction, bool isMelee, PoolObjectProjectile.PROJECTILE_TYPE projectileType, string key) {
        if (statusController.ReferencedObject is BuildComponentTestTarget) {
            var bc = (BuildComponentTestTarget)statusController.ReferencedObject;

            TMaterial.Type tm = null;

            if (TMaterial.MaterialTypes.ContainsKey(bc.MaterialType)) {
                tm = TMaterial.MaterialTypes[bc.MaterialType];
            }

            if (tm == null) {
                tm = TMaterial.MaterialTypes["tmaterial_wood"];
            }
            SpawnImpachtFromMaterialType(tm, projectileType, hit, direction, key, bc.Type);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Picks the material from the controller's type: blood for creatures, wood for trees, stone
    /// for rocks, the hit's material for build components, and the contained item's material for
    /// item containers. The checks are separate ifs, so each matching type spawns its own effect. A
    /// null type passes on as "default".
    /// </summary>
    public static void SpawnRightImpactStatusController(StatusController statusController, RaycastHit hit, Vector3 direction, PoolObjectProjectile.PROJECTILE_TYPE projectileType, string key) {

        if (statusController == null) {
            return;
        }
        if (statusController as CreatureStatusController) {
            SpawnImpachtFromMaterialType(TMaterial.MaterialTypes["tmaterial_blood"], projectileType, hit, direction, key, null);
        }

        if (statusController as TerrainTreeStatusController) {
            SpawnImpachtFromMaterialType(TMaterial.MaterialTypes["tmaterial_wood"], projectileType, hit, direction, key, null);
        }

        if (statusController as TerrainRockStatusController) {
            SpawnImpachtFromMaterialType(TMaterial.MaterialTypes["tmaterial_stone"], projectileType, hit, direction, key, null);
        }

        // A test target returns before the item-container check runs.
        if (statusController as BuildComponentStatusController) {
            if (TryCreateHitOnTestTarget(statusController, hit, direction, false, projectileType, key)) {
                return;
            }

            // Wood is used when the build component has no TMaterial; otherwise the component
            // resolves the material from the hit.
            TMaterial.Type tMaterial = TMaterial.MaterialTypes["tmaterial_wood"];
            TMaterial materialComponent = ((BuildComponent)statusController.ReferencedObject).TMaterial;
            if (materialComponent != null) {
                tMaterial = materialComponent.GetMaterialOfHit(hit);
            }
            SpawnImpachtFromMaterialType(tMaterial, projectileType, hit, direction, key, null);
        }

        if (statusController as ItemContainerStatusController) {
            TMaterial.Type tMaterial = TMaterial.MaterialTypes["tmaterial_wood"];
            // The key comes from the item in the container's slot, so any missing link in that
            // chain throws here.
            tMaterial = TMaterial.MaterialTypes[((ItemContainer)statusController.ReferencedObject).ItemSlot.ItemUnit.Item.PSIResourceStatus.MaterialType];
            SpawnImpachtFromMaterialType(tMaterial, projectileType, hit, direction, key, null);
        }


    }

    /// <summary>
    /// Melee version of the method above, using impact type "melee" and projectile type NULL, so no
    /// arrow is ever spawned. Item containers get no effect here.
    /// </summary>
    public static void SpawnRightImpactStatusControllerMelee(StatusController statusController, RaycastHit hit, Vector3 direction, string key = null) {

        if (statusController == null) {
            return;
        }
        if (statusController as CreatureStatusController) {
            SpawnImpachtFromMaterialType(TMaterial.MaterialTypes["tmaterial_blood"], PoolObjectProjectile.PROJECTILE_TYPE.NULL, hit,
                direction, key, "melee");
        }

        if (statusController as TerrainTreeStatusController) {
            SpawnImpachtFromMaterialType(TMaterial.MaterialTypes["tmaterial_wood"], PoolObjectProjectile.PROJECTILE_TYPE.NULL, hit, direction, key, "melee");
        }

        if (statusController as TerrainRockStatusController) {
            SpawnImpachtFromMaterialType(TMaterial.MaterialTypes["tmaterial_stone"], PoolObjectProjectile.PROJECTILE_TYPE.NULL, hit, direction, key, "melee");
        }

        if (statusController as BuildComponentStatusController) {
            if (TryCreateHitOnTestTarget(statusController, hit, direction, true, PoolObjectProjectile.PROJECTILE_TYPE.NULL, key)) {
                return;
            }

            TMaterial.Type tMaterial = TMaterial.MaterialTypes["tmaterial_wood"];
            TMaterial materialComponent = ((BuildComponent)statusController.ReferencedObject).TMaterial;
            if (materialComponent != null) {
                tMaterial = materialComponent.GetMaterialOfHit(hit);
            }

            SpawnImpachtFromMaterialType(tMaterial, PoolObjectProjectile.PROJECTILE_TYPE.NULL, hit, direction, key, "melee");
        }

    }

    /// <summary>
    /// Uses the "tmaterial_plant"/"melee" effect, and the indexers throw if either key was never
    /// loaded. There is no ray hit, so the effect sits at the top middle of the plant's terrain
    /// block and faces along the given normal.
    /// </summary>
    public static void SpawnRightImpactOnStatusControllerPlant(TerrainPlantStatusController statusController, Vector3 normal) {
        var impactEffect = ImpactEffectsTMaterial["tmaterial_plant"].ImpactEffects["melee"];

        Vector3 globalMiddlePositon = TF.GetTerrainBlockGlobalTopMiddlePosition(statusController.TerrainPlant.TerrainBlock);

        if (!IS_DISABLE_AUDIO) {
            AudioManager.PlayRandomTAudioClipAt(impactEffect.PSIAudioInfo, globalMiddlePositon);
        }

        var globalPosition = globalMiddlePositon;
        POImpact effect = (POImpact)MainManager.PoolObjectManager.GetInActivePoolObjectFromObjectPool(impactEffect.LinkedObjectPool);
        effect.transform.position = globalPosition + normal * 0.01f;
        effect.transform.rotation = Quaternion.LookRotation(normal);
        effect.ActivateObject();
    }
    
    /// <summary>
    /// Grow blocks produce a dirt impact and every other block a stone impact, with the default
    /// impact type.
    /// </summary>
    public static void SpawnRightImpactTerrainBlock(TerrainBlock terrainBlock, 
        RaycastHit hit, Vector3 direction, 
        PoolObjectProjectile.PROJECTILE_TYPE projectileType, string key) {

        if (terrainBlock == null) {
            return;
        }
        if (terrainBlock.TerrainBlockTypeInfo.IsGrowBlock) {
            SpawnImpachtFromMaterialType(TMaterial.MaterialTypes["tmaterial_dirt"], projectileType, hit, direction, key, null);

        } else {
            SpawnImpachtFromMaterialType(TMaterial.MaterialTypes["tmaterial_stone"], projectileType, hit, direction, key, null);
        }

    }

    /// <summary>
    /// Central spawn path. A null material returns, a null type becomes "default", a material with
    /// no loaded effects logs an error and returns, and a missing type falls back to the "default"
    /// entry. The effect is placed 0.01 units out along the hit normal, facing along it.
    /// </summary>
    private static void SpawnImpachtFromMaterialType(TMaterial.Type tMaterialType, PoolObjectProjectile.PROJECTILE_TYPE projectileType, RaycastHit hit, 
                                                    Vector3 direction, string key, string type) {
        if (tMaterialType == null) {
            return;
        }

        if (type == null) {
            type = "default";
        }
        if (!ImpactEffectsTMaterial.ContainsKey(tMaterialType.Key)) {
            Log.Writeln(Log.ERROR, "ImpactEffect not existing: "+ tMaterialType.Key);
            return;
        }

        ImpactEffect impactEffect = null;

        if (ImpactEffectsTMaterial[tMaterialType.Key].ImpactEffects.ContainsKey(type)) {
            impactEffect = ImpactEffectsTMaterial[tMaterialType.Key].ImpactEffects[type];
        } else {
            impactEffect = ImpactEffectsTMaterial[tMaterialType.Key].ImpactEffects["default"];
        }
       

        if (!IS_DISABLE_AUDIO) {
            AudioManager.PlayRandomTAudioClipAt(impactEffect.PSIAudioInfo, hit.point);
        }

        // Sticking effects are handed the struck collider's transform. With them a bow arrow
        // always sticks, while for other effects IsBlockArrow decides between sticking and
        // bouncing off.
        if (impactEffect.IsStick) {
            POStickImpact effect = (POStickImpact)MainManager.PoolObjectManager.GetInActivePoolObjectFromObjectPool(impactEffect.LinkedObjectPool);
            effect.transform.position = hit.point + hit.normal * 0.01f;
            effect.transform.rotation = Quaternion.LookRotation(hit.normal);
            effect.ReInitStickTransform(hit.collider.transform);
            effect.ActivateObject();

            if (projectileType == PoolObjectProjectile.PROJECTILE_TYPE.BOW_ARROW) {
                SpawnStickBowArrow(hit, direction, key);
            }
        } else {

            POImpact effect = (POImpact)MainManager.PoolObjectManager.GetInActivePoolObjectFromObjectPool(impactEffect.LinkedObjectPool);
            effect.transform.position = hit.point + hit.normal * 0.01f;
            effect.transform.rotation = Quaternion.LookRotation(hit.normal);
            effect.ActivateObject();

            if (projectileType == PoolObjectProjectile.PROJECTILE_TYPE.BOW_ARROW) {
                if (!impactEffect.IsBlockArrow) {
                    SpawnStickBowArrow(hit, direction, key);
                } else {
                    SpawnCrossBatFromProjectileType(hit, projectileType, key);
                }
            }
        }
        


    }

    /// <summary>
    /// Convenience overload that aims at the target's aim middle position.
    /// </summary>
    public static void TrySpawnRightImactTerrainJob(StatusController statusControllerMain, StatusController statusControllerTarget, string key = null) {
        TrySpawnRightImactTerrainJob(statusControllerMain, statusControllerTarget.GetAimMiddlePosition(), key);
    }

    /// <summary>
    /// Casts a ray from the attacker's aim middle toward the point and reaches one unit beyond it,
    /// e.g. a 4-unit gap gives a 5-unit ray. On a hit the melee impact plays for whatever
    /// controller was struck, which may be null and then spawns nothing, with sound suppressed.
    /// </summary>
    public static void TrySpawnRightImactTerrainJob(StatusController statusControllerMain, Vector3 targetPositon, string key = null) {
        Vector3 direction = targetPositon - statusControllerMain.GetAimMiddlePosition();
        Ray ray = new Ray(statusControllerMain.GetAimMiddlePosition(), direction);
        float distance = direction.magnitude + 1;
        bool impact = Physics.Raycast(ray, out RaycastHit hit, distance, MainManager.Constants.LAYERMASK_COMBAT_COVER);
        if (impact) {
            IS_DISABLE_AUDIO = true;
            SpawnRightImpactStatusControllerMelee(StatusController.IsHitStatusController(hit), hit, direction, key);
            IS_DISABLE_AUDIO = false;
        }
    }

    /// <summary>
    /// Same ray test toward the block's middle, or its top middle when isTop is set. The spawn
    /// always uses the given block, not the object the ray actually hit, and plays no sound.
    /// </summary>
    public static void TrySpawnRightImpactTerrainBlock(StatusController statusControllerMain, TerrainBlock terrainBlock, string key, bool isTop = false) {
        Vector3 direction = (isTop ? TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock) : TF.GetTerrainBlockGlobalMiddlePosition(terrainBlock)) -
            statusControllerMain.GetAimMiddlePosition();
        Ray ray = new Ray(statusControllerMain.GetAimMiddlePosition(), direction);
        float distance = direction.magnitude + 1;
        bool impact = Physics.Raycast(ray, out RaycastHit hit, distance, MainManager.Constants.LAYERMASK_COMBAT_COVER);
        if (impact) {
            IS_DISABLE_AUDIO = true;
            SpawnRightImpactTerrainBlock(terrainBlock, hit, direction, PoolObjectProjectile.PROJECTILE_TYPE.NULL, key);
            IS_DISABLE_AUDIO = false;
        }
    }
   
    /// <summary>
    /// Only BOW_ARROW spawns anything: the "blocked" arrow starts 0.25 units off the surface facing
    /// into it. It moves out along the normal at speed 2 and spins randomly, with magnitude up to
    /// 3500. A null key returns without spawning.
    /// </summary>
    private static void SpawnCrossBatFromProjectileType(RaycastHit hit, PoolObjectProjectile.PROJECTILE_TYPE projectileType, string key) {
        if (key == null) {
            return;
        }
        switch (projectileType) {
            case PoolObjectProjectile.PROJECTILE_TYPE.NULL:
                break;
            case PoolObjectProjectile.PROJECTILE_TYPE.BOW_ARROW:

                PoolObjectShell shell = (PoolObjectShell)ProjectileManager.GetPoolObjectArrow(key, EffectProjectileArrow.TYPE.BLOCKED);
                shell.transform.position = hit.point + hit.normal * 0.25f;
                shell.transform.rotation = Quaternion.LookRotation(-hit.normal);
                shell.RigidBody.velocity = hit.normal * 2.0f;
                shell.RigidBody.angularVelocity = Random.insideUnitSphere * 3500.0f;
                shell.ActivateObject();
                break;
            case PoolObjectProjectile.PROJECTILE_TYPE.BULLET_9MM:
                break;
        }
    }

    /// <summary>
    /// Places a "stick" arrow at the hit point pointing along the shot direction, handed the struck
    /// collider's transform. A null key spawns nothing.
    /// </summary>
    private static void SpawnStickBowArrow(RaycastHit hit,  Vector3 direction, string key) {
        if (key == null) {
            return;
        }
        PoolObjectStickProjectile shell = (PoolObjectStickProjectile)ProjectileManager.GetPoolObjectArrow(key, EffectProjectileArrow.TYPE.STICK);
        shell.transform.position = hit.point;
        shell.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
        shell.ReInitStickTransform(hit.collider.transform);
        shell.ActivateObject();
    }

}


[System.Serializable]
public class ImpactEffectsTMaterial {
    /// <summary>
    /// Impact type to effect for one material.
    /// </summary>
    public Dictionary<string, ImpactEffect> ImpactEffects = new Dictionary<string, ImpactEffect>();
}

[System.Serializable]
public class ImpactEffect {
    public GameObject Prefab;
    public string TMaterialType;
    public string ImpactType;
    public PSIAudioInfo PSIAudioInfo = new PSIAudioInfo();
    public bool IsBlockArrow;
    public bool IsStick;
    /// <summary>
    /// Null until Init runs, and the spawn methods read it to take pooled instances.
    /// </summary>
    public PoolObjectManager.ObjectPool LinkedObjectPool { get; private set; }

    public void Init() {
        LinkedObjectPool = MainManager.PoolObjectManager.AddObjectPool(Prefab, this);
     
    }

}
