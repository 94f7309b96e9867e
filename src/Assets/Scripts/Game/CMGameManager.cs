/*
 * Runs in-game feedback and speed effects from a singleton. It plays the start and booster sounds.
 * It switches background and game speed for the booster, accelerator and brake states, using rates
 * read from CMGameLevel. It shows combo, number and progress messages from three pools created in
 * Awake. Number messages are batched: the public ShowNumberMessage only adds to pending coin and
 * point totals and records a position. Update then shows at most one pending total per timer tick.
 * When the application is paused, the game is paused through CMUiGameManager.
 */
using UnityEngine;


////----------------------------------------------------------------------------------------
public class CMGameManager : MonoBehaviour {
	
	/// <summary>
	/// Assigned in the constructor, so it refers to the most recently constructed instance.
	/// </summary>
	public static	CMGameManager	inst;

	public			AudioSource 	m_StartGameSound;
	public			NcChangeAlpha 	m_SpeedUpScreen;
	public			AudioSource 	m_BoosterSound;
	/// <summary>
	/// When true, ShowComboMessage removes the previously issued combo message before showing a new
	/// one.
	/// </summary>
	public			bool			m_bComboOnlyOne = false;

	public			CMMsgCombo		m_MsgComboPrefab;
	public			NcGameObjectPool	m_PoolMsgCombo = new NcGameObjectPool();

	public			CMMsgNumber	m_MsgNumberPrefab;
	public			NcGameObjectPool	m_PoolMsgNumber = new NcGameObjectPool();

	
	public			CMMsgProgress	m_MsgProgressPrefab;
	public			NcGameObjectPool	m_PoolMsgProgress = new NcGameObjectPool();

	protected		NcRepeatTimer	m_NumberTimer = new NcRepeatTimer();
	/// <summary>
	/// Pending totals filled by the public ShowNumberMessage and reset to zero by the private one
	/// once shown; m_NumberPos is the position from the latest call.
	/// </summary>
	protected		int				m_nNumberCoin;
	protected		int				m_nNumberPoint;
	protected		Vector3			m_NumberPos;

	public 			bool			m_bActiveWingsSideLink = false; 

	public			float			m_fBoosterBackgroundRate	= 7.0f;
	public			float			m_fBoosterSpeedRate 		= 3.0f;
	public			float			m_fAccelatorSpeedRate 		= 1.3f;
	public			float			m_fBreakSpeedRate 			= 0.5f;
	public			float			m_fCollBreakSpeedRate 		= 0.3f;


	//---------------------------------------------------------------------------------------------------
	private CMGameManager(){

		inst = this;
	}

	//---------------------------------------------------------------------------------------------------
	private		void			Awake(){
		// Each pool starts with 10 objects; all three prefab fields must be assigned, since
		// reading gameObject from an unassigned field throws here.
		m_PoolMsgCombo.InitPool( m_MsgComboPrefab.gameObject, 10, true, true, true );
		m_PoolMsgNumber.InitPool( m_MsgNumberPrefab.gameObject, 10, true, true, true );
		m_PoolMsgProgress.InitPool( m_MsgProgressPrefab.gameObject, 10, true, true, true );
		// Paces how often the private ShowNumberMessage may turn a pending total into a message.
		m_NumberTimer.SetRelTimer( 0f, 0.15f);
	}
	
	private		void			Update(){
		ShowNumberMessage();		
	}
	
