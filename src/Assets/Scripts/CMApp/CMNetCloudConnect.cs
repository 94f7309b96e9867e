/*
 * Connects the Photon cloud lobby room to the room-match and lobby screens, and passes each
 * player's loadout and loading progress to everyone in the room through RPCs. The component
 * registers itself as the static inst in Awake, and the static gameSession accessor reads through
 * that instance. Most room callbacks first run the base handler and then stop unless the app state
 * is INGAME, so the UI only hears about room events during that state. When the start countdown
 * reaches zero, the separate game-server connection in m_GameServerConnect is switched on and
 * connected to a room with the cloud room's name.
 */
using UnityEngine;
using System.Collections;
using Hashtable = ExitGames.Client.Photon.Hashtable;

//--------------------------------------------------------------------------------
// CMNetCloudConnect : 
//--------------------------------------------------------------------------------
public class CMNetCloudConnect : NcNetCloudConnect
{
	/// <summary>
	/// Set in Awake; gameSession and other static uses dereference it, so they throw if called
	/// before any instance has awoken.
	/// </summary>
	public static	CMNetCloudConnect		inst		= null;						// static instance	
	/// <summary>
	/// Toggled from the GUI window; when true the window shrinks to 70 pixels high.
	/// </summary>
	protected		bool	m_bMiniwindow 				= false;
	protected		bool	m_bDisconnectGotoLobby 		= false;
	/// <summary>
	/// Game-server session that is activated and connected when the countdown hits zero;
	/// ClearNetwork also disconnects it through gameSession.
	/// </summary>
	public			CMNetServerConnect		m_GameServerConnect;

	// test
	public			bool					m_bEnableGuiWindow	= true;
	/// <summary>
	/// GUI.Window hands back the rectangle after any drag, so OnGUI stores it back here each frame
	/// to keep the window's position.
	/// </summary>
	protected		Rect					m_RectCloudConnectWindow = new Rect(10.0f, 0.0f, 330.0f, 600.0f);

	public static CMNetServerConnect	gameSession	
	{
		get { return(inst.m_GameServerConnect); }
	}

	//--------------------------------------------------------------------------------
	// CMMatchPlayerInfo reference
	//--------------------------------------------------------------------------------
	protected CMMatchPlayerInfo	GetMatchPlayerInfo(int nCloudActorId)
	{
		// Looks up a match slot by the Photon actor id, which is the same id carried in
		// info.sender.ID by the RPC handlers below.
		return(CMApp.playerData.m_MyPlayerMatchInfos.PlayerGetByCloudActorId(nCloudActorId));
	}

	//------------------------------------------------------------------------
	// CNcCloudConnect Override : 
	//------------------------------------------------------------------------
	private void		Awake()
	{
		// Runs before any Start, so other components can use inst from their own Start; if several
		// instances exist, the last one to wake wins.
		CMNetCloudConnect.inst = this;
	}

	protected override void			Start()
	{
		base.Start();
	}

	//-----------------------------------------------------------------------------
	// CMNetCloudConnect Method : 
	//-----------------------------------------------------------------------------
	public void		ClearNetwork()
	{
		// Each side is disconnected only if it is currently connected, so calling this twice or
		// while offline does nothing.
		if (IsConnected())										ServerDisconnect();
		if (CMNetCloudConnect.gameSession.IsConnect())			CMNetCloudConnect.gameSession.ServerDisconnect();
	}

	//------------------------------------------------------------------------
	public void		SendTargetMessage(string msg)
	{
		// PhotonTargets.All also delivers the message to the sending client itself.
		Send_Message(PhotonTargets.All, msg);
	}
		
	//------------------------------------------------------------------------
	protected override void	OnGUI()
	{
		// The base GUI is not drawn here but inside funcGuiControlWindow, so its controls appear
		// within the draggable window with id 100.
		if (m_bEnableGuiWindow)
			m_RectCloudConnectWindow = GUI.Window(100, m_RectCloudConnectWindow, funcGuiControlWindow, "CloudConnect");
	}

	protected void	funcGuiControlWindow(int id)
	{
		m_bMiniwindow = GUILayout.Toggle(m_bMiniwindow, "Mini");
		// Only the height changes; position and width are kept, so toggling Mini collapses the
		// window to the toggle row.
		m_RectCloudConnectWindow.height = (m_bMiniwindow) ? 70 : 600;
		base.OnGUI();
		
		// Called after the contents so the whole window area can be used to drag it.
		GUI.DragWindow();
	}

