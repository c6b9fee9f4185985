using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the weather, build-move and wall material state together; every member starts non-null, so
/// these fields exist even when the save data leaves them out.
/// </summary>
[Serializable]
public class SaveManagers
{
    /// <summary>
    /// The save weather manager
    /// </summary>
    public SaveWeatherManager SaveWeatherManager = new SaveWeatherManager();

    /// <summary>
    /// The save build move manager
    /// </summary>
    public SaveBuildMoveManager SaveBuildMoveManager = new SaveBuildMoveManager();

    /// <summary>
    /// The save build wwall manager
    /// </summary>
    public SaveBuildWallManager SaveBuildWallManager = new SaveBuildWallManager();
}
/// <summary>
/// One list of material entries per wall, floor, roof, fence, stair and chimney kind. Each entry
/// keeps an item ID plus two material and two color IDs, and every list starts empty, so loading
/// code can iterate without null checks.
/// </summary>
[Serializable]
public class SaveBuildWallManager
{
    /// <summary>
    /// The save matrial info
    /// </summary>
    [Serializable]
    public class SaveMatrialInfo
    {
        /// <summary>
        /// The item identifier
        /// </summary>
        public int ItemID;

        /// <summary>
        /// The mat identifier0
        /// </summary>
        public int MatID0;
        /// <summary>
        /// The mat identifier1
        /// </summary>
        public int MatID1;
        /// <summary>
        /// The color identifier0
        /// </summary>
        public int ColorID0;
        /// <summary>
        /// The color identifier1
        /// </summary>
        public int ColorID1;
    }
    /// <summary>
    /// The material infos floor
    /// </summary>
    public List<SaveMatrialInfo> MaterialInfosFloor = new List<SaveMatrialInfo>();
    /// <summary>
    /// The material infos wall00
    /// </summary>
    public List<SaveMatrialInfo> MaterialInfosWall00 = new List<SaveMatrialInfo>();
    /// <summary>
    /// The material infos wall01
    /// </summary>
    public List<SaveMatrialInfo> MaterialInfosWall01 = new List<SaveMatrialInfo>();
    /// <summary>
    /// The material infos wallWF
    /// </summary>
    public List<SaveMatrialInfo> MaterialInfosWallWF = new List<SaveMatrialInfo>();
    /// <summary>
    /// The material infos wallCF
    /// </summary>
    public List<SaveMatrialInfo> MaterialInfosWallCF = new List<SaveMatrialInfo>();
    /// <summary>
    /// The material infos wallDF
    /// </summary>
    public List<SaveMatrialInfo> MaterialInfosWallDF = new List<SaveMatrialInfo>();
    /// <summary>
    /// The material infos roof
    /// </summary>
    public List<SaveMatrialInfo> MaterialInfosRoof = new List<SaveMatrialInfo>();
    /// <summary>
    /// The material infos battlement
    /// </summary>
    public List<SaveMatrialInfo> MaterialInfosBattlement = new List<SaveMatrialInfo>();

    //new since UP1

    /// <summary>
    /// The material infos fence
    /// </summary>
    public List<SaveMatrialInfo> MaterialInfosFence = new List<SaveMatrialInfo>();
    /// <summary>
    /// The material infos fence door
    /// </summary>
    public List<SaveMatrialInfo> MaterialInfosFenceDoor = new List<SaveMatrialInfo>();


    /// <summary>
    /// The material infos stair full straight
    /// </summary>
    public List<SaveMatrialInfo> MaterialInfosStairFullStraight = new List<SaveMatrialInfo>();
    /// <summary>
    /// The material infos stair full left
    /// </summary>
    public List<SaveMatrialInfo> MaterialInfosStairFullLeft = new List<SaveMatrialInfo>();
    /// <summary>
    /// The material infos stair full right
    /// </summary>
    public List<SaveMatrialInfo> MaterialInfosStairFullRight = new List<SaveMatrialInfo>();

    /// <summary>
    /// The material infos chimneyip
    /// </summary>
    public List<SaveMatrialInfo> MaterialInfosChimney = new List<SaveMatrialInfo>();
}
/// <summary>
/// Save instance of build builtin
/// </summary>
[Serializable]
public class SaveBuildMoveManager
{
    /// <summary>
    /// The save build move info
    /// </summary>
    [Serializable]
    public class SaveBuildMoveInfo
    {
        /// <summary>
        /// The build component identifier move
        /// </summary>
        public int BuildComponentID;
        /// <summary>
        /// The build component identifier move prev
        /// </summary>
        public int BuildComponentPreID;
    }

    /// <summary>
    /// The build move infos
    /// </summary>
    public List<SaveBuildMoveInfo> BuildMoveInfos = new List<SaveBuildMoveInfo>();
}
/// <summary>
/// Save instance of weather data
/// </summary>
[Serializable]
public class SaveWeatherManager
{
    /// <summary>
    /// The weather identifier next
    /// </summary>
    public int WeatherIDPrev, WeatherIDNext; //new since 0.10.46f

