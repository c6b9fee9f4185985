/*
 * Keeps one shared static list of reasons a build is invalid: Clear empties it, and Add appends a
 * reason only if it is not already present, so each reason appears once, in the order it was first
 * reported.
 */
using System;
using System.Collections.Generic;

public static class BIC
{
    public static void Clear()
    {
        BICS.Clear();
    }

    public static void Add(BUILD_INVALID_REASON reason)
    {
        // Contains scans the list linearly, so a reason that is already listed is silently
        // ignored.
        if (BICS.Contains(reason) == false)
        {
            BICS.Add(reason);
        }
    }

    public static List<BUILD_INVALID_REASON> BICS = new List<BUILD_INVALID_REASON>();

    public enum BUILD_INVALID_REASON
    {
        /// <summary>
        /// NULL is zero, which is the enum's default value.
        /// </summary>
        NULL = 0,
        REQ_FLOOR = 1,
        MAP_BORDER = 2,
        REQ_DF = 3,
        REQ_WF = 4,
        BLOCKED = 5,
        REQ_WALL = 6,
        Y3 = 7,
        REQ_FENCE_BESIDE = 8,
        REQ_WALL_BESIDE = 9,
        JOB_ACCESS_BLOCKED = 10,
        REQ_ROOF = 11,
        REQ_ROOF_BESIDE = 12,
        NO_MINERAL_RESOURCE = 13,
        DEEP_PIPE_BLOCKED = 14,
        WRONG_EXTRACTION_MACHINE = 15,
        NEEDS_TERRAIN = 16,
        MINEJOB_UNDER = 17,
        MINEJOB_OVER = 18,
        REACTOR_REQUIRED = 19,
        REACTOR_ALREADY_HAVE = 20,
        CONSTRUCTION_TOO_HOT = 21,
        MAX_COUNT_REACHED = 22,
        INVALID_FLOOR = 23,
        CONNECTION_INVALID = 24,
        PRISON_BED_DESTROY_INVALID = 25
    }
}
