/*
 * Drives one pooled off-screen indicator that follows a bullet, player, skill user or map object.
 * One of the SetIcon methods binds a target and picks the sprite. Update then runs every frame: it
 * maps the target's world position to width and height rates and hides the icon while the width
 * rate lies strictly between -1 and 1. Otherwise it pins the icon to the left or right edge and
 * writes a distance label. Showing is immediate, while hiding waits one second through an Invoke
 * of OnHideEnd, and a new show cancels that pending hide. When the target is missing, inactive or
 * timed out, DestroyIcon returns the icon to CMUiObjectManager's pool.
 */
using UnityEngine;

public class CMUiObjectIcon : MonoBehaviour 
{
	protected enum ICON_TYPE
	{
		PLAYER	= 0,
		SKILL,	
		BULLET,
		MAPOBJ,
	};
	
	//------------------------------------------------------------------------------
	protected	const	float					m_fWarringRange		= 1.3f;
	/// <summary>
	/// Seconds a skill icon lives before Update destroys it; bullet, player and map-object icons
	/// clear the timer and have no timeout. Beyond the ±1 edge, m_fWarringRange marks the band in
	/// which every icon type is shown.
	/// </summary>
	protected	const	float					m_fTimeOutTime		= 2.0f;
	/// <summary>
	/// The sign of this x is chosen by which side the target is on, while the y below is scaled by
	/// the height rate, so a rate of 0.5 puts the icon at y 150.
	/// </summary>
	protected 	const 	float 					m_fIconPosX			= 570;		// -285 ~ 285 이 해상도임.
	protected 	const 	float 					m_fIconPosY			= 300;		// -150 ~ 150 이 해상도임.
	public		UISprite						m_SpriteIcon;
	public		UISprite						m_SpriteBack;
	public		UISlider						m_SliderHp;
	public		UILabel							m_LabelDist;
	
	protected	ICON_TYPE						m_IconType;
	protected	CMObject						m_TargetObject		= null;
	protected	CMMatchPlayerInfo				m_TargetPlayerInfo	= null;
	protected	CMBulletObject					m_TargetBulletObject= null;
	protected	CMCharSkyPlayerObject			m_TargetPlayerObject= null;
	protected	CMMapObject						m_TargetMapObject	= null;
	/// <summary>
	/// Tracks the requested visibility so ShowState only acts on changes; each SetIcon method
	/// clears it before calling ShowState(true) so a reused pooled icon is switched on again.
	/// </summary>
	protected	bool							m_bShowState		= false;
	/// <summary>
	/// Last player state seen, so the disconnected tint is applied once, on the change; DestroyIcon
	/// resets it to NONE so a reused icon re-reads its new target's state.
	/// </summary>
	protected	CMMatchPlayerInfo.PLAYER_STATE	m_PlayeyState;
	protected	NcRepeatTimer					m_TimerOut;	
	//------------------------------------------------------------------------------
	void Update () 
	{
		// A missing or deactivated target, or a skill timer whose UpdateTimer reports true, ends
		// the icon; it returns at once so nothing below touches the stale target.
		if( null == m_TargetObject || ( null != m_TargetObject && false == m_TargetObject.gameObject.activeSelf ) || 
			(null != m_TimerOut && m_TimerOut.UpdateTimer()) )
		{
			DestroyIcon();
			return ;
			
		}
		
		Vector3		vPos	= m_TargetObject.transform.position;
		float		fXPos	= CMMapLayout.GetValidWidthRate( vPos.x );
		float		fYPos   = CMMapLayout.GetValidHeightRate( vPos.y );
		
		// Rates strictly inside -1..1 hide the icon and skip the rest, including the player-state
		// check, which is picked up on a later frame once the target is beyond the edge.
		if( -1.0f < fXPos && fXPos < 1.0f )
		{
			ShowState(false);
			return ;
		}
		
		if( null != m_TargetPlayerInfo && m_PlayeyState != m_TargetPlayerInfo.GetPlayerState() )
		{
			m_PlayeyState = m_TargetPlayerInfo.GetPlayerState();
			// The grey tint is set only on the change into DISCONNECTED; nothing here reverts it,
			// only DestroyIcon resets it to white.
			if( CMMatchPlayerInfo.PLAYER_STATE.DISCONNECTED == m_PlayeyState )
			{
				m_SpriteIcon.color = new Color( 0.3f, 0.3f, 0.3f ) ;
			}
		}
		
		
		// Example: a rate of 1.2 shows any type; at 1.5 a bullet or map-object icon starts its
		// delayed hide while player and skill icons stay visible.
		if( -m_fWarringRange < fXPos && fXPos < m_fWarringRange )
		{
			ShowState(true);
		}
		else if( ICON_TYPE.PLAYER == m_IconType || ICON_TYPE.SKILL == m_IconType )
		{
			ShowState(true);
		}
		else
		{
			ShowState(false);
		}
		
		Vector3		vNewPos		= new Vector3( 0f, 0f, 0f );
		// Only the sign of the width rate picks the side, so rates of 1.5 and 3.0 both give x 570.
		vNewPos.x				= 0 < fXPos ? m_fIconPosX : -m_fIconPosX;
		vNewPos.y				= m_fIconPosY * fYPos;
		
		this.transform.localPosition = vNewPos;
		
		if( ICON_TYPE.PLAYER == m_IconType )
		{
			// A disconnected player shows an empty bar instead of the object's HP ratio.
			m_SliderHp.value		= CMMatchPlayerInfo.PLAYER_STATE.DISCONNECTED == m_PlayeyState 
										? 0.0f : m_TargetPlayerObject.GetHpRatio();
		}
		
		float		fDist;
		
		// Distance is measured from the screen edge on the target's side in world units and
		// truncated toward zero: a target at x 25 with xMax 20 shows 5m, and on the left, x -30
		// with xMin -20 gives -10m.
		if( 1f <= fXPos ) // 오른쪽.
		{
			fDist		= vPos.x - CMMapLayout.GetScreenWorldRect().xMax;
		}
		else
		{
			fDist		= vPos.x - CMMapLayout.GetScreenWorldRect().xMin;
		}
		
		m_LabelDist.text		= ((int)(fDist)).ToString() + "m";
	}
	
