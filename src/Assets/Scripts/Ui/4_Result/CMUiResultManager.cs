/*
 * Shows the end-of-game result panel. Each ShowResult call first runs InitPopup, which plays the
 * page sound, turns m_Background on, hides three views and cancels pending invokes; it then fills
 * one view. All views except pause slide the panel in from 800 units above. m_Background's active
 * flag is the shown state that IsShow reports and HideResult checks.
 */
using UnityEngine;

public class CMUiResultManager : MonoBehaviour 
{
	public GameObject m_Background;
	public CMUi4ResultRank m_ResultRank;
	public CMUi4ResultQuest m_ResultQuest;
	public CMUi4ResultStage m_ResultStage;
	public CMUi4ResultMatch m_ResultMatch;
	public CMUi4ResultPause m_ResultPause;
	public AudioSource m_PageSound;
	public GameObject m_panel_game;
	/// <summary>
	/// Duration in seconds of the slide-in, and of the game panel scale-up for rank results.
	/// </summary>
	protected float m_fResultAniTime = 1.5f;

	
	public bool IsShow()
	{
		return m_Background.activeSelf;
	}

	void InitPopup()
	{
		PlayPageSound();
		m_Background.SetActive(true);
		
		
		CMUiGameManager.inst.m_spriteComboFull.gameObject.SetActive(false);
		
		// Views are moved to z -5 on each show, while Awake puts them at the origin; only the
		// rank, quest and pause views are hidden here.
		m_ResultRank.transform.position = new Vector3 ( 0, 0, -5 );
		m_ResultRank.HideResult();
		
		m_ResultQuest.transform.position = new Vector3 ( 0, 0, -5 );
		m_ResultQuest.HideResult();

		m_ResultPause.transform.position = new Vector3 ( 0, 0, -5 );
		m_ResultPause.HideResult();
		
		// Stops any Invoke calls still pending on this component before a new result is shown.
		CancelInvoke();
	}

	public void ShowResultRank( float fCurrentScore, float fCurrentCoin, float fCurrentKey, float fCurrentMaxCombo, float fCurrentRealScore, float fCurrentHighScore)
	{
		InitPopup();
		m_ResultRank.ShowResult( fCurrentScore, fCurrentCoin, fCurrentKey, fCurrentMaxCombo, fCurrentRealScore, fCurrentHighScore);
		iTweenCs.moveFrom(gameObject , m_fResultAniTime, 0, new Vector3( 0, 800,0 ) , iTweenCs.EasingType.easeInOutBack);
		// Only rank results also scale the game panel to twice its size over the same duration.
		iTweenCs.scaleTo(m_panel_game , m_fResultAniTime, 0, Vector3.one * 2, iTweenCs.EasingType.easeInOutBack);
		
		CMUiGameManager.inst.m_TopComboEnd.gameObject.SetActive(false);

	}
	
	public void ShowResultQuest( CMMyDataQuestNode questMyInfo )
	{
		InitPopup();
		m_ResultQuest.ShowResult( questMyInfo );
		iTweenCs.moveFrom(gameObject, m_fResultAniTime, 0, new Vector3( 0, 800,0 ) , iTweenCs.EasingType.easeInOutBack);
	}
	
	public void ShowResultStage(  float fCurrentScore, float fCurrentCoin, float fCurrentKey, float fCurrentMaxCombo, CMMyDataStageNode stageMyInfo)
	{
		InitPopup();
		
		m_ResultStage.ShowResult( fCurrentScore, fCurrentCoin, fCurrentKey, fCurrentMaxCombo, stageMyInfo);
		iTweenCs.moveFrom(gameObject, m_fResultAniTime, 0, new Vector3( 0, 800,0 ) , iTweenCs.EasingType.easeInOutBack);
	}
	
	public void ShowResultMatch( float fCurrentScore, float fCurrentCoin, float fCurrentKey, float fCurrentMaxCombo )
	{
		InitPopup();
	
		m_ResultMatch.ShowResult( fCurrentScore, fCurrentCoin, fCurrentKey, fCurrentMaxCombo);
		iTweenCs.moveFrom(gameObject, m_fResultAniTime, 0, new Vector3( 0, 800,0 ) , iTweenCs.EasingType.easeInOutBack);
	}
	
	public void ShowResultPause()
	{
		InitPopup();
		m_ResultPause.ShowResult();
	}

	public void HideResult()
	{
		// The page sound plays even when the panel is already hidden and the method returns early.
		PlayPageSound();
		if ( m_Background.activeSelf == false )
			return;
		m_Background.SetActive(false);
		m_ResultRank.HideResult();
		m_ResultQuest.HideResult();
		m_ResultPause.HideResult();
	}

	void PlayPageSound()
	{
		if(CMApp.playerData.m_bOptionMusic && m_PageSound != null){
			m_PageSound.Play();
		}
	}
	
	void Awake()
	{
		m_ResultRank.transform.position = Vector3.zero;
		m_ResultRank.HideResult();
		
		m_ResultQuest.transform.position = Vector3.zero;
		m_ResultQuest.HideResult();
		
		m_ResultPause.transform.position = Vector3.zero;
		m_ResultPause.HideResult();
	}
	
	void Start ()
	{			
	}
	
	void Update ()
	{
		
	}
}
