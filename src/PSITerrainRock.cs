/*
 * Serializable rock settings: material and meshes, spawned items, default mining time 50 and skill
 * 100, and burned-state text and sprite.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PSITerrainRock
{
    public Material MatRock;

    public List<Mesh> Meshes = new List<Mesh>();

    public List<PSIItemUnit> ItemUnitsSpawn = new List<PSIItemUnit>();

    public float MineTime = 50f;

    public int SkillValueMine = 100;

    public string TitleBurned;

    public string DescBurned;

    public Sprite SpriteBurned;
}
