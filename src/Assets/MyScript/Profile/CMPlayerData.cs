/*
 * Holds the local player's profile in one Unity component: option flags, login binding, tutorial
 * progress, the friend list and a set of per-area data objects for characters, wands, wings,
 * items, game modes, shop packages and config. Top-level values are read and written through
 * NcPlayerPrefs under keys named after their fields. Loading and saving fan out from OnLoadProfile
 * and OnSaveProfile to each data object's own OnLoadProfile/OnSaveProfile. Server responses are
 * routed to the same data objects; afterwards the main UI is refreshed if CMUiMainManager.inst
 * exists, and otherwise only the attribute cache is rebuilt by UpdateCurrentAttrInfo. Game flow
 * goes through OnReadyGame, OnLoadGame and OnEndGame, each dispatching on the current game mode;
 * OnEndGame restores the character code that OnLoadGame captured, so it relies on OnLoadGame
 * having run first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using gEnum;
using SimpleJson;
using BRIVABEX;


public class CMPlayerData : MonoBehaviour
{
    public bool m_bLoadingProfile = true;

    //NcPlayerPrefs 에 저장
    protected int m_nCurrentProfileVer = 4;
    /// <summary>
    /// Persisted under the key m_bOptionMusic; change it through optionSetMusic so that the live
    /// audio components follow the flag.
    /// </summary>
    public bool m_bOptionMusic = true;
    public bool m_bOptionPush = true;
    /// <summary>
    /// Read back from prefs in OnLoadProfile only when m_bFirstLogin is false; on a first login it
    /// keeps this empty default.
    /// </summary>
    public string m_UserID = string.Empty;

    /// <summary>
    /// Each data object below handles its own prefs; OnLoadProfile and OnSaveProfile call them in a
    /// fixed sequence.
    /// </summary>
    public CMMyDataUserInfos m_MyUserInfos = new CMMyDataUserInfos();
	public CMMyDataPlayerCharInfos m_MyPlayerCharInfos = new CMMyDataPlayerCharInfos();
    public CMMyDataWandInfos m_MyPlayerWandInfos = new CMMyDataWandInfos();
    public CMMyDataWingsInfos m_MyPlayerWingsInfos = new CMMyDataWingsInfos();
    public CMMyDataItemInfos m_MyPlayerItemInfos = new CMMyDataItemInfos();
    /// <summary>
    /// Derived data, rebuilt by UpdateCurrentAttrInfo from the current character, wand and wing
    /// slots; OnSaveProfile does not save it and OnLoadProfile does not load it.
    /// </summary>
    public CMDataAttrInfos m_MyPlayerAttrInfos = new CMDataAttrInfos();
    public CMMyDataMissionInfos m_MyPlayerMissionInfos = new CMMyDataMissionInfos();
    public CMMyDataGuideEvent m_MyPlayerGuideEvent = new CMMyDataGuideEvent();
    public CMServerConfig m_ServerConfig = new CMServerConfig();

    public CMMyDataDailyInfo m_MyDailyInfo = new CMMyDataDailyInfo();
    public CMConfigInfo m_ConfigInfo = new CMConfigInfo();

    public CMMyDataEpisodeModeInfos m_MyPlayerEpisodeInfos = new CMMyDataEpisodeModeInfos();
    public CMMyDataQuestModeInfos m_MyPlayerQuestInfos = new CMMyDataQuestModeInfos();
    public CMMyDataStageModeInfos m_MyPlayerStageInfos = new CMMyDataStageModeInfos();
    public CMMyDataMatchModeInfos m_MyPlayerMatchInfos = new CMMyDataMatchModeInfos();
    public CMMyDataPayInfos m_MyPayInfos = new CMMyDataPayInfos();
    /// <summary>
    /// Hidden from the Unity inspector while staying public to code; CheckButtonFlashsaleEnable
    /// queries it.
    /// </summary>
    [HideInInspector]
    public CMMyDataShopPackageInfos m_MyPlayerShopPackageInfos = new CMMyDataShopPackageInfos();
    
    /// <summary>
    /// m_Notice and m_NoticeVer are saved in OnSaveProfile and reloaded in OnLoadProfile;
    /// m_bNoticeAlreadyShow is not persisted here.
    /// </summary>
    public string m_Notice = string.Empty;
    public int m_NoticeVer = 0;
    public bool m_bNoticeAlreadyShow = false;

    /// <summary>
    /// Persisted with the profile; CheckButtonFlashsaleEnable requires it to be greater than zero.
    /// </summary>
    public long m_Timestamp = 0;
    // RESP_MAIN_PAGE_NEO
    public int m_LoginBindType = 0;   // 0: 'UDID' = 미연동 계정, 1: 'FACEBOOK_GUEST' = 페이스북, 2: 'APPLE_GUEST' = 애플
    public string m_LoginBindVal = string.Empty;     // Ver.2 계정 코드 1.1.4 버전부터는 FACEBOOK_GUEST, APPLE_GUEST 로 변경

    // 첫 플레이 날짜를 저장
    private long m_activateTime = 0;
    /// <summary>
    /// Loaded with a default of 0 and written immediately by SetEnterGameTimes.
    /// </summary>
    public int m_enter_game_times = 0;
    // Update Game
    public bool m_bUpdateRankList = false;
    /// <summary>
    /// This class only raises these friend and rank dirty flags to true, in AddNewFriend and
    /// DeleteFriend; nothing here clears them.
    /// </summary>
    public bool m_bUpdateFriendList = false;
    public bool m_bUpdateFriendMessageNum = false;
    public bool m_bUpdateFriendAchievement = false;

    public bool m_bUpdateMessageList = false;
    public bool m_bUpdateLobbyMessageNum = false;
    public bool m_bUpdateLobbyMissionOKNum = false;
    public int m_nUpdateNewMessageNumE = -1;
    public int m_nUpdateNewMessageNumI = -1;
    public int m_nUpdateMissionOKNum = -1;
    /// <summary>
    /// Stays null until UpdateFriends receives a non-null array. AddNewFriend and DeleteFriend read
    /// its Length, so UpdateFriends must have run before either is called.
    /// </summary>
    public CMUserScoreInfo[] m_MyUserFriendArray = null;
    public bool m_bUpdateSetupInfo = false;
    public NOTIFY_Info[] m_MessageArray = null;
    public bool m_bUpdateEpisodeList = false;

    // Current Game Conditon
    public long m_nStartPlayKey = 0; 
    public int m_nPlayReliveCount = 0;
    /// <summary>
    /// Snapshot taken in OnLoadGame and written back in OnEndGame, so character changes made during
    /// a run do not outlive it.
    /// </summary>
    protected CHAR_CODE m_StartCharCode = CHAR_CODE.sunny; // start play 시 저장
	public int m_nTotalPlayCount = 0;
    /// <summary>
    /// Set by OnChangeStage. Group 1, stage 1 disables both touch revive and touch flying.
    /// </summary>
    public int m_nCurrentGroupNum = 1;
    public int m_nCurrentStageNum = 1;

    /// <summary>
    /// The setter writes the pref and saves the profile only when the value actually changes, so
    /// assigning the same value does nothing.
    /// </summary>
    public bool FirstTouchFlying { get {
            return m_bFirstTouchFlying;
        }
        set {

            if (m_bFirstTouchFlying != value)
            {

                m_bFirstTouchFlying = value;
                // 이전값과 변경이 있다면 저장
                NcPlayerPrefs.SetBool("m_bFirstTouchFlying", value);
                CMApp.inst.SaveProfile();
            }

        } }

    /// <summary>
    /// Counts m_testtimes down by one per call and returns the remaining count, stopping at 0. For
    /// example, the default of 50 gives 49 on the first call; once it reaches 0, calls return 0 and
    /// write nothing. Each decrement is written to prefs, with no SaveProfile call.
    /// </summary>
    public int TestStart()
    {
        if (m_testtimes<=0)
        {
            return m_testtimes;
        }
        else
        {

            m_testtimes -= 1;
            
            NcPlayerPrefs.SetInt("m_testtimes", m_testtimes);
            return m_testtimes;
        }
    }

    /// <summary>
    /// Records the first-play time once, as milliseconds since the epoch, then saves. Later calls
    /// find a non-zero value and do nothing.
    /// </summary>
    public void SaveActivateTime()
    {
        if (this.m_activateTime == 0)
        {
            this.m_activateTime = DateTime.Now.TotalMillisecondsSinceEpoch();
            NcPlayerPrefs.SetLong("m_activateTime", this.m_activateTime);
            CMApp.inst.SaveProfile();
        }
    }

    // 첫 접속인지 체크합니다. (로컬 저장)
    public bool IsNewUser()
    {
        // The user counts as new until 23:59:59 on the local date of the stored first-play time.
        // For example, a first play at 10:00 returns true until 23:59:59 that same day.
        DateTime firstplay = CMUtils.CreateByMillisecondsSinceEpoch(this.m_activateTime);
        DateTime onedayafter = new DateTime(firstplay.Year, firstplay.Month, firstplay.Day, 23, 59, 59);

        return DateTime.Now < onedayafter;
    }

    /// <summary>
    /// Updates the field, writes its pref and saves the profile straight away.
    /// </summary>
    public void SetEnterGameTimes(int t)
    {
        this.m_enter_game_times = t;
        NcPlayerPrefs.SetInt("m_enter_game_times", m_enter_game_times);
        CMApp.inst.SaveProfile();
    }

    // 최초 로그인 인지 체크합니다.
    public bool m_bFirstLogin = true;
    /// <summary>
    /// Once this is saved as false, the next OnLoadProfile also restores the user ID, the bind info
    /// and every per-area data object.
    /// </summary>
    public void SetFirstLogin( bool first )
    {
        this.m_bFirstLogin = first;
        NcPlayerPrefs.SetBool("m_bFirstLogin", first );
        CMApp.inst.SaveProfile();
    }
    /// <summary>
    /// SetUserID, SetLoginBindType and SetLoginBindValue write their pref keys but, unlike
    /// SetFirstLogin, do not call CMApp.inst.SaveProfile.
    /// </summary>
    public void SetUserID(string USER_ID)
    {
        m_UserID = USER_ID;
        NcPlayerPrefs.SetString("m_UserID", USER_ID);
    }
    public void SetLoginBindType(int bindType)
    {
        m_LoginBindType = bindType;
        NcPlayerPrefs.SetInt("m_LoginBindType", bindType);
    }
    public void SetLoginBindValue(string bindValue)
    {
        m_LoginBindVal = bindValue;
        NcPlayerPrefs.SetString("m_LoginBindVal", bindValue);
    }


    //첫 터치 플라잉이 플레이인지 체크.
    private bool m_bFirstTouchFlying = true;

    /// <summary>
    /// Persists the flag, then applies it to whichever audio exists. Both singletons are
    /// null-checked because the lobby UI and the game scene may not be loaded. Enabling music
    /// restarts the lobby track with Play, while the in-game BGM component is only enabled or
    /// disabled.
    /// </summary>
    public void optionSetMusic(bool bEnable)
    {
        m_bOptionMusic = bEnable;
        NcPlayerPrefs.SetBool("m_bOptionMusic", m_bOptionMusic);

        if (null != CMUiMainManager.inst)
        {
            CMUiMainManager.inst.m_Music.enabled = m_bOptionMusic;
            if (m_bOptionMusic)
                CMUiMainManager.inst.m_Music.Play();
        }

        if (null != CMGameMain.inst)
        {
            // Bgm
            CMGameMain.inst.m_BgmSound.enabled = m_bOptionMusic;
        }
    }

    /// <summary>
    /// Only stores and persists the flag; nothing else in this class reacts to it.
    /// </summary>
    public void optionSetPush(bool bEnable)
    {
        m_bOptionPush = bEnable;

        NcPlayerPrefs.SetBool("m_bOptionPush", m_bOptionPush);
    }

	// Update is called once per frame
	void Update () {
	    
	}

	// Battle Init
	public void OnReadyGame( GAME_MODE gameMode)
	{
		// The level is prepared first. The switch below reads the mode from
		// CMApp.inst.GetCurrentGameMode(), not from the gameMode argument, and modes other than
		// the four listed get no per-mode initialisation.
		CMGameLevel.inst.OnReadyGame (gameMode);

		switch (CMApp.inst.GetCurrentGameMode())
		{
		case GAME_MODE.SINGLE_RANK:
			m_MyPlayerEpisodeInfos.OnInitGameMode();
			break;
        case GAME_MODE.SINGLE_QUEST:
            m_MyPlayerQuestInfos.OnInitGameMode();
            break;
        case GAME_MODE.SINGLE_STAGE:
            m_MyPlayerStageInfos.OnInitGameMode();
            break;
		case GAME_MODE.MULIT_MATCH:
			m_MyPlayerMatchInfos.OnInitGameMode();
			break;
		}
	}
	/// <summary>
	/// The order is level load, then the character snapshot, then mode-specific ready, then
	/// recording the group and stage through OnChangeStage.
	/// </summary>
	public void OnLoadGame( int nMapGroupNum, int nMapStageNum ){
        CMGameLevel.inst.OnLoadGame(nMapGroupNum, nMapStageNum);

        // 처음 캐릭정보 저장하기
        m_StartCharCode = CMApp.playerData.m_MyUserInfos.m_CurrentCharCode; // 시작 시에 저장

        switch (CMApp.inst.GetCurrentGameMode())
		{
		case GAME_MODE.SINGLE_RANK:
			m_MyPlayerEpisodeInfos.OnReadyGameMode();
			break;
        case GAME_MODE.SINGLE_QUEST:
            m_MyPlayerQuestInfos.OnReadyGameMode();
            break;
        case GAME_MODE.SINGLE_STAGE:
            m_MyPlayerStageInfos.OnReadyGameMode();
            break;
        case GAME_MODE.MULIT_MATCH:
			m_MyPlayerMatchInfos.OnReadyGameMode();
			break;
		}

		OnChangeStage (nMapGroupNum, nMapStageNum);
    }

	// Player
	public void OnInitPlayer(CMCharObject playerObj)
    {
		// playerObj must be a CMCharSkyPlayerObject: the as-cast yields null otherwise, and
		// SetEnergyLevelRate below would then throw.
		CMCharSkyPlayerObject skbj = playerObj as CMCharSkyPlayerObject;
        CMInputManager.inst.ChangeInputType(m_MyUserInfos.m_CurrentWandCode);
        // The attribute cache is rebuilt before the level rates are read, so the rates reflect the
        // current character, wand and wings.
        UpdateCurrentAttrInfo();

        float HpLevelRate = 1.0f;
        float MpLevelRate = 1.0f;
        m_MyUserInfos.GetCurrentCharInfo().GetCharLevelWithAttachAttr(CHARATTR_CODE.LEVEL_HP_MAXRATE, out HpLevelRate);
        m_MyUserInfos.GetCurrentCharInfo().GetCharLevelWithAttachAttr(CHARATTR_CODE.LEVEL_MP_MAXRATE, out MpLevelRate);

        // Applies the character-level HP and MP max-rate attributes to the player's energy bars.
        skbj.SetEnergyLevelRate(HpLevelRate, MpLevelRate);
    }
	public void OnChangeStage(int nMapGroupNum, int nMapStageNum)
    {
		m_nCurrentGroupNum = nMapGroupNum;
		m_nCurrentStageNum = nMapStageNum;
	}
    /// <summary>
    /// Hands the result to the level first, then puts back the character code captured in
    /// OnLoadGame. This undoes changes such as OnTempChangeTouchFlyPlayer or OnChangeChar, before
    /// the mode object records the end of the game.
    /// </summary>
    public void OnEndGame(bool bPlayerDied, float fEndHpRatio){
        CMGameLevel.inst.OnEndGame(bPlayerDied, fEndHpRatio);

        // Game 종료 시 사용자정보 초기화 
        CMApp.playerData.m_MyUserInfos.m_CurrentCharCode = m_StartCharCode;

        switch (CMApp.inst.GetCurrentGameMode())
		{
		case GAME_MODE.SINGLE_RANK:
			// 에피소드 업데이트
			m_MyPlayerEpisodeInfos.OnEndGameMode(bPlayerDied, fEndHpRatio);
			break;
        case GAME_MODE.SINGLE_QUEST:
            // 뉴 스토리 업데이트
            m_MyPlayerQuestInfos.OnEndGameMode(bPlayerDied, fEndHpRatio);
            break;
        case GAME_MODE.SINGLE_STAGE:
            // 뉴 스토리 업데이트
            m_MyPlayerStageInfos.OnEndGameMode(bPlayerDied, fEndHpRatio);
            break;
        case GAME_MODE.MULIT_MATCH:
			// Match 정보 업데이트
			m_MyPlayerMatchInfos.OnEndGameMode(bPlayerDied, fEndHpRatio);
			break;
		}
	}
    /// <summary>
    /// Loads a bundled texture from Resources at "Photo/" plus the key. The callback runs only when
    /// the texture exists; when it is missing, the caller receives no callback at all.
    /// </summary>
    public void RquestPhoto(string nUserKey, Action<Texture2D>photoTex)
    {
        // ResImages/Photo  폴더 구성 
        // 키값을 파라미터 값으로 넘겨주면 
        // 키 값을 제목으로 한 이미지 파일을 찾아 return 해주는 구조

        string path = "Photo/" + nUserKey;
        Texture2D loadedTexture = Resources.Load<Texture2D>(path);

        if (loadedTexture != null)
        {
            photoTex(loadedTexture);
        }
        else
        {
            return;
        }
    }

    IEnumerator CoRequestPhoto(int nUserKey, Action<Texture2D> photoTex)
    {
        string photoUrl = string.Empty + nUserKey;

        WWW imageWWW = new WWW(photoUrl);
        yield return imageWWW;

        if (string.IsNullOrEmpty(imageWWW.error))
        {
            photoTex(imageWWW.texture);
        }
    }
    #region Profile
    /// <summary>
    /// If the stored profile version is below m_nCurrentProfileVer, every pref is wiped, the
    /// current version is stored and the fields keep their defaults. Otherwise each value is
    /// loaded, and the per-area objects are loaded only for returning logins.
    /// </summary>
    public void OnLoadProfile(){
        int nVersion = NcPlayerPrefs.GetInt("nProfileVersion", 0);

        m_nTotalPlayCount = NcPlayerPrefs.GetInt("m_nTotalPlayCount", m_nTotalPlayCount);
        // Any positive stored play count is replaced by m_nControlHelpShowCount + 1, which marks
        // the game tutorial as done, and 0 stays 0. This runs before the version check, so it
        // applies even when the prefs are then wiped.
        m_nTotalPlayCount = m_nTotalPlayCount > 0 ? CMGameLevel.m_nControlHelpShowCount + 1 : 0;

        if (nVersion < m_nCurrentProfileVer)
        {
            NcPlayerPrefs.DeleteAll();

            NcPlayerPrefs.SetInt("nProfileVersion", m_nCurrentProfileVer);
            CMApp.inst.SaveProfile();
        }
        else
        {
            m_MainTutorialID = (TUTORIAL_ID)NcPlayerPrefs.GetInt("m_MainTutorialID", (int)m_MainTutorialID);
            m_ButtonUpgradeAnimState = NcPlayerPrefs.GetInt("m_ButtonUpgradeAnimState", m_ButtonUpgradeAnimState);

            m_Notice = NcPlayerPrefs.GetString("m_Notice", m_Notice);
            m_NoticeVer = NcPlayerPrefs.GetInt("m_NoticeVer", 0);

            m_Timestamp = NcPlayerPrefs.GetLong("m_Timestamp", 0);

            // 옵션
            optionSetMusic(NcPlayerPrefs.GetBool("m_bOptionMusic", true));
            m_bOptionPush = NcPlayerPrefs.GetBool("m_bOptionPush", true);

            m_bFirstLogin = NcPlayerPrefs.GetBool("m_bFirstLogin", true);
            m_bFirstTouchFlying = NcPlayerPrefs.GetBool("m_bFirstTouchFlying", true);

            m_activateTime = NcPlayerPrefs.GetLong("m_activateTime", 0);
            m_testtimes = NcPlayerPrefs.GetInt("m_testtimes", m_testtimes);
            m_enter_game_times = NcPlayerPrefs.GetInt("m_enter_game_times", 0);

            // The guide event data loads whether or not this is a first login.
            m_MyPlayerGuideEvent.OnLoadProfile();

            // Check Bind Login
            if (!m_bFirstLogin)
            {
                m_UserID = NcPlayerPrefs.GetString("m_UserID");
                m_LoginBindType = NcPlayerPrefs.GetInt("m_LoginBindType");
                m_LoginBindVal = NcPlayerPrefs.GetString("m_LoginBindVal");

                m_MyPlayerEpisodeInfos.OnLoadProfile();
                m_MyPlayerQuestInfos.OnLoadProfile();
                m_MyPlayerStageInfos.OnLoadProfile();
                m_MyPlayerMatchInfos.OnLoadProfile();
                m_MyPlayerMissionInfos.OnLoadProfile();
                m_MyPlayerWandInfos.OnLoadProfile();
                m_MyPlayerWingsInfos.OnLoadProfile();
                m_MyPlayerCharInfos.OnLoadProfile();
                m_MyPlayerItemInfos.OnLoadProfile();
                m_MyUserInfos.OnLoadProfile();
                m_MyDailyInfo.OnLoadProfile();
                m_ConfigInfo.OnLoadProfile();
                m_MyPayInfos.OnLoadProfile();
                m_MyPlayerShopPackageInfos.OnLoadProfile();
                m_ServerConfig.OnLoadProfile();

                // 메인 화면에 반영
                if (null != CMUiMainManager.inst)
                    CMUiMainManager.inst.UpdateMainInfo();
                else
                {
                    UpdateCurrentAttrInfo();
                }
            }
        }
    }
    /// <summary>
    /// A null response is ignored. The list setters run before m_MyUserInfos.OnResUserInfo, and
    /// then the UI or attribute cache is refreshed. The profile is not saved here, and quest, stage
    /// and match data are not touched.
    /// </summary>
    public void OnResUserInfo(ReqMyInfo userData)
    {
        if (null != userData)
        {
            m_MyPlayerCharInfos.OnResUserInfo(userData.data.MY_CHAR_LIST);
            m_MyPlayerItemInfos.OnResUserInfo(userData.data.MY_ITEM_LIST);
            m_MyPlayerEpisodeInfos.OnResUserInfo(userData.data.MY_EPISODE_LIST);
            m_MyPlayerWandInfos.OnResUserInfo(userData.data.MY_WAND_LIST);
            m_MyPlayerWingsInfos.OnResUserInfo(userData.data.MY_WINGS_LIST);
            m_MyPlayerMissionInfos.OnResUserInfo(userData.data.MY_MISSION_LIST);
            // 추가 각자 Player 정보를 추가
            m_MyPlayerShopPackageInfos.OnResUserInfo(userData.data.MY_SHOP_PACKAGE_LIST);

            m_MyUserInfos.OnResUserInfo(userData);
            
            // 메인 화면에 반영
            if (null != CMUiMainManager.inst)
                CMUiMainManager.inst.UpdateMainInfo();
            else
            {
                UpdateCurrentAttrInfo();
            }
        }
    }
    // Single
    public void OnRespRedeemSingle(int coins, int dias, int keys, int energys, CHAR_Info[] redeemChars, WAND_Info[] redeemWands, WINGS_Info[] redeemWings, ITEM_Info[] redeemItems)
    {
        // The single-play and network redeem handlers differ only in which m_MyUserInfos method
        // applies the currency amounts; both save the profile last.
        m_MyPlayerCharInfos.OnResRedeem(redeemChars);
        m_MyPlayerWandInfos.OnResRedeem(redeemWands);
        m_MyPlayerWingsInfos.OnResRedeem(redeemWings);
        m_MyPlayerItemInfos.OnResRedeem(redeemItems);
        m_MyUserInfos.OnResRedeemSingle( coins, dias, keys, energys);

        // 메인 화면에 반영
        if (null != CMUiMainManager.inst)
            CMUiMainManager.inst.UpdateMainInfo();
        else
        {
            UpdateCurrentAttrInfo();
        }

        CMApp.inst.SaveProfile();
    }
    // PVP
    public void OnRespRedeemNet(int coins, int dias, int keys, int energys, CHAR_Info[] redeemChars, WAND_Info[] redeemWands, WINGS_Info[] redeemWings, ITEM_Info[] redeemItems)
    {
        m_MyPlayerCharInfos.OnResRedeem(redeemChars);
        m_MyPlayerWandInfos.OnResRedeem(redeemWands);
        m_MyPlayerWingsInfos.OnResRedeem(redeemWings);
        m_MyPlayerItemInfos.OnResRedeem(redeemItems);
        m_MyUserInfos.OnResRedeemNet(coins, dias, keys, energys);

        // 메인 화면에 반영
        if (null != CMUiMainManager.inst)
            CMUiMainManager.inst.UpdateMainInfo();
        else
        {
            UpdateCurrentAttrInfo();
        }

        CMApp.inst.SaveProfile();
    }
    /// <summary>
    /// Each list is applied only when the response includes it, so a partial package response
    /// leaves the other data as it was.
    /// </summary>
    public void OnRespPackage(RespPaycom userData)
    {
        if( null == userData )
        {
            return ;
        }
        if(userData.data.MY_CHAR_LIST != null)
        {
            m_MyPlayerCharInfos.OnResUserInfo(userData.data.MY_CHAR_LIST);
        }
        if(userData.data.MY_ITEM_LIST != null)
        {
            m_MyPlayerItemInfos.OnResUserInfo(userData.data.MY_ITEM_LIST);
        }
        if(userData.data.MY_EPISODE_LIST != null)
        {
            m_MyPlayerEpisodeInfos.OnResUserInfo(userData.data.MY_EPISODE_LIST);
        }
        if(userData.data.MY_WAND_LIST != null)
        {
            m_MyPlayerWandInfos.OnResUserInfo(userData.data.MY_WAND_LIST);
        }
        if(userData.data.MY_WINGS_LIST != null)
        {
            m_MyPlayerWingsInfos.OnResUserInfo(userData.data.MY_WINGS_LIST);
        }
        if(userData.data.MY_SHOP_PACKAGE_LIST != null)
        {
            m_MyPlayerShopPackageInfos.OnResUserInfo(userData.data.MY_SHOP_PACKAGE_LIST);
        }

        // Currency counts are overwritten with the server's totals rather than added to, and the
        // profile is saved before the UI refresh.
        m_MyUserInfos.m_nDiamond = userData.data.COUNT_DIA;
        m_MyUserInfos.m_nCoin = userData.data.COUNT_COIN;
        m_MyUserInfos.m_nKey = userData.data.COUNT_KEY;
        m_MyUserInfos.m_nEnergyCount = userData.data.COUNT_ENERGY;
        m_MyUserInfos.m_LastTimeStamp = userData.data.LAST_TIME;

        // Save
        CMApp.inst.SaveProfile();
        
        // 메인 화면에 반영
        if( null != CMUiMainManager.inst )
            CMUiMainManager.inst.UpdateMainInfo();
        else
        {
            UpdateCurrentAttrInfo();
        }
    }

    /// <summary>
    /// Writes the version so the next OnLoadProfile passes its version check. Options, login,
    /// tutorial and activation fields are not written here; their setters write them at the moment
    /// they change.
    /// </summary>
    public void OnSaveProfile(){
        NcPlayerPrefs.SetInt("nProfileVersion", m_nCurrentProfileVer);
        NcPlayerPrefs.SetString("m_Notice", m_Notice);
        NcPlayerPrefs.SetInt("m_NoticeVer", m_NoticeVer);
        NcPlayerPrefs.SetLong("m_Timestamp", m_Timestamp);
        
        m_MyPlayerEpisodeInfos.OnSaveProfile();
        m_MyPlayerQuestInfos.OnSaveProfile();
        m_MyPlayerStageInfos.OnSaveProfile();
        m_MyPlayerMatchInfos.OnSaveProfile();
        m_MyPlayerMissionInfos.OnSaveProfile();
        m_MyPlayerWandInfos.OnSaveProfile();
        m_MyPlayerWingsInfos.OnSaveProfile();
        m_MyPlayerCharInfos.OnSaveProfile();
        m_MyPlayerItemInfos.OnSaveProfile();
        m_MyUserInfos.OnSaveProfile();
        m_MyDailyInfo.OnSaveProfile();
        m_ConfigInfo.OnSaveProfile();
        m_MyPayInfos.OnSaveProfile();
        m_MyPlayerShopPackageInfos.OnSaveProfile();

        m_MyPlayerGuideEvent.OnSaveProfile();

        m_ServerConfig.OnSaveProfile();
    }
    #endregion
    /// <summary>
    /// Rebuilds m_MyPlayerAttrInfos from the current character, wand, the three attack wing slots
    /// and the buff wing slot. It must be called after any of those change.
    /// </summary>
    public void UpdateCurrentAttrInfo()
    {
        m_MyPlayerAttrInfos.UpdateAttrInfo(
            m_MyUserInfos.m_CurrentCharCode,
            m_MyUserInfos.m_CurrentWandCode,
            m_MyUserInfos.m_CurrentAttackWingsSlots,
            m_MyUserInfos.m_CurrentBuffWingsSlot
            );
    }

    /// <summary>
    /// Energy regenerates one point per 900 seconds up to a cap of 5. The method returns an empty
    /// string while a game is playing or energy is full, and otherwise the mm:ss left until the
    /// next point.
    /// </summary>
    public string UpdateEnergyTimer()
    {
        if (CMApp.IsGamePlaying() || 5 <= m_MyUserInfos.m_nEnergyCount)
        {
            return string.Empty;
        }

        TimeSpan ts = DateTime.Now - m_MyUserInfos.m_EnergyStartTime;
        if (900 < ts.TotalSeconds)
        {
            // The start time moves forward by whole intervals only, so leftover seconds count
            // toward the next point. For example, 2000 s elapsed with 2 energy gives nGain 2 and
            // energy 4; the start moves forward 1800 s, leaving 200 s, so the result is 700 s,
            // shown as "11:40".
            int nGain = (int)ts.TotalSeconds / 900;
            m_MyUserInfos.m_EnergyStartTime = m_MyUserInfos.m_EnergyStartTime.AddSeconds(nGain * 900);
            m_MyUserInfos.profileSaveEnergy(Mathf.Min(5, m_MyUserInfos.m_nEnergyCount + nGain), true);
            CMApp.inst.SaveProfile();

            if (5 <= m_MyUserInfos.m_nEnergyCount)
            {
                return string.Empty;
            }
            ts = DateTime.Now - m_MyUserInfos.m_EnergyStartTime;
        }

        int leftSecond = 900 - (int)ts.TotalSeconds;
        return string.Format("{0:00}:{1:00}", leftSecond / 60, leftSecond % 60);
    }

    #region Friend
	/// <summary>
	/// A null argument keeps the existing array. Otherwise a fresh array replaces it, with each
	/// friend's scores and milestones stored per episode.
	/// </summary>
	public void UpdateFriends(FRIEND_Info[] friends)
    {
		if (null != friends) {
			m_MyUserFriendArray = new CMUserScoreInfo[friends.Length];
			// Friend 의 정보를 structult로 전환
			for (int i = 0; i < friends.Length; i++) {
				CMUserScoreInfo friendInfo = new CMUserScoreInfo();
				FRIEND_Info friend = friends [i];
				friendInfo.m_UserID = friend.FRIEND_ID;
				friendInfo.m_UserName = friend.USER_NICKER;
				friendInfo.m_HeadID = friend.USER_HEAD_ID;
                friendInfo.m_SendFlag = friend.SEND_FLAG;

                friendInfo.m_EpScore = new int[3];
				friendInfo.m_EpStage = new int[3];

				for (int eps = 0; eps < friend.EPISODE_SCORE.Length; eps++) {
					EPISODE_Info epInfo = friend.EPISODE_SCORE [eps];
					// Episode IDs 1 to 3 map to indexes 0 to 2; for example, EPISODE_ID 2 fills
					// index 1.
					int epo = (epInfo.EPISODE_ID - 1); // ID 가 1~3 사이라서 index 로 변환 할때 -1 해줍니다.
					friendInfo.m_EpScore [epo] = epInfo.EPISODE_SCORE;
					friendInfo.m_EpStage [epo] = epInfo.EPISODE_MILESTONE;
				}

				m_MyUserFriendArray [i] = friendInfo;

				friendInfo = null;
			}
		}
    }

    /// <summary>
    /// Builds a new array one element longer, with the new friend at the end and the old entries
    /// copied ahead of it. It then marks the friend, rank, episode and achievement views for
    /// refresh and recomputes all episode ranks.
    /// </summary>
    public void AddNewFriend(CMUserScoreInfo newFriendInfo)
    {
        if (newFriendInfo == null)
        {
            return;
        }
        CMUserScoreInfo[] tempFriendInfo = this.m_MyUserFriendArray;
        int len = tempFriendInfo.Length;

        this.m_MyUserFriendArray = new CMUserScoreInfo[len + 1];
        this.m_MyUserFriendArray[len] = newFriendInfo;

        for (int i = len; --i >= 0;)
        {
            this.m_MyUserFriendArray[i] = tempFriendInfo[i];
        }
        this.m_bUpdateFriendList = true;
        this.m_bUpdateRankList = true;
        this.m_bUpdateEpisodeList = true;
        this.m_MyPlayerEpisodeInfos.UpdateRankAll();
        this.m_bUpdateFriendAchievement = true;
    }

    /// <summary>
    /// Searches from the end and removes only the first match found, which is the highest index.
    /// For example, with 4 entries and a match at i = 1, the new array holds 3 entries: old index 0
    /// keeps its place, and old indexes 3 and 2 shift down to 2 and 1.
    /// </summary>
    public void DeleteFriend(string friendID)
    {
        if (friendID == null)
        {
            return;
        }
        CMUserScoreInfo[] tempFriendInfo = this.m_MyUserFriendArray;
        int len = tempFriendInfo.Length;

        for (int i = len; --i >= 0;)
        {
            if (friendID.Equals(tempFriendInfo[i].m_UserID))
            {
                this.m_MyUserFriendArray = new CMUserScoreInfo[len - 1];
                for (int j = i; --j >= 0;)
                {
                    this.m_MyUserFriendArray[j] = tempFriendInfo[j];
                }
                for (int j = len; --j > i;)
                {
                    this.m_MyUserFriendArray[j - 1] = tempFriendInfo[j];
                }
                break;
            }
        }
        // These flags and the rank update run even when no friend matched and the array is left
        // unchanged.
        this.m_bUpdateRankList = true;
        this.m_bUpdateEpisodeList = true;
        this.m_MyPlayerEpisodeInfos.UpdateRankAll();
    }
    #endregion

    #region Tutorial
    /// <summary>
    /// The help tutorial counts as complete only when both the in-game control tutorial and the
    /// main-menu tutorial are over.
    /// </summary>
    public bool IsCompleteHelpTutorial()
    {
        return CheckGameTutorialOver() && CheckMainTutorialOver();
    }

    // Game 시작 부분
    public int GetGameTutorialID()
    {
        return m_nTotalPlayCount;
    }
    /// <summary>
    /// The count is incremented in memory on every call but written and flushed only once it
    /// reaches m_nControlHelpShowCount, so intermediate steps are not persisted.
    /// </summary>
    public void NextGameTutorialID()
    {
        ++m_nTotalPlayCount;
        if (m_nTotalPlayCount >= CMGameLevel.m_nControlHelpShowCount)
        {
            NcPlayerPrefs.SetInt("m_nTotalPlayCount", m_nTotalPlayCount);
            NcPlayerPrefs.Flush();
        }
    }
	
	// 캐릭터 Pannel 변경 시 초기화
	public void OnChangeChar( CHAR_CODE changedCharCode)
    {
		// Selecting the current character again does nothing. Otherwise the code is switched and
		// the attributes are rebuilt; nothing is persisted here.
		if ( CMApp.playerData.m_MyUserInfos.m_CurrentCharCode == changedCharCode )
			return ;

		// 캐릭 정보 변경
		CMApp.playerData.m_MyUserInfos.m_CurrentCharCode = changedCharCode;
		UpdateCurrentAttrInfo ();		
	}

    /// <summary>
    /// touch flying
    /// </summary>
    /// <param name="player"></param>
    CMLastTouchFlyingObject lastTouchFlyingObject = null;
    /// <summary>
    /// Snapshots the current state into lastTouchFlyingObject and then adopts the chosen player's
    /// loadout. For another player this covers the owned char, wand and wing lists plus every
    /// equipped slot; for Self only the character code changes. Each call must be paired with
    /// OnRestoreAfterTouchFly, because a second call first replaces the snapshot with the temporary
    /// state.
    /// </summary>
    public void OnTempChangeTouchFlyPlayer(CMUi4TouchFlying.TouchFlyingPlayer player)
    {
        lastTouchFlyingObject = new CMLastTouchFlyingObject();

        lastTouchFlyingObject.player = player;
        if (player.PlayerType != CMUi4TouchFlying.TouchFlyingPlayerType.Self)
        {
            // char
            lastTouchFlyingObject.lastCharNodes = new List<CMDataPlayerCharNode>();
            // The nodes are copied into a new list so the snapshot survives OnTempChangeTo
            // changing the live list.
            lastTouchFlyingObject.lastCharNodes.AddRange(m_MyPlayerCharInfos.GetPlayerCharList());
            m_MyPlayerCharInfos.OnTempChangeTo(player);

            // wand
            lastTouchFlyingObject.lastWandNodes = new List<CMDataWandNode>();
            lastTouchFlyingObject.lastWandNodes.AddRange(m_MyPlayerWandInfos.GetPlayerWandList());
            m_MyPlayerWandInfos.OnTempChangeTo(player);

            // wing
            lastTouchFlyingObject.lastWingNodes = new List<CMDataWingsNode>();
            lastTouchFlyingObject.lastWingNodes.AddRange(m_MyPlayerWingsInfos.GetMyPlayerWingsList());
            m_MyPlayerWingsInfos.OnTempChangeTo(player);

            // char
            lastTouchFlyingObject.lastCharCode = CMApp.playerData.m_MyUserInfos.m_CurrentCharCode;
            CMApp.playerData.m_MyUserInfos.m_CurrentCharCode = (CHAR_CODE)player.CharCode;

            // wand
            lastTouchFlyingObject.lastWandCode = CMApp.playerData.m_MyUserInfos.m_CurrentWandCode;
            CMApp.playerData.m_MyUserInfos.m_CurrentWandCode = (WAND_CODE)player.WandCode;

            // wing
            lastTouchFlyingObject.lastAttrWings1Code = CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[0];
            CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[0] = (CHAR_CODE)player.AttrWing1Code;

            lastTouchFlyingObject.lastAttrWings2Code = CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[1];
            CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[1] = (CHAR_CODE)player.AttrWing2Code;

            lastTouchFlyingObject.lastAttrWings3Code = CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[2];
            CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[2] = (CHAR_CODE)player.AttrWing3Code;

            lastTouchFlyingObject.lastBuffWingCode = CMApp.playerData.m_MyUserInfos.m_CurrentBuffWingsSlot;
            CMApp.playerData.m_MyUserInfos.m_CurrentBuffWingsSlot = (CHAR_CODE)player.BuffWingCode;
        }
        else
        {
            lastTouchFlyingObject.lastCharCode = CMApp.playerData.m_MyUserInfos.m_CurrentCharCode;
            CMApp.playerData.m_MyUserInfos.m_CurrentCharCode = (CHAR_CODE)player.CharCode;
        }

        UpdateCurrentAttrInfo();
    }


    /// <summary>
    /// Refills the same list objects returned by the getters in place and writes the saved codes
    /// back. It then clears the snapshot, so a repeated call, or a call with no snapshot, does
    /// nothing.
    /// </summary>
    public void OnRestoreAfterTouchFly()
    {
        if (lastTouchFlyingObject != null)
        {
            if (lastTouchFlyingObject.player.PlayerType != CMUi4TouchFlying.TouchFlyingPlayerType.Self)
            {
                // char
                List<CMDataPlayerCharNode> cahrNode = m_MyPlayerCharInfos.GetPlayerCharList();
                cahrNode.Clear();
                cahrNode.AddRange(lastTouchFlyingObject.lastCharNodes);

                // wand
                List<CMDataWandNode> wandNode = m_MyPlayerWandInfos.GetPlayerWandList();
                wandNode.Clear();
                wandNode.AddRange(lastTouchFlyingObject.lastWandNodes);

                // wing
                List<CMDataWingsNode> wings = m_MyPlayerWingsInfos.GetMyPlayerWingsList();
                wings.Clear();
                wings.AddRange(lastTouchFlyingObject.lastWingNodes);


                // char
                CMApp.playerData.m_MyUserInfos.m_CurrentCharCode = lastTouchFlyingObject.lastCharCode;

                // wand
                CMApp.playerData.m_MyUserInfos.m_CurrentWandCode = lastTouchFlyingObject.lastWandCode;

                // wing
                CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[0] = lastTouchFlyingObject.lastAttrWings1Code;
                CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[1] = lastTouchFlyingObject.lastAttrWings2Code;
                CMApp.playerData.m_MyUserInfos.m_CurrentAttackWingsSlots[2] = lastTouchFlyingObject.lastAttrWings3Code;
                CMApp.playerData.m_MyUserInfos.m_CurrentBuffWingsSlot = lastTouchFlyingObject.lastBuffWingCode;
            }
            else
            {
                CMApp.playerData.m_MyUserInfos.m_CurrentCharCode = lastTouchFlyingObject.lastCharCode;
            }

            lastTouchFlyingObject = null; ;
            UpdateCurrentAttrInfo();
        }
    }


    /// <summary>
    /// tutorial
    /// </summary>
    public int m_testtimes = 50;

    /// <summary>
    /// Defaults to WELCOME; SetMainTutorialID persists it only when it becomes NONE or OVER.
    /// </summary>
    private TUTORIAL_ID m_MainTutorialID = TUTORIAL_ID.WELCOME;
    /// <summary>
    /// 1 means the upgrade button animation is shown; 0 means it was closed, which is permanent
    /// once written.
    /// </summary>
    private int m_ButtonUpgradeAnimState = 1;

    /// <summary>
    /// The in-memory step always updates, but the pref is written only when the new ID is NONE or
    /// OVER. A reload therefore reads the last stored NONE or OVER value, or the WELCOME default.
    /// </summary>
    public void SetMainTutorialID(TUTORIAL_ID tutorialID)
    {
        m_MainTutorialID = tutorialID;

        if (CheckMainTutorial(TUTORIAL_ID.NONE) || CheckMainTutorial(TUTORIAL_ID.OVER))
        {
            NcPlayerPrefs.SetInt("m_MainTutorialID", (int)tutorialID);
            NcPlayerPrefs.Flush();
        }
    }

    public void OnCloseButtonUpgradeAnim()
    {
        // Closing is ignored if already closed, or while the UP_ROLE_ATTACK or
        // SELECT_TELEPORT_ITEM steps are active.
        if (m_ButtonUpgradeAnimState == 0
            || CheckMainTutorial(TUTORIAL_ID.UP_ROLE_ATTACK)
            || CheckMainTutorial(TUTORIAL_ID.SELECT_TELEPORT_ITEM))
            return;

        m_ButtonUpgradeAnimState = 0;

        NcPlayerPrefs.SetInt("m_ButtonUpgradeAnimState", 0);
        NcPlayerPrefs.Flush();
    }

    public bool CheckButtonUpgradeAnim()
    {
        // The animation shows only while its state is 1 and the tutorial is not on the
        // UP_ROLE_ATTACK step.
        return (m_ButtonUpgradeAnimState == 1) && (!CheckMainTutorial(TUTORIAL_ID.UP_ROLE_ATTACK));
    }

    public bool CheckMainTutorialOver()
    {
        // Any tutorial ID whose integer value is 18 or more, or 0 or less, counts as finished.
        if (18 <= (int)(m_MainTutorialID) || 0 >= (int)(m_MainTutorialID))
            return true;
        else
            return false;
    }
    public bool CheckGameTutorialOver()
    {
        // The game tutorial is over once the play count reaches m_nControlHelpShowCount.
        return GetGameTutorialID() >= CMGameLevel.m_nControlHelpShowCount ? true : false;
    }

    /// <summary>
    /// Revive by touch requires the episode data to allow a revive, both tutorials to be complete,
    /// and a stage other than 1-1.
    /// </summary>
    public bool CheckTouchReviveEnable()
    {
        //튜토리얼 플레이중이거나 정식 게임 첫 시작인 경우 터치 무시 
        if (!m_MyPlayerEpisodeInfos.IsPosibleRevive())
        {
            return false;
        }

        if (!IsCompleteHelpTutorial())
        {
            return false;
        }

        //튜토리얼 플레이 중이면 무시 
        if (m_nCurrentGroupNum == 1 && m_nCurrentStageNum == 1)
            return false;


        return true;
    }

    // 터치 플라잉은 
    public bool CheckTouchFlyingEnable()
    {
        //터치 플라잉은 1-1 부터 가능함. 
        if (m_nCurrentGroupNum == 1 && m_nCurrentStageNum == 1)
            return false;

        // 체크 아이템 수량이 0 이하 인 경우 무시
        if (CMApp.playerData.m_MyPlayerItemInfos.GetPlayerItemCount(SHOPITEM_CODE.TOUCHFLYING) <= 0)
            return false;


        // Reached only outside stage 1-1 and with at least one touch-flying item. Unlike
        // CheckTouchReviveEnable, tutorial completion is not checked here.
        return true;
    }
    // 룰렛 사용 Key 카운트 체크
    public bool CheckButtonKeyRouletteEnable()
    {
        // The key roulette is enabled only when the player holds at least one key.
        return (m_MyUserInfos.m_nKey > 0) ? true : false;

    }

	public bool CheckButtonFlashsaleEnable()
	{
		bool ret=false;

		// Flash sale needs a stored timestamp above zero and a package record that still allows
		// another purchase of the flash-sale ID.
		if (m_Timestamp > 0 && m_MyPlayerShopPackageInfos.CanBuyAnother(CMGameConstant.BuyIDFlashSale))
			ret=true;

		return ret;
	}

    /// <summary>
    /// Sets the play count to m_nControlHelpShowCount so that CheckGameTutorialOver returns true.
    /// Neither value is written to prefs here.
    /// </summary>
    public void SkipAllTutorial()
    {
        m_MainTutorialID = TUTORIAL_ID.NONE;
        m_nTotalPlayCount = CMGameLevel.m_nControlHelpShowCount;
    }

    public bool CheckMainTutorial(TUTORIAL_ID id)
    {
        return m_MainTutorialID == id;
    }
    public TUTORIAL_ID GetMainTutorialID()
    {
        return m_MainTutorialID;
    }
    #endregion
}
