/*
 * Lobby panel for the stage game mode, shown or hidden by ShowWindow, which also opens or closes
 * panels held by CMUiMainManager.inst. Its click handlers either go back to the lobby page or
 * start the stage the player last reached by moving to the loading scene, which then loads the
 * game.
 */
using UnityEngine;

//ロビー　ゲームステージ

public class CMUi1MainRoomStage : CMUi1MainRoom
{

	//----------------------------------------------------------------------
	public CMUi1MainRoomStage()
	{

	}

	//----------------------------------------------------------------------
	private void Awake()
	{
	}

	//----------------------------------------------------------------------
	private void Start()
	{
	}

	//----------------------------------------------------------------------
	public void ShowWindow( bool bShow )
	{
		// Toggles this panel first; the other panels below are driven separately because they are
		// not children of it.
		gameObject.SetActive( bShow );

		if (bShow)
		{
			// On show, each of the four main-manager panels opens popup page 0 with argument 0, so
			// player buttons, player slots, item shop and upgrade appear with this room.
			CMUiMainManager.inst.m_MainPlayerButton.ShowPopupPage( 0, 0 );
			CMUiMainManager.inst.m_MainPlayerSlot.ShowPopupPage( 0, 0 );
			CMUiMainManager.inst.m_MainItemShop.ShowPopupPage( 0, 0 );
			CMUiMainManager.inst.m_MainUpgrade.ShowPopupPage( 0, 0 );
		} else
		{
			// On hide, only the item shop and upgrade panels are switched off; the player button
			// and slot panels are left as they are.
			CMUiMainManager.inst.m_MainItemShop.gameObject.SetActive(false);
			CMUiMainManager.inst.m_MainUpgrade.gameObject.SetActive(false);
		}
	}

	#region OnClick
	//----------------------------------------------------------------------
	void OnClickClose()
	{
		CMUiMainManager.inst.PlayClickSound();
		// Returning to the lobby is done through the main manager's page switch rather than by
		// hiding this window directly.
		CMUiMainManager.inst.SetMainPage( gEnum.UIMAIN_PAGE.LOBBY );
	}

	//----------------------------------------------------------------------
	void OnClickGameStart()
	{
		CMUiMainManager.inst.PlayClickSound();
		// Resumes from the last group and stage stored in the player's stage info, so the game
		// starts where the player left off.
		CMApp.inst.SetGameStage(CMApp.playerData.m_MyPlayerStageInfos.m_nLastGroupNum, CMApp.playerData.m_MyPlayerStageInfos.m_nLastStageNum);
		// The stage must be set before the loading scene is loaded, because the loading screen
		// reads CMApp.inst.m_nStartMapGroupNum and m_nStartMapStageNum to start the game.
		CMApp.inst.LoadSceneLoading();
	}
	#endregion
}
