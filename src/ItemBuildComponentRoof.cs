/*
 * Adds a chimney material reference to the building component; it stays unassigned unless set.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemBuildComponentRoof : ItemBuildComponent
{
    #region variable

    [SerializeField]
    public Material MaterialChimney;
    #endregion

}
