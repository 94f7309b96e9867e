using UnityEngine;
using gEnum;

// the application: kept across scenes, it holds the player's profile and the game to play, and moves between the scenes
public class CMApp : MonoBehaviour
{
	// INGAME once the player has logged in
	public enum EN_APP_STATE { NONE, INGAME }
	public enum LOADING_TO { NULL, LOBBY, ROOM_RANK, ROOM_QUEST, GAME }

	public const string SCENE_MAIN = "1_Main";
	public const string SCENE_LOADING = "3_Loading";
	public const string SCENE_GAME = "4_Game";
	public const string SCENE_SPACE = "5_Space";

	public static CMApp inst = null;
	public static CMPlayerData playerData = null;
	public static LOADING_TO SceneLoadingTo = LOADING_TO.NULL;

	public GAME_MODE m_GameMode = GAME_MODE.SINGLE_RANK;
	public int m_nStartMapGroupNum = 1;
	public int m_nStartMapStageNum = 1;

	protected EN_APP_STATE m_AppState = EN_APP_STATE.NONE;
	protected UIMAIN_PAGE m_LoadMainPage = UIMAIN_PAGE.LOBBY;
	protected bool m_bSetGame = false;

	void Awake()
	{
		inst = this;
		DontDestroyOnLoad(gameObject);

		gameObject.AddComponent<CMDatabaseManager>();
		gameObject.AddComponent<NetworkManager>();
		gameObject.AddComponent<CMGameLevel>();
		gameObject.AddComponent<NcApplicationQuit>();
		playerData = gameObject.AddComponent<CMPlayerData>();

		NcPlayerPrefs.Load();
		playerData.OnLoadProfile();
	}

	void Start()
	{
		Login();
	}

	// req_my_id finds or creates the player, req_my_info brings the profile, req_config_info the server's tables, req_my_daily today's login and tasks
	protected void Login()
	{
		NetworkManager.inst.req_my_id(playerData.m_LoginBindType, playerData.m_LoginBindVal, (result) =>
		{
			ReqMyId respId = ReqMyId.Deserialize(result);
			if (!respId.IsSuccess())
			{
				Debug.LogError("login failed: " + respId.GetFullDis());
				return;
			}
			playerData.SetUserID(respId.data.USER_ID);
			NetworkManager.inst.req_my_info(playerData.m_UserID, (info) =>
			{
				ReqMyInfo respInfo = ReqMyInfo.Deserialize(info);
				if (!respInfo.IsSuccess())
				{
					Debug.LogError("login failed: " + respInfo.GetFullDis());
					return;
				}
				playerData.OnResUserInfo(respInfo);
				m_AppState = EN_APP_STATE.INGAME;
				NetworkManager.inst.req_config_info(playerData.m_UserID, playerData.m_ConfigInfo.m_nVersion, (config) =>
				{
					playerData.m_ConfigInfo.OnResConfigInfo(RespConfigInfo.Deserialize(config));
					NetworkManager.inst.req_my_daily(playerData.m_UserID, (daily) =>
					{
						RespMyDaily respDaily = RespMyDaily.Deserialize(daily);
						if (respDaily.IsSuccess()) playerData.m_MyDailyInfo.OnResUserInfo(respDaily.data);
						playerData.SetFirstLogin(false);
						LoadSceneMain(UIMAIN_PAGE.LOBBY);
					});
				});
			});
		});
	}

	public void SaveProfile()
	{
		playerData.OnSaveProfile();
		NcPlayerPrefs.Flush();
	}

	// a run is loaded and not ended
	public static bool IsGamePlaying()
	{
		return inst != null && inst.m_bSetGame;
	}

	// this build plays alone: the friends of the game server are not offered
	public static bool IsSingleVersion()
	{
		return true;
	}

	public EN_APP_STATE GetAppState() { return m_AppState; }
	public GAME_MODE GetCurrentGameMode() { return m_GameMode; }
	public CMGameModeInfo GetCurrentGameModeInfo() { return CMGameData.inst.GetGameModeInfo(m_GameMode); }
	public UIMAIN_PAGE GetLoadMainPage() { return m_LoadMainPage; }
	public bool IsSetGame() { return m_bSetGame; }

	public void SetGameMode(GAME_MODE gameMode)
	{
		m_GameMode = gameMode;
	}

	public void SetGameStage(int nMapGroupNum, int nMapStageNum)
	{
		m_nStartMapGroupNum = nMapGroupNum;
		m_nStartMapStageNum = nMapStageNum;
	}

	//------------------------------------------------------------------ scenes
	public void LoadSceneMain(UIMAIN_PAGE mainPage)
	{
		m_bSetGame = false;
		m_LoadMainPage = mainPage;
		SceneLoadingTo = LOADING_TO.NULL;
		Time.timeScale = 1;
		Application.LoadLevel(SCENE_MAIN);
	}

	public void LoadSceneLoading()
	{
		SceneLoadingTo = LOADING_TO.GAME;
		Application.LoadLevel(SCENE_LOADING);
	}

	// after a run: the space scene goes back to the room of the mode played
	public void LoadSceneSpace()
	{
		switch (m_GameMode)
		{
			case GAME_MODE.SINGLE_RANK: SceneLoadingTo = LOADING_TO.ROOM_RANK; break;
			case GAME_MODE.SINGLE_QUEST: SceneLoadingTo = LOADING_TO.ROOM_QUEST; break;
			default: SceneLoadingTo = LOADING_TO.LOBBY; break;
		}
		Time.timeScale = 1;
		Application.LoadLevel(SCENE_SPACE);
	}

	//------------------------------------------------------------------ a run
	public void LoadGame(bool bLoadScene, int nMapGroupNum, int nMapStageNum)
	{
		SetGameStage(nMapGroupNum, nMapStageNum);
		m_bSetGame = true;
		playerData.OnReadyGame(m_GameMode);
		playerData.OnLoadGame(nMapGroupNum, nMapStageNum);
		if (bLoadScene)
		{
			Application.LoadLevel(SCENE_GAME);
		}
	}

	public void ReloadGame()
	{
		Time.timeScale = 1;
		LoadGame(true, m_nStartMapGroupNum, m_nStartMapStageNum);
	}

	public void EndGame(bool bPlayerDied, float fEndHpRatio)
	{
		m_bSetGame = false;
		playerData.OnEndGame(bPlayerDied, fEndHpRatio);
	}

	// the run is left from the pause menu: no result
	public void PauseEndGame()
	{
		m_bSetGame = false;
		Time.timeScale = 1;
	}
}
