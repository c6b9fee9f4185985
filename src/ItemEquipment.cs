/*
 * Base for equippable items, extended by armour and weapon types, with equipment and AI-player
 * equipment blocks.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Random = System.Random;
[System.Serializable]
public class ItemEquipment : ItemResource
{
    #region variable

    public PSIEquipment PSIEquipment = new PSIEquipment();
    public PSIAIPlayerEquipment PSIAIPlayerEquipment = new PSIAIPlayerEquipment();

    #endregion
    
    
}
