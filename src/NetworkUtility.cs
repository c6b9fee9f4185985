/*
 * Packs live game state into plain structs for network sync, save data and build commands.
 * Creature job inits combine a move-controller snapshot (terrain block as a network id plus a
 * position) with a path-navigator init; the InstantForced variants place the mover on the target
 * block instead of reading where it stands. The list Convert methods copy selected fields of each
 * list entry into fixed arrays. TFlightPath models a projectile arc in a vertical plane:
 * GetXYCoords gives horizontal distance and height, GetShootAngles or GetShootSpeed solves the
 * missing launch value, and the time and point methods trace the arc, which Save, Load and
 * NTS_FlightPath copy.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

/// <summary>
/// Utility for initializing sync structs.
/// Struct is the default basic value (not a class).
/// No references.
/// </summary>


#region SpecialMove

public partial struct NTS_MoveControllerInit
{

    /// <summary>
    /// Reads the controller's current block and position; the block is stored as its network id
    /// rather than as the object.
    /// </summary>
    public static NTS_MoveControllerInit ConvertFrom(MoveController moveController)
    {

        return new NTS_MoveControllerInit
        {

            TerrainBlock = NTIdentityManager.GetTerrainBlockNTID(moveController.GetCurrentTerrainBlock()),
            CurrentPosition = moveController.GetCurrentPosition(),
        };
    }

    /// <summary>
    /// Needs no move controller: the position is taken from the block itself, its global top-middle
    /// point, so the mover is treated as already standing on that block.
    /// </summary>
    public static NTS_MoveControllerInit ConvertFromInstantForced(TerrainBlock terrainBlock)
    {
        return new NTS_MoveControllerInit
        {
            TerrainBlock = NTIdentityManager.GetTerrainBlockNTID(terrainBlock),
            CurrentPosition = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock),

        };
    }

}

public partial struct NTS_CreatureJobNpcInit
{

    /// <summary>
    /// The path init comes from the caller unchanged; the time stamp is the current game time, and
    /// the last finish reason is stored as its index from JobBase, not as the value itself.
    /// </summary>
    public static NTS_CreatureJobNpcInit ConvertFrom(Creature creature, NTS_PathNavigatorInit ntsPath)
    {
        return new NTS_CreatureJobNpcInit
        {
            NTIdentityID = creature.NTIdentity.ID,
            NTTimeInit = NTTimeManager.NTTimeGame,
            LastFinishReason = JobBase.GetIndexOfJobFinishReason(Creature.TryGetCreatureJobController(creature).LastJobFinishReason),

            NTS_MoveControllerInit = NTS_MoveControllerInit.ConvertFrom(Creature.TryGetMoveControllerOfCreature(creature)),
            NTS_PathNavigatorInit = ntsPath,

        };
    }
    /// <summary>
    /// Builds the path from the creature's current block to the target; endRotation, -1 when
    /// omitted, is passed to the path init as given.
    /// </summary>
    public static NTS_CreatureJobNpcInit ConvertFrom(Creature creature, TerrainBlock terrainBlockTarget, float endRotation = -1)
    {
        return new NTS_CreatureJobNpcInit
        {
            NTIdentityID = creature.NTIdentity.ID,
            NTTimeInit = NTTimeManager.NTTimeGame,
            LastFinishReason = JobBase.GetIndexOfJobFinishReason(Creature.TryGetCreatureJobController(creature).LastJobFinishReason),

            NTS_MoveControllerInit = NTS_MoveControllerInit.ConvertFrom(Creature.TryGetMoveControllerOfCreature(creature)),
            NTS_PathNavigatorInit = NTS_PathNavigatorInit.ConvertFrom(Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), terrainBlockTarget, endRotation),

        };
    }
    /// <summary>
    /// Same result as the single-target ConvertFrom except that the caller supplies the time stamp,
    /// so several inits can carry one shared time.
    /// </summary>
    public static NTS_CreatureJobNpcInit ConvertFromInstantWay(Creature creature, TerrainBlock terrainBlockTarget, long timeStamp, float endRotation = -1)
    {
        return new NTS_CreatureJobNpcInit
        {
            NTIdentityID = creature.NTIdentity.ID,
            NTTimeInit = timeStamp,
            LastFinishReason = JobBase.GetIndexOfJobFinishReason(Creature.TryGetCreatureJobController(creature).LastJobFinishReason),

            NTS_MoveControllerInit = NTS_MoveControllerInit.ConvertFrom(Creature.TryGetMoveControllerOfCreature(creature)),
            NTS_PathNavigatorInit = NTS_PathNavigatorInit.ConvertFrom(Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), terrainBlockTarget, endRotation),

        };
    }
    /// <summary>
    /// Animal instantly sets destination for next job.
    /// </summary>
    public static NTS_CreatureJobNpcInit ConvertFromInstantForced(Creature creature, TerrainBlock terrainBlockTarget, long timeStamp, float endRotation = -1)
    {
        // Both parts start at the target: the mover is placed on its top middle and the path runs
        // from the target to itself, so the creature's current block and position play no part.
        return new NTS_CreatureJobNpcInit
        {
            NTIdentityID = creature.NTIdentity.ID,
            NTTimeInit = timeStamp,
            LastFinishReason = JobBase.GetIndexOfJobFinishReason(Creature.TryGetCreatureJobController(creature).LastJobFinishReason),

            NTS_MoveControllerInit = NTS_MoveControllerInit.ConvertFromInstantForced(terrainBlockTarget),
            NTS_PathNavigatorInit = NTS_PathNavigatorInit.ConvertFrom(terrainBlockTarget, terrainBlockTarget, endRotation)

        };
    }

    /// <summary>
    /// Same as the single-target overload, but the path init is built from the current block to a
    /// list of target blocks.
    /// </summary>
    public static NTS_CreatureJobNpcInit ConvertFrom(Creature creature, List<TerrainBlock> terrainBlocksTarget, float endRotation = -1)
    {

        return new NTS_CreatureJobNpcInit
        {
            NTIdentityID = creature.NTIdentity.ID,
            NTTimeInit = NTTimeManager.NTTimeGame,
            LastFinishReason = JobBase.GetIndexOfJobFinishReason(Creature.TryGetCreatureJobController(creature).LastJobFinishReason),

            NTS_MoveControllerInit = NTS_MoveControllerInit.ConvertFrom(Creature.TryGetMoveControllerOfCreature(creature)),
            NTS_PathNavigatorInit = NTS_PathNavigatorInit.ConvertFrom(Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), terrainBlocksTarget, endRotation),

        };
    }

}

public partial struct NTS_CreatureJobGoToTerrainBlockAnimalTotalInit
{

    /// <summary>
    /// Keeps only NpcJobNpcInit, CommandType and JobType of each entry, in list order. startIndices
    /// is copied unchanged and is not checked against the list: three entries with indices [0, 2]
    /// give three parts and NewGroupIndices [0, 2]. Each index is a byte, so it can only address
    /// entries 0 to 255.
    /// </summary>
    public static NTS_CreatureJobGoToTerrainBlockAnimalTotalInit Convert(List<NTS_CreatureJobGoToTerrainBlockInit> list, List<byte> startIndices)
    {

        NTS_CreatureJobGoToTerrainBlockAnimalTotalInit total = new NTS_CreatureJobGoToTerrainBlockAnimalTotalInit();
        total.NTS_CreatureJobGoToTerrainBlockAnimalPartInit = new NTS_CreatureJobGoToTerrainBlockAnimalPartInit[list.Count];

        total.NewGroupIndices = startIndices.ToArray();

        for (int i = 0; i < list.Count; i++)
        {
            total.NTS_CreatureJobGoToTerrainBlockAnimalPartInit[i] = new NTS_CreatureJobGoToTerrainBlockAnimalPartInit
            {
                NTS_NpcJobNpcInit = list[i].NTS_NpcJobNpcInit,
                CommandType = list[i].CommandType,
                JobType = list[i].JobType,
            };
        }

        return total;

    }
}

public partial struct NTS_CreatureJobBreakUpAndPathInit
{

    /// <summary>
    /// The two arrays are sized and filled independently, so their lengths need not match. Each
    /// entry's CommandType becomes Type; its JobType is not carried.
    /// </summary>
    public static NTS_CreatureJobBreakUpAndPathInit Convert(List<NTS_CreatureJobGoToTerrainBlockInit> list, List<NTS_CreatureJobNpcInit> listPaths)
    {
        NTS_CreatureJobBreakUpAndPathInit breakUpPathInit = new NTS_CreatureJobBreakUpAndPathInit();
        breakUpPathInit.NTS_CreatureJobBreakUpInits = new NTS_CreatureJobBreakUpInit[list.Count];
        breakUpPathInit.NTS_CreatureJobPathReset = new NTS_CreatureJobNpcInit[listPaths.Count];

        for (int i = 0; i < list.Count; i++)
        {
            breakUpPathInit.NTS_CreatureJobBreakUpInits[i] = new NTS_CreatureJobBreakUpInit
            {
                NTS_NpcJobNpcInit = list[i].NTS_NpcJobNpcInit,
                Type = list[i].CommandType,
            };
        }

        for (int i = 0; i < listPaths.Count; i++)
        {
            breakUpPathInit.NTS_CreatureJobPathReset[i] = listPaths[i];
        }

        return breakUpPathInit;
    }
}

#endregion

#region PlayerMovement

public partial struct NTS_NTPlayerMovement
{
    /// <summary>
    /// ClientID is always NTSettings.MAIN_OWNER_ID, whatever player is passed; position and
    /// rotation are the transform's world values.
    /// </summary>
    public static NTS_NTPlayerMovement ConvertFrom(Player player)
    {

        return new NTS_NTPlayerMovement
        {
            ClientID = NTSettings.MAIN_OWNER_ID,

            Position = player.transform.position,
            Rotation = player.transform.rotation,


        };
    }

}


#endregion
/// <summary>
/// Structs for Sending Data between Clients
/// </summary>
public partial struct BuildConstructionInfoSingle
{


    /// <summary>
    /// IsNull marks the value as empty; every other field keeps its default.
    /// </summary>
    public static BuildConstructionInfoSingle Null()
    {
        return new BuildConstructionInfoSingle
        {
            IsNull = true,
        };
    }
}

public partial struct BuildWallInfoSingle
{


    /// <summary>
    /// IsNull marks the value as empty; every other field keeps its default.
    /// </summary>
    public static BuildWallInfoSingle Null()
    {
        return new BuildWallInfoSingle
        {
            IsNull = true,
        };
    }
}

/// <summary>
/// Infos for Constructions or Deconstruction of Preview or Tiles forced by User or AI.
/// </summary>
public partial struct BuildConstructionInnerInfoSingle
{

    /// <summary>
    /// The offset is fixed at half a unit along x and z with no height, whatever the type, block or
    /// rotation.
    /// </summary>
    public static BuildConstructionInnerInfoSingle CreateInfo(TYPE type, TerrainBlock t, BuildComponentBase.ROATATION_TYPE r)
    {
        return new BuildConstructionInnerInfoSingle
        {
            Type = type,
            TerrainBlock = t,
            RotationType = r,

            OffSet = new UnityEngine.Vector3(0.5f, 0, 0.5f),

        };
    }

}

/// <summary>
/// Structure for CannonBall, rocket, maybe even arrow flying towards its Target.
/// </summary>
public partial struct TFlightPath
{
    /// <summary>
    /// Launch point; GetGlobalPositionAtTime adds it after rotating the planar point.
    /// </summary>
    public UnityEngine.Vector3 Position;
    /// <summary>
    /// Orients the flight plane: the planar x distance is mapped to local negative z and y to local
    /// up before this rotation applies.
    /// </summary>
    public UnityEngine.Quaternion Rotation;
    // The target in the flight plane: x the horizontal distance, y the height relative to Position.
    public UnityEngine.Vector2 FTargetPoint;
    /// <summary>
    /// World position of the target; the arc methods here do not read it, they use FTargetPoint.
    /// </summary>
    public UnityEngine.Vector3 PositionTarget;
    /// <summary>
    /// Launch angle in degrees above horizontal; the methods convert it with 0.017453292, degrees
    /// to radians.
    /// </summary>
    public float Angle;
    /// <summary>
    /// Launch speed in units per second; gravity is taken as Physics.gravity.magnitude wherever it
    /// is needed.
    /// </summary>
    public float Speed;
    public bool IsNull;

    /// <summary>
    /// Copies every field, IsNull included, so Load restores the same value.
    /// </summary>
    public SaveFlightPath Save()
    {
        return new SaveFlightPath
        {
            Position = Position,
            Rotation = Rotation,
            FTargetPoint = FTargetPoint,

            PositionTarget = PositionTarget,
            Angle = Angle,
            Speed = Speed,

            IsNull = IsNull
        };
    }

    /// <summary>
    /// Restores every field written by Save, including IsNull.
    /// </summary>
    public void Load(SaveFlightPath save)
    {
        Position = save.Position;
        Rotation = save.Rotation;
        FTargetPoint = save.FTargetPoint;

        PositionTarget = save.PositionTarget;
        Angle = save.Angle;
        Speed = save.Speed;

        IsNull = save.IsNull;
    }

    /// <summary>
    /// IsNull marks the path as empty; every other field keeps its default.
    /// </summary>
    public static TFlightPath Null()
    {
        return new TFlightPath
        {
            IsNull = true,
        };
    }

    /// <summary>
    /// Returns in order X , Y. First is (0,0).
    /// </summary>
    public static UnityEngine.Vector2 GetXYCoords(UnityEngine.Vector3 startPosition, UnityEngine.Vector3 targetPosition)
    {
        // The horizontal distance is recovered from the straight-line distance and the height:
        // start (0,0,0) and target (3,4,0) give distance 5, height 4, x = sqrt(25 - 16) = 3.
        float distance = UnityEngine.Vector3.Distance(startPosition, targetPosition);
        float yDistance = targetPosition.y - startPosition.y;

        float xDistance = UnityEngine.Mathf.Sqrt(distance * distance - yDistance * yDistance);

        return new UnityEngine.Vector2(xDistance, yDistance);
    }

    /// <summary>
    ///First high return angle!
    /// </summary>
    public void SetHighAngle(UnityEngine.Vector2 a)
    {
        // Expects the pair from GetShootAngles: x is the steeper solution, y the flatter. A NaN
        // comes from a negative square root there, when the speed cannot reach the target; if both
        // are NaN the angle falls back to 90.
        if (!float.IsNaN(a.x))
        {
            Angle = a.x;
        }
        else if (!float.IsNaN(a.y))
        {
            Angle = a.y;
        }
        else
        {
            Angle = 90;
        }
    }

    /// <summary>
    /// First low return angle!
    /// </summary>
    public void SetLowAngle(UnityEngine.Vector2 a)
    {
        // Prefers the flatter solution in y, then the steeper in x, then 90 when neither exists.
        if (!float.IsNaN(a.y))
        {
            Angle = a.y;
        }
        else if (!float.IsNaN(a.x))
        {
            Angle = a.x;
        }
        else
        {
            Angle = 90;
        }
    }

    /// <summary>
    /// X - Degrees first, Y - Seconds After X Degrees
    /// </summary>
    /// <returns>Value between 0-90 degrees!</returns>
    public static UnityEngine.Vector2 GetShootAngles(UnityEngine.Vector2 t, float v)
    {
        // Solves tan(angle) = (v² ± sqrt(v⁴ - g(g x² + 2 y v²))) / (g x) and converts with
        // 57.29578, radians to degrees. With v = 10, g = 9.81 and t = (10, 0) the root is about
        // 19.4, giving about 50.6 and 39.4 degrees.
        float g = UnityEngine.Physics.gravity.magnitude;

        float rootA = v * v;
        float rootB = g * t.x;

        return new UnityEngine.Vector2(UnityEngine.Mathf.Atan((rootA + UnityEngine.Mathf.Sqrt(rootA * rootA - g * (g * t.x * t.x + 2 * t.y * v * v))) / rootB) * 57.29578f, UnityEngine.Mathf.Atan((rootA - UnityEngine.Mathf.Sqrt(rootA * rootA - g * (g * t.x * t.x + 2 * t.y * v * v))) / rootB) * 57.29578f);
    }

    public static float GetShootSpeed(UnityEngine.Vector2 t, float a)
    {
        // Solves the arc equation for speed: v² = g x² / (x sin 2a - 2 y cos² a). For t = (10, 0)
        // and a = 45 this is 981 / 10, so v is about 9.9; when the divisor is zero or negative the
        // result is infinity or NaN.
        float g = UnityEngine.Physics.gravity.magnitude;
        float rootA = t.x * t.x * g;

        float rootB = t.x * UnityEngine.Mathf.Sin(2 * a * 0.017453292f) - 2 * t.y * UnityEngine.Mathf.Cos(a * 0.017453292f) * UnityEngine.Mathf.Cos(a * 0.017453292f);

        return UnityEngine.Mathf.Sqrt(rootA / rootB);
    }



    public static UnityEngine.Vector3 GetGlobalPositionAtTime(TFlightPath t, float time)
    {
        UnityEngine.Vector2 coords = GetPointAtTime(t, time);

        // The planar point becomes local (0, y, -x), is rotated by Rotation and then offset by
        // Position.
        UnityEngine.Vector3 globalPosition = (t.Rotation * new UnityEngine.Vector3(0, coords.y, -coords.x)) + t.Position;

        return globalPosition;
    }

    public static UnityEngine.Vector2 GetPointAtTime(TFlightPath t, float time)
    {

        // Plain ballistic motion with no drag; it does not stop at the target, so times past
        // GetTime keep falling below it.
        float xcoord = t.Speed * time * UnityEngine.Mathf.Cos(t.Angle * 0.017453292f);
        float ycoord = t.Speed * time * UnityEngine.Mathf.Sin(t.Angle * 0.017453292f) - 0.5f * UnityEngine.Physics.gravity.magnitude * time * time;

        return new UnityEngine.Vector2(xcoord, ycoord);

    }

    /// <summary>
    /// Total time of existance of projectile
    /// </summary>
    public static float GetTime(TFlightPath t)
    {
        // Takes the later root of y(t) = FTargetPoint.y: t = (v sin a + sqrt(v² sin² a - 2 g y)) /
        // g. Speed 9.9 at 45 degrees and y = 0 gives about 1.43 s, by which time x is about 10.
        float v = t.Speed * UnityEngine.Mathf.Sin(t.Angle * 0.017453292f);
        float root = v * v + 2 * UnityEngine.Physics.gravity.magnitude * -t.FTargetPoint.y;
        root = UnityEngine.Mathf.Sqrt(root);

        float time = (v + root) / UnityEngine.Physics.gravity.magnitude;

        return time;
    }

    /// <summary>
    /// Return current X and Y coords. Factor is value between 0 - 1, 1 = targetPoint.X, 0 = 0
    /// </summary>
    public static UnityEngine.Vector2 GetPointYFromX(TFlightPath t, float factor)
    {
        // Factor is clamped, so values outside 0 to 1 give the start or the target x. The height
        // comes from the arc equation y = x tan a - g x² / (2 v² cos² a): with x 10, 45 degrees
        // and v² 98.1, factor 0.5 gives x 5 and y 2.5.
        factor = UnityEngine.Mathf.Clamp01(factor);

        float curX = t.FTargetPoint.x * factor;
        float root = 2 * t.Speed * t.Speed * UnityEngine.Mathf.Cos(t.Angle * 0.017453292f) * UnityEngine.Mathf.Cos(t.Angle * 0.017453292f);
        float curY = UnityEngine.Mathf.Tan(t.Angle * 0.017453292f) * curX - UnityEngine.Physics.gravity.magnitude / root * curX * curX;

        return new UnityEngine.Vector2(curX, curY);
    }

    public partial struct NTS_FlightPath
    {
        /// <summary>
        /// Network copy of a flight path; PositionTarget and IsNull are not carried, so ConvertTo
        /// returns PositionTarget as zero and IsNull as false, and Gravity is not set by
        /// ConvertFrom.
        /// </summary>
        public UnityEngine.Vector3 Position;
        public UnityEngine.Quaternion Rotation;
        public UnityEngine.Vector2 FTargetPoint;
        public float Angle;
        public float Gravity;
        public float Speed;

        public static NTS_FlightPath ConvertFrom(TFlightPath flightPath)
        {
            return new NTS_FlightPath
            {
                Position = flightPath.Position,
                Rotation = flightPath.Rotation,
                FTargetPoint = flightPath.FTargetPoint,

                Angle = flightPath.Angle,
                Speed = flightPath.Speed,
            };
        }

        public static TFlightPath ConvertTo(NTS_FlightPath nts)
        {
            return new TFlightPath
            {
                Position = nts.Position,
                Rotation = nts.Rotation,
                FTargetPoint = nts.FTargetPoint,

                Angle = nts.Angle,
                Speed = nts.Speed,

                IsNull = false,
            };
        }
    }
}
