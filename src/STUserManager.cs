/*
 * Tracks the local Steam user and immediate friends as STUser objects keyed by 64-bit Steam ID,
 * and keeps the invite panel in step. Init registers a persona-change callback, adds the local
 * user, then runs ReloadSTUsers as a coroutine. That coroutine adds friends a few per frame and
 * afterwards removes any tracked user who is no longer a friend. Persona callbacks refresh names
 * and status at once and queue avatar changes in a list. UpdateSTUserManager re-checks that list
 * on each call and keeps a user only while its IsToUpdate flag comes back true. All state is
 * static and shared.
 */
using Steamworks;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class STUserManager 
{
    /// <summary>
    /// Replaced in Init; the same object is also stored in STUsers under the local user's ID.
    /// </summary>
    public static STUser STUserMain = new STUser();
    public static Dictionary<ulong, STUser> STUsers = new Dictionary<ulong, STUser>();

    /// <summary>
    /// Paces the friend loop with real frame time: a frame is yielded whenever less than 0.2
    /// seconds have built up since the last reset.
    /// </summary>
    static SyncTimerCoolDown syncTimerLoadSteamIDs = new SyncTimerCoolDown(0.2f);
    /// <summary>
    /// Every this many friend indices the loop reports progress, resets the cooldown and yields a
    /// frame; with 90 friends it pauses at indices 3, 6, ... 87.
    /// </summary>
    static int stUsersByIteration = 3;
    static float lastTime = 0;

    /// <summary>
    /// Reused scratch list, since entries cannot be removed from STUsers while it is being
    /// enumerated.
    /// </summary>
    static List<STUser> stUsersToDelete = new List<STUser>();

    public static IEnumerator Init()
    {
        // Kept in a static field so the registration stays referenced for as long as the manager
        // lives.
        m_PersonaStateChange = Callback<PersonaStateChange_t>.Create(OnPersonaStateChange);

        // STUser Main
        

        STUserMain = new STUser();
        CSteamID cSteamIDMain = SteamUser.GetSteamID();
        // The local user goes through the direct update path, while friends are queued instead.
        AddNewUser(STUserMain, cSteamIDMain, false, true);

        Log.Writeln(Log.STEAM, "Reload STUsers");

        yield return null;
        yield return ReloadSTUsers();
    }

    static IEnumerator ReloadSTUsers()
    {
        int friendsCount = SteamFriends.GetFriendCount(EFriendFlags.k_EFriendFlagImmediate);

        Log.Writeln(Log.STEAM, "Init Steam... FriendCount [" + friendsCount + "]");

        yield return null;

        lastTime = Time.time;

        for (int i = 0; i < friendsCount; i++)
        {
            syncTimerLoadSteamIDs.UpdateAsync();
            // Yields one frame and then carries on with the same index. The timer is not reset
            // here, so once 0.2 seconds have built up the loop runs without yielding until the
            // next progress point calls SetMin.
            if (!syncTimerLoadSteamIDs.Check()) yield return null;

            if (i != 0 && i % stUsersByIteration == 0) //Avoid Crash and Spam Steam Requests
            {
                float spendLastTime = Time.time - lastTime;
                lastTime = Time.time;

                // Count minus one leaves out the local user, who is also stored in STUsers.
                MainManager.CreateMsg("Init Steam... Friends [" + (STUsers.Count - 1).ToString() + "/" + friendsCount.ToString() + "]", 1.0f);
                Log.Writeln(Log.STEAM, "Init Steam... Friends [" + (STUsers.Count - 1).ToString() + "/" + friendsCount.ToString() + "]" + " Time: " + Time.time + " | " + spendLastTime);
                syncTimerLoadSteamIDs.SetMin();
                yield return null;
            }


            CSteamID cSteamID = SteamFriends.GetFriendByIndex(i, EFriendFlags.k_EFriendFlagImmediate);

            // Needed because AddNewUser uses Dictionary.Add, which throws on a duplicate key.
            if (STUsers.ContainsKey(cSteamID.m_SteamID)) continue; //Already Added

            AddNewUser(new STUser(), cSteamID, false, false);
        }

        MainManager.CreateMsg("Init Steam... Friends [" + (STUsers.Count - 1).ToString() + "/" + friendsCount.ToString() + "]", 1.0f);
        Log.Writeln(Log.STEAM, "Init Steam... Friends [" + (STUsers.Count - 1).ToString() + "/" + friendsCount.ToString() + "]");
        yield return null;

        // Mark and sweep: every tracked user is marked, then the local user and each current
        // friend are unmarked, and whatever stays marked is removed.
        foreach (KeyValuePair<ulong, STUser> kV in STUsers)
            kV.Value.IsToDelete = true;

        STUserMain.IsToDelete = false;

        for (int i = 0; i < friendsCount; i++)
            STUsers[SteamFriends.GetFriendByIndex(i, EFriendFlags.k_EFriendFlagImmediate).m_SteamID].IsToDelete = false;

        stUsersToDelete.Clear();

        // Collected first and removed afterwards, because changing a Dictionary during foreach
        // throws.
        foreach (KeyValuePair<ulong, STUser> kV in STUsers)
            if (kV.Value.IsToDelete)
                stUsersToDelete.Add(kV.Value);

        foreach (STUser stUser in stUsersToDelete) 
            RemoveSTUser(stUser);

        MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.UINetworkSteamPanelScript.UINetworkSteamInvitePanelScript.UpdateAfterAllLoaded();
        yield return null;
    }

    /// <summary>
    /// Init fills SteamID before the dictionary insert, and the panel entry is added before
    /// UpdateSTUser refreshes it. isDirectInit picks the direct client update or the queued one.
    /// </summary>
    static void AddNewUser(STUser stUser, CSteamID cSteamID, bool isUpdateUI, bool isDirectInit)
    {
        stUser.Init(cSteamID);
        STUsers.Add(stUser.SteamID, stUser);

        MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.UINetworkSteamPanelScript.UINetworkSteamInvitePanelScript.AddSTUser(stUser, isUpdateUI);
        UpdateSTUser(stUser);

        if (isDirectInit)
            STClientUpdateManager.TryUpdateSTUserDirect(stUser);
        else
            STClientUpdateManager.TryAddSteamClientUpdateInfo(stUser);
    }

    static void RemoveSTUser(STUser stUser)
    {       
        STUsers.Remove(stUser.SteamID);
        MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.UINetworkSteamPanelScript.UINetworkSteamInvitePanelScript.RemoveSTUser(stUser);
    }

    /// <summary>
    /// Returns null for an unknown ID instead of throwing.
    /// </summary>
    public static STUser TryGetSTUser(ulong steamID)
    {
        if (STUsers.ContainsKey(steamID)) return STUsers[steamID];
        return null;
    }

    /// <summary>
    /// IDs that are not tracked are ignored; a match is refreshed in the panel with reordering.
    /// </summary>
    public static void UpdateSTUserInLobby(ulong steamID, bool isInLobby)
    {
        STUser stUser = TryGetSTUser(steamID);

        if (stUser != null)
        {
            stUser.IsInLobby = isInLobby;
            ReInitSTUser(stUser, true);
        }
    }

    /// <summary>
    /// Clears the lobby flag on every tracked user that has it and refreshes only those entries.
    /// </summary>
    public static void ResetToNull()
    {
        foreach (KeyValuePair<ulong, STUser> kV in STUsers)
        {
            if (kV.Value.IsInLobby) 
            {
                kV.Value.IsInLobby = false; 
                ReInitSTUser(kV.Value, true);
            }
        }
    }

    #region Check Events (OnPersonaStateChangeEvents | SteamUpdateEvent)
    static Callback<PersonaStateChange_t> m_PersonaStateChange;
    static Callback<PersonaStateChange_t>.DispatchDelegate cdp;
    static void OnPersonaStateChange(PersonaStateChange_t callback)
    {
        // Callbacks can arrive for users who are not tracked; those are dropped here.
        if (!SteamManager.Initialized || !STUsers.ContainsKey(callback.m_ulSteamID)) return;

        STUser stUser = TryGetSTUser(callback.m_ulSteamID);
        if (stUser == null) return;

        // Tests each change bit, so a callback that combines several change bits matches every
        // branch whose bit is set.
        if ((callback.m_nChangeFlags & EPersonaChange.k_EPersonaChangeName) != 0
        ||  (callback.m_nChangeFlags & EPersonaChange.k_EPersonaChangeStatus) != 0
        ||  (callback.m_nChangeFlags & EPersonaChange.k_EPersonaChangeComeOnline) != 0
        ||  (callback.m_nChangeFlags & EPersonaChange.k_EPersonaChangeGoneOffline) != 0)
        {
            stUser.ReInitValues();
            ReInitSTUser(stUser, true);
        }

        if ((callback.m_nChangeFlags & EPersonaChange.k_EPersonaChangeName) != 0)
        {
            stUser.ReInitValues();
            ReInitSTUser(stUser, true);
        }

        if ((callback.m_nChangeFlags & EPersonaChange.k_EPersonaChangeAvatar) != 0)
        {
            // The avatar is reset to the default sprite and the user is queued, so later
            // UpdateSTUserManager calls keep refreshing it.
            stUser.SpriteAvatarMedium = MainManager.Constants.SPRITE_AVATAR_DEFAULT;
            stUsersToCheckUpdate.Add(stUser);
        }

        if ((callback.m_nChangeFlags & EPersonaChange.k_EPersonaChangeName) != 0)
        {
            MainManager.NetworkMainManager.NetworkClientManager.TryUpdateNTClientServer(callback.m_ulSteamID, stUser.Name);
        }

    }
    static List<STUser> stUsersToCheckUpdate = new List<STUser>();

    /// <summary>
    /// Must be called repeatedly to drain the avatar queue, and does nothing until Steam is
    /// initialized.
    /// </summary>
    public static void UpdateSTUserManager()
    {
        if (!SteamManager.Initialized) return;

        for (int i = 0; i < stUsersToCheckUpdate.Count; i++)
        {
            // RemoveAt(i--) steps back so the element shifted into slot i is not skipped.
            if (!UpdateSTUser(stUsersToCheckUpdate[i])) stUsersToCheckUpdate.RemoveAt(i--);
        }

    }

    /// <summary>
    /// Clears IsToUpdate, lets the panel refresh the entry without reordering, and returns the flag
    /// afterwards. True means the flag was set again during that call, so the user stays queued.
    /// </summary>
    static bool UpdateSTUser(STUser stUser)
    {
        stUser.IsToUpdate = false;
        ReInitSTUser(stUser, false);

        return stUser.IsToUpdate;
    }

    /// <summary>
    /// changeOrder true lets the panel re-sort the entry; name, status and lobby changes pass true,
    /// while queued avatar checks pass false.
    /// </summary>
    static void ReInitSTUser(STUser stUser, bool changeOrder)
    {
        MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.UINetworkSteamPanelScript.UINetworkSteamInvitePanelScript.UpdateSTUser(stUser, changeOrder);
    }

    #endregion
}
