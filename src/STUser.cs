/*
 * Holds one Steam user's ID, persona name and state, plus display flags. Init sets the ID and must
 * run before ReInitValues, which reads the name and state from SteamFriends for that ID.
 */
using Steamworks;
using UnityEngine;

public class STUser
{
    public ulong SteamID;
    public CSteamID CSteamID;

    public Sprite SpriteAvatarMedium;

    public string Name;

    public EPersonaState EPersonaState;

    public bool IsInLobby;
    public bool IsToDelete;
    public bool IsToUpdate;
    public bool IsMenuVisible;
    public bool IsAvatarToUpdate = true; //Update when STUser is created

    public STUser()
    {
        
    }

    public void Init(CSteamID cSteamID)
    {
        CSteamID = cSteamID;
        SteamID = CSteamID.m_SteamID;
        ReInitValues();
    }

    public void ReInitValues()
    {
        Name = SteamFriends.GetFriendPersonaName(CSteamID);
        EPersonaState = SteamFriends.GetFriendPersonaState(CSteamID);
    }
}
