/*
 * Fills one energy-gift row in the mailbox and claims it. SetItem stores the parent panel, sender
 * ID and gift amount, and disables the claim button's collider when the amount is 0. OnClickGet
 * asks the server, then caps what is added by the local daily take count before removing the row
 * through the parent and refreshing its energy button.
 */
using UnityEngine;
using SimpleJson;

public class CMUiMailBoxItemNodeE : MonoBehaviour 
{
	//------------------------------------------------------------------------------
	public		UILabel				m_LabelNickname;
	public		UISprite			m_SpriteChar;
	public		UIButton			m_GetButton;
	
	protected	CMUiPanelPopupMailBox	m_ParentCom	= null;
	protected	int					m_nItemValue;
	[HideInInspector]public string	m_sFriendID;
	//------------------------------------------------------------------------------
	void Start () 
	{
	}
	//------------------------------------------------------------------------------
	public void SetItem(CMUiPanelPopupMailBox parentCom, int nItemIndex, NOTIFY_Info info )
	{
		m_ParentCom		= parentCom;
		m_sFriendID		= info.NOTIFY_FROM;
		
		m_LabelNickname.text = info.NOTIFY_MSG;
		m_nItemValue		= info.NOTIFY_VALUE;
		
		// An amount of 0 shows the received label and turns off the collider so the button cannot
		// be clicked.
		if( info.NOTIFY_VALUE == 0 )
		{
			m_GetButton.transform.FindChild("LocalLabel").GetComponent<UILabel>().text = CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_MAIL_ENERGY_RECEIVED);
			m_GetButton.transform.GetComponent<BoxCollider>().enabled = false;
		}
		else
		{
			m_GetButton.transform.FindChild("LocalLabel").GetComponent<UILabel>().text = CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_MAIL_ENERGY_RECEIVE);
			m_GetButton.transform.GetComponent<BoxCollider>().enabled = true;
		}
	}

	//------------------------------------------------------------------------------
	public void OnClickGet()
	{
		CMUiMainManager.inst.PlayClickSound();
		// 응답서버 통신.
		CMUiMainManager.inst.ShowWaitBox( CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_MAIL_ENERGY_RECEIVING) );
		// The request sends only the user and sender IDs; the energy added afterwards is computed
		// locally from m_nItemValue and the take count.
		NetworkManager.inst.req_get_energy( CMApp.playerData.m_UserID, m_sFriendID, 
		result =>
			{
				CMUiMainManager.inst.HideWaitBox();
				
				if( null == result )
				{
					CMUiMainManager.inst.ShowMsgBoxConfirm( CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_MAIL_ENERGY_RECEIVE_FAIL) );
					return ;
				}
				
				RespGetEnergy	resp	= RespGetEnergy.Deserialize( result );
				
				if( !resp.IsSuccess() )
				{
					CMUiMainManager.inst.ShowMsgBoxConfirm( resp.GetFullDis() );
					return ;
				}
				
				// 기존에 소유중인 에너지.
				int		iOrgEnergyCount	= CMApp.playerData.m_MyUserInfos.m_nEnergyCount;
				// 가져갈수 있는 에너지.
				int		iCanEnergyCount	= CMApp.playerData.m_MyDailyInfo.ENERGY_TAKE_COUNT;

				// Three cases by remaining take count: none left shows the full message and adds
				// nothing; a count no larger than the gift, e.g. 2 left for a gift of 3, adds 2
				// and sets the count to 0; a larger count, e.g. 5 for a gift of 3, adds 3 and
				// leaves 2.
				if( 0 >= iCanEnergyCount )
				{
					// 얻을수 있는 에너지 양이 없음.
					CMUiMainManager.inst.ShowMsgBoxConfirm( CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_MAIL_ENERGY_FULL) );
				}
				else if( iCanEnergyCount <= m_nItemValue )
				{
					// 가져갈수 있는 에너지가 없음.
					CMApp.playerData.m_MyDailyInfo.ENERGY_TAKE_COUNT = 0;
					CMApp.playerData.m_MyUserInfos.profileSaveEnergy( iOrgEnergyCount + iCanEnergyCount, true );
					CMUiMainManager.inst.ShowMsgBoxConfirm( CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_MAIL_ENERGY_RECEIVE_FULL, iCanEnergyCount.ToString()) );
				}
				else
				{
					// 일부만 가져온다.
					iCanEnergyCount -= m_nItemValue;
					CMApp.playerData.m_MyDailyInfo.ENERGY_TAKE_COUNT = iCanEnergyCount;
					CMApp.playerData.m_MyUserInfos.profileSaveEnergy( iOrgEnergyCount + m_nItemValue, true );
					CMUiMainManager.inst.ShowMsgBoxConfirm( CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_MAIL_ENERGY_RECEIVE_AND, m_nItemValue.ToString(), iCanEnergyCount.ToString()) );
				}
				
				// The row is removed after any server success, including when nothing could be
				// added.
				m_ParentCom.DeleteEnergyItem( this );
				m_ParentCom.UpdateEnergyBtn();
			});
	}
}
