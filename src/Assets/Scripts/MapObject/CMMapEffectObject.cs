/*
 * Map effect object that starts live, facing forward, stores its effect code, and destroys itself
 * once it leaves the map. It does nothing per frame until initialisation has run.
 */
using UnityEngine;

public class CMMapEffectObject : CMMapObject
{
	public gEnum.MAPEFFECT_CODE		m_EffectCode;

	public CMMapEffectObject()
	{
	}
	public void InitMapEffectObject(Vector3 startPos, gEnum.MAPEFFECT_CODE effectCode, float fObjArg)
	{
		InitMapObject(startPos, gEnum.OBJECT_TYPE.MAPOBJ_EFFECT);
		
		SetDirect(CHAR_DIR.FORWARD, false);
		
		m_EffectCode = effectCode;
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
			return;
		}
	}
}