	private		void			OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
			// Pauses only when the application goes to the background and the game is not already
			// paused; resuming does not unpause it here.
			if( CMUiGameManager.inst != null && !CMUiGameManager.inst.IsPauseGame() ){
				CMUiGameManager.inst.SetPauseGame( pauseStatus, true );
			}
        }
    }
	
	private		void			ShowNumberMessage()
	{
		// Each tick shows at most one total. Coins go first on even call counts or when no points
		// are pending; otherwise points go first. Example: coins 5 and points 20 pending on an odd
		// count show points now and coins on a later tick. If the pool returns null, both totals
		// wait.
		if( m_NumberTimer.UpdateTimer() ){
			if( 0 < m_nNumberCoin || 0 < m_nNumberPoint ){
				GameObject messageObj = m_PoolMsgNumber.NewObject();
				if( messageObj != null ){
					if( m_NumberTimer.GetCallCount() % 2 == 0 || m_nNumberPoint == 0 ){
						if( 0 < m_nNumberCoin ){
							CMMsgNumber messageItem = messageObj.GetComponent<CMMsgNumber>();
							messageItem.SetNumber( m_nNumberCoin, true );
							// Shifts the stored position itself, so successive messages drift left
							// until a new position arrives.
							m_NumberPos.x += Random.Range( -1.0f, 0.0f );
							messageObj.transform.position = m_NumberPos;
							
							m_nNumberCoin = 0;
							return;
						}
					}
					
					if( 0 < m_nNumberPoint ){
						CMMsgNumber messageItem = messageObj.GetComponent<CMMsgNumber>();
						messageItem.SetNumber( m_nNumberPoint, false );
						m_NumberPos.x += Random.Range( -1.0f, 0.0f );
						messageObj.transform.position = m_NumberPos;
						
						m_nNumberPoint = 0;
						
						return;
					}
				}
			}
		}
	}
	
	//---------------------------------------------------------------------------------------------------
	public	void 		SetBoosterStart(){
		Debug.Log( "SetBoosterStart()" );
		PlaySoundBooster();
		
		// Shows the speed-up overlay and animates it in; SetBoosterStop swaps the last two
		// arguments to animate it out.
		NgObject.SetActiveRecursively( m_SpeedUpScreen.gameObject, true );
		m_SpeedUpScreen.SetChangeTime( 0, 2.0f, 0.0f, 0.2f );
		
		// Background speed becomes the original times the level's booster rate; SetBoosterStop
		// restores the original and brightens the map again.
		CGLayout.m_fBackgroundSpeed = CGLayout.m_fOriBackgroundSpeed * CMGameLevel.m_fBoosterBackgroundRate;
		CMGameSystem.inst.SetGameBoosterSpeed( CMGameLevel.m_fBoosterSpeedRate, 1.0f );
		CMMapSystem.inst.SetMapBright( false );
	}
	
	public	void		SetBoosterStop(){
		Debug.Log( "SetBoosterStop()" );
		CGLayout.m_fBackgroundSpeed = CGLayout.m_fOriBackgroundSpeed;
		CMGameSystem.inst.SetGameBoosterSpeed( 1.0f, 0.5f );
		m_SpeedUpScreen.SetChangeTime( 0, 2.0f, 0.2f, 0.0f );
		CMMapSystem.inst.SetMapBright( true );
	}
	
	//---------------------------------------------------------------------------------------------------
	public	void		SetAccelatorStart(){
		Debug.Log( "SetAccelatorStart()" );
		PlaySoundBooster();
		
		// Background runs at twice the level rate times the original. For example, a rate of 1.5
		// gives 3 times the original; SetAccelatorStop restores it.
		CGLayout.m_fBackgroundSpeed = CGLayout.m_fOriBackgroundSpeed * CMGameLevel.m_fBonusWaveSpeedRate * 2f;
		CMGameSystem.inst.SetGameBoosterSpeed( CMGameLevel.m_fBonusWaveSpeedRate, 1.5f );
	}
	
	public	void		SetAccelatorStop(){
		Debug.Log( "SetAccelatorStop()" );
		CGLayout.m_fBackgroundSpeed = CGLayout.m_fOriBackgroundSpeed;
		CMGameSystem.inst.SetGameBoosterSpeed( 1.0f, 0.3f );
	}

	//---------------------------------------------------------------------------------------------------
	public	void		SetBreakStart(){
		Debug.Log( "SetBreakStart()" );
		PlaySoundBooster();
		
		// Brake and collision brake both scale the background by twice the level rate, and both
		// end with SetBreakStop. Only this one plays the booster sound.
		CGLayout.m_fBackgroundSpeed = CGLayout.m_fOriBackgroundSpeed * CMGameLevel.m_fBreakSpeedRate * 2f;
		CMGameSystem.inst.SetGameBreakSpeed( CMGameLevel.m_fBreakSpeedRate, 0.4f );
	}
	
	public	void		SetColBreakStart(){
		Debug.Log( "SetColBreakStart()" );
		
		CGLayout.m_fBackgroundSpeed = CGLayout.m_fOriBackgroundSpeed * CMGameLevel.m_fCollBreakSpeedRate * 2f;
		CMGameSystem.inst.SetGameBreakSpeed( CMGameLevel.m_fCollBreakSpeedRate, 0.25f );
	}


	public	void		SetBreakStop(){
		Debug.Log( "SetRetroStop()" );
		CGLayout.m_fBackgroundSpeed = CGLayout.m_fOriBackgroundSpeed;
		CMGameSystem.inst.SetGameBreakSpeed( 1.0f, 0.3f );		
	}
	
	
	
	//---------------------------------------------------------------------------------------------------
	public	void		PlaySoundStartGame(){
		if( CMApp.playerData.m_bOptionMusic ){
			m_StartGameSound.Play();
		}
	}
	
	public	void		PlaySoundBooster(){
		if( CMApp.playerData.m_bOptionMusic ){
			m_BoosterSound.Play();
		}
	}

	
	//---------------------------------------------------------------------------------------------------
	public	void		CreatePointCross( Vector3 tarWorldPos, bool bRed = true ){
		// The cross spawns at the screen centre turned into world space, then moves to the target.
		Vector3 headerWorldPos = Camera.main.ScreenToWorldPoint( new Vector3( Screen.width/2, Screen.height/2, 0 ) );
		
		GameObject pointCrossObj =
				CMMapSystem.inst.CreateObject( ( bRed ) ?	CMPrefabManager.inst.GetPrefab( "PointCrossRed" ) :
														CMPrefabManager.inst.GetPrefab( "PointCrossBlue" ),
												headerWorldPos );
												
		// The prefab must carry NcCurveAnimation. The move takes 0.5 less than that animation's
		// duration, so it arrives before the animation ends.
		NcCurveAnimation curveAni = pointCrossObj.GetComponent<NcCurveAnimation>();
		iTweenCs.moveToWorld( pointCrossObj, curveAni.m_fDurationTime - 0.5f, 0, tarWorldPos );
	}

	public	void		CreatePointWarring( CMObject target ){
		// The warning effect follows the target, placed with x from the map's centre line and z at
		// -1.
		CMMapSystem.inst.CreatePoolPrefabEffect( CMPrefabManager.inst.GetPrefab( "PointWarring" ), target.gameObject,
													NcTransrateTarget.TRANS_TYPE.VERTICAL, new Vector3( CMMapLayout.GetValidCenterLineWorldPos( 0.9f ).x, 0, -1f ) );
	}

	
	//---------------------------------------------------------------------------------------------------
	public	void		ShowComboMessage( Vector3 worldPos, int nComboCount )
	{
		// A zero count shows nothing; any other value, negatives included, is passed on.
		if( nComboCount == 0 )
			return;
			
			
		if( m_bComboOnlyOne ){
			// Only the last object the pool handed out is removed, and only while it is still
			// active.
			GameObject oldHUDObj = m_PoolMsgCombo.GetLastNewObj();
			if( oldHUDObj != null && oldHUDObj.activeSelf ){
				m_PoolMsgCombo.DeleteObject( oldHUDObj );
			}
		}
		
		
		GameObject messageObj = m_PoolMsgCombo.NewObject();
		if( messageObj != null ){
			CMMsgCombo messageItem = messageObj.GetComponent<CMMsgCombo>();
			messageItem.SetComboMessage( nComboCount );
		}
	}

	public	void		ShowNumberMessage( Vector3 headerWorldPos, int nNumber, bool bCoinFont ){
		// Non-positive amounts are ignored. The position is overwritten on each call, so a batch
		// appears where the last contributor asked.
		if( nNumber <= 0 )
			return;

		if( bCoinFont )
			m_nNumberCoin += nNumber;
		else
			m_nNumberPoint += nNumber;
		
		m_NumberPos = headerWorldPos;
	}
	

	//---------------------------------------------------------------------------------------------------
	public	CMMsgProgress		GetProgressMessage( CMMsgProgress currentProgress, float fProgressValue, bool bBlueTexture )
	{
		//progress가 0 이하일경우는 꺼버리자
		if( fProgressValue <= 0.0f ){
			// Callers pass back what the previous call returned. A value of zero or less hides the
			// current view and returns null, so the caller drops its reference.
			if( currentProgress != null ){
				NgObject.SetActiveRecursively( currentProgress.gameObject, false );
			}
			return null;
		}
		
		
		//프로그래스 뷰가 없으면 할 수 있는게 없다. null을 리턴해주자
		if( currentProgress == null || !currentProgress.gameObject.activeSelf ){
			// A missing or hidden view is replaced from the pool. If the pool gives nothing, the
			// method returns null and no progress is shown.
			GameObject progressViewObj = m_PoolMsgProgress.NewObject();
			if( progressViewObj != null ){
				currentProgress = progressViewObj.GetComponent<CMMsgProgress>();
			}
		}
		
		
		if( currentProgress != null ){
			currentProgress.SetProgress( fProgressValue, bBlueTexture );
			return currentProgress;
		}else{
			return null;
		}
	}
}
