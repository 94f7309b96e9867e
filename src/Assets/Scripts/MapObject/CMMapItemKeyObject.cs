/*
 * Key item that drops like any item, faces forward, and destroys itself once it leaves the map.
 */
using UnityEngine;

public class CMMapItemKeyObject : CMMapItemObject
{
	public CMMapItemKeyObject()
	{
	}
	
	public void InitItemKeyObject(Vector3 startPos, bool bDropDirect)
	{
		// bDropDirect selects whether the base class plays the drop motion.
		InitItemObject(startPos, gEnum.MAPITEM_CODE.KEY, bDropDirect);
		
		SetDirect(CHAR_DIR.FORWARD, false);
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
