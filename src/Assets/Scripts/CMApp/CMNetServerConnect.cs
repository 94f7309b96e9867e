/*
 * Runs the game-server session over a Photon Lite peer. ServerConnect builds the peer and the
 * local player, then the base class connects. When the connect status arrives, the room named
 * m_RoomName is joined, and join events fill m_Players keyed by actor number. Custom event codes
 * 1–5 are sent on to that actor's CMNetServerPlayer. Update throttles three jobs by millisecond
 * tick intervals: handling incoming commands, sending the local player state, and flushing
 * outgoing commands. On disconnect or exception the player list is cleared and the GameObject
 * deactivates itself until CMNetCloudConnect turns it back on.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using EnetState = NcNetServerConnect.ClientState;


//--------------------------------------------------------------------------------
// CMNetServerConnect : 
//--------------------------------------------------------------------------------
public class CMNetServerConnect : NcNetServerConnect
{
	/// <summary>
	/// Compared against photonEvent.Code in OnEventDefault; any other code is ignored there.
	/// </summary>
	private static class EvCode
	{
		public const byte ClientPlayerInfo		= 1;
		public const byte ClientPlayerReady		= 2;
		public const byte ClientPlayerState		= 3;
		public const byte ClientPlayerCommand	= 4;
		public const byte ClientObjectEvent		= 5;
	}

	public CMNetCloudConnect 				m_LobbyServerConnect;
	/// <summary>
	/// When true, ServerConnect schedules DisconnectLobbyRoom on the lobby component three seconds
	/// later.
	/// </summary>
	public bool								m_bAutoDisconnectLobby		= false;
	/// <summary>
	/// Passed to the LitePeer constructor when the peer is first created.
	/// </summary>
	protected ExitGames.Client.Photon.ConnectionProtocol m_UsedProtocol;

	/// <summary>
	/// Keyed by Photon actor number. It is rebuilt on each ServerConnect, and the local player is
	/// added once the join response arrives.
	/// </summary>
	public	Dictionary<int, CMNetServerPlayer>		m_Players;
	public	CMNetServerPlayer		m_LocalPlayer;
	public  string					m_RoomName      = "room000";
	public	static bool				m_bRaiseEncrypted = false;
	/// <summary>
	/// The intervals are in milliseconds of Environment.TickCount; at 50 each, dispatching and
	/// sending happen at most about 20 times per second.
	/// </summary>
	public	int						m_nIntervalDispatch	= 50;	// tick
	/// <summary>
	/// Starts at construction time, so the first dispatch waits a full interval.
	/// </summary>
	private int						m_nLastDispatch 	= Environment.TickCount;
	public	int						m_nIntervalSend		= 50;	// tick
	private int						m_nLastSend 		= Environment.TickCount;

	/// <summary>
	/// With 500, the local player's state goes out at most twice per second while in a room.
	/// </summary>
	public	int						m_nIntervalMove		= 500;	// tick
	private int						m_nLastMove			= Environment.TickCount;


	//------------------------------------------------------------------------
	public bool PeerIsEncryptionAvailable {
		// False when no peer has been created yet.
		get { return m_Peer != null && m_Peer.IsEncryptionAvailable; }
	}

	public int PeerRoundTripTime {
		// Returns -1 when no peer exists.
		get { return m_Peer != null ? m_Peer.RoundTripTime : -1; }
	}

	//------------------------------------------------------------------------
	public override void Update()
	{
		// handle incoming messages after again intervals
		if (IsDisconnected())		return;
		// The subtraction of TickCount values keeps working when the counter wraps, because int
		// arithmetic here wraps unchecked.
		if (Environment.TickCount - m_nLastDispatch > m_nIntervalDispatch)
		{
			m_nLastDispatch = Environment.TickCount;
			// Drains every queued incoming command in one pass; the status and event callbacks
			// below run inside this loop.
			while (m_Peer != null && m_Peer.DispatchIncomingCommands())
			{
			}
		}
		
		// The state is sent only while in a room.
		if (IsInRoom() && Environment.TickCount - m_nLastMove > m_nIntervalMove)
		{
			m_nLastMove = Environment.TickCount;
			m_LocalPlayer.SendPlayerState();
		}
		
		// send outgoing messages after again intervals
		if (Environment.TickCount - m_nLastSend > m_nIntervalSend)
		{
			m_nLastSend = Environment.TickCount;
			// Outgoing commands, including the state queued above, are flushed on their own
			// interval, independent of the dispatch timing.
			m_Peer.SendOutgoingCommands();
		}
	}	

	//--------------------------------------------------------------------------------
	internal		override void		ServerConnect(string roomName, string playerName)
	{
		// lobby server disconnect
		if (m_bAutoDisconnectLobby)
		{
			// Invoke looks up the method by its string name on the lobby component, so renaming
			// DisconnectLobbyRoom would stop this without a compile error.
			m_LobbyServerConnect.Invoke("DisconnectLobbyRoom", 3.0f);
		}

		// network event	
		Application.runInBackground = true;
		m_RoomName					= roomName;

		// An existing peer is reused, but only when it is fully Disconnected; otherwise the call
		// logs and returns without changing any state.
		if (m_Peer == null)
		{
			m_Peer = new ExitGames.Client.Photon.Lite.LitePeer(this, m_UsedProtocol);
		}
		else
		if (m_Peer.PeerState != ExitGames.Client.Photon.PeerStateValue.Disconnected)
		{
			Debug.Log("CMNetServerConnect - already connected! disconnect first.");
			return;
		}

		// expected values for Photon Lite application
		m_Players        = new Dictionary<int, CMNetServerPlayer>();
		// The local player starts with actor id 0 until OnOpResponseRoomJoin assigns the real
		// actor number.
		m_LocalPlayer    = new CMNetServerPlayer(true, 0, m_Peer, this);
		m_LocalPlayer.m_UserName		= playerName;


        Debug.Log("CMNetServerConnect - Trying to connect...");
		base.ServerConnect(m_RoomName, playerName);

		// Set after base.ServerConnect, so only errors from the peer are logged from then on.
		m_Peer.DebugOut = ExitGames.Client.Photon.DebugLevel.ERROR;		
	}

	internal		override	void	ServerDisconnect()
	{
		// proc in base
		base.ServerDisconnect();
	}

	//--------------------------------------------------------------------------------
	public	void					ServerRoomJoin(string roomName)
	{
		m_RoomName				= roomName;
		// The reply comes back through OnOpResponseRoomJoin, where the local actor number is
		// stored.
		m_Peer.OpJoin(m_RoomName);
	}

	public	void					ServerRoomLeave()
	{
		m_Peer.OpLeave();
	}

	//--------------------------------------------------------------------------------
	public void OpExchangeKeysForEncryption()
	{
		m_Peer.EstablishEncryption();
	}

	protected void PrintPlayers()
	{
		String s = String.Empty;
		foreach (CMNetServerPlayer p in m_Players.Values)
		{
			s += String.Format("       Players {0} \n", p.ToString());
		}
		Debug.Log(s);
	}

	//--------------------------------------------------------------------------------
	// Base Networking
	//--------------------------------------------------------------------------------
	#region Base Networking Imp
	protected	override	void OnStatusChangedConnect(EnetState prevState)
	{
		Debug.Log(String.Format("CMNetServerConnect - OnStatusChangedConnect: prev {0}", prevState));

		// Joining the room right after the connect status means the order is always: connect, then
		// join, then the join response.
		m_LocalPlayer.OnGameConnected();

		ServerRoomJoin(m_RoomName);
	}

	protected	override	void OnStatusChangedDisconnect(EnetState prevState)
	{
		Debug.Log(String.Format("CMNetServerConnect - OnStatusChangedDisconnect: prev {0}", prevState));

		// Deactivates this GameObject through OnGameServerDisconnect, after which Update no longer
		// runs.
		OnGameServerDisconnect();

		// clean client
		m_LocalPlayer.m_nGameActorId	= 0;
		m_Players.Clear();
	}

	protected	override	void OnStatusChangedException(ExitGames.Client.Photon.StatusCode statusCode)
	{
		Debug.Log(String.Format("CMNetServerConnect - OnStatusChangedException: statusCode {0}", statusCode));

		OnGameServerException();

		// clean client
		m_LocalPlayer.m_nGameActorId	= 0;
		m_Players.Clear();
	}

	protected	override	void OnOpResponseRoomJoin(ExitGames.Client.Photon.OperationResponse operationResponse, int nActorNumber)
	{
		// set local actor id
		m_LocalPlayer.m_nGameActorId	= nActorNumber;

		// add local player to player list
		m_Players[nActorNumber]		= m_LocalPlayer;
		m_Players[nActorNumber].OnGameRoomJoin();

		Debug.Log(String.Format("CMNetServerConnect - OnOpResponseRoomJoin() - LocalPlayer {0} ",m_LocalPlayer));
	}

	protected	override	void OnOpResponseRoomLeave(ExitGames.Client.Photon.OperationResponse operationResponse, int nActorNumber)
	{
		Debug.Log(String.Format("CMNetServerConnect - OnOpResponseRoomLeave: nActorNumber {0}", nActorNumber));
	}

	protected	override	void OnEventRoomJoin(ExitGames.Client.Photon.EventData photonEvent, Hashtable evData, int nActorNr)
	{
		// The actor list holds everyone in the room. Only actors not yet known are added, so
		// repeated join events create no duplicates, and the local player already added by the
		// join response is kept.
		int[] array		= (int[])photonEvent[ParameterCode.ActorList];

		string s		= String.Format("CMNetServerConnect - OnEventRoomJoin() - PlayerCount : {0}\n", array.Length);

		foreach (int i in array)
		{
			if (!m_Players.ContainsKey(i))
			{
				s += String.Format("       nActorNumber {0} - Added\n", i);
				m_Players[i] = new CMNetServerPlayer(false, i, m_Peer, this);
				m_Players[i].OnGameRoomJoin();
			}
			else
			{
				s += String.Format("       nActorNumber {0}\n", i);
			}
		}

		// debug - print joined players
		Debug.Log(s);
		PrintPlayers();

		// added new player absent - send local player info
		m_LocalPlayer.SendPlayerInfo();
	}

	protected	override	void OnEventRoomLeave(ExitGames.Client.Photon.EventData photonEvent, Hashtable evData, int nActorNr)
	{
		Debug.Log(String.Format("CMNetServerConnect - OnEventRoomLeave() - nActorNr: {0}", nActorNr));

		// The indexer throws if the actor is unknown. The entry is not removed from m_Players
		// here; it is only told that it left.
		m_Players[nActorNr].OnGameRoomLeave();
	}

	protected override void OnEventDefault(ExitGames.Client.Photon.EventData photonEvent, ExitGames.Client.Photon.Hashtable evData, int nActorNr)
	{
		CMNetServerPlayer c;
		// c stays null for unknown actors, and each case then logs instead of dispatching.
		m_Players.TryGetValue(nActorNr, out c);
		switch (photonEvent.Code)
		{
			case EvCode.ClientPlayerInfo:
				if (c != null)
				{
					c.RecvPlayerInfo(evData);
					Debug.Log(String.Format("CMNetServerConnect - OnEventDefault() - PlayerInfo : {0}", c));
				}
				else
				{
					Debug.Log(String.Format("CMNetServerConnect - OnEventDefault() - did not find player to set info: nActorNr{0} ", nActorNr));
				}

				// debug - print joined players
				PrintPlayers();
				break;
			
			case EvCode.ClientPlayerReady:
				if (c != null)
				{
					c.RecvPlayerReady(evData);
					Debug.Log(String.Format("CMNetServerConnect - OnEventDefault() - PlayerReady : {0}", c));
				}
				else
				{
					Debug.Log(String.Format("CMNetServerConnect - OnEventDefault() - did not find player to set info: nActorNr{0} ", nActorNr));
				}
				
				// debug - print joined players
				PrintPlayers();
				break;
			
			case EvCode.ClientPlayerState:
				if (c != null)
				{
					c.RecvPlayerState(evData);
				}
				else
				{
					Debug.Log(String.Format("CMNetServerConnect - OnEventDefault() - did not find player to move: nActorNr{0} ", nActorNr));
				}
				break;
			
			case EvCode.ClientPlayerCommand:
				if (c != null)
				{
					c.RecvPlayerCommand(evData);
				}
				else
				{
					Debug.Log(String.Format("CMNetServerConnect - OnEventDefault() - did not find player to move: nActorNr{0} ", nActorNr));
				}
				break;
			
			case EvCode.ClientObjectEvent:
				if (c != null)
				{
					c.RecvObjectEvent(evData);
				}
				else
				{
					Debug.Log(String.Format("CMNetServerConnect - OnEventDefault() - did not find player to move: nActorNr{0} ", nActorNr));
				}
				break;
		}
	}
	#endregion


	#region Application specific callbacks
	//--------------------------------------------------------------------------------
	protected	void	OnGameServerConnected()
	{
		m_LocalPlayer.OnGameConnected();
	}

	protected	void	OnGameServerException()
	{
		m_LocalPlayer.OnGameException();
		// Deactivating stops Update; CMNetCloudConnect reactivates this object before its next
		// ServerConnect.
		this.gameObject.SetActive(false);
	}

	protected	void	OnGameServerDisconnect()
	{
		m_LocalPlayer.OnGameDisconnected();
		// Same as the exception path: the local player is notified first, then the object is
		// switched off.
		this.gameObject.SetActive(false);
	}

	#endregion
}