	//------------------------------------------------------------------------
	protected override void	OnGameStartCounting(string roomName, int nGameStageNum, int nStartCount)
	{
		// Called on each countdown tick. When the count equals m_nGameStartNowCount and this
		// client is master, the room is closed to new joins, and the UI is told the current count.
		base.OnGameStartCounting(roomName, nGameStageNum, nStartCount);

		// room close
		if ( nStartCount == m_nGameStartNowCount && PhotonNetwork.isMasterClient )
			PhotonNetwork.room.open		= false;

		// command
		CMUi1MainRoomMatch.inst.CommandStartCounting(nStartCount);

		// start
		if ( nStartCount == 0 )
		{
			// The game-server object deactivates itself on disconnect or exception, so it must be
			// reactivated before ServerConnect, or its Update would not run and no traffic would
			// flow.
			m_GameServerConnect.gameObject.SetActive(true);
			m_GameServerConnect.ServerConnect(roomName, m_PlayerName);

			CMUi1MainRoomMatch.inst.CommandGameStart(nGameStageNum);
		}
	}

	protected override void	OnGameStartCountReset()
	{
		base.OnGameStartCountReset();
		// The base reset always runs, but the UI countdown is only stopped in the INGAME state.
		if (CMApp.inst.GetAppState() != CMApp.EN_APP_STATE.INGAME) return;

		// command
		CMUi1MainRoomMatch.inst.CommandStopCounting();
	}

	protected override void	OnGameJoinedPlayer()
	{
		base.OnGameJoinedPlayer();
		if (CMApp.inst.GetAppState() != CMApp.EN_APP_STATE.INGAME) return;

		CMUi1MainLobby.inst.CommandJoinedPlayer();

		// Receivers get this value unchanged through OnRecv_PlayerInfo; the joining path in
		// OnGameJoinedOther sends the slot stored in the match info instead.
		int	nSlotIndex		= -1;		// master player
		// Sends the local loadout: three attack-wings slots, followed by the buff wings as the
		// fourth wings entry. Empty wings slots are sent as class NONE and level 0.
		Send_PlayerInfo(nSlotIndex, m_PlayerName
						, CMApp.playerData.m_MyUserInfos.m_nUserClass
						, CMApp.playerData.m_MyUserInfos.m_nUserRank
						, CMApp.playerData.m_MyPlayerMatchInfos.GetHighScore()
						, (gEnum.CHAR_CODE)CMApp.playerData.m_MyUserInfos.m_CurrentCharCode
						, CMApp.playerData.m_MyUserInfos.GetCurrentCharInfo().m_nLevelAttack
						, CMApp.playerData.m_MyUserInfos.GetCurrentCharInfo().m_nLevelSkill
						, (gEnum.WAND_CODE)CMApp.playerData.m_MyUserInfos.m_CurrentWandCode
						, CMApp.playerData.m_MyUserInfos.GetCurrentWandInfo().m_nLevel
						, (gEnum.CHAR_CODE)CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[0]
						, GetAttackWingsClass(0)
						, GetAttackWingsLevel(0)
						, (gEnum.CHAR_CODE)CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[1]
						, GetAttackWingsClass(1)
						, GetAttackWingsLevel(1)
						, (gEnum.CHAR_CODE)CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[2]
						, GetAttackWingsClass(2)
						, GetAttackWingsLevel(2)
						, (gEnum.CHAR_CODE)CMApp.playerData.m_MyUserInfos.m_CurrentBuffWingsSlot
						, GetBuffWingsClass()
						, GetBuffWingsLevel()
						);
		// The UI is told whether the local client is master, after the player info has gone out.
		CMUi1MainRoomMatch.inst.CommandJoinRoom(IsMasterPlayer());
	}
		
