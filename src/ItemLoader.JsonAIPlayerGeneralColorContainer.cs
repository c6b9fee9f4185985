using UnityEngine;

public static partial class ItemLoader
{
    public partial class JsonAIPlayers
    {
        public partial class JsonAIPlayerGeneralColorContainer
        {
            // Zone scale factors, copied as they are into AIPlayerGeneralColorContainer; the constructor sets their defaults.
            public Vector3 ItemZoneFactors;
            public Vector3 PlantZoneFactors;
            public Vector3 TradeZoneFactors;
        }
    }
}
