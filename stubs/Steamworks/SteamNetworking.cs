// Stands in for Steam's P2P packets: a packet sent to the local user is queued and read back on its channel; no other peer can be reached (send fails).
// Sessions are only remembered for GetP2PSessionState; no session request or connect-fail callback is raised and nothing leaves this process.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamNetworking
	{
		private static readonly Dictionary<int, Queue<byte[]>> channels = new Dictionary<int, Queue<byte[]>>();
		private static readonly HashSet<ulong> sessions = new HashSet<ulong>();

		/// <summary>Both send types arrive, in order: the loop back loses nothing.</summary>
		public static bool SendP2PPacket(CSteamID steamIDRemote, byte[] pubData, uint cubData, EP2PSend eP2PSendType = EP2PSend.k_EP2PSendUnreliable, int nChannel = 0)
		{
			if (steamIDRemote != SteamAPI.LocalUser)
				return false;
			if (cubData > 0 && (pubData == null || cubData > pubData.Length))
				return false;

			byte[] packet = new byte[cubData];
			if (cubData > 0)
				Array.Copy(pubData, packet, cubData);
			if (!channels.TryGetValue(nChannel, out Queue<byte[]> queue))
				channels[nChannel] = queue = new Queue<byte[]>();
			queue.Enqueue(packet);
			sessions.Add(steamIDRemote.m_SteamID);
			return true;
		}

		public static bool IsP2PPacketAvailable(out uint pcubMsgSize, int nChannel = 0)
		{
			if (channels.TryGetValue(nChannel, out Queue<byte[]> queue) && queue.Count > 0)
			{
				pcubMsgSize = (uint)queue.Peek().Length;
				return true;
			}
			pcubMsgSize = 0;
			return false;
		}

		/// <summary>Copies at most cubDest bytes; pcubMsgSize is the packet's own size. Every packet comes from the local user.</summary>
		public static bool ReadP2PPacket(byte[] pubDest, uint cubDest, out uint pcubMsgSize, out CSteamID psteamIDRemote, int nChannel = 0)
		{
			if (!channels.TryGetValue(nChannel, out Queue<byte[]> queue) || queue.Count == 0)
			{
				pcubMsgSize = 0;
				psteamIDRemote = new CSteamID(0);
				return false;
			}

			byte[] packet = queue.Dequeue();
			int count = (int)Math.Min(Math.Min((uint)packet.Length, cubDest), (uint)(pubDest?.Length ?? 0));
			if (count > 0)
				Array.Copy(packet, pubDest, count);
			pcubMsgSize = (uint)packet.Length;
			psteamIDRemote = SteamAPI.LocalUser;
			return true;
		}

		public static bool AcceptP2PSessionWithUser(CSteamID steamIDRemote)
		{
			sessions.Add(steamIDRemote.m_SteamID);
			return true;
		}

		public static bool CloseP2PSessionWithUser(CSteamID steamIDRemote)
		{
			return sessions.Remove(steamIDRemote.m_SteamID);
		}

		/// <summary>True while a session with the user is open (after a send to or an accept of that user).</summary>
		public static bool GetP2PSessionState(CSteamID steamIDRemote, out P2PSessionState_t pConnectionState)
		{
			pConnectionState = new P2PSessionState_t();
			return sessions.Contains(steamIDRemote.m_SteamID);
		}
	}
}