	protected override void	OnGameJoinedOther()
	{
		base.OnGameJoinedOther();
		if (CMApp.inst.GetAppState() != CMApp.EN_APP_STATE.INGAME) return;

		// Needs a match entry for the local actor id to exist already, because m_nSlotIndex is
		// read from it directly.
		int	nSlotIndex		= GetMatchPlayerInfo(GetMyActorId()).m_nSlotIndex;
		Send_PlayerInfo(nSlotIndex, m_PlayerName
						, CMApp.playerData.m_MyUserInfos.m_nUserClass
						, CMApp.playerData.m_MyUserInfos.m_nUserRank
						, CMApp.playerData.m_MyPlayerMatchInfos.GetHighScore()
						, (gEnum.CHAR_CODE)CMApp.playerData.m_MyUserInfos.m_CurrentCharCode
						, CMApp.playerData.m_MyUserInfos.GetCurrentCharInfo().m_nLevelAttack
						, CMApp.playerData.m_MyUserInfos.GetCurrentCharInfo().m_nLevelSkill
						, (gEnum.WAND_CODE)CMApp.playerData.m_MyUserInfos.m_CurrentWandCode
						, CMApp.playerData.m_MyUserInfos.GetCurrentWandInfo().m_nLevel
						, (gEnum.CHAR_CODE)CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[0]
						, GetAttackWingsClass(0)
						, GetAttackWingsLevel(0)
						, (gEnum.CHAR_CODE)CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[1]
						, GetAttackWingsClass(1)
						, GetAttackWingsLevel(1)
						, (gEnum.CHAR_CODE)CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[2]
						, GetAttackWingsClass(2)
						, GetAttackWingsLevel(2)
						, (gEnum.CHAR_CODE)CMApp.playerData.m_MyUserInfos.m_CurrentBuffWingsSlot
						, GetBuffWingsClass()
						, GetBuffWingsLevel()
						);
		CMUi1MainRoomMatch.inst.CommandJoinOther();
	}

	protected override void	OnGameLeavedPlayer()
	{
		base.OnGameLeavedPlayer();
		if (CMApp.inst.GetAppState() != CMApp.EN_APP_STATE.INGAME) return;
		// Also skipped when NcSafe.IsSafe() returns false.
		if (NcSafe.IsSafe() == false) return;

		CMUi1MainRoomMatch.inst.CommandLeaveRoom();
	}

	protected override void	OnGameChangedMaster(PhotonPlayer masterPlayer)
	{
		base.OnGameChangedMaster(masterPlayer);
		if (CMApp.inst.GetAppState() != CMApp.EN_APP_STATE.INGAME) return;

		// Passes true only when the new master is the local client.
		CMUi1MainRoomMatch.inst.CommandChangedMaster(masterPlayer.ID == GetMyActorId());
	}

	protected override void	OnGameLeavedOther(PhotonPlayer leavePlayer)
	{
		base.OnGameLeavedOther(leavePlayer);
		if (CMApp.inst.GetAppState() != CMApp.EN_APP_STATE.INGAME) return;

        CMUi1MainRoomMatch.inst.CommandLeaveOther(leavePlayer.ID);
	}

	protected override void	OnGameJoinFailed()
	{
		base.OnGameJoinFailed();
		if (CMApp.inst.GetAppState() != CMApp.EN_APP_STATE.INGAME) return;

		// command
		CMUi1MainLobby.inst.CommandHideNetMessage();
		// Hides the pending network message and shows the join-failed confirm box by message key,
		// then drops the cloud connection and the room screen.
		CMUiMainManager.inst.ShowMsgBoxConfirm("MSG_MATCH_ROOMJOIN_FAILED");

		// disconnect
        if (IsConnected())				ServerDisconnect();
        // The leave-room command is only issued when NcSafe.IsSafe() returns true, even though the
        // disconnect above has already run.
        if (NcSafe.IsSafe())			CMUi1MainRoomMatch.inst.CommandLeaveRoom();
	}

	protected override void	OnGameDisconnected()
	{
		// Adds nothing beyond the base handler, so a cloud disconnect produces no UI command here.
		base.OnGameDisconnected();
	}

