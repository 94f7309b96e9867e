/*
 * Holds multiplayer match state. CMMatchPlayerInfo describes one player: room data from
 * SetUserInfo, equipment nodes that all write into one shared attribute set, network and player
 * state, and, once OnInitPlayer runs, links to the in-game object and network session. The static
 * m_MyInfo points at whichever info was last set up as the local player. CMMyDataMatchModeInfos
 * keeps up to four players in fixed slots and settles slot conflicts by cloud actor id. It also
 * ranks players by map x and checks finish and readiness across all occupied slots.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 1인 플레이어 정보와 캐릭터/완드/윙즈 장비 정보
/// </summary>
public class CMMatchPlayerInfo
{
	public enum NETWORK_STATE { NONE, ROOM_READY, GAME_ENTRY, GAME_READY, DISCONNECTED }
	public enum PLAYER_STATE { NONE, ATTACK, SUFFER, REPAIR, DISCONNECTED }

    /// <summary>
    /// Set by SetUserInfo when bMyInfo is true and never cleared in this class. PlayerMe and
    /// UpdateRanking read it.
    /// </summary>
    public static CMMatchPlayerInfo m_MyInfo = null;

    // 기본정보
    protected bool m_bMyInfo = false;

    public int m_nSlotIndex = 0;
	public int m_nCloudActorId = 0;
	public string m_UserName;
	public int m_nUserClass = 0;
	public int m_nWeekRank = 0;
	public int m_nWeekScore = 0;
    public CMDataPlayerCharNode  m_PlayerChar = null;
    public CMDataWandNode m_PlayerWand = null;
    public CMDataWingsNode m_PlayerBufWings = null;

    // 장착 Wings 의 리스트 
    public List<CMDataWingsNode> m_PlayerAttWingsList = new List<CMDataWingsNode>();
	protected CMMatchPlayerInfo.NETWORK_STATE  m_NetworkState = CMMatchPlayerInfo.NETWORK_STATE.NONE;
    protected CMMatchPlayerInfo.PLAYER_STATE m_PlayerState = CMMatchPlayerInfo.PLAYER_STATE.NONE;

    protected CMCharSkyPlayerObject m_PlayerObject = null;
    protected CMNetServerPlayer m_MatchPlayerSession = null;
    // 정보 
    protected Vector3 m_PlayerMapPos;
    protected int m_nPlayerRank;

    // 능력치 정보 전체 
    protected CMDataAttrInfos m_PlayerAttrInfos = new CMDataAttrInfos();
    public CMMatchPlayerInfo()
	{
	}


    public bool IsMyInfo() { return m_bMyInfo; }

    public CMCharSkyPlayerObject GetPlayerObject(){ return m_PlayerObject; }
    public CMNetServerPlayer GetMatchPlayerSession() { return m_MatchPlayerSession; }

    public CMDataPlayerCharInfo 	GetCharInfo()	{ return m_PlayerChar.GetGameDataPlayerCharInfo () ; }
	public int GetPlayerRank() { return m_nPlayerRank; }

	public Vector3 GetPlayerMapPos(){ return m_PlayerMapPos; }
	/// <summary>
	/// Screen x is map x minus the elapsed distance. For example, map (120, 30) with 100 elapsed
	/// gives (20, 30, 0), since the Vector2 cast leaves z at 0.
	/// </summary>
	public Vector3 GetPlayerScreenPos(){ return  (Vector3) new Vector2(m_PlayerMapPos.x - CMGameSystem.inst.GetGameElapsedDistance(), m_PlayerMapPos.y); }

    // 사용자 정보 셋팅 처리 
    // 게임이 만들어 지기 전에 대기실에 있을때 사용한다. 
    public void SetUserInfo(int nCloudActorId, bool bMyInfo, string userName, int nUserClass, int nWeekRank, int nWeekScore)
    {
		m_NetworkState = CMMatchPlayerInfo.NETWORK_STATE.ROOM_READY;

		m_nCloudActorId = nCloudActorId ;
        m_bMyInfo = bMyInfo;
		m_UserName = userName ;
		m_nUserClass = nUserClass ;
		m_nWeekRank = nWeekRank;
		m_nWeekScore = nWeekScore ;

        // A call with bMyInfo false does not reset m_MyInfo.
        if (m_bMyInfo)
            m_MyInfo = this;
    }

    public void SetCharInfo(gEnum.CHAR_CODE code, int nCharAttackLevel, int nCharSkillLevel)
    {
        // Each call replaces the previous character node.
        m_PlayerChar = new CMDataPlayerCharNode();
        m_PlayerChar.SetCharInfo(code, nCharAttackLevel, nCharSkillLevel, m_PlayerAttrInfos);
    }

    public void SetWandInfo(gEnum.WAND_CODE code, int nWandLevel)
    {
        m_PlayerWand = new CMDataWandNode();
        m_PlayerWand.SetWandInfo(code, nWandLevel, m_PlayerAttrInfos);
    }


    public void SetAttWingsInfo(int nIndex, gEnum.WINGS_TYPE wingsType, gEnum.CHAR_CODE code, gEnum.WINGS_CLASS wingsClass, int wingsLevel)
    {
        // A NONE code is ignored. Every other call appends, and nothing in this class clears the
        // list, so repeated setup adds more entries.
        if (code == gEnum.CHAR_CODE.NONE)
            return;

        CMDataWingsNode newWingsNode = new CMDataWingsNode();
        newWingsNode.SetWingsInfo(wingsType, code, wingsClass, wingsLevel, m_PlayerAttrInfos);
        m_PlayerAttWingsList.Add(newWingsNode);
    }


    public void SetBufWingsInfo(gEnum.WINGS_TYPE wingsType, gEnum.CHAR_CODE code, gEnum.WINGS_CLASS wingsClass, int wingsLevel)
    {
        // A NONE code removes the buff wings; UpdateCurrentAttrInfo then passes code 0.
        if (code == gEnum.CHAR_CODE.NONE)
        {
            m_PlayerBufWings = null;
            return;
        }

        m_PlayerBufWings = new CMDataWingsNode();       
        m_PlayerBufWings.SetWingsInfo(wingsType, code, wingsClass, wingsLevel, m_PlayerAttrInfos);
        
    }


	public void SetNetworkState( CMMatchPlayerInfo.NETWORK_STATE networkState )
	{
		Debug.Log("CMMatchPlayerInfo.SetNetworkState - " + networkState + " " + m_UserName) ;
		m_NetworkState = networkState;
	}

	public CMMatchPlayerInfo.NETWORK_STATE GetNetworkStage( )
	{
		// NONE, ROOM_READY and GAME_ENTRY are returned as stored. From GAME_READY on, a
		// disconnected session is reported as DISCONNECTED whatever the stored state.
		if ( m_NetworkState < CMMatchPlayerInfo.NETWORK_STATE.GAME_READY )
			return m_NetworkState;

        if (m_MatchPlayerSession != null && m_MatchPlayerSession.IsDisconnected())
                return CMMatchPlayerInfo.NETWORK_STATE.DISCONNECTED ;

		return m_NetworkState ;
	}

	public CMMatchPlayerInfo.PLAYER_STATE GetPlayerState(	 )	{		return m_PlayerState ;	}


    public void SyncPlayerGameInfo(Vector2 mapPos, float fHp, float fMp)
    {
        m_PlayerMapPos = mapPos;

        // Only the local player pushes position, HP and MP to its session. This needs OnInitPlayer
        // to have set the session first.
        if (IsMyInfo())
            m_MatchPlayerSession.SetPlayerMatchInfo( mapPos.x, mapPos.y, fHp, fMp );
    }

    public void SyncPlayerCommand(CMNetServerPlayer.PLAYER_COMMAND cmd, gEnum.CHAR_CODE skwCode)
    {
        // Sends the position last stored by SyncPlayerGameInfo. It needs the session from
        // OnInitPlayer, for any player.
        m_MatchPlayerSession.SendPlayerCommand(m_PlayerMapPos.x, m_PlayerMapPos.y, cmd, (int)skwCode );
    }

    public void UpdateCurrentAttrInfo()
    {
        gEnum.CHAR_CODE[] wingsInfo = new gEnum.CHAR_CODE[m_PlayerAttWingsList.Count];
        for (int i = 0; i < m_PlayerAttWingsList.Count; i++)
        {
            wingsInfo[i] = m_PlayerAttWingsList[i].m_Code;
        }

        // Character and wand must already be set, because their codes are read without a null
        // check.
        int nBufWingsCode = ( m_PlayerBufWings == null) ? 0 : (int)m_PlayerBufWings.m_Code;
        m_PlayerAttrInfos.UpdateAttrInfo(m_PlayerChar.m_Code, m_PlayerWand.m_Code, wingsInfo, (gEnum.CHAR_CODE)nBufWingsCode);
    }

    public void OnChangeRank(int nNewRank)
    {
        m_nPlayerRank = nNewRank;
    }

    public void OnInitMatch(CMCharSkyPlayerObject playerObj, CMNetServerPlayer matchPlayerSession)
    {
        Debug.Log("CMMatchPlayerInfo.OnInitMatch - " + m_UserName);
        // Only links the object to this info; the object and session are stored later by
        // OnInitPlayer.
        playerObj.SetMatchPlayerInfo(this);
    }

    public void OnInitPlayer(CMCharSkyPlayerObject playerObj, CMNetServerPlayer matchPlayerSession)
    {
        Debug.Log("CMMatchPlayerInfo.OnInitPlayer - " + m_UserName);

        // Stored first, because the calls below and later getters read them back.
        m_PlayerObject = playerObj;
        m_MatchPlayerSession = matchPlayerSession;

        matchPlayerSession.SetMatchPlayerInfo(this);
        playerObj.SetMatchPlayerChar();

        // Only the local player reports loading done to the cloud connection and switches input to
        // match its wand.
        if (m_bMyInfo)
		{
			CMNetCloudConnect.inst.Send_PlayerGameLoadingOk();
            CMInputManager.inst.ChangeInputType(m_PlayerWand.m_Code);
		}

        float levelhprate;
        m_PlayerChar.GetCharLevelWithAttachAttr(gEnum.CHARATTR_CODE.LEVEL_HP_MAXRATE, out levelhprate);
        float levelmprate;
        m_PlayerChar.GetCharLevelWithAttachAttr(gEnum.CHARATTR_CODE.LEVEL_MP_MAXRATE, out levelmprate);

        // The level HP and MP rates come back through out parameters from the character node.
        m_PlayerObject.SetEnergyLevelRate(levelhprate, levelmprate);


		// Cooltime buttons are added for the local player only. The second argument comes from the
		// MP-use settings for break, skill and wings, and is fixed at 0 for move and 0.5 for
		// booster. Each attack wings entry gets its own button.
		if (IsMyInfo())
		{
			CMUiCooltimeManager.inst.AddButton(CMUiCooltimeButton.CONTROL_TYPE.LEFT_MOVE, 0f, gEnum.WINGS_TYPE.NONE, gEnum.CHAR_CODE.NONE);
			CMUiCooltimeManager.inst.AddButton(CMUiCooltimeButton.CONTROL_TYPE.RIGHT_BOOSTER, 0.5f, gEnum.WINGS_TYPE.NONE, gEnum.CHAR_CODE.NONE);
			CMUiCooltimeManager.inst.AddButton(CMUiCooltimeButton.CONTROL_TYPE.RIGHT_BREAK, CMGameData.inst.m_PlayerCharList.m_fMpUseBreak, gEnum.WINGS_TYPE.NONE, gEnum.CHAR_CODE.NONE);
			CMUiCooltimeManager.inst.AddButton(CMUiCooltimeButton.CONTROL_TYPE.CHAR_SKILL, CMApp.playerData.m_MyUserInfos.GetCurrentCharInfo().GetSkillMp (true ) , gEnum.WINGS_TYPE.NONE, gEnum.CHAR_CODE.NONE);

			// 장착된 Wings
			foreach (CMDataWingsNode wnode in m_PlayerAttWingsList)
				CMUiCooltimeManager.inst.AddButton(CMUiCooltimeButton.CONTROL_TYPE.WINGS_ATTACK, CMGameData.inst.m_PlayerCharList.m_fMpUseWings, wnode.m_WingsType, wnode.m_Code) ;
		}
    }

    public void OnSessionDisconnect()
    {
        // The player object must be set by OnInitPlayer before this runs.
        m_PlayerState = CMMatchPlayerInfo.PLAYER_STATE.DISCONNECTED;
        GetPlayerObject().SetMatchDisconnected();
    }
}

public class CMMyDataMatchModeInfos : CMMyDataModeInfos  
{
    /// <summary>
    /// The slot array is created with a literal 4 and recreated with this constant in
    /// OnInitGameMode.
    /// </summary>
    protected const int m_nMaxMatchPlayerCount = 4;

    protected int m_nHighScore;
    protected float m_fCurrentScore;


    /// <summary>
    /// The index is the slot number, and null means the slot is free.
    /// </summary>
    protected CMMatchPlayerInfo[] m_MatchPlayerInfoArray = new CMMatchPlayerInfo[4];
    protected List<CMMatchPlayerInfo> m_MatchPlayerRankList = new List<CMMatchPlayerInfo>();
	

	public CMMyDataMatchModeInfos ()
	{
        m_GameMode = gEnum.GAME_MODE.MULIT_MATCH;
	}

	public float gameIncScore( float fIncScore )
	{
		if( m_GameMode != CMApp.inst.GetCurrentGameMode())
            Debug.LogWarning(string.Format("{0} {1}", "맞는 게임모드용 접근이 아니다.", m_GameMode) );
		m_fCurrentScore +=  fIncScore ;
		CMUiGameManager.inst.SetScore( m_fCurrentScore );
		return m_fCurrentScore ;
	}
	public int GetHighScore() {	return m_nHighScore ; }

    public int PlayerMaxCount() { return m_nMaxMatchPlayerCount; }


    /// <summary>
    /// 매치 플레이어 추가.
    /// 네트워크 버전에서만 동작
    /// </summary>
    /// <param name="nSlotIndex"></param>
    /// <param name="matchPlayerInfo"></param>
    public void PlayerAdd(int nSlotIndex, CMMatchPlayerInfo matchPlayerInfo)
    {
        // Rule: a lower cloud actor id wins a contested slot, and the displaced player is placed
        // again by a recursive call.
        CMMatchPlayerInfo rejectPlayerInfo = null;

        // A negative index means any slot. Otherwise nSlotIndex must be below the array length.
        if (0 <= nSlotIndex)
        {
            // Free slot: the player simply takes it.
            if (m_MatchPlayerInfoArray[nSlotIndex] == null)
            {
                m_MatchPlayerInfoArray[nSlotIndex] = matchPlayerInfo;
                m_MatchPlayerInfoArray[nSlotIndex].m_nSlotIndex = nSlotIndex;
            }
            else if (matchPlayerInfo.m_nCloudActorId < m_MatchPlayerInfoArray[nSlotIndex].m_nCloudActorId)
            {
                // The occupant has a higher id, so the new player takes the slot. Say slot 1 holds
                // id 7 and id 5 arrives: 5 takes slot 1 and 7 is re-added below.
                rejectPlayerInfo = m_MatchPlayerInfoArray[nSlotIndex];
                m_MatchPlayerInfoArray[nSlotIndex] = matchPlayerInfo;
                m_MatchPlayerInfoArray[nSlotIndex].m_nSlotIndex = nSlotIndex;
            }
            else
            {
                // The break follows the null check, so only the first occupied slot is compared,
                // not every slot.
                for (int sidx = 0; sidx < m_MatchPlayerInfoArray.Length; sidx++)
                {
                	if (m_MatchPlayerInfoArray[sidx] != null)
                	{
		                if (matchPlayerInfo.m_nCloudActorId < m_MatchPlayerInfoArray[sidx].m_nCloudActorId)
		                {
		                    rejectPlayerInfo = m_MatchPlayerInfoArray[sidx];
		                    m_MatchPlayerInfoArray[sidx] = matchPlayerInfo;
		                    m_MatchPlayerInfoArray[sidx].m_nSlotIndex = sidx;
		                }
                        break;
                    }
                }

                // No swap happened, so the player goes to the first free slot.
                if (rejectPlayerInfo == null)
                    PlayerAdd(-1, matchPlayerInfo);
            }
        }
        else
        {
            for (int sidx = 0; sidx < m_MatchPlayerInfoArray.Length; sidx++)
            {
                if (m_MatchPlayerInfoArray[sidx] == null)
                {
                    m_MatchPlayerInfoArray[sidx] = matchPlayerInfo;
                    m_MatchPlayerInfoArray[sidx].m_nSlotIndex = sidx;
                    break;
                }
            }
            // If all four slots are taken, the player is not stored anywhere.
            return;
        }

        
        // The displaced player retries the same requested slot, which now holds a lower id, so it
        // reaches the scan or fallback. Continuing the example, 7 is compared with the first
        // occupied slot; if that holds 9, 7 takes it and 9 is re-added the same way.
        if ( rejectPlayerInfo != null )
            PlayerAdd(nSlotIndex, rejectPlayerInfo);
    }

    /// <summary>
    /// Clears every slot holding that id; the rank list and m_MyInfo are not touched.
    /// </summary>
    public void PlayerRemove(int nCloudActorId)
    {
        for (int sidx = 0; sidx < m_MatchPlayerInfoArray.Length; sidx++)
        {
            if (m_MatchPlayerInfoArray[sidx] != null &&
                m_MatchPlayerInfoArray[sidx].m_nCloudActorId == nCloudActorId)
            {
                m_MatchPlayerInfoArray[sidx] = null;
            }
        }
    }

    public CMMatchPlayerInfo PlayerMe()
    {
        return CMMatchPlayerInfo.m_MyInfo;
    }

    public CMMatchPlayerInfo PlayerGetBySlotIndex(int nSlotIndex)
    {
        // Returns null for a free slot.
        return m_MatchPlayerInfoArray[nSlotIndex];
    }

    public CMMatchPlayerInfo PlayerGetByCloudActorId(int nCloudActorId)
    {
        for (int sidx = 0; sidx < m_MatchPlayerInfoArray.Length; sidx++)
        {
            if (m_MatchPlayerInfoArray[sidx] != null &&
                m_MatchPlayerInfoArray[sidx].m_nCloudActorId == nCloudActorId)
            {
                return m_MatchPlayerInfoArray[sidx];
            }
        }
        return null;
    }


    public CMMatchPlayerInfo PlayerGetByUserName(string userName)
    {
        for (int sidx = 0; sidx < m_MatchPlayerInfoArray.Length; sidx++)
        {
            if (m_MatchPlayerInfoArray[sidx] != null &&
                m_MatchPlayerInfoArray[sidx].m_UserName == userName)
            {
                return m_MatchPlayerInfoArray[sidx];
            }
        }
        return null;
    }

    /// <summary>
    /// Free slots are skipped. The result is true only when every occupied slot reports GAME_READY
    /// or DISCONNECTED through GetNetworkStage, which includes the session disconnect check.
    /// </summary>
    public bool IsAllPlayerReadyOk()
    {
        for (int sidx = 0; sidx < m_MatchPlayerInfoArray.Length; sidx++)
        {
            if (m_MatchPlayerInfoArray[sidx] != null &&
                m_MatchPlayerInfoArray[sidx].GetNetworkStage() != CMMatchPlayerInfo.NETWORK_STATE.GAME_READY &&
                m_MatchPlayerInfoArray[sidx].GetNetworkStage() != CMMatchPlayerInfo.NETWORK_STATE.DISCONNECTED)
            {
                return false;
            }
        }
        Debug.Log("CMMyDataMatchModeInfos.IsAllPlayerReadyOk - true");
        return true;
    }

    public List<CMMatchPlayerInfo> GetMatchPlayerRankList()
    {
        return m_MatchPlayerRankList;
    }

    /// <summary>
    /// Insertion sort by map x, highest first, rebuilt on each call. Ranks are then assigned from
    /// 1, and the local player's rank is returned, so m_MyInfo must be set.
    /// </summary>
    public int UpdateRanking()
    {
        m_MatchPlayerRankList.Clear();

        for (int sidx = 0; sidx < m_MatchPlayerInfoArray.Length; sidx++)
        {
            if (m_MatchPlayerInfoArray[sidx] != null)
            {
                int nInsertIdx;
                for (nInsertIdx = 0; nInsertIdx <m_MatchPlayerRankList.Count; nInsertIdx ++)
                {
                    // The comparison is strict, so ties keep slot order. Slots with x 50, 80, 80
                    // give the order slot 1, slot 2, slot 0 and ranks 1, 2, 3.
                    if (m_MatchPlayerRankList[nInsertIdx].GetPlayerMapPos().x < m_MatchPlayerInfoArray[sidx].GetPlayerMapPos().x)
                    {
                        break;
                    }
                }

                m_MatchPlayerRankList.Insert(nInsertIdx, m_MatchPlayerInfoArray[sidx]);
            }
        }

        for (int ridx = 0; ridx < m_MatchPlayerRankList.Count; ridx++)
        {
            m_MatchPlayerRankList[ridx].OnChangeRank(ridx + 1);
        }

        return CMMatchPlayerInfo.m_MyInfo.GetPlayerRank();
    }

	public bool IsFinish( float fMapDist )
	{
		// The finish line is the map distance plus the start line position. The method returns
		// true as soon as any occupied slot's player is at or beyond it.
		float fFinish = fMapDist + CMGameSystem.inst.GetStartLinePos () ;
        for (int sidx = 0; sidx < m_MatchPlayerInfoArray.Length; sidx++)
        {
            if (m_MatchPlayerInfoArray[sidx] != null)
            {
                if (fFinish <= m_MatchPlayerInfoArray[sidx].GetPlayerMapPos().x )
                {
                    return true;
                }
            }
        }

        return false ;
    }


	/// <summary>
	///  매치모드 게임 블로이 유효 제어 
	/// </summary>
	public override void OnInitGameMode()
	{
		base.OnInitGameMode ();
        // A fresh array removes every player from the slots; the rank list is not cleared here.
        m_MatchPlayerInfoArray = new CMMatchPlayerInfo[m_nMaxMatchPlayerCount];
    }


    public override void OnReadyGameMode()
    {
        base.OnReadyGameMode();
    }

    /// <summary>
    /// 매치 모드 종료 
    /// </summary>
    /// <param name="bPlayerDied"></param>
    /// <param name="fEndHpRatio"></param>
    public override void OnEndGameMode(bool bPlayerDied, float fEndHpRatio)
    {
        base.OnEndGameMode(bPlayerDied, fEndHpRatio);

        // The match result screen gets score, money, key and max combo; nothing is sent to the
        // server here.
        CMUiGameManager.inst.m_ResultManager.ShowResultMatch(m_fCurrentScore, m_nCurrentMoney, m_nCurrentKey, m_nCurrentMaxCombo);
    }

    public bool OnLoadProfile()
    {
        // Only the high score is persisted for match mode.
        m_nHighScore = NcPlayerPrefs.GetInt("m_MyPlayerMatchList_nHighScore", m_nHighScore);
        return true;
    }

    public bool OnResUserInfo(SimpleJson.JsonObject packet)
    {
        // Always returns false, whatever the packet.
        return false;
    }


    public void OnSaveProfile()
    {
        NcPlayerPrefs.SetInt("m_MyPlayerMatchList_nHighScore", m_nHighScore);    
    }
}
