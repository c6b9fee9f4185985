/*
 * Records, for one terrain block, which resource scanners cover it and whether each has scanned
 * it. Entries are keyed by the scanner's NTIdentity ID, and per-player queries match on the
 * scanner's OwnerID.
 */
using System.Collections.Generic;
using UnityEngine;

    public class TerrainMineralResourceZoneTile
    {
        /// <summary>
        /// Holds the coverage state for one scanner on this tile.
        /// </summary>
        public class BCScanInfo
        {
            public BuildComponentResourceScanner BuildComponent;
            public bool IsScanned;
        }

        public TerrainBlock TerrainBlock;
        public Color Color;
        public Dictionary<int, BCScanInfo> BCScanInfos = new Dictionary<int, BCScanInfo>();

        public void SetAffectedByBuildComponent(BuildComponentResourceScanner b, bool isAffected)
        {
            if (isAffected)
            {
                // A new entry always starts unscanned. Re-adding a scanner that is already present
                // keeps its existing IsScanned value.
                if (!this.BCScanInfos.ContainsKey(b.NTIdentity.ID))
                {
                    BCScanInfo bCScanInfo = new BCScanInfo();
                    bCScanInfo.BuildComponent = b;
                    bCScanInfo.IsScanned = false;
                    this.BCScanInfos.Add(b.NTIdentity.ID, bCScanInfo);
                }
            }
            else
            {
                this.BCScanInfos.Remove(b.NTIdentity.ID);
            }
        }

        public void SetScannedbyBuildComponent(BuildComponentResourceScanner b, bool isScanned)
        {
            if (isScanned)
            {
                // The indexer throws KeyNotFoundException unless SetAffectedByBuildComponent first
                // registered this scanner as affecting the tile.
                this.BCScanInfos[b.NTIdentity.ID].IsScanned = true;
            }
            else
            {
                this.BCScanInfos[b.NTIdentity.ID].IsScanned = false;
            }
        }

        public bool IsAffectedbyAnyPlayer()
        {
            return this.BCScanInfos.Count != 0;
        }

        /// <summary>
        /// True if any covering scanner is owned by the given player, whether or not it has
        /// scanned.
        /// </summary>
        public bool IsAffectedByPlayer(int aiPlayerID)
        {
            foreach (KeyValuePair<int, BCScanInfo> keyValuePair in this.BCScanInfos)
            {
                if (keyValuePair.Value.BuildComponent.NTIdentity.OwnerID == aiPlayerID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Both conditions must hold on the same entry, so one player's unscanned scanner plus
        /// another player's scanned one returns false.
        /// </summary>
        public bool IsScannedByPlayer(int aiPlayerID)
        {
            foreach (KeyValuePair<int, BCScanInfo> keyValuePair in this.BCScanInfos)
            {
                if (keyValuePair.Value.BuildComponent.NTIdentity.OwnerID == aiPlayerID && keyValuePair.Value.IsScanned)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsScannedByBuildComponent(BuildComponent b)
        {
            // This checks the key first, so a component that is not registered gives false instead
            // of throwing.
            return this.BCScanInfos.ContainsKey(b.NTIdentity.ID) && this.BCScanInfos[b.NTIdentity.ID].IsScanned;
        }
    }
