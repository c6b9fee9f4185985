/*
 * Wrapper holding every saved SavePlayerNetworkColors entry in one list, initially empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SavePatternPlayerNetworkColors
{
    public List<SavePlayerNetworkColors> SavePlayerNetworkColors = new List<SavePlayerNetworkColors>();
}
