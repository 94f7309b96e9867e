/*
 * Drives the main menu scene from one static instance: it switches between the lobby and room
 * windows, opens shop and selection dialogs one at a time behind a bottom overlay, and forwards
 * message and wait boxes to their popup panels. Start resets the time scale, applies the saved
 * music and push options, and shows the page CMApp asks for. It then runs either a tutorial step
 * or the lobby popup chain. Dialogs open and close through ShowDialogPage and HideDialogPage,
 * which also drop them from NcApplicationQuit and call SetShopShow, so the top bar and the page
 * root alpha follow the dialog state.
 */
using UnityEngine;

public class CMUiMainManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in the constructor rather than in Awake, so it holds whichever instance was
	/// constructed last; CheckLobbyPop and OnAndroidBack also go through it.
	/// </summary>
	public static CMUiMainManager inst;
	/// <summary>
	/// When true, Start compares today with the parsed m_TestEndDate and shows the expired message
	/// box once today is later than it.
	/// </summary>
	public bool m_bTestEndDate = true;
	/// <summary>
	/// Parsed with DateTime.Parse in Start, so it must be in a format the current culture accepts,
	/// or Start throws before the tutorial check runs.
	/// </summary>
	public string m_TestEndDate = "2014-04-30";
	public AudioSource m_Music;
	public AudioSource m_ClickSound;
	/// <summary>
	/// Page whose window is shown now; SetMainPage hides the window for the old value before
	/// overwriting it, and SetShopShow and UpdateMainInfo branch on it.
	/// </summary>
	public gEnum.UIMAIN_PAGE m_CurrentMainPage;
	/// <summary>
	/// When true, the top bar is enabled only on the lobby page, and UpdateMainInfo refreshes the
	/// shop, quest and upgrade panels even in the lobby.
	/// </summary>
	public bool m_bMatchLobby = true;
	public GameObject m_MainBlackAll;
	public GameObject m_MainBlackBottom;
	public CMUi1MainLobby m_MainWindowLobby;
	public CMUi1MainRoomRank m_MainWindowRoomRank;
	public CMUi1MainRoomQuest m_MainWindowRoomQuest;
	public CMUi1MainRoomStage m_MainWindowRoomStage;
	public CMUi1MainRoomMatch m_MainWindowRoomMatch;
	public CMUiPanelMainTop m_MainTop;
	public CMUiPanelMainControls m_MainControls;
	public CMUiPanelMainPlayerButton m_MainPlayerButton;
	public CMUiPanelMainPlayerSlot m_MainPlayerSlot;
	public CMUiPanelMainNpcMsg m_MainNpcMsg;
	
	public CMUiPanelMainLobbyEpisode m_MainLobbyEpisodeList;
	public CMUiPanelMainLobbyRank m_MainLobbyRankList;
	
	public CMUiPanelMainItemShop m_MainItemShop;
	public CMUiPanelMainQuestInfo m_MainQuestInfo;
	public CMUiPanelMainUpgrade m_MainUpgrade;
	public CMUiPanelMainMatchMap m_MainMatchMap;
	public CMUiPanelMainPlayerList m_MainPlayerList;
	
	public CMUiPanelDialogShopWing m_DialogShopWing;
	public CMUiPanelDialogShopDia m_DialogShopDia;
	public CMUiPanelDialogShopCoin m_DialogShopCoin;
	public CMUiPanelDialogSelectChar m_DialogSelectChar;
	public CMUiPanelDialogSelectWand m_DialogSelectWand;
	public CMUiPanelDialogSelectWings m_DialogSelectWings;
	/// <summary>
	/// Two more copies of m_DialogSelectWings are cloned in Awake: Attack is opened with group 1
	/// and a slot index, Buff with group 2, so each use has its own panel object.
	/// </summary>
	protected CMUiPanelDialogSelectWings m_DialogSelectWingsAttack;
	protected CMUiPanelDialogSelectWings m_DialogSelectWingsBuff;
	public CMUiPanelDialogShopPackage m_DialogShopPackage;
	
	public CMUiPanelPopupMissions m_PopupMissions;
	public CMUiPanelPopupQuests m_PopupQuests;
	public CMUiPanelPopupFriends m_PopupFriends;
	public CMUiPanelPopupAddFriends m_PopupAddFriends;
	public CMUiPanelPopupRoulette m_PopupRoulette;
	public Transform m_PrefabRoot;
	public CMUiPanelBehaviour m_PopupSetupNew;
	public CMUiPanelBehaviour m_PopupMailBoxNew;
	public CMUiPanelPopupAttend m_PopupAttendNew;
	public CMUiPanelPopupAttendInfo m_PopupAttendNewInfo;
	public CMUiPanelPopupNotice m_PopupNotice;
	public CMUiPanelPopupRedeem m_PopupRedeem;
	public CMUiPanelPopupMsgBox m_PopupMsgBox;
	public CMUiPanelPopupWaitBox m_PopupWaitBox;
	public CMUIMainTutorial m_MainTutorial;
	
	public TweenAlpha m_RootLobbyAlpha;
	public TweenAlpha m_RootRoomAlpha;
	/// <summary>
	/// Seconds OnClickClosePopup waits before hiding dialogs; zero or less hides them at once.
	/// </summary>
	public float m_fCloseDelayTime = 0.3f;
	
	public CMUiMainManager()
	{
		inst = this;
	}
	
	void Awake()
	{
		// Both clones are placed under the template's parent. This must run before Start, because
		// CheckMainTutorial and HideDialogPage dereference both clones.
		m_DialogSelectWingsAttack = NgObject.CreateGameObject(m_DialogSelectWings.transform.parent, m_DialogSelectWings.gameObject).GetComponent<CMUiPanelDialogSelectWings>();
		m_DialogSelectWingsBuff = NgObject.CreateGameObject(m_DialogSelectWings.transform.parent, m_DialogSelectWings.gameObject).GetComponent<CMUiPanelDialogSelectWings>();
	}

	void Start ()
	{
		// Time.timeScale is global and persists across scene loads, so it is set back to normal
		// speed here.
		Time.timeScale = 1;
		m_MainBlackAll.SetActive(false);
		m_MainBlackBottom.gameObject.SetActive(false);
		m_PopupAttendNew.gameObject.SetActive(false);
		m_PopupNotice.gameObject.SetActive(false);
		 // True is passed to GetBool as the fallback, so both options count as on when nothing is
		 // stored.
		 CMApp.playerData.optionSetMusic( NcPlayerPrefs.GetBool ( "m_bOptionMusic", true ) );
		 CMApp.playerData.optionSetPush( NcPlayerPrefs.GetBool ( "m_bOptionPush", true ) );
		
		// The page must be set before CheckMainTutorial, which may switch straight to ROOM_RANK.
		SetMainPage(CMApp.inst.GetLoadMainPage());
		
		if(m_bTestEndDate == true)
		{
			System.DateTime ctime = System.DateTime.Today;
			System.DateTime compareDate = System.DateTime.Parse(m_TestEndDate);
			System.TimeSpan cspace = compareDate - ctime;
			// Days is the whole-day difference: an end date one day before today gives -1 and
			// shows the expired box, while an end date equal to today gives 0 and does not.
			int checkDate = cspace.Days;
			if(checkDate < 0) 
			{
				ShowMsgBoxExpired();
			}
		}
		CheckMainTutorial();
		
		CMApp.playerData.OnRestoreAfterTouchFly();
	}

	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.S))
		{
			CaptureScreenShot();
		}
	}

	public static void CaptureScreenShot()
	{

		// The directory is created from an absolute path built on Application.dataPath. The file
		// name passed to CaptureScreenshot is relative instead, prefixed with MainSShot in the
		// editor and with ../MainSShot in a player.
		string sPath = NgFile.TrimLastFolder( Application.dataPath);
		string sPathFull = NgFile.CombinePath( sPath, "MainSShot" );
		string sFilePath;
		if( Application.isEditor )
		{
			// The timestamp changes once per second, so two captures in the same second get the
			// same name.
			sFilePath = NgFile.CombinePath( "MainSShot", System.DateTime.Now.ToString("yyyyddMM_HHmmss")+".png");
		}
		else
		{
			sFilePath = NgFile.CombinePath( "../MainSShot", System.DateTime.Now.ToString("yyyyddMM_HHmmss")+".png");
		}

		if ( !System.IO.Directory.Exists( sPathFull ) )
		{
			System.IO.Directory.CreateDirectory ( sPathFull );
		}

		Application.CaptureScreenshot(sFilePath);
		Debug.Log("CaptureScreenshot filename - " + sFilePath);
	}

	public void PlayClickSound()
	{
		// The click sound depends on the music option; there is no separate sound setting here.
		if ( CMApp.playerData.m_bOptionMusic )
			m_ClickSound.Play();
	}

	public void ShowMessage( string msg )
	{
		m_PopupWaitBox.ShowMessage( msg );
	}

	/// <summary>
	/// These overloads only forward to m_PopupMsgBox. The ones taking targetCom and funcName pass a
	/// component and a method name for the popup to call back, as ShowMsgBoxWingEqualZero does with
	/// ShowWingShopWhenWingEqualZero.
	/// </summary>
	public void ShowMsgBoxConfirm(string msg, NGUIText.Alignment alignment, int fontSize, string prefixColor)
	{
			
			m_PopupMsgBox.ShowMsgBoxConfirm(msg, alignment, fontSize, prefixColor);
	
	}

	public void ShowMsgBoxConfirm(string msg)
	{
		m_PopupMsgBox.ShowMsgBoxConfirm(msg);
	}
	
	public void ShowMsgBoxConfirm(string msg, Component targetCom, string funcName, NGUIText.Alignment alignment, int fontSize, string prefixColor)
	{
		m_PopupMsgBox.ShowMsgBoxConfirm(msg, targetCom, funcName, alignment, fontSize, prefixColor);
	}
	
	public void ShowMsgBoxConfirm(string msg, Component targetCom, string funcName)
	{
		m_PopupMsgBox.ShowMsgBoxConfirm(msg, targetCom, funcName);
	}
	
	public void ShowMsgOkCancel(string msg, Component targetCom, string funcName)
	{
		m_PopupMsgBox.ShowMsgBoxOkCancel(msg, targetCom, funcName);
	}
	
	public void ShowGoWingsShop(string msg, Component targetCom, string funcName){
		m_PopupMsgBox.ShowMsgBoxGoCancel(msg, targetCom, funcName);
	}
	
	public void ShowMsgBoxExpired(){
		m_PopupMsgBox.ShowMsgBoxConfirm("expired");
	}
	
	/// <summary>
	/// The wait box is not shown at all while CMDatabaseManager.Instance.Enable is true, or when no
	/// panel is assigned; HideWaitBox closes it without checking that flag.
	/// </summary>
	public void ShowWaitBox(string msg)
	{
		if( !CMDatabaseManager.Instance.Enable )
		{
			if( m_PopupWaitBox != null )
				m_PopupWaitBox.ShowWaitBox( msg );
		}
	}
	
	public void HideWaitBox()
	{
		if( m_PopupWaitBox != null )
			m_PopupWaitBox.CloseWaitBox();
	}
	
	public void ShowMsgBoxWingEqualZero(){
		// An energy count of zero or less offers the wing shop. The answer comes back to
		// ShowWingShopWhenWingEqualZero by name, so renaming that method breaks the prompt.
		if(CMApp.playerData.m_MyUserInfos.m_nEnergyCount <= 0) {
			ShowMsgOkCancel(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_NEEDWING_BUYWING_QUERY), this, "ShowWingShopWhenWingEqualZero");
		}
	}
	
	/// <summary>
	/// Called back with true on OK. It goes through the toggling ShowDialogPage, so a wing shop
	/// that is already open gets closed instead.
	/// </summary>
	void ShowWingShopWhenWingEqualZero(bool isClickOk){
		if(isClickOk){
			ShowDialogPage(m_DialogShopWing, 0, 0);
		}
	}
	
	void CheckMainTutorial()
	{
		// Overwrites the total play count with the help counter plus one before the tutorial ID is
		// read; for example, a counter of 0 becomes 1.
		CMApp.playerData.m_nTotalPlayCount = CMGameLevel.m_nControlHelpShowCount+1;
		TUTORIAL_ID nTutorialID = CMApp.playerData.GetMainTutorialID();
		// Any ID not listed goes to the lobby popup chain and returns early, which skips the wing
		// clone hand-off at the end; welcome-group IDs always restart at WELCOME.
		switch( nTutorialID )
		{
			default:
			CheckLobbyPop(); 
			return;
			
			case TUTORIAL_ID.WELCOME:
			case TUTORIAL_ID.SELECT_EPISODE:
			case TUTORIAL_ID.ENTER_EPISODE:
			nTutorialID = TUTORIAL_ID.WELCOME;
			m_MainTutorial.ShowPopupPage( nTutorialID );
			break;
			
			case TUTORIAL_ID.ENTER_WING_SHOP:
			case TUTORIAL_ID.BUY_WING:
			case TUTORIAL_ID.CONFIRM_BUY_WING:
			case TUTORIAL_ID.CONFIRM_GET_WING:
			case TUTORIAL_ID.EXIT_WING_SHOP:
			case TUTORIAL_ID.ATTACK_WING_SLOT:
			case TUTORIAL_ID.EQUIP_YELLOW_WING:
			case TUTORIAL_ID.SELECT_ROLE_ATTACK:
			case TUTORIAL_ID.UP_ROLE_ATTACK:
			case TUTORIAL_ID.SELECT_TELEPORT_ITEM:
			case TUTORIAL_ID.BUY_TELEPORT_ITEM:
			case TUTORIAL_ID.ENTER_START_MENU:
			case TUTORIAL_ID.SELECT_START_TELEPORT_ITEM:
			case TUTORIAL_ID.ENTER_SRART_GAME:
				// Mid-step IDs map back to an earlier step of their group: CONFIRM_BUY_WING
				// resumes at ENTER_WING_SHOP and EQUIP_YELLOW_WING at ATTACK_WING_SLOT. IDs not
				// listed here, such as SELECT_TELEPORT_ITEM, are shown unchanged.
				switch(nTutorialID)
				{
					case TUTORIAL_ID.BUY_WING:
					case TUTORIAL_ID.CONFIRM_BUY_WING:
						nTutorialID = TUTORIAL_ID.ENTER_WING_SHOP;
					break;
					case TUTORIAL_ID.CONFIRM_GET_WING:
					case TUTORIAL_ID.EXIT_WING_SHOP:
					case TUTORIAL_ID.EQUIP_YELLOW_WING:
						nTutorialID = TUTORIAL_ID.ATTACK_WING_SLOT;
					break;
					case TUTORIAL_ID.UP_ROLE_ATTACK:
						nTutorialID = TUTORIAL_ID.SELECT_ROLE_ATTACK;
					break;
					case TUTORIAL_ID.BUY_TELEPORT_ITEM:
						nTutorialID = TUTORIAL_ID.SELECT_START_TELEPORT_ITEM;
					break;
					case TUTORIAL_ID.SELECT_START_TELEPORT_ITEM:
					case TUTORIAL_ID.ENTER_SRART_GAME:
						nTutorialID = TUTORIAL_ID.ENTER_START_MENU;
					break;
				}
				// These steps switch to single rank mode and the rank room before the tutorial
				// popup opens.
				CMApp.inst.SetGameMode( gEnum.GAME_MODE.SINGLE_RANK );
				SetMainPage( gEnum.UIMAIN_PAGE.ROOM_RANK );
				m_MainTutorial.ShowPopupPage( nTutorialID );
			break;
		}
		// Reached only for tutorial IDs handled in the switch above.
		m_MainTutorial.setDialogSelectWingsAttack(m_DialogSelectWingsAttack);
	}
	
	public void CheckLobbyPop()
	{
		// Shows at most one popup per call, in this order of priority: an unseen, non-empty
		// notice, then attendance, then the flash sale package when it is open and still buyable.
		if( CMApp.playerData.m_bNoticeAlreadyShow == false && CMApp.playerData.m_Notice.Length > 0 )
		{
			m_PopupNotice.ShowPopupPage( 0 );
		}
		else if( CMApp.playerData.m_MyDailyInfo.isShowAttend() )
		{
			ShowPopupAttend();
		}
		else if( CMApp.playerData.m_ServerConfig.packageOption.IsTimeLimitBuyOpen() && CMApp.playerData.m_MyPlayerShopPackageInfos.CanBuyAnother(CMGameConstant.BuyIDFlashSale) )
		{
			inst.SetShopShow(true);
			inst.m_DialogShopPackage.ShowPopopFlashsale();
		}
	}
	
	public void SetMainPage( gEnum.UIMAIN_PAGE mainPageType )
	{
		// NcApplicationQuit is given this component as its main event target every time a page is
		// shown.
		NcApplicationQuit.inst.SetEventMainCom( this );
		// Every window and side panel is turned off first. Only the top bar is reopened here; the
		// rest stay off unless something else turns them on.
		HideMainWindow();
		m_MainTop.ShowPopupPage(0, 0);
		if(m_bMatchLobby) m_MainTop.SetEnable(mainPageType == gEnum.UIMAIN_PAGE.LOBBY);
		
		// ShowWindow(false) goes to the previous page before m_CurrentMainPage is overwritten; on
		// the first call it uses the field's serialized value.
		switch( m_CurrentMainPage )
		{
			case gEnum.UIMAIN_PAGE.LOBBY: m_MainWindowLobby.ShowWindow(false); break;
			case gEnum.UIMAIN_PAGE.ROOM_RANK: m_MainWindowRoomRank.ShowWindow(false); break;
			case gEnum.UIMAIN_PAGE.ROOM_QUEST: m_MainWindowRoomQuest.ShowWindow(false); break;
			case gEnum.UIMAIN_PAGE.ROOM_STAGE: m_MainWindowRoomStage.ShowWindow(false); break;
			case gEnum.UIMAIN_PAGE.ROOM_MATCH: m_MainWindowRoomMatch.ShowWindow(false); break;
		}
		
		m_CurrentMainPage = mainPageType;
		switch( m_CurrentMainPage )
		{
			case gEnum.UIMAIN_PAGE.LOBBY: m_MainWindowLobby.ShowWindow(true); break;
			case gEnum.UIMAIN_PAGE.ROOM_RANK:
			  m_MainWindowRoomRank.ShowWindow(true); 
			  // Entering the rank room also offers the wing shop when energy is zero or less.
			  ShowMsgBoxWingEqualZero();
			  if(CMApp.playerData.CheckButtonUpgradeAnim()){ 
					m_MainUpgrade.ChangeSelected(0, 0);
				}
			  break;
			case gEnum.UIMAIN_PAGE.ROOM_QUEST: m_MainWindowRoomQuest.ShowWindow(true); break;
			case gEnum.UIMAIN_PAGE.ROOM_STAGE: m_MainWindowRoomStage.ShowWindow(true); break;
			case gEnum.UIMAIN_PAGE.ROOM_MATCH: m_MainWindowRoomMatch.ShowWindow(true); break;
		}
	}
	
	/// <summary>
	/// Back in the lobby quits the app; from any other page it returns to the lobby.
	/// </summary>
	void OnAndroidBack()
	{
		inst.PlayClickSound();
		if( m_CurrentMainPage == gEnum.UIMAIN_PAGE.LOBBY )
			NcApplicationQuit.inst.AppQuit();
		else
			SetMainPage(gEnum.UIMAIN_PAGE.LOBBY);
	}
	
	void HideMainWindow()
	{
		m_MainWindowLobby.gameObject.SetActive(false);
		m_MainWindowRoomRank.gameObject.SetActive(false);
		m_MainWindowRoomQuest.gameObject.SetActive(false);
		m_MainWindowRoomStage.gameObject.SetActive(false);
		m_MainWindowRoomMatch.gameObject.SetActive(false);
		
		m_MainTop.gameObject.SetActive(false);
		m_MainControls.gameObject.SetActive(false);
		m_MainPlayerButton.gameObject.SetActive(false);
		m_MainPlayerSlot.gameObject.SetActive(false);
		m_MainNpcMsg.gameObject.SetActive(false);
		m_MainLobbyEpisodeList.gameObject.SetActive(false);
		m_MainLobbyRankList.gameObject.SetActive(false);
		
		m_MainItemShop.gameObject.SetActive(false);
		m_MainQuestInfo.gameObject.SetActive(false);
		m_MainUpgrade.gameObject.SetActive(false);
		m_MainMatchMap.gameObject.SetActive(false);
		m_MainPlayerList.gameObject.SetActive(false);
	}
	
	void HideDialogPage()
	{
		m_MainBlackAll.SetActive(false);
		m_MainBlackBottom.gameObject.SetActive(false);
		// The activeSelf checks only skip redundant SetActive calls. The RemoveComponet calls
		// below run for every dialog, whether it was open or not.
		if( m_DialogShopWing.gameObject.activeSelf )
			m_DialogShopWing.gameObject.SetActive(false);
		
		if( m_DialogShopDia.gameObject.activeSelf )
			m_DialogShopDia.gameObject.SetActive(false);
		
		if( m_DialogShopCoin.gameObject.activeSelf )
			m_DialogShopCoin.gameObject.SetActive(false);
		
		if( m_DialogSelectChar.gameObject.activeSelf )
			m_DialogSelectChar.gameObject.SetActive(false);
		
		if( m_DialogSelectWand.gameObject.activeSelf )
			m_DialogSelectWand.gameObject.SetActive(false);
		
		if( m_DialogSelectWings.gameObject.activeSelf )
			m_DialogSelectWings.gameObject.SetActive(false);
		
		if( m_DialogSelectWingsAttack.gameObject.activeSelf )
			m_DialogSelectWingsAttack.gameObject.SetActive(false);
		
		if( m_DialogSelectWingsBuff.gameObject.activeSelf )
			m_DialogSelectWingsBuff.gameObject.SetActive(false);
		
		if( m_DialogShopPackage.gameObject.activeSelf )
			m_DialogShopPackage.gameObject.SetActive(false);
		
		NcApplicationQuit.inst.RemoveComponet( m_DialogShopWing );
		NcApplicationQuit.inst.RemoveComponet( m_DialogShopDia );
		NcApplicationQuit.inst.RemoveComponet( m_DialogShopCoin );
		NcApplicationQuit.inst.RemoveComponet( m_DialogSelectChar );
		NcApplicationQuit.inst.RemoveComponet( m_DialogSelectWand );
		NcApplicationQuit.inst.RemoveComponet( m_DialogSelectWings );
		NcApplicationQuit.inst.RemoveComponet( m_DialogSelectWingsAttack );
		NcApplicationQuit.inst.RemoveComponet( m_DialogSelectWingsBuff );
		NcApplicationQuit.inst.RemoveComponet( m_DialogShopPackage );
		// Always called with false, so the top bar leaves shop mode and the page root plays its
		// reverse tween even when no dialog was open.
		SetShopShow(false);
	}
	
	/// <summary>
	/// Works as a toggle: an open popup is closed and unregistered; otherwise every dialog is
	/// closed first, so only this one shows. SetShopShow then reads activeSelf after the change, so
	/// it follows whatever state ShowPopupPage or the close left behind.
	/// </summary>
	void ShowDialogPage(CMUiPanelBehaviour popup, int nGroupIndex, int nArgIndex)
	{
		if( popup.gameObject.activeSelf )
		{
			m_MainBlackBottom.gameObject.SetActive(false);
			popup.gameObject.SetActive(false);
			NcApplicationQuit.inst.RemoveComponet( popup );
		}
		else
		{
			HideDialogPage();
			m_MainBlackBottom.gameObject.SetActive(true);
			popup.ShowPopupPage(nGroupIndex, nArgIndex);
		}
		SetShopShow(popup.gameObject.activeSelf);
	}

	public void UpdateMainInfo()
	{
		m_MainTop.UpdateMoneyAndDiamond();
		m_MainPlayerSlot.UpdateControlInfo();
		
		// In the lobby, the shop and upgrade panels are refreshed only when m_bMatchLobby is true.
		// Quest info is refreshed only in the quest room.
		if(m_bMatchLobby || m_CurrentMainPage != gEnum.UIMAIN_PAGE.LOBBY)
		{
			m_MainItemShop.UpdateNodes();
			if(m_CurrentMainPage == gEnum.UIMAIN_PAGE.ROOM_QUEST)
			{
				m_MainQuestInfo.UpdateNodes();
			}
			m_MainUpgrade.UpdateNodes();
		}
	}

	public void ShowPopupAttend()
	{
		if( CMApp.playerData.m_MyDailyInfo.isShowAttend() )
		{
			m_PopupAttendNew.ShowPopupPage();
		}
	}
	
	public void ShowPopAbout()
	{
		m_PopupNotice.ShowPopupPage( 1 );
	}

	public void OnClickClosePopup()
	{
		// The popup event target is cleared at once, while the hiding itself waits
		// m_fCloseDelayTime seconds.
		NcApplicationQuit.inst.SetEventPopupCom(null);
		PlayClickSound();
		if( m_fCloseDelayTime <= 0 )
		{
			delayClickClosePopup();
		}
		else
		{
			// Invoke finds the method by its name, so delayClickClosePopup must keep that name.
			Invoke("delayClickClosePopup", m_fCloseDelayTime);
		}
	}
	
	void delayClickClosePopup()
	{
		HideDialogPage();
	}

	public void OnClickTopWingShop()
	{
		PlayClickSound();
		// While IsUnlimitPlayOpen is true, this button shows the package detail instead of the
		// wing shop. HideDialogPage is called directly because this path does not go through
		// ShowDialogPage.
		if(CMApp.playerData.m_ServerConfig.packageOption.IsUnlimitPlayOpen())
		{
			HideDialogPage();
			m_DialogShopPackage.ShowPopupDetailUnlimitWithType(DialogShopDetailType.UnlimitInWing);
		}
		else
		{
			ShowDialogShopWing();
		}
		
	}
	
	public void ShowDialogShopWing()
	{
		ShowDialogPage(m_DialogShopWing, 0, 0);
	}

	public void OnClickTopCoinShop()
	{
		PlayClickSound();
		if(CMApp.playerData.m_ServerConfig.packageOption.IsUnlimitPlayOpen())
		{
			HideDialogPage();
			m_DialogShopPackage.ShowPopupDetailUnlimitWithType(DialogShopDetailType.UnlimitInCoin);
		}
		else
		{
			ShowDialogShopCoin();
		}
		
	}
	
	public void ShowDialogShopCoin()
	{
		ShowDialogPage(m_DialogShopCoin, 0, 0);
	}

	public void OnClickTopDiaShop()
	{
		PlayClickSound();
		if(CMApp.playerData.m_ServerConfig.packageOption.IsCheapManOpen())
		{
			// Random.Range with int arguments excludes the upper bound, so this picks index 3 or
			// 4. The checks below then try the other of the two, then 2, then 0, and open the
			// first package that can still be bought. For example, a roll of 4 tries 4, 3, 2 and 0
			// in that order.
			int nRandIndex = Random.Range(3, 5);
			// Indexes 3 and 4 are also skipped while PAYMENT_LIMIT_20RMB returns true; indexes 2
			// and 0 do not check it.
			if(CMApp.playerData.m_MyPlayerShopPackageInfos.CanBuyAnother(CMGameConstant.BuyIDPackage[nRandIndex]) && !GameChannelControl.PAYMENT_LIMIT_20RMB())
			{
				HideDialogPage();
				m_DialogShopPackage.ShowPopupDetailInBuyDiaWithPackageIndex(nRandIndex);
				return;
			}
			
			nRandIndex = nRandIndex == 3 ? 4 : 3; // swap
			if(CMApp.playerData.m_MyPlayerShopPackageInfos.CanBuyAnother(CMGameConstant.BuyIDPackage[nRandIndex])&& !GameChannelControl.PAYMENT_LIMIT_20RMB())
			{
				HideDialogPage();
				m_DialogShopPackage.ShowPopupDetailInBuyDiaWithPackageIndex(nRandIndex);
				return;
			}
			
			nRandIndex = 2;
			if(CMApp.playerData.m_MyPlayerShopPackageInfos.CanBuyAnother(CMGameConstant.BuyIDPackage[nRandIndex]))
			{
				HideDialogPage();
				m_DialogShopPackage.ShowPopupDetailInBuyDiaWithPackageIndex(nRandIndex);
				return;
			}
	
			nRandIndex = 0;
			if(CMApp.playerData.m_MyPlayerShopPackageInfos.CanBuyAnother(CMGameConstant.BuyIDPackage[nRandIndex]))
			{
				HideDialogPage();
				m_DialogShopPackage.ShowPopupDetailInBuyDiaWithPackageIndex(nRandIndex);
				return;
			}
		}

		// Reached when IsCheapManOpen is false or no package qualifies.
		SimpleShowDiaShop();
	}

	public void SimpleShowDiaShop()
	{
		ShowDialogPage(m_DialogShopDia, 0, 0);
	}

	public void OnClickControlsWings()
	{
		PlayClickSound();
		// The plain wings dialog gets arg -1, while the attack clone gets a slot index.
		ShowDialogPage(m_DialogSelectWings, 0, -1);
	}

	public void OnClickControlsChar()
	{
		PlayClickSound();
		ShowDialogPage(m_DialogSelectChar, 0, 0);
	}
	
	public void OnClickControlsWand()
	{
		PlayClickSound();
		ShowDialogPage(m_DialogSelectWand, 0, 0);
	}

	public void ShowPopupBuffWingsSelectSlot()
	{
		// Group 2 here and group 1 in ShowPopupAttackWingsSelectSlot tell apart the two clones of
		// the same dialog type.
		ShowDialogPage(m_DialogSelectWingsBuff, 2, 0);
	}
	
	public void ShowPopupAttackWingsSelectSlot(int nSlotIndex)
	{
		ShowDialogPage(m_DialogSelectWingsAttack, 1, nSlotIndex);
	}

	public void OnClickPackageShop()
	{
		PlayClickSound();
		ShowDialogPage(m_DialogShopPackage, 0, 0);
	}

	public void OnClickFlashSaleShop()
	{
		PlayClickSound();
		// Opens the same package dialog as OnClickPackageShop but with arg 5; if that dialog is
		// already open, either button closes it.
		ShowDialogPage(m_DialogShopPackage, 0, 5);
	}
	
	public void OnClickRankKeyBox()
	{
		PlayClickSound();
		m_PopupRoulette.ShowPopupPage();
	}
	
	public void OnClickSetup()
	{
		PlayClickSound();
		m_PopupSetupNew.ShowPopupPage();
	}
	
	public void OnClickMailBox()
	{
		PlayClickSound();
		m_PopupMailBoxNew.ShowPopupPage();
	}
	
	public void OnClickMissions()
	{
		PlayClickSound();
		m_PopupMissions.ShowPopupPage();
	}

	public void OnClickQuest()
	{
		PlayClickSound();
		m_PopupQuests.ShowPopupPage();
	}
	
	public void OnClickFriends()
	{
		PlayClickSound();
		// Single-version builds show a coming-soon message instead of the friends popup.
		if( CMApp.IsSingleVersion() )
		{
			ShowMsgBoxConfirm( CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_FRIENDS_FEATURE_COME_SOON) );
		}
		else
		{
			m_PopupFriends.ShowPopupPage();
		}
	}
	
	public void OnClickMoreGame()
	{
		PlayClickSound();
	}
	
	public void OnClickService()
	{
		PlayClickSound();
		ShowMsgBoxConfirm( CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_SERVICE), NGUIText.Alignment.Left, 21, null);
	}
	
	public void OnClickRedeem()
	{
		PlayClickSound();
		m_PopupRedeem.ShowPopupPage();
	}
	
	/// <summary>
	/// Only the lobby and the rank and quest rooms tween their root alpha; the stage and match
	/// pages change only the top bar.
	/// </summary>
	public void SetShopShow( bool bShopShow )
	{
		m_MainTop.SetShopShow( bShopShow );
		
		switch( m_CurrentMainPage )
		{
			case gEnum.UIMAIN_PAGE.LOBBY:
			m_RootLobbyAlpha.Toggle();
			if( bShopShow )
			{
				m_RootLobbyAlpha.PlayForward();
			}
			else
			{
				m_RootLobbyAlpha.PlayReverse();
			}
			break;
			case gEnum.UIMAIN_PAGE.ROOM_RANK:
			case gEnum.UIMAIN_PAGE.ROOM_QUEST:
			m_RootRoomAlpha.Toggle();
			if( bShopShow )
			{
				m_RootRoomAlpha.PlayForward();
			}
			else
			{
				m_RootRoomAlpha.PlayReverse();
			}
			break;
		}
	}
}
