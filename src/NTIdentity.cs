/*
 * Links a network identity ID and an owner ID to any object. The constructor, Init and
 * ResetOwnerID each cache the owner's AIPlayer from AIPlayerManager. The parameterless constructor
 * leaves that cache null, and GetAIPlayer then falls back to a fresh lookup by OwnerID.
 */
using System;

using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class NTIdentity
{
    public NTIdentity() { }

    public NTIdentity(int id, int ownerID, object referencedObject)
    {
        ID = id;
        OwnerID = ownerID;
        ReferencedObject = referencedObject;
        this.AIPlayer = AIPlayerManager.GetAIPlayer(ownerID);
    }

    public int ID { get; private set; }
    public int OwnerID { get; private set; }
    public object ReferencedObject { get; private set; }

    public AIPlayer AIPlayer { get; private set; }

    /* NT IDENTITIY - CONTENT FUNCTIONS */

    public void Init(int id, int ownerID, object referencedObject)
    {
        ID = id;
        OwnerID = ownerID;
        ReferencedObject = referencedObject;
        this.AIPlayer = AIPlayerManager.GetAIPlayer(ownerID);
    }

    public bool IsMainOwner()
    {
        return OwnerID == NTSettings.MAIN_OWNER_ID;
    }

    /// <summary>
    /// Uses the same test as IsMainOwner: only objects owned by the main owner enable the build
    /// menu.
    /// </summary>
    public bool IsBuildMenuEnabled()
    {
        return OwnerID == NTSettings.MAIN_OWNER_ID;
    }
    public void ResetOwnerID(int ownerID)
    {
        OwnerID = ownerID;
        this.AIPlayer = AIPlayerManager.GetAIPlayer(ownerID);
    }
    public AIPlayer GetAIPlayer()
    {
        if (this.AIPlayer != null)
        {
            return this.AIPlayer;
        }
        return AIPlayerManager.GetAIPlayer(OwnerID);
    }
}
