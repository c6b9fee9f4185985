/*
 * Serializable base record shared by the saved controller classes here, holding the controller ID
 * and its TPNL value.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAIController
{
    public int ID;
    public uint TPNL;
}
