/*
 * A wind turbine building that claims a zone of terrain blocks with the wind turbine manager on
 * init and load, releases it on destroy, and spins its rotor every frame. The zone is built
 * relative to the turbine's block and rotated by its RotationType. The rotor angle is visual only.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentPowerWindTurbine : BuildComponentPowerGenerator
{
    //-------------------------------------------------------------------------
    // Fields
    //-------------------------------------------------------------------------
    [SerializeField]
    private Transform transformRotator;
    
    [SerializeField]
    private Transform transformRotor;
    /// <summary>
    /// Rotor angle in degrees about local X; it decreases each frame.
    /// </summary>
    private float RotorRotation;
    [SerializeField]
    private float rotatorSpeed = 90f;

    /// <summary>
    /// Terrain blocks the turbine registers as its wind zone; InitTurbineZoneBlocks rebuilds it.
    /// </summary>
    private List<TerrainBlock> terrainBlocksTurbineZone = new List<TerrainBlock>();

    //-------------------------------------------------------------------------
    // Constructor
    //-------------------------------------------------------------------------
    public BuildComponentPowerWindTurbine()
    {

    }

    //-------------------------------------------------------------------------
    // Public Init / Load / Save
    //-------------------------------------------------------------------------
    public void InitBuildComponentPowerWindTurbine()
    {
        // The zone must be built before registration, because the manager receives this list.
        this.InitTurbineZoneBlocks();
        MainManager.BuildingManager.BuildWindTurbineManager.AddWindTurbine(this.terrainBlocksTurbineZone, this);
    }

    public void Load(SaveBuildComponentWindTurbine save)
    {
        // Restores the saved rotor angle; Save stores zero, so a loaded turbine starts at angle
        // zero.
        this.RotorRotation = save.RotorRotation;
        this.InitTurbineZoneBlocks();
        MainManager.BuildingManager.BuildWindTurbineManager.AddWindTurbine(this.terrainBlocksTurbineZone, this);
    }

    private void InitTurbineZoneBlocks()
    {
        // Cleared first, so calling this again rebuilds the zone without duplicate entries.
        this.terrainBlocksTurbineZone.Clear();

        // The zone sits two block levels above the turbine's own block.
        int fey = this.TerrainBlock.TerrainBlockIndex.y + 2;
        Vector3Int tb000 = new Vector3Int(this.TerrainBlock.TerrainBlockIndex.x, fey, this.TerrainBlock.TerrainBlockIndex.z);
        
        // Rotation
        this.terrainBlocksTurbineZone.Add(TF.GetTerrainBlockAtIndex(tb000 + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(0, 0, 0), this.RotationType)));
        // The four blocks at offsets (0,0), (1,0), (0,-1) and (1,-1) in X/Z form the turbine's own
        // 2x2 footprint at that height.
        this.terrainBlocksTurbineZone.Add(TF.GetTerrainBlockAtIndex(tb000 + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(1, 0, 0), this.RotationType)));
        this.terrainBlocksTurbineZone.Add(TF.GetTerrainBlockAtIndex(tb000 + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(0, 0, -1), this.RotationType)));
        this.terrainBlocksTurbineZone.Add(TF.GetTerrainBlockAtIndex(tb000 + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(1, 0, -1), this.RotationType)));
        
        // One side band of 5 by 4 blocks: X from -1 to -5 and Z from 1 to -2 before rotation, 20
        // blocks.
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                this.terrainBlocksTurbineZone.Add(TF.GetTerrainBlockAtIndex(tb000 + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(-1 - i, 0, 1 - j), this.RotationType)));
            }
        }

        // The mirrored band on the other side: X from 2 to 6 and the same Z range, 20 more, for 44
        // blocks in all.
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                this.terrainBlocksTurbineZone.Add(TF.GetTerrainBlockAtIndex(tb000 + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(2 + i, 0, 1 - j), this.RotationType)));
            }
        }
    }

    //-------------------------------------------------------------------------
    // Public Methods
    //-------------------------------------------------------------------------

    public override void DestroyBuildComponent(long timeStamp)
    {
        base.DestroyBuildComponent(timeStamp);
        // Releases the same block list that was registered, so the manager can match it.
        MainManager.BuildingManager.BuildWindTurbineManager.RemoveWindTurbine(this.terrainBlocksTurbineZone, this);
    }

    public override void Update()
    {
        // Example: a speed of 90 with DELTA 0.5 turns the rotor back by 45 degrees.
        this.RotorRotation -= this.rotatorSpeed * NTTimeManager.DELTA;

        // The wrap only applies to values of 360 or more.
        if (this.RotorRotation >= 360)
        {
            this.RotorRotation -= 360;
        }
        
        Vector3 rotorCurrent = new Vector3(this.RotorRotation, 0f, 0f);

        Quaternion rotor = Quaternion.Euler(rotorCurrent);
        this.transformRotor.localRotation = rotor;
        
    }

    public SaveBuildComponentWindTurbine Save()
    {
        SaveBuildComponentWindTurbine save = new SaveBuildComponentWindTurbine();
        // Both angles are saved as zero, not as the current rotation.
        save.RotatorRotation = 0f;
        save.RotorRotation = 0f;

        return save;
    }

}
