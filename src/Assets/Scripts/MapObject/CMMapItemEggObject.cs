/*
 * Egg item that records which character and level it carries. Init shows the egg sprite for that
 * character and keeps movement horizontal. Outside sky games it also raises the egg with the
 * ground mover, and it destroys itself once off the map.
 */
using UnityEngine;

public class CMMapItemEggObject : CMMapItemObject
{
	public gEnum.CHAR_CODE		m_CharCode;
	/// <summary>
	/// Frame indices indexed by character code minus SKW_YELLOW, so it needs an entry for every
	/// code used, and at least four entries for the random case.
	/// </summary>
	public int[]				m_nCharEggTextureIndexs;
	public int					m_nCharLevel	= 1;

	public CMMapItemEggObject()
	{
	}
	
	public void InitItemEggObject(Vector3 startPos, gEnum.CHAR_CODE charCode, int nCharLevel)
	{
		if(charCode == gEnum.CHAR_CODE.NONE)
		{
			// The integer Random.Range excludes its maximum, so this picks one of the four codes
			// from SKW_YELLOW to SKW_YELLOW+3.
			charCode = gEnum.CHAR_CODE.SKW_YELLOW + Random.Range(0, 4);
		}
		
		InitItemObject(startPos, gEnum.MAPITEM_CODE.EGG, false);
		
		SetDirect(CHAR_DIR.FORWARD, false);
		
		m_CharCode = charCode;
		m_nCharLevel = nCharLevel;
		
		objectFsm.SetFixedAllHorizontal(true);
		
		GameObject ins = GetComponent<NcAttachPrefab>().GetInstanceObject();
		ins.GetComponent<NcSpriteAnimation>().SetSelectFrame(m_nCharEggTextureIndexs[m_CharCode - gEnum.CHAR_CODE.SKW_YELLOW]);
		
		if(!CMGameSystem.IsGameSky())
		{
			controlMoveGround.MoveGroundUp();
		}
	}
	
	public gEnum.CHAR_CODE GetEggCharCode()
	{
		return m_CharCode;
	}
	
	public int GetCharLevel()
	{
		return m_nCharLevel;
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
