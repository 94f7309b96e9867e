/*
 * Wraps one actor of a LitePeer game session. The local instance raises events through its peer,
 * while remote instances are filled by the Recv methods and pass what they get to their
 * CMMatchPlayerInfo. Four event codes carry the user name, the ready signal, the state (position,
 * hp, mp) and commands. The OnGame callbacks drive m_bInRoom and m_bDisconnected, and any leave
 * marks the player disconnected and tells its match info once its object exists.
 */
using UnityEngine;
using ExitGames.Client.Photon.Lite;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// a player of the game session: the local one sends its info, state and commands, the others' come in
public class CMNetServerPlayer
{
	public enum PLAYER_COMMAND { NONE, SKILL, BOOSTER, BREAK, WINGS_ATTACK }

	// the game session's events (CMNetServerConnect)
	protected const byte EvPlayerInfo = 1, EvPlayerReady = 2, EvPlayerState = 3, EvPlayerCommand = 4;

	public int m_nGameActorId;
	public string m_UserName = string.Empty;

	protected bool m_bLocal;
	protected LitePeer m_Peer;
	protected CMNetServerConnect m_Connect;
	protected CMMatchPlayerInfo m_MatchPlayerInfo;
	protected bool m_bInRoom;
	protected bool m_bDisconnected = true;
	protected bool m_bReady;
	protected float m_fX, m_fY, m_fHp, m_fMp;
	protected PLAYER_COMMAND m_LastCommand = PLAYER_COMMAND.NONE;

	public CMNetServerPlayer(bool bLocal, int nActorNr, LitePeer peer, CMNetServerConnect connect)
	{
		m_bLocal = bLocal;
		m_nGameActorId = nActorNr;
		m_Peer = peer;
		m_Connect = connect;
		// A local player starts connected, while a remote one counts as disconnected until its
		// info arrives or it joins the room.
		m_bDisconnected = !bLocal;
	}

	/// <summary>
	/// True only once a match info is linked and its player object exists, which Leave and command
	/// handling both check.
	/// </summary>
	public bool IsCreatedObject() { return m_MatchPlayerInfo != null && m_MatchPlayerInfo.GetPlayerObject() != null; }
	public bool IsDisconnected() { return m_bDisconnected; }
	public bool IsInRoom() { return m_bInRoom; }
	public bool IsReady() { return m_bReady; }
	public PLAYER_COMMAND GetLastCommand() { return m_LastCommand; }
	public void SetMatchPlayerInfo(CMMatchPlayerInfo matchPlayerInfo) { m_MatchPlayerInfo = matchPlayerInfo; }

	public void OnGameConnected() { m_bDisconnected = false; }
	public void OnGameDisconnected() { Leave(); }
	public void OnGameException() { Leave(); }
	public void OnGameRoomLeave() { Leave(); }

	public void OnGameRoomJoin()
	{
		m_bInRoom = true;
		m_bDisconnected = false;
	}

	// out of the session: its player in the run is shown disconnected
	protected void Leave()
	{
		m_bInRoom = false;
		m_bDisconnected = true;
		if (IsCreatedObject()) m_MatchPlayerInfo.OnSessionDisconnect();
	}

	protected void Raise(byte eventCode, Hashtable evData)
	{
		// Only the local instance with a peer sends. Calling a Send method on a remote instance
		// just updates its own fields, as SendPlayerReady does with m_bReady.
		if (m_bLocal && m_Peer != null) m_Peer.OpRaiseEvent(eventCode, evData, true, 0);
	}

	public void SendPlayerInfo()
	{
		Hashtable evData = new Hashtable();
		evData["name"] = m_UserName;
		Raise(EvPlayerInfo, evData);
	}

	public void RecvPlayerInfo(Hashtable evData)
	{
		m_UserName = (string)evData["name"];
		m_bDisconnected = false;
		// Keeps a match info that is already set and looks one up by the received name only
		// otherwise. The later Recv methods check it for null before using it.
		if (m_MatchPlayerInfo == null) m_MatchPlayerInfo = CMApp.playerData.m_MyPlayerMatchInfos.PlayerGetByUserName(m_UserName);
	}

	public void SendPlayerReady()
	{
		m_bReady = true;
		Raise(EvPlayerReady, new Hashtable());
	}

	public void RecvPlayerReady(Hashtable evData)
	{
		m_bReady = true;
		if (m_MatchPlayerInfo != null) m_MatchPlayerInfo.SetNetworkState(CMMatchPlayerInfo.NETWORK_STATE.GAME_READY);
	}

	// the local player's place on the map and energy, sent with the next state
	public void SetPlayerMatchInfo(float x, float y, float fHp, float fMp)
	{
		m_fX = x; m_fY = y; m_fHp = fHp; m_fMp = fMp;
	}

	public void SendPlayerState()
	{
		Hashtable evData = new Hashtable();
		evData["x"] = m_fX; evData["y"] = m_fY; evData["hp"] = m_fHp; evData["mp"] = m_fMp;
		Raise(EvPlayerState, evData);
	}

	public void RecvPlayerState(Hashtable evData)
	{
		// The values are unboxed as float, so the sender must put floats in, as SendPlayerState
		// does.
		m_fX = (float)evData["x"]; m_fY = (float)evData["y"]; m_fHp = (float)evData["hp"]; m_fMp = (float)evData["mp"];
		if (m_MatchPlayerInfo != null) m_MatchPlayerInfo.SyncPlayerGameInfo(new Vector2(m_fX, m_fY), m_fHp, m_fMp);
	}

	public void SendPlayerCommand(float x, float y, PLAYER_COMMAND cmd, int nArg)
	{
		Hashtable evData = new Hashtable();
		evData["x"] = x; evData["y"] = y; evData["cmd"] = (int)cmd; evData["arg"] = nArg;
		Raise(EvPlayerCommand, evData);
	}

	// the other player's command: its character does it too
	public void RecvPlayerCommand(Hashtable evData)
	{
		// The command is stored even when no object exists yet. Only SKILL, BOOSTER and BREAK make
		// the character act, and the others are just recorded.
		m_LastCommand = (PLAYER_COMMAND)(int)evData["cmd"];
		if (!IsCreatedObject()) return;
		CMCharSkyPlayerObject playerObj = m_MatchPlayerInfo.GetPlayerObject();
		switch (m_LastCommand)
		{
			case PLAYER_COMMAND.SKILL: playerObj.CommandSkill(false, Vector2.zero); break;
			// The booster uses the move time scale that CMGameMain holds at the moment the command
			// arrives.
			case PLAYER_COMMAND.BOOSTER: playerObj.CommandItemBoosterDist(CMGameMain.inst.m_fMoveTimeScale); break;
			case PLAYER_COMMAND.BREAK: playerObj.CommandBoosterEnding(); break;
		}
	}

	public void RecvObjectEvent(Hashtable evData)
	{
		Debug.Log("CMNetServerPlayer - object event from " + m_UserName);
	}
}
