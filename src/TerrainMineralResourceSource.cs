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

        /// <summary>
        /// Recomputes the visible amount, the discovered flag and the icon position for one player.
        /// All three are reset first, so results from a previous player never carry over.
        /// </summary>
        public void Update(int aiPlayerID)
        {
            this.VisibleAmount = 0;
            this.IsDiscovered = false;
            int num = 0;
            Vector3 zero = Vector3.zero;
            foreach (TerrainMineralResourceSourceTile terrainMineralResourceSourceTile in this.TerrainMineralResourceSourceTiles)
            {
                if (terrainMineralResourceSourceTile.DiscoveredByPlayer.Contains(aiPlayerID))
                {
                    zero += terrainMineralResourceSourceTile.TerrainBlock.TerrainBlockIndex;
                    this.IsDiscovered = true;
                    num++;
                }
            }
            // Visible share scales with the fraction of tiles this player has discovered. For
            // example, TotalAmount 900 with 2 of 6 tiles discovered gives 300. The clamp keeps it
            // at least 1, even when nothing is discovered.
            this.VisibleAmount = Mathf.Clamp((int)((float)this.TotalAmount * ((float)num / (float)this.TerrainMineralResourceSourceTiles.Count)), 1, int.MaxValue);
            // The mean of the discovered tile indices is the deposit's centre as this player sees
            // it.
            zero /= (float)num;
            Vector3 vector = default(Vector3);
            // Picks the discovered tile nearest that centre, so the icon sits on a real tile even
            // when the discovered tiles form a ring or an L. If no tile is discovered, the vector
            // stays at its default and the icon goes to the offset from the origin.
            float num2 = float.MaxValue;
            foreach (TerrainMineralResourceSourceTile terrainMineralResourceSourceTile2 in this.TerrainMineralResourceSourceTiles)
            {
                if (terrainMineralResourceSourceTile2.DiscoveredByPlayer.Contains(aiPlayerID))
                {
                    float magnitude = (zero - terrainMineralResourceSourceTile2.TerrainBlock.TerrainBlockIndex).magnitude;
                    if (magnitude < num2)
                    {
                        vector = terrainMineralResourceSourceTile2.TerrainBlock.TerrainBlockIndex;
                        num2 = magnitude;
                    }
                }
            }
            // ReInit runs after the fields above are updated, so the panel reads the fresh amount
            // for this player.
            this.UIIconMineralResourceInfoPanelScript.ReInit(this);
            // The offset places the icon at the middle of the tile, slightly above it.
            this.UIIconMineralResourceInfoPanelScript.LinkedPosition = vector + new Vector3(0.5f, 0.1f, 0.5f);
        }

        public void SetUIIconPanelVisible(bool isVisible)
        {
            // An undiscovered deposit keeps its icon hidden, whatever the caller asks for.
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
