/*
 * Shared data for creatures, derived from ItemResource and extended by ItemAnimal and
 * ItemColonist. It groups blocks for general info, look, lock, movement, status, fire, combat,
 * spawning, grouping, creature-as-item, corpse and butchering. Each block is created with the
 * instance, so none starts null.
 */
using System;
using UnityEngine;
using Random = System.Random;

[Serializable]
public class ItemCreature : ItemResource
{
    #region variable
    #region PSIGeneral
    
    public PSICreatureGenralInfo PSICreatureGenralInfo = new PSICreatureGenralInfo();

    #endregion


    #region PSILook


    public PSICreatureLookInfo PSICreatureLookInfo = new PSICreatureLookInfo();

    public PSICreatureLockInfo PSICreatureLockInfo = new PSICreatureLockInfo();

    #endregion

    public PSICreatureMoveInfo PSICreatureMoveInfo = new PSICreatureMoveInfo();

    
    #region PSINeed


    public PSICreatureStatusInfo PSICreatureStatusInfo = new PSICreatureStatusInfo();

    #endregion
    
    public PSICreatureFireInfo PSICreatureFireInfo = new PSICreatureFireInfo();
    
    #region PSICombat

    public PSICreatureCombatInfo PSICreatureCombatInfo = new PSICreatureCombatInfo();

    #endregion

    #region PSICreateIn

    public PSICreatureSpawnInfo PSICreatureSpawnInfo = new PSICreatureSpawnInfo();
    public PSICreatureGroupInfo PSICreatureGroupInfo = new PSICreatureGroupInfo();
    /// <summary>
    /// Spawn, group and as-item blocks are independent objects per creature, so changing one
    /// creature's data does not touch another's.
    /// </summary>
    public PSICreatureAsItemInfo PSICreatureAsItemInfo = new PSICreatureAsItemInfo();


    #endregion

    #region PSIDeath

    public PSICreatureCorpseInfo PSICreatureCorspeInfo = new PSICreatureCorpseInfo();

    #endregion

    /// <summary>
    /// Each creature owns its own butcher block, separate from the one on ItemButcher.
    /// </summary>
    public PSIButcher PSIButcher = new PSIButcher();

    #endregion
}
