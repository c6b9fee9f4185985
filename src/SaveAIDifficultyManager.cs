/*
 * Saved difficulty state; a fresh instance starts at NORMAL, a peacetime limit of -1 and peace
 * over set to true.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SaveAIDifficultyManager
{
    public AIDifficultyManager.DIFFICULTY Difficulty = AIDifficultyManager.DIFFICULTY.NORMAL;

    public long CURRENT_PEACETIME_LIMIT = -1;
    public bool IS_TIME_OF_PEACE_OVER = true;
}