	//------------------------------------------------------------------------
	//	Send_PlayerInfo				 	- RPC to All
	//	Send_PlayerGameLoadingOk		- RPC to All
	//	Send_PlayerGameReadyOk			- RPC to All
	//	OnRecv_PlayerInfo				- RPC from All
	//	OnRecv_PlayerGameLoadingOk		- RPC from All
	//	OnRecv_PlayerGameReadyOk		- RPC from All
	//------------------------------------------------------------------------
	private void	Send_PlayerInfo(int nSlotIndex, string userName
						, int userClass, int userRank, int userPoint
						, gEnum.CHAR_CODE charCode, int nCharAttackLevel, int nCharSkillLevel
						, gEnum.WAND_CODE wandCode, int nWandLevel
						, gEnum.CHAR_CODE wings0Code, gEnum.WINGS_CLASS wings0Class, int wings0Level
						, gEnum.CHAR_CODE wings1Code, gEnum.WINGS_CLASS wings1Class, int wings1Level
						, gEnum.CHAR_CODE wings2Code, gEnum.WINGS_CLASS wings2Class, int wings2Level
						, gEnum.CHAR_CODE wings3Code, gEnum.WINGS_CLASS wings3Class, int wings3Level
						)
	{
		// The log shows the codes and classes of the wings but not their levels; the send below
		// still includes all levels.
		Debug.Log(string.Format("{0}\n   userName({1}), userClass({2}), userRank({3}), userPoint({4})\n   charCode({5}), charAttLevel({6}), charSkillLevel({7})\n	wandCode({8}), wandLevel({9})\n   wings0Code({10}), wings0Class({11})\n   wings1Code({12}), wings1Class({13})\n   wings2Code({14}), wings2Class({15})\n   wings3Code({16}), wings3Class({17})"
								, "Send_PlayerInfo"
						, userName, userClass, userRank, userPoint
						, charCode, nCharAttackLevel, nCharSkillLevel
						, wandCode, nWandLevel
						, wings0Code, wings0Class
						, wings1Code, wings1Class
						, wings2Code, wings2Class
						, wings3Code, wings3Class
						));
		// The argument order and types must match OnRecv_PlayerInfo exactly, because the RPC is
		// found by name and parameters. Enums travel as int and levels are narrowed to byte, so
		// levels must fit in 0–255; for example, 300 would arrive as 44. Sending to All means the
		// sender also receives its own info.
		photonView.RPC("OnRecv_PlayerInfo"
						, PhotonTargets.All
						, nSlotIndex, userName
						, userClass, userRank, userPoint
						, (int)charCode, (byte)nCharAttackLevel, (byte)nCharSkillLevel
						, (int)wandCode, (byte)nWandLevel
						, (int)wings0Code, (int)wings0Class, (byte)wings0Level
						, (int)wings1Code, (int)wings1Class, (byte)wings1Level
						, (int)wings2Code, (int)wings2Class, (byte)wings2Level
						, (int)wings3Code, (int)wings3Class, (byte)wings3Level
						);
	}

	/// <summary>
	/// Photon appends PhotonMessageInfo as the last parameter; info.sender.ID identifies whose slot
	/// the data describes.
	/// </summary>
	[RPC]
	private void	OnRecv_PlayerInfo(int nSlotIndex, string userName
						, int userClass, int userRank, int userPoint
						, int charCode, byte nCharAttackLevel, byte nCharSkillLevel
						, int wandCode, byte nWandLevel
						, int wings0Code, int wings0Class, byte wings0Level
						, int wings1Code, int wings1Class, byte wings1Level
						, int wings2Code, int wings2Class, byte wings2Level
						, int wings3Code, int wings3Class, byte wings3Level
						, PhotonMessageInfo info)
	{
		Debug.Log(string.Format("{0}\n   userName({1}), userClass({2}), userRank({3}), userPoint({4})\n   charCode({5}), charAttLevel({6}), charSkillLevel({7})\n	wandCode({8}), wandLevel({9})\n   wings0Code({10}), wings0Class({11})\n   wings1Code({12}), wings1Class({13})\n   wings2Code({14}), wings2Class({15})\n   wings3Code({16}), wings3Class({17})"
								, "OnRecv_PlayerInfo"
						, userName, userClass, userRank, userPoint
						, charCode, nCharAttackLevel, nCharSkillLevel
						, wandCode, nWandLevel
						, wings0Code, wings0Class, wings0Level
						, wings1Code, wings1Class, wings1Level
						, wings2Code, wings2Class, wings2Level
						, wings3Code, wings3Class, wings3Level
						));
		// Logging happens in every state, but the data only reaches the UI in INGAME; outside it,
		// the info is dropped and not kept.
		if (CMApp.inst.GetAppState() != CMApp.EN_APP_STATE.INGAME) return;

		// True for the sender's own copy of the RPC, which arrives because the target is All.
		bool bIsMy			= (PhotonNetwork.player.ID == info.sender.ID);
		// command
		CMUi1MainRoomMatch.inst.CommandPlayerInfo(bIsMy, info.sender.ID, nSlotIndex, userName
							, userClass, userRank, userPoint
							, (gEnum.CHAR_CODE)charCode, nCharAttackLevel, nCharSkillLevel
							, (gEnum.WAND_CODE)wandCode, nWandLevel
							, (gEnum.CHAR_CODE)wings0Code, (gEnum.WINGS_CLASS)wings0Class, wings0Level
							, (gEnum.CHAR_CODE)wings1Code, (gEnum.WINGS_CLASS)wings1Class, wings1Level
							, (gEnum.CHAR_CODE)wings2Code, (gEnum.WINGS_CLASS)wings2Class, wings2Level
							, (gEnum.CHAR_CODE)wings3Code, (gEnum.WINGS_CLASS)wings3Class, wings3Level
							);
	}


