// Stands in for the Steam enums the game reads: only the values it names, plus the few this stand-in hands out
// (k_EResultFail, k_EChatRoomEnterResponseDoesntExist, k_EP2PSessionErrorNone). The numbers matter only inside this stand-in.
namespace Steamworks
{
	public enum EResult
	{
		k_EResultNone = 0,
		k_EResultOK = 1,
		k_EResultFail = 2,
	}

	public enum EFriendFlags
	{
		k_EFriendFlagImmediate = 4,
	}

	public enum EPersonaState
	{
		k_EPersonaStateOffline = 0,
		k_EPersonaStateOnline = 1,
		k_EPersonaStateAway = 3,
	}

	[System.Flags]
	public enum EPersonaChange
	{
		k_EPersonaChangeName = 0x1,
		k_EPersonaChangeStatus = 0x2,
		k_EPersonaChangeComeOnline = 0x4,
		k_EPersonaChangeGoneOffline = 0x8,
		k_EPersonaChangeAvatar = 0x40,
	}

	public enum ELobbyType
	{
		k_ELobbyTypePrivate = 0,
		k_ELobbyTypePublic = 2,
	}

	public enum EChatRoomEnterResponse
	{
		k_EChatRoomEnterResponseSuccess = 1,
		k_EChatRoomEnterResponseDoesntExist = 2,
	}

	[System.Flags]
	public enum EChatMemberStateChange
	{
		k_EChatMemberStateChangeLeft = 0x2,
		k_EChatMemberStateChangeDisconnected = 0x4,
		k_EChatMemberStateChangeKicked = 0x8,
		k_EChatMemberStateChangeBanned = 0x10,
	}

	public enum EP2PSend
	{
		k_EP2PSendUnreliable = 0,
		k_EP2PSendReliable = 2,
	}

	public enum EP2PSessionError
	{
		k_EP2PSessionErrorNone = 0,
	}
}
