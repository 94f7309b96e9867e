/*
 * Drives the in-game HUD. Its private constructor publishes the instance through the static inst,
 * so game code calls its setters directly to update HP/MP bars, money, score, combo, timers and
 * item slots. Start shows or hides widgets from the current game mode's info. Update redraws the
 * item slots only when a dirty flag is set, then refreshes the widgets for the active mode. Pause
 * state is read from which of the pause and play buttons is active, and SetPauseGame saves and
 * restores Time.timeScale. The class also routes popups and picks a shop package offer before
 * ending the game.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMUiGameManager : MonoBehaviour
{
    public AudioSource m_ClickSound;
    public AudioSource m_HelpSound;
		
    public CMUiResultManager  m_ResultManager;

		public GameObject m_baseQuest;

		// 일시정지, 플레이 버튼
		public GameObject m_PauseButton;
		public GameObject m_PlayButton;

		// 좌상단 플레이어 캐릭터 아이콘
		public UISprite m_SpritePlayerCharIcon;

		// 아이템 슬롯
		public NcSpriteAnimation[] m_spriteItemSlots;
		/// <summary>
		/// Runs parallel to m_ItemSlotList: entry i says whether slot i's curve animation should
		/// play. SetItemSlot adds and removes at the same position, which keeps the two lists
		/// aligned.
		/// </summary>
		private List<bool> m_spriteItemAnimaState = new List<bool>();
		/// <summary>
		/// Item indices currently shown, in display order. SetItemSlot checks Contains before
		/// adding, so each index appears at most once; the index also serves as the slot's sprite
		/// frame.
		/// </summary>
		protected List<int> m_ItemSlotList = new List<int>();
		/// <summary>
		/// Dirty flag for the slot layout. It starts true, so the first Update lays out the slots
		/// and hides the unused ones; UpdateItemSlots clears it.
		/// </summary>
		protected bool m_bItemSlotUpdate = true;

		// 좌상단 HP PROGRESSBAR
		public UISlider m_HpProgressBar;

		// 좌상단 MP PROGRESSBAR
		public UISlider m_MpProgressBar;

		// 좌상단 HP TEXT
		public UILabel m_HpText;

		// 좌상단 MP TEXT
		public UILabel m_MpText;

		// 좌상단 HP BLANK
		public GameObject m_HpWarning;

		// 좌상단 MP BLANK
		public GameObject m_MpWarning;

		// 좌상단 MP 부족 사운드
		public AudioSource m_MpLackSound;

		// 문파(소지금) 골드 표시
		public UILabel m_MoneyText;

		// 현재 스코어 표시
		public UILabel m_ScoreText;

		// 최상단 콤보 %
		public UISlider m_ComboSlider;
		public GameObject m_TopComboEnd;
		public NcSpriteAnimation m_spriteComboFull;
		public NcSpriteAnimation m_spriteComboRate;

		// 상단 진행도 바
		public CMUiDistProgress m_DistProgress;
		public UISprite m_BossTimerBack;
		public UILabel m_BossTimerLabel; // mm:ss

		// 상단 등수 표시
		public UISprite m_MatchRank;

		// 상단 퀘스트 점수
		public UILabel m_QuestScoreText;

		// 상단 퀘스트 진행도 바
		public UISlider m_QuestProgressBar;

		// 비행형 터치
		public CMUi4TouchFlying m_PopupTouchFlying;
		public CMUi4TouchFlyingNPC m_PopupTouchFlyingNPC;
		public CMUi4TouchRevive m_PopupTouchRevive;

		// 웨이브 / 스테이지 표시
		public UILabel m_WaveText;
		public UILabel m_GroupText;
		public UILabel m_StageText;

		// 진행시간
		public UILabel m_TimeText;

		// 콤보 개수
		public UILabel m_ComboText;

		public GUIText m_WaveName;			// 웨이브 이름

		// 실시간 로그 메시지 그려주기
		public GUIText m_LogGUIText1;
		public GUIText m_LogGUIText2;

		// SaveTimeScale
		protected float m_fSaveTimeScale;

		// MsgBox
		public CMUiPanelPopupMsgBox m_PopupMsgBox;
		public CMUiPanelPopupWaitBox m_PopupWaitBox;
		public CMUiPanelPopupHelp m_PopupHelp;
		public CMUiPanelDialogShopPackage m_PanelPopupPackageDetail;

		// BossWarinig
		public CMUiPlayBossWarning m_BossWarning;

		// 스킬 버튼
		public Transform m_SkillButton;

		// Stage
		public CMUi4StageTitle m_StageTitle;
		
		/// <summary>
		/// These are static, so the values outlive the instance. They record whether the stage
		/// title and skill button were visible when SetScreenBottom(false) hid them.
		/// </summary>
		static bool bStageShow = false;
		static bool bSkillShow = false;

		#region UNITY

		/// <summary>
		/// Assigning inst here makes it available before Awake runs; if the component is created
		/// again, the newest instance replaces the old one.
		/// </summary>
		private CMUiGameManager() { inst = this; }

		public static CMUiGameManager inst = null;

		public bool IsPauseGame()
		{
				// A hidden pause button means paused, because SetPauseGame hides it when pausing.
				return !m_PauseButton.activeSelf;
		}

		public void PlayClickSound()
		{
        if (CMApp.playerData.m_bOptionMusic)
        {
            m_ClickSound.Play();
        }
		}

		public void PlayHelpMusic()
		{
        // The isPlaying check keeps repeated calls from restarting the track. enabled is set again
        // because StopHelpMusic stops playback by disabling the source.
        if (CMApp.playerData.m_bOptionMusic && !m_HelpSound.isPlaying)
        {
            m_HelpSound.enabled = true;
            m_HelpSound.Play();
        }
		}

		public void StopHelpMusic()
		{
			m_HelpSound.enabled = false;
		}

		public void PlayMpLackSound()
		{
        if (CMApp.playerData.m_bOptionMusic && !m_MpLackSound.isPlaying)
        {
            m_MpLackSound.Play();
        }
		}

		public void UpdateHpProgressBar( float fHpRate, float fHpValue )
		{
				m_HpProgressBar.value = fHpRate;
				// Values from 0.01 to 1 would truncate to 0, so they show as "1" while some HP is
				// left. For example 0.4 gives "1", 1.7 gives "1" and 0.005 gives "0".
				if( fHpValue >= 0.01f && fHpValue <= 1f )
					m_HpText.text = "1";
				else
				  m_HpText.text = ((int)fHpValue).ToString();
		}

		public void UpdateMpProgressBar( float fMpRate, float fMpValue )
		{
				m_MpProgressBar.value = fMpRate;
				m_MpText.text = ((int)fMpValue).ToString();
		}

		public void PlayHpWarningAnima( bool start )
		{
				// bEvent is true only when the HP warning turns on while the MP warning is already
				// on. Resetting both tweeners then restarts them together, so they blink in step.
				bool bEvent = !m_HpWarning.activeSelf && m_MpWarning.activeSelf && start;
				m_HpWarning.SetActive( start );
				if( bEvent )
				{
				m_HpWarning.GetComponent<UITweener>().ResetToBeginning();
				m_MpWarning.GetComponent<UITweener>().ResetToBeginning();
				}
		}

		public void PlayMpWarningAnima( bool start )
		{
				// Same rule as the HP warning, mirrored: both tweeners restart only when the MP
				// warning joins an HP warning that is already active.
				bool bEvent = !m_MpWarning.activeSelf && m_HpWarning.activeSelf && start;
				m_MpWarning.SetActive( start );
				if( bEvent )
				{
				m_HpWarning.GetComponent<UITweener>().ResetToBeginning();
				m_MpWarning.GetComponent<UITweener>().ResetToBeginning();
				}
		}

		public void SetMoney( float fMoney )
		{
				if( m_MoneyText != null )
				{
				// The value is truncated first, then formatted as "n0" with group separators and
				// no decimals for the current culture; for example 12345.7 gives "12,345" under
				// en-US.
				m_MoneyText.text = ((int)fMoney).ToString("n0");
				}
		}

		public void SetScore( float fScore )
		{
				if( m_ScoreText != null )
				m_ScoreText.text = ( (int)fScore ).ToString("n0");
		}

		public void SetQuestScore( int nQuestScore )
		{
				if( m_QuestScoreText != null )
				m_QuestScoreText.text = (nQuestScore).ToString("n0");
		}

		public void SetStageTime( float fStateTime )
		{
				if( m_TimeText != null )
				m_TimeText.text = ( (int)fStateTime ).ToString( );
		}

		public void SetComboCount( int nComboCount )
		{
				if( m_ComboText != null )
				m_ComboText.text = nComboCount.ToString( );
		}

		public void SetComboSlider( float fFillRate, int nComboLevelIndex )
		{
				if( m_ComboSlider != null )
				m_ComboSlider.value = fFillRate;
				// The frame is only switched when it changes. A level index of 4 or more counts as
				// a full combo and shows m_spriteComboFull, while lower levels hide it; SetActive
				// is called only on a change.
				if( m_spriteComboRate.m_nSelectFrame != nComboLevelIndex )
				m_spriteComboRate.SetSelectFrame( nComboLevelIndex );
				if( 4 <= nComboLevelIndex )
				{
				if( !m_spriteComboFull.gameObject.activeSelf )
				m_spriteComboFull.gameObject.SetActive( true );
				}
				else
				{
				if( m_spriteComboFull.gameObject.activeSelf )
				m_spriteComboFull.gameObject.SetActive( false );
				}
		}

		public void SetStageNum( int nMapGroupNum, int nMapStageNum, int nMapWaveIndex )
		{
				m_GroupText.text = nMapGroupNum.ToString();
				m_StageText.text = nMapStageNum.ToString();
				// The wave index is zero-based, so it is shown plus one.
				m_WaveText.text = (nMapWaveIndex+1).ToString();
		}

		public void SetWaveName( string waveName )
		{
				m_WaveName.text = waveName;
		}

		public void SetItemSlot( CMDataCharItemInfo itemInfo, bool bEnable )
		{
				if( bEnable )
				{
				// Enabling an item that is already shown adds no duplicate. Its animation is
				// turned off instead, and SetItemSlotAnimation marks the slots dirty only if that
				// state changed.
				if( m_ItemSlotList.Contains( itemInfo.m_nIndex ) ) {
				SetItemSlotAnimation( itemInfo, false ); return; }
				m_ItemSlotList.Add( itemInfo.m_nIndex );
				m_spriteItemAnimaState.Add( false );
				}
				else
				{
				if( !m_ItemSlotList.Contains( itemInfo.m_nIndex ) ) return;
				// The position is found before Remove, so the matching animation state can be
				// dropped at the same index.
				int nIndex = m_ItemSlotList.FindIndex( (int n) => { return (n == itemInfo.m_nIndex); } );
				m_ItemSlotList.Remove( itemInfo.m_nIndex );
				m_spriteItemAnimaState.RemoveAt( nIndex );
				}
				m_bItemSlotUpdate = true;
		}

		public void ClearItemSlot()
		{
				if( 0 < m_ItemSlotList.Count )
				{
				m_ItemSlotList.Clear();
				m_spriteItemAnimaState.Clear();
				m_bItemSlotUpdate = true;
				}
		}

		public void SetItemSlotAnimation( CMDataCharItemInfo itemInfo, bool enable )
		{
				int nIndex = m_ItemSlotList.FindIndex( (int n) => { return (n == itemInfo.m_nIndex); } );
				if( nIndex < 0 ) return;
				bool bOldState = m_spriteItemAnimaState[nIndex];
				if( bOldState != enable )
				{
				m_spriteItemAnimaState[nIndex] = enable;
				m_bItemSlotUpdate = true;
				}
		}

		public void SetPlayerCharIcon( int nPlayerCharIndex )
		{
				m_SpritePlayerCharIcon.spriteName = "game_char_" + nPlayerCharIndex;
				// Forces a slot relayout on the next Update.
				m_bItemSlotUpdate = true;
		}

		private void Awake()
		{
				// Resets the combo display to empty at level 0, which also hides the full-combo
				// sprite. The skill button's y is -640*height/width in integer math; for example
				// 1280x720 gives -640*720/1280 = -360.
				SetComboSlider( 0.0f, 0 );
				
				// 스킬 버튼을 아래로 내린다.
				m_SkillButton.localPosition = new Vector3 ( 640f, -640 * Screen.height / Screen.width, 0 );
					
				// 튜토리얼이 해금되기 전까지는 스킬버튼을 보이지 않는다.
				if ( CMApp.playerData.GetGameTutorialID( ) < 6 ) ShowSkillButton( false );
		}

		private void Start()
		{
				// The network manager uses this scene's wait box from here on.
				NetworkManager.inst.m_WaitBox = m_PopupWaitBox;
				m_baseQuest.SetActive( CMApp.inst.GetCurrentGameMode() ==  gEnum.GAME_MODE.SINGLE_QUEST ); // 기존퀘스트퀘스트
				m_MoneyText.gameObject.SetActive( CMApp.inst.GetCurrentGameModeInfo().m_Ui_CoinCount );
				m_ScoreText.gameObject.SetActive( CMApp.inst.GetCurrentGameModeInfo().m_Ui_PointCount );
				m_TopComboEnd.gameObject.SetActive( CMApp.inst.GetCurrentGameModeInfo().m_System_MonsterCombo );
				m_ComboSlider.gameObject.SetActive( CMApp.inst.GetCurrentGameModeInfo().m_System_MonsterCombo );
				// Always hidden at start, whatever the mode; SetComboSlider shows it once the
				// combo level reaches 4.
				m_spriteComboFull.gameObject.SetActive( false );
				m_spriteComboRate.gameObject.SetActive( CMApp.inst.GetCurrentGameModeInfo().m_System_MonsterCombo );
				m_DistProgress.InitDistProgress( CMApp.inst.GetCurrentGameModeInfo().m_System_DistProgress );
				foreach(var el in m_spriteItemSlots)
				el.gameObject.SetActive( CMApp.inst.GetCurrentGameModeInfo().m_Ui_UseItems );
				NcApplicationQuit.inst.SetEventMainCom( this );
		}

		private void Update()
		{
				// 상단 다수의 슬롯 업데이트
				UpdateItemSlots( );
				// SINGLE_RANK and any mode not listed get no per-mode refresh.
				switch( CMApp.inst.GetCurrentGameMode() )
		    {
		    case gEnum.GAME_MODE.SINGLE_RANK:
						break;
		    case gEnum.GAME_MODE.SINGLE_QUEST:
						// 상단 퀘스트 바 업데이트
						UpdateUIQuest( );
		        break;
		    case gEnum.GAME_MODE.SINGLE_STAGE:
						// 상단 진행도 바 업데이트
						UpdateUIStage( );
		        break;
		    case gEnum.GAME_MODE.MULIT_MATCH:
						// 상단 등수 업데이트
						UpdateUIMatch( );
		        break;
		    default:
		        break;
				}
		}

		private void UpdateItemSlots()
		{
				// Layout runs only when dirty. Slots are 80 apart, starting at -count*80/2; for
				// example 3 items give x = -120, -40 and 40.
				if( !m_bItemSlotUpdate ) return;

				float fPosTerm = 80f;
				float fStartPos = m_ItemSlotList.Count * -(fPosTerm) / 2;
				for( int i = 0; i < m_ItemSlotList.Count; ++i )
				{
				m_spriteItemSlots[i].gameObject.SetActive( true );

				bool bAnimation = m_spriteItemAnimaState[i];
				NcCurveAnimation curveAnima = m_spriteItemSlots[i].GetComponent<NcCurveAnimation>();
				// An animation restarts only when going from disabled to enabled, so a relayout
				// does not restart one already playing. A disabled slot is reset to its first
				// pose.
				if( bAnimation )
				{
				if( !curveAnima.enabled )
				{
				curveAnima.enabled = true;
				curveAnima.ResetAnimation();
				}
				}
				else
				{
				curveAnima.ResetAnimation();
				curveAnima.enabled = false;
				}

				m_spriteItemSlots[i].transform.localPosition = new Vector3( fStartPos + i*fPosTerm, -356, -1 );
				m_spriteItemSlots[i].SetSelectFrame( m_ItemSlotList[i] );
				}

				// Slots beyond the item count are hidden.
				for( int i = m_ItemSlotList.Count; i < m_spriteItemSlots.Length; ++i )
				m_spriteItemSlots[i].gameObject.SetActive( false );

				m_bItemSlotUpdate = false;
		}

		private void UpdateUIQuest()
		{
				// Checking first means the slider is only assigned when the quest rate changes.
				if( m_QuestProgressBar.value != CMGameSystem.inst.GetStageQuestRate() )
				{
				m_QuestProgressBar.value = CMGameSystem.inst.GetStageQuestRate();
				}
		}

		private void UpdateUIStage()
		{
		}

		private void UpdateUIMatch()
		{
				// 각 엑터의 위치를 갱신해준다.
				CMMyDataMatchModeInfos matchInfos = CMApp.playerData.m_MyPlayerMatchInfos;
				// The rank sprite is renamed only when the rank returned by UpdateRanking differs
				// from the old one. MakePixelPerfect still runs every frame.
				int nOldRank = CMMatchPlayerInfo.m_MyInfo.GetPlayerRank();
				int nNewRank = matchInfos.UpdateRanking();
				if( nOldRank != nNewRank ) m_MatchRank.spriteName = "미니맵_등수_" + nNewRank;
				m_MatchRank.MakePixelPerfect();

				List<CMMatchPlayerInfo> matchPlayerList = matchInfos.GetMatchPlayerRankList();
				foreach( CMMatchPlayerInfo match in matchPlayerList )
				{
				// Each player's marker is set up once, the first time it is seen. Its position
				// then comes every frame from the player's map x and state.
				if( !m_DistProgress.IsActiveCharPos( match.m_nSlotIndex ) )
				m_DistProgress.InitCharPos( match.m_nSlotIndex, match.m_PlayerChar.m_Code, match.IsMyInfo() );
				m_DistProgress.SetCharPos( match.m_nSlotIndex, match.IsMyInfo(), match.GetPlayerMapPos().x, match.GetPlayerState() );
				}
		}

		public void UpdateBossTimeout( float fBossTime )
		{
				// Remaining seconds are the timeout minus the truncated elapsed time, shown as
				// mm:ss; for example 125 remaining gives "02:05".
				int nTime = CMGameLevel.m_nBossTimeOut - (int)fBossTime;
				m_BossTimerLabel.text = string.Format( "{0:00}:{1:00}", nTime/60, nTime%60 );
		}

		void OnZoomSlider()
		{
		}

		public void OnPlayButtonClick()
		{
        // Clicks are ignored unless a game is being played.
        if(CMApp.IsGamePlaying())
        {
            SetPauseGame( false, true );
        }
		}

		public void OnPauseButtonClick()
		{
        if (CMApp.IsGamePlaying())
        {
            SetPauseGame( true, true );
        }
		}

		public void OnCloseHelpButtonClick()
		{
				CMGameSystem.inst.CloseHelp();
		}

		void OnAndroidBack()
		{
				if( CMApp.IsGamePlaying()) 
				{
				// The back key toggles pause: a visible pause button means the game is running, so
				// it pauses; otherwise it resumes.
				if (m_PauseButton.activeSelf ) OnPauseButtonClick();
				else OnPlayButtonClick() ;
				}
		}

		void OnDisconnectedOk()
		{
				CMApp.inst.LoadSceneMain( gEnum.UIMAIN_PAGE.LOBBY );
		}

		public void ShowTouchFlying( float fTimeout )
		{
				m_PopupTouchFlying.ShowTouchFlying( fTimeout );
		}

		public void ShowTouchRevive()
		{
				m_PopupTouchRevive.ShowTouchRevive();
		}

		public void HideTouchWindow()
		{
				if( m_PopupTouchFlying.gameObject.activeSelf )
				m_PopupTouchFlying.HideResult();
				if( m_PopupTouchRevive.gameObject.activeSelf )
				m_PopupTouchRevive.HideResult();
		}

		public void ShowMsgBoxConfirm( string msg )
		{
				m_PopupMsgBox.ShowMsgBoxConfirm( msg );
		}

		public void ShowMsgBoxConfirm( string msg, Component targetCom, string funcName )
		{
				m_PopupMsgBox.ShowMsgBoxConfirm( msg, targetCom, funcName );
		}

		public void ShowWaitBox( string msg )
		{
				m_PopupWaitBox.ShowWaitBox( msg );
		}

		public void HideWaitBox()
		{
				m_PopupWaitBox.CloseWaitBox();
		}

		public void SetZoomSliderPos( float fValue )
		{
		}

		public void SetPauseGame( bool bPause, bool bShowDialog = false )
		{
				// In multiplayer match mode, time is never stopped, but the buttons and dialog
				// still change. If the result screen is already up, pausing leaves the time scale
				// alone, and a pause with no dialog hides that screen. Resuming restores the saved
				// scale, or CGLayout.m_fTimeScale if none was saved.
				bool bPauseOk = !(CMApp.inst.GetCurrentGameMode( ) == gEnum.GAME_MODE.MULIT_MATCH);
				m_PauseButton.SetActive( !bPause );
				m_PlayButton.SetActive( bPause && bShowDialog );
				if( bPause )
				{
				if( !m_ResultManager.IsShow( ) )
				{
				if( Time.timeScale != 0 )
				m_fSaveTimeScale = Time.timeScale;
				if( bPauseOk ) Time.timeScale = 0;
				if( bShowDialog )
				m_ResultManager.ShowResultPause();
				}
				else if( !bShowDialog )
				m_ResultManager.HideResult();
				}
				else
				{
				if( m_fSaveTimeScale != 0 )
				Time.timeScale = m_fSaveTimeScale;
				else
				Time.timeScale = CGLayout.m_fTimeScale;
				if ( m_ResultManager.IsShow() ) m_ResultManager.HideResult();
				}
		}

		public void ShowInfoPackageInGroup2()
		{
				if( CMApp.playerData.m_MyPlayerShopPackageInfos.CanBuyAnother(CMGameConstant.BuyIDPackage[2]) )
				{
				m_PanelPopupPackageDetail.ShowPopupDetail( 2, false);
				return;
				}

				// The integer Random.Range leaves out its max, so this picks 3 or 4. The offer
				// order is package 2, then the random one of 3 and 4, then the other. Packages 3
				// and 4 are skipped under the payment limit, and the game ends if nothing can be
				// offered.
				int nRandIndex = UnityEngine.Random.Range (3, 5 );
				if( CMApp.playerData.m_MyPlayerShopPackageInfos.CanBuyAnother(CMGameConstant.BuyIDPackage[nRandIndex]) && !GameChannelControl.PAYMENT_LIMIT_20RMB() )
				{
				m_PanelPopupPackageDetail.ShowPopupDetail( nRandIndex, false);
				return;
				}

				nRandIndex = (nRandIndex == 3) ? 4 : 3;
				if( CMApp.playerData.m_MyPlayerShopPackageInfos.CanBuyAnother(CMGameConstant.BuyIDPackage[nRandIndex]) && !GameChannelControl.PAYMENT_LIMIT_20RMB() )
				{
				m_PanelPopupPackageDetail.ShowPopupDetail( nRandIndex, false);
				return;
				}

				ShowEndGame();
		}

		public void ShowInfoPackageInGroup3()
		{
				// The offer order is a random one of 3 and 4, then the other, then 2, then 0, and
				// finally ending the game. Only 3 and 4 are checked against the payment limit.
				int nRandIndex = UnityEngine.Random.Range (3, 5 );
				if( CMApp.playerData.m_MyPlayerShopPackageInfos.CanBuyAnother(CMGameConstant.BuyIDPackage[nRandIndex]) && !GameChannelControl.PAYMENT_LIMIT_20RMB() )
				{
				m_PanelPopupPackageDetail.ShowPopupDetail( nRandIndex, false);
				return;
				}

				nRandIndex = (nRandIndex == 3) ? 4 : 3;
				if( CMApp.playerData.m_MyPlayerShopPackageInfos.CanBuyAnother(CMGameConstant.BuyIDPackage[nRandIndex]) && !GameChannelControl.PAYMENT_LIMIT_20RMB() )
				{
				m_PanelPopupPackageDetail.ShowPopupDetail( nRandIndex, false);
				return;
				}

				nRandIndex = 2;
				if( CMApp.playerData.m_MyPlayerShopPackageInfos.CanBuyAnother(CMGameConstant.BuyIDPackage[nRandIndex]) )
				{
				m_PanelPopupPackageDetail.ShowPopupDetail( nRandIndex, false);
				return;
				}

				nRandIndex = 0;
				if( CMApp.playerData.m_MyPlayerShopPackageInfos.CanBuyAnother(CMGameConstant.BuyIDPackage[nRandIndex]) )
				{
				m_PanelPopupPackageDetail.ShowPopupDetail( nRandIndex, false);
				return;
				}

				ShowEndGame();
		}

		public void ShowEndGame()
		{
				CMGameSystem.inst.DoEndGame();
		}

		#endregion UNITY

		#region Skill
		
		public void ShowSkillButton( bool bShow ) { m_SkillButton.gameObject.SetActive( bShow ); }

		public void CommandSkill() { CMMapSystem.inst.GetPlayerObject().CommandSkill( false, Vector2.zero ); }
		
		/// <summary>
		/// Hiding records the current visibility in the statics, then hides. Showing restores only
		/// the parts that were recorded as visible. Hiding twice records false the second time, so
		/// a later show restores nothing.
		/// </summary>
		public void SetScreenBottom( bool bShow )
		{
		  if( bShow ) 
		  {
		  	  if( bStageShow ) m_StageTitle.gameObject.SetActive( true );
		  	  if( bSkillShow ) m_SkillButton.gameObject.SetActive( true );
		   	return;
		  }

			bStageShow = m_StageTitle.gameObject.activeSelf;
			bSkillShow = m_SkillButton.gameObject.activeSelf;

			if( bStageShow ) m_StageTitle.gameObject.SetActive( false );
			if( bSkillShow ) m_SkillButton.gameObject.SetActive( false );
		}

		
		#endregion Skill
}
