/*
 * Both per-client data holders start with a terrain map start position of (0.5, 0.5). The
 * server-side holder also gets empty lists instead of nulls, so callers can add to them right
 * away.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class NTClientDataServer
{
    public List<int> ScienceFields;
    public List<NTS_NpcInitInfo> NTS_NpcInitInfos;
    public List<NTS_AnimalInitInfo> NTS_AnimalInitInfos;

    public List<NTS_ItemUnitResource> NTS_ItemUnits;


    public NTClientDataServer()
    {
        TerrainMapStartPosition = new Vector2(0.5f, 0.5f);

        ScienceFields = new List<int>();
        NTS_NpcInitInfos = new List<NTS_NpcInitInfo>();
        NTS_AnimalInitInfos = new List<NTS_AnimalInitInfo>();

        NTS_ItemUnits = new List<NTS_ItemUnitResource>();
    }

}

public partial class NTClientDataClient
{
    public NTClientDataClient()
    {
        TerrainMapStartPosition = new Vector2(0.5f, 0.5f);
    }
}
