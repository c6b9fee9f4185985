/*
 * Tracks one mineral deposit spread over several terrain tiles and drives its on-screen icon for
 * one player at a time. InitUIInfoPanel must run first, because Update, SetUIIconPanelVisible and
 * Destroy all use the icon it creates. Update rebuilds the discovery state from each tile's
 * per-player set, and SetUIIconPanelVisible then reads that state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

    public class TerrainMineralResourceSource
    {
        public NTIdentity NTIdentity;
        public ItemMineralResource ItemMineralResource;
        public int TotalAmount;
        public int VisibleAmount;
        public bool IsDiscovered;
        public UIIconMineralResourceInfoPanelScript UIIconMineralResourceInfoPanelScript;
        public HashSet<int> IsFirstDiscoveredByAIPlayer = new HashSet<int>();
        public List<TerrainMineralResourceSourceTile> TerrainMineralResourceSourceTiles = new List<TerrainMineralResourceSourceTile>();
        public List<BuildComponentDeepDrilling> LinkedBuildComponentDeepDrilling = new List<BuildComponentDeepDrilling>();

        public void InitUIInfoPanel()
        {
            this.UIIconMineralResourceInfoPanelScript = MainManager.UIManager.UIIconsOverviewPanel.CreateUIIconMineralResourceInfoPanelScript();
        }

        public void Update(int aiPlayerID)
        {
            // The results are reset on every call, so they reflect only the player passed in.
            this.VisibleAmount = 0;
            this.IsDiscovered = false;
            int discoveredCount = 0;
            Vector3 centre = Vector3.zero;
            foreach (TerrainMineralResourceSourceTile tile in this.TerrainMineralResourceSourceTiles)
            {
                if (tile.DiscoveredByPlayer.Contains(aiPlayerID))
                {
                    centre += tile.TerrainBlock.TerrainBlockIndex;
                    this.IsDiscovered = true;
                    discoveredCount++;
                }
            }
            // The visible share is in proportion to the discovered tiles, with a floor of 1. For
            // example, 1000 total over 4 tiles with 1 discovered gives 250. With no tile
            // discovered it still yields 1.
            this.VisibleAmount = Mathf.Clamp((int)((float)this.TotalAmount * ((float)discoveredCount / (float)this.TerrainMineralResourceSourceTiles.Count)), 1, int.MaxValue);
            // The centre is the average block index of the discovered tiles.
            centre /= (float)discoveredCount;
            Vector3 nearestTileIndex = default(Vector3);
            float nearestDistance = float.MaxValue;
            // This picks the discovered tile nearest the centre, with the strict comparison
            // keeping the earlier tile on ties. If no tile is discovered, the position stays at
            // the zero vector.
            foreach (TerrainMineralResourceSourceTile tile in this.TerrainMineralResourceSourceTiles)
            {
                if (tile.DiscoveredByPlayer.Contains(aiPlayerID))
                {
                    float magnitude = (centre - tile.TerrainBlock.TerrainBlockIndex).magnitude;
                    if (magnitude < nearestDistance)
                    {
                        nearestTileIndex = tile.TerrainBlock.TerrainBlockIndex;
                        nearestDistance = magnitude;
                    }
                }
            }
            this.UIIconMineralResourceInfoPanelScript.ReInit(this);
            // The icon is anchored to that tile's index, shifted by half a unit in x and z and by
            // 0.1 in y.
            this.UIIconMineralResourceInfoPanelScript.LinkedPosition = nearestTileIndex + new Vector3(0.5f, 0.1f, 0.5f);
        }

        public void SetUIIconPanelVisible(bool isVisible)
        {
            // An undiscovered deposit forces the icon off whatever is requested. The flag comes
            // from the last Update call.
            if (!this.IsDiscovered)
            {
                this.UIIconMineralResourceInfoPanelScript.SetOn(false);
                return;
            }
            this.UIIconMineralResourceInfoPanelScript.SetOn(isVisible);
        }

        public void Destroy()
        {
            MainManager.UIManager.UIIconsOverviewPanel.DestroyUIIconMineralResourceInfoPanelScript(this.UIIconMineralResourceInfoPanelScript);
        }
    }
