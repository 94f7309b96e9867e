/*
 * Holds what the player owns: characters with their four attribute levels, wands, wings and
 * counted shop items. The character and wings nodes read their catalogue data through
 * CMGameData.inst and raise their levels by a CMDataAttrInfos that is handed in, which holds what
 * the equipped wand and wings add. A character's raised level is clamped to its attribute's table
 * before that level's value is read. The wings levels are not clamped here.
 */
using UnityEngine;
using gEnum;

// a character the player owns, with its levels
public class CMDataPlayerCharNode
{
	public CHAR_CODE m_Code;
	public int m_nIndex;
	public int m_nLevelAttack = 1;
	public int m_nLevelSkill = 1;
	public int m_nLevelHp = 1;
	public int m_nLevelMp = 1;
	protected CMDataAttrInfos m_AttrInfos;

	public CMDataPlayerCharNode()
	{
	}

	/// <summary>
	/// Only the attack and skill levels are set here; the HP and MP levels keep whatever they held
	/// before (1 on a new node).
	/// </summary>
	public void SetCharInfo(CHAR_CODE code, int nCharAttackLevel, int nCharSkillLevel, CMDataAttrInfos attrInfos)
	{
		m_Code = code;
		// The index is the code's offset from CharBlue, so CharBlue itself gives 0 and the next
		// code gives 1.
		m_nIndex = (int)code - CMGameConstant.CharacterCode.CharBlue;
		m_nLevelAttack = nCharAttackLevel;
		m_nLevelSkill = nCharSkillLevel;
		// The node keeps a reference to the shared object, so a later UpdateAttrInfo on it changes
		// the levels this node reports.
		m_AttrInfos = attrInfos;
	}

	public CMDataPlayerCharInfo GetGameDataPlayerCharInfo()
	{
		return CMGameData.inst.m_PlayerCharList.GetDataInfo(m_Code);
	}

	public CMCharAttrInfo GetGameDataCharAttrInfo(CHARATTR_CODE attrCode)
	{
		return CMGameData.inst.m_CharAttrList.GetCharAttrInfo(attrCode);
	}

	protected int GetCharLevel(CHARATTR_CODE attrCode)
	{
		switch (attrCode)
		{
			case CHARATTR_CODE.LEVEL_ATTACK_DAMAGE: return m_nLevelAttack;
			case CHARATTR_CODE.LEVEL_SKILL: return m_nLevelSkill;
			case CHARATTR_CODE.LEVEL_HP_MAXRATE: return m_nLevelHp;
			case CHARATTR_CODE.LEVEL_MP_MAXRATE: return m_nLevelMp;
		}
		// Any other attribute counts as level 1, before any added levels.
		return 1;
	}

	// the level with what the equipped wand and wings add (within the attribute's levels), and the value of that level
	public int GetCharLevelWithAttachAttr(CHARATTR_CODE attrCode, out float fLevelValue)
	{
		// Example: attack level 3, plus 2 added by the equipped items, against a table of 4 values
		// gives 5, which is clamped to 4 and read from m_fLevelValues[3].
		int nLevel = GetCharLevel(attrCode) + (m_AttrInfos == null ? 0 : m_AttrInfos.GetAddLevel(attrCode));
		CMCharAttrInfo attrInfo = GetGameDataCharAttrInfo(attrCode);
		nLevel = Mathf.Clamp(nLevel, 1, attrInfo.GetMaxLevel());
		fLevelValue = attrInfo.GetLevelValue(nLevel);
		return nLevel;
	}

	// the attack level of a bullet: the character's, raised by nAddLevel, or the highest
	public int GetCharLevelAttackDamage(int nAddLevel, bool bFullLevel, out float fLevelValue)
	{
		CMCharAttrInfo attrInfo = GetGameDataCharAttrInfo(CHARATTR_CODE.LEVEL_ATTACK_DAMAGE);
		float fValue;
		// A full level ignores both nAddLevel and the equipment. Otherwise nAddLevel goes on top
		// of the already clamped equipped level, so 4 of 4 plus 1 is clamped back to 4.
		int nLevel = bFullLevel ? attrInfo.GetMaxLevel() : GetCharLevelWithAttachAttr(CHARATTR_CODE.LEVEL_ATTACK_DAMAGE, out fValue) + nAddLevel;
		nLevel = Mathf.Clamp(nLevel, 1, attrInfo.GetMaxLevel());
		fLevelValue = attrInfo.GetLevelValue(nLevel);
		return nLevel;
	}

