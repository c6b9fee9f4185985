/*
 * Holds the run-time state of a volcano environment event and the settings it is built from. An
 * EVEventVolcano starts either from Init, which takes an EVEventVolcanoInfo and a timestamp, or
 * from Load, which takes a save record. Both create one VolcanoChunkSpawnController for each spawn
 * info or saved controller. Save writes back only the info key, the audio flag and each
 * controller's timers. Each controller holds three millisecond timers, for the start offset, the
 * end offset and the spawn interval.
 */
using System.Collections.Generic;

public class EVEventVolcano : EVEvent {
    public bool IsEruptionAudioPlayed;
    public EVEventVolcanoInfo EVInfo;
    public SyncTimerCoolDown stTimerEruptionAudio = new SyncTimerCoolDown(1f);
    public List<VolcanoChunkSpawnController> VolcanoChunkSpawnControllers = new List<VolcanoChunkSpawnController>();

    /// <summary>
    /// Controllers are appended to the existing list in the same order as
    /// evInfo.VolcanoChunkSpawnInfos, so that an index matches the spawn info it came from.
    /// </summary>
    public void Init(EVEventVolcanoInfo evInfo, long timeStamp) {
        this.EVInfo = evInfo;

        foreach (EVEventVolcanoInfo.VolcanoChunkSpawnInfo spawnInfo in evInfo.VolcanoChunkSpawnInfos) {
            VolcanoChunkSpawnController volcanoChunkSpawnController = new VolcanoChunkSpawnController();
            volcanoChunkSpawnController.Init(spawnInfo, timeStamp);
            this.VolcanoChunkSpawnControllers.Add(volcanoChunkSpawnController);
        }
    }

    public void Load(SaveEVEventVolcano save) {
        this.LoadBase(save);
        // The save keeps only the info key, so the settings are looked up again from the manager
        // and are not restored from the save.
        this.EVInfo = EnvironmentEventManager.GetEVEventVolcanoInfoByKey(save.EVInfoKey);
        this.IsEruptionAudioPlayed = save.IsEruptionAudioPlayed;

        foreach (SaveEVEventVolcano.SaveVolcanoChunkSpawnController csaveEvent in save.SaveVolcanoChunkSpawnControllers) {
            VolcanoChunkSpawnController volcanoChunkSpawnController = new VolcanoChunkSpawnController();
            volcanoChunkSpawnController.Load(csaveEvent);
            this.VolcanoChunkSpawnControllers.Add(volcanoChunkSpawnController);
        }
    }

    public SaveEVEventVolcano Save() {
        SaveEVEventVolcano saveEvent = new SaveEVEventVolcano
        {
            EVInfoKey = EVInfo.KeyThis,
            IsEruptionAudioPlayed = IsEruptionAudioPlayed,
        };

        foreach (VolcanoChunkSpawnController saveVolcanoChuncSpawnController in this.VolcanoChunkSpawnControllers) {
            saveEvent.SaveVolcanoChunkSpawnControllers.Add(saveVolcanoChuncSpawnController.Save());
        }
        this.SaveBase(saveEvent);
        return saveEvent;
    }

    /// <summary>
    /// Meant to be called repeatedly. Once the flag is set, later calls return at once, so the clip
    /// plays at most once per event. Because the flag is saved, a reloaded event does not play the
    /// clip again.
    /// </summary>
    public void UpdateEruptionAudio() {
        if (this.IsEruptionAudioPlayed) return;

        this.stTimerEruptionAudio.UpdateOnlyPlayAndStop();
        if (this.stTimerEruptionAudio.Check()) {
            // The flag is set before the clip lookup, so a key with no clip still ends the
            // attempts and never retries.
            this.IsEruptionAudioPlayed = true;

            TAudioClip tAudioClip = AudioManager.GetTAudioClipByKey(this.EVInfo.KeyAudioVolcanoEruption);
            if (tAudioClip != null) {
                PSIAudioInfo psiAudioInfo = PSIAudioInfo.DefaultGlobal(tAudioClip);
                psiAudioInfo.IsReactingToSpeed = true;
                AudioManager.PlayTAudioClipGlobal(tAudioClip, psiAudioInfo);
            }
        }
    }

    public class VolcanoChunkSpawnController {
        public enum TYPE {
            DEFAULT,
            ROCK_SPAWN,
            VISUAL,
            BLAST
        }

