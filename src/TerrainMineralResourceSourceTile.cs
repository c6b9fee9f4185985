/*
 * Links one terrain block to its mineral deposit and records, by player ID, which players have
 * discovered that block. The deposit's Update reads this set.
 */
using System;
using System.Collections.Generic;

    public class TerrainMineralResourceSourceTile
    {
        public TerrainBlock TerrainBlock;
        public TerrainMineralResourceSource TerrainMineralResourceSource;
        public HashSet<int> DiscoveredByPlayer = new HashSet<int>();

        public void SetDiscoveredByPlayer(int aiPlayerID, bool isDiscovered)
        {
            // Adding an ID that is already present changes nothing. Removing an ID that is absent
            // is a no-op.
            if (isDiscovered)
            {
                if (!this.DiscoveredByPlayer.Contains(aiPlayerID))
                {
                    this.DiscoveredByPlayer.Add(aiPlayerID);
                }
                return;
            }
            this.DiscoveredByPlayer.Remove(aiPlayerID);
        }

        public bool IsDiscoveredByPlayer(int aiPlayerID)
        {
            return this.DiscoveredByPlayer.Contains(aiPlayerID);
        }
    }
