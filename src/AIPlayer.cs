/*
 * Holds the per-owner state of one player or computer-controlled side, and the loaders and savers
 * for parts of that state. AIPlayer itself has identity flags, two bitmasks that AIPlayerManager
 * computes and stores through the setters, and one component object per concern.
 * AIPlayerDiplomacyInfo fills its relation table from JSON connections. AIPlayerSettings moves
 * view settings between network updates, save records and the game's global settings.
 * AIPlayerExplorationInfo stores explored items as database IDs in saves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class AIPlayer
{
    public string Title;
    /// <summary>
    /// Keys this side's row in other players' diplomacy tables and is matched against JSON MyID; it
    /// is separate from OwnerID, which keys AIPlayerManager.AIPlayers.
    /// </summary>
    public int DiplomacyID;
    public int OwnerID;
    /// <summary>
    /// Decides how AIPlayerManager.AddAIPlayerFromItemLoader stores the object: players go to the
    /// template pool, others are registered at once under OwnerID.
    /// </summary>
    public bool IsPlayer;
    public bool IsNpcPlayer;
    /// <summary>
    /// Used as a language entry key, not shown text; AddAIPlayerFromItemLoader resolves it through
    /// LanguageManager.GetEntry into AIPlayerSettings.ColonyName.
    /// </summary>
    public string DefaultColonyName = "UnknownColony";

    /// <summary>
    /// Single-bit mask from AIPlayerManager.CreateTPNL: bit OwnerID for players, or 0x80000000
    /// shifted right by a slot index for other sides.
    /// </summary>
    private uint TPNL;
    /// <summary>
    /// Mask from CreateTPNLPlayerPet, 1 &lt;&lt; (15 - OwnerID), so owner 2 gets 0x2000.
    /// </summary>
    private uint TPNL_PLAYER_PET;

    public AIPlayerClothesColors AIPlayerClothesColors = new AIPlayerClothesColors();
    public AIPlayerMaterialContainer AIPlayerMaterialContainer = new AIPlayerMaterialContainer();
    public AIPlayerSettings AIPlayerSettings = new AIPlayerSettings();
    public AIPlayerExplorationInfo AIPlayerExplorationInfo = new AIPlayerExplorationInfo();
    public AIPlayerDiplomacyInfo AIPlayerDiplomacyInfo = new AIPlayerDiplomacyInfo();
    public AIPlayerMentalBreakDownInfoKS AIPlayerMentalBreakDownInfoKS = new AIPlayerMentalBreakDownInfoKS();
    public AIPlayerFactionInfo AIPlayerFactionInfo = new AIPlayerFactionInfo();

    public AIPlayer() { }

    public uint GetTPNL()
    {
        return this.TPNL;
    }
    public void SetTPNL(uint tpnl)
    {
        this.TPNL = tpnl;
    }

    public uint GetTPNLPlayerPet()
    {
        return this.TPNL_PLAYER_PET;
    }
    public void SetTPNLPlayerPet(uint tpnl)
    {
        this.TPNL_PLAYER_PET = tpnl;
    }

    /// <summary>
    /// Clears only the exploration set; diplomacy, settings and materials stay, so a template
    /// reused by AIPlayerManager keeps them.
    /// </summary>
    public void DestroyAll()
    {
        this.AIPlayerExplorationInfo.DestroyAll();
    }
}



public class AIPlayerFactionInfo
{
    public AIFactionManager.FACTION_TYPE FactionType;
    public string FactionKey;

    public AIPlayerFactionInfo() { }
}

public class AIPlayerDiplomacyInfo
{
    public int MyID;
    /// <summary>
    /// Keyed by the other side's DiplomacyID, not its OwnerID.
    /// </summary>
    public Dictionary<int, AIPlayerManager.DIPLOMACY_TYPE> DiplomacyInfos = new Dictionary<int, AIPlayerManager.DIPLOMACY_TYPE>();

    public AIPlayerDiplomacyInfo() { }

    /// <summary>
    /// Only connections whose MyID equals the player's DiplomacyID are read. IDs and DiplomacyTypes
    /// are parallel lists read at the same index, so DiplomacyTypes needs at least as many entries
    /// as IDs. A repeated target ID, in one call or across calls, makes Dictionary.Add throw.
    /// Unknown type strings become DEFAULT.
    /// </summary>
    public void AddDiplomacyInfo(AIPlayer aiPlayer, List<ItemLoader.JsonAIPlayers.JsonAIPlayerDiplomacyConnection> js)
    {
        foreach(ItemLoader.JsonAIPlayers.JsonAIPlayerDiplomacyConnection c in js)
        {
            if(c.MyID == aiPlayer.DiplomacyID)
            {
                for(int i = 0; i < c.IDs.Count; i++)
                {
                    DiplomacyInfos.Add(c.IDs[i], AIPlayerManager.GetDiplomacyTypeOfKey(c.DiplomacyTypes[i]));
                }
            }
        }
    }
}

public partial class AIPlayerSettings
{
    public Vector3 Position;
    public Quaternion Rotation;
    public Settings.EXPLORERMODE ExplorerMode;
    public BUILD_TRANSPARENT_MODE BuildTransparentMode = BUILD_TRANSPARENT_MODE.WALLS;
    public int BuildTransparentLayer;
    public int CaveTransparentLayer;
    public Settings.TRANSPARENTMODE TransparentMode = Settings.TRANSPARENTMODE.OPEN;

    public string ColonyName;

    public AIPlayerSettings() { }

    /// <summary>
    /// Network integers are cast straight to the enums without a range check; ColonyName is not
    /// part of this update.
    /// </summary>
    public void UpdateFromNTS(NTS_PlayerSettingsUpdate nts)
    {
        this.Position = nts.Position;
        this.Rotation = nts.Rotation;

        this.ExplorerMode = (Settings.EXPLORERMODE)nts.ExplorerMode;
        this.BuildTransparentMode = (BUILD_TRANSPARENT_MODE)nts.BuildTransparentMode;
        this.BuildTransparentLayer = nts.BuildTransparentLayer;
        this.CaveTransparentLayer = nts.CaveTransparentLayer;
        this.TransparentMode = ((Settings.TRANSPARENTMODE)nts.TransparentMode);
    }

    /// <summary>
    /// Captures this object's own fields. Position and Rotation are not saved.
    /// </summary>
    public SavePlayerSettings Save()
    {
        return new SavePlayerSettings()
        {
            ExplorerMode = this.ExplorerMode,
            BuildTransparentMode = this.BuildTransparentMode,
            BuildTransparentLayer = this.BuildTransparentLayer,
            CaveTransparentLayer = this.CaveTransparentLayer,
            TransparentMode = this.TransparentMode,
            ColonyName = this.ColonyName,
            SBColonyName = SBString.Save(this.ColonyName),
        };
    }

    /// <summary>
    /// Reads live global state from Settings and TransparentLayerManager rather than this object's
    /// mode fields, so it records what the local player currently has; only ColonyName comes from
    /// this object.
    /// </summary>
    public SavePlayerSettings SaveMainPlayer()
    {
        return new SavePlayerSettings()
        {
            ExplorerMode = Settings.EXPLORER_MODE,
            BuildTransparentMode = TransparentLayerManager.CurrentTransparentModeSection.TransparentMode,
            BuildTransparentLayer = TransparentLayerManager.CurrentTransparentModeSection.Index,
            CaveTransparentLayer = TransparentLayerManager.CAVE_TRANSPARENT_LAYER,
            TransparentMode = Settings.TRANSPARENT_MODE,
            ColonyName = this.ColonyName,
            SBColonyName = SBString.Save(this.ColonyName),
        };
    }

    /// <summary>
    /// Position and Rotation are left as they were. SBString.Load receives both the SB form and the
    /// plain colony name saved by Save.
    /// </summary>
    public void Load(SavePlayerSettings save)
    {
        this.ExplorerMode = save.ExplorerMode;
        this.BuildTransparentMode = save.BuildTransparentMode;
        this.BuildTransparentLayer = save.BuildTransparentLayer;
        this.CaveTransparentLayer = save.CaveTransparentLayer;
        this.TransparentMode = save.TransparentMode;
        this.ColonyName = SBString.Load(save.SBColonyName, save.ColonyName);
    }
}

public class AIPlayerExplorationInfo
{
    public HashSet<Item> ItemsExplored = new HashSet<Item>();

    public AIPlayerExplorationInfo() { }

    public void DestroyAll()
    {
        this.ItemsExplored.Clear();
    }

    /// <summary>
    /// Adds to the existing set without clearing it, so call DestroyAll first for a fresh load. IDs
    /// that ItemDataBase cannot resolve are dropped without notice, and the HashSet ignores
    /// repeats.
    /// </summary>
    public void Load(SaveAIPlayerExplorationInfo save)
    {
        foreach (int id in save.ExploredItems)
        {
            Item item = ItemDataBase.GetItemByID(id);
            if(item != null)
            {
                this.ItemsExplored.Add(item);
            }
        }
    }
    /// <summary>
    /// Writes each item's PSIItem.ID; the order follows HashSet enumeration, which is not defined.
    /// </summary>
    public SaveAIPlayerExplorationInfo Save()
    {
        SaveAIPlayerExplorationInfo save = new SaveAIPlayerExplorationInfo();
        foreach (Item item in this.ItemsExplored)
        {
            save.ExploredItems.Add(item.PSIItem.ID);
        }

        return save;
    }
}

public class AIPlayerClothesColors
{
    public List<Color> Colors = new List<Color>();
    public AIPlayerClothesColors() { }
}

public class AIPlayerMentalBreakDownInfoFull
{
    /// <summary>
    /// Used as the dictionary key by AIPlayerManager.LoadFromItemLoader; an entry under "default"
    /// is the fallback for unknown keys.
    /// </summary>
    public string KeyThis = "default";

    /// <summary>
    /// Order matters: element 0 is returned for non-players and for unknown keys, and it is the
    /// starting choice for players.
    /// </summary>
    public List<AIPlayerMentalBreakDownInfo> AIPlayerMentalBreakDownInfos = new List<AIPlayerMentalBreakDownInfo>();
    public AIPlayerMentalBreakDownInfoFull() { }
}
