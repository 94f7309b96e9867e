/*
 * Shows one mission row with its progress and claims its reward. CMDataMissionInfo pairs a
 * mission's reward entry with its progress info; SetItem stores it, and UpdateItem draws the row
 * as closed, as in progress with a percentage and slider, or as complete with a claim button.
 * Claiming calls the server, applies the returned coin, diamond, key, energy and item counts,
 * shows the reward popup, then replaces the row's data with the next mission from the reply and
 * saves the profile. The popup is given the name resetItem, which redraws the row through
 * UpdateItem.
 */
using UnityEngine;
using SimpleJson;


/// <summary>
/// Holds a reward entry and its mission info; the node rewrites both after a claim, and the same
/// info object is handed to the player's mission list.
/// </summary>
public class CMDataMissionInfo
{
	public		REWARD_Info					reward;
	public		MISSION_Info				info;			// 미션 정보.
	public CMDataMissionInfo( REWARD_Info r, MISSION_Info i )
	{
		reward	= r;
		info	= i;
	}
}

public class CMUiMissionItemNode : MonoBehaviour 
{
	//------------------------------------------------------------------------------
	public		UILabel				m_LabelTitle;
	public		UILabel				m_Discribe;
	public		UILabel				m_Score;
	public		UISprite			m_SpriteIcon;
	public		UISlider			m_SliderProgress;
	public		UIButton			m_ButtonCheck;
	
	protected	CMUiPanelPopupMissions	m_ParentCom		= null;
	
	[HideInInspector]public CMDataMissionInfo	m_ItemData		= null;
	//------------------------------------------------------------------------------
	void Start () 
	{
		
	}
	
	//------------------------------------------------------------------------------
	public void SetItem(CMUiPanelPopupMissions parentCom, CMDataMissionInfo itemData )
	{
		m_ParentCom		= parentCom;
		m_ItemData		= itemData;
		
		UpdateItem(parentCom);
	}

	//------------------------------------------------------------------------------
	public void UpdateItem(CMUiPanelPopupMissions parentCom )
	{	
		// Before SetItem there is no data, and the row is left as it is.
		if( null == m_ItemData )
		{
			return ;
		}
		
		m_SpriteIcon.spriteName		= CMApp.playerData.m_ConfigInfo.GetTaskUISprite( m_ItemData.reward );
		m_LabelTitle.text			= CMApp.playerData.m_ConfigInfo.GetTaskTitle( m_ItemData.reward );
		
		// A closed mission hides the score, slider and claim button and returns before any
		// progress is computed.
		if( m_ItemData.info.MISSION_CLOSE > 0 )
		{
			// 특정 조건, 혹은 날짜에 의해 미션이 완료되었다. 
			m_Discribe.text		= CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_MISSION_OVER);
			m_Score.text		= string.Empty;
			
			m_Score.gameObject.SetActive(false);
			m_SliderProgress.gameObject.SetActive(false);
			m_ButtonCheck.gameObject.SetActive(false);
			return ;
		}
		
		m_Discribe.text		= CMLocalManager.inst.GetLocalText( CMLocalManager.TEXT_ID.MSG_MISSION_DISCRIBE, 
		                  		CMApp.playerData.m_ConfigInfo.GetTaskCondDetail( m_ItemData.reward ),
						  		CMApp.playerData.m_ConfigInfo.GetTaskRewardDetail( m_ItemData.reward ) );
		
		// Progress in percent: a sum of 3 of 8 gives 37.5, and 1 of 20 gives 5.0.
		float		fScore	= (float)m_ItemData.info.MISSION_SUM * 100f / (float)m_ItemData.info.MISSION_COND;
		if( fScore < 10f ) 
		{
			m_Score.text		= fScore.ToString("0.0");
		}
		else
		{
			m_Score.text		= fScore.ToString("00.0");
		}
		
		// Drops a trailing .0, so 5.0 becomes 5 and 10.0 becomes 10 while 37.5 stays, before the
		// percent sign is added.
		if( m_Score.text.IndexOf(".0") > 0 )
		{
			// 00.0 처럼 표시되는 counting을 변경
			m_Score.text 		= m_Score.text.Remove( m_Score.text.Length - 2, 2 );
		}
		m_Score.text			+= "%";
	