        /// <summary>
        /// Upper-cases the key and then parses it, so "rock_spawn" gives ROCK_SPAWN. Enum.Parse
        /// also accepts numeric text, so "2" gives VISUAL. Any exception, including the one from a
        /// null key, returns DEFAULT.
        /// </summary>
        public static VolcanoChunkSpawnController.TYPE GetypeByKey(string key) {
            try {
                return (VolcanoChunkSpawnController.TYPE)System.Enum.Parse(typeof(VolcanoChunkSpawnController.TYPE), key.ToUpperInvariant());
            }
            catch {
                return VolcanoChunkSpawnController.TYPE.DEFAULT;
            }
        }
        
        /// <summary>
        /// These default durations are replaced by ReInit in Init or by Load.
        /// </summary>
        public NTTimerCoolDown NTTimerOffsetStart = new NTTimerCoolDown(30000);
        public NTTimerCoolDown NTTimerOffsetEnd = new NTTimerCoolDown(30000);
        public NTTimerCoolDown NTTimerSpawn = new NTTimerCoolDown(5000);

        public void Init(EVEventVolcanoInfo.VolcanoChunkSpawnInfo ev, long timeStamp) {
            // Offsets in seconds become milliseconds, and the cast truncates, so 2.5 gives 2500.
            this.NTTimerOffsetStart.ReInit(timeStamp, NTTimeManager.NTTimeGame, (long)(ev.SpawnOffsetStart * 1000));
            this.NTTimerOffsetEnd.ReInit(timeStamp, NTTimeManager.NTTimeGame, (long)(ev.SpawnOffsetEnd * 1000));
            // The interval is SpawnRateMapped divided by the map-size multiplier, in milliseconds.
            // For example, a rate of 4 with a multiplier of 2 gives 4 × 0.5 × 1000 = 2000 ms, so
            // larger maps spawn chunks more often.
            this.NTTimerSpawn.ReInit(timeStamp, NTTimeManager.NTTimeGame, (long)(ev.SpawnRateMapped * (1f / EnvironmentEventManager.GetMapSizeMultiplierEnvironment(TerrainMapManager.CURRENT_MAP_SIZE)) * 1000));
        }

        public void Load(SaveEVEventVolcano.SaveVolcanoChunkSpawnController save) {
            this.NTTimerOffsetStart.Load(save.NTTimerOffsetStart);
            this.NTTimerOffsetEnd.Load(save.NTTimerOffsetEnd);
            this.NTTimerSpawn.Load(save.NTTimerSpawn);
        }

        public SaveEVEventVolcano.SaveVolcanoChunkSpawnController Save() {
            return new SaveEVEventVolcano.SaveVolcanoChunkSpawnController
            {
                NTTimerOffsetStart = this.NTTimerOffsetStart.Save(),
                NTTimerOffsetEnd = this.NTTimerOffsetEnd.Save(),
                NTTimerSpawn = this.NTTimerSpawn.Save()
            };
        }
    }
}

public class EVEventWildFireInfo {
    public string KeyThis;
    public UnityEngine.Vector2 FirePower;
}

public class EVEventVolcanoInfo {
    public class VolcanoChunkSpawnInfo {
        public EVEventVolcano.VolcanoChunkSpawnController.TYPE Type;
        public string KeyVolcanoChunk;
        /// <summary>
        /// Given in seconds and multiplied by 1000 when it goes into the controller's timer.
        /// </summary>
        public float SpawnOffsetStart;
        public float SpawnOffsetEnd;
        public float SpawnTime;
        public float SpawnRateMapped;
        // Flight speed range (min, max) of a chunk; the spawn point lies speed x 10 back from its target.
        public UnityEngine.Vector2 Speed;
        public PSIExplosion PSIExplosion;

        public List<VolcanoRockSpawnInfo> VolcanoRockSpawnInfos = new List<VolcanoRockSpawnInfo>();
    }

    public class VolcanoRockSpawnInfo {
        public float Probability;
        public int ItemRockID;
        public List<PSIItemUnit> PSIItemUnits = new List<PSIItemUnit>();
    }

    public string KeyThis;
    /// <summary>
    /// Resolved through AudioManager when the eruption timer first fires.
    /// </summary>
    public string KeyAudioVolcanoEruption;
    public int WeatherID;
    public float EventTime;
    public List<VolcanoChunkSpawnInfo> VolcanoChunkSpawnInfos = new List<VolcanoChunkSpawnInfo>();
}
