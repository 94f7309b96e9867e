// Stand-in for Photon (ExitGames Photon Lite client and PUN, the game server and cloud of the Unity
// project). Not rebuilt: one local room on this machine. A LitePeer's operations are answered with the
// events the client waits for; PUN RPCs to All are delivered by name to the same view on every client.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key] { get { object v; return TryGetValue(key, out v) ? v : null; } set { base[key] = value; } }
	}
	public enum ConnectionProtocol : byte { Udp, Tcp }
	public enum DebugLevel : byte { OFF, ERROR, WARNING, INFO, ALL }
	public enum PeerStateValue : byte { Disconnected, Connecting, InitializingApplication, Connected, Disconnecting }
	public enum StatusCode { Connect = 1024, Disconnect = 1025, Exception = 1026, EncryptionEstablished = 1048, EncryptionFailedToEstablish = 1049,
		QueueOutgoingReliableWarning, QueueOutgoingUnreliableWarning, QueueOutgoingAcksWarning, QueueIncomingReliableWarning, QueueIncomingUnreliableWarning, QueueSentWarning }

	public class OperationResponse
	{
		public byte OperationCode;
		public short ReturnCode;
		public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
		public object this[byte key] { get { object v; return Parameters.TryGetValue(key, out v) ? v : null; } }
	}
	public class EventData
	{
		public byte Code;
		public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
		public object this[byte key] { get { object v; return Parameters.TryGetValue(key, out v) ? v : null; } }
	}

	public interface IPhotonPeerListener
	{
		void DebugReturn(DebugLevel level, string message);
		void OnOperationResponse(OperationResponse operationResponse);
		void OnStatusChanged(StatusCode statusCode);
		void OnEvent(EventData eventData);
	}

	namespace Lite
	{
		public static class LiteOpCode { public const byte Join = 255, Leave = 254, RaiseEvent = 253; }
		public static class LiteEventCode { public const byte Join = 255, Leave = 254; }
		public static class LiteOpKey { public const byte GameId = 255, ActorNr = 254, ActorList = 252, Data = 245, Code = 244; }

		/// <summary>A peer of the local Photon Lite room server: Connect, OpJoin, OpLeave and OpRaiseEvent are answered by the other peers of the room, through DispatchIncomingCommands.</summary>
		public class LitePeer
		{
			static readonly Dictionary<string, List<LitePeer>> s_Rooms = new Dictionary<string, List<LitePeer>>();
			static int s_NextActor;
			readonly IPhotonPeerListener m_Listener;
			readonly Queue<Action> m_Incoming = new Queue<Action>();
			string m_Room;
			public int ActorNr { get; private set; }
			public DebugLevel DebugOut;
			public bool IsEncryptionAvailable;
			public PeerStateValue PeerState = PeerStateValue.Disconnected;
			public int RoundTripTime;

			public LitePeer(IPhotonPeerListener listener, ConnectionProtocol protocol) { m_Listener = listener; }

			public bool Connect(string serverAddress, string applicationName)
			{
				// Real Photon starts in Connecting and reports Connect only once the server
				// answers; this stub is Connected at once and ignores the address and application
				// name.
				PeerState = PeerStateValue.Connected;
				m_Incoming.Enqueue(() => m_Listener.OnStatusChanged(StatusCode.Connect));
				return true;
			}
			public void Disconnect()
			{
				if (m_Room != null) OpLeave();
				PeerState = PeerStateValue.Disconnected;
				m_Incoming.Enqueue(() => m_Listener.OnStatusChanged(StatusCode.Disconnect));
			}
			public void EstablishEncryption()
			{
				IsEncryptionAvailable = true;
				m_Incoming.Enqueue(() => m_Listener.OnStatusChanged(StatusCode.EncryptionEstablished));
			}
			public bool OpJoin(string gameName)
			{
				List<LitePeer> room;
				if (!s_Rooms.TryGetValue(gameName, out room)) s_Rooms[gameName] = room = new List<LitePeer>();
				m_Room = gameName;
				// Real Photon numbers actors within each room, starting from 1; here one static
				// counter runs across all rooms and all joins, so a rejoin gets a new, higher
				// number.
				ActorNr = ++s_NextActor;
				room.Add(this);
				OperationResponse resp = new OperationResponse { OperationCode = LiteOpCode.Join };
				resp.Parameters[LiteOpKey.ActorNr] = ActorNr;
				m_Incoming.Enqueue(() => m_Listener.OnOperationResponse(resp));
				int[] actors = room.Select(p => p.ActorNr).ToArray();
				// As with the server, the joiner itself also gets the Join event, with the full
				// actor list.
				foreach (LitePeer p in room) p.Post(LiteEventCode.Join, ActorNr, null, actors);
				return true;
			}
			public bool OpLeave()
			{
				if (m_Room == null) return false;
				List<LitePeer> room = s_Rooms[m_Room];
				room.Remove(this);
				int[] actors = room.Select(p => p.ActorNr).ToArray();
				foreach (LitePeer p in room) p.Post(LiteEventCode.Leave, ActorNr, null, actors);
				OperationResponse resp = new OperationResponse { OperationCode = LiteOpCode.Leave };
				resp.Parameters[LiteOpKey.ActorNr] = ActorNr;
				m_Incoming.Enqueue(() => m_Listener.OnOperationResponse(resp));
				m_Room = null;
				return true;
			}
			public bool OpRaiseEvent(byte eventCode, Hashtable evData, bool sendReliable, byte channelId)
			{
				if (m_Room == null) return false;
				// The channel and reliability arguments are ignored, and events reach the others'
				// queues at once rather than through the network.
				foreach (LitePeer p in s_Rooms[m_Room]) if (p != this) p.Post(eventCode, ActorNr, evData, null);
				return true;
			}
			void Post(byte code, int actorNr, Hashtable data, int[] actors)
			{
				EventData ev = new EventData { Code = code };
				ev.Parameters[LiteOpKey.ActorNr] = actorNr;
				if (data != null) ev.Parameters[LiteOpKey.Data] = data;
				if (actors != null) ev.Parameters[LiteOpKey.ActorList] = actors;
				m_Incoming.Enqueue(() => m_Listener.OnEvent(ev));
			}
			public bool DispatchIncomingCommands()
			{
				if (m_Incoming.Count == 0) return false;
				m_Incoming.Dequeue()();
				return m_Incoming.Count > 0;
			}
			/// <summary>
			/// Real Photon sends queued operations only when this runs; here every operation has
			/// already reached the other peers when it is called.
			/// </summary>
			public void SendOutgoingCommands() { }
			public void Service() { while (DispatchIncomingCommands()) { } }
		}
	}
}

