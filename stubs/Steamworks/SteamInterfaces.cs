// Stand-in for Steamworks.NET's interface classes (SteamAPI, SteamUser, SteamFriends, SteamMatchmaking, SteamNetworking): each call goes to SteamStandIn.
namespace Steamworks
{
	public static class SteamAPI
	{
		public static bool Init() { return SteamStandIn.Init(); }
		public static void RunCallbacks() { SteamStandIn.RunCallbacks(); }
		public static void Shutdown() { SteamStandIn.Shutdown(); }
	}

	public static class SteamUser
	{
		public static CSteamID GetSteamID() { return new CSteamID(SteamStandIn.Me.id); }
	}

	public static class SteamFriends
	{
		public static string GetPersonaName() { return SteamStandIn.Me.name; }
		public static string GetFriendPersonaName(CSteamID steamIDFriend) { return SteamStandIn.Name(steamIDFriend.m_SteamID); }
	}

	public static class SteamMatchmaking
	{
		public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers) { SteamStandIn.CreateLobby((int)eLobbyType, cMaxMembers); return SteamStandIn.Call(); }
		public static SteamAPICall_t JoinLobby(CSteamID steamIDLobby) { SteamStandIn.JoinLobby(steamIDLobby.m_SteamID); return SteamStandIn.Call(); }
		public static void LeaveLobby(CSteamID steamIDLobby) { SteamStandIn.Leave(steamIDLobby.m_SteamID, SteamStandIn.Me.id, (uint)EChatMemberStateChange.k_EChatMemberStateChangeLeft); }
		public static SteamAPICall_t RequestLobbyList() { SteamStandIn.RequestLobbyList(); return SteamStandIn.Call(); }
		/// <summary>
		/// The comparison type is dropped here and only the key and value pair is kept, whereas
		/// Steam honours the requested comparison.
		/// </summary>
		public static void AddRequestLobbyListStringFilter(string pchKeyToMatch, string pchValueToMatch, ELobbyComparison eComparisonType) { SteamStandIn.Me.filters.Add(new[] { pchKeyToMatch, pchValueToMatch }); }
		/// <summary>
		/// Ignored in this stub, so no distance limit is recorded, whereas Steam narrows lobby
		/// lists by distance.
		/// </summary>
		public static void AddRequestLobbyListDistanceFilter(ELobbyDistanceFilter eLobbyDistanceFilter) { }
		public static CSteamID GetLobbyByIndex(int iLobby) { var list = SteamStandIn.Me.lobbyList; return iLobby >= 0 && iLobby < list.Count ? new CSteamID(list[iLobby]) : CSteamID.Nil; }
		public static string GetLobbyData(CSteamID steamIDLobby, string pchKey) { var l = SteamStandIn.Peek(steamIDLobby.m_SteamID); return l == null ? "" : SteamStandIn.Get(l.data, pchKey); }
		public static bool SetLobbyData(CSteamID steamIDLobby, string pchKey, string pchValue) { return SteamStandIn.SetLobbyData(steamIDLobby.m_SteamID, pchKey, pchValue); }
		public static string GetLobbyMemberData(CSteamID steamIDLobby, CSteamID steamIDUser, string pchKey)
		{
			var l = SteamStandIn.Peek(steamIDLobby.m_SteamID);
			return l != null && l.memberData.ContainsKey(steamIDUser.m_SteamID) ? SteamStandIn.Get(l.memberData[steamIDUser.m_SteamID], pchKey) : "";
		}
		public static void SetLobbyMemberData(CSteamID steamIDLobby, string pchKey, string pchValue) { SteamStandIn.SetLobbyMemberData(steamIDLobby.m_SteamID, pchKey, pchValue); }
		public static int GetNumLobbyMembers(CSteamID steamIDLobby) { var l = SteamStandIn.Peek(steamIDLobby.m_SteamID); return l == null ? 0 : l.members.Count; }
		public static CSteamID GetLobbyMemberByIndex(CSteamID steamIDLobby, int iMember)
		{
			var l = SteamStandIn.Peek(steamIDLobby.m_SteamID);
			return l != null && iMember >= 0 && iMember < l.members.Count ? new CSteamID(l.members[iMember]) : CSteamID.Nil;
		}
		public static CSteamID GetLobbyOwner(CSteamID steamIDLobby) { var l = SteamStandIn.Peek(steamIDLobby.m_SteamID); return l == null ? CSteamID.Nil : new CSteamID(l.owner); }
		public static int GetLobbyMemberLimit(CSteamID steamIDLobby) { var l = SteamStandIn.Peek(steamIDLobby.m_SteamID); return l == null ? 0 : l.limit; }
		public static bool SetLobbyMemberLimit(CSteamID steamIDLobby, int cMaxMembers) { return SteamStandIn.SetLobbyMemberLimit(steamIDLobby.m_SteamID, cMaxMembers); }
	}

	public static class SteamNetworking
	{
		public static bool SendP2PPacket(CSteamID steamIDRemote, byte[] pubData, uint cubData, EP2PSend eP2PSendType, int nChannel = 0)
		{
			return SteamStandIn.Send(steamIDRemote.m_SteamID, pubData, cubData, eP2PSendType, nChannel);
		}
		public static bool IsP2PPacketAvailable(out uint pcubMsgSize, int nChannel = 0) { return SteamStandIn.Available(out pcubMsgSize, nChannel); }
		public static bool ReadP2PPacket(byte[] pubDest, uint cubDest, out uint pcubMsgSize, out CSteamID psteamIDRemote, int nChannel = 0)
		{
			ulong from;
			bool ok = SteamStandIn.Read(pubDest, cubDest, out pcubMsgSize, out from, nChannel);
			psteamIDRemote = new CSteamID(from);
			return ok;
		}
		public static bool AcceptP2PSessionWithUser(CSteamID steamIDRemote) { SteamStandIn.Me.sessions.Add(steamIDRemote.m_SteamID); return true; }
	}
}