	//------------------------------------------------------------------------------
	void DestroyIcon()
	{
		// Undoes the disconnected tint and state so the pooled icon starts clean for its next
		// target, then hands it back to the pool.
		m_SpriteIcon.color	= Color.white;
		m_PlayeyState		= CMMatchPlayerInfo.PLAYER_STATE.NONE;
		CMUiObjectManager.inst.DeleteIcon( this );
	}
	
	//------------------------------------------------------------------------------
	void ShowState(bool bShow)
	{
		// Repeated calls with the same value do nothing, so a hide requested every frame schedules
		// OnHideEnd only once.
		if( m_bShowState == bShow )
			return ;
		
		m_bShowState = bShow;
		
		if( m_bShowState )
		{
			// Cancels a pending delayed hide so an icon that comes back within the second is not
			// switched off after reappearing.
			CancelInvoke( "OnHideEnd" );
			m_SpriteIcon.gameObject.SetActive( bShow );
			// Player icons show the HP slider and distance label without the back sprite; all
			// other types show the back sprite only.
			m_SpriteBack.gameObject.SetActive( ICON_TYPE.PLAYER == m_IconType ? false : bShow );
			m_SliderHp.gameObject.SetActive( ICON_TYPE.PLAYER == m_IconType ? bShow : false );
			m_LabelDist.gameObject.SetActive( ICON_TYPE.PLAYER == m_IconType ? bShow : false );
		}
		else
		{
			// The elements stay visible until OnHideEnd runs one second later.
			Invoke( "OnHideEnd", 1f );
		}
	}
	
	//------------------------------------------------------------------------------
	void OnHideEnd()
	{
		// Switches off all four elements whatever the icon type.
		bool	bShow	= false;
			
		m_SpriteIcon.gameObject.SetActive( bShow );
		m_SpriteBack.gameObject.SetActive( ICON_TYPE.PLAYER == m_IconType ? false : bShow );
		m_SliderHp.gameObject.SetActive( ICON_TYPE.PLAYER == m_IconType ? bShow : bShow );
		m_LabelDist.gameObject.SetActive( ICON_TYPE.PLAYER == m_IconType ? bShow : bShow );
	}
	