public static class ParameterCode { public const byte ActorList = 252, ActorNr = 254, Data = 245; }

public enum PhotonTargets { All, Others, MasterClient }

public class PhotonPlayer
{
	public readonly int ID;
	public string name = "";
	public bool isLocal;
	public PhotonPlayer(bool isLocal, int id, string name) { this.isLocal = isLocal; ID = id; this.name = name; }
	public override string ToString() { return "#" + ID + " " + name; }
}

public class PhotonMessageInfo
{
	public PhotonPlayer sender;
	public PhotonView photonView;
	public PhotonMessageInfo(PhotonPlayer sender, PhotonView view) { this.sender = sender; photonView = view; }
}

public class RoomInfo
{
	public string name;
	public int playerCount, maxPlayers;
	public bool open = true, visible = true;
}
public class Room : RoomInfo { }

/// <summary>PUN's static client: one local cloud with one local room list; each PhotonView belongs to one client player.</summary>
public static class PhotonNetwork
{
	public static PhotonPlayer player = new PhotonPlayer(true, 1, "");
	public static Room room;
	public static bool connected;
	public static bool isMasterClient { get { return room != null && masterClient == player; } }
	public static PhotonPlayer masterClient;
	public static readonly List<PhotonPlayer> playerList = new List<PhotonPlayer>();
	public static string playerName { get { return player.name; } set { player.name = value; } }
	static int s_NextId = 1;

	/// <summary>A new client player on this machine (a test plays several clients in one process).</summary>
	public static PhotonPlayer CreatePlayer(string name) { return new PhotonPlayer(true, s_NextId++, name); }
	public static void JoinOrCreateRoom(string roomName, PhotonPlayer who)
	{
		if (room == null || room.name != roomName) { room = new Room { name = roomName, maxPlayers = 4 }; playerList.Clear(); masterClient = who; }
		if (!playerList.Contains(who)) playerList.Add(who);
		room.playerCount = playerList.Count;
	}
	public static void LeaveRoom(PhotonPlayer who)
	{
		playerList.Remove(who);
		if (room != null) room.playerCount = playerList.Count;
		if (masterClient == who) masterClient = playerList.FirstOrDefault();
		if (playerList.Count == 0) room = null;
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	public int viewID = 1;
	public PhotonPlayer owner = PhotonNetwork.player;

	/// <summary>Calls the [RPC] method by name on the same view of every client (All) or of the others, with the sender (this view's owner); the receiving client's player is PhotonNetwork.player meanwhile.</summary>
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		// Real PUN sends the RPC over the network and calls only methods marked as RPCs. This stub
		// calls the first method of that name on every component of each view sharing viewID in
		// this process, marked or not, right away and in search order.
		PhotonView[] views = UnityEngine.Object.FindObjectsOfType(typeof(PhotonView)).Cast<PhotonView>().Where(v => v.viewID == viewID).ToArray();
		PhotonPlayer me = PhotonNetwork.player, sender = owner;
		foreach (PhotonView v in views)
		{
			if (target == PhotonTargets.Others && v == this) continue;
			if (target == PhotonTargets.MasterClient && v.owner != PhotonNetwork.masterClient) continue;
			// While each receiving view runs, PhotonNetwork.player is switched to that view's
			// owner, so code checking the local player sees the receiving client; the finally
			// block restores it even if the call throws.
			PhotonNetwork.player = v.owner;
			try
			{
				foreach (UnityEngine.MonoBehaviour b in v.GetComponents<UnityEngine.MonoBehaviour>())
				{
					MethodInfo m = null;
					for (Type t = b.GetType(); t != null && m == null; t = t.BaseType)
						m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == methodName);
					if (m == null) continue;
					List<object> args = new List<object>(parameters);
					ParameterInfo[] ps = m.GetParameters();
					// The sender's info is added only when the method's last parameter is a
					// PhotonMessageInfo and the argument count is one short.
					if (ps.Length == args.Count + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo)) args.Add(new PhotonMessageInfo(sender, this));
					m.Invoke(b, args.ToArray());
				}
			}
			finally { PhotonNetwork.player = me; }
		}
	}
}
