/*
 * Holds the data an animal adds to what it inherits from ItemCreature: animation, food, look,
 * taming, pet and static position. Each block is built by its field initialiser, so none of them
 * is null on a newly constructed instance.
 */
using System;
using TMPro;
using static Tools;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

[Serializable]
public class ItemAnimal : ItemCreature
{
    #region variable


    #region PSIPly

    public PSIAnimalAnimationInfo PSIAnimalAnimationInfo = new PSIAnimalAnimationInfo();

    public PSIAnimalFoodInfo PSIAnimalFoodInfo = new PSIAnimalFoodInfo();

    public PSIAnimalLookInfo PSIAnimalLookInfo = new PSIAnimalLookInfo();


    #endregion

    #region PSICluster

    public PSITameInfo PSITameInfo = new PSITameInfo();

    #endregion

    #region PSIPet

    public PSIPetInfo PSIPetInfo = new PSIPetInfo();

    #endregion

    #region PSIPod

    public PSICreatureStaticPositionInfo PSICreatureStaticPositionInfo = new PSICreatureStaticPositionInfo();

    #endregion
    #endregion
}
