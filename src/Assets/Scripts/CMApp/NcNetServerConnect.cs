/*
 * Tracks a LitePeer's connection state and turns the peer's callbacks into virtual hooks for
 * subclasses. Update must call Service every frame so the peer sends and delivers its callbacks.
 * The state goes from Disconnected to Connecting on ServerConnect, to Connected on the Connect
 * status, to InRoom on a successful Join response, and back to Connected on Leave. A disconnect or
 * any unlisted status sets it to Disconnected.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Lite;

// a session on the Photon Lite game server: connects, joins the room and hands the peer's answers to the game's hooks
public class NcNetServerConnect : MonoBehaviour, IPhotonPeerListener
{
	/// <summary>
	/// IsConnect relies on this order, counting every state from Connected to InRoom, so a state
	/// added between them would count as connected.
	/// </summary>
	public enum ClientState { Disconnected, Connecting, Connected, InRoom, Disconnecting }

	// where the game server is: a setting, this machine by default
	public string m_ServerAddress = "localhost:5055";
	public string m_ApplicationName = "Lite";

	/// <summary>
	/// This class never assigns the peer, so a subclass must create it before ServerConnect.
	/// </summary>
	protected LitePeer m_Peer;
	protected ClientState m_State = ClientState.Disconnected;

	public bool IsConnect() { return ClientState.Connected <= m_State && m_State <= ClientState.InRoom; }
	public bool IsDisconnected() { return m_State == ClientState.Disconnected; }
	public bool IsInRoom() { return m_State == ClientState.InRoom; }

	public virtual void Update()
	{
		if (m_Peer != null) m_Peer.Service();
	}

	internal virtual void ServerConnect(string roomName, string playerName)
	{
		m_State = ClientState.Connecting;
		m_Peer.Connect(m_ServerAddress, m_ApplicationName);
	}

	internal virtual void ServerDisconnect()
	{
		// Calling this while already disconnected, or before a peer exists, does nothing.
		if (m_Peer == null || m_State == ClientState.Disconnected) return;
		m_State = ClientState.Disconnecting;
		m_Peer.Disconnect();
	}

	public void DebugReturn(DebugLevel level, string message)
	{
		Debug.Log(message);
	}

	public void OnStatusChanged(StatusCode statusCode)
	{
		ClientState prevState = m_State;
		switch (statusCode)
		{
			case StatusCode.Connect:
				m_State = ClientState.Connected;
				OnStatusChangedConnect(prevState);
				break;
			case StatusCode.Disconnect:
				m_State = ClientState.Disconnected;
				OnStatusChangedDisconnect(prevState);
				break;
			case StatusCode.EncryptionEstablished:
			// the queues' warnings: the connection lives on
			case StatusCode.QueueOutgoingReliableWarning: case StatusCode.QueueOutgoingUnreliableWarning: case StatusCode.QueueOutgoingAcksWarning:
			case StatusCode.QueueIncomingReliableWarning: case StatusCode.QueueIncomingUnreliableWarning: case StatusCode.QueueSentWarning:
				break;
			default:
				m_State = ClientState.Disconnected;
				// Every status not listed above, errors included, sets the state to Disconnected
				// before the hook runs.
				OnStatusChangedException(statusCode);
				break;
		}
	}

	public void OnOperationResponse(OperationResponse operationResponse)
	{
		// A response without an actor number passes 0 to the hooks.
		int nActorNr = operationResponse[LiteOpKey.ActorNr] == null ? 0 : (int)operationResponse[LiteOpKey.ActorNr];
		// A Join with a non-zero ReturnCode changes no state and calls no hook.
		if (operationResponse.OperationCode == LiteOpCode.Join && operationResponse.ReturnCode == 0)
		{
			m_State = ClientState.InRoom;
			OnOpResponseRoomJoin(operationResponse, nActorNr);
		}
		else if (operationResponse.OperationCode == LiteOpCode.Leave)
		{
			if (m_State == ClientState.InRoom) m_State = ClientState.Connected;
			OnOpResponseRoomLeave(operationResponse, nActorNr);
		}
	}

	public void OnEvent(EventData photonEvent)
	{
		int nActorNr = photonEvent[LiteOpKey.ActorNr] == null ? 0 : (int)photonEvent[LiteOpKey.ActorNr];
		// evData is null when the event's data is missing or is not a Hashtable.
		Hashtable evData = photonEvent[LiteOpKey.Data] as Hashtable;
		switch (photonEvent.Code)
		{
			case LiteEventCode.Join: OnEventRoomJoin(photonEvent, evData, nActorNr); break;
			case LiteEventCode.Leave: OnEventRoomLeave(photonEvent, evData, nActorNr); break;
			default: OnEventDefault(photonEvent, evData, nActorNr); break;
		}
	}

	/// <summary>
	/// These hooks are empty; a subclass overrides the ones it needs, and each runs after the state
	/// above has been set.
	/// </summary>
	protected virtual void OnStatusChangedConnect(ClientState prevState) { }
	protected virtual void OnStatusChangedDisconnect(ClientState prevState) { }
	protected virtual void OnStatusChangedException(StatusCode statusCode) { }
	protected virtual void OnOpResponseRoomJoin(OperationResponse operationResponse, int nActorNumber) { }
	protected virtual void OnOpResponseRoomLeave(OperationResponse operationResponse, int nActorNumber) { }
	protected virtual void OnEventRoomJoin(EventData photonEvent, Hashtable evData, int nActorNr) { }
	protected virtual void OnEventRoomLeave(EventData photonEvent, Hashtable evData, int nActorNr) { }
	protected virtual void OnEventDefault(EventData photonEvent, Hashtable evData, int nActorNr) { }
}
