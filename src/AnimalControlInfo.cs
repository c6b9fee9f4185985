/*
 * Serializable animal variant of CreatureControlInfo that adds no members.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimalControlInfo : CreatureControlInfo
{
    #region DEFAULT
    #endregion
}
