/*
 * Pause menu shown over the game, with handlers that restart the game, resume it through the game
 * UI manager, or quit the stage by recording a guide event, ending the game, and loading the space
 * scene.
 */
using UnityEngine;

public class CMUi4ResultPause : MonoBehaviour
{
	//ポーズ
	//----------------------------------------------------------------------
	public CMUi4ResultPause()
	{
	}

	//----------------------------------------------------------------------
	public void ShowResult()
	{
		gameObject.SetActive(true);
	}

	//----------------------------------------------------------------------
	public void HideResult()
	{
		// Calling hide on an already hidden menu does nothing.
		if( ! gameObject.activeSelf )
		{
			return;
		}

		gameObject.SetActive( false );
	}

	//----------------------------------------------------------------------
	void Start()
	{
	}

	//----------------------------------------------------------------------
	void Update()
	{
	}

	#region OnClick
	//----------------------------------------------------------------------
	void OnClickSound()
	{
	}

	//----------------------------------------------------------------------
	void OnClickRestart()
	{
		// Restarts the current game through the app object.
		CMApp.inst.ReloadGame();
	}

	//----------------------------------------------------------------------
	void OnClickStage()
	{
        // ゲームを止める
		string strLabel = string.Format("{0}_{1}", CMApp.playerData.m_nCurrentGroupNum, CMApp.playerData.m_nCurrentStageNum);
		// The label combines group and stage, e.g. group 2 stage 3 gives "2_3", so the event
		// records which episode was quit.
		CMApp.playerData.m_MyPlayerGuideEvent.OnNewAndFirstEventWithLabel( "new_first_quit_episode", strLabel );
		// The game is ended before the scene change so the quit is handled by the game first.
		CMApp.inst.PauseEndGame();
	
		CMApp.inst.LoadSceneSpace();
	}

	//----------------------------------------------------------------------
	void OnClickResume()
	{
		// Unpauses through the game UI manager, which is also responsible for hiding this menu.
		CMUiGameManager.inst.SetPauseGame( false, true );
	}
	#endregion
}
