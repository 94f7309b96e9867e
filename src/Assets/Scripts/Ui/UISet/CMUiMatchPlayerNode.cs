/*
 * Shows one slot of the match lobby: a player's name, weekly score, rank, class icon, character,
 * wand and wings, or a waiting sprite when the slot is empty. SetItem handles both cases from
 * whether the player info is null, then hands the info to UpdateWingsInfo, which can also be
 * called alone to redraw just the character, wand and wings. Wings fill the sprite slots from the
 * last one downward, and any slots left over are hidden.
 */
using UnityEngine;

public class CMUiMatchPlayerNode : MonoBehaviour 
{
	//------------------------------------------------------------------------------
	public		UISprite			m_SpriteWait;
	public		GameObject			m_PlayerInfoBase;
	public		UISprite			m_ActiveBox;				// 본인표시 박스.
	public		UILabel				m_LabelRank;
	public		UILabel				m_LabelName;
	public		UILabel				m_LabelScore;
	public		UISprite			m_SpriteLevelIcon;
	public		NcSpriteAnimation	m_CharSprite;
	public		NcSpriteTexture		m_WandSprite;
	public		CMUiWingsPartsNc[]	m_WingsSprites;
	protected	CMUiPanelBehaviour	m_ParentCom	= null;
	protected	int					m_nSlotIndex;
	//------------------------------------------------------------------------------
	void Start () 
	{
		
	}
	
	//------------------------------------------------------------------------------
	public void SetItem(CMUiPanelBehaviour parentCom, int nSlotIndex, CMMatchPlayerInfo matchPlayerInfo )
	{
		m_ParentCom = parentCom;
		m_nSlotIndex = nSlotIndex;
		// The highlight box appears only on the local player's own slot.
		m_ActiveBox.gameObject.SetActive( (null != matchPlayerInfo && matchPlayerInfo.IsMyInfo()) );
		
		m_LabelName.text		= (null==matchPlayerInfo) ? string.Empty : matchPlayerInfo.m_UserName.ToString();
		m_LabelScore.text		= (null==matchPlayerInfo) ? string.Empty : matchPlayerInfo.m_nWeekScore.ToString("n0");
		
		m_SpriteLevelIcon.gameObject.SetActive( null != matchPlayerInfo );
		if( null != matchPlayerInfo )
		{
			// The class number becomes the sprite-name suffix; MakePixelPerfect resizes the sprite
			// to its source size.
			m_SpriteLevelIcon.spriteName = "계급_아이콘_" + matchPlayerInfo.m_nUserClass;
			m_SpriteLevelIcon.MakePixelPerfect();
		}
		// The rank label is optional; a slot without one skips it.
		if( m_LabelRank )
		{
			m_LabelRank.text	= (null==matchPlayerInfo) ? string.Empty : matchPlayerInfo.m_nWeekRank.ToString();
		}
		
		m_SpriteWait.gameObject.SetActive(null == matchPlayerInfo);
		m_PlayerInfoBase.SetActive(null != matchPlayerInfo);
		
		UpdateWingsInfo( matchPlayerInfo );
	}
	
	//------------------------------------------------------------------------------
	public void UpdateWingsInfo( CMMatchPlayerInfo matchPlayerInfo )
	{
		m_CharSprite.gameObject.SetActive( null != matchPlayerInfo );
		m_WandSprite.gameObject.SetActive( null != matchPlayerInfo );
		// Filling starts at the last slot and moves down, so with four slots, two attack wings and
		// a buff wing use slots 3, 2 and 1, and slot 0 is hidden.
		int		nSlotIndex	= m_WingsSprites.Length - 1;
		
		if( null != matchPlayerInfo )
		{
			m_CharSprite.SetSpriteFactoryIndex( matchPlayerInfo.m_PlayerChar.m_nIndex, true );
			m_WandSprite.SetSpriteFactoryIndex( matchPlayerInfo.m_PlayerWand.m_nIndex, 0, true ); 
			
			for( int i = 0; i < matchPlayerInfo.m_PlayerAttWingsList.Count; ++i )
			{
				// Null entries in the attack list are skipped without using a slot.
				if( null == matchPlayerInfo.m_PlayerAttWingsList[i] )
				{
					continue;
				}
				UpdateWingsSlot( nSlotIndex, gEnum.WINGS_TYPE.ATTACK, 
					matchPlayerInfo.m_PlayerAttWingsList[i].m_Code,
					matchPlayerInfo.m_PlayerAttWingsList[i].m_WingsClass );
				
				--nSlotIndex;
			}
			
			if( null != matchPlayerInfo.m_PlayerBufWings )
			{
				UpdateWingsSlot( nSlotIndex--, gEnum.WINGS_TYPE.BUFF, 
					matchPlayerInfo.m_PlayerBufWings.m_Code,
					matchPlayerInfo.m_PlayerBufWings.m_WingsClass );
			}
		}
		
		// Hides every slot not filled above; with no player info, all slots are hidden.
		for( ; nSlotIndex >= 0; --nSlotIndex )
		{
			m_WingsSprites[ nSlotIndex ].gameObject.SetActive(false);
		}
	}

	//------------------------------------------------------------------------------
	private void UpdateWingsSlot( int nSlotIndex, gEnum.WINGS_TYPE wingsType, gEnum.CHAR_CODE wingsCode, gEnum.WINGS_CLASS wingsClass )
	{
		m_WingsSprites[ nSlotIndex ].gameObject.SetActive( true );
		m_WingsSprites[ nSlotIndex ].SetFlyParts( wingsType, wingsCode, wingsClass );
	}
	
	//------------------------------------------------------------------------------
	void OnClickItemNode( GameObject clickButton )
	{
		CMUiMainManager.inst.PlayClickSound();
	}

}