	//------------------------------------------------------------------------
	public void		Send_PlayerGameLoadingOk()
	{
		Debug.Log("Send_PlayerGameLoadingOk");
		// Every client, including this one, marks the sender as having finished loading.
		photonView.RPC("OnRecv_PlayerGameLoadingOk", PhotonTargets.All);
	}

	[RPC]
	private void	OnRecv_PlayerGameLoadingOk(PhotonMessageInfo info)
	{
		Debug.Log("OnRecv_PlayerGameLoadingOk");
		// Unlike the player-info RPC, this has no app-state check, and it requires a match entry
		// for the sender's actor id.
		GetMatchPlayerInfo(info.sender.ID).SetNetworkState(CMMatchPlayerInfo.NETWORK_STATE.GAME_ENTRY);
	}

	//------------------------------------------------------------------------
	public void		Send_PlayerGameReadyOk()
	{
		Debug.Log("Send_PlayerGameReadyOk");
		// Sent after loading; receivers move the sender from GAME_ENTRY to GAME_READY.
		photonView.RPC("OnRecv_PlayerGameReadyOk", PhotonTargets.All);
	}

	[RPC]
	private void	OnRecv_PlayerGameReadyOk(PhotonMessageInfo info)
	{
		Debug.Log("OnRecv_PlayerGameReadyOk");
		// Like the loading RPC, this sets state on the match entry for the sender with no INGAME
		// check.
		GetMatchPlayerInfo(info.sender.ID).SetNetworkState(CMMatchPlayerInfo.NETWORK_STATE.GAME_READY);
	}

	//------------------------------------------------------------------------
	private gEnum.WINGS_CLASS	GetAttackWingsClass(int nSlotIndex)
	{
		// The slot lookup runs twice; an empty slot yields WINGS_CLASS.NONE so the RPC always has
		// a value to send.
		if (CMApp.playerData.m_MyUserInfos.GetCurrentAttackWingsInfo(nSlotIndex) != null)
			return(CMApp.playerData.m_MyUserInfos.GetCurrentAttackWingsInfo(nSlotIndex).m_WingsClass);
		return(gEnum.WINGS_CLASS.NONE);
	}
	
	private int		GetAttackWingsLevel(int nSlotIndex)
	{
		if (CMApp.playerData.m_MyUserInfos.GetCurrentAttackWingsInfo(nSlotIndex) != null)
			return(CMApp.playerData.m_MyUserInfos.GetCurrentAttackWingsInfo(nSlotIndex).m_nLevel);
		// An empty slot sends level 0, which lets receivers tell an empty slot from an equipped
		// one only through the class NONE.
		return(0);
	}

	private gEnum.WINGS_CLASS	GetBuffWingsClass()
	{
		if (CMApp.playerData.m_MyUserInfos.GetCurrentBuffWingsInfo() != null)
			return(CMApp.playerData.m_MyUserInfos.GetCurrentBuffWingsInfo().m_WingsClass);
		// Same rule as the attack wings: no buff wings means NONE.
		return(gEnum.WINGS_CLASS.NONE);
	}
	
	private int		GetBuffWingsLevel()
	{
		if (CMApp.playerData.m_MyUserInfos.GetCurrentBuffWingsInfo() != null)
			return(CMApp.playerData.m_MyUserInfos.GetCurrentBuffWingsInfo().m_nLevel);
		// Level 0 when no buff wings are equipped.
		return(0);
	}
}
