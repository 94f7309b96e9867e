/*
 * Kill-point item that counts as picked the moment it is created, so it either plays its pickup
 * move to the combo bar or is destroyed at once.
 */
using UnityEngine;

public class CMMapItemKillpObject : CMMapItemObject
{
	protected const int MAX_POINTCOMBO_LEVEL = 4;

	protected int					m_nComboCount;

	public CMMapItemKillpObject()
	{
	}
	
	public void InitItemKillpObject(Vector3 startPos, bool bDropDirect)
	{
		InitItemObject(startPos, gEnum.MAPITEM_CODE.KILLP, bDropDirect);
		
		SetDirect(CHAR_DIR.FORWARD, false);
		
		// 이펙타 없이 바로 처리.
		CommandPicked();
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