    /// <summary>
    /// The current year
    /// </summary>
    public int CurrentYear = -1; //new since 0.10.46f

    /// <summary>
    /// The save nt timer cool down transition
    /// </summary>
    public SaveNTTimerCoolDown SaveNTTimerCoolDownTransition = new SaveNTTimerCoolDown();
    /// <summary>
    /// The save rain manager
    /// </summary>
    public SaveRainManager SaveRainManager = new SaveRainManager();
    /// <summary>
    /// The save lighting strike manager
    /// </summary>
    public SaveLightingStrikeManager SaveLightingStrikeManager = new SaveLightingStrikeManager();
    /// <summary>
    /// The save weather change controller
    /// </summary>
    public SaveWeatherChangeController SaveWeatherChangeController = new SaveWeatherChangeController();
    /// <summary>
    /// The save day manager
    /// </summary>
    public SaveDayManager SaveDayManager = new SaveDayManager();
    /// <summary>
    /// The save background audio manager
    /// </summary>
    public SaveBackgroundAudioManager SaveBackgroundAudioManager = new SaveBackgroundAudioManager();
}

/// <summary>
/// Save instance of change weather UI controller
/// </summary>
[Serializable]
public class SaveWeatherChangeController
{
    /// <summary>
    /// Save instance of change weather UI controller entry 
    /// </summary>
    [Serializable]
    public class SaveWeatherChangeEntry
    {
        /// <summary>
        /// The weather item identifier
        /// </summary>
        public int WeatherItemID;
        /// <summary>
        /// The time stamp start
        /// </summary>
        public long TimeStampStart;
        /// <summary>
        /// The time stamp end
        /// </summary>
        public long TimeStampEnd;
        public Vector2 Temperature;
    }
    /// <summary>
    /// The save weather change entries
    /// </summary>
    public List<SaveWeatherChangeEntry> SaveWeatherChangeEntries = new List<SaveWeatherChangeEntry>();
}

/// <summary>
/// Save Instance of DayManager
/// </summary>
[Serializable]
public class SaveDayManager
{
    /// <summary>
    /// The is night time
    /// </summary>
    public bool IsNightTime;
    /// <summary>
    /// The day time
    /// </summary>
    public float DayTime;
}

/// <summary>
/// Save instance of Rain Manager
/// </summary>
[Serializable]
public class SaveRainManager
{
    //rainparticle.IsDead not needed, because all dead when an new weather is choosen
    //rainparticle.Position not needed, because all be garbage when an new weather is choosen
    //rainparticle.Size is all the same, why safe it?
    //rainparticle.Time is all 0, why save it?
    //rainparticle.IsHitTranparentLayer not needed, because all 0 when an new weather is choosen

    //the rest of the vars are implemented in lightning manger

    /// <summary>
    /// The rate over time
    /// </summary>
    public int RateOverTime;
    /// <summary>
    /// The is raining
    /// </summary>
    public bool IsRaining;
}
/// <summary>
/// Save instance of Light Thunder Strike Manager
/// </summary>
[Serializable]
public class SaveLightingStrikeManager
{
    /// <summary>
    /// The current seed
    /// </summary>
    public int CurrentSeed;
    /// <summary>
    /// The time tigger
    /// </summary>
    public long TimeTigger;
    public Vector2 SpawnTime;
}

//not used anymore save space
/// <summary>
/// Save Instance of a rain drop particle
/// </summary>
[Serializable]
public class SaveRainDropParticle
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SaveRainDropParticle"/> class.
    /// </summary>
    public SaveRainDropParticle()
    {
        // A new particle starts dead, so a restored default shows no drop until the rain system
        // revives it.
        IsDead = true;
        // Size is fixed at 1 because every drop shares one size; Time stays 0 and IsSplash and
        // IsHitTranparentLayer stay false.
        Size = 1f;
        // Opaque white, which is the neutral tint, so a default particle carries no color change.
        Color = new Color(1f, 1f, 1f, 1f);
    }
    /// <summary>
    /// The is dead
    /// </summary>
    public bool IsDead;
    /// <summary>
    /// The is splash
    /// </summary>
    public bool IsSplash;
    /// <summary>
    /// The size
    /// </summary>
    public float Size; //only one value makes sense
    /// <summary>
    /// The time
    /// </summary>
    public float Time;
    /// <summary>
    /// The color
    /// </summary>
    public Color Color;
    /// <summary>
    /// The is hit tranparent layer
    /// </summary>
    public bool IsHitTranparentLayer;
}

/// <summary>
/// Kept as an empty class so SaveWeatherManager always has this slot, even with no background audio
/// state to store.
/// </summary>
[Serializable]
public class SaveBackgroundAudioManager
{
    
}
