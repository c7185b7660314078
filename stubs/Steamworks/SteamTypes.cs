// Stand-in for Steamworks.NET's types (CSteamID, SteamAPICall_t, the enums, the callback structs and Callback<T>), as src uses them.
using System;

namespace Steamworks
{
	[Serializable]
	public struct CSteamID : IEquatable<CSteamID>
	{
		public static readonly CSteamID Nil = new CSteamID();
		public ulong m_SteamID;
		public CSteamID(ulong ulSteamID) { m_SteamID = ulSteamID; }
		public static explicit operator CSteamID(ulong value) { return new CSteamID(value); }
		public static explicit operator ulong(CSteamID that) { return that.m_SteamID; }
		public static bool operator ==(CSteamID x, CSteamID y) { return x.m_SteamID == y.m_SteamID; }
		public static bool operator !=(CSteamID x, CSteamID y) { return x.m_SteamID != y.m_SteamID; }
		public bool Equals(CSteamID other) { return m_SteamID == other.m_SteamID; }
		public override bool Equals(object other) { return other is CSteamID && ((CSteamID)other).m_SteamID == m_SteamID; }
		public override int GetHashCode() { return m_SteamID.GetHashCode(); }
		public override string ToString() { return m_SteamID.ToString(); }
	}

	public struct SteamAPICall_t
	{
		public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);
		public ulong m_SteamAPICall;
		public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
	}

	/// <summary>
	/// Each enum here holds only the members listed, with their Steamworks numbers, and casting any
	/// other number gives an unnamed value.
	/// </summary>
	public enum EResult { k_EResultOK = 1 }
	public enum ELobbyType { k_ELobbyTypePublic = 2 }
	public enum ELobbyComparison { k_ELobbyComparisonEqual = 0 }
	public enum ELobbyDistanceFilter { k_ELobbyDistanceFilterWorldwide = 3 }
	public enum EP2PSend { k_EP2PSendUnreliable = 0, k_EP2PSendReliable = 2 }
	public enum EP2PSessionError { k_EP2PSessionErrorNone = 0, k_EP2PSessionErrorNoRightsToApp = 2, k_EP2PSessionErrorTimeout = 4, k_EP2PSessionErrorMax = 5 }
	public enum EChatMemberStateChange { k_EChatMemberStateChangeEntered = 1, k_EChatMemberStateChangeLeft = 2, k_EChatMemberStateChangeDisconnected = 4 }
	public enum EChatRoomEnterResponse
	{
		k_EChatRoomEnterResponseSuccess = 1, k_EChatRoomEnterResponseDoesntExist = 2, k_EChatRoomEnterResponseNotAllowed = 3,
		k_EChatRoomEnterResponseFull = 4, k_EChatRoomEnterResponseError = 5, k_EChatRoomEnterResponseBanned = 6,
		k_EChatRoomEnterResponseLimited = 7, k_EChatRoomEnterResponseClanDisabled = 8, k_EChatRoomEnterResponseCommunityBan = 9,
		k_EChatRoomEnterResponseMemberBlockedYou = 10, k_EChatRoomEnterResponseYouBlockedMember = 11,
		k_EChatRoomEnterResponseRatelimitExceeded = 15
	}

	public struct LobbyCreated_t { public EResult m_eResult; public ulong m_ulSteamIDLobby; }
	public struct LobbyEnter_t { public ulong m_ulSteamIDLobby; public uint m_rgfChatPermissions; public bool m_bLocked; public uint m_EChatRoomEnterResponse; }
	public struct LobbyMatchList_t { public uint m_nLobbiesMatching; }
	public struct LobbyDataUpdate_t { public ulong m_ulSteamIDLobby; public ulong m_ulSteamIDMember; public byte m_bSuccess; }
	public struct LobbyChatUpdate_t { public ulong m_ulSteamIDLobby; public ulong m_ulSteamIDUserChanged; public ulong m_ulSteamIDMakingChange; public uint m_rgfChatMemberStateChange; }
	public struct P2PSessionRequest_t { public CSteamID m_steamIDRemote; }
	public struct P2PSessionConnectFail_t { public CSteamID m_steamIDRemote; public byte m_eP2PSessionError; }

	// Registered for the Steam user that is current when it is created; SteamAPI.RunCallbacks dispatches that user's queue.
	public sealed class Callback<T> : SteamStandIn.ICallback, IDisposable where T : struct
	{
		public delegate void DispatchDelegate(T param);
		private readonly DispatchDelegate func;
		private readonly SteamStandIn.User owner;
		public Callback(DispatchDelegate func) { this.func = func; owner = SteamStandIn.Register(this); }
		public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(func); }
		public void Dispose() { SteamStandIn.Unregister(owner, this); }
		void SteamStandIn.ICallback.Fire(object e) { if (e is T && func != null) func((T)e); }
	}
}
