/*
 * Score item whose sprite level comes either from the current kill combo or from an explicit
 * level. The base score it carries can be scaled by SetItemRate or replaced. GetCalPoint
 * multiplies that score by the combo rate for the combo count captured at creation. If it leaves
 * the map without being picked, it resets the point combo, and its end effect prefers the sub
 * effect when that is enabled.
 */
using UnityEngine;

public class CMMapItemPointObject : CMMapItemObject
{
	protected int					m_nComboCount;
	
	protected int					m_nOriPoint;
	protected int					m_nLevelIndex;
	
	public CMMapItemPointObject()
	{
	}
	
	public void InitItemPointObject(Vector3 startPos, bool bDropDirect, int nPointLevel, int nOriPoint)
	{
		InitItemObject(startPos, gEnum.MAPITEM_CODE.POINT, bDropDirect);
		
		SetDirect(CHAR_DIR.FORWARD, false);
		
		// 0이면 콤보 카운트에 따라달라지는 점수
		if(nPointLevel == 0)
		{
			// Example: combo 45 gives level index 2, and combo 130 is capped at 4.
			SetComboPointSprite(CMGameLevel.gameCombo.GetKillComboCount());
		}
		else
		{
			// Explicit levels are 1-based and frames are 0-based, so level 3 shows frame 2.
			SetSpriteLevelIndex(nPointLevel-1);
		}

		// Stored after the sprite is set; SetItemRate must run afterwards so that it scales this
		// value.
		m_nOriPoint = nOriPoint;
	}
	
	public override void SetItemRate(float fRate)
	{
		base.SetItemRate(fRate);
		
		m_nOriPoint = (int)(m_nOriPoint * fRate);
	}
	
	public void SetComboPointSprite(int nComboCount)
	{
		// Stored even when no level exists, so GetCalPoint still uses it.
		m_nComboCount = nComboCount;
		
		if(CMGameLevel.inst != null)
		{
			SetSpriteLevelIndex(Mathf.Min(4, m_nComboCount / 20));
		}
	}
	
	public void SetSpriteLevelIndex(int nLevelIndex)
	{
		m_nLevelIndex = nLevelIndex;
		m_SpriteAnimation.SetSelectFrame(m_nLevelIndex);
	}
	
	public int GetLevelIndex()
	{
		return m_nLevelIndex;
	}

	public int GetOriPoint()
	{
		return m_nOriPoint;
	}
	
	public void SetOriPoint(int nOriPoint)
	{
		m_nOriPoint = nOriPoint;
	}
	
	/// <summary>
	/// Uses the combo count captured by SetComboPointSprite. It stays 0 for explicit-level items
	/// unless that method is called.
	/// </summary>
	public float GetCalPoint()
	{
		return m_nOriPoint * CMGameLevel.gameCombo.GetKillComboScoreRate(m_nComboCount);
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
			// A point that escapes uncollected breaks the point combo, while a picked one that
			// leaves the map does not.
			if(!m_bPickuped)
			{
				CMGameLevel.gameCombo.SetPointComboReset();
			}
			
			CommandDestroy();
		}
	}
	protected override void CreateEndEffect()
	{
		// Stops new trail particles while letting existing ones fade.
		if(m_EffectTrailAttach != null && m_EffectTrailAttach.GetInstanceObject() != null)
		{
			m_EffectTrailAttach.GetInstanceObject().particleEmitter.emit = false;
		}
		
		if(m_bEffectEnd)
		{
			// The sub end effect replaces the main one when both flags are set. It comes from the
			// pool, or is instantiated directly if the pool returns null.
			if(m_bEableSubEffectEnd && m_bSubEffectEnd)
			{
				if(m_EffectSubEndAttach != null && CMMapSystem.inst.CreatePoolAttachEffect(m_EffectSubEndAttach) == null)
				{
					m_EffectSubEndAttach.CreateAttachInstance();
				}
			}
			else
			{
				if(m_EffectEndAttach != null)
				{
					CMMapSystem.inst.CreatePoolAttachEffect(m_EffectEndAttach, null, 1);
				}
			}
			
			// The shared particle burst is emitted whichever end effect was chosen.
			if(m_EffectEndEmit != null)
			{
				m_EffectEndEmit.EmitSharedParticle();
			}
		}
	}
}
