/*
 * Simulates rain with a fixed pool of particles moved on the CPU and handed to three Unity
 * particle systems each frame. UpdateRainController respawns dead particles at START_Y inside the
 * spawn circle, moves falling drops and raycasts each over its frame's fall, turning hits into
 * growing, fading splashes. RecalculateSpawnCircle then steps that circle after the player, fills
 * the newly uncovered crescent, kills particles left outside it and fades alpha by distance from
 * the player. RainModuleRainDrops packs live particles into the systems. Init must run before any
 * update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class RainController : MonoBehaviour
{
    public static readonly float START_Y = 60;
    public static readonly int MAXPARTICLES = 1650;

    /// <summary>
    /// Distance the spawn circle moves per step; also the offset used to build the crescent mask
    /// and its area fraction.
    /// </summary>
    public static readonly float RADIUS_STEP = 0.8f;
    /// <summary>
    /// Radius of the spawn circle: respawns land inside it, and on each step particles farther than
    /// this from the center are killed.
    /// </summary>
    public static readonly float RADIUS_ABSOLUTE = 32f;
    /// <summary>
    /// Outer player-distance rings for alpha: at or beyond OUT_A a particle is hidden, and between
    /// IN_A and OUT_A it fades linearly in squared distance.
    /// </summary>
    public static readonly float RADIUS_VIEW_OUT_A = 30f;
    public static readonly float RADIUS_VIEW_IN_A = 23f;

    /// <summary>
    /// Inner rings: below OUT_P a particle is hidden and between OUT_P and IN_P it fades in, so
    /// particles right at the player vanish.
    /// </summary>
    public static readonly float RADIUS_VIEW_OUT_P = 1.4f;
    public static readonly float RADIUS_VIEW_IN_P = 3f;

    /// <summary>
    /// Lowest height a falling drop may reach; below it the drop is killed. The gap between START_Y
    /// and END_Y is the fall height used for spawn counts.
    /// </summary>
    public static readonly float END_Y;

    //Inspector
    [SerializeField] public LayerMask LayerMask = default(LayerMask);

    /// <summary>
    /// Drops respawned per second, scaled by the rain speed modifier; RainManager sets it from the
    /// blended rain density.
    /// </summary>
    [SerializeField] public int RateOverTime = 500;
    [SerializeField] public float RainDropSize = 0.015f;
    [SerializeField] public float SpeedRainDrops = 28f;

    [SerializeField] public float RainSplashSize = 0.05f;
    [SerializeField] public float SpeedRainSplashes = 1f;

    [SerializeField] private RainModuleRainDrops ModuleRainDrops = default(RainModuleRainDrops);

    [SerializeField] public Material MaterialDrops = default(Material);
    [SerializeField] public Material MaterialSplash0 = default(Material);
    [SerializeField] public Material MaterialSplash1 = default(Material);

    /// <summary>
    /// Spawn circle that follows the player; its mask points and area fraction are filled by Init.
    /// </summary>
    private RainModuleSpawnCircle ModuleSpawnCircle = new RainModuleSpawnCircle();

    /// <summary>
    /// Fractional-spawn carry for UpdateRainController: leftover time shorter than one spawn
    /// interval, kept between frames.
    /// </summary>
    private float stackedRateOverTimeFactor;

    /// <summary>
    /// Fractional carries for crescent refills, so counts below one per step are not lost.
    /// </summary>
    private float stackedStepDropSpawnRate;
    private float stackedStepSplashSpawnRate;

    /// <summary>
    /// Lift above the hit point for splashes; the grass variant is used on blocks that have grass.
    /// </summary>
    Vector3 offsetSplashes = new Vector3(0, 0.005f, 0);
    Vector3 offsetSplashesGrass = new Vector3(0, 0.12f, 0);

    /// <summary>
    /// Sizes the particle pool and crescent mask to MAXPARTICLES; must precede
    /// UpdateRainController, which iterates the pool and samples the mask.
    /// </summary>
    public void Init()
    {
        this.ModuleRainDrops.Init(RainController.MAXPARTICLES);
        this.ModuleSpawnCircle.Init(RainController.MAXPARTICLES, RainController.RADIUS_STEP, RainController.RADIUS_ABSOLUTE);
    }

    /// <summary>
    /// Only the rate is persisted; Load leaves the particle pool untouched.
    /// </summary>
    public SaveRainManager Save()
    {
        SaveRainManager save = new SaveRainManager();
        save.RateOverTime = this.RateOverTime;

        return save;
    }

    public void Load(SaveRainManager save)
    {
        this.RateOverTime = save.RateOverTime;
    }

    /// <summary>
    /// Kills every pooled particle and empties the particle systems, zeroes the rate and recentres
    /// the spawn circle at the world origin, from where it steps toward the player one RADIUS_STEP
    /// per update.
    /// </summary>
    public void Clear()
    {
        this.ModuleRainDrops.Clear();
        this.RateOverTime = 0;
        this.ModuleSpawnCircle.CurrentPosition = Vector3.zero;
    }

    /// <summary>
    /// Per frame: turns elapsed time into a respawn count, updates each pooled particle by state,
    /// then steps the circle and pushes the pool to rendering. Order matters, because
    /// RecalculateSpawnCircle multiplies alpha that this loop has just reset.
    /// </summary>
    public void UpdateRainController()
    {
        // RecalculateSpawnCircle reads the player's transform, so the whole update is skipped
        // until a player exists.
        if (MainManager.MainPlayer == null)
        {
            return;
        }

        float spawnRateMod = 0;
        int spawnRateNowRounded = 0;

        float normalizedTimeStep = 0;

        // Example: RateOverTime 500, modifier 1, deltaTime 0.017 gives an interval of 0.002; 0.017
        // / 0.002 = 8.5, so 8 drops respawn and 0.001 s carries to the next frame. A zero rate
        // skips this and leaves the carry as it is.
        if (this.RateOverTime != 0)
        {
            spawnRateMod = 1f / this.RateOverTime;
            this.stackedRateOverTimeFactor += Time.deltaTime * NTTimeManager.SPEED_MODIFIER_RAIN;
            spawnRateNowRounded = (int)(this.stackedRateOverTimeFactor / spawnRateMod);
            this.stackedRateOverTimeFactor -= spawnRateNowRounded * spawnRateMod;

            if (spawnRateNowRounded != 0)
            {
                // Spreads this frame's respawns over the frame: the k-th drop starts k * deltaTime
                // / count worth of fall lower, instead of all sharing START_Y.
                normalizedTimeStep = Time.deltaTime / spawnRateNowRounded;
            }
        }

        // At most spawnRateNowRounded dead slots are reused this frame; the remaining dead slots
        // wait.
        int respawnedDrops = 0;

        foreach (RainDropParticle rainDropParticle in this.ModuleRainDrops.RainDropParticles)
        {
            if (rainDropParticle.IsDead)
            {
                if (respawnedDrops < spawnRateNowRounded)
                {
                    Vector3 newPosition = this.ModuleSpawnCircle.GetRandomPositonInCircle(RainController.RADIUS_ABSOLUTE);
                    this.RespawnDeadParticle(rainDropParticle, newPosition, normalizedTimeStep * respawnedDrops);
                    respawnedDrops++;
                }

                continue;
            }

            if (rainDropParticle.IsSplash)
            {
                this.CalculateRainDropAsSplash(rainDropParticle, Time.deltaTime);

                // The exact comparison works because CalculateRainDropAsSplash clamps Time to 1 at
                // the end of the animation.
                if (rainDropParticle.Time == 1f)
                {
                    rainDropParticle.IsDead = true;
                }
            }
            else
            {
                // The ray starts at the position before this frame's move, so with length step it
                // covers exactly the segment the drop falls through.
                Ray ray = new Ray(rainDropParticle.Position, -Vector3.up);
                RaycastHit hit;

                float step = this.CaluclateRainDropAsDrop(rainDropParticle, Time.deltaTime);

                if (Physics.Raycast(ray, out hit, step, this.LayerMask))
                {

                    Vector3 offset = offsetSplashes;
                    // Samples 0.01 below the hit point, inside the surface, to find the block
                    // there.
                    TerrainBlock block = TF.GetTerrainBlockByGlobalPosition(hit.point - new Vector3(0, 0.01f, 0));
                    if (block != null && block.IsActive && block.TerrainChunk3Y.GetTerrainGrassAtTerrainBlock(block) != null)
                    {
                        offset = offsetSplashesGrass;
                    }

                    // The drop becomes a splash in place and keeps its pool slot; timeModifier 0
                    // starts the animation from its beginning.
                    this.SpawnSplashParticle(rainDropParticle, hit.point + offset, hit.normal, 0f);
                    // Must follow SpawnSplashParticle, which resets the flag. Splashes on the
                    // transparent build layer are kept but drawn with alpha 0.
                    rainDropParticle.IsHitTranparentLayer = hit.collider.gameObject.layer == Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
                    continue;
                }

                // Drops that fell past END_Y without hitting anything are freed for reuse.
                if (rainDropParticle.Position.y < RainController.END_Y)
                {
                    rainDropParticle.IsDead = true;
                }
            }

        }

        // Runs after the move so culling and alpha use this frame's positions; the pool is then
        // pushed to the particle systems.
        this.RecalculateSpawnCircle();

        this.ModuleRainDrops.SetParticles();
    }

    /// <summary>
    /// Moves the spawn circle at most one step toward the player and, on a step, culls and refills.
    /// On every call it fades the alpha of live particles by horizontal squared distance from the
    /// player. Radii are squared once here because all comparisons use squared distances.
    /// </summary>
    public void RecalculateSpawnCircle()
    {
        //Вычисляем границы трёх кругов
        float circleFunAbs = RainController.RADIUS_ABSOLUTE * RainController.RADIUS_ABSOLUTE;

        float circleFunViewOutA = RainController.RADIUS_VIEW_OUT_A * RainController.RADIUS_VIEW_OUT_A;
        float circleFunViewInA = RainController.RADIUS_VIEW_IN_A * RainController.RADIUS_VIEW_IN_A;

        float circleFunViewInP = RainController.RADIUS_VIEW_IN_P * RainController.RADIUS_VIEW_IN_P;
        float circleFunViewOutP = RainController.RADIUS_VIEW_OUT_P * RainController.RADIUS_VIEW_OUT_P;

        // Ring widths in squared units, e.g. 30² − 23² = 371 for the outer fade and 3² − 1.4² =
        // 7.04 for the inner one.
        float breadthA = Mathf.Abs(circleFunViewOutA - circleFunViewInA);
        float breadthP = Mathf.Abs(circleFunViewInP - circleFunViewOutP);

        // True only when the player is at least RADIUS_STEP away horizontally from the center; the
        // center then moves exactly one step, not all the way.
        bool shouldRecalculateRayCircle = this.ModuleSpawnCircle.UpdatePosition(MainManager.MainPlayer.transform.position, RainController.RADIUS_STEP);

        //Смотрим, какой процент области мапы от круга - драпов нам нужно спавнить в кругу
        int spawnDrops = 0;
        int lastSpawnDrops = 0;

        int spawnSplashes = 0;
        int lastSpawnSplashes = 0;

        if (shouldRecalculateRayCircle)
        {
            // Expected number of drops already in the air over the uncovered crescent: fall time
            // (height / speed) × spawn rate × crescent share of the circle. The integer part
            // spawns now and the fraction carries.
            this.stackedStepDropSpawnRate += Mathf.Abs(RainController.END_Y - RainController.START_Y) / this.SpeedRainDrops * this.RateOverTime * this.ModuleSpawnCircle.CircleMaskPercentageArea;
            spawnDrops = (int)this.stackedStepDropSpawnRate;
            this.stackedStepDropSpawnRate -= spawnDrops;
            lastSpawnDrops = 0;

            // Splashes alive at once = splash lifetime (1 / SpeedRainSplashes) × rate × share.
            // With 500, 1 and a share of about 0.0159 that is 7.95, so 7 spawn and 0.95 carries.
            this.stackedStepSplashSpawnRate += (1f / this.SpeedRainSplashes) * this.RateOverTime * this.ModuleSpawnCircle.CircleMaskPercentageArea;
            spawnSplashes = (int)this.stackedStepSplashSpawnRate;
            this.stackedStepSplashSpawnRate -= spawnSplashes;
            lastSpawnSplashes = 0;
        }

        // Between steps only live particles are visited, for alpha; on a step the dead ones are
        // also candidates for refill.
        for (int i = 0; i < this.ModuleRainDrops.RainDropParticles.Count; i++)
        {
            RainDropParticle p = this.ModuleRainDrops.RainDropParticles[i];

            if (!shouldRecalculateRayCircle && p.IsDead)
            {
                continue;
            }

            // Horizontal offsets only: y is zeroed so height does not affect culling or fading.
            Vector3 positionFromSpawn = this.ModuleSpawnCircle.CurrentPosition - p.Position;
            positionFromSpawn.y = 0;

            Vector3 positon = MainManager.MainPlayer.transform.position - p.Position;
            positon.y = 0;

            float circleSizeP = Vector3.SqrMagnitude(positon);

            float circleSizeZ = Vector3.SqrMagnitude(positionFromSpawn);

            if (shouldRecalculateRayCircle)
            {
                // Particles now outside the moved circle are killed here and can be reused in this
                // same pass.
                if (circleSizeZ > circleFunAbs)
                {
                    p.IsDead = true;
                }
            }

            if (shouldRecalculateRayCircle && p.IsDead)
            {
                // Drops are refilled before splashes. The counter advances even when the spawn
                // helper's raycast leaves the particle dead, so a blocked spot still uses up one
                // of the step's spawns.
                if (lastSpawnDrops < spawnDrops)
                {
                    Vector3 randomPositon = this.ModuleSpawnCircle.GetRandomPositonInCircleMask();
                    this.SpawnDropFromSpawnCircle(p, randomPositon);

                    lastSpawnDrops++;
                }
                else if (lastSpawnSplashes < spawnSplashes)
                {
                    Vector3 randomPositon = this.ModuleSpawnCircle.GetRandomPositonInCircleMask();
                    this.SpawnSplashFromSpawnCircle(p, randomPositon);

                    lastSpawnSplashes++;
                }
            }

            if (p.IsDead)
            {
                continue;
            }

            //Применяем пркоачность (выключить отрисовку на первом круге, смешивание прозрачность между первым и третьим - всё 1 - на третьем, снижение от третьего до второго)
            if (circleSizeP >= circleFunViewOutA)
            {
                // Beyond the outer view ring the particle is hidden outright.
                p.Color.a = 0;
            }
            else if (circleSizeP >= circleFunViewInA)
            {
                // This multiplies alpha rather than setting it, because each live particle had its
                // alpha reset earlier in the frame. Example: distance 26.5 gives 702.25, and
                // (702.25 − 529) / 371 ≈ 0.47, so alpha is scaled by about 0.53.
                p.Color.a *= 1f - ((circleSizeP - circleFunViewInA) / breadthA);
            }
            else if (circleSizeP >= circleFunViewInP)
            {
                p.Color.a *= 1;
            }
            else if (circleSizeP >= circleFunViewOutP)
            {
                // The inner fade rises from 0 at OUT_P to 1 at IN_P; e.g. distance 2.2 gives (4.84
                // − 1.96) / 7.04 ≈ 0.41.
                p.Color.a *= (circleSizeP - circleFunViewOutP) / breadthP;
            }
            else
            {
                p.Color.a *= 0;
            }
        }
    }

    /// <summary>
    /// Places a splash where a vertical ray from START_Y, down the full fall height, first hits the
    /// layer mask; if nothing is hit the particle stays dead.
    /// </summary>
    private void SpawnSplashFromSpawnCircle(RainDropParticle rainDropParticle, Vector3 position)
    {
        position.y = RainController.START_Y;
        float step = Mathf.Abs(RainController.END_Y - RainController.START_Y);

        Ray ray = new Ray(position, -Vector3.up);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, step, this.LayerMask))
        {
            Vector3 offset = offsetSplashes;
            TerrainBlock block = TF.GetTerrainBlockByGlobalPosition(hit.point - new Vector3(0, 0.01f, 0));
            if (block != null && block.IsActive && block.TerrainChunk3Y.GetTerrainGrassAtTerrainBlock(block) != null)
            {
                offset = offsetSplashesGrass;
            }

            // A random start time of 0.5–1 puts crescent splashes partway through their animation.
            // The zero-delta update then sets matching size and alpha without advancing time.
            this.SpawnSplashParticle(rainDropParticle, hit.point + offset, hit.normal, UnityEngine.Random.Range(0.5f, 1f));
            this.CalculateRainDropAsSplash(rainDropParticle, 0);
            rainDropParticle.IsHitTranparentLayer = hit.collider.gameObject.layer == Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
        }
    }

    /// <summary>
    /// Places a drop mid-fall, a random depth between END_Y and START_Y below START_Y. It spawns
    /// only when the ray over that depth hits nothing, so no drop starts below a surface.
    /// </summary>
    private void SpawnDropFromSpawnCircle(RainDropParticle rainDropParticle, Vector3 position)
    {
        position.y = RainController.START_Y;
        float step = UnityEngine.Random.Range(RainController.END_Y, RainController.START_Y); ;

        Ray ray = new Ray(position, -Vector3.up);
        RaycastHit hit;

        if (!Physics.Raycast(ray, out hit, step, this.LayerMask))
        {
            position.y -= step;
            this.RespawnDeadParticle(rainDropParticle, position, 0);
            this.CaluclateRainDropAsDrop(rainDropParticle, 0);
        }
    }

    /// <summary>
    /// Resets a slot to a falling drop. timeModifier seconds of fall are applied downward in
    /// advance, which is how UpdateRainController staggers a frame's respawns.
    /// </summary>
    private void RespawnDeadParticle(RainDropParticle particle, Vector3 position, float timeModifier)
    {
        particle.Position = position - Vector3.up * timeModifier * SpeedRainDrops * NTTimeManager.SPEED_MODIFIER_RAIN;
        particle.IsDead = false;
        particle.IsSplash = false;
        particle.Size = this.RainDropSize;
        particle.Time = 0;
        particle.Color = Color.white;
        particle.IsHitTranparentLayer = false;
    }

    /// <summary>
    /// Turns a slot into a splash at the given point. Size stays 0 until CalculateRainDropAsSplash
    /// grows it, and because the flag is reset, callers set IsHitTranparentLayer afterwards.
    /// </summary>
    public void SpawnSplashParticle(RainDropParticle particle, Vector3 position, Vector3 normal, float timeModifier)
    {
        particle.Position = position;
        particle.Time = timeModifier;
        particle.Size = 0;
        particle.IsSplash = true;
        particle.IsDead = false;
        particle.Color = Color.white;
        // Stored as Euler angles of a rotation facing along the surface normal; only the wave
        // particles use it.
        particle.Normal = Quaternion.LookRotation(normal, Vector3.up).eulerAngles;
        particle.IsHitTranparentLayer = false;
    }

    /// <summary>
    /// Moves a drop straight down and returns the distance so the caller can raycast over it. Alpha
    /// is reset to 1 for the later distance fade.
    /// </summary>
    private float CaluclateRainDropAsDrop(RainDropParticle rainDropParticle, float deltaTime)
    {
        float step = deltaTime * this.SpeedRainDrops * NTTimeManager.SPEED_MODIFIER_RAIN;

        rainDropParticle.Position += -Vector3.up * step;
        rainDropParticle.Color.a = 1;

        return step;
    }

    /// <summary>
    /// Splash animation: Time runs from 0 to 1 and size grows linearly to RainSplashSize. Alpha
    /// stays 1 up to 0.55, then falls linearly to 0 at 1.
    /// </summary>
    private void CalculateRainDropAsSplash(RainDropParticle rainDropParticle, float deltaTime)
    {
        rainDropParticle.Time += deltaTime * this.SpeedRainSplashes * NTTimeManager.SPEED_MODIFIER_RAIN;
        rainDropParticle.Size = rainDropParticle.Time * this.RainSplashSize;

        if (rainDropParticle.Time > 1)
        {
            rainDropParticle.Time = 1;
        }

        if (rainDropParticle.Time > 0.55f)
        {
            // E.g. Time 0.775 gives (1 − 0.775) / 0.45 = 0.5.
            rainDropParticle.Color.a = (1 - rainDropParticle.Time) / 0.45f;
        }
        else
        {
            rainDropParticle.Color.a = 1;
        }

        if (rainDropParticle.IsHitTranparentLayer)
        {
            rainDropParticle.Color.a = 0;
        }
    }

    [Serializable]
    public class RainModuleRainDrops
    {
        //backend unity
        [SerializeField] public ParticleSystem ParticleSystemRainDrops = default(ParticleSystem);
        [SerializeField] public ParticleSystem ParticleSystemRainSplashes00 = default(ParticleSystem);
        [SerializeField] public ParticleSystem ParticleSystemRainSplashes01 = default(ParticleSystem);

        /// <summary>
        /// Pool of MAXPARTICLES simulation slots, each a drop, a splash or dead; the three arrays
        /// below are its render buffers.
        /// </summary>
        public List<RainDropParticle> RainDropParticles;

        /// <summary>
        /// Render buffers are sized to the pool, so packing live particles into them cannot
        /// overrun.
        /// </summary>
        private ParticleSystem.Particle[] ParticlesRainDrops;
        private ParticleSystem.Particle[] ParticlesRainSplashes;
        private ParticleSystem.Particle[] ParticlesRainWaves;

        /// <summary>
        /// Allocates the buffers and the pool and pushes once; new slots start dead, so the systems
        /// are emptied.
        /// </summary>
        public void Init(int maxParticles)
        {
            this.ParticlesRainDrops = new ParticleSystem.Particle[maxParticles];
            this.ParticlesRainSplashes = new ParticleSystem.Particle[maxParticles];
            this.ParticlesRainWaves = new ParticleSystem.Particle[maxParticles];

            this.RainDropParticles = new List<RainDropParticle>(maxParticles);

            for (int i = 0; i < maxParticles; i++)
            {
                this.ParticlesRainDrops[i] = new ParticleSystem.Particle();
                this.ParticlesRainDrops[i].startLifetime = 0;
                this.ParticlesRainDrops[i].position = Vector3.zero;
                this.ParticlesRainDrops[i].startSize = 1;
                this.ParticlesRainDrops[i].startColor = Color.white;
                this.ParticlesRainDrops[i].velocity = -Vector3.up;

                this.ParticlesRainSplashes[i] = new ParticleSystem.Particle();
                this.ParticlesRainSplashes[i].startLifetime = 0;
                this.ParticlesRainSplashes[i].position = Vector3.zero;
                this.ParticlesRainSplashes[i].startSize = 1;
                this.ParticlesRainSplashes[i].startColor = Color.white;
                this.ParticlesRainSplashes[i].velocity = -Vector3.up;

                this.ParticlesRainWaves[i] = new ParticleSystem.Particle();
                this.ParticlesRainWaves[i].startLifetime = 0;
                this.ParticlesRainWaves[i].position = Vector3.zero;
                this.ParticlesRainWaves[i].startSize = 1;
                this.ParticlesRainWaves[i].startColor = Color.white;
                this.ParticlesRainWaves[i].velocity = -Vector3.up;

                this.RainDropParticles.Add(new RainDropParticle());
            }

            this.SetParticles();
        }

        public void Clear()
        {
            for (int i = 0; i < this.RainDropParticles.Count; i++)
            {
                this.RainDropParticles[i].Clear();
            }

            this.SetParticles();
        }

        /// <summary>
        /// Compacts live particles into the buffers: drops into one, and each splash into both the
        /// splash and wave buffers at the same index. Each system then gets its count; only those
        /// counts are drawn, so stale entries past them do not matter.
        /// </summary>
        public void SetParticles()
        {
            int index0 = 0;
            int index1 = 0;

            for (int i = 0; i < this.RainDropParticles.Count; i++)
            {
                RainDropParticle rainDropParticle = this.RainDropParticles[i];

                if (rainDropParticle.IsDead)
                {
                    continue;
                }


                if (rainDropParticle.IsSplash)
                {
                    this.ParticlesRainSplashes[index1].position = rainDropParticle.Position;
                    this.ParticlesRainSplashes[index1].startSize = rainDropParticle.Size;
                    this.ParticlesRainSplashes[index1].startColor = rainDropParticle.Color;

                    this.ParticlesRainWaves[index1].position = rainDropParticle.Position;
                    // Only the wave copy gets the surface rotation.
                    this.ParticlesRainWaves[index1].rotation3D = rainDropParticle.Normal;
                    this.ParticlesRainWaves[index1].startSize = rainDropParticle.Size;
                    this.ParticlesRainWaves[index1].startColor = rainDropParticle.Color;

                    index1++;
                }
                else
                {
                    this.ParticlesRainDrops[index0].position = rainDropParticle.Position;
                    this.ParticlesRainDrops[index0].startSize = rainDropParticle.Size;
                    this.ParticlesRainDrops[index0].startColor = rainDropParticle.Color;

                    index0++;
                }
            }

            this.ParticleSystemRainDrops.SetParticles(this.ParticlesRainDrops, index0);

            // Waves go to Splashes00 and splash sprites to Splashes01, both with the splash count.
            this.ParticleSystemRainSplashes00.SetParticles(this.ParticlesRainWaves, index1);
            this.ParticleSystemRainSplashes01.SetParticles(this.ParticlesRainSplashes, index1);
        }
    }

    public partial class RainDropParticle
    {
        /// <summary>
        /// A dead slot is skipped for rendering and reused by respawns.
        /// </summary>
        public bool IsDead;
        public bool IsSplash;

        public Vector3 Position;
        /// <summary>
        /// Euler angles of the hit surface, for the splash wave's rotation.
        /// </summary>
        public Vector3 Normal;

        public float Size;
        /// <summary>
        /// Splash animation progress from 0 to 1; not used while falling.
        /// </summary>
        public float Time;
        public Color Color;
        public bool IsHitTranparentLayer;

        /// <summary>
        /// Slots start dead, so Init's first push draws nothing.
        /// </summary>
        public RainDropParticle()
        {
            this.IsDead = true;
            this.Position = Vector3.zero;
            this.Size = 1;
            this.Color = new Color(1, 1, 1, 1);
        }

        public void Clear()
        {
            this.IsDead = true;
            this.IsSplash = false;
            this.Position = Vector3.zero;
            this.Size = 1;
            this.Time = 0;
            this.Color = new Color(1, 1, 1, 1);
            this.Normal = Vector3.zero;
            this.IsHitTranparentLayer = false;
        }
    }

    public partial class RainModuleSpawnCircle
    {
        /// <summary>
        /// Share of the circle area that one step uncovers, set by Init; it scales refill counts.
        /// </summary>
        public float CircleMaskPercentageArea;

        /// <summary>
        /// Horizontal center of the spawn circle; its y stays 0.
        /// </summary>
        public Vector3 CurrentPosition;
        /// <summary>
        /// Yaw of the circle's last step, applied to the mask points.
        /// </summary>
        public Quaternion Rotation;
        /// <summary>
        /// Crescent sample points, twice the pool size, in the frame of a circle that has just
        /// stepped along +Z.
        /// </summary>
        public Vector3[] CircleMaskRandomPoints;

        public RainModuleSpawnCircle()
        {
            this.Rotation = Quaternion.identity;
            this.CurrentPosition = Vector2.zero;
        }

        /// <summary>
        /// Fills the mask by rejection: points uniform in a circle shifted one step along +Z are
        /// kept only when they lie outside the unshifted circle, i.e. in the crescent a step
        /// uncovers.
        /// </summary>
        public void Init(int maxParticles, float circleStep, float radius)
        {
            this.CircleMaskRandomPoints = new Vector3[maxParticles * 2];

            for (int i = 0; i < maxParticles * 2; i++)
            {
                while (true)
                {
                    Vector2 point = UnityEngine.Random.insideUnitCircle * radius + new Vector2(0, circleStep);

                    if (Vector2.SqrMagnitude(point) > radius * radius)
                    {
                        this.CircleMaskRandomPoints[i] = new Vector3(point.x, 0, point.y);
                        break;
                    }
                }
            }

            // With step 0.8 and radius 32 this is about 0.0159, since the overlap is about 3165.8
            // of a 3217.0 area.
            this.CircleMaskPercentageArea = this.GetPercentageOfCircleMask(new Vector2(0, circleStep), radius, new Vector2(0, 0), radius);
        }

        public Vector3 GetRandomPositonInCircleMask()
        {
            // Rotating by the last step's yaw aligns the +Z crescent with the actual direction of
            // travel.
            return this.CurrentPosition + this.Rotation * this.CircleMaskRandomPoints[UnityEngine.Random.Range(0, this.CircleMaskRandomPoints.Length)];
        }

        /// <summary>
        /// Uniform point in a full circle of the given radius around the center, at START_Y, for
        /// per-frame respawns.
        /// </summary>
        public Vector3 GetRandomPositonInCircle(float range)
        {
            Vector2 point = UnityEngine.Random.insideUnitCircle * range + new Vector2(this.CurrentPosition.x, this.CurrentPosition.z);

            return new Vector3(point.x, START_Y, point.y);
        }

        /// <summary>
        /// Steps the center toward the player's horizontal position and records the step's yaw;
        /// returns whether a step happened.
        /// </summary>
        public bool UpdatePosition(Vector3 position, float circleStep)
        {
            position.y = 0;

            if (Vector3.Distance(this.CurrentPosition, position) >= circleStep)
            {
                Vector3 normolizedVec = position - this.CurrentPosition;
                Vector3 oldPosition = this.CurrentPosition;

                this.CurrentPosition += normolizedVec.normalized * circleStep;
                // Vector3.Angle is unsigned (0–180), so the sign comes from whether the step went
                // toward −x.
                float angle = Vector3.Angle(normolizedVec, new Vector3(0, 0, 1));

                if (oldPosition.x > this.CurrentPosition.x)
                {
                    angle *= -1;
                }

                this.Rotation = Quaternion.Euler(0, angle, 0);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Fraction of circle 0 not overlapped by circle 1.
        /// </summary>
        public float GetPercentageOfCircleMask(Vector2 v0, float r0, Vector2 v1, float r1)
        {
            float squereArea = r0 * r0 * Mathf.PI;
            float intersectedArea = this.AreaOfIntersetcion(v0, r0, v1, r1);

            return (squereArea - intersectedArea) / squereArea;
        }

        /// <summary>
        /// Lens area of two overlapping circles as the sum of two circular segments; a0 and a1 are
        /// central angles from the law of cosines. Assumes |r0 − r1| &lt; d &lt; r0 + r1; otherwise
        /// Acos or the division by d yields NaN.
        /// </summary>
        public float AreaOfIntersetcion(Vector2 v0, float r0, Vector2 v1, float r1)
        {
            float r02 = r0 * r0;
            float r12 = r1 * r1;

            float df0 = (v1.x - v0.x) * (v1.x - v0.x);
            float df1 = (v1.y - v0.y) * (v1.y - v0.y);

            float d = Mathf.Sqrt(df0 + df1);

            float a0 = Mathf.Acos((r02 + d * d - r12) / (2 * r0 * d)) * 2;
            float a1 = Mathf.Acos((r12 + d * d - r02) / (2 * r1 * d)) * 2;

            // Segment area is ½r²(θ − sin θ); c0 uses circle 1's angle and c1 circle 0's.
            float c0 = (0.5f) * a1 * r12 - (0.5f) * r12 * Mathf.Sin(a1);
            float c1 = (0.5f) * a0 * r02 - (0.5f) * r02 * Mathf.Sin(a0);

            return c0 + c1;
        }
    }
}
