/*
 * Character drop item. Init picks a drop code, at random from the drop list when NONE is passed,
 * then SetCharItemCode stores it and shows the matching sprite frame. The item destroys itself
 * once it leaves the map.
 */
using UnityEngine;

public class CMMapItemCharObject : CMMapItemObject
{
	public gEnum.DROPITEM_CODE				m_DropItemCode;
	
	public CMMapItemCharObject()
	{
	}
	public void InitItemCharObject(Vector3 startPos, gEnum.DROPITEM_CODE itemCode)
	{
		InitItemObject(startPos, gEnum.MAPITEM_CODE.CHARITEM, false);
		
		SetDirect(CHAR_DIR.FORWARD, false);
		
		if(itemCode == gEnum.DROPITEM_CODE.NONE)
		{
			// 캐릭터별 드롭율, 캐릭터별 드롭 비율
			m_DropItemCode = CMGameData.inst.m_CharItemDropList.GetRandomCharItemInfo().m_Code;
		}
		else
		{
			m_DropItemCode = itemCode;
		}
		SetCharItemCode(m_DropItemCode);
	}
	
	/// <summary>
	/// Can be called again later to change the item. The frame is set only when a game level
	/// exists; otherwise only the code is stored.
	/// </summary>
	public void SetCharItemCode(gEnum.DROPITEM_CODE charItemCode)
	{
		m_DropItemCode = charItemCode;
		
		if(CMGameLevel.inst != null)
		{
			int selFrameIndex;
			// Uses the loaded drop table's index when game data exists, and falls back to the
			// static code-to-index mapping when it does not.
			if(CMGameData.inst != null)
			{
				selFrameIndex = CMGameData.inst.m_CharItemDropList.GetCharItemInfo(m_DropItemCode).m_nIndex;
			}
			else
			{
				selFrameIndex = CMDataCharDropItemInfo.IndexFromItemCode(charItemCode);
			}
			m_SpriteAnimation.SetSelectFrame(selFrameIndex);
		}
	}
	
	public CMDataCharDropItemInfo GetCharItemInfo()
	{
		return CMGameData.inst.m_CharItemDropList.GetCharItemInfo(m_DropItemCode);
	}

	override protected void Update()
	{
		if(!IsInitObject())
		{
			return;
		}
		
		base.Update();
		
		ProcessFly(CMGameTimer.GetGameDeltaTime());
	}

	void ProcessFly(float fElapsedTime)
	{
		if(CheckMapOut(true))
		{
			CommandDestroy();
		}
	}
}