	public float GetSkillValue(bool bWithAttachAttr)
	{
		float fValue;
		if (bWithAttachAttr) GetCharLevelWithAttachAttr(CHARATTR_CODE.LEVEL_SKILL, out fValue);
		else fValue = GetGameDataCharAttrInfo(CHARATTR_CODE.LEVEL_SKILL).GetLevelValue(m_nLevelSkill);
		return fValue;
	}

	// the MP the skill uses
	public float GetSkillMp(bool bWithAttachAttr)
	{
		return GetGameDataPlayerCharInfo().m_fSkillMp;
	}
}

// a wand the player owns
public class CMDataWandNode
{
	public WAND_CODE m_Code;
	public int m_nIndex;
	public int m_nLevel = 1;

	public CMDataWandNode()
	{
	}

	public void SetWandInfo(WAND_CODE code, int nWandLevel, CMDataAttrInfos attrInfos)
	{
		m_Code = code;
		// Wand codes start their indices at 1, so code 1 gives index 0.
		m_nIndex = (int)code - 1;
		m_nLevel = nWandLevel;
	}
}

// wings the player owns
public class CMDataWingsNode
{
	public WINGS_TYPE m_WingsType;
	public CHAR_CODE m_Code;
	public WINGS_CLASS m_WingsClass = WINGS_CLASS.C;
	public int m_nLevel = 1;
	public int m_nBaseIndex;
	protected CMDataAttrInfos m_AttrInfos;

	public CMDataWingsNode()
	{
	}

	public void SetWingsInfo(WINGS_TYPE wingsType, CHAR_CODE code, WINGS_CLASS wingsClass, int wingsLevel, CMDataAttrInfos attrInfos)
	{
		m_WingsType = wingsType;
		m_Code = code;
		m_WingsClass = wingsClass;
		m_nLevel = wingsLevel;
		m_AttrInfos = attrInfos;
		m_nBaseIndex = CMGameData.ConvertToWingsIndex(code);
	}

	// the catalogue record; S class wings are their attack wings mixed with a buff
	public CMDataPlayerWingsInfo GetGameDataAttWingsInfo()
	{
		return CMGameData.inst.m_PlayerWingsList.GetDataInfo(CMGameData.ConvertToWingsCode(m_Code));
	}

	public int GetMergeBuffIndex()
	{
		return CMGameData.ConvertToMergeBuffIndex(m_Code);
	}

	public int GetWingsLevelWithAttachAttr()
	{
		// The added wings levels are summed without any clamp.
		return m_nLevel + (m_AttrInfos == null ? 0 : m_AttrInfos.GetAddLevel(CHARATTR_CODE.LEVEL_WINGZ));
	}

	public int GetAttackWingsDamage(bool bWithAttachAttr)
	{
		CMDataPlayerWingsInfo info = GetGameDataAttWingsInfo();
		// The cast truncates toward zero, so a damage of 105 with a class value of 1.5 gives 157.
		return (int)(info.GetAttackWingsDamage(bWithAttachAttr ? GetWingsLevelWithAttachAttr() : m_nLevel) * info.GetClassValue(m_WingsClass));
	}

	public int GetBuffWingsCoolTime(bool bWithAttachAttr)
	{
		return (int)GetGameDataAttWingsInfo().GetBuffWingsCoolTime(bWithAttachAttr ? GetWingsLevelWithAttachAttr() : m_nLevel);
	}
}

// a shop item the player owns
public class CMDataItemNode
{
	public const int MaxBuyCount = 99;
	public SHOPITEM_CODE m_Code;
	public int m_nCount;
	public bool m_bChecked;

	public bool IsMaxBuyCount()
	{
		// The item is full at 99 or more, so a count above the cap also counts as full.
		return m_nCount >= MaxBuyCount;
	}
}
