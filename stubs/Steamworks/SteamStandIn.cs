// Stand-in for Steam itself (the client and its servers): users, lobbies, queued callbacks and P2P packets, shared by the peers on this machine through a folder.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Steamworks
{
	// Folder layout under Root: users/<id>.name, lobbies/<lobby>.lobby, events/<id>/*.evt (queued callbacks), inbox/<id>/*.pkt (P2P packets).
	// Several peers can live in one process: Use(id, name) makes one current; every call acts for the current user.
	public static class SteamStandIn
	{
		public const ulong DefaultSteamId = 76561190000000001UL;
		const ulong LobbyIdBase = 109775240000000000UL;
		const uint Success = (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess;

		internal interface ICallback { void Fire(object e); }

		internal sealed class User
		{
			public ulong id;
			public string name;
			public readonly List<ICallback> callbacks = new List<ICallback>();
			public readonly List<ulong> lobbyList = new List<ulong>();
			public readonly List<string[]> filters = new List<string[]>();
			public readonly HashSet<ulong> sessions = new HashSet<ulong>();
			public readonly Dictionary<ulong, long> requested = new Dictionary<ulong, long>();
			public readonly List<Packet> pending = new List<Packet>();
			public long received;
		}

		internal sealed class Packet { public ulong sender; public int channel; public byte[] data; public long n; }

		internal sealed class Lobby
		{
			public ulong id, owner;
			public int limit, type;
			public readonly List<ulong> members = new List<ulong>();
			public readonly Dictionary<ulong, int> pids = new Dictionary<ulong, int>();
			public readonly Dictionary<string, string> data = new Dictionary<string, string>();
			public readonly Dictionary<ulong, Dictionary<string, string>> memberData = new Dictionary<ulong, Dictionary<string, string>>();
		}

		static readonly object gate = new object();
		static readonly int pid = Environment.ProcessId;
		static readonly Dictionary<ulong, User> users = new Dictionary<ulong, User>();
		static readonly Dictionary<int, KeyValuePair<bool, long>> alive = new Dictionary<int, KeyValuePair<bool, long>>();
		static string root;
		static ulong? useId;
		static string useName;
		static User current;
		static long lastTicks, calls, lastPrune;
		static ulong lobbyCounter;

		// The shared folder: env TLD_STEAM_DIR, else <temp>/tld-steam. Set it before the first Steam call.
		public static string Root
		{
			get
			{
				lock (gate)
				{
					if (root == null)
					{
						string e = Environment.GetEnvironmentVariable("TLD_STEAM_DIR");
						root = string.IsNullOrEmpty(e) ? Path.Combine(Path.GetTempPath(), "tld-steam") : e;
					}
					return root;
				}
			}
			set { lock (gate) root = value; }
		}

		// Makes (and on first use, signs in) the given Steam user the current one; calls and RunCallbacks act for it.
		public static void Use(ulong steamId, string name)
		{
			lock (gate) { useId = steamId; useName = name; current = Activate(steamId, name); }
		}

		public static ulong CurrentId { get { return Me.id; } }
		public static string CurrentName { get { return Me.name; } }

		// Signs out every user of this process (leaving their lobbies), forgets callbacks and goes back to the env identity.
		public static void Reset()
		{
			lock (gate) { Shutdown(); useId = null; useName = null; }
		}

		internal static User Me
		{
			get { lock (gate) { if (current == null) current = Activate(useId ?? EnvId(), useName ?? EnvName()); return current; } }
		}

		static ulong EnvId()
		{
			ulong v;
			return ulong.TryParse(Environment.GetEnvironmentVariable("TLD_STEAM_ID"), out v) && v != 0 ? v : DefaultSteamId;
		}

		static string EnvName()
		{
			string n = Environment.GetEnvironmentVariable("TLD_STEAM_NAME");
			if (string.IsNullOrEmpty(n)) { try { n = Environment.UserName; } catch (Exception) { } }
			return string.IsNullOrEmpty(n) ? "Player" : n;
		}

		static User Activate(ulong id, string name)
		{
			User u;
			bool fresh = !users.TryGetValue(id, out u);
			if (fresh)
			{
				u = new User { id = id, name = "Player" };
				users[id] = u;
				TryDeleteDir(Dir("events", id));
				TryDeleteDir(Dir("inbox", id));
				LeaveAll(id, (uint)EChatMemberStateChange.k_EChatMemberStateChangeDisconnected);
			}
			if (fresh || (!string.IsNullOrEmpty(name) && name != u.name))
			{
				if (!string.IsNullOrEmpty(name)) u.name = name;
				try { WriteAtomic(Path.Combine(Root, "users", id + ".name"), Encoding.UTF8.GetBytes(u.name)); } catch (IOException) { }
			}
			return u;
		}

		internal static bool Init() { return Me != null; }

		internal static void Shutdown()
		{
			lock (gate)
			{
				foreach (User u in users.Values.ToList())
				{
					LeaveAll(u.id, (uint)EChatMemberStateChange.k_EChatMemberStateChangeDisconnected);
					TryDeleteDir(Dir("events", u.id));
					TryDeleteDir(Dir("inbox", u.id));
				}
				users.Clear();
				current = null;
			}
		}

		internal static SteamAPICall_t Call() { lock (gate) return new SteamAPICall_t((ulong)++calls); }

		internal static User Register(ICallback c) { User u = Me; u.callbacks.Add(c); return u; }
		internal static void Unregister(User u, ICallback c) { if (u != null) u.callbacks.Remove(c); }

		internal static string Name(ulong id)
		{
			lock (gate) { User u; if (users.TryGetValue(id, out u)) return u.name; }
			// Steam takes persona names from its servers; here a user not signed in within this
			// process is named by its users/<id>.name file, and "[unknown]" when that file cannot
			// be read.
			try { return File.ReadAllText(Path.Combine(Root, "users", id + ".name")); }
			catch (IOException) { return "[unknown]"; }
		}

		internal static string Get(Dictionary<string, string> d, string key)
		{
			string v;
			return key != null && d.TryGetValue(key, out v) ? v : "";
		}

		// ---- callbacks ----

		internal static void RunCallbacks()
		{
			User u = Me;
			string[] files;
			try { files = Directory.GetFiles(Dir("events", u.id), "*.evt"); } catch (IOException) { files = new string[0]; }
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files)
			{
				string line;
				try { line = File.ReadAllText(f); File.Delete(f); } catch (IOException) { continue; }
				string[] p = line.Split(' ');
				switch (p[0])
				{
					case "C": Fire(u, new LobbyCreated_t { m_eResult = (EResult)int.Parse(p[1]), m_ulSteamIDLobby = ulong.Parse(p[2]) }); break;
					case "E": Fire(u, new LobbyEnter_t { m_ulSteamIDLobby = ulong.Parse(p[1]), m_EChatRoomEnterResponse = uint.Parse(p[2]) }); break;
					case "D": Fire(u, new LobbyDataUpdate_t { m_ulSteamIDLobby = ulong.Parse(p[1]), m_ulSteamIDMember = ulong.Parse(p[2]), m_bSuccess = 1 }); break;
					case "U":
						Fire(u, new LobbyChatUpdate_t { m_ulSteamIDLobby = ulong.Parse(p[1]), m_ulSteamIDUserChanged = ulong.Parse(p[2]), m_ulSteamIDMakingChange = ulong.Parse(p[3]), m_rgfChatMemberStateChange = uint.Parse(p[4]) });
						break;
					case "M":
						u.lobbyList.Clear();
						for (int i = 1; i < p.Length; i++) u.lobbyList.Add(ulong.Parse(p[i]));
						Fire(u, new LobbyMatchList_t { m_nLobbiesMatching = (uint)u.lobbyList.Count });
						break;
				}
			}
			Prune();
			Refresh(u);
			var newest = new Dictionary<ulong, long>();
			foreach (Packet p in u.pending) if (!u.sessions.Contains(p.sender)) newest[p.sender] = p.n;
			foreach (var kv in newest)
			{
				long last;
				if (u.requested.TryGetValue(kv.Key, out last) && last >= kv.Value) continue;
				u.requested[kv.Key] = kv.Value;
				Fire(u, new P2PSessionRequest_t { m_steamIDRemote = new CSteamID(kv.Key) });
			}
		}

		static void Fire(User u, object e)
		{
			foreach (ICallback c in u.callbacks.ToArray())
			{
				try { c.Fire(e); } catch (Exception ex) { UnityEngine.Debug.LogException(ex); }
			}
		}

		static void Post(ulong to, string line)
		{
			// Steam queues callbacks inside its client; here each event is a one-line text file in
			// the recipient's events folder, which RunCallbacks reads and deletes in stamp order.
			// Only peers that share Root receive it, and a failed write loses the event silently.
			try { WriteAtomic(Path.Combine(Dir("events", to), Stamp() + ".evt"), Encoding.UTF8.GetBytes(line)); } catch (IOException) { }
		}

		// ---- lobbies ----

		internal static void CreateLobby(int type, int max)
		{
			User u = Me;
			ulong id = Locked(() =>
			{
				ulong n;
				// Steam's servers hand out lobby IDs; here one is built locally from the base, the
				// process ID shifted left 20 bits and a per-process counter (process 1234, first
				// lobby: base + 1234 × 1048576 + 1), skipping any ID that already has a lobby
				// file.
				do n = LobbyIdBase + ((ulong)pid << 20) + (++lobbyCounter); while (File.Exists(LobbyPath(n)));
				Lobby l = new Lobby { id = n, owner = u.id, limit = max, type = type };
				l.members.Add(u.id);
				l.pids[u.id] = pid;
				Save(l);
				return n;
			});
			Post(u.id, "C " + (int)EResult.k_EResultOK + " " + id);
			Post(u.id, "E " + id + " " + Success);
		}

		internal static void JoinLobby(ulong id)
		{
			User u = Me;
			List<ulong> others = null;
			uint r = Locked(() =>
			{
				Lobby l = Load(id);
				if (l == null) return (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseDoesntExist;
				if (l.members.Contains(u.id)) return Success;
				if (l.limit > 0 && l.members.Count >= l.limit) return (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseFull;
				others = new List<ulong>(l.members);
				l.members.Add(u.id);
				l.pids[u.id] = pid;
				Save(l);
				return Success;
			});
			Post(u.id, "E " + id + " " + r);
			if (others == null) return;
			foreach (ulong o in others)
			{
				Post(o, "U " + id + " " + u.id + " " + u.id + " " + (uint)EChatMemberStateChange.k_EChatMemberStateChangeEntered);
				Post(o, "D " + id + " " + u.id);
			}
		}

		internal static void Leave(ulong id, ulong who, uint state, bool dead = false)
		{
			List<ulong> others = Locked(() =>
			{
				Lobby l = Load(id, dead);
				if (l == null || !l.members.Remove(who)) return null;
				l.pids.Remove(who);
				l.memberData.Remove(who);
				List<ulong> live = l.members.Where(m => Alive(l.pids[m])).ToList();
				if (l.owner == who && live.Count > 0) l.owner = live[0];
				if (live.Count == 0) l.members.Clear();
				Save(l);
				return live;
			});
			if (others != null) foreach (ulong o in others) Post(o, "U " + id + " " + who + " " + who + " " + state);
		}

		// At most once a second: members whose process has ended leave their lobbies, and the others hear it (Disconnected).
		static void Prune()
		{
			long now = Environment.TickCount64;
			lock (gate) { if (now - lastPrune < 1000 && lastPrune != 0) return; lastPrune = now; }
			foreach (ulong id in LobbyIds())
			{
				Lobby raw = Load(id, true);
				if (raw == null || raw.members.All(m => Alive(raw.pids[m]))) continue;
				foreach (ulong m in raw.members) if (!Alive(raw.pids[m])) Leave(id, m, (uint)EChatMemberStateChange.k_EChatMemberStateChangeDisconnected, true);
			}
		}

		static void LeaveAll(ulong who, uint state)
		{
			foreach (ulong id in LobbyIds())
			{
				Lobby l = Load(id);
				if (l != null && l.members.Contains(who)) Leave(id, who, state);
			}
		}

		internal static void RequestLobbyList()
		{
			User u = Me;
			List<string[]> filters = new List<string[]>(u.filters);
			u.filters.Clear();
			List<ulong> found = Locked(() =>
			{
				var list = new List<ulong>();
				foreach (ulong id in LobbyIds())
				{
					Lobby l = Load(id);
					if (l == null) { try { File.Delete(LobbyPath(id)); } catch (IOException) { } continue; }
					// Steam applies typed filters and by default limits results by region and
					// count; here a filter matches only when the lobby's string value for f[0]
					// equals f[1] exactly, and every matching public lobby is returned, sorted by
					// ID.
					if (l.type == (int)ELobbyType.k_ELobbyTypePublic && filters.All(f => Get(l.data, f[0]) == f[1])) list.Add(id);
				}
				list.Sort();
				return list;
			});
			Post(u.id, "M" + string.Concat(found.Select(i => " " + i)));
		}

		internal static Lobby Peek(ulong id) { return id == 0 ? null : Load(id); }

		internal static bool SetLobbyData(ulong id, string key, string value)
		{
			User u = Me;
			List<ulong> to = null;
			bool ok = Locked(() =>
			{
				Lobby l = Load(id);
				if (l == null || key == null || l.owner != u.id) return false;
				if (Get(l.data, key) == (value ?? "")) return true;
				l.data[key] = value ?? "";
				Save(l);
				to = new List<ulong>(l.members);
				return true;
			});
			if (to != null) foreach (ulong m in to) Post(m, "D " + id + " " + id);
			return ok;
		}

		internal static void SetLobbyMemberData(ulong id, string key, string value)
		{
			User u = Me;
			List<ulong> to = Locked(() =>
			{
				Lobby l = Load(id);
				if (l == null || key == null || !l.members.Contains(u.id)) return null;
				Dictionary<string, string> d;
				if (!l.memberData.TryGetValue(u.id, out d)) l.memberData[u.id] = d = new Dictionary<string, string>();
				if (Get(d, key) == (value ?? "")) return null;
				d[key] = value ?? "";
				Save(l);
				return new List<ulong>(l.members);
			});
			if (to != null) foreach (ulong m in to) Post(m, "D " + id + " " + u.id);
		}

		internal static bool SetLobbyMemberLimit(ulong id, int max)
		{
			User u = Me;
			List<ulong> to = Locked(() =>
			{
				Lobby l = Load(id);
				if (l == null || l.owner != u.id) return null;
				l.limit = max;
				Save(l);
				return new List<ulong>(l.members);
			});
			if (to != null) foreach (ulong m in to) Post(m, "D " + id + " " + id);
			return to != null;
		}

		static string LobbyPath(ulong id) { return Path.Combine(Root, "lobbies", id + ".lobby"); }

		static List<ulong> LobbyIds()
		{
			var ids = new List<ulong>();
			string[] files;
			try { files = Directory.GetFiles(Path.Combine(Root, "lobbies"), "*.lobby"); } catch (IOException) { return ids; }
			foreach (string f in files) { ulong id; if (ulong.TryParse(Path.GetFileNameWithoutExtension(f), out id)) ids.Add(id); }
			return ids;
		}

		// Members whose process has ended are dropped; a lobby with no live member does not exist.
		static Lobby Load(ulong id, bool raw = false)
		{
			string path = LobbyPath(id);
			string[] lines = null;
			for (int i = 0; lines == null; i++)
			{
				try { lines = File.ReadAllLines(path); }
				catch (FileNotFoundException) { return null; }
				catch (DirectoryNotFoundException) { return null; }
				catch (IOException) { if (i > 20) return null; Thread.Sleep(1); }
			}
			Lobby l = new Lobby { id = id };
			foreach (string line in lines)
			{
				string[] p = line.Split(' ');
				switch (p[0])
				{
					case "lobby": l.owner = ulong.Parse(p[1]); l.limit = int.Parse(p[2]); l.type = int.Parse(p[3]); break;
					case "member":
						ulong m = ulong.Parse(p[1]);
						int mp = int.Parse(p[2]);
						if ((raw || Alive(mp)) && !l.pids.ContainsKey(m)) { l.members.Add(m); l.pids[m] = mp; }
						break;
					case "data": l.data[Un(p[1])] = Un(p[2]); break;
					case "mdata":
						ulong who = ulong.Parse(p[1]);
						if (!l.pids.ContainsKey(who)) break;
						Dictionary<string, string> d;
						if (!l.memberData.TryGetValue(who, out d)) l.memberData[who] = d = new Dictionary<string, string>();
						d[Un(p[2])] = Un(p[3]);
						break;
				}
			}
			if (l.members.Count == 0) return null;
			if (!raw && !l.members.Contains(l.owner)) l.owner = l.members[0];
			return l;
		}

		static void Save(Lobby l)
		{
			if (l.members.Count == 0) { try { File.Delete(LobbyPath(l.id)); } catch (IOException) { } return; }
			var sb = new StringBuilder();
			sb.Append("lobby ").Append(l.owner).Append(' ').Append(l.limit).Append(' ').Append(l.type).Append('\n');
			foreach (ulong m in l.members) sb.Append("member ").Append(m).Append(' ').Append(l.pids[m]).Append('\n');
			foreach (var kv in l.data) sb.Append("data ").Append(Esc(kv.Key)).Append(' ').Append(Esc(kv.Value)).Append('\n');
			foreach (var md in l.memberData)
				foreach (var kv in md.Value) sb.Append("mdata ").Append(md.Key).Append(' ').Append(Esc(kv.Key)).Append(' ').Append(Esc(kv.Value)).Append('\n');
			WriteAtomic(LobbyPath(l.id), Encoding.UTF8.GetBytes(sb.ToString()));
		}

		static string Esc(string s) { return Uri.EscapeDataString(s ?? ""); }
		static string Un(string s) { return Uri.UnescapeDataString(s); }

		static bool Alive(int p)
		{
			if (p == pid) return true;
			lock (gate)
			{
				long now = Environment.TickCount64;
				KeyValuePair<bool, long> a;
				if (alive.TryGetValue(p, out a) && now - a.Value < 1000) return a.Key;
				bool r;
				// Steam's servers notice a client that is gone; here a member counts as gone once
				// Process.GetProcessById no longer finds its process ID, so this only works for
				// peers on this machine. The answer is cached for a second per process ID.
				try { using (Process.GetProcessById(p)) r = true; } catch (Exception) { r = false; }
				alive[p] = new KeyValuePair<bool, long>(r, now);
				return r;
			}
		}

		// ---- P2P packets: inbox/<recipient>/<stamp>_<sender>_<channel>.pkt ----

		internal static bool Send(ulong to, byte[] data, uint size, EP2PSend type, int channel)
		{
			if (to == 0 || data == null || size > data.Length) return false;
			if (size > (type == EP2PSend.k_EP2PSendUnreliable ? 1200u : 1048576u)) return false;
			User u = Me;
			u.sessions.Add(to);
			byte[] b = new byte[size];
			Buffer.BlockCopy(data, 0, b, 0, (int)size);
			// Steam carries P2P packets over its network and may lose or reorder unreliable ones;
			// here every packet, reliable or not, becomes a file named stamp_sender_channel in the
			// recipient's inbox and is read in stamp order. A failed write drops it, and Send
			// still returns true.
			try { WriteAtomic(Path.Combine(Dir("inbox", to), Stamp() + "_" + u.id + "_" + channel + ".pkt"), b); } catch (IOException) { }
			return true;
		}

		internal static bool Available(out uint size, int channel)
		{
			Packet p = Next(Me, channel);
			size = p == null ? 0 : (uint)p.data.Length;
			return p != null;
		}

		internal static bool Read(byte[] dest, uint cub, out uint size, out ulong from, int channel)
		{
			User u = Me;
			Packet p = Next(u, channel);
			size = 0;
			from = 0;
			if (p == null) return false;
			u.pending.Remove(p);
			size = (uint)Math.Min(p.data.Length, Math.Min(cub, dest.Length));
			Buffer.BlockCopy(p.data, 0, dest, 0, (int)size);
			from = p.sender;
			return true;
		}

		// Packets from a user are readable once a session with them exists (accepted, or we sent to them).
		static Packet Next(User u, int channel)
		{
			for (int pass = 0; pass < 2; pass++)
			{
				foreach (Packet p in u.pending) if (p.channel == channel && u.sessions.Contains(p.sender)) return p;
				if (pass == 0) Refresh(u);
			}
			return null;
		}

		static void Refresh(User u)
		{
			string[] files;
			try { files = Directory.GetFiles(Dir("inbox", u.id), "*.pkt"); } catch (IOException) { return; }
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files)
			{
				byte[] b;
				try { b = File.ReadAllBytes(f); File.Delete(f); } catch (IOException) { continue; }
				string[] p = Path.GetFileNameWithoutExtension(f).Split('_');
				u.pending.Add(new Packet { sender = ulong.Parse(p[1]), channel = int.Parse(p[2]), data = b, n = ++u.received });
			}
		}

		// ---- files ----

		static string Dir(string kind, ulong id) { return Path.Combine(Root, kind, id.ToString()); }

		static string Stamp()
		{
			lock (gate)
			{
				long t = Math.Max(DateTime.UtcNow.Ticks, lastTicks + 1);
				lastTicks = t;
				return t.ToString("D19") + "-" + pid.ToString("D8");
			}
		}

		static void WriteAtomic(string path, byte[] bytes)
		{
			string dir = Path.GetDirectoryName(path);
			Directory.CreateDirectory(dir);
			string tmp = Path.Combine(dir, "~" + Path.GetFileName(path) + "." + pid + ".tmp");
			File.WriteAllBytes(tmp, bytes);
			for (int i = 0; ; i++)
			{
				try { File.Move(tmp, path, true); return; }
				catch (IOException) when (i < 50 && File.Exists(tmp)) { Thread.Sleep(1); }
			}
		}

		static void TryDeleteDir(string dir)
		{
			try { if (Directory.Exists(dir)) Directory.Delete(dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
		}

		// One lock file serialises lobby changes between processes (and the gate between threads of this one).
		static T Locked<T>(Func<T> f)
		{
			lock (gate)
			{
				Directory.CreateDirectory(Root);
				string path = Path.Combine(Root, "lock");
				FileStream fs = null;
				for (int i = 0; fs == null; i++)
				{
					try { fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None); }
					catch (IOException) { if (i > 10000) throw; Thread.Sleep(1); }
				}
				using (fs) return f();
			}
		}
	}
}