	//------------------------------------------------------------------------------
	public void SetIconBullet(  CMBulletObject	bulletObject )
	{
		m_bShowState			= false;
		m_TimerOut				= null;
		m_TargetPlayerInfo		= null;
		m_TargetObject = m_TargetBulletObject 
								= bulletObject;
		m_IconType		= ICON_TYPE.BULLET;
		
		// An image value not listed leaves whatever sprite name the pooled icon had before.
		switch( bulletObject.m_BulletImage )
		{
		case CMBulletObject.BULLET_IMAGE.YELLOW:
			m_SpriteIcon.spriteName = "아이콘_알림_옐로우윙";
			break;
		case CMBulletObject.BULLET_IMAGE.GOLD:
			m_SpriteIcon.spriteName = "아이콘_알림_골드윙";
			break;
		case CMBulletObject.BULLET_IMAGE.RED:
			m_SpriteIcon.spriteName = "아이콘_알림_레드윙";
			break;
		case CMBulletObject.BULLET_IMAGE.DARK:
			m_SpriteIcon.spriteName = "아이콘_알림_다크윙";
			break;
		}
		
		m_SpriteIcon.MakePixelPerfect();
		// Activating the GameObject lets Update start tracking; ShowState(true) then switches the
		// elements on, because m_bShowState was just cleared.
		this.gameObject.SetActive(true);
	
		ShowState(true);
	}
	
	//------------------------------------------------------------------------------
	public void SetIconPlayer( CMMatchPlayerInfo playerInfo, CMCharSkyPlayerObject playerObj )
	{
		m_bShowState		= false;
		m_TimerOut			= null;
		m_TargetPlayerInfo	= playerInfo;
		m_TargetObject = m_TargetPlayerObject 
							= playerObj;
		m_IconType			= ICON_TYPE.PLAYER;
		// Character index 0 maps to suffix 1, index 2 to suffix 3.
		m_SpriteIcon.spriteName = "표시_캐릭터_" + (playerInfo.m_PlayerChar.m_nIndex + 1);
		
		m_SpriteIcon.MakePixelPerfect();
		this.gameObject.SetActive(true);
		
		ShowState(true);	
	}

	//------------------------------------------------------------------------------
	public void SetIconSkill( CMMatchPlayerInfo playerInfo )
	{
		m_bShowState			= false;
		
		// Only skill icons get a timeout; Update destroys the icon once UpdateTimer reports true
		// for this relative time.
		m_TimerOut				= new NcRepeatTimer();
		m_TimerOut.SetRelTimer( m_fTimeOutTime );
		
		m_TargetPlayerInfo		= playerInfo;
		m_TargetObject = m_TargetPlayerObject 
								= playerInfo.GetPlayerObject();
		m_IconType				= ICON_TYPE.SKILL;
		
		// A skill type not listed keeps the previous sprite name.
		switch( m_TargetPlayerInfo.GetCharInfo().m_SkillType )
		{
		case gEnum.PLAYER_SKILL.MINE_DAMAGE:	 
				m_SpriteIcon.spriteName = "아이콘_알림_스킬마인"; 			
				break;
		case gEnum.PLAYER_SKILL.SHOCKWAVE_DAMAGE:
				m_SpriteIcon.spriteName = "아이콘_알림_스킬쇼크웨이브";		
				break;
		case gEnum.PLAYER_SKILL.SOULSHOT_DAMAGE:	
				m_SpriteIcon.spriteName = "아이콘_알림_스킬소울샷";			
				break;
		case gEnum.PLAYER_SKILL.GHOST_TIME:			
				m_SpriteIcon.spriteName = "아이콘_알림_스킬고스트";			
				break;
		}
		
		m_SpriteIcon.MakePixelPerfect();
		this.gameObject.SetActive(true);
		
		ShowState(true);	
	}
	
	//------------------------------------------------------------------------------
	public void SetIconMapObj( CMMapObject mapObject )
	{
		m_bShowState		= false;
		m_TimerOut			= null;
		m_TargetPlayerInfo	= null;
		m_TargetObject = m_TargetMapObject 
						= mapObject;
		m_IconType			= ICON_TYPE.MAPOBJ;
		
		// Every map object gets this same sprite.
		m_SpriteIcon.spriteName = "아이콘_알림_맵오젝_마인";
		
		m_SpriteIcon.MakePixelPerfect();
		this.gameObject.SetActive(true);
		
		ShowState(true);	
	}
}
