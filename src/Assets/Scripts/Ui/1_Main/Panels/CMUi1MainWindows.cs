/*
 * Lobby windows that move the player from the lobby into a game. The lobby and the match room set
 * a static inst in Awake, so the inst-based commands reach whichever one awoke last. Each room
 * window sets its game mode only when shown, and every start path ends in
 * CMApp.inst.LoadSceneLoading. In rank mode, ReqGameStart sends the episode, the start map group
 * and the checked shop items to the server, and it loads the scene only after a successful reply
 * has updated the player data and saved the profile.
 */
using System.Collections.Generic;
using UnityEngine;

// the lobby's first window
public class CMUi1MainLobby : MonoBehaviour
{
	public static CMUi1MainLobby inst = null;
	public GameObject m_NetMessage;

	void Awake()
	{
		inst = this;
	}

	public void ShowWindow(bool bShow)
	{
		gameObject.SetActive(bShow);
	}

	// a match room was joined: the match room's window takes over
	public void CommandJoinedPlayer()
	{
		// the net message is hidden before the page switch, so it doesn't stay up over the match
		// room
		CommandHideNetMessage();
		CMUiMainManager.inst.SetMainPage(gEnum.UIMAIN_PAGE.ROOM_MATCH);
	}

	public void CommandHideNetMessage()
	{
		if (m_NetMessage != null) m_NetMessage.SetActive(false);
	}
}

// a room of the lobby where a single mode starts
public class CMUi1MainRoom : MonoBehaviour
{
	// the episode mode asks the server to start (it takes the energy and the checked items), the others start at once
	public static void ReqGameStart(bool bInGuide)
	{
		CMPlayerData playerData = CMApp.playerData;
		// the mode checked is the one the last shown room window set; only SINGLE_RANK goes
		// through the server
		if (CMApp.inst.GetCurrentGameMode() != gEnum.GAME_MODE.SINGLE_RANK)
		{
			CMApp.inst.LoadSceneLoading();
			return;
		}

		// the stage becomes the current episode number with sub-stage 1
		CMApp.inst.SetGameStage(playerData.m_MyPlayerEpisodeInfos.GetCurrentPlayerEpisodeNum(), 1);
		List<int> useItems = new List<int>();
		// every value of SHOPITEM_CODE is tested, and the checked ones are sent as their int codes
		foreach (gEnum.SHOPITEM_CODE itemCode in System.Enum.GetValues(typeof(gEnum.SHOPITEM_CODE)))
			if (playerData.m_MyPlayerItemInfos.IsPlayerItemChecked(itemCode)) useItems.Add((int)itemCode);

		// the scene loads inside the callback, so a failed reply leaves the player in the lobby
		NetworkManager.inst.req_play_start(playerData.m_UserID, bInGuide, CMApp.inst.m_nStartMapGroupNum, useItems.ToArray(), 0, 0, (result) =>
		{
			RespPlayStart resp = RespPlayStart.Deserialize(result);
			if (!resp.IsSuccess())
			{
				// one failure code gets its own message box; any other failure shows the reply's
				// full description in a confirm box
				if (resp.code == 353) CMUiMainManager.inst.ShowMsgBoxWingEqualZero();
				else CMUiMainManager.inst.ShowMsgBoxConfirm(resp.GetFullDis());
				return;
			}
			// the play key, the reset revive count, the energy and the time are all set before
			// SaveProfile, so the saved profile holds them
			playerData.m_nStartPlayKey = resp.data.EPISODE_RKEY;
			playerData.m_nPlayReliveCount = 0;
			playerData.m_MyUserInfos.profileSaveEnergy(resp.data.COUNT_ENERGY, true);
			playerData.m_MyUserInfos.m_LastTimeStamp = resp.data.LAST_TIME;
			CMApp.inst.SaveProfile();
			CMApp.inst.LoadSceneLoading();
		});
	}
}

public class CMUi1MainRoomRank : CMUi1MainRoom
{
	public CMUiPanelPopupGameStart m_PopupGameStart;

	public void ShowWindow(bool bShow)
	{
		gameObject.SetActive(bShow);
		// hiding the window leaves the game mode as it was
		if (bShow) CMApp.inst.SetGameMode(gEnum.GAME_MODE.SINGLE_RANK);
	}

	void OnClickGameStart()
	{
		m_PopupGameStart.ShowGameStart(this);
	}
}

