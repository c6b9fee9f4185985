// Stands in for Steam's lobbies, kept in this process: create, join, leave, owner and members, invites to the local user.
// LobbyCreated_t, LobbyEnter_t and LobbyInvite_t are queued for SteamAPI.RunCallbacks. No lobby search and no other machine sees a lobby;
// an invite to a friend (STEAM_FRIENDS) is accepted and reaches no one.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamMatchmaking
	{
		private class Lobby
		{
			public CSteamID Owner;
			public readonly List<CSteamID> Members = new List<CSteamID>();
		}

		// Lobby ids carry the chat-room account type in the high bits, so they never equal a user's id.
		private const ulong LOBBY_ID_BASE = 0x0186000000000000UL;
		private static ulong lastLobby;
		private static readonly Dictionary<ulong, Lobby> lobbies = new Dictionary<ulong, Lobby>();

		/// <summary>The local user owns the new lobby and enters it, as the creator does; type and size limit matter to no one here.</summary>
		public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
		{
			CSteamID lobbyID = new CSteamID(LOBBY_ID_BASE + ++lastLobby);
			Lobby lobby = new Lobby() { Owner = SteamAPI.LocalUser };
			lobby.Members.Add(SteamAPI.LocalUser);
			lobbies.Add(lobbyID.m_SteamID, lobby);

			LobbyCreated_t created = new LobbyCreated_t() { m_eResult = EResult.k_EResultOK };
			CallbackQueue.Post(created);
			CallbackQueue.Post(new LobbyEnter_t() { m_ulSteamIDLobby = lobbyID.m_SteamID, m_EChatRoomEnterResponse = (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess });
			return CallbackQueue.PostResult(created);
		}

		/// <summary>Only lobbies created in this process exist; any other id answers "doesn't exist".</summary>
		public static SteamAPICall_t JoinLobby(CSteamID steamIDLobby)
		{
			EChatRoomEnterResponse response = EChatRoomEnterResponse.k_EChatRoomEnterResponseDoesntExist;
			if (lobbies.TryGetValue(steamIDLobby.m_SteamID, out Lobby lobby))
			{
				if (!lobby.Members.Contains(SteamAPI.LocalUser))
					lobby.Members.Add(SteamAPI.LocalUser);
				response = EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess;
			}

			LobbyEnter_t enter = new LobbyEnter_t() { m_ulSteamIDLobby = steamIDLobby.m_SteamID, m_EChatRoomEnterResponse = (uint)response };
			CallbackQueue.Post(enter);
			return CallbackQueue.PostResult(enter);
		}

		/// <summary>A lobby that nobody is left in is gone.</summary>
		public static void LeaveLobby(CSteamID steamIDLobby)
		{
			if (!lobbies.TryGetValue(steamIDLobby.m_SteamID, out Lobby lobby))
				return;
			lobby.Members.Remove(SteamAPI.LocalUser);
			if (lobby.Members.Count == 0)
				lobbies.Remove(steamIDLobby.m_SteamID);
		}

		public static CSteamID GetLobbyOwner(CSteamID steamIDLobby)
		{
			return lobbies.TryGetValue(steamIDLobby.m_SteamID, out Lobby lobby) ? lobby.Owner : new CSteamID(0);
		}

		/// <summary>Members are known only of a lobby the local user is in.</summary>
		public static int GetNumLobbyMembers(CSteamID steamIDLobby)
		{
			return TryGetJoinedLobby(steamIDLobby, out Lobby lobby) ? lobby.Members.Count : 0;
		}

		public static CSteamID GetLobbyMemberByIndex(CSteamID steamIDLobby, int iMember)
		{
			if (TryGetJoinedLobby(steamIDLobby, out Lobby lobby) && iMember >= 0 && iMember < lobby.Members.Count)
				return lobby.Members[iMember];
			return new CSteamID(0);
		}

		/// <summary>The local user gets a LobbyInvite_t from itself; a friend's invite is sent (true) and reaches no one here. Anyone else cannot be invited.</summary>
		public static bool InviteUserToLobby(CSteamID steamIDLobby, CSteamID steamIDInvitee)
		{
			if (!TryGetJoinedLobby(steamIDLobby, out Lobby lobby))
				return false;
			if (SteamFriends.FriendIndex(steamIDInvitee) >= 0)
				return true;
			if (steamIDInvitee != SteamAPI.LocalUser)
				return false;
			CallbackQueue.Post(new LobbyInvite_t() { m_ulSteamIDUser = SteamAPI.LocalUser.m_SteamID, m_ulGameID = SteamAPI.AppId });
			return true;
		}

		private static bool TryGetJoinedLobby(CSteamID steamIDLobby, out Lobby lobby)
		{
			return lobbies.TryGetValue(steamIDLobby.m_SteamID, out lobby) && lobby.Members.Contains(SteamAPI.LocalUser);
		}
	}
}
