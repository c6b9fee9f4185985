/*
 * Serializable attack target state: a maximum and current destruction value plus the IDs of
 * targeted build components.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveAICAttackTargetsController
{
    public float DestructionValueMax;
    public float DestructionValueCurrent;
    public List<int> BuildComponentIDs = new List<int>();
}
