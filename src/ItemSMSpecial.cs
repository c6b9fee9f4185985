/*
 * ItemSM subtype with an expire time and a list of titles that starts empty.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ItemSMSpecial : ItemSM
{
    public float TimeExpire;
    public List<string> Titles = new List<string>();

    public ItemSMSpecial() {
    }
}
