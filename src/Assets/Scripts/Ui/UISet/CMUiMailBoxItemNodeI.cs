/*
 * Fills one friend-invitation row in the mailbox and sends the player's answer. SetItem must run
 * first, since both buttons send the stored sender ID. Refuse sends answer 0 and Agree sends 1;
 * after a successful reply the row is removed through the parent and the invite button refreshed.
 * Agree also requests the friend list again and passes the reply to
 * NetworkManager.OnRespFriendList.
 */
using UnityEngine;
using SimpleJson;

public class CMUiMailBoxItemNodeI : MonoBehaviour 
{
	//------------------------------------------------------------------------------
	public		UILabel				m_LabelNickname;
	public		UISprite			m_SpriteChar;
	public		UIButton			m_ButtonRefuse;
	public		UIButton			m_ButtonAgree;
	
	protected	CMUiPanelPopupMailBox	m_ParentCom	= null;
	protected	string				m_sFriendID;
	//------------------------------------------------------------------------------
	void Start () 
	{
	}
	//------------------------------------------------------------------------------
	public void SetItem(CMUiPanelPopupMailBox parentCom, int nItemIndex, NOTIFY_Info info )
	{
		m_ParentCom		 = parentCom;
		m_sFriendID		 = info.NOTIFY_FROM;
		
		m_LabelNickname.text = info.NOTIFY_MSG;
	}

	//------------------------------------------------------------------------------
	public void OnClickRefuse()
	{
		CMUiMainManager.inst.PlayClickSound();
		// 요청서버 통신.
		CMUiMainManager.inst.ShowWaitBox( "发送忽略邀请消息中……" );
		NetworkManager.inst.send_my_answer( CMApp.playerData.m_UserID, m_sFriendID, 0, 
		result =>
			{
				CMUiMainManager.inst.HideWaitBox();
				
				// A null result counts as a failed request and leaves the row in place.
				if( null == result )
				{
					CMUiMainManager.inst.ShowMsgBoxConfirm( "发送忽略邀请消息失败" );
					return ;
				}
				
				RespMyAnswer	resp	= RespMyAnswer.Deserialize( result );
				
				if( !resp.IsSuccess() )
				{
					CMUiMainManager.inst.ShowMsgBoxConfirm( resp.GetFullDis() );
					return ;
				}
				
				m_ParentCom.DeleteInviteItem(this);
				m_ParentCom.UpdateInviteBtn();
			});
	}

	//------------------------------------------------------------------------------
	public void OnClickAgree()
	{
		CMUiMainManager.inst.PlayClickSound();
		// 요청서버 통신.
		CMUiMainManager.inst.ShowWaitBox( "发送同意邀请消息中……" );
		NetworkManager.inst.send_my_answer( CMApp.playerData.m_UserID, m_sFriendID, 1, 
		result =>
			{
				CMUiMainManager.inst.HideWaitBox();
				
				if( null == result )
				{
					CMUiMainManager.inst.ShowMsgBoxConfirm( "发送同意邀请消息失败" );
					return ;
				}
				
				RespMyAnswer	resp	= RespMyAnswer.Deserialize( result );
				
				if( !resp.IsSuccess() )
				{
					CMUiMainManager.inst.ShowMsgBoxConfirm( resp.GetFullDis() );
					return ;
				}
				
				// The friend-list refresh is not awaited: the row is removed right away and the
				// list reply is handled whenever it arrives.
				NetworkManager.inst.req_friend_list( CMApp.playerData.m_UserID, 
				result2 =>
					{
						NetworkManager.inst.OnRespFriendList( result2 );
					});
			
				m_ParentCom.DeleteInviteItem(this);
				m_ParentCom.UpdateInviteBtn();
			});
	}
}
