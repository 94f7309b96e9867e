/*
 * Fills one row of the friends list and handles its selection and its energy-gift button. SetItem
 * must be called first, since it stores the parent panel and the friend's user ID that later
 * clicks use. Selection lives in the static m_Selected shared by all rows, so at most one row
 * shows its highlight, and the parent's delete button follows it. Sending energy checks the local
 * daily count, calls the server, and on success flips the send buttons and updates the local count
 * and mission sum.
 */
using UnityEngine;
using SimpleJson;

public class CMUiFriendsItemNode : MonoBehaviour 
{
	//------------------------------------------------------------------------------
	public		UISprite			m_SpritePhoto;
	public		UILabel				m_LabelID;
	public		UILabel				m_LabelName;
	public		UILabel				m_LabelScore;
	public		GameObject			m_ButtonSendOn;
	public		GameObject			m_ButtonSendOff;
	
	protected	CMUiPanelPopupFriends	m_ParentComs	= null;
	public		UISprite			m_SelectedS;
	
	protected	int					m_nItemIndex	= 0;
	
	[HideInInspector]public string	m_sUserID		= "";   	
	/// <summary>
	/// Shared by every row; holds the one highlighted row, or null when none is selected.
	/// </summary>
	public static CMUiFriendsItemNode	m_Selected = null;
	//------------------------------------------------------------------------------
	void Start () 
	{
	}
	//------------------------------------------------------------------------------
	void Update () 
	{
		
	}
	//------------------------------------------------------------------------------
	public void SetItem(CMUiPanelPopupFriends parentComs, int nItemIndex, CMUserScoreInfo friendInfo )
	{
		m_nItemIndex = nItemIndex;
		m_ParentComs = parentComs;
		m_sUserID		= friendInfo.m_UserID;
		
		int			nFriendID	= nItemIndex + 1;
		// The head ID wraps around the image table, so head ID 7 with 5 names picks index 2.
		int			nHeadID		= friendInfo.m_HeadID % CMUiPanelPopupSetup.m_sHeadImageName.Length;
		string		sUserImage	= CMUiPanelPopupSetup.m_sHeadImageName[nHeadID];
		string		sName		= friendInfo.m_UserName;
		
		int			nTotalScore = 0;
		int			nStage		= 0;
		int			nNextStage	= 0;
		// Sums every positive episode score and keeps the last such episode: scores 100, 0, 50
		// give total 150, stage 3 and the next stage from m_EpStage[2]; with no positive score all
		// three stay 0.
		for(int i=0; i<friendInfo.m_EpScore.Length; i++)
		{
			if( friendInfo.m_EpScore[i] > 0 )
			{
				nTotalScore	+= friendInfo.m_EpScore[i];
				nStage		= (i+1);
				nNextStage	= friendInfo.m_EpStage[i];
			}
		}
		string		sTotalScore		= nTotalScore.ToString("N0");
		string		sEpsoideStage	= CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.EPISODE_STAGE, nStage.ToString(), nNextStage.ToString());
		
		m_LabelName.text	= sName;
		// The ID label receives the total score and the score label the episode/stage text.
		m_LabelID.text		= sTotalScore;
		m_LabelScore.text	= sEpsoideStage;
		m_SpritePhoto.spriteName	= sUserImage;
			
		// A flag of 0 shows the active send button and a positive flag the inactive one.
		m_ButtonSendOn.SetActive( friendInfo.m_SendFlag == 0 );
		m_ButtonSendOff.SetActive( friendInfo.m_SendFlag > 0 );
		
	}
	//------------------------------------------------------------------------------
	//	Node처리.
	//------------------------------------------------------------------------------
	void OnClickItemNode( GameObject clickButton )
	{
		CMUiMainManager.inst.PlayClickSound();
		
		// Clicking the selected row again clears the selection; clicking another row moves the
		// highlight, turning off the previous row's.
		if( this == m_Selected ) 
		{
			this.m_SelectedS.gameObject.SetActive( false );
			m_Selected = null;
			m_ParentComs.setDeleteButtonEnable( false );
		}
		else
		{
			if( null != m_Selected )
			{
				m_Selected.m_SelectedS.gameObject.SetActive( false );
			}
			
			m_Selected = this;
			this.m_SelectedS.gameObject.SetActive( true );
			
			m_ParentComs.setDeleteButtonEnable( true );
		}
		
		Debug.Log( "Click " + m_sUserID );
	}
	//------------------------------------------------------------------------------
	public void OnClickSendEnergy()
	{
		// With no sends left, the player is told locally and no request is made.
		if( 0 >= CMApp.playerData.m_MyDailyInfo.ENERGY_SEND_COUNT )
		{
			CMUiMainManager.inst.ShowMsgBoxConfirm( CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_FRIEND_ENERGY_NO_TO_SEND) );
			return ;
		}
			
		// 요청 중.
		CMUiMainManager.inst.ShowWaitBox( CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_FRIEND_ENERGY_SENDING) );

		// The mission ID is read before the request so the callback records the returned sum
		// against it.
		int			iMissionID		= CMApp.playerData.m_MyPlayerMissionInfos.GetMssionID( CMConfigInfo.TASK_TYPE.ENGERY );
		NetworkManager.inst.send_energy_to_friend( CMApp.playerData.m_UserID, m_sUserID, iMissionID, 
		result =>
		{
			// Every path hides the wait box first so it does not stay open after a reply.
			CMUiMainManager.inst.HideWaitBox();
			
			// A null result is treated as a communication failure; otherwise the deserialized
			// response decides success.
			if( null == result )
			{
				// 통신에러.
				CMUiMainManager.inst.ShowMsgBoxConfirm( CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_FRIEND_ENERGY_SEND_FAIL) );
				return ;
			}
			
			RespEnergyToFriend	resp	= RespEnergyToFriend.Deserialize( result );
			
			if( !resp.IsSuccess() )
			{
				CMUiMainManager.inst.ShowMsgBoxConfirm( resp.GetFullDis() );
				return ;
			}
	
			m_ButtonSendOn.gameObject.SetActive( false );
			m_ButtonSendOff.gameObject.SetActive( true );
			
			// Only on server success is the local send count decremented and the mission sum taken
			// from the reply.
			CMApp.playerData.m_MyDailyInfo.ENERGY_SEND_COUNT --;
			CMApp.playerData.m_MyPlayerMissionInfos.SetMissionSum( iMissionID, resp.data.MISSION_SUM );
		});
	}
}
