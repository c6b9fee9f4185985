/*
 * Places one colored start marker per player on a new-game terrain map image and reports map
 * clicks as normalized coordinates. ReInitNewGame hides every marker, binds one per owner ID from
 * AIPlayerManager and tints it, then ResetStartPositions turns each client's stored 0..1 start
 * position into anchored offsets with y negative downward. OnPointerClick does the inverse
 * conversion and hands the result to TerrainMapManager. Marker size and label text both follow
 * from the panel width and the current map size.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UINewGameWorldTerrainMapPanelScript : MonoBehaviour, IPointerClickHandler
{
    // variables
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private Image imageTerrainMap;
    /// <summary>
    /// ReInitNewGame fills this by index in owner-ID order, so it needs at least as many entries as
    /// there are owner IDs; entry 0 serves the main player.
    /// </summary>
    [SerializeField] private List<StartSpawnInfo> startSpawnInfos = new List<StartSpawnInfo>();

    [Serializable]
    private class StartSpawnInfo
    {
        [SerializeField] private RectTransform rectTransform;
        [SerializeField] private Image image;
        [SerializeField] private GameObject goNameInfo;
        [SerializeField] private TextMeshProUGUI textPosition;
        [SerializeField] private Image imageColor;

        /// <summary>
        /// Matched against NTClient.ID to decide which client's start position and name this marker
        /// shows.
        /// </summary>
        public int ownerID;

        /// <summary>
        /// Tints both the marker and its color swatch with the given color and makes the marker
        /// visible.
        /// </summary>
        public void ReInit(Color position)
        {
            image.color = position;
            imageColor.color = position;
            SetEnabled(true);
        }

        public void SetEnabled(bool isEnabled)
        {
            // Image and name label are toggled together, so a hidden marker shows no stray label.
            image.enabled = isEnabled;
            goNameInfo.SetActive(isEnabled);
        }

        public void SetPosition(Vector2 position)
        {
            rectTransform.anchoredPosition = position;
        }

        public void SetText(string text)
        {
            textPosition.text = text;
        }

        public void SetScale(float scale)
        {
            rectTransform.sizeDelta = new Vector2(scale, scale);
        }
    }

    // public
    public void ReInitNewGame()
    {
        foreach (StartSpawnInfo ssi in startSpawnInfos)
            ssi.SetEnabled(false);

        // Walks the marker list in step with the owner IDs; markers beyond the owner count stay
        // hidden.
        int a = 0;
        foreach (int ownerID in AIPlayerManager.PlayerOwnerIDs)
        {
            startSpawnInfos[a].ownerID = ownerID;
            startSpawnInfos[a].ReInit(AIPlayerManager.GetGeneralMaterials(ownerID).MCs.ColorStartPosition);
            a++;
        }

        ResetStartPositions();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // convert screen position of start to local position
        Vector2 pos = eventData.position - new Vector2(rectTransform.position.x, rectTransform.position.y);
        // Dividing by lossyScale turns screen pixels into local units, and negating y makes it
        // grow downward from the rect's position.
        pos = new Vector2(pos.x / rectTransform.lossyScale.x, -pos.y / rectTransform.lossyScale.y);
        pos.x /= rectTransform.sizeDelta.x;
        pos.y /= rectTransform.sizeDelta.y;
        // Flipped back so 0 is the bottom edge; a click 50 px right and 25 px below the rect's
        // position on a 200x100 panel at scale 1 gives (0.25, 0.75).
        pos.y = 1 - pos.y;

        TerrainMapManager.NTNewGameSetStartPositionClient(pos);
    }

    public void SetTerrainMap(Sprite sprite)
    {
        imageTerrainMap.sprite = sprite;
        // Marker size depends on the panel and map size, so it is recomputed whenever the map
        // changes.
        ResetStartScales();
    }

    public void ResetStartPositions()
    {
        // ai players
        foreach (KeyValuePair<int, NTClient> pair in MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients)
        {
            NTClient nTClient = pair.Value;
            foreach (StartSpawnInfo ssi in startSpawnInfos)
            {
                if (ssi.ownerID == nTClient.ID)
                {
                    Vector2 pos = nTClient.NTClientDataClient.TerrainMapStartPosition;
                    pos.x *= rectTransform.sizeDelta.x;
                    // Inverse of OnPointerClick: a stored (0.25, 0.75) on a 200x100 panel becomes
                    // x 50 and y (1 - 0.75) * -100 = -25.
                    pos.y = 1 - pos.y;
                    pos.y *= -rectTransform.sizeDelta.y;
                    ssi.SetPosition(pos);
                }
            }
        }
        // main player
        if (NTSettings.IsSinglePlayer())
        {
            Vector2 pos = TerrainMapManager.START_POSITION_MAINPLAYER;
            pos.x *= rectTransform.sizeDelta.x;
            pos.y = 1 - pos.y;
            pos.y *= -rectTransform.sizeDelta.y;
            startSpawnInfos[0].SetPosition(pos);
        }

        ResetStartScales();
        ResetPositionTexts();
    }

    public void ResetStartScales()
    {
        // Makes each marker 20 map units wide; a 400-wide panel on a map of size 200 gives 40.
        foreach (StartSpawnInfo ssi in startSpawnInfos)
            ssi.SetScale(rectTransform.sizeDelta.x / TerrainMapManager.GetMapSize(TerrainMapManager.CURRENT_MAP_SIZE) * 10f * 2f);
    }

    public void ResetPositionTexts()
    {
        // multiplayer
        if (!NTSettings.IsSinglePlayer())
        {
            if (MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.MainNTClient != null)
            {
                foreach (KeyValuePair<int, NTClient> pair in MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients)
                {
                    NTClient nTClient = pair.Value;
                    foreach (StartSpawnInfo ssi in startSpawnInfos)
                    {
                        if (ssi.ownerID == nTClient.ID)
                        {
                            Vector2 pos = nTClient.NTClientDataClient.TerrainMapStartPosition;
                            // Truncates the normalized position to whole map units without
                            // flipping y; 0.25 on a map of size 512 gives 128.
                            Vector2Int posInt = new Vector2Int((int)(pos.x * TerrainMapManager.GetMapSize(TerrainMapManager.CURRENT_MAP_SIZE)), (int)(pos.y * TerrainMapManager.GetMapSize(TerrainMapManager.CURRENT_MAP_SIZE)));
                            // The main player gets a localized label instead of the client's name.
                            ssi.SetText((ssi.ownerID == NTSettings.MAIN_OWNER_ID ? LanguageManager.GetEntry("aiplayers_diplomacytype_mainplayer") : nTClient.Name) + " " + posInt);
                        }
                    }
                }
            }
            else
            {
                // With no main client yet, marker 0 is labelled with the map centre.
                Vector2 pos = new Vector2(0.5f, 0.5f);
                Vector2Int posInt = new Vector2Int((int)(pos.x * TerrainMapManager.GetMapSize(TerrainMapManager.CURRENT_MAP_SIZE)), (int)(pos.y * TerrainMapManager.GetMapSize(TerrainMapManager.CURRENT_MAP_SIZE)));
                startSpawnInfos[0].SetText(LanguageManager.GetEntry("aiplayers_diplomacytype_mainplayer") + " " + posInt);
            }
        }
        // singleplayer
        else
        {
            Vector2 pos = TerrainMapManager.START_POSITION_MAINPLAYER;
            Vector2Int posInt = new Vector2Int((int)(pos.x * TerrainMapManager.GetMapSize(TerrainMapManager.CURRENT_MAP_SIZE)), (int)(pos.y * TerrainMapManager.GetMapSize(TerrainMapManager.CURRENT_MAP_SIZE)));
            startSpawnInfos[0].SetText(LanguageManager.GetEntry("aiplayers_diplomacytype_mainplayer") + " " + posInt);
        }
    }
}
