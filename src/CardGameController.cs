/*
 * Chooses which card game a table shows and supplies that game's data. CurrentCardGameIndex holds
 * a game ID that is matched against CardGameInfos for mesh and material, and against the building
 * item's PSICardTableSlots for play data. Each lookup falls back to its first entry when nothing
 * matches. The game mesh renderer is switched off while npcs are linked if the current game asks
 * for it, but only while the building is visible.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class CardGameController
{
    public BuildComponent BuildComponent;
    public ItemBuildComponentEntertainment ItemBuildComponentEntertainment;

    /// <summary>
    /// An ID compared with ID fields, not a list position.
    /// </summary>
    public int CurrentCardGameIndex;//NT
    public bool IsMeshDisabled;
    [SerializeField] public MeshFilter MeshFilterGame;
    [SerializeField] public MeshRenderer MeshRendererGame;
    [SerializeField] public List<CardGameInfo> CardGameInfos = new List<CardGameInfo>();

    public void CheckDisableMeshByNpcLinked(int count)
    {
        if (count == 0)
        {
            IsMeshDisabled = false;
        }
        else
        {
            // With npcs present, hiding depends on the current game's IsDisableMeshWhenNpcLinked;
            // with none, the mesh is shown again.
            IsMeshDisabled = GetPSICardTableSlotByID(CurrentCardGameIndex).IsDisableMeshWhenNpcLinked;
        }
        ResetMeshDisabled();
    }

    //BUILD
    public void Init(BuildComponent buildComponent)
    {
        this.BuildComponent = buildComponent;
        this.ItemBuildComponentEntertainment = buildComponent.ItemBuildComponent as ItemBuildComponentEntertainment;
        // Needs MeshFilterGame, MeshRendererGame and at least one CardGameInfo, since the lookup
        // falls back to CardGameInfos[0].
        SetUpLookByCurrentID();
    }

    //LOAD
    public void Load(BuildComponent buildComponent, SaveBuildComponentEntertainment.SaveCardGameController save)
    {
        this.BuildComponent = buildComponent;
        this.ItemBuildComponentEntertainment = buildComponent.ItemBuildComponent as ItemBuildComponentEntertainment;

        CurrentCardGameIndex = save.CurrentCardGameIndex;
        IsMeshDisabled = save.IsMeshDisabled;
        // The saved ID and disabled flag are restored before the look is rebuilt, so the renderer
        // state matches the save.
        SetUpLookByCurrentID();
    }

    //SAVE
    public SaveBuildComponentEntertainment.SaveCardGameController Save()
    {
        return new SaveBuildComponentEntertainment.SaveCardGameController()
        {
            CurrentCardGameIndex = CurrentCardGameIndex,
            IsMeshDisabled = IsMeshDisabled
        };
    }

    //NT SET ID
    public void NTSetNewCardGame(int id)
    {
        CurrentCardGameIndex = id;
        SetUpLookByCurrentID();
    }

    public void SetUpLookByCurrentID()
    {
        CardGameInfo info = GetCardGameInfoByID(CurrentCardGameIndex);
        MeshFilterGame.mesh = info.MeshGame;
        MeshRendererGame.sharedMaterial = info.MaterialGame;
        ResetMeshDisabled();
    }

    private CardGameInfo GetCardGameInfoByID(int id)
    {
        foreach (CardGameInfo info in CardGameInfos)
        {
            if (info.ID == id)
            {
                return info;
            }
        }
        // An unknown ID, such as 7 when only 0 and 1 exist, gives the first entry.
        return CardGameInfos[0];
    }

    public PSIBuildEntertainmentInfo.PSICardTableSlot GetPSICardTableSlotByID(int id)
    {
        foreach (PSIBuildEntertainmentInfo.PSICardTableSlot entry in ItemBuildComponentEntertainment.PSIBuildEntertainmentInfo.PSICardTableSlots)
        {
            if (entry.ID == id)
            {
                return entry;
            }
        }
        return ItemBuildComponentEntertainment.PSIBuildEntertainmentInfo.PSICardTableSlots[0];
    }

    public void ResetMeshDisabled()
    {
        // Leaves the renderer alone while the building is not visible;
        // BuildComponentEntertainment.ResetTransparency reapplies the flag later.
        if (BuildComponent != null && BuildComponent.BuildComponentTransparentConroller.IsVisible)
        {
            MeshRendererGame.enabled = !IsMeshDisabled;
        }
    }
}

[Serializable]
public class CardGameInfo
{
    public int ID;
    public Mesh MeshGame;
    public Material MaterialGame;
}