public class CMUi1MainRoomQuest : CMUi1MainRoom
{
	public void ShowWindow(bool bShow)
	{
		gameObject.SetActive(bShow);
		if (bShow) CMApp.inst.SetGameMode(gEnum.GAME_MODE.SINGLE_QUEST);
	}
}

// the match room: the players who joined, the countdown and the start
public class CMUi1MainRoomMatch : MonoBehaviour
{
	public static CMUi1MainRoomMatch inst = null;
	public UILabel m_LabelCount;
	public bool m_bMaster;
	/// <summary>
	/// -1 marks that no countdown runs; CommandStopCounting puts it back and clears the label
	/// </summary>
	public int m_nStartCount = -1;

	void Awake()
	{
		inst = this;
	}

	public void ShowWindow(bool bShow)
	{
		gameObject.SetActive(bShow);
		if (bShow) CMApp.inst.SetGameMode(gEnum.GAME_MODE.MULIT_MATCH);
	}

	public void CommandJoinRoom(bool bMaster)
	{
		m_bMaster = bMaster;
	}

	public void CommandJoinOther()
	{
	}

	public void CommandLeaveRoom()
	{
		CMUiMainManager.inst.SetMainPage(gEnum.UIMAIN_PAGE.LOBBY);
	}

	public void CommandChangedMaster(bool bMeMaster)
	{
		m_bMaster = bMeMaster;
	}

	public void CommandLeaveOther(int nCloudActorId)
	{
		CMApp.playerData.m_MyPlayerMatchInfos.PlayerRemove(nCloudActorId);
	}

	// a player's info came (the sender's own too): it goes to the match roster
	public void CommandPlayerInfo(bool bIsMy, int nCloudActorId, int nSlotIndex, string userName, int userClass, int userRank, int userPoint,
		gEnum.CHAR_CODE charCode, byte nCharAttackLevel, byte nCharSkillLevel, gEnum.WAND_CODE wandCode, byte nWandLevel,
		gEnum.CHAR_CODE wings0Code, gEnum.WINGS_CLASS wings0Class, byte wings0Level, gEnum.CHAR_CODE wings1Code, gEnum.WINGS_CLASS wings1Class, byte wings1Level,
		gEnum.CHAR_CODE wings2Code, gEnum.WINGS_CLASS wings2Class, byte wings2Level, gEnum.CHAR_CODE wings3Code, gEnum.WINGS_CLASS wings3Class, byte wings3Level)
	{
		// a repeated actor id is ignored, so the first info received for a player stands
		if (CMApp.playerData.m_MyPlayerMatchInfos.PlayerGetByCloudActorId(nCloudActorId) != null) return;
		CMMatchPlayerInfo info = new CMMatchPlayerInfo();
		info.SetUserInfo(nCloudActorId, bIsMy, userName, userClass, userRank, userPoint);
		info.SetCharInfo(charCode, nCharAttackLevel, nCharSkillLevel);
		info.SetWandInfo(wandCode, nWandLevel);
		// the first three wings slots are attack wings at index 0 to 2; the fourth is the single
		// buff wings
		info.SetAttWingsInfo(0, gEnum.WINGS_TYPE.ATTACK, wings0Code, wings0Class, wings0Level);
		info.SetAttWingsInfo(1, gEnum.WINGS_TYPE.ATTACK, wings1Code, wings1Class, wings1Level);
		info.SetAttWingsInfo(2, gEnum.WINGS_TYPE.ATTACK, wings2Code, wings2Class, wings2Level);
		info.SetBufWingsInfo(gEnum.WINGS_TYPE.BUFF, wings3Code, wings3Class, wings3Level);
		CMApp.playerData.m_MyPlayerMatchInfos.PlayerAdd(nSlotIndex, info);
	}

	public void CommandStartCounting(int nStartCount)
	{
		m_nStartCount = nStartCount;
		if (m_LabelCount != null) m_LabelCount.text = nStartCount.ToString();
	}

	public void CommandStopCounting()
	{
		m_nStartCount = -1;
		if (m_LabelCount != null) m_LabelCount.text = string.Empty;
	}

	public void CommandGameStart(int nGameStageNum)
	{
		CMApp.inst.SetGameMode(gEnum.GAME_MODE.MULIT_MATCH);
		// a match always uses episode 1 with the stage number the command carries
		CMApp.inst.SetGameStage(1, nGameStageNum);
		CMApp.inst.LoadSceneLoading();
	}
}