		// Reaching or passing the condition swaps the score and slider for the claim button.
		if( m_ItemData.info.MISSION_SUM >= m_ItemData.info.MISSION_COND )
		{
			// 목표달성 보상 받기.
			m_Score.gameObject.SetActive(false);
			m_ButtonCheck.gameObject.SetActive(true);
			m_SliderProgress.gameObject.SetActive(false);
		}
		else
		{
			// 진행률 표시.
			m_Score.gameObject.SetActive(true);
			m_ButtonCheck.gameObject.SetActive(false);
			m_SliderProgress.gameObject.SetActive(true);
			
			m_SliderProgress.value	= (float)m_ItemData.info.MISSION_SUM / (float)m_ItemData.info.MISSION_COND;
		}
	}
	
	//------------------------------------------------------------------------------
	void OnClickCheck()
	{
		CMUiMainManager.inst.PlayClickSound();
		// 응답서버 통신.
		CMUiMainManager.inst.ShowWaitBox( CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_MISSION_REWARD_RECEIVING) );
		
		NetworkManager.inst.req_reward_task( CMApp.playerData.m_UserID, m_ItemData.info.TASK_MISSION_ID, 
		result =>
			{
				CMUiMainManager.inst.HideWaitBox();
				
				if( null == result )
				{
					// 통신에러.
					CMUiMainManager.inst.ShowMsgBoxConfirm( CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_MISSION_REWARD_RECEIVE_FAIL) );
					return ;
				}

				RespRewardTask		resp	= RespRewardTask.Deserialize( result );

				// Rewards are applied only when the call succeeds and carries data; otherwise the
				// server's message is shown.
				if( resp.IsSuccess() && null != resp.data )
				{		
					// 보상지급.
					CMApp.playerData.m_MyUserInfos.profileSaveCoin( 		resp.data.COUNT_COIN	, true );
					CMApp.playerData.m_MyUserInfos.profileSaveDiamond( 		resp.data.COUNT_DIA		, true );
					CMApp.playerData.m_MyUserInfos.profileSaveKey(	 		resp.data.COUNT_KEY );
					CMApp.playerData.m_MyUserInfos.profileSaveEnergy(	 	resp.data.COUNT_ENERGY	, true );
					CMApp.playerData.m_MyPlayerItemInfos.ResetPlayerItemCount(	(gEnum.SHOPITEM_CODE)resp.data.ITEM_CODE	, resp.data.ITEM_COUNT );
					CMApp.playerData.m_MyUserInfos.m_LastTimeStamp		=  		resp.data.LAST_TIME;
					// Test 보상.	
					CMUiMainManager.inst.m_PopupAttendNewInfo.ShowAttendItem( this, m_ItemData.reward, "resetItem" );
					
					// The popup above receives the completed mission's reward; the fields below
					// then switch the row to the next mission from the reply.
					m_ItemData.info.MISSION_CLOSE 		= resp.data.MISSION_CLOSE;
					m_ItemData.info.MISSION_COND		= resp.data.MISSION_COND	;
					m_ItemData.info.MISSION_SUM			= resp.data.MISSION_SUM;
					m_ItemData.info.TASK_MISSION_ID		= resp.data.TASK_MISSION_ID;
					// The reward entry is looked up again by the new mission ID so the row shows
					// the next mission.
					m_ItemData.reward 					= CMApp.playerData.m_ConfigInfo.GetTaskReward( m_ItemData.info.TASK_MISSION_ID );
					
					CMApp.playerData.m_MyPlayerMissionInfos.SetMssionInfo( m_ItemData.info );
					
					// The profile is saved after the mission list receives the new info, and only
					// then does the mission list's SetMissionOkNum run.
					CMApp.inst.SaveProfile();
					
					CMApp.playerData.m_MyPlayerMissionInfos.SetMissionOkNum();
				}
				else
				{
					CMUiMainManager.inst.ShowMsgBoxConfirm( resp.GetFullDis() );
				}
			});
	}
	
	//------------------------------------------------------------------------------
	// Test 보상.
	private void resetItem()
	{
		// Redraws the row from the updated m_ItemData.
		UpdateItem(m_ParentCom);
	}
}
