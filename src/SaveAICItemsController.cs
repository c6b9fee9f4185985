/*
 * Serializable wrapper holding a list of build component info records, empty by default.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveAICItemsController
{
    public List<SaveAICBuildComponentInfo> AICBuildComponentInfos = new List<SaveAICBuildComponentInfo>();
}
