/*
 * Abstract serializable base holding an ID, a title, one diplomacy value and a list of further
 * diplomacy values.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public abstract class ItemFR
{
    public int ID;
    public string Title;
    public int DiplomacyValue;
    public List<int> DiplomacyValues = new List<int>();
    
    protected ItemFR() {

    }
}
