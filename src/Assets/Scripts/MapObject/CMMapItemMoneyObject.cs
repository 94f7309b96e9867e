/*
 * Money item whose coin sprite and pickup particle depend on its amount. SetItemRate then rescales
 * the amount, and the item destroys itself once it leaves the map.
 */
using UnityEngine;

public class CMMapItemMoneyObject : CMMapItemObject
{
	public int					m_nMoney;
	
	/// <summary>
	/// Pickup particle prefabs for small, middle and gold coins, so at least three entries are
	/// required.
	/// </summary>
	public GameObject[]			m_GetParticles;
	
	public CMMapItemMoneyObject()
	{
	}
	
	public void InitItemMoneyObject(Vector3 startPos, bool bDropDirect, int nMoney)
	{
		InitItemObject(startPos, gEnum.MAPITEM_CODE.MONEY, bDropDirect);
		
		SetDirect(CHAR_DIR.FORWARD, false);
		
		// Example: 5 selects factory 1 with particle 0, 25 selects factory 0 with particle 1, and
		// 50 or more selects factory 2 with particle 2.
		if(nMoney < 10)
		{
			m_SpriteAnimation.SetSpriteFactoryIndex(1, true);			// 작은돈
			m_EffectEndEmit.m_ParticlePrefab = m_GetParticles[0];
		}
		else if(nMoney < 50)
		{
			m_SpriteAnimation.SetSpriteFactoryIndex(0, true);			// 중간돈
			m_EffectEndEmit.m_ParticlePrefab = m_GetParticles[1];
		}
		else
		{
			m_SpriteAnimation.SetSpriteFactoryIndex(2, true);			// 금화
			m_EffectEndEmit.m_ParticlePrefab = m_GetParticles[2];
		}
		
		m_nMoney = nMoney;
		if(m_SpriteAnimation)
		{
			m_SpriteAnimation.transform.rotation = Quaternion.Euler(0, 0, 0);
		}
	}
	
	public override void SetItemRate(float fRate)
	{
		base.SetItemRate(fRate);
		
		// Truncates toward zero, so 25 at rate 1.5 becomes 37. It scales the amount set in init,
		// so call it after InitItemMoneyObject.
		m_nMoney = (int)(m_nMoney * fRate);
	}

	public int GetMoney()
	{
		return m_nMoney;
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
