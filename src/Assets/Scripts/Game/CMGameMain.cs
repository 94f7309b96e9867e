/*
 * Sets up the play scene. On Start it makes sure CMApp has a game mode and stage, loading one from
 * CMApp's start fields if needed. It then switches to the play page, which turns background music
 * on or off from the player's option, starts the game timer and builds the game system under
 * m_BuildRoot. It also holds the booster and retro time factors that GetGameTimeScale combines.
 */
using UnityEngine;



//-------------------------------------------------------------------------------------------------------
public class CMGameMain : MonoBehaviour
{
	/// <summary>
	/// Assigned in the constructor, so it refers to the most recently constructed instance.
	/// </summary>
	public static		CMGameMain inst;
	
	public enum PAGE_TYPE { TITLE, PLAY, RESULT }
	public PAGE_TYPE m_CurrentPage;
	
	public Transform m_BuildRoot;
		
	public CMGameSystem m_GameSystem;

	public AudioSource m_BgmSound;
	
	protected				float m_fGameTimeBoosterScale = 1.0f;
	protected				float m_fGameTimeRetroScale = 1.0f;
	
	public float			m_fMoveTimeScale = 5.333f;
	public static float 	m_fDefaultMoveTimeScale = 5.333f;
	
	//-----------------------------------------------------------------------------------------------
	private CMGameMain(){
		inst = this;
	}

	//---------------------------------------------------------------------------------------------------
	public float GetGameTimeScale(){
		// The result is the product of both factors, doubled in multi-match mode. For example,
		// booster 3 and retro 1 give 3 normally and 6 in multi-match.
		if( CMApp.inst.GetCurrentGameMode() == gEnum.GAME_MODE.MULIT_MATCH )
			return m_fGameTimeBoosterScale * m_fGameTimeRetroScale * 2.0f;
		else
			return m_fGameTimeBoosterScale * m_fGameTimeRetroScale;
	}
	
	public float GetGameTimeBoosterScale(){
		return m_fGameTimeBoosterScale;
	}
	
	public float GetGameTimeRetroScale(){
		return m_fGameTimeRetroScale;
	}
	
	public void SetGameTimeBoosterScale( float fGameTimeBoosterScale ){
		m_fGameTimeBoosterScale = fGameTimeBoosterScale;
	}
		
	public void SetGameTimeRetroScale( float fGameTimeRetroScale ){
		m_fGameTimeRetroScale = fGameTimeRetroScale;
	}
	
	
	//---------------------------------------------------------------------------------------------------
	void	Awake(){
		// Overwrites the static default with the level's value, so the 5.333 initializer only
		// holds until an instance wakes.
		m_fMoveTimeScale = CMGameLevel.m_fMoveTimeScale; 
		m_fDefaultMoveTimeScale = m_fMoveTimeScale;
	}
	
	void	Start(){
		//단권을 실행했으면 여기서 실행
		if( CMApp.inst.IsSetGame() == false ){
			CMApp.inst.SetGameMode( CMApp.inst.m_GameMode );
			CMApp.inst.SetGameStage( CMApp.inst.m_nStartMapGroupNum, CMApp.inst.m_nStartMapStageNum );
			CMApp.inst.LoadGame( false, CMApp.inst.m_nStartMapGroupNum, CMApp.inst.m_nStartMapStageNum );
		}
		
		m_CurrentPage = PAGE_TYPE.TITLE;
		
		SetPage( PAGE_TYPE.PLAY );
	}

	void	Update(){
	}
	
	public void LateUpdate(){
	}

	public void SetPage( PAGE_TYPE nPageType ){
		// Only PLAY does anything; other page types leave the scene unchanged.
		if( nPageType == PAGE_TYPE.PLAY ){
			m_BgmSound.enabled = CMApp.playerData.m_bOptionMusic;
			
			CreateGameSystem();
		}
	}

	public void CreateGameSystem()
	{
		CMGameTimer.StartGameTimer( !(CMApp.inst.GetCurrentGameMode() == gEnum.GAME_MODE.MULIT_MATCH) );		//멀티는 속도 보정해주지 않게 함
		// Each call builds a new game system and replaces the stored reference.
		m_GameSystem = CMGameSystem.CreateGameSystem( m_BuildRoot );	
	}
}
