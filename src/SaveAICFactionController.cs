/*
 * Serializable list of AI player IDs this faction is hostile to, empty by default.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

[Serializable]
public class SaveAICFactionController
{
    public List<int> AIPlayerIDsHostileTo = new List<int>();
}
