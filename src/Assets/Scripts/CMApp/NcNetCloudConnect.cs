/*
 * Manages one PUN room for matchmaking. ServerConnect joins or creates the room by name and tells
 * the others, and ServerDisconnect leaves and tells them whether the master changed. Every client
 * keeps m_nStartCount from the master's RPCs, and subclasses react through the protected virtual
 * OnGame hooks. Only the master drives the countdown in Update, so a new master goes on from the
 * last count it heard.
 */
using UnityEngine;

// the match room on Photon Cloud: joins the room, counts the start down (the master counts, everyone hears it) and calls the game's hooks
public class NcNetCloudConnect : Photon.MonoBehaviour
{
	public string m_PlayerName = "player";
	public string m_RoomName = "match000";
	public int m_nGameStageNum = 1;
	public int m_nMinPlayerCount = 2;
	public int m_nMaxPlayerCount = 4;
	public int m_nGameStartCount = 5;
	public int m_nGameStartNowCount = 1;
	public float m_fCountInterval = 1.0f;

	protected PhotonPlayer m_Player;
	protected bool m_bConnected;
	/// <summary>
	/// -1 means no countdown is running, and 0 means the count has finished, after which Update
	/// sends nothing more.
	/// </summary>
	protected int m_nStartCount = -1;
	protected NcRepeatTimer m_CountTimer = new NcRepeatTimer();

	protected virtual void Start()
	{
		ServerConnect();
	}

	protected virtual void OnGUI()
	{
	}

	public bool IsConnected() { return m_bConnected; }
	public bool IsMasterPlayer() { return m_bConnected && PhotonNetwork.masterClient == m_Player; }
	public int GetMyActorId() { return m_Player == null ? 0 : m_Player.ID; }

	public void ServerConnect()
	{
		m_Player = PhotonNetwork.CreatePlayer(m_PlayerName);
		photonView.owner = m_Player;
		// An existing room that is closed or already holds m_nMaxPlayerCount players ends the
		// attempt through OnGameJoinFailed, without joining.
		if (PhotonNetwork.room != null && (!PhotonNetwork.room.open || m_nMaxPlayerCount <= PhotonNetwork.room.playerCount))
		{
			OnGameJoinFailed();
			return;
		}
		PhotonNetwork.JoinOrCreateRoom(m_RoomName, m_Player);
		m_bConnected = true;
		m_nStartCount = -1;
		PhotonNetwork.player = m_Player;
		OnGameJoinedPlayer();
		photonView.RPC("OnRecv_JoinedOther", PhotonTargets.Others);
	}

	public void ServerDisconnect()
	{
		if (!m_bConnected) return;
		// Taken before leaving so that the flag sent to the others can tell whether this client's
		// leave moved the master role.
		PhotonPlayer oldMaster = PhotonNetwork.masterClient;
		PhotonNetwork.LeaveRoom(m_Player);
		m_bConnected = false;
		photonView.RPC("OnRecv_LeavedOther", PhotonTargets.Others, oldMaster != PhotonNetwork.masterClient);
		OnGameLeavedPlayer();
		OnGameDisconnected();
	}

	// the game session has started: the match room is left
	protected void DisconnectLobbyRoom()
	{
		ServerDisconnect();
	}

	public void Send_Message(PhotonTargets targets, string msg)
	{
		photonView.RPC("OnRecv_Message", targets, msg);
	}

	// the master counts the start down while the room has its players, and starts again when one leaves
	protected virtual void Update()
	{
		if (!IsMasterPlayer()) return;
		// Below m_nMinPlayerCount, a running count is reset on every client, and nothing starts
		// until enough players are back.
		if (PhotonNetwork.room.playerCount < m_nMinPlayerCount)
		{
			if (0 <= m_nStartCount) photonView.RPC("OnRecv_StartCountReset", PhotonTargets.All);
			return;
		}
		if (m_nStartCount < 0)
		{
			// Starts at m_nGameStartCount. For example, 5 with a 1 s interval sends 5 now, then 4,
			// 3, 2, 1 and 0 on each timer tick, about five seconds in all.
			photonView.RPC("OnRecv_StartCount", PhotonTargets.All, m_RoomName, m_nGameStageNum, m_nGameStartCount);
			m_CountTimer.SetRelTimer(m_fCountInterval, m_fCountInterval);
		}
		else if (0 < m_nStartCount && m_CountTimer.UpdateTimer())
		{
			// m_nStartCount changes only when an OnRecv RPC arrives, the master's own included, so
			// each tick sends one less than the last count heard.
			photonView.RPC("OnRecv_StartCount", PhotonTargets.All, m_RoomName, m_nGameStageNum, m_nStartCount - 1);
		}
	}

	[RPC]
	private void OnRecv_StartCount(string roomName, int nGameStageNum, int nStartCount, PhotonMessageInfo info)
	{
		m_nStartCount = nStartCount;
		OnGameStartCounting(roomName, nGameStageNum, nStartCount);
	}

	[RPC]
	private void OnRecv_StartCountReset(PhotonMessageInfo info)
	{
		m_nStartCount = -1;
		OnGameStartCountReset();
	}

	[RPC]
	private void OnRecv_JoinedOther(PhotonMessageInfo info)
	{
		if (m_bConnected) OnGameJoinedOther();
	}

	[RPC]
	private void OnRecv_LeavedOther(bool bMasterChanged, PhotonMessageInfo info)
	{
		if (!m_bConnected) return;
		OnGameLeavedOther(info.sender);
		// The others read the new master from PhotonNetwork once the leaver's flag says it
		// changed.
		if (bMasterChanged) OnGameChangedMaster(PhotonNetwork.masterClient);
	}

	[RPC]
	private void OnRecv_Message(string msg, PhotonMessageInfo info)
	{
		Debug.Log(string.Format("message from {0}: {1}", info.sender, msg));
	}

	protected virtual void OnGameStartCounting(string roomName, int nGameStageNum, int nStartCount) { }
	protected virtual void OnGameStartCountReset() { }
	protected virtual void OnGameJoinedPlayer() { }
	protected virtual void OnGameJoinedOther() { }
	protected virtual void OnGameLeavedPlayer() { }
	protected virtual void OnGameLeavedOther(PhotonPlayer leavePlayer) { }
	protected virtual void OnGameChangedMaster(PhotonPlayer masterPlayer) { }
	protected virtual void OnGameJoinFailed() { }
	protected virtual void OnGameDisconnected() { }
}
