// Stands in for the Steam callback and call-result payloads the game handles: only the fields it reads.
// This stand-in posts LobbyCreated_t, LobbyEnter_t, LobbyInvite_t, NumberOfCurrentPlayers_t and
// RemoteStorageFileWriteAsyncComplete_t; the others (overlay, persona, chat, kick, join request, P2P) have no source here and never fire.
namespace Steamworks
{
	public struct GameOverlayActivated_t
	{
		public byte m_bActive;
	}

	public struct NumberOfCurrentPlayers_t
	{
	}

	public struct PersonaStateChange_t
	{
		public ulong m_ulSteamID;
		public EPersonaChange m_nChangeFlags;
	}

	public struct LobbyCreated_t
	{
		public EResult m_eResult;
	}

	public struct LobbyEnter_t
	{
		public ulong m_ulSteamIDLobby;
		public uint m_EChatRoomEnterResponse;
	}

	public struct LobbyInvite_t
	{
		public ulong m_ulSteamIDUser;
		public ulong m_ulGameID;
	}

	public struct LobbyKicked_t
	{
	}

	public struct LobbyChatUpdate_t
	{
		public ulong m_ulSteamIDUserChanged;
		public uint m_rgfChatMemberStateChange;
	}

	public struct GameLobbyJoinRequested_t
	{
		public CSteamID m_steamIDLobby;
		public CSteamID m_steamIDFriend;
	}

	public struct P2PSessionRequest_t
	{
		public CSteamID m_steamIDRemote;
	}

	public struct P2PSessionConnectFail_t
	{
		public byte m_eP2PSessionError;
	}

	public struct P2PSessionState_t
	{
	}

	public struct RemoteStorageFileWriteAsyncComplete_t
	{
		public EResult m_eResult;
	}
}
